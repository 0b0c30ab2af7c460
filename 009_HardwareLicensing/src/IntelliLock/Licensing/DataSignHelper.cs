/*
 * Offers signature checking, signed-data extraction and symmetric encryption over license bytes.
 * The first two run a fresh EmbeddedLicenseProvider's ProcessLicense under the shared
 * m_StrategyTokenizer lock, and the flag set to true picks the operation. The cipher pair uses CBC
 * with the key and IV fields held on the provider. The key token is built from string table entry
 * 3016.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using HardwareLicensing;

namespace IntelliLock.Licensing;

internal class DataSignHelper
{
    /// <summary>
    /// The provider fills this during a decryptSignedData pass. DecryptSignedData clears it first,
    /// so a pass that stores nothing yields an empty array instead of an earlier result.
    /// </summary>
    internal static byte[] m_WriterRecord = new byte[0];

    public static bool VerifySignature(byte[] byteArray)
    {
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            // Only verifySignature is true here, and any non-null result counts as a valid
            // signature.
            if (new EmbeddedLicenseProvider().ProcessLicense(null, typeof(License_DeActivator), null, compare: true, LoadActiveLicense: false, deactivate: false, reactivateViaWeb: false, "", "", byteArray, validate: false, verifySignature: true, decryptSignedData: false) != null)
            {
                return true;
            }
            return false;
        }
    }

    public static byte[] DecryptSignedData(byte[] ByteArray)
    {
        m_WriterRecord = new byte[0];
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            new EmbeddedLicenseProvider().ProcessLicense(null, typeof(License_DeActivator), null, compare: true, LoadActiveLicense: false, deactivate: false, reactivateViaWeb: false, "", "", ByteArray, validate: false, verifySignature: false, decryptSignedData: true);
        }
        // Returns whatever the processing pass left in m_WriterRecord, read after the lock has
        // been released.
        return m_WriterRecord;
    }

    public static byte[] EncryptData(byte[] Data)
    {
        byte[] array = Data;
        byte[] array2 = array;
        SymmetricAlgorithm symmetricAlgorithm = LookupStrings.StringTable.CreateSymmetricAlgorithm();
        symmetricAlgorithm.Mode = CipherMode.CBC;
        ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(EmbeddedLicenseProvider.parameterTokenizer, EmbeddedLicenseProvider._SchemaTokenizer);
        var memoryStream = new MemoryStream();
        var cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
        cryptoStream.Write(array2, 0, array2.Length);
        // FlushFinalBlock writes the last, padded block; reading the memory stream before it would
        // drop that block.
        cryptoStream.FlushFinalBlock();
        array = memoryStream.ToArray();
        memoryStream.Close();
        return array;
    }

    public static byte[] DecryptData(byte[] Data)
    {
        // Any failure, including a null array, a wrong key or bad padding, is caught and returned
        // as null instead of thrown.
        try
        {
            byte[] array = Data;
            SymmetricAlgorithm symmetricAlgorithm = LookupStrings.StringTable.CreateSymmetricAlgorithm();
            symmetricAlgorithm.Mode = CipherMode.CBC;
            ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(EmbeddedLicenseProvider.parameterTokenizer, EmbeddedLicenseProvider._SchemaTokenizer);
            var memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
            cryptoStream.Write(array, 0, array.Length);
            cryptoStream.FlushFinalBlock();
            var result = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            return result;
        } catch
        {
            return null;
        }
    }

    public static byte[] GetMasterKeyToken()
    {
        return LookupStrings.StringTable.ProtectBytes(GetUnicodeKeyBytes());
    }

    internal static byte[] GetUnicodeKeyBytes()
    {
        // Encoding.Unicode is UTF-16 little-endian, so a 5-character string becomes 10 bytes; the
        // same entry 3016 also names the license storage path in EvaluationMonitor.
        return Encoding.Unicode.GetBytes(LookupStrings.StringTable.LookupString(3016));
    }
}
