/*
 * Wraps native license objects, reads their properties, and runs periodic server checks that mark
 * the license as expired when no valid reply arrives in time. ReadFromPointer calls one vtable
 * entry of a native object to get a LicenseHandle, while LicenseLookup, LicenseEnumerator and
 * LicenseEnumerable walk a LicenseSequence and cache each source's property values.
 * LicenseSettings serves values from an in-memory dictionary. LicenseSession posts a 33-byte
 * header plus payload through LicenseVerifier, decrypts the reply and refreshes its last-success
 * time when the random nonce comes back. LicenseHeartbeat does the same over a LicenseChannel and
 * keeps a static registry of instances. Once the seconds since the last success pass the
 * configured limit, the status becomes TrialExpired, timers stop and HandleExpiry may show a
 * message, disable the main window and end the process.
 */
#pragma warning disable 1591

namespace App.Licensing
{
	
		internal partial class LicenseKeyProvider : System.ComponentModel.LicenseProvider  
		{
			internal partial class AdapterQuery
			{
				/// <summary>
				/// Treats l as a COM-style interface pointer: its first word points to the vtable,
				/// and the entry at index 3 becomes a ConnectServerDelegate. Returns null on a
				/// failing HRESULT, a null out pointer or any exception. In every case the finally
				/// block releases l once, so the caller gives up its reference by calling this.
				/// </summary>
				internal static unsafe LicenseHandle ReadFromPointer(System.IntPtr l) 
				{
					try
					{
						var vt = (System.IntPtr*)l.ToPointer();
						// Index 3 counts from zero, so with 8-byte pointers the entry is read at
						// byte offset 24 of the vtable.
						var catFunc = (NativeLicenseApi.ConnectServerDelegate)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(System.Runtime.InteropServices.Marshal.ReadIntPtr(*vt, System.IntPtr.Size * 3),typeof(NativeLicenseApi.ConnectServerDelegate));
		
						// The argument is passed as a BSTR, so it is allocated here and freed with
						// SysFreeString right after the call, before the result is checked.
						System.IntPtr iH = NativeLicenseApi.SysAllocString(CryptoHelpers.AlgorithmFactory.GetString(10862));
						System.IntPtr pvReserved = System.IntPtr.Zero, pBindCtx = System.IntPtr.Zero;
						System.IntPtr pMoniker = System.IntPtr.Zero;
						System.IntPtr pBindOptions = System.IntPtr.Zero;
						System.IntPtr ppvObject;
						// All optional arguments are zero or null. A non-negative hr counts as
						// success, so success codes other than zero also pass.
						int hr = catFunc (l, iH, pvReserved, pBindCtx, pMoniker, 0, pBindOptions, System.IntPtr.Zero, out ppvObject);
						NativeLicenseApi.SysFreeString(iH);
						if (hr >= 0 && ppvObject != System.IntPtr.Zero) 
						{
							return new LicenseHandle(ppvObject);
						}
						return null;
					}
					catch
					{
						return null;
					}
					finally
					{
						if (l != System.IntPtr.Zero) 
							System.Runtime.InteropServices.Marshal.Release(l);
					}
				}

				public AdapterQuery(string l) 
				{
					_ClientHelper = "";
					m_FilterHelper = "";
					processHelper = "";
					_ClientHelper = l;
					// If the first argument does not contain one fixed string, a second fixed
					// string is put in front of it; otherwise the value is kept as given. A null
					// argument throws here.
					if (!_ClientHelper.Contains(CryptoHelpers.AlgorithmFactory.GetString(10846))) _ClientHelper = CryptoHelpers.AlgorithmFactory.GetString(10886) + _ClientHelper;
				}

				/// <summary>
				/// Chains to the one-argument constructor, so the prefix rule above also applies.
				/// </summary>
				public AdapterQuery(string l, string u): this(l) 
				{
					m_FilterHelper = u;
				}

				public AdapterQuery(string l, string u, string w): this(l, u) 
				{
					processHelper = w;
				}
			}

			/// <summary>
			/// Property bag backed by a string dictionary; values are wrapped in a new LicenseValue
			/// on each read.
			/// </summary>
			internal class LicenseSettings : AdapterObject
			{
#pragma warning disable CS0649
				internal System.Collections.Generic.Dictionary<string,string> observerHelper;

