/*
 * Collects the machine-specific pieces a license provider relies on. A table of lookup strings is
 * filled once when the type loads. A macOS routine reads a platform serial through IOKit and
 * CoreFoundation, falls back to parsing a child process's output, and caches the result behind a
 * lock. A thin wrapper holds Windows registry key handles. A group of TCP listeners binds on the
 * machine's own unicast addresses, raises events for its entries, and is torn down by polling
 * until every listener reports inactive.
 */
namespace Licensing
{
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

    internal partial class MachineLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Holds strings fetched by index from LicenseHelpers.StringResources; all are resolved in
        /// the static constructor, so every field is set before any member of the class is first
        /// used.
        /// </summary>
        internal class ResourceStrings
        {
            internal static string _HelperCollection;

            internal static string _EventCollection;

            internal static string _ProducerCollection;

            internal static string tokenizerCollection;

            internal static string m_IndexerCollection;

            internal static string m_ComposerCollection;

            internal static string resolverCollection;

            internal static string m_ConfigCollection;

            internal static string dicCollection;

            internal static string initializerCollection;

            internal static string errorCollection;

            internal static string _FacadeCollection;

            internal static string readerCollection;

            internal static string merchantCollection;

            internal static string _ServerCollection;

            internal static string _ConnectionCollection;

            internal static string authenticationCollection;

            internal static string _RuleCollection;

            internal static string systemCollection;

            internal static string _CallbackCollection;

            internal static string productCollection;

            internal static string refCollection;

            internal static string iteratorCollection;

            internal static string _InterpreterCollection;

            internal static string invocationCollection;

            internal static string itemCollection;

            internal static string listenerCollection;

            internal static string _ImporterCollection;

            internal static string m_ParamCollection;

            internal static string wrapperCollection;

            internal static string m_AttrCollection;

            internal static string _AnnotationCollection;
            internal static string tagCollection;

            internal static string _AttributeCollection;

            internal static string m_InstanceCollection;

            internal static string m_WriterCollection;

            internal static string m_ValCollection;

            internal static string taskCollection;

            internal static string _RulesCollection;

            internal static string factoryCollection;

            internal static string m_StrategyCollection;

            public ResourceStrings() {}

            /// <summary>
            /// Runs once, before the first access to any field; if one lookup throws, the runtime
            /// wraps it in a TypeInitializationException and later accesses to the class fail too.
            /// </summary>
            static ResourceStrings()
            {
                _HelperCollection = LicenseHelpers.StringResources.KqT1ttjTA(4186);
                _EventCollection = LicenseHelpers.StringResources.KqT1ttjTA(4232);
                _ProducerCollection = LicenseHelpers.StringResources.KqT1ttjTA(4248);
                tokenizerCollection = LicenseHelpers.StringResources.KqT1ttjTA(4298);
                m_IndexerCollection = LicenseHelpers.StringResources.KqT1ttjTA(4338);
                m_ComposerCollection = LicenseHelpers.StringResources.KqT1ttjTA(4376);
                resolverCollection = LicenseHelpers.StringResources.KqT1ttjTA(4408);
                m_ConfigCollection = LicenseHelpers.StringResources.KqT1ttjTA(4446);
                dicCollection = LicenseHelpers.StringResources.KqT1ttjTA(4492);
                initializerCollection = LicenseHelpers.StringResources.KqT1ttjTA(4534);
                errorCollection = LicenseHelpers.StringResources.KqT1ttjTA(4576);
                _FacadeCollection = LicenseHelpers.StringResources.KqT1ttjTA(4614);
                readerCollection = LicenseHelpers.StringResources.KqT1ttjTA(4652);
                merchantCollection = LicenseHelpers.StringResources.KqT1ttjTA(4698);
                _ServerCollection = LicenseHelpers.StringResources.KqT1ttjTA(4732);
                _ConnectionCollection = LicenseHelpers.StringResources.KqT1ttjTA(4794);
                authenticationCollection = LicenseHelpers.StringResources.KqT1ttjTA(4826);
                _RuleCollection = LicenseHelpers.StringResources.KqT1ttjTA(4852);
                systemCollection = LicenseHelpers.StringResources.KqT1ttjTA(4882);
                _CallbackCollection = LicenseHelpers.StringResources.KqT1ttjTA(4906);
                productCollection = LicenseHelpers.StringResources.KqT1ttjTA(4944);
                refCollection = LicenseHelpers.StringResources.KqT1ttjTA(4976);
                iteratorCollection = LicenseHelpers.StringResources.KqT1ttjTA(5018);
                _InterpreterCollection = LicenseHelpers.StringResources.KqT1ttjTA(5054);
                invocationCollection = LicenseHelpers.StringResources.KqT1ttjTA(5092);
                itemCollection = LicenseHelpers.StringResources.KqT1ttjTA(5126);
                listenerCollection = LicenseHelpers.StringResources.KqT1ttjTA(5162);
                _ImporterCollection = LicenseHelpers.StringResources.KqT1ttjTA(5190);
                m_ParamCollection = LicenseHelpers.StringResources.KqT1ttjTA(5196);
                wrapperCollection = LicenseHelpers.StringResources.KqT1ttjTA(5202);
                m_AttrCollection = LicenseHelpers.StringResources.KqT1ttjTA(5208);
                _AnnotationCollection = LicenseHelpers.StringResources.KqT1ttjTA(2300);
                tagCollection = LicenseHelpers.StringResources.KqT1ttjTA(2306);
                _AttributeCollection = LicenseHelpers.StringResources.KqT1ttjTA(5214);
                m_InstanceCollection = LicenseHelpers.StringResources.KqT1ttjTA(5220);
                m_WriterCollection = LicenseHelpers.StringResources.KqT1ttjTA(5226);
                m_ValCollection = LicenseHelpers.StringResources.KqT1ttjTA(5232);
                taskCollection = LicenseHelpers.StringResources.KqT1ttjTA(5238);
                _RulesCollection = LicenseHelpers.StringResources.KqT1ttjTA(5244);
                factoryCollection = LicenseHelpers.StringResources.KqT1ttjTA(5250);
                m_StrategyCollection = LicenseHelpers.StringResources.KqT1ttjTA(5258);
            }
        }

