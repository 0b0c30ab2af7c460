/*
 * Holds the state and the Win32 bindings of an internal LicenseProvider subclass that is hidden
 * from design-time tools. Nearly all fields are static, so every instance and thread shares one
 * copy; only five uint fields are kept per instance. The externs reach COM security setup, message
 * boxes, window enabling, module paths, raw file handles, process termination and network adapter
 * data. Win32 requires a file handle to come from CreateFile before GetFileSize, ReadFile or
 * WriteFile can use it, and to be released with CloseHandle afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Tracing;
using System.IO;
using System.IO.Pipes;
using System.IO.Compression;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using Tellevio.Base.XML;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Settings;
using log4net;
using MaterialDesignThemes.Wpf;
using System.ComponentModel.Design;

namespace Licensing
{
    [global::System.ComponentModel.DesignTimeVisible(false)]
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        internal static object prototypeSchema;

        internal static object _RequestSchema;

        private static SortedList _TagSchema;

        private static SortedList _AdapterSchema;

        private static bool _BaseSchema;

        private const int dicSchema = 1718264361;

        private static bool classSchema;

        internal static byte[] m_VisitorSchema;

        private const double m_RuleSchema = 4.656612873077393E-10;

        private const double _RecordSchema = 2.3283064365386963E-10;

        private const uint m_ProxySchema = 842502087u;

        private const uint _MapperSchema = 3579807591u;

        private const uint _MessageSchema = 273326509u;

        /// <summary>
        /// Unlike the static fields around it, this and the next four uint fields belong to each
        /// instance, so separate provider objects keep separate values.
        /// </summary>
        private uint managerSchema;

        private uint m_IteratorSchema;

        private uint algoSchema;

        private uint _RoleSchema;

        private uint _ParamsSchema;

        internal static byte[] m_ParserSchema;

        internal static byte[] m_BroadcasterSchema;

        internal static string instanceSchema;

        internal static string m_ValSchema;

        /// <summary>
        /// Written fully qualified because both System.Timers and System.Threading are imported and
        /// each declares a Timer type, so a bare Timer would be ambiguous and would not compile.
        /// </summary>
        private static System.Timers.Timer m_ReponseSchema;

        private static DateTime paramSchema;

        private static byte[] m_DescriptorSchema;

        private static bool composerSchema;

        private static string _ProcessSchema;

        private static string resolverSchema;

        private static string _CandidateSchema;

        private static string _EventSchema;

        private static string _StructSchema;

        private static bool _ConsumerSchema;

        private static bool objectSchema;

        private static object _GlobalSchema;

        private static bool threadSchema;

        private static bool m_RefSchema;

        /// <summary>
        /// DriveInfo reads properties such as IsReady and free space from the system when they are
        /// accessed, so an entry can report different values between reads.
        /// </summary>
        private static List<DriveInfo> m_StrategySchema;

        private static object _ReaderSchema;

        private const string _DispatcherSchema = "Conversions.System.Internal.Int64";

        /// <summary>
        /// A System.Threading.Timer runs its callback on a thread-pool thread, separately from the
        /// System.Timers.Timer field above, which raises Elapsed events.
        /// </summary>
        private static System.Threading.Timer _QueueSchema;

        private static bool m_TokenSchema;

        /// <summary>
        /// Being static readonly, this can be assigned only in a field initializer or the static
        /// constructor, and never after type initialization.
        /// </summary>
        private static readonly object m_SpecificationSchema;

        internal static bool _WorkerSchema;

        internal static int m_ObserverSchema;

        internal static AdapterStateLoader m_StatusSchema;

        private static string listenerSchema;

        private static bool _WrapperSchema;

        private static string _PrinterSchema;

        private const uint policySchema = 1073741824u;

        private const uint issuerSchema = 2147483648u;

        private const uint _ProductSchema = 1u;

        private const uint systemSchema = 2u;

        private const uint m_ExceptionSchema = 1u;

        private const uint _RepositorySchema = 2u;

        private const uint _PropertySchema = 3u;

        private const uint decoratorSchema = 4u;

        private static string watcherSchema;

        private static string m_ContextSchema;

        private static bool getterSchema;

        private static string _ExpressionSchema;

        private static string clientSchema;

        private static bool m_FieldSchema;

        private static string _OrderSchema;

        private static bool m_ConnectionSchema;

        private static string testSchema;

        private static bool m_HelperSchema;

        private static Hashtable _PublisherSchema;

        private static string _AttributeSchema;

        private static string _DatabaseSchema;

        private static bool containerSchema;

        private static string _FacadeSchema;

        private static string m_PageSchema;

        private static bool _ValueSchema;

        private static string m_InfoSchema;

        private static bool m_FilterSchema;

        private static Hashtable _ConfigurationSchema;

        private static string merchantSchema;

        private static string serializerSchema;

        private static bool poolSchema;

        private static string codeSchema;

        private static bool _ParameterSchema;

        /// <summary>
        /// Sets COM security for the whole process and succeeds only once per process; a later call
        /// returns RPC_E_TOO_LATE, so callers must check the returned HRESULT.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
        internal static extern int CoInitializeSecurity(global::System.IntPtr p0, int p1, global::System.IntPtr p2, global::System.IntPtr p3, int p4, int p5, global::System.IntPtr p6, int p7, global::System.IntPtr p8);

        /// <summary>
        /// Blocks the calling thread until the box closes; p3 combines button and icon flags, and
        /// the result identifies the pressed button, or is 0 on failure.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int MessageBox(global::System.IntPtr p0, global::System.String p1, global::System.String p2, int p3);

        /// <summary>
        /// Returns true if the window was already disabled before the call, not whether the call
        /// succeeded.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "EnableWindow")]
        internal static extern bool EnableWindow(global::System.IntPtr p0, bool p1);

        /// <summary>
        /// p2 is the buffer capacity in characters, and the StringBuilder must have at least that
        /// capacity; a result equal to p2 means the path was truncated, and IntPtr.Zero for p0
        /// selects the current process executable.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
        public static extern uint GetModuleFileName([global::System.Runtime.InteropServices.In] global::System.IntPtr p0, [global::System.Runtime.InteropServices.Out] global::System.Text.StringBuilder p1, [global::System.Runtime.InteropServices.In][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U4)] int p2);

        /// <summary>
        /// Ends the target process at once, without running finally blocks or managed shutdown; p1
        /// becomes its exit code.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = global::System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(global::System.IntPtr p0, int p1);

        /// <summary>
        /// Returns a pseudo-handle that is valid only inside the calling process and does not need
        /// to be closed.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = global::System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        internal static extern global::System.IntPtr GetCurrentProcess();

        /// <summary>
        /// Returns the low 32 bits of the size and writes the high 32 bits through p1 when it is
        /// not null; a failure returns 0xFFFFFFFF.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetFileSize", SetLastError = true)]
        private static extern uint GetFileSize(uint p0, global::System.IntPtr p1);

        /// <summary>
        /// p2 must not exceed p1.Length; p3 receives the byte count, and a successful call with
        /// zero bytes read means end of file.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
        private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, global::System.IntPtr p4);

        /// <summary>
        /// This overload returns the handle as uint and records the last error, which matches the
        /// uint handle parameters of GetFileSize, ReadFile, WriteFile and CloseHandle.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern uint CreateFile(global::System.String p0, uint p1, uint p2, global::System.IntPtr p3, uint p4, uint p5, global::System.IntPtr p6);

        /// <summary>
        /// Binds the same entry point but returns IntPtr and does not set SetLastError, so
        /// Marshal.GetLastWin32Error is not meaningful after this overload.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        private static extern global::System.IntPtr CreateFile(global::System.String p0, uint p1, int p2, global::System.IntPtr p3, int p4, int p5, global::System.IntPtr p6);

        /// <summary>
        /// p3 receives the number of bytes actually written, which can be fewer than p2 even when
        /// the call returns true.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        private static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, global::System.IntPtr p4);

        /// <summary>
        /// Each handle from CreateFile should be closed exactly once; closing it again fails.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(uint p0);

        /// <summary>
        /// When p0 is too small, returns ERROR_BUFFER_OVERFLOW and writes the required size into
        /// p1, so callers usually call it once to get the size and again with a buffer of that
        /// size.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = global::System.Runtime.InteropServices.CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(global::System.IntPtr p0, ref long p1);
    }
}
