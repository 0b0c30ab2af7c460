/*
 * Encrypts a string with a 32-byte key and 16-byte IV in CBC mode and returns the ciphertext as
 * Base64 text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Licensing;

/// <summary>
/// 评估版许可证提供器：负责将许可证数据加密为 Base64 文本。
/// </summary>
internal partial class EvaluationLicenseProvider : System.ComponentModel.LicenseProvider
{
    /// <summary>
    /// 使用对称算法（CBC 模式）加密字符串的 UTF-16 字节，并返回 Base64 编码结果。
    /// </summary>
    internal static string EncryptToBase64(string plainText)
    {
        byte[] key = new byte[32]; // KEY_PLACEHOLDER
        byte[] iv = new byte[16];  // IV_PLACEHOLDER

        SymmetricAlgorithm algorithm = ResourceStrings.StringLookup.TyTXRgSF4();
        algorithm.Mode = CipherMode.CBC;
        ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);

        MemoryStream buffer = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(buffer, encryptor, CryptoStreamMode.Write);
        // Encoding.Unicode gives two bytes per character, so "ab" becomes 4 bytes; any decryption
        // must decode as UTF-16 too.
        byte[] data = Encoding.Unicode.GetBytes(plainText);
        cryptoStream.Write(data, 0, data.Length);
        // The final padded block is written only here, so it must run before ToArray or the last
        // block is lost.
        cryptoStream.FlushFinalBlock();
        byte[] encrypted = buffer.ToArray();
        buffer.Close();
        cryptoStream.Close();

        return Convert.ToBase64String(encrypted);
    }
}
