/*
 * Stores the license serial number, and reads a preview certificate, under Software\ plus
 * softwareKey in the registry. Reads of the serial try the current user hive first and fall back
 * to local machine only when no string value was found there. Writes go to both hives. Every
 * registry error is swallowed, so a missing key reads as null and a write gives no sign of which
 * hive took it.
 */
namespace FenroTix
{

using Microsoft.Win32;


public class RegistryKeyFenroTixSerialNumberStore : IFenroTixSerialNumberStore
{
	private string		softwareKey;


	public RegistryKeyFenroTixSerialNumberStore( string softwareKey )
	{
		this.softwareKey = softwareKey;
	}


	public string SerialNumber
	{
		get
		{
			string		serialNumber = null;

			try
			{
				using ( RegistryKey registry = Registry.CurrentUser.OpenSubKey(@"Software\" + softwareKey) )
				{
					serialNumber = registry.GetValue("serial") as string;
					registry.Close();
				}
			}
			catch
			{
			}
			if ( serialNumber != null )
				return serialNumber;

			try
			{
				using ( RegistryKey registry = Registry.LocalMachine.OpenSubKey(@"Software\" + softwareKey) )
				{
					serialNumber = registry.GetValue("serial") as string;
					registry.Close();
				}
			}
			catch
			{
			}

			return serialNumber;
		}
		set
		{
			try
			{
				using ( RegistryKey registry = Registry.CurrentUser.CreateSubKey(@"Software\" + softwareKey) )
				{
					registry.SetValue("serial", value);
					registry.Close();
				}
			}
			catch
			{
			}

			try
			{
				using ( RegistryKey registry = Registry.LocalMachine.CreateSubKey(@"Software\" + softwareKey) )
				{
					registry.SetValue("serial", value);
					registry.Close();
				}
			}
			catch
			{
			}
		}
	}

	public string		PreviewCertificate
	{
		get
		{
			// Unlike the serial, the preview certificate is read only from the current user hive,
			// with no local machine fallback.
			string		previewCert = null;

			try
			{
				using ( RegistryKey registry = Registry.CurrentUser.OpenSubKey(@"Software\" + softwareKey) )
				{
					previewCert = registry.GetValue("previewCert") as string;
					registry.Close();
				}
			}
			catch
			{
			}

			return previewCert;
		}
	}
}

}
