/*
 * Reads machine identity and license data for the license provider. MacHardwareIdentifier gets a
 * platform UUID through IOKit and CoreFoundation. If that fails it parses the output of a started
 * process, and failing that it uses a fixed lookup string; the first result is cached for the life
 * of the process. LockHandleFactory wraps an advapi32 registry key handle so keys can be opened,
 * created, read and written as UTF-16 strings. LicensePayload decrypts a Base64 blob and fills its
 * fields from key|value pairs, matching keys against LicenseKeys strings.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Licensing {
    internal partial class CachedLicenseProvider : LicenseProvider {
        /// <summary>
        /// Resolves one identifier string per process under a static lock. The IOKit and
        /// CoreFoundation imports load from the framework paths in the two constants, so calling
        /// them only works where those frameworks exist.
        /// </summary>
        internal class MacHardwareIdentifier {
            private const string _HelperCandidate = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
            private const string _ReponseCandidate = "/System/Library/Frameworks/IOKit.framework/IOKit";
            /// <summary>
            /// Set to true before any lookup is tried, so every later call returns the cached
            /// value, even when that value came from a fallback.
            /// </summary>
            private static bool _ParamsCandidate = false;
            /// <summary>
            /// Holds the cached identifier. It stays empty until the first GetPlatformUuid call
            /// stores the IOKit result, the parsed process output or the fixed lookup string.
            /// </summary>
            private static string m_AttributeCandidate = "";

            /// <summary>
            /// Lock object for GetPlatformUuid, so concurrent first calls cannot both run the
            /// lookup or race on the cache fields.
            /// </summary>
            private static object resolverCandidate = new object();

            [DllImport(_ReponseCandidate)]
            private extern static uint IOServiceGetMatchingService(uint p0, IntPtr p1);

            [DllImport(_ReponseCandidate)]
            private extern static IntPtr IOServiceMatching(string p0);

            [DllImport(_ReponseCandidate)]
            private extern static IntPtr IORegistryEntryCreateCFProperty(uint p0, IntPtr p1, IntPtr p2, uint p3);

            [DllImport(_ReponseCandidate)]
            private extern static int IOObjectRelease(uint p0);

            [DllImport(_HelperCandidate, CharSet = CharSet.Unicode)]
            private extern static IntPtr CFStringCreateWithCharacters(IntPtr p0, string p1, int p2);

            [DllImport(_HelperCandidate, CharSet = CharSet.Unicode)]
            private extern static IntPtr CFStringGetCharacters(IntPtr p0, CfRange p1, IntPtr p2);

            [DllImport(_HelperCandidate, CharSet = CharSet.Unicode)]
            private extern static IntPtr CFStringGetCharactersPtr(IntPtr p0);

            [DllImport(_HelperCandidate)]
            public extern static uint CFGetTypeID(IntPtr p0);

            [DllImport(_HelperCandidate)]
            public extern static uint CFStringGetTypeID();

            [DllImport(_HelperCandidate, CharSet = CharSet.Unicode)]
            private extern static int CFStringGetLength(IntPtr p0);

            /// <summary>
            /// Builds a CoreFoundation string from the UTF-16 characters of value using the default
            /// allocator (IntPtr.Zero). Its length is the .NET character count, so a null value
            /// throws before the native call.
            /// </summary>
            public static IntPtr CreateCFString(string value)
            {
                return CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);
            }

            /// <summary>
            /// Turns a CoreFoundation string into a .NET string and returns null for a zero handle.
            /// It first asks for the string's internal character pointer and copies characters out
            /// only when no such pointer is available.
            /// </summary>
            private unsafe static string ReadCFString(IntPtr cfString)
            {
                if (cfString == IntPtr.Zero) {
                    return null;
                }
                int length = CFStringGetLength(cfString);
                // CFStringGetCharactersPtr can return zero when the characters are not stored as
                // contiguous UTF-16, which sends the code to the copy path below.
                IntPtr chars = CFStringGetCharactersPtr(cfString);
                IntPtr buffer = IntPtr.Zero;
                if (chars == IntPtr.Zero) {
                    CfRange range = new CfRange(0, length);
                    // Two bytes per UTF-16 unit; for a 36-character string this allocates 72
                    // bytes, which is exactly what CFStringGetCharacters writes for the range
                    // 0..36.
                    buffer = Marshal.AllocCoTaskMem(length * 2);
                    CFStringGetCharacters(cfString, range, buffer);
                    chars = buffer;
                }
                // Copies length characters into a managed string before the temporary buffer is
                // freed, so the result does not point into native memory.
                string result = new string((char*) chars, 0, length);
                if (buffer != IntPtr.Zero) {
                    Marshal.FreeCoTaskMem(buffer);
                }
                return result;
            }

            /// <summary>
            /// Returns the cached identifier, or runs the lookup once. It tries IOKit first, then a
            /// child process whose output is parsed, then a fixed lookup string, and stores
            /// whichever succeeds.
            /// </summary>
            public static string GetPlatformUuid()
            {
                lock (resolverCandidate) {
                    if (_ParamsCandidate) {
                        return m_AttributeCandidate;
                    }
                    _ParamsCandidate = true;
                    try {
                        string uuid = string.Empty;
                        // Finds the first IOKit service matching a class name from the lookup
                        // table; a result of 0 means no match, and the property read is skipped.
                        uint service = IOServiceGetMatchingService(0, IOServiceMatching(ResourceStrings.StringLookup.KqT1ttjTA(3870)));
                        if (service != 0) {
                            // Reads one named property from the matched service as a
                            // CoreFoundation object; a zero result leaves uuid as the empty
                            // string.
                            IntPtr property = IORegistryEntryCreateCFProperty(service, CreateCFString(ResourceStrings.StringLookup.KqT1ttjTA(3918)), IntPtr.Zero, 0);
                            if (property != IntPtr.Zero) {
                                uuid = ReadCFString(property);
                            }
                            // Releases the service object in every case where one was found,
                            // whether or not the property was present.
                            IOObjectRelease(service);
                        }
                        m_AttributeCandidate = uuid;
                        // An empty or null result is turned into an exception so that the catch
                        // block below runs the process fallback instead of caching an empty string
                        // as the answer.
                        if (m_AttributeCandidate == null || m_AttributeCandidate.Length == 0) {
                            throw new Exception();
                        }
                        return uuid;
                    }
                    catch {
                        try {
                            // Runs a helper program with redirected output and no window, as the
                            // current user. Both stdout and stderr are read to the end so neither
                            // pipe can fill and block the child.
                            System.Diagnostics.Process process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ResourceStrings.StringLookup.KqT1ttjTA(3966)) { Arguments = ResourceStrings.StringLookup.KqT1ttjTA(3974), CreateNoWindow = true, RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true, UserName = Environment.UserName, UseShellExecute = false });
                            string output = process.StandardOutput.ReadToEnd();
                            process.StandardError.ReadToEnd();
                            if (output == null) {
                                output = "";
                            }
                            // Only output that contains the same property name used in the IOKit
                            // query is trusted; otherwise the code falls through to the fixed
                            // value.
                            if (output.IndexOf(ResourceStrings.StringLookup.KqT1ttjTA(3918)) >= 0) {
                                string[] parts = output.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                // Takes the last space-separated token of the whole output and
                                // strips quotes and line breaks; a final token of "AB-12"\n
                                // becomes AB-12.
                                m_AttributeCandidate = parts[parts.Length - 1].Trim(new char[] { '"', '\r', '\n' });
                                return m_AttributeCandidate;
                            }
                        }
                        catch {
                        }
                        // Reached when IOKit gave nothing and the process failed, threw or printed
                        // no matching text. The cached value becomes a fixed lookup string.
                        m_AttributeCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4120);
                        return m_AttributeCandidate;
                    }
                }
            }
        }

        /// <summary>
        /// Field names and other constants, each resolved once from the lookup table when the class
        /// is first used. LicensePayload.TryDecryptPayload compares decrypted keys against several
        /// of these fields by exact string equality.
        /// </summary>
        internal class LicenseKeys {
            internal static string factoryCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4128);
            internal static string _IdentifierCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4174);
            internal static string m_TagCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4190);
            internal static string m_ProductCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4240);
            internal static string m_RegistryCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4280);
            internal static string m_ProcessCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4318);
            internal static string initializerCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4350);
            internal static string m_CreatorCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4388);
            internal static string facadeCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4434);
            internal static string m_SpecificationCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4476);
            internal static string interceptorCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4518);
            internal static string _CustomerCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4556);
            internal static string _StructCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4594);
            internal static string m_RecordCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4640);
            internal static string m_DecoratorCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4674);
            internal static string m_RegCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4736);
            internal static string m_QueueCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4768);
            internal static string wrapperCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4794);
            internal static string printerCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4824);
            internal static string mapCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4848);
            internal static string paramCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4886);
            internal static string m_MerchantCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4918);
            internal static string _IssuerCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4960);
            internal static string indexerCandidate = ResourceStrings.StringLookup.KqT1ttjTA(4996);
            internal static string _ClientCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5034);
            internal static string _EventCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5068);
            internal static string _SingletonCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5104);
            internal static string methodCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5132);
            internal static string m_ParserCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5138);
            internal static string statusCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5144);
            internal static string m_DatabaseCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5150);
            internal static string m_IteratorCandidate = ResourceStrings.StringLookup.KqT1ttjTA(2242);
            internal static string annotationCandidate = ResourceStrings.StringLookup.KqT1ttjTA(2248);
            internal static string m_ExporterCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5156);
            internal static string m_ImporterCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5162);
            internal static string m_AdvisorCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5168);
            internal static string m_TokenCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5174);
            internal static string m_InterpreterCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5180);
            internal static string m_GlobalCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5186);
            internal static string _WorkerCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5192);
            internal static string systemCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5200);
        }

        /// <summary>
        /// Owns a Windows registry key handle. Every operation returns null or does nothing when
        /// not on Windows or when the handle is zero, and failures in opening or creating a key
        /// give null rather than an exception.
        /// </summary>
        internal sealed class LockHandleFactory : IDisposable {
            /// <summary>
            /// Current key handle; set to zero by ReleaseHandle, which also disables every later
            /// operation on this instance.
            /// </summary>
            private UIntPtr _ContextCandidate;
            /// <summary>
            /// Extra access bits OR'd into every open or create mask, and passed on to subkeys so
            /// they inherit them.
            /// </summary>
            private readonly int m_BroadcasterCandidate;
            /// <summary>
            /// True only for handles obtained from RegOpenKeyEx or RegCreateKeyEx; predefined roots
            /// are never closed.
            /// </summary>
            private readonly bool _ComposerCandidate;

            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            private static extern uint RegOpenKeyEx(UIntPtr p0, string p1, uint p2, int p3, out UIntPtr p4);

            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            private static extern int RegCreateKeyEx(UIntPtr p0, string p1, uint p2, string p3, uint p4, int p5, IntPtr p6, out UIntPtr p7, out uint p8);

            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            private static extern int RegQueryValueEx (UIntPtr p0, string p1, IntPtr p2, out uint p3, IntPtr p4, ref uint p5);

            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            private static extern int RegSetValueEx(UIntPtr p0, string p1, uint p2, uint p3, IntPtr p4, uint p5);

            [DllImport("advapi32.dll")]
            private static extern int RegCloseKey(UIntPtr p0);

            private LockHandleFactory(UIntPtr handle, int viewFlags, bool ownsHandle)
            {
                _ContextCandidate = handle;
                m_BroadcasterCandidate = viewFlags;
                _ComposerCandidate = ownsHandle;
            }

            internal static CachedLicenseProvider.LockHandleFactory FromRootValue(uint rootKey, int viewFlags)
            {
                // On 64-bit processes the root value is sign-extended through int, as predefined
                // Win32 root handles require: 0x80000001 becomes 0xFFFFFFFF80000001. On 32-bit
                // processes it is used unchanged.
                return new CachedLicenseProvider.LockHandleFactory((UIntPtr.Size == 8) ? new UIntPtr(unchecked((ulong) (int) rootKey)) : new UIntPtr(rootKey), viewFlags, false);
            }

            internal static CachedLicenseProvider.LockHandleFactory CurrentUserRoot()
            {
                return CachedLicenseProvider.LockHandleFactory.FromRootValue(0x80000001, 0);
            }

            internal static CachedLicenseProvider.LockHandleFactory ClassesRoot()
            {
                // Uses the root value held in _TaskComparator, passed through the same sign
                // extension as the other roots.
                return CachedLicenseProvider.LockHandleFactory.FromRootValue(_TaskComparator, 0);
            }

            internal static CachedLicenseProvider.LockHandleFactory UsersRoot()
            {
                return CachedLicenseProvider.LockHandleFactory.FromRootValue(0x80000003, 0);
            }

            internal static CachedLicenseProvider.LockHandleFactory LocalMachineRoot()
            {
                return CachedLicenseProvider.LockHandleFactory.FromRootValue(0x80000002, 0);
            }

            /// <summary>
            /// Opens an existing subkey. The caller owns the returned instance and should dispose
            /// it so the handle is closed.
            /// </summary>
            internal CachedLicenseProvider.LockHandleFactory OpenSubKey(string name, bool writable = false)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _ContextCandidate == UIntPtr.Zero) {
                    return null;
                }
                UIntPtr handle;
                // 0x20019 is the standard read mask; writable adds 0x20006, and 0x20019 | 0x20006
                // gives 0x2001F, the same mask CreateSubKey uses.
                int access = 0x20019 | m_BroadcasterCandidate;
                if (writable) {
                    access |= 0x20006;
                }
                // A nonzero status, such as a missing key or denied access, gives null.
                return (RegOpenKeyEx(_ContextCandidate, name, 0, access, out handle) == 0) ? new CachedLicenseProvider.LockHandleFactory(handle, m_BroadcasterCandidate, true) : null;
            }

            /// <summary>
            /// Opens the subkey, or creates it if absent, with read and write access; the
            /// disposition output is discarded, so callers cannot tell which happened.
            /// </summary>
            internal CachedLicenseProvider.LockHandleFactory CreateSubKey(string name)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _ContextCandidate == UIntPtr.Zero) {
                    return null;
                }
                UIntPtr handle;
                if (RegCreateKeyEx(_ContextCandidate, name, 0, null, 0, 0x2001F | m_BroadcasterCandidate, IntPtr.Zero, out handle, out var _) == 0) {
                    return new CachedLicenseProvider.LockHandleFactory(handle, m_BroadcasterCandidate, true);
                }
                return null;
            }

            /// <summary>
            /// Reads a string value, returning null if it is absent, not REG_SZ (type 1), or
            /// unreadable. A first call with no buffer gets the size in bytes, and the loop then
            /// reads into a buffer of that size.
            /// </summary>
            internal string GetStringValue(string name)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _ContextCandidate == UIntPtr.Zero) {
                    return null;
                }
                IntPtr ptr = IntPtr.Zero;
                try {
                    uint valueType;
                    uint size = 0;
                    // Checks the type before allocating, so non-string values never reach
                    // PtrToStringUni.
                    if (RegQueryValueEx(_ContextCandidate, name, IntPtr.Zero, out valueType, IntPtr.Zero, ref size) != 0 || valueType != 1) {
                        return null;
                    }
                    while (true) {
                        uint allocated = size;
                        // At least 2 bytes are allocated so that a zero-size value still gets a
                        // valid buffer.
                        ptr = Marshal.AllocHGlobal((int) Math.Max(allocated, 2));
                        int result = RegQueryValueEx(_ContextCandidate, name, IntPtr.Zero, out valueType, ptr, ref size);
                        // 234 is the Win32 "more data" status, meaning the value grew between
                        // calls; size now holds the new length, so the buffer is freed and the
                        // read is repeated.
                        if (result != 234 || valueType != 1) {
                            // Any other failure, a changed type, or a reported size larger than
                            // the buffer yields null.
                            if (result != 0 || valueType != 1 || size > allocated) {
                                return null;
                            }
                            // size is in bytes, so halving gives UTF-16 units; a stored "abc" with
                            // its terminator is 8 bytes, 4 units "abc\0", and trimming leaves
                            // "abc".
                            return Marshal.PtrToStringUni(ptr, (int) (size / 2)).TrimEnd('\0');
                        }
                        Marshal.FreeHGlobal(ptr);
                        ptr = IntPtr.Zero;
                    }
                }
                finally {
                    // Frees the buffer on every return path, including the early nulls inside the
                    // loop.
                    if (ptr != IntPtr.Zero) {
                        Marshal.FreeHGlobal(ptr);
                    }
                }
            }

            /// <summary>
            /// Writes value as REG_SZ and throws Win32Exception with the status code if the write
            /// fails.
            /// </summary>
            internal void SetStringValue(string name, string value)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _ContextCandidate == UIntPtr.Zero) {
                    return;
                }
                IntPtr buffer = Marshal.StringToHGlobalUni(value);
                try {
                    // The byte count includes the terminating NUL that StringToHGlobalUni appends:
                    // "abc" is (3 + 1) * 2 = 8 bytes.
                    int result = RegSetValueEx(_ContextCandidate, name, 0, 1, buffer, (uint) ((value.Length + 1) * 2));
                    if (result != 0) {
                        throw new Win32Exception(result);
                    }
                }
                finally {
                    Marshal.FreeHGlobal(buffer);
                }
            }

            /// <summary>
            /// Can be called any number of times, because the handle is zeroed after the first
            /// call.
            /// </summary>
            public void ReleaseHandle()
            {
                if (_ContextCandidate != UIntPtr.Zero) {
                    // Closes only handles this instance opened; root handles are just forgotten.
                    if (_ComposerCandidate && RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                        RegCloseKey(_ContextCandidate);
                    }
                    _ContextCandidate = UIntPtr.Zero;
                }
            }

            /// <summary>
            /// Closes the handle now and skips the finalizer, which would otherwise call
            /// ReleaseHandle again to no effect.
            /// </summary>
            public void Dispose()
            {
                ReleaseHandle();
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Backstop for instances never disposed, so an opened key handle is still closed when
            /// the object is collected.
            /// </summary>
            ~LockHandleFactory()
            {
                ReleaseHandle();
            }
        }

        internal partial class LicensePayload {
            /// <summary>
            /// Both timestamps default to local construction time; TryDecryptPayload replaces them
            /// only when the matching keys are present.
            /// </summary>
            internal DateTime _FilterCandidate = DateTime.Now;
            internal DateTime _AccountCandidate = DateTime.Now;
            internal DateTime _MappingCandidate = new DateTime(1700, 1, 1);
            internal int adapterCandidate;
            internal int tokenizerCandidate;
            /// <summary>
            /// Defaults to 1 when the payload has no status key, while the other integer fields
            /// default to 0.
            /// </summary>
            internal int _TaskCandidate = 1;
            internal ulong _StubCandidate;
            internal int m_ProxyCandidate;
            internal string m_RuleCandidate = "";
            internal bool _SetterCandidate = true;
            internal string m_CollectionCandidate = "";
            internal string m_BaseCandidate = "";
            internal int m_RepositoryCandidate;

            private string _DefinitionCandidate = "";

            /// <summary>
            /// m_RepositoryCandidate takes precedence over m_ProxyCandidate, and 0 means neither is
            /// set: with 0 and 3 the result is 3, and with 5 and 3 it is 5.
            /// </summary>
            public int EffectiveLevel()
            {
                if (m_RepositoryCandidate != 0) {
                    return m_RepositoryCandidate;
                }
                if (m_ProxyCandidate != 0) {
                    return m_ProxyCandidate;
                }
                return 0;
            }

            /// <summary>
            /// Decrypts payload with key and iv in CBC mode, then reads '|'-separated key/value
            /// pairs into the fields. Base64 and decryption errors are outside the try and throw;
            /// only parsing errors return false.
            /// </summary>
            internal bool TryDecryptPayload(string payload, byte[] key, byte[] iv)
            {
                byte[] data = Convert.FromBase64String(payload);
                // The algorithm object comes from the lookup class, and only its mode is set here.
                // Key and IV sizes must suit that algorithm or CreateDecryptor throws.
                SymmetricAlgorithm algorithm = ResourceStrings.StringLookup.TyTXRgSF4();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream((Stream) memoryStream, decryptor, CryptoStreamMode.Write);
                cryptoStream.Write(data, 0, data.Length);
                // FlushFinalBlock processes the last block and removes padding; without it the
                // final plaintext bytes would be missing from the memory stream.
                cryptoStream.FlushFinalBlock();
                data = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The plaintext is read as UTF-16 little-endian, so the encrypting side must use
                // the same encoding.
                payload = Encoding.Unicode.GetString(data, 0, data.Length);
                try {
                    string[] parts = payload.Split(new char[] { '|' });
                    // Even-indexed parts are keys and odd-indexed parts are values; an unpaired
                    // trailing part is ignored, so "a|1|b|2|c" gives two pairs. Unknown keys are
                    // skipped, and a repeated key keeps its last value.
                    for (int i = 0; i < parts.Length / 2; i++) {
                        if (parts[i * 2] == CachedLicenseProvider.LicenseKeys.methodCandidate) {
                            adapterCandidate = ParseInt(parts[i * 2 + 1]);
                            continue;
                        }
                        if (parts[i * 2] == CachedLicenseProvider.LicenseKeys.m_ParserCandidate) {
                            tokenizerCandidate = ParseInt(parts[i * 2 + 1]);
                            continue;
                        }
                        if (parts[i * 2] == CachedLicenseProvider.LicenseKeys.statusCandidate) {
                            _TaskCandidate = ParseInt(parts[i * 2 + 1]);
                            continue;
                        }
                        if (parts[i * 2] == CachedLicenseProvider.LicenseKeys.m_DatabaseCandidate) {
                            m_ProxyCandidate = ParseInt(parts[i * 2 + 1]);
                            continue;
                        }
                        if (parts[i * 2] == CachedLicenseProvider.LicenseKeys.m_IteratorCandidate) {
                            _StubCandidate = ParseULong(parts[i * 2 + 1]);
                            continue;
                        }
                        if (parts[i * 2] == CachedLicenseProvider.LicenseKeys.annotationCandidate) {
                            _FilterCandidate = ParseTimestamp(parts[i * 2 + 1]);
                            continue;
                        }
                        if (parts[i * 2] == CachedLicenseProvider.LicenseKeys.m_ExporterCandidate) {
                            _AccountCandidate = ParseTimestamp(parts[i * 2 + 1]);
                            continue;
                        }
                        if (parts[i * 2] == CachedLicenseProvider.LicenseKeys.m_AdvisorCandidate) {
                            _MappingCandidate = ParseTimestamp(parts[i * 2 + 1]);
                            continue;
                        }
                        if (parts[i * 2] == CachedLicenseProvider.LicenseKeys.m_TokenCandidate) {
                            _SetterCandidate = ParseFlag(parts[i * 2 + 1]);
                            continue;
                        }
                        if (parts[i * 2] == CachedLicenseProvider.LicenseKeys.m_ImporterCandidate) {
                            m_RuleCandidate = parts[i * 2 + 1];
                            continue;
                        }
                        if (parts[i * 2] == CachedLicenseProvider.LicenseKeys.m_InterpreterCandidate) {
                            m_CollectionCandidate = parts[i * 2 + 1];
                            continue;
                        }
                        // The string fields are copied as they are with no parsing, so they cannot
                        // fail.
                        if (parts[i * 2] == CachedLicenseProvider.LicenseKeys.m_GlobalCandidate) {
                            m_BaseCandidate = parts[i * 2 + 1];
                        }
                    }
                }
                catch {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// True only for an exact, case-sensitive match with one lookup string; any other
            /// value, including an empty string, is false.
            /// </summary>
            internal bool ParseFlag(string value)
            {
                return value == ResourceStrings.StringLookup.KqT1ttjTA(712);
            }

            /// <summary>
            /// Convert.ToInt32 returns 0 for null and throws on non-numeric or out-of-range text,
            /// which TryDecryptPayload turns into false.
            /// </summary>
            internal int ParseInt(string value)
            {
                return Convert.ToInt32(value);
            }

            /// <summary>
            /// Throws on a negative or non-numeric value, which TryDecryptPayload turns into false.
            /// </summary>
            internal ulong ParseULong(string value)
            {
                return Convert.ToUInt64(value);
            }

            /// <summary>
            /// Reads fixed positions: characters 0–3 give the year, 4–5 the month and 6–7 the day.
            /// Input shorter than 8 characters throws, as does a length from 9 to 11.
            /// </summary>
            internal DateTime ParseTimestamp(string value)
            {
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                string hour = ResourceStrings.StringLookup.KqT1ttjTA(5206);
                string minute = ResourceStrings.StringLookup.KqT1ttjTA(712);
                // With more than 8 characters, positions 8–9 give the hour and 10–11 the minute;
                // otherwise hour and minute come from lookup strings. Seconds are always 0.
                if (value.Length > 8) {
                    hour = value.Substring(8, 2);
                    minute = value.Substring(10, 2);
                }
                // A value ending in a certain lookup suffix is built as UTC and converted to local
                // time; otherwise the kind stays unspecified. Out-of-range parts such as month 13
                // throw from the DateTime constructor.
                return (value.EndsWith(ResourceStrings.StringLookup.KqT1ttjTA(5212))) ? new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime() : new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
            }
        }
    }
}
