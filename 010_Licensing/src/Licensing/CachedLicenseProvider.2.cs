/*
 * Derives machine-bound key strings from system identifiers read through WMI-style queries, and
 * reads or writes small text payloads and whole files. BuildLicenseKey and BuildAlternateKey build
 * six segments, each from an identifier or, when its flag is off, from bytes of the key built so
 * far. With useCache set and a cached string of at least 29 characters, they reformat that string
 * through FormatCachedKey instead. ComputeProductKey and ComputeLicenseKey hash a seed and format
 * 16 of its bytes into a grouped key. Identifier loaders query once behind a static flag and
 * return the stored value afterwards.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing
{
    internal partial class CachedLicenseProvider : LicenseProvider
    {
        // 方法声明
        internal static string BuildLicenseKey(bool includePrimary, bool includeSecondary, bool includeComposite, bool includeFallback, bool includeBase, bool includeExtra, bool useCache)
        {
            // On macOS the method returns before taking the lock or reading the cache, and
            // delegates to ComputeFingerprint with its last argument forced to true.
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX)) { return ComputeFingerprint(includePrimary, includeSecondary, includeComposite, includeFallback, includeBase, includeExtra, true); }
            // The lock serializes key building against other users of the same lock object, so the
            // static cache fields and the lazily loaded identifiers are read consistently.
            lock (factoryComparator)
            {
                // FormatCachedKey reads four characters starting at offset 25, so a cached string
                // shorter than 29 characters (25 + 4) would throw; the length check prevents that.
                if (useCache && m_MethodComparator != null && m_MethodComparator.Length >= 29) { return FormatCachedKey(m_MethodComparator, includePrimary, includeSecondary, includeComposite, includeFallback, includeBase, includeExtra); }
                string key = "";
                // When the base segment is excluded, the key starts from a fixed resource string
                // instead of two formatted bytes. Later excluded segments then draw their bytes
                // from that string.
                if (includeBase)
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(LoadBaseIdentifier()));
                    key = bytes[3].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                else { key = ResourceStrings.StringLookup.GetString(2082); }
                if (includePrimary)
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(LoadPrimaryIdentifier()));
                    key += bytes[3].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                else
                {
                    // The excluded primary segment hashes the key built so far, which here is just
                    // the base segment. It reads bytes 6 and 7, so TransformBytes must return at
                    // least 8 bytes for this input.
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += bytes[6].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                if (includeSecondary)
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(LoadSecondaryIdentifier()));
                    key += bytes[3].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                else
                {
                    // Index 15 is the highest byte read in this method, so this branch needs
                    // TransformBytes to return at least 16 bytes.
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += bytes[15].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                if (includeComposite)
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(LoadCompositeIdentifier()));
                    key += bytes[3].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                else
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += bytes[2].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[14].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                if (includeFallback)
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(LoadFallbackIdentifier()));
                    key += bytes[3].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                else
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += bytes[1].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[9].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                // The extra segment is the last one and, unlike the others, gets no trailing
                // separator. This matches the cached layout, which ends at offset 29.
                if (includeExtra)
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(LoadExtraIdentifier()));
                    key += bytes[3].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[11].ToString(ResourceStrings.StringLookup.GetString(2074));
                }
                else
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += bytes[6].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[8].ToString(ResourceStrings.StringLookup.GetString(2074));
                }
                return key;
            }
        }

        /// <summary>
        /// Rebuilds a key from a cached string laid out as six four-character groups that start at
        /// offsets 0, 5, 10, 15, 20 and 25, one character apart. An included segment copies its
        /// group verbatim. An excluded one uses the same byte indices as BuildLicenseKey on the
        /// partial key, so the output keeps the layout produced from live identifiers.
        /// </summary>
        internal static string FormatCachedKey(string cachedKey, bool includePrimary, bool includeSecondary, bool includeComposite, bool includeFallback, bool includeBase, bool includeExtra)
        {
            // The macOS check is repeated because this method is also reachable directly, not only
            // through the builders.
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX)) { return ComputeFingerprint(includePrimary, includeSecondary, includeComposite, includeFallback, includeBase, includeExtra, true); }
            string key = "";
            // Offsets 0, 5, 10, 15, 20 and 25 assume exactly one character between groups in the
            // cached string. The caller's length check of 29 guarantees that the last
            // Substring(25, 4) stays in range.
            if (includeBase) { key = cachedKey.Substring(0, 4) + ResourceStrings.StringLookup.GetString(104); }
            else { key = ResourceStrings.StringLookup.GetString(2082); }
            if (includePrimary)
            {
                key += cachedKey.Substring(5, 4) + ResourceStrings.StringLookup.GetString(104);
            }
            else
            {
                byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                key += bytes[6].ToString(ResourceStrings.StringLookup.GetString(2074));
                key += bytes[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }
            if (includeSecondary)
            {
                key += cachedKey.Substring(10, 4) + ResourceStrings.StringLookup.GetString(104);
            }
            else
            {
                byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                key += bytes[15].ToString(ResourceStrings.StringLookup.GetString(2074));
                key += bytes[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }
            if (includeComposite)
            {
                key += cachedKey.Substring(15, 4) + ResourceStrings.StringLookup.GetString(104);
            }
            else
            {
                byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                key += bytes[2].ToString(ResourceStrings.StringLookup.GetString(2074));
                key += bytes[14].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }
            if (includeFallback)
            {
                key += cachedKey.Substring(20, 4) + ResourceStrings.StringLookup.GetString(104);
            }
            else
            {
                byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                key += bytes[1].ToString(ResourceStrings.StringLookup.GetString(2074));
                key += bytes[9].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }
            if (includeExtra)
            {
                key += cachedKey.Substring(25, 4);
            }
            else
            {
                byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                key += bytes[6].ToString(ResourceStrings.StringLookup.GetString(2074));
                key += bytes[8].ToString(ResourceStrings.StringLookup.GetString(2074));
            }
            return key;
        }

        /// <summary>
        /// Follows the same segment order and byte choices as BuildLicenseKey. It differs in using
        /// the m_ParserComparator cache and in taking the secondary and fallback segments from
        /// GetSecondaryIdentifier and GetFallbackIdentifier. With identical flags and identifiers,
        /// the two methods therefore differ only in those two segments.
        /// </summary>
        internal static string BuildAlternateKey(bool includePrimary, bool includeSecondary, bool includeComposite, bool includeFallback, bool includeBase, bool includeExtra, bool useCache)
        {
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX)) { return ComputeFingerprint(includePrimary, includeSecondary, includeComposite, includeFallback, includeBase, includeExtra, true); }
            lock (factoryComparator)
            {
                // Shares the 29-character minimum with BuildLicenseKey because FormatCachedKey
                // reads up to offset 29.
                if (useCache && m_ParserComparator != null && m_ParserComparator.Length >= 29) { return FormatCachedKey(m_ParserComparator, includePrimary, includeSecondary, includeComposite, includeFallback, includeBase, includeExtra); }
                string key = "";
                if (includeBase)
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(LoadBaseIdentifier()));
                    key = bytes[3].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                else { key = ResourceStrings.StringLookup.GetString(2082); }
                if (includePrimary)
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(LoadPrimaryIdentifier()));
                    key += bytes[3].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                else
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += bytes[6].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                if (includeSecondary)
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(GetSecondaryIdentifier()));
                    key += bytes[3].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                else
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += bytes[15].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                if (includeComposite)
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(LoadCompositeIdentifier()));
                    key += bytes[3].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                else
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += bytes[2].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[14].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                if (includeFallback)
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(GetFallbackIdentifier()));
                    key += bytes[3].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                else
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += bytes[1].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[9].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
                }
                if (includeExtra)
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(LoadExtraIdentifier()));
                    key += bytes[3].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[11].ToString(ResourceStrings.StringLookup.GetString(2074));
                }
                else
                {
                    byte[] bytes = ResourceStrings.StringLookup.TransformBytes(System.Text.Encoding.Unicode.GetBytes(key));
                    key += bytes[6].ToString(ResourceStrings.StringLookup.GetString(2074));
                    key += bytes[8].ToString(ResourceStrings.StringLookup.GetString(2074));
                }
                return key;
            }
        }

        /// <summary>
        /// Produces a product key that does not depend on machine identifiers. It takes a fixed
        /// resource string, optionally prefixed, hashes it with HashString, and hex-style formats
        /// the first 16 bytes of its UTF-16 form. The result is then wrapped in fixed start and end
        /// strings and split into groups.
        /// </summary>
        internal static void ComputeProductKey(string prefix, out string productKey)
        {
            string key = ResourceStrings.StringLookup.GetString(2276);
            // An empty prefix leaves the seed unchanged. A null prefix would throw on the Length
            // access.
            if (prefix.Length > 0) key = prefix + key;
            key = HashString(key);
            // UTF-16 encoding yields two bytes per character, so HashString must return at least 8
            // characters for the 16-byte loop to stay in range.
            byte[] keyBytes = System.Text.Encoding.Unicode.GetBytes(key);
            key = "";
            for (int i = 0; i < 16; i++) key += keyBytes[i].ToString(ResourceStrings.StringLookup.GetString(2074));
            key = ResourceStrings.StringLookup.GetString(2360) + key + ResourceStrings.StringLookup.GetString(2366);
            // Each insert shifts the text after it, so the offsets already account for earlier
            // separators. With a one-character separator, the inserts at 9, 14, 19 and 24 leave
            // four characters between neighbouring separators. For example, characters 10 to 13
            // sit between the separators at 9 and 14.
            key = key.Insert(9, ResourceStrings.StringLookup.GetString(104));
            key = key.Insert(14, ResourceStrings.StringLookup.GetString(104));
            key = key.Insert(19, ResourceStrings.StringLookup.GetString(104));
            key = key.Insert(24, ResourceStrings.StringLookup.GetString(104));
            productKey = key;
        }

        /// <summary>
        /// Public entry point that always scrambles the hashed bytes before formatting.
        /// </summary>
        internal static void GetLicenseKey(string prefix, out string licenseKey) { ComputeLicenseKey(prefix, true, out licenseKey); }
        /// <summary>
        /// Seeds the key with a cached machine string when one of at least 29 characters exists.
        /// Otherwise it tries the composite, fallback and primary identifiers in turn, moving on
        /// only when the previous one throws, and finally falls back to an empty seed. A fixed
        /// resource suffix and an optional prefix are added before hashing. Formatting then follows
        /// ComputeProductKey.
        /// </summary>
        private static void ComputeLicenseKey(string prefix, bool scramble, out string licenseKey)
        {
            string key = "";
            if (_DatabaseComparator != null && _DatabaseComparator.Length >= 29) { key = _DatabaseComparator; }
            else
            {
                try { key = LoadCompositeIdentifier(); }
                catch
                {
                    try { key = LoadFallbackIdentifier(); }
                    catch
                    {
                        try { key = LoadPrimaryIdentifier(); }
                        catch { key = ""; }
                    }
                }
            }
            key += ResourceStrings.StringLookup.GetString(2372);
            if (prefix.Length > 0) key = prefix + key;
            key = HashString(key);
            byte[] buf = System.Text.Encoding.Unicode.GetBytes(key);
            // Scrambling keeps the buffer length, so the 16-byte loop below still needs at least 8
            // characters from HashString.
            if (scramble) buf = ScrambleBytes(buf);
            key = "";
            for (int i = 0; i < 16; i++) key += buf[i].ToString(ResourceStrings.StringLookup.GetString(2074));
            key = ResourceStrings.StringLookup.GetString(2360) + key + ResourceStrings.StringLookup.GetString(2366);
            key = key.Insert(9, ResourceStrings.StringLookup.GetString(104));
            key = key.Insert(14, ResourceStrings.StringLookup.GetString(104));
            key = key.Insert(19, ResourceStrings.StringLookup.GetString(104));
            key = key.Insert(24, ResourceStrings.StringLookup.GetString(104));
            licenseKey = key;
        }
        /// <summary>
        /// Returns a buffer of the same length whose bytes are mixed with a stream derived from the
        /// whole input. The first loop folds every input byte into one 64-bit state. The second
        /// loop advances that state with shift-and-xor steps per position, so one changed input
        /// byte alters every output byte.
        /// </summary>
        private static byte[] ScrambleBytes(byte[] buf)
        {
            // Unsigned multiplication wraps modulo 2^64 in the default unchecked context, which
            // the mixing relies on. Checked arithmetic would throw here.
            ulong h = 14695981039346656037;
            for (int i = 0; i < buf.Length; i++)
            {
                h ^= buf[i];
                h *= 1099511628211;
            }
            byte[] outBuf = new byte[buf.Length];
            for (int i = 0; i < buf.Length; i++)
            {
                h ^= h >> 12;
                h ^= h << 25;
                h ^= h >> 27;
                ulong v = h * 0x2545F4914F6CDD1D;
                // Each output byte XORs the input byte with the low byte of the multiplied state
                // and with the low byte of i * 131. For i = 2 that product is 262, whose low byte
                // is 6. An empty input returns an empty array.
                outBuf[i] = (byte)(buf[i] ^ (byte)v ^ (byte)(i * 131));
            }
            return outBuf;
        }

        /// <summary>
        /// Any exception from the write is swallowed, and 0 is returned instead of a byte count.
        /// </summary>
        internal static UInt32 SafeWriteFile(String basePath, String streamName, String content) { try { return WriteViaKernel(content, basePath, streamName); } catch { return 0; } }
        /// <summary>
        /// Any exception, including the one ReadViaKernel throws when the open fails, becomes an
        /// empty string.
        /// </summary>
        internal static String SafeReadFile(String basePath, String streamName) { try { return ReadViaKernel(basePath, streamName); } catch { return ""; } }
        /// <summary>
        /// The key size is fixed when the verifier is constructed. The XML key is loaded
        /// afterwards, so the verifier is returned ready for VerifySignature.
        /// </summary>
        internal static CachedLicenseProvider.RsaVerifier CreateRsaFromXml(String xml, Int32 keySize) { CachedLicenseProvider.RsaVerifier verifier = new CachedLicenseProvider.RsaVerifier(keySize); verifier.FromXmlString(xml); return verifier; }
        internal static Boolean VerifySignature(CachedLicenseProvider.RsaVerifier verifier, Byte[] data, Byte[] signature) { return verifier.Verify(data, signature); }
        /// <summary>
        /// Reads an entire file into memory, opening it read-only and allowing other readers. The
        /// loop is needed because Stream.Read may return fewer bytes than requested, so it keeps
        /// advancing the offset until the whole length is filled.
        /// </summary>
        internal static Byte[] ReadFileBytes(String path)
        {
            Byte[] buf;
            using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                int begin = 0, toRead = (int)fs.Length;
                buf = new Byte[toRead];
                while (toRead > 0)
                {
                    int read = fs.Read(buf, begin, toRead);
                    begin += read;
                    toRead -= read;
                }
            }
            return buf;
        }

        /// <summary>
        /// FileMode.Create replaces an existing file and truncates its old contents before writing
        /// the full array.
        /// </summary>
        public static void WriteFileBytes(String path, Byte[] data) { using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read)) { stream.Write(data, 0, data.Length); } }
        /// <summary>
        /// Opens a path built from the base path, a fixed resource separator and a stream name,
        /// then reads the whole reported size in one call. The content is decoded as ASCII, so
        /// bytes above 127 come back as '?'. A handle equal to UInt32.MaxValue is treated as a
        /// failed open and reported by throwing with the base path.
        /// </summary>
        private static String ReadViaKernel(String basePath, String streamName)
        {
            UInt32 handle = CreateFile(basePath + ResourceStrings.StringLookup.GetString(2456) + streamName, _TaskComparator, 1, IntPtr.Zero, 3, 0, IntPtr.Zero);
            if (handle != UInt32.MaxValue)
            {
                UInt32 size = GetFileSize(handle, IntPtr.Zero);
                Byte[] buffer = new Byte[size];
                UInt32 bytesRead = 0;
                ReadFile(handle, buffer, size, ref bytesRead, IntPtr.Zero);
                CloseHandle(handle);
                return Encoding.ASCII.GetString(buffer, 0, buffer.Length);
            }
            throw new Exception(basePath);
        }
        /// <summary>
        /// Encodes the content as ASCII, so characters outside that range are written as '?'. It
        /// opens the same composed path as ReadViaKernel with different access and creation
        /// arguments, and returns the byte count from the write, or 0 when the write reports
        /// failure.
        /// </summary>
        private static UInt32 WriteViaKernel(string content, string basePath, string streamName)
        {
            uint written = 0;
            byte[] buffer = Encoding.ASCII.GetBytes(content);
            uint handle = CreateFile(basePath + ResourceStrings.StringLookup.GetString(2456) + streamName, _TokenizerComparator, 2, IntPtr.Zero, 2, 0, IntPtr.Zero);
            bool success = WriteFile(handle, buffer, (uint)buffer.Length, ref written, IntPtr.Zero);
            CloseHandle(handle);
            if (!success)
                return 0;
            return written;
        }

        /// <summary>
        /// Runs the query once. m_UtilsComparator is set even when the query throws, so a failure
        /// is not retried and later calls return whatever was stored. The same result set is walked
        /// twice: once for the first non-empty value of one property, once for another property
        /// that is filled only while it still equals String.Empty.
        /// </summary>
        private static string LoadPrimaryIdentifier()
        {
            if (!m_UtilsComparator)
            {
                try
                {
                    string userId = String.Empty;
                    var results = new CachedLicenseProvider.WmiLocator(ResourceStrings.StringLookup.GetString(2462), ResourceStrings.StringLookup.GetString(2496)).Connect();
                    foreach (CachedLicenseProvider.WmiResult result in results) {
                        // Reading each property is wrapped separately, so one row that throws is
                        // skipped rather than aborting the scan. The loop stops at the first
                        // non-empty value.
                        if (userId == String.Empty) { try { if (result[ResourceStrings.StringLookup.GetString(2496)] != null) { userId = result[ResourceStrings.StringLookup.GetString(2496)].ToString(); if (userId.Length == 0) { userId = String.Empty; } else { break; } } } catch { } }
                    }
                    m_RepositoryComparator = userId;
                    foreach (CachedLicenseProvider.WmiResult result in results) {
                        if (m_DefinitionComparator == String.Empty) { try { if (result[ResourceStrings.StringLookup.GetString(2522)] != null) { m_DefinitionComparator = result[ResourceStrings.StringLookup.GetString(2522)].ToString(); if (m_DefinitionComparator.Length == 0) { m_DefinitionComparator = String.Empty; } else { break; } } } catch { } }
                    }
                }
                catch { }
                m_UtilsComparator = true;
            }
            if (m_RepositoryComparator == String.Empty) { m_RepositoryComparator = ""; }
            return m_RepositoryComparator;
        }

        /// <summary>
        /// Forces the lazy load first, then prefers the second property from the query and falls
        /// back to the primary value when the second is null or empty.
        /// </summary>
        private static string GetIdentifier() { LoadPrimaryIdentifier(); if (String.IsNullOrEmpty(m_DefinitionComparator)) { return m_RepositoryComparator; } return m_DefinitionComparator; }
        /// <summary>
        /// Sets the flag before querying, so a failed query or a nested call is not repeated. It
        /// stores two concatenations of the same three properties, one read with ReadProperty and
        /// one with ReadAlternateProperty, and returns the first.
        /// </summary>
        private static string LoadCompositeIdentifier() {
            if (!_ItemComparator)
            {
                _ItemComparator = true;
                try
                {
                    var results = QueryWmi(ResourceStrings.StringLookup.GetString(2558));
                    _InstanceComparator = ReadProperty(results, ResourceStrings.StringLookup.GetString(2592)) + ReadProperty(results, ResourceStrings.StringLookup.GetString(2610)) + ReadProperty(results, ResourceStrings.StringLookup.GetString(2638));
                    m_PrototypeComparator = ReadAlternateProperty(results, ResourceStrings.StringLookup.GetString(2592)) + ReadAlternateProperty(results, ResourceStrings.StringLookup.GetString(2610)) + ReadAlternateProperty(results, ResourceStrings.StringLookup.GetString(2638));
                }
                catch { }
                if (_InstanceComparator == String.Empty) { _InstanceComparator = ""; }
            }
            return _InstanceComparator;
        }
        /// <summary>
        /// Loads lazily like GetIdentifier, then prefers the alternate concatenation and falls back
        /// to the primary one when the alternate is null or empty.
        /// </summary>
        private static string GetAlternateIdentifier() { LoadCompositeIdentifier(); if (String.IsNullOrEmpty(m_PrototypeComparator)) { return _InstanceComparator; } return m_PrototypeComparator; }
    }

}
