#pragma warning disable 1591, 1572, 1573, 162, 105, 219, 414, 618, 649, 693, 169, 628, 1574

namespace Licensing2
{
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Collections;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Threading;
	using System.Security.Cryptography;

	internal partial class LicenseKeyProvider : LicenseProvider
	{
		#region Nested Type : WmiQuery
		internal partial class WmiQuery
		{
			#region Methods

			/// <summary>
			/// Takes ownership of ptr: it is released in the finally block whatever the outcome, so
			/// the caller must neither use nor release it afterwards. Any failure, including an
			/// exception, yields null.
			/// </summary>
			internal static unsafe LicenseKeyProvider.NativeObject CreateComObject(System.IntPtr ptr)
			{
				try
				{
					IntPtr* ptrPtr = (IntPtr*)ptr.ToPointer();

					// *ptrPtr is the interface's vtable. Slot 3 (byte offset IntPtr.Size * 3, so
					// 24 on 64-bit and 12 on 32-bit) is the first method after the three IUnknown
					// entries, and is called as ConnectServer.
					LicenseKeyProvider.ComNativeMethods.ConnectServerDelegate connectServer = (LicenseKeyProvider.ComNativeMethods.ConnectServerDelegate)Marshal.GetDelegateForFunctionPointer(Marshal.ReadIntPtr(*ptrPtr, IntPtr.Size * 3), typeof(LicenseKeyProvider.ComNativeMethods.ConnectServerDelegate));
					// The BSTR is allocated here and must be freed with SysFreeString once the
					// call returns.
					IntPtr resource = LicenseKeyProvider.ComNativeMethods.SysAllocString(Licensing.LicenseGuard.DecryptPolicyString(13972));
					IntPtr user = IntPtr.Zero;
					IntPtr password = IntPtr.Zero;
					IntPtr locale = IntPtr.Zero;
					IntPtr authority = IntPtr.Zero;
					IntPtr context = IntPtr.Zero;
					IntPtr services;
					// User, password, locale, authority and context are all passed as null
					// pointers, with flags 0.
					int result = connectServer(ptr, resource, user, password, locale, 0, authority, context, out services);
					LicenseKeyProvider.ComNativeMethods.SysFreeString(resource);
					// A negative HRESULT is a failure. A null services pointer is treated the same
					// way, so a NativeObject never wraps IntPtr.Zero.
					if (result < 0 || services == IntPtr.Zero)
					{
						return null;
					}
					return new LicenseKeyProvider.NativeObject(services);
				}
				catch
				{
					return null;
				}
				finally
				{
					if (ptr != IntPtr.Zero)
					{
						Marshal.Release(ptr);
					}
				}
			}

			#endregion

			#region Constructors

			/// <summary>
			/// Fields start as empty strings so the chained constructors never leave them null. A
			/// connection string that lacks the marker gets a fixed prefix; one that already
			/// contains it is kept unchanged.
			/// </summary>
			public WmiQuery(string connectionString)
			{
				this._VisitorConsumer = "";
				m_InvocationConsumer = "";
				this._TokenizerConsumer = "";
				this._VisitorConsumer = connectionString;
				if (!this._VisitorConsumer.Contains(Licensing.LicenseGuard.DecryptPolicyString(2156)))
				{
					this._VisitorConsumer = Licensing.LicenseGuard.DecryptPolicyString(13996) + this._VisitorConsumer;
				}
			}

			public WmiQuery(string connectionString, string optionStr)
				: this(connectionString)
			{
				this.m_InvocationConsumer = optionStr;
			}

			public WmiQuery(string connectionString, string optionStr, string token)
				: this(connectionString, optionStr)
			{
				this._TokenizerConsumer = token;
			}

			#endregion
		}
		#endregion

		#region Nested Type : DictionaryConfiguration
		internal class DictionaryConfiguration : LicenseKeyProvider.IConfiguration
		{
			#region Constructors

			public DictionaryConfiguration()
			{
				this._DicConsumer = new Dictionary<string, string>();
			}

			#endregion

			#region Indexers

