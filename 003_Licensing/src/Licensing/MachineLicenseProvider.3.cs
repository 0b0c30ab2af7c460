/*
 * Derives machine-bound codes and gathers hardware identifiers for a license provider. Each Load
 * method runs its WmiQuery or network lookup once, guarded by a static flag, and caches the result
 * in static fields that later calls return. The matching Get methods return a second cached value
 * when it is non-empty and otherwise the first. ComposeCode picks a machine identifier, adds a
 * resource suffix and an optional prefix, encrypts it, takes 16 bytes of its UTF-16 form,
 * optionally scrambles them and formats them into a grouped code; BuildActivationCode applies the
 * same formatting to a fixed resource string. The other members wrap file reads and writes,
 * signature checks through LicenseModel, and lookups in two hash collections.
 */
using System;

namespace Licensing
{
    internal partial class MachineLicenseProvider : System.ComponentModel.LicenseProvider
    {
        /// <summary>
        /// Builds a code from resource 2334, with no hardware identifier and no scrambling. prefix
        /// must be non-null because its Length is read; an empty prefix leaves the text unchanged.
        /// </summary>
        internal static void BuildActivationCode(string prefix, out string code)
        {
            string text = LicenseHelpers.StringResources.GetString(2334);

            if (prefix.Length > 0) {
                text = prefix + text;
            }

            text = EncryptToBase64(text);
            // UTF-16 gives two bytes per character, so the 16 bytes read below cover only the
            // first 8 characters of the encrypted text; fewer than 8 characters would push the
            // loop past the array and throw.
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
            text = "";

            for (int index = 0; index < 16; index++) {
                // Each byte is formatted with the format string from resource 2132 and appended in
                // order.
                text = text + bytes[index].ToString(LicenseHelpers.StringResources.GetString(2132));
            }

            text = LicenseHelpers.StringResources.GetString(2418) + text + LicenseHelpers.StringResources.GetString(2424);

            // Each Insert position is counted in the string already lengthened by earlier inserts.
            // With a one-character separator, the four inserts therefore leave four characters
            // between separators, after the first nine characters of resource 2418 plus formatted
            // bytes.
            text = text.Insert(9, LicenseHelpers.StringResources.GetString(136));
            text = text.Insert(14, LicenseHelpers.StringResources.GetString(136));
            text = text.Insert(19, LicenseHelpers.StringResources.GetString(136));
            text = text.Insert(24, LicenseHelpers.StringResources.GetString(136));
            code = text;
            return;
        }

        /// <summary>
        /// Same as ComposeCode with scrambling turned on.
        /// </summary>
        internal static void BuildProtectedCode(string prefix, out string code)
        {
            ComposeCode(prefix, true, out code);
            return;
        }

        /// <summary>
        /// Produces the machine code for an optional prefix. prefix must be non-null. The scramble
        /// flag decides whether the encrypted bytes are mixed before formatting.
        /// </summary>
        private static void ComposeCode(string prefix, bool scramble, out string code)
        {
            string text = "";

            // m_AttrIdentifier is used as it is when it has at least 29 characters. Otherwise the
            // processor id, then the OS serial, then the serial number are tried, moving to the
            // next source only when a call throws; an empty string is used if all three throw.
            if (m_AttrIdentifier != null && m_AttrIdentifier.Length >= 29) {
                text = m_AttrIdentifier;
            } else {
                try {
                    text = LoadProcessorId();
                } catch {
                    try {
                        text = LoadOsSerial();
                    } catch {
                        try {
                            text = LoadSerialNumber();
                        } catch {
                            text = "";
                        }
                    }
                }
            }

            // Resource 2430 is appended before the prefix is put in front, so the prefix comes
            // first and the suffix last.
            text += LicenseHelpers.StringResources.GetString(2430);

            if (prefix.Length > 0) {
                text = prefix + text;
            }

            text = EncryptToBase64(text);
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);

            if (scramble) {
                // Scrambling keeps the array length, so the 16-byte read below has the same bounds
                // as without it.
                bytes = ScrambleBytes(bytes);
            }

            text = "";

