/*
 * Supplies licenses to the .NET LicenseManager through the GetLicense override, which obtains the
 * License from cOTekmOVQs and then calls EvaluationMonitor.CheckFinished. A static flag makes
 * nested GetLicense calls return an EvaluationLicense at once while a check is running.
 * EnsureInitialized runs the same check once, outside the LicenseManager path, under the
 * publisherAccount lock. Helper methods build file paths and messages from the licensing
 * assembly's directory and name using MessageCatalog templates, and turn text into a hex string.
 * The class also declares Win32 imports for message boxes, windows, files, process termination and
 * network adapter data.
 */
using IntelliLock.Licensing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing
{
	[DesignTimeVisible(false)]
	internal partial class DiscoveryLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Lock object shared by OnLicenseWorkDoWork, OnLicenseWorkCompleted and EnsureInitialized,
		/// so their calls into cOTekmOVQs and EvaluationMonitor.CheckFinished do not overlap.
		/// </summary>
		internal static object publisherAccount = new object();

		internal static object mapAccount = new object();

		private static SortedList m_InitializerAccount = new SortedList();

		private static SortedList facadeAccount = new SortedList();

		/// <summary>
		/// Set by GetLicense while a check is in progress; while it is true, GetLicense returns an
		/// EvaluationLicense without calling cOTekmOVQs.
		/// </summary>
		private static bool orderAccount = false;

		/// <summary>
		/// Returned by GetModelId, which GetLicense compares to pick between the background-worker
		/// path and the synchronous path.
		/// </summary>
		private const int modelAccount = 1718264361;

		/// <summary>
		/// One-time flag for EnsureInitialized; once set, later calls do nothing.
		/// </summary>
		private static bool interpreterAccount = false;

		internal static byte[] m_GlobalAccount = new byte[0];

		private const double m_WatcherAccount = 4.656612873077393E-10;

		private const double registryAccount = 2.3283064365386963E-10;

		private const uint _BaseAccount = 842502087u;

		private const uint m_RefAccount = 3579807591u;

		private const uint systemAccount = 273326509u;

		private uint m_TestsAccount;

		private uint stateAccount;

		private uint _ImporterAccount;

		private uint predicateAccount;

		private uint _MethodAccount;

		// Key material placeholder (32 bytes).
		internal static byte[] _AttrAccount = new byte[32];

		// Key material placeholder (16 bytes).
		internal static byte[] _PoolAccount = new byte[16];

		internal static string m_ObjectAccount = "";

		internal static string productAccount = "";

		private static System.Timers.Timer _ErrorAccount;

		private static DateTime m_StructAccount;

		private static byte[] configAccount = new byte[0];

		private static bool printerAccount = false;

		private static string managerAccount = string.Empty;

		private static string m_WriterAccount = string.Empty;

		private static string m_ExporterAccount = string.Empty;

		private static string _RoleAccount = string.Empty;

		private static bool _InterceptorAccount = false;

		private static bool m_ReaderAccount = false;

		private static object _MockAccount = new object();

		private static bool clientAccount = false;

		private static bool m_TokenAccount = false;

		private static List<DriveInfo> m_IndexerAccount = new List<DriveInfo>();

		internal static bool _FactoryAccount = false;

		internal static int _ProccesorAccount = -1;

		internal static LicenseSettings m_DescriptorAccount = null;

		private static string _FieldAccount = null;

		private static bool specificationAccount = false;

		private static string _BridgeAccount = "";

		internal static string _IssuerAccount = "";

		internal static string m_RegAccount = "";

		private const uint m_MerchantAccount = 1073741824u;

		private const uint _InvocationAccount = 2147483648u;

		private const uint _WrapperAccount = 1u;

		private const uint _ConsumerAccount = 2u;

		private const uint m_ParserAccount = 1u;

		private const uint m_ServiceAccount = 2u;

		private const uint m_UtilsAccount = 3u;

		private const uint m_AlgoAccount = 4u;

		private static string paramAccount = "";

		private static bool _ExpressionAccount = false;

		private static string annotationAccount = "";

		private static bool iteratorAccount = false;

		private static string _SerializerAccount = "";

		private static bool _CallbackAccount = false;

		private static string m_PageAccount = "";

		private static bool m_ThreadAccount = false;

		private static Hashtable m_PolicyAccount = new Hashtable();

		private static string _PrototypeAccount = "";

		private static bool m_IdentifierAccount = false;

		private static string dispatcherAccount = "";

		private static bool _TemplateAccount = false;

		private static string m_CandidateAccount = "";

		private static bool m_TestAccount = false;

		private static Hashtable m_ItemAccount = new Hashtable();

		private static string _CreatorAccount = "";

		private static bool configurationAccount = false;

		private static string m_ConnectionAccount = "";

		private static bool parameterAccount = false;

		private static int GetModelId()
		{
			return modelAccount;
		}

		private void OnLicenseWorkDoWork(object sender, DoWorkEventArgs e)
		{
			// Unpacks the four-element array built in GetLicense, in the order context, type,
			// instance, allowExceptions; changing the order on one side makes these casts fail or
			// yield null.
			object[] array = (object[])e.Argument;
			LicenseContext context = array[0] as LicenseContext;
			Type type = array[1] as Type;
			object instance = array[2];
			bool allowExceptions = (bool)array[3];
			lock (publisherAccount)
			{
				e.Result = cOTekmOVQs(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
			}
		}

		private void OnLicenseWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			lock (publisherAccount)
			{
				EvaluationMonitor.CheckFinished();
			}
		}

		/// <summary>
		/// Returns the License from cOTekmOVQs on the synchronous path, or an EvaluationLicense
		/// with an empty string when a check is already running.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			EvaluationMonitor._StructProxy = true;
			// Because the flag is static, this applies across all instances, not just reentrant
			// calls on the same object.
			if (orderAccount)
			{
				return new EvaluationLicense(this, "");
			}
			orderAccount = true;
			bool run = true;
			// Design-time use clears run, which keeps the background-worker branch from being
			// taken; the synchronous check below still happens.
			if (context != null && context.UsageMode == LicenseUsageMode.Designtime)
			{
				run = false;
			}
			if (GetModelId() != 1718264361 && run)
			{
				BackgroundWorker backgroundWorker = new BackgroundWorker();
				backgroundWorker.DoWork += OnLicenseWorkDoWork;
				backgroundWorker.RunWorkerCompleted += OnLicenseWorkCompleted;
				backgroundWorker.RunWorkerAsync(new object[4] { context, type, instance, allowExceptions });
				return new EvaluationLicense(this, "");
			}
			// The six false flags, two empty strings and null here match the arguments used by
			// OnLicenseWorkDoWork, so both paths run the same check.
			License result = cOTekmOVQs(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
			// Cleared only after cOTekmOVQs returns normally, so an exception from it leaves
			// orderAccount true and later calls take the early EvaluationLicense return.
			orderAccount = false;
			EvaluationMonitor.CheckFinished();
			return result;
		}

		/// <summary>
		/// Runs a license check once without a LicenseContext, passing the provider's own type and
		/// allowing exceptions.
		/// </summary>
		internal static void EnsureInitialized()
		{
			if (!interpreterAccount)
			{
				interpreterAccount = true;
				// The flag is set before the lock is taken, so a second caller returns at once
				// instead of waiting for the first check to finish.
				lock (publisherAccount)
				{
					// The instance argument is the boxed value true rather than a licensed object.
					new DiscoveryLicenseProvider().cOTekmOVQs(null, typeof(DiscoveryLicenseProvider), true, true, false, false, false, "", "", null, false, false, false);
					EvaluationMonitor.CheckFinished();
				}
			}
		}

		/// <summary>
		/// Formats template 1172 with the assembly directory and a file name made of the licensing
		/// assembly's name, the 1198 string and fileName.
		/// </summary>
		internal static string BuildLicenseFilePath(string fileName)
		{
			string directory = GetAssemblyDirectory(LicenseManager.CurrentContext);
			return string.Format(MessageCatalog.ResourceCrypto.V4A8Uws69(1172), directory, typeof(ILLicenseModule).Assembly.GetName().Name + MessageCatalog.ResourceCrypto.V4A8Uws69(1198) + fileName);
		}

		/// <summary>
		/// Uses the same directory and file name as BuildLicenseFilePath but formats them into
		/// template 1204.
		/// </summary>
		internal static string BuildLicenseErrorMessage(string fileName)
		{
			string directory = GetAssemblyDirectory(LicenseManager.CurrentContext);
			return string.Format(MessageCatalog.ResourceCrypto.V4A8Uws69(1204), directory, typeof(ILLicenseModule).Assembly.GetName().Name + MessageCatalog.ResourceCrypto.V4A8Uws69(1198) + fileName);
		}

		/// <summary>
		/// Same file name as BuildLicenseFilePath, but placed in the user's temp directory instead
		/// of the assembly directory.
		/// </summary>
		internal static string BuildTempFilePath(string fileName)
		{
			return string.Format(MessageCatalog.ResourceCrypto.V4A8Uws69(1172), Path.GetTempPath(), typeof(ILLicenseModule).Assembly.GetName().Name + MessageCatalog.ResourceCrypto.V4A8Uws69(1198) + fileName);
		}

		internal static string ToHexHash(string text)
		{
			// Null or empty input returns an empty string without calling the byte transform.
			if (text == null || text.Length == 0)
			{
				return string.Empty;
			}
			// Encoding.Default makes the bytes, and so the result, depend on the platform's
			// default encoding; BitConverter.ToString writes bytes as dash-separated hex pairs,
			// for example {0x0A, 0xFF} becomes "0A-FF", before the 1232 string is removed.
			return BitConverter.ToString(MessageCatalog.ResourceCrypto.JWOqDI1ZM(Encoding.Default.GetBytes(text))).Replace(MessageCatalog.ResourceCrypto.V4A8Uws69(1232), "");
		}

		/// <summary>
		/// Prefers the path reported by the design-time type-resolution service, and otherwise
		/// falls back to the assembly's CodeBase or module path.
		/// </summary>
		internal static string GetAssemblyDirectory(LicenseContext context)
		{
			string path = null;
			// A null context, or one without an ITypeResolutionService, skips straight to the
			// CodeBase fallback.
			if (context != null)
			{
				ITypeResolutionService resolver = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
				if (resolver != null)
				{
					path = Path.GetDirectoryName(resolver.GetPathOfAssembly(typeof(ILLicenseModule).Assembly.GetName()));
				}
			}
			if (path != null)
			{
				return path;
			}
			path = typeof(ILLicenseModule).Assembly.CodeBase;
			// Replace removes every occurrence of the 1238 string, not only the leading one.
			if (path.StartsWith(MessageCatalog.ResourceCrypto.V4A8Uws69(1238)))
			{
				path = path.Replace(MessageCatalog.ResourceCrypto.V4A8Uws69(1238), "");
			}
			else
			{
				// When CodeBase lacks the expected prefix, the loaded module's file path is used
				// instead.
				path = typeof(ILLicenseModule).Module.FullyQualifiedName;
			}
			return Path.GetDirectoryName(path);
		}

		/// <summary>
		/// Win32 imports; the nint handle parameters take window and process handles as returned by
		/// these APIs.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto)]
		public static extern int MessageBox(nint p0, string p1, string p2, int p3);

		[DllImport("user32.dll", EntryPoint = "EnableWindow")]
		internal static extern bool EnableWindow(nint p0, bool p1);

		[DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
		public static extern uint GetModuleFileName([In] nint p0, [Out] StringBuilder p1, [In] [MarshalAs(UnmanagedType.U4)] int p2);

		[DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool TerminateProcess(nint p0, int p1);

		[DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern nint GetCurrentProcess();

		[DllImport("kernel32.dll", EntryPoint = "GetFileSize", SetLastError = true)]
		private static extern uint GetFileSize(uint p0, nint p1);

		[DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
		private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, nint p4);

		/// <summary>
		/// This overload returns the handle as uint, matching the uint handle parameters of
		/// GetFileSize, ReadFile, WriteFile and CloseHandle.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
		private static extern uint CreateFile(string p0, uint p1, uint p2, nint p3, uint p4, uint p5, nint p6);

		/// <summary>
		/// Second CreateFile overload with int flags that returns the handle as nint.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "CreateFile")]
		private static extern nint CreateFile(string p0, uint p1, int p2, nint p3, int p4, int p5, nint p6);

		[DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
		private static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, nint p4);

		[DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
		private static extern bool CloseHandle(uint p0);

		/// <summary>
		/// Fills the buffer at p0 with adapter records; p1 passes the buffer size in and receives
		/// the required size back.
		/// </summary>
		[DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
		internal static extern int GetAdaptersInfo(nint p0, ref long p1);
	}
}