			/// <summary>
			/// An exact key match wins. Otherwise the first entry whose upper-cased key equals the
			/// upper-cased request is returned, in dictionary order. ToUpper is culture-sensitive.
			/// A miss returns null, and a null key throws from TryGetValue.
			/// </summary>
			public LicenseKeyProvider.ConfigValue this[string key]
			{
				get
				{
					{
						string value = "";
						if (this._DicConsumer.TryGetValue(key, out value))
						{
							return new LicenseKeyProvider.ConfigValue(value);
						}
						string type = key.ToUpper();
						foreach (var item in this._DicConsumer)
						{
							if (item.Key.ToUpper() == type)
							{
								return new LicenseKeyProvider.ConfigValue(item.Value);
							}
						}
					}
					return null;
				}
			}

			#endregion

			#region Properties

			internal System.Collections.Generic.Dictionary<string, string> _DicConsumer { get; set; }
			public LicenseKeyProvider.IConfiguration Properties
			{
				get
				{
					return this;
				}
			}
			#endregion
		}
		#endregion

		#region Nested Type : LazyConfigurationCache
		internal class LazyConfigurationCache : LicenseKeyProvider.IConfiguration, IDisposable
		{
			#region Methods

			/// <summary>
			/// After Dispose, or without a source, nothing is loaded and callers get null.
			/// </summary>
			private object LoadValue(string key)
			{
				if (this.strategyConsumer || this._CallbackConsumer == null)
				{
					return null;
				}
				return InvokeLoader(this._CallbackConsumer, key);
			}

			internal static object InvokeLoader(LicenseKeyProvider.ConfigurationSource source, string key)
			{
				return source.GetProperty(key);
			}

			/// <summary>
			/// Only sets the flag. Values already cached stay readable, but new keys are no longer
			/// fetched from the source.
			/// </summary>
			public void Dispose()
			{
				if (!this.strategyConsumer)
				{
					this.strategyConsumer = true;
				}
			}

			#endregion

			#region Constructors

			public LazyConfigurationCache(LicenseKeyProvider.ConfigurationSource callback)
			{
				this.decoratorConsumer = new Dictionary<string, LicenseKeyProvider.ConfigValue>();
				this._CallbackConsumer = callback;
			}

			#endregion

			#region Destructors

			~LazyConfigurationCache()
			{
				this.Dispose();
			}
			#endregion

			#region Indexers

			/// <summary>
			/// Only non-null results are cached, so a missing key is asked of the source again on
			/// every lookup.
			/// </summary>
			public LicenseKeyProvider.ConfigValue this[string key]
			{
				get
				{
					{
						LicenseKeyProvider.ConfigValue value = null;
						if (this.decoratorConsumer.TryGetValue(key, out value))
						{
							return value;
						}
						object tag = LoadValue(key);
						if (tag == null)
						{
							return null;
						}
						value = new LicenseKeyProvider.ConfigValue(tag);
						this.decoratorConsumer.Add(key, value);
						return value;
					}
				}
			}

			#endregion

			#region Properties

			private readonly LicenseKeyProvider.ConfigurationSource _CallbackConsumer;
			public LicenseKeyProvider.IConfiguration Properties
			{
				get
				{
					return this;
				}
			}
			private bool strategyConsumer { get; set; }
			internal System.Collections.Generic.Dictionary<string, LicenseKeyProvider.ConfigValue> decoratorConsumer;
			#endregion
		}
		#endregion

		#region Nested Type : ConfigurationList
		internal class ConfigurationList : LicenseKeyProvider.ConfigurationBase, System.Collections.Generic.IEnumerable<LicenseKeyProvider.IConfiguration>, System.Collections.IEnumerable
		{
			#region Constructors

			public ConfigurationList()
			{
				this.m_PredicateConsumer = new List<LicenseKeyProvider.IConfiguration>();
			}

			#endregion

			#region Methods

			public System.Collections.Generic.IEnumerator<LicenseKeyProvider.IConfiguration> GetEnumerator()
			{
				return (System.Collections.Generic.IEnumerator<LicenseKeyProvider.IConfiguration>)this.m_PredicateConsumer.GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return (System.Collections.IEnumerator)this.m_PredicateConsumer.GetEnumerator();
			}

			#endregion

			#region Properties

			internal List<LicenseKeyProvider.IConfiguration> m_PredicateConsumer { get; set; }
			#endregion
		}
		#endregion

