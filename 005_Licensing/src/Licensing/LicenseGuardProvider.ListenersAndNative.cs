/*
 * Keeps a set of TCP listeners on the machine's live local addresses and passes their events to
 * subscribers, and separately reads a hardware serial number through macOS IOKit and
 * CoreFoundation calls, with a process-based fallback. ConnectionHandle gathers and ranks local
 * addresses, adds one RuleCollection per address to instancePrototype, and StopAll closes them and
 * waits until none is listening before clearing the list. PlatformSerialReader computes the serial
 * once under a lock and hands the cached value to every later caller. RegistryRoots fills its
 * static strings from the string lookup on first use, and RegistryKeyHandle holds a native
 * registry key handle with its view and writable flag.
 */
using System;
using System.Net;
using System.ComponentModel;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Linq;
using System.Runtime.InteropServices;

namespace Licensing
{

internal partial class LicenseGuardProvider : LicenseProvider
{
	internal partial class ConnectionHandle
	{
		/// <summary>
		/// Collects every unicast address of each interface whose status is Up, then sorts by
		/// GetAddressPriority with the highest first. The result is a new List, so callers can
		/// enumerate it more than once. Because LINQ ordering is stable, addresses with equal
		/// priority keep the order in which the interfaces reported them.
		/// </summary>
		public IEnumerable<IPAddress> GetLocalAddresses()
		{
			List<IPAddress> list = new List<IPAddress>();
			foreach (NetworkInterface networkInterface in from ni in NetworkInterface.GetAllNetworkInterfaces()
														  where ni.OperationalStatus == OperationalStatus.Up
														  select ni)
			{
				foreach (UnicastIPAddressInformation unicastIPAddressInformation in networkInterface.GetIPProperties().UnicastAddresses)
				{
					// IPAddress equality compares the address value, so an address reported by two
					// interfaces is kept only once.
					if (!list.Contains(unicastIPAddressInformation.Address))
					{
						list.Add(unicastIPAddressInformation.Address);
					}
				}
			}
			return (from i in list
					orderby this.GetAddressPriority(i) descending
					select i).ToList<IPAddress>();
		}

		/// <summary>
		/// Only a SocketException from AddListener is absorbed, and it only sets the failure flag;
		/// any other exception leaves the method at once. Returns this so calls can be chained.
		/// </summary>
		public ConnectionHandle ListenOnAll(int port, bool ignoreFailures = true)
		{
			IEnumerable<IPAddress> enumerable = this.GetLocalAddresses();
			bool flag = false;
			foreach (IPAddress address in enumerable)
			{
				try
				{
					this.AddListener(address, port);
				}
				catch (SocketException)
				{
					flag = true;
				}
			}
			// Tested before the failure flag, so an address set where nothing ends up listening
			// throws even when ignoreFailures is true, including when there are no Up addresses at
			// all.
			if (!this.HasActiveListeners())
			{
				throw new InvalidOperationException(StringSupport.StringLookup.KqT1ttjTA(3816));
			}
			if (flag && !ignoreFailures)
			{
				// Closes the listeners that did start and empties the list before throwing, so a
				// strict caller is not left with a partial set.
				this.StopAll(false);
				throw new InvalidOperationException(StringSupport.StringLookup.KqT1ttjTA(3816));
			}
			return this;
		}

		/// <summary>
		/// Does not check for an existing listener on the same address and port; each call appends
		/// another RuleCollection.
		/// </summary>
		public ConnectionHandle AddListener(IPAddress addr, int port)
		{
			RuleCollection listener = new RuleCollection(this, addr, port);
			this.instancePrototype.Add(listener);
			return this;
		}

		/// <summary>
		/// Unlike ListenOnAll, any exception is caught, and its text is stored in structPrototype.
		/// Each failure overwrites the previous one, so only the last is kept. No check is made
		/// afterwards that anything is listening. For example, passing AddressFamily.InterNetworkV6
		/// limits the listeners to IPv6 addresses.
		/// </summary>
		public ConnectionHandle AddListenersByFamily(int port, AddressFamily addressFamilyFilter)
		{
			foreach (IPAddress addr in from ip in this.GetLocalAddresses()
									   where ip.AddressFamily == addressFamilyFilter
									   select ip)
			{
				try
				{
					this.AddListener(addr, port);
				}
				catch (Exception ex)
				{
					this.structPrototype = ex.ToString();
				}
			}
			return this;
		}

