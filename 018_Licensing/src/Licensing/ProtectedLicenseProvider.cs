/*
 * Declares the state and Win32 imports of a LicenseProvider subclass hidden from designers:
 * timers, byte buffers, sorted and hashed lookup tables, flags, strings, numeric constants, and
 * native calls for files, windows, message boxes, network adapters, COM security and ending the
 * process. The fields have no initializers, so until some code assigns them, references are null,
 * flags false and numbers zero. Most state is static and shared by every instance in the process;
 * only the five uint fields belong to each provider object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing
{
    [DesignTimeVisible(false)]
    internal partial class ProtectedLicenseProvider : LicenseProvider
    {
        internal static object wrapperCandidate;
        internal static object _InterpreterCandidate;
        /// <summary>
        /// Non-generic SortedList keeps entries ordered by key, and Add throws if the key is
        /// already present.
        /// </summary>
        private static System.Collections.SortedList _ReponseCandidate;
        private static System.Collections.SortedList m_MerchantCandidate;
        private static bool _ContainerCandidate;
        private const int messageCandidate = 1718264361;
        private const double m_TagCandidate = 4.656612873077393e-10;
        private const double m_ProducerCandidate = 2.3283064365386963e-10;
        private const uint m_ListenerCandidate = 842502087u;
        private const uint _DicCandidate = 3579807591u;
        private const uint m_DecoratorCandidate = 273326509u;
        private static bool _RegistryCandidate;
        internal static byte[] visitorCandidate;
        /// <summary>
        /// Per-instance fields, unlike the statics around them, so two provider objects hold
        /// separate values here.
        /// </summary>
        private uint m_IssuerCandidate;
        private uint _ParameterCandidate;
        private uint _FacadeCandidate;
        private uint _AdvisorCandidate;
        private uint _AlgoCandidate;
        internal static byte[] objectCandidate;
        internal static byte[] configurationCandidate;
        internal static string _FactoryCandidate;
        internal static string productCandidate;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread by default, so statics read
        /// or written by its handler can be touched concurrently with other threads.
        /// </summary>
        private static System.Timers.Timer m_ConsumerCandidate;
        private static DateTime managerCandidate;
        private static byte[] indexerCandidate;
        private static bool m_SetterCandidate;
        private static string m_AnnotationCandidate;
        private static string m_RequestCandidate;
        private static string m_TestCandidate;
        private static string _TestsCandidate;
        private static string _ItemCandidate;
        private static bool _ValCandidate;
        private const string m_ComparatorCandidate = "Conversions.System.Internal.Int64";
        private static object regCandidate;
        private static bool m_InvocationCandidate;
        private static bool _SchemaCandidate;
        private static bool _BroadcasterCandidate;
        private static List<DriveInfo> _ErrorCandidate;
        private static object orderCandidate;
        /// <summary>
        /// System.Threading.Timer also runs its callback on the thread pool, and it stops firing
        /// once no reference to it remains.
        /// </summary>
        private static System.Threading.Timer identifierCandidate;
        private static bool m_PoolCandidate;
        /// <summary>
        /// Being readonly, this can only be assigned by a static initializer or the static
        /// constructor.
        /// </summary>
        private static readonly object creatorCandidate;
        internal static bool helperCandidate;
        internal static int m_TokenCandidate;
        internal static DispatcherState _DispatcherCandidate;
        private static string _MappingCandidate;
        private static bool rulesCandidate;
        private static string getterCandidate;
        /// <summary>
        /// These uint constants are compile-time values; descriptorCandidate and
        /// _InterceptorCandidate are both 1, and _DatabaseCandidate and _ModelCandidate are both 2.
        /// </summary>
        private const uint proxyCandidate = 1073741824u;
        private const uint codeCandidate = 2147483648u;
        private const uint descriptorCandidate = 1u;
        private const uint _DatabaseCandidate = 2u;
        private const uint _InterceptorCandidate = 1u;
        private const uint _ModelCandidate = 2u;
        private const uint workerCandidate = 3u;
        private const uint _RepositoryCandidate = 4u;
        private static string m_CustomerCandidate;
        private static string _EventCandidate;
        private static bool m_ParamsCandidate;
        private static string utilsCandidate;
        private static string _ServiceCandidate;
        private static bool _PolicyCandidate;
        private static string _RecordCandidate;
        private static bool m_PublisherCandidate;
        private static string baseCandidate;
        private static bool definitionCandidate;
        /// <summary>
        /// Hashtable keeps no key order, so enumerating it gives no predictable sequence.
        /// </summary>
        private static Hashtable exporterCandidate;
        private static string m_PageCandidate;
        private static string _SerializerCandidate;
        private static bool _CallbackCandidate;
        private static string queueCandidate;
        private static string m_ClassCandidate;
        private static bool m_IteratorCandidate;
        private static string m_AttrCandidate;
        private static bool printerCandidate;
        private static Hashtable m_WatcherCandidate;
        private static string m_StateCandidate;
        private static string _FieldCandidate;
        private static bool m_GlobalCandidate;
        private static string filterCandidate;
        private static bool m_SpecificationCandidate;
        /// <summary>
        /// COM lets security be set once per process, before any interfaces are marshaled; a later
        /// call fails with a non-zero HRESULT.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
        internal static extern int CoInitializeSecurity(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);
        /// <summary>
        /// CharSet.Auto binds to the Unicode MessageBoxW on current Windows; the return value is
        /// the ID of the button pressed.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto)]
        public static extern int MessageBox(IntPtr p0, string p1, string p2, int p3);
        /// <summary>
        /// UnmanagedType.Bool marshals the flag as a 4-byte Win32 BOOL, the width EnableWindow
        /// expects.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        internal static extern bool EnableWindow(IntPtr p0, [MarshalAs(UnmanagedType.Bool)] bool p1);
        /// <summary>
        /// The StringBuilder's capacity must be at least p2 characters; with a zero module handle
        /// the path of the running executable is returned.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
        public static extern uint GetModuleFileName([In] IntPtr p0, [Out] StringBuilder p1, [In][MarshalAs(UnmanagedType.U4)] int p2);
        /// <summary>
        /// TerminateProcess ends the target at once, without finally blocks, finalizers or other
        /// managed shutdown running.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(IntPtr p0, int p1);
        /// <summary>
        /// Returns a pseudo-handle for the calling process that need not be closed.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern IntPtr GetCurrentProcess();
        /// <summary>
        /// Only the low 32 bits of the size are returned; the high part is written through p1 only
        /// when p1 is non-zero.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetFileSize", SetLastError = true)]
        private static extern uint GetFileSize(uint p0, IntPtr p1);
        /// <summary>
        /// p3 receives the bytes actually read, which can be fewer than p2 at end of file.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
        private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);
        /// <summary>
        /// This overload returns the handle as a uint to match the uint-handle ReadFile, WriteFile,
        /// GetFileSize and CloseHandle imports.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern uint CreateFile(string p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6);
        /// <summary>
        /// Lacks SetLastError, so Marshal.GetLastWin32Error gives no reliable code after this
        /// overload fails.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        private static extern IntPtr CreateFile(string p0, uint p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6);
        /// <summary>
        /// p3 receives the count of bytes written, which callers compare with p2 to detect a short
        /// write.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        private static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);
        /// <summary>
        /// Releases a handle from the uint CreateFile overload; each handle must be closed exactly
        /// once.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(uint p0);
        /// <summary>
        /// Fills the buffer at p0 with adapter records; p1 carries the buffer size in and the
        /// needed size out.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(IntPtr p0, ref long p1);
    }
}
