/*
 * Binds network listeners across the machine's local addresses, reads a per-machine identifier on
 * macOS, wraps a native registry key handle, and holds message strings. GetLocalAddresses gathers
 * distinct unicast addresses from interfaces that are up and ranks them with AddressScore. BindAll
 * and BindByFamily pass each address to AddListener, which stores a NetworkMonitor in the shared
 * proccesorProducer list. AnyListening, ConnectionCount and Stop read or tear down that same list.
 * GetPlatformUuid queries IOKit through P/Invoke, falls back to parsing the output of an external
 * process, and caches the result under a lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Threading;

#nullable disable
namespace Licensing
{
    internal partial class CodeLicenseProvider : LicenseProvider
    {
        internal partial class ListenerBinder
        {
            /// <summary>
            /// Interfaces that are not Up are skipped, so the result can be empty. The Contains
            /// check drops an address that appears on more than one interface. OrderByDescending
            /// puts the highest AddressScore first and keeps enumeration order among equal scores.
            /// ToList makes the ranked list concrete, so a caller that enumerates it twice does not
            /// query the interfaces again.
            /// </summary>
            public IEnumerable<IPAddress> GetLocalAddresses()
            {
                List<IPAddress> list = new List<IPAddress>();
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().Where(nic => nic.OperationalStatus == OperationalStatus.Up))
                    foreach (UnicastIPAddressInformation ip in nic.GetIPProperties().UnicastAddresses)
                        if (!list.Contains(ip.Address))
                            list.Add(ip.Address);
                return list.OrderByDescending(ip => AddressScore(ip)).ToList();
            }

            /// <summary>
            /// Only SocketException is caught, and the loop keeps going after it; any other
            /// exception leaves the method at once. For example, with three addresses where one
            /// bind fails, the default call returns with two listeners. With ignoreFailures false,
            /// Stop(false) removes those two as well and then the method throws.
            /// </summary>
            public ListenerBinder BindAll(int port, bool ignoreFailures = true)
            {
                var endpoints = GetLocalAddresses();
                var failed = false;
                foreach (var ip in endpoints)
                {
                    try
                    { AddListener(ip, port); }
                    catch (SocketException) { failed = true; }
                }


                // The check covers the whole proccesorProducer list, so listeners added before
                // this call can also satisfy it.
                if (!AnyListening())
                    throw new InvalidOperationException(StringResources.StringLookup.KqT1ttjTA(4430));
                if (failed && !ignoreFailures)
                { Stop(false); throw new InvalidOperationException(StringResources.StringLookup.KqT1ttjTA(4430)); }
                return this;
            }


            /// <summary>
            /// This binder is handed to the NetworkMonitor constructor. If that constructor throws,
            /// the list is left unchanged. Returning this allows calls to be chained.
            /// </summary>
            public ListenerBinder AddListener(IPAddress address, int port)
            {
                var listener = new NetworkMonitor(this, address, port);
                proccesorProducer.Add(listener);
                return this;
            }

            /// <summary>
            /// Any exception is caught, and only its text is kept in algoProducer, so each failure
            /// overwrites the previous one. Unlike BindAll, this method never throws when nothing
            /// ends up bound.
            /// </summary>
            public ListenerBinder BindByFamily(int port, AddressFamily addressFamilyFilter)
            {
                foreach (var ip in GetLocalAddresses().Where(i => i.AddressFamily == addressFamilyFilter))
                {
                    try
                    { AddListener(ip, port); }
                    catch (Exception e)
                    { algoProducer = e.ToString(); }
                }
                return this;
            }

            /// <summary>
            /// Reports whether any stored listener's lF1V8F017F() result is active; an empty list
            /// gives false.
            /// </summary>
            [SpecialName]
            public bool AnyListening() => proccesorProducer.Any(l => l.lF1V8F017F().IsActive());
            /// <summary>
            /// When waitForStop is true, each connection of each listener first gets tX0VzB3Ecn.
            /// ToArray takes a snapshot, so the connection collection can change during that loop.
            /// Stop then blocks, polling every 100 ms until no listener is active, and only after
            /// that empties the list.
            /// </summary>
            public void Stop(bool waitForStop)
            {
                if (waitForStop)
                {
                    foreach (var listener in proccesorProducer)
                        foreach (var client in listener.GetConnections().ToArray())
                            client.tX0VzB3Ecn();
                }
                // The lambda always returns true, so All visits every listener rather than
                // stopping early.
                proccesorProducer.All(l => { l.bWRVum0Rsl(true); return true; });
                while (proccesorProducer.Any(l => l.lF1V8F017F().IsActive())) Thread.Sleep(100);
                proccesorProducer.Clear();
            }

            /// <summary>
            /// Adds up the connection counts of all stored listeners; an empty list gives 0.
            /// </summary>
            [SpecialName]
            public int ConnectionCount() => proccesorProducer.Sum(l => l.ConnectionCount());

            /// <summary>
            /// The ?. invoke does nothing when no handler is attached, and the sender passed on is
            /// the binder itself.
            /// </summary>
            internal void RaisePropertyEvent(ServiceResponse args)
            { _PropertyProducer?.Invoke(this, args); }

            /// <summary>
            /// Handlers receive the binder as sender and the ServiceProxy as the event argument.
            /// </summary>
            internal void RaiseMessage(NetworkMonitor listener, ServiceProxy l)
            { _MessageProducer?.Invoke(this, l); }

            /// <summary>
            /// Handlers receive the binder as sender; nothing happens when serviceProducer has no
            /// subscribers.
            /// </summary>
            internal void RaiseServiceEvent(NetworkMonitor listener, ServiceProxy l)
            { serviceProducer?.Invoke(this, l); }


            /// <summary>
            /// Delegates to DbS6EwGwsJ, and GetLocalAddresses places addresses with higher values
            /// first.
            /// </summary>
            private int AddressScore(IPAddress address)
            {
                return DbS6EwGwsJ(address);
            }
        }

        /// <summary>
        /// Exposes TcpListener's protected Active property, which turns true once Start has run and
        /// false after Stop.
        /// </summary>
        internal class ActiveTcpListener : TcpListener
        {
            public ActiveTcpListener(IPEndPoint localEndpoint) : base(localEndpoint) { }
            public ActiveTcpListener(IPAddress localaddr, int port) : base(localaddr, port) { }
            [SpecialName]
            public bool IsActive() => base.Active;
        }

        /// <summary>
        /// Mirrors CoreFoundation's CFRange, which is two pointer-sized signed values: location
        /// first, then length. The declaration order of the two fields must stay as it is, because
        /// the struct is passed by value to native code.
        /// </summary>
        internal struct CfRange
        {
            /// <summary>
            /// Both accessors convert with ToInt32, which throws OverflowException on a 64-bit
            /// process if a stored value is outside the int range.
            /// </summary>
            public int Location => Malloc.ToInt32(); private readonly IntPtr Malloc;
            private readonly IntPtr length;
            [SpecialName]
            public int Length() => length.ToInt32();

            /// <summary>
            /// On a 32-bit process, IntPtr(long) throws OverflowException for values that do not
            /// fit in 32 bits.
            /// </summary>
            public CfRange(long loc, long len) { Malloc = new IntPtr(loc); length = new IntPtr(len); }
        }


        /// <summary>
        /// Reads a hardware identifier string through IOKit and CoreFoundation, which exist only on
        /// macOS.
        /// </summary>
        internal class MacPlatformUuidReader
        {
            private const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
            private const string IOKitLibrary = "/System/Library/Frameworks/IOKit.framework/IOKit";
            [DllImport(IOKitLibrary)]
            private static extern uint IOServiceGetMatchingService(uint masterPort, IntPtr matchingDictionary);
            [DllImport(IOKitLibrary)]
            private static extern IntPtr IOServiceMatching(string s);
            [DllImport(IOKitLibrary)]
            private static extern IntPtr IORegistryEntryCreateCFProperty(uint entry, IntPtr key, IntPtr allocator, uint options);
            [DllImport(IOKitLibrary)]
            private static extern int IOObjectRelease(uint o);

            [DllImport(CoreFoundationLibrary, CharSet = CharSet.Unicode)]
            static extern IntPtr CFStringCreateWithCharacters(IntPtr alloc, string value, int count);

            [DllImport(CoreFoundationLibrary, CharSet = CharSet.Unicode)]
            static extern IntPtr CFStringGetCharacters(IntPtr theString, CfRange range, IntPtr buffer);

            [DllImport(CoreFoundationLibrary, CharSet = CharSet.Unicode)]
            static extern IntPtr CFStringGetCharactersPtr(IntPtr theString);

            [DllImport(CoreFoundationLibrary)]
            public static extern uint CFGetTypeID(IntPtr cf);
            [DllImport(CoreFoundationLibrary)]
            public static extern uint CFStringGetTypeID();
            [DllImport(CoreFoundationLibrary, CharSet = CharSet.Unicode)]
            static extern int CFStringGetLength(IntPtr theString);

            /// <summary>
            /// Passing a zero allocator selects CoreFoundation's default allocator. The count is
            /// value.Length, the number of UTF-16 code units, which matches what
            /// CFStringCreateWithCharacters expects. The returned reference is a newly created CF
            /// object.
            /// </summary>
            public static IntPtr CreateCFString(string value) => CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);

            /// <summary>
            /// A zero pointer gives null. CFStringGetCharactersPtr returns zero when the string's
            /// internal storage cannot be exposed directly as UTF-16. In that case the characters
            /// are copied into a temporary buffer of count * 2 bytes, two bytes per UTF-16 unit.
            /// For example, 12 characters need 24 bytes.
            /// </summary>
            static unsafe string ReadCFString(IntPtr ptr)
            {
                if (ptr == IntPtr.Zero)
                    return null;
                var count = CFStringGetLength(ptr);
                var chrsPtr = CFStringGetCharactersPtr(ptr);
                var chrs = IntPtr.Zero;
                if (chrsPtr == IntPtr.Zero)
                {
                    var range = new CfRange(0, count);
                    chrs = Marshal.AllocCoTaskMem(count * 2);
                    CFStringGetCharacters(ptr, range, chrs);
                    chrsPtr = chrs;
                }

                // The string constructor copies the characters, which is why the temporary buffer
                // can be freed on the next line.
                var result = new string((char*)chrsPtr, 0, count);
                if (chrs != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(chrs);
                return result;
            }
            /// <summary>
            /// resolved is set before the lookup runs, so a lookup is tried at most once per
            /// process. Every later call returns cachedUuid, whether the result came from IOKit,
            /// from the process output or from the fixed fallback.
            /// </summary>
            static bool resolved = false;
            private static string cachedUuid = "";
            static object syncRoot = new object();
            public static string GetPlatformUuid()
            {

                // The lock makes concurrent first callers wait for a single lookup and then read
                // the same cached value.
                lock (syncRoot)
                {
                    if (resolved) return cachedUuid;
                    resolved = true;
                    try
                    {
                        string sm_serial_number = string.Empty;
                        // Port 0 selects IOKit's default port. IOServiceMatching builds the
                        // matching dictionary, and IOServiceGetMatchingService returns 0 when no
                        // service matches.
                        uint platformExpert = IOServiceGetMatchingService(0,
                                IOServiceMatching(StringResources.StringLookup.KqT1ttjTA(4484)));
                        if (platformExpert != 0)
                        {
                            // This call returns zero when the service has no property under the
                            // given key, and in that case sm_serial_number stays empty.
                            IntPtr serialNumberRef = IORegistryEntryCreateCFProperty(platformExpert,
                                                                         CreateCFString(StringResources.StringLookup.KqT1ttjTA(4532)), IntPtr.Zero, 0);
                            if (serialNumberRef != IntPtr.Zero)
                            {
                                sm_serial_number = ReadCFString(serialNumberRef);
                            }

                            IOObjectRelease(platformExpert);
                        }
                        cachedUuid = sm_serial_number;
                        // A null or empty result is turned into an exception on purpose, so that
                        // control moves to the fallback in the catch block, which then replaces
                        // cachedUuid.
                        if (cachedUuid == null || cachedUuid.Length == 0) { throw new Exception(); }
                        return sm_serial_number;
                    }
                    catch
                    {
                        try
                        {
                            // UseShellExecute must be false for the stream redirection set here to
                            // work.
                            var process = Process.Start(new ProcessStartInfo(StringResources.StringLookup.KqT1ttjTA(4580))
                            { Arguments = StringResources.StringLookup.KqT1ttjTA(4588), CreateNoWindow = true, RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true, UserName = Environment.UserName, UseShellExecute = false });
                            var output = process.StandardOutput.ReadToEnd();
                            // The error output is read and then discarded.
                            process.StandardError.ReadToEnd();
                            if (output == null) output = "";
                            // The output is accepted only if it contains the same key used for the
                            // IOKit property. It is split on spaces, and the last token of the
                            // whole output is taken, with quotes and line breaks trimmed. For
                            // example, output ending in = "ABC" followed by a newline yields ABC.
                            if (output.IndexOf(StringResources.StringLookup.KqT1ttjTA(4532)) >= 0)
                            {
                                var parts = output.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                return cachedUuid = parts[parts.Length - 1].Trim('"', '\r', '\n');
                            }
                        }
                        catch
                        {

                        }
                        // This is reached when neither source produced a value, including when the
                        // process could not start or its output lacked the key; the fixed string
                        // is cached like any other result.
                        return cachedUuid = StringResources.StringLookup.KqT1ttjTA(4734);
                    }
                }
            }
        }



        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            /// <summary>
            /// Holds the native key handle that is passed as hKey to the advapi32 imports declared
            /// below.
            /// </summary>
            private UIntPtr _StateProducer;
            private readonly int _VisitorProducer;
            /// <summary>
            /// Records whether the wrapper owns _StateProducer; FromHandle always sets this to
            /// false.
            /// </summary>
            private readonly bool taskProducer;
            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            static extern uint RegOpenKeyEx(UIntPtr hKey, string subKey, uint ulOptions, int samDesired, out UIntPtr hkResult);
            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            static extern int RegCreateKeyEx(UIntPtr hKey, string lpSubKey, uint Reserved, string lpClass, uint dwOptions, int samDesired, IntPtr lpSecurityAttributes, out UIntPtr phkResult, out uint lpdwDisposition);
            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, IntPtr lpReserved, out uint lpType, IntPtr lpData, ref uint lpcbData);
            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            static extern int RegSetValueEx(UIntPtr hKey, string lpValueName, uint Reserved, uint dwType, IntPtr lpData, uint cbData);
            [DllImport("advapi32.dll")]
            static extern int RegCloseKey(UIntPtr hKey);
            /// <summary>
            /// Private, so instances are created only through the static factories.
            /// </summary>
            private RegistryKeyHandle(UIntPtr handle, int offset, bool ownsHandle)
            {
                _StateProducer = handle;
                _VisitorProducer = offset;
                taskProducer = ownsHandle;
            }
            /// <summary>
            /// On a 64-bit process the value is cast through int first, so it is sign-extended. For
            /// example, 0x80000001 becomes 0xFFFFFFFF80000001, which is the pointer-sized form that
            /// predefined root-key handles take on 64-bit Windows. A 32-bit process keeps the value
            /// unchanged.
            /// </summary>
            internal static CodeLicenseProvider.RegistryKeyHandle FromHandle(uint handle, int offset)
            {
                return new CodeLicenseProvider.RegistryKeyHandle(UIntPtr.Size == 8 ? new UIntPtr((ulong)(int)handle) : new UIntPtr(handle), offset, false);
            }
            [SpecialName]
            internal static CodeLicenseProvider.RegistryKeyHandle LocalMachine() => FromHandle(0x80000001, 0);
        }
        /// <summary>
        /// Each static field is filled through StringLookup, in declaration order, the first time
        /// the class is touched. If a lookup throws, that exception surfaces wrapped in a
        /// TypeInitializationException, and the class cannot be used afterwards.
        /// </summary>
        internal class LicenseMessages
        {
            /// <summary>
            /// These fields are writable statics, not constants, so code can replace a message at
            /// run time.
            /// </summary>
            internal static string exporterProducer =
                StringResources.StringLookup.KqT1ttjTA(4742);

            internal static string collectionProducer =
                StringResources.StringLookup.KqT1ttjTA(4788);

            internal static string _BridgeProducer =
                StringResources.StringLookup.KqT1ttjTA(4804);

            internal static string productProducer =
                StringResources.StringLookup.KqT1ttjTA(4854);

            internal static string contextProducer =
                StringResources.StringLookup.KqT1ttjTA(4894);

            internal static string m_DescriptorProducer =
                StringResources.StringLookup.KqT1ttjTA(4932);

            internal static string _TokenizerProducer =
                StringResources.StringLookup.KqT1ttjTA(4964);

            internal static string annotationProducer =
                StringResources.StringLookup.KqT1ttjTA(5002);

            internal static string _ReponseProducer =
                StringResources.StringLookup.KqT1ttjTA(5048);

            internal static string _PolicyProducer =
                StringResources.StringLookup.KqT1ttjTA(5090);

            internal static string _FilterProducer =
                StringResources.StringLookup.KqT1ttjTA(5132);

            internal static string _RecordProducer =
                StringResources.StringLookup.KqT1ttjTA(5170);

            internal static string _CreatorProducer =
                StringResources.StringLookup.KqT1ttjTA(5208);

            internal static string _TestsProducer =
                StringResources.StringLookup.KqT1ttjTA(5254);

            internal static string _ListProducer =
                StringResources.StringLookup.KqT1ttjTA(5288);

            internal static string _PoolProducer =
                StringResources.StringLookup.KqT1ttjTA(5350);

            internal static string m_CallbackProducer =
                StringResources.StringLookup.KqT1ttjTA(5382);

            internal static string m_InterceptorProducer =
                StringResources.StringLookup.KqT1ttjTA(5408);

            internal static string _InitializerProducer =
                StringResources.StringLookup.KqT1ttjTA(5438);

            internal static string containerProducer =
                StringResources.StringLookup.KqT1ttjTA(5462);

            internal static string _FactoryProducer =
                StringResources.StringLookup.KqT1ttjTA(5500);

            internal static string m_TagProducer =
                StringResources.StringLookup.KqT1ttjTA(5532);

            internal static string accountProducer =
                StringResources.StringLookup.KqT1ttjTA(5574);

            internal static string rulesProducer =
                StringResources.StringLookup.KqT1ttjTA(5610);

            internal static string statusProducer =
                StringResources.StringLookup.KqT1ttjTA(5648);

            internal static string m_PrinterProducer =
                StringResources.StringLookup.KqT1ttjTA(5682);

            internal static string watcherProducer =
                StringResources.StringLookup.KqT1ttjTA(5718);

            internal static string clientProducer =
                StringResources.StringLookup.KqT1ttjTA(5746);

            internal static string _ExpressionProducer =
                StringResources.StringLookup.KqT1ttjTA(5752);

            internal static string orderProducer =
                StringResources.StringLookup.KqT1ttjTA(5758);

            internal static string prototypeProducer =
                StringResources.StringLookup.KqT1ttjTA(5764);

            internal static string m_IteratorProducer =
                StringResources.StringLookup.KqT1ttjTA(2856);

            internal static string m_InfoProducer =
                StringResources.StringLookup.KqT1ttjTA(2862);

            internal static string _ComparatorProducer =
                StringResources.StringLookup.KqT1ttjTA(5770);

            internal static string _MapProducer =
                StringResources.StringLookup.KqT1ttjTA(5776);

            internal static string _ImporterProducer =
                StringResources.StringLookup.KqT1ttjTA(5782);

            internal static string _DicProducer =
                StringResources.StringLookup.KqT1ttjTA(5788);

            internal static string m_ConfigurationProducer =
                StringResources.StringLookup.KqT1ttjTA(5794);

            internal static string m_QueueProducer =
                StringResources.StringLookup.KqT1ttjTA(5800);

            internal static string resolverProducer =
                StringResources.StringLookup.KqT1ttjTA(5806);

            internal static string _InvocationProducer =
                StringResources.StringLookup.KqT1ttjTA(5814);
        }
    }
}
