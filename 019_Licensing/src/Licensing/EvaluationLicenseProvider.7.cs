using System.ComponentModel;
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Net;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using System.Linq;
using System.Text;

namespace Licensing
{
    internal partial class EvaluationLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// GetAdaptersInfo returns this when the buffer is too small, and it writes the byte count
        /// it needs into its size argument.
        /// </summary>
        const int ErrorBufferOverflow = 111;

        private uint revision = 1u;

        private static string LoadPrimaryKey()
        {
            if (getterWrapper)
                return m_UtilsWrapper;

            // The flag is set before any query runs, so later calls skip the scan and return the
            // cached primary value. A scan that throws keeps whatever it gathered before the
            // exception and is not retried.
            getterWrapper = true;
            m_UtilsWrapper = "";
            bool primaryFound = false;
            bool secondaryFound = false;
            try
            {
                IFeatureSequence adapters = new WmiQuery(ResourceStrings.StringTable.GetString(61850)).Query();
                IFeatureSequence configurations = new WmiQuery(ResourceStrings.StringTable.GetString(61984)).Query();

                string ignoredStatus1 = ResourceStrings.StringTable.GetString(61962);
                string ignoredStatus2 = ResourceStrings.StringTable.GetString(61972);
                string excludedType = ResourceStrings.StringTable.GetString(62086);
                string excludedMarker1 = ResourceStrings.StringTable.GetString(62120);
                string excludedMarker2 = ResourceStrings.StringTable.GetString(62144);
                string hexFormat = ResourceStrings.StringTable.GetString(60694);

                // first pass
                string idKey = ResourceStrings.StringTable.GetString(61912);
                string statusKey = ResourceStrings.StringTable.GetString(61932);
                string typeKey = ResourceStrings.StringTable.GetString(62064);
                string valueKey = ResourceStrings.StringTable.GetString(61258);
                string configIdKey = ResourceStrings.StringTable.GetString(62054);

                ArrayList ids = new ArrayList();
                Dictionary<string, string> values = new Dictionary<string, string>();
                Hashtable excluded = new Hashtable();

                // Every adapter with an id and a status other than the two ignored ones is listed,
                // even without a value. Only adapters that also carry a non-blank value can be
                // matched below.
                foreach (IFeatureCollection adapter in adapters)
                {
                    if (adapter[idKey] == null || adapter[statusKey] == null)
                        continue;
                    string status = adapter[statusKey].ToString();
                    if (status == ignoredStatus1 || status == ignoredStatus2)
                        continue;

                    // An adapter is rejected if its type equals the excluded type, or if either
                    // marker appears in the upper-cased type. It is still recorded, so its value
                    // adds a key below, but it can never become the primary value.
                    bool accepted = true;
                    if (adapter[typeKey] != null && adapter[typeKey].ToString() == excludedType)
                        accepted = false;
                    if (accepted && adapter[typeKey] != null)
                    {
                        string type = adapter[typeKey].ToString().ToUpper();
                        if (type.IndexOf(excludedMarker1) >= 0 || type.IndexOf(excludedMarker2) >= 0)
                            accepted = false;
                    }

                    string id = adapter[idKey].ToString();
                    ids.Add(id);
                    if (adapter[valueKey] != null && adapter[valueKey].ToString().Trim().Length > 0)
                    {
                        values[id] = adapter[valueKey].ToString().Trim();
                        if (!accepted)
                            excluded.Add(id, id);
                    }
                }

                // Ids are walked in adapter order, so the first accepted adapter that has a
                // matching configuration entry supplies the primary value. An id listed twice is
                // matched twice, but the ContainsKey check keeps its key only once.
                foreach (string id in ids)
                {
                    foreach (IFeatureCollection configuration in configurations)
                    {
                        if (configuration[configIdKey] == null)
                            continue;
                        string configId = configuration[configIdKey].ToString();
                        if (configId != id || !values.ContainsKey(configId))
                            continue;

                        byte[] hash = ResourceStrings.StringTable.Hash(Encoding.Unicode.GetBytes(values[configId]));
                        // Only bytes 3 and 11 of the hash form the key, each formatted with the
                        // same format string used for MAC bytes, so different values can yield the
                        // same key.
                        string key = hash[3].ToString(hexFormat) + hash[11].ToString(hexFormat);
                        if (!repositoryWrapper.ContainsKey(key))
                            repositoryWrapper.Add(key, key);

                        if (!primaryFound && !excluded.ContainsKey(configId))
                        {
                            primaryFound = true;
                            m_UtilsWrapper = values[configId];
                        }
                    }
                }

                // second pass
                string secondIdKey = ResourceStrings.StringTable.GetString(62166);
                string secondStatusKey = ResourceStrings.StringTable.GetString(62196);
                string secondTypeKey = ResourceStrings.StringTable.GetString(62236);
                string secondValueKey = ResourceStrings.StringTable.GetString(62268);
                string secondConfigIdKey = ResourceStrings.StringTable.GetString(62306);

                // The second pass reruns the same matching over the results already fetched, with
                // a different set of property names. It adds to the same key collection but stores
                // its first accepted value separately, leaving the primary value untouched.
                ids = new ArrayList();
                values = new Dictionary<string, string>();
                excluded = new Hashtable();

                foreach (IFeatureCollection adapter in adapters)
                {
                    if (adapter[secondIdKey] == null || adapter[secondStatusKey] == null)
                        continue;
                    string status = adapter[secondStatusKey].ToString();
                    if (status == ignoredStatus1 || status == ignoredStatus2)
                        continue;

                    bool accepted = true;
                    if (adapter[secondTypeKey] != null && adapter[secondTypeKey].ToString() == excludedType)
                        accepted = false;
                    if (accepted && adapter[secondTypeKey] != null)
                    {
                        string type = adapter[secondTypeKey].ToString().ToUpper();
                        if (type.IndexOf(excludedMarker1) >= 0 || type.IndexOf(excludedMarker2) >= 0)
                            accepted = false;
                    }

                    string id = adapter[secondIdKey].ToString();
                    ids.Add(id);
                    if (adapter[secondValueKey] != null && adapter[secondValueKey].ToString().Trim().Length > 0)
                    {
                        values[id] = adapter[secondValueKey].ToString().Trim();
                        if (!accepted)
                            excluded.Add(id, id);
                    }
                }

                foreach (string id in ids)
                {
                    foreach (IFeatureCollection configuration in configurations)
                    {
                        if (configuration[secondConfigIdKey] == null)
                            continue;
                        string configId = configuration[secondConfigIdKey].ToString();
                        if (configId != id || !values.ContainsKey(configId))
                            continue;

                        byte[] hash = ResourceStrings.StringTable.Hash(Encoding.Unicode.GetBytes(values[configId]));
                        string key = hash[3].ToString(hexFormat) + hash[11].ToString(hexFormat);
                        if (!repositoryWrapper.ContainsKey(key))
                            repositoryWrapper.Add(key, key);

                        if (!secondaryFound && !excluded.ContainsKey(configId))
                        {
                            secondaryFound = true;
                            specificationWrapper = values[configId];
                        }
                    }
                }
            }
            catch
            {
            }

            // Returns an empty string whenever no accepted adapter matched, even if keys were
            // collected from rejected adapters.
            if (primaryFound)
                return m_UtilsWrapper;
            return "";
        }

