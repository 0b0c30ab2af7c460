/*
 * Static coordinator for license events and for loading and storing licenses. It holds one shared
 * License object and relays check-finished, expired and server-timeout notifications to
 * subscribers. When check-finished, expired or the parameterless server timeout fires with no
 * subscriber, a two-second timer keeps polling. On the first tick that finds a handler, it stops
 * itself and raises the event once. CheckFinished also invokes, on its first call only, public
 * methods in the provider's assembly that carry a specific attribute and feature value. Every
 * timer callback and every load path locks HostLicenseProvider.paramHelper, the same object the
 * other licensing helpers lock.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using Licensing;
namespace IntelliLock.Licensing
{

	internal class EvaluationMonitor
	{
		/// <summary>
		/// The single License object CreateHelper returns. It is created at type initialization and
		/// not reassigned here, so every caller shares it.
		/// </summary>
		private static License ruleSerializer = new License();

		/// <summary>
		/// While either this flag or the next is true, CreateHelper returns the shared license
		/// without running a provider check or CheckFinished.
		/// </summary>
		internal static bool roleSerializer = false;

		internal static bool repositorySerializer = false;

		/// <summary>
		/// Polling timer for LicenseCheckFinished. It is non-null only while a raise is waiting for
		/// a first subscriber.
		/// </summary>
		internal static System.Threading.Timer m_DefinitionSerializer = null;

		/// <summary>
		/// Polling timer for LicenseExpired, with the same lifetime rule as m_DefinitionSerializer.
		/// </summary>
		internal static System.Threading.Timer m_AlgoSerializer = null;

		/// <summary>
		/// Polling timer for the two parameterless server-timeout events.
		/// </summary>
		internal static System.Threading.Timer m_InfoSerializer = null;

		private static EvaluationMonitor.LicenseCheckFinishedEventHandler m_SetterSerializer = null;

		private static EvaluationMonitor.LicenseCheckFinishedEventHandler _ObserverSerializer = null;

		private static EvaluationMonitor.LicenseExpiredEventHandler m_FactorySerializer = null;

		/// <summary>
		/// Two delegate types with the same signature back two separate events. ServerTimeout
		/// raises both, so a subscriber of either name gets the call.
		/// </summary>
		public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);

		public delegate void FloatingLicenseServerConnectionTimeoutEventHandler(string connectionID);

		public delegate void FlaotingLicenseServerTimeoutEventHandler();

		public delegate void FloatingLicenseServerTimeoutEventHandler();

		internal delegate void LicenseCheckFinishedEventHandler();

		internal delegate void LicenseExpiredEventHandler();

		private static EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler m_SingletonSerializer;

		private static EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler initializerSerializer;

		private static EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler valSerializer;

		private static EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler proccesorSerializer;

		/// <summary>
		/// Set by the first CheckFinished call, so the HID event and the attribute scan run once
		/// and later calls only do the lock-protected part.
		/// </summary>
		internal static bool listenerSerializer = false;

		internal static event EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinished
		{
			add
			{
				EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.m_SetterSerializer;
				EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
				// Lock-free subscribe. It builds a combined delegate from the last value read, and
				// CompareExchange stores it only if the field still holds that value. Otherwise it
				// retries with the fresh value, so two threads subscribing at once cannot drop
				// each other's handler.
				do
				{
					licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
					EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)Delegate.Combine(licenseCheckFinishedEventHandler2, value);
					licenseCheckFinishedEventHandler = Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.m_SetterSerializer, value2, licenseCheckFinishedEventHandler2);
				}
				while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
			}
			remove
			{
				EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.m_SetterSerializer;
				EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
				do
				{
					licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
					// Delegate.Remove returns null when the last handler leaves. The raise paths
					// read null as no subscriber, and the next raise then starts a polling timer
					// again.
					EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)Delegate.Remove(licenseCheckFinishedEventHandler2, value);
					licenseCheckFinishedEventHandler = Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.m_SetterSerializer, value2, licenseCheckFinishedEventHandler2);
				}
				while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
			}
		}

		/// <summary>
		/// Uses the same compare-and-swap pattern on _ObserverSerializer. This event is raised only
		/// inside the first CheckFinished call, with no timer, so a handler added after that call
		/// never runs.
		/// </summary>
		internal static event EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinishedHID
		{
			add
			{
				EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor._ObserverSerializer;
				EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
				do
				{
					licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
					EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)Delegate.Combine(licenseCheckFinishedEventHandler2, value);
					licenseCheckFinishedEventHandler = Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor._ObserverSerializer, value2, licenseCheckFinishedEventHandler2);
				}
				while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
			}
			remove
			{
				EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor._ObserverSerializer;
				EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
				do
				{
					licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
					EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)Delegate.Remove(licenseCheckFinishedEventHandler2, value);
					licenseCheckFinishedEventHandler = Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor._ObserverSerializer, value2, licenseCheckFinishedEventHandler2);
				}
				while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
			}
		}

		/// <summary>
		/// Raised by LicenseExpiredCall directly, or later by its polling timer if no handler was
		/// attached yet.
		/// </summary>
		internal static event EvaluationMonitor.LicenseExpiredEventHandler LicenseExpired
		{
			add
			{
				EvaluationMonitor.LicenseExpiredEventHandler licenseExpiredEventHandler = EvaluationMonitor.m_FactorySerializer;
				EvaluationMonitor.LicenseExpiredEventHandler licenseExpiredEventHandler2;
				do
				{
					licenseExpiredEventHandler2 = licenseExpiredEventHandler;
					EvaluationMonitor.LicenseExpiredEventHandler value2 = (EvaluationMonitor.LicenseExpiredEventHandler)Delegate.Combine(licenseExpiredEventHandler2, value);
					licenseExpiredEventHandler = Interlocked.CompareExchange<EvaluationMonitor.LicenseExpiredEventHandler>(ref EvaluationMonitor.m_FactorySerializer, value2, licenseExpiredEventHandler2);
				}
				while (licenseExpiredEventHandler != licenseExpiredEventHandler2);
			}
			remove
			{
				EvaluationMonitor.LicenseExpiredEventHandler licenseExpiredEventHandler = EvaluationMonitor.m_FactorySerializer;
				EvaluationMonitor.LicenseExpiredEventHandler licenseExpiredEventHandler2;
				do
				{
					licenseExpiredEventHandler2 = licenseExpiredEventHandler;
					EvaluationMonitor.LicenseExpiredEventHandler value2 = (EvaluationMonitor.LicenseExpiredEventHandler)Delegate.Remove(licenseExpiredEventHandler2, value);
					licenseExpiredEventHandler = Interlocked.CompareExchange<EvaluationMonitor.LicenseExpiredEventHandler>(ref EvaluationMonitor.m_FactorySerializer, value2, licenseExpiredEventHandler2);
				}
				while (licenseExpiredEventHandler != licenseExpiredEventHandler2);
			}
		}

		/// <summary>
		/// This event and FloatingLicenseServerTimeout are raised together by the parameterless
		/// ServerTimeout and its timer. The first subscriber to either one satisfies the wait.
		/// </summary>
		public static event EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout
		{
			add
			{
				EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler = EvaluationMonitor.m_SingletonSerializer;
				EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler2;
				do
				{
					flaotingLicenseServerTimeoutEventHandler2 = flaotingLicenseServerTimeoutEventHandler;
					EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler)Delegate.Combine(flaotingLicenseServerTimeoutEventHandler2, value);
					flaotingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor.m_SingletonSerializer, value2, flaotingLicenseServerTimeoutEventHandler2);
				}
				while (flaotingLicenseServerTimeoutEventHandler != flaotingLicenseServerTimeoutEventHandler2);
			}
			remove
			{
				EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler = EvaluationMonitor.m_SingletonSerializer;
				EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler2;
				do
				{
					flaotingLicenseServerTimeoutEventHandler2 = flaotingLicenseServerTimeoutEventHandler;
					EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler)Delegate.Remove(flaotingLicenseServerTimeoutEventHandler2, value);
					flaotingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor.m_SingletonSerializer, value2, flaotingLicenseServerTimeoutEventHandler2);
				}
				while (flaotingLicenseServerTimeoutEventHandler != flaotingLicenseServerTimeoutEventHandler2);
			}
		}

		public static event EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler FloatingLicenseServerTimeout
		{
			add
			{
				EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler = EvaluationMonitor.initializerSerializer;
				EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler2;
				do
				{
					floatingLicenseServerTimeoutEventHandler2 = floatingLicenseServerTimeoutEventHandler;
					EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler)Delegate.Combine(floatingLicenseServerTimeoutEventHandler2, value);
					floatingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange<EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor.initializerSerializer, value2, floatingLicenseServerTimeoutEventHandler2);
				}
				while (floatingLicenseServerTimeoutEventHandler != floatingLicenseServerTimeoutEventHandler2);
			}
			remove
			{
				EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler = EvaluationMonitor.initializerSerializer;
				EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler2;
				do
				{
					floatingLicenseServerTimeoutEventHandler2 = floatingLicenseServerTimeoutEventHandler;
					EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler)Delegate.Remove(floatingLicenseServerTimeoutEventHandler2, value);
					floatingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange<EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor.initializerSerializer, value2, floatingLicenseServerTimeoutEventHandler2);
				}
				while (floatingLicenseServerTimeoutEventHandler != floatingLicenseServerTimeoutEventHandler2);
			}
		}

		/// <summary>
		/// This connection-timeout pair is raised only by ServerTimeout(string), directly and with
		/// no timer. If neither has a subscriber at that moment, the notification is lost.
		/// </summary>
		public static event EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout
		{
			add
			{
				EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.valSerializer;
				EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
				do
				{
					flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
					EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(flaotingLicenseServerConnectionTimeoutEventHandler2, value);
					flaotingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.valSerializer, value2, flaotingLicenseServerConnectionTimeoutEventHandler2);
				}
				while (flaotingLicenseServerConnectionTimeoutEventHandler != flaotingLicenseServerConnectionTimeoutEventHandler2);
			}
			remove
			{
				EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.valSerializer;
				EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
				do
				{
					flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
					EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(flaotingLicenseServerConnectionTimeoutEventHandler2, value);
					flaotingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.valSerializer, value2, flaotingLicenseServerConnectionTimeoutEventHandler2);
				}
				while (flaotingLicenseServerConnectionTimeoutEventHandler != flaotingLicenseServerConnectionTimeoutEventHandler2);
			}
		}

		public static event EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler FloatingLicenseServerConnectionTimeout
		{
			add
			{
				EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.proccesorSerializer;
				EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler2;
				do
				{
					floatingLicenseServerConnectionTimeoutEventHandler2 = floatingLicenseServerConnectionTimeoutEventHandler;
					EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(floatingLicenseServerConnectionTimeoutEventHandler2, value);
					floatingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange<EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.proccesorSerializer, value2, floatingLicenseServerConnectionTimeoutEventHandler2);
				}
				while (floatingLicenseServerConnectionTimeoutEventHandler != floatingLicenseServerConnectionTimeoutEventHandler2);
			}
			remove
			{
				EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.proccesorSerializer;
				EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler2;
				do
				{
					floatingLicenseServerConnectionTimeoutEventHandler2 = floatingLicenseServerConnectionTimeoutEventHandler;
					EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(floatingLicenseServerConnectionTimeoutEventHandler2, value);
					floatingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange<EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.proccesorSerializer, value2, floatingLicenseServerConnectionTimeoutEventHandler2);
				}
				while (floatingLicenseServerConnectionTimeoutEventHandler != floatingLicenseServerConnectionTimeoutEventHandler2);
			}
		}

		/// <summary>
		/// Passes the connection ID to both connection-timeout events in turn. It takes no lock,
		/// unlike the parameterless overload.
		/// </summary>
		internal static void ServerTimeout(string connectionID)
		{
			if (EvaluationMonitor.valSerializer != null)
			{
				EvaluationMonitor.valSerializer(connectionID);
			}
			if (EvaluationMonitor.proccesorSerializer != null)
			{
				EvaluationMonitor.proccesorSerializer(connectionID);
			}
		}

		/// <summary>
		/// With no subscriber on either timeout event, starts a timer whose first tick comes after
		/// 2000 ms and then every 2000 ms. A second call while that timer exists does not create
		/// another. With a subscriber, it cancels any pending timer and raises both events at once.
		/// </summary>
		internal static void ServerTimeout()
		{
			lock (HostLicenseProvider.paramHelper)
			{
				if (EvaluationMonitor.m_SingletonSerializer == null && EvaluationMonitor.initializerSerializer == null)
				{
					if (EvaluationMonitor.m_InfoSerializer == null)
					{
						EvaluationMonitor.m_InfoSerializer = new System.Threading.Timer(new TimerCallback(EvaluationMonitor.CheckTimeoutStatus), null, 2000, 2000);
					}
				}
				else
				{
					if (EvaluationMonitor.m_InfoSerializer != null)
					{
						// Change(-1, -1) is an infinite due time and period, so the timer stops
						// ticking. Clearing the field lets a later unsubscribed call start a new
						// one.
						EvaluationMonitor.m_InfoSerializer.Change(-1, -1);
						EvaluationMonitor.m_InfoSerializer = null;
					}
					if (EvaluationMonitor.m_SingletonSerializer != null)
					{
						EvaluationMonitor.m_SingletonSerializer();
					}
					if (EvaluationMonitor.initializerSerializer != null)
					{
						EvaluationMonitor.initializerSerializer();
					}
				}
			}
		}

		/// <summary>
		/// Timer callback on a thread-pool thread. It checks that the timer field is still set, so
		/// a tick that arrives after ServerTimeout already raised and cleared it does nothing. This
		/// prevents raising the events twice.
		/// </summary>
		internal static void CheckTimeoutStatus(object timerState)
		{
			lock (HostLicenseProvider.paramHelper)
			{
				if ((EvaluationMonitor.m_SingletonSerializer != null || EvaluationMonitor.initializerSerializer != null) && EvaluationMonitor.m_InfoSerializer != null)
				{
					EvaluationMonitor.m_InfoSerializer.Change(-1, -1);
					EvaluationMonitor.m_InfoSerializer = null;
					if (EvaluationMonitor.m_SingletonSerializer != null)
					{
						EvaluationMonitor.m_SingletonSerializer();
					}
					if (EvaluationMonitor.initializerSerializer != null)
					{
						EvaluationMonitor.initializerSerializer();
					}
				}
			}
		}

		internal static void CheckFinished()
		{
			if (!EvaluationMonitor.listenerSerializer)
			{
				// The flag is set before any handler runs, so a handler that calls CheckFinished
				// again skips this whole block instead of recursing.
				EvaluationMonitor.listenerSerializer = true;
				if (EvaluationMonitor._ObserverSerializer != null)
				{
					EvaluationMonitor._ObserverSerializer();
				}
				// The two resource strings give the attribute type's full name and the Feature
				// value a type or method must carry to be run.
				string text = ResourceStrings.CryptoUtilities.GetString(11964);
				string text2 = ResourceStrings.CryptoUtilities.GetString(12044);
				try
				{
					// Any exception, such as a type that fails to load or one thrown by an invoked
					// method, lands in the empty catch. It ends the scan at that point without
					// reaching the caller.
					Type[] types = typeof(HostLicenseProvider).Assembly.GetTypes();
					for (int i = 0; i < types.Length; i++)
					{
						object[] customAttributes = types[i].GetCustomAttributes(false);
						bool flag = false;
						int j = 0;
						while (j < customAttributes.Length)
						{
							// The full-name test comes first and short-circuits, so the cast to
							// the attribute type runs only on attributes whose name matched.
							// Unmatched attributes never hit an InvalidCastException.
							if (customAttributes[j].GetType().FullName != text || !(((ObfuscationAttribute)customAttributes[j]).Feature == text2))
							{
								j++;
								continue;
							}
							flag = true;
							break;
						}
						if (flag)
						{
							// GetMethods returns only public methods, including inherited ones.
							// Each is invoked with a null target and no arguments, so it must be
							// static and parameterless. A method with two matching attributes runs
							// twice.
							MethodInfo[] methods = types[i].GetMethods();
							for (int k = 0; k < methods.Length; k++)
							{
								MethodInfo methodInfo = methods[k];
								object[] customAttributes2 = methodInfo.GetCustomAttributes(false);
								for (int l = 0; l < customAttributes2.Length; l++)
								{
									if (customAttributes2[l].GetType().FullName == text && ((ObfuscationAttribute)customAttributes2[l]).Feature == text2)
									{
										methodInfo.Invoke(null, new object[0]);
									}
								}
							}
						}
					}
				}
				catch
				{
				}
			}
			// This part runs on every call. It raises LicenseCheckFinished at once if it has a
			// subscriber, or otherwise starts one polling timer until a subscriber appears.
			lock (HostLicenseProvider.paramHelper)
			{
				if (EvaluationMonitor.m_SetterSerializer != null)
				{
					if (EvaluationMonitor.m_DefinitionSerializer != null)
					{
						EvaluationMonitor.m_DefinitionSerializer.Change(-1, -1);
						EvaluationMonitor.m_DefinitionSerializer = null;
					}
					EvaluationMonitor.m_SetterSerializer();
				}
				else if (EvaluationMonitor.m_DefinitionSerializer == null)
				{
					EvaluationMonitor.m_DefinitionSerializer = new System.Threading.Timer(new TimerCallback(EvaluationMonitor.CheckAsyncStatus), null, 2000, 2000);
				}
			}
		}

		/// <summary>
		/// Timer callback for LicenseCheckFinished. It fires at most once, because it clears the
		/// timer field before raising, and a later tick sees null and returns.
		/// </summary>
		internal static void CheckAsyncStatus(object timerState)
		{
			lock (HostLicenseProvider.paramHelper)
			{
				if (EvaluationMonitor.m_SetterSerializer != null && EvaluationMonitor.m_DefinitionSerializer != null)
				{
					EvaluationMonitor.m_DefinitionSerializer.Change(-1, -1);
					EvaluationMonitor.m_DefinitionSerializer = null;
					EvaluationMonitor.m_SetterSerializer();
				}
			}
		}

        /// <summary>
        /// Mirrors the second half of CheckFinished for the expiry event: raise now if subscribed,
        /// else poll every 2000 ms with a single timer.
        /// </summary>
        internal static void LicenseExpiredCall()
		{
			lock (HostLicenseProvider.paramHelper)
			{
				if (EvaluationMonitor.m_FactorySerializer != null)
				{
					if (EvaluationMonitor.m_AlgoSerializer != null)
					{
						EvaluationMonitor.m_AlgoSerializer.Change(-1, -1);
						EvaluationMonitor.m_AlgoSerializer = null;
					}
					EvaluationMonitor.m_FactorySerializer();
				}
				else if (EvaluationMonitor.m_AlgoSerializer == null)
				{
					EvaluationMonitor.m_AlgoSerializer = new System.Threading.Timer(new TimerCallback(EvaluationMonitor.LicenseExpiredCheckAsyncStatus), null, 2000, 2000);
				}
			}
		}

		/// <summary>
		/// Both conditions are needed. A subscriber alone could be a handler already served by
		/// LicenseExpiredCall, and the timer field alone means no one to notify yet.
		/// </summary>
		internal static void LicenseExpiredCheckAsyncStatus(object timerState)
		{
			lock (HostLicenseProvider.paramHelper)
			{
				if (EvaluationMonitor.m_FactorySerializer != null && EvaluationMonitor.m_AlgoSerializer != null)
				{
					EvaluationMonitor.m_AlgoSerializer.Change(-1, -1);
					EvaluationMonitor.m_AlgoSerializer = null;
					EvaluationMonitor.m_FactorySerializer();
				}
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static License CreateHelper()
		{
			lock (HostLicenseProvider.paramHelper)
			{
				// While both flags are false, every call runs a full provider check with the
				// current LicenseManager context and then CheckFinished. Repeated calls can
				// therefore raise LicenseCheckFinished repeatedly, as the three back-to-back calls
				// in License_DeActivator do.
				if (!EvaluationMonitor.roleSerializer && !EvaluationMonitor.repositorySerializer)
				{
					new HostLicenseProvider().GetLicense(System.ComponentModel.LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, true, false, false, false, "", "", null, false, false, false);
					EvaluationMonitor.CheckFinished();
				}
				return EvaluationMonitor.ruleSerializer;
			}
		}

		public static void StoreLicenseAsResource(string licenseText)
		{
			// Converts the text to bytes with ConvertLicenseText and keeps the text, so the full
			// overload also writes the companion text file.
			EvaluationMonitor.StoreLicenseAsResource(HostLicenseProvider.ConvertLicenseText(licenseText), licenseText);
		}

		public static void StoreLicenseAsResource(byte[] licenseBytes)
		{
			EvaluationMonitor.StoreLicenseAsResource(licenseBytes, null);
		}

		/// <summary>
		/// Tries three places. It saves the Base64 license as the LicenseContext key for
		/// ILLicenseModule, ignoring errors. It writes the bytes to the primary path. When text is
		/// given, it writes a text file holding the text and the Base64 hash of the bytes. Failures
		/// are swallowed, so the caller is never told whether storing worked.
		/// </summary>
		public static void StoreLicenseAsResource(byte[] licenseBytes, string licenseText)
		{
			try
			{
				LicenseContext currentContext = System.ComponentModel.LicenseManager.CurrentContext;
				if (currentContext != null)
				{
					currentContext.SetSavedLicenseKey(typeof(ILLicenseModule), Convert.ToBase64String(licenseBytes));
				}
			}
			catch
			{
			}
			// The file name comes from resource string 1816, the same string GetMasterKeyToken
			// hashes.
			string licenseFileName = HostLicenseProvider.GetLicenseFileName(ResourceStrings.CryptoUtilities.GetString(1816));
			try
			{
				HostLicenseProvider.WriteFile(HostLicenseProvider.GetPrimaryLicensePath(licenseFileName), licenseBytes);
				if (licenseText != null)
				{
					File.WriteAllLines(HostLicenseProvider.GetLicenseTextPath(licenseFileName), new string[]
					{
						licenseText,
						Convert.ToBase64String(ResourceStrings.CryptoUtilities.ComputeHash(licenseBytes))
					});
				}
			}
			catch (Exception)
			{
				try
				{
					// Runs when either the primary write or the text-file write throws. So bytes
					// already written to the primary path can be written to the fallback path as
					// well.
					HostLicenseProvider.WriteFile(HostLicenseProvider.GetFallbackLicensePath(licenseFileName), licenseBytes);
				}
				catch
				{
				}
			}
		}

		public static byte[] GetCurrentLicenseAsByteArray()
		{
			return HostLicenseProvider._InstanceHelper;
		}

		public static void LoadLicense(string licenseFilePath)
		{
			// An existing file is read and handled by the byte overload. Any other path is handed
			// to the provider as a path argument, with the byte argument left null.
			if (File.Exists(licenseFilePath))
			{
				EvaluationMonitor.LoadLicense(File.ReadAllBytes(licenseFilePath));
				return;
			}
			lock (HostLicenseProvider.paramHelper)
			{
				new HostLicenseProvider().GetLicense(System.ComponentModel.LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", licenseFilePath, null, false, false, false);
				EvaluationMonitor.CheckFinished();
			}
		}

		public static void LoadLicense(byte[] licenseBytes)
		{
			lock (HostLicenseProvider.paramHelper)
			{
				// Both LoadLicense overloads call CheckFinished while still holding the lock. Its
				// raise or polling step then re-enters the same lock, which Monitor allows on the
				// same thread.
				new HostLicenseProvider().GetLicense(System.ComponentModel.LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", "", licenseBytes, false, false, false);
				EvaluationMonitor.CheckFinished();
			}
		}
	}
}