		#region Nested Type : TagEnumerable
		internal class TagEnumerable : LicenseKeyProvider.ConfigurationBase, System.Collections.Generic.IEnumerable<LicenseKeyProvider.IConfiguration>, System.Collections.IEnumerable, IDisposable
		{
			#region Methods

			/// <summary>
			/// Each enumerator resets the one shared tagConsumer list. Starting a new enumeration
			/// therefore rewinds any other that is still running.
			/// </summary>
			public System.Collections.Generic.IEnumerator<LicenseKeyProvider.IConfiguration> GetEnumerator()
			{
				return new LicenseKeyProvider.TagEnumerator(this.tagConsumer);
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return new LicenseKeyProvider.TagEnumerator(this.tagConsumer);
			}

			public void Dispose()
			{
				if (!this.configurationConsumer)
				{
					this.configurationConsumer = true;
				}
			}

			#endregion

			#region Constructors

			public TagEnumerable()
			{
			}

			#endregion

			#region Destructors

			~TagEnumerable()
			{
				this.Dispose();
			}
			#endregion

			#region Properties

			internal LicenseKeyProvider.SourceList tagConsumer { get; set; }
			private bool configurationConsumer { get; set; }
			#endregion
		}
		#endregion

		#region Nested Type : TagEnumerator
		internal class TagEnumerator : System.Collections.Generic.IEnumerator<LicenseKeyProvider.IConfiguration>, IDisposable, IEnumerator
		{
			#region Constructors

			/// <summary>
			/// Current stays null until the first successful MoveNext.
			/// </summary>
			internal TagEnumerator(LicenseKeyProvider.SourceList sources)
			{
				this.Current = null;
				this.m_MappingConsumer = sources;
				if (sources != null)
				{
					sources.Reset3();
				}
			}

			#endregion

			#region Methods

			/// <summary>
			/// Returns false for good once disposed. Each item is a new LazyConfigurationCache over
			/// the next source, and Current keeps its last value after the end is reached.
			/// </summary>
			public bool MoveNext()
			{
				if (!m_ModelConsumer)
				{
					LicenseKeyProvider.ConfigurationSource agent = GetNextSource(this.m_MappingConsumer);
					if (agent != null)
					{
						this.Current = new LicenseKeyProvider.LazyConfigurationCache(agent);
						return true;
					}
				}
				return false;
			}

			internal static LicenseKeyProvider.ConfigurationSource GetNextSource(LicenseKeyProvider.SourceList self)
			{
				if (self == null)
				{
					return null;
				}
				LicenseKeyProvider.ConfigurationSource source = null;
				uint returned;
				// One item is requested per call. The end of the list is detected by a null
				// source; the returned count is not checked.
				self.Next(-1, 1u, out source, out returned);
				return source;
			}

			public void Reset()
			{
				if (!m_ModelConsumer)
				{
					if (this.m_MappingConsumer != null)
					{
						this.m_MappingConsumer.Reset3();
					}
				}
			}

			public void Dispose()
			{
				if (!m_ModelConsumer)
				{
					m_ModelConsumer = true;
				}
			}

			#endregion

			#region Properties

			public LicenseKeyProvider.IConfiguration Current
			{
				get
				{
					return this.m_StateConsumer;
				}
				private set
				{
					this.m_StateConsumer = value;
				}
			}
			object IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}
			private readonly LicenseKeyProvider.SourceList m_MappingConsumer;
			private bool m_ModelConsumer { get; set; }
			private LicenseKeyProvider.IConfiguration m_StateConsumer { get; set; }
			#endregion
		}
		#endregion

		#region Nested Type : KeyVerifier
		internal class KeyVerifier
		{
			#region Methods

			/// <summary>
			/// Every error becomes an empty array, so a network failure looks the same as an empty
			/// reply. Use TryUpload to tell them apart.
			/// </summary>
			public byte[] Upload(byte[] sendData)
			{
				return SafeUpload(this._BridgeConsumer, sendData);
			}

			public bool TryUpload(byte[] sendData, out byte[] recData)
			{
				try
				{
					recData = UploadData(this._BridgeConsumer, sendData);
					return true;
				}
				catch
				{
					// Empty rather than null, so callers can check Length without a null test.
					recData = new byte[0];
					return false;
				}
			}

