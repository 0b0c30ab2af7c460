/*
 * Ranks this machine's IP addresses and opens a probe on each one for a given port, then reports
 * probe and address events to subscribers. GetLocalAddresses collects unique unicast addresses
 * from interfaces that are up and sorts them by ScoreAddress. ProbeAllAddresses and
 * AddProbesForFamily pass them to AddProbe, which appends each ProbeRequest to the shared
 * m_MessageParameter list. HasActiveListeners, StopProbes and GetTotalWeight all read that list,
 * and StopProbes empties it. Alongside are a TcpListener subclass, a CoreFoundation range struct,
 * macOS native bindings and a set of static string slots.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace Licensing
{
	internal partial class HostLicenseProvider : LicenseProvider
	{
		internal partial class ProbeScanner
		{
			/// <summary>
			/// Subscribing uses a compare-and-swap loop so that concurrent add and remove calls
			/// never lose a handler. If another thread replaced visitorParameter between the read
			/// and the exchange, the loop retries with the newer delegate.
			/// </summary>
			public event EventHandler<ProbeResult> ProbeCompleted
			{
				add
				{
					EventHandler<ProbeResult> eventHandler = visitorParameter;
					EventHandler<ProbeResult> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<ProbeResult> value2 = (EventHandler<ProbeResult>)Delegate.Combine(eventHandler2, value);
						// CompareExchange returns the value it found. The new delegate was stored
						// only when that value equals the snapshot in eventHandler2, which is what
						// ends the loop.
						eventHandler = Interlocked.CompareExchange(ref visitorParameter, value2, eventHandler2);
					}
					while (eventHandler != eventHandler2);
				}
				remove
				{
					EventHandler<ProbeResult> eventHandler = visitorParameter;
					EventHandler<ProbeResult> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<ProbeResult> value2 = (EventHandler<ProbeResult>)Delegate.Remove(eventHandler2, value);
						eventHandler = Interlocked.CompareExchange(ref visitorParameter, value2, eventHandler2);
					}
					while (eventHandler != eventHandler2);
				}
			}

			/// <summary>
			/// Same lock-free add and remove pattern as ProbeCompleted, applied to
			/// m_IdentifierParameter.
			/// </summary>
			public event EventHandler<AddressFoundArgs> AddressFound
			{
				add
				{
					EventHandler<AddressFoundArgs> eventHandler = m_IdentifierParameter;
					EventHandler<AddressFoundArgs> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<AddressFoundArgs> value2 = (EventHandler<AddressFoundArgs>)Delegate.Combine(eventHandler2, value);
						eventHandler = Interlocked.CompareExchange(ref m_IdentifierParameter, value2, eventHandler2);
					}
					while (eventHandler != eventHandler2);
				}
				remove
				{
					EventHandler<AddressFoundArgs> eventHandler = m_IdentifierParameter;
					EventHandler<AddressFoundArgs> eventHandler2;
					do
					{
						eventHandler2 = eventHandler;
						EventHandler<AddressFoundArgs> value2 = (EventHandler<AddressFoundArgs>)Delegate.Remove(eventHandler2, value);
						eventHandler = Interlocked.CompareExchange(ref m_IdentifierParameter, value2, eventHandler2);
					}
					while (eventHandler != eventHandler2);
				}
			}

			/// <summary>
			/// A higher score means a more preferred address. The score starts at 1000. Loopback
			/// drops to 300, IPv4 gains 100 to reach 1100, and an IPv4 link-local 169.254.x.x
			/// address drops to 0. For example, a routed IPv4 address scores 2100, a routed IPv6
			/// address 2000, and loopback 300.
			/// </summary>
			private int ScoreAddress(IPAddress address)
			{
				IPAddress addr = address;
				int num = 1000;
				if (IPAddress.IsLoopback(addr))
				{
					num = 300;
				}
				else if (addr.AddressFamily == AddressFamily.InterNetwork)
				{
					num += 100;
					if (addr.GetAddressBytes().Take(2).SequenceEqual(new byte[2]
					{
						169,
						254
					}))
					{
						num = 0;
					}
				}
				// Only addresses scoring over 500 are checked against interfaces, so loopback and
				// link-local addresses never receive the gateway bonus.
				if (num > 500)
				{
					IEnumerable<NetworkInterface> enumerable = GetOperationalInterfaces();
					// The first up interface that has any gateway decides the outcome. It adds
					// 1000 only if that interface owns the address, and the loop ends there either
					// way.
					foreach (NetworkInterface item in enumerable)
					{
						IPInterfaceProperties iPProperties = item.GetIPProperties();
						if (iPProperties.GatewayAddresses.Any())
						{
							if (!iPProperties.UnicastAddresses.Any((UnicastIPAddressInformation u) => u.Address.Equals(addr)))
							{
								break;
							}
							num += 1000;
							break;
						}
					}
				}
				return num;
			}

			/// <summary>
			/// Returns the interfaces that are up, or an empty sequence if
			/// NetworkInformationException is thrown. The interface list is fetched here, but the
			/// status filter runs lazily when the caller enumerates.
			/// </summary>
			private static IEnumerable<NetworkInterface> GetOperationalInterfaces()
			{
				try
				{
					return from ni in NetworkInterface.GetAllNetworkInterfaces()
						where ni.OperationalStatus == OperationalStatus.Up
						select ni;
				}
				catch (NetworkInformationException)
				{
					return Enumerable.Empty<NetworkInterface>();
				}
			}

			/// <summary>
			/// Gathers each distinct unicast address across up interfaces in first-seen order, then
			/// sorts by ScoreAddress descending. OrderByDescending is stable, so addresses with
			/// equal scores keep their discovery order.
			/// </summary>
			public IEnumerable<IPAddress> GetLocalAddresses()
			{
				List<IPAddress> list = new List<IPAddress>();
				foreach (NetworkInterface item in from nic in NetworkInterface.GetAllNetworkInterfaces()
					where nic.OperationalStatus == OperationalStatus.Up
					select nic)
				{
					foreach (UnicastIPAddressInformation unicastAddress in item.GetIPProperties().UnicastAddresses)
					{
						if (!list.Contains(unicastAddress.Address))
						{
							list.Add(unicastAddress.Address);
						}
					}
				}
				return list.OrderByDescending((IPAddress address) => ScoreAddress(address)).ToList();
			}

			/// <summary>
			/// Tries a probe on every ranked local address. A SocketException only sets a flag, and
			/// any other exception propagates. The method throws if no request ends up listening.
			/// When ignoreFailures is false, it also throws after any failure, first stopping all
			/// probes without closing their results. Returns this for chaining.
			/// </summary>
			public ProbeScanner ProbeAllAddresses(int port, bool ignoreFailures = true)
			{
				IEnumerable<IPAddress> enumerable = GetLocalAddresses();
				bool flag = false;
				foreach (IPAddress item in enumerable)
				{
					try
					{
						AddProbe(item, port);
					}
					catch (SocketException)
					{
						flag = true;
					}
				}
				if (!HasActiveListeners())
				{
					throw new InvalidOperationException(ResourceStrings.CryptoUtilities.V4A8Uws69(4564));
				}
				if (flag && !ignoreFailures)
				{
					StopProbes(closeResults: false);
					throw new InvalidOperationException(ResourceStrings.CryptoUtilities.V4A8Uws69(4564));
				}
				return this;
			}

			public ProbeScanner AddProbe(IPAddress address, int port)
			{
				// The request is added only after its constructor returns, so a throwing
				// constructor leaves the list unchanged. Duplicate address and port pairs are not
				// checked.
				ProbeRequest t = new ProbeRequest(this, address, port);
				m_MessageParameter.Add(t);
				return this;
			}

			/// <summary>
			/// Works like ProbeAllAddresses but limited to one address family. Any exception is
			/// stored as text in baseParameter, only the last one is kept, and the loop carries on.
			/// Listener activity is never checked here.
			/// </summary>
			public ProbeScanner AddProbesForFamily(int port, AddressFamily family)
			{
				AddressFamily addressFamilyFilter = family;
				IEnumerable<IPAddress> enumerable = from ip in GetLocalAddresses()
					where ip.AddressFamily == addressFamilyFilter
					select ip;
				foreach (IPAddress item in enumerable)
				{
					try
					{
						AddProbe(item, port);
					}
					catch (Exception ex)
					{
						baseParameter = ex.ToString();
					}
				}
				return this;
			}

			/// <summary>
			/// True if the object returned by any request's JAKPfMMJqQ reports IsListening, and
			/// false when the list is empty.
			/// </summary>
			public bool HasActiveListeners()
			{
				return m_MessageParameter.Any((ProbeRequest l) => l.JAKPfMMJqQ().IsListening());
			}

			/// <summary>
			/// When closeResults is true, gcBEmFwZxx is called first on every result of every
			/// request. ToArray copies each request's results before iterating, so changes to the
			/// underlying collection during those calls do not disturb the loop.
			/// </summary>
			public void StopProbes(bool closeResults)
			{
				if (closeResults)
				{
					foreach (ProbeRequest item in m_MessageParameter)
					{
						foreach (ProbeResult item2 in item.jhyPLphnph().ToArray())
						{
							item2.gcBEmFwZxx();
						}
					}
				}
				// All is used only to visit every element. The lambda always returns true, so no
				// request is skipped.
				m_MessageParameter.All(delegate(ProbeRequest l)
				{
					l.BZEP9f8drC(true);
					return true;
				});
				// Blocks, polling every 100 ms, until no request still reports listening. Only
				// then is the list cleared.
				while (m_MessageParameter.Any((ProbeRequest l) => l.JAKPfMMJqQ().IsListening()))
				{
					Thread.Sleep(100);
				}
				m_MessageParameter.Clear();
			}

			/// <summary>
			/// Sums e0CPCUTua0 over all requests. The result is 0 when there are none.
			/// </summary>
			public int GetTotalWeight()
			{
				return m_MessageParameter.Sum((ProbeRequest l) => l.e0CPCUTua0());
			}

			/// <summary>
			/// Raises AddressFound with this scanner as the sender, but only when at least one
			/// handler is subscribed.
			/// </summary>
			internal void OnAddressFound(AddressFoundArgs args)
			{
				if (m_IdentifierParameter != null)
				{
					m_IdentifierParameter(this, args);
				}
			}

			/// <summary>
			/// The request argument is not passed on; only the result reaches the _ReaderParameter
			/// handlers.
			/// </summary>
			internal void OnProbeStarted(ProbeRequest request, ProbeResult result)
			{
				if (_ReaderParameter != null)
				{
					_ReaderParameter(this, result);
				}
			}

			internal void OnProbeCompleted(ProbeRequest request, ProbeResult result)
			{
				if (visitorParameter != null)
				{
					visitorParameter(this, result);
				}
			}
		}

		/// <summary>
		/// TcpListener subclass that exposes the base class's protected Active flag through
		/// IsListening.
		/// </summary>
		internal class ProbeListener : TcpListener
		{
			public ProbeListener(IPEndPoint endPoint)
				: base(endPoint)
			{
			}

			public ProbeListener(IPAddress address, int port)
				: base(address, port)
			{
			}

			public bool IsListening()
			{
				return Active;
			}
		}

		/// <summary>
		/// Matches CoreFoundation's CFRange layout of two pointer-sized fields and is passed by
		/// value to CFStringGetCharacters. Location and GetLength narrow back to int with ToInt32,
		/// which throws OverflowException in a 64-bit process if the stored value exceeds the int
		/// range.
		/// </summary>
		internal struct CFRange
		{
			private readonly IntPtr _TestsParameter;

			private readonly IntPtr m_AuthenticationParameter;

			public int Location
			{
				get
				{
					return _TestsParameter.ToInt32();
				}
			}

			public int GetLength()
			{
				return m_AuthenticationParameter.ToInt32();
			}

			/// <summary>
			/// In a 32-bit process, new IntPtr(long) throws OverflowException for values outside
			/// the int range.
			/// </summary>
			public CFRange(long location, long length)
			{
				_TestsParameter = new IntPtr(location);
				m_AuthenticationParameter = new IntPtr(length);
			}
		}

		/// <summary>
		/// P/Invoke bindings into macOS IOKit and CoreFoundation, loaded by absolute framework
		/// paths, so these calls can only resolve on macOS.
		/// </summary>
		internal class NativeMacMethods
		{
			private const string m_RequestParameter = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

			private const string policyParameter = "/System/Library/Frameworks/IOKit.framework/IOKit";

			private static bool m_SchemaParameter;

			private static string m_IteratorParameter = "";

			private static object _MockParameter = new object();

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit")]
			private static extern uint IOServiceGetMatchingService(uint masterPort, nint matching);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit")]
			private static extern nint IOServiceMatching(string name);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit")]
			private static extern nint IORegistryEntryCreateCFProperty(uint entry, nint key, nint allocator, uint options);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit")]
			private static extern int IOObjectRelease(uint obj);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode)]
			private static extern nint CFStringCreateWithCharacters(nint allocator, string chars, int numChars);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode)]
			private static extern nint CFStringGetCharacters(nint theString, CFRange range, nint buffer);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode)]
			private static extern nint CFStringGetCharactersPtr(nint theString);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation")]
			public static extern uint CFGetTypeID(nint cf);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation")]
			public static extern uint CFStringGetTypeID();

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode)]
			private static extern int CFStringGetLength(nint theString);

			/// <summary>
			/// Creates a CoreFoundation string from the UTF-16 characters of value using the
			/// default allocator. Because value.Length is read, value must not be null. Under the
			/// CoreFoundation Create rule, the caller owns the returned reference.
			/// </summary>
			public static nint CreateCFString(string value)
			{
				return CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);
			}
		}

		internal partial class ConfigKeys
		{
			/// <summary>
			/// None of these static strings has an initializer, so each one stays null until
			/// something assigns it.
			/// </summary>
			internal static string interceptorParameter;

			internal static string _ModelParameter;

			internal static string _BridgeParameter;

			internal static string _ContextParameter;

			internal static string m_DecoratorParameter;

			internal static string m_MapperParameter;

			internal static string fieldParameter;

			internal static string workerParameter;

			internal static string paramParameter;

			internal static string _ErrorParameter;

			internal static string _RecordParameter;

			internal static string m_QueueParameter;

			internal static string statusParameter;

			internal static string _ObjectParameter;

			internal static string configurationParameter;

			internal static string _InstanceParameter;

			internal static string _ClientParameter;

			internal static string _WatcherParameter;

			internal static string adapterParameter;

			internal static string m_ImporterParameter;

			internal static string m_TemplateParameter;

			internal static string _AdvisorParameter;

			internal static string m_ConfigParameter;

			internal static string _IssuerParameter;

			internal static string _IndexerParameter;

			internal static string m_ListParameter;

			internal static string _FilterParameter;

			internal static string _ExpressionParameter;

			internal static string _CandidateParameter;

			internal static string _ExporterParameter;

			internal static string ruleParameter;

			internal static string roleParameter;

			internal static string m_RepositoryParameter;

			internal static string definitionParameter;

			internal static string _AlgoParameter;

			internal static string infoParameter;

			internal static string _SetterParameter;

			internal static string _ObserverParameter;

			internal static string factoryParameter;

			internal static string singletonParameter;
		}
	}
}
