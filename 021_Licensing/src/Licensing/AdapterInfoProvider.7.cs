/*
 * Checks a license blob against a signature using key components loaded once from an encrypted
 * embedded resource. On the first call it decrypts that resource with a CBC symmetric cipher,
 * splits the plaintext into consecutive chunks via ReadChunk, and stores them as KeyComponent
 * entries in the shared static _AdvisorContainer. It then splits the license into a signature and
 * a trailing payload, and passes both with the container to VerifyRsaSignature. Exceptions are
 * caught and turned into a false result rather than thrown.
 */
namespace Licensing
{
    internal partial class AdapterInfoProvider : System.ComponentModel.LicenseProvider
    {
        internal partial class ActivationRequest
        {
            /// <summary>
            /// The method returns true only when VerifyRsaSignature accepts the payload and
            /// signature; it is marked so it is neither inlined nor optimized.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            internal static bool ValidateLicense(byte[] licenseData)
            {
                // Starts false, so any path that misses the success branch reports an invalid
                // license.
                bool isValid = false;
                System.IO.MemoryStream licenseStream = null;

                try
                {
                    try
                    {
                        // The key set is built only while the static container is still null;
                        // later calls reuse it.
                        if (_AdvisorContainer == null)
                        {
                            System.IO.BinaryReader resourceReader = new System.IO.BinaryReader(typeof(StringResources.StringLookup).Assembly.GetManifestResourceStream(StringResources.StringLookup.GetString(8160)));
                            resourceReader.BaseStream.Position = 0L;
                            // Reads the whole embedded resource in one call; the (int) cast
                            // assumes it is under 2 GB.
                            byte[] encryptedData = resourceReader.ReadBytes((int)resourceReader.BaseStream.Length);
                            // Resource decryption key and IV are placeholders.
                            byte[] key = new byte[32];
                            byte[] iv = new byte[16];
                            System.Security.Cryptography.SymmetricAlgorithm algorithm = StringResources.StringLookup.CreateSymmetricAlgorithm();
                            algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                            System.Security.Cryptography.ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                            System.IO.MemoryStream decryptedStream = new System.IO.MemoryStream();
                            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(decryptedStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Write);

                            cryptoStream.Write(encryptedData, 0, encryptedData.Length);
                            // Flushing the final block decrypts the last block and strips its
                            // padding; without this, decryptedStream would lack its tail.
                            cryptoStream.FlushFinalBlock();

                            byte[] decryptedData = decryptedStream.ToArray();

                            decryptedStream.Close();
                            cryptoStream.Close();
                            resourceReader.Close();

                            // Each ReadChunk call advances offset past the chunk it returns, so
                            // the eight reads must stay in this order.
                            int offset = 0;
                            _AdvisorContainer = new ImporterSet(1024);

                            _AdvisorContainer.m_PredicateImporter = new KeyComponent(ReadChunk(ref offset, decryptedData));
                            _AdvisorContainer.m_TokenImporter = new KeyComponent(ReadChunk(ref offset, decryptedData));
                            // The last six components load only if at least two bytes remain. For
                            // example, with 100 decrypted bytes and offset 99 after two chunks, 99
                            // < 99 fails and they are skipped.
                            if (offset < decryptedData.Length - 1)
                            {
                                _AdvisorContainer.m_DescriptorImporter = new KeyComponent(ReadChunk(ref offset, decryptedData));
                                _AdvisorContainer.rulesImporter = new KeyComponent(ReadChunk(ref offset, decryptedData));
                                _AdvisorContainer.m_RegImporter = new KeyComponent(ReadChunk(ref offset, decryptedData));
                                _AdvisorContainer.readerImporter = new KeyComponent(ReadChunk(ref offset, decryptedData));
                                _AdvisorContainer._ExpressionImporter = new KeyComponent(ReadChunk(ref offset, decryptedData));
                                _AdvisorContainer._ObjectImporter = new KeyComponent(ReadChunk(ref offset, decryptedData));
                            }
                        }
                    }
                    catch
                    {
                        // A failed load still falls through to verification.
                    }

                    // Runs after the key load, so even a null license triggers the first-time
                    // setup.
                    if (licenseData == null)
                    {
                        isValid = false;
                        return isValid;
                    }

                    licenseStream = new System.IO.MemoryStream(licenseData);

                    System.IO.BinaryReader licenseReader = new System.IO.BinaryReader(licenseStream);

                    licenseReader.BaseStream.Position = 0L;

                    // The layout is a 4-byte Int32 length, then that many signature bytes, then
                    // the payload. For a 100-byte license with a length of 64, the payload is 100
                    // - 4 - 64 = 32 bytes.
                    byte[] signature = licenseReader.ReadBytes(licenseReader.ReadInt32());
                    byte[] payload = licenseReader.ReadBytes((int)(licenseStream.Length - 4L - signature.Length));

                    licenseReader.Close();

                    if (VerifyRsaSignature(_AdvisorContainer, payload, signature))
                    {
                        isValid = true;
                    }
                    else
                    {
                        isValid = false;
                    }
                }
                catch
                {
                    // A corrupt length prefix that yields a negative count makes ReadBytes throw,
                    // which lands here as false.
                    isValid = false;
                }

                return isValid;
            }
        }
    }
}
