/*
 * Exposes the licence returned by EvaluationMonitor.ChangeBroadcaster and its status, fetching
 * both afresh on every read.
 */
namespace IntelliLock.Licensing
{
	internal static class CurrentLicense
	{

		public static License License
		{
			get
			{
				return EvaluationMonitor.ChangeBroadcaster();
			}
		}

		public static LicenseStatus Status
		{
			get
			{
				return EvaluationMonitor.ChangeBroadcaster().Status;
			}
		}
	}
}
