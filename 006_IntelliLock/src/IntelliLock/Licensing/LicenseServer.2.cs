using LicenseProtection;



namespace IntelliLock.Licensing
{
    /// <summary>
    /// Thin wrapper around the provider's sender. The uri is fixed per call.
    /// </summary>
    internal class LicenseServer
    {
        public static byte[] SendDataToWebService(string uri, byte[] data)
        {
            BroadcastLicenseProvider.KeyEncryptor encryptor = new BroadcastLicenseProvider.KeyEncryptor(uri);
            return encryptor.Send(data);
        }
    }
}
