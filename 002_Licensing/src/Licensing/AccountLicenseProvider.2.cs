using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;

namespace Licensing
{
    internal partial class AccountLicenseProvider : LicenseProvider
    {
        internal partial class BroadcastSocket
        {
            /// <summary>
            /// Discovers all available IP addresses across operational network interfaces
            /// </summary>
            /// <returns>Enumerable collection of IPv4 and IPv6 addresses</returns>
            /// <remarks>
            /// Scans all network interfaces and collects active IP addresses.
            /// Only interfaces in "Up" status are included.
            /// Addresses are ordered by their score, highest first.
            /// </remarks>
            public IEnumerable<IPAddress> GetLocalAddresses()
            {
                var addresses = new List<IPAddress>();
                
                foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces().Where(ni => ni.OperationalStatus == OperationalStatus.Up))
                {
                    foreach (var unicastAddress in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        // An address seen on more than one interface is added once, and the first
                        // interface listed keeps it.
                        if (!addresses.Contains(unicastAddress.Address))
                        {
                            addresses.Add(unicastAddress.Address);
                        }
                    }
                }
                
                // OrderByDescending is stable, so addresses with equal scores keep their interface
                // order. ToList returns a snapshot rather than a lazy query.
                return addresses.OrderByDescending(ScoreAddress).ToList();
            }
            
            /// <summary>
            /// Creates listeners on all local addresses on specified port
            /// </summary>
            /// <param name="port">Port number for service binding</param>
            /// <param name="allowPartial">Fallback mode (true = continue, false = exception on partial failure)</param>
            /// <returns>Current instance for method chaining</returns>
            /// <remarks>
            /// Attempts to bind listeners to all available IP addresses.
            /// Fallback mode provides resilient binding even with partial failures.
            /// </remarks>
            public BroadcastSocket StartListening(int port, bool allowPartial = true)
            {
                var addresses = GetLocalAddresses();
                bool anyFailed = false;
                
                foreach (var currentIp in addresses)
                {
                    try
                    {
                        AddListener(currentIp, port);
                    }
                    catch (SocketException)
                    {
                        // Continue with other IPs if one fails (e.g., IPv6 not supported)
                        anyFailed = true;
                    }
                }
                
                // Verify at least one listener was created successfully
                if (!HasListeners())
                {
                    throw new InvalidOperationException("Failed to create any load-balanced listeners on the specified port");
                }
                
                // In strict mode, any failed address tears down every listener that did start,
                // without closing clients, and then throws.
                if (anyFailed && !allowPartial)
                {
                    StopListening(false);
                    throw new InvalidOperationException("Failed to create any load-balanced listeners on the specified port");
                }
                
                return this;
            }

            /// <summary>
            /// Creates a listener on specified endpoint
            /// </summary>
            /// <param name="address">IP address to bind to</param>
            /// <param name="port">Port number for service binding</param>
            /// <returns>Current instance for method chaining</returns>
            /// <remarks>
            /// Multiple listeners can be added.
            /// </remarks>
            public BroadcastSocket AddListener(IPAddress address, int port)
            {
                // The listener is constructed before it is stored. If the constructor throws, the
                // collection is left unchanged.
                var listener = new BroadcastListener(this, address, port);
                m_EventTag.Add(listener);
                return this;
            }
            
            
            /// <summary>
            /// Creates listeners on all local addresses of a specific address family
            /// </summary>
            /// <param name="port">Port number for service binding</param>
            /// <param name="family">Address family filter (IPv4 or IPv6)</param>
            /// <returns>Current instance for method chaining</returns>
            /// <remarks>
            /// Targeted binding to specific address family types.
            /// The last binding error is kept in _ComparatorTag.
            /// </remarks>
            public BroadcastSocket AddListenersForFamily(int port, AddressFamily family)
            {
                foreach (var currentIp in GetLocalAddresses().Where(ip => ip.AddressFamily == family))
                {
                    try
                    {
                        AddListener(currentIp, port);
                    }
                    catch (Exception error)
                    {
                        // Each failure overwrites the previous one, so only the last error is
                        // kept. No exception is raised even if no listener was added.
                        _ComparatorTag = error.ToString();
                    }
                }
                return this;
            }
            
            /// <summary>
            /// Gets whether any listener is currently running
            /// </summary>
            /// <returns>True if any listener is active, false otherwise</returns>
            /// <remarks>
            /// Checks the state of all bound TCP listeners to determine service status.
            /// </remarks>
            public bool HasListeners()
            {
                // A listener that was added but is not active does not count.
                return m_EventTag.Any(m => m.GetListener().IsActive());
            }
            
