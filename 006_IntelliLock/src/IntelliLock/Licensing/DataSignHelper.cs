using System.IO;
using System.Security.Cryptography;
using Licensing;
using Licensing2;
using RuntimeSupport;

namespace IntelliLock.Licensing;

internal class DataSignHelper
{
	internal static byte[] decryptedData;

	public static bool VerifySignature(byte[] signature)
	{
		lock (LicenseKeyProvider.m_CollectionService)
		{
			// The signature counts as valid exactly when the provider returns non-null.
			if (new LicenseKeyProvider().Y9aQJ2rdx8(null, typeof(License_DeActivator), null, obfuscationEnabled: true, IsActivationPackage: false, IsDeactivationPackage: false, IsReactivationPackage: false, "", "", signature, SpecialOfflineOnly: false, isMarshalByRef: true, SaveAsResource: false) != null)
			{
				return true;
			}
			return false;
		}
	}

	public static byte[] DecryptSignedData(byte[] signature)
	{
		// Reset first, so a call that yields nothing returns an empty array, not null, and not the
		// previous call's data.
		DataSignHelper.decryptedData = new byte[0];
		lock (LicenseKeyProvider.m_CollectionService)
		{
			new LicenseKeyProvider().Y9aQJ2rdx8(null, typeof(License_DeActivator), null, obfuscationEnabled: true, IsActivationPackage: false, IsDeactivationPackage: false, IsReactivationPackage: false, "", "", signature, SpecialOfflineOnly: false, isMarshalByRef: false, SaveAsResource: true);
		}
		return DataSignHelper.decryptedData;
	}

	public static byte[] EncryptData(byte[] data)
	{
		byte[] array = data;
		byte[] rgbIn = array;
		SymmetricAlgorithm symmetricAlgorithm = LicenseGuard.CreateSymmetricAlgorithm();
		symmetricAlgorithm.Mode = CipherMode.CBC;
		// The mode is forced to CBC. Key and IV are the provider's fields, so DecryptData reverses
		// this only while those fields hold the same values.
		ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateEncryptor(LicenseKeyProvider._ProcessService, LicenseKeyProvider.requestService);
		MemoryStream memoryStream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
		cryptoStream.Write(rgbIn, 0, rgbIn.Length);
		cryptoStream.FlushFinalBlock();
		array = memoryStream.ToArray();
		memoryStream.Close();
		return array;
	}

	/// <summary>
	/// Any failure returns null instead of throwing, including a null input, a bad length or bad
	/// padding. Callers must check for null.
	/// </summary>
	public static byte[] DecryptData(byte[] data)
	{
		try
		{
			byte[] array = data;
			SymmetricAlgorithm symmetricAlgorithm = LicenseGuard.CreateSymmetricAlgorithm();
			symmetricAlgorithm.Mode = CipherMode.CBC;
			ICryptoTransform iCryptoTransform = symmetricAlgorithm.CreateDecryptor(LicenseKeyProvider._ProcessService, LicenseKeyProvider.requestService);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, iCryptoTransform, CryptoStreamMode.Write);
			cryptoStream.Write(array, 0, array.Length);
			cryptoStream.FlushFinalBlock();
			byte[] result = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
			return result;
		}
		catch
		{
			return null;
		}
	}

	public static byte[] GetMasterKeyToken()
	{
		// The input is the UTF-16 bytes of the string whose hash also names the files in
		// StoreLicenseAsResource. A 10-character string gives 20 bytes to hash.
		return LicenseGuard.ComputeHashCompat(GetUnicodeBytes());
	}

	internal static byte[] GetUnicodeBytes()
	{
		return System.Text.Encoding.Unicode.GetBytes(LicenseGuard.DecryptPolicyString(4260));
	}

	public DataSignHelper()
	{
		RuntimeInitializer.SLV0fFIsptsZtjvFft17();
	}

	static DataSignHelper()
	{
		RuntimeInitializer.SLV0fFIsptsZtjvFft17();
		DataSignHelper.decryptedData = new byte[0];
	}
}
