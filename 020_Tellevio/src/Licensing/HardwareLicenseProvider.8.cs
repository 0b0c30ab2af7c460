/*
 * Nested helpers of HardwareLicenseProvider for COM service lookup, named-value views, posting
 * bytes to a server, and acting when a license check fails or times out. EndpointAddress holds a
 * path with optional credentials and can open a service handle through a locator object's vtable.
 * CaseInsensitiveSettings and ProxyHandle expose values by name; ProxyHandle fetches them lazily
 * from a ProviderHost and caches them, and ServiceEnumerator yields one ProxyHandle per object
 * pulled from a HandleTable. LicenseExpiryWatcher sends packets carrying a random nonce through
 * SignatureVerifier and accepts a reply only if it decrypts back to that nonce; when no reply is
 * accepted within the timeout it marks the license timed out and runs expiry handling.
 * ActivationSession keeps a static registry of sessions keyed by string, which most of its static
 * methods lock.
 */
using IntelliLock.Licensing;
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

namespace Licensing
{
	internal partial class HardwareLicenseProvider : LicenseProvider
	{
		internal partial class EndpointAddress
		{
			/// <summary>
			/// Reads slot 3 of the locator's vtable as ConnectServer, calls it with a BSTR from the
			/// text table and zero for every other argument, and wraps the out pointer in a
			/// ComHandle. It returns null for a negative HRESULT, a null result, or any exception.
			/// The finally block releases locator on every path, so the caller hands over its
			/// reference and must not release it again.
			/// </summary>
			internal unsafe static ComHandle ResolveComHandle(IntPtr locator)
			{
				ComHandle handle;
				try
				{
					// The first field of a COM object is its vtable pointer, so *ptr is the
					// vtable; slots 0 to 2 belong to IUnknown, and slot 3 is the first method of
					// the interface itself.
					IntPtr* ptr = (IntPtr*)locator.ToPointer();
					HardwareLicenseProvider.NativeMethods.ConnectServerDelegate connectServer = Marshal.GetDelegateForFunctionPointer<HardwareLicenseProvider.NativeMethods.ConnectServerDelegate>(Marshal.ReadIntPtr(*ptr, IntPtr.Size * 3));
					IntPtr intPtr = HardwareLicenseProvider.NativeMethods.SysAllocString(TextLookup.TextTable.KqT1ttjTA(11044));
					IntPtr zero = IntPtr.Zero;
					IntPtr zero2 = IntPtr.Zero;
					IntPtr zero3 = IntPtr.Zero;
					IntPtr zero4 = IntPtr.Zero;
					IntPtr zero5 = IntPtr.Zero;
					IntPtr result;
					int num = connectServer(locator, intPtr, zero, zero2, zero3, 0, zero4, zero5, out result);
					HardwareLicenseProvider.NativeMethods.SysFreeString(intPtr);
					// A negative int is a failing HRESULT; both tests must pass before the pointer
					// is wrapped.
					if (num < 0 || result == IntPtr.Zero)
					{
						handle = null;
					}
					else
					{
						handle = new HardwareLicenseProvider.ComHandle(result);
					}
				}
				catch
				{
					handle = null;
				}
				finally
				{
					if (locator != IntPtr.Zero)
					{
						Marshal.Release(locator);
					}
				}
				return handle;
			}

			/// <summary>
			/// User name and password start as empty strings. The path gets a text-table prefix
			/// unless it already contains a certain fragment. A null path throws at Contains.
			/// </summary>
			public EndpointAddress(string path)
			{
				this.templateGlobal = "";
				this.m_ExceptionGlobal = "";
				this._PredicateGlobal = "";
				this.templateGlobal = path;
				if (!this.templateGlobal.Contains(TextLookup.TextTable.KqT1ttjTA(11028)))
				{
					this.templateGlobal = TextLookup.TextTable.KqT1ttjTA(11068) + this.templateGlobal;
				}
			}

