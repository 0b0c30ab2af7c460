/*
 * Enforces license limits at run time inside AdapterInspector. Timer-driven checkers watch an
 * expiry time, a count of elapsed days, a usage count and a recurring server confirmation. When a
 * limit is passed, they set the current license status, can show a message, and can end the
 * process. MessageNotifier, DayCounterChecker and UsageCounterChecker change their LicenseData
 * under one static lock and save it to two targets after each change. A CounterState records how
 * many checkers have tripped, so enforcement can wait until a set number of them have. The file
 * also declares a License subclass and an RSA subclass that holds a key size in bytes.
 */
using IntelliLock.Licensing;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Xml;
using Formatting = System.Xml.Formatting;

namespace Licensing
{
    internal partial class AdapterInspector : System.ComponentModel.LicenseProvider
    {
        /// <summary>
        /// The attribute names AdapterInspector as the provider. ValidateLicense passes
        /// AdapterInspector to LicenseManager.Validate, which throws LicenseException when no valid
        /// license is granted.
        /// </summary>
        [System.ComponentModel.LicenseProvider(typeof(AdapterInspector))]
        private class LicenseValidationHost
        {
            private void ValidateLicense()
            {
                System.ComponentModel.LicenseManager.Validate(typeof(AdapterInspector));
            }

            /// <summary>
            /// Every constructor in this file calls Bootstrap.InitializerHelper.EnsureLoaded first,
            /// before any field is assigned.
            /// </summary>
            public LicenseValidationHost()
            {
                Bootstrap.InitializerHelper.EnsureLoaded();
            }
        }

        /// <summary>
        /// A License object that holds the object c and the key string f. LicenseKey returns f
        /// unchanged, so a null f gives a null key.
        /// </summary>
        internal class GuardedLicense : System.ComponentModel.License
        {
            private object interpreterClient;
            private string _AccountClient;
            internal object _DescriptorClient;

            public GuardedLicense(object c, string f)
            {
                Bootstrap.InitializerHelper.EnsureLoaded();
                interpreterClient = c;
                _AccountClient = f;
            }

            public override string LicenseKey
            {
                get
                {
                    return _AccountClient;
                }
            }
            /// <summary>
            /// Left empty because the fields are plain references with nothing to release.
            /// </summary>
            public override void Dispose()
            {
            }
        }

        /// <summary>
        /// Expiry action driven by a single timer. When the timer fires, OnExpired records one trip
        /// in the CounterState. Once the trip rule is met, it marks the license expired (or invalid
        /// clock), optionally shows a fixed message, and may terminate the process.
        /// </summary>
        private class ExpirationHandler
        {
            /// <summary>
            /// Static slot for the active handler. ReleaseTimer disposes the timer and then clears
            /// this slot.
            /// </summary>
            internal static ExpirationHandler writerSingleton;
            internal System.Threading.Timer _DefinitionSingleton;
            internal CounterState _StructSingleton;
            /// <summary>
            /// Guards the trip counter so this handler adds at most one trip, however many times
            /// OnExpired runs.
            /// </summary>
            private bool m_ListSingleton = false;
            private LicenseState strategySingleton;
            private Assembly m_ObjectSingleton;

            public ExpirationHandler(LicenseState c, Assembly f)
            {
                Bootstrap.InitializerHelper.EnsureLoaded();
                m_ObjectSingleton = f;
                strategySingleton = c;
            }

            public void ReleaseTimer()
            {
                if (_DefinitionSingleton != null)
                {
                    _DefinitionSingleton.Dispose();
                }
                writerSingleton = null;
            }

