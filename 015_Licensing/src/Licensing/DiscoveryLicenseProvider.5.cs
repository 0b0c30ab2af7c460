/*
 * Enforces license limits through timer callbacks. A process-wide table holds server sessions;
 * each session keeps sending a request built from an id, a random nonce, a session GUID and
 * product bytes, and must keep getting accepted replies before its timeout runs out. Four watchers
 * check an expiry timer, a reminder date, a count of elapsed days and a count of uses. A watcher
 * that finds its limit passed bumps a shared ValidationCounters object once. When the counters
 * agree, it sets the license status, reports it to the stored location, may show a message and
 * disable the main window, and may end the process with exit code 1. Each watcher type has a
 * static slot for one instance, which ReleaseInstance clears after disposing that instance's
 * timer.
 */
namespace Licensing
{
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

    internal partial class DiscoveryLicenseProvider : LicenseProvider
    {
        internal partial class LicenseSession
        {
            /// <summary>
            /// Hands the session's settings to TokenRegistry.hArZ9jldPt; VerifyLicense calls this
            /// as its last step once a session's server contact has timed out.
            /// </summary>
            private static void UnregisterSettings(LicenseSettings settings)
            {
                TokenRegistry.hArZ9jldPt(settings);
            }

            /// <summary>
            /// Stops the timer of every registered session while holding the table lock, but leaves
            /// the sessions in the table, so NotifyAllSessions can still reach them afterwards.
            /// </summary>
            internal static void StopAllTimers()
            {
                // The session table doubles as the lock object for the helpers that walk or change
                // it under lock.
                lock (_AttrTokenizer)
                {
                    foreach (KeyValuePair<string, LicenseSession> entry in _AttrTokenizer)
                    {
                        entry.Value.StopTimer();
                    }
                }
            }

            /// <summary>
            /// Stops the timer of the session under key if one is registered; an unknown key does
            /// nothing, and the session stays in the table either way.
            /// </summary>
            internal static void StopSession(string key)
            {
                lock (_AttrTokenizer)
                {
                    if (_AttrTokenizer.ContainsKey(key))
                    {
                        _AttrTokenizer[key].StopTimer();
                    }
                }
            }

            /// <summary>
            /// Returns the number of registered sessions by reading the dictionary count directly.
            /// </summary>
            internal static int CountSessions()
            {
                return _AttrTokenizer.Count;
            }

            /// <summary>
            /// Calls OnRemoved on each session, then empties the table, all under the lock. Timers
            /// are not stopped here, so StopAllTimers is needed first if the timers must stop too.
            /// </summary>
            internal static void RemoveAllSessions()
            {
                lock (_AttrTokenizer)
                {
                    foreach (KeyValuePair<string, LicenseSession> entry in _AttrTokenizer)
                    {
                        entry.Value.OnRemoved();
                    }
                    // Clear runs only after the loop, because changing a Dictionary during foreach
                    // makes its enumerator throw.
                    _AttrTokenizer.Clear();
                }
            }

            /// <summary>
            /// Removes one session after calling its OnRemoved; an unknown key is ignored instead
            /// of throwing.
            /// </summary>
            internal static void RemoveSession(string key)
            {
                lock (_AttrTokenizer)
                {
                    if (_AttrTokenizer.ContainsKey(key))
                    {
                        _AttrTokenizer[key].OnRemoved();
                        _AttrTokenizer.Remove(key);
                    }
                }
            }

            /// <summary>
            /// Empties the table without calling OnRemoved or stopping any timer, unlike
            /// RemoveAllSessions.
            /// </summary>
            internal static void ForgetAllSessions()
            {
                lock (_AttrTokenizer)
                {
                    _AttrTokenizer.Clear();
                }
            }

            /// <summary>
            /// Registers a session with Dictionary.Add, which throws ArgumentException if the key
            /// is already present, so each key holds at most one session.
            /// </summary>
            internal static void AddSession(string key, LicenseSession session)
            {
                _AttrTokenizer.Add(key, session);
            }

