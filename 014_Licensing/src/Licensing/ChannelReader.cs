/*
 * Keeps a set of TCP listener states bound to local interface addresses and forwards their data
 * and connection events to registered handlers. It also reads a machine serial number through
 * IOKit and CoreFoundation, holds a table of strings filled once at type load, and wraps raw
 * Windows registry key handles. GetLocalAddresses gathers and ranks addresses,
 * ListenOnAllAddresses or AddListenersForFamily call AddListener once per address, and every
 * resulting CollectorState goes into clientRef. HasActiveListener, StopAll and ListenerCount all
 * read that shared list. StopAll is the step that empties it again. The serial is computed once
 * under a lock and cached for all later calls.
 */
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
using Encryption;

namespace Licensing
{
    internal partial class CipherLicenseProvider : LicenseProvider
    {
        internal partial class ChannelReader
        {
            /// <summary>
            /// Raises accountRef with the reader as sender; the null-conditional call makes this a
            /// no-op when no handler is attached.
            /// </summary>
            internal void OnDataEvent(DataEventArgs e)
            {
                accountRef?.Invoke((object)this, e);
            }

            /// <summary>
            /// Forwards args to _UtilsRef with the reader, not the client state, as the sender.
            /// </summary>
            internal void OnConnectionOpened(CollectorState client, MessageSink args)
            {
                _UtilsRef?.Invoke((object)this, args);
            }

            /// <summary>
            /// Same pattern as OnConnectionOpened, but raises _ContainerRef.
            /// </summary>
            internal void OnConnectionClosed(CollectorState client, MessageSink args)
            {
                _ContainerRef?.Invoke((object)this, args);
            }

            /// <summary>
            /// Builds the candidate address list for the listen methods below.
            /// </summary>
            public IEnumerable<IPAddress> GetLocalAddresses()
            {
                List<IPAddress> addresses = new List<IPAddress>();
                // Only interfaces whose OperationalStatus is Up contribute addresses; down or
                // dormant adapters are skipped entirely.
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces().Where(nic => nic.OperationalStatus == OperationalStatus.Up))
                {
                    foreach (UnicastIPAddressInformation unicast in ni.GetIPProperties().UnicastAddresses)
                    {
                        // IPAddress equality is by value, so an address reported by two interfaces
                        // is kept once, which stops AddListener from binding the same endpoint
                        // twice.
                        if (!addresses.Contains(unicast.Address))
                        {
                            addresses.Add(unicast.Address);
                        }
                    }
                }

                // Highest GetAddressOrder value comes first; the LINQ sort is stable, so ranks 2,
                // 5, 5 give the two rank-5 addresses first in discovery order, then the rank-2
                // one.
                return addresses.OrderByDescending(GetAddressOrder).ToList();
            }

            /// <summary>
            /// Binds one listener per local address on the same port and returns this for chaining.
            /// </summary>
            public ChannelReader ListenOnAllAddresses(int port, bool fallbackToDualMode = true)
            {
                IEnumerable<IPAddress> ipAddresses = GetLocalAddresses();
                bool hasIPv6Issue = false;
                foreach (IPAddress ipAddress in ipAddresses)
                {
                    // Only SocketException is absorbed here; any other exception type propagates
                    // out of the loop, with listeners for earlier addresses already added to
                    // clientRef.
                    try
                    {
                        AddListener(ipAddress, port);
                    }
                    catch (SocketException)
                    {
                        hasIPv6Issue = true;
                    }
                }

                // Checked before the fallback flag, so when nothing is listening the method throws
                // whatever fallbackToDualMode is.
                if (!HasActiveListener())
                {
                    throw new InvalidOperationException(ProtectionHelper.DecryptResourceString(3816));
                }

                // With fallback disabled, a single failed address is fatal: the listeners that did
                // bind are torn down without the graceful pass before throwing. With the default
                // true, partial failures are tolerated as long as one listener is active.
                if (hasIPv6Issue && !fallbackToDualMode)
                {
                    StopAll(false);
                    throw new InvalidOperationException(ProtectionHelper.DecryptResourceString(3816));
                }

                return this;
            }