            /// <summary>
            /// Closes all listeners and shuts down the service
            /// </summary>
            /// <param name="closeClients">True to close connected clients first</param>
            /// <remarks>
            /// Stops all active listeners and releases network resources.
            /// Waits for all listeners to stop before clearing the collection.
            /// </remarks>
            public void StopListening(bool closeClients)
            {
                if (closeClients)
                {
                    foreach (var listener in m_EventTag)
                    {
                        // A copy is iterated so that changes to the subscriber collection during
                        // Close do not break the loop.
                        foreach (var sink in listener.GetSubscribers().ToArray())
                        {
                            sink.Close();
                        }
                    }
                }

                foreach (var listener in m_EventTag)
                {
                    listener.Stop(true);
                }
                
                // This polls every 100 ms with no timeout. The call blocks for as long as any
                // listener still reports active.
                while (m_EventTag.Any(m => m.GetListener().IsActive()))
                {
                    Thread.Sleep(100);
                }

                // The collection is cleared only after every listener has stopped. After this,
                // ConnectionCount returns 0 and HasListeners returns false.
                m_EventTag.Clear();
            }
            

            /// <summary>
            /// Gets the total number of connections across all listeners
            /// </summary>
            /// <returns>Total count of connected clients</returns>
            public int ConnectionCount() => m_EventTag.Sum(m => m.GetSubscriberCount());

            /// <summary>
            /// Raises the response event
            /// </summary>
            internal void RaiseResponse(ResponseMessage e) => dispatcherTag?.Invoke(this, e);
            
            /// <summary>
            /// Forwards client connection events from individual listeners
            /// </summary>
            internal void OnClientConnected(BroadcastListener listener, MessageSink evt) => interpreterTag?.Invoke(this, evt);
            
            /// <summary>
            /// Forwards client disconnection events from individual listeners
            /// </summary>
            internal void OnClientDisconnected(BroadcastListener listener, MessageSink evt) => _RegistryTag?.Invoke(this, evt);
            
            // Function to calculate IP address priority for sorting
            private int ScoreAddress(IPAddress ip) => GetAddressScore(ip);
        }
        internal class ActiveTcpListener : TcpListener
        {
            public ActiveTcpListener(IPEndPoint localEP) : base(localEP) { }
            public ActiveTcpListener(IPAddress localaddr, int port) : base(localaddr, port) { }

            /// <summary>
            /// This exposes the protected Active flag of TcpListener, which the status and shutdown
            /// loops rely on.
            /// </summary>
            public bool IsActive() => Active;
        }
        internal readonly struct StringRange
        {
            private readonly IntPtr _FieldTag;
            private readonly IntPtr schemaTag;

            /// <summary>
            /// The two pointer-sized fields are laid out in declared order, location then length,
            /// and the struct is passed by value to CFStringGetCharacters.
            /// </summary>
            public StringRange(long p, long l)
            {
                _FieldTag = new IntPtr(p);
                schemaTag = new IntPtr(l);
            }

            /// <summary>
            /// ToInt32 throws OverflowException on a 64-bit process if the stored value exceeds the
            /// int range.
            /// </summary>
            public int Location => _FieldTag.ToInt32();
            public int GetLength() => schemaTag.ToInt32();
        }
        internal class HardwareSerialReader
        {
            private const string containerTag = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
            private const string managerTag = "/System/Library/Frameworks/IOKit.framework/IOKit";

            [DllImport(managerTag, EntryPoint = "IOServiceGetMatchingService")]
            private static extern uint IOServiceGetMatchingService(uint masterPort, IntPtr matching);

            [DllImport(managerTag, EntryPoint = "IOServiceMatching")]
            private static extern IntPtr IOServiceMatching([MarshalAs(UnmanagedType.LPStr)] string name);

            [DllImport(managerTag, EntryPoint = "IORegistryEntryCreateCFProperty")]
            private static extern IntPtr IORegistryEntryCreateCFProperty(uint entry, IntPtr key, IntPtr allocator, uint options);

            [DllImport(managerTag, EntryPoint = "IOObjectRelease")]
            private static extern int IOObjectRelease(uint o);

