/*
 * Encrypts a string with a fixed key and IV, using a symmetric algorithm from
 * StringResources.StringTable in CBC mode, and returns the ciphertext as Base64 text.
 */
using System.ComponentModel;
using System.Text;

namespace Licensing
{
    internal partial class DesignLicenseProvider : LicenseProvider
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        internal static string EncryptToBase64(string l)
        {
            byte[] initializationVector = Encoding.ASCII.GetBytes("IV_PLACEHOLDER__");
            byte[] key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_KEY_PLACEHOLDER_");

            System.Security.Cryptography.SymmetricAlgorithm cipher = StringResources.StringTable.CreateSymmetricAlgorithm();
            // CBC links each block to the one before it, so the IV seeds the first block.
            cipher.Mode = System.Security.Cryptography.CipherMode.CBC;

            System.Security.Cryptography.ICryptoTransform encryptor = cipher.CreateEncryptor(key, initializationVector);

            System.IO.MemoryStream buffer = new System.IO.MemoryStream();

            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(buffer, encryptor, System.Security.Cryptography.CryptoStreamMode.Write);

            // Encoding.Unicode gives two bytes per UTF-16 char, so decryption must decode with the
            // same encoding.
            byte[] plainBytes = Encoding.Unicode.GetBytes(l);
            cryptoStream.Write(plainBytes, 0, plainBytes.Length);
            // Pads and writes the last partial block, without which the buffer would lack the
            // tail.
            cryptoStream.FlushFinalBlock();

            byte[] encrypted = buffer.ToArray();

            buffer.Close();
            cryptoStream.Close();

            // Base64 lets the binary ciphertext travel as text.
            return System.Convert.ToBase64String(encrypted);
        }
    }
}
