/*
 * Encrypts a string with a symmetric cipher in CBC mode and returns the ciphertext as Base64 text.
 */
namespace HardwareLicensing
{
	internal partial class EmbeddedLicenseProvider : System.ComponentModel.LicenseProvider
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
		internal static string EncryptToBase64(string l)
		{
			// Placeholder key material (32-byte key, 16-byte IV).
			byte[] key = new byte[32];
			byte[] iv = new byte[16];

			System.Security.Cryptography.SymmetricAlgorithm algorithm = LookupStrings.StringTable.CreateSymmetricAlgorithm();
			// CBC is set here, overriding whatever mode the algorithm was created with.
			algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
			System.Security.Cryptography.ICryptoTransform transform = algorithm.CreateEncryptor(key, iv);

			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream((System.IO.Stream) ms, transform, System.Security.Cryptography.CryptoStreamMode.Write);
			// The text is encoded as UTF-16, two bytes per character, so decryption must decode it
			// the same way.
			var data = System.Text.Encoding.Unicode.GetBytes(l);
			cryptoStream.Write(data, 0, data.Length);
			// Writes the final padded block; without it ToArray would miss the last block.
			cryptoStream.FlushFinalBlock();
			byte[] encrypted = ms.ToArray();
			ms.Close();
			cryptoStream.Close();
			// Base64 turns every 3 bytes into 4 characters, so 16 encrypted bytes become 24.
			return System.Convert.ToBase64String(encrypted);
		}
	}
}
