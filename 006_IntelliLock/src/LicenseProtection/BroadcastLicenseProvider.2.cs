using System.ComponentModel;
using System;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;



namespace LicenseProtection
{
	internal partial class BroadcastLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Starts at 1 rather than 0, so a zero value is never one that has been handed out.
		/// </summary>
		uint m_SerializerValue = 1;
		/// <summary>
		/// Wraps one BroadcastClient and rebuilds it on demand. Each public call connects lazily,
		/// and failures come back as null or false instead of exceptions.
		/// </summary>
		internal class BridgeSession : IDisposable
		{
			public BridgeSession(string _ManagerVal, int _IntVal)
			{
				App.Startup.ProxyBootstrap.Initialize();
				m_FactoryValue = _ManagerVal;
				m_MockValue = _IntVal;
				m_InterceptorValue = null;
			}
			
			
			/// <summary>
			/// Makes at most two attempts. A send that fails on the existing connection drops it,
			/// then one fresh connection is made and tried once. Returns null if the connect fails,
			/// the reply is null or both attempts throw.
			/// </summary>
			public byte[] Request(byte[] _DataVal, int _IncomingVal)
			{
				
				
				if(m_InterceptorValue == null)
				{
					m_InterceptorValue = new BroadcastClient();
					// If the connect fails, the new client is left in m_InterceptorValue, so the
					// next call will not reconnect but will try to send on it.
					try { m_InterceptorValue.Connect(m_FactoryValue, m_MockValue); } catch { return null; }
					// The handler is attached only after a successful connect, so every client
					// that stays stored forwards its messages to ResponseReceived.
					m_InterceptorValue.MessageReceived += new EventHandler<MessageEventArgs>(OnChannelResponse);
				}
				if(m_InterceptorValue != null)
				{
					try
					{
						MessageEventArgs response = m_InterceptorValue.SendAndWait(_DataVal, _IncomingVal);
						if(response == null) { return null; }
						return response.GetData();
						
					}
					catch
					{
						// Disconnect errors are swallowed so the retry below always gets a fresh
						// client.
						try { m_InterceptorValue.Disconnect(); } catch { }
						m_InterceptorValue = null;
					}
				}
				// Reached only after the first attempt failed and the field was cleared. This is
				// the single retry.
				if(m_InterceptorValue == null)
				{
					m_InterceptorValue = new BroadcastClient();
					try { m_InterceptorValue.Connect(m_FactoryValue, m_MockValue); } catch { return null; }
					m_InterceptorValue.MessageReceived += new EventHandler<MessageEventArgs>(OnChannelResponse);
					
					try
					{
						MessageEventArgs response = m_InterceptorValue.SendAndWait(_DataVal, _IncomingVal);
						if(response == null) { return null; }
						return response.GetData();
						
					}
					catch {  }
				}
				// Both attempts failed. Leave no half-open client behind, so the next call starts
				// from scratch.
				if(m_InterceptorValue != null)
				{
					try { m_InterceptorValue.Disconnect(); } catch { }
					m_InterceptorValue = null;
				}
				return null;
				

			}
			
			/// <summary>
			/// Reads the delegate into a local once, so a concurrent unsubscribe cannot null it
			/// between the check and the call. Subscribers see this session as the sender, not the
			/// raw client.
			/// </summary>
			private void OnChannelResponse(object ASender, MessageEventArgs AEventArgs)
			{
				EventHandler<MessageEventArgs> handler = m_MethodValue;
				if( null != handler )
				{
					handler( this, AEventArgs );
				}
			}
			
