using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using Licensing;
using Licensing2;
using RuntimeSupport;

namespace IntelliLock.Licensing;

/// <summary>
/// Static hub for the current license and its notifications. Every entry point that touches shared
/// state locks LicenseKeyProvider.m_CollectionService, so calls here run one at a time with the
/// provider's own work.
/// </summary>
internal class EvaluationMonitor
{
	/// <summary>
	/// The Flaoting and Floating spellings are separate delegate types with separate handler
	/// fields. Both are raised on every timeout, so renaming or merging either breaks the callers
	/// subscribed under it.
	/// </summary>
	public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);

	public delegate void FlaotingLicenseServerTimeoutEventHandler();

	public delegate void FloatingLicenseServerConnectionTimeoutEventHandler(string connectionID);

	public delegate void FloatingLicenseServerTimeoutEventHandler();

	internal delegate void LicenseCheckFinishedEventHandler();

	internal delegate void LicenseExpiredEventHandler();

	/// <summary>
	/// Starts as a fresh License from the static constructor, and ReadInfo hands out this same
	/// instance.
	/// </summary>
	private static License currentLicense;

	/// <summary>
	/// ReadInfo runs the license check only while both isChecking and isChecked are false.
	/// </summary>
	internal static bool isChecking;

	internal static bool isChecked;

	internal static Timer checkFinishedTimer;

	internal static Timer licenseExpiredTimer;

	internal static Timer serverTimeoutTimer;

	private static LicenseCheckFinishedEventHandler licenseCheckFinishedHandler;

	private static LicenseCheckFinishedEventHandler licenseCheckFinishedHIDHandler;

	private static LicenseExpiredEventHandler licenseExpiredHandler;

	private static FlaotingLicenseServerTimeoutEventHandler flaotingServerTimeoutHandler;

	private static FloatingLicenseServerTimeoutEventHandler floatingServerTimeoutHandler;

	private static FlaotingLicenseServerConnectionTimeoutEventHandler flaotingServerConnectionTimeoutHandler;

	private static FloatingLicenseServerConnectionTimeoutEventHandler floatingServerConnectionTimeoutHandler;

	/// <summary>
	/// Limits the HID notification and the attribute scan in CheckFinished to the first call. The
	/// LicenseCheckFinished part still runs on every call.
	/// </summary>
	internal static bool checkFinishedRaised;

	/// <summary>
	/// This is a lock-free add and remove. Combine builds a new delegate from a snapshot, and
	/// CompareExchange publishes it only if the field still holds that snapshot. Otherwise the loop
	/// retries with what another thread stored, so concurrent subscriptions are not lost.
	/// </summary>
	internal static event LicenseCheckFinishedEventHandler LicenseCheckFinished
	{
		add
		{
			LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.licenseCheckFinishedHandler;
			LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
			do
			{
				licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
				LicenseCheckFinishedEventHandler value2 = (LicenseCheckFinishedEventHandler)Delegate.Combine(licenseCheckFinishedEventHandler2, value);
				licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.licenseCheckFinishedHandler, value2, licenseCheckFinishedEventHandler2);
			}
			while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
		}
		remove
		{
			LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.licenseCheckFinishedHandler;
			LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
			do
			{
				licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
				LicenseCheckFinishedEventHandler value2 = (LicenseCheckFinishedEventHandler)Delegate.Remove(licenseCheckFinishedEventHandler2, value);
				licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.licenseCheckFinishedHandler, value2, licenseCheckFinishedEventHandler2);
			}
			while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
		}
	}

	/// <summary>
	/// Kept apart from LicenseCheckFinished because it is raised only on the first CheckFinished,
	/// before the attribute scan.
	/// </summary>
	internal static event LicenseCheckFinishedEventHandler LicenseCheckFinishedHID
	{
		add
		{
			LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.licenseCheckFinishedHIDHandler;
			LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
			do
			{
				licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
				LicenseCheckFinishedEventHandler value2 = (LicenseCheckFinishedEventHandler)Delegate.Combine(licenseCheckFinishedEventHandler2, value);
				licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.licenseCheckFinishedHIDHandler, value2, licenseCheckFinishedEventHandler2);
			}
			while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
		}
		remove
		{
			LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.licenseCheckFinishedHIDHandler;
			LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
			do
			{
				licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
				LicenseCheckFinishedEventHandler value2 = (LicenseCheckFinishedEventHandler)Delegate.Remove(licenseCheckFinishedEventHandler2, value);
				licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.licenseCheckFinishedHIDHandler, value2, licenseCheckFinishedEventHandler2);
			}
			while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
		}
	}

	internal static event LicenseExpiredEventHandler LicenseExpired
	{
		add
		{
			LicenseExpiredEventHandler licenseExpiredEventHandler = EvaluationMonitor.licenseExpiredHandler;
			LicenseExpiredEventHandler licenseExpiredEventHandler2;
			do
			{
				licenseExpiredEventHandler2 = licenseExpiredEventHandler;
				LicenseExpiredEventHandler value2 = (LicenseExpiredEventHandler)Delegate.Combine(licenseExpiredEventHandler2, value);
				licenseExpiredEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.licenseExpiredHandler, value2, licenseExpiredEventHandler2);
			}
			while (licenseExpiredEventHandler != licenseExpiredEventHandler2);
		}
		remove
		{
			LicenseExpiredEventHandler licenseExpiredEventHandler = EvaluationMonitor.licenseExpiredHandler;
			LicenseExpiredEventHandler licenseExpiredEventHandler2;
			do
			{
				licenseExpiredEventHandler2 = licenseExpiredEventHandler;
				LicenseExpiredEventHandler value2 = (LicenseExpiredEventHandler)Delegate.Remove(licenseExpiredEventHandler2, value);
				licenseExpiredEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.licenseExpiredHandler, value2, licenseExpiredEventHandler2);
			}
			while (licenseExpiredEventHandler != licenseExpiredEventHandler2);
		}
	}

	public static event FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout
	{
		add
		{
			FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler = EvaluationMonitor.flaotingServerTimeoutHandler;
			FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler2;
			do
			{
				flaotingLicenseServerTimeoutEventHandler2 = flaotingLicenseServerTimeoutEventHandler;
				FlaotingLicenseServerTimeoutEventHandler value2 = (FlaotingLicenseServerTimeoutEventHandler)Delegate.Combine(flaotingLicenseServerTimeoutEventHandler2, value);
				flaotingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.flaotingServerTimeoutHandler, value2, flaotingLicenseServerTimeoutEventHandler2);
			}
			while (flaotingLicenseServerTimeoutEventHandler != flaotingLicenseServerTimeoutEventHandler2);
		}
		remove
		{
			FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler = EvaluationMonitor.flaotingServerTimeoutHandler;
			FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler2;
			do
			{
				flaotingLicenseServerTimeoutEventHandler2 = flaotingLicenseServerTimeoutEventHandler;
				FlaotingLicenseServerTimeoutEventHandler value2 = (FlaotingLicenseServerTimeoutEventHandler)Delegate.Remove(flaotingLicenseServerTimeoutEventHandler2, value);
				flaotingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.flaotingServerTimeoutHandler, value2, flaotingLicenseServerTimeoutEventHandler2);
			}
			while (flaotingLicenseServerTimeoutEventHandler != flaotingLicenseServerTimeoutEventHandler2);
		}
	}

	public static event FloatingLicenseServerTimeoutEventHandler FloatingLicenseServerTimeout
	{
		add
		{
			FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler = EvaluationMonitor.floatingServerTimeoutHandler;
			FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler2;
			do
			{
				floatingLicenseServerTimeoutEventHandler2 = floatingLicenseServerTimeoutEventHandler;
				FloatingLicenseServerTimeoutEventHandler value2 = (FloatingLicenseServerTimeoutEventHandler)Delegate.Combine(floatingLicenseServerTimeoutEventHandler2, value);
				floatingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.floatingServerTimeoutHandler, value2, floatingLicenseServerTimeoutEventHandler2);
			}
			while (floatingLicenseServerTimeoutEventHandler != floatingLicenseServerTimeoutEventHandler2);
		}
		remove
		{
			FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler = EvaluationMonitor.floatingServerTimeoutHandler;
			FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler2;
			do
			{
				floatingLicenseServerTimeoutEventHandler2 = floatingLicenseServerTimeoutEventHandler;
				FloatingLicenseServerTimeoutEventHandler value2 = (FloatingLicenseServerTimeoutEventHandler)Delegate.Remove(floatingLicenseServerTimeoutEventHandler2, value);
				floatingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.floatingServerTimeoutHandler, value2, floatingLicenseServerTimeoutEventHandler2);
			}
			while (floatingLicenseServerTimeoutEventHandler != floatingLicenseServerTimeoutEventHandler2);
		}
	}

	public static event FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout
	{
		add
		{
			FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.flaotingServerConnectionTimeoutHandler;
			FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
			do
			{
				flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
				FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(flaotingLicenseServerConnectionTimeoutEventHandler2, value);
				flaotingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.flaotingServerConnectionTimeoutHandler, value2, flaotingLicenseServerConnectionTimeoutEventHandler2);
			}
			while (flaotingLicenseServerConnectionTimeoutEventHandler != flaotingLicenseServerConnectionTimeoutEventHandler2);
		}
		remove
		{
			FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.flaotingServerConnectionTimeoutHandler;
			FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
			do
			{
				flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
				FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(flaotingLicenseServerConnectionTimeoutEventHandler2, value);
				flaotingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.flaotingServerConnectionTimeoutHandler, value2, flaotingLicenseServerConnectionTimeoutEventHandler2);
			}
			while (flaotingLicenseServerConnectionTimeoutEventHandler != flaotingLicenseServerConnectionTimeoutEventHandler2);
		}
	}

	public static event FloatingLicenseServerConnectionTimeoutEventHandler FloatingLicenseServerConnectionTimeout
	{
		add
		{
			FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.floatingServerConnectionTimeoutHandler;
			FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler2;
			do
			{
				floatingLicenseServerConnectionTimeoutEventHandler2 = floatingLicenseServerConnectionTimeoutEventHandler;
				FloatingLicenseServerConnectionTimeoutEventHandler value2 = (FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(floatingLicenseServerConnectionTimeoutEventHandler2, value);
				floatingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.floatingServerConnectionTimeoutHandler, value2, floatingLicenseServerConnectionTimeoutEventHandler2);
			}
			while (floatingLicenseServerConnectionTimeoutEventHandler != floatingLicenseServerConnectionTimeoutEventHandler2);
		}
		remove
		{
			FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.floatingServerConnectionTimeoutHandler;
			FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler2;
			do
			{
				floatingLicenseServerConnectionTimeoutEventHandler2 = floatingLicenseServerConnectionTimeoutEventHandler;
				FloatingLicenseServerConnectionTimeoutEventHandler value2 = (FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(floatingLicenseServerConnectionTimeoutEventHandler2, value);
				floatingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref EvaluationMonitor.floatingServerConnectionTimeoutHandler, value2, floatingLicenseServerConnectionTimeoutEventHandler2);
			}
			while (floatingLicenseServerConnectionTimeoutEventHandler != floatingLicenseServerConnectionTimeoutEventHandler2);
		}
	}

	/// <summary>
	/// Raises both connection-timeout events at once, with no lock and no timer. If nobody is
	/// subscribed, this notification is not kept for later, unlike the parameterless overload.
	/// </summary>
	internal static void ServerTimeout(string connectionID)
	{
		if (EvaluationMonitor.flaotingServerConnectionTimeoutHandler != null)
		{
			EvaluationMonitor.flaotingServerConnectionTimeoutHandler(connectionID);
		}
		if (EvaluationMonitor.floatingServerConnectionTimeoutHandler != null)
		{
			EvaluationMonitor.floatingServerConnectionTimeoutHandler(connectionID);
		}
	}

	/// <summary>
	/// With no subscriber, the timeout is not dropped. A 2000 ms polling timer delivers it once a
	/// handler appears, and the null check stops repeat calls from stacking timers.
	/// </summary>
	internal static void ServerTimeout()
	{
		lock (LicenseKeyProvider.m_CollectionService)
		{
			if (EvaluationMonitor.flaotingServerTimeoutHandler != null || EvaluationMonitor.floatingServerTimeoutHandler != null)
			{
				if (EvaluationMonitor.serverTimeoutTimer != null)
				{
					// Change(-1, -1) stops further callbacks before the field is cleared, so a
					// pending tick finds the field null and does not raise again.
					EvaluationMonitor.serverTimeoutTimer.Change(-1, -1);
					EvaluationMonitor.serverTimeoutTimer = null;
				}
				if (EvaluationMonitor.flaotingServerTimeoutHandler != null)
				{
					EvaluationMonitor.flaotingServerTimeoutHandler();
				}
				if (EvaluationMonitor.floatingServerTimeoutHandler != null)
				{
					EvaluationMonitor.floatingServerTimeoutHandler();
				}
			}
			else if (EvaluationMonitor.serverTimeoutTimer == null)
			{
				EvaluationMonitor.serverTimeoutTimer = new Timer(EvaluationMonitor.CheckTimeoutStatus, null, 2000, 2000);
			}
		}
	}

	/// <summary>
	/// Timer callback every 2 s. Because the timer field is checked under the lock, a timeout
	/// already delivered by ServerTimeout is not delivered twice.
	/// </summary>
	internal static void CheckTimeoutStatus(object state)
	{
		lock (LicenseKeyProvider.m_CollectionService)
		{
			if ((EvaluationMonitor.flaotingServerTimeoutHandler != null || EvaluationMonitor.floatingServerTimeoutHandler != null) && EvaluationMonitor.serverTimeoutTimer != null)
			{
				EvaluationMonitor.serverTimeoutTimer.Change(-1, -1);
				EvaluationMonitor.serverTimeoutTimer = null;
				if (EvaluationMonitor.flaotingServerTimeoutHandler != null)
				{
					EvaluationMonitor.flaotingServerTimeoutHandler();
				}
				if (EvaluationMonitor.floatingServerTimeoutHandler != null)
				{
					EvaluationMonitor.floatingServerTimeoutHandler();
				}
			}
		}
	}

	/// <summary>
	/// The lock is taken by Monitor and is reentrant, so callers already holding it, such as
	/// ReadInfo and LoadLicense, can call this method. Handlers run while the lock is held.
	/// </summary>
	internal static void CheckFinished()
	{
		if (!EvaluationMonitor.checkFinishedRaised)
		{
			EvaluationMonitor.checkFinishedRaised = true;
			if (EvaluationMonitor.licenseCheckFinishedHIDHandler != null)
			{
				EvaluationMonitor.licenseCheckFinishedHIDHandler();
			}
			// text is compared with an attribute's full type name and text2 with its Feature, so
			// matching goes by name rather than by type.
			string text = LicenseGuard.DecryptPolicyString(14816);
			string text2 = LicenseGuard.DecryptPolicyString(14896);
			try
			{
				// Scans every type in LicenseKeyProvider's assembly. On each type that carries the
				// matching attribute, it invokes every public method that carries the same
				// attribute, with a null target and no arguments, so those methods must be static
				// and parameterless. Any exception, including one thrown by an invoked method,
				// ends the scan silently.
				Type[] types = typeof(LicenseKeyProvider).Assembly.GetTypes();
				for (int i = 0; i < types.Length; i++)
				{
					object[] customAttributes = types[i].GetCustomAttributes(inherit: false);
					bool flag = false;
					for (int j = 0; j < customAttributes.Length; j++)
					{
						if (customAttributes[j].GetType().FullName == text && ((ObfuscationAttribute)customAttributes[j]).Feature == text2)
						{
							flag = true;
							break;
						}
					}
					if (flag)
					{
						MethodInfo[] methods = types[i].GetMethods();
						foreach (MethodInfo methodInfo in methods)
						{
							customAttributes = methodInfo.GetCustomAttributes(inherit: false);
							for (int k = 0; k < customAttributes.Length; k++)
							{
								if (customAttributes[k].GetType().FullName == text && ((ObfuscationAttribute)customAttributes[k]).Feature == text2)
								{
									// A method with several matching attributes is invoked once
									// per match.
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
		lock (LicenseKeyProvider.m_CollectionService)
		{
			if (EvaluationMonitor.licenseCheckFinishedHandler != null)
			{
				if (EvaluationMonitor.checkFinishedTimer != null)
				{
					EvaluationMonitor.checkFinishedTimer.Change(-1, -1);
					EvaluationMonitor.checkFinishedTimer = null;
				}
				EvaluationMonitor.licenseCheckFinishedHandler();
			}
			else if (EvaluationMonitor.checkFinishedTimer == null)
			{
				// With no subscriber yet, this polls every 2 s. CheckAsyncStatus raises the event
				// once when a handler appears, and then stops the timer.
				EvaluationMonitor.checkFinishedTimer = new Timer(EvaluationMonitor.CheckAsyncStatus, null, 2000, 2000);
			}
		}
	}

	internal static void CheckAsyncStatus(object state)
	{
		lock (LicenseKeyProvider.m_CollectionService)
		{
			if (EvaluationMonitor.licenseCheckFinishedHandler != null && EvaluationMonitor.checkFinishedTimer != null)
			{
				EvaluationMonitor.checkFinishedTimer.Change(-1, -1);
				EvaluationMonitor.checkFinishedTimer = null;
				EvaluationMonitor.licenseCheckFinishedHandler();
			}
		}
	}

	/// <summary>
	/// Uses the same deferral as CheckFinished: deliver now if subscribed, otherwise poll every 2 s
	/// until someone is.
	/// </summary>
	internal static void LicenseExpiredCall()
	{
		lock (LicenseKeyProvider.m_CollectionService)
		{
			if (EvaluationMonitor.licenseExpiredHandler != null)
			{
				if (EvaluationMonitor.licenseExpiredTimer != null)
				{
					EvaluationMonitor.licenseExpiredTimer.Change(-1, -1);
					EvaluationMonitor.licenseExpiredTimer = null;
				}
				EvaluationMonitor.licenseExpiredHandler();
			}
			else if (EvaluationMonitor.licenseExpiredTimer == null)
			{
				EvaluationMonitor.licenseExpiredTimer = new Timer(EvaluationMonitor.LicenseExpiredCheckAsyncStatus, null, 2000, 2000);
			}
		}
	}

	internal static void LicenseExpiredCheckAsyncStatus(object state)
	{
		lock (LicenseKeyProvider.m_CollectionService)
		{
			// Checking the timer field as well as the handler keeps a tick that races with
			// LicenseExpiredCall from raising the event a second time.
			if (EvaluationMonitor.licenseExpiredHandler != null && EvaluationMonitor.licenseExpiredTimer != null)
			{
				EvaluationMonitor.licenseExpiredTimer.Change(-1, -1);
				EvaluationMonitor.licenseExpiredTimer = null;
				EvaluationMonitor.licenseExpiredHandler();
			}
		}
	}

	public static License ReadInfo()
	{
		lock (LicenseKeyProvider.m_CollectionService)
		{
			if (!EvaluationMonitor.isChecking && !EvaluationMonitor.isChecked)
			{
				// Only this first read runs the check and raises CheckFinished. Later reads return
				// the stored license without checking again.
				new LicenseKeyProvider().Y9aQJ2rdx8(LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, obfuscationEnabled: true, IsActivationPackage: false, IsDeactivationPackage: false, IsReactivationPackage: false, "", "", null, SpecialOfflineOnly: false, isMarshalByRef: false, SaveAsResource: false);
				EvaluationMonitor.CheckFinished();
			}
			return EvaluationMonitor.currentLicense;
		}
	}

	public static void StoreLicenseAsResource(string textFilename)
	{
		EvaluationMonitor.StoreLicenseAsResource(LicenseKeyProvider.ReadFileBytes(textFilename), textFilename);
	}

	public static void StoreLicenseAsResource(byte[] licenseAsByteArray)
	{
		EvaluationMonitor.StoreLicenseAsResource(licenseAsByteArray, null);
	}

	/// <summary>
	/// The license is stored in up to three places. Saving it in the LicenseContext is best-effort,
	/// and its failures are ignored.
	/// </summary>
	public static void StoreLicenseAsResource(byte[] licenseAsByteArray, string textFilename)
	{
		try
		{
			LicenseContext currentContext = LicenseManager.CurrentContext;
			if (currentContext != null)
			{
				currentContext.SetSavedLicenseKey(typeof(ILLicenseModule), Convert.ToBase64String(licenseAsByteArray));
			}
		}
		catch
		{
		}
		// File names are built from this hash, so every write below targets paths that depend only
		// on that string.
		string text = LicenseKeyProvider.ComputeHashHex(LicenseGuard.DecryptPolicyString(4260));
		try
		{
			LicenseKeyProvider.WriteFileBytes(LicenseKeyProvider.FormatLicenseMessage(text), licenseAsByteArray);
			if (textFilename != null)
			{
				// The companion file holds two lines: the source file name, then the base64 hash
				// of the bytes, which can be used to tell whether the stored copy still matches.
				File.WriteAllLines(LicenseKeyProvider.FormatDesigntimeMessage(text), new string[2]
				{
					textFilename,
					Convert.ToBase64String(LicenseGuard.ComputeHashCompat(licenseAsByteArray))
				});
			}
		}
		catch (Exception)
		{
			// If either write fails, only the bytes go to the temporary path. No companion file is
			// written there, and a main file written just before the failure stays in place.
			try
			{
				LicenseKeyProvider.WriteFileBytes(LicenseKeyProvider.FormatTempLicenseMessage(text), licenseAsByteArray);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Returns the provider's array itself, so changing its contents changes what the provider
	/// holds.
	/// </summary>
	public static byte[] GetCurrentLicenseAsByteArray()
	{
		return LicenseKeyProvider.comparatorService;
	}

	/// <summary>
	/// An existing file is loaded as bytes. Otherwise the name is passed to the provider unchanged,
	/// in the argument that the byte overload leaves empty.
	/// </summary>
	public static void LoadLicense(string filename)
	{
		if (File.Exists(filename))
		{
			EvaluationMonitor.LoadLicense(File.ReadAllBytes(filename));
			return;
		}
		lock (LicenseKeyProvider.m_CollectionService)
		{
			new LicenseKeyProvider().Y9aQJ2rdx8(LicenseManager.CurrentContext, typeof(License_DeActivator), null, obfuscationEnabled: true, IsActivationPackage: true, IsDeactivationPackage: false, IsReactivationPackage: false, "", filename, null, SpecialOfflineOnly: false, isMarshalByRef: false, SaveAsResource: false);
			EvaluationMonitor.CheckFinished();
		}
	}

	public static void LoadLicense(byte[] licenseByteArray)
	{
		lock (LicenseKeyProvider.m_CollectionService)
		{
			new LicenseKeyProvider().Y9aQJ2rdx8(LicenseManager.CurrentContext, typeof(License_DeActivator), null, obfuscationEnabled: true, IsActivationPackage: true, IsDeactivationPackage: false, IsReactivationPackage: false, "", "", licenseByteArray, SpecialOfflineOnly: false, isMarshalByRef: false, SaveAsResource: false);
			EvaluationMonitor.CheckFinished();
		}
	}

	public EvaluationMonitor()
	{
		RuntimeInitializer.SLV0fFIsptsZtjvFft17();
	}

	static EvaluationMonitor()
	{
		RuntimeInitializer.SLV0fFIsptsZtjvFft17();
		EvaluationMonitor.currentLicense = new License();
		EvaluationMonitor.isChecking = false;
		EvaluationMonitor.isChecked = false;
		EvaluationMonitor.checkFinishedTimer = null;
		EvaluationMonitor.licenseExpiredTimer = null;
		EvaluationMonitor.serverTimeoutTimer = null;
		EvaluationMonitor.checkFinishedRaised = false;
	}
}
