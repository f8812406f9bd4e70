/*
 * Turns an HTML token stream into plain text. The constructor drains one parser in two passes: the
 * first runs up to the body start tag and captures the decoded title, and the second takes all
 * remaining tokens and keeps only decoded text blocks, each followed by a space. Every TextReader
 * call is then served from that in-memory string.
 */
using System;
using System.IO;
using System.Text;

namespace Welmetia.HtmlParsing
{
	public class HtmlTextReader : TextReader
	{		
		private IHtmlParser parser;
		private string title;
		private TextReader bodyReader;
	
		public HtmlTextReader(IHtmlParser parser)
		{
			this.parser = parser;
				
			// Must run first, because it leaves the parser just past the body tag; with no body
			// tag it consumes every token and the body comes out empty.
			ReadHeadersAndStopAtBody();

			CreateReaderForBody();
		}

		public string Title
		{
			get { return title;}
		}

		public override int Read()
		{
			return bodyReader.Read();
		}

		public override int Read(char[] buffer, int index, int count)
		{ 
			return bodyReader.Read(buffer, index, count);
		}

		public override void Close()
		{ 
			bodyReader.Close();
		}
			
		public override int Peek()
		{ 	
			return bodyReader.Peek();
		}
		
		public override int ReadBlock(char[] buffer, int index, int count)
		{
			return bodyReader.ReadBlock(buffer, index, count);
		}		

		public override string ReadLine()
		{
			return bodyReader.ReadLine();
		}

		public override string ReadToEnd()
		{
			return bodyReader.ReadToEnd();
		}

		
		private void ReadHeadersAndStopAtBody()
		{
			bool bReadingTitle = false;

			while (parser.MoveNext())
			{
				IHtmlToken token = parser.Current;
					
				IStartTag startTag = token as IStartTag;

				if (startTag != null)
				{
					if (startTag.Name == "body")
					{
						//Finished reading headers - get out and let the caller
						//read the HTML doc
						return;
					}
					else if (startTag.Name == "title")
					{
						bReadingTitle = true;
					}						
				}
				else
				{
					IEndTag endTag = token as IEndTag;
					
					if (endTag != null)
					{
						if (endTag.Name == "title")
						{
							//Done reading the title
							bReadingTitle = false;
						}
					}
					else
					{
						ITextBlock textBlock = token as ITextBlock;

						if (textBlock != null)
						{
							if (bReadingTitle)
							{								
								// Each text block inside the title overwrites the previous one,
								// and title stays null if none is seen.
								title = System.Web.HttpUtility.HtmlDecode(textBlock.LiteralText.Trim());
							}
						}
					}
				}
			}
		}
		
		private void CreateReaderForBody()
		{
			StringBuilder sb = new StringBuilder();
				
			while (parser.MoveNext())
			{
				IHtmlToken token = parser.Current;
					
					ITextBlock textBlock = token as ITextBlock;
					if (textBlock != null)
					{			
						String decodedStr = System.Web.HttpUtility.HtmlDecode(textBlock.LiteralText);
						sb.Append(decodedStr);
						// Separates adjacent blocks, so "a<b>b" reads as "a b ".
						sb.Append(" ");
					}
			}
		
			bodyReader = new StringReader(sb.ToString());
		}
	}
}
