using Licensing2;
using RuntimeSupport;

namespace IntelliLock.Licensing;

internal class LicenseServer
{
	public static byte[] SendDataToWebService(string url, byte[] reqdata)
	{
		// A new KeyVerifier is created for each call, so this class keeps nothing between
		// requests.
		LicenseKeyProvider.KeyVerifier keyVerifier = new LicenseKeyProvider.KeyVerifier(url);
		return keyVerifier.Upload(reqdata);
	}

	public LicenseServer()
	{
		RuntimeInitializer.SLV0fFIsptsZtjvFft17();
	}
}
