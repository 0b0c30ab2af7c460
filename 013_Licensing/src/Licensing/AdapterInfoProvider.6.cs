/*
 * Collects the addresses of network interfaces that are up and binds a ServerPool to each one,
 * keeping the pools in _RoleRole. ListenerBinder checks the result through each pool's listener
 * state, stops every pool and waits for it on Unbind, and passes pool events on to its delegate
 * fields with itself as sender. Alongside it sit native helpers: MachineIdentifier reads a machine
 * string once through IOKit and CoreFoundation, or from an external process, and caches it behind
 * a lock. RegistryKeyHandle wraps a raw advapi32 key value built from a predefined root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;


namespace Licensing
{
    internal partial class AdapterInfoProvider : System.ComponentModel.LicenseProvider
    {
        internal partial class ListenerBinder
        {
            /// <summary>
            /// Gets all network interface IP addresses.
            /// </summary>
            /// <returns>collection of IP addresses</returns>
            public IEnumerable<IPAddress> GetLocalAddresses()
            {
                // A List is used instead of a set so that Contains drops repeats while first-seen
                // order is kept for the stable sort below. An address reported by two interfaces
                // is kept once, because IPAddress compares by value.
                List<IPAddress> ipAddrList = new List<IPAddress>();

                // Only interfaces whose OperationalStatus is exactly Up are read; Down, Testing,
                // Unknown and the rest add nothing, so the result can be empty.
                foreach (var nic in NetworkInterface.GetAllNetworkInterfaces().Where(nic => nic.OperationalStatus == OperationalStatus.Up))
                {
                    foreach (UnicastIPAddressInformation ip in nic.GetIPProperties().UnicastAddresses)
                    {
                        if (ipAddrList.Contains(ip.Address) == false)
                        {
                            ipAddrList.Add(ip.Address);
                        }
                    }
                }
                // OrderByDescending is stable, so higher priorities come first and ties keep
                // discovery order. For example, A, B and C with priorities 2, 1 and 2 come out as
                // A, C, B. ToList hands back a finished snapshot rather than a lazy query.
                return ipAddrList.OrderByDescending(GetAddressPriority).ToList();
            }


            /// <summary>
            /// Creates a connection point on every local address.
            /// </summary>
            /// <param name="serverPort"> The server port. If its value is zero, the port number is assigned dynamically.</param>
            /// <param name="allowPartialBinding">FALSE to stop all listeners and throw if any address could not be bound.</param>
            public ListenerBinder BindAll(int serverPort, bool allowPartialBinding = true)
            {
                // Every address is tried in priority order, so the best-ranked pools are created
                // first.
                var ipAddrList = GetLocalAddresses();

                // Only SocketException is caught here; any other exception from AddBinding leaves
                // BindAll at once, without the checks below.
                bool exceptionThrownByAtLeastOneInstance = false;

                foreach (var ip in ipAddrList)
                {
                    try
                    {
                        AddBinding(ip, serverPort);
                    }
                    catch (SocketException)
                    {
                        exceptionThrownByAtLeastOneInstance = true;
                    }
                }

                // The binder is judged by live listeners, not by how many pools were added. An
                // empty address list, or pools that never became active, fails here even though
                // nothing threw.
                if (HasBindings() == false)
                {
                    throw new InvalidOperationException(ResourceLookup.AesFactory.GetString2(6034));
                }

                // With the default allowPartialBinding, one failed address is accepted while
                // another is active. For example, with three addresses of which one throws, the
                // call returns with two pools; with false it unbinds them and throws.
                if (exceptionThrownByAtLeastOneInstance && !allowPartialBinding)
                {
                    // At least one listener has been created, so stopping listeners before throwing exception
                    Unbind(false);
                    // Uses the same resource key as the no-bindings failure above.
                    throw new InvalidOperationException(ResourceLookup.AesFactory.GetString2(6034));
                }

                // Returns the binder itself so that calls can be chained.
                return this;
            }


            /// <summary>
            /// Stores a new connection point.
            /// </summary>
            /// <param name="port">The port number.</param>
            /// <param name="ipAddress">The IP address.</param>
            public ListenerBinder AddBinding(IPAddress ipAddress, int port)
            {
                // Creating a connection point for the current IP address
                var connectionPoint = new ServerPool(this, ipAddress, port);

                // The pool is stored only after its constructor returns, so a constructor that
                // throws adds nothing. Nothing checks for an address already bound, so each call
                // appends another pool.
                _RoleRole.Add(connectionPoint);

                return this;
            }

            /// <summary>
            /// Binds only addresses of the given family, such as InterNetwork for IPv4. Unlike
            /// BindAll, it never throws and never checks HasBindings, so it can return with no
            /// active pool.
            /// </summary>
            public ListenerBinder BindFamily(int port, AddressFamily addressFamilyFilter)
            {
                var ipAddrList = GetLocalAddresses();
                foreach (var ip in ipAddrList.Where(ip => ip.AddressFamily == addressFamilyFilter))
                {
                    // Every exception type is caught. Only the text of the last failure is kept in
                    // m_UtilsRole, overwriting any earlier one.
                    try
                    {
                        AddBinding(ip, port);
                    }
                    catch (Exception ex)
                    {
                        // Error: At least a server instance could not start.
                        m_UtilsRole = ex.ToString();
                    }
                }

                return this;
            }

            /// <summary>
            /// True when at least one pool's lF1V8F017F() result reports IsActive(); false for an
            /// empty collection.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            public bool HasBindings() => _RoleRole.Any(l => l.lF1V8F017F().IsActive());


            /// <summary> Closes all opened connection points. </summary>
            /// <param name="closeSessions">TRUE to close the open sessions of every connection point first.</param>
            public void Unbind(bool closeSessions)
            {
                // Sessions are closed before the listeners are told to stop.
                if (closeSessions)
                {
                    foreach (var so in _RoleRole)
                    {
                        // ToArray copies the pool's items first, so the loop runs over a fixed
                        // snapshot even if closing a connection changes the pool's own collection.
                        foreach (var connection in so.Items().ToArray())
                        {
                            connection.tX0VzB3Ecn();
                        }
                    }
                }
                // All is used only to call bWRVum0Rsl(true) on every pool; the lambda always
                // returns true, and a false would stop All at that pool.
                _RoleRole.All(l => { l.bWRVum0Rsl(true); return true; });
                // Polls every 100 ms until no pool reports an active listener. There is no
                // timeout, so this blocks for as long as any listener stays active.
                while (_RoleRole.Any(l => l.lF1V8F017F().IsActive()))
                {
                    Thread.Sleep(100);
                }
                // The pools are cleared only after all of them are inactive, so HasBindings
                // afterwards returns false and TotalConnections returns 0.
                _RoleRole.Clear();
            }

            [System.Runtime.CompilerServices.SpecialName]
            public int TotalConnections() => _RoleRole.Sum(server => server.Count());

            internal void OnListenerStopped(ResponseMessage a)
            {
                // When no handler is attached, the stop notification is dropped without error.
                if (_SchemaRole != null)
                {
                    _SchemaRole(this, a);
                }
            }

            internal void OnSessionStarted(ServerPool a, ClientSession b)
            {
                // The pool argument a is not passed on; handlers receive the binder as sender and
                // only the session.
                if (_IteratorRole != null)
                {
                    _IteratorRole(this, b);
                }
            }

            internal void OnSessionError(ServerPool a, ClientSession b)
            {
                // As with session start, the pool argument is dropped and the binder is the
                // sender.
                if (exceptionRole != null)
                {
                    exceptionRole(this, b);
                }
            }

            private int GetAddressPriority(IPAddress a)
            {
                // Whatever DbS6EwGwsJ returns is the sort key, and larger values place an address
                // earlier in GetLocalAddresses.
                return DbS6EwGwsJ(a);
            }
        }

        /// <summary>
        /// Gives outside callers access to TcpListener's protected Active property, which becomes
        /// true after Start and false after Stop.
        /// </summary>
        internal class ActiveTcpListener : TcpListener
        {
            public ActiveTcpListener(IPEndPoint a) : base(a)
            {
            }

            public ActiveTcpListener(IPAddress a, int b) : base(a, b)
            {
            }

            [System.Runtime.CompilerServices.SpecialName]
            public bool IsActive() => Active;
        }

        /// <summary>
        /// Has the same layout as CoreFoundation's CFRange, a location and a length that are each a
        /// signed pointer-sized integer, so it can be passed by value to CFStringGetCharacters on
        /// both 32-bit and 64-bit processes.
        /// </summary>
        internal struct CharRange
        {
            readonly IntPtr location;
            readonly IntPtr length;
            /// <summary>
            /// On a 64-bit process, IntPtr.ToInt32 throws OverflowException if the stored value
            /// does not fit in an int.
            /// </summary>
            public int Location => location.ToInt32();

            [System.Runtime.CompilerServices.SpecialName]
            public int Length() => length.ToInt32();

            public CharRange(long a, long b)
            {
                location = new IntPtr(a);
                length = new IntPtr(b);
            }
        }

        internal class MachineIdentifier
        {
            private const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

            private const string IOKitLibrary = "/System/Library/Frameworks/IOKit.framework/IOKit";

            /// <summary>
            /// The flag is set before the lookup is tried, so the lookup runs at most once per
            /// process; later calls get the cached serialNumber, which may be the fallback value.
            /// </summary>
            private static bool serialNumberRead = false;

            private static string serialNumber = "";

            /// <summary>
            /// Guards both cached fields, so concurrent first calls run the lookup only once and
            /// the others wait for its result.
            /// </summary>
            private static object syncRoot = new object();

            [DllImport(IOKitLibrary, EntryPoint = "IOServiceGetMatchingService")]
            static extern uint IOServiceGetMatchingService(uint p0, IntPtr p1);

            [DllImport(IOKitLibrary, EntryPoint = "IOServiceMatching")]
            static extern IntPtr IOServiceMatching(string p0);

            [DllImport(IOKitLibrary, EntryPoint = "IORegistryEntryCreateCFProperty")]
            static extern IntPtr IORegistryEntryCreateCFProperty(uint p0, IntPtr p1, IntPtr p2, uint p3);

            [DllImport(IOKitLibrary)]
            static extern int IOObjectRelease(uint p0);

            [DllImport(CoreFoundationLibrary, CharSet = CharSet.Unicode)]
            static extern IntPtr CFStringCreateWithCharacters(IntPtr p0, string p1, int p2);
            
            [DllImport(CoreFoundationLibrary, CharSet = CharSet.Unicode)]
            static extern IntPtr CFStringGetCharacters(IntPtr p0, CharRange p1, IntPtr p2);

            [DllImport(CoreFoundationLibrary, CharSet = CharSet.Unicode)]
            static extern IntPtr CFStringGetCharactersPtr(IntPtr p0);

            [DllImport(CoreFoundationLibrary)]
            public static extern uint CFGetTypeID(IntPtr p0);
            
            [DllImport(CoreFoundationLibrary)]
            public static extern uint CFStringGetTypeID();
            
            [DllImport(CoreFoundationLibrary, CharSet = CharSet.Unicode)]
            static extern int CFStringGetLength(IntPtr p0);
            
            /// <summary>
            /// IntPtr.Zero picks the default CoreFoundation allocator, and the length is counted in
            /// UTF-16 units; a null argument throws at a.Length before the native call is made.
            /// </summary>
            public static IntPtr CreateCFString(string a)
                => CFStringCreateWithCharacters(IntPtr.Zero, a, a.Length);

            unsafe static string ReadCFString(IntPtr a)
            {
                // A null CFString reference yields null rather than an empty string.
                if (a == IntPtr.Zero)
                {
                    return null;
                }

                int b = CFStringGetLength(a);
                // CFStringGetCharactersPtr returns the string's internal UTF-16 buffer when it can
                // and NULL otherwise. In that case the characters are copied into a temporary
                // buffer of two bytes per unit, for example 72 bytes for a 36-character string.
                IntPtr i = CFStringGetCharactersPtr(a);
                IntPtr l = IntPtr.Zero;

                if (i == IntPtr.Zero)
                {
                    CharRange m = new CharRange(0, b);
                    l = Marshal.AllocCoTaskMem(b * 2);
                    CFStringGetCharacters(a, m, l);
                    i = l;
                }

                // The managed string copies the characters, so the temporary buffer can be freed
                // straight after; an internal pointer is never freed.
                string s = new string((char*)i, 0, b);

                if (l != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(l);
                }

                return s;
            }

            public static string GetSerialNumber()
            {
                lock (syncRoot)
                {
                    // A second call returns the cached value without touching native code or
                    // starting a process.
                    if (serialNumberRead) return serialNumber;
                    serialNumberRead = true;

                    try
                    {
                        string tempHostUuid = string.Empty;

                        // Port argument 0 selects the default port; the call returns 0 when no
                        // service matches, and that case skips the property read.
                        uint platformExpert = IOServiceGetMatchingService(0, IOServiceMatching(ResourceLookup.AesFactory.GetString2(6088)));

                        if (platformExpert != 0)
                        {
                            // The property name comes from resource key 6136, which the fallback
                            // below also searches for in the process output.
                            IntPtr property = IORegistryEntryCreateCFProperty(platformExpert, CreateCFString(ResourceLookup.AesFactory.GetString2(6136)), IntPtr.Zero, 0);
                            if (property != IntPtr.Zero)
                            {
                                tempHostUuid = ReadCFString(property);
                            }

                            // The matched service object is released whether or not the property
                            // read succeeded.
                            IOObjectRelease(platformExpert);
                        }

                        serialNumber = tempHostUuid;

                        // A null or empty result is turned into an exception on purpose, so the
                        // catch block runs the fallback path.
                        if (serialNumber == null || serialNumber.Length == 0)
                        {
                            throw new Exception();
                        }

                        return tempHostUuid;
                    }
                    catch
                    {
                        try
                        {
                            // Starts an external program named by resource key 6184 without a
                            // shell, redirecting its streams so its output can be read here. An
                            // exception from starting the program falls through to the constant
                            // fallback.
                            Process newProcess = Process.Start(new ProcessStartInfo(ResourceLookup.AesFactory.GetString2(6184))
                            {
                                Arguments = ResourceLookup.AesFactory.GetString2(6192),
                                CreateNoWindow = true,
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                RedirectStandardInput = true,
                                UserName = System.Environment.UserName,
                                UseShellExecute = false
                            });
                            var output = newProcess.StandardOutput.ReadToEnd();
                            var error = newProcess.StandardError.ReadToEnd();
                            if (output == null) output = "";

                            // Only the last space-separated token of the whole output is used,
                            // with quotes and line breaks trimmed from its ends. For example,
                            // output ending in key = "V1" followed by a newline yields V1.
                            if (output.IndexOf(ResourceLookup.AesFactory.GetString2(6136)) >= 0)
                            {
                                string[] parts = output.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                serialNumber = parts[parts.Length - 1].Trim(new char[] { '"', '\r', '\n' });
                                return serialNumber;
                            }
                        }
                        catch
                        {
                        }

                        // Reached when the native path failed and the process either failed or
                        // printed no matching key; the constant from key 6338 is cached and
                        // returned on every later call.
                        serialNumber = ResourceLookup.AesFactory.GetString2(6338);
                        return serialNumber;
                    }
                }
            }
        }

        internal class LicenseFieldNames
        {
            /// <summary>
            /// Every field is filled from ResourceLookup in textual order when the class is first
            /// used, and each field stays writable.
            /// </summary>
            internal static string m_InstanceRole = ResourceLookup.AesFactory.GetString2(6346);
            internal static string m_SetterRole = ResourceLookup.AesFactory.GetString2(6392);
            internal static string publisherRole = ResourceLookup.AesFactory.GetString2(6408);
            internal static string singletonRole = ResourceLookup.AesFactory.GetString2(6458);
            internal static string _ContainerRole = ResourceLookup.AesFactory.GetString2(6498);
            internal static string _PolicyRole = ResourceLookup.AesFactory.GetString2(6536);
            internal static string requestRole = ResourceLookup.AesFactory.GetString2(6568);
            internal static string _MockRole = ResourceLookup.AesFactory.GetString2(6606);
            internal static string _StructRole = ResourceLookup.AesFactory.GetString2(6652);
            internal static string _OrderRole = ResourceLookup.AesFactory.GetString2(6694);
            internal static string m_CandidateRole = ResourceLookup.AesFactory.GetString2(6736);
            internal static string queueRole = ResourceLookup.AesFactory.GetString2(6774);
            internal static string m_CustomerRole = ResourceLookup.AesFactory.GetString2(6812);
            internal static string m_ExpressionRole = ResourceLookup.AesFactory.GetString2(6858);
            internal static string visitorRole = ResourceLookup.AesFactory.GetString2(6892);
            internal static string m_ProxyRole = ResourceLookup.AesFactory.GetString2(6954);
            internal static string descriptorRole = ResourceLookup.AesFactory.GetString2(6986);
            internal static string wrapperRole = ResourceLookup.AesFactory.GetString2(7012);
            internal static string _ErrorRole = ResourceLookup.AesFactory.GetString2(7042);
            internal static string _MappingRole = ResourceLookup.AesFactory.GetString2(7066);
            internal static string m_ProductRole = ResourceLookup.AesFactory.GetString2(7104);
            internal static string registryRole = ResourceLookup.AesFactory.GetString2(7136);
            internal static string _SystemRole = ResourceLookup.AesFactory.GetString2(7178);
            internal static string m_AttributeRole = ResourceLookup.AesFactory.GetString2(7214);
            internal static string stateRole = ResourceLookup.AesFactory.GetString2(7252);
            internal static string m_ServiceRole = ResourceLookup.AesFactory.GetString2(7286);
            internal static string m_DecoratorRole = ResourceLookup.AesFactory.GetString2(7322);
            internal static string _ClientRole = ResourceLookup.AesFactory.GetString2(7350);
            internal static string m_IdentifierRole = ResourceLookup.AesFactory.GetString2(7356);
            internal static string _ContextRole = ResourceLookup.AesFactory.GetString2(7362);
            internal static string parameterRole = ResourceLookup.AesFactory.GetString2(7368);
            internal static string m_RuleRole = ResourceLookup.AesFactory.GetString2(4460);
            internal static string m_DefinitionRole = ResourceLookup.AesFactory.GetString2(4466);
            internal static string modelRole = ResourceLookup.AesFactory.GetString2(7374);
            internal static string m_MapperRole = ResourceLookup.AesFactory.GetString2(7380);
            internal static string databaseRole = ResourceLookup.AesFactory.GetString2(7386);
            internal static string stubRole = ResourceLookup.AesFactory.GetString2(7392);
            internal static string listenerRole = ResourceLookup.AesFactory.GetString2(7398);
            internal static string m_FieldRole = ResourceLookup.AesFactory.GetString2(7404);
            internal static string eventRole = ResourceLookup.AesFactory.GetString2(7410);
            internal static string comparatorRole = ResourceLookup.AesFactory.GetString2(7418);
        }

        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            /// <summary>
            /// Holds the native key value; unlike the other two fields, it is not readonly.
            /// </summary>
            private UIntPtr _BaseRole;
            private readonly int _InterceptorRole;
            /// <summary>
            /// False for every handle made through FromHandle.
            /// </summary>
            private readonly bool m_CreatorRole;

            [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
            static extern uint RegOpenKeyEx(UIntPtr p0, string p1, uint p2, int p3, out UIntPtr p4);

            [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
            static extern int RegCreateKeyEx(UIntPtr p0, string p1, uint p2, string p3, uint p4, int p5, IntPtr p6, out UIntPtr p7, out uint p8);

            [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
            static extern int RegQueryValueEx(UIntPtr p0, string p1, IntPtr p2, out uint p3, IntPtr p4, ref uint p5);

            [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
            static extern int RegSetValueEx(UIntPtr p0, string p1, uint p2, uint p3, IntPtr p4, uint p5);

            [DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
            static extern int RegCloseKey(UIntPtr p0);

            /// <summary>
            /// Private, so instances come only from the static factories.
            /// </summary>
            private RegistryKeyHandle(UIntPtr a, int b, bool i) : base()
            {
                _BaseRole = a;
                _InterceptorRole = b;
                m_CreatorRole = i;
            }

            /// <summary>
            /// On 64-bit, the value is cast through int before widening, which sign-extends it. For
            /// example, 0x80000001 becomes 0xFFFFFFFF80000001, the pointer form that predefined
            /// registry roots take. On 32-bit, the value is used unchanged.
            /// </summary>
            internal static RegistryKeyHandle FromHandle(uint a, int b)
                => new RegistryKeyHandle(UIntPtr.Size == 8 ? new UIntPtr(unchecked((ulong)(int)a)) : new UIntPtr(a), b, false);

            /// <summary>
            /// 0x80000001 is the Windows predefined HKEY_CURRENT_USER value, passed with 0 as the
            /// second argument.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal static RegistryKeyHandle CurrentUserRoot() => FromHandle(0x80000001u, 0);

            /// <summary>
            /// Takes its root from _PrinterUtils instead of a literal, with 0 as the second
            /// argument.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal static RegistryKeyHandle DefaultRootKey() => FromHandle(_PrinterUtils, 0);
        }
    }
}
