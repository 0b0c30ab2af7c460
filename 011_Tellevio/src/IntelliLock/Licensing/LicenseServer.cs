/*
 * Sends bytes to a web service at the given URL, using a new validator client for each call, and
 * returns the reply bytes.
 */
namespace IntelliLock.Licensing
{
    internal class LicenseServer
    {
        public static byte[] SendDataToWebService(string url, byte[] data)
        {
            LicenseCore.LicenseValidator.WebServiceClient client = new LicenseCore.LicenseValidator.WebServiceClient(url);
            return client.SendData(data);
        }
    }
}
