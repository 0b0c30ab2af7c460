/*
 * Holds the process-wide license object and the notification plumbing around license checks,
 * expiry and floating-server timeouts, all as static members. ChangeBroadcaster and LoadLicense
 * run DesignLicenseProvider.ValidateLicense under the shared
 * DesignLicenseProvider.m_EventBroadcaster lock and then call CheckFinished. Each notification is
 * raised at once when a handler is subscribed. Otherwise a 2-second polling timer is started; it
 * raises the notification as soon as someone subscribes and then stops itself. Subscriptions use
 * lock-free compare-and-swap loops, while raising events and handling timers happen under the
 * shared lock.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.IO;
using System.Reflection;
using StringResources;

using Microsoft.Win32;
using Licensing;

namespace IntelliLock.Licensing
{    
    /// <summary>
    /// Monitors the evaluation.
    /// </summary>
    class EvaluationMonitor
    {
        /// <summary>
        /// The single License instance returned by ChangeBroadcaster. Nothing in this class
        /// reassigns it, so every caller receives the same object.
        /// </summary>
        private static License license = new License();
        /// <summary>
        /// When either this flag or _DatabaseConfig is true, ChangeBroadcaster skips validation and
        /// returns the license as it stands.
        /// </summary>
        internal static bool m_ParameterConfig = false;

        internal static bool _DatabaseConfig = false;

        /// <summary>
        /// Pending-delivery timer for LicenseCheckFinished. It is non-null only while CheckFinished
        /// found no subscriber and is polling; CheckFinished or CheckAsyncStatus stops and clears
        /// it when delivering.
        /// </summary>
        internal static System.Threading.Timer _AdapterConfig = null;
        /// <summary>
        /// Pending-delivery timer for LicenseExpired. LicenseExpiredCall creates it, and whichever
        /// path delivers the event clears it.
        /// </summary>
        internal static System.Threading.Timer _InstanceConfig = null;        
        /// <summary>
        /// Pending-delivery timer shared by both whole-server timeout events. ServerTimeout()
        /// starts it, and either ServerTimeout() or CheckTimeoutStatus stops it.
        /// </summary>
        internal static System.Threading.Timer _InfoConfig = null;
        /// <summary>
        /// Backing delegates for the events below. Each event's add and remove accessors swap them
        /// atomically, and a null value means no subscriber.
        /// </summary>
        private static LicenseCheckFinishedEventHandler m_ClientConfig;
        private static LicenseCheckFinishedEventHandler m_IdentifierConfig;
        private static LicenseExpiredEventHandler m_ProxyConfig;
        private static FlaotingLicenseServerTimeoutEventHandler _PoolConfig;
        private static FloatingLicenseServerTimeoutEventHandler wrapperConfig;
        private static FlaotingLicenseServerConnectionTimeoutEventHandler tokenConfig;
        private static FloatingLicenseServerConnectionTimeoutEventHandler m_FieldConfig;
        /// <summary>
        /// Set by the first CheckFinished call so that the HID event and the attribute scan run
        /// once per process; later calls only deliver LicenseCheckFinished. It is read and set
        /// outside the lock.
        /// </summary>
        internal static bool _ComposerConfig = false;
        
        /// <summary>
        /// License Check Finish notify handler.
        /// </summary>
        internal delegate void LicenseCheckFinishedEventHandler();

        #region public Event LicenseCheckFinished...
        /// <summary>
        /// LicenseCheckFinished event.
        /// </summary>
        internal static event LicenseCheckFinishedEventHandler LicenseCheckFinished
        {
            // Lock-free subscribe: combine the new handler with a snapshot and publish the result
            // with CompareExchange. If another thread changed m_ClientConfig in between, the
            // exchange returns that newer value, the comparison with the snapshot fails, and the
            // loop retries on the fresh value, so no concurrent subscription is lost.
            add
            {
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.m_ClientConfig;
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
                do
                {
                    licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                    EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)System.Delegate.Combine(licenseCheckFinishedEventHandler2, value);
                    licenseCheckFinishedEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.m_ClientConfig, value2, licenseCheckFinishedEventHandler2);
                }
                while ((object)licenseCheckFinishedEventHandler != (object)licenseCheckFinishedEventHandler2);
            }
            // Removal mirrors add, using Delegate.Remove. Removing a handler that is not
            // subscribed leaves the list unchanged.
            remove
            {
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.m_ClientConfig;
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
                do
                {
                    licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                    EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)System.Delegate.Remove(licenseCheckFinishedEventHandler2, value);
                    licenseCheckFinishedEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.m_ClientConfig, value2, licenseCheckFinishedEventHandler2);
                }
                while ((object)licenseCheckFinishedEventHandler != (object)licenseCheckFinishedEventHandler2);
            }
        }
        #endregion

        /// <summary>
        /// Raised only at the start of the first CheckFinished call and never deferred. Unlike
        /// LicenseCheckFinished, a handler added after that call never sees it.
        /// </summary>
        internal static event LicenseCheckFinishedEventHandler LicenseCheckFinishedHID
        {
            add
            {
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.m_IdentifierConfig;
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
                do
                {
                    licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                    EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)System.Delegate.Combine(licenseCheckFinishedEventHandler2, value);
                    licenseCheckFinishedEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.m_IdentifierConfig, value2, licenseCheckFinishedEventHandler2);
                }
                while ((object)licenseCheckFinishedEventHandler != (object)licenseCheckFinishedEventHandler2);
            }
            remove
            {
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = EvaluationMonitor.m_IdentifierConfig;
                EvaluationMonitor.LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
                do
                {
                    licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                    EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)System.Delegate.Remove(licenseCheckFinishedEventHandler2, value);
                    licenseCheckFinishedEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.m_IdentifierConfig, value2, licenseCheckFinishedEventHandler2);
                }
                while ((object)licenseCheckFinishedEventHandler != (object)licenseCheckFinishedEventHandler2);
            }
        }
        /// <summary>
        /// License Expired notify handler.
        /// </summary>
        internal delegate void LicenseExpiredEventHandler();

        #region public Event LicenseExpired...
        /// <summary>
        /// LicenseExpired event.
        /// </summary>
        internal static event LicenseExpiredEventHandler LicenseExpired
        {
            // Uses the same compare-and-swap subscribe and unsubscribe loops as
            // LicenseCheckFinished, applied to m_ProxyConfig.
            add
            {
                EvaluationMonitor.LicenseExpiredEventHandler licenseExpiredEventHandler = EvaluationMonitor.m_ProxyConfig;
                EvaluationMonitor.LicenseExpiredEventHandler licenseExpiredEventHandler2;
                do
                {
                    licenseExpiredEventHandler2 = licenseExpiredEventHandler;
                    EvaluationMonitor.LicenseExpiredEventHandler value2 = (EvaluationMonitor.LicenseExpiredEventHandler)System.Delegate.Combine(licenseExpiredEventHandler2, value);
                    licenseExpiredEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.LicenseExpiredEventHandler>(ref EvaluationMonitor.m_ProxyConfig, value2, licenseExpiredEventHandler2);
                }
                while ((object)licenseExpiredEventHandler != (object)licenseExpiredEventHandler2);
            }
            remove
            {
                EvaluationMonitor.LicenseExpiredEventHandler licenseExpiredEventHandler = EvaluationMonitor.m_ProxyConfig;
                EvaluationMonitor.LicenseExpiredEventHandler licenseExpiredEventHandler2;
                do
                {
                    licenseExpiredEventHandler2 = licenseExpiredEventHandler;
                    EvaluationMonitor.LicenseExpiredEventHandler value2 = (EvaluationMonitor.LicenseExpiredEventHandler)System.Delegate.Remove(licenseExpiredEventHandler2, value);
                    licenseExpiredEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.LicenseExpiredEventHandler>(ref EvaluationMonitor.m_ProxyConfig, value2, licenseExpiredEventHandler2);
                }
                while ((object)licenseExpiredEventHandler != (object)licenseExpiredEventHandler2);
            }
        }
        #endregion

        /// <summary>
        /// Checks if the server timeout event should be thrown.
        /// </summary>
        internal static void ServerTimeout()
        {
            // With a subscriber to either spelling of the event, any pending poll timer is stopped
            // and both handler lists are raised now. Without one, a timer is armed so the timeout
            // is delivered later instead of lost.
            lock (DesignLicenseProvider.m_EventBroadcaster)
            {
                if (EvaluationMonitor._PoolConfig != null || EvaluationMonitor.wrapperConfig != null)
                {
                    if (EvaluationMonitor._InfoConfig != null)
                    {
                        // Change(-1, -1) sets both due time and period to Timeout.Infinite, which
                        // stops further ticks. Nulling the field lets a later timeout arm a new
                        // timer.
                        EvaluationMonitor._InfoConfig.Change(-1, -1);
                        EvaluationMonitor._InfoConfig = null;
                    }
                    if (EvaluationMonitor._PoolConfig != null)
                    {
                        EvaluationMonitor._PoolConfig();
                    }
                    if (EvaluationMonitor.wrapperConfig != null)
                    {
                        EvaluationMonitor.wrapperConfig();
                    }
                }
                else if (EvaluationMonitor._InfoConfig == null)
                {
                    // First tick after 2000 ms, then every 2000 ms. Because a timer is created
                    // only when the field is null, repeated timeouts while one is pending neither
                    // stack timers nor queue extra deliveries.
                    EvaluationMonitor._InfoConfig = new System.Threading.Timer(new System.Threading.TimerCallback(EvaluationMonitor.CheckTimeoutStatus), null, 2000, 2000);
                }
            }
        }
        #region public Event FlaotingLicenseServerTimeout...
        /// <summary>
        /// Flaoting license server timeout.
        /// </summary>
        public delegate void FlaotingLicenseServerTimeoutEventHandler();

        /// <summary>
        /// FlaotingLicenseServerTimeout event.
        /// </summary>
        public static event FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout
        {
            // The misspelled and the correctly spelled timeout events exist side by side and are
            // always raised together, so a handler subscribed to both runs twice per timeout.
            add
            {
                EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler = EvaluationMonitor._PoolConfig;
                EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler2;
                do
                {
                    flaotingLicenseServerTimeoutEventHandler2 = flaotingLicenseServerTimeoutEventHandler;
                    EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler)System.Delegate.Combine(flaotingLicenseServerTimeoutEventHandler2, value);
                    flaotingLicenseServerTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor._PoolConfig, value2, flaotingLicenseServerTimeoutEventHandler2);
                }
                while ((object)flaotingLicenseServerTimeoutEventHandler != (object)flaotingLicenseServerTimeoutEventHandler2);
            }
            remove
            {
                EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler = EvaluationMonitor._PoolConfig;
                EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler2;
                do
                {
                    flaotingLicenseServerTimeoutEventHandler2 = flaotingLicenseServerTimeoutEventHandler;
                    EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler)System.Delegate.Remove(flaotingLicenseServerTimeoutEventHandler2, value);
                    flaotingLicenseServerTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor._PoolConfig, value2, flaotingLicenseServerTimeoutEventHandler2);
                }
                while ((object)flaotingLicenseServerTimeoutEventHandler != (object)flaotingLicenseServerTimeoutEventHandler2);
            }
        }
        #endregion

        /// <summary>
        /// FloatingLicenseServerTimeout notify handler.
        /// </summary>
        public delegate void FloatingLicenseServerTimeoutEventHandler();

        #region public Event FloatingLicenseServerTimeout...
        /// <summary>
        /// FloatingLicenseServerTimeout event.
        /// </summary>
        public static event FloatingLicenseServerTimeoutEventHandler FloatingLicenseServerTimeout
        {
            add
            {
                EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler = EvaluationMonitor.wrapperConfig;
                EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler2;
                do
                {
                    floatingLicenseServerTimeoutEventHandler2 = floatingLicenseServerTimeoutEventHandler;
                    EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler)System.Delegate.Combine(floatingLicenseServerTimeoutEventHandler2, value);
                    floatingLicenseServerTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor.wrapperConfig, value2, floatingLicenseServerTimeoutEventHandler2);
                }
                while ((object)floatingLicenseServerTimeoutEventHandler != (object)floatingLicenseServerTimeoutEventHandler2);
            }
            remove
            {
                EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler = EvaluationMonitor.wrapperConfig;
                EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler floatingLicenseServerTimeoutEventHandler2;
                do
                {
                    floatingLicenseServerTimeoutEventHandler2 = floatingLicenseServerTimeoutEventHandler;
                    EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler)System.Delegate.Remove(floatingLicenseServerTimeoutEventHandler2, value);
                    floatingLicenseServerTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor.wrapperConfig, value2, floatingLicenseServerTimeoutEventHandler2);
                }
                while ((object)floatingLicenseServerTimeoutEventHandler != (object)floatingLicenseServerTimeoutEventHandler2);
            }
        }
        #endregion

        /// <summary>
        /// FlaotingLicenseServerConnectionTimeout notify handler.
        /// </summary>
        /// <param name="connectionID">connectionID.</param>
        public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);

        #region public Event FlaotingLicenseServerConnectionTimeout...
        /// <summary>
        /// FlaotingLicenseServerConnectionTimeout event.
        /// </summary>
        public static event FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout
        {
            // The connection-level events have no deferral: ServerTimeout(string) raises them
            // directly and without taking the lock.
            add
            {
                EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.tokenConfig;
                EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
                do
                {
                    flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
                    EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler)System.Delegate.Combine(flaotingLicenseServerConnectionTimeoutEventHandler2, value);
                    flaotingLicenseServerConnectionTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.tokenConfig, value2, flaotingLicenseServerConnectionTimeoutEventHandler2);
                }
                while ((object)flaotingLicenseServerConnectionTimeoutEventHandler != (object)flaotingLicenseServerConnectionTimeoutEventHandler2);
            }
            remove
            {
                EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.tokenConfig;
                EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
                do
                {
                    flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
                    EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler)System.Delegate.Remove(flaotingLicenseServerConnectionTimeoutEventHandler2, value);
                    flaotingLicenseServerConnectionTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.tokenConfig, value2, flaotingLicenseServerConnectionTimeoutEventHandler2);
                }
                while ((object)flaotingLicenseServerConnectionTimeoutEventHandler != (object)flaotingLicenseServerConnectionTimeoutEventHandler2);
            }
        }
        #endregion

        /// <summary>
        /// FloatingLicenseServerConnectionTimeout notify handler.
        /// </summary>
        /// <param name="connectionID">connectionID.</param>
        public delegate void FloatingLicenseServerConnectionTimeoutEventHandler(string connectionID);

        #region public Event FloatingLicenseServerConnectionTimeout...
        /// <summary>
        /// FloatingLicenseServerConnectionTimeout event.
        /// </summary>
        public static event FloatingLicenseServerConnectionTimeoutEventHandler FloatingLicenseServerConnectionTimeout
        {
            add
            {
                EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.m_FieldConfig;
                EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler2;
                do
                {
                    floatingLicenseServerConnectionTimeoutEventHandler2 = floatingLicenseServerConnectionTimeoutEventHandler;
                    EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler)System.Delegate.Combine(floatingLicenseServerConnectionTimeoutEventHandler2, value);
                    floatingLicenseServerConnectionTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.m_FieldConfig, value2, floatingLicenseServerConnectionTimeoutEventHandler2);
                }
                while ((object)floatingLicenseServerConnectionTimeoutEventHandler != (object)floatingLicenseServerConnectionTimeoutEventHandler2);
            }
            remove
            {
                EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler = EvaluationMonitor.m_FieldConfig;
                EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler floatingLicenseServerConnectionTimeoutEventHandler2;
                do
                {
                    floatingLicenseServerConnectionTimeoutEventHandler2 = floatingLicenseServerConnectionTimeoutEventHandler;
                    EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler)System.Delegate.Remove(floatingLicenseServerConnectionTimeoutEventHandler2, value);
                    floatingLicenseServerConnectionTimeoutEventHandler = System.Threading.Interlocked.CompareExchange<EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.m_FieldConfig, value2, floatingLicenseServerConnectionTimeoutEventHandler2);
                }
                while ((object)floatingLicenseServerConnectionTimeoutEventHandler != (object)floatingLicenseServerConnectionTimeoutEventHandler2);
            }
        }
        #endregion

        /// <summary>
        /// Checks if the server connetion timeout event should be thrown.
        /// </summary>
        /// <param name="connectionID">connectionID.</param>
        internal static void ServerTimeout(string connectionID)
        {
            // This runs outside the shared lock and arms no timer, so a connection timeout that
            // arrives while nobody is subscribed is dropped. Both handler lists receive the same
            // connectionID.
            if (EvaluationMonitor.tokenConfig != null)
            {
                EvaluationMonitor.tokenConfig(connectionID);
            }
            if (EvaluationMonitor.m_FieldConfig != null)
            {
                EvaluationMonitor.m_FieldConfig(connectionID);
            }
        }

        /// <summary>
        /// Check timeout status.
        /// </summary>
        /// <param name="state">state.</param>
        internal static void CheckTimeoutStatus(object state)
        {
            // Timer callback, run on a thread-pool thread. It delivers only if a subscriber exists
            // and this timer is still registered; a tick that races with ServerTimeout delivering
            // directly finds _InfoConfig null and does nothing.
            lock (DesignLicenseProvider.m_EventBroadcaster)
            {
                if (EvaluationMonitor._PoolConfig != null || EvaluationMonitor.wrapperConfig != null)
                {
                    if (EvaluationMonitor._InfoConfig != null)
                    {
                        EvaluationMonitor._InfoConfig.Change(-1, -1);
                        EvaluationMonitor._InfoConfig = null;
                        if (EvaluationMonitor._PoolConfig != null)
                        {
                            EvaluationMonitor._PoolConfig();
                        }
                        if (EvaluationMonitor.wrapperConfig != null)
                        {
                            EvaluationMonitor.wrapperConfig();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the LicenseCheckFinished event should be thrown.
        /// </summary>
        internal static void CheckFinished()
        {
            // The flag makes the HID event and the reflection scan one-shot. A second call skips
            // straight to the LicenseCheckFinished delivery below.
            if (!_ComposerConfig)
            {
                _ComposerConfig = true;

                if (EvaluationMonitor.m_IdentifierConfig != null)
                {
                    EvaluationMonitor.m_IdentifierConfig();
                }

                // Both strings come from the string table. Attributes are matched by their type's
                // full name, and their Feature value is compared against the second string.
                string attrName = StringTable.GetString(13034);
                string feature = StringTable.GetString(13114);

                // Any exception lands in the empty catch below and ends the scan for all remaining
                // types. This includes an exception from an invoked method, or one raised when a
                // matched method needs an instance or arguments.
                try
                {
                    // Every type in the DesignLicenseProvider assembly is examined, but only types
                    // that carry a matching attribute have their methods inspected.
                    Type[] types = typeof(DesignLicenseProvider).Assembly.GetTypes();
                    for (int i = 0; i < types.Length; i++)
                    {
                        Type type = types[i];
                        object[] attrs = type.GetCustomAttributes(false);
                        bool flag = false;

                        for (int l = 0; l < attrs.Length; l++)
                        {
                            object a = attrs[l];

                            if (a.GetType().FullName == attrName
                                && ((ObfuscationAttribute)a).Feature == feature)
                            {
                                flag = true;
                                break;
                            }
                        }

                        if (flag)
                        {
                            // GetMethods returns public methods, static and instance, including
                            // inherited ones. Each matching method is invoked with a null target
                            // and no arguments, so only static parameterless methods can run; a
                            // method carrying two matching attributes is invoked twice.
                            foreach (MethodInfo meths in type.GetMethods())
                            {
                                object[] mAttrs = meths.GetCustomAttributes(false);

                                for (int m = 0; m < mAttrs.Length; m++)
                                {
                                    object a = mAttrs[m];
                                    if (a.GetType().FullName == attrName
                                        && ((ObfuscationAttribute)a).Feature == feature)
                                    {
                                        meths.Invoke(null, new object[0]);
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
            // This part runs on every call. It delivers LicenseCheckFinished now if someone has
            // subscribed, cancelling any pending poll; otherwise it arms a single 2-second polling
            // timer served by CheckAsyncStatus.
            lock (DesignLicenseProvider.m_EventBroadcaster)
            {
                if (EvaluationMonitor.m_ClientConfig != null)
                {
                    if (EvaluationMonitor._AdapterConfig != null)
                    {
                        EvaluationMonitor._AdapterConfig.Change(-1, -1);
                        EvaluationMonitor._AdapterConfig = null;
                    }
                    EvaluationMonitor.m_ClientConfig();
                }
                else if (EvaluationMonitor._AdapterConfig == null)
                {
                    EvaluationMonitor._AdapterConfig = new System.Threading.Timer(new System.Threading.TimerCallback(EvaluationMonitor.CheckAsyncStatus), null, 2000, 2000);
                }
            }
        }

        /// <summary>
        /// Check async status.
        /// </summary>
        /// <param name="state">state.</param>
        internal static void CheckAsyncStatus(object state)
        {
            lock (DesignLicenseProvider.m_EventBroadcaster)
            {
                // Both checks are needed: a subscriber must now exist, and this timer must still
                // be the pending one. Otherwise CheckFinished has already delivered, and this tick
                // does nothing.
                if (EvaluationMonitor.m_ClientConfig != null && EvaluationMonitor._AdapterConfig != null)
                {
                    EvaluationMonitor._AdapterConfig.Change(-1, -1);
                    EvaluationMonitor._AdapterConfig = null;
                    EvaluationMonitor.m_ClientConfig();
                }
            }
        }

        /// <summary>
        /// Checks if the LicenseExpired event should be thrown.
        /// </summary>
        internal static void LicenseExpiredCall()
        {
            // Follows the same deliver-now-or-poll scheme as CheckFinished, using _InstanceConfig
            // and LicenseExpiredCheckAsyncStatus.
            lock (DesignLicenseProvider.m_EventBroadcaster)
            {
                if (EvaluationMonitor.m_ProxyConfig != null)
                {
                    if (EvaluationMonitor._InstanceConfig != null)
                    {
                        EvaluationMonitor._InstanceConfig.Change(-1, -1);
                        EvaluationMonitor._InstanceConfig = null;
                    }
                    EvaluationMonitor.m_ProxyConfig();
                }
                else if (EvaluationMonitor._InstanceConfig == null)
                {
                    // First tick after 2000 ms, then every 2000 ms until
                    // LicenseExpiredCheckAsyncStatus finds a subscriber.
                    EvaluationMonitor._InstanceConfig = new System.Threading.Timer(new System.Threading.TimerCallback(EvaluationMonitor.LicenseExpiredCheckAsyncStatus), null, 2000, 2000);
                }
            }
        }

        /// <summary>
        /// LicenseExpired check async status.
        /// </summary>
        /// <param name="state">state.</param>
        internal static void LicenseExpiredCheckAsyncStatus(object state)
        {
            lock(DesignLicenseProvider.m_EventBroadcaster)
            {
                // The timer is stopped and cleared before the handlers run, so each armed timer
                // delivers the event at most once.
                if (EvaluationMonitor.m_ProxyConfig != null && EvaluationMonitor._InstanceConfig != null)
                {
                    EvaluationMonitor._InstanceConfig.Change(-1, -1);
                    EvaluationMonitor._InstanceConfig = null;
                    EvaluationMonitor.m_ProxyConfig();
                }
            }
        }

        /// <summary>
        /// Gets the current commercial license.
        /// </summary>
        /// <returns>The current license.</returns>
        public static License ChangeBroadcaster()
        {
            // Unless one of the two flags is set, validation runs on every call with a new
            // provider and the current LicenseManager context. The event logic in CheckFinished
            // therefore also runs on every call.
            lock (DesignLicenseProvider.m_EventBroadcaster)
            {
                if (!m_ParameterConfig && !_DatabaseConfig)
                {
                    DesignLicenseProvider designLicenseProvider = new DesignLicenseProvider();

                    designLicenseProvider.ValidateLicense(LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, true, false, false, false, "", "", null, false, false, false);
                    EvaluationMonitor.CheckFinished();
                }
            }
            // The same License object is returned whether or not validation ran.
            return EvaluationMonitor.license;
        }

        /// <summary>
        /// Stores the license into resource.
        /// </summary>
        /// <param name="licenseKey">licenseKey.</param>
        /// <exception cref="System.Exception" />
        public static void StoreLicenseAsResource(string licenseKey)
        {
            // The one string is used twice: ReadFileBytes receives it as its argument, and the
            // called overload also stores it as the customer line of the machine file.
            EvaluationMonitor.StoreLicenseAsResource(DesignLicenseProvider.ReadFileBytes(licenseKey), licenseKey);
        }

        /// <summary>
        /// Stores the license into resource.
        /// </summary>
        /// <param name="license">license.</param>
        /// <exception cref="System.Exception" />
        public static void StoreLicenseAsResource(byte[] license)
        {
            // Passing null for customer means only the license bytes are written; no machine-path
            // file is created.
            EvaluationMonitor.StoreLicenseAsResource(license, null);
        }

        /// <summary>
        /// Stores the license into resource.
        /// </summary>
        /// <param name="license">license.</param>
        /// <param name="customer">customer.</param>
        /// <exception cref="System.Exception" />
        public static void StoreLicenseAsResource(byte[] license, string customer)
        {
            // Saving the Base64 key in the current LicenseContext, keyed to ILLicenseModule, is
            // best effort. Any failure is swallowed, and the file writes below still run.
            try
            {
                LicenseContext currentContext = LicenseManager.CurrentContext;

                if (currentContext != null)
                {
                    currentContext.SetSavedLicenseKey(typeof(ILLicenseModule), System.Convert.ToBase64String(license));
                }
            }
            catch
            {

            }

            // The directory name is the hex hash of string 2128, the same string whose bytes
            // GetMasterKeyBytes returns. The user, machine and temp paths are all built from this
            // one name.
            string licenseDirectory = DesignLicenseProvider.ToHexHash(StringTable.GetString(2128));

            try
            {
                DesignLicenseProvider.WriteFileBytes(DesignLicenseProvider.GetUserLicensePath(licenseDirectory), license);

                if (customer != null)
                {
                    // The machine file holds two lines: the customer string, then the Base64 form
                    // of StringTable.ComputeHash over the license bytes.
                    File.WriteAllLines(DesignLicenseProvider.GetMachineLicensePath(licenseDirectory), new string[] { customer, System.Convert.ToBase64String(StringTable.ComputeHash(license)) });
                }
            }
            catch (System.Exception)
            {
                // This is reached if either the user-path write or the machine-path write throws.
                // A failure on the machine file after a successful user write therefore still
                // writes another copy to the temp path. A failure there is ignored, and the method
                // returns normally.
                try
                {
                    DesignLicenseProvider.WriteFileBytes(DesignLicenseProvider.GetTempLicensePath(licenseDirectory), license);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Gets the current license as byte array.
        /// </summary>
        /// <returns>The current license as byte array.</returns>
        public static byte[] GetCurrentLicenseAsByteArray()
        {
            // Returns DesignLicenseProvider._DescriptorBroadcaster exactly as the provider last
            // stored it.
            return DesignLicenseProvider._DescriptorBroadcaster;
        }

        /// <summary>
        /// Loads the license file from specified path.
        /// </summary>
        /// <param name="licenseFilePath">License file path.</param>
        /// <exception cref="System.Exception" />
        public static void LoadLicense(string licenseFilePath)
        {
            // An existing file is read and validated as bytes through the other overload.
            // Otherwise the string is passed to ValidateLicense in its path slot, leaving the
            // provider to resolve it.
            if (File.Exists(licenseFilePath))
            {
                EvaluationMonitor.LoadLicense(File.ReadAllBytes(licenseFilePath));
            }
            else
            {
                lock (DesignLicenseProvider.m_EventBroadcaster)
                {
                    DesignLicenseProvider designLicenseProvider = new DesignLicenseProvider();

                    // Validation runs for type License_DeActivator with the fifth argument true,
                    // as in the byte overload.
                    designLicenseProvider.ValidateLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", licenseFilePath, null, false, false, false);
                    EvaluationMonitor.CheckFinished();
                }
            }
        }

        /// <summary>
        /// Loads the license as byte array.
        /// </summary>
        /// <param name="licenseData">License data.</param>
        /// <exception cref="System.Exception" />
        public static void LoadLicense(byte[] licenseData)
        {
            lock (DesignLicenseProvider.m_EventBroadcaster)
            {
                DesignLicenseProvider designLicenseProvider = new DesignLicenseProvider();

                // The bytes go in the data slot with empty strings in both string slots.
                // CheckFinished then runs inside the lock, so LicenseCheckFinished subscribers are
                // notified of the newly loaded license, or a poll timer is armed for them.
                designLicenseProvider.ValidateLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", "", licenseData, false, false, false);
                EvaluationMonitor.CheckFinished();
            }
        }
    }
}
