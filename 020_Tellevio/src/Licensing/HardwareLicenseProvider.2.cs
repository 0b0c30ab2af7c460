/*
 * Evaluates licenses for the class and checks them with a remote service. GetLicense and
 * RunStaticInitialization run the core evaluation Y9aQJ2rdx8 under the shared m_PagePool lock,
 * either inline or on a BackgroundWorker, and then notify EvaluationMonitor. TryValidateLicense
 * and TryActivateLicense each build a request framed by a random 8-byte nonce and send it. They
 * accept a reply only if it passes signature checks and echoes that nonce, and then start a
 * periodic timer on a watcher or session object. When a check fails and the caller is not the
 * user, the Report* helpers may show a message, disable the main window or end the process. A
 * four-word xorshift generator keeps its state in instance fields, and several helpers build
 * license file paths.
 */
using IntelliLock.Licensing;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Xml.Serialization;

namespace Licensing
{
    internal partial class HardwareLicenseProvider : LicenseProvider
    {

        #region Stub_Methods

        /// <summary>
        /// Runs only on Windows. It calls the COM CoInitializeSecurity function with no security
        /// descriptor and fixed arguments, and ignores the returned HRESULT. COM allows this
        /// setting only once per process, so a repeated or late call fails without any sign here.
        /// </summary>
        internal static void InitializeComSecurity()
        {
            string frameworkProtectionFile = "";
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && frameworkProtectionFile.Length != -1)
            {
                HardwareLicenseProvider.CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero);
            }
        }

        #endregion


        #region Private utility methods

        /// <summary>
        /// Maps a selector to an offset from _MapRepository: 1 gives +0, 2 gives +3, 3 gives +2,
        /// and any other value (including 0 or negatives) gives +1. It then wraps the result with
        /// _dpcPool through RegistryKeyHandle.FromHandle. Example: msecPool = 2 produces a mask of
        /// _MapRepository + 3.
        /// </summary>
        private static RegistryKeyHandle CreateProcessHandle(int msecPool, int _dpcPool)
        {
            uint mask;
            switch (msecPool)
            {
                case 1: mask = _MapRepository; break;
                case 2: mask = _MapRepository + 3; break;
                case 3: mask = _MapRepository + 2; break;
                default: mask = _MapRepository + 1; break;
            }
            var timer = RegistryKeyHandle.FromHandle(mask, _dpcPool);
            return timer;

        }
        /// <summary>
        /// The argument only matters when it is zero, which returns 0. Any other value returns 256
        /// in a 32-bit process or 512 in a 64-bit process.
        /// </summary>
        private static int GetPointerBufferSize(int managerFilter)
        {
            if (managerFilter == 0) return 0x0;
            if (!Environment.Is64BitProcess)
                return 256;
            return 0x200;
        }

        private static int GetEvaluationMarker()
        {
            return callbackPool;
        }



        /// <summary>
        /// DoWork handler queued by GetLicense. The argument is the four-element array built there,
        /// read back in the same order: context, type, instance, allowExceptions. The evaluation
        /// result becomes e.Result for the completion handler.
        /// </summary>
        private void EvaluateLicenseInBackground(object sender, DoWorkEventArgs e)
        {

            object[] args = (object[])e.Argument;
            LicenseContext context = args[0] as LicenseContext;
            Type type = args[1] as Type;
            object instance = args[2];
            bool allowExceptions = (bool)args[3];
            var initPool = false;
            // Same lock GetLicense holds, so a background evaluation and a synchronous one never
            // overlap.
            lock (m_PagePool)
            {
                e.Result = ((HardwareLicenseProvider)this).Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, initPool, "", "", null, false, false, false);
            }

        }
        /// <summary>
        /// Runs after the background evaluation finishes. It calls EvaluationMonitor.CheckFinished
        /// under the shared lock, as the synchronous path does after its own evaluation.
        /// </summary>
        private void OnEvaluationCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (m_PagePool)
            {
                EvaluationMonitor.CheckFinished();
            }

        }

        /// <summary>
        /// Framework entry point for license lookup. Everything happens under m_PagePool; that lock
        /// is re-entrant on the same thread, so a nested call from inside the evaluation reaches
        /// the _RolePool check below rather than deadlocking.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            lock (m_PagePool)
            {
                EvaluationMonitor.m_CreatorClient = true;
                // _RolePool marks an evaluation in progress. Any call that finds it set gets a
                // placeholder ProviderLicense and skips evaluation.
                if (_RolePool == true)
                {
                    return new ProviderLicense(this, "");
                }

                _RolePool = true;
                bool usageMode = true;
                // A design-time context (for example a designer host) forces the synchronous path
                // below, even when the marker test would otherwise pick the background worker.
                if (context != null && context.UsageMode == LicenseUsageMode.Designtime)
                {
                    usageMode = false;
                }
                if ((GetEvaluationMarker() != callbackPool) && usageMode)
                {
                    // The placeholder license is returned at once and _RolePool stays set. Until
                    // something clears it, later GetLicense calls also return placeholders.
                    BackgroundWorker backgroundWorker = new BackgroundWorker();
                    backgroundWorker.DoWork += new DoWorkEventHandler(EvaluateLicenseInBackground);
                    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnEvaluationCompleted);
                    object[] values = new object[4] { context, type, instance, allowExceptions };
                    backgroundWorker.RunWorkerAsync(values);
                    return new ProviderLicense(this, "");
                }

                // Inline evaluation. The guard is cleared only after Y9aQJ2rdx8 returns, and
                // CheckFinished runs before the license is handed back.
                License license = ((HardwareLicenseProvider)this).Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
                _RolePool = false;
                EvaluationMonitor.CheckFinished();
                return license;

            }
        }

        /// <summary>
        /// One-time evaluation with no context, using the provider type itself. advisorPool is set
        /// before the lock is taken, so any later call returns without evaluating.
        /// </summary>
        internal static void RunStaticInitialization()
        {
            if (advisorPool == false)
            {
                advisorPool = true;
                lock (m_PagePool)
                {
                    new HardwareLicenseProvider().Y9aQJ2rdx8(null, typeof(HardwareLicenseProvider), true, true, false, false, false, "", "", null, false, false, false);
                    EvaluationMonitor.CheckFinished();
                }

            }
        }
        #endregion


        #region Internal utility methods

        /// <summary>
        /// Combines the directory of the module's assembly with that assembly's simple name, a
        /// table text (226) and the given suffix, using format entry 200. GetTempLicensePath uses
        /// the same format but the user temp folder.
        /// </summary>
        internal static string GetLicenseFilePath(string messageTypePool)
        {
            string assemblyDirectory = GetAssemblyDirectory(LicenseManager.CurrentContext);
            return string.Format(TextLookup.TextTable.KqT1ttjTA(200), assemblyDirectory, typeof(ILLicenseModule).Assembly.GetName().Name + TextLookup.TextTable.KqT1ttjTA(226) + messageTypePool);
        }

        /// <summary>
        /// Same as GetLicenseFilePath but formatted with table entry 232, so the store file gets a
        /// different name pattern in the same directory.
        /// </summary>
        internal static string GetLicenseStorePath(string writerPool)
        {
            string assemblyDirectory = GetAssemblyDirectory(LicenseManager.CurrentContext);
            return string.Format(TextLookup.TextTable.KqT1ttjTA(232), assemblyDirectory, typeof(ILLicenseModule).Assembly.GetName().Name + TextLookup.TextTable.KqT1ttjTA(226) + writerPool);
        }

        internal static string GetTempLicensePath(string replyPool)
        {
            return string.Format(TextLookup.TextTable.KqT1ttjTA(200), Path.GetTempPath(), typeof(ILLicenseModule).Assembly.GetName().Name + TextLookup.TextTable.KqT1ttjTA(226) + replyPool);
        }

        /// <summary>
        /// Null or empty input returns an empty string. Otherwise the text is encoded with the
        /// system default code page, passed through TextTable.xUvBH0yf5, and rendered by
        /// BitConverter.ToString as uppercase hex pairs separated by hyphens. Every occurrence of
        /// table text 260 is then removed from that output.
        /// </summary>
        internal static string ComputeHexHash(string str)
        {
            if (str == null || str.Length == 0)
            {
                return string.Empty;
            }

            return BitConverter.ToString(TextLookup.TextTable.xUvBH0yf5(Encoding.Default.GetBytes(str))).Replace(TextLookup.TextTable.KqT1ttjTA(260), "");
        }

        /// <summary>
        /// Finds the folder holding the assembly that defines ILLicenseModule. A type-resolution
        /// service from the context is preferred, then the assembly CodeBase, then the module path.
        /// </summary>
        internal static string GetAssemblyDirectory(LicenseContext contextPool)
        {
            string pathPool = null;
            if (contextPool != null)
            {
                // This service is usually offered only by a design-time context, so at run time
                // this step normally yields null and falls through.
                ITypeResolutionService typeResolutionService = (ITypeResolutionService)contextPool.GetService(typeof(ITypeResolutionService));
                if (typeResolutionService != null)
                {
                    pathPool = Path.GetDirectoryName(typeResolutionService.GetPathOfAssembly(typeof(ILLicenseModule).Assembly.GetName()));
                }
            }

            if (pathPool != null)
            {
                return pathPool;
            }

            pathPool = typeof(ILLicenseModule).Assembly.CodeBase;
            if (pathPool.StartsWith(TextLookup.TextTable.KqT1ttjTA(266)))
            {
                // Replace strips every occurrence of the prefix text, not only the leading one.
                pathPool = pathPool.Replace(TextLookup.TextTable.KqT1ttjTA(266), "");
            }
            else
            {
                // Used when CodeBase lacks the expected prefix; FullyQualifiedName is already a
                // plain file path.
                pathPool = typeof(ILLicenseModule).Module.FullyQualifiedName;
            }

            return Path.GetDirectoryName(pathPool);

        }
        #endregion


        #region IL utils.

        /// <summary>
        /// Resets the generator. The seed becomes the first state word and the other three words
        /// take fixed values from fields, so equal seeds always replay the same sequence.
        /// </summary>
        internal void SeedRandom(int kcbPool)
        {
            this._BroadcasterPool = (uint)kcbPool;
            this.m_ReaderPool = _ReponsePool;
            this._ParamPool = initializerPool;
            this.exporterPool = getterPool;
        }

        /// <summary>
        /// Returns a value in 0..int.MaxValue-1 and advances the state once per attempt.
        /// </summary>
        internal int NextInt()
        {
            // xorshift step over four 32-bit words: the oldest word is mixed with shifts 11 and 8,
            // the words rotate down one slot, and the newest word absorbs itself shifted right by
            // 19. Every Next* method repeats this step inline, so changing it here alone would
            // make the methods diverge.
            uint verificationInput = this._BroadcasterPool ^ (this._BroadcasterPool << 11);
            this._BroadcasterPool = this.m_ReaderPool;
            this.m_ReaderPool = this._ParamPool;
            this._ParamPool = this.exporterPool;
            this.exporterPool = this.exporterPool ^ (this.exporterPool >> 19) ^ (verificationInput ^ (verificationInput >> 8));
            UInt32 number = this.exporterPool & 0x7FFFFFFF;
            // The top bit is masked off, and the single value equal to int.MaxValue is rejected by
            // drawing again, so int.MaxValue is never returned.
            if (number == 0x7FFFFFFF) return NextInt();
            return (int)number;
        }

        /// <summary>
        /// Negative bounds throw before the state moves. Otherwise one step is taken, the new word
        /// is masked to 31 bits, and it is scaled by valPool and by result, with the product
        /// truncated to int.
        /// </summary>
        internal int NextIntBelow(int result)
        {
            if (result < 0)
            {
                throw new Exception(TextLookup.TextTable.KqT1ttjTA(286) + result.ToString() + TextLookup.TextTable.KqT1ttjTA(312));
            }
            uint verificationInput = this._BroadcasterPool ^ (this._BroadcasterPool << 11);
            this._BroadcasterPool = this.m_ReaderPool;
            this.m_ReaderPool = this._ParamPool;
            this._ParamPool = this.exporterPool;
            return (int)(valPool * (int.MaxValue & (int)(this.exporterPool = exporterPool ^ (exporterPool >> 19) ^ (verificationInput ^ (verificationInput >> 8)))) * result);
        }
        /// <summary>
        /// Any value from the core outside result..result2 is replaced by result2, so the return
        /// always lies inside the closed range.
        /// </summary>
        internal int NextIntInRange(int result, int result2)
        {
            int result3 = this.NextIntRangeCore(result, result2);
            if (result3 >= result && result3 <= result2)
            {
                return result3;
            }

            return result2;
        }
        /// <summary>
        /// Throws when the lower bound exceeds the upper one, and in that case leaves the state
        /// untouched.
        /// </summary>
        private int NextIntRangeCore(int result, int result2)
        {
            if (result > result2)
            {
                throw new Exception(TextLookup.TextTable.KqT1ttjTA(364));
            }

            uint verificationInput = this._BroadcasterPool ^ (this._BroadcasterPool << 11);
            this._BroadcasterPool = this.m_ReaderPool;
            this.m_ReaderPool = this._ParamPool;
            this._ParamPool = this.exporterPool;
            // The difference can overflow. For example, result = -2,000,000,000 and result2 =
            // 2,000,000,000 give a negative int, so the long branch uses the full 32-bit word
            // scaled by _TokenizerPool over the true span of 4,000,000,000.
            int num = result2 - result;
            if (num < 0)
            {
                return result + (int)(_TokenizerPool * (this.exporterPool = this.exporterPool ^ (this.exporterPool >> 19) ^ (verificationInput ^ (verificationInput >> 8))) * ((long)result2 - (long)result));
            }

            return result + (int)(valPool * (int.MaxValue & (int)(this.exporterPool = exporterPool ^ (exporterPool >> 19) ^ (verificationInput ^ (verificationInput >> 8)))) * num);
        }
        /// <summary>
        /// One state step; the 31-bit masked word is scaled by valPool.
        /// </summary>
        internal double NextDouble()
        {
            uint verificationInput = this._BroadcasterPool ^ (this._BroadcasterPool << 11);
            this._BroadcasterPool = this.m_ReaderPool;
            this.m_ReaderPool = this._ParamPool;
            this._ParamPool = this.exporterPool;
            return valPool * (int.MaxValue & (int)(this.exporterPool = exporterPool ^ (exporterPool >> 19) ^ (verificationInput ^ (verificationInput >> 8))));
        }
        /// <summary>
        /// Works on local copies of the four state words and writes them back once at the end. Each
        /// step fills four bytes, lowest byte first.
        /// </summary>
        internal void FillRandomBytes(byte[] others)
        {
            uint num = this._BroadcasterPool;
            uint verificationInput2 = this.m_ReaderPool;
            uint verificationInput3 = this._ParamPool;
            uint num2 = this.exporterPool;
            int i = 0;
            uint verificationInput;
            // The loop runs while at least four bytes remain. Example: for a 6-byte array, one
            // step fills bytes 0 to 3, the loop stops at i = 4, and the tail step fills bytes 4
            // and 5. An empty array runs no step and leaves the state unchanged.
            int num3 = others.Length - 3;
            while (i < num3)
            {
                verificationInput = num ^ (num << 11);
                num = verificationInput2;
                verificationInput2 = verificationInput3;
                verificationInput3 = num2;
                num2 = num2 ^ (num2 >> 19) ^ (verificationInput ^ (verificationInput >> 8));
                others[i++] = (byte)num2;
                others[i++] = (byte)(num2 >> 8);
                others[i++] = (byte)(num2 >> 16);
                others[i++] = (byte)(num2 >> 24);
            }

            // One final step covers the last 1 to 3 bytes; its unused high bytes are discarded.
            if (i < others.Length)
            {
                verificationInput = num ^ (num << 11);
                num = verificationInput2;
                verificationInput2 = verificationInput3;
                verificationInput3 = num2;
                num2 = num2 ^ (num2 >> 19) ^ (verificationInput ^ (verificationInput >> 8));
                others[i++] = (byte)num2;
                if (i < others.Length)
                {
                    others[i++] = (byte)(num2 >> 8);
                    if (i < others.Length)
                    {
                        others[i++] = (byte)(num2 >> 16);
                        if (i < others.Length)
                        {
                            others[i] = (byte)(num2 >> 24);
                        }
                    }
                }
            }

            // Storing the advanced words means later calls continue the sequence rather than
            // repeating these bytes.
            this._BroadcasterPool = num;
            this.m_ReaderPool = verificationInput2;
            this._ParamPool = verificationInput3;
            this.exporterPool = num2;
        }
        /// <summary>
        /// Returns the full 32-bit new word after one step.
        /// </summary>
        internal uint NextUInt()
        {
            uint verificationInput = this._BroadcasterPool ^ (this._BroadcasterPool << 11);
            this._BroadcasterPool = this.m_ReaderPool;
            this.m_ReaderPool = this._ParamPool;
            this._ParamPool = this.exporterPool;
            return (this.exporterPool = exporterPool ^ (exporterPool >> 19) ^ (verificationInput ^ (verificationInput >> 8)));
        }
        /// <summary>
        /// Same step as NextUInt, with the top bit cleared, giving 0..int.MaxValue inclusive.
        /// Unlike NextInt, int.MaxValue is not rejected.
        /// </summary>
        internal int NextNonNegativeInt()
        {
            uint verificationInput = this._BroadcasterPool ^ (this._BroadcasterPool << 11);
            this._BroadcasterPool = this.m_ReaderPool;
            this.m_ReaderPool = this._ParamPool;
            this._ParamPool = this.exporterPool;
            return (int.MaxValue & (int)(this.exporterPool = exporterPool ^ (exporterPool >> 19) ^ (verificationInput ^ (verificationInput >> 8))));
        }
        /// <summary>
        /// Hands out bits of a buffered 32-bit word one at a time, from the highest bit down.
        /// _SchemaPool is the current bit mask; when it has reached 1, all 32 bits are spent, so a
        /// fresh word is drawn and the mask restarts at the top bit. The result is true when the
        /// selected bit is zero.
        /// </summary>
        internal bool NextBit()
        {
            if (_SchemaPool == 1)
            {
                uint verificationInput = this._BroadcasterPool ^ (this._BroadcasterPool << 11);
                this._BroadcasterPool = this.m_ReaderPool;
                this.m_ReaderPool = this._ParamPool;
                this._ParamPool = this.exporterPool;
                this.m_ProccesorPool = exporterPool = exporterPool ^ (exporterPool >> 19) ^ (verificationInput ^ (verificationInput >> 8));
                _SchemaPool = 0x80000000;
                return (this.m_ProccesorPool & _SchemaPool) == 0;
            }
            else
            {
                return (this.m_ProccesorPool & (_SchemaPool >>= 1)) == 0;
            }
        }

        #endregion
        #region TH utils.

        private void DoNothing()
        {
        }

        #endregion
        #region TUC utils.
        /// <summary>
        /// Timer callback. FileTime values count 100-nanosecond ticks, so 10,000,000 is one second.
        /// If the current time is within one second of the time stored on the previous tick, the
        /// process is ended with exit code 1; otherwise the stored time moves forward.
        /// </summary>
        private static void CheckClockTampering(object critical, ElapsedEventArgs e)
        {
            var mergerGroup = Math.Abs(DateTime.Now.ToFileTimeUtc() - m_AttrPool.ToFileTimeUtc()) < 10000000;
            if (mergerGroup)
            {
                TerminateProcess(GetCurrentProcess(), 1);
            }

            m_AttrPool = DateTime.Now;
        }

        /// <summary>
        /// Returns false when either range would run past its array, rather than throwing. A length
        /// of 0 returns true. TryValidateLicense uses it to compare nonce[0..7] with payload[1..8].
        /// </summary>
        private static bool BytesEqualAt(byte[] array, byte[] array2, int startIndex, int startIndex2, int length)
        {
            if (((startIndex + length) > array.Length) || ((startIndex2 + length) > array2.Length))
            {
                return false;
            }

            for (int i = 0; i < length; i++)
            {
                if (array[startIndex + i] != array2[startIndex2 + i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reports with the configuration's own message text m_TaskMerchant.
        /// </summary>
        private static void ReportTaskFailure(LicenseConfiguration lockCreator)
        {
            ReportLicenseFailure(lockCreator, lockCreator.m_TaskMerchant);
        }

        /// <summary>
        /// Reports with a fixed table text (430) instead of a configured message.
        /// </summary>
        private static void ReportExpired(LicenseConfiguration lockCreator)
        {
            ReportLicenseFailure(lockCreator, TextLookup.TextTable.KqT1ttjTA(430));
        }

        /// <summary>
        /// UI steps run only when _AccountMerchant is set. With m_ImporterMerchant also set, an
        /// optional repeating timer is started and the main window is disabled before the message
        /// appears. LicenseExpiredCall always runs, and m_ImporterMerchant then ends the process
        /// with exit code 1.
        /// </summary>
        private static void ReportLicenseFailure(LicenseConfiguration lockCreator, string client)
        {
            if (lockCreator._AccountMerchant)
            {
                if (lockCreator.m_ImporterMerchant)
                {
                    // First fires after m_RuleRepository milliseconds and then every 30 seconds.
                    // The timer is kept in a static field so it stays referenced.
                    if (_InstanceRepository)
                    {
                        ExpiryTimerHost.importerGlobal = new System.Threading.Timer(
                            new TimerCallback(new ExpiryTimerHost().nAfbPjXhsO),
                            null, m_RuleRepository, 30000);
                    }

                    try
                    {
                        // Errors are ignored because a process may have no main window or may not
                        // allow the call.
                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        {
                            HardwareLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch { }
                }

                ShowMessage(client);
            }

            EvaluationMonitor.LicenseExpiredCall();
            if (lockCreator.m_ImporterMerchant)
            {
                try
                {
                    HardwareLicenseProvider.TerminateProcess(HardwareLicenseProvider.GetCurrentProcess(), 1);
                }
                catch { }
            }

        }
        /// <summary>
        /// Same sequence as ReportLicenseFailure, but gated by errorMerchant and showing
        /// m_StatusMerchant. Only the notification step depends on errorMerchant: the expiry call
        /// and the m_ImporterMerchant termination run either way.
        /// </summary>
        private static void ReportLicenseError(LicenseConfiguration lockCreator)
        {
            if (lockCreator.errorMerchant)
            {
                string str = lockCreator.m_StatusMerchant;
                if (lockCreator.m_ImporterMerchant)
                {
                    if (_InstanceRepository)
                    {
                        ExpiryTimerHost.importerGlobal = new System.Threading.Timer(
                            new TimerCallback(new ExpiryTimerHost().nAfbPjXhsO),
                            null, m_RuleRepository, 30000);
                    }

                    try
                    {
                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        {
                            HardwareLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch { }
                }

                ShowMessage(str);
            }

            EvaluationMonitor.LicenseExpiredCall();
            if (lockCreator.m_ImporterMerchant)
            {
                try
                {
                    HardwareLicenseProvider.TerminateProcess(HardwareLicenseProvider.GetCurrentProcess(), 1);
                }
                catch { }
            }

        }

        /// <summary>
        /// Writes one tag-length-value record: a tag byte, a two-byte little-endian byte count,
        /// then the UTF-8 bytes. Null, empty or whitespace-only values write nothing.
        /// </summary>
        private static void WriteTaggedString(Stream s, byte tag, string value)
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

            // The limit counts UTF-16 characters, so 128 characters encode to at most 384 UTF-8
            // bytes, well inside the two-byte length.
            if (value.Length > 128)
            {
                value = value.Substring(0, 128);
            }

            byte[] utf8 = Encoding.UTF8.GetBytes(value);
            s.WriteByte(tag);
            s.WriteByte((byte)(utf8.Length & 0xFF));
            s.WriteByte((byte)((utf8.Length >> 8) & 0xFF));
            s.Write(utf8, 0, utf8.Length);
        }

        /// <summary>
        /// Returns the input unchanged unless the configuration's _AdapterMerchant is set.
        /// Otherwise it appends a block holding the machine and user names.
        /// </summary>
        private static byte[] AppendMachineInfo(byte[] data, LicenseConfiguration lockCreator)
        {
            if (data == null || lockCreator == null || !lockCreator._AdapterMerchant)
            {
                return data;
            }

            try
            {
                string machineName = string.Empty;
                string userName = string.Empty;
                try { machineName = Environment.MachineName; } catch { }
                try { userName = Environment.UserName; } catch { }
                byte[] hwOnlyTlv;
                using (MemoryStream ms = new MemoryStream())
                {
                    WriteTaggedString(ms, 0x01, machineName);
                    WriteTaggedString(ms, 0x02, userName);
                    hwOnlyTlv = ms.ToArray();
                }

                // If neither name produced a record, nothing is appended. The upper bound keeps
                // the block length inside two bytes.
                if (hwOnlyTlv.Length == 0 || hwOnlyTlv.Length > 65535)
                {
                    return data;
                }

                // The trailer is seven bytes: the ASCII letters I, L, F and M, a format byte of 1,
                // and the block length, low byte first. Example: machine name PC1 and an empty
                // user name give the record 01 03 00 'P' 'C' '1' (6 bytes), so the array grows by
                // 13.
                byte[] extended = new byte[data.Length + 7 + hwOnlyTlv.Length];
                Array.Copy(data, 0, extended, 0, data.Length);
                int pos = data.Length;
                extended[pos++] = (byte)'I';
                extended[pos++] = (byte)'L';
                extended[pos++] = (byte)'F';
                extended[pos++] = (byte)'M';
                extended[pos++] = 0x01;
                extended[pos++] = (byte)(hwOnlyTlv.Length & 0xFF);
                extended[pos++] = (byte)((hwOnlyTlv.Length >> 8) & 0xFF);
                Array.Copy(hwOnlyTlv, 0, extended, pos, hwOnlyTlv.Length);
                return extended;
            }
            catch
            {
                return data;
            }
        }

        /// <summary>
        /// Builds a request, sends it through one or more SignatureVerifier objects, and checks the
        /// reply. The reply is decrypted with verifyKey and iv, its signature is checked through
        /// lockCreator, and it must echo the nonce. On success the global LicenseExpiryWatcher is
        /// replaced and true is returned. Every failure sets status and returns false; Report*
        /// helpers run only when calledByUser is false.
        /// </summary>
        internal static bool TryValidateLicense(byte[] verifyKey, byte[] iv, byte[] machineData, LicenseConfiguration lockValidator, LicenseConfiguration lockCreator, ref LicenseStatus status, bool calledByUser)
        {
            bool flag = false;
            try
            {
                // Fresh random bytes per call; the reply must echo them back, so a reply from an
                // earlier request fails the comparison.
                byte[] nonce = new byte[8];
                RandomNumberGenerator.Fill(nonce);

                ulong nonceSync = BitConverter.ToUInt64(nonce, 0);
                byte[] namingStrategy = Encoding.Unicode.GetBytes(BuildModelKey(true, true, true, true, true, true, true));



                string magicValue = BqFQj7erFt();
                // A non-empty value from BqFQj7erFt, other than table text 732, replaces the
                // locally built key.
                if (magicValue != null && magicValue.Length > 0 && magicValue != TextLookup.TextTable.KqT1ttjTA(732))
                {
                    namingStrategy = Encoding.Unicode.GetBytes(magicValue);
                }

                // Request layout: byte 0 is 0, bytes 1 to 8 hold the nonce, byte 9 holds the key
                // byte count, bytes 10 to 13 hold the machine data length in platform byte order,
                // followed by the key and the machine data.
                byte[] array3 = new byte[14 + namingStrategy.Length + machineData.Length];
                array3[0] = 0;
                Array.Copy(nonce, 0, array3, 1, 8);
                // Convert.ToByte throws for a key longer than 255 bytes. The catch below then
                // reports CommunicationProblems, because no verifier has run yet.
                array3[9] = Convert.ToByte(namingStrategy.Length);
                byte[] array4 = BitConverter.GetBytes(machineData.Length);
                Array.Copy(array4, 0, array3, 10, 4);
                Array.Copy(namingStrategy, 0, array3, 14, namingStrategy.Length);
                Array.Copy(machineData, 0, array3, 14 + namingStrategy.Length, machineData.Length);
                // The machine-name block is controlled by the validator configuration, not by
                // lockCreator.
                array3 = AppendMachineInfo(array3, lockValidator);

                byte[] array5 = null;
                string rules = lockValidator.m_RulesMerchant;
                // A configuration holding table text 786 past position 0 lists several verifiers
                // separated by semicolons. flag becomes true when any of them succeeds; the loop
                // stops at the first one that also returns data, and rules keeps that entry for
                // the watcher.
                if (lockValidator.m_RulesMerchant.IndexOf(TextLookup.TextTable.KqT1ttjTA(786)) > 0)
                {
                    string[] array7 = lockValidator.m_RulesMerchant.Split(';');
                    foreach (string originalString in array7)
                    {
                        string validator = originalString.Trim();
                        SignatureVerifier verifier = new SignatureVerifier(validator);
                        if (verifier.TrySend(array3, out byte[] result))
                        {
                            flag = true;
                            array5 = result;
                            if (array5 != null && array5.Length != 0)
                            {
                                rules = validator;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    SignatureVerifier verifier = new SignatureVerifier(lockValidator.m_RulesMerchant);
                    flag = verifier.TrySend(array3, out array5);
                }

                if (!flag)
                {

                    status = LicenseStatus.CommunicationProblems;
                    if (!calledByUser)
                    {
                        ReportTaskFailure(lockCreator);
                    }

                    return false;
                }

                // A single byte 1 in the reply means the hardware id was rejected, and a single
                // byte 2 means demo status. An empty or null reply is also treated as demo status.
                if (array5 != null && array5.Length == 1 && array5[0] == 1)
                {

                    status = LicenseStatus.InvalidHardwareId;
                    if (!calledByUser)
                    {
                        ReportLicenseError(lockCreator);
                    }

                    return false;
                }

                if (array5 != null && array5.Length == 1 && array5[0] == 2)
                {

                    status = LicenseStatus.Demo;
                    if (!calledByUser)
                    {
                        ReportExpired(lockCreator);
                    }

                    return false;
                }

                if (array5 == null || array5.Length == 0)
                {

                    status = LicenseStatus.Demo;
                    if (!calledByUser)
                    {
                        ReportExpired(lockCreator);
                    }

                    return false;
                }

                byte[] array6 = new byte[0];
                // The cipher comes from TextTable.TyTXRgSF4 and is forced to CBC. FlushFinalBlock
                // removes the padding, and it throws on bad padding, which lands in the catch as
                // Demo because flag is already true.
                SymmetricAlgorithm symmetricAlgorithm = TextLookup.TextTable.TyTXRgSF4();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(verifyKey, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(array5, 0, array5.Length);
                cryptoStream.FlushFinalBlock();
                array6 = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                if (!lockCreator.VerifySignature(array6))
                {

                    status = LicenseStatus.Demo;
                    if (!calledByUser)
                    {
                        ReportExpired(lockCreator);
                    }

                    return false;
                }
                MemoryStream input = new MemoryStream(array6);
                BinaryReader binaryReader = new BinaryReader(input);
                input.Position = 0L;
                // The decrypted block is an Int32 length, that many signature bytes, and then the
                // payload, which fills the rest.
                byte[] verificationInput = binaryReader.ReadBytes(binaryReader.ReadInt32());
                byte[] payload = binaryReader.ReadBytes((int)(input.Length - 4L - verificationInput.Length));
                binaryReader.Close();

                // Payload byte 0 must be 0; the nonce echo follows at bytes 1 to 8.
                if (payload.Length == 0 || payload[0] != 0)
                {
                    status = LicenseStatus.InvalidHardwareId;
                    if (!calledByUser)
                    {
                        ReportLicenseError(lockCreator);
                    }

                    return false;
                }

                if (BytesEqualAt(nonce, payload, 0, 1, 8))
                {
                    byte[] array10 = new byte[16];
                    Array.Copy(payload, 9, array10, 0, 16);
                    Guid machineId = new Guid(array10);
                    // Bytes 9 to 24 form the machine GUID, 25 to 28 the flags, and 29 to 32 the
                    // interval in seconds. A shorter payload throws here and ends up as Demo.
                    int licenseFlags = BitConverter.ToInt32(payload, 25);
                    int syncInterval = BitConverter.ToInt32(payload, 29);
                    // Only one watcher is live at a time, so the old heartbeat is stopped before
                    // the static field is overwritten.
                    if (LicenseExpiryWatcher.m_ExpressionGlobal != null)
                    {
                        LicenseExpiryWatcher.m_ExpressionGlobal.StopHeartbeat();
                    }

                    LicenseExpiryWatcher.m_ExpressionGlobal = new LicenseExpiryWatcher(nonceSync, namingStrategy, machineId, licenseFlags, rules, syncInterval, lockCreator);
                    // The first beat and every later one come after syncInterval seconds; for
                    // example, 60 gives 60,000 ms.
                    LicenseExpiryWatcher.m_ExpressionGlobal.configGlobal = new System.Threading.Timer(LicenseExpiryWatcher.m_ExpressionGlobal.OnHeartbeat, null, syncInterval * 1000, syncInterval * 1000);
                    return true;
                }
                else
                {

                    status = LicenseStatus.Demo;
                    if (!calledByUser)
                    {
                        ReportExpired(lockCreator);
                    }

                    return false;
                }
            }
            catch (Exception)
            {

                // flag shows whether a verifier had answered, which separates a bad reply (Demo)
                // from a failed exchange (CommunicationProblems).
                status = (flag ? LicenseStatus.Demo : LicenseStatus.CommunicationProblems);
                if (!calledByUser)
                {
                    if (flag)
                    {
                        ReportExpired(lockCreator);
                    }
                    else
                    {
                        ReportTaskFailure(lockCreator);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Calls ActivationSession.H1Obia1MDC(true) while the process exits. Exceptions are dropped
        /// so shutdown continues.
        /// </summary>
        private static void OnProcessExit(object sender, EventArgs e)
        {
            try
            {
                ActivationSession.H1Obia1MDC(true);
            }
            catch { }
        }

        /// <summary>
        /// Activates over a direct channel instead of the verifiers. The reply is checked by
        /// LicenseConfiguration.ValidateLicense and the nonce echo, and a timed ActivationSession
        /// is registered whose id comes back in sessionId. Failures set status and return false,
        /// and report only when calledByUser is false.
        /// </summary>
        internal static bool TryActivateLicense(byte[] verifyKey, byte[] iv, LicenseConfiguration lockValidator, LicenseConfiguration lockCreator, ref LicenseStatus status, bool calledByUser, bool resetSessions, out string sessionId, NetworkCredential credential)
        {
            sessionId = "";
            try
            {
                // The exit handler is attached once per process, however many activations run.
                if (!_WorkerRepository)
                {
                    _WorkerRepository = true;
                    AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
                }

                byte[] nonce = new byte[8];
                RandomNumberGenerator.Fill(nonce);

                ulong nonceSync = BitConverter.ToUInt64(nonce, 0);
                byte[] namingStrategy = Encoding.Unicode.GetBytes(BuildModelKey(true, true, true, true, true, true, true));
                string magicValue = BqFQj7erFt();
                if (magicValue != null && magicValue.Length > 0 && magicValue != TextLookup.TextTable.KqT1ttjTA(732))
                {
                    namingStrategy = Encoding.Unicode.GetBytes(magicValue);
                }
                byte[] merging = Encoding.Unicode.GetBytes(Environment.MachineName);

                // Layout: byte 0 is 0, bytes 1 to 8 hold the nonce, byte 9 the key length, then
                // the key, one byte with the machine-name length, and the UTF-16 machine name.
                // Example: a 20-byte key and the name PC1 (6 bytes) give 37 bytes, with the name
                // length at index 30.
                byte[] array3 = new byte[11 + namingStrategy.Length + merging.Length];
                array3[0] = 0;
                Array.Copy(nonce, 0, array3, 1, 8);
                array3[9] = Convert.ToByte(namingStrategy.Length);
                Array.Copy(namingStrategy, 0, array3, 10, namingStrategy.Length);
                array3[10 + namingStrategy.Length] = Convert.ToByte(merging.Length);
                Array.Copy(merging, 0, array3, 11 + namingStrategy.Length, merging.Length);

                // Host and port both come from serializerMerchant. The connected channel is later
                // handed to the session.
                ChannelClient channel = new ChannelClient(MessageSubscriber.ExtractHostName(lockValidator.serializerMerchant), MessageSubscriber.ParsePort(lockValidator.serializerMerchant));

                channel.Connect();
                var array4 = channel.Exchange(array3, 13);

                // This test runs before the empty check, so any reply whose first byte is 1 counts
                // as a hardware-id rejection, whatever its length.
                if (array4 != null && array4.Length > 0 && array4[0] == 1)
                {

                    status = LicenseStatus.InvalidHardwareId;
                    if (!calledByUser)
                    {
                        ReportLicenseError(lockCreator);
                    }

                    return false;
                }

                if (array4 == null || array4.Length == 0)
                {

                    status = LicenseStatus.CommunicationProblems;
                    if (!calledByUser)
                    {
                        ReportTaskFailure(lockCreator);
                    }

                    return false;
                }
                byte[] response = array4;
                // The reply is used as received, with no decryption step, and its layout is parsed
                // the same way as in TryValidateLicense.
                if (LicenseConfiguration.ValidateLicense(response))
                {
                    MemoryStream input = new MemoryStream(response);
                    BinaryReader binaryReader = new BinaryReader(input);
                    input.Position = 0L;
                    byte[] verificationInput = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    byte[] payload = binaryReader.ReadBytes((int)(input.Length - 4L - verificationInput.Length));
                    binaryReader.Close();

                    if (payload.Length == 0 || payload[0] != 0)
                    {
                        status = LicenseStatus.InvalidHardwareId;
                        if (!calledByUser)
                        {
                            ReportLicenseError(lockCreator);
                        }

                        return false;
                    }

                    if (BytesEqualAt(nonce, payload, 0, 1, 8))
                    {
                        byte[] array10 = new byte[16];
                        Array.Copy(payload, 9, array10, 0, 16);
                        Guid machineId = new Guid(array10);
                        int licenseFlags = BitConverter.ToInt32(payload, 25);
                        int syncInterval = BitConverter.ToInt32(payload, 29);
                        // When requested, existing sessions are handled through CheckAll before
                        // the new one is added.
                        if (resetSessions)
                        {
                            ActivationSession.CheckAll();
                        }

                        ActivationSession session = new ActivationSession(nonceSync, namingStrategy, machineId, licenseFlags, lockValidator.serializerMerchant, syncInterval, lockCreator, channel);
                        session.processGlobal = lockValidator.serializerMerchant;
                        session.m_CreatorGlobal = credential;

                        // The session is stored under its own id, the same id returned to the
                        // caller.
                        ActivationSession.RegisterSession(session.m_SpecificationGlobal, session);

                        // Runs the session callback every syncInterval seconds, starting one
                        // interval from now.
                        session.valueGlobal = new System.Threading.Timer(session.zrbb2vuU3e, null, syncInterval * 1000, syncInterval * 1000);
                        sessionId = session.m_SpecificationGlobal;
                        return true;
                    }
                    else
                    {

                        // A nonce mismatch on this path reports CommunicationProblems, whereas
                        // TryValidateLicense reports Demo for the same case.
                        status = LicenseStatus.CommunicationProblems;
                        if (!calledByUser)
                        {
                            ReportTaskFailure(lockCreator);
                        }

                        return false;
                    }
                }
                else
                {

                    status = LicenseStatus.CommunicationProblems;
                    if (!calledByUser)
                    {
                        ReportTaskFailure(lockCreator);
                    }

                    return false;
                }
            }
            catch (Exception)
            {

                status = LicenseStatus.CommunicationProblems;
                if (!calledByUser)
                {
                    ReportTaskFailure(lockCreator);
                }

                return false;
            }
        }


        /// <summary>
        /// BackgroundWorker DoWork handler that calls gMvQlaXvHe(true); the sender and event
        /// arguments are not used.
        /// </summary>
        private static void RefreshLicenseInBackground(object sender, DoWorkEventArgs e)
        {
            gMvQlaXvHe(true);
        }
        #endregion


    }

}
