/*
 * Nested types of the license provider that read and write registry strings, load and save
 * encrypted license fields, and hold option defaults with a signature check. RegistryKeyHandle
 * wraps a native key in messageItem and calls the Win32 registry API only on Windows and only
 * while that handle is nonzero; otherwise its methods return null or do nothing. LicenseData turns
 * its fields into alternating name and value tokens in the _WriterItem accumulator, then encrypts
 * them in CBC mode with a caller-supplied key and IV and encodes the result as Base64. TryLoad
 * reverses those steps. ComparisonOptions fills many settings with defaults and checks a
 * length-prefixed signed byte blob.
 */
using activate = CryptoNative.CryptoUtilities;

using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

using System.Security.Cryptography;
using System.Collections;
using System.Linq;
using System.IO;

namespace Licensing
{
    internal partial class CustomLicenseProvider : LicenseProvider
    {
        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            /// <summary>
            /// Uses RegCreateKeyEx, so a missing subkey is created rather than reported, and any
            /// failure comes back as null rather than an exception. 0x2001F is KEY_READ (0x20019)
            /// combined with KEY_WRITE (0x20006), and m_WorkerItem adds further access bits.
            /// </summary>
            internal RegistryKeyHandle OpenSubKey(string name)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || messageItem == UIntPtr.Zero) { return null; }

                // A nonzero return is a Win32 error code, and the out parameter for the
                // disposition is discarded.
                if (RegCreateKeyEx(messageItem, name, 0, null, 0, 0x2001F | m_WorkerItem, IntPtr.Zero, out var subKey, out _) != 0) { return null; }

