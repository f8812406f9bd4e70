/*
 * Token that pairs a link target with its text, both stored exactly as given.
 */
namespace Welmetia.HtmlParsing
{
	internal class HtmlLink : IHtmlLink
	{
		private string _target;
		private string _text;

		
		public HtmlLink(string target, string text)
		{
			_target = target;
			_text = text;
		}

		public string Target { get { return _target;} }

		public string LiteralText { get { return _text; } }

	}
}