				/// <summary>
				/// Tries an exact key first, then compares upper-cased keys one by one. Example:
				/// stored key "Name" and query "NAME" miss TryGetValue but match in the loop.
				/// Returns null when nothing matches; with keys differing only in case, the first
				/// in enumeration order wins.
				/// </summary>
				public LicenseValue this[string l]
				{
					get
					{
						string u = "";
						if (observerHelper.TryGetValue(l, out u))
						{
							return new LicenseValue(u);
						}
						string w = l.ToUpper();
						foreach (var z in observerHelper)
						{
							if (z.Key.ToUpper () == w)
							{
								return new LicenseValue(z.Value);
							}
						}
						return null;
					}
				}

				/// <summary>
				/// Returns the object itself, so x.Properties["k"] and x["k"] read the same data.
				/// </summary>
				public AdapterObject Properties
				{
					get
					{
						return this;
					}
				}

				public LicenseSettings() 
				{
					observerHelper = new System.Collections.Generic.Dictionary<string, string>();
				}
#pragma warning restore CS0649
			}

			/// <summary>
			/// Reads properties from one LicenseSource on demand and caches every non-null result
			/// by name.
			/// </summary>
			internal class LicenseLookup : AdapterObject, System.IDisposable
			{
				internal System.Collections.Generic.Dictionary<string, LicenseValue> m_TestsHelper;
				private readonly LicenseSource m_DecoratorHelper;
				private bool m_PublisherHelper;

				public LicenseLookup(LicenseSource l) {
					m_TestsHelper = new System.Collections.Generic.Dictionary<string, LicenseValue>();
					m_DecoratorHelper = l;
				}

				/// <summary>
				/// A cache hit returns the same LicenseValue instance each time. A null result from
				/// the source is not cached, so that name is asked again on every access.
				/// </summary>
				public LicenseValue this[string l]
				{
					get
					{
						LicenseValue o = null;
						if (m_TestsHelper.TryGetValue(l, out o)) 
						{
							return o;
						}
						var si = FetchValue(l);
						if (si == null) 
						{
							return null;
						}
						o = new LicenseValue(si);
						m_TestsHelper.Add(l, o);
						return o;
					}
				}

				/// <summary>
				/// After Dispose this returns null, yet values cached earlier are still served by
				/// the indexer.
				/// </summary>
				private object FetchValue(string l) 
				{
					if (m_PublisherHelper)return null;
					if (m_DecoratorHelper == null) return null;
					return FetchFromSource(m_DecoratorHelper, l);
				}

				internal static System.Object FetchFromSource(LicenseSource l, string u) {
					return l.GetProperty(u);
				}

				/// <summary>
				/// Only sets the flag; the source itself is not released here. The finalizer calls
				/// this too.
				/// </summary>
				public void Dispose() 
				{
					if (!m_PublisherHelper) m_PublisherHelper = true;
				}

				~LicenseLookup() 
				{
					Dispose();
				}

				public AdapterObject Properties
				{
					get
					{
						return this;
					}
				}
			}

			/// <summary>
			/// Enumerable over a list filled by other code; the constructor starts it empty.
			/// </summary>
			internal class LicenseList : AdapterCollection, System.Collections.Generic.IEnumerable<AdapterObject>
			{
#pragma warning disable CS0649
				internal System.Collections.Generic.List<AdapterObject> _ValHelper;

				public System.Collections.Generic.IEnumerator<AdapterObject> GetEnumerator()
				{
					return _ValHelper.GetEnumerator();
				}
				System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
				{
					return _ValHelper.GetEnumerator();
				}

				public LicenseList()
				{
					_ValHelper = new System.Collections.Generic.List<AdapterObject>();
				}
#pragma warning restore CS0649
			}

			/// <summary>
			/// Every GetEnumerator call builds a new LicenseEnumerator over the same shared
			/// sequence, and that constructor resets the sequence, so starting a second enumeration
			/// restarts the cursor of the first.
			/// </summary>
			internal class LicenseEnumerable : AdapterCollection, System.Collections.Generic.IEnumerable<AdapterObject>, System.IDisposable
			{
				internal LicenseSequence prototypeHelper;
				private bool containerHelper;

