/*
 * Validates a license key blob by pairing it with a static tokenizer of token readers, which is
 * built on the first call from a decrypted embedded resource. The key is split into a
 * length-prefixed part and a trailing part, and both go with the tokenizer to
 * DiscoveryLicenseProvider.VerifyLicense. Once decryption succeeds, the tokenizer field is set, so
 * later calls skip the resource and only parse the key.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
 
namespace Licensing
{
    internal partial class DiscoveryLicenseProvider : global::System.ComponentModel.LicenseProvider
    {
        internal partial class LicenseSettings
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool ValidateLicenseKey(byte[] licenseKey)
            {
                try
                {
                    try
                    {
                        // Failures anywhere in this setup are swallowed by the empty catch, so
                        // verification still runs with whatever tokenizer state exists, possibly
                        // null or only partly filled.
                        if (attributeTokenizer == null)
                        {
                            // Reads the whole embedded resource from position 0; its name comes
                            // from ResourceCrypto.GetString.
                            var binaryReader = new global::System.IO.BinaryReader(typeof(global::MessageCatalog.ResourceCrypto).Assembly.GetManifestResourceStream(global::MessageCatalog.ResourceCrypto.GetString(8220))) { BaseStream = { Position = 0 } };
                            var encrypted = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
                            var key = new byte[32];
                            var iv = new byte[16];
                            var algorithm = global::MessageCatalog.ResourceCrypto.CreateAlgorithm();
                            algorithm.Mode = global::System.Security.Cryptography.CipherMode.CBC;
                            var decryptor = algorithm.CreateDecryptor(key, iv);
                            var memoryStream2 = new global::System.IO.MemoryStream();
                            var cryptoStream = new global::System.Security.Cryptography.CryptoStream(memoryStream2, decryptor, global::System.Security.Cryptography.CryptoStreamMode.Write);
                            cryptoStream.Write(encrypted, 0, encrypted.Length);
                            // FlushFinalBlock must run before ToArray so that the last CBC block,
                            // with its padding handled, reaches memoryStream2.
                            cryptoStream.FlushFinalBlock();
                            var array = memoryStream2.ToArray();
                            memoryStream2.Close();
                            cryptoStream.Close();
                            binaryReader.Close();
                            attributeTokenizer = new LicenseTokenizer(1024);
                            // num is the shared read offset, and each ReadSegment call advances it
                            // past the segment it returned, so these reads must stay in this
                            // order.
                            var num = 0;
                            attributeTokenizer.m_ClassTokenizer = new TokenReader(ReadSegment(ref num, array));
                            attributeTokenizer.m_ObserverTokenizer = new TokenReader(ReadSegment(ref num, array));
                            // The six later readers are built only when at least two bytes remain
                            // after the first two segments; otherwise those fields keep their
                            // defaults.
                            if (num < array.Length - 1)
                            {
                                attributeTokenizer.m_GetterTokenizer = new TokenReader(ReadSegment(ref num, array));
                                attributeTokenizer.m_CodeTokenizer = new TokenReader(ReadSegment(ref num, array));
                                attributeTokenizer.m_DecoratorTokenizer = new TokenReader(ReadSegment(ref num, array));
                                attributeTokenizer._EventTokenizer = new TokenReader(ReadSegment(ref num, array));
                                attributeTokenizer._CustomerTokenizer = new TokenReader(ReadSegment(ref num, array));
                                attributeTokenizer.procTokenizer = new TokenReader(ReadSegment(ref num, array));
                            }
                        }
                    }
                    catch
                    {
                    }
                    // A null key is rejected only after the tokenizer setup has been attempted.
                    if (licenseKey == null)
                    {
                        return false;
                    }
                    var memoryStream = new global::System.IO.MemoryStream(licenseKey);
                    var binaryReader2 = new global::System.IO.BinaryReader(memoryStream);
                    memoryStream.Position = 0L;
                    // Layout is a little-endian Int32 length N, then N bytes, then the rest. For a
                    // 20-byte key with N = 6, array2 gets 6 bytes and constructor gets 20 - 4 - 6
                    // = 10.
                    var array2 = binaryReader2.ReadBytes(binaryReader2.ReadInt32());
                    var constructor = binaryReader2.ReadBytes((int)(memoryStream.Length - 4L - array2.Length));
                    binaryReader2.Close();
                    // The trailing bytes are passed before the length-prefixed bytes.
                    return DiscoveryLicenseProvider.VerifyLicense(LicenseSettings.attributeTokenizer, constructor, array2);
                }
                catch
                {
                    // Any exception, such as a key shorter than four bytes or a negative length
                    // prefix, becomes false instead of propagating.
                    return false;
                }
            }
        }
    }
}
