/*
 * Checks a license blob against a key model that is decrypted from an embedded resource and then
 * cached in the shared field m_ProducerModel. Loading runs only while m_ProducerModel is null, so
 * later calls reuse the cached model. The blob is split into a signature and its content, and the
 * pair is passed to VerifySignature.
 */
namespace Licensing {
    using System.Security.Cryptography;
    using System.IO;
    using System.Net.Sockets;
    using System.ComponentModel;
    
    
    internal partial class MachineLicenseProvider : LicenseProvider {
        internal partial class DateStampParser {
            
            /// <summary>
            /// Validate returns true only when VerifySignature accepts the blob's signature. Any
            /// exception during parsing or verification gives false.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            internal static bool Validate(byte[] licenseBlob) {
                // Exceptions raised while loading the key are caught and ignored, and validation
                // then continues with whatever m_ProducerModel holds.
                try {
                    if (m_ProducerModel == null) {
                        // The resource name comes from ResourceStrings.GetString(7822), and the
                        // resource is looked up in the assembly that defines ResourceStrings.
                        BinaryReader resourceReader = new BinaryReader(typeof(LicenseHelpers.ResourceStrings).Assembly.GetManifestResourceStream(LicenseHelpers.ResourceStrings.GetString(7822))) {
                                BaseStream = {
                                    Position = 0
                                }};
                        // The whole resource stream is read as one ciphertext buffer.
                        byte[] encryptedKey = resourceReader.ReadBytes(((int)(resourceReader.BaseStream.Length)));
                        byte[] decryptionKey = new byte[32] {  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00 };
                        byte[] decryptionIv = new byte[16] {  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00,  0x00 };
                        SymmetricAlgorithm algorithm = LicenseHelpers.ResourceStrings.CreateSymmetricAlgorithm();
                        algorithm.Mode = CipherMode.CBC;
                        // The decryptor uses CBC mode with a 32-byte key and a 16-byte IV.
                        ICryptoTransform decryptor = algorithm.CreateDecryptor(decryptionKey, decryptionIv);
                        MemoryStream decryptedStream = new MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream(decryptedStream, decryptor, CryptoStreamMode.Write);
                        cryptoStream.Write(encryptedKey, 0, encryptedKey.Length);
                        // FlushFinalBlock processes the last block and handles padding, so it must
                        // run before ToArray or the plaintext would be incomplete.
                        cryptoStream.FlushFinalBlock();
                        byte[] keyData = decryptedStream.ToArray();
                        decryptedStream.Close();
                        cryptoStream.Close();
                        resourceReader.Close();
                        m_ProducerModel = new LicenseModel(1024);
                        int offset = 0;
                        // ReadLengthPrefixed advances offset past each field it reads, so the
                        // fields must be read in exactly this order.
                        m_ProducerModel.m_TaskAdapter = new BigNumber(ReadLengthPrefixed(ref offset, keyData));
                        m_ProducerModel.m_RulesAdapter = new BigNumber(ReadLengthPrefixed(ref offset, keyData));
                        // The first two numbers are always read, and the next six are read only
                        // when at least two bytes of keyData remain.
                        if (offset < keyData.Length - 1) {
                            m_ProducerModel.factoryAdapter = new BigNumber(ReadLengthPrefixed(ref offset, keyData));
                            m_ProducerModel.strategyAdapter = new BigNumber(ReadLengthPrefixed(ref offset, keyData));
                            m_ProducerModel.m_UtilsAdapter = new BigNumber(ReadLengthPrefixed(ref offset, keyData));
                            m_ProducerModel.m_AlgoAdapter = new BigNumber(ReadLengthPrefixed(ref offset, keyData));
                            m_ProducerModel.predicateAdapter = new BigNumber(ReadLengthPrefixed(ref offset, keyData));
                            m_ProducerModel.m_PrototypeAdapter = new BigNumber(ReadLengthPrefixed(ref offset, keyData));
                        }
                    }
                } catch {
                }
                bool isValid = false;
                try {
                    MemoryStream blobStream = new MemoryStream(licenseBlob);
                    byte[] signature;
                    byte[] content;
                    BinaryReader blobReader = new BinaryReader(blobStream);
                    blobStream.Position = 0;
                    // The blob begins with a little-endian Int32 that gives the signature length,
                    // followed by the signature bytes.
                    signature = blobReader.ReadBytes(blobReader.ReadInt32());
                    // The content is every byte left after the prefix and the signature. For
                    // example, a 300-byte blob with a prefix of 128 leaves 300 - 4 - 128 = 168
                    // content bytes.
                    content = blobReader.ReadBytes(((int)((blobStream.Length - 4 - signature.Length))));
                    blobReader.Close();
                    if (VerifySignature(m_ProducerModel, content, signature)) {
                        isValid = true;
                    } else {
                        isValid = false;
                    }
                } catch {
                    isValid = false;
                }
                return isValid;
            }
        }
    }
}
