/*
 * Sends a byte payload to the given web service URL through the provider's LicenseCipher and
 * returns the reply bytes.
 */
using Licensing;

namespace IntelliLock.Licensing
{
	internal class LicenseServer
	{
		public static byte[] SendDataToWebService(string webserviceURL, byte[] data)
		{
			HostLicenseProvider.LicenseCipher licenseCipher = new HostLicenseProvider.LicenseCipher(webserviceURL);
			return licenseCipher.SendData(data);
		}
	}
}
