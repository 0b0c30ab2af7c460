/*
 * Encrypts a string in CBC mode with the algorithm returned by StringTable.CodeHelpers.TyTXRgSF4
 * and returns the ciphertext as Base64.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace Licensing
{
    internal partial class AdapterInspector : System.ComponentModel.LicenseProvider
    {
        internal static string EncryptToBase64(string plainText)
        {
            byte[] key = new byte[32];
            byte[] iv = new byte[16];
            SymmetricAlgorithm algorithm = StringTable.CodeHelpers.TyTXRgSF4();
            algorithm.Mode = CipherMode.CBC;
            ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv); MemoryStream fs = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(fs, encryptor, CryptoStreamMode.Write);
            // Encoding.Unicode gives UTF-16 little-endian, two bytes per character, so any
            // decryption must decode with that same encoding.
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(plainText); cryptoStream.Write(bytes, 0, bytes.Length);
            // FlushFinalBlock writes the padded last block; ToArray must come after it, or the
            // final block would be missing.
            cryptoStream.FlushFinalBlock(); byte[] results = fs.ToArray(); fs.Close(); cryptoStream.Close();
            return System.Convert.ToBase64String(results);
        }
    }
}
