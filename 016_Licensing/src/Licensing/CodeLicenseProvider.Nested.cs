/*
 * Provides nested helpers for Windows registry access, license field serialisation and signature
 * checking. RegistryKeyHandle wraps a raw Win32 registry handle: root accessors build handles,
 * OpenSubKey and CreateSubKey derive owned child handles from them, GetValue and SetValue move
 * string values, and Close, Dispose or the finalizer release the handle. LicenseData holds license
 * fields. Its Encrypt writes them as alternating name and value text, encrypts that in CBC mode
 * and base64-encodes it, and Load reverses those steps with the same key and IV before parsing the
 * pairs back into fields. Broadcaster holds defaults set in its constructor and checks
 * length-prefixed signed byte blocks with an RSA key.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
    /// <summary>
    /// Summary description for License.
    /// </summary>
    internal partial class CodeLicenseProvider : System.ComponentModel.LicenseProvider
    {
        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            /// <summary>
            /// Returns a root handle built by FromHandle from _ConsumerCode with 0 as its second
            /// argument; OpenSubKey and CreateSubKey are then called on such root handles to reach
            /// child keys.
            /// </summary>
            internal static CodeLicenseProvider.RegistryKeyHandle CurrentUser()
            {
                return FromHandle(_ConsumerCode, 0);
            }

            internal static CodeLicenseProvider.RegistryKeyHandle Users()
            {
                // 2147483651 is 0x80000003, the Win32 predefined HKEY_USERS value.
                return FromHandle(2147483651u, 0);
            }

            internal static CodeLicenseProvider.RegistryKeyHandle LocalMachine2()
            {
                // 2147483650 is 0x80000002, the Win32 predefined HKEY_LOCAL_MACHINE value.
                return FromHandle(2147483650u, 0);
            }

            internal CodeLicenseProvider.RegistryKeyHandle OpenSubKey(string subKeyName, bool writable = false)
            {
                // Each registry member starts with this guard: off Windows, or once Close has
                // zeroed the handle, it returns null instead of calling into the Win32 API.
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || this._StateProducer == UIntPtr.Zero)
                {
                    return null;
                }
                UIntPtr handle;
                // 131097 is 0x20019, the Win32 KEY_READ mask; the _VisitorProducer bits are OR'd
                // into every access request and handed on to the child, so its own children
                // request the same bits.
                int access = 131097 | this._VisitorProducer;
                if (writable)
                {
                    // 131078 is 0x20006, KEY_WRITE, so a writable open asks for read and write
                    // rights together (0x2001F).
                    access |= 131078;
                }
                // RegOpenKeyEx returns 0 on success; any other status, including a missing key,
                // yields null rather than an exception.
                if (RegOpenKeyEx(this._StateProducer, subKeyName, 0u, access, out handle) == 0u)
                {
                    // The third constructor argument marks the child as a handle that Close must
                    // release with RegCloseKey.
                    return new CodeLicenseProvider.RegistryKeyHandle(handle, this._VisitorProducer, true);
                }
                return null;
            }

            internal CodeLicenseProvider.RegistryKeyHandle CreateSubKey(string subKeyName)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || this._StateProducer == UIntPtr.Zero)
                {
                    return null;
                }
                UIntPtr handle;
                uint disposition;
                // 131103 is 0x2001F, KEY_READ combined with KEY_WRITE. RegCreateKeyEx opens the
                // key if it exists and creates it otherwise; the disposition reporting which
                // happened is not used.
                if (RegCreateKeyEx(this._StateProducer, subKeyName, 0u, null, 0u, 131103 | this._VisitorProducer, IntPtr.Zero, out handle, out disposition) == 0)
                {
                    return new CodeLicenseProvider.RegistryKeyHandle(handle, this._VisitorProducer, true);
                }
                return null;
            }

            internal string GetValue(string valueName)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || this._StateProducer == UIntPtr.Zero)
                {
                    return null;
                }
                IntPtr buffer = IntPtr.Zero;
                string result;
                try
                {
                    uint size = 0u;
                    uint valueType;
                    // The first query passes no buffer, so the API only reports the byte size
                    // needed; type 1 is REG_SZ, so a missing value or any non-string value returns
                    // null here.
                    if (RegQueryValueEx(this._StateProducer, valueName, IntPtr.Zero, out valueType, IntPtr.Zero, ref size) != 0 || valueType != 1u)
                    {
                        return null;
                    }
                    uint bufferSize;
                    int status;
                    while (true)
                    {
                        bufferSize = size;
                        // Math.Max keeps the allocation at least 2 bytes so an empty value still
                        // gets a valid buffer; checked makes a size beyond int range throw
                        // OverflowException instead of wrapping negative.
                        buffer = Marshal.AllocHGlobal(checked((int)Math.Max(bufferSize, 2u)));
                        status = RegQueryValueEx(this._StateProducer, valueName, IntPtr.Zero, out valueType, buffer, ref size);
                        // Status 234 is ERROR_MORE_DATA: the value grew between calls and size now
                        // holds the new length, so the buffer is freed and the loop retries. Any
                        // other status leaves the loop with the buffer still allocated for the
                        // finally block.
                        if (status != 234 || valueType != 1u)
                        {
                            break;
                        }
                        Marshal.FreeHGlobal(buffer);
                        buffer = IntPtr.Zero;
                    }
                    // Checking size against bufferSize keeps the string read below within the
                    // allocated bytes.
                    if (status != 0 || valueType != 1u || size > bufferSize)
                    {
                        result = null;
                    }
                    else
                    {
                        // Size counts bytes and each UTF-16 character takes two; a stored
                        // terminator is read and then trimmed. Example: "ab" stored as 6 bytes
                        // gives 3 characters "ab\0", trimmed to "ab".
                        result = Marshal.PtrToStringUni(buffer, (int)(size / 2u)).TrimEnd('\0');
                    }
                }
                finally
                {
                    // The finally block frees the buffer on every path; on the early return the
                    // buffer is still zero, so nothing is freed.
                    if (buffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(buffer);
                    }
                }
                return result;
            }

            internal void SetValue(string valueName, string value)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || this._StateProducer == UIntPtr.Zero)
                {
                    return;
                }
                // StringToHGlobalUni copies the value plus a terminating null character into
                // unmanaged memory, which the finally block frees.
                IntPtr intPtr = Marshal.StringToHGlobalUni(value);
                try
                {
                    // The byte count includes that terminator: "abc" gives (3 + 1) * 2 = 8 bytes.
                    // Type 1 writes REG_SZ, the only type GetValue accepts.
                    int status = RegSetValueEx(this._StateProducer, valueName, 0u, 1u, intPtr, checked((uint)((value.Length + 1) * 2)));
                    if (status != 0)
                    {
                        // Unlike the read members, a failed write throws with the Win32 status
                        // code instead of returning quietly.
                        throw new Win32Exception(status);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(intPtr);
                }
            }

            public void Close()
            {
                // Zeroing the handle makes a second Close do nothing and makes every other member
                // return early afterwards.
                if (this._StateProducer != UIntPtr.Zero)
                {
                    // Only handles flagged as owned, such as those OpenSubKey and CreateSubKey
                    // create, go to RegCloseKey; any other handle value is just forgotten.
                    if (this.taskProducer && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        RegCloseKey(this._StateProducer);
                    }
                    this._StateProducer = UIntPtr.Zero;
                }
            }

            public void Dispose()
            {
                this.Close();
                // After an explicit close the finalizer has nothing left to do; if Dispose never
                // runs, the finalizer still calls Close.
                GC.SuppressFinalize(this);
            }

            ~RegistryKeyHandle()
            {
                this.Close();
            }
        }

        /// <summary>
        /// Holds license fields that Encrypt and Load convert to and from an encrypted base64
        /// string; fields absent from the loaded text keep their constructor defaults.
        /// </summary>
        internal class LicenseData
        {
            internal DateTime _BroadcasterProducer;
            internal DateTime merchantProducer;
            internal DateTime _IssuerProducer;
            internal int _GetterProducer;
            internal int m_SingletonProducer;
            internal int consumerProducer;
            internal ulong refProducer;
            internal int objectProducer;
            internal string m_RegistryProducer;
            internal bool _TestProducer;
            internal string advisorProducer;
            internal string m_WriterProducer;
            internal int m_HelperProducer;
            /// <summary>
            /// Working text buffer that AppendField and AppendValue grow during Encrypt, and which
            /// then holds the last base64 result.
            /// </summary>
            private string attributeProducer;

            public int SeatLimit()
            {
                // A nonzero m_HelperProducer wins, then a nonzero objectProducer, otherwise 0.
                // Example: 0 and 5 give 5; 3 and 5 give 3.
                if (this.m_HelperProducer != 0)
                {
                    return this.m_HelperProducer;
                }
                if (this.objectProducer != 0)
                {
                    return this.objectProducer;
                }
                return 0;
            }

            public LicenseData()
            {
                // Both timestamps default to the current local time and _IssuerProducer to a fixed
                // early date, so a Load that lacks those names still leaves usable dates.
                _BroadcasterProducer = DateTime.Now;
                this.merchantProducer = DateTime.Now;
                _IssuerProducer = new DateTime(1700, 1, 1);
                consumerProducer = 1;
                m_RegistryProducer = "";
                _TestProducer = true;
                this.advisorProducer = "";
                this.m_WriterProducer = "";
                this.attributeProducer = "";
            }

            internal bool Load(string licenseText, byte[] key, byte[] iv)
            {
                // Base64 decoding and decryption run outside the try, so malformed text, a wrong
                // key or IV, or bad padding throws to the caller rather than returning false.
                byte[] encrypted = Convert.FromBase64String(licenseText);
                // The cipher comes from StringLookup and is forced to CBC; key and IV must suit
                // its sizes and match those given to Encrypt.
                SymmetricAlgorithm symmetricAlgorithm = StringTable.StringLookup.CreateSymmetricAlgorithm();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(encrypted, 0, encrypted.Length);
                // FlushFinalBlock processes the last block and strips padding before ToArray reads
                // the output.
                cryptoStream.FlushFinalBlock();
                byte[] decrypted = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The plaintext is read as UTF-16, matching the Encoding.Unicode bytes Encrypt
                // produces.
                licenseText = Encoding.Unicode.GetString(decrypted, 0, decrypted.Length);
                try
                {
                    // Pieces alternate name and value, so pair j is parts[2j] and parts[2j+1];
                    // integer division drops a trailing odd piece. Example: "N|5|M" yields one
                    // pair. Unknown names are skipped, and for a repeated name the last value
                    // wins.
                    string[] parts = licenseText.Split('|');
                    for (int j = 0; j < parts.Length / 2; j++)
                    {
                        if (parts[j * 2] == LicenseMessages.clientProducer)
                        {
                            // ParseInt throws on non-numeric text, which the catch below turns
                            // into false.
                            this._GetterProducer = this.ParseInt(parts[j * 2 + 1]);
                        }
                        else if (parts[j * 2] == LicenseMessages._ExpressionProducer)
                        {
                            this.m_SingletonProducer = this.ParseInt(parts[j * 2 + 1]);
                        }
                        else if (parts[j * 2] == LicenseMessages.orderProducer)
                        {
                            this.consumerProducer = this.ParseInt(parts[j * 2 + 1]);
                        }
                        else if (parts[j * 2] == LicenseMessages.prototypeProducer)
                        {
                            this.objectProducer = this.ParseInt(parts[j * 2 + 1]);
                        }
                        else if (parts[j * 2] == LicenseMessages.m_IteratorProducer)
                        {
                            this.refProducer = this.ParseULong(parts[j * 2 + 1]);
                        }
                        else if (parts[j * 2] == LicenseMessages.m_InfoProducer)
                        {
                            this._BroadcasterProducer = this.ParseDate(parts[j * 2 + 1]);
                        }
                        else if (parts[j * 2] == LicenseMessages._ComparatorProducer)
                        {
                            this.merchantProducer = this.ParseDate(parts[j * 2 + 1]);
                        }
                        else if (parts[j * 2] == LicenseMessages._ImporterProducer)
                        {
                            this._IssuerProducer = this.ParseDate(parts[j * 2 + 1]);
                        }
                        else if (parts[j * 2] == LicenseMessages._DicProducer)
                        {
                            this._TestProducer = this.ParseBool(parts[j * 2 + 1]);
                        }
                        else if (parts[j * 2] == LicenseMessages._MapProducer)
                        {
                            this.m_RegistryProducer = parts[j * 2 + 1];
                        }
                        else if (parts[j * 2] == LicenseMessages.m_ConfigurationProducer)
                        {
                            this.advisorProducer = parts[j * 2 + 1];
                        }
                        else if (parts[j * 2] == LicenseMessages.m_QueueProducer)
                        {
                            this.m_WriterProducer = parts[j * 2 + 1];
                        }
                    }
                }
                catch
                {
                    // Any parse failure returns false, but fields assigned from earlier pairs keep
                    // their new values.
                    return false;
                }
                return true;
            }

            internal bool ParseBool(string value)
            {
                // Only an exact match of this lookup string counts as true; AppendValue writes the
                // same string for true, so a Load after Encrypt gets the flag back, and anything
                // else, including an empty value, is false.
                if (value == StringTable.StringLookup.Get(1300))
                {
                    return true;
                }
                return false;
            }

            internal int ParseInt(string value)
            {
                // Convert.ToInt32 returns 0 for null, throws FormatException on non-numeric text
                // and OverflowException outside int range.
                return Convert.ToInt32(value);
            }

            internal ulong ParseULong(string value)
            {
                return Convert.ToUInt64(value);
            }

            internal DateTime ParseDate(string value)
            {
                // Digits 0–3 are the year, 4–5 the month, 6–7 the day, and optionally 8–9 the hour
                // and 10–11 the minute, the layout AppendValue writes. Text shorter than 8
                // characters, or between 9 and 11, makes Substring throw.
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                // With only the date part present, hour and minute come from these lookup strings.
                string hour = StringTable.StringLookup.Get(5820);
                string minute = StringTable.StringLookup.Get(1300);
                if (value.Length > 8)
                {
                    hour = value.Substring(8, 2);
                    minute = value.Substring(10, 2);
                }
                // A value ending with this lookup suffix is taken as UTC and converted to local
                // time; otherwise the DateTime has Unspecified kind. Seconds are always 0, so a
                // round trip drops them.
                if (value.EndsWith(StringTable.StringLookup.Get(5826)))
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
            }

            internal string Encrypt(byte[] key, byte[] iv)
            {
                // Clearing the buffer makes each call serialise from scratch rather than appending
                // to the previous output.
                this.attributeProducer = "";
                // Load matches by name, so this order only has to keep names and values
                // alternating; Load can read the result only if the separator written by
                // AppendField and AppendValue is the '|' it splits on.
                this.AppendField(LicenseMessages.clientProducer);
                this.AppendValue(this._GetterProducer);
                this.AppendField(LicenseMessages._ExpressionProducer);
                this.AppendValue(this.m_SingletonProducer);
                this.AppendField(LicenseMessages.orderProducer);
                this.AppendValue(this.consumerProducer);
                this.AppendField(LicenseMessages.prototypeProducer);
                this.AppendValue(this.objectProducer);
                this.AppendField(LicenseMessages.m_IteratorProducer);
                this.AppendValue(this.refProducer);
                this.AppendField(LicenseMessages.m_InfoProducer);
                this.AppendValue(this._BroadcasterProducer);
                this.AppendField(LicenseMessages._ComparatorProducer);
                this.AppendValue(this.merchantProducer);
                this.AppendField(LicenseMessages._ImporterProducer);
                this.AppendValue(this._IssuerProducer);
                this.AppendField(LicenseMessages._DicProducer);
                this.AppendValue(this._TestProducer);
                this.AppendField(LicenseMessages._MapProducer);
                this.AppendValue(this.m_RegistryProducer);
                this.AppendField(LicenseMessages.m_ConfigurationProducer);
                this.AppendValue(this.advisorProducer);
                this.AppendField(LicenseMessages.m_QueueProducer);
                this.AppendValue(this.m_WriterProducer);
                // The text becomes UTF-16 bytes, is encrypted in CBC mode with the same
                // lookup-created algorithm, then base64-encoded; Load undoes exactly these steps.
                byte[] bytes = Encoding.Unicode.GetBytes(this.attributeProducer);
                SymmetricAlgorithm symmetricAlgorithm = StringTable.StringLookup.CreateSymmetricAlgorithm();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(bytes, 0, bytes.Length);
                cryptoStream.FlushFinalBlock();
                byte[] encrypted = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                this.attributeProducer = Convert.ToBase64String(encrypted);
                return this.attributeProducer;
            }

            internal void AppendField(string name)
            {
                // A separator goes only before a name that is not first, so the text never starts
                // with one; AppendValue always adds one because a value always follows its name.
                if (this.attributeProducer.Length > 0)
                {
                    this.attributeProducer += StringTable.StringLookup.Get(5836);
                }
                this.attributeProducer += name;
            }

            internal void AppendValue(object value)
            {
                this.attributeProducer += StringTable.StringLookup.Get(5836);
                // The runtime type picks the format: int and ulong as plain decimal, DateTime as
                // year, month, day, hour and minute with lookup format strings, string unchanged,
                // bool as one of two lookup strings.
                if (value is int)
                {
                    this.attributeProducer += ((int)value).ToString();
                    return;
                }
                if (value is DateTime)
                {
                    // Seconds are not written, matching ParseDate's twelve-digit layout.
                    this.attributeProducer = this.attributeProducer + ((DateTime)value).Year.ToString(StringTable.StringLookup.Get(5842)) + ((DateTime)value).Month.ToString(StringTable.StringLookup.Get(5850)) + ((DateTime)value).Day.ToString(StringTable.StringLookup.Get(5850)) + ((DateTime)value).Hour.ToString(StringTable.StringLookup.Get(5850)) + ((DateTime)value).Minute.ToString(StringTable.StringLookup.Get(5850));
                    return;
                }
                if (value is ulong)
                {
                    this.attributeProducer += ((ulong)value).ToString();
                    return;
                }
                if (value is string)
                {
                    this.attributeProducer += value.ToString();
                    return;
                }
                if (value is bool)
                {
                    if ((bool)value)
                    {
                        this.attributeProducer += StringTable.StringLookup.Get(1300);
                        return;
                    }
                    this.attributeProducer += StringTable.StringLookup.Get(5820);
                    return;
                }
                else
                {
                    // Any other type, and null (every is check fails on it), throws.
                    throw new Exception(StringTable.StringLookup.Get(5858));
                }
            }
        }

        /// <summary>
        /// Holds settings whose defaults come from its constructor, and checks signed byte blocks
        /// against an RSA key.
        /// </summary>
        internal class Broadcaster
        {
            internal string m_SetterProducer;
            internal ArrayList composerProducer;
            internal bool m_ClassProducer;
            internal bool _ProcessProducer;
            internal bool fieldProducer;
            internal bool m_ObserverProducer;
            internal bool templateProducer;
            internal bool m_ExceptionProducer;
            internal string m_MappingProducer;
            internal string _WorkerProducer;
            internal bool m_AttrProducer;
            internal bool serverProducer;
            internal bool _FacadeProducer;
            internal bool instanceProducer;
            internal bool _ParamProducer;
            internal bool m_TokenProducer;
            internal bool paramsProducer;
            internal bool dispatcherProducer;
            internal bool m_ManagerProducer;
            internal string threadProducer;
            internal bool itemProducer;
            internal bool m_StubProducer;
            internal bool m_CandidateProducer;
            internal string m_SystemProducer;
            internal bool m_RuleProducer;
            internal int predicateProducer;
            internal string _RoleProducer;
            internal int _StructProducer;
            internal int m_GlobalProducer;
            internal bool m_ErrorProducer;
            internal bool schemaProducer;
            internal int mapperProducer;
            internal bool _ProxyProducer;
            internal DateTime adapterProducer;
            internal bool m_ModelProducer;
            internal int m_ProcProducer;
            internal bool listenerIndexer;
            internal int m_WrapperIndexer;
            internal bool _CodeIndexer;
            internal int producerIndexer;
            internal bool _CustomerIndexer;
            internal int _MethodIndexer;
            internal bool _UtilsIndexer;
            internal bool m_IndexerIndexer;
            internal bool m_SpecificationIndexer;
            internal bool configIndexer;
            internal bool m_ValueIndexer;
            internal bool m_InterpreterIndexer;
            internal bool identifierIndexer;
            internal bool eventIndexer;
            internal bool decoratorIndexer;
            internal bool connectionIndexer;
            internal bool m_SerializerIndexer;
            internal bool pageIndexer;
            internal bool _ParameterIndexer;
            internal bool _RequestIndexer;
            internal bool strategyIndexer;
            internal bool authenticationIndexer;
            internal bool definitionIndexer;
            internal string m_RegIndexer;
            internal string repositoryIndexer;
            internal string _AlgoIndexer;
            internal string _ProccesorIndexer;
            internal string m_MessageIndexer;
            internal string m_ServiceIndexer;
            internal string propertyIndexer;
            internal string _MockIndexer;
            internal string databaseIndexer;
            internal string m_ValIndexer;
            internal string _PublisherIndexer;
            internal bool _ReaderIndexer;
            internal int _BaseIndexer;
            internal string m_ParserIndexer;
            internal string exporterIndexer;
            internal System.Collections.Hashtable _CollectionIndexer;
            internal static CodeLicenseProvider.CustomRsa _BridgeIndexer;

            /// <summary>
            /// String defaults come from StringLookup and numeric ones are literals;
            /// adapterProducer starts one day after construction in local time, and bool fields not
            /// set here stay false.
            /// </summary>
            public Broadcaster()
            {
                this.m_SetterProducer = "";
                this.composerProducer = new ArrayList();
                this.m_ClassProducer = true;
                this._ProcessProducer = true;
                this.m_MappingProducer = "";
                this._WorkerProducer = "";
                this._FacadeProducer = true;
                this.m_TokenProducer = true;
                this.threadProducer = "";
                this.itemProducer = true;
                this.m_SystemProducer = StringTable.StringLookup.Get(5894);
                this.predicateProducer = 28;
                this._RoleProducer = LicenseMessages._ListProducer;
                this._StructProducer = 5;
                this.mapperProducer = 31;
                this.adapterProducer = DateTime.Now.AddDays(1.0);
                this.m_ProcProducer = 20;
                this.m_WrapperIndexer = 10;
                this.producerIndexer = 60;
                this._MethodIndexer = 1;
                this.m_IndexerIndexer = true;
                this.m_SpecificationIndexer = true;
                this.configIndexer = true;
                this.m_ValueIndexer = true;
                this.m_InterpreterIndexer = true;
                this.identifierIndexer = true;
                this.eventIndexer = true;
                this.decoratorIndexer = true;
                this.connectionIndexer = true;
                this.m_SerializerIndexer = true;
                this.pageIndexer = true;
                this._ParameterIndexer = true;
                this.strategyIndexer = true;
                this.authenticationIndexer = true;
                this.definitionIndexer = true;
                this.m_RegIndexer = StringTable.StringLookup.Get(5912);
                this.repositoryIndexer = StringTable.StringLookup.Get(6224);
                this._AlgoIndexer = StringTable.StringLookup.Get(6446);
                this._ProccesorIndexer = StringTable.StringLookup.Get(6874);
                this.m_MessageIndexer = StringTable.StringLookup.Get(7144);
                this.m_ServiceIndexer = StringTable.StringLookup.Get(7318);
                this.propertyIndexer = StringTable.StringLookup.Get(7652);
                this._MockIndexer = StringTable.StringLookup.Get(7706);
                this.databaseIndexer = StringTable.StringLookup.Get(7868);
                this.m_ValIndexer = StringTable.StringLookup.Get(8060);
                this._PublisherIndexer = StringTable.StringLookup.Get(8246);
                this._ReaderIndexer = true;
                this._BaseIndexer = 90;
                this.m_ParserIndexer = "";
                this.exporterIndexer = StringTable.StringLookup.Get(8356);
                this._CollectionIndexer = new System.Collections.Hashtable();
            }

            internal bool Verify(byte[] signedData)
            {
                try
                {
                    // Layout: a 4-byte little-endian length read by BinaryReader, that many
                    // signature bytes, then the data as the rest. Example: a 100-byte block with
                    // length 64 gives a 64-byte signature and 100 − 4 − 64 = 32 data bytes.
                    MemoryStream memoryStream = new MemoryStream(signedData);
                    BinaryReader binaryReader = new BinaryReader(memoryStream);
                    memoryStream.Position = 0L;
                    int count = binaryReader.ReadInt32();
                    byte[] signature = binaryReader.ReadBytes(count);
                    // Data length uses the signature bytes actually read, so a length larger than
                    // what remains leaves the data empty; a negative length makes ReadBytes throw.
                    byte[] data = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - (long)signature.Length));
                    binaryReader.Close();
                    // The signature is checked with an RSA key built from a lookup string and size
                    // 2048; any exception on the way, such as a block shorter than 4 bytes, ends
                    // in false.
                    if (CodeLicenseProvider.VerifySignature(CodeLicenseProvider.CreateRsa(StringTable.StringLookup.Get(1408), 2048), data, signature))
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
            /// Reads one byte at offset as a length, copies that many following bytes and moves
            /// offset past both, so at most 255 bytes come back. Example: buffer[offset] = 3 copies
            /// the next three bytes and advances offset by 4; reading past the end makes Array.Copy
            /// throw.
            /// </summary>
            private static byte[] ReadLengthPrefixed(ref int offset, byte[] buffer)
            {
                byte[] array = new byte[(int)buffer[offset]];
                Array.Copy(buffer, offset + 1, array, 0, array.Length);
                offset = offset + 1 + array.Length;
                return array;
            }
        }
    }
}