			private static byte[] SafeUpload(string url, byte[] sendData)
			{
				try
				{
					return UploadData(url, sendData);
				}
				catch
				{
					return new byte[0];
				}
			}

			private static byte[] UploadData(string url, byte[] sendData)
			{
				// A new WebClient is used per request and disposed with it. It carries one fixed
				// header and a fixed method name.
				using (System.Net.WebClient wc = new System.Net.WebClient())
				{
					wc.Headers.Add(Licensing.LicenseGuard.DecryptPolicyString(14056), Licensing.LicenseGuard.DecryptPolicyString(14084));
					byte[] recData = wc.UploadData(new System.Uri(url), Licensing.LicenseGuard.DecryptPolicyString(14154), sendData);
					return recData;
				}
			}

			#endregion

			#region Constructors

			public KeyVerifier(string url)
			{
				this._BridgeConsumer = String.Empty;
				this._BridgeConsumer = url;
				// Exactly five characters are cut before the replacement is appended, so the
				// matched suffix must be five characters long.
				if (this._BridgeConsumer.EndsWith(Licensing.LicenseGuard.DecryptPolicyString(14028)))
				{
					this._BridgeConsumer = this._BridgeConsumer.Substring(0, this._BridgeConsumer.Length - 5) + Licensing.LicenseGuard.DecryptPolicyString(14042);
				}
			}

			#endregion

			#region Properties

			private string _BridgeConsumer { get; set; }
			#endregion
		}
		#endregion

		#region Nested Type : ExpiryTimerGuard
		private class ExpiryTimerGuard
		{
			#region Methods

			/// <summary>
			/// Fires at most once. The latch is set under the lock, and only while tokenService is
			/// set; the timer is then disposed. Later or concurrent ticks do nothing.
			/// </summary>
			internal static void OnTimerElapsed(Object obj)
			{
				lock (codeConsumer)
				{
					if (!rulesConsumer && LicenseKeyProvider.tokenService)
					{
						rulesConsumer = true;
						LicenseKeyProvider.gMvQlaXvHe(true);
						StopTimer();
					}
				}
			}

			/// <summary>
			/// Runs without the lock. Calling it again after the timer is gone does nothing.
			/// </summary>
			public static void StopTimer()
			{
				if (ExpiryTimerGuard._ItemConsumer != null)
				{
					ExpiryTimerGuard._ItemConsumer.Dispose();
				}
				ExpiryTimerGuard._ItemConsumer = null;
			}

			#endregion

			#region Constructors

			public ExpiryTimerGuard()
			{
			}

			static ExpiryTimerGuard()
			{
				rulesConsumer = false;
				codeConsumer = new object();
			}

			#endregion

			#region Properties

			internal static System.Threading.Timer _ItemConsumer;
			private static bool rulesConsumer;
			private static object codeConsumer;
			#endregion
		}
		#endregion

		#region Nested Type : ActiveLicense
		internal class ActiveLicense
		{
			#region Fields

			internal static LicenseKeyProvider.ActiveLicense m_ClientConsumer;
			#endregion

			#region Methods

			/// <summary>
			/// Order matters. The repeating timer (30000 ms period) is started first. The main
			/// window is then disabled (Windows only, errors ignored) before the message is shown.
			/// The expiry callback runs whether or not a message was shown. The process is
			/// terminated last, with exit code 1, and only when m_SchemaInfo is set.
			/// </summary>
			internal static void HandleExpired(LicenseKeyProvider.LicenseSettings tagParameter)
			{
				if (tagParameter._PageConsumer)
				{
					string exemptions = tagParameter.m_ImporterConsumer;
					if (tagParameter.m_SchemaInfo)
					{
						if (LicenseKeyProvider.listenerService)
						{
							LicenseKeyProvider.ExpiryMonitor._SchemaConsumer = new System.Threading.Timer(new LicenseKeyProvider.ExpiryMonitor().nAfbPjXhsO, null, LicenseKeyProvider.m_ReponseService, 30000);
						}
						try
						{
							if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
							{
								LicenseKeyProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
							}
						}
						catch
						{
						}
					}
					LicenseKeyProvider.ShowMessage(exemptions);
				}
				IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
				if (tagParameter.m_SchemaInfo)
				{
					try
					{
						// TerminateProcess ends the process immediately, so no finally blocks,
						// finalizers or exit handlers run after it.
						LicenseKeyProvider.TerminateProcess(LicenseKeyProvider.GetCurrentProcess(), 1);
					}
					catch
					{
					}
				}
			}

