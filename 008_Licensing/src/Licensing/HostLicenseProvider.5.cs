/*
 * Checks a license blob against its signature, first loading a shared dispatch table from an
 * encrypted embedded resource. On the first call, the resource is read in full and decrypted in
 * CBC mode with the algorithm from CryptoUtilities. The decrypted bytes are then split, in order,
 * into chunks that become the DispatchCallback fields of the static m_PolicyDispatcher. That table
 * goes to VerifySignature along with the blob's data and signature parts. Failures while loading
 * the table are ignored, and any later exception makes the method return false.
 */
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;

namespace Licensing
{
    internal partial class HostLicenseProvider : LicenseProvider
    {
        internal partial class LicenseBlobReader
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool VerifyLicenseData(byte[] f)
            {
                try
                {
                    try
                    {
                        // The table is built only while the static field is still null, so later
                        // calls reuse whatever an earlier call assigned.
                        if (m_PolicyDispatcher == null)
                        {
                            BinaryReader resourceReader = new BinaryReader(typeof(ResourceStrings.CryptoUtilities).Assembly.GetManifestResourceStream(ResourceStrings.CryptoUtilities.GetString(8472)))
                            {
                                // Rewinding to the start makes the read below take exactly the
                                // whole resource length.
                                BaseStream = { Position = 0 }
                            };
                            var encrypted = resourceReader.ReadBytes((int)resourceReader.BaseStream.Length);

                            byte[] key = new byte[32];
                            byte[] iv = new byte[16];
                                SymmetricAlgorithm algorithm = ResourceStrings.CryptoUtilities.CreateAlgorithm();
                                algorithm.Mode = CipherMode.CBC;

                                ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                                MemoryStream output = new MemoryStream();
                                CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
                                cryptoStream.Write(encrypted, 0, encrypted.Length);
                                // FlushFinalBlock transforms the last block and strips its
                                // padding, so without it the tail of the decrypted data would be
                                // missing from ToArray.
                                cryptoStream.FlushFinalBlock();
                                byte[] decrypted = output.ToArray();
                                output.Close();
                                cryptoStream.Close();
                                resourceReader.Close();

                            m_PolicyDispatcher = new DispatchTable(1024);

                            // This cursor is shared by every ReadChunk call through ref, so the
                            // order of the assignments below must match the chunk order in the
                            // decrypted data.
                            int position = 0;

                            m_PolicyDispatcher.stateDispatcher = new DispatchCallback(ReadChunk(ref position, decrypted));
                            m_PolicyDispatcher._MapDispatcher = new DispatchCallback(ReadChunk(ref position, decrypted));

                            // The last six chunks are read only if at least two bytes remain. For
                            // a 100-byte buffer, a position of 98 reads them and 99 skips them,
                            // leaving those fields unset.
                            if (position < decrypted.Length - 1)
                            {
                                m_PolicyDispatcher.wrapperDispatcher = new DispatchCallback(ReadChunk(ref position, decrypted));
                                m_PolicyDispatcher.procDispatcher = new DispatchCallback(ReadChunk(ref position, decrypted));
                                m_PolicyDispatcher.m_PropertySerializer = new DispatchCallback(ReadChunk(ref position, decrypted));
                                m_PolicyDispatcher.m_HelperSerializer = new DispatchCallback(ReadChunk(ref position, decrypted));
                                m_PolicyDispatcher.m_ParameterSerializer = new DispatchCallback(ReadChunk(ref position, decrypted));
                                m_PolicyDispatcher.m_DispatcherSerializer = new DispatchCallback(ReadChunk(ref position, decrypted));
                            }
                        }
                    }
                    catch
                    {

                    }


                    // A null blob is rejected only after the table load above has already run.
                    if (f == null)
                        return false;
                    else
                    {
                        MemoryStream stream = new MemoryStream(f);
                        BinaryReader reader = new BinaryReader(stream);
                        stream.Position = 0;
                        // The blob starts with a little-endian Int32 signature length. For a
                        // 200-byte blob whose prefix is 64, the signature is 64 bytes and the data
                        // is the remaining 200 - 4 - 64 = 132 bytes.
                        var signature = reader.ReadBytes(reader.ReadInt32());
                        var data = reader.ReadBytes((int)(stream.Length - 4 -
                                                               signature
                                                                  .Length));
                        reader.Close();
                        return VerifySignature(m_PolicyDispatcher, data, signature);
                    }
                }
                catch
                {

                }

                // Reached only when an exception escaped the outer try.
                return false;
            }
        }
    }
}