        private static string GetSecondaryKey()
        {
            // Runs the scan if it has not run yet, since both values are filled only there.
            LoadPrimaryKey();
            // Falls back to the primary value when the second pass found nothing; both can be
            // empty.
            if (string.IsNullOrEmpty(specificationWrapper))
                return m_UtilsWrapper;
            return specificationWrapper;
        }

        private static string GetCurrentUser()
        {
            if (!m_ConfigurationWrapper)
            {
                // Set before the query, so a failure caches an empty user and the query is never
                // repeated.
                m_ConfigurationWrapper = true;
                try
                {
                    string user = string.Empty;
                    string userKey = ResourceStrings.StringTable.GetString(62326);
                    string statusKey = ResourceStrings.StringTable.GetString(61932);

                    WmiQuery query = new WmiQuery(ResourceStrings.StringTable.GetString(61850));
                    foreach (IFeatureCollection item in query.Query())
                    {
                        try
                        {
                            // Once a user is found, or when the property is missing, the item is
                            // skipped. An exception from one item skips only that item.
                            if (user != string.Empty || item.Properties[userKey] == null || item.Properties[userKey].GetValue() == null)
                                continue;

                            user = item.Properties[userKey].GetValue().ToString();
                            // A user containing the marker string, or reported with either ignored
                            // status, is dropped and the search moves on to the next item.
                            if (user.Length > 0 && user.IndexOf(ResourceStrings.StringTable.GetString(62352)) >= 0)
                                user = "";

                            if (item.Properties[statusKey] != null && item.Properties[statusKey].GetValue() != null)
                            {
                                string status = item.Properties[statusKey].GetValue().ToString();
                                if (status == ResourceStrings.StringTable.GetString(61962))
                                    user = "";
                                if (status == ResourceStrings.StringTable.GetString(61972))
                                    user = "";
                            }

                            if (user.Length > 0)
                                break;
                        }
                        catch
                        {
                        }
                    }

                    _RoleWrapper = user;
                    if (_RoleWrapper.Length > 0)
                    {
                        // Keeps the text after the last backslash, so "DOMAIN\name" becomes
                        // "name"; a value without a backslash is kept whole.
                        string[] parts = _RoleWrapper.Split(new char[] { '\\' });
                        _RoleWrapper = parts[parts.Length - 1];
                    }
                }
                catch
                {
                    _RoleWrapper = "";
                }
            }
            return _RoleWrapper;
        }