        // Platform: macOS
        internal unsafe class MacIdentifierSource
        {
            /// <summary>
            /// Absolute framework paths let the DllImport loader find the binary without a search
            /// path.
            /// </summary>
            const string CoreFoundation = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

            const string IOKit = "/System/Library/Frameworks/IOKit.framework/IOKit";

            /// <summary>
            /// True once a lookup has been attempted, whether or not it produced a real value, so
            /// the native and fallback work run at most once per process.
            /// </summary>
            static bool serialLoaded;

            static string serial;

            /// <summary>
            /// Guards serialLoaded and serial together; it must be created before any call to
            /// GetPlatformSerial, which the static constructor ensures.
            /// </summary>
            static object serialLock;

            /// <summary>
            /// The first argument is passed as 0 below, which IOKit treats as the default port; the
            /// result is 0 when no service matches.
            /// </summary>
            [DllImport(IOKit, EntryPoint = "IOServiceGetMatchingService")]
            static extern uint IOServiceGetMatchingService(uint p0, nint p1);

            [DllImport(IOKit, EntryPoint = "IOServiceMatching")]
            static extern nint IOServiceMatching(string p0);

            [DllImport(IOKit, EntryPoint = "IORegistryEntryCreateCFProperty")]
            static extern nint IORegistryEntryCreateCFProperty(uint p0, nint p1, nint p2, uint p3);

            [DllImport(IOKit, EntryPoint = "IOObjectRelease")]
            static extern int IOObjectRelease(uint p0);

