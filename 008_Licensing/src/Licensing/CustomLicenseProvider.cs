/*
 * Holds the shared state and native Win32 entry points of a license provider derived from
 * System.ComponentModel.LicenseProvider, kept out of designer toolboxes by
 * DesignTimeVisible(false). Nearly all fields are static, so one set of values serves every
 * instance in the process. The imports cover process shutdown, message boxes, window enabling, COM
 * security setup, raw file I/O through handles, the module's own path and network adapter data.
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
	internal partial class CustomLicenseProvider : LicenseProvider
	{
		internal static object _ObjectSerializer;
		internal static object _RegSerializer;
		private static SortedList _AuthenticationSerializer;
		private static SortedList m_DatabaseSerializer;
		private static bool annotationSerializer;
		private const int _PrototypeSerializer = 1718264361;
		private static bool systemSerializer;
		internal static byte[] _MapperSerializer;
		private const double _HelperSerializer = 4.656612873077393e-10;
		private const double m_SetterSerializer = 2.3283064365386963e-10;
		private const uint m_ResolverSerializer = 842502087u;
		private const uint m_DicSerializer = 3579807591u;
		private const uint dispatcherSerializer = 273326509u;
		/// <summary>
		/// These five uint fields are the only instance state here, so they are the only values
		/// that can differ between provider instances.
		/// </summary>
		private uint _IssuerSerializer;
		private uint _MerchantSerializer;
		private uint m_VisitorSerializer;
		private uint _InvocationSerializer;
		private uint _TemplateSerializer;
		internal static byte[] _EventSerializer;
		internal static byte[] readerSerializer;
		internal static string methodSerializer;
		internal static string exporterSerializer;
		private static System.Timers.Timer accountSerializer;
		private static DateTime mappingSerializer;
		private static byte[] _AdvisorSerializer;
		private static bool m_FilterSerializer;
		private static string _ModelSerializer;
		private static string testSerializer;
		private static string callbackSerializer;
		private static string _PredicateSerializer;
		private static string m_ParamsSerializer;
		private static bool m_SingletonSerializer;
		private static bool m_AttributeSerializer;
		private static object _PrinterSerializer;
		private static bool repositorySerializer;
		private static bool _ProxySerializer;
		private static List<DriveInfo> containerSerializer;
		private static object m_ParameterSerializer;
		private const string _WrapperSerializer = "Conversions.System.Internal.Int64";
		/// <summary>
		/// Keeping the System.Threading.Timer in a static field keeps it reachable, because a
		/// Threading.Timer with no live reference can be garbage-collected and stop firing.
		/// </summary>
		private static System.Threading.Timer processSerializer;
		private static bool m_StatusSerializer;
		private static readonly object m_MessageSerializer;
		internal static bool workerSerializer;
		internal static int _IndexerSerializer;
		internal static ComparisonOptions specificationSerializer;
		private static string m_ObserverSerializer;
		private static bool mapSerializer;
		private static string m_ImporterSerializer;
		/// <summary>
		/// 2147483648 is above int.MaxValue, so these bit-sized constants are typed uint with the u
		/// suffix.
		/// </summary>
		private const uint _GetterSerializer = 1073741824u;
		private const uint m_UtilsSerializer = 2147483648u;
		private const uint _ManagerSerializer = 1u;
		private const uint m_BridgeSerializer = 2u;
		private const uint rulesSerializer = 1u;
		private const uint m_RoleSerializer = 2u;
		private const uint m_CodeSerializer = 3u;
		private const uint expressionSerializer = 4u;
		private static string m_RegistrySerializer;
		private static string _WriterSerializer;
		private static bool m_AttrSerializer;
		private static string m_StructSerializer;
		private static string m_InterceptorSerializer;
		private static bool m_ComposerSerializer;
		private static string _FieldSerializer;
		private static bool _ServiceSerializer;
		private static string m_ListSerializer;
		private static bool instanceSerializer;
		private static Hashtable contextSerializer;
		private static string m_ProcSerializer;
		private static string _ConfigurationItem;
		private static bool serializerItem;
		private static string m_ItemItem;
		private static string m_ComparatorItem;
		private static bool m_StubItem;
		private static string _ReponseItem;
		private static bool m_AlgoItem;
		private static Hashtable infoItem;
		private static string m_ErrorItem;
		private static string requestItem;
		private static bool m_ProductItem;
		private static string broadcasterItem;
		private static bool _MockItem;

		/// <summary>
		/// CoInitializeSecurity returns an HRESULT and only works if it runs before COM marshals
		/// any interface in the process; if called later it fails rather than changing the
		/// settings.
		/// </summary>
		[DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
		internal static extern int CoInitializeSecurity(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);

		/// <summary>
		/// With CharSet.Auto this binds to MessageBoxW on current Windows, and the int result is
		/// the id of the button the user pressed.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto)]
		public static extern int MessageBox(IntPtr p0, string p1, string p2, int p3);

		[DllImport("user32.dll", EntryPoint = "EnableWindow")]
		internal static extern bool EnableWindow(IntPtr p0, bool p1);

		/// <summary>
		/// With a null module handle this yields the running executable's path; p2 is the
		/// StringBuilder capacity in characters, and a return equal to it means the path was cut
		/// short.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
		public static extern uint GetModuleFileName([In] IntPtr p0, [Out] StringBuilder p1, [In] [MarshalAs(UnmanagedType.U4)] int p2);

		/// <summary>
		/// TerminateProcess ends the target at once, so no finally blocks, finalizers or exit
		/// handlers run in it.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool TerminateProcess(IntPtr p0, int p1);

		/// <summary>
		/// The returned pseudo-handle always refers to the calling process and needs no
		/// CloseHandle.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern IntPtr GetCurrentProcess();

		[DllImport("kernel32.dll", EntryPoint = "GetFileSize", SetLastError = true)]
		private static extern uint GetFileSize(uint p0, IntPtr p1);

		[DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
		private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);

		/// <summary>
		/// This overload returns the handle as uint to match the uint-typed GetFileSize, ReadFile,
		/// WriteFile and CloseHandle declarations below, and only it sets last-error.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
		private static extern uint CreateFile(string p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6);

		/// <summary>
		/// This IntPtr overload has no SetLastError, so Marshal.GetLastWin32Error is not reliable
		/// after calling it.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "CreateFile")]
		private static extern IntPtr CreateFile(string p0, uint p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6);

		[DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
		private static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);

		[DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
		private static extern bool CloseHandle(uint p0);

		/// <summary>
		/// When the buffer in p0 is too small, GetAdaptersInfo fails with ERROR_BUFFER_OVERFLOW and
		/// writes the required size into p1, so callers usually call once for the size and again
		/// with a buffer of that size.
		/// </summary>
		[DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
		internal static extern int GetAdaptersInfo(IntPtr p0, ref long p1);
	}
}
