/*
 * Wraps the license validator to check signatures and decrypt signed data. It also encrypts and
 * decrypts bytes with the validator's shared key and IV. The two validator-based methods hold the
 * validator's SyncRoot lock while they run. The two cipher methods take no lock and keep no state
 * of their own.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;

namespace IntelliLock.Licensing
{
    internal class DataSignHelper
    {
        /// <summary>
        /// Output slot for DecryptSignedData. That method empties it, and the validator run it
        /// starts is expected to fill it. One slot is shared by every caller.
        /// </summary>
        internal static byte[] m_DecryptedData = new byte[0];

        /// <summary>
        /// Returns true only when Validate returns non-null. The call matches DecryptSignedData's
        /// except for the last two flags.
        /// </summary>
        public static bool VerifySignature(byte[] data)
        {
            lock (LicenseCore.LicenseValidator.SyncRoot)
            {
                if (new LicenseCore.LicenseValidator().Validate(null, typeof(License_DeActivator), null, true, false, false, false, "", "", data, false, true, false) != null)
                {
                    return true;
                }
                return false;
            }
        }

        public static byte[] DecryptSignedData(byte[] data)
        {
            // Reset first so that a run which writes nothing returns an empty array, not bytes
            // left over from an earlier call.
            DataSignHelper.m_DecryptedData = new byte[0];
            lock (LicenseCore.LicenseValidator.SyncRoot)
            {
                // The return value is ignored here, because the result comes back only through
                // m_DecryptedData.
                new LicenseCore.LicenseValidator().Validate(null, typeof(License_DeActivator), null, true, false, false, false, "", "", data, false, false, true);
            }
            return DataSignHelper.m_DecryptedData;
        }

        public static byte[] EncryptData(byte[] data)
        {
            byte[] array = data;
            byte[] array2 = array;
            // The algorithm comes from Utility and only its mode is set here, so key size and
            // padding follow whatever CreateAlgorithm returns.
            System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithm = LicenseSupport.Utility.CreateAlgorithm();
            symmetricAlgorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
            System.Security.Cryptography.ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(LicenseCore.LicenseValidator.EncryptionKey, LicenseCore.LicenseValidator.EncryptionIV);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, transform, System.Security.Cryptography.CryptoStreamMode.Write);
            // A null data array throws here. EncryptData has no catch, so the exception reaches
            // the caller.
            cryptoStream.Write(array2, 0, array2.Length);
            // FlushFinalBlock writes out the last block into memoryStream. Without it, ToArray
            // would return output with its final block missing.
            cryptoStream.FlushFinalBlock();
            array = memoryStream.ToArray();
            memoryStream.Close();
            return array;
        }

        /// <summary>
        /// Mirror of EncryptData with a decryptor over the same key and IV. Any failure returns
        /// null instead of throwing, whether from a null input, a mismatched key or corrupted
        /// ciphertext. Callers must check for null.
        /// </summary>
        public static byte[] DecryptData(byte[] data)
        {
            try
            {
                byte[] array = data;
                System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithm = LicenseSupport.Utility.CreateAlgorithm();
                symmetricAlgorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                System.Security.Cryptography.ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(LicenseCore.LicenseValidator.EncryptionKey, LicenseCore.LicenseValidator.EncryptionIV);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, transform, System.Security.Cryptography.CryptoStreamMode.Write);
                cryptoStream.Write(array, 0, array.Length);
                // Corrupt or truncated ciphertext usually fails at this final block; the catch
                // below turns that into a null result.
                cryptoStream.FlushFinalBlock();
                byte[] result = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                return result;
            }
            catch
            {
                return null;
            }
        }

        public static byte[] GetMasterKeyToken()
        {
            // Returns a hash of the master key bytes rather than the bytes themselves.
            return LicenseSupport.Utility.ComputeHash(DataSignHelper.GetMasterKeyBytes());
        }

        internal static byte[] GetMasterKeyBytes()
        {
            // Encoding.Unicode is UTF-16 little-endian with two bytes per character, so a
            // 10-character string gives 20 bytes. StoreLicenseAsResource derives its license file
            // names from the same GetString(448) value.
            return System.Text.Encoding.Unicode.GetBytes(LicenseSupport.Utility.GetString(448));
        }
    }
}