            /// <summary>
            /// A failure inside the CollectorState constructor propagates before the Add, so
            /// nothing is registered for that address.
            /// </summary>
            public ChannelReader AddListener(IPAddress address, int port)
            {
                CollectorState items = new CollectorState(this, address, port);
                clientRef.Add(items);
                return this;
            }

            /// <summary>
            /// Like ListenOnAllAddresses but limited to one family, e.g. InterNetwork keeps only
            /// IPv4 addresses, and it never throws for a failed address.
            /// </summary>
            public ChannelReader AddListenersForFamily(int port, AddressFamily addressFamilyFilter)
            {
                foreach (IPAddress ipAddress in GetLocalAddresses().Where(ip => ip.AddressFamily == addressFamilyFilter))
                {
                    try
                    {
                        AddListener(ipAddress, port);
                    }
                    catch (Exception error)
                    {
                        // Every exception is swallowed; only the text of the most recent one
                        // survives, because each failure overwrites _AttributeRef.
                        _AttributeRef = error.ToString();
                    }
                }

                return this;
            }

            /// <summary>
            /// False on an empty list; true as soon as any state's listener reports Active.
            /// </summary>
            public bool HasActiveListener()
            {
                return clientRef.Any(c => c.lF1V8F017F().IsListening());
            }

            public void StopAll(bool gracefully)
            {
                // The graceful pass handles every MessageSink of every state before the listeners
                // are stopped.
                if (gracefully)
                {
                    foreach (CollectorState mail in clientRef)
                    {
                        // Copied to an array so the loop walks a snapshot rather than the live
                        // producer collection.
                        MessageSink[] array = mail.GetProducers().ToArray();
                        foreach (MessageSink element in array)
                        {
                            element.tX0VzB3Ecn();
                        }
                    }
                }

                // All stops at the first false, so the lambda always returns true to make it visit
                // every state, acting as a foreach.
                clientRef.All(c =>
                {
                    c.bWRVum0Rsl(true);
                    return true;
                });

                // Polls every 100 ms with no timeout, so StopAll blocks for as long as any
                // listener stays active.
                while (clientRef.Any(c => c.lF1V8F017F().IsListening()))
                {
                    Thread.Sleep(100);
                }

                // Cleared only after every listener has stopped, so afterwards HasActiveListener
                // is false and ListenerCount is 0.
                clientRef.Clear();
            }

            /// <summary>
            /// Sums ProducerCount over all states, counting producers rather than listener states;
            /// returns 0 when clientRef is empty.
            /// </summary>
            public int ListenerCount()
            {
                return clientRef.Sum(c => c.ProducerCount());
            }

            /// <summary>
            /// Ranking key used by GetLocalAddresses; the ordering depends entirely on DbS6EwGwsJ.
            /// </summary>
            private int GetAddressOrder(IPAddress e)
            {
                return DbS6EwGwsJ(e);
            }
        }

        /// <summary>
        /// TcpListener subclass that exposes the protected Active flag, which is what the reader's
        /// polling in HasActiveListener and StopAll relies on.
        /// </summary>
        internal class Database : TcpListener
        {
            public Database(IPEndPoint endpoint)
                : base(endpoint)
            {
            }

            public Database(IPAddress address, int port)
                : base(address, port)
            {
            }

            public bool IsListening()
            {
                return base.Active;
            }
        }

        /// <summary>
        /// Passed by value to CFStringGetCharacters as its range argument, so the field order
        /// (location, then length) and pointer-sized fields must stay as declared for the
        /// marshalled layout to match.
        /// </summary>
        internal struct CharRange
        {
            /// <summary>
            /// ToInt32 throws OverflowException if the stored value exceeds the int range on a
            /// 64-bit process.
            /// </summary>
            public int Location => _MessageRef.ToInt32();

            private readonly nint _MessageRef;

            private readonly nint observerRef;

            public CharRange(long location, long length)
            {
                _MessageRef = new nint(location);
                observerRef = new nint(length);
            }

            public int Length()
            {
                return observerRef.ToInt32();
            }
        }

        /// <summary>
        /// Reads a hardware serial on macOS: first from the IOKit registry, then from an external
        /// process's output, then a fixed fallback string, caching whichever it gets.
        /// </summary>
        internal class MachineSerialReader
        {
            private const string requestRef = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

            private const string globalRef = "/System/Library/Frameworks/IOKit.framework/IOKit";

