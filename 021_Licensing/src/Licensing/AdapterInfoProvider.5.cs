/*
 * Finds the local unicast addresses on network interfaces that are up, ranks them by priority and
 * opens a listener binding on each for a given port, keeping the bindings in a shared list that
 * HasBindings, CountBindings and Stop all read. Stop signals every binding and then waits until
 * none of their listeners is still active. HardwareIdentifier reads a machine identifier once
 * through the macOS IOKit and CoreFoundation frameworks and caches it under a lock. If that fails
 * it parses the output of an external process, and failing that it returns a fixed lookup string.
 * ConfigStrings holds strings fetched from the string lookup, and LicenseChecker2 declares Win32
 * registry imports.
 */
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Cryptography;

using Task = System.Threading.Tasks.Task;
using System.Net;
using System.Net.Sockets;

using Log4net = log4net.ILog;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System;
using System.Runtime;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Linq;

namespace Licensing
{
    internal partial class AdapterInfoProvider : LicenseProvider
    {
        internal partial class LocalAddressBinder
        {
            /// <summary>
            /// Keeps only interfaces whose OperationalStatus is Up; if the system enumeration
            /// throws NetworkInformationException, an empty sequence is returned instead of the
            /// exception propagating.
            /// </summary>
            private static IEnumerable<NetworkInterface> GetActiveInterfaces()
            {
                try
                {
                    return NetworkInterface.GetAllNetworkInterfaces()
                        .Where(ni => ni.OperationalStatus == OperationalStatus.Up);
                }
                catch (System.Net.NetworkInformation.NetworkInformationException)
                {
                    return Enumerable.Empty<NetworkInterface>();
                }
            }
            /// <summary>
            /// Walks every Up interface's unicast addresses and keeps each address once, because
            /// List.Contains compares IPAddress values by equality, so an address seen on two
            /// interfaces is not added twice. Exceptions from enumeration propagate here. The
            /// result is sorted by descending GetAddressPriority, and OrderByDescending is stable,
            /// so addresses with equal priority keep their discovery order.
            /// </summary>
            public IEnumerable<IPAddress> GetLocalAddresses()
            {
                var addresses = new List<IPAddress>();
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces()
                    .Where(nic => nic.OperationalStatus == OperationalStatus.Up))
                {
                    foreach (UnicastIPAddressInformation info in ni.GetIPProperties().UnicastAddresses)
                    {
                        if (!addresses.Contains(info.Address))
                            addresses.Add(info.Address);
                    }
                }
                return addresses.OrderByDescending(GetAddressPriority).ToList();
            }
            /// <summary>
            /// The parameter l is the port, and u controls whether a partial failure is tolerated.
            /// A SocketException from one address only sets the flag, and the loop goes on; any
            /// other exception propagates. Example: three addresses where one throws
            /// SocketException gives two bindings; with u true the binder is returned, with u false
            /// both are stopped and the call throws. The HasBindings check also counts bindings
            /// added before this call.
            /// </summary>
            public LocalAddressBinder BindAll(int l, bool u = true)
            {
                var addresses = GetLocalAddresses();
                bool flag = false;

                foreach (IPAddress addr in addresses)
                {
                    try
                    {
                        AddBinding(addr, l);
                    }
                    catch (SocketException)
                    {
                        flag = true;
                    }
                }

                if (!HasBindings())
                    throw new InvalidOperationException(StringResources.StringLookup.KqT1ttjTA(4212));

                if (flag && !u)
                {
                    Stop(false);
                    throw new InvalidOperationException(StringResources.StringLookup.KqT1ttjTA(4212));
                }

                return this;
            }
            /// <summary>
            /// Builds a ListenerBinding for this binder, address and port, and only appends it if
            /// the constructor returns, so a failing bind adds nothing. It returns this so calls
            /// can be chained.
            /// </summary>
            public LocalAddressBinder AddBinding(IPAddress l, int u)
            {
                ListenerBinding item = new ListenerBinding(this, l, u);
                databaseBase.Add(item);
                return this;
            }
            /// <summary>
            /// Binds only addresses of the requested family. Every exception from AddBinding is
            /// caught and its text stored in m_InterceptorBase, each failure overwriting the last
            /// one. The method neither throws on bind failures nor checks that any binding
            /// succeeded.
            /// </summary>
            public LocalAddressBinder BindFamily(int l, AddressFamily u)
            {
                AddressFamily addressFamilyFilter = u;
                var addresses = GetLocalAddresses().Where(ip => ip.AddressFamily == addressFamilyFilter);

                foreach (IPAddress addr in addresses)
                {
                    try { AddBinding(addr, l); }
                    catch (Exception ex) { m_InterceptorBase = ex.ToString(); }
                }

                return this;
            }
            /// <summary>
            /// Invokes the handler only when one is attached, with the binder as sender.
            /// </summary>
            internal void RaiseDataReceived(AdapterInfoProvider.DataReceivedEventArgs l)
            {
                if (this._HelperBase != null)
                    this._HelperBase(this, l);
            }
            /// <summary>
            /// Neither this method nor RaiseBindingRemoved passes the binding argument l on;
            /// handlers receive only the binder and the event args.
            /// </summary>
            internal void RaiseBindingAdded(ListenerBinding l, AdapterInfoProvider.BindingEventArgs u)
            {
                if (this.baseBase != null)
                    this.baseBase(this, u);
            }
            internal void RaiseBindingRemoved(ListenerBinding l, AdapterInfoProvider.BindingEventArgs u)
            {
                if (this.m_StructBase != null)
                    this.m_StructBase(this, u);
            }
            /// <summary>
            /// True when at least one binding's listener reports Active; an empty list gives false.
            /// </summary>
            public bool HasBindings() => databaseBase.Any((ListenerBinding item) => item.lF1V8F017F().IsActive());
            /// <summary>
            /// When l is true, each binding's b03VcxaC2q items are copied to an array first, so
            /// calling tX0VzB3Ecn on them can change the underlying collection without breaking the
            /// loop. All with a lambda that always returns true is used only to visit every binding
            /// and call bWRVum0Rsl(true). The method then polls every 100 ms and returns only once
            /// no listener is active, after which the list is cleared.
            /// </summary>
            public void Stop(bool l)
            {
                if (l)
                {
                    foreach (var item4 in databaseBase)
                        foreach (var o in item4.b03VcxaC2q().ToArray())
                            o.tX0VzB3Ecn();
                }
                databaseBase.All(item2 =>
                {
                    item2.bWRVum0Rsl(true);
                    return true;
                });
                while (databaseBase.Any((ListenerBinding item) => item.lF1V8F017F().IsActive()))
                {
                    Thread.Sleep(100);
                }

                databaseBase.Clear();
            }
            /// <summary>
            /// Sums the per-binding value from RevVYQoILq; with no bindings the result is 0.
            /// </summary>
            public int CountBindings() => databaseBase.Sum((ListenerBinding item) => item.RevVYQoILq());
            /// <summary>
            /// Delegates to DbS6EwGwsJ; addresses with higher results come first in
            /// GetLocalAddresses.
            /// </summary>
            private int GetAddressPriority(IPAddress l) => DbS6EwGwsJ(l);
        }