				public System.Collections.Generic.IEnumerator<AdapterObject> GetEnumerator()
				{
					return new LicenseEnumerator(prototypeHelper);
				}
				System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
				{
					return new LicenseEnumerator(prototypeHelper);
				}

				public void Dispose()
				{
					if (!containerHelper) containerHelper = true;
				}

				~LicenseEnumerable()
				{
					Dispose();
				}
			}

			internal class LicenseEnumerator : System.Collections.Generic.IEnumerator<AdapterObject>
			{
				private readonly LicenseSequence _CallbackHelper;
				private bool orderHelper;
				private AdapterObject _RefHelper;

				/// <summary>
				/// Current starts as null. A null sequence is allowed, and MoveNext then returns
				/// false at once.
				/// </summary>
				internal LicenseEnumerator(LicenseSequence l)
				{
					Current = null;
					_CallbackHelper = l;
					if (l != null)
					{
						l.Reset2();
					}
				}
				public AdapterObject Current
				{
					get
					{
						return _RefHelper;
					}
					private set
					{
						_RefHelper = value;
					}
				}

				object System.Collections.IEnumerator.Current
				{
					get { return Current; }
				}

				/// <summary>
				/// Pulls one item per call and wraps it in a new LicenseLookup. Returns false after
				/// Dispose, with a null sequence, or when the sequence yields no item; Current
				/// keeps its last value then.
				/// </summary>
				public bool MoveNext()
				{
					if (!orderHelper)
					{
						var d = GetSource(_CallbackHelper);
						if (d != null)
						{
							Current = new LicenseLookup(d);
							return true;
						}
					}
					return false;
				}

				internal static LicenseSource GetSource(LicenseSequence l) 
				{
					if (l == null) {
						return null;
					}
					LicenseSource u = null;
					uint w;
					// Asks for one item; the returned count w is ignored, so the end is seen only
					// when u stays null.
					l.Next(-1, 1, out u, out w);
					return u;
				}

				/// <summary>
				/// Does nothing once disposed.
				/// </summary>
				public void Reset()
				{
					if (!orderHelper && _CallbackHelper != null) 
					{
						_CallbackHelper.Reset2();
					}
				}

				public void Dispose()
				{
					if (!orderHelper)
						orderHelper = true;
				}
			}

			/// <summary>
			/// Sends byte payloads by HTTP to an address fixed at construction.
			/// </summary>
			internal class LicenseVerifier
			{
				private string m_ExporterHelper;

				public LicenseVerifier(string l)
				{
					m_ExporterHelper = string.Empty;
					m_ExporterHelper = l;
					// If the address ends with one fixed string, its last five characters are cut
					// off and another fixed string is appended.
					if (m_ExporterHelper.EndsWith(CryptoHelpers.AlgorithmFactory.GetString(10918)))
					{
						m_ExporterHelper = m_ExporterHelper.Substring(0, m_ExporterHelper.Length - 5) + CryptoHelpers.AlgorithmFactory.GetString(10932);
					}
				}

				/// <summary>
				/// Any failure gives an empty array, which callers reject by its length; TryUpload
				/// reports the same failure through its bool instead.
				/// </summary>
				public byte[] Upload(byte[] l)
				{
					return UploadSafe(m_ExporterHelper, l);
				}

				public bool TryUpload(byte[] l, out byte[] u) 
				{
					try
					{
						u = UploadData(m_ExporterHelper, l);
						return true;
					}
					catch
					{
						u = new byte[0];
						return false;
					}
				}

				private static byte[] UploadSafe(string l, byte[] u)
				{
					try
					{
						return UploadData(l, u);
					}
					catch
					{
						return new byte[0];
					}
				}

				private static byte[] UploadData(string l, byte[] u)
				{
					// A new WebClient per call carries one fixed header; a malformed address makes
					// the Uri constructor throw, which both callers catch.
					using (var wc = new System.Net.WebClient())
					{
						wc.Headers.Add(CryptoHelpers.AlgorithmFactory.GetString(10946), CryptoHelpers.AlgorithmFactory.GetString(10974));
						var z = wc.UploadData(new System.Uri(l), CryptoHelpers.AlgorithmFactory.GetString(11044), u);
						return z;
					}
				}
			}

