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
using Integrity;

namespace Licensing
{
	internal partial class ProtectedLicenseProvider : LicenseProvider
	{
		internal partial class ManagementQuery
		{
			internal unsafe static WmiServices FromComPointer(IntPtr locator)
			{
				try
				{
					IntPtr* vtable = (IntPtr*)locator.ToPointer();
					NativeMethods.ConnectServerDelegate connectServer = Marshal.GetDelegateForFunctionPointer<NativeMethods.ConnectServerDelegate>(Marshal.ReadIntPtr((IntPtr)(void*)(*vtable + sizeof(IntPtr) * 3)));
					IntPtr resourceName = NativeMethods.SysAllocString("IRestApiVerifier");
					IntPtr user = IntPtr.Zero;
					IntPtr password = IntPtr.Zero;
					IntPtr locale = IntPtr.Zero;
					IntPtr authority = IntPtr.Zero;
					IntPtr context = IntPtr.Zero;
					IntPtr ppvObject;
					int result = connectServer(locator, resourceName, user, password, locale, 0, authority, context, out ppvObject);
					NativeMethods.SysFreeString(resourceName);
					if (result < 0 || ppvObject == IntPtr.Zero)
					{
						return null;
					}
					return new WmiServices(ppvObject);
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

			public ManagementQuery(string address)
			{
				specificationSingleton = "";
				m_ImporterSingleton = "";
				m_ExceptionSingleton = "";
				specificationSingleton = address;
				if (!specificationSingleton.Contains("://"))
				{
					specificationSingleton = "http://" + specificationSingleton;
				}
			}

			public ManagementQuery(string address, string user)
				: this(address)
			{
				m_ImporterSingleton = user;
			}

			public ManagementQuery(string address, string user, string password)
				: this(address, user)
			{
				m_ExceptionSingleton = password;
			}
		}

		internal class SettingsStore : IPropertyHolder
		{
			internal Dictionary<string, string> _TemplateSingleton;

			public SettingValue this[string name]
			{
				get
				{
					string value = "";
					if (_TemplateSingleton.TryGetValue(name, out value))
					{
						return new SettingValue(value);
					}
					string upperName = name.ToUpper();
					using (Dictionary<string, string>.Enumerator enumerator = _TemplateSingleton.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<string, string> current = enumerator.Current;
							if (current.Key.ToUpper() == upperName)
							{
								return new SettingValue(current.Value);
							}
						}
					}
					return null;
				}
			}

			public IPropertyHolder Properties => this;

			public SettingsStore()
			{
				_TemplateSingleton = new Dictionary<string, string>();
			}
		}

		internal class CachingResolver : IPropertyHolder, IDisposable
		{
			internal Dictionary<string, SettingValue> m_ConnectionSingleton;

			private readonly WmiObject source;

			private bool disposed;

			public SettingValue this[string name]
			{
				get
				{
					SettingValue value = null;
					if (m_ConnectionSingleton.TryGetValue(name, out value))
					{
						return value;
					}
					object resolved = ResolveFromSource(name);
					if (resolved == null)
					{
						return null;
					}
					value = new SettingValue(resolved);
					m_ConnectionSingleton.Add(name, value);
					return value;
				}
			}

			public IPropertyHolder Properties => this;

			public CachingResolver(WmiObject wmiObject)
			{
				m_ConnectionSingleton = new Dictionary<string, SettingValue>();
				source = wmiObject;
			}

			private object ResolveFromSource(string name)
			{
				if (disposed || source == null)
				{
					return null;
				}
				return InvokeSourceLookup(source, name);
			}

			internal static object InvokeSourceLookup(WmiObject wmiObject, string name)
			{
				return wmiObject.GetProperty(name);
			}

			public void Dispose()
			{
				if (!disposed)
				{
					disposed = true;
				}
			}

			~CachingResolver()
			{
				Dispose();
			}
		}

		internal class LicenseList : IQueryResult, IEnumerable<IPropertyHolder>, IEnumerable
		{
			internal List<IPropertyHolder> _ClientSingleton;