            for (int index = 0; index < 16; index++) {
                // Uses the same formatting and separator positions as BuildActivationCode, so both
                // codes share one layout.
                text = text + bytes[index].ToString(LicenseHelpers.StringResources.GetString(2132));
            }

            text = LicenseHelpers.StringResources.GetString(2418) + text + LicenseHelpers.StringResources.GetString(2424);

            text = text.Insert(9, LicenseHelpers.StringResources.GetString(136));
            text = text.Insert(14, LicenseHelpers.StringResources.GetString(136));
            text = text.Insert(19, LicenseHelpers.StringResources.GetString(136));
            text = text.Insert(24, LicenseHelpers.StringResources.GetString(136));
            code = text;
            return;
        }

        /// <summary>
        /// Returns a same-length array in which every input byte is xored with a keystream derived
        /// from the whole input. The same input always gives the same output, and an empty input
        /// gives an empty array.
        /// </summary>
        private static byte[] ScrambleBytes(byte[] input)
        {
            // The first pass folds every byte into a 64-bit state by xor, then multiply, so
            // changing any input byte changes the whole keystream. ulong multiplication wraps on
            // overflow in the default unchecked context.
            ulong stage1 = 0xCBF29CE484222325UL;
    
            for (int i = 0; i < input.Length; i++) {
                stage1 ^= (ulong)input[i];
                stage1 *= 0x100000001B3UL;
            }
    
            byte[] output = new byte[input.Length];
    
            for (int i = 0; i < input.Length; i++) {
                // Three xor-shifts advance the state once per output byte. The multiply then
                // spreads it, and only the low byte of stage2 is used.
                stage1 ^= (stage1 >> 12);
                stage1 ^= (stage1 << 25);
                stage1 ^= (stage1 >> 27);
        
                ulong stage2 = stage1 * 2685821657736338717UL;
        
                // (byte)(i * 131) keeps the low 8 bits; for example, i = 2 gives 262, which
                // becomes 6.
                output[i] = (byte)(input[i] ^ (byte)stage2 ^ (byte)(i * 131));
            }
    
            return output;
        }

        /// <summary>
        /// Returns the byte count from WriteFileData. It returns 0 when the write reports failure
        /// or when any exception is thrown.
        /// </summary>
        internal static uint WriteDataSafe(string directory, string fileName, string data)
        {
            uint written = 0;

            try {
                written = WriteFileData(data, directory, fileName);
            } catch {
                written = 0;
            }

            return written;
        }

        /// <summary>
        /// Returns the file text, or "" whenever reading throws, including when the file cannot be
        /// opened.
        /// </summary>
        internal static string ReadDataSafe(string directory, string fileName)
        {
            string content = "";

            try {
                content = ReadTextFile(directory, fileName);
            } catch {
                content = "";
            }

            return content;
        }

        /// <summary>
        /// Creates a LicenseModel of keySize and loads the key from xmlKey. Exceptions from
        /// FromXmlString reach the caller.
        /// </summary>
        internal static LicenseModel CreateSignatureVerifier(string xmlKey, int keySize)
        {
            LicenseModel verifier = new LicenseModel(keySize);

            verifier.FromXmlString(xmlKey);

            return verifier;
        }

        /// <summary>
        /// Passes straight to LicenseModel.VerifyData and returns its result.
        /// </summary>
        internal static bool VerifySignature(LicenseModel verifier, byte[] data, byte[] signature)
        {
            return verifier.VerifyData(data, signature);
        }

        /// <summary>
        /// Sizes the buffer from the stream length and reads in a loop, because Read may return
        /// fewer bytes than requested. FileShare.Read lets other readers open the file at the same
        /// time.
        /// </summary>
        internal static byte[] ReadAllBytes(string path)
        {
            byte[] buffer = null;
            int offset = 0;
            int remaining = 0;

            using (System.IO.FileStream stream = new(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read)) {
                offset = 0;
                remaining = (int)stream.Length;
                buffer = new byte[remaining];

                while (remaining > 0) {
                    int read = stream.Read(buffer, offset, remaining); 
                    offset = offset + read;
                    remaining = remaining - read;
                }
            }

            return buffer;
        }