			/// <summary>
			/// One-shot guard for a shared timer callback.
			/// </summary>
			private class LicenseRefreshTimer
			{
				internal static System.Threading.Timer bridgeHelper;
				private static bool _ParamsHelper;
				private static object _IssuerHelper;

				static LicenseRefreshTimer()
				{
					_ParamsHelper = false;
					_IssuerHelper = new object();
				}

				/// <summary>
				/// The flag is set under the lock before ApplyExpiry runs, so the expiry step
				/// happens at most once even if ticks overlap. It runs only while
				/// listenerSerializer is true, and the timer is stopped afterwards.
				/// </summary>
				internal static void OnRefreshTick(object l)
				{
					lock (_IssuerHelper)
					{
						if (!_ParamsHelper && listenerSerializer)
						{
							_ParamsHelper = true;
							ApplyExpiry(true);
							StopTimer();
						}
					}
				}

				public static void StopTimer()
				{
					if (bridgeHelper != null) bridgeHelper.Dispose();
					bridgeHelper = null;
				}
			}

			/// <summary>
			/// Checks the license against a server over HTTP and tracks the time of the last
			/// verified reply.
			/// </summary>
			internal class LicenseSession
			{
				internal static LicenseSession mockHelper;
				internal System.Threading.Timer paramHelper;
				private ulong _ReaderHelper;
				private byte[] _AdvisorHelper;
				private System.Guid taskHelper;
				private int _RecordHelper, m_PredicateHelper;
				private string registryHelper;
				private System.DateTime _InfoHelper;
				private LicenseSettings2 policyHelper;

				/// <summary>
				/// With _ProcModel set, optionally starts a notifier timer repeating every 30000
				/// ms, disables the main window and shows a message. LicenseExpiredCall always
				/// runs. The process is ended with exit code 1 whenever m_BroadcasterModel is set,
				/// even when _ProcModel is false.
				/// </summary>
				internal static void HandleExpiry(LicenseSettings2 l)
				{
					if (l._ProcModel)
					{
						var ss = l.comparatorRules;

						if (l.m_BroadcasterModel)
						{
							if (filterSerializer) {
								ExpiryNotifier._ComparatorHelper = new System.Threading.Timer (
									new System.Threading.TimerCallback ((new ExpiryNotifier ()).OnNotifyTick), null,
									_ProcessSerializer, 30000);
							}
							try
							{
								// Disabling the window is tried only on Windows; errors are
								// ignored so the message and later steps still run.
								if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
								{
									EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
								}
							}
							catch
							{ }
						}

						ShowMessage(ss);
					}

					IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();

					if (l.m_BroadcasterModel)
					{
						try// exit application
						{
							TerminateProcess(GetCurrentProcess(), 1);
						}
						catch
						{ }
					}
				}


				/// <summary>
				/// The last-success time starts at construction, so the first timeout is counted
				/// from here.
				/// </summary>
				public LicenseSession(ulong l, byte[] u, System.Guid w, int x, string y, int z, LicenseSettings2 aa) 
				{
					_ReaderHelper = l;
					_AdvisorHelper = u;
					taskHelper = w;
					_RecordHelper = x;
					registryHelper = y;
					m_PredicateHelper = z;
					policyHelper = aa;
					_InfoHelper = System.DateTime.Now;
				}

				/// <summary>
				/// Change(-1, -1) stops further callbacks before Dispose. The static mockHelper is
				/// cleared even when no timer was set.
				/// </summary>
				public void StopChecks()
				{
					if (paramHelper != null)
					{
						try
						{
							paramHelper.Change(-1, -1);
							paramHelper.Dispose();
							paramHelper = null;
						}
						catch
						{ }
					}
					mockHelper = null;
				}

