/*
 * Builds hardware-bound license keys and reads machine fingerprints. It gathers values from WMI
 * queries and network adapters, hashes them with a table-driven encryption step, and formats the
 * first 16 bytes into a grouped key string. Each WMI reader runs its query at most once per
 * process and caches the result in static fields guarded by a boolean flag, so later calls return
 * the cached value even if the first attempt failed. GetMachineId also fills _MappingCode, so
 * IsRegistered only finds adapter codes after GetMachineId has run. The class also has small file
 * helpers, both native-handle and FileStream based, and RSA helpers used to store values and check
 * signatures.
 */
namespace Licensing
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Net.NetworkInformation;
    using System.Text;

    internal partial class CodeLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Derives a key only from the seed and a fixed table string, with no hardware query and no
        /// scrambling. The seed, if non-empty, is prepended, the result goes through
        /// EncryptToBase64, and the first 16 bytes of its UTF-16 encoding are each formatted and
        /// concatenated. A prefix and suffix are then added and four separators inserted. The
        /// encoded text must yield at least 16 bytes, which is 8 characters, or the loop throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal static void BuildHardwareKey(string seed, out string key)
        {
            string text = StringTable.StringLookup.GetString(2890);
            if (seed.Length > 0)
            {
                text = seed + text;
            }
            text = EncryptToBase64(text);
            byte[] bytes = Encoding.Unicode.GetBytes(text);

            text = "";
            for (int index = 0; index < 16; index++)
            {
                text += bytes[index].ToString(StringTable.StringLookup.GetString(2688));
            }
            text = StringTable.StringLookup.GetString(2974) + text + StringTable.StringLookup.GetString(2980);
            // Each Insert counts its position in the string that already holds the earlier
            // separators, so the four positions 9, 14, 19 and 24 only give evenly spaced groups in
            // this exact order. The string must be at least 24 characters long before the last
            // insert, or Insert throws.
            text = text.Insert(9, StringTable.StringLookup.GetString(698));
            text = text.Insert(14, StringTable.StringLookup.GetString(698));
            text = text.Insert(19, StringTable.StringLookup.GetString(698));
            text = text.Insert(24, StringTable.StringLookup.GetString(698));
            key = text;
        }

        /// <summary>
        /// Same format as BuildHardwareKey, but it folds in the machine fingerprint and passes the
        /// bytes through ScrambleBytes before formatting.
        /// </summary>
        internal static void BuildLicenseKey(string seed, out string key)
        {
            BuildKeyCore(seed, true, out key);
        }

        /// <summary>
        /// Picks a fingerprint source, appends a fixed table string and the optional seed prefix,
        /// then encrypts, optionally scrambles, and formats the result exactly as BuildHardwareKey
        /// does. prototypeCode overrides the hardware lookup when it is at least 29 characters
        /// long. Shorter or null values fall through to WMI.
        /// </summary>
        private static void BuildKeyCore(string seed, bool scramble, out string key)
        {
            string text = "";
            if (prototypeCode != null && prototypeCode.Length >= 29)
            {
                text = prototypeCode;
            }
            else
            {
                // The nested catches only move to the next source when a call throws. An empty
                // string returned by QueryWmiPrimary is used as is, and QueryWmiSerialNumber is
                // not tried. If all three throw, the key is built from the constant and the seed
                // alone.
                try
                {
                    text = QueryWmiPrimary();
                }
                catch
                {
                    try
                    {
                        text = QueryWmiSerialNumber();
                    }
                    catch
                    {
                        try
                        {
                            text = QueryWmiSecondary();
                        }
                        catch
                        {
                            text = "";
                        }
                    }
                }
            }
            text += StringTable.StringLookup.GetString(2986);
            if (seed.Length > 0)
            {
                text = seed + text;
            }
            text = EncryptToBase64(text);
            byte[] bytes = Encoding.Unicode.GetBytes(text);

            // Scrambling runs on the full byte array before truncation, so every input byte
            // affects the hash state that masks the 16 bytes kept.
            if (scramble)
            {
                bytes = ScrambleBytes(bytes);
            }
            text = "";
            for (int index = 0; index < 16; index++)
            {
                text += bytes[index].ToString(StringTable.StringLookup.GetString(2688));
            }
            text = StringTable.StringLookup.GetString(2974) + text + StringTable.StringLookup.GetString(2980);
            text = text.Insert(9, StringTable.StringLookup.GetString(698));
            text = text.Insert(14, StringTable.StringLookup.GetString(698));
            text = text.Insert(19, StringTable.StringLookup.GetString(698));
            text = text.Insert(24, StringTable.StringLookup.GetString(698));
            key = text;
        }

        /// <summary>
        /// First folds every input byte into a 64-bit state, using xor with the byte followed by
        /// multiplication by a fixed prime. It then uses that state to seed a shift-xor generator
        /// that produces one mask byte per position. The output has the same length as the input,
        /// and each byte depends on the whole input through the seeded state. Empty input returns
        /// an empty array.
        /// </summary>
        private static byte[] ScrambleBytes(byte[] data)
        {
            ulong state = 14695981039346656037ul;
            byte[] result;

            for (int index = 0; index < data.Length; index++)
            {
                state ^= data[index];
                state *= 1099511628211ul;
            }
            result = new byte[data.Length];
            for (int index = 0; index < data.Length; index++)
            {
                // The state advances before each byte, so position 0 already uses one generator
                // step. The low byte of the multiplied value is the mask.
                state ^= state >> 12;
                state ^= state << 25;
                state ^= state >> 27;
                ulong mixed = state * 2685821657736338717ul;
                // The index term adds a position-dependent mask. For example, at index 2, 2 * 131
                // = 262 and (byte)262 = 6, so that byte is also xored with 6.
                result[index] = (byte)(data[index] ^ (byte)mixed ^ (byte)(index * 131));
            }
            return result;
        }

        /// <summary>
        /// Wraps WriteValueToFile and turns any exception into 0, the same value returned when the
        /// write itself fails.
        /// </summary>
        internal static uint WriteValueSafe(string directory, string fileName, string value)
        {
            try { return WriteValueToFile(value, directory, fileName); } catch { return 0; }
        }

        /// <summary>
        /// Returns an empty string instead of throwing, both when the file cannot be opened and on
        /// any other error.
        /// </summary>
        internal static string ReadValueSafe(string directory, string fileName)
        {
            try { return ReadValueFromFile(directory, fileName); } catch { return ""; }
        }

        /// <summary>
        /// Creates the RSA object at the given key size and loads its parameters from XML.
        /// Malformed XML throws from FromXmlString to the caller.
        /// </summary>
        internal static CustomRsa CreateRsa(string xml, int keySize)
        {
            CustomRsa rsa = new CustomRsa(keySize);
            rsa.FromXmlString(xml);
            return rsa;
        }

        internal static bool VerifySignature(CustomRsa rsa, byte[] data, byte[] signature)
        {
            return rsa.VerifyData(data, signature);
        }

        /// <summary>
        /// Sizes the buffer from the stream length, cast to int, and loops because Read may return
        /// fewer bytes than requested. If Read returns 0 early, the loop stops and the rest of the
        /// buffer stays zero-filled rather than being trimmed.
        /// </summary>
        internal static byte[] ReadAllBytesFromFile(string path)
        {
            byte[] data;
            using (FileStream stream = new FileStream(path, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int offset = 0;
                int remaining = (int)stream.Length;
                data = new byte[remaining];
                while (remaining > 0)
                {
                    int read = stream.Read(data, offset, remaining);
                    if (read <= 0)
                    {
                        break;
                    }
                    offset += read; remaining -= read;
                }
            }
            return data;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file, so the file ends up holding exactly data.
        /// Other readers may still open it during the write because of FileShare.Read.
        /// </summary>
        public static void WriteAllBytesToFile(string path, byte[] data)
        {
            using (FileStream stream = new FileStream(path, System.IO.FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                stream.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// The path is directory, a table separator string and fileName, opened with the native
        /// CreateFile. A handle equal to uint.MaxValue means the open failed, and then an Exception
        /// carrying only the directory is thrown, which ReadValueSafe turns into an empty string.
        /// The whole file is read in one ReadFile call sized by GetFileSize and decoded as ASCII,
        /// so non-ASCII bytes become '?'.
        /// </summary>
        private static string ReadValueFromFile(string directory, string fileName)
        {
            uint handle = CreateFile(directory + StringTable.StringLookup.GetString(3070) + fileName, _ConsumerCode, 1u, nint.Zero, 3u, 0u, 0);
            if (handle != uint.MaxValue)
            {
                uint size = GetFileSize(handle, 0);
                byte[] buffer = new byte[size];
                uint read = 0;
                ReadFile(handle, buffer, size, ref read, 0);
                CloseHandle(handle);
                return Encoding.ASCII.GetString(buffer, 0, buffer.Length);
            }
            throw new System.Exception(directory);
        }

        /// <summary>
        /// Encodes the value as ASCII and writes it in one call through a native handle. The count
        /// from WriteFile is returned only on success. On failure it returns 0, which is also the
        /// result for an empty value.
        /// </summary>
        private static uint WriteValueToFile(string value, string directory, string fileName)
        {
            uint written = 0;
            byte[] bytes = Encoding.ASCII.GetBytes(value);
            
            uint handle = CreateFile(directory + StringTable.StringLookup.GetString(3070) + fileName, singletonCode, 2u, 0, 2u, 0u, 0);
            bool success = WriteFile(handle, bytes, (uint)bytes.Length, ref written, 0);
            CloseHandle(handle);
            if (!success)
            {
                return 0;
            }
            return written;
        }

        /// <summary>
        /// Runs its WMI query once, guarded by m_SetterCode, which is set even when the query
        /// throws, so a failure is never retried. The first pass keeps the first non-empty value of
        /// one property in helperCode. The second pass fills m_AttributeCode from another property,
        /// stopping at its first non-empty value. Per-item errors are swallowed, so a bad row only
        /// skips that row.
        /// </summary>
        private static string QueryWmiSecondary()
        {
            if (!m_SetterCode)
            {
                try
                {
                    string value = string.Empty;
                    WmiResultSet results = new WmiQuery(StringTable.StringLookup.GetString(3076), StringTable.StringLookup.GetString(3110)).ExecuteQuery();
                    foreach (IPropertyContainer item in results)
                    {
                        if (value == string.Empty)
                        {
                            try
                            {
                                if (item[StringTable.StringLookup.GetString(3110)] != null)
                                {
                                    value = item[StringTable.StringLookup.GetString(3110)].ToString();
                                    if (value.Length == 0) { value = string.Empty; }
                                    else { break; }
                                }
                            }
                            catch { }
                        }
                    }
                    helperCode = value;
                    foreach (IPropertyContainer item in results)
                    {
                        // The second loop only assigns while m_AttributeCode equals string.Empty.
                        // Once any non-empty value is stored, even from an earlier call, it is
                        // kept.
                        if (m_AttributeCode == string.Empty)
                        {
                            try
                            {
                                if (item[StringTable.StringLookup.GetString(3136)] != null)
                                {
                                    m_AttributeCode = item[StringTable.StringLookup.GetString(3136)].ToString();
                                    if (m_AttributeCode.Length == 0) { m_AttributeCode = string.Empty; }
                                    else { break; }
                                }
                            }
                            catch { }
                        }
                    }
                }
                catch { }
                m_SetterCode = true;
            }
            if (helperCode == string.Empty) { helperCode = ""; }
            return helperCode;
        }

        /// <summary>
        /// Makes sure the secondary query has run, then prefers m_AttributeCode and falls back to
        /// helperCode when the former is null or empty.
        /// </summary>
        private static string GetWmiSecondaryValue()
        {
            CodeLicenseProvider.QueryWmiSecondary();
            if (string.IsNullOrEmpty(m_AttributeCode))
            {
                return helperCode;
            }
            else
            {
                return m_AttributeCode;
            }
        }

        /// <summary>
        /// processCode is set before the query, so a throwing query is not retried and the cached
        /// value stays as it was. _ComposerCode joins three properties read with ReadWmiProperty.
        /// m_ClassCode joins the same three properties, but each is read through
        /// ReadWmiPropertyWithFallback, which tries a suffixed property name first.
        /// </summary>
        private static string QueryWmiPrimary()
        {
            if (!processCode)
            {
                processCode = true;
                try
                {
                    WmiResultSet results = CodeLicenseProvider.QueryWmi(StringTable.StringLookup.GetString(3172));
                    _ComposerCode = CodeLicenseProvider.ReadWmiProperty(results, StringTable.StringLookup.GetString(3206)) + CodeLicenseProvider.ReadWmiProperty(results, StringTable.StringLookup.GetString(3224)) + CodeLicenseProvider.ReadWmiProperty(results, StringTable.StringLookup.GetString(3252));
                    m_ClassCode = CodeLicenseProvider.ReadWmiPropertyWithFallback(results, StringTable.StringLookup.GetString(3206)) + CodeLicenseProvider.ReadWmiPropertyWithFallback(results, StringTable.StringLookup.GetString(3224)) + CodeLicenseProvider.ReadWmiPropertyWithFallback(results, StringTable.StringLookup.GetString(3252));
                }
                catch { }
                if (_ComposerCode == string.Empty) { _ComposerCode = ""; }
            }
            return _ComposerCode;
        }

        /// <summary>
        /// Returns the fallback-aware concatenation when it has content, otherwise the plain one
        /// from QueryWmiPrimary.
        /// </summary>
        private static string GetWmiPrimaryValue()
        {
            CodeLicenseProvider.QueryWmiPrimary();
            if (string.IsNullOrEmpty(m_ClassCode))
            {
                return _ComposerCode;
            }
            else
            {
                return m_ClassCode;
            }
        }

        /// <summary>
        /// Tries GetMacAddress first and queries WMI only when that returns an empty string. In the
        /// WMI loop, a row is taken only if one property, lowercased, matches a table value and
        /// another property is non-empty. That second value is upper-cased and has the table
        /// separator removed. The first match ends the loop, and the result is cached behind
        /// m_ObserverCode even if an exception occurs.
        /// </summary>
        private static string GetWmiAdapterMac()
        {
            if (!m_ObserverCode)
            {
                try
                {
                    string mac = CodeLicenseProvider.GetMacAddress();
                    if (mac.Length == 0)
                    {
                        mac = string.Empty;
                        WmiQuery query = new WmiQuery(StringTable.StringLookup.GetString(3280));
                        foreach (IPropertyContainer item in query.ExecuteQuery())
                        {
                            if (mac != string.Empty) { break; }
                            try
                            {
                                if (item[StringTable.StringLookup.GetString(3350)] != null && item[StringTable.StringLookup.GetString(3350)].ToString().ToLower() == StringTable.StringLookup.GetString(3372) && item[StringTable.StringLookup.GetString(3384)] != null && item[StringTable.StringLookup.GetString(3384)].ToString().Length > 0)
                                {
                                    mac = item[StringTable.StringLookup.GetString(3384)].ToString().ToUpper();
                                    mac = mac.Replace(StringTable.StringLookup.GetString(3070), "");
                                }
                            }
                            catch { }
                        }
                    }
                    m_FieldCode = mac;
                }
                catch { }
                m_ObserverCode = true;
            }
            if (m_FieldCode == string.Empty) { m_FieldCode = ""; }
            return m_FieldCode;
        }

        /// <summary>
        /// Looks the code up in _MappingCode, which is filled only by GetMachineId. Before that has
        /// run, this returns false for any code that is not already in the collection.
        /// </summary>
        internal static bool IsRegistered(string code)
        {
            if (_MappingCode.Contains(code))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Picks one Ethernet adapter address as the machine id and caches it behind exceptionCode.
        /// First it collects the WMI adapter addresses that pass a table filter, with separators
        /// stripped. It then walks the network interfaces of the three Ethernet types that support
        /// IPv4. Every such adapter adds a short hash code to _MappingCode. Of the adapters also
        /// present in the WMI list, the one with the lowest IPv4 interface index wins. Without a
        /// winner, or on any exception, it falls back to GetWmiAdapterMac.
        /// </summary>
        private static string GetMachineId()
        {
            if (!exceptionCode)
            {
                try
                {
                    List<string> adapterMacs = new List<string>();
                    WmiQuery query = new WmiQuery(StringTable.StringLookup.GetString(3408), StringTable.StringLookup.GetString(3452), StringTable.StringLookup.GetString(3500));
                    foreach (IPropertyContainer item in query.ExecuteQuery())
                    {
                        if (item[StringTable.StringLookup.GetString(3616)] != null && item[StringTable.StringLookup.GetString(3616)].ToString().Contains(StringTable.StringLookup.GetString(3642)))
                        {
                            if (item[StringTable.StringLookup.GetString(3654)] != null)
                            {
                                string mac = item[StringTable.StringLookup.GetString(3654)].ToString().Replace(StringTable.StringLookup.GetString(3070), "");
                                adapterMacs.Add(mac);
                            }
                        }
                    }
                    string bestMac = "";
                    int bestIndex = int.MaxValue;
                    string formatted = "";
                    foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet || adapter.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx || adapter.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
                        {
                            if (adapter.Supports(NetworkInterfaceComponent.IPv4))
                            {
                                // PhysicalAddress.ToString yields bare hexadecimal digits, and
                                // this matches the separator-free strings gathered from WMI for
                                // the Contains check below.
                                string physical = adapter.GetPhysicalAddress().ToString();
                                try
                                {
                                    if (physical != null)
                                    {
                                        if (physical.Length > 0)
                                        {
                                            formatted = "";
                                            if (physical.Length > 0)
                                            {
                                                // Splits the hex string into two-character pairs
                                                // joined by a table separator. A 12-digit address
                                                // gives 6 pairs and 5 separators. An odd trailing
                                                // digit is dropped because the loop runs Length / 2
                                                // times.
                                                for (int index = 0; index < physical.Length / 2; index++)
                                                {
                                                    if (index > 0)
                                                    {
                                                        formatted += StringTable.StringLookup.GetString(698);
                                                    }
                                                    formatted += physical.Substring(index * 2, 2);
                                                }
                                                // The code is built from hash bytes 3 and 11 only,
                                                // so HashBytes must return at least 12 bytes. Two
                                                // adapters can map to the same code.
                                                byte[] hash = StringTable.StringLookup.HashBytes(Encoding.Unicode.GetBytes(formatted));
                                                string code = hash[3].ToString(StringTable.StringLookup.GetString(2688));

                                                code += hash[11].ToString(StringTable.StringLookup.GetString(2688));
                                                // Add takes the code as both key and value. A
                                                // duplicate throws, the surrounding catch swallows
                                                // it, and the earlier entry is kept.
                                                _MappingCode.Add(code, code);
                                            }
                                        }
                                    }
                                }
                                catch { }
                                // This check runs outside the try above, so an adapter still
                                // competes for the best index even if hashing its address failed.
                                if (adapterMacs.Contains(physical))
                                {
                                    IPv4InterfaceProperties ipv4 = adapter.GetIPProperties().GetIPv4Properties();
                                    if (ipv4 != null)
                                    {
                                        // The strict less-than keeps the first adapter seen when
                                        // two report the same index.
                                        if (ipv4.Index < bestIndex)
                                        {
                                            bestIndex = ipv4.Index;
                                            bestMac = physical;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    formatted = "";
                    // The winning address gets the same pair-and-separator formatting that was
                    // used for hashing, so templateCode matches the text that produced the
                    // adapter's _MappingCode entry.
                    if (bestMac.Length > 0)
                    {
                        for (int index = 0; index < bestMac.Length / 2; index++)
                        {
                            if (index > 0)
                            {
                                formatted += StringTable.StringLookup.GetString(698);
                            }
                            formatted += bestMac.Substring(index * 2, 2);
                        }
                        templateCode = formatted;
                    }
                    else
                    {
                        templateCode = CodeLicenseProvider.GetWmiAdapterMac();
                    }
                }
                catch
                {
                    templateCode = CodeLicenseProvider.GetWmiAdapterMac();
                }
                exceptionCode = true;
                if (templateCode == string.Empty) { templateCode = ""; }
            }
            return templateCode;
        }
        /// <summary>
        /// Returns the property text from the first result row whose lookup and ToString do not
        /// throw, and then stops even if that text is empty. A null property throws
        /// NullReferenceException, which is caught, and the next row is tried. If no row works, or
        /// enumeration itself throws, the result is an empty string.
        /// </summary>
        internal static string ReadWmiProperty(WmiResultSet results, string propertyName)
        {
            string value = "";
            try
            {
                foreach (IPropertyContainer item in results)
                {
                    if (value == "")
                    {
                        try
                        {
                            value = item[propertyName].ToString();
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
        /// First looks for the property name with a table suffix appended, skipping rows where that
        /// value is null. A non-empty hit is returned right away. Otherwise it repeats the plain
        /// lookup of ReadWmiProperty, which also runs when the suffixed value exists but is empty.
        /// </summary>
        internal static string ReadWmiPropertyWithFallback(WmiResultSet results, string propertyName)
        {
            string value = "";
            string alternateName = propertyName + StringTable.StringLookup.GetString(3678);
            try
            {
                foreach (IPropertyContainer item in results)
                {
                    if (value == "")
                    {
                        try
                        {
                            if (item[alternateName] != null)
                            {
                                value = item[alternateName].ToString();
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
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }
            // At this point value is always empty, because a non-empty value returned above. So
            // the value == "" guard only matters inside this second loop.
            try
            {
                foreach (IPropertyContainer item in results)
                {
                    if (value == "")
                    {
                        try
                        {
                            value = item[propertyName].ToString();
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
        /// Runs one query and returns its result set. WmiResultSet is enumerated more than once by
        /// the readers above, so each reader loop starts from the first row.
        /// </summary>
        internal static WmiResultSet QueryWmi(string queryText)
        {
            WmiQuery query = new WmiQuery(queryText); return query.ExecuteQuery();
        }

        /// <summary>
        /// The guard flag is set inside the try before the query, so a failure is attempted only
        /// once. m_WorkerCode joins four properties with plain reads. m_AttrCode joins the same
        /// four with suffix-first reads. On an exception m_WorkerCode is reset, while m_AttrCode
        /// keeps whatever it held.
        /// </summary>
        private static string QueryWmiTertiary()
        {
            if (!serverCode)
            {
                try
                {
                    serverCode = true;
                    WmiResultSet results = CodeLicenseProvider.QueryWmi(StringTable.StringLookup.GetString(3692));
                    m_WorkerCode = CodeLicenseProvider.ReadWmiProperty(results, StringTable.StringLookup.GetString(3224)) + CodeLicenseProvider.ReadWmiProperty(results, StringTable.StringLookup.GetString(3716)) + CodeLicenseProvider.ReadWmiProperty(results, StringTable.StringLookup.GetString(3754)) + CodeLicenseProvider.ReadWmiProperty(results, StringTable.StringLookup.GetString(3780));
                    m_AttrCode = CodeLicenseProvider.ReadWmiPropertyWithFallback(results, StringTable.StringLookup.GetString(3224)) + CodeLicenseProvider.ReadWmiPropertyWithFallback(results, StringTable.StringLookup.GetString(3716)) + CodeLicenseProvider.ReadWmiPropertyWithFallback(results, StringTable.StringLookup.GetString(3754)) + CodeLicenseProvider.ReadWmiPropertyWithFallback(results, StringTable.StringLookup.GetString(3780));
                }
                catch
                {
                    m_WorkerCode = "";
                }
            }
            return m_WorkerCode;
        }

        /// <summary>
        /// Prefers the suffix-aware concatenation and returns m_WorkerCode only when m_AttrCode is
        /// null or empty.
        /// </summary>
        private static string GetWmiTertiaryValue()
        {
            CodeLicenseProvider.QueryWmiTertiary();
            if (string.IsNullOrEmpty(m_AttrCode))
            {
                return m_WorkerCode;
            }
            else
            {
                return m_AttrCode;
            }
        }

        /// <summary>
        /// Reads a single property once from its own query. It caches the plain value in
        /// _FacadeCode and the suffix-first value in _InstanceCode.
        /// </summary>
        private static string QueryWmiBaseboard()
        {
            if (!paramCode)
            {
                try
                {
                    paramCode = true;
                    WmiResultSet results = CodeLicenseProvider.QueryWmi(StringTable.StringLookup.GetString(3798));
                    _FacadeCode = CodeLicenseProvider.ReadWmiProperty(results, StringTable.StringLookup.GetString(3252));
                    _InstanceCode = CodeLicenseProvider.ReadWmiPropertyWithFallback(results, StringTable.StringLookup.GetString(3252));
                }
                catch
                {
                    _FacadeCode = "";
                }
            }
            return _FacadeCode;
        }

        /// <summary>
        /// Returns _InstanceCode when it is non-empty, otherwise _FacadeCode, after making sure the
        /// one-time query has run.
        /// </summary>
        private static string GetWmiBaseboardValue()
        {
            CodeLicenseProvider.QueryWmiBaseboard();
            if (string.IsNullOrEmpty(_InstanceCode))
            {
                return _FacadeCode;
            }
            else
            {
                return _InstanceCode;
            }
        }

        /// <summary>
        /// Cached after the first call, so later calls return m_TokenCode directly, and that is an
        /// empty string if nothing was found. Device IDs are collected from rows whose type-like
        /// property is set and differs from two excluded table values. Each ID is then matched
        /// against a second query's rows in collection order, and the first matching row with a
        /// usable value is trimmed and returned.
        /// </summary>
        private static string QueryWmiSerialNumber()
        {
            if (_ParamsCode)
            {
                return m_TokenCode;
            }
            _ParamsCode = true;
            m_TokenCode = "";
            try
            {
                ArrayList deviceIds = new ArrayList(); 
                WmiQuery diskQuery = new WmiQuery(StringTable.StringLookup.GetString(3844)); 
                foreach (IPropertyContainer disk in diskQuery.ExecuteQuery()) 
                {
                    if (disk[StringTable.StringLookup.GetString(3906)] != null && disk[StringTable.StringLookup.GetString(3926)] != null && disk[StringTable.StringLookup.GetString(3926)].ToString() != StringTable.StringLookup.GetString(3956) && disk[StringTable.StringLookup.GetString(3926)].ToString() != StringTable.StringLookup.GetString(3966))
                    {
                        deviceIds.Add(disk[StringTable.StringLookup.GetString(3906)].ToString()); 
                    }
                }
                WmiQuery mediaQuery = new WmiQuery(StringTable.StringLookup.GetString(3978)); 
                WmiResultSet media = mediaQuery.ExecuteQuery(); 
                // Nested loops give priority to device IDs in the order the first query returned
                // them. A match on an earlier device always wins over later ones.
                foreach (string deviceId in deviceIds) 
                {
                    foreach (IPropertyContainer item in media)
                    {
                        if (item[StringTable.StringLookup.GetString(4048)] != null && item[StringTable.StringLookup.GetString(4048)].ToString() == deviceId && item[StringTable.StringLookup.GetString(3252)] != null)
                        {
                            object serial = item[StringTable.StringLookup.GetString(3252)];
                            // A value that is empty or starts with character code 31 ends the scan
                            // for this device ID only. The outer loop then tries the next device.
                            if (serial == null || serial.ToString() == string.Empty || serial.ToString()[0] == System.Convert.ToChar(31))
                            {
                                break;
                            }
                            m_TokenCode = serial.ToString().Trim(); 
                            return m_TokenCode;
                        }
                    }
                }
            }
            catch
            {
                m_TokenCode = "";
            }
            return "";
        }

        /// <summary>
        /// Checks the code against dispatcherCode. The match is exact, so callers must pass the
        /// code in the same form it was stored.
        /// </summary>
        internal static bool IsBlacklisted(string code)
        {
            if (dispatcherCode.Contains(code))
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