			#endregion

			#region Constructors

			public ActiveLicense(ulong count, byte[] reference, System.Guid reserve_id, int day, string publicKey, int status, LicenseKeyProvider.LicenseSettings sender)
			{
				this.m_IndexerConsumer = count;
				this.refConsumer = reference;
				this.producerConsumer = reserve_id;
				this.repositoryConsumer = day;
				this.threadConsumer = publicKey;
				this._StubConsumer = status;
				this.m_MockConsumer = sender;
				// The deadline clock starts at construction. With day = 600, the first check that
				// finds no valid reply for more than 600 seconds freezes the license.
				this._BaseConsumer = DateTime.Now;
			}

			#endregion

			#region Methods

			/// <summary>
			/// Change(-1, -1) halts the timer before Dispose so no new callback starts. The static
			/// m_ClientConsumer is cleared even if it points to another instance.
			/// </summary>
			public void StopHeartbeat()
			{
				if (this.m_ConnectionConsumer != null)
				{
					try
					{
						this.m_ConnectionConsumer.Change(-1, -1);
						this.m_ConnectionConsumer.Dispose();
						this.m_ConnectionConsumer = null;
					}
					catch
					{
					}
				}
				m_ClientConsumer = null;
			}

			/// <summary>
			/// Request layout: byte 0 is 2 (CheckHeartbeat sends 1), bytes 1-8 the counter in
			/// machine byte order, 9-16 a fresh random salt, 17-32 the GUID, then the reference
			/// bytes. With a 20-byte reference the buffer is 53 bytes.
			/// </summary>
			internal void SendHeartbeat()
			{
				try
				{
					byte[] sendData = BitConverter.GetBytes(this.m_IndexerConsumer);
					byte[] saltBuf = new byte[8];
					RandomNumberGenerator.Fill(saltBuf);
					byte[] buf = new byte[33 + this.refConsumer.Length];
					buf[0] = 2;
					Array.Copy(sendData, 0, buf, 1, 8);
					Array.Copy(saltBuf, 0, buf, 9, 8);
					Array.Copy(this.producerConsumer.ToByteArray(), 0, buf, 17, 16);
					Array.Copy(this.refConsumer, 0, buf, 33, this.refConsumer.Length);
					LicenseKeyProvider.KeyVerifier client = new LicenseKeyProvider.KeyVerifier(this.threadConsumer);
					byte[] recData = client.Upload(buf);
					// An empty reply from a failed upload is skipped here, and the deadline is
					// left unchanged.
					if (recData != null && recData.Length >= 8)
					{
						byte[] crap = new byte[]
						{
                        };
						var cr = Licensing.LicenseGuard.CreateSymmetricAlgorithm();
						cr.Mode = CipherMode.CBC;
						ICryptoTransform ct = cr.CreateDecryptor(LicenseKeyProvider._ProcessService, LicenseKeyProvider.requestService);
						MemoryStream ms = new MemoryStream();
						CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
						cs.Write(recData, 0, recData.Length);
						cs.FlushFinalBlock();
						crap = ms.ToArray();
						ms.Close();
						cs.Close();
						// A reply counts only if it decrypts to exactly the 8 salt bytes just
						// sent. Because the salt is new each time, an earlier reply never matches.
						// A decryption or padding error is caught below and also leaves the
						// deadline alone.
						if (crap != null && crap.Length == 8 && LicenseKeyProvider.MatchBytes(crap, saltBuf, 0, 0, 8))
						{
							this._BaseConsumer = DateTime.Now;
						}
					}
				}
				catch
				{
				}
			}

