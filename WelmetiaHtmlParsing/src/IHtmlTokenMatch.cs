/*
 * Predicate that decides whether a single token satisfies a condition.
 */
namespace Welmetia.HtmlParsing
{
	public interface IHtmlTokenMatch
	{
		bool Match(IHtmlToken token);
	}
}
