using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace LicenseProtection
{
    [DesignTimeVisible(false)]
    internal partial class BroadcastLicenseProvider : LicenseProvider
    {
        internal static object m_SetterValue;
        internal static object propertyValue;
        private static SortedList m_CreatorValue;
        private static SortedList exceptionValue;
        private static bool m_ProccesorValue;
        private const int _AuthenticationValue = 1718264361;
        private static bool _GlobalValue;
        internal static byte[] refValue;
        private const double _IndexerValue = 4.656612873077393e-10;
        private const double publisherValue = 2.3283064365386963e-10;
        private const uint _ParamsValue = 842502087u;
        private const uint _SchemaValue = 3579807591u;
        private const uint m_QueueValue = 273326509u;
        private uint _ComparatorValue;
        private uint m_FacadeValue;
        private uint mapperValue;
        private uint _StructValue;
        private uint contextValue;
        internal static byte[] specificationValue;
        internal static byte[] m_ProcessValue;
        internal static string m_CallbackValue;
        internal static string _RoleValue;
        private static System.Timers.Timer m_ThreadValue;
        private static DateTime m_DicValue;
        private static byte[] repositoryValue;
        private static bool _WrapperValue;
        private static string _ParameterValue;
        private static string algoValue;
        private static string _StrategyValue;
        private static string m_CustomerValue;
        private static bool m_ConfigValue;
        private static bool m_ServiceValue;
        private static object m_ComposerValue;
        private static bool infoValue;
        private static bool attrValue;
        private static List<DriveInfo> m_StubValue;
        internal static bool _AttributeValue;
        internal static int m_ConfigurationValue;
        internal static LicenseRecord m_ManagerValue;
        private static string _AdvisorValue;
        private static bool stateValue;
        private static string helperValue;
        internal static string _UtilsValue;
        internal static string m_ListenerValue;
        private const uint _StatusValue = 1073741824u;
        private const uint requestValue = 2147483648u;
        private const uint prototypeValue = 1u;
        private const uint fieldValue = 2u;
        private const uint _InvocationValue = 1u;
        private const uint _EventValue = 2u;
        private const uint importerValue = 3u;
        private const uint _ReaderValue = 4u;
        private static string m_InstanceValue;
        private static bool registryValue;
        private static string m_ExpressionValue;
        private static bool m_TagValue;
        private static string policyValue;
        private static bool candidateValue;
        private static string decoratorValue;
        private static bool _RecordValue;
        private static Hashtable _ExporterValue;
        private static string _TokenizerValue;
        private static bool pageValue;
        private static string _TestValue;
        private static bool _MerchantValue;
        private static string connectionValue;
        private static bool iteratorValue;
        private static Hashtable _WorkerValue;
        private static string serverValue;
        private static bool m_WriterValue;
        private static string m_ConsumerValue;
        private static bool m_ModelValue;

        [DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto)]
        public static extern int MessageBox(nint hWnd, string text, string caption, int type);

        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        internal static extern bool EnableWindow(nint hWnd, bool enable);

        [DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
        public static extern uint GetModuleFileName([In] nint module, [Out] StringBuilder fileName, [In][MarshalAs(UnmanagedType.U4)] int size);

        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(nint process, int exitCode);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern nint GetCurrentProcess();

        [DllImport("kernel32.dll", EntryPoint = "GetFileSize", SetLastError = true)]
        private static extern uint GetFileSize(uint file, nint fileSizeHigh);

        [DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
        private static extern uint ReadFile(uint file, byte[] buffer, uint bytesToRead, ref uint bytesRead, nint overlapped);

        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern uint CreateFile(string fileName, uint desiredAccess, uint shareMode, nint securityAttributes, uint creationDisposition, uint flagsAndAttributes, nint templateFile);

        [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        private static extern nint CreateFile(string fileName, uint desiredAccess, int shareMode, nint securityAttributes, int creationDisposition, int flagsAndAttributes, nint templateFile);

        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        private static extern bool WriteFile(uint file, byte[] buffer, uint bytesToWrite, ref uint bytesWritten, nint overlapped);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(uint handle);

        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(nint adapterInfo, ref long size);

        private static int GetAuthenticationToken()
        {
            return _AuthenticationValue;
        }

        private void OnLicenseWorkDoWork(object sender, DoWorkEventArgs e)
        {
            // The argument array is built in GetLicense in the fixed order context, type,
            // instance, allowExceptions; both sides must keep that order.
            object[] arguments = (object[])e.Argument;
            LicenseContext context = arguments[0] as LicenseContext;
            Type type = arguments[1] as Type;
            object instance = arguments[2];
            bool allowExceptions = (bool)arguments[3];
            // Work from the worker, its completion and EnsureInitialized all hold the same lock,
            // so license creation never runs on two threads at once.
            lock (m_SetterValue)
            {
                e.Result = CreateLicense(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
            }
        }

        private void OnLicenseWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (m_SetterValue)
            {
                IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
            }
        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            IntelliLock.Licensing.EvaluationMonitor.adapterVal = true;
            // The guard flag is set before the license is built, so a nested call made during
            // creation gets an empty handle instead of recursing. It is cleared only on the
            // synchronous path below.
            if (m_ProccesorValue)
            {
                return new LicenseHandle(this, "");
            }
            // This flag is not reset on the background path or when CreateLicense throws; later
            // calls then keep getting empty handles.
            m_ProccesorValue = true;

            bool isRuntime = true;
            if (context != null && context.UsageMode == LicenseUsageMode.Designtime)
            {
                isRuntime = false;
            }

            // The token method returns the constant it is compared with, so this condition is
            // false as written and the license is built synchronously below. The background path
            // only runs if the token and the constant differ.
            if (!(GetAuthenticationToken() == _AuthenticationValue) & isRuntime)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(OnLicenseWorkDoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnLicenseWorkCompleted);
                worker.RunWorkerAsync(new object[] { context, type, instance, allowExceptions });
                // The caller gets an empty handle right away, and the real result lands in the
                // worker's e.Result, which nothing here hands back to the caller.
                return new LicenseHandle(this, "");
            }

            License license = CreateLicense(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
            m_ProccesorValue = false;
            IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
            return license;
        }

        internal static void EnsureInitialized()
        {
            // Set before the lock is taken, so a second caller returns at once, even while the
            // first is still creating the license.
            if (_GlobalValue)
                return;

            _GlobalValue = true;
            lock (m_SetterValue)
            {
                // No context is given here, so GetLicenseDirectory falls back to the assembly
                // location rather than a design-time resolver.
                new BroadcastLicenseProvider().CreateLicense(null, typeof(BroadcastLicenseProvider), true, true, false, false, false, "", "", null, false, false, false);
                IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
            }
        }

        internal static string BuildLicensePath(string suffix)
        {
            // The license and alternate paths use different format strings but the same directory
            // and file name. The file name is the assembly name, a separator and the suffix.
            string directory = GetLicenseDirectory(LicenseManager.CurrentContext);
            return string.Format(ResourceStrings.Lookup.GetString(1326), directory,
                typeof(ILLicenseModule).Assembly.GetName().Name + ResourceStrings.Lookup.GetString(1352) + suffix);
        }

        internal static string BuildAlternatePath(string suffix)
        {
            string directory = GetLicenseDirectory(LicenseManager.CurrentContext);
            return string.Format(ResourceStrings.Lookup.GetString(1358), directory,
                typeof(ILLicenseModule).Assembly.GetName().Name + ResourceStrings.Lookup.GetString(1352) + suffix);
        }

        internal static string BuildTempPath(string suffix)
        {
            // Same format and name as the license path, but rooted in the user's temp folder, so
            // it needs no write access beside the assembly.
            return string.Format(ResourceStrings.Lookup.GetString(1326), Path.GetTempPath(),
                typeof(ILLicenseModule).Assembly.GetName().Name + ResourceStrings.Lookup.GetString(1352) + suffix);
        }

        internal static string ComputeHexHash(string text)
        {
            // Null and empty input both give an empty string, not the hash of zero bytes.
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            // Encoding.Default depends on the platform, so non-ASCII text may hash differently
            // from one machine to another.
            byte[] hash = ResourceStrings.Lookup.ComputeHash(Encoding.Default.GetBytes(text));
            // BitConverter gives pairs such as "0A-1B"; removing the separator leaves plain
            // uppercase hex, two characters per byte.
            return BitConverter.ToString(hash).Replace(ResourceStrings.Lookup.GetString(1386), "");
        }

        internal static string GetLicenseDirectory(LicenseContext context)
        {
            string path = null;
            // At design time the resolver gives the path of the referenced assembly, which can
            // differ from where the code is loaded from.
            if (context != null)
            {
                ITypeResolutionService resolver = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
                if (resolver != null)
                {
                    path = Path.GetDirectoryName(resolver.GetPathOfAssembly(typeof(ILLicenseModule).Assembly.GetName()));
                }
            }
            if (path != null)
                return path;

            // CodeBase is a URI; if it starts with the prefix, removing the prefix leaves a local
            // path. Otherwise the module's file path is used.
            path = typeof(ILLicenseModule).Assembly.CodeBase;
            string prefix = ResourceStrings.Lookup.GetString(1392);
            if (path.StartsWith(prefix))
            {
                path = path.Replace(prefix, "");
            }
            else
            {
                path = typeof(ILLicenseModule).Module.FullyQualifiedName;
            }
            return Path.GetDirectoryName(path);
        }

        /// <summary>
        /// Only the first state word comes from the seed; the other three are fixed constants, so
        /// equal seeds always give equal sequences. Call this before NextRandom, or all four words
        /// start at zero.
        /// </summary>
        internal void SeedRandom(int seed)
        {
            _ComparatorValue = (uint)seed;
            m_FacadeValue = _ParamsValue;
            mapperValue = _SchemaValue;
            _StructValue = m_QueueValue;
        }

        /// <summary>
        /// Xorshift generator over four 32-bit words of state: each call shifts the words down one
        /// slot and computes only the last one fresh, so the output depends on all four seeded
        /// values.
        /// </summary>
        internal int NextRandom()
        {
            uint shifted = _ComparatorValue ^ (_ComparatorValue << 11);
            _ComparatorValue = m_FacadeValue;
            m_FacadeValue = mapperValue;
            mapperValue = _StructValue;
            _StructValue = _StructValue ^ (_StructValue >> 19) ^ (shifted ^ (shifted >> 8));

            // Masking drops the top bit, so the result is never negative; for example 0xFFFFFFFF
            // becomes 2147483647.
            uint value = _StructValue & 2147483647u;
            // The single value 2147483647 is drawn again, so results always fall in 0 to
            // 2147483646. Callers can rely on never seeing int.MaxValue.
            if (value == 2147483647u)
                return NextRandom();
            return (int)value;
        }
    }
}
