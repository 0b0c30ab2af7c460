/*
 * Gathers machine identifiers for the license provider: a network adapter address, board and disk
 * values, a disk value matched across two queries, a trailing name segment, and raw adapter bytes.
 * They are read from ManagementSearcher record sets selected by StringTable entries, from
 * NetworkInterface, and from GetAdaptersInfo. Most getters run once and cache their result in
 * static flag and value pairs, so a failed first attempt stays cached as an empty string or
 * fallback. GetNetworkMacId and GetFixedDiskSerial also add two-byte keys to shared collections,
 * and IsKnownHash finds a key only after GetFixedDiskSerial has added it. The nested
 * ResilientChannel wraps a TcpMessageClient with lazy connection and one reconnect-and-retry, and
 * MessageSubscription parses endpoint strings and starts a ListenerGroup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Threading;
using System.Runtime.InteropServices;
using System.Collections;
using System.Net.NetworkInformation;

namespace App.Network
{
    internal partial class MessagingLicense : LicenseProvider
    {
        private uint m_SetterDecorator = 1;

        public MessagingLicense()
        {
        }

        /// <summary>
        /// Returns the chosen adapter address as byte pairs joined by a separator, computing it
        /// only once because ruleDecorator is set after the first run. It takes the candidate list
        /// from one record query and the live adapters from NetworkInterface, and keeps the
        /// matching adapter with the lowest IPv4 index. If no adapter matches, or anything throws,
        /// the value comes from WUynt3oqcG instead.
        /// </summary>
        private static string GetNetworkMacId()
        {
            if (!ruleDecorator)
            {
                try
                {
                    List<string> publisher = new List<string>();

                    ManagementSearcher assembly = new ManagementSearcher(StringResources.StringTable.iBev22u43(2336), StringResources.StringTable.iBev22u43(2380), StringResources.StringTable.iBev22u43(2428));
                    foreach (IPropertyBag properties in assembly.owDtGLvqKI())
                    {
                        if (properties[StringResources.StringTable.iBev22u43(2544)] != null && properties[StringResources.StringTable.iBev22u43(2544)].ToString().Contains(StringResources.StringTable.iBev22u43(2570)) && properties[StringResources.StringTable.iBev22u43(2582)] != null)
                        {
                            string s = properties[StringResources.StringTable.iBev22u43(2582)].ToString().Replace(StringResources.StringTable.iBev22u43(2034), "");
                            publisher.Add(s);
                        }
                    }
                    string address = "";
                    // Starts at int.MaxValue so the first matching adapter always wins and later
                    // ones replace it only with a strictly lower IPv4 index.
                    int c = int.MaxValue;
                    string s2 = "";
                    foreach (NetworkInterface x in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        // Only the three Ethernet interface types that also support IPv4 are
                        // considered; wireless, loopback and tunnel adapters are skipped.
                        if (x.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                            x.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx ||
                            x.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
                        {
                            if (x.Supports(NetworkInterfaceComponent.IPv4))
                            {
                	            string ss = x.GetPhysicalAddress().ToString();
                                try
                                {
                                    // Every qualifying adapter, matched or not, gets a key in
                                    // _FilterDecorator. This inner try means a failure while
                                    // hashing one adapter skips only that adapter's key and leaves
                                    // the selection below untouched.
                                    if (ss != null && ss.Length > 0)
                                    {
                                        s2 = "";
                                        if (ss.Length > 0)
                                        {
                                            // Splits the hex into two-character pairs. For
                                            // "001122334455" the loop runs six times and gives
                                            // "00", "11", … "55" joined by entry 104. An odd
                                            // trailing digit is dropped because of the integer
                                            // division.
                                            for (int i = 0; i < ss.Length / 2; i++)
                                            {
                                                if (i > 0)
                                                {
                                                    s2 += StringResources.StringTable.iBev22u43(104);
                                                }
                                                s2 += ss.Substring(i * 2, 2);
                                            }

                                            // The key is built from bytes 3 and 11 of the array
                                            // LbbGQi8sc returns for the UTF-16 bytes of the
                                            // separated address, each formatted with entry 1786.
                                            // An array shorter than 12 bytes throws and is
                                            // swallowed by the catch below.
                                            byte[] bb = StringResources.StringTable.LbbGQi8sc(Encoding.Unicode.GetBytes(s2));

                                            string dd = bb[3].ToString(StringResources.StringTable.iBev22u43(1786));
                                            dd += bb[11].ToString(StringResources.StringTable.iBev22u43(1786));
                                            _FilterDecorator.Add(dd, dd);
                                        }
                                    }
                                }
                                catch { }
                                // The comparison uses the raw hex ss, not the separated s2. Among
                                // matches, the lowest index wins: with indexes 7 and 3 the address
                                // with index 3 is kept.
                                if (publisher.Contains(ss))
                                {
                                    IPv4InterfaceProperties p = x.GetIPProperties().GetIPv4Properties();
                       
                                    if (p != null)
                                    {
                                        if (p.Index < c)
                                        {
                                            c = p.Index;
                                            address = ss;
                                        }                                   
                                    }
                                }
                            }
                        }
                    }
                    s2 = "";
                    if (address.Length > 0)
                    {
                        for (int i = 0; i < address.Length / 2; i++)
                        {
                            if (i > 0)
                            {
                                s2 += StringResources.StringTable.iBev22u43(104);
                            }
                            s2 += address.Substring(i * 2, 2);
                        }
                        _SchemaDecorator = s2;
                    }
                    else
                    {
                        _SchemaDecorator = WUynt3oqcG();
                    }
                }
                catch
                {
                    _SchemaDecorator = WUynt3oqcG();
                }
                // The flag is set even after the catch path, so a failed detection is never
                // retried in this process.
                ruleDecorator = true;
                if (_SchemaDecorator == string.Empty)
                    _SchemaDecorator = "";
            }
            return _SchemaDecorator;
        }

        /// <summary>
        /// Runs the query and returns the string form of property s from the first record where
        /// reading it succeeds. A record where the property is missing or null throws on ToString
        /// and is skipped. An empty string means no record produced a value or the query itself
        /// failed.
        /// </summary>
        internal static string QueryFirstValue(string scopeQuery, string s)
        {
            string callStack = "";
            try
            {
                ManagementSearcher j = new ManagementSearcher(scopeQuery);          
                foreach (IPropertyBag prop in j.owDtGLvqKI())
                {	            
                    if (callStack == "")
                    {
                        try
                        {
                            callStack = prop[s].ToString();
                            break;
                        }
                        catch
                        {
                            callStack = "";
                        }
                    }
                }
            }
            catch
            {
                callStack = "";
            }
            return callStack;
        }

        /// <summary>
        /// Same first-value scan as QueryFirstValue but over a result set the caller already holds,
        /// so one query can serve several property reads. Each call enumerates moc again from the
        /// start.
        /// </summary>
        internal static string GetFirstValue(ManagementRecords moc, string s)
        {
            string callStack = "";
            try
            {
                foreach (IPropertyBag prop in moc)
                {
                    if (callStack == "")
                    {
                        try
                        {
                            callStack = prop[s].ToString();
                            break;
                        }
                        catch
                        {
                            callStack = "";
                        }
                    }
                }
            }
            catch
            {
                callStack = "";
            }
            return callStack;
        }

        /// <summary>
        /// Exceptions from the searcher are not caught here; callers such as GetBoardSerial wrap
        /// this in their own try.
        /// </summary>
        internal static ManagementRecords RunQuery(string scopeQuery)
        {
            ManagementSearcher j = new ManagementSearcher(scopeQuery);
            return j.owDtGLvqKI();
        }

        /// <summary>
        /// Concatenates the first values of four properties from one query result, with no
        /// separators. A property with no value adds nothing, so the result can be a partial
        /// concatenation.
        /// </summary>
        private static string GetBoardSerial()
        {
            if (!m_MerchantDecorator)
            {
                try
                {
                    // The flag is set before the query runs, so an exception caches the empty
                    // string and the query is never repeated.
                    m_MerchantDecorator = true;
                    ManagementRecords moc = RunQuery(StringResources.StringTable.iBev22u43(2606));
                    _DatabaseDecorator = GetFirstValue(moc, StringResources.StringTable.iBev22u43(2152)) +
                                           GetFirstValue(moc, StringResources.StringTable.iBev22u43(2630)) +
                                           GetFirstValue(moc, StringResources.StringTable.iBev22u43(2668)) +
	                                       GetFirstValue(moc, StringResources.StringTable.iBev22u43(2694));
                }
                catch
                {
                    _DatabaseDecorator = "";
                }
            }
            return _DatabaseDecorator;
        }

        /// <summary>
        /// Caches the first value of property 2180 from query 2712. QueryFirstValue already
        /// swallows its own errors, so the catch here mostly guards the table lookups.
        /// </summary>
        private static string GetDiskSerial()
        {
            if (!_TestsDecorator)
            {
                try
                {
		            _TestsDecorator = true;
                    queueDecorator = QueryFirstValue(StringResources.StringTable.iBev22u43(2712), StringResources.StringTable.iBev22u43(2180));
                }
                catch
                {
                    queueDecorator = "";
                }
            }
            return queueDecorator;
        }

        /// <summary>
        /// Walks two queries: the first gives the keys (entry 2820) of records whose entry 2840 is
        /// present and is neither entry 2870 nor entry 2880. The second is scanned for the first
        /// record whose entry 2962 equals one of those keys and that has a usable entry 2180. The
        /// trimmed value is cached and returned.
        /// </summary>
        private static string GetUuid()
        {
            // The cached value is returned even when it is empty, so an unsuccessful first call is
            // never repeated.
            if (_AnnotationDecorator) return productDecorator;
            _AnnotationDecorator = true;
            productDecorator = "";
            try
            {
                ArrayList c = new ArrayList();
                ManagementSearcher j = new ManagementSearcher(StringResources.StringTable.iBev22u43(2758));
                foreach (IPropertyBag prop in j.owDtGLvqKI())
                {
                    if (prop[StringResources.StringTable.iBev22u43(2820)] != null &&
                        prop[StringResources.StringTable.iBev22u43(2840)] != null &&
                        prop[StringResources.StringTable.iBev22u43(2840)].ToString() != StringResources.StringTable.iBev22u43(2870) &&
                        prop[StringResources.StringTable.iBev22u43(2840)].ToString() != StringResources.StringTable.iBev22u43(2880))
                    {
                        c.Add(prop[StringResources.StringTable.iBev22u43(2820)].ToString());
                    }
                }
                ManagementSearcher assembly = new ManagementSearcher(StringResources.StringTable.iBev22u43(2892));
                ManagementRecords publicKeyToken = assembly.owDtGLvqKI();
                foreach (string s in c)
                {
                    foreach (IPropertyBag prop2 in publicKeyToken)
                    {
                        if (prop2[StringResources.StringTable.iBev22u43(2962)] != null &&
                            prop2[StringResources.StringTable.iBev22u43(2962)].ToString() == s &&
                            prop2[StringResources.StringTable.iBev22u43(2180)] != null)
                        {
                            object obj = prop2[StringResources.StringTable.iBev22u43(2180)];
                            // A value that is empty or starts with character 0x1f ends the scan
                            // for this key only; the outer loop moves on to the next key.
                            if (obj == null ||
                                obj.ToString() == string.Empty ||
                                obj.ToString()[0] == Convert.ToChar(0x1f))
                            {
                                break;
                            }
                            productDecorator = obj.ToString().Trim();
                            return productDecorator;
                        }
                    }
                }
            }
            catch
            {
                productDecorator = "";
            }
            return "";
        }

        /// <summary>
        /// Looks up a two-byte key in m_AttributeDecorator. That collection is filled only by
        /// GetFixedDiskSerial, so this returns false for every input until that method has run.
        /// </summary>
        internal static bool IsKnownHash(string s)
        {
            if (m_AttributeDecorator.Contains(s))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a constant; no state is read. The same holds for the next five methods, which
        /// alternate true and false.
        /// </summary>
        internal static bool ExcludeList()
        {
            return true;
        }

        internal static bool CancelList()
        {
            return false;
        }

        internal static bool VisitList()
        {
            return true;
        }

        internal static bool QueryList()
        {
            return false;
        }

        internal static bool DefineList()
        {
            return true;
        }

        internal static bool ChangeList()
        {
            return false;
        }

        /// <summary>
        /// Runs the same record filter as GetUuid but also records, for every key, its trimmed
        /// entry 2180 value and whether the record is excluded. It then walks the second query.
        /// Each key that matches a record gets a two-byte entry in m_AttributeDecorator, and the
        /// first match that is not excluded becomes the cached result.
        /// </summary>
        private static string GetFixedDiskSerial()
        {
            if (_OrderDecorator) return _RepositoryDecorator;
            _OrderDecorator = true;
            _RepositoryDecorator = "";
            bool l = false;
            try
            {
                ArrayList am = new ArrayList();
                Dictionary<string, string> dic = new Dictionary<string, string>();
                ManagementSearcher j = new ManagementSearcher(StringResources.StringTable.iBev22u43(2758));
                Hashtable hashtable = new Hashtable();
                foreach (IPropertyBag prop in j.owDtGLvqKI())
                {
                    if (prop[StringResources.StringTable.iBev22u43(2820)] != null &&
                        prop[StringResources.StringTable.iBev22u43(2840)] != null &&
                        prop[StringResources.StringTable.iBev22u43(2840)].ToString() != StringResources.StringTable.iBev22u43(2870) &&
                        prop[StringResources.StringTable.iBev22u43(2840)].ToString() != StringResources.StringTable.iBev22u43(2880))
                    {
                        bool b = true;
                        // A record is excluded when its entry 2972 equals entry 2994, or when its
                        // upper-cased entry 2972 contains entry 3028 or entry 3052.
                        if (prop[StringResources.StringTable.iBev22u43(2972)] != null && prop[StringResources.StringTable.iBev22u43(2972)].ToString() == StringResources.StringTable.iBev22u43(2994))
                        {
                            b = false;
                        }
                        if (b && prop[StringResources.StringTable.iBev22u43(2972)] != null)
                        {
                            string s = prop[StringResources.StringTable.iBev22u43(2972)].ToString().ToUpper();
                            if (s.IndexOf(StringResources.StringTable.iBev22u43(3028)) >= 0 || s.IndexOf(StringResources.StringTable.iBev22u43(3052)) >= 0)
                            {
                                b = false;
                            }
                        }
                        // Every filtered key is kept in order in am, including keys with no value.
                        // Keys without a value are later skipped because dic lacks them.
                        am.Add(prop[StringResources.StringTable.iBev22u43(2820)].ToString());
                        if (prop[StringResources.StringTable.iBev22u43(2180)] != null && prop[StringResources.StringTable.iBev22u43(2180)].ToString().Trim().Length > 0)
                        {
                            dic[prop[StringResources.StringTable.iBev22u43(2820)].ToString()] = prop[StringResources.StringTable.iBev22u43(2180)].ToString().Trim();
                            if (!b)
                            {
                                // Only excluded records that also have a value go into hashtable.
                                // Hashtable.Add throws on a repeated key, and that exception is
                                // taken by the outer catch, which stops both loops.
                                hashtable.Add(prop[StringResources.StringTable.iBev22u43(2820)].ToString(), prop[StringResources.StringTable.iBev22u43(2820)].ToString());
                            }
                        }
                    }
                }
                ManagementSearcher assembly = new ManagementSearcher(StringResources.StringTable.iBev22u43(2892));
                ManagementRecords publicKeyToken = assembly.owDtGLvqKI();
                foreach (string s in am)
                {
                    foreach (IPropertyBag prop2 in publicKeyToken)
                    {
                        if (prop2[StringResources.StringTable.iBev22u43(2962)] != null)
                        {
                            string s2 = prop2[StringResources.StringTable.iBev22u43(2962)].ToString();
                            // The same key can match several records in the second query. Each
                            // match computes and adds the same key again.
                            if (s2 == s && dic.ContainsKey(s2))
                            {
                                // Same key scheme as GetNetworkMacId: bytes 3 and 11 of the
                                // LbbGQi8sc result over the UTF-16 bytes of the value, each
                                // formatted with entry 1786.
                                byte[] bb = StringResources.StringTable.LbbGQi8sc(Encoding.Unicode.GetBytes(dic[s2]));
                                string dd = bb[3].ToString(StringResources.StringTable.iBev22u43(1786));
                                dd += bb[11].ToString(StringResources.StringTable.iBev22u43(1786));

                                m_AttributeDecorator.Add(dd, dd);
                                // l makes the first non-excluded match final; later matches still
                                // add their keys but leave _RepositoryDecorator alone.
                                if (!l && !hashtable.ContainsKey(s2))
                                {
		                            l = true;
                                    _RepositoryDecorator = dic[s2];
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            if (l) return _RepositoryDecorator;
            return "";
        }

        /// <summary>
        /// Reads the same record set as the disk getters. It takes the first record whose property
        /// entry 3074 has a value that does not contain entry 3100, and whose entry 2840 is neither
        /// entry 2870 nor entry 2880. The cached result is the part after the last backslash of
        /// that value.
        /// </summary>
        private static string GetDefaultPrinter()
        {
            if (!m_DispatcherDecorator)
            {
                // Set before the work, so the result, empty or not, is computed at most once.
                m_DispatcherDecorator = true;
                try
                {
                    string p = string.Empty;

                    ManagementSearcher j = new ManagementSearcher(StringResources.StringTable.iBev22u43(2758));
                    foreach (IPropertyBag prop in j.owDtGLvqKI())
                    {
                        // Failures while reading one record are swallowed so the scan goes on with
                        // the next record.
                        try
                        {
                            if (p == string.Empty)
                            {
                                if (prop.Properties[StringResources.StringTable.iBev22u43(3074)] != null && prop.Properties[StringResources.StringTable.iBev22u43(3074)].HuXtMBODEg() != null)
                                {
                                    p = prop.Properties[StringResources.StringTable.iBev22u43(3074)].HuXtMBODEg().ToString();
                                    if (p.Length > 0)
                                    {
                                        if(p.IndexOf(StringResources.StringTable.iBev22u43(3100)) >=0 )
                                        {
                                            p = "";
                                        }
                                    }
                    
                                    if (prop.Properties[StringResources.StringTable.iBev22u43(2840)] != null && prop.Properties[StringResources.StringTable.iBev22u43(2840)].HuXtMBODEg() != null)
                                    {
                                        if (prop.Properties[StringResources.StringTable.iBev22u43(2840)].HuXtMBODEg().ToString() == StringResources.StringTable.iBev22u43(2870))
                                        {
                                            p = "";
                                        }
                                        if (prop.Properties[StringResources.StringTable.iBev22u43(2840)].HuXtMBODEg().ToString() == StringResources.StringTable.iBev22u43(2880))
                                        {
                                            p = "";
                
                                        }
                                    }
                    
      
                                    // A rejected value is cleared and the loop goes on; a
                                    // surviving non-empty value ends the scan.
                                    if (p.Length == 0)
                                    {
                                        p = string.Empty;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (p == string.Empty)
                    {
                        p = "";
                    }
                    m_PrinterDecorator = p;
                    if (m_PrinterDecorator.Length > 0)
                    {
                        // Keeps only the last backslash-separated segment: "A\B\C" becomes "C",
                        // and a value with no backslash is kept whole.
                        string[] namesp = m_PrinterDecorator.Split(new char[] { '\\' });
                        m_PrinterDecorator = namesp[namesp.Length - 1];
                    }
                }
                catch
                {
                    m_PrinterDecorator = "";
                }

            }
	        return m_PrinterDecorator;
        }

        /// <summary>
        /// Returns the first bytes of the first adapter record from GetAdaptersInfo as concatenated
        /// hex, or an empty string on any failure. The count of bytes comes from m_ItemPrototype,
        /// and each byte is formatted with entry 1786. Only the first structure in the buffer is
        /// read. The result is not cached, so each call queries again.
        /// </summary>
        internal static string GetAdapterBytesHex()
        {
            string s = string.Empty;
            try
            {
                // The first call uses a buffer the size of one structure. size is passed by
                // reference so the call can write back the size it needs.
                long size = Marshal.SizeOf(typeof(AdapterInfoBuffer));
	            IntPtr p = Marshal.AllocHGlobal(new IntPtr(size));
                int i = GetAdaptersInfo(p, ref size);
                // On status 111 the buffer is grown to the size written back and the call is
                // repeated once. Any other non-zero status skips straight to freeing the buffer.
                if (i == 111)
                {
                    p = Marshal.ReAllocHGlobal(p, new IntPtr(size));
		            i = GetAdaptersInfo(p, ref size);
                }
                if (i == 0)
                {
		            AdapterInfoBuffer bi = (AdapterInfoBuffer)Marshal.PtrToStructure(p, typeof(AdapterInfoBuffer));
		            for (int j = 0; j < (long)bi.m_ItemPrototype; j++)
		            {
			            s += bi.bridgePrototype[j].ToString(StringResources.StringTable.iBev22u43(1786));
		            }
		            Marshal.FreeHGlobal(p);
                }
                else
                {
		            Marshal.FreeHGlobal(p);
                }
            }
            catch
            {
            }
            if (s == string.Empty)
            {
                s = "";
            }
            return s;
        }

        /// <summary>
        /// Keeps one lazily created TcpMessageClient for the endpoint given to the constructor. It
        /// forwards that client's messages through its own MessageReceived event, with the channel
        /// as sender. Failed operations close and drop the client so the next call reconnects.
        /// </summary>
        internal class ResilientChannel : IDisposable
        {
            private string paramsDecorator;
            private int m_TagDecorator;
            private TcpMessageClient _ComposerDecorator = null;
            private EventHandler<ChangeEventArgs> m_ObjectDecorator = null;

       
            /// <summary>
            /// The add and remove accessors swap the delegate with Interlocked.CompareExchange in a
            /// loop. If another thread changes the handler list between the read and the swap, the
            /// loop retries with the new list instead of losing either change.
            /// </summary>
            public event EventHandler<ChangeEventArgs> MessageReceived
            {
                add
                {
                    EventHandler<ChangeEventArgs> handler2;
                    EventHandler<ChangeEventArgs> item = m_ObjectDecorator;
                    do
                    {
                        handler2 = item;
                        EventHandler<ChangeEventArgs> value2 = (EventHandler<ChangeEventArgs>)Delegate.Combine(handler2, value);
                        item = Interlocked.CompareExchange(ref m_ObjectDecorator, value2, handler2);
                    }
                    while (item != handler2);
                }
                remove
                {
                    EventHandler<ChangeEventArgs> handler2;
                    EventHandler<ChangeEventArgs> item = m_ObjectDecorator;
                    do
                    {
                        handler2 = item;
                        EventHandler<ChangeEventArgs> value2 = (EventHandler<ChangeEventArgs>)Delegate.Remove(handler2, value);
                        item = Interlocked.CompareExchange(ref m_ObjectDecorator, value2, handler2);
                    }
                    while (item != handler2);
                }
            }

            private bool m_ItemDecorator = false;

            /// <summary>
            /// l and s are stored and passed unchanged to every TcpMessageClient.Connect call; no
            /// connection is made here.
            /// </summary>
            public ResilientChannel(string l, int s)
            {
                paramsDecorator = l;
                m_TagDecorator = s;
                _ComposerDecorator = null;
            }

            /// <summary>
            /// Sends l and returns the payload of the reply, or null. A send failure closes the
            /// client, reconnects once and sends once more. If that also fails, the client is
            /// closed and dropped and null is returned. A null reply returns null at once, with no
            /// retry and the connection kept.
            /// </summary>
            public byte[] Exchange(byte[] l, int s)
            {
                if (_ComposerDecorator == null)
                {
                    _ComposerDecorator = new TcpMessageClient();
                    try
                    {
                        _ComposerDecorator.Connect(paramsDecorator, m_TagDecorator);
                    }
                    catch
                    {
                        return null;
                    }
                    // The handler is attached only after Connect succeeds, so each new client gets
                    // one subscription.
                    _ComposerDecorator.MessageReceived += new EventHandler<ChangeEventArgs>(OnComposerMessage);
                }
                if (_ComposerDecorator != null)
                {
                    try
                    {
                        ChangeEventArgs e = _ComposerDecorator.SendAndWait(l, s);
                        if (e == null)
                        {
                            return null;
                        }
                        return e.GetPayload();
                    }

                    catch
                    {
                        try
                        {
                            _ComposerDecorator.Close();
                        }
                        catch
                        {
                        }
                        _ComposerDecorator = null;
                    }
                }
                // Reached only after the first send threw and the client was dropped; this is the
                // single retry path.
                if (_ComposerDecorator == null)
                {
                    _ComposerDecorator = new TcpMessageClient();
                    try
                    {
                        _ComposerDecorator.Connect(paramsDecorator, m_TagDecorator);
                    }
                    catch
                    {
                        return null;
                    }
                    _ComposerDecorator.MessageReceived += new EventHandler<ChangeEventArgs>(OnComposerMessage);
                    try
                    {
                        ChangeEventArgs e = _ComposerDecorator.SendAndWait(l, s);
                        if (e == null)
                        {
                            return null;
                        }
                        return e.GetPayload();
                    }
                    catch
                    {

                    }
                }
                // Both attempts failed, so the client is dropped and the next call starts with a
                // fresh connection.
                if (_ComposerDecorator != null)
                {
                    try
                    {
                        _ComposerDecorator.Close();
                    }
                    catch
                    {
                    }
                    _ComposerDecorator = null;
                }
                return null;
            }

            /// <summary>
            /// Passes messages from the client on to subscribers, with the channel rather than the
            /// client as sender.
            /// </summary>
            private void OnComposerMessage(object sender, ChangeEventArgs e)
            {
                if (m_ObjectDecorator != null)
                {
                    m_ObjectDecorator(this, e);
                }
            }

            /// <summary>
            /// Uses the client returned by Connect, so if Connect throws the field stays null and
            /// the next Exchange or TrySend connects again. Errors are swallowed.
            /// </summary>
            public void Connect()
            {
                if (_ComposerDecorator == null)
                {
                    try
                    {
                        _ComposerDecorator = new TcpMessageClient().Connect(paramsDecorator, m_TagDecorator);
                        _ComposerDecorator.MessageReceived += new EventHandler<ChangeEventArgs>(OnComposerMessage);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Waits on the current client only; it neither connects nor reconnects, and returns
            /// null when there is no client or the wait throws.
            /// </summary>
            private ChangeEventArgs ReadMessage(int l)
            {
                if (_ComposerDecorator != null)
                {
                    try
                    {
                        return _ComposerDecorator.WaitForMessage(l);
                    }
                    catch
                    {
                    }
                }
                return null;
            }

            /// <summary>
            /// Single send-and-wait with no connect or retry, unlike Exchange. A failure returns
            /// null but leaves the client in place.
            /// </summary>
            private ChangeEventArgs ComposeMessage(byte[] l, int s)
            {
                if (_ComposerDecorator != null)
                {
                    try
                    {
                        return _ComposerDecorator.SendAndWait(l, s);
                    }
                    catch
                    {
                    }
                }
                return null;
            }

            /// <summary>
            /// Closes and drops the client; the next Exchange or TrySend opens a new connection.
            /// </summary>
            public void Reset4()
            {
                if (_ComposerDecorator != null)
                {
                    try
                    {
                        _ComposerDecorator.Close();
                    }
                    catch
                    {
                    }
                    _ComposerDecorator = null;
                }
            }

            /// <summary>
            /// Same connect, retry-once and drop pattern as Exchange, but with a one-way Send that
            /// gives true as soon as a send completes without throwing.
            /// </summary>
            public bool TrySend(byte[] l)
            {
                if (_ComposerDecorator == null)
                {
                    _ComposerDecorator = new TcpMessageClient();
                    try
                    {
                        _ComposerDecorator.Connect(paramsDecorator, m_TagDecorator);
                    }
                    catch
                    {
                        return false;
                    }
                    _ComposerDecorator.MessageReceived += new EventHandler<ChangeEventArgs>(OnComposerMessage);
                }
                if (_ComposerDecorator != null)
                {
                    try
                    {
                        _ComposerDecorator.Send(l); return true;
                    }
                    catch
                    {
                        try
                        {
                            _ComposerDecorator.Close();
                        }
                        catch
                        {
                        }
                        _ComposerDecorator = null;
                    }
                }
                if (_ComposerDecorator == null)
                {
                    _ComposerDecorator = new TcpMessageClient();
                    try
                    {
                        _ComposerDecorator.Connect(paramsDecorator, m_TagDecorator);
                    }
                    catch
                    {
                        return false;
                    }
                    _ComposerDecorator.MessageReceived += new EventHandler<ChangeEventArgs>(OnComposerMessage);
                    try
                    {
                        _ComposerDecorator.Send(l); return true;
                    }
                    catch
                    {

                    }
                }
                if (_ComposerDecorator != null)
                {
                    try
                    {
                        _ComposerDecorator.Close();
                    }
                    catch
                    {
                    }
                    _ComposerDecorator = null;
                }
                return false;
            }

            /// <summary>
            /// Closes the client at most once, guarded by m_ItemDecorator. The argument is not
            /// read, and all errors are swallowed.
            /// </summary>
            protected virtual void Dispose(bool l)
            {
                try
                {
                    if (!m_ItemDecorator)
                    {
                        if (_ComposerDecorator != null)
                        {
                            try
                            {
                                _ComposerDecorator.Close();
                            }
                            catch
                            {
                            }
                            _ComposerDecorator = null;
                        }
                        m_ItemDecorator = true;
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

        internal partial class MessageSubscription : IDisposable
        {
            private ListenerGroup m_BridgeDecorator = null;

            private bool poolDecorator = false;

            public Action<ChangeEventArgs> managerDecorator = null;

            public static int ParsePort(string l)
            {
                if (l.Length == 0)
                {
                    return 0;
                }
                try
                {
                    string[] s = l.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    return Convert.ToInt32(s[s.Length - 1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                }
                catch
                {
                    return 0;
                }
            }

            /// <summary>
            /// Takes the text before the first colon and returns its last slash-separated segment:
            /// "host:8080" gives "host", and "a/b:1" gives "b". When the lower-cased input starts
            /// with entry 3118, the first 10 characters are removed first. Failures return an empty
            /// string.
            /// </summary>
            public static string ParseHost(string l)
            {
                if (l.Length == 0)
                {
                    return string.Empty;
                }
                try
                {
                    if (l.ToLower().StartsWith(StringResources.StringTable.iBev22u43(3118)))
                    {
                        l = l.Substring(10);
                    }
                    string[] s = l.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    return s[s.Length - 1];
                }
                catch
                {
                    return string.Empty;
                }
            }

            private bool _IndexerDecorator = false;

            /// <summary>
            /// Replaces any existing listener group (after calling WLpiNow4cW on it) with a new one
            /// started on l. The handler is attached after Start returns. On failure the exception
            /// text is stored on the new group and false is returned.
            /// </summary>
            public bool ConnectPipe(int l)
            {
                if (m_BridgeDecorator != null)
                {
                    WLpiNow4cW();
                }
                try
                {
                    m_BridgeDecorator = new ListenerGroup();
                    m_BridgeDecorator.Start(l, true);
                    m_BridgeDecorator.ConfigChanged += new EventHandler<ChangeEventArgs>(OnMessageReceived);
                    return true;
                }
                catch (Exception ee)
                {
                    if (m_BridgeDecorator != null)
                    {
                        m_BridgeDecorator.m_ExceptionModel = ee.ToString();
                    }
                    return false;
                }
            }
        }
    }
}
