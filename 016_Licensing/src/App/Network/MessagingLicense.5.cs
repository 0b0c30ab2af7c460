/*
 * Checks a license buffer's signature, first loading a table of serialized prototypes once from an
 * encrypted embedded resource into the shared static mappingPrototype, which later calls reuse.
 * The resource is decrypted in CBC mode and split into blocks that fill the table's fields in a
 * fixed order. The license buffer is then split into signature and payload, and both go with the
 * table to MessagingLicense.VerifySignature. Exceptions while loading are ignored; exceptions
 * while parsing or verifying give false.
 */
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace App.Network
{
    internal partial class MessagingLicense : LicenseProvider {

        internal partial class LicenseVerifier {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ValidateLicense(byte[] licenseData) {
                try {
                    if(mappingPrototype is null) {
                        // If the named resource is missing, the stream is null and the
                        // BinaryReader constructor throws, so the catch leaves mappingPrototype
                        // null.
                        using(BinaryReader reader = new BinaryReader(typeof(LicenseResources.CryptoResources).Assembly.GetManifestResourceStream(LicenseResources.CryptoResources.GetString(7092)))) {
                            reader.BaseStream.Position = 0;
                            byte[] encrypted = reader.ReadBytes((int)reader.BaseStream.Length);
                            // Placeholder key material.
                            byte[] key = new byte[32];
                            byte[] iv = new byte[16];
                            using(SymmetricAlgorithm algorithm = LicenseResources.CryptoResources.CreateAlgorithm()) {
                                algorithm.Mode = CipherMode.CBC;
                                ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                                MemoryStream output = new MemoryStream();
                                using(CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write)) {
                                    cryptoStream.Write(encrypted, 0, encrypted.Length);
                                    // This processes the final block and removes padding; without
                                    // it, output.ToArray would lack the last decrypted bytes.
                                    cryptoStream.FlushFinalBlock();
                                    byte[] decrypted = output.ToArray();
                                    output.Close();
                                    cryptoStream.Close();
                                    reader.Close();
                                    mappingPrototype = new SlotTable(1024);
                                    int offset = 0;
                                    // ReadBlock advances offset past each block it returns, so
                                    // these calls must keep this order.
                                    mappingPrototype._ConsumerPrototype = new SerializedPrototype(ReadBlock(ref offset, decrypted));
                                    mappingPrototype._ComparatorPrototype = new SerializedPrototype(ReadBlock(ref offset, decrypted));
                                    // The six further blocks are read only when at least two bytes
                                    // remain; for a 100-byte result with offset 99, 99 < 99 is
                                    // false and they are skipped.
                                    if(offset < decrypted.Length - 1) {
                                        mappingPrototype.procPrototype = new SerializedPrototype(ReadBlock(ref offset, decrypted));
                                        mappingPrototype.m_ContainerAdapter = new SerializedPrototype(ReadBlock(ref offset, decrypted));
                                        mappingPrototype.valAdapter = new SerializedPrototype(ReadBlock(ref offset, decrypted));
                                        mappingPrototype.decoratorAdapter = new SerializedPrototype(ReadBlock(ref offset, decrypted));
                                        mappingPrototype._ModelAdapter = new SerializedPrototype(ReadBlock(ref offset, decrypted));
                                        mappingPrototype._PrototypeAdapter = new SerializedPrototype(ReadBlock(ref offset, decrypted));
                                    }
                                }
                            }
                        }
                    }
                } catch {
                }
                try {
					if(licenseData is null) {
						return false;
					}
                    // Layout is a little-endian Int32 length n, then n signature bytes, then the
                    // rest as payload; a 260-byte buffer with n = 128 gives 128 payload bytes. A
                    // negative n makes ReadBytes throw, which returns false.
                    MemoryStream stream=new MemoryStream(licenseData);BinaryReader licenseReader=new BinaryReader(stream);stream.Position=0;byte[] signature=licenseReader.ReadBytes(licenseReader.ReadInt32());byte[] payload=licenseReader.ReadBytes((int)(stream.Length-4-signature.Length));licenseReader.Close();
                    if(MessagingLicense.VerifySignature(mappingPrototype,payload,signature)) {
                        return true;
                    }
                    return false;
                } catch {
                    return false;
                }
            }
        }
    }
}