        internal static string GetMacAddress()
        {
            string mac = string.Empty;
            try
            {
                // The first call offers room for one record only; on overflow the retry allocates
                // the size the first call reported.
                long size = Marshal.SizeOf(typeof(AdapterInfoStruct));
                IntPtr buffer = Marshal.AllocHGlobal(new IntPtr(size));
                int result = GetAdaptersInfo(buffer, ref size);
                if (result == ErrorBufferOverflow)
                {
                    buffer = Marshal.ReAllocHGlobal(buffer, new IntPtr(size));
                    result = GetAdaptersInfo(buffer, ref size);
                }

                // Zero is success. Only the first record of the returned list is read, and its
                // address bytes are joined with no separator. Any other result or an exception
                // gives an empty string.
                if (result == 0)
                {
                    AdapterInfoStruct info = (AdapterInfoStruct)Marshal.PtrToStructure(buffer, typeof(AdapterInfoStruct));
                    for (int i = 0; i < info.AddressLength; i++)
                        mac += info.Address[i].ToString(ResourceStrings.StringTable.GetString(60694));
                }
                Marshal.FreeHGlobal(buffer);
            }
            catch
            {
            }
            return mac;
        }

        internal class IRemoteChannel : IDisposable
        {

            public event EventHandler<LicenseMessage> MessageReceived;

            string serverHost;

            int serverPort;

            LicenseChannel channel;


            public IRemoteChannel(string id, int port)
            {
                serverHost = id;
                serverPort = port;
                channel = null;

            }


            /// <summary>
            /// Returns the response payload, or null when connecting fails, no response arrives, or
            /// both attempts throw; callers cannot tell these cases apart.
            /// </summary>
            public byte[] SendRequest(byte[] data, int timeout)
            {
                if (channel == null)
                {
                    //  using new connection 
                    channel = new LicenseChannel();
                    try
                    {
                        channel.Connect(serverHost, serverPort);
                    }
                    catch
                    {
                        return null;
                    }
                    channel.MessageReceived += OnChannelMessage;
                }
                // A send that throws always gets one more attempt on a fresh connection, even when
                // the failing connection was opened just above. A failed connect, by contrast,
                // returns at once without retrying.
                if (channel != null)
                {
                    try
                    {
                        LicenseMessage jsonSignal = channel.SendAndReceive(data, timeout);

                        if (jsonSignal == null) return null;
                        return jsonSignal.Payload();

                    }
                    catch
                    {
                        try
                        {
                            channel.Close();
                        }
                        catch { }

                        channel = null;
                    }
                }


                // if reusing the connection failed (probably it was closed from the other end in the meantime)
                // try opening a new connection

                if (channel == null)
                {
                    //  using new connection 
                    channel = new LicenseChannel();
                    try
                    {
                        channel.Connect(serverHost, serverPort);
                    }
                    catch
                    {
                        return null;
                    }
                    channel.MessageReceived += OnChannelMessage;
                    try
                    {
                        LicenseMessage jsonSignal = channel.SendAndReceive(data, timeout);

                        if (jsonSignal == null) return null;
                        return jsonSignal.Payload();
                    }
                    catch
                    {

                    }
                }


                // Once the second attempt has also failed, the channel is closed and cleared so
                // the next call starts from a new connection.
                if (channel != null)
                {
                    try
                    {
                        channel.Close();
                    }
                    catch { }
                    channel = null;
                }

                return null;
            }

