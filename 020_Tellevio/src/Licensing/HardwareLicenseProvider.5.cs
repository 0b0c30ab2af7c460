/*
 * Collects local network addresses, runs a group of listeners on them, reads a hardware serial
 * number on macOS, and declares native registry calls, all as nested types of the licensing
 * provider. ListenerGroup takes the unicast addresses of each interface that is up, ranks them by
 * score, and opens a ListenerEndpoint for each one in _DispatcherRepository. HasRunningListeners,
 * StopListeners and GetTotalScore then work on that same collection. PlatformSerialReader asks
 * IOKit for the platform serial, falls back to the ioreg tool, and caches the result behind a
 * lock. EncodedStrings holds fixed string values, and RegistryKeyHandle wraps a raw registry key
 * handle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;

namespace Licensing
{
	internal partial class HardwareLicenseProvider : LicenseProvider
	{
		internal partial class ListenerGroup
		{
			/// <summary>
			/// Returns each distinct unicast address of every interface that is up, best score
			/// first. IPAddress compares by value, so an address found on two interfaces appears
			/// once. OrderByDescending is a stable sort, so addresses with equal scores keep the
			/// order in which the interfaces reported them.
			/// </summary>
			public global::System.Collections.Generic.IEnumerable<global::System.Net.IPAddress> GetLocalAddresses()
			{
				global::System.Collections.Generic.List<global::System.Net.IPAddress> list = new global::System.Collections.Generic.List<global::System.Net.IPAddress>();
				// Interfaces whose status is Down, Testing, Unknown or anything other than Up are
				// dropped before any addresses are read.
				IEnumerable<global::System.Net.NetworkInformation.NetworkInterface> source = global::System.Linq.Enumerable.Where<global::System.Net.NetworkInformation.NetworkInterface>(global::System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces(), (global::System.Net.NetworkInformation.NetworkInterface ni) => ni.OperationalStatus == global::System.Net.NetworkInformation.OperationalStatus.Up);
				foreach (NetworkInterface networkInterface in source)
				{
					foreach (UnicastIPAddressInformation unicastIPAddressInformation in networkInterface.GetIPProperties().UnicastAddresses)
					{
						global::System.Net.IPAddress address = unicastIPAddressInformation.Address;
						if (!list.Contains(address))
						{
							list.Add(address);
						}
					}
				}
				// The result is a List, so the scores from GetAddressScore are computed once here
				// rather than again each time a caller enumerates the result.
				return global::System.Linq.Enumerable.ToList<global::System.Net.IPAddress>(global::System.Linq.Enumerable.OrderByDescending<global::System.Net.IPAddress, int>(list, new Func<global::System.Net.IPAddress, int>(this.GetAddressScore)));
			}

			/// <summary>
			/// Opens a listener on every local address for the given port. A SocketException from
			/// AddListener is counted, not rethrown. If no listener is running afterwards, the
			/// method throws. If any address failed and allowPartial is false, it stops the
			/// listeners that did start and then throws. On success it returns the same group, so
			/// calls can be chained.
			/// </summary>
			public ListenerGroup StartListeners(int port, bool allowPartial = true)
			{
				IEnumerable<global::System.Net.IPAddress> ips = this.GetLocalAddresses();
				bool anyFailed = false;
				foreach (IPAddress ip in ips)
				{
					try
					{
						this.AddListener(ip, port);
					}
					catch (SocketException)
					{
						anyFailed = true;
					}
				}
				// This check runs first, so when every address fails the method throws no matter
				// what allowPartial is.
				if (!this.HasRunningListeners())
				{
					throw new InvalidOperationException("Failed to start any listeners on local network");
				}
				if (anyFailed && !allowPartial)
				{
					// Passing false stops the listeners without closing their peers before the
					// group is cleared.
					this.StopListeners(false);
					throw new InvalidOperationException("Failed to start any listeners on local network");
				}
				return this;
			}

			/// <summary>
			/// Adds the endpoint to the group's collection without any check for duplicates.
			/// Calling it twice with the same address and port adds two entries.
			/// </summary>
			public ListenerGroup AddListener(global::System.Net.IPAddress address, int port)
			{
				ListenerEndpoint listener = new ListenerEndpoint(this, address, port);
				this._DispatcherRepository.Add(listener);
				return this;
			}

			/// <summary>
			/// Works like StartListeners but only for addresses of one family, such as InterNetwork
			/// or InterNetworkV6. It never throws because a listener failed and never checks
			/// whether any listener is running.
			/// </summary>
			public ListenerGroup StartListenersForFamily(int port, AddressFamily family)
			{
				FamilyFilterContext familyFilter = new FamilyFilterContext();
				familyFilter.addressFamilyFilter = family;
				foreach (IPAddress ip in this.GetLocalAddresses().Where(new Func<IPAddress, bool>(familyFilter.MatchesFamily)))
				{
					try
					{
						this.AddListener(ip, port);
					}
					catch (Exception ex)
					{
						// Only the text of the most recent failure is kept, because each caught
						// exception overwrites m_ConsumerRepository.
						this.m_ConsumerRepository = ex.ToString();
					}
				}
				return this;
			}

			public bool HasRunningListeners()
			{
				// The predicate is created on the first call and stored in a static field, so
				// later calls reuse the same delegate. With an empty collection, Any returns
				// false.
				return this._DispatcherRepository.Any(DelegateCache.ListenerActiveFilter ?? (DelegateCache.ListenerActiveFilter = new Func<ListenerEndpoint, bool>(DelegateCache.Instance.IsListenerActive)));
			}

			/// <summary>
			/// Shuts down every listener and empties the group. When closeConnections is true,
			/// tX0VzB3Ecn is first called on each peer of each listener. The method then blocks
			/// until no listener reports itself active.
			/// </summary>
			public void StopListeners(bool closeConnections)
			{
				if (closeConnections)
				{
					foreach (ListenerEndpoint listener in this._DispatcherRepository)
					{
						// ToArray takes a copy of the peers, so the loop walks that copy rather
						// than the live peer collection.
						foreach (PacketSink sink in listener.GetPeers().ToArray<PacketSink>())
						{
							sink.tX0VzB3Ecn();
						}
					}
				}
				// All is used only to visit each listener. ForceStopListener always returns true,
				// so All never stops early and every listener gets bWRVum0Rsl.
				this._DispatcherRepository.All(DelegateCache.ListenerStoppedFilter ?? (DelegateCache.ListenerStoppedFilter = new Func<ListenerEndpoint, bool>(DelegateCache.Instance.ForceStopListener)));
				// Checks every 100 ms and has no time limit. The method does not return while any
				// listener's TcpListener is still Active.
				while (this._DispatcherRepository.Any(DelegateCache.ListenerRunningFilter ?? (DelegateCache.ListenerRunningFilter = new Func<ListenerEndpoint, bool>(DelegateCache.Instance.IsListenerRunning))))
				{
					Thread.Sleep(100);
				}
				// The group is cleared only after the wait, so a listener is not dropped from the
				// group while it is still active.
				this._DispatcherRepository.Clear();
			}

			/// <summary>
			/// Adds up PeerCount across all listeners. An empty group gives 0, and two listeners
			/// with 3 and 2 peers give 5.
			/// </summary>
			public int GetTotalScore()
			{
				return this._DispatcherRepository.Sum(DelegateCache.ListenerScoreSelector ?? (DelegateCache.ListenerScoreSelector = new Func<ListenerEndpoint, int>(DelegateCache.Instance.GetListenerScore)));
			}

			/// <summary>
			/// Passes the packet to the handler in m_BaseRepository, with this group as the sender.
			/// If no handler is set, the packet is silently dropped.
			/// </summary>
			internal void RaisePacketReceived(DataPacket packet)
			{
				if (this.m_BaseRepository != null)
				{
					this.m_BaseRepository(this, packet);
				}
			}

			/// <summary>
			/// The endpoint argument is not passed on. The handler receives the group and the peer
			/// only.
			/// </summary>
			internal void OnStateChanged(ListenerEndpoint endpoint, PacketSink sink)
			{
				if (this.m_StateRepository != null)
				{
					this.m_StateRepository(this, sink);
				}
			}

			/// <summary>
			/// Like OnStateChanged, but it raises the handler stored in propertyRepository.
			/// </summary>
			internal void OnSettingChanged(ListenerEndpoint endpoint, PacketSink sink)
			{
				if (this.propertyRepository != null)
				{
					this.propertyRepository(this, sink);
				}
			}

			/// <summary>
			/// Used as the sort key in GetLocalAddresses. Higher values sort earlier.
			/// </summary>
			private int GetAddressScore(IPAddress address)
			{
				return this.DbS6EwGwsJ(address);
			}

			[global::System.Serializable]
			private sealed class DelegateCache
			{
				static DelegateCache()
				{
					DelegateCache.Instance = new DelegateCache();
				}

				internal bool IsInterfaceUp(NetworkInterface ni)
				{
					return ni.OperationalStatus == OperationalStatus.Up;
				}

				internal bool IsInterfaceOperational(NetworkInterface nic)
				{
					return nic.OperationalStatus == OperationalStatus.Up;
				}

				internal bool IsListenerActive(ListenerEndpoint listener)
				{
					return listener.lF1V8F017F().IsActive();
				}

				/// <summary>
				/// The assignment inside the argument passes true to bWRVum0Rsl and also returns
				/// true. StopListeners depends on that return value so that All keeps going through
				/// every listener.
				/// </summary>
				internal bool ForceStopListener(ListenerEndpoint listener)
				{
					bool result;
					listener.bWRVum0Rsl(result = true);
					return result;
				}

				internal bool IsListenerRunning(ListenerEndpoint listener)
				{
					return listener.lF1V8F017F().IsActive();
				}

				internal int GetListenerScore(ListenerEndpoint listener)
				{
					// A listener's score is its current peer count.
					return listener.PeerCount();
				}

				public static readonly DelegateCache Instance;

				public static Func<NetworkInterface, bool> InterfaceUpPredicate;

				public static Func<NetworkInterface, bool> InterfaceUpFilter;

				public static Func<ListenerEndpoint, bool> ListenerActiveFilter;

				public static Func<ListenerEndpoint, bool> ListenerStoppedFilter;

				public static Func<ListenerEndpoint, bool> ListenerRunningFilter;

				public static Func<ListenerEndpoint, int> ListenerScoreSelector;
			}

			private sealed class AddressMatchContext
			{
				/// <summary>
				/// Compares addresses by value through IPAddress.Equals, not by reference.
				/// </summary>
				internal bool MatchesAddress(UnicastIPAddressInformation u)
				{
					return u.Address.Equals(this.addr);
				}

				public IPAddress addr;

				public Func<UnicastIPAddressInformation, bool> AddressMatcher;
			}

			/// <summary>
			/// Carries the requested family into the Where filter in StartListenersForFamily.
			/// </summary>
			private sealed class FamilyFilterContext
			{
				internal bool MatchesFamily(IPAddress ip)
				{
					return ip.AddressFamily == this.addressFamilyFilter;
				}

				public AddressFamily addressFamilyFilter;
			}
		}

		/// <summary>
		/// Makes TcpListener's protected Active flag public through IsActive. ListenerGroup uses
		/// that flag to see whether a listener is running or has stopped.
		/// </summary>
		internal class ActiveTcpListener : TcpListener
		{
			public ActiveTcpListener(IPEndPoint endpoint) : base(endpoint)
			{
			}

			public ActiveTcpListener(IPAddress address, int port) : base(address, port)
			{
			}

			public bool IsActive()
			{
				return this.Active;
			}
		}

		/// <summary>
		/// Matches the CoreFoundation CFRange layout: two native-sized integers, location then
		/// length, passed by value to CFStringGetCharacters.
		/// </summary>
		internal struct CFRange
		{
			public CFRange(long location, long length)
			{
				this.location = new IntPtr(location);
				this.length = new IntPtr(length);
			}

			public int Location
			{
				get
				{
					// ToInt32 throws OverflowException on a 64-bit process if the stored value
					// does not fit in an int.
					return this.location.ToInt32();
				}
			}

			public int GetLength()
			{
				return this.length.ToInt32();
			}

			private readonly nint location;

			private readonly nint length;
		}

		/// <summary>
		/// Reads the macOS hardware serial number through IOKit and CoreFoundation and caches it
		/// for the life of the process.
		/// </summary>
		internal class PlatformSerialReader
		{
			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
			private static extern uint IOServiceGetMatchingService(uint p0, nint p1);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
			private static extern nint IOServiceMatching(string p0);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
			private static extern nint IORegistryEntryCreateCFProperty(uint p0, nint p1, nint p2, uint p3);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
			private static extern int IOObjectRelease(uint p0);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
			private static extern nint CFStringCreateWithCharacters(nint p0, string p1, int p2);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
			private static extern nint CFStringGetCharacters(nint p0, CFRange p1, nint p2);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
			private static extern nint CFStringGetCharactersPtr(nint p0);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
			public static extern uint CFGetTypeID(nint p0);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
			public static extern uint CFStringGetTypeID();

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
			private static extern int CFStringGetLength(nint p0);

			/// <summary>
			/// Builds a CoreFoundation string from the UTF-16 characters of value, using the
			/// default allocator. A null value throws before any native call is made.
			/// </summary>
			public static nint CreateCFString(string value)
			{
				return PlatformSerialReader.CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);
			}

			/// <summary>
			/// Turns a CoreFoundation string into a managed string and returns null for a zero
			/// handle. It uses the string's internal UTF-16 buffer directly when CoreFoundation
			/// exposes one. Otherwise it copies the characters into a temporary unmanaged buffer
			/// and frees that buffer afterwards.
			/// </summary>
			private unsafe static string ReadCFString(nint cfString)
			{
				if (cfString == IntPtr.Zero)
				{
					return null;
				}
				int length = (int)PlatformSerialReader.CFStringGetLength(cfString);
				IntPtr value = PlatformSerialReader.CFStringGetCharactersPtr(cfString);
				IntPtr ptr = IntPtr.Zero;
				if (value == IntPtr.Zero)
				{
					CFRange range = new CFRange(0L, (long)length);
					// The length is counted in UTF-16 units, so two bytes are needed for each one.
					// A length of 12 allocates 24 bytes.
					ptr = Marshal.AllocCoTaskMem(length * 2);
					PlatformSerialReader.CFStringGetCharacters(cfString, range, ptr);
					value = ptr;
				}
				string result = new string((char*)((void*)value), 0, length);
				if (ptr != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(ptr);
				}
				return result;
			}

			public static string GetPlatformSerialNumber()
			{
				object syncObject = PlatformSerialReader.syncRoot;
				string result;
				lock (syncObject)
				{
					// Only the first call does any work. initialized is set before the attempt, so
					// later calls return whatever was cached, including the fallback value, even
					// if the first attempt failed.
					if (PlatformSerialReader.initialized)
					{
						result = PlatformSerialReader.cachedSerial;
					}
					else
					{
						PlatformSerialReader.initialized = true;
						try
						{
							string serial = string.Empty;
							// A service value of 0 means no IOPlatformExpertDevice was found. In
							// that case serial stays empty, and the check below sends control to
							// the fallback.
							uint service = PlatformSerialReader.IOServiceGetMatchingService(0U, PlatformSerialReader.IOServiceMatching("IOPlatformExpertDevice"));
							if (service != 0U)
							{
								IntPtr property = PlatformSerialReader.IORegistryEntryCreateCFProperty(service, PlatformSerialReader.CreateCFString("IOPlatformSerialNumber"), IntPtr.Zero, 0U);
								if (property != IntPtr.Zero)
								{
									serial = PlatformSerialReader.ReadCFString(property);
								}
								PlatformSerialReader.IOObjectRelease(service);
							}
							PlatformSerialReader.cachedSerial = serial;
							if (PlatformSerialReader.cachedSerial == null || PlatformSerialReader.cachedSerial.Length == 0)
							{
								// An empty or null serial is turned into an exception so that it
								// takes the same fallback path as a native failure, for example
								// when the frameworks cannot be loaded.
								throw new Exception();
							}
							result = serial;
						}
						catch
						{
							try
							{
								// The fallback runs ioreg on IOPlatformExpertDevice and reads its
								// text output.
								ProcessStartInfo si = new ProcessStartInfo("ioreg")
								{
									Arguments = "-d2 -c IOPlatformExpertDevice",
									CreateNoWindow = true,
									RedirectStandardOutput = true,
									RedirectStandardError = true,
									RedirectStandardInput = true,
									UserName = global::System.Environment.UserName,
									UseShellExecute = false
								};
								Process process = Process.Start(si);
								string output = process.StandardOutput.ReadToEnd();
								// Standard error is read to the end as well, but its content is
								// discarded.
								process.StandardError.ReadToEnd();
								if (output == null)
								{
									output = "";
								}
								if (output.IndexOf("IOPlatformSerialNumber") >= 0)
								{
									// Splits the whole output on spaces and keeps only the last
									// token, with quotes and line breaks trimmed off. It does not
									// search for the line that holds the key.
									string[] parts = output.Split(new char[]
									{
										' '
									}, StringSplitOptions.RemoveEmptyEntries);
									PlatformSerialReader.cachedSerial = parts[parts.Length - 1].Trim(new char[]
									{
										'"',
										'\r',
										'\n'
									});
									result = PlatformSerialReader.cachedSerial;
								}
								else
								{
									// When the key is missing or ioreg cannot be run, the fixed
									// value "GetMac" is cached and returned instead of a serial
									// number.
									PlatformSerialReader.cachedSerial = "GetMac";
									result = PlatformSerialReader.cachedSerial;
								}
							}
							catch
							{
								PlatformSerialReader.cachedSerial = "GetMac";
								result = PlatformSerialReader.cachedSerial;
							}
						}
					}
				}
				return result;
			}

			private const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

			private const string IOKitLibrary = "/System/Library/Frameworks/IOKit.framework/IOKit";

			private static bool initialized = false;

			private static string cachedSerial = "";

			private static object syncRoot = new object();
		}

		/// <summary>
		/// The static constructor fills each field with a fixed string before any of them is first
		/// read.
		/// </summary>
		internal class EncodedStrings
		{
			static EncodedStrings()
			{
				EncodedStrings.objectRepository = "LicenseSecret";
				EncodedStrings._ItemRepository = "MachineSeed";
				EncodedStrings.indexerRepository = "EncSeed";
				EncodedStrings._RoleRepository = "Enablul ";
				EncodedStrings.callbackRepository = "WriteSeed";
				EncodedStrings.m_AdvisorRepository = "LicenseId";
				EncodedStrings.mapperRepository = "EncOwner";
				EncodedStrings.m_ValRepository = "NotValidBefore";
				EncodedStrings.m_TokenizerRepository = "NotValidAfter";
				EncodedStrings._ReponseRepository = "EncProduct";
				EncodedStrings.initializerRepository = "EncProductId";
				EncodedStrings._GetterRepository = "UsageCount";
				EncodedStrings.broadcasterRepository = "UsageBefore";
				EncodedStrings._ReaderRepository = "TrialGraceDays";
				EncodedStrings._ParamRepository = "TrialMaxDays";
				EncodedStrings.exporterRepository = "TrialModeAllowed";
				EncodedStrings.m_ProccesorRepository = "AllowMultipleMachines";
				EncodedStrings._SchemaRepository = "EncCheckSum";
				EncodedStrings._CustomerRepository = "History";
				EncodedStrings.factoryRepository = "SignatureInfo";
				EncodedStrings.wrapperRepository = "Signature";
				EncodedStrings.contextRepository = "SignatureHash";
				EncodedStrings.managerRepository = "LicenseType";
				EncodedStrings._AttrRepository = "AssistantConnectionString";
				EncodedStrings.procRepository = "EncThanksForLine";
				EncodedStrings._WorkerMerchant = "&MID";
				EncodedStrings.poolMerchant = "@DeceiveMeariInTheSandDescribeThoseToothedRock";
				EncodedStrings._RepositoryMerchant = "ZVj6";
				EncodedStrings.m_ModelMerchant = "WW_";
				EncodedStrings._MerchantMerchant = "Ribakkc";
				EncodedStrings._ComposerMerchant = "Waregdce";
				EncodedStrings.dicMerchant = "PD";
				EncodedStrings.globalMerchant = "Fbbeb";
				EncodedStrings.clientMerchant = "Tkmpi";
				EncodedStrings.m_RequestMerchant = "Fesgwhw";
				EncodedStrings.m_ProxyMerchant = "Dgkbthabu";
				EncodedStrings.m_IdentifierMerchant = "Xjgtjdk";
				EncodedStrings.m_FieldMerchant = "Moc";
				EncodedStrings._ProducerMerchant = "Exgd";
				EncodedStrings.m_PrototypeMerchant = "CY";
				EncodedStrings.testsMerchant = "T&xvjeaQUSiti&B";
			}

			internal static string objectRepository;

			internal static string _ItemRepository;

			internal static string indexerRepository;

			internal static string _RoleRepository;

			internal static string callbackRepository;

			internal static string m_AdvisorRepository;

			internal static string mapperRepository;

			internal static string m_ValRepository;

			internal static string m_TokenizerRepository;

			internal static string _ReponseRepository;

			internal static string initializerRepository;

			internal static string _GetterRepository;

			internal static string broadcasterRepository;

			internal static string _ReaderRepository;

			internal static string _ParamRepository;

			internal static string exporterRepository;

			internal static string m_ProccesorRepository;

			internal static string _SchemaRepository;

			internal static string _CustomerRepository;

			internal static string factoryRepository;

			internal static string wrapperRepository;

			internal static string contextRepository;

			internal static string managerRepository;

			internal static string _AttrRepository;

			internal static string procRepository;

			internal static string _WorkerMerchant;

			internal static string poolMerchant;

			internal static string _RepositoryMerchant;

			internal static string m_ModelMerchant;

			internal static string _MerchantMerchant;

			internal static string _ComposerMerchant;

			internal static string dicMerchant;

			internal static string globalMerchant;

			internal static string clientMerchant;

			internal static string m_RequestMerchant;

			internal static string m_ProxyMerchant;

			internal static string m_IdentifierMerchant;

			internal static string m_FieldMerchant;

			internal static string _ProducerMerchant;

			internal static string m_PrototypeMerchant;

			internal static string testsMerchant;
		}

		internal sealed partial class RegistryKeyHandle : IDisposable
		{
			[DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
			private static extern uint RegOpenKeyEx(nuint p0, string p1, uint p2, int p3, out nuint p4);

			[DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
			private static extern int RegCreateKeyEx(nuint p0, string p1, uint p2, string p3, uint p4, int p5, nint p6, out nuint p7, out uint p8);

			[DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
			private static extern int RegQueryValueEx(nuint p0, string p1, nint p2, out uint p3, nint p4, ref uint p5);

			[DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
			private static extern int RegSetValueEx(nuint p0, string p1, uint p2, uint p3, nint p4, uint p5);

			[DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
			private static extern int RegCloseKey(nuint p0);

			/// <summary>
			/// Stores the raw handle, the view and whether this instance owns the handle.
			/// </summary>
			private RegistryKeyHandle(nuint handle, int view, bool ownsHandle)
			{
				this.printerMerchant = handle;
				this.m_InstanceMerchant = view;
				this.ruleMerchant = ownsHandle;
			}

			/// <summary>
			/// Wraps a predefined 32-bit key value, marked as not owned. On 64-bit the value passes
			/// through int so that it is sign-extended the way predefined HKEYs are. For example,
			/// 0x80000002 becomes 0xFFFFFFFF80000002 rather than 0x0000000080000002.
			/// </summary>
			internal static HardwareLicenseProvider.RegistryKeyHandle FromHandle(uint handle, int view)
			{
				return new HardwareLicenseProvider.RegistryKeyHandle((UIntPtr.Size == 8) ? new UIntPtr((ulong)(int)handle) : new UIntPtr(handle), view, false);
			}

			private nuint printerMerchant;

			private readonly int m_InstanceMerchant;

			private readonly bool ruleMerchant;
		}
	}
}
