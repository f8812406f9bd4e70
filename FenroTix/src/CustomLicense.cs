/*
 * Derives a per-machine fingerprint and checks custom license keys against it.
 * GetMachineFingerprint joins the system volume serial with the CPU name, identifier and vendor
 * from the registry and hashes the result. ValidateCustomLicense hashes the application ID,
 * appends that fingerprint, hashes again and compares the outcome with the key. A key therefore
 * matches only one application ID on a machine with the same drive and CPU data.
 */
namespace FenroTix
{

using System;
using System.Text;
using System.Security.Cryptography;
using Microsoft.Win32;

public class CustomLicense
{
	public CustomLicense()
	{
	}


	public static string		GetMachineFingerprint()
	{
		StringBuilder		fullKey = new StringBuilder();

		int		hardDriveID = FenroTix.HardDriveID.GetHardDriveID();
		fullKey.Append( hardDriveID.ToString() );

		// If the CPU key is missing or unreadable, the exception is swallowed and the fingerprint
		// keeps whatever was already appended, which always includes the drive serial.
		try
		{
			using ( RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Hardware\Description\System\CentralProcessor\0") )
			{
				string		cpuName = Convert.ToString( key.GetValue("ProcessorNameString") );
				if ( cpuName != null )
					cpuName = cpuName.Trim();
				string		cpuNameStr = "CPU_NAME=" + cpuName;
				fullKey.Append( cpuNameStr );

				string		cpuID = Convert.ToString( key.GetValue("Identifier") );
				string		cpuIDStr = "CPU_ID=" + cpuID;
				fullKey.Append( cpuIDStr );

				string		cpuVendID = Convert.ToString( key.GetValue("VendorIdentifier") );
				string		cpuVendIDStr = "CPU_VENDOR=" + cpuVendID;
				fullKey.Append( cpuVendIDStr );
			}
		}
		catch (Exception)
		{
		}

		string		hashedKey = HashString( fullKey.ToString() );
		return		hashedKey;
	}


	public static bool		ValidateCustomLicense( string applicationID, string licenseKey )
	{
		string		currCPUStr = CustomLicense.GetMachineFingerprint();
		string		realHash = CustomLicense.HashString( CustomLicense.HashString(applicationID) + currCPUStr );

		if ( licenseKey == realHash )
			return true;
		else
			return false;
	}

	private static string		HashString( string str )
	{
		//step 1, calculate MD5 hash from input
		byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(str);
		HashAlgorithm hash = new MD5CryptoServiceProvider();
		byte[] hashBytes = hash.ComputeHash(inputBytes);

		//cleanup key
		string base64 = Convert.ToBase64String( hashBytes );
		// An MD5 hash is 16 bytes, which Base64 encodes as 24 characters ending in "==", so 22
		// remain; any '+' or '/' among them then becomes X.
		base64 = base64.Substring( 0, base64.Length - 2);

		StringBuilder output = new StringBuilder( base64.Length );
		foreach (char c in base64)
		{
			if (Char.IsLetterOrDigit(c))
			{
				output.Append(Char.ToUpper(c));
			}
			else
			{
				output.Append("X");
			}
		}
		return output.ToString();
	}
}

}
