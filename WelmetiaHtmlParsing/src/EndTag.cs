/*
 * Token for a closing tag; the constructor lowercases the name, so Name is always lowercase.
 */
using System;

namespace Welmetia.HtmlParsing
{
	public interface IEndTag : IHtmlTag
	{

	}

	internal class EndTag : IEndTag
	{		
		private string _name;
		
		internal EndTag(string name)
		{
			_name = name.ToLower();
		}

		public string Name
		{									
			get { return _name; }
		}
	}
}
