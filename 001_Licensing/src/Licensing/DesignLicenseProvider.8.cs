/*
 * Combines several helpers nested in the licensing provider. ListenerPool collects the machine's
 * active interface addresses, ranks them, builds one AdapterList binding per address and port in
 * its testPublisher list, and forwards binding events to its own subscribers with itself as
 * sender. ActiveListener makes TcpListener's protected Active flag visible so the pool can tell
 * which bindings are still listening. MachineSerialReader reads the macOS platform UUID once under
 * a lock, through IOKit and CoreFoundation (using NativeRange for CFStringGetCharacters), and
 * falls back to system_profiler output and then to a fixed value. EncodedStrings fills its fields
 * from the string table when the type is first used, and BroadcastMessenger holds a registry key
 * handle beside the advapi32 imports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;

namespace Licensing
{
    internal partial class DesignLicenseProvider : LicenseProvider
    {

        internal partial class ListenerPool
        {

            /// <summary>
            /// Builds a list of unique unicast addresses from interfaces that are up, then sorts it
            /// by ScoreAddress, highest score first. OrderBy is stable, so addresses with equal
            /// scores keep the order in which interfaces and their addresses were enumerated.
            /// </summary>
            public IEnumerable<IPAddress> GetLocalAddresses()
            {
                List<IPAddress> addresses = new List<IPAddress>();
                // Interfaces that are down, testing or in any other non-Up state contribute no
                // addresses.
                foreach (NetworkInterface nic in from ni in NetworkInterface.GetAllNetworkInterfaces()
                                                 where ni.OperationalStatus == OperationalStatus.Up
                                                 select ni)
                {
                    foreach (UnicastIPAddressInformation unicast in nic.GetIPProperties().UnicastAddresses)
                    {
                        // IPAddress compares by value, so an address reported by two interfaces is
                        // kept once, at its first position.
                        if (!addresses.Contains(unicast.Address))
                        {
                            addresses.Add(unicast.Address);
                        }
                    }
                }
                // ToList makes the sort run once here, so callers that enumerate the result twice
                // get the same sequence without scoring again.
                return (from ip in addresses
                        orderby ScoreAddress(ip) descending
                        select ip).ToList<IPAddress>();
            }

            /// <summary>
            /// Tries to bind the port on every local address in score order and returns this for
            /// chaining. With allowPartial, some failures are tolerated as long as one binding is
            /// active. For example, with three addresses where one throws SocketException, the call
            /// returns with two bindings; with allowPartial false it removes all bindings and
            /// throws.
            /// </summary>
            public ListenerPool BindAll(int port, bool allowPartial = true)
            {
                IEnumerable<IPAddress> addresses = GetLocalAddresses();
                bool failed = false;
                foreach (IPAddress address in addresses)
                {
                    try
                    {
                        // Only SocketException is caught; any other exception from building a
                        // binding leaves this method and skips the remaining addresses.
                        AddBinding(address, port);
                    }
                    catch (SocketException)
                    {
                        failed = true;
                    }
                }
                // HasBindings counts only bindings whose listener reports active, so bindings that
                // were added but are not listening still lead to this exception.
                if (!HasBindings())
                {
                    throw new InvalidOperationException("Cannot create any web server.");
                }
                if (failed && !allowPartial)
                {
                    // Bindings are stopped without notifying their clients, because a failed setup
                    // has not served anyone yet.
                    Unbind(false);
                    throw new InvalidOperationException("Cannot create any web server.");
                }
                return this;
            }

            /// <summary>
            /// Creates the binding with this pool as owner, so the binding can report through
            /// OnResponseReceived, OnRegistryChanged and OnErrorOccurred, and appends it to
            /// testPublisher. Any exception from the AdapterList constructor reaches the caller,
            /// and the list is left unchanged.
            /// </summary>
            public ListenerPool AddBinding(IPAddress address, int port)
            {
                AdapterList binding = new AdapterList(this, address, port);
                testPublisher.Add(binding);
                return this;
            }

            /// <summary>
            /// Binds only the addresses of one family, such as IPv4 or IPv6, in score order. Unlike
            /// BindAll, it catches every exception and never throws for an empty result; callers
            /// must check HasBindings.
            /// </summary>
            public ListenerPool BindFamily(int port, AddressFamily family)
            {
                foreach (IPAddress address in GetLocalAddresses().Where((IPAddress ip) => ip.AddressFamily == family))
                {
                    try
                    {
                        AddBinding(address, port);
                    }
                    catch (Exception ex)
                    {
                        // Each failure overwrites the text stored here, so after the loop it holds
                        // only the last error.
                        _InitializerPublisher = ex.ToString();
                    }
                }
                return this;
            }

            /// <summary>
            /// True when at least one binding's lF1V8F017F() result reports IsActive; false for an
            /// empty pool.
            /// </summary>
            public bool HasBindings()
            {
                return testPublisher.Any((AdapterList binding) => binding.lF1V8F017F().IsActive());
            }

            /// <summary>
            /// Shuts down every binding, optionally telling each item first, then blocks until no
            /// listener reports active and empties the list. Calling it on an empty pool just
            /// clears an empty list.
            /// </summary>
            public void Unbind(bool notifyClients)
            {
                if (notifyClients)
                {
                    foreach (AdapterList binding in testPublisher)
                    {
                        // ToArray takes a snapshot, so the loop does not enumerate the live
                        // Items() collection while tX0VzB3Ecn runs for each entry.
                        foreach (BindingEventArgs args in binding.Items().ToArray())
                        {
                            args.tX0VzB3Ecn();
                        }
                    }
                }
                // The delegate always returns true, so All never stops early and bWRVum0Rsl(true)
                // is called on every binding.
                testPublisher.All(
                    delegate(AdapterList binding)
                    {
                        bool stop;
                        binding.bWRVum0Rsl(stop = true);
                        return stop;
                    }
                );
                // Polls every 100 ms with no upper bound; the call returns only after every
                // listener has stopped reporting active.
                while (testPublisher.Any((AdapterList binding) => binding.lF1V8F017F().IsActive()))
                {
                    Thread.Sleep(100);
                }
                // The pool is emptied only after all listeners stopped, so HasBindings and
                // SumBindingValues report zero afterwards.
                testPublisher.Clear();
            }

            /// <summary>
            /// Adds up Count() of every binding; an empty pool gives 0.
            /// </summary>
            public int SumBindingValues()
            {
                return testPublisher.Sum((AdapterList binding) => binding.Count());
            }

            /// <summary>
            /// The null check keeps a pool with no subscribers from throwing; handlers receive the
            /// pool, not the binding, as sender.
            /// </summary>
            internal void OnResponseReceived(ResponseArgs args)
            {
                if (rolePublisher != null)
                {
                    rolePublisher(this, args);
                }
            }

            /// <summary>
            /// The binding argument is not passed on; subscribers see only the pool and the event
            /// arguments.
            /// </summary>
            internal void OnRegistryChanged(AdapterList binding, BindingEventArgs args)
            {
                if (_RegistryPublisher != null)
                {
                    _RegistryPublisher(this, args);
                }
            }

            internal void OnErrorOccurred(AdapterList binding, BindingEventArgs args)
            {
                if (m_ErrorPublisher != null)
                {
                    m_ErrorPublisher(this, args);
                }
            }

            /// <summary>
            /// Supplies the sort key for GetLocalAddresses by deferring to DbS6EwGwsJ; a higher
            /// value puts the address earlier in the list.
            /// </summary>
            private int ScoreAddress(IPAddress address)
            {
                return DbS6EwGwsJ(address);
            }

        }

        /// <summary>
        /// Exposes TcpListener's protected Active property through IsActive, which the pool uses to
        /// tell whether a binding is still listening.
        /// </summary>
        internal class ActiveListener : TcpListener
        {

            public ActiveListener(IPEndPoint endPoint)
                : base(endPoint)
            {
            }

            public ActiveListener(IPAddress address, int port)
                : base(address, port)
            {
            }

            public bool IsActive()
            {
                return Active;
            }

        }

        /// <summary>
        /// Mirrors CoreFoundation's CFRange, two pointer-sized signed integers, so it can be passed
        /// by value to CFStringGetCharacters on both 32- and 64-bit processes.
        /// </summary>
        internal struct NativeRange
        {

            private readonly IntPtr location;

            private readonly IntPtr length;

            public int Location
            {
                get
                {
                    // IntPtr.ToInt32 throws OverflowException on a 64-bit process when the value
                    // does not fit in an int.
                    return location.ToInt32();
                }
            }

            public int GetLength()
            {
                return length.ToInt32();
            }

            /// <summary>
            /// Takes long values so any CFIndex fits; the IntPtr constructor throws on a 32-bit
            /// process if a value exceeds the pointer size.
            /// </summary>
            public NativeRange(long location, long length)
            {
                this.location = new IntPtr(location);
                this.length = new IntPtr(length);
            }

        }

        /// <summary>
        /// Reads a per-machine identifier once per process and caches it in static fields; all
        /// calls share the cache under syncRoot.
        /// </summary>
        internal class MachineSerialReader
        {

            private const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

            private const string IOKitLibrary = "/System/Library/Frameworks/IOKit.framework/IOKit";

            /// <summary>
            /// Set before the first attempt, so a failed lookup is not retried and later calls
            /// return whatever was cached.
            /// </summary>
            private static bool serialRead = false;

            private static string cachedSerial = "";

            private static object syncRoot = new object();

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
            private static extern uint IOServiceGetMatchingService(uint masterPort, IntPtr matching);

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
            private static extern IntPtr IOServiceMatching([MarshalAs(UnmanagedType.LPStr)] string name);

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
            private static extern IntPtr IORegistryEntryCreateCFProperty(uint entry, IntPtr key, IntPtr allocator, uint options);

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
            private static extern int IOObjectRelease(uint obj);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringCreateWithCharacters(IntPtr allocator, [MarshalAs(UnmanagedType.LPTStr)] string chars, int numChars);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringGetCharacters(IntPtr cfString, NativeRange range, IntPtr buffer);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringGetCharactersPtr(IntPtr cfString);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
            public static extern uint CFGetTypeID(IntPtr cf);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
            public static extern uint CFStringGetTypeID();

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
            private static extern int CFStringGetLength(IntPtr cfString);

            /// <summary>
            /// Creates a CoreFoundation string from the UTF-16 characters of text; text must not be
            /// null, because text.Length is read.
            /// </summary>
            public static IntPtr CreateCFString(string text)
            {
                return CFStringCreateWithCharacters(IntPtr.Zero, text, text.Length);
            }

            /// <summary>
            /// Returns null for a null reference. Otherwise it uses CoreFoundation's direct
            /// character pointer when one is available, and copies the characters into a temporary
            /// buffer when it is not.
            /// </summary>
            private static unsafe string ReadCFString(IntPtr cfString)
            {
                if (cfString == IntPtr.Zero)
                {
                    return null;
                }
                int length = CFStringGetLength(cfString);
                // CFStringGetCharactersPtr returns zero when the string's internal storage is not
                // a contiguous UTF-16 array, which is why the copy path below exists.
                IntPtr chars = CFStringGetCharactersPtr(cfString);
                IntPtr buffer = IntPtr.Zero;
                if (chars == IntPtr.Zero)
                {
                    NativeRange range = new NativeRange(0, length);
                    // Two bytes per UTF-16 unit; a 36-character string needs a 72-byte buffer, and
                    // the range 0..36 fills all of it.
                    buffer = Marshal.AllocCoTaskMem(length * 2);
                    CFStringGetCharacters(cfString, range, buffer);
                    chars = buffer;
                }
                // The managed string copies the characters, so the temporary buffer can be freed
                // right after.
                string result = new string((char*)((void*)chars), 0, length);
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(buffer);
                }
                return result;
            }

            /// <summary>
            /// Tries IOKit first, then system_profiler output, then a fixed value. The lock makes
            /// concurrent first calls run the lookup once, and the returned value is cached for all
            /// later calls.
            /// </summary>
            public static string GetMachineSerial()
            {
                lock (syncRoot)
                {
                    if (serialRead)
                    {
                        return cachedSerial;
                    }
                    serialRead = true;
                    try
                    {
                        string serial = string.Empty;
                        // Master port 0 selects the default IOKit port; a service of 0 means no
                        // IOPlatformExpertDevice was found, and the result stays empty.
                        uint service = IOServiceGetMatchingService(0u, IOServiceMatching("IOPlatformExpertDevice"));
                        if (service != 0u)
                        {
                            // The CFString key is built from the property name on each lookup; a
                            // zero result leaves serial empty.
                            IntPtr property = IORegistryEntryCreateCFProperty(service, CreateCFString("IOPlatformUUID"), IntPtr.Zero, 0u);
                            if (property != IntPtr.Zero)
                            {
                                serial = ReadCFString(property);
                            }
                            // Releases the service object obtained from
                            // IOServiceGetMatchingService, whether or not the property was found.
                            IOObjectRelease(service);
                        }
                        cachedSerial = serial;
                        // An empty or null result is turned into an exception so the catch block
                        // below runs the fallback lookups.
                        if (cachedSerial == null || cachedSerial.Length == 0)
                        {
                            throw new Exception();
                        }
                        return serial;
                    }
                    catch
                    {
                        try
                        {
                            // Runs the command without a shell and with redirected streams, so its
                            // output can be read here.
                            Process process = Process.Start(new ProcessStartInfo("system_profiler")
                            {
                                Arguments = "SPHardwareDataType",
                                CreateNoWindow = true,
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                RedirectStandardInput = true,
                                UserName = Environment.UserName,
                                UseShellExecute = false
                            });
                            string output = process.StandardOutput.ReadToEnd();
                            // Standard error is read to its end and discarded.
                            process.StandardError.ReadToEnd();
                            if (output == null)
                            {
                                output = "";
                            }
                            // When the marker text is present, the identifier is taken as the last
                            // space-separated token of the whole output. For example, output
                            // ending with "IOPlatformUUID" = "ABCD" followed by a newline yields
                            // "ABCD" once quotes and line breaks are trimmed.
                            if (output.IndexOf("IOPlatformUUID") >= 0)
                            {
                                string[] parts = output.Split(new char[]
                                {
                                    ' '
                                }, StringSplitOptions.RemoveEmptyEntries);
                                cachedSerial = parts[parts.Length - 1].Trim(new char[]
                                {
                                    '"',
                                    '\r',
                                    '\n'
                                });
                                return cachedSerial;
                            }
                        }
                        catch
                        {
                        }
                        // Reached when the process cannot start, or when its output lacks the
                        // marker; the fixed value is cached like any other result.
                        cachedSerial = "1234567890";
                        return cachedSerial;
                    }
                }
            }

        }

        /// <summary>
        /// Holds strings read from StringResources.StringTable by integer keys. The static
        /// constructor fills every field once, before any member of the type is first used.
        /// </summary>
        internal class EncodedStrings
        {

            internal static string stubPublisher;

            internal static string valuePublisher;

            internal static string _FilterPublisher;

            internal static string m_StructPublisher;

            internal static string customerPublisher;

            internal static string _ValPublisher;

            internal static string _DescriptorPublisher;

            internal static string m_StatusPublisher;

            internal static string m_CreatorPublisher;

            internal static string _ObjectPublisher;

            internal static string dicPublisher;

            internal static string _ConsumerPublisher;

            internal static string classPublisher;

            internal static string m_MerchantPublisher;

            internal static string _MappingPublisher;

            internal static string m_OrderPublisher;

            internal static string _PagePublisher;

            internal static string m_MessagePublisher;

            internal static string m_PolicyPublisher;

            internal static string _PropertyPublisher;

            internal static string m_ExporterPublisher;

            internal static string definitionPublisher;

            internal static string templatePublisher;

            internal static string m_ParamPublisher;

            internal static string m_ComparatorPublisher;

            internal static string accountPublisher;

            internal static string _ObserverPublisher;

            internal static string parserPublisher;

            internal static string m_PrinterPublisher;

            internal static string m_AdvisorPublisher;

            internal static string _ListPublisher;

            internal static string requestPublisher;

            internal static string m_AttributePublisher;

            internal static string m_StrategyPublisher;

            internal static string _WriterPublisher;

            internal static string _ExpressionPublisher;

            internal static string _ConnectionPublisher;

            internal static string m_RegPublisher;

            internal static string servicePublisher;

            internal static string repositoryPublisher;

            internal static string _ProcessPublisher;
            /// <summary>
            /// Starts as an empty string from its field initializer; the static constructor does
            /// not assign it.
            /// </summary>
            internal static string DefaultHardwareID = "";

            /// <summary>
            /// Each field receives the entry for its own key; the lookup is done once at type
            /// initialization, so later reads return the cached strings.
            /// </summary>
            static EncodedStrings()
            {
                stubPublisher = StringResources.StringTable.KqT1ttjTA(5462);
                valuePublisher = StringResources.StringTable.KqT1ttjTA(5508);
                _FilterPublisher = StringResources.StringTable.KqT1ttjTA(5524);
                m_StructPublisher = StringResources.StringTable.KqT1ttjTA(5574);
                customerPublisher = StringResources.StringTable.KqT1ttjTA(5614);
                _ValPublisher = StringResources.StringTable.KqT1ttjTA(5652);
                _DescriptorPublisher = StringResources.StringTable.KqT1ttjTA(5684);
                m_StatusPublisher = StringResources.StringTable.KqT1ttjTA(5722);
                m_CreatorPublisher = StringResources.StringTable.KqT1ttjTA(5768);
                _ObjectPublisher = StringResources.StringTable.KqT1ttjTA(5810);
                dicPublisher = StringResources.StringTable.KqT1ttjTA(5852);
                _ConsumerPublisher = StringResources.StringTable.KqT1ttjTA(5890);
                classPublisher = StringResources.StringTable.KqT1ttjTA(5928);
                m_MerchantPublisher = StringResources.StringTable.KqT1ttjTA(5974);
                _MappingPublisher = StringResources.StringTable.KqT1ttjTA(6008);
                m_OrderPublisher = StringResources.StringTable.KqT1ttjTA(6070);
                _PagePublisher = StringResources.StringTable.KqT1ttjTA(6102);
                m_MessagePublisher = StringResources.StringTable.KqT1ttjTA(6128);
                m_PolicyPublisher = StringResources.StringTable.KqT1ttjTA(6158);
                _PropertyPublisher = StringResources.StringTable.KqT1ttjTA(6182);
                m_ExporterPublisher = StringResources.StringTable.KqT1ttjTA(6220);
                definitionPublisher = StringResources.StringTable.KqT1ttjTA(6252);
                templatePublisher = StringResources.StringTable.KqT1ttjTA(6294);
                m_ParamPublisher = StringResources.StringTable.KqT1ttjTA(6330);
                m_ComparatorPublisher = StringResources.StringTable.KqT1ttjTA(6368);
                accountPublisher = StringResources.StringTable.KqT1ttjTA(6402);
                _ObserverPublisher = StringResources.StringTable.KqT1ttjTA(6438);
                parserPublisher = StringResources.StringTable.KqT1ttjTA(6466);
                m_PrinterPublisher = StringResources.StringTable.KqT1ttjTA(6472);
                m_AdvisorPublisher = StringResources.StringTable.KqT1ttjTA(6478);
                _ListPublisher = StringResources.StringTable.KqT1ttjTA(6484);
                // These two keys are below the otherwise rising sequence, so they may share
                // entries that other code also reads.
                requestPublisher = StringResources.StringTable.KqT1ttjTA(3576);
                m_AttributePublisher = StringResources.StringTable.KqT1ttjTA(3582);
                m_StrategyPublisher = StringResources.StringTable.KqT1ttjTA(6490);
                _WriterPublisher = StringResources.StringTable.KqT1ttjTA(6496);
                _ExpressionPublisher = StringResources.StringTable.KqT1ttjTA(6502);
                _ConnectionPublisher = StringResources.StringTable.KqT1ttjTA(6508);
                m_RegPublisher = StringResources.StringTable.KqT1ttjTA(6514);
                servicePublisher = StringResources.StringTable.KqT1ttjTA(6520);
                repositoryPublisher = StringResources.StringTable.KqT1ttjTA(6526);
                _ProcessPublisher = StringResources.StringTable.KqT1ttjTA(6534);
            }

        }

        internal sealed partial class BroadcastMessenger : IDisposable
        {

            /// <summary>
            /// Native registry key handle used with the advapi32 calls below.
            /// </summary>
            private UIntPtr tokenizerPublisher;

            /// <summary>
            /// View value passed to the constructor; it is read-only after construction.
            /// </summary>
            private readonly int m_RulesPublisher;

            /// <summary>
            /// Constructor flag for whether this instance owns the key handle; the initializer's
            /// false is always replaced by the constructor argument.
            /// </summary>
            private readonly bool exceptionPublisher = false;

            /// <summary>
            /// These advapi32 functions return Win32 status codes, where 0 means success, rather
            /// than throwing.
            /// </summary>
            [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
            private static extern uint RegOpenKeyEx(UIntPtr hKey, string subKey, uint options, int samDesired, out UIntPtr result);

            [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
            private static extern int RegCreateKeyEx(UIntPtr hKey, string subKey, uint reserved, string className, uint options, int samDesired, IntPtr securityAttributes, out UIntPtr result, out uint disposition);

            [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
            private static extern int RegQueryValueEx(UIntPtr hKey, string valueName, IntPtr reserved, out uint type, IntPtr data, ref uint dataSize);

            [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
            private static extern int RegSetValueEx(UIntPtr hKey, string valueName, uint reserved, uint type, IntPtr data, uint dataSize);

            [DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
            private static extern int RegCloseKey(UIntPtr hKey);

            /// <summary>
            /// Private, so instances are created only inside this class; it stores the key handle,
            /// the view and the ownership flag without opening anything itself.
            /// </summary>
            private BroadcastMessenger(UIntPtr keyHandle, int view, bool ownsHandle)
            {
                tokenizerPublisher = keyHandle;
                m_RulesPublisher = view;
                exceptionPublisher = ownsHandle;
            }

        }

    }

}
