/*
 * Wraps native registry keys, holds license-expiry state that round-trips through an encrypted
 * string, and checks RSA-signed status payloads. RegistryKeyHandle calls the native key functions
 * directly; every member except Dispose and the finalizer first checks that the process runs on
 * Windows and the handle is open, and returns null or does nothing otherwise.
 * ExpiryState.Serialize joins its fields into key/value text, encrypts it with a CBC cipher from
 * ProtectionHelper and Base64-encodes it. TryLoad reverses this with the same key and IV bytes, so
 * both calls must get identical key material. EncryptedStatusLoader sets defaults and verifies a
 * length-prefixed payload against an RSA signature.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
    internal partial class CipherLicenseProvider : LicenseProvider
    {
        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            /// <summary>
            /// Opens the predefined root that the native API identifies by this constant, with no
            /// extra access flags.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            internal static RegistryKeyHandle UsersRoot() => FromPredefinedKey(2147483651u, 0);

            /// <summary>
            /// Same as UsersRoot but for the other predefined root constant, again with no extra
            /// access flags.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            internal static RegistryKeyHandle LocalMachineRoot() => FromPredefinedKey(2147483650u, 0);

            internal RegistryKeyHandle OpenSubKey(string l, bool u = false)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || stateRef == UIntPtr.Zero)
                {
                    return null;
                }

                UIntPtr y;
                // The base read access mask is combined with this handle's _ContextRef flags, and
                // those flags are passed on to the child. Keys opened from this one therefore keep
                // the same extra access bits.
                int z = 131097 | _ContextRef;
                if (u)
                {
                    // Requesting write access adds the write rights on top of the read mask rather
                    // than replacing it, so a writable key can still be read.
                    z |= 131078;
                }

                // A non-zero status means the key is missing or access was denied; both give null,
                // so callers cannot tell the two cases apart.
                if (RegOpenKeyEx(stateRef, l, 0u, z, out y) == 0)
                {
                    return new RegistryKeyHandle(y, _ContextRef, true);
                }

                return null;
            }

            internal RegistryKeyHandle CreateSubKey(string l)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || stateRef == UIntPtr.Zero)
                {
                    return null;
                }

                UIntPtr u;
                uint y;
                // Creates the key if it is absent or opens it if present, with combined read and
                // write rights plus _ContextRef. The disposition output y is ignored, so the
                // caller cannot tell whether the key is new.
                if (RegCreateKeyEx(stateRef, l, 0u, null, 0u, 131103 | _ContextRef, IntPtr.Zero, out u, out y) == 0)
                {
                    return new RegistryKeyHandle(u, _ContextRef, true);
                }

                return null;
            }

            internal string ReadStringValue(string l)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || stateRef == UIntPtr.Zero)
                {
                    return null;
                }

                IntPtr u = IntPtr.Zero;
                try
                {
                    uint y;
                    uint z = 0u;
                    // The first query passes no buffer, so it only reports the value's type in y
                    // and its byte size in z. Values of any type other than 1 are refused, because
                    // the rest of the method reads the bytes as UTF-16 text.
                    if (RegQueryValueEx(stateRef, l, IntPtr.Zero, out y, IntPtr.Zero, ref z) != 0 || y != 1)
                    {
                        return null;
                    }

                    while (true)
                    {
                        uint ab = z;
                        // Allocates at least 2 bytes so a zero-length value still gets a valid
                        // buffer. checked throws OverflowException if the reported size does not
                        // fit in an int.
                        u = Marshal.AllocHGlobal(checked((int)Math.Max(ab, 2u)));
                        int ac = RegQueryValueEx(stateRef, l, IntPtr.Zero, out y, u, ref z);
                        // Status 234 with type 1 means the value grew between the two queries. z
                        // then holds the new size, and the loop frees the buffer and retries with
                        // that size.
                        if (ac != 234 || y != 1)
                        {
                            // z is rejected if it is larger than the allocated size ab, so the
                            // conversion below never reads past the buffer.
                            if (ac != 0 || y != 1 || z > ab)
                            {
                                return null;
                            }

                            // z is a byte count, so z/2 gives UTF-16 characters; any trailing NULs
                            // are trimmed. Example: "ab" stored with its terminator is 6 bytes,
                            // giving 3 chars "ab\0" and the result "ab".
                            return Marshal.PtrToStringUni(u, (int)(z / 2u)).TrimEnd(default(char));
                        }

                        // The pointer is cleared after freeing, so the finally block never frees
                        // this buffer a second time.
                        Marshal.FreeHGlobal(u);
                        u = IntPtr.Zero;
                    }
                }
                finally
                {
                    // Frees a buffer still held when the method returns normally or throws.
                    if (u != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(u);
                    }
                }
            }

            internal void WriteStringValue(string l, string u)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || stateRef == UIntPtr.Zero)
                {
                    return;
                }

                IntPtr y = Marshal.StringToHGlobalUni(u);
                try
                {
                    // The byte count includes the terminating NUL that StringToHGlobalUni writes.
                    // For "abc", (3+1)*2 gives 8 bytes, and the value is written as type 1.
                    int z = RegSetValueEx(stateRef, l, 0u, 1u, y, checked((uint)((u.Length + 1) * 2)));
                    if (z != 0)
                    {
                        // Unlike the other members, a failed write throws Win32Exception carrying
                        // the native status code instead of failing silently.
                        throw new Win32Exception(z);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(y);
                }
            }

            public void Close()
            {
                if (stateRef != UIntPtr.Zero)
                {
                    // The native key is closed only when _GetterRef is set and the process runs on
                    // Windows; otherwise the handle is only marked closed.
                    if (_GetterRef && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        RegCloseKey(stateRef);
                    }

                    // Zeroing the handle makes repeated Close calls, and Close from the finalizer
                    // after an explicit close, do nothing.
                    stateRef = UIntPtr.Zero;
                }
            }

            public void Dispose()
            {
                Close();
                // After an explicit dispose the key is already released, so the finalizer is
                // skipped.
                GC.SuppressFinalize(this);
            }

            ~RegistryKeyHandle()
            {
                // Releases the native key if the owner never called Dispose.
                Close();
            }
        }

        /// <summary>
        /// Expiry and usage data whose fields map one-to-one onto the keys in TryLoad and
        /// Serialize. listRef is only a working buffer for Serialize.
        /// </summary>
        internal class ExpiryState
        {
            internal DateTime valueRef;
            internal DateTime m_IndexerRef;
            internal DateTime _ProccesorRef;
            internal int _PublisherRef;
            internal int _ConsumerRef;
            internal int m_FieldRef;
            internal ulong m_VisitorRef;
            internal int _ExceptionRef;
            internal string issuerRef;
            internal bool m_InvocationRef;
            internal string _ExporterRef;
            internal string m_TagRef;
            internal int paramsRef;
            private string listRef;

            /// <summary>
            /// Returns paramsRef if it is non-zero, otherwise _ExceptionRef, otherwise 0. Zero
            /// therefore means "not set", and a nonzero paramsRef takes precedence.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            public int EffectiveLevel()
            {
                if (paramsRef != 0)
                {
                    return paramsRef;
                }

                if (_ExceptionRef != 0)
                {
                    return _ExceptionRef;
                }

                return 0;
            }

            public ExpiryState()
            {
                // These defaults stay in place for any key that a later TryLoad does not find in
                // the decrypted text.
                valueRef = DateTime.Now;
                m_IndexerRef = DateTime.Now;
                // A fixed date far in the past is the default until a loaded value replaces it.
                _ProccesorRef = new DateTime(1700, 1, 1);
                m_FieldRef = 1;
                issuerRef = "";
                m_InvocationRef = true;
                _ExporterRef = "";
                m_TagRef = "";
                listRef = "";
            }

            internal bool TryLoad(string l, byte[] u, byte[] y)
            {
                // Base64 decoding and decryption run outside the try block. Bad Base64, a wrong
                // key or IV, or bad padding therefore throws to the caller instead of returning
                // false.
                byte[] array = Convert.FromBase64String(l);
                SymmetricAlgorithm symmetricAlgorithm = Encryption.ProtectionHelper.CreateSymmetricAlgorithm();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(u, y);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(array, 0, array.Length);
                cryptoStream.FlushFinalBlock();
                byte[] array2 = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The decrypted bytes are read as UTF-16 text, matching the encoding Serialize
                // uses before encrypting.
                l = Encoding.Unicode.GetString(array2, 0, array2.Length);
                try
                {
                    // Even-indexed parts are treated as keys and the next part as their value. A
                    // trailing unpaired part is dropped by Length/2, unknown keys are skipped, and
                    // a repeated key overwrites the earlier value.
                    string[] array3 = l.Split('|');
                    for (int i = 0; i < array3.Length / 2; i++)
                    {
                        if (array3[i * 2] == CipherLicenseProvider.LicenseKeys.m_MapRef)
                        {
                            // A number that is malformed or out of range throws inside the try
                            // block, so TryLoad returns false. Fields assigned before the failing
                            // pair keep their new values.
                            _PublisherRef = ParseInt(array3[i * 2 + 1]);
                            continue;
                        }

                        if (array3[i * 2] == CipherLicenseProvider.LicenseKeys._ServerRef)
                        {
                            _ConsumerRef = ParseInt(array3[i * 2 + 1]);
                            continue;
                        }

                        if (array3[i * 2] == CipherLicenseProvider.LicenseKeys._ManagerRef)
                        {
                            m_FieldRef = ParseInt(array3[i * 2 + 1]);
                            continue;
                        }

                        if (array3[i * 2] == CipherLicenseProvider.LicenseKeys.queueRef)
                        {
                            _ExceptionRef = ParseInt(array3[i * 2 + 1]);
                            continue;
                        }

                        if (array3[i * 2] == CipherLicenseProvider.LicenseKeys.definitionRef)
                        {
                            m_VisitorRef = ParseULong(array3[i * 2 + 1]);
                            continue;
                        }

                        if (array3[i * 2] == CipherLicenseProvider.LicenseKeys._AdapterRef)
                        {
                            valueRef = ParseDate(array3[i * 2 + 1]);
                            continue;
                        }

                        if (array3[i * 2] == CipherLicenseProvider.LicenseKeys.m_TestsRef)
                        {
                            m_IndexerRef = ParseDate(array3[i * 2 + 1]);
                            continue;
                        }

                        if (array3[i * 2] == CipherLicenseProvider.LicenseKeys.m_ComposerRef)
                        {
                            _ProccesorRef = ParseDate(array3[i * 2 + 1]);
                            continue;
                        }

                        if (array3[i * 2] == CipherLicenseProvider.LicenseKeys._FacadeRef)
                        {
                            m_InvocationRef = ParseFlag(array3[i * 2 + 1]);
                            continue;
                        }

                        if (array3[i * 2] == CipherLicenseProvider.LicenseKeys.m_PoolRef)
                        {
                            issuerRef = array3[i * 2 + 1];
                            continue;
                        }

                        if (array3[i * 2] == CipherLicenseProvider.LicenseKeys._ThreadRef)
                        {
                            _ExporterRef = array3[i * 2 + 1];
                            continue;
                        }

                        // The last known key uses an inverted test, so any key that matched none
                        // of the earlier ones also skips to the next pair.
                        if (array3[i * 2] != CipherLicenseProvider.LicenseKeys.m_CodeRef)
                        {
                            continue;
                        }

                        m_TagRef = array3[i * 2 + 1];
                    }
                }
                catch
                {
                    return false;
                }

                return true;
            }

            internal bool ParseFlag(string l)
            {
                // Only an exact match with resource string 712 gives true; any other text,
                // including differently cased text, gives false. AppendValue writes the same
                // string for true.
                if (l == Encryption.ProtectionHelper.DecryptResourceString(712))
                {
                    return true;
                }

                return false;
            }

            internal int ParseInt(string l)
            {
                // Convert.ToInt32 uses the current culture; a null string gives 0, and non-numeric
                // text throws FormatException.
                return Convert.ToInt32(l);
            }

            internal ulong ParseULong(string l)
            {
                return Convert.ToUInt64(l);
            }

            internal DateTime ParseDate(string l)
            {
                // Expects yyyyMMdd followed optionally by HHmm. Example: "202403151230" gives
                // 2024-03-15 12:30 with seconds always 0.
                string text = l.Substring(0, 4);
                string text2 = l.Substring(4, 2);
                string text3 = l.Substring(6, 2);
                string text4 = Encryption.ProtectionHelper.DecryptResourceString(5206);
                string text5 = Encryption.ProtectionHelper.DecryptResourceString(712);
                // Any length above 8 makes Substring read up to index 12, so a string of 9 to 11
                // characters throws ArgumentOutOfRangeException. Without a time part, hour and
                // minute come from the default strings set above.
                if (l.Length > 8)
                {
                    text4 = l.Substring(8, 2);
                    text5 = l.Substring(10, 2);
                }

                // A value ending in the resource-string suffix is built as UTC and converted to
                // local time; any other value is taken as local time already.
                if (l.EndsWith(Encryption.ProtectionHelper.DecryptResourceString(5212)))
                {
                    return new DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), 0, DateTimeKind.Utc).ToLocalTime();
                }

                return new DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), 0);
            }

            internal string Serialize(byte[] l, byte[] u)
            {
                // Resetting the buffer keeps repeated calls from adding to the previous result. It
                // also makes the first AppendField skip the leading separator.
                listRef = "";
                AppendField(CipherLicenseProvider.LicenseKeys.m_MapRef);
                AppendValue(_PublisherRef);
                AppendField(CipherLicenseProvider.LicenseKeys._ServerRef);
                AppendValue(_ConsumerRef);
                AppendField(CipherLicenseProvider.LicenseKeys._ManagerRef);
                AppendValue(m_FieldRef);
                AppendField(CipherLicenseProvider.LicenseKeys.queueRef);
                AppendValue(_ExceptionRef);
                AppendField(CipherLicenseProvider.LicenseKeys.definitionRef);
                AppendValue(m_VisitorRef);
                AppendField(CipherLicenseProvider.LicenseKeys._AdapterRef);
                AppendValue(valueRef);
                AppendField(CipherLicenseProvider.LicenseKeys.m_TestsRef);
                AppendValue(m_IndexerRef);
                AppendField(CipherLicenseProvider.LicenseKeys.m_ComposerRef);
                AppendValue(_ProccesorRef);
                AppendField(CipherLicenseProvider.LicenseKeys._FacadeRef);
                AppendValue(m_InvocationRef);
                AppendField(CipherLicenseProvider.LicenseKeys.m_PoolRef);
                AppendValue(issuerRef);
                AppendField(CipherLicenseProvider.LicenseKeys._ThreadRef);
                AppendValue(_ExporterRef);
                AppendField(CipherLicenseProvider.LicenseKeys.m_CodeRef);
                AppendValue(m_TagRef);
                // The text is encoded as UTF-16 so that TryLoad, which decodes with
                // Encoding.Unicode, recovers it exactly.
                byte[] bytes = Encoding.Unicode.GetBytes(listRef);
                SymmetricAlgorithm symmetricAlgorithm = Encryption.ProtectionHelper.CreateSymmetricAlgorithm();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                // l is the key and u the IV. They must be the same bytes later passed to TryLoad
                // as u and y.
                ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(l, u);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(bytes, 0, bytes.Length);
                cryptoStream.FlushFinalBlock();
                byte[] array = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // listRef ends up holding the Base64 ciphertext, not the plain text, until the
                // next call resets it.
                listRef = Convert.ToBase64String(array);
                return listRef;
            }

            internal void AppendField(string l)
            {
                // A separator goes before every field name except the first, so the text never
                // starts with a separator.
                if (listRef.Length > 0)
                {
                    listRef += Encryption.ProtectionHelper.DecryptResourceString(5222);
                }

                listRef += l;
            }

            internal void AppendValue(object l)
            {
                // A value is always preceded by a separator, because a field name always comes
                // before it.
                listRef += Encryption.ProtectionHelper.DecryptResourceString(5222);
                if (l is int)
                {
                    listRef += l.ToString();
                    return;
                }

                if (l is DateTime)
                {
                    // Writes year, month, day, hour and minute with the resource format strings.
                    // Seconds are dropped, which matches ParseDate always setting seconds to 0.
                    listRef = listRef + ((DateTime)l).Year.ToString(Encryption.ProtectionHelper.DecryptResourceString(5228)) + ((DateTime)l).Month.ToString(Encryption.ProtectionHelper.DecryptResourceString(5236)) + ((DateTime)l).Day.ToString(Encryption.ProtectionHelper.DecryptResourceString(5236)) + ((DateTime)l).Hour.ToString(Encryption.ProtectionHelper.DecryptResourceString(5236)) + ((DateTime)l).Minute.ToString(Encryption.ProtectionHelper.DecryptResourceString(5236));
                    return;
                }

                if (l is ulong)
                {
                    listRef += l.ToString();
                    return;
                }

                if (l is string)
                {
                    listRef += l;
                    return;
                }

                if (l is bool)
                {
                    if ((bool)l)
                    {
                        listRef += Encryption.ProtectionHelper.DecryptResourceString(712);
                        return;
                    }

                    listRef += Encryption.ProtectionHelper.DecryptResourceString(5206);
                    return;
                }

                // Any type other than int, DateTime, ulong, string or bool throws, as does null,
                // because no type test matches it.
                throw new Exception(Encryption.ProtectionHelper.DecryptResourceString(5244));
            }
        }

        internal partial class EncryptedStatusLoader
        {
            internal string m_MerchantRef;
            internal ArrayList orderRef;
            internal bool m_PageRef;
            internal bool m_HelperRef;
            internal bool _CandidateRef;
            internal bool m_ModelRef;
            internal bool _CreatorRef;
            internal bool taskRef;
            internal string _TestRef;
            internal string m_TokenizerRef;
            internal bool m_MappingRef;
            internal bool m_SetterRef;
            internal bool authenticationRef;
            internal bool infoRef;
            internal bool serviceRef;
            internal bool importerRef;
            internal bool writerRef;
            internal bool baseRef;
            internal bool m_AnnotationRef;
            internal string m_StubRef;
            internal bool m_MockRef;
            internal bool m_InstanceRef;
            internal bool registryRef;
            internal string comparatorRef;
            internal bool _ClassRef;
            internal int dispatcherRef;
            internal string m_TokenRef;
            internal int _PrototypeRef;
            internal int _ReaderRef;
            internal bool _EventRef;
            internal bool broadcasterRef;
            internal int _RecordRef;
            internal bool _DecoratorRef;
            internal DateTime _ProcessRef;
            internal bool databaseRef;
            internal int m_ProducerRef;
            internal bool policyRef;
            internal int _BridgeRef;
            internal bool _CollectionRef;
            internal int m_ObjectRef;
            internal bool _StructRef;
            internal int m_ItemRef;
            internal bool _RuleRef;
            internal bool workerRef;
            internal bool errorRef;
            internal bool _ProductRef;
            internal bool m_ConfigurationRef;
            internal bool rulesRef;
            internal bool procRef;
            internal bool _TemplateInterpreter;
            internal bool m_AlgoInterpreter;
            internal bool singletonInterpreter;
            internal bool refInterpreter;
            internal bool m_InterpreterInterpreter;
            internal bool m_DicInterpreter;
            internal bool m_CallbackInterpreter;
            internal bool m_MapperInterpreter;
            internal bool _StrategyInterpreter;
            internal bool m_PropertyInterpreter;
            internal string m_AdvisorInterpreter;
            internal string serializerInterpreter;
            internal string m_AttributeInterpreter;
            internal string m_ClientInterpreter;
            internal string utilsInterpreter;
            internal string containerInterpreter;
            internal string m_AccountInterpreter;
            internal string m_MessageInterpreter;
            internal string m_ObserverInterpreter;
            internal string m_RequestInterpreter;
            internal string m_GlobalInterpreter;
            internal bool _WatcherInterpreter;
            internal int filterInterpreter;
            internal string _CustomerInterpreter;
            internal string factoryInterpreter;
            internal Hashtable proxyInterpreter;
            internal static CustomRsaAlgorithm m_StatusInterpreter;

            /// <summary>
            /// Sets the defaults that stand until other code fills these fields from loaded data.
            /// Neither the constructor nor any method shown here assigns m_StatusInterpreter.
            /// </summary>
            public EncryptedStatusLoader()
            {
                m_MerchantRef = "";
                orderRef = new ArrayList();
                m_PageRef = true;
                m_HelperRef = true;
                _TestRef = "";
                m_TokenizerRef = "";
                authenticationRef = true;
                importerRef = true;
                m_StubRef = "";
                m_MockRef = true;
                comparatorRef = Encryption.ProtectionHelper.DecryptResourceString(5280);
                dispatcherRef = 28;
                m_TokenRef = CipherLicenseProvider.LicenseKeys.configRef;
                _PrototypeRef = 5;
                _RecordRef = 31;
                // The default date is one day after construction, taken from local time.
                _ProcessRef = DateTime.Now.AddDays(1.0);
                m_ProducerRef = 20;
                _BridgeRef = 10;
                m_ObjectRef = 60;
                m_ItemRef = 1;
                workerRef = true;
                errorRef = true;
                _ProductRef = true;
                m_ConfigurationRef = true;
                rulesRef = true;
                procRef = true;
                _TemplateInterpreter = true;
                m_AlgoInterpreter = true;
                singletonInterpreter = true;
                refInterpreter = true;
                m_InterpreterInterpreter = true;
                m_DicInterpreter = true;
                m_MapperInterpreter = true;
                _StrategyInterpreter = true;
                m_PropertyInterpreter = true;
                m_AdvisorInterpreter = Encryption.ProtectionHelper.DecryptResourceString(5298);
                serializerInterpreter = Encryption.ProtectionHelper.DecryptResourceString(5610);
                m_AttributeInterpreter = Encryption.ProtectionHelper.DecryptResourceString(5832);
                m_ClientInterpreter = Encryption.ProtectionHelper.DecryptResourceString(6260);
                utilsInterpreter = Encryption.ProtectionHelper.DecryptResourceString(6530);
                containerInterpreter = Encryption.ProtectionHelper.DecryptResourceString(6704);
                m_AccountInterpreter = Encryption.ProtectionHelper.DecryptResourceString(7038);
                m_MessageInterpreter = Encryption.ProtectionHelper.DecryptResourceString(7092);
                m_ObserverInterpreter = Encryption.ProtectionHelper.DecryptResourceString(7254);
                m_RequestInterpreter = Encryption.ProtectionHelper.DecryptResourceString(7446);
                m_GlobalInterpreter = Encryption.ProtectionHelper.DecryptResourceString(7632);
                _WatcherInterpreter = true;
                filterInterpreter = 90;
                _CustomerInterpreter = "";
                factoryInterpreter = Encryption.ProtectionHelper.DecryptResourceString(7742);
                proxyInterpreter = new Hashtable();
            }

            internal bool VerifySignature(byte[] l)
            {
                try
                {
                    // The expected layout is a little-endian Int32 length N, then N payload bytes,
                    // then the signature filling the rest of the buffer.
                    MemoryStream memoryStream = new MemoryStream(l);
                    BinaryReader binaryReader = new BinaryReader(memoryStream);
                    memoryStream.Position = 0L;
                    int count = binaryReader.ReadInt32();
                    byte[] array = binaryReader.ReadBytes(count);
                    // The signature length is the total length minus the 4-byte prefix and the
                    // payload. Example: 300 bytes with N=40 leaves 300-4-40=256 bytes, the size of
                    // a 2048-bit RSA signature.
                    byte[] signature = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - array.Length));
                    binaryReader.Close();
                    // The public key is built from resource string 820 at 2048 bits and checked
                    // against the payload bytes.
                    if (CipherLicenseProvider.VerifyRsaSignature(CipherLicenseProvider.CreateRsaKey(Encryption.ProtectionHelper.DecryptResourceString(820), 2048), signature, array))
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
            /// Reads a chunk whose length is the single byte at offset l, so a chunk holds 0 to 255
            /// bytes. It returns those bytes and moves l past them. Example: with u = {3,a,b,c,...}
            /// and l=0, it returns {a,b,c} and sets l to 4.
            /// </summary>
            private static byte[] ReadChunk(ref int l, byte[] u)
            {
                byte[] array = new byte[u[l]];
                // If the length byte claims more bytes than remain in u, Array.Copy throws. An
                // offset l past the end throws when the length byte is read.
                Array.Copy(u, l + 1, array, 0, array.Length);
                l = l + 1 + array.Length;
                return array;
            }
        }
    }
}
