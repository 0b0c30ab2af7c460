using IntelliLock.Licensing;

namespace Tellevio.Licensing
{
    /// <summary>
    /// The program's licence tasks over the licensing runtime.
    /// </summary>
    public class TellevioLicensing
    {
        public class LicensingTasks
        {
            /// <summary>
            /// True only while the current licence is valid.
            /// </summary>
            public static bool AppActivated => CurrentLicense.Status == LicenseStatus.Licensed;

            /// <summary>
            /// Runs the licence check of the start, then loads the licence file that the program
            /// keeps for this installation when there is one, and returns whether the program is
            /// activated.
            /// </summary>
            public bool VerifyLicense(string licenseFile = null)
            {
                Bootstrap.Initializer.Initialize();
                if (File.Exists(licenseFile))
                {
                    EvaluationMonitor.LoadLicense(licenseFile);
                }
                return AppActivated;
            }

            /// <summary>
            /// The days the licence runs for.
            /// </summary>
            public int CheckExpirationDaysLockExpirationDays() => CurrentLicense.License.ExpirationDays;

            /// <summary>
            /// The days of it already used.
            /// </summary>
            public int CheckExpirationDaysLockExpirationDays_Current() => CurrentLicense.License.ExpirationDaysUsed;

            public DateTime CheckExpirationDateLock() => CurrentLicense.License.ExpirationDate;

            public string GetHardwareID() => HardwareID.GetHardwareID(true, true, true, true, true, true);

            /// <summary>
            /// Gives the licence of this machine back and returns the deactivation code, empty when
            /// there is no licence to give back.
            /// </summary>
            public string InvalidateLicense() => License_DeActivator.DeactivateLicense();

            public bool ReactivateLicense(string reactivationCode) => License_DeActivator.ReactivateLicense(reactivationCode);
        }
    }
}
