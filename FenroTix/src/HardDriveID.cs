/*
 * Reads the serial number of the volume that holds the Windows system directory through the Win32
 * GetVolumeInformation call. CustomLicense uses this value as the first part of its machine
 * fingerprint.
 */
namespace FenroTix
{

using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

class HardDriveID
{
	[DllImport("kernel32.dll", EntryPoint = "GetVolumeInformation", CharSet = CharSet.Auto, SetLastError = true)]
	private static extern bool GetVolumeInformation (
		[In] [MarshalAs(UnmanagedType.LPTStr)] string lpRootPathName,
		IntPtr lpVolumeNameBuffer,
		uint nVolumeNameSize,
		out uint lpVolumeSerialNumber,
		out uint lpMaximumComponentLength,
		out uint lpFileSystemFlags,
		IntPtr lpFileSystemNameBuffer,
		uint nFileSystemNameSize
	);

	internal static int		GetHardDriveID()
	{
		string path = Environment.SystemDirectory;
		// If the system directory is empty, the path falls back to the directory separator, so
		// GetPathRoot still yields a root to query.
		if (path.Length == 0) path = Path.DirectorySeparatorChar.ToString();
		string pathRoot = Path.GetPathRoot(path);
		UInt32 volSer, maxComLen, fileSysFlags;

		if (!GetVolumeInformation(pathRoot, IntPtr.Zero, 0, out volSer, out maxComLen, out fileSysFlags, IntPtr.Zero, 0))
		{
			Marshal.GetLastWin32Error();
			throw new Exception("Unable to retrieve hard drive ID.");
		}

		return (int)volSer;
	}

}
}
