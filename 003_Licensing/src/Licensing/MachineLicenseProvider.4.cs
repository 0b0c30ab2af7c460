/*
 * Collects machine-identity strings for licensing and wraps small network sessions and listeners.
 * ResolveMacAddress runs two WMI queries once, pairs entries of the first with entries of the
 * second by a shared key, and adds a short hashed tag per match to m_RegistryIdentifier; it caches
 * a primary value in m_SchemaIdentifier and a secondary one in workerIdentifier. GetMacAddress
 * prefers the secondary value, GetAdapterName caches one adapter property, and ReadAdapterAddress
 * reads bytes through GetAdaptersInfo. AdapterProbe lazily opens a SessionProxy and rebuilds it
 * once after a failure, while EndpointMonitor owns a ListenerGroup and passes each received
 * ProbeResponse to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
namespace Licensing
{
    internal partial class MachineLicenseProvider: LicenseProvider
    {
                 /// <summary>
                 /// Computes the machine values only on the first call and caches them in static
                 /// fields. Later calls return m_SchemaIdentifier without querying again, even if
                 /// the first attempt failed or found nothing.
                 /// </summary>
                 static private string ResolveMacAddress()
                 {
                     if (_MappingIdentifier)
        {
            return m_SchemaIdentifier;
        }
                     // The flag is set before any query runs, so a query that throws is never
                     // retried and the cached empty value stays.
                     _MappingIdentifier = true;
                     m_SchemaIdentifier = "";
                     // These two flags make each pass keep only its first eligible match. Later
                     // matches still add tags but do not replace the chosen value.
                     bool peerIdentifierArrInd = false;
            bool nodeIdentifierArrInd = false;
                     try
                     {
                         // Both query results are enumerated twice, once per pass, so each query
                         // runs only once.
                         WmiQuery searcher1 = new WmiQuery(LicenseHelpers.StringResources.GetString(3288));
                         PropertyCollectionBase queryCollection1 = searcher1.ExecuteQuery();
                         WmiQuery searcher2 = new WmiQuery(LicenseHelpers.StringResources.GetString(3422));
                         PropertyCollectionBase queryCollection2 = searcher2.ExecuteQuery();
                         // arrayList1 keeps every qualifying key in query order and may hold
                         // duplicates. optionTable maps a key to its trimmed value, and a later
                         // entry overwrites an earlier one. hashtable marks keys that may add tags
                         // but must not become the primary value.
                         ArrayList arrayList1 = new ArrayList();
                         Dictionary<string, string> optionTable = new Dictionary<string, string>();
                         Hashtable hashtable = new Hashtable();                        
                         foreach (ILicenseNode mo in queryCollection1)
                         {
                             // An entry qualifies only when its key property is present and a
                             // second property is present and differs from both excluded resource
                             // values.
                             if (mo[LicenseHelpers.StringResources.GetString(3350)] != null && mo[LicenseHelpers.StringResources.GetString(3370)] != null && mo[LicenseHelpers.StringResources.GetString(3370)].ToString() != LicenseHelpers.StringResources.GetString(3400) && mo[LicenseHelpers.StringResources.GetString(3370)].ToString() != LicenseHelpers.StringResources.GetString(3410))
                             {
                                 // An entry starts out eligible. It loses eligibility when a
                                 // property equals a given resource value, or when that property,
                                 // upper-cased, contains either of two resource substrings.
                                 bool physicalConnectorArrInd = true;
                                 if (mo[LicenseHelpers.StringResources.GetString(3502)] != null && mo[LicenseHelpers.StringResources.GetString(3502)].ToString() == LicenseHelpers.StringResources.GetString(3524))
                                 {
                                     physicalConnectorArrInd = false;
                                 }
                                 if (physicalConnectorArrInd && mo[LicenseHelpers.StringResources.GetString(3502)] != null)
                                 {
                                     string connectionNameStr = mo[LicenseHelpers.StringResources.GetString(3502)].ToString().ToUpper();
                                     if (connectionNameStr.IndexOf(LicenseHelpers.StringResources.GetString(3558)) >= 0 || connectionNameStr.IndexOf(LicenseHelpers.StringResources.GetString(3582)) >= 0)
                                     {
                                         physicalConnectorArrInd = false;
                                     }
                                 }
                                 // The key is recorded even when the value property is empty. The
                                 // pairing loop then skips such keys through the ContainsKey test.
                                 arrayList1.Add(mo[LicenseHelpers.StringResources.GetString(3350)].ToString());
                                 if (mo[LicenseHelpers.StringResources.GetString(2696)] != null && mo[LicenseHelpers.StringResources.GetString(2696)].ToString().Trim().Length > 0)
                                 {
                                     optionTable[mo[LicenseHelpers.StringResources.GetString(3350)].ToString()] = mo[LicenseHelpers.StringResources.GetString(2696)].ToString().Trim();
                                     if (!physicalConnectorArrInd)
                                     {
                                         // Hashtable.Add throws on a repeated key. The outer catch
                                         // then ends the whole resolution and keeps only what was
                                         // stored before.
                                         hashtable.Add(mo[LicenseHelpers.StringResources.GetString(3350)].ToString(), mo[LicenseHelpers.StringResources.GetString(3350)].ToString());
                                     }
                                 }
                             }
                         }
                         // Every key is compared with every entry of the second query, so a key
                         // listed twice is matched and tagged twice.
                         foreach (string str5 in arrayList1)
                         {
                             foreach (ILicenseNode mo in queryCollection2)
                             {
                                 if (mo[LicenseHelpers.StringResources.GetString(3492)] != null)
                                 {
                                     string id = mo[LicenseHelpers.StringResources.GetString(3492)].ToString();
                                     if (id == str5 && optionTable.ContainsKey(id))
                                     {
                                         // The tag is made by hashing the UTF-16 bytes of the
                                         // value and formatting bytes 3 and 11 with a resource
                                         // format string, so the hash must be at least 12 bytes
                                         // long. For example, a value always yields the same
                                         // two-byte tag whichever pass finds it.
                                         byte[] btechMajorArrInd = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(optionTable[id]));
                                         string light = btechMajorArrInd[3].ToString(LicenseHelpers.StringResources.GetString(2132));
                                         light += btechMajorArrInd[11].ToString(LicenseHelpers.StringResources.GetString(2132));
                                         // This pass adds the tag directly. The second pass checks
                                         // ContainsKey first because the same tag may already be
                                         // present from here.
                                         m_RegistryIdentifier.Add(light, light);
                                         // The primary value is the first match, in key order,
                                         // whose key is not in hashtable. For example, if keys A
                                         // and B both match and A is marked, B's value is chosen.
                                         if (!peerIdentifierArrInd && !hashtable.ContainsKey(id))
                                         {
                                             peerIdentifierArrInd = true;
                                             m_SchemaIdentifier = optionTable[id];
                                         }
                                     }
                                 }
                             }
                         }                        
                         // The second pass repeats the first pass with different property names.
                         // Its first unmarked match goes to workerIdentifier instead of
                         // m_SchemaIdentifier.
                         ArrayList arrayList2 = new ArrayList();
                         Dictionary<string, string> nodeTable = new Dictionary<string, string>();
                         Hashtable hashtable2 = new Hashtable();
                         foreach (ILicenseNode mo in queryCollection1)
                         {
                             if (mo[LicenseHelpers.StringResources.GetString(3604)] != null && mo[LicenseHelpers.StringResources.GetString(3634)] != null && mo[LicenseHelpers.StringResources.GetString(3634)].ToString() != LicenseHelpers.StringResources.GetString(3400) && mo[LicenseHelpers.StringResources.GetString(3634)].ToString() != LicenseHelpers.StringResources.GetString(3410))
                             {
                                 bool secondaryPhysicalArrInd = true;
                                 if (mo[LicenseHelpers.StringResources.GetString(3674)] != null && mo[LicenseHelpers.StringResources.GetString(3674)].ToString() == LicenseHelpers.StringResources.GetString(3524))
                                 {
                                     secondaryPhysicalArrInd = false;
                                 }
                                 if (secondaryPhysicalArrInd && mo[LicenseHelpers.StringResources.GetString(3674)] != null)
                                 {
                                     string globalArrInd = mo[LicenseHelpers.StringResources.GetString(3674)].ToString().ToUpper();
                                     if (globalArrInd.IndexOf(LicenseHelpers.StringResources.GetString(3558)) >= 0 || globalArrInd.IndexOf(LicenseHelpers.StringResources.GetString(3582)) >= 0)
                                     {
                                         secondaryPhysicalArrInd = false;
                                     }
                                 }
                                 arrayList2.Add(mo[LicenseHelpers.StringResources.GetString(3604)].ToString());
                                 if (mo[LicenseHelpers.StringResources.GetString(3706)] != null && mo[LicenseHelpers.StringResources.GetString(3706)].ToString().Trim().Length > 0)
                                 {
                                     nodeTable[mo[LicenseHelpers.StringResources.GetString(3604)].ToString()] = mo[LicenseHelpers.StringResources.GetString(3706)].ToString().Trim();
                                     if (!secondaryPhysicalArrInd)
                                     {
                                         hashtable2.Add(mo[LicenseHelpers.StringResources.GetString(3604)].ToString(), mo[LicenseHelpers.StringResources.GetString(3604)].ToString());
                                     }
                                 }
                             }
                         }
                         foreach (string str5 in arrayList2)
                         {
                             foreach (ILicenseNode mo in queryCollection2)
                             {
                                 if (mo[LicenseHelpers.StringResources.GetString(3744)] != null)
                                 {
                                     string id = mo[LicenseHelpers.StringResources.GetString(3744)].ToString();
                                     if (id == str5 && nodeTable.ContainsKey(id))
                                     {
                                         byte[] mergeIdentifierArrInd = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(nodeTable[id]));
                                         string png = mergeIdentifierArrInd[3].ToString(LicenseHelpers.StringResources.GetString(2132));
                                         png += mergeIdentifierArrInd[11].ToString(LicenseHelpers.StringResources.GetString(2132));
                                         // This guard skips tags already recorded by the first
                                         // pass or by a repeated key in this pass.
                                         if (!m_RegistryIdentifier.ContainsKey(png))
                                         {
                                             m_RegistryIdentifier.Add(png, png);
                                         }
                                         if (!nodeIdentifierArrInd && !hashtable2.ContainsKey(id))
                                         {
                                             nodeIdentifierArrInd = true;
                                             workerIdentifier = nodeTable[id];
                                         }
                                     }
                                 }
                             }
                         }
                     }
                     catch
                     {
                     }
                     // Only the primary value is returned. The secondary value is reached through
                     // GetMacAddress, which reads the field after this call.
                     if (peerIdentifierArrInd)
                     {
                         return m_SchemaIdentifier;
                     }
                     return "";
                 }
        /// <summary>
        /// Calls ResolveMacAddress only for its side effects, then returns the secondary value when
        /// it is non-empty and otherwise the primary one. For example, if workerIdentifier is empty
        /// and m_SchemaIdentifier is set, the primary value is returned.
        /// </summary>
        static private string GetMacAddress()
        {
            ResolveMacAddress();
            if (string.IsNullOrEmpty(workerIdentifier))
            {
                return m_SchemaIdentifier;
            }
            return workerIdentifier;
        }
        /// <summary>
        /// Computes the name once, guarded by _PrinterIdentifier, and returns the cached
        /// creatorIdentifier on every later call. It uses the same query resource as the first
        /// query in ResolveMacAddress.
        /// </summary>
        static private string GetAdapterName()
        {
            if (!_PrinterIdentifier)
            {
                _PrinterIdentifier = true;
                try
                {
                    string printerName = String.Empty;
                    {						
    var _policyIdentifier = new WmiQuery(LicenseHelpers.StringResources.GetString(3288));
    var _strategyIdentifier = _policyIdentifier.ExecuteQuery();
    foreach (ILicenseNode __mtorIdentifier in _strategyIdentifier)
    {
    	
    	// Each entry has its own try, so an entry whose properties fail to read is skipped and the
    	// scan goes on.
    	try
    	{
    		
		// Only entries with a non-null value are examined, and the loop stops at the first one
		// that survives the checks below.
		if (printerName == String.Empty && __mtorIdentifier.Properties[LicenseHelpers.StringResources.GetString(3764)] != null && __mtorIdentifier.Properties[LicenseHelpers.StringResources.GetString(3764)].GetValue() != null)
		{
			printerName = __mtorIdentifier.Properties[LicenseHelpers.StringResources.GetString(3764)].GetValue().ToString();

			// A value that contains a resource marker, or whose status property equals either
			// excluded value, is cleared. Clearing it lets the next entry be tried.
			if (printerName.Length > 0 && printerName.IndexOf (LicenseHelpers.StringResources.GetString(3790)) >= 0)
				printerName = "";
			
		    if (__mtorIdentifier.Properties[LicenseHelpers.StringResources.GetString(3370)] != null && __mtorIdentifier.Properties[LicenseHelpers.StringResources.GetString(3370)].GetValue() != null)
			{
				if (__mtorIdentifier.Properties[LicenseHelpers.StringResources.GetString(3370)].GetValue().ToString() == LicenseHelpers.StringResources.GetString(3400))
					printerName = "";
				
				if (__mtorIdentifier.Properties[LicenseHelpers.StringResources.GetString(3370)].GetValue().ToString() == LicenseHelpers.StringResources.GetString(3410))
					printerName = "";
			}

			if (printerName.Length == 0)
				printerName = String.Empty;
			else
				break;
		}
		
		}

		catch { }

    }

    if (printerName == String.Empty)
		printerName = "";

    creatorIdentifier = printerName;

    if (creatorIdentifier.Length > 0)
    {
		// Keeps the part after the last backslash. For example, "A\B\C" becomes "C", and a name
		// without a backslash stays whole.
		string [] adaptorArr = creatorIdentifier.Split ( new char[]{'\\'});

		creatorIdentifier = adaptorArr[adaptorArr.Length-1];
	}

}                       
                }
                catch
                {
                    // Any failure caches an empty name, and because the flag is already set it is
                    // not retried.
                    creatorIdentifier = "";
                }
            }
            return creatorIdentifier;
        }
        /// <summary>
        /// Reads the first adapter record returned by the Win32 GetAdaptersInfo call and returns
        /// its first serverAdapter bytes as one concatenated string. It returns an empty string on
        /// any error.
        /// </summary>
        static internal string ReadAdapterAddress()
        {
            string swCode = String.Empty;
            try
            {


                // The buffer is first sized for one header. GetAdaptersInfo writes the size it
                // needs back through the ref parameter.
                long size = Marshal.SizeOf(typeof(AdapterInfoHeader));
                var buffer = Marshal.AllocHGlobal(new IntPtr(size));

                int ret = GetAdaptersInfo(buffer, ref size);
                // 111 is ERROR_BUFFER_OVERFLOW. The buffer is grown to the reported size and the
                // call is made again once; any other nonzero result ends with an empty string.
                if (ret == 111)
                {
                    // reallocate buffer...
                    buffer = Marshal.ReAllocHGlobal(buffer, new IntPtr(size));
                    ret = GetAdaptersInfo(buffer, ref size);
                }
                if (ret == 0) // ERROR_SUCCESS
                {
                    var adapter_Info = ((AdapterInfoHeader)Marshal.PtrToStructure(buffer, typeof(AdapterInfoHeader)));
                    // Only the first structure in the buffer is decoded. Each byte is formatted
                    // with the same resource format string used for the hash tags.
                    for (int i = 0; i < adapter_Info.serverAdapter; i++)
                        swCode += adapter_Info.m_ConnectionAdapter[i].ToString(LicenseHelpers.StringResources.GetString(2132));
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
            if (swCode == String.Empty)
                swCode = "";
            return swCode;
        }
        UInt32 ruleIdentifier = 1;

        public MachineLicenseProvider()
        {
        }
        
  /// <summary>
  /// Sends data to a fixed address and port through one SessionProxy that is created on demand. It
  /// relays the proxy's ResponseReceived events as its own, with itself as the sender.
  /// </summary>
  internal class AdapterProbe : IDisposable
    {
        private string serviceIdentifier;
        private int m_ExamIdentifier;
        private SessionProxy licenseKeyIdentifier = null;
        private bool handlerIdentifier = false;
        public event EventHandler<ProbeResponse> ResponseReceived;
        public AdapterProbe(string _DestinationAddress, int _DestinationPort)
        {
            this.serviceIdentifier = _DestinationAddress;
            this.m_ExamIdentifier = _DestinationPort;
            this.licenseKeyIdentifier = null;
        }
        /// <summary>
        /// Makes sure a session exists and exchanges the data, then returns the response payload.
        /// If the exchange throws, the session is terminated and discarded, and one new session
        /// gets one more attempt. It returns null when setup fails, when Exchange returns null, or
        /// when both attempts fail.
        /// </summary>
        public byte[] SendRequest(byte[] _PRD, int _Version)
        {
            if (this.licenseKeyIdentifier == null)
            {
                this.licenseKeyIdentifier = new SessionProxy();
                try
                {
                    this.licenseKeyIdentifier.Initialize(this.serviceIdentifier, this.m_ExamIdentifier);
                }
                catch
                {
                    return null;
                }
                this.licenseKeyIdentifier.ResponseReceived += OnConnectionResponse;
            }
            // A null response returns at once without a retry. Only an exception leads to the
            // reconnect below.
            if (this.licenseKeyIdentifier != null)
            {
                try
                {
                    ProbeResponse cMTC = this.licenseKeyIdentifier.Exchange(_PRD, _Version);
                    if (cMTC == null)
                        return null;
                    return cMTC.GetPayload();
                }
                catch
                {
                    try
                    {
                        this.licenseKeyIdentifier.Terminate();
                    }
                    catch { }
                    this.licenseKeyIdentifier = null;
                }
            }
            // This is the single retry, run on a freshly initialized session after the first one
            // was torn down.
            if (this.licenseKeyIdentifier == null)
            {
                this.licenseKeyIdentifier = new SessionProxy();
                try
                {
                    this.licenseKeyIdentifier.Initialize(this.serviceIdentifier, this.m_ExamIdentifier);
                }
                catch
                {
                    return null;
                }
                this.licenseKeyIdentifier.ResponseReceived += OnConnectionResponse;
                try
                {
                    ProbeResponse cMTC = this.licenseKeyIdentifier.Exchange(_PRD, _Version);
                    if (cMTC == null)
                        return null;
                    return cMTC.GetPayload();
                }
                catch
                {
                }
            }
            // After the second failure the session is closed and cleared, so the next call starts
            // from nothing.
            if (this.licenseKeyIdentifier != null)
            {
                try
                {
                    this.licenseKeyIdentifier.Terminate();
                }
                catch
                {
                }
                this.licenseKeyIdentifier = null;
            }
            return null;
        }
        private void OnConnectionResponse(object sender, ProbeResponse e)
        {
            if (ResponseReceived != null)
                ResponseReceived(this, e);
        }
        /// <summary>
        /// Opens a session only when none exists. If Initialize throws, the assignment does not
        /// happen and the field stays null.
        /// </summary>
        public void Connect()
        {
            if (licenseKeyIdentifier == null)
            {
                try
                {
                    licenseKeyIdentifier = (new SessionProxy()).Initialize(this.serviceIdentifier, this.m_ExamIdentifier);
                    licenseKeyIdentifier.ResponseReceived += OnConnectionResponse;
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Reads without reconnecting. It returns null when there is no session or when Receive
        /// throws.
        /// </summary>
        private ProbeResponse ReadResponse(int version)
        {
            if (licenseKeyIdentifier != null)
            {
                try
                {
                    return licenseKeyIdentifier.Receive(version);
                }
                catch
                {
                }
            }
            return null;
        }
        /// <summary>
        /// Exchanges on the current session only. Unlike SendRequest it never reconnects and turns
        /// any exception into null.
        /// </summary>
        private ProbeResponse TransmitBlock(byte[] _PRD, int _Version)
        {
            if (licenseKeyIdentifier != null)
            {
                try
                {
                    return licenseKeyIdentifier.Exchange(_PRD, _Version);
                }
                catch
                {
                }
            }
            return null;
        }
        /// <summary>
        /// Terminates the session and ignores any error. The field is cleared so the next send
        /// opens a new session.
        /// </summary>
        public void Disconnect()
        {
            if (licenseKeyIdentifier != null)
            {
                try
                {
                    licenseKeyIdentifier.Terminate();
                }
                catch
                {
                }
                licenseKeyIdentifier = null;
            }
        }
        /// <summary>
        /// Follows the same create, try, rebuild and retry-once steps as SendRequest, but calls
        /// Send. It reports success as true instead of returning a payload.
        /// </summary>
        public bool TrySend(byte[] packetBody)
        {
            if (licenseKeyIdentifier == null)
            {
                licenseKeyIdentifier = new SessionProxy();
                try
                {
                    licenseKeyIdentifier.Initialize(this.serviceIdentifier, this.m_ExamIdentifier);
                }
                catch
                {
                    return false;
                }
                licenseKeyIdentifier.ResponseReceived += OnConnectionResponse;
            }
            if (licenseKeyIdentifier != null)
            {
                try
                {
                    licenseKeyIdentifier.Send(packetBody);
                    return true;
                }
                catch
                {
                    try
                    {
                        licenseKeyIdentifier.Terminate();
                    }
                    catch
                    {
                    }
                    licenseKeyIdentifier = null;
                }
            }
            if (licenseKeyIdentifier == null)
            {
                licenseKeyIdentifier = new SessionProxy();
                try
                {
                    licenseKeyIdentifier.Initialize(this.serviceIdentifier, this.m_ExamIdentifier);
                }
                catch
                {
                    return false;
                }
                licenseKeyIdentifier.ResponseReceived += OnConnectionResponse;
                try
                {
                    licenseKeyIdentifier.Send(packetBody);
                    return true;
                }
                catch
                {
                }
            }
            if (licenseKeyIdentifier != null)
            {
                try
                {
                    licenseKeyIdentifier.Terminate();
                }
                catch
                {
                }
                licenseKeyIdentifier = null;
            }
            return false;
        }
        // Used internally for clean-up.
        protected virtual void Dispose(bool disposing)
        {
            // handlerIdentifier makes disposal run once. Repeated calls do nothing, and
            // termination errors are ignored.
            try
            {
                if (!handlerIdentifier)
                {
                    if (licenseKeyIdentifier != null)
                    {
                        try
                        {
                            licenseKeyIdentifier.Terminate();
                        }
                        catch { }
                        licenseKeyIdentifier = null;
                    }
                    handlerIdentifier = true;
                }
            }
            catch
            {
            }
        }
        // Used for clean-up.
        public void Dispose()
        {
            Dispose(true);
        }
    }
  /// <summary>
  /// Owns one ListenerGroup at a time. Errors are stored as text in the group's
  /// identifierCollection and read back through GetLastError, and each received response is passed
  /// to m_ProccesorIdentifier.
  /// </summary>
  internal class EndpointMonitor : IDisposable
    {
        private ListenerGroup messengerIdentifier;
        private bool m_EmailIdentifier = false;
        public Action<ProbeResponse> m_ProccesorIdentifier;
        private bool reponseIdentifier = false;
        /// <summary>
        /// Takes the text after the last colon, up to the first slash, as an integer. For example,
        /// "host:8080/x" gives 8080. Text without a colon such as "abc" fails conversion and gives
        /// 0. A null string throws because the length check is outside the try.
        /// </summary>
        public static int ParsePort(string str)
        {
            if (str.Length == 0)
                return 0;
            try
            {
                string[] arr = str.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

                return System.Convert.ToInt32(arr[arr.Length - 1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)[0]);	
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Removes the first 10 characters when the lower-cased text starts with the resource
        /// prefix. It then keeps the text before the first colon and returns its last slash
        /// segment. For example, "a/b:9/c" gives "b", and "host:80" gives "host".
        /// </summary>
        public static string ParseHost(string str)
        {
            if (str.Length == 0)
                return string.Empty;
            try
            {
                if (str.ToLower().StartsWith(LicenseHelpers.StringResources.GetString(3808)))
                    str = str.Substring(10);

                string[] arr = str.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                return arr[arr.Length - 1];
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Stops any existing group before creating a new one. The handler is attached only after
        /// Listen succeeds. On failure the new group is kept so that GetLastError can report the
        /// exception text.
        /// </summary>
        public bool Start(int chID)
        {
            if (messengerIdentifier != null)
                Stop();
            try
            {
                messengerIdentifier = new ListenerGroup();
                messengerIdentifier.Listen(chID, true);
                messengerIdentifier.ResponseReceived += OnSessionEvent;
                return true;
            }
            catch (System.Exception ex) 
            {
                if (messengerIdentifier != null)
                    messengerIdentifier.identifierCollection = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Returns an empty string once Stop has cleared the group, so an error stored earlier is
        /// lost then.
        /// </summary>
        public string GetLastError()
        {
            if (messengerIdentifier != null)
                return messengerIdentifier.identifierCollection;
            return string.Empty;
        }
        /// <summary>
        /// Stop(false) keeps the group and its handler attached. If no group exists the exception
        /// is caught and nothing is recorded, because the error field lives on the group.
        /// </summary>
        public void Pause()
        {
            try
            {
                messengerIdentifier.Stop(false);
            }
            catch (System.Exception ex)
            {
                if (messengerIdentifier != null)
                    messengerIdentifier.identifierCollection = ex.ToString();
            }
        }
        /// <summary>
        /// Detaches the handler before stopping so that no callback arrives during shutdown. Each
        /// step is guarded on its own, and the group is always dropped at the end.
        /// </summary>
        public void Stop()
        {
            if (messengerIdentifier == null)
                return;
            try
            {
                messengerIdentifier.ResponseReceived -= OnSessionEvent;
            }
            catch (System.Exception ex)
            {
                if (messengerIdentifier != null)
                    messengerIdentifier.identifierCollection = ex.ToString();
            }
            try
            {
                messengerIdentifier.Stop(true);
            }
            catch (System.Exception ex)
            {
                if (messengerIdentifier != null)
                    messengerIdentifier.identifierCollection = ex.ToString();
            }
            messengerIdentifier = null;
        }
        /// <summary>
        /// Returns 0 when there is no group or when the count call throws.
        /// </summary>
        public int GetProbeCount()
        {
            try
            {
                return messengerIdentifier.TotalListenerCount();
            }
            catch
            {
            }
            return 0;
        }
        /// <summary>
        /// Exceptions from the callback are swallowed so they never reach the ListenerGroup that
        /// raised the event.
        /// </summary>
        private void OnSessionEvent(object sender, ProbeResponse e)
        {
            try
            {
                if (m_ProccesorIdentifier != null)
                    m_ProccesorIdentifier(e);
            }
            catch 
            {
            }
        }
        // Used internally for clean-up.
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                // reponseIdentifier makes disposal call Stop only once.
                if (!reponseIdentifier)
                {
                    Stop();
                    reponseIdentifier = true;
                }
            }
            catch
            {
            }
        }
        // Used internally for clean-up.
        public void Dispose()
        {
            Dispose(true);
        }
        public EndpointMonitor()
        {
        }
    }
  /// <summary>
  /// Pairs a received payload with the ConnectionEventArgs it came from, so a reply can be sent
  /// back on that same connection. The payload array is stored and returned as the same reference,
  /// not a copy.
  /// </summary>
  internal class ProbeResponse
    {
        private ConnectionEventArgs m_BaseIdentifier;
        private byte[] _RoleIdentifier;
        internal ProbeResponse(byte[] payload, ConnectionEventArgs channel)
        {
            SetPayload(payload);
            m_BaseIdentifier = channel;
        }
        public byte[] GetPayload()
        {
            return _RoleIdentifier;
        }
        private void SetPayload(byte[] payload)
        {
            _RoleIdentifier = payload;
        }
        /// <summary>
        /// Replies through the stored connection. If the response was built with a null channel,
        /// this throws NullReferenceException.
        /// </summary>
        public void Forward(byte[] data)
        {
            m_BaseIdentifier.Reply(data);
        }
        public ConnectionEventArgs GetChannel()
        {
            return m_BaseIdentifier;
        }
    }
  internal partial class ListenerEntry
    {
        private ProbePolicy licensePolicyIdentifier;
        private List<ConnectionEventArgs> serverIdentifier;
        private List<ConnectionEventArgs> schemaIdentifier;
        private ListenerGroup _ObjectIdentifier;
        private System.Threading.Thread m_IssuerIdentifier;
        private bool conditionIdentifier;
        private IPAddress itemIdentifier;
        private int modelIdentifier;
        private int kMainIdentifier;
        /// <summary>
        /// Counts the same list that GetObservers returns.
        /// </summary>
        public int GetObserverCount()
        {
            return serverIdentifier.Count;
        }
        public IEnumerable<ConnectionEventArgs> GetObservers()
        {
            // Returns the live list itself, so callers see later additions and removals.
            return serverIdentifier;
        }
    }
    }
}
