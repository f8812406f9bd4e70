/*
 * Tag token of either kind, identified only by its name.
 */
namespace Welmetia.HtmlParsing
{
	public interface IHtmlTag : IHtmlToken
	{
		string Name { get; }
	}
}
