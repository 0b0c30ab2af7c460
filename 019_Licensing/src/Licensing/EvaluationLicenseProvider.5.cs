/*
 * Encrypts a string in CBC mode with a cipher from ResourceStrings.StringTable and returns the
 * ciphertext as Base64. Key and IV come from fixed ASCII strings, and the text is encoded as
 * UTF-16, so decryption must use the same key, IV and encoding.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
   internal partial class EvaluationLicenseProvider : LicenseProvider
   {
      [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
      internal static string EncryptToBase64(string text)
         {
            byte[] key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0000000000000000");
            byte[] iv = Encoding.ASCII.GetBytes("IV_PLACEHOLDER00");

            SymmetricAlgorithm cipher = ResourceStrings.StringTable.TyTXRgSF4();
            cipher.Mode = CipherMode.CBC;
            // The key and IV lengths must suit the chosen algorithm, or CreateEncryptor throws.
            ICryptoTransform encryptor = cipher.CreateEncryptor(key, iv);

            MemoryStream buffer = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(buffer, encryptor, CryptoStreamMode.Write);
            byte[] plain = Encoding.Unicode.GetBytes(text);
            cryptoStream.Write(plain, 0, plain.Length);
            // FlushFinalBlock writes the padded last block, so without it the ciphertext would be
            // cut short.
            cryptoStream.FlushFinalBlock();
            byte[] encrypted = buffer.ToArray();
            buffer.Close();
            cryptoStream.Close();

            return Convert.ToBase64String(encrypted);
         }
   }
}
