/*
 * Builds a machine identifier from searcher query results and caches it in static fields, and
 * supplies small networking helpers. ComputeMachineId runs two searcher queries and pairs adapter
 * entries with configuration entries by a shared index. It records a two-byte hash code for every
 * matched address in baseAlgo and keeps the first eligible address from each of its two passes.
 * GetFallbackId prefers the second pass's address. CipherTransform wraps a lazily connected
 * MessageDispatcher that reconnects and retries once, EventRelay wraps a ChannelReader listener
 * and hands its messages to a delegate, and GetAdapterAddress and GetInstanceName read adapter
 * details through GetAdaptersInfo and a cached searcher lookup.
 */
using System;
using System.Runtime.InteropServices;


namespace Licensing
{
	internal partial class CipherLicenseProvider : System.ComponentModel.LicenseProvider
	{
		private uint printerAlgo = 1;

		private static string ComputeMachineId()
		{
			// mockAlgo is set before the scan starts, so the scan runs at most once; later calls,
			// including those after a scan that threw, return the cached annotationAlgo without
			// searching again.
			if (mockAlgo)
			{
				return annotationAlgo;
			}
			mockAlgo = true;
			annotationAlgo = "";
			// Each pass keeps only its first eligible match, tracked by these flags.
			bool found = false;
			bool foundOther = false;
			try
			{
				CipherLicenseProvider.WmiSearcher adapterSearcher = new CipherLicenseProvider.WmiSearcher(Encryption.ProtectionHelper.DecryptResourceString(3230));
				CipherLicenseProvider.WmiResultSet adapters = adapterSearcher.Get();
				CipherLicenseProvider.WmiSearcher configSearcher = new CipherLicenseProvider.WmiSearcher(Encryption.ProtectionHelper.DecryptResourceString(3364));
				CipherLicenseProvider.WmiResultSet configs = configSearcher.Get();
				// indices keeps adapter order, addresses maps an index to its trimmed address, and
				// excluded lists indices whose address is still hashed but may not be chosen as
				// the identifier.
				System.Collections.ArrayList indices = new System.Collections.ArrayList();
				System.Collections.Generic.Dictionary<string, string> addresses = new System.Collections.Generic.Dictionary<string, string>();
				System.Collections.Hashtable excluded = new System.Collections.Hashtable();
				foreach (CipherLicenseProvider.WmiObject adapter in adapters)
				{
					// An adapter is considered only if it has an index and the property read at
					// resource 3312 exists and matches neither of two rejected values.
					if (adapter[Encryption.ProtectionHelper.DecryptResourceString(3292)] != null && adapter[Encryption.ProtectionHelper.DecryptResourceString(3312)] != null && adapter[Encryption.ProtectionHelper.DecryptResourceString(3312)].ToString() != Encryption.ProtectionHelper.DecryptResourceString(3342) && adapter[Encryption.ProtectionHelper.DecryptResourceString(3312)].ToString() != Encryption.ProtectionHelper.DecryptResourceString(3352))
					{
						bool include = true;
						// The label marks the adapter excluded when it equals one value or, once
						// upper-cased, contains either of two substrings.
						if (adapter[Encryption.ProtectionHelper.DecryptResourceString(3444)] != null && adapter[Encryption.ProtectionHelper.DecryptResourceString(3444)].ToString() == Encryption.ProtectionHelper.DecryptResourceString(3466))
						{
							include = false;
						}
						if (include && adapter[Encryption.ProtectionHelper.DecryptResourceString(3444)] != null)
						{
							string label = adapter[Encryption.ProtectionHelper.DecryptResourceString(3444)].ToString().ToUpper();
							if (label.IndexOf(Encryption.ProtectionHelper.DecryptResourceString(3500)) >= 0 || label.IndexOf(Encryption.ProtectionHelper.DecryptResourceString(3524)) >= 0)
							{
								include = false;
							}
						}
						// The index is recorded even without an address; the later match loop
						// skips it through the ContainsKey check.
						indices.Add(adapter[Encryption.ProtectionHelper.DecryptResourceString(3292)].ToString());
						if (adapter[Encryption.ProtectionHelper.DecryptResourceString(2638)] != null && adapter[Encryption.ProtectionHelper.DecryptResourceString(2638)].ToString().Trim().Length > 0)
						{
							// Indexer assignment lets a repeated index overwrite its address;
							// Hashtable.Add below throws on a repeated excluded index, and the
							// outer catch then ends the scan with whatever was found so far.
							addresses[adapter[Encryption.ProtectionHelper.DecryptResourceString(3292)].ToString()] = adapter[Encryption.ProtectionHelper.DecryptResourceString(2638)].ToString().Trim();
							if (!include)
							{
								excluded.Add(adapter[Encryption.ProtectionHelper.DecryptResourceString(3292)].ToString(), adapter[Encryption.ProtectionHelper.DecryptResourceString(3292)].ToString());
							}
						}
					}
				}
				// Every recorded index is compared with every configuration entry, so the work
				// grows as adapters times configurations, and the adapter order decides which
				// match comes first.
				foreach (string index in indices)
				{
					foreach (CipherLicenseProvider.WmiObject config in configs)
					{
						if (config[Encryption.ProtectionHelper.DecryptResourceString(3434)] != null)
						{
							string configIndex = config[Encryption.ProtectionHelper.DecryptResourceString(3434)].ToString();
							if (configIndex == index && addresses.ContainsKey(configIndex))
							{
								// The address is hashed as UTF-16 bytes, and bytes 3 and 11 are
								// each formatted and joined into a short code, so the hash needs
								// at least 12 bytes.
								byte[] hash = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(addresses[configIndex]));
								string code = hash[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
								code += hash[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
								// Codes from both passes share baseAlgo, and the ContainsKey check
								// keeps each code only once.
								if (!baseAlgo.ContainsKey(code))
								{
									baseAlgo.Add(code, code);
								}
								// The first matched, non-excluded address in index order becomes
								// the identifier; later matches only add hash codes.
								if (!found && !excluded.ContainsKey(configIndex))
								{
									found = true;
									annotationAlgo = addresses[configIndex];
								}
							}
						}
					}
				}
				// A second pass repeats the same steps over the same adapter and configuration
				// results, using properties read at other resource ids, and stores its first
				// eligible address in m_StubAlgo instead.
				System.Collections.ArrayList otherIndices = new System.Collections.ArrayList();
				System.Collections.Generic.Dictionary<string, string> otherAddresses = new System.Collections.Generic.Dictionary<string, string>();
				System.Collections.Hashtable otherExcluded = new System.Collections.Hashtable();
				foreach (CipherLicenseProvider.WmiObject entry in adapters)
				{
					if (entry[Encryption.ProtectionHelper.DecryptResourceString(3546)] != null && entry[Encryption.ProtectionHelper.DecryptResourceString(3576)] != null && entry[Encryption.ProtectionHelper.DecryptResourceString(3576)].ToString() != Encryption.ProtectionHelper.DecryptResourceString(3342) && entry[Encryption.ProtectionHelper.DecryptResourceString(3576)].ToString() != Encryption.ProtectionHelper.DecryptResourceString(3352))
					{
						bool include = true;
						if (entry[Encryption.ProtectionHelper.DecryptResourceString(3616)] != null && entry[Encryption.ProtectionHelper.DecryptResourceString(3616)].ToString() == Encryption.ProtectionHelper.DecryptResourceString(3466))
						{
							include = false;
						}
						if (include && entry[Encryption.ProtectionHelper.DecryptResourceString(3616)] != null)
						{
							string label = entry[Encryption.ProtectionHelper.DecryptResourceString(3616)].ToString().ToUpper();
							if (label.IndexOf(Encryption.ProtectionHelper.DecryptResourceString(3500)) >= 0 || label.IndexOf(Encryption.ProtectionHelper.DecryptResourceString(3524)) >= 0)
							{
								include = false;
							}
						}
						otherIndices.Add(entry[Encryption.ProtectionHelper.DecryptResourceString(3546)].ToString());
						if (entry[Encryption.ProtectionHelper.DecryptResourceString(3648)] != null && entry[Encryption.ProtectionHelper.DecryptResourceString(3648)].ToString().Trim().Length > 0)
						{
							otherAddresses[entry[Encryption.ProtectionHelper.DecryptResourceString(3546)].ToString()] = entry[Encryption.ProtectionHelper.DecryptResourceString(3648)].ToString().Trim();
							if (!include)
							{
								otherExcluded.Add(entry[Encryption.ProtectionHelper.DecryptResourceString(3546)].ToString(), entry[Encryption.ProtectionHelper.DecryptResourceString(3546)].ToString());
							}
						}
					}
				}
				foreach (string index in otherIndices)
				{
					foreach (CipherLicenseProvider.WmiObject config in configs)
					{
						if (config[Encryption.ProtectionHelper.DecryptResourceString(3686)] != null)
						{
							string configIndex = config[Encryption.ProtectionHelper.DecryptResourceString(3686)].ToString();
							if (configIndex == index && otherAddresses.ContainsKey(configIndex))
							{
								byte[] hash = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(otherAddresses[configIndex]));
								string code = hash[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
								code += hash[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
								if (!baseAlgo.ContainsKey(code))
								{
									baseAlgo.Add(code, code);
								}
								if (!foundOther && !otherExcluded.ContainsKey(configIndex))
								{
									foundOther = true;
									m_StubAlgo = otherAddresses[configIndex];
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			// Only the first pass decides the return value; a second-pass match leaves m_StubAlgo
			// set even when this returns an empty string.
			if (found)
			{
				return annotationAlgo;
			}
			return "";
		}

		/// <summary>
		/// Runs ComputeMachineId only for its cached side effects, then returns m_StubAlgo when it
		/// is non-empty and annotationAlgo otherwise.
		/// </summary>
		private static string GetFallbackId() {
			ComputeMachineId();
			if (string.IsNullOrEmpty(m_StubAlgo))
			{
				return annotationAlgo;
			}
			return m_StubAlgo;
		}

		/// <summary>
		/// Holds a host and port and creates its MessageDispatcher only on first use; the send
		/// paths close and drop a dispatcher that throws, so the next call connects afresh.
		/// </summary>
		internal class CipherTransform : System.IDisposable
		{
			private string _ComparatorAlgo;

			private int m_ClassAlgo;

			private CipherLicenseProvider.MessageDispatcher dispatcherAlgo;

			public event System.EventHandler<CipherLicenseProvider.DataEventArgs> MessageReceived;

			public CipherTransform(string host, int port)
			{
				_ComparatorAlgo = host;
				m_ClassAlgo = port;
				dispatcherAlgo = null;
			}

			/// <summary>
			/// A failed connect returns null at once, and a null reply is returned as null without
			/// a retry. Only an exception from the request leads to one reconnect and a second
			/// attempt.
			/// </summary>
			public byte[] Request(byte[] data, int timeout)
			{
				if (dispatcherAlgo == null)
				{
					dispatcherAlgo = new CipherLicenseProvider.MessageDispatcher();
					try
					{
						dispatcherAlgo.Connect(_ComparatorAlgo, m_ClassAlgo);
					}
					catch
					{
						return null;
					}
					dispatcherAlgo.MessageReceived += OnDispatcherMessage;
				}
				if (dispatcherAlgo != null)
				{
					try
					{
						CipherLicenseProvider.DataEventArgs reply = dispatcherAlgo.Request(data, timeout);
						if (reply == null)
						{
							return null;
						}
						return reply.GetPayload();
					}
					catch
					{
						try
						{
							dispatcherAlgo.Close();
						}
						catch
						{
						}
						dispatcherAlgo = null;
					}
				}
				// This block is reached only after the first request threw and the dispatcher was
				// dropped.
				if (dispatcherAlgo == null)
				{
					dispatcherAlgo = new CipherLicenseProvider.MessageDispatcher();
					try
					{
						dispatcherAlgo.Connect(_ComparatorAlgo, m_ClassAlgo);
					}
					catch
					{
						return null;
					}
					dispatcherAlgo.MessageReceived += OnDispatcherMessage;
					try
					{
						CipherLicenseProvider.DataEventArgs retryReply = dispatcherAlgo.Request(data, timeout);
						if (retryReply == null)
						{
							return null;
						}
						return retryReply.GetPayload();
					}
					catch
					{
					}
				}
				// The retry also threw, so its dispatcher is closed and cleared, leaving the next
				// call to start with a new connection.
				if (dispatcherAlgo != null)
				{
					try
					{
						dispatcherAlgo.Close();
					}
					catch
					{
					}
					dispatcherAlgo = null;
				}
				return null;
			}

			/// <summary>
			/// Re-raises each dispatcher message with this transform as the sender, so subscribers
			/// never see the inner dispatcher.
			/// </summary>
			private void OnDispatcherMessage(object sender, CipherLicenseProvider.DataEventArgs args)
			{
				if (MessageReceived != null)
				{
					MessageReceived(this, args);
				}
			}

			/// <summary>
			/// Stores the value returned by Connect as the dispatcher; any failure is swallowed and
			/// leaves dispatcherAlgo null, so a later Request or TrySend connects again.
			/// </summary>
			public void Connect()
			{
				if (dispatcherAlgo == null)
				{
					try
					{
						dispatcherAlgo = new CipherLicenseProvider.MessageDispatcher().Connect(_ComparatorAlgo, m_ClassAlgo);
						dispatcherAlgo.MessageReceived += OnDispatcherMessage;
					}
					catch
					{
					}
				}
			}

			/// <summary>
			/// Neither helper connects or retries: with no dispatcher, or when the call throws,
			/// they return null.
			/// </summary>
			private CipherLicenseProvider.DataEventArgs ReadMessage(int timeout)
			{
				if (dispatcherAlgo != null)
				{
					try
					{
						return dispatcherAlgo.ReadMessage(timeout);
					}
					catch
					{
					}
				}
				return null;
			}

			private CipherLicenseProvider.DataEventArgs SendMessage(byte[] data, int timeout)
			{
				if (dispatcherAlgo != null)
				{
					try
					{
						return dispatcherAlgo.Request(data, timeout);
					}
					catch
					{
					}
				}
				return null;
			}

			public void Close()
			{
				if (dispatcherAlgo != null)
				{
					try
					{
						dispatcherAlgo.Close();
					}
					catch
					{
					}
					dispatcherAlgo = null;
				}
			}

			/// <summary>
			/// Follows the same connect, reconnect-once and cleanup sequence as Request, with Send
			/// in place of Request; true means one Send call returned without throwing.
			/// </summary>
			public bool TrySend(byte[] data)
			{
				if (dispatcherAlgo == null)
				{
					dispatcherAlgo = new CipherLicenseProvider.MessageDispatcher();
					try
					{
						dispatcherAlgo.Connect(_ComparatorAlgo, m_ClassAlgo);
					}
					catch
					{
						return false;
					}
					dispatcherAlgo.MessageReceived += OnDispatcherMessage;
				}
				if (dispatcherAlgo != null)
				{
					try
					{
						dispatcherAlgo.Send(data);
						return true;
					}
					catch
					{
						try
						{
							dispatcherAlgo.Close();
						}
						catch
						{
						}
						dispatcherAlgo = null;
					}
				}
				if (dispatcherAlgo == null)
				{
					dispatcherAlgo = new CipherLicenseProvider.MessageDispatcher();
					try
					{
						dispatcherAlgo.Connect(_ComparatorAlgo, m_ClassAlgo);
					}
					catch
					{
						return false;
					}
					dispatcherAlgo.MessageReceived += OnDispatcherMessage;
					try
					{
						dispatcherAlgo.Send(data);
						return true;
					}
					catch
					{
					}
				}
				if (dispatcherAlgo != null)
				{
					try
					{
						dispatcherAlgo.Close();
					}
					catch
					{
					}
					dispatcherAlgo = null;
				}
				return false;
			}

			/// <summary>
			/// prototypeAlgo makes Dispose run its cleanup at most once; the disposing argument is
			/// not consulted.
			/// </summary>
			private bool prototypeAlgo = false;
			protected virtual void Dispose(bool disposing)
			{
				try
				{
					if (!prototypeAlgo)
					{
						if (dispatcherAlgo != null)
						{
							try
							{
								dispatcherAlgo.Close();
							}
							catch
							{
							}
							dispatcherAlgo = null;
						}
						prototypeAlgo = true;
					}
				}
				catch
				{
				}
			}
			public void Dispose() => Dispose(true);
		}
		/// <summary>
		/// Wraps a ChannelReader listener, forwards each received message to broadcasterAlgo, and
		/// keeps the last exception text on the reader for GetLastError.
		/// </summary>
		internal class EventRelay : System.IDisposable
		{
			private CipherLicenseProvider.ChannelReader readerAlgo;

			private bool eventAlgo;

			public System.Action<CipherLicenseProvider.DataEventArgs> broadcasterAlgo;

			/// <summary>
			/// The port is the text after the last colon, cut at the first slash: "host:8080/x"
			/// gives 8080. A value with no colon or a non-numeric port returns 0, while a null
			/// address throws because the length check sits outside the try.
			/// </summary>
			public static int ParsePort(string address)
			{
				if (address.Length == 0)
				{
					return 0;
				}
				try
				{
					string[] parts = address.Split(new char[]
					{
						':'
					}, System.StringSplitOptions.RemoveEmptyEntries);
					return System.Convert.ToInt32(parts[parts.Length - 1].Split(new char[]
					{
						'/'
					}, System.StringSplitOptions.RemoveEmptyEntries)[0]);
				}
				catch
				{
					return 0;
				}
			}

			/// <summary>
			/// After an optional 10-character prefix is removed, the host is the text before the
			/// first colon, cut to its last slash-separated piece: "a/b:80" gives "b". Input made
			/// only of separators makes the indexing throw, which returns an empty string.
			/// </summary>
			public static string ExtractHost(string address)
			{
				if (address.Length == 0)
				{
					return string.Empty;
				}
				try
				{
					if (address.ToLower().StartsWith(Encryption.ProtectionHelper.DecryptResourceString(3750)))
					{
						address = address.Substring(10);
					}
					string[] parts = address.Split(new char[]
					{
						':'
					}, System.StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[]
					{
						'/'
					}, System.StringSplitOptions.RemoveEmptyEntries);
					return parts[parts.Length - 1];
				}
				catch
				{
					return string.Empty;
				}
			}

			/// <summary>
			/// Any existing listener is released first. On failure the exception text is stored on
			/// the new reader, which stays assigned so GetLastError can return it.
			/// </summary>
			public bool Start(int port)
			{
				if (readerAlgo != null)
				{
					Release();
				}
				try
				{
					readerAlgo = new CipherLicenseProvider.ChannelReader();
					readerAlgo.ListenOnAllAddresses(port, true);
					readerAlgo.MessageReceived += OnReaderMessage;
					return true;
				}
				catch (System.Exception ex)
				{
					if (readerAlgo != null)
					{
						readerAlgo._AttributeRef = ex.ToString();
					}
					return false;
				}
			}

			public string GetLastError()
			{
				if (readerAlgo != null)
				{
					return readerAlgo._AttributeRef;
				}
				return string.Empty;
			}

			/// <summary>
			/// Unlike Release, this keeps the reader and its subscription; with no reader the
			/// resulting exception is swallowed and nothing is recorded.
			/// </summary>
			public void Suspend()
			{
				try
				{
					readerAlgo.StopAll(false);
				}
				catch (System.Exception ex)
				{
					if (readerAlgo != null)
					{
						readerAlgo._AttributeRef = ex.ToString();
					}
				}
			}

			/// <summary>
			/// Unsubscribes before stopping so that no messages reach broadcasterAlgo during
			/// shutdown; each step is guarded separately so the stop still runs if unsubscribing
			/// fails. Dropping the reader also drops its error text, so GetLastError returns an
			/// empty string afterwards.
			/// </summary>
			public void Release()
			{
				if (readerAlgo == null)
				{
					return;
				}
				try
				{
					readerAlgo.MessageReceived -= OnReaderMessage;
				}
				catch (System.Exception ex)
				{
					if (readerAlgo != null)
					{
						readerAlgo._AttributeRef = ex.ToString();
					}
				}
				try
				{
					readerAlgo.StopAll(true);
				}
				catch (System.Exception stopError)
				{
					if (readerAlgo != null)
					{
						readerAlgo._AttributeRef = stopError.ToString();
					}
				}
				readerAlgo = null;
			}

			/// <summary>
			/// Returns 0 when there is no reader or the count call throws.
			/// </summary>
			public int GetCount()
			{
				try
				{
					return readerAlgo.ListenerCount();
				}
				catch
				{
				}
				return 0;
			}

			/// <summary>
			/// Exceptions from broadcasterAlgo are swallowed here so they never reach the reader
			/// that raised the event.
			/// </summary>
			private void OnReaderMessage(object sender, CipherLicenseProvider.DataEventArgs args)
			{
				try
				{
					if (broadcasterAlgo != null)
					{
						broadcasterAlgo(args);
					}
				}
				catch
				{
				}
			}

			/// <summary>
			/// recordAlgo makes Dispose call Release at most once.
			/// </summary>
			private bool recordAlgo = false;
			protected virtual void Dispose(bool disposing)
			{
				try
				{
					if (!recordAlgo)
					{
						Release();
						recordAlgo = true;
					}
				}
				catch
				{
				}
			}

			public void Dispose() => Dispose(true);
		}

		/// <summary>
		/// Pairs a received payload with the sink it came from, so a handler can reply through
		/// Forward. The payload array reference is stored and returned as given.
		/// </summary>
		internal class DataEventArgs
		{
			private CipherLicenseProvider.MessageSink m_DecoratorAlgo;

			private byte[] processAlgo;

			internal DataEventArgs(byte[] payload, CipherLicenseProvider.MessageSink owner)
			{
				SetPayload(payload);
				m_DecoratorAlgo = owner;
			}

			public byte[] GetPayload()
			{
				return processAlgo;
			}

			private void SetPayload(byte[] payload)
			{
				processAlgo = payload;
			}

			public void Forward(byte[] data)
			{
				m_DecoratorAlgo.Send(data);
			}

			public CipherLicenseProvider.MessageSink GetOwner()
			{
				return m_DecoratorAlgo;
			}
		}
		internal partial class CollectorState
		{
			private CipherLicenseProvider.Database m_DatabaseAlgo;

			private System.Collections.Generic.List<CipherLicenseProvider.MessageSink> producerAlgo;

			private System.Collections.Generic.List<CipherLicenseProvider.MessageSink> policyAlgo;

			private CipherLicenseProvider.ChannelReader _BridgeAlgo;

			private System.Threading.Thread m_CollectionAlgo;

			private bool m_ObjectAlgo;

			private System.Net.IPAddress structAlgo;

			private int itemAlgo;

			private int _RuleAlgo;

			public int ProducerCount()
			{
				return producerAlgo.Count;
			}

			/// <summary>
			/// Returns the live list rather than a snapshot, so callers see later changes to the
			/// producers.
			/// </summary>
			public System.Collections.Generic.IEnumerable<CipherLicenseProvider.MessageSink> GetProducers()
			{
				return producerAlgo;
			}
		}

		/// <summary>
		/// Starts with a buffer the size of one AdapterInfoBuffer. When the call returns 111, the
		/// buffer is grown to the size written back and the call is repeated once. Any other
		/// nonzero result or an exception yields an empty string. Only the first structure is read,
		/// and _ConfigMapper bytes of descriptorMapper are each formatted and concatenated.
		/// </summary>
		internal static string GetAdapterAddress() {
			string address = string.Empty;
			try
			{
				long size = Marshal.SizeOf(typeof(CipherLicenseProvider.AdapterInfoBuffer));
				IntPtr buffer = Marshal.AllocHGlobal(new IntPtr(size));
				int result = GetAdaptersInfo(buffer, ref size);
				if (result == 111)
				{
					buffer = Marshal.ReAllocHGlobal(buffer, new IntPtr(size));
					result = GetAdaptersInfo(buffer, ref size);
				}
				if (result == 0)
				{
					CipherLicenseProvider.AdapterInfoBuffer info = (CipherLicenseProvider.AdapterInfoBuffer)Marshal.PtrToStructure(buffer, typeof(CipherLicenseProvider.AdapterInfoBuffer));
					for (int i = 0; i < info._ConfigMapper; i++)
                    {
                        address += info.descriptorMapper[i].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
	                }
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
            if (address == string.Empty)
			{
				address = "";
			}
			return address;
		}

        /// <summary>
        /// Looks up a name once and caches it, marking the lookup done before it starts so that a
        /// failing search is not repeated. It runs the same query as the first search in
        /// ComputeMachineId and takes the first entry whose name lacks a given substring and whose
        /// property at resource 3312 matches neither rejected value. Errors from single entries
        /// only skip that entry.
        /// </summary>
        private static string GetInstanceName()
		{
			if (!_RegistryAlgo)
			{
				_RegistryAlgo = true;
				try
				{
					string name = string.Empty;
					CipherLicenseProvider.WmiSearcher searcher = new CipherLicenseProvider.WmiSearcher(Encryption.ProtectionHelper.DecryptResourceString(3230));
					foreach (CipherLicenseProvider.WmiObject entry in searcher.Get())
					{
						try
						{
							if (name == string.Empty && entry.Properties[Encryption.ProtectionHelper.DecryptResourceString(3706)] != null && entry.Properties[Encryption.ProtectionHelper.DecryptResourceString(3706)].GetValue() != null)
							{
								name = entry.Properties[Encryption.ProtectionHelper.DecryptResourceString(3706)].GetValue().ToString();
								if (name.Length > 0 && name.IndexOf(Encryption.ProtectionHelper.DecryptResourceString(3732)) >= 0)
								{
									name = "";
								}
								if (entry.Properties[Encryption.ProtectionHelper.DecryptResourceString(3312)] != null && entry.Properties[Encryption.ProtectionHelper.DecryptResourceString(3312)].GetValue() != null)
								{
									if (entry.Properties[Encryption.ProtectionHelper.DecryptResourceString(3312)].GetValue().ToString() == Encryption.ProtectionHelper.DecryptResourceString(3342))
									{
										name = "";
									}
									if (entry.Properties[Encryption.ProtectionHelper.DecryptResourceString(3312)].GetValue().ToString() == Encryption.ProtectionHelper.DecryptResourceString(3352))
									{
										name = "";
									}
								}
								if (name.Length == 0)
								{
									name = string.Empty;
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
					if (name == string.Empty)
					{
						name = "";
					}
					_InstanceAlgo = name;
					// Keeps the text after the last backslash, so "A\B" becomes "B"; a name
					// without a backslash stays as it is.
					if (_InstanceAlgo.Length > 0)
					{
						string[] parts = _InstanceAlgo.Split(new char[]
						{
							'\\'
						});
						_InstanceAlgo = parts[parts.Length - 1];
					}
				}
				catch
				{
					_InstanceAlgo = "";
				}
			}
			return _InstanceAlgo;
		}
    }
}
