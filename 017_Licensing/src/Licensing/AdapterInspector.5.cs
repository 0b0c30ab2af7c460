using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Licensing;

internal partial class AdapterInspector : System.ComponentModel.LicenseProvider
{
    private uint _InterceptorVisitor = 1;

    public AdapterInspector()
    {
    }

    private static string ResolveKey()
    {
        // The result is cached. The flag is set and the value cleared before any query runs, so a
        // failed scan leaves an empty value that later calls return without querying again.
        if (_TagVisitor)
        {
            return _ErrorVisitor;
        }
        _TagVisitor = true;
        _ErrorVisitor = "";
        var macFound = false;
        var nameFound = false;
        try
        {
            var adapterQuery = new WmiQuery(StringTable.CodeHelpers.Lookup(3230));
            WmiResultSet adapters = adapterQuery.Query();
            var configQuery = new WmiQuery(StringTable.CodeHelpers.Lookup(3364));
            WmiResultSet configs = configQuery.Query();
            var macAddresses = new ArrayList();
            var macStatuses = new Dictionary<string, string>();
            var excludedMacs = new Hashtable();
            foreach (ILicenseStore adapter in adapters)
            {
                if (adapter[StringTable.CodeHelpers.Lookup(3292)] != null && adapter[StringTable.CodeHelpers.Lookup(3312)] != null &&
                    adapter[StringTable.CodeHelpers.Lookup(3312)].ToString() != StringTable.CodeHelpers.Lookup(3342) && adapter[StringTable.CodeHelpers.Lookup(3312)].ToString() != StringTable.CodeHelpers.Lookup(3352))
                {
                    var isPhysical = true;
                    if (adapter[StringTable.CodeHelpers.Lookup(3444)] != null && adapter[StringTable.CodeHelpers.Lookup(3444)].ToString() == StringTable.CodeHelpers.Lookup(3466)) isPhysical = false;
                    if (isPhysical && adapter[StringTable.CodeHelpers.Lookup(3444)] != null)
                    {
                        var description = adapter[StringTable.CodeHelpers.Lookup(3444)].ToString().ToUpper();
                        // The description is upper-cased before the substring tests. Either match
                        // marks the adapter as not physical.
                        if (description.IndexOf(StringTable.CodeHelpers.Lookup(3500)) >= 0 || description.IndexOf(StringTable.CodeHelpers.Lookup(3524)) >= 0) isPhysical = false;
                    }

                    macAddresses.Add(adapter[StringTable.CodeHelpers.Lookup(3292)].ToString());
                    if (adapter[StringTable.CodeHelpers.Lookup(2638)] != null && adapter[StringTable.CodeHelpers.Lookup(2638)].ToString().Trim().Length > 0)
                    {
                        // If two adapters share a value, the later one's status replaces the
                        // earlier one.
                        macStatuses[adapter[StringTable.CodeHelpers.Lookup(3292)].ToString()] = adapter[StringTable.CodeHelpers.Lookup(2638)].ToString().Trim();
                        // Hashtable.Add throws on a repeated key. Two excluded adapters with the
                        // same value would end the scan through the outer catch.
                        if (!isPhysical) excludedMacs.Add(adapter[StringTable.CodeHelpers.Lookup(3292)].ToString(), adapter[StringTable.CodeHelpers.Lookup(3292)].ToString());
                    }
                }
            }

            // Each recorded adapter is paired with every config row. A row counts only if its
            // value equals the adapter's and that adapter had a non-empty trimmed status stored in
            // the first loop.
            foreach (string mac in macAddresses)
            foreach (ILicenseStore config in configs)
            {
                if (config[StringTable.CodeHelpers.Lookup(3434)] == null) continue;
                var configMac = config[StringTable.CodeHelpers.Lookup(3434)].ToString();
                if (!(configMac == mac) || !macStatuses.ContainsKey(configMac)) continue;
                // The status text is taken as UTF-16 bytes and transformed, and bytes 3 and 11
                // become the key. The transform output must be at least 12 bytes; a shorter one
                // throws here, and the outer catch then ends the whole scan.
                var keyBytes = StringTable.CodeHelpers.Transform(Encoding.Unicode.GetBytes(macStatuses[configMac]));
                var key = keyBytes[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                key += keyBytes[11].ToString(StringTable.CodeHelpers.Lookup(2074));
                if (!m_TestVisitor.ContainsKey(key)) m_TestVisitor.Add(key, key);
                // The first matching adapter not marked as excluded gives the result. Excluded
                // adapters still add their keys to m_TestVisitor above.
                if (!macFound && !excludedMacs.ContainsKey(configMac))
                {
                    macFound = true;
                    _ErrorVisitor = macStatuses[configMac];
                }
            }

            // This second pass repeats the first with other property names. It adds to the same
            // key set but stores its pick in prototypeVisitor, apart from the first-pass value.
            var adapterNames = new ArrayList();
            var nameStatuses = new Dictionary<string, string>();
            var excludedNames = new Hashtable();
            foreach (ILicenseStore namedAdapter in adapters)
            {
                if (namedAdapter[StringTable.CodeHelpers.Lookup(3546)] != null && namedAdapter[StringTable.CodeHelpers.Lookup(3576)] != null &&
                    namedAdapter[StringTable.CodeHelpers.Lookup(3576)].ToString() != StringTable.CodeHelpers.Lookup(3342) && namedAdapter[StringTable.CodeHelpers.Lookup(3576)].ToString() != StringTable.CodeHelpers.Lookup(3352))
                {
                    var isPhysicalNamed = true;
                    if (namedAdapter[StringTable.CodeHelpers.Lookup(3616)] != null && namedAdapter[StringTable.CodeHelpers.Lookup(3616)].ToString() == StringTable.CodeHelpers.Lookup(3466)) isPhysicalNamed = false;
                    if (isPhysicalNamed && namedAdapter[StringTable.CodeHelpers.Lookup(3616)] != null)
                    {
                        var namedDescription = namedAdapter[StringTable.CodeHelpers.Lookup(3616)].ToString().ToUpper();
                        if (namedDescription.IndexOf(StringTable.CodeHelpers.Lookup(3500)) >= 0 || namedDescription.IndexOf(StringTable.CodeHelpers.Lookup(3524)) >= 0) isPhysicalNamed = false;
                    }

                    adapterNames.Add(namedAdapter[StringTable.CodeHelpers.Lookup(3546)].ToString());
                    if (namedAdapter[StringTable.CodeHelpers.Lookup(3648)] != null && namedAdapter[StringTable.CodeHelpers.Lookup(3648)].ToString().Trim().Length > 0)
                    {
                        nameStatuses[namedAdapter[StringTable.CodeHelpers.Lookup(3546)].ToString()] = namedAdapter[StringTable.CodeHelpers.Lookup(3648)].ToString().Trim();
                        if (!isPhysicalNamed) excludedNames.Add(namedAdapter[StringTable.CodeHelpers.Lookup(3546)].ToString(), namedAdapter[StringTable.CodeHelpers.Lookup(3546)].ToString());
                    }
                }
            }

            {
                foreach (string adapterName in adapterNames)
                foreach (ILicenseStore namedConfig in configs)
                {
                    if (namedConfig[StringTable.CodeHelpers.Lookup(3686)] == null) continue;
                    var configIndex = namedConfig[StringTable.CodeHelpers.Lookup(3686)].ToString();
                    if (configIndex != adapterName || !nameStatuses.ContainsKey(configIndex)) continue;
                    var nameKeyBytes = StringTable.CodeHelpers.Transform(Encoding.Unicode.GetBytes(nameStatuses[configIndex]));
                    var nameKey = nameKeyBytes[3].ToString(StringTable.CodeHelpers.Lookup(2074));
                    nameKey += nameKeyBytes[11].ToString(StringTable.CodeHelpers.Lookup(2074));
                    if (!m_TestVisitor.ContainsKey(nameKey)) m_TestVisitor.Add(nameKey, nameKey);
                    if (!nameFound && !excludedNames.ContainsKey(configIndex))
                    {
                        nameFound = true;
                        prototypeVisitor = nameStatuses[configIndex];
                    }
                }
            }
        }
        catch
        {
        }
        // The first-pass value is returned only if an adapter matched. Otherwise the caller gets
        // an empty string, though prototypeVisitor and the key set may already hold values.
        if (macFound) return _ErrorVisitor;
        return "";
    }

    /// <summary>
    /// The second-pass value wins when it is non-empty; otherwise the first-pass value is used.
    /// </summary>
    private static string GetKey()
    {
        ResolveKey();
        if (string.IsNullOrEmpty(prototypeVisitor)) return _ErrorVisitor;
        return prototypeVisitor;
    }

    private static string GetAdapterName()
    {
        // This is computed once. The flag is set before the query, so an exception caches an empty
        // name for good.
        if (!m_ManagerVisitor)
        {
            m_ManagerVisitor = true;
            try
            {
                var caption = string.Empty;
                var adapterQuery = new WmiQuery(StringTable.CodeHelpers.Lookup(3230));
                foreach (ILicenseStore adapter in adapterQuery.Query())
                {
                    try
                    {
                        // Only the first adapter with a usable caption counts. Captions holding
                        // the lookup substring, or on adapters in either excluded state, are
                        // cleared so the next adapter is tried. A throwing adapter is skipped.
                        if (caption == string.Empty && adapter.Properties[StringTable.CodeHelpers.Lookup(3706)] != null &&
                            adapter.Properties[StringTable.CodeHelpers.Lookup(3706)].Value() != null)
                        {
                            caption = adapter.Properties[StringTable.CodeHelpers.Lookup(3706)].Value().ToString();
                            if (caption.Length > 0 && caption.IndexOf(StringTable.CodeHelpers.Lookup(3732)) >= 0) caption = "";
                            if (adapter.Properties[StringTable.CodeHelpers.Lookup(3312)] != null &&
                                adapter.Properties[StringTable.CodeHelpers.Lookup(3312)].Value() != null)
                            {
                                if (adapter.Properties[StringTable.CodeHelpers.Lookup(3312)].Value().ToString() == StringTable.CodeHelpers.Lookup(3342)) caption = "";
                                if (adapter.Properties[StringTable.CodeHelpers.Lookup(3312)].Value().ToString() == StringTable.CodeHelpers.Lookup(3352)) caption = "";
                            }

                            if (caption.Length == 0)
                                caption = string.Empty;
                            else
                                break;
                        }
                    }
                    catch
                    {
                    }
                }

                if (caption == string.Empty) caption = "";
                m_ResolverVisitor = caption;
                if (m_ResolverVisitor.Length > 0)
                {
                    // Only the text after the last backslash is kept, e.g. "A\B\C" becomes "C".
                    // With no backslash the caption is unchanged.
                    var parts = m_ResolverVisitor.Split('\\');
                    m_ResolverVisitor = parts[parts.Length - 1];
                }
            }
            catch
            {
                m_ResolverVisitor = "";
            }
        }

        return m_ResolverVisitor;
    }

    internal static string GetMacAddress()
    {
        var macAddress = string.Empty;
        try
        {
            // The first call gets room for one structure. 111 is the Win32 buffer-overflow code;
            // the call then writes the needed size into size, and the buffer is grown and the call
            // tried once more.
            long size = Marshal.SizeOf(typeof(AdapterInfoBuffer));
            var buffer = Marshal.AllocHGlobal((nint)size);
            var result = GetAdaptersInfo(buffer, ref size);
            if (result == 111)
            {
                buffer = Marshal.ReAllocHGlobal(buffer, (nint)size);
                result = GetAdaptersInfo(buffer, ref size);
            }

            if (result == 0)
            {
                // Only the first structure in the buffer is read. One formatted token is added per
                // byte, up to the count in m_ExpressionClient.
                var info = (AdapterInfoBuffer)Marshal.PtrToStructure(buffer, typeof(AdapterInfoBuffer));
                for (var i = 0; i < (long)info.m_ExpressionClient; i++) macAddress += info._TokenClient[i].ToString(StringTable.CodeHelpers.Lookup(2074));
                Marshal.FreeHGlobal(buffer);
            }
            else
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
        catch
        {
        }

        if (macAddress == string.Empty) macAddress = "";
        return macAddress;
    }

    internal class ClientSession : IDisposable
    {
        private string m_RequestVisitor;
        private int m_ContextVisitor;
        private ChannelClient observerVisitor;
        private bool _RulesVisitor;
        private EventHandler<QueuedPayload> dicVisitor;

        /// <summary>
        /// Compare-and-swap loop: if another thread changed the handler between the read and the
        /// swap, the step is redone, so concurrent adds and removes are not lost.
        /// </summary>
        public event EventHandler<QueuedPayload> MessageReceived
        {
            add
            {
                var eventHandler = dicVisitor;
                EventHandler<QueuedPayload> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    var value2 = (EventHandler<QueuedPayload>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref dicVisitor, value2, eventHandler2);
                } while (eventHandler != eventHandler2);
            }
            remove
            {
                var eventHandler = dicVisitor;
                EventHandler<QueuedPayload> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    var value2 = (EventHandler<QueuedPayload>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref dicVisitor, value2, eventHandler2);
                } while (eventHandler != eventHandler2);
            }
        }

        public ClientSession(string host, int port)
        {
            Bootstrap.InitializerHelper.EnsureLoaded();
            m_RequestVisitor = host;
            m_ContextVisitor = port;
            observerVisitor = null;
        }

        /// <summary>
        /// The connection opens on first use. If a request throws, the channel is closed and one
        /// more attempt is made on a fresh connection. Null comes back when opening fails, the
        /// response is null, or both attempts throw.
        /// </summary>
        public byte[] Exchange(byte[] data, int timeout)
        {
            if (observerVisitor == null)
            {
                observerVisitor = new ChannelClient();
                try
                {
                    observerVisitor.Open(m_RequestVisitor, m_ContextVisitor);
                }
                catch
                {
                    return null;
                }

                observerVisitor.MessageReceived += OnClientMessage;
            }

            if (observerVisitor != null)
            {
                try
                {
                    var response = observerVisitor.Request(data, timeout);
                    if (response == null) return null;
                    return response.Payload();
                }
                catch
                {
                    try
                    {
                        observerVisitor.Close();
                    }
                    catch
                    {
                    }

                    observerVisitor = null;
                }
            }

            if (observerVisitor == null)
            {
                observerVisitor = new ChannelClient();
                try
                {
                    observerVisitor.Open(m_RequestVisitor, m_ContextVisitor);
                }
                catch
                {
                    return null;
                }

                observerVisitor.MessageReceived += OnClientMessage;
                try
                {
                    var response2 = observerVisitor.Request(data, timeout);
                    if (response2 == null) return null;
                    return response2.Payload();
                }
                catch
                {
                }
            }

            if (observerVisitor != null)
            {
                try
                {
                    observerVisitor.Close();
                }
                catch
                {
                }

                observerVisitor = null;
            }

            return null;
        }

        /// <summary>
        /// Subscribers see this session as the sender, not the channel.
        /// </summary>
        private void OnClientMessage(object sender, QueuedPayload payload)
        {
            if (dicVisitor != null) dicVisitor(this, payload);
        }

        public void Connect()
        {
            if (observerVisitor == null)
                try
                {
                    // Open failures are swallowed; the caller can't tell whether the connection
                    // succeeded.
                    observerVisitor = new ChannelClient().Open(m_RequestVisitor, m_ContextVisitor);
                    observerVisitor.MessageReceived += OnClientMessage;
                }
                catch
                {
                }
        }

        private QueuedPayload GetResponse(int timeout)
        {
            if (observerVisitor != null)
                try
                {
                    return observerVisitor.Receive(timeout);
                }
                catch
                {
                }

            return null;
        }

        private QueuedPayload Transmit(byte[] data, int timeout)
        {
            if (observerVisitor != null)
                try
                {
                    return observerVisitor.Request(data, timeout);
                }
                catch
                {
                }

            return null;
        }

        public void Disconnect()
        {
            if (observerVisitor != null)
            {
                try
                {
                    observerVisitor.Close();
                }
                catch
                {
                }

                observerVisitor = null;
            }
        }

        /// <summary>
        /// This mirrors Exchange: open lazily, retry once on a fresh connection after a failed
        /// send. True only if Send returned without throwing.
        /// </summary>
        public bool TrySend(byte[] data)
        {
            if (observerVisitor == null)
            {
                observerVisitor = new ChannelClient();
                try
                {
                    observerVisitor.Open(m_RequestVisitor, m_ContextVisitor);
                }
                catch
                {
                    return false;
                }

                observerVisitor.MessageReceived += OnClientMessage;
            }

            if (observerVisitor != null)
            {
                try
                {
                    observerVisitor.Send(data);
                    return true;
                }
                catch
                {
                    try
                    {
                        observerVisitor.Close();
                    }
                    catch
                    {
                    }

                    observerVisitor = null;
                }
            }

            if (observerVisitor == null)
            {
                observerVisitor = new ChannelClient();
                try
                {
                    observerVisitor.Open(m_RequestVisitor, m_ContextVisitor);
                }
                catch
                {
                    return false;
                }

                observerVisitor.MessageReceived += OnClientMessage;
                try
                {
                    observerVisitor.Send(data);
                    return true;
                }
                catch
                {
                }
            }

            if (observerVisitor != null)
            {
                try
                {
                    observerVisitor.Close();
                }
                catch
                {
                }

                observerVisitor = null;
            }

            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
            try
            {
                // Only the first call closes the channel; later calls do nothing.
                if (!_RulesVisitor)
                {
                    if (observerVisitor != null)
                    {
                        try
                        {
                            observerVisitor.Close();
                        }
                        catch
                        {
                        }

                        observerVisitor = null;
                    }

                    _RulesVisitor = true;
                }
            }
            catch
            {
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }

    internal class EndpointMonitor : IDisposable
    {
        private AddressListenerSet printerVisitor;
        private bool _ServerVisitor;
        public Action<QueuedPayload> configurationVisitor;
        private bool paramVisitor;

        /// <summary>
        /// The text after the last colon, cut at the first slash, is parsed, e.g. "host:8080/x"
        /// gives 8080. Empty or unparsable input gives 0. A null address throws, since Length is
        /// read before the try.
        /// </summary>
        public static int ParsePort(string address)
        {
            if (address.Length == 0) return 0;
            try
            {
                var parts = address.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                return Convert.ToInt32(parts[parts.Length - 1].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)[0]);
            }
            catch
            {
                return 0;
            }
        }

        public static string ParseHostName(string address)
        {
            if (address.Length == 0) return string.Empty;
            try
            {
                // A matching prefix is cut as exactly 10 characters.
                if (address.ToLower().StartsWith(StringTable.CodeHelpers.Lookup(3750))) address = address.Substring(10);
                // The host is the last slash segment before the first colon, e.g. "server:80/x"
                // gives "server" and "a/b:80" gives "b".
                var parts = address.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[0]
                    .Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                return parts[parts.Length - 1];
            }
            catch
            {
                return string.Empty;
            }
        }

        public bool TryStart(int port)
        {
            // Any earlier listener set is unsubscribed and stopped first, so messages are never
            // delivered twice.
            if (printerVisitor != null) Detach();
            try
            {
                printerVisitor = new AddressListenerSet();
                printerVisitor.ListenAll(port, true);
                // The subscription comes after ListenAll, so a failed start leaves no handler
                // attached.
                printerVisitor.MessageReceived += OnMessage;
                return true;
            }
            catch (Exception ex)
            {
                // The exception text is kept for LastError. printerVisitor is null here only if
                // its constructor threw.
                if (printerVisitor != null) printerVisitor.valueWatcher = ex.ToString();
                return false;
            }
        }

        public string LastError()
        {
            if (printerVisitor != null) return printerVisitor.valueWatcher;
            return string.Empty;
        }

        public void Close()
        {
            try
            {
                // This differs from Detach: listeners stop with false and the set and subscription
                // stay in place. With no set, the exception is swallowed and nothing is recorded.
                printerVisitor.StopAll(false);
            }
            catch (Exception ex)
            {
                if (printerVisitor != null) printerVisitor.valueWatcher = ex.ToString();
            }
        }

        public void Detach()
        {
            if (printerVisitor == null) return;
            try
            {
                printerVisitor.MessageReceived -= OnMessage;
            }
            catch (Exception ex)
            {
                if (printerVisitor != null) printerVisitor.valueWatcher = ex.ToString();
            }

            try
            {
                printerVisitor.StopAll(true);
            }
            catch (Exception ex2)
            {
                if (printerVisitor != null) printerVisitor.valueWatcher = ex2.ToString();
            }

            // Cleared even if the steps above failed, so TryStart always builds a new set.
            printerVisitor = null;
        }

        /// <summary>
        /// The listener count, or 0 when there is no set or the call throws.
        /// </summary>
        public int StatusCode()
        {
            try
            {
                return printerVisitor.ListenerCount();
            }
            catch
            {
            }

            return 0;
        }

        private void OnMessage(object sender, QueuedPayload payload)
        {
            // Handler exceptions are swallowed so they never reach the listener thread.
            try
            {
                if (configurationVisitor != null) configurationVisitor(payload);
            }
            catch
            {
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (!paramVisitor)
                {
                    Detach();
                    paramVisitor = true;
                }
            }
            catch
            {
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public EndpointMonitor()
        {
            Bootstrap.InitializerHelper.EnsureLoaded();
        }
    }

    /// <summary>
    /// A received payload paired with the session it arrived on. Enqueue replies through that same
    /// session.
    /// </summary>
    internal class QueuedPayload
    {
        private ClientSession2 m_QueueVisitor;
        private byte[] m_MockVisitor;

        internal QueuedPayload(byte[] data, ClientSession2 session)
        {
            Bootstrap.InitializerHelper.EnsureLoaded();
            SetPayload(data);
            m_QueueVisitor = session;
        }

        public byte[] Payload()
        {
            return m_MockVisitor;
        }

        private void SetPayload(byte[] value)
        {
            // The array is kept as given, so later changes by the caller show through Payload.
            m_MockVisitor = value;
        }

        public void Enqueue(byte[] data)
        {
            m_QueueVisitor.Send(data);
        }

        public ClientSession2 Queue()
        {
            return m_QueueVisitor;
        }
    }

    internal partial class AddressListener
    {
        private ActiveTcpListener m_SpecificationVisitor;
        private List<ClientSession2> m_CollectionVisitor;
        private List<ClientSession2> wrapperVisitor;
        private AddressListenerSet m_ReponseVisitor;
        private Thread _UtilsVisitor;
        private bool m_IteratorVisitor;
        private IPAddress _WriterVisitor;
        private int m_DefinitionVisitor;
        private int structVisitor;

        public int Count()
        {
            return m_CollectionVisitor.Count;
        }

        /// <summary>
        /// This is the live list, not a copy. Changes made while a caller enumerates it make the
        /// enumeration throw.
        /// </summary>
        public IEnumerable<ClientSession2> Items()
        {
            return m_CollectionVisitor;
        }
    }
}
