using System.Security.Cryptography;
using System.Net.Sockets;

using HostProbe = Licensing.HostProbe;

namespace IntelliLock.Licensing
{
	/// <summary>
	/// Sends data to the license web service.
	/// </summary>
	#pragma warning disable
	internal class LicenseServer
	{
		#region License Server Method
		
		/// <summary>
		/// Creates a new client for each call.
		/// </summary>
		public static byte[] SendDataToWebService(string validationUri, byte[] dataBuffer)
		{
			HostProbe.WebServiceClient wc = new HostProbe.WebServiceClient(validationUri);
			return wc.SendData(dataBuffer);
		}

		#endregion
	}
	#pragma warning restore
}