            /// <summary>
            /// Stores the request inputs, settings and cipher, and gives the session a fresh GUID
            /// string that VerifyLicense later passes to EvaluationMonitor.ServerTimeout. It also
            /// starts the last-contact clock at now, so a session that never gets an accepted reply
            /// times out timeoutSeconds after construction.
            /// </summary>
            internal LicenseSession(ulong id, byte[] productData, Guid sessionGuid, int timeoutSeconds, string name, int mode, LicenseSettings settings, LicenseCipher cipher)
            {
                {
                    m_ReaderTokenizer = Guid.NewGuid().ToString();
                    objectTokenizer = id;
                    m_ProductTokenizer = productData;
                    _PrinterTokenizer = sessionGuid;
                    errorTokenizer = timeoutSeconds;
                    structTokenizer = name;
                    _ManagerTokenizer = mode;
                    _ExporterTokenizer = settings;
                    writerTokenizer = cipher;
                    _ConfigTokenizer = DateTime.Now;
                }
            }

            /// <summary>
            /// Halts and disposes the session timer. Change(-1, -1) cancels further callbacks
            /// before Dispose, and any exception is swallowed. Once this succeeds the field is
            /// null, so a later call does nothing.
            /// </summary>
            public void StopTimer()
            {
                if (_PoolTokenizer != null)
                {
                    try
                    {
                        _PoolTokenizer.Change(-1, -1);
                        _PoolTokenizer.Dispose();
                        _PoolTokenizer = null;
                    }
                    catch
                    {
                    }
                }
            }

            internal void OnRemoved()
            {
            }

            internal void ResetState()
            {
            }

            /// <summary>
            /// Runs VerifyLicense on every registered session under the table lock, passing state
            /// through; a state of boolean true makes each request start with marker byte 2 instead
            /// of 1.
            /// </summary>
            internal static void NotifyAllSessions(object state)
            {
                lock (_AttrTokenizer)
                {
                    foreach (KeyValuePair<string, LicenseSession> entry in _AttrTokenizer)
                    {
                        entry.Value.VerifyLicense(state);
                    }
                }
            }

            /// <summary>
            /// Same as NotifyAllSessions but for one key; an unknown key does nothing.
            /// </summary>
            internal static void NotifySession(object state, string key)
            {
                lock (_AttrTokenizer)
                {
                    if (_AttrTokenizer.ContainsKey(key))
                    {
                        _AttrTokenizer[key].VerifyLicense(state);
                    }
                }
            }

