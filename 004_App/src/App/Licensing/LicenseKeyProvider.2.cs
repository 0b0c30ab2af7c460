/*
 * Supplies component licenses through the ComponentModel license provider hook and runs the online
 * checks behind them. GetLicense and EnsureTypeLicensed both funnel into Y9aQJ2rdx8 under the
 * shared getterSerializer lock, either inline or on a BackgroundWorker whose handlers take the
 * same lock, and finished checks report to EvaluationMonitor.CheckFinished. TryValidateLicense and
 * TryActivateLicense send a nonce-tagged request carrying a hardware id and read back a signed
 * reply. On success they start a timer that keeps rechecking a session; on failure they set the
 * status and, unless silent, call handlers that may show a message, disable the main window and
 * end the process. A four-word xorshift generator keeps its state in shared fields, so any Next
 * method or FillRandomBytes advances the sequence for all the others.
 */
namespace App.Licensing
{
    internal partial class LicenseKeyProvider : global::System.ComponentModel.LicenseProvider
    {
        internal static void InitializeComSecurity()
        {
            string marker = "";
            // COM security is configured only on Windows; on other platforms the method does
            // nothing.
            if (global::System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(global::System.Runtime.InteropServices.OSPlatform.Windows) && marker.Length != -1)
            {
                // The return code is not read, so the method behaves the same whether or not COM
                // accepted these settings.
                CoInitializeSecurity(global::System.IntPtr.Zero, -1, global::System.IntPtr.Zero,
                    global::System.IntPtr.Zero, 0, 3, global::System.IntPtr.Zero, 0, global::System.IntPtr.Zero);
            }
        }
        /// <summary>
        /// Maps a small hive selector to a root value and wraps it, with the given access mask,
        /// through RegistryKeyHandle.FromHandle. Selector 1 takes the root from the
        /// m_PrototypeSerializer field, 2 and 3 use fixed constants, and any other number,
        /// including 0 or a negative, falls to the default constant. For example, CreateStateFor(3,
        /// access) passes 2147483650 on.
        /// </summary>
        private static RegistryKeyHandle CreateStateFor(int hive, int access)
        {
            uint root;
            switch (hive)
            {
                case 1:
                    root = m_PrototypeSerializer;
                    break;
                case 2:
                    root = 2147483651u;
                    break;
                case 3:
                    root = 2147483650u;
                    break;
                default:
                    root = 2147483649u;
                    break;
            }
            return RegistryKeyHandle.FromHandle(root, access);
        }
        /// <summary>
        /// Returns 0 for kind 0 because GetHostCode returns 0. Any other kind picks a size by
        /// process bitness: 256 in a 32-bit process and 512 in a 64-bit one.
        /// </summary>
        private static int GetBufferSize(int kind)
        {
            if (kind == 0)
            {
                return GetHostCode();
            }
            if (!global::System.Environment.Is64BitProcess)
            {
                return 256;
            }
            return 512;
        }
        /// <summary>
        /// Constant 0. Callers use it as an array index and as a return value, so changing it
        /// shifts which slot OnLicenseDoWork reads as the context and what GetBufferSize(0)
        /// returns.
        /// </summary>
        private static int GetHostCode()
        {
            return 0;
        }
        /// <summary>
        /// Runs on the worker thread that GetLicense starts. The argument array must keep
        /// GetLicense's order of context, type, instance and allowExceptions, because values are
        /// read back by position, and the bool cast throws if slot 3 holds anything else.
        /// </summary>
        private void OnLicenseDoWork(object sender, global::System.ComponentModel.DoWorkEventArgs e)
        {
            object[] arguments = (object[])e.Argument;
            // GetHostCode returns 0, so this reads the first slot; "as" yields null instead of
            // throwing if the slot holds another type.
            global::System.ComponentModel.LicenseContext context = arguments[GetHostCode()] as global::System.ComponentModel.LicenseContext;
            global::System.Type type = arguments[1] as global::System.Type;
            object instance = arguments[2];
            bool allowExceptions = (bool)arguments[3];

            // The worker takes the same lock as GetLicense, so it waits until the GetLicense call
            // that queued it has returned its RuntimeLicense and released the lock.
            lock (getterSerializer)
            {
                // The license ends up in e.Result. If the check throws, BackgroundWorker captures
                // the exception and reports it through the completed event's Error instead of
                // letting it escape the worker thread.
                e.Result = Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
            }

        }
        /// <summary>
        /// Runs when the background check ends, whether it succeeded or threw. It reports the end
        /// to EvaluationMonitor under the shared lock so the report cannot interleave with another
        /// check.
        /// </summary>
        private void OnLicenseWorkCompleted(object sender, global::System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            lock (getterSerializer)
            {
                IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
            }
        }
        /// <summary>
        /// Entry point that LicenseManager calls for a licensed type. Design-time requests are
        /// checked inline and their result is returned. Other requests start the check on a
        /// BackgroundWorker and immediately return a RuntimeLicense, so the caller does not wait
        /// for the check.
        /// </summary>
        public override global::System.ComponentModel.License GetLicense(global::System.ComponentModel.LicenseContext context, global::System.Type type, object instance, bool allowExceptions)
        {
            lock (getterSerializer)
            {
                // This is set on every call, before the early return, so EvaluationMonitor sees
                // that a license was requested even when no new check starts.
                IntelliLock.Licensing.EvaluationMonitor._ObjectConfiguration = true;
                // _TagSerializer marks a check in progress. A second request meanwhile, or a
                // reentrant call on the same thread (Monitor locks are reentrant), gets a
                // RuntimeLicense at once instead of a nested check.
                if (_TagSerializer)
                {
                    return new RuntimeLicense(this, "");
                }
                _TagSerializer = true;
                bool checkInBackground = true;
                // A null context takes the background path; only an explicit Designtime context
                // forces the inline check.
                if (context != null && context.UsageMode == global::System.ComponentModel.LicenseUsageMode.Designtime)
                {
                    checkInBackground = false;
                }
                if (GetHostCode() != 1718264361 && checkInBackground)
                {
                    // The worker is not kept in a field; only its DoWork and completed handlers
                    // run after this method returns.
                    global::System.ComponentModel.BackgroundWorker backgroundWorker = new global::System.ComponentModel.BackgroundWorker();
                    backgroundWorker.DoWork += new global::System.ComponentModel.DoWorkEventHandler(OnLicenseDoWork);
                    backgroundWorker.RunWorkerCompleted += new global::System.ComponentModel.RunWorkerCompletedEventHandler(OnLicenseWorkCompleted);
                    // RunWorkerAsync takes a single argument, so the four values are boxed into
                    // one array that OnLicenseDoWork unpacks by index.
                    backgroundWorker.RunWorkerAsync(new object[]
					{
						context,
						type,
						instance,
						allowExceptions
					});
                    // The caller gets a RuntimeLicense at once; the check's own result is only
                    // stored in the worker's e.Result.
                    return new RuntimeLicense(this, "");
                }
                // The inline check runs while the lock is held, so a background check queued by an
                // earlier call waits until this one finishes.
                global::System.ComponentModel.License result = Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
                // The flag is cleared before CheckFinished so the next request starts a fresh
                // check. If Y9aQJ2rdx8 throws, the flag stays set and the exception leaves the
                // method, with the lock released on the way out.
                _TagSerializer = false;
                IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
                return result;
            }
        }
        /// <summary>
        /// Runs the check once per process for the provider type itself, passing true as the
        /// instance and allowExceptions set. The flag is raised before the lock is taken, so a
        /// second caller returns at once rather than waiting for the first check to finish.
        /// </summary>
        internal static void EnsureTypeLicensed()
        {
            if (!_BaseSerializer)
            {
                _BaseSerializer = true;
                lock (getterSerializer)
                {
                    // The method is static, so a new provider instance serves as the receiver for
                    // the instance method Y9aQJ2rdx8.
                    new LicenseKeyProvider().Y9aQJ2rdx8(null, typeof(LicenseKeyProvider), true, true, false, false, false, "", "", null, false, false, false);
                    IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
                }
            }
        }
        /// <summary>
        /// Builds a path from the license base directory, the licensing assembly's simple name, the
        /// separator string KqT1ttjTA(70) and fileName, through the format string KqT1ttjTA(44).
        /// </summary>
        internal static string BuildLicenseFilePath(string fileName)
        {
            // LicenseManager.CurrentContext is passed so that, inside a designer, the assembly
            // location resolved by the designer is used.
            string directory = GetLicenseBaseDirectory(global::System.ComponentModel.LicenseManager.CurrentContext);
            return string.Format(
                CryptoHelpers.AlgorithmFactory.KqT1ttjTA(44),
                directory, typeof(ILLicenseModule).Assembly.GetName().Name
                    + CryptoHelpers.AlgorithmFactory.KqT1ttjTA(70) + fileName);
        }
        /// <summary>
        /// Takes the same inputs as BuildLicenseFilePath but uses the format string KqT1ttjTA(76),
        /// giving a second path for the same assembly and fileName.
        /// </summary>
        internal static string BuildLicenseCachePath(string fileName)
        {
            string directory = GetLicenseBaseDirectory(global::System.ComponentModel.LicenseManager.CurrentContext);
            return string.Format(
                CryptoHelpers.AlgorithmFactory.KqT1ttjTA(76),
                directory, typeof(ILLicenseModule).Assembly.GetName().Name
                + CryptoHelpers.AlgorithmFactory.KqT1ttjTA(70) + fileName);
        }
        /// <summary>
        /// Uses the same format string and name as BuildLicenseFilePath, with the user's temp
        /// directory in place of the license base directory, so the two paths differ only in their
        /// directory argument.
        /// </summary>
        internal static string BuildTempLicensePath(string fileName)
        {
            return string.Format(
                CryptoHelpers.AlgorithmFactory.KqT1ttjTA(44),
                global::System.IO.Path.GetTempPath(),
                typeof(ILLicenseModule).Assembly.GetName().Name
                + CryptoHelpers.AlgorithmFactory.KqT1ttjTA(70) + fileName);
        }
        
