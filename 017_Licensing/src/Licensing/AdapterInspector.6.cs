/*
 * Collects the host's unicast addresses from network interfaces that are up, ranks them by a score
 * and opens a TCP listener on each one, keeping the listeners in one shared collection and passing
 * their payload, connection and authentication events on to subscribers. A TcpListener subclass
 * reports whether the listener is running. A native range struct and a macOS probe read the first
 * Ethernet interface's MAC address through IOKit and CoreFoundation. The probe falls back to
 * parsing `ifconfig -a` output and then to a fixed value, and caches the result under a lock. A
 * registry handle class wraps advapi32 key calls.
 */
using System;
using System.Runtime.InteropServices;

using System.ComponentModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Linq;
using System.Collections.Generic;

using Environment = System.Environment;
using System.Diagnostics;
using Process = System.Diagnostics.Process;

using Microsoft.Win32;
namespace Licensing
{
    internal partial class AdapterInspector:LicenseProvider
    {

        internal partial class AddressListenerSet
        {
            #region Public method

            /// <summary>
            /// Builds the candidate address list for the listening methods below. Only interfaces
            /// whose status is Up are scanned. An address that appears on two adapters is kept
            /// once, because IPAddress compares by value in List.Contains.
            /// </summary>
            public IEnumerable<IPAddress> GetLocalAddresses()
            {
                var addresses = new List<IPAddress>();

                foreach (var adapter in NetworkInterface.GetAllNetworkInterfaces().Where(o => o.OperationalStatus == OperationalStatus.Up))
                {
                    foreach (var address in adapter.GetIPProperties().UnicastAddresses)
                    {
                        if (!addresses.Contains(address.Address))
                        {
                            addresses.Add(address.Address);
                        }
                    }
                }

                // OrderByDescending is stable, so addresses with equal scores keep the order in
                // which the interfaces reported them. The highest-scoring address comes first.
                return addresses.OrderByDescending(addr => ScoreAddress(addr)).ToList();
            }

            /// <summary>
            /// Tries every local address in ranked order. A SocketException from one address only
            /// sets a flag, so the loop goes on to the remaining addresses.
            /// </summary>
            public AddressListenerSet ListenAll(int port, bool throwWhenNoResult = true)
            {
                IEnumerable<IPAddress> allAddresses = GetLocalAddresses();
                bool hasEaddrinuse = false;

                foreach (var address in allAddresses)
                {
                    try
                    {
                        AddListener(address, port);
                    }
                    catch (SocketException)
                    {
                      
                        hasEaddrinuse = true;
                    }
                }

                // This check throws whenever no listener is active, whatever the value of
                // throwWhenNoResult.
                if (!IsListening())
                {
                    throw new InvalidOperationException("No route available");
                }

                // When at least one address failed and throwWhenNoResult is false, the listeners
                // that did start are stopped without closing their clients, and the call throws.
                // When the flag is true, a partial result is returned as is.
                if (hasEaddrinuse && !throwWhenNoResult) // HasEaddrinuse and non throw
                {
                    StopAll(false);
                    throw new InvalidOperationException("No route available");
                }

                return this;
            }

            /// <summary>
            /// Any exception from the AddressListener constructor propagates to the caller. In that
            /// case the listener is never added to m_SchemaWatcher. The set returns itself so that
            /// calls can be chained.
            /// </summary>
            public AddressListenerSet AddListener(IPAddress address, int port)
            {
                var route = new AddressListener(this, address, port);

                m_SchemaWatcher.Add(route);


                return this;
            }

            /// <summary>
            /// Unlike ListenAll, any exception is swallowed here and its text is stored in
            /// valueWatcher. Each failure overwrites the previous one, so only the last error is
            /// kept. The method never throws for an empty or fully failing list.
            /// </summary>
            public AddressListenerSet ListenByFamily(int port, AddressFamily addressFamilyFilter)
            {
                foreach (var addr in GetLocalAddresses().Where(ip => ip.AddressFamily == addressFamilyFilter))
                {
                    try
                    {
                        AddListener(addr, port);
                    }
                    catch(Exception ex) {
                        valueWatcher=ex.ToString();
                    }
                }

                return this;
            }

