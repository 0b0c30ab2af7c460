/*
 * Validates a license for a component, either on a BackgroundWorker or synchronously, and runs the
 * online verification handshake with a license server. GetLicense, CheckLicenseAsync and
 * EnsureInitialized all funnel into ValidateLicense while holding the shared repositoryPage lock,
 * and each check ends with EvaluationMonitor.CheckFinished. A xorshift128 generator keeps its four
 * state words in instance fields and is driven by SeedRandom and the Next* methods.
 * TryValidateLicense packs a nonce, product key and payload into a request, appends optional
 * machine details, and sends it through LicenseKeyVerifier. It then decrypts and checks the reply
 * and starts an ActiveLicenseSession heartbeat. On failure, flags in DateStampParser decide
 * whether a message is shown, the main window is disabled and the process is terminated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Timers;
namespace Licensing
{
	[DesignTimeVisible(false)]
	internal partial class EvaluationLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Lock object taken by GetLicense, CheckLicenseAsync, OnCheckCompleted and
		/// EnsureInitialized; a lock on null throws, so it must be assigned before any of them
		/// runs.
		/// </summary>
		internal static object repositoryPage;
		internal static object issuerPage;
		private static SortedList m_ExceptionPage;
		private static SortedList productPage;
		/// <summary>
		/// True while a GetLicense check is under way; a second call made meanwhile gets a new
		/// EvaluationLicense at once without validating.
		/// </summary>
		private static bool _SystemPage;
		private const int exporterPage = 1718264361;
		/// <summary>
		/// Makes EnsureInitialized run its validation only once; it is set before the lock is
		/// taken.
		/// </summary>
		private static bool m_ServicePage;
		internal static byte[] m_CodePage;
		/// <summary>
		/// Equal to 1/2^31, so a 31-bit value times this factor lies in [0, 1).
		/// </summary>
		private const double m_ConsumerPage = 4.656612873077393e-10;
		/// <summary>
		/// Equal to 1/2^32, used to scale a full 32-bit word into [0, 1).
		/// </summary>
		private const double structPage = 2.3283064365386963e-10;
		/// <summary>
		/// Fixed start values for the second, third and fourth state words; SeedRandom varies only
		/// the first.
		/// </summary>
		private const uint m_ManagerPage = 842502087u;
		private const uint m_ObserverPage = 3579807591u;
		private const uint m_SerializerPage = 273326509u;
		/// <summary>
		/// The four xorshift state words, oldest first: each step shifts them down one place and
		/// computes a new m_BasePage.
		/// </summary>
		private uint m_BridgePage;
		private uint merchantPage;
		private uint m_EventPage;
		private uint m_BasePage;
		/// <summary>
		/// Holds the word whose bits NextBitFlag hands out one per call.
		/// </summary>
		private uint m_PrototypePage;
		internal static byte[] m_HelperPage;
		internal static byte[] _StrategyPage;
		internal static string m_QueuePage;
		internal static string _ProxyPage;
		private static System.Timers.Timer m_PredicatePage;
		/// <summary>
		/// Time recorded by the last CheckClockRollback tick.
		/// </summary>
		private static DateTime rulePage;
		private static byte[] _AdvisorPage;
		private static bool paramsPage;
		private static string producerPage;
		private static string _RulesPage;
		private static string _PrinterPage;
		private static string _DescriptorPage;
		private static string processPage;
		private static bool connectionPage;
		private static bool composerPage;
		private static object m_GlobalPage;
		private static bool facadePage;
		private static bool m_ConfigPage;
		private static List<DriveInfo> m_AttributePage;
		private static object m_MethodPage;
		private const string _AuthenticationPage = "Conversions.System.Internal.Int64";
		private static System.Threading.Timer _FieldPage;
		private static bool _IteratorPage;
		private static readonly object _ModelPage;
		internal static bool taskPage;
		internal static int _FilterPage;
		internal static DateStampParser m_AccountPage;
		private static string m_ListPage;
		private static bool _TestPage;
		private static string singletonPage;
		private const uint m_SpecificationPage = 1073741824u;
		/// <summary>
		/// The top bit (0x80000000); it serves as a hive handle value and as the first mask in
		/// NextBitFlag.
		/// </summary>
		private const uint m_CollectionPage = 2147483648u;
		private const uint m_ThreadPage = 1u;
		private const uint m_ContainerPage = 2u;
		private const uint getterPage = 1u;
		private const uint valuePage = 2u;
		private const uint _ReponsePage = 3u;
		private const uint _ClassPage = 4u;
		private static string propertyPage;
		private static string m_FactoryPage;
		private static bool tokenizerPage;
		private static string attrPage;
		private static string algoPage;
		private static bool _ProcPage;
		private static string expressionWriter;
		private static bool pageWriter;
		private static string m_WriterWriter;
		private static bool m_AnnotationWriter;
		private static Hashtable _DatabaseWriter;
		private static string m_PolicyWriter;
		private static string registryWriter;
		private static bool m_TestsWriter;
		private static string m_StatusWriter;
		private static string resolverWriter;
		private static bool utilsWriter;
		private static string _IdentifierWriter;
		private static bool m_ListenerWriter;
		private static Hashtable m_ParameterWriter;
		private static string configurationWriter;
		private static string m_StubWriter;
		private static bool m_MockWriter;
		private static string adapterWriter;
		private static bool workerWriter;
		[DllImport("ole32.dll")]
		internal static extern int CoInitializeSecurity(nint securityDescriptor, int authServiceCount, nint authServices, nint reserved1, int authnLevel, int impLevel, nint authList, int capabilities, nint reserved3);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int MessageBox(nint hWnd, string text, string caption, int type);
		[DllImport("user32.dll")]
		internal static extern bool EnableWindow(nint hWnd, bool enable);
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern uint GetModuleFileName([In] nint module, [Out] StringBuilder fileName, [In][MarshalAs(UnmanagedType.U4)] int size);
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool TerminateProcess(nint process, int exitCode);
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern nint GetCurrentProcess();
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern uint GetFileSize(uint file, nint fileSizeHigh);
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern uint ReadFile(uint file, byte[] buffer, uint bytesToRead, ref uint bytesRead, nint overlapped);
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern uint CreateFile(string fileName, uint desiredAccess, uint shareMode, nint securityAttributes, uint creationDisposition, uint flagsAndAttributes, nint templateFile);
		[DllImport("kernel32.dll", EntryPoint = "CreateFile")]
		private static extern nint CreateFileHandle(string fileName, uint desiredAccess, int shareMode, nint securityAttributes, int creationDisposition, int flagsAndAttributes, nint templateFile);
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool WriteFile(uint file, byte[] buffer, uint bytesToWrite, ref uint bytesWritten, nint overlapped);
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool CloseHandle(uint handle);
		[DllImport("iphlpapi.dll", CharSet = CharSet.Ansi)]
		internal static extern int GetAdaptersInfo(nint adapterInfo, ref long bufferLength);
		/// <summary>
		/// The arguments pass -1 so COM picks the authentication services, a default authentication
		/// level (0) and impersonation level 3; the returned HRESULT is discarded, and off Windows
		/// nothing is called.
		/// </summary>
		internal static void InitializeComSecurity()
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero);
			}
		}
		/// <summary>
		/// Maps hive selector 1, 2 or 3 to a fixed handle value, and any other number, including 0
		/// or a negative, to the default one, then wraps it with the given view.
		/// </summary>
		private static RegistryKeyHandle CreateEntropySource(int hive, int view)
		{
			uint hiveKey;
			switch (hive)
			{
			case 1:
				hiveKey = m_CollectionPage;
				break;
			case 2:
				hiveKey = 2147483651u;
				break;
			case 3:
				hiveKey = 2147483650u;
				break;
			default:
				hiveKey = 2147483649u;
				break;
			}
			return RegistryKeyHandle.Wrap(hiveKey, view);
		}
		/// <summary>
		/// Kind 0 yields 0; any other kind yields 256 in a 32-bit process and 512 in a 64-bit one.
		/// </summary>
		private static int GetBufferSize(int kind)
		{
			if (kind == 0)
			{
				return 0;
			}
			if (!Environment.Is64BitProcess)
			{
				return 256;
			}
			return 512;
		}
		/// <summary>
		/// Returning 0 means the comparison with exporterPage in GetLicense never matches, so the
		/// background path depends only on runInBackground.
		/// </summary>
		private static int GetHostCode()
		{
			return 0;
		}
		/// <summary>
		/// BackgroundWorker handler: unpacks the four-element array in the order GetLicense builds
		/// it. Because GetLicense still holds the lock while starting the worker, this body blocks
		/// until that call has returned.
		/// </summary>
		private void CheckLicenseAsync(object sender, DoWorkEventArgs e)
		{
			object[] arguments = (object[])e.Argument;
			LicenseContext licenseContext = arguments[0] as LicenseContext;
			Type type = arguments[1] as Type;
			object instance = arguments[2];
			bool allowExceptions = (bool)arguments[3];
			lock (repositoryPage)
			{
				e.Result = ValidateLicense(licenseContext, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
			}
		}
		/// <summary>
		/// Runs after CheckLicenseAsync finishes and reports completion to the monitor under the
		/// same lock.
		/// </summary>
		private void OnCheckCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			lock (repositoryPage)
			{
				IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
			}
		}
		/// <summary>
		/// A non-design-time or null context starts CheckLicenseAsync in the background and returns
		/// a new EvaluationLicense at once. A design-time context validates inline and returns
		/// ValidateLicense's own result.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			lock (repositoryPage)
			{
				IntelliLock.Licensing.EvaluationMonitor.broadcasterPolicy = true;
				if (_SystemPage)
				{
					return new EvaluationLicense(this, "");
				}
				_SystemPage = true;
				bool runInBackground = true;
				// The designer needs the real result before it continues, so design-time use never
				// goes to the background.
				if (context != null && context.UsageMode == LicenseUsageMode.Designtime)
				{
					runInBackground = false;
				}
				if (GetHostCode() != exporterPage && runInBackground)
				{
					BackgroundWorker backgroundWorker = new BackgroundWorker();
					backgroundWorker.DoWork += CheckLicenseAsync;
					backgroundWorker.RunWorkerCompleted += OnCheckCompleted;
					// Element order must match the casts in CheckLicenseAsync: context, type,
					// instance, then the boxed bool.
					backgroundWorker.RunWorkerAsync(new object[4] { context, type, instance, allowExceptions });
					return new EvaluationLicense(this, "");
				}
				License result = ValidateLicense(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
				// Clearing the flag here lets the next inline GetLicense validate again.
				_SystemPage = false;
				IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
				return result;
			}
		}
		/// <summary>
		/// Validates with a null context, passing true as the instance and as allowExceptions, then
		/// reports completion to the monitor.
		/// </summary>
		internal static void EnsureInitialized()
		{
			if (!m_ServicePage)
			{
				m_ServicePage = true;
				lock (repositoryPage)
				{
					new EvaluationLicenseProvider().ValidateLicense(null, typeof(EvaluationLicenseProvider), true, true, false, false, false, "", "", null, false, false, false);
					IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
				}
			}
		}
		/// <summary>
		/// Fills a resource format string with the license directory and "assembly name + resource
		/// separator + fileName".
		/// </summary>
		internal static string BuildUserLicensePath(string fileName)
		{
			string directory = GetLicenseDirectory(LicenseManager.CurrentContext);
			return string.Format(ResourceStrings.StringLookup.GetString(44), directory, typeof(ILLicenseModule).Assembly.GetName().Name + ResourceStrings.StringLookup.GetString(70) + fileName);
		}
		/// <summary>
		/// Same as BuildUserLicensePath but with a different resource format string.
		/// </summary>
		internal static string BuildSharedLicensePath(string fileName)
		{
			string directory = GetLicenseDirectory(LicenseManager.CurrentContext);
			return string.Format(ResourceStrings.StringLookup.GetString(76), directory, typeof(ILLicenseModule).Assembly.GetName().Name + ResourceStrings.StringLookup.GetString(70) + fileName);
		}
		/// <summary>
		/// Uses the user temp folder instead of the license directory, with the same format as
		/// BuildUserLicensePath.
		/// </summary>
		internal static string BuildTempLicensePath(string fileName)
		{
			return string.Format(ResourceStrings.StringLookup.GetString(44), Path.GetTempPath(), typeof(ILLicenseModule).Assembly.GetName().Name + ResourceStrings.StringLookup.GetString(70) + fileName);
		}
		/// <summary>
		/// Null or empty input yields an empty string. Otherwise the text is encoded with
		/// Encoding.Default and hashed by StringLookup.ComputeHash. BitConverter.ToString gives
		/// dash-separated hex pairs, and a resource-defined text is removed from the result.
		/// </summary>
		internal static string ComputeHashHex(string value)
		{
			if (value == null || value.Length == 0)
			{
				return string.Empty;
			}
			return BitConverter.ToString(ResourceStrings.StringLookup.ComputeHash(Encoding.Default.GetBytes(value))).Replace(ResourceStrings.StringLookup.GetString(104), "");
		}
		/// <summary>
		/// Prefers the assembly path reported by the designer's ITypeResolutionService. Without
		/// one, it strips a resource-defined prefix from CodeBase, or falls back to the module's
		/// FullyQualifiedName when that prefix is absent.
		/// </summary>
		internal static string GetLicenseDirectory(LicenseContext context)
		{
			string path = null;
			if (context != null)
			{
				ITypeResolutionService typeResolutionService = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
				if (typeResolutionService != null)
				{
					path = Path.GetDirectoryName(typeResolutionService.GetPathOfAssembly(typeof(ILLicenseModule).Assembly.GetName()));
				}
			}
			if (path != null)
			{
				return path;
			}
			path = typeof(ILLicenseModule).Assembly.CodeBase;
			if (path.StartsWith(ResourceStrings.StringLookup.GetString(110)))
			{
				path = path.Replace(ResourceStrings.StringLookup.GetString(110), "");
			}
			else
			{
				path = typeof(ILLicenseModule).Module.FullyQualifiedName;
			}
			return Path.GetDirectoryName(path);
		}
		/// <summary>
		/// Identical seeds give identical sequences, since the other three words are always reset
		/// to the fixed constants.
		/// </summary>
		internal void SeedRandom(int seed)
		{
			m_BridgePage = (uint)seed;
			merchantPage = m_ManagerPage;
			m_EventPage = m_ObserverPage;
			m_BasePage = m_SerializerPage;
		}
		/// <summary>
		/// Masks the sign bit to get 0..int.MaxValue and redraws when the result is exactly
		/// int.MaxValue, so values range from 0 to 2147483646.
		/// </summary>
		internal int NextRawValue()
		{
			uint t = m_BridgePage ^ (m_BridgePage << 11);
			m_BridgePage = merchantPage;
			merchantPage = m_EventPage;
			m_EventPage = m_BasePage;
			m_BasePage = (m_BasePage ^ (m_BasePage >> 19)) ^ (t ^ (t >> 8));
			uint value = m_BasePage & 0x7FFFFFFFu;
			if (value == 2147483647u)
			{
				return NextRawValue();
			}
			return (int)value;
		}
		/// <summary>
		/// Scales a 31-bit word by 1/2^31 and multiplies by maxValue, giving [0, maxValue). For
		/// example, with maxValue 10 and a masked word of 1073741824, 0.5 * 10 gives 5. maxValue 0
		/// yields 0, and a negative maxValue throws.
		/// </summary>
		internal int NextIntBelow(int maxValue)
		{
			if (maxValue < 0)
			{
				throw new Exception(ResourceStrings.StringLookup.GetString(130) + maxValue + ResourceStrings.StringLookup.GetString(156));
			}
			uint t = m_BridgePage ^ (m_BridgePage << 11);
			m_BridgePage = merchantPage;
			merchantPage = m_EventPage;
			m_EventPage = m_BasePage;
			return (int)(m_ConsumerPage * (int.MaxValue & (int)(m_BasePage = (m_BasePage ^ (m_BasePage >> 19)) ^ (t ^ (t >> 8)))) * maxValue);
		}
		/// <summary>
		/// Any result outside [minValue, maxValue] is replaced by maxValue.
		/// </summary>
		internal int NextIntInRange(int minValue, int maxValue)
		{
			int value = NextRangeValue(minValue, maxValue);
			if (value < minValue || value > maxValue)
			{
				return maxValue;
			}
			return value;
		}
		/// <summary>
		/// Throws when minValue &gt; maxValue. If the span overflows int, as with min -2^31 and max
		/// 2^31-1 (range wraps to -1), the full 32-bit word is scaled by 1/2^32 times the span
		/// computed as a long. Otherwise a 31-bit fraction times range is used, so maxValue itself
		/// is not produced. For example, min 5, max 8 and fraction 0.5 give 5 + (int)1.5 = 6.
		/// </summary>
		private int NextRangeValue(int minValue, int maxValue)
		{
			if (minValue > maxValue)
			{
				throw new Exception(ResourceStrings.StringLookup.GetString(208));
			}
			uint t = m_BridgePage ^ (m_BridgePage << 11);
			m_BridgePage = merchantPage;
			merchantPage = m_EventPage;
			m_EventPage = m_BasePage;
			int range = maxValue - minValue;
			if (range < 0)
			{
				return minValue + (int)(structPage * (m_BasePage = (m_BasePage ^ (m_BasePage >> 19)) ^ (t ^ (t >> 8))) * ((long)maxValue - (long)minValue));
			}
			return minValue + (int)(m_ConsumerPage * (int.MaxValue & (int)(m_BasePage = (m_BasePage ^ (m_BasePage >> 19)) ^ (t ^ (t >> 8)))) * range);
		}
		/// <summary>
		/// Uses one step with the sign bit masked, so the result lies in [0, 1) with 31-bit
		/// resolution.
		/// </summary>
		internal double NextDouble()
		{
			uint t = m_BridgePage ^ (m_BridgePage << 11);
			m_BridgePage = merchantPage;
			merchantPage = m_EventPage;
			m_EventPage = m_BasePage;
			return m_ConsumerPage * (int.MaxValue & (int)(m_BasePage = (m_BasePage ^ (m_BasePage >> 19)) ^ (t ^ (t >> 8))));
		}
		/// <summary>
		/// Works on local copies of the state and writes them back at the end. Each step gives four
		/// little-endian bytes while at least four bytes remain, and one more step supplies a tail
		/// of 1–3 bytes. For example, a 6-byte buffer takes one word for bytes 0–3 and a second for
		/// bytes 4–5. An empty buffer leaves the state unchanged.
		/// </summary>
		internal void FillRandomBytes(byte[] buffer)
		{
			uint x = m_BridgePage;
			uint y = merchantPage;
			uint z = m_EventPage;
			uint w = m_BasePage;
			int index = 0;
			uint t;
			int limit = buffer.Length - 3;
			while (index < limit)
			{
				t = x ^ (x << 11);
				x = y;
				y = z;
				z = w;
				w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
				buffer[index++] = (byte)w;
				buffer[index++] = (byte)(w >> 8);
				buffer[index++] = (byte)(w >> 16);
				buffer[index++] = (byte)(w >> 24);
			}
			if (index < buffer.Length)
			{
				t = x ^ (x << 11);
				x = y;
				y = z;
				z = w;
				w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
				buffer[index++] = (byte)w;
				if (index < buffer.Length)
				{
					buffer[index++] = (byte)(w >> 8);
					if (index < buffer.Length)
					{
						buffer[index++] = (byte)(w >> 16);
						if (index < buffer.Length)
						{
							buffer[index] = (byte)(w >> 24);
						}
					}
				}
			}
			m_BridgePage = x;
			merchantPage = y;
			m_EventPage = z;
			m_BasePage = w;
		}
		internal uint NextUInt()
		{
			uint t = m_BridgePage ^ (m_BridgePage << 11);
			m_BridgePage = merchantPage;
			merchantPage = m_EventPage;
			m_EventPage = m_BasePage;
			return m_BasePage = (m_BasePage ^ (m_BasePage >> 19)) ^ (t ^ (t >> 8));
		}
		/// <summary>
		/// Unlike NextRawValue, int.MaxValue can be returned here.
		/// </summary>
		internal int NextPositiveInt()
		{
			uint t = m_BridgePage ^ (m_BridgePage << 11);
			m_BridgePage = merchantPage;
			merchantPage = m_EventPage;
			m_EventPage = m_BasePage;
			return (int)(m_BasePage = (m_BasePage ^ (m_BasePage >> 19)) ^ (t ^ (t >> 8))) & 0x7FFFFFFF;
		}
		/// <summary>
		/// m_MappingPage is the current bit mask. Once it has reached 1, the next call draws a new
		/// word and restarts at the top bit, so each word yields 32 results from high bit to low.
		/// The method returns true when the tested bit is 0.
		/// </summary>
		internal bool NextBitFlag()
		{
			if (m_MappingPage == 1)
			{
				uint t = m_BridgePage ^ (m_BridgePage << 11);
				m_BridgePage = merchantPage;
				merchantPage = m_EventPage;
				m_EventPage = m_BasePage;
				m_PrototypePage = m_BasePage = (m_BasePage ^ (m_BasePage >> 19)) ^ (t ^ (t >> 8));
				m_MappingPage = m_CollectionPage;
				return (m_PrototypePage & m_MappingPage) == 0;
			}
			return (m_PrototypePage & (m_MappingPage >>= 1)) == 0;
		}
		private void NoOpHandler()
		{
		}
		/// <summary>
		/// Timer handler: terminates the process with exit code 1 when less than one second
		/// (10,000,000 ticks of 100 ns) separates this tick from the previously recorded time, then
		/// records the current time.
		/// </summary>
		private static void CheckClockRollback(object sender, ElapsedEventArgs e)
		{
			if (Math.Abs(DateTime.Now.ToFileTimeUtc() - rulePage.ToFileTimeUtc()) < 10000000)
			{
				TerminateProcess(GetCurrentProcess(), 1);
			}
			rulePage = DateTime.Now;
		}
		/// <summary>
		/// Returns false instead of throwing when either range runs past its array; a count of 0
		/// returns true.
		/// </summary>
		private static bool MatchBytes(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
		{
			if (firstOffset + count > first.Length || secondOffset + count > second.Length)
			{
				return false;
			}
			for (int i = 0; i < count; i++)
			{
				if (first[firstOffset + i] != second[secondOffset + i])
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Shows the settings' own message text through the shared failure path.
		/// </summary>
		private static void ReportInvalidLicense(DateStampParser settings)
		{
			HandleLicenseFailure(settings, settings.interceptorAnnotation);
		}
		private static void ReportExpiredLicense(DateStampParser settings)
		{
			HandleLicenseFailure(settings, ResourceStrings.StringLookup.GetString(274));
		}
		/// <summary>
		/// _PoolAnnotation decides whether the message is shown at all. wrapperAnnotation decides
		/// whether the main window is disabled before the message and the process terminated
		/// afterwards. With taskPage set, an ExpiryWatchdog timer also starts after _FilterPage ms
		/// and repeats every 30 s. LicenseExpiredCall runs in every case.
		/// </summary>
		private static void HandleLicenseFailure(DateStampParser settings, string message)
		{
			if (settings._PoolAnnotation)
			{
				if (settings.wrapperAnnotation)
				{
					if (taskPage)
					{
						ExpiryWatchdog.m_WrapperDatabase = new System.Threading.Timer(new ExpiryWatchdog().OnWatchdogTick, null, _FilterPage, 30000);
					}
					try
					{
						if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
						{
							EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
						}
					}
					catch
					{
					}
				}
				ShowMessage(message);
			}
			IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
			if (settings.wrapperAnnotation)
			{
				try
				{
					TerminateProcess(GetCurrentProcess(), 1);
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Same steps as HandleLicenseFailure, but gated by m_MessageAnnotation and showing
		/// regAnnotation.
		/// </summary>
		private static void HandleCustomMessageFailure(DateStampParser settings)
		{
			if (settings.m_MessageAnnotation)
			{
				string regAnnotation = settings.regAnnotation;
				if (settings.wrapperAnnotation)
				{
					if (taskPage)
					{
						ExpiryWatchdog.m_WrapperDatabase = new System.Threading.Timer(new ExpiryWatchdog().OnWatchdogTick, null, _FilterPage, 30000);
					}
					try
					{
						if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
						{
							EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
						}
					}
					catch
					{
					}
				}
				ShowMessage(regAnnotation);
			}
			IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
			if (settings.wrapperAnnotation)
			{
				try
				{
					TerminateProcess(GetCurrentProcess(), 1);
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Record layout is one tag byte, a 2-byte little-endian length, then UTF-8 text. Null,
		/// empty or whitespace-only values write nothing. Trimming to 128 chars caps the text at
		/// 384 bytes, so the length fits in 16 bits. For example, "PC01" becomes the tag, then 4,
		/// 0, then four bytes.
		/// </summary>
		private static void WriteTaggedString(Stream stream, byte tag, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				value = value.Trim();
				if (value.Length != 0)
				{
					if (value.Length > 128)
					{
						value = value.Substring(0, 128);
					}
					byte[] bytes = Encoding.UTF8.GetBytes(value);
					stream.WriteByte(tag);
					stream.WriteByte((byte)(bytes.Length & 0xFF));
					stream.WriteByte((byte)((bytes.Length >> 8) & 0xFF));
					stream.Write(bytes, 0, bytes.Length);
				}
			}
		}
		/// <summary>
		/// Appends a block of a four-byte marker, version byte 1, a 2-byte little-endian length and
		/// the tagged records. The request comes back unchanged when the feature is off, nothing
		/// was collected, the block exceeds 65535 bytes, or anything throws. For example, machine
		/// "PC01" and user "bob" give 7 + 6 = 13 bytes of records, so the request grows by 20.
		/// </summary>
		private static byte[] AppendMachineInfo(byte[] request, DateStampParser settings)
		{
			if (request == null || settings == null || !settings._AnnotationAnnotation)
			{
				return request;
			}
			try
			{
				string machineName = string.Empty;
				string userName = string.Empty;
				try
				{
					machineName = Environment.MachineName;
				}
				catch
				{
				}
				try
				{
					userName = Environment.UserName;
				}
				catch
				{
				}
				byte[] info;
				using (MemoryStream memoryStream = new MemoryStream())
				{
					WriteTaggedString(memoryStream, 1, machineName);
					WriteTaggedString(memoryStream, 2, userName);
					info = memoryStream.ToArray();
				}
				if (info.Length == 0 || info.Length > 65535)
				{
					return request;
				}
				byte[] result = new byte[request.Length + 7 + info.Length];
				Array.Copy(request, 0, result, 0, request.Length);
				int offset = request.Length;
				result[offset++] = 73;
				result[offset++] = 76;
				result[offset++] = 70;
				result[offset++] = 77;
				result[offset++] = 1;
				result[offset++] = (byte)(info.Length & 0xFF);
				result[offset++] = (byte)((info.Length >> 8) & 0xFF);
				Array.Copy(info, 0, result, offset, info.Length);
				return result;
			}
			catch
			{
				return request;
			}
		}
		/// <summary>
		/// Request layout: byte 0 is 0, bytes 1–8 are the random nonce, byte 9 is the product key
		/// length, bytes 10–13 are the payload length in machine byte order, then the key and
		/// payload. For example, a 20-byte key and a 100-byte payload give 134 bytes before machine
		/// info. A key longer than 255 bytes makes Convert.ToByte throw, which is caught as status
		/// 11.
		/// </summary>
		internal static bool TryValidateLicense(byte[] key, byte[] iv, byte[] payload, DateStampParser options, DateStampParser settings, ref IntelliLock.Licensing.LicenseStatus status, bool silent)
		{
			bool verified = false;
			try
			{
				byte[] nonce = new byte[8];
				RandomNumberGenerator.Fill(nonce);
				ulong sessionId = BitConverter.ToUInt64(nonce, 0);
				byte[] productKey = Encoding.Unicode.GetBytes(BuildProductKey(true, true, true, true, true, true, true));
				string keyPrefix = GetKeyPrefix();
				// A non-empty prefix that differs from a resource-defined value replaces the built
				// product key.
				if (keyPrefix != null && keyPrefix.Length > 0 && keyPrefix != ResourceStrings.StringLookup.GetString(576))
				{
					productKey = Encoding.Unicode.GetBytes(keyPrefix);
				}
				byte[] payloadLength = BitConverter.GetBytes(payload.Length);
				byte[] request = new byte[14 + productKey.Length + payload.Length];
				request[0] = 0;
				Array.Copy(nonce, 0, request, 1, 8);
				request[9] = Convert.ToByte(productKey.Length);
				Array.Copy(payloadLength, 0, request, 10, 4);
				Array.Copy(productKey, 0, request, 14, productKey.Length);
				Array.Copy(payload, 0, request, 14 + productKey.Length, payload.Length);
				request = AppendMachineInfo(request, options);
				byte[] response = null;
				string server = options.databaseAnnotation;
				// The server list is split on ';' only when the resource separator occurs after
				// position 0. Any successful candidate marks the request verified, but only a
				// non-empty reply ends the loop and records that server for the session.
				if (options.databaseAnnotation.IndexOf(ResourceStrings.StringLookup.GetString(630)) > 0)
				{
					string[] candidates = options.databaseAnnotation.Split(';');
					foreach (string entry in candidates)
					{
						string candidate = entry.Trim();
						byte[] candidateResponse;
						if (new LicenseKeyVerifier(candidate).TryVerify(request, out candidateResponse))
						{
							verified = true;
							response = candidateResponse;
							if (response != null && response.Length != 0)
							{
								server = candidate;
								break;
							}
						}
					}
				}
				else
				{
					LicenseKeyVerifier verifier = new LicenseKeyVerifier(options.databaseAnnotation);
					verified = verifier.TryVerify(request, out response);
				}
				// No server accepted the request: status 11 and the invalid-license path.
				if (!verified)
				{
					status = (IntelliLock.Licensing.LicenseStatus)11;
					if (!silent)
					{
						ReportInvalidLicense(settings);
					}
					return false;
				}
				// A one-byte reply of 1 gives status 10 and the custom message; a reply of 2 or an
				// empty reply gives status 7 and the expired path.
				if (response != null && response.Length == 1 && response[0] == 1)
				{
					status = (IntelliLock.Licensing.LicenseStatus)10;
					if (!silent)
					{
						HandleCustomMessageFailure(settings);
					}
					return false;
				}
				if (response != null && response.Length == 1 && response[0] == 2)
				{
					status = (IntelliLock.Licensing.LicenseStatus)7;
					if (!silent)
					{
						ReportExpiredLicense(settings);
					}
					return false;
				}
				if (response == null || response.Length == 0)
				{
					status = (IntelliLock.Licensing.LicenseStatus)7;
					if (!silent)
					{
						ReportExpiredLicense(settings);
					}
					return false;
				}
				byte[] decrypted = new byte[0];
				// Decrypts the reply in CBC mode with the caller's key and IV before verifying its
				// signature.
				SymmetricAlgorithm symmetricAlgorithm = ResourceStrings.StringLookup.CreateAlgorithm();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				using (ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv))
				{
					using MemoryStream memoryStream = new MemoryStream();
					using CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
					cryptoStream.Write(response, 0, response.Length);
					cryptoStream.FlushFinalBlock();
					decrypted = memoryStream.ToArray();
					memoryStream.Close();
					cryptoStream.Close();
					if (settings.VerifySignature(decrypted))
					{
						using MemoryStream input = new MemoryStream(decrypted);
						// The decrypted data is a 32-bit signature length, the signature, and then
						// the body.
						BinaryReader binaryReader = new BinaryReader(input);
						input.Position = 0L;
						int count = binaryReader.ReadInt32();
						byte[] signature = binaryReader.ReadBytes(count);
						byte[] body = binaryReader.ReadBytes((int)(input.Length - 4 - signature.Length));
						binaryReader.Close();
						// Body byte 0 must be 0 and bytes 1–8 must echo this call's nonce, which
						// ties the reply to this request. Then come a 16-byte GUID at 9, an int at
						// 25 and the heartbeat seconds at 29. A body shorter than 33 bytes throws
						// and ends as status 7.
						if (body.Length != 0 && body[0] == 0)
						{
							if (MatchBytes(nonce, body, 0, 1, 8))
							{
								byte[] guidBytes = new byte[16];
								Array.Copy(body, 9, guidBytes, 0, 16);
								Guid productGuid = new Guid(guidBytes);
								int licenseValue = BitConverter.ToInt32(body, 25);
								int heartbeatSeconds = BitConverter.ToInt32(body, 29);
								// Any previous session is stopped before being replaced. The
								// heartbeat timer uses heartbeatSeconds * 1000 as both due time
								// and period, so 60 gives 60000 ms.
								if (ActiveLicenseSession._ResolverDatabase != null)
								{
									ActiveLicenseSession._ResolverDatabase.Stop();
								}
								ActiveLicenseSession._ResolverDatabase = new ActiveLicenseSession(sessionId, productKey, productGuid, licenseValue, server, heartbeatSeconds, settings);
								ActiveLicenseSession._ResolverDatabase.utilsDatabase = new System.Threading.Timer(ActiveLicenseSession._ResolverDatabase.OnHeartbeatTick, null, heartbeatSeconds * 1000, heartbeatSeconds * 1000);
								return true;
							}
							status = (IntelliLock.Licensing.LicenseStatus)7;
							if (!silent)
							{
								ReportExpiredLicense(settings);
							}
							return false;
						}
						// An empty body or a non-zero first byte gives status 10.
						status = (IntelliLock.Licensing.LicenseStatus)10;
						if (!silent)
						{
							HandleCustomMessageFailure(settings);
						}
						return false;
					}
					// Signature check failed: status 7 and the expired path.
					status = (IntelliLock.Licensing.LicenseStatus)7;
					if (!silent)
					{
						ReportExpiredLicense(settings);
					}
					return false;
				}
			}
			catch (Exception)
			{
				// Status depends on whether any server had already accepted the request: 11 if
				// none had, 7 if one had.
				status = ((!verified) ? ((IntelliLock.Licensing.LicenseStatus)11) : ((IntelliLock.Licensing.LicenseStatus)7));
				if (!silent)
				{
					if (verified)
					{
						ReportExpiredLicense(settings);
					}
					else
					{
						ReportInvalidLicense(settings);
					}
				}
				return false;
			}
		}
		/// <summary>
		/// Sends a heartbeat and swallows any exception, so the raising event source is not
		/// affected.
		/// </summary>
		private static void OnResetRequested(object sender, EventArgs e)
		{
			try
			{
				LicenseHeartbeat.Send(true);
			}
			catch
			{
			}
		}
	}
}
