using System.ComponentModel;
using System.Reflection;
using Licensing;

namespace IntelliLock.Licensing
{
	internal class LicenseServer
	{
		/// <summary>
		/// Sends the bytes to the given URL and returns the raw reply. Errors from the client are
		/// not caught here.
		/// </summary>
		public static byte[] SendDataToWebService(string url, byte[] dataToSend)
		{
			CustomLicenseProvider.WebServiceClient client = new CustomLicenseProvider.WebServiceClient(url);
			return client.UploadData(dataToSend);
		}


	}

	internal enum LicenseLocation
	{
		/// <summary>
		///  License is a part of this executable
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Inbuilt = 0,
		/// <summary>
		///  License is a part of external assembly
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		ExternalAssembly = 1,
		/// <summary>
		///  License is saved on the hard drive and not a part of resources
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		HDD = 2
	}
}