            /// <summary>
            /// True if at least one listener's underlying TcpListener reports Active. With no
            /// listeners at all it returns false.
            /// </summary>
            public bool IsListening()
            {
                return m_SchemaWatcher.Any(l => l.lF1V8F017F().IsActive());
            }
            /// <summary>
            /// Shuts down every listener and then empties the collection. Passing close as true
            /// also calls tX0VzB3Ecn on each item of every listener first.
            /// </summary>
            public void StopAll(bool close)
            {
                if (close)
                {
                    foreach (var route in m_SchemaWatcher)
                    {
                        // ToArray takes a snapshot, so the loop does not enumerate a collection
                        // that those calls may change.
                        foreach (var listener in route.Items().ToArray())
                        {
                            listener.tX0VzB3Ecn();
                        }
                    }
                }

                // All is used only to visit every listener. The lambda always returns true, so no
                // listener is skipped.
                m_SchemaWatcher.All(l =>
                {
                    l.bWRVum0Rsl(true);
                    return true;
                });

                // Polls every 100 ms until no listener reports Active. There is no time limit, so
                // the call blocks until every listener has stopped.
                while (m_SchemaWatcher.Any(l => l.lF1V8F017F().IsActive()))
                {
                    Thread.Sleep(100);
                }

                m_SchemaWatcher.Clear();
            }

            /// <summary>
            /// Adds up the Count() of each listener in the set. An empty set gives 0.
            /// </summary>
            public int ListenerCount()
            {
                return m_SchemaWatcher.Sum(l => l.Count());
            }
            #endregion Public method
            #region Private method

            /// <summary>
            /// The rank used by GetLocalAddresses comes entirely from DbS6EwGwsJ. A higher value
            /// puts the address earlier.
            /// </summary>
            private int ScoreAddress(IPAddress addr)
            {


                return DbS6EwGwsJ(addr);
            }

            #endregion Private method

            /// <summary>
            /// The three On methods raise their events through a null-conditional invoke, so an
            /// event with no subscribers is skipped. The sender is always the set, not the
            /// individual listener.
            /// </summary>
            internal void OnPayloadQueued(QueuedPayload r)
            {
                _AlgoWatcher?.Invoke(this, r);
            }

            internal void OnClientConnected(AddressListener l, ClientSession2 n)
            {
                m_ExporterWatcher?.Invoke(this, n);
            }

            internal void OnClientAuthenticated(AddressListener l, ClientSession2 n)
            {
                m_AuthenticationWatcher?.Invoke(this, n);
            }
        }



        /// <summary>
        /// A custom TcpListener class extension
        /// </summary>
        internal class ActiveTcpListener : TcpListener
        {
            #region Construct
            /// <summary>
            /// Both constructors pass their arguments straight to TcpListener and add no state.
            /// </summary>
            public ActiveTcpListener(IPEndPoint localEP) : base(localEP)
            {
            }

            public ActiveTcpListener(IPAddress localaddr, int port) : base(localaddr, port)
            {
            }
            #endregion Construct

            #region method
            /// <summary>
            /// Makes the protected Active property readable from outside, which IsListening and
            /// StopAll rely on.
            /// </summary>
            public bool IsActive()
            {
                return Active;
            }
            #endregion method
        }

        /// <summary>
        /// Mirrors CoreFoundation's CFRange, whose location and length are pointer-sized signed
        /// integers. The fields are IntPtr so the struct's layout matches on both 32-bit and 64-bit
        /// processes.
        /// </summary>
        internal struct NativeRange
        {
            private readonly IntPtr access;
            private readonly IntPtr hold;

            /// <summary>
            /// ToInt32 throws OverflowException on a 64-bit process if the stored value is outside
            /// the int range.
            /// </summary>
            public int Location => access.ToInt32();

            public int Length() => hold.ToInt32();

            public NativeRange(long o, long p)
            {
                access = new IntPtr(o);
                hold = new IntPtr(p);
            }
        }
        /// <summary>
        /// All IOKit and CoreFoundation entry points are bound by absolute framework paths, so this
        /// class can only be used on macOS.
        /// </summary>
        internal class MacOsProbe
        {
            private const string m_PolicyWatcher = @"/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
            private const string globalWatcher = @"/System/Library/Frameworks/IOKit.framework/IOKit";