			public IEnumerator<IPropertyHolder> GetEnumerator()
			{
				return (IEnumerator<IPropertyHolder>)_ClientSingleton.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return _ClientSingleton.GetEnumerator();
			}

			public LicenseList()
			{
				_ClientSingleton = new List<IPropertyHolder>();
			}
		}

		internal class LicenseEnumerable : IQueryResult, IEnumerable<IPropertyHolder>, IEnumerable, IDisposable
		{
			internal WmiEnumerator taskSingleton;

			private bool disposed;

			public IEnumerator<IPropertyHolder> GetEnumerator()
			{
				return new LicenseEnumerator(taskSingleton);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return new LicenseEnumerator(taskSingleton);
			}

			public void Dispose()
			{
				if (!disposed)
				{
					disposed = true;
				}
			}

			~LicenseEnumerable()
			{
				Dispose();
			}

			public LicenseEnumerable()
			{
			}
		}

		internal class LicenseEnumerator : IEnumerator<IPropertyHolder>, IEnumerator, IDisposable
		{
			private readonly WmiEnumerator enumerator;

			private bool disposed;

			private IPropertyHolder current;

			public IPropertyHolder Current
			{
				get
				{
					return current;
				}
				private set
				{
					current = value;
				}
			}

			object IEnumerator.Current => Current;

			internal LicenseEnumerator(WmiEnumerator wmiEnumerator)
			{
				Current = null;
				enumerator = wmiEnumerator;
				if (wmiEnumerator != null)
				{
					wmiEnumerator.Reset6();
				}
			}

			public bool MoveNext()
			{
				if (!disposed)
				{
					WmiObject wmiObject = NextLicense(enumerator);
					if (wmiObject != null)
					{
						Current = new CachingResolver(wmiObject);
						return true;
					}
				}
				return false;
			}

			internal static WmiObject NextLicense(WmiEnumerator wmiEnumerator)
			{
				if (wmiEnumerator == null)
				{
					return null;
				}
				WmiObject result = null;
				uint returned;
				wmiEnumerator.Next(-1, 1u, out result, out returned);
				return result;
			}

			public void Reset()
			{
				if (!disposed && enumerator != null)
				{
					enumerator.Reset6();
				}
			}

			public void Dispose()
			{
				if (!disposed)
				{
					disposed = true;
				}
			}
		}

		internal class RemoteDataSender
		{
			private string url;

			public RemoteDataSender(string address)
			{
				url = string.Empty;
				url = address;
				if (url.EndsWith("activate"))
				{
					url = url.Substring(0, url.Length - 5) + "verify";
				}
			}

			public byte[] Send(byte[] data)
			{
				return SendSafe(url, data);
			}

			public bool TrySend(byte[] data, out byte[] response)
			{
				try
				{
					response = UploadPayload(url, data);
					return true;
				}
				catch
				{
					response = new byte[0];
					return false;
				}
			}

			private static byte[] SendSafe(string address, byte[] data)
			{
				try
				{
					return UploadPayload(address, data);
				}
				catch
				{
					return new byte[0];
				}
			}

			private static byte[] UploadPayload(string address, byte[] data)
			{
				using WebClient webClient = new WebClient();
				webClient.Headers.Add("User-Agent", "WindowsIL");
				return webClient.UploadData(new Uri(address), "POST", data);
			}
		}

		private class TimerGuard
		{
			internal static Timer _ObserverSingleton = null;

			private static bool triggered = false;

			private static object syncRoot = new object();

			internal static void OnTimerElapsed(object state)
			{
				lock (syncRoot)
				{
					if (!triggered && _SchemaCandidate)
					{
						triggered = true;
						gMvQlaXvHe(true);
						ReleaseTimer();
					}
				}
			}

			public static void ReleaseTimer()
			{
				if (_ObserverSingleton != null)
				{
					_ObserverSingleton.Dispose();
				}
				_ObserverSingleton = null;
			}
		}

		internal class LicenseChecker
		{
			internal static LicenseChecker _StructSingleton;

