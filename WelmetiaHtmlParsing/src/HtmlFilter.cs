using System;

namespace Welmetia.HtmlParsing 
{
	/// <summary>
	/// Wraps another parser and passes through every non-tag token, but only tags whose name is in
	/// the tag list.
	/// </summary>
	public class HtmlFilter : IHtmlParser
	{
		private IHtmlParser parser;	
		private IHtmlToken currentToken;
		
		//Tags we are interested in
		private string[] tags;
		private bool bIgnoreComments;

		public HtmlFilter(IHtmlParser parser, string[] tags)
		{
			this.parser = parser;
			currentToken = null;
			this.tags = tags;
			bIgnoreComments = false;
		}
			
		/// <summary>
		/// Skips unwanted tags; comments and text always pass, and the IgnoreComments flag is not
		/// read here.
		/// </summary>
		public bool MoveNext()
		{
			while (parser.MoveNext())
			{
				currentToken = parser.Current;
						
				IHtmlTag tag = currentToken as IHtmlTag;

				if (tag != null)
				{
					string tagName = tag.Name;
					
					//Iterate through all the tags we are interested in
					foreach (string instance in tags)
					{
						//Need to see if this token's tagname is one of the ones
						//we're interested in
						if (String.Compare(instance, tagName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
							return true; 
					}					
				}
				else
				{					
					// Text blocks and comments are returned whatever the tag list holds.
					return true;
				}
			}
			
			//Parser said there are no more tokens
			return false;			
		}		

		public IHtmlToken Current
		{
			get { return currentToken; }
		}

		public bool IgnoreComments
		{
			set { bIgnoreComments = value; }
			get { return bIgnoreComments; }
		}

	}
}
