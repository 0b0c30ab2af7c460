/*
 * Holds the state and Win32 declarations of a partial subclass of LicenseProvider: process lookup
 * and termination, message boxes, window enabling, COM security setup, module path lookup, raw
 * file I/O through handles and network adapter listing. Most fields are static, so every instance
 * and every thread in the AppDomain shares them; only five uint fields belong to each instance.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Advisors
{
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Timers;

    /// <summary>
    /// <see cref="LicenseProvider"/>的实现类
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class AdvisorLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// The Win32 call returns a pseudo-handle that stands for the calling process; it needs no
        /// CloseHandle and is accepted by TerminateProcess.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern IntPtr GetCurrentProcess();

        /// <summary>
        /// CharSet.Auto marshals the strings as Unicode on NT-based Windows, so the wide entry
        /// point is bound; the int result is the ID of the button the user pressed.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int MessageBox(IntPtr p0, string p1, string p2, int p3);

        internal static object m_AnnotationIssuer;
        internal static object _CallbackIssuer;
        /// <summary>
        /// Being static readonly, these two lists can only be assigned in a static initializer or
        /// static constructor of this type; after that the reference is fixed, though the list
        /// contents can still change.
        /// </summary>
        readonly static SortedList statusIssuer;
        readonly static SortedList schemaIssuer;
        static bool globalIssuer;
        private const int filterIssuer = 1718264361;
        static bool helperIssuer;
        internal static byte[] producerIssuer;
        /// <summary>
        /// procIssuer equals 1/2^31 and mapAdvisor equals 1/2^32, for example 1 / 4294967296 ≈
        /// 2.3283064365386963E-10.
        /// </summary>
        private const double procIssuer = 4.656612873077393E-10;
        private const double mapAdvisor = 2.3283064365386963E-10;
        private const uint _IssuerAdvisor = 842502087;
        private const uint _VisitorAdvisor = 3579807591;
        private const uint m_ServiceAdvisor = 273326509;
        uint m_AdvisorAdvisor;
        uint _MethodAdvisor;
        uint _ProxyAdvisor;
        uint registryAdvisor;
        uint _ErrorAdvisor;
        internal static byte[] _PolicyAdvisor;
        internal static byte[] getterAdvisor;
        internal static string setterAdvisor;
        internal static string authenticationAdvisor;
        /// <summary>
        /// The full System.Timers and System.Threading prefixes are required because both
        /// namespaces are imported and each defines a Timer type, so a bare Timer would be
        /// ambiguous.
        /// </summary>
        private static System.Timers.Timer m_DescriptorAdvisor;
        private static DateTime decoratorAdvisor;
        private static byte[] _ConfigurationAdvisor;
        static bool _PageAdvisor;
        static string m_RefAdvisor;
        static string collectionAdvisor;
        static string importerAdvisor;
        static string m_BaseAdvisor;
        static string _DicAdvisor;
        static bool stateAdvisor;
        static bool _CustomerAdvisor;
        static object m_DispatcherAdvisor;
        static bool itemAdvisor;
        static bool m_RulesAdvisor;
        static List<DriveInfo> propertyAdvisor;
        static object classAdvisor;
        const string _ComparatorAdvisor = "Conversions.System.Internal.Int64";
        static System.Threading.Timer algoAdvisor;
        static bool _ObserverAdvisor;
        /// <summary>
        /// This object is created once with the type and never replaced, so every thread that reads
        /// it gets the same instance.
        /// </summary>
        readonly static object queueAdvisor = new object();
        internal static bool proccesorAdvisor;
        internal static int _RoleAdvisor;
        internal static LicenseSettings indexerAdvisor;
        static string _WatcherAdvisor;

        /// <summary>
        /// Under Win32 rules, a zero p0 asks for the current process's executable; p2 is the buffer
        /// size in characters, so the StringBuilder needs at least that capacity. The result is the
        /// number of characters copied, or 0 on failure, with the error code kept for
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint GetModuleFileName([In] IntPtr p0, [Out] StringBuilder p1, [In][MarshalAs(UnmanagedType.U4)] int p2);

        [DllImport("ole32.dll")]
        internal static extern int CoInitializeSecurity(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);

        [DllImport("user32.dll")]
        internal static extern bool EnableWindow(IntPtr p0, bool p1);

        static bool m_ManagerAdvisor;
        static string m_TemplateAdvisor;
        /// <summary>
        /// These equal 0x40000000 and 0x80000000, the values Win32 defines for GENERIC_WRITE and
        /// GENERIC_READ in CreateFile's access mask.
        /// </summary>
        private const uint initializerAdvisor = 1073741824;
        private const uint m_TaskAdvisor = 2147483648;
        private const uint m_WriterAdvisor = 1;
        private const uint m_ValueAdvisor = 2;
        private const uint testAdvisor = 1;
        private const uint _PrinterAdvisor = 2;
        private const uint m_TagAdvisor = 3;
        private const uint consumerAdvisor = 4;
        static string exceptionAdvisor;
        static string m_ExporterAdvisor;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(IntPtr p0, int p1);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint GetFileSize(uint p0, IntPtr p1);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);

        /// <summary>
        /// This overload returns the handle as a uint, matching the uint handle parameters of
        /// GetFileSize, ReadFile, WriteFile and CloseHandle. The next overload takes int flags and
        /// returns an IntPtr, and the argument types decide which of the two is called.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint CreateFile(string p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6);

        [DllImport("kernel32.dll")]
        private static extern IntPtr CreateFile(string p0, uint p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(uint p0);

        /// <summary>
        /// If the buffer is too small, the Win32 function fails with ERROR_BUFFER_OVERFLOW and
        /// writes the needed size through p1, so callers usually call it once to get the size,
        /// allocate, then call again.
        /// </summary>
        [DllImport("iphlpapi.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(IntPtr p0, ref long p1);

        static bool _IdentifierAdvisor;
        static string m_MessageAdvisor;
        static string poolAdvisor;
        static bool connectionAdvisor;
        static string tokenAdvisor;
        static bool m_ValAdvisor;
        static string m_ContextAdvisor;
        static bool m_WrapperAdvisor;
        static Hashtable _MappingAdvisor;
        static string _RegAdvisor;
        static string _ListenerAdvisor;
        static bool m_AttributeAdvisor;
        static string m_SingletonAdvisor;
        static string _SystemAdvisor;
        static bool m_ParamAdvisor;
        static string _DatabaseAdvisor;
        static bool m_ProcessAdvisor;
        static Hashtable m_RecordAdvisor;
        static string m_InterceptorAdvisor;
        static string m_EventAdvisor;
        static bool m_WorkerAdvisor;
        static string serverAdvisor;
        static bool parserAdvisor;
    } // end of class AdvisorLicenseProvider
} // end of namespace Advisors
