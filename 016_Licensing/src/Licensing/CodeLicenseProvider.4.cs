/*
 * Encrypts a string by writing its UTF-16 bytes through a CBC encryptor into a memory stream, then
 * returns the ciphertext as Base64.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
	internal partial class CodeLicenseProvider : LicenseProvider
	{
		[MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
		internal static string EncryptToBase64(string i)
		{
			byte[] array = new byte[32];
			byte[] array2 = new byte[16];
			byte[] array3;
			using MemoryStream memoryStream = new MemoryStream();
			SymmetricAlgorithm symmetricAlgorithm = StringTable.StringLookup.TyTXRgSF4();
			// The mode is set before CreateEncryptor so that the transform is built for CBC.
			symmetricAlgorithm.Mode = CipherMode.CBC;
			ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(array, array2);
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			// Encoding.Unicode gives two bytes per character, so "ab" becomes four input bytes.
			byte[] bytes = Encoding.Unicode.GetBytes(i);
			cryptoStream.Write(bytes, 0, bytes.Length);
			// This writes the final block; reading the stream before this call would leave that
			// block out.
			cryptoStream.FlushFinalBlock();
			array3 = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
			return Convert.ToBase64String(array3);
		}
	}
}