				/// <summary>
				/// Builds the packet with type byte 2: bytes 1-8 hold the ulong in machine byte
				/// order, 9-16 a random nonce, 17-32 the Guid, and then the payload. The decrypted
				/// reply must be exactly 8 bytes equal to the nonce; only then is the last-success
				/// time moved. Any failure leaves it unchanged.
				/// </summary>
				internal void SendHeartbeat() 
				{
					try
					{
						var cI = System.BitConverter.GetBytes(_ReaderHelper);
						var nd = new byte[8];
						System.Security.Cryptography.RandomNumberGenerator.Fill(nd);
						// 33 is 1 type byte + 8 + 8 nonce bytes + 16 Guid bytes; a 10-byte payload
						// gives a 43-byte packet.
						var jl = new byte[33 + _AdvisorHelper.Length];
						jl[0] = 2;
						System.Array.Copy(cI, 0, jl, 1, 8);
						System.Array.Copy(nd, 0, jl, 9, 8);
						System.Array.Copy(taskHelper.ToByteArray(), 0, jl, 17, 16);
						System.Array.Copy(_AdvisorHelper, 0, jl, 33, _AdvisorHelper.Length);
						var hd = new LicenseVerifier(registryHelper);
						var rk = hd.Upload(jl);

						if (rk != null && rk.Length >= 8)
						{
							var tey = new byte[0];

							var vd = CryptoHelpers.AlgorithmFactory.CreateAlgorithm();
							vd.Mode = System.Security.Cryptography.CipherMode.CBC;
							// Key and IV come from fields of the outer class.
							var djz = vd.CreateDecryptor(m_AttrSerializer, composerSerializer);

							var ycSlJp = new System.IO.MemoryStream();
							var vvTH = new System.Security.Cryptography.CryptoStream(ycSlJp, djz, System.Security.Cryptography.CryptoStreamMode.Write);
							vvTH.Write(rk, 0, rk.Length);
							// The final block strips the padding; a reply with bad padding throws
							// here and is ignored by the catch below.
							vvTH.FlushFinalBlock();

							tey = ycSlJp.ToArray();
							ycSlJp.Close();
							vvTH.Close();

							if (tey != null && tey.Length == 8)
							{
								if (BytesEqualAt(tey, nd, 0, 0, 8)) 
								{
									_InfoHelper = System.DateTime.Now;
								}
							}	
						}
					}
					catch
					{}
				}

				/// <summary>
				/// Timer callback. When the seconds since the last verified reply exceed
				/// _RecordHelper (for example 301 against 300), the license is marked expired,
				/// checks stop and expiry handling runs without sending anything. Otherwise it
				/// sends a type-1 packet and checks the reply exactly as SendHeartbeat does.
				/// </summary>
				internal void CheckLicense(System.Object l) 
				{
					if ((System.DateTime.Now - _InfoHelper).TotalSeconds > _RecordHelper)
					{
						// With factoryConfiguration set, only regConfiguration changes; otherwise
						// the status field for the current LicenseLocation changes, and other
						// locations change nothing.
						if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.factoryConfiguration)
							IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.regConfiguration = IntelliLock.Licensing.LicenseStatus.TrialExpired;
						else
						{
							if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
								IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.LicenseStatus.TrialExpired;

							if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
								IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.LicenseStatus.TrialExpired;
						}

						// The timer is stopped before HandleExpiry, which may end the process, so
						// no later tick runs this block again.
						StopChecks();
						IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();
						HandleExpiry(policyHelper);
						return;
					}