			/// <summary>
			/// Timer callback. The time since the last valid reply is checked before any request is
			/// sent, so once the limit has passed, no reply can revive the license.
			/// </summary>
			internal void CheckHeartbeat(object obj)
			{
				if ((DateTime.Now - this._BaseConsumer).TotalSeconds > this.repositoryConsumer)
				{
					if (IntelliLock.Licensing.EvaluationMonitor.ReadInfo().invocationQueue)
					{
						// With invocationQueue set, the status field is assigned directly.
						// Otherwise the freeze goes through the method for the license's location,
						// and locations other than HDD and ExternalAssembly get no freeze status
						// here.
						IntelliLock.Licensing.EvaluationMonitor.ReadInfo().m_TokenizerQueue = IntelliLock.Licensing.LicenseStatus.Freezed;
					}
					else
					{
						if (IntelliLock.Licensing.EvaluationMonitor.ReadInfo().ResolveService() == IntelliLock.Licensing.LicenseLocation.HDD)
						{
							IntelliLock.Licensing.EvaluationMonitor.ReadInfo().LoginService(IntelliLock.Licensing.LicenseStatus.Freezed);
						}
						if (IntelliLock.Licensing.EvaluationMonitor.ReadInfo().ResolveService() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
						{
							IntelliLock.Licensing.EvaluationMonitor.ReadInfo().CustomizeService(IntelliLock.Licensing.LicenseStatus.Freezed);
						}
					}
					// The heartbeat is stopped before the expiry handling, so this callback does
					// not run again while the message or termination is in progress.
					this.StopHeartbeat();
					IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();
					LicenseKeyProvider.ActiveLicense.HandleExpired(this.m_MockConsumer);
					return;
				}
				try
				{
					byte[] sendData = BitConverter.GetBytes(this.m_IndexerConsumer);
					byte[] saltBuf = new byte[8];
					RandomNumberGenerator.Fill(saltBuf);
					byte[] buf = new byte[33 + this.refConsumer.Length];
					buf[0] = 1;
					Array.Copy(sendData, 0, buf, 1, 8);
					Array.Copy(saltBuf, 0, buf, 9, 8);
					Array.Copy(this.producerConsumer.ToByteArray(), 0, buf, 17, 16);
					Array.Copy(this.refConsumer, 0, buf, 33, this.refConsumer.Length);
					LicenseKeyProvider.KeyVerifier client = new LicenseKeyProvider.KeyVerifier(this.threadConsumer);
					byte[] recData = client.Upload(buf);
					if (recData != null && recData.Length >= 8)
					{
						byte[] crap = new byte[]
						{
                        };
						var cr = Licensing.LicenseGuard.CreateSymmetricAlgorithm();
						cr.Mode = CipherMode.CBC;
						ICryptoTransform ct = cr.CreateDecryptor(LicenseKeyProvider._ProcessService, LicenseKeyProvider.requestService);
						MemoryStream ms = new MemoryStream();
						CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
						cs.Write(recData, 0, recData.Length);
						cs.FlushFinalBlock();
						crap = ms.ToArray();
						ms.Close();
						cs.Close();
						if (crap != null && crap.Length == 8 && LicenseKeyProvider.MatchBytes(crap, saltBuf, 0, 0, 8))
						{
							this._BaseConsumer = DateTime.Now;
						}
					}
				}
				catch
				{
				}
			}
			#endregion

			#region Properties

			internal System.Threading.Timer m_ConnectionConsumer { get; set; }
			private ulong m_IndexerConsumer { get; set; }
			private byte[] refConsumer { get; set; }
			private int repositoryConsumer { get; set; }
			private string threadConsumer { get; set; }
			private DateTime _BaseConsumer { get; set; }
			private System.Guid producerConsumer { get; set; }
			private int _StubConsumer { get; set; }
			private LicenseKeyProvider.LicenseSettings m_MockConsumer { get; set; }
			#endregion
		}
		#endregion

		#region Nested Type : LicenseReset
		internal partial class LicenseReset
		{
			#region Fields
			internal System.Threading.Timer structConsumer;
			internal System.Net.NetworkCredential m_DescriptorConsumer;
			internal string exceptionConsumer;
			internal string facadeConsumer;
			#endregion

			#region Methods

			private static void HandleExpiredMonitor(LicenseKeyProvider.LicenseSettings tagParameter)
			{
				LicenseKeyProvider.ActiveLicense.HandleExpired(tagParameter);
			}

			/// <summary>
			/// Only stops the timers; the entries stay registered.
			/// </summary>
			internal static void RefreshAll()
			{
				lock (LicenseReset.m_SetterConsumer)
				{
					foreach (var item in LicenseReset.m_SetterConsumer)
					{
						item.Value.StopTimer();
					}
				}
			}

