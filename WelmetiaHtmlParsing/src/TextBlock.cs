/*
 * Text token stored as an offset and length into the source string; LiteralText cuts out the raw,
 * undecoded substring on every read.
 */
namespace Welmetia.HtmlParsing
{
	public interface ITextBlock : IHtmlToken
	{
		string LiteralText
		{
			get;
		}
	}
	
	internal class TextBlock : ITextBlock
	{
		private string _str;
		private int _offset;
		private int _size;

		internal TextBlock(string str, int offset, int size)
		{
			_str = str;
			_offset = offset;
			_size = size;
		}

		public string LiteralText
		{
			get { return _str.Substring(_offset, _size); }						
		}
	}		
}