			public void Connect()
			{
				
				if(m_InterceptorValue == null)
				{
					try
					{
						// The field is assigned only when Connect returns without throwing. On
						// failure it stays null, so a later call tries again.
						m_InterceptorValue = (new BroadcastClient()).Connect(m_FactoryValue, m_MockValue);
						m_InterceptorValue.MessageReceived += new EventHandler<MessageEventArgs>(OnChannelResponse);
					}
					catch
					{
					}
				}
			}
			private MessageEventArgs GetResponse(int _TypeVal)
			{
				if(m_InterceptorValue != null)
				{
					try
					{
						return m_InterceptorValue.WaitForResponse(_TypeVal);
						
					}
					catch
					{
					}
				}
				return null;
			}
			private MessageEventArgs SendRequest(byte[] _DataVal, int _IncomingVal)
			{
				if(m_InterceptorValue != null)
				{
					try
					{
						return m_InterceptorValue.SendAndWait(_DataVal, _IncomingVal);
						
					}
					catch
					{
					}
				}
				return null;
			}
			public void Disconnect()
			{
				if(m_InterceptorValue != null)
				{
					try
					{
						m_InterceptorValue.Disconnect();
						
					}
					catch
					{
					}
					m_InterceptorValue = null;
				}
			}
			/// <summary>
			/// Same two-attempt pattern as Request, but fire-and-forget. True means Send did not
			/// throw on one of the attempts, not that anything was received.
			/// </summary>
			public bool TrySend(byte[] _DataVal)
			{
				
				
				if(m_InterceptorValue == null)
				{
					m_InterceptorValue = new BroadcastClient();
					try { m_InterceptorValue.Connect(m_FactoryValue, m_MockValue); } catch { return false; }
					m_InterceptorValue.MessageReceived += new EventHandler<MessageEventArgs>(OnChannelResponse);
					
				}
				if(m_InterceptorValue != null)
				{
					try
					{
						m_InterceptorValue.Send(_DataVal);
						return true;
					}
					catch
					{
						
						try { m_InterceptorValue.Disconnect(); } catch { }
						m_InterceptorValue = null;
					}
				}
				if(m_InterceptorValue == null)
				{
					m_InterceptorValue = new BroadcastClient();
					try { m_InterceptorValue.Connect(m_FactoryValue, m_MockValue); } catch { return false; }
					m_InterceptorValue.MessageReceived += new EventHandler<MessageEventArgs>(OnChannelResponse);
					
					try
					{
						m_InterceptorValue.Send(_DataVal);
						return true;
					}
					catch { }
				}
				if(m_InterceptorValue != null)
				{
					try { m_InterceptorValue.Disconnect(); } catch { }
					m_InterceptorValue = null;
				}
				return false;

			}
			/// <summary>
			/// Idempotent. m_DecorateValue makes a second Dispose a no-op. The ADisposing flag is
			/// not consulted, and nothing here throws out of Dispose.
			/// </summary>
			protected virtual void Dispose(bool ADisposing)
			{
				try
				{
					if(!m_DecorateValue)
					{
						if(m_InterceptorValue != null)
						{
							try { m_InterceptorValue.Disconnect(); } catch { }
							
							m_InterceptorValue = null;
						}
						m_DecorateValue = true;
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
			private string m_FactoryValue;
			private int m_MockValue;
			private BroadcastClient m_InterceptorValue = null;
			/// <summary>
			/// Lock-free add and remove. Each retries CompareExchange until no other thread has
			/// swapped the delegate in between, so concurrent subscribers are never lost.
			/// </summary>
			public event EventHandler<MessageEventArgs> ResponseReceived
			{
				add { EventHandler<MessageEventArgs> orig, prev = m_MethodValue;
				do { orig = prev; prev = System.Threading.Interlocked.CompareExchange( ref m_MethodValue, (EventHandler<MessageEventArgs>)System.Delegate.Combine( orig, value ), orig );
				} while( (object)prev != (object)orig ); }
				remove { EventHandler<MessageEventArgs> orig, prev = m_MethodValue;
				do { orig = prev; prev = System.Threading.Interlocked.CompareExchange( ref m_MethodValue, (EventHandler<MessageEventArgs>)System.Delegate.Remove( orig, value ), orig );
				} while( (object)prev != (object)orig ); }
			}
			private EventHandler<MessageEventArgs> m_MethodValue = null;
			private bool m_DecorateValue = false;
		}
		
		
		internal partial class BroadcastSubscription : IDisposable
		{
			private BroadcastServer m_TestsValue;
			
			private bool tokenValue = false;
			
			
			
			public Action<MessageEventArgs> adapterValue = null;
			
			/// <summary>
			/// Takes the text after the last ':' and before the first following '/'. Example:
			/// "host:8080/path" gives 8080. Empty input or a non-numeric segment gives 0.
			/// </summary>
			public static int ParsePort(string _UriVal)
			{
				if(_UriVal.Length == 0) { return 0; }
				try
				{
					string[] temp = _UriVal.Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries);
					string[] temp1 = temp[temp.Length - 1].Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
					return Convert.ToInt32(temp1[0]);
				}
				catch
				{
					return 0;
				}
			}
			/// <summary>
			/// After an optional 10-character scheme prefix is cut off, takes the part before the
			/// first ':' and returns its last '/'-separated piece. Example: "//server:9000/x" gives
			/// "server". Empty or unparsable input gives an empty string.
			/// </summary>
			public static string ExtractHost(string _UriVal)
			{
				if(_UriVal.Length == 0) { return String.Empty; }
				try
				{
					if(_UriVal.ToLower().StartsWith(ResourceStrings.Lookup.GetString(4400))) { _UriVal = _UriVal.Substring(10); }
					string[] temp = _UriVal.Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
					return temp[temp.Length - 1];
				}
				catch
				{
					return String.Empty;
				}
				
			}
			
			private bool watcherValue = false;
		}
		
		/// <summary>
		/// Computed once and cached through _RecordValue, so later calls return the same value even
		/// if adapters change.
		/// </summary>
		private static string GetMacAddress()
		{
			if(!_RecordValue)
			{
				
				try
				{
					
					// Holds the addresses reported by the WMI query. Only NICs whose address
					// appears here can be chosen as the primary one below.
					List<string> ipList = new List<string>();
					
					WmiQuery query = new WmiQuery(ResourceStrings.Lookup.GetString(3618), ResourceStrings.Lookup.GetString(3662), ResourceStrings.Lookup.GetString(3710));
					foreach(WmiResult adapter in query.Get())
					{
						if(adapter[ResourceStrings.Lookup.GetString(3826)] != null && adapter[ResourceStrings.Lookup.GetString(3826)].ToString().Contains(ResourceStrings.Lookup.GetString(3852)))
						{
							if(adapter[ResourceStrings.Lookup.GetString(3864)] != null)
							{
								string _IP = adapter[ResourceStrings.Lookup.GetString(3864)].ToString().Replace(ResourceStrings.Lookup.GetString(3316), "");
															
								ipList.Add(_IP);
							}
						}
					}
					
					string _RetVal = "";
					// Starts at the maximum so the first matching NIC always wins. After that, the
					// lowest IPv4 interface index is kept.
					int _IfIndex = Int32.MaxValue;
					string _Code = "";
					foreach(NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
					{
						
						if(nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet || nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx || nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
						{
							if(nic.Supports(NetworkInterfaceComponent.IPv4))
							{
								string _PhysAddress = nic.GetPhysicalAddress().ToString();
								try
								{
									if(_PhysAddress != null && _PhysAddress.Length > 0)
									{
										_Code = "";
										if(_PhysAddress.Length > 0)
										{
											// Splits the raw hex into byte pairs joined by a
											// separator. Example: 12 hex digits give 6 pairs and 5
											// separators.
											for(int _Index = 0; _Index < _PhysAddress.Length / 2; _Index++)
											{
												if(_Index > 0)
												{
													_Code += ResourceStrings.Lookup.GetString(1386);
												}
												_Code += _PhysAddress.Substring(_Index * 2, 2);
											}
											// Only bytes 3 and 11 of the hash form the short key.
											// Different addresses can therefore share a key.
											byte[] _Values = ResourceStrings.Lookup.ComputeHash( System.Text.Encoding.Unicode.GetBytes( _Code));
											string _Key = _Values[3].ToString(ResourceStrings.Lookup.GetString(3068));
											_Key += _Values[11].ToString(ResourceStrings.Lookup.GetString(3068));
											// Dictionary.Add throws on a duplicate key. The
											// surrounding catch skips that NIC's key without
											// aborting the loop.
											_ExporterValue.Add(_Key, _Key);
										}
									}
								}
								catch { }
								// The full list of Ethernet NICs adds keys above. Only those in
								// the WMI list compete for the returned address.
								if(ipList.Contains(_PhysAddress))
								{
									IPv4InterfaceProperties ipProperties = nic.GetIPProperties().GetIPv4Properties();
									if(ipProperties != null && ipProperties.Index < _IfIndex)
									{
										_IfIndex = ipProperties.Index;
										_RetVal = _PhysAddress;
						
									}
								}
							}
						}
					}
					
					_Code = "";
					if(_RetVal.Length > 0)
					{
						for(int _Index = 0; _Index < _RetVal.Length / 2; _Index++)
						{
							if(_Index > 0)
							{
								_Code += ResourceStrings.Lookup.GetString(1386);
							}
							_Code += _RetVal.Substring(_Index * 2, 2);
						}
						decoratorValue = _Code;
					}
					else
					{
						// No qualifying NIC was found, so the address comes from another source.
						decoratorValue = GetFallbackAddress();
					}
					
				}
				catch
				{
					decoratorValue = GetFallbackAddress();
				}
				_RecordValue = true;
				if(decoratorValue == String.Empty)
				{
					decoratorValue = "";
				}
			}
			return decoratorValue;
		}
		/// <summary>
		/// Returns the named property of the first row that reads without throwing, or an empty
		/// string if no row does or the query fails.
		/// </summary>
		internal static string QueryFirstValue(string _ReferenceVal, string _ComVal)
		{
			string _SqlVal = "";
			
			
			try
			{
				WmiQuery query = new WmiQuery(_ReferenceVal);
				foreach(WmiResult row in query.Get())
				{
					if(_SqlVal == "")
					{
						try
						{
							_SqlVal = row[_ComVal].ToString();
							break;
						}
						catch
						{
							_SqlVal = "";
						}
					}
				}
			}
			catch
			{
				_SqlVal = "";
			}
			return _SqlVal;
			
		}
		internal static string GetFirstValue(WmiResultSet _LibVal, string _ComVal)
		{
			string _SqlVal = "";
			
			
			try
			{
				foreach(WmiResult row in _LibVal)
				{
					if(_SqlVal == "")
					{
						try
						{
							_SqlVal = row[_ComVal].ToString();
							break;
						}
						catch
						{
							_SqlVal = "";
						}
					}
				}
			}
			catch
			{
				_SqlVal = "";
			}
			return _SqlVal;
			
		}
		
		
		internal static WmiResultSet RunQuery(string _ReferenceVal)
		{
			WmiQuery query = new WmiQuery(_ReferenceVal);
			return query.Get();
		}
		
		private static string GetProcessorId()
		{
			if(!pageValue)
			{
				try
				{
					// Set before the query, so a failing query is not retried on later calls and
					// the cached value stays empty.
					pageValue = true;
					//no need to call this more than once
					WmiResultSet _FrameworkVal = BroadcastLicenseProvider.RunQuery(ResourceStrings.Lookup.GetString(3888));
					// The result is the four property values run together with no separator. A
					// missing property contributes an empty string.
					_TokenizerValue = GetFirstValue(_FrameworkVal, ResourceStrings.Lookup.GetString(3434)) + GetFirstValue(_FrameworkVal, ResourceStrings.Lookup.GetString(3912)) + GetFirstValue(_FrameworkVal, ResourceStrings.Lookup.GetString(3950)) + GetFirstValue(_FrameworkVal, ResourceStrings.Lookup.GetString(3976));

				}
				catch
				{
					_TokenizerValue = "";
				}
			}
			return _TokenizerValue;
			
		}

		
		
		private static string GetMachineSerial()
		{
			
			if(!_MerchantValue)
			{
				try
				{
					_MerchantValue = true;
					//no need to call this more than once
					_TestValue = QueryFirstValue(ResourceStrings.Lookup.GetString(3994), ResourceStrings.Lookup.GetString(3462));
					
					
				}
				catch
				{
					_TestValue = "";
				}
			}
			return _TestValue;
		}
		
		
		private static string GetBiosSerial()
		{
			
			// The flag is set up front, so even a failed lookup is cached for all later calls.
			if(iteratorValue) { return connectionValue; }
			iteratorValue = true;
			connectionValue = "";
			try
			{
				
				ArrayList mediaIdVals = new ArrayList();
				WmiQuery drives = new WmiQuery(ResourceStrings.Lookup.GetString(4040));
				foreach(WmiResult drive in drives.Get())
				{
					if(drive[ResourceStrings.Lookup.GetString(4102)] != null && drive[ResourceStrings.Lookup.GetString(4122)] != null &&
						drive[ResourceStrings.Lookup.GetString(4122)].ToString() != ResourceStrings.Lookup.GetString(4152) &&
						drive[ResourceStrings.Lookup.GetString(4122)].ToString() != ResourceStrings.Lookup.GetString(4162))
					{
						mediaIdVals.Add(drive[ResourceStrings.Lookup.GetString(4102)].ToString());
					}
				}
				
				WmiQuery mediaQuery = new WmiQuery(ResourceStrings.Lookup.GetString(4174));
				WmiResultSet _ComVal = mediaQuery.Get();
				foreach(string _SqlVal in mediaIdVals)
				{
					foreach(WmiResult _AbstractVal in _ComVal)
					{
						if(_AbstractVal[ResourceStrings.Lookup.GetString(4244)] != null && _AbstractVal[ResourceStrings.Lookup.GetString(4244)].ToString() == _SqlVal && _AbstractVal[ResourceStrings.Lookup.GetString(3462)] != null)
						{
							object _EquatableVal = _AbstractVal[ResourceStrings.Lookup.GetString(3462)];
							
							// An empty value, or one starting with character 31, ends the search
							// for this disk without taking a value.
							if(_EquatableVal == null || _EquatableVal.ToString() == String.Empty || _EquatableVal.ToString()[0] == Convert.ToChar(31) ) { break; }
							connectionValue = _EquatableVal.ToString().Trim();
							
							return connectionValue;
						}
					}
				}
				
				
			}
			catch
			{
				connectionValue = "";
			}
			return "";
		}
		internal static bool IsAdapterKnown(string _ReferenceVal)
		{
			if(_WorkerValue.Contains(_ReferenceVal))
			{
				return true;
			}
			return false;
		}
		private static string GetPrimaryAdapterAddress()
		{
			// Cached after the first call. The _WorkerValue keys are filled only on that first
			// call.
			if(m_WriterValue) { return serverValue; }
			m_WriterValue = true;
			serverValue = "";
			
			bool found = false;
			try
			{
				ArrayList userDiskVals = new ArrayList();
				Dictionary<string, string> isoDiskVals = new Dictionary<string, string>();
				WmiQuery drives = new WmiQuery(ResourceStrings.Lookup.GetString(4040));
				System.Collections.Hashtable tempDic = new System.Collections.Hashtable();
				
				foreach(WmiResult diskDrive in drives.Get())
				{
					
					
					if(diskDrive[ResourceStrings.Lookup.GetString(4102)] != null && diskDrive[ResourceStrings.Lookup.GetString(4122)] != null &&
						diskDrive[ResourceStrings.Lookup.GetString(4122)].ToString() != ResourceStrings.Lookup.GetString(4152) &&
						diskDrive[ResourceStrings.Lookup.GetString(4122)].ToString() != ResourceStrings.Lookup.GetString(4162))
					{
						
						bool _BridgeVal = true;
						if(diskDrive[ResourceStrings.Lookup.GetString(4254)] != null && diskDrive[ResourceStrings.Lookup.GetString(4254)].ToString() == ResourceStrings.Lookup.GetString(4276))
						{
							_BridgeVal = false;
						}
						if (_BridgeVal && diskDrive[ResourceStrings.Lookup.GetString(4254)] != null)
						{
							string deviceText = diskDrive[ResourceStrings.Lookup.GetString(4254)].ToString().ToUpper();
							if (deviceText.IndexOf(ResourceStrings.Lookup.GetString(4310)) >= 0 || deviceText.IndexOf(ResourceStrings.Lookup.GetString(4334)) >= 0)
							{
								_BridgeVal = false;
							}
						}
						
						userDiskVals.Add(diskDrive[ResourceStrings.Lookup.GetString(4102)].ToString());
						if(diskDrive[ResourceStrings.Lookup.GetString(3462)] != null && diskDrive[ResourceStrings.Lookup.GetString(3462)].ToString().Trim().Length > 0)
						{
							isoDiskVals[diskDrive[ResourceStrings.Lookup.GetString(4102)].ToString()] = diskDrive[ResourceStrings.Lookup.GetString(3462)].ToString().Trim();
							// Disks flagged here still get hashed into _WorkerValue, but they can
							// never become the returned value.
							if (!_BridgeVal) { tempDic.Add(diskDrive[ResourceStrings.Lookup.GetString(4102)].ToString(), diskDrive[ResourceStrings.Lookup.GetString(4102)].ToString()); }
						}
					}
					
				}
				
				WmiQuery mediaQuery = new WmiQuery(ResourceStrings.Lookup.GetString(4174));
				WmiResultSet mediaRows = mediaQuery.Get();
				foreach(string _FrameworkVal in userDiskVals)
				{
					foreach(WmiResult _ProcessorVal in mediaRows)
					{
						if(_ProcessorVal[ResourceStrings.Lookup.GetString(4244)] != null)
						{
							string deviceId = _ProcessorVal[ResourceStrings.Lookup.GetString(4244)].ToString();
							if(deviceId == _FrameworkVal && isoDiskVals.ContainsKey(deviceId))
							{
								byte[] _Values = ResourceStrings.Lookup.ComputeHash( System.Text.Encoding.Unicode.GetBytes( isoDiskVals[deviceId]));
								string _Key = _Values[3].ToString(ResourceStrings.Lookup.GetString(3068));
								_Key += _Values[11].ToString(ResourceStrings.Lookup.GetString(3068));
								// A repeated key makes Add throw. The outer catch then ends the
								// whole scan, and the value found so far is kept.
								_WorkerValue.Add(_Key, _Key);
								
								// Only the first matching disk that is not excluded is returned.
								// Later matches only add keys.
								if (!found && !tempDic.ContainsKey(deviceId)) { found = true; serverValue = isoDiskVals[deviceId]; }
							}
						}
					}
				}
			}
			catch
			{
			}
			// If nothing qualified, an empty string is returned.
			if(found) { return serverValue; }
			return "";
		}
		
		
		private static string GetHostName()
		{
			
			if(!m_ModelValue)
			{
				m_ModelValue = true;
				//no need to call this more than once
				try
				{
					string lpszSysDisk = string.Empty;
					WmiQuery mangementObject = new WmiQuery(ResourceStrings.Lookup.GetString(4040));
					foreach (WmiResult managementObject in mangementObject.Get())
					{
						
						try
						{
							// Takes the first disk whose property passes the checks below. A disk
							// that fails them is reset to empty so the scan continues.
							if (lpszSysDisk == string.Empty && managementObject.Properties[ResourceStrings.Lookup.GetString(4356)] != null  && managementObject.Properties[ResourceStrings.Lookup.GetString(4356)].GetValue() != null)
							{
								lpszSysDisk = managementObject.Properties[ResourceStrings.Lookup.GetString(4356)].GetValue().ToString();
								if(lpszSysDisk.Length > 0 && lpszSysDisk.IndexOf( ResourceStrings.Lookup.GetString(4382)) >= 0) { lpszSysDisk = ""; }

								if(managementObject.Properties[ResourceStrings.Lookup.GetString(4122)] != null && managementObject.Properties[ResourceStrings.Lookup.GetString(4122)].GetValue() != null)
								{
									if(managementObject.Properties[ResourceStrings.Lookup.GetString(4122)].GetValue().ToString() == ResourceStrings.Lookup.GetString(4152)) { lpszSysDisk = ""; }
									if(managementObject.Properties[ResourceStrings.Lookup.GetString(4122)].GetValue().ToString() == ResourceStrings.Lookup.GetString(4162)) { lpszSysDisk = ""; }
								}
								if(lpszSysDisk.Length == 0) { lpszSysDisk = string.Empty; } else { break; }
							}
						}
						catch
						{
						}
					}
					if(lpszSysDisk == string.Empty) { lpszSysDisk = ""; }
					m_ConsumerValue = lpszSysDisk;
					if(m_ConsumerValue.Length > 0)
					{
						// Keeps only the last backslash-separated piece. Example: "a\b\c" gives
						// "c".
						string[] _UriVal = m_ConsumerValue.Split(new char[]{'\\'});
						m_ConsumerValue = _UriVal[_UriVal.Length - 1];
					}
				}
				catch
				{
					m_ConsumerValue = "";
				}
			}
			return m_ConsumerValue;
		}

		internal static string GetAdapterAddress()
		{
			string _Serializer = string.Empty;
			try
			{
				long structSize = Marshal.SizeOf( typeof( AdapterInfo ) );
				IntPtr pointer = Marshal.AllocHGlobal( new IntPtr(structSize) );
				// On the first call, structSize may be too small. The native call then reports the
				// size it needs through the ref parameter.
				int xPtr = GetAdaptersInfo(pointer, ref structSize);
				// 111 is the Win32 buffer-overflow code. The buffer is grown to the reported size
				// and the call is made once more.
				if(xPtr == 111)
				{
					pointer = Marshal.ReAllocHGlobal(pointer, new IntPtr(structSize));
					xPtr = GetAdaptersInfo(pointer, ref structSize);
				}
				if(xPtr == 0)
				{
					AdapterInfo mfsnxInfo = (AdapterInfo)Marshal.PtrToStructure( pointer, typeof( AdapterInfo ) );
					// Reads only the first adapter in the returned list, for the number of address
					// bytes it reports. Each byte is formatted and appended.
					for(int _Index = 0; _Index < mfsnxInfo.m_CreatorVal; _Index++)
					{
						_Serializer += mfsnxInfo._ExceptionVal[_Index].ToString(ResourceStrings.Lookup.GetString(3068));
					}
					Marshal.FreeHGlobal(pointer);
				}
				else
				{
					// The buffer is freed on both paths. If an exception is thrown before this
					// point, the catch below does not free it.
					Marshal.FreeHGlobal(pointer);
				}
			}
			catch { }
			if(_Serializer == string.Empty) { _Serializer = ""; }
			return _Serializer;

			
		}
		
		internal static bool GetBridge()
		{
			return true;
		}
		
		internal static bool CompareBridge()
		{
			return false;
		}
		
		internal static bool RateBridge()
		{
			return true;
		}
		
		internal static bool ResolveBridge()
		{
			return false;
		}
		
		internal static bool CancelBridge()
		{
			return true;
		}
		
		internal static bool RunBridge()
		{
			return false;
		}

	}
}
