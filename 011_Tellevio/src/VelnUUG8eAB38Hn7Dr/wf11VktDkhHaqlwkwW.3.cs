/*
 * Nested helpers of a license provider that watch evaluation limits and act when they run out.
 * KttG7ew2xxWpgxl3jK keeps a static, lock-guarded map of server checkers. Each checker sends its
 * id, a random nonce, a session Guid and stored data over a connection, and moves its last-reply
 * time forward only when the reply echoes that nonce and Guid; once the gap passes its timeout it
 * marks the license as an evaluation file and reports a server timeout. ImmediateExpiration,
 * DateExpirationCheck, DaysExpirationCheck and RuntimeExpirationCheck are timer callbacks that
 * share an ExpirationCounter: each adds one to it the first time its own limit is reached, and
 * once the counter's rule is met they set the license status, may show a message, call
 * LicenseExpiredCall and may schedule DelayedExit. The date, days and runtime checks run under the
 * lock on m_MapGlobal and save their state through tMHbY0RBTT.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.ComponentModel;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Threading;
using log4net;

namespace VelnUUG8eAB38Hn7Dr
{
    internal partial class wf11VktDkhHaqlwkwW : LicenseProvider
    {
        internal partial class KttG7ew2xxWpgxl3jK
        {
            /// <summary>
            /// Disconnects the checker and drops it while holding the map lock, so no CheckAll pass
            /// can run between the two steps; an unknown key is ignored, so a second call for the
            /// same key does nothing.
            /// </summary>
            internal static void RemoveChecker(string key)
            {
                lock (m_StubInitializer)
                {
                    // The ContainsKey test keeps the indexer from throwing KeyNotFoundException
                    // for a key that was never added or was already removed.
                    if (m_StubInitializer.ContainsKey(key))
                    {
                        m_StubInitializer[key].Disconnect();
                        m_StubInitializer.Remove(key);
                    }
                }
            }
            /// <summary>
            /// Empties the map under its lock without calling Disconnect or StopTimer on any of the
            /// removed checkers.
            /// </summary>
            internal static void ClearCheckers()
            {
                lock (m_StubInitializer)
                {
                    m_StubInitializer.Clear();
                }
            }
            /// <summary>
            /// Dictionary.Add throws ArgumentException on a duplicate key, so each key can hold
            /// only one checker until RemoveChecker or ClearCheckers frees it.
            /// </summary>
            internal static void AddChecker(string key, KttG7ew2xxWpgxl3jK checker)
            {
                m_StubInitializer.Add(key, checker);
            }
            /// <summary>
            /// Each checker gets a fresh Guid string of its own, which is later passed to
            /// ServerTimeout. The last-reply time starts at construction, so the first timeout
            /// window is counted from creation and not from a first reply.
            /// </summary>
            internal KttG7ew2xxWpgxl3jK(ulong id, byte[] data, Guid sessionId, int timeoutSeconds, string name, int interval, dpHlEBBZXSTDS9rfR2 settings, sm4V2ivq5cLenSgQ1Y connection)
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
                collectionContainer = Guid.NewGuid().ToString();
                m_FilterContainer = id;
                globalContainer = data;
                wrapperContainer = sessionId;
                m_MethodContainer = timeoutSeconds;
                m_InitializerContainer = name;
                _IteratorContainer = interval;
                testContainer = settings;
                orderContainer = connection;
                _ContainerContainer = DateTime.Now;
            }
            /// <summary>
            /// Change(-1, -1) sets both due time and period to infinite so no further tick is
            /// queued, and only then is the timer disposed. Clearing the field makes repeat calls
            /// do nothing. Exceptions from either step are swallowed.
            /// </summary>
            public void StopTimer()
            {
                if (m_ProcInitializer != null)
                {
                    try
                    {
                        m_ProcInitializer.Change(-1, -1);
                        m_ProcInitializer.Dispose();
                        m_ProcInitializer = null;
                    }
                    catch
                    {
                    }
                }
            }
            /// <summary>
            /// The body is empty, so the calls in RemoveChecker and in the CheckServer error path
            /// have no effect here.
            /// </summary>
            internal void Disconnect()
            {
            }
            /// <summary>
            /// The body is empty, so a checker built with a null connection never gets one, and
            /// CheckServer then only runs its timeout test.
            /// </summary>
            internal void Connect()
            {
            }
            /// <summary>
            /// Holds the map lock for the whole pass, so checkers are probed one after another and
            /// the map cannot change meanwhile. The same state object is passed to every
            /// CheckServer call.
            /// </summary>
            internal static void CheckAll(object state)
            {
                lock (m_StubInitializer)
                {
                    foreach (KeyValuePair<string, wf11VktDkhHaqlwkwW.KttG7ew2xxWpgxl3jK> keyValuePair in m_StubInitializer)
                    {
                        keyValuePair.Value.CheckServer(state);
                    }
                }
            }
            /// <summary>
            /// Probes only the checker stored under key, under the same lock as CheckAll; a missing
            /// key is ignored.
            /// </summary>
            internal static void Check(object state, string key)
            {
                lock (m_StubInitializer)
                {
                    if (m_StubInitializer.ContainsKey(key))
                    {
                        m_StubInitializer[key].CheckServer(state);
                    }
                }
            }
            /// <summary>
            /// Probes the server once and then applies the timeout test. If _AttributeContainer is
            /// set, it returns before doing either. The probe's exceptions never escape, but the
            /// timeout test runs after every probe, whether it succeeded, failed or was skipped
            /// because there is no connection.
            /// </summary>
            internal void CheckServer(object state)
            {
                if (_AttributeContainer)
                {
                    return;
                }
                if (orderContainer == null)
                {
                    Connect();
                }
                if (orderContainer != null)
                {
                    try
                    {
                        // Request layout: byte 0 is the mode, bytes 1-8 the id from BitConverter
                        // in machine byte order, 9-16 the nonce, 17-32 the session Guid, and 33
                        // onward the stored data. With 10 bytes of data the request is 33 + 10 =
                        // 43 bytes.
                        byte[] bytes = BitConverter.GetBytes(m_FilterContainer);
                        byte[] array = new byte[8];
                        // A new random nonce is drawn for every probe. The reply must echo it, so
                        // a reply to an earlier probe cannot move the last-reply time forward.
                        RandomNumberGenerator.Fill(array);
                        byte[] array2 = new byte[33 + globalContainer.Length];
                        // Mode 2 is sent only when state is a boxed true. False, null or any other
                        // object sends mode 1.
                        if (state is bool && (bool)state)
                        {
                            array2[0] = 2;
                        }
                        else
                        {
                            array2[0] = 1;
                        }
                        Array.Copy(bytes, 0, array2, 1, 8);
                        Array.Copy(array, 0, array2, 9, 8);
                        Array.Copy(wrapperContainer.ToByteArray(), 0, array2, 17, 16);
                        Array.Copy(globalContainer, 0, array2, 33, globalContainer.Length);
                        // The reply is used only when it is not null and has at least 8 bytes.
                        // Anything shorter is dropped without error, and the last-reply time stays
                        // where it was.
                        byte[] array3 = orderContainer.pXhPjsGMde(array2, 13);
                        if (array3 != null && array3.Length >= 8)
                        {
                            byte[] array4 = array3;
                            // KJn6wfH7oM must accept the whole reply before any of it is parsed.
                            if (wf11VktDkhHaqlwkwW.dpHlEBBZXSTDS9rfR2.KJn6wfH7oM(array4))
                            {
                                MemoryStream input = new MemoryStream(array4);
                                BinaryReader binaryReader = new BinaryReader(input);
                                input.Position = 0L;
                                // Reply layout: an Int32 length L, then L bytes, then all
                                // remaining bytes as data. For example, a 60-byte reply with L =
                                // 20 yields 20 bytes and then 60 - 4 - 20 = 36 bytes of data.
                                byte[] array5 = binaryReader.ReadBytes(binaryReader.ReadInt32());
                                byte[] data = binaryReader.ReadBytes((int)(input.Length - 4L - (long)array5.Length));
                                binaryReader.Close();
                                // Both zybb79apmx tests must pass, one against the nonce and one
                                // against the session Guid bytes, before the last-reply time is
                                // refreshed. Otherwise the timeout window keeps running.
                                if (wf11VktDkhHaqlwkwW.zybb79apmx(array, data, 0, 0, 8) && wf11VktDkhHaqlwkwW.zybb79apmx(wrapperContainer.ToByteArray(), data, 0, 8, 16))
                                {
                                    _ContainerContainer = DateTime.Now;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // On any exception in the probe, Disconnect and then Connect run, each in
                        // its own try, so a failure in one does not stop the other and nothing
                        // escapes to the caller.
                        try
                        {
                            Disconnect();
                        }
                        catch
                        {
                        }
                        try
                        {
                            Connect();
                        }
                        catch
                        {
                        }
                    }
                }
                // Elapsed seconds since the last good reply, or since construction, are compared
                // with m_MethodContainer as a fractional value. With a timeout of 300, a gap of
                // 300.5 s fires, while exactly 300 s does not.
                if ((DateTime.Now - _ContainerContainer).TotalSeconds > (double)m_MethodContainer)
                {
                    // When procContainer is set, only m_FilterIterator becomes EvaluationFile.
                    // Otherwise only the per-location status that matches LicenseLocation changes,
                    // and a location other than HDD or ExternalAssembly gets no status change at
                    // all.
                    if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.procContainer)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.m_FilterIterator = IntelliLock.Licensing.LicenseStatus.EvaluationFile;
                    }
                    else
                    {
                        if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.LicenseStatus.EvaluationFile;
                        }
                        if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.LicenseStatus.EvaluationFile;
                        }
                    }
                    // The checker's own timer is stopped first. ServerTimeout is then called
                    // twice, once with this checker's Guid string and once with no argument, and
                    // after that jhStjeArXB receives the settings.
                    StopTimer();
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout(collectionContainer);
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();
                    jhStjeArXB(testContainer);
                }
            }
            /// <summary>
            /// Creates the shared map before any static member can use it. The map is also the lock
            /// object for RemoveChecker, ClearCheckers, CheckAll and Check.
            /// </summary>
            static KttG7ew2xxWpgxl3jK()
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
                m_StubInitializer = new Dictionary<string, wf11VktDkhHaqlwkwW.KttG7ew2xxWpgxl3jK>();
            }
        }
        /// <summary>
        /// Tally shared by the expiration checks that are handed the same instance through their
        /// counter field.
        /// </summary>
        private class ExpirationCounter
        {
            /// <summary>
            /// Threshold used when the settings' _RefInitializer is set: expiry proceeds once the
            /// count reaches this value. For example, with 2 the first check that reaches its limit
            /// only counts, and expiry begins when a second one does.
            /// </summary>
            internal int _RecordContainer;
            /// <summary>
            /// Number of checks whose limit has been reached. Each check adds one at most once,
            /// guarded by its own flag.
            /// </summary>
            internal int m_ParserContainer;
            public ExpirationCounter()
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
            }
        }
        /// <summary>
        /// One-shot expiry with no limit of its own: its first tick counts itself as reached and
        /// then applies the shared counter rule.
        /// </summary>
        private class ImmediateExpiration
        {
            /// <summary>
            /// Static slot for the current instance; DisposeTimer clears it.
            /// </summary>
            internal static wf11VktDkhHaqlwkwW.ImmediateExpiration productContainer;
            internal Timer m_HelperContainer;
            internal wf11VktDkhHaqlwkwW.ExpirationCounter callbackContainer;
            /// <summary>
            /// Set after this instance has added to the shared counter, so later ticks do not count
            /// it again.
            /// </summary>
            private bool _ParameterContainer;
            private dpHlEBBZXSTDS9rfR2 m_RequestContainer;
            private Assembly queueContainer;
            public ImmediateExpiration(dpHlEBBZXSTDS9rfR2 settings, Assembly assembly)
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
                queueContainer = assembly;
                m_RequestContainer = settings;
            }
            /// <summary>
            /// Clears the static slot even when no timer was ever assigned.
            /// </summary>
            public void DisposeTimer()
            {
                if (m_HelperContainer != null)
                {
                    m_HelperContainer.Dispose();
                }
                productContainer = null;
            }
            /// <summary>
            /// Disposes its own timer first so that no later ticks are scheduled. A failure to
            /// dispose, such as a null timer, is swallowed and the expiry steps still run.
            /// </summary>
            internal void OnTimer(object state)
            {
                try
                {
                    m_HelperContainer.Dispose();
                }
                catch
                {
                }
                if (!_ParameterContainer)
                {
                    callbackContainer.m_ParserContainer++;
                    _ParameterContainer = true;
                }
                try
                {
                    // Expiry rule shared by all four checks: with _RefInitializer, the counter
                    // must reach _RecordContainer; without it, any single reached limit is enough.
                    if ((m_RequestContainer._RefInitializer && callbackContainer._RecordContainer <= callbackContainer.m_ParserContainer) || (!m_RequestContainer._RefInitializer && callbackContainer.m_ParserContainer > 0))
                    {
                        // _RegistryInitializer selects LicenseServerUnreachable instead of
                        // EvaluationExpired as the status to report.
                        if (m_RequestContainer != null && m_RequestContainer._RegistryInitializer)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.LicenseServerUnreachable;
                        }
                        else
                        {
                            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.EvaluationExpired;
                        }
                        // The status just chosen is copied into the per-location field matching
                        // LicenseLocation; other locations get only the general status.
                        if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                        }
                        if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                        }
                        // _ConsumerInitializer decides whether a message is shown.
                        // m_FactoryInitializer adds the DelayedExit timer and the Windows-only
                        // window call before it.
                        if (m_RequestContainer._ConsumerInitializer)
                        {
                            if (m_RequestContainer.m_FactoryInitializer)
                            {
                                if (wf11VktDkhHaqlwkwW.m_HelperMethod)
                                {
                                    // The DelayedExit timer's first tick comes after
                                    // _CallbackMethod and its period is 30000 ms, but DelayedExit
                                    // disposes it on that first tick. The static field keeps only
                                    // the most recently created timer.
                                    wf11VktDkhHaqlwkwW.DelayedExit._WorkerContainer = new Timer(new DelayedExit().OnTimer, null, wf11VktDkhHaqlwkwW._CallbackMethod, 30000);
                                }
                                try
                                {
                                    // OqjbghfrVp is given the main window handle and false only on
                                    // Windows; any failure is swallowed.
                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                    {
                                        wf11VktDkhHaqlwkwW.OqjbghfrVp(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                    }
                                }
                                catch
                                {
                                }
                            }
                            // The configured text is shown as is, with no placeholders replaced,
                            // unlike in the date, days and runtime checks.
                            wf11VktDkhHaqlwkwW.ShowMessage(m_RequestContainer._ClassInitializer);
                        }
                        // LicenseExpiredCall runs whether or not a message was shown. With
                        // m_FactoryInitializer set, rWpb5gxl3j(FF6bTUsDDm(), 1) is then called
                        // right away, and DelayedExit repeats both calls later.
                        IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                        if (m_RequestContainer.m_FactoryInitializer)
                        {
                            try
                            {
                                wf11VktDkhHaqlwkwW.rWpb5gxl3j(wf11VktDkhHaqlwkwW.FF6bTUsDDm(), 1);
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
        /// Follow-up scheduled by the expiry paths. Its first tick disposes the shared timer so it
        /// runs once, then calls LicenseExpiredCall again and repeats rWpb5gxl3j(FF6bTUsDDm(), 1),
        /// ignoring any failure of the latter.
        /// </summary>
        private class DelayedExit
        {
            internal static Timer _WorkerContainer;
            public DelayedExit()
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
            }
            internal void OnTimer(object state)
            {
                _WorkerContainer.Dispose();
                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                try
                {
                    wf11VktDkhHaqlwkwW.rWpb5gxl3j(wf11VktDkhHaqlwkwW.FF6bTUsDDm(), 1);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Periodic check of a stored date against the configured expiration date in
        /// _CreatorInitializer, saving the stored date as it moves forward.
        /// </summary>
        private class DateExpirationCheck
        {
            /// <summary>
            /// Static slot for the current instance; DisposeTimer clears it.
            /// </summary>
            internal static wf11VktDkhHaqlwkwW.DateExpirationCheck _ProducerContainer;
            internal Timer m_ValContainer;
            internal wf11VktDkhHaqlwkwW.ExpirationCounter m_BaseContainer;
            /// <summary>
            /// Ensures this check adds to the shared counter only once, however many ticks follow.
            /// </summary>
            private bool m_UtilsContainer;
            private dpHlEBBZXSTDS9rfR2 printerContainer;
            private AOK0EIHRJHlqDr3kJj specificationContainer;
            private Type strategyContainer;
            private byte[] _RegContainer;
            private byte[] tokenizerContainer;
            public DateExpirationCheck(dpHlEBBZXSTDS9rfR2 settings, AOK0EIHRJHlqDr3kJj state, Type stateType, byte[] key, byte[] iv)
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
                _RegContainer = new byte[0];
                tokenizerContainer = new byte[0];
                printerContainer = settings;
                specificationContainer = state;
                strategyContainer = stateType;
                _RegContainer = key;
                tokenizerContainer = iv;
            }
            public void DisposeTimer()
            {
                if (m_ValContainer != null)
                {
                    m_ValContainer.Dispose();
                }
                _ProducerContainer = null;
            }
            /// <summary>
            /// The m_MapGlobal lock serializes this tick with the days and runtime checks, which
            /// also update and save state through tMHbY0RBTT.
            /// </summary>
            internal void OnTimer(object state)
            {
                lock (wf11VktDkhHaqlwkwW.m_MapGlobal)
                {
                    // The stored date moves forward only when the clock is at or past it, and is
                    // then saved. If the clock is set back two days, the stored value stays two
                    // days ahead and is the one tested against the limit.
                    if (DateTime.Compare(DateTime.Now, specificationContainer._CollectionInitializer) >= 0)
                    {
                        specificationContainer._CollectionInitializer = DateTime.Now;
                        wf11VktDkhHaqlwkwW.tMHbY0RBTT(ref specificationContainer, strategyContainer, true, null);
                    }
                    // Expiry starts when the stored date is at or after the configured date, so
                    // reaching the limit exactly is enough.
                    if (specificationContainer._CollectionInitializer >= printerContainer._CreatorInitializer)
                    {
                        if (!m_UtilsContainer)
                        {
                            m_BaseContainer.m_ParserContainer++;
                            m_UtilsContainer = true;
                        }
                        if ((printerContainer._RefInitializer && m_BaseContainer._RecordContainer <= m_BaseContainer.m_ParserContainer) || (!printerContainer._RefInitializer && m_BaseContainer.m_ParserContainer > 0))
                        {
                            try
                            {
                                if (printerContainer != null && printerContainer._RegistryInitializer)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.LicenseServerUnreachable;
                                }
                                else
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.EvaluationExpired;
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                                }
                                // The timer is disposed before the message and exit steps so no
                                // further ticks follow. Any exception in these steps is caught by
                                // the surrounding try.
                                m_ValContainer.Dispose();
                                // m_InstanceInitializer decides whether a message is shown. Its
                                // text has two placeholders replaced by the expiration date and
                                // the current time, each formatted with ToString in the current
                                // culture.
                                if (printerContainer.m_InstanceInitializer)
                                {
                                    string text = printerContainer.m_AccountInitializer;
                                    text = text.Replace(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg._PageMethod, printerContainer._CreatorInitializer.ToString());
                                    text = text.Replace(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_ContextMethod, DateTime.Now.ToString());
                                    if (printerContainer.m_FactoryInitializer)
                                    {
                                        if (wf11VktDkhHaqlwkwW.m_HelperMethod)
                                        {
                                            wf11VktDkhHaqlwkwW.DelayedExit._WorkerContainer = new Timer(new DelayedExit().OnTimer, null, wf11VktDkhHaqlwkwW._CallbackMethod, 30000);
                                        }
                                        try
                                        {
                                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                            {
                                                wf11VktDkhHaqlwkwW.OqjbghfrVp(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    wf11VktDkhHaqlwkwW.ShowMessage(text);
                                }
                                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                                if (printerContainer.m_FactoryInitializer)
                                {
                                    try
                                    {
                                        wf11VktDkhHaqlwkwW.rWpb5gxl3j(wf11VktDkhHaqlwkwW.FF6bTUsDDm(), 1);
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
        /// Periodic check that counts days of use in helperInitializer against the allowed number
        /// in reponseInitializer, saving the count as it changes.
        /// </summary>
        private class DaysExpirationCheck
        {
            /// <summary>
            /// Static slot for the current instance; DisposeTimer clears it.
            /// </summary>
            internal static wf11VktDkhHaqlwkwW.DaysExpirationCheck m_ProxyContainer;
            internal Timer objectContainer;
            private dpHlEBBZXSTDS9rfR2 _DatabaseContainer;
            private AOK0EIHRJHlqDr3kJj propertyContainer;
            internal wf11VktDkhHaqlwkwW.ExpirationCounter systemContainer;
            /// <summary>
            /// Ensures this check adds to the shared counter only once.
            /// </summary>
            private bool valueContainer;
            private Type m_AttrContainer;
            private byte[] _DescriptorContainer;
            private byte[] m_AdvisorContainer;
            public DaysExpirationCheck(dpHlEBBZXSTDS9rfR2 settings, AOK0EIHRJHlqDr3kJj state, Type stateType, byte[] key, byte[] iv)
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
                _DescriptorContainer = new byte[0];
                m_AdvisorContainer = new byte[0];
                _DatabaseContainer = settings;
                propertyContainer = state;
                m_AttrContainer = stateType;
                _DescriptorContainer = key;
                m_AdvisorContainer = iv;
            }
            public void DisposeTimer()
            {
                if (objectContainer != null)
                {
                    objectContainer.Dispose();
                }
                m_ProxyContainer = null;
            }
            internal void OnTimer(object state)
            {
                lock (wf11VktDkhHaqlwkwW.m_MapGlobal)
                {
                    // x != x + d holds exactly when d is non-zero, so this block runs only when at
                    // least one whole day separates now from the stored time, in either direction.
                    if (propertyContainer.helperInitializer != propertyContainer.helperInitializer + Math.Abs(DateTime.Now.Subtract(propertyContainer._AttributeInitializer).Days))
                    {
                        // Days are added only when now is later. Example: 36 hours after the
                        // stored time, Days is 1, so one day is added and the stored time becomes
                        // now; the 12 leftover hours are dropped. If the clock went back, no days
                        // are added but the stored time is still reset.
                        if (DateTime.Now.CompareTo(propertyContainer._AttributeInitializer) > 0)
                        {
                            propertyContainer.helperInitializer += Math.Abs(DateTime.Now.Subtract(propertyContainer._AttributeInitializer).Days);
                        }
                        DateTime now = DateTime.Now;
                        propertyContainer._AttributeInitializer = now;
                        // The new day count is published to the current license and then saved.
                        IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.ExpirationDays_Current = propertyContainer.helperInitializer;
                        wf11VktDkhHaqlwkwW.tMHbY0RBTT(ref propertyContainer, m_AttrContainer, true, null);
                    }
                    // Expiry needs the used days to exceed the allowed number strictly: with 30
                    // allowed, day 30 still passes and day 31 expires.
                    if (propertyContainer.helperInitializer > _DatabaseContainer.reponseInitializer)
                    {
                        if (!valueContainer)
                        {
                            systemContainer.m_ParserContainer++;
                            valueContainer = true;
                        }
                        if ((_DatabaseContainer._RefInitializer && systemContainer._RecordContainer <= systemContainer.m_ParserContainer) || (!_DatabaseContainer._RefInitializer && systemContainer.m_ParserContainer > 0))
                        {
                            try
                            {
                                if (_DatabaseContainer != null && _DatabaseContainer._RegistryInitializer)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.LicenseServerUnreachable;
                                }
                                else
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.EvaluationExpired;
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                                }
                                objectContainer.Dispose();
                                if (_DatabaseContainer.singletonInitializer)
                                {
                                    // The remaining-days value is clamped at 0. This branch runs
                                    // only when used days exceed the allowed number, so the
                                    // clamped value here is always 0.
                                    int num = _DatabaseContainer.reponseInitializer - propertyContainer.helperInitializer;
                                    if (num < 0)
                                    {
                                        num = 0;
                                    }
                                    string text = _DatabaseContainer._MerchantInitializer;
                                    // Three placeholders are replaced, in order, with used days,
                                    // allowed days and remaining days.
                                    text = text.Replace(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_ProccesorMethod, propertyContainer.helperInitializer.ToString());
                                    text = text.Replace(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.itemMethod, _DatabaseContainer.reponseInitializer.ToString());
                                    text = text.Replace(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_ManagerMethod, num.ToString());
                                    if (_DatabaseContainer.m_FactoryInitializer)
                                    {
                                        if (wf11VktDkhHaqlwkwW.m_HelperMethod)
                                        {
                                            wf11VktDkhHaqlwkwW.DelayedExit._WorkerContainer = new Timer(new DelayedExit().OnTimer, null, wf11VktDkhHaqlwkwW._CallbackMethod, 30000);
                                        }
                                        try
                                        {
                                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                            {
                                                wf11VktDkhHaqlwkwW.OqjbghfrVp(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    wf11VktDkhHaqlwkwW.ShowMessage(text);
                                }
                                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                                if (_DatabaseContainer.m_FactoryInitializer)
                                {
                                    try
                                    {
                                        wf11VktDkhHaqlwkwW.rWpb5gxl3j(wf11VktDkhHaqlwkwW.FF6bTUsDDm(), 1);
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
        /// Counts ticks of its own timer in m_ProductInitializer against the limit in
        /// paramInitializer, saving the count on every tick.
        /// </summary>
        private class RuntimeExpirationCheck
        {
            /// <summary>
            /// Static slot for the current instance; DisposeTimer clears it.
            /// </summary>
            internal static wf11VktDkhHaqlwkwW.RuntimeExpirationCheck comparatorContainer;
            internal Timer m_RegistryContainer;
            private dpHlEBBZXSTDS9rfR2 m_RepositoryContainer;
            private AOK0EIHRJHlqDr3kJj listenerContainer;
            internal wf11VktDkhHaqlwkwW.ExpirationCounter m_ExpressionContainer;
            /// <summary>
            /// Ensures this check adds to the shared counter only once.
            /// </summary>
            private bool customerContainer;
            private Type m_InfoContainer;
            private byte[] _PredicateContainer;
            private byte[] _BroadcasterContainer;
            public void DisposeTimer()
            {
                if (m_RegistryContainer != null)
                {
                    m_RegistryContainer.Dispose();
                }
                comparatorContainer = null;
            }
            public RuntimeExpirationCheck(dpHlEBBZXSTDS9rfR2 settings, AOK0EIHRJHlqDr3kJj state, Type stateType, byte[] key, byte[] iv)
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
                _PredicateContainer = new byte[0];
                _BroadcasterContainer = new byte[0];
                m_RepositoryContainer = settings;
                listenerContainer = state;
                m_InfoContainer = stateType;
                _PredicateContainer = key;
                _BroadcasterContainer = iv;
            }
            internal void OnTimer(object state)
            {
                lock (wf11VktDkhHaqlwkwW.m_MapGlobal)
                {
                    // Every tick adds one, publishes the value as GlobalTime_Current and saves it,
                    // so the count grows by one per timer period whether or not the limit was
                    // already reached.
                    listenerContainer.m_ProductInitializer++;
                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.GlobalTime_Current = listenerContainer.m_ProductInitializer;
                    wf11VktDkhHaqlwkwW.tMHbY0RBTT(ref listenerContainer, m_InfoContainer, true, null);
                    // Expiry starts when the count reaches the limit: with a limit of 60, the 60th
                    // tick triggers it.
                    if (listenerContainer.m_ProductInitializer >= m_RepositoryContainer.paramInitializer)
                    {
                        if (!customerContainer)
                        {
                            m_ExpressionContainer.m_ParserContainer++;
                            customerContainer = true;
                        }
                        if ((m_RepositoryContainer._RefInitializer && m_ExpressionContainer._RecordContainer <= m_ExpressionContainer.m_ParserContainer) || (!m_RepositoryContainer._RefInitializer && m_ExpressionContainer.m_ParserContainer > 0))
                        {
                            if (m_RepositoryContainer != null && m_RepositoryContainer._RegistryInitializer)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.LicenseServerUnreachable;
                            }
                            else
                            {
                                IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.EvaluationExpired;
                            }
                            if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                            }
                            if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                            }
                            // Disposing the timer here stops further counting once the expiry
                            // steps run. Unlike the date and days checks, these steps are not
                            // wrapped in an outer try; only the window call and the final call are
                            // guarded.
                            m_RegistryContainer.Dispose();
                            if (m_RepositoryContainer._ExporterInitializer)
                            {
                                // The remaining count is clamped at 0. Here the count is always at
                                // or above the limit, so the value shown is always 0.
                                int num = m_RepositoryContainer.paramInitializer - listenerContainer.m_ProductInitializer;
                                if (num < 0)
                                {
                                    num = 0;
                                }
                                string text = m_RepositoryContainer.authenticationInitializer;
                                // Three placeholders are replaced, in order, with the current
                                // count, the limit and the remaining count.
                                text = text.Replace(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_MapperMethod, listenerContainer.m_ProductInitializer.ToString());
                                text = text.Replace(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.m_ConfigMethod, m_RepositoryContainer.paramInitializer.ToString());
                                text = text.Replace(wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg.interpreterMethod, num.ToString());
                                if (m_RepositoryContainer.m_FactoryInitializer)
                                {
                                    if (wf11VktDkhHaqlwkwW.m_HelperMethod)
                                    {
                                        wf11VktDkhHaqlwkwW.DelayedExit._WorkerContainer = new Timer(new DelayedExit().OnTimer, null, wf11VktDkhHaqlwkwW._CallbackMethod, 30000);
                                    }
                                    try
                                    {
                                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                        {
                                            wf11VktDkhHaqlwkwW.OqjbghfrVp(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                wf11VktDkhHaqlwkwW.ShowMessage(text);
                            }
                            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                            if (m_RepositoryContainer.m_FactoryInitializer)
                            {
                                try
                                {
                                    wf11VktDkhHaqlwkwW.rWpb5gxl3j(wf11VktDkhHaqlwkwW.FF6bTUsDDm(), 1);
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
        /// <summary>
        /// The attribute names wf11VktDkhHaqlwkwW as this class's license provider.
        /// </summary>
        [LicenseProvider(typeof(wf11VktDkhHaqlwkwW))]
        private class LicensedComponent
        {
            /// <summary>
            /// Asks LicenseManager to validate the provider type itself, not this class.
            /// LicenseManager throws LicenseException when no valid license is granted.
            /// </summary>
            private void Validate()
            {
                LicenseManager.Validate(typeof(wf11VktDkhHaqlwkwW));
            }
            public LicensedComponent()
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
            }
        }
        /// <summary>
        /// License object that keeps an owner and a key string; LicenseKey returns the key exactly
        /// as given, and Dispose does nothing.
        /// </summary>
        internal class ProviderLicense : License
        {
            public ProviderLicense(object owner, string key)
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
                _AlgoContainer = owner;
                m_FieldContainer = key;
            }
            public override string LicenseKey
            {
                get
                {
                    return m_FieldContainer;
                }
            }
            public override void Dispose()
            {
            }
            private object _AlgoContainer;
            private string m_FieldContainer;
            /// <summary>
            /// Not set by the constructor; it stays null until assigned elsewhere.
            /// </summary>
            internal object _InterceptorContainer;
        }
        internal partial class G3edJfzbnNjWhbGJph : RSA
        {
            /// <summary>
            /// Two integer constants of the RSA subclass below, valued 1 and 2.
            /// </summary>
            private const int _PolicyContainer = 1;
            private const int _AnnotationContainer = 2;
            internal static byte[] _ExporterContainer;
            /// <summary>
            /// Set to 256 by the constructor.
            /// </summary>
            internal int _VisitorContainer;
            internal RU9vc0b45VlZyLoLNYl _RoleContainer;
            internal RU9vc0b45VlZyLoLNYl _WatcherContainer;
            internal RU9vc0b45VlZyLoLNYl _ReaderContainer;
            internal RU9vc0b45VlZyLoLNYl m_MerchantContainer;
            internal RU9vc0b45VlZyLoLNYl _AccountContainer;
            internal RU9vc0b45VlZyLoLNYl eventContainer;
            internal RU9vc0b45VlZyLoLNYl _StateContainer;
            internal RU9vc0b45VlZyLoLNYl _PublisherContainer;
            /// <summary>
            /// The only setup beyond the shared call is giving _VisitorContainer its starting
            /// value; the eight RU9vc0b45VlZyLoLNYl fields stay null.
            /// </summary>
            public G3edJfzbnNjWhbGJph()
            {
                sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
                _VisitorContainer = 256;
            }
        }
    }
}
