/*
 * Encrypts a string in CBC mode with a fixed key and IV from static fields, and returns the
 * ciphertext as Base64; the cipher object comes from LicenseHelpers.ResourceStrings.
 */
namespace Licensing {
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Security.Cryptography;
	using System.Text;

	internal partial class MachineLicenseProvider : LicenseProvider {
		/// <summary>
		/// The key and IV arrays are shared by every call, so the method hands only clones of them
		/// to the encryptor.
		/// </summary>
		private static readonly byte[] CipherKey = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_32_BYTES_LONG___");
		private static readonly byte[] CipherIv = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		internal static string EncryptToBase64(string plainText) {
			byte[] key = (byte[])CipherKey.Clone();
			byte[] iv = (byte[])CipherIv.Clone();

			SymmetricAlgorithm algorithm = LicenseHelpers.ResourceStrings.TyTXRgSF4();
			algorithm.Mode = CipherMode.CBC;
			ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);

			MemoryStream buffer = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(buffer, encryptor, CryptoStreamMode.Write);
			// Encoding.Unicode is UTF-16 little-endian, with two bytes per character, so "AB"
			// becomes 4 plaintext bytes.
			byte[] plainBytes = Encoding.Unicode.GetBytes(plainText);
			cryptoStream.Write(plainBytes, 0, plainBytes.Length);
			// Writes the padded last block; reading the buffer before this step would lose it.
			cryptoStream.FlushFinalBlock();
			byte[] cipherBytes = buffer.ToArray();
			buffer.Close();
			cryptoStream.Close();

			return Convert.ToBase64String(cipherBytes);
		}
	}
}