			internal Timer listSingleton;

			private ulong licenseId;

			private byte[] payload;

			private int timeoutSeconds;

			private string serverUrl;

			private DateTime lastValidation;

			private Guid sessionId;

			private int interval;

			private DispatcherState state;

			internal static void HandleExpiredLicense(DispatcherState dispatcherState)
			{
				if (dispatcherState.m_StatusRule)
				{
					string message = dispatcherState.wrapperSingleton;
					if (dispatcherState.strategyRule)
					{
						if (helperCandidate)
						{
							ReminderWatcher.m_MethodAuthentication = new Timer(new ReminderWatcher().OnReminderTick, null, m_TokenCandidate, 30000);
						}
						try
						{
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
				IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
				if (!dispatcherState.strategyRule)
				{
					return;
				}
				try
				{
					TerminateProcess(GetCurrentProcess(), 1);
				}
				catch
				{
				}
			}

			public LicenseChecker(ulong id, byte[] data, Guid session, int timeout, string url, int checkInterval, DispatcherState dispatcherState)
			{
				licenseId = id;
				payload = data;
				sessionId = session;
				timeoutSeconds = timeout;
				serverUrl = url;
				interval = checkInterval;
				state = dispatcherState;
				lastValidation = DateTime.Now;
			}

			public void StopChecking()
			{
				if (listSingleton != null)
				{
					try
					{
						listSingleton.Change(-1, -1);
						listSingleton.Dispose();
						listSingleton = null;
					}
					catch
					{
					}
				}
				_StructSingleton = null;
			}

			internal void RefreshValidation()
			{
				try
				{
					byte[] idBytes = BitConverter.GetBytes(licenseId);
					RandomNumberGenerator random = RandomNumberGenerator.Create();
					byte[] nonce = new byte[8];
					random.GetBytes(nonce);
					byte[] buffer = new byte[33 + payload.Length];
					buffer[0] = 2;
					Array.Copy(idBytes, 0, buffer, 1, 8);
					Array.Copy(nonce, 0, buffer, 9, 8);
					Array.Copy(sessionId.ToByteArray(), 0, buffer, 17, 16);
					Array.Copy(payload, 0, buffer, 33, payload.Length);
					RemoteDataSender sender = new RemoteDataSender(serverUrl);
					byte[] response = sender.Send(buffer);
					if (response != null && response.Length >= 8)
					{
						byte[] decrypted = new byte[0];
						SymmetricAlgorithm symmetricAlgorithm = IntegrityGuard.CreateSymmetricAlgorithm();
						symmetricAlgorithm.Mode = CipherMode.CBC;
						ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(objectCandidate, configurationCandidate);
						MemoryStream memoryStream = new MemoryStream();
						CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
						cryptoStream.Write(response, 0, response.Length);
						cryptoStream.FlushFinalBlock();
						decrypted = memoryStream.ToArray();
						memoryStream.Close();
						cryptoStream.Close();
						if (decrypted != null && decrypted.Length == 8 && RLcQivBbyp(decrypted, nonce, 0, 0, 8))
						{
							lastValidation = DateTime.Now;
						}
					}
				}
				catch
				{
				}
			}

			internal void OnTimerTick(object timerState)
			{
				if ((DateTime.Now - lastValidation).TotalSeconds > (double)timeoutSeconds)
				{
					if (EvaluationMonitor.CompareCandidate()._WriterAuthentication)
					{
						EvaluationMonitor.CompareCandidate().mapperAuthentication = LicenseStatus.ServerValidationFailed;
					}
					else
					{
						if (EvaluationMonitor.CompareCandidate().RegisterThread() == LicenseLocation.HDD)
						{
							EvaluationMonitor.CompareCandidate().AddThread(LicenseStatus.ServerValidationFailed);
						}
						if (EvaluationMonitor.CompareCandidate().RegisterThread() == LicenseLocation.ExternalAssembly)
						{
							EvaluationMonitor.CompareCandidate().RestartThread(LicenseStatus.ServerValidationFailed);
						}
					}
					StopChecking();
					EvaluationMonitor.ServerTimeout();
					HandleExpiredLicense(state);
					return;
				}
				try
				{
					byte[] idBytes = BitConverter.GetBytes(licenseId);
					RandomNumberGenerator random = RandomNumberGenerator.Create();
					byte[] nonce = new byte[8];
					random.GetBytes(nonce);
					byte[] buffer = new byte[33 + payload.Length];
					buffer[0] = 1;
					Array.Copy(idBytes, 0, buffer, 1, 8);
					Array.Copy(nonce, 0, buffer, 9, 8);
					Array.Copy(sessionId.ToByteArray(), 0, buffer, 17, 16);
					Array.Copy(payload, 0, buffer, 33, payload.Length);
					RemoteDataSender sender = new RemoteDataSender(serverUrl);
					byte[] response = sender.Send(buffer);
					if (response != null && response.Length >= 8)
					{
						byte[] decrypted = new byte[0];
						SymmetricAlgorithm symmetricAlgorithm = IntegrityGuard.CreateSymmetricAlgorithm();
						symmetricAlgorithm.Mode = CipherMode.CBC;
						ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(objectCandidate, configurationCandidate);
						MemoryStream memoryStream = new MemoryStream();
						CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
						cryptoStream.Write(response, 0, response.Length);
						cryptoStream.FlushFinalBlock();
						decrypted = memoryStream.ToArray();
						memoryStream.Close();
						cryptoStream.Close();
						if (decrypted != null && decrypted.Length == 8 && RLcQivBbyp(decrypted, nonce, 0, 0, 8))
						{
							lastValidation = DateTime.Now;
						}
					}
				}
				catch
				{
				}
			}
		}

		internal partial class LicenseCache
		{
			private static Dictionary<string, LicenseCache> modelProperty;

			internal Timer queueProperty;

			private ulong m_WatcherProperty;

			private byte[] connectionProperty;

			private int _BridgeProperty;

			private string _ProcProperty;

			private DateTime m_ConsumerAdapter;

			private Guid _SetterAdapter;

			private int m_OrderAdapter;

			private ResilientSession paramsAdapter;

			private DispatcherState _RecordAdapter;

			internal NetworkCredential m_PublisherAdapter;

			internal string pageAdapter;

			internal string _ClientAdapter;

			private bool _BridgeAdapter;

			private static void HandleExpired(DispatcherState dispatcherState)
			{
				LicenseChecker.HandleExpiredLicense(dispatcherState);
			}

			internal static void StopAll()
			{
				lock (modelProperty)
				{
					foreach (KeyValuePair<string, LicenseCache> item in modelProperty)
					{
						item.Value.CancelTimer();
					}
				}
			}

			internal static void StopById(string id)
			{
				lock (modelProperty)
				{
					if (modelProperty.ContainsKey(id))
					{
						modelProperty[id].CancelTimer();
					}
				}
			}

			internal static int GetRegisteredCount()
			{
				return modelProperty.Count;
			}

			internal static void DisposeAll()
			{
				lock (modelProperty)
				{
					foreach (KeyValuePair<string, LicenseCache> item in modelProperty)
					{
						item.Value.ReleaseResources();
					}
					modelProperty.Clear();
				}
			}

			internal static void Unregister(string id)
			{
				lock (modelProperty)
				{
					if (modelProperty.ContainsKey(id))
					{
						modelProperty[id].ReleaseResources();
						modelProperty.Remove(id);
					}
				}
			}

			internal static void ClearRegistry()
			{
				lock (modelProperty)
				{
					modelProperty.Clear();
				}
			}

			internal static void Register(string id, LicenseCache cache)
			{
				modelProperty.Add(id, cache);
			}

			internal LicenseCache(ulong id, byte[] data, Guid session, int timeout, string url, int checkInterval, DispatcherState dispatcherState, ResilientSession resilientSession)
			{
				_ClientAdapter = Guid.NewGuid().ToString();
				m_WatcherProperty = id;
				connectionProperty = data;
				_SetterAdapter = session;
				_BridgeProperty = timeout;
				_ProcProperty = url;
				m_OrderAdapter = checkInterval;
				_RecordAdapter = dispatcherState;
				paramsAdapter = resilientSession;
				m_ConsumerAdapter = DateTime.Now;
			}

			public void CancelTimer()
			{
				if (queueProperty != null)
				{
					try
					{
						queueProperty.Change(-1, -1);
						queueProperty.Dispose();
						queueProperty = null;
					}
					catch
					{
					}
				}
			}

			internal void ReleaseResources()
			{
			}

			internal void ResetState()
			{
			}

			internal static void NotifyAll(object notification)
			{
				lock (modelProperty)
				{
					foreach (KeyValuePair<string, LicenseCache> item in modelProperty)
					{
						item.Value.ProcessNotification(notification);
					}
				}
			}

			internal static void NotifyById(object notification, string id)
			{
				lock (modelProperty)
				{
					if (modelProperty.ContainsKey(id))
					{
						modelProperty[id].ProcessNotification(notification);
					}
				}
			}

			internal void ProcessNotification(object notification)
			{
				if (_BridgeAdapter)
				{
					return;
				}
				if (paramsAdapter == null)
				{
					ResetState();
				}
				if (paramsAdapter != null)
				{
					try
					{
						byte[] idBytes = BitConverter.GetBytes(m_WatcherProperty);
						RandomNumberGenerator random = RandomNumberGenerator.Create();
						byte[] nonce = new byte[8];
						random.GetBytes(nonce);
						byte[] buffer = new byte[33 + connectionProperty.Length];
						buffer[0] = ((notification is bool && (bool)notification) ? ((byte)2) : ((byte)1));
						Array.Copy(idBytes, 0, buffer, 1, 8);
						Array.Copy(nonce, 0, buffer, 9, 8);
						Array.Copy(_SetterAdapter.ToByteArray(), 0, buffer, 17, 16);
						Array.Copy(connectionProperty, 0, buffer, 33, connectionProperty.Length);
						byte[] response = paramsAdapter.Encode(buffer, 13);
						if (response != null && response.Length >= 8)
						{
							byte[] signedData = response;
							if (DispatcherState.ValidateLicense(signedData))
							{
								MemoryStream memoryStream = new MemoryStream(signedData);
								BinaryReader binaryReader = new BinaryReader(memoryStream);
								memoryStream.Position = 0L;
								byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
								byte[] content = binaryReader.ReadBytes((int)(memoryStream.Length - 4 - signature.Length));
								binaryReader.Close();
								if (RLcQivBbyp(nonce, content, 0, 0, 8) && RLcQivBbyp(_SetterAdapter.ToByteArray(), content, 0, 8, 16))
								{
									m_ConsumerAdapter = DateTime.Now;
								}
							}
						}
					}
					catch
					{
						try
						{
							ReleaseResources();
						}
						catch
						{
						}
						try
						{
							ResetState();
						}
						catch
						{
						}
					}
				}
				if (!((DateTime.Now - m_ConsumerAdapter).TotalSeconds > (double)_BridgeProperty))
				{
					return;
				}
				if (EvaluationMonitor.CompareCandidate()._WriterAuthentication)
				{
					EvaluationMonitor.CompareCandidate().mapperAuthentication = LicenseStatus.ServerValidationFailed;
				}
				else
				{
					if (EvaluationMonitor.CompareCandidate().RegisterThread() == LicenseLocation.HDD)
					{
						EvaluationMonitor.CompareCandidate().AddThread(LicenseStatus.ServerValidationFailed);
					}
					if (EvaluationMonitor.CompareCandidate().RegisterThread() == LicenseLocation.ExternalAssembly)
					{
						EvaluationMonitor.CompareCandidate().RestartThread(LicenseStatus.ServerValidationFailed);
					}
				}
				CancelTimer();
				EvaluationMonitor.ServerTimeout(_ClientAdapter);
				EvaluationMonitor.ServerTimeout();
				HandleExpired(_RecordAdapter);
			}
		}
	}
}
