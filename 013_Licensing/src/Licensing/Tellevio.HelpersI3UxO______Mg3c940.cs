/*
 * Declares the state and native Windows entry points of a LicenseProvider subclass that is hidden
 * from design-time tooling. Most fields are static, so every instance and caller shares one copy
 * of them. The P/Invoke signatures reach ole32, user32, kernel32 and iphlpapi for COM security
 * setup, message boxes, window enabling, module path lookup, process termination, raw handle-based
 * file I/O and network adapter enumeration.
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
	internal partial class AdapterInfoProvider : LicenseProvider
	{
		internal static object m_AccountUtils;

		internal static object instanceUtils;

		private static SortedList setterUtils;

		private static SortedList publisherUtils;

		private static bool _SingletonUtils;

		private const int m_ContainerUtils = 1718264361;

		private static bool _PolicyUtils;

		internal static byte[] requestUtils;

		private const double _MockUtils = 4.656612873077393e-10;

		private const double structUtils = 2.3283064365386963e-10;

		private const uint m_OrderUtils = 842502087u;

		private const uint m_CandidateUtils = 3579807591u;

		private const uint m_QueueUtils = 273326509u;

		/// <summary>
		/// This field and the four uint fields after it are instance fields, unlike nearly all the
		/// others, so each AdapterInfoProvider object keeps its own values.
		/// </summary>
		private uint customerUtils;

		private uint _ExpressionUtils;

		private uint m_VisitorUtils;

		private uint m_ProxyUtils;

		private uint descriptorUtils;

		internal static byte[] _ErrorUtils;

		internal static byte[] mappingUtils;

		internal static string m_ProductUtils;

		internal static string _RegistryUtils;

		/// <summary>
		/// Two timer types are held: System.Timers.Timer raises its Elapsed event and
		/// System.Threading.Timer invokes its callback, both on thread-pool threads, so any shared
		/// static state they touch can be reached from more than one thread.
		/// </summary>
		private static System.Timers.Timer systemUtils;

		private static DateTime m_AttributeUtils;

		private static byte[] m_StateUtils;

		private static bool _ServiceUtils;

		private static string decoratorUtils;

		private static string m_ClientUtils;

		private static string m_IdentifierUtils;

		private static string m_ContextUtils;

		private static string m_ParameterUtils;

		private static bool _RuleUtils;

		private static bool m_DefinitionUtils;

		private static object modelUtils;

		private static bool m_MapperUtils;

		private static bool databaseUtils;

		private static List<DriveInfo> m_StubUtils;

		private static object listenerUtils;

		private const string _FieldUtils = "Conversions.System.Internal.Int64";

		private static System.Threading.Timer m_EventUtils;

		private static bool comparatorUtils;

		/// <summary>
		/// Being static readonly, this can only be assigned by a static field initializer or the
		/// static constructor.
		/// </summary>
		private static readonly object _BaseUtils;

		internal static bool interceptorUtils;

		internal static int _CreatorUtils;

		internal static LicenseSettings _ReaderUtils;

		private static string m_AuthenticationUtils;

		private static bool messageUtils;

		private static string _AnnotationUtils;

		private const uint m_RepositoryUtils = 1073741824u;

		private const uint _PrinterUtils = 2147483648u;

		private const uint paramsUtils = 1u;

		private const uint m_IssuerUtils = 2u;

		private const uint _DispatcherUtils = 1u;

		private const uint observerUtils = 2u;

		private const uint prototypeUtils = 3u;

		private const uint _CallbackUtils = 4u;

		private static string poolUtils;

		private static string helperUtils;

		private static bool _SpecificationUtils;

		private static string bridgeUtils;

		private static string m_ConfigurationUtils;

		private static bool _ProccesorUtils;

		private static string _CodeUtils;

		private static bool m_PropertyUtils;

		private static string _FacadeUtils;

		private static bool strategyUtils;

		private static Hashtable _ConfigUtils;

		private static string m_InvocationUtils;

		private static string pageUtils;

		private static bool m_ConnectionUtils;

		private static string rulesUtils;

		private static string tagUtils;

		private static bool m_AttrUtils;

		private static string listUtils;

		private static bool m_AdvisorUtils;

		private static Hashtable collectionUtils;

		private static string m_ThreadUtils;

		private static string m_TestUtils;

		private static bool m_RecordUtils;

		private static string _WatcherUtils;

		private static bool templateUtils;

		/// <summary>
		/// Returns an HRESULT rather than throwing; it must run before the process first marshals
		/// COM interfaces, otherwise it fails with RPC_E_TOO_LATE.
		/// </summary>
		[DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
		internal static extern int CoInitializeSecurity(IntPtr securityDescriptor, int authServiceCount, IntPtr authServices, IntPtr reserved1, int authenticationLevel, int impersonationLevel, IntPtr authList, int capabilities, IntPtr reserved3);

		/// <summary>
		/// Returns the ID of the button the user pressed, or 0 on failure; CharSet.Auto selects the
		/// Unicode form on Windows NT-based systems.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto)]
		public static extern int MessageBox(IntPtr windowHandle, string text, string caption, int type);

		/// <summary>
		/// The return value reports whether the window was disabled before the call, not whether
		/// the call succeeded.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "EnableWindow")]
		internal static extern bool EnableWindow(IntPtr windowHandle, bool enable);

		/// <summary>
		/// With a null module handle it writes the current executable's path; the StringBuilder
		/// capacity must be at least size, and a return of 0 means failure, readable through
		/// Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
		public static extern uint GetModuleFileName([In] IntPtr moduleHandle, [Out] StringBuilder fileName, [In] [MarshalAs(UnmanagedType.U4)] int size);

		/// <summary>
		/// Ends the process immediately, so managed finally blocks and finalizers do not run.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool TerminateProcess(IntPtr processHandle, int exitCode);

		/// <summary>
		/// Returns a pseudo-handle for the current process that needs no CloseHandle.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern IntPtr GetCurrentProcess();

		[DllImport("kernel32.dll", EntryPoint = "GetFileSize", SetLastError = true)]
		private static extern uint GetFileSize(uint fileHandle, IntPtr fileSizeHigh);

		[DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
		private static extern uint ReadFile(uint fileHandle, byte[] buffer, uint bytesToRead, ref uint bytesRead, IntPtr overlapped);

		/// <summary>
		/// This overload returns the handle as uint so it can be passed straight to GetFileSize,
		/// ReadFile, WriteFile and CloseHandle, which all take uint handles.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
		private static extern uint CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

		/// <summary>
		/// The IntPtr-returning overload has no SetLastError, so the Win32 error code cannot be
		/// read reliably after calling it.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "CreateFile")]
		private static extern IntPtr CreateFile(string fileName, uint desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, IntPtr templateFile);

		[DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
		private static extern bool WriteFile(uint fileHandle, byte[] buffer, uint bytesToWrite, ref uint bytesWritten, IntPtr overlapped);

		[DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
		private static extern bool CloseHandle(uint handle);

		/// <summary>
		/// When the buffer is too small it returns ERROR_BUFFER_OVERFLOW and writes the required
		/// size into bufferLength, so callers typically call once to size the buffer and again to
		/// fill it.
		/// </summary>
		[DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
		internal static extern int GetAdaptersInfo(IntPtr adapterInfo, ref long bufferLength);
	}
}
