/*
 * Signs, checks and encrypts license payloads. The two signed-data methods pass the input to a new
 * provider instance's GetLicense while holding the provider's shared lock. The two plain cipher
 * methods run a CBC transform keyed with a key and IV stored on the provider. DecryptSignedData
 * and the provider share the static buffer below: the method empties it, the provider call may
 * fill it, and the method returns it.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Licensing;

namespace IntelliLock.Licensing
{
	internal class DataSignHelper
	{
		/// <summary>
		/// Output slot for DecryptSignedData. Each call resets it to an empty array first, so a
		/// provider call that writes nothing yields an empty result, never a value left from an
		/// earlier call.
		/// </summary>
		internal static byte[] _SpecificationSerializer = new byte[0];

		public static bool VerifySignature(byte[] signedData)
		{
			// Runs under the same lock object as the loading, deactivation and timer paths, so
			// this provider call never overlaps theirs.
			lock (HostLicenseProvider.paramHelper)
			{
				// The data counts as correctly signed exactly when this provider call returns a
				// non-null license. Its arguments match DecryptSignedData's call except for the
				// last two flags.
				bool flag = new HostLicenseProvider().GetLicense(null, typeof(License_DeActivator), null, true, false, false, false, "", "", signedData, false, true, false) != null;
				if (flag)
				{
					return true;
				}
				return false;
			}
		}

		public static byte[] DecryptSignedData(byte[] signedData)
		{
			DataSignHelper._SpecificationSerializer = new byte[0];
			lock (HostLicenseProvider.paramHelper)
			{
				// The return value is ignored. The result reaches the caller only through
				// _SpecificationSerializer.
				new HostLicenseProvider().GetLicense(null, typeof(License_DeActivator), null, true, false, false, false, "", "", signedData, false, false, true);
			}
			return DataSignHelper._SpecificationSerializer;
		}

		public static byte[] EncryptData(byte[] inputData)
		{
			byte[] array = inputData;
			byte[] array2 = array;
			SymmetricAlgorithm symmetricAlgorithm = ResourceStrings.CryptoUtilities.CreateSymmetricAlgorithm();
			// Cipher mode is forced to CBC. DecryptData sets the same mode and uses the same key
			// and IV fields, so its output round-trips with this method's.
			symmetricAlgorithm.Mode = CipherMode.CBC;
			ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(HostLicenseProvider.expressionHelper, HostLicenseProvider.m_CandidateHelper);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			cryptoStream.Write(array2, 0, array2.Length);
			// FlushFinalBlock pads and writes the last block. Without it the buffer would miss its
			// final block and DecryptData would fail on padding.
			cryptoStream.FlushFinalBlock();
			array = memoryStream.ToArray();
			memoryStream.Close();
			return array;
		}

		public static byte[] DecryptData(byte[] inputData)
		{
			byte[] result;
			try
			{
				byte[] array = inputData;
				SymmetricAlgorithm symmetricAlgorithm = ResourceStrings.CryptoUtilities.CreateSymmetricAlgorithm();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				// Decrypts with the same key and IV pair that EncryptData uses.
				ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(HostLicenseProvider.expressionHelper, HostLicenseProvider.m_CandidateHelper);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(array, 0, array.Length);
				cryptoStream.FlushFinalBlock();
				byte[] array2 = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				result = array2;
			}
			catch
			{
				// Wrong key, bad padding or a null input all end here, so callers get null instead
				// of an exception. EncryptData has no such catch and lets errors through.
				result = null;
			}
			return result;
		}

		public static byte[] GetMasterKeyToken()
		{
			// Hashes the UTF-16 bytes of resource string 1816. StoreLicenseAsResource builds its
			// license file name from that same string.
			return ResourceStrings.CryptoUtilities.ComputeHash(DataSignHelper.GetUnicodeStringBytes());
		}

		internal static byte[] GetUnicodeStringBytes()
		{
			return Encoding.Unicode.GetBytes(ResourceStrings.CryptoUtilities.GetString(1816));
		}
	}
}
