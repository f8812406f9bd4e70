using System;
using System.IO;

namespace Welmetia.HtmlParsing
{
	/*
	 * Lexical parser for splitting the specified HTML text
	 * into tokens which you can then act upon based on their type
	 * using the Current property.
	 * 
	 * Use the MoveNext method to parse to the next token   
	 */
	
	public class HtmlParser : IHtmlParser
	{

		/// <summary>
		/// The whole document is held in memory, with line breaks and tabs turned into spaces.
		/// </summary>
		private string _text;
		private int _position;
		private IHtmlToken _currentToken;


		public HtmlParser(TextReader reader)
		{			
			_text = reader.ReadToEnd();
			//Strip out extraneous whitespace characters that would confuse the parser
			_text = _text.Replace('\r', ' ');
			_text = _text.Replace('\n', ' ');
			_text = _text.Replace('\t', ' ');
			
			_position = 0;
			_currentToken = null;
		}

		public IHtmlToken Current
		{
			get
			{
				return _currentToken;
			}
		}


		/// <summary>
		/// Returns one token per call: a text block, a comment or a tag, chosen by the character at
		/// the current position.
		/// </summary>
		public bool MoveNext()
		{
			if (_position >= _text.Length)
				//Reached end of document, return false to signal no
				//more tokens are available
				return false;

			if (_text[_position] != '<')
			{
				_currentToken = ReadTextBlock();
			}
			else
			{   
				//Check if this is a comment
                if (_position + 2 < _text.Length && _text[_position+1] == '!' && 
					_text[_position+2] =='-')
				{
					_currentToken = ReadComment();
				}
				else
				{
					//Read the tag and setup our current tag associated
					//attributes eg name and attribute name/value pairs
					_currentToken = ReadTag();
				}
			}			
			return true;			
		}
		

		//Everything up to until the next '<' is considered to be
		//body text
        internal ITextBlock ReadTextBlock()
		{
			int start = _position;

			while (_position < _text.Length && _text[_position] != '<')
			{
				_position++;
			}
            
		    return new TextBlock(_text, start, _position - start);						
		}

