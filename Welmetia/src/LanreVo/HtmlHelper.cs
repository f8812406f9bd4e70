namespace LanreVo;

/// <summary>
///	Summary description for HtmlHelper.
/// </summary>
public class HtmlHelper
{
	/// <summary>
	/// The private constructor blocks instantiation of this holder class.
	/// </summary>
	private HtmlHelper()
	{
	}
}
