using System.Diagnostics;
using System.IO;

namespace Welmetia.Win32;

/// <summary>
/// Opens addresses and files in the desktop's default browser.
/// </summary>
public class BrowserLauncher
{
	private BrowserLauncher()
	{
	}

	/// <summary>
	/// Hands the address or file to the shell, which opens it with the default browser (xdg-open
	/// under Mono). A file path written with backslashes is turned into this system's separators.
	/// </summary>
	public static void LaunchDefaultBrowser(string url)
	{
		if (url.IndexOf("://") == -1)
		{
			url = url.Replace('\\', Path.DirectorySeparatorChar);
		}
		Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
	}
}
