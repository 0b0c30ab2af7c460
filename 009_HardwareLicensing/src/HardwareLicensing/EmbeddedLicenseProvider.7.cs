/*
 * Checks a license byte blob against values decoded from an embedded resource. On the first call
 * it decrypts that resource and parses length-prefixed numbers into the static resolverCallback,
 * which later calls reuse. It then splits the blob into a length-prefixed first part and the
 * remaining bytes, and passes both with resolverCallback to
 * EmbeddedLicenseProvider.VerifyRsaSignature. Any exception gives false.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace HardwareLicensing
{
    partial class EmbeddedLicenseProvider : LicenseProvider
    {
        internal partial class ConfigBlobReader
        {
            /// <summary>
            /// These flags stop the JIT from optimizing this method or inlining it into its
            /// callers.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
            internal static bool VerifyLicense(byte[] l)
            {
                // The outer try catches failures while splitting the blob or during the verify
                // call, and they end at the final false.
                try
                {
                    // Failures while loading are swallowed. If one happens after the registry is
                    // assigned, later calls skip loading and use whichever fields were already
                    // set.
                    try
                    {
                        // Loading runs only while resolverCallback is null, so the decrypted data
                        // is parsed once and shared by all later calls.
                        if (resolverCallback == null)
                        {
                            var binaryReader =
                                new BinaryReader(typeof(LookupStrings.StringTable).Assembly.GetManifestResourceStream(
                                    LookupStrings.StringTable.LookupString(9968)))
                                {
                                    BaseStream =
                                    {
                                        Position = 0L
                                    }
                                };
                            var array =
                                binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
                            // The decryptor uses a 32-byte key buffer and a 16-byte IV buffer in
                            // CBC mode, with the algorithm returned by CreateSymmetricAlgorithm.
                            var array2 = new byte[32];

                            var array3 = new byte[16];

                            var symmetricAlgorithm =
                                LookupStrings.StringTable.CreateSymmetricAlgorithm();
                            symmetricAlgorithm.Mode = CipherMode.CBC;
                            var cryptoTransform =
                                symmetricAlgorithm.CreateDecryptor(array2, array3);
                            var memoryStream2 = new MemoryStream();
                            var cryptoStream = new CryptoStream(memoryStream2, cryptoTransform, CryptoStreamMode.Write);
                            cryptoStream.Write(array, 0, array.Length);
                            // FlushFinalBlock processes the last block, including padding, so it
                            // must run before ToArray reads the plaintext.
                            cryptoStream.FlushFinalBlock();
                            var array4 = memoryStream2.ToArray();
                            memoryStream2.Close();
                            cryptoStream.Close();
                            binaryReader.Close();

                            resolverCallback = new CallbackRegistry(1024);
                            var position = 0;
                            // ReadLengthPrefixed advances position, and the first two values are
                            // always read.
                            resolverCallback.valEvent =
                                new BigNumber(ReadLengthPrefixed(ref position, array4));
                            resolverCallback._TaskEvent =
                                new BigNumber(ReadLengthPrefixed(ref position, array4));
                            // The other six values are read only if at least two bytes remain. For
                            // example, with 100 bytes and position 99, 99 < 99 is false, so they
                            // are skipped.
                            if (position < array4.Length - 1)
                            {
                                resolverCallback.m_ContainerEvent =
                                    new BigNumber(ReadLengthPrefixed(ref position, array4));
                                resolverCallback.configurationEvent =
                                    new BigNumber(ReadLengthPrefixed(ref position, array4));
                                resolverCallback.m_PublisherEvent =
                                    new BigNumber(ReadLengthPrefixed(ref position, array4));
                                resolverCallback.m_AnnotationEvent =
                                    new BigNumber(ReadLengthPrefixed(ref position, array4));
                                resolverCallback.candidateEvent =
                                    new BigNumber(ReadLengthPrefixed(ref position, array4));
                                resolverCallback._SpecificationEvent =
                                    new BigNumber(ReadLengthPrefixed(ref position, array4));
                            }
                        }
                    }
                    catch
                    {
                    }

                    // A null blob returns false, but only after the load above has been attempted.
                    if (l == null)
                    {
                        return false;
                    }

                    var memoryStream = new MemoryStream(l);
                    var reader = new BinaryReader(memoryStream);
                    memoryStream.Position = 0L;
                    // The blob holds an Int32 N, then N bytes, then the rest. For a 100-byte blob
                    // with N = 64, array5 gets 64 bytes and array6 gets 100 - 4 - 64 = 32 bytes.
                    var array5 = reader.ReadBytes(reader.ReadInt32());
                    var array6 =
                        reader.ReadBytes((int)(memoryStream.Length - 4L - array5.Length));
                    reader.Close();

                    // The trailing bytes are passed before the length-prefixed part.
                    return EmbeddedLicenseProvider.VerifyRsaSignature(resolverCallback, array6, array5);
                }
                catch
                {
                }

                return false;
            }
        }
    }
}
