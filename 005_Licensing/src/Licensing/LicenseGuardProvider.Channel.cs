/*
 * Derives machine identifiers from network adapter records and hosts the client, listener and
 * message types for a byte-based request/response channel. ResolveIdentifier runs two WMI queries
 * once, makes two passes over the adapters with different property keys, stores a short hash key
 * for each matched adapter value in managerCallback, and keeps the first eligible value of each
 * pass in _TestsCallback and m_PageCallback. ResolveDeviceId and GetHardwareAddress produce
 * further identifiers, one from a WMI property and one from the native GetAdaptersInfo call.
 * ChannelClient opens a ChannelProxy on demand and reconnects once after a failure, while
 * EndpointConnection wraps a listening ConnectionHandle and passes each received MessageEnvelope
 * to a delegate. Exceptions are caught throughout and become empty strings, null, false or zero.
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
    internal partial class LicenseGuardProvider : LicenseProvider
    {
        /// <summary>
        /// GetAdaptersInfo returns this code when the buffer is too small and writes the needed
        /// size back through its ref argument, which triggers the single reallocation in
        /// GetHardwareAddress.
        /// </summary>
        private const int ErrorBufferOverflow = 111;

        private uint _MapperCallback = 1u;

        public LicenseGuardProvider()
        {
        }

        /// <summary>
        /// Scans adapter and configuration records and returns the first eligible primary value, or
        /// "" if there is none. As side effects it fills managerCallback with hash keys from both
        /// passes and sets m_PageCallback from the second pass.
        /// </summary>
        private static string ResolveIdentifier()
        {
            // The flag is set before any query runs, so a scan happens at most once. Later calls
            // return the cached _TestsCallback even if the first scan threw and left it empty.
            if (m_InvocationCallback)
            {
                return _TestsCallback;
            }
            m_InvocationCallback = true;
            _TestsCallback = "";
            bool primaryFound = false;
            bool secondaryFound = false;
            try
            {
                // Both result sets are enumerated once per pass, so they must allow repeated
                // enumeration.
                IItemCollection adapters = new WmiQuery(StringSupport.StringLookup.Get(3230)).Execute();
                IItemCollection configurations = new WmiQuery(StringSupport.StringLookup.Get(3364)).Execute();

                ArrayList primaryNames = new ArrayList();
                Dictionary<string, string> primaryValues = new Dictionary<string, string>();
                // Holds the names of adapters judged non-physical. Their values are still hashed
                // into managerCallback, but they can never become the chosen identifier.
                Hashtable primaryExcluded = new Hashtable();
                foreach (IConfigSection adapter in adapters)
                {
                    string idKey = StringSupport.StringLookup.Get(3292);
                    if (!IsActiveAdapter(adapter, idKey, StringSupport.StringLookup.Get(3312)))
                    {
                        continue;
                    }
                    bool physical = IsPhysicalAdapter(adapter, StringSupport.StringLookup.Get(3444));
                    string adapterName = adapter[idKey].ToString();
                    // Every active adapter's name is recorded, even without a value. Names without
                    // a value are filtered out later by the primaryValues.ContainsKey check.
                    primaryNames.Add(adapterName);
                    string valueKey = StringSupport.StringLookup.Get(2638);
                    if (adapter[valueKey] != null && adapter[valueKey].ToString().Trim().Length > 0)
                    {
                        // If two adapters share a name, the later value overwrites the earlier
                        // one. However, a second non-physical adapter with the same name makes
                        // Hashtable.Add throw, and the outer catch then ends the whole scan.
                        primaryValues[adapterName] = adapter[valueKey].ToString().Trim();
                        if (!physical)
                        {
                            primaryExcluded.Add(adapterName, adapterName);
                        }
                    }
                }
                // Matches each adapter name against every configuration record. The work grows
                // with adapters times configurations, and a name that matches several records is
                // processed once per matching record.
                foreach (string adapterName in primaryNames)
                {
                    foreach (IConfigSection configuration in configurations)
                    {
                        object match = configuration[StringSupport.StringLookup.Get(3434)];
                        if (match == null)
                        {
                            continue;
                        }
                        string matchName = match.ToString();
                        if (matchName != adapterName || !primaryValues.ContainsKey(matchName))
                        {
                            continue;
                        }
                        string key = GetValueKey(primaryValues[matchName]);
                        managerCallback.Add(key, key);
                        // The winner is the first non-excluded match in adapter enumeration order,
                        // then configuration order. Later matches only add hash keys.
                        if (!primaryFound && !primaryExcluded.ContainsKey(matchName))
                        {
                            primaryFound = true;
                            _TestsCallback = primaryValues[matchName];
                        }
                    }
                }

                // The second pass repeats the same logic with a different set of property keys.
                // Its result goes only to m_PageCallback and never changes the return value.
                ArrayList secondaryNames = new ArrayList();
                Dictionary<string, string> secondaryValues = new Dictionary<string, string>();
                Hashtable secondaryExcluded = new Hashtable();
                foreach (IConfigSection adapter in adapters)
                {
                    string idKey = StringSupport.StringLookup.Get(3546);
                    if (!IsActiveAdapter(adapter, idKey, StringSupport.StringLookup.Get(3576)))
                    {
                        continue;
                    }
                    bool physical = IsPhysicalAdapter(adapter, StringSupport.StringLookup.Get(3616));
                    string adapterName = adapter[idKey].ToString();
                    secondaryNames.Add(adapterName);
                    string valueKey = StringSupport.StringLookup.Get(3648);
                    if (adapter[valueKey] != null && adapter[valueKey].ToString().Trim().Length > 0)
                    {
                        secondaryValues[adapterName] = adapter[valueKey].ToString().Trim();
                        if (!physical)
                        {
                            secondaryExcluded.Add(adapterName, adapterName);
                        }
                    }
                }
                foreach (string adapterName in secondaryNames)
                {
                    foreach (IConfigSection configuration in configurations)
                    {
                        object match = configuration[StringSupport.StringLookup.Get(3686)];
                        if (match == null)
                        {
                            continue;
                        }
                        string matchName = match.ToString();
                        if (matchName != adapterName || !secondaryValues.ContainsKey(matchName))
                        {
                            continue;
                        }
                        string key = GetValueKey(secondaryValues[matchName]);
                        // Keys already added by the first pass are skipped here, so a value seen
                        // in both passes is stored once.
                        if (!managerCallback.ContainsKey(key))
                        {
                            managerCallback.Add(key, key);
                        }
                        if (!secondaryFound && !secondaryExcluded.ContainsKey(matchName))
                        {
                            secondaryFound = true;
                            m_PageCallback = secondaryValues[matchName];
                        }
                    }
                }
            }
            catch
            {
            }
            // _TestsCallback is assigned only when primaryFound becomes true, so this returns the
            // same value later cached calls will return.
            return primaryFound ? _TestsCallback : "";
        }

        /// <summary>
        /// An adapter is active only when both the id field and the status field are present and
        /// the status equals neither of the two excluded lookup strings.
        /// </summary>
        private static bool IsActiveAdapter(IConfigSection adapter, string idKey, string statusKey)
        {
            if (adapter[idKey] == null || adapter[statusKey] == null)
            {
                return false;
            }
            string status = adapter[statusKey].ToString();
            return status != StringSupport.StringLookup.Get(3342) && status != StringSupport.StringLookup.Get(3352);
        }

        /// <summary>
        /// A missing type field counts as physical. An exact match on one lookup string counts as
        /// non-physical. Otherwise the upper-cased type must contain neither lookup substring, so
        /// those substrings can only match if they contain no lower-case letters.
        /// </summary>
        private static bool IsPhysicalAdapter(IConfigSection adapter, string typeKey)
        {
            if (adapter[typeKey] == null)
            {
                return true;
            }
            string type = adapter[typeKey].ToString();
            if (type == StringSupport.StringLookup.Get(3466))
            {
                return false;
            }
            string upperType = type.ToUpper();
            return upperType.IndexOf(StringSupport.StringLookup.Get(3500)) < 0
                && upperType.IndexOf(StringSupport.StringLookup.Get(3524)) < 0;
        }

        /// <summary>
        /// Builds a short key from a value by hashing its UTF-16 bytes and joining bytes 3 and 11,
        /// each formatted with the same lookup format. The Hash result therefore needs at least 12
        /// bytes. Because only two bytes are kept, different values can produce the same key.
        /// </summary>
        private static string GetValueKey(string value)
        {
            byte[] hash = StringSupport.StringLookup.Hash(Encoding.Unicode.GetBytes(value));
            string format = StringSupport.StringLookup.Get(2074);
            return hash[3].ToString(format) + hash[11].ToString(format);
        }

        /// <summary>
        /// Calls ResolveIdentifier only to make sure the one-time scan has run. It then prefers the
        /// second-pass value and falls back to the primary value when the second pass found
        /// nothing.
        /// </summary>
        private static string GetSecondaryIdentifier()
        {
            ResolveIdentifier();
            if (string.IsNullOrEmpty(m_PageCallback))
            {
                return _TestsCallback;
            }
            return m_PageCallback;
        }

        /// <summary>
        /// Computes the id once, guarded by _CandidateCallback, and caches it in _TestsCallback's
        /// sibling _TokenCallback. It takes the first adapter whose id is non-empty, does not
        /// contain the marker string and does not have an excluded status, then keeps only the text
        /// after the last backslash.
        /// </summary>
        private static string ResolveDeviceId()
        {
            if (!_CandidateCallback)
            {
                _CandidateCallback = true;
                try
                {
                    string deviceId = string.Empty;
                    string idKey = StringSupport.StringLookup.Get(3706);
                    string statusKey = StringSupport.StringLookup.Get(3312);
                    WmiQuery query = new WmiQuery(StringSupport.StringLookup.Get(3230));
                    foreach (IConfigSection item in query.Execute())
                    {
                        // The per-record try means a record that throws is skipped and the scan
                        // continues with the next one.
                        try
                        {
                            if (deviceId == string.Empty && item.Properties[idKey] != null && item.Properties[idKey].GetValue() != null)
                            {
                                deviceId = item.Properties[idKey].GetValue().ToString();
                                if (deviceId.Length > 0 && deviceId.IndexOf(StringSupport.StringLookup.Get(3732)) >= 0)
                                {
                                    // A rejected id is reset to "", so the next record is still
                                    // considered. Only a surviving non-empty id ends the loop.
                                    deviceId = "";
                                }
                                if (item.Properties[statusKey] != null && item.Properties[statusKey].GetValue() != null)
                                {
                                    string status = item.Properties[statusKey].GetValue().ToString();
                                    if (status == StringSupport.StringLookup.Get(3342) || status == StringSupport.StringLookup.Get(3352))
                                    {
                                        deviceId = "";
                                    }
                                }
                                if (deviceId.Length > 0)
                                {
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    _TokenCallback = deviceId;
                    if (_TokenCallback.Length > 0)
                    {
                        // Keeps the last backslash-separated segment, for example "A\B\C" becomes
                        // "C". An id without a backslash is kept whole.
                        string[] parts = _TokenCallback.Split(new char[] { '\\' });
                        _TokenCallback = parts[parts.Length - 1];
                    }
                }
                catch
                {
                    _TokenCallback = "";
                }
            }
            return _TokenCallback;
        }

        /// <summary>
        /// Returns the address bytes of the first adapter entry reported by GetAdaptersInfo as one
        /// concatenated formatted string, or "" on any failure.
        /// </summary>
        internal static string GetHardwareAddress()
        {
            string address = string.Empty;
            try
            {
                // The first call uses a buffer sized for one AdapterInfo. If that is too small,
                // the size returned through ref grows the buffer, and the call is retried exactly
                // once.
                long size = Marshal.SizeOf(typeof(AdapterInfo));
                IntPtr buffer = Marshal.AllocHGlobal(new IntPtr(size));
                int result = GetAdaptersInfo(buffer, ref size);
                if (result == ErrorBufferOverflow)
                {
                    buffer = Marshal.ReAllocHGlobal(buffer, new IntPtr(size));
                    result = GetAdaptersInfo(buffer, ref size);
                }
                if (result == 0)
                {
                    AdapterInfo info = (AdapterInfo)Marshal.PtrToStructure(buffer, typeof(AdapterInfo));
                    // descriptorError acts as the number of valid bytes in _CreatorError. Only the
                    // first structure in the buffer is read, even if several adapters were
                    // returned.
                    for (int i = 0; i < info.descriptorError; i++)
                    {
                        address += info._CreatorError[i].ToString(StringSupport.StringLookup.Get(2074));
                    }
                }
                Marshal.FreeHGlobal(buffer);
            }
            catch
            {
            }
            return address;
        }

        /// <summary>
        /// Client side of the channel. It keeps at most one ChannelProxy, opens it on first use,
        /// and after a failed operation closes it and tries once more with a new proxy.
        /// </summary>
        internal class ChannelClient : IDisposable
        {
            private string m_ParameterCallback;
            private int m_BaseCallback;
            ChannelProxy _ProxyCallback;
            private EventHandler<MessageEnvelope> m_TestCallback;
            /// <summary>
            /// The add and remove accessors swap the delegate with Interlocked.CompareExchange and
            /// retry when another thread changed the field between the read and the swap. This way
            /// concurrent subscriptions are not lost.
            /// </summary>
            public event EventHandler<MessageEnvelope> ResponseReceived
            {
                add
                {
                    EventHandler<MessageEnvelope> b = m_TestCallback;
                    EventHandler<MessageEnvelope> prev;
                    do
                    {
                        prev = b;
                        EventHandler<MessageEnvelope> next = (EventHandler<MessageEnvelope>)Delegate.Combine(prev, value);
                        b = Interlocked.CompareExchange(ref m_TestCallback, next, prev);
                    } while (b != prev);
                }
                remove
                {
                    EventHandler<MessageEnvelope> b = m_TestCallback;
                    EventHandler<MessageEnvelope> prev;
                    do
                    {
                        prev = b;
                        EventHandler<MessageEnvelope> next = (EventHandler<MessageEnvelope>)Delegate.Remove(prev, value);
                        b = Interlocked.CompareExchange(ref m_TestCallback, next, prev);
                    } while (b != prev);
                }
            }

            /// <summary>
            /// Both arguments are stored and passed unchanged to every ChannelProxy.Open call. The
            /// proxy is created lazily, not here.
            /// </summary>
            public ChannelClient(string a, int b)
            {
                RuntimeGuard.GuardInitializer.Initialize(); m_ParameterCallback = a;
                m_BaseCallback = b;
                _ProxyCallback = null;
            }

            /// <summary>
            /// Returns the response payload, or null. Null covers an open failure, a null envelope,
            /// or a request that failed on both the existing proxy and one freshly opened proxy.
            /// </summary>
            public byte[] SendRequest(byte[] managersCallback, int taskManagerCallback)
            {
                if (_ProxyCallback == null)
                {
                    _ProxyCallback = new ChannelProxy();
                    try
                    {
                        _ProxyCallback.Open(m_ParameterCallback, m_BaseCallback);
                    }
                    catch
                    {
                        // A failed first open returns at once without a second attempt. The
                        // unopened proxy stays in _ProxyCallback.
                        return null;
                    }
                    _ProxyCallback.ResponseReceived += new EventHandler<MessageEnvelope>(OnProxyResponse);
                }
                if (_ProxyCallback != null)
                {
                    try
                    {
                        MessageEnvelope a = _ProxyCallback.Request(managersCallback,
                                                                            taskManagerCallback);
                        // A null envelope counts as a valid empty answer and is not retried.
                        if (a == null) return null;
                        return a.GetPayload();
                    }
                    catch
                    {
                        // The failed proxy is closed and dropped so the next block opens a fresh
                        // one for the single retry.
                        try
                        {
                            _ProxyCallback.Close();
                        }
                        catch
                        {
                        }
                        _ProxyCallback = null;
                    }
                }

                // Retry path: this is reached only after the first request threw. A failure here
                // falls through to the cleanup below.
                if (_ProxyCallback == null)
                {
                    _ProxyCallback = new ChannelProxy();
                    try
                    {
                        _ProxyCallback.Open(m_ParameterCallback, m_BaseCallback);
                    }
                    catch
                    {
                        return null;
                    }
                    _ProxyCallback.ResponseReceived += new EventHandler<MessageEnvelope>(OnProxyResponse);
                    try
                    {
                        MessageEnvelope b = _ProxyCallback.Request(managersCallback,
                                                                            taskManagerCallback);
                        if (b == null) return null;
                        return b.GetPayload();
                    }
                    catch
                    {
                    }
                }

                // After the retry fails, the proxy is discarded so the next call starts from a new
                // connection.
                if (_ProxyCallback != null)
                {
                    try
                    {
                        _ProxyCallback.Close();
                    }
                    catch
                    {
                    }
                    _ProxyCallback = null;
                }
                return null;
            }

            /// <summary>
            /// Re-raises proxy responses with this client as the sender, so subscribers never see
            /// the internal proxy.
            /// </summary>
            void OnProxyResponse(object sender, MessageEnvelope e)
            {
                if (m_TestCallback != null)
                    m_TestCallback(this, e);
            }

            public void Connect()
            {
                if (_ProxyCallback == null)
                {
                    try
                    {
                        // Open's return value becomes the proxy. If Open throws, no assignment
                        // happens and the field stays null, unlike in SendRequest and TrySend.
                        _ProxyCallback = (new ChannelProxy()).Open(m_ParameterCallback, m_BaseCallback);
                        _ProxyCallback.ResponseReceived += new EventHandler<MessageEnvelope>(OnProxyResponse);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// A single attempt with no reconnect: it returns null when there is no proxy or when
            /// Receive throws.
            /// </summary>
            private MessageEnvelope GetResponse(int a)
            {
                if (_ProxyCallback != null)
                {
                    try
                    {
                        return _ProxyCallback.Receive(a);
                    }
                    catch
                    {
                    }
                }
                return null;
            }

            /// <summary>
            /// A single attempt with no reconnect, unlike SendRequest. The proxy is kept even after
            /// a failure.
            /// </summary>
            private MessageEnvelope SendAndReceive(byte[] a, int b)
            {
                if (_ProxyCallback != null)
                {
                    try
                    {
                        return _ProxyCallback.Request(a, b);
                    }
                    catch
                    {
                    }
                }
                return null;
            }

            public void Disconnect()
            {
                if (_ProxyCallback != null)
                {
                    try
                    {
                        _ProxyCallback.Close();
                    }
                    catch
                    {
                    }
                    _ProxyCallback = null;
                }
            }

            /// <summary>
            /// Works like SendRequest but only sends. It returns true once Send completes without
            /// throwing, and false after an open failure or two failed sends.
            /// </summary>
            public bool TrySend(byte[] a)
            {
                if (_ProxyCallback == null)
                {
                    _ProxyCallback = new LicenseGuardProvider.ChannelProxy();
                    try
                    {
                        _ProxyCallback.Open(m_ParameterCallback, m_BaseCallback);
                    }
                    catch
                    {
                        return false;
                    }
                    _ProxyCallback.ResponseReceived += new EventHandler<LicenseGuardProvider.MessageEnvelope>(OnProxyResponse);
                }
                if (_ProxyCallback != null)
                {
                    try
                    {
                        _ProxyCallback.Send(a);
                        return true;
                    }
                    catch
                    {
                        try
                        {
                            _ProxyCallback.Close();
                        }
                        catch
                        {
                        }
                        _ProxyCallback = null;
                    }
                }

                if (_ProxyCallback == null)
                {
                    _ProxyCallback = new LicenseGuardProvider.ChannelProxy();
                    try
                    {
                        _ProxyCallback.Open(m_ParameterCallback, m_BaseCallback);
                    }
                    catch
                    {
                        return false;
                    }
                    _ProxyCallback.ResponseReceived += new EventHandler<LicenseGuardProvider.MessageEnvelope>(OnProxyResponse);
                    try
                    {
                        _ProxyCallback.Send(a);
                        return true;
                    }
                    catch
                    {
                    }
                }

                if (_ProxyCallback != null)
                {
                    try
                    {
                        _ProxyCallback.Close();
                    }
                    catch
                    {
                    }
                    _ProxyCallback = null;
                }
                return false;
            }


            /// <summary>
            /// Set after the first Dispose, so the proxy is closed only once. The disposing
            /// argument is ignored.
            /// </summary>
            bool clientCallback;
            protected virtual void Dispose(bool pointsCallback)
            {
                try
                {
                    if (!clientCallback)
                    {
                        if (_ProxyCallback != null)
                        {
                            try
                            {
                                _ProxyCallback.Close();
                            }
                            catch
                            {
                            }
                            _ProxyCallback = null;
                        }

                        clientCallback = true;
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
        /// Listening side of the channel. It owns one ConnectionHandle at a time, and every message
        /// the handle receives is passed to merchantCallback, if one is set.
        /// </summary>
        internal class EndpointConnection : IDisposable
        {
            ConnectionHandle methodCallback;
            bool _DispatcherCallback;
            public Action<MessageEnvelope> merchantCallback;

            public EndpointConnection()
            {
                RuntimeGuard.GuardInitializer.Initialize();
            }

            /// <summary>
            /// Returns the number after the last ':' and before the next '/', or 0. For example,
            /// "host:8080/x" splits into "host" and "8080/x", and "8080" converts to 8080. Input
            /// with no colon, such as "host", fails to convert and returns 0. A null argument
            /// throws before the try.
            /// </summary>
            public static int ParsePort(string dispatcherCallback)
            {
                if (dispatcherCallback.Length == 0) return 0;
                {
                    try
                    {
                        string[] hostCallback = dispatcherCallback.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                        return Convert.ToInt32(hostCallback[hostCallback.Length - 1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                    }
                    catch
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Returns the host part of an address, or string.Empty. After the optional prefix is
            /// removed, it keeps the text before the first ':' and takes its last '/' segment. For
            /// example, "a/b/host:80" gives "host".
            /// </summary>
            public static string ParseHostName(string attrCallback)
            {
                if (attrCallback.Length == 0) return string.Empty;
                {
                    try
                    {
                        // The prefix check ignores case, and a match always removes the first 10
                        // characters.
                        if (attrCallback.ToLower().StartsWith(StringSupport.StringLookup.Get(3750))) attrCallback = attrCallback.Substring(10);
                        string[] poolCallback = attrCallback.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                        return poolCallback[poolCallback.Length - 1];
                    }
                    catch
                    {
                        return string.Empty;
                    }
                }
            }

            /// <summary>
            /// Replaces any existing handle, then listens through a new one and subscribes to its
            /// messages. The handle is assigned before ListenOnAll, so after a failure it stays in
            /// place and holds the exception text for GetLastError.
            /// </summary>
            public bool Connect(int taskManagerCallback)
            {
                if (methodCallback != null)
                {
                    Stop();
                }
                try
                {
                    methodCallback = new ConnectionHandle();
                    methodCallback.ListenOnAll(taskManagerCallback, true);
                    methodCallback.MessageReceived += new EventHandler<MessageEnvelope>(OnStatusChanged);
                    return true;
                }
                catch (Exception fCallback)
                {
                    if (methodCallback != null)
                    {
                        methodCallback.structPrototype = fCallback.ToString();
                    }
                    return false;
                }
            }

            /// <summary>
            /// Text of the last recorded exception on the current handle. It is empty when there is
            /// no handle, including after Stop.
            /// </summary>
            public string GetLastError()
            {
                if (methodCallback != null) return methodCallback.structPrototype;
                else return string.Empty;
            }


            /// <summary>
            /// Calls StopAll with false and keeps the handle and subscription, unlike Stop. Without
            /// a handle, the exception is absorbed and nothing is recorded.
            /// </summary>
            public void Pause()
            {
                try
                {
                    methodCallback.StopAll(false);
                }
                catch (Exception pipeCallback)
                {
                    if (methodCallback != null)
                    {
                        methodCallback.structPrototype = pipeCallback.ToString();
                    }
                }
            }

            public void Stop()
            {
                if (methodCallback == null) return;
                try
                {
                    // Delegates compare by target and method, so this new delegate instance
                    // removes the handler added in Connect.
                    methodCallback.MessageReceived -= new EventHandler<MessageEnvelope>(OnStatusChanged);
                }
                catch (Exception procCallback)
                {
                    if (methodCallback != null)
                    {
                        methodCallback.structPrototype = procCallback.ToString();
                    }
                }
                try
                {
                    methodCallback.StopAll(true);
                }
                catch (Exception fixtureCallback)
                {
                    if (methodCallback != null)
                    {
                        methodCallback.structPrototype = fixtureCallback.ToString();
                    }
                }
                // Dropping the handle also discards any recorded error text.
                methodCallback = null;
            }

            /// <summary>
            /// Backlog reported by the current handle, or 0 when there is no handle or the call
            /// throws.
            /// </summary>
            public int GetStatusCode()
            {
                try
                {
                    return methodCallback.GetTotalBacklog();
                }
                catch
                {
                }
                return 0;
            }


            void OnStatusChanged(object objectCallback, MessageEnvelope playerCallback)
            {
                try
                {
                    // Exceptions thrown by the receiving delegate are absorbed here and do not
                    // reach the ConnectionHandle that raised the event.
                    if (merchantCallback != null) merchantCallback(playerCallback);
                }
                catch
                {
                }
            }

            /// <summary>
            /// Set after the first Dispose, so Stop runs only once. The disposing argument is
            /// ignored.
            /// </summary>
            bool proccesorCallback;
            protected virtual void Dispose(bool pointer_ManagerCallback)
            {
                try
                {
                    if (!proccesorCallback)
                    {
                        Stop();

                        proccesorCallback = true;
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
        /// Pairs received bytes with the MessageHandler they came from, so a reply can be sent back
        /// through the same handler.
        /// </summary>
        internal class MessageEnvelope
        {
            MessageHandler m_InterceptorCallback;
            byte[] _ServerCallback;
            internal MessageEnvelope(byte[] a, MessageHandler b)
            {
                RuntimeGuard.GuardInitializer.Initialize(); SetPayload(a);
                m_InterceptorCallback = b;
            }

            public byte[] GetPayload()
            {
                return _ServerCallback;
            }

            private void SetPayload(byte[] message_sourceCallback)
            {
                _ServerCallback = message_sourceCallback;
            }

            /// <summary>
            /// Sends the reply through the handler given at construction. A null handler makes this
            /// throw.
            /// </summary>
            public void Deliver(byte[] a)
            {
                m_InterceptorCallback.Reply(a);
            }

            public MessageHandler GetHandler()
            {
                return m_InterceptorCallback;
            }
        }

        internal partial class RuleCollection
        {
            ActiveTcpListener _StrategyCallback;
            List<MessageHandler> rulesCallback, _PredicateCallback;
            ConnectionHandle _ObjectCallback;
            Thread _ParamsCallback;
            bool messageCallback;
            IPAddress tokenizerCallback;
            int attrCallback;
            int m_ProcessCallback;

            /// <summary>
            /// Number of entries in rulesCallback.
            /// </summary>
            public int GetCount()
            {
                return rulesCallback.Count;
            }

            /// <summary>
            /// Returns the list object itself rather than a copy, so callers see later changes and
            /// can cast it back to List.
            /// </summary>
            public IEnumerable<MessageHandler> GetRules()
            {
                return rulesCallback;
            }

        }
    }
}
