/*
 * Marker shared by all tokens; consumers cast to the specific interfaces.
 */
namespace Welmetia.HtmlParsing
{
	public interface IHtmlToken
	{
	}
}