            [DllImport(containerTag, EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringCreateWithCharacters(IntPtr alloc, [MarshalAs(UnmanagedType.LPWStr)] string chars, int numChars);

            [DllImport(containerTag, EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringGetCharacters(IntPtr theString, StringRange range, IntPtr buffer);

            [DllImport(containerTag, EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringGetCharactersPtr(IntPtr theString);

            [DllImport(containerTag, EntryPoint = "CFGetTypeID")]
            public static extern uint CFGetTypeID(IntPtr cf);

            [DllImport(containerTag, EntryPoint = "CFStringGetTypeID")]
            public static extern uint CFStringGetTypeID();

            [DllImport(containerTag, EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
            private static extern int CFStringGetLength(IntPtr str);




            /// <summary>
            /// creates a CFStringRef from a given string.
            /// </summary>
            public static IntPtr CreateCFString(string s)
            {
                // The length is s.Length in UTF-16 units, which matches
                // CFStringCreateWithCharacters. A null s throws before the native call.
                return CFStringCreateWithCharacters(IntPtr.Zero, s, s.Length);
            }




            /// <summary>
            /// Converts a CFStringRef to a C# string
            /// without dependents. CFString is not null terminated - nor should it be.
            /// </summary>
            private static unsafe string ReadCFString(IntPtr cfs)
            {
                // A zero reference yields null, which GetMachineSerial treats as a failed read.
                if (cfs == IntPtr.Zero)
                    return null;

                IntPtr addr;
                var length = CFStringGetLength(cfs);

                // calling CFStringGetCharactersPtr isn't guaranteed to work, but often will.
                addr = CFStringGetCharactersPtr(cfs);



                // This spans the whole string, from location 0 for length units.
                StringRange range = new StringRange(0, length);

                var n = IntPtr.Zero;
                if (addr == IntPtr.Zero)
                {
                    // Pull out all the characters - there should no nulls as CFString is not null terminated
                    n = Marshal.AllocCoTaskMem(length * 2);
                    CFStringGetCharacters(cfs, range, n);
                    addr = n;
                }

                // The characters are copied into a managed string before the buffer is freed. The
                // free must stay after this line.
                var str = new string((char*)addr, 0, length);

                // Only the buffer allocated here is freed. A pointer from CFStringGetCharactersPtr
                // belongs to the CFString and must not be freed.
                if (n != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(n);

                return str;
            }

            private static object m_QueueTag = new object();
            private static bool m_CallbackTag = false;
            private static string m_CustomerTag = "";

            public static string GetMachineSerial()
            {
                // The lock makes concurrent first callers run the native lookup only once. The
                // others wait and get the cached value.
                lock (m_QueueTag)
                {
                    if (m_CallbackTag)
                        return m_CustomerTag;
                    // The flag is set before the lookup is tried, so every later call returns the
                    // cached value, even the fixed fallback, and the lookup never runs again.
                    m_CallbackTag = true;
                    try
                    {
                        string s = string.Empty;

                        


                        // Zero is passed as the port argument, and the matching dictionary comes
                        // straight from IOServiceMatching.
                        var q = IOServiceGetMatchingService(0, IOServiceMatching("IOPlatformExpertDevice"));
                        if (q != 0)
                        {
                            var h = IORegistryEntryCreateCFProperty(q, CreateCFString("IOPlatformUUID"), IntPtr.Zero, 0);
                            if (h != IntPtr.Zero)
                                s = ReadCFString(h);
                            // The service object is released only when one was found.
                            IOObjectRelease(q);
                        }
                        
                        

                        m_CustomerTag = s;
                        // A null or empty result is thrown on purpose so that control moves to the
                        // diskutil fallback below.
                        if (m_CustomerTag == null || m_CustomerTag.Length == 0)
                            throw new Exception();

                        return s;
                    }
                    catch
                    {
                        try
                        {
                            System.Diagnostics.Process process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("/usr/sbin/diskutil")
                            {
                                Arguments = "info -plist /",
                                CreateNoWindow = true,
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                RedirectStandardInput = true,
                                UserName = Environment.UserName,
                                UseShellExecute = false
                            });
                            string left = process.StandardOutput.ReadToEnd();
                            // Standard error is read and discarded. A null output is treated as
                            // empty, so the key check below never sees null.
                            process.StandardError.ReadToEnd(); if (left == null) { left = ""; }
                            var key = "IOPlatformUUID";
                            if (left.IndexOf(key) >= 0)
                            {
                                string[] lines = left.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                // This takes the last space-separated token of the whole output,
                                // not of the line holding the key. It then strips quotes and line
                                // endings. For example, output ending in `"ABC"\n` yields ABC.
                                m_CustomerTag = lines[lines.Length - 1].Trim(new char[] { '"', '\r', '\n' });

                                return m_CustomerTag;
                            }
                        }
                        catch { }

                        // This value is reached when diskutil fails, throws, or its output lacks
                        // the key. It is cached like any other result.
                        m_CustomerTag = "ffffffff-ffff-ffff-ffff-ffffffffffff";
                        return m_CustomerTag;
                    }
                }
            }
        }
        internal class RegistryKeys
        {
            /// <summary>
            /// These fields are static and not readonly, so any code in the assembly can reassign
            /// them.
            /// </summary>
            internal static string _DecoratorTag = "jgw";
            internal static string m_FactoryTag = "SjV";
            internal static string _ProxyTag = "TMH";
            internal static string proccesorTag = "WHf";
            internal static string _ReaderTag = "kWa";
            internal static string tokenTag = "KsF";
            internal static string m_ProductTag = "htn";
            internal static string objectTag = "ZjK";
            internal static string m_GetterTag = "rqX";
            internal static string m_AttributeTag = "UET";
            internal static string _AlgoTag = "Taq";
            internal static string instanceTag = "Yhk";
            internal static string m_SystemTag = "VEr";
            internal static string exceptionTag = "bXV";
            internal static string _MapTag = "AtC";
            internal static string issuerTag = "frs";
            internal static string m_MessageTag = "HwP";
            internal static string publisherTag = "oeN";
            internal static string bridgeTag = "VVQ";
            internal static string _RulesTag = "yaA";
            internal static string _ImporterTag = "ret";
            internal static string m_BaseTag = "RYr";
            internal static string _StubTag = "eVO";
            internal static string expressionTag = "Lqc";
            internal static string refTag = "WUH";
            internal static string _PolicyTag = "sEV";
            internal static string m_PoolTag = "Cjt";
            internal static string m_ThreadTag = "RYU";
            internal static string m_StateTag = "jfK";
            internal static string m_StrategyTag = "vzM";
            internal static string m_ProducerTag = "uXn";
            internal static string _ListTag = "IsA";
            internal static string _TemplateTag = "YIS";
            internal static string taskTag = "bfy";
            internal static string m_ExporterTag = "kSi";
            internal static string watcherTag = "BGe";
            internal static string listenerTag = "tIM";
            internal static string tokenizerTag = "ITq";
            internal static string m_WorkerTag = "rpY";
            internal static string m_PrinterTag = "EMc";
            internal static string m_ValTag = "EuJ";
        }
        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            private nuint m_CreatorTag;
            private readonly int _IndexerTag;
            private readonly bool specificationTag;
            private RegistryKeyHandle(nuint handle, int flags, bool ownsHandle) { m_CreatorTag = handle; _IndexerTag = flags; specificationTag = ownsHandle; }
            internal static RegistryKeyHandle CreateFromHandle(uint handle, int flags)
            {
                // On a 64-bit process the handle is cast through int, so it is sign-extended:
                // 0x80000001 becomes 0xFFFFFFFF80000001, while a 32-bit process keeps 0x80000001.
                // The wrapper is marked as not owning the handle.
                return new RegistryKeyHandle((UIntPtr.Size == 8 ? new UIntPtr((ulong)(int)handle) : new UIntPtr(handle)), flags, false);
            }
            internal static RegistryKeyHandle GetCurrentUserRoot()
            {
                return CreateFromHandle(0x80000001, 0x0000);
            }
            [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)] private static extern uint RegOpenKeyEx(nuint hKey, [MarshalAs(UnmanagedType.LPTStr)] string subKey, uint options, int samDesired, out nuint result);
            [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)] private static extern int RegCreateKeyEx(nuint hKey, [MarshalAs(UnmanagedType.LPTStr)] string subKey, uint reserved, [MarshalAs(UnmanagedType.LPTStr)] string className, uint options, int samDesired, IntPtr securityAttributes, out nuint result, out uint disposition);
            [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)] private static extern int RegQueryValueEx(nuint hKey, [MarshalAs(UnmanagedType.LPTStr)] string valueName, IntPtr reserved, out uint type, IntPtr data, ref uint dataSize);
            [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)] private static extern int RegSetValueEx(nuint hKey, [MarshalAs(UnmanagedType.LPTStr)] string valueName, uint reserved, uint type, IntPtr data, uint dataSize);
            [DllImport("advapi32.dll", EntryPoint = "RegCloseKey")] private static extern int RegCloseKey(nuint hKey);
        }
    }
}