            /// <summary>
            /// Sends one request through the session cipher and refreshes the last-contact time
            /// only when the reply passes every check. Whatever the outcome, it then compares the
            /// time since last contact with the timeout. If the timeout is exceeded, it marks the
            /// status ServerTokenInvalid and tears the session down.
            /// </summary>
            internal void VerifyLicense(object state)
            {
                // With this flag set the method returns before any request and before the timeout
                // check, so the session cannot time out.
                if (m_MockTokenizer)
                {
                    return;
                }
                // ResetState has an empty body, so with no cipher no request is sent and only the
                // timeout check below runs.
                if (writerTokenizer == null)
                {
                    ResetState();
                }
                if (writerTokenizer != null)
                {
                    try
                    {
                        // BitConverter uses the machine byte order, so the 8 id bytes follow the
                        // platform's endianness.
                        byte[] idBytes = BitConverter.GetBytes(objectTokenizer);
                        // A fresh 8-byte random nonce is made per call and later passed with the
                        // reply payload to hnyeFRYpqd, so each reply is tested against this call's
                        // own random bytes.
                        RandomNumberGenerator random = RandomNumberGenerator.Create();
                        byte[] nonce = new byte[8];
                        random.GetBytes(nonce);
                        // Layout: byte 0 is the marker, bytes 1-8 the id, 9-16 the nonce, 17-32
                        // the session GUID, and the product data starts at offset 33. With 10
                        // product bytes the request is 43 bytes long.
                        byte[] request = new byte[33 + m_ProductTokenizer.Length];
                        // Only a boxed boolean true selects marker 2; null, false or any other
                        // object gives 1.
                        if (state is bool && (bool)state)
                            request[0] = 2;
                        else
                            request[0] = 1;
                        Array.Copy(idBytes, 0, request, 1, 8);
                        Array.Copy(nonce, 0, request, 9, 8);
                        Array.Copy(_PrinterTokenizer.ToByteArray(), 0, request, 17, 16);
                        Array.Copy(m_ProductTokenizer, 0, request, 33, m_ProductTokenizer.Length);
                        byte[] response = writerTokenizer.l4B0AsXQcT(request, 13);
                        // A null reply or one shorter than 8 bytes is ignored, so the last-contact
                        // time keeps its old value and the timeout check below decides.
                        if (response != null && response.Length >= 8)
                        {
                            byte[] reply = response;
                            // The whole reply must pass LicenseSettings.ValidateLicenseKey before
                            // it is parsed at all.
                            if (LicenseSettings.ValidateLicenseKey(reply))
                            {
                                MemoryStream stream = new MemoryStream(reply);
                                BinaryReader reader = new BinaryReader(stream);
                                stream.Position = 0;
                                // Reply format: a 4-byte little-endian length, that many signature
                                // bytes, then the payload filling the rest. For example, a
                                // 100-byte reply with length 64 yields a 32-byte payload (100 - 4
                                // - 64).
                                byte[] signature = reader.ReadBytes(reader.ReadInt32());
                                byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
                                reader.Close();
                                // hnyeFRYpqd is called with the nonce and 0, 0, 8, and then with
                                // the GUID bytes and 0, 8, 16. The last-contact time moves to now
                                // only if both calls return true.
                                if (hnyeFRYpqd(nonce, payload, 0, 0, 8) && hnyeFRYpqd(_PrinterTokenizer.ToByteArray(), payload, 0, 8, 16))
                                {
                                    _ConfigTokenizer = DateTime.Now;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any failure in building, sending or parsing runs OnRemoved and then
                        // ResetState, each in its own try so neither can escape, and control falls
                        // through to the timeout check.
                        try
                        {
                            OnRemoved();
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
                // Compares the seconds since the last accepted reply with the timeout. With a
                // timeout of 300, a reply 301 seconds ago trips it, while one exactly 300 seconds
                // ago does not.
                if ((DateTime.Now - _ConfigTokenizer).TotalSeconds > errorTokenizer)
                {
                    // With _PoolProxy set, the status is only written to m_ObjectProxy. Otherwise
                    // it goes to RateSetter or RestartSetter depending on whether StopSetter
                    // reports HDD or ExternalAssembly; any other location gets neither.
                    if (EvaluationMonitor.CustomizeAccount()._PoolProxy)
                    {
                        EvaluationMonitor.CustomizeAccount().m_ObjectProxy = LicenseStatus.ServerTokenInvalid;
                    }
                    else
                    {
                        if (EvaluationMonitor.CustomizeAccount().StopSetter() == LicenseLocation.HDD)
                        {
                            EvaluationMonitor.CustomizeAccount().RateSetter(LicenseStatus.ServerTokenInvalid);
                        }
                        if (EvaluationMonitor.CustomizeAccount().StopSetter() == LicenseLocation.ExternalAssembly)
                        {
                            EvaluationMonitor.CustomizeAccount().RestartSetter(LicenseStatus.ServerTokenInvalid);
                        }
                    }
                    // After the status is set, the timer is stopped so this callback does not
                    // repeat. Both ServerTimeout overloads are called, the one with this session's
                    // GUID string first, and the settings are unregistered; the session itself
                    // stays in the table.
                    StopTimer();
                    EvaluationMonitor.ServerTimeout(m_ReaderTokenizer);
                    EvaluationMonitor.ServerTimeout();
                    UnregisterSettings(_ExporterTokenizer);
                }
            }

            /// <summary>
            /// Creates the shared session table once, before any static helper can use it.
            /// </summary>
            static LicenseSession()
            {
                {
                    _AttrTokenizer = new Dictionary<string, LicenseSession>();
                }
            }
        }

        /// <summary>
        /// Shared tally deciding when an exceeded limit is acted on. tokenTokenizer counts watchers
        /// that have found their limit passed, and clientTokenizer is the threshold compared
        /// against it when the settings' producerWorker flag is set.
        /// </summary>
        private class ValidationCounters
        {
            internal int clientTokenizer;
            /// <summary>
            /// Each watcher increments this at most once, guarded by its own boolean, so it counts
            /// watchers rather than ticks.
            /// </summary>
            internal int tokenTokenizer;

            public ValidationCounters()
            {
                {
                }
            }
        }

        /// <summary>
        /// Acts when its timer fires: the firing itself counts as the limit being passed, with no
        /// stored value to compare and no lock taken.
        /// </summary>
        private class ExpiryWatcher
        {
            internal static ExpiryWatcher _IndexerTokenizer;

            internal Timer _FactoryTokenizer;
            /// <summary>
            /// Shared counters; the constructor does not set this, so it must be assigned before
            /// the timer fires.
            /// </summary>
            internal ValidationCounters m_ProccesorTokenizer;
            /// <summary>
            /// Keeps this watcher from adding to the shared count more than once.
            /// </summary>
            private bool m_DescriptorTokenizer;
            private LicenseSettings fieldTokenizer;
            private Assembly m_SpecificationTokenizer;

            public ExpiryWatcher(LicenseSettings settings, Assembly assembly)
            {
                {
                    m_SpecificationTokenizer = assembly;
                    fieldTokenizer = settings;
                }
            }

            /// <summary>
            /// Disposes the timer if one is set and clears the static instance slot.
            /// </summary>
            public void ReleaseInstance()
            {
                if (_FactoryTokenizer != null)
                {
                    _FactoryTokenizer.Dispose();
                }
                _IndexerTokenizer = null;
            }

            /// <summary>
            /// Disposes its own timer first so it fires no more, then counts itself once. When the
            /// counters agree, it runs the expiry sequence: status, location report, optional
            /// message with window disabling, the LicenseExpiredCall notification and optional
            /// termination.
            /// </summary>
            internal void OnExpiryElapsed(object state)
            {
                try
                {
                    // Any disposal error is ignored so the check below still runs.
                    _FactoryTokenizer.Dispose();
                }
                catch
                {
                }
                if (!m_DescriptorTokenizer)
                {
                    m_ProccesorTokenizer.tokenTokenizer++;
                    m_DescriptorTokenizer = true;
                }
                try
                {
                    // With producerWorker set, action waits until the number of watchers past
                    // their limit reaches clientTokenizer. With a threshold of 2, the first
                    // watcher only counts (2 <= 1 is false) and the second acts; without the flag,
                    // any single watcher acts.
                    if ((fieldTokenizer.producerWorker && m_ProccesorTokenizer.clientTokenizer <= m_ProccesorTokenizer.tokenTokenizer) || (!fieldTokenizer.producerWorker && m_ProccesorTokenizer.tokenTokenizer > 0))
                    {
                        // _PrototypeWorker chooses MissingInjectedData over Expired as the status.
                        if (fieldTokenizer != null && fieldTokenizer._PrototypeWorker)
                        {
                            EvaluationMonitor.CustomizeAccount().DisableSetter(LicenseStatus.MissingInjectedData);
                        }
                        else
                        {
                            EvaluationMonitor.CustomizeAccount().DisableSetter(LicenseStatus.Expired);
                        }
                        // The status from CompareSetter goes to whichever store StopSetter names;
                        // HDD and ExternalAssembly are handled, and any other location gets no
                        // write.
                        if (EvaluationMonitor.CustomizeAccount().StopSetter() == LicenseLocation.HDD)
                        {
                            EvaluationMonitor.CustomizeAccount().RateSetter(EvaluationMonitor.CustomizeAccount().CompareSetter());
                        }
                        if (EvaluationMonitor.CustomizeAccount().StopSetter() == LicenseLocation.ExternalAssembly)
                        {
                            EvaluationMonitor.CustomizeAccount().RestartSetter(EvaluationMonitor.CustomizeAccount().CompareSetter());
                        }
                        // m_ComparatorWorker gates the message; tagWorker additionally arms the
                        // backup timer and disables the main window before the message appears.
                        if (fieldTokenizer.m_ComparatorWorker)
                        {
                            if (fieldTokenizer.tagWorker)
                            {
                                if (_FactoryAccount)
                                {
                                    // Backup termination: after _ProccesorAccount milliseconds,
                                    // ExpiryTimerHandler calls LicenseExpiredCall and ends the
                                    // process, independently of whether ShowMessage has returned.
                                    ExpiryTimerHandler.m_BridgeTokenizer = new Timer(new ExpiryTimerHandler().OnTimerElapsed, null, _ProccesorAccount, 30000);
                                }
                                try
                                {
                                    // EnableWindow is a Windows API, so it is only attempted
                                    // there, and any exception from it is swallowed.
                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                    {
                                        EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                    }
                                }
                                catch
                                {
                                }
                            }
                            ShowMessage(fieldTokenizer._AccountTokenizer);
                        }
                        // The expiry notification runs whether or not a message was shown, and
                        // before any termination.
                        EvaluationMonitor.LicenseExpiredCall();
                        if (fieldTokenizer.tagWorker)
                        {
                            try
                            {
                                // tagWorker makes expiry fatal: the process ends here with exit
                                // code 1, so nothing after this call runs in that case.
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
        /// Delayed termination used by all watchers. Its static timer is created with a 30000 ms
        /// period, but the callback disposes it on the first run, so it fires once.
        /// </summary>
        private class ExpiryTimerHandler
        {
            /// <summary>
            /// Holds the most recently armed timer so the callback can dispose it.
            /// </summary>
            internal static Timer m_BridgeTokenizer;

            public ExpiryTimerHandler()
            {
                {
                }
            }

            internal void OnTimerElapsed(object state)
            {
                {
                    m_BridgeTokenizer.Dispose();
                    // Same final steps as the watchers: notify expiry, then end the process with
                    // exit code 1.
                    EvaluationMonitor.LicenseExpiredCall();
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

        /// <summary>
        /// Compares a stored date with the settings' advisorWorker on each tick and acts once that
        /// date is reached, sharing the counters and the expiry sequence with the other watchers.
        /// </summary>
        private class ReminderWatcher
        {
            internal static ReminderWatcher _IssuerTokenizer;

            internal Timer regTokenizer;
            internal ValidationCounters m_MerchantTokenizer;
            private bool m_InvocationTokenizer;
            private LicenseSettings wrapperTokenizer;
            /// <summary>
            /// Stored record whose m_ReaderWorker date only moves forward within this class.
            /// </summary>
            private a2utw5sJdmV9gXsiby consumerTokenizer;
            private Type _ParserTokenizer;
            private byte[] serviceTokenizer;
            private byte[] _UtilsTokenizer;

            public ReminderWatcher(LicenseSettings settings, a2utw5sJdmV9gXsiby data, Type dataType, byte[] firstKey, byte[] secondKey)
            {
                {
                    serviceTokenizer = new byte[0];
                    _UtilsTokenizer = new byte[0];
                    wrapperTokenizer = settings;
                    consumerTokenizer = data;
                    _ParserTokenizer = dataType;
                    serviceTokenizer = firstKey;
                    _UtilsTokenizer = secondKey;
                }
            }

            public void ReleaseInstance()
            {
                if (regTokenizer != null)
                {
                    regTokenizer.Dispose();
                }
                _IssuerTokenizer = null;
            }

            /// <summary>
            /// Runs under publisherAccount, the lock shared with DaysElapsedWatcher and
            /// UsageCounterWatcher, so their record updates and w08ewROOFj calls do not overlap.
            /// </summary>
            internal void OnReminderTick(object state)
            {
                lock (publisherAccount)
                {
                    // The stored date is raised to now only when the clock is at or past it. If
                    // the clock has been set back, the stored date is kept, so turning the clock
                    // back does not move the reminder further away.
                    if (DateTime.Compare(DateTime.Now, consumerTokenizer.m_ReaderWorker) >= 0)
                    {
                        consumerTokenizer.m_ReaderWorker = DateTime.Now;
                        w08ewROOFj(ref consumerTokenizer, _ParserTokenizer, true, null);
                    }
                    // Reached when the stored date is at or after advisorWorker, equality
                    // included.
                    if (consumerTokenizer.m_ReaderWorker >= wrapperTokenizer.advisorWorker)
                    {
                        if (!m_InvocationTokenizer)
                        {
                            m_MerchantTokenizer.tokenTokenizer++;
                            m_InvocationTokenizer = true;
                        }
                        // Same threshold rule as in ExpiryWatcher.
                        if ((wrapperTokenizer.producerWorker && m_MerchantTokenizer.clientTokenizer <= m_MerchantTokenizer.tokenTokenizer) || (!wrapperTokenizer.producerWorker && m_MerchantTokenizer.tokenTokenizer > 0))
                        {
                            // Everything from here runs in one try, so a failure in any step
                            // silently skips the rest, termination included.
                            try
                            {
                                if (wrapperTokenizer != null && wrapperTokenizer._PrototypeWorker)
                                {
                                    EvaluationMonitor.CustomizeAccount().DisableSetter(LicenseStatus.MissingInjectedData);
                                }
                                else
                                {
                                    EvaluationMonitor.CustomizeAccount().DisableSetter(LicenseStatus.Expired);
                                }
                                if (EvaluationMonitor.CustomizeAccount().StopSetter() == LicenseLocation.HDD)
                                {
                                    EvaluationMonitor.CustomizeAccount().RateSetter(EvaluationMonitor.CustomizeAccount().CompareSetter());
                                }
                                if (EvaluationMonitor.CustomizeAccount().StopSetter() == LicenseLocation.ExternalAssembly)
                                {
                                    EvaluationMonitor.CustomizeAccount().RestartSetter(EvaluationMonitor.CustomizeAccount().CompareSetter());
                                }
                                // The timer is disposed before any message, so no further tick
                                // repeats the sequence.
                                regTokenizer.Dispose();
                                // reponseWorker gates the message.
                                if (wrapperTokenizer.reponseWorker)
                                {
                                    // The m_DecoratorWorker template has LicenseKeys.m_BaseWorker
                                    // replaced by advisorWorker and refWorker by the current time,
                                    // both formatted in the current culture.
                                    string message = wrapperTokenizer.m_DecoratorWorker;
                                    message = message.Replace(LicenseKeys.m_BaseWorker, wrapperTokenizer.advisorWorker.ToString());
                                    message = message.Replace(LicenseKeys.refWorker, DateTime.Now.ToString());
                                    if (wrapperTokenizer.tagWorker)
                                    {
                                        if (_FactoryAccount)
                                        {
                                            ExpiryTimerHandler.m_BridgeTokenizer = new Timer(new ExpiryTimerHandler().OnTimerElapsed, null, _ProccesorAccount, 30000);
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
                                EvaluationMonitor.LicenseExpiredCall();
                                if (wrapperTokenizer.tagWorker)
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
        /// Counts whole days of use from the stored record and acts once the count is greater than
        /// the _PropertyWorker limit.
        /// </summary>
        private class DaysElapsedWatcher
        {
            internal static DaysElapsedWatcher algoTokenizer;

            internal Timer m_ParamTokenizer;
            private LicenseSettings m_ExpressionTokenizer;
            private a2utw5sJdmV9gXsiby annotationTokenizer;
            internal ValidationCounters _IteratorTokenizer;
            private bool m_SerializerTokenizer;
            private Type callbackTokenizer;
            private byte[] pageTokenizer;
            private byte[] _ThreadTokenizer;

            public DaysElapsedWatcher(LicenseSettings settings, a2utw5sJdmV9gXsiby data, Type dataType, byte[] firstKey, byte[] secondKey)
            {
                {
                    pageTokenizer = new byte[0];
                    _ThreadTokenizer = new byte[0];
                    m_ExpressionTokenizer = settings;
                    annotationTokenizer = data;
                    callbackTokenizer = dataType;
                    pageTokenizer = firstKey;
                    _ThreadTokenizer = secondKey;
                }
            }

            public void ReleaseInstance()
            {
                if (m_ParamTokenizer != null)
                {
                    m_ParamTokenizer.Dispose();
                }
                algoTokenizer = null;
            }

            internal void OnDayElapsed(object state)
            {
                lock (publisherAccount)
                {
                    // The two sides differ only when the whole-day difference between now and
                    // m_MockWorker is non-zero; TimeSpan.Days truncates, so 23 hours gives 0 and
                    // nothing is written.
                    if (annotationTokenizer.m_FactoryWorker != (annotationTokenizer.m_FactoryWorker + Math.Abs(DateTime.Now.Subtract(annotationTokenizer.m_MockWorker).Days)))
                    {
                        // Days are added only when the clock is ahead of the stored time. A clock
                        // set back 3 days adds nothing, though the stored time below still moves
                        // to now.
                        if ((DateTime.Now.CompareTo(annotationTokenizer.m_MockWorker) > 0))
                            annotationTokenizer.m_FactoryWorker += Math.Abs(DateTime.Now.Subtract(annotationTokenizer.m_MockWorker).Days);
                        // Resetting to now drops the partial day: being 2 days 20 hours ahead adds
                        // 2 and restarts from now, so the 20 hours are not carried over.
                        annotationTokenizer.m_MockWorker = DateTime.Now;
                        // The new day count is reported with AssetSetter and the record handed to
                        // w08ewROOFj.
                        EvaluationMonitor.CustomizeAccount().AssetSetter(annotationTokenizer.m_FactoryWorker);
                        w08ewROOFj(ref annotationTokenizer, callbackTokenizer, true, null);
                    }
                    // Strictly greater: with a limit of 30, the watcher acts on day 31, not day
                    // 30.
                    if (annotationTokenizer.m_FactoryWorker > m_ExpressionTokenizer._PropertyWorker)
                    {
                        if (!m_SerializerTokenizer)
                        {
                            _IteratorTokenizer.tokenTokenizer++;
                            m_SerializerTokenizer = true;
                        }
                        if ((m_ExpressionTokenizer.producerWorker && _IteratorTokenizer.clientTokenizer <= _IteratorTokenizer.tokenTokenizer) || (!m_ExpressionTokenizer.producerWorker && _IteratorTokenizer.tokenTokenizer > 0))
                        {
                            try
                            {
                                if (m_ExpressionTokenizer != null && m_ExpressionTokenizer._PrototypeWorker)
                                {
                                    EvaluationMonitor.CustomizeAccount().DisableSetter(LicenseStatus.MissingInjectedData);
                                }
                                else
                                {
                                    EvaluationMonitor.CustomizeAccount().DisableSetter(LicenseStatus.Expired);
                                }
                                if (EvaluationMonitor.CustomizeAccount().StopSetter() == LicenseLocation.HDD)
                                {
                                    EvaluationMonitor.CustomizeAccount().RateSetter(EvaluationMonitor.CustomizeAccount().CompareSetter());
                                }
                                if (EvaluationMonitor.CustomizeAccount().StopSetter() == LicenseLocation.ExternalAssembly)
                                {
                                    EvaluationMonitor.CustomizeAccount().RestartSetter(EvaluationMonitor.CustomizeAccount().CompareSetter());
                                }
                                // The timer is disposed before the message so no later tick
                                // repeats the sequence.
                                m_ParamTokenizer.Dispose();
                                // databaseWorker gates the message.
                                if (m_ExpressionTokenizer.databaseWorker)
                                {
                                    // Within this branch the count exceeds the limit, so the clamp
                                    // makes remaining 0; for example, count 31 and limit 30 give
                                    // -1, shown as 0.
                                    int remaining = m_ExpressionTokenizer._PropertyWorker - annotationTokenizer.m_FactoryWorker;
                                    if (remaining < 0)
                                    {
                                        remaining = 0;
                                    }
                                    // In the codeWorker template, m_InterpreterWorker becomes the
                                    // day count, registryWorker the limit and _GlobalWorker the
                                    // remaining days.
                                    string message = m_ExpressionTokenizer.codeWorker;
                                    message = message.Replace(LicenseKeys.m_InterpreterWorker, annotationTokenizer.m_FactoryWorker.ToString());
                                    message = message.Replace(LicenseKeys.registryWorker, m_ExpressionTokenizer._PropertyWorker.ToString());
                                    message = message.Replace(LicenseKeys._GlobalWorker, remaining.ToString());
                                    if (m_ExpressionTokenizer.tagWorker)
                                    {
                                        if (_FactoryAccount)
                                        {
                                            ExpiryTimerHandler.m_BridgeTokenizer = new Timer(new ExpiryTimerHandler().OnTimerElapsed, null, _ProccesorAccount, 30000);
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
                                EvaluationMonitor.LicenseExpiredCall();
                                if (m_ExpressionTokenizer.tagWorker)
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
        /// Counts one use per tick and acts once the use count reaches listWorker.
        /// </summary>
        private class UsageCounterWatcher
        {
            internal static UsageCounterWatcher _PolicyTokenizer;

            internal Timer m_PrototypeTokenizer;
            private LicenseSettings _IdentifierTokenizer;
            private a2utw5sJdmV9gXsiby dispatcherTokenizer;
            internal ValidationCounters templateTokenizer;
            private bool _CandidateTokenizer;
            private Type _TestTokenizer;
            private byte[] m_ItemTokenizer;
            private byte[] _CreatorTokenizer;

            public void ReleaseInstance()
            {
                if (m_PrototypeTokenizer != null)
                {
                    m_PrototypeTokenizer.Dispose();
                }
                _PolicyTokenizer = null;
            }

            public UsageCounterWatcher(LicenseSettings settings, a2utw5sJdmV9gXsiby data, Type dataType, byte[] firstKey, byte[] secondKey)
            {
                {
                    m_ItemTokenizer = new byte[0];
                    _CreatorTokenizer = new byte[0];
                    _IdentifierTokenizer = settings;
                    dispatcherTokenizer = data;
                    _TestTokenizer = dataType;
                    m_ItemTokenizer = firstKey;
                    _CreatorTokenizer = secondKey;
                }
            }

            /// <summary>
            /// Each tick adds one use before the check, reports the new total with CalculateSetter
            /// and hands the record to w08ewROOFj.
            /// </summary>
            internal void OnUsageTick(object state)
            {
                lock (publisherAccount)
                {
                    dispatcherTokenizer._IndexerWorker++;
                    EvaluationMonitor.CustomizeAccount().CalculateSetter(dispatcherTokenizer._IndexerWorker);
                    w08ewROOFj(ref dispatcherTokenizer, _TestTokenizer, true, null);
                    // Greater than or equal, unlike DaysElapsedWatcher: with listWorker at 50, the
                    // 50th tick acts.
                    if (dispatcherTokenizer._IndexerWorker >= _IdentifierTokenizer.listWorker)
                    {
                        if (!_CandidateTokenizer)
                        {
                            templateTokenizer.tokenTokenizer++;
                            _CandidateTokenizer = true;
                        }
                        if ((_IdentifierTokenizer.producerWorker && templateTokenizer.clientTokenizer <= templateTokenizer.tokenTokenizer) || (!_IdentifierTokenizer.producerWorker && templateTokenizer.tokenTokenizer > 0))
                        {
                            if (_IdentifierTokenizer != null && _IdentifierTokenizer._PrototypeWorker)
                            {
                                EvaluationMonitor.CustomizeAccount().DisableSetter(LicenseStatus.MissingInjectedData);
                            }
                            else
                            {
                                EvaluationMonitor.CustomizeAccount().DisableSetter(LicenseStatus.Expired);
                            }
                            if (EvaluationMonitor.CustomizeAccount().StopSetter() == LicenseLocation.HDD)
                            {
                                EvaluationMonitor.CustomizeAccount().RateSetter(EvaluationMonitor.CustomizeAccount().CompareSetter());
                            }
                            if (EvaluationMonitor.CustomizeAccount().StopSetter() == LicenseLocation.ExternalAssembly)
                            {
                                EvaluationMonitor.CustomizeAccount().RestartSetter(EvaluationMonitor.CustomizeAccount().CompareSetter());
                            }
                            // Disposing the timer here ends the ticks, so the use count stops
                            // growing once the sequence runs.
                            m_PrototypeTokenizer.Dispose();
                            // m_StatusWorker gates the message.
                            if (_IdentifierTokenizer.m_StatusWorker)
                            {
                                // Since the use count is at least listWorker here, remaining is 0
                                // whenever this branch is reached; the clamp keeps an over-count
                                // from showing as negative.
                                int remaining = _IdentifierTokenizer.listWorker - dispatcherTokenizer._IndexerWorker;
                                if (remaining < 0)
                                {
                                    remaining = 0;
                                }
                                // In the _SetterTokenizer template, predicateWorker becomes the
                                // use count, methodWorker the limit and m_WatcherWorker the
                                // remaining uses.
                                string message = _IdentifierTokenizer._SetterTokenizer;
                                message = message.Replace(LicenseKeys.predicateWorker, dispatcherTokenizer._IndexerWorker.ToString());
                                message = message.Replace(LicenseKeys.methodWorker, _IdentifierTokenizer.listWorker.ToString());
                                message = message.Replace(LicenseKeys.m_WatcherWorker, remaining.ToString());
                                if (_IdentifierTokenizer.tagWorker)
                                {
                                    if (_FactoryAccount)
                                    {
                                        ExpiryTimerHandler.m_BridgeTokenizer = new Timer(new ExpiryTimerHandler().OnTimerElapsed, null, _ProccesorAccount, 30000);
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
                            EvaluationMonitor.LicenseExpiredCall();
                            if (_IdentifierTokenizer.tagWorker)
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

        [LicenseProvider(typeof(DiscoveryLicenseProvider))]
        private partial class LicenseValidationHost
        {
            /// <summary>
            /// LicenseManager.Validate looks up the license provider for the given type and throws
            /// LicenseException if no valid license can be granted.
            /// </summary>
            private void ValidateLicense()
            {
                LicenseManager.Validate(typeof(DiscoveryLicenseProvider));
            }
        }
    }
}
