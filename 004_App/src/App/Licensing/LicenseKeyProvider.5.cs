/*
 * Builds hardware-bound key strings from static machine-identifier caches and provides the file,
 * device-file and signature helpers used by the licensing code. Each identifier loader runs its
 * query once, guarded by a static flag, and stores its result in static fields. The Get* wrappers
 * prefer the value found under the suffixed property name when it is non-empty.
 * BuildHardwareKeyCore takes an identifier from _IteratorSerializer or from the first loader that
 * does not throw, adds a constant and the optional uri_string prefix, encodes the text, and
 * formats its first 16 bytes into a grouped key. LoadNetworkId also records short hash codes in
 * m_PredicateSerializer, which IsKnownNetworkKey checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;

namespace App.Licensing
{
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        /// <summary>
        /// Produces a key from a constant alone, optionally prefixed by uri_string, with no machine
        /// identifier and no scrambling; its formatting steps repeat those of BuildHardwareKeyCore,
        /// so a format change must be made in both.
        /// </summary>
        internal static void BuildHardwareKey(string uri_string, out string xml_uri_str_ne)
        {
            string text = CryptoHelpers.AlgorithmFactory.GetString(2276);
            // uri_string must not be null, since Length is read unguarded; an empty string skips
            // the prefix.
            if (uri_string.Length > 0)
            {
                text = uri_string + text;
            }
            text = EncryptToBase64(text);
            // Encoding.Unicode gives two bytes per character, so the encoded text must have at
            // least 8 characters or bytes[i] below throws IndexOutOfRangeException.
            byte[] bytes = Encoding.Unicode.GetBytes(text);
            text = "";
            // Only the first 16 bytes reach the key; each is formatted with the same format string
            // and appended in order.
            for (int i = 0; i < 16; i++)
            {
                string str = text;
                int num = bytes[i];
                text = str + num.ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
            }
            // The prefix is added before the separators, so the insert positions below count its
            // characters.
            text = CryptoHelpers.AlgorithmFactory.GetString(2360) + text + CryptoHelpers.AlgorithmFactory.GetString(2366);
            // Inserts run in ascending order and each index counts separators already inserted:
            // with a one-character separator, positions 9, 14, 19 and 24 leave four characters
            // between consecutive separators, and reordering these calls shifts every later group.
            text = text.Insert(9, CryptoHelpers.AlgorithmFactory.GetString(104));
            text = text.Insert(14, CryptoHelpers.AlgorithmFactory.GetString(104));
            text = text.Insert(19, CryptoHelpers.AlgorithmFactory.GetString(104));
            text = text.Insert(24, CryptoHelpers.AlgorithmFactory.GetString(104));
            xml_uri_str_ne = text;
        }

        /// <summary>
        /// Always passes legacy true, so this key's bytes go through ScrambleBytes before
        /// formatting.
        /// </summary>
        internal static void BuildSignedHardwareKey(string uri_string, out string xml_uri_str_nb)
        {
            BuildHardwareKeyCore(uri_string, legacy: true, out xml_uri_str_nb);
        }

        /// <summary>
        /// The identifier source is chosen in a fixed order, and the final text is uri_string +
        /// identifier + constant before encoding.
        /// </summary>
        private static void BuildHardwareKeyCore(string uri_string, bool legacy, out string xml_uri_str_ne)
        {
            string text = "";
            // A cached identifier is used only when it has at least 29 characters; a null or
            // shorter value sends control to the loaders.
            if (_IteratorSerializer != null && _IteratorSerializer.Length >= 29)
            {
                text = _IteratorSerializer;
            }
            else
            {
                // The next source is tried only when a loader throws. LoadProcessorIds and
                // LoadMacAddress catch their own query errors, so an empty string they return is
                // used as is.
                try
                {
                    text = LoadProcessorIds();
                }
                catch
                {
                    try
                    {
                        text = LoadMacAddress();
                    }
                    catch
                    {
                        try
                        {
                            text = LoadPrimarySerialNumber();
                        }
                        catch
                        {
                            // If every source throws, the identifier is empty and the key depends
                            // only on the constant and uri_string.
                            text = "";
                        }
                    }
                }
            }
            text += CryptoHelpers.AlgorithmFactory.GetString(2372);
            if (uri_string.Length > 0)
            {
                text = uri_string + text;
            }
            text = EncryptToBase64(text);
            byte[] array = Encoding.Unicode.GetBytes(text);
            // Scrambling runs over the whole array before truncation to 16 bytes, and the seed
            // depends on every byte, so text beyond the 16th byte can still change the key.
            if (legacy)
            {
                array = ScrambleBytes(array);
            }
            text = "";
            for (int i = 0; i < 16; i++)
            {
                string str = text;
                int num = array[i];
                text = str + num.ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
            }
            text = CryptoHelpers.AlgorithmFactory.GetString(2360) + text + CryptoHelpers.AlgorithmFactory.GetString(2366);
            text = text.Insert(9, CryptoHelpers.AlgorithmFactory.GetString(104));
            text = text.Insert(14, CryptoHelpers.AlgorithmFactory.GetString(104));
            text = text.Insert(19, CryptoHelpers.AlgorithmFactory.GetString(104));
            text = text.Insert(24, CryptoHelpers.AlgorithmFactory.GetString(104));
            xml_uri_str_ne = text;
        }

        /// <summary>
        /// Folds every input byte into a 64-bit seed by xor then multiply, then advances the seed
        /// with three xor-shifts per output byte and masks each byte with the low byte of the
        /// multiplied seed and of j * 131. Output length equals input length, and equal inputs give
        /// equal outputs. The multiplications rely on wrapping modulo 2^64; in a checked context
        /// they would throw OverflowException.
        /// </summary>
        private static byte[] ScrambleBytes(byte[] data)
        {
            ulong num = 14695981039346656037uL;
            for (int i = 0; i < data.Length; i++)
            {
                num ^= data[i];
                num *= 1099511628211L;
            }
            byte[] array = new byte[data.Length];
            for (int j = 0; j < data.Length; j++)
            {
                num ^= num >> 12;
                num ^= num << 25;
                num ^= num >> 27;
                ulong num2 = num * 2685821657736338717L;
                // Each byte cast keeps only the low 8 bits: for j = 2, j * 131 = 262 gives mask 6;
                // for j = 1 it gives 131.
                array[j] = (byte)(data[j] ^ (byte)num2 ^ (byte)(j * 131));
            }
            return array;
        }

        /// <summary>
        /// The arguments are reordered: s is the content, path the folder and val the name. Any
        /// exception yields 0, which is also the result of a failed write.
        /// </summary>
        internal static uint SafeWriteDeviceBytes(string path, string val, string s)
        {
            try
            {
                return WriteDeviceBytes(s, path, val);
            }
            catch
            {
                return 0u;
            }
        }

        /// <summary>
        /// Returns an empty string for any failure, including the exception ReadFileText throws
        /// when the open fails, so failure looks the same as an empty file.
        /// </summary>
        internal static string SafeReadFileText(string path, string val)
        {
            try
            {
                return ReadFileText(path, val);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// The constructor receives i, then the key parameters are loaded from the XML in str;
        /// exceptions from either call are not caught here.
        /// </summary>
        internal static RsaSignatureVerifier CreateRsaVerifier(string str, int i)
        {
            RsaSignatureVerifier verifier = new RsaSignatureVerifier(i);
            verifier.FromXmlString(str);
            return verifier;
        }

        /// <summary>
        /// Passes both arrays to VerifyData in the given order, so the caller must not swap them.
        /// </summary>
        internal static bool VerifySignature(RsaSignatureVerifier field1, byte[] field2, byte[] field3)
        {
            return field1.VerifyData(field2, field3);
        }

        /// <summary>
        /// Read may return fewer bytes than requested, so the loop advances the offset and shrinks
        /// the remaining count until the whole length is read. FileShare.Read lets other readers in
        /// while the stream is open but not writers.
        /// </summary>
        internal static byte[] ReadFileBytes(string key)
        {
            using FileStream fileStream = new FileStream(key, FileMode.Open, FileAccess.Read, FileShare.Read);
            int num = 0;
            int num2 = (int)fileStream.Length;
            byte[] array = new byte[num2];
            while (num2 > 0)
            {
                int num3 = fileStream.Read(array, num, num2);
                num += num3;
                num2 -= num3;
            }
            return array;
        }

        public static void WriteFileBytes(string fromPath, byte[] imgBytes)
        {
            using FileStream fileStream = new FileStream(fromPath, FileMode.Create, FileAccess.Write, FileShare.Read);
            fileStream.Write(imgBytes, 0, imgBytes.Length);
        }

        private static string ReadFileText(string s, string val)
        {
            // The path is s, a separator constant and val; the access mode comes from
            // m_PrototypeSerializer. A handle of uint.MaxValue is treated as failure and throws
            // with s as the message.
            uint num = CreateFile(s + CryptoHelpers.AlgorithmFactory.GetString(2456) + val, m_PrototypeSerializer, 1u, IntPtr.Zero, 3u, 0u, IntPtr.Zero);
            if (num != uint.MaxValue)
            {
                uint num2 = GetFileSize(num, IntPtr.Zero);
                // The buffer is sized by the reported file size, and the whole buffer is decoded
                // as ASCII, so bytes above 127 become '?'.
                byte[] array = new byte[num2];
                uint lpNumberOfBytesRead = 0u;
                ReadFile(num, array, num2, ref lpNumberOfBytesRead, IntPtr.Zero);
                CloseHandle(num);
                return Encoding.ASCII.GetString(array, 0, array.Length);
            }
            throw new Exception(s);
        }

        private static uint WriteDeviceBytes(string content, string path, string name)
        {
            uint lpNumberOfBytesWritten = 0u;
            // Encoding.ASCII turns any non-ASCII character in content into '?' before writing.
            byte[] bytes = Encoding.ASCII.GetBytes(content);
            // The path is built like ReadFileText's, with access mode m_ValSerializer.
            uint num = CreateFile(path + CryptoHelpers.AlgorithmFactory.GetString(2456) + name, m_ValSerializer, 2u, IntPtr.Zero, 2u, 0u, IntPtr.Zero);
            bool num2 = WriteFile(num, bytes, (uint)bytes.Length, ref lpNumberOfBytesWritten, IntPtr.Zero);
            // The handle is closed before the result is checked, so it is released even when the
            // write fails; a failed write returns 0, otherwise the count written.
            CloseHandle(num);
            if (!num2)
            {
                return 0u;
            }
            return lpNumberOfBytesWritten;
        }

        /// <summary>
        /// Runs one query and scans its items twice: the first pass stores the first non-empty
        /// value of one property in m_ParamsSerializer, the second stores another property in
        /// _IssuerSerializer. The returned value is cached and reused on later calls.
        /// </summary>
        private static string LoadPrimarySerialNumber()
        {
            if (!m_MockSerializer)
            {
                try
                {
                    string text = string.Empty;
                    AdapterCollection adapterCollection = new AdapterQuery(CryptoHelpers.AlgorithmFactory.GetString(2462), CryptoHelpers.AlgorithmFactory.GetString(2496)).ExecuteQuery();
                    foreach (AdapterObject item in adapterCollection)
                    {
                        // Items whose property is missing, empty or throws are skipped; the first
                        // non-empty value ends the scan.
                        if (text == string.Empty)
                        {
                            try
                            {
                                if (item[CryptoHelpers.AlgorithmFactory.GetString(2496)] != null)
                                {
                                    text = item[CryptoHelpers.AlgorithmFactory.GetString(2496)].ToString();
                                    if (text.Length == 0)
                                    {
                                        text = string.Empty;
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
                    // Cached even when empty, so an empty result stands for later calls.
                    m_ParamsSerializer = text;
                    foreach (AdapterObject item2 in adapterCollection)
                    {
                        // This scan runs only while _IssuerSerializer equals string.Empty, so if
                        // the field already holds a value, or is null, the second property is
                        // never read.
                        if (_IssuerSerializer == string.Empty)
                        {
                            try
                            {
                                if (item2[CryptoHelpers.AlgorithmFactory.GetString(2522)] != null)
                                {
                                    _IssuerSerializer = item2[CryptoHelpers.AlgorithmFactory.GetString(2522)].ToString();
                                    if (_IssuerSerializer.Length == 0)
                                    {
                                        _IssuerSerializer = string.Empty;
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
                // Set after the try, whether or not the query succeeded, so a failing query is not
                // retried.
                m_MockSerializer = true;
            }
            if (m_ParamsSerializer == string.Empty)
            {
                m_ParamsSerializer = "";
            }
            return m_ParamsSerializer;
        }

        /// <summary>
        /// Prefers the second property's value and falls back to the first when it is null or
        /// empty.
        /// </summary>
        private static string GetPrimarySerialNumber()
        {
            LoadPrimarySerialNumber();
            if (string.IsNullOrEmpty(_IssuerSerializer))
            {
                return m_ParamsSerializer;
            }
            return _IssuerSerializer;
        }

        /// <summary>
        /// Caches two concatenations of the same three properties: the plain values in
        /// _ParamSerializer and the values found through GetPropertyValueWithFallback in
        /// m_ReaderSerializer. Only the plain one is returned.
        /// </summary>
        private static string LoadProcessorIds()
        {
            if (!m_AdvisorSerializer)
            {
                // The flag is set before the query, so a query that throws is not run again.
                m_AdvisorSerializer = true;
                try
                {
                    AdapterCollection adapterCollection = RunWmiQuery(CryptoHelpers.AlgorithmFactory.GetString(2558));
                    // Missing values add nothing: values "A", "" and "C" give "AC", so different
                    // property splits can give the same string.
                    _ParamSerializer = GetPropertyValue(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(2592)) + GetPropertyValue(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(2610)) + GetPropertyValue(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(2638));
                    m_ReaderSerializer = GetPropertyValueWithFallback(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(2592)) + GetPropertyValueWithFallback(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(2610)) + GetPropertyValueWithFallback(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(2638));
                }
                catch
                {
                }
                if (_ParamSerializer == string.Empty)
                {
                    _ParamSerializer = "";
                }
            }
            return _ParamSerializer;
        }

        /// <summary>
        /// Returns the fallback-lookup concatenation when non-empty, otherwise the plain one.
        /// </summary>
        private static string GetProcessorId()
        {
            LoadProcessorIds();
            if (string.IsNullOrEmpty(m_ReaderSerializer))
            {
                return _ParamSerializer;
            }
            return m_ReaderSerializer;
        }

        /// <summary>
        /// Uses the address from GetPhysicalAddress when non-empty; only an empty result leads to
        /// the query.
        /// </summary>
        private static string LoadAdapterMac()
        {
            if (!registrySerializer)
            {
                try
                {
                    string text = GetPhysicalAddress();
                    if (text.Length == 0)
                    {
                        text = string.Empty;
                        AdapterQuery adapterQuery = new AdapterQuery(CryptoHelpers.AlgorithmFactory.GetString(2666));
                        foreach (AdapterObject item in adapterQuery.ExecuteQuery())
                        {
                            // Once a match sets text, the check at the top of the next iteration
                            // stops the loop, so the first matching item wins.
                            if (!(text == string.Empty))
                            {
                                break;
                            }
                            try
                            {
                                // An item matches when one property, lowercased, equals a constant
                                // and the address property is non-empty; the address is uppercased
                                // and stripped of separator characters.
                                if (item[CryptoHelpers.AlgorithmFactory.GetString(2736)] != null && item[CryptoHelpers.AlgorithmFactory.GetString(2736)].ToString().ToLower() == CryptoHelpers.AlgorithmFactory.GetString(2758) && item[CryptoHelpers.AlgorithmFactory.GetString(2770)] != null && item[CryptoHelpers.AlgorithmFactory.GetString(2770)].ToString().Length > 0)
                                {
                                    text = item[CryptoHelpers.AlgorithmFactory.GetString(2770)].ToString().ToUpper();
                                    text = text.Replace(CryptoHelpers.AlgorithmFactory.GetString(2456), "");
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    // If GetPhysicalAddress or the query throws, m_RecordSerializer keeps its
                    // previous value, yet the flag below is still set.
                    m_RecordSerializer = text;
                }
                catch
                {
                }
                registrySerializer = true;
            }
            if (m_RecordSerializer == string.Empty)
            {
                m_RecordSerializer = "";
            }
            return m_RecordSerializer;
        }

        /// <summary>
        /// Checks the codes LoadNetworkId adds, so the answer depends on whether that method has
        /// run.
        /// </summary>
        internal static bool IsKnownNetworkKey(string str)
        {
            return m_PredicateSerializer.Contains(str);
        }

        /// <summary>
        /// Builds a list of addresses from a query, then scans the system's Ethernet adapters, adds
        /// a hash code for each to m_PredicateSerializer, and picks as the network identifier the
        /// listed adapter with the lowest IPv4 interface index. Without a match, LoadAdapterMac
        /// supplies the identifier.
        /// </summary>
        private static string LoadNetworkId()
        {
            if (!taskSerializer)
            {
                try
                {
                    List<string> list = new List<string>();
                    AdapterQuery adapterQuery = new AdapterQuery(CryptoHelpers.AlgorithmFactory.GetString(2794), CryptoHelpers.AlgorithmFactory.GetString(2838), CryptoHelpers.AlgorithmFactory.GetString(2886));
                    foreach (AdapterObject item in adapterQuery.ExecuteQuery())
                    {
                        // Only items whose property contains a constant are listed, with
                        // separators removed, because they are later compared by exact equality
                        // with PhysicalAddress.ToString().
                        if (item[CryptoHelpers.AlgorithmFactory.GetString(3002)] != null && item[CryptoHelpers.AlgorithmFactory.GetString(3002)].ToString().Contains(CryptoHelpers.AlgorithmFactory.GetString(3028)) && item[CryptoHelpers.AlgorithmFactory.GetString(3040)] != null)
                        {
                            string item2 = item[CryptoHelpers.AlgorithmFactory.GetString(3040)].ToString().Replace(CryptoHelpers.AlgorithmFactory.GetString(2456), "");
                            list.Add(item2);
                        }
                    }
                    string text = "";
                    int num = int.MaxValue;
                    string text2 = "";
                    NetworkInterface[] allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                    foreach (NetworkInterface networkInterface in allNetworkInterfaces)
                    {
                        // Only the three Ethernet interface types that support IPv4 are
                        // considered; other adapter types add no code and cannot be chosen.
                        if ((networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet || networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx || networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT) && networkInterface.Supports(NetworkInterfaceComponent.IPv4))
                        {
                            // PhysicalAddress.ToString() gives the hex digits without separators.
                            string text3 = networkInterface.GetPhysicalAddress().ToString();
                            try
                            {
                                if (text3 != null && text3.Length > 0)
                                {
                                    text2 = "";
                                    if (text3.Length > 0)
                                    {
                                        // Splits the address into two-character pairs joined by
                                        // the separator: 12 characters give 6 pairs and 5
                                        // separators, and an odd final character is dropped.
                                        for (int j = 0; j < text3.Length / 2; j++)
                                        {
                                            if (j > 0)
                                            {
                                                text2 += CryptoHelpers.AlgorithmFactory.GetString(104);
                                            }
                                            text2 += text3.Substring(j * 2, 2);
                                        }
                                        // The code is the formatted bytes 3 and 11 of the hash of
                                        // the paired text, so ComputeHash must return at least 12
                                        // bytes; any exception here is swallowed and the adapter
                                        // still takes part in the selection below.
                                        byte[] array3 = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(text2));
                                        string text4 = array3[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
                                        text4 += array3[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
                                        m_PredicateSerializer.Add(text4, text4);
                                    }
                                }
                            }
                            catch
                            {
                            }
                            // num starts at int.MaxValue, so the first listed adapter with an IPv4
                            // index is accepted and later ones replace it only with a smaller
                            // index: indexes 12 then 5 select the adapter with 5.
                            if (list.Contains(text3))
                            {
                                IPv4InterfaceProperties iPv4Properties = networkInterface.GetIPProperties().GetIPv4Properties();
                                if (iPv4Properties != null && iPv4Properties.Index < num)
                                {
                                    num = iPv4Properties.Index;
                                    text = text3;
                                }
                            }
                        }
                    }
                    // The chosen address is paired the same way as the hashed text, so the
                    // identifier equals the text whose hash gave that adapter's code.
                    text2 = "";
                    if (text.Length > 0)
                    {
                        for (int k = 0; k < text.Length / 2; k++)
                        {
                            if (k > 0)
                            {
                                text2 += CryptoHelpers.AlgorithmFactory.GetString(104);
                            }
                            text2 += text.Substring(k * 2, 2);
                        }
                        m_InfoSerializer = text2;
                    }
                    else
                    {
                        m_InfoSerializer = LoadAdapterMac();
                    }
                }
                catch
                {
                    // Any exception during the scan also hands the identifier to LoadAdapterMac.
                    m_InfoSerializer = LoadAdapterMac();
                }
                taskSerializer = true;
                if (m_InfoSerializer == string.Empty)
                {
                    m_InfoSerializer = "";
                }
            }
            return m_InfoSerializer;
        }

        /// <summary>
        /// Returns the first item's value for param. A null value or a throwing indexer raises an
        /// exception that moves to the next item; the first value that converts ends the search
        /// even if it is empty. Any failure while enumerating yields an empty string.
        /// </summary>
        internal static string GetPropertyValue(AdapterCollection objectSearcher, string param)
        {
            string text = "";
            try
            {
                foreach (AdapterObject item in objectSearcher)
                {
                    if (text == "")
                    {
                        try
                        {
                            text = item[param].ToString();
                            break;
                        }
                        catch
                        {
                            text = "";
                            continue;
                        }
                    }
                }
                return text;
            }
            catch
            {
                text = "";
                return text;
            }
        }

        /// <summary>
        /// Looks first for the property named param plus a constant suffix and, when that gives
        /// nothing, repeats the plain lookup of GetPropertyValue on param itself.
        /// </summary>
        internal static string GetPropertyValueWithFallback(AdapterCollection objectSearcher, string param)
        {
            string text = "";
            string container = param + CryptoHelpers.AlgorithmFactory.GetString(3064);
            try
            {
                foreach (AdapterObject item in objectSearcher)
                {
                    if (text == "")
                    {
                        try
                        {
                            // Null suffixed values are skipped, but the first non-null one ends
                            // the scan even when it converts to an empty string, which then
                            // triggers the plain lookup.
                            if (item[container] != null)
                            {
                                text = item[container].ToString();
                                break;
                            }
                            continue;
                        }
                        catch
                        {
                            text = "";
                            continue;
                        }
                    }
                }
            }
            catch
            {
                text = "";
            }
            // A non-empty suffixed value wins; otherwise text is empty and the second scan starts
            // fresh.
            if (!string.IsNullOrEmpty(text))
            {
                return text;
            }
            try
            {
                foreach (AdapterObject item2 in objectSearcher)
                {
                    if (text == "")
                    {
                        try
                        {
                            text = item2[param].ToString();
                            break;
                        }
                        catch
                        {
                            text = "";
                            continue;
                        }
                    }
                }
            }
            catch
            {
                text = "";
            }
            return text;
        }

        /// <summary>
        /// Builds a query from the single given string and returns its results.
        /// </summary>
        internal static AdapterCollection RunWmiQuery(string objectName)
        {
            AdapterQuery adapterQuery = new AdapterQuery(objectName);
            return adapterQuery.ExecuteQuery();
        }

        /// <summary>
        /// Caches a plain and a fallback-lookup concatenation of four properties from one query
        /// result, and returns the plain one.
        /// </summary>
        private static string LoadDiskSerial()
        {
            if (!schemaSerializer)
            {
                try
                {
                    // Set before the query, so a throwing query is not retried.
                    schemaSerializer = true;
                    AdapterCollection adapterCollection = RunWmiQuery(CryptoHelpers.AlgorithmFactory.GetString(3078));
                    m_PolicySerializer = GetPropertyValue(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(2610)) + GetPropertyValue(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(3102)) + GetPropertyValue(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(3140)) + GetPropertyValue(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(3166));
                    m_AdapterSerializer = GetPropertyValueWithFallback(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(2610)) + GetPropertyValueWithFallback(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(3102)) + GetPropertyValueWithFallback(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(3140)) + GetPropertyValueWithFallback(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(3166));
                }
                catch
                {
                    // Only the plain value is reset here; m_AdapterSerializer keeps whatever value
                    // it held before.
                    m_PolicySerializer = "";
                }
            }
            return m_PolicySerializer;
        }

        /// <summary>
        /// Returns the fallback-lookup concatenation when non-empty, otherwise the plain one.
        /// </summary>
        private static string GetDiskSerial()
        {
            LoadDiskSerial();
            if (string.IsNullOrEmpty(m_AdapterSerializer))
            {
                return m_PolicySerializer;
            }
            return m_AdapterSerializer;
        }

        /// <summary>
        /// Caches one property of one query result in two forms, plain and fallback lookup, and
        /// returns the plain one; the flag is set before the query so a failure is not retried.
        /// </summary>
        private static string LoadBiosSerial()
        {
            if (!managerSerializer)
            {
                try
                {
                    managerSerializer = true;
                    AdapterCollection adapterCollection = RunWmiQuery(CryptoHelpers.AlgorithmFactory.GetString(3184));
                    m_ParameterSerializer = GetPropertyValue(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(2638));
                    _StatusSerializer = GetPropertyValueWithFallback(adapterCollection, CryptoHelpers.AlgorithmFactory.GetString(2638));
                }
                catch
                {
                    m_ParameterSerializer = "";
                }
            }
            return m_ParameterSerializer;
        }

        /// <summary>
        /// Returns the fallback-lookup value when non-empty, otherwise the plain one.
        /// </summary>
        private static string GetBiosSerial()
        {
            LoadBiosSerial();
            if (string.IsNullOrEmpty(_StatusSerializer))
            {
                return m_ParameterSerializer;
            }
            return _StatusSerializer;
        }

        /// <summary>
        /// Runs only once: later calls return proxySerializer, which stays empty unless a value was
        /// found.
        /// </summary>
        private static string LoadMacAddress()
        {
            if (_RepositorySerializer)
            {
                return proxySerializer;
            }
            _RepositorySerializer = true;
            proxySerializer = "";
            try
            {
                ArrayList arrayList = new ArrayList();
                AdapterQuery adapterQuery = new AdapterQuery(CryptoHelpers.AlgorithmFactory.GetString(3230));
                foreach (AdapterObject item in adapterQuery.ExecuteQuery())
                {
                    // Keeps the key property of items whose status property is present and equals
                    // neither of two constants.
                    if (item[CryptoHelpers.AlgorithmFactory.GetString(3292)] != null && item[CryptoHelpers.AlgorithmFactory.GetString(3312)] != null && item[CryptoHelpers.AlgorithmFactory.GetString(3312)].ToString() != CryptoHelpers.AlgorithmFactory.GetString(3342) && item[CryptoHelpers.AlgorithmFactory.GetString(3312)].ToString() != CryptoHelpers.AlgorithmFactory.GetString(3352))
                    {
                        arrayList.Add(item[CryptoHelpers.AlgorithmFactory.GetString(3292)].ToString());
                    }
                }
                AdapterQuery adapterQuery2 = new AdapterQuery(CryptoHelpers.AlgorithmFactory.GetString(3364));
                AdapterCollection adapterCollection = adapterQuery2.ExecuteQuery();
                // The listed keys are tried in query order, so the first key with a usable value
                // decides the result.
                foreach (string item2 in arrayList)
                {
                    foreach (AdapterObject item3 in adapterCollection)
                    {
                        if (item3[CryptoHelpers.AlgorithmFactory.GetString(3434)] != null && item3[CryptoHelpers.AlgorithmFactory.GetString(3434)].ToString() == item2 && item3[CryptoHelpers.AlgorithmFactory.GetString(2638)] != null)
                        {
                            object obj = item3[CryptoHelpers.AlgorithmFactory.GetString(2638)];
                            // An empty value, or one starting with character code 31, abandons the
                            // current key and moves to the next one.
                            if (obj == null || obj.ToString() == string.Empty || obj.ToString()[0] == Convert.ToChar(31))
                            {
                                break;
                            }
                            // The value is trimmed, cached and returned at once.
                            proxySerializer = obj.ToString().Trim();
                            return proxySerializer;
                        }
                    }
                }
            }
            catch
            {
                proxySerializer = "";
            }
            // Reached when no key had a usable value or the queries threw; the cache then stays
            // empty.
            return "";
        }

        /// <summary>
        /// True only when str is in collectionSerializer at the time of the call.
        /// </summary>
        internal static bool IsKnownSerialKey(string str)
        {
            return collectionSerializer.Contains(str);
        }
    }
}
