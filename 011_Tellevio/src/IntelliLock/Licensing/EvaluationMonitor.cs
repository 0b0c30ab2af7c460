/*
 * Holds the current license and raises events for finished license checks, license expiry and
 * floating license server timeouts. Validation goes through the validator under its SyncRoot lock,
 * either on the first read of CurrentLicense or on an explicit LoadLicense, and every run ends
 * with CheckFinished. Check-finished, expiry and global server-timeout notices share one pattern.
 * If a handler is attached the event fires at once; if not, a 2-second polling timer starts and
 * the event fires on the first tick after a handler appears, and then the timer is dropped. Timer
 * fields and handler checks are only touched under that lock, which keeps each deferred notice to
 * one delivery.
 */
using System;
using System.Reflection;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.ComponentModel;

namespace IntelliLock.Licensing
{
    internal class EvaluationMonitor
    {
        /// <summary>
        /// Returned by CurrentLicense. It starts as an empty License so readers never get null.
        /// License_DeActivator sets its per-location statuses through that property.
        /// </summary>
        private static License m_CurrentLicense = new License();
        /// <summary>
        /// Set elsewhere. While it is false and no validation is running, each CurrentLicense read
        /// starts a validation run.
        /// </summary>
        internal static bool m_LicenseLoaded;
        /// <summary>
        /// Checked by CurrentLicense so that a read made while a validation is under way returns
        /// the current object instead of starting a second run.
        /// </summary>
        internal static bool m_ValidationInProgress = false;
        /// <summary>
        /// Non-null only while a LicenseCheckFinished delivery is waiting for a handler. It is set
        /// back to null when the event finally fires.
        /// </summary>
        internal static Timer m_CheckFinishedTimer;
        /// <summary>
        /// Same role as m_CheckFinishedTimer, but for LicenseExpired.
        /// </summary>
        internal static Timer m_LicenseExpiredTimer = null;
        /// <summary>
        /// Same role, for the two no-argument server timeout events.
        /// </summary>
        internal static Timer m_ServerTimeoutTimer = null;
        /// <summary>
        /// Makes the startup part of CheckFinished run only once for the life of this type. It is
        /// set before that work starts, so a nested CheckFinished call does not repeat it.
        /// </summary>
        internal static bool m_StartupMethodsInvoked = false;

