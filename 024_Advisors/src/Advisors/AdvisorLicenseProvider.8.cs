/*
 * Manages a set of TCP listeners, one per local address, and reads a Mac hardware serial number
 * through IOKit and CoreFoundation. Local addresses come from interfaces that are up, with
 * duplicates removed, ranked by ComputeAddressScore. StartAll and AddListenersForFamily create a
 * ClientState per address and add it to objectAdvisor. IsListening, TotalCount and StopAll all
 * read that same list. StopAll must end with the list cleared before listeners are added again.
 * GetSerialNumber caches its first result under a lock, so only the first call does any native or
 * process work.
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
using Resources2;

namespace Advisors;

internal partial class AdvisorLicenseProvider : LicenseProvider {
    internal partial class EventWatcherCore {
        /// <summary>
        /// Returns only interfaces whose status is Up. If the interface query throws
        /// NetworkInformationException, it returns an empty sequence instead.
        /// </summary>
        private static IEnumerable<NetworkInterface> GetOperationalInterfaces() {
            try
            {
                // The interface array is fetched inside the try, but the Up filter is deferred
                // until the caller enumerates it.
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(ni => ni.OperationalStatus == OperationalStatus.Up);
            }
            catch (NetworkInformationException)
            {
                return Enumerable.Empty<NetworkInterface>();
            }
        }

        public IEnumerable<IPAddress> GetLocalAddresses() {
            List<IPAddress> l = new List<IPAddress>();
            // A NetworkInformationException here reaches the caller, because this loop queries
            // interfaces directly.
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().Where(nic => nic.OperationalStatus == OperationalStatus.Up))
            {
                // An address bound to several interfaces is kept once, because List.Contains
                // compares by IPAddress equality.
                foreach (UnicastIPAddressInformation i in nic.GetIPProperties().UnicastAddresses)
                    
                    if (!l.Contains(i.Address))
                    {
                        l.Add(i.Address);
                    }
            }
            // LINQ ordering is stable, so addresses with equal scores keep the order in which they
            // were found.
            return l.OrderByDescending(ScoreAddress).ToList();        }

        /// <summary>
        /// The l argument is the port and s allows a partial start. For example, with three
        /// addresses where one throws SocketException: s=true returns with two listeners, and
        /// s=false tears both down and throws. Only SocketException is caught, so other exceptions
        /// from AddListener propagate with earlier listeners still registered.
        /// </summary>
        public EventWatcherCore StartAll(int l, Boolean s = true) {
            IEnumerable<IPAddress> aw = GetLocalAddresses();
            bool u = false;
            foreach (IPAddress @as in aw)
            {
                try
                {
                    AddListener(@as, l);
                }
                catch (SocketException)
                {
                    u = true;
                }
            }

            // If no listener became active, this throws even when s is true, including when there
            // are no local addresses at all.
            if (!IsListening())
            {
                throw new InvalidOperationException(StringLookup.GetString(3816));
            }

            if (u && !s)
            {
                // Passing false stops the listeners without closing their client sessions first.
                StopAll(false);
                throw new InvalidOperationException(StringLookup.GetString(3816));
            }

            return this;
        }

        /// <summary>
        /// Each call adds a new ClientState, with no duplicate check, so calling it twice for the
        /// same address and port registers two entries.
        /// </summary>
        public EventWatcherCore AddListener(IPAddress l, int s) {
            ClientState u = new ClientState(this, l, s);
            objectAdvisor.Add(u);
            return this;
        }

        /// <summary>
        /// Failures are recorded, not thrown. Any exception's text goes into _TokenizerAdvisor, and
        /// each failure overwrites the last, so only the final error survives. Unlike StartAll,
        /// this never checks that a listener became active.
        /// </summary>
        public EventWatcherCore AddListenersForFamily(int l, AddressFamily s) {
            foreach (IPAddress @as in this.GetLocalAddresses().Where(ip => ip.AddressFamily == s))
            {
                try
                {
                    AddListener(@as, l);
                }
                catch (Exception aw)
                {
                    _TokenizerAdvisor = aw.ToString();
                }
            }

            return this;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsListening() {
            // Returns true if at least one registered listener is active. It returns false when
            // the list is empty.
            return objectAdvisor.Any(state => state.GetListener().IsActive());
        }

        /// <summary>
        /// When l is true, every client session is closed before the listeners stop. When it is
        /// false, the sessions are left to the ClientState.Stop call.
        /// </summary>
        public void StopAll(bool l) {
            if (l)
            {
                foreach (ClientState az in objectAdvisor)
                {
                    // ToArray copies the sessions, so the loop walks a fixed set while each Close
                    // runs.
                    foreach (ClientSession ba in az.GetSessions().ToArray())
                    {
                        ba.Close();
                    }
                }
            }

            // The lambda always returns true, so All visits every element and calls Stop(true) on
            // each one.
            objectAdvisor.All(state => { state.Stop(true); return true; });

            // Polls every 100 ms. The loop exits only once every listener reports inactive.
            while (objectAdvisor.Any(state => state.GetListener().IsActive()))
            {
                Thread.Sleep(100);
            }

            // Clearing last means TotalCount and IsListening only reflect an empty set after every
            // listener has stopped.
            objectAdvisor.Clear();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int TotalCount() {
            return objectAdvisor.Count();
        }

        /// <summary>
        /// Raised with this watcher as the sender. It does nothing when no handler is attached.
        /// </summary>
        internal void RaiseListenerEvent(ListenerEventArgs l) {
            if (publisherAdvisor != null)
            {
                publisherAdvisor.Invoke(this, l);
            }
        }

        /// <summary>
        /// The handler receives only the session; the ClientState argument is not forwarded.
        /// </summary>
        internal void RaiseInvocation(ClientState l, ClientSession s) {
            if (m_InvocationAdvisor != null)
            {
                m_InvocationAdvisor.Invoke(this, s);
            }
        }

        internal void RaiseBroadcast(ClientState l, ClientSession s) {
            if (_BroadcasterAdvisor != null)
            {
                _BroadcasterAdvisor.Invoke(this, s);
            }
        }

        private int ScoreAddress(IPAddress l) {
            return ComputeAddressScore(l);
        }
    }

    /// <summary>
    /// Exposes the protected TcpListener.Active flag. It is true after Start and false after Stop.
    /// </summary>
    internal class ActiveTcpListener : TcpListener {
        public ActiveTcpListener(IPEndPoint l) : base(l) {
        }

        public ActiveTcpListener(IPAddress l, int s) : base(l, s) {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsActive() {
            return Active;
        }
    }

    /// <summary>
    /// Mirrors the CoreFoundation CFRange layout: two pointer-sized signed fields, location then
    /// length, so it can be passed by value to CFStringGetCharacters.
    /// </summary>
    internal struct CFRange {
        private readonly IntPtr m_ListAdvisor;
        private readonly IntPtr _ReponseAdvisor;
        public int Location {
            get
            {
                // On a 64-bit process, ToInt32 throws OverflowException if the stored value does
                // not fit in an int.
                return m_ListAdvisor.ToInt32();
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int Length() {
            return _ReponseAdvisor.ToInt32();
        }

        public CFRange(long l, long s) {
            m_ListAdvisor = new IntPtr(l);
            _ReponseAdvisor = new IntPtr(s);
        }
    }

    /// <summary>
    /// Calls IOKit and CoreFoundation from their fixed framework paths. readerAdvisor,
    /// m_FacadeAdvisor and annotationAdvisor together form a one-time cache guarded by a lock.
    /// </summary>
    internal class MacPlatformInfo {
        const string _ParameterAdvisor = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
        const string m_MapperAdvisor = "/System/Library/Frameworks/IOKit.framework/IOKit";
        static bool readerAdvisor = false;
        static string m_FacadeAdvisor = "";
        static object annotationAdvisor = new object();
        [DllImport(m_MapperAdvisor, EntryPoint = "IOServiceGetMatchingService")]
        private static extern uint IOServiceGetMatchingService(uint p0, IntPtr p1);

        [DllImport(m_MapperAdvisor, EntryPoint = "IOServiceMatching")]
        private static extern IntPtr IOServiceMatching(string p0);

        [DllImport(m_MapperAdvisor, EntryPoint = "IORegistryEntryCreateCFProperty")]
        private static extern IntPtr IORegistryEntryCreateCFProperty(uint p0, IntPtr p1, IntPtr p2, uint p3);

        [DllImport(m_MapperAdvisor, EntryPoint = "IOObjectRelease")]
        private static extern int IOObjectRelease(uint p0);

        [DllImport(_ParameterAdvisor, EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
        private static extern IntPtr CFStringCreateWithCharacters(IntPtr p0, string p1, int p2);

        [DllImport(_ParameterAdvisor, EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
        private static extern IntPtr CFStringGetCharacters(IntPtr p0, CFRange p1, IntPtr p2);

        [DllImport(_ParameterAdvisor, EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
        private static extern IntPtr CFStringGetCharactersPtr(IntPtr p0);

        [DllImport(_ParameterAdvisor, EntryPoint = "CFGetTypeID")]
        public static extern uint CFGetTypeID(IntPtr p0);

        [DllImport(_ParameterAdvisor, EntryPoint = "CFStringGetTypeID")]
        public static extern uint CFStringGetTypeID();

        [DllImport(_ParameterAdvisor, EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
        private static extern int CFStringGetLength(IntPtr p0);

        public static IntPtr CreateCFString(string l) {
            // Passing IntPtr.Zero selects the default CoreFoundation allocator. Length counts
            // UTF-16 units, which matches the Unicode marshalling of the string.
            return CFStringCreateWithCharacters(IntPtr.Zero, l, l.Length);
        }

        /// <summary>
        /// Returns null for a null reference. It copies characters directly when CoreFoundation
        /// exposes an internal buffer, and otherwise copies them into a temporary one.
        /// </summary>
        static unsafe string CFStringToString(IntPtr l) {
            if (l == IntPtr.Zero)
                return null;
            int s = CFStringGetLength(l);
            IntPtr u = CFStringGetCharactersPtr(l);
            IntPtr x = IntPtr.Zero;
            if (u == IntPtr.Zero)
            {
                // Each UniChar takes 2 bytes, so a 12-character string needs a 24-byte buffer
                // covering range 0 to 12.
                CFRange @as = new CFRange(0, s);
                x = Marshal.AllocCoTaskMem(s * 2);
                CFStringGetCharacters(l, @as, x);
                u = x;
            }

            string aw = new string((char*)u, 0, s);
            // Only the temporary buffer is freed. A pointer from CFStringGetCharactersPtr belongs
            // to the CF string.
            if (x != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(x);
            }

            return aw;
        }

        public static string GetSerialNumber() {
            lock (annotationAdvisor)
            {
                // Once the first call has run, every later call returns the cached value, even if
                // that value came from the fallback.
                if (readerAdvisor)
                {
                    return m_FacadeAdvisor;
                }

                // The flag is set before the lookup, so a failure still leaves a cached result,
                // because every path below assigns m_FacadeAdvisor.
                readerAdvisor = true;

                try
                {
                    string x = string.Empty;
                    // Port 0 requests the default IOKit main port. A return of 0 means no matching
                    // service, which leaves x empty.
                    var ba = IOServiceGetMatchingService(0, IOServiceMatching(StringLookup.GetString(3870)));

                    if (ba != 0)
                    {
                        var u = IORegistryEntryCreateCFProperty(ba, CreateCFString(StringLookup.GetString(3918)), IntPtr.Zero, 0);

                        if (u != IntPtr.Zero)
                        {
                            x = CFStringToString(u);
                        }

                        // The service object is released whether or not the property was found.
                        IOObjectRelease(ba);
                    }

                    m_FacadeAdvisor = x;

                    if ((m_FacadeAdvisor == null) || (m_FacadeAdvisor.Length == 0))
                    {
                        // An empty or null result is turned into an exception so that control
                        // moves to the process-based fallback.
                        throw new Exception();
                    }

                    return x;
                }
                catch
                {
                    try
                    {
                        // Both output streams are redirected and read. This fallback runs only
                        // when the IOKit path gave no value.
                        Process process = Process.Start(new ProcessStartInfo(StringLookup.GetString(3966)) { Arguments = StringLookup.GetString(3974), CreateNoWindow = true, RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true, UserName = Environment.UserName, UseShellExecute = false });
                        string output = process.StandardOutput.ReadToEnd();

                        process.StandardError.ReadToEnd();

                        if (output == null)
                        {
                            output = "";
                        }

                        // The output is accepted only if it contains the same key used for the
                        // IOKit property. The value is taken as the last space-separated token,
                        // with quotes and line endings trimmed, so a line ending in "XYZ" followed
                        // by a newline yields XYZ.
                        if (output.IndexOf(StringLookup.GetString(3918)) >= 0)
                        {
                            string[] parts = output.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            m_FacadeAdvisor = parts[parts.Length - 1].Trim(new char[] { '"', '\r', '\n' });

                            return m_FacadeAdvisor;
                        }
                    }
                    catch
                    {
                    }

                    // Reached when the process fails to start, throws, or its output lacks the
                    // key. The fixed lookup string is then cached as the result.
                    m_FacadeAdvisor = StringLookup.GetString(4120);

                    return m_FacadeAdvisor;
                }
            }
        }
    }

    /// <summary>
    /// Every field is resolved once, through StringLookup by numeric id, when the class is first
    /// used.
    /// </summary>
    internal class LookupStrings {
        internal static string callbackAdvisor = StringLookup.GetString(4128);
        internal static string m_StatusAdvisor = StringLookup.GetString(4174);
        internal static string m_SchemaAdvisor = StringLookup.GetString(4190);
        internal static string _GlobalAdvisor = StringLookup.GetString(4240);
        internal static string filterAdvisor = StringLookup.GetString(4280);
        internal static string _HelperAdvisor = StringLookup.GetString(4318);
        internal static string _ProducerAdvisor = StringLookup.GetString(4350);
        internal static string _ProcAdvisor = StringLookup.GetString(4388);
        internal static string mapMethod = StringLookup.GetString(4434);
        internal static string _ServiceMethod = StringLookup.GetString(4476);
        internal static string errorMethod = StringLookup.GetString(4518);
        internal static string m_PolicyMethod = StringLookup.GetString(4556);
        internal static string _AuthenticationMethod = StringLookup.GetString(4594);
        internal static string descriptorMethod = StringLookup.GetString(4640);
        internal static string _BaseMethod = StringLookup.GetString(4674);
        internal static string m_StateMethod = StringLookup.GetString(4736);
        internal static string m_DispatcherMethod = StringLookup.GetString(4768);
        internal static string m_ComparatorMethod = StringLookup.GetString(4794);
        internal static string m_AlgoMethod = StringLookup.GetString(4824);
        internal static string m_QueueMethod = StringLookup.GetString(4848);
        internal static string m_TemplateMethod = StringLookup.GetString(4886);
        internal static string _InitializerMethod = StringLookup.GetString(4918);
        internal static string _WriterMethod = StringLookup.GetString(4960);
        internal static string m_PrinterMethod = StringLookup.GetString(4996);
        internal static string _ConsumerMethod = StringLookup.GetString(5034);
        internal static string messageMethod = StringLookup.GetString(5068);
        internal static string listenerMethod = StringLookup.GetString(5104);
        internal static string databaseMethod = StringLookup.GetString(5132);
        internal static string m_ProcessMethod = StringLookup.GetString(5138);
        internal static string _ParserMethod = StringLookup.GetString(5144);
        internal static string m_ConfigMethod = StringLookup.GetString(5150);
        internal static string _ComposerMethod = StringLookup.GetString(2242);
        internal static string creatorMethod = StringLookup.GetString(2248);
        internal static string _CandidateMethod = StringLookup.GetString(5156);
        internal static string specificationMethod = StringLookup.GetString(5162);
        internal static string m_ThreadMethod = StringLookup.GetString(5168);
        internal static string bridgeMethod = StringLookup.GetString(5174);
        internal static string _StrategyMethod = StringLookup.GetString(5180);
        internal static string clientMethod = StringLookup.GetString(5186);
        internal static string m_OrderMethod = StringLookup.GetString(5192);
        internal static string paramsMethod = StringLookup.GetString(5200);
    }
}
