/*
 * Checks a license blob against key material kept in a static cached bundle. On first use, the key
 * material is loaded from an embedded resource, decrypted with a CBC-mode symmetric cipher and
 * parsed into big-integer fields. The license is then split into a length-prefixed signature and
 * the payload that follows it, and both go with the bundle to VerifySignature. Any exception turns
 * into a false result.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace Licensing
{
    internal partial class HardwareLicenseProvider : LicenseProvider
    {
        internal partial class LicenseConfiguration
        {
            [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
            internal static bool ValidateLicense(byte[] license)
            {
                try
                {
                    try
                    {
                        if (_IndexerMerchant == null)
                        {
                            BinaryReader resourceReader = new BinaryReader(typeof(LicenseHelpers.StringDecoder).Assembly.GetManifestResourceStream(LicenseHelpers.StringDecoder.KqT1ttjTA(7946)))
                            {
                                BaseStream =
                                {
                                    Position = 0L
                                }
                            };
                            // The whole resource is read at once, so its length must fit in an
                            // int.
                            byte[] array = resourceReader.ReadBytes((int)resourceReader.BaseStream.Length);
                            byte[] key = new byte[32];
                            byte[] iv = new byte[16];
                            SymmetricAlgorithm aes = LicenseHelpers.StringDecoder.TyTXRgSF4();
                            aes.Mode = CipherMode.CBC;
                            ICryptoTransform decryptor = aes.CreateDecryptor(key, iv);
                            MemoryStream memoryStream2 = new MemoryStream();
                            CryptoStream cryptoStream = new CryptoStream(memoryStream2, decryptor, CryptoStreamMode.Write);
                            cryptoStream.Write(array, 0, array.Length);
                            // FlushFinalBlock processes the last cipher block and strips padding;
                            // without it the tail of the decrypted data would be missing.
                            cryptoStream.FlushFinalBlock();
                            byte[] a = memoryStream2.ToArray();
                            memoryStream2.Close();
                            cryptoStream.Close();
                            resourceReader.Close();

                            _IndexerMerchant = new ClientBundle(1024);
                            int offset = 0;
                            // ReadChunk advances offset past each value, so the field reads must
                            // keep this order.
                            _IndexerMerchant._FieldClient = new BigInteger(ReadChunk(ref offset, a));
                            _IndexerMerchant.producerClient = new BigInteger(ReadChunk(ref offset, a));
                            // The six extra values are parsed only when more than one byte remains
                            // after the first two.
                            if (offset < a.Length - 1)
                            {
                                _IndexerMerchant._PrototypeClient = new BigInteger(ReadChunk(ref offset, a));
                                _IndexerMerchant.testsClient = new BigInteger(ReadChunk(ref offset, a));
                                _IndexerMerchant.m_PrinterClient = new BigInteger(ReadChunk(ref offset, a));
                                _IndexerMerchant.m_InstanceClient = new BigInteger(ReadChunk(ref offset, a));
                                _IndexerMerchant.ruleClient = new BigInteger(ReadChunk(ref offset, a));
                                _IndexerMerchant.m_ObserverClient = new BigInteger(ReadChunk(ref offset, a));
                            }
                        }
                    }
                    catch
                    {
                        // Go on with whatever key material was loaded.
                    }

                    // A null license gets false without any exception, though the key loading
                    // above has already run.
                    if (license == null)
                    {
                        return false;
                    }

                    MemoryStream memoryStream = new MemoryStream(license);
                    BinaryReader reader = new BinaryReader(memoryStream);
                    memoryStream.Position = 0L;
                    // The layout is a 4-byte little-endian length n, then n signature bytes, then
                    // the payload; a negative n throws and ends in false.
                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                    // For example, a 300-byte license with n = 256 leaves 300 - 4 - 256 = 40
                    // payload bytes.
                    byte[] payload = reader.ReadBytes((int)(memoryStream.Length - 4L - signature.Length));
                    reader.Close();
                    return HardwareLicenseProvider.VerifySignature(_IndexerMerchant, payload, signature);
                }
                catch
                {
                    // Malformed input and verification errors are reported as an invalid license
                    // rather than thrown.
                    return false;
                }
            }
        }
    }
}
