using System;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace LicenseKeys
{
    internal partial class HardwareIdentifier : LicenseProvider
    {

        internal static string GetHardwareId(bool a, bool b, bool e, bool l, bool s, bool u, bool x)
        {
            // On macOS the code comes from ComputeKey and returns before the lock is taken.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                return ComputeKey(a, b, e, l, s, u, true);

            lock (issuerWrapper)
            {
                // The registry key is applied only when it is present and at least 29 characters
                // long. This happens under the same lock as the segment building, so the code is
                // read and built as one step.
                if (x && m_RegistryWrapper != null && m_RegistryWrapper.Length >= 29)
                    ApplyRegistryKey(m_RegistryWrapper, a, b, e, l, s, u);

                String mi = "";

                // Each segment is two hash bytes formatted with the same format string. Every
                // segment except the last ends with the separator.
                if (s)
                {
                    byte[] mii = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ReadSystemInfoCode()));
                    mi = mii[3].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                    mi += mii[11].ToString(StringHelpers.LicenseHelpers.GetString(1786)) + StringHelpers.LicenseHelpers.GetString(104);
                }
                else
                    mi = StringHelpers.LicenseHelpers.GetString(1824);

                if (a)
                {
                    byte[] mii = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ReadFirstRecordProperty()));
                    mi += mii[3].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                    mi += mii[11].ToString(StringHelpers.LicenseHelpers.GetString(1786)) + StringHelpers.LicenseHelpers.GetString(104);
                }
                else
                {
                    // When a source is switched off, the code built so far is hashed instead.
                    // Every later segment therefore depends on all earlier ones, so reordering or
                    // inserting a step changes every code already issued.
                    byte[] mii = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(mi));
                    mi += mii[6].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                    mi += mii[7].ToString(StringHelpers.LicenseHelpers.GetString(1786)) + StringHelpers.LicenseHelpers.GetString(104);
                }

                // MAC адрес
                if (b)
                {
                    byte[] mii = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(GetPrimaryMacId()));
                    mi += mii[3].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                    mi += mii[11].ToString(StringHelpers.LicenseHelpers.GetString(1786)) + StringHelpers.LicenseHelpers.GetString(104);
                }
                else
                {
                    byte[] mii = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(mi));
                    mi += mii[15].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                    mi += mii[7].ToString(StringHelpers.LicenseHelpers.GetString(1786)) + StringHelpers.LicenseHelpers.GetString(104);
                }

                if (e)
                {
                    byte[] mii = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ReadCombinedProperties()));
                    mi += mii[3].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                    mi += mii[11].ToString(StringHelpers.LicenseHelpers.GetString(1786)) + StringHelpers.LicenseHelpers.GetString(104);
                }
                else
                {
                    byte[] mii = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(mi));
                    mi += mii[2].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                    mi += mii[14].ToString(StringHelpers.LicenseHelpers.GetString(1786)) + StringHelpers.LicenseHelpers.GetString(104);
                }

                if (l)
                {
                    byte[] mii = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ReadDiskInfo()));
                    mi += mii[3].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                    mi += mii[11].ToString(StringHelpers.LicenseHelpers.GetString(1786)) + StringHelpers.LicenseHelpers.GetString(104);
                }
                else
                {
                    byte[] mii = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(mi));
                    mi += mii[1].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                    mi += mii[9].ToString(StringHelpers.LicenseHelpers.GetString(1786)) + StringHelpers.LicenseHelpers.GetString(104);
                }

                if (u)
                {
                    byte[] mii = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ReadPrimaryValue()));
                    mi += mii[3].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                    // The last segment has no trailing separator, so the code does not end with
                    // one.
                    mi += mii[11].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                }
                else
                {
                    byte[] mii = StringHelpers.LicenseHelpers.ComputeHash(System.Text.Encoding.Unicode.GetBytes(mi));
                    mi += mii[6].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                    mi += mii[8].ToString(StringHelpers.LicenseHelpers.GetString(1786));
                }

                return mi;
            }
        }


        internal static string EncryptString(string a)
        {
            byte[] key = new byte[32]; // KEY_PLACEHOLDER
            byte[] iv = new byte[16]; // IV_PLACEHOLDER

            using (SymmetricAlgorithm algorithm = StringHelpers.LicenseHelpers.CreateCipher())
            {
                algorithm.Mode = CipherMode.CBC;
                using (ICryptoTransform transform = algorithm.CreateEncryptor(key, iv))
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream1 = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
                        {
                            byte[] bytes = Encoding.Unicode.GetBytes(a);
                            cryptoStream1.Write(bytes, 0, bytes.Length);
                            // FlushFinalBlock writes the final padded block. The stream must be
                            // flushed before ToArray, or the last block would be missing.
                            cryptoStream1.FlushFinalBlock();
                            byte[] array = memoryStream.ToArray();
                            memoryStream.Close();
                            cryptoStream1.Close();
                            return System.Convert.ToBase64String(array);
                        }
                    }
                }
            }
        }

        internal static string GetRegistryKey(bool a)
        {
            // With the flag set, the worker key is rebuilt first, so m_WorkerWrapper matches the
            // current state before this key is cached.
            if (a == true)
                BuildWorkerKey();


            String mi = StringHelpers.LicenseHelpers.GetString(1854);

            // The prefix is added only when the flag is set, so the same machine gives two
            // different keys depending on a.
            if (a && m_ExpressionWrapper.Length > 0)
                mi = m_ExpressionWrapper + mi;
            mi = EncryptString(mi);

            byte[] tmps = System.Text.Encoding.Unicode.GetBytes(mi);
            mi = "";
            // These are the first 16 bytes of the UTF-16 form of the Base64 text. Base64
            // characters are ASCII, so every second byte is zero, and only the first 8 characters
            // really vary.
            for (int q = 0; q < 16; q++)
                mi += tmps[q].ToString(StringHelpers.LicenseHelpers.GetString(1786));

            // Форматируем вывод
            mi = StringHelpers.LicenseHelpers.GetString(1938) + mi + StringHelpers.LicenseHelpers.GetString(1944);
            // Each insert shifts the text after it by the separator length. The positions 9, 14,
            // 19 and 24 already allow for the separators added before them.
            mi = mi.Insert(9, StringHelpers.LicenseHelpers.GetString(104));
            mi = mi.Insert(14, StringHelpers.LicenseHelpers.GetString(104));
            mi = mi.Insert(19, StringHelpers.LicenseHelpers.GetString(104));
            mi = mi.Insert(24, StringHelpers.LicenseHelpers.GetString(104));
            // Only the flagged variant is cached in m_UtilsWrapper.
            if (a)
                m_UtilsWrapper = mi;

            return mi;
        }

        internal static string BuildWorkerKey()
        {

            m_WorkerWrapper = "";
            // A stored value of at least 29 characters takes priority over reading hardware.
            if (baseWrapper != null && baseWrapper.Length >= 29)
                m_WorkerWrapper = baseWrapper;
            else
            {
                // The sources are tried in a fixed order, and any exception falls through to the
                // next one. If all of them fail, the key is built from the suffix and prefix
                // alone.
                try
                {
                    m_WorkerWrapper = ReadCombinedProperties();
                }
                catch
                {

                    try
                    {
                        m_WorkerWrapper = FindMatchingSerial();
                    }
                    catch
                    {
                        try
                        {
                            m_WorkerWrapper = ReadFirstRecordProperty();
                        }
                        catch
                        {
                            m_WorkerWrapper = "";
                        }
                    }
                }
            }
            m_WorkerWrapper += StringHelpers.LicenseHelpers.GetString(1950);

            if (m_ExpressionWrapper.Length > 0)
                m_WorkerWrapper = m_ExpressionWrapper + m_WorkerWrapper;
            // This follows the same encrypt, take 16 bytes and format steps as GetRegistryKey, so
            // both produce codes of the same shape.
            m_WorkerWrapper = EncryptString(m_WorkerWrapper);
            byte[] tmps = System.Text.Encoding.Unicode.GetBytes(m_WorkerWrapper);
            m_WorkerWrapper = "";
            for (int i = 0; i < 16; i++)
                m_WorkerWrapper += tmps[i].ToString(StringHelpers.LicenseHelpers.GetString(1786));


            m_WorkerWrapper = StringHelpers.LicenseHelpers.GetString(1938) + m_WorkerWrapper + StringHelpers.LicenseHelpers.GetString(1944);
            m_WorkerWrapper = m_WorkerWrapper.Insert(9, StringHelpers.LicenseHelpers.GetString(104));
            m_WorkerWrapper = m_WorkerWrapper.Insert(14, StringHelpers.LicenseHelpers.GetString(104));
            m_WorkerWrapper = m_WorkerWrapper.Insert(19, StringHelpers.LicenseHelpers.GetString(104));
            m_WorkerWrapper = m_WorkerWrapper.Insert(24, StringHelpers.LicenseHelpers.GetString(104));

            return m_WorkerWrapper;
        }

        internal static uint TrySubmitFactoryData(string a, string b, string e)
        {
            try
            {
                // The third argument goes first here, so callers and SubmitFactoryData see
                // different parameter orders.
                return SubmitFactoryData(e, a, b);
            }
            catch
            {
                // Any failure is reported as 0, which cannot be told apart from a real zero
                // result.
                return 0;
            }
        }

        internal static string TryReadSharedText(String a, string b)
        {
            try
            {
                return ReadSharedText(a, b);
            }
            catch
            {
                // Any failure gives an empty string instead of an exception.
                return System.String.Empty;
            }
        }

        internal static RsaVerifier CreateRsaVerifier(String xString, Int32 keySize)
        {
            RsaVerifier rsaProvider = new RsaVerifier(keySize);
            // The key comes from its XML form, and keySize is fixed in the constructor before the
            // key is loaded.
            rsaProvider.FromXmlString(xString);
            return rsaProvider;
        }

        internal static bool VerifySignature(RsaVerifier rsa, byte[] data, byte[] signature)
        {
            return rsa.Verify(data, signature);
        }

        internal static byte[] ReadFileBytes(string fullPath)
        {
            // A single Read may return fewer bytes than asked for, so the loop keeps reading until
            // the whole length has been filled.
            byte[] obj; using (FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read)) { int fileIndex = 0; int length = (int)fs.Length; obj = new byte[length]; while (length > 0) { int lengthInBytes = fs.Read(obj, fileIndex, length); fileIndex += lengthInBytes; length -= lengthInBytes; } }
            return obj;
        }
    }
}
