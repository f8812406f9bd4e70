/*
 * Keeps a comment as an offset and length into the whole source string rather than as its own
 * string, and Text cuts out the substring on each read.
 */
namespace Welmetia.HtmlParsing
{
	public interface IHtmlComment : IHtmlToken
	{
		string Text
		{
			get; 
		}		
	}

	internal class HtmlComment : IHtmlComment
	{
		private string _str;
		private int _offset;
		private int _size;

		internal HtmlComment(string str, int offset, int size)
		{
			_str = str;
			_offset = offset;
			_size = size;
		}

        public string Text
		{
			get { return _str.Substring(_offset, _size); }						
		}
	}
}
