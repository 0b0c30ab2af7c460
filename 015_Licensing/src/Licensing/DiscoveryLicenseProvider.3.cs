/*
 * Sets up and tears down TCP listeners for a licensing server, raises its connection and
 * authentication events, and holds macOS CoreFoundation/IOKit interop declarations, a table of
 * lookup strings and per-license state fields. PortMapper gathers the addresses of the interfaces
 * that are up and ranks them with GetInterfaceMetric. ListenOnAllAddresses or ListenOnFamily then
 * adds a ConnectionListener per address to the shared proxyWorker list. HasRunningMappings and
 * TotalWeight query that list, and StopAll empties it. ActiveTcpListener exposes TcpListener's
 * protected Active flag, which is how running listeners are detected.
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

namespace Licensing
{
	/// <summary>
	/// Provides the licensing client and server implementations.
	/// </summary>
	internal partial class DiscoveryLicenseProvider : LicenseProvider
	{
		#region Manager

		internal partial class PortMapper
		{
			/// <summary>
			/// True when at least one listener's acceptor is active; an empty proxyWorker list
			/// gives false.
			/// </summary>
			public bool HasRunningMappings() => proxyWorker.Any((ConnectionListener c) => c.GetAcceptor().IsActive());
			#region Events

			/// <summary>
			/// Raises the connection established event.
			/// </summary>
			/// <param name="client">The listener that accepted the connection.</param>
			/// <param name="context">The connection.</param>
			internal void OnConnectionEstablished(ConnectionListener client, ClientConnection context)
			{
				// Copying the handler to a local first means a concurrent unsubscribe between the
				// null check and the call cannot leave a null delegate to invoke.
				EventHandler<ClientConnection> instance = instanceWorker;
				if (instance != null)
				{
					instance(this, context);
				}
			}

			/// <summary>
			/// Raises the connection closed event.
			/// </summary>
			/// <param name="client">The listener that owned the connection.</param>
			/// <param name="context">The connection.</param>
			internal void OnConnectionClosed(ConnectionListener client, ClientConnection context)
			{
				EventHandler<ClientConnection> singleton = singletonWorker;
				if (singleton != null)
				{
					singleton(this, context);
				}
			}

			/// <summary>
			/// Occurs when a client requests authentication.
			/// </summary>
			public event EventHandler<AuthenticationEventArgs> AuthenticationRequested
			{
				add
				{
					// Lock-free subscribe: read the current delegate, combine, and publish only if
					// the field still holds what was read; otherwise retry with the newer value,
					// so racing subscribers are never lost.
					EventHandler<AuthenticationEventArgs> eventHandler = this.m_AuthenticationWorker;
					EventHandler<AuthenticationEventArgs> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<AuthenticationEventArgs> value2 = (EventHandler<AuthenticationEventArgs>)Delegate.Combine(eventHandler2, value);
						eventHandler = Interlocked.CompareExchange<EventHandler<AuthenticationEventArgs>>(ref this.m_AuthenticationWorker, value2, eventHandler2);
					}
					while (eventHandler != eventHandler2);
				}
				remove
				{
					// Same compare-and-swap loop as add; Delegate.Remove yields null once the last
					// handler is removed, which OnAuthenticationRequested treats as no
					// subscribers.
					EventHandler<AuthenticationEventArgs> eventHandler = this.m_AuthenticationWorker;
					EventHandler<AuthenticationEventArgs> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<AuthenticationEventArgs> value2 = (EventHandler<AuthenticationEventArgs>)Delegate.Remove(eventHandler2, value);
						eventHandler = Interlocked.CompareExchange<EventHandler<AuthenticationEventArgs>>(ref this.m_AuthenticationWorker, value2, eventHandler2);
					}
					while (eventHandler != eventHandler2);
				}
			}

			/// <summary>
			/// Gets the total number of connections across all listeners.
			/// </summary>
			public int TotalWeight() => proxyWorker.Sum((ConnectionListener c) => c.GetConnectionCount());
			#endregion

			#region Ip adress
			int GetInterfaceMetric(IPAddress addr)
			{
				var priority = 1000;
				if (IPAddress.IsLoopback(addr))
					priority = 300;
				else if (addr.AddressFamily == AddressFamily.InterNetwork)
				{
					priority += 100;
					if (addr.GetAddressBytes().Take(2).SequenceEqual(new byte[] { 169, 254 }))
						priority = 0;
				}
				if (priority > 500)
				{

					// Only the first interface with any gateway is examined; the loop breaks there
					// whether or not it owns the address.
					foreach (var nic in GetActiveInterfaces())
					{
						var props = nic.GetIPProperties();
						if (props.GatewayAddresses.Any())
						{
							if (!props.UnicastAddresses.Any(u => u.Address.Equals(addr)))
								break;
							priority += 1000;
							break;
						}
					}
				}
				return priority;
			}
			/// <summary>
			/// Returns only interfaces whose status is Up, or an empty sequence if the interface
			/// list cannot be read.
			/// </summary>
			static IEnumerable<NetworkInterface> GetActiveInterfaces()
			{
				try
				{
					var all = NetworkInterface.GetAllNetworkInterfaces();
					return all.Where(ni => ni.OperationalStatus == OperationalStatus.Up);
				}
				catch (NetworkInformationException)
				{
					return Enumerable.Empty<NetworkInterface>();
				}
			}
			int ScoreAddress(IPAddress a)
			{
				return GetInterfaceMetric(a);
			}
			/// <summary>
			/// Collects each distinct unicast address of interfaces that are up. IPAddress.Equals
			/// compares by value, so the same address on two interfaces is kept once. The addresses
			/// are then sorted by descending score; OrderByDescending is stable, so ties keep
			/// discovery order.
			/// </summary>
			public IEnumerable<IPAddress> GetLocalAddresses()
			{
				var output = new List<IPAddress>();
				foreach (var nic in NetworkInterface.GetAllNetworkInterfaces().Where(nic => nic.OperationalStatus == OperationalStatus.Up))
					foreach (var ip in nic.GetIPProperties().UnicastAddresses)
						if (!output.Contains(ip.Address))
							output.Add(ip.Address);
				// ScoreAddress runs once per address, and each run re-enumerates the network
				// interfaces.
				return output.OrderByDescending(ScoreAddress).ToList();
			}
			#endregion

			/// <summary>
			/// Confire and start it listeners.
			/// </summary>
			/// <param name="port">The port to listen on.</param>
			/// <param name="notify">indicate auto notifcation
			/// if a IP adderss could be monitored or not.
			/// </param>
			/// <returns>The instance to use for chaining.</returns>
			public PortMapper ListenOnAllAddresses(int port, bool notify = true)
			{
				// Every address is attempted even after a failure, so a single bad address does
				// not stop the others from being bound.
				var list = GetLocalAddresses();
				var failedOne = false;
				foreach (var ip in list)
				{
					try
					{
						AddListener(ip, port);
					}
					catch (SocketException)
					{
						failedOne = true;
					}
				}

				// With no active acceptor after the loop, nothing is listening and the call fails
				// regardless of notify.
				if (!this.HasRunningMappings())
				{
					throw new InvalidOperationException(MessageCatalog.ResourceCrypto.GetString(4312));
				}

				// When notify is false, a partial bind is treated as failure: the listeners that
				// did start are stopped without waiting for their connections, then the call
				// throws.
				if (failedOne && !notify)
				{
					StopAll(false);
					throw new InvalidOperationException(MessageCatalog.ResourceCrypto.GetString(4312));
				}

				return this;
			}

			/// <summary>
			/// Shut down any and all proxy listener attempts.
			/// </summary>
			public void StopAll(bool waitForShutdown)
			{
				if (waitForShutdown)
				{
					// Connections are closed only when waitForShutdown is set; copying them to an
					// array keeps the loop off the live collection while each is closed.
					foreach (ConnectionListener c in proxyWorker)
					{
						foreach (ClientConnection context in c.GetConnections().ToArray())
						{
							context.Close();
						}
					}
				}

				// All is used purely to visit every listener; because the lambda always returns
				// true, none is skipped.
				proxyWorker.All((ConnectionListener c) =>
				{
					c.SetStopped(true);
					return true;
				});
				// Blocks the caller, polling every 100 ms with no time limit, until every acceptor
				// reports inactive; only then is the list cleared.
				while (proxyWorker.Any((ConnectionListener c) => c.GetAcceptor().IsActive()))
				{
					Thread.Sleep(100);
				}

				proxyWorker.Clear();
			}

			/// <summary>
			/// Start listening to the specified address and port.
			/// </summary>
			/// <param name="address">The address.</param>
			/// <param name="port">The port.</param>
			/// <returns>The instance to use for chaining.</returns>
			public PortMapper AddListener(IPAddress address, int port)
			{
				// No duplicate check is made, so the same address and port can be added twice;
				// exceptions from the ConnectionListener constructor propagate to the caller.
				var server = new ConnectionListener(this, address, port);
				proxyWorker.Add(server);
				return this;
			}

			/// <summary>
			/// Start listening on all adapters for the given address family.
			/// </summary>
			/// <param name="port">The port.</param>
			/// <param name="addressFamily">The address family.</param>
			/// <returns>The instance to use for chaining.</returns>
			public PortMapper ListenOnFamily(int port, AddressFamily addressFamily)
			{
				// Only addresses of the requested family are used, still in score order from
				// GetLocalAddresses.
				foreach (var ip in from ip in GetLocalAddresses() 
					where ip.AddressFamily == addressFamily 
					select ip)
				{
					try
					{
						this.AddListener(ip, port);
					}
					catch (Exception ex)
					{
						// Any exception is swallowed and its text stored; a later failure
						// overwrites an earlier one, so only the last remains.
						tokenizerWorker = ex.ToString();
					}
				}
				return this;
			}

			/// <summary>
			/// Raises the <see cref="AuthenticationRequested" /> event.
			/// </summary>
			/// <param name="c">The event data.</param>
			internal void OnAuthenticationRequested(AuthenticationEventArgs c)
			{
				EventHandler<AuthenticationEventArgs> authenticationSuccess = this.m_AuthenticationWorker;
				if (authenticationSuccess != null)
				{
					authenticationSuccess(this, c);
				}
			}
		}
		#endregion

		#region Listener

		/// <summary>
		/// TcpListener subclass whose only addition is IsActive, which reads the base class's
		/// protected Active flag.
		/// </summary>
		internal class ActiveTcpListener : TcpListener
		{

			public ActiveTcpListener(IPEndPoint localEP) : base(localEP)
			{
				
			}

			public ActiveTcpListener(IPAddress localaddr, int port) : base(localaddr, port)
			{
			}

			
			public bool IsActive() => base.Active;
		}
		#endregion

		#region helpers

		/// <summary>
		/// Two pointer-sized fields laid out in order to match the CoreFoundation range structure
		/// passed by value to CFStringGetCharacters.
		/// </summary>
		internal struct CFRange
		{
			private readonly IntPtr serverWorker;
			private readonly IntPtr m_ContextWorker;

			public int Location
			{
				get
				{
					// ToInt32 throws OverflowException on a 64-bit process if the stored value is
					// outside the int range.
					return serverWorker.ToInt32();
				}
			}

			public int Length() => m_ContextWorker.ToInt32();

			/// <summary>
			/// Values are taken as long and stored as IntPtr; on a 32-bit process the IntPtr
			/// constructor throws for values that do not fit.
			/// </summary>
			public CFRange(long location, long length)
			{
				serverWorker = new IntPtr(location);
				m_ContextWorker = new IntPtr(length);
			}
		}


		/// <summary>
		/// Provides information about MAC addresses and
		/// IDs of the current system.
		/// </summary>
		internal class MacAddressSource
		{
			/// <summary>
			/// Absolute framework paths, so these imports resolve only on macOS; calling any of
			/// them elsewhere fails to load the library.
			/// </summary>
			const string coreFoundation = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
			const string ioKit = "/System/Library/Frameworks/IOKit.framework/IOKit";

			private static bool _AdapterWorker = false;
			private static string _RecordWorker = "";
			private static object _MapperWorker = new object();

			[DllImport (ioKit, EntryPoint = "IOServiceGetMatchingService")]
			static extern uint IOServiceGetMatchingService (uint masterPort, IntPtr matching);

			[DllImport (ioKit, EntryPoint = "IOServiceMatching")]
			static extern IntPtr IOServiceMatching (string s);

			[DllImport (ioKit, EntryPoint = "IORegistryEntryCreateCFProperty")]
			static extern IntPtr IORegistryEntryCreateCFProperty (uint entry, IntPtr key, IntPtr allocator, uint options);

			[DllImport (ioKit, EntryPoint = "IOObjectRelease")]
			static extern int IOObjectRelease (uint o);

			[DllImport (coreFoundation, EntryPoint = "CFStringCreateWithCharacters",
			            CharSet = CharSet.Unicode)]
			static extern IntPtr CFStringCreateWithCharacters (
				IntPtr allocator, string s, int count);

			[DllImport (coreFoundation, EntryPoint = "CFStringGetCharacters",
			            CharSet = CharSet.Unicode)]
			static extern IntPtr CFStringGetCharacters (
				IntPtr chars, CFRange range, IntPtr buffer);

			[DllImport (coreFoundation, EntryPoint = "CFStringGetCharactersPtr",
			            CharSet = CharSet.Unicode)]
			static extern IntPtr CFStringGetCharactersPtr (IntPtr handle);

			[DllImport (coreFoundation, EntryPoint = "CFGetTypeID")]
			public static extern uint CFGetTypeID (IntPtr handle);

			[DllImport (coreFoundation, EntryPoint = "CFStringGetTypeID")]
			public static extern uint CFStringGetTypeID ();

			[DllImport (coreFoundation, EntryPoint = "CFStringGetLength",
             CharSet = CharSet.Unicode)]
            private static extern int CFStringGetLength(IntPtr theString);

			/// <summary>
			/// Passes IntPtr.Zero for the default allocator and s.Length UTF-16 units as the count.
			/// The caller owns the returned reference under CoreFoundation's create rule. A null s
			/// throws before any native call.
			/// </summary>
			public static IntPtr CreateCFString(string s)
			{
				return (CFStringCreateWithCharacters(IntPtr.Zero, s, s.Length));
			}
		}
		#endregion

		internal class LicenseKeys
		{
			/// <summary>
			/// Each key is resolved once through MessageCatalog.ResourceCrypto by numeric id when
			/// LicenseKeys is first accessed; a failing lookup surfaces as a type initialization
			/// error.
			/// </summary>
			internal static string helperWorker = MessageCatalog.ResourceCrypto.GetString(4624);
			internal static string listenerWorker = MessageCatalog.ResourceCrypto.GetString(4670);
			internal static string infoWorker = MessageCatalog.ResourceCrypto.GetString(4686);
			internal static string _BroadcasterWorker = MessageCatalog.ResourceCrypto.GetString(4736);
			internal static string _SchemaWorker = MessageCatalog.ResourceCrypto.GetString(4776);
			internal static string filterWorker = MessageCatalog.ResourceCrypto.GetString(4814);
			internal static string _StrategyWorker = MessageCatalog.ResourceCrypto.GetString(4846);
			internal static string _ValWorker = MessageCatalog.ResourceCrypto.GetString(4884);
			internal static string _PublisherWorker = MessageCatalog.ResourceCrypto.GetString(4926);
			internal static string _MapWorker = MessageCatalog.ResourceCrypto.GetString(4968);
			internal static string m_InitializerWorker = MessageCatalog.ResourceCrypto.GetString(5006);
			internal static string m_FacadeWorker = MessageCatalog.ResourceCrypto.GetString(5044);
			internal static string orderWorker = MessageCatalog.ResourceCrypto.GetString(5090);
			internal static string _ModelWorker = MessageCatalog.ResourceCrypto.GetString(5124);
			internal static string m_InterpreterWorker = MessageCatalog.ResourceCrypto.GetString(5186);
			internal static string _GlobalWorker = MessageCatalog.ResourceCrypto.GetString(5218);
			internal static string m_WatcherWorker = MessageCatalog.ResourceCrypto.GetString(5244);
			internal static string registryWorker = MessageCatalog.ResourceCrypto.GetString(5274);
			internal static string m_BaseWorker = MessageCatalog.ResourceCrypto.GetString(5298);
			internal static string refWorker = MessageCatalog.ResourceCrypto.GetString(5336);
			internal static string m_SystemWorker = MessageCatalog.ResourceCrypto.GetString(5368);
			internal static string testsWorker = MessageCatalog.ResourceCrypto.GetString(5410);
			internal static string m_StateWorker = MessageCatalog.ResourceCrypto.GetString(5446);
			internal static string _ImporterWorker = MessageCatalog.ResourceCrypto.GetString(5484);
			internal static string predicateWorker = MessageCatalog.ResourceCrypto.GetString(5518);
			internal static string methodWorker = MessageCatalog.ResourceCrypto.GetString(5554);
			internal static string _TaskWorker = MessageCatalog.ResourceCrypto.GetString(5582);
			internal static string m_AttrWorker = MessageCatalog.ResourceCrypto.GetString(5588);
			internal static string poolWorker = MessageCatalog.ResourceCrypto.GetString(5594);
			internal static string objectWorker = MessageCatalog.ResourceCrypto.GetString(5600);
			internal static string productWorker = MessageCatalog.ResourceCrypto.GetString(2934);
			internal static string _ErrorWorker = MessageCatalog.ResourceCrypto.GetString(2940);
			internal static string m_StructWorker = MessageCatalog.ResourceCrypto.GetString(5606);
			internal static string configWorker = MessageCatalog.ResourceCrypto.GetString(5612);
			internal static string printerWorker = MessageCatalog.ResourceCrypto.GetString(5618);
			internal static string m_ManagerWorker = MessageCatalog.ResourceCrypto.GetString(5624);
			internal static string m_WriterWorker = MessageCatalog.ResourceCrypto.GetString(5630);
			internal static string exporterWorker = MessageCatalog.ResourceCrypto.GetString(5636);
			internal static string m_RoleWorker = MessageCatalog.ResourceCrypto.GetString(5642);
			internal static string _InterceptorWorker = MessageCatalog.ResourceCrypto.GetString(5650);
		}

		internal partial class LicenseState
		{
			/// <summary>
			/// Both timestamps are set to local time when the instance is created, not when it is
			/// first used.
			/// </summary>
			internal DateTime m_ReaderWorker = DateTime.Now;
			internal DateTime m_MockWorker = DateTime.Now;
			/// <summary>
			/// Starts at a fixed early date rather than DateTime.MinValue.
			/// </summary>
			internal DateTime m_ClientWorker = new DateTime(1700, 1, 1);
			internal int tokenWorker;
			internal int _IndexerWorker;
			/// <summary>
			/// Starts at 1, unlike the integer counters around it, which start at 0.
			/// </summary>
			internal int m_FactoryWorker = 1;
			internal ulong m_ProccesorWorker = 0;
			internal int descriptorWorker = 0;
			internal string fieldWorker = "";
			internal bool specificationWorker = true;
			internal string m_BridgeWorker = "";
			internal string _IssuerWorker = "";
			string regWorker = "";
		}
	}
}
