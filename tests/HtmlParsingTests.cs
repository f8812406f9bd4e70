/*
 * Tests the HTML tokenizer and the readers layered on it. Tokens drains any parser through
 * MoveNext and Current. The filter, the link parser and the text reader each wrap an HtmlParser,
 * and the match queue is checked against parsed tags one entry at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Welmetia.HtmlParsing;
using Xunit;

public class HtmlParsingTests
{
	static List<IHtmlToken> Tokens(IHtmlParser parser)
	{
		List<IHtmlToken> tokens = new List<IHtmlToken>();
		while (parser.MoveNext())
			tokens.Add(parser.Current);
		return tokens;
	}

	[Fact]
	public void ParserSplitsTextCommentsAndTagsWithAttributes()
	{
		// Tag names come out lowercase, and attribute lookup ignores case. Values may be double
		// quoted, single quoted or bare. A bare attribute such as checked is present but has a
		// null value.
		List<IHtmlToken> tokens = Tokens(new HtmlParser(new StringReader(
			"Hi<!-- note --><A HREF=\"x y.htm\" class='c' id=Flight1 checked></a>")));

		Assert.Equal("Hi", ((ITextBlock)tokens[0]).LiteralText);
		Assert.Equal(" note ", ((IHtmlComment)tokens[1]).Text);
		IStartTag link = (IStartTag)tokens[2];
		Assert.Equal("a", link.Name);
		Assert.Equal("x y.htm", link.Attributes["HREF"]);
		Assert.Equal("c", link.Attributes["class"]);
		Assert.Equal("Flight1", link.Attributes["id"]);
		Assert.True(link.Attributes.Contains("checked"));
		Assert.Null(link.Attributes["checked"]);
		Assert.Equal("a", ((IEndTag)tokens[3]).Name);
		Assert.Equal(4, tokens.Count);

		// A ">" inside a quoted value does not end the tag, and spaces around "=" are allowed. br/
		// parses as a start tag. In the last tag the quote never closes, so the final ">" ends
		// both the value and the tag, giving "open".
		tokens = Tokens(new HtmlParser(new StringReader("<a title=\"a>b\" href = \"/faq\">x<br/><img alt=\"open>")));
		Assert.Equal("a>b", ((IStartTag)tokens[0]).Attributes["title"]);
		Assert.Equal("/faq", ((IStartTag)tokens[0]).Attributes["href"]);
		Assert.Equal("x", ((ITextBlock)tokens[1]).LiteralText);
		Assert.Equal("br", ((IStartTag)tokens[2]).Name);
		Assert.Equal("open", ((IStartTag)tokens[3]).Attributes["alt"]);
		Assert.Equal(4, tokens.Count);
	}

	[Fact]
	public void UnclosedTagThrows()
	{
		HtmlParser parser = new HtmlParser(new StringReader("text<b"));
		// The text before the unclosed tag is still returned. Only the following MoveNext throws.
		Assert.True(parser.MoveNext());
		Assert.Throws<Exception>(() => parser.MoveNext());
	}

	[Fact]
	public void FilterKeepsListedTagsAndAllText()
	{
		// Only the listed b tags survive, matched regardless of case. The p tags are removed,
		// while text and comments pass through. That gives five tokens: text, start b, text, end
		// b, comment.
		List<IHtmlToken> tokens = Tokens(new HtmlFilter(new HtmlParser(new StringReader("<p>one<B>two</b><!--c--></p>")), new[] { "b" }));
		Assert.Equal(5, tokens.Count);
		Assert.Equal("b", ((IStartTag)tokens[1]).Name);
		Assert.IsAssignableFrom<IEndTag>(tokens[3]);
		Assert.IsAssignableFrom<IHtmlComment>(tokens[4]);
	}

	[Fact]
	public void LinkParserFoldsLinksWithTheirText()
	{
		// The anchor and everything up to its end tag become one link token. Its text joins the
		// inner text with the b tags dropped. tokens[0] is the p tag and tokens[1] is "see ".
		List<IHtmlToken> tokens = Tokens(new HtmlLinkParser(new HtmlParser(new StringReader("<p>see <a href=\"/faq\">the <b>FAQ</b></a> now"))));
		IHtmlLink link = (IHtmlLink)tokens[2];
		Assert.Equal("/faq", link.Target);
		Assert.Equal("the FAQ", link.LiteralText);
		Assert.Equal(" now", ((ITextBlock)tokens[3]).LiteralText);
	}

	[Fact]
	public void TextReaderGivesTitleAndDecodedBodyText()
	{
		// Entities are decoded, and the title is read separately from the body. Each body text
		// block ends with a space, which gives "Tom <3 Jerry ".
		HtmlTextReader reader = new HtmlTextReader(new HtmlParser(new StringReader(
			"<html><head><title>Fares &amp; Flights</title></head><body><p>Tom &lt;3</p>Jerry</body></html>")));
		Assert.Equal("Fares & Flights", reader.Title);
		Assert.Equal("Tom <3 Jerry ", reader.ReadToEnd());
	}

	[Fact]
	public void MatchQueueMatchesStartTagsInTurn()
	{
		// Append onto null starts a new queue. The end tag </b> does not match the head, but <B>
		// does. Pop moves on to the span entry, and popping the last entry returns null.
		HtmlTokenMatchQueue queue = HtmlTokenMatchQueue.Append(null, new HtmlTagMatch("b", true));
		queue = HtmlTokenMatchQueue.Append(queue, new HtmlTagMatch("span", false));
		List<IHtmlToken> tokens = Tokens(new HtmlParser(new StringReader("</b><B><span>")));

		Assert.False(queue.Match(tokens[0]));
		Assert.True(queue.Match(tokens[1]));
		queue = queue.Pop();
		Assert.True(queue.Match(tokens[2]));
		Assert.Null(queue.Pop());
	}
}
