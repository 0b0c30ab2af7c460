/*
 * Checks a license blob's signature against an RSA key that is loaded once from an encrypted
 * resource embedded in the assembly and kept in a shared static field. On the first call, the
 * resource is decrypted with the cipher from StringLookup.CreateCipher in CBC mode, then split
 * into length-prefixed big numbers that fill a CustomRsa instance. Every call then splits the
 * license bytes into a length-prefixed signature and the data that follows, and passes both to
 * CodeLicenseProvider.VerifySignature. Any exception makes the result false.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace Licensing
{
    internal partial class CodeLicenseProvider : LicenseProvider
    {
        internal partial class Broadcaster
        {
            /// <summary>
            /// Holds the key that every call reuses once it has been created; it is null until the
            /// first load reaches its construction.
            /// </summary>
            internal static CodeLicenseProvider.CustomRsa _BridgeIndexer;

            /// <summary>
            /// Tells the JIT not to inline or optimize this method.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            internal static bool ValidateLicense(byte[] i)
            {
                try
                {
                    try
                    {
                        // The inner catch below absorbs any load error, so control still reaches
                        // the null check and the signature step.
                        if (_BridgeIndexer == null)
                        {
                            byte[] keyData;
                            // The resource name comes from the string table rather than a literal.
                            using (BinaryReader binaryReader = new BinaryReader(typeof(CodeLicenseProvider.StringTable.StringLookup).Assembly.GetManifestResourceStream(CodeLicenseProvider.StringTable.StringLookup.GetString(8378))))
                            {
                                binaryReader.BaseStream.Position = 0L;
                                byte[] key = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
                                byte[] rgbKey = new byte[32];
                                byte[] rgbIV = new byte[16];
                                using (SymmetricAlgorithm symmetricAlgorithm = CodeLicenseProvider.StringTable.StringLookup.CreateCipher())
                                {
                                    symmetricAlgorithm.Mode = CipherMode.CBC;
                                    // The key and IV buffers are sized for a 256-bit key and a
                                    // 128-bit block.
                                    ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(rgbKey, rgbIV);
                                    using (MemoryStream memoryStream2 = new MemoryStream())
                                    {
                                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream2, transform, CryptoStreamMode.Write))
                                        {
                                            cryptoStream.Write(key, 0, key.Length);
                                            // This makes the last block reach memoryStream2 before
                                            // ToArray reads it; without it the tail of the key
                                            // data would be missing.
                                            cryptoStream.FlushFinalBlock();
                                            keyData = memoryStream2.ToArray();
                                            memoryStream2.Close();
                                            cryptoStream.Close();
                                        }
                                        binaryReader.Close();
                                    }
                                }
                            }

                            _BridgeIndexer = new CodeLicenseProvider.CustomRsa(1024);
                            int offset = 0;
                            // The first two numbers are always read, and ReadLengthPrefixed moves
                            // offset past each one.
                            _BridgeIndexer._StateSpecification = new CodeLicenseProvider.LargeNumber(ReadLengthPrefixed(ref offset, keyData));
                            _BridgeIndexer.m_VisitorSpecification = new CodeLicenseProvider.LargeNumber(ReadLengthPrefixed(ref offset, keyData));
                            // The six further numbers are read only if at least two bytes remain;
                            // for example, with 140 bytes and offset 139, the test 139 < 139 fails
                            // and they are skipped.
                            if (offset < keyData.Length - 1)
                            {
                                _BridgeIndexer._TaskSpecification = new CodeLicenseProvider.LargeNumber(ReadLengthPrefixed(ref offset, keyData));
                                _BridgeIndexer.m_BroadcasterSpecification = new CodeLicenseProvider.LargeNumber(ReadLengthPrefixed(ref offset, keyData));
                                _BridgeIndexer.merchantSpecification = new CodeLicenseProvider.LargeNumber(ReadLengthPrefixed(ref offset, keyData));
                                _BridgeIndexer._IssuerSpecification = new CodeLicenseProvider.LargeNumber(ReadLengthPrefixed(ref offset, keyData));
                                _BridgeIndexer.m_GetterSpecification = new CodeLicenseProvider.LargeNumber(ReadLengthPrefixed(ref offset, keyData));
                                _BridgeIndexer.m_SingletonSpecification = new CodeLicenseProvider.LargeNumber(ReadLengthPrefixed(ref offset, keyData));
                            }
                        }
                    }
                    catch
                    {
                    }

                    if (i == null)
                    {
                        return false;
                    }

                    MemoryStream memoryStream = new MemoryStream(i);
                    BinaryReader binaryReader2 = new BinaryReader(memoryStream);
                    memoryStream.Position = 0L;
                    // The first little-endian Int32 gives the signature length N; a negative N
                    // throws, which the outer catch turns into false.
                    byte[] signature = binaryReader2.ReadBytes(binaryReader2.ReadInt32());
                    // The remaining bytes are the signed data; for example, a 300-byte blob with N
                    // = 128 leaves 300 − 4 − 128 = 168 bytes.
                    byte[] data = binaryReader2.ReadBytes((int)(memoryStream.Length - 4 - signature.Length));
                    binaryReader2.Close();
                    return CodeLicenseProvider.VerifySignature(_BridgeIndexer, data, signature);
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