					try
					{
						var cI = System.BitConverter.GetBytes(_ReaderHelper);
						var nd = new byte[8];
						System.Security.Cryptography.RandomNumberGenerator.Fill(nd);
						var jl = new byte[33 + _AdvisorHelper.Length];
						jl[0] = 1;
						System.Array.Copy(cI, 0, jl, 1, 8);
						System.Array.Copy(nd, 0, jl, 9, 8);
						System.Array.Copy(taskHelper.ToByteArray(), 0, jl, 17, 16);
						System.Array.Copy(_AdvisorHelper, 0, jl, 33, _AdvisorHelper.Length);
						var hd = new LicenseVerifier(registryHelper);
						var rk = hd.Upload(jl);


						if (rk != null && rk.Length >= 8)
						{
							var tey = new byte[0];

							var vd = CryptoHelpers.AlgorithmFactory.CreateAlgorithm();
							vd.Mode = System.Security.Cryptography.CipherMode.CBC;
							var djz = vd.CreateDecryptor(m_AttrSerializer, composerSerializer);

							var ycSlJp = new System.IO.MemoryStream();
							var vvTH = new System.Security.Cryptography.CryptoStream(ycSlJp, djz, System.Security.Cryptography.CryptoStreamMode.Write);
							vvTH.Write(rk, 0, rk.Length);
							vvTH.FlushFinalBlock();

							tey = ycSlJp.ToArray();
							ycSlJp.Close();
							vvTH.Close();

							if (tey != null && tey.Length == 8)
							{
								if (BytesEqualAt(tey, nd, 0, 0, 8))
								{
									_InfoHelper = System.DateTime.Now;
								}
							}	
						}
					}
					catch
					{}
				}
			}

			internal partial class LicenseHeartbeat
			{
				/// <summary>
				/// Static registry keyed by string; most static members lock on the dictionary
				/// itself.
				/// </summary>
				private static System.Collections.Generic.Dictionary<string, LicenseHeartbeat> adapterHelper;
				internal System.Threading.Timer m_SchemaHelper;
				private ulong parameterHelper;
				private byte[] statusHelper;
				internal System.Net.NetworkCredential m_StructHelper;
				private int managerHelper, queueHelper;
				private string _ProxyHelper;
				private System.DateTime _RepositoryHelper;
				private System.Guid _CollectionHelper;
				private LicenseChannel _ValueHelper;
				private LicenseSettings2 m_RuleHelper;
				internal string resolverHelper, _InterceptorHelper;
				private bool m_SingletonHelper;

				private static void HandleExpiredPolicy(LicenseSettings2 l) 
				{
					LicenseSession.HandleExpiry(l);
				}

				/// <summary>
				/// Stops every timer but keeps the entries; StopAll instead calls Release on each
				/// one and empties the registry.
				/// </summary>
				internal static void RefreshAll()
				{
					lock (adapterHelper)
					{
						foreach (var x in adapterHelper)
						{
							x.Value.StopTimer();
						}
					}
				}

				internal static void Refresh(string l)
				{
					lock (adapterHelper)
					{
						if (adapterHelper.ContainsKey(l))
						{
							adapterHelper[l].StopTimer();
						}
					}
				}

				/// <summary>
				/// Reads the count without taking the lock.
				/// </summary>
				internal static int Count()
				{
					return (adapterHelper.Count);
				}

				internal static void StopAll()
				{
					lock (adapterHelper)
					{
						foreach (var x in adapterHelper)
						{
							x.Value.Release();
						}
						adapterHelper.Clear();
					}
				}

				internal static void Remove(string l)
				{
					lock (adapterHelper)
					{
						if (adapterHelper.ContainsKey(l))
						{
							adapterHelper[l].Release();
							adapterHelper.Remove(l);
						}
					}
				}

				internal static void Clear()
				{
					lock (adapterHelper)
					{
						adapterHelper.Clear();
					}
				}

				/// <summary>
				/// Add throws ArgumentException on a duplicate key, and unlike the other members
				/// this runs outside the lock.
				/// </summary>
				internal static void Register(string l, LicenseHeartbeat u) 
				{
					adapterHelper.Add(l, u);
				}



				/// <summary>
				/// _InterceptorHelper gets a fresh Guid string per instance and is later passed to
				/// ServerTimeout to name this instance.
				/// </summary>
				internal LicenseHeartbeat(ulong l, byte[] u, System.Guid w, int x, string y, int z, LicenseSettings2 aa, LicenseChannel ab) 
				{
					_InterceptorHelper = System.Guid.NewGuid().ToString();
					parameterHelper = l;
					statusHelper = u;
					_CollectionHelper = w;
					managerHelper = x;
					_ProxyHelper = y;
					queueHelper = z;
					m_RuleHelper = aa;
					_ValueHelper = ab;
					_RepositoryHelper = System.DateTime.Now;
				}

