/*
 * Provides signature checking, decryption of signed data, and symmetric encryption and decryption
 * of byte arrays. Signature checks and signed-data decryption both make the same
 * CustomLicenseProvider.GetLicense call under the shared _ObjectSerializer lock; only the final
 * three flags differ. DecryptSignedData does not use the call's return value and reads its output
 * from m_FactoryReponse afterwards. EncryptData and DecryptData run a CBC transform whose key and
 * IV come from two CustomLicenseProvider fields, so the two methods invert each other only while
 * those fields stay unchanged.
 */
using System.Text;
using System.Security.Cryptography;
using System.IO;
using Licensing;
using CryptoNative;

namespace IntelliLock.Licensing
{
	internal class DataSignHelper
	{
		/// <summary>
		/// Output buffer for DecryptSignedData. It is reset to empty before each call, so the
		/// method returns an empty array unless the provider call replaces it.
		/// </summary>
		internal static byte[] m_FactoryReponse = new byte[0];

		public static bool VerifySignature(byte[] data)
		{
			lock (CustomLicenseProvider._ObjectSerializer)
			{
				// Returns true only when the provider call returns a non-null license for the
				// given data.
				if (new CustomLicenseProvider().GetLicense(null, typeof(License_DeActivator), null, true, false, false, false, "", "", data, false, true, false) != null)
					return true;

				return false;
			}
		}

		public static byte[] DecryptSignedData(byte[] org)
		{

			// Resetting first keeps an earlier call's result from being returned when this call
			// produces nothing.
			m_FactoryReponse = new byte[0];

			lock (CustomLicenseProvider._ObjectSerializer)
			{
				// The return value is ignored; the result is taken from m_FactoryReponse instead.
				new CustomLicenseProvider().GetLicense(null, typeof(License_DeActivator), null, true, false, false, false, "", "", org, false, false, true);
			}

			return m_FactoryReponse;
		}

		public static byte[] EncryptData(byte[] encData)
		{
			byte[] rgbKey = encData;

			byte[] plaintext = rgbKey;

			SymmetricAlgorithm desCSP = CryptoUtilities.CreateSymmetricAlgorithm();

			desCSP.Mode = System.Security.Cryptography.CipherMode.CBC;

			ICryptoTransform encryptor = desCSP.CreateEncryptor(CustomLicenseProvider._EventSerializer, CustomLicenseProvider.readerSerializer);

			MemoryStream msEncrypt = new MemoryStream();

			CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

			csEncrypt.Write(plaintext, 0, plaintext.Length);
			
			// FlushFinalBlock writes the last block. Without it, ToArray would return output
			// missing its final block.
			csEncrypt.FlushFinalBlock();

			encData = msEncrypt.ToArray();
			
			msEncrypt.Close();

			return encData;
		}

		/// <summary>
		/// Any exception, such as one from a wrong key or bad padding, makes this return null
		/// instead of throwing.
		/// </summary>
		public static byte[] DecryptData(byte[] encData)
		{
			try
			{
				byte[] rgbKey = encData;

				SymmetricAlgorithm desCSP = CryptoUtilities.CreateSymmetricAlgorithm();

				desCSP.Mode = System.Security.Cryptography.CipherMode.CBC;

				ICryptoTransform decryptor = desCSP.CreateDecryptor(CustomLicenseProvider._EventSerializer, CustomLicenseProvider.readerSerializer);

				MemoryStream msDecrypt = new MemoryStream();

				CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write);

				csDecrypt.Write(rgbKey, 0, rgbKey.Length);

				csDecrypt.FlushFinalBlock();

				byte[] plaintext = msDecrypt.ToArray();

				msDecrypt.Close();

				csDecrypt.Close();

				return plaintext;
			}
			catch
			{
				return null;
			}
		}

		public static byte[] GetMasterKeyToken()
		{
			return CryptoUtilities.HashKeyMaterial(GetMasterKeyBytes());
		}

		internal static byte[] GetMasterKeyBytes()
		{
			// Encoding.Unicode is UTF-16, so each character of the stored string becomes two bytes
			// of key material.
			return Encoding.Unicode.GetBytes(CryptoUtilities.GetString(6542));
		}
	}
}