                // The caller owns the returned wrapper and must dispose it to release the new
                // native key.
                return new RegistryKeyHandle(subKey, m_WorkerItem, true);
            }

            /// <summary>
            /// Returns null when the value is missing, is not REG_SZ (type 1), or the call fails.
            /// First it queries the size, then it allocates and reads in a loop, because the value
            /// can grow between the two calls.
            /// </summary>
            internal string QueryValue(string name)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || messageItem == UIntPtr.Zero) { return null; }

                var buffer = IntPtr.Zero;

                try
                {
                    var size = 0u;

                    // Passing a zero buffer asks only for the required byte count in size and the
                    // value's type.
                    if (RegQueryValueEx(messageItem, name, IntPtr.Zero, out var valueType, IntPtr.Zero, ref size) != 0 || valueType != 1) { return null; }

                    uint allocated;
                    int result;

                    while (true)
                    {
                        allocated = size;
                        // Math.Max gives an empty value a 2-byte buffer instead of a zero-byte
                        // allocation. checked throws OverflowException if size exceeds
                        // int.MaxValue.
                        buffer = Marshal.AllocHGlobal(checked((int)Math.Max(allocated, 2u)));
                        result = RegQueryValueEx(messageItem, name, IntPtr.Zero, out valueType, buffer, ref size);
                        // 234 is ERROR_MORE_DATA: size now holds the new requirement, so the
                        // buffer is freed and the loop tries again. It stops on success, on any
                        // other error, or when the type is no longer REG_SZ.
                        if (result != 234 || valueType != 1) { break; }
                        Marshal.FreeHGlobal(buffer);
                        buffer = IntPtr.Zero;
                    }

                    // The size > allocated test keeps the conversion from reading past the end of
                    // the buffer.
                    if (result != 0 || valueType != 1 || size > allocated) { return null; }

                    // UTF-16 uses two bytes per character, so "abc" stored with its terminator is
                    // 8 bytes, which gives 4 characters. TrimEnd then removes the stored null and
                    // returns "abc". An odd trailing byte is dropped.
                    return Marshal.PtrToStringUni(buffer, (int)(size / 2)).TrimEnd('\0');
                }
                finally
                {
                    // Runs on every exit, including the early null returns, so the buffer is freed
                    // exactly once.
                    if (buffer != IntPtr.Zero) { Marshal.FreeHGlobal(buffer); }
                }
            }

            /// <summary>
            /// Writes value as REG_SZ. Unlike the read methods, it throws Win32Exception on
            /// failure. value must be non-null, because its Length is used for the byte count.
            /// </summary>
            internal void SetValue(string name, string value)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || messageItem == UIntPtr.Zero) { return; }

                var buffer = Marshal.StringToHGlobalUni(value);

                try
                {
                    // The byte count includes the terminator: "abc" gives (3 + 1) * 2 = 8.
                    var result = RegSetValueEx(messageItem, name, 0, 1, buffer, checked((uint)((value.Length + 1) * 2)));
                    if (result != 0) { throw new Win32Exception(result); }
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }

            /// <summary>
            /// Safe to call more than once, because the handle is zeroed after the first call. The
            /// native key is closed only when indexerItem is set, so a handle that is not owned is
            /// never released here.
            /// </summary>
            public void Close()
            {
                if (messageItem != UIntPtr.Zero)
                {
                    if (indexerItem && RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { RegCloseKey(messageItem); }
                    messageItem = UIntPtr.Zero;
                }
            }

            public void Dispose()
            {
                Close();
                // Close has already run, so the finalizer is not needed.
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Fallback for wrappers that were never disposed: the native handle is released when
            /// the object is collected.
            /// </summary>
            ~RegistryKeyHandle()
            {
                Close();
            }
        }

        /// <summary>
        /// License fields with their defaults, plus symmetric-cipher round-tripping through TryLoad
        /// and Serialize.
        /// </summary>
        internal class LicenseData
        {
            internal DateTime _SpecificationItem;
            internal DateTime observerItem;
            internal DateTime _MapItem;
            internal int _ImporterItem;
            internal int getterItem;
            internal int _UtilsItem;
            internal UInt64 m_ManagerItem;
            internal int bridgeItem;
            internal string _RulesItem;
            internal bool _RoleItem;
            internal string m_CodeItem;
            internal string _ExpressionItem;
            internal int m_RegistryItem;
            private string _WriterItem;

            /// <summary>
            /// Prefers m_RegistryItem whenever it is nonzero, otherwise bridgeItem. For example, 0
            /// and 3 give 3, and 2 and 3 give 2. TryLoad and Serialize never read or write
            /// m_RegistryItem.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            public int EffectiveLevel()
            {
                if (m_RegistryItem != 0) { return m_RegistryItem; }
                if (bridgeItem != 0) { return bridgeItem; }
                return 0;
            }

            /// <summary>
            /// Both timestamps start at the current local time, and _MapItem starts far in the
            /// past. Strings start empty rather than null, because AppendValue throws on null.
            /// </summary>
            public LicenseData()
            {
                _SpecificationItem = DateTime.Now;
                observerItem = DateTime.Now;
                _MapItem = new DateTime(1700, 1, 1);
                _UtilsItem = 1;
                _RulesItem = "";
                _RoleItem = true;
                m_CodeItem = "";
                _ExpressionItem = "";
                _WriterItem = "";
            }

            /// <summary>
            /// Only the token parsing is inside the try block. Bad Base64 or a failed decryption
            /// throws out of this method instead of returning false. Fields assigned before a parse
            /// error keep their new values, and fields whose names are absent keep their current
            /// ones.
            /// </summary>
            internal bool TryLoad(string data, byte[] key, byte[] iv)
            {
                // Throws FormatException on input that is not Base64.
                var encrypted = Convert.FromBase64String(data);
                var algorithm = activate.CreateSymmetricAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                var decryptor = algorithm.CreateDecryptor(key, iv);
                var buffer = new MemoryStream();
                var cryptoStream = new CryptoStream(buffer, decryptor, CryptoStreamMode.Write);
                cryptoStream.Write(encrypted, 0, encrypted.Length);
                // Strips the padding. A wrong key or IV usually throws CryptographicException
                // here.
                cryptoStream.FlushFinalBlock();
                var plain = buffer.ToArray();
                buffer.Close();
                cryptoStream.Close();
                // Encoding.Unicode matches the encoding Serialize uses, so the bytes decode back
                // to the same text.
                data = Encoding.Unicode.GetString(plain, 0, plain.Length);
                try
                {
                    // Tokens are read in name/value pairs. parts.Length / 2 ignores a trailing odd
                    // token: "A|1|B|2|C" gives two pairs, and "C" is skipped. Unknown names are
                    // skipped as well. A value containing '|' shifts every later pair, and the
                    // delimiter written by AppendField must match this character for a round trip
                    // to work.
                    var parts = data.Split(new char[] { '|' });
                    for (var index = 0; index < parts.Length / 2; index++)
                    {
                        if (parts[index * 2] == KeyNameRegistry.testItem) { _ImporterItem = ParseInt(parts[index * 2 + 1]); }
                        else if (parts[index * 2] == KeyNameRegistry.m_CallbackItem) { getterItem = ParseInt(parts[index * 2 + 1]); }
                        else if (parts[index * 2] == KeyNameRegistry._PredicateItem) { _UtilsItem = ParseInt(parts[index * 2 + 1]); }
                        else if (parts[index * 2] == KeyNameRegistry._ParamsItem) { bridgeItem = ParseInt(parts[index * 2 + 1]); }
                        else if (parts[index * 2] == KeyNameRegistry.singletonItem) { m_ManagerItem = ParseULong(parts[index * 2 + 1]); }
                        else if (parts[index * 2] == KeyNameRegistry.m_AttributeItem) { _SpecificationItem = ParseDate(parts[index * 2 + 1]); }
                        else if (parts[index * 2] == KeyNameRegistry.m_PrinterItem) { observerItem = ParseDate(parts[index * 2 + 1]); }
                        else if (parts[index * 2] == KeyNameRegistry.proxyItem) { _MapItem = ParseDate(parts[index * 2 + 1]); }
                        else if (parts[index * 2] == KeyNameRegistry.m_ContainerItem) { _RoleItem = ParseBool(parts[index * 2 + 1]); }
                        else if (parts[index * 2] == KeyNameRegistry._RepositoryItem) { _RulesItem = parts[index * 2 + 1]; }
                        else if (parts[index * 2] == KeyNameRegistry._ParameterItem) { m_CodeItem = parts[index * 2 + 1]; }
                        else if (parts[index * 2] == KeyNameRegistry.m_WrapperItem) { _ExpressionItem = parts[index * 2 + 1]; }
                    }
                }
                catch { return false; }
                // Returns true even when no known name was found.
                return true;
            }

            /// <summary>
            /// Exact, case-sensitive match against the same string AppendValue writes for true. Any
            /// other text gives false instead of throwing.
            /// </summary>
            internal bool ParseBool(string value)
            {
                if (value == activate.GetString(6324)) { return true; }
                return false;
            }

            internal int ParseInt(string value)
            {
                // Throws FormatException or OverflowException on bad text, which TryLoad's catch
                // turns into false.
                return Convert.ToInt32(value);
            }

            internal UInt64 ParseULong(string value)
            {
                return Convert.ToUInt64(value);
            }

            /// <summary>
            /// Fixed layout: characters 0–3 are the year, 4–5 the month and 6–7 the day. When the
            /// string is longer than 8 characters, 8–9 are the hour and 10–11 the minute. Fewer
            /// than 8 characters, or 9 to 11, makes Substring throw.
            /// </summary>
            internal DateTime ParseDate(string value)
            {
                string year = value.Substring(0, 4), month = value.Substring(4, 2), day = value.Substring(6, 2),
                    hour = activate.GetString(10832), minute = activate.GetString(6324);
                if (value.Length > 8)
                {
                    hour = value.Substring(8, 2);
                    minute = value.Substring(10, 2);
                }
                // A value ending in the suffix is read as UTC and converted to local time. With
                // the suffix the string is longer than 8 characters, so it must still carry the
                // hour and minute at positions 8–11.
                if (value.EndsWith(activate.GetString(10838))) { return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime(); }
                // Without the suffix the result has DateTimeKind.Unspecified. Seconds are always
                // zero.
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
            }

            /// <summary>
            /// Rebuilds the accumulator from scratch, appends all twelve pairs in a fixed order,
            /// then encrypts exactly as TryLoad decrypts. The same key and IV are needed to read
            /// the result back. Seconds are lost, and no UTC suffix is written, so dates reload as
            /// unspecified local times.
            /// </summary>
            internal string Serialize(byte[] key, byte[] iv)
            {
                _WriterItem = "";
                AppendField(KeyNameRegistry.testItem); AppendValue(_ImporterItem);
                AppendField(KeyNameRegistry.m_CallbackItem); AppendValue(getterItem);
                AppendField(KeyNameRegistry._PredicateItem); AppendValue(_UtilsItem);
                AppendField(KeyNameRegistry._ParamsItem); AppendValue(bridgeItem);
                AppendField(KeyNameRegistry.singletonItem); AppendValue(m_ManagerItem);
                AppendField(KeyNameRegistry.m_AttributeItem); AppendValue(_SpecificationItem);
                AppendField(KeyNameRegistry.m_PrinterItem); AppendValue(observerItem);
                AppendField(KeyNameRegistry.proxyItem); AppendValue(_MapItem);
                AppendField(KeyNameRegistry.m_ContainerItem); AppendValue(_RoleItem);
                AppendField(KeyNameRegistry._RepositoryItem); AppendValue(_RulesItem);
                AppendField(KeyNameRegistry._ParameterItem); AppendValue(m_CodeItem);
                AppendField(KeyNameRegistry.m_WrapperItem); AppendValue(_ExpressionItem);

                // UTF-16 here matches the Encoding.Unicode decode in TryLoad.
                var plain = Encoding.Unicode.GetBytes(_WriterItem);
                var algorithm = activate.CreateSymmetricAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                var encryptor = algorithm.CreateEncryptor(key, iv);
                var buffer = new MemoryStream();
                var cryptoStream = new CryptoStream(buffer, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(plain, 0, plain.Length);
                cryptoStream.FlushFinalBlock();
                var encrypted = buffer.ToArray();
                buffer.Close();
                cryptoStream.Close();
                // The Base64 text is both returned and left in _WriterItem until the next
                // Serialize call.
                _WriterItem = Convert.ToBase64String(encrypted);
                return _WriterItem;
            }

            /// <summary>
            /// Writes the delimiter only when the accumulator is not empty, so the text starts with
            /// a name rather than a delimiter.
            /// </summary>
            internal void AppendField(string name)
            {
                if (_WriterItem.Length > 0) { _WriterItem += activate.GetString(10848); }
                _WriterItem += name;
            }

            /// <summary>
            /// Always prepends the delimiter, so each name is followed by exactly one value token.
            /// The is checks fail for null, so a null string field reaches the throw.
            /// </summary>
            internal void AppendValue(object value)
            {
                _WriterItem += activate.GetString(10848);
                if (value is int) { _WriterItem += ((int)value).ToString(); return; }
                // ParseDate reads fixed widths of 4, 2, 2, 2 and 2 characters, so these format
                // strings must pad to exactly those widths for a round trip.
                if (value is DateTime) { _WriterItem += ((DateTime)value).Year.ToString(activate.GetString(10854)) + ((DateTime)value).Month.ToString(activate.GetString(10862)) + ((DateTime)value).Day.ToString(activate.GetString(10862)) + ((DateTime)value).Hour.ToString(activate.GetString(10862)) + ((DateTime)value).Minute.ToString(activate.GetString(10862)); return; }
                if (value is UInt64) { _WriterItem += ((UInt64)value).ToString(); return; }
                if (value is string) { _WriterItem += value.ToString(); return; }
                // ParseBool accepts only the string written for true, so the false string reads
                // back as false.
                if (value is bool) { if ((bool)value) { _WriterItem += activate.GetString(6324); } else { _WriterItem += activate.GetString(10832); } return; }
                // Reached for any type not listed, such as long, and for null.
                throw new Exception(activate.GetString(10870));
            }
        }

        internal partial class ComparisonOptions
        {
            internal string _AttrItem;
            internal ArrayList structItem;
            internal bool interceptorItem;
            internal bool m_ComposerItem;
            internal bool fieldItem;
            internal bool m_ServiceItem;
            internal bool _ListItem;
            internal bool _InstanceItem;
            internal string contextItem;
            internal string _ProcItem;
            internal bool m_ConfigurationComparator;
            internal bool serializerComparator;
            internal bool itemComparator;
            internal bool m_ComparatorComparator;
            internal bool _StubComparator;
            internal bool reponseComparator;
            internal bool _AlgoComparator;
            internal bool m_InfoComparator;
            internal bool errorComparator;
            internal string requestComparator;
            internal bool productComparator;
            internal bool _BroadcasterComparator;
            internal bool mockComparator;
            internal string _FacadeComparator;
            internal bool m_ParserComparator;
            internal int _TaskComparator;
            internal string orderComparator;
            internal int m_ClassComparator;
            internal int m_IdentifierComparator;
            internal bool propertyComparator;
            internal bool m_StrategyComparator;
            internal int _DefinitionComparator;
            internal bool _GlobalComparator;
            internal DateTime _DescriptorComparator;
            internal bool poolComparator;
            internal int _ListenerComparator;
            internal bool m_PublisherComparator;
            internal int candidateComparator;
            internal bool tokenComparator;
            internal int _InterpreterComparator;
            internal bool _ProccesorComparator;
            internal int _TokenizerComparator;
            internal bool m_SchemaComparator;
            internal bool exceptionComparator;
            internal bool _RuleComparator;
            internal bool m_PageComparator;
            internal bool m_BaseComparator;
            internal bool _FactoryComparator;
            internal bool producerComparator;
            internal bool recordComparator;
            internal bool paramComparator;
            internal bool iteratorComparator;
            internal bool consumerComparator;
            internal bool m_TestsComparator;
            internal bool policyComparator;
            internal bool m_CreatorComparator;
            internal bool _ConnectionComparator;
            internal bool watcherComparator;
            internal bool _InitializerComparator;
            internal string _ClientComparator;
            internal string adapterComparator;
            internal string m_ThreadComparator;
            internal string m_StateComparator;
            internal string m_CustomerComparator;
            internal string refComparator;
            internal string _DecoratorComparator;
            internal string _ValComparator;
            internal string _ConfigComparator;
            internal string collectionComparator;
            internal string m_ValueComparator;
            internal bool _ServerComparator;
            internal int _TagComparator;
            internal string objectComparator;
            internal string m_RegComparator;
            internal Hashtable m_AuthenticationComparator;
            internal static ComparerBuffer databaseComparator;

            /// <summary>
            /// Fields not set here keep their default values of false or 0. _DescriptorComparator
            /// starts one day after the current time. The static databaseComparator is shared by
            /// all instances and is not touched here.
            /// </summary>
            public ComparisonOptions()
            {
                _AttrItem = "";
                structItem = new ArrayList();
                interceptorItem = true;
                m_ComposerItem = true;
                contextItem = "";
                _ProcItem = "";
                itemComparator = true;
                reponseComparator = true;
                requestComparator = "";
                productComparator = true;
                _FacadeComparator = activate.GetString(10906);
                _TaskComparator = 28;
                orderComparator = KeyNameRegistry.visitorItem;
                m_ClassComparator = 5;
                _DefinitionComparator = 31;
                _DescriptorComparator = DateTime.Now.AddDays(1);
                _ListenerComparator = 20;
                candidateComparator = 10;
                _InterpreterComparator = 60;
                _TokenizerComparator = 1;
                exceptionComparator = true;
                _RuleComparator = true;
                m_PageComparator = true;
                m_BaseComparator = true;
                _FactoryComparator = true;
                producerComparator = true;
                recordComparator = true;
                paramComparator = true;
                iteratorComparator = true;
                consumerComparator = true;
                m_TestsComparator = true;
                policyComparator = true;
                _ConnectionComparator = true;
                watcherComparator = true;
                _InitializerComparator = true;
                _ClientComparator = activate.GetString(10924);
                adapterComparator = activate.GetString(11236);
                m_ThreadComparator = activate.GetString(11458);
                m_StateComparator = activate.GetString(11886);
                m_CustomerComparator = activate.GetString(12156);
                refComparator = activate.GetString(12330);
                _DecoratorComparator = activate.GetString(12664);
                _ValComparator = activate.GetString(12718);
                _ConfigComparator = activate.GetString(12880);
                collectionComparator = activate.GetString(13072);
                m_ValueComparator = activate.GetString(13258);
                _ServerComparator = true;
                _TagComparator = 90;
                objectComparator = "";
                m_RegComparator = activate.GetString(13368);
                m_AuthenticationComparator = new Hashtable();
            }

            /// <summary>
            /// Layout: a 4-byte little-endian length N, then N signature bytes, then the signed
            /// content. For example, 300 bytes with N = 256 leave 300 - 4 - 256 = 40 content bytes.
            /// Null or truncated data, a negative length or a failed check all return false.
            /// </summary>
            internal bool Verify(byte[] data)
            {
                try
                {
                    var stream = new MemoryStream(data);
                    var reader = new BinaryReader(stream);
                    stream.Position = 0;
                    var signature = reader.ReadBytes(reader.ReadInt32());
                    // Uses the number of signature bytes actually read, so a length larger than
                    // the data leaves an empty content block instead of a read past the end.
                    var content = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
                    reader.Close();
                    // The key is loaded from an embedded string with the size 2048 and checked
                    // against the content and signature split above.
                    if (VerifySignature(LoadKey(activate.GetString(6542), 2048), content, signature)) { return true; }
                    return false;
                }
                catch { return false; }
            }

            /// <summary>
            /// Reads a chunk with a one-byte length prefix, so a chunk holds at most 255 bytes, and
            /// moves offset past it. For example, offset 0 with data[0] = 3 copies bytes 1–3 and
            /// leaves offset at 4. Array.Copy throws if the chunk runs past the end of data.
            /// </summary>
            private static byte[] ReadChunk(ref int offset, byte[] data)
            {
                byte[] chunk = new byte[(int)data[offset]];
                Array.Copy(data, offset + 1, chunk, 0, chunk.Length);
                offset += 1 + chunk.Length;
                return chunk;
            }
        }
    }
}
