/*
 * Deactivates and reactivates the license through the validator. The outcome is written to the
 * three per-location statuses on EvaluationMonitor.CurrentLicense. The server-based variants only
 * show a stored message and report failure.
 */
namespace IntelliLock.Licensing
{
    internal class License_DeActivator
    {
        /// <summary>
        /// Output slot. DeactivateLicense clears it before its validator run and returns it
        /// afterwards, so an empty result means no code was produced.
        /// </summary>
        internal static string m_DeactivationCode = "";

        public static bool DeactivateLicenseViaLicenseServer()
        {
            // Always returns false after showing the message; no server is contacted.
            LicenseCore.LicenseValidator.ShowMessage(LicenseSupport.Utility.GetString(10706));
            return false;
        }

        public static bool ReactivateLicenseViaLicenseServer()
        {
            LicenseCore.LicenseValidator.ShowMessage(LicenseSupport.Utility.GetString(10838));
            return false;
        }

        public static string DeactivateLicense()
        {
            string result;
            lock (LicenseCore.LicenseValidator.SyncRoot)
            {
                // Cleared inside the lock so the value returned is the one produced by this run,
                // not by an earlier call.
                License_DeActivator.m_DeactivationCode = "";
                new LicenseCore.LicenseValidator().Validate(null, typeof(License_DeActivator), null, true, false, true, false, "", "", null, false, false, false);
                // All three statuses become LicenseCorrupt whatever the run produced, so after any
                // call the license reads as corrupt at every location. Reading CurrentLicense here
                // may itself start a validation if none has loaded yet.
                EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.LicenseCorrupt;
                EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = LicenseStatus.LicenseCorrupt;
                EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = LicenseStatus.LicenseCorrupt;
                result = License_DeActivator.m_DeactivationCode;
            }
            return result;
        }

        public static string DeactivateLicense(bool hardwareOption1, bool hardwareOption2, bool hardwareOption3, bool hardwareOption4, bool hardwareOption5, bool hardwareOption6)
        {
            string result;
            lock (LicenseCore.LicenseValidator.SyncRoot)
            {
                License_DeActivator.m_DeactivationCode = "";
                // The six hardware flags are folded into one options string. It goes in the
                // argument where the parameterless overload passes an empty string.
                new LicenseCore.LicenseValidator().Validate(null, typeof(License_DeActivator), null, true, false, true, false, LicenseCore.LicenseValidator.BuildHardwareIdOptions(hardwareOption1, hardwareOption2, hardwareOption3, hardwareOption4, hardwareOption5, hardwareOption6), "", null, false, false, false);
                EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.LicenseCorrupt;
                EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = LicenseStatus.LicenseCorrupt;
                EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = LicenseStatus.LicenseCorrupt;
                result = License_DeActivator.m_DeactivationCode;
            }
            return result;
        }

        public static bool ReactivateLicense(string reactivationCode)
        {
            bool result;
            lock (LicenseCore.LicenseValidator.SyncRoot)
            {
                // The reactivation code goes in the eighth argument, with the seventh flag set. A
                // non-null result marks all three statuses Active. A null result leaves them
                // unchanged, for example still LicenseCorrupt after a deactivation.
                if (new LicenseCore.LicenseValidator().Validate(null, typeof(License_DeActivator), null, true, false, false, true, reactivationCode, "", null, false, false, false) != null)
                {
                    EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.Active;
                    EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = LicenseStatus.Active;
                    EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = LicenseStatus.Active;
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }
    }
}