            [DllImport(CoreFoundation, EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
            static extern nint CFStringCreateWithCharacters(nint p0, string p1, int p2);

            /// <summary>
            /// Copies the UTF-16 units in the given range into caller memory; the range goes by
            /// value as StringRange, whose two pointer-sized fields match CFRange.
            /// </summary>
            [DllImport(CoreFoundation, EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
            static extern nint CFStringGetCharacters(nint p0, StringRange p1, nint p2);

            /// <summary>
            /// Returns a pointer to the string's internal UTF-16 storage, or zero when it isn't
            /// stored that way, which is why ReadCFString keeps a copy path.
            /// </summary>
            [DllImport(CoreFoundation, EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
            static extern nint CFStringGetCharactersPtr(nint p0);

            /// <summary>
            /// Comparing CFGetTypeID of an object with CFStringGetTypeID tells whether the object
            /// is a CFString.
            /// </summary>
            [DllImport(CoreFoundation, EntryPoint = "CFGetTypeID")]
            public static extern uint CFGetTypeID(nint p0);

            [DllImport(CoreFoundation, EntryPoint = "CFStringGetTypeID")]
            public static extern uint CFStringGetTypeID();

            [DllImport(CoreFoundation, EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
            static extern int CFStringGetLength(nint p0);

            /// <summary>
            /// A zero allocator selects the default allocator; the length is counted in UTF-16
            /// units, which is what string.Length gives, and a null text throws at text.Length.
            /// </summary>
            public static nint CreateCFString(string text) => CFStringCreateWithCharacters(nint.Zero, text, text.Length);

            /// <summary>
            /// Returns null for a zero handle; otherwise it reads the characters straight from
            /// internal storage when CoreFoundation exposes it, or from a temporary copy that it
            /// frees itself.
            /// </summary>
            static string ReadCFString(nint cfString)
            {
                if(cfString==nint.Zero)
                {
                    return null;
                }

                int length = CFStringGetLength(cfString);
                nint chars = CFStringGetCharactersPtr(cfString);
                nint buffer = nint.Zero;
                if(chars==nint.Zero)
                {
                    StringRange range = new StringRange(0,length);
                    // Two bytes per UTF-16 unit, so a 12-character string needs a 24-byte buffer.
                    buffer = Marshal.AllocCoTaskMem(length*2);
                    CFStringGetCharacters(cfString,range,buffer);
                    chars = buffer;
                }

                // The string constructor copies the characters, so the temporary buffer can be
                // freed afterwards; freeing it first would read released memory.
                string result = new string((char*)chars,0,length);
                if(buffer!=nint.Zero)
                {
                    Marshal.FreeCoTaskMem(buffer);
                }

                return result;
            }

            /// <summary>
            /// Tries the IOKit registry property first, then an external command, then a fixed
            /// string from the resource table; whichever value is reached is stored in serial and
            /// returned to every later caller.
            /// </summary>
            public static string GetPlatformSerial()
            {
                lock(serialLock)
                {
                    if(serialLoaded)
                    {
                        return serial;
                    }

                    // Set before the lookup, so a failed or empty attempt is also cached rather
                    // than retried on the next call.
                    serialLoaded = true;
                    try
                    {
                        string value = string.Empty;
                        // The same resource index is used for the property key here and for the
                        // output check in the fallback, so both sources look for the same key.
                        uint service = IOServiceGetMatchingService(0, IOServiceMatching(LicenseHelpers.StringResources.KqT1ttjTA(3928)));
                        if(service!=0)
                        {
                            nint property = IORegistryEntryCreateCFProperty(service,CreateCFString(LicenseHelpers.StringResources.KqT1ttjTA(3976)),nint.Zero,0);
                            if(property!=nint.Zero)
                            {
                                value = ReadCFString(property);
                            }

                            IOObjectRelease(service);
                        }

                        serial = value;
                        // An empty or null result is sent to the fallback path by throwing into
                        // the catch below.
                        if(serial==null||serial.Length==0)
                        {
                            throw new Exception();
                        }

                        return value;
                    }
                    catch
                    {
                        try
                        {
                            // Standard input, output and error are all redirected with no window;
                            // error output is read and discarded.
                            Process process = Process.Start(new ProcessStartInfo(LicenseHelpers.StringResources.KqT1ttjTA(4024)) {Arguments=LicenseHelpers.StringResources.KqT1ttjTA(4032),CreateNoWindow=true,RedirectStandardOutput=true,RedirectStandardError=true,RedirectStandardInput=true,UserName=Environment.UserName,UseShellExecute=false});
                            string output = process.StandardOutput.ReadToEnd();
                            process.StandardError.ReadToEnd();
                            if(output==null)
                            {
                                output="";
                            }

                            // Output is trusted only when it contains the property key string;
                            // otherwise control falls through to the fixed value.
                            if(output.IndexOf(LicenseHelpers.StringResources.KqT1ttjTA(3976))>=0)
                            {
                                // For output such as key value "X1Y2" followed by CR LF, the last
                                // space-separated token is "X1Y2" with its line break, and the
                                // trim leaves X1Y2.
                                string[] parts = output.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                                serial = parts[parts.Length-1].Trim(new[] {'\"','\r','\n'});
                                return serial;
                            }
                        }
                        catch
                        {
                        }

                        // Reached when neither source yields a value, or when the process could
                        // not be started or read.
                        serial = LicenseHelpers.StringResources.KqT1ttjTA(4178);
                        return serial;
                    }
                }
            }

            /// <summary>
            /// Initialising serialLock here matters: locking on a null object would throw on the
            /// first call.
            /// </summary>
            static MacIdentifierSource()
            {
                serialLoaded = false;
                serial = "";
                serialLock = new object();
            }

            public MacIdentifierSource() {}
        }

        // Platform: Windows
        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            /// <summary>
            /// Native key handle wrapped by this instance.
            /// </summary>
            private UIntPtr utilsCollection;

            private readonly int algoCollection;

            /// <summary>
            /// Whether this instance owns the handle; every handle built through FromHandleValue
            /// passes false.
            /// </summary>
            private readonly bool m_PredicateCollection;

            private RegistryKeyHandle(UIntPtr handle, int flags, bool ownsHandle)
            {
                utilsCollection=handle;
                algoCollection=flags;
                m_PredicateCollection=ownsHandle;
            }

            [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
            private static extern uint RegOpenKeyEx(UIntPtr p0, string p1, uint p2, int p3, out UIntPtr p4);

            [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
            private static extern int RegCreateKeyEx(UIntPtr p0, string p1, uint p2, string p3, uint p4, int p5, IntPtr p6, out UIntPtr p7, out uint p8);

            [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
            private static extern int RegQueryValueEx(UIntPtr p0, string p1, IntPtr p2, out uint p3, IntPtr p4, ref uint p5);

            [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
            private static extern int RegSetValueEx(UIntPtr p0, string p1, uint p2, uint p3, IntPtr p4, uint p5);

            [DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
            private static extern int RegCloseKey(UIntPtr p0);

            /// <summary>
            /// On 64-bit the value is cast through int, so it is sign-extended: 0x80000001 becomes
            /// int -2147483647 and then 0xFFFFFFFF80000001. On 32-bit it is used unchanged.
            /// </summary>
            internal static RegistryKeyHandle FromHandleValue(uint handleValue, int flags) => new RegistryKeyHandle(UIntPtr.Size==8 ? new UIntPtr((ulong)(int)handleValue) : new UIntPtr(handleValue),flags,false);
            /// <summary>
            /// 2147483649u is 0x80000001, widened through FromHandleValue with flags 0 and no
            /// ownership.
            /// </summary>
            internal static RegistryKeyHandle GetCurrentUserRoot() => FromHandleValue(2147483649u,0);
        }

        /// <summary>
        /// Sequential layout of two pointer-sized fields, so on both 32-bit and 64-bit processes it
        /// has the same shape as a CFRange passed by value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct StringRange
        {
            private readonly nint location;

            private readonly nint length;

            /// <summary>
            /// ToInt32 throws OverflowException on a 64-bit process if the value is outside int
            /// range.
            /// </summary>
            public int Location => location.ToInt32();

            public int GetLength() => length.ToInt32();

            /// <summary>
            /// On a 32-bit process, new IntPtr(long) throws OverflowException for values outside
            /// int range.
            /// </summary>
            public StringRange(long start, long count)
            {
                location=new IntPtr(start);
                length=new IntPtr(count);
            }
        }

        internal partial class ListenerGroup
        {
            /// <summary>
            /// Gathers unicast addresses only from interfaces that are Up, drops duplicates by
            /// IPAddress equality, and returns a materialised list sorted by AddressPriority from
            /// high to low; the stable sort keeps discovery order among equal priorities.
            /// </summary>
            public IEnumerable<IPAddress> GetLocalAddresses()
            {
                List<IPAddress> addresses = new List<IPAddress>();
                foreach(NetworkInterface adapter in from ni in NetworkInterface.GetAllNetworkInterfaces() where ni.OperationalStatus==OperationalStatus.Up select ni)
                {
                    foreach(UnicastIPAddressInformation unicast in adapter.GetIPProperties().UnicastAddresses)
                    {
                        if(!addresses.Contains(unicast.Address))
                        {
                            addresses.Add(unicast.Address);
                        }
                    }
                }

                return (from address in addresses orderby AddressPriority(address) descending select address).ToList();
            }

            /// <summary>
            /// Binds on every local address; a SocketException from AddListener only marks a
            /// failure, while other exceptions propagate. For example, with two addresses where one
            /// fails, the default call returns with one listener, but passing false stops
            /// everything and throws.
            /// </summary>
            public ListenerGroup Listen(int port, bool ignoreBindErrors = true)
            {
                IEnumerable<IPAddress> addresses = GetLocalAddresses();
                bool bindFailed = false;
                foreach(IPAddress address in addresses)
                {
                    try
                    {
                        AddListener(address,port);
                    }
                    catch(SocketException)
                    {
                        bindFailed=true;
                    }
                }

                // Also throws when no addresses were found at all, because no entry exists to be
                // active.
                if(!HasActiveListeners())
                {
                    throw new InvalidOperationException(LicenseHelpers.StringResources.KqT1ttjTA(3874));
                }

                if(bindFailed&&!ignoreBindErrors)
                {
                    // Stop clears every entry, including ones added before this call, so a failed
                    // strict call leaves the group empty.
                    Stop(false);
                    throw new InvalidOperationException(LicenseHelpers.StringResources.KqT1ttjTA(3874));
                }

                return this;
            }

            /// <summary>
            /// Raises the probe event with the group as sender; it does nothing when no handler is
            /// attached.
            /// </summary>
            internal void OnProbeResponse(ProbeResponse response)
            {
                if(_DecoratorCollection!=null)
                {
                    _DecoratorCollection.Invoke(this,response);
                }
            }

            public ListenerGroup AddListener(IPAddress address, int port)
            {
                ListenerEntry entry = new ListenerEntry(this,address,port);
                collectionCollection.Add(entry);
                return this;
            }

            /// <summary>
            /// Binds only addresses of the given family and never throws for a failed bind. Each
            /// failure overwrites identifierCollection, so only the last error text is kept, and no
            /// check for active listeners is made.
            /// </summary>
            public ListenerGroup ListenOnFamily(int port, AddressFamily family)
            {
                IEnumerable<IPAddress> addresses = GetLocalAddresses();
                foreach(IPAddress address in addresses.Where(a => a.AddressFamily==family))
                {
                    try
                    {
                        AddListener(address,port);
                    }
                    catch(Exception ioe)
                    {
                        identifierCollection=ioe.ToString();
                    }
                }

                return this;
            }

            /// <summary>
            /// True when at least one entry's listener reports Active.
            /// </summary>
            public bool HasActiveListeners() => collectionCollection.Any(entry => entry.lF1V8F017F().IsListenerActive());

            /// <summary>
            /// When closeConnections is true, it first acts on every observer of every entry. It
            /// then calls bWRVum0Rsl(true) on each entry and blocks, polling every 100 ms, until no
            /// listener is active, and only then clears the entries.
            /// </summary>
            public void Stop(bool closeConnections)
            {
                if(closeConnections)
                {
                    foreach(ListenerEntry entry in collectionCollection)
                    {
                        // The observers are copied to an array first, so changes to the underlying
                        // collection during the calls below do not break the loop.
                        ConnectionEventArgs[] observers = entry.GetObservers().ToArray();
                        foreach(ConnectionEventArgs observer in observers)
                        {
                            observer.tX0VzB3Ecn();
                        }
                    }
                }

                // The lambda always returns true because All stops at the first false; this way
                // every entry is visited.
                Func<ListenerEntry, bool> stopEntry = entry =>
                {
                    entry.bWRVum0Rsl(true);
                    return true;
                };
                collectionCollection.All(stopEntry);
                while(collectionCollection.Any(entry => entry.lF1V8F017F().IsListenerActive()))
                {
                    Thread.Sleep(100);
                }

                collectionCollection.Clear();
            }

            /// <summary>
            /// Sums GetObserverCount over all entries; it returns 0 when the group is empty.
            /// </summary>
            public int TotalListenerCount() => collectionCollection.Sum(entry => entry.GetObserverCount());

            /// <summary>
            /// Forwards the entry's event to _ModelCollection with the group as sender, so
            /// subscribers do not see which entry raised it.
            /// </summary>
            internal void OnModelChanged(ListenerEntry entry, ConnectionEventArgs args)
            {
                if(_ModelCollection!=null)
                {
                    _ModelCollection.Invoke(this,args);
                }
            }

            /// <summary>
            /// Same forwarding as OnModelChanged, but to m_AdapterCollection.
            /// </summary>
            internal void OnAdapterChanged(ListenerEntry entry, ConnectionEventArgs args)
            {
                if(m_AdapterCollection!=null)
                {
                    m_AdapterCollection.Invoke(this,args);
                }
            }

            /// <summary>
            /// Higher results sort earlier in GetLocalAddresses.
            /// </summary>
            private int AddressPriority(IPAddress address) => DbS6EwGwsJ(address);
        }

        /// <summary>
        /// Exposes TcpListener's protected Active flag, which is true between Start and Stop.
        /// </summary>
        internal class ProbePolicy : TcpListener
        {
            public ProbePolicy(IPEndPoint endPoint) : base(endPoint) {}
            public ProbePolicy(IPAddress address, int port) : base(address,port) {}
            public bool IsListenerActive() => Active;
        }
    }
}
