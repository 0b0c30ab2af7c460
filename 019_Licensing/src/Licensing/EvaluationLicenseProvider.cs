/*
 * Holds the state and native entry points of an internal LicenseProvider subclass that
 * DesignTimeVisible(false) keeps out of design-time toolboxes. Nearly every field is static, so
 * all instances and threads share the same lists, flags, timers and byte buffers. Only five uint
 * fields belong to each instance. The DllImport declarations cover COM security setup, message
 * boxes, window enabling, module path lookup, handle-based file access, network adapter
 * enumeration and immediate termination of the current process.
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
    internal partial class EvaluationLicenseProvider : LicenseProvider
    {
        internal static object codeWrapper;
        internal static object _ProxyWrapper;
        /// <summary>
        /// SortedList is non-generic, so values come back as object and need a cast. Its keys are
        /// ordered through IComparable and must all be mutually comparable, and adding a duplicate
        /// key throws ArgumentException.
        /// </summary>
        private static SortedList readerWrapper;
        private static SortedList m_PolicyWrapper;
        private static bool observerWrapper;
        private const int m_RefWrapper = 1718264361;
        private static bool _AttrWrapper;
        internal static byte[] _GlobalWrapper;
        private const double _InterceptorWrapper = 4.656612873077393e-10;
        private const double m_PageWrapper = 2.3283064365386963e-10;
        private const uint m_ComposerWrapper = 842502087u;
        private const uint strategyWrapper = 3579807591u;
        private const uint _IdentifierWrapper = 273326509u;
        /// <summary>
        /// These five fields are the only per-object state; each provider instance keeps its own
        /// copies while everything else is shared.
        /// </summary>
        private uint testsWrapper;
        private uint parserWrapper;
        private uint mapperWrapper;
        private uint propertyWrapper;
        private uint _TokenWrapper;
        internal static byte[] _CallbackWrapper;
        internal static byte[] _BroadcasterWrapper;
        internal static string customerWrapper;
        internal static string m_ProductWrapper;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread unless SynchronizingObject is
        /// set, so handlers can run at the same time as other code touching these static fields.
        /// </summary>
        private static System.Timers.Timer statusWrapper;
        private static DateTime reponseWrapper;
        private static byte[] _AlgoWrapper;
        private static bool stateWrapper;
        private static string m_InfoWrapper;
        private static string _AdvisorWrapper;
        private static string m_RegistryWrapper;
        private static string m_ProducerWrapper;
        private static string m_IndexerWrapper;
        private static bool m_QueueWrapper;
        private static bool _ResolverWrapper;
        private static object factoryWrapper;
        private static bool _ExpressionWrapper;
        private static bool consumerWrapper;
        /// <summary>
        /// DriveInfo properties such as TotalSize throw IOException for drives that are not ready.
        /// </summary>
        private static List<DriveInfo> m_FieldWrapper;
        private static object m_ListWrapper;
        private const string m_TestWrapper = "Conversions.System.Internal.Int64";
        /// <summary>
        /// Holding this System.Threading.Timer in a static field keeps it reachable. An
        /// unreferenced one can be collected and stop firing.
        /// </summary>
        private static System.Threading.Timer poolWrapper;
        private static bool _SystemWrapper;
        private static readonly object m_DescriptorWrapper;
        internal static bool _TaskWrapper;
        internal static int filterWrapper;
        internal static ClientInfo _ClientWrapper;
        private static string databaseWrapper;
        private static bool instanceWrapper;
        private static string m_WriterWrapper;
        private const uint _ListenerWrapper = 1073741824u;
        private const uint adapterWrapper = 2147483648u;
        private const uint _MessageWrapper = 1u;
        private const uint exporterWrapper = 2u;
        private const uint merchantWrapper = 1u;
        private const uint _InitializerWrapper = 2u;
        private const uint _IssuerWrapper = 3u;
        private const uint bridgeWrapper = 4u;
        private static string predicateWrapper;
        private static string _EventWrapper;
        private static bool helperWrapper;
        private static string m_ThreadWrapper;
        private static string m_CandidateWrapper;
        private static bool collectionWrapper;
        private static string m_InterpreterWrapper;
        private static bool invocationWrapper;
        private static string _RegWrapper;
        private static bool workerWrapper;
        /// <summary>
        /// Reading a missing key from this non-generic Hashtable yields null instead of throwing,
        /// while Add with an existing key throws.
        /// </summary>
        private static Hashtable parameterWrapper;
        private static string authenticationWrapper;
        private static string valueWrapper;
        private static bool _TemplateWrapper;
        private static string _RecordWrapper;
        private static string errorWrapper;
        private static bool managerWrapper;
        private static string m_DefinitionWrapper;
        private static bool _AttributeWrapper;
        private static Hashtable repositoryWrapper;
        private static string m_UtilsWrapper;
        private static string specificationWrapper;
        private static bool getterWrapper;
        private static string _RoleWrapper;
        private static bool m_ConfigurationWrapper;

        /// <summary>
        /// This sets process-wide COM security and succeeds at most once per process. It must run
        /// before COM marshals any interface. The int result is an HRESULT, which is negative on
        /// failure.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
        internal static extern int CoInitializeSecurity(nint securityDescriptor, int authServiceCount, nint authServices, nint reserved1, int authenticationLevel, int impersonationLevel, nint authList, int capabilities, nint reserved3);

        /// <summary>
        /// CharSet.Auto binds the Unicode MessageBoxW on current Windows. The result is the ID of
        /// the pressed button, or zero on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto)]
        public static extern int MessageBox(nint windowHandle, string text, string caption, int type);

        /// <summary>
        /// The result is true when the window was disabled before the call, not whether the call
        /// succeeded.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        internal static extern bool EnableWindow(nint windowHandle, bool enable);

        /// <summary>
        /// size counts characters, so the StringBuilder needs at least that capacity. The return
        /// equals size when the path was truncated.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
        public static extern uint GetModuleFileName([In] nint moduleHandle, [Out] StringBuilder fileName, [In][MarshalAs(UnmanagedType.U4)] int size);

        /// <summary>
        /// Passing GetCurrentProcess() ends this process at once, with no finally blocks,
        /// finalizers or managed shutdown events running.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(nint processHandle, int exitCode);

        /// <summary>
        /// This returns a pseudo-handle that is valid only inside this process and needs no
        /// CloseHandle.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern nint GetCurrentProcess();

        /// <summary>
        /// A zero fileSizeHigh drops the upper 32 bits of the size, and uint.MaxValue signals
        /// failure.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetFileSize", SetLastError = true)]
        private static extern uint GetFileSize(uint fileHandle, nint fileSizeHigh);

        [DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
        private static extern uint ReadFile(uint fileHandle, byte[] buffer, uint bytesToRead, ref uint bytesRead, nint overlapped);

        /// <summary>
        /// This overload returns a uint handle and records the last error, matching the uint
        /// handles that GetFileSize, ReadFile, WriteFile and CloseHandle take.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern uint CreateFile(string fileName, uint desiredAccess, uint shareMode, nint securityAttributes, uint creationDisposition, uint flagsAndAttributes, nint templateFile);

        /// <summary>
        /// Overload resolution picks this version when the share, disposition and flag arguments
        /// are int. Without SetLastError, Marshal.GetLastWin32Error is unreliable after this call.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        private static extern nint CreateFile(string fileName, uint desiredAccess, int shareMode, nint securityAttributes, int creationDisposition, int flagsAndAttributes, nint templateFile);

        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        private static extern bool WriteFile(uint fileHandle, byte[] buffer, uint bytesToWrite, ref uint bytesWritten, nint overlapped);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(uint handle);

        /// <summary>
        /// When bufferLength is too small, the call fails and writes the required size back through
        /// bufferLength, so a second call with a larger buffer is needed.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(nint adapterInfo, ref long bufferLength);
    }
}
