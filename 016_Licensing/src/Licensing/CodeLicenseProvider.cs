using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
namespace Licensing
{
    [DesignTimeVisible(false)]
    internal partial class CodeLicenseProvider : LicenseProvider
    {
        internal static object parserCode = null;
        internal static object _ExporterCode;
        static SortedList collectionCode;
        static SortedList bridgeCode;
        static bool productCode = false;
        const int contextCode = 1718264361;
        static bool descriptorCode = false;
        /// <summary>
        /// Starts empty rather than null so Length can be read before any assignment.
        /// </summary>
        internal static byte[] _TokenizerCode = new byte[0] { };
        /// <summary>
        /// Equals 1/2^31, twice the scale above; 2^30 gives 0.5.
        /// </summary>
        const double _AnnotationCode = 4.656612873077393E-10;
        /// <summary>
        /// Equals 1/2^32, so any uint multiplied by it lands in [0, 1); 2^31 gives 0.5.
        /// </summary>
        private const double m_ReponseCode = 2.3283064365386963E-10;
        private const uint m_PolicyCode = 842502087;
        private const uint filterCode = 3579807591;
        private const uint m_RecordCode = 273326509;
        uint creatorCode;
        uint m_TestsCode;
        uint _ListCode;
        uint m_PoolCode;
        uint _CallbackCode;
        internal static byte[] m_InitializerCode = new byte[0] { };
        internal static byte[] m_ContainerCode = new byte[0] { };
        internal static string factoryCode = "";
        internal static string _TagCode = "";
        private static System.Timers.Timer _AccountCode;
        private static DateTime m_RulesCode;
        private static byte[] statusCode;
        private static bool printerCode = false;
        private static string m_WatcherCode = "";
        private static string _ClientCode = "";
        private static string _ExpressionCode = "";
        private static string m_OrderCode = "";
        private static string prototypeCode = "";
        private static bool _IteratorCode = false;
        private static bool infoCode = false;
        private static object _ComparatorCode = null;
        private static bool m_MapCode = true;
        private static bool m_ImporterCode = false;
        private static List<DriveInfo> dicCode = new List<DriveInfo>();
        private static object configurationCode = null;
        private const string _QueueCode = "Conversions.System.Internal.Int64";
        private static System.Threading.Timer m_ResolverCode = null;
        private static bool _InvocationCode = true;
        /// <summary>
        /// Readonly so every lock taken on it targets the same instance.
        /// </summary>
        private static readonly object stateCode = new object();
        internal static bool visitorCode = false;
        internal static int m_TaskCode = 1;
        internal static Broadcaster broadcasterCode = null;
        private static string _MerchantCode = "";
        private static bool issuerCode = false;
        private static string getterCode = "";
        private const uint singletonCode = 1073741824;
        private const uint _ConsumerCode = 2147483648;
        private const uint _RefCode = 1;
        private const uint m_ObjectCode = 2;
        private const uint _RegistryCode = 1;
        private const uint _TestCode = 2;
        private const uint advisorCode = 3;
        private const uint writerCode = 4;
        private static string helperCode = "";
        private static string m_AttributeCode = "";
        private static bool m_SetterCode = false;
        private static string _ComposerCode = "";
        private static string m_ClassCode = "";
        private static bool processCode = false;
        private static string m_FieldCode = "";
        private static bool m_ObserverCode = false;
        private static string templateCode = "";
        private static bool exceptionCode = false;
        private static Hashtable _MappingCode = new Hashtable();
        private static string m_WorkerCode = "";
        private static string m_AttrCode = "";
        private static bool serverCode = false;
        private static string _FacadeCode = "";
        private static string _InstanceCode = "";
        private static bool paramCode = false;
        private static string m_TokenCode = "";
        private static bool _ParamsCode = false;
        private static Hashtable dispatcherCode = new Hashtable();
        private static string _ManagerCode = "";
        private static string _ThreadCode = "";
        private static bool _ItemCode = false;
        private static string stubCode = "";
        private static bool _CandidateCode = false;
        [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
        internal static extern int CoInitializeSecurity(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);
        /// <summary>
        /// With CharSet.Auto this binds to the Unicode MessageBoxW on Windows.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto)]
        public static extern int MessageBox(IntPtr p0, string p1, string p2, int p3);
        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        internal static extern bool EnableWindow(IntPtr p0, bool p1);
        /// <summary>
        /// The capacity of p1 must be at least p2. A return of 0 means failure, and a return equal
        /// to p2 means the path was truncated.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
        public static extern uint GetModuleFileName([In] IntPtr p0, [Out] StringBuilder p1, [In][MarshalAs(UnmanagedType.U4)] int p2);
        /// <summary>
        /// TerminateProcess on the current process ends it at once. Finally blocks, finalizers and
        /// exit handlers do not run, so anything that must persist has to be written and flushed
        /// before this call.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(IntPtr p0, int p1);
        /// <summary>
        /// Returns a pseudo-handle for the current process, which needs no CloseHandle.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern IntPtr GetCurrentProcess();
        [DllImport("kernel32.dll", EntryPoint = "GetFileSize", SetLastError = true)]
        private static extern uint GetFileSize(uint p0, IntPtr p1);
        /// <summary>
        /// p3 receives the bytes actually read, which may be fewer than p2, and p1 must hold at
        /// least p2 bytes.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
        private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern uint CreateFile(string p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6);
        /// <summary>
        /// Differs from the overload above only by parameter types and lacks SetLastError, so
        /// Marshal.GetLastWin32Error is not reliable after calling this one.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        private static extern IntPtr CreateFile(string p0, uint p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6);
        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        private static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(uint p0);
        /// <summary>
        /// When the buffer is too small, p1 is set to the byte count needed, so the caller can
        /// allocate that much and call again.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(IntPtr p0, ref long p1);
    }
}
