/*
 * Exposes the license held by EvaluationMonitor and its status, reading both fresh on every
 * access.
 */
namespace IntelliLock.Licensing
{
	internal static class CurrentLicense
	{
		public static License License
		{
			get { return EvaluationMonitor.CurrentLicense; }
		}

		public static LicenseStatus LicenseStatus
		{
			get { return EvaluationMonitor.CurrentLicense.LicenseStatus; }
		}
	}
}
