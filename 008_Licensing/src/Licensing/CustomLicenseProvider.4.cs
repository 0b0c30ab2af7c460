using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using CryptoNative;

namespace Licensing
{
    internal partial class CustomLicenseProvider : LicenseProvider
    {
        private uint _QueueSerializer = 1u;

        /// <summary>
        /// Runs at most once per process, because the flag at m_ProductItem is set before any
        /// query. Later calls return the cached m_ErrorItem, which is the trimmed GUID of the first
        /// qualifying adapter, or "" if none was found or the query failed.
        /// </summary>
        private static string ComputePrimaryMac()
        {
            if (m_ProductItem)
            {
                return m_ErrorItem;
            }
            m_ProductItem = true;
            m_ErrorItem = "";
            bool primaryFound = false;
            bool secondaryFound = false;
            try
            {
                WmiQuery adapterQuery = new WmiQuery("Win32_NetworkAdapter");
                QueryResults adapters = adapterQuery.GetResults();
                WmiQuery configurationQuery = new WmiQuery("Win32_NetworkAdapterConfiguration");
                QueryResults configurations = configurationQuery.GetResults();
                ArrayList deviceIds = new ArrayList();
                Dictionary<string, string> guids = new Dictionary<string, string>();
                // Device IDs of adapters judged not physical are kept here. They are only recorded
                // when the adapter has a non-blank GUID, since no other adapter reaches the
                // hashing step.
                Hashtable excluded = new Hashtable();
                foreach (QueryRecord adapter in adapters)
                {
                    // Adapters with no PNPDeviceID or ProductName are skipped entirely, and so are
                    // the two named virtual Wi-Fi adapters. They add neither a key nor a candidate
                    // GUID.
                    if (adapter["PNPDeviceID"] == null || adapter["ProductName"] == null || adapter["ProductName"].ToString() == "Microsoft Wi-Fi Direct Virtual Adapter" || adapter["ProductName"].ToString() == "Microsoft 虚拟 Wi-Fi 微型端口适配器")
                    {
                        continue;
                    }
                    bool isPhysical = true;
                    if (adapter["AdapterType"] != null && adapter["AdapterType"].ToString() == "带宽软件 WiFi")
                    {
                        isPhysical = false;
                    }
                    if (isPhysical && adapter["AdapterType"] != null)
                    {
                        string adapterType = adapter["AdapterType"].ToString().ToUpper();
                        // The type string is upper-cased first, so this substring test ignores
                        // case.
                        if (adapterType.IndexOf("YLPLAN") >= 0 || adapterType.IndexOf("YLNAT") >= 0)
                        {
                            isPhysical = false;
                        }
                    }
                    deviceIds.Add(adapter["PNPDeviceID"].ToString());
                    if (adapter["GUID"] != null && adapter["GUID"].ToString().Trim()
                        .Length > 0)
                    {
                        // The indexer overwrites, so if a device ID repeats, the later GUID wins.
                        guids[adapter["PNPDeviceID"].ToString()] = adapter["GUID"].ToString().Trim();
                        if (!isPhysical)
                        {
                            // Hashtable.Add throws on a repeated key. The empty catch below then
                            // ends both passes with whatever was collected so far.
                            excluded.Add(adapter["PNPDeviceID"].ToString(), adapter["PNPDeviceID"].ToString());
                        }
                    }
                }
                foreach (string deviceId in deviceIds)
                {
                    foreach (QueryRecord configuration in configurations)
                    {
                        if (configuration["PNPDeviceID"] == null)
                        {
                            continue;
                        }
                        string configurationDeviceId = configuration["PNPDeviceID"].ToString();
                        // A configuration counts only if it belongs to the adapter being visited
                        // and that adapter has a GUID. Adapter order therefore decides which GUID
                        // becomes primary.
                        if (configurationDeviceId != deviceId || !guids.ContainsKey(configurationDeviceId))
                        {
                            continue;
                        }
                        // The fingerprint key is the hash bytes at indexes 3 and 11 as two-digit
                        // hex. For example, 0x0A and 0xF3 give "0AF3". Adapters whose GUIDs hash
                        // to the same two bytes share one key.
                        byte[] hash = CryptoUtilities.HashKeyMaterial(Encoding.Unicode.GetBytes(guids[configurationDeviceId]));
                        string key = hash[3].ToString("X2");
                        key += hash[11].ToString("X2");
                        infoItem.Add(key, key);
                        // The primary GUID comes from the first adapter, in Win32_NetworkAdapter
                        // order, that has a matching configuration record and is not in excluded.
                        // Excluded adapters still contribute a key.
                        if (!primaryFound && !excluded.ContainsKey(configurationDeviceId))
                        {
                            primaryFound = true;
                            m_ErrorItem = guids[configurationDeviceId];
                        }
                    }
                }
                // The second pass rebuilds the same three collections from the same result sets.
                // It fills requestItem instead of m_ErrorItem, and its found flag is tracked
                // separately.
                deviceIds = new ArrayList();
                guids = new Dictionary<string, string>();
                excluded = new Hashtable();
                foreach (QueryRecord adapter in adapters)
                {
                    if (adapter["PNPDeviceID"] == null || adapter["ProductName"] == null || adapter["ProductName"].ToString() == "Microsoft Wi-Fi Direct Virtual Adapter" || adapter["ProductName"].ToString() == "Microsoft 虚拟 Wi-Fi 微型端口适配器")
                    {
                        continue;
                    }
                    bool isPhysical = true;
                    if (adapter["AdapterType"] != null && adapter["AdapterType"].ToString() == "带宽软件 WiFi")
                    {
                        isPhysical = false;
                    }
                    if (isPhysical && adapter["AdapterType"] != null)
                    {
                        string adapterType = adapter["AdapterType"].ToString().ToUpper();
                        if (adapterType.IndexOf("YLPLAN") >= 0 || adapterType.IndexOf("YLNAT") >= 0)
                        {
                            isPhysical = false;
                        }
                    }
                    deviceIds.Add(adapter["PNPDeviceID"].ToString());
                    if (adapter["GUID"] != null && adapter["GUID"].ToString().Trim()
                        .Length > 0)
                    {
                        guids[adapter["PNPDeviceID"].ToString()] = adapter["GUID"].ToString().Trim();
                        if (!isPhysical)
                        {
                            excluded.Add(adapter["PNPDeviceID"].ToString(), adapter["PNPDeviceID"].ToString());
                        }
                    }
                }
                foreach (string deviceId in deviceIds)
                {
                    foreach (QueryRecord configuration in configurations)
                    {
                        if (configuration["PNPDeviceID"] == null)
                        {
                            continue;
                        }
                        string configurationDeviceId = configuration["PNPDeviceID"].ToString();
                        if (configurationDeviceId != deviceId || !guids.ContainsKey(configurationDeviceId))
                        {
                            continue;
                        }
                        byte[] hash = CryptoUtilities.HashKeyMaterial(Encoding.Unicode.GetBytes(guids[configurationDeviceId]));
                        string key = hash[3].ToString("X2");
                        key += hash[11].ToString("X2");
                        // This pass checks for an existing key before adding, because the first
                        // pass has normally filled infoItem already.
                        if (!infoItem.ContainsKey(key))
                        {
                            infoItem.Add(key, key);
                        }
                        if (!secondaryFound && !excluded.ContainsKey(configurationDeviceId))
                        {
                            secondaryFound = true;
                            requestItem = guids[configurationDeviceId];
                        }
                    }
                }
            }
            catch
            {
            }
            // m_ErrorItem is assigned only when primaryFound is set, so both return paths agree
            // with the cached value above.
            if (primaryFound)
            {
                return m_ErrorItem;
            }
            return "";
        }

