/*
 * Checks a license blob against its signature, using a key that is decrypted from an embedded
 * manifest resource and cached in the shared _FilterAttr field on first use. The decrypted bytes
 * are split by ReadKeyPart into successive values that fill the key object, with six further
 * values read only when enough bytes remain. The license is read as a length, that many signature
 * bytes, then the payload, and both go to DesignLicenseProvider.VerifySignature. Any exception
 * yields false.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace Licensing {
    internal partial class DesignLicenseProvider : LicenseProvider {
        internal partial class LicenseSettings {
            /// <summary>
            /// NoInlining and NoOptimization keep this method as its own unoptimized call frame.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            internal static bool TryLoadLicense(byte[] licenseData) {
                // The outer try turns any failure, including a malformed license, into false.
                try {
                    // A failure while building the key is swallowed here, so _FilterAttr may stay
                    // null or partly filled and the license check still runs with it.
                    try {
                        // The key is built once and reused by every later call.
                        if (_FilterAttr == null) {
                            BinaryReader resourceReader = new BinaryReader(typeof(StringResources.StringTable).Assembly.GetManifestResourceStream(StringResources.StringTable.GetString(9098))) {
                                BaseStream = { Position = 0L }
                            };
                            // Reads the whole resource in one call, so its length must fit in an
                            // int.
                            byte[] encrypted = resourceReader.ReadBytes((int) resourceReader.BaseStream.Length);

                            // Key and IV of the embedded key resource; supply the real values.
                            byte[] resourceKey = new byte[32];
                            byte[] resourceIv = new byte[16];

                            SymmetricAlgorithm cipher = StringResources.StringTable.CreateSymmetricAlgorithm();
                            cipher.Mode = CipherMode.CBC;
                            ICryptoTransform decryptor = cipher.CreateDecryptor(resourceKey, resourceIv);
                            MemoryStream output = new MemoryStream();
                            CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
                            cryptoStream.Write(encrypted, 0, encrypted.Length);
                            // FlushFinalBlock processes the last padded block; without it the end
                            // of the key data would be missing from output.
                            cryptoStream.FlushFinalBlock();
                            byte[] keyData = output.ToArray();
                            output.Close();
                            cryptoStream.Close();
                            resourceReader.Close();

                            _FilterAttr = new RsaKey(1024);
                            int offset = 0;
                            // offset is passed by ref, so each ReadKeyPart call starts where the
                            // previous one stopped, and the order of these assignments decides
                            // which value each field receives.
                            _FilterAttr.regWorker = new BigNumber(ReadKeyPart(ref offset, keyData));
                            _FilterAttr._ServiceWorker = new BigNumber(ReadKeyPart(ref offset, keyData));
                            // With 300 decrypted bytes and offset 140 after two parts, 140 < 299,
                            // so the remaining six parts are read.
                            if (offset < keyData.Length - 1) {
                                _FilterAttr.m_RepositoryWorker = new BigNumber(ReadKeyPart(ref offset, keyData));
                                _FilterAttr.m_ProcessWorker = new BigNumber(ReadKeyPart(ref offset, keyData));
                                _FilterAttr.m_TokenizerWorker = new BigNumber(ReadKeyPart(ref offset, keyData));
                                _FilterAttr._RulesWorker = new BigNumber(ReadKeyPart(ref offset, keyData));
                                _FilterAttr.exceptionWorker = new BigNumber(ReadKeyPart(ref offset, keyData));
                                _FilterAttr._ProccesorWorker = new BigNumber(ReadKeyPart(ref offset, keyData));
                            }
                        }
                    } catch {
                    }

                    // A null license returns false only after the key has been loaded and cached.
                    if (licenseData == null) {
                        return false;
                    }

                    MemoryStream licenseStream = new MemoryStream(licenseData);
                    BinaryReader licenseReader = new BinaryReader(licenseStream);
                    licenseStream.Position = 0L;
                    // Example: a 100-byte blob whose Int32 prefix is 64 gives a 64-byte signature
                    // and a payload of 100 - 4 - 64 = 32 bytes; a negative prefix makes ReadBytes
                    // throw, which returns false.
                    byte[] signature = licenseReader.ReadBytes(licenseReader.ReadInt32());
                    byte[] payload = licenseReader.ReadBytes((int) (licenseStream.Length - 4L - signature.Length));
                    licenseReader.Close();

                    return DesignLicenseProvider.VerifySignature(_FilterAttr, payload, signature);
                } catch {
                    return false;
                }
            }
        }
    }
}