		//Consume HTML comments
		internal IHtmlComment ReadComment()
		{
			//Consume '<!--' characters
			_position += 4;

			int start = _position;
			
			int end = _text.IndexOf("-->", start);

			if (end == -1)
				end = _text.Length;

			_position = end + 3;

			return new HtmlComment(_text, start, end-start);
		}

	
		/// <summary>
		/// Parses from '&lt;' to the next '&gt;' outside a quoted attribute value (to the first
		/// '&gt;' when a quote is never closed); throws when no '&gt;' is left.
		/// </summary>
		internal IHtmlTag ReadTag()
		{
			int start = _position + 1; //+1 to eat the '<' character
			char quote = '\0';

			while (_position < _text.Length && (_text[_position] != '>' || quote != '\0'))
			{
				if (_text[_position] == quote)
					quote = '\0';
				else if (quote == '\0' && (_text[_position] == '"' || _text[_position] == '\'') && _text.Substring(start, _position - start).TrimEnd().EndsWith("="))
					quote = _text[_position];
				_position++;	
			}

			//A quote that is never closed hides nothing: the tag ends at its first '>'
			if (_position >= _text.Length && quote != '\0' && _text.IndexOf('>', start) != -1)
				_position = _text.IndexOf('>', start);

			if (_position >= _text.Length)
			{					
				//Malformed HTML error									
				throw new Exception("Malformed HTML tag.");			
			}
		

			// end indexes the '>' and the position moves past it.
			int end = _position++;			

			
			//Determine if this is an end tag ...
			bool bEndTag = false;

			if (_text[start] == '/')
			{
				//Found start of end tag so "consume character '/'"
				bEndTag = true;
				start++;
			}

			int nameEndPos;			
			//Get the tag name
			nameEndPos = _text.IndexOfAny(new char[] {' ', '/'}, start, end - start);
			
			if (nameEndPos == -1)
			{
				//Check to see if ' ' or '/' delimiter was even found
				nameEndPos = end;
			}

			string tagName = _text.Substring(start, (nameEndPos - start));
			IHtmlTag tag = null; //Could be a StartTag or EndTag

			//Construct an EndTag object for a closing tag such as '</b>'
			if (bEndTag)
			{
				tag = new EndTag(tagName);				
			}
			else
			{
				//Constructing a full HtmlStartTag ...
				IStartTag startTag = new StartTag(tagName);
				tag = startTag;
			
				//Determine attribute names and their values				
				char [] splitChars = {' ', '='};

				//Set starting position for scanning attributes which is
				//after the tag name
				int attrNameStart = NextNonWhiteSpaceChar(nameEndPos, end);
				
				// Each pass reads one name, or name=value pair, then skips whitespace to the next
				// one.
				while (attrNameStart < end)
				{				
					if (_text[attrNameStart] == '/') 
					{
						//found close tag, get out
						break;
					}
				
					//Found attribute name, not there's a choice - it could
					//just be a name or it could be a name/value pair

					//Find end of this attribute name
					int attrNameEnd = _text.IndexOfAny(splitChars, attrNameStart, end - attrNameStart);

					if (attrNameEnd == -1) //not there
						attrNameEnd = end; //Set it to actual end of tag

					string attrName = _text.Substring(attrNameStart, (attrNameEnd - attrNameStart));		

					//Whitespace may stand between the name and its '='
					int equalsPos = NextNonWhiteSpaceChar(attrNameEnd, end);
					if (_text[equalsPos] == '=')
						attrNameEnd = equalsPos;
					
					string attrValue = null;

					//Check for an attribute value by looking ahead for unambigious '=' character
					if (_text[attrNameEnd] == '=')
					{
						//we have the form 'name=value' (with potentially whitespace around the separator)
						//Position attrEnd after the '=' character

						int attrValueStart = attrNameEnd+1;

						//Move to next character after breaking character
						//Ignore whitespace
						for(; _text[attrValueStart] == ' ' ; attrValueStart++);	
						
						//Determine if the next character is one of the delimiters '\'' or '"' ...
						char nextChar = _text[attrValueStart];
						if ( nextChar == '\'' || nextChar == '"')
						{ 
							//Move the attr value start past the beginning quote
							attrValueStart++;

							//Predict the closing quote which would be '\'' (if started with '\'' say or '"' for
							//a starting '"') 
							//Position attrValueEnd at that closing character
							int attrValueEnd = _text.IndexOf(nextChar, attrValueStart, end - attrValueStart);		

							if (attrValueEnd == -1)
								//No closing quote, the value runs to the end of the tag
								attrValueEnd = end;
							
							//Cut the value out given the above locations ...
							attrValue = _text.Substring(attrValueStart, (attrValueEnd - attrValueStart));
							
							//done getting attribute, move pos to one character after the break
							attrNameEnd = attrValueEnd + 1;
						}
						else
						{	
							//No string location delimiters either '\'' or '"' and because the html reader can be
							//sloppy, you can have a form 'name=value' with possibly no whitespace around the '=' character
							//and no surrounding string delimiters either '\'' nor '"'							
							
							//Need to determine the end of this attribute value, given the beginning attrValueStart
							int attrValueEnd = _text.IndexOf(' ', attrValueStart, (end - attrValueStart));
							
							if (attrValueEnd == -1)
							{
								//Missing delimiter such as ' ' or surrounding quotes, set
								//it at the end of the tag
								attrValueEnd = end;
							}
							
							//Cut the value out given the above locations ...
							attrValue = _text.Substring(attrValueStart, (attrValueEnd - attrValueStart));							

							// The end points at the space or '>' after the value, which
							// NextNonWhiteSpaceChar then skips.
							attrNameEnd = attrValueEnd;
						}																			    
					}				

					//Put the attribute name and if there was a value associated, the attribute value
					startTag.Attributes[attrName] = attrValue;

					//Determine starting position of next attribute name by ignoring 
					//whitespace characters
					attrNameStart = NextNonWhiteSpaceChar(attrNameEnd, end);					
				}    //End scanning the attributes in the tag
			}    //End dealing with any tag

			//This token is full HTML tag - it contains a tag name, 
			//one or more attribute names and corresponding attribute values
			return tag;
		}
		
		/// <summary>
		/// Returns the first non-whitespace index below end, or end when there is none.
		/// </summary>
		private int NextNonWhiteSpaceChar(int current, int end)
		{
			for(;current<end;current++)
			{
				if (!Char.IsWhiteSpace(_text[current]))
					return current;
			}
			//Looked everywhere, return last location of whitespace character
			return end;
		}				

	}
}