		/// <summary>
		/// True when at least one RuleCollection's listener reports Active; an empty list gives
		/// false.
		/// </summary>
		public bool HasActiveListeners()
		{
			return this.instancePrototype.Any((RuleCollection l) => l.lF1V8F017F().IsListening());
		}

		/// <summary>
		/// With harvest true, each rule of each listener gets tX0VzB3Ecn first. ToArray takes a
		/// snapshot so the rule collection may change while those calls run. Every listener then
		/// gets bWRVum0Rsl(true), and the list is cleared only after none reports listening.
		/// </summary>
		public void StopAll(bool harvest)
		{
			if (harvest)
			{
				foreach (RuleCollection listener in this.instancePrototype)
				{
					foreach (MessageHandler handler in listener.GetRules().ToArray<MessageHandler>())
					{
						handler.tX0VzB3Ecn();
					}
				}
			}
			// All is used only for its side effect; the lambda always returns true, so every
			// listener is visited.
			this.instancePrototype.All((RuleCollection l) =>
			{
				l.bWRVum0Rsl(true);
				return true;
			});
			// Polls every 100 ms, so StopAll blocks the calling thread until each listener reports
			// inactive.
			while (this.instancePrototype.Any((RuleCollection l) => l.lF1V8F017F().IsListening()))
			{
				Thread.Sleep(100);
			}
			this.instancePrototype.Clear();
		}

		/// <summary>
		/// Sums GetCount over all listeners; zero when the list is empty.
		/// </summary>
		public int GetTotalBacklog()
		{
			return this.instancePrototype.Sum((RuleCollection l) => l.GetCount());
		}

		/// <summary>
		/// Subscribers receive the ConnectionHandle as sender; nothing is raised when no handler is
		/// attached.
		/// </summary>
		internal void RaiseInfo(MessageEnvelope e)
		{
			if (this.m_InfoPrototype != null)
			{
				this.m_InfoPrototype(this, e);
			}
		}

		/// <summary>
		/// The RuleCollection that raised the event is not passed on; subscribers see this handle
		/// as the sender.
		/// </summary>
		internal void OnConnectionAccepted(RuleCollection sender, MessageHandler e)
		{
			if (this.m_SchemaPrototype != null)
			{
				this.m_SchemaPrototype(this, e);
			}
		}

		internal void OnRuleMatched(RuleCollection sender, MessageHandler e)
		{
			if (this.m_RulePrototype != null)
			{
				this.m_RulePrototype(this, e);
			}
		}

		/// <summary>
		/// Larger values sort earlier in GetLocalAddresses.
		/// </summary>
		private int GetAddressPriority(IPAddress i)
		{
			return DbS6EwGwsJ(i);
		}
	}

	/// <summary>
	/// Makes TcpListener's protected Active flag readable, so other classes can test whether Start
	/// has been called and Stop has not.
	/// </summary>
	internal class ActiveTcpListener : TcpListener
	{
		public ActiveTcpListener(IPEndPoint localEP) : base(localEP)
		{
		}

		public ActiveTcpListener(IPAddress localaddr, int port) : base(localaddr, port)
		{
		}

		public bool IsListening()
		{
			return this.Active;
		}
	}

	/// <summary>
	/// Mirrors CoreFoundation's CFRange of two CFIndex values, location then length. Pointer-sized
	/// fields keep that layout in both 32- and 64-bit processes. Location and GetLength narrow with
	/// ToInt32, which throws OverflowException on 64-bit if a value exceeds the int range.
	/// </summary>
	internal struct CFRange
	{
		public CFRange(long l, long l2)
		{
			this.connectionPrototype = new IntPtr(l);
			this.customerPrototype = new IntPtr(l2);
		}

