/*
 * Nested helpers of a machine-bound license provider: a WMI connection wrapper, property bags that
 * read values lazily, enumerators over value sources, an HTTP upload client, and two heartbeat
 * classes that repeatedly check in with a license server. The heartbeats build a request from a
 * license id, a fresh random nonce, a session Guid and a payload. They count a check-in as
 * confirmed only when the reply carries that nonce back. When no confirmation arrives within the
 * timeout, they set the license status to a communication error, stop their timer and run expiry
 * handling. That handling can show a message, disable the main window and end the process.
 * ValidationHeartbeat keeps a static, lock-guarded registry of sessions by key, so several can be
 * checked or stopped together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using IntelliLock.Licensing;

namespace Licensing
{
	internal partial class MachineLicenseProvider : LicenseProvider
	{
		internal partial class WmiQuery
		{
			/// <summary>
			/// Reads the COM vtable from locator and takes its fourth entry (offset 3 × pointer
			/// size, after the three IUnknown slots) as ConnectServer. It calls that entry with a
			/// resource string and null credentials, locale, authority and context. It returns null
			/// on a negative HRESULT, a null services pointer or any exception. The finally block
			/// releases locator on every path, so the caller gives up its reference and must not
			/// release it again.
			/// </summary>
			internal unsafe static NativeHandle FromComPointer(IntPtr locator)
			{
				try
				{
					IntPtr* value = (IntPtr*)locator.ToPointer();
					NativeMethods.ConnectServerDelegate connectServer = Marshal.GetDelegateForFunctionPointer<NativeMethods.ConnectServerDelegate>(Marshal.ReadIntPtr(*value, IntPtr.Size * 3));
					IntPtr resource = NativeMethods.SysAllocString(LicenseHelpers.StringResources.GetString(10920));
					IntPtr user = IntPtr.Zero;
					IntPtr password = IntPtr.Zero;
					IntPtr locale = IntPtr.Zero;
					IntPtr authority = IntPtr.Zero;
					IntPtr context = IntPtr.Zero;
					int result = connectServer(locator, resource, user, password, locale, 0, authority, context, out var services);
					// The BSTR is freed only after connectServer has returned, because the callee
					// reads it during the call.
					NativeMethods.SysFreeString(resource);
					if (result < 0 || services == IntPtr.Zero)
					{
						return null;
					}
					return new NativeHandle(services);
				}
				catch
				{
					return null;
				}
				finally
				{
					if (locator != IntPtr.Zero)
					{
						Marshal.Release(locator);
					}
				}
			}

			/// <summary>
			/// User and password start as empty strings, not null. The path is kept as given if it
			/// already contains a marker resource string; otherwise another resource string is put
			/// in front of it.
			/// </summary>
			public WmiQuery(string path)
			{
				_QueueModel = "";
				m_RegModel = "";
				_ParserModel = "";
				_QueueModel = path;
				if (!_QueueModel.Contains(LicenseHelpers.StringResources.GetString(10904)))
				{
					_QueueModel = LicenseHelpers.StringResources.GetString(10944) + _QueueModel;
				}
			}

			public WmiQuery(string path, string user)
				: this(path)
			{
				m_RegModel = user;
			}

			/// <summary>
			/// Each overload runs the shorter one first, so path normalisation happens exactly once
			/// and user and password are layered on afterwards.
			/// </summary>
			public WmiQuery(string path, string user, string password)
				: this(path, user)
			{
				_ParserModel = password;
			}
		}

		internal class StringPropertyBag : ILicenseNode
		{
			internal Dictionary<string, string> m_DispatcherModel;

			/// <summary>
			/// Tries an exact key lookup first, then a linear scan that compares upper-cased keys,
			/// so "serial" finds a stored "Serial" on the second pass. If two keys differ only by
			/// case, the first one met in dictionary order wins. Returns null when nothing matches,
			/// so callers must check for null.
			/// </summary>
			public LicenseEntry this[string name]
			{
				get
				{
					string value = "";
					if (m_DispatcherModel.TryGetValue(name, out value))
					{
						return new LicenseEntry(value);
					}
					string upperName = name.ToUpper();
					foreach (KeyValuePair<string, string> item in m_DispatcherModel)
					{
						if (item.Key.ToUpper() == upperName)
						{
							return new LicenseEntry(item.Value);
						}
					}
					return null;
				}
			}

			public ILicenseNode Properties => this;

			public StringPropertyBag()
			{
				m_DispatcherModel = new Dictionary<string, string>();
			}
		}

		/// <summary>
		/// Wraps one IValueSource and fetches properties on demand, caching each non-null result
		/// under the exact name requested.
		/// </summary>
		internal class ObjectPropertyBag : ILicenseNode, IDisposable
		{
			internal Dictionary<string, LicenseEntry> m_StatusModel;

			private readonly IValueSource _ValueModel;

			private bool interceptorModel;

			public LicenseEntry this[string name]
			{
				get
				{
					LicenseEntry value = null;
					// Null results are not cached, so a missing property is asked of the source
					// again on every lookup. Names cached before Dispose still resolve afterwards;
					// uncached ones return null once the flag is set.
					if (m_StatusModel.TryGetValue(name, out value))
					{
						return value;
					}
					object obj = FetchValue(name);
					if (obj == null)
					{
						return null;
					}
					value = new LicenseEntry(obj);
					m_StatusModel.Add(name, value);
					return value;
				}
			}

			public ILicenseNode Properties => this;

			public ObjectPropertyBag(IValueSource source)
			{
				m_StatusModel = new Dictionary<string, LicenseEntry>();
				_ValueModel = source;
			}

			private object FetchValue(string name)
			{
				if (interceptorModel || _ValueModel == null)
				{
					return null;
				}
				return ReadValue(_ValueModel, name);
			}

			internal static object ReadValue(IValueSource source, string name)
			{
				return source.GetProperty(name);
			}

			/// <summary>
			/// Only sets the flag that makes FetchValue return null; it neither clears the cache
			/// nor touches the source. The finalizer calls the same method.
			/// </summary>
			public void Dispose()
			{
				if (!interceptorModel)
				{
					interceptorModel = true;
				}
			}

			~ObjectPropertyBag()
			{
				Dispose();
			}
		}

		internal class PropertyBagList : PropertyCollectionBase, IEnumerable<ILicenseNode>, IEnumerable
		{
			internal List<ILicenseNode> structModel;

			public IEnumerator<ILicenseNode> GetEnumerator()
			{
				return structModel.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return structModel.GetEnumerator();
			}

			public PropertyBagList()
			{
				structModel = new List<ILicenseNode>();
			}
		}

		/// <summary>
		/// Every GetEnumerator call builds a new PropertyBagEnumerator over the same _InfoModel
		/// collection object, and each one calls Reset2 on that collection when it is constructed.
		/// </summary>
		internal class EmptyQueryResult : PropertyCollectionBase, IEnumerable<ILicenseNode>, IEnumerable, IDisposable
		{
			internal ValueSourceCollection _InfoModel;

			private bool _DefinitionModel;

			public IEnumerator<ILicenseNode> GetEnumerator()
			{
				return new PropertyBagEnumerator(_InfoModel);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return new PropertyBagEnumerator(_InfoModel);
			}

			public void Dispose()
			{
				if (!_DefinitionModel)
				{
					_DefinitionModel = true;
				}
			}

			~EmptyQueryResult()
			{
				Dispose();
			}
		}

		internal class PropertyBagEnumerator : IEnumerator<ILicenseNode>, IEnumerator, IDisposable
		{
			private readonly ValueSourceCollection _CodeModel;

			private bool mockModel;

			private ILicenseNode _RepositoryModel;

			public ILicenseNode Current
			{
				get
				{
					return _RepositoryModel;
				}
				private set
				{
					_RepositoryModel = value;
				}
			}

			object IEnumerator.Current => Current;

			/// <summary>
			/// Resets a non-null collection so enumeration begins at its first item. With a null
			/// collection, GetNextSource returns null and the enumeration is empty.
			/// </summary>
			internal PropertyBagEnumerator(ValueSourceCollection sources)
			{
				Current = null;
				_CodeModel = sources;
				if (sources != null)
				{
					sources.Reset2();
				}
			}

			/// <summary>
			/// Each successful step wraps the next source in a new ObjectPropertyBag; earlier bags
			/// are not disposed here. After Dispose this always returns false.
			/// </summary>
			public bool MoveNext()
			{
				if (!mockModel)
				{
					IValueSource source = GetNextSource(_CodeModel);
					if (source != null)
					{
						Current = new ObjectPropertyBag(source);
						return true;
					}
				}
				return false;
			}

			internal static IValueSource GetNextSource(ValueSourceCollection sources)
			{
				if (sources == null)
				{
					return null;
				}
				IValueSource source = null;
				// Asks the collection for a single item (1u) and discards the count output, so
				// only a null source ends the enumeration.
				sources.Next(-1, 1u, out source, out var _);
				return source;
			}

			public void Reset()
			{
				if (!mockModel && _CodeModel != null)
				{
					_CodeModel.Reset2();
				}
			}

			public void Dispose()
			{
				if (!mockModel)
				{
					mockModel = true;
				}
			}
		}

		internal class UploadClient
		{
			private string containerModel;

			/// <summary>
			/// If the URL ends with a resource suffix, its last five characters are replaced with
			/// another resource string; the fixed 5 matches that suffix's length.
			/// </summary>
			public UploadClient(string url)
			{
				containerModel = string.Empty;
				containerModel = url;
				if (containerModel.EndsWith(LicenseHelpers.StringResources.GetString(10976)))
				{
					containerModel = containerModel.Substring(0, containerModel.Length - 5) + LicenseHelpers.StringResources.GetString(10990);
				}
			}

			/// <summary>
			/// Swallows every error and returns an empty array, whereas TrySend reports failure
			/// through its return value. The heartbeats call Send and treat any reply shorter than
			/// 8 bytes as no reply.
			/// </summary>
			public byte[] Send(byte[] data)
			{
				return SendSafe(containerModel, data);
			}

			public bool TrySend(byte[] data, out byte[] response)
			{
				try
				{
					response = Upload(containerModel, data);
					return true;
				}
				catch
				{
					response = new byte[0];
					return false;
				}
			}

			private static byte[] SendSafe(string url, byte[] data)
			{
				try
				{
					return Upload(url, data);
				}
				catch
				{
					return new byte[0];
				}
			}

			/// <summary>
			/// Creates a fresh WebClient for each call, adds one header taken from resources,
			/// uploads with a resource-supplied method, and disposes the client when done.
			/// </summary>
			private static byte[] Upload(string url, byte[] data)
			{
				using WebClient webClient = new WebClient();
				webClient.Headers.Add(LicenseHelpers.StringResources.GetString(11004), LicenseHelpers.StringResources.GetString(11032));
				return webClient.UploadData(new Uri(url), LicenseHelpers.StringResources.GetString(11102), data);
			}
		}

		private class ExpiryTimerGuard
		{
			internal static Timer _VisitorModel;

			private static bool m_AccountModel;

			private static object _CustomerModel;

			/// <summary>
			/// Runs under a static lock, and m_AccountModel latches to true, so expiry fires at
			/// most once however many ticks arrive. It fires only while instanceIdentifier is set,
			/// and the timer is then disposed from inside its own callback.
			/// </summary>
			internal static void CheckExpiry(object state)
			{
				lock (_CustomerModel)
				{
					if (!m_AccountModel && MachineLicenseProvider.instanceIdentifier)
					{
						m_AccountModel = true;
						MachineLicenseProvider.ExpireLicense(true);
						StopTimer();
					}
				}
			}

			/// <summary>
			/// Clears the field even when it is already null, so repeated calls do nothing further.
			/// </summary>
			public static void StopTimer()
			{
				if (_VisitorModel != null)
				{
					_VisitorModel.Dispose();
				}
				_VisitorModel = null;
			}

			static ExpiryTimerGuard()
			{
				m_AccountModel = false;
				_CustomerModel = new object();
			}
		}

		internal class ExpiryHeartbeat
		{
			internal static ExpiryHeartbeat m_RequestModel;

			internal Timer m_TestModel;

			private ulong proxyModel;

			private byte[] m_AdvisorModel;

			private int registryModel;

			private string m_SchemaModel;

			private DateTime _WorkerModel;

			private Guid mappingModel;

			private int m_CreatorModel;

			private DateStampParser printerModel;

			/// <summary>
			/// Shows the parser's message only when _ConsumerCollection is set. If stubCollection
			/// is also set, it may first start a repeating 30000 ms (30 s) timer and disables the
			/// main window on Windows. LicenseExpiredCall runs in all cases. When stubCollection is
			/// set, the process is then terminated with exit code 1, so nothing after this call
			/// runs.
			/// </summary>
			internal static void HandleExpiry(DateStampParser parser)
			{
				if (parser._ConsumerCollection)
				{
					string message = parser.m_BroadcasterModel;
					if (parser.stubCollection)
					{
						if (MachineLicenseProvider.algoIdentifier)
						{
							ExpiryTimerTarget.stubModel = new Timer(new ExpiryTimerTarget().OnTick, null, _PredicateIdentifier, 30000);
						}
						try
						{
							// The platform check keeps the Windows-only EnableWindow call off
							// other systems; any exception from it is ignored.
							if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
							{
								EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
							}
						}
						catch
						{
						}
					}
					ShowMessage(message);
				}
				EvaluationMonitor.LicenseExpiredCall();
				if (!parser.stubCollection)
				{
					return;
				}
				try
				{
					TerminateProcess(GetCurrentProcessHandle(), 1);
				}
				catch
				{
				}
			}

			/// <summary>
			/// Sets the last-confirmation time to construction time, so the timeout is measured
			/// from creation until the first confirmed ping.
			/// </summary>
			public ExpiryHeartbeat(ulong licenseId, byte[] payload, Guid sessionId, int timeoutSeconds, string serverUrl, int interval, DateStampParser parser)
			{
				proxyModel = licenseId;
				m_AdvisorModel = payload;
				mappingModel = sessionId;
				registryModel = timeoutSeconds;
				m_SchemaModel = serverUrl;
				m_CreatorModel = interval;
				printerModel = parser;
				_WorkerModel = DateTime.Now;
			}

			/// <summary>
			/// Sets due time and period to infinite before disposing so no further ticks are
			/// queued. It also clears the static m_RequestModel whether or not that field points at
			/// this instance.
			/// </summary>
			public void StopHeartbeat()
			{
				if (m_TestModel != null)
				{
					try
					{
						m_TestModel.Change(-1, -1);
						m_TestModel.Dispose();
						m_TestModel = null;
					}
					catch
					{
					}
				}
				m_RequestModel = null;
			}

			/// <summary>
			/// Works like a timer tick but uses opcode 2 and skips the timeout check.
			/// </summary>
			internal void SendPing()
			{
				try
				{
					byte[] idBytes = BitConverter.GetBytes(proxyModel);
					byte[] nonce = new byte[8];
					RandomNumberGenerator.Fill(nonce);
					// Request layout: byte 0 is the opcode; bytes 1–8 hold the license id in
					// machine byte order; bytes 9–16 the nonce; bytes 17–32 the session Guid; the
					// payload follows from byte 33. A 10-byte payload therefore gives a 43-byte
					// request.
					byte[] request = new byte[33 + m_AdvisorModel.Length];
					request[0] = 2;
					Array.Copy(idBytes, 0, request, 1, 8);
					Array.Copy(nonce, 0, request, 9, 8);
					Array.Copy(mappingModel.ToByteArray(), 0, request, 17, 16);
					Array.Copy(m_AdvisorModel, 0, request, 33, m_AdvisorModel.Length);
					UploadClient uploadClient = new UploadClient(m_SchemaModel);
					byte[] response = uploadClient.Send(request);
					// An empty array from a failed Send returns here and leaves the timestamp
					// unchanged, so the timeout keeps running.
					if (response == null || response.Length < 8)
					{
						return;
					}
					byte[] decrypted = new byte[0];
					SymmetricAlgorithm symmetricAlgorithm = LicenseHelpers.StringResources.CreateSymmetricAlgorithm();
					symmetricAlgorithm.Mode = CipherMode.CBC;
					// Decrypts the whole reply in CBC mode with the provider's key and IV. A
					// padding or length error throws and is swallowed by the catch below.
					ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(MachineLicenseProvider._SystemIdentifier, MachineLicenseProvider._CallbackIdentifier);
					MemoryStream memoryStream = new MemoryStream();
					CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
					cryptoStream.Write(response, 0, response.Length);
					cryptoStream.FlushFinalBlock();
					decrypted = memoryStream.ToArray();
					memoryStream.Close();
					cryptoStream.Close();
					// Only an 8-byte plaintext equal to the nonce sent in this call counts, so a
					// reply recorded from an earlier request does not refresh the timestamp.
					if (decrypted != null && decrypted.Length == 8 && MachineLicenseProvider.CompareBytes(decrypted, nonce, 0, 0, 8))
					{
						_WorkerModel = DateTime.Now;
					}
				}
				catch
				{
				}
			}

			/// <summary>
			/// registryModel is in seconds. With a timeout of 300 and the last confirmation 301 s
			/// ago, the expiry branch runs; otherwise the method sends an opcode 1 ping and handles
			/// the reply as SendPing does.
			/// </summary>
			internal void OnTimerElapsed(object state)
			{
				if ((DateTime.Now - _WorkerModel).TotalSeconds > registryModel)
				{
					// Depending on the monitor flag, the status is set directly or through the
					// token calls that match the license location (HDD or ExternalAssembly).
					if (EvaluationMonitor.PushIdentifier()._ProccesorAdapter)
					{
						EvaluationMonitor.PushIdentifier().reponseAdapter = LicenseStatus.CommunicationError;
					}
					else
					{
						if (EvaluationMonitor.PushIdentifier().VisitToken() == LicenseLocation.HDD)
						{
							EvaluationMonitor.PushIdentifier().ExcludeToken(LicenseStatus.CommunicationError);
						}
						if (EvaluationMonitor.PushIdentifier().VisitToken() == LicenseLocation.ExternalAssembly)
						{
							EvaluationMonitor.PushIdentifier().DestroyToken(LicenseStatus.CommunicationError);
						}
					}
					// Stops the timer before HandleExpiry, which may end the process, so no
					// further tick can re-enter this path.
					StopHeartbeat();
					EvaluationMonitor.ServerTimeout();
					HandleExpiry(printerModel);
				}
				else
				{
					try
					{
						byte[] idBytes = BitConverter.GetBytes(proxyModel);
						byte[] nonce = new byte[8];
						RandomNumberGenerator.Fill(nonce);
						byte[] request = new byte[33 + m_AdvisorModel.Length];
						request[0] = 1;
						Array.Copy(idBytes, 0, request, 1, 8);
						Array.Copy(nonce, 0, request, 9, 8);
						Array.Copy(mappingModel.ToByteArray(), 0, request, 17, 16);
						Array.Copy(m_AdvisorModel, 0, request, 33, m_AdvisorModel.Length);
						UploadClient uploadClient = new UploadClient(m_SchemaModel);
						byte[] response = uploadClient.Send(request);
						if (response == null || response.Length < 8)
						{
							return;
						}
						byte[] decrypted = new byte[0];
						SymmetricAlgorithm symmetricAlgorithm = LicenseHelpers.StringResources.CreateSymmetricAlgorithm();
						symmetricAlgorithm.Mode = CipherMode.CBC;
						ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(MachineLicenseProvider._SystemIdentifier, MachineLicenseProvider._CallbackIdentifier);
						MemoryStream memoryStream = new MemoryStream();
						CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
						cryptoStream.Write(response, 0, response.Length);
						cryptoStream.FlushFinalBlock();
						decrypted = memoryStream.ToArray();
						memoryStream.Close();
						cryptoStream.Close();
						if (decrypted != null && decrypted.Length == 8 && MachineLicenseProvider.CompareBytes(decrypted, nonce, 0, 0, 8))
						{
							_WorkerModel = DateTime.Now;
						}
					}
					catch
					{
					}
				}
			}
		}

		internal class ValidationHeartbeat
		{
			/// <summary>
			/// Shared registry of sessions by key. StopAll, ValidateAll, DisposeAll and the per-key
			/// methods all lock on this dictionary while they use it.
			/// </summary>
			private static Dictionary<string, ValidationHeartbeat> mapModel;

			internal Timer m_DescriptorModel;

			private ulong _PoolModel;

			private byte[] m_ExporterModel;

			private int processModel;

			private string objectModel;

			private DateTime _SingletonModel;

			private Guid _ProccesorModel;

			private int reponseModel;

			private AdapterProbe _BaseModel;

			private DateStampParser _RoleModel;

			internal NetworkCredential policyModel;

			internal string _ObserverModel;

			internal string _WatcherModel;

			private bool messageModel;

			private static void NotifyExpired(DateStampParser parser)
			{
				ExpiryHeartbeat.HandleExpiry(parser);
			}

			/// <summary>
			/// Stops every session's timer but keeps the entries, whereas DisposeAll calls
			/// ResetState on each and then empties the map.
			/// </summary>
			internal static void StopAll()
			{
				lock (mapModel)
				{
					foreach (KeyValuePair<string, ValidationHeartbeat> item in mapModel)
					{
						item.Value.Stop();
					}
				}
			}

			internal static void StopSession(string key)
			{
				lock (mapModel)
				{
					if (mapModel.ContainsKey(key))
					{
						mapModel[key].Stop();
					}
				}
			}

			internal static int SessionCount()
			{
				return mapModel.Count;
			}

			internal static void DisposeAll()
			{
				lock (mapModel)
				{
					foreach (KeyValuePair<string, ValidationHeartbeat> item in mapModel)
					{
						item.Value.ResetState();
					}
					mapModel.Clear();
				}
			}

			internal static void DisposeSession(string key)
			{
				lock (mapModel)
				{
					if (mapModel.ContainsKey(key))
					{
						mapModel[key].ResetState();
						mapModel.Remove(key);
					}
				}
			}

			internal static void Clear()
			{
				lock (mapModel)
				{
					mapModel.Clear();
				}
			}

			/// <summary>
			/// Dictionary.Add throws ArgumentException if the key is already registered.
			/// </summary>
			internal static void Register(string key, ValidationHeartbeat heartbeat)
			{
				mapModel.Add(key, heartbeat);
			}

			internal ValidationHeartbeat(ulong licenseId, byte[] payload, Guid sessionId, int timeoutSeconds, string serverUrl, int interval, DateStampParser parser, AdapterProbe probe)
			{
				// A random id for this session, passed to the per-session ServerTimeout call when
				// it expires.
				_WatcherModel = Guid.NewGuid().ToString();
				_PoolModel = licenseId;
				m_ExporterModel = payload;
				_ProccesorModel = sessionId;
				processModel = timeoutSeconds;
				objectModel = serverUrl;
				reponseModel = interval;
				_RoleModel = parser;
				_BaseModel = probe;
				_SingletonModel = DateTime.Now;
			}

			public void Stop()
			{
				if (m_DescriptorModel != null)
				{
					try
					{
						m_DescriptorModel.Change(-1, -1);
						m_DescriptorModel.Dispose();
						m_DescriptorModel = null;
					}
					catch
					{
					}
				}
			}

			internal void ResetState()
			{
			}

			internal void ResetChannel()
			{
			}

			internal static void ValidateAll(object state)
			{
				lock (mapModel)
				{
					foreach (KeyValuePair<string, ValidationHeartbeat> item in mapModel)
					{
						item.Value.Validate(state);
					}
				}
			}

			internal static void ValidateSession(object state, string key)
			{
				lock (mapModel)
				{
					if (mapModel.ContainsKey(key))
					{
						mapModel[key].Validate(state);
					}
				}
			}

			/// <summary>
			/// Returns at once while messageModel is set. A boxed true state selects opcode 2;
			/// anything else, null included, selects opcode 1. The reply must pass
			/// DateStampParser.Validate, and its body must start with the 8-byte nonce followed by
			/// the 16-byte session Guid before the timestamp is refreshed.
			/// </summary>
			internal void Validate(object state)
			{
				if (messageModel)
				{
					return;
				}
				if (_BaseModel == null)
				{
					ResetChannel();
				}
				if (_BaseModel != null)
				{
					try
					{
						byte[] idBytes = BitConverter.GetBytes(_PoolModel);
						byte[] nonce = new byte[8];
						RandomNumberGenerator.Fill(nonce);
						byte[] request = new byte[33 + m_ExporterModel.Length];
						if (state is bool flag && flag)
						{
							request[0] = 2;
						}
						else
						{
							request[0] = 1;
						}
						Array.Copy(idBytes, 0, request, 1, 8);
						Array.Copy(nonce, 0, request, 9, 8);
						Array.Copy(_ProccesorModel.ToByteArray(), 0, request, 17, 16);
						Array.Copy(m_ExporterModel, 0, request, 33, m_ExporterModel.Length);
						byte[] reply = _BaseModel.SendRequest(request, 13);
						if (reply != null && reply.Length >= 8)
						{
							byte[] response = reply;
							if (DateStampParser.Validate(response))
							{
								MemoryStream input = new MemoryStream(response);
								BinaryReader binaryReader = new BinaryReader(input);
								input.Position = 0L;
								byte[] header = binaryReader.ReadBytes(binaryReader.ReadInt32());
								// The body length is the total minus the 4-byte length prefix
								// minus the header. A 40-byte reply with a 12-byte header leaves
								// 24 bytes: 8 for the nonce and 16 for the Guid.
								byte[] body = binaryReader.ReadBytes((int)(input.Length - 4 - header.Length));
								binaryReader.Close();
								if (MachineLicenseProvider.CompareBytes(nonce, body, 0, 0, 8) && MachineLicenseProvider.CompareBytes(_ProccesorModel.ToByteArray(), body, 0, 8, 16))
								{
									_SingletonModel = DateTime.Now;
								}
							}
						}
					}
					catch
					{
						// ResetState and ResetChannel each run in their own try, so a failure in
						// one does not skip the other.
						try
						{
							ResetState();
						}
						catch
						{
						}
						try
						{
							ResetChannel();
						}
						catch
						{
						}
					}
				}
				// The timeout check runs even when there is no probe or the exchange threw, so
				// failed attempts still count toward the timeout.
				if ((DateTime.Now - _SingletonModel).TotalSeconds > processModel)
				{
					if (EvaluationMonitor.PushIdentifier()._ProccesorAdapter)
					{
						EvaluationMonitor.PushIdentifier().reponseAdapter = LicenseStatus.CommunicationError;
					}
					else
					{
						if (EvaluationMonitor.PushIdentifier().VisitToken() == LicenseLocation.HDD)
						{
							EvaluationMonitor.PushIdentifier().ExcludeToken(LicenseStatus.CommunicationError);
						}
						if (EvaluationMonitor.PushIdentifier().VisitToken() == LicenseLocation.ExternalAssembly)
						{
							EvaluationMonitor.PushIdentifier().DestroyToken(LicenseStatus.CommunicationError);
						}
					}
					Stop();
					// Reports the timeout for this session's id and then the general timeout,
					// before expiry handling, which may end the process.
					EvaluationMonitor.ServerTimeout(_WatcherModel);
					EvaluationMonitor.ServerTimeout();
					NotifyExpired(_RoleModel);
				}
			}

			static ValidationHeartbeat()
			{
				mapModel = new Dictionary<string, ValidationHeartbeat>();
			}
		}

		internal class ValidationState
		{
			internal int stateModel;

			internal int _TestsModel;
		}
	}
}