        /// <summary>
        /// Hashes the text's bytes with xUvBH0yf5 and renders the result as hex.
        /// BitConverter.ToString joins byte pairs with dashes (bytes 0xAB, 0x01 give "AB-01"), and
        /// Replace then removes the string KqT1ttjTA(104) from that text. Null and empty input both
        /// return an empty string without hashing.
        /// </summary>
        internal static string ComputeHexHash(string value)
        {
            if (value == null || value.Length == 0)
            {
                return string.Empty;
            }
            // Encoding.Default depends on the runtime: the ANSI code page on .NET Framework and
            // UTF-8 on .NET Core and later. The same text can therefore hash differently across
            // runtimes.
            return global::System.BitConverter.ToString(CryptoHelpers.AlgorithmFactory.xUvBH0yf5(global::System.Text.Encoding.Default.GetBytes(value))).Replace(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(104), "");
        }
        /// <summary>
        /// Finds the directory holding the licensing assembly. A designer context is asked first
        /// through ITypeResolutionService, because at design time the assembly can be loaded from
        /// elsewhere. Without a context, the service or a path, the assembly's own location is
        /// used.
        /// </summary>
        internal static string GetLicenseBaseDirectory(global::System.ComponentModel.LicenseContext context)
        {
            string path = null;
            if (context != null)
            {
                global::System.ComponentModel.Design.ITypeResolutionService typeResolutionService
                    = (global::System.ComponentModel.Design.ITypeResolutionService)context.GetService(typeof(global::System.ComponentModel.Design.ITypeResolutionService));
                if (typeResolutionService != null)
                {
                    path = global::System.IO.Path.GetDirectoryName(typeResolutionService.GetPathOfAssembly(typeof(ILLicenseModule).Assembly.GetName()));
                }
            }
            if (path != null)
            {
                return path;
            }
            // CodeBase is a URI string. When it starts with the prefix KqT1ttjTA(110), that prefix
            // is removed; otherwise the module's FullyQualifiedName supplies the path.
            path = typeof(ILLicenseModule).Assembly.CodeBase;
            if (path.StartsWith(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(110)))
            {
                path = path.Replace(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(110), "");
            }
            else
            {
                path = typeof(ILLicenseModule).Module.FullyQualifiedName;
            }
            // Only the directory part of the resolved path is returned.
            return global::System.IO.Path.GetDirectoryName(path);
        }
        /// <summary>
        /// Seeds the four-word generator. Only the first word comes from seed; the other three are
        /// reset from globalSerializer, _ErrorSerializer and m_VisitorSerializer.
        /// </summary>
        internal void SeedRandom(int seed)
        {
            _TokenSerializer = (uint)seed;
            annotationSerializer = globalSerializer;
            m_ProccesorSerializer = _ErrorSerializer;
            candidateSerializer = m_VisitorSerializer;
        }
        /// <summary>
        /// Each Next method performs one xorshift step. The oldest word x is mixed as t = x ^ (x
        /// &lt;&lt; 11), the words shift down one place, and the new last word becomes w ^ (w
        /// &gt;&gt; 19) ^ t ^ (t &gt;&gt; 8). This method keeps the low 31 bits and draws again
        /// when all of them are ones, so the result lies in 0..2147483646.
        /// </summary>
        internal int NextPositiveInt()
        {
            uint t = _TokenSerializer ^ _TokenSerializer << 11;
            _TokenSerializer = annotationSerializer;
            annotationSerializer = m_ProccesorSerializer;
            m_ProccesorSerializer = candidateSerializer;
            // The compound ^= updates candidateSerializer and yields the new value; the outer
            // assignment stores that same value again.
            candidateSerializer = (candidateSerializer ^= candidateSerializer >> 19 ^ (t ^ t >> 8));
            uint value = candidateSerializer & 2147483647u;
            if (value == 2147483647u)
            {
                // Recursion happens only on the single value 2147483647, so a redraw is rare and
                // deep recursion is not expected.
                return NextPositiveInt();
            }
            return (int)value;
        }
        /// <summary>
        /// Scales the 31-bit output by dicSerializer and by maxValue, then truncates toward zero,
        /// so maxValue 0 gives 0. A negative maxValue throws before the state advances.
        /// </summary>
        internal int NextIntBelow(int maxValue)
        {
            if (maxValue < 0)
            {
                throw new global::System.Exception(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(130) + maxValue.ToString() + CryptoHelpers.AlgorithmFactory.KqT1ttjTA(156));
            }
            uint t = _TokenSerializer ^ _TokenSerializer << 11;
            _TokenSerializer = annotationSerializer;
            annotationSerializer = m_ProccesorSerializer;
            m_ProccesorSerializer = candidateSerializer;
            return (int)(dicSerializer * (double)(2147483647u & (candidateSerializer ^= candidateSerializer >> 19 ^ (t ^ t >> 8))) * (double)maxValue);
        }
        /// <summary>
        /// Wraps NextIntRangeCore and returns maxValue whenever the core result falls outside
        /// minValue..maxValue. Any overshoot, such as rounding at the top of the range, is clamped
        /// to the upper bound.
        /// </summary>
        internal int NextIntInRange(int minValue, int maxValue)
        {
            int value = NextIntRangeCore(minValue, maxValue);
            if (value >= minValue && value <= maxValue)
            {
                return value;
            }
            return maxValue;
        }
        /// <summary>
        /// Throws before advancing the state when minValue &gt; maxValue. maxValue - minValue
        /// overflows int when the span exceeds int.MaxValue; for example, -2000000000 and
        /// 2000000000 give a negative range. That case scales the full 32-bit word by
        /// m_EventSerializer and by the span computed in long.
        /// </summary>
        private int NextIntRangeCore(int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new global::System.Exception(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(208));
            }
            uint t = _TokenSerializer ^ _TokenSerializer << 11;
            _TokenSerializer = annotationSerializer;
            annotationSerializer = m_ProccesorSerializer;
            m_ProccesorSerializer = candidateSerializer;
            int range = maxValue - minValue;
            if (range < 0)
            {
                return minValue + (int)(m_EventSerializer * (double)(candidateSerializer ^= candidateSerializer >> 19 ^ (t ^ t >> 8)) * ((long)maxValue - (long)minValue));
            }
            // Normal case: the 31-bit word is scaled by dicSerializer and by range, truncated,
            // then offset by minValue.
            return minValue + (int)(dicSerializer * (double)(2147483647u & (candidateSerializer ^= candidateSerializer >> 19 ^ (t ^ t >> 8))) * (double)range);
        }
        /// <summary>
        /// Returns the 31-bit output of one step scaled by dicSerializer.
        /// </summary>
        internal double NextDouble()
        {
            uint t = _TokenSerializer ^ _TokenSerializer << 11;
            _TokenSerializer = annotationSerializer;
            annotationSerializer = m_ProccesorSerializer;
            m_ProccesorSerializer = candidateSerializer;
            return dicSerializer * (double)(2147483647u & (candidateSerializer ^= candidateSerializer >> 19 ^ (t ^ t >> 8)));
        }
        /// <summary>
        /// Fills buffer with generator output, four little-endian bytes per step, working on local
        /// copies of the state. The limit is Length - 3, so the loop runs only while four bytes
        /// fit. A 6-byte buffer gets bytes 0-3 from one step and bytes 4-5 from a second. An empty
        /// buffer leaves the state unchanged.
        /// </summary>
        internal void FillRandomBytes(byte[] buffer)
        {
            uint x = _TokenSerializer;
            uint y = annotationSerializer;
            uint z = m_ProccesorSerializer;
            uint w = candidateSerializer;
            int index = 0;
            int limit = buffer.Length - 3;
            while (index < limit)
            {
                uint t = x ^ x << 11;
                x = y;
                y = z;
                z = w;
                w = (w ^ w >> 19 ^ (t ^ t >> 8));
                buffer[index++] = (byte)w;
                buffer[index++] = (byte)(w >> 8);
                buffer[index++] = (byte)(w >> 16);
                buffer[index++] = (byte)(w >> 24);
            }
            // One more step supplies the 1 to 3 remaining bytes. Its unused high bytes are
            // discarded, but the step still advances the state fully.
            if (index < buffer.Length)
            {
                uint t = x ^ x << 11;
                x = y;
                y = z;
                z = w;
                w = (w ^ w >> 19 ^ (t ^ t >> 8));
                buffer[index++] = (byte)w;
                if (index < buffer.Length)
                {
                    buffer[index++] = (byte)(w >> 8);
                    if (index < buffer.Length)
                    {
                        buffer[index++] = (byte)(w >> 16);
                        if (index < buffer.Length)
                        {
                            buffer[index] = (byte)(w >> 24);
                        }
                    }
                }
            }
            // Writing the locals back makes later Next calls continue from where this fill
            // stopped.
            _TokenSerializer = x;
            annotationSerializer = y;
            m_ProccesorSerializer = z;
            candidateSerializer = w;
        }
        /// <summary>
        /// Returns the full 32-bit output of one step, unmasked.
        /// </summary>
        internal uint NextUInt()
        {
            uint t = _TokenSerializer ^ _TokenSerializer << 11;
            _TokenSerializer = annotationSerializer;
            annotationSerializer = m_ProccesorSerializer;
            m_ProccesorSerializer = candidateSerializer;
            return candidateSerializer ^= candidateSerializer >> 19 ^ (t ^ t >> 8);
        }
        /// <summary>
        /// Clears the top bit of the output, giving 0..int.MaxValue. Unlike NextPositiveInt, it can
        /// return int.MaxValue and never redraws.
        /// </summary>
        internal int NextNonNegativeInt()
        {
            uint t = _TokenSerializer ^ _TokenSerializer << 11;
            _TokenSerializer = annotationSerializer;
            annotationSerializer = m_ProccesorSerializer;
            m_ProccesorSerializer = candidateSerializer;
            return 2147483647 & (int)(candidateSerializer ^= candidateSerializer >> 19 ^ (t ^ t >> 8));
        }
        /// <summary>
        /// Hands out bits from one cached generator word. _ServiceSerializer is the mask for the
        /// current bit. When the mask has reached 1, a new word is drawn into _StateSerializer and
        /// the mask restarts at m_PrototypeSerializer. The result is true when the masked bit is 0.
        /// </summary>
        internal bool NextBit()
        {
            if (_ServiceSerializer == 1u)
            {
                uint t = _TokenSerializer ^ _TokenSerializer << 11;
                _TokenSerializer = annotationSerializer;
                annotationSerializer = m_ProccesorSerializer;
                m_ProccesorSerializer = candidateSerializer;
                _StateSerializer = (candidateSerializer ^= candidateSerializer >> 19 ^ (t ^ t >> 8));
                _ServiceSerializer = m_PrototypeSerializer;
                return (_StateSerializer & _ServiceSerializer) == 0u;
            }
            // The mask shifts before the test, so each later call tests the next lower bit. After
            // bit 0 is tested, the next call draws a new word.
            return (_StateSerializer & (_ServiceSerializer >>= 1)) == 0u;
        }
        private void EmptyHandler()
        {
        }

