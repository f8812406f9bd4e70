using System;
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
	/// Hands the address or file to the shell, which opens it with the default browser. A file
	/// path is handed on as a file address, so backslashes written for Windows still find it;
	/// outside Windows the desktop's xdg-open is the shell.
	/// </summary>
	public static void LaunchDefaultBrowser(string url)
	{
		if (url.IndexOf("://") == -1)
		{
			url = new Uri(Path.GetFullPath(url.Replace('\\', Path.DirectorySeparatorChar))).AbsoluteUri;
		}
		if (Path.DirectorySeparatorChar == '\\')
		{
			Process.Start(url);
		}
		else
		{
			Process.Start("xdg-open", "\"" + url + "\"");
		}
	}
}
