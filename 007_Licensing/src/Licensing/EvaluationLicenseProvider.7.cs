/*
 * Keeps evaluation license data in the Windows registry and checks it. RegistryKeyHandle wraps
 * native registry handles: a root factory is called first, then OpenSubKey or CreateSubKey, then
 * ReadStringValue or SetStringValue, and finally Dispose. On other platforms every registry call
 * returns null or does nothing. LicenseRecord turns its fields into name/value text, encrypts it
 * and Base64-encodes it, and DecryptAndParse reverses this when given the same key and IV.
 * DateStampParser holds default settings and checks a length-prefixed blob against a product
 * database set.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing
{
    internal partial class EvaluationLicenseProvider : System.ComponentModel.LicenseProvider
    {
        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            internal static RegistryKeyHandle CurrentUser()
            {
                // 0x80000001 is the Win32 HKEY_CURRENT_USER predefined root; the handle is wrapped
                // as is, with no open call.
                return Wrap(0x80000001, 0);
            }

            internal static RegistryKeyHandle PredefinedRoot()
            {
                // Unlike the other factories, the root value comes from the m_CollectionPage field
                // rather than a literal.
                return Wrap(m_CollectionPage, 0);
            }

            internal static RegistryKeyHandle Users()
            {
                // 0x80000003 is the Win32 HKEY_USERS predefined root.
                return Wrap(0x80000003, 0);
            }

            internal static RegistryKeyHandle LocalMachine()
            {
                // 0x80000002 is the Win32 HKEY_LOCAL_MACHINE predefined root.
                return Wrap(0x80000002, 0);
            }

            internal RegistryKeyHandle OpenSubKey(string subKey, bool writable = false)
            {
                // A closed handle (cleared to zero by Close) or a non-Windows platform yields null
                // instead of an exception, so callers must null-check.
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || modelWriter == UIntPtr.Zero)
                {
                    return null;
                }

                UIntPtr handle;
                // 0x20019 is the Win32 KEY_READ mask; this instance's m_TaskWriter bits are added
                // to every access request and also passed on to the child handle.
                int access = 0x20019 | m_TaskWriter;
                if (writable)
                {
                    // 0x20006 is KEY_WRITE, so a writable open asks for read and write access
                    // together.
                    access |= 0x20006;
                }

                // Any non-zero Win32 status, such as a missing key or denied access, is turned
                // into null; the error code is not kept.
                if (RegOpenKeyEx(modelWriter, subKey, 0u, access, out handle) != 0)
                {
                    return null;
                }

                // The new handle carries the parent's m_TaskWriter bits, so any subkey opened from
                // it uses the same access flags.
                return new RegistryKeyHandle(handle, m_TaskWriter, true);
            }

            internal RegistryKeyHandle CreateSubKey(string subKey)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || modelWriter == UIntPtr.Zero)
                {
                    return null;
                }

                UIntPtr handle;
                uint disposition;
                // 0x2001F is KEY_READ plus KEY_WRITE. RegCreateKeyEx opens the key if it already
                // exists, so this works for both new and existing keys; the disposition saying
                // which case happened is ignored.
                if (RegCreateKeyEx(modelWriter, subKey, 0u, null, 0u, 0x2001F | m_TaskWriter, IntPtr.Zero, out handle, out disposition) != 0)
                {
                    return null;
                }

                return new RegistryKeyHandle(handle, m_TaskWriter, true);
            }

            internal string ReadStringValue(string name)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || modelWriter == UIntPtr.Zero)
                {
                    return null;
                }

                IntPtr buffer = IntPtr.Zero;
                try
                {
                    uint size = 0;
                    // The first query passes no buffer and only learns the byte size and type.
                    // Values that are missing or not type 1 (REG_SZ) return null before anything
                    // is allocated.
                    if (RegQueryValueEx(modelWriter, name, IntPtr.Zero, out uint valueType, IntPtr.Zero, ref size) != 0 || valueType != 1)
                    {
                        return null;
                    }

                    // The loop retries when the value grows between the size query and the read.
                    while (true)
                    {
                        uint capacity = size;
                        // At least 2 bytes are allocated so a zero-size value still gets a valid
                        // buffer; the checked cast throws OverflowException for sizes above
                        // int.MaxValue.
                        buffer = Marshal.AllocHGlobal(checked((int)Math.Max(capacity, 2u)));
                        int result = RegQueryValueEx(modelWriter, name, IntPtr.Zero, out valueType, buffer, ref size);
                        // Status 234 is ERROR_MORE_DATA. The call has just updated size to the
                        // larger length, so the buffer is freed and the next pass allocates that
                        // many bytes.
                        if (result == 234 && valueType == 1)
                        {
                            Marshal.FreeHGlobal(buffer);
                            buffer = IntPtr.Zero;
                            continue;
                        }

                        // A size larger than the buffer just allocated is rejected rather than
                        // read past the allocation.
                        if (result != 0 || valueType != 1 || size > capacity)
                        {
                            return null;
                        }

                        break;
                    }

                    // The size is in bytes and the text is UTF-16, so size/2 gives the character
                    // count. For example, "ab" stored with its terminator is 6 bytes, which gives
                    // 3 characters, "ab\0"; TrimEnd then removes the trailing nulls.
                    return Marshal.PtrToStringUni(buffer, (int)(size / 2)).TrimEnd('\0');
                }
                finally
                {
                    // The buffer is zeroed after each retry free, so this frees only the last
                    // allocation and never frees the same block twice.
                    if (buffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(buffer);
                    }
                }
            }

            internal void SetStringValue(string name, string value)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || modelWriter == UIntPtr.Zero)
                {
                    return;
                }

                // StringToHGlobalUni allocates unmanaged memory and adds a null terminator; the
                // finally block frees it even when the write throws.
                IntPtr buffer = Marshal.StringToHGlobalUni(value);
                try
                {
                    // The byte count covers the terminator. For example, "abc" gives (3+1)*2 = 8
                    // bytes, written as type 1 (REG_SZ).
                    int result = RegSetValueEx(modelWriter, name, 0u, 1u, buffer, checked((uint)((value.Length + 1) * 2)));
                    if (result != 0)
                    {
                        // Unlike the read methods, a failed write throws Win32Exception carrying
                        // the native status code instead of failing silently.
                        throw new System.ComponentModel.Win32Exception(result);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }

            public void Close()
            {
                // Clearing the handle to zero makes Close safe to call more than once, and it
                // makes the other methods return early afterwards.
                if (modelWriter != UIntPtr.Zero)
                {
                    // RegCloseKey is called only when filterWriter is set; otherwise the handle is
                    // just cleared without releasing it.
                    if (filterWriter && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        RegCloseKey(modelWriter);
                    }

                    modelWriter = UIntPtr.Zero;
                }
            }

            public void Dispose()
            {
                Close();
                // Once Dispose has closed the handle, the finalizer is not needed.
                GC.SuppressFinalize(this);
            }

            ~RegistryKeyHandle()
            {
                // The finalizer is the fallback for handles that were never disposed.
                Close();
            }
        }

        /// <summary>
        /// Holds the fields of one license. EncryptAndSerialize writes them and DecryptAndParse
        /// reads them back, under the same field names from LicenseWriters and in the same value
        /// formats.
        /// </summary>
        internal class LicenseRecord
        {
            internal DateTime _AccountWriter;

            internal DateTime listWriter;

            internal DateTime _TestWriter;

            internal int singletonWriter;

            internal int specificationWriter;

            internal int _CollectionWriter;

            internal ulong _ThreadWriter;

            internal int _ContainerWriter;

            internal string m_GetterWriter;

            internal bool valueWriter;

            internal string _ReponseWriter;

            internal string m_ClassWriter;

            internal int propertyWriter;

            /// <summary>
            /// Scratch buffer used while EncryptAndSerialize builds its text; afterwards it holds
            /// the last Base64 result.
            /// </summary>
            private string _FactoryWriter;

            /// <summary>
            /// Returns propertyWriter when it is non-zero, otherwise _ContainerWriter; when both
            /// are 0 the result is 0. For example, propertyWriter 0 and _ContainerWriter 3 gives 3.
            /// </summary>
            public int EffectiveLevel()
            {
                if (propertyWriter != 0)
                {
                    return propertyWriter;
                }
                else if (_ContainerWriter != 0)
                {
                    return _ContainerWriter;
                }
                else
                {
                    return 0;
                }
            }

            public LicenseRecord()
            {
                // These defaults stay in place for any field whose name is missing from the text
                // passed to DecryptAndParse.
                _AccountWriter = DateTime.Now;
                listWriter = DateTime.Now;
                _TestWriter = new DateTime(1700, 1, 1);
                _CollectionWriter = 1;
                m_GetterWriter = "";
                valueWriter = true;
                _ReponseWriter = "";
                m_ClassWriter = "";
                _FactoryWriter = "";
            }

            internal bool DecryptAndParse(string data, byte[] key, byte[] iv)
            {
                // Base64 and decryption run outside the try block, so malformed input or a wrong
                // key throws to the caller rather than returning false.
                byte[] encrypted = Convert.FromBase64String(data);

                System.Security.Cryptography.SymmetricAlgorithm algorithm = ResourceStrings.StringLookup.TyTXRgSF4();
                // The caller's key and IV must match what the algorithm returned by TyTXRgSF4
                // accepts, or CreateDecryptor throws.
                algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;

                System.Security.Cryptography.ICryptoTransform transform = algorithm.CreateDecryptor(key, iv);
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream crStream = new System.Security.Cryptography.CryptoStream((System.IO.Stream)stream, transform, System.Security.Cryptography.CryptoStreamMode.Write);
                crStream.Write(encrypted, 0, encrypted.Length);
                // FlushFinalBlock processes the last block and removes padding; with wrong key or
                // IV it usually throws a CryptographicException here.
                crStream.FlushFinalBlock();

                byte[] resultArray = stream.ToArray();
                stream.Close();
                crStream.Close();

                // The bytes are read back as UTF-16, matching the Encoding.Unicode used in
                // EncryptAndSerialize.
                data = Encoding.Unicode.GetString(resultArray, 0, resultArray.Length);

                try
                {
                    // The text is read as alternating name and value items. Length/2 drops a
                    // trailing unpaired item; unknown names are skipped, and a repeated name
                    // overwrites the earlier value.
                    string[] split = data.Split(new char[] { '|' });
                    for (int i = 0; i < split.Length / 2; i++)
                    {
                        if (split[i * 2] == LicenseWriters.rulesWriter)
                        {
                            // Numeric parse errors throw here and are caught below, returning
                            // false.
                            singletonWriter = ParseInt(split[i * 2 + 1]);
                            continue;
                        }

                        if (split[i * 2] == LicenseWriters.m_PrinterWriter)
                        {
                            specificationWriter = ParseInt(split[i * 2 + 1]);
                            continue;
                        }

                        if (split[i * 2] == LicenseWriters.m_DescriptorWriter)
                        {
                            _CollectionWriter = ParseInt(split[i * 2 + 1]);
                            continue;
                        }

                        if (split[i * 2] == LicenseWriters.m_ProcessWriter)
                        {
                            _ContainerWriter = ParseInt(split[i * 2 + 1]);
                            continue;
                        }

                        if (split[i * 2] == LicenseWriters.connectionWriter)
                        {
                            _ThreadWriter = ParseULong(split[i * 2 + 1]);
                            continue;
                        }

                        if (split[i * 2] == LicenseWriters.composerWriter)
                        {
                            _AccountWriter = ParseDateTime(split[i * 2 + 1]);
                            continue;
                        }

                        if (split[i * 2] == LicenseWriters.globalWriter)
                        {
                            listWriter = ParseDateTime(split[i * 2 + 1]);
                            continue;
                        }

                        if (split[i * 2] == LicenseWriters._ConfigWriter)
                        {
                            _TestWriter = ParseDateTime(split[i * 2 + 1]);
                            continue;
                        }

                        if (split[i * 2] == LicenseWriters._AttributeWriter)
                        {
                            valueWriter = ParseBoolean(split[i * 2 + 1]);
                            continue;
                        }

                        if (split[i * 2] == LicenseWriters._FacadeWriter)
                        {
                            // String fields are copied exactly as written, with no parsing.
                            m_GetterWriter = split[i * 2 + 1];
                            continue;
                        }

                        if (split[i * 2] == LicenseWriters.m_MethodWriter)
                        {
                            _ReponseWriter = split[i * 2 + 1];
                            continue;
                        }

                        if (split[i * 2] == LicenseWriters._AuthenticationWriter)
                        {
                            m_ClassWriter = split[i * 2 + 1];
                            continue;
                        }
                    }
                }
                catch
                {
                    // A parse failure returns false, but fields assigned before the bad item keep
                    // their new values, so the record may be partly updated.
                    return false;
                }

                return true;
            }

            internal bool ParseBoolean(string value)
            {
                // Only an exact match with lookup string 712 is true; every other value, including
                // an empty one, is false. AppendValue writes this same string for true.
                if (value == ResourceStrings.StringLookup.KqT1ttjTA(712))
                {
                    return true;
                }

                return false;
            }

            internal int ParseInt(string value)
            {
                // Convert.ToInt32 throws FormatException or OverflowException on bad text;
                // DecryptAndParse catches these.
                return Convert.ToInt32(value);
            }

            internal ulong ParseULong(string value)
            {
                return Convert.ToUInt64(value);
            }

            internal DateTime ParseDateTime(string value)
            {
                // Expects fixed-width digits: 4 for the year, then 2 for the month and 2 for the
                // day. Text shorter than 8 characters makes Substring throw.
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                string hour = ResourceStrings.StringLookup.KqT1ttjTA(5206);
                string minute = ResourceStrings.StringLookup.KqT1ttjTA(712);
                // Any value longer than 8 characters must hold at least 12, because hour and
                // minute are read from positions 8 to 11. Shorter 8-character values use the
                // default hour and minute from the lookup strings.
                if (value.Length > 8)
                {
                    hour = value.Substring(8, 2);
                    minute = value.Substring(10, 2);
                }

                // Values ending with the lookup 5212 suffix are read as UTC and converted to local
                // time; all others get DateTimeKind.Unspecified. Seconds are always 0.
                if (value.EndsWith(ResourceStrings.StringLookup.KqT1ttjTA(5212)))
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                else
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
                }
            }

            internal string EncryptAndSerialize(byte[] key, byte[] iv)
            {
                // The buffer is reset first, so repeated calls do not append to earlier output.
                _FactoryWriter = "";

                // Twelve fields are written in a fixed order as name, separator, value.
                // DecryptAndParse matches by name, so the order matters only for the exact
                // ciphertext.
                AppendField(LicenseWriters.rulesWriter);
                AppendValue(singletonWriter);

                AppendField(LicenseWriters.m_PrinterWriter);
                AppendValue(specificationWriter);

                AppendField(LicenseWriters.m_DescriptorWriter);
                AppendValue(_CollectionWriter);

                AppendField(LicenseWriters.m_ProcessWriter);
                AppendValue(_ContainerWriter);

                AppendField(LicenseWriters.connectionWriter);
                AppendValue(_ThreadWriter);

                AppendField(LicenseWriters.composerWriter);
                AppendValue(_AccountWriter);

                AppendField(LicenseWriters.globalWriter);
                AppendValue(listWriter);

                AppendField(LicenseWriters._ConfigWriter);
                AppendValue(_TestWriter);

                AppendField(LicenseWriters._AttributeWriter);
                AppendValue(valueWriter);

                AppendField(LicenseWriters._FacadeWriter);
                AppendValue(m_GetterWriter);

                AppendField(LicenseWriters.m_MethodWriter);
                AppendValue(_ReponseWriter);

                AppendField(LicenseWriters._AuthenticationWriter);
                AppendValue(m_ClassWriter);

                // UTF-16 encoding, matching the decoding in DecryptAndParse.
                byte[] plainBytes = Encoding.Unicode.GetBytes(_FactoryWriter);

                System.Security.Cryptography.SymmetricAlgorithm algorithm = ResourceStrings.StringLookup.TyTXRgSF4();
                algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;

                System.Security.Cryptography.ICryptoTransform transform = algorithm.CreateEncryptor(key, iv);
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream crStream = new System.Security.Cryptography.CryptoStream((System.IO.Stream)stream, transform, System.Security.Cryptography.CryptoStreamMode.Write);
                crStream.Write(plainBytes, 0, plainBytes.Length);
                crStream.FlushFinalBlock();

                byte[] resultArray = stream.ToArray();
                stream.Close();
                crStream.Close();
                // The Base64 result is stored in _FactoryWriter and also returned; DecryptAndParse
                // accepts it directly.
                _FactoryWriter = Convert.ToBase64String(resultArray);

                return _FactoryWriter;
            }

            internal void AppendField(string name)
            {
                // No separator goes before the first field name; every later name is preceded by
                // one.
                if (_FactoryWriter.Length > 0)
                {
                    // DecryptAndParse splits on '|', so the text round-trips only if this
                    // separator string matches that character.
                    _FactoryWriter += ResourceStrings.StringLookup.KqT1ttjTA(5222);
                }
                _FactoryWriter += name;
            }

            internal void AppendValue(object value)
            {
                // Every value is preceded by a separator, which gives the alternating layout name,
                // separator, value, separator, next name.
                _FactoryWriter += ResourceStrings.StringLookup.KqT1ttjTA(5222);

                if (value is int)
                {
                    _FactoryWriter += ((int)value).ToString();
                    return;
                }

                if (value is DateTime)
                {
                    // Writes year, month, day, hour and minute with no separators between them,
                    // the layout that ParseDateTime reads by position. Seconds and the
                    // DateTimeKind are dropped.
                    _FactoryWriter += ((DateTime)value).Year.ToString(ResourceStrings.StringLookup.KqT1ttjTA(5228)) + ((DateTime)value).Month.ToString(ResourceStrings.StringLookup.KqT1ttjTA(5236)) + ((DateTime)value).Day.ToString(ResourceStrings.StringLookup.KqT1ttjTA(5236)) + ((DateTime)value).Hour.ToString(ResourceStrings.StringLookup.KqT1ttjTA(5236)) + ((DateTime)value).Minute.ToString(ResourceStrings.StringLookup.KqT1ttjTA(5236));
                    return;
                }

                if (value is ulong)
                {
                    _FactoryWriter += ((ulong)value).ToString();
                    return;
                }

                if (value is string)
                {
                    _FactoryWriter += value.ToString();
                    return;
                }

                if (value is bool)
                {
                    if ((bool)value)
                    {
                        // True and false are written with lookup strings 712 and 5206;
                        // ParseBoolean treats only 712 as true.
                        _FactoryWriter += ResourceStrings.StringLookup.KqT1ttjTA(712);
                    }
                    else
                    {
                        _FactoryWriter += ResourceStrings.StringLookup.KqT1ttjTA(5206);
                    }

                    return;
                }

                // Any type not handled above, including null, throws. This stops
                // EncryptAndSerialize with the buffer partly built.
                throw new System.Exception(ResourceStrings.StringLookup.KqT1ttjTA(5244));
            }
        }

        internal partial class DateStampParser
        {
            internal string tokenizerWriter;

            internal System.Collections.ArrayList m_AttrWriter;

            internal bool _AlgoWriter;

            internal bool procWriter;

            internal bool _ExpressionAnnotation;

            internal bool _PageAnnotation;

            internal bool m_WriterAnnotation;

            internal bool _AnnotationAnnotation;

            internal string databaseAnnotation;

            internal string m_PolicyAnnotation;

            internal bool registryAnnotation;

            internal bool testsAnnotation;

            internal bool m_StatusAnnotation;

            internal bool m_ResolverAnnotation;

            internal bool m_UtilsAnnotation;

            internal bool _IdentifierAnnotation;

            internal bool m_ListenerAnnotation;

            internal bool _ParameterAnnotation;

            internal bool configurationAnnotation;

            internal string m_StubAnnotation;

            internal bool _MockAnnotation;

            internal bool adapterAnnotation;

            internal bool _WorkerAnnotation;

            internal string visitorAnnotation;

            internal bool _ComparatorAnnotation;

            internal int m_InstanceAnnotation;

            internal string _ErrorAnnotation;

            internal int _DecoratorAnnotation;

            internal int _DispatcherAnnotation;

            internal bool _RefAnnotation;

            internal bool requestAnnotation;

            internal int _ServerAnnotation;

            internal bool _CustomerAnnotation;

            internal DateTime m_TemplateAnnotation;

            internal bool _BroadcasterAnnotation;

            internal int candidateAnnotation;

            internal bool indexerAnnotation;

            internal int _RecordAnnotation;

            internal bool contextAnnotation;

            internal int roleAnnotation;

            internal bool initializerAnnotation;

            internal int stateAnnotation;

            internal bool m_MapperAnnotation;

            internal bool m_InvocationAnnotation;

            internal bool m_CallbackAnnotation;

            internal bool clientAnnotation;

            internal bool wrapperAnnotation;

            internal bool _ImporterAnnotation;

            internal bool m_TokenAnnotation;

            internal bool mapAnnotation;

            internal bool _InfoAnnotation;

            internal bool valAnnotation;

            internal bool interpreterAnnotation;

            internal bool m_CreatorAnnotation;

            internal bool m_DicAnnotation;

            internal bool parserAnnotation;

            internal bool _PoolAnnotation;

            internal bool _SchemaAnnotation;

            internal bool m_MessageAnnotation;

            internal string m_WatcherAnnotation;

            internal string tagAnnotation;

            internal string m_ItemAnnotation;

            internal string objectAnnotation;

            internal string m_SetterAnnotation;

            internal string publisherAnnotation;

            internal string _ProccesorAnnotation;

            internal string m_ReaderAnnotation;

            internal string interceptorAnnotation;

            internal string paramAnnotation;

            internal string regAnnotation;

            internal bool definitionAnnotation;

            internal int _OrderAnnotation;

            internal string _RepositoryAnnotation;

            internal string _IssuerAnnotation;

            internal System.Collections.Hashtable exceptionAnnotation;

            internal static ProductDatabaseSet productAnnotation;

            /// <summary>
            /// Sets the default values for every instance; m_TemplateAnnotation starts one day
            /// after the moment of construction.
            /// </summary>
            public DateStampParser()
            {
                tokenizerWriter = "";
                m_AttrWriter = new System.Collections.ArrayList();
                _AlgoWriter = true;
                procWriter = true;
                databaseAnnotation = "";
                m_PolicyAnnotation = "";
                m_StatusAnnotation = true;
                _IdentifierAnnotation = true;
                m_StubAnnotation = "";
                _MockAnnotation = true;
                visitorAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(5280);
                m_InstanceAnnotation = 28;
                _ErrorAnnotation = LicenseWriters.m_EventWriter;
                _DecoratorAnnotation = 5;
                _ServerAnnotation = 31;
                m_TemplateAnnotation = System.DateTime.Now.AddDays(1);
                candidateAnnotation = 20;
                _RecordAnnotation = 10;
                roleAnnotation = 60;
                stateAnnotation = 1;
                m_InvocationAnnotation = true;
                m_CallbackAnnotation = true;
                clientAnnotation = true;
                wrapperAnnotation = true;
                _ImporterAnnotation = true;
                m_TokenAnnotation = true;
                mapAnnotation = true;
                _InfoAnnotation = true;
                valAnnotation = true;
                interpreterAnnotation = true;
                m_CreatorAnnotation = true;
                m_DicAnnotation = true;
                _PoolAnnotation = true;
                _SchemaAnnotation = true;
                m_MessageAnnotation = true;
                m_WatcherAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(5298);
                tagAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(5610);
                m_ItemAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(5832);
                objectAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(6260);
                m_SetterAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(6530);
                publisherAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(6704);
                _ProccesorAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(7038);
                m_ReaderAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(7092);
                interceptorAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(7254);
                paramAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(7446);
                regAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(7632);
                definitionAnnotation = true;
                _OrderAnnotation = 90;
                _RepositoryAnnotation = "";
                _IssuerAnnotation = ResourceStrings.StringLookup.KqT1ttjTA(7742);
                exceptionAnnotation = new System.Collections.Hashtable();
            }

            internal bool VerifySignature(byte[] data)
            {
                try
                {
                    System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
                    System.IO.BinaryReader reader = new System.IO.BinaryReader((System.IO.Stream)stream);
                    // Layout: a 4-byte Int32 length N, then N bytes read into prefix, then all
                    // remaining bytes read into content. For example, 17 bytes with N = 3 give a
                    // 3-byte prefix and a 10-byte content.
                    stream.Position = 0;
                    byte[] prefix = reader.ReadBytes(reader.ReadInt32());
                    // The content length is the total minus the 4-byte header minus the prefix. A
                    // negative or oversized N makes ReadBytes or the cast fail; that exception is
                    // caught and returns false.
                    byte[] content = reader.ReadBytes((int)(stream.Length - 4 - prefix.Length));
                    reader.Close();

                    // The product database set is built from lookup string 820 and the number
                    // 2048, then passed with content and prefix to the outer static
                    // VerifySignature.
                    ProductDatabaseSet databases = EvaluationLicenseProvider.zihGBVxiJK(ResourceStrings.StringLookup.KqT1ttjTA(820), 2048);

                    if (EvaluationLicenseProvider.VerifySignature(databases, content, prefix))
                    {
                        return true;
                    }

                    return false;
                }
                catch
                {
                    // Any exception, whether from a malformed blob or from verification, gives
                    // false, so callers cannot tell a bad format from a failed check.
                    return false;
                }
            }

            /// <summary>
            /// Reads an item whose length is a single byte (0 to 255) at offset, copies that many
            /// following bytes, and moves offset past them. For example, offset 0 with buffer[0] =
            /// 3 copies bytes 1 to 3 and sets offset to 4. Reading past the end of the buffer
            /// throws.
            /// </summary>
            private static byte[] ReadLengthPrefixed(ref int offset, byte[] buffer)
            {
                byte[] result = new byte[buffer[offset]];
                System.Array.Copy((System.Array)buffer, offset + 1, (System.Array)result, 0, result.Length);
                offset = offset + 1 + result.Length;

                return result;
            }
        }
    }
}
