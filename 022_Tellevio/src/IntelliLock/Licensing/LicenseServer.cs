/*
 * Sends bytes to a license-server URL through WebServiceClient and returns the reply. The
 * constructor only initializes the runtime.
 */
using LicenseRuntime.Startup;
using static LicenseRuntime.LicenseEngine;

namespace IntelliLock.Licensing;

internal class LicenseServer
{
	public LicenseServer()
	{
		RuntimeInitializer.Initialize();
	}

	public static byte[] SendDataToWebService(string LicenseServerURL, byte[] data)
	{
		WebServiceClient client = new WebServiceClient(LicenseServerURL);
		return client.SendData(data);
	}
}