			internal static void RefreshById(string key)
			{
				lock (LicenseReset.m_SetterConsumer)
				{
					if (LicenseReset.m_SetterConsumer.ContainsKey(key))
					{
						LicenseReset.m_SetterConsumer[key].StopTimer();
					}
				}
			}

			/// <summary>
			/// Reads the count without taking the lock.
			/// </summary>
			internal static int RegisteredCount()
			{
				return LicenseReset.m_SetterConsumer.Count;
			}

			/// <summary>
			/// Each entry is released before the dictionary is cleared, all under the lock.
			/// </summary>
			internal static void StopAll()
			{
				lock (LicenseReset.m_SetterConsumer)
				{
					foreach (var item in LicenseReset.m_SetterConsumer)
					{
						item.Value.Release();
					}
					LicenseReset.m_SetterConsumer.Clear();
				}
			}

			internal static void Stop(string key)
			{
				lock (LicenseReset.m_SetterConsumer)
				{
					if (LicenseReset.m_SetterConsumer.ContainsKey(key))
					{
						LicenseReset.m_SetterConsumer[key].Release();
						LicenseReset.m_SetterConsumer.Remove(key);
					}
				}
			}

			internal static void RemoveAll()
			{
				lock (LicenseReset.m_SetterConsumer)
				{
					LicenseReset.m_SetterConsumer.Clear();
				}
			}

			/// <summary>
			/// Runs without the lock. A duplicate key throws from Dictionary.Add.
			/// </summary>
			internal static void Register(string key, LicenseKeyProvider.LicenseReset soap)
			{
				LicenseReset.m_SetterConsumer.Add(key, soap);
			}

			#endregion

			#region Constructors

			internal LicenseReset(ulong index, byte[] reference, System.Guid reserve_id, int day, string publicKey, int status, LicenseKeyProvider.LicenseSettings sender, LicenseKeyProvider.AdapterQueryClient beatTimer)
			{
				// Each instance gets its own random identifier string.
				this.facadeConsumer = System.Guid.NewGuid().ToString();
				this._ManagerConsumer = index;
				this.m_InitializerConsumer = reference;
				this.m_ListConsumer = reserve_id;
				this.definitionConsumer = day;
				this.m_MessageConsumer = publicKey;
				this.accountConsumer = status;
				this.m_BroadcasterConsumer = sender;
				this.valueConsumer = beatTimer;
				this._ObserverConsumer = DateTime.Now;
			}

			#endregion

			#region Methods

			/// <summary>
			/// Halts and disposes this instance's timer only; the registration is left in place.
			/// Exceptions from the timer are ignored.
			/// </summary>
			public void StopTimer()
			{
				if (this.structConsumer != null)
				{
					try
					{
						this.structConsumer.Change(-1, -1);
						this.structConsumer.Dispose();
						this.structConsumer = null;
					}
					catch
					{
					}
				}
			}

			internal void Release()
			{
			}

			internal void Reset2()
			{
			}

			internal static void NotifyAll(object o)
			{
				lock (LicenseReset.m_SetterConsumer)
				{
					foreach (var item in LicenseReset.m_SetterConsumer)
					{
						item.Value.zrbb2vuU3e(o);
					}
				}
			}

			internal static void Notify(object o, string key)
			{
				lock (LicenseReset.m_SetterConsumer)
				{
					if (LicenseReset.m_SetterConsumer.ContainsKey(key))
					{
						LicenseReset.m_SetterConsumer[key].zrbb2vuU3e(o);
					}
				}
			}

			#endregion

			#region Properties

			private static System.Collections.Generic.Dictionary<string, LicenseKeyProvider.LicenseReset> m_SetterConsumer { get; set; }
			private ulong _ManagerConsumer { get; set; }
			private byte[] m_InitializerConsumer { get; set; }
			private int definitionConsumer { get; set; }
			private string m_MessageConsumer { get; set; }
			private DateTime _ObserverConsumer { get; set; }
			private System.Guid m_ListConsumer { get; set; }
			private int accountConsumer { get; set; }
			private LicenseKeyProvider.AdapterQueryClient valueConsumer { get; set; }
			private LicenseKeyProvider.LicenseSettings m_BroadcasterConsumer { get; set; }
			private bool parserConsumer { get; set; }
			#endregion
		}
		#endregion
	}
}
