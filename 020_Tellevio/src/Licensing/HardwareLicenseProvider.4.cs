/*
 * Derives machine-bound key strings from hardware identifiers, and adds small helpers for reading
 * and writing values, loading and saving files, and checking signatures. Each hardware lookup runs
 * its query once, caches the strings it finds in static fields and sets a flag, so later calls
 * return the cache even when the lookup failed. The Get* wrappers prefer the value read through
 * the suffixed property name. BuildKeyCore picks a source string, appends a decoded suffix and an
 * optional caller prefix, then runs it through EncryptToBase64 and the optional byte scrambler. It
 * then formats the first 16 bytes into the key layout, and BuildPlainKey does the same formatting
 * on a decoded constant instead of hardware data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
    internal partial class HardwareLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Builds a key in the same layout as BuildKeyCore, but from a decoded constant and with no
        /// byte scrambling, so the same value always gives the same key.
        /// </summary>
        internal static void BuildPlainKey(string value, out string sample)
        {
            string oblicScope = TextLookup.TextTable.Decode(2458);
            // An empty value leaves the constant alone, while a non-empty one is put in front of
            // it. A null value throws here.
            if (value.Length > 0)
            {
                oblicScope = value + oblicScope;
            }
            oblicScope = EncryptToBase64(oblicScope);
            // Unicode here is UTF-16 little-endian with two bytes per character, so the 16 bytes
            // read below cover the first eight characters of the encrypted string. A shorter
            // result throws IndexOutOfRangeException.
            byte[] generatorMetrixRealValue = UnicodeEncoding.Unicode.GetBytes(oblicScope);
            oblicScope = "";
            for (int moq = 0; moq < 16; moq++)
            {
                oblicScope += generatorMetrixRealValue[moq].ToString(TextLookup.TextTable.Decode(2256));
            }
            oblicScope = TextLookup.TextTable.Decode(2542) + oblicScope + TextLookup.TextTable.Decode(2548);
            // Each insert position counts the text as it stands after the earlier inserts, so
            // separators sit five positions apart minus the separator's length. With a
            // one-character separator, positions 9, 14, 19 and 24 leave four characters between
            // separators. Insert throws if the string is shorter than the index.
            oblicScope = oblicScope.Insert(9, TextLookup.TextTable.Decode(260));
            oblicScope = oblicScope.Insert(14, TextLookup.TextTable.Decode(260));
            oblicScope = oblicScope.Insert(19, TextLookup.TextTable.Decode(260));
            oblicScope = oblicScope.Insert(24, TextLookup.TextTable.Decode(260));
            sample = oblicScope;
        }
        internal static void BuildKey(string value, out string sample)
        {
            BuildKeyCore(value, true, out sample);
        }

        /// <summary>
        /// The include flag decides whether ScrambleBytes runs before formatting. The remaining
        /// steps match BuildPlainKey, so only the source text differs.
        /// </summary>
        private static void BuildKeyCore(string value, bool include, out string sample)
        {
            // Get a motherboard's serial numbers.
            string macroSerialNumber = "";
            // A cached identifier is used only when it has at least 0x1D (29) characters. A
            // shorter or null one leads to a fresh hardware lookup.
            if (composerRepository != null && composerRepository.Length >= 0x1D)
            {
                macroSerialNumber = composerRepository;
            }
            else
            {
                // Each later source is tried only when the call before it throws. A source that
                // returns an empty string without throwing is used as it stands.
                try
                {
                    macroSerialNumber = LoadBaseboardInfo();
                }
                catch
                {
                    try
                    {
                        macroSerialNumber = LoadFallbackSerial();
                    }
                    catch
                    {
                        try
                        {
                            macroSerialNumber = LoadSerialNumber();
                        }
                        catch
                        {
                            macroSerialNumber = "";
                        }
                    }
                }
            }

            // The decoded suffix is appended even when every lookup gave nothing, so the text
            // passed to EncryptToBase64 is never just the caller's prefix.
            macroSerialNumber = macroSerialNumber + TextLookup.TextTable.Decode(2554);
            if (value.Length > 0)
            {
                macroSerialNumber = value + macroSerialNumber;
            }
            macroSerialNumber = EncryptToBase64(macroSerialNumber);
            byte[] bytelanguageProduct = UnicodeEncoding.Unicode.GetBytes(macroSerialNumber);
            if (include)
            {
                // ScrambleBytes keeps the array length, so the 16-byte read below has the same
                // length requirement with or without scrambling.
                bytelanguageProduct = ScrambleBytes(bytelanguageProduct);
            }
            macroSerialNumber = "";
            // Convert each of the first 16 bytes to its string equivalent.
            for (int out2 = 0; out2 < 16; out2++)
            {
                macroSerialNumber += bytelanguageProduct[out2].ToString(TextLookup.TextTable.Decode(2256));
            }
            macroSerialNumber = TextLookup.TextTable.Decode(2542) + macroSerialNumber + TextLookup.TextTable.Decode(2548);
            macroSerialNumber = macroSerialNumber.Insert(9, TextLookup.TextTable.Decode(260));
            macroSerialNumber = macroSerialNumber.Insert(14, TextLookup.TextTable.Decode(260));
            macroSerialNumber = macroSerialNumber.Insert(19, TextLookup.TextTable.Decode(260));
            macroSerialNumber = macroSerialNumber.Insert(24, TextLookup.TextTable.Decode(260));
            sample = macroSerialNumber;
        }

        /// <summary>
        /// Mixes bytes deterministically in two passes. The first pass folds every input byte into
        /// a 64-bit state (xor the byte, then multiply), so every output byte depends on the whole
        /// input. The second pass masks each byte with a value stepped from that state. An empty
        /// array returns an empty array.
        /// </summary>
        private static byte[] ScrambleBytes(byte[] value)
        {
            ulong j = 14695981039346656037;
            for (int i = 0; i < value.Length; i++)
            {
                j ^= value[i];
                // The ulong product wraps modulo 2^64 in an unchecked context, which is the C#
                // default.
                j *= 1099511628211;
            }
            byte[] result = new byte[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
                // Three xor-shifts advance the state once per output byte, so repeated input bytes
                // still get different masks.
                j ^= j >> 12;
                j ^= j << 25;
                j ^= j >> 27;
                ulong val = j * 0x2545F4914F6CDD1D;
                // Each cast to byte keeps the low 8 bits. The i * 131 term adds a position mask:
                // at i = 2, 262 becomes 6, so that byte is also xored with 6.
                result[i] = (byte)(value[i] ^ (byte)val ^ (byte)(i * 131));
            }
            return result;
        }

        /// <summary>
        /// The argument order differs from WriteValue: value is the base path, _MapRepository is
        /// the name appended after the decoded separator, and GenerateKeyValuePairRepository is the
        /// text written. Returns the bytes written, or 0 on failure or exception; writing empty
        /// text also gives 0.
        /// </summary>
        internal static uint TryWriteValue(string value, string _MapRepository, string GenerateKeyValuePairRepository)
        {
            try
            {
                return WriteValue(GenerateKeyValuePairRepository, value, _MapRepository);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Any failure becomes an empty string, including the exception ReadValue throws when the
        /// open fails, so callers can't tell a missing value from an empty one.
        /// </summary>
        internal static string TryReadValue(string value, string attribute)
        {
            try
            {
                return ReadValue(value, attribute);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Constructs a ClientBundle with the int argument and loads its state from the XML string,
        /// ready for VerifySignature. Exceptions from FromXmlString propagate to the caller.
        /// </summary>
        internal static ClientBundle CreateRsaVerifier(string value, int attribute)
        {
            ClientBundle obliqueValueMapping = new ClientBundle(attribute);
            obliqueValueMapping.FromXmlString(value);
            return obliqueValueMapping;
        }

        /// <summary>
        /// Hands the data and signature straight to VerifyData on the given bundle; a null bundle
        /// throws.
        /// </summary>
        internal static bool VerifySignature(ClientBundle _null, byte[] value, byte[] _SerializerMapping)
        {
            return _null.VerifyData(value, _SerializerMapping);
        }
        /// <summary>
        /// Reads the whole file into one array sized from the stream length. FileShare.Read lets
        /// other readers keep the file open meanwhile.
        /// </summary>
        internal static byte[] LoadFileBytes(string value)
        {
            byte[] generatorMapping;
            using (FileStream paneMapping = new FileStream(value,
                                    FileMode.Open,
                                    FileAccess.Read,
                                    FileShare.Read))
            {
                int _NodeMapping = 0;
                int dimensionMapping = (int)paneMapping.Length;
                generatorMapping = new byte[dimensionMapping];
                // Read may return fewer bytes than requested, so the offset advances and the
                // remaining count shrinks until the array is full.
                while (dimensionMapping > 0)
                {
                    int _DatabaseMapping = paneMapping.Read(generatorMapping, _NodeMapping, dimensionMapping);
                    _NodeMapping += _DatabaseMapping;
                    dimensionMapping -= _DatabaseMapping;
                }
            }
            return generatorMapping;
        }


        /// <summary>
        /// FileMode.Create makes a new file or truncates an existing one, so the file ends up
        /// holding exactly these bytes.
        /// </summary>
        public static void SaveFileBytes(string value, byte[] _SerializerMapping)
        {

            using (FileStream paneMapping = new FileStream(value,
                                    FileMode.Create,
                                    FileAccess.Write,
                                    FileShare.Read))
            {
                paneMapping.Write(_SerializerMapping, 0, _SerializerMapping.Length);
            }
        }

        #region File access

        /// <summary>
        /// The path is value, a decoded separator and attribute, and the second argument comes from
        /// the _MapRepository field. A handle of 0xffffffff is treated as a failed open, and the
        /// exception message carries only value.
        /// </summary>
        private static string ReadValue(string value, string attribute)
        {
            uint _ObjectMapping = CreateFile(value + TextLookup.TextTable.Decode(2638) + attribute,
                           _MapRepository,
                           0x00000001,
                           IntPtr.Zero,
                           0x00000003,
                           0x00000000,
                           IntPtr.Zero);
            if (_ObjectMapping != 0xffffffff)
            {
                uint generator = GetFileSize(_ObjectMapping,
                                IntPtr.Zero);
                // The buffer is sized from GetFileSize. After the handle is closed, the whole
                // buffer is decoded as ASCII.
                byte[] specialDealMapping = new byte[generator];
                uint generatorRepository = 0;
                ReadFile(_ObjectMapping,
                                specialDealMapping,
                                generator,
                                ref generatorRepository,
                                IntPtr.Zero);
                CloseHandle(_ObjectMapping);
                return System.Text.Encoding.ASCII.GetString(specialDealMapping, 0,
                     specialDealMapping.Length);
            }
            else
            {
                throw new Exception(value);
            }
        }

        /// <summary>
        /// value is the ASCII text to write, and attribute and _TransformationRepository form the
        /// path around the decoded separator. Returns the count WriteFile reports, or 0 when
        /// WriteFile returns false.
        /// </summary>
        private static uint WriteValue(string value, string attribute, string _TransformationRepository)
        {
            uint _XmlMapping = 0;
            byte[] stringSampleMapping = System.Text.Encoding.ASCII.GetBytes(value);
            uint _ObjectMapping = CreateFile(attribute + TextLookup.TextTable.Decode(2638) + _TransformationRepository,
                    m_MappingRepository,
                    0x00000002,
                    IntPtr.Zero,
                    0x00000002,
                    0x00000000,
                    IntPtr.Zero);
            bool serializeRepository = WriteFile(_ObjectMapping,
                                    stringSampleMapping,
                                    (uint)stringSampleMapping.Length,
                                    ref _XmlMapping,
                                    IntPtr.Zero);
            // The handle is closed before the result is checked, so it is released on both the
            // success and the failure path.
            CloseHandle(_ObjectMapping);
            if (serializeRepository == false)
            {
                return 0;
            }
            else
            {
                return _XmlMapping;
            }
        }

        #endregion
        #region  Windows 

        /// <summary>
        /// Runs once per process. codeRepository is set after the attempt whether or not it
        /// succeeded, so later calls return the cached predicateRepository without querying again.
        /// </summary>
        private static string LoadSerialNumber()
        {
            if (codeRepository == false)
            {
                try
                {
                    string serialNumber = string.Empty;
                    // Get the serial number.
                    IConnectionResult search = new EndpointAddress(TextLookup.TextTable.Decode(2644), TextLookup.TextTable.Decode(2678)).Connect();
                    // The first entry with a non-empty value for the decoded property wins.
                    // Entries that throw while being read are skipped.
                    foreach (IConfigView account in search) 
                    {
                        if (serialNumber == string.Empty)
                        {

                            try
                            {
                                if (account[TextLookup.TextTable.Decode(2678)] != null)
                                {
                                    serialNumber = account[TextLookup.TextTable.Decode(2678)].ToString();
                                    if (serialNumber.Length == 0)
                                    {
                                        serialNumber = string.Empty;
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
                    predicateRepository = serialNumber;


                    // The second pass reuses the same result and fills structRepository from
                    // another property, but only while it still equals string.Empty.
                    foreach (IConfigView Info in search)
                    {
                        if (structRepository == string.Empty)
                        {
                            try
                            {
                                if (Info[TextLookup.TextTable.Decode(2704)] != null)
                                {
                                    structRepository = Info[TextLookup.TextTable.Decode(2704)].ToString();
                                    if (structRepository.Length == 0)
                                    {
                                        structRepository = string.Empty;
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
                codeRepository = true;
            }
            if (predicateRepository == string.Empty)
            {
                predicateRepository = "";
            }

            return predicateRepository;
        }

        /// <summary>
        /// Ensures the lookup has run, then returns the second property, falling back to the first
        /// when the second is null or empty.
        /// </summary>
        private static string GetSerialNumber()
        {
            LoadSerialNumber();
            if (String.IsNullOrEmpty(structRepository))
            {
                return predicateRepository;
            }
            else
            {
                return structRepository;
            }
        }

        private static string LoadBaseboardInfo()
        {
            // The flag is set before the query, so a failing query is never retried, and
            // refRepository keeps whatever it held.
            if (m_ParamsRepository == false)
            {
                m_ParamsRepository = true;
                try
                {
                    IConnectionResult search = RunQuery(TextLookup.TextTable.Decode(2740));
                    // Get the serial number.
                    refRepository = GetPropertyValue(search, TextLookup.TextTable.Decode(2774)) +
                        GetPropertyValue(search, TextLookup.TextTable.Decode(2792)) +
                        GetPropertyValue(search, TextLookup.TextTable.Decode(2820));

                    // Reads the same three properties through GetPropertyValueFallback, which
                    // prefers the name with the decoded suffix.
                    systemRepository = GetPropertyValueFallback(search, TextLookup.TextTable.Decode(2774)) +
                        GetPropertyValueFallback(search, TextLookup.TextTable.Decode(2792)) +
                        GetPropertyValueFallback(search, TextLookup.TextTable.Decode(2820));

                }
                catch
                {
                }
                if (refRepository == string.Empty)
                {
                    refRepository = "";
                }
            }
            return refRepository;
        }

        private static string GetBaseboardInfo()
        {
            LoadBaseboardInfo();
            if (String.IsNullOrEmpty(systemRepository))
            {
                return refRepository;
            }
            else
            {
                return systemRepository;
            }
        }


        /// <summary>
        /// Returns GetMacAddress's result, or, when that is empty, the first query entry whose
        /// decoded property matches the decoded value in lower case. That entry's value is
        /// uppercased and has the decoded separator removed. Cached after one attempt via
        /// m_AttributeRepository.
        /// </summary>
        private static string LoadSystemUuid()
        {
            if (m_AttributeRepository == false)
            {
                try
                {
                    string MACAddress = GetMacAddress();
                    if (MACAddress.Length == 0)
                    {
                        MACAddress = string.Empty;
                        // Get the first network adapter's MAC address.

                        EndpointAddress search = new EndpointAddress(TextLookup.TextTable.Decode(2848));

                        foreach (IConfigView account in search.Connect())
                        {
                            if (MACAddress != string.Empty)
                            {
                                break;
                            }
                            try
                            {
                                if (account[TextLookup.TextTable.Decode(2918)] != null &&
                                    account[TextLookup.TextTable.Decode(2918)].ToString().ToLower() == TextLookup.TextTable.Decode(2940) &&
                                    account[TextLookup.TextTable.Decode(2952)] != null && account[TextLookup.TextTable.Decode(2952)].ToString().Length > 0)
                                {
                                    MACAddress = account[TextLookup.TextTable.Decode(2952)].ToString().ToUpper();
                                    MACAddress = MACAddress.Replace(TextLookup.TextTable.Decode(2638), "");
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    serviceRepository = MACAddress;
                }
                catch
                {
                }
                m_AttributeRepository = true;
            }
            if (serviceRepository == string.Empty)
            {
                serviceRepository = "";
            }
            return serviceRepository;
        }

        /// <summary>
        /// Looks up a two-byte hash code recorded by GetMacAddress2.
        /// </summary>
        internal static bool ContainsMacHash(string value)
        {
            return m_RulesRepository.Contains(value);
        }

        /// <summary>
        /// Picks one adapter address and records a hash code for every eligible adapter along the
        /// way. The result is cached after one attempt via adapterRepository.
        /// </summary>
        private static string GetMacAddress2()
        {
            // Return MAC address of the Ethernet with NetworkInterfaceComponent.IPv4

            if (adapterRepository == false)
            {
                try
                {
                    List<string> list = new List<string>();
                    // Get the first network adapter's MAC address.

                    EndpointAddress m = new EndpointAddress(TextLookup.TextTable.Decode(2976), TextLookup.TextTable.Decode(3020), TextLookup.TextTable.Decode(3068));
                    foreach (IConfigView account in m.Connect())
                    {
                        // Builds the allowed set from entries whose decoded property contains the
                        // decoded text. The separator is stripped so these addresses can match the
                        // unseparated form from GetPhysicalAddress.
                        if (account[TextLookup.TextTable.Decode(3184)] != null &&
                            account[TextLookup.TextTable.Decode(3184)].ToString().Contains(TextLookup.TextTable.Decode(3210)) &&
                            account[TextLookup.TextTable.Decode(3222)] != null)
                        {
                            string site = account[TextLookup.TextTable.Decode(3222)].ToString().Replace(TextLookup.TextTable.Decode(2638), "");
                            list.Add(site);
                        }
                    }
                    string MACAddress = "";
                    int type = int.MaxValue;
                    string supportValueType = "";
                    foreach (NetworkInterface bounds in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (bounds.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                            bounds.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx ||
                            bounds.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
                        {
                            if (bounds.Supports(NetworkInterfaceComponent.IPv4))
                            {
                                string thisMACAddess = bounds.GetPhysicalAddress().ToString();
                                try
                                {
                                    if (thisMACAddess != null && thisMACAddess.Length > 0)
                                    {
                                        supportValueType = "";
                                        if (thisMACAddess.Length > 0)
                                        {
                                            // Splits the address into two-character pairs joined
                                            // by the decoded separator: "001A2B3C4D5E" gives the
                                            // six pairs "00" through "5E". An odd trailing
                                            // character is dropped because the loop runs Length /
                                            // 2 times.
                                            for (int i = 0; i < thisMACAddess.Length / 2; i++)
                                            {
                                                if (i > 0)
                                                {
                                                    supportValueType = supportValueType + TextLookup.TextTable.Decode(260);
                                                }
                                                supportValueType = supportValueType + thisMACAddess.Substring(i * 2, 2);
                                            }
                                            // Bytes 3 and 11 of the hash form the code, so the
                                            // hash needs at least 12 bytes. Any exception here,
                                            // including one from Add on a repeated key, is
                                            // swallowed, and the adapter is still considered
                                            // below.
                                            byte[] res_bytes = TextLookup.TextTable.ComputeHash(UnicodeEncoding.Unicode.GetBytes(supportValueType));
                                            string access = res_bytes[3].ToString(TextLookup.TextTable.Decode(2256));
                                            access += res_bytes[11].ToString(TextLookup.TextTable.Decode(2256));
                                            m_RulesRepository.Add(access, access);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                // Among adapters in the allowed set, the lowest IPv4 interface
                                // index wins. type starts at int.MaxValue, so the first match is
                                // always taken: indexes 7 then 3 end with 3.
                                if (list.Contains(thisMACAddess))
                                {
                                    IPv4InterfaceProperties Properties = bounds.GetIPProperties().GetIPv4Properties();
                                    if (Properties != null && Properties.Index < type)
                                    {
                                        type = Properties.Index;
                                        MACAddress = thisMACAddess;
                                    }
                                }
                            }
                        }
                    }
                    supportValueType = "";
                    // The chosen address gets the same pair formatting. When nothing matched, or
                    // on any exception above, the value from LoadSystemUuid is used.
                    if (MACAddress.Length > 0)
                    {
                        for (int i = 0; i < MACAddress.Length / 2; i++)
                        {
                            if (i > 0)
                            {
                                supportValueType = supportValueType + TextLookup.TextTable.Decode(260);
                            }
                            supportValueType = supportValueType + MACAddress.Substring(i * 2, 2);
                        }
                        _CollectionRepository = supportValueType;
                    }
                    else
                    {
                        _CollectionRepository = LoadSystemUuid();
                    }
                }
                catch
                {
                    _CollectionRepository = LoadSystemUuid();
                }
                adapterRepository = true;
                if (_CollectionRepository == string.Empty)
                {
                    _CollectionRepository = "";
                }
            }
            return _CollectionRepository;
        }

        /// <summary>
        /// Returns the property text from the first entry that reads without throwing; a null
        /// property throws on ToString, and the next entry is tried. An empty or failing
        /// enumeration gives an empty string.
        /// </summary>
        internal static string GetPropertyValue(IConnectionResult coll, string type)
        {
            string collection = "";
            try
            {
                foreach (IConfigView account in coll)
                {
                    if (collection == "")
                    {
                        try
                        {
                            collection = account[type].ToString();
                            break;
                        }
                        catch
                        {
                            collection = "";
                        }
                    }
                }
            }
            catch
            {
                collection = "";
            }
            return collection;
        }

        /// <summary>
        /// Takes the first non-null value of the suffixed property name. If that yields an empty
        /// string, it repeats the plain GetPropertyValue search, so the result is empty only when
        /// both passes fail.
        /// </summary>
        internal static string GetPropertyValueFallback(IConnectionResult coll, string type)
        {
            string collection = "";
            string tone = type + TextLookup.TextTable.Decode(3246);
            try
            {
                foreach (IConfigView account in coll)
                {
                    if (collection == "")
                    {
                        try
                        {
                            // A non-null but empty suffixed value still ends the loop, and the
                            // empty result then sends control to the plain-name pass.
                            if (account[tone] != null)
                            {
                                collection = account[tone].ToString();
                                break;
                            }
                        }
                        catch
                        {
                            collection = "";
                        }
                    }
                }
            }
            catch
            {
                collection = "";
            }

            if (!String.IsNullOrEmpty(collection))
                return collection;

            try
            {
                foreach (IConfigView account in coll)
                {
                    if (collection == "")
                    {
                        try
                        {
                            collection = account[type].ToString();
                            break;
                        }
                        catch
                        {
                            collection = "";
                        }
                    }
                }
            }
            catch
            {
                collection = "";
            }
            return collection;
        }

        internal static IConnectionResult RunQuery(string type)
        {
            EndpointAddress m = new EndpointAddress(type);
            return m.Connect();
        }


        #endregion
        #region Hardware info
        private static string GetCpuId()
        {
            LoadCpuInfo();
            if (String.IsNullOrEmpty(_DatabaseRepository))
            {
                return _SerializerRepository;
            }
            else
            {
                return _DatabaseRepository;
            }
        }
        /// <summary>
        /// The flag is set inside the try before the query, so a failing query still marks the
        /// lookup done. On failure only _SerializerRepository is reset, and _DatabaseRepository
        /// keeps its previous value.
        /// </summary>
        private static string LoadCpuInfo()
        {
            if (resolverRepository == false)
            {
                try
                {
                    resolverRepository = true;
                    IConnectionResult search = RunQuery(TextLookup.TextTable.Decode(3260));
                    // Joins four properties in a fixed order. Reordering them changes the string
                    // and anything derived from it.
                    _SerializerRepository = GetPropertyValue(search, TextLookup.TextTable.Decode(2792)) +
                        GetPropertyValue(search, TextLookup.TextTable.Decode(3284)) +
                        GetPropertyValue(search, TextLookup.TextTable.Decode(3322)) +
                        GetPropertyValue(search, TextLookup.TextTable.Decode(3348));
                    _DatabaseRepository = GetPropertyValueFallback(search, TextLookup.TextTable.Decode(2792)) +
                        GetPropertyValueFallback(search, TextLookup.TextTable.Decode(3284)) +
                        GetPropertyValueFallback(search, TextLookup.TextTable.Decode(3322)) +
                        GetPropertyValueFallback(search, TextLookup.TextTable.Decode(3348));
                }
                catch
                {
                    _SerializerRepository = "";
                }
            }
            return _SerializerRepository;
        }

        private static string GetMemoryInfo()
        {
            LoadMemoryInfo();
            if (String.IsNullOrEmpty(_ExpressionRepository))
            {
                return _CandidateRepository;
            }
            else
            {
                return _ExpressionRepository;
            }
        }

        /// <summary>
        /// Reads one property both ways and caches it. As in LoadCpuInfo, the flag is set before
        /// the query, so failures are not retried.
        /// </summary>
        private static string LoadMemoryInfo()
        {
            if (m_ConfigRepository == false)
            {
                try
                {
                    m_ConfigRepository = true;
                    IConnectionResult search = RunQuery(TextLookup.TextTable.Decode(3366));
                    _CandidateRepository = GetPropertyValue(search, TextLookup.TextTable.Decode(2820));
                    _ExpressionRepository = GetPropertyValueFallback(search, TextLookup.TextTable.Decode(2820));
                }
                catch
                {
                    _CandidateRepository = "";
                }
            }
            return _CandidateRepository;
        }
        #endregion


        /// <summary>
        /// The first call collects names from entries whose decoded status property is non-null and
        /// differs from two decoded values. It then searches a second query for each name in turn
        /// and returns the matching entry's trimmed value. Later calls return the cached
        /// m_ConnectionRepository.
        /// </summary>
        private static string LoadFallbackSerial()
        {

            if (_InfoRepository == false)
            {
                // The flag and the reset come before the query, so a failure leaves an empty
                // string cached for every later call.
                _InfoRepository = true;
                m_ConnectionRepository = "";
                try
                {
                    ArrayList arrayList = new ArrayList();

                    EndpointAddress search = new EndpointAddress(TextLookup.TextTable.Decode(3412));
                    foreach (IConfigView account in search.Connect())
                    {
                        if (account[TextLookup.TextTable.Decode(3474)] != null)
                        {
                            if (account[TextLookup.TextTable.Decode(3494)] != null &&
                                account[TextLookup.TextTable.Decode(3494)].ToString() != TextLookup.TextTable.Decode(3524) &&
                                account[TextLookup.TextTable.Decode(3494)].ToString() != TextLookup.TextTable.Decode(3534))
                            {
                                arrayList.Add(account[TextLookup.TextTable.Decode(3474)].ToString());
                            }
                        }
                    }


                    EndpointAddress search2 = new EndpointAddress(TextLookup.TextTable.Decode(3546));
                    IConnectionResult coll2 = search2.Connect();

                    // The second result is enumerated again for each name, and names are tried in
                    // the order the first query returned them.
                    foreach (String activeName in arrayList)
                    {
                        foreach (IConfigView account in coll2)
                        {
                            if (account[TextLookup.TextTable.Decode(3616)] != null &&
                                account[TextLookup.TextTable.Decode(3616)].ToString() == activeName &&
                                account[TextLookup.TextTable.Decode(2820)] != null)
                            {
                                Object address = account[TextLookup.TextTable.Decode(2820)];
                                // An empty value, or one starting with U+001F
                                // (Convert.ToChar(31)), abandons the current name and moves on to
                                // the next. A usable value is trimmed, cached and returned at
                                // once.
                                if (address == null || address.ToString() == string.Empty ||
                                    address.ToString()[0] == Convert.ToChar(31))
                                {
                                    break;
                                }
                                m_ConnectionRepository = address.ToString().Trim();

                                return m_ConnectionRepository;
                            }
                        }
                    }

                }
                catch
                {
                    m_ConnectionRepository = "";
                }
            }
            else
            {
                return m_ConnectionRepository;
            }

            // Reached on the first call when no name gave a usable value or the query threw;
            // m_ConnectionRepository then stays empty.
            return "";
        }

        /// <summary>
        /// Reports whether the given string is present in serverRepository.
        /// </summary>
        internal static bool ContainsKnownHash(string value)
        {
            return serverRepository.Contains(value);
        }

    }
}
