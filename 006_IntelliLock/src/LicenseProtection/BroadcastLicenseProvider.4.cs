/*
 * Checks a license blob against a key held in an embedded resource. On the first call the resource
 * is read, decrypted and parsed into a cached CustomRsa in setterReponse, and later calls reuse
 * it. The blob is split into a length-prefixed signature and the remaining content, and oCsezflxty
 * checks both with the cached key. A null blob or any exception gives false.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace LicenseProtection
{
    internal partial class BroadcastLicenseProvider : LicenseProvider
    {
        internal partial class LicenseRecord
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool VerifyLicense(byte[] licenseData)
            {

                try
                {
                    try
                    {
                        // The key is built only while setterReponse is null, so the resource is
                        // decrypted once and shared by all later calls.
                        if (setterReponse == null)
                        {
                            BinaryReader resourceReader = new BinaryReader(typeof(StringLookup.StringLookup).Assembly.GetManifestResourceStream(StringLookup.StringLookup.V4A8Uws69(8374)))
                            {
                                // Rewinds so the whole resource is read from its start.
                                BaseStream = { Position = 0L }
                            };

                            byte[] encryptedKey = resourceReader.
        ReadBytes((int) resourceReader.BaseStream.Length);

                            byte[] keyBytes = new byte[32];

                            byte[] ivBytes = new byte[16];

                            SymmetricAlgorithm algorithm = StringLookup.StringLookup.
        ysDZN1vo6();

                            // The algorithm from ysDZN1vo6 runs in CBC mode, and FlushFinalBlock
                            // writes the last block so the output is complete before ToArray reads
                            // it.
                            algorithm.Mode = CipherMode.CBC;

                            ICryptoTransform decryptor = algorithm.
        CreateDecryptor(keyBytes, ivBytes);

                            MemoryStream outputStream = new MemoryStream();
                            CryptoStream cryptoStream = new CryptoStream(outputStream, decryptor, CryptoStreamMode.Write);
                            cryptoStream.Write(encryptedKey, 0, encryptedKey.Length);
                            cryptoStream.FlushFinalBlock();

                            byte[] keyData = outputStream.
        ToArray();

                            outputStream.
        Close();

                            cryptoStream.
        Close();

                            resourceReader.
        Close();

                            setterReponse = new CustomRsa(1024);
                            // DGEhWABAx2 moves position past each value it reads, so the values
                            // must be read in exactly this order.
                            int position = 0;
                            setterReponse._RepositoryVal = new BigNumber(DGEhWABAx2(ref position, keyData));
                            setterReponse.wrapperVal = new BigNumber(DGEhWABAx2(ref position, keyData));
                            // The six further values are read only when at least two bytes remain
                            // after the first two.
                            if (position < keyData.Length - 1)
                            {
                                setterReponse.parameterVal = new BigNumber(DGEhWABAx2(ref position, keyData));
                                setterReponse.algoVal = new BigNumber(DGEhWABAx2(ref position, keyData));
                                setterReponse.strategyVal = new BigNumber(DGEhWABAx2(ref position, keyData));
                                setterReponse.customerVal = new BigNumber(DGEhWABAx2(ref position, keyData));
                                setterReponse._ConfigVal = new BigNumber(DGEhWABAx2(ref position, keyData));
                                setterReponse._ServiceVal = new BigNumber(DGEhWABAx2(ref position, keyData));
                            }
                        }
                    }
                    catch
                    {

                    }

                    // Failures while building the key are swallowed above, so verification still
                    // runs here.
                    if (licenseData != null)
                    {
                        MemoryStream licenseStream = new MemoryStream(licenseData);
                        BinaryReader licenseReader = new BinaryReader(licenseStream);
                        licenseStream.Position = 0;
                        // The blob starts with an Int32 signature length, then the signature, and
                        // the rest is content. A 200-byte blob starting with 128 gives a 128-byte
                        // signature and 200 - 4 - 128 = 68 content bytes.
                        byte[] signature = licenseReader.
        ReadBytes(licenseReader.ReadInt32());

                        byte[] content = licenseReader.
        ReadBytes((int)(licenseStream.Length - 4L - signature.Length));

                        licenseReader.
        Close();

                        if (oCsezflxty(setterReponse, content, signature) == true)
                        {
                            return true;
                        }
                    }

                    return false;
                }
                catch
                {
                    // Malformed input, such as a length prefix longer than the blob, ends here as
                    // false instead of throwing.
                    return false;
                }
            }
        }
    }
}