        /// <summary>
        /// Timer handler that compares the current time with the time stored on the previous tick.
        /// File times count 100-nanosecond units, so 10000000 is one second. Ticks closer than that
        /// in either direction end the process with exit code 1. The stored time is updated after
        /// the test, so the first comparison uses m_StrategySerializer's initial value.
        /// </summary>
        private static void CheckClockTampering(object sender, global::System.Timers.ElapsedEventArgs e)
        {
            if (global::System.Math.Abs(global::System.DateTime.Now.ToFileTimeUtc() - m_StrategySerializer.ToFileTimeUtc()) < 10000000L)
            {
                TerminateProcess(GetCurrentProcess(), 1);
            }
            m_StrategySerializer = global::System.DateTime.Now;
        }

        /// <summary>
        /// Compares count bytes of first from firstOffset with second from secondOffset. It returns
        /// false instead of throwing when either range runs past its array, and count 0 returns
        /// true.
        /// </summary>
        private static bool BytesEqualAt(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
        {
            if (firstOffset + count > first.Length || secondOffset + count > second.Length)
            {
                return false;
            }
            for (int i = 0; i < count; i++)
            {
                if (first[firstOffset + i] != second[secondOffset + i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Failure path for an invalid license, using the message stored in settings.codeRules.
        /// </summary>
        private static void HandleInvalidLicense(LicenseSettings2 settings)
        {

            HandleLicenseFailure(settings, settings.codeRules);
        }
        /// <summary>
        /// Uses the same failure path as an invalid license, with the fixed message KqT1ttjTA(274).
        /// </summary>
        private static void HandleExpiredLicense(LicenseSettings2 settings)
        {
            HandleLicenseFailure(settings, CryptoHelpers.AlgorithmFactory.KqT1ttjTA(274));
        }
        /// <summary>
        /// m_ProducerModel decides whether a message is shown, and m_BroadcasterModel decides
        /// whether the application is shut down. With both set, a repeating timer may start and the
        /// main window is disabled before the message, then the process is terminated.
        /// EvaluationMonitor.LicenseExpiredCall runs in every case.
        /// </summary>
        private static void HandleLicenseFailure(LicenseSettings2 settings, string message)
        {
            if (settings.m_ProducerModel)
            {
                if (settings.m_BroadcasterModel)
                {
                    if (filterSerializer)
                    {
                        // The first delay comes from _ProcessSerializer, then the timer repeats
                        // every 30000 ms. Keeping it in a static field keeps it reachable, so the
                        // garbage collector does not reclaim it.
                        ExpiryNotifier._ComparatorHelper = new global::System.Threading.Timer(new global::System.Threading.TimerCallback(new ExpiryNotifier().nAfbPjXhsO), null, _ProcessSerializer, 30000);
                    }
                    try
                    {
                        // EnableWindow is a Windows call, so it is skipped elsewhere. Any
                        // exception is swallowed so the message is still shown.
                        if (global::System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(global::System.Runtime.InteropServices.OSPlatform.Windows))
                        {
                            EnableWindow(global::System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch
                    {
                    }
                }
                // When m_BroadcasterModel is set, the message appears only after the main window
                // has been disabled.
                ShowMessage(message);
            }
            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
            // Termination is attempted even when no message was shown. A failure to terminate is
            // swallowed, and the process keeps running.
            if (settings.m_BroadcasterModel)
            {
                try
                {
                    TerminateProcess(GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Follows HandleLicenseFailure's steps, but _InitializerRules decides whether the message
        /// is shown and its text comes from settings.m_ContextRules. Window disabling,
        /// LicenseExpiredCall and termination follow the same m_BroadcasterModel rules.
        /// </summary>
        private static void HandleRevokedLicense(LicenseSettings2 settings)
        {
            if (settings._InitializerRules)
            {
                string message = settings.m_ContextRules;
                if (settings.m_BroadcasterModel)
                {
                    if (filterSerializer)
                    {
                        ExpiryNotifier._ComparatorHelper = new global::System.Threading.Timer(new global::System.Threading.TimerCallback(new ExpiryNotifier().nAfbPjXhsO), null, _ProcessSerializer, 30000);
                    }
                    try
                    {
                        if (global::System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(global::System.Runtime.InteropServices.OSPlatform.Windows))
                        {
                            EnableWindow(global::System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch
                    {
                    }
                }
                ShowMessage(message);
            }
            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
            if (settings.m_BroadcasterModel)
            {
                try
                {
                    TerminateProcess(GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Writes one tagged field: a tag byte, the UTF-8 byte count as two little-endian bytes,
        /// then the bytes. Null, empty and all-whitespace values write nothing. The trimmed text is
        /// cut to 128 characters, which keeps the count well inside two bytes. For example, "  PC1
        /// " with tag 1 writes 01 03 00 and the three letters.
        /// </summary>
        private static void WriteHostInfoField(global::System.IO.Stream stream, byte tag, string value)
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
            if (value.Length > 128)
            {
                value = value.Substring(0, 128);
            }
            byte[] bytes = global::System.Text.Encoding.UTF8.GetBytes(value);
            stream.WriteByte(tag);
            stream.WriteByte((byte)(bytes.Length & 255));
            stream.WriteByte((byte)((bytes.Length >> 8) & 255));
            stream.Write(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// When settings.taskModel is set, appends the machine and user names to a request. The
        /// request comes back unchanged otherwise, when neither name is available, or on any
        /// exception. The block added is four fixed marker bytes, version byte 1, the block length
        /// as two little-endian bytes, then the fields. A 30-byte request with 12 bytes of fields
        /// becomes 30 + 7 + 12 = 49 bytes.
        /// </summary>
        private static byte[] AppendHostInfo(byte[] request, LicenseSettings2 settings)
        {
            if (request == null || settings == null || !settings.taskModel)
            {
                return request;
            }
            try
            {
                string machineName = string.Empty;
                string userName = string.Empty;
                // Each name is read in its own try, so failing to read one still lets the other be
                // sent.
                try
                {
                    machineName = global::System.Environment.MachineName;
                }
                catch
                {
                }
                try
                {
                    userName = global::System.Environment.UserName;
                }
                catch
                {
                }
                byte[] hostInfo;
                using (global::System.IO.MemoryStream memoryStream = new global::System.IO.MemoryStream())
                {
                    WriteHostInfoField(memoryStream, 1, machineName);
                    WriteHostInfoField(memoryStream, 2, userName);
                    hostInfo = memoryStream.ToArray();
                }
                if (hostInfo.Length == 0)
                {
                    return request;
                }
                // The length must fit the two length bytes written below; anything over 65535 is
                // not appended at all.
                if (hostInfo.Length > 65535)
                {
                    return request;
                }
                byte[] extended = new byte[request.Length + 7 + hostInfo.Length];
                global::System.Array.Copy(request, 0, extended, 0, request.Length);
                int offset = request.Length;
                extended[offset++] = 73;
                extended[offset++] = 76;
                extended[offset++] = 70;
                extended[offset++] = 77;
                extended[offset++] = 1;
                extended[offset++] = (byte)(hostInfo.Length & 255);
                extended[offset++] = (byte)((hostInfo.Length >> 8) & 255);
                global::System.Array.Copy(hostInfo, 0, extended, offset, hostInfo.Length);
                return extended;
            }
            catch
            {
                return request;
            }
        }
        /// <summary>
        /// Online check through LicenseVerifier. It sends a fresh nonce, the hardware id and the
        /// payload, decrypts the reply with key and iv, verifies its signature, and requires the
        /// reply to echo the nonce. On success it replaces LicenseSession.mockHelper with a session
        /// whose timer calls CheckLicense. Every failure sets status, runs a handler unless silent,
        /// and returns false.
        /// </summary>
        internal static bool TryValidateLicense(byte[] key, byte[] iv, byte[] payload, LicenseSettings2 serverSettings, LicenseSettings2 settings, ref IntelliLock.Licensing.LicenseStatus status, bool silent)
        {
            // Records whether any server answered, so the catch block can tell an unreached server
            // (Invalid) from a bad reply (Locked).
            bool serverReached = false;
            try
            {
                // The random nonce ties the reply to this request; a reply that does not echo
                // these eight bytes is refused.
                byte[] nonce = new byte[8];
                global::System.Security.Cryptography.RandomNumberGenerator.Fill(nonce);
                ulong nonceValue = global::System.BitConverter.ToUInt64(nonce, 0);

                byte[] hardwareId = global::System.Text.Encoding.Unicode.GetBytes(
                    BuildLicenseKeyUnchecked(true, true, true, true, true, true, true));
                // A non-empty GetConstantValue result other than KqT1ttjTA(576) replaces the
                // computed hardware id.
                string constantValue = GetConstantValue();
                if (constantValue != null && constantValue.Length > 0 && constantValue != CryptoHelpers.AlgorithmFactory.KqT1ttjTA(576))
                {
                    hardwareId = global::System.Text.Encoding.Unicode.GetBytes(constantValue);
                }
                byte[] payloadLength = global::System.BitConverter.GetBytes(payload.Length);
                // Layout: byte 0 is 0, bytes 1-8 hold the nonce, byte 9 the id length, bytes 10-13
                // the payload length in machine byte order, then the id and the payload. A 40-byte
                // id and 100-byte payload give 154 bytes. An id over 255 bytes makes
                // Convert.ToByte throw, which is reported as Invalid.
                byte[] request = new byte[14 + hardwareId.Length + payload.Length];
                request[0] = 0;
                global::System.Array.Copy(nonce, 0, request, 1, 8);
                request[9] = global::System.Convert.ToByte(hardwareId.Length);
                global::System.Array.Copy(payloadLength, 0, request, 10, 4);
                global::System.Array.Copy(hardwareId, 0, request, 14, hardwareId.Length);
                global::System.Array.Copy(payload, 0, request, 14 + hardwareId.Length, payload.Length);
                request = AppendHostInfo(request, serverSettings);
                byte[] response = null;

                string serverAddress = serverSettings.m_PredicateModel;
                // m_PredicateModel can list servers separated by ';'. The list is used only when
                // KqT1ttjTA(630) appears after the first character. Servers are tried in order
                // until one returns a non-empty reply, and that server's address is kept for the
                // session.
                if (serverSettings.m_PredicateModel.IndexOf(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(630)) > 0)
                {
                    foreach (string entry in serverSettings.m_PredicateModel.Split(';', global::System.StringSplitOptions.None))
                    {
                        string candidate = entry.Trim();
                        LicenseVerifier verifier = new LicenseVerifier(candidate);
                        if (verifier.TryUpload(request, out var reply))
                        {
                            // Any successful upload counts as reaching a server, even with an
                            // empty reply. If every server answers empty, the check fails as
                            // Locked.
                            serverReached = true;
                            response = reply;
                            if (response != null)
                            {
                                if (response.Length != 0)
                                {
                                    serverAddress = candidate;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    LicenseVerifier verifier = new LicenseVerifier(serverSettings.m_PredicateModel);
                    serverReached = verifier.TryUpload(request, out response);
                }

                if (!serverReached)
                {
                    status = IntelliLock.Licensing.LicenseStatus.Invalid;
                    if (!silent)
                    {
                        HandleInvalidLicense(settings);
                    }
                    return false;
                }
                // A one-byte reply is a status code rather than a license: 1 is reported as
                // Expired through the revoked handler, and 2 as Locked through the expired
                // handler.
                if (response != null && response.Length == 1 && response[0] == 1)
                {
                    status = IntelliLock.Licensing.LicenseStatus.Expired;
                    if (!silent)
                    {
                        HandleRevokedLicense(settings);
                    }
                    return false;
                }
                if (response != null && response.Length == 1 && response[0] == 2)
                {
                    status = IntelliLock.Licensing.LicenseStatus.Locked;
                    if (!silent)
                    {
                        HandleExpiredLicense(settings);
                    }
                    return false;
                }
                if (response == null || response.Length == 0)
                {
                    status = IntelliLock.Licensing.LicenseStatus.Locked;
                    if (!silent)
                    {
                        HandleExpiredLicense(settings);
                    }
                    return false;
                }

                byte[] decrypted = new byte[0];

                // The reply is decrypted in CBC mode with the caller's key and iv. A wrong key or
                // damaged data usually makes FlushFinalBlock throw on the padding, which the catch
                // reports as Locked.
                global::System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithm = CryptoHelpers.AlgorithmFactory.TyTXRgSF4();
                symmetricAlgorithm.Mode = global::System.Security.Cryptography.CipherMode.CBC;
                global::System.Security.Cryptography.ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
                global::System.IO.MemoryStream memoryStream = new global::System.IO.MemoryStream();
                global::System.Security.Cryptography.CryptoStream cryptoStream = new global::System.Security.Cryptography.CryptoStream(memoryStream, transform, global::System.Security.Cryptography.CryptoStreamMode.Write);
                cryptoStream.Write(response, 0, response.Length);
                cryptoStream.FlushFinalBlock();
                decrypted = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();

                // Decrypted data holds an Int32 signature length, the signature, then the body. It
                // is parsed only if settings.VerifySignature accepts it.
                if (settings.VerifySignature(decrypted))
                {
                    global::System.IO.MemoryStream dataStream = new global::System.IO.MemoryStream(decrypted);
                    global::System.IO.BinaryReader binaryReader = new global::System.IO.BinaryReader(dataStream);
                    dataStream.Position = 0L;
                    byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    // The body is everything after the 4-byte length and the signature.
                    byte[] body = binaryReader.ReadBytes((int)dataStream.Length - 4 - signature.Length);
                    binaryReader.Close();
                    if (body.Length != 0)
                    {
                        // A first body byte of 0 means accepted. Any other first byte is reported
                        // as Expired, as is an empty body.
                        if (body[0] == 0)
                        {
                            // Body bytes 1-8 must equal the nonce. Bytes 9-24 then hold the
                            // session GUID, 25-28 an Int32 session value, and 29-32 the recheck
                            // interval in seconds. A body too short for these reads throws and is
                            // reported as Locked.
                            if (BytesEqualAt(nonce, body, 0, 1, 8))
                            {
                                byte[] idBytes = new byte[16];
                                global::System.Array.Copy(body, 9, idBytes, 0, 16);
                                global::System.Guid sessionId = new global::System.Guid(idBytes);
                                int sessionValue = global::System.BitConverter.ToInt32(body, 25);
                                int intervalSeconds = global::System.BitConverter.ToInt32(body, 29);
                                // Only one session stays live: the previous session's checks are
                                // stopped before it is replaced.
                                if (LicenseSession.mockHelper != null)
                                {
                                    LicenseSession.mockHelper.StopChecks();
                                }
                                LicenseSession.mockHelper = new LicenseSession(nonceValue, hardwareId, sessionId, sessionValue, serverAddress, intervalSeconds, settings);
                                // The timer fires after one interval and then repeats at that
                                // interval; intervalSeconds 300 gives 300000 ms for both.
                                LicenseSession.mockHelper.paramHelper = new global::System.Threading.Timer(new global::System.Threading.TimerCallback(LicenseSession.mockHelper.CheckLicense), null, intervalSeconds * 1000, intervalSeconds * 1000);
                                return true;
                            }
                            status = IntelliLock.Licensing.LicenseStatus.Locked;
                            if (!silent)
                            {
                                HandleExpiredLicense(settings);
                            }
                            return false;
                        }
                        else
                        {
                            status = IntelliLock.Licensing.LicenseStatus.Expired;
                            if (!silent)
                            {
                                HandleRevokedLicense(settings);
                            }
                            return false;
                        }
                    }
                    status = IntelliLock.Licensing.LicenseStatus.Expired;
                    if (!silent)
                    {
                        HandleRevokedLicense(settings);
                    }
                    return false;
                }
                status = IntelliLock.Licensing.LicenseStatus.Locked;
                if (!silent)
                {
                    HandleExpiredLicense(settings);
                }
                return false;
            }
            catch (global::System.Exception)
            {
                // Every exception lands here, and the status depends on whether a server had
                // already replied.
                status = (serverReached ? IntelliLock.Licensing.LicenseStatus.Locked : IntelliLock.Licensing.LicenseStatus.Invalid);
                if (!silent)
                {
                    if (serverReached)
                    {
                        HandleExpiredLicense(settings);
                    }
                    else
                    {
                        HandleInvalidLicense(settings);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Attached to ProcessExit by TryActivateLicense; calls LicenseHeartbeat.H1Obia1MDC(true)
        /// and swallows exceptions so they cannot disrupt shutdown.
        /// </summary>
        private static void OnProcessExit(object sender, global::System.EventArgs e)
        {
            try
            {
                LicenseHeartbeat.H1Obia1MDC(true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Activates over a LicenseChannel to the host and port parsed from
        /// serverSettings.m_PolicyModel. The reply is not decrypted: LicenseSettings2.LoadRules
        /// decides whether to accept it, and it is then parsed with the same signature and body
        /// layout as in TryValidateLicense. On success, a LicenseHeartbeat is registered and its
        /// key is returned in sessionKey. Failures leave sessionKey empty.
        /// </summary>
        internal static bool TryActivateLicense(byte[] key, byte[] iv, LicenseSettings2 serverSettings, LicenseSettings2 settings, ref IntelliLock.Licensing.LicenseStatus status, bool silent, bool refreshExisting, out string sessionKey, global::System.Net.NetworkCredential credential)
        {
            sessionKey = "";
            try
            {
                // The exit hook is attached only on the first activation, so repeated activations
                // add no duplicate handlers.
                if (!_ServerSerializer)
                {
                    _ServerSerializer = true;
                    global::System.AppDomain.CurrentDomain.ProcessExit += new global::System.EventHandler(OnProcessExit);
                }
                byte[] nonce = new byte[8];
                global::System.Security.Cryptography.RandomNumberGenerator.Fill(nonce);
                ulong nonceValue = global::System.BitConverter.ToUInt64(nonce, 0);

                byte[] hardwareId = global::System.Text.Encoding.Unicode.GetBytes(
                    BuildLicenseKeyUnchecked(true, true, true, true, true, true, true));
                string constantValue = GetConstantValue();
                if (constantValue != null && constantValue.Length > 0 && constantValue != CryptoHelpers.AlgorithmFactory.KqT1ttjTA(576))
                {
                    hardwareId = global::System.Text.Encoding.Unicode.GetBytes(constantValue);
                }
                byte[] machineName = global::System.Text.Encoding.Unicode.GetBytes(global::System.Environment.MachineName);
                // Layout: byte 0 is 0, bytes 1-8 hold the nonce, byte 9 the id length, then the
                // id, one machine-name length byte and the UTF-16 name. A 40-byte id and name
                // "PC1" (6 bytes) give 57 bytes, with the name length at offset 50. A length over
                // 255 makes Convert.ToByte throw, which is reported as Invalid.
                byte[] request = new byte[11 + hardwareId.Length + machineName.Length];
                request[0] = 0;
                global::System.Array.Copy(nonce, 0, request, 1, 8);
                request[9] = global::System.Convert.ToByte(hardwareId.Length);
                global::System.Array.Copy(hardwareId, 0, request, 10, hardwareId.Length);
                request[10 + hardwareId.Length] = global::System.Convert.ToByte(machineName.Length);
                global::System.Array.Copy(machineName, 0, request, 11 + hardwareId.Length, machineName.Length);

                LicenseChannel channel = new LicenseChannel(
                    HostProbe.ParseHost(serverSettings.m_PolicyModel),
                    HostProbe.ParsePort(serverSettings.m_PolicyModel));
                // Exceptions from Connect or SendReceive, such as an unreachable host, are caught
                // and reported as Invalid.
                channel.Connect();
                byte[] response = channel.SendReceive(request, 13);

                // Length is checked before reading the first byte, so an empty reply reaches the
                // empty check instead of throwing. Unlike TryValidateLicense, a leading 1 means
                // Expired whatever the reply's length.
                if (response != null && response.Length != 0 && response[0] == 1)
                {
                    status = IntelliLock.Licensing.LicenseStatus.Expired;
                    if (!silent)
                    {
                        HandleRevokedLicense(settings);
                    }
                    return false;
                }
                if (response == null || response.Length == 0)
                {
                    status = IntelliLock.Licensing.LicenseStatus.Invalid;
                    if (!silent)
                    {
                        HandleInvalidLicense(settings);
                    }
                    return false;
                }

                byte[] data = response;
                // LoadRules gates the whole reply, and a rejected reply is reported as Invalid.
                if (LicenseSettings2.LoadRules(data))
                {
                    global::System.IO.MemoryStream dataStream = new global::System.IO.MemoryStream(data);
                    global::System.IO.BinaryReader binaryReader = new global::System.IO.BinaryReader(dataStream);
                    dataStream.Position = 0L;
                    byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    byte[] body = binaryReader.ReadBytes((int)dataStream.Length - 4 - signature.Length);
                    binaryReader.Close();
                    if (body.Length != 0)
                    {
                        if (body[0] == 0)
                        {
                            // A nonce mismatch is reported as Invalid here, whereas
                            // TryValidateLicense reports it as Locked.
                            if (BytesEqualAt(nonce, body, 0, 1, 8))
                            {
                                byte[] idBytes = new byte[16];
                                global::System.Array.Copy(body, 9, idBytes, 0, 16);
                                global::System.Guid sessionId = new global::System.Guid(idBytes);
                                int sessionValue = global::System.BitConverter.ToInt32(body, 25);
                                int intervalSeconds = global::System.BitConverter.ToInt32(body, 29);
                                // With refreshExisting set, the existing heartbeats are refreshed
                                // before this one is registered.
                                if (refreshExisting)
                                {
                                    LicenseHeartbeat.RefreshAll();
                                }
                                // The heartbeat keeps the open channel, so the connection stays
                                // with the session after this method returns.
                                LicenseHeartbeat heartbeat = new LicenseHeartbeat(nonceValue, hardwareId, sessionId, sessionValue, serverSettings.m_PolicyModel, intervalSeconds, settings, channel);
                                heartbeat.resolverHelper = serverSettings.m_PolicyModel;
                                heartbeat.m_StructHelper = credential;
                                // The heartbeat is registered under its own _InterceptorHelper
                                // key, which is also returned as sessionKey so the caller can
                                // refer to this session.
                                LicenseHeartbeat.Register(heartbeat._InterceptorHelper, heartbeat);
                                // Validate runs every intervalSeconds, starting one interval from
                                // now.
                                heartbeat.m_SchemaHelper = new global::System.Threading.Timer(new global::System.Threading.TimerCallback(heartbeat.Validate), null, intervalSeconds * 1000, intervalSeconds * 1000);
                                sessionKey = heartbeat._InterceptorHelper;
                                return true;
                            }
                            status = IntelliLock.Licensing.LicenseStatus.Invalid;
                            if (!silent)
                            {
                                HandleInvalidLicense(settings);
                            }
                            return false;
                        }
                        else
                        {
                            status = IntelliLock.Licensing.LicenseStatus.Expired;
                            if (!silent)
                            {
                                HandleRevokedLicense(settings);
                            }
                            return false;
                        }
                    }
                    status = IntelliLock.Licensing.LicenseStatus.Expired;
                    if (!silent)
                    {
                        HandleRevokedLicense(settings);
                    }
                    return false;
                }
                status = IntelliLock.Licensing.LicenseStatus.Invalid;
                if (!silent)
                {
                    HandleInvalidLicense(settings);
                }
                return false;
            }
            catch (global::System.Exception)
            {
                // Any exception, whether from the network, parsing or the hardware id, is reported
                // as Invalid however far the exchange got.
                status = IntelliLock.Licensing.LicenseStatus.Invalid;
                if (!silent)
                {
                    HandleInvalidLicense(settings);
                }
                return false;
            }
        }
        /// <summary>
        /// BackgroundWorker handler that calls gMvQlaXvHe(true) and ignores its arguments. An
        /// exception from that call is captured by the worker rather than raised on the caller's
        /// thread.
        /// </summary>
        private static void OnRevalidateDoWork(object sender, global::System.ComponentModel.DoWorkEventArgs e)
        {
            gMvQlaXvHe(true);
        }
    }
}
