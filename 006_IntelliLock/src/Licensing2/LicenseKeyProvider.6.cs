/*
 * Builds machine-bound license key strings and gathers the hardware identifiers they rest on, with
 * small file, device and signature helpers alongside. BuildHashedKey and BuildSeededKey both
 * encode a seed string, keep its first 16 UTF-16 bytes, format each byte and wrap the result in
 * fixed pieces with separators at set positions. The seeded variant takes its seed from a cached
 * override or from a chain of query-backed identifier lookups, and it scrambles the bytes first.
 * Each identifier lookup runs its query once, sets a static flag and caches the result in static
 * fields, so later calls and the paired Alt methods reuse those values. GetNetworkAddress also
 * fills the table that IsKnownAddress checks, so that check only sees entries after it has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Net.NetworkInformation;

namespace Licensing2
{
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        internal static void BuildHashedKey(string prefix, out string key)
        {
            // The seed is a fixed policy string rather than a machine identifier, and no byte
            // mixing is applied, so the key depends only on the prefix.
            string text = Licensing.LicenseGuard.DecryptPolicyString(5392);
            if (prefix.Length > 0)
            {
                text = prefix + text;
            }
            // At least 16 bytes must come out of this step, which means at least 8 UTF-16
            // characters, or the loop below indexes past the array. If the encoded text is plain
            // ASCII, each odd-indexed byte is zero: for example "AB" becomes 0x41,0x00,0x42,0x00.
            text = EncryptToBase64(text);
            byte[] sequenceA = Encoding.Unicode.GetBytes(text);
            text = "";
            for (int idx = 0; idx < 16; idx++)
            {
                // Each of the first 16 bytes is formatted with the same policy format string, and
                // the pieces are concatenated in byte order.
                text += sequenceA[idx].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
            }
            text = Licensing.LicenseGuard.DecryptPolicyString(5476) + text + Licensing.LicenseGuard.DecryptPolicyString(5482);
            // Each Insert works on the string already lengthened by the one before it, so
            // positions 14, 19 and 24 are counted in the grown text. Reordering these calls would
            // move every separator.
            text = text.Insert(9, Licensing.LicenseGuard.DecryptPolicyString(3194));
            text = text.Insert(14, Licensing.LicenseGuard.DecryptPolicyString(3194));
            text = text.Insert(19, Licensing.LicenseGuard.DecryptPolicyString(3194));
            text = text.Insert(24, Licensing.LicenseGuard.DecryptPolicyString(3194));
            key = text;
        }

        internal static void BuildSeededKey(string prefix, out string key)
        {
            // This is the only caller shown and it always asks for mixing, so seeded keys differ
            // from BuildHashedKey output even for the same input text.
            BuildMachineKey(prefix, true, out key);
        }

        private static void BuildMachineKey(string prefix, bool mix, out string key)
        {
            string machineId = "";
            // A cached override of at least 29 characters takes priority over every hardware
            // lookup.
            if (m_WatcherService != null && m_WatcherService.Length >= 29)
            {
                machineId = m_WatcherService;
            }
            else
            {
                // The next source is tried only when the previous call throws, not when it returns
                // an empty string. If all three throw, the seed is just the policy suffix, plus
                // the prefix if one is given.
                try
                {
                    machineId = GetProcessorId();
                }
                catch
                {
                    try
                    {
                        machineId = GetFallbackSerial();
                    }
                    catch
                    {
                        try
                        {
                            machineId = GetBoardSerial();
                        }
                        catch
                        {
                            machineId = "";
                        }
                    }
                }
            }
            // A fixed policy suffix is appended before the prefix is prepended, so the layout is
            // prefix, identifier, suffix.
            machineId = machineId + Licensing.LicenseGuard.DecryptPolicyString(5488);
            if (prefix.Length > 0)
            {
                machineId = prefix + machineId;
            }
            machineId = EncryptToBase64(machineId);
            byte[] sequenceA = Encoding.Unicode.GetBytes(machineId);
            if (mix)
            {
                // Mixing keeps the array length, so the 16-byte read below still needs the same
                // minimum input length.
                sequenceA = MixWithXorShift(sequenceA);
            }
            machineId = "";
            // The formatting and layout from here on match BuildHashedKey step for step, so keys
            // from the two paths share one shape.
            for (int idx = 0; idx < 16; idx++)
            {
                machineId += sequenceA[idx].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
            }
            machineId = Licensing.LicenseGuard.DecryptPolicyString(5476) + machineId + Licensing.LicenseGuard.DecryptPolicyString(5482);
            machineId = machineId.Insert(9, Licensing.LicenseGuard.DecryptPolicyString(3194));
            machineId = machineId.Insert(14, Licensing.LicenseGuard.DecryptPolicyString(3194));
            machineId = machineId.Insert(19, Licensing.LicenseGuard.DecryptPolicyString(3194));
            machineId = machineId.Insert(24, Licensing.LicenseGuard.DecryptPolicyString(3194));
            key = machineId;
        }

        /// <summary>
        /// Two passes. The first folds every input byte into a 64-bit state with the FNV-1a offset
        /// basis and prime, so every output byte depends on the whole input. The second steps that
        /// state as an xorshift64* generator for each position. An empty array yields an empty
        /// array, and the output always has the input's length.
        /// </summary>
        private static byte[] MixWithXorShift(byte[] data)
        {
            ulong state = 0xcbf29ce484222325UL;
            for (int i = 0; i < data.Length; i++)
            {
                state ^= data[i];
                state *= 0x100000001b3;
            }
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                // The state advances before each byte is produced, so the first output byte
                // already uses one xorshift step past the hash.
                state ^= state >> 12;
                state ^= state << 25;
                state ^= state >> 27;
                ulong mixed = state * 0x2545F4914F6CDD1DUL;
                // Only the low byte of the multiplied state is used. The index term adds position
                // dependence, for example i = 2 gives 262, whose low byte is 6, and i = 1 gives
                // 131.
                result[i] = (byte)(data[i] ^ (byte)mixed ^ (byte)(i * 131));
            }
            return result;
        }

        /// <summary>
        /// Any exception during the write becomes a return of 0, the same value the write path
        /// returns when the write call reports failure. Callers cannot tell those two cases apart.
        /// </summary>
        internal static uint SafeWriteDevice(string device, string name, string text)
        {
            try
            {
                // The argument order differs here: the text comes first in WriteDeviceBytes, but
                // last in this wrapper.
                return WriteDeviceBytes(text, device, name);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Any failure becomes an empty string, including the exception ReadDeviceText throws when
        /// it cannot open the target.
        /// </summary>
        internal static string SafeReadDevice(string device, string name)
        {
            try
            {
                return ReadDeviceText(device, name);
            }
            catch
            {
                return "";
            }
        }

        internal static LicenseParameters LoadParameters(string xml, int size)
        {
            // The size goes to the constructor before the XML is loaded, so the XML content is
            // applied on top of an object already created with that size.
            LicenseParameters parameters = new LicenseParameters(size);
            parameters.FromXmlString(xml);
            return parameters;
        }

        internal static bool VerifySignature(LicenseParameters parameters, byte[] data, byte[] signature)
        {
            // The check is delegated entirely, and its boolean is returned unchanged.
            return parameters.gWmNdfFgAA(data, signature);
        }

        internal static byte[] ReadFileBytes(string path)
        {
            byte[] data;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int offset = 0;
                // The whole file is read into one buffer sized from the stream length. The loop
                // handles Read returning fewer bytes than asked by moving the offset forward until
                // nothing remains.
                int remaining = (int)stream.Length;
                data = new byte[remaining];
                while (remaining > 0)
                {
                    int read = stream.Read(data, offset, remaining);
                    offset += read;
                    remaining -= read;
                }
            }
            return data;
        }

        public static void WriteFileBytes(string path, byte[] data)
        {
            // FileMode.Create replaces an existing file's contents. FileShare.Read lets other
            // readers open the file while it is being written.
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                stream.Write(data, 0, data.Length);
            }
        }

        private static string ReadDeviceText(string device, string name)
        {
            // The target path is the device, a policy separator string and the name joined
            // together. The write path builds the same path, so reads and writes address the same
            // place.
            uint handle = CreateFile(device + Licensing.LicenseGuard.DecryptPolicyString(5572) + name, _SingletonService, 1, IntPtr.Zero, 3, 0, IntPtr.Zero);
            // A handle equal to uint.MaxValue is treated as failure and raises an exception
            // carrying only the device string.
            if (handle != uint.MaxValue)
            {
                uint size = GetFileSize(handle, IntPtr.Zero);
                byte[] buffer = new byte[(int)size];
                uint bytesRead = 0;
                ReadFile(handle, buffer, size, ref bytesRead, IntPtr.Zero);
                CloseHandle(handle);
                // The whole buffer is decoded as ASCII, sized from the reported file size rather
                // than from bytesRead.
                return Encoding.ASCII.GetString(buffer, 0, buffer.Length);
            }
            else
            {
                throw new Exception(device);
            }
        }

        private static uint WriteDeviceBytes(string text, string device, string name)
        {
            uint written = 0;
            byte[] sequenceA = Encoding.ASCII.GetBytes(text);
            uint handle = CreateFile(device + Licensing.LicenseGuard.DecryptPolicyString(5572) + name, _MethodService, 2, IntPtr.Zero, 2, 0, IntPtr.Zero);
            // Only WriteFile's result is checked here, and the handle is closed before that result
            // decides between 0 and the count of bytes written.
            bool ok = WriteFile(handle, sequenceA, (uint)sequenceA.Length, ref written, IntPtr.Zero);
            CloseHandle(handle);
            if (!ok)
            {
                return 0;
            }
            return written;
        }

        private static string GetBoardSerial()
        {
            // The flag is set after the queries whether or not they succeeded, so a failed lookup
            // is not retried and later calls return the cached value.
            if (!m_DecoratorService)
            {
                try
                {
                    string r = string.Empty;
                    ConfigurationBase settings = new WmiQuery(Licensing.LicenseGuard.DecryptPolicyString(5578), Licensing.LicenseGuard.DecryptPolicyString(5612)).ExecuteQuery();
                    // The first pass keeps the first non-empty value of one property, skipping
                    // records that throw while being read.
                    foreach (IConfiguration setRecord in settings)
                    {
                        if (r == string.Empty)
                        {
                            try
                            {
                                if (setRecord[Licensing.LicenseGuard.DecryptPolicyString(5612)] != null)
                                {
                                    r = setRecord[Licensing.LicenseGuard.DecryptPolicyString(5612)].ToString();
                                    if (r.Length == 0)
                                    {
                                        r = string.Empty;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    tokenizerService = r;
                    // The second pass walks the same result set for a different property and
                    // stores it separately, for GetBoardTag to prefer.
                    foreach (IConfiguration setRecord in settings)
                    {
                        if (m_DicService == string.Empty)
                        {
                            try
                            {
                                if (setRecord[Licensing.LicenseGuard.DecryptPolicyString(5638)] != null)
                                {
                                    m_DicService = setRecord[Licensing.LicenseGuard.DecryptPolicyString(5638)].ToString();
                                    if (m_DicService.Length == 0)
                                    {
                                        m_DicService = string.Empty;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                }
                catch { }
                m_DecoratorService = true;
            }
            if (tokenizerService == string.Empty)
            {
                tokenizerService = "";
            }
            return tokenizerService;
        }

        private static string GetBoardTag()
        {
            // Called only for its side effect of filling the cache. The second property wins when
            // it is non-empty; otherwise the first-pass value is returned.
            GetBoardSerial();
            if (string.IsNullOrEmpty(m_DicService))
            {
                return tokenizerService;
            }
            else
            {
                return m_DicService;
            }
        }

        private static string GetProcessorId()
        {
            if (!predicateService)
            {
                // The flag is raised before the query runs, so an exception inside the query still
                // marks the lookup as done and leaves the cached values as they were.
                predicateService = true;
                try
                {
                    ConfigurationBase s = QueryWmi(Licensing.LicenseGuard.DecryptPolicyString(5674));
                    // Three properties of the same result set are joined in a fixed order. The
                    // plain reader fills the primary cache and the suffix-preferring reader fills
                    // the alternative one.
                    callbackService = GetPropertyValue(s, Licensing.LicenseGuard.DecryptPolicyString(5708)) + GetPropertyValue(s, Licensing.LicenseGuard.DecryptPolicyString(5726)) + GetPropertyValue(s, Licensing.LicenseGuard.DecryptPolicyString(5754));
                    strategyService = GetPropertyValueFallback(s, Licensing.LicenseGuard.DecryptPolicyString(5708)) + GetPropertyValueFallback(s, Licensing.LicenseGuard.DecryptPolicyString(5726)) + GetPropertyValueFallback(s, Licensing.LicenseGuard.DecryptPolicyString(5754));
                }
                catch { }
                if (callbackService == string.Empty)
                {
                    callbackService = "";
                }
            }
            return callbackService;
        }
        private static string GetProcessorAlt()
        {
            // Same pattern as GetBoardTag: the alternative value is returned if non-empty,
            // otherwise the primary one.
            GetProcessorId();
            if (string.IsNullOrEmpty(strategyService))
            {
                return callbackService;
            }
            else
            {
                return strategyService;
            }
        }
        private static string GetDiskSerial()
        {
            if (!_ConfigurationService)
            {
                try
                {
                    // The query below runs only when GetMacString returns an empty string.
                    string WUIDXpath = GetMacString();
                    if (WUIDXpath.Length == 0)
                    {
                        WUIDXpath = string.Empty;
                        WmiQuery enumSettings = new WmiQuery(Licensing.LicenseGuard.DecryptPolicyString(5782));
                        foreach (IConfiguration setRecord in enumSettings.ExecuteQuery())
                        {
                            // The scan stops at the first record whose matching property equals
                            // the policy value and whose target property is non-empty. That value
                            // is uppercased and the separator string is stripped from it.
                            if (WUIDXpath != string.Empty) break;
                            try
                            {
                                if (setRecord[Licensing.LicenseGuard.DecryptPolicyString(5852)] != null && setRecord[Licensing.LicenseGuard.DecryptPolicyString(5852)].ToString().ToLower() == Licensing.LicenseGuard.DecryptPolicyString(5874))
                                {
                                    if (setRecord[Licensing.LicenseGuard.DecryptPolicyString(5886)] != null)
                                    {
                                        if (setRecord[Licensing.LicenseGuard.DecryptPolicyString(5886)].ToString().Length > 0)
                                        {
                                            WUIDXpath = setRecord[Licensing.LicenseGuard.DecryptPolicyString(5886)].ToString().ToUpper();
                                            WUIDXpath = WUIDXpath.Replace(Licensing.LicenseGuard.DecryptPolicyString(5572), "");
                                        }
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    m_TagService = WUIDXpath;
                }
                catch { }
                _ConfigurationService = true;
            }
            if (m_TagService == string.Empty)
            {
                m_TagService = "";
            }
            return m_TagService;
        }

        internal static bool IsKnownAddress(string address)
        {
            // Entries are added only by GetNetworkAddress, keyed by two hex-formatted hash bytes
            // per adapter. Before that method runs, every lookup returns false.
            if (m_StateService.Contains(address))
            {
                return true;
            }
            return false;
        }

        private static string GetNetworkAddress()
        {
            if (!m_ModelService)
            {
                try
                {
                    List<string> ethernetList = new List<string>();
                    // Collects identifiers from query records whose first property contains a
                    // policy substring, with the separator removed, so they can be compared with
                    // the separator-free form that GetPhysicalAddress().ToString() produces.
                    ConfigurationBase pnpSet = new WmiQuery(Licensing.LicenseGuard.DecryptPolicyString(5910), Licensing.LicenseGuard.DecryptPolicyString(5954), Licensing.LicenseGuard.DecryptPolicyString(6002)).ExecuteQuery();
                    foreach (IConfiguration set in pnpSet)
                    {
                        if (set[Licensing.LicenseGuard.DecryptPolicyString(6118)] != null)
                        {
                            if (set[Licensing.LicenseGuard.DecryptPolicyString(6118)].ToString().Contains(Licensing.LicenseGuard.DecryptPolicyString(6144)))
                            {
                                if (set[Licensing.LicenseGuard.DecryptPolicyString(6156)] != null)
                                {
                                    string ethernet = set[Licensing.LicenseGuard.DecryptPolicyString(6156)].ToString().Replace(Licensing.LicenseGuard.DecryptPolicyString(5572), "");
                                    ethernetList.Add(ethernet);
                                }
                            }
                        }
                    }
                    string preferredMac = "";
                    int lowestIndex = int.MaxValue;
                    string ethernetMAC = "";
                    // Only Ethernet-type adapters that support IPv4 are considered. Each one is
                    // registered in the known-address table, whether or not it matches the query
                    // list.
                    foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                             adapter.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx ||
                             adapter.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
                        {
                            if (adapter.Supports(NetworkInterfaceComponent.IPv4))
                            {
                                string adapterMAC = adapter.GetPhysicalAddress().ToString();
                                try
                                {
                                    if (adapterMAC != null && adapterMAC.Length > 0)
                                    {
                                        ethernetMAC = "";
                                        if (adapterMAC.Length > 0)
                                        {
                                            // Hex characters are regrouped in pairs joined by the
                                            // separator. For example "001122334455" becomes six
                                            // two-character groups; an odd trailing character
                                            // would be dropped by the integer division.
                                            for (int i = 0; i < (adapterMAC.Length / 2); i++)
                                            {
                                                if (i > 0)
                                                {
                                                    ethernetMAC = ethernetMAC + Licensing.LicenseGuard.DecryptPolicyString(3194);
                                                }
                                                ethernetMAC = ethernetMAC + adapterMAC.Substring(i * 2, 2);
                                            }
                                            byte[] aBytes = Licensing.LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(ethernetMAC));
                                            // Only bytes 3 and 11 of the hash are kept. Two
                                            // adapters giving the same code would make the Add
                                            // throw if the table rejects duplicates, and the
                                            // surrounding catch would then skip just that
                                            // registration.
                                            string sx = aBytes[3].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                                            sx += aBytes[11].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                                            m_StateService.Add(sx, sx);
                                        }
                                    }
                                }
                                catch { }
                                // Among adapters found in the query list, the one with the
                                // smallest IPv4 interface index is chosen. A tie keeps the first
                                // one seen, because the comparison is strict.
                                if (ethernetList.Contains(adapterMAC))
                                {
                                    IPv4InterfaceProperties p = adapter.GetIPProperties().GetIPv4Properties();
                                    if (p != null)
                                    {
                                        if (p.Index < lowestIndex)
                                        {
                                            lowestIndex = p.Index;
                                            preferredMac = adapterMAC;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    ethernetMAC = "";
                    if (preferredMac.Length > 0)
                    {
                        // The chosen address is rebuilt in the same paired and separated form used
                        // for the hashes above, and that form is cached.
                        for (int i = 0; i < (preferredMac.Length / 2); i++)
                        {
                            if (i > 0)
                            {
                                ethernetMAC = ethernetMAC + Licensing.LicenseGuard.DecryptPolicyString(3194);
                            }
                            ethernetMAC = ethernetMAC + preferredMac.Substring(i * 2, 2);
                        }
                        m_MappingService = ethernetMAC;
                    }
                    else
                    {
                        // With no matching adapter, or if anything above throws, the result falls
                        // back to GetDiskSerial and is cached under this method's flag.
                        m_MappingService = GetDiskSerial();
                    }
                }
                catch
                {
                    m_MappingService = GetDiskSerial();
                }
                m_ModelService = true;
                if (m_MappingService == string.Empty)
                {
                    m_MappingService = "";
                }
            }
            return m_MappingService;
        }

        /// <summary>
        /// Returns the property's text from the first record whose value is not null. A null value
        /// throws on ToString, the catch clears it and the scan moves on. A non-null value that
        /// converts to an empty string still stops the scan.
        /// </summary>
        internal static string GetPropertyValue(ConfigurationBase records, string property)
        {
            string value = "";
            try
            {
                foreach (IConfiguration record in records)
                {
                    if (value == "")
                    {
                        try
                        {
                            value = (string)record[property].ToString();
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

        internal static string GetPropertyValueFallback(ConfigurationBase records, string property)
        {
            string value = "";
            // A suffixed variant of the property is tried first. Only its first non-null value
            // counts, and an empty result falls through to the plain property.
            string fallbackKey = property + Licensing.LicenseGuard.DecryptPolicyString(6180);
            try
            {
                foreach (IConfiguration record in records)
                {
                    if (value == "")
                    {
                        try
                        {
                            if (record[fallbackKey] != null)
                            {
                                value = (string)record[fallbackKey].ToString();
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
            // This second loop repeats GetPropertyValue's logic on the plain property name.
            try
            {
                foreach (IConfiguration record in records)
                {
                    if (value == "")
                    {
                        try
                        {
                            value = (string)record[property].ToString();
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

        internal static ConfigurationBase QueryWmi(string queryText)
        {
            WmiQuery query = new WmiQuery(queryText);
            return query.ExecuteQuery();
        }

        private static string GetBiosSerial()
        {
            if (!m_RulesService)
            {
                try
                {
                    // The flag is raised inside the try before the query runs, so failure is
                    // recorded as done and not retried.
                    m_RulesService = true;
                    ConfigurationBase c = QueryWmi(Licensing.LicenseGuard.DecryptPolicyString(6194));
                    // Four properties are joined in a fixed order for each cache. The alternative
                    // cache prefers each property's suffixed variant.
                    bridgeService = GetPropertyValue(c, Licensing.LicenseGuard.DecryptPolicyString(5726)) + GetPropertyValue(c, Licensing.LicenseGuard.DecryptPolicyString(6218)) + GetPropertyValue(c, Licensing.LicenseGuard.DecryptPolicyString(6256)) + GetPropertyValue(c, Licensing.LicenseGuard.DecryptPolicyString(6282));
                    m_ItemService = GetPropertyValueFallback(c, Licensing.LicenseGuard.DecryptPolicyString(5726)) + GetPropertyValueFallback(c, Licensing.LicenseGuard.DecryptPolicyString(6218)) + GetPropertyValueFallback(c, Licensing.LicenseGuard.DecryptPolicyString(6256)) + GetPropertyValueFallback(c, Licensing.LicenseGuard.DecryptPolicyString(6282));
                }
                catch
                {
                    bridgeService = "";
                }
            }
            return bridgeService;
        }

        private static string GetBiosAlt()
        {
            // The alternative joined value is returned if non-empty, otherwise the primary one.
            GetBiosSerial();
            if (string.IsNullOrEmpty(m_ItemService))
            {
                return bridgeService;
            }
            else
            {
                return m_ItemService;
            }
        }

        private static string GetSystemUuid()
        {
            if (!connectionService)
            {
                try
                {
                    connectionService = true;
                    ConfigurationBase uuidSet = QueryWmi(Licensing.LicenseGuard.DecryptPolicyString(6300));
                    // Only one property is read. The alternative cache holds its suffixed variant,
                    // when that variant is present and non-empty.
                    _CodeService = GetPropertyValue(uuidSet, Licensing.LicenseGuard.DecryptPolicyString(5754));
                    clientService = GetPropertyValueFallback(uuidSet, Licensing.LicenseGuard.DecryptPolicyString(5754));
                }
                catch
                {
                    _CodeService = "";
                }
            }
            return _CodeService;
        }

        private static string GetSystemUuidAlt()
        {
            // Fills the cache if needed, then prefers the alternative value when it is non-empty.
            GetSystemUuid();
            if (string.IsNullOrEmpty(clientService))
            {
                return _CodeService;
            }
            else
            {
                return clientService;
            }
        }

        private static string GetFallbackSerial()
        {
            // A repeat call returns the cached value. On the first call, a search that finds
            // nothing returns "" directly.
            if (_RefService)
            {
                return _IndexerService;
            }
            _RefService = true;
            _IndexerService = "";
            try
            {
                ArrayList shaCifUniqueIdCandidateArray = new ArrayList();
                WmiQuery candidateQuery = new WmiQuery(Licensing.LicenseGuard.DecryptPolicyString(6346));
                foreach (IConfiguration shaCifUniqueIdCandidate in candidateQuery.ExecuteQuery())
                {
                    // Keeps the first property of every record whose second property is present
                    // and differs from both excluded policy values. Candidates are kept in query
                    // order.
                    if (shaCifUniqueIdCandidate[Licensing.LicenseGuard.DecryptPolicyString(6408)] != null)
                    {
                        if (shaCifUniqueIdCandidate[Licensing.LicenseGuard.DecryptPolicyString(6428)] != null)
                        {
                            if (shaCifUniqueIdCandidate[Licensing.LicenseGuard.DecryptPolicyString(6428)].ToString() != Licensing.LicenseGuard.DecryptPolicyString(6458) && shaCifUniqueIdCandidate[Licensing.LicenseGuard.DecryptPolicyString(6428)].ToString() != Licensing.LicenseGuard.DecryptPolicyString(6468))
                            {
                                shaCifUniqueIdCandidateArray.Add(shaCifUniqueIdCandidate[Licensing.LicenseGuard.DecryptPolicyString(6408)].ToString());
                            }
                        }
                    }
                }
                WmiQuery serialQuery = new WmiQuery(Licensing.LicenseGuard.DecryptPolicyString(6480));
                ConfigurationBase serialSet = serialQuery.ExecuteQuery();
                // Candidates are tried in order against the second result set. The first matched
                // record with a usable value wins and is cached after trimming.
                foreach (string shaCifUniqueIdCandidate in shaCifUniqueIdCandidateArray)
                {
                    foreach (IConfiguration record in serialSet)
                    {
                        if (record[Licensing.LicenseGuard.DecryptPolicyString(6550)] != null && record[Licensing.LicenseGuard.DecryptPolicyString(6550)].ToString() == shaCifUniqueIdCandidate && record[Licensing.LicenseGuard.DecryptPolicyString(5754)] != null)
                        {
                            object cy0ShaCifUniqueId = record[Licensing.LicenseGuard.DecryptPolicyString(5754)];
                            if (cy0ShaCifUniqueId == null)
                            {
                                break;
                            }
                            // An empty value, or one starting with U+001F, ends the search for
                            // this candidate only; the outer loop goes on to the next candidate.
                            if (cy0ShaCifUniqueId.ToString() == string.Empty)
                            {
                                break;
                            }
                            if (cy0ShaCifUniqueId.ToString()[0] == Convert.ToChar(31))
                            {
                                break;
                            }
                            _IndexerService = cy0ShaCifUniqueId.ToString().Trim();
                            return _IndexerService;
                        }
                    }
                }
            }
            catch
            {
                _IndexerService = "";
            }
            return "";
        }
        internal static bool IsKnownHash(string hash)
        {
            // Only a membership test on the table's keys; nothing shown here adds entries to it.
            if (repositoryService.Contains(hash))
            {
                return true;
            }
            return false;
        }
    }
}