            /// <summary>
            /// The object parameter matches the TimerCallback signature. Its value is ignored.
            /// </summary>
            internal void OnExpired(object c)
            {
                try
                {
                    // This is in its own try so that a null timer cannot stop the expiry decision
                    // that follows.
                    _DefinitionSingleton.Dispose();
                }
                catch
                {
                }
                if (m_ListSingleton == false)
                {
                    _StructSingleton.m_IteratorSingleton += 1;
                    m_ListSingleton = true;
                }

                // The whole decision sits in a try with an empty catch, so no exception escapes
                // onto the timer thread. A failure partway through leaves whatever status had
                // already been set.
                try
                {
                    // Trip rule. With listWatcher true, the handler acts only once
                    // m_IteratorSingleton reaches utilsSingleton: for example, with utilsSingleton
                    // 2, a first trip gives 2 <= 1, which is false, and a second checker's trip
                    // gives 2 <= 2, which is true. With listWatcher false, the first trip is
                    // enough.
                    if ((strategySingleton.listWatcher == true && _StructSingleton.utilsSingleton <= _StructSingleton.m_IteratorSingleton) || (strategySingleton.listWatcher == false && _StructSingleton.m_IteratorSingleton > 0))
                    {
                        // _ErrorWatcher chooses the reported reason: InvalidLocalClock when set,
                        // Expired otherwise.
                        if (strategySingleton != null && strategySingleton._ErrorWatcher)
                        {
                            EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.InvalidLocalClock;
                        }
                        else
                        {
                            EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.Expired;
                        }
                        // The status is also copied into the field for the current storage
                        // location, HDD or ExternalAssembly. Any other location keeps only the
                        // general status.
                        if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
                        {
                            EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = EvaluationMonitor.CurrentLicense.LicenseStatus;
                        }
                        if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
                        {
                            EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = EvaluationMonitor.CurrentLicense.LicenseStatus;
                        }
                        // When valSingleton is set, m_AlgoSingleton is shown as is, with no
                        // placeholder replacement, unlike the other checkers.
                        if (strategySingleton.valSingleton)
                        {
                            if (strategySingleton.infoWatcher == true)
                            {
                                // This backup timer calls InfoWatcherHost.OnTimerTick after
                                // _BaseVisitor milliseconds. It is started before the message is
                                // shown, so it is already running while the message is up.
                                if (m_BroadcasterVisitor == true)
                                {
                                    InfoWatcherHost._InfoSingleton = new System.Threading.Timer(new InfoWatcherHost().OnTimerTick, null, _BaseVisitor, 30000);
                                }

                                try
                                {
                                    // EnableWindow is called with the main window handle only on
                                    // Windows. Any failure is ignored so the message still
                                    // appears.
                                    if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                                    {
                                        EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                    }
                                }
                                catch { }
                            }
                            ShowMessage(strategySingleton.m_AlgoSingleton);
                        }
                        // LicenseExpiredCall runs before any termination, so its handlers get a
                        // chance to run.
                        EvaluationMonitor.LicenseExpiredCall();

                        if (strategySingleton.infoWatcher == true)
                        {
                            try
                            {
                                // Ends the process with exit code 1 when infoWatcher is set. If
                                // this throws, the backup timer started above may still end the
                                // process.
                                TerminateProcess(GetCurrentProcess(), 1);
                            }
                            catch { }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Delayed forced exit. The expiry paths store a timer in _InfoSingleton that calls
        /// OnTimerTick.
        /// </summary>
        private class InfoWatcherHost
        {
            internal static System.Threading.Timer _InfoSingleton;

            public InfoWatcherHost()
            {
                Bootstrap.InitializerHelper.EnsureLoaded();
            }

            internal void OnTimerTick(object c)
            {
                // The timer is disposed first, so the 30000 ms period does not produce a second
                // tick even if termination fails.
                _InfoSingleton.Dispose();
                try
                {
                    TerminateProcess(GetCurrentProcess(), 1);
                }
                catch { }
            }
        }

        /// <summary>
        /// utilsSingleton is the number of trips required when listWatcher is set.
        /// m_IteratorSingleton is the running trip count, and each checker instance adds at most
        /// one to it.
        /// </summary>
        internal class CounterState
        {
            internal int utilsSingleton;
            internal int m_IteratorSingleton;

            public CounterState()
            {
                Bootstrap.InitializerHelper.EnsureLoaded();
            }
        }

        /// <summary>
        /// Enforces an expiry time that resists setting the clock back. Each tick advances a stored
        /// last-seen time only when the clock has moved forward. Expiry compares that stored time,
        /// not the clock, with m_MockWatcher, then follows the same trip, status, message and
        /// termination steps as the other checkers.
        /// </summary>
        internal class MessageNotifier
        {
            /// <summary>
            /// Static slot for the active notifier. DisposeTimer disposes repositorySingleton and
            /// then clears this slot.
            /// </summary>
            internal static MessageNotifier filterSingleton;
            internal System.Threading.Timer repositorySingleton;
            internal CounterState messageSingleton;
            private bool _ProcSingleton = false;
            private LicenseState _ValClient;
            internal LicenseData bridgeClient;
            private Type visitorClient;
            private byte[] _WatcherClient = new byte[0];
            private byte[] m_SingletonClient = new byte[0];
            private string m_ClientClient = string.Empty;
            private string m_IdentifierClient = string.Empty;
            public MessageNotifier(LicenseState c, LicenseData f, Type g, byte[] l, byte[] p, string r, string u)
            {
                Bootstrap.InitializerHelper.EnsureLoaded();
                _ValClient = c;
                bridgeClient = f;
                visitorClient = g;
                _WatcherClient = l;
                m_SingletonClient = p;
                m_ClientClient = r;
                m_IdentifierClient = u;
            }
            public void DisposeTimer()
            {
                if (repositorySingleton != null)
                {
                    repositorySingleton.Dispose();
                }
                filterSingleton = null;
            }
            /// <summary>
            /// Runs under the static _AttributeVisitor lock, which the day and usage checkers also
            /// take. Changes to LicenseData and the saves that follow therefore never interleave
            /// between checkers.
            /// </summary>
            internal void CheckAndNotify(object c)
            {
                lock (_AttributeVisitor)
                {
                    // The stored time only moves forward. If the clock is set back, Now is
                    // earlier, nothing is saved, and the later stored time stays in place.
                    if (DateTime.Compare(DateTime.Now, bridgeClient.m_WorkerWatcher) >= 0)
                    {
                        bridgeClient.m_WorkerWatcher = DateTime.Now;
                        // Saved once for each of the two strings passed to the constructor, so
                        // both targets hold the same updated data.
                        SaveLicenseData(ref bridgeClient, visitorClient, m_ClientClient);
                        SaveLicenseData(ref bridgeClient, visitorClient, m_IdentifierClient);
                    }

                    // This uses the stored time, so once an earlier tick has recorded a time at or
                    // after m_MockWatcher, setting the clock back still trips here on every later
                    // tick.
                    if (bridgeClient.m_WorkerWatcher >= _ValClient.m_MockWatcher)
                    {
                        if (_ProcSingleton == false)
                        {
                            messageSingleton.m_IteratorSingleton += 1;
                            _ProcSingleton = true;
                        }

                        if ((_ValClient.listWatcher == true && messageSingleton.utilsSingleton <= messageSingleton.m_IteratorSingleton) || (_ValClient.listWatcher == false && messageSingleton.m_IteratorSingleton > 0))
                        {
                            try
                            {
                                if (_ValClient != null && _ValClient._ErrorWatcher)
                                {
                                    EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.InvalidLocalClock;
                                }
                                else
                                {
                                    EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.Expired;
                                }
                                if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
                                {
                                    EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = EvaluationMonitor.CurrentLicense.LicenseStatus;
                                }
                                if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
                                {
                                    EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = EvaluationMonitor.CurrentLicense.LicenseStatus;
                                }
                                // The timer is disposed before the message is shown, so no further
                                // ticks are scheduled.
                                repositorySingleton.Dispose();
                                if (_ValClient._MessageWatcher)
                                {
                                    // The message template gets its placeholders replaced by the
                                    // expiry time and the current time, both in the default string
                                    // format.
                                    string l = _ValClient.serviceSingleton;
                                    l = l.Replace(PlaceholderTokens.m_TaskWatcher, _ValClient.m_MockWatcher.ToString());
                                    l = l.Replace(PlaceholderTokens._DatabaseWatcher, DateTime.Now.ToString());
                                    if (_ValClient.infoWatcher == true)
                                    {
                                        if (m_BroadcasterVisitor == true)
                                        {
                                            InfoWatcherHost._InfoSingleton = new System.Threading.Timer(new InfoWatcherHost().OnTimerTick, null, _BaseVisitor, 30000);
                                        }

                                        try
                                        {
                                            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                                            {
                                                EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                            }
                                        }
                                        catch { }
                                    }
                                    ShowMessage(l);
                                }
                                EvaluationMonitor.LicenseExpiredCall();
                                if (_ValClient.infoWatcher == true)
                                {
                                    try
                                    {
                                        TerminateProcess(GetCurrentProcess(), 1);
                                    }
                                    catch { }
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enforces a limit on days of use. It counts whole days elapsed since a stored reference
        /// time, moves that reference forward by the days counted, and trips once the count exceeds
        /// m_ParamWatcher.
        /// </summary>
        internal class DayCounterChecker
        {
            internal static DayCounterChecker _ExceptionClient;
            internal System.Threading.Timer m_ComparatorClient;
            private LicenseState serviceClient;
            internal LicenseData m_ValueClient;
            internal CounterState schemaClient;
            private bool m_ExporterClient = false;
            private Type m_AuthenticationClient;
            private byte[] m_AlgoClient = new byte[0];
            private byte[] _SerializerClient = new byte[0];
            private string _PageClient = string.Empty;
            private string _PolicyClient = string.Empty;
            public DayCounterChecker(LicenseState c, LicenseData f, Type g, byte[] l, byte[] p, string r, string u)
            {
                Bootstrap.InitializerHelper.EnsureLoaded();
                serviceClient = c;
                m_ValueClient = f;
                m_AuthenticationClient = g;
                m_AlgoClient = l;
                _SerializerClient = p;
                _PageClient = r;
                _PolicyClient = u;
            }
            public void DisposeTimer()
            {
                if (m_ComparatorClient != null)
                {
                    m_ComparatorClient.Dispose();
                }
                _ExceptionClient = null;
            }
            /// <summary>
            /// Runs under the shared _AttributeVisitor lock, like the other data-backed checkers.
            /// </summary>
            internal void CheckElapsedDays(object c)
            {
                lock (_AttributeVisitor)
                {
                    // The condition is true exactly when at least one whole day separates now from
                    // m_ProducerWatcher, in either direction, because the counter is compared with
                    // itself plus the absolute day difference.
                    if (m_ValueClient.m_ImporterWatcher != m_ValueClient.m_ImporterWatcher + Math.Abs(DateTime.Now.Subtract(m_ValueClient.m_ProducerWatcher).Days))
                    {
                        DateTime now = DateTime.Now;
                        // Clock ahead of the reference: for example, 3 days and 5 hours later
                        // gives days2 = 3. The counter rises by 3 and the reference moves forward
                        // 3 days, so the 5 leftover hours count toward the next day.
                        if (DateTime.Now.CompareTo(m_ValueClient.m_ProducerWatcher) > 0)
                        {
                            int days2 = Math.Abs(DateTime.Now.Subtract(m_ValueClient.m_ProducerWatcher).Days);
                            m_ValueClient.m_ImporterWatcher += days2;
                            if (days2 > 0)
                            {
                                m_ValueClient.m_ProducerWatcher = m_ValueClient.m_ProducerWatcher.AddDays((double)days2);
                            }
                        }
                        else
                        {
                            // Clock behind the reference by at least a day: the reference is reset
                            // to now and the counter is left alone. Going back in time therefore
                            // never lowers the day count.
                            m_ValueClient.m_ProducerWatcher = now;
                        }
                        // The updated count is published on the current license and saved to both
                        // targets only when this branch runs.
                        EvaluationMonitor.CurrentLicense.ExpirationDays_Current = m_ValueClient.m_ImporterWatcher;
                        SaveLicenseData(ref m_ValueClient, m_AuthenticationClient, _PageClient);
                        SaveLicenseData(ref m_ValueClient, m_AuthenticationClient, _PolicyClient);
                    }
                    // This uses a strict greater-than: with m_ParamWatcher 30, a count of 30 still
                    // passes and 31 trips.
                    if (m_ValueClient.m_ImporterWatcher > serviceClient.m_ParamWatcher)
                    {
                        if (m_ExporterClient == false)
                        {
                            schemaClient.m_IteratorSingleton += 1;
                            m_ExporterClient = true;
                        }
                        if ((serviceClient.listWatcher == true && schemaClient.utilsSingleton <= schemaClient.m_IteratorSingleton) || (serviceClient.listWatcher == false && schemaClient.m_IteratorSingleton > 0))
                        {
                            try
                            {
                                if (serviceClient != null && serviceClient._ErrorWatcher)
                                {
                                    EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.InvalidLocalClock;
                                }
                                else
                                {
                                    EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.Expired;
                                }
                                if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
                                {
                                    EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = EvaluationMonitor.CurrentLicense.LicenseStatus;
                                }
                                if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
                                {
                                    EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = EvaluationMonitor.CurrentLicense.LicenseStatus;
                                }
                                m_ComparatorClient.Dispose();
                                if (serviceClient._RepositoryWatcher)
                                {
                                    // Days left are clamped to zero so the message never shows a
                                    // negative number.
                                    int days2 = serviceClient.m_ParamWatcher - m_ValueClient.m_ImporterWatcher;
                                    if (days2 < 0)
                                    {
                                        days2 = 0;
                                    }
                                    // Placeholders in the template are filled with days used, the
                                    // day limit, and days left.
                                    string by = serviceClient.comparatorSingleton;
                                    by = by.Replace(PlaceholderTokens.tokenWatcher, m_ValueClient.m_ImporterWatcher.ToString());
                                    by = by.Replace(PlaceholderTokens._RecordWatcher, serviceClient.m_ParamWatcher.ToString());
                                    by = by.Replace(PlaceholderTokens._AttrWatcher, days2.ToString());
                                    if (serviceClient.infoWatcher == true)
                                    {
                                        if (m_BroadcasterVisitor == true)
                                        {
                                            InfoWatcherHost._InfoSingleton = new System.Threading.Timer(new InfoWatcherHost().OnTimerTick, null, _BaseVisitor, 30000);
                                        }

                                        try
                                        {
                                            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                                            {
                                                EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                            }
                                        }
                                        catch { }
                                    }
                                    ShowMessage(by);
                                }
                                EvaluationMonitor.LicenseExpiredCall();
                                if (serviceClient.infoWatcher == true)
                                {
                                    try
                                    {
                                        TerminateProcess(GetCurrentProcess(), 1);
                                    }
                                    catch { }
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enforces a usage limit. Each tick adds one to proxyWatcher, publishes the value, saves
        /// it to both targets, and trips once the count reaches iteratorWatcher.
        /// </summary>
        internal class UsageCounterChecker
        {
            /// <summary>
            /// Static slot for the active checker. DisposeTimer disposes _PoolClient and then
            /// clears this slot.
            /// </summary>
            internal static UsageCounterChecker _GlobalClient;
            internal System.Threading.Timer _PoolClient;
            private LicenseState m_AdapterClient;
            internal LicenseData _AttributeClient;
            internal CounterState m_PublisherClient;
            private bool _MerchantClient = false;
            private Type _CustomerClient;
            private byte[] m_ConnectionClient = new byte[0];
            private byte[] _InitializerClient = new byte[0];
            private string m_ReaderClient = string.Empty;
            private string m_StateClient = string.Empty;
            public void DisposeTimer()
            {
                if (_PoolClient != null)
                {
                    _PoolClient.Dispose();
                }
                _GlobalClient = null;
            }
            public UsageCounterChecker(LicenseState c, LicenseData f, Type g, byte[] l, byte[] p, string r, string u)
            {
                Bootstrap.InitializerHelper.EnsureLoaded();
                m_AdapterClient = c;
                _AttributeClient = f;
                _CustomerClient = g;
                m_ConnectionClient = l;
                _InitializerClient = p;
                m_ReaderClient = r;
                m_StateClient = u;
            }
            /// <summary>
            /// Runs under the shared _AttributeVisitor lock. The increment and both saves happen on
            /// every call, even after the limit is reached, until the timer is disposed.
            /// </summary>
            internal void CheckUsageCount(object c)
            {
                lock (_AttributeVisitor)
                {
                    _AttributeClient.proxyWatcher++;
                    EvaluationMonitor.CurrentLicense.GlobalTime_Current = _AttributeClient.proxyWatcher;
                    SaveLicenseData(ref _AttributeClient, _CustomerClient, m_ReaderClient);
                    SaveLicenseData(ref _AttributeClient, _CustomerClient, m_StateClient);

                    // This uses greater-than-or-equal: with iteratorWatcher 100, the 100th call
                    // trips, unlike the day check, which needs the limit to be exceeded.
                    if (_AttributeClient.proxyWatcher >= m_AdapterClient.iteratorWatcher)
                    {
                        if (_MerchantClient == false)
                        {
                            m_PublisherClient.m_IteratorSingleton += 1;
                            _MerchantClient = true;
                        }

                        if ((m_AdapterClient.listWatcher == true && m_PublisherClient.utilsSingleton <= m_PublisherClient.m_IteratorSingleton) || (m_AdapterClient.listWatcher == false && m_PublisherClient.m_IteratorSingleton > 0))
                        {
                            if (m_AdapterClient != null && m_AdapterClient._ErrorWatcher)
                            {
                                EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.InvalidLocalClock;
                            }
                            else
                            {
                                EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.Expired;
                            }
                            if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
                            {
                                EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = EvaluationMonitor.CurrentLicense.LicenseStatus;
                            }
                            if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
                            {
                                EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = EvaluationMonitor.CurrentLicense.LicenseStatus;
                            }
                            _PoolClient.Dispose();
                            if (m_AdapterClient.m_WatcherSingleton)
                            {
                                // Units left are clamped to zero before they go into the message.
                                int days2 = m_AdapterClient.iteratorWatcher - _AttributeClient.proxyWatcher;
                                if (days2 < 0)
                                {
                                    days2 = 0;
                                }
                                // Placeholders are filled with the units used, the limit, and the
                                // units left.
                                string by = m_AdapterClient.m_AuthenticationSingleton;
                                by = by.Replace(PlaceholderTokens._CallbackWatcher, _AttributeClient.proxyWatcher.ToString());
                                by = by.Replace(PlaceholderTokens._ProccesorWatcher, m_AdapterClient.iteratorWatcher.ToString());
                                by = by.Replace(PlaceholderTokens.interceptorWatcher, days2.ToString());
                                if (m_AdapterClient.infoWatcher == true)
                                {
                                    if (m_BroadcasterVisitor == true)
                                    {
                                        InfoWatcherHost._InfoSingleton = new System.Threading.Timer(new InfoWatcherHost().OnTimerTick, null, _BaseVisitor, 30000);
                                    }

                                    try
                                    {
                                        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                                        {
                                            EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                    }
                                    catch { }
                                }
                                ShowMessage(by);
                            }
                            EvaluationMonitor.LicenseExpiredCall();
                            if (m_AdapterClient.infoWatcher)
                            {
                                try
                                {
                                    TerminateProcess(GetCurrentProcess(), 1);
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
        }

        internal partial class LicenseValidator
        {
            /// <summary>
            /// Creates the string-keyed _RequestSingleton table once, when the type is first used.
            /// </summary>
            static LicenseValidator()
            {
                Bootstrap.InitializerHelper.EnsureLoaded();
                _RequestSingleton = new Dictionary<string, LicenseValidator>();
            }

            /// <summary>
            /// Confirms the license with a server and disables it once no confirmation has arrived
            /// within _RulesSingleton seconds. The object parameter matches the TimerCallback
            /// signature. A boolean true selects request type 2, and any other value selects type
            /// 1.
            /// </summary>
            internal void ValidateWithServer(object c)
            {
                // When _ReponseSingleton is set, the method returns at once, skipping both the
                // exchange and the timeout check.
                if (_ReponseSingleton)
                {
                    return;
                }
                // Connects lazily. If connecting leaves _QueueSingleton null, the exchange is
                // skipped, but the timeout check below still runs.
                if (_QueueSingleton == null)
                {
                    Connect();
                }
                if (_QueueSingleton != null)
                {
                    try
                    {
                        byte[] dl = BitConverter.GetBytes(m_ObserverSingleton);
                        byte[] f = new byte[8];
                        // A fresh random value is made for each call, so an old reply cannot match
                        // a new request.
                        System.Security.Cryptography.RandomNumberGenerator.Fill(f);
                        // Request layout: 1 type byte, 8 bytes of m_ObserverSingleton at offset 1,
                        // 8 random bytes at offset 9, 16 bytes from _ConfigurationSingleton at
                        // offset 17, and m_DicSingleton from offset 33. For example, a 10-byte
                        // m_DicSingleton gives a 43-byte request.
                        byte[] g = new byte[1 + 8 + 8 + 16 + m_DicSingleton.Length];
                        if (c is bool && ((bool)c) == true)
                        {
                            g[0] = 2;
                        }
                        else
                        {
                            g[0] = 1;
                        }
                        Array.Copy(dl, 0, g, 1, 8);
                        Array.Copy(f, 0, g, 9, 8);
                        Array.Copy(_ConfigurationSingleton.ToByteArray(), 0, g, 17, 16);
                        Array.Copy(m_DicSingleton, 0, g, 33, m_DicSingleton.Length);
                        byte[] l = _QueueSingleton.Exchange(g, 13);
                        if (l != null && l.Length >= 8)
                        {
                            byte[] p = l;
                            // A reply is parsed only if it has at least 8 bytes and passes
                            // LicenseState.IsLicensed.
                            if (LicenseState.IsLicensed(p) == true)
                            {
                                MemoryStream r = new MemoryStream(p);
                                BinaryReader dn = new BinaryReader(r);
                                r.Position = 0;
                                // The reply is a 32-bit length, that many bytes, and then
                                // everything that remains. The remaining part must echo the random
                                // bytes and the 16 identifier bytes.
                                byte[] u = dn.ReadBytes(dn.ReadInt32());
                                byte[] @as = dn.ReadBytes((int)(r.Length - 4 - u.Length));
                                dn.Close();
                                if (BytesMatchAt(f, @as, 0, 0, 8) == true && BytesMatchAt(_ConfigurationSingleton.ToByteArray(), @as, 0, 8, 16) == true)
                                {
                                    // Only a matching echo refreshes the time of the last
                                    // confirmation. A mismatched or failed reply leaves the old
                                    // time in place, so the timeout keeps running toward its
                                    // limit.
                                    m_ServerSingleton = DateTime.Now;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // On any failure, the code disconnects and reconnects, each step in its
                        // own try, so a failing disconnect does not prevent the reconnect. This
                        // call does not send the request again.
                        try
                        {
                            Disconnect();
                        }
                        catch { }
                        try
                        {
                            Connect();
                        }
                        catch { }
                    }
                }
                // For example, with _RulesSingleton 600 and a last confirmation 660 seconds ago,
                // 660 > 600 and the license is disabled.
                if ((DateTime.Now - m_ServerSingleton).TotalSeconds > _RulesSingleton)
                {
                    // When m_ConfigurationClient is set, only m_ParamClient is marked Disabled.
                    // Otherwise the status for the current location is, and other locations are
                    // left unchanged.
                    if (EvaluationMonitor.CurrentLicense.m_ConfigurationClient)
                    {
                        EvaluationMonitor.CurrentLicense.m_ParamClient = IntelliLock.Licensing.LicenseStatus.Disabled;
                    }
                    else
                    {
                        if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
                        {
                            EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.LicenseStatus.Disabled;
                        }
                        if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
                        {
                            EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.LicenseStatus.Disabled;
                        }
                    }
                    // Validation stops before the timeout is reported, so these notifications run
                    // once, unless validation is started again.
                    StopValidation();
                    EvaluationMonitor.ServerTimeout(_WrapperSingleton);
                    EvaluationMonitor.ServerTimeout();
                    HandleServerTimeout(m_MockSingleton);
                }
            }
        }

        internal partial class ClientTable : System.Security.Cryptography.RSA
        {
            /// <summary>
            /// m_ParamsClient and _DispatcherClient are fixed at 1 and 2.
            /// </summary>
            private const int m_ParamsClient = 1;
            private const int _DispatcherClient = 2;
            internal static byte[] m_GetterClient;
            internal int _ClassClient;
            internal BigNumber setterClient;
            internal BigNumber m_ListenerClient;
            internal BigNumber _PropertyClient;
            internal BigNumber m_MapClient;
            internal BigNumber m_FieldClient;
            internal BigNumber _BroadcasterClient;
            internal BigNumber m_BaseClient;
            internal BigNumber _WorkerClient;

            public ClientTable()
            {
                Bootstrap.InitializerHelper.EnsureLoaded();
                // The default key size is 256 bytes, which is 2048 bits.
                _ClassClient = 256;
            }

            public ClientTable(int c)
            {
                Bootstrap.InitializerHelper.EnsureLoaded();
                // The bit count is converted to bytes by integer division: 1024 gives 128, and a
                // count that is not a multiple of 8, such as 1028, also gives 128.
                _ClassClient = c / 8;
            }
        }
    }
}
