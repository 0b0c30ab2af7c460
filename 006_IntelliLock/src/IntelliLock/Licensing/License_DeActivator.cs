using Licensing2;
using RuntimeSupport;

namespace IntelliLock.Licensing;

internal class License_DeActivator
{
	internal static string deactivationCode;

	/// <summary>
	/// This always returns false, so deactivation has to go through DeactivateLicense.
	/// </summary>
	public static bool DeactivateLicenseViaLicenseServer()
	{
		return false;
	}

	/// <summary>
	/// This always returns false, so reactivation has to go through ReactivateLicense with a code.
	/// </summary>
	public static bool ReactivateLicenseViaLicenseServer()
	{
		return false;
	}

	public static string DeactivateLicense()
	{
		lock (LicenseKeyProvider.m_CollectionService)
		{
			// Reset before the call, so a non-empty value afterwards comes from this call. An
			// empty result means no code was produced, and the statuses are left unchanged.
			License_DeActivator.deactivationCode = "";
			new LicenseKeyProvider().Y9aQJ2rdx8(null, typeof(License_DeActivator), null, obfuscationEnabled: true, IsActivationPackage: false, IsDeactivationPackage: true, IsReactivationPackage: false, "", "", null, SpecialOfflineOnly: false, isMarshalByRef: false, SaveAsResource: false);
			if (License_DeActivator.deactivationCode.Length > 0)
			{
				// These go through ReadInfo, which first runs the license check if it has not yet
				// run.
				EvaluationMonitor.ReadInfo().NewService(LicenseStatus.Inactive);
				EvaluationMonitor.ReadInfo().CustomizeService(LicenseStatus.Inactive);
				EvaluationMonitor.ReadInfo().LoginService(LicenseStatus.Inactive);
			}
			return License_DeActivator.deactivationCode;
		}
	}

	public static string DeactivateLicense(bool option1, bool option2, bool option3, bool option4, bool option5, bool option6)
	{
		lock (LicenseKeyProvider.m_CollectionService)
		{
			License_DeActivator.deactivationCode = "";
			// The six flags are folded into one key by CreateLicenseKey and passed where the plain
			// overload passes an empty string.
			new LicenseKeyProvider().Y9aQJ2rdx8(null, typeof(License_DeActivator), null, obfuscationEnabled: true, IsActivationPackage: false, IsDeactivationPackage: true, IsReactivationPackage: false, LicenseKeyProvider.CreateLicenseKey(option1, option2, option3, option4, option5, option6), "", null, SpecialOfflineOnly: false, isMarshalByRef: false, SaveAsResource: false);
			if (License_DeActivator.deactivationCode.Length > 0)
			{
				EvaluationMonitor.ReadInfo().NewService(LicenseStatus.Inactive);
				EvaluationMonitor.ReadInfo().CustomizeService(LicenseStatus.Inactive);
				EvaluationMonitor.ReadInfo().LoginService(LicenseStatus.Inactive);
			}
			return License_DeActivator.deactivationCode;
		}
	}

	public static bool ReactivateLicense(string reactivationCode)
	{
		lock (LicenseKeyProvider.m_CollectionService)
		{
			// A non-null result from the provider counts as success. Only then are all three
			// statuses set back to Active.
			if (new LicenseKeyProvider().Y9aQJ2rdx8(null, typeof(License_DeActivator), null, obfuscationEnabled: true, IsActivationPackage: false, IsDeactivationPackage: false, IsReactivationPackage: true, reactivationCode, "", null, SpecialOfflineOnly: false, isMarshalByRef: false, SaveAsResource: false) != null)
			{
				EvaluationMonitor.ReadInfo().NewService(LicenseStatus.Active);
				EvaluationMonitor.ReadInfo().CustomizeService(LicenseStatus.Active);
				EvaluationMonitor.ReadInfo().LoginService(LicenseStatus.Active);
				return true;
			}
			return false;
		}
	}

	public License_DeActivator()
	{
		RuntimeInitializer.SLV0fFIsptsZtjvFft17();
	}

	static License_DeActivator()
	{
		RuntimeInitializer.SLV0fFIsptsZtjvFft17();
		License_DeActivator.deactivationCode = "";
	}
}
