/*
 * Runs license-engine checks and a CBC symmetric cipher. VerifySignature and DecryptSignedData
 * call LicenseEngine.Validate under SyncRoot with the caller's bytes, and they differ only in the
 * last three flags. DecryptSignedData returns whatever is in the static decryptedData buffer after
 * Validate finishes. EncryptData and DecryptData send bytes through a CryptoStream keyed with the
 * engine's CipherKey and CipherIV.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LicenseRuntime;
using LicenseRuntime.Startup;
using static LicenseRuntime.LicenseEngine;
using static LicenseRuntime.Crypto.CryptoHelper;

namespace IntelliLock.Licensing;

internal class DataSignHelper
{
	/// <summary>
	/// Static output slot read by DecryptSignedData. Every path in this class sets it to an empty
	/// array and none sets it to null.
	/// </summary>
	internal static byte[] decryptedData;

	static DataSignHelper()
	{
		RuntimeInitializer.Initialize();
		decryptedData = new byte[0];
	}

	public DataSignHelper()
	{
		RuntimeInitializer.Initialize();
	}

	public static bool VerifySignature(byte[] messageData)
	{
		lock (SyncRoot)
		{
			// Gives true when Validate returns any non-null object. The message bytes go in as the
			// data argument, with no license context and no file.
			if (new LicenseEngine().Validate(null, typeof(License_DeActivator), null, true, false, false, false, "", "", messageData, false, true, false) != null)
			{
				return true;
			}
			return false;
		}
	}

	public static byte[] DecryptSignedData(byte[] data)
	{
		// Emptied first so that, if Validate stores nothing, no result from an earlier call is
		// returned.
		decryptedData = new byte[0];
		lock (SyncRoot)
		{
			new LicenseEngine().Validate(null, typeof(License_DeActivator), null, true, false, false, false, "", "", data, false, false, true);
		}
		return decryptedData;
	}

	public static byte[] EncryptData(byte[] DataToEncrypt)
	{
		byte[] array = DataToEncrypt;
		byte[] buffer = array;
		SymmetricAlgorithm symmetricAlgorithm = CreateSymmetricAlgorithm();
		symmetricAlgorithm.Mode = CipherMode.CBC;
		// Uses the same static key and IV that DecryptData uses, so output from one method is
		// valid input for the other.
		ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(CipherKey, CipherIV);
		MemoryStream memoryStream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
		cryptoStream.Write(buffer, 0, buffer.Length);
		// FlushFinalBlock pads and writes the last block. Without it, ToArray would return the
		// data minus its final block.
		cryptoStream.FlushFinalBlock();
		array = memoryStream.ToArray();
		memoryStream.Close();
		return array;
	}

	public static byte[] DecryptData(byte[] DataToDecrypt)
	{
		// Any cryptographic failure gives null instead of an exception, for example a length that
		// is not a whole number of blocks or bad padding after decrypting with the wrong key.
		try
		{
			byte[] array = DataToDecrypt;
			SymmetricAlgorithm symmetricAlgorithm = CreateSymmetricAlgorithm();
			symmetricAlgorithm.Mode = CipherMode.CBC;
			ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(CipherKey, CipherIV);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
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
		// Passes the same bytes that GetMasterKeyBytes produces through the engine's ProtectBytes.
		return ProtectBytes(GetMasterKeyBytes());
	}

	internal static byte[] GetMasterKeyBytes()
	{
		// Encoding.Unicode is UTF-16 little-endian, so a decrypted string of n characters becomes
		// 2n bytes.
		return Encoding.Unicode.GetBytes(DecryptString(7750));
	}
}
