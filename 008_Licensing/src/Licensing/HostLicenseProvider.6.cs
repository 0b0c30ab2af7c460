/*
 * Periodic license and trial enforcement for the host license provider, driven by
 * System.Threading.Timer callbacks. LicenseMonitor keeps a static registry of per-session
 * monitors. Each ValidateLicense call sends a random challenge with the license id, instance GUID
 * and license bytes through a crypto service, and refreshes its last-confirmed time when a
 * verified reply echoes the challenge and GUID. Once that time is older than the allowed timeout,
 * it stores ContinouslyVerify, stops its timer and reports the timeout. ExpirationWatcher,
 * ExpiryWatcher and ThreadWatcher each add to a shared CounterState once; when the counter rule
 * holds they store a failure status, may show a message and disable the window, call the expiry
 * hook and may end the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using IntelliLock.Licensing;

namespace Licensing
{
	internal partial class HostLicenseProvider : System.ComponentModel.LicenseProvider
	{
		/// <summary>
		/// One monitored license session; instances are registered under a session id and checked
		/// by ValidateLicense on each timer tick.
		/// </summary>
		internal class LicenseMonitor
		{
			/// <summary>
			/// Registry of monitors by session id, built in the static constructor; every static
			/// method here locks it except SessionCount and RegisterSession.
			/// </summary>
			private static Dictionary<string, HostLicenseProvider.LicenseMonitor> expressionDispatcher;

			/// <summary>
			/// Timer whose callback drives validation; StopTimer sets it to null, so a null value
			/// means no further ticks from this monitor.
			/// </summary>
			internal Timer m_CandidateDispatcher;

			/// <summary>
			/// License id, written as 8 bytes at offset 1 of every request.
			/// </summary>
			private ulong exporterDispatcher;

			/// <summary>
			/// License bytes appended at offset 33 of each request; their length fixes the request
			/// size.
			/// </summary>
			private byte[] _RuleDispatcher;

			/// <summary>
			/// Seconds allowed since the last confirmed reply before the session is treated as
			/// timed out.
			/// </summary>
			private int _RoleDispatcher;

			private string _RepositoryDispatcher;

			/// <summary>
			/// Time of the last confirmed reply; set at construction, so the first timeout window
			/// counts from creation.
			/// </summary>
			private DateTime definitionDispatcher;

			/// <summary>
			/// Instance GUID sent at offset 17 and expected back in the reply payload after the
			/// 8-byte challenge.
			/// </summary>
			private Guid _AlgoDispatcher;

			private int m_InfoDispatcher;

			/// <summary>
			/// Service that sends the request; when null, the exchange is skipped but the timeout
			/// check still runs.
			/// </summary>
			private HostLicenseProvider.CryptoService m_SetterDispatcher;

			private HostLicenseProvider.LicenseBlobReader _ObserverDispatcher;

			internal NetworkCredential m_FactoryDispatcher;

			/// <summary>
			/// Random GUID string created per monitor and passed to ServerTimeout to identify this
			/// instance.
			/// </summary>
			internal string singletonDispatcher;

			internal string initializerDispatcher;

			/// <summary>
			/// When true, ValidateLicense returns at once, skipping both the exchange and the
			/// timeout handling.
			/// </summary>
			private bool _ValDispatcher;

			private static void NotifyLicenseExpired(HostLicenseProvider.LicenseBlobReader reader)
			{
				HostLicenseProvider.LicenseWatcher.NotifyExpired(reader);
			}

			/// <summary>
			/// Stops every registered timer but leaves the entries in the registry.
			/// </summary>
			internal static void StopAll()
			{
				lock (expressionDispatcher)
				{
					foreach (KeyValuePair<string, HostLicenseProvider.LicenseMonitor> entry in expressionDispatcher)
					{
						entry.Value.StopTimer();
					}
				}
			}

			internal static void StopSession(string sessionId)
			{
				lock (expressionDispatcher)
				{
					if (expressionDispatcher.ContainsKey(sessionId))
					{
						expressionDispatcher[sessionId].StopTimer();
					}
				}
			}

			/// <summary>
			/// Reads the count without taking the registry lock.
			/// </summary>
			internal static int SessionCount()
			{
				return expressionDispatcher.Count;
			}

			/// <summary>
			/// Unlike StopAll, this does not call StopTimer; it calls ResetState on each monitor
			/// and then empties the registry.
			/// </summary>
			internal static void DisposeAll()
			{
				lock (expressionDispatcher)
				{
					foreach (KeyValuePair<string, HostLicenseProvider.LicenseMonitor> entry in expressionDispatcher)
					{
						entry.Value.ResetState();
					}
					expressionDispatcher.Clear();
				}
			}

			internal static void DisposeSession(string sessionId)
			{
				lock (expressionDispatcher)
				{
					if (expressionDispatcher.ContainsKey(sessionId))
					{
						expressionDispatcher[sessionId].ResetState();
						expressionDispatcher.Remove(sessionId);
					}
				}
			}

			/// <summary>
			/// Empties the registry without calling ResetState or StopTimer on the removed
			/// monitors.
			/// </summary>
			internal static void ClearSessions()
			{
				lock (expressionDispatcher)
				{
					expressionDispatcher.Clear();
				}
			}

			/// <summary>
			/// Not locked; Dictionary.Add throws ArgumentException if the session id is already
			/// registered.
			/// </summary>
			internal static void RegisterSession(string sessionId, HostLicenseProvider.LicenseMonitor monitor)
			{
				expressionDispatcher.Add(sessionId, monitor);
			}

			internal LicenseMonitor(ulong licenseId, byte[] licenseData, Guid instanceId, int timeoutSeconds, string serverAddress, int interval, HostLicenseProvider.LicenseBlobReader reader, HostLicenseProvider.CryptoService cryptoService)
			{
				initializerDispatcher = Guid.NewGuid().ToString();
				exporterDispatcher = licenseId;
				_RuleDispatcher = licenseData;
				_AlgoDispatcher = instanceId;
				_RoleDispatcher = timeoutSeconds;
				_RepositoryDispatcher = serverAddress;
				m_InfoDispatcher = interval;
				_ObserverDispatcher = reader;
				m_SetterDispatcher = cryptoService;
				definitionDispatcher = DateTime.Now;
			}

			public void StopTimer()
			{
				if (m_CandidateDispatcher != null)
				{
					try
					{
						// Change(-1, -1) disables further callbacks before Dispose; the field is
						// then nulled so later calls skip this block, and any exception is
						// swallowed.
						m_CandidateDispatcher.Change(-1, -1);
						m_CandidateDispatcher.Dispose();
						m_CandidateDispatcher = null;
					}
					catch (Exception)
					{
					}
				}
			}

			internal void ResetState()
			{
			}

			internal void ResetCryptoService()
			{
			}

			/// <summary>
			/// Timer-callback form; the state is passed to every monitor, so a boxed true marks
			/// each request as type 2.
			/// </summary>
			internal static void ValidateAll(object state)
			{
				lock (expressionDispatcher)
				{
					foreach (KeyValuePair<string, HostLicenseProvider.LicenseMonitor> entry in expressionDispatcher)
					{
						entry.Value.ValidateLicense(state);
					}
				}
			}

			internal static void ValidateSession(object state, string sessionId)
			{
				lock (expressionDispatcher)
				{
					if (expressionDispatcher.ContainsKey(sessionId))
					{
						expressionDispatcher[sessionId].ValidateLicense(state);
					}
				}
			}

			/// <summary>
			/// Performs one challenge-response exchange, then applies the timeout rule regardless
			/// of whether the exchange succeeded.
			/// </summary>
			internal void ValidateLicense(object state)
			{
				if (this._ValDispatcher)
				{
					return;
				}
				if (m_SetterDispatcher == null)
				{
					ResetCryptoService();
				}
				if (this.m_SetterDispatcher != null)
				{
					try
					{
						// Request layout: byte 0 is the type, bytes 1–8 the id, 9–16 the
						// challenge, 17–32 the GUID, then the license bytes; 100 license bytes
						// give a 133-byte request.
						byte[] idBytes = BitConverter.GetBytes(exporterDispatcher);
						byte[] challenge = new byte[8];
						using (RandomNumberGenerator random = RandomNumberGenerator.Create())
						{
							random.GetBytes(challenge);
						}
						byte[] request = new byte[33 + _RuleDispatcher.Length];
						// Only a boxed bool true selects type 2; false, null or any other object
						// selects type 1.
						if (state is bool && (bool)state)
						{
							request[0] = 2;
						}
						else
						{
							request[0] = 1;
						}
						Array.Copy(idBytes, 0, request, 1, 8);
						Array.Copy(challenge, 0, request, 9, 8);
						Array.Copy(_AlgoDispatcher.ToByteArray(), 0, request, 17, 16);
						Array.Copy(_RuleDispatcher, 0, request, 33, _RuleDispatcher.Length);
						byte[] response = m_SetterDispatcher.SendWithRetry(request, 13);
						// A null reply or one shorter than 8 bytes is ignored and leaves the
						// last-confirmed time unchanged.
						if (response != null && response.Length >= 8)
						{
							byte[] data = response;
							if (HostLicenseProvider.LicenseBlobReader.VerifyLicenseData(data))
							{
								MemoryStream stream = new MemoryStream(data);
								BinaryReader reader = new BinaryReader(stream);
								stream.Position = 0L;
								// The reply is a 4-byte length, a signature of that length and
								// then the payload; a 200-byte reply with length 128 leaves a
								// 68-byte payload.
								byte[] signature = reader.ReadBytes(reader.ReadInt32());
								byte[] payload = reader.ReadBytes((int)(stream.Length - 4L - (long)signature.Length));
								reader.Close();
								// The reply counts as confirmation only if the payload matches the
								// sent challenge at offset 0 and the GUID at offset 8.
								if (HostLicenseProvider.BytesMatchAt(challenge, payload, 0, 0, 8) && HostLicenseProvider.BytesMatchAt(_AlgoDispatcher.ToByteArray(), payload, 0, 8, 16))
								{
									definitionDispatcher = DateTime.Now;
								}
							}
						}
					}
					catch (Exception)
					{
						// Any exception in the exchange is swallowed; ResetState and
						// ResetCryptoService each have their own try, so one failing does not skip
						// the other, and the timeout check below still runs.
						try
						{
							ResetState();
						}
						catch (Exception)
						{
						}
						try
						{
							ResetCryptoService();
						}
						catch (Exception)
						{
						}
					}
				}
				// With a 300-second timeout and a last confirmation 301 seconds ago, 301 > 300
				// takes the expiry path; exactly 300 seconds does not.
				if ((DateTime.Now - definitionDispatcher).TotalSeconds > (double)_RoleDispatcher)
				{
					// When the flag is set, the status is only stored in the field; otherwise it
					// is written to whichever location InitProperty reports, HDD or
					// ExternalAssembly.
					if (EvaluationMonitor.CreateHelper()._CandidateSerializer)
					{
						EvaluationMonitor.CreateHelper()._ExporterSerializer = LicenseStatus.ContinouslyVerify;
					}
					else
					{
						if (EvaluationMonitor.CreateHelper().InitProperty() == LicenseLocation.HDD)
						{
							EvaluationMonitor.CreateHelper().CompareProperty(LicenseStatus.ContinouslyVerify);
						}
						if (EvaluationMonitor.CreateHelper().InitProperty() == LicenseLocation.ExternalAssembly)
						{
							EvaluationMonitor.CreateHelper().FillProperty(LicenseStatus.ContinouslyVerify);
						}
					}
					// The timer is stopped first so no further ticks run; then the per-instance
					// and general timeouts are reported before the watcher is notified.
					StopTimer();
					EvaluationMonitor.ServerTimeout(initializerDispatcher);
					EvaluationMonitor.ServerTimeout();
					NotifyLicenseExpired(_ObserverDispatcher);
				}
			}

			static LicenseMonitor()
			{
				expressionDispatcher = new Dictionary<string, HostLicenseProvider.LicenseMonitor>();
			}
		}

		/// <summary>
		/// Counter shared by watchers: _ListenerDispatcher counts watchers that reached their
		/// limit, and _ProccesorDispatcher is the threshold used when the reader's
		/// _ComparatorParameter is true.
		/// </summary>
		private class CounterState
		{
			internal int _ProccesorDispatcher;

			internal int _ListenerDispatcher;
		}

		private class ExpirationWatcher
		{
			/// <summary>
			/// Current instance, cleared by Dispose.
			/// </summary>
			internal static HostLicenseProvider.ExpirationWatcher testDispatcher;

			internal Timer m_SpecificationDispatcher;

			internal HostLicenseProvider.CounterState _ParserDispatcher;

			private bool _ConnectionDispatcher;

			private HostLicenseProvider.LicenseBlobReader m_ProducerDispatcher;

			private Assembly m_SystemDispatcher;

			public ExpirationWatcher(HostLicenseProvider.LicenseBlobReader reader, Assembly assembly)
			{
				m_SystemDispatcher = assembly;
				m_ProducerDispatcher = reader;
			}

			public void Dispose()
			{
				if (m_SpecificationDispatcher != null)
				{
					m_SpecificationDispatcher.Dispose();
				}
				testDispatcher = null;
			}

			/// <summary>
			/// Disposes its own timer first, so the enforcement below runs from a single tick; a
			/// disposal failure is ignored.
			/// </summary>
			internal void CheckExpiry(object state)
			{
				try
				{
					m_SpecificationDispatcher.Dispose();
				}
				catch (Exception)
				{
				}
				// The flag ensures this watcher adds to the shared counter at most once, even
				// across repeated calls.
				if (!_ConnectionDispatcher)
				{
					_ParserDispatcher._ListenerDispatcher++;
					_ConnectionDispatcher = true;
				}
				try
				{
					// With the comparator flag, enforcement waits until the count reaches the
					// threshold: with threshold 2, the first watcher makes the count 1 and nothing
					// happens, and the second makes it 2 and triggers; without the flag, any count
					// above zero triggers.
					if (m_ProducerDispatcher._ComparatorParameter && _ParserDispatcher._ProccesorDispatcher <= _ParserDispatcher._ListenerDispatcher || !m_ProducerDispatcher._ComparatorParameter && _ParserDispatcher._ListenerDispatcher > 0)
					{
						// _EventParameter selects ReInstalling instead of ExpiryVerifyStrict; the
						// status from DestroyProperty is then persisted to the HDD or
						// ExternalAssembly location.
						if (m_ProducerDispatcher != null && m_ProducerDispatcher._EventParameter)
						{
							EvaluationMonitor.CreateHelper().LoginProperty(LicenseStatus.ReInstalling);
						}
						else
						{
							EvaluationMonitor.CreateHelper().LoginProperty(LicenseStatus.ExpiryVerifyStrict);
						}
						if (EvaluationMonitor.CreateHelper().InitProperty() == LicenseLocation.HDD)
						{
							EvaluationMonitor.CreateHelper().CompareProperty(EvaluationMonitor.CreateHelper().DestroyProperty());
						}
						if (EvaluationMonitor.CreateHelper().InitProperty() == LicenseLocation.ExternalAssembly)
						{
							EvaluationMonitor.CreateHelper().FillProperty(EvaluationMonitor.CreateHelper().DestroyProperty());
						}
						// The message is shown only when m_GetterParameter is set; with
						// _ValueParameter, the main window is first disabled on Windows and a
						// reminder timer may be scheduled.
						if (m_ProducerDispatcher.m_GetterParameter)
						{
							if (m_ProducerDispatcher._ValueParameter)
							{
								if (HostLicenseProvider.m_SpecificationHelper)
								{
									// The reminder starts after _ParserHelper milliseconds; its
									// 30000 ms period is not used, because the callback disposes
									// the timer on its first tick.
									HostLicenseProvider.ReminderTimer.m_ServiceDispatcher = new Timer(new HostLicenseProvider.ReminderTimer().OnReminderTick, null, HostLicenseProvider._ParserHelper, 30000);
								}
								try
								{
									if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
									{
										HostLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
									}
								}
								catch (Exception)
								{
								}
							}
							HostLicenseProvider.ShowMessage(m_ProducerDispatcher.m_MethodDispatcher);
						}
						// The expiry hook runs whether or not a message was shown; the process is
						// ended with exit code 1 only when _ValueParameter is set.
						EvaluationMonitor.LicenseExpiredCall();
						if (m_ProducerDispatcher._ValueParameter)
						{
							try
							{
								HostLicenseProvider.TerminateProcess(HostLicenseProvider.GetCurrentProcess(), 1);
							}
							catch (Exception)
							{
							}
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}

		private class ReminderTimer
		{
			/// <summary>
			/// Single static slot, so scheduling a new reminder replaces the reference to any
			/// earlier timer.
			/// </summary>
			internal static Timer m_ServiceDispatcher;

			/// <summary>
			/// Disposes the timer, calls the expiry hook and ends the process with exit code 1,
			/// ignoring any failure from the last step.
			/// </summary>
			internal void OnReminderTick(object state)
			{
				m_ServiceDispatcher.Dispose();
				EvaluationMonitor.LicenseExpiredCall();
				try
				{
					HostLicenseProvider.TerminateProcess(HostLicenseProvider.GetCurrentProcess(), 1);
				}
				catch (Exception)
				{
				}
			}
		}

		private class ExpiryWatcher
		{
			/// <summary>
			/// Current instance, cleared by Dispose.
			/// </summary>
			internal static HostLicenseProvider.ExpiryWatcher m_PoolDispatcher;

			internal Timer utilsDispatcher;

			internal HostLicenseProvider.CounterState _ProductDispatcher;

			private bool m_ExceptionDispatcher;

			private HostLicenseProvider.LicenseBlobReader _TokenDispatcher;

			private HostLicenseProvider.EvaluationData facadeDispatcher;

			private Type databaseDispatcher;

			private byte[] invocationDispatcher;

			private byte[] m_ResolverDispatcher;

			public ExpiryWatcher(HostLicenseProvider.LicenseBlobReader reader, HostLicenseProvider.EvaluationData data, Type dataType, byte[] keyData, byte[] extraData)
			{
				invocationDispatcher = new byte[0];
				m_ResolverDispatcher = new byte[0];
				_TokenDispatcher = reader;
				facadeDispatcher = data;
				databaseDispatcher = dataType;
				invocationDispatcher = keyData;
				m_ResolverDispatcher = extraData;
			}

			public void Dispose()
			{
				if (utilsDispatcher != null)
				{
					utilsDispatcher.Dispose();
				}
				m_PoolDispatcher = null;
			}

			/// <summary>
			/// Holds the shared paramHelper lock while reading and saving evaluation data, so ticks
			/// from different watchers do not interleave.
			/// </summary>
			internal void CheckTrial(object state)
			{
				lock (HostLicenseProvider.paramHelper)
				{
					// The stored date only moves forward: if the clock is set back, the later
					// stored date is kept and compared below.
					if (DateTime.Compare(DateTime.Now, facadeDispatcher._InitializerParameter) >= 0)
					{
						facadeDispatcher._InitializerParameter = DateTime.Now;
						HostLicenseProvider.SaveEvaluationData(ref facadeDispatcher, databaseDispatcher, true, null);
					}
					// The trial ends once the stored date reaches the reader's expiry date
					// m_TaskParameter.
					if (facadeDispatcher._InitializerParameter >= _TokenDispatcher.m_TaskParameter)
					{
						if (!m_ExceptionDispatcher)
						{
							_ProductDispatcher._ListenerDispatcher++;
							m_ExceptionDispatcher = true;
						}
						// Same counter rule as in ExpirationWatcher: either the count reaches the
						// threshold, or any count above zero when the comparator flag is false.
						if (_TokenDispatcher._ComparatorParameter && _ProductDispatcher._ProccesorDispatcher <= _ProductDispatcher._ListenerDispatcher || !_TokenDispatcher._ComparatorParameter && _ProductDispatcher._ListenerDispatcher > 0)
						{
							try
							{
								if (_TokenDispatcher != null && _TokenDispatcher._EventParameter)
								{
									EvaluationMonitor.CreateHelper().LoginProperty(LicenseStatus.ReInstalling);
								}
								else
								{
									EvaluationMonitor.CreateHelper().LoginProperty(LicenseStatus.ExpiryVerifyStrict);
								}
								if (EvaluationMonitor.CreateHelper().InitProperty() == LicenseLocation.HDD)
								{
									EvaluationMonitor.CreateHelper().CompareProperty(EvaluationMonitor.CreateHelper().DestroyProperty());
								}
								if (EvaluationMonitor.CreateHelper().InitProperty() == LicenseLocation.ExternalAssembly)
								{
									EvaluationMonitor.CreateHelper().FillProperty(EvaluationMonitor.CreateHelper().DestroyProperty());
								}
								// The timer is disposed after the status is stored, so no further
								// trial checks run from it.
								utilsDispatcher.Dispose();
								if (_TokenDispatcher.m_WriterParameter)
								{
									string message = _TokenDispatcher._PropertyDispatcher;
									// The message template gets the expiry date and the current
									// time in place of its two placeholders.
									message = message.Replace(HostLicenseProvider.ConfigKeys.adapterParameter, _TokenDispatcher.m_TaskParameter.ToString());
									message = message.Replace(HostLicenseProvider.ConfigKeys.m_ImporterParameter, DateTime.Now.ToString());
									if (_TokenDispatcher._ValueParameter)
									{
										if (HostLicenseProvider.m_SpecificationHelper)
										{
											HostLicenseProvider.ReminderTimer.m_ServiceDispatcher = new Timer(new HostLicenseProvider.ReminderTimer().OnReminderTick, null, HostLicenseProvider._ParserHelper, 30000);
										}
										try
										{
											if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
											{
												HostLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
											}
										}
										catch (Exception)
										{
										}
									}
									HostLicenseProvider.ShowMessage(message);
								}
								EvaluationMonitor.LicenseExpiredCall();
								if (_TokenDispatcher._ValueParameter)
								{
									try
									{
										HostLicenseProvider.TerminateProcess(HostLicenseProvider.GetCurrentProcess(), 1);
									}
									catch (Exception)
									{
									}
								}
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}
		}

		private class ThreadWatcher
		{
			internal static HostLicenseProvider.ThreadWatcher m_ThreadDispatcher;

			internal Timer _BroadcasterDispatcher;

			private HostLicenseProvider.LicenseBlobReader _PublisherDispatcher;

			private HostLicenseProvider.EvaluationData _MerchantDispatcher;

			internal HostLicenseProvider.CounterState _DicDispatcher;

			private bool reponseDispatcher;

			private Type m_CodeDispatcher;

			private byte[] _ServerDispatcher;

			private byte[] _TagDispatcher;

			/// <summary>
			/// The byte arrays start empty and are then replaced by the arguments.
			/// </summary>
			public ThreadWatcher(HostLicenseProvider.LicenseBlobReader reader, HostLicenseProvider.EvaluationData data, Type dataType, byte[] keyData, byte[] extraData)
			{
				_ServerDispatcher = new byte[0];
				_TagDispatcher = new byte[0];
				_PublisherDispatcher = reader;
				_MerchantDispatcher = data;
				m_CodeDispatcher = dataType;
				_ServerDispatcher = keyData;
				_TagDispatcher = extraData;
			}

			public void Dispose()
			{
				if (_BroadcasterDispatcher != null)
				{
					_BroadcasterDispatcher.Dispose();
				}
				m_ThreadDispatcher = null;
			}

			/// <summary>
			/// Adds elapsed whole days to the used-day count under the shared paramHelper lock,
			/// then enforces the day limit.
			/// </summary>
			internal void CheckTimeLimit(object state)
			{
				lock (HostLicenseProvider.paramHelper)
				{
					// True whenever at least one whole day, forward or backward, separates now
					// from the last recorded date.
					if (_MerchantDispatcher._SpecificationParameter != _MerchantDispatcher._SpecificationParameter + Math.Abs(DateTime.Now.Subtract(_MerchantDispatcher._ValParameter).Days))
					{
						if (DateTime.Now.CompareTo(_MerchantDispatcher._ValParameter) > 0)
						{
							// Days are added only when the clock moved forward; a count of 3 with
							// the last date 2 days and 5 hours ago becomes 5. A backward clock
							// adds nothing but still resets the date to now.
							_MerchantDispatcher._SpecificationParameter += Math.Abs(DateTime.Now.Subtract(_MerchantDispatcher._ValParameter).Days);
						}
						DateTime now = (_MerchantDispatcher._ValParameter = DateTime.Now);
						// The new count is reported through QueryProperty and then saved before
						// the limit is checked.
						EvaluationMonitor.CreateHelper().QueryProperty(_MerchantDispatcher._SpecificationParameter);
						HostLicenseProvider.SaveEvaluationData(ref _MerchantDispatcher, m_CodeDispatcher, true, null);
					}
					// Enforcement starts only when the used days exceed stubParameter; equal is
					// still allowed.
					if (_MerchantDispatcher._SpecificationParameter > _PublisherDispatcher.stubParameter)
					{
						if (!reponseDispatcher)
						{
							_DicDispatcher._ListenerDispatcher++;
							reponseDispatcher = true;
						}
						if (_PublisherDispatcher._ComparatorParameter && _DicDispatcher._ProccesorDispatcher <= _DicDispatcher._ListenerDispatcher || !_PublisherDispatcher._ComparatorParameter && _DicDispatcher._ListenerDispatcher > 0)
						{
							try
							{
								if (_PublisherDispatcher != null && _PublisherDispatcher._EventParameter)
								{
									EvaluationMonitor.CreateHelper().LoginProperty(LicenseStatus.ReInstalling);
								}
								else
								{
									EvaluationMonitor.CreateHelper().LoginProperty(LicenseStatus.ExpiryVerifyStrict);
								}
								if (EvaluationMonitor.CreateHelper().InitProperty() == LicenseLocation.HDD)
								{
									EvaluationMonitor.CreateHelper().CompareProperty(EvaluationMonitor.CreateHelper().DestroyProperty());
								}
								if (EvaluationMonitor.CreateHelper().InitProperty() == LicenseLocation.ExternalAssembly)
								{
									EvaluationMonitor.CreateHelper().FillProperty(EvaluationMonitor.CreateHelper().DestroyProperty());
								}
								_BroadcasterDispatcher.Dispose();
								if (_PublisherDispatcher.prototypeParameter)
								{
									// Days left are clamped at zero before they fill the third
									// placeholder.
									int remaining = _PublisherDispatcher.stubParameter - _MerchantDispatcher._SpecificationParameter;
									if (remaining < 0)
									{
										remaining = 0;
									}
									string message = _PublisherDispatcher.procParameter;
									message = message.Replace(HostLicenseProvider.ConfigKeys.configurationParameter, _MerchantDispatcher._SpecificationParameter.ToString());
									message = message.Replace(HostLicenseProvider.ConfigKeys._WatcherParameter, _PublisherDispatcher.stubParameter.ToString());
									message = message.Replace(HostLicenseProvider.ConfigKeys._InstanceParameter, remaining.ToString());
									if (_PublisherDispatcher._ValueParameter)
									{
										if (HostLicenseProvider.m_SpecificationHelper)
										{
											HostLicenseProvider.ReminderTimer.m_ServiceDispatcher = new Timer(new HostLicenseProvider.ReminderTimer().OnReminderTick, null, HostLicenseProvider._ParserHelper, 30000);
										}
										try
										{
											if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
											{
												HostLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
											}
										}
										catch (Exception)
										{
										}
									}
									HostLicenseProvider.ShowMessage(message);
								}
								EvaluationMonitor.LicenseExpiredCall();
								if (_PublisherDispatcher._ValueParameter)
								{
									try
									{
										HostLicenseProvider.TerminateProcess(HostLicenseProvider.GetCurrentProcess(), 1);
									}
									catch (Exception)
									{
									}
								}
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}
		}

		private partial class AttributeWatcher
		{
			/// <summary>
			/// Current instance, cleared by Dispose.
			/// </summary>
			internal static HostLicenseProvider.AttributeWatcher attributeDispatcher;

			internal Timer _EventDispatcher;

			private HostLicenseProvider.LicenseBlobReader structDispatcher;

			private HostLicenseProvider.EvaluationData predicateDispatcher;

			internal HostLicenseProvider.CounterState m_PageDispatcher;

			private bool _AnnotationDispatcher;

			private Type m_PrinterDispatcher;

			private byte[] classDispatcher;

			private byte[] itemDispatcher;

			public void Dispose()
			{
				if (_EventDispatcher != null)
				{
					_EventDispatcher.Dispose();
				}
				attributeDispatcher = null;
			}

			/// <summary>
			/// The byte arrays start empty and are then replaced by the arguments.
			/// </summary>
			public AttributeWatcher(HostLicenseProvider.LicenseBlobReader reader, HostLicenseProvider.EvaluationData data, Type dataType, byte[] keyData, byte[] extraData)
			{
				classDispatcher = new byte[0];
				itemDispatcher = new byte[0];
				structDispatcher = reader;
				predicateDispatcher = data;
				m_PrinterDispatcher = dataType;
				classDispatcher = keyData;
				itemDispatcher = extraData;
			}
		}
	}
}
