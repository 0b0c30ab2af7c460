/*
 * Holds the current License and raises the license events for the engine: check finished,
 * hardware-ID check finished, license expired, and floating-server timeouts. Each event is kept in
 * a delegate field that is updated with a compare-and-swap loop. Each raiser fires its event at
 * once if a handler is attached. If not, it starts a 2-second Timer whose callback fires the event
 * once a handler appears and then stops the timer. ResetComposer and both LoadLicense overloads
 * run LicenseEngine.Validate under SyncRoot and then call CheckFinished. StoreLicenseAsResource
 * saves license bytes to the license context and to files.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using LicenseRuntime;
using LicenseRuntime.Crypto;
using LicenseRuntime.Startup;
using static LicenseRuntime.LicenseEngine;
using static LicenseRuntime.Crypto.CryptoHelper;

namespace IntelliLock.Licensing;

internal class EvaluationMonitor
{
    /// <summary>
    /// This spelling and the one two lines below have the same shape. ServerTimeout(string) invokes
    /// both fields one after the other, so handlers of either type receive the same connection ID.
    /// </summary>
    public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);

    /// <summary>
    /// Paired with FloatingLicenseServerTimeoutEventHandler. ServerTimeout() and CheckTimeoutStatus
    /// raise both together.
    /// </summary>
    public delegate void FlaotingLicenseServerTimeoutEventHandler();

    public delegate void FloatingLicenseServerConnectionTimeoutEventHandler(string connectionID);

    public delegate void FloatingLicenseServerTimeoutEventHandler();

    internal delegate void LicenseCheckFinishedEventHandler();

    internal delegate void LicenseExpiredEventHandler();

    /// <summary>
    /// The License that ResetComposer returns. It is created once in the static constructor, and
    /// nothing in this class assigns it again.
    /// </summary>
    private static License currentLicense;

    private static LicenseCheckFinishedEventHandler licenseCheckFinished;
    internal static event LicenseCheckFinishedEventHandler LicenseCheckFinished
    {
        // The add reads a snapshot and builds the combined delegate. It stores the result only if
        // the field still holds the snapshot. If another thread changed the field in the meantime,
        // CompareExchange returns the newer value and the loop retries with it, so concurrent
        // subscriptions are not lost.
        add
        {
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = licenseCheckFinished;
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
            do
            {
                licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                LicenseCheckFinishedEventHandler value2 = (LicenseCheckFinishedEventHandler)Delegate.Combine(licenseCheckFinishedEventHandler2, value);
                licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref licenseCheckFinished, value2, licenseCheckFinishedEventHandler2);
            }
            while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
        }
        remove
        {
            // Mirrors add but uses Delegate.Remove. Removing a handler that was never added leaves
            // the list unchanged, and removing the last handler sets the field back to null.
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = licenseCheckFinished;
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
            do
            {
                licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                LicenseCheckFinishedEventHandler value2 = (LicenseCheckFinishedEventHandler)Delegate.Remove(licenseCheckFinishedEventHandler2, value);
                licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref licenseCheckFinished, value2, licenseCheckFinishedEventHandler2);
            }
            while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
        }
    }

    private static LicenseCheckFinishedEventHandler licenseCheckFinishedHid;
    /// <summary>
    /// Raised only on the first CheckFinished call, guarded by hidCheckDone. Unlike
    /// LicenseCheckFinished, it has no timer fallback, so a handler added after that first call is
    /// never invoked.
    /// </summary>
    internal static event LicenseCheckFinishedEventHandler LicenseCheckFinishedHID
    {
        add
        {
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = licenseCheckFinishedHid;
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
            do
            {
                licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                LicenseCheckFinishedEventHandler value2 = (LicenseCheckFinishedEventHandler)Delegate.Combine(licenseCheckFinishedEventHandler2, value);
                licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref licenseCheckFinishedHid, value2, licenseCheckFinishedEventHandler2);
            }
            while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
        }
        remove
        {
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = licenseCheckFinishedHid;
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
            do
            {
                licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                LicenseCheckFinishedEventHandler value2 = (LicenseCheckFinishedEventHandler)Delegate.Remove(licenseCheckFinishedEventHandler2, value);
                licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref licenseCheckFinishedHid, value2, licenseCheckFinishedEventHandler2);
            }
            while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
        }
    }

    private static LicenseExpiredEventHandler licenseExpired;
    /// <summary>
    /// Raised by LicenseExpiredCall, directly or later through the expiry timer.
    /// </summary>
    internal static event LicenseExpiredEventHandler LicenseExpired
    {
        add
        {
            LicenseExpiredEventHandler licenseExpiredEventHandler = licenseExpired;
            LicenseExpiredEventHandler licenseExpiredEventHandler2;
            do
            {
                licenseExpiredEventHandler2 = licenseExpiredEventHandler;
                LicenseExpiredEventHandler value2 = (LicenseExpiredEventHandler)Delegate.Combine(licenseExpiredEventHandler2, value);
                licenseExpiredEventHandler = Interlocked.CompareExchange(ref licenseExpired, value2, licenseExpiredEventHandler2);
            }
            while (licenseExpiredEventHandler != licenseExpiredEventHandler2);
        }
        remove
        {
            LicenseExpiredEventHandler licenseExpiredEventHandler = licenseExpired;
            LicenseExpiredEventHandler licenseExpiredEventHandler2;
            do
            {
                licenseExpiredEventHandler2 = licenseExpiredEventHandler;
                LicenseExpiredEventHandler value2 = (LicenseExpiredEventHandler)Delegate.Remove(licenseExpiredEventHandler2, value);
                licenseExpiredEventHandler = Interlocked.CompareExchange(ref licenseExpired, value2, licenseExpiredEventHandler2);
            }
            while (licenseExpiredEventHandler != licenseExpiredEventHandler2);
        }
    }

    /// <summary>
    /// ResetComposer skips validation while either flag is true and just returns currentLicense.
    /// This class only ever sets both flags to false.
    /// </summary>
    internal static bool validationSuppressed;

    internal static bool validationRunning;

    /// <summary>
    /// A null value means no polling is in progress. Each raiser creates its timer when it finds no
    /// handler, and the timer is set back to null as soon as the event fires.
    /// </summary>
    internal static Timer checkFinishedTimer;

    internal static Timer licenseExpiredTimer;

    internal static Timer serverTimeoutTimer;

    /// <summary>
    /// Set on the first CheckFinished call and never reset here. The hardware-ID event and the
    /// attribute scan therefore run at most once for the life of the class.
    /// </summary>
    internal static bool hidCheckDone;

    private static FlaotingLicenseServerTimeoutEventHandler flaotingServerTimeout;
    /// <summary>
    /// Accessors use the same compare-and-swap loop as the events above.
    /// </summary>
    public static event FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout
    {
        add
        {
            FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler = flaotingServerTimeout;
            FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler2;
            do
            {
                flaotingLicenseServerTimeoutEventHandler2 = flaotingLicenseServerTimeoutEventHandler;
                FlaotingLicenseServerTimeoutEventHandler value2 = (FlaotingLicenseServerTimeoutEventHandler)Delegate.Combine(flaotingLicenseServerTimeoutEventHandler2, value);
                flaotingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange(ref flaotingServerTimeout, value2, flaotingLicenseServerTimeoutEventHandler2);
            }
            while (flaotingLicenseServerTimeoutEventHandler != flaotingLicenseServerTimeoutEventHandler2);
        }
        remove
        {
            FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler = flaotingServerTimeout;
            FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler2;
            do
            {
                flaotingLicenseServerTimeoutEventHandler2 = flaotingLicenseServerTimeoutEventHandler;
                FlaotingLicenseServerTimeoutEventHandler value2 = (FlaotingLicenseServerTimeoutEventHandler)Delegate.Remove(flaotingLicenseServerTimeoutEventHandler2, value);
                flaotingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange(ref flaotingServerTimeout, value2, flaotingLicenseServerTimeoutEventHandler2);
            }
            while (flaotingLicenseServerTimeoutEventHandler != flaotingLicenseServerTimeoutEventHandler2);
        }
    }

    private static FloatingLicenseServerTimeoutEventHandler floatingServerTimeout;
    public static event FloatingLicenseServerTimeoutEventHandler FloatingLicenseServerTimeout
    {
        add
        {
            FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler = floatingServerTimeout;
            FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler2;
            do
            {
                floatingLicenseServerTimeoutEventHandler2 = floatingLicenseServerTimeoutEventHandler;
                FloatingLicenseServerTimeoutEventHandler value2 = (FloatingLicenseServerTimeoutEventHandler)Delegate.Combine(floatingLicenseServerTimeoutEventHandler2, value);
                floatingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange(ref floatingServerTimeout, value2, floatingLicenseServerTimeoutEventHandler2);
            }
            while (floatingLicenseServerTimeoutEventHandler != floatingLicenseServerTimeoutEventHandler2);
        }
        remove
        {
            FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler = floatingServerTimeout;
            FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler2;
            do
            {
                floatingLicenseServerTimeoutEventHandler2 = floatingLicenseServerTimeoutEventHandler;
                FloatingLicenseServerTimeoutEventHandler value2 = (FloatingLicenseServerTimeoutEventHandler)Delegate.Remove(floatingLicenseServerTimeoutEventHandler2, value);
                floatingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange(ref floatingServerTimeout, value2, floatingLicenseServerTimeoutEventHandler2);
            }
            while (floatingLicenseServerTimeoutEventHandler != floatingLicenseServerTimeoutEventHandler2);
        }
    }

    /// <summary>
    /// Raised with the connection ID by ServerTimeout(string). It has no timer fallback, so the
    /// call is lost if no handler is attached at that moment.
    /// </summary>
    private static FlaotingLicenseServerConnectionTimeoutEventHandler flaotingConnectionTimeout;
    public static event FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout
    {
        add
        {
            FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = flaotingConnectionTimeout;
            FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
            do
            {
                flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
                FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(flaotingLicenseServerConnectionTimeoutEventHandler2, value);
                flaotingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref flaotingConnectionTimeout, value2, flaotingLicenseServerConnectionTimeoutEventHandler2);
            }
            while (flaotingLicenseServerConnectionTimeoutEventHandler != flaotingLicenseServerConnectionTimeoutEventHandler2);
        }
        remove
        {
            FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = flaotingConnectionTimeout;
            FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
            do
            {
                flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
                FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(flaotingLicenseServerConnectionTimeoutEventHandler2, value);
                flaotingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref flaotingConnectionTimeout, value2, flaotingLicenseServerConnectionTimeoutEventHandler2);
            }
            while (flaotingLicenseServerConnectionTimeoutEventHandler != flaotingLicenseServerConnectionTimeoutEventHandler2);
        }
    }

    private static FloatingLicenseServerConnectionTimeoutEventHandler floatingConnectionTimeout;
    public static event FloatingLicenseServerConnectionTimeoutEventHandler FloatingLicenseServerConnectionTimeout
    {
        add
        {
            FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler = floatingConnectionTimeout;
            FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler2;
            do
            {
                floatingLicenseServerConnectionTimeoutEventHandler2 = floatingLicenseServerConnectionTimeoutEventHandler;
                FloatingLicenseServerConnectionTimeoutEventHandler value2 = (FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(floatingLicenseServerConnectionTimeoutEventHandler2, value);
                floatingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref floatingConnectionTimeout, value2, floatingLicenseServerConnectionTimeoutEventHandler2);
            }
            while (floatingLicenseServerConnectionTimeoutEventHandler != floatingLicenseServerConnectionTimeoutEventHandler2);
        }
        remove
        {
            FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler = floatingConnectionTimeout;
            FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler2;
            do
            {
                floatingLicenseServerConnectionTimeoutEventHandler2 = floatingLicenseServerConnectionTimeoutEventHandler;
                FloatingLicenseServerConnectionTimeoutEventHandler value2 = (FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(floatingLicenseServerConnectionTimeoutEventHandler2, value);
                floatingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref floatingConnectionTimeout, value2, floatingLicenseServerConnectionTimeoutEventHandler2);
            }
            while (floatingLicenseServerConnectionTimeoutEventHandler != floatingLicenseServerConnectionTimeoutEventHandler2);
        }
    }

    /// <summary>
    /// The runtime is initialized before any static field gets its start value. Every timer starts
    /// null and every flag starts false.
    /// </summary>
    static EvaluationMonitor()
    {
        RuntimeInitializer.Initialize();
        currentLicense = new License();
        validationSuppressed = false;
        validationRunning = false;
        checkFinishedTimer = null;
        licenseExpiredTimer = null;
        serverTimeoutTimer = null;
        hidCheckDone = false;
    }

    public EvaluationMonitor()
    {
        RuntimeInitializer.Initialize();
    }

    /// <summary>
    /// Raises both connection-timeout spellings in turn, without taking SyncRoot and without the
    /// timer used by the parameterless overload.
    /// </summary>
    internal static void ServerTimeout(string connectionID)
    {
        if (flaotingConnectionTimeout != null)
        {
            flaotingConnectionTimeout(connectionID);
        }
        if (floatingConnectionTimeout != null)
        {
            floatingConnectionTimeout(connectionID);
        }
    }

    internal static void ServerTimeout()
    {
        lock (SyncRoot)
        {
            // If a handler is attached, any waiting poll timer is stopped and both events fire. If
            // not, one timer is started to retry every 2000 ms. An existing timer is kept, so
            // repeated calls do not stack pollers.
            if (flaotingServerTimeout != null || floatingServerTimeout != null)
            {
                if (serverTimeoutTimer != null)
                {
                    // Change(-1, -1) sets due time and period to infinite, which stops further
                    // callbacks before the reference is dropped.
                    serverTimeoutTimer.Change(-1, -1);
                    serverTimeoutTimer = null;
                }
                if (flaotingServerTimeout != null)
                {
                    flaotingServerTimeout();
                }
                if (floatingServerTimeout != null)
                {
                    floatingServerTimeout();
                }
            }
            else if (serverTimeoutTimer == null)
            {
                serverTimeoutTimer = new Timer(CheckTimeoutStatus, null, 2000, 2000);
            }
        }
    }

    /// <summary>
    /// Timer callback. It fires only while a handler exists and the timer field is still set. The
    /// field is cleared inside the lock, so a tick already queued behind this one finds null and
    /// does nothing, and each timer fires the events at most once.
    /// </summary>
    internal static void CheckTimeoutStatus(object sender)
    {
        lock (SyncRoot)
        {
            if (flaotingServerTimeout != null || floatingServerTimeout != null)
            {
                if (serverTimeoutTimer != null)
                {
                    serverTimeoutTimer.Change(-1, -1);
                    serverTimeoutTimer = null;
                    if (flaotingServerTimeout != null)
                    {
                        flaotingServerTimeout();
                    }
                    if (floatingServerTimeout != null)
                    {
                        floatingServerTimeout();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The first call raises the hardware-ID event and scans for marked methods. Every call then
    /// raises LicenseCheckFinished, or starts polling for a handler.
    /// </summary>
    internal static void CheckFinished()
    {
        if (!hidCheckDone)
        {
            hidCheckDone = true;
            if (licenseCheckFinishedHid != null)
            {
                licenseCheckFinishedHid();
            }
            // These two decrypted strings are compared with an attribute's type full name and with
            // its Feature value.
            string text = DecryptString(18330);
            string text2 = DecryptString(18410);
            try
            {
                // Scans every type in the assembly that holds LicenseEngine. A type qualifies when
                // one of its own attributes, not inherited ones, matches both strings.
                Type[] types = typeof(LicenseEngine).Assembly.GetTypes();
                foreach (Type type in types)
                {
                    bool flag = false;
                    object[] customAttributes = type.GetCustomAttributes(inherit: false);
                    for (int j = 0; j < customAttributes.Length; j++)
                    {
                        if (customAttributes[j].GetType().FullName == text && ((ObfuscationAttribute)customAttributes[j]).Feature == text2)
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        continue;
                    }
                    // GetMethods returns public methods only. Each matching method is invoked with
                    // a null target and no arguments, so it must be static and take no parameters.
                    // Any exception, such as a type-load error from GetTypes or a failed Invoke,
                    // goes to the empty catch and ends the rest of the scan.
                    MethodInfo[] methods = type.GetMethods();
                    foreach (MethodInfo methodInfo in methods)
                    {
                        customAttributes = methodInfo.GetCustomAttributes(inherit: false);
                        for (int j = 0; j < customAttributes.Length; j++)
                        {
                            if (customAttributes[j].GetType().FullName == text && ((ObfuscationAttribute)customAttributes[j]).Feature == text2)
                            {
                                // A method carrying several matching attributes is invoked once
                                // for each match.
                                methodInfo.Invoke(null, new object[0]);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        // Runs on every call, including the first. Callers such as LoadLicense already hold
        // SyncRoot, and Monitor locks are re-entrant, so this nested lock does not block.
        lock (SyncRoot)
        {
            if (licenseCheckFinished != null)
            {
                if (checkFinishedTimer != null)
                {
                    checkFinishedTimer.Change(-1, -1);
                    checkFinishedTimer = null;
                }
                licenseCheckFinished();
            }
            else if (checkFinishedTimer == null)
            {
                // With no subscriber yet, CheckAsyncStatus polls every 2000 ms and fires the event
                // once for the first handler that appears.
                checkFinishedTimer = new Timer(CheckAsyncStatus, null, 2000, 2000);
            }
        }
    }

    /// <summary>
    /// Fires only if the timer field is still set. This keeps one scheduled timer from delivering
    /// the event twice.
    /// </summary>
    internal static void CheckAsyncStatus(object sender)
    {
        lock (SyncRoot)
        {
            if (licenseCheckFinished != null && checkFinishedTimer != null)
            {
                checkFinishedTimer.Change(-1, -1);
                checkFinishedTimer = null;
                licenseCheckFinished();
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as CheckFinished's second half, applied to the LicenseExpired event
    /// and its own timer.
    /// </summary>
    internal static void LicenseExpiredCall()
    {
        lock (SyncRoot)
        {
            if (licenseExpired != null)
            {
                if (licenseExpiredTimer != null)
                {
                    licenseExpiredTimer.Change(-1, -1);
                    licenseExpiredTimer = null;
                }
                licenseExpired();
            }
            else if (licenseExpiredTimer == null)
            {
                licenseExpiredTimer = new Timer(LicenseExpiredCheckAsyncStatus, null, 2000, 2000);
            }
        }
    }

    /// <summary>
    /// Clears the timer before invoking, so later ticks find null and exit without firing again.
    /// </summary>
    internal static void LicenseExpiredCheckAsyncStatus(object sender)
    {
        lock (SyncRoot)
        {
            if (licenseExpired != null && licenseExpiredTimer != null)
            {
                licenseExpiredTimer.Change(-1, -1);
                licenseExpiredTimer = null;
                licenseExpired();
            }
        }
    }

    /// <summary>
    /// Unless suppressed or already running, validates against this class's type with the current
    /// license context and no data, then runs CheckFinished. It returns currentLicense whether or
    /// not validation ran. Each call in License_DeActivator triggers a fresh validation.
    /// </summary>
    public static License ResetComposer()
    {
        lock (SyncRoot)
        {
            if (!validationSuppressed && !validationRunning)
            {
                new LicenseEngine().Validate(LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, true, false, false, false, "", "", null, false, false, false);
                CheckFinished();
            }
            return currentLicense;
        }
    }

    /// <summary>
    /// Converts the string with LicenseStringToBytes and keeps the text, so a text copy of the
    /// license is also written.
    /// </summary>
    public static void StoreLicenseAsResource(string strLicense)
    {
        StoreLicenseAsResource(LicenseStringToBytes(strLicense), strLicense);
    }

    /// <summary>
    /// Passes a null string, which skips the text-file write.
    /// </summary>
    public static void StoreLicenseAsResource(byte[] data)
    {
        StoreLicenseAsResource(data, null);
    }

    public static void StoreLicenseAsResource(byte[] data, string LicenseString)
    {
        try
        {
            LicenseContext currentContext = LicenseManager.CurrentContext;
            // Stores the bytes as a Base64 saved key under the ILLicenseModule type. Any failure
            // here is ignored so that the file writes still run.
            if (currentContext != null)
            {
                currentContext.SetSavedLicenseKey(typeof(ILLicenseModule), Convert.ToBase64String(data));
            }
        }
        catch
        {
        }
        // The file name comes from the same decrypted string that GetMasterKeyBytes encodes.
        string text = GetLicenseFileName(DecryptString(7750));
        try
        {
            // Writes to the application path first. If that write or the text-file write throws,
            // the bytes go to the user path instead. A failure there is swallowed too, so file
            // errors never reach the caller.
            WriteLicenseFile(GetApplicationLicensePath(text), data);
            if (LicenseString != null)
            {
                // The text file has two lines: the raw license string, then the Base64 form of the
                // protected license bytes.
                File.WriteAllLines(GetLicenseTextPath(text), new string[2]
                {
                    LicenseString,
                    Convert.ToBase64String(ProtectBytes(data))
                });
            }
        }
        catch (Exception)
        {
            try
            {
                WriteLicenseFile(GetUserLicensePath(text), data);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Returns the engine's CurrentLicenseData as-is, with no validation.
    /// </summary>
    public static byte[] GetCurrentLicenseAsByteArray()
    {
        return CurrentLicenseData;
    }

    /// <summary>
    /// An existing file is read and handed to the byte overload. Otherwise the path string itself
    /// goes to Validate as the file argument with null data, and CheckFinished runs afterwards.
    /// </summary>
    public static void LoadLicense(string LicenseFile)
    {
        if (File.Exists(LicenseFile))
        {
            LoadLicense(File.ReadAllBytes(LicenseFile));
        }
        else
        {
            lock (SyncRoot)
            {
                new LicenseEngine().Validate(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", LicenseFile, null, false, false, false);
                CheckFinished();
            }
        }
    }

    /// <summary>
    /// Validates the supplied bytes with the current license context, then runs CheckFinished. Both
    /// steps run under SyncRoot.
    /// </summary>
    public static void LoadLicense(byte[] LicenseData)
    {
        lock (SyncRoot)
        {
            new LicenseEngine().Validate(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", "", LicenseData, false, false, false);
            CheckFinished();
        }
    }
}
