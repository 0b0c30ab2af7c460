/*
 * Gathers machine-specific identifier strings and provides the network helpers the license
 * provider uses. ChallengeClient sends requests or raw data through a ServiceClient that it
 * connects on demand, reconnects once after a failed call, and re-raises that client's responses
 * as its own event. EventWatcher owns a ListenerPool bound to a port, hands incoming messages to a
 * callback the caller supplies, and keeps the last exception text on the pool. ResponseArgs pairs
 * a payload with the binding that can reply to it. The static helpers run management queries and a
 * native adapter call to build cached identifier strings, a device name, a set of hash-derived
 * keys and an adapter address, and they return empty strings when anything fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Licensing
{
    internal partial class DesignLicenseProvider : LicenseProvider
    {
        private uint messageBroadcaster = 1u;

        /// <summary>
        /// Wraps one ServiceClient aimed at the fixed address and port given to the constructor.
        /// The client is created only when first needed, so no network work happens at
        /// construction. Every public call catches its own exceptions and reports failure as null
        /// or false instead of throwing.
        /// </summary>
        internal class ChallengeClient : IDisposable
        {
            private string paramsPublisher;
            private int serializerPublisher;
            private ServiceClient m_ListenerPublisher;
            /// <summary>
            /// Re-raised with this ChallengeClient as sender each time the wrapped client reports a
            /// response, through OnClientResponse. Every path that creates a client subscribes that
            /// handler.
            /// </summary>
            public event EventHandler<ResponseArgs> ResponseReceived;

            public ChallengeClient(string address, int port)
            {
                paramsPublisher = address;
                serializerPublisher = port;
                m_ListenerPublisher = null;
            }

            /// <summary>
            /// Set by Dispose(bool) so the client is closed at most once. The other methods do not
            /// check it and will open a new connection after disposal.
            /// </summary>
            private bool m_FacadePublisher;

            /// <summary>
            /// Returns the response payload, or null on any failure. When the first Request throws,
            /// the client is closed and dropped, a fresh client is connected and the request is
            /// sent one more time. A null response from either attempt returns null at once and is
            /// not retried. If the first Connect throws, null is returned but the unconnected
            /// client stays in the field, so the next call goes straight to Request, and an
            /// exception there leads into the reconnect path.
            /// </summary>
            public byte[] Query(byte[] request, int timeout)
            {
                if (m_ListenerPublisher == null)
                {
                    m_ListenerPublisher = new ServiceClient();
                    try
                    {
                        m_ListenerPublisher.Connect(paramsPublisher, serializerPublisher);
                    }
                    catch
                    {
                        return null;
                    }
                    m_ListenerPublisher.ResponseReceived += new EventHandler<ResponseArgs>(OnClientResponse);
                }
                if (m_ListenerPublisher != null)
                {
                    try
                    {
                        ResponseArgs response = m_ListenerPublisher.Request(request, timeout);
                        if (response == null)
                        {
                            return null;
                        }
                        return response.Payload();
                    }
                    catch
                    {
                        // Close errors are ignored here so that the field is still cleared and the
                        // reconnect step below can run.
                        try
                        {
                            m_ListenerPublisher.Close();
                        }
                        catch
                        {
                        }
                        m_ListenerPublisher = null;
                    }
                }
                // This block runs only after the first attempt threw and the field was cleared
                // above. It makes exactly one more attempt.
                if (m_ListenerPublisher == null)
                {
                    m_ListenerPublisher = new ServiceClient();
                    try
                    {
                        m_ListenerPublisher.Connect(paramsPublisher, serializerPublisher);
                    }
                    catch
                    {
                        return null;
                    }
                    m_ListenerPublisher.ResponseReceived += new EventHandler<ResponseArgs>(OnClientResponse);
                    try
                    {
                        ResponseArgs response2 = m_ListenerPublisher.Request(request, timeout);
                        if (response2 == null)
                        {
                            return null;
                        }
                        return response2.Payload();
                    }
                    catch
                    {
                    }
                }
                // Reached only when the retry itself threw. The client is closed and cleared so
                // the next call starts with a new connection.
                if (m_ListenerPublisher != null)
                {
                    try
                    {
                        m_ListenerPublisher.Close();
                    }
                    catch
                    {
                    }
                    m_ListenerPublisher = null;
                }
                return null;
            }

            private void OnClientResponse(object sender, ResponseArgs e)
            {
                if (ResponseReceived != null)
                {
                    ResponseReceived(this, e);
                }
            }

            /// <summary>
            /// Connects ahead of time without sending anything. The field is assigned only after
            /// ServiceClient.Connect returns, so a failed connect leaves it null, and the failure
            /// is dropped silently.
            /// </summary>
            public void Connect()
            {
                if (m_ListenerPublisher == null)
                {
                    try
                    {
                        m_ListenerPublisher = new ServiceClient().Connect(paramsPublisher, serializerPublisher);
                        m_ListenerPublisher.ResponseReceived += new EventHandler<ResponseArgs>(OnClientResponse);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Waits for the next response on the current client. Returns null when no client
            /// exists or when the wait throws, so a timeout and a fault look the same to the
            /// caller.
            /// </summary>
            private ResponseArgs GetResponse(int timeout)
            {
                if (m_ListenerPublisher != null)
                {
                    try
                    {
                        return m_ListenerPublisher.WaitForResponse(timeout);
                    }
                    catch
                    {
                    }
                }
                return null;
            }

            /// <summary>
            /// Private single-attempt request with no reconnect. Query holds the retrying version.
            /// </summary>
            private ResponseArgs Request(byte[] request, int timeout)
            {
                if (m_ListenerPublisher != null)
                {
                    try
                    {
                        return m_ListenerPublisher.Request(request, timeout);
                    }
                    catch
                    {
                    }
                }
                return null;
            }

            /// <summary>
            /// Calling this more than once is harmless. The next Query or TrySend opens a new
            /// connection.
            /// </summary>
            public void Disconnect()
            {
                if (m_ListenerPublisher != null)
                {
                    try
                    {
                        m_ListenerPublisher.Close();
                    }
                    catch
                    {
                    }
                    m_ListenerPublisher = null;
                }
            }

            /// <summary>
            /// Works like Query but for one-way data. Returns true once Send completes and false
            /// when connecting fails or both the first send and one send on a fresh connection
            /// throw. A false result always leaves the field either null or holding a client whose
            /// connect failed.
            /// </summary>
            public bool TrySend(byte[] data)
            {
                if (m_ListenerPublisher == null)
                {
                    m_ListenerPublisher = new ServiceClient();
                    try
                    {
                        m_ListenerPublisher.Connect(paramsPublisher, serializerPublisher);
                    }
                    catch
                    {
                        return false;
                    }
                    m_ListenerPublisher.ResponseReceived += new EventHandler<ResponseArgs>(OnClientResponse);
                }
                if (m_ListenerPublisher != null)
                {
                    try
                    {
                        m_ListenerPublisher.Send(data);
                        return true;
                    }
                    catch
                    {
                        try
                        {
                            m_ListenerPublisher.Close();
                        }
                        catch
                        {
                        }
                        m_ListenerPublisher = null;
                    }
                }
                if (m_ListenerPublisher == null)
                {
                    m_ListenerPublisher = new ServiceClient();
                    try
                    {
                        m_ListenerPublisher.Connect(paramsPublisher, serializerPublisher);
                    }
                    catch
                    {
                        return false;
                    }
                    m_ListenerPublisher.ResponseReceived += new EventHandler<ResponseArgs>(OnClientResponse);
                    try
                    {
                        m_ListenerPublisher.Send(data);
                        return true;
                    }
                    catch
                    {
                    }
                }
                if (m_ListenerPublisher != null)
                {
                    try
                    {
                        m_ListenerPublisher.Close();
                    }
                    catch
                    {
                    }
                    m_ListenerPublisher = null;
                }
                return false;
            }

            /// <summary>
            /// The disposing argument does not change what happens. Both paths close the client
            /// once and set the flag.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    if (!m_FacadePublisher)
                    {
                        if (m_ListenerPublisher != null)
                        {
                            try
                            {
                                m_ListenerPublisher.Close();
                            }
                            catch
                            {
                            }
                            m_ListenerPublisher = null;
                        }
                        m_FacadePublisher = true;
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

        /// <summary>
        /// Owns a ListenerPool while started. Its static helpers split address strings into a port
        /// number and a host name.
        /// </summary>
        internal class EventWatcher : IDisposable
        {
            /// <summary>
            /// Takes the text after the last ':' and then the part before the first '/'. For
            /// example, "host:8080/path" gives "8080/path", then "8080", then 8080. Empty text,
            /// text whose final segment is not a number such as "abc", or text made only of
            /// separators gives 0, because the conversion or indexing throws and is caught.
            /// </summary>
            public static int ParseTrailingNumber(string text)
            {
                if (text.Length == 0)
                {
                    return 0;
                }
                try
                {
                    string[] array = text.Split(new char[]
                    {
                        ':'
                    }, StringSplitOptions.RemoveEmptyEntries);
                    string[] array2 = array[array.Length - 1].Split(new char[]
                    {
                        '/'
                    }, StringSplitOptions.RemoveEmptyEntries);
                    return Convert.ToInt32(array2[0]);
                }
                catch
                {
                }
                return 0;
            }

            /// <summary>
            /// If the lower-cased address starts with the prefix string from the table, its first
            /// 10 characters are dropped. The rest is cut at the first ':' and the last
            /// '/'-separated piece is kept. For example, "a/b/host:80" becomes "a/b/host" and then
            /// "host", and "//host:80/x" gives "host" because empty pieces are removed. Input made
            /// only of separators makes the indexing throw and returns an empty string.
            /// </summary>
            public static string ExtractHostName(string address)
            {
                if (address.Length == 0)
                {
                    return string.Empty;
                }
                try
                {
                    if (address.ToLower().StartsWith(StringResources.StringTable.GetString(5084)))
                    {
                        address = address.Substring(10);
                    }
                    string[] array = address.Split(new char[]
                    {
                        ':'
                    }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[]
                    {
                        '/'
                    }, StringSplitOptions.RemoveEmptyEntries);
                    return array[array.Length - 1];
                }
                catch
                {
                }
                return string.Empty;
            }

            /// <summary>
            /// Replaces any existing pool through Detach and then binds a new one on the given
            /// port. The message handler is attached only after BindAll succeeds. On failure the
            /// new pool stays in the field with the exception text stored on it, so LastError can
            /// report why Start returned false.
            /// </summary>
            public bool Start(int port)
            {
                if (m_MethodPublisher != null)
                {
                    Detach();
                }
                bool result;
                try
                {
                    m_MethodPublisher = new ListenerPool();
                    m_MethodPublisher.BindAll(port, true);
                    m_MethodPublisher.MessageReceived += new EventHandler<ResponseArgs>(OnWatcherEvent);
                    result = true;
                }
                catch (Exception ex)
                {
                    if (m_MethodPublisher != null)
                    {
                        m_MethodPublisher._InitializerPublisher = ex.ToString();
                    }
                    result = false;
                }
                return result;
            }

            public string LastError()
            {
                if (m_MethodPublisher == null)
                {
                    return string.Empty;
                }
                return m_MethodPublisher._InitializerPublisher;
            }

            /// <summary>
            /// Calls Unbind(false), while Detach uses Unbind(true), and keeps the pool object and
            /// its subscription. With no pool the resulting exception is caught and nothing is
            /// recorded.
            /// </summary>
            public void Flush()
            {
                try
                {
                    m_MethodPublisher.Unbind(false);
                }
                catch (Exception ex)
                {
                    if (m_MethodPublisher != null)
                    {
                        m_MethodPublisher._InitializerPublisher = ex.ToString();
                    }
                }
            }

            /// <summary>
            /// Unsubscribes and unbinds separately, so a failure in one step does not skip the
            /// other. Because the field is cleared afterwards, any error text stored during Detach
            /// is no longer visible through LastError.
            /// </summary>
            public void Detach()
            {
                if (m_MethodPublisher != null)
                {
                    try
                    {
                        m_MethodPublisher.MessageReceived -= new EventHandler<ResponseArgs>(OnWatcherEvent);
                    }
                    catch (Exception ex)
                    {
                        if (m_MethodPublisher != null)
                        {
                            m_MethodPublisher._InitializerPublisher = ex.ToString();
                        }
                    }
                    try
                    {
                        m_MethodPublisher.Unbind(true);
                    }
                    catch (Exception ex2)
                    {
                        if (m_MethodPublisher != null)
                        {
                            m_MethodPublisher._InitializerPublisher = ex2.ToString();
                        }
                    }
                    m_MethodPublisher = null;
                }
            }

            /// <summary>
            /// Reports the pool's summed binding values. Returns 0 when no pool exists or when the
            /// sum throws.
            /// </summary>
            public int ResultCount()
            {
                int result;
                try
                {
                    result = m_MethodPublisher.SumBindingValues();
                }
                catch
                {
                    result = 0;
                }
                return result;
            }

            /// <summary>
            /// Exceptions from the callback are swallowed so they never reach the pool that raised
            /// the event.
            /// </summary>
            private void OnWatcherEvent(object sender, ResponseArgs e)
            {
                try
                {
                    if (m_ServerPublisher != null)
                    {
                        m_ServerPublisher(e);
                    }
                }
                catch
                {
                }
            }

            private ListenerPool m_MethodPublisher;
            private bool m_MockPublisher;
            /// <summary>
            /// Callback set by the owner that receives each incoming message. While it is null,
            /// messages are dropped.
            /// </summary>
            public Action<ResponseArgs> m_ServerPublisher;
            /// <summary>
            /// Disposed flag that keeps Dispose(bool) from running Detach twice.
            /// </summary>
            private bool m_MapPublisher;

            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    if (!m_MapPublisher)
                    {
                        Detach();
                        m_MapPublisher = true;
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

        /// <summary>
        /// The state binding is what Forward replies through. A ResponseArgs built with a null
        /// state can still expose its payload, but Forward on it will throw.
        /// </summary>
        internal class ResponseArgs
        {
            internal ResponseArgs(byte[] payload, BindingEventArgs state)
            {
                SetPayload(payload);
                _StatePublisher = state;
            }

            public byte[] Payload()
            {
                return m_ParameterPublisher;
            }

            private void SetPayload(byte[] value)
            {
                m_ParameterPublisher = value;
            }

            public void Forward(byte[] data)
            {
                _StatePublisher.Reply(data);
            }

            public BindingEventArgs State()
            {
                return _StatePublisher;
            }

            private BindingEventArgs _StatePublisher;
            private byte[] m_ParameterPublisher;
        }

        internal partial class AdapterList
        {
            /// <summary>
            /// Count and Items both read adapterPublisher. Items returns that same list object
            /// rather than a copy, so callers see later changes to it.
            /// </summary>
            public int Count()
            {
                return adapterPublisher.Count;
            }

            public IEnumerable<BindingEventArgs> Items()
            {
                return adapterPublisher;
            }

            private ActiveListener databasePublisher;
            private List<BindingEventArgs> adapterPublisher;
            private List<BindingEventArgs> m_InstancePublisher;
            private ListenerPool m_InfoPublisher;
            private Thread m_ClientPublisher;
            private bool m_IdentifierPublisher;
            private IPAddress m_ProxyPublisher;
            private int _PoolPublisher;
            private int wrapperPublisher;
        }

        /// <summary>
        /// Computes its result only once per process. The flag is set before any query runs, so a
        /// failed or empty scan is cached as well, and later calls return _PublisherPublisher,
        /// which is "" in that case. Two passes over the same query results read different property
        /// sets. Each pass fills m_VisitorPublisher with two-byte keys derived from hashes and
        /// picks the first usable identifier: the first pass sets _PublisherPublisher and the
        /// second sets m_AttrPublisher. Only the first pass decides the return value.
        /// </summary>
        private static string LoadAdapterData()
        {
            if (m_WorkerPublisher)
            {
                return _PublisherPublisher;
            }
            m_WorkerPublisher = true;
            _PublisherPublisher = "";
            bool found = false;
            bool foundSecondary = false;
            try
            {
                ManagementQuery worker = new(StringResources.StringTable.GetString(4564));
                IQueryResult workers = worker.Execute();
                ManagementQuery searcher = new(StringResources.StringTable.GetString(4698));
                IQueryResult servers = searcher.Execute();
                ArrayList arrayList = [];
                Dictionary<string, string> ids = [];
                Hashtable hashtable = new();
                // Skips entries that lack the key property or the status property, and entries
                // whose status equals either excluded value. Every entry that passes is added to
                // arrayList in query order, even when it has no identifier.
                foreach (IPropertyContainer managementObject in workers)
                {
                    if (managementObject[StringResources.StringTable.GetString(4626)] != null && managementObject[StringResources.StringTable.GetString(4646)] != null && managementObject[StringResources.StringTable.GetString(4646)].ToString() != StringResources.StringTable.GetString(4676) && managementObject[StringResources.StringTable.GetString(4646)].ToString() != StringResources.StringTable.GetString(4686))
                    {
                        // Starts true and turns false when the type property equals the given
                        // value or its upper-cased text contains either marker string. Entries
                        // marked false can still add hash keys but cannot become the chosen
                        // identifier.
                        bool encoder = true;
                        if (managementObject[StringResources.StringTable.GetString(4778)] != null && managementObject[StringResources.StringTable.GetString(4778)].ToString() == StringResources.StringTable.GetString(4800))
                        {
                            encoder = false;
                        }
                        if (encoder && managementObject[StringResources.StringTable.GetString(4778)] != null)
                        {
                            string text = managementObject[StringResources.StringTable.GetString(4778)].ToString().ToUpper();
                            if (text.IndexOf(StringResources.StringTable.GetString(4834)) >= 0 || text.IndexOf(StringResources.StringTable.GetString(4858)) >= 0)
                            {
                                encoder = false;
                            }
                        }
                        arrayList.Add(managementObject[StringResources.StringTable.GetString(4626)].ToString());
                        if (managementObject[StringResources.StringTable.GetString(3972)] != null && managementObject[StringResources.StringTable.GetString(3972)].ToString().Trim().Length > 0)
                        {
                            string key = managementObject[StringResources.StringTable.GetString(4626)].ToString();
                            // A later entry with the same key overwrites the earlier identifier.
                            // The Hashtable.Add below throws on a key seen before, and that
                            // exception ends the whole scan through the outer catch.
                            ids[key] = managementObject[StringResources.StringTable.GetString(3972)].ToString().Trim();
                            if (!encoder)
                            {
                                hashtable.Add(managementObject[StringResources.StringTable.GetString(4626)].ToString(), managementObject[StringResources.StringTable.GetString(4626)].ToString());
                            }
                        }
                    }
                }
                // Each listed key is matched against every entry of the second query, so a key
                // that matches several entries is hashed and added several times.
                foreach (string text2 in arrayList)
                {
                    foreach (IPropertyContainer managementObject in servers)
                    {
                        if (managementObject[StringResources.StringTable.GetString(4768)] != null)
                        {
                            string text3 = managementObject[StringResources.StringTable.GetString(4768)].ToString();
                            if (text3 == text2 && ids.ContainsKey(text3))
                            {
                                // The hash of the identifier's UTF-16 bytes is reduced to bytes 3
                                // and 11, each formatted with the table's format string and
                                // joined. The hash must therefore be at least 12 bytes long.
                                byte[] array = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(ids[text3]));
                                string text4 = array[3].ToString(StringResources.StringTable.GetString(3408));
                                text4 += array[11].ToString(StringResources.StringTable.GetString(3408));
                                m_VisitorPublisher.Add(text4, text4);
                                // Only the first matching key in query order that is not in the
                                // excluded set becomes the result. Later matches still contribute
                                // hash keys.
                                if (!found && !hashtable.ContainsKey(text3))
                                {
                                    found = true;
                                    _PublisherPublisher = ids[text3];
                                }
                            }
                        }
                    }
                }
                // The second pass repeats the first with a different property set, writes its pick
                // to m_AttrPublisher and leaves found untouched.
                ArrayList arrayList2 = [];
                Dictionary<string, string> ids2 = [];
                Hashtable hashtable2 = new();
                foreach (IPropertyContainer managementObject in workers)
                {
                    if (managementObject[StringResources.StringTable.GetString(4880)] != null && managementObject[StringResources.StringTable.GetString(4910)] != null && managementObject[StringResources.StringTable.GetString(4910)].ToString() != StringResources.StringTable.GetString(4676) && managementObject[StringResources.StringTable.GetString(4910)].ToString() != StringResources.StringTable.GetString(4686))
                    {
                        bool encoder = true;
                        if (managementObject[StringResources.StringTable.GetString(4950)] != null && managementObject[StringResources.StringTable.GetString(4950)].ToString() == StringResources.StringTable.GetString(4800))
                        {
                            encoder = false;
                        }
                        if (encoder && managementObject[StringResources.StringTable.GetString(4950)] != null)
                        {
                            string text = managementObject[StringResources.StringTable.GetString(4950)].ToString().ToUpper();
                            if (text.IndexOf(StringResources.StringTable.GetString(4834)) >= 0 || text.IndexOf(StringResources.StringTable.GetString(4858)) >= 0)
                            {
                                encoder = false;
                            }
                        }
                        arrayList2.Add(managementObject[StringResources.StringTable.GetString(4880)].ToString());
                        if (managementObject[StringResources.StringTable.GetString(4982)] != null && managementObject[StringResources.StringTable.GetString(4982)].ToString().Trim().Length > 0)
                        {
                            string key = managementObject[StringResources.StringTable.GetString(4880)].ToString();
                            ids2[key] = managementObject[StringResources.StringTable.GetString(4982)].ToString().Trim();
                            if (!encoder)
                            {
                                hashtable2.Add(managementObject[StringResources.StringTable.GetString(4880)].ToString(), managementObject[StringResources.StringTable.GetString(4880)].ToString());
                            }
                        }
                    }
                }
                foreach (string text5 in arrayList2)
                {
                    foreach (IPropertyContainer managementObject in servers)
                    {
                        if (managementObject[StringResources.StringTable.GetString(5020)] != null)
                        {
                            string text6 = managementObject[StringResources.StringTable.GetString(5020)].ToString();
                            if (text6 == text5 && ids2.ContainsKey(text6))
                            {
                                byte[] array = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(ids2[text6]));
                                string text7 = array[3].ToString(StringResources.StringTable.GetString(3408));
                                text7 += array[11].ToString(StringResources.StringTable.GetString(3408));
                                // Checked here so that keys already added by the first pass are
                                // not added again.
                                if (!m_VisitorPublisher.ContainsKey(text7))
                                {
                                    m_VisitorPublisher.Add(text7, text7);
                                }
                                if (!foundSecondary && !hashtable2.ContainsKey(text6))
                                {
                                    foundSecondary = true;
                                    m_AttrPublisher = ids2[text6];
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // Returns "" when no first-pass identifier was chosen, even if the second pass found
            // one. GetAttributeValue reads that one.
            if (found)
            {
                return _PublisherPublisher;
            }
            return "";
        }

        /// <summary>
        /// Makes sure the scan has run, then prefers the second-pass identifier and falls back to
        /// the first-pass one. Both can be "", which gives an empty result.
        /// </summary>
        private static string GetAttributeValue()
        {
            LoadAdapterData();
            if (string.IsNullOrEmpty(m_AttrPublisher))
            {
                return _PublisherPublisher;
            }
            return m_AttrPublisher;
        }

        /// <summary>
        /// Cached behind readerPublisher, which is set before the query, so a failed lookup stays
        /// "" for the rest of the process. The loop takes the first device whose property holds a
        /// value that contains no marker string and whose status is neither excluded value. A
        /// rejected value is reset so the next device is tried. Exceptions from a single device
        /// skip only that device.
        /// </summary>
        private static string LoadDeviceName()
        {
            if (!readerPublisher)
            {
                readerPublisher = true;
                try
                {
                    string value = string.Empty;
                    _ = string.Empty;
                    ManagementQuery managementObjectSearcher = new(StringResources.StringTable.GetString(4564));
                    foreach (IPropertyContainer device in managementObjectSearcher.Execute())
                    {
                        try
                        {
                            var item = device.Properties[StringResources.StringTable.GetString(5040)];
                            // The empty check keeps an accepted value from being replaced. A
                            // rejected value is reset to empty and continue moves to the next
                            // device, which can then fill it.
                            if (value == string.Empty && item != null && item.GetValue() != null)
                            {
                                value = item.GetValue().ToString();
                                if (value.Length > 0 && value.IndexOf(StringResources.StringTable.GetString(5066)) >= 0)
                                {
                                    value = "";
                                }
                                var status = device.Properties[StringResources.StringTable.GetString(4646)];
                                if (status != null && status.GetValue() != null)
                                {
                                    if (status.GetValue().ToString() == StringResources.StringTable.GetString(4676))
                                    {
                                        value = "";
                                    }
                                    if (status.GetValue().ToString() == StringResources.StringTable.GetString(4686))
                                    {
                                        value = "";
                                    }
                                }
                                if (value.Length == 0)
                                {
                                    value = string.Empty;
                                    continue;
                                }
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (value == string.Empty)
                    {
                        value = "";
                    }
                    configPublisher = value;
                    // Keeps only the text after the last backslash. For example, "A\B\C" becomes
                    // "C", and a value without a backslash is kept as it is.
                    if (configPublisher.Length > 0)
                    {
                        string[] array = configPublisher.Split('\\');
                        configPublisher = array[array.Length - 1];
                    }
                }
                catch
                {
                    configPublisher = "";
                }
            }
            return configPublisher;
        }

        /// <summary>
        /// Reads only the first adapter record in the native buffer and joins its address bytes,
        /// each formatted with the table's format string, into one string. For example, a length of
        /// 6 gives six formatted bytes in order. Any failure returns an empty string. The result is
        /// not cached, so each call queries the adapters again.
        /// </summary>
        internal static string GetMacAddress()
        {
            string text = string.Empty;
            try
            {
                // The buffer starts at the size of one record. GetAdaptersInfo writes the size it
                // needs back into num, which the retry below uses.
                long num = Marshal.SizeOf(typeof(AdapterInfoBlock));
                IntPtr intPtr = Marshal.AllocHGlobal(new IntPtr(num));
                int num2 = GetAdaptersInfo(intPtr, ref num);
                // When the first call returns 111, the buffer is resized to the length written
                // back into num and the call is made once more. Any other nonzero code skips
                // reading and only frees the buffer.
                if (num2 == 111)
                {
                    intPtr = Marshal.ReAllocHGlobal(intPtr, new IntPtr(num));
                    num2 = GetAdaptersInfo(intPtr, ref num);
                }
                if (num2 == 0)
                {
                    AdapterInfoBlock adapterInfo = (AdapterInfoBlock)Marshal.PtrToStructure(intPtr, typeof(AdapterInfoBlock));
                    // m_MappingWorker is an unsigned byte count, widened before the comparison.
                    // Only that many of the _OrderWorker bytes are used, not the whole array.
                    for (int i = 0; i < (long)(ulong)adapterInfo.m_MappingWorker; i++)
                    {
                        text += adapterInfo._OrderWorker[i].ToString(StringResources.StringTable.GetString(3408));
                    }
                    Marshal.FreeHGlobal(intPtr);
                }
                else
                {
                    Marshal.FreeHGlobal(intPtr);
                }
            }
            catch
            {
            }
            if (text == string.Empty)
            {
                text = "";
            }
            return text;
        }
    }
}
