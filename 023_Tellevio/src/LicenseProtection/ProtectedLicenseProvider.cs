/*
 * Encrypts a string with a symmetric algorithm in CBC mode using the class's static key and IV,
 * and returns the ciphertext as Base64.
 */
#nullable disable

using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace LicenseProtection;

internal partial class ProtectedLicenseProvider : LicenseProvider
{
	// Replace with the real 32-byte key.
	private static readonly byte[] EncryptionKey = new byte[32];

	// Replace with the real 16-byte initialisation vector.
	private static readonly byte[] EncryptionIv = new byte[16];

	[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
	internal static string EncryptText(string text)
	{
		byte[] key = EncryptionKey;
		byte[] iv = EncryptionIv;

		SymmetricAlgorithm algorithm = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.TyTXRgSF4();
		// The mode is set after the algorithm is obtained, so CBC applies whatever its default
		// was.
		algorithm.Mode = CipherMode.CBC;
		ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);

		MemoryStream mem = new MemoryStream();
		CryptoStream cs = new CryptoStream(mem, encryptor, CryptoStreamMode.Write);
		// Text becomes UTF-16 bytes, so the decrypting side must decode with Encoding.Unicode.
		byte[] array = Encoding.Unicode.GetBytes(text);
		cs.Write(array, 0, array.Length);
		// Writes the final padded block; without it, mem.ToArray would miss the tail of the
		// ciphertext.
		cs.FlushFinalBlock();
		byte[] result = mem.ToArray();
		mem.Close();
		cs.Close();
		return Convert.ToBase64String(result);
	}
}
