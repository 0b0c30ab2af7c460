/*
 * Checks a byte array against data cached in the shared static _PublisherIterator. On first use it
 * reads an embedded resource, decrypts it in CBC mode with a cipher from
 * ResourceLookup.AesFactory, and parses length-prefixed records into LicenseException fields. The
 * input is then split into a length-prefixed first part and the remaining bytes. Both parts go to
 * VerifySignature together with the cached data, and any exception yields false.
 */
using System.IO;

namespace Licensing
{
    internal partial class AdapterInfoProvider : System.ComponentModel.LicenseProvider
    {
        internal partial class LicenseSettings
        {
            /// <summary>
            /// NoInlining keeps this method in its own stack frame, and NoOptimization stops the
            /// JIT from optimizing its body.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            internal static bool ValidateLicenseData(byte[] a)
            {
                System.IO.MemoryStream ms = default(System.IO.MemoryStream);
                byte[] sr;
                byte[] key, iv;

                try
                {
                    try
                    {
                        // The resource is decoded only while the cache is null, so later calls
                        // reuse it. The empty catch below swallows any failure here, and the input
                        // is still checked against whatever _PublisherIterator then holds.
                        if (_PublisherIterator == null)
                        {
                            System.IO.BinaryReader sr_rd = new System.IO.BinaryReader(typeof(ResourceLookup.AesFactory).Assembly.GetManifestResourceStream(ResourceLookup.AesFactory.GetString2(9982))) { BaseStream = { Position = 0L } };
                            sr = sr_rd.ReadBytes((int)sr_rd.BaseStream.Length);

                            byte[] ks = new byte[32];
                            byte[] ivs = new byte[16];

                            // FlushFinalBlock must run before msd.ToArray so that the last block
                            // is decrypted and its padding removed.
                            System.Security.Cryptography.SymmetricAlgorithm sa = ResourceLookup.AesFactory.CreateCipher();
                            sa.Mode = System.Security.Cryptography.CipherMode.CBC;
                            System.Security.Cryptography.ICryptoTransform ct = sa.CreateDecryptor(ks, ivs);
                            System.IO.MemoryStream msd = new System.IO.MemoryStream();
                            System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(msd, ct, System.Security.Cryptography.CryptoStreamMode.Write);
                            cs.Write(sr, 0, sr.Length);
                            cs.FlushFinalBlock();
                            sr = msd.ToArray();
                            msd.Close();
                            cs.Close();
                            sr_rd.Close();

                            _PublisherIterator = new LicenseData(1024);
                            int pos = 0;

                            // ReadLengthPrefixed moves pos past each record it reads. The first
                            // two records are always read.
                            _PublisherIterator.m_ListenerException = new LicenseException(ReadLengthPrefixed(ref pos, sr));
                            _PublisherIterator.fieldException = new LicenseException(ReadLengthPrefixed(ref pos, sr));
                            // The other six records are read only if at least two bytes remain
                            // after the first two.
                            if (pos < sr.Length - 1)
                            {
                                _PublisherIterator.eventException = new LicenseException(ReadLengthPrefixed(ref pos, sr));
                                _PublisherIterator._ComparatorException = new LicenseException(ReadLengthPrefixed(ref pos, sr));
                                _PublisherIterator._BaseException = new LicenseException(ReadLengthPrefixed(ref pos, sr));
                                _PublisherIterator.m_InterceptorException = new LicenseException(ReadLengthPrefixed(ref pos, sr));
                                _PublisherIterator._CreatorException = new LicenseException(ReadLengthPrefixed(ref pos, sr));
                                _PublisherIterator.readerException = new LicenseException(ReadLengthPrefixed(ref pos, sr));
                            }
                        }
                    }
                    catch { }

                    if (a != null)
                    {
                        ms = new System.IO.MemoryStream(a);

                        System.IO.BinaryReader br = new System.IO.BinaryReader(ms);
                        ms.Position = 0L;
                        // The input layout is an Int32 count N, then N bytes for key, then every
                        // remaining byte for iv. For a 100-byte array with N = 20, key gets 20
                        // bytes and iv gets 100 - 4 - 20 = 76.
                        key = br.ReadBytes(br.ReadInt32());
                        iv = br.ReadBytes((int)(ms.Length - 4 - key.Length));
                        br.Close();

                        // iv is passed before key in this call.
                        if (VerifySignature(_PublisherIterator, iv, key)) return true;
                    }
                    else
                    {
                        return false;
                    }

                    // This is reached when VerifySignature rejects the data. Malformed input, such
                    // as a count longer than the array, throws instead and is caught as false.
                    return false;
                }
                catch { return false; }
            }
        }
    }
}
