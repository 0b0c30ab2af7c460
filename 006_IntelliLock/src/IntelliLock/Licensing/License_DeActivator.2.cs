using LicenseProtection;
using System.Text;

namespace IntelliLock.Licensing
{
    /// <summary>
    /// Deactivation and reactivation entry points. The license-server variants only show a message
    /// and always return false.
    /// </summary>
    internal class License_DeActivator
    {
        internal static string _ParserVal = "";

        public static bool DeactivateLicenseViaLicenseServer()
        {
            BroadcastLicenseProvider.ShowMessage(StringLookup.StringLookup.GetString(11982));
            return(false);
        }

        
        
        public static bool ReactivateLicenseViaLicenseServer()
        {
            BroadcastLicenseProvider.ShowMessage(StringLookup.StringLookup.GetString(12114));
            return(false);
        }

        /// <summary>
        /// Resets _ParserVal before the provider runs, because the return value is whatever the
        /// provider writes there. Calling the three product hooks in order reports the deactivation
        /// status.
        /// </summary>
        public static string DeactivateLicense()
        {
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                _ParserVal = "";

                BroadcastLicenseProvider provider = new BroadcastLicenseProvider();
                provider.CreateLicense(null, typeof(License_DeActivator), null, true, false, true, false, "", "", null, false, false, false);
                EvaluationMonitor.CheckValue().ManageProduct(LicenseStatus.LICENSE_DEACTIVATED_VIA_SETTINGS);
                EvaluationMonitor.CheckValue().RemoveProduct(LicenseStatus.LICENSE_DEACTIVATED_VIA_SETTINGS);
                EvaluationMonitor.CheckValue().InitProduct(LicenseStatus.LICENSE_DEACTIVATED_VIA_SETTINGS);
                return _ParserVal;
            }
        }

        /// <summary>
        /// Same flow as the parameterless overload, but the provider only looks in the locations
        /// enabled by the six flags.
        /// </summary>
        public static string DeactivateLicense(bool checkCurrentSessionResources, bool checkAllSessionResources, bool checkAssemblyResources, bool checkRegistryResource, bool checkStore, bool checkHDD)
        {
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                _ParserVal = "";

                BroadcastLicenseProvider provider = new BroadcastLicenseProvider();
                provider.CreateLicense(null, typeof(License_DeActivator), null, true, false, true, false, BroadcastLicenseProvider.BuildResourceFilter(checkCurrentSessionResources, checkAllSessionResources, checkAssemblyResources, checkRegistryResource, checkStore, checkHDD) , "", null, false , false , false);
                EvaluationMonitor.CheckValue().ManageProduct(LicenseStatus.LICENSE_DEACTIVATED_VIA_SETTINGS);
                EvaluationMonitor.CheckValue().RemoveProduct(LicenseStatus.LICENSE_DEACTIVATED_VIA_SETTINGS);
                EvaluationMonitor.CheckValue().InitProduct(LicenseStatus.LICENSE_DEACTIVATED_VIA_SETTINGS);
                return _ParserVal;
            }
        }

        /// <summary>
        /// The three product hooks run only when the provider accepts the key. A null result
        /// returns false and leaves the state unchanged.
        /// </summary>
        public static bool ReactivateLicense(string key)
        {
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                BroadcastLicenseProvider provider = new BroadcastLicenseProvider();
                if (provider.CreateLicense(null, typeof(License_DeActivator), null, true, false, false, true, key, "", null, false, false, false) != null)
                {
                    EvaluationMonitor.CheckValue().ManageProduct(LicenseStatus.LICENSE_REACTIVATED_VIA_SETTINGS);
                    EvaluationMonitor.CheckValue().RemoveProduct(LicenseStatus.LICENSE_REACTIVATED_VIA_SETTINGS);
                    EvaluationMonitor.CheckValue().InitProduct(LicenseStatus.LICENSE_REACTIVATED_VIA_SETTINGS);
                    return(true);
                }
                return(false);
            }
        }
    }
}