			/// <summary>
			/// Runs the single-argument constructor first, so the path is normalised before the
			/// user name is set.
			/// </summary>
			public EndpointAddress(string path, string userName)
				: this(path)
			{
				this.m_ExceptionGlobal = userName;
			}

			public EndpointAddress(string path, string userName, string password)
				: this(path, userName)
			{
				this._PredicateGlobal = password;
			}
		}

		/// <summary>
		/// A string-to-string view whose lookup tolerates differences in letter case.
		/// </summary>
		internal class CaseInsensitiveSettings : HardwareLicenseProvider.IConfigView
		{
			public HardwareLicenseProvider.ConfigValue this[string name]
			{
				get
				{
					// An exact match is tried first. Failing that, a linear scan compares
					// upper-cased keys, and the first hit in dictionary enumeration order wins.
					// Example: with key "Name", looking up "NAME" misses the exact test, then
					// "NAME" == "NAME" matches. It returns null when nothing matches.
					string text = "";
					if (this._StructGlobal.TryGetValue(name, out text))
					{
						return new HardwareLicenseProvider.ConfigValue(text);
					}
					string text2 = name.ToUpper();
					foreach (KeyValuePair<string, string> keyValuePair in this._StructGlobal)
					{
						if (keyValuePair.Key.ToUpper() == text2)
						{
							return new HardwareLicenseProvider.ConfigValue(keyValuePair.Value);
						}
					}
					return null;
				}
			}

			/// <summary>
			/// Returns the same object, so view.Properties[x] and view[x] give the same result.
			/// </summary>
			public HardwareLicenseProvider.IConfigView Properties
			{
				get
				{
					return this;
				}
			}

			public CaseInsensitiveSettings()
			{
				this._StructGlobal = new Dictionary<string, string>();
			}

			internal Dictionary<string, string> _StructGlobal;
		}

		/// <summary>
		/// A lazily filled cache in front of a ProviderHost; each name is asked of the host at most
		/// once while the host keeps returning non-null.
		/// </summary>
		internal class ProxyHandle : HardwareLicenseProvider.IConfigView, IDisposable
		{
			public ProxyHandle(HardwareLicenseProvider.ProviderHost host)
			{
				this.m_CodeGlobal = new Dictionary<string, HardwareLicenseProvider.ConfigValue>();
				this.refGlobal = host;
			}

			public HardwareLicenseProvider.ConfigValue this[string name]
			{
				get
				{
					// Null results are not cached, so a missing name queries the host again on
					// every access. Non-null results are wrapped and stored, so the host is
					// consulted once per name.
					HardwareLicenseProvider.ConfigValue value = null;
					if (this.m_CodeGlobal.TryGetValue(name, out value))
					{
						return value;
					}
					object obj = this.FetchFromSource(name);
					if (obj == null)
					{
						return null;
					}
					value = new HardwareLicenseProvider.ConfigValue(obj);
					this.m_CodeGlobal.Add(name, value);
					return value;
				}
			}

			/// <summary>
			/// After Dispose, or with no host, this returns null, while values already in the cache
			/// are still served by the indexer.
			/// </summary>
			private object FetchFromSource(string name)
			{
				if (this.m_SystemGlobal || this.refGlobal == null)
				{
					return null;
				}
				return ProxyHandle.InvokeSource(this.refGlobal, name);
			}

			internal static object InvokeSource(HardwareLicenseProvider.ProviderHost host, string name)
			{
				return host.GetPropertyValue(name);
			}

			/// <summary>
			/// Only sets the disposed flag; nothing is released here. The finalizer calls the same
			/// method.
			/// </summary>
			public void Dispose()
			{
				if (!this.m_SystemGlobal)
				{
					this.m_SystemGlobal = true;
				}
			}

			~ProxyHandle()
			{
				this.Dispose();
			}

			public HardwareLicenseProvider.IConfigView Properties
			{
				get
				{
					return this;
				}
			}

			internal Dictionary<string, HardwareLicenseProvider.ConfigValue> m_CodeGlobal;

			private readonly HardwareLicenseProvider.ProviderHost refGlobal;

