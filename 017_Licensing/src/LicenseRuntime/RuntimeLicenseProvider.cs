/*
 * Binds one port on the machine's local addresses through a group of listeners, and also holds
 * macOS CoreFoundation and IOKit bindings, a table of strings set by a static constructor, and a
 * set of license state defaults. ListenOnAll and ListenOnFamily take the unicast addresses of up
 * interfaces from GetLocalAddresses, ranked by GetAddressPriority. They add one Vl0XZaZu4AuPk6HbD7
 * per address to publisherState, the list that IsActive, Stop and GetConnectionCount all read.
 * OnStatusChanged, OnConnectionOpened and OnConnectionClosed raise the group's events with the
 * group as sender. Stop undoes the listen calls: it shuts listeners down, waits until none reports
 * active and empties the list for later listen calls.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace LicenseRuntime
{
    internal partial class RuntimeLicenseProvider : LicenseProvider
    {
        internal partial class ListenerGroup
        {
            /// <summary>
            /// StatusChanged keeps its handlers in m_MerchantState through a lock-free
            /// compare-and-swap loop, and OnStatusChanged reads that same field.
            /// </summary>
            public event EventHandler<wFocFIp3kgEoi5YROt> StatusChanged
            {
                add
                {
                    EventHandler<wFocFIp3kgEoi5YROt> current = m_MerchantState;
                    EventHandler<wFocFIp3kgEoi5YROt> previous;
                    // Each pass builds a combined delegate from a snapshot and swaps it in only if
                    // m_MerchantState still holds that snapshot. If another thread changed the
                    // field in the meantime, CompareExchange returns the newer value and the loop
                    // retries with it, so no concurrent subscription is lost.
                    do
                    {
                        previous = current;
                        EventHandler<wFocFIp3kgEoi5YROt> combined = (EventHandler<wFocFIp3kgEoi5YROt>) Delegate.Combine(previous, value);
                        current = Interlocked.CompareExchange(ref m_MerchantState, combined, previous);
                    }
                    while ((object) current != (object) previous);
                }
                remove
                {
                    EventHandler<wFocFIp3kgEoi5YROt> current = m_MerchantState;
                    EventHandler<wFocFIp3kgEoi5YROt> previous;
                    // This uses the same retry loop as add. Delegate.Remove returns null once the
                    // last handler is gone, which leaves the field null so that OnStatusChanged
                    // skips the call. Removing a handler that is not subscribed leaves the list as
                    // it was.
                    do
                    {
                        previous = current;
                        EventHandler<wFocFIp3kgEoi5YROt> reduced = (EventHandler<wFocFIp3kgEoi5YROt>) Delegate.Remove(previous, value);
                        current = Interlocked.CompareExchange(ref m_MerchantState, reduced, previous);
                    }
                    while ((object) current != (object) previous);
                }
            }

            /// <summary>
            /// Scores an address for the descending sort in GetLocalAddresses. Loopback, IPv4 or
            /// IPv6, scores 300. Other IPv4 scores 1100, except 169.254.x.x, which drops to 0, and
            /// other IPv6 stays at 1000. A score above 500 gains 1000 more when the address belongs
            /// to the first up interface that has a gateway, so IPv4 on that interface scores 2100
            /// and IPv6 there scores 2000.
            /// </summary>
            private int GetAddressPriority(IPAddress address)
            {
                int priority = 1000;
                if (IPAddress.IsLoopback(address))
                {
                    priority = 300;
                }
                else if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    priority += 100;
                    // Leading bytes 169 and 254 mark an IPv4 link-local address, which ranks below
                    // everything else, loopback included.
                    if (address.GetAddressBytes().Take(2).SequenceEqual(new byte[] {169, 254}))
                    {
                        priority = 0;
                    }
                }

                // Only loopback and link-local addresses fall at or below 500, so only they skip
                // the interface scan.
                if (priority > 500)
                {
                    foreach (NetworkInterface networkInterface in GetActiveInterfaces())
                    {
                        IPInterfaceProperties properties = networkInterface.GetIPProperties();
                        // Only the first up interface with any gateway is checked, because both
                        // branches break, so an address on a second gateway interface gets no
                        // bonus.
                        if (properties.GatewayAddresses.Any())
                        {
                            if (!properties.UnicastAddresses.Any((ua) => (ua.Address.Equals(address))))
                            {
                                break;
                            }

                            priority = priority + 1000;
                            break;
                        }
                    }
                }

                return priority;
            }

            /// <summary>
            /// Returns up interfaces, or an empty sequence when GetAllNetworkInterfaces throws
            /// NetworkInformationException, in which case GetAddressPriority keeps its base score.
            /// </summary>
            private static IEnumerable<NetworkInterface> GetActiveInterfaces()
            {
                try
                {
                    return NetworkInterface.GetAllNetworkInterfaces().Where((ni) => (ni.OperationalStatus == OperationalStatus.Up));
                }
                catch (NetworkInformationException)
                {
                    return Enumerable.Empty<NetworkInterface>();
                }
            }

            /// <summary>
            /// Gathers unicast addresses from every up interface, drops duplicates by IPAddress
            /// equality, and returns a materialized list with the highest score first.
            /// OrderByDescending is stable, so addresses with equal scores keep the order the
            /// interfaces reported them in. GetSortKey rescans the interfaces once per address.
            /// </summary>
            public IEnumerable<IPAddress> GetLocalAddresses()
            {
                List<IPAddress> addresses = new List<IPAddress>();
                // A NetworkInformationException thrown here is not caught and reaches the caller.
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().Where((nic) => (nic.OperationalStatus == OperationalStatus.Up)))
                {
                    foreach (UnicastIPAddressInformation ua in nic.GetIPProperties().UnicastAddresses)
                    {
                        if (!addresses.Contains(ua.Address))
                        {
                            addresses.Add(ua.Address);
                        }
                    }
                }

                return addresses.OrderByDescending(GetSortKey).ToList();
            }

            /// <summary>
            /// Adds a listener on one port for each local address, starting with the best-ranked.
            /// Only SocketException is caught per address; any other exception ends the loop and
            /// propagates, and the listeners already added stay in publisherState. The method
            /// returns this for chaining.
            /// </summary>
            public ListenerGroup ListenOnAll(int port, bool ignoreFailures = true)
            {
                IEnumerable<IPAddress> addresses = GetLocalAddresses();
                bool failed = false;
                foreach (IPAddress ip in addresses)
                {
                    try
                    {
                        AddListener(ip, port);
                    }
                    catch (SocketException)
                    {
                        failed = true;
                    }
                }

                // This throws whatever ignoreFailures says, unless some listener in
                // publisherState, possibly one from an earlier call, reports active.
                if (!IsActive())
                {
                    throw new InvalidOperationException(dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3184));
                }

                // In strict mode a single failed address is enough to fail: listeners that did
                // start are stopped without closing their connections, and the same lookup
                // argument as above supplies the message.
                if (failed && !ignoreFailures)
                {
                    Stop(false);
                    throw new InvalidOperationException(dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3184));
                }

                return this;
            }

            /// <summary>
            /// Constructs a listener tied to this group and only then adds it, so if the
            /// constructor throws, nothing is added. Nothing checks for an existing entry with the
            /// same address and port.
            /// </summary>
            public ListenerGroup AddListener(IPAddress address, int port)
            {
                Vl0XZaZu4AuPk6HbD7 listener = new Vl0XZaZu4AuPk6HbD7(this, address, port);
                publisherState.Add(listener);
                return this;
            }

            /// <summary>
            /// Works like ListenOnAll restricted to one address family, but catches every exception
            /// type, never throws for a failed address and does not check whether any listener
            /// became active.
            /// </summary>
            public ListenerGroup ListenOnFamily(int port, AddressFamily addressFamily)
            {
                IEnumerable<IPAddress> ips = GetLocalAddresses().Where((ip) => (ip.AddressFamily == addressFamily));
                foreach (IPAddress ip in ips)
                {
                    try
                    {
                        AddListener(ip, port);
                    }
                    catch (Exception e)
                    {
                        // Only the text of the latest failure survives, because each failure
                        // overwrites the one before it.
                        m_StateState = e.ToString();
                    }
                }

                return this;
            }

            /// <summary>
            /// True once any listener's vK9iDb467W() reports active; false for an empty group.
            /// </summary>
            public bool IsActive()
            {
                return publisherState.Any((listener) => (listener.vK9iDb467W().IsActive()));
            }

            /// <summary>
            /// closeConnections decides whether open channels are closed before the listeners are
            /// stopped.
            /// </summary>
            public void Stop(bool closeConnections)
            {
                if (closeConnections)
                {
                    foreach (Vl0XZaZu4AuPk6HbD7 item in publisherState)
                    {
                        // ToArray copies the channels first, so the loop does not walk the live
                        // collection while it calls jNvIbxeBiK on each channel.
                        foreach (K9r14i7pFCutAFOnBf channel in item.X9iiKAGAb0().ToArray())
                        {
                            channel.jNvIbxeBiK();
                        }
                    }
                }

                // All serves only to visit each listener; the lambda always returns true, so
                // short-circuiting never skips one.
                publisherState.All((listener) =>
                {
                    listener.mdxiRpUPIY(true);
                    return true;
                });

                // Polls every 100 ms with no time limit, so Stop blocks the calling thread until
                // no listener reports active.
                while (publisherState.Any((listener) => (listener.vK9iDb467W().IsActive())))
                {
                    Thread.Sleep(100);
                }

                // Clearing only after the wait lets IsActive and GetConnectionCount still see the
                // listeners while they shut down.
                publisherState.Clear();
            }

            /// <summary>
            /// Sums yDGi8nvnZj() over all listeners; an empty group gives 0.
            /// </summary>
            public int GetConnectionCount()
            {
                return publisherState.Sum((listener) => (listener.yDGi8nvnZj()));
            }

            internal void OnStatusChanged(wFocFIp3kgEoi5YROt args)
            {
                // Reading the field once into a local means that a concurrent unsubscribe between
                // the null check and the call cannot turn it into a null invocation.
                EventHandler<wFocFIp3kgEoi5YROt> handler = m_MerchantState;
                if (handler != null)
                {
                    handler(this, args);
                }
            }

            /// <summary>
            /// Raises the handlers in _InterpreterState with the group as sender and the channel as
            /// argument, using the same single read of the field.
            /// </summary>
            internal void OnConnectionOpened(Vl0XZaZu4AuPk6HbD7 listener, K9r14i7pFCutAFOnBf channel)
            {
                EventHandler<K9r14i7pFCutAFOnBf> handler = _InterpreterState;
                if (handler != null)
                {
                    handler(this, channel);
                }
            }

            /// <summary>
            /// Raises the handlers in managerState for closed channels, with the same sender,
            /// argument and single-read pattern.
            /// </summary>
            internal void OnConnectionClosed(Vl0XZaZu4AuPk6HbD7 listener, K9r14i7pFCutAFOnBf channel)
            {
                EventHandler<K9r14i7pFCutAFOnBf> handler = managerState;
                if (handler != null)
                {
                    handler(this, channel);
                }
            }

            /// <summary>
            /// Key selector for OrderByDescending in GetLocalAddresses.
            /// </summary>
            private int GetSortKey(IPAddress address)
            {
                return GetAddressPriority(address);
            }
        }

        /// <summary>
        /// TcpListener subclass that makes the protected Active flag public; TcpListener sets the
        /// flag on Start and clears it on Stop.
        /// </summary>
        internal class ActiveTcpListener : TcpListener
        {
            public ActiveTcpListener(IPEndPoint endPoint) : base(endPoint)
            {
                // The base TcpListener constructor has already run when this call is made, and the
                // call comes before anything else in the body.
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
            }

            public ActiveTcpListener(IPAddress address, int port) : base(address, port)
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
            }

            public bool IsActive()
            {
                return base.Active;
            }
        }

        /// <summary>
        /// Managed layout of CoreFoundation's CFRange, which holds two CFIndex values. CFIndex is a
        /// signed pointer-sized integer, so IntPtr fields keep the struct the right size on both
        /// 32-bit and 64-bit processes when it is passed by value to CFStringGetCharacters.
        /// </summary>
        internal struct CFRange
        {
            private readonly IntPtr factoryState;
            private readonly IntPtr descriptorState;

            /// <summary>
            /// Location and GetLength narrow to int with IntPtr.ToInt32, which throws
            /// OverflowException in a 64-bit process when the stored value is outside the int
            /// range. For example, CFRange(5, 10) reads back as Location 5 and GetLength 10.
            /// </summary>
            public int Location
            {
                get { return factoryState.ToInt32(); }
            }

            public int GetLength()
            {
                return descriptorState.ToInt32();
            }

            /// <summary>
            /// In a 32-bit process, new IntPtr(long) throws OverflowException for values outside
            /// the int range.
            /// </summary>
            public CFRange(long location, long length)
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
                factoryState = new IntPtr(location);
                descriptorState = new IntPtr(length);
            }
        }

        /// <summary>
        /// P/Invoke bindings to IOKit and CoreFoundation at their fixed macOS framework paths.
        /// These libraries exist only on macOS, and DllImport resolves them at the first call, so
        /// elsewhere that call throws DllNotFoundException.
        /// </summary>
        internal class MacInterop
        {
            private static bool m_RegistryState = false;
            private static string _AnnotationState = "";
            private static object initializerState = new object();
            /// <summary>
            /// These two path constants repeat the literals written into the DllImport attributes
            /// below.
            /// </summary>
            private const string connectionState = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
            private const string m_PredicateState = "/System/Library/Frameworks/IOKit.framework/IOKit";

            /// <summary>
            /// Returns the first service that matches, or 0 when none does. IOKit consumes one
            /// reference to the matching dictionary, so the caller must not release it again, and
            /// the caller must pass a nonzero result to IOObjectRelease.
            /// </summary>
            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
            private static extern uint IOServiceGetMatchingService(uint masterPort, IntPtr matching);

            /// <summary>
            /// Builds a matching dictionary for a service class name, normally handed straight to
            /// IOServiceGetMatchingService, which takes it over.
            /// </summary>
            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
            private static extern IntPtr IOServiceMatching(string name);

            /// <summary>
            /// Copies a registry property for a CF key. The result follows CoreFoundation's Create
            /// rule, so the caller owns it; it is IntPtr.Zero when the property is absent.
            /// </summary>
            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
            private static extern IntPtr IORegistryEntryCreateCFProperty(uint entry, IntPtr key, IntPtr allocator, uint options);

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
            private static extern int IOObjectRelease(uint obj);

            /// <summary>
            /// CharSet.Unicode marshals the managed string as UTF-16, which matches the UniChar
            /// units that numChars counts.
            /// </summary>
            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation",
                CharSet = CharSet.Unicode, EntryPoint = "CFStringCreateWithCharacters")]
            private static extern IntPtr CFStringCreateWithCharacters(IntPtr allocator, string chars, int numChars);

            /// <summary>
            /// Copies the characters in range into a buffer the caller supplies, which must hold at
            /// least the range length in UTF-16 units, 2 bytes each.
            /// </summary>
            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation",
                CharSet = CharSet.Unicode, EntryPoint = "CFStringGetCharacters")]
            private static extern IntPtr CFStringGetCharacters(IntPtr theString, CFRange range, IntPtr buffer);

            /// <summary>
            /// Returns a direct pointer to the string's internal UTF-16 storage, or null when it is
            /// not stored that way; the caller then has to copy with CFStringGetCharacters.
            /// </summary>
            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation",
                CharSet = CharSet.Unicode, EntryPoint = "CFStringGetCharactersPtr")]
            private static extern IntPtr CFStringGetCharactersPtr(IntPtr theString);

            /// <summary>
            /// Counts UTF-16 code units, the same unit that a CFRange length uses.
            /// </summary>
            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation",
                CharSet = CharSet.Unicode, EntryPoint = "CFStringGetLength")]
            private static extern int CFStringGetLength(IntPtr theString);

            /// <summary>
            /// Comparing CFGetTypeID(obj) with CFStringGetTypeID() shows whether a CF object, such
            /// as a registry property, is a string before it is read as one.
            /// </summary>
            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
            public static extern uint CFGetTypeID(IntPtr cf);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
            public static extern uint CFStringGetTypeID();

            /// <summary>
            /// Creates a new CFString with the default allocator, IntPtr.Zero, and the caller owns
            /// it. value.Length counts UTF-16 units, so an emoji made of a surrogate pair counts as
            /// 2, as CoreFoundation expects. A null value throws NullReferenceException.
            /// </summary>
            public static IntPtr CreateCFString(string value)
            {
                return CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);
            }

            public MacInterop()
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
            }

            static MacInterop()
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
            }
        }

        /// <summary>
        /// Holds strings that the static constructor assigns once, each from iBev22u43 with its own
        /// integer argument. The runtime runs that constructor before any field is first read.
        /// </summary>
        internal class LicenseStrings
        {
            internal static string issuerState;
            internal static string m_ConfigState;
            internal static string _WorkerState;
            internal static string _ComparatorState;
            internal static string producerState;
            internal static string roleState;
            internal static string attrState;
            internal static string _SingletonState;
            internal static string m_TestsState;
            internal static string _DecoratorState;
            internal static string _FacadeState;
            internal static string fieldState;
            internal static string queueState;
            internal static string _CustomerState;
            internal static string _WriterState;
            internal static string m_AlgoState;
            internal static string orderState;
            internal static string _CallbackState;
            internal static string poolState;
            internal static string testState;
            internal static string _RefState;
            internal static string m_ObjectState;
            internal static string _IndexerState;
            internal static string _ProccesorState;
            internal static string _StrategyState;
            internal static string m_TemplateState;
            internal static string proxyState;
            internal static string m_ExporterState;
            internal static string _ServerState;
            internal static string _DispatcherState;
            internal static string m_FilterState;
            internal static string listenerState;
            internal static string m_ConfigurationState;
            internal static string m_TokenState;
            internal static string m_CandidateState;
            internal static string _PageState;
            internal static string policyState;
            internal static string utilsState;
            internal static string rulesState;
            internal static string m_GlobalState;

            public LicenseStrings()
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
            }

            static LicenseStrings()
            {
                // This call runs before any of the lookups below.
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
                issuerState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3496);
                m_ConfigState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3542);
                _WorkerState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3558);
                _ComparatorState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3608);
                producerState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3648);
                roleState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3686);
                attrState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3718);
                _SingletonState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3756);
                m_TestsState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3798);
                _DecoratorState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3840);
                _FacadeState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3878);
                fieldState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3916);
                queueState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3962);
                _CustomerState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(3996);
                _WriterState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4058);
                m_AlgoState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4090);
                orderState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4116);
                _CallbackState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4146);
                poolState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4170);
                testState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4208);
                _RefState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4240);
                m_ObjectState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4282);
                _IndexerState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4318);
                _ProccesorState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4356);
                _StrategyState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4390);
                m_TemplateState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4426);
                proxyState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4454);
                m_ExporterState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4460);
                _ServerState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4466);
                _DispatcherState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4472);
                m_FilterState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(1806);
                listenerState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(1812);
                m_ConfigurationState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4478);
                m_TokenState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4484);
                m_CandidateState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4490);
                _PageState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4496);
                policyState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4502);
                utilsState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4508);
                rulesState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4514);
                m_GlobalState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4522);
            }
        }

        internal partial class LicenseState
        {
            /// <summary>
            /// Field initializers run before the constructor body, so both timestamps hold the
            /// local construction time. They come from two separate DateTime.Now reads, so they can
            /// differ by a few ticks.
            /// </summary>
            internal DateTime iteratorState = DateTime.Now;
            internal DateTime m_BroadcasterState = DateTime.Now;
            internal DateTime _SchemaState = new DateTime(1700, 1, 1);
            internal int _ContextState = 0;
            internal int definitionState = 0;
            /// <summary>
            /// m_SetterState starts at 1 while the other counters start at 0, and _ValueState
            /// starts true.
            /// </summary>
            internal int m_SetterState = 1;
            internal ulong _ParserState = 0;
            internal int _WatcherState = 0;
            internal string requestState = "";
            internal bool _ValueState = true;
            internal string m_ParamState = "";
            internal string tagState = "";
            private string m_ClientState = "";

            public LicenseState()
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
            }
        }
    }
}
