/*
 * Enforces license limits through a server check-in and several timer-driven jobs.
 * ActivationLicense.CheckLicense sends a request carrying a fresh nonce over m_ConnectionPolicy.
 * Only a verified response that echoes the nonce refreshes the last-contact time, and when that
 * time falls too far behind, the license is marked as timed out. ExpiryCheckJob, DaysElapsedJob
 * and UsageCounter each advance a LicenseClock under the shared m_AnnotationIssuer lock and
 * persist it through SaveRecord under two names. When they cross their limit they mark the license
 * expired, may show a message and may end the process, with an EvaluationCounter deciding how many
 * tripped jobs it takes before expiry applies.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.IO;
using IntelliLock.Licensing;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace Advisors
{
    partial class AdvisorLicenseProvider : LicenseProvider
    {
        internal partial class ActivationLicense
        {
            /// <summary>
            /// Checks in with the activation server and then enforces the offline window. The
            /// argument only picks the request kind byte: a boxed true gives 2, and anything else
            /// (false, null or another type) gives 1. The elapsed-time check below runs after every
            /// exchange attempt, whether it worked or not, so repeated failures end in expiry once
            /// m_ExporterPolicy falls far enough behind.
            /// </summary>
            internal void CheckLicense(object l)
            {
                // When _AttributePolicy is set, the method returns before any network or timeout
                // work, so m_ExporterPolicy is neither refreshed nor checked.
                if (_AttributePolicy) { return; }
                // Flush gets a chance to create the connection. If m_ConnectionPolicy is still
                // null afterwards, the request is skipped and only the timeout check runs.
                if (m_ConnectionPolicy == null) { Flush(); }
                if (m_ConnectionPolicy != null)
                {
                    // Any exception while building, sending or parsing falls to the catch, which
                    // calls Release and then Flush. Each call is guarded on its own, so a failing
                    // Release still lets Flush rebuild the connection for the next call.
                    try
                    {
                        // Array.Copy below takes exactly 8 bytes from ba. A shorter array would
                        // throw and land in the catch that resets the connection.
                        byte[] ba = BitConverter.GetBytes(printerPolicy);
                        // A new random 8-byte nonce is made for each call, and the response must
                        // echo it, so an earlier recorded response does not pass the check.
                        byte[] s = new byte[8]; RandomNumberGenerator.Fill(s);
                        // Request layout: byte 0 is the kind, bytes 1-8 are printerPolicy, bytes
                        // 9-16 the nonce, bytes 17-32 the 16 bytes of m_MessagePolicy, and
                        // tagPolicy from byte 33 on. For a 10-byte tagPolicy the request is 1 + 8
                        // + 8 + 16 + 10 = 43 bytes.
                        byte[] u = new byte[1 + 8 + 8 + 16 + tagPolicy.Length];
                        if ((l is bool) && ((bool)l == true)) { u[0] = 2; }
                        else { u[0] = 1; }
                        Array.Copy(ba, 0, u, 1, 8);
                        Array.Copy(s, 0, u, 9, 8);
                        Array.Copy(m_MessagePolicy.ToByteArray(), 0, u, 17, 16);
                        Array.Copy(tagPolicy, 0, u, 33, tagPolicy.Length);
                        byte[] x = m_ConnectionPolicy.SendRequest(u, 13);
                        // A null response or one shorter than 8 bytes is ignored without an
                        // exception, leaving m_ExporterPolicy unchanged.
                        if ((x != null) && (x.Length >= 8))
                        {
                            if (AdvisorLicenseProvider.LicenseSettings.VerifyResponse(x))
                            {
                                // The reader takes a little-endian Int32 length n, then n bytes
                                // into ax, then every remaining byte into ay. For a 100-byte
                                // response with n = 60, ax gets 60 bytes and ay gets 100 - 4 - 60
                                // = 36.
                                MemoryStream aw = new MemoryStream(x); BinaryReader bc = new BinaryReader(aw); aw.Position = 0;
                                byte[] ax = bc.ReadBytes(bc.ReadInt32()); byte[] ay = bc.ReadBytes((int)(aw.Length - 4 - ax.Length));
                                bc.Close();
                                // Both MatchesAt checks must pass, one for the nonce and one for
                                // the m_MessagePolicy bytes, before m_ExporterPolicy takes the
                                // current local time. This is the only place in the method where
                                // the last-contact time moves forward.
                                if (AdvisorLicenseProvider.MatchesAt(s, ay, 0, 0, 8) && AdvisorLicenseProvider.MatchesAt(m_MessagePolicy.ToByteArray(), ay, 0, 8, 16))
                                { m_ExporterPolicy = DateTime.Now; }
                            }
                        }
                    }
                    catch { try { Release(); } catch { } try { Flush(); } catch { } }
                }
                // Example: with _ConsumerPolicy = 300 and the last verified response 400 seconds
                // ago, 400 > 300 and the timeout path runs. At exactly 300 seconds nothing
                // happens, because the comparison is strict.
                if ((DateTime.Now - m_ExporterPolicy).TotalSeconds > _ConsumerPolicy)
                {
                    // When m_StructGetter is set, only m_CreatorGetter receives TIMEOUT_EXPIRED.
                    // Otherwise the status field for the current LicenseLocation is set, and a
                    // location other than HDD or ExternalAssembly gets no status change here.
                    if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.m_StructGetter) { IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.m_CreatorGetter = LicenseStatus.TIMEOUT_EXPIRED; }
                    else
                    {
                        if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD) { IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = LicenseStatus.TIMEOUT_EXPIRED; }
                        if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly) { IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = LicenseStatus.TIMEOUT_EXPIRED; }
                    }
                    // Renew, both ServerTimeout overloads and ForwardExpiry run in this order on
                    // every call that finds the window exceeded, since no flag limits them to the
                    // first such call.
                    Renew();
                    EvaluationMonitor.ServerTimeout(regPolicy);
                    EvaluationMonitor.ServerTimeout();
                    ForwardExpiry(m_TokenPolicy);
                    return;
                }
            }
            /// <summary>
            /// Creates valuePolicy once, before the first use of ActivationLicense, so the
            /// dictionary exists before any code reads it.
            /// </summary>
            static ActivationLicense()
            {
                valuePolicy = new Dictionary<string, ActivationLicense>();
            }
        }
        /// <summary>
        /// Tally for deciding when expiry takes effect. singletonPolicy is the threshold, and
        /// _SystemPolicy counts jobs that have reached their limit, each job adding at most one
        /// through its own flag. When m_ConnectionRegistry is set, expiry waits for the count to
        /// reach the threshold: with singletonPolicy = 2, the first tripped job makes it 1 and does
        /// nothing, and the second makes it 2 and expires. When m_ConnectionRegistry is clear, the
        /// first tripped job expires at once.
        /// </summary>
        internal class EvaluationCounter
        {
            internal int singletonPolicy;
            internal int _SystemPolicy;
        }
        /// <summary>
        /// Ends the evaluation when its timer fires. It checks no clock or limit, so reaching
        /// OnTimerElapsed is itself the trigger, subject only to the EvaluationCounter rule.
        /// </summary>
        class ExpirationHandler
        {
            internal static ExpirationHandler m_ParamPolicy;
            internal Timer m_ProcessPolicy;
            internal EvaluationCounter _InterceptorPolicy;
            bool _EventPolicy;
            LicenseSettings _ParserPolicy;
            Assembly configPolicy;
            public ExpirationHandler(LicenseSettings l, Assembly s)
            {
                configPolicy = s;
                _ParserPolicy = l;
            }
            /// <summary>
            /// Disposes the timer if one was assigned and clears the static m_ParamPolicy slot, so
            /// no further callbacks are queued and the slot no longer holds this handler.
            /// </summary>
            public void StopTimer()
            {
                if (m_ProcessPolicy != null) { m_ProcessPolicy.Dispose(); }
                m_ParamPolicy = null;
            }
            internal void OnTimerElapsed(object l)
            {
                // The timer is disposed first so the handler acts only once, even if the timer had
                // a period. The empty catch absorbs any failure, such as a null timer.
                try { m_ProcessPolicy.Dispose(); }
                catch { }
                // _EventPolicy makes this handler's contribution to the count happen only once,
                // even if OnTimerElapsed runs again.
                if (!_EventPolicy) { _InterceptorPolicy._SystemPolicy++; _EventPolicy = true; }
                try
                {
                    // If this test is false, the firing changes nothing apart from the count
                    // above.
                    if ((_ParserPolicy.m_ConnectionRegistry && _InterceptorPolicy.singletonPolicy <= _InterceptorPolicy._SystemPolicy)
                    || ((!_ParserPolicy.m_ConnectionRegistry && (_InterceptorPolicy._SystemPolicy > 0))))
                    {
                        // propertyRegistry chooses the recorded reason, TIME_TAMPERING when set
                        // and TRIAL_EXPIRED otherwise. The general status is then copied into the
                        // field for the current LicenseLocation.
                        if ((_ParserPolicy != null) && (_ParserPolicy.propertyRegistry))
                        { EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.TIME_TAMPERING; }
                        else { EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.TRIAL_EXPIRED; }
                        if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
                        { IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus; }
                        if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
                        { IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus; }
                        // m_AttributeRegistry decides whether a message is shown.
                        // m_ContextRegistry adds the forced-exit steps: it arms ExpirationWatcher
                        // (only when proccesorAdvisor is set), with a first delay of _RoleAdvisor
                        // and a 30000 ms period, and on Windows it disables input to the main
                        // window through EnableWindow with false.
                        if (_ParserPolicy.m_AttributeRegistry)
                        {
                            // The watcher is armed before ShowMessage, so its countdown runs
                            // however long the message takes, which gives a second exit attempt
                            // besides the TerminateProcess call below.
                            if (_ParserPolicy.m_ContextRegistry) { if (proccesorAdvisor) { ExpirationWatcher.composerPolicy = new Timer(new ExpirationWatcher().OnReminder, null, _RoleAdvisor, 30000); }
                                try { if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false); } } catch { }
                            }
                            ShowMessage(_ParserPolicy.composerRegistry);
                        }
                        // LicenseExpiredCall runs whether or not a message was shown, and before
                        // the process is ended.
                        EvaluationMonitor.LicenseExpiredCall();
                        // With m_ContextRegistry set, the current process is ended with exit code
                        // 1. A failure is ignored and execution goes on.
                        if (_ParserPolicy.m_ContextRegistry)
                        { try { TerminateProcess(GetCurrentProcess(), 1); } catch { } }
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Delayed forced exit. composerPolicy is one static timer, so each expiry path that arms
        /// it replaces the earlier reference.
        /// </summary>
        class ExpirationWatcher
        {
            internal static Timer composerPolicy;
            /// <summary>
            /// On the first tick the timer is disposed, so the 30000 ms period never repeats the
            /// call, and then the process is ended with exit code 1, ignoring any failure.
            /// </summary>
            internal void OnReminder(object l)
            { composerPolicy.Dispose(); try { TerminateProcess(GetCurrentProcess(), 1); } catch { } }
        }
        /// <summary>
        /// Timer job for a fixed deadline. m_AttrPolicy._ListMethod keeps the latest local time
        /// seen and is compared with _ValueRegistry from LicenseSettings, and the last two
        /// constructor strings name where SaveRecord stores the clock.
        /// </summary>
        internal class ExpiryCheckJob
        {
            internal static ExpiryCheckJob m_StructPolicy;
            internal Timer creatorPolicy;
            internal EvaluationCounter _ContainerPolicy;
            bool m_IteratorPolicy;
            LicenseSettings interpreterPolicy;
            internal AdvisorLicenseProvider.LicenseClock m_AttrPolicy;
            Type m_SpecificationPolicy;
            byte[] _ThreadPolicy = new byte[0];
            byte[] serializerPolicy = new byte[0];
            string _BridgePolicy = string.Empty;
            string _ModelPolicy = string.Empty;
            public ExpiryCheckJob(LicenseSettings l, AdvisorLicenseProvider.LicenseClock s, Type u, byte[] x, byte[] @as, string aw, string ax)
            {
                interpreterPolicy = l;
                m_AttrPolicy = s;
                m_SpecificationPolicy = u;
                _ThreadPolicy = x;
                serializerPolicy = @as;
                _BridgePolicy = aw;
                _ModelPolicy = ax;
            }
            public void StopTimer()
            {
                // Same contract as the other StopTimer methods: the timer is disposed if present
                // and the static m_StructPolicy slot is cleared.
                if (creatorPolicy != null) { creatorPolicy.Dispose(); }
                m_StructPolicy = null;
            }
            internal void OnExpiryCheck(object l)
            {
                // m_AnnotationIssuer is the same lock used by DaysElapsedJob and UsageCounter, so
                // their clock updates and SaveRecord calls never interleave with each other.
                lock (m_AnnotationIssuer)
                {
                    // _ListMethod only moves forward. For example, if it holds 10:00 and the
                    // system clock is turned back to 09:00, it is not updated and the deadline
                    // test still uses 10:00.
                    if (DateTime.Compare(DateTime.Now, m_AttrPolicy._ListMethod) >= 0)
                    {
                        m_AttrPolicy._ListMethod = DateTime.Now;
                        // The clock is saved under both names only when it moved forward, so a
                        // check made while the clock is behind writes nothing.
                        SaveRecord(ref m_AttrPolicy, m_SpecificationPolicy, _BridgePolicy);
                        SaveRecord(ref m_AttrPolicy, m_SpecificationPolicy, _ModelPolicy);
                    }
                    // Once the latest time seen reaches _ValueRegistry (equality counts), the job
                    // has tripped whatever the current clock now says.
                    if (m_AttrPolicy._ListMethod >= interpreterPolicy._ValueRegistry)
                    {
                        // m_IteratorPolicy makes this job count toward _SystemPolicy only once
                        // across repeated ticks.
                        if (!m_IteratorPolicy) { _ContainerPolicy._SystemPolicy++; m_IteratorPolicy = true; }
                        if ((interpreterPolicy.m_ConnectionRegistry && _ContainerPolicy.singletonPolicy <= _ContainerPolicy._SystemPolicy)
                        || ((!interpreterPolicy.m_ConnectionRegistry && (_ContainerPolicy._SystemPolicy > 0))))
                        {
                            try
                            {
                                if ((interpreterPolicy != null) && (interpreterPolicy.propertyRegistry))
                                { EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.TIME_TAMPERING; }
                                else { EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.TRIAL_EXPIRED; }
                                if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
                                { IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus; }
                                if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
                                { IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus; }
                                // The timer is disposed before the message, so later ticks do not
                                // repeat the expiry steps.
                                creatorPolicy.Dispose();
                                if (interpreterPolicy.regRegistry)
                                {
                                    string x = interpreterPolicy._WorkerRegistry;
                                    // The template's placeholders are filled with the deadline and
                                    // the current time, both formatted by Convert.ToString in the
                                    // current culture.
                                    x = x.Replace(AdvisorLicenseProvider.LookupStrings.m_QueueMethod, Convert.ToString(interpreterPolicy._ValueRegistry));
                                    x = x.Replace(AdvisorLicenseProvider.LookupStrings.m_TemplateMethod, Convert.ToString(DateTime.Now));
                                    // Same forced-exit preparation as in ExpirationHandler: the
                                    // watcher is armed before the message, and the main window is
                                    // disabled on Windows.
                                    if (interpreterPolicy.m_ContextRegistry)
                                    { if (proccesorAdvisor) { ExpirationWatcher.composerPolicy = new Timer(new ExpirationWatcher().OnReminder, null, _RoleAdvisor, 30000); }
                                        try { if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false); } } catch { }
                                    }
                                    AdvisorLicenseProvider.ShowMessage(x);
                                }
                                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                                if (interpreterPolicy.m_ContextRegistry)
                                { try { TerminateProcess(GetCurrentProcess(), 1); } catch { } }
                                // The catch also returns, so an exception during the expiry steps
                                // ends the callback silently, keeping the status values already
                                // assigned.
                                return;
                            }
                            catch { return; }
                        }
                    }
                }
                return;
            }
        }
        /// <summary>
        /// Counts whole days of use. _RepositoryPolicy.issuerRegistry is the running day count,
        /// _ReaderMethod is the reference time it was last advanced to, and m_TaskRegistry is the
        /// allowed number of days.
        /// </summary>
        internal class DaysElapsedJob
        {
            internal static DaysElapsedJob _DefinitionPolicy;
            internal Timer _RulePolicy;
            LicenseSettings _PredicatePolicy;
            internal AdvisorLicenseProvider.LicenseClock _RepositoryPolicy;
            internal EvaluationCounter _AccountPolicy;
            bool m_FactoryPolicy;
            Type _StrategyPolicy;
            byte[] m_InfoPolicy = new byte[0];
            byte[] _OrderPolicy = new byte[0];
            string _CodePolicy = string.Empty;
            string paramsPolicy = string.Empty;
            public DaysElapsedJob(LicenseSettings l, AdvisorLicenseProvider.LicenseClock s, Type u, byte[] x, byte[] @as, string aw, string ax)
            {
                _PredicatePolicy = l;
                _RepositoryPolicy = s;
                _StrategyPolicy = u;
                m_InfoPolicy = x;
                _OrderPolicy = @as;
                _CodePolicy = aw;
                paramsPolicy = ax;
            }
            public void StopTimer()
            {
                if (_RulePolicy != null) { _RulePolicy.Dispose(); }
                _DefinitionPolicy = null;
            }
            internal void OnDayElapsed(object l)
            {
                lock (m_AnnotationIssuer)
                {
                    // TimeSpan.Days truncates toward zero, so nothing changes until at least a
                    // full day has passed in either direction.
                    if (Math.Abs(DateTime.Now.Subtract(_RepositoryPolicy._ReaderMethod).Days) != 0)
                    {
                        DateTime dt = DateTime.Now;
                        // Forward case: a reference 2.5 days back gives 2, so issuerRegistry grows
                        // by 2 and the reference moves 2 days ahead, carrying the half day into
                        // later checks. If the clock is a day or more behind the reference, the
                        // reference is reset to now and the count is never reduced.
                        if (DateTime.Now > _RepositoryPolicy._ReaderMethod)
                        {
                            int tmpdays = Math.Abs(DateTime.Now.Subtract(_RepositoryPolicy._ReaderMethod).Days);

                            _RepositoryPolicy.issuerRegistry += tmpdays;
                            if (tmpdays > 0) { _RepositoryPolicy._ReaderMethod = _RepositoryPolicy._ReaderMethod.AddDays(tmpdays); }
                        }
                        else { _RepositoryPolicy._ReaderMethod = dt; }
                        // The day count is published to CurrentLicense and saved under both names,
                        // only on ticks where the whole-day difference was nonzero.
                        IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.ExpirationDays_Current = _RepositoryPolicy.issuerRegistry;
                        SaveRecord(ref _RepositoryPolicy, _StrategyPolicy, _CodePolicy);
                        SaveRecord(ref _RepositoryPolicy, _StrategyPolicy, paramsPolicy);
                    }
                    // The test is strict: with m_TaskRegistry = 30, day 30 is still allowed and
                    // day 31 expires.
                    if (_RepositoryPolicy.issuerRegistry > _PredicatePolicy.m_TaskRegistry)
                    {
                        // m_FactoryPolicy limits this job to one increment of the count.
                        if (!m_FactoryPolicy) { _AccountPolicy._SystemPolicy++; m_FactoryPolicy = true; }
                        if ((_PredicatePolicy.m_ConnectionRegistry && _AccountPolicy.singletonPolicy <= _AccountPolicy._SystemPolicy)
                        || ((!_PredicatePolicy.m_ConnectionRegistry && (_AccountPolicy._SystemPolicy > 0))))
                        {
                            try
                            {
                                if ((_PredicatePolicy != null) && (_PredicatePolicy.propertyRegistry))
                                { EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.TIME_TAMPERING; }
                                else { EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.TRIAL_EXPIRED; }
                                if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
                                { IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus; }
                                if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
                                { IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus; }
                                // Disposing the timer here stops further day checks once expiry
                                // has been applied.
                                _RulePolicy.Dispose();
                                if (_PredicatePolicy.m_MappingRegistry)
                                {
                                    // This branch needs issuerRegistry above m_TaskRegistry, so
                                    // the difference is negative here and the clamp shows 0; for
                                    // example 30 - 31 = -1 becomes 0.
                                    int remainingDays = _PredicatePolicy.m_TaskRegistry - _RepositoryPolicy.issuerRegistry;
                                    if (remainingDays < 0) { remainingDays = 0; }
                                    string x = _PredicatePolicy.m_EventRegistry;
                                    // Placeholders are filled in this order: days used, days
                                    // allowed, then days remaining.
                                    x = x.Replace(AdvisorLicenseProvider.LookupStrings.m_StateMethod, Convert.ToString(_RepositoryPolicy.issuerRegistry));
                                    x = x.Replace(AdvisorLicenseProvider.LookupStrings.m_AlgoMethod, Convert.ToString(_PredicatePolicy.m_TaskRegistry));
                                    x = x.Replace(AdvisorLicenseProvider.LookupStrings.m_DispatcherMethod, Convert.ToString(remainingDays));
                                    if (_PredicatePolicy.m_ContextRegistry)
                                    {
                                        if (proccesorAdvisor) { ExpirationWatcher.composerPolicy = new Timer(new ExpirationWatcher().OnReminder, null, _RoleAdvisor, 30000); }
                                        try { if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false); } } catch { }
                                    }
                                    AdvisorLicenseProvider.ShowMessage(x);
                                }
                                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                                if (_PredicatePolicy.m_ContextRegistry)
                                { try { TerminateProcess(GetCurrentProcess(), 1); } catch { } }
                            }
                            catch { return; }
                        }
                    }
                }
                return;
            }
        }
        /// <summary>
        /// Counts timer ticks. Each OnUsage call adds one to tokenizerPolicy.m_MapRegistry, and
        /// exporterRegistry is the limit.
        /// </summary>
        internal class UsageCounter
        {
            internal static UsageCounter merchantPolicy;
            internal Timer m_ProductPolicy;
            LicenseSettings m_FieldPolicy;
            internal AdvisorLicenseProvider.LicenseClock tokenizerPolicy;
            internal EvaluationCounter objectPolicy;
            bool publisherPolicy;
            Type listPolicy;
            byte[] reponsePolicy = new byte[0];
            byte[] _ReaderPolicy = new byte[0];
            string m_FacadePolicy = string.Empty;
            string _SchemaPolicy = string.Empty;
            public void StopTimer()
            {
                if (m_ProductPolicy != null) { m_ProductPolicy.Dispose(); }
                merchantPolicy = null;
            }
            public UsageCounter(LicenseSettings l, AdvisorLicenseProvider.LicenseClock s, Type u, byte[] x, byte[] @as, string aw, string ax)
            {
                m_FieldPolicy = l;
                tokenizerPolicy = s;
                listPolicy = u;
                reponsePolicy = x;
                _ReaderPolicy = @as;
                m_FacadePolicy = aw;
                _SchemaPolicy = ax;
            }
            internal void OnUsage(object l)
            {
                lock (m_AnnotationIssuer)
                {
                    // The count is incremented, published and saved under both names before the
                    // limit test, so the stored value always includes the current tick.
                    tokenizerPolicy.m_MapRegistry++;
                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.GlobalTime_Current = tokenizerPolicy.m_MapRegistry;
                    SaveRecord(ref tokenizerPolicy, listPolicy, m_FacadePolicy);
                    SaveRecord(ref tokenizerPolicy, listPolicy, _SchemaPolicy);
                    // Greater-or-equal: with exporterRegistry = 60, the 60th tick expires.
                    if (tokenizerPolicy.m_MapRegistry >= m_FieldPolicy.exporterRegistry)
                    {
                        // publisherPolicy keeps this job to a single increment of the count.
                        if (!publisherPolicy) { objectPolicy._SystemPolicy++; publisherPolicy = true; }
                        if ((m_FieldPolicy.m_ConnectionRegistry && objectPolicy.singletonPolicy <= objectPolicy._SystemPolicy)
                        || ((!m_FieldPolicy.m_ConnectionRegistry && (objectPolicy._SystemPolicy > 0))))
                        {
                            if ((m_FieldPolicy != null) && (m_FieldPolicy.propertyRegistry))
                            { EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.TIME_TAMPERING; }
                            else { EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.TRIAL_EXPIRED; }
                            if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
                            { IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus; }
                            if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
                            { IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus; }
                            // The timer is disposed before messaging, so no further ticks add to
                            // the count.
                            m_ProductPolicy.Dispose();
                            if (m_FieldPolicy._ParamRegistry)
                            {
                                // Here m_MapRegistry is at least exporterRegistry, so the clamp
                                // makes the remaining count shown 0.
                                int x = m_FieldPolicy.exporterRegistry - tokenizerPolicy.m_MapRegistry;
                                if (x < 0) { x = 0; }
                                string @as = m_FieldPolicy.utilsRegistry;
                                // Placeholders are filled with ticks used, the tick limit and the
                                // remaining count.
                                @as = @as.Replace(AdvisorLicenseProvider.LookupStrings.messageMethod, Convert.ToString(tokenizerPolicy.m_MapRegistry));
                                @as = @as.Replace(AdvisorLicenseProvider.LookupStrings.listenerMethod, Convert.ToString(m_FieldPolicy.exporterRegistry));
                                @as = @as.Replace(AdvisorLicenseProvider.LookupStrings.m_ComparatorMethod, Convert.ToString(x));
                                if (m_FieldPolicy.m_ContextRegistry)
                                {
                                    if (proccesorAdvisor) { ExpirationWatcher.composerPolicy = new Timer(new ExpirationWatcher().OnReminder, null, _RoleAdvisor, 30000); }
                                    try { if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false); } } catch { }
                                }
                                AdvisorLicenseProvider.ShowMessage(@as);
                            }
                            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                            // Both the success path and a failed termination return at once.
                            if (m_FieldPolicy.m_ContextRegistry)
                            { try { TerminateProcess(GetCurrentProcess(), 1); return; } catch { return; } }
                        }
                    }
                }
                return;
            }
        }
        /// <summary>
        /// The LicenseProvider attribute ties this type to AdvisorLicenseProvider.
        /// LicenseManager.Validate throws LicenseException when no valid license is granted for the
        /// type passed, which here is AdvisorLicenseProvider.
        /// </summary>
        [LicenseProvider(typeof(AdvisorLicenseProvider))]
        class LicenseManagerValidator
        {
            void ValidateWithManager() { LicenseManager.Validate(typeof(AdvisorLicenseProvider)); }
        }
        /// <summary>
        /// License subclass whose LicenseKey reports the string given to the constructor. Its
        /// Dispose does nothing because the object holds nothing to release.
        /// </summary>
        internal class PendingLicense : License
        {
            object globalPolicy;
            string m_FilterPolicy;
            internal object _HelperPolicy;
            public PendingLicense(object l, string s)
            {
                globalPolicy = l;
                m_FilterPolicy = s;
            }
            public override string LicenseKey { get { return m_FilterPolicy; } } public override void Dispose() { }
        }
        internal partial class CustomRsa : RSA
        {
            const int _BaseGetter = 1;
            const int m_DicGetter = 2;

    /// <summary>
    /// _StateGetter is static, so one array is shared by all CustomRsa instances.
    /// </summary>
    internal static byte[] _StateGetter;

    /// <summary>
    /// customerGetter starts at 256 for each new instance.
    /// </summary>
    internal int customerGetter = 256;
    /// <summary>
    /// The BigNumber fields are per instance, so each CustomRsa keeps its own set.
    /// </summary>
    internal BigNumber _DispatcherGetter;
    internal BigNumber itemGetter;
    internal BigNumber m_RulesGetter;
    internal BigNumber _PropertyGetter;
    internal BigNumber classGetter;
    internal BigNumber _ComparatorGetter;
    internal BigNumber _AlgoGetter;
    internal BigNumber m_ObserverGetter;
}
}
}