			private bool m_SystemGlobal;
		}

		/// <summary>
		/// An in-memory result set whose enumerators come straight from the backing list.
		/// </summary>
		internal class ItemList : HardwareLicenseProvider.IConnectionResult, IEnumerable<HardwareLicenseProvider.IConfigView>, IEnumerable
		{
			public IEnumerator<HardwareLicenseProvider.IConfigView> GetEnumerator()
			{
				return this.paramsGlobal.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.paramsGlobal.GetEnumerator();
			}

			public ItemList()
			{
				this.paramsGlobal = new List<HardwareLicenseProvider.IConfigView>();
			}

			internal List<HardwareLicenseProvider.IConfigView> paramsGlobal;
		}

		/// <summary>
		/// A result set backed by a HandleTable. Each GetEnumerator builds a new ServiceEnumerator
		/// over the same table, and its constructor rewinds the table. Enumerators therefore share
		/// one table cursor, and starting a new one rewinds any that are still running.
		/// </summary>
		internal class ConnectionResult : HardwareLicenseProvider.IConnectionResult, IEnumerable<HardwareLicenseProvider.IConfigView>, IEnumerable, IDisposable
		{
			public IEnumerator<HardwareLicenseProvider.IConfigView> GetEnumerator()
			{
				return new HardwareLicenseProvider.ServiceEnumerator(this.serviceGlobal);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return new HardwareLicenseProvider.ServiceEnumerator(this.serviceGlobal);
			}

			/// <summary>
			/// Only sets a flag; the enumerators never read it.
			/// </summary>
			public void Dispose()
			{
				if (!this.attributeGlobal)
				{
					this.attributeGlobal = true;
				}
			}

			~ConnectionResult()
			{
				this.Dispose();
			}

			public ConnectionResult()
			{
			}

			internal HardwareLicenseProvider.HandleTable serviceGlobal;

			private bool attributeGlobal;
		}

		internal class ServiceEnumerator : IEnumerator<HardwareLicenseProvider.IConfigView>, IEnumerator, IDisposable
		{
			public HardwareLicenseProvider.IConfigView Current
			{
				get
				{
					return this._RulesGlobal;
				}
				private set
				{
					this._RulesGlobal = value;
				}
			}

			object IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}