        public static void WriteAllBytes(string path, byte[] data)
        {
            // FileMode.Create creates the file or truncates an existing one before writing. data
            // must be non-null because its Length is read.
            using (System.IO.FileStream stream = new(path, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read)) {
                stream.Write(data, 0, data.Length);
            }

            return;
        }

        /// <summary>
        /// Builds the path as directory, then resource 2514, then fileName. It does not check
        /// whether directory already ends with a separator.
        /// </summary>
        private static string ReadTextFile(string directory, string fileName)
        {
            uint handle = CreateFile(directory + LicenseHelpers.StringResources.GetString(2514) + fileName, m_TemplateIdentifier, 1, IntPtr.Zero, 3, 0, IntPtr.Zero);

            // A handle equal to uint.MaxValue is treated as failure and ends in an exception
            // carrying only the directory, which ReadDataSafe turns into "".
            if (handle != uint.MaxValue) {
                uint size = GetFileSize(handle, IntPtr.Zero);
                byte[] buffer = new byte[size];
                uint bytesRead = 0;

                ReadFile(handle, buffer, size, ref bytesRead, IntPtr.Zero);
                CloseHandle(handle);
                // Decodes the whole buffer sized by GetFileSize as ASCII, whatever bytesRead
                // holds. Bytes above 127 decode to '?'.
                return System.Text.Encoding.ASCII.GetString(buffer, 0, buffer.Length);
            }

            throw new Exception(directory);
        }

        /// <summary>
        /// Encodes data as ASCII, so non-ASCII characters are written as '?'. Opens the same
        /// directory-plus-2514-plus-fileName path with _GlobalIdentifier access, writes, closes,
        /// and returns the byte count, or 0 when WriteFile reports failure.
        /// </summary>
        private static uint WriteFileData(string data, string directory, string fileName)
        {
            uint bytesWritten = 0;
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);
            uint handle = CreateFile(directory + LicenseHelpers.StringResources.GetString(2514) + fileName, _GlobalIdentifier, 2, IntPtr.Zero, 2, 0, IntPtr.Zero);
            bool success = WriteFile(handle, buffer, (uint)buffer.Length, ref bytesWritten, IntPtr.Zero);
            CloseHandle(handle);

            if (!success) {
                return 0;
            }

