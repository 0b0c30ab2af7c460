/*
 * Declares the state and native Win32 imports of an internal license provider that derives from
 * LicenseProvider and is hidden from the designer by DesignTimeVisible(false). The imports cover
 * COM security setup, message boxes, window enabling, module paths, ending the process, raw file
 * handles and network adapter listing. No method bodies appear here, so the order of calls and the
 * use of each field are set by the class's methods.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections.Generic;

namespace Licensing
{
    [DesignTimeVisible(false)]
    internal partial class DesignLicenseProvider : LicenseProvider
    {
        internal static object m_EventBroadcaster;
        internal static object _StubBroadcaster;
        /// <summary>
        /// Non-generic SortedList keeps its keys sorted and unique, and adding a duplicate key
        /// throws ArgumentException.
        /// </summary>
        private static System.Collections.SortedList _ValueBroadcaster;
        private static System.Collections.SortedList filterBroadcaster;
        private static bool structBroadcaster = false;

        private const int customerBroadcaster = 1718264361;
        private static bool valBroadcaster = false;
        internal static byte[] _DescriptorBroadcaster;

        private const double statusBroadcaster = 4.656612873077393E-10;
        private const double creatorBroadcaster = 2.3283064365386963E-10;

        private const uint m_ObjectBroadcaster = 842502087u;
        private const uint m_DicBroadcaster = 3579807591u;
        private const uint _ConsumerBroadcaster = 273326509u;
        /// <summary>
        /// These five uint fields are instance fields, so each provider object has its own copy,
        /// while the fields around them are static and shared by every instance and thread.
        /// </summary>
        private uint m_ClassBroadcaster;
        private uint _MerchantBroadcaster;
        private uint mappingBroadcaster;
        private uint orderBroadcaster;
        private uint pageBroadcaster;
        internal static byte[] m_PolicyBroadcaster;
        internal static byte[] m_PropertyBroadcaster;
        internal static string m_ExporterBroadcaster;
        internal static string _DefinitionBroadcaster;
        /// <summary>
        /// Written with its full name because System.Timers is not imported. By default its Elapsed
        /// event runs on a thread-pool thread.
        /// </summary>
        private static System.Timers.Timer _TemplateBroadcaster;
        /// <summary>
        /// Defaults to DateTime.MinValue until assigned.
        /// </summary>
        private static DateTime _ParamBroadcaster;
        private static byte[] m_ComparatorBroadcaster;
        private static bool m_AccountBroadcaster;
        private static string _ObserverBroadcaster;
        private static string m_ParserBroadcaster;
        private static string _PrinterBroadcaster;
        private static string advisorBroadcaster;
        private static string m_ListBroadcaster;
        private static bool _RequestBroadcaster;
        private static bool attributeBroadcaster;
        private static object m_StrategyBroadcaster;
        private static bool writerBroadcaster;
        private static bool expressionBroadcaster;
        private static List<DriveInfo> _ConnectionBroadcaster;
        private static object regBroadcaster;

        private const string m_ServiceBroadcaster = "Conversions.System.Internal.Int64";
        /// <summary>
        /// Holding a System.Threading.Timer in a static field keeps it reachable, so the garbage
        /// collector cannot collect it while the type is loaded.
        /// </summary>
        private static System.Threading.Timer _RepositoryBroadcaster;
        private static bool processBroadcaster;
        /// <summary>
        /// Being readonly and set to null, it stays null for the life of the type.
        /// </summary>
        private static readonly object m_TokenizerBroadcaster = null;
        /// <summary>
        /// Internal static fields like these can be read and written by any code in the assembly.
        /// </summary>
        internal static bool rulesBroadcaster = false;
        internal static int m_ExceptionBroadcaster = 0;
        internal static LicenseSettings proccesorBroadcaster;

        private static string _InterceptorBroadcaster;
        private static bool specificationBroadcaster;
        private static string decoratorBroadcaster;
        private const uint testsBroadcaster = 1073741824u;
        private const uint tagBroadcaster = 2147483648u;
        /// <summary>
        /// The values repeat: the first run holds 1 and 2, and the next run holds 1 through 4.
        /// </summary>
        private const uint m_ProductBroadcaster = 1u;
        private const uint prototypeBroadcaster = 2u;
        private const uint utilsBroadcaster = 1u;
        private const uint _SingletonBroadcaster = 2u;
        private const uint m_WatcherBroadcaster = 3u;
        private const uint _AlgoBroadcaster = 4u;
        private static string _RefBroadcaster;
        private static string callbackBroadcaster;
        private static bool dispatcherBroadcaster;

        private static string _AuthenticationBroadcaster;
        private static string _InterpreterBroadcaster;
        private static bool queueBroadcaster;
        private static string getterBroadcaster;
        private static bool annotationBroadcaster;
        private static string _RecordBroadcaster;
        private static bool m_ConfigurationBroadcaster;
        /// <summary>
        /// Hashtable allows one writer alongside many readers, and throws on a null key.
        /// </summary>
        private static System.Collections.Hashtable _MapperBroadcaster;
        private static string _SchemaBroadcaster;
        private static string modelBroadcaster;
        private static bool _HelperBroadcaster;
        private static string _CollectionBroadcaster;
        private static string setterBroadcaster;
        private static bool m_ProcBroadcaster;
        private static string m_ContextPublisher;
        private static bool _BroadcasterPublisher;
        private static System.Collections.Hashtable m_VisitorPublisher;
        private static string _PublisherPublisher;
        private static string m_AttrPublisher;
        private static bool m_WorkerPublisher;
        private static string configPublisher;
        private static bool readerPublisher;

        // ---- imports ----------------------------------------------------

        [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
        internal static extern int CoInitializeSecurity(IntPtr securityDescriptor, int authServiceCount, IntPtr authServices, IntPtr reserved1, int authLevel, int impersonationLevel, IntPtr authList, int capabilities, IntPtr reserved3);

        /// <summary>
        /// With CharSet.Auto and no exact spelling, the runtime binds to MessageBoxW on Unicode
        /// Windows. The result is the ID of the pressed button, or 0 on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto)]
        public static extern int MessageBox(IntPtr windowHandle, string text, string caption, int type);

        /// <summary>
        /// Returns whether the window was disabled before the call, not whether the call succeeded.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        internal static extern bool EnableWindow(IntPtr windowHandle, bool enable);

        /// <summary>
        /// With no CharSet this binds to the ANSI form. The size is in characters and should match
        /// the StringBuilder's capacity, and the result is the number of characters copied.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
        public static extern uint GetModuleFileName([In] IntPtr moduleHandle, [Out] StringBuilder fileName, [In] [MarshalAs(UnmanagedType.U4)] int size);

        /// <summary>
        /// Ends the process at once, so no finally blocks or finalizers run.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(IntPtr processHandle, int exitCode);

        /// <summary>
        /// Returns a pseudo-handle that never needs closing.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern IntPtr GetCurrentProcess();

        /// <summary>
        /// Returns the low 32 bits of the size, and passing IntPtr.Zero skips the high part.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetFileSize", SetLastError = true)]
        private static extern uint GetFileSize(uint fileHandle, IntPtr fileSizeHigh);

        /// <summary>
        /// A success with bytesRead equal to zero means the file position is at its end.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
        private static extern uint ReadFile(uint fileHandle, byte[] buffer, uint bytesToRead, ref uint bytesRead, IntPtr overlapped);

        /// <summary>
        /// This overload returns the handle as uint, which matches the uint handle parameters of
        /// GetFileSize, ReadFile, WriteFile and CloseHandle. Overload choice follows the argument
        /// types: uint versus int for the share, creation and flags arguments.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern uint CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        /// <summary>
        /// This overload lacks SetLastError, so Marshal.GetLastWin32Error does not reliably reflect
        /// its failures.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        private static extern IntPtr CreateFile(string fileName, uint desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        private static extern bool WriteFile(uint fileHandle, byte[] buffer, uint bytesToWrite, ref uint bytesWritten, IntPtr overlapped);

        /// <summary>
        /// Each handle opened through the uint CreateFile should be closed exactly once.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(uint handle);

        /// <summary>
        /// The usual pattern calls this twice. A buffer that is too small returns
        /// ERROR_BUFFER_OVERFLOW and writes the needed length, then a second call with a buffer of
        /// that size returns 0 on success.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(IntPtr adapterInfo, ref long bufferLength);
    }
}
