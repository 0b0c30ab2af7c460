/*
 * Wraps the license provider's validation routine and a symmetric cipher to offer signature
 * checks, extraction of signed payloads, and encryption under a fixed key. Signature checks and
 * payload extraction each build a fresh DesignLicenseProvider under the shared
 * DesignLicenseProvider.m_EventBroadcaster lock, and they differ only in the trailing flags passed
 * to ValidateLicense. Extraction reads its result back through the static _GlobalConfig buffer.
 * Encryption and decryption use CBC mode with key and IV taken from
 * DesignLicenseProvider.m_PolicyBroadcaster and m_PropertyBroadcaster, so data round-trips only
 * while those fields hold the same values.
 */
using System.IO;

using System.Security.Cryptography;
using StringResources;
using Licensing;

namespace IntelliLock.Licensing
{
    /// <summary>
    /// DataSignHelper
    /// </summary>
    class DataSignHelper
    {
        /// <summary>
        /// Result buffer for DecryptSignedData. It is reset to an empty array before each
        /// extraction, so a validation call that fills nothing yields zero bytes rather than an
        /// earlier payload.
        /// </summary>
        internal static byte[] _GlobalConfig = new byte[0];

        /// <summary>
        /// Verify Data's Signature
        /// </summary>
        /// <param name="signedData">Data</param>
        /// <returns>Is valid</returns>
        public static bool VerifySignature(byte[] signedData)
        {
            lock (DesignLicenseProvider.m_EventBroadcaster)
            {
                DesignLicenseProvider designLicenseProvider = new DesignLicenseProvider();

                // Validity is judged only by whether ValidateLicense returns a non-null result.
                // The signed bytes go in the data slot and the second-to-last flag is true,
                // whereas DecryptSignedData sets the last flag instead.
                if (designLicenseProvider.ValidateLicense(null, typeof(License_DeActivator), null, true, false, false, false, "", "", signedData, false, true, false) != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Decrypt Signed Data
        /// </summary>
        /// <param name="signedData">Signed Data</param>
        /// <returns>Decrypted Data</returns>
        public static byte[] DecryptSignedData(byte[] signedData)
        {
            DataSignHelper._GlobalConfig = new byte[0];
            lock (DesignLicenseProvider.m_EventBroadcaster)
            {
                DesignLicenseProvider designLicenseProvider = new DesignLicenseProvider();

                // The return value is ignored here; the payload reaches the caller only through
                // _GlobalConfig, which this call is relied on to fill.
                designLicenseProvider.ValidateLicense(null, typeof(License_DeActivator), null, true, false, false, false, "", "", signedData, false, false, true);                                
            }
            return DataSignHelper._GlobalConfig;
        }

        /// <summary>
        /// Encrypt data using static master key
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>encrypted data</returns>
        public static byte[] EncryptData(byte[] data)
        {
            byte[] input = data;
            byte[] result = input;
            // StringTable chooses the concrete algorithm. Forcing CBC here means DecryptData must
            // also use CBC with the same key and IV for the bytes to decrypt.
            using (SymmetricAlgorithm symmetricAlgorithm = StringTable.CreateSymmetricAlgorithm())
            {
                symmetricAlgorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                // In CreateEncryptor the first argument is the key and the second the IV, both
                // static fields of DesignLicenseProvider shared with DecryptData.
                using (ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateEncryptor(DesignLicenseProvider.m_PolicyBroadcaster, DesignLicenseProvider.m_PropertyBroadcaster))
                using (MemoryStream memoryStream = new MemoryStream())
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(input, 0, input.Length);
                    // FlushFinalBlock pads and writes the last block, so the output length is
                    // rounded up to the cipher's block size. Reading the MemoryStream before this
                    // call would lose that block.
                    cryptoStream.FlushFinalBlock();
                    input = memoryStream.ToArray();
                    memoryStream.Close();
                }
                result = input;
            }
            return result;
        }

        /// <summary>
        /// Decrypt data using static master key
        /// </summary>
        /// <param name="data">encrypted data</param>
        /// <returns>data</returns>
        public static byte[] DecryptData(byte[] data)
        {
            // Any failure, such as a wrong key or bad padding, is caught and turned into a null
            // return. Callers must therefore test for null rather than catch an exception.
            try
            {
                byte[] input = data;
                using (SymmetricAlgorithm symmetricAlgorithm = StringTable.CreateSymmetricAlgorithm())
                {
                    symmetricAlgorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                    using (ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateDecryptor(DesignLicenseProvider.m_PolicyBroadcaster, DesignLicenseProvider.m_PropertyBroadcaster))
                    using (MemoryStream memoryStream = new MemoryStream())
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(input, 0, input.Length);
                        cryptoStream.FlushFinalBlock();
                        byte[] result = memoryStream.ToArray();
                        memoryStream.Close();
                        cryptoStream.Close();
                        return result;
                    }
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Get the master key token
        /// </summary>
        /// <returns>The master key token.</returns>
        public static byte[] GetMasterKeyToken()
        {
            // The token is the StringTable hash of the key bytes, so it changes whenever string
            // 2128 changes; StoreLicenseAsResource also derives its folder name from that same
            // string.
            return StringTable.ComputeHash(GetMasterKeyBytes());
        }

        internal static byte[] GetMasterKeyBytes()
        {
            // Encoding.Unicode gives UTF-16 little-endian with two bytes per character in the
            // basic range, so a 10-character string yields 20 bytes.
            return System.Text.Encoding.Unicode.GetBytes(StringTable.GetString(2128));
        }
    }
}