            /// <summary>
            /// Re-raises channel messages with this object as the sender.
            /// </summary>
            void OnChannelMessage(Object o, LicenseMessage json)
            {
                if (MessageReceived != null)
                    MessageReceived(this, json);
            }



            // create a connection and keep it open without transferring data
            public void Connect()
            {

                // Errors are swallowed and leave the channel null, so the next SendRequest or
                // TrySend tries to connect again. An existing channel is kept as is.
                if (channel == null)
                {
                    try
                    {
                        channel = (new LicenseChannel()).Connect(serverHost, serverPort);

                        channel.MessageReceived += OnChannelMessage;

                    }
                    catch
                    {

                    }

                }
            }






            // Receive one message from the connection
            LicenseMessage ReadMessage(int timeout)
            {
                // Returns null on error without closing or clearing the channel, unlike
                // SendRequest.
                if (channel != null)
                {
                    try
                    {
                        return channel.Receive(timeout);
                    }
                    catch
                    {

                    }
                }
                return null;
            }




            /// <summary>
            /// As with ReadMessage, a failure returns null and keeps the current channel.
            /// </summary>
            LicenseMessage SendMessage(byte[] data, int timeout)
            {
                if (channel != null)
                {
                    try
                    {
                        return channel.SendAndReceive(data, timeout);
                    }
                    catch
                    {

                    }
                }
                return null;
            }



            // close the connection
            public void Disconnect()
            {
                if (channel != null)
                {
                    try
                    {
                        channel.Close();
                    }
                    catch { }
                    channel = null;
                }

            }




            /// <summary>
            /// Uses the same one-retry scheme as SendRequest but waits for no response. True means
            /// only that Send returned without throwing.
            /// </summary>
            public bool TrySend(byte[] data)
            {
                if (channel == null)
                {
                    channel = new LicenseChannel();
                    try
                    {
                        channel.Connect(serverHost, serverPort);
                    }
                    catch
                    {
                        return false;
                    }
                   

                    channel.MessageReceived += OnChannelMessage;
                }
                if (channel != null)
                {
                    try
                    {
                        channel.Send(data);
                        return true;
                    }
                    catch
                    {
                        try
                        {
                            channel.Close();
                        }
                        catch { }
                        channel = null;
                    }
                }


                // if reusing the connection failed (probably it was closed from the other end in the meantime)
                // try opening a new connection

                if (channel == null)
                {
                    //  using new connection 
                    channel = new LicenseChannel();
                    try
                    {
                        channel.Connect(serverHost, serverPort);
                    }
                    catch
                    {
                        return false;
                    }
                    channel.MessageReceived += OnChannelMessage;
                    try
                    {
                        channel.Send(data);
                        return true;
                    }
                    catch
                    {
                        
                    }
                }


                if (channel != null)
                {
                    // was not successful
                    try
                    {
                        channel.Close();
                    }
                    catch { }
                    channel = null;
                }

                return false;
            }



            bool disposed = false; // To detect redundant calls