		public int Location
		{
			get
			{
				return this.connectionPrototype.ToInt32();
			}
		}

		public int GetLength()
		{
			return this.customerPrototype.ToInt32();
		}

		private readonly IntPtr connectionPrototype;

		private readonly IntPtr customerPrototype;
	}

	internal class PlatformSerialReader
	{
		/// <summary>
		/// Uses the default allocator (IntPtr.Zero) and the UTF-16 length of s. A null s throws
		/// NullReferenceException at s.Length.
		/// </summary>
		public static IntPtr CreateCFString(string s)
		{
			return LicenseGuardProvider.PlatformSerialReader.CFStringCreateWithCharacters(IntPtr.Zero, s, s.Length);
		}

		/// <summary>
		/// Returns null for a null reference. Otherwise it reads the length in UTF-16 units and
		/// first tries CFStringGetCharactersPtr, which can return null when the string is not
		/// stored as contiguous UTF-16. In that case it copies the range into a buffer of num * 2
		/// bytes; for example, a 12-character string gets 24 bytes.
		/// </summary>
		private unsafe static string CFStringToString(IntPtr cfString)
		{
			if (cfString == IntPtr.Zero)
			{
				return null;
			}
			int num = LicenseGuardProvider.PlatformSerialReader.CFStringGetLength(cfString);
			IntPtr source = LicenseGuardProvider.PlatformSerialReader.CFStringGetCharactersPtr(cfString);
			IntPtr intPtr = IntPtr.Zero;
			if (source == IntPtr.Zero)
			{
				LicenseGuardProvider.CFRange range = new LicenseGuardProvider.CFRange(0L, (long)num);
				intPtr = Marshal.AllocCoTaskMem(num * 2);
				LicenseGuardProvider.PlatformSerialReader.CFStringGetCharacters(cfString, range, intPtr);
				source = intPtr;
			}
			// The string constructor copies the characters, so the temporary buffer can be freed
			// right after.
			string result = new string((char*)((void*)source), 0, num);
			if (intPtr != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(intPtr);
			}
			return result;
		}

