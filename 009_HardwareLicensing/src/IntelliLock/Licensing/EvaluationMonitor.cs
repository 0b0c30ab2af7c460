/*
 * Tracks license-check completion, expiry and floating-server timeouts, delivers them to
 * subscribers, and holds one process-wide License object. When a notification arrives and a
 * handler is attached, it is raised at once. Otherwise a 2-second polling timer starts, raises it
 * on the first tick after a handler appears, then stops, so early notifications are not lost.
 * Loading and refreshing licenses goes through EmbeddedLicenseProvider.ProcessLicense. Each such
 * call and each timer change here happens under EmbeddedLicenseProvider.m_StrategyTokenizer.
 * CheckFinished also makes a one-time reflective call of attribute-marked methods before the
 * completion event fires.
 */
using log4net;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using HardwareLicensing;

namespace IntelliLock.Licensing;

internal class EvaluationMonitor
{
    public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);

    public delegate void FlaotingLicenseServerTimeoutEventHandler();

    public delegate void FloatingLicenseServerConnectionTimeoutEventHandler(string connectionID);

    public delegate void FloatingLicenseServerTimeoutEventHandler();

    internal delegate void LicenseCheckFinishedEventHandler();

    internal delegate void LicenseExpiredEventHandler();

    /// <summary>
    /// The single License instance that ChangeTokenizer hands out; it is created once and not
    /// reassigned here, so every caller shares and changes the same object.
    /// </summary>
    private static License license = new License();

    /// <summary>
    /// When either this or m_CallbackRecord is true, ChangeTokenizer skips its processing pass and
    /// returns the License as it stands.
    /// </summary>
    internal static bool registryRecord = false;

    internal static bool m_CallbackRecord = false;

    /// <summary>
    /// Polling timer for a LicenseCheckFinished notification that arrived before any subscriber; it
    /// is null when none is pending.
    /// </summary>
    internal static Timer _EventRecord = null;

    /// <summary>
    /// Polling timer for a floating-server timeout that arrived before any subscriber; it is null
    /// when none is pending.
    /// </summary>
    internal static Timer m_GlobalRecord = null;

    /// <summary>
    /// Polling timer for an expiry notification that arrived before any subscriber; it is null when
    /// none is pending.
    /// </summary>
    internal static Timer m_AttrRecord = null;

    private static LicenseCheckFinishedEventHandler licenseCheckFinished;

    private static LicenseCheckFinishedEventHandler licenseCheckFinishedHID;

    private static LicenseExpiredEventHandler licenseExpired;

    private static FlaotingLicenseServerTimeoutEventHandler flaotingServerTimeout;

    private static FloatingLicenseServerTimeoutEventHandler floatingServerTimeout;

    private static FlaotingLicenseServerConnectionTimeoutEventHandler flaotingServerConnectionTimeout;

    private static FloatingLicenseServerConnectionTimeoutEventHandler floatingServerConnectionTimeout;

    /// <summary>
    /// Set on the first CheckFinished call, so the HID event and the reflective method calls run
    /// once per process, while LicenseCheckFinished can still be raised on later calls.
    /// </summary>
    internal static bool _OrderRecord = false;

    /// <summary>
    /// Add and remove use a compare-and-swap loop. Each pass reads the current delegate, builds the
    /// combined one, and retries if another thread changed the field in between, so concurrent
    /// subscriptions are not lost and no lock is taken. Every event below repeats this pattern on
    /// its own field.
    /// </summary>
    internal static event LicenseCheckFinishedEventHandler LicenseCheckFinished
    {
        add
        {
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = licenseCheckFinished;
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
            do
            {
                licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                LicenseCheckFinishedEventHandler value2 = (LicenseCheckFinishedEventHandler)Delegate.Combine(licenseCheckFinishedEventHandler2, value);
                // CompareExchange returns the value it found. If that differs from the snapshot,
                // the combine is redone against the newer list.
                licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref licenseCheckFinished, value2, licenseCheckFinishedEventHandler2);
            }
            while ((object)licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
        }
        remove
        {
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = licenseCheckFinished;
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
            do
            {
                licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                LicenseCheckFinishedEventHandler value2 = (LicenseCheckFinishedEventHandler)Delegate.Remove(licenseCheckFinishedEventHandler2, value);
                licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref licenseCheckFinished, value2, licenseCheckFinishedEventHandler2);
            }
            while ((object)licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
        }
    }

    internal static event LicenseCheckFinishedEventHandler LicenseCheckFinishedHID
    {
        add
        {
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = licenseCheckFinishedHID;
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
            do
            {
                licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                LicenseCheckFinishedEventHandler value2 = (LicenseCheckFinishedEventHandler)Delegate.Combine(licenseCheckFinishedEventHandler2, value);
                licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref licenseCheckFinishedHID, value2, licenseCheckFinishedEventHandler2);
            }
            while ((object)licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
        }
        remove
        {
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = licenseCheckFinishedHID;
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
            do
            {
                licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                LicenseCheckFinishedEventHandler value2 = (LicenseCheckFinishedEventHandler)Delegate.Remove(licenseCheckFinishedEventHandler2, value);
                licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref licenseCheckFinishedHID, value2, licenseCheckFinishedEventHandler2);
            }
            while ((object)licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
        }
    }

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
            while ((object)licenseExpiredEventHandler != licenseExpiredEventHandler2);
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
            while ((object)licenseExpiredEventHandler != licenseExpiredEventHandler2);
        }
    }

    /// <summary>
    /// Both the misspelled and the correctly spelled timeout events exist. Each timeout raises
    /// both, so a subscriber to either one is notified.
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
            while ((object)flaotingLicenseServerTimeoutEventHandler != flaotingLicenseServerTimeoutEventHandler2);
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
            while ((object)flaotingLicenseServerTimeoutEventHandler != flaotingLicenseServerTimeoutEventHandler2);
        }
    }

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
            while ((object)floatingLicenseServerTimeoutEventHandler != floatingLicenseServerTimeoutEventHandler2);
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
            while ((object)floatingLicenseServerTimeoutEventHandler != floatingLicenseServerTimeoutEventHandler2);
        }
    }

    public static event FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout
    {
        add
        {
            FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = flaotingServerConnectionTimeout;
            FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
            do
            {
                flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
                FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(flaotingLicenseServerConnectionTimeoutEventHandler2, value);
                flaotingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref flaotingServerConnectionTimeout, value2, flaotingLicenseServerConnectionTimeoutEventHandler2);
            }
            while ((object)flaotingLicenseServerConnectionTimeoutEventHandler != flaotingLicenseServerConnectionTimeoutEventHandler2);
        }
        remove
        {
            FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = flaotingServerConnectionTimeout;
            FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
            do
            {
                flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
                FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(flaotingLicenseServerConnectionTimeoutEventHandler2, value);
                flaotingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref flaotingServerConnectionTimeout, value2, flaotingLicenseServerConnectionTimeoutEventHandler2);
            }
            while ((object)flaotingLicenseServerConnectionTimeoutEventHandler != flaotingLicenseServerConnectionTimeoutEventHandler2);
        }
    }

    public static event FloatingLicenseServerConnectionTimeoutEventHandler FloatingLicenseServerConnectionTimeout
    {
        add
        {
            FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler = floatingServerConnectionTimeout;
            FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler2;
            do
            {
                floatingLicenseServerConnectionTimeoutEventHandler2 = floatingLicenseServerConnectionTimeoutEventHandler;
                FloatingLicenseServerConnectionTimeoutEventHandler value2 = (FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(floatingLicenseServerConnectionTimeoutEventHandler2, value);
                floatingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref floatingServerConnectionTimeout, value2, floatingLicenseServerConnectionTimeoutEventHandler2);
            }
            while ((object)floatingLicenseServerConnectionTimeoutEventHandler != floatingLicenseServerConnectionTimeoutEventHandler2);
        }
        remove
        {
            FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler = floatingServerConnectionTimeout;
            FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler2;
            do
            {
                floatingLicenseServerConnectionTimeoutEventHandler2 = floatingLicenseServerConnectionTimeoutEventHandler;
                FloatingLicenseServerConnectionTimeoutEventHandler value2 = (FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(floatingLicenseServerConnectionTimeoutEventHandler2, value);
                floatingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref floatingServerConnectionTimeout, value2, floatingLicenseServerConnectionTimeoutEventHandler2);
            }
            while ((object)floatingLicenseServerConnectionTimeoutEventHandler != floatingLicenseServerConnectionTimeoutEventHandler2);
        }
    }

    /// <summary>
    /// Raises both connection-timeout events with the connection ID at once. It uses none of the
    /// lock or timer fallback of the other notifications, so a connection timeout with no
    /// subscriber is dropped.
    /// </summary>
    internal static void ServerTimeout(string connectionID)
    {
        if (flaotingServerConnectionTimeout != null)
        {
            flaotingServerConnectionTimeout(connectionID);
        }
        if (floatingServerConnectionTimeout != null)
        {
            floatingServerConnectionTimeout(connectionID);
        }
    }

    /// <summary>
    /// If any timeout handler is attached, a pending poll timer is stopped and both events fire
    /// under the lock. Otherwise a timer is started that retries every 2000 ms; further calls while
    /// it exists do not stack extra timers.
    /// </summary>
    internal static void ServerTimeout()
    {
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            if (flaotingServerTimeout != null || floatingServerTimeout != null)
            {
                if (m_GlobalRecord != null)
                {
                    // Change(-1, -1) stops further ticks, and nulling the field marks the pending
                    // notification as delivered.
                    m_GlobalRecord.Change(-1, -1);
                    m_GlobalRecord = null;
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
            else if (m_GlobalRecord == null)
            {
                // Example: a timeout at 0 ms with no subscriber starts this timer; a handler added
                // at 3000 ms is raised once, on the 4000 ms tick.
                m_GlobalRecord = new Timer(CheckTimeoutStatus, null, 2000, 2000);
            }
        }
    }

    /// <summary>
    /// Timer tick for ServerTimeout. It fires the events only while the timer is still registered,
    /// so a tick racing with a ServerTimeout that already delivered them does nothing.
    /// </summary>
    internal static void CheckTimeoutStatus(object state)
    {
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            if (flaotingServerTimeout != null || floatingServerTimeout != null)
            {
                if (m_GlobalRecord != null)
                {
                    m_GlobalRecord.Change(-1, -1);
                    m_GlobalRecord = null;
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
    /// Runs a one-time block on the first call and then delivers LicenseCheckFinished on every
    /// call, either at once or through the polling timer.
    /// </summary>
    internal static void CheckFinished()
    {
        if (!_OrderRecord)
        {
            // Set before the calls below, so a handler that re-enters CheckFinished skips this
            // block instead of recursing.
            _OrderRecord = true;
            if (licenseCheckFinishedHID != null)
            {
                // HID handlers are called directly, outside the lock and without a fallback timer.
                // With no subscriber at this moment the notification is lost, because _OrderRecord
                // is already set.
                licenseCheckFinishedHID();
            }
            // The attribute type name and its feature value both come from the string table. A
            // type qualifies only when it carries that attribute with that feature on itself.
            var name = LookupStrings.StringTable.LookupString(13904);
            var feature = LookupStrings.StringTable.LookupString(13984);
            try
            {
                // Any exception, from loading types or from a called method, silently ends the
                // whole scan; methods already called stay called.
                var types = typeof(EmbeddedLicenseProvider).Assembly.GetTypes();
                foreach (var type in types)
                {
                    // inherit: false means an attribute on a base class does not qualify a derived
                    // type.
                    var customAttributes = type.GetCustomAttributes(inherit: false);
                    var found = false;
                    for (var j = 0; j < customAttributes.Length; j++)
                    {
                        // The full type name is compared first and the cast happens only on a
                        // match; a same-named attribute of another type would make the cast throw
                        // and end the scan.
                        if (customAttributes[j].GetType().FullName == name && ((ObfuscationAttribute)customAttributes[j]).Feature == feature)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        var methods = type.GetMethods();
                        foreach (var methodInfo in methods)
                        {
                            customAttributes = methodInfo.GetCustomAttributes(inherit: false);
                            for (var k = 0; k < customAttributes.Length; k++)
                            {
                                if (customAttributes[k].GetType().FullName == name && ((ObfuscationAttribute)customAttributes[k]).Feature == feature)
                                {
                                    // Invoked with no target and no arguments, so a matching
                                    // method must be static and parameterless or the call throws
                                    // and ends the scan. The inner loop does not break, so a
                                    // method carrying the attribute twice is invoked twice.
                                    methodInfo.Invoke(null, new object[0]);
                                }
                            }
                        }
                    }
                }
            } catch
            {
            }
        }
        // Same deliver-or-poll pattern as ServerTimeout, here for LicenseCheckFinished. Handlers
        // run inside the lock, which is re-entrant, so they may call locked members such as
        // ChangeTokenizer on this thread.
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            if (licenseCheckFinished != null)
            {
                if (_EventRecord != null)
                {
                    _EventRecord.Change(-1, -1);
                    _EventRecord = null;
                }
                licenseCheckFinished();
            }
            else if (_EventRecord == null)
            {
                _EventRecord = new Timer(CheckAsyncStatus, null, 2000, 2000);
            }
        }
    }

    /// <summary>
    /// Timer tick for CheckFinished; it raises the event once a handler exists, provided the timer
    /// has not already been cleared.
    /// </summary>
    internal static void CheckAsyncStatus(object state)
    {
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            if (licenseCheckFinished != null && _EventRecord != null)
            {
                _EventRecord.Change(-1, -1);
                _EventRecord = null;
                licenseCheckFinished();
            }
        }
    }

    /// <summary>
    /// Same deliver-or-poll pattern for expiry, with m_AttrRecord as its timer.
    /// </summary>
    internal static void LicenseExpiredCall()
    {
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            if (licenseExpired != null)
            {
                if (m_AttrRecord != null)
                {
                    m_AttrRecord.Change(-1, -1);
                    m_AttrRecord = null;
                }
                licenseExpired();
            }
            else if (m_AttrRecord == null)
            {
                m_AttrRecord = new Timer(LicenseExpiredCheckAsyncStatus, null, 2000, 2000);
            }
        }
    }

    /// <summary>
    /// Timer tick for LicenseExpiredCall; it raises the event once a handler exists and the timer
    /// is still registered.
    /// </summary>
    internal static void LicenseExpiredCheckAsyncStatus(object state)
    {
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            if (licenseExpired != null && m_AttrRecord != null)
            {
                m_AttrRecord.Change(-1, -1);
                m_AttrRecord = null;
                licenseExpired();
            }
        }
    }

    /// <summary>
    /// Returns the shared License. Unless one of the two skip flags is set, it first runs a
    /// processing pass for this type and then CheckFinished. While both flags stay false, every
    /// call repeats the pass. The lock keeps the pass and the completion notification together
    /// relative to other provider calls.
    /// </summary>
    public static License ChangeTokenizer()
    {
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            if (!registryRecord && !m_CallbackRecord)
            {
                // The return value is not used; only the pass's side effects count here.
                new EmbeddedLicenseProvider().ProcessLicense(LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, compare: true, LoadActiveLicense: false, deactivate: false, reactivateViaWeb: false, "", "", null, validate: false, verifySignature: false, decryptSignedData: false);
                CheckFinished();
            }
            return license;
        }
    }

    public static void StoreLicenseAsResource(string FileName)
    {
        // Reads the file with the provider's shared-read helper, then stores its bytes along with
        // the file name.
        StoreLicenseAsResource(EmbeddedLicenseProvider.ReadAllBytesShared(FileName), FileName); 
    }

    public static void StoreLicenseAsResource(byte[] License)
    {
        StoreLicenseAsResource(License, null);
    }

    /// <summary>
    /// Stores the license in up to three places. First it saves the bytes as a Base64 saved key on
    /// the current LicenseContext for ILLicenseModule, ignoring failures. Then it writes the raw
    /// bytes to the storage path derived from entry 3016. When a file name is given, it also writes
    /// a two-line file holding the name and the protected bytes in Base64 to the alternate path.
    /// </summary>
    public static void StoreLicenseAsResource(byte[] License, string FileName)
    {
        try
        {
            var licenseContext = LicenseManager.CurrentContext;
            if (licenseContext != null)
            {
                licenseContext.SetSavedLicenseKey(typeof(ILLicenseModule), Convert.ToBase64String(License));
            }
        } catch
        {
        }
        var name = EmbeddedLicenseProvider.ResolveLicensePath(LookupStrings.StringTable.LookupString(3016));
        try
        {
            EmbeddedLicenseProvider.WriteAllBytesFile(EmbeddedLicenseProvider.ToStoragePath(name), License);
            if (FileName != null)
            {
                File.WriteAllLines(EmbeddedLicenseProvider.ToAlternatePath(name), new string[2]
                {
                    FileName,
                    Convert.ToBase64String(LookupStrings.StringTable.ProtectBytes(License))
                });
            }
        } catch (Exception)
        {
            // If either file write throws, the raw bytes go to the backup path, and a failure
            // there is ignored as well. When only the alternate write fails, the bytes end up at
            // both the storage and the backup path.
            try
            {
                EmbeddedLicenseProvider.WriteAllBytesFile(EmbeddedLicenseProvider.GetBackupPath(name), License);
            } catch
            {
            }
        }
    }

    public static byte[] GetCurrentLicenseAsByteArray()
    {
        // Returns the provider's issuerTokenizer field directly.
        return EmbeddedLicenseProvider.issuerTokenizer;
    }

    public static void LoadLicense(string FileName)
    {
        // An existing file is read and loaded as bytes. Otherwise the name goes to ProcessLicense
        // as a path argument with no bytes, and the provider resolves it.
        if (File.Exists(FileName))
        {
            LoadLicense(File.ReadAllBytes(FileName));
            return;
        }
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            new EmbeddedLicenseProvider().ProcessLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null, compare: true, LoadActiveLicense: true, deactivate: false, reactivateViaWeb: false, "", FileName, null, validate: false, verifySignature: false, decryptSignedData: false);
            CheckFinished();
        }
    }

    public static void LoadLicense(byte[] License)
    {
        lock (EmbeddedLicenseProvider.m_StrategyTokenizer)
        {
            // Runs a LoadActiveLicense pass over the given bytes, then CheckFinished inside the
            // same lock, so completion handlers run before any other locked provider call can
            // start.
            new EmbeddedLicenseProvider().ProcessLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null, compare: true, LoadActiveLicense: true, deactivate: false, reactivateViaWeb: false, "", "", License, validate: false, verifySignature: false, decryptSignedData: false);
            CheckFinished();
        }
    }
}
