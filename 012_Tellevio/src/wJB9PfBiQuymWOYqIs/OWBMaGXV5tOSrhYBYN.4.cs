/*
 * Provides native registry access through a small handle wrapper, a machine identifier that is
 * looked up once and cached, and a license record that is decrypted from and re-encrypted to
 * Base64 text. The nested string table is filled once from the shared lookup. The record uses
 * those strings as field names both when parsing and when building, so both directions stay
 * consistent only while the table is unchanged. Registry use starts from a non-owning root
 * instance returned by a static factory. Subkeys opened or created from it own their native handle
 * and should be disposed. The identifier lookup tries a native query first and falls back to
 * running an external command.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace wJB9PfBiQuymWOYqIs;

[DesignTimeVisible(false)]
internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
{
    /// <summary>
    /// Every field is filled once by the static constructor from the shared string lookup, keyed by
    /// a numeric offset. The entries from _ConfigurationSetter through _TokenizerSetter are the
    /// field names of the license record below, so changing one changes both what is written and
    /// what is recognised when reading.
    /// </summary>
    internal class X386QimMirGb9lnI8o
    {
        internal static string threadDic;

        internal static string _WriterDic;

        internal static string m_ProcDic;

        internal static string merchantSetter;

        internal static string m_WrapperSetter;

        internal static string m_VisitorSetter;

        internal static string dicSetter;

        internal static string _SetterSetter;

        internal static string m_ExporterSetter;

        internal static string m_FacadeSetter;

        internal static string m_ImporterSetter;

        internal static string _AdapterSetter;

        internal static string _WorkerSetter;

        internal static string eventSetter;

        internal static string _IdentifierSetter;

        internal static string testsSetter;

        internal static string mockSetter;

        internal static string listenerSetter;

        internal static string m_FieldSetter;

        internal static string m_IssuerSetter;

        internal static string broadcasterSetter;

        internal static string m_ParameterSetter;

        internal static string requestSetter;

        internal static string m_AuthenticationSetter;

        internal static string _HelperSetter;

        internal static string taskSetter;

        internal static string rulesSetter;

        internal static string _ConfigurationSetter;

        internal static string _TagSetter;

        internal static string utilsSetter;

        internal static string _PrototypeSetter;

        internal static string tokenSetter;

        internal static string structSetter;

        internal static string _SchemaSetter;

        internal static string _ConfigSetter;

        internal static string _ManagerSetter;

        internal static string _GetterSetter;

        internal static string decoratorSetter;

        internal static string _TokenizerSetter;

        internal static string _AlgoSetter;

        internal static string m_DefinitionSetter;

        /// <summary>
        /// Runs before first access to any field, so every name is set before the record code
        /// compares against it. tokenSetter and structSetter use offsets outside the ascending run
        /// used by the other fields.
        /// </summary>
        static X386QimMirGb9lnI8o()
        {
            threadDic = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4128);
            _WriterDic = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4174);
            m_ProcDic = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4190);
            merchantSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4240);
            m_WrapperSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4280);
            m_VisitorSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4318);
            dicSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4350);
            _SetterSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4388);
            m_ExporterSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4434);
            m_FacadeSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4476);
            m_ImporterSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4518);
            _AdapterSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4556);
            _WorkerSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4594);
            eventSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4640);
            _IdentifierSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4674);
            testsSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4736);
            mockSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4768);
            listenerSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4794);
            m_FieldSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4824);
            m_IssuerSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4848);
            broadcasterSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4886);
            m_ParameterSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4918);
            requestSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4960);
            m_AuthenticationSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4996);
            _HelperSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5034);
            taskSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5068);
            rulesSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5104);
            _ConfigurationSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5132);
            _TagSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5138);
            utilsSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5144);
            _PrototypeSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5150);
            tokenSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2242);
            structSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2248);
            _SchemaSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5156);
            _ConfigSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5162);
            _ManagerSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5168);
            _GetterSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5174);
            decoratorSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5180);
            _TokenizerSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5186);
            _AlgoSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5192);
            m_DefinitionSetter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5200);
        }
    }

    /// <summary>
    /// Holds one native registry key handle. Instances from the static factories do not own their
    /// handle. Instances returned by wCdBqUbI66 and djCBtaKYJD do own theirs and should be disposed
    /// so that RegCloseKey runs.
    /// </summary>
    internal sealed class y9vuPUhw12YVMofZ0e : IDisposable
    {
        private UIntPtr strategySetter;

        private readonly int m_InitializerSetter;

        private readonly bool _SystemSetter;

        /// <summary>
        /// ownsHandle decides whether heRBccBRAx closes the handle. accessFlags is ORed into the
        /// access mask of every key opened or created from this one, so child keys inherit it.
        /// </summary>
        private y9vuPUhw12YVMofZ0e(UIntPtr keyHandle, int accessFlags, bool ownsHandle)
        {
            strategySetter = keyHandle;
            m_InitializerSetter = accessFlags;
            _SystemSetter = ownsHandle;
        }

        /// <summary>
        /// Wraps a root key value. The result never owns the handle, so disposing it closes
        /// nothing.
        /// </summary>
        internal static y9vuPUhw12YVMofZ0e YFyBItmGQi(uint rootKey, int accessFlags)
        {
            // In a 64-bit process the value is cast through int first so that it is sign-extended.
            // For example, 2147483649u becomes int -2147483647 and then 0xFFFFFFFF80000001, where
            // a plain widening would give 0x0000000080000001. In a 32-bit process the value is
            // used as is.
            UIntPtr registryKeyHandle = ((UIntPtr.Size == 8) ? new UIntPtr((ulong)(int)rootKey) : new UIntPtr(rootKey));
            return new y9vuPUhw12YVMofZ0e(registryKeyHandle, accessFlags, false);
        }

        /// <summary>
        /// Each of these four factories wraps one fixed root value with no extra access flags;
        /// rSeBuXOvKC takes its value from m_OrderDic.
        /// </summary>
        [SpecialName]
        internal static y9vuPUhw12YVMofZ0e O0RBpZrKxR()
        {
            return YFyBItmGQi(2147483649u, 0);
        }

        [SpecialName]
        internal static y9vuPUhw12YVMofZ0e rSeBuXOvKC()
        {
            return YFyBItmGQi(m_OrderDic, 0);
        }

        [SpecialName]
        internal static y9vuPUhw12YVMofZ0e vvrBF3sx51()
        {
            return YFyBItmGQi(2147483651u, 0);
        }

        [SpecialName]
        internal static y9vuPUhw12YVMofZ0e RlLB3mEXTc()
        {
            return YFyBItmGQi(2147483650u, 0);
        }

        /// <summary>
        /// Opens an existing subkey. It returns null instead of throwing on a non-Windows platform,
        /// on a closed handle, or when RegOpenKeyEx returns nonzero, so callers must check for
        /// null.
        /// </summary>
        internal y9vuPUhw12YVMofZ0e wCdBqUbI66(string subKey, bool writable = false)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || strategySetter == UIntPtr.Zero)
            {
                return null;
            }
            UIntPtr hkResult;
            // This is the base access mask combined with the inherited flags. The writable flag
            // adds further rights on top, so a read-only open never requests them.
            int samDesired = 131097 | m_InitializerSetter;
            if (writable)
            {
                samDesired |= 131078;
            }

            if (RegOpenKeyEx(strategySetter, subKey, 0u, samDesired, out hkResult) == 0)
            {
                return new y9vuPUhw12YVMofZ0e(hkResult, m_InitializerSetter, true);
            }

            return null;
        }

        /// <summary>
        /// Works like wCdBqUbI66, but RegCreateKeyEx also creates the subkey if it is missing. The
        /// disposition is not inspected, so callers cannot tell which happened. The mask 131103
        /// equals 131097 | 131078, the same rights as a writable open.
        /// </summary>
        internal y9vuPUhw12YVMofZ0e djCBtaKYJD(string subKey)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || strategySetter == UIntPtr.Zero)
            {
                return null;
            }
            UIntPtr phkResult;
            uint lpdwDisposition;
            if (RegCreateKeyEx(strategySetter, subKey, 0u, null, 0u, 131103 | m_InitializerSetter, IntPtr.Zero, out phkResult, out lpdwDisposition) == 0)
            {
                return new y9vuPUhw12YVMofZ0e(phkResult, m_InitializerSetter, true);
            }

            return null;
        }

        /// <summary>
        /// Reads a string value. The first call passes no buffer, only to learn the size and type.
        /// A missing value, or any type other than 1 (the registry string type), yields null.
        /// </summary>
        internal string FV3BYL7jZW(string valueName)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || strategySetter == UIntPtr.Zero)
            {
                return null;
            }
            IntPtr zero = IntPtr.Zero;
            try
            {
                uint lpcbData = 0u;

                if (RegQueryValueEx(strategySetter, valueName, IntPtr.Zero, out var lpType, IntPtr.Zero, ref lpcbData) != 0 || lpType != 1)
                {
                    return null;
                }

                uint lpcbDataMax;
                int num;
                // The loop copes with the value growing between calls. Error 234 means the buffer
                // was too small and lpcbData now holds the new size, so the buffer is freed and
                // reallocated. At least 2 bytes are allocated so that a zero-length value still
                // gets a real buffer.
                while (true)
                {
                    lpcbDataMax = lpcbData;
                    zero = Marshal.AllocHGlobal(checked((int)Math.Max(lpcbDataMax, 2u)));

                    num = RegQueryValueEx(strategySetter, valueName, IntPtr.Zero, out lpType, zero, ref lpcbData);
                    if (num != 234 || lpType != 1)
                    {
                        break;
                    }

                    Marshal.FreeHGlobal(zero);
                    zero = IntPtr.Zero;
                }

                // Rejects a failed read, a changed type, or a reported size larger than the
                // allocated buffer before any memory is read.
                if (num != 0 || lpType != 1 || lpcbData > lpcbDataMax)
                {
                    return null;
                }

                // lpcbData counts bytes, so halving it gives UTF-16 characters. For example, 10
                // bytes become 5 characters, and a stored "abcd\0" is trimmed to "abcd".
                return Marshal.PtrToStringUni(zero, (int)(lpcbData / 2)).TrimEnd('\0');
            }
            finally
            {
                // The finally block frees whichever buffer is current on every exit path,
                // including the early null returns.
                if (zero != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(zero);
                }
            }
        }

        /// <summary>
        /// Writes a value of type 1. It does nothing on a non-Windows platform or a closed handle,
        /// but throws Win32Exception when the native call fails.
        /// </summary>
        internal void tlbBKX5leq(string valueName, string value)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || strategySetter == UIntPtr.Zero)
            {
                return;
            }
            IntPtr intPtr = Marshal.StringToHGlobalUni(value);
            try
            {
                // The size includes the terminator that StringToHGlobalUni appends. For example,
                // "abc" gives (3 + 1) * 2 = 8 bytes.
                int num = RegSetValueEx(strategySetter, valueName, 0u, 1u, intPtr, checked((uint)((value.Length + 1) * 2)));
                if (num != 0)
                {
                    throw new Win32Exception(num);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(intPtr);
            }
        }

        /// <summary>
        /// Safe to call more than once: the handle is zeroed after the first call, so Dispose, a
        /// repeated Dispose and the finalizer cannot close it twice. Non-owned root handles are
        /// only zeroed, never closed.
        /// </summary>
        public void heRBccBRAx()
        {
            if (strategySetter != UIntPtr.Zero)
            {
                if (_SystemSetter && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    RegCloseKey(strategySetter);
                }
                strategySetter = UIntPtr.Zero;
            }
        }

        public void Dispose()
        {
            heRBccBRAx();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer covers a missed Dispose, so an owned handle is still closed.
        /// </summary>
        ~y9vuPUhw12YVMofZ0e()
        {
            heRBccBRAx();
        }

        [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
        private static extern uint RegOpenKeyEx(UIntPtr hKey, string subKey, uint options, int samDesired, out UIntPtr result);

        [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
        private static extern int RegCreateKeyEx(UIntPtr hKey, string subKey, uint reserved, string className, uint options, int samDesired, IntPtr securityAttributes, out UIntPtr result, out uint disposition);

        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
        private static extern int RegQueryValueEx(UIntPtr hKey, string valueName, IntPtr reserved, out uint type, IntPtr data, ref uint dataSize);

        [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
        private static extern int RegSetValueEx(UIntPtr hKey, string valueName, uint reserved, uint type, IntPtr data, uint dataSize);

        [DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
        private static extern int RegCloseKey(UIntPtr hKey);
    }

    internal partial class cI0h2UkyYGiDw30wlW
    {
        /// <summary>
        /// Sets the initial state: no lookup done and an empty cache. _TestDic is the lock object
        /// used by OBHXFETD52.
        /// </summary>
        static cI0h2UkyYGiDw30wlW()
        {
            m_ContextDic = false;
            _ReponseDic = "";
            _TestDic = new object();
        }

        /// <summary>
        /// A zero pointer gives null. Otherwise num is the character count. If F8dXcEUS7b gives no
        /// direct pointer, the characters are copied through WNAXKx6W6h into a temporary buffer of
        /// num * 2 bytes, using a range that starts at 0 with length num.
        /// </summary>
        private unsafe static string ReadCFString(IntPtr cfString)
        {
            if (cfString == IntPtr.Zero)
            {
                return null;
            }
            int num = VTlXuwgLJu(cfString);
            IntPtr ptr = F8dXcEUS7b(cfString);
            IntPtr intPtr = IntPtr.Zero;
            if (ptr == IntPtr.Zero)
            {
                var p1 = new wjkmySAEufmjew1dDt(0, num);
                intPtr = Marshal.AllocCoTaskMem(num * 2);
                WNAXKx6W6h(cfString, p1, intPtr);
                ptr = intPtr;
            }

            // The string constructor copies the characters, so the temporary buffer can be freed
            // right after.
            string result = new string((char*)(void*)ptr, 0, num);
            if (intPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(intPtr);
            }
            return result;
        }

        /// <summary>
        /// Returns an identifier computed once and then cached. The lock makes concurrent first
        /// callers wait. m_ContextDic is set before the attempt, so later calls return the cached
        /// value even when it came from a fallback.
        /// </summary>
        public static string OBHXFETD52()
        {
            lock (_TestDic)
            {
                if (m_ContextDic)
                {
                    return _ReponseDic;
                }

                m_ContextDic = true;
                try
                {
                    string value = string.Empty;
                    // The native path runs only for a nonzero num from TvcXxjdSea. HafXq6sVsO is
                    // called on num whether or not i4iXI2tW07 returned a value.
                    uint num = TvcXxjdSea(0u, BIBX5sB5tj(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3870)));
                    if (num != 0)
                    {
                        IntPtr intPtr = i4iXI2tW07(num, krhXYhjHdH(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3918)), IntPtr.Zero, 0u);
                        if (intPtr != IntPtr.Zero)
                        {
                            value = ReadCFString(intPtr);
                        }

                        HafXq6sVsO(num);
                    }

                    _ReponseDic = value;
                    // A null or empty result is turned into an exception on purpose, so that
                    // control moves to the process fallback in the catch block.
                    if (_ReponseDic == null || _ReponseDic.Length == 0)
                    {
                        throw new Exception();
                    }

                    return value;
                }
                catch
                {
                    try
                    {
                        // The fallback runs an external command with no window and redirected
                        // streams. Both output and error are read to the end so the child does not
                        // block on a full error pipe.
                        Process process = Process.Start(new ProcessStartInfo(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3966))
                        {
                            Arguments = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3974),
                            CreateNoWindow = true,
                            RedirectStandardOutput = true,
                            RedirectStandardError = true,
                            RedirectStandardInput = true,
                            UserName = Environment.UserName,
                            UseShellExecute = false
                        });

                        string text = process.StandardOutput.ReadToEnd();
                        process.StandardError.ReadToEnd();
                        if (text == null)
                        {
                            text = "";
                        }

                        // Only when the output contains the same name string used in the native
                        // path is the last space-separated token taken, with quotes and line ends
                        // trimmed. For example, output ending in = "ABC" followed by a newline
                        // yields ABC.
                        if (text.IndexOf(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3918)) >= 0)
                        {
                            string text2 = text.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[^1];
                            _ReponseDic = text2.Trim('"', '\r', '\n');
                            return _ReponseDic;
                        }
                    }
                    catch
                    {
                    }

                    // If both paths fail, the cache holds a fixed string from the lookup and the
                    // query is not retried.
                    _ReponseDic = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4120);
                    return _ReponseDic;
                }
            }
        }
    }

    /// <summary>
    /// A license record holding counters, dates, a flag and strings. LNUBJEmvBD fills it from
    /// encrypted text and os7BCdOY9Z writes it back out using the same name strings.
    /// </summary>
    internal class kKB9PAxQLfq7vTgbqR
    {
        /// <summary>
        /// Both dates default to construction time and are replaced only when the parsed data
        /// carries the matching name.
        /// </summary>
        internal DateTime m_ComposerSetter = DateTime.Now;

        internal DateTime m_RegistrySetter = DateTime.Now;

        /// <summary>
        /// Defaults to a far-past date until parsed data sets it.
        /// </summary>
        internal DateTime _QueueSetter = new DateTime(1700, 1, 1);

        internal int interpreterSetter;

        internal int m_BridgeSetter;

        /// <summary>
        /// Defaults to 1 rather than 0 when the data lacks this field.
        /// </summary>
        internal int m_OrderSetter = 1;

        internal ulong _ProccesorSetter;

        internal int m_ValueSetter;

        internal string _ContainerSetter = "";

        /// <summary>
        /// Defaults to true when the data lacks the flag.
        /// </summary>
        internal bool specificationSetter = true;

        internal string _CreatorSetter = "";

        internal string _RuleSetter = "";

        internal int _ModelSetter;

        /// <summary>
        /// A scratch buffer shared by os7BCdOY9Z, sx7BOWrYWE and SrPB0VK3MX. It is cleared,
        /// appended to, and finally holds the Base64 output, so one build must finish before the
        /// next starts.
        /// </summary>
        private string m_ProductSetter = "";

        /// <summary>
        /// Prefers _ModelSetter when it is nonzero, otherwise returns m_ValueSetter. The final 0 is
        /// the value m_ValueSetter has in that case anyway.
        /// </summary>
        [SpecialName]
        public int pI1BMj3JoD()
        {
            if (_ModelSetter != 0)
            {
                return _ModelSetter;
            }
            if (m_ValueSetter != 0)
            {
                return m_ValueSetter;
            }
            return 0;
        }

        /// <summary>
        /// Decrypts the Base64 data in CBC mode with the algorithm from TyTXRgSF4 and decodes the
        /// bytes as UTF-16. Bad Base64, a wrong key or IV, or bad padding throw to the caller,
        /// because only the parsing is inside the try. A value that fails numeric or date parsing
        /// returns false, with earlier fields already changed.
        /// </summary>
        internal bool LNUBJEmvBD(string data, byte[] key, byte[] iv)
        {
            byte[] array = Convert.FromBase64String(data);
            SymmetricAlgorithm symmetricAlgorithm = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.TyTXRgSF4();
            symmetricAlgorithm.Mode = CipherMode.CBC;
            ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
            cryptoStream.Write(array, 0, array.Length);
            cryptoStream.FlushFinalBlock();
            byte[] array2 = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            data = Encoding.Unicode.GetString(array2, 0, array2.Length);
            try
            {
                string[] array3 = data.Split(new char[1] { '|' });
                // Pairs are read by index. For example, "a|1|b|2|c" has 5 items, gives 2 pairs and
                // ignores the trailing "c". Unrecognised names are skipped, and a repeated name
                // keeps its last value.
                for (int i2 = 0; i2 < array3.Length / 2; i2++)
                {
                    if (array3[i2 * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._ConfigurationSetter)
                    {
                        interpreterSetter = cE0B8XuxhW(array3[i2 * 2 + 1]);
                    }
                    else if (array3[i2 * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._TagSetter)
                    {
                        m_BridgeSetter = cE0B8XuxhW(array3[i2 * 2 + 1]);
                    }
                    else if (array3[i2 * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.utilsSetter)
                    {
                        m_OrderSetter = cE0B8XuxhW(array3[i2 * 2 + 1]);
                    }
                    else if (array3[i2 * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._PrototypeSetter)
                    {
                        m_ValueSetter = cE0B8XuxhW(array3[i2 * 2 + 1]);
                    }
                    else if (array3[i2 * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.tokenSetter)
                    {
                        _ProccesorSetter = qN0BWcp7ph(array3[i2 * 2 + 1]);
                    }
                    else if (array3[i2 * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.structSetter)
                    {
                        m_ComposerSetter = ajZBE4lCBd(array3[i2 * 2 + 1]);
                    }
                    else if (array3[i2 * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._SchemaSetter)
                    {
                        m_RegistrySetter = ajZBE4lCBd(array3[i2 * 2 + 1]);
                    }
                    else if (array3[i2 * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._ManagerSetter)
                    {
                        _QueueSetter = ajZBE4lCBd(array3[i2 * 2 + 1]);
                    }
                    else if (array3[i2 * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._GetterSetter)
                    {
                        specificationSetter = cUZBd3CRXv(array3[i2 * 2 + 1]);
                    }
                    else if (array3[i2 * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._ConfigSetter)
                    {
                        _ContainerSetter = array3[i2 * 2 + 1];
                    }
                    else if (array3[i2 * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.decoratorSetter)
                    {
                        _CreatorSetter = array3[i2 * 2 + 1];
                    }
                    else if (array3[i2 * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._TokenizerSetter)
                    {
                        _RuleSetter = array3[i2 * 2 + 1];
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
        /// Returns true only on an exact match with the string SrPB0VK3MX writes for true. Anything
        /// else, including the string written for false, reads as false.
        /// </summary>
        internal bool cUZBd3CRXv(string value)
        {
            if (value == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(712))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Throws FormatException or OverflowException on bad text; inside LNUBJEmvBD these are
        /// caught and turn into a false result.
        /// </summary>
        internal int cE0B8XuxhW(string value)
        {
            return Convert.ToInt32(value);
        }

        internal ulong qN0BWcp7ph(string value)
        {
            return Convert.ToUInt64(value);
        }

        /// <summary>
        /// Reads digits by position: 0–3 year, 4–5 month, 6–7 day, and, when longer than 8
        /// characters, 8–9 hour and 10–11 minute. Seconds are always 0. Exactly 8 characters takes
        /// hour and minute from fixed strings. Fewer than 8, or 9 to 11, characters throw from
        /// Substring.
        /// </summary>
        internal DateTime ajZBE4lCBd(string value)
        {
            string s = value.Substring(0, 4);
            string s2 = value.Substring(4, 2);
            string s3 = value.Substring(6, 2);
            string s4 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5206);
            string s5 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(712);
            if (value.Length > 8)
            {
                s4 = value.Substring(8, 2);
                s5 = value.Substring(10, 2);
            }
            // A trailing marker means the fields are UTC, and the result is converted to local
            // time. Without the marker the DateTime has unspecified kind.
            if (value.EndsWith(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5212)))
            {
                return new DateTime(Convert.ToInt32(s), Convert.ToInt32(s2), Convert.ToInt32(s3), Convert.ToInt32(s4), Convert.ToInt32(s5), 0, DateTimeKind.Utc).ToLocalTime();
            }
            return new DateTime(Convert.ToInt32(s), Convert.ToInt32(s2), Convert.ToInt32(s3), Convert.ToInt32(s4), Convert.ToInt32(s5), 0);
        }

        /// <summary>
        /// Writes the name/value pairs in a fixed order using the names LNUBJEmvBD recognises, then
        /// encrypts the UTF-16 bytes with the same algorithm and CBC mode and returns Base64.
        /// LNUBJEmvBD splits on '|', so a string field containing that character would shift every
        /// later pair when read back.
        /// </summary>
        internal string os7BCdOY9Z(byte[] key, byte[] iv)
        {
            m_ProductSetter = "";
            sx7BOWrYWE(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._ConfigurationSetter);
            SrPB0VK3MX(interpreterSetter);
            sx7BOWrYWE(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._TagSetter);
            SrPB0VK3MX(m_BridgeSetter);
            sx7BOWrYWE(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.utilsSetter);
            SrPB0VK3MX(m_OrderSetter);
            sx7BOWrYWE(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._PrototypeSetter);
            SrPB0VK3MX(m_ValueSetter);
            sx7BOWrYWE(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.tokenSetter);
            SrPB0VK3MX(_ProccesorSetter);
            sx7BOWrYWE(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.structSetter);
            SrPB0VK3MX(m_ComposerSetter);
            sx7BOWrYWE(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._SchemaSetter);
            SrPB0VK3MX(m_RegistrySetter);
            sx7BOWrYWE(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._ManagerSetter);
            SrPB0VK3MX(_QueueSetter);
            sx7BOWrYWE(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._GetterSetter);
            SrPB0VK3MX(specificationSetter);
            sx7BOWrYWE(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._ConfigSetter);
            SrPB0VK3MX(_ContainerSetter);
            sx7BOWrYWE(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.decoratorSetter);
            SrPB0VK3MX(_CreatorSetter);
            sx7BOWrYWE(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._TokenizerSetter);
            SrPB0VK3MX(_RuleSetter);
            byte[] bytes = Encoding.Unicode.GetBytes(m_ProductSetter);
            SymmetricAlgorithm symmetricAlgorithm = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.TyTXRgSF4();
            symmetricAlgorithm.Mode = CipherMode.CBC;
            ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(key, iv);
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
            cryptoStream.Write(bytes, 0, bytes.Length);
            cryptoStream.FlushFinalBlock();
            byte[] array = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            m_ProductSetter = Convert.ToBase64String(array);
            return m_ProductSetter;
        }

        /// <summary>
        /// The separator goes before a name except at the very start, so the text begins with a
        /// name rather than a separator.
        /// </summary>
        internal void sx7BOWrYWE(string name)
        {
            if (m_ProductSetter.Length > 0)
            {
                m_ProductSetter += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5222);
            }
            m_ProductSetter += name;
        }

        /// <summary>
        /// Always adds the separator first, so each call yields name, separator, value. Dispatch is
        /// by runtime type with int tested first, and any other type, such as long, throws.
        /// </summary>
        internal void SrPB0VK3MX(object value)
        {
            m_ProductSetter += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5222);

            if (value is int num)
            {
                m_ProductSetter += num.ToString();
                return;
            }
            if (value is DateTime dateTime)
            {
                // Uses format strings from the lookup so that ajZBE4lCBd can read the fields back
                // by position. Seconds are dropped.
                m_ProductSetter = m_ProductSetter + dateTime.Year.ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5228)) + dateTime.Month.ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5236)) + dateTime.Day.ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5236)) + dateTime.Hour.ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5236)) + dateTime.Minute.ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5236));
                return;
            }
            if (value is ulong num2)
            {
                m_ProductSetter += num2;
                return;
            }
            if (value is string)
            {
                m_ProductSetter = m_ProductSetter + value;
                return;
            }
            if (value is bool flag)
            {
                if (flag)
                {
                    // Writes the same string that cUZBd3CRXv accepts as true, so the flag survives
                    // a write and read round trip.
                    m_ProductSetter += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(712);
                }
                else
                {
                    m_ProductSetter += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5206);
                }
                return;
            }
            throw new Exception(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5244));
        }
    }
}
