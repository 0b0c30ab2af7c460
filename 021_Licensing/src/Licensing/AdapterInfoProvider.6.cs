/*
 * Wraps native Windows registry key handles so they can be opened, created, read and written as
 * string values. It also defines a license record that turns its fields into a key/value string
 * and encrypts or decrypts that string with a symmetric cipher in CBC mode, plus an activation
 * request that holds default settings and checks an RSA-signed payload. LicenseChecker2 instances
 * start from a predefined root value and yield child instances through OpenSubKey or CreateSubKey;
 * each child owns its handle and must be disposed to close it. The open, create, read and write
 * methods return null or do nothing on non-Windows platforms or after the handle is released.
 * LicenseRecord builds its encoded text in a private field across several append calls, so those
 * helpers depend on EncryptLicense clearing that field first.
 */
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System;
using System.Text;
using System.Collections;
namespace Licensing
{
    internal partial class AdapterInfoProvider : LicenseProvider
    {


        internal sealed partial class LicenseChecker2 : IDisposable
        {
            /// <summary>
            /// Stores three things: the native handle, extra access bits that are OR'd into every
            /// later open or create request and passed on to child keys, and whether this instance
            /// must close the handle when released.
            /// </summary>
            private LicenseChecker2(UIntPtr handle, int accessMask, bool ownsHandle)
            {
                m_RegBase = handle;
                m_ReaderBase = accessMask;
                expressionBase = ownsHandle;
            }



            /// <summary>
            /// Builds a non-owning wrapper around a predefined root key value. On 64-bit processes
            /// the value is cast through int so it is sign-extended, e.g. 0x80000001 becomes
            /// 0xFFFFFFFF80000001, which is how Windows represents predefined roots in a 64-bit
            /// handle. On 32-bit it is used as is. ownsHandle is false, so ReleaseHandle never
            /// closes a root.
            /// </summary>
            internal static AdapterInfoProvider.LicenseChecker2 FromHandleValue(uint hive, int accessMask) =>
                new AdapterInfoProvider.LicenseChecker2(
                    UIntPtr.Size == 8 ? new UIntPtr((ulong)(int)hive) : new UIntPtr(hive), accessMask, false);




            /// <summary>
            /// The Win32 HKEY_CURRENT_USER value, with no extra access bits.
            /// </summary>
            internal static AdapterInfoProvider.LicenseChecker2 CurrentUser() =>
                FromHandleValue(0x80000001u, 0);




            /// <summary>
            /// Root value taken from m_ValInterceptor, wrapped the same way as the other roots.
            /// </summary>
            internal static AdapterInfoProvider.LicenseChecker2 ValueInterceptorRoot() =>
                FromHandleValue(m_ValInterceptor, 0);




            /// <summary>
            /// The Win32 HKEY_USERS value.
            /// </summary>
            internal static AdapterInfoProvider.LicenseChecker2 Users() =>
                FromHandleValue(0x80000003u, 0);




            /// <summary>
            /// The Win32 HKEY_LOCAL_MACHINE value.
            /// </summary>
            internal static AdapterInfoProvider.LicenseChecker2 LocalMachine() =>
                FromHandleValue(0x80000002u, 0);




            /// <summary>
            /// Opens a child key relative to this handle. Returns null on non-Windows, after
            /// release, or when RegOpenKeyEx fails (missing key, denied access), so callers must
            /// null-check the result and dispose it.
            /// </summary>
            internal AdapterInfoProvider.LicenseChecker2 OpenSubKey(string subKey, bool writable = false)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                    || m_RegBase == UIntPtr.Zero)
                {
                    return null;
                }
                // 0x20019 is KEY_READ; this instance's extra bits are merged in so the child is
                // opened with the same extra flags.
                int access = 0x20019 | m_ReaderBase;
                if (writable)
                {
                    // Adding KEY_WRITE (0x20006) makes the returned key usable with
                    // WriteStringValue.
                    access |= 0x20006;
                }
                if (RegOpenKeyEx(m_RegBase, subKey, 0u, access, out UIntPtr handle) == 0)
                {
                    // The child owns the new handle and carries the parent's extra access bits
                    // forward.
                    return new AdapterInfoProvider.LicenseChecker2(handle, m_ReaderBase, true);
                }
                return null;
            }




