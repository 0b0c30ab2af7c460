/*
 * Deactivates and reactivates the current license by running DesignLicenseProvider.ValidateLicense
 * with mode flags, under the shared DesignLicenseProvider.m_EventBroadcaster lock. Deactivation
 * reads its outcome from the static reponseConfig string, which the validation call is relied on
 * to fill. A non-empty string marks success and triggers status updates on the License returned by
 * EvaluationMonitor.ChangeBroadcaster. Reactivation judges success by a non-null validation
 * result. The license-server variants always return false.
 */
using System;
using System.ComponentModel;
using Licensing;

namespace IntelliLock.Licensing
{
    /// <summary>
    /// License.
    /// </summary>
    internal class License_DeActivator
    {
        /// <summary>
        /// Reset to empty before each deactivation. A non-empty value after validation is both the
        /// success signal and the response returned to the caller.
        /// </summary>
        internal static string reponseConfig = "";

        /// <summary>
        /// Deactivates the license.
        /// </summary>
        /// <returns>Reponse.</returns>
        /// <exception cref="System.Exception" />
        public static bool DeactivateLicenseViaLicenseServer()
        {
            // Always returns false without contacting any server.
            return false;
        }

        /// <summary>
        /// Reactivates the license that has been deactivated earlier.
        /// </summary>
        /// <returns>True if the license is reactivated.</returns>
        /// <exception cref="System.Exception" />
        public static bool ReactivateLicenseViaLicenseServer()
        {
            // Always returns false without contacting any server, just like the deactivation
            // counterpart.
            return false;
        }

        /// <summary>
        /// Deactivates the license.
        /// </summary>
        /// <returns>Reponse.</returns>
        /// <exception cref="System.Exception" />
        public static string DeactivateLicense()
        {
            lock (DesignLicenseProvider.m_EventBroadcaster)
            {
                reponseConfig = "";
                DesignLicenseProvider designLicenseProvider = new DesignLicenseProvider();

                // The sixth argument set to true selects deactivation, whereas ReactivateLicense
                // sets the seventh argument instead.
                designLicenseProvider.ValidateLicense(null, typeof(License_DeActivator), null, true, false, true, false, "", "", null, false, false, false);
                if (reponseConfig.Length > 0)
                {
                    // ChangeBroadcaster may itself run validation again when neither of its flags
                    // is set. It re-enters the same lock, which Monitor allows on the same thread.
                    // All three status methods receive Deactivated.
                    EvaluationMonitor.ChangeBroadcaster().CompareContext(LicenseStatus.Deactivated);
                    EvaluationMonitor.ChangeBroadcaster().PopContext(LicenseStatus.Deactivated);
                    EvaluationMonitor.ChangeBroadcaster().VisitContext(LicenseStatus.Deactivated);
                }
                return reponseConfig;
            }
        }

        /// <summary>
        /// Deactivates the license.
        /// </summary>
        /// <param name="product">product.</param>
        /// <param name="serial">serial.</param>
        /// <param name="topComment">topComment.</param>
        /// <param name="bottomComment">bottomComment.</param>
        /// <param name="customData">customData.</param>
        /// <param name="sendAnonymousInformation">sendAnonymousInformation.</param>
        /// <returns>Reponse.</returns>
        /// <exception cref="System.Exception" />
        public static string DeactivateLicense(bool product, bool serial, bool topComment, bool bottomComment, bool customData, bool sendAnonymousInformation)
        {
            lock (DesignLicenseProvider.m_EventBroadcaster)
            {
                reponseConfig = "";
                DesignLicenseProvider designLicenseProvider = new DesignLicenseProvider();

                // BuildDeactivationOptions folds the six booleans into the string slot that the
                // parameterless DeactivateLicense leaves empty. Everything else matches that
                // overload.
                designLicenseProvider.ValidateLicense(null, typeof(License_DeActivator), null, true, false, true, false, DesignLicenseProvider.BuildDeactivationOptions(product, serial, topComment, bottomComment, customData, sendAnonymousInformation), "", null, false, false, false);
                if (reponseConfig.Length > 0)
                {
                    EvaluationMonitor.ChangeBroadcaster().CompareContext(LicenseStatus.Deactivated);
                    EvaluationMonitor.ChangeBroadcaster().PopContext(LicenseStatus.Deactivated);
                    EvaluationMonitor.ChangeBroadcaster().VisitContext(LicenseStatus.Deactivated);
                }
                return reponseConfig;
            }
        }

        /// <summary>
        /// Reactivates the license that has been deactivated earlier.
        /// </summary>
        /// <param name="key">key.</param>
        /// <returns>True if the license is reactivated.</returns>
        /// <exception cref="System.Exception" />
        public static bool ReactivateLicense(string key)
        {
            lock (DesignLicenseProvider.m_EventBroadcaster)
            {
                DesignLicenseProvider designLicenseProvider = new DesignLicenseProvider();

                // The key goes in the first string slot with the seventh flag set to true. Any
                // non-null result counts as success, after which the three status methods receive
                // Reactivated.
                if (designLicenseProvider.ValidateLicense(null, typeof(License_DeActivator), null, true, false, false, true, key, "", null, false, false, false) != null)
                {
                    EvaluationMonitor.ChangeBroadcaster().CompareContext(LicenseStatus.Reactivated);
                    EvaluationMonitor.ChangeBroadcaster().PopContext(LicenseStatus.Reactivated);
                    EvaluationMonitor.ChangeBroadcaster().VisitContext(LicenseStatus.Reactivated);
                    return true;
                }
                return false;
            }
        }
    }
}