            return bytesWritten;
        }

        private static string LoadSerialNumber()
        {
            // statusIdentifier is set after the query even when it throws. A failed query is
            // therefore not repeated, and later calls return the cached parserIdentifier.
            if (!statusIdentifier) {
                try {
                    string serial = string.Empty;

                    PropertyCollectionBase results = new WmiQuery(LicenseHelpers.StringResources.GetString(2520), LicenseHelpers.StringResources.GetString(2554)).ExecuteQuery();

                    // Keeps the first non-empty value of property 2554. Nodes whose lookup throws
                    // are skipped.
                    foreach (ILicenseNode node in results) {
                        if (serial == string.Empty) {
                            try {
                                if (node[LicenseHelpers.StringResources.GetString(2554)] != null) {
                                    serial = node[LicenseHelpers.StringResources.GetString(2554)].ToString();

                                    if (serial.Length == 0) {
                                        serial = string.Empty;
                                    } else {
                                        break;
                                    }
                                }
                            } catch {
                            }
                        }
                    }

                    parserIdentifier = serial;

                    // A second pass over the same results fills _DispatcherIdentifier from
                    // property 2580. It only assigns while that field still equals string.Empty.
                    foreach (ILicenseNode node in results) {
                        if (_DispatcherIdentifier == string.Empty) {
                            try {
                                if (node[LicenseHelpers.StringResources.GetString(2580)] != null) {
                                    _DispatcherIdentifier = node[LicenseHelpers.StringResources.GetString(2580)].ToString();

                                    if (_DispatcherIdentifier.Length == 0) {
                                        _DispatcherIdentifier = string.Empty;
                                    } else {
                                        break;
                                    }
                                }
                            } catch {
                            }
                        }
                    }
                } catch {
                }

                statusIdentifier = true;
            }

            if (parserIdentifier == string.Empty) {
                parserIdentifier = "";
            }

            return parserIdentifier;
        }

        /// <summary>
        /// Runs or reuses LoadSerialNumber, then prefers the property 2580 value when it is
        /// non-empty and otherwise returns the 2554 value.
        /// </summary>
        private static string GetSerialNumber()
        {
            LoadSerialNumber();

            if (string.IsNullOrEmpty(_DispatcherIdentifier)) {
                return parserIdentifier;
            }

            return _DispatcherIdentifier;
        }

        private static string LoadProcessorId()
        {
            if (!m_StructIdentifier) {
                // The flag is set before querying, so an exception leaves both fields as they were
                // and is not retried.
                m_StructIdentifier = true;

                try {
                    PropertyCollectionBase results = QueryWmi(LicenseHelpers.StringResources.GetString(2616));
                    // m_ValueIdentifier joins the first values of properties 2650, 2668 and 2696.
                    // interceptorIdentifier joins the same properties read through
                    // GetPropertyValueWithFallback.
                    m_ValueIdentifier = GetPropertyValue(results, LicenseHelpers.StringResources.GetString(2650)) + GetPropertyValue(results, LicenseHelpers.StringResources.GetString(2668)) + GetPropertyValue(results, LicenseHelpers.StringResources.GetString(2696));
                    interceptorIdentifier = GetPropertyValueWithFallback(results, LicenseHelpers.StringResources.GetString(2650)) + GetPropertyValueWithFallback(results, LicenseHelpers.StringResources.GetString(2668)) + GetPropertyValueWithFallback(results, LicenseHelpers.StringResources.GetString(2696));
                } catch {
                }

                if (m_ValueIdentifier == string.Empty) {
                    m_ValueIdentifier = "";
                }
            }

            return m_ValueIdentifier;
        }

        /// <summary>
        /// Returns interceptorIdentifier when non-empty, else m_ValueIdentifier.
        /// </summary>
        private static string GetProcessorId()
        {
            LoadProcessorId();

            if (string.IsNullOrEmpty(interceptorIdentifier)) {
                return m_ValueIdentifier;
            }

            return interceptorIdentifier;
        }

        private static string LoadUuid()
        {
            if (!_DefinitionIdentifier) {
                try {
                    // ReadAdapterAddress is tried first. The query below runs only when it returns
                    // an empty string.
                    string address = ReadAdapterAddress();

                    if (address.Length == 0) {
                        address = string.Empty;

                        WmiQuery query = new WmiQuery(LicenseHelpers.StringResources.GetString(2724));

                        foreach (ILicenseNode node in query.ExecuteQuery()) {
                            if (address != string.Empty) {
                                break;
                            }

                            try {
                                // Takes the first node whose property 2794, lowercased, equals
                                // resource 2816 and whose property 2828 is non-empty. That value
                                // is uppercased and stripped of resource 2514.
                                if (node[LicenseHelpers.StringResources.GetString(2794)] != null && node[LicenseHelpers.StringResources.GetString(2794)].ToString().ToLower() == LicenseHelpers.StringResources.GetString(2816) && node[LicenseHelpers.StringResources.GetString(2828)] != null && node[LicenseHelpers.StringResources.GetString(2828)].ToString().Length > 0) {
                                    address = node[LicenseHelpers.StringResources.GetString(2828)].ToString().ToUpper();

                                    address = address.Replace(LicenseHelpers.StringResources.GetString(2514), "");
                                }
                            } catch {
                            }
                        }
                    }

                    infoIdentifier = address;
                } catch {
                }

                // The flag is set after the try block, so the outcome, including an empty one
                // after failure, stays cached in infoIdentifier.
                _DefinitionIdentifier = true;
            }

            if (infoIdentifier == string.Empty) {
                infoIdentifier = "";
            }

            return infoIdentifier;
        }

        /// <summary>
        /// Returns true only for keys already in _RepositoryIdentifier. LoadMacAddress adds one
        /// two-byte key per qualifying interface.
        /// </summary>
        internal static bool ContainsMacHash(string hash)
        {
            if (_RepositoryIdentifier.Contains(hash)) {
                return true;
            }

            return false;
        }

        private static string LoadMacAddress()
        {
            if (!mockIdentifier) {
                try {
                    System.Collections.Generic.List<string> adapterAddresses = new System.Collections.Generic.List<string>();
                    // Collects the 3098 values of nodes whose 3060 contains resource 3086, with
                    // resource 2514 removed, for matching against interface addresses below.
                    WmiQuery query = new WmiQuery(LicenseHelpers.StringResources.GetString(2852), LicenseHelpers.StringResources.GetString(2896), LicenseHelpers.StringResources.GetString(2944));

                    foreach (ILicenseNode node in query.ExecuteQuery()) {
                        if (node[LicenseHelpers.StringResources.GetString(3060)] != null && node[LicenseHelpers.StringResources.GetString(3060)].ToString().Contains(LicenseHelpers.StringResources.GetString(3086)) && node[LicenseHelpers.StringResources.GetString(3098)] != null) {
                            string address = node[LicenseHelpers.StringResources.GetString(3098)].ToString().Replace(LicenseHelpers.StringResources.GetString(2514), "");
                            adapterAddresses.Add(address);
                        }
                    }

                    string selectedAddress = "";
                    int lowestIndex = int.MaxValue;
                    string formatted = "";

                    foreach (System.Net.NetworkInformation.NetworkInterface networkInterface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()) {
                        // Only Ethernet, FastEthernetFx and FastEthernetT interfaces that support
                        // IPv4 are considered.
                        if (networkInterface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet || networkInterface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetFx || networkInterface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetT) {
                            if (networkInterface.Supports(System.Net.NetworkInformation.NetworkInterfaceComponent.IPv4)) {
                                string physicalAddress = networkInterface.GetPhysicalAddress().ToString();

                                try {
                                    if (physicalAddress != null && physicalAddress.Length > 0) {
                                        formatted = "";

                                        if (physicalAddress.Length > 0) {
                                            // Splits the physical address into two-character pairs
                                            // joined by resource 136, dropping an odd trailing
                                            // character. For example, 12 characters give six pairs
                                            // and five separators.
                                            for (int index = 0; index < physicalAddress.Length / 2; index++) {
                                                if (index > 0) {
                                                    formatted += LicenseHelpers.StringResources.GetString(136);
                                                }

                                                formatted += physicalAddress.Substring(index * 2, 2);
                                            }

                                            // The key is bytes 3 and 11 of ComputeHash, each
                                            // formatted with resource 2132, so the hash must be at
                                            // least 12 bytes long. Any exception here, including
                                            // Add rejecting a key, is swallowed, and the interface
                                            // still takes part in the selection below.
                                            byte[] hash = LicenseHelpers.StringResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(formatted));
                                            string hashKey = hash[3].ToString(LicenseHelpers.StringResources.GetString(2132));
                                            hashKey += hash[11].ToString(LicenseHelpers.StringResources.GetString(2132));
                                            _RepositoryIdentifier.Add(hashKey, hashKey);
                                        }
                                    }
                                } catch {
                                }

                                // Among interfaces whose unformatted physical address also
                                // appeared in the query list, the one with the lowest IPv4
                                // interface index wins. For example, indexes 7 and 3 select the
                                // adapter with 3. Matching is plain string equality, so case and
                                // separators must agree.
                                if (adapterAddresses.Contains(physicalAddress)) {
                                    System.Net.NetworkInformation.IPv4InterfaceProperties ipv4Properties = networkInterface.GetIPProperties().GetIPv4Properties();

                                    if (ipv4Properties != null && ipv4Properties.Index < lowestIndex) {
                                        lowestIndex = ipv4Properties.Index;
                                        selectedAddress = physicalAddress;
                                    }
                                }
                            }
                        }
                    }

                    formatted = "";

                    // The chosen address gets the same pair formatting. When none was chosen, or
                    // anything above throws, LoadUuid supplies the value.
                    if (selectedAddress.Length > 0) {
                        for (int index = 0; index < selectedAddress.Length / 2; index++) {
                            if (index > 0) {
                                formatted += LicenseHelpers.StringResources.GetString(136);
                            }

                            formatted += selectedAddress.Substring(index * 2, 2);
                        }

                        _CodeIdentifier = formatted;
                    } else {
                        _CodeIdentifier = LoadUuid();
                    }
                } catch {
                    _CodeIdentifier = LoadUuid();
                }

                // The flag is set after the fallback, so whichever value was produced is returned
                // by every later call.
                mockIdentifier = true;

                if (_CodeIdentifier == string.Empty) {
                    _CodeIdentifier = "";
                }
            }

            return _CodeIdentifier;
        }

        /// <summary>
        /// Returns the property's ToString from the first node where both the indexer and ToString
        /// succeed. A null value throws on ToString, so the next node is tried. The loop stops at
        /// the first success even if the string is empty, and an empty or failing collection gives
        /// "".
        /// </summary>
        internal static string GetPropertyValue(PropertyCollectionBase collection, string propertyName)
        {
            string text = "";

            try {
                foreach (ILicenseNode node in collection) {
                    if (text == "") {
                        try {
                            text = node[propertyName].ToString();

                            break;
                        } catch {
                            text = "";
                        }
                    }
                }
            } catch {
                text = "";
            }

            return text;
        }

        /// <summary>
        /// First looks for the property name followed by resource 3122, using the first node where
        /// it is non-null. If that yields null or an empty string, the plain name is searched as in
        /// GetPropertyValue. For example, an empty suffixed value on the first node ends the loop
        /// with text still empty, so the plain name is read next.
        /// </summary>
        internal static string GetPropertyValueWithFallback(PropertyCollectionBase collection, string propertyName)
        {
            string text = "";
            string suffixedName = propertyName + LicenseHelpers.StringResources.GetString(3122);

            try {
                foreach (ILicenseNode node in collection) {
                    if (text == "") {
                        try {
                            if (node[suffixedName] != null) {
                                text = node[suffixedName].ToString();

                                break;
                            }
                        } catch {
                            text = "";
                        }
                    }
                }
            } catch {
                text = "";
            }

            if (!string.IsNullOrEmpty(text)) {
                return text;
            }

            try {
                foreach (ILicenseNode node in collection) {
                    if (text == "") {
                        try {
                            text = node[propertyName].ToString();

                            break;
                        } catch {
                            text = "";
                        }
                    }
                }
            } catch {
                text = "";
            }

            return text;
        }

        /// <summary>
        /// Runs a WmiQuery built from queryText; exceptions from ExecuteQuery reach the caller.
        /// </summary>
        internal static PropertyCollectionBase QueryWmi(string queryText)
        {
            WmiQuery query = new WmiQuery(queryText);

            return query.ExecuteQuery();
        }

        private static string LoadBoardInfo()
        {
            if (!m_AccountIdentifier) {
                try {
                    // The flag is set before querying, so a failure is not retried. On an
                    // exception only _ContainerIdentifier is cleared, and m_VisitorIdentifier
                    // keeps whatever was already assigned.
                    m_AccountIdentifier = true;
                    PropertyCollectionBase results = QueryWmi(LicenseHelpers.StringResources.GetString(3136));
                    // Joins the first values of properties 2668, 3160, 3198 and 3224; the fallback
                    // variant fills m_VisitorIdentifier.
                    _ContainerIdentifier = GetPropertyValue(results, LicenseHelpers.StringResources.GetString(2668)) + GetPropertyValue(results, LicenseHelpers.StringResources.GetString(3160)) + GetPropertyValue(results, LicenseHelpers.StringResources.GetString(3198)) + GetPropertyValue(results, LicenseHelpers.StringResources.GetString(3224));
                    m_VisitorIdentifier = GetPropertyValueWithFallback(results, LicenseHelpers.StringResources.GetString(2668)) + GetPropertyValueWithFallback(results, LicenseHelpers.StringResources.GetString(3160)) + GetPropertyValueWithFallback(results, LicenseHelpers.StringResources.GetString(3198)) + GetPropertyValueWithFallback(results, LicenseHelpers.StringResources.GetString(3224));
                } catch {
                    _ContainerIdentifier = "";
                }
            }

            return _ContainerIdentifier;
        }

        /// <summary>
        /// Returns m_VisitorIdentifier when non-empty, else _ContainerIdentifier.
        /// </summary>
        private static string GetBoardId()
        {
            LoadBoardInfo();

            if (string.IsNullOrEmpty(m_VisitorIdentifier)) {
                return _ContainerIdentifier;
            }

            return m_VisitorIdentifier;
        }

        private static string LoadBiosInfo()
        {
            if (!testIdentifier) {
                try {
                    // As in LoadBoardInfo, the flag is set first and a failure clears only
                    // m_CustomerIdentifier. Both fields come from property 2696.
                    testIdentifier = true;
                    PropertyCollectionBase results = QueryWmi(LicenseHelpers.StringResources.GetString(3242));
                    m_CustomerIdentifier = GetPropertyValue(results, LicenseHelpers.StringResources.GetString(2696));
                    m_RequestIdentifier = GetPropertyValueWithFallback(results, LicenseHelpers.StringResources.GetString(2696));
                } catch {
                    m_CustomerIdentifier = "";
                }
            }

            return m_CustomerIdentifier;
        }

        /// <summary>
        /// Returns m_RequestIdentifier when non-empty, else m_CustomerIdentifier.
        /// </summary>
        private static string GetBiosVersion()
        {
            LoadBiosInfo();

            if (string.IsNullOrEmpty(m_RequestIdentifier)) {
                return m_CustomerIdentifier;
            }

            return m_RequestIdentifier;
        }

        private static string LoadOsSerial()
        {
            if (_AdvisorIdentifier) {
                return _ProxyIdentifier;
            }

            // The flag and an empty cache are set before querying, so a failure or a lack of
            // matches is remembered as "".
            _AdvisorIdentifier = true;
            _ProxyIdentifier = "";

            try {
                System.Collections.ArrayList deviceIds = new System.Collections.ArrayList();

                WmiQuery diskQuery = new WmiQuery(LicenseHelpers.StringResources.GetString(3288));

                foreach (ILicenseNode node in diskQuery.ExecuteQuery()) {
                    // Keeps the 3350 values of nodes where 3350 and 3370 are present and 3370
                    // equals neither resource 3400 nor resource 3410.
                    if (node[LicenseHelpers.StringResources.GetString(3350)] != null && node[LicenseHelpers.StringResources.GetString(3370)] != null && node[LicenseHelpers.StringResources.GetString(3370)].ToString() != LicenseHelpers.StringResources.GetString(3400) && node[LicenseHelpers.StringResources.GetString(3370)].ToString() != LicenseHelpers.StringResources.GetString(3410)) {
                        deviceIds.Add(node[LicenseHelpers.StringResources.GetString(3350)].ToString());
                    }
                }

                WmiQuery mediaQuery = new WmiQuery(LicenseHelpers.StringResources.GetString(3422));
                PropertyCollectionBase mediaResults = mediaQuery.ExecuteQuery();

                // For each kept device id in order, the first media node whose 3492 equals it and
                // that has property 2696 decides the result. An empty value, or one starting with
                // character code 31, breaks out to the next device; otherwise the trimmed value is
                // cached and returned.
                foreach (string deviceId in deviceIds) {
                    foreach (ILicenseNode media in mediaResults) {
                        if (media[LicenseHelpers.StringResources.GetString(3492)] != null && media[LicenseHelpers.StringResources.GetString(3492)].ToString() == deviceId && media[LicenseHelpers.StringResources.GetString(2696)] != null) {
                            object serial = media[LicenseHelpers.StringResources.GetString(2696)];

                            if (serial == null || serial.ToString() == string.Empty || serial.ToString()[0] == Convert.ToChar(31)) {
                                break;
                            }

                            _ProxyIdentifier = serial.ToString().Trim();

                            return _ProxyIdentifier;
                        }
                    }
                }
            } catch {
                _ProxyIdentifier = "";
            }

            // Reached when no device produced a value; _ProxyIdentifier is still "", so cached
            // calls return "" as well.
            return "";
        }

        /// <summary>
        /// Returns true only when m_RegistryIdentifier contains hash.
        /// </summary>
        internal static bool ContainsRegisteredHash(string hash)
        {
            if (m_RegistryIdentifier.Contains(hash)) {
                return true;
            }

            return false;
        }
    }
}
