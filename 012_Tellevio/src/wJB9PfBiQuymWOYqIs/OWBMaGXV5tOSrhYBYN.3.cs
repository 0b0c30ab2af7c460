using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections.Generic;
using wJB9PfBiQuymWOYqIs;

namespace wJB9PfBiQuymWOYqIs
{
    internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
    {
        internal partial class CPCVKuLIWMlFMnTl8G : IDisposable
        {
            private void StartPolling()
            {
                // At most one polling thread at a time; PollLoop clears the field on exit so a
                // later call can start a new one.
                if (m_PropertyDic != null)
                    return;
                m_PropertyDic = new Thread(new ParameterizedThreadStart(this.PollLoop));
                // A background thread does not keep the process alive.
                m_PropertyDic.IsBackground = true;
                m_PropertyDic.Start();
            }

            public OWBMaGXV5tOSrhYBYN.CPCVKuLIWMlFMnTl8G Disconnect()
            {
                // Calling this again is harmless, and it returns this for chaining.
                if (this.serverDic == null)
                    return this;
                this.serverDic.tX0VzB3Ecn();
                this.serverDic = null;
                return this;
            }

            public OWBMaGXV5tOSrhYBYN.kY8O2GgUwYRokbXwhE GetConnection() => this.serverDic;

            private void PollLoop(object state)
            {
                while (!this.yun65o3b78())
                {
                    // Exceptions from one pass are swallowed so polling keeps going until the loop
                    // condition ends it.
                    try
                    {
                        this.PollOnce();
                    }
                    catch
                    {
                    }
                    Thread.Sleep(this.Eib6txx34U());
                }
                this.m_PropertyDic = null;
            }

            private void PollOnce()
            {
                // Skips the pass when there is no connection or JYr6GJYv65 returns false.
                if (this.serverDic == null || !this.serverDic.JYr6GJYv65())
                    return;
                this.serverDic.kK0VoPARHL(new Action<OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE>(this.HandleMessage));
            }

            public void HandleMessage(OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE message)
            {
                // While a waiter is armed, exactly one message is kept for it and not passed to
                // paramDic. The flag is cleared so later messages go to the handler again.
                if (this.descriptorDic)
                {
                    this.descriptorDic = false;
                    this._IndexerDic = message;
                }
                else if (this.paramDic != null)
                    this.paramDic(this, message);
            }

            public OWBMaGXV5tOSrhYBYN.kY8O2GgUwYRokbXwhE GetServerConnection() => this.serverDic;

            public OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE WaitForMessage(int timeoutSeconds)
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                this._IndexerDic = null;
                // The slot is cleared and armed before polling starts. A timeout of zero or less
                // returns at once, normally null.
                this.descriptorDic = true;
                while (this._IndexerDic == null && stopwatch.Elapsed.TotalSeconds < (double)timeoutSeconds)
                    Thread.Sleep(10);
                this.descriptorDic = false;
                return this._IndexerDic;
            }

            public OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE SendAndWait(byte[] data, int timeoutSeconds)
            {
                // The slot is armed before Send, so a reply that arrives before the wait loop
                // starts is still captured.
                this._IndexerDic = null;
                this.descriptorDic = true;
                this.Send(data);
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                while (this._IndexerDic == null && stopwatch.Elapsed.TotalSeconds < (double)timeoutSeconds)
                    Thread.Sleep(10);
                // Returns null on timeout. The flag is cleared in that case, so the next message,
                // even a late one, is forwarded to paramDic.
                this.descriptorDic = false;
                return this._IndexerDic;
            }

            public void Send(byte[] data) => this.serverDic.Qjj6UMiqwc(data);

            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    // expressionDic is set only after cleanup succeeds. If dHH6Iroan3 throws, the
                    // outer catch leaves the flag false and a later Dispose tries again.
                    if (this.expressionDic)
                        return;
                    this.dHH6Iroan3(true);
                    if (this.serverDic != null)
                    {
                        try
                        {
                            this.serverDic.tX0VzB3Ecn();
                        }
                        catch
                        {
                        }
                        this.serverDic = null;
                    }
                    this.expressionDic = true;
                }
                catch
                {
                }
            }

            public void Dispose() => this.Dispose(true);
        }

        internal struct CFRange
        {
            /// <summary>
            /// IntPtr fields give the pointer-sized layout Core Foundation expects for a range.
            /// </summary>
            private readonly IntPtr location;
            private readonly IntPtr length;
            /// <summary>
            /// On a 64-bit process ToInt32 throws OverflowException when the value does not fit in
            /// an int.
            /// </summary>
            public int Location => this.location.ToInt32();

            public int GetLength() => this.length.ToInt32();

            public CFRange(long location, long length)
            {
                this.location = new IntPtr(location);
                this.length = new IntPtr(length);
            }
        }

        internal partial class cI0h2UkyYGiDw30wlW
        {
            private const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
            private const string IOKitLibrary = "/System/Library/Frameworks/IOKit.framework/IOKit";
            private static bool initialized = false;
            private static string cachedValue;
            private static object syncRoot;

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
            private static extern uint IOServiceGetMatchingService(uint masterPort, IntPtr matching);

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
            private static extern IntPtr IOServiceMatching(string name);

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
            private static extern IntPtr IORegistryEntryCreateCFProperty(
                uint entry,
                IntPtr key,
                IntPtr allocator,
                uint options);

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
            private static extern int IOObjectRelease(uint obj);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringCreateWithCharacters(
                IntPtr allocator,
                string chars,
                int numChars);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringGetCharacters(
                IntPtr theString,
                OWBMaGXV5tOSrhYBYN.CFRange range,
                IntPtr buffer);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringGetCharactersPtr(IntPtr theString);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
            public static extern uint CFGetTypeID(IntPtr cf);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
            public static extern uint CFStringGetTypeID();

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
            private static extern int CFStringGetLength(IntPtr theString);

            /// <summary>
            /// The character count is the number of UTF-16 code units in value, and a null value
            /// throws. Under Core Foundation's Create rule the caller owns the returned string and
            /// must release it.
            /// </summary>
            public static IntPtr CreateCFString(string value) => CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);
        }

        internal class TcpServer
        {
            public string LastError = string.Empty;
            private List<OWBMaGXV5tOSrhYBYN.fgLUy01NmaTeUUS3oB> listeners;

            public TcpServer() => this.listeners = new List<OWBMaGXV5tOSrhYBYN.fgLUy01NmaTeUUS3oB>();

            public event EventHandler<OWBMaGXV5tOSrhYBYN.kY8O2GgUwYRokbXwhE> ClientConnected;

            public event EventHandler<OWBMaGXV5tOSrhYBYN.kY8O2GgUwYRokbXwhE> ClientDisconnected;

            public event EventHandler<OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE> MessageReceived;

            /// <summary>
            /// Scores an address for ordering, higher is preferred. For example, an IPv4 address
            /// held by the first gateway interface scores 2100, another IPv4 address 1100, a
            /// non-loopback IPv6 address 1000 (2000 on that interface), loopback 300 and an IPv4
            /// 169.254.x.x address 0.
            /// </summary>
            private int GetAddressRank(IPAddress address)
            {
                int rank = 1000;
                if (IPAddress.IsLoopback(address))
                    rank = 300;
                else if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    rank += 100;
                    if (address.GetAddressBytes().Take<byte>(2).SequenceEqual<byte>(new byte[2]
                    {
                        (byte) 169,
                        (byte) 254
                    }))
                        rank = 0;
                }
                // Only addresses still above 500 get the gateway bonus, so loopback and link-local
                // never do.
                if (rank > 500)
                {
                    foreach (NetworkInterface networkInterface in OWBMaGXV5tOSrhYBYN.TcpServer.GetActiveInterfaces())
                    {
                        IPInterfaceProperties ipProperties = networkInterface.GetIPProperties();
                        // Only the first active interface that has a gateway is examined. Both
                        // branches break, so addresses on later gateway interfaces get no bonus.
                        if (ipProperties.GatewayAddresses.Any<GatewayIPAddressInformation>())
                        {
                            if (ipProperties.UnicastAddresses.Any<UnicastIPAddressInformation>(u => u.Address.Equals((object)address)))
                            {
                                rank += 1000;
                                break;
                            }
                            break;
                        }
                    }
                }
                return rank;
            }

            private static IEnumerable<NetworkInterface> GetActiveInterfaces()
            {
                try
                {
                    return NetworkInterface.GetAllNetworkInterfaces().Where<NetworkInterface>(ni => ni.OperationalStatus == OperationalStatus.Up);
                }
                catch (NetworkInformationException)
                {
                    return Enumerable.Empty<NetworkInterface>();
                }
            }

            public IEnumerable<IPAddress> GetLocalAddresses()
            {
                List<IPAddress> addresses = new List<IPAddress>();
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().Where<NetworkInterface>(nic => nic.OperationalStatus == OperationalStatus.Up))
                {
                    foreach (UnicastIPAddressInformation unicastAddress in nic.GetIPProperties().UnicastAddresses)
                    {
                        // The same address can appear on more than one interface; it is bound only
                        // once.
                        if (!addresses.Contains(unicastAddress.Address))
                            addresses.Add(unicastAddress.Address);
                    }
                }
                // OrderByDescending is stable, so equally ranked addresses keep the order in which
                // the interfaces listed them.
                return addresses.OrderByDescending<IPAddress, int>(new Func<IPAddress, int>(this.RankAddress)).ToList<IPAddress>();
            }

            public OWBMaGXV5tOSrhYBYN.TcpServer Start(int port, bool ignoreBindErrors = true)
            {
                IEnumerable<IPAddress> ipAddresses = this.GetLocalAddresses();
                bool bindFailed = false;
                foreach (IPAddress address in ipAddresses)
                {
                    try
                    {
                        this.AddListener(address, port);
                    }
                    catch (SocketException)
                    {
                        bindFailed = true;
                    }
                }
                // Fails when no listener came up at all, whatever ignoreBindErrors says.
                if (!this.IsListening())
                    throw new InvalidOperationException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3816));
                if (bindFailed && !ignoreBindErrors)
                {
                    // Listeners that did start are stopped before throwing, but connected clients
                    // are left open.
                    this.Stop(false);
                    throw new InvalidOperationException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3816));
                }
                return this;
            }

            public OWBMaGXV5tOSrhYBYN.TcpServer AddListener(IPAddress address, int port)
            {
                // If the listener constructor throws, nothing is added to the list.
                this.listeners.Add(new OWBMaGXV5tOSrhYBYN.fgLUy01NmaTeUUS3oB(this, address, port));
                return this;
            }

            /// <summary>
            /// Unlike the other overload this never throws for bind errors and may return with
            /// nothing listening. Only the last error is kept in LastError, so check IsListening
            /// afterwards.
            /// </summary>
            public OWBMaGXV5tOSrhYBYN.TcpServer Start(int port, AddressFamily addressFamily)
            {
                foreach (IPAddress address in this.GetLocalAddresses().Where<IPAddress>(ip => ip.AddressFamily == addressFamily))
                {
                    try
                    {
                        this.AddListener(address, port);
                    }
                    catch (Exception ex)
                    {
                        this.LastError = ex.ToString();
                    }
                }
                return this;
            }

            public bool IsListening() => this.listeners.Any<OWBMaGXV5tOSrhYBYN.fgLUy01NmaTeUUS3oB>(l => l.lF1V8F017F().IsActive());

            public void Stop(bool disconnectClients)
            {
                if (disconnectClients)
                {
                    foreach (OWBMaGXV5tOSrhYBYN.fgLUy01NmaTeUUS3oB listener in this.listeners)
                    {
                        // The connections are copied to an array so the loop does not enumerate
                        // the live collection while each one is closed.
                        foreach (OWBMaGXV5tOSrhYBYN.kY8O2GgUwYRokbXwhE connection in listener.b03VcxaC2q().ToArray<OWBMaGXV5tOSrhYBYN.kY8O2GgUwYRokbXwhE>())
                            connection.tX0VzB3Ecn();
                    }
                }
                // The lambda always returns true, so All visits every listener rather than
                // stopping early.
                this.listeners.All<OWBMaGXV5tOSrhYBYN.fgLUy01NmaTeUUS3oB>(l =>
                {
                    l.bWRVum0Rsl(true);
                    return true;
                });
                // Blocks with no upper bound until every listener reports inactive, checking every
                // 100 ms.
                while (this.listeners.Any<OWBMaGXV5tOSrhYBYN.fgLUy01NmaTeUUS3oB>(l => l.lF1V8F017F().IsActive()))
                    Thread.Sleep(100);
                this.listeners.Clear();
            }

            public int GetConnectedClientCount() => this.listeners.Sum<OWBMaGXV5tOSrhYBYN.fgLUy01NmaTeUUS3oB>(l => l.RevVYQoILq());

            internal void OnMessageReceived(OWBMaGXV5tOSrhYBYN.UGGj9TyLMy5iCwZGiE message)
            {
                // Raised on the caller's thread; with no subscribers nothing happens.
                this.MessageReceived?.Invoke(this, message);
            }

            internal void OnClientConnected(OWBMaGXV5tOSrhYBYN.fgLUy01NmaTeUUS3oB listener, OWBMaGXV5tOSrhYBYN.kY8O2GgUwYRokbXwhE connection)
            {
                this.ClientConnected?.Invoke(this, connection);
            }

            internal void OnClientDisconnected(OWBMaGXV5tOSrhYBYN.fgLUy01NmaTeUUS3oB listener, OWBMaGXV5tOSrhYBYN.kY8O2GgUwYRokbXwhE connection)
            {
                this.ClientDisconnected?.Invoke(this, connection);
            }

            private int RankAddress(IPAddress address) => this.GetAddressRank(address);
        }

        internal class ExposedTcpListener : TcpListener
        {
            public ExposedTcpListener(IPEndPoint localEndPoint)
                : base(localEndPoint)
            {
            }

            public ExposedTcpListener(IPAddress localAddress, int port)
                : base(localAddress, port)
            {
            }

            /// <summary>
            /// Active is protected on TcpListener; this exposes it to IsListening and Stop.
            /// </summary>
            public bool IsActive() => this.Active;
        }
    }
}
