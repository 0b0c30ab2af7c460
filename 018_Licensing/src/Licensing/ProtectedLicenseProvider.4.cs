/*
 * Wraps native Windows registry keys for reading and writing string values, and holds a record
 * that round-trips through an encrypted base64 string of name/value pairs, plus a state object
 * holding defaults. RegistryKeyHandle opens hives and subkeys through the native registry
 * functions and returns null (or does nothing) off Windows or once its handle has been released.
 * LicenseData writes its fields with SerializeAndEncrypt and reads them back with DecryptAndParse;
 * both use the same algorithm factory in CBC mode, so a payload only decodes with the key and iv
 * it was encrypted with. DispatcherState fills many fields with fixed defaults and splits a
 * length-prefixed byte blob into two parts for a check.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
#pragma warning disable

namespace Licensing
{
    internal partial class ProtectedLicenseProvider : LicenseProvider
    {
        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            internal static ProtectedLicenseProvider.RegistryKeyHandle OpenUsers()
            {
                // Passes the predefined hive value and 0 to FromHive; the resulting handle is the
                // root from which OpenSubKey and CreateSubKey open child keys.
                return FromHive(0x80000003, 0);
            }

            internal static ProtectedLicenseProvider.RegistryKeyHandle OpenLocalMachine()
            {
                // Same as OpenUsers but for a different predefined hive value.
                return FromHive(0x80000002, 0);
            }
                
            /// <summary>
            /// Returns null rather than throwing when the platform is not Windows, when this handle
            /// is already released, or when the native open fails, so callers must null-check the
            /// result.
            /// </summary>
            internal ProtectedLicenseProvider.RegistryKeyHandle OpenSubKey(string subKeyName, bool writable = false)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || m_CreatorRule == UIntPtr.Zero)
                {
                    return null;
                }
                // The extra bits in _HelperRule are ORed into every access mask and passed on to
                // child handles, so one setting carries down the whole chain of opened keys.
                int access = 0x20019 | _HelperRule;
                if (writable)
                {
                    // 0x20019 | 0x20006 gives 0x2001F, the same mask CreateSubKey requests.
                    access |= 0x20006;
                }
                // A zero return is the Win32 success code; any other code is dropped and the
                // caller only sees null.
                if (RegOpenKeyEx(m_CreatorRule, subKeyName, 0, access, out var handle) == 0u)
                {
                    // The child wraps its own native handle and is created with true, so it must
                    // be disposed separately from this parent.
                    return new ProtectedLicenseProvider.RegistryKeyHandle(handle, _HelperRule, true);
                }
                return null;
            }

            internal ProtectedLicenseProvider.RegistryKeyHandle CreateSubKey(string subKeyName)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || m_CreatorRule == UIntPtr.Zero)
                {
                    return null;
                }
                // Creates the key if absent or opens it if present; the disposition that tells
                // these apart is read into a local and ignored.
                if (RegCreateKeyEx(m_CreatorRule, subKeyName, 0u, null, 0u, 0x2001F | _HelperRule, nint.Zero, out var handle, out var disposition) == 0)
                {
                    return new ProtectedLicenseProvider.RegistryKeyHandle(handle, _HelperRule, true);
                }
                return null;
            }

            /// <summary>
            /// Returns null for a missing value, for any value whose type is not 1 (the plain
            /// string type), and off Windows; it never throws for these cases.
            /// </summary>
            internal string ReadStringValue(string valueName)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || m_CreatorRule == UIntPtr.Zero)
                {
                    return null;
                }
                nint zero = nint.Zero;
                try
                {
                    uint lpcbData = 0u;
                    // First call passes no buffer, only to learn the value's type and its size in
                    // bytes into lpcbData.
                    int num = RegQueryValueEx(m_CreatorRule, valueName, nint.Zero, out var lpType, nint.Zero, ref lpcbData);
                    uint val;
                    if (num != 0 || lpType != 1)
                    {
                        return null;
                    }
                    // Retries while the query returns 234 (more data), which happens if the value
                    // grew between the size query and the read; lpcbData then holds the new size
                    // for the next allocation.
                    while (true)
                    {
                        val = lpcbData;
                        // At least 2 bytes are allocated so an empty value still gets a valid
                        // buffer large enough for one UTF-16 terminator.
                        zero = Marshal.AllocHGlobal((int)Math.Max(val, 2u));
                        num = RegQueryValueEx(m_CreatorRule, valueName, nint.Zero, out lpType, zero, ref lpcbData);
                        if (num != 234 || lpType != 1)
                        {
                            break;
                        }
                        Marshal.FreeHGlobal(zero);
                        zero = nint.Zero;
                    }
                    // lpcbData above the allocated size val means the data did not fit, so the
                    // result is rejected instead of read past the buffer.
                    if (num != 0 || lpType != 1 || lpcbData > val)
                    {
                        return null;
                    }
                    // lpcbData is in bytes, so it is halved to get UTF-16 characters; e.g. a
                    // stored "abc" with terminator is 8 bytes, gives 4 characters "abc\0", and
                    // TrimEnd yields "abc".
                    return Marshal.PtrToStringUni(zero, (int)(lpcbData / 2)).TrimEnd('\0');
                }
                finally
                {
                    // Frees the buffer on every exit path, including the early null returns and
                    // the retry loop's last allocation.
                    if (zero != nint.Zero)
                    {
                        Marshal.FreeHGlobal(zero);
                    }
                }
            }

            /// <summary>
            /// Stores the text with the plain string type; unlike the read path, a failing native
            /// call raises Win32Exception carrying the error code.
            /// </summary>
            internal void WriteStringValue(string valueName, string value)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || m_CreatorRule == UIntPtr.Zero)
                {
                    return;
                }
                nint lpData = Marshal.StringToHGlobalUni(value);
                try
                {
                    // The byte count includes the terminator that StringToHGlobalUni writes: "abc"
                    // gives (3 + 1) * 2 = 8 bytes.
                    int num = RegSetValueEx(m_CreatorRule, valueName, 0, 1u, lpData, (uint)((value.Length + 1) * 2));
                    if (num != 0)
                    {
                        throw new Win32Exception(num);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(lpData);
                }
            }
        
            /// <summary>
            /// Safe to call repeatedly: the handle is zeroed after the first call, so later calls
            /// and the finalizer do nothing; the native close runs only when tokenRule is set.
            /// </summary>
            public void ReleaseHandle()
            {
                if (m_CreatorRule != UIntPtr.Zero)
                {
                    if (tokenRule && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        RegCloseKey(m_CreatorRule);
                    }
                    m_CreatorRule = UIntPtr.Zero;
                }
            }
        
            public void Dispose()
            {
                ReleaseHandle();
                // Suppresses the finalizer because the handle is already released, so the
                // finalizer's ReleaseHandle would have nothing to do.
                GC.SuppressFinalize(this);
            }
        
            ~RegistryKeyHandle()
            {
                ReleaseHandle();
            }
        }
        
        /// <summary>
        /// Fields named below are the ones DecryptAndParse fills and SerializeAndEncrypt writes;
        /// customerRule is neither written nor read by them.
        /// </summary>
        internal class LicenseData
        {
            internal DateTime dispatcherRule;
            internal DateTime m_MappingRule;
            internal DateTime rulesRule;
            internal int _GetterRule;
            internal int _ProxyRule;
            internal int m_CodeRule;
            internal ulong descriptorRule;
            internal int _DatabaseRule;
            internal string interceptorRule;
            internal bool _ModelRule;
            internal string _WorkerRule;
            internal string _RepositoryRule;
            internal int customerRule;

            /// <summary>
            /// Working buffer that SerializeAndEncrypt builds the plain text in, then overwrites
            /// with the base64 result.
            /// </summary>
            private string _EventRule;

            [System.Runtime.CompilerServices.SpecialName]
            public int EffectiveQuantity() 
            {
                // customerRule wins when non-zero, otherwise _DatabaseRule; e.g. customerRule 0
                // and _DatabaseRule 5 gives 5, both 0 gives 0.
                if (customerRule != 0)
                {
                    return customerRule;
                }
                if (_DatabaseRule != 0)
                {
                    return _DatabaseRule;
                }
                return 0;
            }

            /// <summary>
            /// These defaults survive any field whose name is absent from a parsed payload, since
            /// DecryptAndParse only assigns names it finds.
            /// </summary>
            public LicenseData()
            {
                dispatcherRule = DateTime.Now;
                m_MappingRule = DateTime.Now;
                rulesRule = new DateTime(1700, 1, 1);
                m_CodeRule = 1;
                interceptorRule = "";
                _ModelRule = true;
                _WorkerRule = "";
                _RepositoryRule = "";
                _EventRule = "";
            }

            /// <summary>
            /// Base64 decoding and decryption run outside the try, so malformed base64, a wrong key
            /// or bad padding throws instead of returning false.
            /// </summary>
            internal bool DecryptAndParse(string data, byte[] key, byte[] iv)
            {
                byte[] array = Convert.FromBase64String(data);
                SymmetricAlgorithm symmetricAlgorithm = Integrity.IntegrityGuard.CreateSymmetricAlgorithm();
                symmetricAlgorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                System.Security.Cryptography.ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, transform, System.Security.Cryptography.CryptoStreamMode.Write);
                cryptoStream.Write(array, 0, array.Length);
                cryptoStream.FlushFinalBlock();
                byte[] bytes = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The decrypted bytes are read as UTF-16, matching the Encoding.Unicode used when
                // serializing.
                data = System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
                try
                {
                    // Pairs are taken as name at even index, value at the next odd index; with 5
                    // elements only 2 pairs are read and the last is ignored, and a value
                    // containing '|' shifts every pair after it.
                    string[] array2 = data.Split('|');
                    // Unknown names are skipped, and a name seen twice keeps its last value.
                    for (int i = 0; i < array2.Length / 2; i++)
                    {
                        if (array2[i * 2] == MessageTokens.m_RequestRule)
                        {
                            _GetterRule = ParseInt(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == MessageTokens.testRule)
                        {
                            _ProxyRule = ParseInt(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == MessageTokens.testsRule)
                        {
                            m_CodeRule = ParseInt(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == MessageTokens.m_ItemRule)
                        {
                            _DatabaseRule = ParseInt(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == MessageTokens.m_ValRule)
                        {
                            descriptorRule = ParseULong(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == MessageTokens.invocationRule)
                        {
                            dispatcherRule = ParseDate(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == MessageTokens.m_RegRule)
                        {
                            m_MappingRule = ParseDate(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == MessageTokens.m_BroadcasterRule)
                        {
                            rulesRule = ParseDate(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == MessageTokens.errorRule)
                        {
                            _ModelRule = ParseActiveFlag(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == MessageTokens.m_SchemaRule)
                        {
                            interceptorRule = array2[i * 2 + 1];
                        }
                        else if (array2[i * 2] == MessageTokens._OrderRule)
                        {
                            _WorkerRule = array2[i * 2 + 1];
                        }
                        else if (array2[i * 2] == MessageTokens.m_ComparatorRule)
                        {
                            _RepositoryRule = array2[i * 2 + 1];
                        }
                    }
                }
                catch {
                    // A parse failure returns false, but fields assigned before the failing pair
                    // keep their new values, so the object may be partly updated.
                    return false;
                }
                return true;
            }

            internal bool ParseActiveFlag(string value)
            {
                // Exact, case-sensitive comparison against the same string AppendValue writes for
                // true; any other text, including null, gives false.
                if (value == Integrity.IntegrityGuard.DecryptString(26394))
                {
                    return true;
                }
                return false;
            }

            internal int ParseInt(string value)
            {
                // Convert.ToInt32 returns 0 for null and throws on non-numeric or out-of-range
                // text; DecryptAndParse turns those throws into a false result.
                return Convert.ToInt32(value);
            }

            internal ulong ParseULong(string value)
            {
                // Negative or non-numeric text throws, which DecryptAndParse catches.
                return Convert.ToUInt64(value);
            }

            /// <summary>
            /// Reads fixed positions: four digits year, two month, two day, then optionally two
            /// hour and two minute (yyyyMMddHHmm); seconds are always 0.
            /// </summary>
            internal DateTime ParseDate(string value)
            {
                string text = value.Substring(0, 4);
                string text2 = value.Substring(4, 2);
                string text3 = value.Substring(6, 2);
                string text4 = Integrity.IntegrityGuard.DecryptString(30914);
                string text5 = Integrity.IntegrityGuard.DecryptString(26394);
                // A value of exactly 8 characters uses the default hour and minute strings;
                // lengths 9 to 11 throw in Substring, as does anything under 8.
                if (value.Length > 8)
                {
                    text4 = value.Substring(8, 2);
                    text5 = value.Substring(10, 2);
                }
                // Values with this suffix are built as UTC and converted to local time; all others
                // are taken as already local.
                if (value.EndsWith(Integrity.IntegrityGuard.DecryptString(30920)))
                {
                    return new DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), 0, DateTimeKind.Utc).ToLocalTime();
                }
                return new DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), 0);
            }
        
            /// <summary>
            /// Writes the same twelve names DecryptAndParse reads, in fixed order, then encrypts
            /// the UTF-16 text and returns base64; the key and iv must be the ones later passed to
            /// DecryptAndParse.
            /// </summary>
            internal string SerializeAndEncrypt(byte[] key, byte[] iv)
            {
                // Reset first, because AppendField only adds a separator when the buffer is
                // non-empty and repeated calls would otherwise append to the previous ciphertext.
                _EventRule = "";
                AppendField(MessageTokens.m_RequestRule);
                AppendValue(_GetterRule);
                AppendField(MessageTokens.testRule);
                AppendValue(_ProxyRule);
                AppendField(MessageTokens.testsRule);
                AppendValue(m_CodeRule);
                AppendField(MessageTokens.m_ItemRule);
                AppendValue(_DatabaseRule);
                AppendField(MessageTokens.m_ValRule);
                AppendValue(descriptorRule);
                AppendField(MessageTokens.invocationRule);
                AppendValue(dispatcherRule);
                AppendField(MessageTokens.m_RegRule);
                AppendValue(m_MappingRule);
                AppendField(MessageTokens.m_BroadcasterRule);
                AppendValue(rulesRule);
                AppendField(MessageTokens.errorRule);
                AppendValue(_ModelRule);
                AppendField(MessageTokens.m_SchemaRule);
                AppendValue(interceptorRule);
                AppendField(MessageTokens._OrderRule);
                AppendValue(_WorkerRule);
                AppendField(MessageTokens.m_ComparatorRule);
                AppendValue(_RepositoryRule);
                byte[] bytes = System.Text.Encoding.Unicode.GetBytes(_EventRule);
                SymmetricAlgorithm symmetricAlgorithm = Integrity.IntegrityGuard.CreateSymmetricAlgorithm();
                symmetricAlgorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                System.Security.Cryptography.ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(key, iv);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, transform, System.Security.Cryptography.CryptoStreamMode.Write);
                cryptoStream.Write(bytes, 0, bytes.Length);
                // FlushFinalBlock adds the final padded block; reading the stream before it would
                // lose the tail of the payload.
                cryptoStream.FlushFinalBlock();
                byte[] bytes2 = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                _EventRule = System.Convert.ToBase64String(bytes2);
                return _EventRule;
            }
        
            /// <summary>
            /// A separator goes only between pairs, so the payload never starts with one.
            /// </summary>
            internal void AppendField(string name)
            {
                if (_EventRule.Length > 0)
                {
                    _EventRule += Integrity.IntegrityGuard.DecryptString(30930);
                }
                _EventRule += name;
            }
        
            /// <summary>
            /// Every value is preceded by a separator, so each name is followed by exactly one
            /// value.
            /// </summary>
            internal void AppendValue(object value)
            {
                _EventRule += Integrity.IntegrityGuard.DecryptString(30930);
                // Dispatch is on the boxed runtime type, so callers must pass exactly int,
                // DateTime, ulong, string or bool.
                if (value is int)
                {
                    _EventRule += ((int)value).ToString();
                }
                else if (value is DateTime)
                {
                    // Writes only year through minute, so seconds are lost in a round trip and no
                    // time zone marker is added here.
                    _EventRule = _EventRule + ((DateTime)value).Year.ToString(Integrity.IntegrityGuard.DecryptString(30936)) + ((DateTime)value).Month.ToString(Integrity.IntegrityGuard.DecryptString(30944)) + ((DateTime)value).Day.ToString(Integrity.IntegrityGuard.DecryptString(30944)) + ((DateTime)value).Hour.ToString(Integrity.IntegrityGuard.DecryptString(30944)) + ((DateTime)value).Minute.ToString(Integrity.IntegrityGuard.DecryptString(30944));
                }
                else if (value is ulong)
                {
                    _EventRule += ((ulong)value).ToString();
                }
                else if (value is string)
                {
                    _EventRule += value.ToString();
                }
                else if (value is bool)
                {
                    // Writes the same true string that ParseActiveFlag compares against, so the
                    // flag survives a round trip.
                    if ((bool)value)
                    {
                        _EventRule += Integrity.IntegrityGuard.DecryptString(26394);
                    }
                    else
                    {
                        _EventRule += Integrity.IntegrityGuard.DecryptString(30914);
                    }
                }
                else
                {
                    // Any other type, and a null value of any kind (no is-test matches null), ends
                    // serialization with an exception.
                    throw new Exception(Integrity.IntegrityGuard.DecryptString(30952));
                }
            }
        }
        
        internal partial class DispatcherState
        {
            internal string paramsRule;
            /// <summary>
            /// Created empty in the constructor, so it is never null on a new instance.
            /// </summary>
            internal System.Collections.ArrayList _UtilsRule;
            internal bool _ServiceRule;
            internal bool m_PolicyRule;
            internal bool m_RecordRule;
            internal bool m_PublisherRule;
            internal bool _BaseRule;
            internal bool _DefinitionRule;
            internal string exporterRule;
            internal string pageRule;
            internal bool serializerRule;
            internal bool callbackRule;
            internal bool _QueueRule;
            internal bool m_ClassRule;
            internal bool _IteratorRule;
            internal bool m_AttrRule;
            internal bool _PrinterRule;
            internal bool _WatcherRule;
            internal bool _StateRule;
            internal string fieldRule;
            internal bool globalRule;
            internal bool m_FilterRule;
            internal bool specificationRule;
            internal string importerRule;
            internal bool _AccountRule;
            internal int m_ComposerRule;
            internal string configRule;
            internal int instanceRule;
            internal int m_ExceptionRule;
            internal bool _TemplateRule;
            internal bool _ConnectionRule;
            internal int _StubRule;
            internal bool m_MockRule;
            /// <summary>
            /// Set to one day after construction time.
            /// </summary>
            internal DateTime _PredicateRule;
            internal bool prototypeRule;
            internal int clientRule;
            internal bool _TaskRule;
            internal int m_ExpressionRule;
            internal bool _ParserRule;
            internal int m_MapRule;
            internal bool _TokenizerRule;
            internal int m_CollectionRule;
            internal bool m_BridgeRule;
            internal bool _AttributeRule;
            internal bool m_ValueRule;
            internal bool paramRule;
            internal bool strategyRule;
            internal bool _ObserverRule;
            internal bool processRule;
            internal bool _ReaderRule;
            internal bool writerRule;
            internal bool mapperRule;
            internal bool _StructRule;
            internal bool _ListRule;
            internal bool m_InitializerRule;
            internal bool _RefRule;
            internal bool contextRule;
            internal bool m_StatusRule;
            internal bool proccesorRule;
            internal string _InfoRule;
            internal string procRule;
            internal string threadSingleton;
            internal string m_CandidateSingleton;
            internal string _RoleSingleton;
            internal string m_MethodSingleton;
            internal string _AuthenticationSingleton;
            internal string m_ServerSingleton;
            internal string resolverSingleton;
            internal string wrapperSingleton;
            internal string _InterpreterSingleton;
            internal bool _ReponseSingleton;
            internal int _MerchantSingleton;
            internal string messageSingleton;
            internal string m_RegistrySingleton;
            /// <summary>
            /// Created empty in the constructor.
            /// </summary>
            internal System.Collections.Hashtable visitorSingleton;
            /// <summary>
            /// Static, so one value is shared by every DispatcherState instance.
            /// </summary>
            internal static ProtectedLicenseProvider.AuthenticationSet m_TagSingleton;

            public DispatcherState() 
            {
                paramsRule = "";
                _UtilsRule = new System.Collections.ArrayList();
                _ServiceRule = true;
                m_PolicyRule = true;
                exporterRule = "";
                pageRule = "";
                _QueueRule = true;
                m_AttrRule = true;
                fieldRule = "";
                globalRule = true;
                // The constructor gives every listed flag, count and text its starting value;
                // fields not assigned here keep the language defaults of false, 0 or null.
                importerRule = Integrity.IntegrityGuard.DecryptString(30988);
                m_ComposerRule = 28;
                configRule = MessageTokens.facadeRule;
                instanceRule = 5;
                _StubRule = 31;
                _PredicateRule = System.DateTime.Now.AddDays(1.0);
                clientRule = 20;
                m_ExpressionRule = 10;
                m_MapRule = 60;
                m_CollectionRule = 1;
                _AttributeRule = true;
                m_ValueRule = true;
                paramRule = true;
                strategyRule = true;
                _ObserverRule = true;
                processRule = true;
                _ReaderRule = true;
                writerRule = true;
                mapperRule = true;
                _StructRule = true;
                _ListRule = true;
                m_InitializerRule = true;
                contextRule = true;
                m_StatusRule = true;
                proccesorRule = true;
                _InfoRule = Integrity.IntegrityGuard.DecryptString(31006);
                procRule = Integrity.IntegrityGuard.DecryptString(31318);
                threadSingleton = Integrity.IntegrityGuard.DecryptString(31540);
                m_CandidateSingleton = Integrity.IntegrityGuard.DecryptString(31968);
                _RoleSingleton = Integrity.IntegrityGuard.DecryptString(32238);
                m_MethodSingleton = Integrity.IntegrityGuard.DecryptString(32412);
                _AuthenticationSingleton = Integrity.IntegrityGuard.DecryptString(32746);
                m_ServerSingleton = Integrity.IntegrityGuard.DecryptString(32800);
                resolverSingleton = Integrity.IntegrityGuard.DecryptString(32962);
                wrapperSingleton = Integrity.IntegrityGuard.DecryptString(33154);
                _InterpreterSingleton = Integrity.IntegrityGuard.DecryptString(33340);
                _ReponseSingleton = true;
                _MerchantSingleton = 90;
                messageSingleton = "";
                m_RegistrySingleton = Integrity.IntegrityGuard.DecryptString(33450);
                visitorSingleton = new System.Collections.Hashtable();
            }

            /// <summary>
            /// Expects a 4-byte length, that many bytes for the first part, then the rest of the
            /// buffer as the second part; e.g. 300 bytes with length 256 give parts of 256 and 300
            /// - 4 - 256 = 40 bytes.
            /// </summary>
            internal bool VerifySignature(byte[] data)
            {
                try
                {
                    System.IO.MemoryStream input = new System.IO.MemoryStream(data);
                    System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(input);
                    input.Position = 0L;
                    int count = binaryReader.ReadInt32();
                    byte[] key = binaryReader.ReadBytes(count);
                    // Uses key.Length rather than count, so a short buffer where ReadBytes returns
                    // fewer bytes still yields a consistent remainder.
                    byte[] value = binaryReader.ReadBytes((int)(input.Length - 4L - key.Length));
                    binaryReader.Close();
                    if (ProtectedLicenseProvider.mR0GiY5I1k(ProtectedLicenseProvider.zihGBVxiJK(Integrity.IntegrityGuard.DecryptString(26856), 2048), value, key))
                    {
                        return true;
                    }
                    return false;
                }
                catch {
                    return false;
                }
            }
        
            /// <summary>
            /// Reads a one-byte length (0 to 255) and that many following bytes, then moves offset
            /// past both; e.g. offset 0 with buffer[0] = 3 copies bytes 1 to 3 and leaves offset at
            /// 4.
            /// </summary>
            private static byte[] ReadPrefixedBytes(ref int offset, byte[] buffer)
            {
                byte[] array = new byte[(int)buffer[offset]];
                // Throws if the prefix claims more bytes than the buffer holds past offset.
                System.Array.Copy(buffer, offset + 1, array, 0, array.Length);
                offset = offset + 1 + array.Length;
                return array;
            }
        }
    }
}