        /// <summary>
        /// Returns requestItem from the second pass. When that is empty, it falls back to the
        /// primary GUID, which may itself be "".
        /// </summary>
        private static string GetSecondaryMac()
        {
            ComputePrimaryMac();
            if (string.IsNullOrEmpty(requestItem))
            {
                return m_ErrorItem;
            }
            return requestItem;
        }

        /// <summary>
        /// The result is cached after the first call via _MockItem, including an empty result from
        /// a failed query.
        /// </summary>
        private static string ResolveDeviceName()
        {
            if (!_MockItem)
            {
                _MockItem = true;
                try
                {
                    string connectionId = string.Empty;
                    WmiQuery adapterQuery = new WmiQuery("Win32_NetworkAdapter");
                    foreach (QueryRecord adapter in adapterQuery.GetResults())
                    {
                        // A record that throws is skipped rather than ending the whole scan.
                        try
                        {
                            // Takes the first adapter whose NetConnectionID is non-empty and not
                            // filtered below. A filtered adapter resets connectionId to empty so
                            // the scan continues.
                            if (connectionId == string.Empty && adapter.Properties["NetConnectionID"] != null && adapter.Properties["NetConnectionID"].GetValue() != null)
                            {
                                connectionId = adapter.Properties["NetConnectionID"].GetValue().ToString();
                                if (connectionId.Length > 0 && connectionId.IndexOf("Loopback()") >= 0)
                                {
                                    connectionId = "";
                                }
                                if (adapter.Properties["ProductName"] != null && adapter.Properties["ProductName"].GetValue() != null)
                                {
                                    if (adapter.Properties["ProductName"].GetValue().ToString() == "Microsoft Wi-Fi Direct Virtual Adapter")
                                    {
                                        connectionId = "";
                                    }
                                    if (adapter.Properties["ProductName"].GetValue().ToString() == "Microsoft 虚拟 Wi-Fi 微型端口适配器")
                                    {
                                        connectionId = "";
                                    }
                                }
                                if (connectionId.Length == 0)
                                {
                                    connectionId = string.Empty;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (connectionId == string.Empty)
                    {
                        connectionId = "";
                    }
                    broadcasterItem = connectionId;
                    if (broadcasterItem.Length > 0)
                    {
                        // Keeps only the text after the last backslash. For example,
                        // "A\B\Ethernet" gives "Ethernet", and a value with no backslash is kept
                        // whole.
                        string[] segments = broadcasterItem.Split('\\');
                        broadcasterItem = segments[segments.Length - 1];
                        return broadcasterItem;
                    }
                    return broadcasterItem;
                }
                catch
                {
                    broadcasterItem = "";
                    return broadcasterItem;
                }
            }
            return broadcasterItem;
        }

        internal static string GetAdapterAddress()
        {
            string address = string.Empty;
            try
            {
                long size = Marshal.SizeOf(typeof(AdapterInfoNative));
                IntPtr buffer = Marshal.AllocHGlobal(new IntPtr(size));
                // 111 is ERROR_BUFFER_OVERFLOW. In that case the call writes the required size
                // into size, so the buffer is grown and the call retried once.
                int result = GetAdaptersInfo(buffer, ref size);
                if (result == 111)
                {
                    buffer = Marshal.ReAllocHGlobal(buffer, new IntPtr(size));
                    result = GetAdaptersInfo(buffer, ref size);
                }
                if (result == 0)
                {
                    // Only the first adapter record at the start of the buffer is read.
                    AdapterInfoNative adapterInfo = (AdapterInfoNative)Marshal.PtrToStructure(buffer, typeof(AdapterInfoNative));
                    // _VisitorStub bounds how many address bytes are used. Six bytes give a
                    // 12-character uppercase hex string.
                    for (int i = 0; i < adapterInfo._VisitorStub; i++)
                    {
                        address += adapterInfo.m_InvocationStub[i].ToString("X2");
                    }
                    Marshal.FreeHGlobal(buffer);
                    return address;
                }
                Marshal.FreeHGlobal(buffer);
            }
            catch
            {
            }
            // An empty string is returned when the call fails or throws.
            if (address == string.Empty)
            {
                address = "";
            }
            return address;
        }

        internal class ChannelClient : IDisposable
        {
            private string _FacadeItem;

            private int parserItem;

            private Session taskItem;

            private bool _ClassItem;

            public event EventHandler<Frame> ResponseReceived;

            public ChannelClient(string hostName, int port)
            {
                _FacadeItem = hostName;
                parserItem = port;
                taskItem = null;
            }

            /// <summary>
            /// Connects lazily and makes at most two send attempts. A connect failure returns null
            /// at once without retrying. A null response also returns null, and only an exception
            /// triggers the single reconnect.
            /// </summary>
            public byte[] SendRequest(byte[] data, int timeoutMiliseconds)
            {
                if (taskItem == null)
                {
                    taskItem = new Session();
                    try
                    {
                        taskItem.Connect(_FacadeItem, parserItem);
                    }
                    catch
                    {
                        return null;
                    }

                    // The handler is attached to every new Session so that its responses are
                    // re-raised from this client.
                    taskItem.ResponseReceived += OnSessionResponse;
                }

                if (taskItem != null)
                {
                    try
                    {
                        Frame response = taskItem.SendAndReceive(data, timeoutMiliseconds);
                        if (response == null)
                        {
                            return null;
                        }

                        return response.GetPayload();
                    }
                    catch
                    {
                        // Close errors are ignored; clearing taskItem is what lets the branch
                        // below reconnect.
                        try
                        {
                            taskItem.Close();
                        }
                        catch
                        {
                        }
                        taskItem = null;
                    }
                }

                if (taskItem == null)
                {
                    taskItem = new Session();
                    try
                    {
                        taskItem.Connect(_FacadeItem, parserItem);
                    }
                    catch
                    {
                        return null;
                    }

                    taskItem.ResponseReceived += OnSessionResponse;
                    try
                    {
                        Frame response = taskItem.SendAndReceive(data, timeoutMiliseconds);
                        if (response == null)
                        {
                            return null;
                        }

                        return response.GetPayload();
                    }
                    catch
                    {
                    }
                }

                // Reached only when the second attempt threw. The session is dropped so the next
                // call starts with a fresh connect.
                if (taskItem != null)
                {
                    try
                    {
                        taskItem.Close();
                    }
                    catch
                    {
                    }
                    taskItem = null;
                }

                return null;
            }

            private void OnSessionResponse(object sender, Frame data)
            {
                // Re-raises with this client as sender, not the Session.
                if (ResponseReceived != null)
                {
                    ResponseReceived(this, data);
                }
            }

            /// <summary>
            /// Connect's return value is what gets assigned, so a throw leaves taskItem null and
            /// the next send connects again.
            /// </summary>
            public void Connect()
            {
                if (taskItem == null)
                {
                    try
                    {
                        (taskItem = new Session().Connect(_FacadeItem, parserItem)).ResponseReceived += OnSessionResponse;
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Neither ReceiveFrame nor Transact reconnects. Both return null when there is no
            /// session or the call throws.
            /// </summary>
            private Frame ReceiveFrame(int timeoutMiliseconds)
            {
                if (taskItem != null)
                {
                    try
                    {
                        return taskItem.Receive(timeoutMiliseconds);
                    }
                    catch
                    {
                    }
                }
                return null;
            }

            private Frame Transact(byte[] data, int timeoutMiliseconds)
            {
                if (taskItem != null)
                {
                    try
                    {
                        return taskItem.SendAndReceive(data, timeoutMiliseconds);
                    }
                    catch
                    {
                    }
                }
                return null;
            }

            public void Disconnect()
            {
                if (taskItem != null)
                {
                    try
                    {
                        taskItem.Close();
                    }
                    catch
                    {
                    }
                    taskItem = null;
                }
            }

            /// <summary>
            /// Follows the same connect-and-retry-once pattern as SendRequest. It returns true only
            /// after Send completes without throwing.
            /// </summary>
            public bool TrySend(byte[] data)
            {
                if (taskItem == null)
                {
                    taskItem = new Session();
                    try
                    {
                        taskItem.Connect(_FacadeItem, parserItem);
                    }
                    catch
                    {
                        return false;
                    }

                    taskItem.ResponseReceived += OnSessionResponse;
                }
                if (taskItem != null)
                {
                    try
                    {
                        taskItem.Send(data);
                        return true;
                    }
                    catch
                    {
                        try
                        {
                            taskItem.Close();
                        }
                        catch
                        {
                        }
                        taskItem = null;
                    }
                }

                if (taskItem == null)
                {
                    taskItem = new Session();
                    try
                    {
                        taskItem.Connect(_FacadeItem, parserItem);
                    }
                    catch
                    {
                        return false;
                    }

                    taskItem.ResponseReceived += OnSessionResponse;
                    try
                    {
                        taskItem.Send(data);
                        return true;
                    }
                    catch
                    {
                    }
                }

                if (taskItem != null)
                {
                    try
                    {
                        taskItem.Close();
                    }
                    catch
                    {
                    }
                    taskItem = null;
                }

                return false;
            }

            protected virtual void Dispose(bool isDisposing)
            {
                try
                {
                    // _ClassItem makes repeated Dispose calls do nothing after the first.
                    if (!_ClassItem)
                    {
                        if (taskItem != null)
                        {
                            try
                            {
                                taskItem.Close();
                            }
                            catch
                            {
                            }
                            taskItem = null;
                        }
                        _ClassItem = true;
                    }
                }
                catch
                {
                }
            }

            public void Dispose()
            {
                Dispose(isDisposing: true);
            }
        }

        internal class EventWatcher : IDisposable
        {
            private EventSource _IdentifierItem;

            private bool m_PropertyItem;

            public Action<Frame> strategyItem;

            private bool m_DefinitionItem;

            /// <summary>
            /// Returns the text after the last colon and before the first slash, as an integer. For
            /// example, "host:8080/x" gives 8080. It returns 0 for an empty or unparsable value. A
            /// null address throws, because Length is read before the try.
            /// </summary>
            public static int ParseTrailingId(string address)
            {
                if (address.Length == 0)
                {
                    return 0;
                }
                try
                {
                    string[] parts = address.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    return Convert.ToInt32(parts[parts.Length - 1].Split(new char[1] { '/' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                }
                catch
                {
                    return 0;
                }
            }

            /// <summary>
            /// Returns the last slash-separated segment of the text before the first colon. For
            /// example, "x/y:1080" gives "y". It returns empty for an empty or unparsable value. A
            /// null address throws.
            /// </summary>
            public static string ExtractLastSegment(string address)
            {
                if (address.Length == 0)
                {
                    return string.Empty;
                }
                try
                {
                    if (address.ToLower().StartsWith("socks://"))
                    {
                        address = address.Substring(10);
                    }
                    string[] parts = address.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[1] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    return parts[parts.Length - 1];
                }
                catch
                {
                    return string.Empty;
                }
            }

            /// <summary>
            /// A running source is shut down before a new one is bound. When binding fails, the
            /// exception text is stored on the new source so GetLastError can return it.
            /// </summary>
            public bool Start(int parserPort)
            {
                if (_IdentifierItem != null)
                {
                    Shutdown();
                }
                try
                {
                    _IdentifierItem = new EventSource();
                    _IdentifierItem.BindAllAddresses(parserPort, true);
                    _IdentifierItem.DataReceived += new EventHandler<Frame>(OnWatcherEvent);
                    return true;
                }
                catch (Exception ex)
                {
                    if (_IdentifierItem != null)
                    {
                        _IdentifierItem.threadItem = ex.ToString();
                    }
                    return false;
                }
            }

            /// <summary>
            /// Returns empty when there is no source, which includes after Shutdown.
            /// </summary>
            public string GetLastError()
            {
                if (_IdentifierItem != null)
                {
                    return _IdentifierItem.threadItem;
                }
                return string.Empty;
            }

            /// <summary>
            /// Unlike Shutdown, this keeps the source and its subscription. With no source the
            /// exception is caught and nothing is recorded.
            /// </summary>
            public void Stop()
            {
                try
                {
                    _IdentifierItem.Stop(false);
                }
                catch (Exception ex)
                {
                    if (_IdentifierItem != null)
                    {
                        _IdentifierItem.threadItem = ex.ToString();
                    }
                }
            }

            public void Shutdown()
            {
                if (_IdentifierItem == null)
                {
                    return;
                }
                try
                {
                    // Removal works with a new delegate instance because delegates compare by
                    // target and method.
                    _IdentifierItem.DataReceived -= new EventHandler<Frame>(OnWatcherEvent);
                }
                catch (Exception ex)
                {
                    if (_IdentifierItem != null)
                    {
                        _IdentifierItem.threadItem = ex.ToString();
                    }
                }
                try
                {
                    _IdentifierItem.Stop(true);
                }
                catch (Exception ex2)
                {
                    if (_IdentifierItem != null)
                    {
                        _IdentifierItem.threadItem = ex2.ToString();
                    }
                }
                // The source is cleared even if unsubscribing or stopping threw, so Start and
                // Shutdown can always be called again.
                _IdentifierItem = null;
            }

            /// <summary>
            /// Reports the source's connection count. It returns 0 when there is no source or the
            /// call throws.
            /// </summary>
            public int GetEventCount()
            {
                try
                {
                    return _IdentifierItem.ConnectionCount();
                }
                catch
                {
                }
                return 0;
            }

            /// <summary>
            /// Exceptions from the callback are swallowed so they never reach the source's
            /// dispatch.
            /// </summary>
            private void OnWatcherEvent(object sender, Frame data)
            {
                try
                {
                    if (strategyItem != null)
                    {
                        strategyItem(data);
                    }
                }
                catch
                {
                }
            }

            protected virtual void Dispose(bool isDisposing)
            {
                try
                {
                    if (!m_DefinitionItem)
                    {
                        Shutdown();
                        m_DefinitionItem = true;
                    }
                }
                catch
                {
                }
            }

            public void Dispose()
            {
                Dispose(isDisposing: true);
            }
        }

        /// <summary>
        /// Pairs a received payload with the connection it arrived on, so a reply can go back over
        /// the same connection.
        /// </summary>
        internal class Frame
        {
            private Connection _GlobalItem;

            private byte[] descriptorItem;

            internal Frame(byte[] data, Connection session)
            {
                SetPayload(data);
                _GlobalItem = session;
            }

            public byte[] GetPayload()
            {
                return descriptorItem;
            }

            private void SetPayload(byte[] value)
            {
                descriptorItem = value;
            }

            public void Send(byte[] value)
            {
                _GlobalItem.Send(value);
            }

            public Connection GetConnection()
            {
                return _GlobalItem;
            }
        }

        internal partial class ConnectionServer
        {
            private ActiveTcpListener _PoolItem;

            private List<Connection> _ListenerItem = null;

            private List<Connection> publisherItem = null;

            private EventSource m_CandidateItem;

            private Thread m_TokenItem;

            private bool m_InterpreterItem;

            private IPAddress proccesorItem;

            private int m_TokenizerItem;

            private int schemaItem;

            public int GetConnectionCount()
            {
                return _ListenerItem.Count;
            }

            /// <summary>
            /// Returns the live list, not a copy. Callers see later changes, and enumerating it
            /// while it changes throws.
            /// </summary>
            public IEnumerable<Connection> GetConnections()
            {
                return _ListenerItem;
            }

            internal ConnectionServer(EventSource server, IPAddress bindInterfaceIp, int parserPort)
            {
                // The lists are created before the listener starts and the accept work is queued,
                // so the count and enumeration methods never see null once construction returns.
                _ListenerItem = new List<Connection>();
                publisherItem = new List<Connection>();
                SetShuttingDown(false);
                m_CandidateItem = server;
                SetBindAddress(bindInterfaceIp);
                SetPort(parserPort);
                SetBacklog(10);
                _PoolItem = new ActiveTcpListener(bindInterfaceIp, parserPort);
                // If the listener cannot start, the constructor throws and no accept work is
                // queued.
                _PoolItem.Start();
                ThreadPool.QueueUserWorkItem(AcceptConnections);
            }
        }
    }
}