            /// <summary>
            /// Opens the key, creating it if absent, with read and write access (0x2001F is
            /// KEY_READ | KEY_WRITE). The disposition output is discarded, so callers cannot tell
            /// whether the key already existed. Returns null under the same conditions as
            /// OpenSubKey.
            /// </summary>
            internal AdapterInfoProvider.LicenseChecker2 CreateSubKey(string subKey)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                    || m_RegBase == UIntPtr.Zero)
                {
                    return null;
                }
                if (RegCreateKeyEx(m_RegBase,
                    subKey,
                    0u,
                    null,
                    0u,
                    0x2001F | m_ReaderBase,
                    IntPtr.Zero,
                    out UIntPtr handle,
                    out _) == 0)
                {
                    return new AdapterInfoProvider.LicenseChecker2(handle, m_ReaderBase, true);
                }
                return null;
            }




            /// <summary>
            /// Reads a REG_SZ value by name. Returns null when the value is missing, has another
            /// type (type code 1 is REG_SZ), or the query fails.
            /// </summary>
            internal string ReadStringValue(string name)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                    || m_RegBase == UIntPtr.Zero)
                {
                    return null;
                }
                IntPtr buffer = IntPtr.Zero;
                try
                {
                    uint size = 0u;
                    // The first call passes a null buffer and only asks for the required size in
                    // bytes.
                    if (RegQueryValueEx(m_RegBase, name, IntPtr.Zero, out uint valueType, IntPtr.Zero, ref size) != 0
                        || valueType != 1u)
                    {
                        return null;
                    }
                    while (true)
                    {
                        uint allocated = size;
                        // Allocates at least 2 bytes so a zero-length value still gets a valid
                        // buffer; checked throws OverflowException if the size does not fit in an
                        // int.
                        buffer = Marshal.AllocHGlobal(checked((int)Math.Max(allocated, 2u)));
                        int result = RegQueryValueEx(m_RegBase, name, IntPtr.Zero, out valueType, buffer, ref size);
                        // 234 is ERROR_MORE_DATA: the value grew between calls and size now holds
                        // the new requirement, so the buffer is freed and the loop retries with
                        // the larger size.
                        if (result == 234
                            && valueType == 1u)
                        {
                            Marshal.FreeHGlobal(buffer);
                            buffer = IntPtr.Zero;
                            continue;
                        }
                        // Rejecting size > allocated keeps the conversion from reading past the
                        // buffer.
                        if (result != 0
                            || valueType != 1u
                            || size > allocated)
                        {
                            return null;
                        }
                        else
                        {
                            // size is in bytes, so halving it gives UTF-16 chars. For example,
                            // "abcd" stored with its terminator is 10 bytes, which gives 5 chars,
                            // and TrimEnd then drops the trailing null characters.
                            return Marshal.PtrToStringUni(buffer, (int)(size / 2u)).TrimEnd('\0');
                        }
                    }
                }
                finally
                {
                    // Frees the buffer on every exit path. The retry path zeroes the pointer after
                    // freeing, so it is never freed twice.
                    if (buffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(buffer);
                    }
                }
            }




            /// <summary>
            /// Writes value as REG_SZ under name. value must be non-null because its Length is
            /// read, and a failed write throws Win32Exception carrying the Win32 error code. Does
            /// nothing on non-Windows or after release.
            /// </summary>
            internal void WriteStringValue(string name, string value)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                    || m_RegBase == UIntPtr.Zero)
                {
                    return;
                }
                IntPtr buffer = Marshal.StringToHGlobalUni(value);
                try
                {
                    // The byte count includes the null terminator: "abc" is (3 + 1) * 2 = 8 bytes.
                    int result = RegSetValueEx(
                        m_RegBase,
                        name,
                        0u,
                        1u,
                        buffer,
                        checked((uint)((value.Length + 1) * 2)));
                    if (result != 0)
                    {
                        throw new Win32Exception(result);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }



            /// <summary>
            /// Closes the handle only if this instance owns it, then zeroes it so repeated calls do
            /// nothing and later reads return null. Non-owned root values are simply forgotten.
            /// </summary>
            public void ReleaseHandle()
            {
                if (m_RegBase != UIntPtr.Zero)
                {
                    if (expressionBase
                        && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        _ = RegCloseKey(m_RegBase);
                    }
                    m_RegBase = UIntPtr.Zero;
                }
            }

            /// <summary>
            /// Releases the handle deterministically and suppresses the finalizer, since nothing is
            /// left to close.
            /// </summary>
            public void Dispose()
            {
                ReleaseHandle();
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Covers instances that were never disposed; runs on the finalizer thread.
            /// </summary>
            ~LicenseChecker2()
            {
                ReleaseHandle();
            }
        }

        /// <summary>
        /// Holds license fields that round-trip through EncryptLicense and DecryptLicense as
        /// alternating key and value pieces, keyed by ConfigStrings names.
        /// </summary>
        internal class LicenseRecord
        {
            internal DateTime _ObjectBase;

            internal DateTime strategyBase;

            internal DateTime m_PageBase;

            internal int m_PolicyBase;

            internal int m_SerializerBase;

            internal int valBase;

            internal ulong _TagBase;

            internal int _GetterBase;

            internal string m_ClassBase;

            internal bool m_ServiceBase;

            internal string m_TokenizerBase;

            internal string _ExporterBase;

            internal int m_SystemBase;

            /// <summary>
            /// Buffer that EncryptLicense builds the plaintext in; after it returns, the field
            /// holds the Base64 result.
            /// </summary>
            private string m_UtilsBase;


            /// <summary>
            /// Returns m_SystemBase when nonzero, otherwise _GetterBase when nonzero, otherwise 0.
            /// For example, m_SystemBase 0 and _GetterBase 3 gives 3.
            /// </summary>
            public int EffectiveLevel()
            {
                if (m_SystemBase != 0)
                {
                    return m_SystemBase;
                }
                else if (_GetterBase != 0)
                {
                    return _GetterBase;
                }
                return 0;
            }

            /// <summary>
            /// These defaults survive whenever a decrypted string omits a key. Both timestamps take
            /// the construction time, m_PageBase is 1 January 1700, valBase is 1, m_ServiceBase is
            /// true, and the strings start empty rather than null.
            /// </summary>
            public LicenseRecord()
            {
                _ObjectBase = DateTime.Now;
                strategyBase = DateTime.Now;
                m_PageBase = new(1700, 1, 1);
                valBase = 1;
                m_ClassBase = "";
                m_ServiceBase = true;
                m_TokenizerBase = "";
                _ExporterBase = "";
                m_UtilsBase = "";
            }

            /// <summary>
            /// Decodes the Base64 text, decrypts it with the cipher from CreateCipher in CBC mode
            /// using key and iv, and reads the plaintext as UTF-16. Errors in decoding or
            /// decryption, such as bad Base64 or a wrong key or padding, are thrown out of this
            /// method; only parsing errors inside the try return false.
            /// </summary>
            internal bool DecryptLicense(string value, byte[] key, byte[] iv)
            {
                byte[] cipherBytes = Convert.FromBase64String(value);
                SymmetricAlgorithm algorithm = StringResources.StringLookup.CreateCipher();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                MemoryStream output = new();
                CryptoStream cryptoStream = new(output, decryptor, CryptoStreamMode.Write);
                cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
                // FlushFinalBlock processes the last block and strips padding; output must be read
                // only after it.
                cryptoStream.FlushFinalBlock();
                byte[] plainBytes = output.ToArray();
                output.Close();
                cryptoStream.Close();

                value = Encoding.Unicode.GetString(plainBytes, 0, plainBytes.Length);
                try
                {
                    // The plaintext is split on '|' into key, value, key, value pieces. An odd
                    // trailing piece is ignored because of Length / 2, and unrecognised keys are
                    // skipped.
                    String[] parts = value.Split('|');
                    for (int i = 0; i < parts.Length / 2; i++)
                    {
                        if (parts[i * 2] == ConfigStrings.m_BroadcasterBase)
                        {
                            // Fields are assigned as pairs are read, so a later bad number returns
                            // false but leaves the earlier fields already updated.
                            m_PolicyBase = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigStrings.writerBase)
                        {
                            m_SerializerBase = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigStrings.m_IdentifierBase)
                        {
                            valBase = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigStrings.m_AccountBase)
                        {
                            _GetterBase = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigStrings.m_ListBase)
                        {
                            _TagBase = ParseULong(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigStrings.m_MockBase)
                        {
                            _ObjectBase = ParseDate(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigStrings._PrototypeBase)
                        {
                            strategyBase = ParseDate(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigStrings._RuleBase)
                        {
                            m_PageBase = ParseDate(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigStrings._InitializerBase)
                        {
                            m_ServiceBase = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigStrings._SingletonBase)
                        {
                            // String fields take the raw text; a value that itself contained '|'
                            // would be split and shift every pair after it.
                            m_ClassBase = parts[i * 2 + 1];
                        }
                        else if (parts[i * 2] == ConfigStrings._PredicateBase)
                        {
                            m_TokenizerBase = parts[i * 2 + 1];
                        }
                        else if (parts[i * 2] == ConfigStrings.tokenBase)
                        {
                            _ExporterBase = parts[i * 2 + 1];
                        }
                    }
                }
                catch
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Returns true only for an exact match with lookup 1082, which is the same string
            /// AppendValue writes for true; anything else, including null, is false.
            /// </summary>
            internal bool ParseBool(string value)
            {
                if (value == StringResources.StringLookup.GetString(1082))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Convert.ToInt32 throws FormatException or OverflowException on bad text, which
            /// DecryptLicense catches; null text yields 0.
            /// </summary>
            internal int ParseInt(string value)
            {
                return Convert.ToInt32(value);
            }

            /// <summary>
            /// Text with a minus sign or a value too large for ulong throws OverflowException.
            /// </summary>
            internal ulong ParseULong(string value)
            {
                return Convert.ToUInt64(value);
            }

            /// <summary>
            /// Reads fixed positions: characters 0–3 are the year, 4–5 the month, 6–7 the day, and,
            /// when the text is longer than 8, 8–9 the hour and 10–11 the minute. Seconds are
            /// always 0, and text of 9 to 11 characters makes Substring throw.
            /// </summary>
            internal DateTime ParseDate(string value)
            {
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                // Hour and minute come from the lookup when only the date part is present.
                string hour = StringResources.StringLookup.GetString(5602);
                string minute = StringResources.StringLookup.GetString(1082);
                if (value.Length > 8)
                {
                    hour = value.Substring(8, 2);
                    minute = value.Substring(10, 2);
                }
                // A trailing suffix from lookup 5608 marks the time as UTC and converts it to
                // local time; otherwise the result has DateTimeKind.Unspecified.
                if (value.EndsWith(StringResources.StringLookup.GetString(5608)))
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
            }

            /// <summary>
            /// Rebuilds the buffer in a fixed key order, encrypts its UTF-16 bytes with the same
            /// cipher setup that DecryptLicense uses, and returns the Base64 text. Reading it back
            /// needs the same key and iv.
            /// </summary>
            internal string EncryptLicense(byte[] key, byte[] iv)
            {
                // The buffer must be cleared first, because AppendSeparated adds a separator only
                // when the buffer is non-empty.
                m_UtilsBase = "";
                AppendSeparated(ConfigStrings.m_BroadcasterBase);
                AppendValue(m_PolicyBase);
                AppendSeparated(ConfigStrings.writerBase);
                AppendValue(m_SerializerBase);
                AppendSeparated(ConfigStrings.m_IdentifierBase);
                AppendValue(valBase);
                AppendSeparated(ConfigStrings.m_AccountBase);
                AppendValue(_GetterBase);
                AppendSeparated(ConfigStrings.m_ListBase);
                AppendValue(_TagBase);
                AppendSeparated(ConfigStrings.m_MockBase);
                AppendValue(_ObjectBase);
                AppendSeparated(ConfigStrings._PrototypeBase);
                AppendValue(strategyBase);
                AppendSeparated(ConfigStrings._RuleBase);
                AppendValue(m_PageBase);
                AppendSeparated(ConfigStrings._InitializerBase);
                AppendValue(m_ServiceBase);
                AppendSeparated(ConfigStrings._SingletonBase);
                AppendValue(m_ClassBase);
                AppendSeparated(ConfigStrings._PredicateBase);
                AppendValue(m_TokenizerBase);
                AppendSeparated(ConfigStrings.tokenBase);
                AppendValue(_ExporterBase);

                byte[] plainBytes = Encoding.Unicode.GetBytes(m_UtilsBase);
                SymmetricAlgorithm algorithm = StringResources.StringLookup.CreateCipher();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);
                MemoryStream output = new();
                CryptoStream cryptoStream = new(output, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                cryptoStream.FlushFinalBlock();
                byte[] cipherBytes = output.ToArray();
                output.Close();
                cryptoStream.Close();

                // The Base64 result replaces the plaintext in the buffer and is also returned.
                m_UtilsBase = Convert.ToBase64String(cipherBytes);
                return m_UtilsBase;
            }



            /// <summary>
            /// Adds a separator before every key except the first, so the output starts directly
            /// with a key.
            /// </summary>
            internal void AppendSeparated(string value)
            {
                if (m_UtilsBase.Length > 0)
                {
                    m_UtilsBase += StringResources.StringLookup.GetString(5618);
                }
                m_UtilsBase += value;
            }

            /// <summary>
            /// Always adds a separator first, so output alternates key, separator, value,
            /// separator, key. DecryptLicense splits on '|', so a round trip relies on lookup 5618
            /// producing that character.
            /// </summary>
            internal void AppendValue(object value)
            {
                m_UtilsBase += StringResources.StringLookup.GetString(5618);
                if (value is int)
                {
                    m_UtilsBase += ((int)value).ToString();
                }
                else if (value is DateTime)
                {
                    // Writes year, month, day, hour and minute using lookup formats, and ParseDate
                    // reads them back at fixed widths of 4, 2, 2, 2 and 2, so the formats must
                    // produce those widths. Seconds are dropped and no UTC suffix is written, so
                    // the value comes back as unspecified-kind time.
                    m_UtilsBase += ((DateTime)value).Year.ToString(StringResources.StringLookup.GetString(5624)) + ((DateTime)value).Month.ToString(StringResources.StringLookup.GetString(5632)) + ((DateTime)value).Day.ToString(StringResources.StringLookup.GetString(5632)) + ((DateTime)value).Hour.ToString(StringResources.StringLookup.GetString(5632)) + ((DateTime)value).Minute.ToString(StringResources.StringLookup.GetString(5632));
                }
                else if (value is ulong)
                {
                    m_UtilsBase += ((ulong)value).ToString();
                }
                else if (value is string)
                {
                    m_UtilsBase += value.ToString();
                }
                else if (value is bool)
                {
                    // The strings written here match ParseBool (1082 for true) and are the same
                    // lookups ParseDate uses as its default hour and minute.
                    if ((bool)value)
                    {
                        m_UtilsBase += StringResources.StringLookup.GetString(1082);
                    }
                    else
                    {
                        m_UtilsBase += StringResources.StringLookup.GetString(5602);
                    }
                }
                else throw new Exception(StringResources.StringLookup.GetString(5640));
            }
        }

        internal partial class ActivationRequest
        {

            internal string _AuthenticationBase;

            internal ArrayList m_SetterBase;

            internal bool m_RecordBase;

            internal bool dicBase;

            internal bool merchantBase;

            internal bool _CodeBase;

            internal bool m_RefBase;

            internal bool annotationBase;

            internal string threadBase;

            internal string m_CustomerBase;

            internal bool globalBase;

            internal bool decoratorBase;

            internal bool _ParamBase;

            internal bool proxyBase;

            internal bool repositoryBase;

            internal bool _ModelBase;

            internal bool _FilterBase;

            internal bool m_StubBase;

            internal bool testBase;

            internal string _ListenerBase;

            internal bool processBase;

            internal bool _WatcherBase;

            internal bool m_IndexerBase;

            internal string _TestsBase;

            internal bool _RoleBase;

            internal int _FacadeBase;

            internal string definitionBase;

            internal int m_StatusBase;

            internal int _ExceptionBase;

            internal bool collectionBase;

            internal bool m_InterpreterBase;

            internal int m_CandidateBase;

            internal bool _DispatcherBase;

            internal DateTime _ProducerBase;

            internal bool m_VisitorBase;

            internal int _MapperBase;

            internal bool _FieldBase;

            internal int mapBase;

            internal bool _WorkerBase;

            internal int _CallbackBase;

            internal bool queueBase;

            internal int _EventBase;

            internal bool _MessageBase;

            internal bool _MethodBase;

            internal bool m_ParserBase;

            internal bool _ParamsBase;

            internal bool m_TaskBase;

            internal bool _SchemaBase;

            internal bool m_AttributeBase;

            internal bool productBase;

            internal bool _ResolverBase;

            internal bool _InfoBase;

            internal bool factoryBase;

            internal bool _TemplateBase;

            internal bool m_ObserverBase;

            internal bool _PublisherBase;

            internal bool _ConsumerBase;

            internal bool m_RegistryBase;

            internal bool procBase;

            internal static ImporterSet _AdvisorContainer;

            internal string creatorContainer;

            internal string wrapperContainer;

            internal string m_InterceptorContainer;

            internal string m_DatabaseContainer;

            internal string m_BaseContainer;

            internal string m_StructContainer;

            internal string helperContainer;

            internal string _AttrContainer;

            internal string containerContainer;

            internal string m_PropertyContainer;

            internal string importerContainer;

            internal bool _ServerContainer;

            internal int valueContainer;

            internal string stateContainer;

            internal string connectionContainer;

            internal Hashtable _ClientContainer;

            /// <summary>
            /// Sets defaults; any field not assigned here stays false, 0 or null. String defaults
            /// are fetched from the lookup table by index, and _ProducerBase is one day after
            /// construction.
            /// </summary>
            public ActivationRequest()
            {
                _AuthenticationBase = "";
                m_SetterBase = new ArrayList();
                m_RecordBase = true;
                dicBase = true;

                threadBase = "";
                m_CustomerBase = "";
                _ParamBase = true;
                _ModelBase = true;

                _ListenerBase = "";
                processBase = true;
                _TestsBase = StringResources.StringLookup.GetString(5676);
                _FacadeBase = 28;
                definitionBase = ConfigStrings._PoolBase;
                m_StatusBase = 5;
                m_CandidateBase = 31;
                _ProducerBase = DateTime.Now.AddDays(1);
                _MapperBase = 20;
                mapBase = 10;
                _CallbackBase = 60;
                _EventBase = 1;
                _MethodBase = true;
                m_ParserBase = true;
                _ParamsBase = true;
                m_TaskBase = true;
                _SchemaBase = true;
                m_AttributeBase = true;
                productBase = true;
                _ResolverBase = true;
                _InfoBase = true;
                factoryBase = true;
                _TemplateBase = true;
                m_ObserverBase = true;
                _ConsumerBase = true;
                m_RegistryBase = true;
                procBase = true;
                creatorContainer = StringResources.StringLookup.GetString(5694);
                wrapperContainer = StringResources.StringLookup.GetString(6006);
                m_InterceptorContainer = StringResources.StringLookup.GetString(6228);
                m_DatabaseContainer = StringResources.StringLookup.GetString(6656);
                m_BaseContainer = StringResources.StringLookup.GetString(6926);
                m_StructContainer = StringResources.StringLookup.GetString(7100);
                helperContainer = StringResources.StringLookup.GetString(7434);
                _AttrContainer = StringResources.StringLookup.GetString(7488);
                containerContainer = StringResources.StringLookup.GetString(7650);
                m_PropertyContainer = StringResources.StringLookup.GetString(7842);
                importerContainer = StringResources.StringLookup.GetString(8028);
                _ServerContainer = true;
                valueContainer = 90;
                stateContainer = "";
                connectionContainer = StringResources.StringLookup.GetString(8138);
                _ClientContainer = new Hashtable();
            }

            /// <summary>
            /// Expects the payload laid out as an Int32 signature length, then the signature bytes,
            /// then the signed data filling the rest. Verifies the data with the key from
            /// LoadKeyImporter given lookup 1544 and size 2048. Any exception, such as a negative
            /// or oversized length, returns false instead of propagating.
            /// </summary>
            internal bool VerifySignature(byte[] payload)
            {
                try
                {
                    MemoryStream stream = new(payload);
                    BinaryReader reader = new(stream);
                    stream.Position = 0;
                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                    // The data length is the total minus the 4 length bytes minus the signature.
                    // For example, a 300-byte payload with a 256-byte signature leaves 40 bytes of
                    // data.
                    byte[] data = reader.ReadBytes((int)stream.Length - 4 - signature.Length);
                    reader.Close();
                    if (VerifyRsaSignature(LoadKeyImporter(StringResources.StringLookup.GetString(1544), 2048), data, signature))
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// Reads a chunk whose length is the single byte at offset (0 to 255), copies the bytes
            /// that follow it, and advances offset past them. For example, offset 0 with data[0] =
            /// 3 copies data[1..3] and sets offset to 4. Throws if the chunk runs past the end of
            /// data.
            /// </summary>
            private static byte[] ReadChunk(ref int offset, byte[] data)
            {
                byte[] chunk = new byte[data[offset]];
                Array.Copy(data, offset + 1, chunk, 0, chunk.Length);
                offset = offset + 1 + chunk.Length;
                return chunk;
            }
        }
    }
}
