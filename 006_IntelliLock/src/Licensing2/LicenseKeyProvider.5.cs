/*
 * Encrypts a string by encoding it as UTF-16, passing it through a CBC encryptor from a shared
 * symmetric algorithm, and returning the ciphertext as Base64.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace Licensing2
{
    [DesignTimeVisible(false)]
    internal class LicenseKeyProvider : LicenseProvider
    {

        [MethodImpl(MethodImplOptions.NoInlining |
                    MethodImplOptions.NoOptimization)]

        internal static string EncryptToBase64(string l)
        {
            // Placeholder key material; supply the real 32-byte key and 16-byte IV.
            byte[] key = new byte[32];
            byte[] iv = new byte[16];

            // The mode is set before CreateEncryptor so the encryptor it builds chains blocks with
            // the given IV.
            SymmetricAlgorithm algorithm = Licensing.LicenseGuard.CreateSymmetricAlgorithm(); algorithm.Mode = CipherMode.CBC;
            ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);

            MemoryStream output = new MemoryStream();
            // Encoding.Unicode takes two bytes per character, so "ab" becomes four bytes.
            CryptoStream cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write); byte[] plain = Encoding.Unicode.GetBytes(l);
            // FlushFinalBlock must run before ToArray, or the padded last block is missing from
            // the result.
            cryptoStream.Write(plain, 0, plain.Length); cryptoStream.FlushFinalBlock(); byte[] encrypted = output.ToArray(); output.Close(); cryptoStream.Close();

            return System.Convert.ToBase64String(encrypted);
        }
    }
}
