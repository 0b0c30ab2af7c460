/*
 * Enforces evaluation limits on timer ticks and turns a reached limit into a fixed shutdown
 * sequence. Three monitor classes track an expiry date, a count of elapsed days and a run count.
 * Each OnTimer takes the shared OWBMaGXV5tOSrhYBYN._Getter lock, updates its evaluation state and
 * writes it to two locations through BQoQc4rOFu. Once its limit is passed, it records a license
 * status, stops its own timer, optionally shows a message, calls LicenseExpiredCall and may call
 * TocQ0EiQA0. CheckExpiration runs the same sequence with no date or count check of its own, and
 * ExitTimerHandler adds a delayed follow-up call; RuntimeLicense and LicensedComponent connect the
 * outer provider to System.ComponentModel licensing, and XGV4pgQQ4BBgIihVxiJ is an RSA type whose
 * key parts load from XML or RSAParameters.
 */
using System.Xml;
using System.Xml.Serialization;

namespace wJB9PfBiQuymWOYqIs
{
    internal partial class OWBMaGXV5tOSrhYBYN : System.ComponentModel.LicenseProvider
    {
        private partial class fBmH8QOU6A5Z1kIujF
        {
            /// <summary>
            /// Runs the limit-reached sequence without comparing any date or count; the only gate
            /// is the counter test below, so the caller decides when a limit has been hit.
            /// statusDatabase is disposed first, inside its own try, so an exception from it cannot
            /// stop the rest of the sequence.
            /// </summary>
            internal void CheckExpiration(object state)
            {
                try
                {
                    statusDatabase.Dispose();
                }
                catch
                {
                }
                // m_AnnotationDatabase latches, so this object adds at most one to
                // infoDatabase.prototypeDatabase however many times CheckExpiration is called.
                if (!m_AnnotationDatabase)
                {
                    infoDatabase.prototypeDatabase++;
                    m_AnnotationDatabase = true;
                }
                try
                {
                    // With m_AnnotationParameter set, the sequence starts once the counter reaches
                    // dispatcherDatabase, so a threshold of 2 needs two increments. With it clear,
                    // a single increment is enough. && binds tighter than ||, so the two halves
                    // are separate cases.
                    if (configDatabase.m_AnnotationParameter && infoDatabase.dispatcherDatabase <= infoDatabase.prototypeDatabase || !configDatabase.m_AnnotationParameter && infoDatabase.prototypeDatabase > 0)
                    {
                        // The recorded status depends on attributeParameter: Suspicious when it is
                        // set, Default otherwise.
                        if (configDatabase != null && configDatabase.attributeParameter)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ResetComposer().RunVal(IntelliLock.Licensing.LicenseStatus.Suspicious);
                        }
                        else
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ResetComposer().RunVal(IntelliLock.Licensing.LicenseStatus.Default);
                        }
                        // CheckVal is asked separately for each location. HDD sends ConnectVal's
                        // result to DefineVal, ExternalAssembly sends it to ReflectVal, and any
                        // other location gets neither call.
                        if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CheckVal() == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ResetComposer().DefineVal(IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ConnectVal());
                        }
                        if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CheckVal() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ReflectVal(IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ConnectVal());
                        }
                        // m_SchemaParameter gates the message. m_ContextParameter is shown as it
                        // is, with no placeholder replacement, unlike in the monitors below.
                        if (configDatabase.m_SchemaParameter)
                        {
                            if (configDatabase._GlobalParameter)
                            {
                                // When _Decorator is set, an ExitTimerHandler timer is started
                                // before the message, so its OWBMaGXV5tOSrhYBYN.test millisecond
                                // countdown runs while ShowMessage is in progress. OnExitTimer
                                // disposes the timer on its first tick, so the 30000 ms period
                                // does not come into play there.
                                if (OWBMaGXV5tOSrhYBYN._Decorator)
                                {
                                    ExitTimerHandler.globalDatabase = new System.Threading.Timer(new System.Threading.TimerCallback(new ExitTimerHandler().OnExitTimer), null, OWBMaGXV5tOSrhYBYN.test, 30000);
                                }
                                try
                                {
                                    // uIuQEjF8je is called only on Windows, with the process's
                                    // main window handle and false; any exception from it is
                                    // ignored.
                                    if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                                    {
                                        OWBMaGXV5tOSrhYBYN.uIuQEjF8je(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                    }
                                }
                                catch
                                {
                                }
                            }
                            OWBMaGXV5tOSrhYBYN.ShowMessage(configDatabase.m_ContextParameter);
                        }
                        // LicenseExpiredCall runs whether or not a message was shown, and before
                        // the final TocQ0EiQA0 call.
                        IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                        // With _GlobalParameter set, TocQ0EiQA0 is called at once with
                        // g65QM0XRrA()'s result and 1, apart from the delayed ExitTimerHandler
                        // call. Its failures are swallowed, and so is any failure in the
                        // surrounding block, through the outer catch.
                        if (configDatabase._GlobalParameter)
                        {
                            try
                            {
                                OWBMaGXV5tOSrhYBYN.TocQ0EiQA0(OWBMaGXV5tOSrhYBYN.g65QM0XRrA(), 1);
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
        /// Holds the delayed call started by the expiry paths. The timer sits in a static field so
        /// the callback can find and dispose it.
        /// </summary>
        private class ExitTimerHandler
        {
            /// <summary>
            /// Only one pending timer reference is kept; starting another overwrites it.
            /// </summary>
            internal static System.Threading.Timer globalDatabase;

            public ExitTimerHandler()
            {
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
            }

            /// <summary>
            /// Disposes the timer before anything else so the periodic 30000 ms callback does not
            /// repeat. It then makes the same TocQ0EiQA0(g65QM0XRrA(), 1) call as the expiry paths,
            /// ignoring exceptions.
            /// </summary>
            internal void OnExitTimer(object state)
            {
                globalDatabase.Dispose();
                try
                {
                    OWBMaGXV5tOSrhYBYN.TocQ0EiQA0(OWBMaGXV5tOSrhYBYN.g65QM0XRrA(), 1);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Watches an expiry date. The timer in m_TaskDatabase is assigned outside this class and
        /// drives OnTimer, while Stop disposes it and clears the static m_AdapterDatabase slot.
        /// </summary>
        internal class ExpirationDateMonitor
        {
            /// <summary>
            /// Static slot for a monitor instance, set to null by Stop.
            /// </summary>
            internal static ExpirationDateMonitor m_AdapterDatabase;

            /// <summary>
            /// Timer that drives OnTimer; disposed by Stop or when the expiry sequence starts.
            /// </summary>
            internal System.Threading.Timer m_TaskDatabase;

            /// <summary>
            /// Counter object whose prototypeDatabase this monitor raises at most once, guarded by
            /// _TokenizerDatabase.
            /// </summary>
            internal lrdx8SCW3mAs7sudY8 m_MappingDatabase;

            private bool _TokenizerDatabase;

            private UL74ma5H5OqpklK08X m_SchemaDatabase;

            /// <summary>
            /// Evaluation state. Its m_TestsComposer is the last recorded time, saved through
            /// BQoQc4rOFu.
            /// </summary>
            internal kKB9PAxQLfq7vTgbqR m_IssuerDatabase;

            /// <summary>
            /// Type handed to BQoQc4rOFu together with the state on each save.
            /// </summary>
            private System.Type m_ExpressionDatabase;

            private byte[] tagDatabase;

            private byte[] m_AuthenticationDatabase;

            /// <summary>
            /// The primary and secondary locations that the state is written to on each save.
            /// </summary>
            private string resolverDatabase;

            private string _ComparatorDatabase;

            /// <summary>
            /// Stores the settings, the evaluation state and its type, the two data arrays and the
            /// two location strings; no timer is created here.
            /// </summary>
            public ExpirationDateMonitor(UL74ma5H5OqpklK08X settings, kKB9PAxQLfq7vTgbqR evaluationState, System.Type stateType, byte[] primaryData, byte[] secondaryData, string primaryLocation, string secondaryLocation)
            {
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                tagDatabase = new byte[0];
                m_AuthenticationDatabase = new byte[0];
                resolverDatabase = string.Empty;
                _ComparatorDatabase = string.Empty;
                m_SchemaDatabase = settings;
                m_IssuerDatabase = evaluationState;
                m_ExpressionDatabase = stateType;
                tagDatabase = primaryData;
                m_AuthenticationDatabase = secondaryData;
                resolverDatabase = primaryLocation;
                _ComparatorDatabase = secondaryLocation;
            }

            /// <summary>
            /// Skips disposal when no timer has been assigned.
            /// </summary>
            public void Stop()
            {
                if (m_TaskDatabase != null)
                {
                    m_TaskDatabase.Dispose();
                }
                m_AdapterDatabase = null;
            }

            /// <summary>
            /// The lock object is the static OWBMaGXV5tOSrhYBYN._Getter, which the day and run
            /// monitors also lock, so ticks of the three monitors do not overlap.
            /// </summary>
            internal void OnTimer(object state)
            {
                lock (OWBMaGXV5tOSrhYBYN._Getter)
                {
                    // The stored time only moves forward. When Now is at or past it, it is
                    // replaced by Now and saved to both locations; otherwise it is left alone. If
                    // the stored time is the 10th and the clock is set back to the 5th, the 10th
                    // remains and is still compared with the expiry below.
                    if (System.DateTime.Compare(System.DateTime.Now, m_IssuerDatabase.m_TestsComposer) >= 0)
                    {
                        m_IssuerDatabase.m_TestsComposer = System.DateTime.Now;
                        OWBMaGXV5tOSrhYBYN.BQoQc4rOFu(ref m_IssuerDatabase, m_ExpressionDatabase, resolverDatabase);
                        OWBMaGXV5tOSrhYBYN.BQoQc4rOFu(ref m_IssuerDatabase, m_ExpressionDatabase, _ComparatorDatabase);
                    }
                    // Expiry is reached when the stored time is at or after m_WorkerParameter. The
                    // stored value is compared rather than Now, so turning the clock back does not
                    // undo it.
                    if (m_IssuerDatabase.m_TestsComposer >= m_SchemaDatabase.m_WorkerParameter)
                    {
                        // Latch so this monitor adds at most one to the counter, however many
                        // ticks follow.
                        if (!_TokenizerDatabase)
                        {
                            m_MappingDatabase.prototypeDatabase++;
                            _TokenizerDatabase = true;
                        }
                        // Same threshold rule as CheckExpiration: the counter must be at or above
                        // dispatcherDatabase when m_AnnotationParameter is set, or above zero
                        // otherwise. If the rule is not met, the tick ends and later ticks test
                        // again.
                        if (m_SchemaDatabase.m_AnnotationParameter && m_MappingDatabase.dispatcherDatabase <= m_MappingDatabase.prototypeDatabase || !m_SchemaDatabase.m_AnnotationParameter && m_MappingDatabase.prototypeDatabase > 0)
                        {
                            try
                            {
                                if (m_SchemaDatabase != null && m_SchemaDatabase.attributeParameter)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ResetComposer().RunVal(IntelliLock.Licensing.LicenseStatus.Suspicious);
                                }
                                else
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ResetComposer().RunVal(IntelliLock.Licensing.LicenseStatus.Default);
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CheckVal() == IntelliLock.Licensing.LicenseLocation.HDD)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ResetComposer().DefineVal(IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ConnectVal());
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CheckVal() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ReflectVal(IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ConnectVal());
                                }
                                // The timer is disposed before the message so it is not scheduled
                                // again; the status and location calls have already run by this
                                // point.
                                m_TaskDatabase.Dispose();
                                // With _MappingParameter set, two placeholders in clientParameter
                                // are replaced, one with the expiry date and one with the current
                                // time. Both use DateTime.ToString's default format.
                                if (m_SchemaDatabase._MappingParameter)
                                {
                                    string message = m_SchemaDatabase.clientParameter;
                                    message = message.Replace(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._IteratorComposer, m_SchemaDatabase.m_WorkerParameter.ToString());
                                    message = message.Replace(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_BridgeComposer, System.DateTime.Now.ToString());
                                    // Same exit preparation as CheckExpiration: a delayed
                                    // ExitTimerHandler call when _Decorator is set, then
                                    // uIuQEjF8je on Windows.
                                    if (m_SchemaDatabase._GlobalParameter)
                                    {
                                        if (OWBMaGXV5tOSrhYBYN._Decorator)
                                        {
                                            OWBMaGXV5tOSrhYBYN.ExitTimerHandler.globalDatabase = new System.Threading.Timer(new System.Threading.TimerCallback(new OWBMaGXV5tOSrhYBYN.ExitTimerHandler().OnExitTimer), null, OWBMaGXV5tOSrhYBYN.test, 30000);
                                        }
                                        try
                                        {
                                            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                                            {
                                                OWBMaGXV5tOSrhYBYN.uIuQEjF8je(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    OWBMaGXV5tOSrhYBYN.ShowMessage(message);
                                }
                                // Runs with or without the message. After it, the immediate
                                // TocQ0EiQA0 call follows when _GlobalParameter is set.
                                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                                if (m_SchemaDatabase._GlobalParameter)
                                {
                                    try
                                    {
                                        OWBMaGXV5tOSrhYBYN.TocQ0EiQA0(OWBMaGXV5tOSrhYBYN.g65QM0XRrA(), 1);
                                    }
                                    catch
                                    {
                                    }
                                }
                                // The normal path and the exception path both return, so a failure
                                // anywhere in the sequence ends the tick quietly.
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
        /// Counts evaluation days. roleDatabase.m_RulesComposer holds the day count and
        /// threadComposer the anchor time it is measured from. OnTimer adds whole elapsed days,
        /// saves the state to both locations and starts the expiry sequence once the count exceeds
        /// m_DefinitionParameter.
        /// </summary>
        internal class EvaluationDaysMonitor
        {
            /// <summary>
            /// Static slot for a monitor instance, set to null by Stop.
            /// </summary>
            internal static EvaluationDaysMonitor proccesorDatabase;

            /// <summary>
            /// Timer that drives OnTimer; disposed by Stop or when the sequence starts.
            /// </summary>
            internal System.Threading.Timer productDatabase;

            private UL74ma5H5OqpklK08X _ClientDatabase;

            internal kKB9PAxQLfq7vTgbqR roleDatabase;

            internal lrdx8SCW3mAs7sudY8 templateDatabase;

            /// <summary>
            /// Latch so this monitor raises templateDatabase.prototypeDatabase at most once.
            /// </summary>
            private bool algoDatabase;

            private System.Type fieldDatabase;

            private byte[] contextDatabase;

            private byte[] m_CustomerDatabase;

            private string _SystemDatabase;

            private string _ObserverDatabase;

            public EvaluationDaysMonitor(UL74ma5H5OqpklK08X settings, kKB9PAxQLfq7vTgbqR evaluationState, System.Type stateType, byte[] primaryData, byte[] secondaryData, string primaryLocation, string secondaryLocation)
            {
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                contextDatabase = new byte[0];
                m_CustomerDatabase = new byte[0];
                _SystemDatabase = string.Empty;
                _ObserverDatabase = string.Empty;
                _ClientDatabase = settings;
                roleDatabase = evaluationState;
                fieldDatabase = stateType;
                contextDatabase = primaryData;
                m_CustomerDatabase = secondaryData;
                _SystemDatabase = primaryLocation;
                _ObserverDatabase = secondaryLocation;
            }

            /// <summary>
            /// Skips disposal when no timer has been assigned.
            /// </summary>
            public void Stop()
            {
                if (productDatabase != null)
                {
                    productDatabase.Dispose();
                }
                proccesorDatabase = null;
            }

            /// <summary>
            /// Runs under the same static lock as the date and run monitors.
            /// </summary>
            internal void OnTimer(object state)
            {
                lock (OWBMaGXV5tOSrhYBYN._Getter)
                {
                    // Adding a number to the count changes it unless the number is zero. This test
                    // is therefore true when Now and threadComposer are at least one whole day
                    // apart, in either direction.
                    if (roleDatabase.m_RulesComposer != roleDatabase.m_RulesComposer + System.Math.Abs(System.DateTime.Now.Subtract(roleDatabase.threadComposer).Days))
                    {
                        System.DateTime now = System.DateTime.Now;
                        // When the clock has moved forward, the whole days are added to the count
                        // and the anchor moves by exactly that many days, keeping its time of day.
                        // For an anchor at day 1 08:00 and Now at day 3 10:00, Days is 2, the
                        // count grows by 2 and the anchor becomes day 3 08:00, so the two leftover
                        // hours carry into later ticks.
                        if (System.DateTime.Now.CompareTo(roleDatabase.threadComposer) > 0)
                        {
                            int elapsedDays = System.Math.Abs(System.DateTime.Now.Subtract(roleDatabase.threadComposer).Days);
                            roleDatabase.m_RulesComposer += elapsedDays;
                            if (elapsedDays > 0)
                            {
                                roleDatabase.threadComposer = roleDatabase.threadComposer.AddDays(elapsedDays);
                            }
                        }
                        else
                        {
                            // When the clock is at least a day behind the anchor, the anchor is
                            // reset to Now and the count is left unchanged, so no days are
                            // subtracted.
                            roleDatabase.threadComposer = now;
                        }
                        // CreateVal receives the new count, and both saves happen, only on ticks
                        // where a whole day was crossed, not on every tick.
                        IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CreateVal(roleDatabase.m_RulesComposer);
                        OWBMaGXV5tOSrhYBYN.BQoQc4rOFu(ref roleDatabase, fieldDatabase, _SystemDatabase);
                        OWBMaGXV5tOSrhYBYN.BQoQc4rOFu(ref roleDatabase, fieldDatabase, _ObserverDatabase);
                    }
                    // The comparison is strictly greater, so with a limit of 30 the sequence
                    // starts once the count reaches 31.
                    if (roleDatabase.m_RulesComposer > _ClientDatabase.m_DefinitionParameter)
                    {
                        if (!algoDatabase)
                        {
                            templateDatabase.prototypeDatabase++;
                            algoDatabase = true;
                        }
                        // Same threshold rule on the counter as the other monitors; if it is not
                        // met, the tick ends.
                        if (_ClientDatabase.m_AnnotationParameter && templateDatabase.dispatcherDatabase <= templateDatabase.prototypeDatabase || !_ClientDatabase.m_AnnotationParameter && templateDatabase.prototypeDatabase > 0)
                        {
                            try
                            {
                                if (_ClientDatabase != null && _ClientDatabase.attributeParameter)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ResetComposer().RunVal(IntelliLock.Licensing.LicenseStatus.Suspicious);
                                }
                                else
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ResetComposer().RunVal(IntelliLock.Licensing.LicenseStatus.Default);
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CheckVal() == IntelliLock.Licensing.LicenseLocation.HDD)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ResetComposer().DefineVal(IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ConnectVal());
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CheckVal() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ReflectVal(IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ConnectVal());
                                }
                                // The timer is disposed before the message is built, so it is not
                                // scheduled again.
                                productDatabase.Dispose();
                                if (_ClientDatabase.taskParameter)
                                {
                                    // Remaining days are clamped at zero. In this branch the count
                                    // already exceeds the limit, so with a limit of 30 and a count
                                    // of 31 the difference of -1 becomes 0.
                                    int remainingDays = _ClientDatabase.m_DefinitionParameter - roleDatabase.m_RulesComposer;
                                    if (remainingDays < 0)
                                    {
                                        remainingDays = 0;
                                    }
                                    // Three placeholders in _ProductParameter are replaced: days
                                    // used, the day limit and remaining days.
                                    string message = _ClientDatabase._ProductParameter;
                                    message = message.Replace(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._FilterComposer, roleDatabase.m_RulesComposer.ToString());
                                    message = message.Replace(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._ServerComposer, _ClientDatabase.m_DefinitionParameter.ToString());
                                    message = message.Replace(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._RequestComposer, remainingDays.ToString());
                                    // Same exit preparation and message display as the date
                                    // monitor.
                                    if (_ClientDatabase._GlobalParameter)
                                    {
                                        if (OWBMaGXV5tOSrhYBYN._Decorator)
                                        {
                                            OWBMaGXV5tOSrhYBYN.ExitTimerHandler.globalDatabase = new System.Threading.Timer(new System.Threading.TimerCallback(new OWBMaGXV5tOSrhYBYN.ExitTimerHandler().OnExitTimer), null, OWBMaGXV5tOSrhYBYN.test, 30000);
                                        }
                                        try
                                        {
                                            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                                            {
                                                OWBMaGXV5tOSrhYBYN.uIuQEjF8je(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    OWBMaGXV5tOSrhYBYN.ShowMessage(message);
                                }
                                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                                if (_ClientDatabase._GlobalParameter)
                                {
                                    try
                                    {
                                        OWBMaGXV5tOSrhYBYN.TocQ0EiQA0(OWBMaGXV5tOSrhYBYN.g65QM0XRrA(), 1);
                                    }
                                    catch
                                    {
                                    }
                                }
                                // The normal path and the exception path both return, ending the
                                // tick.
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
        /// Counts timer ticks as runs in m_GetterDatabase._OrderComposer and starts the expiry
        /// sequence once the count reaches prototypeParameter. Unlike the date and day monitors, it
        /// saves the state on every tick.
        /// </summary>
        internal class RunCountMonitor
        {
            /// <summary>
            /// Static slot for a monitor instance, set to null by Stop.
            /// </summary>
            internal static RunCountMonitor m_QueueDatabase;

            /// <summary>
            /// Timer that drives OnTimer; disposed by Stop or when the sequence starts.
            /// </summary>
            internal System.Threading.Timer proxyDatabase;

            private UL74ma5H5OqpklK08X m_MerchantDatabase;

            internal kKB9PAxQLfq7vTgbqR m_GetterDatabase;

            internal lrdx8SCW3mAs7sudY8 _ExceptionDatabase;

            /// <summary>
            /// Latch so this monitor raises _ExceptionDatabase.prototypeDatabase at most once.
            /// </summary>
            private bool invocationDatabase;

            private System.Type _ReaderDatabase;

            private byte[] m_ProcessDatabase;

            private byte[] _RegDatabase;

            private string messageDatabase;

            private string parserDatabase;

            /// <summary>
            /// Skips disposal when no timer has been assigned.
            /// </summary>
            public void Stop()
            {
                if (proxyDatabase != null)
                {
                    proxyDatabase.Dispose();
                }
                m_QueueDatabase = null;
            }

            public RunCountMonitor(UL74ma5H5OqpklK08X settings, kKB9PAxQLfq7vTgbqR evaluationState, System.Type stateType, byte[] primaryData, byte[] secondaryData, string primaryLocation, string secondaryLocation)
            {
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                m_ProcessDatabase = new byte[0];
                _RegDatabase = new byte[0];
                messageDatabase = string.Empty;
                parserDatabase = string.Empty;
                m_MerchantDatabase = settings;
                m_GetterDatabase = evaluationState;
                _ReaderDatabase = stateType;
                m_ProcessDatabase = primaryData;
                _RegDatabase = secondaryData;
                messageDatabase = primaryLocation;
                parserDatabase = secondaryLocation;
            }

            internal void OnTimer(object state)
            {
                // Same static lock as the date and day monitors.
                lock (OWBMaGXV5tOSrhYBYN._Getter)
                {
                    // The run count rises by one on every tick. It is passed to MoveVal and saved
                    // to both locations before the limit check.
                    m_GetterDatabase._OrderComposer++;
                    IntelliLock.Licensing.EvaluationMonitor.ResetComposer().MoveVal(m_GetterDatabase._OrderComposer);
                    OWBMaGXV5tOSrhYBYN.BQoQc4rOFu(ref m_GetterDatabase, _ReaderDatabase, messageDatabase);
                    OWBMaGXV5tOSrhYBYN.BQoQc4rOFu(ref m_GetterDatabase, _ReaderDatabase, parserDatabase);
                    // At or above the limit: with prototypeParameter 10, the sequence starts on
                    // the tick that brings the count to 10.
                    if (m_GetterDatabase._OrderComposer >= m_MerchantDatabase.prototypeParameter)
                    {
                        if (!invocationDatabase)
                        {
                            _ExceptionDatabase.prototypeDatabase++;
                            invocationDatabase = true;
                        }
                        // Same threshold rule on the counter as the other monitors.
                        if (m_MerchantDatabase.m_AnnotationParameter && _ExceptionDatabase.dispatcherDatabase <= _ExceptionDatabase.prototypeDatabase || !m_MerchantDatabase.m_AnnotationParameter && _ExceptionDatabase.prototypeDatabase > 0)
                        {
                            if (m_MerchantDatabase != null && m_MerchantDatabase.attributeParameter)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.ResetComposer().RunVal(IntelliLock.Licensing.LicenseStatus.Suspicious);
                            }
                            else
                            {
                                IntelliLock.Licensing.EvaluationMonitor.ResetComposer().RunVal(IntelliLock.Licensing.LicenseStatus.Default);
                            }
                            if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CheckVal() == IntelliLock.Licensing.LicenseLocation.HDD)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.ResetComposer().DefineVal(IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ConnectVal());
                            }
                            if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CheckVal() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ReflectVal(IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ConnectVal());
                            }
                            // The timer is disposed before the message is built.
                            proxyDatabase.Dispose();
                            if (m_MerchantDatabase.m_TagParameter)
                            {
                                // Remaining runs are clamped at zero. On the first qualifying tick
                                // with a limit of 10, the count is 10 and the result is 0.
                                int remaining = m_MerchantDatabase.prototypeParameter - m_GetterDatabase._OrderComposer;
                                if (remaining < 0)
                                {
                                    remaining = 0;
                                }
                                // Three placeholders in m_FieldParameter are replaced: runs used,
                                // the run limit and remaining runs.
                                string message = m_MerchantDatabase.m_FieldParameter;
                                message = message.Replace(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_SpecificationComposer, m_GetterDatabase._OrderComposer.ToString());
                                message = message.Replace(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._CreatorComposer, m_MerchantDatabase.prototypeParameter.ToString());
                                message = message.Replace(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_PolicyComposer, remaining.ToString());
                                if (m_MerchantDatabase._GlobalParameter)
                                {
                                    if (OWBMaGXV5tOSrhYBYN._Decorator)
                                    {
                                        OWBMaGXV5tOSrhYBYN.ExitTimerHandler.globalDatabase = new System.Threading.Timer(new System.Threading.TimerCallback(new OWBMaGXV5tOSrhYBYN.ExitTimerHandler().OnExitTimer), null, OWBMaGXV5tOSrhYBYN.test, 30000);
                                    }
                                    try
                                    {
                                        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                                        {
                                            OWBMaGXV5tOSrhYBYN.uIuQEjF8je(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                OWBMaGXV5tOSrhYBYN.ShowMessage(message);
                            }
                            // LicenseExpiredCall runs first. With _GlobalParameter set, the
                            // immediate TocQ0EiQA0 call follows, and both of its outcomes return.
                            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                            if (m_MerchantDatabase._GlobalParameter)
                            {
                                try
                                {
                                    OWBMaGXV5tOSrhYBYN.TocQ0EiQA0(OWBMaGXV5tOSrhYBYN.g65QM0XRrA(), 1);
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
        }

        /// <summary>
        /// Validate passes the outer type, not LicensedComponent, to LicenseManager.Validate, which
        /// throws LicenseException when it cannot grant a valid license.
        /// </summary>
        [System.ComponentModel.LicenseProviderAttribute(typeof(OWBMaGXV5tOSrhYBYN))]
        private class LicensedComponent
        {
            private void Validate()
            {
                System.ComponentModel.LicenseManager.Validate(typeof(OWBMaGXV5tOSrhYBYN));
            }

            public LicensedComponent()
            {
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
            }
        }

        /// <summary>
        /// License object holding the instance and key passed to its constructor.
        /// </summary>
        internal class RuntimeLicense : System.ComponentModel.License
        {
            private object refDatabase;

            private string m_ParamsDatabase;

            internal object _PoolDatabase;

            public RuntimeLicense(object instance, string licenseKey)
            {
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                refDatabase = instance;
                m_ParamsDatabase = licenseKey;
            }

            /// <summary>
            /// Returns the key exactly as it was passed in, which may be null.
            /// </summary>
            public override string LicenseKey
            {
                get
                {
                    return m_ParamsDatabase;
                }
            }

            /// <summary>
            /// Dispose does nothing, and the stored references stay in place.
            /// </summary>
            public override void Dispose()
            {
            }
        }

        internal partial class XGV4pgQQ4BBgIihVxiJ : System.Security.Cryptography.RSA
        {
            private const int m_StubDatabase = 1;

            private const int m_TokenDatabase = 2;

            internal static byte[] _MethodDatabase;

            /// <summary>
            /// Key length in bytes: 256 from the parameterless constructor, or keySize / 8, so a
            /// 2048-bit size also gives 256 and a 1024-bit size gives 128.
            /// </summary>
            internal int facadeDatabase;

            /// <summary>
            /// Following ImportParameters, these eight fields hold Modulus, Exponent, P, Q, DP, DQ,
            /// InverseQ and D as CNR0Y5QGI1kSaCCmCNC values.
            /// </summary>
            internal CNR0Y5QGI1kSaCCmCNC m_WrapperDatabase;

            internal CNR0Y5QGI1kSaCCmCNC baseDatabase;

            internal CNR0Y5QGI1kSaCCmCNC _ObjectDatabase;

            internal CNR0Y5QGI1kSaCCmCNC descriptorDatabase;

            internal CNR0Y5QGI1kSaCCmCNC valueDatabase;

            internal CNR0Y5QGI1kSaCCmCNC m_DecoratorDatabase;

            internal CNR0Y5QGI1kSaCCmCNC testDatabase;

            internal CNR0Y5QGI1kSaCCmCNC _TestsDatabase;

            public XGV4pgQQ4BBgIihVxiJ()
            {
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                facadeDatabase = 256;
            }

            public XGV4pgQQ4BBgIihVxiJ(int keySize)
            {
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                // Integer division drops the remainder, so a size of 1030 bits gives 128.
                facadeDatabase = keySize / 8;
            }

            /// <summary>
            /// Parses key XML into the eight fields. All eight are cleared first, so any part
            /// missing from the XML ends as null rather than keeping an earlier value.
            /// </summary>
            public override void FromXmlString(string xmlString)
            {
                System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.StringReader(xmlString));
                _TestsDatabase = null;
                m_WrapperDatabase = baseDatabase = _ObjectDatabase = descriptorDatabase = valueDatabase = m_DecoratorDatabase = testDatabase = null;
                while (true)
                {
                    // MoveToContent skips whitespace, comments and declarations. None means the
                    // input is exhausted and ends the parse.
                    System.Xml.XmlNodeType nodeType = reader.MoveToContent();
                    switch (nodeType)
                    {
                        case System.Xml.XmlNodeType.None:
                            return;
                        case System.Xml.XmlNodeType.Element:
                            string name = reader.Name;
                            // The element name is checked in turn against eight names returned by
                            // KqT1ttjTA, one for each field. A true result from PLSNEWErxt means
                            // that element was handled, and the loop moves on.
                            if (PLSNEWErxt(reader, name, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17680), ref m_WrapperDatabase))
                            {
                                continue;
                            }
                            if (PLSNEWErxt(reader, name, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17698), ref baseDatabase))
                            {
                                continue;
                            }
                            if (PLSNEWErxt(reader, name, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17718), ref _ObjectDatabase))
                            {
                                continue;
                            }
                            if (PLSNEWErxt(reader, name, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17724), ref descriptorDatabase))
                            {
                                continue;
                            }
                            if (PLSNEWErxt(reader, name, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17730), ref valueDatabase))
                            {
                                continue;
                            }
                            if (PLSNEWErxt(reader, name, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17738), ref m_DecoratorDatabase))
                            {
                                continue;
                            }
                            if (PLSNEWErxt(reader, name, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17746), ref testDatabase))
                            {
                                continue;
                            }
                            if (PLSNEWErxt(reader, name, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8896), ref _TestsDatabase))
                            {
                                continue;
                            }
                            // Unmatched elements, such as a wrapping root, go to ReadString. For
                            // an element with child elements it stops at the first child, so
                            // parsing continues into the children; for a leaf element it skips the
                            // text.
                            reader.ReadString();
                            continue;
                        case System.Xml.XmlNodeType.EndElement:
                            // Closing tags are consumed so the loop advances past them.
                            reader.ReadEndElement();
                            continue;
                    }
                    // Any other content node, such as text outside a recognised element, raises
                    // ArgumentException.
                    throw new System.ArgumentException();
                }
            }

            /// <summary>
            /// Modulus and Exponent are wrapped without a null check. Null private parts become
            /// null fields, so importing a public-only key clears private parts left from an
            /// earlier import.
            /// </summary>
            public override void ImportParameters(System.Security.Cryptography.RSAParameters parameters)
            {
                m_WrapperDatabase = new CNR0Y5QGI1kSaCCmCNC(parameters.Modulus);
                baseDatabase = new CNR0Y5QGI1kSaCCmCNC(parameters.Exponent);
                _ObjectDatabase = parameters.P != null ? new CNR0Y5QGI1kSaCCmCNC(parameters.P) : null;
                descriptorDatabase = parameters.Q != null ? new CNR0Y5QGI1kSaCCmCNC(parameters.Q) : null;
                valueDatabase = parameters.DP != null ? new CNR0Y5QGI1kSaCCmCNC(parameters.DP) : null;
                m_DecoratorDatabase = parameters.DQ != null ? new CNR0Y5QGI1kSaCCmCNC(parameters.DQ) : null;
                testDatabase = parameters.InverseQ != null ? new CNR0Y5QGI1kSaCCmCNC(parameters.InverseQ) : null;
                _TestsDatabase = parameters.D != null ? new CNR0Y5QGI1kSaCCmCNC(parameters.D) : null;
            }

            /// <summary>
            /// Converts each field back through hImyaO2YfM. Without private parameters, only
            /// Modulus and Exponent are set and the rest stay null from the default struct. With
            /// them, all six private fields must be set, since each one is dereferenced.
            /// </summary>
            public override System.Security.Cryptography.RSAParameters ExportParameters(bool includePrivateParameters)
            {
                System.Security.Cryptography.RSAParameters result;
                result = default(System.Security.Cryptography.RSAParameters);
                result.Modulus = m_WrapperDatabase.hImyaO2YfM();
                result.Exponent = baseDatabase.hImyaO2YfM();
                if (includePrivateParameters)
                {
                    result.P = _ObjectDatabase.hImyaO2YfM();
                    result.Q = descriptorDatabase.hImyaO2YfM();
                    result.DP = valueDatabase.hImyaO2YfM();
                    result.DQ = m_DecoratorDatabase.hImyaO2YfM();
                    result.InverseQ = testDatabase.hImyaO2YfM();
                    result.D = _TestsDatabase.hImyaO2YfM();
                }
                return result;
            }
        }
    }
}
