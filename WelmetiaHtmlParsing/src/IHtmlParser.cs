/*
 * Forward-only token cursor; read Current only after MoveNext returns true.
 */
namespace Welmetia.HtmlParsing
{
	public interface IHtmlParser
	{	
		bool MoveNext();
		IHtmlToken Current { get; }
	}
}