            // This code added to correctly implement the disposable pattern.


            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    // Closes the channel once; repeated calls do nothing.
                    if (!disposed)
                    {
                        if (channel != null)
                        {
                            try
                            {
                                channel.Close();
                            }
                            catch { }
                            channel = null;
                        }
                        disposed = true;
                    }
                }
                catch
                { }

            }

            // This code added to correctly implement the disposable pattern.
            public void Dispose()
            {
                // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
                Dispose(true);
            }
        }

        internal class ConnectionManager : IDisposable
        {
            private ListenerBuilder listenerBuilder;
            bool active;
            public Action<LicenseMessage> MessageHandler;

            bool disposed;  // To detect redundant calls

            /// <summary>
            /// Any existing listener is torn down first, so the manager holds at most one.
            /// </summary>
            public bool Connect(int port)
            {
                if (listenerBuilder != null)
                {
                    Disconnect();
                }

                try
                {
                    listenerBuilder = new ListenerBuilder();
                    listenerBuilder.ListenOnPort(port, true);
                    listenerBuilder.MessageReceived += OnServerMessage;
                    return true;

                }
                catch (Exception ex)
                {
                    // The error is stored on the new builder, which stays referenced, so LastError
                    // can report why Connect returned false.
                    if (listenerBuilder != null) listenerBuilder.ErrorText = ex.ToString();
                    return false;
                }


            }

            /// <summary>
            /// Returns an empty string once Disconnect has dropped the builder, together with any
            /// error stored on it.
            /// </summary>
            public string LastError()
            {
                if (listenerBuilder != null)
                    return listenerBuilder.ErrorText;
                else
                    return string.Empty;

            }
            /// <summary>
            /// Keeps the builder and its handler subscription, passing false where Disconnect
            /// passes true. With no builder the exception is swallowed and nothing is recorded.
            /// </summary>
            public void Pause()
            {
                try
                {
                    listenerBuilder.StopListeners(false);
                }
                catch (Exception ex)
                {
                    if (listenerBuilder != null) listenerBuilder.ErrorText = ex.ToString();
                }
            }

            public void Disconnect()
            {
                if (listenerBuilder == null)
                    return;

                try
                {
                    // Unsubscribing first means messages raised while the listeners stop no longer
                    // reach MessageHandler.
                    listenerBuilder.MessageReceived -= OnServerMessage;
                }
                catch (Exception ex)
                {
                    if (listenerBuilder != null) listenerBuilder.ErrorText = ex.ToString();
                }

                // Each step has its own try, so a failure in one does not skip the other, and the
                // builder is dropped either way.
                try
                {
                    listenerBuilder.StopListeners(true);
                }
                catch (Exception ex)
                {
                    if (listenerBuilder != null) listenerBuilder.ErrorText = ex.ToString();
                }

                listenerBuilder = null;
            }

            /// <summary>
            /// Returns the listener count, or 0 when there is no builder or on any error.
            /// </summary>
            public int StatusCode()
            {
                try
                {
                    return listenerBuilder.ListenerCount();
                }
                catch { }
                return 0;
            }


            void OnServerMessage(Object o, LicenseMessage data)
            {
                try
                {
                    // Exceptions from the handler are swallowed so they never propagate into the
                    // listener.
                    if (MessageHandler != null) MessageHandler(data);
                }
                catch { }
            }

            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    if (!disposed)
                    {
                        Disconnect();

                        disposed = true;
                    }
                }
                catch { }

            }

            // This code added to correctly implement the disposable pattern.
            public void Dispose()
            {
                // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
                Dispose(true);
            }

            public static int ParsePort(string url)
            {
                if (url.Length == 0) return 0;
                try
                {
                    string[] parts = url.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    return Convert.ToInt32(parts[parts.Length - 1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                }
                catch
                {
                    return 0;
                }
            }

            /// <summary>
            /// When the lower-cased url starts with the prefix string, its first ten characters are
            /// removed. The result is the last slash-separated segment before the first colon:
            /// "host:8080/x" gives "host" and "a/b:80" gives "b". An empty url gives an empty
            /// string; a null url throws.
            /// </summary>
            public static string ParseHostName(string url)
            {
                if (url.Length == 0) return string.Empty;
                try
                {
                    if (url.ToLower().StartsWith(ResourceStrings.StringTable.GetString(62370)))
                        url = url.Substring(10);
                    string[] parts = url.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    return parts[parts.Length - 1];
                }
                catch
                {
                    return string.Empty;
                }
            }


        }

        internal class LicenseMessage
        {
            private BindingEventArgs responder;

            byte[] payload;
            internal LicenseMessage(byte[] data, BindingEventArgs _ws)
            {
                SetPayload(data);
                this.responder = _ws;
            }

            /// <summary>
            /// Returns the stored array itself, not a copy, so changes made by a caller are seen by
            /// every holder.
            /// </summary>
            public byte[] Payload()
            {
                return payload;
            }
            void SetPayload(byte[] value)
            {
                payload = value;
            }
            /// <summary>
            /// Replies through the responder given at construction.
            /// </summary>
            public void Send(byte[] m)
            {
                responder.Reply(m);
            }

            public BindingEventArgs Responder()
            {
                return responder;
            }
        }
        internal partial class BoundListener
        {
            private ActiveTcpListener listener;
            private List<BindingEventArgs> responses;
            private List<BindingEventArgs> pendingResponses;
            private ListenerBuilder owner;
            private Thread acceptThread;
            private bool running;

            private IPAddress bindAddress;
            int port;
            int timeout;

            /// <summary>
            /// Counts only the responses list; pending responses are not included.
            /// </summary>
            public int ResponseCount()
            {
                return responses.Count;
            }
        }
    }


}