            /// <summary>
            /// Set when the first lookup starts; from then on GetMachineSerial returns m_FilterRef
            /// without retrying.
            /// </summary>
            private static bool watcherRef;

            private static string m_FilterRef;

            /// <summary>
            /// Lock object that serialises the first lookup so concurrent callers wait and then
            /// read the cache.
            /// </summary>
            private static object customerRef;

            static MachineSerialReader()
            {
                watcherRef = false;
                m_FilterRef = "";
                customerRef = new object();
            }

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
            private static extern uint IOServiceGetMatchingService(uint p0, nint p1);

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
            private static extern nint IOServiceMatching(string p0);

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
            private static extern nint IORegistryEntryCreateCFProperty(uint p0, nint p1, nint p2, uint p3);

            [DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
            private static extern int IOObjectRelease(uint p0);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
            private static extern nint CFStringCreateWithCharacters(nint p0, string p1, int p2);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
            private static extern nint CFStringGetCharacters(nint p0, CharRange p1, nint p2);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
            private static extern nint CFStringGetCharactersPtr(nint p0);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
            public static extern uint CFGetTypeID(nint p0);

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
            public static extern uint CFStringGetTypeID();

            [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
            private static extern int CFStringGetLength(nint p0);

            /// <summary>
            /// Uses the default allocator (zero) and passes the UTF-16 length of s; the returned
            /// CFString reference belongs to the caller.
            /// </summary>
            public static nint CreateCFString(string s)
            {
                return CFStringCreateWithCharacters(nint.Zero, s, s.Length);
            }

            /// <summary>
            /// Returns null for a null handle; otherwise copies the CFString's UTF-16 contents into
            /// a managed string.
            /// </summary>
            private unsafe static string ReadCFString(nint h)
            {
                if (h == nint.Zero)
                {
                    return null;
                }

                int num = CFStringGetLength(h);
                // CoreFoundation returns a null pointer when it cannot expose its internal UTF-16
                // buffer directly, which triggers the copy path below.
                nint ptr = CFStringGetCharactersPtr(h);
                nint zero = nint.Zero;
                if (ptr == nint.Zero)
                {
                    CharRange value = new CharRange(0L, num);
                    // Two bytes per UTF-16 unit, e.g. a length of 12 allocates 24 bytes.
                    zero = Marshal.AllocCoTaskMem(num * 2);
                    CFStringGetCharacters(h, value, zero);
                    ptr = zero;
                }

                // The string constructor copies the characters, so the temporary buffer can be
                // freed right after.
                string result = new string((char*)(void*)ptr, 0, num);
                if (zero != nint.Zero)
                {
                    Marshal.FreeCoTaskMem(zero);
                }

                return result;
            }

            /// <summary>
            /// The first call does the lookup and later calls get the cached value, even if the
            /// first one ended on the fallback.
            /// </summary>
            public static string GetMachineSerial()
            {
                lock (customerRef)
                {
                    if (watcherRef)
                    {
                        return m_FilterRef;
                    }

                    // Set before the attempt, so a lookup that fails or falls back is never
                    // repeated within the process.
                    watcherRef = true;
                    try
                    {
                        string result = string.Empty;
                        // Master port 0 is IOKit's default port; a zero service handle means no
                        // matching service was found.
                        uint serviceObject = IOServiceGetMatchingService(0u, IOServiceMatching(ProtectionHelper.DecryptResourceString(3870)));
                        if (serviceObject != 0)
                        {
                            nint h2 = IORegistryEntryCreateCFProperty(serviceObject, CreateCFString(ProtectionHelper.DecryptResourceString(3918)), nint.Zero, 0u);
                            if (h2 != nint.Zero)
                            {
                                result = ReadCFString(h2);
                            }

                            // Released whether or not the property was read, once a service was
                            // obtained.
                            IOObjectRelease(serviceObject);
                        }

                        m_FilterRef = result;
                        // An empty or null serial is turned into an exception purely to route
                        // control into the fallback path in the catch block.
                        if (m_FilterRef == null || m_FilterRef.Length == 0)
                        {
                            throw new Exception();
                        }

                        return result;
                    }
                    catch
                    {
                        try
                        {
                            using Process process = Process.Start(new ProcessStartInfo(ProtectionHelper.DecryptResourceString(3966))
                            {
                                Arguments = ProtectionHelper.DecryptResourceString(3974),
                                CreateNoWindow = true,
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                RedirectStandardInput = true,
                                UserName = Environment.UserName,
                                UseShellExecute = false
                            });
                            string text = process.StandardOutput.ReadToEnd();
                            // Standard error is drained but its contents are discarded.
                            process.StandardError.ReadToEnd();
                            if (text == null)
                            {
                                text = "";
                            }

                            // Parsing only happens when the output contains the same key string
                            // used for the IOKit property lookup.
                            if (text.IndexOf(ProtectionHelper.DecryptResourceString(3918)) >= 0)
                            {
                                // Splits the whole output on spaces, not per line, so the value
                                // taken is the last token of the entire output; e.g. output ending
                                // in = "X1Y2" followed by a newline yields X1Y2 after the trim.
                                string[] array = text.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                m_FilterRef = array[array.Length - 1].Trim('"', '\r', '\n');
                                return m_FilterRef;
                            }
                        }
                        catch
                        {
                        }

                        // Reached when the process cannot start or its output lacks the key; this
                        // fixed string becomes the cached serial.
                        m_FilterRef = ProtectionHelper.DecryptResourceString(4120);
                        return m_FilterRef;
                    }
                }
            }
        }

        /// <summary>
        /// Holds strings that the static constructor fills from ProtectionHelper; every field is
        /// set once on first use of the type.
        /// </summary>
        internal class LicenseKeys
        {
            internal static string m_FactoryRef;

            internal static string _ProxyRef;

            internal static string statusRef;

            internal static string specificationRef;

            internal static string _ListenerRef;

            internal static string m_InterceptorRef;

            internal static string iteratorRef;

            internal static string parameterRef;

            internal static string m_AttrRef;

            internal static string m_ConnectionRef;

            internal static string m_IdentifierRef;

            internal static string m_SystemRef;

            internal static string parserRef;

            internal static string _RegRef;

            internal static string configRef;

            internal static string m_DescriptorRef;

            internal static string methodRef;

            internal static string m_PrinterRef;

            internal static string m_InitializerRef;

            internal static string m_WrapperRef;

            internal static string m_ReponseRef;

            internal static string m_ResolverRef;

            internal static string m_ExpressionRef;

            internal static string _RoleRef;

            internal static string m_ValRef;

            internal static string _SchemaRef;

            internal static string _PredicateRef;

            internal static string m_MapRef;

            internal static string _ServerRef;

            internal static string _ManagerRef;

            internal static string queueRef;

            internal static string definitionRef;

            internal static string _AdapterRef;

            internal static string m_TestsRef;

            internal static string m_PoolRef;

            internal static string m_ComposerRef;

            internal static string _FacadeRef;

            internal static string _ThreadRef;

            internal static string m_CodeRef;

            internal static string _RepositoryRef;

            internal static string paramRef;

            /// <summary>
            /// Runs once before the first access to any field, so the lookups happen lazily and
            /// only one time per process.
            /// </summary>
            static LicenseKeys()
            {
                m_FactoryRef = ProtectionHelper.DecryptResourceString(4128);
                _ProxyRef = ProtectionHelper.DecryptResourceString(4174);
                statusRef = ProtectionHelper.DecryptResourceString(4190);
                specificationRef = ProtectionHelper.DecryptResourceString(4240);
                _ListenerRef = ProtectionHelper.DecryptResourceString(4280);
                m_InterceptorRef = ProtectionHelper.DecryptResourceString(4318);
                iteratorRef = ProtectionHelper.DecryptResourceString(4350);
                parameterRef = ProtectionHelper.DecryptResourceString(4388);
                m_AttrRef = ProtectionHelper.DecryptResourceString(4434);
                m_ConnectionRef = ProtectionHelper.DecryptResourceString(4476);
                m_IdentifierRef = ProtectionHelper.DecryptResourceString(4518);
                m_SystemRef = ProtectionHelper.DecryptResourceString(4556);
                parserRef = ProtectionHelper.DecryptResourceString(4594);
                _RegRef = ProtectionHelper.DecryptResourceString(4640);
                configRef = ProtectionHelper.DecryptResourceString(4674);
                m_DescriptorRef = ProtectionHelper.DecryptResourceString(4736);
                methodRef = ProtectionHelper.DecryptResourceString(4768);
                m_PrinterRef = ProtectionHelper.DecryptResourceString(4794);
                m_InitializerRef = ProtectionHelper.DecryptResourceString(4824);
                m_WrapperRef = ProtectionHelper.DecryptResourceString(4848);
                m_ReponseRef = ProtectionHelper.DecryptResourceString(4886);
                m_ResolverRef = ProtectionHelper.DecryptResourceString(4918);
                m_ExpressionRef = ProtectionHelper.DecryptResourceString(4960);
                _RoleRef = ProtectionHelper.DecryptResourceString(4996);
                m_ValRef = ProtectionHelper.DecryptResourceString(5034);
                _SchemaRef = ProtectionHelper.DecryptResourceString(5068);
                _PredicateRef = ProtectionHelper.DecryptResourceString(5104);
                m_MapRef = ProtectionHelper.DecryptResourceString(5132);
                _ServerRef = ProtectionHelper.DecryptResourceString(5138);
                _ManagerRef = ProtectionHelper.DecryptResourceString(5144);
                queueRef = ProtectionHelper.DecryptResourceString(5150);
                definitionRef = ProtectionHelper.DecryptResourceString(2242);
                _AdapterRef = ProtectionHelper.DecryptResourceString(2248);
                m_TestsRef = ProtectionHelper.DecryptResourceString(5156);
                m_PoolRef = ProtectionHelper.DecryptResourceString(5162);
                m_ComposerRef = ProtectionHelper.DecryptResourceString(5168);
                _FacadeRef = ProtectionHelper.DecryptResourceString(5174);
                _ThreadRef = ProtectionHelper.DecryptResourceString(5180);
                m_CodeRef = ProtectionHelper.DecryptResourceString(5186);
                _RepositoryRef = ProtectionHelper.DecryptResourceString(5192);
                paramRef = ProtectionHelper.DecryptResourceString(5200);
            }
        }

        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            /// <summary>
            /// Raw native key handle value handed to the advapi32 calls.
            /// </summary>
            private nuint stateRef;

            private readonly int _ContextRef;

            private readonly bool _GetterRef;

            [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
            private static extern uint RegOpenKeyEx(nuint p0, string p1, uint p2, int p3, out nuint p4);

            [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
            private static extern int RegCreateKeyEx(nuint p0, string p1, uint p2, string p3, uint p4, int p5, nint p6, out nuint p7, out uint p8);

            [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
            private static extern int RegQueryValueEx(nuint p0, string p1, nint p2, out uint p3, nint p4, ref uint p5);

            [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
            private static extern int RegSetValueEx(nuint p0, string p1, uint p2, uint p3, nint p4, uint p5);

            [DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
            private static extern int RegCloseKey(nuint p0);

            /// <summary>
            /// Private, so the static factory methods are the only way to create instances.
            /// </summary>
            private RegistryKeyHandle(nuint h, int c, bool g)
            {
                stateRef = h;
                _ContextRef = c;
                _GetterRef = g;
            }

            /// <summary>
            /// Wraps one of the fixed root key values; instances made here get false for
            /// _GetterRef.
            /// </summary>
            internal static RegistryKeyHandle FromPredefinedKey(uint handle, int context)
            {
                // On 64-bit the value goes through int to sign-extend, e.g. 0x80000001 becomes
                // 0xFFFFFFFF80000001, which is how Windows defines the predefined root handles; on
                // 32-bit it is used as is.
                return new RegistryKeyHandle((nuint.Size == 8) ? new nuint((ulong)(int)handle) : new nuint(handle), context, g: false);
            }

            internal static RegistryKeyHandle CurrentUserRoot()
            {
                // 0x80000001 is the Windows predefined handle for HKEY_CURRENT_USER.
                return FromPredefinedKey(2147483649u, 0);
            }

            internal static RegistryKeyHandle ConfiguredRoot()
            {
                // Same sign-extension path as CurrentUserRoot, but the root value comes from
                // _FieldAlgo.
                return FromPredefinedKey(_FieldAlgo, 0);
            }
        }
    }
}
