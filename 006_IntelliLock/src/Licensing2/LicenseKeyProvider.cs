using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Timers;

namespace Licensing2
{
    [DesignTimeVisible(false)]
    internal partial class LicenseKeyProvider : System.ComponentModel.LicenseProvider
    {
        internal static object m_CollectionService;
        internal static object m_MapperService;
        private static SortedList _ExporterService;
        private static SortedList m_ParameterService;
        private static bool _ConfigService;
        private const int serverService = 1718264361;
        private static bool valService;
        internal static byte[] comparatorService;
        private const double IntToUnitDouble = 4.656612873077393e-10;
        private const double UIntToUnitDouble = 2.3283064365386963e-10;
        private const uint SeedY = 842502087u;
        private const uint SeedZ = 3579807591u;
        private const uint SeedW = 273326509u;
        private uint _x;
        private uint _y;
        private uint _z;
        private uint _w;
        private uint _bitBuffer;
        internal static byte[] _ProcessService;
        internal static byte[] requestService;
        internal static string iteratorService;
        internal static string _DatabaseService;
        private static System.Timers.Timer m_ResolverService;
        private static DateTime expressionService;
        private static byte[] m_InterceptorService;
        private static bool m_AdvisorService;
        private static string m_AlgoService;
        private static string _RuleService;
        private static string _UtilsService;
        private static string writerService;
        private static string m_WatcherService;
        private static bool m_HelperService;
        private static bool _ParamsService;
        private static object _RecordService;
        private static bool tokenService;
        private static bool publisherService;
        private static List<DriveInfo> testsService;
        private static object contextService;
        private const string annotationService = "Conversions.System.Internal.Int64";
        private static System.Threading.Timer proxyService;
        private static bool m_StatusService;
        private static readonly object objectService;
        internal static bool listenerService;
        internal static int m_ReponseService;
        internal static LicenseSettings m_TaskService;
        private static string creatorService;
        private static bool _AttributeService;
        private static string m_CustomerService;
        private const uint _MethodService = 1073741824u;
        private const uint _SingletonService = 2147483648u;
        private const uint instanceService = 1u;
        private const uint eventService = 2u;
        private const uint _AttrService = 1u;
        private const uint _FieldService = 2u;
        private const uint _VisitorService = 3u;
        private const uint invocationService = 4u;
        private static string tokenizerService;
        private static string m_DicService;
        private static bool m_DecoratorService;
        private static string callbackService;
        private static string strategyService;
        private static bool predicateService;
        private static string m_TagService;
        private static bool _ConfigurationService;
        private static string m_MappingService;
        private static bool m_ModelService;
        private static Hashtable m_StateService;
        private static string bridgeService;
        private static string m_ItemService;
        private static bool m_RulesService;
        private static string _CodeService;
        private static string clientService;
        private static bool connectionService;
        private static string _IndexerService;
        private static bool _RefService;
        private static Hashtable repositoryService;
        private static string threadService;
        private static string baseService;
        private static bool _ProducerService;
        private static string stubService;
        private static bool m_MockService;

        private const IntelliLock.Licensing.LicenseStatus StatusValidationFailed = (IntelliLock.Licensing.LicenseStatus)7;
        private const IntelliLock.Licensing.LicenseStatus StatusLocked = (IntelliLock.Licensing.LicenseStatus)10;
        private const IntelliLock.Licensing.LicenseStatus StatusServerUnreachable = (IntelliLock.Licensing.LicenseStatus)11;

