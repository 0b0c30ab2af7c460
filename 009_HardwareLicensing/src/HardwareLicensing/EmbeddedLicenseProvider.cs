using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using Timer = System.Timers.Timer;

namespace HardwareLicensing
{
	[DesignTimeVisible(false)]
	internal partial class EmbeddedLicenseProvider : LicenseProvider
	{
		internal static object m_StrategyTokenizer = EmbeddedLicenseProvider.vbDeclareTokenizer();

		internal static object m_MapTokenizer = EmbeddedLicenseProvider.vbDeclareTokenizer();

		private static SortedList m_DatabaseTokenizer;

		private static SortedList m_ResolverTokenizer;

		private static bool modelTokenizer;

		private const int m_SerializerTokenizer = 1718264361;

		private static bool m_MappingTokenizer;

		internal static byte[] issuerTokenizer;

		/// <summary>
		/// Equals 1/2^31, twice producerTokenizer.
		/// </summary>
		private const double listTokenizer = 4.6566128730773926E-10;

		/// <summary>
		/// Equals 1/2^32; a uint multiplied by it falls in [0, 1), e.g. 2^31 gives 0.5.
		/// </summary>
		private const double producerTokenizer = 2.3283064365386963E-10;

		private const uint m_ImporterTokenizer = 842502087u;

		private const uint m_ValueTokenizer = 3579807591u;

		private const uint broadcasterTokenizer = 273326509u;

		private uint m_FilterTokenizer;

		private uint propertyTokenizer;

		private uint _TestTokenizer;

		private uint helperTokenizer;

		private uint _WorkerTokenizer;

		internal static byte[] parameterTokenizer = new byte[84];

		internal static byte[] _SchemaTokenizer = new byte[]
		{
			142,
			141,
			134,
			121,
			128,
			136,
			131,
			190,
			183,
			186,
			177,
			203,
			182,
			138,
			108,
			147,
			150
		};

		/// <summary>
		/// Static initializers run in textual order, so _SchemaTokenizer must stay declared above
		/// this line; if moved below it, the call would receive null.
		/// </summary>
		internal static string m_WrapperTokenizer = EmbeddedLicenseProvider.ctBytesTokenizer(EmbeddedLicenseProvider._SchemaTokenizer);

		internal static string _ContextTokenizer = null;

		private static Timer interceptorTokenizer;

		private static DateTime _DicTokenizer;

		private static byte[] m_MerchantTokenizer;

		private static bool poolTokenizer = false;

		private static string mapperTokenizer = null;

		private static string m_DispatcherTokenizer = null;

		private static string m_ItemTokenizer = null;

		private static string m_TemplateTokenizer = null;

		private static string m_ParserTokenizer = null;

		private static bool m_ClientTokenizer = false;

		private static bool m_ParamsTokenizer = false;

		private static object _CodeTokenizer = null;

		private static bool m_RuleTokenizer = false;

		private static bool invocationTokenizer = false;

		private static List<DriveInfo> m_ConnectionTokenizer;

		private static object valTokenizer;

		private const string _TaskTokenizer = "Conversions.System.Internal.Int64";

		/// <summary>
		/// Fully qualified because Timer is aliased to System.Timers.Timer in this file, so
		/// interceptorTokenizer and this field are different timer types.
		/// </summary>
		private static System.Threading.Timer containerTokenizer;

		private static bool _ConfigurationTokenizer = false;

		private static readonly object m_PublisherTokenizer = EmbeddedLicenseProvider.vbDeclareTokenizer();

		internal static bool annotationTokenizer = false;

		internal static int m_CandidateTokenizer = 1;

		internal static EmbeddedLicenseProvider.ConfigBlobReader _SpecificationTokenizer = EmbeddedLicenseProvider.ConfigBlobReader.k2J4iYh8ug;

		private static string _IdentifierTokenizer = null;

		private static bool m_GetterTokenizer = false;

		private static string _FieldTokenizer = null;

		private const uint decoratorTokenizer = 1073741824u;

		private const uint _RoleTokenizer = 2147483648u;

		private const uint singletonTokenizer = 1u;

		private const uint m_DescriptorTokenizer = 2u;

		private const uint m_AttributeTokenizer = 1u;

		private const uint _ExceptionTokenizer = 2u;

		private const uint m_RequestTokenizer = 3u;

		private const uint _RepositoryTokenizer = 4u;

		private static string _RulesTokenizer = null;

		private static string m_ComposerTokenizer = null;

		private static bool m_ConsumerTokenizer = false;

		private static string _ConfigTokenizer = null;

		private static string m_MockTokenizer = null;

		private static bool _InstanceTokenizer = false;

		private static string m_IteratorTokenizer = null;

		private static bool m_TagTokenizer = false;

		private static string customerTokenizer = null;

		private static bool visitorTokenizer = false;

		private static Hashtable _MessageTokenizer;

		private static string _AccountTokenizer = null;

		private static string _ClassTokenizer = null;

		private static bool _FactoryTokenizer = false;

		private static string queueTokenizer = null;

		private static string listenerTokenizer = null;

		private static bool policyTokenizer = false;

		private static string m_ProcessTokenizer = null;

		private static bool m_PrinterTokenizer = false;

		private static Hashtable _ReponseTokenizer;

		private static string _CreatorTokenizer = null;

		private static string m_ExporterTokenizer = null;

		private static bool m_ErrorTokenizer = false;

		private static string _SystemTokenizer = null;

		private static bool m_FacadeTokenizer = false;

		/// <summary>
		/// COM accepts this call at most once per process and only before any interface is
		/// marshalled; a later call returns an error code instead of changing security.
		/// </summary>
		[DllImport("ole32.dll")]
		internal static extern int CoInitializeSecurity(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int MessageBox(IntPtr p0, string p1, string p2, int p3);

		[DllImport("user32.dll")]
		internal static extern bool EnableWindow(IntPtr p0, bool p1);

		/// <summary>
		/// SetLastError lets Marshal.GetLastWin32Error report why a zero return failed.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern uint GetModuleFileName([In] IntPtr p0, [Out] StringBuilder p1, [In][MarshalAs(UnmanagedType.U4)] int p2);

		/// <summary>
		/// Ends the process without running managed finalizers or the host's shutdown code. The
		/// handle from GetCurrentProcess is a pseudo-handle that needs no CloseHandle.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool TerminateProcess(IntPtr p0, int p1);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern IntPtr GetCurrentProcess();

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern uint GetFileSize(uint p0, IntPtr p1);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);

		/// <summary>
		/// The two CreateFile overloads differ only in parameter types; this one returns the handle
		/// as uint, the type GetFileSize, ReadFile, WriteFile and CloseHandle take.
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
		/// With a buffer that is too small the call writes the required size back through p1, so
		/// callers size the buffer and call again.
		/// </summary>
		[DllImport("iphlpapi.dll", CharSet = CharSet.Ansi)]
		internal static extern int GetAdaptersInfo(IntPtr p0, ref long p1);
	}
}
