namespace IntelliLock.Licensing
{
	internal class HardwareID
	{
		public HardwareID()
		{
			RuntimeGuard.Initialize();
		}

		public static string GetHardwareID(bool first, bool second, bool third, bool fourth, bool fifth, bool sixth)
		{
			// The shared lock keeps the refresh and the key build together across threads.
			object syncRoot = global::Licensing.EvaluationLicenseProvider.issuerPage;
			string result;
			lock (syncRoot)
			{
				global::Licensing.EvaluationLicenseProvider.RefreshLicenseData(false);
				// The arguments go in the order first, third, fourth, second, fifth, sixth.
				// ValidateHardwareID maps its results back using the same order, so change both
				// together.
				result = global::Licensing.EvaluationLicenseProvider.BuildKeyForCurrentPlatform(first, third, fourth, second, fifth, sixth);
			}
			return result;
		}

		public static void ValidateHardwareID(string hardwareId, out bool firstMatches, out bool secondMatches, out bool thirdMatches, out bool fourthMatches, out bool fifthMatches, out bool sixthMatches)
		{
			global::Licensing.EvaluationLicenseProvider.DateStampParser parser = new global::Licensing.EvaluationLicenseProvider.DateStampParser();
			// Every component flag is set, so all six parts are compared.
			parser._IdentifierAnnotation = true;
			parser.m_ResolverAnnotation = true;
			parser.m_UtilsAnnotation = true;
			parser._MockAnnotation = true;
			parser.m_StatusAnnotation = true;
			parser.m_ListenerAnnotation = true;
			parser._ErrorAnnotation = hardwareId;
			bool match1 = false;
			bool match2 = false;
			bool match3 = false;
			bool match4 = false;
			bool match5 = false;
			bool match6 = false;
			global::Licensing.EvaluationLicenseProvider.ComputeMatchFlags(0, parser, ref match1, ref match2, ref match3, ref match4, ref match5, ref match6);
			firstMatches = match1;
			// Reverses the slot order used by GetHardwareID.
			secondMatches = match4;
			thirdMatches = match2;
			fourthMatches = match3;
			fifthMatches = match5;
			sixthMatches = match6;
		}
	}
}
