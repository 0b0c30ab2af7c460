/*
 * Collects machine identifiers and holds the helpers that move messages for the license provider.
 * ComputeMachineId runs two WmiQuery lookups and matches adapter records between them by id. It
 * picks a primary and a secondary hardware address, and ResolveFallbackId reads both. Results go
 * into static fields behind once-only flags, so later calls reuse the first outcome. GetDeviceName
 * and GetMacAddress read other adapter details, the latter through a native call. The nested
 * ProxyChannel, EndpointMonitor and ResponseMessage wrap ProxyClient and AddressBinder
 * connections: channels connect lazily, and each failure is swallowed and reported as null, false
 * or 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

namespace HardwareLicensing
{
    internal partial class EmbeddedLicenseProvider : System.ComponentModel.LicenseProvider
    {
        private uint m_StructTokenizer = 1;

        public EmbeddedLicenseProvider() { }

        /// <summary>
        /// Acquire device MAC.
        /// </summary>
        /// <returns></returns>
        private static string ComputeMachineId()
        {
            string parmGet = "";
            // The result is computed once per process. The flag below is set before any query
            // runs, so a failed or empty first run is also cached, and every later call returns
            // the same _CreatorTokenizer value ("" in that case).
            if (m_ErrorTokenizer) return _CreatorTokenizer;

            m_ErrorTokenizer = true;
            _CreatorTokenizer = "";
            // finds and findswow record whether the primary and secondary passes have already
            // picked an address; only the first eligible match of each pass is kept.
            bool finds = false, findswow = false;

            try
            {
                // Both result sets are fetched before either pass starts. An exception from here
                // to the end of the try is swallowed by the bare catch, so the method returns
                // whatever the passes had reached by then.
                EmbeddedLicenseProvider.WmiQuery adapterQuery = new EmbeddedLicenseProvider.WmiQuery(LookupStrings.StringTable.LookupString(5434));
                EmbeddedLicenseProvider.WmiResultSet nCard = adapterQuery.Query();
                EmbeddedLicenseProvider.WmiQuery configQuery = new EmbeddedLicenseProvider.WmiQuery(LookupStrings.StringTable.LookupString(5568));
                EmbeddedLicenseProvider.WmiResultSet nCardWow6432 = configQuery.Query();

                // arrIds keeps the eligible adapter ids in query order, and that order decides
                // which address wins. mapNIC maps an id to its trimmed address, and virusIds holds
                // ids that may add to _ReponseTokenizer but may not become the primary address.
                ArrayList arrIds = new ArrayList();

                Dictionary<string, string> mapNIC = new Dictionary<string, string>();
                Hashtable virusIds = new Hashtable();

                // Determine the network device.
                foreach (EmbeddedLicenseProvider.IPropertySource card in nCard)
                {
                    // An adapter is eligible only if it has an id and a non-null value for the
                    // second property, and that value matches neither of the two excluded values.
                    // The same pair of excluded values is checked in the second pass and in
                    // GetDeviceName.
                    if (card[LookupStrings.StringTable.LookupString(5496)] != null
                                && card[LookupStrings.StringTable.LookupString(5516)] != null
                                && card[LookupStrings.StringTable.LookupString(5516)].ToString() != LookupStrings.StringTable.LookupString(5546)
                                && card[LookupStrings.StringTable.LookupString(5516)].ToString() != LookupStrings.StringTable.LookupString(5556)
                               )
                    {
                        // ifConnector starts true. It turns false when the name-like property
                        // equals one excluded value, or when its upper-cased text contains either
                        // excluded substring. A false value keeps the adapter out of the primary
                        // choice but leaves it in the id list.
                        bool ifConnector = true;

                        if (card[LookupStrings.StringTable.LookupString(5648)] != null && card[LookupStrings.StringTable.LookupString(5648)].ToString() == LookupStrings.StringTable.LookupString(5670)) { ifConnector = false; }
                        if (ifConnector && card[LookupStrings.StringTable.LookupString(5648)] != null)
                        {
                            string wireName = (card[LookupStrings.StringTable.LookupString(5648)]).ToString().ToUpper();

                            if (wireName.IndexOf(LookupStrings.StringTable.LookupString(5704)) >= 0
                            || wireName.IndexOf(LookupStrings.StringTable.LookupString(5728)) >= 0
                            ) { ifConnector = false; }
                        }

                        // Every eligible id is listed, even one without a usable address. Such an
                        // id is skipped later because mapNIC.ContainsKey fails for it.
                        arrIds.Add(card[LookupStrings.StringTable.LookupString(5496)].ToString());

                        //  Verify and store network physical address
                        if (card[LookupStrings.StringTable.LookupString(4860)] != null && (card[LookupStrings.StringTable.LookupString(4860)]).ToString().Trim().Length > 0)
                        {
                            // A blank or whitespace-only address is not mapped. The indexer
                            // assignment lets a repeated id overwrite the earlier address without
                            // throwing.
                            mapNIC[card[LookupStrings.StringTable.LookupString(5496)].ToString()] = card[LookupStrings.StringTable.LookupString(4860)].ToString().Trim();
                            // Hashtable.Add throws on a duplicate key. If the same filtered id
                            // shows up twice, the outer catch ends the whole scan at that point.
                            if (!ifConnector)
                            {
                                // Mapping to exclude filtered network addresses
                                virusIds.Add(card[LookupStrings.StringTable.LookupString(5496)].ToString(), card[LookupStrings.StringTable.LookupString(5496)].ToString());

                            }
                        }
                    }
                }
                // This loop joins the two result sets. For each eligible id, in order, it scans
                // every record of the second set, so n ids against m records cost n×m lookups.
                foreach (string ids in arrIds)
                {
                    foreach (EmbeddedLicenseProvider.IPropertySource card in nCardWow6432)
                    {
                        if (card[LookupStrings.StringTable.LookupString(5638)] != null)
                        {
                            string id = card[LookupStrings.StringTable.LookupString(5638)].ToString();
                            // A record counts only when its id property equals the current id and
                            // that id has a mapped address. An unmatched record is passed over
                            // with no effect.
                            if (id == ids && mapNIC.ContainsKey(id))
                            {
                                // ProtectBytes receives the UTF-16 bytes of the address, two bytes
                                // per character. Its result is indexed at 3 and 11, so it needs at
                                // least 12 bytes, or the index throws and the outer catch stops
                                // the scan.
                                byte[] bMacAddr = LookupStrings.StringTable.ProtectBytes(System.Text.Encoding.Unicode.GetBytes(mapNIC[id]));

                                // The key joins the two selected bytes, each formatted with the
                                // same format string, in the order byte 3 then byte 11. Equal keys
                                // from different adapters fold into one entry.
                                string strSequenceME = bMacAddr[3].ToString(LookupStrings.StringTable.LookupString(4296));
                                strSequenceME += bMacAddr[11].ToString(LookupStrings.StringTable.LookupString(4296));

                                // _ReponseTokenizer gathers one key per distinct pair across both
                                // passes, filtered adapters included. The ContainsKey check keeps
                                // Add from throwing on a repeat.
                                if (!_ReponseTokenizer.ContainsKey(strSequenceME))
                                {
                                    _ReponseTokenizer.Add(strSequenceME, strSequenceME);
                                }

                                // The first matched id that is not in virusIds becomes the primary
                                // address. The order comes from arrIds, not from the second result
                                // set.
                                if (!finds && !virusIds.ContainsKey(id))
                                {
                                    finds = true;
                                    _CreatorTokenizer = mapNIC[id];
                                }
                            }
                        }
                    }
                }

                // The second pass repeats the first with a different set of property names on the
                // same two result sets. Its winner goes to m_ExporterTokenizer, and its byte keys
                // feed the same _ReponseTokenizer.
                ArrayList arrIdsWow6432 = new ArrayList();

                Dictionary<string, string> mapNICWow6432 = new Dictionary<string, string>();
                Hashtable virusIdsWow6432 = new Hashtable();

                // Determine the network device.
                foreach (EmbeddedLicenseProvider.IPropertySource card in nCard)
                {
                    // Eligibility uses the same two excluded values as the first pass, applied to
                    // this pass's property.
                    if (card[LookupStrings.StringTable.LookupString(5750)] != null
                                && card[LookupStrings.StringTable.LookupString(5780)] != null
                                && card[LookupStrings.StringTable.LookupString(5780)].ToString() != LookupStrings.StringTable.LookupString(5546)
                                && card[LookupStrings.StringTable.LookupString(5780)].ToString() != LookupStrings.StringTable.LookupString(5556)
                               )
                    {
                        bool ifConnector = true;

                        if (card[LookupStrings.StringTable.LookupString(5820)] != null && card[LookupStrings.StringTable.LookupString(5820)].ToString() == LookupStrings.StringTable.LookupString(5670)) { ifConnector = false; }
                        if (ifConnector && card[LookupStrings.StringTable.LookupString(5820)] != null)
                        {
                            string wireName = (card[LookupStrings.StringTable.LookupString(5820)]).ToString().ToUpper();

                            if (wireName.IndexOf(LookupStrings.StringTable.LookupString(5704)) >= 0
                            || wireName.IndexOf(LookupStrings.StringTable.LookupString(5728)) >= 0
                            ) { ifConnector = false; }
                        }

                        arrIdsWow6432.Add(card[LookupStrings.StringTable.LookupString(5750)].ToString());

                        //  Verify and store network physical address
                        if (card[LookupStrings.StringTable.LookupString(5852)] != null && (card[LookupStrings.StringTable.LookupString(5852)]).ToString().Trim().Length > 0)
                        {
                            mapNICWow6432[card[LookupStrings.StringTable.LookupString(5750)].ToString()] = card[LookupStrings.StringTable.LookupString(5852)].ToString().Trim();
                            if (!ifConnector)
                            {
                                // Mapping to exclude filtered network addresses
                                virusIdsWow6432.Add(card[LookupStrings.StringTable.LookupString(5750)].ToString(), card[LookupStrings.StringTable.LookupString(5750)].ToString());

                            }
                        }
                    }
                }

                // A failure in this pass cannot undo the first pass. If finds is already true, the
                // primary address is still returned after the catch.
                foreach (string ids in arrIdsWow6432)
                {
                    foreach (EmbeddedLicenseProvider.IPropertySource card in nCardWow6432)
                    {
                        if (card[LookupStrings.StringTable.LookupString(5890)] != null)
                        {
                            string id = card[LookupStrings.StringTable.LookupString(5890)].ToString();
                            if (id == ids && mapNICWow6432.ContainsKey(id))
                            {
                                byte[] bMacAddr = LookupStrings.StringTable.ProtectBytes(System.Text.Encoding.Unicode.GetBytes(mapNICWow6432[id]));

                                string strSequenceME = bMacAddr[3].ToString(LookupStrings.StringTable.LookupString(4296));
                                strSequenceME += bMacAddr[11].ToString(LookupStrings.StringTable.LookupString(4296));

                                if (!_ReponseTokenizer.ContainsKey(strSequenceME))
                                {
                                    _ReponseTokenizer.Add(strSequenceME, strSequenceME);
                                }


                                // findswow keeps only the first eligible match, the same way finds
                                // does in the first pass.
                                if (!findswow && !virusIdsWow6432.ContainsKey(id))
                                {
                                    findswow = true;
                                    m_ExporterTokenizer = mapNICWow6432[id];
                                }
                            }
                        }
                    }
                }

            }
            catch { }

            // Only the primary pass decides the return value. A secondary address found on its own
            // still leads to "", though it is kept in m_ExporterTokenizer for ResolveFallbackId.
            if (finds)
            {
                return _CreatorTokenizer;
            }
            parmGet = "";
            return parmGet;
        }

        /// <summary>
        /// Returns the secondary network card address, falling back to the primary one.
        /// </summary>
        /// <returns></returns>
        private static string ResolveFallbackId()
        {
            // The call is made only to fill the cached fields, and its return value is ignored.
            // After the first call it returns at once without querying again.
            ComputeMachineId();
            // Example: if the secondary pass found nothing, m_ExporterTokenizer is null or "", and
            // the primary address (perhaps "") is returned in its place.
            if (string.IsNullOrEmpty(m_ExporterTokenizer)) return _CreatorTokenizer;
            return m_ExporterTokenizer;
        }

        private static string GetDeviceName()
        {
            // m_FacadeTokenizer guards a once-only computation. It is set before the query, so an
            // exception caches "" in _SystemTokenizer for all later calls.
            if (!m_FacadeTokenizer)
            {
                m_FacadeTokenizer = true;
                try
                {
                    string tp = string.Empty;
                    string keys = string.Empty;

                    // This uses the same query text as the adapter query in ComputeMachineId, but
                    // reads values through Properties[...].GetValue() instead of the indexer.
                    EmbeddedLicenseProvider.WmiQuery idrive = new EmbeddedLicenseProvider.WmiQuery(LookupStrings.StringTable.LookupString(5434));

                    foreach (EmbeddedLicenseProvider.IPropertySource drive in idrive.Query())
                    {
                        try
                        {
                            // Once tp holds a value the loop breaks, so only the first acceptable
                            // record is used. An exception on one record is caught inside the
                            // loop, and the loop moves to the next record.
                            if (tp == string.Empty &&
                                   drive.Properties[LookupStrings.StringTable.LookupString(5910)] != null && drive.Properties[LookupStrings.StringTable.LookupString(5910)].GetValue() != null
                                   )
                            {
                                tp = drive.Properties[LookupStrings.StringTable.LookupString(5910)].GetValue().ToString();
                                // The value is dropped if it contains the excluded substring, or
                                // if the status-like property equals either excluded value. Then
                                // the next record is tried.
                                if (tp.Length > 0
                                    && tp.IndexOf(LookupStrings.StringTable.LookupString(5936)) >= 0
                                    )
                                    tp = "";

                                if (drive.Properties[LookupStrings.StringTable.LookupString(5516)] != null && drive.Properties[LookupStrings.StringTable.LookupString(5516)].GetValue() != null)
                                {
                                    if (drive.Properties[LookupStrings.StringTable.LookupString(5516)].GetValue().ToString() == LookupStrings.StringTable.LookupString(5546)) tp = "";

                                    if (drive.Properties[LookupStrings.StringTable.LookupString(5516)].GetValue().ToString() == LookupStrings.StringTable.LookupString(5556)) tp = "";
                                }

                                // An empty tp keeps the scan going, and a non-empty one stops it
                                // with break.
                                if (tp.Length == 0) tp = string.Empty;
                                else
                                    break;
                            }
                        }
                        catch { }
                    }

                    if (tp == string.Empty) tp = "";
                    _SystemTokenizer = tp;

                    if (_SystemTokenizer.Length > 0)
                    {
                        // Only the text after the last backslash is kept. For example "A\B\C"
                        // gives "C", and a value with no backslash is kept whole.
                        string[] arr = _SystemTokenizer.Split(new char[] { '\\' });
                        _SystemTokenizer = arr[arr.Length - 1];
                    }

                }
                catch
                {
                    // Any failure outside the per-record handling leaves an empty name, which is
                    // then cached.
                    _SystemTokenizer = "";
                }
            }


            return _SystemTokenizer;
        }

        /// <summary>
        /// Returns the hardware address of the first network adapter reported by the system.
        /// </summary>
        internal static string GetMacAddress()
        {
            // Unlike the methods above, this one has no cache and calls into native code on each
            // call. Any failure yields "".
            string macAddresses = string.Empty;

            try
            {
                // The buffer starts at the size of one AdapterInfo. GetAdaptersInfo writes the
                // size it needs back into structSize by reference.
                long structSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(AdapterInfo));
                nint pAddr = System.Runtime.InteropServices.Marshal.AllocHGlobal(new System.IntPtr(structSize));

                int ret = GetAdaptersInfo(pAddr, ref structSize);

                // On return code 111 the buffer is resized to the size reported in structSize, and
                // the call is retried once. If the retry fails too, ret is not 0 and no address is
                // read.
                if (ret == 111)
                {
                    pAddr = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(pAddr, new System.IntPtr(structSize));
                    ret = GetAdaptersInfo(pAddr, ref structSize);
                }

                // Only a return of 0 means the buffer holds valid data.
                if (ret == 0)
                {
                    // PtrToStructure reads only the first AdapterInfo at the start of the buffer,
                    // so any later adapters in the returned data are ignored.
                    AdapterInfo addr = (AdapterInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(pAddr, typeof(AdapterInfo));
                    // testEvent gives how many bytes of m_HelperEvent belong to the address. Each
                    // byte is formatted with the shared format string and appended with no
                    // separator.
                    for (int i = 0; i < (long)addr.testEvent; i++)
                    {
                        macAddresses += addr.m_HelperEvent[i].ToString(LookupStrings.StringTable.LookupString(4296));
                    }


                    // The unmanaged buffer is freed on both branches, after the structure has been
                    // copied into managed memory.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pAddr);
                }
                else
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pAddr);

                }

            }
            catch { }

            if (macAddresses == string.Empty) macAddresses = "";
            return macAddresses;
        }

        /// <summary>
        /// Wraps a single ProxyClient for one host and port. The client is created on first use and
        /// thrown away after a failed call, so the next call reconnects. The public methods report
        /// failure as null or false rather than throwing.
        /// </summary>
        internal class ProxyChannel : IDisposable
        {
            private string _host;
            private int _port;
            private ProxyClient _client;
            public event EventHandler<ResponseMessage> ResponseReceived;
            private bool _disposed;

            /// <summary>
            /// The constructor only records the endpoint; no connection is made until Exchange,
            /// Send or Connect is called.
            /// </summary>
            public ProxyChannel(string host, int port)
            {
                InitHelper.BootstrapHelper.EnsureInitialized();
                _host = host;
                _port = port;
                _client = null;
            }

            /// <summary>
            /// Sends a request and waits up to timeout for the reply payload. If a send on an
            /// existing client throws, that client is closed and dropped, and one fresh connection
            /// is tried. The method returns null if connecting fails, if the reply is null, or if
            /// both attempts throw.
            /// </summary>
            public byte[] Exchange(byte[] request, int timeout)
            {
                if (_client == null)
                {
                    _client = new ProxyClient();
                    try
                    {
                        _client.Connect(_host, _port);
                    }
                    catch
                    {

                        return null;
                    }
                    _client.ResponseReceived += new System.EventHandler<ResponseMessage>(OnClientResponse);
                }
                // This first attempt uses the cached or newly connected client. An exception drops
                // it so that the block below reconnects.
                if (_client != null)
                {
                    try
                    {
                        ResponseMessage response = _client.SendMessage(request, timeout);
                        if (response == null) return null;
                        return response.Payload();
                    }
                    catch
                    {
                        try
                        {
                            _client.Close();
                        }
                        catch
                        {
                        }
                        _client = null;
                    }
                }

                // A second attempt runs only after the first client was discarded. If it throws as
                // well, control falls through to the cleanup below.
                if (_client == null)
                {
                    _client = new ProxyClient();
                    try
                    {
                        _client.Connect(_host, _port);
                    }
                    catch
                    {
                        return null;
                    }
                    _client.ResponseReceived += new System.EventHandler<ResponseMessage>(OnClientResponse);


                    try
                    {
                        ResponseMessage response = _client.SendMessage(request, timeout);
                        if (response == null) return null;
                        return response.Payload();
                    }
                    catch
                    {

                    }
                }

                // Cleanup after both attempts have failed. _client is left null so the next call
                // starts from a fresh connection.
                if (_client != null)
                {
                    try
                    {
                        _client.Close();
                    }
                    catch
                    {

                    }
                    _client = null;
                }
                return null;
            }

            /// <summary>
            /// Passes client responses on to ResponseReceived subscribers, with this channel as the
            /// sender instead of the inner client.
            /// </summary>
            private void OnClientResponse(object sender, ResponseMessage message)
            {
                if (ResponseReceived != null)
                    ResponseReceived(this, message);
            }

            /// <summary>
            /// Opens the connection ahead of time if none exists. A failure is swallowed and leaves
            /// _client null, so a later Exchange or Send will try again.
            /// </summary>
            public void Connect()
            {
                if (_client == null)
                {
                    try
                    {
                        // The client object and its connection come from one expression. If
                        // Connect throws, _client is not assigned and no handler is attached.
                        _client = new ProxyClient().Connect(_host, _port);
                        _client.ResponseReceived += new System.EventHandler<ResponseMessage>(OnClientResponse);
                    }
                    catch
                    {
                    }
                }
            }
            /// <summary>
            /// Unlike Exchange, this neither connects nor retries. It returns null when there is no
            /// client or when the receive throws, and the client is kept in either case.
            /// </summary>
            private ResponseMessage ReceiveMessage(int timeout)
            {

                if (_client != null)
                {
                    try
                    {
                        return _client.ReceiveMessage(timeout);
                    }
                    catch
                    {

                    }

                }
                return null;
            }
            /// <summary>
            /// A single send attempt on the current client. It does not reconnect, and it returns
            /// null on a missing client or an exception.
            /// </summary>
            private ResponseMessage SendMessage(byte[] data, int timeout)
            {

                if (_client != null)
                {
                    try
                    {
                        return _client.SendMessage(data, timeout);
                    }
                    catch
                    {
                    }

                }
                return null;
            }

            /// <summary>
            /// Closes and drops the client. Calling it again, or before any connection, does
            /// nothing.
            /// </summary>
            public void Close()
            {
                if (_client != null)
                {
                    try
                    {
                        _client.Close();
                    }
                    catch
                    {
                    }
                    _client = null;
                }

            }

            /// <summary>
            /// Follows the same connect, send, drop and retry-once pattern as Exchange, but without
            /// waiting for a reply. It returns true as soon as one ProxyClient.Send call completes
            /// without throwing.
            /// </summary>
            public bool Send(byte[] data)
            {
                if (_client == null)
                {
                    _client = new ProxyClient();
                    try
                    {
                        _client.Connect(_host, _port);
                    }
                    catch
                    {
                        return false;
                    }
                    _client.ResponseReceived += new System.EventHandler<ResponseMessage>(OnClientResponse);
                }
                if (_client != null)
                {
                    try
                    {
                        _client.Send(data);
                        return true;
                    }
                    catch
                    {
                        try
                        {
                            _client.Close();
                        }
                        catch
                        { }

                        _client = null;
                    }
                }

                if (_client == null)
                {
                    _client = new ProxyClient();
                    try
                    {
                        _client.Connect(_host, _port);
                    }
                    catch
                    {
                        return false;
                    }
                    _client.ResponseReceived += new System.EventHandler<ResponseMessage>(OnClientResponse);


                    try
                    {
                        _client.Send(data);
                        return true;
                    }
                    catch
                    {

                    }

                }
                if (_client != null)
                {
                    try
                    {
                        _client.Close();
                    }
                    catch
                    {
                    }
                    _client = null;
                }
                return false;
            }

            /// <summary>
            /// Closes the client at most once; _disposed makes repeated calls do nothing. The
            /// disposing argument does not change what happens.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    if (!_disposed)
                    {
                        if (_client != null)
                        {
                            try
                            {
                                _client.Close();
                            }
                            catch
                            {
                            }
                            _client = null;
                        }
                        _disposed = true;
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
        /// Listens on a local port through an AddressBinder and hands each incoming message to the
        /// _ProcTokenizer callback. The last exception text is stored on the binder so that
        /// LastError can return it.
        /// </summary>
        internal class EndpointMonitor : IDisposable
        {
            private EmbeddedLicenseProvider.AddressBinder _binder;
            private bool _reserved;
            /// <summary>
            /// Public callback run for each received message. When it is null, messages are
            /// dropped, and exceptions it throws are swallowed in HandleMessage.
            /// </summary>
            public Action<ResponseMessage> _ProcTokenizer;
            private bool _disposed;

            public static int ParsePort(string address)
            {
                // The length check is outside the try, so address must not be null.
                if (address.Length == 0) return 0;
                try
                {
                    string[] arrParm = address.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    return Convert.ToInt32(arrParm[arrParm.Length - 1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                }
                catch (Exception)
                {
                }
                return 0;
            }

            /// <summary>
            /// Keeps the text before the first ':', then the last '/'-separated segment of it. For
            /// example "h:80/x" gives "h", and "a/b:9" gives "b". If splitting leaves nothing, the
            /// caught exception gives "".
            /// </summary>
            public static string ExtractHost(string address)
            {
                if (address.Length == 0) return string.Empty;
                try
                {
                    // When the lower-cased address starts with the looked-up prefix, exactly 10
                    // characters are cut off, whatever that prefix's length is.
                    if (address.ToLower().StartsWith(LookupStrings.StringTable.LookupString(5954)))
                    {
                        address = address.Substring(10);
                    }


                    string[] arrParm = address.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    return arrParm[arrParm.Length - 1];
                }
                catch (Exception)
                {
                }
                return string.Empty;
            }

            /// <summary>
            /// Any previous binder is stopped and detached before a new one is created, so a
            /// monitor listens on one port at a time. It returns true only if binding succeeded and
            /// the handler was attached.
            /// </summary>
            public bool Open(int port)
            {
                if (_binder != null)
                {
                    Disconnect();
                }


                // The handler is attached after BindToPort succeeds. If binding throws, no handler
                // is attached and the failed binder stays in _binder, holding the error text for
                // LastError.
                try
                {
                    _binder = new EmbeddedLicenseProvider.AddressBinder();
                    _binder.BindToPort(port, true);
                    _binder.MessageReceived += new EventHandler<ResponseMessage>(HandleMessage);
                    return true;
                }
                catch (Exception ex)
                {
                    // If the AddressBinder constructor itself throws, _binder is null here and the
                    // error text is lost.
                    if (_binder != null)
                    {
                        _binder.m_BridgeRegistry = ex.ToString();
                    }
                }

                return false;
            }

            /// <summary>
            /// Returns the error text stored on the current binder, or "" when there is no binder,
            /// for example after Disconnect.
            /// </summary>
            public string LastError()
            {
                if (_binder != null)
                {
                    return _binder.m_BridgeRegistry;
                }

                return string.Empty;
            }


            /// <summary>
            /// Stops bindings with StopAll(false) but keeps the binder and its handler, unlike
            /// Disconnect. With no binder, the resulting exception is swallowed and nothing is
            /// recorded.
            /// </summary>
            public void Stop()
            {
                try
                {
                    _binder.StopAll(false);
                }
                catch (Exception ex)
                {
                    if (_binder != null)
                    {
                        _binder.m_BridgeRegistry = ex.ToString();
                    }
                }
            }


            /// <summary>
            /// Detaching the handler and stopping with StopAll(true) are attempted separately, so a
            /// failure in one does not skip the other. The binder is always dropped afterwards,
            /// which also discards its stored error text.
            /// </summary>
            public void Disconnect()
            {
                if (_binder == null) return;
                try
                {
                    _binder.MessageReceived -= HandleMessage;
                }
                catch (Exception ex)
                {
                    if (_binder != null)
                    {
                        _binder.m_BridgeRegistry = ex.ToString();
                    }
                }

                try
                {
                    _binder.StopAll(true);
                }
                catch (Exception ex)
                {
                    if (_binder != null)
                    {
                        _binder.m_BridgeRegistry = ex.ToString();
                    }
                }

                _binder = null;
            }

            /// <summary>
            /// Returns the binder's total binding count. A missing binder, or any exception, gives
            /// 0.
            /// </summary>
            public int PendingCount()
            {
                try
                {
                    return _binder.GetTotalBindingCount();
                }
                catch
                {
                }

                return 0;
            }

            /// <summary>
            /// Forwards each message to the callback. Exceptions are swallowed here, so a failing
            /// callback does not reach the binder's event raiser.
            /// </summary>
            private void HandleMessage(object sender, ResponseMessage message)
            {
                try
                {
                    if (_ProcTokenizer != null)
                    {
                        _ProcTokenizer(message);
                    }
                }
                catch { }

            }


            /// <summary>
            /// Runs Disconnect once; later calls do nothing because of _disposed.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    if (!_disposed)
                    {
                        Disconnect();
                        _disposed = true;

                    }
                }
                catch
                { }
            }

            public void Dispose()
            {
                Dispose(true);
            }
            public EndpointMonitor()
            {
                InitHelper.BootstrapHelper.EnsureInitialized();
            }
        }

        /// <summary>
        /// Pairs a received payload with the ReplySink that answers it. The payload array is stored
        /// as passed in, not copied.
        /// </summary>
        internal class ResponseMessage
        {
            private ReplySink _sink;
            private byte[] _payload;
            internal ResponseMessage(byte[] payload, ReplySink sink)
            {
                InitHelper.BootstrapHelper.EnsureInitialized();
                SetPayload(payload);
                _sink = sink;
            }
            public byte[] Payload()
            {
                return _payload;
            }
            private void SetPayload(byte[] payload)
            {
                _payload = payload;
            }
            /// <summary>
            /// Sends data back through the sink given at construction. A null sink makes this
            /// throw.
            /// </summary>
            public void Reply(byte[] data)
            {
                _sink.Reply(data);
            }
            public ReplySink Sink()
            {
                return _sink;
            }
        }

        internal partial class ClientSession
        {
            private EmbeddedLicenseProvider.ConnectionHandle callbackRegistry;
            private System.Collections.Generic.List<EmbeddedLicenseProvider.ReplySink>
                m_EventRegistry;
            private List<ReplySink> _AttrRegistry;
            private EmbeddedLicenseProvider.AddressBinder globalRegistry;
            private Thread m_RecordRegistry;
            private bool m_ManagerRegistry;
            private System.Net.IPAddress methodRegistry;
            private int predicateRegistry;
            private int m_BaseRegistry;


            /// <summary>
            /// Counts the entries in m_EventRegistry. The list must be assigned before this is
            /// called, or the Count access throws.
            /// </summary>
            public int MessageCount()
            {
                return m_EventRegistry.Count;
            }

        }
    }
}
