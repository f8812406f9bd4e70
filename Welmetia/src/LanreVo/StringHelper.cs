using System;
using System.IO;
using System.Text;

namespace LanreVo;

/// <summary>
///	Summary description for StringHelper.
/// </summary>
public class StringHelper
{
	private StringHelper()
	{
	}

	/// <summary>
	/// Tests to see if a string starts with a specified prefix in a case-insensitive manner
	/// </summary>
	/// <param name="str">String to test</param>
	/// <param name="prefix">The beginning substring for which to search</param>
	/// <returns></returns>
	public static bool StartsWithIgnoreCase(string str, string prefix)
	{
		// A prefix longer than the string cannot match, and this check also keeps the compare from
		// running past the end of str.
		if (prefix.Length > str.Length)
		{
			return false;
		}

		// Invariant culture with ignoreCase true gives the same result on every machine locale. An
		// empty prefix compares zero characters and returns true.
		if (String.Compare(str, 0, prefix, 0, prefix.Length, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Tests to see if a string ends with a specified suffix in a case-insensitive manner
	/// </summary>
	/// <param name="str">String to test</param>
	/// <param name="suffix">The ending substring for which to search</param>
	/// <returns></returns>
	public static bool EndsWithIgnoreCase(string str, string suffix)
	{
		if (suffix.Length > str.Length)
		{
			return false;
		}

		// The compare starts at str.Length - suffix.Length, e.g. "report.TXT" with ".txt" starts
		// at 10 - 4 = 6.
		if (String.Compare(str, str.Length - suffix.Length, suffix, 0, suffix.Length, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns a memory stream containing the specified text. The text is
	/// stored in the memory stream in UTF-8 encoding.
	/// </summary>
	/// <param name="str"></param>
	/// <returns></returns>
	public static MemoryStream CreateMemoryStream(string str)
	{
		// UTF-8 is written with no byte order mark, so the stream holds only the encoded text.
		byte[] data = Encoding.UTF8.GetBytes(str);
		// The stream wraps the array directly, so it is positioned at 0 and cannot be resized.
		return new MemoryStream(data);
	}
}
