using LicenseProtection;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IntelliLock.Licensing
{
    /// <summary>
    /// Signature checks and symmetric encryption using the provider's key and IV.
    /// </summary>
    internal class  DataSignHelper
    {
        internal static byte[] interpreterVal = new byte[0];

        /// <summary>
        /// True only when the provider returns a non-null license for the data in verification
        /// mode.
        /// </summary>
        public static bool VerifySignature(byte[] data)
        {
            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                BroadcastLicenseProvider provider = new BroadcastLicenseProvider();
                if (provider.CreateLicense(null, typeof(License_DeActivator), null, true, false, false, false, "", "", data, false, true, false) != null)
                {
                    return(true);
                }
                return(false);
            }
        }

       

        /// <summary>
        /// The provider writes its output into interpreterVal. The reset happens before the lock,
        /// so concurrent callers can overwrite each other's result. Empty means nothing was
        /// produced.
        /// </summary>
        public static byte[] DecryptSignedData(byte[] data)
        {
            DataSignHelper.interpreterVal = new byte[0];

            lock (BroadcastLicenseProvider.m_SetterValue)
            {
                BroadcastLicenseProvider provider = new BroadcastLicenseProvider();
                provider.CreateLicense(null, typeof(License_DeActivator), null, true, false, false, false, "", "", data, false, false, true);
            }
            return(DataSignHelper.interpreterVal);
        }


        /// <summary>
        /// Uses CBC with the provider's key and IV. Exceptions propagate to the caller here, unlike
        /// DecryptData.
        /// </summary>
        public  static byte[] EncryptData(byte[] dataToEncrypt)
        {
            byte[] data = dataToEncrypt;
            byte[] clearBytes = data;
            SymmetricAlgorithm crypt = StringLookup.StringLookup.CreateCipher();
            crypt.Mode = CipherMode.CBC;
            ICryptoTransform encryptor = crypt.CreateEncryptor(BroadcastLicenseProvider.specificationValue, BroadcastLicenseProvider.m_ProcessValue);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
            cs.Write(clearBytes, 0, clearBytes.Length);
            cs.FlushFinalBlock();
            data = ms.ToArray();
            ms.Close();
            return(data);
        }



        /// <summary>
        /// Any failure, such as bad padding or a wrong length, returns null instead of throwing.
        /// </summary>
        public static byte[] DecryptData(byte[] dataToDecrypt)
        {
            try
            {
                byte[] data = dataToDecrypt;
                byte[] cipherBytes = data;
                SymmetricAlgorithm crypt = StringLookup.StringLookup.CreateCipher();
                crypt.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = crypt.CreateDecryptor(BroadcastLicenseProvider.specificationValue, BroadcastLicenseProvider.m_ProcessValue);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write);
                cs.Write(cipherBytes, 0, cipherBytes.Length);
                cs.FlushFinalBlock();
                byte[] clearBytes = ms.ToArray();
                ms.Close();
                cs.Close();
                return(clearBytes);
            }
            catch
            {
                return(null);
            }
        }

        /// <summary>
        /// Uses the same source bytes and transform that StoreLicenseAsResource applies to keys.
        /// </summary>
        public static byte[] GetMasterKeyToken()
        {
            return StringLookup.StringLookup.TransformBytes(GetMasterKeySource());
        }

        /// <summary>
        /// The looked-up string encoded as UTF-16LE.
        /// </summary>
        internal static byte[] GetMasterKeySource()
        {
            return System.Text.Encoding.Unicode.GetBytes(StringLookup.StringLookup.GetString(2038));
        }
    }
}
