/*
 * Accepts only tag tokens whose name equals the given name exactly; the comparison is
 * case-sensitive, and tags arrive with lowercased names.
 */
namespace Welmetia.HtmlParsing
{
	public class HtmlTagMatch : IHtmlTokenMatch
	{
		private string name;
		private bool bStartOnly;

		public HtmlTagMatch(string name, bool bStartOnly)
		{
			this.name = name;
			this.bStartOnly = bStartOnly;
		}
		
		public bool Match(IHtmlToken token)
		{
			IHtmlTag tag = token as IHtmlTag;

			if (tag != null)
			{
                               // With bStartOnly set, end tags are rejected; otherwise both kinds
                               // count.
                               if (!bStartOnly || tag is IStartTag)
				{
					return (tag.Name == name);
				}
			}

			return false;
		}		
	}
}
