/*
 * Wraps native Windows registry key handles and holds two sets of license-related data.
 * RegistryKeyHandle opens or creates subkeys, reads and writes string values through the native
 * registry calls, and closes only handles marked for closing. On non-Windows, or after release,
 * each of its registry methods returns null or does nothing. LicenseData2 writes typed fields as
 * name/value text, encrypts it in CBC mode and Base64-encodes it, and TryDeserialize reverses that
 * path. LicenseSettings holds defaults for many settings and checks a length-prefixed payload
 * against a signature through the outer VerifySignature.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
    internal partial class AdapterInfoProvider : LicenseProvider
    {
        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            /// <summary>
            /// Root handles come from FromHandle with a fixed predefined value and 0 as the second
            /// argument, and subkeys are opened from them.
            /// </summary>
            [SpecialName]
            internal static RegistryKeyHandle OpenUsers()
            {
                return FromHandle(2147483651u, 0);
            }

            /// <summary>
            /// Same as OpenUsers, but with the other predefined root value.
            /// </summary>
            [SpecialName]
            internal static RegistryKeyHandle OpenLocalMachine()
            {
                return FromHandle(2147483650u, 0);
            }

            /// <summary>
            /// Returns null on non-Windows, on a released handle, or when RegOpenKeyEx reports any
            /// nonzero code, so callers must check for null rather than catch. The read mask is
            /// always combined with _InterceptorRole, and that same value is passed to the child
            /// handle so nested opens keep it.
            /// </summary>
            internal RegistryKeyHandle OpenSubKey(string subKeyName, bool writable = false)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _BaseRole == UIntPtr.Zero)
                {
                    return null;
                }
                int access = 131097 | _InterceptorRole;
                // Writable adds the write rights to the read mask rather than replacing it, so a
                // writable key can still be read.
                if (writable)
                {
                    access |= 0x20006;
                }
                // The child is built with true as its third constructor argument, and the caller
                // owns the returned handle and should dispose it.
                if (RegOpenKeyEx(_BaseRole, subKeyName, 0u, access, out var handle) == 0)
                {
                    return new RegistryKeyHandle(handle, _InterceptorRole, true);
                }
                return null;
            }

            /// <summary>
            /// Opens the subkey if it exists, or creates it, with read and write rights plus
            /// _InterceptorRole. The disposition output is discarded, so callers cannot tell which
            /// happened, and failure returns null rather than throwing.
            /// </summary>
            internal RegistryKeyHandle CreateSubKey(string subKeyName)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _BaseRole == UIntPtr.Zero)
                {
                    return null;
                }
                if (RegCreateKeyEx(_BaseRole, subKeyName, 0u, null, 0u, 131103 | _InterceptorRole, IntPtr.Zero, out var handle, out var _) == 0)
                {
                    return new RegistryKeyHandle(handle, _InterceptorRole, true);
                }
                return null;
            }

            /// <summary>
            /// Reads only REG_SZ values (type 1). A missing value, any other type, or any query
            /// error yields null. The first query passes no buffer and only learns the size in
            /// bytes.
            /// </summary>
            internal string ReadStringValue(string valueName)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _BaseRole == UIntPtr.Zero)
                {
                    return null;
                }
                IntPtr intPtr = IntPtr.Zero;
                try
                {
                    uint dataSize = 0u;
                    if (RegQueryValueEx(_BaseRole, valueName, IntPtr.Zero, out var valueType, IntPtr.Zero, ref dataSize) != 0 || valueType != 1)
                    {
                        return null;
                    }
                    uint allocatedSize;
                    int result;
                    // The value can grow between calls. Error 234 (ERROR_MORE_DATA) means dataSize
                    // now holds the larger size, so the buffer is freed and the loop allocates
                    // again. At least 2 bytes are allocated, so an empty value still gets a real
                    // buffer.
                    while (true)
                    {
                        allocatedSize = dataSize;
                        intPtr = Marshal.AllocHGlobal(checked((int)Math.Max(allocatedSize, 2u)));
                        result = RegQueryValueEx(_BaseRole, valueName, IntPtr.Zero, out valueType, intPtr, ref dataSize);
                        if (result != 234 || valueType != 1)
                        {
                            break;
                        }
                        Marshal.FreeHGlobal(intPtr);
                        intPtr = IntPtr.Zero;
                    }
                    // A dataSize larger than the buffer would mean reading past its end, so that
                    // case returns null.
                    if (result != 0 || valueType != 1 || dataSize > allocatedSize)
                    {
                        return null;
                    }
                    // dataSize is in bytes and UTF-16 uses 2 per char. A stored 'abc' with its
                    // terminator is 8 bytes, which gives 4 chars 'abc\0', and TrimEnd then drops
                    // the terminator and any other trailing nulls.
                    return Marshal.PtrToStringUni(intPtr, (int)(dataSize / 2)).TrimEnd('\0');
                }
                finally
                {
                    // Frees the last buffer on every exit path. Buffers freed inside the loop
                    // reset intPtr to zero, so none is freed twice.
                    if (intPtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(intPtr);
                    }
                }
            }

            /// <summary>
            /// Writes the value as REG_SZ (type 1). Unlike the read path, a registry error is
            /// thrown as a Win32Exception carrying the native code. On non-Windows, or with a
            /// released handle, it silently does nothing.
            /// </summary>
            internal void WriteStringValue(string valueName, string value)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _BaseRole == UIntPtr.Zero)
                {
                    return;
                }
                IntPtr intPtr = Marshal.StringToHGlobalUni(value);
                try
                {
                    // The size counts the terminating null that StringToHGlobalUni appends: 'abc'
                    // gives (3+1)*2 = 8 bytes.
                    int result = RegSetValueEx(_BaseRole, valueName, 0u, 1u, intPtr, checked((uint)((value.Length + 1) * 2)));
                    if (result != 0)
                    {
                        throw new Win32Exception(result);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(intPtr);
                }
            }

            /// <summary>
            /// Can be called repeatedly, because the field is zeroed after the first call; this
            /// lets Dispose and the finalizer both call it. The native close happens only when
            /// m_CreatorRole is set and the platform is Windows; otherwise the handle is just
            /// dropped.
            /// </summary>
            public void ReleaseHandle()
            {
                if (_BaseRole != UIntPtr.Zero)
                {
                    if (m_CreatorRole && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        RegCloseKey(_BaseRole);
                    }
                    _BaseRole = UIntPtr.Zero;
                }
            }

            public void Dispose()
            {
                ReleaseHandle();
                // Once released, the finalizer has nothing left to do, so it is skipped.
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Backstop for handles that were never disposed; it runs on the finalizer thread.
            /// </summary>
            ~RegistryKeyHandle()
            {
                ReleaseHandle();
            }
        }

        /// <summary>
        /// Holds license values that round-trip through SerializeEncrypted and TryDeserialize.
        /// helperRole is the working text buffer that the Append methods share, so one instance
        /// must not serialize from two callers at once.
        /// </summary>
        internal class LicenseData2
        {
            internal DateTime _ReaderRole;

            internal DateTime m_AuthenticationRole;

            internal DateTime messageRole;

            internal int _AnnotationRole;

            internal int m_RepositoryRole;

            internal int printerRole;

            internal ulong _ParamsRole;

            internal int _IssuerRole;

            internal string m_DispatcherRole;

            internal bool _ObserverRole;

            internal string prototypeRole;

            internal string m_CallbackRole;

            internal int poolRole;

            private string helperRole;

            /// <summary>
            /// poolRole wins when it is nonzero, then _IssuerRole, else 0. With poolRole 0 and
            /// _IssuerRole 5 the result is 5; with poolRole 3 it is 3 whatever _IssuerRole holds.
            /// </summary>
            [SpecialName]
            public int GetLimit()
            {
                if (poolRole != 0)
                {
                    return poolRole;
                }
                if (_IssuerRole != 0)
                {
                    return _IssuerRole;
                }
                return 0;
            }

            /// <summary>
            /// These defaults remain for any field whose name is absent from the decrypted text,
            /// because TryDeserialize only overwrites fields it finds. messageRole starts in year
            /// 1700 and printerRole at 1.
            /// </summary>
            public LicenseData2()
            {
                _ReaderRole = DateTime.Now;
                m_AuthenticationRole = DateTime.Now;
                messageRole = new DateTime(1700, 1, 1);
                printerRole = 1;
                m_DispatcherRole = "";
                _ObserverRole = true;
                prototypeRole = "";
                m_CallbackRole = "";
                helperRole = "";
            }

            /// <summary>
            /// Decodes Base64, decrypts in CBC mode with the given key and IV, and reads the
            /// plaintext as UTF-16. Errors in decoding or decryption, such as bad Base64, a wrong
            /// key or bad padding, occur before the try block and reach the caller; only parsing
            /// errors return false.
            /// </summary>
            internal bool TryDeserialize(string data, byte[] key, byte[] iv)
            {
                byte[] encrypted = Convert.FromBase64String(data);
                SymmetricAlgorithm symmetricAlgorithm = ResourceLookup.AesFactory.CreateCipher();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(encrypted, 0, encrypted.Length);
                cryptoStream.FlushFinalBlock();
                byte[] array = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                data = Encoding.Unicode.GetString(array, 0, array.Length);
                try
                {
                    // The text alternates name and value: element 2i is a name and 2i+1 its value,
                    // so 'A|5|B|7' gives the pairs (A,5) and (B,7). A trailing unpaired element is
                    // ignored because the loop runs Length/2 times. Unknown names are skipped, and
                    // a repeated name keeps its last value.
                    string[] array2 = data.Split('|');
                    for (int index = 0; index < array2.Length / 2; index++)
                    {
                        if (array2[index * 2] == AdapterInfoProvider.LicenseFieldNames._ClientRole)
                        {
                            _AnnotationRole = ParseInt(array2[index * 2 + 1]);
                            continue;
                        }
                        if (array2[index * 2] == AdapterInfoProvider.LicenseFieldNames.m_IdentifierRole)
                        {
                            m_RepositoryRole = ParseInt(array2[index * 2 + 1]);
                            continue;
                        }
                        if (array2[index * 2] == AdapterInfoProvider.LicenseFieldNames._ContextRole)
                        {
                            printerRole = ParseInt(array2[index * 2 + 1]);
                            continue;
                        }
                        if (array2[index * 2] == AdapterInfoProvider.LicenseFieldNames.parameterRole)
                        {
                            _IssuerRole = ParseInt(array2[index * 2 + 1]);
                            continue;
                        }
                        if (array2[index * 2] == AdapterInfoProvider.LicenseFieldNames.m_RuleRole)
                        {
                            _ParamsRole = ParseULong(array2[index * 2 + 1]);
                            continue;
                        }
                        if (array2[index * 2] == AdapterInfoProvider.LicenseFieldNames.m_DefinitionRole)
                        {
                            _ReaderRole = ParseDate(array2[index * 2 + 1]);
                            continue;
                        }
                        if (array2[index * 2] == AdapterInfoProvider.LicenseFieldNames.modelRole)
                        {
                            m_AuthenticationRole = ParseDate(array2[index * 2 + 1]);
                            continue;
                        }
                        if (array2[index * 2] == AdapterInfoProvider.LicenseFieldNames.databaseRole)
                        {
                            messageRole = ParseDate(array2[index * 2 + 1]);
                            continue;
                        }
                        if (array2[index * 2] == AdapterInfoProvider.LicenseFieldNames.stubRole)
                        {
                            _ObserverRole = ParseBoolFlag(array2[index * 2 + 1]);
                            continue;
                        }
                        if (array2[index * 2] == AdapterInfoProvider.LicenseFieldNames.m_MapperRole)
                        {
                            m_DispatcherRole = array2[index * 2 + 1];
                            continue;
                        }
                        if (array2[index * 2] == AdapterInfoProvider.LicenseFieldNames.listenerRole)
                        {
                            prototypeRole = array2[index * 2 + 1];
                            continue;
                        }
                        if (array2[index * 2] == AdapterInfoProvider.LicenseFieldNames.m_FieldRole)
                        {
                            m_CallbackRole = array2[index * 2 + 1];
                            continue;
                        }
                    }
                }
                catch
                {
                    // A parse failure returns false, but fields assigned before the failing pair
                    // keep their new values, so the object can be left partly updated.
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Only an exact match with the lookup string that AppendValue writes for true counts
            /// as true. Any other text, including different casing, gives false.
            /// </summary>
            internal bool ParseBoolFlag(string value)
            {
                if (value == ResourceLookup.AesFactory.GetString2(2904))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Convert.ToInt32 throws on non-numeric or out-of-range text, and TryDeserialize turns
            /// that into a false result.
            /// </summary>
            internal int ParseInt(string value)
            {
                return Convert.ToInt32(value);
            }

            /// <summary>
            /// Same for unsigned 64-bit values; text with a minus sign fails.
            /// </summary>
            internal ulong ParseULong(string value)
            {
                return Convert.ToUInt64(value);
            }

            /// <summary>
            /// Reads fixed positions: chars 0-3 are the year, 4-5 the month and 6-7 the day. When
            /// the value is longer than 8, chars 8-9 are the hour and 10-11 the minute. An 8-char
            /// value takes hour and minute from lookup strings. Lengths under 8, or from 9 to 11,
            /// make Substring throw.
            /// </summary>
            internal DateTime ParseDate(string value)
            {
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                string hour = ResourceLookup.AesFactory.GetString2(7424);
                string minute = ResourceLookup.AesFactory.GetString2(2904);
                if (value.Length > 8)
                {
                    hour = value.Substring(8, 2);
                    minute = value.Substring(10, 2);
                }
                // A value ending in the lookup suffix is read as UTC and converted to local time.
                // Otherwise the parts build a DateTime of unspecified kind. Seconds are always 0.
                if (value.EndsWith(ResourceLookup.AesFactory.GetString2(7430)))
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
            }

            /// <summary>
            /// Rebuilds the text from scratch in a fixed field order. It then encrypts it with the
            /// same cipher setup TryDeserialize uses, Base64-encodes it, and also leaves the result
            /// in helperRole. Dates are written from their own components with no UTC suffix, so
            /// reading back treats them as local.
            /// </summary>
            internal string SerializeEncrypted(byte[] key, byte[] iv)
            {
                helperRole = "";
                AppendField(AdapterInfoProvider.LicenseFieldNames._ClientRole);
                AppendValue(_AnnotationRole);
                AppendField(AdapterInfoProvider.LicenseFieldNames.m_IdentifierRole);
                AppendValue(m_RepositoryRole);
                AppendField(AdapterInfoProvider.LicenseFieldNames._ContextRole);
                AppendValue(printerRole);
                AppendField(AdapterInfoProvider.LicenseFieldNames.parameterRole);
                AppendValue(_IssuerRole);
                AppendField(AdapterInfoProvider.LicenseFieldNames.m_RuleRole);
                AppendValue(_ParamsRole);
                AppendField(AdapterInfoProvider.LicenseFieldNames.m_DefinitionRole);
                AppendValue(_ReaderRole);
                AppendField(AdapterInfoProvider.LicenseFieldNames.modelRole);
                AppendValue(m_AuthenticationRole);
                AppendField(AdapterInfoProvider.LicenseFieldNames.databaseRole);
                AppendValue(messageRole);
                AppendField(AdapterInfoProvider.LicenseFieldNames.stubRole);
                AppendValue(_ObserverRole);
                AppendField(AdapterInfoProvider.LicenseFieldNames.m_MapperRole);
                AppendValue(m_DispatcherRole);
                AppendField(AdapterInfoProvider.LicenseFieldNames.listenerRole);
                AppendValue(prototypeRole);
                AppendField(AdapterInfoProvider.LicenseFieldNames.m_FieldRole);
                AppendValue(m_CallbackRole);
                // UTF-16 here matches the Encoding.Unicode decode in TryDeserialize; changing one
                // without the other breaks the round trip.
                byte[] bytes = Encoding.Unicode.GetBytes(helperRole);
                SymmetricAlgorithm symmetricAlgorithm = ResourceLookup.AesFactory.CreateCipher();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(bytes, 0, bytes.Length);
                cryptoStream.FlushFinalBlock();
                byte[] array = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                helperRole = Convert.ToBase64String(array);
                return helperRole;
            }

            /// <summary>
            /// The separator is added only when the buffer is nonempty, so the text begins with the
            /// first name and has no leading separator.
            /// </summary>
            internal void AppendField(string name)
            {
                if (helperRole.Length > 0)
                {
                    helperRole += ResourceLookup.AesFactory.GetString2(7440);
                }
                helperRole += name;
            }

            /// <summary>
            /// Always writes the separator first, so each field reads as name, separator, value.
            /// Handles int, DateTime, ulong, string and bool, and throws for any other type. A
            /// string value containing '|' is split there by TryDeserialize, which shifts every
            /// pair after it.
            /// </summary>
            internal void AppendValue(object value)
            {
                helperRole += ResourceLookup.AesFactory.GetString2(7440);
                if (value is int)
                {
                    helperRole += ((int)value).ToString();
                }
                else if (value is DateTime)
                {
                    // The DateTime parts are formatted with lookup format strings and joined with
                    // no separators and no seconds, so ParseDate must read the result by position.
                    helperRole = helperRole + ((DateTime)value).Year.ToString(ResourceLookup.AesFactory.GetString2(7446)) + ((DateTime)value).Month.ToString(ResourceLookup.AesFactory.GetString2(7454)) + ((DateTime)value).Day.ToString(ResourceLookup.AesFactory.GetString2(7454)) + ((DateTime)value).Hour.ToString(ResourceLookup.AesFactory.GetString2(7454)) + ((DateTime)value).Minute.ToString(ResourceLookup.AesFactory.GetString2(7454));
                }
                else if (value is ulong)
                {
                    helperRole += ((ulong)value).ToString();
                }
                else if (value is string)
                {
                    helperRole = helperRole + value;
                }
                else if (value is bool)
                {
                    // true and false map to two different lookup strings, and ParseBoolFlag
                    // recognizes only the one for true.
                    if ((bool)value)
                    {
                        helperRole += ResourceLookup.AesFactory.GetString2(2904);
                        return;
                    }
                    helperRole += ResourceLookup.AesFactory.GetString2(7424);
                }
                else
                {
                    throw new Exception(ResourceLookup.AesFactory.GetString2(7462));
                }
            }
        }

        internal partial class LicenseSettings
        {
            internal string specificationRole;

            internal ArrayList bridgeRole;

            internal bool configurationRole;

            internal bool proccesorRole;

            internal bool codeRole;

            internal bool _PropertyRole;

            internal bool facadeRole;

            internal bool strategyRole;

            internal string m_ConfigRole;

            internal string m_InvocationRole;

            internal bool m_PageRole;

            internal bool _ConnectionRole;

            internal bool _RulesRole;

            internal bool tagRole;

            internal bool m_AttrRole;

            internal bool listRole;

            internal bool advisorRole;

            internal bool _CollectionRole;

            internal bool m_ThreadRole;

            internal string testRole;

            internal bool m_RecordRole;

            internal bool watcherRole;

            internal bool templateRole;

            internal string m_InitializerRole;

            internal bool _ResolverRole;

            internal int m_ComposerRole;

            internal string m_GetterRole;

            internal int _RefRole;

            internal int dicRole;

            internal bool _ManagerRole;

            internal bool processRole;

            internal int adapterRole;

            internal bool m_IndexerRole;

            internal DateTime m_GlobalRole;

            internal bool regRole;

            internal int m_ServerRole;

            internal bool _ImporterRole;

            internal int _ConsumerRole;

            internal bool _MapRole;

            internal int m_ClassRole;

            internal bool _FilterRole;

            internal int _ProducerRole;

            internal bool _PredicateRole;

            internal bool tokenizerRole;

            internal bool m_ParamRole;

            internal bool _BroadcasterRole;

            internal bool statusRole;

            internal bool _ValRole;

            internal bool m_ItemRole;

            internal bool writerRole;

            internal bool reponseRole;

            internal bool tokenRole;

            internal bool serializerRole;

            internal bool algoRole;

            internal bool _ObjectRole;

            internal bool m_ParserRole;

            internal bool m_MerchantRole;

            internal bool _ValueRole;

            internal bool m_FactoryRole;

            internal string procRole;

            internal string m_MethodIterator;

            internal string m_UtilsIterator;

            internal string roleIterator;

            internal string iteratorIterator;

            internal string _ExceptionIterator;

            internal string _SchemaIterator;

            internal string taskIterator;

            internal string _InfoIterator;

            internal string workerIterator;

            internal string _InterpreterIterator;

            internal bool m_TestsIterator;

            internal int exporterIterator;

            internal string accountIterator;

            internal string m_InstanceIterator;

            internal Hashtable setterIterator;

            /// <summary>
            /// Static, so one LicenseData value is shared by every LicenseSettings instance.
            /// </summary>
            internal static LicenseData _PublisherIterator;

            /// <summary>
            /// Sets defaults; fields not assigned here keep the language defaults of false, 0 or
            /// null. Several strings are taken from the lookup table by index.
            /// </summary>
            public LicenseSettings()
            {
                specificationRole = "";
                bridgeRole = new ArrayList();
                configurationRole = true;
                proccesorRole = true;
                m_ConfigRole = "";
                m_InvocationRole = "";
                _RulesRole = true;
                listRole = true;
                testRole = "";
                m_RecordRole = true;
                m_InitializerRole = ResourceLookup.AesFactory.GetString2(7498);
                m_ComposerRole = 28;
                m_GetterRole = LicenseFieldNames.visitorRole;
                _RefRole = 5;
                adapterRole = 31;
                // Evaluated at construction, so the default falls one day after the moment each
                // instance is created.
                m_GlobalRole = DateTime.Now.AddDays(1.0);
                m_ServerRole = 20;
                _ConsumerRole = 10;
                m_ClassRole = 60;
                _ProducerRole = 1;
                tokenizerRole = true;
                m_ParamRole = true;
                _BroadcasterRole = true;
                statusRole = true;
                _ValRole = true;
                m_ItemRole = true;
                writerRole = true;
                reponseRole = true;
                tokenRole = true;
                serializerRole = true;
                algoRole = true;
                _ObjectRole = true;
                m_MerchantRole = true;
                _ValueRole = true;
                m_FactoryRole = true;
                procRole = ResourceLookup.AesFactory.GetString2(7516);
                m_MethodIterator = ResourceLookup.AesFactory.GetString2(7828);
                m_UtilsIterator = ResourceLookup.AesFactory.GetString2(8050);
                roleIterator = ResourceLookup.AesFactory.GetString2(8478);
                iteratorIterator = ResourceLookup.AesFactory.GetString2(8748);
                _ExceptionIterator = ResourceLookup.AesFactory.GetString2(8922);
                _SchemaIterator = ResourceLookup.AesFactory.GetString2(9256);
                taskIterator = ResourceLookup.AesFactory.GetString2(9310);
                _InfoIterator = ResourceLookup.AesFactory.GetString2(9472);
                workerIterator = ResourceLookup.AesFactory.GetString2(9664);
                _InterpreterIterator = ResourceLookup.AesFactory.GetString2(9850);
                m_TestsIterator = true;
                exporterIterator = 90;
                accountIterator = "";
                m_InstanceIterator = ResourceLookup.AesFactory.GetString2(9960);
                setterIterator = new Hashtable();
            }

            /// <summary>
            /// Expects a 4-byte length N, which BinaryReader reads little-endian, then N payload
            /// bytes, then the signature filling the rest. For a 300-byte buffer with N=40, the
            /// payload is 40 bytes and the signature 300-4-40 = 256 bytes.
            /// </summary>
            internal bool VerifySignature(byte[] data)
            {
                try
                {
                    MemoryStream memoryStream = new MemoryStream(data);
                    BinaryReader binaryReader = new BinaryReader(memoryStream);
                    memoryStream.Position = 0L;
                    byte[] rgb = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    byte[] sig1 = binaryReader.ReadBytes((int)(memoryStream.Length - 4 - rgb.Length));
                    binaryReader.Close();
                    // The key is rebuilt from a lookup string on every call and passed, with the
                    // signature and payload, to the outer static VerifySignature. Any exception,
                    // such as a negative or oversized length, ends as false.
                    if (AdapterInfoProvider.VerifySignature(AdapterInfoProvider.CreateRsaKey(ResourceLookup.AesFactory.GetString2(3012), 0x800), sig1, rgb))
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /// <summary>
            /// Reads a one-byte length at offset, copies that many following bytes, and moves
            /// offset past them. With buffer[offset]=3 at offset 0, bytes 1 to 3 are returned and
            /// offset becomes 4. Lengths range from 0 to 255, and running past the end of the
            /// buffer makes Array.Copy throw.
            /// </summary>
            private static byte[] ReadLengthPrefixed(ref int offset, byte[] buffer)
            {
                byte[] array = new byte[buffer[offset]];
                Array.Copy(buffer, offset + 1, array, 0, array.Length);
                offset = offset + 1 + array.Length;
                return array;
            }
        }
    }
}
