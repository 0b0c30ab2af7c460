/*
 * Derives license key strings from machine hardware data and provides helpers that read and write
 * license text on a device path, load files and check signatures. Each hardware getter runs its
 * WMI query only while its static flag is unset, then sets the flag and keeps the results in
 * static fields, so later calls reuse them. Most getters keep two values, one from GetWmiValue and
 * one from GetWmiValueFallback, and a paired accessor returns the fallback value when it is
 * non-empty. BuildKey joins a machine string with table text, passes it through EncryptToBase64,
 * optionally scrambles the UTF-16 bytes, formats the first 16 bytes and adds a prefix, a suffix
 * and four separators. Device and WMI failures are mostly caught and turned into empty strings or
 * zero.
 */
using System;
using System.Text;
using System.IO;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;


namespace HardwareLicensing
{
    
    internal partial class EmbeddedLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Builds a key from fixed table text instead of hardware data and never scrambles, so the
        /// same prefix always gives the same key on any machine. The prefix must not be null,
        /// because its Length is read.
        /// </summary>
        internal static void BuildKeyFromText(string prefix, out string key)
        {
            string text = LookupStrings.StringTable.LookupString(4498);
            if (prefix.Length > 0)
            {
                text = prefix + text;
            }
            // The encrypted text must be at least 8 characters long: UTF-16 gives two bytes per
            // character, and the loop below reads bytes 0 to 15.
            text = EncryptToBase64(text);
            
            byte[] bytes = System.Text.UnicodeEncoding.Unicode.GetBytes(text);
            text = "";
            // Only the first 16 bytes go into the key, whatever the length of the encrypted text.
            for (int i = 0; i < 16; i++)
            {
                text += bytes[i].ToString(LookupStrings.StringTable.LookupString(4296));
            }
            text = LookupStrings.StringTable.LookupString(4582) + text + LookupStrings.StringTable.LookupString(4588);
            // Each Insert position counts the separators already inserted. With a one-character
            // separator, this leaves four characters between each separator and the next one. The
            // string must be at least 24 characters long before the last Insert, or Insert throws
            // ArgumentOutOfRangeException.
            text = text.Insert(9, LookupStrings.StringTable.LookupString(2300));
            text = text.Insert(14, LookupStrings.StringTable.LookupString(2300));
            text = text.Insert(19, LookupStrings.StringTable.LookupString(2300));
            text = text.Insert(24, LookupStrings.StringTable.LookupString(2300));
            key = text;
        }
        /// <summary>
        /// Machine-bound variant: it uses the hardware string and turns scrambling on.
        /// </summary>
        internal static void BuildKeyFromMachine(string prefix, out string key)
        {
            BuildKey(prefix, true, out key);
        }
        /// <summary>
        /// Shared key builder. The machine string comes either from m_ParserTokenizer or from the
        /// WMI getters. It is then extended with table text and the optional prefix, encrypted, and
        /// turned into the same formatted layout that BuildKeyFromText uses.
        /// </summary>
        static void BuildKey(string prefix, bool scramble, out string key)
        {
            string text = "";
            // A stored value of 29 or more characters overrides hardware detection. A shorter or
            // null value falls through to the WMI lookups.
            if (m_ParserTokenizer != null && m_ParserTokenizer.Length >= 29)
            {
                text = m_ParserTokenizer;
            }
            else
            {
                // Each fallback runs only when the call before it throws, not when it returns an
                // empty string. GetBoardInfoFromWmi catches its own WMI errors, so it usually
                // returns without throwing, even when the result is empty.
                try
                {
                    text = GetBoardInfoFromWmi();
                }
                catch
                {
                    try
                    {
                        text = GetProductNameFromWmi();
                    }
                    catch
                    {
                        try
                        {
                            text = GetBiosSerialFromWmi();
                        }
                        catch
                        {
                            text = "";
                        }
                    }
                }
            }
            // The table suffix is appended even when every lookup failed and text is empty, so the
            // encrypted input is never just the prefix.
            text = text + LookupStrings.StringTable.LookupString(4594);
            if (prefix.Length > 0)
            {
                text = prefix + text;
            }
            text = EncryptToBase64(text);
            
            byte[] bytes = System.Text.UnicodeEncoding.Unicode.GetBytes(text);
            // ScrambleBytes seeds from every byte, so with scrambling on, the 16 key bytes depend
            // on the whole encrypted string, not only on its first 16 bytes.
            if (scramble) bytes = ScrambleBytes(bytes);
            text = "";
            for (int i = 0; i < 16; i++)
            {
                text += bytes[i].ToString(LookupStrings.StringTable.LookupString(4296));
            }
            text = LookupStrings.StringTable.LookupString(4582) + text + LookupStrings.StringTable.LookupString(4588);
            text = text.Insert(9, LookupStrings.StringTable.LookupString(2300));
            text = text.Insert(14, LookupStrings.StringTable.LookupString(2300));
            text = text.Insert(19, LookupStrings.StringTable.LookupString(2300));
            text = text.Insert(24, LookupStrings.StringTable.LookupString(2300));
            key = text;
        }
        /// <summary>
        /// Returns a new array of the same length. Each byte is XORed with a value drawn from a
        /// 64-bit state seeded by the whole input. The result is deterministic, so equal inputs
        /// always give equal outputs, and an empty input gives an empty array.
        /// </summary>
        static byte[] ScrambleBytes(byte[] data)
        {
            
            // The multiplications must wrap around in 64 bits. The unchecked block keeps them from
            // throwing OverflowException in a checked build.
            unchecked
            {
                ulong hash = 14695981039346656037UL;
                // Seeding pass: each byte is XORed into the state, and the state is then
                // multiplied by the constant. The final state depends on every byte and on their
                // order.
                for (int i = 0; i < data.Length; i++)
                {
                    hash ^= data[i];
                    hash *= 1099511628211UL;
                }
                byte[] result = new byte[data.Length];
                for (int i = 0; i < data.Length; i++)
                {
                    // Before each output byte, the state is advanced with three shift-XOR steps
                    // and then multiplied. Only the low byte of the product is used.
                    hash ^= hash >> 12;
                    hash ^= hash << 25;
                    hash ^= hash >> 27;
                    ulong mixed = hash * 2685821657736338717UL;
                    // The index term truncates to a byte. For example, at i = 2, 2 * 131 = 262,
                    // and (byte)262 = 6. This way, equal input bytes at different positions still
                    // differ after mixing.
                    result[i] = (byte)(data[i] ^ (byte)mixed ^ (byte)(i * 131));
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the number of bytes written, or 0. An exception and a failed WriteFile both give
        /// 0, so callers cannot tell the two apart.
        /// </summary>
        internal static UInt32 TryWriteBytesToDevice(string device, string fileName, string content)
        {
            try
            {
                return WriteBytesToDevice(content, device, fileName);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Returns the file text, or an empty string on any failure, including the exception that
        /// ReadTextFromDevice throws when the handle cannot be opened. An empty file also gives an
        /// empty string.
        /// </summary>
        internal static string TryReadTextFromDevice(string device, string fileName)
        {
            try
            {
                return ReadTextFromDevice(device, fileName);
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Creates the CallbackRegistry with the given keySize, then loads the key material from
        /// the XML string. A malformed XML string makes FromXmlString throw, and the exception
        /// reaches the caller.
        /// </summary>
        internal static EmbeddedLicenseProvider.CallbackRegistry CreateRsaProvider(string xml, int keySize)
        {
            EmbeddedLicenseProvider.CallbackRegistry provider = new EmbeddedLicenseProvider.CallbackRegistry(keySize);
            provider.FromXmlString(xml);
            return provider;
        }
        /// <summary>
        /// Delegates straight to VerifyData without catching anything, so a bad provider or bad
        /// input surfaces as an exception, not as false.
        /// </summary>
        internal static bool VerifyRsaSignature(EmbeddedLicenseProvider.CallbackRegistry provider, byte[] data, byte[] signature)
        {
            return provider.VerifyData(data, signature);
        }
        /// <summary>
        /// Opens the file with FileShare.Read, so other readers can open it at the same time but
        /// writers are refused while it is open. The length is cast to int, so the file size must
        /// fit in Int32.
        /// </summary>
        internal static byte[] ReadAllBytesShared(string path)
        {
            byte[] data;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int offset = 0;
                int remaining = (int)stream.Length;
                data = new byte[remaining];
                // Stream.Read may return fewer bytes than requested, so the loop keeps reading at
                // the advanced offset until the buffer is full.
                while (remaining > 0)
                {
                    int read = stream.Read(data, offset, remaining);
                    offset += read;
                    remaining -= read;
                }
            }
            return data;
        }
        /// <summary>
        /// FileMode.Create truncates an existing file or creates a new one, so the file ends up
        /// holding exactly the given bytes.
        /// </summary>
        public static void WriteAllBytesFile(string path, byte[] data)
        {
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                stream.Write(data, 0, data.Length);
            }
        }
        /// <summary>
        /// Opens the device path with a raw native CreateFile call and reads the whole file as
        /// ASCII text.
        /// </summary>
        static string ReadTextFromDevice(string device, string fileName)
        {
            // The path is device, then table string 4678, then fileName. WriteBytesToDevice builds
            // its path with the same joiner, so both helpers target the same file.
            UInt32 handle = CreateFile(device + LookupStrings.StringTable.LookupString(4678) + fileName, _RoleTokenizer, 1, IntPtr.Zero, 3, 0, IntPtr.Zero);
            // CreateFile reports failure as UInt32.MaxValue, which is the all-ones invalid-handle
            // value seen as 32 bits.
            if (handle != UInt32.MaxValue)
            {
                UInt32 size = GetFileSize(handle, IntPtr.Zero);
                Byte[] buffer = new Byte[(int)size];
                UInt32 read = 0;
                // The byte count returned by ReadFile is not used. The whole buffer, sized from
                // GetFileSize, is decoded, so any bytes not read stay zero and decode as NUL
                // characters.
                ReadFile(handle, buffer, size, ref read, IntPtr.Zero);
                CloseHandle(handle);
                return System.Text.UTF8Encoding.ASCII.GetString(buffer, 0, buffer.Length);
            }
            // The exception message is only the device string. TryReadTextFromDevice catches it
            // and turns it into an empty string.
            throw new Exception(device);
        }
        /// <summary>
        /// Encodes the content as ASCII, so any non-ASCII characters are replaced before writing.
        /// It returns the byte count that WriteFile reports, or 0 when WriteFile reports failure.
        /// </summary>
        static UInt32 WriteBytesToDevice(string content, string device, string fileName)
        {
            UInt32 written = 0;
            byte[] bytes = System.Text.UTF8Encoding.ASCII.GetBytes(content);
            UInt32 handle = CreateFile(device + LookupStrings.StringTable.LookupString(4678) + fileName, decoratorTokenizer, 2, IntPtr.Zero, 2, 0, IntPtr.Zero);
            bool ok = WriteFile(handle, bytes, (UInt32)bytes.Length, ref written, IntPtr.Zero);
            CloseHandle(handle);
            if (!ok)
            {
                return 0;
            }
            return written;
        }
        /// <summary>
        /// Runs its WMI query once. The first non-empty value of property 4718 goes into
        /// _RulesTokenizer, and the first non-empty value of property 4744 goes into
        /// m_ComposerTokenizer. It returns only the first of the two.
        /// </summary>
        static string GetBiosSerialFromWmi()
        {
            if (!m_ConsumerTokenizer)
            {
                try
                {
                    string serial = "";
                    EmbeddedLicenseProvider.WmiResultSet results = new WmiQuery(LookupStrings.StringTable.LookupString(4684), LookupStrings.StringTable.LookupString(4718)).Query();
                    foreach (EmbeddedLicenseProvider.IPropertySource item in results)
                    {
                        // Items whose value is null, empty or throws on access are skipped. The
                        // loop stops at the first non-empty value.
                        if (serial == "")
                        {
                            try
                            {
                                if (item[LookupStrings.StringTable.LookupString(4718)] != null)
                                {
                                    serial = item[LookupStrings.StringTable.LookupString(4718)].ToString();
                                    if (serial.Length == 0)
                                    {
                                        serial = "";
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch
                            { }
                        }
                    }
                    _RulesTokenizer = serial;
                    foreach (EmbeddedLicenseProvider.IPropertySource item in results)
                    {
                        // m_ComposerTokenizer is filled only while it compares equal to "". A
                        // value found on an earlier call is therefore never replaced.
                        if (m_ComposerTokenizer == "")
                        {
                            try
                            {
                                if (item[LookupStrings.StringTable.LookupString(4744)] != null)
                                {
                                    m_ComposerTokenizer = item[LookupStrings.StringTable.LookupString(4744)].ToString();
                                    if (m_ComposerTokenizer.Length == 0)
                                    {
                                        m_ComposerTokenizer = "";
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch
                            { }
                        }
                    }
                }
                catch
                { }
                // The flag is set even when the query threw, so a failing WMI call is not retried
                // on later calls.
                m_ConsumerTokenizer = true;
            }
            if (_RulesTokenizer == "")
            {
                _RulesTokenizer = "";
            }
            return _RulesTokenizer;
        }
        /// <summary>
        /// Runs the cached query if needed. It prefers the property 4744 value and falls back to
        /// the property 4718 value when the first is null or empty.
        /// </summary>
        static string GetBiosSerial()
        {
            EmbeddedLicenseProvider.GetBiosSerialFromWmi();
            if (string.IsNullOrEmpty(EmbeddedLicenseProvider.m_ComposerTokenizer))
            {
                return EmbeddedLicenseProvider._RulesTokenizer;
            }
            else
            {
                return EmbeddedLicenseProvider.m_ComposerTokenizer;
            }
        }
        /// <summary>
        /// Concatenates three properties from the first usable result items. _ConfigTokenizer gets
        /// the plain values and m_MockTokenizer gets the fallback-aware values.
        /// </summary>
        static string GetBoardInfoFromWmi()
        {
            if (!_InstanceTokenizer)
            {
                // The flag is set before the query, so an exception still marks the lookup as
                // done. In that case both cached strings keep their earlier values.
                _InstanceTokenizer = true;
                try
                {
                    EmbeddedLicenseProvider.WmiResultSet results = EmbeddedLicenseProvider.QueryWmi(LookupStrings.StringTable.LookupString(4780));
                    EmbeddedLicenseProvider._ConfigTokenizer = EmbeddedLicenseProvider.GetWmiValue(results, LookupStrings.StringTable.LookupString(4814)) + EmbeddedLicenseProvider.GetWmiValue(results, LookupStrings.StringTable.LookupString(4832)) + EmbeddedLicenseProvider.GetWmiValue(results, LookupStrings.StringTable.LookupString(4860));
                    EmbeddedLicenseProvider.m_MockTokenizer = EmbeddedLicenseProvider.GetWmiValueFallback(results, LookupStrings.StringTable.LookupString(4814)) + EmbeddedLicenseProvider.GetWmiValueFallback(results, LookupStrings.StringTable.LookupString(4832)) + EmbeddedLicenseProvider.GetWmiValueFallback(results, LookupStrings.StringTable.LookupString(4860));
                }
                catch
                { }
                if (EmbeddedLicenseProvider._ConfigTokenizer == "")
                {
                    EmbeddedLicenseProvider._ConfigTokenizer = "";
                }
            }
            return EmbeddedLicenseProvider._ConfigTokenizer;
        }
        /// <summary>
        /// Returns the fallback-aware board string when it is non-empty, otherwise the plain one.
        /// </summary>
        static string GetBoardInfo()
        {
            EmbeddedLicenseProvider.GetBoardInfoFromWmi();
            if (string.IsNullOrEmpty(EmbeddedLicenseProvider.m_MockTokenizer))
            {
                return EmbeddedLicenseProvider._ConfigTokenizer;
            }
            else
            {
                return EmbeddedLicenseProvider.m_MockTokenizer;
            }
        }
        /// <summary>
        /// Uses the GetMacAddress result when it is non-empty. Otherwise, it takes property 4992
        /// from the first WMI item whose property 4958, lower-cased, equals table string 4980,
        /// upper-cases it and strips table string 4678. The result is cached.
        /// </summary>
        static string GetVolumeIdFromWmi()
        {
            if (!m_TagTokenizer)
            {
                try
                {
                    string id = GetMacAddress();
                    if (id.Length == 0)
                    {
                        id = "";
                        EmbeddedLicenseProvider.WmiQuery query = new WmiQuery(LookupStrings.StringTable.LookupString(4888));
                        foreach (EmbeddedLicenseProvider.IPropertySource item in query.Query())
                        {
                            // The check runs at the start of each item, so the first matching item
                            // wins and later items are not read.
                            if (id != "")
                            {
                                break;
                            }
                            try
                            {
                                if (item[LookupStrings.StringTable.LookupString(4958)] != null)
                                {
                                    if (item[LookupStrings.StringTable.LookupString(4958)].ToString().ToLower() == LookupStrings.StringTable.LookupString(4980))
                                    {
                                        if (item[LookupStrings.StringTable.LookupString(4992)] != null)
                                        {
                                            if (item[LookupStrings.StringTable.LookupString(4992)].ToString().Length > 0)
                                            {
                                                id = item[LookupStrings.StringTable.LookupString(4992)].ToString().ToUpper();
                                                id = id.Replace(LookupStrings.StringTable.LookupString(4678), "");
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            { }
                        }
                    }
                    m_IteratorTokenizer = id;
                }
                catch
                { }
                // The flag is set even after an exception. In that case m_IteratorTokenizer keeps
                // its earlier value.
                m_TagTokenizer = true;
            }
            if (m_IteratorTokenizer == "")
            {
                m_IteratorTokenizer = "";
            }
            return m_IteratorTokenizer;
        }
        /// <summary>
        /// Looks the value up in the tag collection that GetMacAddress2 fills, so it only finds
        /// tags after GetMacAddress2 has run.
        /// </summary>
        internal static bool ContainsKnownMac(string value)
        {
            if (EmbeddedLicenseProvider._MessageTokenizer.Contains(value))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Chooses one adapter address and caches it in customerTokenizer. As a side effect, it
        /// records a short hash tag for every IPv4-capable Ethernet adapter. When no adapter
        /// qualifies, or anything throws, it falls back to GetVolumeIdFromWmi.
        /// </summary>
        static string GetMacAddress2()
        {
            if (!visitorTokenizer)
            {
                try
                {
                    System.Collections.Generic.List<string> adapterMacs = new System.Collections.Generic.List<string>();
                    EmbeddedLicenseProvider.WmiQuery query = new WmiQuery(LookupStrings.StringTable.LookupString(5016), LookupStrings.StringTable.LookupString(5060), LookupStrings.StringTable.LookupString(5108));
                    // Collects addresses from WMI items whose property 5224 contains table string
                    // 5250. Table string 4678 is removed so they can be compared with
                    // PhysicalAddress strings, which have no separators.
                    foreach (EmbeddedLicenseProvider.IPropertySource item in query.Query())
                    {
                        if (item[LookupStrings.StringTable.LookupString(5224)] != null)
                        {
                            if (item[LookupStrings.StringTable.LookupString(5224)].ToString().Contains(LookupStrings.StringTable.LookupString(5250)))
                            {
                                if (item[LookupStrings.StringTable.LookupString(5262)] != null)
                                {
                                    string mac = item[LookupStrings.StringTable.LookupString(5262)].ToString().Replace(LookupStrings.StringTable.LookupString(4678), "");
                                    adapterMacs.Add(mac);
                                }
                            }
                        }
                    }
                    string bestMac = "";
                    int bestIndex = Int32.MaxValue;
                    string formatted = "";
                    foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        // Only the three Ethernet interface types that support IPv4 are
                        // considered, so other interface types never produce a tag and are never
                        // chosen.
                        if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet || adapter.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx || adapter.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
                        {
                            if (adapter.Supports(NetworkInterfaceComponent.IPv4))
                            {
                                string physical = adapter.GetPhysicalAddress().ToString();
                                try
                                {
                                    if (physical != null && physical.Length > 0)
                                    {
                                        formatted = "";
                                        if (physical.Length > 0)
                                        {
                                            // Splits the address into two-character groups joined
                                            // by string 2300. For example, "001A2B3C4D5E" has 12
                                            // characters and becomes 6 groups. An odd trailing
                                            // character is dropped because Length / 2 rounds down.
                                            for (int i = 0; i < physical.Length / 2; i++)
                                            {
                                                if (i > 0)
                                                {
                                                    formatted += LookupStrings.StringTable.LookupString(2300);
                                                }
                                                formatted += physical.Substring(i * 2, 2);
                                            }
                                            // The tag is bytes 3 and 11 of the ProtectBytes
                                            // result, each formatted with table format 4296. If
                                            // the result is shorter than 12 bytes, or Add throws,
                                            // the catch below skips the tag and the adapter is
                                            // still considered.
                                            byte[] hash = LookupStrings.StringTable.ProtectBytes(System.Text.UnicodeEncoding.Unicode.GetBytes(formatted));
                                            string tag = hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                                            tag += hash[11].ToString(LookupStrings.StringTable.LookupString(4296));
                                            EmbeddedLicenseProvider._MessageTokenizer.Add(tag, tag);
                                        }
                                    }
                                }
                                catch
                                { }
                                // Among adapters also found by the WMI query, the one with the
                                // lowest IPv4 interface index wins. bestIndex starts at
                                // Int32.MaxValue, so the first match always takes it. For example,
                                // indexes 7 and 3 give 3.
                                if (adapterMacs.Contains(physical))
                                {
                                    IPv4InterfaceProperties properties = adapter.GetIPProperties().GetIPv4Properties();
                                    if (properties != null && properties.Index < bestIndex)
                                    {
                                        bestIndex = properties.Index;
                                        bestMac = physical;
                                    }
                                }
                            }
                        }
                    }
                    formatted = "";
                    // The chosen address is regrouped with the same separator as the tags, so the
                    // cached value has the separated form, not the raw PhysicalAddress form.
                    if (bestMac.Length > 0)
                    {
                        for (int i = 0; i < bestMac.Length / 2; i++)
                        {
                            if (i > 0)
                            {
                                formatted += LookupStrings.StringTable.LookupString(2300);
                            }
                            formatted += bestMac.Substring(i * 2, 2);
                        }
                        EmbeddedLicenseProvider.customerTokenizer = formatted;
                    }
                    else
                    {
                        EmbeddedLicenseProvider.customerTokenizer = EmbeddedLicenseProvider.GetVolumeIdFromWmi();
                    }
                }
                catch
                {
                    EmbeddedLicenseProvider.customerTokenizer = EmbeddedLicenseProvider.GetVolumeIdFromWmi();
                }
                visitorTokenizer = true;
                if (customerTokenizer == "")
                {
                    customerTokenizer = "";
                }
            }
            return customerTokenizer;
        }
        /// <summary>
        /// Returns the value of the property on the first item where reading it and calling
        /// ToString does not throw. A null value throws inside ToString, so that item is skipped.
        /// An empty value still ends the scan. If enumeration itself fails, the result is an empty
        /// string.
        /// </summary>
        internal static string GetWmiValue(EmbeddedLicenseProvider.WmiResultSet results, string property)
        {
            string value = "";
            try
            {
                foreach (EmbeddedLicenseProvider.IPropertySource item in results)
                {
                    if (value == "")
                    {
                        try
                        {
                            value = item[property].ToString();
                            break;
                        }
                        catch
                        {
                            value = "";
                        }
                    }
                }
            }
            catch
            {
                value = "";
            }
            return value;
        }
        /// <summary>
        /// First looks for the property name with table suffix 5286 and takes the first non-null
        /// value. If that value is missing or empty, it repeats GetWmiValue's scan on the plain
        /// property name.
        /// </summary>
        internal static string GetWmiValueFallback(EmbeddedLicenseProvider.WmiResultSet results, string property)
        {
            string value = "";
            string alternateProperty = property + LookupStrings.StringTable.LookupString(5286);
            try
            {
                foreach (EmbeddedLicenseProvider.IPropertySource item in results)
                {
                    if (value == "")
                    {
                        try
                        {
                            if (item[alternateProperty] != null)
                            {
                                value = item[alternateProperty].ToString();
                                break;
                            }
                        }
                        catch
                        {
                            value = "";
                        }
                    }
                }
            }
            catch
            {
                value = "";
            }
            // An alternate value that is present but empty falls through to the plain property.
            // For example, an alternate "" with a plain "ABC" returns "ABC".
            if (string.IsNullOrEmpty(value) == false)
            {
                return value;
            }
            try
            {
                foreach (EmbeddedLicenseProvider.IPropertySource item in results)
                {
                    if (value == "")
                    {
                        try
                        {
                            value = item[property].ToString();
                            break;
                        }
                        catch
                        {
                            value = "";
                        }
                    }
                }
            }
            catch
            {
                value = "";
            }
            return value;
        }
        /// <summary>
        /// Builds a WmiQuery from the given query text and runs it without catching anything. The
        /// callers shown here all call it inside their own try blocks.
        /// </summary>
        internal static EmbeddedLicenseProvider.WmiResultSet QueryWmi(string queryText)
        {
            EmbeddedLicenseProvider.WmiQuery query = new WmiQuery(queryText);
            return query.Query();
        }
        /// <summary>
        /// Concatenates four properties, two of which share table names with the board query.
        /// _AccountTokenizer gets the plain values and _ClassTokenizer gets the fallback-aware
        /// values. It runs once, because the flag is the first thing set inside the try block.
        /// </summary>
        static string GetCpuInfoFromWmi()
        {
            if (!_FactoryTokenizer)
            {
                try
                {
                    _FactoryTokenizer = true;
                    EmbeddedLicenseProvider.WmiResultSet results = EmbeddedLicenseProvider.QueryWmi(LookupStrings.StringTable.LookupString(5300));
                    EmbeddedLicenseProvider._AccountTokenizer = EmbeddedLicenseProvider.GetWmiValue(results, LookupStrings.StringTable.LookupString(4832)) + EmbeddedLicenseProvider.GetWmiValue(results, LookupStrings.StringTable.LookupString(5324)) + EmbeddedLicenseProvider.GetWmiValue(results, LookupStrings.StringTable.LookupString(5362)) + EmbeddedLicenseProvider.GetWmiValue(results, LookupStrings.StringTable.LookupString(184));
                    EmbeddedLicenseProvider._ClassTokenizer = EmbeddedLicenseProvider.GetWmiValueFallback(results, LookupStrings.StringTable.LookupString(4832)) + EmbeddedLicenseProvider.GetWmiValueFallback(results, LookupStrings.StringTable.LookupString(5324)) + EmbeddedLicenseProvider.GetWmiValueFallback(results, LookupStrings.StringTable.LookupString(5362)) + EmbeddedLicenseProvider.GetWmiValueFallback(results, LookupStrings.StringTable.LookupString(184));
                }
                catch
                {
                    // Only the plain string is reset on failure. _ClassTokenizer keeps whatever it
                    // held, and GetCpuInfo would prefer that value when it is non-empty.
                    EmbeddedLicenseProvider._AccountTokenizer = "";
                }
            }
            return EmbeddedLicenseProvider._AccountTokenizer;
        }
        /// <summary>
        /// Returns the fallback-aware string when it is non-empty, otherwise the plain one.
        /// </summary>
        static string GetCpuInfo()
        {
            EmbeddedLicenseProvider.GetCpuInfoFromWmi();
            if (string.IsNullOrEmpty(EmbeddedLicenseProvider._ClassTokenizer))
            {
                return EmbeddedLicenseProvider._AccountTokenizer;
            }
            else
            {
                return EmbeddedLicenseProvider._ClassTokenizer;
            }
        }
        /// <summary>
        /// Reads a single property, 4860, from its query. The plain value is cached in
        /// queueTokenizer and the fallback-aware value in listenerTokenizer.
        /// </summary>
        static string GetProcessorIdFromWmi()
        {
            if (!policyTokenizer)
            {
                try
                {
                    policyTokenizer = true;
                    EmbeddedLicenseProvider.WmiResultSet results = EmbeddedLicenseProvider.QueryWmi(LookupStrings.StringTable.LookupString(5388));
                    EmbeddedLicenseProvider.queueTokenizer = EmbeddedLicenseProvider.GetWmiValue(results, LookupStrings.StringTable.LookupString(4860));
                    EmbeddedLicenseProvider.listenerTokenizer = EmbeddedLicenseProvider.GetWmiValueFallback(results, LookupStrings.StringTable.LookupString(4860));
                }
                catch
                {
                    EmbeddedLicenseProvider.queueTokenizer = "";
                }
            }
            return EmbeddedLicenseProvider.queueTokenizer;
        }
        /// <summary>
        /// Same preference rule as the other paired accessors: listenerTokenizer when it is
        /// non-empty, otherwise queueTokenizer.
        /// </summary>
        static string GetProcessorId()
        {
            EmbeddedLicenseProvider.GetProcessorIdFromWmi();
            if (string.IsNullOrEmpty(EmbeddedLicenseProvider.listenerTokenizer))
            {
                return EmbeddedLicenseProvider.queueTokenizer;
            }
            else
            {
                return EmbeddedLicenseProvider.listenerTokenizer;
            }
        }
        /// <summary>
        /// Two queries. The first collects ids from items whose property 5516 is present and
        /// differs from strings 5546 and 5556. The second is searched id by id for an item whose
        /// property 5638 matches and whose property 4860 is usable. The first such value is
        /// trimmed, cached and returned.
        /// </summary>
        static string GetProductNameFromWmi()
        {
            if (!EmbeddedLicenseProvider.m_PrinterTokenizer)
            {
                // The flag is set and the cache cleared before querying. If nothing is found, the
                // first call and every later call return an empty string.
                EmbeddedLicenseProvider.m_PrinterTokenizer = true;
                EmbeddedLicenseProvider.m_ProcessTokenizer = "";
                try
                {
                    System.Collections.ArrayList ids = new System.Collections.ArrayList();
                    EmbeddedLicenseProvider.WmiQuery firstQuery = new WmiQuery(LookupStrings.StringTable.LookupString(5434));
                    foreach (EmbeddedLicenseProvider.IPropertySource item in firstQuery.Query())
                    {
                        if (item[LookupStrings.StringTable.LookupString(5496)] != null && item[LookupStrings.StringTable.LookupString(5516)] != null && item[LookupStrings.StringTable.LookupString(5516)].ToString() != LookupStrings.StringTable.LookupString(5546) && item[LookupStrings.StringTable.LookupString(5516)].ToString() != LookupStrings.StringTable.LookupString(5556))
                        {
                            ids.Add(item[LookupStrings.StringTable.LookupString(5496)].ToString());
                        }
                    }
                    EmbeddedLicenseProvider.WmiQuery secondQuery = new WmiQuery(LookupStrings.StringTable.LookupString(5568));
                    EmbeddedLicenseProvider.WmiResultSet results = secondQuery.Query();
                    foreach (string id in ids)
                    {
                        // The second result set is enumerated again for each id, so the ids are
                        // tried in the order the first query returned them.
                        foreach (EmbeddedLicenseProvider.IPropertySource item in results)
                        {
                            if (item[LookupStrings.StringTable.LookupString(5638)] != null)
                            {
                                if (item[LookupStrings.StringTable.LookupString(5638)].ToString() == id)
                                {
                                    if (item[LookupStrings.StringTable.LookupString(4860)] != null)
                                    {
                                        object value = item[LookupStrings.StringTable.LookupString(4860)];
                                        // A null or empty value, or one whose first character is
                                        // the control character with code 31, ends the search for
                                        // this id only. The outer loop then moves on to the next
                                        // id.
                                        if (value == null || value.ToString() == string.Empty || value.ToString()[0] == Convert.ToChar(31))
                                        {
                                            break;
                                        }
                                        EmbeddedLicenseProvider.m_ProcessTokenizer = value.ToString().Trim();
                                        return EmbeddedLicenseProvider.m_ProcessTokenizer;
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    EmbeddedLicenseProvider.m_ProcessTokenizer = "";
                }
            }
            else
            {
                return EmbeddedLicenseProvider.m_ProcessTokenizer;
            }
            return "";
        }
        /// <summary>
        /// Tests membership in the _ReponseTokenizer collection. Nothing in these methods adds to
        /// it.
        /// </summary>
        internal static bool ContainsKnownProduct(string value)
        {
            if (EmbeddedLicenseProvider._ReponseTokenizer.Contains(value))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
