/*
 * Keeps shared license-check state and the events that report check completion, expiry and loss of
 * contact with the floating server. Each event stores its handlers in a private delegate field
 * that is updated with a lock-free compare-and-swap loop. The raise methods take the shared
 * _ObjectSerializer lock. If the event has subscribers, they stop any pending timer and raise it
 * at once. If it has none, they start a 2000 ms polling timer that raises the event once a
 * subscriber appears. ChangeSerializer and LoadLicense run a provider license lookup and then
 * CheckFinished. The StoreLicenseAsResource overloads save license bytes to the license context
 * and to files.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using System.IO;
using Licensing;
using CryptoNative;

namespace IntelliLock.Licensing
{
	internal class EvaluationMonitor
	{
		/// <summary>
		/// Returned by ChangeSerializer. It is created once at type initialization, so every caller
		/// gets the same instance.
		/// </summary>
		private static License _GlobalReponse = new License();
		/// <summary>
		/// ChangeSerializer performs its lookup only while both this flag and poolReponse are
		/// false. Nothing in this class sets either flag.
		/// </summary>
		internal static bool _DescriptorReponse = false;
		internal static bool poolReponse = false;
		/// <summary>
		/// Polling timer for LicenseCheckFinished while that event has no subscribers. It is null
		/// when not running.
		/// </summary>
		internal static Timer _ListenerReponse = null;
		/// <summary>
		/// Polling timer for LicenseExpired, used by LicenseExpiredCall.
		/// </summary>
		internal static Timer m_PublisherReponse = null;
		/// <summary>
		/// Polling timer for the two server-timeout events, used by ServerTimeout().
		/// </summary>
		internal static Timer _CandidateReponse = null;

		internal delegate void LicenseCheckFinishedEventHandler();
		private static event LicenseCheckFinishedEventHandler _TokenReponse;
		/// <summary>
		/// Reads the current delegate, builds the combined one, and swaps it in only if the field
		/// is still unchanged. Otherwise it retries, so concurrent add and remove calls never lose
		/// a handler.
		/// </summary>
		internal static event LicenseCheckFinishedEventHandler LicenseCheckFinished
		{
			add
			{
				LicenseCheckFinishedEventHandler preInitialHandler;
				LicenseCheckFinishedEventHandler newHandler;
				do
				{
					preInitialHandler = _TokenReponse;
					newHandler = (LicenseCheckFinishedEventHandler)Delegate.Combine(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref _TokenReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
			remove
			{
				LicenseCheckFinishedEventHandler preInitialHandler;
				LicenseCheckFinishedEventHandler newHandler;
				do
				{
					preInitialHandler = _TokenReponse;
					newHandler = (LicenseCheckFinishedEventHandler)Delegate.Remove(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref _TokenReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
		}

		/// <summary>
		/// Raised only by the first CheckFinished call, before the attribute scan.
		/// </summary>
		private static event LicenseCheckFinishedEventHandler _InterpreterReponse;
		/// <summary>
		/// Uses the same compare-and-swap pattern as LicenseCheckFinished.
		/// </summary>
		internal static event LicenseCheckFinishedEventHandler LicenseCheckFinishedHID
		{
			add
			{
				LicenseCheckFinishedEventHandler preInitialHandler;
				LicenseCheckFinishedEventHandler newHandler;
				do
				{
					preInitialHandler = _InterpreterReponse;
					newHandler = (LicenseCheckFinishedEventHandler)Delegate.Combine(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref _InterpreterReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
			remove
			{
				LicenseCheckFinishedEventHandler preInitialHandler;
				LicenseCheckFinishedEventHandler newHandler;
				do
				{
					preInitialHandler = _InterpreterReponse;
					newHandler = (LicenseCheckFinishedEventHandler)Delegate.Remove(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref _InterpreterReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
		}

		internal delegate void LicenseExpiredEventHandler();
		private static event LicenseExpiredEventHandler proccesorReponse;
		/// <summary>
		/// Uses the same compare-and-swap pattern; LicenseExpiredCall raises it.
		/// </summary>
		internal static event LicenseExpiredEventHandler LicenseExpired
		{
			add
			{
				LicenseExpiredEventHandler preInitialHandler;
				LicenseExpiredEventHandler newHandler;
				do
				{
					preInitialHandler = proccesorReponse;
					newHandler = (LicenseExpiredEventHandler)Delegate.Combine(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref proccesorReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
			remove
			{
				LicenseExpiredEventHandler preInitialHandler;
				LicenseExpiredEventHandler newHandler;
				do
				{
					preInitialHandler = proccesorReponse;
					newHandler = (LicenseExpiredEventHandler)Delegate.Remove(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref proccesorReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
		}


		/// <summary>
		/// ServerTimeout() raises this event and FloatingLicenseServerTimeout together, so a
		/// handler attached to each runs twice per timeout.
		/// </summary>
		public delegate void FlaotingLicenseServerTimeoutEventHandler();
		private static event FlaotingLicenseServerTimeoutEventHandler _TokenizerReponse;
		/// <summary>
		/// This event is fired when timeout period is entered without communication with Floating Server.
		/// </summary>
		public static event FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout
		{
			add
			{
				FlaotingLicenseServerTimeoutEventHandler preInitialHandler;
				FlaotingLicenseServerTimeoutEventHandler newHandler;
				do
				{
					preInitialHandler = _TokenizerReponse;
					newHandler = (FlaotingLicenseServerTimeoutEventHandler)Delegate.Combine(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref _TokenizerReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
			remove
			{
				FlaotingLicenseServerTimeoutEventHandler preInitialHandler;
				FlaotingLicenseServerTimeoutEventHandler newHandler;
				do
				{
					preInitialHandler = _TokenizerReponse;
					newHandler = (FlaotingLicenseServerTimeoutEventHandler)Delegate.Remove(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref _TokenizerReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
		}

		public delegate void FloatingLicenseServerTimeoutEventHandler();
		private static event FloatingLicenseServerTimeoutEventHandler m_SchemaReponse;
		/// <summary>
		/// This event is fired when timeout period is entered without communication with Floating Server.
		/// </summary>
		public static event FloatingLicenseServerTimeoutEventHandler FloatingLicenseServerTimeout
		{
			add
			{
				FloatingLicenseServerTimeoutEventHandler preInitialHandler;
				FloatingLicenseServerTimeoutEventHandler newHandler;
				do
				{
					preInitialHandler = m_SchemaReponse;
					newHandler = (FloatingLicenseServerTimeoutEventHandler)Delegate.Combine(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref m_SchemaReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
			remove
			{
				FloatingLicenseServerTimeoutEventHandler preInitialHandler;
				FloatingLicenseServerTimeoutEventHandler newHandler;
				do
				{
					preInitialHandler = m_SchemaReponse;
					newHandler = (FloatingLicenseServerTimeoutEventHandler)Delegate.Remove(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref m_SchemaReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
		}

		/// <summary>
		/// Paired with FloatingLicenseServerConnectionTimeout; ServerTimeout(string) raises both
		/// with the same connection ID.
		/// </summary>
		public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);
		private static event FlaotingLicenseServerConnectionTimeoutEventHandler m_ExceptionReponse;
		/// <summary>
		/// This event is fired when timeout period is entered without communication with Floating Server.
		/// </summary>
		public static event FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout
		{
			add
			{
				FlaotingLicenseServerConnectionTimeoutEventHandler preInitialHandler;
				FlaotingLicenseServerConnectionTimeoutEventHandler newHandler;
				do
				{
					preInitialHandler = m_ExceptionReponse;
					newHandler = (FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref m_ExceptionReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
			remove
			{
				FlaotingLicenseServerConnectionTimeoutEventHandler preInitialHandler;
				FlaotingLicenseServerConnectionTimeoutEventHandler newHandler;
				do
				{
					preInitialHandler = m_ExceptionReponse;
					newHandler = (FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref m_ExceptionReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
		}

		public delegate void FloatingLicenseServerConnectionTimeoutEventHandler(string connectionID);
		private static event FloatingLicenseServerConnectionTimeoutEventHandler _RuleReponse;
		/// <summary>
		/// This event is fired when timeout period is entered without communication with Floating Server.
		/// </summary>
		public static event FloatingLicenseServerConnectionTimeoutEventHandler FloatingLicenseServerConnectionTimeout
		{
			add
			{
				FloatingLicenseServerConnectionTimeoutEventHandler preInitialHandler;
				FloatingLicenseServerConnectionTimeoutEventHandler newHandler;
				do
				{
					preInitialHandler = _RuleReponse;
					newHandler = (FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref _RuleReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
			remove
			{
				FloatingLicenseServerConnectionTimeoutEventHandler preInitialHandler;
				FloatingLicenseServerConnectionTimeoutEventHandler newHandler;
				do
				{
					preInitialHandler = _RuleReponse;
					newHandler = (FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(preInitialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref _RuleReponse, newHandler, preInitialHandler) != preInitialHandler);
			}
		}

		/// <summary>
		/// Raises both connection events directly, without the lock or a retry timer. With no
		/// subscribers the timeout is dropped.
		/// </summary>
		internal static void ServerTimeout(string connectionID)
		{
			if (m_ExceptionReponse != null)
				m_ExceptionReponse(connectionID);

			if (_RuleReponse != null)
				_RuleReponse(connectionID);
		}

		/// <summary>
		/// When neither event has subscribers, the timer checks every 2000 ms (first tick after
		/// 2000 ms), so a timeout reported before anyone subscribes is still delivered later.
		/// </summary>
		internal static void ServerTimeout()
		{
			lock (CustomLicenseProvider._ObjectSerializer)
			{
				if (_TokenizerReponse != null || m_SchemaReponse != null)
				{
					if (_CandidateReponse != null)
					{
						// The timer is stopped and cleared inside the lock. A tick already waiting
						// on the lock then finds it null in CheckTimeoutStatus and does not raise
						// the events a second time.
						_CandidateReponse.Change(Timeout.Infinite, Timeout.Infinite);
						_CandidateReponse = null;
					}

					if (_TokenizerReponse != null)
						_TokenizerReponse();

					if (m_SchemaReponse != null)
						m_SchemaReponse();
				}
				else
				{
					if (_CandidateReponse == null)
						_CandidateReponse = new Timer(new TimerCallback(CheckTimeoutStatus), null, 2000, 2000);
				}
			}
		}

		/// <summary>
		/// Timer callback. It raises the events only while _CandidateReponse is still set, so the
		/// events fire at most once per started timer.
		/// </summary>
		internal static void CheckTimeoutStatus(object state)
		{
			lock (CustomLicenseProvider._ObjectSerializer)
			{
				if (_TokenizerReponse != null || m_SchemaReponse != null)
				{
					if (_CandidateReponse != null)
					{
						_CandidateReponse.Change(Timeout.Infinite, Timeout.Infinite);
						_CandidateReponse = null;

						if (_TokenizerReponse != null)
							_TokenizerReponse();

						if (m_SchemaReponse != null)
							m_SchemaReponse();
					}
				}
			}
		}

        /// <summary>
        /// Set on the first CheckFinished call so that the event and the attribute scan run only
        /// once per process. It is checked before the lock is taken.
        /// </summary>
        internal static bool pageReponse = false;

		/// <summary>
		/// Every call then delivers LicenseCheckFinished the same way ServerTimeout() delivers its
		/// events: immediately if subscribed, otherwise through a 2000 ms poll.
		/// </summary>
		internal static void CheckFinished()
		{
			if (!pageReponse)
			{
				pageReponse = true;

				if (_InterpreterReponse != null)
					_InterpreterReponse();

				String obfuscationAttributeFullName = CryptoUtilities.GetString(17326);
				String obfuscateFeature = CryptoUtilities.GetString(17406);

				try
				{
					// Scans every type in the assembly that contains CustomLicenseProvider. Any
					// exception ends the entire scan silently through the empty catch below.
					Type[] types = typeof(CustomLicenseProvider).Assembly.GetTypes();
					for (int i = 0; i < types.Length; i++)
					{
						object[] typeAttributes = types[i].GetCustomAttributes(false);
						bool dontObfuscate = false;
						for (int j = 0; j < typeAttributes.Length; j++)
						{
							if (typeAttributes[j].GetType().FullName == obfuscationAttributeFullName && ((ObfuscationAttribute)typeAttributes[j]).Feature == obfuscateFeature)
							{
								dontObfuscate = true;
								break;
							}
						}

						if (dontObfuscate)
						{
							// GetMethods returns public methods only, including inherited ones.
							// Each marked method is invoked as static with no arguments, once per
							// matching attribute. A method that throws, needs an instance or takes
							// parameters stops the scan.
							MethodInfo[] methodInfos = types[i].GetMethods();
							foreach (MethodInfo methodInfo in methodInfos)
							{
								typeAttributes = methodInfo.GetCustomAttributes(false);
								for (int j = 0; j < typeAttributes.Length; j++)
								{
									if (typeAttributes[j].GetType().FullName == obfuscationAttributeFullName && ((ObfuscationAttribute)typeAttributes[j]).Feature == obfuscateFeature)
									{
										methodInfo.Invoke(null, new object[] { });
									}
								}
							}

						}
					}
				}
				catch { }
			}

			lock (CustomLicenseProvider._ObjectSerializer)
			{
				if (_TokenReponse != null)
				{
					if (_ListenerReponse != null)
					{
						// The timer is stopped before raising so that CheckAsyncStatus cannot
						// raise the event a second time.
						_ListenerReponse.Change(Timeout.Infinite, Timeout.Infinite);
						_ListenerReponse = null;
					}

					_TokenReponse();
				}
				else
				{
					if (_ListenerReponse == null)
						_ListenerReponse = new Timer(new TimerCallback(CheckAsyncStatus), null, 2000, 2000);
				}
			}
		}

		/// <summary>
		/// Timer callback. It fires once a subscriber exists and the timer is still registered,
		/// then clears the timer so later ticks do nothing.
		/// </summary>
		internal static void CheckAsyncStatus(object state)
		{
			lock (CustomLicenseProvider._ObjectSerializer)
			{
				if (_TokenReponse != null && _ListenerReponse != null)
				{
					_ListenerReponse.Change(Timeout.Infinite, Timeout.Infinite);
					_ListenerReponse = null;
					_TokenReponse();
				}
			}
		}


		/// <summary>
		/// Uses the same deliver-now-or-poll scheme as CheckFinished, applied to LicenseExpired
		/// with m_PublisherReponse as the timer.
		/// </summary>
		internal static void LicenseExpiredCall()
		{
			lock (CustomLicenseProvider._ObjectSerializer)
			{
				if (proccesorReponse != null)
				{
					if (m_PublisherReponse != null)
					{
						m_PublisherReponse.Change(Timeout.Infinite, Timeout.Infinite);
						m_PublisherReponse = null;
					}

					proccesorReponse();
				}
				else
				{
					if (m_PublisherReponse == null)
						m_PublisherReponse = new Timer(new TimerCallback(LicenseExpiredCheckAsyncStatus), null, 2000, 2000);
				}
			}
		}

		/// <summary>
		/// Timer callback for LicenseExpiredCall. The null check on m_PublisherReponse keeps the
		/// event from firing twice.
		/// </summary>
		internal static void LicenseExpiredCheckAsyncStatus(object state)
		{
			lock (CustomLicenseProvider._ObjectSerializer)
			{
				if (proccesorReponse != null && m_PublisherReponse != null)
				{
					m_PublisherReponse.Change(Timeout.Infinite, Timeout.Infinite);
					m_PublisherReponse = null;
					proccesorReponse();
				}
			}
		}

		/// <summary>
		/// The lookup's return value is discarded, and in every case the shared _GlobalReponse is
		/// returned. The lock is reentrant, so callers already holding _ObjectSerializer can call
		/// this.
		/// </summary>
		public static License ChangeSerializer()
		{
			lock (CustomLicenseProvider._ObjectSerializer)
			{
				if (!_DescriptorReponse && !poolReponse)
				{
					new CustomLicenseProvider().GetLicense(LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, true, false, false, false, "", "", null, false, false, false);
					CheckFinished();
				}
				return _GlobalReponse;

			}
		}

		public static void StoreLicenseAsResource(string licenseKey)
		{
			// The same string is passed to ReadFileBytes and also stored as the license key.
			StoreLicenseAsResource(CustomLicenseProvider.ReadFileBytes(licenseKey), licenseKey);
		}

		public static void StoreLicenseAsResource(byte[] licenseData)
		{
			StoreLicenseAsResource(licenseData, null);
		}

		/// <summary>
		/// First saves the data as Base64 in the current LicenseContext, ignoring errors. It then
		/// writes a license file and, when a key is given, a two-line key file holding the key and
		/// the Base64 hash of the data.
		/// </summary>
		public static void StoreLicenseAsResource(byte[] licenseData, string licenseKey)
		{
			try
			{
				LicenseContext context = LicenseManager.CurrentContext;
				if (context != null)
					context.SetSavedLicenseKey(typeof(ILLicenseModule), Convert.ToBase64String(licenseData));
			}
			catch { }

			// The same GetString(6542) string that supplies the master key bytes is used here to
			// build the file path.
			String filename = CustomLicenseProvider.AppExecutablePath(CryptoUtilities.GetString(6542));

			try
			{
				CustomLicenseProvider.WriteFileBytes(CustomLicenseProvider.GetLicenseFilePath(filename), licenseData);
				if (licenseKey != null)
					File.WriteAllLines(CustomLicenseProvider.GetLicenseKeyFilePath(filename), new []{ licenseKey, Convert.ToBase64String(CryptoUtilities.HashKeyMaterial(licenseData)) });
			}
			catch (Exception) 
			{
				try
				{
					CustomLicenseProvider.WriteFileBytes(CustomLicenseProvider.GetFallbackLicenseFilePath(filename), licenseData);
				}
				catch { }
			}
		}

		public static byte[] GetCurrentLicenseAsByteArray()
		{
			// Returns the provider's array reference itself, so changes a caller makes to it are
			// visible through that field.
			return CustomLicenseProvider._MapperSerializer;
		}

		/// <summary>
		/// An existing file is loaded by its bytes. Otherwise the name goes to the provider as a
		/// path argument, with no data.
		/// </summary>
		public static void LoadLicense(string filename)
		{
			if (File.Exists(filename))
				LoadLicense(File.ReadAllBytes(filename));
			else
			{
				lock (CustomLicenseProvider._ObjectSerializer)
				{
					new CustomLicenseProvider().GetLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", filename, null, false, false, false);
					CheckFinished();
				}
			}
		}

		public static void LoadLicense(byte[] licenseData)
		{

			lock (CustomLicenseProvider._ObjectSerializer)
			{
				new CustomLicenseProvider().GetLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", "", licenseData, false, false, false);
				// CheckFinished runs inside the lock so that event delivery follows the completed
				// lookup.
				CheckFinished();
			}

		}
	}
}
