using System;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace FenroTix
{
    /// <summary>
    /// Provides a wrapper class to track usage of the products licensed version.
    /// </summary>
    public class TrialTracker
    {
        /// <summary>
        /// Registry value name under the product key that holds the serialized trial settings.
        /// </summary>
        const string  c_trialDataKey = "tkx";

        private String regSoftwareKey;
        private int    revisionNumber;
        private TrialSettings trialSettings = null;

        /// <summary>
        /// Construct the class to track a specific version
        /// </summary>
        /// <param name="regSoftwareKey">The registry path to store trial information under HKCU</param>
        /// <param name="revisionNumber">The application revision number</param>
        public TrialTracker(String regSoftwareKey, int revisionNumber)
        {
            this.regSoftwareKey = regSoftwareKey;
            this.revisionNumber = revisionNumber;

            // Load Trial Tracking Settings
            LoadSettings();
        }

        /// <summary>
        /// The start of the trial.
        /// </summary>
        public DateTime StartTime
        {
            get { return trialSettings.StartDate; }
        }

        /// <summary>
        /// Always leaves trialSettings non-null, so StartTime never sees a missing object.
        /// </summary>
        private void LoadSettings()
        {
            bool bDirty = false;

            // Load Trial Settings from registry
            try
            {
                // CreateSubKey opens the key or creates it, so a first run finds an empty key
                // rather than none.
                using (RegistryKey swKey = Registry.CurrentUser.CreateSubKey("Software\\" + regSoftwareKey))
                {
                    string trialValue = swKey.GetValue(c_trialDataKey) as string;

                    if (trialValue != null)
                    {
                        trialSettings = TrialSettings.Deserialize(trialValue);

                        // A different revision restarts the trial today, e.g. stored revision 3
                        // and running 4 gives a fresh start date.
                        if (trialSettings.RevisionNumber != this.revisionNumber)
                        {
                            trialSettings.StartDate = DateTime.Today;
                            trialSettings.RevisionNumber = this.revisionNumber;
                            bDirty = true;
                        }
                    }
                    else
                    {
                        trialSettings = new TrialSettings();
                        trialSettings.StartDate = DateTime.Today;
                        trialSettings.RevisionNumber = this.revisionNumber;
                        bDirty = true;
                    }

                    swKey.Close();
                }
            }
            catch
            {
                // Any read or parse failure falls back to a trial starting today, and bDirty stays
                // as it was, so only a change made before the failure is written.
                trialSettings = new TrialSettings();
                trialSettings.StartDate = DateTime.Today;
                trialSettings.RevisionNumber = this.revisionNumber;
            }

            // Save Trial tracking settinngs to registry.
            try
            {
                // Writes only when the settings are new or the revision changed, so an unchanged
                // start date is never rewritten.
                if (bDirty)
                {
                    using (RegistryKey swKey = Registry.CurrentUser.CreateSubKey("Software\\" + regSoftwareKey))
                    {
                        string trialKeyValue = trialSettings.Serialize();
                        swKey.SetValue(c_trialDataKey, trialKeyValue);
                    }
                }
            }
            catch { }
        }
    }
}
