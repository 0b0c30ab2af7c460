/*
 * Deactivates or reactivates the current license by calling CustomLicenseProvider.GetLicense under
 * the shared lock, with flags that select the operation. Deactivation reads its result from
 * _BaseReponse, which is cleared before each call; a non-empty string counts as success. On
 * success, the shared license from EvaluationMonitor.ChangeSerializer gets the matching status
 * through three calls. Both license-server methods always return false.
 */
using System.IO.Compression;
using Licensing;

namespace IntelliLock.Licensing
{
	internal class License_DeActivator
	{ 
		internal static string _BaseReponse = "";

		public static bool DeactivateLicenseViaLicenseServer()
		{
			return false;
		}

		public static bool ReactivateLicenseViaLicenseServer()
		{
			return false;
		}

		public static string DeactivateLicense()
		{
			lock (CustomLicenseProvider._ObjectSerializer)
			{
				// Clearing first keeps a string left from an earlier deactivation from being
				// mistaken for success.
				_BaseReponse = "";
				new CustomLicenseProvider().GetLicense(null, typeof(License_DeActivator), null, true, false, true, false, "", "", null, false, false, false);
				if (_BaseReponse.Length > 0)
				{
					// ChangeSerializer takes the same _ObjectSerializer lock. This does not
					// deadlock because C# lock statements are reentrant on the same thread.
					EvaluationMonitor.ChangeSerializer().CallConfiguration(LicenseStatus.licensedOnMachineDeactivated);
					EvaluationMonitor.ChangeSerializer().MoveConfiguration(LicenseStatus.licensedOnMachineDeactivated);
					EvaluationMonitor.ChangeSerializer().ViewConfiguration(LicenseStatus.licensedOnMachineDeactivated);
				}
				return _BaseReponse;
			}
		}

		public static string DeactivateLicense(bool deactivateOnline, bool removeLicenseFile, bool removeLicenseFromWin7RegistryStore, bool removeLicenseFromRegistry, bool removeDRLFromTrustedStorage, bool removeDRLFromHardDrive)
		{
			lock (CustomLicenseProvider._ObjectSerializer)
			{
				_BaseReponse = "";
				// The six flags are packed by CreateDeactivationOption into the string argument,
				// which the parameterless overload leaves empty.
				new CustomLicenseProvider().GetLicense(null, typeof(License_DeActivator), null, true, false, true, false, CustomLicenseProvider.CreateDeactivationOption(deactivateOnline, removeLicenseFile, removeLicenseFromWin7RegistryStore, removeLicenseFromRegistry, removeDRLFromTrustedStorage, removeDRLFromHardDrive), "", null, false, false, false);
				if (_BaseReponse.Length > 0)
				{
					EvaluationMonitor.ChangeSerializer().CallConfiguration(LicenseStatus.licensedOnMachineDeactivated);
					EvaluationMonitor.ChangeSerializer().MoveConfiguration(LicenseStatus.licensedOnMachineDeactivated);
					EvaluationMonitor.ChangeSerializer().ViewConfiguration(LicenseStatus.licensedOnMachineDeactivated);
				}
				return _BaseReponse;
			}
		}

		public static bool ReactivateLicense(string activationKeyId)
		{
			lock (CustomLicenseProvider._ObjectSerializer)
			{
				// Success here is judged by a non-null return rather than by _BaseReponse, and the
				// activation key ID goes in the string argument.
				if (new CustomLicenseProvider().GetLicense(null, typeof(License_DeActivator), null, true, false, false, true, activationKeyId, "", null, false, false, false) != null)
				{
					EvaluationMonitor.ChangeSerializer().CallConfiguration(LicenseStatus.licensedOnMachineReactivated);
					EvaluationMonitor.ChangeSerializer().MoveConfiguration(LicenseStatus.licensedOnMachineReactivated);
					EvaluationMonitor.ChangeSerializer().ViewConfiguration(LicenseStatus.licensedOnMachineReactivated);
					return true;
				}
				return false;
			}
		}
	}
}