        internal delegate void LicenseCheckFinishedEventHandler();
        internal delegate void LicenseExpiredEventHandler();
        /// <summary>
        /// Backing delegate for LicenseCheckFinished. It is read directly when raising, so null
        /// means nobody is subscribed.
        /// </summary>
        private static EvaluationMonitor.LicenseCheckFinishedEventHandler m_LicenseCheckFinished;
        /// <summary>
        /// Raised once, at the start of the first CheckFinished. It fires before any other event,
        /// with no deferral and outside the lock.
        /// </summary>
        private static EvaluationMonitor.LicenseCheckFinishedEventHandler m_LicenseCheckFinishedHID;
        internal static event EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinished
        {
            add
            {
                // Lock-free add. Read the current list, build a combined list, and publish it with
                // CompareExchange only if the field still holds what was read. If another thread
                // changed the field in between, CompareExchange returns a different value and the
                // loop retries from it, so no concurrent subscription is lost. Every accessor
                // below follows this pattern.
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.m_LicenseCheckFinished;
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
                do
                {
                    licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                    EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)System.Delegate.Combine(licenseCheckFinishedEventHandler2, value);
                    licenseCheckFinishedEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.m_LicenseCheckFinished, value2, licenseCheckFinishedEventHandler2);
                }
                while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
            }
            remove
            {
                // Remove uses the same retry loop with Delegate.Remove. Removing a handler that
                // was never attached leaves the list unchanged.
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.m_LicenseCheckFinished;
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
                do
                {
                    licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                    EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)System.Delegate.Remove(licenseCheckFinishedEventHandler2, value);
                    licenseCheckFinishedEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.m_LicenseCheckFinished, value2, licenseCheckFinishedEventHandler2);
                }
                while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
            }
        }
        internal static event EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinishedHID
        {
            add
            {
                // Same loop on the separate HID backing field. Handlers added here are called only
                // by the first CheckFinished.
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.m_LicenseCheckFinishedHID;
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
                do
                {
                    licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                    EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)System.Delegate.Combine(licenseCheckFinishedEventHandler2, value);
                    licenseCheckFinishedEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.m_LicenseCheckFinishedHID, value2, licenseCheckFinishedEventHandler2);
                }
                while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
            }
            remove
            {
                // Same retry loop as the other removers, applied to the HID list.
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.m_LicenseCheckFinishedHID;
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
                do
                {
                    licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                    EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)System.Delegate.Remove(licenseCheckFinishedEventHandler2, value);
                    licenseCheckFinishedEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.m_LicenseCheckFinishedHID, value2, licenseCheckFinishedEventHandler2);
                }
                while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
            }
        }

        /// <summary>
        /// Misspelled and correctly spelled versions of each server timeout delegate exist side by
        /// side. The raising methods call both, so a handler attached under either spelling is
        /// notified.
        /// </summary>
        public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);

        public delegate void FlaotingLicenseServerTimeoutEventHandler();

        public delegate void FloatingLicenseServerConnectionTimeoutEventHandler(string connectionID);

        public delegate void FloatingLicenseServerTimeoutEventHandler();

        /// <summary>
        /// Backing field for LicenseExpired. LicenseExpiredCall raises it directly, or its polling
        /// timer does.
        /// </summary>
        private static EvaluationMonitor.LicenseExpiredEventHandler m_LicenseExpired;
        internal static event EvaluationMonitor.LicenseExpiredEventHandler LicenseExpired
        {
            add
            {
                // Same lock-free combine-and-swap loop, on m_LicenseExpired.
                EvaluationMonitor.LicenseExpiredEventHandler licenseExpiredEventHandler = EvaluationMonitor.m_LicenseExpired;
                EvaluationMonitor.LicenseExpiredEventHandler licenseExpiredEventHandler2;
                do
                {
                    licenseExpiredEventHandler2 = licenseExpiredEventHandler;
                    EvaluationMonitor.LicenseExpiredEventHandler value2 = (EvaluationMonitor.LicenseExpiredEventHandler)System.Delegate.Combine(licenseExpiredEventHandler2, value);
                    licenseExpiredEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.LicenseExpiredEventHandler>(ref EvaluationMonitor.m_LicenseExpired, value2, licenseExpiredEventHandler2);
                }
                while (licenseExpiredEventHandler != licenseExpiredEventHandler2);
            }
            remove
            {
                EvaluationMonitor.LicenseExpiredEventHandler licenseExpiredEventHandler = EvaluationMonitor.m_LicenseExpired;
                EvaluationMonitor.LicenseExpiredEventHandler licenseExpiredEventHandler2;
                do
                {
                    licenseExpiredEventHandler2 = licenseExpiredEventHandler;
                    EvaluationMonitor.LicenseExpiredEventHandler value2 = (EvaluationMonitor.LicenseExpiredEventHandler)System.Delegate.Remove(licenseExpiredEventHandler2, value);
                    licenseExpiredEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.LicenseExpiredEventHandler>(ref EvaluationMonitor.m_LicenseExpired, value2, licenseExpiredEventHandler2);
                }
                while (licenseExpiredEventHandler != licenseExpiredEventHandler2);
            }
        }
        /// <summary>
        /// One backing field per spelling. ServerTimeout() and CheckTimeoutStatus treat the timeout
        /// as subscribed if either field is non-null.
        /// </summary>
        private static EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler m_FlaotingServerTimeout;
        private static EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler m_FloatingServerTimeout;
        public static event EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout
        {
            add
            {
                // Same retry loop, on the misspelled field only. Subscribing here does not touch
                // m_FloatingServerTimeout.
                EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler = EvaluationMonitor.m_FlaotingServerTimeout;
                EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler2;
                do
                {
                    flaotingLicenseServerTimeoutEventHandler2 = flaotingLicenseServerTimeoutEventHandler;
                    EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler)System.Delegate.Combine(flaotingLicenseServerTimeoutEventHandler2, value);
                    flaotingLicenseServerTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor.m_FlaotingServerTimeout, value2, flaotingLicenseServerTimeoutEventHandler2);
                }
                while (flaotingLicenseServerTimeoutEventHandler != flaotingLicenseServerTimeoutEventHandler2);
            }
            remove
            {
                EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler = EvaluationMonitor.m_FlaotingServerTimeout;
                EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler2;
                do
                {
                    flaotingLicenseServerTimeoutEventHandler2 = flaotingLicenseServerTimeoutEventHandler;
                    EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler)System.Delegate.Remove(flaotingLicenseServerTimeoutEventHandler2, value);
                    flaotingLicenseServerTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor.m_FlaotingServerTimeout, value2, flaotingLicenseServerTimeoutEventHandler2);
                }
                while (flaotingLicenseServerTimeoutEventHandler != flaotingLicenseServerTimeoutEventHandler2);
            }
        }
        public static event EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler FloatingLicenseServerTimeout
        {
            add
            {
                // Same retry loop, on the correctly spelled field.
                EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler = EvaluationMonitor.m_FloatingServerTimeout;
                EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler2;
                do
                {
                    floatingLicenseServerTimeoutEventHandler2 = floatingLicenseServerTimeoutEventHandler;
                    EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler)System.Delegate.Combine(floatingLicenseServerTimeoutEventHandler2, value);
                    floatingLicenseServerTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor.m_FloatingServerTimeout, value2, floatingLicenseServerTimeoutEventHandler2);
                }
                while (floatingLicenseServerTimeoutEventHandler != floatingLicenseServerTimeoutEventHandler2);
            }
            remove
            {
                EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler = EvaluationMonitor.m_FloatingServerTimeout;
                EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler2;
                do
                {
                    floatingLicenseServerTimeoutEventHandler2 = floatingLicenseServerTimeoutEventHandler;
                    EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler)System.Delegate.Remove(floatingLicenseServerTimeoutEventHandler2, value);
                    floatingLicenseServerTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor.m_FloatingServerTimeout, value2, floatingLicenseServerTimeoutEventHandler2);
                }
                while (floatingLicenseServerTimeoutEventHandler != floatingLicenseServerTimeoutEventHandler2);
            }
        }
        /// <summary>
        /// Per-connection timeout handlers under the misspelled name. Only ServerTimeout(string)
        /// raises them.
        /// </summary>
        private static EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler m_FlaotingServerConnectionTimeout;
        public static event EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout
        {
            add
            {
                // Same combine-and-swap loop as the other adders.
                EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.m_FlaotingServerConnectionTimeout;
                EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
                do
                {
                    flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
                    EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler)System.Delegate.Combine(flaotingLicenseServerConnectionTimeoutEventHandler2, value);
                    flaotingLicenseServerConnectionTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.m_FlaotingServerConnectionTimeout, value2, flaotingLicenseServerConnectionTimeoutEventHandler2);
                }
                while (flaotingLicenseServerConnectionTimeoutEventHandler != flaotingLicenseServerConnectionTimeoutEventHandler2);
            }
            remove
            {
                EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.m_FlaotingServerConnectionTimeout;
                EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
                do
                {
                    flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
                    EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler)System.Delegate.Remove(flaotingLicenseServerConnectionTimeoutEventHandler2, value);
                    flaotingLicenseServerConnectionTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.m_FlaotingServerConnectionTimeout, value2, flaotingLicenseServerConnectionTimeoutEventHandler2);
                }
                while (flaotingLicenseServerConnectionTimeoutEventHandler != flaotingLicenseServerConnectionTimeoutEventHandler2);
            }
        }

        /// <summary>
        /// Correctly spelled counterpart of the per-connection event, raised alongside it.
        /// </summary>
        private static EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler m_FloatingServerConnectionTimeout;
        public static event EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler FloatingLicenseServerConnectionTimeout
        {
            add
            {
                // Same combine-and-swap loop, on m_FloatingServerConnectionTimeout.
                EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.m_FloatingServerConnectionTimeout;
                EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler2;
                do
                {
                    floatingLicenseServerConnectionTimeoutEventHandler2 = floatingLicenseServerConnectionTimeoutEventHandler;
                    EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler)System.Delegate.Combine(floatingLicenseServerConnectionTimeoutEventHandler2, value);
                    floatingLicenseServerConnectionTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.m_FloatingServerConnectionTimeout, value2, floatingLicenseServerConnectionTimeoutEventHandler2);
                }
                while (floatingLicenseServerConnectionTimeoutEventHandler != floatingLicenseServerConnectionTimeoutEventHandler2);
            }
            remove
            {
                EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.m_FloatingServerConnectionTimeout;
                EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler2;
                do
                {
                    floatingLicenseServerConnectionTimeoutEventHandler2 = floatingLicenseServerConnectionTimeoutEventHandler;
                    EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler)System.Delegate.Remove(floatingLicenseServerConnectionTimeoutEventHandler2, value);
                    floatingLicenseServerConnectionTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.m_FloatingServerConnectionTimeout, value2, floatingLicenseServerConnectionTimeoutEventHandler2);
                }
                while (floatingLicenseServerConnectionTimeoutEventHandler != floatingLicenseServerConnectionTimeoutEventHandler2);
            }
        }

        /// <summary>
        /// Raises both connection-timeout events with the given ID. It takes no lock and starts no
        /// timer, so if neither event has a handler at that moment the notice is lost. The two
        /// spellings are checked separately: with handlers on both, each runs once, the misspelled
        /// one first.
        /// </summary>
        internal static void ServerTimeout(string connectionID)
        {
            if (EvaluationMonitor.m_FlaotingServerConnectionTimeout != null)
            {
                EvaluationMonitor.m_FlaotingServerConnectionTimeout(connectionID);
            }
            if (EvaluationMonitor.m_FloatingServerConnectionTimeout != null)
            {
                EvaluationMonitor.m_FloatingServerConnectionTimeout(connectionID);
            }
        }

        /// <summary>
        /// Global timeout notice. If any handler is attached, a waiting poll timer is stopped and
        /// dropped, and both spellings are raised now. If none is attached, a timer is started
        /// unless one already runs, so repeated calls while nobody is subscribed still lead to a
        /// single later delivery.
        /// </summary>
        internal static void ServerTimeout()
        {
            lock (LicenseCore.LicenseValidator.SyncRoot)
            {
                if (EvaluationMonitor.m_FlaotingServerTimeout != null || EvaluationMonitor.m_FloatingServerTimeout != null)
                {
                    if (EvaluationMonitor.m_ServerTimeoutTimer != null)
                    {
                        // Change to Infinite stops further ticks. The timer is then only dropped,
                        // not disposed.
                        EvaluationMonitor.m_ServerTimeoutTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                        EvaluationMonitor.m_ServerTimeoutTimer = null;
                    }
                    if (EvaluationMonitor.m_FlaotingServerTimeout != null)
                    {
                        EvaluationMonitor.m_FlaotingServerTimeout();
                    }
                    if (EvaluationMonitor.m_FloatingServerTimeout != null)
                    {
                        EvaluationMonitor.m_FloatingServerTimeout();
                    }
                }
                else if (EvaluationMonitor.m_ServerTimeoutTimer == null)
                {
                    // First tick after 2000 ms, then one every 2000 ms, until a handler exists.
                    EvaluationMonitor.m_ServerTimeoutTimer = new System.Threading.Timer(new System.Threading.TimerCallback(EvaluationMonitor.CheckTimeoutStatus), null, 2000, 2000);
                }
            }
        }

        /// <summary>
        /// Timer tick for a deferred server timeout. It raises the events only if the timer field
        /// is still set. ServerTimeout's immediate path clears that field under the same lock, so a
        /// tick racing with it does nothing and the events are not raised twice.
        /// </summary>
        internal static void CheckTimeoutStatus(object state)
        {
            lock (LicenseCore.LicenseValidator.SyncRoot)
            {
                if (EvaluationMonitor.m_FlaotingServerTimeout != null || EvaluationMonitor.m_FloatingServerTimeout != null)
                {
                    if (EvaluationMonitor.m_ServerTimeoutTimer != null)
                    {
                        EvaluationMonitor.m_ServerTimeoutTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                        EvaluationMonitor.m_ServerTimeoutTimer = null;
                        if (EvaluationMonitor.m_FlaotingServerTimeout != null)
                        {
                            EvaluationMonitor.m_FlaotingServerTimeout();
                        }
                        if (EvaluationMonitor.m_FloatingServerTimeout != null)
                        {
                            EvaluationMonitor.m_FloatingServerTimeout();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the end of a validation run. The first call also raises LicenseCheckFinishedHID
        /// and invokes startup methods found by attribute. Every call then either raises
        /// LicenseCheckFinished now or defers it through a 2-second poll timer.
        /// </summary>
        internal static void CheckFinished()
        {
            if (!EvaluationMonitor.m_StartupMethodsInvoked)
            {
                // Set before the work below, so if the scan throws partway through, later calls do
                // not retry it.
                EvaluationMonitor.m_StartupMethodsInvoked = true;
                if (EvaluationMonitor.m_LicenseCheckFinishedHID != null)
                {
                    EvaluationMonitor.m_LicenseCheckFinishedHID();
                }
                // Two stored strings used as match keys: the full type name an attribute must
                // have, and the Feature value it must carry.
                string text = LicenseSupport.Utility.GetString(10584);
                string text2 = LicenseSupport.Utility.GetString(10664);
                // Any exception from the scan or from an invoked method is swallowed and ends the
                // whole scan, so methods not yet reached are skipped.
                try
                {
                    // Only the assembly that defines the validator is scanned.
                    Type[] types = typeof(LicenseCore.LicenseValidator).Assembly.GetTypes();
                    for (int i = 0; i < types.Length; i++)
                    {
                        object[] customAttributes = types[i].GetCustomAttributes(false);
                        bool flag = false;
                        for (int j = 0; j < customAttributes.Length; j++)
                        {
                            // Both tests must pass. The name test runs first, so attributes with
                            // any other type name are never cast.
                            if (customAttributes[j].GetType().FullName == text && ((ObfuscationAttribute)customAttributes[j]).Feature == text2)
                            {
                                flag = true;
                                break;
                            }
                        }
                        // Only marked types have their methods examined. GetMethods() with no
                        // flags returns public instance and static methods, including inherited
                        // ones.
                        if (flag)
                        {
                            MethodInfo[] methods = types[i].GetMethods();
                            foreach (MethodInfo methodInfo in methods)
                            {
                                customAttributes = methodInfo.GetCustomAttributes(false);
                                for (int j = 0; j < customAttributes.Length; j++)
                                {
                                    // There is no break here, so a method carrying two matching
                                    // attributes is invoked twice.
                                    if (customAttributes[j].GetType().FullName == text && ((ObfuscationAttribute)customAttributes[j]).Feature == text2)
                                    {
                                        // Called with no target and no arguments, which succeeds
                                        // only for parameterless static methods. Any other kind
                                        // throws, and the catch below ends the scan.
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
            // Either raise now, stopping and dropping any waiting poll timer, or start a timer
            // that polls for a handler. An existing timer is reused, so several runs that finish
            // before anyone subscribes produce one delivery, not one per run.
            lock (LicenseCore.LicenseValidator.SyncRoot)
            {
                if (EvaluationMonitor.m_LicenseCheckFinished != null)
                {
                    if (EvaluationMonitor.m_CheckFinishedTimer != null)
                    {
                        EvaluationMonitor.m_CheckFinishedTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                        EvaluationMonitor.m_CheckFinishedTimer = null;
                    }
                    EvaluationMonitor.m_LicenseCheckFinished();
                }
                else if (EvaluationMonitor.m_CheckFinishedTimer == null)
                {
                    // Ticks after 2000 ms and every 2000 ms after that, until CheckAsyncStatus
                    // finds a handler.
                    EvaluationMonitor.m_CheckFinishedTimer = new System.Threading.Timer(new System.Threading.TimerCallback(EvaluationMonitor.CheckAsyncStatus), null, 2000, 2000);
                }
            }
        }

        /// <summary>
        /// Poll tick that fires LicenseCheckFinished once a handler exists. It fires only if the
        /// timer field is still set, which stops it from repeating an immediate delivery made by
        /// CheckFinished under the same lock.
        /// </summary>
        internal static void CheckAsyncStatus(object state)
        {
            lock (LicenseCore.LicenseValidator.SyncRoot)
            {
                if (EvaluationMonitor.m_LicenseCheckFinished != null && EvaluationMonitor.m_CheckFinishedTimer != null)
                {
                    EvaluationMonitor.m_CheckFinishedTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                    EvaluationMonitor.m_CheckFinishedTimer = null;
                    EvaluationMonitor.m_LicenseCheckFinished();
                }
            }
        }

        /// <summary>
        /// Same immediate-or-deferred pattern as CheckFinished, applied to LicenseExpired and its
        /// own timer.
        /// </summary>
        internal static void LicenseExpiredCall()
        {
            lock (LicenseCore.LicenseValidator.SyncRoot)
            {
                if (EvaluationMonitor.m_LicenseExpired != null)
                {
                    if (EvaluationMonitor.m_LicenseExpiredTimer != null)
                    {
                        EvaluationMonitor.m_LicenseExpiredTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                        EvaluationMonitor.m_LicenseExpiredTimer = null;
                    }
                    EvaluationMonitor.m_LicenseExpired();
                }
                else if (EvaluationMonitor.m_LicenseExpiredTimer == null)
                {
                    // A second call made while this timer runs starts nothing new, so expiry is
                    // delivered once however often it is reported.
                    EvaluationMonitor.m_LicenseExpiredTimer = new System.Threading.Timer(new System.Threading.TimerCallback(EvaluationMonitor.LicenseExpiredCheckAsyncStatus), null, 2000, 2000);
                }
            }
        }

        /// <summary>
        /// Poll tick for a deferred LicenseExpired. A tick with no handler yet does nothing and
        /// leaves the timer running.
        /// </summary>
        internal static void LicenseExpiredCheckAsyncStatus(object state)
        {
            lock (LicenseCore.LicenseValidator.SyncRoot)
            {
                if (EvaluationMonitor.m_LicenseExpired != null && EvaluationMonitor.m_LicenseExpiredTimer != null)
                {
                    EvaluationMonitor.m_LicenseExpiredTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                    EvaluationMonitor.m_LicenseExpiredTimer = null;
                    EvaluationMonitor.m_LicenseExpired();
                }
            }
        }

        /// <summary>
        /// Validates lazily on first read, then returns the same static object. The lock is a
        /// reentrant Monitor, so a call that reaches this getter again on the same thread does not
        /// deadlock. That includes License_DeActivator, which reads it while already holding
        /// SyncRoot.
        /// </summary>
        public static License CurrentLicense
        {
            get
            {
                lock (LicenseCore.LicenseValidator.SyncRoot)
                {
                    if (!EvaluationMonitor.m_LicenseLoaded && !EvaluationMonitor.m_ValidationInProgress)
                    {
                        // Runs validation with the current LicenseManager context and this type.
                        // Its return value is not used; the getter returns m_CurrentLicense
                        // whatever the run produced.
                        new LicenseCore.LicenseValidator().Validate(LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, true, false, false, false, "", "", null, false, false, false);
                        // Ends the run with the usual check-finished notices.
                        EvaluationMonitor.CheckFinished();
                    }
                    return EvaluationMonitor.m_CurrentLicense;
                }
            }
        }

        public static void StoreLicenseAsResource(string license)
        {
            // Turns the license text into bytes with the validator's decoder and keeps the text,
            // so a companion text file is written too.
            EvaluationMonitor.StoreLicenseAsResource(LicenseCore.LicenseValidator.DecodeLicense(license), license);
        }

        public static void StoreLicenseAsResource(byte[] license)
        {
            // Binary form only. With null text, no text file is written.
            EvaluationMonitor.StoreLicenseAsResource(license, null);
        }

        /// <summary>
        /// Saves the license in up to three places. First, a copy goes into the LicenseManager
        /// context on a best-effort basis, and any failure there is ignored. Next, the bytes go to
        /// the primary path. If that write or the text-file write throws, the bytes go to the
        /// fallback path instead, and a failure there is ignored too.
        /// </summary>
        public static void StoreLicenseAsResource(byte[] license, string licenseText)
        {
            try
            {
                System.ComponentModel.LicenseContext currentContext = LicenseManager.CurrentContext;
                if (currentContext != null)
                {
                    // Stored as Base64 of the bytes, keyed by the ILLicenseModule type.
                    currentContext.SetSavedLicenseKey(typeof(ILLicenseModule), System.Convert.ToBase64String(license));
                }
            }
            catch
            {
            }
            // The file name stem comes from the same stored string as GetMasterKeyBytes, so the
            // primary, text and fallback paths all share that stem.
            string text = LicenseCore.LicenseValidator.GetLicenseFileBaseName(LicenseSupport.Utility.GetString(448));
            try
            {
                LicenseCore.LicenseValidator.WriteLicenseFile(LicenseCore.LicenseValidator.GetPrimaryLicensePath(text), license);
                if (licenseText != null)
                {
                    // Two lines: the license text, then the Base64 hash of the binary bytes it
                    // decodes to.
                    File.WriteAllLines(LicenseCore.LicenseValidator.GetLicenseTextPath(text), new string[]
                    {
                        licenseText,
                        System.Convert.ToBase64String(LicenseSupport.Utility.ComputeHash(license))
                    });
                }
            }
            catch (System.Exception)
            {
                // Also reached when the primary write succeeded but the text file failed, so the
                // bytes can end up at both paths.
                try
                {
                    LicenseCore.LicenseValidator.WriteLicenseFile(LicenseCore.LicenseValidator.GetFallbackLicensePath(text), license);
                }
                catch
                {
                }
            }
        }

        public static byte[] GetCurrentLicenseAsByteArray()
        {
            // Hands back the validator's license bytes; this class keeps none of its own.
            return LicenseCore.LicenseValidator.CurrentLicenseBytes;
        }

        /// <summary>
        /// If a file exists at the given path, its bytes are read and loaded. Otherwise the
        /// argument is treated as license text and passed as the ninth Validate argument. A path to
        /// a missing file therefore falls through to the text branch.
        /// </summary>
        public static void LoadLicense(string license)
        {
            if (System.IO.File.Exists(license))
            {
                EvaluationMonitor.LoadLicense(System.IO.File.ReadAllBytes(license));
            }
            else
            {
                lock (LicenseCore.LicenseValidator.SyncRoot)
                {
                    // Same flags as the byte overload; only the text slot is filled instead of the
                    // byte slot.
                    new LicenseCore.LicenseValidator().Validate(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", license, null, false, false, false);
                    EvaluationMonitor.CheckFinished();
                }
            }
        }

        /// <summary>
        /// Validates the given bytes under the lock, then runs CheckFinished. Unlike CurrentLicense
        /// it does not check m_LicenseLoaded, so it validates again on every call.
        /// </summary>
        public static void LoadLicense(byte[] license)
        {
            lock (LicenseCore.LicenseValidator.SyncRoot)
            {
                new LicenseCore.LicenseValidator().Validate(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", "", license, false, false, false);
                EvaluationMonitor.CheckFinished();
            }
        }
    }
}
