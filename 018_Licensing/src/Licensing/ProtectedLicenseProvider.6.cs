/*
 * Nested helpers of the license provider that enforce evaluation limits. DateExpiryWatcher,
 * UsageDayWatcher and RemovalWatcher each keep a DispatcherState, a LicenseData and two save
 * locations. Their timer callbacks update the data under a lock on
 * ProtectedLicenseProvider.wrapperCandidate, save it to both locations and, once a limit is
 * passed, add one to a UsageCounter. When the counter meets the rule, they record an ended status
 * with EvaluationMonitor, stop their timer, may show a message, call LicenseExpiredCall and may
 * end the process. ExpiryWatcher runs the same ending on its first tick, and ReminderWatcher's
 * timer ends the process later.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Security.Cryptography;
using IntelliLock.Licensing;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace Licensing
{

    partial class ProtectedLicenseProvider : LicenseProvider
    {
        internal partial class LicenseCache
        {
            /// <summary>
            /// Initialize runs before the string-keyed dictionary modelProperty is created, so the
            /// bootstrap is in place before any cache entry can exist.
            /// </summary>
            static LicenseCache()
            {
                RuntimeBootstrap.Bootstrapper.Initialize();
                modelProperty = new Dictionary<string, LicenseCache>();
            }
        }
        /// <summary>
        /// The attribute binds this class to ProtectedLicenseProvider for the System.ComponentModel
        /// license manager.
        /// </summary>
        [LicenseProvider(typeof(ProtectedLicenseProvider))]
        private class LicenseValidator
        {
            private void ValidateLicense()
            {
                // LicenseManager.Validate throws a LicenseException when no valid license is
                // granted. The type checked here is ProtectedLicenseProvider itself, not
                // LicenseValidator.
                LicenseManager.Validate(typeof(ProtectedLicenseProvider));
            }
            public LicenseValidator()
            {
                RuntimeBootstrap.Bootstrapper.Initialize();
            }
        }
        private class ReminderWatcher
        {
            /// <summary>
            /// One static slot for the pending kill timer. Every watcher that starts a reminder
            /// writes a new Timer here and overwrites any earlier one.
            /// </summary>
            internal static Timer m_MethodAuthentication;

            /// <summary>
            /// Timer callback for the delayed shutdown. It fires first after
            /// ProtectedLicenseProvider.m_TokenCandidate milliseconds and then every 30000
            /// milliseconds.
            /// </summary>
            internal void OnReminderTick(object state)
            {
                // Disposing first stops the 30-second period from queuing more ticks.
                m_MethodAuthentication.Dispose();
                try
                {
                    // Ends the current process with code 1. Failures are swallowed, so if the call
                    // throws, the process keeps running and the timer is already gone.
                    ProtectedLicenseProvider.TerminateProcess(ProtectedLicenseProvider.GetCurrentProcess(), 1);
                }
                catch { };
            }
            public ReminderWatcher()
            {
                RuntimeBootstrap.Bootstrapper.Initialize();
            }
        }
        internal partial class AuthenticationSet : RSA
        {
            private const int m_ModelAuthentication = 1;
            private const int _WorkerAuthentication = 2;
            internal static byte[] _RepositoryAuthentication;
            /// <summary>
            /// Key size kept in bytes. It is 256 by default, or keySize / 8 with integer division:
            /// 2048 gives 256, 1024 gives 128, and 1001 gives 125.
            /// </summary>
            internal int m_CustomerAuthentication;
            internal AuthenticationKey _EventAuthentication;
            internal AuthenticationKey paramsAuthentication;
            internal AuthenticationKey _UtilsAuthentication;
            internal AuthenticationKey m_ServiceAuthentication;
            internal AuthenticationKey policyAuthentication;
            internal AuthenticationKey recordAuthentication;
            internal AuthenticationKey m_PublisherAuthentication;
            internal AuthenticationKey _BaseAuthentication;
            public AuthenticationSet()
            {
                RuntimeBootstrap.Bootstrapper.Initialize();
                m_CustomerAuthentication = 256;
            }
            public AuthenticationSet(int keySize)
            {
                RuntimeBootstrap.Bootstrapper.Initialize();
                m_CustomerAuthentication = keySize / 8;
            }
        }
        /// <summary>
        /// A License whose key is the string passed to the constructor. It also keeps a reference
        /// to the owner object.
        /// </summary>
        internal class ProviderLicense : License
        {
            private object requestAuthentication;
            private string testAuthentication;
            internal object testsAuthentication;

            /// <summary>
            /// Returns the key unchanged, including null if null was passed in.
            /// </summary>
            public override string LicenseKey
            {
                get
                {
                    return testAuthentication;
                }
            }

            /// <summary>
            /// Empty, so disposing the license releases nothing and leaves the key readable.
            /// </summary>
            public override void Dispose()
            {
            }

            public ProviderLicense(object owner, string key)
            {
                RuntimeBootstrap.Bootstrapper.Initialize();
                requestAuthentication = owner;
                testAuthentication = key;
            }
        }
        /// <summary>
        /// Counter that the watchers test before ending the evaluation. The watchers read
        /// m_ListAdapter as the threshold and add to m_ContextAdapter when they cross their own
        /// limit.
        /// </summary>
        internal class UsageCounter
        {
            /// <summary>
            /// Threshold compared against m_ContextAdapter when the DispatcherState's
            /// _AttributeRule is true. For example, with 2, the first watcher to cross its limit
            /// raises the count to 1 and nothing ends, and the second raises it to 2 and the ending
            /// runs.
            /// </summary>
            internal int m_ListAdapter;
            /// <summary>
            /// Number of limits crossed. When _AttributeRule is false, any value above zero is
            /// enough to end the evaluation.
            /// </summary>
            internal int m_ContextAdapter;
            public UsageCounter()
            {
                RuntimeBootstrap.Bootstrapper.Initialize();
            }
        }

        /// <summary>
        /// Enforces an end date. CheckExpiry compares the latest time seen, kept in
        /// LicenseData.dispatcherRule, against DispatcherState._PredicateRule.
        /// </summary>
        internal class DateExpiryWatcher
        {
            /// <summary>
            /// Static slot for the active instance. Reset2 clears it.
            /// </summary>
            internal static DateExpiryWatcher _PropertyAuthentication;
            DispatcherState _ResolverAuthentication = null;
            internal LicenseData wrapperAuthentication = null;
            /// <summary>
            /// Not set by the constructor. It must be assigned before the timer first fires,
            /// because CheckExpiry dereferences it once the date has passed.
            /// </summary>
            internal UsageCounter m_AuthenticationAuthentication;
            bool serverAuthentication = false;
            Type _InterpreterAuthentication;
            byte[] _ReponseAuthentication = new byte[0];
            byte[] _MerchantAuthentication = new byte[0];
            string _ContainerAuthentication = string.Empty;
            string messageAuthentication = string.Empty;

            public DateExpiryWatcher(DispatcherState settings, LicenseData data, Type dataType, byte[] primaryBytes, byte[] secondaryBytes, string primaryLocation, string secondaryLocation)
            {
                RuntimeBootstrap.Bootstrapper.Initialize();
                _ResolverAuthentication = settings;
                wrapperAuthentication = data;
                _InterpreterAuthentication = dataType;
                _ReponseAuthentication = primaryBytes;
                _MerchantAuthentication = secondaryBytes;
                _ContainerAuthentication = primaryLocation;
                messageAuthentication = secondaryLocation;
            }

            /// <summary>
            /// Stops this watcher's timer if one was created, then clears the static slot. The slot
            /// is cleared even when it holds a different instance.
            /// </summary>
            public void Reset2()
            {
                if (adapterAuthentication != null)
                {
                    adapterAuthentication.Dispose();
                }
                DateExpiryWatcher._PropertyAuthentication = null;
            }

            internal System.Threading.Timer adapterAuthentication;
            /// <summary>
            /// Timer callback. All reads and writes of the license data happen inside the shared
            /// lock, so ticks from the different watchers never update and save it at the same
            /// time.
            /// </summary>
            internal void CheckExpiry(object state)
            {
                // The lock object is shared with UsageDayWatcher and RemovalWatcher, so their
                // saves to the same locations do not interleave with this one.
                lock (ProtectedLicenseProvider.wrapperCandidate)
                {
                    // The stored time only moves forward. For example, if the stored time is day 5
                    // and the clock now reads day 7, it becomes day 7 and is saved to both
                    // locations. If the clock is later set back to day 3, it stays day 7, and
                    // setting the clock back does not undo expiry.
                    if (DateTime.Compare(DateTime.Now, wrapperAuthentication.dispatcherRule) >= 0)
                    {
                        wrapperAuthentication.dispatcherRule = DateTime.Now;
                        SaveLicenseData(ref wrapperAuthentication, _InterpreterAuthentication, _ContainerAuthentication);
                        SaveLicenseData(ref wrapperAuthentication, _InterpreterAuthentication, messageAuthentication);
                    };
                    // Expired when the latest time seen is at or past _PredicateRule; equal counts
                    // as expired.
                    if (wrapperAuthentication.dispatcherRule >= _ResolverAuthentication._PredicateRule)
                    {
                        // The flag makes this watcher add at most one to the counter, however many
                        // ticks follow.
                        if (!serverAuthentication)
                        {
                            m_AuthenticationAuthentication.m_ContextAdapter++;
                            serverAuthentication = true;
                        };
                        // With _AttributeRule true, the ending waits until the count reaches
                        // m_ListAdapter. Otherwise a single crossed limit from any watcher is
                        // enough.
                        if ((_ResolverAuthentication._AttributeRule == true && m_AuthenticationAuthentication.m_ListAdapter <= m_AuthenticationAuthentication.m_ContextAdapter) || (_ResolverAuthentication._AttributeRule == false && m_AuthenticationAuthentication.m_ContextAdapter > 0))
                        {
                            // Every exception in the ending is swallowed. If a step throws before
                            // the timer is disposed, the timer keeps firing and the whole sequence
                            // is retried on the next tick.
                            try
                            {
                                // _StateRule chooses which ended status is recorded: TrialEnded
                                // when true, TrialPeriodEnded otherwise.
                                if (_ResolverAuthentication != null && _ResolverAuthentication._StateRule == true)
                                {
                                    EvaluationMonitor.CompareCandidate().WriteThread(LicenseStatus.TrialEnded);
                                }
                                else
                                {
                                    EvaluationMonitor.CompareCandidate().WriteThread(LicenseStatus.TrialPeriodEnded);
                                }
                                // FillThread's result goes to AddThread when the location is HDD
                                // and to RestartThread when it is ExternalAssembly. Other
                                // locations call neither.
                                if (EvaluationMonitor.CompareCandidate().RegisterThread() == LicenseLocation.HDD)
                                {
                                    EvaluationMonitor.CompareCandidate().AddThread(EvaluationMonitor.CompareCandidate().FillThread());
                                }
                                if (EvaluationMonitor.CompareCandidate().RegisterThread() == LicenseLocation.ExternalAssembly)
                                {
                                    EvaluationMonitor.CompareCandidate().RestartThread(EvaluationMonitor.CompareCandidate().FillThread());
                                }
                                // Stops further checks. Without this, every later tick would
                                // repeat the status write, the message and LicenseExpiredCall.
                                adapterAuthentication.Dispose();
                                // The message template procRule gets its tokens replaced by the
                                // expiry date and the current time, each in the default ToString
                                // format.
                                if (_ResolverAuthentication._ReaderRule == true)
                                {
                                    string message = _ResolverAuthentication.procRule;
                                    message = message.Replace(MessageTokens._ConfigurationRule, _ResolverAuthentication._PredicateRule.ToString());
                                    message = message.Replace(MessageTokens.m_FactoryRule, DateTime.Now.ToString());
                                    // In this mode the shutdown is armed before the message. If
                                    // helperCandidate is set, a reminder timer ends the process
                                    // after m_TokenCandidate milliseconds even while ShowMessage
                                    // has not returned.
                                    if (_ResolverAuthentication.strategyRule == true)
                                    {
                                        if (ProtectedLicenseProvider.helperCandidate)
                                        {
                                            ProtectedLicenseProvider.ReminderWatcher.m_MethodAuthentication = new Timer(new TimerCallback(new ProtectedLicenseProvider.ReminderWatcher().OnReminderTick), (object)null, ProtectedLicenseProvider.m_TokenCandidate, 30000);
                                        }
                                        try
                                        {
                                            // Disabling the main window is tried only on Windows.
                                            // A process without a main window passes a zero
                                            // handle, and any failure is ignored.
                                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                            {
                                                ProtectedLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                            }
                                        }
                                        catch { }
                                    }
                                    // ShowMessage runs only when _ReaderRule is true.
                                    // LicenseExpiredCall and the shutdown below run either way.
                                    ProtectedLicenseProvider.ShowMessage(message);
                                }
                                EvaluationMonitor.LicenseExpiredCall();
                                // Ends the process at once with code 1. This is separate from the
                                // optional reminder timer started above.
                                if (_ResolverAuthentication.strategyRule == true)
                                {
                                    try
                                    {
                                        ProtectedLicenseProvider.TerminateProcess(ProtectedLicenseProvider.GetCurrentProcess(), (int)1);
                                    }
                                    catch { }
                                }
                                return;
                            }
                            catch
                            { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enforces a limit on the number of days of use. LicenseData.m_CodeRule holds the days
        /// counted, m_MappingRule holds the point they were counted up to, and
        /// DispatcherState._StubRule is the allowed number of days.
        /// </summary>
        internal class UsageDayWatcher
        {
            internal static UsageDayWatcher _RegistryAuthentication;
            DispatcherState tagAuthentication;
            internal LicenseData _ProducerAuthentication;
            internal UsageCounter listenerAuthentication;
            bool _DicAuthentication = false;
            Type m_DecoratorAuthentication;
            byte[] issuerAuthentication = new byte[0];
            byte[] parameterAuthentication = new byte[0];
            string m_FacadeAuthentication = string.Empty;
            string advisorAuthentication = string.Empty;

            public UsageDayWatcher(DispatcherState settings, LicenseData data, Type dataType, byte[] primaryBytes, byte[] secondaryBytes, string primaryLocation, string secondaryLocation)
            {
                RuntimeBootstrap.Bootstrapper.Initialize();
                tagAuthentication = settings;
                _ProducerAuthentication = data;
                m_DecoratorAuthentication = dataType;
                issuerAuthentication = primaryBytes;
                parameterAuthentication = secondaryBytes;
                m_FacadeAuthentication = primaryLocation;
                advisorAuthentication = secondaryLocation;
            }

            public void Reset5()
            {
                if (visitorAuthentication != null)
                {
                    visitorAuthentication.Dispose();
                }
                _RegistryAuthentication = null;
            }

            internal System.Threading.Timer visitorAuthentication;
            /// <summary>
            /// Timer callback. It shares the lock with the other watchers and, like them, swallows
            /// all errors in its ending step.
            /// </summary>
            internal void CheckUsageDays(object state)
            {
                lock (ProtectedLicenseProvider.wrapperCandidate)
                {
                    // True whenever the whole-day distance between now and m_MappingRule is not
                    // zero, in either direction. Differences under 24 hours leave the data
                    // untouched.
                    if (_ProducerAuthentication.m_CodeRule != (_ProducerAuthentication.m_CodeRule + Math.Abs(DateTime.Now.Subtract(_ProducerAuthentication.m_MappingRule).Days)))
                    {
                        DateTime now = DateTime.Now;
                        // Forward case: the counted days grow by the whole days elapsed. For
                        // example, if m_MappingRule is day 1 08:00 and now is day 4 10:00, Days is
                        // 3, so 3 days are added and m_MappingRule becomes day 4 08:00. The
                        // leftover 2 hours are carried to the next check.
                        if (DateTime.Now.CompareTo(_ProducerAuthentication.m_MappingRule) > 0)
                        {
                            int elapsedDays = Math.Abs(DateTime.Now.Subtract(_ProducerAuthentication.m_MappingRule).Days);
                            _ProducerAuthentication.m_CodeRule = _ProducerAuthentication.m_CodeRule + elapsedDays;
                            if (elapsedDays > 0)
                            {
                                // Moving the mark by whole days rather than to now keeps the
                                // partial day, so those hours count toward the next day.
                                _ProducerAuthentication.m_MappingRule = _ProducerAuthentication.m_MappingRule.AddDays(elapsedDays);
                            }
                        }
                        else
                        {
                            // Clock is at least a day behind the mark: no days are added or
                            // removed. The mark is reset to now, so days are counted afresh from
                            // the earlier clock.
                            _ProducerAuthentication.m_MappingRule = now;
                        }
                        // Reports the new day count to EvaluationMonitor before both saves.
                        EvaluationMonitor.CompareCandidate().QueryThread(_ProducerAuthentication.m_CodeRule);
                        SaveLicenseData(ref _ProducerAuthentication, m_DecoratorAuthentication, m_FacadeAuthentication);
                        SaveLicenseData(ref _ProducerAuthentication, m_DecoratorAuthentication, advisorAuthentication);
                    };
                    // Strictly greater than the limit: with 30 allowed days, day 30 still runs and
                    // day 31 ends the evaluation. The date watcher uses at-or-past instead.
                    if (_ProducerAuthentication.m_CodeRule > tagAuthentication._StubRule)
                    {
                        // Adds this watcher's one contribution to the counter. The flag prevents
                        // later ticks from adding again.
                        if (!_DicAuthentication)
                        {
                            listenerAuthentication.m_ContextAdapter++;
                            _DicAuthentication = true;
                        }
                        if ((tagAuthentication._AttributeRule == true && listenerAuthentication.m_ListAdapter <= listenerAuthentication.m_ContextAdapter) || (tagAuthentication._AttributeRule == false && listenerAuthentication.m_ContextAdapter > 0))
                        {
                            try
                            {
                                if (tagAuthentication != null && tagAuthentication._StateRule == true)
                                {
                                    EvaluationMonitor.CompareCandidate().WriteThread(LicenseStatus.TrialEnded);
                                }
                                else
                                {
                                    EvaluationMonitor.CompareCandidate().WriteThread(LicenseStatus.TrialPeriodEnded);
                                }
                                if (EvaluationMonitor.CompareCandidate().RegisterThread() == LicenseLocation.HDD)
                                {
                                    EvaluationMonitor.CompareCandidate().AddThread(EvaluationMonitor.CompareCandidate().FillThread());
                                }
                                if (EvaluationMonitor.CompareCandidate().RegisterThread() == LicenseLocation.ExternalAssembly)
                                {
                                    EvaluationMonitor.CompareCandidate().RestartThread(EvaluationMonitor.CompareCandidate().FillThread());
                                }
                                visitorAuthentication.Dispose();
                                if (tagAuthentication.processRule == true)
                                {
                                    // Days left, clamped at zero so the message never shows a
                                    // negative number. The clamp matters here because this point
                                    // is reached only when used days exceed the limit.
                                    int remaining = tagAuthentication._StubRule - _ProducerAuthentication.m_CodeRule;
                                    if (remaining < 0)
                                        remaining = 0;
                                    // The template _InfoRule gets the used days, the allowed days
                                    // and the days left, in that token order.
                                    string message = tagAuthentication._InfoRule;
                                    message = message.Replace(MessageTokens.advisorRule, _ProducerAuthentication.m_CodeRule.ToString());
                                    message = message.Replace(MessageTokens.m_ObjectRule, tagAuthentication._StubRule.ToString());
                                    message = message.Replace(MessageTokens.algoRule, remaining.ToString());
                                    if (tagAuthentication.strategyRule == true)
                                    {
                                        if (ProtectedLicenseProvider.helperCandidate)
                                        {
                                            ProtectedLicenseProvider.ReminderWatcher.m_MethodAuthentication = new Timer(new TimerCallback(new ProtectedLicenseProvider.ReminderWatcher().OnReminderTick), (object)null, ProtectedLicenseProvider.m_TokenCandidate, 30000);
                                        }
                                        try
                                        {
                                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                            {
                                                ProtectedLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                            }
                                        }
                                        catch { }
                                    }
                                    ProtectedLicenseProvider.ShowMessage(message);
                                }
                                EvaluationMonitor.LicenseExpiredCall();
                                if (tagAuthentication.strategyRule == true)
                                {
                                    try
                                    {
                                        ProtectedLicenseProvider.TerminateProcess(ProtectedLicenseProvider.GetCurrentProcess(), (int)1);
                                    }
                                    catch { }
                                }
                                return;
                            }
                            catch
                            { }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Counts ticks of its own timer as uses. LicenseData._ProxyRule goes up by one per tick,
        /// and the evaluation ends once it reaches DispatcherState.m_MapRule.
        /// </summary>
        internal class RemovalWatcher
        {
            /// <summary>
            /// Disposes the timer if present and clears the static algoAuthentication slot,
            /// whichever instance it holds.
            /// </summary>
            public void Reset4()
            {
                if (_SystemAuthentication != null)
                {
                    _SystemAuthentication.Dispose();
                }
                RemovalWatcher.algoAuthentication = null;
            }
            internal static RemovalWatcher algoAuthentication;
            DispatcherState _ObjectAuthentication;
            internal LicenseData configurationAuthentication;
            internal UsageCounter _FactoryAuthentication;
            bool m_ProductAuthentication = false;
            Type m_ConsumerAuthentication;
            byte[] m_ManagerAuthentication = new byte[0];
            byte[] m_IndexerAuthentication = new byte[0];
            string setterAuthentication = string.Empty;
            string annotationAuthentication = string.Empty;

            /// <summary>
            /// Unlike the other two data watchers, this method has no try/catch, so an exception in
            /// any step leaves the method instead of being swallowed.
            /// </summary>
            internal void CheckRemoval(object state)
            {
                lock (ProtectedLicenseProvider.wrapperCandidate)
                {
                    // Each call adds exactly one, reports the new count to RemoveThread and saves
                    // it to both locations before the limit is checked. The count therefore
                    // persists even when the ending step fails.
                    configurationAuthentication._ProxyRule = configurationAuthentication._ProxyRule + 1;
                    EvaluationMonitor.CompareCandidate().RemoveThread(configurationAuthentication._ProxyRule);
                    SaveLicenseData(ref configurationAuthentication, m_ConsumerAuthentication, setterAuthentication);
                    SaveLicenseData(ref configurationAuthentication, m_ConsumerAuthentication, annotationAuthentication);
                    // At-or-above the limit: with m_MapRule 3, the third tick triggers.
                    if (configurationAuthentication._ProxyRule >= _ObjectAuthentication.m_MapRule)
                    {
                        if (!m_ProductAuthentication)
                        {
                            _FactoryAuthentication.m_ContextAdapter++;
                            m_ProductAuthentication = true;
                        }
                        // Same counter rule as the other watchers. This watcher contributes at
                        // most once because of its flag.
                        if ((_ObjectAuthentication._AttributeRule == true && _FactoryAuthentication.m_ListAdapter <= _FactoryAuthentication.m_ContextAdapter) || (_ObjectAuthentication._AttributeRule == false && _FactoryAuthentication.m_ContextAdapter > 0))
                        {
                            if (_ObjectAuthentication != null && _ObjectAuthentication._StateRule == true)
                            {
                                EvaluationMonitor.CompareCandidate().WriteThread(LicenseStatus.TrialEnded);
                            }
                            else
                            {
                                EvaluationMonitor.CompareCandidate().WriteThread(LicenseStatus.TrialPeriodEnded);
                            }
                            if (EvaluationMonitor.CompareCandidate().RegisterThread() == LicenseLocation.HDD)
                            {
                                EvaluationMonitor.CompareCandidate().AddThread(EvaluationMonitor.CompareCandidate().FillThread());
                            }
                            if (EvaluationMonitor.CompareCandidate().RegisterThread() == LicenseLocation.ExternalAssembly)
                            {
                                EvaluationMonitor.CompareCandidate().RestartThread(EvaluationMonitor.CompareCandidate().FillThread());
                            }
                            _SystemAuthentication.Dispose();
                            // The message comes from m_MethodSingleton, with tokens replaced by
                            // the count so far, the limit and the remainder clamped at zero.
                            if (_ObjectAuthentication.m_InitializerRule == true)
                            {
                                int remaining = _ObjectAuthentication.m_MapRule - configurationAuthentication._ProxyRule;
                                if (remaining < 0)
                                    remaining = 0;
                                string message = _ObjectAuthentication.m_MethodSingleton;
                                message = message.Replace(MessageTokens.m_SetterRule, configurationAuthentication._ProxyRule.ToString());
                                message = message.Replace(MessageTokens.m_AnnotationRule, _ObjectAuthentication.m_MapRule.ToString());
                                message = message.Replace(MessageTokens.m_SystemRule, remaining.ToString());
                                if (_ObjectAuthentication.strategyRule == true)
                                {
                                    if (ProtectedLicenseProvider.helperCandidate)
                                    {
                                        ProtectedLicenseProvider.ReminderWatcher.m_MethodAuthentication = new Timer(new TimerCallback(new ProtectedLicenseProvider.ReminderWatcher().OnReminderTick), (object)null, ProtectedLicenseProvider.m_TokenCandidate, 30000);
                                    }
                                    try
                                    {
                                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                        {
                                            ProtectedLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                    }
                                    catch { }
                                }
                                ProtectedLicenseProvider.ShowMessage(message);
                            }
                            EvaluationMonitor.LicenseExpiredCall();
                            if (_ObjectAuthentication.strategyRule == true)
                            {
                                try
                                {
                                    ProtectedLicenseProvider.TerminateProcess(ProtectedLicenseProvider.GetCurrentProcess(), (int)1);
                                }
                                catch { }
                            }
                        }
                    }
                }
            }

            internal System.Threading.Timer _SystemAuthentication;
            /// <summary>
            /// Resets the byte arrays and paths to empty before the bootstrap runs, then overwrites
            /// them with the arguments. The two byte arrays are only stored.
            /// </summary>
            public RemovalWatcher(DispatcherState settings, LicenseData data, Type dataType, byte[] primaryBytes, byte[] secondaryBytes, string primaryLocation, string secondaryLocation)
            {
                m_ManagerAuthentication = new byte[0];
                m_IndexerAuthentication = new byte[0];
                setterAuthentication = string.Empty;
                annotationAuthentication = string.Empty;
                RuntimeBootstrap.Bootstrapper.Initialize();
                _ObjectAuthentication = settings;
                configurationAuthentication = data;
                m_ConsumerAuthentication = dataType;
                m_ManagerAuthentication = primaryBytes;
                m_IndexerAuthentication = secondaryBytes;
                setterAuthentication = primaryLocation;
                annotationAuthentication = secondaryLocation;
            }
        }
        /// <summary>
        /// Ends the evaluation on the first tick of its timer without reading any license data. The
        /// timer's schedule therefore decides when the ending happens.
        /// </summary>
        private class ExpiryWatcher
        {
            internal static ExpiryWatcher _ProcAdapter;
            DispatcherState _SingletonAuthentication;
            internal Timer threadAuthentication;
            internal UsageCounter _CandidateAuthentication;
            bool _RuleAuthentication = false;
            Assembly roleAuthentication;

            /// <summary>
            /// Stops the timer if one was created and clears the static _ProcAdapter slot.
            /// </summary>
            public void Reset3()
            {
                if (threadAuthentication != null)
                {
                    threadAuthentication.Dispose();
                }
                ExpiryWatcher._ProcAdapter = null;
            }

            /// <summary>
            /// One-shot callback. It takes no lock, unlike the data watchers, and any exception in
            /// the ending is swallowed by the return below.
            /// </summary>
            internal void OnExpiryTick(object state)
            {
                try
                {
                    // Disposing first makes the timer fire only once. A failure to dispose is
                    // ignored and the ending still runs.
                    threadAuthentication.Dispose();
                }
                catch
                {
                }
                // Adds this watcher's one contribution to the counter, which must be assigned
                // before the tick because the constructor leaves it unset.
                if (!_RuleAuthentication)
                {
                    _CandidateAuthentication.m_ContextAdapter++;
                    _RuleAuthentication = true;
                }
                try
                {
                    // If the counter rule is not met, nothing else happens, and the timer is
                    // already disposed, so this watcher never checks again.
                    if ((_SingletonAuthentication._AttributeRule == true && _CandidateAuthentication.m_ListAdapter <= _CandidateAuthentication.m_ContextAdapter) || (_SingletonAuthentication._AttributeRule == false && _CandidateAuthentication.m_ContextAdapter > 0))
                    {
                        if (_SingletonAuthentication != null && _SingletonAuthentication._StateRule == true)
                        {
                            EvaluationMonitor.CompareCandidate().WriteThread(LicenseStatus.TrialEnded);
                        }
                        else
                        {
                            EvaluationMonitor.CompareCandidate().WriteThread(LicenseStatus.TrialPeriodEnded);
                        }
                        if (EvaluationMonitor.CompareCandidate().RegisterThread() == LicenseLocation.HDD)
                        {
                            EvaluationMonitor.CompareCandidate().AddThread(EvaluationMonitor.CompareCandidate().FillThread());
                        }
                        if (EvaluationMonitor.CompareCandidate().RegisterThread() == LicenseLocation.ExternalAssembly)
                        {
                            EvaluationMonitor.CompareCandidate().RestartThread(EvaluationMonitor.CompareCandidate().FillThread());
                        }
                        // mapperRule controls the message. The text in _AuthenticationSingleton is
                        // shown as is, with no token replacement.
                        if (_SingletonAuthentication.mapperRule == true)
                        {
                            if (_SingletonAuthentication.strategyRule == true)
                            {
                                if (ProtectedLicenseProvider.helperCandidate)
                                {
                                    ProtectedLicenseProvider.ReminderWatcher.m_MethodAuthentication = new Timer(new TimerCallback(new ProtectedLicenseProvider.ReminderWatcher().OnReminderTick), (object)null, ProtectedLicenseProvider.m_TokenCandidate, 30000);
                                }
                                try
                                {
                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                    {
                                        ProtectedLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                    }
                                }
                                catch { }
                            }
                            ProtectedLicenseProvider.ShowMessage(_SingletonAuthentication._AuthenticationSingleton);
                        }
                        EvaluationMonitor.LicenseExpiredCall();
                        if (_SingletonAuthentication.strategyRule == true)
                        {
                            try
                            {
                                ProtectedLicenseProvider.TerminateProcess(ProtectedLicenseProvider.GetCurrentProcess(), (int)1);
                            }
                            catch { }
                        }
                    }
                }
                catch
                {
                    // Any exception ends the callback quietly. A failure before LicenseExpiredCall
                    // therefore skips it and the shutdown.
                    return;
                }
            }
            /// <summary>
            /// Only stores the settings and the assembly. The timer and the counter are assigned
            /// from outside.
            /// </summary>
            public ExpiryWatcher(DispatcherState settings, Assembly assembly)
            {
                RuntimeBootstrap.Bootstrapper.Initialize();
                roleAuthentication = assembly;
                _SingletonAuthentication = settings;
            }
        }
    }
}
