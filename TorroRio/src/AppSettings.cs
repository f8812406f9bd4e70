/*
 * Static holder of application identity strings, registry locations, file-system paths and
 * licensing state built on a FenroTixManager. The static constructor connects the manager to a
 * registry-backed serial number store and creates the TrialTracker before any member is used. Path
 * properties are worked out on first read and cached in static fields, so later reads return the
 * same string. CheckTrialStatus updates the two trial flags that IsTrialVersion and IsTrialExpired
 * report. Until it runs, IsTrialVersion reads true and IsTrialExpired reads false.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FenroTix;

namespace TorroRio
{
	public class AppSettings
	{
		private const string c_regKeySoftwareRoot = @"Welmetia\ZZ Fare";
		private const string c_applicationUniqueID = "00000000-0000-0000-0000-000000000000";
		private const string c_productLabelID = "TORRORIO-1";

		private const string c_applicationName = "ZZ Fare";
  
		private const string c_version = "2.0.0";
		private const string c_copyrightYear = "2005";
    
		private const int c_revisionNumber = 1;

		private const string c_userSpecificRelativePath = "Welmetia\\ZZ Fare";
		private const int c_trialTimeInDays = -1;
		private static string s_companyUrl = "http://welmetia.com";

		private static FenroTixManager s_fenrotixManager = null;
		private static TrialTracker s_trialTracker = null;
		/// <summary>
		/// Starts true, so a run that never calls CheckTrialStatus, or finds no stored serial
		/// number, is treated as a trial.
		/// </summary>
		private static bool s_bIsTrialVersion = true;
		private static bool s_bIsTrialExpired = false;

		private static string s_applicationPath = null;
		private static string s_contentBaseDirectory = null;
		private static string s_userSpecificSettingsPath = null;

		/// <summary>
		/// Runs once, before the first use of any static member; the serial number store and the
		/// trial tracker both use the same registry root string.
		/// </summary>
		static AppSettings() 
		{
			IFenroTixSerialNumberStore serialNumberStore = new RegistryKeyFenroTixSerialNumberStore(c_regKeySoftwareRoot);
			s_fenrotixManager = new FenroTixManager(serialNumberStore);
			s_fenrotixManager.PublisherID = "YOUR_PUBLISHER_ID";
			s_fenrotixManager.ActivationSetID = "YOUR_ACTIVATION_SET_ID";
			s_fenrotixManager.WebstoreRefNum = "YOUR_WEBSTORE_REF_NUM";
			s_fenrotixManager.SkuID = "YOUR_SKU_ID";
			s_fenrotixManager.CompanyName = "Welmetia, L.L.C.";
			s_fenrotixManager.ApplicationUniqueID = AppSettings.c_applicationUniqueID;
			s_trialTracker = new TrialTracker(c_regKeySoftwareRoot, c_revisionNumber);
		}

		private AppSettings()
		{
		}


		public static string ProductLabelID 
		{
			get {return c_productLabelID;}
		}

		public static string CompanyUrl
		{
			get {return s_companyUrl;}
		}
    
		public static string ApplicationUniqueID
		{
			get {return c_applicationUniqueID;}
		}
    
		public static string ApplicationName 
		{
			get {return c_applicationName;}
		}
    
		public static string Version 
		{
			get {return c_version;}
		}

		public static string CopyrightYear 
		{
			get {return AppSettings.c_copyrightYear;}
		}
    
		public static int RevisionNumber 
		{
			get {return c_revisionNumber;}
		}

		public static FenroTixManager FenroTixManager 
		{
			get {return s_fenrotixManager;}
		}

		public static string RegKeySoftwareRoot 
		{
			get {return AppSettings.c_regKeySoftwareRoot;}
		}

		public static string RegKeySoftwareRootWithSoftwarePath
		{
			// Gives the same root placed under the Software key, with a backslash between them.
			get {return @"Software\" + c_regKeySoftwareRoot;}
		}
		
		public static string ApplicationExePath 
		{
			// Unlike ApplicationPath, this is worked out again on every read and gives the
			// executable's full file path rather than its folder.
			get {return System.IO.Path.GetFullPath(System.Reflection.Assembly.GetEntryAssembly().Location);}
		}
		
		public static string ApplicationPath 
		{
			get 
			{
				if (s_applicationPath == null) 
				{
					string applicationExePath = System.Reflection.Assembly.GetEntryAssembly().Location;
					s_applicationPath = Path.GetDirectoryName(applicationExePath);
				}
				return s_applicationPath;
			}
		}
		
		public static string ContentBaseDirectory 
		{
			get 
			{
				if (s_contentBaseDirectory == null) 
				{
					// Walks up from the executable's folder and stops at the first folder that has
					// a Help subfolder. Example: for C:\App\bin\Release it tests
					// C:\App\bin\Release\Help, then C:\App\bin\Help, then stops, because C:\App
					// has only 6 characters and paths of 10 or fewer are never tested. A null from
					// GetDirectoryName at a root also ends the loop.
					for (string dir = ApplicationPath; dir != null && dir.Length > 10; dir = Path.GetDirectoryName(dir)) 
					{
						string helpDir = dir + @"\Help";
						if (Directory.Exists(helpDir)) 
						{
							s_contentBaseDirectory = dir;
							break;
						}
					}
					// Nothing is cached on failure, so each later read searches again and throws
					// again.
					if (s_contentBaseDirectory == null) throw new Exception("Content base directory not found.");
				}
				return s_contentBaseDirectory;
			}
		}

		public static string UserSpecificSettingsPath
		{
			get 
			{
				if (s_userSpecificSettingsPath == null)
				{
					string userSpecificSettingsPath = null;
					// Stays true unless the local application data folder is found, so both an
					// exception and a missing folder fall back to a LocalSettings folder beside
					// the executable.
					bool bUsingApplicationPath = true;
					try 
					{
						// the directory for an application's local data...
						string appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
						if (appData != null && Directory.Exists(appData))
						{
							userSpecificSettingsPath = appData + "\\" + AppSettings.c_userSpecificRelativePath;
							bUsingApplicationPath = false;
						}
					}
					catch 
					{
						// swallow this exception
						// on win98, the LocalApplicationData directory is not defined and we get an exception
					}
					if (bUsingApplicationPath) 
					{
						userSpecificSettingsPath = AppSettings.ApplicationPath + "\\LocalSettings";
					}
					// The path is only built here, not created; TripListControl creates its own
					// folder beneath it.
					s_userSpecificSettingsPath = userSpecificSettingsPath;
				}
				return s_userSpecificSettingsPath;
			}
		}



		private static bool CheckIsTrialExpired()
		{
			return false;
		}

		public static bool IsTrialExpired 
		{
			get 
			{
				// Both flags must be set, so a validated copy never reports expired, whatever the
				// expiry check returned.
				return AppSettings.s_bIsTrialExpired && AppSettings.s_bIsTrialVersion;
			}
		}

		public static int DaysRemainingInTrial 
		{
			get 
			{
				return c_trialTimeInDays;
			}
		}

		public static bool IsTrialVersion
		{
			get 
			{
				return AppSettings.s_bIsTrialVersion;
			}
		}

		/// <summary>
		/// Must run before IsTrialVersion and IsTrialExpired give anything but their starting
		/// values.
		/// </summary>
		public static void CheckTrialStatus()
		{
			AppSettings.s_bIsTrialExpired = AppSettings.CheckIsTrialExpired();
			// always check status because it will cache the registration
			if (FenroTixManager.CheckInstall()) 
			{
				string serialNumberString = FenroTixManager.SerialNumber;
				// With no stored serial number the trial flag keeps its previous value; when a
				// number is stored, Validate decides the flag.
				if (serialNumberString != null && serialNumberString.Length > 0) 
				{
					if (FenroTixManager.Validate()) 
					{
						AppSettings.s_bIsTrialVersion = false;
					} 
					else 
					{
						AppSettings.s_bIsTrialVersion = true;
					}
				}
			} 
			else 
			{
				// The flags keep their previous values here, so by default the copy stays a trial.
				MessageBox.Show("Unable to load fenroTix purchase engine.", "Error");
			}
		}




	}
}
