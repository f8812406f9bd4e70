using System;

namespace Welmetia.HtmlParsing
{
	/// <summary>
	/// Folds each start "a" tag and the tokens after it into one HtmlLink; every other token passes
	/// through unchanged.
	/// </summary>
	public class HtmlLinkParser : IHtmlParser
	{
		private IHtmlParser _parser;
		private IHtmlToken _currentToken;

		public HtmlLinkParser(IHtmlParser parser)
		{
			_parser = parser;
			_currentToken = null;
		}

		public bool MoveNext()
		{
			//read tokens until we find a tag that signals the start of a link
			while (_parser.MoveNext())
			{
				_currentToken = _parser.Current;
				
				//check if this is the start of a link
				if (IsLinkTag(_currentToken) && _currentToken is IStartTag)
				{
					//searching for the target
					string target = (string) ((IStartTag)_currentToken).Attributes["href"];
					
					//read all the tokens for this link
					string text = "";
					
					// The next "a" tag, start or end, ends the link and is consumed, so a nested
					// start "a" gets no link of its own.
					while (_parser.MoveNext())
					{	
						IHtmlToken nextToken = _parser.Current;
						
						//check if this is the end of the link or it is another link
						if (IsLinkTag(nextToken))
						{							
							//Done scanning link, break out of inner while loop
							break; 
						}	
						else 
						{
							ITextBlock textBlock = nextToken as ITextBlock;
							
							if (textBlock != null)
							{
								//Append this data to the current data in text
								text += textBlock.LiteralText;
							}
						}
					}
				   //create a link token from this
				   _currentToken = new HtmlLink(target, text);
				}
				return true;
			}
			return false;			
		}
		
		public IHtmlToken Current
		{
			get
			{
				return _currentToken;
			}
		}

		private bool IsLinkTag(IHtmlToken token)
		{
			IHtmlTag tag = token as IHtmlTag;

			if (tag != null)
			{
				// Compares ignoring case under the current culture.
				if (String.Compare("a", tag.Name, true) == 0)
					return true;
			}
			return false;
		}		
	}
}
