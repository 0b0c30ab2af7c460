/*
 * Opens TCP listeners on the machine's local addresses and manages them as one group inside a
 * license provider, alongside Core Foundation and IOKit interop declarations and plain holders for
 * resource strings and settings. ListenerGroup gathers unicast addresses from interfaces that are
 * up and ranks them with ComputeAddressPriority. It then creates one ListenerEntry per address in
 * _PublisherModel. Start, StartByFamily and Stop change that list, while HasActiveListeners and
 * CountConnections read it. Entries call back through OnAuthenticated and OnStatusChanged, which
 * raise group-level handlers with the group as sender, and ConfigChanged handlers are attached
 * without a lock.
 */
using System.Linq;

namespace App.Network
{
internal partial class MessagingLicense :
System.ComponentModel.LicenseProvider {
    internal partial class ListenerGroup {
        /// <summary>
        /// Adds and removes handlers without a lock by using a compare-and-swap loop. Each pass
        /// combines the handler with the delegate it read, then stores the result only if
        /// configModel still holds that same delegate. If another thread changed the field in
        /// between, CompareExchange returns the newer delegate and the loop tries again with it, so
        /// neither concurrent change is lost.
        /// </summary>
        public event System.EventHandler<ChangeEventArgs> ConfigChanged { add { System.EventHandler<ChangeEventArgs> current, previous; current = configModel; do { previous = current; var combined = (System.EventHandler<ChangeEventArgs>)System.Delegate.Combine(previous, value); current = System.Threading.Interlocked.CompareExchange(ref configModel, combined, previous); } while (!ReferenceEquals(current, previous)); } remove { System.EventHandler<ChangeEventArgs> current, previous; current = configModel; do { previous = current; var combined = (System.EventHandler<ChangeEventArgs>)System.Delegate.Remove(previous, value); current = System.Threading.Interlocked.CompareExchange(ref configModel, combined, previous); } while (!ReferenceEquals(current, previous)); } }
        private int ComputeAddressPriority(System.Net.IPAddress address) {
            // Holds the address for the unicast-address predicate, which is built at most once per
            // call and then reused across interfaces.
            PriorityContext context = new PriorityContext();
            context.addr = address;
            int priority = 1000;
            if (System.Net.IPAddress.IsLoopback(context.addr)) { priority = 300; } else if (context.addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) { priority += 100; if (context.addr.GetAddressBytes().Take(2).SequenceEqual(new byte[] { 169, 254 })) { priority = 0; } }
            // Only the first gateway interface is checked: both branches break. If that interface
            // does not own the address, the score stays as it was, even when a later gateway
            // interface owns it.
            if (priority > 500) { foreach (System.Net.NetworkInformation.NetworkInterface networkInterface in GetUpInterfaces()) { var properties = networkInterface.GetIPProperties(); if (properties.GatewayAddresses.Any()) { if (!properties.UnicastAddresses.Any(context.addressFilter ?? (context.addressFilter = new System.Func<System.Net.NetworkInformation.UnicastIPAddressInformation,
            bool>(context.MatchesAddress))))
            break; priority += 1000; break; } } }
            return priority;
        }
        /// <summary>
        /// Returns interfaces whose OperationalStatus is Up. GetAllNetworkInterfaces runs inside
        /// the try, so a NetworkInformationException gives an empty sequence and no scoring bonus.
        /// The Where filter itself runs lazily, once the caller enumerates. The predicate delegate
        /// is stored in a static field the first time it is needed.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<System.Net.NetworkInformation.NetworkInterface> GetUpInterfaces() { try { return System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Where(PredicateCache.upInterfaceFilter ?? (PredicateCache.upInterfaceFilter = new System.Func<System.Net.NetworkInformation.NetworkInterface, bool>(PredicateCache.Instance.IsInterfaceUp))); } catch (System.Net.NetworkInformation.NetworkInformationException) { return System.Linq.Enumerable.Empty<System.Net.NetworkInformation.NetworkInterface>(); } }
        /// <summary>
        /// Collects each distinct unicast address from up interfaces, using IPAddress equality to
        /// drop duplicates. It then sorts them by descending score, and because OrderByDescending
        /// is stable, equal scores keep the order in which they were found. Scoring calls
        /// GetUpInterfaces for each address, and unlike that method, no exception is caught here.
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Net.IPAddress> GetLocalAddresses() { var addresses = new System.Collections.Generic.List<System.Net.IPAddress>(); foreach (System.Net.NetworkInformation.NetworkInterface networkInterface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Where(PredicateCache.upAdapterFilter ?? (PredicateCache.upAdapterFilter = new System.Func<System.Net.NetworkInformation.NetworkInterface, bool>(PredicateCache.Instance.IsAdapterUp)))) { foreach (System.Net.NetworkInformation.UnicastIPAddressInformation unicastAddress in networkInterface.GetIPProperties().UnicastAddresses) { if (!addresses.Contains(unicastAddress.Address)) { addresses.Add(unicastAddress.Address); } } } return addresses.OrderByDescending(GetPriority).ToList(); }
        /// <summary>
        /// Tries to listen on every ranked address and records whether any SocketException
        /// occurred. It throws if no entry ends up active. It also throws if any address failed and
        /// tolerateFailures is false, but first stops the group so the entries that did succeed are
        /// released. It returns the group so calls can be chained.
        /// </summary>
        public MessagingLicense.ListenerGroup Start(int port, bool tolerateFailures = true) { var addresses = GetLocalAddresses(); bool anyFailed = false; foreach (System.Net.IPAddress address in addresses) { try { AddListener(address, port); } catch (System.Net.Sockets.SocketException) { anyFailed = true; } } if (!HasActiveListeners()) { throw new System.InvalidOperationException(LicenseResources.CryptoResources.GetString(3184)); } if (anyFailed && !tolerateFailures) { Stop(false); throw new System.InvalidOperationException(LicenseResources.CryptoResources.GetString(3184)); } return this; }
        /// <summary>
        /// An entry is added to the list only after its constructor returns, so an entry that
        /// throws is never added.
        /// </summary>
        public MessagingLicense.ListenerGroup AddListener(System.Net.IPAddress address, int port) { var entry = new ListenerEntry(this, address, port); _PublisherModel.Add(entry); return this; }
        /// <summary>
        /// Listens only on local addresses of the given family. Any exception is caught and its
        /// text is stored in m_ExceptionModel, and each failure overwrites the previous one. Unlike
        /// Start, it never throws for failed or missing listeners.
        /// </summary>
        public MessagingLicense.ListenerGroup StartByFamily(int port, System.Net.Sockets.AddressFamily addressFamilyFilter) { var filter = new FamilyFilter(); filter.addressFamilyFilter = addressFamilyFilter; foreach (System.Net.IPAddress address in GetLocalAddresses().Where(filter.MatchesFamily)) { try { AddListener(address, port); } catch (System.Exception exception) { m_ExceptionModel = exception.ToString(); } } return this; }
        /// <summary>
        /// Key selector for the sort in GetLocalAddresses.
        /// </summary>
        private int GetPriority(System.Net.IPAddress address) { return ComputeAddressPriority(address); }
        /// <summary>
        /// True when at least one entry's listener reports active; an empty list gives false.
        /// </summary>
        public bool HasActiveListeners() { return _PublisherModel.Any(PredicateCache.listeningFilter ?? (PredicateCache.listeningFilter = new System.Func<ListenerEntry, bool>(PredicateCache.Instance.IsListening))); }
        /// <summary>
        /// When asked, disconnects every client first, copying each entry's client list to an array
        /// so the loop does not walk the live collection while disconnecting.
        /// </summary>
        public void Stop(bool disconnectClients) { if (disconnectClients) { foreach (var entry in _PublisherModel) { foreach (var client in entry.GetClients().ToArray()) { client.Disconnect(); } } }
            // StartEntry marks an entry stopped and always returns true, so All visits every entry
            // instead of stopping early. The loop below then polls every 100 ms until no listener
            // is active, with no timeout, before the list is cleared.
            _PublisherModel.All(PredicateCache.startFilter ?? (PredicateCache.startFilter = new System.Func<ListenerEntry, bool>(PredicateCache.Instance.StartEntry))); while (_PublisherModel.Any(PredicateCache.listeningEntryFilter ?? (PredicateCache.listeningEntryFilter = new System.Func<ListenerEntry, bool>(PredicateCache.Instance.
            IsEntryListening)))) { System.Threading.Thread.Sleep(100); } _PublisherModel.Clear(); }
        /// <summary>
        /// Adds up the client counts of all entries; an empty group gives 0.
        /// </summary>
        public int CountConnections() { return _PublisherModel.Sum(PredicateCache.connectionCounter ?? (PredicateCache.connectionCounter = new System.Func<ListenerEntry, int>(PredicateCache.Instance.GetConnectionCount))); }
        internal void OnConfigChanged(ChangeEventArgs e) { if (configModel != null) { configModel(this, e); } }
        internal void OnAuthenticated(ListenerEntry entry, ClientConnection client) { if (_AuthenticationModel != null) { _AuthenticationModel(this, client); } }
        internal void OnStatusChanged(ListenerEntry entry, ClientConnection client) { if (_StatusModel != null) { _StatusModel(this, client); } }
        /// <summary>
        /// A single instance whose methods back LINQ predicates. Each delegate is stored in a
        /// static field when first needed and reused afterwards. StartEntry returns the value it
        /// passes to SetStopped, which is always true.
        /// </summary>
        [System.Serializable] private sealed class PredicateCache { public static readonly PredicateCache Instance = new PredicateCache(); public static System.Func<System.Net.NetworkInformation.NetworkInterface, bool> upInterfaceFilter; public static System.Func<System.Net.NetworkInformation.NetworkInterface, bool> upAdapterFilter; public static System.Func<ListenerEntry, bool> listeningFilter; public static System.Func<ListenerEntry, bool> startFilter; public static System.Func<ListenerEntry, bool> listeningEntryFilter; public static System.Func<ListenerEntry, int> connectionCounter; internal bool IsInterfaceUp(System.Net.NetworkInformation.NetworkInterface ni) { return ni.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up; } internal bool IsAdapterUp(System.Net.NetworkInformation.NetworkInterface nic) { return nic.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up; } internal bool IsListening(ListenerEntry entry) { return entry.GetListener().IsActive(); } internal bool StartEntry(ListenerEntry entry) { bool stopped; entry.SetStopped(stopped = true); return stopped; } internal bool IsEntryListening(ListenerEntry entry) { return entry.GetListener().IsActive(); } internal int GetConnectionCount(ListenerEntry entry) { return entry.GetClientCount(); } }
        /// <summary>
        /// Captures the requested family for the Where filter in StartByFamily.
        /// </summary>
        private sealed class FamilyFilter { public System.Net.Sockets.AddressFamily addressFamilyFilter; internal bool MatchesFamily(System.Net.IPAddress ip) { return ip.AddressFamily == addressFamilyFilter; } }
        /// <summary>
        /// Per-call state for ComputeAddressPriority. It holds the address being scored and its
        /// lazily built predicate, which matches a unicast entry by IPAddress equality.
        /// </summary>
        private sealed class PriorityContext { public System.Net.IPAddress addr; public System.Func<System.Net.NetworkInformation.UnicastIPAddressInformation, bool> addressFilter; internal bool MatchesAddress(System.Net.NetworkInformation.UnicastIPAddressInformation u) { return u.Address.Equals(addr); } }
    }
    /// <summary>
    /// Subclass of TcpListener that exposes the protected Active flag so callers can tell whether
    /// listening has started.
    /// </summary>
    internal class ConnectionListener : System.Net.Sockets.TcpListener {
        public ConnectionListener(System.Net.IPEndPoint localEP) : base(localEP) { }
        public ConnectionListener(System.Net.IPAddress localaddr, int port) : base(localaddr, port) { }
        public bool IsActive() { return Active; }
    }
    /// <summary>
    /// Mirrors the Core Foundation CFRange struct, whose fields are signed and pointer-sized.
    /// IntPtr fields keep the same width on 32-bit and 64-bit processes. The field order, location
    /// before length, must match the native layout because the struct is passed by value.
    /// </summary>
    internal struct CFRange {
        private readonly System.IntPtr location;
        /// <summary>
        /// ToInt32 throws OverflowException on a 64-bit process when the stored value is outside
        /// the int range.
        /// </summary>
        public int Location { get { return location.ToInt32(); } }
        private readonly System.IntPtr length;
        public int GetLength() { return length.ToInt32(); }
        /// <summary>
        /// On a 32-bit process, new IntPtr(long) throws OverflowException for values that do not
        /// fit in 32 bits.
        /// </summary>
        public CFRange(long rangeLocation, long rangeLength) { location = new System.IntPtr(rangeLocation); length = new System.IntPtr(rangeLength); }
    }
    /// <summary>
    /// P/Invoke declarations for the macOS IOKit and Core Foundation frameworks, loaded by their
    /// absolute framework paths.
    /// </summary>
    internal class IoKitNative {
        private const string _FactoryModel = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation"; private const string m_MappingModel = "/System/Library/Frameworks/IOKit.framework/IOKit";
        /// <summary>
        /// IOKit consumes one reference to the matching dictionary passed here, so the caller must
        /// not release it afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(m_MappingModel)] private static extern uint IOServiceGetMatchingService(uint masterPort, System.IntPtr matching);
        [System.Runtime.InteropServices.DllImport(m_MappingModel)] private static extern System.IntPtr IOServiceMatching(string serviceName);
        /// <summary>
        /// The property is returned from a Create function, so the caller owns it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(m_MappingModel)] private static extern System.IntPtr IORegistryEntryCreateCFProperty(uint entry, System.IntPtr key, System.IntPtr allocator, uint options);
        [System.Runtime.InteropServices.DllImport(m_MappingModel)] private static extern int IOObjectRelease(uint ob);
        /// <summary>
        /// CharSet.Unicode marshals the string as UTF-16, which matches the UniChar buffer this
        /// function reads, so length counts UTF-16 code units.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(_FactoryModel, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] private static extern System.IntPtr CFStringCreateWithCharacters(System.IntPtr allocator, string text, int length);
        [System.Runtime.InteropServices.DllImport(_FactoryModel, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] private static extern System.IntPtr CFStringGetCharacters(System.IntPtr theString, CFRange range, System.IntPtr buffer);
        [System.Runtime.InteropServices.DllImport(_FactoryModel, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] private static extern System.IntPtr CFStringGetCharactersPtr(System.IntPtr theString);
        [System.Runtime.InteropServices.DllImport(_FactoryModel)] public static extern uint CFGetTypeID(System.IntPtr cf);
        [System.Runtime.InteropServices.DllImport(_FactoryModel)] public static extern uint CFStringGetTypeID();
        [System.Runtime.InteropServices.DllImport(_FactoryModel, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] private static extern int CFStringGetLength(System.IntPtr theString);
        private static bool _ServiceModel = false; private static string m_RulesModel = ""; private static object requestModel = new object();
        /// <summary>
        /// Passes string.Length, the number of UTF-16 code units that CFStringCreateWithCharacters
        /// expects. Under the Core Foundation Create rule, the caller owns the returned reference.
        /// A null text throws before any native call is made.
        /// </summary>
        public static System.IntPtr CreateCFString(string text) { return CFStringCreateWithCharacters(System.IntPtr.Zero, text, text.Length); }
    }
    /// <summary>
    /// Every field is loaded from LicenseResources.CryptoResources by numeric id when the type is
    /// initialized. If any lookup throws, the first access to the class raises
    /// TypeInitializationException.
    /// </summary>
    internal class EncodedStringTable { internal static string parserModel = LicenseResources.CryptoResources.GetString(3496), fieldModel = LicenseResources.CryptoResources.GetString(3542), m_InterceptorModel = LicenseResources.CryptoResources.GetString(3558), m_IdentifierModel = LicenseResources.CryptoResources.GetString(3608), _ProcessModel = LicenseResources.CryptoResources.GetString(3648), proxyModel = LicenseResources.CryptoResources.GetString(3686), m_WorkerModel = LicenseResources.CryptoResources.GetString(3718), m_WrapperModel = LicenseResources.CryptoResources.GetString(3756), m_PropertyModel = LicenseResources.CryptoResources.GetString(3798), refModel = LicenseResources.CryptoResources.GetString(3840), _TokenizerModel = LicenseResources.CryptoResources.GetString(3878), _ObserverModel = LicenseResources.CryptoResources.GetString(3916), m_UtilsModel = LicenseResources.CryptoResources.GetString(3962), m_FacadeModel = LicenseResources.CryptoResources.GetString(3996), m_ClientModel = LicenseResources.CryptoResources.GetString(4058), m_ProccesorModel = LicenseResources.CryptoResources.GetString(4090), expressionModel = LicenseResources.CryptoResources.GetString(4116), m_SystemModel = LicenseResources.CryptoResources.GetString(4146), m_ConfigurationModel = LicenseResources.CryptoResources.GetString(4170), _SerializerModel = LicenseResources.CryptoResources.GetString(4208), m_RegistryModel = LicenseResources.CryptoResources.GetString(4240), m_TaskModel = LicenseResources.CryptoResources.GetString(4282), m_ReaderModel = LicenseResources.CryptoResources.GetString(4318), singletonModel = LicenseResources.CryptoResources.GetString(4356), m_ResolverModel = LicenseResources.CryptoResources.GetString(4390), creatorModel = LicenseResources.CryptoResources.GetString(4426), m_InfoModel = LicenseResources.CryptoResources.GetString(4454), m_InterpreterModel = LicenseResources.CryptoResources.GetString(4460), _SetterModel = LicenseResources.CryptoResources.GetString(4466), _MethodModel = LicenseResources.CryptoResources.GetString(4472), structModel = LicenseResources.CryptoResources.GetString(0x70e), _ThreadModel = LicenseResources.CryptoResources.GetString(0x714), _MessageModel = LicenseResources.CryptoResources.GetString(4478), m_ServerModel = LicenseResources.CryptoResources.GetString(4484), m_StrategyModel = LicenseResources.CryptoResources.GetString(4490), connectionModel = LicenseResources.CryptoResources.GetString(4496), paramModel = LicenseResources.CryptoResources.GetString(4502), initializerModel = LicenseResources.CryptoResources.GetString(4508), _AttrModel = LicenseResources.CryptoResources.GetString(4514), _DescriptorModel = LicenseResources.CryptoResources.GetString(4522); }
    internal partial class ServiceSettings {
        /// <summary>
        /// Two timestamps start at local DateTime.Now when the object is created, and a third
        /// starts at a fixed early date. m_ErrorModel starts at 1, the other counters start at 0,
        /// the strings start empty, and parameterModel starts true.
        /// </summary>
        internal System.DateTime listenerModel = System.DateTime.Now, watcherModel = System.DateTime.Now, m_IteratorModel = new System.DateTime(1700, 1, 1); internal int m_SpecificationModel, m_PolicyModel, m_ErrorModel = 1; internal ulong m_IssuerModel; internal int _TestModel; internal string recordModel = ""; internal bool parameterModel = true; internal string _InstanceModel = ""; internal string _CustomerModel = ""; private string m_CodeModel = "";
    }
}
}