        /// <summary>
        /// Exposes TcpListener's protected Active property through IsActive. This is the flag that
        /// HasBindings and Stop poll; it becomes true after Start and false after Stop.
        /// </summary>
        internal class BindableTcpListener : System.Net.Sockets.TcpListener
        {
            public BindableTcpListener(IPEndPoint l)
                : base(l)
            {
            }
            public BindableTcpListener(IPAddress? l, int u)
                : base(l, u)
            {
            }
            public bool IsActive() => Active;
        }

        /// <summary>
        /// Two pointer-sized fields, location then length, matching the layout of CoreFoundation's
        /// CFRange, which uses pointer-width signed values. The struct is passed by value to
        /// CFStringGetCharacters, and the fields are read back with ToInt32.
        /// </summary>
        internal struct StringRange
        {
            private readonly IntPtr attrBase;
            private readonly IntPtr containerBase;
            public int Location => attrBase.ToInt32();
            public int GetLength() => containerBase.ToInt32();
            public StringRange(long l, long u)
            {
                attrBase = new IntPtr(l);
                containerBase = new IntPtr(u);
            }
        }

        internal class HardwareIdentifier
        {
            private const string m_PropertyBase = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
            private const string _ImporterBase = "/System/Library/Frameworks/IOKit.framework/IOKit";
            /// <summary>
            /// Set when the first lookup attempt begins, so every later call returns valueBase, the
            /// cached result, while holding the m_StateBase lock.
            /// </summary>
            private static bool _ServerBase = false;
            private static string valueBase = "";
            private static object m_StateBase = new object();
            [DllImport(_ImporterBase)]
            private static extern uint IOServiceGetMatchingService(uint p0, IntPtr p1);
            [DllImport(_ImporterBase)]
            private static extern IntPtr IOServiceMatching(string p0);
            [DllImport(_ImporterBase)]
            private static extern IntPtr IORegistryEntryCreateCFProperty(uint p0, IntPtr p1, IntPtr p2, uint p3);
            [DllImport(_ImporterBase)]
            private static extern Int32 IOObjectRelease(uint p0);
            [DllImport(m_PropertyBase, CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringCreateWithCharacters(IntPtr p0, string p1, int p2);
            /// <summary>
            /// Creates a CFString from the UTF-16 characters of l with the default allocator,
            /// passing the length in chars.
            /// </summary>
            public static IntPtr CreateCFString(string l)
            {
                return CFStringCreateWithCharacters(IntPtr.Zero, l, l.Length);
            }
            [DllImport(m_PropertyBase, CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringGetCharacters(IntPtr p0, AdapterInfoProvider.StringRange p1, IntPtr p2);
            [DllImport(m_PropertyBase, CharSet = CharSet.Unicode)]
            private static extern IntPtr CFStringGetCharactersPtr(IntPtr p0);
            /// <summary>
            /// Returns null for a zero reference. The length is counted in UTF-16 units.
            /// CFStringGetCharactersPtr may return null when no direct buffer exists; in that case
            /// u*2 bytes are allocated, for example 72 bytes for a length of 36, and the range 0..u
            /// is copied into them. The managed string is built from whichever buffer was used, and
            /// only the allocated copy is freed.
            /// </summary>
            private static unsafe string ReadCFString(IntPtr l)
            {
                if (l == IntPtr.Zero)
                    return null;

                int u = CFStringGetLength(l);
                IntPtr w = CFStringGetCharactersPtr(l);
                IntPtr x = IntPtr.Zero;
                if (w == IntPtr.Zero)
                {
                    StringRange y = new StringRange(0, u);
                    x = Marshal.AllocCoTaskMem(u * 2);
                    CFStringGetCharacters(l, y, x);
                    w = x;
                }

                string z = new string((char*)(void*)w, 0, u);
                if (x != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(x);

                return z;
            }
            [DllImport(m_PropertyBase)]
            public static extern uint CFGetTypeID(IntPtr p0);
            [DllImport(m_PropertyBase)]
            public static extern uint CFStringGetTypeID();
            [DllImport(m_PropertyBase, CharSet = CharSet.Unicode)]
            private static extern int CFStringGetLength(IntPtr p0);
            /// <summary>
            /// Runs the whole lookup under the lock, so concurrent callers wait and then see the
            /// cached value. The IOKit path looks up a matching service and one property by name,
            /// then releases the service handle.
            /// </summary>
            public static string GetMachineId()
            {
                lock (m_StateBase)
                {
                    if (_ServerBase)
                        return valueBase;

                    _ServerBase = true;
                    try
                    {
                        string text = string.Empty;
                        uint matchingService = IOServiceGetMatchingService(0u, IOServiceMatching(StringResources.StringLookup.KqT1ttjTA(4266)));
                        if (matchingService != 0)
                        {
                            IntPtr intPtr = IORegistryEntryCreateCFProperty(matchingService, CreateCFString(StringResources.StringLookup.KqT1ttjTA(4314)), IntPtr.Zero, 0u);
                            if (intPtr != IntPtr.Zero)
                                text = ReadCFString(intPtr);

                            IOObjectRelease(matchingService);
                        }
                        valueBase = text;

                        // A null or empty result throws only to jump into the catch block that
                        // runs the fallback.
                        if (valueBase == null || valueBase.Length == 0)
                            throw new Exception();
                        return text;
                    }
                    catch
                    {
                        try
                        {
                            // Starts the external command as the current user with no shell and no
                            // window. Its output and error streams are redirected and read to the
                            // end before parsing.
                            ProcessStartInfo startInfo = new ProcessStartInfo(StringResources.StringLookup.KqT1ttjTA(4362))
                            {
                                Arguments = StringResources.StringLookup.KqT1ttjTA(4370),
                                CreateNoWindow = true,
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                RedirectStandardInput = true,
                                UserName = Environment.UserName,
                                UseShellExecute = false
                            };

                            Process process = Process.Start(startInfo);
                            string text = process.StandardOutput.ReadToEnd();
                            process.StandardError.ReadToEnd();
                            if (text == null)
                                text = "";

                            // The same key string used for the IOKit property is used as a marker
                            // in the command output.
                            if (text.IndexOf(StringResources.StringLookup.KqT1ttjTA(4314)) >= 0)
                            {
                                // Takes the last space-separated token and trims quotes and CR/LF;
                                // for example, output ending `a = "b"` plus a newline yields b.
                                string[] array = text.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                valueBase = array[array.Length - 1].Trim(new char[3] { '"', '\r', '\n' });

                                return valueBase;
                            }
                        }
                        catch
                        {
                        }

                        // Reached when the process fails or the marker is absent, and the fixed
                        // lookup string is cached as the result.
                        valueBase = StringResources.StringLookup.KqT1ttjTA(4516);
                        return valueBase;
                    }
                }
            }
        }

        /// <summary>
        /// Each field holds the string the lookup returns for its index, fetched once when the
        /// class is first initialized.
        /// </summary>
        internal class ConfigStrings
        {
            internal static string connectionBase = StringResources.StringLookup.KqT1ttjTA(4524);
            internal static string m_ClientBase = StringResources.StringLookup.KqT1ttjTA(4570);
            internal static string advisorBase = StringResources.StringLookup.KqT1ttjTA(4586);
            internal static string _MappingBase = StringResources.StringLookup.KqT1ttjTA(4636);
            internal static string m_IssuerBase = StringResources.StringLookup.KqT1ttjTA(4676);
            internal static string _InstanceBase = StringResources.StringLookup.KqT1ttjTA(4714);
            internal static string adapterBase = StringResources.StringLookup.KqT1ttjTA(4746);
            internal static string m_ProccesorBase = StringResources.StringLookup.KqT1ttjTA(4784);
            internal static string _OrderBase = StringResources.StringLookup.KqT1ttjTA(4830);
            internal static string specificationBase = StringResources.StringLookup.KqT1ttjTA(4872);
            internal static string configurationBase = StringResources.StringLookup.KqT1ttjTA(4914);
            internal static string contextBase = StringResources.StringLookup.KqT1ttjTA(4952);
            internal static string _InvocationBase = StringResources.StringLookup.KqT1ttjTA(4990);
            internal static string m_ReponseBase = StringResources.StringLookup.KqT1ttjTA(5036);
            internal static string _PoolBase = StringResources.StringLookup.KqT1ttjTA(5070);
            internal static string configBase = StringResources.StringLookup.KqT1ttjTA(5132);
            internal static string m_IteratorBase = StringResources.StringLookup.KqT1ttjTA(5164);
            internal static string _AlgoBase = StringResources.StringLookup.KqT1ttjTA(5190);
            internal static string m_ComposerBase = StringResources.StringLookup.KqT1ttjTA(5220);
            internal static string m_ErrorBase = StringResources.StringLookup.KqT1ttjTA(5244);
            internal static string m_PrinterBase = StringResources.StringLookup.KqT1ttjTA(5282);
            internal static string _ItemBase = StringResources.StringLookup.KqT1ttjTA(5314);
            internal static string parameterBase = StringResources.StringLookup.KqT1ttjTA(5356);
            internal static string bridgeBase = StringResources.StringLookup.KqT1ttjTA(5392);
            internal static string managerBase = StringResources.StringLookup.KqT1ttjTA(5430);
            internal static string _RequestBase = StringResources.StringLookup.KqT1ttjTA(5464);
            internal static string m_ComparatorBase = StringResources.StringLookup.KqT1ttjTA(5500);
            internal static string m_BroadcasterBase = StringResources.StringLookup.KqT1ttjTA(5528);
            internal static string writerBase = StringResources.StringLookup.KqT1ttjTA(5534);
            internal static string m_IdentifierBase = StringResources.StringLookup.KqT1ttjTA(5540);
            internal static string m_AccountBase = StringResources.StringLookup.KqT1ttjTA(5546);
            internal static string m_ListBase = StringResources.StringLookup.KqT1ttjTA(2638);
            internal static string m_MockBase = StringResources.StringLookup.KqT1ttjTA(2644);
            internal static string _PrototypeBase = StringResources.StringLookup.KqT1ttjTA(5552);
            internal static string _SingletonBase = StringResources.StringLookup.KqT1ttjTA(5558);
            internal static string _RuleBase = StringResources.StringLookup.KqT1ttjTA(5564);
            internal static string _InitializerBase = StringResources.StringLookup.KqT1ttjTA(5570);
            internal static string _PredicateBase = StringResources.StringLookup.KqT1ttjTA(5576);
            internal static string tokenBase = StringResources.StringLookup.KqT1ttjTA(5582);
            internal static string m_DescriptorBase = StringResources.StringLookup.KqT1ttjTA(5588);
            internal static string rulesBase = StringResources.StringLookup.KqT1ttjTA(5596);
        }

        internal sealed partial class LicenseChecker2 : IDisposable
        {
            /// <summary>
            /// Pointer-sized, the same type as the key handles returned by the registry imports
            /// below.
            /// </summary>
            private nuint m_RegBase;
            private readonly int m_ReaderBase;
            private readonly bool expressionBase;
            /// <summary>
            /// Win32 registry functions from advapi32 with Unicode marshaling; each returns a Win32
            /// error code, where 0 means success.
            /// </summary>
            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            private static extern uint RegOpenKeyEx(nuint p0, string? p1, uint p2, int p3, out nuint p4);
            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            private static extern int RegCreateKeyEx(nuint p0, string p1, uint p2, string? p3, uint p4, int p5, nint p6, out nuint p7, out uint p8);
            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            private static extern int RegQueryValueEx(nuint p0, string? p1, nint p2, out uint p3, nint p4, ref uint p5);
            [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
            private static extern int RegSetValueEx(nuint p0, string p1, uint p2, uint p3, nint p4, uint p5);
            [DllImport("advapi32.dll")]
            private static extern int RegCloseKey(nuint p0);
        }
    }
}
