/*
 * Encrypts a string with a symmetric cipher in CBC mode using a fixed key and vector, and returns
 * the ciphertext as Base64. The same input always gives the same output.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
    [DesignTimeVisible(false)]
    internal partial class AdapterInfoProvider : LicenseProvider
    {
        /// <summary>
        /// The JIT keeps this method as a separate, unoptimized call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining |
            System.Runtime.CompilerServices.MethodImplOptions.NoOptimization
        )]
        internal static string EncryptToBase64(string plainText)
        {
            // Placeholder key; the production key is supplied separately.
            byte[] key = new byte[32];

            // The vector is fixed, so it never varies between calls.
            byte[] initVector = new byte[16];
            initVector[0] = 81;
            initVector[1] = 133;
            initVector[2] = 186;
            initVector[3] = 63;
            initVector[4] = 41;
            initVector[5] = 137;
            initVector[6] = 169;
            initVector[7] = 255;
            initVector[8] = 119;
            initVector[9] = 118;
            initVector[10] = 164;
            initVector[11] = 213;
            initVector[12] = 184;
            initVector[13] = 61;
            initVector[14] = 108;
            initVector[15] = 135;
            // UTF-16 little-endian gives two bytes per character, so "AB" becomes 4 bytes.
            byte[] src = System.Text.Encoding.Unicode.GetBytes(plainText);
            using (SymmetricAlgorithm algorithm = ResourceLookup.AesFactory.CreateCipher())
            {
                algorithm.Mode = CipherMode.CBC;
                // The 32-byte key and 16-byte vector must be sizes the algorithm accepts, or this
                // call throws.
                ICryptoTransform encryptor = algorithm.CreateEncryptor(key, initVector);
                using (MemoryStream ms = new MemoryStream())
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    cs.Write(src, 0, src.Length);
                    // Writes the padded last block; with default padding, 4 input bytes become one
                    // 16-byte block.
                    cs.FlushFinalBlock();

                    byte[] bytes = ms.ToArray();
                    ms.Close();
                    cs.Close();

                    // 16 ciphertext bytes encode to 24 Base64 characters.
                    return Convert.ToBase64String(bytes);
                }
            }
        }
    }
}
