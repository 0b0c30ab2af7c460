/*
 * Enforces evaluation limits for a licensed type. Timer-style callbacks compare stored license
 * data with the limits held in a ClientInfo: an end date, a number of days used and a number of
 * runs. Once a limit is reached they report an expired status, may show a message and disable the
 * main window, and may end the process. Each checker saves its updated counters through
 * SaveLicense to two paths while holding the shared codeWrapper lock. A CounterState shared by the
 * checkers counts how many limits have tripped; with _TagVisitor set, expiry acts only once
 * m_ItemStruct of them have tripped, and otherwise on the first. LicenseInfo reads RSA-style
 * parameters from XML.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Cryptography;

namespace Licensing
{
    internal partial class EvaluationLicenseProvider : LicenseProvider
    {
        internal partial class LicenseMonitor
        {
            /// <summary>
            /// Runs once, before the first use of LicenseMonitor, and leaves the static
            /// string-keyed table of monitors empty.
            /// </summary>
            static LicenseMonitor()
            {
                RuntimeGuard.Guard.SLV0fFIsptsZtjvFft17();
                EvaluationLicenseProvider.LicenseMonitor._ProccesorStruct = new System.Collections.Generic.Dictionary<string, EvaluationLicenseProvider.LicenseMonitor>();
            }
        }
        /// <summary>
        /// Holds the trip counters that the checkers share when they are given the same instance;
        /// each checker reads and writes its fields directly, so the fields start at zero and have
        /// no bounds checks.
        /// </summary>
        internal class CounterState
        {
            /// <summary>
            /// Threshold that mapStruct must reach before expiry acts when the client's _TagVisitor
            /// is set; a value of zero or below makes the first trip act at once.
            /// </summary>
            internal int m_ItemStruct  = 0;
            /// <summary>
            /// Count of checkers that have hit their own limit; each checker adds one at most once,
            /// on its first trip.
            /// </summary>
            internal int mapStruct  = 0;
            public CounterState()
            {
                RuntimeGuard.Guard.SLV0fFIsptsZtjvFft17();
            }
        }
        /// <summary>
        /// Runs expiry handling on its first callback with no date or counter check of its own, so
        /// whatever schedules valStruct decides when the evaluation ends.
        /// </summary>
        private class ExpiryMonitor
        {
            /// <summary>
            /// Single static slot for the active monitor; Release clears it.
            /// </summary>
            internal static EvaluationLicenseProvider.ExpiryMonitor m_StubStruct;
            /// <summary>
            /// Timer that calls CheckLicense; the callback disposes it first, so each monitor acts
            /// at most once per timer.
            /// </summary>
            internal System.Threading.Timer valStruct;
            internal EvaluationLicenseProvider.CounterState _WatcherStruct;
            /// <summary>
            /// Keeps this monitor from adding to the shared trip count more than once across
            /// repeated callbacks.
            /// </summary>
            bool tagStruct = false;
            EvaluationLicenseProvider.ClientInfo _SingletonStruct;
            System.Reflection.Assembly paramsStruct;
            public ExpiryMonitor(EvaluationLicenseProvider.ClientInfo clientInfo, System.Reflection.Assembly assembly)
            {
                RuntimeGuard.Guard.SLV0fFIsptsZtjvFft17();
                paramsStruct = assembly;
                _SingletonStruct = clientInfo;
            }

            /// <summary>
            /// Stops the timer if one was set and clears the static instance slot, whether or not
            /// this object is the one held there.
            /// </summary>
            public void Release()
            {
                if (((valStruct) != (null)))
                {
                    valStruct.Dispose();
                }
                m_StubStruct = null;
            }

            /// <summary>
            /// Each exception is swallowed, so nothing escapes onto the timer's thread-pool thread,
            /// where an unhandled exception would end the process.
            /// </summary>
            internal void CheckLicense(object dummyVariable)
            {
                // Disposing first stops further firings; the empty catch covers a timer that is
                // null or already disposed.
                try
                {
                    valStruct.Dispose();
                }
                catch
                {
                }
                // Counts this monitor's trip into the shared CounterState once only, before the
                // threshold test below reads it.
                if (!(tagStruct))
                {
                    _WatcherStruct.mapStruct = _WatcherStruct.mapStruct + 1;
                    tagStruct = true;
                }
                try
                {
                    // With _TagVisitor set, the trip counts must reach the threshold: for example,
                    // with m_ItemStruct 2 the first tripping checker raises mapStruct to 1 and 2
                    // <= 1 fails, so nothing happens until a second checker trips. Without
                    // _TagVisitor, any recorded trip acts.
                    if (((_SingletonStruct._TagVisitor) && ((_WatcherStruct.m_ItemStruct <= _WatcherStruct.mapStruct))) || (!(_SingletonStruct._TagVisitor) && ((_WatcherStruct.mapStruct > 0))))
                    {
                        // utilsVisitor selects which status is passed on: EvaluationExpired when
                        // it is set, otherwise Expired.
                        if (((_SingletonStruct) != (null)) && (_SingletonStruct.utilsVisitor))
                        {
                            IntelliLock.Licensing.EvaluationMonitor.NewWrapper().PrintMethod(IntelliLock.Licensing.LicenseStatus.EvaluationExpired);
                        }
                        else
                        {
                            IntelliLock.Licensing.EvaluationMonitor.NewWrapper().PrintMethod(IntelliLock.Licensing.LicenseStatus.Expired);
                        }
                        // ResetMethod is asked twice; the value it returns picks whether
                        // ManageMethod's result goes to InvokeMethod (HDD) or FlushMethod
                        // (ExternalAssembly), and any other value calls neither.
                        if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ResetMethod() == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.NewWrapper().InvokeMethod(IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ManageMethod());
                        }
                        if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ResetMethod() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.NewWrapper().FlushMethod(IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ManageMethod());
                        }
                        // m_BaseVisitor decides whether a message is shown; _ContextVisitor adds
                        // the timed shutdown and the window disabling before it.
                        if (_SingletonStruct.m_BaseVisitor)
                        {
                            if ((_SingletonStruct._ContextVisitor))
                            {
                                // When _TaskWrapper is set, arms a DelayedNotifier whose callback
                                // ends the process after the filterWrapper due time, so the end
                                // does not wait on user action; a new arm replaces the static
                                // timer reference.
                                if ((EvaluationLicenseProvider._TaskWrapper))
                                {
                                    EvaluationLicenseProvider.DelayedNotifier.contextStruct = new System.Threading.Timer(new System.Threading.TimerCallback(new EvaluationLicenseProvider.DelayedNotifier().OnReminderElapsed), null, EvaluationLicenseProvider.filterWrapper, 30000);
                                }
                                try
                                {
                                    // The window call is made only on Windows and is wrapped so
                                    // that a failure, or a process with no main window, does not
                                    // stop the message and the later steps.
                                    if ((System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)))
                                    {
                                        EvaluationLicenseProvider.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                    }
                                }
                                catch
                                {
                                }
                            }
                            // The text comes from m_RequestStruct as it is; unlike the other
                            // checkers, no placeholders are replaced here.
                            EvaluationLicenseProvider.ShowMessage(_SingletonStruct.m_RequestStruct);
                        }
                        // LicenseExpiredCall runs whether or not a message was shown.
                        IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                        // With _ContextVisitor, the process is ended with exit code 1; a failure
                        // is ignored and the callback simply returns.
                        if ((_SingletonStruct._ContextVisitor))
                        {
                            try
                            {
                                EvaluationLicenseProvider.TerminateProcess(EvaluationLicenseProvider.GetCurrentProcess(), 1);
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
        /// Ends the process from a timer callback, used by every expiry path that has
        /// _ContextVisitor and _TaskWrapper set.
        /// </summary>
        private class DelayedNotifier
        {
            /// <summary>
            /// Static slot for the one pending shutdown timer; each new arm overwrites it.
            /// </summary>
            internal static System.Threading.Timer contextStruct;
            public DelayedNotifier()
            {
                RuntimeGuard.Guard.SLV0fFIsptsZtjvFft17();
            }

            /// <summary>
            /// Disposing the timer first stops the 30000 ms period from firing the callback again
            /// before termination takes effect.
            /// </summary>
            internal void OnReminderElapsed(object dummyVariable)
            {
                contextStruct.Dispose();
                try
                {
                    // Exit code 1 matches the direct termination used by the checkers.
                    EvaluationLicenseProvider.TerminateProcess(EvaluationLicenseProvider.GetCurrentProcess(), 1);
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Checks a fixed end date. The last time seen is kept in the stored license data, so
        /// moving the system clock back does not reopen the evaluation.
        /// </summary>
        internal class TrialChecker
        {
            /// <summary>
            /// Static slot for the active checker; Release clears it.
            /// </summary>
            internal static EvaluationLicenseProvider.TrialChecker processStruct;
            internal System.Threading.Timer m_RuleStruct;
            internal EvaluationLicenseProvider.CounterState m_ContainerStruct;
            /// <summary>
            /// Keeps this checker from adding to the shared trip count more than once.
            /// </summary>
            bool modelStruct = false;
            EvaluationLicenseProvider.ClientInfo baseStruct;
            /// <summary>
            /// Mutable license record; CheckExpiry updates its last-seen time and passes it by ref
            /// to SaveLicense.
            /// </summary>
            internal EvaluationLicenseProvider.LicenseData connectionStruct;
            Type prototypeStruct;
            byte[] m_IteratorStruct = new byte[0];
            byte[] serviceStruct = new byte[0];
            string _RulesStruct = String.Empty;
            string publisherStruct = String.Empty;
            /// <summary>
            /// Only stores its arguments; m_RuleStruct and m_ContainerStruct must be set by the
            /// caller before CheckExpiry runs, because both are used without null checks.
            /// </summary>
            public TrialChecker(EvaluationLicenseProvider.ClientInfo clientInfo, EvaluationLicenseProvider.LicenseData licenseData, System.Type licensedType, byte[] firstKey, byte[] secondKey, string firstPath, string secondPath)
            {
                RuntimeGuard.Guard.SLV0fFIsptsZtjvFft17();
                baseStruct = clientInfo;
                connectionStruct = licenseData;
                prototypeStruct = licensedType;
                m_IteratorStruct = firstKey;
                serviceStruct = secondKey;
                _RulesStruct = firstPath;
                publisherStruct = secondPath;
            }

            /// <summary>
            /// Disposes the timer if present and clears the static slot.
            /// </summary>
            public void Release()
            {
                if (((m_RuleStruct) != (null)))
                {
                    m_RuleStruct.Dispose();
                }
                processStruct = null;
            }

            /// <summary>
            /// The lock on codeWrapper is shared with UsageChecker and CountChecker, so their
            /// read-change-save sequences on license data do not interleave.
            /// </summary>
            internal void CheckExpiry(object dummyVariable)
            {
                lock (EvaluationLicenseProvider.codeWrapper)
                {
                    // The last-seen time only moves forward. If it is day 10 and the clock reads
                    // day 8, it stays at day 10 and nothing is saved; if the clock reads day 12,
                    // it becomes day 12 and is written to both paths.
                    if (((System.DateTime.Compare(DateTime.Now, connectionStruct.m_ClientVisitor)) >= (0)))
                    {
                        connectionStruct.m_ClientVisitor = DateTime.Now;
                        EvaluationLicenseProvider.SaveLicense(ref connectionStruct, prototypeStruct, _RulesStruct);
                        EvaluationLicenseProvider.SaveLicense(ref connectionStruct, prototypeStruct, publisherStruct);
                    }
                    // The check uses the stored last-seen time rather than the clock, so a clock
                    // moved back before the end date still counts as expired once day
                    // m_SetterVisitor has been recorded.
                    if (((connectionStruct.m_ClientVisitor) >= (baseStruct.m_SetterVisitor)))
                    {
                        if (!(modelStruct))
                        {
                            m_ContainerStruct.mapStruct = m_ContainerStruct.mapStruct + 1;
                            modelStruct = true;
                        }
                        // Same trip rule as the other checkers: with _TagVisitor set, mapStruct
                        // must reach m_ItemStruct, and otherwise the first trip is enough.
                        if (((baseStruct._TagVisitor) && ((m_ContainerStruct.m_ItemStruct <= m_ContainerStruct.mapStruct))) || (!(baseStruct._TagVisitor) && ((m_ContainerStruct.mapStruct > 0))))
                        {
                            try
                            {
                                if (((baseStruct) != (null)) && (baseStruct.utilsVisitor))
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.NewWrapper().PrintMethod(IntelliLock.Licensing.LicenseStatus.EvaluationExpired);
                                }
                                else
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.NewWrapper().PrintMethod(IntelliLock.Licensing.LicenseStatus.Expired);
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ResetMethod() == IntelliLock.Licensing.LicenseLocation.HDD)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.NewWrapper().InvokeMethod(IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ManageMethod());
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ResetMethod() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.NewWrapper().FlushMethod(IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ManageMethod());
                                }
                                // Stops this checker's timer so the expiry path is not run again
                                // on later ticks.
                                m_RuleStruct.Dispose();
                                // m_ContainerVisitor decides whether a message is shown; the
                                // template m_ProcVisitor gets its end-date placeholder and
                                // current-time placeholder replaced, both formatted by
                                // DateTime.ToString in the current culture.
                                if (((baseStruct.m_ContainerVisitor)))
                                {
                                    string message = baseStruct.m_ProcVisitor;
                                    message = message.Replace(EvaluationLicenseProvider.LicensePaths._BroadcasterVisitor, baseStruct.m_SetterVisitor.ToString());
                                    message = message.Replace(EvaluationLicenseProvider.LicensePaths.m_CustomerVisitor, DateTime.Now.ToString());
                                    if (((baseStruct._ContextVisitor)))
                                    {
                                        if (((EvaluationLicenseProvider._TaskWrapper)))
                                        {
                                            EvaluationLicenseProvider.DelayedNotifier.contextStruct = new System.Threading.Timer(new System.Threading.TimerCallback(new EvaluationLicenseProvider.DelayedNotifier().OnReminderElapsed), null, EvaluationLicenseProvider.filterWrapper, 30000);
                                        }
                                        try
                                        {
                                            if ((System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)))
                                            {
                                                EvaluationLicenseProvider.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    EvaluationLicenseProvider.ShowMessage(message);
                                }
                                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                                if (((baseStruct._ContextVisitor)))
                                {
                                    try
                                    {
                                        EvaluationLicenseProvider.TerminateProcess(EvaluationLicenseProvider.GetCurrentProcess(), 1);
                                    }
                                    catch
                                    {
                                    }
                                }
                                // Both the normal path and the catch return at once, so an
                                // exception anywhere in the expiry path is swallowed inside the
                                // lock.
                                return;
                            }
                            catch
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Counts whole days of use against an allowance. Elapsed days since a stored reference
        /// time are added to _AdapterVisitor, and the reference moves forward by the same number of
        /// days.
        /// </summary>
        internal class UsageChecker
        {
            internal static EvaluationLicenseProvider.UsageChecker _ConfigStruct;
            internal System.Threading.Timer m_FacadeStruct;
            EvaluationLicenseProvider.ClientInfo m_ProcStruct;
            internal EvaluationLicenseProvider.LicenseData methodRequest;
            internal EvaluationLicenseProvider.CounterState m_WrapperRequest;
            /// <summary>
            /// Keeps this checker from adding to the shared trip count more than once.
            /// </summary>
            bool _VisitorRequest = false;
            Type m_StructRequest;
            byte[] requestRequest = new byte[0];
            byte[] annotationRequest = new byte[0];
            string comparatorRequest = String.Empty;
            string creatorRequest = String.Empty;
            /// <summary>
            /// Only stores its arguments; m_FacadeStruct and m_WrapperRequest must be set before
            /// CheckUsage runs.
            /// </summary>
            public UsageChecker(EvaluationLicenseProvider.ClientInfo clientInfo, EvaluationLicenseProvider.LicenseData licenseData, System.Type licensedType, byte[] firstKey, byte[] secondKey, string firstPath, string secondPath)
            {
                RuntimeGuard.Guard.SLV0fFIsptsZtjvFft17();
                m_ProcStruct = clientInfo;
                methodRequest = licenseData;
                m_StructRequest = licensedType;
                requestRequest = firstKey;
                annotationRequest = secondKey;
                comparatorRequest = firstPath;
                creatorRequest = secondPath;
            }

            /// <summary>
            /// Disposes the timer if present and clears the static slot.
            /// </summary>
            public void Release()
            {
                if (((m_FacadeStruct) != (null)))
                {
                    m_FacadeStruct.Dispose();
                }
                _ConfigStruct = null;
            }

            /// <summary>
            /// Runs under the shared codeWrapper lock because it reads, changes and saves
            /// methodRequest.
            /// </summary>
            internal void CheckUsage(object dummyVariable)
            {
                lock (EvaluationLicenseProvider.codeWrapper)
                {
                    // The test holds whenever at least one whole day lies between now and the
                    // reference time, in either direction, since Math.Abs removes the sign; under
                    // a day apart, no update or save happens.
                    if (((methodRequest._AdapterVisitor) != (methodRequest._AdapterVisitor + Math.Abs(System.DateTime.Now.Subtract(methodRequest.m_DatabaseVisitor).Days))))
                    {
                        System.DateTime now = System.DateTime.Now;
                        // Forward case: with the reference at day 1 09:00 and now at day 4 10:00,
                        // Days is 3, so 3 is added to the days used and the reference becomes day
                        // 4 09:00, keeping the time of day so the spare hour counts toward the
                        // next day.
                        if (((System.DateTime.Now.CompareTo(methodRequest.m_DatabaseVisitor)) > (0)))
                        {
                            int elapsedDays = Math.Abs(System.DateTime.Now.Subtract(methodRequest.m_DatabaseVisitor).Days);
                            methodRequest._AdapterVisitor = methodRequest._AdapterVisitor + elapsedDays;
                            if (((elapsedDays) > (0)))
                            {
                                methodRequest.m_DatabaseVisitor = methodRequest.m_DatabaseVisitor.AddDays(elapsedDays);
                            }
                        }
                        else
                        {
                            // Backward case, a clock earlier than the reference: no days are added
                            // and the reference is reset to now, so later counting starts from the
                            // earlier clock.
                            methodRequest.m_DatabaseVisitor = now;
                        }
                        // The new total is passed to ReflectMethod and then written to both paths,
                        // whichever branch ran.
                        IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ReflectMethod(methodRequest._AdapterVisitor);
                        EvaluationLicenseProvider.SaveLicense(ref methodRequest, m_StructRequest, comparatorRequest);
                        EvaluationLicenseProvider.SaveLicense(ref methodRequest, m_StructRequest, creatorRequest);
                    }
                    // Strictly greater: with an allowance of 30, day 30 still runs and day 31
                    // trips.
                    if (((methodRequest._AdapterVisitor) > (m_ProcStruct.m_PrinterVisitor)))
                    {
                        if (!(_VisitorRequest))
                        {
                            m_WrapperRequest.mapStruct = m_WrapperRequest.mapStruct + 1;
                            _VisitorRequest = true;
                        }
                        if (((m_ProcStruct._TagVisitor) && ((m_WrapperRequest.m_ItemStruct <= m_WrapperRequest.mapStruct))) || (!(m_ProcStruct._TagVisitor) && ((m_WrapperRequest.mapStruct > 0))))
                        {
                            try
                            {
                                if (((m_ProcStruct) != (null)) && (m_ProcStruct.utilsVisitor))
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.NewWrapper().PrintMethod(IntelliLock.Licensing.LicenseStatus.EvaluationExpired);
                                }
                                else
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.NewWrapper().PrintMethod(IntelliLock.Licensing.LicenseStatus.Expired);
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ResetMethod() == IntelliLock.Licensing.LicenseLocation.HDD)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.NewWrapper().InvokeMethod(IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ManageMethod());
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ResetMethod() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.NewWrapper().FlushMethod(IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ManageMethod());
                                }
                                // Stops this checker's timer so later ticks do not repeat the
                                // expiry path.
                                m_FacadeStruct.Dispose();
                                if (((m_ProcStruct._RuleVisitor)))
                                {
                                    // Remaining days is clamped at zero for the message: an
                                    // allowance of 30 with 31 days used gives -1, which is shown
                                    // as 0.
                                    int remainingDays = m_ProcStruct.m_PrinterVisitor - methodRequest._AdapterVisitor;
                                    if (((remainingDays) < (0)))
                                    {
                                        remainingDays = 0;
                                    }
                                    // The template m_FacadeVisitor gets its days-used, allowance
                                    // and remaining-days placeholders replaced in that order.
                                    string message = m_ProcStruct.m_FacadeVisitor;
                                    message = message.Replace(EvaluationLicenseProvider.LicensePaths.m_PropertyVisitor, methodRequest._AdapterVisitor.ToString());
                                    message = message.Replace(EvaluationLicenseProvider.LicensePaths.m_CallbackVisitor, m_ProcStruct.m_PrinterVisitor.ToString());
                                    message = message.Replace(EvaluationLicenseProvider.LicensePaths.m_TokenVisitor, remainingDays.ToString());
                                    if (((m_ProcStruct._ContextVisitor)))
                                    {
                                        if (((EvaluationLicenseProvider._TaskWrapper)))
                                        {
                                            EvaluationLicenseProvider.DelayedNotifier.contextStruct = new System.Threading.Timer(new System.Threading.TimerCallback(new EvaluationLicenseProvider.DelayedNotifier().OnReminderElapsed), null, EvaluationLicenseProvider.filterWrapper, 30000);
                                        }
                                        try
                                        {
                                            if ((System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)))
                                            {
                                                EvaluationLicenseProvider.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    EvaluationLicenseProvider.ShowMessage(message);
                                }
                                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                                if (((m_ProcStruct._ContextVisitor)))
                                {
                                    try
                                    {
                                        EvaluationLicenseProvider.TerminateProcess(EvaluationLicenseProvider.GetCurrentProcess(), 1);
                                    }
                                    catch
                                    {
                                    }
                                }
                                // Both the normal path and the catch return at once, so a failure
                                // during expiry handling is swallowed inside the lock.
                                return;
                            }
                            catch
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Counts runs against a limit. Each call adds one to the stored count and saves it, so the
        /// count is persisted even before the limit is reached.
        /// </summary>
        internal class CountChecker
        {
            internal static EvaluationLicenseProvider.CountChecker _OrderRequest;
            internal System.Threading.Timer _ExceptionRequest;
            EvaluationLicenseProvider.ClientInfo m_TokenizerRequest;
            internal EvaluationLicenseProvider.LicenseData m_CodeRequest;
            internal EvaluationLicenseProvider.CounterState _ProxyRequest;
            /// <summary>
            /// Keeps this checker from adding to the shared trip count more than once.
            /// </summary>
            bool readerRequest = false;
            Type policyRequest;
            byte[] observerRequest = new byte[0];
            byte[] _RefRequest = new byte[0];
            string attrRequest = String.Empty;
            string globalRequest = String.Empty;
            /// <summary>
            /// Disposes the timer if present and clears the static slot.
            /// </summary>
            public void Release()
            {
                if (((_ExceptionRequest) != (null)))
                {
                    _ExceptionRequest.Dispose();
                }
                _OrderRequest = null;
            }

            /// <summary>
            /// Only stores its arguments; _ExceptionRequest and _ProxyRequest must be set before
            /// IncrementCount runs.
            /// </summary>
            public CountChecker(EvaluationLicenseProvider.ClientInfo clientInfo, EvaluationLicenseProvider.LicenseData licenseData, System.Type licensedType, byte[] firstKey, byte[] secondKey, string firstPath, string secondPath)
            {
                RuntimeGuard.Guard.SLV0fFIsptsZtjvFft17();
                m_TokenizerRequest = clientInfo;
                m_CodeRequest = licenseData;
                policyRequest = licensedType;
                observerRequest = firstKey;
                _RefRequest = secondKey;
                attrRequest = firstPath;
                globalRequest = secondPath;
            }

            /// <summary>
            /// Unlike the other checkers, this one has no outer catch, so an exception in the
            /// expiry path reaches the caller after the lock is released.
            /// </summary>
            internal void IncrementCount(object dummyVariable)
            {
                lock (EvaluationLicenseProvider.codeWrapper)
                {
                    // Every call increments the count, reports it through SortWrapper and writes
                    // it to both paths, in that order, before the limit is tested.
                    m_CodeRequest.m_ListenerVisitor = m_CodeRequest.m_ListenerVisitor + 1;
                    IntelliLock.Licensing.EvaluationMonitor.NewWrapper().SortWrapper(m_CodeRequest.m_ListenerVisitor);
                    EvaluationLicenseProvider.SaveLicense(ref m_CodeRequest, policyRequest, attrRequest);
                    EvaluationLicenseProvider.SaveLicense(ref m_CodeRequest, policyRequest, globalRequest);
                    // Greater than or equal: with a limit of 10, the tenth call trips.
                    if (((m_CodeRequest.m_ListenerVisitor) >= (m_TokenizerRequest.mapVisitor)))
                    {
                        if (!(readerRequest))
                        {
                            _ProxyRequest.mapStruct = _ProxyRequest.mapStruct + 1;
                            readerRequest = true;
                        }
                        if (((m_TokenizerRequest._TagVisitor) && ((_ProxyRequest.m_ItemStruct <= _ProxyRequest.mapStruct))) || (!(m_TokenizerRequest._TagVisitor) && ((_ProxyRequest.mapStruct > 0))))
                        {
                            if (((m_TokenizerRequest) != (null)) && (m_TokenizerRequest.utilsVisitor))
                            {
                                IntelliLock.Licensing.EvaluationMonitor.NewWrapper().PrintMethod(IntelliLock.Licensing.LicenseStatus.EvaluationExpired);
                            }
                            else
                            {
                                IntelliLock.Licensing.EvaluationMonitor.NewWrapper().PrintMethod(IntelliLock.Licensing.LicenseStatus.Expired);
                            }
                            if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ResetMethod() == IntelliLock.Licensing.LicenseLocation.HDD)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.NewWrapper().InvokeMethod(IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ManageMethod());
                            }
                            if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ResetMethod() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.NewWrapper().FlushMethod(IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ManageMethod());
                            }
                            // Stops this checker's timer so no further counting ticks run.
                            _ExceptionRequest.Dispose();
                            if (((m_TokenizerRequest.iteratorVisitor)))
                            {
                                // Remaining runs is clamped at zero: a limit of 10 with 12 runs
                                // gives -2, which is shown as 0.
                                int remainingRuns = m_TokenizerRequest.mapVisitor - m_CodeRequest.m_ListenerVisitor;
                                if (((remainingRuns) < (0)))
                                {
                                    remainingRuns = 0;
                                }
                                // The template _StructStruct gets its run-count, limit and
                                // remaining-runs placeholders replaced.
                                string message = m_TokenizerRequest._StructStruct;
                                message = message.Replace(EvaluationLicenseProvider.LicensePaths.stateVisitor, m_CodeRequest.m_ListenerVisitor.ToString());
                                message = message.Replace(EvaluationLicenseProvider.LicensePaths._InfoVisitor, m_TokenizerRequest.mapVisitor.ToString());
                                message = message.Replace(EvaluationLicenseProvider.LicensePaths._ImporterVisitor, remainingRuns.ToString());
                                if (((m_TokenizerRequest._ContextVisitor)))
                                {
                                    if (((EvaluationLicenseProvider._TaskWrapper)))
                                    {
                                        EvaluationLicenseProvider.DelayedNotifier.contextStruct = new System.Threading.Timer(new System.Threading.TimerCallback(new EvaluationLicenseProvider.DelayedNotifier().OnReminderElapsed), null, EvaluationLicenseProvider.filterWrapper, 30000);
                                    }
                                    try
                                    {
                                        if ((System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)))
                                        {
                                            EvaluationLicenseProvider.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                EvaluationLicenseProvider.ShowMessage(message);
                            }
                            // LicenseExpiredCall runs whether or not a message was shown; with
                            // _ContextVisitor the process then ends with exit code 1.
                            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                            if (((m_TokenizerRequest._ContextVisitor)))
                            {
                                try
                                {
                                    EvaluationLicenseProvider.TerminateProcess(EvaluationLicenseProvider.GetCurrentProcess(), 1);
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
        /// The attribute names EvaluationLicenseProvider as the license provider for this class.
        /// </summary>
        [LicenseProvider(typeof(EvaluationLicenseProvider))]
        private class LicenseValidator
        {
            /// <summary>
            /// Passes the EvaluationLicenseProvider type itself to LicenseManager.Validate, which
            /// throws LicenseException when no valid license can be granted for it.
            /// </summary>
            private void ValidateLicense()
            {
                LicenseManager.Validate(typeof(EvaluationLicenseProvider));
            }

            public LicenseValidator()
            {
                RuntimeGuard.Guard.SLV0fFIsptsZtjvFft17();
            }
        }
        /// <summary>
        /// The License object handed out by the provider; it keeps the licensed instance and the
        /// key string it was created with.
        /// </summary>
        internal class ProviderLicense : License
        {
            private object interceptorRequest;
            private string _PageRequest;
            /// <summary>
            /// Not set in the constructor, so it stays null until set elsewhere.
            /// </summary>
            internal object _ComposerRequest;
            public ProviderLicense(object instance, string licenseKey)
            {
                RuntimeGuard.Guard.SLV0fFIsptsZtjvFft17();
                interceptorRequest = instance;
                _PageRequest = licenseKey;
            }

            /// <summary>
            /// Returns the key given at construction, which may be null or empty if that was
            /// passed.
            /// </summary>
            public override string LicenseKey
            {
                get
                {
                    return _PageRequest;
                }
            }
            /// <summary>
            /// Releases nothing, since the object only holds references.
            /// </summary>
            public override void Dispose()
            {
            }

        }
        internal partial class LicenseInfo : RSA
        {
            const int m_FactoryRequest = 1;
            const int m_ExpressionRequest = 2;
            /// <summary>
            /// Static byte array shared by all instances; nothing here sets it.
            /// </summary>
            internal static byte[] _ConsumerRequest;
            /// <summary>
            /// Key size in bytes: 256 by default, or keySize / 8 using integer division, so 1024
            /// gives 128 and 1020 gives 127.
            /// </summary>
            internal int m_FieldRequest;
            /// <summary>
            /// These eight fields are filled by FromXmlString, one per recognised element, and are
            /// null when their element is missing.
            /// </summary>
            internal EvaluationLicenseProvider.PolicyRequest _ListRequest;
            internal EvaluationLicenseProvider.PolicyRequest _TestRequest;
            internal EvaluationLicenseProvider.PolicyRequest poolRequest;
            internal EvaluationLicenseProvider.PolicyRequest systemRequest;
            internal EvaluationLicenseProvider.PolicyRequest _DescriptorRequest;
            internal EvaluationLicenseProvider.PolicyRequest m_TaskRequest;
            internal EvaluationLicenseProvider.PolicyRequest m_FilterRequest;
            internal EvaluationLicenseProvider.PolicyRequest clientRequest;
            public LicenseInfo()
            {
                RuntimeGuard.Guard.SLV0fFIsptsZtjvFft17();
                m_FieldRequest = 256;
            }

            public LicenseInfo(int keySize)
            {
                RuntimeGuard.Guard.SLV0fFIsptsZtjvFft17();
                m_FieldRequest = keySize / 8;
            }

            /// <summary>
            /// Reads a flat XML document of key parameters. Each recognised element is stored in
            /// its own field and other elements are skipped; the end of input finishes the parse.
            /// </summary>
            public override void FromXmlString(string xml)
            {
                System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.StringReader(xml));
                // Prohibiting DTD processing makes a document type declaration raise an error
                // instead of being processed.
                reader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;

                EvaluationLicenseProvider.PolicyRequest empty = null;
                // All fields are reset before parsing, so a value from an earlier call cannot
                // survive when its element is missing.
                _ListRequest = _TestRequest = poolRequest = systemRequest = _DescriptorRequest = m_TaskRequest = m_FilterRequest = clientRequest = empty;
                while (true)
                {
                    // MoveToContent skips whitespace, comments and processing instructions, so the
                    // switch sees only elements, end tags, text-like nodes or the end of input.
                    System.Xml.XmlNodeType nodeType = reader.MoveToContent();
                    switch (nodeType)
                    {
                        case System.Xml.XmlNodeType.Element:
                            {
                                string name = reader.Name;
                                // Each element name is tried against the eight expected names in
                                // turn, and the first PLSNEWErxt call returning true ends the
                                // chain; the call also gets the reader and the target field by
                                // ref.
                                if (PLSNEWErxt(reader, name, ResourceStrings.StringTable.KqT1ttjTA(69676), ref _ListRequest))
                                {
                                }
                                else if (PLSNEWErxt(reader, name, ResourceStrings.StringTable.KqT1ttjTA(69694), ref _TestRequest))
                                {
                                }
                                else if (PLSNEWErxt(reader, name, ResourceStrings.StringTable.KqT1ttjTA(69714), ref poolRequest))
                                {
                                }
                                else if (PLSNEWErxt(reader, name, ResourceStrings.StringTable.KqT1ttjTA(69720), ref systemRequest))
                                {
                                }
                                else if (PLSNEWErxt(reader, name, ResourceStrings.StringTable.KqT1ttjTA(69726), ref _DescriptorRequest))
                                {
                                }
                                else if (PLSNEWErxt(reader, name, ResourceStrings.StringTable.KqT1ttjTA(69734), ref m_TaskRequest))
                                {
                                }
                                else if (PLSNEWErxt(reader, name, ResourceStrings.StringTable.KqT1ttjTA(69742), ref m_FilterRequest))
                                {
                                }
                                else if (PLSNEWErxt(reader, name, ResourceStrings.StringTable.KqT1ttjTA(60868), ref clientRequest))
                                {
                                }
                                else
                                {
                                    // Unrecognised elements have their text content read and
                                    // discarded so the loop can move on.
                                    reader.ReadString();
                                }
                                continue;
                            }
                        case System.Xml.XmlNodeType.None:
                            {
                                // None means the reader has run out of input, which ends the parse
                                // normally.
                                return;
                            }
                        case System.Xml.XmlNodeType.EndElement:
                            {
                                // Consumes a closing tag, such as the root's end, and continues
                                // the loop.
                                reader.ReadEndElement();
                                continue;
                            }
                        default:
                            {
                                // Any other node type, such as text outside a recognised element,
                                // rejects the whole document with ArgumentException.
                                throw new System.ArgumentException();
                            }
                    }
                }
            }

        }
    }
}