			/// <summary>
			/// Once disposed it always returns false. Otherwise it pulls one object from the table;
			/// a null host ends the enumeration. On the final call Current keeps the last view it
			/// returned.
			/// </summary>
			public bool MoveNext()
			{
				if (!this.adapterGlobal)
				{
					HardwareLicenseProvider.ProviderHost host = ServiceEnumerator.NextHandle(this._CollectionGlobal);
					if (host != null)
					{
						this.Current = new HardwareLicenseProvider.ProxyHandle(host);
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// A null table yields null, which MoveNext treats as the end. The out count is
			/// discarded; only whether host is null matters.
			/// </summary>
			internal static HardwareLicenseProvider.ProviderHost NextHandle(HardwareLicenseProvider.HandleTable table)
			{
				if (table == null)
				{
					return null;
				}
				HardwareLicenseProvider.ProviderHost host = null;
				uint num;
				table.NextObject(-1, 1U, out host, out num);
				return host;
			}

			/// <summary>
			/// Rewinds the shared table cursor unless disposed, but leaves Current as it was.
			/// </summary>
			public void Reset()
			{
				if (!this.adapterGlobal && this._CollectionGlobal != null)
				{
					this._CollectionGlobal.ResetEnumerator();
				}
			}

			public void Dispose()
			{
				if (!this.adapterGlobal)
				{
					this.adapterGlobal = true;
				}
			}

			/// <summary>
			/// Rewinds the table so enumeration begins at its first object.
			/// </summary>
			internal ServiceEnumerator(HardwareLicenseProvider.HandleTable table)
			{
				this.Current = null;
				this._CollectionGlobal = table;
				if (table != null)
				{
					table.ResetEnumerator();
				}
			}

			private readonly HardwareLicenseProvider.HandleTable _CollectionGlobal;

			private bool adapterGlobal;

			private HardwareLicenseProvider.IConfigView _RulesGlobal;
		}

		/// <summary>
		/// Posts byte arrays to a URL. If the URL ends with a given text-table suffix, the
		/// constructor drops its last five characters and appends another fragment, so the replaced
		/// suffix is taken to be five characters long.
		/// </summary>
		internal class SignatureVerifier
		{
			public SignatureVerifier(string url)
			{
				this.m_SerializerGlobal = string.Empty;
				this.m_SerializerGlobal = url;
				if (this.m_SerializerGlobal.EndsWith(TextLookup.TextTable.KqT1ttjTA(11100)))
				{
					this.m_SerializerGlobal = this.m_SerializerGlobal.Substring(0, this.m_SerializerGlobal.Length - 5) + TextLookup.TextTable.KqT1ttjTA(11114);
				}
			}

			/// <summary>
			/// Never throws for upload failures; any exception becomes an empty array. Callers that
			/// must tell a failure from an empty reply use TrySend instead.
			/// </summary>
			public byte[] Send(byte[] data)
			{
				return SignatureVerifier.SendSafely(this.m_SerializerGlobal, data);
			}

			public bool TrySend(byte[] data, out byte[] response)
			{
				bool flag2;
				try
				{
					response = SignatureVerifier.UploadBytes(this.m_SerializerGlobal, data);
					flag2 = true;
				}
				catch
				{
					response = new byte[0];
					flag2 = false;
				}
				return flag2;
			}

			private static byte[] SendSafely(string url, byte[] data)
			{
				byte[] array;
				try
				{
					array = SignatureVerifier.UploadBytes(url, data);
				}
				catch
				{
					array = new byte[0];
				}
				return array;
			}

			/// <summary>
			/// Creates a new WebClient for each call, adds one header, and uploads with a method
			/// name from the text table. Exceptions such as a bad URI or network errors propagate
			/// to the two wrappers above.
			/// </summary>
			private static byte[] UploadBytes(string url, byte[] data)
			{
				byte[] array;
				using (WebClient webClient = new WebClient())
				{
					webClient.Headers.Add(TextLookup.TextTable.KqT1ttjTA(11128), TextLookup.TextTable.KqT1ttjTA(11156));
					array = webClient.UploadData(new Uri(url), TextLookup.TextTable.KqT1ttjTA(11226), data);
				}
				return array;
			}

			private string m_SerializerGlobal;
		}

		/// <summary>
		/// A static one-shot gate for a timer callback.
		/// </summary>
		private class TimerGate
		{
			internal static void OnTimerTick(object state)
			{
				// The lock serialises overlapping ticks. The first tick that finds
				// requestRepository set calls gMvQlaXvHe(true) and disposes the timer, and
				// m_ResolverGlobal keeps that from ever happening twice. Earlier ticks do nothing
				// and leave the timer running.
				lock (HardwareLicenseProvider.TimerGate.m_CandidateGlobal)
				{
					if (!HardwareLicenseProvider.TimerGate.m_ResolverGlobal && HardwareLicenseProvider.requestRepository)
					{
						HardwareLicenseProvider.TimerGate.m_ResolverGlobal = true;
						HardwareLicenseProvider.gMvQlaXvHe(true);
						HardwareLicenseProvider.TimerGate.DisposeTimer();
					}
				}
			}

			/// <summary>
			/// Handles a null timer and clears the field, so calling it repeatedly does no harm.
			/// </summary>
			public static void DisposeTimer()
			{
				if (HardwareLicenseProvider.TimerGate.databaseGlobal != null)
				{
					HardwareLicenseProvider.TimerGate.databaseGlobal.Dispose();
				}
				HardwareLicenseProvider.TimerGate.databaseGlobal = null;
			}

			public TimerGate()
			{
			}

			static TimerGate()
			{
				HardwareLicenseProvider.TimerGate.m_ResolverGlobal = false;
				HardwareLicenseProvider.TimerGate.m_CandidateGlobal = new object();
			}

			internal static Timer databaseGlobal;

			private static bool m_ResolverGlobal;

			private static object m_CandidateGlobal;
		}

		internal class LicenseExpiryWatcher
		{
			/// <summary>
			/// Only when m_TestMerchant is set is the message shown, preceded, if
			/// m_ImporterMerchant is also set, by an optional repeating timer and disabling the
			/// main window. LicenseExpiredCall runs in every case. With m_ImporterMerchant set the
			/// process then ends with exit code 1, after the message is shown.
			/// </summary>
			internal static void HandleExpired(HardwareLicenseProvider.LicenseConfiguration configuration)
			{
				if (configuration.m_TestMerchant)
				{
					string helperMerchant = configuration.m_HelperMerchant;
					if (configuration.m_ImporterMerchant)
					{
						if (HardwareLicenseProvider._InstanceRepository)
						{
							// The first callback fires after m_RuleRepository milliseconds, then
							// again every 30000 ms (30 s).
							HardwareLicenseProvider.ExpiryTimerHost.importerGlobal = new Timer(new ExpiryTimerHost().nAfbPjXhsO, null, HardwareLicenseProvider.m_RuleRepository, 30000);
						}
						try
						{
							if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
							{
								HardwareLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
							}
						}
						catch
						{
						}
					}
					HardwareLicenseProvider.ShowMessage(helperMerchant);
				}
				EvaluationMonitor.LicenseExpiredCall();
				if (configuration.m_ImporterMerchant)
				{
					try
					{
						HardwareLicenseProvider.TerminateProcess(HardwareLicenseProvider.GetCurrentProcess(), 1);
					}
					catch
					{
					}
				}
			}

			/// <summary>
			/// The last-contact time starts at construction, so the timeout window is counted from
			/// here until the first accepted reply.
			/// </summary>
			public LicenseExpiryWatcher(ulong id, byte[] payload, Guid sessionId, int timeoutSeconds, string serverUrl, int interval, HardwareLicenseProvider.LicenseConfiguration configuration)
			{
				this.connectionGlobal = id;
				this.m_InfoGlobal = payload;
				this.m_DescriptorGlobal = sessionId;
				this._ServerGlobal = timeoutSeconds;
				this.writerGlobal = serverUrl;
				this._TokenGlobal = interval;
				this.m_RecordGlobal = configuration;
				this.m_UtilsGlobal = DateTime.Now;
			}

			/// <summary>
			/// Change(-1, -1) stops further callbacks before Dispose, and errors are swallowed. The
			/// static current-watcher reference is cleared even when there is no timer.
			/// </summary>
			public void StopHeartbeat()
			{
				if (this.configGlobal != null)
				{
					try
					{
						this.configGlobal.Change(-1, -1);
						this.configGlobal.Dispose();
						this.configGlobal = null;
					}
					catch
					{
					}
				}
				HardwareLicenseProvider.LicenseExpiryWatcher.m_ExpressionGlobal = null;
			}

			/// <summary>
			/// Sends a one-off check, tagged with type byte 2.
			/// </summary>
			internal void SendOnlineCheck()
			{
				try
				{
					byte[] bytes = BitConverter.GetBytes(this.connectionGlobal);
					RandomNumberGenerator random = RandomNumberGenerator.Create();
					byte[] array = new byte[8];
					random.GetBytes(array);
					// Packet layout: byte 0 is the type, 1 to 8 the id in machine byte order, 9 to
					// 16 the random nonce, 17 to 32 the session Guid, and 33 onward the payload.
					// Example: a 10-byte payload gives a 43-byte packet.
					byte[] array2 = new byte[33 + this.m_InfoGlobal.Length];
					array2[0] = 2;
					Array.Copy(bytes, 0, array2, 1, 8);
					Array.Copy(array, 0, array2, 9, 8);
					Array.Copy(this.m_DescriptorGlobal.ToByteArray(), 0, array2, 17, 16);
					Array.Copy(this.m_InfoGlobal, 0, array2, 33, this.m_InfoGlobal.Length);
					byte[] array3 = new HardwareLicenseProvider.SignatureVerifier(this.writerGlobal).Send(array2);
					// Send returns an empty array on failure, which fails this length test, so the
					// last-contact time stays unchanged.
					if (array3 != null && array3.Length >= 8)
					{
						byte[] array4 = new byte[0];
						SymmetricAlgorithm symmetricAlgorithm = TextLookup.TextTable.TyTXRgSF4();
						symmetricAlgorithm.Mode = CipherMode.CBC;
						// The reply is decrypted in CBC mode with the provider's static key and
						// IV.
						ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateDecryptor(HardwareLicenseProvider.m_CustomerPool, HardwareLicenseProvider.factoryPool);
						MemoryStream memoryStream = new MemoryStream();
						CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
						cryptoStream.Write(array3, 0, array3.Length);
						cryptoStream.FlushFinalBlock();
						array4 = memoryStream.ToArray();
						memoryStream.Close();
						cryptoStream.Close();
						// A reply is accepted only if it decrypts to exactly the 8-byte nonce just
						// sent; a reply to an earlier request carries a different nonce and is
						// ignored. Padding errors and other failures land in the empty catch,
						// which likewise leaves the timestamp unchanged.
						if (array4 != null && array4.Length == 8 && HardwareLicenseProvider.BytesEqualAt(array4, array, 0, 0, 8))
						{
							this.m_UtilsGlobal = DateTime.Now;
						}
					}
				}
				catch
				{
				}
			}

			/// <summary>
			/// Timer callback. Example: with a timeout of 300 s, a last accepted reply 301 s ago
			/// triggers expiry, while exactly 300 s does not. On expiry it sets the timeout status,
			/// stops the heartbeat, reports the server timeout, runs HandleExpired and returns
			/// without sending.
			/// </summary>
			internal void OnHeartbeat(object state)
			{
				if ((DateTime.Now - this.m_UtilsGlobal).TotalSeconds > (double)this._ServerGlobal)
				{
					// When m_ConfigurationClient is set the status is written directly. Otherwise
					// it is set through the worker matching the license location, HDD or
					// ExternalAssembly; any other location gets no status change.
					if (EvaluationMonitor.SetPool().m_ConfigurationClient)
					{
						EvaluationMonitor.SetPool()._QueueClient = LicenseStatus.TimeOut;
					}
					else
					{
						if (EvaluationMonitor.SetPool().FlushWorker() == LicenseLocation.HDD)
						{
							EvaluationMonitor.SetPool().IncludeWorker(LicenseStatus.TimeOut);
						}
						if (EvaluationMonitor.SetPool().FlushWorker() == LicenseLocation.ExternalAssembly)
						{
							EvaluationMonitor.SetPool().ViewWorker(LicenseStatus.TimeOut);
						}
					}
					this.StopHeartbeat();
					EvaluationMonitor.ServerTimeout();
					HardwareLicenseProvider.LicenseExpiryWatcher.HandleExpired(this.m_RecordGlobal);
					return;
				}
				try
				{
					byte[] bytes = BitConverter.GetBytes(this.connectionGlobal);
					RandomNumberGenerator random = RandomNumberGenerator.Create();
					byte[] array = new byte[8];
					random.GetBytes(array);
					byte[] array2 = new byte[33 + this.m_InfoGlobal.Length];
					// Same packet and reply check as SendOnlineCheck, but type byte 1 marks a
					// periodic heartbeat.
					array2[0] = 1;
					Array.Copy(bytes, 0, array2, 1, 8);
					Array.Copy(array, 0, array2, 9, 8);
					Array.Copy(this.m_DescriptorGlobal.ToByteArray(), 0, array2, 17, 16);
					Array.Copy(this.m_InfoGlobal, 0, array2, 33, this.m_InfoGlobal.Length);
					byte[] array3 = new HardwareLicenseProvider.SignatureVerifier(this.writerGlobal).Send(array2);
					if (array3 != null && array3.Length >= 8)
					{
						byte[] array4 = new byte[0];
						SymmetricAlgorithm symmetricAlgorithm = TextLookup.TextTable.TyTXRgSF4();
						symmetricAlgorithm.Mode = CipherMode.CBC;
						ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateDecryptor(HardwareLicenseProvider.m_CustomerPool, HardwareLicenseProvider.factoryPool);
						MemoryStream memoryStream = new MemoryStream();
						CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
						cryptoStream.Write(array3, 0, array3.Length);
						cryptoStream.FlushFinalBlock();
						array4 = memoryStream.ToArray();
						memoryStream.Close();
						cryptoStream.Close();
						if (array4 != null && array4.Length == 8 && HardwareLicenseProvider.BytesEqualAt(array4, array, 0, 0, 8))
						{
							this.m_UtilsGlobal = DateTime.Now;
						}
					}
				}
				catch
				{
				}
			}

			/// <summary>
			/// The single current watcher, cleared by StopHeartbeat.
			/// </summary>
			internal static HardwareLicenseProvider.LicenseExpiryWatcher m_ExpressionGlobal;

			internal Timer configGlobal;

			private ulong connectionGlobal;

			private byte[] m_InfoGlobal;

			private int _ServerGlobal;

			private string writerGlobal;

			/// <summary>
			/// Time of the last accepted reply; OnHeartbeat measures the timeout from it.
			/// </summary>
			private DateTime m_UtilsGlobal;

			private Guid m_DescriptorGlobal;

			private int _TokenGlobal;

			private HardwareLicenseProvider.LicenseConfiguration m_RecordGlobal;
		}

		internal partial class ActivationSession
		{
			private static void ForwardRecord(HardwareLicenseProvider.LicenseConfiguration configuration)
			{
				HardwareLicenseProvider.LicenseExpiryWatcher.HandleExpired(configuration);
			}

			/// <summary>
			/// Stops each registered session's timer under the lock, but leaves every session
			/// registered.
			/// </summary>
			internal static void CheckAll()
			{
				lock (HardwareLicenseProvider.ActivationSession._ListenerGlobal)
				{
					foreach (KeyValuePair<string, HardwareLicenseProvider.ActivationSession> keyValuePair in HardwareLicenseProvider.ActivationSession._ListenerGlobal)
					{
						keyValuePair.Value.StopTimer();
					}
				}
			}

			internal static void CheckSession(string key)
			{
				lock (HardwareLicenseProvider.ActivationSession._ListenerGlobal)
				{
					if (HardwareLicenseProvider.ActivationSession._ListenerGlobal.ContainsKey(key))
					{
						HardwareLicenseProvider.ActivationSession._ListenerGlobal[key].StopTimer();
					}
				}
			}

			/// <summary>
			/// Reads the count without taking the lock.
			/// </summary>
			internal static int CountSessions()
			{
				return HardwareLicenseProvider.ActivationSession._ListenerGlobal.Count;
			}

			/// <summary>
			/// Calls Stop on each session, then empties the registry.
			/// </summary>
			internal static void StopAll()
			{
				lock (HardwareLicenseProvider.ActivationSession._ListenerGlobal)
				{
					foreach (KeyValuePair<string, HardwareLicenseProvider.ActivationSession> keyValuePair in HardwareLicenseProvider.ActivationSession._ListenerGlobal)
					{
						keyValuePair.Value.Stop();
					}
					HardwareLicenseProvider.ActivationSession._ListenerGlobal.Clear();
				}
			}

			/// <summary>
			/// An unknown key is ignored; a known one is stopped before removal.
			/// </summary>
			internal static void RemoveSession(string key)
			{
				lock (HardwareLicenseProvider.ActivationSession._ListenerGlobal)
				{
					if (HardwareLicenseProvider.ActivationSession._ListenerGlobal.ContainsKey(key))
					{
						HardwareLicenseProvider.ActivationSession._ListenerGlobal[key].Stop();
						HardwareLicenseProvider.ActivationSession._ListenerGlobal.Remove(key);
					}
				}
			}

			/// <summary>
			/// Removes every session without calling Stop on any of them.
			/// </summary>
			internal static void ClearSessions()
			{
				lock (HardwareLicenseProvider.ActivationSession._ListenerGlobal)
				{
					HardwareLicenseProvider.ActivationSession._ListenerGlobal.Clear();
				}
			}

			/// <summary>
			/// Dictionary.Add throws ArgumentException if the key is already registered.
			/// </summary>
			internal static void RegisterSession(string key, HardwareLicenseProvider.ActivationSession session)
			{
				HardwareLicenseProvider.ActivationSession._ListenerGlobal.Add(key, session);
			}

			/// <summary>
			/// Each session gets a fresh GUID string of its own, and its last-contact time starts
			/// now.
			/// </summary>
			internal ActivationSession(ulong id, byte[] payload, Guid sessionId, int timeoutSeconds, string serverUrl, int interval, HardwareLicenseProvider.LicenseConfiguration configuration, HardwareLicenseProvider.ChannelClient client)
			{
				this.m_SpecificationGlobal = Guid.NewGuid().ToString();
				this.m_ThreadGlobal = id;
				this._FilterGlobal = payload;
				this.m_ConfigurationGlobal = sessionId;
				this.parameterGlobal = timeoutSeconds;
				this.strategyGlobal = serverUrl;
				this.m_QueueGlobal = interval;
				this.m_RegistryGlobal = configuration;
				this.m_RegGlobal = client;
				this._MessageGlobal = DateTime.Now;
			}

			/// <summary>
			/// Same stop-then-dispose pattern as StopHeartbeat, with errors swallowed and no static
			/// field to clear.
			/// </summary>
			public void StopTimer()
			{
				if (this.valueGlobal != null)
				{
					try
					{
						this.valueGlobal.Change(-1, -1);
						this.valueGlobal.Dispose();
						this.valueGlobal = null;
					}
					catch
					{
					}
				}
			}

			internal void Stop()
			{
			}

			internal void Start()
			{
			}

			/// <summary>
			/// Delivers the message to each session in dictionary order while holding the lock, so
			/// locked registry changes from other threads wait until every session has received it.
			/// </summary>
			internal static void NotifyAll(object message)
			{
				lock (HardwareLicenseProvider.ActivationSession._ListenerGlobal)
				{
					foreach (KeyValuePair<string, HardwareLicenseProvider.ActivationSession> keyValuePair in HardwareLicenseProvider.ActivationSession._ListenerGlobal)
					{
						keyValuePair.Value.zrbb2vuU3e(message);
					}
				}
			}

			/// <summary>
			/// An unregistered key is ignored.
			/// </summary>
			internal static void NotifySession(object message, string key)
			{
				lock (HardwareLicenseProvider.ActivationSession._ListenerGlobal)
				{
					if (HardwareLicenseProvider.ActivationSession._ListenerGlobal.ContainsKey(key))
					{
						HardwareLicenseProvider.ActivationSession._ListenerGlobal[key].zrbb2vuU3e(message);
					}
				}
			}

			/// <summary>
			/// Keyed by string; most of the static methods above lock this instance before touching
			/// it.
			/// </summary>
			private static Dictionary<string, HardwareLicenseProvider.ActivationSession> _ListenerGlobal;

			internal Timer valueGlobal;

			private ulong m_ThreadGlobal;

			private byte[] _FilterGlobal;

			private int parameterGlobal;

			private string strategyGlobal;

			private DateTime _MessageGlobal;

			private Guid m_ConfigurationGlobal;

			private int m_QueueGlobal;

			private HardwareLicenseProvider.ChannelClient m_RegGlobal;

			private HardwareLicenseProvider.LicenseConfiguration m_RegistryGlobal;

			internal NetworkCredential m_CreatorGlobal;

			internal string processGlobal;

			internal string m_SpecificationGlobal;

			private bool singletonGlobal;
		}
	}
}
