/*
 * Reads a machine serial number on macOS through IOKit and CoreFoundation, wraps Windows registry
 * keys in a disposable handle, holds a table of lookup strings, and decrypts and parses a stored
 * license record. SerialNumberReader caches its answer under a lock, so the native lookup and its
 * process-based fallback run at most once per process. LicenseStorePaths fills its static strings
 * once from Resources.StringLookup.KqT1ttjTA, and LicenseData.LoadEncryptedData compares decrypted
 * keys against twelve of them to decide which field each value sets. RegistryHandle methods return
 * null or do nothing off Windows or after Close, so callers must check every result.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
namespace Licensing
{
    internal partial class LicenseKeyProvider : LicenseProvider
    {
#pragma warning disable IDE1006

        /// <summary>
        /// Static, process-wide reader whose result is computed once and then served from the
        /// cached fields for every later call.
        /// </summary>
        internal class SerialNumberReader
        {

            /// <summary>
            /// Set to true before the lookup is tried, so a failed attempt is never retried and
            /// later calls return whatever fallback value was stored.
            /// </summary>
            private static bool _serialRead;

            private static string _serialNumber;

            /// <summary>
            /// The DllImport attributes below spell out the same paths as literals, so changing
            /// this constant or IOKitLibrary alone does not change which library is loaded.
            /// </summary>
            private const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

            private const string IOKitLibrary = "/System/Library/Frameworks/IOKit.framework/IOKit";

            /// <summary>
            /// Guards _serialRead and _serialNumber together, so concurrent first callers cannot
            /// both run the native lookup or the external process.
            /// </summary>
            private static object _syncRoot;

            /// <summary>
            /// Sets the cache to the unread state before any P/Invoke method of this class can run.
            /// </summary>
            static SerialNumberReader()
            {
                _serialRead = false;
                _serialNumber = "";
                _syncRoot = new object();
            }

            /// <summary>
            /// Passing 0 as masterPort selects the default IOKit port; the call returns 0 when no
            /// service matches the dictionary.
            /// </summary>
            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
            private static extern uint IOServiceGetMatchingService(uint masterPort, IntPtr matching);

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
            private static extern IntPtr IOServiceMatching([MarshalAs(UnmanagedType.LPStr)]string name);

            /// <summary>
            /// Returns a new CoreFoundation object for the named property, or zero when the entry
            /// has no such property.
            /// </summary>
            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
            private static extern IntPtr IORegistryEntryCreateCFProperty(uint entry, IntPtr key, IntPtr allocator, uint options);

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
            private static extern int IOObjectRelease(uint obj);

            /// <summary>
            /// CharSet.Unicode marshals the managed string as UTF-16, which matches the UniChar
            /// buffer CoreFoundation expects, so length counts UTF-16 code units.
            /// </summary>
            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringCreateWithCharacters(IntPtr allocator, string chars, int length);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringGetCharacters(IntPtr str, CharRange range, IntPtr buffer);

            /// <summary>
            /// Returns a pointer into the string's own UTF-16 storage when it keeps one, or zero
            /// when the characters must be copied out with CFStringGetCharacters.
            /// </summary>
            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringGetCharactersPtr(IntPtr str);

            /// <summary>
            /// CFGetTypeID and CFStringGetTypeID let a caller compare a CoreFoundation object's
            /// type against the string type before treating it as a string.
            /// </summary>
            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
            public static extern uint CFGetTypeID(IntPtr cf);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
            public static extern uint CFStringGetTypeID();

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
            private static extern int CFStringGetLength(IntPtr str);

            /// <summary>
            /// Builds a CFString with the default allocator (IntPtr.Zero), which GetSerialNumber
            /// uses as the registry property key.
            /// </summary>
            public static IntPtr CreateCFString(string text) { return CFStringCreateWithCharacters(IntPtr.Zero, text, text.Length); }

            /// <summary>
            /// Converts a CFString to a managed string, taking the direct character pointer when
            /// available and otherwise copying the characters into a temporary unmanaged buffer.
            /// </summary>
            private unsafe static string ReadCFString(IntPtr str)
            {
                // A zero reference yields null rather than an exception.
                if (str == IntPtr.Zero)
                {
                    return null;
                }

                int length = CFStringGetLength(str);
                IntPtr chars = CFStringGetCharactersPtr(str);
                IntPtr buffer = IntPtr.Zero;
                if (chars == IntPtr.Zero)
                {
                    CharRange range = new CharRange(0, length);
                    // Each UTF-16 unit is two bytes, so a string of 12 units needs a 24-byte
                    // buffer.
                    buffer = Marshal.AllocCoTaskMem(length * 2);
                    CFStringGetCharacters(str, range, buffer);
                    chars = buffer;
                }

                // The managed string copies the characters, so the temporary buffer can be
                // released right after.
                string result = new string((char*)chars, 0, length);
                // Only the buffer allocated here is freed; a pointer from CFStringGetCharactersPtr
                // belongs to the CFString.
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(buffer);
                }

                return result;
            }

            /// <summary>
            /// Under the lock, returns the cached value or marks the read done, then asks IOKit for
            /// a service matching KqT1ttjTA(5022) and reads its KqT1ttjTA(5070) property; an empty
            /// or null result throws into the catch. The fallback runs KqT1ttjTA(5118) with
            /// arguments KqT1ttjTA(5126) and, if stdout contains the property name, keeps the last
            /// space-separated word with quotes and line breaks trimmed, so a line ending in
            /// "ABC123" followed by a newline yields ABC123. Any failure there is swallowed and
            /// KqT1ttjTA(5272) is cached instead.
            /// </summary>
            public static string GetSerialNumber() { lock (_syncRoot) { if (_serialRead) { return _serialNumber; } _serialRead = true; try { string serial = string.Empty; uint service = IOServiceGetMatchingService(0, IOServiceMatching(Resources.StringLookup.KqT1ttjTA(5022))); if (service != 0) { IntPtr property = IORegistryEntryCreateCFProperty(service, CreateCFString(Resources.StringLookup.KqT1ttjTA(5070)), IntPtr.Zero, 0); if (property != IntPtr.Zero) { serial = ReadCFString(property); } IOObjectRelease(service); } _serialNumber = serial; if (_serialNumber == null || _serialNumber.Length == 0) { throw new Exception(); } return serial; } catch { try { System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(Resources.StringLookup.KqT1ttjTA(5118)); startInfo.Arguments = Resources.StringLookup.KqT1ttjTA(5126); startInfo.CreateNoWindow = true; startInfo.RedirectStandardOutput = true; startInfo.RedirectStandardError = true; startInfo.RedirectStandardInput = true; startInfo.UserName = Environment.UserName; startInfo.UseShellExecute = false; System.Diagnostics.Process process = System.Diagnostics.Process.Start(startInfo); string output = process.StandardOutput.ReadToEnd(); process.StandardError.ReadToEnd(); if (output == null) { output = ""; } if (output.IndexOf(Resources.StringLookup.KqT1ttjTA(5070)) >= 0) { string[] words = output.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries); _serialNumber = words[words.Length - 1].Trim(new char[] { '"', '\r', '\n' }); return _serialNumber; } } catch { } _serialNumber = Resources.StringLookup.KqT1ttjTA(5272); return _serialNumber; } } }
        }

        /// <summary>
        /// Static string table loaded once; LicenseData.LoadEncryptedData matches twelve of these
        /// entries as field keys, so their values and the record's keys must agree.
        /// </summary>
        internal class LicenseStorePaths
        {

            internal static string m_RequestReg;

            internal static string tagReg;

            internal static string _AdapterReg;

            internal static string m_BaseReg;

            internal static string m_DicReg;

            internal static string classReg;

            internal static string visitorReg;

            internal static string m_RuleReg;

            internal static string m_RecordReg;

            internal static string m_ProxyReg;

            internal static string mapperReg;

            internal static string messageReg;

            internal static string _ManagerReg;

            internal static string _IteratorReg;

            internal static string m_AlgoReg;

            internal static string m_RoleReg;

            internal static string m_ParamsReg;

            internal static string listReg;

            internal static string _ParserReg;

            internal static string _BroadcasterReg;

            internal static string m_InstanceReg;

            internal static string _ValReg;

            internal static string reponseReg;

            internal static string paramReg;

            internal static string _DescriptorReg;

            internal static string _ComposerReg;

            internal static string _ProcessReg;

            internal static string _ResolverReg;

            internal static string m_CandidateReg;

            internal static string _EventReg;

            internal static string structReg;

            internal static string _ConsumerReg;

            internal static string m_ObjectReg;

            internal static string globalReg;

            internal static string _ThreadReg;

            internal static string _RefReg;

            internal static string m_StrategyReg;

            internal static string m_ReaderReg;

            internal static string dispatcherReg;

            internal static string queueReg;

            internal static string tokenReg;

            /// <summary>
            /// Runs before first access to any field, so every entry is set before
            /// LoadEncryptedData compares decrypted keys against it.
            /// </summary>
            static LicenseStorePaths()
            {
                m_RequestReg = Resources.StringLookup.KqT1ttjTA(5280);
                tagReg = Resources.StringLookup.KqT1ttjTA(5326);
                _AdapterReg = Resources.StringLookup.KqT1ttjTA(5342);
                m_BaseReg = Resources.StringLookup.KqT1ttjTA(5392);
                m_DicReg = Resources.StringLookup.KqT1ttjTA(5432);
                classReg = Resources.StringLookup.KqT1ttjTA(5470);
                visitorReg = Resources.StringLookup.KqT1ttjTA(5502);
                m_RuleReg = Resources.StringLookup.KqT1ttjTA(5540);
                m_RecordReg = Resources.StringLookup.KqT1ttjTA(5586);
                m_ProxyReg = Resources.StringLookup.KqT1ttjTA(5628);
                mapperReg = Resources.StringLookup.KqT1ttjTA(5670);
                messageReg = Resources.StringLookup.KqT1ttjTA(5708);
                _ManagerReg = Resources.StringLookup.KqT1ttjTA(5746);
                _IteratorReg = Resources.StringLookup.KqT1ttjTA(5792);
                m_AlgoReg = Resources.StringLookup.KqT1ttjTA(5826);
                m_RoleReg = Resources.StringLookup.KqT1ttjTA(5888);
                m_ParamsReg = Resources.StringLookup.KqT1ttjTA(5920);
                listReg = Resources.StringLookup.KqT1ttjTA(5946);
                _ParserReg = Resources.StringLookup.KqT1ttjTA(5976);
                _BroadcasterReg = Resources.StringLookup.KqT1ttjTA(6000);
                m_InstanceReg = Resources.StringLookup.KqT1ttjTA(6038);
                _ValReg = Resources.StringLookup.KqT1ttjTA(6070);
                reponseReg = Resources.StringLookup.KqT1ttjTA(6112);
                paramReg = Resources.StringLookup.KqT1ttjTA(6148);
                _DescriptorReg = Resources.StringLookup.KqT1ttjTA(6186);
                _ComposerReg = Resources.StringLookup.KqT1ttjTA(6220);
                _ProcessReg = Resources.StringLookup.KqT1ttjTA(6256);
                // _ResolverReg through dispatcherReg are the keys LoadEncryptedData recognises;
                // changing any of these lookups changes which license field a stored pair fills.
                _ResolverReg = Resources.StringLookup.KqT1ttjTA(6284);
                m_CandidateReg = Resources.StringLookup.KqT1ttjTA(6290);
                _EventReg = Resources.StringLookup.KqT1ttjTA(6296);
                structReg = Resources.StringLookup.KqT1ttjTA(6302);
                _ConsumerReg = Resources.StringLookup.KqT1ttjTA(3394);
                m_ObjectReg = Resources.StringLookup.KqT1ttjTA(3400);
                globalReg = Resources.StringLookup.KqT1ttjTA(6308);
                _ThreadReg = Resources.StringLookup.KqT1ttjTA(6314);
                _RefReg = Resources.StringLookup.KqT1ttjTA(6320);
                m_StrategyReg = Resources.StringLookup.KqT1ttjTA(6326);
                m_ReaderReg = Resources.StringLookup.KqT1ttjTA(6332);
                dispatcherReg = Resources.StringLookup.KqT1ttjTA(6338);
                queueReg = Resources.StringLookup.KqT1ttjTA(6344);
                tokenReg = Resources.StringLookup.KqT1ttjTA(6352);
            }
        }

        /// <summary>
        /// Wraps a raw registry key value; _ownsHandle separates predefined root keys, which are
        /// never closed, from keys opened or created here, which Close, Dispose or the finalizer
        /// release.
        /// </summary>
        internal sealed class RegistryHandle : IDisposable
        {

            /// <summary>
            /// Zero means closed or never valid, and every method checks it before calling into
            /// advapi32.
            /// </summary>
            private nuint _handle;

            /// <summary>
            /// OR'ed into each access mask and passed on to every child handle, so subkeys open in
            /// the same registry view as their parent.
            /// </summary>
            private readonly int _viewFlags;

            private readonly bool _ownsHandle;

            [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
            private static extern uint RegOpenKeyEx(nuint key, string subKey, uint options, int samDesired, out nuint result);

            [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
            private static extern int RegCreateKeyEx(nuint key, string subKey, uint reserved,
                    [MarshalAs(UnmanagedType.LPTStr)] string className, uint options, int samDesired,
                    IntPtr securityAttributes, out nuint result, out uint disposition);

            [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
            private static extern int RegQueryValueEx(nuint key, string valueName, IntPtr reserved, out uint type, IntPtr data, ref uint dataSize);

            [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
            private static extern int RegSetValueEx(nuint key, string valueName, uint reserved, uint type, IntPtr data, uint dataSize);

            [DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
            private static extern int RegCloseKey(nuint key);

            private RegistryHandle(nuint handle, int viewFlags, bool ownsHandle) { _handle = handle; _viewFlags = viewFlags; _ownsHandle = ownsHandle; }

            /// <summary>
            /// Predefined keys are negative 32-bit values widened to pointer size, so on 64-bit the
            /// value is sign-extended: 0x80000001 becomes (int)-2147483647 and then
            /// 0xFFFFFFFF80000001; on 32-bit it is used unchanged. The result is never owned.
            /// </summary>
            internal static RegistryHandle FromHandleValue(uint handleValue, int viewFlags)
            { return new RegistryHandle(nuint.Size == 8 ? new nuint((ulong)(int)handleValue) : new nuint(handleValue), viewFlags, false); }

            /// <summary>
            /// 0x80000001 is HKEY_CURRENT_USER; Users and LocalMachine below use HKEY_USERS
            /// (0x80000003) and HKEY_LOCAL_MACHINE (0x80000002), all with no view flags.
            /// </summary>
            internal static RegistryHandle CurrentUser() { return FromHandleValue(0x80000001u, 0); }

            /// <summary>
            /// Uses issuerSchema as the raw handle value, with no view flags and no ownership.
            /// </summary>
            internal static RegistryHandle ClassesRoot() { return FromHandleValue(issuerSchema, 0); }

            internal static RegistryHandle Users() { return FromHandleValue(0x80000003u, 0); }

            internal static RegistryHandle LocalMachine() { return FromHandleValue(0x80000002u, 0); }

            /// <summary>
            /// Opens with KEY_READ (0x20019), adding KEY_WRITE (0x20006) when writable, and returns
            /// an owned child handle on status 0 or null on any error, off Windows, or from a
            /// closed handle.
            /// </summary>
            internal RegistryHandle OpenSubKey(string name, bool writable = false) { if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _handle == nuint.Zero) { return null; } nuint subKey; int access = 131097 | _viewFlags; if (writable) { access |= 131078; } if (RegOpenKeyEx(_handle, name, 0, access, out subKey) == 0) { return new RegistryHandle(subKey, _viewFlags, true); } return null; }

            internal RegistryHandle CreateSubKey(string name)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _handle == nuint.Zero)
                {
                    return null;
                }

                // 131103 is 0x2001F, KEY_READ and KEY_WRITE combined; RegCreateKeyEx opens the key
                // if it already exists, and the disposition saying which happened is ignored.
                if (RegCreateKeyEx(_handle, name, 0, null, 0, 131103 | _viewFlags, IntPtr.Zero, out nuint subKey, out uint disposition) == 0)
                {
                    return new RegistryHandle(subKey, _viewFlags, true);
                }

                return null;
            }

            /// <summary>
            /// Queries once with no buffer to learn type and size, accepts only REG_SZ (type 1),
            /// then loops allocating and reading until the value fits, since the stored value can
            /// grow between calls.
            /// </summary>
            internal string GetStringValue(string name)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _handle == nuint.Zero)
                {
                    return null;
                }

                IntPtr buffer = IntPtr.Zero;
                try
                {
                    uint type, size = 0u;
                    if (RegQueryValueEx(_handle, name, IntPtr.Zero, out type, IntPtr.Zero, ref size) != 0 || type != 1u)
                    {
                        return null;
                    }

                    while (true)
                    {
                        uint allocated = size;
                        // At least two bytes are allocated so an empty value still gets a valid
                        // buffer; checked makes a size above int.MaxValue throw OverflowException.
                        buffer = Marshal.AllocHGlobal(checked((int)Math.Max(allocated, 2u)));
                        int status = RegQueryValueEx(_handle, name, IntPtr.Zero, out type, buffer, ref size);
                        // Status 234 (ERROR_MORE_DATA) with type 1 means the buffer was too small
                        // and size now holds the needed length, so the loop frees and retries.
                        if (status != 234 || type != 1u)
                        {
                            // Rejects any other error, a type change, or a reported size larger
                            // than the buffer actually allocated.
                            if (status != 0 || type != 1u || size > allocated)
                            {
                                return null;
                            }

                            // Size is in bytes, so "abc" stored with its terminator is 8 bytes,
                            // giving 4 characters; TrimEnd then drops the trailing nulls to leave
                            // "abc".
                            return Marshal.PtrToStringUni(buffer, (int)(size / 2u)).TrimEnd('\0');
                        }

                        // Reset to zero so the finally block does not free the same buffer again.
                        Marshal.FreeHGlobal(buffer);
                        buffer = IntPtr.Zero;
                    }
                }
                finally
                {
                    if (buffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(buffer);
                    }
                }
            }

            /// <summary>
            /// Writes the string as REG_SZ, does nothing off Windows or on a closed handle, and
            /// throws Win32Exception carrying the status when the write fails.
            /// </summary>
            internal void SetStringValue(string name, string value)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _handle == nuint.Zero)
                {
                    return;
                }

                IntPtr data = Marshal.StringToHGlobalUni(value);
                try
                {
                    // The byte count includes the terminating null: "abc" is (3 + 1) * 2 = 8
                    // bytes.
                    int status = RegSetValueEx(_handle, name, 0u, 1u, data, checked((uint)((value.Length + 1) * 2)));
                    if (status != 0)
                    {
                        throw new System.ComponentModel.Win32Exception(status);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(data);
                }
            }

            /// <summary>
            /// Safe to call more than once; only owned keys are passed to RegCloseKey, and zeroing
            /// the handle makes later calls return null or do nothing.
            /// </summary>
            public void Close()
            {

                if (_handle != nuint.Zero)
                {
                    if (_ownsHandle && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        RegCloseKey(_handle);
                    }

                    _handle = nuint.Zero;
                }
            }

            /// <summary>
            /// Closing here makes the finalizer unnecessary, so it is suppressed.
            /// </summary>
            public void Dispose() { Close(); GC.SuppressFinalize(this); }

            /// <summary>
            /// Releases an owned key that was never disposed.
            /// </summary>
            ~RegistryHandle() { Close(); }
        }

        internal partial class LicenseData
        {

            /// <summary>
            /// _StatusReg, m_ListenerReg and wrapperReg are filled by ParseDate from the
            /// m_ObjectReg, globalReg and _RefReg keys; the constructor's values stand when a key
            /// is absent.
            /// </summary>
            internal DateTime _StatusReg;

            internal DateTime m_ListenerReg;

            internal DateTime wrapperReg;

            /// <summary>
            /// m_PrinterReg, policyReg, m_IssuerReg and _SystemReg come from the _ResolverReg,
            /// m_CandidateReg, _EventReg and structReg keys through ParseInt.
            /// </summary>
            internal int m_PrinterReg;

            internal int policyReg;

            internal int m_IssuerReg;

            /// <summary>
            /// Parsed with ParseULong from the _ConsumerReg key.
            /// </summary>
            internal ulong _ProductReg;

            internal int _SystemReg;

            internal string m_ExceptionReg;

            /// <summary>
            /// Set by ParseFlag from the m_StrategyReg key and true by default.
            /// </summary>
            internal bool m_RepositoryReg;

            internal string _PropertyReg;

            internal string _DecoratorReg;

            /// <summary>
            /// Read first by EffectiveLevel, which prefers it over _SystemReg when nonzero.
            /// </summary>
            internal int watcherReg;

            private string contextReg;

            /// <summary>
            /// Returns watcherReg if nonzero, else _SystemReg, else 0; with watcherReg 0 and
            /// _SystemReg 3 the result is 3.
            /// </summary>
            public int EffectiveLevel() { if (watcherReg != 0) { return watcherReg; } else if (_SystemReg != 0) { return _SystemReg; } return 0; }

            /// <summary>
            /// Defaults apply to any field whose key is missing from the decrypted record, for
            /// example m_IssuerReg stays 1 and wrapperReg stays at the year 1700.
            /// </summary>
            public LicenseData() { _StatusReg = DateTime.Now; m_ListenerReg = DateTime.Now; wrapperReg = new DateTime(1700, 1, 1); m_IssuerReg = 1; m_ExceptionReg = ""; m_RepositoryReg = true; _PropertyReg = ""; _DecoratorReg = ""; contextReg = ""; }

            /// <summary>
            /// Base64-decodes, CBC-decrypts with the algorithm from
            /// Resources.StringLookup.TyTXRgSF4 and the caller's key and iv, reads the plaintext as
            /// UTF-16, then assigns fields from alternating key|value pairs. Only errors while
            /// parsing pairs return false; decoding and decryption errors propagate to the caller.
            /// </summary>
            internal bool LoadEncryptedData(string data, byte[] key, byte[] iv)
            {
                // Throws FormatException for text that is not valid Base64; this is outside the
                // try, so it is not turned into false.
                byte[] encrypted = Convert.FromBase64String(data);
                SymmetricAlgorithm algorithm = Resources.StringLookup.TyTXRgSF4();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                MemoryStream buffer = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(buffer, decryptor, CryptoStreamMode.Write);
                cryptoStream.Write(encrypted, 0, encrypted.Length);
                // Processes the final block; a wrong key or iv usually surfaces here as a
                // CryptographicException, also outside the try.
                cryptoStream.FlushFinalBlock();
                byte[] plain = buffer.ToArray();
                buffer.Close();
                cryptoStream.Close();
                // The plaintext must be UTF-16 little-endian bytes, since Encoding.Unicode decodes
                // it.
                data = System.Text.Encoding.Unicode.GetString(plain, 0, plain.Length);
                try
                {
                    string[] parts = data.Split(new char[] { '|' });
                    // Pairs are counted as parts.Length / 2, so "a|1|b|2|c" gives two pairs and
                    // the trailing "c" is ignored; unknown keys are skipped, and a repeated key
                    // lets its later value win.
                    for (int i = 0; i < parts.Length / 2; i++)
                    {
                        if (parts[i * 2] == LicenseKeyProvider.LicenseStorePaths._ResolverReg)
                        {
                            // A non-numeric value throws FormatException, caught below as false;
                            // fields assigned from earlier pairs keep their new values.
                            m_PrinterReg = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == LicenseKeyProvider.LicenseStorePaths.m_CandidateReg)
                        {
                            policyReg = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == LicenseKeyProvider.LicenseStorePaths._EventReg)
                        {
                            m_IssuerReg = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == LicenseKeyProvider.LicenseStorePaths.structReg)
                        {
                            _SystemReg = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == LicenseKeyProvider.LicenseStorePaths._ConsumerReg)
                        {
                            _ProductReg = ParseULong(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == LicenseKeyProvider.LicenseStorePaths.m_ObjectReg)
                        {
                            _StatusReg = ParseDate(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == LicenseKeyProvider.LicenseStorePaths.globalReg)
                        {
                            m_ListenerReg = ParseDate(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == LicenseKeyProvider.LicenseStorePaths._RefReg)
                        {
                            wrapperReg = ParseDate(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == LicenseKeyProvider.LicenseStorePaths.m_StrategyReg)
                        {
                            m_RepositoryReg = ParseFlag(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == LicenseKeyProvider.LicenseStorePaths._ThreadReg)
                        {
                            // m_ExceptionReg, _PropertyReg and _DecoratorReg take the value text
                            // as is, without parsing.
                            m_ExceptionReg = parts[i * 2 + 1];
                        }
                        else if (parts[i * 2] == LicenseKeyProvider.LicenseStorePaths.m_ReaderReg)
                        {
                            _PropertyReg = parts[i * 2 + 1];
                        }
                        else if (parts[i * 2] == LicenseKeyProvider.LicenseStorePaths.dispatcherReg)
                        {
                            _DecoratorReg = parts[i * 2 + 1];
                        }
                    }
                }
                catch { return false; }
                return true;
            }

            /// <summary>
            /// True only for an exact ordinal match with KqT1ttjTA(1838); any other text, including
            /// an empty value, gives false.
            /// </summary>
            internal bool ParseFlag(string text) { if (text == Resources.StringLookup.KqT1ttjTA(1838)) { return true; } return false; }

            /// <summary>
            /// Convert.ToInt32 returns 0 for null and throws FormatException or OverflowException
            /// for bad or out-of-range text.
            /// </summary>
            internal int ParseInt(string text) { return Convert.ToInt32(text); }

            /// <summary>
            /// Negative or too-large text throws OverflowException rather than wrapping.
            /// </summary>
            internal ulong ParseULong(string text) { return Convert.ToUInt64(text); }

            /// <summary>
            /// Reads fixed positions: characters 0-3 year, 4-5 month, 6-7 day, and when longer than
            /// eight characters 8-9 hour and 10-11 minute; seconds are always 0. Text under eight
            /// characters, or of nine to eleven, makes Substring throw ArgumentOutOfRangeException.
            /// </summary>
            internal DateTime ParseDate(string text)
            {
                string year = text.Substring(0, 4);
                string month = text.Substring(4, 2);
                string day = text.Substring(6, 2);
                // Hour and minute defaults come from lookup strings and are used only for
                // date-only text; the minute default shares index 1838 with ParseFlag.
                string hour = Resources.StringLookup.KqT1ttjTA(6358);
                string minute = Resources.StringLookup.KqT1ttjTA(1838);
                string utcSuffix = Resources.StringLookup.KqT1ttjTA(6364);
                if (text.Length > 8)
                {
                    hour = text.Substring(8, 2);
                    minute = text.Substring(10, 2);
                }

                // Text ending with utcSuffix is taken as UTC and converted with the machine's time
                // zone, so the same record gives different local times on different machines.
                if (text.EndsWith(utcSuffix))
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                else
                {
                    // Without the suffix the DateTime has Kind Unspecified and is compared as
                    // written.
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
                }
            }
        }
#pragma warning restore IDE1006
    }
}
