/*
 * Checks a license blob against a rules verifier that is built once and kept in the shared static
 * _RulesHelper. On the first call it reads an embedded resource, decrypts it in CBC mode and
 * splits the plaintext into consecutive blocks with ReadBlock, each becoming a RuleConfigSection.
 * The blob is then split into a length-prefixed leading segment and the remaining bytes, and both
 * go to VerifySignature. Every failure path returns false rather than throwing.
 */
using System.Linq;
using CryptoHelpers;
using System.ComponentModel;
using System.Security;
using System.IO;
using System.Net.Sockets;
using log4net;
using System.Xml.Serialization;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml.Schema;
using System.Net.Security;

namespace App.Licensing
{
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        internal partial class LicenseSettings2
        {
            /// <summary>
            /// Returns true only when VerifySignature accepts the parsed blob; a null blob returns
            /// false.
            /// </summary>
            internal static bool LoadRules(byte[] l)
            {
                try
                {
                    try
                    {
                        // Setup runs only while _RulesHelper is null, so later calls reuse the
                        // sections already built.
                        if (_RulesHelper == null)
                        {
                            BinaryReader binaryReader2 = new BinaryReader(typeof(AlgorithmFactory).Assembly.GetManifestResourceStream(AlgorithmFactory.DecodeString(7764)))
                            {
                                // Reset to the start so ReadBytes below takes the whole resource.
                                BaseStream = { Position = 0L }
                            };
                            byte[] encryptedData = binaryReader2.ReadBytes((int)binaryReader2.BaseStream.Length);
                            byte[] rgbKey2 = new byte[32];
                            byte[] rgbIV = new byte[16];
                            byte[] array2 = null;
                            using (SymmetricAlgorithm symmetricAlgorithm = AlgorithmFactory.CreateSymmetricAlgorithm())
                            {
                                symmetricAlgorithm.Mode = CipherMode.CBC;
                                using (ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(rgbKey2, rgbIV))
                                {
                                    using (MemoryStream memoryStream2 = new MemoryStream())
                                    {
                                        using (CryptoStream cryptoStream = new CryptoStream((Stream)memoryStream2, transform, CryptoStreamMode.Write))
                                        {
                                            cryptoStream.Write(encryptedData, 0, encryptedData.Length);
                                            // FlushFinalBlock writes the last decrypted block and
                                            // strips padding before ToArray; without it the tail
                                            // of the plaintext would be missing.
                                            cryptoStream.FlushFinalBlock();
                                            array2 = memoryStream2.ToArray();
                                            memoryStream2.Close();
                                        }
                                    }
                                }
                            }
                            binaryReader2.Close();
                            _RulesHelper = new RsaSignatureVerifier(1024);
                            int cpos = 0;
                            // ReadBlock advances cpos past each block, so sections must be read in
                            // this fixed order.
                            _RulesHelper.attributeConfiguration = new RuleConfigSection(ReadBlock(ref cpos, array2));
                            _RulesHelper.m_DefinitionConfiguration = new RuleConfigSection(ReadBlock(ref cpos, array2));
                            // The six extra sections are read only if at least two bytes remain,
                            // e.g. with 500 bytes of plaintext and cpos at 499 they are skipped.
                            if (cpos < array2.Length - 1)
                            {
                                _RulesHelper.expressionConfiguration = new RuleConfigSection(ReadBlock(ref cpos, array2));
                                _RulesHelper.connectionConfiguration = new RuleConfigSection(ReadBlock(ref cpos, array2));
                                _RulesHelper.consumerConfiguration = new RuleConfigSection(ReadBlock(ref cpos, array2));
                                _RulesHelper.creatorConfiguration = new RuleConfigSection(ReadBlock(ref cpos, array2));
                                _RulesHelper._DatabaseConfiguration = new RuleConfigSection(ReadBlock(ref cpos, array2));
                                _RulesHelper.clientConfiguration = new RuleConfigSection(ReadBlock(ref cpos, array2));
                            }
                        }
                    }
                    catch
                    {
                    }
                    // Any exception during setup is swallowed above, so this check runs with
                    // whatever _RulesHelper holds.
                    if (l == null)
                    {
                        return false;
                    }
                    MemoryStream memoryStream = new MemoryStream(l);
                    BinaryReader binaryReader = new BinaryReader((Stream)memoryStream);
                    memoryStream.Position = 0L;
                    // The blob starts with an Int32 length followed by that many bytes.
                    byte[] rgbKey = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    // The rest is the remaining bytes, e.g. a 100-byte blob with prefix 20 gives
                    // 100 - 4 - 20 = 76 bytes.
                    byte[] array = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - rgbKey.Length));
                    binaryReader.Close();
                    if (VerifySignature(_RulesHelper, array, rgbKey))
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    // Malformed blobs that throw while parsing or verifying end here as false.
                    return false;
                }
            }
        }
    }
}
