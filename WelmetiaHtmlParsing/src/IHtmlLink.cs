/*
 * Link token exposing its target and the text inside the link.
 */
namespace Welmetia.HtmlParsing
{
	public interface IHtmlLink : IHtmlToken
	{
		string Target { get; }
  
        	string LiteralText { get; }
	}
}
