/*
 * Deactivates or reactivates the current license through EmbeddedLicenseProvider.ProcessLicense
 * under the shared m_StrategyTokenizer lock. It then records the outcome as a LicenseStatus on the
 * shared License from EvaluationMonitor.ChangeTokenizer. Deactivation reports back through
 * _StatusRecord, which is read after the pass.
 */
using log4net;
using System.Security.Cryptography;
using HardwareLicensing;

namespace IntelliLock.Licensing;

internal class License_DeActivator
{
    /// <summary>
    /// Cleared before each deactivation pass. A non-empty value afterwards is returned to the
    /// caller and marks the license with PROBLEMS_DURING_DEACTIVATION.
    /// </summary>
    internal static string _StatusRecord = "";

    public static bool DeactivateLicenseViaLicenseServer()
    {
        // Returns false without contacting any server.
        return false;
    }

    public static bool ReactivateLicenseViaLicenseServer()
    {
        return false;
    }

    public static string DeactivateLicense()
    {
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            _StatusRecord = "";
            // Only deactivate is true, and the options argument is an empty string, unlike the
            // overload that builds one from hardware choices.
            new EmbeddedLicenseProvider().ProcessLicense(null, typeof(License_DeActivator), null, compare: true, LoadActiveLicense: false, deactivate: true, reactivateViaWeb: false, "", "", null, validate: false, verifySignature: false, decryptSignedData: false);
            if (_StatusRecord.Length > 0)
            {
                // The nested ChangeTokenizer calls take the same lock again, which a C# lock
                // allows on the owning thread. Each call may also run its own processing pass
                // unless its skip flags are set.
                EvaluationMonitor.ChangeTokenizer().RemoveInitializer(LicenseStatus.PROBLEMS_DURING_DEACTIVATION);
                EvaluationMonitor.ChangeTokenizer().CalcInitializer(LicenseStatus.PROBLEMS_DURING_DEACTIVATION);
                EvaluationMonitor.ChangeTokenizer().MoveInitializer(LicenseStatus.PROBLEMS_DURING_DEACTIVATION);
            }
            return _StatusRecord;
        }
    }

    public static string DeactivateLicense(bool componentHashSMBios, bool hardDriveSerialNumber, bool cpuID, bool macAddress, bool binaryFileVersion, bool binaryFileSizeAndTime)
    {
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            _StatusRecord = "";
            // BuildDeactivationOptions turns the six flags into the options string, passed where
            // the plain overload passes an empty string.
            new EmbeddedLicenseProvider().ProcessLicense(null, typeof(License_DeActivator), null, compare: true, LoadActiveLicense: false, deactivate: true, reactivateViaWeb: false, EmbeddedLicenseProvider.BuildDeactivationOptions(componentHashSMBios, hardDriveSerialNumber, cpuID, macAddress, binaryFileVersion, binaryFileSizeAndTime), "", null, validate: false, verifySignature: false, decryptSignedData: false);
            if (_StatusRecord.Length > 0)
            {
                EvaluationMonitor.ChangeTokenizer().RemoveInitializer(LicenseStatus.PROBLEMS_DURING_DEACTIVATION);
                EvaluationMonitor.ChangeTokenizer().CalcInitializer(LicenseStatus.PROBLEMS_DURING_DEACTIVATION);
                EvaluationMonitor.ChangeTokenizer().MoveInitializer(LicenseStatus.PROBLEMS_DURING_DEACTIVATION);
            }
            return _StatusRecord;
        }
    }

    public static bool ReactivateLicense(string OnlineRegistrationFile)
    {
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            // Passes the registration file with reactivateViaWeb set. Any non-null result counts
            // as success and sets ACTIVATED in the same three steps used for deactivation
            // problems.
            if (new EmbeddedLicenseProvider().ProcessLicense(null, typeof(License_DeActivator), null, compare: true, LoadActiveLicense: false, deactivate: false, reactivateViaWeb: true, OnlineRegistrationFile, "", null, validate: false, verifySignature: false, decryptSignedData: false) != null)
            {
                EvaluationMonitor.ChangeTokenizer().RemoveInitializer(LicenseStatus.ACTIVATED);
                EvaluationMonitor.ChangeTokenizer().CalcInitializer(LicenseStatus.ACTIVATED);
                EvaluationMonitor.ChangeTokenizer().MoveInitializer(LicenseStatus.ACTIVATED);
                return true;
            }
            return false;
        }
    }
}
