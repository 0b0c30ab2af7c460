/*
 * Sends raw request bytes to the given URL through a new DesignLicenseProvider.KeyVerifier and
 * returns its reply bytes unchanged.
 */
using Licensing;

namespace IntelliLock.Licensing
{
    class LicenseServer
    {
        public static byte[] SendDataToWebService(string feedUrl, byte[] requestData)
        {
            DesignLicenseProvider.KeyVerifier webService = new DesignLicenseProvider.KeyVerifier(feedUrl);
            return webService.SendRequest(requestData);
        }
    }
}
