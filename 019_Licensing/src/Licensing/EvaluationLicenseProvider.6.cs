/*
 * Derives machine-bound license key strings and gathers the hardware and file data they depend on.
 * BuildLicenseKey takes an identity string from a cache or from WMI query results tried in turn.
 * It appends a tag and the caller's prefix, passes the text through EncryptToBase64, optionally
 * scrambles the bytes with MixBytes, and formats the first 16 bytes as hex between fixed S and E
 * marker blocks. Each Load* method runs its WMI or network query behind a static boolean flag it
 * sets and caches results in static fields. The matching Get* method reads those fields,
 * preferring the "_1" variant when it is non-empty.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections;
using System.Net.NetworkInformation;
using System.Net;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Loader;
using Microsoft.Win32;

namespace Licensing
{
    internal partial class EvaluationLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Builds a key from the tag text alone, with no hardware data and no MixBytes step, so the
        /// same prefix always yields the same key. A null prefix throws at prefix.Length, and
        /// EncryptToBase64 must yield text whose UTF-16 bytes number at least 16, or the hex loop
        /// throws IndexOutOfRangeException.
        /// </summary>
        internal static void ComputeHashedKey(String prefix, out String key)
        {
            String text = "<ApplicationSettings><RegistryTag>";
            if (prefix.Length > 0)
            {
                text = prefix + text;
            }
            text = EncryptToBase64(text);
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
            text = "";
            // Each byte is written with "X" and no padding, so 0x0A becomes "A" and 0xFF becomes
            // "FF". The hex part is therefore 16 to 32 characters, and keys differ in length.
            for (int i = 0; i < 16; i++)
            {
                text = text + bytes[i].ToString("X");
            }
            // The four inserts all land inside the leading 26-character block, whatever the hex
            // length. Traced: after Insert(9) the block is S, 8 '#', '-', 16 '#', S; Insert(14),
            // (19) and (24) each split off four more '#', giving "S########-####-####-####-####S"
            // followed by the hex and the E block.
            text = "S########################S" + text + "E########################E";
            text = text.Insert(9, "-");
            text = text.Insert(14, "-");
            text = text.Insert(19, "-");
            text = text.Insert(24, "-");
            key = text;
        }
        /// <summary>
        /// Same key layout as ComputeHashedKey, but the text includes the machine identity from
        /// BuildLicenseKey, and the bytes are scrambled by MixBytes before the hex step.
        /// </summary>
        internal static void ComputeSaltedKey(String prefix, out String key)
        {
            BuildLicenseKey(prefix, true, out key);
        }
        private static void BuildLicenseKey(String prefix, Boolean mix, out String key)
        {
            String text = "";
            // A cached identity is used only if it has at least 29 characters; shorter or null
            // values fall through to the hardware queries.
            if (m_IndexerWrapper != null && m_IndexerWrapper.Length >= 29)
            {
                text = m_IndexerWrapper;
            }
            else
            {
                // The next source is tried only when the previous call throws. An empty string
                // returned by LoadBoardInfo is kept and does not lead to LoadFallbackSerial. If
                // all three throw, the key is built from the tag and prefix alone.
                try
                {
                    text = LoadBoardInfo();
                }
                catch
                {
                    try
                    {
                        text = LoadFallbackSerial();
                    }
                    catch
                    {
                        try
                        {
                            text = LoadBiosInfo();
                        }
                        catch
                        {
                            text = "";
                        }
                    }
                }
            }
            // The prefix goes in front of the identity, so the hashed text reads prefix, identity,
            // tag.
            text += "<ApplicationSettings><DongleTag>";
            if (prefix.Length > 0)
            {
                text = prefix + text;
            }
            text = EncryptToBase64(text);
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
            if (mix)
            {
                bytes = MixBytes(bytes);
            }
            text = "";
            // Needs at least 16 bytes after encryption and mixing. MixBytes keeps the length, so
            // the mix step does not change this requirement.
            for (int i = 0; i < 16; i++)
            {
                text = text + bytes[i].ToString("X");
            }
            text = "S########################S" + text + "E########################E";
            text = text.Insert(9, "-");
            text = text.Insert(14, "-");
            text = text.Insert(19, "-");
            text = text.Insert(24, "-");
            key = text;
        }
        /// <summary>
        /// Returns an array of the same length whose bytes depend on the whole input, because the
        /// 64-bit state is first folded over every byte by xor then multiply. The output is fully
        /// determined by the input, so equal inputs give equal keys.
        /// </summary>
        private static byte[] MixBytes(byte[] data)
        {
            ulong hash = 14695981039346656037;
            foreach (byte value in data)
            {
                hash = hash ^ value;
                hash = hash * 1099511628211;
            }
            byte[] result = new byte[data.Length];
            // Per byte, the state is advanced by three xor-shifts and multiplied. The low byte of
            // that product is xored into the data together with i * 131. Only the low 8 bits
            // survive the byte cast: for i = 2, 262 is 0x106 and contributes 0x06.
            for (int i = 0; i < data.Length; i++)
            {
                hash = hash ^ (hash >> 12);
                hash = hash ^ (hash << 25);
                hash = hash ^ (hash >> 27);
                ulong mixed = hash * 2685821657736338717;
                result[i] = (byte)((data[i] ^ (byte)mixed) ^ (i * 131));
            }
            return result;
        }
        /// <summary>
        /// Returns the byte count from WriteTextFile, or 0 if it throws. Callers cannot tell a
        /// failed write from an empty one.
        /// </summary>
        internal static UInt32 WriteTextFileSafe(String directory, String fileName, String content)
        {
            try
            {
                return WriteTextFile(content, directory, fileName);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Returns "" on any exception, including the one ReadTextFile throws when the file cannot
        /// be opened.
        /// </summary>
        internal static String ReadTextFileSafe(String directory, String fileName)
        {
            try
            {
                return ReadTextFile(directory, fileName);
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// The keySize passed here must match the key the XML describes; the parsing itself is done
        /// by LicenseInfo.FromXmlString.
        /// </summary>
        internal static EvaluationLicenseProvider.LicenseInfo LoadLicenseInfo(String xml, Int32 keySize)
        {
            var info = new EvaluationLicenseProvider.LicenseInfo(keySize);
            info.FromXmlString(xml);
            return info;
        }
        internal static bool VerifySignature(EvaluationLicenseProvider.LicenseInfo info, byte[] data, Byte[] signature)
        {
            // Returns whatever info.gWmNdfFgAA reports for this data and signature pair.
            return info.gWmNdfFgAA(data, signature);
        }
        /// <summary>
        /// Allocates the whole file length up front and loops, because a single Read may return
        /// fewer bytes than requested.
        /// </summary>
        internal static byte[] ReadAllBytes(String path)
        {
            byte[] data;
            using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                int offset = 0;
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
        public static void WriteAllBytes(String path, byte[] data)
        {
            // FileMode.Create truncates an existing file, so the file holds exactly data
            // afterwards.
            using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
            {
                stream.Write(data, 0, data.Length);
            }
        }
        private static String ReadTextFile(String directory, String fileName)
        {
            // The path is joined with a literal backslash. A handle equal to 0xFFFFFFFF is treated
            // as failure and turned into an Exception whose message is the directory.
            UInt32 handle = CreateFile(directory + "\\" + fileName, adapterWrapper, 1, IntPtr.Zero, 3, 0, IntPtr.Zero);
            if (handle != 0xFFFFFFFF)
            {
                UInt32 size = GetFileSize(handle, IntPtr.Zero);
                Byte[] buffer = new Byte[size];
                UInt32 bytesRead = 0;
                ReadFile(handle, buffer, size, ref bytesRead, IntPtr.Zero);
                CloseHandle(handle);
                // Decodes the whole buffer of the reported file size as ASCII, so bytes above 0x7F
                // do not keep their original characters.
                return System.Text.Encoding.ASCII.GetString(buffer, 0, buffer.Length);
            }
            throw new Exception(directory);
        }
        private static UInt32 WriteTextFile(String content, String directory, String fileName)
        {
            UInt32 bytesWritten = 0;
            // ASCII encoding replaces any non-ASCII character with '?', so such content is not
            // written back as given.
            Byte[] buffer = System.Text.Encoding.ASCII.GetBytes(content);
            UInt32 handle = CreateFile(directory + "\\" + fileName, _ListenerWrapper, 2, IntPtr.Zero, 2, 0, IntPtr.Zero);
            bool written = WriteFile(handle, buffer, (UInt32)buffer.Length, ref bytesWritten, IntPtr.Zero);
            CloseHandle(handle);
            // Returns 0 when WriteFile reports failure, otherwise the count it reported.
            if (!written)
            {
                return 0;
            }
            return bytesWritten;
        }
        /// <summary>
        /// Despite its name, this queries Win32_DiskDrive. It caches the first non-empty
        /// SerialNumber in predicateWrapper and the first non-empty Model in _EventWrapper. The
        /// flag is set even when the query throws, so a failure is never retried.
        /// </summary>
        private static String LoadBiosInfo()
        {
            if (!helperWrapper)
            {
                try
                {
                    String serial = String.Empty;
                    EvaluationLicenseProvider.IFeatureSequence results = new EvaluationLicenseProvider.WmiQuery("Win32_DiskDrive", "SerialNumber").Query();
                    foreach (EvaluationLicenseProvider.IFeatureCollection item in results)
                    {
                        // Once a serial is found the loop breaks. Items whose property is missing
                        // or whose indexer throws are skipped.
                        if (serial == String.Empty)
                        {
                            try
                            {
                                if (item["SerialNumber"] != null)
                                {
                                    serial = item["SerialNumber"].ToString();
                                    if (serial.Length == 0)
                                    {
                                        serial = String.Empty;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    predicateWrapper = serial;
                    // The same results are enumerated a second time. The Model is filled only
                    // while _EventWrapper equals String.Empty, so a value cached earlier is kept.
                    foreach (EvaluationLicenseProvider.IFeatureCollection item in results)
                    {
                        if (_EventWrapper == String.Empty)
                        {
                            try
                            {
                                if (item["Model"] != null)
                                {
                                    _EventWrapper = item["Model"].ToString();
                                    if (_EventWrapper.Length == 0)
                                    {
                                        _EventWrapper = String.Empty;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
                helperWrapper = true;
            }
            if (predicateWrapper == String.Empty)
            {
                predicateWrapper = "";
            }
            return predicateWrapper;
        }
        /// <summary>
        /// Returns the cached Model if set, else the serial from the same query.
        /// </summary>
        private static String GetBiosVersion()
        {
            LoadBiosInfo();
            if (String.IsNullOrEmpty(_EventWrapper))
            {
                return predicateWrapper;
            }
            return _EventWrapper;
        }
        /// <summary>
        /// Queries Win32_PhysicalMedia. The flag is set before the query, so a thrown query leaves
        /// the cached strings as they were and is not repeated.
        /// </summary>
        private static String LoadBoardInfo()
        {
            if (!collectionWrapper)
            {
                collectionWrapper = true;
                try
                {
                    EvaluationLicenseProvider.IFeatureSequence results = RunQuery("Win32_PhysicalMedia");
                    // The same first SerialNumber is read three times and concatenated, so a
                    // serial "AB12" gives "AB12AB12AB12". m_CandidateWrapper does the same with
                    // the "_1" lookup.
                    m_ThreadWrapper = GetPropertyValue(results, "SerialNumber") + GetPropertyValue(results, "SerialNumber") + GetPropertyValue(results, "SerialNumber");
                    m_CandidateWrapper = GetPropertyValueOrFallback(results, "SerialNumber") + GetPropertyValueOrFallback(results, "SerialNumber") + GetPropertyValueOrFallback(results, "SerialNumber");
                }
                catch
                {
                }
                if (m_ThreadWrapper == String.Empty)
                {
                    m_ThreadWrapper = "";
                }
            }
            return m_ThreadWrapper;
        }
        /// <summary>
        /// Prefers the "_1"-based value; falls back to the plain serial string when it is null or
        /// empty.
        /// </summary>
        private static String GetBoardSerial()
        {
            LoadBoardInfo();
            if (String.IsNullOrEmpty(m_CandidateWrapper))
            {
                return m_ThreadWrapper;
            }
            return m_CandidateWrapper;
        }
        /// <summary>
        /// Takes the address from GetMacAddress. When that is empty it scans Win32_NetworkAdapter
        /// for the first item whose AdapterTypeID is "0" and that has a non-empty MACAddress. That
        /// address is upper-cased and stripped of backslashes, and the result is cached in
        /// m_InterpreterWrapper.
        /// </summary>
        private static String LoadProcessorId()
        {
            if (!invocationWrapper)
            {
                try
                {
                    String address = GetMacAddress();
                    if (address.Length == 0)
                    {
                        address = String.Empty;
                        EvaluationLicenseProvider.WmiQuery query = new EvaluationLicenseProvider.WmiQuery("Win32_NetworkAdapter");
                        foreach (EvaluationLicenseProvider.IFeatureCollection item in query.Query())
                        {
                            // Stops at the first matching adapter; later adapters are still
                            // enumerated but not examined.
                            if (address != String.Empty)
                            {
                                break;
                            }
                            try
                            {
                                if (item["AdapterTypeID"] != null && item["AdapterTypeID"].ToString().ToLower() == "0" && item["MACAddress"] != null && item["MACAddress"].ToString().Length > 0)
                                {
                                    address = item["MACAddress"].ToString().ToUpper();
                                    address = address.Replace("\\", "");
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    m_InterpreterWrapper = address;
                }
                catch
                {
                }
                invocationWrapper = true;
            }
            if (m_InterpreterWrapper == String.Empty)
            {
                m_InterpreterWrapper = "";
            }
            return m_InterpreterWrapper;
        }
        /// <summary>
        /// Looks up a two-part hex hash in parameterWrapper. LoadMacAddress adds entries to it, and
        /// only on its first run.
        /// </summary>
        internal static bool HasMacHash(String hash)
        {
            if (parameterWrapper.Contains(hash))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Picks one NIC address and caches it in _RegWrapper. IP-enabled SettingIDs come from WMI;
        /// Ethernet NICs with IPv4 are scanned, and among those whose raw physical address is in
        /// that list, the lowest IPv4 interface index wins. If none matches, or anything throws,
        /// LoadProcessorId supplies the value.
        /// </summary>
        private static String LoadMacAddress()
        {
            if (!workerWrapper)
            {
                try
                {
                    List<string> settingIds = new List<string>();
                    EvaluationLicenseProvider.WmiQuery query = new EvaluationLicenseProvider.WmiQuery("Win32_NetworkAdapterConfiguration", "SettingID", "IPEnabled=true");
                    foreach (EvaluationLicenseProvider.IFeatureCollection item in query.Query())
                    {
                        if (item["IPEnabled"] != null && item["IPEnabled"].ToString().Contains("True"))
                        {
                            if (item["SettingID"] != null)
                            {
                                String settingId = item["SettingID"].ToString().Replace("\\", "");
                                settingIds.Add(settingId);
                            }
                        }
                    }
                    String bestAddress = "";
                    int bestIndex = Int32.MaxValue;
                    String formatted = "";
                    foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        // Only the three Ethernet interface types are considered; wireless and
                        // other types never contribute.
                        if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet || nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx || nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
                        {
                            if (nic.Supports(NetworkInterfaceComponent.IPv4))
                            {
                                String address = nic.GetPhysicalAddress().ToString();
                                try
                                {
                                    if (address != null && address.Length > 0) 
                                    {
                                        formatted = "";
                                        if (address.Length > 0) {
                                            // Pairs of hex digits are joined with dashes, so
                                            // "001A2B3C4D5E" becomes "00-1A-2B-3C-4D-5E".
                                            for (int i = 0; i < address.Length / 2; i++)
                                            {
                                                if (i > 0)
                                                {
                                                    formatted += "-";
                                                }
                                                formatted += address.Substring(i * 2, 2);
                                            }
                                            // The hash input is the UTF-16 bytes of the dashed
                                            // address. Only bytes 3 and 11 of the result are kept,
                                            // each as unpadded hex, so the stored string is two to
                                            // four characters.
                                            var hashBytes = ResourceStrings.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(formatted));
                                            var hashText = hashBytes[3].ToString("X");
                                            hashText += hashBytes[11].ToString("X");                                                    
                                            parameterWrapper.Add(hashText, hashText);                        
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                // The comparison uses the undashed physical address against the
                                // stored SettingID strings.
                                if (settingIds.Contains(address)) 
                                {
                                    IPv4InterfaceProperties properties = nic.GetIPProperties().GetIPv4Properties();
                                    // A strictly lower index is required, so on a tie the NIC
                                    // enumerated first is kept.
                                    if (properties != null && properties.Index < bestIndex)
                                    {
                                        bestIndex = properties.Index;
                                        bestAddress = address;
                                    }
                                }
                            }
                        }
                    }
                    // The chosen address is reformatted with dashes the same way as the hashing
                    // step above.
                    formatted = "";
                    if (bestAddress.Length > 0)
                    {
                        for (int i = 0; i < bestAddress.Length / 2; i++)
                        {
                            if (i > 0) 
                            {
                                formatted += "-";
                            }
                            formatted += bestAddress.Substring(i * 2, 2);
                        }
                        _RegWrapper = formatted;
                    }
                    else
                    {
                        _RegWrapper = LoadProcessorId();
                    }
                }
                catch
                {
                    _RegWrapper = LoadProcessorId();
                }
                workerWrapper = true;
                if (_RegWrapper == String.Empty)
                {
                    _RegWrapper = "";
                }
            }
            return _RegWrapper;
        }
        /// <summary>
        /// Returns the property from the first item whose indexer and ToString both succeed, then
        /// stops. A null property value throws inside ToString and moves on to the next item. An
        /// empty sequence, or one where every item fails, yields "".
        /// </summary>
        internal static string GetPropertyValue(EvaluationLicenseProvider.IFeatureSequence results, string propertyName)
        {
            string value = "";
            try
            {
                foreach (EvaluationLicenseProvider.IFeatureCollection item in results)
                {
                    if (value == "")
                    {
                        try
                        {
                            value = item[propertyName].ToString();
                            break;
                        }
                        catch { value = ""; }
                    }
                }
            }
            catch { value = ""; }
            return value;
        }
        /// <summary>
        /// Tries propertyName + "_1" first, for example "SerialNumber_1", and returns it if any
        /// item gives a non-empty value. Otherwise it repeats the plain GetPropertyValue lookup on
        /// the same results.
        /// </summary>
        internal static string GetPropertyValueOrFallback(EvaluationLicenseProvider.IFeatureSequence results, string propertyName)
        {
            string value = "";
            string alternateName = propertyName + "_1";
            try
            {
                foreach (EvaluationLicenseProvider.IFeatureCollection item in results)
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
                        catch { value = ""; }
                    }
                }
            }
            catch { value = ""; }
            if (!String.IsNullOrEmpty(value))
            {
                return value;
            }
            try
            {
                foreach (EvaluationLicenseProvider.IFeatureCollection item in results)
                {
                    if (value == "")
                    {
                        try
                        {
                            value = item[propertyName].ToString();
                            break;
                        }
                        catch { value = ""; }
                    }
                }
            }
            catch { value = ""; }
            return value;
        }
        /// <summary>
        /// Creates a WmiQuery for the whole class and returns its results without filtering.
        /// </summary>
        internal static EvaluationLicenseProvider.IFeatureSequence RunQuery(string className)
        {
            EvaluationLicenseProvider.WmiQuery query = new EvaluationLicenseProvider.WmiQuery(className);
            return query.Query();
        }
        /// <summary>
        /// Queries Win32_Processor and concatenates SerialNumber, LoadPercentage, Name and
        /// SystemName in that order, once from plain and once from "_1" lookups. The flag is set
        /// first, so a failed query is not retried.
        /// </summary>
        private static String LoadSystemUuid()
        {
            if (!_TemplateWrapper)
            {
                try
                {
                    _TemplateWrapper = true;
                    EvaluationLicenseProvider.IFeatureSequence results = RunQuery("Win32_Processor");
                    authenticationWrapper = GetPropertyValue(results, "SerialNumber");
                    authenticationWrapper += GetPropertyValue(results, "LoadPercentage");
                    authenticationWrapper += GetPropertyValue(results, "Name");
                    authenticationWrapper += GetPropertyValue(results, "SystemName");
                    valueWrapper = GetPropertyValueOrFallback(results, "SerialNumber");
                    valueWrapper += GetPropertyValueOrFallback(results, "LoadPercentage");
                    valueWrapper += GetPropertyValueOrFallback(results, "Name");
                    valueWrapper += GetPropertyValueOrFallback(results, "SystemName");
                }
                catch
                {
                    // Only the plain value is cleared here; valueWrapper keeps whatever it held
                    // before the exception.
                    authenticationWrapper = "";
                }
            }
            return authenticationWrapper;
        }
        /// <summary>
        /// Prefers the "_1"-based concatenation when it is non-empty.
        /// </summary>
        private static String GetSystemUuid()
        {
            LoadSystemUuid();
            if (String.IsNullOrEmpty(valueWrapper))
            {
                return authenticationWrapper;
            }
            return valueWrapper;
        }
        /// <summary>
        /// Despite its name, this reads SerialNumber from Win32_BIOS into _RecordWrapper and its
        /// "_1" variant into errorWrapper.
        /// </summary>
        private static String LoadDiskSerial()
        {
            if (!managerWrapper)
            {
                try
                {
                    managerWrapper = true;
                    EvaluationLicenseProvider.IFeatureSequence results = RunQuery("Win32_BIOS");
                    _RecordWrapper = GetPropertyValue(results, "SerialNumber");
                    errorWrapper = GetPropertyValueOrFallback(results, "SerialNumber");
                }
                catch
                {
                    _RecordWrapper = "";
                }
            }
            return _RecordWrapper;
        }
        /// <summary>
        /// Prefers the "_1" serial when it is non-empty.
        /// </summary>
        private static string GetDiskSerial()
        {
            LoadDiskSerial();
            if (String.IsNullOrEmpty(errorWrapper))
            {
                return _RecordWrapper;
            }
            return errorWrapper;
        }
        private static String LoadFallbackSerial()
        {
            if (_AttributeWrapper)
            {
                return m_DefinitionWrapper;
            }
            _AttributeWrapper = true;
            m_DefinitionWrapper = "";
            try
            {
                ArrayList addresses = new ArrayList();
                EvaluationLicenseProvider.WmiQuery adapterQuery = new EvaluationLicenseProvider.WmiQuery("Win32_NetworkAdapterConfiguration");
                foreach (EvaluationLicenseProvider.IFeatureCollection item in adapterQuery.Query())
                {
                    if (item["MacAddress"] != null && item["IPAddress"] != null && item["IPAddress"].ToString() != "0.0.0.0" && item["IPAddress"].ToString() != "127.0.0.1")
                    {
                        addresses.Add(item["MacAddress"].ToString());
                    }
                }

                EvaluationLicenseProvider.WmiQuery interfaceQuery = new EvaluationLicenseProvider.WmiQuery("Win32_PerfRawData_Tcpip_NetworkInterface");
                EvaluationLicenseProvider.IFeatureSequence interfaces = interfaceQuery.Query();
                foreach (String address in addresses)
                {
                    foreach (EvaluationLicenseProvider.IFeatureCollection entry in interfaces)
                    {
                        if (entry["Name"] != null && entry["Name"].ToString() == address && entry["SerialNumber"] != null)
                        {
                            object value = entry["SerialNumber"];
                            // An empty serial, or one starting with character 0x1F, ends the
                            // search for this address only; the next collected address is then
                            // tried.
                            if (value == null || value.ToString() == String.Empty || value.ToString()[0] == Convert.ToChar(0x1f))
                            {
                                break;
                            }
                            m_DefinitionWrapper = value.ToString().Trim();
                            return m_DefinitionWrapper;
                        }
                    }
                }
            }
            catch
            {
                m_DefinitionWrapper = "";
            }
            // Reached when no address matched, or after an exception. The cache then holds "" for
            // later calls.
            return "";
        }
        /// <summary>
        /// Looks up a hash in repositoryWrapper; no entries are added to it here.
        /// </summary>
        internal static bool IsKnownHash(String hash)
        {
            if (repositoryWrapper.Contains(hash))
            {
                return true;
            }
            return false;
        }
    }
}
