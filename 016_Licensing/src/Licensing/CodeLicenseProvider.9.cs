/*
 * Runs periodic license checks as timer callbacks and shuts the licensed application down when one
 * of them reaches its limit. A server validator sends a request, and it records the time of a
 * matching reply. Each checker that reaches its limit adds one to a shared ValidationCounter, and
 * only once. When the counter meets the configured rule, the checker sets an expired status and
 * writes it to the HDD or external-assembly location. It then disposes its own timer, may show a
 * message, calls LicenseExpiredCall and may end the process. The date, trial and usage checkers
 * hold the shared lock parserCode and save the updated LicenseData to two locations.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Diagnostics;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using IntelliLock.Licensing;
using Syncfusion.DocIO.DLS;
using log4net;
using Tellevio.Language;

namespace Licensing
{
    internal partial class CodeLicenseProvider : LicenseProvider
    {

        internal partial class LicenseValidator
        {

            /// <summary>
            /// Builds a request in this layout: byte 0 is the request type, bytes 1-8 are eight
            /// bytes of _ErrorIndexer, bytes 9-16 are a fresh random nonce, bytes 17-32 are the 16
            /// bytes of modelIndexer, and _SchemaIndexer follows from byte 33. For example, a
            /// 10-byte _SchemaIndexer gives a 43-byte request. adapterIndexer advances only when a
            /// reply is accepted and echoes this call's nonce, and it is then compared with the
            /// allowed timeout.
            /// </summary>
            internal void ValidateLicense(Object state)
            {
                // When this flag is set, the whole method is skipped, including the timeout check
                // at the end.
                if (methodSpecification)
                    return;
                // Opens the channel on first use. If Refresh leaves it null, no request is sent,
                // but the timeout check below still runs.
                if (_ListenerSpecification == null)
                    Refresh();
                if (_ListenerSpecification != null)
                {
                    try
                    {
                        // Array.Copy below takes exactly eight bytes, so the bytes of this value
                        // must be at least eight long or the copy throws and the catch block runs.
                        byte[] idBytes = BitConverter.GetBytes(_ErrorIndexer);
                        byte[] nonce = new byte[8];
                        // A new nonce on every call lets the payload check below reject a reply
                        // that was recorded for an earlier request.
                        RandomNumberGenerator.Fill(nonce);
                        byte[] request = new byte[33 + _SchemaIndexer.Length];
                        // A boxed true passed as the timer state selects request type 2. Any other
                        // state, including null, selects type 1.
                        if (state is bool && (bool)state)
                            request[0] = 2;
                        else
                            request[0] = 1;
                        Array.Copy(idBytes, 0, request, 1, 8);
                        Array.Copy(nonce, 0, request, 9, 8);
                        Array.Copy(modelIndexer.ToByteArray(), 0, request, 17, 16);
                        Array.Copy(_SchemaIndexer, 0, request, 33, _SchemaIndexer.Length);
                        // A null reply or one shorter than eight bytes is ignored, so
                        // adapterIndexer keeps the time of the last good reply.
                        byte[] response = _ListenerSpecification.SendRequest(request, 13);
                        if (response != null && response.Length >= 8)
                        {
                            byte[] data = response;
                            // The reply is parsed only after Broadcaster.ValidateLicense accepts
                            // the whole buffer.
                            if (Broadcaster.ValidateLicense(data))
                            {
                                MemoryStream stream = new MemoryStream(data);
                                BinaryReader reader = new BinaryReader(stream);
                                stream.Position = 0;
                                // The reply is a little-endian Int32 length, then a signature of
                                // that length, then the payload for the rest. For example, a
                                // 100-byte reply whose length field is 64 gives a 64-byte
                                // signature and a 32-byte payload.
                                byte[] signature = reader.ReadBytes(reader.ReadInt32());
                                byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
                                reader.Close();
                                // The payload must start with this call's 8-byte nonce and then
                                // the 16 bytes of modelIndexer. A reply that passes the signature
                                // check but belongs to another request or identity does not
                                // refresh the timestamp.
                                if (CompareBytes(nonce, payload, 0, 0, 8) && CompareBytes(modelIndexer.ToByteArray(), payload, 0, 8, 16))
                                    adapterIndexer = DateTime.Now;
                            }
                        }

                    }
                    catch
                    {
                        // Any failure while sending or parsing tears the channel down and rebuilds
                        // it, so the next timer tick starts with a fresh connection. Errors from
                        // Cleanup and Refresh are swallowed so that the timeout check still runs.
                        try { Cleanup(); }
                        catch { }
                        try { Refresh(); }
                        catch { }
                    }
                }

                // This check runs on every call whether or not a request succeeded. For example,
                // with m_MapperIndexer at 3600 and the last good reply two hours ago, 7200 is
                // greater than 3600, so the license fails.
                if ((DateTime.Now - adapterIndexer).TotalSeconds > m_MapperIndexer)
                {
                    // With _ModelSpecification set, the failed status is only held in memory.
                    // Otherwise it is written to the HDD or the external-assembly location,
                    // whichever InstantiateListener reports.
                    if (EvaluationMonitor.CheckCode()._ModelSpecification)
                        EvaluationMonitor.CheckCode().procSpecification = LicenseStatus.ServerValidationFailed;
                    else
                    {
                        if (EvaluationMonitor.CheckCode().InstantiateListener() == LicenseLocation.HDD)
                            EvaluationMonitor.CheckCode().CancelListener(LicenseStatus.ServerValidationFailed);
                        if (EvaluationMonitor.CheckCode().InstantiateListener() == LicenseLocation.ExternalAssembly)
                            EvaluationMonitor.CheckCode().MoveListener(LicenseStatus.ServerValidationFailed);
                    }
                    // Stops further validation ticks before the timeout notifications run, then
                    // notifies twice (once with _CustomerSpecification and once without) and
                    // finally expires the license.
                    StopTimer();
                    EvaluationMonitor.ServerTimeout(_CustomerSpecification);
                    EvaluationMonitor.ServerTimeout();
                    ExpireLicense(m_WrapperSpecification);

                    return;
                }
            }


            /// <summary>
            /// Creates the registry of validators keyed by string. It runs once, before the first
            /// use of LicenseValidator.
            /// </summary>
            static LicenseValidator()
            {
                m_StructIndexer = new Dictionary<string, LicenseValidator>();
            }
        }

        /// <summary>
        /// Counter shared by the expiry checkers. m_IndexerSpecification counts the checkers that
        /// have reached their limit. utilsSpecification is the count that must be reached when the
        /// settings flag m_IndexerIndexer is set.
        /// </summary>
        internal class ValidationCounter
        {
            /// <summary>
            /// Required number of checkers at their limit. It is used only when m_IndexerIndexer is
            /// true.
            /// </summary>
            internal int utilsSpecification;

            /// <summary>
            /// Raised by one per checker, guarded by each checker's own flag, so that repeated
            /// ticks of the same checker count once.
            /// </summary>
            internal int m_IndexerSpecification;


            public ValidationCounter() { }
        }

        /// <summary>
        /// One-shot expiry timer. Its callback counts itself in the shared counter and runs the
        /// expiry actions once the counter rule holds.
        /// </summary>
        private class LicenseMonitor
        {

            /// <summary>
            /// Current monitor instance. StopTimer clears it.
            /// </summary>
            internal static LicenseMonitor specificationSpecification;

            internal System.Threading.Timer m_ConfigSpecification;

            internal ValidationCounter m_ValueSpecification;

            /// <summary>
            /// Records that this monitor has already added itself to the shared counter.
            /// </summary>
            private bool m_InterpreterSpecification;

            private Broadcaster identifierSpecification;

            private Assembly eventSpecification;

            public LicenseMonitor(Broadcaster settings, Assembly assembly)
            {
                eventSpecification = assembly;
                identifierSpecification = settings;
            }


            /// <summary>
            /// Disposing stops further callbacks from being scheduled, and clearing the static
            /// reference drops the current monitor.
            /// </summary>
            public void StopTimer()
            {
                if (m_ConfigSpecification != null)
                    m_ConfigSpecification.Dispose();
                specificationSpecification = null;
            }

            /// <summary>
            /// Disposes its own timer first, so the timer is not scheduled again after this
            /// callback. Every error in the expiry steps is swallowed.
            /// </summary>
            internal void OnTimerElapsed(Object state)
            {
                try { m_ConfigSpecification.Dispose(); }
                catch { }
                if (!m_InterpreterSpecification)
                {
                    m_ValueSpecification.m_IndexerSpecification++;
                    m_InterpreterSpecification = true;
                }
                try
                {
                    // The && binds before the ||. With m_IndexerIndexer set, expiry needs
                    // utilsSpecification checkers at their limit. For example, a threshold of 2
                    // with one checker done gives 2 <= 1, which is false, and a second checker
                    // makes it true. Without the flag, any single checker at its limit is enough.
                    if (identifierSpecification.m_IndexerIndexer && m_ValueSpecification.utilsSpecification <= m_ValueSpecification.m_IndexerSpecification || !identifierSpecification.m_IndexerIndexer && m_ValueSpecification.m_IndexerSpecification > 0)
                    {
                        // m_ManagerProducer selects LicenseExpired. Otherwise the status is
                        // EvaluationExpired.
                        if (identifierSpecification != null && identifierSpecification.m_ManagerProducer)
                            EvaluationMonitor.CheckCode().CloneListener(LicenseStatus.LicenseExpired);
                        else
                            EvaluationMonitor.CheckCode().CloneListener(LicenseStatus.EvaluationExpired);
                        // Both location checks read InstantiateListener again, and the status
                        // stored is the one ConcatListener returns after CloneListener.
                        if (EvaluationMonitor.CheckCode().InstantiateListener() == LicenseLocation.HDD)
                            EvaluationMonitor.CheckCode().CancelListener(EvaluationMonitor.CheckCode().ConcatListener());
                        if (EvaluationMonitor.CheckCode().InstantiateListener() == LicenseLocation.ExternalAssembly)
                            EvaluationMonitor.CheckCode().MoveListener(EvaluationMonitor.CheckCode().ConcatListener());
                        // The message is shown only when connectionIndexer is set. When
                        // m_ValueIndexer is also set, the main window is disabled on Windows
                        // first, and failures there are swallowed.
                        if (identifierSpecification.connectionIndexer)
                        {
                            if (identifierSpecification.m_ValueIndexer)
                            {
                                // When visitorCode is set, a reminder timer fires after m_TaskCode
                                // and then every 30000 ms. Its first call ends the process.
                                if (visitorCode)
                                    ExpiryHandler.m_DecoratorSpecification = new System.Threading.Timer(new System.Threading.TimerCallback(new ExpiryHandler().OnReminder), null, m_TaskCode, 30000);
                                try
                                {
                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                        EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                }
                                catch { }
                            }
                            ShowMessage(identifierSpecification.propertyIndexer);
                        }
                        // Observers are notified before any termination, so their handlers run
                        // while the process is still alive.
                        EvaluationMonitor.LicenseExpiredCall();
                        if (identifierSpecification.m_ValueIndexer)
                        {
                            // Ends the process with exit code 1 when m_ValueIndexer is set.
                            // Without the flag the application keeps running with the expired
                            // status.
                            try { TerminateProcess(GetCurrentProcess(), 1); }
                            catch { }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Holds the reminder timer that ends the process. The callback runs on a thread-pool
        /// thread, so it does not wait for the thread that showed the message.
        /// </summary>
        private class ExpiryHandler
        {

            /// <summary>
            /// Static, so only the most recently created reminder timer is kept.
            /// </summary>
            internal static System.Threading.Timer m_DecoratorSpecification;

            public ExpiryHandler() { }


            /// <summary>
            /// Disposes the reminder so it does not repeat, then ends the process with exit code 1.
            /// If termination throws, the error is swallowed.
            /// </summary>
            internal void OnReminder(Object state)
            {
                m_DecoratorSpecification.Dispose();
                try { TerminateProcess(GetCurrentProcess(), 1); }
                catch { }
            }
        }

        /// <summary>
        /// Expiry check against a fixed end date. It keeps a stored last-seen date that only moves
        /// forward, and compares that date, not the clock, with the end date.
        /// </summary>
        internal class ExpirationChecker
        {

            /// <summary>
            /// Current checker instance. StopCheck clears it.
            /// </summary>
            internal static ExpirationChecker m_ConnectionSpecification;

            internal System.Threading.Timer m_SerializerSpecification;

            internal ValidationCounter _PageSpecification;

            /// <summary>
            /// Records that this checker has already added itself to the shared counter.
            /// </summary>
            private bool m_ParameterSpecification;

            private Broadcaster m_RequestSpecification;

            /// <summary>
            /// License state whose _BroadcasterProducer holds the latest date seen. It is passed by
            /// ref to SaveLicense.
            /// </summary>
            internal LicenseData m_StrategySpecification;

            private System.Type _AuthenticationSpecification;

            private byte[] m_DefinitionSpecification;

            private byte[] _RegSpecification;

            private string m_RepositorySpecification;

            private string m_AlgoSpecification;

            /// <summary>
            /// The license type and the two locations are what CheckExpiration passes to
            /// SaveLicense.
            /// </summary>
            public ExpirationChecker(Broadcaster settings, LicenseData licenseData, System.Type licenseType, byte[] keyData, byte[] signatureData, string primaryLocation, string secondaryLocation)
            {
                m_DefinitionSpecification = new byte[0];
                _RegSpecification = new byte[0];
                m_RepositorySpecification = string.Empty;
                m_AlgoSpecification = string.Empty;
                m_RequestSpecification = settings;
                m_StrategySpecification = licenseData;
                _AuthenticationSpecification = licenseType;
                m_DefinitionSpecification = keyData;
                _RegSpecification = signatureData;
                m_RepositorySpecification = primaryLocation;
                m_AlgoSpecification = secondaryLocation;
            }


            /// <summary>
            /// Disposes the timer when one was created and clears the static instance.
            /// </summary>
            public void StopCheck()
            {
                if (m_SerializerSpecification != null)
                    m_SerializerSpecification.Dispose();
                m_ConnectionSpecification = null;
            }

            /// <summary>
            /// Holds parserCode for the whole check, so it cannot interleave with the trial or
            /// usage checkers that save the same kind of data.
            /// </summary>
            internal void CheckExpiration(Object state)
            {
                lock (parserCode)
                {
                    // The stored date advances only when the clock is at or past it. A clock set
                    // back leaves it unchanged, and nothing is saved in that case.
                    if (DateTime.Compare(DateTime.Now, m_StrategySpecification._BroadcasterProducer) >= 0)
                    {
                        m_StrategySpecification._BroadcasterProducer = DateTime.Now;
                        // The same updated data is written to both locations, primary first.
                        SaveLicense(ref m_StrategySpecification, _AuthenticationSpecification, m_RepositorySpecification);
                        SaveLicense(ref m_StrategySpecification, _AuthenticationSpecification, m_AlgoSpecification);
                    }
                    // Because the stored date never moves back here, setting the clock back after
                    // passing the end date does not undo the expiry.
                    if (m_StrategySpecification._BroadcasterProducer >= m_RequestSpecification.adapterProducer)
                    {
                        if (!m_ParameterSpecification)
                        {
                            _PageSpecification.m_IndexerSpecification++;
                            m_ParameterSpecification = true;
                        }

                        // The same counter rule as the other checkers. While it does not hold,
                        // each tick returns and checks again.
                        if (m_RequestSpecification.m_IndexerIndexer && _PageSpecification.utilsSpecification <= _PageSpecification.m_IndexerSpecification || !m_RequestSpecification.m_IndexerIndexer && _PageSpecification.m_IndexerSpecification > 0)
                        {
                            try
                            {
                                if (m_RequestSpecification != null && m_RequestSpecification.m_ManagerProducer)
                                    EvaluationMonitor.CheckCode().CloneListener(LicenseStatus.LicenseExpired);
                                else
                                    EvaluationMonitor.CheckCode().CloneListener(LicenseStatus.EvaluationExpired);
                                if (EvaluationMonitor.CheckCode().InstantiateListener() == LicenseLocation.HDD)
                                    EvaluationMonitor.CheckCode().CancelListener(EvaluationMonitor.CheckCode().ConcatListener());
                                if (EvaluationMonitor.CheckCode().InstantiateListener() == LicenseLocation.ExternalAssembly)
                                    EvaluationMonitor.CheckCode().MoveListener(EvaluationMonitor.CheckCode().ConcatListener());
                                // Disposes this checker's own timer before any message or
                                // termination, so the expiry actions run once.
                                m_SerializerSpecification.Dispose();
                                if (m_RequestSpecification.eventIndexer)
                                {
                                    // Fills the template: containerProducer becomes the end date
                                    // and _FactoryProducer becomes the current time, both
                                    // formatted with ToString in the current culture.
                                    string message = m_RequestSpecification.repositoryIndexer;
                                    message = message.Replace(LicenseMessages.containerProducer, m_RequestSpecification.adapterProducer.ToString());
                                    message = message.Replace(LicenseMessages._FactoryProducer, DateTime.Now.ToString());
                                    if (m_RequestSpecification.m_ValueIndexer)
                                    {
                                        if (visitorCode)
                                            ExpiryHandler.m_DecoratorSpecification = new System.Threading.Timer(new System.Threading.TimerCallback(new ExpiryHandler().OnReminder), null, m_TaskCode, 30000);
                                        try
                                        {
                                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                                EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                        catch { }
                                    }
                                    ShowMessage(message);
                                }
                                EvaluationMonitor.LicenseExpiredCall();
                                if (m_RequestSpecification.m_ValueIndexer)
                                {
                                    try { TerminateProcess(GetCurrentProcess(), 1); }
                                    catch { }
                                }

                                // Both the normal path and the catch return. Any error in the
                                // expiry steps is swallowed, and the timer has already been
                                // disposed by then, unless the error came before that call.
                                return;
                            }
                            catch { return; }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Trial check in whole days. consumerProducer counts the days used, merchantProducer is
        /// the date they were last counted to, and mapperProducer is the allowed number of days.
        /// </summary>
        internal class TrialChecker
        {

            /// <summary>
            /// Current checker instance. StopCheck clears it.
            /// </summary>
            internal static TrialChecker _ProccesorSpecification;


            internal Timer _MessageSpecification;

            private Broadcaster _ServiceSpecification;

            internal LicenseData propertySpecification;

            internal ValidationCounter _MockSpecification;

            /// <summary>
            /// Records that this checker has already added itself to the shared counter.
            /// </summary>
            private bool databaseSpecification;

            private System.Type m_ValSpecification;

            private byte[] publisherSpecification;

            private byte[] readerSpecification;

            private string baseSpecification;

            private string parserSpecification;

            /// <summary>
            /// The license type and the two locations are what CheckTrialPeriod passes to
            /// SaveLicense.
            /// </summary>
            public TrialChecker(Broadcaster settings, LicenseData licenseData, System.Type licenseType, byte[] keyData, byte[] signatureData, string primaryLocation, string secondaryLocation)
            {
                publisherSpecification = new byte[0];
                readerSpecification = new byte[0];
                baseSpecification = string.Empty;
                parserSpecification = string.Empty;
                _ServiceSpecification = settings;
                propertySpecification = licenseData;
                m_ValSpecification = licenseType;
                publisherSpecification = keyData;
                readerSpecification = signatureData;
                baseSpecification = primaryLocation;
                parserSpecification = secondaryLocation;
            }


            /// <summary>
            /// Disposes the timer when one was created and clears the static instance.
            /// </summary>
            public void StopCheck()
            {
                if (_MessageSpecification != null)
                    _MessageSpecification.Dispose();
                _ProccesorSpecification = null;
            }

            /// <summary>
            /// Holds parserCode so the day count and its two saves are not interleaved with the
            /// other checkers.
            /// </summary>
            internal void CheckTrialPeriod(Object state)
            {
                lock (parserCode)
                {
                    // The comparison is true exactly when at least one whole day separates now
                    // from merchantProducer, in either direction, since x + n differs from x only
                    // when n is not zero.
                    if (propertySpecification.consumerProducer != propertySpecification.consumerProducer + Math.Abs((DateTime.Now.Subtract(propertySpecification.merchantProducer)).Days))
                    {
                        DateTime now = DateTime.Now;
                        // Moves the base date forward by whole days only, keeping its time of day.
                        // For example, a base of 10:00 on day 1 and a clock at 09:00 on day 4 is 2
                        // days 23 hours apart, so 2 days are added to the count and the base
                        // becomes 10:00 on day 3.
                        if (DateTime.Now.CompareTo(propertySpecification.merchantProducer) > 0)
                        {
                            int elapsedDays = Math.Abs((DateTime.Now.Subtract(propertySpecification.merchantProducer)).Days);
                            propertySpecification.consumerProducer = propertySpecification.consumerProducer + elapsedDays;
                            if (elapsedDays > 0)
                                propertySpecification.merchantProducer = propertySpecification.merchantProducer.AddDays(elapsedDays);
                        }
                        else
                        {
                            // The clock is a day or more behind the base date: the base resets to
                            // now and the used count stays the same, so setting the clock back
                            // does not lower it.
                            propertySpecification.merchantProducer = now;
                        }
                        // Reports the updated count before it is saved to both locations.
                        EvaluationMonitor.CheckCode().CallListener(propertySpecification.consumerProducer);
                        SaveLicense(ref propertySpecification, m_ValSpecification, baseSpecification);
                        SaveLicense(ref propertySpecification, m_ValSpecification, parserSpecification);
                    }
                    // Strictly greater, so with 30 allowed days the trial ends when the count
                    // reaches 31.
                    if (propertySpecification.consumerProducer > _ServiceSpecification.mapperProducer)
                    {
                        if (!databaseSpecification)
                        {
                            _MockSpecification.m_IndexerSpecification++;
                            databaseSpecification = true;
                        }
                        if (_ServiceSpecification.m_IndexerIndexer && _MockSpecification.utilsSpecification <= _MockSpecification.m_IndexerSpecification || !_ServiceSpecification.m_IndexerIndexer && _MockSpecification.m_IndexerSpecification > 0)
                        {
                            try
                            {
                                if (_ServiceSpecification != null && _ServiceSpecification.m_ManagerProducer)
                                    EvaluationMonitor.CheckCode().CloneListener(LicenseStatus.LicenseExpired);
                                else
                                    EvaluationMonitor.CheckCode().CloneListener(LicenseStatus.EvaluationExpired);
                                if (EvaluationMonitor.CheckCode().InstantiateListener() == LicenseLocation.HDD)
                                    EvaluationMonitor.CheckCode().CancelListener(EvaluationMonitor.CheckCode().ConcatListener());
                                if (EvaluationMonitor.CheckCode().InstantiateListener() == LicenseLocation.ExternalAssembly)
                                    EvaluationMonitor.CheckCode().MoveListener(EvaluationMonitor.CheckCode().ConcatListener());
                                _MessageSpecification.Dispose();
                                if (_ServiceSpecification.identifierIndexer)
                                {
                                    // In this branch the count already exceeds the limit, so the
                                    // difference is negative and the clamp gives 0.
                                    int remainingDays = _ServiceSpecification.mapperProducer - propertySpecification.consumerProducer;
                                    if (remainingDays < 0)
                                        remainingDays = 0;
                                    // Fills the template: _PoolProducer becomes the days used,
                                    // _InitializerProducer the allowed days and m_CallbackProducer
                                    // the remaining days.
                                    string message = _ServiceSpecification.m_RegIndexer;
                                    message = message.Replace(LicenseMessages._PoolProducer, propertySpecification.consumerProducer.ToString());
                                    message = message.Replace(LicenseMessages._InitializerProducer, _ServiceSpecification.mapperProducer.ToString());
                                    message = message.Replace(LicenseMessages.m_CallbackProducer, remainingDays.ToString());
                                    if (_ServiceSpecification.m_ValueIndexer)
                                    {
                                        if (visitorCode)
                                            ExpiryHandler.m_DecoratorSpecification = new System.Threading.Timer(new System.Threading.TimerCallback(new ExpiryHandler().OnReminder), null, m_TaskCode, 30000);
                                        try
                                        {
                                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                                EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                        catch { }
                                    }
                                    ShowMessage(message);
                                }
                                EvaluationMonitor.LicenseExpiredCall();
                                if (_ServiceSpecification.m_ValueIndexer)
                                {
                                    try { TerminateProcess(GetCurrentProcess(), 1); }
                                    catch { }
                                }

                                // Both the normal path and the catch return, and errors in the
                                // expiry steps are swallowed.
                                return;
                            }
                            catch { return; }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Usage limit check. Every call counts as one use and is saved before the count is
        /// compared with the allowed number of uses.
        /// </summary>
        internal class UsageChecker
        {

            /// <summary>
            /// Current checker instance. StopCheck clears it.
            /// </summary>
            internal static UsageChecker exporterSpecification;

            internal System.Threading.Timer collectionSpecification;

            private Broadcaster m_BridgeSpecification;

            internal LicenseData m_ProductSpecification;

            internal ValidationCounter contextSpecification;

            /// <summary>
            /// Records that this checker has already added itself to the shared counter.
            /// </summary>
            private bool _DescriptorSpecification;

            private System.Type m_TokenizerSpecification;

            private byte[] _AnnotationSpecification;

            private byte[] reponseSpecification;

            private string _PolicySpecification;

            private string _FilterSpecification;


            /// <summary>
            /// Disposes the timer when one was created and clears the static instance.
            /// </summary>
            public void StopCheck()
            {
                if (collectionSpecification != null)
                    collectionSpecification.Dispose();
                exporterSpecification = null;
            }

            /// <summary>
            /// The license type and the two locations are what CheckUsage passes to SaveLicense.
            /// </summary>
            public UsageChecker(Broadcaster settings, LicenseData licenseData, System.Type licenseType, byte[] keyData, byte[] signatureData, string primaryLocation, string secondaryLocation)
            {
                _AnnotationSpecification = new byte[0];
                reponseSpecification = new byte[0];
                _PolicySpecification = string.Empty;
                _FilterSpecification = string.Empty;
                m_BridgeSpecification = settings;
                m_ProductSpecification = licenseData;
                m_TokenizerSpecification = licenseType;
                _AnnotationSpecification = keyData;
                reponseSpecification = signatureData;
                _PolicySpecification = primaryLocation;
                _FilterSpecification = secondaryLocation;
            }

            /// <summary>
            /// Holds parserCode so the increment and both saves finish before another checker
            /// touches the saved data.
            /// </summary>
            internal void CheckUsage(Object state)
            {
                lock (parserCode)
                {
                    // The count rises on every call, including calls after the limit has been
                    // reached, until the timer is disposed.
                    m_ProductSpecification.m_SingletonProducer++;
                    EvaluationMonitor.CheckCode().CollectListener(m_ProductSpecification.m_SingletonProducer);
                    SaveLicense(ref m_ProductSpecification, m_TokenizerSpecification, _PolicySpecification);
                    SaveLicense(ref m_ProductSpecification, m_TokenizerSpecification, _FilterSpecification);
                    // Greater-or-equal, so with a limit of 50 the 50th call triggers expiry.
                    if (m_ProductSpecification.m_SingletonProducer >= m_BridgeSpecification.producerIndexer)
                    {
                        if (!_DescriptorSpecification)
                        {
                            contextSpecification.m_IndexerSpecification++;
                            _DescriptorSpecification = true;
                        }


                        // Unlike the date and trial checkers, these expiry steps have no try/catch
                        // around them.
                        if (m_BridgeSpecification.m_IndexerIndexer && contextSpecification.utilsSpecification <= contextSpecification.m_IndexerSpecification || !m_BridgeSpecification.m_IndexerIndexer && contextSpecification.m_IndexerSpecification > 0)
                        {
                            if (m_BridgeSpecification != null && m_BridgeSpecification.m_ManagerProducer)
                                EvaluationMonitor.CheckCode().CloneListener(LicenseStatus.LicenseExpired);
                            else
                                EvaluationMonitor.CheckCode().CloneListener(LicenseStatus.EvaluationExpired);
                            if (EvaluationMonitor.CheckCode().InstantiateListener() == LicenseLocation.HDD)
                                EvaluationMonitor.CheckCode().CancelListener(EvaluationMonitor.CheckCode().ConcatListener());
                            if (EvaluationMonitor.CheckCode().InstantiateListener() == LicenseLocation.ExternalAssembly)
                                EvaluationMonitor.CheckCode().MoveListener(EvaluationMonitor.CheckCode().ConcatListener());
                            collectionSpecification.Dispose();
                            if (m_BridgeSpecification._ParameterIndexer)
                            {
                                // The count is at or above the limit here, so the difference is
                                // zero or negative and is clamped to 0.
                                int remainingUses = m_BridgeSpecification.producerIndexer - m_ProductSpecification.m_SingletonProducer;
                                if (remainingUses < 0)
                                    remainingUses = 0;
                                // Fills the template: m_PrinterProducer becomes the uses so far,
                                // watcherProducer the limit and m_InterceptorProducer the
                                // remaining uses.
                                string message = m_BridgeSpecification.m_ServiceIndexer;
                                message = message.Replace(LicenseMessages.m_PrinterProducer, m_ProductSpecification.m_SingletonProducer.ToString());
                                message = message.Replace(LicenseMessages.watcherProducer, m_BridgeSpecification.producerIndexer.ToString());
                                message = message.Replace(LicenseMessages.m_InterceptorProducer, remainingUses.ToString());
                                if (m_BridgeSpecification.m_ValueIndexer)
                                {
                                    if (visitorCode)
                                        ExpiryHandler.m_DecoratorSpecification = new System.Threading.Timer(new System.Threading.TimerCallback(new ExpiryHandler().OnReminder), null, m_TaskCode, 30000);
                                    try
                                    {
                                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                            EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                    }
                                    catch { }
                                }
                                ShowMessage(message);
                            }
                            EvaluationMonitor.LicenseExpiredCall();
                            if (m_BridgeSpecification.m_ValueIndexer)
                            {
                                try { TerminateProcess(GetCurrentProcess(), 1); }
                                catch { }
                            }

                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The attribute makes LicenseManager use CodeLicenseProvider for this type.
        /// </summary>
        [LicenseProvider(typeof(CodeLicenseProvider))]
        private class LicenseBinding
        {


            /// <summary>
            /// LicenseManager.Validate throws LicenseException when no valid license can be granted
            /// for the given type.
            /// </summary>
            private void ValidateLicense()
            {
                LicenseManager.Validate(typeof(CodeLicenseProvider));
            }

            public LicenseBinding() { }
        }

        /// <summary>
        /// License object that returns the key it was built with. Dispose releases nothing.
        /// </summary>
        internal class EvaluationLicense : License
        {

            private Object recordSpecification;

            private string _CreatorSpecification;

            internal Object _TestsSpecification;

            /// <summary>
            /// Keeps the owner object and the key string. LicenseKey returns the key unchanged.
            /// </summary>
            public EvaluationLicense(Object owner, string key)
            {
                recordSpecification = owner;
                _CreatorSpecification = key;
            }


            public override string LicenseKey
            {
                get { return _CreatorSpecification; }
            }


            public override void Dispose() { }

        }

        internal partial class CustomRsa : RSA
        {
            private const int _ConfigurationSpecification = 1;
            private const int m_QueueSpecification = 2;

            internal static byte[] resolverSpecification;

            /// <summary>
            /// Key size in bytes. The default of 256 bytes is a 2048-bit key.
            /// </summary>
            internal int m_InvocationSpecification;

            internal LargeNumber _StateSpecification;

            internal LargeNumber m_VisitorSpecification;

            internal LargeNumber _TaskSpecification;

            internal LargeNumber m_BroadcasterSpecification;

            internal LargeNumber merchantSpecification;

            internal LargeNumber _IssuerSpecification;

            internal LargeNumber m_GetterSpecification;

            internal LargeNumber m_SingletonSpecification;

            public CustomRsa()
            {
                m_InvocationSpecification = 256;
            }

            public CustomRsa(int keySize)
            {
                // Converts bits to bytes with integer division. For example, 1024 gives 128, and a
                // size that is not a multiple of 8 is truncated.
                m_InvocationSpecification = keySize / 8;
            }

        }
    }
}
