/*
 * Acts as a LicenseProvider whose GetLicense runs the core check Y9aQJ2rdx8, either inline or on a
 * BackgroundWorker, with every run serialized on the _AttributeVisitor lock and the
 * _ConnectionVisitor flag guarding against reentry. Helpers build license file paths from the
 * assembly directory and the temp directory. A seeded xorshift generator keeps its state in four
 * uint fields that every Next* method advances. VerifyLicenseBlob and TryActivateLicense send a
 * request carrying a fresh 8-byte random nonce and accept a reply only if its payload echoes that
 * nonce; on success they start a timer for periodic rechecks. On failure they set a status code
 * and, unless offlineOnly is set, route it to the Report* methods, which can show a message,
 * disable the main window and end the process.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security;
using System.Security.Cryptography;
using System.IO;
using System.Threading;
using System.Timers;
using System.Net;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal partial class AdapterInspector : LicenseProvider
    {
        /// <summary>
        /// Status 7 is set when a reply arrives but is refused: an empty reply, code 2, a failed
        /// signature, a nonce mismatch, or a throw after a reply. It is paired with
        /// ReportExpiredLicense.
        /// </summary>
        private const IntelliLock.Licensing.LicenseStatus StatusServerRejected = (IntelliLock.Licensing.LicenseStatus)7;
        /// <summary>
        /// Status 10 is set for reply code 1 or a payload whose first byte is not 0. It is paired
        /// with ReportExceptionLicense.
        /// </summary>
        private const IntelliLock.Licensing.LicenseStatus StatusMachineMismatch = (IntelliLock.Licensing.LicenseStatus)10;
        /// <summary>
        /// Status 11 is set when no usable reply is obtained. It is paired with
        /// ReportInvalidLicense.
        /// </summary>
        private const IntelliLock.Licensing.LicenseStatus StatusServerUnreachable = (IntelliLock.Licensing.LicenseStatus)11;

        #region Main Methods

        /// <summary>
        /// Sets process-wide COM security on Windows only, passing a null security descriptor and
        /// -1 for the authentication service count so COM picks them. CoInitializeSecurity must run
        /// before the process marshals any COM interface, or the call fails. Its return value is
        /// ignored, so a failure goes unnoticed.
        /// </summary>
        internal static void InitializeComSecurity()
        {
            string empty = "";
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows) && empty.Length != -1)
            {
                AdapterInspector.CoInitializeSecurity(System.IntPtr.Zero, -1, System.IntPtr.Zero, System.IntPtr.Zero, 0, 3, System.IntPtr.Zero, 0, System.IntPtr.Zero);
            }
        }

        /// <summary>
        /// Maps a small hive code to a raw root-key handle. Codes 2 and 3 use the predefined
        /// Windows values for HKEY_USERS and HKEY_LOCAL_MACHINE. Code 1 takes the static
        /// m_ImporterVisitor. Every other code, including 0 and negatives, falls to
        /// HKEY_CURRENT_USER.
        /// </summary>
        private static AdapterInspector.RegistryKeyHandle CreateLicenseHandle(int hive, int access)
        {
            uint rawHandle;
            switch (hive)
            {
                case 1:
                    rawHandle = m_ImporterVisitor;
                    break;
                case 2:
                    rawHandle = 0x80000003u;
                    break;
                case 3:
                    rawHandle = 0x80000002u;
                    break;
                default:
                    rawHandle = 0x80000001u;
                    break;
            }
            return AdapterInspector.RegistryKeyHandle.FromRawHandle(rawHandle, access);
        }

        /// <summary>
        /// Only zero versus non-zero matters for count. For example, count 5 gives 512 in a 64-bit
        /// process and 256 in a 32-bit one, and a negative count gives the same.
        /// </summary>
        private static int GetBufferSizeForPlatform(int count)
        {
            if (count == 0)
            {
                return 0;
            }
            if (!Environment.Is64BitProcess)
            {
                return 256;
            }
            return 512;
        }

        /// <summary>
        /// Always returns 0, so the test in GetLicense reduces to whether initializerVisitor is
        /// non-zero.
        /// </summary>
        private static int ReadProbeValue()
        {
            return 0;
        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            // The same lock is taken by OnLicenseWork, OnLicenseWorkCompleted and
            // EnsureInitialized, so at most one check runs at a time.
            lock (_AttributeVisitor)
            {
                IntelliLock.Licensing.EvaluationMonitor.specificationClient = true;
                // A check is already under way, or an earlier background check set the flag.
                // OnLicenseWorkCompleted never clears the flag, so after the background path every
                // later call returns here at once.
                if (_ConnectionVisitor)
                {
                    return new GuardedLicense(this, "");
                }
                _ConnectionVisitor = true;
                bool flag = true;
                // In the designer the check always runs synchronously, so the designer gets the
                // real result instead of a placeholder license.
                if (context != null && context.UsageMode == LicenseUsageMode.Designtime)
                {
                    flag = false;
                }
                // The background path returns a GuardedLicense at once. The worker blocks on the
                // lock until this method returns and releases it.
                if (ReadProbeValue() != initializerVisitor && flag == true)
                {
                    BackgroundWorker backgroundWorker = new BackgroundWorker();
                    backgroundWorker.DoWork += new DoWorkEventHandler(OnLicenseWork);
                    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnLicenseWorkCompleted);
                    // OnLicenseWork reads these arguments back by index, so their order and the
                    // bool type of the last one must be kept.
                    backgroundWorker.RunWorkerAsync(new object[]
                    {
                        context,
                        type,
                        instance,
                        allowExceptions
                    });
                    return new GuardedLicense(this, "");
                }
                // The nine trailing arguments are fixed defaults here and in the two other call
                // sites. The flag is cleared and CheckFinished is called only after the check
                // returns, so an exception leaves the flag set.
                License license = Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
                _ConnectionVisitor = false;
                IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
                return license;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. The result is stored in e.Result, but
        /// OnLicenseWorkCompleted does not read it, and any exception is captured by
        /// BackgroundWorker into e.Error instead of reaching the caller.
        /// </summary>
        private void OnLicenseWork(object sender, DoWorkEventArgs e)
        {
            object[] array = (object[])e.Argument;
            LicenseContext context = array[0] as LicenseContext;
            Type rootType = array[1] as Type;
            object instance = array[2];
            // The unboxing cast throws if the element is not a bool. GetLicense always packs a
            // bool here.
            bool allowExceptions = (bool)array[3];
            lock (_AttributeVisitor)
            {
                e.Result = Y9aQJ2rdx8(context, rootType, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
            }
        }

        /// <summary>
        /// Runs after DoWork finishes, even if it threw, so CheckFinished is reached on both
        /// outcomes of the background check.
        /// </summary>
        private void OnLicenseWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (_AttributeVisitor)
            {
                IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
            }
        }

        /// <summary>
        /// The flag is set before the check runs, so a later call returns even if this check
        /// throws. The check uses a fresh instance with a null context, this type, a boxed true as
        /// instance, and allowExceptions true.
        /// </summary>
        internal static void EnsureInitialized()
        {
            if (!m_ReaderVisitor)
            {
                m_ReaderVisitor = true;
                lock (_AttributeVisitor)
                {
                    new AdapterInspector().Y9aQJ2rdx8(null, typeof(AdapterInspector), true, true, false, false, false, "", "", null, false, false, false);
                    IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
                }
            }
        }

        #region License paths
        /// <summary>
        /// The file name is prefixed with the licensing assembly's simple name and the separator
        /// from Lookup(70). It is then formatted with the assembly directory by the pattern from
        /// Lookup(44).
        /// </summary>
        internal static string GetLicenseFilePath(string fileName)
        {
            string text = AdapterInspector.GetAssemblyDirectory(LicenseManager.CurrentContext);
            return string.Format(StringTable.CodeHelpers.Lookup(44), text, typeof(ILLicenseModule).Assembly.GetName().Name + StringTable.CodeHelpers.Lookup(70) + fileName);
        }

        /// <summary>
        /// Same as GetLicenseFilePath except that the pattern comes from Lookup(76), so the primary
        /// and backup paths differ only by that format.
        /// </summary>
        internal static string GetLicenseBackupPath(string fileName)
        {
            string text = AdapterInspector.GetAssemblyDirectory(LicenseManager.CurrentContext);
            return string.Format(StringTable.CodeHelpers.Lookup(76), text, typeof(ILLicenseModule).Assembly.GetName().Name + StringTable.CodeHelpers.Lookup(70) + fileName);
        }

        /// <summary>
        /// Uses the same pattern as GetLicenseFilePath but the user's temp directory instead of the
        /// assembly directory.
        /// </summary>
        internal static string GetTempLicensePath(string fileName)
        {
            return string.Format(StringTable.CodeHelpers.Lookup(44), Path.GetTempPath(), typeof(ILLicenseModule).Assembly.GetName().Name + StringTable.CodeHelpers.Lookup(70) + fileName);
        }

        /// <summary>
        /// Null or empty input gives an empty string without hashing. Otherwise the text is encoded
        /// with Encoding.Default and passed through xUvBH0yf5. BitConverter.ToString then renders
        /// the bytes as pairs such as "AB-01", and every occurrence of Lookup(104) is removed.
        /// </summary>
        internal static string ComputeHexHash(string text)
        {
            if (text == null || text.Length == 0)
            {
                return string.Empty;
            }
            return BitConverter.ToString(StringTable.CodeHelpers.xUvBH0yf5(Encoding.Default.GetBytes(text))).Replace(StringTable.CodeHelpers.Lookup(104), "");
        }

        /// <summary>
        /// Prefers the path reported by the designer's ITypeResolutionService. If the context is
        /// null, the service is absent or it returns null, Path.GetDirectoryName(null) yields null
        /// and the CodeBase fallback below is used.
        /// </summary>
        internal static string GetAssemblyDirectory(LicenseContext context)
        {
            string text = null;
            if (context != null)
            {
                ITypeResolutionService typeResolutionService = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
                if (typeResolutionService != null)
                {
                    text = Path.GetDirectoryName(typeResolutionService.GetPathOfAssembly(typeof(ILLicenseModule).Assembly.GetName()));
                }
            }
            if (text != null)
            {
                return text;
            }
            text = typeof(ILLicenseModule).Assembly.CodeBase;
            // A CodeBase with the Lookup(110) prefix has that prefix stripped. Otherwise the
            // module's file name is used instead.
            if (text.StartsWith(StringTable.CodeHelpers.Lookup(110)))
            {
                text = text.Replace(StringTable.CodeHelpers.Lookup(110), "");
            }
            else
            {
                text = typeof(ILLicenseModule).Module.FullyQualifiedName;
            }
            return Path.GetDirectoryName(text);
        }
        #endregion

        #region Random methods
        /// <summary>
        /// Only the first state word comes from the seed; the other three are fixed. The same seed
        /// therefore always yields the same sequence, and seed 0 still works because the other
        /// words are non-zero.
        /// </summary>
        internal void SeedRandom(int mseed)
        {
            this.refVisitor = (uint)mseed;
            this.m_ParserVisitor = 842502087u;
            this.expressionVisitor = 3579807591u;
            this._TokenVisitor = 273326509u;
        }

        /// <summary>
        /// One xorshift step: t = x ^ (x &lt;&lt; 11), the words shift down, and w = w ^ (w
        /// &gt;&gt; 19) ^ t ^ (t &gt;&gt; 8). The top bit is masked off. A result of int.MaxValue
        /// is rejected by drawing again, so the range is 0 to 2147483646.
        /// </summary>
        internal int NextInt()
        {
            uint num = this.refVisitor ^ this.refVisitor << 11;
            this.refVisitor = this.m_ParserVisitor;
            this.m_ParserVisitor = this.expressionVisitor;
            this.expressionVisitor = this._TokenVisitor;
            this._TokenVisitor = (this._TokenVisitor ^ this._TokenVisitor >> 19 ^ (num ^ num >> 8));
            uint result = this._TokenVisitor & 2147483647u;
            if (result == 2147483647u)
            {
                return this.NextInt();
            }
            return (int)result;
        }

        /// <summary>
        /// A negative scale throws; scale 0 returns 0. The 31-bit value is multiplied by
        /// _InterpreterVisitor and the scale, then truncated toward zero.
        /// </summary>
        internal int NextScaledInt(int iScale)
        {
            if (iScale < 0)
            {
                throw new Exception(StringTable.CodeHelpers.Lookup(130) + iScale.ToString() + StringTable.CodeHelpers.Lookup(156));
            }
            uint num = this.refVisitor ^ this.refVisitor << 11;
            this.refVisitor = this.m_ParserVisitor;
            this.m_ParserVisitor = this.expressionVisitor;
            this.expressionVisitor = this._TokenVisitor;
            int num2 = 2147483647 & (int)(this._TokenVisitor = (this._TokenVisitor ^ this._TokenVisitor >> 19 ^ (num ^ num >> 8)));
            return (int)((double)num2 * AdapterInspector._InterpreterVisitor * (double)iScale);
        }

        /// <summary>
        /// Any result outside [minValue, maxValue] is replaced by maxValue, so out-of-range results
        /// from floating-point rounding are clamped to the top.
        /// </summary>
        internal int NextIntInRange(int minValue, int maxValue)
        {
            int num = this.NextIntRangeCore(minValue, maxValue);
            if (num < minValue || num > maxValue)
            {
                return maxValue;
            }
            return num;
        }

        /// <summary>
        /// Throws if minValue &gt; maxValue. The state advances before the span is examined, so
        /// both branches use one step.
        /// </summary>
        private int NextIntRangeCore(int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new Exception(StringTable.CodeHelpers.Lookup(208));
            }
            uint num = this.refVisitor ^ this.refVisitor << 11;
            this.refVisitor = this.m_ParserVisitor;
            this.m_ParserVisitor = this.expressionVisitor;
            this.expressionVisitor = this._TokenVisitor;
            int num2 = maxValue - minValue;
            // The span overflows int when the range is wider than int.MaxValue. For example, min
            // -2000000000 and max 2000000000 give 4000000000, which wraps negative. This branch
            // then uses the full 32-bit word with m_AccountVisitor and a long span.
            if (num2 < 0)
            {
                return minValue + (int)((double)(this._TokenVisitor = (this._TokenVisitor ^ this._TokenVisitor >> 19 ^ (num ^ num >> 8))) * AdapterInspector.m_AccountVisitor * ((long)maxValue - (long)minValue));
            }
            // The normal case takes a 31-bit value times _InterpreterVisitor times the span. For
            // min 10 and max 20 the span is 10, giving 10 plus a truncated fraction of 10.
            int num3 = 2147483647 & (int)(this._TokenVisitor = (this._TokenVisitor ^ this._TokenVisitor >> 19 ^ (num ^ num >> 8)));
            return minValue + (int)((double)num3 * AdapterInspector._InterpreterVisitor * (double)num2);
        }

        internal double NextDouble()
        {
            uint num = this.refVisitor ^ this.refVisitor << 11;
            this.refVisitor = this.m_ParserVisitor;
            this.m_ParserVisitor = this.expressionVisitor;
            this.expressionVisitor = this._TokenVisitor;
            int num2 = 2147483647 & (int)(this._TokenVisitor = (this._TokenVisitor ^ this._TokenVisitor >> 19 ^ (num ^ num >> 8)));
            // The 31-bit value is scaled by _InterpreterVisitor, so the bounds of the result
            // depend on that factor.
            return (double)num2 * AdapterInspector._InterpreterVisitor;
        }

        /// <summary>
        /// Works on local copies of the four state words and writes them back at the end, so the
        /// fields change only after the whole buffer is filled. A null buffer throws.
        /// </summary>
        internal void FillRandomBytes(byte[] buffer)
        {
            uint num = this.refVisitor;
            uint num2 = this.m_ParserVisitor;
            uint num3 = this.expressionVisitor;
            uint num4 = this._TokenVisitor;
            int i = 0;
            uint num6;
            // The loop runs while at least four bytes remain, writing each new word low byte
            // first. For length 6, the loop fills bytes 0 to 3 and stops at i = 4 because 4 is not
            // less than 3.
            int num5 = buffer.Length - 3;
            while (i < num5)
            {
                num6 = num ^ num << 11;
                num = num2;
                num2 = num3;
                num3 = num4;
                num4 = (num4 ^ num4 >> 19 ^ (num6 ^ num6 >> 8));
                buffer[i++] = (byte)num4;
                buffer[i++] = (byte)(num4 >> 8);
                buffer[i++] = (byte)(num4 >> 16);
                buffer[i++] = (byte)(num4 >> 24);
            }
            // One extra step supplies the last one to three bytes, and its unused high bytes are
            // discarded. For length 6, bytes 4 and 5 come from this word. An empty buffer skips
            // both the loop and this tail, leaving the state unchanged.
            if (i < buffer.Length)
            {
                num6 = num ^ num << 11;
                num = num2;
                num2 = num3;
                num3 = num4;
                num4 = (num4 ^ num4 >> 19 ^ (num6 ^ num6 >> 8));
                buffer[i++] = (byte)num4;
                if (i < buffer.Length)
                {
                    buffer[i++] = (byte)(num4 >> 8);
                    if (i < buffer.Length)
                    {
                        buffer[i++] = (byte)(num4 >> 16);
                        if (i < buffer.Length)
                        {
                            buffer[i] = (byte)(num4 >> 24);
                        }
                    }
                }
            }
            this.refVisitor = num;
            this.m_ParserVisitor = num2;
            this.expressionVisitor = num3;
            this._TokenVisitor = num4;
        }

        /// <summary>
        /// Returns the full 32-bit word after one step, with no masking.
        /// </summary>
        internal uint NextUInt()
        {
            uint num = this.refVisitor ^ this.refVisitor << 11;
            this.refVisitor = this.m_ParserVisitor;
            this.m_ParserVisitor = this.expressionVisitor;
            this.expressionVisitor = this._TokenVisitor;
            return this._TokenVisitor = (this._TokenVisitor ^ this._TokenVisitor >> 19 ^ (num ^ num >> 8));
        }

        /// <summary>
        /// Like NextInt but without rejection, so int.MaxValue can be returned.
        /// </summary>
        internal int NextPositiveInt()
        {
            uint num = this.refVisitor ^ this.refVisitor << 11;
            this.refVisitor = this.m_ParserVisitor;
            this.m_ParserVisitor = this.expressionVisitor;
            this.expressionVisitor = this._TokenVisitor;
            return 2147483647 & (int)(this._TokenVisitor = (this._TokenVisitor ^ this._TokenVisitor >> 19 ^ (num ^ num >> 8)));
        }

        /// <summary>
        /// Generates one word and then hands out its bits one per call. _InterceptorVisitor is a
        /// mask that shifts right on each call. When the mask reaches 1, a new word is drawn and
        /// the mask restarts from m_ImporterVisitor. The result is true when the masked bit is
        /// zero.
        /// </summary>
        internal bool NextBit()
        {
            if (this._InterceptorVisitor == 1u)
            {
                uint num = this.refVisitor ^ this.refVisitor << 11;
                this.refVisitor = this.m_ParserVisitor;
                this.m_ParserVisitor = this.expressionVisitor;
                this.expressionVisitor = this._TokenVisitor;
                this._AttrVisitor = (this._TokenVisitor = (this._TokenVisitor ^ this._TokenVisitor >> 19 ^ (num ^ num >> 8)));
                this._InterceptorVisitor = AdapterInspector.m_ImporterVisitor;
                return (this._AttrVisitor & this._InterceptorVisitor) == 0u;
            }
            return (this._AttrVisitor & (this._InterceptorVisitor = this._InterceptorVisitor >> 1)) == 0u;
        }

        private void NoOp()
        {
        }

        /// <summary>
        /// Timer handler that compares the current time with the previous tick in 100-nanosecond
        /// FILETIME units. 10000000 units is one second, so ticks less than a second apart end the
        /// process with exit code 1. For example, ticks 0.4 s apart terminate it; the current time
        /// is stored for the next comparison.
        /// </summary>
        private static void OnClockCheckElapsed(object cP, ElapsedEventArgs cS)
        {
            if (Math.Abs(DateTime.Now.ToFileTimeUtc() - AdapterInspector.m_HelperVisitor.ToFileTimeUtc()) < 10000000L)
            {
                AdapterInspector.TerminateProcess(GetCurrentProcess(), 1);
            }
            AdapterInspector.m_HelperVisitor = DateTime.Now;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Out-of-range windows return false instead of throwing. A length of 0 with in-range
        /// starts returns true.
        /// </summary>
        private static bool BytesMatchAt(byte[] a, byte[] b, int aStart, int bStart, int length)
        {
            if (aStart + length > a.Length || bStart + length > b.Length)
            {
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                if (a[aStart + i] != b[bStart + i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the message held in settings.m_PageSingleton; ReportExpiredLicense instead uses the
        /// fixed text from Lookup(274).
        /// </summary>
        private static void ReportInvalidLicense(AdapterInspector.LicenseState settings)
        {
            AdapterInspector.HandleLicenseFailure(settings, settings.m_PageSingleton);
        }

        private static void ReportExpiredLicense(AdapterInspector.LicenseState settings)
        {
            AdapterInspector.HandleLicenseFailure(settings, StringTable.CodeHelpers.Lookup(274));
        }

        /// <summary>
        /// clientSingleton decides whether anything is shown, and infoWatcher decides whether the
        /// response is hard. With both set, the method may start a 30-second watcher timer,
        /// disables the main window, and shows the message before the process is terminated.
        /// LicenseExpiredCall runs in every case.
        /// </summary>
        private static void HandleLicenseFailure(AdapterInspector.LicenseState settings, string message)
        {
            if (settings.clientSingleton)
            {
                if (settings.infoWatcher)
                {
                    if (AdapterInspector.m_BroadcasterVisitor)
                    {
                        // The new timer replaces whatever the static _InfoSingleton held; its
                        // first tick waits _BaseVisitor milliseconds.
                        AdapterInspector.InfoWatcherHost._InfoSingleton = new System.Threading.Timer(new System.Threading.TimerCallback(new AdapterInspector.InfoWatcherHost().OnTimerTick), null, AdapterInspector._BaseVisitor, 30000);
                    }
                    try
                    {
                        // EnableWindow is Win32-only. A process with no main window has a zero
                        // handle, and any exception here is swallowed so the message and
                        // termination still happen.
                        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                        {
                            AdapterInspector.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch
                    {
                    }
                }
                AdapterInspector.ShowMessage(message);
            }
            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
            // Termination depends only on infoWatcher, so it happens even when clientSingleton
            // suppressed the message.
            if (settings.infoWatcher)
            {
                try
                {
                    AdapterInspector.TerminateProcess(AdapterInspector.GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Same sequence as HandleLicenseFailure, but gated by m_ExceptionSingleton and using the
        /// message in _GlobalSingleton. LicenseExpiredCall and the infoWatcher termination still
        /// run when that flag is false.
        /// </summary>
        private static void ReportExceptionLicense(AdapterInspector.LicenseState settings)
        {
            if (settings.m_ExceptionSingleton)
            {
                string licenseMessage = settings._GlobalSingleton;
                if (settings.infoWatcher)
                {
                    if (AdapterInspector.m_BroadcasterVisitor)
                    {
                        AdapterInspector.InfoWatcherHost._InfoSingleton = new System.Threading.Timer(new System.Threading.TimerCallback(new AdapterInspector.InfoWatcherHost().OnTimerTick), null, AdapterInspector._BaseVisitor, 30000);
                    }
                    try
                    {
                        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                        {
                            AdapterInspector.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch
                    {
                    }
                }
                AdapterInspector.ShowMessage(licenseMessage);
            }
            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
            if (settings.infoWatcher)
            {
                try
                {
                    AdapterInspector.TerminateProcess(AdapterInspector.GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Writes a tag-length-value field: the type byte, a two-byte little-endian length, then
        /// UTF-8 bytes. Null, empty or all-whitespace values write nothing. For example, "PC-01"
        /// writes 01 05 00 followed by the five bytes.
        /// </summary>
        private static void WriteTaggedString(Stream s, byte fieldType, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            value = value.Trim();
            if (value.Length == 0)
            {
                return;
            }
            // The value is cut to 128 UTF-16 characters, so its UTF-8 form is at most 384 bytes
            // and the two-byte length cannot overflow.
            if (value.Length > 128)
            {
                value = value.Substring(0, 128);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            s.WriteByte(fieldType);
            s.WriteByte((byte)(bytes.Length & 255));
            s.WriteByte((byte)(bytes.Length >> 8 & 255));
            s.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Returns the prefix unchanged unless settings.candidateWatcher is set, and on any
        /// failure. Otherwise it appends a 4-byte marker, a version byte of 1, a two-byte
        /// little-endian length, and the tagged machine name and user name.
        /// </summary>
        private static byte[] AppendMachineTag(byte[] prefix, AdapterInspector.LicenseState settings)
        {
            if (prefix == null || settings == null || !settings.candidateWatcher)
            {
                return prefix;
            }
            try
            {
                string empty = string.Empty;
                string empty2 = string.Empty;
                // A failure to read either name leaves it empty, and WriteTaggedString then omits
                // that field. The block is empty only if both names are missing.
                try
                {
                    empty = Environment.MachineName;
                }
                catch
                {
                }
                try
                {
                    empty2 = Environment.UserName;
                }
                catch
                {
                }
                byte[] array;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    AdapterInspector.WriteTaggedString(memoryStream, 1, empty);
                    AdapterInspector.WriteTaggedString(memoryStream, 2, empty2);
                    array = memoryStream.ToArray();
                }
                // An empty block adds no tag at all. The 65535 cap keeps the length within the two
                // bytes written below.
                if (array.Length == 0 || array.Length > 65535)
                {
                    return prefix;
                }
                byte[] array2 = new byte[prefix.Length + 7 + array.Length];
                Array.Copy(prefix, 0, array2, 0, prefix.Length);
                int num = prefix.Length;
                array2[num++] = 73;
                array2[num++] = 76;
                array2[num++] = 70;
                array2[num++] = 77;
                array2[num++] = 1;
                array2[num++] = (byte)(array.Length & 255);
                array2[num++] = (byte)(array.Length >> 8 & 255);
                Array.Copy(array, 0, array2, num, array.Length);
                return array2;
            }
            catch
            {
                return prefix;
            }
        }

        /// <summary>
        /// Sends a request through LicenseFileReader and checks the reply. A valid reply is
        /// decrypted, its signature verified and its nonce matched, and then a PeriodicLicenseCheck
        /// timer is started. Returns true only on that path; every other path sets
        /// licenseStatusValue and, unless offlineOnly, reports through myVars.
        /// </summary>
        internal static bool VerifyLicenseBlob(byte[] licenseBytes1, byte[] licenseBytes2, byte[] hashBytes, AdapterInspector.LicenseState settings, AdapterInspector.LicenseState myVars, ref IntelliLock.Licensing.LicenseStatus licenseStatusValue, bool offlineOnly)
        {
            // The flag is true once any reader call succeeded. The catch block uses it to tell "no
            // reply" from "bad reply".
            bool flag = false;
            bool result;
            try
            {
                byte[] array = new byte[8];
                // The 8 random bytes form a nonce that the signed reply must echo at payload
                // offset 1. This stops an old reply from being accepted again.
                RandomNumberGenerator.Fill(array);
                ulong num = BitConverter.ToUInt64(array, 0);
                // The identity string is the computed license key unless GetVersionTag returns a
                // non-empty value other than Lookup(576). The identity is sent as UTF-16.
                byte[] array2 = Encoding.Unicode.GetBytes(AdapterInspector.ComputeLicenseKey(true, true, true, true, true, true, true));
                string text = AdapterInspector.GetVersionTag();
                if (text != null && text.Length > 0 && text != StringTable.CodeHelpers.Lookup(576))
                {
                    array2 = Encoding.Unicode.GetBytes(text);
                }
                byte[] bytes = BitConverter.GetBytes(hashBytes.Length);
                // Request layout: byte 0 is 0, bytes 1 to 8 are the nonce, byte 9 is the identity
                // length, bytes 10 to 13 are the hash length as Int32, then the identity and the
                // hash. For a 40-byte identity and a 32-byte hash that is 14 + 40 + 32 = 86 bytes.
                byte[] array3 = new byte[14 + array2.Length + hashBytes.Length];
                array3[0] = 0;
                Array.Copy(array, 0, array3, 1, 8);
                // Convert.ToByte throws for identities over 255 bytes. The catch block then
                // reports the request as unreachable.
                array3[9] = Convert.ToByte(array2.Length);
                Array.Copy(bytes, 0, array3, 10, 4);
                Array.Copy(array2, 0, array3, 14, array2.Length);
                Array.Copy(hashBytes, 0, array3, 14 + array2.Length, hashBytes.Length);
                array3 = AdapterInspector.AppendMachineTag(array3, settings);
                byte[] array4 = null;
                string text2 = settings._ConfigWatcher;
                // If Lookup(630) appears past index 0, _ConfigWatcher is treated as a
                // semicolon-separated list. Each entry is tried in turn until one succeeds with a
                // non-empty reply, and text2 records that entry for the periodic check.
                if (settings._ConfigWatcher.IndexOf(StringTable.CodeHelpers.Lookup(630)) > 0)
                {
                    string[] array5 = settings._ConfigWatcher.Split(new char[]
                    {
                        ';'
                    });
                    string[] array6 = array5;
                    for (int i = 0; i < array6.Length; i++)
                    {
                        string text3 = array6[i].Trim();
                        AdapterInspector.LicenseFileReader licenseFileReader = new AdapterInspector.LicenseFileReader(text3);
                        byte[] array7;
                        // A call that succeeds with an empty reply sets the flag but does not stop
                        // the loop. If no later entry gives a non-empty reply, the last successful
                        // reply is kept.
                        if (licenseFileReader.UOC2PvlHRN(array3, out array7))
                        {
                            flag = true;
                            array4 = array7;
                            if (array4 != null && array4.Length != 0)
                            {
                                text2 = text3;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    AdapterInspector.LicenseFileReader licenseFileReader2 = new AdapterInspector.LicenseFileReader(settings._ConfigWatcher);
                    flag = licenseFileReader2.UOC2PvlHRN(array3, out array4);
                }
                if (!flag)
                {
                    licenseStatusValue = StatusServerUnreachable;
                    if (!offlineOnly)
                    {
                        AdapterInspector.ReportInvalidLicense(myVars);
                    }
                    result = false;
                }
                else
                {
                    // A one-byte reply of 1 is treated as a mismatch. A one-byte reply of 2, or an
                    // empty reply, is treated as a refusal.
                    if (array4 != null && array4.Length == 1 && array4[0] == 1)
                    {
                        licenseStatusValue = StatusMachineMismatch;
                        if (!offlineOnly)
                        {
                            AdapterInspector.ReportExceptionLicense(myVars);
                        }
                        result = false;
                    }
                    else
                    {
                        if (array4 != null && array4.Length == 1 && array4[0] == 2)
                        {
                            licenseStatusValue = StatusServerRejected;
                            if (!offlineOnly)
                            {
                                AdapterInspector.ReportExpiredLicense(myVars);
                            }
                            result = false;
                        }
                        else
                        {
                            if (array4 == null || array4.Length == 0)
                            {
                                licenseStatusValue = StatusServerRejected;
                                if (!offlineOnly)
                                {
                                    AdapterInspector.ReportExpiredLicense(myVars);
                                }
                                result = false;
                            }
                            else
                            {
                                byte[] array8 = new byte[0];
                                // Decrypts in CBC mode with licenseBytes1 as key and licenseBytes2
                                // as IV. A wrong key or corrupt data usually makes FlushFinalBlock
                                // throw. Because the flag is set by then, the catch block reports
                                // it as a refusal.
                                System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithm = StringTable.CodeHelpers.TyTXRgSF4();
                                symmetricAlgorithm.Mode = CipherMode.CBC;
                                ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(licenseBytes1, licenseBytes2);
                                MemoryStream memoryStream = new MemoryStream();
                                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                                cryptoStream.Write(array4, 0, array4.Length);
                                cryptoStream.FlushFinalBlock();
                                array8 = memoryStream.ToArray();
                                memoryStream.Close();
                                cryptoStream.Close();
                                if (myVars.VerifySignature(array8))
                                {
                                    // Decrypted layout: an Int32 length n, n bytes that are
                                    // skipped, then the payload. The payload holds byte 0 = 0, the
                                    // 8-byte nonce, a 16-byte GUID, and Int32 values at offsets 25
                                    // and 29.
                                    MemoryStream input = new MemoryStream(array8);
                                    BinaryReader binaryReader = new BinaryReader(input);
                                    input.Position = 0L;
                                    int count = binaryReader.ReadInt32();
                                    byte[] a = binaryReader.ReadBytes(count);
                                    int count2 = (int)(input.Length - 4L - (long)a.Length);
                                    byte[] array9 = binaryReader.ReadBytes(count2);
                                    binaryReader.Close();
                                    // A payload whose first byte is not 0 is treated as a
                                    // mismatch. A payload shorter than 33 bytes makes BitConverter
                                    // throw, and the catch block handles it.
                                    if (array9.Length != 0 && array9[0] == 0)
                                    {
                                        if (AdapterInspector.BytesMatchAt(array, array9, 0, 1, 8))
                                        {
                                            byte[] array10 = new byte[16];
                                            Array.Copy(array9, 9, array10, 0, 16);
                                            Guid clientGuid = new Guid(array10);
                                            int licenseIsTrialSpan = BitConverter.ToInt32(array9, 25);
                                            int metronomeExpirationSeconds = BitConverter.ToInt32(array9, 29);
                                            // Any previous periodic check is stopped before the
                                            // static reference is replaced, so only one keeps
                                            // running.
                                            if (AdapterInspector.PeriodicLicenseCheck._MethodSingleton != null)
                                            {
                                                AdapterInspector.PeriodicLicenseCheck._MethodSingleton.BtC28qfp86();
                                            }
                                            AdapterInspector.PeriodicLicenseCheck._MethodSingleton = new AdapterInspector.PeriodicLicenseCheck(num, array2, clientGuid, licenseIsTrialSpan, text2, metronomeExpirationSeconds, myVars);
                                            // The value at offset 29 is the interval in seconds,
                                            // used for both the first delay and the period. For
                                            // example, 300 gives a tick every 300000 ms. A
                                            // negative value other than -1 makes the Timer
                                            // constructor throw, and the catch block handles it.
                                            AdapterInspector.PeriodicLicenseCheck._MethodSingleton.m_MapperSingleton = new System.Threading.Timer(new System.Threading.TimerCallback(AdapterInspector.PeriodicLicenseCheck._MethodSingleton.yGI2EVtEWE), null, metronomeExpirationSeconds * 1000, metronomeExpirationSeconds * 1000);
                                            result = true;
                                        }
                                        else
                                        {
                                            licenseStatusValue = StatusServerRejected;
                                            if (!offlineOnly)
                                            {
                                                AdapterInspector.ReportExpiredLicense(myVars);
                                            }
                                            result = false;
                                        }
                                    }
                                    else
                                    {
                                        licenseStatusValue = StatusMachineMismatch;
                                        if (!offlineOnly)
                                        {
                                            AdapterInspector.ReportExceptionLicense(myVars);
                                        }
                                        result = false;
                                    }
                                }
                                else
                                {
                                    licenseStatusValue = StatusServerRejected;
                                    if (!offlineOnly)
                                    {
                                        AdapterInspector.ReportExpiredLicense(myVars);
                                    }
                                    result = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A throw before any reply means status 11 and the invalid report. A throw after a
                // reply means status 7 and the expired report.
                licenseStatusValue = (flag ? StatusServerRejected : StatusServerUnreachable);
                if (!offlineOnly)
                {
                    if (flag)
                    {
                        AdapterInspector.ReportExpiredLicense(myVars);
                    }
                    else
                    {
                        AdapterInspector.ReportInvalidLicense(myVars);
                    }
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Runs at process exit with the argument true. Exceptions are swallowed so shutdown is not
        /// interrupted.
        /// </summary>
        private static void OnProcessExit(object sender, EventArgs e)
        {
            try
            {
                AdapterInspector.LicenseValidator.H1Obia1MDC(true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Network counterpart of VerifyLicenseBlob: it sends the nonce, identity and machine name
        /// over a ClientSession, checks the reply, and registers a LicenseValidator that rechecks
        /// on a timer. On success sessionId receives the validator's _WrapperSingleton. Otherwise
        /// sessionId stays empty and licenseStatusValue holds the outcome.
        /// </summary>
        internal static bool TryActivateLicense(byte[] hashBytes1, byte[] hashBytes2, AdapterInspector.LicenseState settings, AdapterInspector.LicenseState myVars, ref IntelliLock.Licensing.LicenseStatus licenseStatusValue, bool offlineOnly, bool shareOnly, out string sessionId, NetworkCredential proxy)
        {
            sessionId = "";
            try
            {
                // The static flag ensures the process-exit handler is attached only once per
                // process.
                if (!AdapterInspector._CallbackVisitor)
                {
                    AdapterInspector._CallbackVisitor = true;
                    AppDomain.CurrentDomain.ProcessExit += new EventHandler(AdapterInspector.OnProcessExit);
                }
                byte[] array = new byte[8];
                RandomNumberGenerator.Fill(array);
                ulong num = BitConverter.ToUInt64(array, 0);
                byte[] bytes = Encoding.Unicode.GetBytes(AdapterInspector.ComputeLicenseKey(true, true, true, true, true, true, true));
                string text = AdapterInspector.GetVersionTag();
                if (text != null && text.Length > 0 && text != StringTable.CodeHelpers.Lookup(576))
                {
                    bytes = Encoding.Unicode.GetBytes(text);
                }
                byte[] bytes2 = Encoding.Unicode.GetBytes(Environment.MachineName);
                // Request layout: byte 0 is 0, bytes 1 to 8 are the nonce, byte 9 is the identity
                // length, then the identity, then a length byte and the machine name in UTF-16.
                // For a 40-byte identity and "PC01" (8 bytes) that is 11 + 40 + 8 = 59 bytes.
                byte[] array2 = new byte[11 + bytes.Length + bytes2.Length];
                array2[0] = 0;
                Array.Copy(array, 0, array2, 1, 8);
                array2[9] = Convert.ToByte(bytes.Length);
                Array.Copy(bytes, 0, array2, 10, bytes.Length);
                array2[10 + bytes.Length] = Convert.ToByte(bytes2.Length);
                Array.Copy(bytes2, 0, array2, 11 + bytes.Length, bytes2.Length);
                // Host and port are both parsed from settings.m_ContainerWatcher, and the same
                // string is later given to the validator.
                AdapterInspector.ClientSession clientSession = new AdapterInspector.ClientSession(AdapterInspector.EndpointMonitor.ParseHostName(settings.m_ContainerWatcher), AdapterInspector.EndpointMonitor.ParsePort(settings.m_ContainerWatcher));
                clientSession.Connect();
                byte[] array3 = clientSession.Exchange(array2, 13);
                // Unlike VerifyLicenseBlob, a first byte of 1 counts as a mismatch whatever the
                // reply length. The reply is not decrypted; LicenseState.IsLicensed judges it
                // directly.
                if (array3 != null && array3.Length != 0 && array3[0] == 1)
                {
                    licenseStatusValue = StatusMachineMismatch;
                    if (!offlineOnly)
                    {
                        AdapterInspector.ReportExceptionLicense(myVars);
                    }
                    return false;
                }
                if (array3 == null || array3.Length == 0)
                {
                    licenseStatusValue = StatusServerUnreachable;
                    if (!offlineOnly)
                    {
                        AdapterInspector.ReportInvalidLicense(myVars);
                    }
                    return false;
                }
                byte[] array4 = array3;
                if (AdapterInspector.LicenseState.IsLicensed(array4))
                {
                    MemoryStream input = new MemoryStream(array4);
                    BinaryReader binaryReader = new BinaryReader(input);
                    input.Position = 0L;
                    int count = binaryReader.ReadInt32();
                    byte[] a = binaryReader.ReadBytes(count);
                    int count2 = (int)(input.Length - 4L - (long)a.Length);
                    byte[] array5 = binaryReader.ReadBytes(count2);
                    binaryReader.Close();
                    // The layout matches the decrypted reply in VerifyLicenseBlob. Here a nonce
                    // mismatch is reported as unreachable (status 11) instead of refused.
                    if (array5.Length != 0 && array5[0] == 0)
                    {
                        if (AdapterInspector.BytesMatchAt(array, array5, 0, 1, 8))
                        {
                            byte[] array6 = new byte[16];
                            Array.Copy(array5, 9, array6, 0, 16);
                            Guid clientGuid = new Guid(array6);
                            int licenseIsTrialSpan = BitConverter.ToInt32(array5, 25);
                            int metronomeExpirationSeconds = BitConverter.ToInt32(array5, 29);
                            // With shareOnly, qMIbQiDwiG runs before the new validator is
                            // registered under its _WrapperSingleton key.
                            if (shareOnly)
                            {
                                AdapterInspector.LicenseValidator.qMIbQiDwiG();
                            }
                            AdapterInspector.LicenseValidator licenseValidator = new AdapterInspector.LicenseValidator(num, bytes, clientGuid, licenseIsTrialSpan, settings.m_ContainerWatcher, metronomeExpirationSeconds, myVars, clientSession);
                            licenseValidator.m_CollectionSingleton = settings.m_ContainerWatcher;
                            licenseValidator.m_SpecificationSingleton = proxy;
                            AdapterInspector.LicenseValidator.tCMbVaqpUc(licenseValidator._WrapperSingleton, licenseValidator);
                            // The validator rechecks with the server every interval read from
                            // payload offset 29, in seconds times 1000, over the same connected
                            // session.
                            licenseValidator._ContextSingleton = new System.Threading.Timer(new System.Threading.TimerCallback(licenseValidator.ValidateWithServer), null, metronomeExpirationSeconds * 1000, metronomeExpirationSeconds * 1000);
                            sessionId = licenseValidator._WrapperSingleton;
                            return true;
                        }
                        licenseStatusValue = StatusServerUnreachable;
                        if (!offlineOnly)
                        {
                            AdapterInspector.ReportInvalidLicense(myVars);
                        }
                        return false;
                    }
                    licenseStatusValue = StatusMachineMismatch;
                    if (!offlineOnly)
                    {
                        AdapterInspector.ReportExceptionLicense(myVars);
                    }
                    return false;
                }
                licenseStatusValue = StatusServerUnreachable;
                if (!offlineOnly)
                {
                    AdapterInspector.ReportInvalidLicense(myVars);
                }
                return false;
            }
            catch (Exception)
            {
                // Any exception, including a connection failure or a malformed reply, counts as
                // unreachable.
                licenseStatusValue = StatusServerUnreachable;
                if (!offlineOnly)
                {
                    AdapterInspector.ReportInvalidLicense(myVars);
                }
                return false;
            }
        }

        /// <summary>
        /// BackgroundWorker handler; it ignores its arguments and calls gMvQlaXvHe with true.
        /// </summary>
        private static void OnBackgroundCheck(object sender, DoWorkEventArgs e)
        {
            AdapterInspector.gMvQlaXvHe(true);
        }
        #endregion
        #endregion
    }
}
