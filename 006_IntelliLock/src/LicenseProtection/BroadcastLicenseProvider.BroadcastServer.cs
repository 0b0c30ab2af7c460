/*
 * Runs a TCP broadcast server over the machine's network interfaces. It collects the unicast
 * addresses of interfaces that are up, ranks them by a route metric and opens a ClientListener per
 * address. Each listener goes into a shared list that HasBindings, GetTotalWeight and
 * ReleaseBindings later read or tear down, so binding has to happen before those queries, and the
 * port is only free again after the release. Listener and connection events reach subscribers
 * through Raise methods, each of which reads its handler field once. Small helper types expose
 * TcpListener's Active flag, mirror a CoreFoundation range, declare macOS imports and load a table
 * of strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using App.Startup;

namespace LicenseProtection
{
	internal partial class BroadcastLicenseProvider : LicenseProvider
	{
		internal partial class BroadcastServer
		{
			/// <summary>
			/// The add and remove accessors use a lock-free retry loop. Each pass reads the current
			/// delegate, builds a combined or reduced delegate and tries to swap it in. If another
			/// thread changed the field in the meantime, the swap fails and the loop runs again
			/// with the newer value, so concurrent subscriptions are not lost.
			/// </summary>
			public event EventHandler<MessageEventArgs> RuleChanged
			{
				add
				{
					EventHandler<MessageEventArgs> eventHandler = m_RuleBroadcaster;
					EventHandler<MessageEventArgs> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<MessageEventArgs> value2 = (EventHandler<MessageEventArgs>)Delegate.Combine(eventHandler2, value);
						// CompareExchange returns the value that was in the field before the call.
						// The swap succeeded only when that value equals eventHandler2.
						eventHandler = Interlocked.CompareExchange(ref m_RuleBroadcaster, value2, eventHandler2);
					}
					while (eventHandler != eventHandler2);
				}
				remove
				{
					EventHandler<MessageEventArgs> eventHandler = m_RuleBroadcaster;
					EventHandler<MessageEventArgs> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						// Delegate.Remove returns null once the last handler is gone, so the field
						// becomes null again, which RaiseRuleChanged checks for.
						EventHandler<MessageEventArgs> value2 = (EventHandler<MessageEventArgs>)Delegate.Remove(eventHandler2, value);
						eventHandler = Interlocked.CompareExchange(ref m_RuleBroadcaster, value2, eventHandler2);
					}
					while (eventHandler != eventHandler2);
				}
			}

			private int GetRouteMetric(IPAddress address)
			{
				AddressMatchScope addressMatchScope = new AddressMatchScope();
				addressMatchScope.addr = address;
				int num = 1000;
				if (IPAddress.IsLoopback(addressMatchScope.addr))
				{
					num = 300;
				}
				else if (addressMatchScope.addr.AddressFamily == AddressFamily.InterNetwork)
				{
					num += 100;
					if (addressMatchScope.addr.GetAddressBytes().Take(2).SequenceEqual(new byte[2] { 169, 254 }))
					{
						num = 0;
					}
				}
				if (num > 500)
				{
					// Only the first interface that has a gateway is examined, because both
					// outcomes below break out of the loop. Interfaces without a gateway are
					// skipped.
					foreach (NetworkInterface current in GetUpInterfaces())
					{
						IPInterfaceProperties iPProperties = current.GetIPProperties();
						if (!iPProperties.GatewayAddresses.Any())
						{
							continue;
						}
						// The matcher delegate is stored in the scope object the first time it is
						// needed, so a single delegate serves the whole call.
						if (!iPProperties.UnicastAddresses.Any(addressMatchScope.AddressMatcher ?? (addressMatchScope.AddressMatcher = addressMatchScope.MatchesAddress)))
						{
							break;
						}
						num += 1000;
						break;
					}
				}
				return num;
			}

			/// <summary>
			/// GetAllNetworkInterfaces runs inside the try block, so if it throws
			/// NetworkInformationException the caller gets an empty sequence. GetRouteMetric then
			/// keeps its base score.
			/// </summary>
			private static IEnumerable<NetworkInterface> GetUpInterfaces()
			{
				try
				{
					return NetworkInterface.GetAllNetworkInterfaces().Where(DelegateCache.UpInterfaceFilter ?? (DelegateCache.UpInterfaceFilter = DelegateCache.Instance.IsInterfaceUp));
				}
				catch (NetworkInformationException)
				{
					return Enumerable.Empty<NetworkInterface>();
				}
			}

			/// <summary>
			/// Addresses seen on several adapters are added once, compared with IPAddress equality.
			/// Sorting by descending rank puts the addresses in this order: gateway-backed IPv4
			/// (2100), gateway-backed IPv6 (2000), other IPv4 (1100), other IPv6 (1000), loopback
			/// (300), IPv4 link-local (0). The sort is stable, so ties keep the order in which they
			/// were discovered.
			/// </summary>
			public IEnumerable<IPAddress> GetLocalAddresses()
			{
				List<IPAddress> list = new List<IPAddress>();
				foreach (NetworkInterface current in NetworkInterface.GetAllNetworkInterfaces().Where(DelegateCache.UpInterfaceSelector ?? (DelegateCache.UpInterfaceSelector = DelegateCache.Instance.IsAdapterUp)))
				{
					foreach (UnicastIPAddressInformation current2 in current.GetIPProperties().UnicastAddresses)
					{
						if (!list.Contains(current2.Address))
						{
							list.Add(current2.Address);
						}
					}
				}
				return list.OrderByDescending(new Func<IPAddress, int>(GetAddressRank)).ToList();
			}

			/// <summary>
			/// Each address is bound in turn. A SocketException only sets the failure flag, so the
			/// remaining addresses are still tried, while any other exception type propagates. With
			/// no active listener the call throws. If some bindings failed and allowPartial is
			/// false, all listeners are stopped without closing clients before it throws. It
			/// returns this so calls can be chained.
			/// </summary>
			public BroadcastServer BindAllAddresses(int port, bool allowPartial = true)
			{
				IEnumerable<IPAddress> enumerable = GetLocalAddresses();
				bool flag = false;
				foreach (IPAddress current in enumerable)
				{
					try
					{
						AddBinding(current, port);
					}
					catch (SocketException)
					{
						flag = true;
					}
				}
				if (!HasBindings())
				{
					// HasBindings counts only listeners whose socket is active, not entries in the
					// list.
					throw new InvalidOperationException(StringLookup.GetString(4466));
				}
				if (flag && !allowPartial)
				{
					ReleaseBindings(false);
					throw new InvalidOperationException(StringLookup.GetString(4466));
				}
				return this;
			}

			public BroadcastServer AddBinding(IPAddress address, int port)
			{
				// The listener is added only after its constructor returns, so a constructor that
				// throws leaves the list unchanged.
				ClientListener item = new ClientListener(this, address, port);
				_PredicateBroadcaster.Add(item);
				return this;
			}

			/// <summary>
			/// Only addresses of the requested family are bound. Any exception is caught and its
			/// text stored in classBroadcaster, and each failure overwrites the previous one. The
			/// method never throws for a failed bind, so callers check HasBindings themselves.
			/// </summary>
			public BroadcastServer BindFamily(int port, AddressFamily family)
			{
				FamilyFilterScope familyFilterScope = new FamilyFilterScope();
				familyFilterScope.addressFamilyFilter = family;
				foreach (IPAddress current in GetLocalAddresses().Where(familyFilterScope.MatchesFamily))
				{
					try
					{
						AddBinding(current, port);
					}
					catch (Exception ex)
					{
						classBroadcaster = ex.ToString();
					}
				}
				return this;
			}

			public bool HasBindings()
			{
				// Returns false for an empty list, and true as soon as one listener's TcpAcceptor
				// reports Active.
				return _PredicateBroadcaster.Any(DelegateCache.ActiveFilter ?? (DelegateCache.ActiveFilter = DelegateCache.Instance.IsListening));
			}

			/// <summary>
			/// Stops every listener, waits until none is active and then empties the list. When
			/// closeClients is true, connections are closed first.
			/// </summary>
			public void ReleaseBindings(bool closeClients)
			{
				if (closeClients)
				{
					foreach (ClientListener current in _PredicateBroadcaster)
					{
						// The client sequence is copied with ToArray so that closing a connection
						// does not change the collection being enumerated.
						foreach (ClientConnection current2 in current.GetClients().ToArray())
						{
							current2.Close();
						}
					}
				}
				// All is used as a loop here. RequestStop always returns true, so All never stops
				// early and every listener gets its stop flag.
				_PredicateBroadcaster.All(DelegateCache.MarkAllPredicate ?? (DelegateCache.MarkAllPredicate = DelegateCache.Instance.RequestStop));
				// The calling thread polls every 100 ms and stays blocked until each listener
				// reports inactive.
				while (_PredicateBroadcaster.Any(DelegateCache.PendingFilter ?? (DelegateCache.PendingFilter = DelegateCache.Instance.IsStillListening)))
				{
					Thread.Sleep(100);
				}
				_PredicateBroadcaster.Clear();
			}

			public int GetTotalWeight()
			{
				// Adds up the client counts of all listeners. For example, listeners with 3 and 2
				// clients give 5, and an empty list gives 0.
				return _PredicateBroadcaster.Sum(DelegateCache.WeightSelector ?? (DelegateCache.WeightSelector = DelegateCache.Instance.GetWeight));
			}

			internal void RaiseRuleChanged(MessageEventArgs args)
			{
				// The handler is copied to a local first, so a removal on another thread after the
				// null check cannot lead to invoking null.
				EventHandler<MessageEventArgs> rootModifier = m_RuleBroadcaster;
				if (rootModifier != null)
				{
					rootModifier(this, args);
				}
			}

			internal void RaiseFilterChanged(ClientListener listener, ClientConnection connection)
			{
				// Subscribers receive the server as sender and the connection as the event
				// argument.
				EventHandler<ClientConnection> libraryBroadcaster = m_FilterBroadcaster;
				if (libraryBroadcaster != null)
				{
					libraryBroadcaster(this, connection);
				}
			}

			internal void RaiseProducerChanged(ClientListener listener, ClientConnection connection)
			{
				EventHandler<ClientConnection> libraryBroadcaster = m_ProducerBroadcaster;
				if (libraryBroadcaster != null)
				{
					libraryBroadcaster(this, connection);
				}
			}

			/// <summary>
			/// Used as the sort key in GetLocalAddresses.
			/// </summary>
			private int GetAddressRank(IPAddress address)
			{
				return GetRouteMetric(address);
			}

			/// <summary>
			/// Keeps one shared instance plus the LINQ predicates and selectors used by
			/// BroadcastServer. Each delegate is created on first use through a ??= style
			/// assignment and reused afterwards. The assignment takes no lock, so concurrent first
			/// use may assign twice, and both delegates point at the same method.
			/// </summary>
			[Serializable]
			private sealed class DelegateCache
			{
				public static readonly DelegateCache Instance;

				public static Func<NetworkInterface, bool> UpInterfaceFilter;

				public static Func<NetworkInterface, bool> UpInterfaceSelector;

				public static Func<ClientListener, bool> ActiveFilter;

				public static Func<ClientListener, bool> MarkAllPredicate;

				public static Func<ClientListener, bool> PendingFilter;

				public static Func<ClientListener, int> WeightSelector;

				static DelegateCache()
				{
					ProxyBootstrap.Initialize();
					Instance = new DelegateCache();
				}

				public DelegateCache()
				{
					ProxyBootstrap.Initialize();
				}

				/// <summary>
				/// Used by GetUpInterfaces.
				/// </summary>
				internal bool IsInterfaceUp(NetworkInterface ni)
				{
					return ni.OperationalStatus == OperationalStatus.Up;
				}

				/// <summary>
				/// Used by GetLocalAddresses. The test is the same as in IsInterfaceUp.
				/// </summary>
				internal bool IsAdapterUp(NetworkInterface nic)
				{
					return nic.OperationalStatus == OperationalStatus.Up;
				}

				/// <summary>
				/// Used by HasBindings to find listeners whose socket is currently active.
				/// </summary>
				internal bool IsListening(ClientListener listener)
				{
					return listener.GetListener().IsActive();
				}

				/// <summary>
				/// Sets the listener's stop flag and always returns true, so that All visits every
				/// listener.
				/// </summary>
				internal bool RequestStop(ClientListener listener)
				{
					bool flag2;
					listener.SetStopRequested(flag2 = true);
					return flag2;
				}

				/// <summary>
				/// Used by the wait loop in ReleaseBindings. The test is the same as in
				/// IsListening.
				/// </summary>
				internal bool IsStillListening(ClientListener listener)
				{
					return listener.GetListener().IsActive();
				}

				/// <summary>
				/// A listener's weight is its current client count.
				/// </summary>
				internal int GetWeight(ClientListener listener)
				{
					return listener.GetClientCount();
				}
			}

			/// <summary>
			/// Holds the address for one GetRouteMetric call together with the cached matcher
			/// delegate built from it.
			/// </summary>
			private sealed class AddressMatchScope
			{
				public IPAddress addr;

				public Func<UnicastIPAddressInformation, bool> AddressMatcher;

				public AddressMatchScope()
				{
					ProxyBootstrap.Initialize();
				}

				internal bool MatchesAddress(UnicastIPAddressInformation u)
				{
					return u.Address.Equals(addr);
				}
			}

			/// <summary>
			/// Holds the family requested in a BindFamily call, for use as the address filter.
			/// </summary>
			private sealed class FamilyFilterScope
			{
				public AddressFamily addressFamilyFilter;

				public FamilyFilterScope()
				{
					ProxyBootstrap.Initialize();
				}

				internal bool MatchesFamily(IPAddress ip)
				{
					return ip.AddressFamily == addressFamilyFilter;
				}
			}
		}

		/// <summary>
		/// Makes TcpListener's protected Active property public, so listeners can be polled for
		/// whether they are started.
		/// </summary>
		internal class TcpAcceptor : TcpListener
		{
			public TcpAcceptor(IPEndPoint endPoint)
				: base(endPoint)
			{
				ProxyBootstrap.Initialize();
			}

			public TcpAcceptor(IPAddress address, int port)
				: base(address, port)
			{
				ProxyBootstrap.Initialize();
			}

			public bool IsActive()
			{
				return Active;
			}
		}

		/// <summary>
		/// Laid out like CoreFoundation's CFRange, with two pointer-sized fields, so it matches the
		/// native layout in 32-bit and 64-bit processes when passed by value.
		/// </summary>
		internal struct CharRange
		{
			private readonly IntPtr _location;

			private readonly IntPtr _length;

			/// <summary>
			/// ToInt32 throws OverflowException in a 64-bit process if the stored value is outside
			/// the int range.
			/// </summary>
			public int Location => _location.ToInt32();

			public int GetLength()
			{
				return _length.ToInt32();
			}

			public CharRange(long location, long length)
			{
				ProxyBootstrap.Initialize();
				// On a 32-bit process, new IntPtr(long) throws OverflowException for values
				// outside the int range.
				_location = new IntPtr(location);
				_length = new IntPtr(length);
			}
		}

		/// <summary>
		/// Declares imports from CoreFoundation and IOKit at absolute framework paths, so these
		/// calls can only load on macOS. The static fields are set in the static constructor.
		/// </summary>
		internal class MacNativeInterop
		{
			private const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

			private const string IOKitLibrary = "/System/Library/Frameworks/IOKit.framework/IOKit";

			private static bool _SingletonBroadcaster;

			private static string m_PrinterBroadcaster;

			private static readonly object _ObserverBroadcaster;

			[DllImport(IOKitLibrary, EntryPoint = "IOServiceGetMatchingService")]
			private static extern uint IOServiceGetMatchingService(uint p0, IntPtr p1);

			[DllImport(IOKitLibrary, EntryPoint = "IOServiceMatching")]
			private static extern IntPtr IOServiceMatching(string p0);

			[DllImport(IOKitLibrary, EntryPoint = "IORegistryEntryCreateCFProperty")]
			private static extern IntPtr IORegistryEntryCreateCFProperty(uint p0, IntPtr p1, IntPtr p2, uint p3);

			[DllImport(IOKitLibrary, EntryPoint = "IOObjectRelease")]
			private static extern int IOObjectRelease(uint p0);

			/// <summary>
			/// CharSet.Unicode marshals the string as UTF-16, which matches CFString's UniChar
			/// storage. The length argument counts characters, not bytes.
			/// </summary>
			[DllImport(CoreFoundationLibrary, EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
			private static extern IntPtr CFStringCreateWithCharacters(IntPtr p0, string p1, int p2);

			[DllImport(CoreFoundationLibrary, EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
			private static extern IntPtr CFStringGetCharacters(IntPtr p0, CharRange p1, IntPtr p2);

			[DllImport(CoreFoundationLibrary, EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
			private static extern IntPtr CFStringGetCharactersPtr(IntPtr p0);

			[DllImport(CoreFoundationLibrary, EntryPoint = "CFGetTypeID")]
			public static extern uint CFGetTypeID(IntPtr p0);

			[DllImport(CoreFoundationLibrary, EntryPoint = "CFStringGetTypeID")]
			public static extern uint CFStringGetTypeID();

			[DllImport(CoreFoundationLibrary, EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
			private static extern int CFStringGetLength(IntPtr p0);

			/// <summary>
			/// Passes the string with its UTF-16 length and the default allocator. A null value
			/// throws at value.Length. Under CoreFoundation's Create rule the caller owns the
			/// returned reference.
			/// </summary>
			public static IntPtr CreateCFString(string value)
			{
				return CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);
			}

			public MacNativeInterop()
			{
				ProxyBootstrap.Initialize();
			}

			static MacNativeInterop()
			{
				ProxyBootstrap.Initialize();
				_SingletonBroadcaster = false;
				m_PrinterBroadcaster = "";
				_ObserverBroadcaster = new object();
			}
		}

		/// <summary>
		/// Holds strings from StringLookup that are all resolved at once when the type is
		/// initialized. The first access to any field triggers loading every one of them.
		/// </summary>
		internal class LicenseConstants
		{
			internal static string _GetterBroadcaster;

			internal static string bridgeBroadcaster;

			internal static string regBroadcaster;

			internal static string _MessageBroadcaster;

			internal static string m_IdentifierBroadcaster;

			internal static string m_ProxyBroadcaster;

			internal static string m_RulesBroadcaster;

			internal static string resolverBroadcaster;

			internal static string _SetterBroadcaster;

			internal static string _PropertyBroadcaster;

			internal static string _CreatorBroadcaster;

			internal static string _ExceptionBroadcaster;

			internal static string proccesorBroadcaster;

			internal static string m_AuthenticationBroadcaster;

			internal static string _GlobalBroadcaster;

			internal static string m_RefBroadcaster;

			internal static string m_IndexerBroadcaster;

			internal static string _PublisherBroadcaster;

			internal static string _ParamsBroadcaster;

			internal static string schemaBroadcaster;

			internal static string m_QueueBroadcaster;

			internal static string m_ComparatorBroadcaster;

			internal static string facadeBroadcaster;

			internal static string m_MapperBroadcaster;

			internal static string structBroadcaster;

			internal static string contextBroadcaster;

			internal static string _SerializerBroadcaster;

			internal static string specificationBroadcaster;

			internal static string _ProcessBroadcaster;

			internal static string callbackBroadcaster;

			internal static string roleBroadcaster;

			internal static string m_ThreadBroadcaster;

			internal static string m_DicBroadcaster;

			internal static string m_RepositoryBroadcaster;

			internal static string _WrapperBroadcaster;

			internal static string parameterBroadcaster;

			internal static string _AlgoBroadcaster;

			internal static string m_StrategyBroadcaster;

			internal static string customerBroadcaster;

			internal static string m_ConfigBroadcaster;

			public LicenseConstants()
			{
				ProxyBootstrap.Initialize();
			}

			static LicenseConstants()
			{
				// Each field is filled by its own lookup. The ids run in ascending order except
				// for two taken from a lower range.
				ProxyBootstrap.Initialize();
				_GetterBroadcaster = StringLookup.GetString(4778);
				bridgeBroadcaster = StringLookup.GetString(4824);
				regBroadcaster = StringLookup.GetString(4840);
				_MessageBroadcaster = StringLookup.GetString(4890);
				m_IdentifierBroadcaster = StringLookup.GetString(4930);
				m_ProxyBroadcaster = StringLookup.GetString(4968);
				m_RulesBroadcaster = StringLookup.GetString(5000);
				resolverBroadcaster = StringLookup.GetString(5038);
				_SetterBroadcaster = StringLookup.GetString(5080);
				_PropertyBroadcaster = StringLookup.GetString(5122);
				_CreatorBroadcaster = StringLookup.GetString(5160);
				_ExceptionBroadcaster = StringLookup.GetString(5198);
				proccesorBroadcaster = StringLookup.GetString(5244);
				m_AuthenticationBroadcaster = StringLookup.GetString(5278);
				_GlobalBroadcaster = StringLookup.GetString(5340);
				m_RefBroadcaster = StringLookup.GetString(5372);
				m_IndexerBroadcaster = StringLookup.GetString(5398);
				_PublisherBroadcaster = StringLookup.GetString(5428);
				_ParamsBroadcaster = StringLookup.GetString(5452);
				schemaBroadcaster = StringLookup.GetString(5490);
				m_QueueBroadcaster = StringLookup.GetString(5522);
				m_ComparatorBroadcaster = StringLookup.GetString(5564);
				facadeBroadcaster = StringLookup.GetString(5600);
				m_MapperBroadcaster = StringLookup.GetString(5638);
				structBroadcaster = StringLookup.GetString(5672);
				contextBroadcaster = StringLookup.GetString(5708);
				_SerializerBroadcaster = StringLookup.GetString(5736);
				specificationBroadcaster = StringLookup.GetString(5742);
				_ProcessBroadcaster = StringLookup.GetString(5748);
				callbackBroadcaster = StringLookup.GetString(5754);
				roleBroadcaster = StringLookup.GetString(3088);
				m_ThreadBroadcaster = StringLookup.GetString(3094);
				m_DicBroadcaster = StringLookup.GetString(5760);
				m_RepositoryBroadcaster = StringLookup.GetString(5766);
				_WrapperBroadcaster = StringLookup.GetString(5772);
				parameterBroadcaster = StringLookup.GetString(5778);
				_AlgoBroadcaster = StringLookup.GetString(5784);
				m_StrategyBroadcaster = StringLookup.GetString(5790);
				customerBroadcaster = StringLookup.GetString(5796);
				m_ConfigBroadcaster = StringLookup.GetString(5804);
			}
		}
	}
}