				public void StopTimer()
				{
					if (m_SchemaHelper != null)
					{
						try
						{
							m_SchemaHelper.Change(-1, -1);
							m_SchemaHelper.Dispose();
							m_SchemaHelper = null;
						}
						catch
						{ }
					}
				}

				internal void Release()
				{}

				internal void Initialize() 
				{}

				/// <summary>
				/// Validates each instance in turn while holding the lock, so one slow channel call
				/// delays every other registry operation.
				/// </summary>
				internal static void ValidateAll(System.Object l)
				{
					lock (adapterHelper)
					{
						foreach (var y in adapterHelper)
						{
							y.Value.Validate(l);
						}
					}
				}

				internal static void Notify(System.Object l, string u)
				{
					lock (adapterHelper)
					{
						if (adapterHelper.ContainsKey(u))
						{
							adapterHelper [u].Validate(l);
						}
					}
				}

				/// <summary>
				/// Skips everything when m_SingletonHelper is set. Without a channel, no request is
				/// sent and only the timeout check below runs.
				/// </summary>
				internal void Validate(System.Object l) 
				{
					if (m_SingletonHelper)return;
					if (_ValueHelper == null) 
					{
						Initialize();
					}
					if (_ValueHelper != null)
					{
						try
						{
							var cI = System.BitConverter.GetBytes(parameterHelper);
							var nd = new byte[8];
							System.Security.Cryptography.RandomNumberGenerator.Fill(nd);
							var jl = new byte[33 + statusHelper.Length];
							// A boxed true sends type 2, as SendHeartbeat does; any other value,
							// null included, sends type 1.
							if (l is bool && (bool)l)
								jl[0] = 2;
							else
								jl[0] = 1;
							System.Array.Copy(cI, 0, jl, 1, 8);
							System.Array.Copy(nd, 0, jl, 9, 8);
							System.Array.Copy(_CollectionHelper.ToByteArray(), 0, jl, 17, 16);
							System.Array.Copy(statusHelper, 0, jl, 33, statusHelper.Length);
							var rk = _ValueHelper.SendReceive(jl,13);
							if (rk != null && rk.Length >= 8)
							{
								var tey = rk;
								// The reply must pass LoadRules. It then holds an Int32 length n,
								// n bytes, and a remainder whose size is total minus 4 minus n;
								// for example n = 100 in a 128-byte reply leaves 24 bytes. The
								// nonce is checked at offset 0 of the remainder and the 16 Guid
								// bytes at offset 8.
								if (LicenseSettings2.LoadRules(tey))
								{
									var ye = new System.IO.MemoryStream(tey);
									var oz3Loy = new System.IO.BinaryReader(ye);
									ye.Position = 0;
									var ww = oz3Loy.ReadBytes(oz3Loy.ReadInt32());
									var yoqhX7 = oz3Loy.ReadBytes((int)(ye.Length - 4 - ww.Length));
									oz3Loy.Close();
									if (BytesEqualAt(nd, yoqhX7, 0, 0, 8) && BytesEqualAt(_CollectionHelper.ToByteArray(), yoqhX7, 0, 8, 16))
										_RepositoryHelper = System.DateTime.Now;
								}
							}
						}
						catch
						{
							// On any failure Release and then Initialize are attempted, each error
							// ignored, and the last-success time stays unchanged.
							try
							{ Release(); }
							catch
							{}
							try
							{
								Initialize();
							}
							catch
							{}
						}
					}

					// Same timeout rule as LicenseSession.CheckLicense, except ServerTimeout is
					// also called with this instance's id before the general call.
					if ((System.DateTime.Now - _RepositoryHelper).TotalSeconds > managerHelper)
					{
						if(IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.factoryConfiguration)
							IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.regConfiguration = IntelliLock.Licensing.LicenseStatus.TrialExpired;
						else
						{
							if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
								IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.LicenseStatus.TrialExpired;

							if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
								IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.LicenseStatus.TrialExpired;
						}

						StopTimer();
						IntelliLock.Licensing.EvaluationMonitor.ServerTimeout(_InterceptorHelper);
						IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();
						HandleExpiredPolicy(m_RuleHelper);
						return;
					}
				}
			}
		}
	}
#pragma warning restore 1591
