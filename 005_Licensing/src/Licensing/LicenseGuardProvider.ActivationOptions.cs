/*
 * Checks a license blob against key material held in the assembly itself. On the first call, an
 * embedded resource is read, decrypted in CBC mode and split into consecutive blocks by ReadBlock.
 * Each block becomes a BigNumber field of an ErrorTable cached in _ContextBridge. The caller's
 * bytes are then split into a length-prefixed key and a trailing message, and VerifyLicense checks
 * them against that cached table. Any exception while parsing or verifying the caller's bytes
 * makes the method return false.
 */
namespace Licensing
{
    internal partial class LicenseGuardProvider : global::System.ComponentModel.LicenseProvider
    {
        internal partial class ActivationOptions
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining | global::System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            internal static bool TryDecodeLicense(byte[] licenseData)
            {
              try
                {
                    // The resource is decoded only while _ContextBridge is still null, so later
                    // calls reuse the cached table. Exceptions here are swallowed, and
                    // verification below still runs with whatever _ContextBridge holds.
                    if (_ContextBridge == null)
                    {
                        byte[] encrypted = null;
                        global::System.IO.BinaryReader resourceReader = new global::System.IO.BinaryReader(
                            typeof(global::StringSupport.StringLookup).Assembly.GetManifestResourceStream(
                                global::StringSupport.StringLookup.GetString(7764)));
                        resourceReader.BaseStream.Position = 0;
                        // The whole resource stream is read into memory in one call, so its length
                        // must fit in an int.
                        encrypted = resourceReader.ReadBytes((int)(resourceReader.BaseStream.Length));
                        // key placeholder
                        byte[] cipherKey = new byte[32];
                        // IV placeholder
                        byte[] cipherIv = new byte[16];
                        global::System.Security.Cryptography.SymmetricAlgorithm algorithm = global::StringSupport.StringLookup.
                            CreateSymmetricAlgorithm();
                        algorithm.Mode = global::System.Security.Cryptography.CipherMode.CBC;
                        global::System.Security.Cryptography.ICryptoTransform decryptor = algorithm.CreateDecryptor(cipherKey, cipherIv);
                        global::System.IO.MemoryStream csWinFormsSecurity_memoryStream = new global::System.IO.MemoryStream();
                        global::System.Security.Cryptography.CryptoStream csWinFormsSecurity_cryptoStream =
                            new global::System.Security.Cryptography.CryptoStream(csWinFormsSecurity_memoryStream, decryptor,
                            global::System.Security.Cryptography.CryptoStreamMode.Write);
                        csWinFormsSecurity_cryptoStream.Write(encrypted, 0, encrypted.Length);
                        // FlushFinalBlock makes the decryptor process and unpad the last block.
                        // Without it, the final bytes would be missing from the memory stream read
                        // on the next line.
                        csWinFormsSecurity_cryptoStream.FlushFinalBlock();
                        byte[] decrypted = csWinFormsSecurity_memoryStream.ToArray();
                        csWinFormsSecurity_memoryStream.Close();
                        csWinFormsSecurity_cryptoStream.Close();
                        resourceReader.Close();
                        _ContextBridge = new LicenseGuardProvider.ErrorTable(1024);
                        // offset is passed by reference, so each ReadBlock call resumes where the
                        // previous one stopped. The blocks must therefore be read in exactly this
                        // order.
                        int offset = 0;
                        _ContextBridge.singletonError = new LicenseGuardProvider.BigNumber(
                            LicenseGuardProvider.ActivationOptions.ReadBlock(ref offset, decrypted));
                        _ContextBridge._FacadeError = new LicenseGuardProvider.BigNumber(
                            LicenseGuardProvider.ActivationOptions.ReadBlock(ref offset, decrypted));
                        // The six further blocks are read only if at least two decrypted bytes
                        // remain after the first two blocks. For example, with 300 decrypted bytes
                        // and offset 300, they are skipped and those fields are left unset.
                        if (offset < decrypted.Length - 1)
                        {
                            _ContextBridge._RegError = new LicenseGuardProvider.BigNumber(
                                LicenseGuardProvider.ActivationOptions.ReadBlock(ref offset, decrypted));
                            _ContextBridge.writerError = new LicenseGuardProvider.BigNumber(
                                LicenseGuardProvider.ActivationOptions.ReadBlock(ref offset, decrypted));
                            _ContextBridge._DatabaseError = new LicenseGuardProvider.BigNumber(
                                LicenseGuardProvider.ActivationOptions.ReadBlock(ref offset, decrypted));
                            _ContextBridge.importerError = new LicenseGuardProvider.BigNumber(
                                LicenseGuardProvider.ActivationOptions.ReadBlock(ref offset, decrypted));
                            _ContextBridge.stateError = new LicenseGuardProvider.BigNumber(
                                LicenseGuardProvider.ActivationOptions.ReadBlock(ref offset, decrypted));
                            _ContextBridge.templateError = new LicenseGuardProvider.BigNumber(
                                LicenseGuardProvider.ActivationOptions.ReadBlock(ref offset, decrypted));
                        }
                    }
                }
                catch
                {
                }

                global::System.IO.MemoryStream memStream = null;
              try
                {
                    // A null license is rejected before any stream is created.
                    if (licenseData == null) { return false; }
                    memStream = new global::System.IO.MemoryStream(licenseData);
                    byte[] key = null;

                    byte[] message = null;
                    global::System.IO.BinaryReader reader = new global::System.IO.BinaryReader(memStream);
                    memStream.Position = 0;
                    // The blob starts with a 4-byte little-endian Int32 giving the key length. A
                    // negative value makes ReadBytes throw, which the catch turns into false.
                    key = reader.ReadBytes(reader.ReadInt32());
                    // The message is every byte after the prefix and key. For example, a 100-byte
                    // blob whose prefix says 20 gives a 20-byte key and a 76-byte message.
                    message = reader.ReadBytes(
                        (int)(memStream.Length - 4 - key.Length));
                    reader.Close();
                    // The result is true only when VerifyLicense accepts this message and key
                    // against the cached table.
                    if (LicenseGuardProvider.VerifyLicense(_ContextBridge, message, key)) { return true; }

                    return false;
                }
                catch
                {

                }

                // This is reached only after an exception, since both branches of the try return
                // directly.
                return false;
            }
        }
    }
}
