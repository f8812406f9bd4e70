/*
 * Opening-tag token whose name is lowercased on construction, with a Hashtable that the parser
 * fills afterwards; attribute keys keep their source case, and valueless attributes map to null.
 */
namespace Welmetia.HtmlParsing 
{
	using System;
	using System.Collections;

	public interface IStartTag : IHtmlTag
	{
		IDictionary Attributes { get; }
	}
		
	
	internal class StartTag : IStartTag 
	{		
		private string _name;
		private IDictionary _attrs;
		
		internal StartTag(string name)
		{
			_name = name.ToLower();
			_attrs = new Hashtable();
		}

		public string Name
		{ get { return _name;} }

		public IDictionary Attributes 
		{ 
			get { return _attrs; }
		}
	}

}
