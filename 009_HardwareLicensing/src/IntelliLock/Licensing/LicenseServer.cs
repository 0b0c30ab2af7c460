/*
 * Posts a byte array to a web service URL through the provider's LicenseWebClient and returns the
 * reply bytes.
 */
using HardwareLicensing;

namespace IntelliLock.Licensing;

internal class LicenseServer
{
    public static byte[] SendDataToWebService(string url, byte[] byteArray)
    {
        var client = new EmbeddedLicenseProvider.LicenseWebClient(url);
        return client.SendData(byteArray);
    }
}
