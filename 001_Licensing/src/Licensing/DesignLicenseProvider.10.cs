/*
 * Enforces trial limits for a licensed component. A verifier polls a licence server, and once no
 * matching reply has arrived within a grace period it marks the evaluation as expired.
 * Timer-driven checkers watch for expiry by a fixed date, by elapsed days and by run count, and
 * the date, day and run checkers write their usage state to two stores. The date, day and run
 * checkers all lock m_EventBroadcaster, and every checker uses the same UsageCounter rule to
 * decide whether an expired check acts. Acting means setting a status through EvaluationMonitor
 * and saving it at the active licence location. It can also show a message and, when
 * CloseApplication is set, disable the main window and terminate the process, with ExpiryWatchdog
 * as a delayed second kill.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using IntelliLock.Licensing;

namespace Licensing
{
    internal partial class DesignLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// The attribute names DesignLicenseProvider as the licence provider for this nested class.
        /// </summary>
        [LicenseProvider(typeof(DesignLicenseProvider))]
        private class LicenseValidator
        {
            /// <summary>
            /// Asks LicenseManager to validate the DesignLicenseProvider type.
            /// LicenseManager.Validate throws a LicenseException when no valid licence can be
            /// granted, so reaching the end of this method means validation passed.
            /// </summary>
            private void ValidateLicense()
            {
                LicenseManager.Validate(typeof(DesignLicenseProvider));
            }
        }

        /// <summary>
        /// Minimal License implementation that carries an owner object and a key string. LicenseKey
        /// hands back exactly the key given to the constructor.
        /// </summary>
        internal class PendingLicense : System.ComponentModel.License
        {
            /// <summary>
            /// Owner object passed to the constructor; it is kept but not read in this class.
            /// </summary>
            private readonly object statusWorker;

            /// <summary>
            /// Key string returned unchanged by LicenseKey.
            /// </summary>
            private readonly string _CreatorWorker;

            /// <summary>
            /// Extra object slot that any code in the assembly may set; this class never reads it.
            /// </summary>
            internal object m_ObjectWorker;

            /// <summary>
            /// Stores both arguments as given, with no null checks, so a null key makes LicenseKey
            /// return null.
            /// </summary>
            public PendingLicense(object owner, string key)
            {
                statusWorker = owner;
                _CreatorWorker = key;
            }

            public override string LicenseKey
            {
                get { return _CreatorWorker; }
            }

            /// <summary>
            /// Nothing to release, because the instance holds only two references and a settable
            /// field.
            /// </summary>
            public override void Dispose()
            {
            }
        }

        internal partial class LicenseVerifier
        {
            /// <summary>
            /// Timer-style callback. It sends a request to the licence server and refreshes
            /// mockWorker when the reply echoes this call's nonce and the _ServerWorker bytes. If
            /// the last good reply is older than facadeWorker seconds, it records a server-expired
            /// status, stops timers and calls HandleServerExpiry. A failed or rejected query does
            /// not return early; it falls through to the same timeout test.
            /// </summary>
            internal void CheckLicense(object state)
            {
                // When m_InfoWorker is set the whole check is skipped, including the timeout test,
                // so no expiry can be raised from here.
                if (m_InfoWorker)
                {
                    return;
                }

                // Opens the server client lazily on first use, and again whenever an earlier
                // failure left it null.
                if (m_StateWorker == null)
                {
                    OpenClient();
                }

                if (m_StateWorker != null)
                {
                    try
                    {
                        // The copy below takes 8 bytes from this array, so this relies on
                        // listenerWorker being an 8-byte value.
                        var array = BitConverter.GetBytes(listenerWorker);
                        // A fresh 8-byte nonce from the cryptographic generator on every call. The
                        // reply must carry it back, so a reply saved from an earlier call fails
                        // the comparison below.
                        using var random = RandomNumberGenerator.Create();
                        var array2 = new byte[8];
                        random.GetBytes(array2);
                        // Request layout: byte 0 is the request kind, bytes 1–8 are
                        // listenerWorker, bytes 9–16 the nonce, bytes 17–32 the 16 _ServerWorker
                        // bytes, then containerWorker. With a 20-byte containerWorker the request
                        // is 33 + 20 = 53 bytes.
                        var array3 = new byte[33 + containerWorker.Length];
                        // Only a boxed true selects kind 2; false, null or any other object gives
                        // kind 1.
                        if (state is bool && (bool)state)
                        {
                            array3[0] = 2;
                        }
                        else
                        {
                            array3[0] = 1;
                        }

                        Array.Copy(array, 0, array3, 1, 8);
                        Array.Copy(array2, 0, array3, 9, 8);
                        Array.Copy(_ServerWorker.ToByteArray(), 0, array3, 17, 16);
                        Array.Copy(containerWorker, 0, array3, 33, containerWorker.Length);
                        // Replies that are null or shorter than 8 bytes are ignored, so mockWorker
                        // keeps its old value.
                        var array4 = m_StateWorker.Query(array3, 13);
                        if (array4 != null && array4.Length >= 8)
                        {
                            var array5 = array4;
                            // Only a reply accepted by LicenseSettings.TryLoadLicense is parsed
                            // further.
                            if (LicenseSettings.TryLoadLicense(array5))
                            {
                                var stream = new MemoryStream(array5);
                                var binaryReader = new BinaryReader(stream);
                                stream.Position = 0;
                                // The reply starts with a 4-byte Int32 length, followed by that
                                // many bytes; everything after them becomes array7. Example: a
                                // 100-byte reply with prefix 40 gives 40 bytes here and 100 − 4 −
                                // 40 = 56 bytes in array7.
                                byte[] array6 = binaryReader.ReadBytes(binaryReader.ReadInt32());
                                byte[] array7 = binaryReader.ReadBytes((int)(stream.Length - 4 - array6.Length));
                                binaryReader.Close();
                                // The nonce is compared with offsets 0 and 0 over 8 bytes, and the
                                // _ServerWorker bytes with offsets 0 and 8 over 16 bytes. So
                                // array7 must begin with the nonce followed by the id.
                                if (BytesMatchAt(array2, array7, 0, 0, 8) && BytesMatchAt(_ServerWorker.ToByteArray(), array7, 0, 8, 16))
                                {
                                    // Time of the last confirmed reply; the grace-period test
                                    // below measures from it.
                                    mockWorker = DateTime.Now;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any failure in the exchange resets the connection. Close and reopen each
                        // have their own try, so a failure closing does not prevent reopening, and
                        // neither escapes the callback.
                        try
                        {
                            CloseClient();
                        }
                        catch
                        {
                        }

                        try
                        {
                            OpenClient();
                        }
                        catch
                        {
                        }
                    }
                }

                // Grace window. With facadeWorker = 300 and the last confirmation 240 seconds ago,
                // 240 ≤ 300 and the method returns; at 301 seconds it goes on to expire.
                if ((DateTime.Now - mockWorker).TotalSeconds <= facadeWorker)
                {
                    return;
                }

                // When TrialServerRequest is set, only the status field is assigned. Otherwise the
                // status is written to whichever licence location is active, HDD or external
                // assembly.
                if (IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().TrialServerRequest)
                {
                    // Status is set directly on the monitor; nothing is persisted on this branch.
                    IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().trialStatus =
                        LicenseStatus.EVALUATION_PROTECTION_EXPIRED_SERVER;
                }
                else
                {
                    // ComputeContext is queried separately for each location test, and a location
                    // that is neither HDD nor ExternalAssembly gets no write.
                    if (IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().ComputeContext() ==
                        LicenseLocation.HDD)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().VisitContext(
                            LicenseStatus.EVALUATION_PROTECTION_EXPIRED_SERVER);
                    }

                    if (IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().ComputeContext() ==
                        LicenseLocation.ExternalAssembly)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().PopContext(
                            LicenseStatus.EVALUATION_PROTECTION_EXPIRED_SERVER);
                    }
                }

                // The status is recorded first; then the timer is stopped, both ServerTimeout
                // overloads run, and HandleServerExpiry receives m_ParameterWorker.
                StopTimer();
                IntelliLock.Licensing.EvaluationMonitor.ServerTimeout(_InstanceWorker);
                IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();
                HandleServerExpiry(m_ParameterWorker);
            }

            /// <summary>
            /// The runtime runs this once, before any static member of LicenseVerifier is used, so
            /// the shared dictionary exists before lookups.
            /// </summary>
            static LicenseVerifier()
            {
                // Maps string keys to LicenseVerifier instances and is shared by all instances.
                _ParamsWorker = new Dictionary<string, LicenseVerifier>();
            }
        }

        /// <summary>
        /// Counter shared by reference with the expiry checkers. Each checker increments
        /// identifierWorker once when its own limit is first reached. When tokenAttr is set, a
        /// checker acts only once identifierWorker reaches clientWorker. Example: clientWorker = 2
        /// and one expired checker gives 2 ≤ 1 false, so nothing happens until a second checker
        /// holding the same counter expires.
        /// </summary>
        internal class UsageCounter
        {
            /// <summary>
            /// Threshold compared against identifierWorker when tokenAttr is true.
            /// </summary>
            internal int clientWorker;

            /// <summary>
            /// Number of checkers holding this counter that have reached their limit.
            /// </summary>
            internal int identifierWorker;
        }

        /// <summary>
        /// One-shot expiry handler driven by poolWorker. When it fires it applies the same counter
        /// rule, status updates, message and termination steps as the date, day and run checkers.
        /// </summary>
        private class ExpiryNotifier
        {
            /// <summary>
            /// Timer created outside this class; it is disposed both by OnExpired and by
            /// ReleaseTimer.
            /// </summary>
            internal Timer poolWorker;

            /// <summary>
            /// Makes this instance add to the shared counter at most once, however often OnExpired
            /// runs.
            /// </summary>
            private bool _TokenWorker;

            private readonly LicenseSettings m_FieldWorker;

            private readonly Assembly m_ComposerWorker;

            /// <summary>
            /// Static reference to the active notifier; ReleaseTimer clears it.
            /// </summary>
            internal static ExpiryNotifier proxyWorker;

            /// <summary>
            /// Must be assigned before the timer fires, because the increment in OnExpired sits
            /// outside the try block.
            /// </summary>
            internal UsageCounter wrapperWorker;

            public ExpiryNotifier(LicenseSettings settings, Assembly assembly)
            {
                m_ComposerWorker = assembly;
                m_FieldWorker = settings;
            }

            /// <summary>
            /// Disposes the timer if one exists and clears the static reference, so the notifier
            /// cannot fire again through its own timer.
            /// </summary>
            public void ReleaseTimer()
            {
                if (poolWorker != null)
                {
                    poolWorker.Dispose();
                }

                proxyWorker = null;
            }

            /// <summary>
            /// Disposes its own timer before anything else so it does not repeat. A failure there,
            /// for example a null timer, is ignored.
            /// </summary>
            internal void OnExpired(object state)
            {
                try
                {
                    poolWorker.Dispose();
                }
                catch
                {
                }

                if (!_TokenWorker)
                {
                    wrapperWorker.identifierWorker++;
                    _TokenWorker = true;
                }

                try
                {
                    // With tokenAttr true, the rule is clientWorker ≤ identifierWorker. With
                    // tokenAttr false, any count above zero qualifies, which the increment just
                    // above guarantees after the first call.
                    if (m_FieldWorker.tokenAttr && wrapperWorker.clientWorker <= wrapperWorker.identifierWorker ||
                        !m_FieldWorker.tokenAttr && wrapperWorker.identifierWorker > 0)
                    {
                        // The property pattern is false for a null settings object as well as for
                        // publisherAttr false, choosing the plain expired status.
                        if (m_FieldWorker is { publisherAttr: true })
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().CompareContext(
                                LicenseStatus.EVALUATION_PROTECTION_EXPIRED_DLLBLOCK);
                        }
                        else
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().CompareContext(
                                LicenseStatus.EVALUATION_PROTECTION_EXPIRED);
                        }

                        // The status just set (read back through PublishContext) is saved to
                        // whichever licence location is active.
                        if (IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().ComputeContext() ==
                            LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().VisitContext(
                                IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster()
                                    .PublishContext());
                        }

                        if (IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().ComputeContext() ==
                            LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().PopContext(
                                IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().PublishContext());
                        }

                        // indexerAttr controls whether m_RoleAttr is shown. Window locking and the
                        // watchdog are armed only together with a message.
                        if (m_FieldWorker.indexerAttr)
                        {
                            if (m_FieldWorker.CloseApplication)
                            {
                                // When rulesBroadcaster is set, the watchdog timer first fires
                                // after m_ExceptionBroadcaster milliseconds, then every 30000 ms.
                                // It is armed before ShowMessage, so its countdown runs regardless
                                // of how long that call takes.
                                if (rulesBroadcaster)
                                {
                                    ExpiryWatchdog.reponseWorker =
                                        new Timer(new ExpiryWatchdog().OnReminderElapsed, null, m_ExceptionBroadcaster,
                                            30000);
                                }

                                try
                                {
                                    // EnableWindow is a Win32 call, so it runs only on Windows.
                                    // Any error, such as a process without a main window, is
                                    // ignored.
                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                    {
                                        EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                    }
                                }
                                catch
                                {
                                }
                            }

                            ShowMessage(m_FieldWorker.m_RoleAttr);
                        }

                        // The expiry callback runs before any termination, so listeners are
                        // notified even when CloseApplication then ends the process with exit code
                        // 1.
                        IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                        if (m_FieldWorker.CloseApplication)
                        {
                            try
                            {
                                TerminateProcess(GetCurrentProcess(), 1);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Delayed termination. It is armed by the expiry paths and kills the process when its
        /// timer fires.
        /// </summary>
        private class ExpiryWatchdog
        {
            /// <summary>
            /// Static, so each arming overwrites the previous reference, and only the latest timer
            /// can be disposed through it.
            /// </summary>
            internal static Timer reponseWorker;

            /// <summary>
            /// Disposes the timer to stop the 30-second repeat, then terminates with exit code 1. A
            /// failure to terminate is ignored.
            /// </summary>
            internal void OnReminderElapsed(object state)
            {
                reponseWorker.Dispose();
                try
                {
                    TerminateProcess(GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Date-based expiry checker. Each tick it advances a stored last-seen time that never
        /// moves backwards, then compares that time with ExpirationDate.
        /// </summary>
        internal class ExpiryMessageTimer
        {
            /// <summary>
            /// Tick timer created outside the class; it is disposed on expiry and by StopAndReset.
            /// </summary>
            internal Timer m_ImporterWorker;

            /// <summary>
            /// Shared counter that decides whether this expiry acts, following the UsageCounter
            /// rule.
            /// </summary>
            internal UsageCounter m_InvocationWorker;

            /// <summary>
            /// Static reference to the active instance, cleared by StopAndReset.
            /// </summary>
            internal static ExpiryMessageTimer globalWorker;

            /// <summary>
            /// Usage state whose m_ProccesorPublisher holds the latest time seen; it is passed by
            /// ref to SaveUsageState.
            /// </summary>
            internal UsageState m_ProducerWorker;

            /// <summary>
            /// Ensures this instance adds to the shared counter at most once.
            /// </summary>
            private bool systemWorker;

            private readonly LicenseSettings m_IndexerWorker;

            /// <summary>
            /// Type handed to SaveUsageState with each store name.
            /// </summary>
            private readonly Type m_ManagerWorker;

            private readonly byte[] itemWorker;

            private readonly byte[] _RuleWorker;

            /// <summary>
            /// Names of the two stores the usage state is written to.
            /// </summary>
            private readonly string _IteratorWorker;

            private readonly string codeWorker;

            /// <summary>
            /// Each field ends up holding its argument exactly as passed, nulls included.
            /// </summary>
            public ExpiryMessageTimer(LicenseSettings settings, UsageState usageState, Type storageType,
                byte[] primaryKey, byte[] secondaryKey, string primaryStore, string secondaryStore)
            {
                itemWorker = new byte[0];
                _RuleWorker = new byte[0];
                _IteratorWorker = string.Empty;
                codeWorker = string.Empty;
                m_IndexerWorker = settings;
                m_ProducerWorker = usageState;
                m_ManagerWorker = storageType;
                itemWorker = primaryKey;
                _RuleWorker = secondaryKey;
                _IteratorWorker = primaryStore;
                codeWorker = secondaryStore;
            }

            /// <summary>
            /// Disposes the tick timer if present and clears the static reference.
            /// </summary>
            public void StopAndReset()
            {
                if (m_ImporterWorker != null)
                {
                    m_ImporterWorker.Dispose();
                }

                globalWorker = null;
            }

            internal void CheckExpiry(object state)
            {
                // This lock is also taken by the day and run checkers, so their updates to usage
                // state and the shared counter never interleave.
                lock (m_EventBroadcaster)
                {
                    // The stored time only moves forward. If the clock is set back from day 10 to
                    // day 5, the comparison is negative, day 10 stays stored, and the expiry test
                    // still uses day 10.
                    if (DateTime.Compare(DateTime.Now, m_ProducerWorker.m_ProccesorPublisher) >= 0)
                    {
                        m_ProducerWorker.m_ProccesorPublisher = DateTime.Now;
                        // Both stores receive the same state; the ref parameter lets
                        // SaveUsageState replace the struct or object held here.
                        SaveUsageState(ref m_ProducerWorker, m_ManagerWorker, _IteratorWorker);
                        SaveUsageState(ref m_ProducerWorker, m_ManagerWorker, codeWorker);
                    }

                    // Expires once the stored time reaches ExpirationDate, so the exact expiry
                    // instant already counts as expired.
                    if (m_ProducerWorker.m_ProccesorPublisher >= m_IndexerWorker.ExpirationDate)
                    {
                        if (!systemWorker)
                        {
                            m_InvocationWorker.identifierWorker++;
                            systemWorker = true;
                        }

                        if (m_IndexerWorker.tokenAttr &&
                            m_InvocationWorker.clientWorker <= m_InvocationWorker.identifierWorker ||
                            !m_IndexerWorker.tokenAttr && m_InvocationWorker.identifierWorker > 0)
                        {
                            try
                            {
                                if (m_IndexerWorker is { publisherAttr: true })
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().CompareContext(
                                        LicenseStatus.EVALUATION_PROTECTION_EXPIRED_DLLBLOCK);
                                }
                                else
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().CompareContext(
                                        LicenseStatus.EVALUATION_PROTECTION_EXPIRED);
                                }

                                if (IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().ComputeContext() ==
                                    LicenseLocation.HDD)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().VisitContext(
                                        IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster()
                                            .PublishContext());
                                }

                                if (IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().ComputeContext() ==
                                    LicenseLocation.ExternalAssembly)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().PopContext(
                                        IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().PublishContext());
                                }

                                // Stops further ticks before the message and possible termination.
                                m_ImporterWorker.Dispose();
                                if (m_IndexerWorker.m_InvocationAttr)
                                {
                                    // Message template from taskAttr. The token held in
                                    // EncodedStrings._PropertyPublisher becomes the expiration
                                    // date, and the one in m_ExporterPublisher the current time,
                                    // both formatted with the current culture.
                                    string value = m_IndexerWorker.taskAttr;
                                    value = value.Replace(EncodedStrings._PropertyPublisher,
                                        m_IndexerWorker.ExpirationDate.ToString());
                                    value = value.Replace(EncodedStrings.m_ExporterPublisher,
                                        DateTime.Now.ToString());
                                    if (m_IndexerWorker.CloseApplication)
                                    {
                                        if (rulesBroadcaster)
                                        {
                                            ExpiryWatchdog.reponseWorker =
                                                new Timer(new ExpiryWatchdog().OnReminderElapsed, null,
                                                    m_ExceptionBroadcaster, 30000);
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

                                    ShowMessage(value);
                                }

                                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                                if (m_IndexerWorker.CloseApplication)
                                {
                                    try
                                    {
                                        TerminateProcess(GetCurrentProcess(), 1);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Day-count expiry checker. It adds whole elapsed days to a stored counter, persists it,
        /// and expires when the counter goes over ExpirationDays.
        /// </summary>
        internal class DayCountTimer
        {
            internal static DayCountTimer bridgeWorker;

            internal Timer m_ResolverWorker;

            /// <summary>
            /// m_TagPublisher is the day count so far; interceptorPublisher is the reference time
            /// days are counted from.
            /// </summary>
            internal UsageState m_InitializerWorker;

            internal UsageCounter testWorker;

            private readonly LicenseSettings _TaskWorker;

            /// <summary>
            /// Ensures this instance adds to the shared counter at most once.
            /// </summary>
            private bool m_RegistryWorker;

            private readonly Type m_ErrorWorker;

            private readonly byte[] m_RoleWorker;

            private readonly byte[] threadWorker;

            private readonly string factoryWorker;

            private readonly string _IssuerWorker;

            public DayCountTimer(LicenseSettings settings, UsageState usageState, Type storageType,
                byte[] primaryKey, byte[] secondaryKey, string primaryStore, string secondaryStore)
            {
                m_RoleWorker = new byte[0];
                threadWorker = new byte[0];
                factoryWorker = string.Empty;
                _IssuerWorker = string.Empty;
                _TaskWorker = settings;
                m_InitializerWorker = usageState;
                m_ErrorWorker = storageType;
                m_RoleWorker = primaryKey;
                threadWorker = secondaryKey;
                factoryWorker = primaryStore;
                _IssuerWorker = secondaryStore;
            }

            /// <summary>
            /// Disposes the tick timer if present and clears the static reference.
            /// </summary>
            public void StopAndReset()
            {
                if (m_ResolverWorker != null)
                {
                    m_ResolverWorker.Dispose();
                }

                bridgeWorker = null;
            }

            internal void CheckElapsedDays(object state)
            {
                lock (m_EventBroadcaster)
                {
                    // True exactly when at least one whole day lies between now and the reference
                    // time, in either direction.
                    if (m_InitializerWorker.m_TagPublisher != m_InitializerWorker.m_TagPublisher +
                        Math.Abs(DateTime.Now.Subtract(m_InitializerWorker.interceptorPublisher).Days))
                    {
                        var now = DateTime.Now;
                        // Forward case. The counter gains the elapsed whole days, and the
                        // reference moves forward by the same amount so the partial day carries
                        // over. Example: reference day 0 08:00, now day 3 10:00 gives 3 days,
                        // counter +3, and a new reference of day 3 08:00.
                        if (DateTime.Now.CompareTo(m_InitializerWorker.interceptorPublisher) > 0)
                        {
                            int num = Math.Abs(DateTime.Now.Subtract(m_InitializerWorker.interceptorPublisher).Days);
                            m_InitializerWorker.m_TagPublisher += num;
                            if (num > 0)
                            {
                                m_InitializerWorker.interceptorPublisher =
                                    m_InitializerWorker.interceptorPublisher.AddDays(num);
                            }
                        }
                        else
                        {
                            // The clock is at least a day behind the reference. The reference is
                            // reset to now and the counter is left unchanged, so turning the clock
                            // back neither adds nor removes days.
                            m_InitializerWorker.interceptorPublisher = now;
                        }

                        // Reports the updated count to the monitor before it is saved to both
                        // stores.
                        IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster()
                            .OrderContext(m_InitializerWorker.m_TagPublisher);
                        SaveUsageState(ref m_InitializerWorker, m_ErrorWorker, factoryWorker);
                        SaveUsageState(ref m_InitializerWorker, m_ErrorWorker, _IssuerWorker);
                    }

                    // Day expiry needs the counter strictly above ExpirationDays, so a limit of 30 still
                    // allows day 30. Run expiry uses >= instead.
                    if (m_InitializerWorker.m_TagPublisher > _TaskWorker.ExpirationDays)
                    {
                        // First expiry of this instance increments the shared counter once.
                        if (!m_RegistryWorker)
                        {
                            testWorker.identifierWorker++;
                            m_RegistryWorker = true;
                        }

                        if (_TaskWorker.tokenAttr && testWorker.clientWorker <= testWorker.identifierWorker ||
                            !_TaskWorker.tokenAttr && testWorker.identifierWorker > 0)
                        {
                            try
                            {
                                if (_TaskWorker is { publisherAttr: true })
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().CompareContext(
                                        LicenseStatus.EVALUATION_PROTECTION_EXPIRED_DLLBLOCK);
                                }
                                else
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().CompareContext(
                                        LicenseStatus.EVALUATION_PROTECTION_EXPIRED);
                                }

                                if (IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().ComputeContext() ==
                                    LicenseLocation.HDD)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().VisitContext(
                                        IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster()
                                            .PublishContext());
                                }

                                if (IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().ComputeContext() ==
                                    LicenseLocation.ExternalAssembly)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().PopContext(
                                        IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().PublishContext());
                                }

                                // Stops further ticks before the message and possible termination.
                                m_ResolverWorker.Dispose();
                                if (_TaskWorker.importerAttr)
                                {
                                    // The counter is above ExpirationDays on this branch, so the
                                    // difference is negative and is clamped to 0. Example: limit
                                    // 30 and count 31 give −1, and 0 is shown.
                                    int num2 = _TaskWorker.ExpirationDays - m_InitializerWorker.m_TagPublisher;
                                    if (num2 < 0)
                                    {
                                        num2 = 0;
                                    }

                                    // Template from resolverAttr: its three tokens become the day
                                    // count, the limit and the remaining days.
                                    string value = _TaskWorker.resolverAttr;
                                    value = value.Replace(EncodedStrings.m_OrderPublisher,
                                        m_InitializerWorker.m_TagPublisher.ToString());
                                    value = value.Replace(EncodedStrings.m_PolicyPublisher,
                                        _TaskWorker.ExpirationDays.ToString());
                                    value = value.Replace(EncodedStrings._PagePublisher, num2.ToString());
                                    if (_TaskWorker.CloseApplication)
                                    {
                                        if (rulesBroadcaster)
                                        {
                                            ExpiryWatchdog.reponseWorker =
                                                new Timer(new ExpiryWatchdog().OnReminderElapsed, null,
                                                    m_ExceptionBroadcaster, 30000);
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

                                    ShowMessage(value);
                                }

                                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                                if (_TaskWorker.CloseApplication)
                                {
                                    try
                                    {
                                        TerminateProcess(GetCurrentProcess(), 1);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Run-count expiry checker. Each callback counts one run, persists the count to both
        /// stores, and expires once the count reaches Executions.
        /// </summary>
        internal class RunCountTimer
        {
            /// <summary>
            /// Timer created outside the class; it is disposed on expiry and by StopAndReset.
            /// </summary>
            internal Timer _PredicateWorker;

            internal static RunCountTimer candidateWorker;

            /// <summary>
            /// Usage state whose m_TestsPublisher is the run count.
            /// </summary>
            internal UsageState _EventWorker;

            internal UsageCounter stubWorker;

            /// <summary>
            /// Ensures this instance adds to the shared counter at most once.
            /// </summary>
            private bool valueWorker;

            private readonly Type _FilterWorker;

            private readonly byte[] structWorker;

            private readonly byte[] customerWorker;

            private readonly string valWorker;

            private readonly string m_DescriptorWorker;

            private readonly LicenseSettings baseWorker;

            /// <summary>
            /// Disposes the timer if present and clears the static reference.
            /// </summary>
            public void StopAndReset()
            {
                if (_PredicateWorker != null)
                {
                    _PredicateWorker.Dispose();
                }

                candidateWorker = null;
            }

            public RunCountTimer(LicenseSettings settings, UsageState usageState, Type storageType,
                byte[] primaryKey, byte[] secondaryKey, string primaryStore, string secondaryStore)
            {
                structWorker = new byte[0];
                customerWorker = new byte[0];
                valWorker = string.Empty;
                m_DescriptorWorker = string.Empty;
                baseWorker = settings;
                _EventWorker = usageState;
                _FilterWorker = storageType;
                structWorker = primaryKey;
                customerWorker = secondaryKey;
                valWorker = primaryStore;
                m_DescriptorWorker = secondaryStore;
            }

            /// <summary>
            /// Unlike the date and day checks, there is no condition before counting: every
            /// callback increments and saves the count.
            /// </summary>
            internal void CheckRunCount(object state)
            {
                lock (m_EventBroadcaster)
                {
                    // Increments happen under the shared lock, so two callbacks running at once
                    // cannot lose a count.
                    _EventWorker.m_TestsPublisher++;
                    IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster()
                        .ForgotContext(_EventWorker.m_TestsPublisher);
                    SaveUsageState(ref _EventWorker, _FilterWorker, valWorker);
                    SaveUsageState(ref _EventWorker, _FilterWorker, m_DescriptorWorker);
                    // Expires once the count reaches Executions. With a limit of 10 the tenth
                    // call expires, and the message shows 0 remaining.
                    if (_EventWorker.m_TestsPublisher >= baseWorker.Executions)
                    {
                        if (!valueWorker)
                        {
                            stubWorker.identifierWorker++;
                            valueWorker = true;
                        }

                        // Same UsageCounter rule as the other checkers: a threshold when tokenAttr
                        // is set, otherwise any expired checker.
                        if (baseWorker.tokenAttr && stubWorker.clientWorker <= stubWorker.identifierWorker ||
                            !baseWorker.tokenAttr && stubWorker.identifierWorker > 0)
                        {
                            if (baseWorker is { publisherAttr: true })
                            {
                                IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().CompareContext(
                                    LicenseStatus.EVALUATION_PROTECTION_EXPIRED_DLLBLOCK);
                            }
                            else
                            {
                                IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().CompareContext(
                                    LicenseStatus.EVALUATION_PROTECTION_EXPIRED);
                            }

                            if (IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().ComputeContext() ==
                                LicenseLocation.HDD)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().VisitContext(
                                    IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().PublishContext());
                            }

                            if (IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().ComputeContext() ==
                                LicenseLocation.ExternalAssembly)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().PopContext(
                                    IntelliLock.Licensing.EvaluationMonitor.ChangeBroadcaster().PublishContext());
                            }

                            // Stops further callbacks so the count does not keep rising after
                            // expiry.
                            _PredicateWorker.Dispose();
                            if (baseWorker.itemAttr)
                            {
                                // Remaining runs are clamped at zero. Example: limit 10 and count
                                // 12 give −2, and 0 is shown.
                                int num2 = baseWorker.Executions - _EventWorker.m_TestsPublisher;
                                if (num2 < 0)
                                {
                                    num2 = 0;
                                }

                                // Template from errorAttr: its three tokens become the run count,
                                // the limit and the remaining runs.
                                string value = baseWorker.errorAttr;
                                value = value.Replace(EncodedStrings.accountPublisher,
                                    _EventWorker.m_TestsPublisher.ToString());
                                value = value.Replace(EncodedStrings._ObserverPublisher,
                                    baseWorker.Executions.ToString());
                                value = value.Replace(EncodedStrings.m_MessagePublisher, num2.ToString());
                                if (baseWorker.CloseApplication)
                                {
                                    if (rulesBroadcaster)
                                    {
                                        ExpiryWatchdog.reponseWorker =
                                            new Timer(new ExpiryWatchdog().OnReminderElapsed, null, m_ExceptionBroadcaster,
                                                30000);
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

                                ShowMessage(value);
                            }

                            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                            // Termination comes after LicenseExpiredCall and any message, with
                            // exit code 1.
                            if (baseWorker.CloseApplication)
                            {
                                try
                                {
                                    TerminateProcess(GetCurrentProcess(), 1);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
        }

        internal partial class RsaKey : RSA
        {
            private const int _StrategyWorker = 1;

            private const int m_WriterWorker = 2;

            internal static byte[] m_ExpressionWorker;

            /// <summary>
            /// Key size in bytes, not bits.
            /// </summary>
            internal int _ConnectionWorker;

            internal BigNumber regWorker;

            internal BigNumber _ServiceWorker;

            internal BigNumber m_RepositoryWorker;

            internal BigNumber m_ProcessWorker;

            internal BigNumber m_TokenizerWorker;

            internal BigNumber _RulesWorker;

            internal BigNumber exceptionWorker;

            internal BigNumber _ProccesorWorker;

            public RsaKey()
            {
                // Default of 256 bytes, which is 2048 bits.
                _ConnectionWorker = 256;
            }

            public RsaKey(int keySize)
            {
                // Converts bits to bytes with integer division: 1024 gives 128, and 1030 also
                // gives 128 because the remainder is dropped.
                _ConnectionWorker = keySize / 8;
            }
        }
    }
}
