/*
 * Checks a signed license blob against a verifier built from an embedded resource. On first use
 * the resource is read whole, decrypted with a symmetric cipher in CBC mode, and split into
 * big-number fields of a 1024-bit RsaVerifier. That verifier is cached in the shared m_TagService
 * and reused on later calls. The blob is then split into a length-prefixed signature and the
 * remaining data, and both are passed to VerifySignature.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using ResourceStrings;

#pragma warning disable CS1591

namespace Licensing
{
    internal partial class CachedLicenseProvider : System.ComponentModel.LicenseProvider
    {
        internal partial class DateStringParser
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            internal static bool ValidateLicenseData(byte[] f)
            {
                try
                {
                    // Errors while loading are swallowed. If one happens after the verifier is
                    // assigned, the partly filled instance stays cached and later calls skip the
                    // load.
                    try
                    {
                        if (m_TagService == null)
                        {
                            BinaryReader resourceReader = new BinaryReader(typeof(StringLookup).Assembly.
                                GetManifestResourceStream(StringLookup.GetString(7764)));
                            resourceReader.BaseStream.Position = 0;
                            byte[] encryptedKey = resourceReader.ReadBytes((int)resourceReader.BaseStream.Length);

                            // placeholder key material
                            byte[] key = new byte[32];
                            byte[] iv = new byte[16];

                            SymmetricAlgorithm algorithm = StringLookup.CreateSymmetricAlgorithm();
                            algorithm.Mode = CipherMode.CBC;
                            ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                            MemoryStream decrypted = new MemoryStream();
                            CryptoStream cryptoStream = new CryptoStream(decrypted, decryptor,
                                CryptoStreamMode.Write);
                            cryptoStream.Write(encryptedKey, 0, encryptedKey.Length);
                            // FlushFinalBlock processes the last cipher block and strips its
                            // padding, so ToArray returns the complete plaintext.
                            cryptoStream.FlushFinalBlock();
                            byte[] keyData = decrypted.ToArray();
                            decrypted.Close();
                            cryptoStream.Close();
                            resourceReader.Close();

                            m_TagService = new RsaVerifier(1024);
                            // ReadChunk advances offset through keyData, so the fields must be
                            // read in exactly this order.
                            int offset = 0;
                            m_TagService._InterpreterListener = new BigNumber(ReadChunk(ref offset, keyData));
                            m_TagService.globalListener = new BigNumber(ReadChunk(ref offset, keyData));
                            // The six further values are read only when at least two bytes remain
                            // after the first two chunks; otherwise only the first two fields are
                            // set.
                            if (offset < keyData.Length - 1)
                            {
                                m_TagService.workerListener = new BigNumber(ReadChunk(ref offset, keyData));
                                m_TagService.m_SystemListener = new BigNumber(ReadChunk(ref offset, keyData));
                                m_TagService.contextListener = new BigNumber(ReadChunk(ref offset, keyData));
                                m_TagService.broadcasterListener = new BigNumber(ReadChunk(ref offset, keyData));
                                m_TagService.m_ComposerListener = new BigNumber(ReadChunk(ref offset, keyData));
                                m_TagService._FilterListener = new BigNumber(ReadChunk(ref offset, keyData));
                            }
                        }
                    }
                    catch
                    {
                    }

                    // A null blob returns false, but only after the verifier load has been
                    // attempted.
                    if (f == null)
                    {
                        return false;
                    }

                    MemoryStream licenseStream = new MemoryStream(f);
                    BinaryReader licenseReader = new BinaryReader(licenseStream);
                    licenseStream.Position = 0;
                    // Layout is an Int32 signature length, then the signature, then the data. For
                    // a 100-byte blob with length 64, the data is 100 - 4 - 64 = 32 bytes.
                    byte[] signature = licenseReader.ReadBytes(licenseReader.ReadInt32());
                    byte[] data = licenseReader.ReadBytes((int)(licenseStream.Length - 4 - signature.
                        Length));
                    licenseReader.Close();

                    return CachedLicenseProvider.VerifySignature(m_TagService, data, signature);
                }
                catch
                {
                    // Any malformed blob, such as a negative or oversized length, or a
                    // verification error ends here as false.
                    return false;
                }
            }
        }
    }
}
