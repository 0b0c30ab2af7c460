/*
 * Deactivates and reactivates licenses by running the shared provider under its lock, then writes
 * the resulting status into the shared license object three times. Deactivation returns the text
 * the provider leaves in _TestSerializer. The two license-server variants only show a resource
 * message and return false.
 */
using Licensing;
namespace IntelliLock.Licensing
{
	internal class License_DeActivator
	{
		/// <summary>
		/// Result slot for deactivation. It is reset to "" before each provider call, so "" is
		/// returned when the provider writes nothing.
		/// </summary>
		internal static string _TestSerializer = "";

		public static bool DeactivateLicenseViaLicenseServer()
		{
			HostLicenseProvider.ShowMessage(ResourceStrings.CryptoUtilities.GetString(12086));
			return false;
		}

		public static bool ReactivateLicenseViaLicenseServer()
		{
			HostLicenseProvider.ShowMessage(ResourceStrings.CryptoUtilities.GetString(12218));
			return false;
		}

		public static string DeactivateLicense()
		{
			lock (HostLicenseProvider.paramHelper)
			{
				License_DeActivator._TestSerializer = "";
				new HostLicenseProvider().GetLicense(null, typeof(License_DeActivator), null, true, false, true, false, "", "", null, false, false, false);
				// Each CreateHelper call may run another provider check and CheckFinished while
				// its flags are false. The deactivated status is then pushed through three setters
				// in a fixed order.
				EvaluationMonitor.CreateHelper().LoginProperty(LicenseStatus.LIC_STATUS_LICENSE_DEACTIVATED);
				EvaluationMonitor.CreateHelper().FillProperty(LicenseStatus.LIC_STATUS_LICENSE_DEACTIVATED);
				EvaluationMonitor.CreateHelper().CompareProperty(LicenseStatus.LIC_STATUS_LICENSE_DEACTIVATED);
				return License_DeActivator._TestSerializer;
			}
		}

		public static string DeactivateLicense(bool checkCurrectLicense, bool checkMachineSecret, bool checkMachineDependingValues, bool checkMachineHardware, bool useFloatingLicense, bool deactivateOnServerAlso)
		{
			lock (HostLicenseProvider.paramHelper)
			{
				License_DeActivator._TestSerializer = "";
				// BuildKeyForMode packs the six booleans into one string. That string goes in the
				// key argument, which the parameterless overload leaves empty.
				new HostLicenseProvider().GetLicense(null, typeof(License_DeActivator), null, true, false, true, false, HostLicenseProvider.BuildKeyForMode(checkCurrectLicense, checkMachineSecret, checkMachineDependingValues, checkMachineHardware, useFloatingLicense, deactivateOnServerAlso), "", null, false, false, false);
				EvaluationMonitor.CreateHelper().LoginProperty(LicenseStatus.LIC_STATUS_LICENSE_DEACTIVATED);
				EvaluationMonitor.CreateHelper().FillProperty(LicenseStatus.LIC_STATUS_LICENSE_DEACTIVATED);
				EvaluationMonitor.CreateHelper().CompareProperty(LicenseStatus.LIC_STATUS_LICENSE_DEACTIVATED);
				return License_DeActivator._TestSerializer;
			}
		}

		public static bool ReactivateLicense(string unlockKey)
		{
			lock (HostLicenseProvider.paramHelper)
			{
				// The unlock key goes in the same argument slot the mode key uses above.
				// Reactivation succeeds exactly when a license comes back, and only then is the
				// valid status written. On failure the status is left unchanged.
				bool flag = new HostLicenseProvider().GetLicense(null, typeof(License_DeActivator), null, true, false, false, true, unlockKey, "", null, false, false, false) != null;
				if (flag)
				{
					EvaluationMonitor.CreateHelper().LoginProperty(LicenseStatus.LIC_STATUS_LICENSE_VALID);
					EvaluationMonitor.CreateHelper().FillProperty(LicenseStatus.LIC_STATUS_LICENSE_VALID);
					EvaluationMonitor.CreateHelper().CompareProperty(LicenseStatus.LIC_STATUS_LICENSE_VALID);
					return true;
				}
				return false;
			}
		}
	}
}
