using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using HostProbe = Licensing.HostProbe;
using LicenseCipher = ResourceCrypto.LicenseCipher;

namespace IntelliLock.Licensing
{
	/// <summary>
	/// Verifies, decrypts and encrypts signed data.
	/// </summary>
	#pragma warning disable
	internal class DataSignHelper
	{		
		/// <summary>
		/// Output buffer. ProcessLicense fills it when called in decrypt mode, and
		/// DecryptSignedData reads it back.
		/// </summary>
		internal static byte[] base64 = new byte[0];
		
		#region "Data Signign/Verification Methods"
		
		/// <summary>
		/// Verifies the signature of the signed data.
		/// </summary>
		/// <param name="signedData">Signed data as byte array. (Can be both encrypted or normal data array)</param>
		public static bool VerifySignature(byte[] signedData)
		{
			lock (HostProbe.annotationTag)
			{				
				HostProbe probe = new HostProbe();				
				#pragma warning disable
				// Passing true in the second-to-last position selects signature checking. A
				// non-null result means the signature is valid.
				if (probe.ProcessLicense(null, typeof(License_DeActivator), null, true, false, false, false, "", "", signedData, false, true, false) != null)
				#pragma warning restore
				return true;
				else
				return false;
			}
		}


	
		/// <summary>
		/// Decrypts the signed data.
		/// </summary>
		/// <param name="signedData">Signed data as byte array. (Can be both encrypted or normal data array)</param>
		/// <returns>decrypted data</returns>
		public static byte[] DecryptSignedData(byte[] signedData)
		{
			
			// Reset before each call so that a failed decryption returns an empty array, not the
			// previous result.
			base64 = new byte[0];
			
			lock (HostProbe.annotationTag)
			{
				HostProbe probe = new HostProbe();				
				#pragma warning disable
				probe.ProcessLicense(null, typeof(License_DeActivator), null, true, false, false, false, "", "", signedData, false, false, true);
				#pragma warning restore
			}
			
			return base64;
		}

		/// <summary>
		/// Encrypts the data.
		/// </summary>
		/// <param name="inData">The data which should be signed.</param>
		/// <returns>Encrypted data as byte array.</returns>
		public static byte[] EncryptData(byte[] inData)
		{
			var data = inData;
			var inBuffer = data;
			
			// Key and IV both come from HostProbe. DecryptData must use the same algorithm, mode
			// and values to read the output back.
			SymmetricAlgorithm sa = LicenseCipher.CreateSymmetricAlgorithm();
			sa.Mode = CipherMode.CBC;
			
			ICryptoTransform encryptor = sa.CreateEncryptor(HostProbe.advisorTag, HostProbe.ruleTag);
			MemoryStream ms = new MemoryStream();
			
			CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
		
			//  write the encrypted bytes to the memory stream.
		
			cs.Write(inBuffer, 0, inBuffer.Length);
			// FlushFinalBlock writes the last padded block. Without it the output would be cut
			// short and could not be decrypted.
			cs.FlushFinalBlock();
		
			//  put the encrypted bytes into an array.
			data = ms.ToArray();
			ms.Close();
		
			
			return data;

		}

		
		/// <summary>
		/// Decrypts the signed data.
		/// </summary>
		/// <param name="inData">Encrypted data as byte array.</param>
		/// <returns>decrypted data</returns>
		public static byte[] DecryptData(byte[] inData)
		{
			// Any failure returns null instead of throwing, including null input, bad padding or
			// wrong key.
			try {
				var data = inData;
				var inBuffer = data;
				
				SymmetricAlgorithm sa = LicenseCipher.CreateSymmetricAlgorithm();
				sa.Mode = CipherMode.CBC;
				
				ICryptoTransform encryptor = sa.CreateDecryptor(HostProbe.advisorTag, HostProbe.ruleTag);
				MemoryStream ms = new MemoryStream();
				
				CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);

			
				//  write the encrypted bytes to the memory stream.
			
				cs.Write(inBuffer, 0, inBuffer.Length);
				cs.FlushFinalBlock();
			
				//  put the encrypted bytes into an array.
				var bytes = ms.ToArray();
				ms.Close();
				cs.Close();
				return bytes;
			} catch {
				return null;
			}
		}
		
		/// <summary>
		/// Gets the master key token.
		/// </summary>
		/// <returns>The master key token.</returns>
		public static byte[] GetMasterKeyToken()
		{
			return LicenseCipher.ComputeToken(GetUnicodeKeyBytes());
		}

		internal static byte[] GetUnicodeKeyBytes()
		{
			// Takes the UTF-16 (Encoding.Unicode) bytes of the string, two bytes per char. The
			// token depends on this encoding.
			return System.Text.Encoding.Unicode.GetBytes(LicenseCipher.GetString(680));
		}
		#endregion
	}
	#pragma warning restore
}