        [DllImport("ole32.dll", SetLastError = false)]
        internal static extern int CoInitializeSecurity(IntPtr pSecDesc, int cAuthSvc, IntPtr asAuthSvc, IntPtr pReserved1, int dwAuthnLevel, int dwImpLevel, IntPtr pAuthList, int dwCapabilities, IntPtr pReserved3);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = false)]
        public static extern int MessageBox(IntPtr hWnd, string text, string caption, int options);

        [DllImport("user32.dll", SetLastError = false)]
        internal static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint GetModuleFileName([In] IntPtr hModule, [Out] StringBuilder lpFilename, [In][MarshalAs(UnmanagedType.U4)] int nSize);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(IntPtr hProcess, int uExitCode);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint GetFileSize(uint hFile, IntPtr lpFileSizeHigh);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint ReadFile(uint hFile, byte[] lpBuffer, uint nNumberOfBytesToRead, ref uint lpNumberOfBytesRead, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll")]
        private static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, int dwShareMode, IntPtr lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool WriteFile(uint hFile, byte[] lpBuffer, uint nNumberOfBytesToWrite, ref uint lpNumberOfBytesWritten, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(uint hObject);

        [DllImport("iphlpapi.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(IntPtr pAdapterInfo, ref long pBufOutLen);

        internal static void InitializeSecurity()
        {
            // CoInitializeSecurity exists only on Windows. The guard keeps other platforms from
            // hitting a missing ole32 entry point.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // cAuthSvc -1 lets COM choose the authentication services, level 0 is the default,
                // and impersonation level 3 is Impersonate. The returned HRESULT is ignored, so a
                // call made after COM security was already set fails silently.
                CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero);
            }
        }

        private static EntropySource CreateEntropySource(int kind, int size)
        {
            uint handle;
            switch (kind)
            {
                case 1:
                    handle = _SingletonService;
                    break;
                case 2:
                    handle = 2147483651u;
                    break;
                case 3:
                    handle = 2147483650u;
                    break;
                default:
                    handle = 2147483649u;
                    break;
            }
            // Kind 1 uses _SingletonService. Any kind other than 1, 2 or 3 falls through to the
            // default handle.
            return EntropySource.CreateFromHandle(handle, size);
        }

        private static int GetPaddingSize(int length)
        {
            // Empty input needs no padding. Otherwise padding is 256 bytes in a 32-bit process and
            // 512 in a 64-bit one.
            if (length == 0)
            {
                return 0;
            }
            if (!Environment.Is64BitProcess)
            {
                return 256;
            }
            return 512;
        }

        private static int GetServerId()
        {
            return serverService;
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread. The argument array must keep the order built in
        /// GetLicense: context, type, instance, allowExceptions.
        /// </summary>
        private void DoLicenseWork(object sender, DoWorkEventArgs e)
        {
            object[] arguments = (object[])e.Argument;
            LicenseContext context = arguments[0] as LicenseContext;
            Type type = arguments[1] as Type;
            object instance = arguments[2];
            bool allowExceptions = (bool)arguments[3];
            // Takes the same lock as GetLicense, so a background check never overlaps a foreground
            // one.
            lock (m_CollectionService)
            {
                e.Result = Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
            }
        }

        private void OnLicenseWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (m_CollectionService)
            {
                IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
            }
        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            // All entry points share m_CollectionService, so only one licence check runs at a
            // time.
            lock (m_CollectionService)
            {
                IntelliLock.Licensing.EvaluationMonitor.m_CallbackQueue = true;
                // Re-entry guard: while a check is in progress, a nested request gets a
                // placeholder TrialLicense instead of starting a second check.
                if (_ConfigService)
                {
                    return new TrialLicense(this, "");
                }
                _ConfigService = true;
                bool runtime = true;
                // A null context counts as runtime. Only an explicit design-time context clears
                // the flag.
                if (context != null && context.UsageMode == LicenseUsageMode.Designtime)
                {
                    runtime = false;
                }
                if (!(GetServerId() == serverService) & runtime)
                {
                    // Starts the check off the calling thread and returns a placeholder at once.
                    // OnLicenseWorkCompleted reports completion later.
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(DoLicenseWork);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnLicenseWorkCompleted);
                    worker.RunWorkerAsync(new object[] { context, type, instance, allowExceptions });
                    return new TrialLicense(this, "");
                }
                License license = Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
                // Cleared only after the synchronous check returns, so the re-entry guard stays up
                // for its whole length.
                _ConfigService = false;
                IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
                return license;
            }
        }

        internal static void EnsureInitialized()
        {
            // The flag is set before the lock is taken, so this method starts at most one check
            // per process.
            if (!valService)
            {
                valService = true;
                lock (m_CollectionService)
                {
                    new LicenseKeyProvider().Y9aQJ2rdx8(null, typeof(LicenseKeyProvider), true, true, false, false, false, "", "", null, false, false, false);
                    IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
                }
            }
        }

        internal static string FormatLicenseMessage(string fileName)
        {
            string directory = GetLicenseDirectory(LicenseManager.CurrentContext);
            return string.Format(Licensing.LicenseGuard.DecryptPolicyString(3134), directory, typeof(ILLicenseModule).Assembly.GetName().Name + Licensing.LicenseGuard.DecryptPolicyString(3160) + fileName);
        }

        internal static string FormatDesigntimeMessage(string fileName)
        {
            string directory = GetLicenseDirectory(LicenseManager.CurrentContext);
            return string.Format(Licensing.LicenseGuard.DecryptPolicyString(3166), directory, typeof(ILLicenseModule).Assembly.GetName().Name + Licensing.LicenseGuard.DecryptPolicyString(3160) + fileName);
        }

        internal static string FormatTempLicenseMessage(string fileName)
        {
            return string.Format(Licensing.LicenseGuard.DecryptPolicyString(3134), Path.GetTempPath(), typeof(ILLicenseModule).Assembly.GetName().Name + Licensing.LicenseGuard.DecryptPolicyString(3160) + fileName);
        }

        internal static string ComputeHashHex(string text)
        {
            // Null and empty text both give an empty string rather than the hash of zero bytes.
            if (text == null || text.Length == 0)
            {
                return string.Empty;
            }
            // On .NET Core and later, Encoding.Default is UTF-8, so the same text produces the
            // same hash on every host.
            return BitConverter.ToString(Licensing.LicenseGuard.ComputeHashCompat(Encoding.Default.GetBytes(text))).Replace(Licensing.LicenseGuard.DecryptPolicyString(3194), "");
        }

        internal static string GetLicenseDirectory(LicenseContext context)
        {
            string path = null;
            // In a designer, the type resolution service knows where the assembly really lives.
            // Prefer that path when it is available.
            if (context != null)
            {
                ITypeResolutionService resolver = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
                if (resolver != null)
                {
                    path = Path.GetDirectoryName(resolver.GetPathOfAssembly(typeof(ILLicenseModule).Assembly.GetName()));
                }
            }
            if (path != null)
            {
                return path;
            }
            // Fallback when there is no context or no resolver: use CodeBase if it has the
            // expected prefix, otherwise the loaded module's file path.
            path = typeof(ILLicenseModule).Assembly.CodeBase;
            if (path.StartsWith(Licensing.LicenseGuard.DecryptPolicyString(3200)))
            {
                path = path.Replace(Licensing.LicenseGuard.DecryptPolicyString(3200), "");
            }
            else
            {
                path = typeof(ILLicenseModule).Module.FullyQualifiedName;
            }
            return Path.GetDirectoryName(path);
        }

        /// <summary>
        /// Seeds the xorshift128 state. Only _x depends on the seed, and the other three words are
        /// fixed non-zero constants, so the state can never be all zero.
        /// </summary>
        internal void SeedRandom(int seed)
        {
            _x = (uint)seed;
            _y = SeedY;
            _z = SeedZ;
            _w = SeedW;
        }

        internal int NextRandomInt()
        {
            // One xorshift128 step. Every Next* method repeats these four lines, so any change to
            // them must be made in all of them.
            uint t = _x ^ _x << 11;
            _x = _y;
            _y = _z;
            _z = _w;
            _w = _w ^ _w >> 19 ^ (t ^ t >> 8);
            // Masking to 31 bits gives 0..int.MaxValue. int.MaxValue itself is redrawn, so the
            // result is always at most int.MaxValue - 1.
            uint value = _w & 2147483647u;
            if (value == 2147483647u)
            {
                return NextRandomInt();
            }
            return (int)value;
        }

        internal int NextRandomScaled(int maxValue)
        {
            if (maxValue < 0)
            {
                throw new Exception(Licensing.LicenseGuard.DecryptPolicyString(3220) + maxValue.ToString() + Licensing.LicenseGuard.DecryptPolicyString(3246));
            }
            uint t = _x ^ _x << 11;
            _x = _y;
            _y = _z;
            _z = _w;
            // IntToUnitDouble is 2^-31, so a 31-bit draw maps into [0, 1). The result is in [0,
            // maxValue), and maxValue 0 always gives 0.
            return (int)(IntToUnitDouble * (int.MaxValue & (int)(_w = _w ^ _w >> 19 ^ (t ^ t >> 8))) * maxValue);
        }

        internal int NextRandomInRange(int minValue, int maxValue)
        {
            int value = NextRandomRange(minValue, maxValue);
            // If double rounding ever lands outside [minValue, maxValue], the value is clamped to
            // maxValue rather than returned.
            if (value < minValue || value > maxValue)
            {
                return maxValue;
            }
            return value;
        }

        private int NextRandomRange(int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new Exception(Licensing.LicenseGuard.DecryptPolicyString(3298));
            }
            uint t = _x ^ _x << 11;
            _x = _y;
            _y = _z;
            _z = _w;
            // Example: minValue = int.MinValue and maxValue = int.MaxValue wraps range to -1. That
            // case is scaled over the full 32-bit draw with UIntToUnitDouble (2^-32) and a long
            // span.
            int range = maxValue - minValue;
            if (range < 0)
            {
                return minValue + (int)(UIntToUnitDouble * (_w = _w ^ _w >> 19 ^ (t ^ t >> 8)) * ((long)maxValue - (long)minValue));
            }
            return minValue + (int)(IntToUnitDouble * (int.MaxValue & (int)(_w = _w ^ _w >> 19 ^ (t ^ t >> 8))) * range);
        }

        /// <summary>
        /// Result is in [0, 1), with 31 bits of resolution.
        /// </summary>
        internal double NextRandomDouble()
        {
            uint t = _x ^ _x << 11;
            _x = _y;
            _y = _z;
            _z = _w;
            return IntToUnitDouble * (int.MaxValue & (int)(_w = _w ^ _w >> 19 ^ (t ^ t >> 8)));
        }

        internal void FillRandomBytes(byte[] buffer)
        {
            // Works on local copies of the state and writes it back at the end. All four words
            // must be written back, or the next call repeats the same sequence.
            uint x = _x;
            uint y = _y;
            uint z = _z;
            uint w = _w;
            int i = 0;
            uint t;
            // Each loop pass writes 4 bytes, low byte first. The loop runs only while at least 4
            // bytes remain, so it never writes past the end.
            int limit = buffer.Length - 3;
            while (i < limit)
            {
                t = x ^ x << 11;
                x = y;
                y = z;
                z = w;
                w = w ^ w >> 19 ^ (t ^ t >> 8);
                buffer[i++] = (byte)w;
                buffer[i++] = (byte)(w >> 8);
                buffer[i++] = (byte)(w >> 16);
                buffer[i++] = (byte)(w >> 24);
            }
            // Tail of 1 to 3 bytes: one more step is drawn and its unused high bytes are dropped.
            // Example: a 10-byte buffer takes two full words plus 2 bytes of a third. An empty
            // buffer draws nothing and leaves the state as it was.
            if (i < buffer.Length)
            {
                t = x ^ x << 11;
                x = y;
                y = z;
                z = w;
                w = w ^ w >> 19 ^ (t ^ t >> 8);
                buffer[i++] = (byte)w;
                if (i < buffer.Length)
                {
                    buffer[i++] = (byte)(w >> 8);
                    if (i < buffer.Length)
                    {
                        buffer[i++] = (byte)(w >> 16);
                        if (i < buffer.Length)
                        {
                            buffer[i] = (byte)(w >> 24);
                        }
                    }
                }
            }
            _x = x;
            _y = y;
            _z = z;
            _w = w;
        }

        internal uint NextRandomUInt()
        {
            uint t = _x ^ _x << 11;
            _x = _y;
            _y = _z;
            _z = _w;
            return _w = _w ^ _w >> 19 ^ (t ^ t >> 8);
        }

        internal int NextRandomNonNegative()
        {
            uint t = _x ^ _x << 11;
            _x = _y;
            _y = _z;
            _z = _w;
            return int.MaxValue & (int)(_w = _w ^ _w >> 19 ^ (t ^ t >> 8));
        }

        internal bool NextRandomBit()
        {
            // paramService walks a single-bit mask from the top bit down. When it reaches 1, a
            // fresh word is drawn and the mask restarts at the top bit, so each draw supplies 32
            // bits.
            if (paramService == 1u)
            {
                uint t = _x ^ _x << 11;
                _x = _y;
                _y = _z;
                _z = _w;
                _bitBuffer = _w = _w ^ _w >> 19 ^ (t ^ t >> 8);
                paramService = _SingletonService;
                return (_bitBuffer & paramService) == 0u;
            }
            return (_bitBuffer & (paramService = paramService >> 1)) == 0u;
        }

        private void ResetState()
        {
        }

        private static void CheckClockTamper(object sender, ElapsedEventArgs e)
        {
            // FILETIME units are 100 ns, so 10,000,000 is one second. If the clock reads within a
            // second of the previous tick's time, the process is terminated.
            if (Math.Abs(DateTime.Now.ToFileTimeUtc() - expressionService.ToFileTimeUtc()) < 10000000L)
            {
                TerminateProcess(GetCurrentProcess(), 1);
            }
            expressionService = DateTime.Now;
        }

        private static bool MatchBytes(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
        {
            // Bounds are checked first so a short array returns false instead of throwing. A count
            // of 0 always matches.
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

        private static void HandleInvalidLicense(LicenseSettings settings)
        {
            HandleLicenseFailure(settings, settings._TemplateConsumer);
        }

        private static void HandleExpiredLicense(LicenseSettings settings)
        {
            HandleLicenseFailure(settings, Licensing.LicenseGuard.DecryptPolicyString(3364));
        }

        private static void HandleLicenseFailure(LicenseSettings settings, string message)
        {
            // The user is warned only when _PoolConsumer is set. LicenseExpiredCall and the
            // terminate step below run either way.
            if (settings._PoolConsumer)
            {
                if (settings.m_SchemaInfo)
                {
                    if (listenerService)
                    {
                        // With listenerService set, an ExpiryMonitor timer starts after
                        // m_ReponseService ms and then repeats every 30 seconds.
                        ExpiryMonitor._SchemaConsumer = new System.Threading.Timer(new System.Threading.TimerCallback(new ExpiryMonitor().nAfbPjXhsO), null, m_ReponseService, 30000);
                    }
                    try
                    {
                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        {
                            // The main window is disabled before the message is shown. A failure
                            // here is swallowed so the message and termination still happen.
                            EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch
                    {
                    }
                }
                ShowMessage(message);
            }
            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
            if (settings.m_SchemaInfo)
            {
                try
                {
                    // Exit code 1. Errors are swallowed because nothing is left to do if the
                    // terminate call fails.
                    TerminateProcess(GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }
        }

        private static void HandleLicenseLockout(LicenseSettings settings)
        {
            // Same sequence as HandleLicenseFailure, but gated by globalConsumer and using the
            // _ProccesorConsumer text.
            if (settings.globalConsumer)
            {
                string message = settings._ProccesorConsumer;
                if (settings.m_SchemaInfo)
                {
                    if (listenerService)
                    {
                        ExpiryMonitor._SchemaConsumer = new System.Threading.Timer(new System.Threading.TimerCallback(new ExpiryMonitor().nAfbPjXhsO), null, m_ReponseService, 30000);
                    }
                    try
                    {
                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        {
                            EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch
                    {
                    }
                }
                ShowMessage(message);
            }
            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
            if (settings.m_SchemaInfo)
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

        private static void WriteLengthPrefixedString(Stream stream, byte tag, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            // Blank or whitespace-only values are skipped entirely, so neither the tag nor the
            // length is written for them.
            value = value.Trim();
            if (value.Length == 0)
            {
                return;
            }
            // Capped at 128 characters, which is at most 512 UTF-8 bytes. That easily fits the
            // two-byte length.
            if (value.Length > 128)
            {
                value = value.Substring(0, 128);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            // Record layout: one tag byte, a 16-bit little-endian byte count, then the UTF-8
            // bytes.
            stream.WriteByte(tag);
            stream.WriteByte((byte)(bytes.Length & 255));
            stream.WriteByte((byte)(bytes.Length >> 8 & 255));
            stream.Write(bytes, 0, bytes.Length);
        }

        private static byte[] AppendMachineInfo(byte[] request, LicenseSettings settings)
        {
            // Leaves the request untouched unless the settings ask for machine info.
            if (request == null || settings == null || !settings.modelInfo)
            {
                return request;
            }
            try
            {
                string machineName = string.Empty;
                string userName = string.Empty;
                try
                {
                    machineName = Environment.MachineName;
                }
                catch
                {
                }
                try
                {
                    userName = Environment.UserName;
                }
                catch
                {
                }
                byte[] info;
                using (MemoryStream stream = new MemoryStream())
                {
                    WriteLengthPrefixedString(stream, 1, machineName);
                    WriteLengthPrefixedString(stream, 2, userName);
                    info = stream.ToArray();
                }
                // When both names are blank, info is empty and nothing is appended. The 65535 cap
                // keeps the length within its two bytes.
                if (info.Length == 0 || info.Length > 65535)
                {
                    return request;
                }
                // The trailer is four fixed marker bytes, a format byte of 1, and a two-byte
                // little-endian length (7 bytes in all), followed by the records. Example: a
                // 100-byte request with 20 bytes of info becomes 127 bytes.
                byte[] result = new byte[request.Length + 7 + info.Length];
                Array.Copy(request, 0, result, 0, request.Length);
                int offset = request.Length;
                result[offset++] = 73;
                result[offset++] = 76;
                result[offset++] = 70;
                result[offset++] = 77;
                result[offset++] = 1;
                result[offset++] = (byte)(info.Length & 255);
                result[offset++] = (byte)(info.Length >> 8 & 255);
                Array.Copy(info, 0, result, offset, info.Length);
                return result;
            }
            catch
            {
                // Any failure here falls back to sending the plain request.
                return request;
            }
        }

        internal static bool ValidateLicenseKey(byte[] key, byte[] iv, byte[] payload, LicenseSettings serverSettings, LicenseSettings licenseSettings, ref IntelliLock.Licensing.LicenseStatus status, bool silent)
        {
            bool serverReached = false;
            try
            {
                // A fresh 8-byte nonce per request. The reply must echo it, so a reply captured
                // from an earlier exchange cannot be accepted.
                byte[] nonce = new byte[8];
                RandomNumberGenerator.Fill(nonce);
                ulong nonceValue = BitConverter.ToUInt64(nonce, 0);
                byte[] hostKey = Encoding.Unicode.GetBytes(BuildLicenseKey(true, true, true, true, true, true, true));
                string seed = GetSeedA();
                // A non-empty seed that differs from the policy string replaces the computed host
                // key.
                if (seed != null && seed.Length > 0 && seed != Licensing.LicenseGuard.DecryptPolicyString(3666))
                {
                    hostKey = Encoding.Unicode.GetBytes(seed);
                }
                byte[] payloadLength = BitConverter.GetBytes(payload.Length);
                // Request layout: byte 0 = 0, bytes 1-8 the nonce, byte 9 the host key length,
                // bytes 10-13 the payload length in host byte order, then the host key and the
                // payload. Example: a 40-byte key and a 100-byte payload make 154 bytes before the
                // trailer.
                byte[] request = new byte[14 + hostKey.Length + payload.Length];
                request[0] = 0;
                Array.Copy(nonce, 0, request, 1, 8);
                // The host key is UTF-16, so it must be at most 255 bytes (127 characters). A
                // longer key makes Convert.ToByte throw, and since nothing has been sent yet, that
                // ends as StatusServerUnreachable.
                request[9] = Convert.ToByte(hostKey.Length);
                Array.Copy(payloadLength, 0, request, 10, 4);
                Array.Copy(hostKey, 0, request, 14, hostKey.Length);
                Array.Copy(payload, 0, request, 14 + hostKey.Length, payload.Length);
                request = AppendMachineInfo(request, serverSettings);
                byte[] response = null;
                string serverAddress = serverSettings._StateInfo;
                // Servers are tried in list order, and the first non-empty reply wins. Any
                // successful upload sets serverReached, even if the reply is empty. If every reply
                // is empty, the last successful one is kept and serverAddress stays the whole
                // list.
                if (serverSettings._StateInfo.IndexOf(Licensing.LicenseGuard.DecryptPolicyString(3720)) > 0)
                {
                    foreach (string entry in serverSettings._StateInfo.Split(';', StringSplitOptions.None))
                    {
                        string candidate = entry.Trim();
                        KeyVerifier verifier = new KeyVerifier(candidate);
                        byte[] candidateResponse;
                        if (verifier.TryUpload(request, out candidateResponse))
                        {
                            serverReached = true;
                            response = candidateResponse;
                            if (response != null && response.Length != 0)
                            {
                                serverAddress = candidate;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    KeyVerifier verifier = new KeyVerifier(serverSettings._StateInfo);
                    serverReached = verifier.TryUpload(request, out response);
                }
                if (!serverReached)
                {
                    status = StatusServerUnreachable;
                    if (!silent)
                    {
                        HandleInvalidLicense(licenseSettings);
                    }
                    return false;
                }
                // The one-byte status replies are tested before decryption. A single byte is never
                // a whole cipher block, so decrypting it would throw and be reported as a generic
                // failure.
                if (response != null && response.Length == 1 && response[0] == 1)
                {
                    status = StatusLocked;
                    if (!silent)
                    {
                        HandleLicenseLockout(licenseSettings);
                    }
                    return false;
                }
                if (response != null && response.Length == 1 && response[0] == 2)
                {
                    status = StatusValidationFailed;
                    if (!silent)
                    {
                        HandleExpiredLicense(licenseSettings);
                    }
                    return false;
                }
                if (response == null || response.Length == 0)
                {
                    status = StatusValidationFailed;
                    if (!silent)
                    {
                        HandleExpiredLicense(licenseSettings);
                    }
                    return false;
                }
                SymmetricAlgorithm algorithm = Licensing.LicenseGuard.CreateSymmetricAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
                cryptoStream.Write(response, 0, response.Length);
                cryptoStream.FlushFinalBlock();
                byte[] decrypted = output.ToArray();
                output.Close();
                cryptoStream.Close();
                // The signature is checked over the whole decrypted block before any field is
                // trusted.
                if (licenseSettings.VerifySignature(decrypted))
                {
                    MemoryStream stream = new MemoryStream(decrypted);
                    BinaryReader reader = new BinaryReader(stream);
                    stream.Position = 0L;
                    // Decrypted layout: an int32 signature length, the signature, then the body.
                    // The body length is whatever remains after those.
                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                    byte[] body = reader.ReadBytes((int)(stream.Length - 4L - signature.Length));
                    reader.Close();
                    // The body must start with 0. An empty body or any other leading byte is
                    // treated as a lockout, not as a validation failure.
                    if (body.Length != 0 && body[0] == 0)
                    {
                        if (MatchBytes(nonce, body, 0, 1, 8))
                        {
                            // Body layout: bytes 1-8 echo the nonce, 9-24 hold the session GUID,
                            // and 25-28 and 29-32 hold two int32 values. A body shorter than 33
                            // bytes throws and ends as StatusValidationFailed.
                            byte[] sessionBytes = new byte[16];
                            Array.Copy(body, 9, sessionBytes, 0, 16);
                            Guid sessionId = new Guid(sessionBytes);
                            int sessionValue = BitConverter.ToInt32(body, 25);
                            int heartbeatSeconds = BitConverter.ToInt32(body, 29);
                            if (ActiveLicense.m_ClientConsumer != null)
                            {
                                // The old heartbeat is stopped before it is replaced, so only one
                                // heartbeat timer runs per process.
                                ActiveLicense.m_ClientConsumer.StopHeartbeat();
                            }
                            ActiveLicense.m_ClientConsumer = new ActiveLicense(nonceValue, hostKey, sessionId, sessionValue, serverAddress, heartbeatSeconds, licenseSettings);
                            // The period is in milliseconds. Example: heartbeatSeconds 60 gives a
                            // first check after 60000 ms, then one every 60000 ms.
                            ActiveLicense.m_ClientConsumer.m_ConnectionConsumer = new System.Threading.Timer(new System.Threading.TimerCallback(ActiveLicense.m_ClientConsumer.CheckHeartbeat), null, heartbeatSeconds * 1000, heartbeatSeconds * 1000);
                            return true;
                        }
                        status = StatusValidationFailed;
                        if (!silent)
                        {
                            HandleExpiredLicense(licenseSettings);
                        }
                        return false;
                    }
                    status = StatusLocked;
                    if (!silent)
                    {
                        HandleLicenseLockout(licenseSettings);
                    }
                    return false;
                }
                status = StatusValidationFailed;
                if (!silent)
                {
                    HandleExpiredLicense(licenseSettings);
                }
                return false;
            }
            catch (Exception)
            {
                // The status depends on whether any server answered before the exception. No
                // answer is reported as unreachable, and a bad reply as a validation failure.
                status = serverReached ? StatusValidationFailed : StatusServerUnreachable;
                if (!silent)
                {
                    if (serverReached)
                    {
                        HandleExpiredLicense(licenseSettings);
                    }
                    else
                    {
                        HandleInvalidLicense(licenseSettings);
                    }
                }
                return false;
            }
        }

        private static void ResetEvaluation(object sender, EventArgs e)
        {
            try
            {
                LicenseReset.H1Obia1MDC(true);
            }
            catch
            {
            }
        }
    }
}