            [DllImport(globalWatcher)]
            private static extern uint IOServiceGetMatchingService(uint p0, IntPtr p1);

            [DllImport(globalWatcher)]
            private static extern IntPtr IOServiceMatching(string p0);

            [DllImport(globalWatcher)]
            private static extern IntPtr IORegistryEntryCreateCFProperty(uint p0, IntPtr p1, IntPtr p2, uint p3);

            [DllImport(globalWatcher)]
            private static extern int IOObjectRelease(uint p0);

            [DllImport(m_PolicyWatcher, CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringCreateWithCharacters(IntPtr p0, string p1, int p2);

            [DllImport(m_PolicyWatcher, CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringGetCharacters(IntPtr p0, NativeRange p1, IntPtr p2);

            [DllImport(m_PolicyWatcher, CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringGetCharactersPtr(IntPtr p0);

            [DllImport(m_PolicyWatcher)]
            public static extern uint CFGetTypeID(IntPtr p0);

            [DllImport(m_PolicyWatcher)]
            public static extern uint CFStringGetTypeID();

            [DllImport(m_PolicyWatcher, CharSet = CharSet.Unicode)]
            private static extern int CFStringGetLength(IntPtr p0);

            /// <summary>
            /// Passes a null allocator, which makes CoreFoundation use its default allocator. The
            /// length is in UTF-16 code units, which is the same as C# string Length.
            /// </summary>
            public static IntPtr CreateCFString(string c)
            {
                return CFStringCreateWithCharacters(IntPtr.Zero, c, c.Length);
            }

            /// <summary>
            /// Turns a CFString into a managed string. A null reference gives null.
            /// </summary>
            private static unsafe string ReadCFString(IntPtr c)
            {
                if (c == IntPtr.Zero)
                {
                    return null;
                }

                var ptr = CFStringGetLength(c);
                // CFStringGetCharactersPtr may return null when the characters are not stored as
                // contiguous UTF-16. In that case they are copied into a temporary buffer.
                var utf8Ptr = CFStringGetCharactersPtr(c);
                var num = IntPtr.Zero;
                if (utf8Ptr == IntPtr.Zero)
                {
                    var range = new NativeRange(0, ptr);
                    // Each UTF-16 character takes two bytes, so a length of 17 gives a 34-byte
                    // buffer. The buffer is freed only after the managed string has copied from
                    // it.
                    num = Marshal.AllocCoTaskMem(ptr * 2);
                    CFStringGetCharacters(c, range, num);
                    utf8Ptr = num;
                }

                var result = new string((char*)(void*)utf8Ptr, 0, ptr);
                if (num != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(num);
                }

                return result;
            }

            /// <summary>
            /// The lock serialises callers. poolWatcher is set before the first attempt, so every
            /// later call returns the cached adapterWatcher, even if that value is the fallback.
            /// </summary>
            public static string GetSerialNumber()
            {
                lock (m_AttributeWatcher)
                {
                    if (poolWatcher)
                    {
                        return adapterWatcher;
                    }

                    poolWatcher = true;
                    try
                    {
                        var result = string.Empty;
                        // The first argument, 0, selects the default main port.
                        // IOServiceGetMatchingService returns only the first matching Ethernet
                        // interface, and 0 means none was found.
                        uint mainPort = IOServiceGetMatchingService(0u, IOServiceMatching("IOEthernetInterface"));
                        if (mainPort != 0u)
                        {
                            var createCFProperty = IORegistryEntryCreateCFProperty(mainPort, CreateCFString("IOMACAddress"), IntPtr.Zero, 0u);
                            if (createCFProperty != IntPtr.Zero)
                            {
                                result = ReadCFString(createCFProperty);
                            }

                            IOObjectRelease(mainPort);
                        }

                        adapterWatcher = result;
                        // An empty or null result is turned into an exception on purpose, so that
                        // control moves to the ifconfig fallback in the catch block.
                        if (adapterWatcher == null || adapterWatcher.Length == 0)
                        {
                            throw new Exception();
                        }

                        return result;
                    }
                    catch
                    {
                        try
                        {
                            // Runs ifconfig -a as the current user with all three streams
                            // redirected. Both output streams are read to the end before anything
                            // is parsed.
                            var process = Process.Start(new ProcessStartInfo("ifconfig")
                            {
                                Arguments = "-a",
                                CreateNoWindow = true,
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                RedirectStandardInput = true,
                                UserName = Environment.UserName,
                                UseShellExecute = false
                            });
                            var standardOutput = process.StandardOutput.ReadToEnd();
                            var standardError = process.StandardError.ReadToEnd();
                            if (standardOutput == null)
                            {
                                standardOutput = "";
                            }

                            // The output is used only if it contains the IOMACAddress marker. The
                            // value is then the last space-separated token with quotes and line
                            // endings trimmed, so output ending in "IOMACAddress" = "abc" gives
                            // abc.
                            if (standardOutput.IndexOf("IOMACAddress") >= 0)
                            {
                                var array = standardOutput.Split(new[] { ' ' },
                                    StringSplitOptions.RemoveEmptyEntries);

                                adapterWatcher = array[^1].Trim('"', '\r', '\n');
                                return adapterWatcher;
                            }
                        }
                        catch
                        {
                        }

                        // Reached when the output lacks the marker or the process call throws. The
                        // cached value becomes twelve zeros.
                        adapterWatcher = "000000000000";
                        return adapterWatcher;
                    }
                }
            }

            /// <summary>
            /// These three statics hold the shared cache for GetSerialNumber: a flag that the
            /// lookup has already run, the cached value, and the lock object that guards both.
            /// </summary>
            private static bool poolWatcher = false;
            private static string adapterWatcher = "";
            private static object m_AttributeWatcher = new object();
        }
        /// <summary>
        /// Holds fixed string values as internal static fields, several of them declared together
        /// on one line.
        /// </summary>
        internal class PlaceholderTokens
        {
            internal static string publisherWatcher = "=d)}^jhm4hD|e}Mxf{ty~MromIeaeVcw";

            internal static string _MerchantWatcher = "*WD-0u_Y,,0J&*]f#K=9ez7e";

            internal static string customerWatcher = "P8F+0Z<_`.._0-,&MWf-3-f";

            internal static string _ConnectionWatcher = "N_4{ZMlW&MV|sy6h{_nzfqgX2FRvqvpVdxV";

            internal static string m_InitializerWatcher = ".h(*P|<M\"9!/{w9f9tvi{ctwfk";

            internal static string _ReaderWatcher = "tWw9hHZM62Y)s/M=yM)sCgWeb";

            internal static string _StateWatcher = "..#f>.,\"Wy3)Y|K}K)w~My";

            internal static string interpreterWatcher = "'jn8P9{jqeQp,+++8K,u+(q8_xenbochVdozger";

            internal static string accountWatcher = "qXdloqzshTt+04kjc^&##kax2ib7k5l4%k";

            internal static string _DescriptorWatcher = "Ya(!'OG'G?+]>[jK^*>:Jo";

            internal static string m_CreatorWatcher = ")M\"{Y!g7y1{$6L?;,ftV|Aifcf";

            internal static string _ProductWatcher = "Q_WLOOQD&X==3Q|vfKMNe{ugsuh9fhdK";

            internal static string refWatcher = "~somww]Z9(I 9~yhfq?Mgmkbe";

            internal static string m_ParserWatcher = "A_{}i&T065~=z>y#5L/2;~|(j}k_1/1", expressionWatcher = "0v~wXh}#xp$X'r8ge|+vp:[`Ophpezw]s]ovt";

            internal static string tokenWatcher = ":xtr, *Wt<0f6y&PwPEM8u8g>tJ}4B%_c", _AttrWatcher = "f9Mww2][j=utR$h5f_9iGQawwva_}?/V";

            internal static string interceptorWatcher = ";r(MfW-y48%~*WpfiM?Xs9wl5wcm)5c";

            internal static string _RecordWatcher = "<l}~<g|ewWmDc`)%w12|64|", m_TaskWatcher = "hLs|oz&e7Xzo[HVoE;X7J-`*<q}vf";

            internal static string _DatabaseWatcher = "w|nuf&;snzc&6=8{}s>fm_{o|2b~rrtvw37~?g|o?";

            internal static string m_RegistryWatcher = "+\'{ooj9,<c{5{Ww<5{o'\\y54JcgobnolePRtMcf", _FactoryWatcher = "]eaed~yo9*_ed*g]]oig$~etc8tG0ens[2>5>nsG4ed", helperWatcher = "t$~yl,G'}218(b{q{a75/%cguq8kfFatnsZwcx9&?{9(3{{b{", _ItemWatcher = "f\"U8}cTgy/i.!^Z}i,N~N]^Nc|l}x}P{Dt,{sh3qh1!WD!a{64}f44c}{|}_fP", _CallbackWatcher = "K-`}9cQ~I|3^OZM~yND.";

            internal static string _ProccesorWatcher = "^!0.N=i%b173LOg.Ngx4'a312w^8DeLJ}LbL57^WZOC3`)w81Q/!Nkc9]6<>p]n4n$b2{==", roleWatcher = "+{/d8!2ig-g'&+98Jf'_$%'", m_RuleWatcher = "aWLd<*M.f&pc~", m_ThreadWatcher = "g*LL^M6)8=G#]LVfNLMyec", _IssuerWatcher = "qqqEU9^-*!h=WVYoK9y3.j8gmd3zv}vxO|}Clle", facadeWatcher = " ^KOfVL(3GL'(=y9D'2_#+'DDO<hm3[3[6)=SLeR--^<COOm<m>,{BgW", m_TemplateWatcher = "08-E?_?#|==*fW*T]]KLSm3~h(+n8'qN^hcmk>HQOby(<1'y'", m_ParamsWatcher = "z<4&2f^E!?fm78]));N;G,IwiV{SQeNidbNd{", _DispatcherWatcher = "3*TgeW,C8,(C<ggyJT-_eXt{v)1#<N~C}i", m_GetterWatcher = "34>D?/LiG9.)N5_+8.OsTg_?>?", _ClassWatcher = "%}CJ3`y#N.YyR.i=f]i&{1N4>#~&BeULbZt%3%", setterWatcher = "”l/8&M¡N[:{*zg¡?eYg``N¡''%¡", _ListenerWatcher = "b>=CO^^^:>]YE`wN^}yA.APSg}`~<", propertyWatcher = "SMc[yy[}\"/c(thhLDK;5;a/.FSV=)ox]p", m_MapWatcher = "b*7^+'.}|++B++Xh++7++|+|<<;}XV=X;8V=<}82]&{(8D";
        }

        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            /// <summary>
            /// Stores the native key handle as UIntPtr so that it matches the pointer size of the
            /// advapi32 key parameters above.
            /// </summary>
            private UIntPtr _FieldWatcher;
            private readonly int _BroadcasterWatcher;
            private readonly bool _BaseWatcher;

            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            private static extern uint RegOpenKeyEx(UIntPtr p0, string p1, uint p2, int p3, out UIntPtr p4);

            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            private static extern int RegCreateKeyEx(UIntPtr p0, string p1, uint p2, string p3, uint p4, int p5, IntPtr p6,
                out UIntPtr p7, out uint p8);

            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            private static extern int RegQueryValueEx(UIntPtr p0, string p1, IntPtr p2, out uint p3, IntPtr p4, ref uint p5);

            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            private static extern int RegSetValueEx(UIntPtr p0, string p1, uint p2, uint p3, IntPtr p4, uint p5);

            [DllImport("advapi32.dll")]
            private static extern int RegCloseKey(UIntPtr p0);

            /// <summary>
            /// The constructor is private, so instances can only be created from inside this class.
            /// It stores the handle, the length and the flag without validating any of them.
            /// </summary>
            private RegistryKeyHandle(UIntPtr handle, int length, bool speedRatio)
            {
                _FieldWatcher = handle;
                _BroadcasterWatcher = length;
                _BaseWatcher = speedRatio;
            }
        }
    }
}
