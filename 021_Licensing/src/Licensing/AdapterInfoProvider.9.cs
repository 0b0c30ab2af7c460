/*
 * Enforces evaluation limits from callbacks inside the license provider. ExpiryChecker acts as
 * soon as its timer fires. DateExpiryChecker, UsageDayChecker and UsageCountChecker first update a
 * LicenseRecord, save it to two paths under a shared lock, and only act once its date, day count
 * or call count passes the limit in the ActivationRequest. Each checker counts itself once in a
 * CallCounters object to decide whether to act. When a checker acts, it sets an expired or
 * watermark status, persists that status according to the license location, may disable the main
 * window and show a message, raises the expiry event and may end the process, with
 * RecheckScheduler as a delayed second route to termination. LicenseValidator and
 * EvaluationLicense hook into System.ComponentModel licensing, and ImporterSet is an RSA subclass
 * whose key parts are read from XML.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;
using IntelliLock.Licensing;

namespace Licensing
{
    internal partial class AdapterInfoProvider : System.ComponentModel.LicenseProvider
    {
        internal partial class BackgroundLicenseSession
        {
            /// <summary>
            /// Every constructor in this file makes the Bootstrapper call first, before touching
            /// any field; here it runs before the shared string-keyed session table is created
            /// empty.
            /// </summary>
            static BackgroundLicenseSession()
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                m_TestsContainer = new Dictionary<string, AdapterInfoProvider.BackgroundLicenseSession>();
            }
        }

        /// <summary>
        /// Tally compared by every checker's trigger test: with the request's _MethodBase set a
        /// checker acts once _WorkerContainer &lt;= _CallbackContainer, otherwise it acts as soon
        /// as _CallbackContainer is above 0. Example: _WorkerContainer 2, first trip gives 1 (2
        /// &lt;= 1 false, nothing happens), second trip gives 2 (2 &lt;= 2 true, expiry handling
        /// runs).
        /// </summary>
        internal class CallCounters
        {
            public CallCounters()
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
            }

            /// <summary>
            /// Threshold of tripped checks needed before acting, used only when the request's
            /// _MethodBase flag is set.
            /// </summary>
            internal int _WorkerContainer;

            /// <summary>
            /// Number of checker instances that have tripped; each checker raises it at most once
            /// because of its own one-shot flag.
            /// </summary>
            internal int _CallbackContainer;
        }

        /// <summary>
        /// Timer-driven checker that treats the first firing of its timer as expiry; it holds the
        /// activation request and an assembly given at construction.
        /// </summary>
        private class ExpiryChecker
        {
            public ExpiryChecker(AdapterInfoProvider.ActivationRequest request, Assembly assembly)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                this._ParamsContainer = assembly;
                this.parserContainer = request;
            }

            /// <summary>
            /// Disposes the timer if one was assigned and clears the static slot, so a later check
            /// of _QueueContainer sees no active checker.
            /// </summary>
            public void StopTimer()
            {
                if (this._EventContainer != null)
                {
                    this._EventContainer.Dispose();
                }
                AdapterInfoProvider.ExpiryChecker._QueueContainer = null;
            }

            /// <summary>
            /// Disposes its own timer first so no further periodic callbacks are scheduled; the
            /// empty catch also covers a timer that was never assigned.
            /// </summary>
            internal void OnTimerElapsed(object state)
            {
                try
                {
                    this._EventContainer.Dispose();
                }
                catch
                {
                }
                // One-shot flag: repeated callbacks on this instance add to the shared tally only
                // once.
                if (!this.methodContainer)
                {
                    this.messageContainer._CallbackContainer++;
                    this.methodContainer = true;
                }
                try
                {
                    // Acts either when enough checkers have tripped (threshold mode) or when any
                    // has tripped (plain mode); see CallCounters for a worked case.
                    if ((this.parserContainer._MethodBase && this.messageContainer._WorkerContainer <= this.messageContainer._CallbackContainer) || (!this.parserContainer._MethodBase && this.messageContainer._CallbackContainer > 0))
                    {
                        // The request's testBase flag picks the watermark trial status instead of
                        // the plain expired status.
                        if (this.parserContainer != null && this.parserContainer.testBase)
                        {
                            EvaluationMonitor.CallInterceptor().VisitCreator(LicenseStatus.Trial_WithWatermark);
                        }
                        else
                        {
                            EvaluationMonitor.CallInterceptor().VisitCreator(LicenseStatus.EvaluationExpired);
                        }
                        // The value from CalcCreator is passed to ComputeCreator when the license
                        // lives on HDD and to ConnectCreator when it lives in an external
                        // assembly; other locations get neither call.
                        if (EvaluationMonitor.CallInterceptor().CompareCreator() == LicenseLocation.HDD)
                        {
                            EvaluationMonitor.CallInterceptor().ComputeCreator(EvaluationMonitor.CallInterceptor().CalcCreator());
                        }
                        if (EvaluationMonitor.CallInterceptor().CompareCreator() == LicenseLocation.ExternalAssembly)
                        {
                            EvaluationMonitor.CallInterceptor().ConnectCreator(EvaluationMonitor.CallInterceptor().CalcCreator());
                        }
                        // _InfoBase decides whether a message is shown at all; m_TaskBase adds the
                        // window lock and retry timer before the message, so they take effect
                        // before ShowMessage is reached.
                        if (this.parserContainer._InfoBase)
                        {
                            if (this.parserContainer.m_TaskBase)
                            {
                                if (AdapterInfoProvider.m_ReaderInterceptor)
                                {
                                    // Arms a second termination path that first fires after
                                    // expressionInterceptor ms and then every 30000 ms,
                                    // independent of whether the code below reaches
                                    // TerminateProcess; a new arming replaces the static reference
                                    // to any earlier timer.
                                    AdapterInfoProvider.RecheckScheduler._TaskContainer = new Timer(new TimerCallback(new AdapterInfoProvider.RecheckScheduler().OnRetryElapsed), null, AdapterInfoProvider.expressionInterceptor, 30000);
                                }
                                try
                                {
                                    // EnableWindow is only attempted on Windows, and any failure,
                                    // such as no main window, is swallowed.
                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                    {
                                        AdapterInfoProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                    }
                                }
                                catch
                                {
                                }
                            }
                            AdapterInfoProvider.ShowMessage(this.parserContainer.helperContainer);
                        }
                        // The expiry event fires whether or not a message was shown, and before
                        // any termination.
                        EvaluationMonitor.LicenseExpiredCall();
                        if (this.parserContainer.m_TaskBase)
                        {
                            try
                            {
                                // Exit code 1 marks the forced shutdown; this only happens when
                                // m_TaskBase is set.
                                AdapterInfoProvider.TerminateProcess(AdapterInfoProvider.GetCurrentProcess(), 1);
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

            /// <summary>
            /// Static slot for a checker of this kind; StopTimer resets it to null.
            /// </summary>
            internal static AdapterInfoProvider.ExpiryChecker _QueueContainer;

            /// <summary>
            /// Timer that drives OnTimerElapsed; disposed on the first callback or by StopTimer.
            /// </summary>
            internal Timer _EventContainer;

            /// <summary>
            /// Tally shared with the trigger test; this checker adds one to its _CallbackContainer
            /// on first trip.
            /// </summary>
            internal AdapterInfoProvider.CallCounters messageContainer;

            private bool methodContainer;

            /// <summary>
            /// Activation settings read on every callback: trigger mode, status choice, message
            /// text and whether to terminate.
            /// </summary>
            private AdapterInfoProvider.ActivationRequest parserContainer;

            private Assembly _ParamsContainer;
        }

        /// <summary>
        /// Holds the delayed hard-stop timer armed by the checkers when the window lock is
        /// requested.
        /// </summary>
        private class RecheckScheduler
        {
            public RecheckScheduler()
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
            }

            /// <summary>
            /// Disposes the static timer before terminating so its 30-second period cannot queue
            /// another run; if termination throws, the process keeps running and the error is
            /// swallowed.
            /// </summary>
            internal void OnRetryElapsed(object state)
            {
                AdapterInfoProvider.RecheckScheduler._TaskContainer.Dispose();
                try
                {
                    AdapterInfoProvider.TerminateProcess(AdapterInfoProvider.GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }

            /// <summary>
            /// Single static timer reference shared by all checkers; whichever checker armed it
            /// last owns it.
            /// </summary>
            internal static Timer _TaskContainer;
        }

        /// <summary>
        /// Checker that stops the product once a stored date reaches the expiry date in the
        /// request, saving the stored date on each call.
        /// </summary>
        internal class DateExpiryChecker
        {
            public DateExpiryChecker(AdapterInfoProvider.ActivationRequest request, AdapterInfoProvider.LicenseRecord record, Type recordType, byte[] firstKey, byte[] secondKey, string firstPath, string secondPath)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                // Key arrays and paths are set to empty first and then overwritten by the
                // arguments, so they end up holding whatever was passed in.
                this._ObserverContainer = new byte[0];
                this.publisherContainer = new byte[0];
                this.consumerContainer = string.Empty;
                this.registryContainer = string.Empty;
                this.m_InfoContainer = request;
                this.m_FactoryContainer = record;
                this._TemplateContainer = recordType;
                this._ObserverContainer = firstKey;
                this.publisherContainer = secondKey;
                this.consumerContainer = firstPath;
                this.registryContainer = secondPath;
            }

            public void StopTimer()
            {
                if (this.m_AttributeContainer != null)
                {
                    this.m_AttributeContainer.Dispose();
                }
                AdapterInfoProvider.DateExpiryChecker._SchemaContainer = null;
            }

            /// <summary>
            /// The lock on the shared object from stateInterceptor serializes this check with the
            /// other checkers' record updates and saves.
            /// </summary>
            internal void OnDateCheck(object state)
            {
                lock (AdapterInfoProvider.stateInterceptor())
                {
                    // The stored date only moves forward: stored 10th and now 12th gives 12th
                    // saved to both paths, but now 9th leaves 12th, so winding the clock back does
                    // not undo elapsed time for the expiry test below.
                    if (DateTime.Compare(DateTime.Now, this.m_FactoryContainer._ObjectBase) >= 0)
                    {
                        this.m_FactoryContainer._ObjectBase = DateTime.Now;
                        // The record is passed by ref to SaveRecord, once for each of the two
                        // paths, so both copies get the same updated date.
                        AdapterInfoProvider.SaveRecord(ref this.m_FactoryContainer, this._TemplateContainer, this.consumerContainer);
                        AdapterInfoProvider.SaveRecord(ref this.m_FactoryContainer, this._TemplateContainer, this.registryContainer);
                    }
                    // Expiry is reached when the stored date is on or after the request's
                    // _ProducerBase; reaching it counts this checker once in the tally.
                    if (this.m_FactoryContainer._ObjectBase >= this.m_InfoContainer._ProducerBase)
                    {
                        if (!this._ResolverContainer)
                        {
                            this.m_ProductContainer._CallbackContainer++;
                            this._ResolverContainer = true;
                        }
                        // Same trigger test as the other checkers; everything inside runs under
                        // the outer try, so any failure is swallowed and the lock is still
                        // released.
                        if ((this.m_InfoContainer._MethodBase && this.m_ProductContainer._WorkerContainer <= this.m_ProductContainer._CallbackContainer) || (!this.m_InfoContainer._MethodBase && this.m_ProductContainer._CallbackContainer > 0))
                        {
                            try
                            {
                                if (this.m_InfoContainer != null && this.m_InfoContainer.testBase)
                                {
                                    EvaluationMonitor.CallInterceptor().VisitCreator(LicenseStatus.Trial_WithWatermark);
                                }
                                else
                                {
                                    EvaluationMonitor.CallInterceptor().VisitCreator(LicenseStatus.EvaluationExpired);
                                }
                                if (EvaluationMonitor.CallInterceptor().CompareCreator() == LicenseLocation.HDD)
                                {
                                    EvaluationMonitor.CallInterceptor().ComputeCreator(EvaluationMonitor.CallInterceptor().CalcCreator());
                                }
                                if (EvaluationMonitor.CallInterceptor().CompareCreator() == LicenseLocation.ExternalAssembly)
                                {
                                    EvaluationMonitor.CallInterceptor().ConnectCreator(EvaluationMonitor.CallInterceptor().CalcCreator());
                                }
                                // Disposes this checker's timer so the expired state is handled
                                // only once; a timer that was never assigned throws here and skips
                                // the remaining steps.
                                this.m_AttributeContainer.Dispose();
                                if (this.m_InfoContainer.productBase)
                                {
                                    // Fills the configured message template: one placeholder gets
                                    // the expiry date and another the current time, both in
                                    // default ToString format.
                                    string message = this.m_InfoContainer.wrapperContainer;
                                    message = message.Replace(AdapterInfoProvider.ConfigStrings.m_ErrorBase, this.m_InfoContainer._ProducerBase.ToString());
                                    message = message.Replace(AdapterInfoProvider.ConfigStrings.m_PrinterBase, DateTime.Now.ToString());
                                    if (this.m_InfoContainer.m_TaskBase)
                                    {
                                        if (AdapterInfoProvider.m_ReaderInterceptor)
                                        {
                                            AdapterInfoProvider.RecheckScheduler._TaskContainer = new Timer(new TimerCallback(new AdapterInfoProvider.RecheckScheduler().OnRetryElapsed), null, AdapterInfoProvider.expressionInterceptor, 30000);
                                        }
                                        try
                                        {
                                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                            {
                                                AdapterInfoProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    // Shown only when productBase is set; the window lock and
                                    // retry timer above are applied first when m_TaskBase is set.
                                    AdapterInfoProvider.ShowMessage(message);
                                }
                                EvaluationMonitor.LicenseExpiredCall();
                                if (this.m_InfoContainer.m_TaskBase)
                                {
                                    try
                                    {
                                        AdapterInfoProvider.TerminateProcess(AdapterInfoProvider.GetCurrentProcess(), 1);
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

            /// <summary>
            /// Static slot for a date checker; StopTimer sets it back to null.
            /// </summary>
            internal static AdapterInfoProvider.DateExpiryChecker _SchemaContainer;

            internal Timer m_AttributeContainer;

            internal AdapterInfoProvider.CallCounters m_ProductContainer;

            private bool _ResolverContainer;

            private AdapterInfoProvider.ActivationRequest m_InfoContainer;

            /// <summary>
            /// Record holding the stored date (_ObjectBase); it is updated in place and saved
            /// through SaveRecord by ref.
            /// </summary>
            internal AdapterInfoProvider.LicenseRecord m_FactoryContainer;

            /// <summary>
            /// Type passed to SaveRecord along with the record for each save.
            /// </summary>
            private Type _TemplateContainer;

            private byte[] _ObserverContainer;

            private byte[] publisherContainer;

            private string consumerContainer;

            private string registryContainer;
        }

        /// <summary>
        /// Checker that counts days of use since a reference date stored in the record and stops
        /// the product once the count passes the request's limit.
        /// </summary>
        internal class UsageDayChecker
        {
            public UsageDayChecker(AdapterInfoProvider.ActivationRequest request, AdapterInfoProvider.LicenseRecord record, Type recordType, byte[] firstKey, byte[] secondKey, string firstPath, string secondPath)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                this.helperImporter = new byte[0];
                this.m_AttrImporter = new byte[0];
                this.m_ContainerImporter = string.Empty;
                this.propertyImporter = string.Empty;
                this._WrapperImporter = request;
                this.interceptorImporter = record;
                this.m_StructImporter = recordType;
                this.helperImporter = firstKey;
                this.m_AttrImporter = secondKey;
                this.m_ContainerImporter = firstPath;
                this.propertyImporter = secondPath;
            }

            public void StopTimer()
            {
                if (this.m_CreatorImporter != null)
                {
                    this.m_CreatorImporter.Dispose();
                }
                AdapterInfoProvider.UsageDayChecker.procContainer = null;
            }

            /// <summary>
            /// Runs under the same shared lock as the other checkers so counting and saving do not
            /// interleave.
            /// </summary>
            internal void OnUsageCheck(object state)
            {
                lock (AdapterInfoProvider.stateInterceptor())
                {
                    // True exactly when at least one whole day separates now from the reference
                    // date in either direction, since adding a nonzero absolute day difference
                    // changes valBase.
                    if (this.interceptorImporter.valBase != this.interceptorImporter.valBase + Math.Abs(DateTime.Now.Subtract(this.interceptorImporter.strategyBase).Days))
                    {
                        DateTime now = DateTime.Now;
                        // Forward case: reference Mon 09:00 and now Thu 15:00 give 3 days; valBase
                        // grows by 3 and the reference moves to Thu 09:00, so the extra 6 hours
                        // carry into the next check.
                        if (DateTime.Now.CompareTo(this.interceptorImporter.strategyBase) > 0)
                        {
                            int elapsedDays = Math.Abs(DateTime.Now.Subtract(this.interceptorImporter.strategyBase).Days);
                            this.interceptorImporter.valBase += elapsedDays;
                            if (elapsedDays > 0)
                            {
                                this.interceptorImporter.strategyBase = this.interceptorImporter.strategyBase.AddDays(elapsedDays);
                            }
                        }
                        else
                        {
                            // Backward case (clock at least a day behind the reference): the
                            // reference is reset to now and valBase is left unchanged, so days
                            // already counted are kept.
                            this.interceptorImporter.strategyBase = now;
                        }
                        // The new day count is reported through StopCreator and then saved to both
                        // paths.
                        EvaluationMonitor.CallInterceptor().StopCreator(this.interceptorImporter.valBase);
                        AdapterInfoProvider.SaveRecord(ref this.interceptorImporter, this.m_StructImporter, this.m_ContainerImporter);
                        AdapterInfoProvider.SaveRecord(ref this.interceptorImporter, this.m_StructImporter, this.propertyImporter);
                    }
                    // Trips only when the used days strictly exceed m_CandidateBase: with a limit
                    // of 30, day 30 still passes and day 31 trips.
                    if (this.interceptorImporter.valBase > this._WrapperImporter.m_CandidateBase)
                    {
                        if (!this.baseImporter)
                        {
                            this._DatabaseImporter._CallbackContainer++;
                            this.baseImporter = true;
                        }
                        if ((this._WrapperImporter._MethodBase && this._DatabaseImporter._WorkerContainer <= this._DatabaseImporter._CallbackContainer) || (!this._WrapperImporter._MethodBase && this._DatabaseImporter._CallbackContainer > 0))
                        {
                            try
                            {
                                if (this._WrapperImporter != null && this._WrapperImporter.testBase)
                                {
                                    EvaluationMonitor.CallInterceptor().VisitCreator(LicenseStatus.Trial_WithWatermark);
                                }
                                else
                                {
                                    EvaluationMonitor.CallInterceptor().VisitCreator(LicenseStatus.EvaluationExpired);
                                }
                                if (EvaluationMonitor.CallInterceptor().CompareCreator() == LicenseLocation.HDD)
                                {
                                    EvaluationMonitor.CallInterceptor().ComputeCreator(EvaluationMonitor.CallInterceptor().CalcCreator());
                                }
                                if (EvaluationMonitor.CallInterceptor().CompareCreator() == LicenseLocation.ExternalAssembly)
                                {
                                    EvaluationMonitor.CallInterceptor().ConnectCreator(EvaluationMonitor.CallInterceptor().CalcCreator());
                                }
                                // Disposes the timer so later callbacks stop; if it was never
                                // assigned, the exception skips the message and termination but is
                                // swallowed.
                                this.m_CreatorImporter.Dispose();
                                if (this._WrapperImporter.m_AttributeBase)
                                {
                                    // Remaining days are clamped at zero for the message: limit 30
                                    // and used 31 gives -1, shown as 0.
                                    int remaining = this._WrapperImporter.m_CandidateBase - this.interceptorImporter.valBase;
                                    if (remaining < 0)
                                    {
                                        remaining = 0;
                                    }
                                    // Template placeholders receive the days used, the day limit
                                    // and the clamped remainder, in that order of replacement.
                                    string message = this._WrapperImporter.creatorContainer;
                                    message = message.Replace(AdapterInfoProvider.ConfigStrings.configBase, this.interceptorImporter.valBase.ToString());
                                    message = message.Replace(AdapterInfoProvider.ConfigStrings.m_ComposerBase, this._WrapperImporter.m_CandidateBase.ToString());
                                    message = message.Replace(AdapterInfoProvider.ConfigStrings.m_IteratorBase, remaining.ToString());
                                    if (this._WrapperImporter.m_TaskBase)
                                    {
                                        if (AdapterInfoProvider.m_ReaderInterceptor)
                                        {
                                            AdapterInfoProvider.RecheckScheduler._TaskContainer = new Timer(new TimerCallback(new AdapterInfoProvider.RecheckScheduler().OnRetryElapsed), null, AdapterInfoProvider.expressionInterceptor, 30000);
                                        }
                                        try
                                        {
                                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                            {
                                                AdapterInfoProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    AdapterInfoProvider.ShowMessage(message);
                                }
                                EvaluationMonitor.LicenseExpiredCall();
                                if (this._WrapperImporter.m_TaskBase)
                                {
                                    try
                                    {
                                        AdapterInfoProvider.TerminateProcess(AdapterInfoProvider.GetCurrentProcess(), 1);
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

            /// <summary>
            /// Static slot for a day-count checker; StopTimer sets it back to null.
            /// </summary>
            internal static AdapterInfoProvider.UsageDayChecker procContainer;

            internal Timer m_CreatorImporter;

            private AdapterInfoProvider.ActivationRequest _WrapperImporter;

            /// <summary>
            /// Record holding the day count (valBase) and its reference date (strategyBase); both
            /// are changed in place before each save.
            /// </summary>
            internal AdapterInfoProvider.LicenseRecord interceptorImporter;

            internal AdapterInfoProvider.CallCounters _DatabaseImporter;

            private bool baseImporter;

            private Type m_StructImporter;

            private byte[] helperImporter;

            private byte[] m_AttrImporter;

            private string m_ContainerImporter;

            private string propertyImporter;
        }

        /// <summary>
        /// Checker that counts calls, saving the count on every call, and stops the product once
        /// the count reaches the request's limit.
        /// </summary>
        internal class UsageCountChecker
        {
            /// <summary>
            /// Disposes the timer if present and clears the static slot.
            /// </summary>
            public void StopTimer()
            {
                if (this._ServerImporter != null)
                {
                    this._ServerImporter.Dispose();
                }
                AdapterInfoProvider.UsageCountChecker.importerImporter = null;
            }

            public UsageCountChecker(AdapterInfoProvider.ActivationRequest request, AdapterInfoProvider.LicenseRecord record, Type recordType, byte[] firstKey, byte[] secondKey, string firstPath, string secondPath)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                this._MappingImporter = new byte[0];
                this.issuerImporter = new byte[0];
                this._InstanceImporter = string.Empty;
                this.adapterImporter = string.Empty;
                this._ValueImporter = request;
                this.stateImporter = record;
                this.m_AdvisorImporter = recordType;
                this._MappingImporter = firstKey;
                this.issuerImporter = secondKey;
                this._InstanceImporter = firstPath;
                this.adapterImporter = secondPath;
            }

            /// <summary>
            /// Each call adds one, reports the new count through PrepareInterceptor and saves it to
            /// both paths before the limit test, so the count is stored even when the limit is not
            /// reached.
            /// </summary>
            internal void OnCallCheck(object state)
            {
                lock (AdapterInfoProvider.stateInterceptor())
                {
                    this.stateImporter.m_SerializerBase++;
                    EvaluationMonitor.CallInterceptor().PrepareInterceptor(this.stateImporter.m_SerializerBase);
                    AdapterInfoProvider.SaveRecord(ref this.stateImporter, this.m_AdvisorImporter, this._InstanceImporter);
                    AdapterInfoProvider.SaveRecord(ref this.stateImporter, this.m_AdvisorImporter, this.adapterImporter);
                    // Inclusive limit: with _CallbackBase 5 the fifth call trips the check.
                    if (this.stateImporter.m_SerializerBase >= this._ValueImporter._CallbackBase)
                    {
                        if (!this.m_ClientImporter)
                        {
                            this._ConnectionImporter._CallbackContainer++;
                            this.m_ClientImporter = true;
                        }
                        // Unlike the other counting checkers, this block has no surrounding catch,
                        // so an exception from the status calls or the timer dispose leaves the
                        // callback at that point.
                        if ((this._ValueImporter._MethodBase && this._ConnectionImporter._WorkerContainer <= this._ConnectionImporter._CallbackContainer) || (!this._ValueImporter._MethodBase && this._ConnectionImporter._CallbackContainer > 0))
                        {
                            if (this._ValueImporter != null && this._ValueImporter.testBase)
                            {
                                EvaluationMonitor.CallInterceptor().VisitCreator(LicenseStatus.Trial_WithWatermark);
                            }
                            else
                            {
                                EvaluationMonitor.CallInterceptor().VisitCreator(LicenseStatus.EvaluationExpired);
                            }
                            if (EvaluationMonitor.CallInterceptor().CompareCreator() == LicenseLocation.HDD)
                            {
                                EvaluationMonitor.CallInterceptor().ComputeCreator(EvaluationMonitor.CallInterceptor().CalcCreator());
                            }
                            if (EvaluationMonitor.CallInterceptor().CompareCreator() == LicenseLocation.ExternalAssembly)
                            {
                                EvaluationMonitor.CallInterceptor().ConnectCreator(EvaluationMonitor.CallInterceptor().CalcCreator());
                            }
                            this._ServerImporter.Dispose();
                            if (this._ValueImporter.m_ObserverBase)
                            {
                                // Remaining calls are clamped at zero: limit 5 and count 6 gives
                                // -1, shown as 0.
                                int remaining = this._ValueImporter._CallbackBase - this.stateImporter.m_SerializerBase;
                                if (remaining < 0)
                                {
                                    remaining = 0;
                                }
                                // Template placeholders receive the call count, the call limit and
                                // the clamped remainder.
                                string message = this._ValueImporter.m_StructContainer;
                                message = message.Replace(AdapterInfoProvider.ConfigStrings._RequestBase, this.stateImporter.m_SerializerBase.ToString());
                                message = message.Replace(AdapterInfoProvider.ConfigStrings.m_ComparatorBase, this._ValueImporter._CallbackBase.ToString());
                                message = message.Replace(AdapterInfoProvider.ConfigStrings._AlgoBase, remaining.ToString());
                                if (this._ValueImporter.m_TaskBase)
                                {
                                    if (AdapterInfoProvider.m_ReaderInterceptor)
                                    {
                                        AdapterInfoProvider.RecheckScheduler._TaskContainer = new Timer(new TimerCallback(new AdapterInfoProvider.RecheckScheduler().OnRetryElapsed), null, AdapterInfoProvider.expressionInterceptor, 30000);
                                    }
                                    try
                                    {
                                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                        {
                                            AdapterInfoProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                AdapterInfoProvider.ShowMessage(message);
                            }
                            EvaluationMonitor.LicenseExpiredCall();
                            if (this._ValueImporter.m_TaskBase)
                            {
                                try
                                {
                                    AdapterInfoProvider.TerminateProcess(AdapterInfoProvider.GetCurrentProcess(), 1);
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
            /// Static slot for a call-count checker; StopTimer sets it back to null.
            /// </summary>
            internal static AdapterInfoProvider.UsageCountChecker importerImporter;

            internal Timer _ServerImporter;

            private AdapterInfoProvider.ActivationRequest _ValueImporter;

            /// <summary>
            /// Record whose m_SerializerBase holds the persisted call count.
            /// </summary>
            internal AdapterInfoProvider.LicenseRecord stateImporter;

            internal AdapterInfoProvider.CallCounters _ConnectionImporter;

            private bool m_ClientImporter;

            private Type m_AdvisorImporter;

            private byte[] _MappingImporter;

            private byte[] issuerImporter;

            private string _InstanceImporter;

            private string adapterImporter;
        }

        /// <summary>
        /// The LicenseProvider attribute ties this class to AdapterInfoProvider as its license
        /// provider.
        /// </summary>
        [System.ComponentModel.LicenseProvider(typeof(AdapterInfoProvider))]
        private class LicenseValidator
        {
            public LicenseValidator()
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
            }

            /// <summary>
            /// Asks LicenseManager to validate the AdapterInfoProvider type;
            /// LicenseManager.Validate throws LicenseException when no valid license can be
            /// granted.
            /// </summary>
            private void ValidateLicense()
            {
                System.ComponentModel.LicenseManager.Validate(typeof(AdapterInfoProvider));
            }
        }

        /// <summary>
        /// License object returned by the provider, holding the owning object and the key string
        /// given at construction.
        /// </summary>
        internal class EvaluationLicense : System.ComponentModel.License
        {
            public EvaluationLicense(object owner, string key)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                this._ProccesorImporter = owner;
                this._OrderImporter = key;
            }

            /// <summary>
            /// Returns the key exactly as passed to the constructor, which may be null.
            /// </summary>
            public override string LicenseKey
            {
                get
                {
                    return this._OrderImporter;
                }
            }

            /// <summary>
            /// Holds no unmanaged resources, so disposing does nothing.
            /// </summary>
            public override void Dispose()
            {
            }

            private object _ProccesorImporter;

            private string _OrderImporter;

            internal object _SpecificationImporter;
        }

        internal partial class ImporterSet : RSA
        {
            /// <summary>
            /// Stores 256 by default; the other constructor divides a bit size by 8, so this field
            /// is a length in bytes (256 bytes is 2048 bits).
            /// </summary>
            public ImporterSet()
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                this.m_InitializerImporter = 256;
            }

            /// <summary>
            /// Converts the key size from bits to bytes with integer division: 1024 gives 128, and
            /// 1020 gives 127.
            /// </summary>
            public ImporterSet(int keySize)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                this.m_InitializerImporter = keySize / 8;
            }

            /// <summary>
            /// DTD processing is prohibited, so input containing a DOCTYPE throws an XmlException
            /// instead of being parsed.
            /// </summary>
            public override void FromXmlString(string xmlString)
            {
                XmlTextReader reader = new XmlTextReader(new StringReader(xmlString));
                reader.DtdProcessing = DtdProcessing.Prohibit;
                // All eight key parts are cleared first so that none from an earlier load survive
                // when the new XML omits them.
                this._ObjectImporter = null;
                this.m_PredicateImporter = this.m_TokenImporter = this.m_DescriptorImporter = this.rulesImporter = this.m_RegImporter = this.readerImporter = this._ExpressionImporter = null;
                // MoveToContent skips whitespace, comments and processing instructions; reaching
                // the end returns, closing tags are consumed, and any other non-element node
                // throws ArgumentException.
                while (true)
                {
                    XmlNodeType nodeType = reader.MoveToContent();
                    if (nodeType == XmlNodeType.None)
                    {
                        return;
                    }
                    if (nodeType == XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                        continue;
                    }
                    if (nodeType != XmlNodeType.Element)
                    {
                        throw new ArgumentException();
                    }
                    string name = reader.Name;
                    // Each element name is matched in turn against the looked-up names; the first
                    // PLSNEWErxt call that returns true fills its ref slot and the loop moves on.
                    if (this.PLSNEWErxt(reader, name, StringResources.StringLookup.KqT1ttjTA(11452), ref this.m_PredicateImporter))
                    {
                        continue;
                    }
                    if (this.PLSNEWErxt(reader, name, StringResources.StringLookup.KqT1ttjTA(11470), ref this.m_TokenImporter))
                    {
                        continue;
                    }
                    if (this.PLSNEWErxt(reader, name, StringResources.StringLookup.KqT1ttjTA(11490), ref this.m_DescriptorImporter))
                    {
                        continue;
                    }
                    if (this.PLSNEWErxt(reader, name, StringResources.StringLookup.KqT1ttjTA(11496), ref this.rulesImporter))
                    {
                        continue;
                    }
                    if (this.PLSNEWErxt(reader, name, StringResources.StringLookup.KqT1ttjTA(11502), ref this.m_RegImporter))
                    {
                        continue;
                    }
                    if (this.PLSNEWErxt(reader, name, StringResources.StringLookup.KqT1ttjTA(11510), ref this.readerImporter))
                    {
                        continue;
                    }
                    if (this.PLSNEWErxt(reader, name, StringResources.StringLookup.KqT1ttjTA(11518), ref this._ExpressionImporter))
                    {
                        continue;
                    }
                    if (this.PLSNEWErxt(reader, name, StringResources.StringLookup.KqT1ttjTA(2644), ref this._ObjectImporter))
                    {
                        continue;
                    }
                    // Elements whose name matches none of the lookups have their text content read
                    // and dropped.
                    reader.ReadString();
                }
            }

            private const int _PrototypeImporter = 1;

            private const int _SingletonImporter = 2;

            internal static byte[] _RuleImporter;

            /// <summary>
            /// Key length in bytes, set by the constructors.
            /// </summary>
            internal int m_InitializerImporter;

            /// <summary>
            /// The eight KeyComponent slots are each filled by FromXmlString from one looked-up
            /// element name and reset to null at the start of every load.
            /// </summary>
            internal AdapterInfoProvider.KeyComponent m_PredicateImporter;

            internal AdapterInfoProvider.KeyComponent m_TokenImporter;

            internal AdapterInfoProvider.KeyComponent m_DescriptorImporter;

            internal AdapterInfoProvider.KeyComponent rulesImporter;

            internal AdapterInfoProvider.KeyComponent m_RegImporter;

            internal AdapterInfoProvider.KeyComponent readerImporter;

            internal AdapterInfoProvider.KeyComponent _ExpressionImporter;

            internal AdapterInfoProvider.KeyComponent _ObjectImporter;
        }
    }
}
