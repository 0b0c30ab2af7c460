/*
 * Encrypts a string with the class's static key and IV in CBC mode and returns the ciphertext as
 * Base64 text.
 */
namespace Licensing
{
    internal partial class AdapterInfoProvider : System.ComponentModel.LicenseProvider
    {
        private static readonly byte[] EncryptionKey = new byte[32];

        /// <summary>
        /// Its 16-byte length must match the algorithm's block size, or CreateEncryptor throws.
        /// </summary>
        private static readonly byte[] EncryptionIv = new byte[16];

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        internal static string EncryptString(string l)
        {
            byte[] key = EncryptionKey;
            byte[] iv = EncryptionIv;

            System.Security.Cryptography.SymmetricAlgorithm algorithm = StringResources.StringLookup.TyTXRgSF4();
            // The mode is set before CreateEncryptor so the transform it builds uses CBC.
            algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
            System.Security.Cryptography.ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);

            System.IO.MemoryStream output = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(output, encryptor, System.Security.Cryptography.CryptoStreamMode.Write);
            // UTF-16 encoding gives two bytes per character, so "ab" becomes 4 bytes.
            byte[] plain = System.Text.Encoding.Unicode.GetBytes(l);
            cryptoStream.Write(plain, 0, plain.Length);
            // Writes the last padded block; ToArray must come after it, or the output is
            // incomplete.
            cryptoStream.FlushFinalBlock();
            byte[] encrypted = output.ToArray();
            output.Close();
            cryptoStream.Close();
            return System.Convert.ToBase64String(encrypted);
        }
    }
}
