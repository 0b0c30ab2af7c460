/*
 * Deactivates or reactivates the license by calling LicenseEngine.Validate under SyncRoot. Success
 * is read from deactivationCode or from Validate's return value. On success, each path calls
 * EvaluationMonitor.ResetComposer three times and records the new status with RunVal, ReflectVal
 * and DefineVal. The two license-server methods return false and do nothing else.
 */
using LicenseRuntime;
using LicenseRuntime.Startup;
using static LicenseRuntime.LicenseEngine;

namespace IntelliLock.Licensing;

internal class License_DeActivator
{
	/// <summary>
	/// Emptied before each deactivation. A non-empty value after Validate is treated as success and
	/// returned to the caller.
	/// </summary>
	internal static string deactivationCode;

	static License_DeActivator()
	{
		RuntimeInitializer.Initialize();
		deactivationCode = "";
	}

	public License_DeActivator()
	{
		RuntimeInitializer.Initialize();
	}

	public static bool DeactivateLicenseViaLicenseServer()
	{
		return false;
	}

	public static bool ReactivateLicenseViaLicenseServer()
	{
		return false;
	}

	/// <summary>
	/// Returns the deactivation code, or an empty string when Validate left none.
	/// </summary>
	public static string DeactivateLicense()
	{
		lock (SyncRoot)
		{
			deactivationCode = "";
			new LicenseEngine().Validate(null, typeof(License_DeActivator), null, true, false, true, false, "", "", null, false, false, false);
			if (deactivationCode.Length > 0)
			{
				// Each ResetComposer call may run its own validation before returning the shared
				// License, so the three status setters can each trigger a check.
				EvaluationMonitor.ResetComposer().RunVal(LicenseStatus.Deactivated);
				EvaluationMonitor.ResetComposer().ReflectVal(LicenseStatus.Deactivated);
				EvaluationMonitor.ResetComposer().DefineVal(LicenseStatus.Deactivated);
			}
			return deactivationCode;
		}
	}

	/// <summary>
	/// Behaves like the parameterless overload, but puts the string that BuildLoadOptions builds
	/// from the six flags into the argument the other overload leaves empty.
	/// </summary>
	public static string DeactivateLicense(bool ignoreLocalLicenseFile, bool ignoreEmbeddedLicenseFile, bool ignoreHiddenLicenseFile, bool ignoreExternalAssemblyLicenseFile, bool disableIPv6Support, bool forceLicenseServerConnectionCheck)
	{
		lock (SyncRoot)
		{
			deactivationCode = "";
			new LicenseEngine().Validate(null, typeof(License_DeActivator), null, true, false, true, false, BuildLoadOptions(ignoreLocalLicenseFile, ignoreEmbeddedLicenseFile, ignoreHiddenLicenseFile, ignoreExternalAssemblyLicenseFile, disableIPv6Support, forceLicenseServerConnectionCheck), "", null, false, false, false);
			if (deactivationCode.Length > 0)
			{
				EvaluationMonitor.ResetComposer().RunVal(LicenseStatus.Deactivated);
				EvaluationMonitor.ResetComposer().ReflectVal(LicenseStatus.Deactivated);
				EvaluationMonitor.ResetComposer().DefineVal(LicenseStatus.Deactivated);
			}
			return deactivationCode;
		}
	}

	public static bool ReactivateLicense(string serial)
	{
		lock (SyncRoot)
		{
			// The serial goes in the same argument slot that the deactivation overload uses for
			// load options. A non-null result counts as a successful reactivation.
			if (new LicenseEngine().Validate(null, typeof(License_DeActivator), null, true, false, false, true, serial, "", null, false, false, false) != null)
			{
				EvaluationMonitor.ResetComposer().RunVal(LicenseStatus.Reactivated);
				EvaluationMonitor.ResetComposer().ReflectVal(LicenseStatus.Reactivated);
				EvaluationMonitor.ResetComposer().DefineVal(LicenseStatus.Reactivated);
				return true;
			}
			return false;
		}
	}
}