		/// <summary>
		/// All callers share one result, guarded by syncRoot. The IOKit path is tried first: find
		/// the matching service, read one property as a CF string, and convert it. A missing or
		/// empty value falls into the catch, which runs an external process and parses its output.
		/// If that also fails, the result is a fixed lookup string.
		/// </summary>
		public static string GetSerialNumber()
		{
			object syncObject = LicenseGuardProvider.PlatformSerialReader.syncRoot;
			string result;
			lock (syncObject)
			{
				if (LicenseGuardProvider.PlatformSerialReader.serialLoaded)
				{
					result = LicenseGuardProvider.PlatformSerialReader.cachedSerial;
				}
				else
				{
					// Set before any work, so the lookup runs at most once per process even when
					// both paths fail; later calls return whatever cachedSerial holds.
					LicenseGuardProvider.PlatformSerialReader.serialLoaded = true;
					try
					{
						string text = string.Empty;
						// A master port of 0 selects the default port.
						uint num = LicenseGuardProvider.PlatformSerialReader.IOServiceGetMatchingService(0U, LicenseGuardProvider.PlatformSerialReader.IOServiceMatching(StringSupport.StringLookup.KqT1ttjTA(3870)));
						if (num != 0U)
						{
							IntPtr cfString = LicenseGuardProvider.PlatformSerialReader.IORegistryEntryCreateCFProperty(num, LicenseGuardProvider.PlatformSerialReader.CreateCFString(StringSupport.StringLookup.KqT1ttjTA(3918)), IntPtr.Zero, 0U);
							if (cfString != IntPtr.Zero)
							{
								text = LicenseGuardProvider.PlatformSerialReader.CFStringToString(cfString);
							}
							// Releases the service object whether or not the property was found.
							LicenseGuardProvider.PlatformSerialReader.IOObjectRelease(num);
						}
						LicenseGuardProvider.PlatformSerialReader.cachedSerial = text;
						// Thrown on purpose so that an empty IOKit result takes the same fallback
						// route as a failed native call.
						if (LicenseGuardProvider.PlatformSerialReader.cachedSerial == null || LicenseGuardProvider.PlatformSerialReader.cachedSerial.Length == 0)
						{
							throw new Exception();
						}
						result = text;
					}
					catch
					{
						try
						{
							Process process = Process.Start(new ProcessStartInfo(StringSupport.StringLookup.KqT1ttjTA(3966))
							{
								Arguments = StringSupport.StringLookup.KqT1ttjTA(3974),
								CreateNoWindow = true,
								RedirectStandardOutput = true,
								RedirectStandardError = true,
								RedirectStandardInput = true,
								UserName = Environment.UserName,
								UseShellExecute = false
							});
							string text = process.StandardOutput.ReadToEnd();
							// Standard error is read only to drain it; its text is discarded.
							process.StandardError.ReadToEnd();
							if (text == null)
							{
								text = "";
							}
							// The output is accepted only if it contains the same lookup string
							// used as the property name on the IOKit path.
							if (text.IndexOf(StringSupport.StringLookup.KqT1ttjTA(3918)) >= 0)
							{
								string[] array = text.Split(new char[]
								{
									' '
								}, StringSplitOptions.RemoveEmptyEntries);
								// The split is on spaces only, so the last token is everything
								// after the final space. For example, output ending in = "XYZ"
								// followed by a newline gives the token "XYZ" plus newline, which
								// the trim reduces to XYZ.
								LicenseGuardProvider.PlatformSerialReader.cachedSerial = array[array.Length - 1].Trim(new char[]
								{
									'"',
									'\r',
									'\n'
								});
								result = LicenseGuardProvider.PlatformSerialReader.cachedSerial;
							}
							else
							{
								// Used when the output lacks the expected key. The same value is
								// set when the process cannot be started or read.
								LicenseGuardProvider.PlatformSerialReader.cachedSerial = StringSupport.StringLookup.KqT1ttjTA(4120);
								result = LicenseGuardProvider.PlatformSerialReader.cachedSerial;
							}
						}
						catch
						{
							LicenseGuardProvider.PlatformSerialReader.cachedSerial = StringSupport.StringLookup.KqT1ttjTA(4120);
							result = LicenseGuardProvider.PlatformSerialReader.cachedSerial;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// These bindings use absolute macOS framework paths. On other systems a call throws
		/// DllNotFoundException, which the catch in GetSerialNumber turns into the process
		/// fallback.
		/// </summary>
		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
		private static extern uint IOServiceGetMatchingService(uint p0, IntPtr p1);

		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
		private static extern IntPtr IOServiceMatching(string p0);

		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
		private static extern IntPtr IORegistryEntryCreateCFProperty(uint p0, IntPtr p1, IntPtr p2, uint p3);

		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
		private static extern int IOObjectRelease(uint p0);

		/// <summary>
		/// CharSet.Unicode marshals the string as UTF-16, matching the UniChar characters this
		/// function expects.
		/// </summary>
		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
		private static extern IntPtr CFStringCreateWithCharacters(IntPtr p0, string p1, int p2);

		/// <summary>
		/// The range is passed by value, and the buffer must hold at least the range's length in
		/// UTF-16 units.
		/// </summary>
		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
		private static extern IntPtr CFStringGetCharacters(IntPtr p0, LicenseGuardProvider.CFRange p1, IntPtr p2);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
		private static extern IntPtr CFStringGetCharactersPtr(IntPtr p0);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
		public static extern uint CFGetTypeID(IntPtr p0);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
		public static extern uint CFStringGetTypeID();

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
		private static extern int CFStringGetLength(IntPtr p0);

		public PlatformSerialReader()
		{
		}

		private const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

		private const string IOKitLibrary = "/System/Library/Frameworks/IOKit.framework/IOKit";

		/// <summary>
		/// Process-wide cache state, read and written only inside the lock in GetSerialNumber.
		/// </summary>
		private static bool serialLoaded;

		private static string cachedSerial = "";

		private static object syncRoot = new object();
	}

	/// <summary>
	/// The static constructor runs once, before the first access to any field, and fills each one
	/// from the string lookup. The fields are not readonly, so other code can still reassign them.
	/// </summary>
	internal class RegistryRoots
	{
		static RegistryRoots()
		{
			RegistryRoots._ExceptionPrototype = StringSupport.StringLookup.KqT1ttjTA(4128);
			RegistryRoots.m_SpecificationPrototype = StringSupport.StringLookup.KqT1ttjTA(4174);
			RegistryRoots._ContextPrototype = StringSupport.StringLookup.KqT1ttjTA(4190);
			RegistryRoots._FactoryPrototype = StringSupport.StringLookup.KqT1ttjTA(4240);
			RegistryRoots._AdapterPrototype = StringSupport.StringLookup.KqT1ttjTA(4280);
			RegistryRoots.dicPrototype = StringSupport.StringLookup.KqT1ttjTA(4318);
			RegistryRoots._WorkerPrototype = StringSupport.StringLookup.KqT1ttjTA(4350);
			RegistryRoots.m_InterpreterPrototype = StringSupport.StringLookup.KqT1ttjTA(4388);
			RegistryRoots.configPrototype = StringSupport.StringLookup.KqT1ttjTA(4434);
			RegistryRoots.m_DefinitionPrototype = StringSupport.StringLookup.KqT1ttjTA(4476);
			RegistryRoots.m_ConfigurationPrototype = StringSupport.StringLookup.KqT1ttjTA(4518);
			RegistryRoots.m_BroadcasterPrototype = StringSupport.StringLookup.KqT1ttjTA(4556);
			RegistryRoots._ReaderPrototype = StringSupport.StringLookup.KqT1ttjTA(4594);
			RegistryRoots._ExpressionPrototype = StringSupport.StringLookup.KqT1ttjTA(4640);
			RegistryRoots.m_DescriptorPrototype = StringSupport.StringLookup.KqT1ttjTA(4674);
			RegistryRoots.m_CreatorPrototype = StringSupport.StringLookup.KqT1ttjTA(4736);
			RegistryRoots.consumerPrototype = StringSupport.StringLookup.KqT1ttjTA(4768);
			RegistryRoots.mapperPrototype = StringSupport.StringLookup.KqT1ttjTA(4794);
			RegistryRoots._AdvisorPrototype = StringSupport.StringLookup.KqT1ttjTA(4824);
			RegistryRoots._SetterPrototype = StringSupport.StringLookup.KqT1ttjTA(4848);
			RegistryRoots.m_QueuePrototype = StringSupport.StringLookup.KqT1ttjTA(4886);
			RegistryRoots.m_VisitorPrototype = StringSupport.StringLookup.KqT1ttjTA(4918);
			RegistryRoots.m_ParserPrototype = StringSupport.StringLookup.KqT1ttjTA(4960);
			RegistryRoots.fieldPrototype = StringSupport.StringLookup.KqT1ttjTA(4996);
			RegistryRoots.m_TaskPrototype = StringSupport.StringLookup.KqT1ttjTA(5034);
			RegistryRoots._RepositoryPrototype = StringSupport.StringLookup.KqT1ttjTA(5068);
			RegistryRoots._ExporterPrototype = StringSupport.StringLookup.KqT1ttjTA(5104);
			RegistryRoots.m_IteratorPrototype = StringSupport.StringLookup.KqT1ttjTA(5132);
			RegistryRoots.m_UtilsPrototype = StringSupport.StringLookup.KqT1ttjTA(5138);
			RegistryRoots.m_ProducerPrototype = StringSupport.StringLookup.KqT1ttjTA(5144);
			RegistryRoots._TagPrototype = StringSupport.StringLookup.KqT1ttjTA(5150);
			RegistryRoots.m_RegistryPrototype = StringSupport.StringLookup.KqT1ttjTA(2242);
			RegistryRoots._ObserverPrototype = StringSupport.StringLookup.KqT1ttjTA(2248);
			RegistryRoots.reponsePrototype = StringSupport.StringLookup.KqT1ttjTA(5156);
			RegistryRoots.m_ThreadPrototype = StringSupport.StringLookup.KqT1ttjTA(5162);
			RegistryRoots.initializerPrototype = StringSupport.StringLookup.KqT1ttjTA(5168);
			RegistryRoots.m_IndexerPrototype = StringSupport.StringLookup.KqT1ttjTA(5174);
			RegistryRoots._SingletonPrototype = StringSupport.StringLookup.KqT1ttjTA(5180);
			RegistryRoots._FacadePrototype = StringSupport.StringLookup.KqT1ttjTA(5186);
			RegistryRoots.regPrototype = StringSupport.StringLookup.KqT1ttjTA(5192);
			RegistryRoots.m_WriterPrototype = StringSupport.StringLookup.KqT1ttjTA(5200);
		}

		internal static string _ExceptionPrototype;

		internal static string m_SpecificationPrototype;

		internal static string _ContextPrototype;

		internal static string _FactoryPrototype;

		internal static string _AdapterPrototype;

		internal static string dicPrototype;

		internal static string _WorkerPrototype;

		internal static string m_InterpreterPrototype;

		internal static string configPrototype;

		internal static string m_DefinitionPrototype;

		internal static string m_ConfigurationPrototype;

		internal static string m_BroadcasterPrototype;

		internal static string _ReaderPrototype;

		internal static string _ExpressionPrototype;

		internal static string m_DescriptorPrototype;

		internal static string m_CreatorPrototype;

		internal static string consumerPrototype;

		internal static string mapperPrototype;

		internal static string _AdvisorPrototype;

		internal static string _SetterPrototype;

		internal static string m_QueuePrototype;

		internal static string m_VisitorPrototype;

		internal static string m_ParserPrototype;

		internal static string fieldPrototype;

		internal static string m_TaskPrototype;

		internal static string _RepositoryPrototype;

		internal static string _ExporterPrototype;

		internal static string m_IteratorPrototype;

		internal static string m_UtilsPrototype;

		internal static string m_ProducerPrototype;

		internal static string _TagPrototype;

		internal static string m_RegistryPrototype;

		internal static string _ObserverPrototype;

		internal static string reponsePrototype;

		internal static string m_ThreadPrototype;

		internal static string initializerPrototype;

		internal static string m_IndexerPrototype;

		internal static string _SingletonPrototype;

		internal static string _FacadePrototype;

		internal static string regPrototype;

		internal static string m_WriterPrototype;
	}

	internal sealed partial class RegistryKeyHandle : IDisposable
	{
		/// <summary>
		/// Private, so instances can only be created from within the class. It stores the native
		/// handle, the view value and the writable flag.
		/// </summary>
		private RegistryKeyHandle(UIntPtr handle, int view, bool writable)
		{
			this._DatabasePrototype = handle;
			this.m_ImporterPrototype = view;
			this.statePrototype = writable;
		}

		/// <summary>
		/// The advapi32 registry functions return a Win32 error code, with zero meaning success.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
		private static extern uint RegOpenKeyEx(UIntPtr p0, string p1, uint p2, int p3, out UIntPtr p4);

		[DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
		private static extern int RegCreateKeyEx(UIntPtr p0, string p1, uint p2, string p3, uint p4, int p5, IntPtr p6, out UIntPtr p7, out uint p8);

		[DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
		private static extern int RegQueryValueEx(UIntPtr p0, string p1, IntPtr p2, out uint p3, IntPtr p4, ref uint p5);

		[DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
		private static extern int RegSetValueEx(UIntPtr p0, string p1, uint p2, uint p3, IntPtr p4, uint p5);

		[DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
		private static extern int RegCloseKey(UIntPtr p0);

		/// <summary>
		/// Not readonly, unlike the view and writable fields, so the handle value can be replaced
		/// after construction.
		/// </summary>
		private UIntPtr _DatabasePrototype;

		private readonly int m_ImporterPrototype;

		private readonly bool statePrototype;
	}
}

}
