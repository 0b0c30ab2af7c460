/*
 * Builds machine identifiers and wraps network channels for license checks.
 * ResolvePrimaryAdapterId runs two WMI adapter queries once, caches the selected values in static
 * fields, and adds a short hash fingerprint of every matched value to dispatcherCode.
 * GetSecondaryAdapterId and GetDeviceName read from those cached statics. GetMacAddress reads raw
 * adapter bytes through GetAdaptersInfo. KeyedCipher opens a ServiceChannel on first use, reopens
 * it once after a failed send, and re-raises its responses as its own event. EventMonitor starts
 * and stops a ListenerBinder and passes each activation to a callback, and ServiceResponse pairs
 * received bytes with the proxy that a reply is written to.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Collections;
using System.Text;

namespace Licensing
{
    partial class CodeLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Runs the two WMI queries once per process and returns the cached primary value on every
        /// later call. The flag is set before any query runs, so a failed first attempt is never
        /// retried. The first pass fills _ManagerCode and the second fills _ThreadCode. Both passes
        /// add fingerprints to dispatcherCode. Only the first pass decides the return value, which
        /// is empty when no acceptable adapter matched.
        /// </summary>
        private static string ResolvePrimaryAdapterId()
        {
            if (_ItemCode) return _ManagerCode;
            // The flag is set before the try, so an exception thrown inside it still marks
            // resolution as done. Later calls then get whatever _ManagerCode holds, which is empty
            // unless a match was found.
            _ItemCode = true;
            _ManagerCode = "";
            bool primaryFound = false;
            bool secondaryFound = false;
            try
            {
                // Both result sets are fetched up front and walked again by the second pass below,
                // so each query is executed only once per resolution.
                WmiQuery adapterQuery = new WmiQuery(StringResources.StringLookup.GetString(3844));
                WmiResultSet adapters = adapterQuery.ExecuteQuery();
                WmiQuery configurationQuery = new WmiQuery(StringResources.StringLookup.GetString(3978));
                WmiResultSet configurations = configurationQuery.ExecuteQuery();

                // adapterIds keeps the query order, which decides the primary pick later.
                // adapterValues maps an id to its trimmed value, and excludedIds marks ids whose
                // adapter failed the physical test.
                ArrayList adapterIds = new ArrayList();
                Dictionary<string, string> adapterValues = new Dictionary<string, string>();
                Hashtable excludedIds = new Hashtable();
                foreach (IPropertyContainer adapter in adapters)
                {
                    // An adapter is considered only when its id property and its status-like
                    // property are both present and the latter matches neither of the two rejected
                    // values. Others are skipped entirely and contribute no id, value or
                    // fingerprint.
                    if (adapter[StringResources.StringLookup.GetString(3906)] != null &&
                        adapter[StringResources.StringLookup.GetString(3926)] != null &&
                        adapter[StringResources.StringLookup.GetString(3926)].ToString() != StringResources.StringLookup.GetString(3956) &&
                        adapter[StringResources.StringLookup.GetString(3926)].ToString() != StringResources.StringLookup.GetString(3966)
                        )
                    {
                        // An adapter starts as physical and loses that status if its description
                        // property equals one value or contains either of two markers.
                        bool isPhysical = true;

                        if (adapter[StringResources.StringLookup.GetString(4058)] != null &&
                            adapter[StringResources.StringLookup.GetString(4058)].ToString() == StringResources.StringLookup.GetString(4080)
                            )
                        {
                            isPhysical = false;
                        }

                        if (isPhysical && adapter[StringResources.StringLookup.GetString(4058)] != null)
                        {
                            // The description is upper-cased before the substring tests, so the
                            // two markers are matched against upper-case text.
                            string description = adapter[StringResources.StringLookup.GetString(4058)].ToString().ToUpper();
                            if (description.IndexOf(StringResources.StringLookup.GetString(4114)) >= 0 || description.IndexOf(StringResources.StringLookup.GetString(4138)) >= 0)
                            {
                                isPhysical = false;
                            }
                        }


                        // The id is recorded even when no usable value exists. Such ids simply
                        // find no entry in adapterValues in the matching loop.
                        adapterIds.Add(adapter[StringResources.StringLookup.GetString(3906)].ToString());
                        // Values that are missing or blank after trimming are ignored. The indexer
                        // assignment lets a repeated id overwrite the earlier value instead of
                        // throwing.
                        if (adapter[StringResources.StringLookup.GetString(3252)] != null && adapter[StringResources.StringLookup.GetString(3252)].ToString().Trim().Length > 0)
                        {
                            adapterValues[adapter[StringResources.StringLookup.GetString(3906)].ToString()] = adapter[StringResources.StringLookup.GetString(3252)].ToString().Trim();

                            // Non-physical adapters keep their value, so they still produce
                            // fingerprints, but excludedIds stops them from becoming the primary
                            // value.
                            if (!isPhysical)
                            {
                                excludedIds.Add(adapter[StringResources.StringLookup.GetString(3906)].ToString(), adapter[StringResources.StringLookup.GetString(3906)].ToString());
                            }
                        }

                       
                    }
                }

                // Ids are walked in query order, and each one scans the whole configuration set. A
                // configuration counts only when its id property equals the adapter id and the
                // adapter has a stored value.
                foreach (string adapterId in adapterIds)
                {
                    foreach (IPropertyContainer configuration in configurations)
                    {
                        if (configuration[StringResources.StringLookup.GetString(4048)] != null)
                        {
                            string configurationId = configuration[StringResources.StringLookup.GetString(4048)].ToString();
                            if (configurationId == adapterId && adapterValues.ContainsKey(configurationId))
                            {
                                // The fingerprint takes bytes 3 and 11 of the hash of the value's
                                // UTF-16 bytes, each formatted with the same format string, and
                                // joins them. The hash must therefore be at least 12 bytes long.
                                byte[] hash = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(adapterValues[configurationId]));
                                string fingerprint = hash[3].ToString(StringResources.StringLookup.GetString(2688));
                                fingerprint += hash[0xB].ToString(StringResources.StringLookup.GetString(2688));
                                // dispatcherCode is used as a set, with each fingerprint stored as
                                // both key and value. The check skips fingerprints already present
                                // from an earlier match or from the other pass.
                                if (!dispatcherCode.ContainsKey(fingerprint))
                                {
                                    dispatcherCode.Add(fingerprint, fingerprint);
                                }

                                // Only the first matching, non-excluded adapter in query order
                                // supplies _ManagerCode. Later matches still add their
                                // fingerprints.
                                if (!primaryFound && !excludedIds.ContainsKey(configurationId))
                                {
                                    primaryFound = true;
                                    _ManagerCode = adapterValues[configurationId];
                                }
                            }
                        }
                    }
                }



                
                {
                        // The second pass repeats the first with a different set of property names
                        // and stores its pick in _ThreadCode. It runs whether or not the first
                        // pass found anything, but is skipped if the first pass threw.
                        ArrayList secondaryIds = new ArrayList();
                        Dictionary<string, string> secondaryValues = new Dictionary<string, string>();
                        Hashtable secondaryExcludedIds = new Hashtable();
                        foreach (IPropertyContainer adapter in adapters)
                        {
                            // Uses the same rejected status values as the first pass, applied to
                            // this pass's own id and status properties.
                            if (adapter[StringResources.StringLookup.GetString(4160)] != null && adapter[StringResources.StringLookup.GetString(4190)] != null && adapter[StringResources.StringLookup.GetString(4190)].ToString() != StringResources.StringLookup.GetString(3956) &&
                                adapter[StringResources.StringLookup.GetString(4190)].ToString() != StringResources.StringLookup.GetString(3966)
                                )
                            {
                                bool isPhysical = true;
                                // Uses the same equality value and upper-case markers as the first
                                // pass, applied to this pass's description property.
                                if (adapter[StringResources.StringLookup.GetString(4230)] != null && adapter[StringResources.StringLookup.GetString(4230)].ToString() == StringResources.StringLookup.GetString(4080))
                                {
                                    isPhysical = false;
                                }

                                if (isPhysical && adapter[StringResources.StringLookup.GetString(4230)] != null)
                                {
                                    string description = adapter[StringResources.StringLookup.GetString(4230)].ToString().ToUpper();
                                    if (description.IndexOf(StringResources.StringLookup.GetString(4114)) >= 0 || description.IndexOf(StringResources.StringLookup.GetString(4138)) >= 0)
                                    {
                                        isPhysical = false;
                                    }
                                }

                                secondaryIds.Add(adapter[StringResources.StringLookup.GetString(4160)].ToString());
                                // As in the first pass, a value counts only if it is present and
                                // not blank after trimming. A repeated id keeps its last value.
                                if (adapter[StringResources.StringLookup.GetString(4262)] != null && adapter[StringResources.StringLookup.GetString(4262)].ToString().Trim().Length > 0)
                                {
                                    secondaryValues[adapter[StringResources.StringLookup.GetString(4160)].ToString()] = adapter[StringResources.StringLookup.GetString(4262)].ToString().Trim();

                                    if (!isPhysical)
                                    {
                                        secondaryExcludedIds.Add(adapter[StringResources.StringLookup.GetString(4160)].ToString(), adapter[StringResources.StringLookup.GetString(4160)].ToString());
                                    }
                                }
                            }
                        }


                        // Configurations are matched by this pass's own id property. Fingerprints
                        // from both passes share the one dispatcherCode set.
                        foreach (string adapterId in secondaryIds)
                        {
                            foreach (IPropertyContainer configuration in configurations)
                            {
                                if (configuration[StringResources.StringLookup.GetString(4300)] != null)
                                {
                                    string configurationId = configuration[StringResources.StringLookup.GetString(4300)].ToString();
                                    if (configurationId == adapterId && secondaryValues.ContainsKey(configurationId))
                                    {
                                        byte[] hash = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(secondaryValues[configurationId]));
                                        string fingerprint = hash[3].ToString(StringResources.StringLookup.GetString(2688));
                                        fingerprint += hash[0xB].ToString(StringResources.StringLookup.GetString(2688));

                                        if (!dispatcherCode.ContainsKey(fingerprint))
                                        {
                                            dispatcherCode.Add(fingerprint, fingerprint);
                                        }

                                        // secondaryFound only limits _ThreadCode to the first
                                        // acceptable match. It has no effect on what this method
                                        // returns.
                                        if (!secondaryFound && !secondaryExcludedIds.ContainsKey(configurationId))
                                        {
                                            secondaryFound = true;
                                            _ThreadCode = secondaryValues[configurationId];
                                        }
                                    }
                                }
                            }
                        }
                }
            
            
            
        }
            catch { }

            // The result comes from the local flag rather than from _ManagerCode. On the first
            // call, a run that failed before a match therefore returns an empty string.
            if (primaryFound) return _ManagerCode;
            return "";
        }

        
        /// <summary>
        /// Makes sure resolution has run, then prefers the second-pass value. When that value is
        /// null or empty it falls back to the primary value, so it returns the same value as
        /// ResolvePrimaryAdapterId whenever the second pass found nothing.
        /// </summary>
        private static string GetSecondaryAdapterId()
        {
            ResolvePrimaryAdapterId();
            if (string.IsNullOrEmpty(_ThreadCode))
            {
                return _ManagerCode;
            }
            else
            {
                return _ThreadCode;
            }
       }

        /// <summary>
        /// Computes the device name once and caches it in stubCode. The value is the name property
        /// of the first acceptable adapter in query order, trimmed to the text after its last
        /// backslash. Any failure in the outer block leaves an empty cached value.
        /// </summary>
        private static string GetDeviceName()
        {
            if (!_CandidateCode)
            {
                _CandidateCode = true;
                try
                {
                    string deviceName = string.Empty;




                    WmiQuery adapterQuery = new WmiQuery(StringResources.StringLookup.GetString(3844));
                    // Each adapter is checked inside its own try, so an adapter that throws is
                    // skipped rather than ending the search.
                    foreach (IPropertyContainer adapter in adapterQuery.ExecuteQuery())
                    {

                        try
                        {
                            // The name is read only while nothing has been accepted yet, and only
                            // when the property and its value both exist.
                            if (deviceName == string.Empty && adapter.Properties[StringResources.StringLookup.GetString(4320)] != null && adapter.Properties[StringResources.StringLookup.GetString(4320)].Value() != null)
                            {

                                deviceName = adapter.Properties[StringResources.StringLookup.GetString(4320)].Value().ToString();

                                // A name containing the rejected marker is cleared, which lets the
                                // loop move on to the next adapter.
                                if (deviceName.Length > 0 && deviceName.IndexOf(StringResources.StringLookup.GetString(4346)) >= 0)
                                {
                                    deviceName = "";
                                }

                                // The same two status values that the adapter-id passes reject
                                // also clear the name here.
                                if (adapter.Properties[StringResources.StringLookup.GetString(3926)] != null && adapter.Properties[StringResources.StringLookup.GetString(3926)].Value() != null)
                                {
                                    if (adapter.Properties[StringResources.StringLookup.GetString(3926)].Value().ToString() == StringResources.StringLookup.GetString(3956))
                                    {
                                        deviceName = "";
                                    }

                                    if (adapter.Properties[StringResources.StringLookup.GetString(3926)].Value().ToString() == StringResources.StringLookup.GetString(3966))
                                    {
                                        deviceName = "";
                                    }

                                }

                                // A non-empty name ends the search. An empty one keeps the loop
                                // going.
                                if (deviceName.Length == 0)
                                {
                                    deviceName = string.Empty;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        catch { }
                    }

                   
                    if (deviceName == string.Empty)
                    {
                        deviceName = "";
                    }

                    stubCode = deviceName;
                    if (stubCode.Length > 0)
                    {
                        // Only the last backslash-separated segment is kept. For example, "A\B\C"
                        // becomes "C", and a name without a backslash is kept whole.
                        string[] parts = stubCode.Split('\\');
                        stubCode = parts[parts.Length - 1];
                    }
                }
                catch
                {
                    stubCode = "";
                }
            }
            return stubCode;
            
        }

        private uint m_InterceptorCode = 1;
        public CodeLicenseProvider() { }

        /// <summary>
        /// Reads adapter data through the GetAdaptersInfo native call and formats each byte of the
        /// first returned adapter's byte field. It returns an empty string on any failure.
        /// </summary>
        internal static string GetMacAddress()
        {
            
            string macAddress = string.Empty;

            try
            {
                // The first call is made with a buffer the size of one structure. If the API
                // reports that this is too small, it writes the needed size into bufferSize.
                long bufferSize = Marshal.SizeOf(typeof(IpAdapterInfo));
                IntPtr buffer = Marshal.AllocHGlobal(new IntPtr(bufferSize));
                int result = GetAdaptersInfo(buffer, ref bufferSize);
                // On that one specific result, the buffer is grown to the reported size and the
                // call is repeated once.
                if (result == 111)
                {
                    buffer = Marshal.ReAllocHGlobal(buffer,new IntPtr(bufferSize));
                    result = GetAdaptersInfo(buffer, ref bufferSize);
                }
                
                // A zero result is treated as success. Only the first adapter structure at the
                // start of the buffer is read.
                if (result == 0)
                {
                    IpAdapterInfo adapterInfo = (IpAdapterInfo)Marshal.PtrToStructure(buffer, typeof(IpAdapterInfo));
                    // m_InitializerSpecification gives how many bytes of containerSpecification
                    // are used. Each byte is formatted with the shared format string and appended
                    // in order.
                    for (int index = 0; index < adapterInfo.m_InitializerSpecification; index++)
                    {
                        macAddress += adapterInfo.containerSpecification[index].ToString(StringResources.StringLookup.GetString(2688));
                    }
                    Marshal.FreeHGlobal(buffer);
                    buffer = IntPtr.Zero;
                }
                else
                {
                    Marshal.FreeHGlobal(buffer);
                    buffer = IntPtr.Zero;
                }
            }
            catch { }
            if(macAddress == string.Empty) macAddress = "";
            return macAddress;
        }

        /// <summary>
        /// Wraps one ServiceChannel that is opened on demand with the stored systemCode and
        /// ruleCode. Send failures close the channel so a retry can reopen it, and channel
        /// responses are re-raised through ResponseReceived with this object as sender.
        /// </summary>
        internal class KeyedCipher : IDisposable
        {
            private string systemCode;
            private int ruleCode;
            private ServiceChannel m_PredicateCode = null;
            /// <summary>
            /// Backing delegate for ResponseReceived. It is updated only through the
            /// compare-exchange loops in the event accessors.
            /// </summary>
            private EventHandler<ServiceResponse> _RoleCode = null;
            /// <summary>
            /// IDispose检测
            /// </summary>
            private bool structCode = false;

            public KeyedCipher(string _systemCode, int _ruleCode)
            {
                systemCode = _systemCode;
                ruleCode = _ruleCode;
                m_PredicateCode = null;
            }

            /// <summary>
            /// Sends data and returns the response bytes, or null on failure. A missing channel is
            /// opened first. If the request throws, the channel is closed and one fresh
            /// open-and-request is tried. A request that returns null gives null without a retry,
            /// and every open failure gives null.
            /// </summary>
            public byte[] SendRequest(byte[] data, int infoSize)
            {
                if (m_PredicateCode == null)
                {
                    m_PredicateCode = new ServiceChannel();
                    try
                    {
                        m_PredicateCode.Open(systemCode, ruleCode);
                    }
                    catch { return null; }

                    // Subscribing after a successful open routes channel responses through
                    // OnChannelResponse to this object's subscribers.
                    m_PredicateCode.ResponseReceived += new EventHandler<ServiceResponse>(OnChannelResponse);
                }


                if (m_PredicateCode != null)
                {
                    try
                    {
                        ServiceResponse sendBuffer = m_PredicateCode.Request(data, infoSize);
                        if (sendBuffer == null)
                        {
                            return null;
                        }
                        else
                        {
                            return sendBuffer.GetData();
                        }
                    }
                    catch
                    {
                        // A failed request discards the channel so the block below opens a new
                        // one. Errors while closing are ignored.
                        try
                        {
                            m_PredicateCode.Close();
                        }
                        catch {
                            
                        }
                        m_PredicateCode = null;
                    }

                }

                // This block runs only after the request above threw. It is the single reconnect
                // attempt.
                if (m_PredicateCode == null)
                {
                    m_PredicateCode = new ServiceChannel();

                    try
                    {
                        
                        m_PredicateCode.Open(systemCode, ruleCode);
                    }
                    catch { return null; }


                    m_PredicateCode.ResponseReceived += new EventHandler<ServiceResponse>(OnChannelResponse);
                    try
                    {
                       
                        ServiceResponse sendBuffer = m_PredicateCode.Request(data, infoSize);
                        if (sendBuffer == null)
                        {
                            return null;
                        }
                        else
                        {
                            return sendBuffer.GetData();
                        }
                    }
                    catch
                    {
                        
                    }
                }
                

                // Reached only when the retried request also threw. The channel is closed and
                // cleared so the next call starts from scratch.
                if (m_PredicateCode != null)
                {
                    try
                    {
                        m_PredicateCode.Close();
                    }
                    catch
                    {
                        
                    }
                    m_PredicateCode = null;
                }

                return null;
            }



            /// <summary>
            /// Forwards a channel response to this object's subscribers, with this object as sender
            /// instead of the channel.
            /// </summary>
            private void OnChannelResponse(object sender, ServiceResponse response)
            {
                if (_RoleCode != null)
                {
                    _RoleCode(this, response);
                }
            }

            /// <summary>
            /// Add and remove use a lock-free loop: take a snapshot, build the combined delegate,
            /// and publish it with CompareExchange only if the field still holds the snapshot. If
            /// another thread changed it first, the loop repeats with the newer value, so no
            /// concurrent subscription is lost.
            /// </summary>
            public event EventHandler<ServiceResponse> ResponseReceived
            {
                add
                {
                    EventHandler<ServiceResponse> current;
                    EventHandler<ServiceResponse> previous;
                    current = _RoleCode;
                    do
                    {
                        previous = current;
                        EventHandler<ServiceResponse> combined = (EventHandler<ServiceResponse>)Delegate.Combine(previous, value);
                        current = Interlocked.CompareExchange(ref _RoleCode, combined, previous);
                    } while ((object)current != (object)previous);

                }
                remove
                {
                    EventHandler<ServiceResponse> current;
                    EventHandler<ServiceResponse> previous;
                    current = _RoleCode;
                    do
                    {
                        previous = current;
                        EventHandler<ServiceResponse> combined = (EventHandler<ServiceResponse>)Delegate.Remove(previous, value);
                        current = Interlocked.CompareExchange(ref _RoleCode, combined, previous);
                    } while ((object)current != (object)previous);
                }
            }

            /// <summary>
            /// Opens the channel early without sending anything. Here the value returned by Open is
            /// stored as the channel. Errors are swallowed, so the channel stays null and a later
            /// send tries again.
            /// </summary>
            public void Connect()
            {

                if (m_PredicateCode == null)
                {
                    try
                    {

                        m_PredicateCode = new ServiceChannel().Open(systemCode, ruleCode);
                        m_PredicateCode.ResponseReceived += new EventHandler<ServiceResponse>(OnChannelResponse);
                    }
                    catch 
                    {
                        
                    }
                }
            }
            /// <summary>
            /// 停止通讯
            /// </summary>
            public void Disconnect()
            {
                if (m_PredicateCode != null)
                {
                    try
                    {
                        m_PredicateCode.Close();
                    }
                    catch
                    {
                       
                    }
                    m_PredicateCode = null;
                }
            }

            /// <summary>
            /// Fetches a packet for the given state from the open channel. It returns null when
            /// there is no channel or the call throws, and never opens or reopens the channel.
            /// </summary>
            private ServiceResponse GetResponse(int _state)
            {
                if (m_PredicateCode != null)
                {
                    try
                    {
                        return m_PredicateCode.GetPacket(_state);
                    }
                    catch
                    {
                        return null;
                    }
                }

                return null;
            }

            /// <summary>
            /// 发送数据
            /// </summary>
            private ServiceResponse SendAndReceive(byte[] sendBuf, int funcid)
            {
                if (m_PredicateCode != null)
                {
                    try
                    {
                        return m_PredicateCode.Request(sendBuf, funcid);
                    }
                    catch
                    {
                        return null;
                    }
                }

                return null;
            }

            /// <summary>
            /// 发送数据
            /// </summary>
            public bool TrySend(byte[] sendBuf)
            {


                if (m_PredicateCode == null)
                {
                    m_PredicateCode = new ServiceChannel();

                    try
                    {
                        m_PredicateCode.Open(systemCode, ruleCode);
                    }
                    catch { return false; }
                    m_PredicateCode.ResponseReceived += new EventHandler<ServiceResponse>(OnChannelResponse);
                }


               

                if (m_PredicateCode != null)
                {
                    try
                    {

                        m_PredicateCode.Send(sendBuf);
                        return true;
                    }
                    catch
                    {
                        // A failed send closes and clears the channel so the next block makes the
                        // one reconnect attempt.
                        try
                        {
                            m_PredicateCode.Close();
                        }
                        catch
                        {
                            
                        }
                        m_PredicateCode = null;
                    }

                }

                if (m_PredicateCode == null)
                {
                    m_PredicateCode = new ServiceChannel();

                    try
                    {
                        m_PredicateCode.Open(systemCode, ruleCode);
                    }
                    catch { return false; }
                    m_PredicateCode.ResponseReceived += new EventHandler<ServiceResponse>(OnChannelResponse);
                    try
                    {

                        m_PredicateCode.Send(sendBuf);
                        return true;
                    }
                    catch
                    {
                        
                    }
                }
               

                // Both sends failed, so the channel is released before reporting failure.
                if (m_PredicateCode != null)
                {
                    try
                    {
                        m_PredicateCode.Close();
                    }
                    catch
                    {
                        
                    }
                    m_PredicateCode = null;
                }

                return false;

            }



            /// <summary>
            /// Closes the channel once. structCode makes repeated Dispose calls do nothing. The
            /// disposing argument is not used.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    if (!structCode)
                    {
                        if (m_PredicateCode != null)
                        {
                            try
                            {
                                m_PredicateCode.Close();
                            }
                            catch
                            {
                                
                            }
                            m_PredicateCode = null;
                        }
                        structCode = true;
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

        };

        /// <summary>
        /// Owns at most one ListenerBinder at a time and passes each of its activations to the
        /// public m_SchemaCode callback. Exception text from start and stop is stored on the binder
        /// for LastError.
        /// </summary>
        internal class EventMonitor : IDisposable
        {
            private ListenerBinder _GlobalCode = null;

            private bool errorCode = false;

            /// <summary>
            /// Callback that receives every activation. It may be null, and exceptions it throws
            /// are swallowed in OnWatcherEvent.
            /// </summary>
            public Action<ServiceResponse> m_SchemaCode = null;

            /// <summary>
            /// IDispose检测
            /// </summary>
            private bool mapperCode = false;

         

            /// <summary>
            /// Returns the number after the last colon, cut at the first slash, or 0 when there is
            /// nothing to parse. For example, "host:8080/path" splits into "host" and "8080/path",
            /// then "8080", then 8080. "host" and "host:" both fail the conversion and give 0. The
            /// address must not be null, because the length check is outside the try.
            /// </summary>
            public static int ParsePortNumber(string address)
            {
                if (address.Length == 0)
                {
                    return 0;
                }

                try
                {
                    string[] parts = address.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    int port = Convert.ToInt32(parts[parts.Length - 1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                    return port;
                }
                catch { }
                return 0;
            }

            public static string ExtractHostName(string address)
            {
                if (address.Length == 0)
                {
                    return string.Empty;
                }

                try
                {

                    // When the lower-cased address starts with the stored prefix, the first 10
                    // characters are removed. This assumes that prefix is 10 characters long.
                    if (address.ToLower().StartsWith(StringResources.StringLookup.GetString(4364)))
                    {
                        address = address.Substring(10);
                    }
                    // Keeps the text before the first colon and returns its last slash-separated
                    // segment. For example, "a/b/host:80/x" gives "a/b/host" and then "host".
                    string[] parts = address.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    return parts[parts.Length - 1];
                }
                catch { }
                return string.Empty;
            }

            /// <summary>
            /// 启动通讯拦截
            /// </summary>
            public bool Start(int connCode)
            {

                if (_GlobalCode != null)
                {
                    ReleaseWatcher();
                }

                try
                {
                    _GlobalCode = new ListenerBinder();

                    _GlobalCode.BindAll(connCode, true);
                    _GlobalCode.Activated += new EventHandler<ServiceResponse>(OnWatcherEvent);

                    return true;
                }
                catch(Exception ex)
                {
                     if (_GlobalCode != null)
                    {
                        _GlobalCode.algoProducer = ex.ToString();
                    }
                    return false;
                }
            }

            /// <summary>
            /// Returns the error text stored on the current binder, or an empty string when there
            /// is no binder.
            /// </summary>
            public string LastError()
            {
                if (_GlobalCode != null)
                {
                    return _GlobalCode.algoProducer;
                }

                return string.Empty;
            }

            /// <summary>
            /// 停止通讯
            /// </summary>
            public void Stop()
            {
                try
                {
                    _GlobalCode.Stop(false);
                }
                catch(Exception ex)
                {
                        if (_GlobalCode != null)
                        {
                            _GlobalCode.algoProducer = ex.ToString();
                        }
                }

            }

            /// <summary>
            /// 停止通讯拦截
            /// </summary>
            public void ReleaseWatcher()
            {
                
                if (_GlobalCode == null)
                { return; }
                try
                {
                    _GlobalCode.Activated -= new EventHandler<ServiceResponse>(OnWatcherEvent);
                }
                catch(Exception ex)
                {
                        if (_GlobalCode != null)
                        {
                            _GlobalCode.algoProducer = ex.ToString();
                        }
                }

                try
                {
                    _GlobalCode.Stop(true);
                }
                catch(Exception ex)
                {
                     if (_GlobalCode != null)
                    {
                        _GlobalCode.algoProducer = ex.ToString();
                    }
                }
                _GlobalCode = null;

            }

            

            /// <summary>
            /// Returns the binder's connection count, or 0 when there is no binder or the call
            /// throws.
            /// </summary>
            public int EventCount()
            {
                try
                {
                    return _GlobalCode.ConnectionCount();
                }
                catch
                {
                    
                }

                return 0;
            }

            /// <summary>
            /// 激活时事件
            /// </summary>
            private void OnWatcherEvent(object sender, ServiceResponse _EventBuffer)
            {

                try
                {
                    if (m_SchemaCode != null)
                    {
                        m_SchemaCode(_EventBuffer);
                    }
                }
                catch
                {
                        
                }
            }

            /// <summary>
            /// Releases the binder once. mapperCode makes repeated Dispose calls do nothing.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    if (!mapperCode)
                    {
                        ReleaseWatcher();
                        mapperCode = true;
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

            public EventMonitor() { }
        };

        /// <summary>
        /// Pairs received bytes with the proxy they came from, so a handler can answer on the same
        /// connection through Reply.
        /// </summary>
        internal class ServiceResponse
        {
            
            private ServiceProxy m_ProxyCode = null;
            private byte[] _AdapterCode = null;

            internal ServiceResponse(byte[] data, ServiceProxy proxy)
            {
                SetData(data);

                m_ProxyCode = proxy;
            }

            /// <summary>
            /// 通讯数据包指针
            /// </summary>
            public byte[] GetData()
            {
                // Returns the stored array itself, not a copy, so changes made by the caller are
                // visible to later readers.
                return _AdapterCode;
            }

            private void SetData(byte[] value)
            {
                _AdapterCode = value;
            }

            /// <summary>
            /// Writes the reply through the proxy given at construction. A response created with a
            /// null proxy throws here.
            /// </summary>
            public void Reply(byte[] _data)
            {
                m_ProxyCode.Write(_data);
            }

            public ServiceProxy GetOwner()
            {
                return m_ProxyCode;
            }

        }

        internal partial class NetworkMonitor
        {
            private ActiveTcpListener _ModelCode;

            private List<ServiceProxy> _ProcCode;

            private List<ServiceProxy> m_ListenerProducer;

            private ListenerBinder m_WrapperProducer;

            private System.Threading.Thread m_CodeProducer;

            private bool _ProducerProducer = false;

            private IPAddress m_CustomerProducer = null;

            private int _MethodProducer = 0;

            private int _UtilsProducer = 1;


            /// <summary>
            /// Counts the proxies in _ProcCode, which must be initialized before this is called.
            /// </summary>
            public int ConnectionCount()
            {
                return _ProcCode.Count;
            }

            public IEnumerable<ServiceProxy> GetConnections()
            {
                // Returns the list itself, not a snapshot, so callers see later changes to it and
                // can change it.
                return _ProcCode;
            }
        }
    }
}
