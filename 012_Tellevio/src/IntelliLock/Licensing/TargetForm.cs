using System;
using LicenseStorage;

namespace IntelliLock.Licensing
{
    internal enum LicenseLocation
    {
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)] Inbuilt = 0,
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)] ExternalAssembly = 1,
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)] HDD = 2
    }

    internal class EvaluationMonitor
    {
        private static License thisLicense;
        internal static bool _IsEvalPrinted;
        internal static bool _IsInProductKeyMethod;
        internal static System.Threading.Timer checkFinishedTimer;
        internal static System.Threading.Timer licenseExpiredTimer;
        internal static System.Threading.Timer timeoutTimer;
        private static EvaluationMonitor.LicenseCheckFinishedEventHandler _LicenseCheckFinished;
        private static EvaluationMonitor.LicenseCheckFinishedEventHandler _LicenseCheckFinishedHID;
        private static EvaluationMonitor.LicenseExpiredEventHandler _LicenseExpiredCalled;
        private static EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler _FlaotingLicenseServerTimeout;
        private static EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler _FloatingLicenseServerTimeout;
        private static EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler _FlaotingLicenseServerConnectionTimeout;
        private static EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler _FloatingLicenseServerConnectionTimeout2;

        /// <summary>
        /// Instance constructors also call the bootstrap, which ensures it runs even on paths where
        /// the static constructor has already finished.
        /// </summary>
        public EvaluationMonitor()
        {
            ProtectionBootstrap.Initialize();
        }

        /// <summary>
        /// The bootstrap must run before the License instance is created, since construction may
        /// rely on it.
        /// </summary>
        static EvaluationMonitor()
        {
            ProtectionBootstrap.Initialize();
            thisLicense = new License();
            _IsEvalPrinted = false;
            _IsInProductKeyMethod = false;
            checkFinishedTimer = null;
            licenseExpiredTimer = null;
            timeoutTimer = null;
            isCheckFinishedRun = false;
        }

        /// <summary>
        /// Every read while neither flag is set re-runs full validation and then CheckFinished, so
        /// repeated reads are costly and each one re-fires LicenseCheckFinished. The returned
        /// object is the shared static instance, not a copy.
        /// </summary>
        public static License CurrentLicense
        {
            get
            {
                // Validation writes shared static state, so it and the read of thisLicense stay
                // under SyncRoot; the same lock guards LoadLicense and the deactivation paths.
                lock (AssemblyLicenseProvider.SyncRoot)
                {
                    if (!_IsEvalPrinted && !_IsInProductKeyMethod)
                    {
                        new AssemblyLicenseProvider().ValidateLicense(System.ComponentModel.LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, true, false, false, false, "", "", null, false, false, false);
                        CheckFinished();
                    }
                    return thisLicense;
                }
            }
        }

        public static void StoreLicenseAsResource(string licenseString)
        {
            // The string is parsed to bytes first; the original text is kept so it can be written
            // beside the binary form.
            StoreLicenseAsResource(AssemblyLicenseProvider.ParseLicenseString(licenseString), licenseString);
        }

        public static void StoreLicenseAsResource(byte[] license)
        {
            StoreLicenseAsResource(license, null);
        }

        /// <summary>
        /// Saves the licence in up to three places. Each write is best-effort: a failure in one is
        /// swallowed and never reported to the caller.
        /// </summary>
        public static void StoreLicenseAsResource(byte[] license, string licenseStringORG)
        {
            try
            {
                // Storing into the design-time licence context is optional; a missing context or
                // any exception from it is ignored, and the file writes still go ahead.
                System.ComponentModel.LicenseContext context = System.ComponentModel.LicenseManager.CurrentContext;
                if (context != null)
                {
                    context.SetSavedLicenseKey(typeof(ILLicenseModule), Convert.ToBase64String(license));
                }
            }
            catch { }

            string file = AssemblyLicenseProvider.ResolveLicenseFileName(StringTable.GetString(756));

            try
            {
                // The text copy pairs the original string with a Base64 hash of the binary
                // licence, so a later reader can check that the two still match. It is written
                // only when the caller supplied the original string.
                AssemblyLicenseProvider.WriteLicenseFile(AssemblyLicenseProvider.GetPrimaryLicensePath(file), license);
                if (licenseStringORG != null)
                {
                    System.IO.File.WriteAllLines(AssemblyLicenseProvider.GetLicenseTextPath(file), new string[] { licenseStringORG, Convert.ToBase64String(StringTable.HashBytes(license)) });
                }
            }
            catch (System.Exception)
            {
                try
                {
                    AssemblyLicenseProvider.WriteLicenseFile(AssemblyLicenseProvider.GetFallbackLicensePath(file), license);
                }
                catch { }
            }

        }

        public static byte[] GetCurrentLicenseAsByteArray()
        {
            return AssemblyLicenseProvider.CurrentLicenseBytes;
        }

        /// <summary>
        /// A value that names an existing file is read as raw licence bytes; anything else,
        /// including a missing path, is passed on as a licence string. A typo in a path is
        /// therefore treated as licence text, not reported as a missing file.
        /// </summary>
        public static void LoadLicense(string fnOrLicenseString)
        {
            if (System.IO.File.Exists(fnOrLicenseString))
            {
                LoadLicense(System.IO.File.ReadAllBytes(fnOrLicenseString));
            }
            else
            {
                lock (AssemblyLicenseProvider.SyncRoot)
                {
                    new AssemblyLicenseProvider().ValidateLicense(System.ComponentModel.LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", fnOrLicenseString, null, false, false, false);
                    CheckFinished();
                }
            }
        }

        /// <summary>
        /// Loads from bytes under the shared lock, then raises the check-finished notification,
        /// which runs its reflection scan only once per process.
        /// </summary>
        public static void LoadLicense(byte[] license)
        {
            lock (AssemblyLicenseProvider.SyncRoot)
            {
                new AssemblyLicenseProvider().ValidateLicense(System.ComponentModel.LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", "", license, false, false, false);
                CheckFinished();
            }
        }

#pragma warning disable 67
        /// <summary>
        /// Lock-free subscribe: the compare-exchange loop retries until no other thread has swapped
        /// the delegate in between, so concurrent add/remove never loses a handler. The other event
        /// accessors below use the same pattern.
        /// </summary>
        internal static event EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinished
        {
            add
            {
                EvaluationMonitor.LicenseCheckFinishedEventHandler handler = _LicenseCheckFinished;
                EvaluationMonitor.LicenseCheckFinishedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _LicenseCheckFinished, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EvaluationMonitor.LicenseCheckFinishedEventHandler handler = _LicenseCheckFinished;
                EvaluationMonitor.LicenseCheckFinishedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _LicenseCheckFinished, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        internal static event EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinishedHID
        {
            add
            {
                EvaluationMonitor.LicenseCheckFinishedEventHandler handler = _LicenseCheckFinishedHID;
                EvaluationMonitor.LicenseCheckFinishedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _LicenseCheckFinishedHID, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EvaluationMonitor.LicenseCheckFinishedEventHandler handler = _LicenseCheckFinishedHID;
                EvaluationMonitor.LicenseCheckFinishedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.LicenseCheckFinishedEventHandler value2 = (EvaluationMonitor.LicenseCheckFinishedEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _LicenseCheckFinishedHID, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        internal static event EvaluationMonitor.LicenseExpiredEventHandler LicenseExpired
        {
            add
            {
                EvaluationMonitor.LicenseExpiredEventHandler handler = _LicenseExpiredCalled;
                EvaluationMonitor.LicenseExpiredEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.LicenseExpiredEventHandler value2 = (EvaluationMonitor.LicenseExpiredEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _LicenseExpiredCalled, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EvaluationMonitor.LicenseExpiredEventHandler handler = _LicenseExpiredCalled;
                EvaluationMonitor.LicenseExpiredEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.LicenseExpiredEventHandler value2 = (EvaluationMonitor.LicenseExpiredEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _LicenseExpiredCalled, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Both the misspelled "Flaoting" and the "Floating" delegates and events exist side by
        /// side, and every raise site fires both, so a handler attached to each is called twice.
        /// </summary>
        public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);
        public delegate void FlaotingLicenseServerTimeoutEventHandler();
        public delegate void FloatingLicenseServerConnectionTimeoutEventHandler(string connectionID);
        public delegate void FloatingLicenseServerTimeoutEventHandler();
        internal delegate void LicenseCheckFinishedEventHandler();
        internal delegate void LicenseExpiredEventHandler();

        public static event EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout
        {
            add
            {
                EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler handler = _FlaotingLicenseServerTimeout;
                EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _FlaotingLicenseServerTimeout, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler handler = _FlaotingLicenseServerTimeout;
                EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _FlaotingLicenseServerTimeout, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        public static event EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler FloatingLicenseServerTimeout
        {
            add
            {
                EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler handler = _FloatingLicenseServerTimeout;
                EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _FloatingLicenseServerTimeout, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler handler = _FloatingLicenseServerTimeout;
                EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerTimeoutEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _FloatingLicenseServerTimeout, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        public static event EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout
        {
            add
            {
                EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler handler = _FlaotingLicenseServerConnectionTimeout;
                EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _FlaotingLicenseServerConnectionTimeout, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler handler = _FlaotingLicenseServerConnectionTimeout;
                EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _FlaotingLicenseServerConnectionTimeout, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        public static event EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler FloatingLicenseServerConnectionTimeout
        {
            add
            {
                EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler handler = _FloatingLicenseServerConnectionTimeout2;
                EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _FloatingLicenseServerConnectionTimeout2, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler handler = _FloatingLicenseServerConnectionTimeout2;
                EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler handler2;
                do
                {
                    handler2 = handler;
                    EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler value2 = (EvaluationMonitor.FloatingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _FloatingLicenseServerConnectionTimeout2, value2, handler2);
                }
                while (handler != handler2);
            }
        }
#pragma warning restore 67

        /// <summary>
        /// The per-connection timeout has no deferral: with no subscriber the notification is
        /// dropped. The two delegate fields are read twice without a local copy, so an unsubscribe
        /// between the check and the call can leave a null delegate to invoke.
        /// </summary>
        internal static void ServerTimeout(string connectionID)
        {
            if (_FlaotingLicenseServerConnectionTimeout != null)
            {
                _FlaotingLicenseServerConnectionTimeout(connectionID);
            }

            if (_FloatingLicenseServerConnectionTimeout2 != null)
            {
                _FloatingLicenseServerConnectionTimeout2(connectionID);
            }
        }

        /// <summary>
        /// Raises both spellings of the server-timeout event. With no subscriber to either one, a
        /// 2000 ms poll timer keeps the notification pending until a handler is added. Handlers run
        /// while holding SyncRoot, so a handler that waits on another thread taking that lock will
        /// deadlock.
        /// </summary>
        internal static void ServerTimeout()
        {
            lock (AssemblyLicenseProvider.SyncRoot)
            {
                if (_FlaotingLicenseServerTimeout != null || _FloatingLicenseServerTimeout != null)
                {
                    if (timeoutTimer != null)
                    {
                        timeoutTimer.Change(-1, -1);
                        timeoutTimer = null;
                    }

                    if (_FlaotingLicenseServerTimeout != null)
                    {
                        _FlaotingLicenseServerTimeout();
                    }

                    if (_FloatingLicenseServerTimeout != null)
                    {
                        _FloatingLicenseServerTimeout();
                    }
                }
                else
                {
                    if (timeoutTimer == null)
                    {
                        timeoutTimer = new System.Threading.Timer(new System.Threading.TimerCallback(CheckTimeoutStatus), null, 2000, 2000);
                    }
                }
            }
        }

        /// <summary>
        /// Timer callback for ServerTimeout. It only raises while the timer is still set, so the
        /// raise happens once per armed timer.
        /// </summary>
        internal static void CheckTimeoutStatus(Object state)
        {
            lock (AssemblyLicenseProvider.SyncRoot)
            {
                if (_FlaotingLicenseServerTimeout != null || _FloatingLicenseServerTimeout != null)
                {
                    if (timeoutTimer != null)
                    {
                        timeoutTimer.Change(-1, -1);
                        timeoutTimer = null;

                        if (_FlaotingLicenseServerTimeout != null)
                        {
                            _FlaotingLicenseServerTimeout();
                        }

                        if (_FloatingLicenseServerTimeout != null)
                        {
                            _FloatingLicenseServerTimeout();
                        }
                    }
                }
            }
        }

        internal static bool isCheckFinishedRun = false;

        /// <summary>
        /// Runs at most once per process: the flag is set before any handler or reflected method
        /// runs, so a throwing handler or a re-entrant call cannot repeat this block. The flag is
        /// read and set outside the lock, so two threads entering together can both pass the test.
        /// </summary>
        internal static void CheckFinished()
        {
            if (!isCheckFinishedRun)
            {
                isCheckFinishedRun = true;

                if (_LicenseCheckFinishedHID != null)
                {
                    _LicenseCheckFinishedHID();
                }

                string attName = StringTable.GetString(10584);
                string featureName = StringTable.GetString(10664);

                try
                {
                    // Scans every type in this assembly for a class-level attribute whose type
                    // name and Feature both match the two looked-up strings, then invokes each
                    // public method on that type carrying the same attribute. Invoke passes a null
                    // target and no arguments, so only static, parameterless methods succeed; any
                    // other match throws.
                    Type[] types = typeof(AssemblyLicenseProvider).Assembly.GetTypes();
                    for (int i = 0; i < types.Length; i++)
                    {
                        object[] attrs = types[i].GetCustomAttributes(false);
                        bool isObf = false;
                        for (int j = 0; j < attrs.Length; j++)
                        {
                            if (attrs[j].GetType().FullName == attName && ((System.Reflection.ObfuscationAttribute)attrs[j]).Feature == featureName)
                            {
                                isObf = true;
                                break;
                            }
                        }


                        if (isObf)
                        {
                            System.Reflection.MethodInfo[] methods = types[i].GetMethods();

                            for (int j = 0; j < methods.Length; j++)
                            {
                                attrs = methods[j].GetCustomAttributes(false);

                                for (int k = 0; k < attrs.Length; k++)
                                {
                                    if (attrs[k].GetType().FullName == attName && ((System.Reflection.ObfuscationAttribute)attrs[k]).Feature == featureName)
                                    {
                                        methods[j].Invoke(null, new object[] { });
                                    }
                                }
                            }
                        }
                    }
                }
                catch { }
            }

            // If nobody has subscribed yet, the notification is not lost: a timer polls every 2000
            // ms and raises it once a subscriber appears. If a subscriber exists, any pending poll
            // timer is stopped first so the event is not raised a second time from the timer
            // thread.
            lock (AssemblyLicenseProvider.SyncRoot)
            {
                if (_LicenseCheckFinished != null)
                {
                    if (checkFinishedTimer != null)
                    {
                        checkFinishedTimer.Change(-1, -1);
                        checkFinishedTimer = null;
                    }

                    _LicenseCheckFinished();
                }
                else
                {
                    if (checkFinishedTimer == null)
                    {
                        checkFinishedTimer = new System.Threading.Timer(new System.Threading.TimerCallback(CheckAsyncStatus), null, 2000, 2000);
                    }
                }
            }
        }

        /// <summary>
        /// Timer callback for CheckFinished. It checks both the subscriber and the timer under the
        /// lock, so a direct raise in CheckFinished that already cleared the timer wins and this
        /// call does nothing. After one raise the timer is disposed of and polling stops.
        /// </summary>
        internal static void CheckAsyncStatus(Object state)
        {
            lock (AssemblyLicenseProvider.SyncRoot)
            {
                if (_LicenseCheckFinished != null && checkFinishedTimer != null)
                {
                    checkFinishedTimer.Change(-1, -1);
                    checkFinishedTimer = null;

                    _LicenseCheckFinished();
                }
            }
        }

        /// <summary>
        /// Same deferred-delivery pattern as CheckFinished: raise now if subscribed, otherwise poll
        /// every 2000 ms until a handler is attached. Unlike CheckFinished, this can fire again on
        /// every call.
        /// </summary>
        internal static void LicenseExpiredCall()
        {
            lock (AssemblyLicenseProvider.SyncRoot)
            {
                if (_LicenseExpiredCalled != null)
                {
                    if (licenseExpiredTimer != null)
                    {
                        licenseExpiredTimer.Change(-1, -1);
                        licenseExpiredTimer = null;
                    }

                    _LicenseExpiredCalled();
                }
                else
                {
                    if (licenseExpiredTimer == null)
                    {
                        licenseExpiredTimer = new System.Threading.Timer(new System.Threading.TimerCallback(LicenseExpiredCheckAsyncStatus), null, 2000, 2000);
                    }
                }
            }
        }

        /// <summary>
        /// Raises at most once per armed timer; the null check on the timer stops a late tick from
        /// firing after a direct raise.
        /// </summary>
        internal static void LicenseExpiredCheckAsyncStatus(Object state)
        {
            lock (AssemblyLicenseProvider.SyncRoot)
            {
                if (_LicenseExpiredCalled != null && licenseExpiredTimer != null)
                {
                    licenseExpiredTimer.Change(-1, -1);
                    licenseExpiredTimer = null;

                    _LicenseExpiredCalled();
                }
            }
        }
    }

    internal class License_DeActivator
    {

        internal static string deactivateLicenseHelperResult;

        public License_DeActivator()
        {
            ProtectionBootstrap.Initialize();
        }

        static License_DeActivator()
        {
            ProtectionBootstrap.Initialize();
            deactivateLicenseHelperResult = "";
        }

        /// <summary>
        /// Server-based deactivation and reactivation are not available in this build: both calls
        /// only show a message and always return false.
        /// </summary>
        public static bool DeactivateLicenseViaLicenseServer()
        {
            AssemblyLicenseProvider.ShowMessage(StringTable.GetString(10706));
            return false;
        }

        public static bool ReactivateLicenseViaLicenseServer()
        {
            AssemblyLicenseProvider.ShowMessage(StringTable.GetString(10838));
            return false;
        }

        /// <summary>
        /// The validator reports its outcome by writing deactivateLicenseHelperResult. The field is
        /// cleared first and read back before the lock is released so that a concurrent call cannot
        /// mix up results.
        /// </summary>
        public static string DeactivateLicense()
        {
            lock (AssemblyLicenseProvider.SyncRoot)
            {
                deactivateLicenseHelperResult = "";
                new AssemblyLicenseProvider().ValidateLicense(null, typeof(License_DeActivator), null, true, false, true, false, "", "", null, false, false, false);
                // All three status fields are set to Deactivated whatever the validator returned.
                // Reading CurrentLicense here is allowed because the lock is re-entrant on the
                // same thread, but it may trigger a full validation first.
                EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.Deactivated;
                EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = LicenseStatus.Deactivated;
                EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = LicenseStatus.Deactivated;

                return deactivateLicenseHelperResult;
            }
        }

        public static string DeactivateLicense(bool InbuildActKey, bool InbuildSerial, bool InbuildCustomerEmail, bool InbuildMachineKey, bool InbuildGeneral, bool InbuildAuthToken)
        {
            lock (AssemblyLicenseProvider.SyncRoot)
            {
                deactivateLicenseHelperResult = "";
                // The six flags choose which stored key parts are sent with the deactivation
                // request; the helper merges them into the single key argument.
                new AssemblyLicenseProvider().ValidateLicense(null, typeof(License_DeActivator), null, true, false, true, false, AssemblyLicenseProvider.BuildLicenseKeyDispatch(InbuildActKey, InbuildSerial, InbuildCustomerEmail, InbuildMachineKey, InbuildGeneral, InbuildAuthToken), "", null, false, false, false);

                EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.Deactivated;
                EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = LicenseStatus.Deactivated;
                EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = LicenseStatus.Deactivated;

                return deactivateLicenseHelperResult;
            }
        }

        /// <summary>
        /// Statuses are set to Reactivated only when the validator returns a non-null result; on
        /// failure the current statuses stay as they were.
        /// </summary>
        public static bool ReactivateLicense(string authToken)
        {
            lock (AssemblyLicenseProvider.SyncRoot)
            {
                if (new AssemblyLicenseProvider().ValidateLicense(null, typeof(License_DeActivator), null, true, false, false, true, authToken, "", null, false, false, false) != null)
                {
                    EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.Reactivated;
                    EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = LicenseStatus.Reactivated;
                    EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = LicenseStatus.Reactivated;

                    return true;
                }

                return false;
            }
        }
    }

    internal class DataSignHelper
    {
        internal static byte[] verifySignatureResult;

        public DataSignHelper()
        {
            ProtectionBootstrap.Initialize();
        }

        static DataSignHelper()
        {
            ProtectionBootstrap.Initialize();
            verifySignatureResult = new byte[0];
        }

        /// <summary>
        /// True only when the validator returns a non-null result for this data.
        /// </summary>
        public static bool VerifySignature(byte[] signedData)
        {
            lock (AssemblyLicenseProvider.SyncRoot)
            {
                if (new AssemblyLicenseProvider().ValidateLicense(null, typeof(License_DeActivator), null, true, false, false, false, "", "", signedData, false, true, false) != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The validator fills verifySignatureResult as a side effect. The field is reset outside
        /// the lock, so a concurrent call can reset or overwrite it before this call reads it back;
        /// the returned array is empty when decryption produced nothing.
        /// </summary>
        public static byte[] DecryptSignedData(byte[] signedData)
        {
            verifySignatureResult = new byte[0];

            lock (AssemblyLicenseProvider.SyncRoot)
            {
                new AssemblyLicenseProvider().ValidateLicense(null, typeof(License_DeActivator), null, true, false, false, false, "", "", signedData, false, false, true);
            }

            return verifySignatureResult;
        }

        /// <summary>
        /// CBC encryption with the provider's fixed key and IV: equal plaintexts always give equal
        /// ciphertexts. Padding follows the algorithm's default, so for a 16-byte-block cipher with
        /// PKCS7, 20 input bytes give 32 output bytes. A null input throws.
        /// </summary>
        public static byte[] EncryptData(byte[] ClearData)
        {
            byte[] DataToEncrypt = ClearData;
            byte[] encryptedData = DataToEncrypt;

            System.Security.Cryptography.SymmetricAlgorithm TransformAlg = StringTable.CreateSymmetricAlgorithm();
            TransformAlg.Mode = System.Security.Cryptography.CipherMode.CBC;
            System.Security.Cryptography.ICryptoTransform transformToApply = TransformAlg.CreateEncryptor(AssemblyLicenseProvider.EncryptionKey, AssemblyLicenseProvider.EncryptionIV);
            System.IO.MemoryStream EncryptedDataMemoryStream = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream EncryptStream = new System.Security.Cryptography.CryptoStream(EncryptedDataMemoryStream, transformToApply, System.Security.Cryptography.CryptoStreamMode.Write);
            EncryptStream.Write(DataToEncrypt, 0, DataToEncrypt.Length);
            EncryptStream.FlushFinalBlock();
            encryptedData = EncryptedDataMemoryStream.ToArray();
            EncryptedDataMemoryStream.Close();

            return encryptedData;
        }

        /// <summary>
        /// Mirror of EncryptData with the same key, IV and mode. Any failure, such as a wrong key,
        /// bad padding or a length that is not a multiple of the block size, returns null rather
        /// than throwing.
        /// </summary>
        public static byte[] DecryptData(byte[] EncryptedData)
        {
            try
            {
                byte[] DataToDecrypt = EncryptedData;
                System.Security.Cryptography.SymmetricAlgorithm TransformAlg = StringTable.CreateSymmetricAlgorithm();
                TransformAlg.Mode = System.Security.Cryptography.CipherMode.CBC;
                System.Security.Cryptography.ICryptoTransform transformToApply = TransformAlg.CreateDecryptor(AssemblyLicenseProvider.EncryptionKey, AssemblyLicenseProvider.EncryptionIV);
                System.IO.MemoryStream DecryptedDataMemoryStream = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream DecryptStream = new System.Security.Cryptography.CryptoStream(DecryptedDataMemoryStream, transformToApply, System.Security.Cryptography.CryptoStreamMode.Write);
                DecryptStream.Write(DataToDecrypt, 0, DataToDecrypt.Length);
                DecryptStream.FlushFinalBlock();
                byte[] decryptedData = DecryptedDataMemoryStream.ToArray();
                DecryptedDataMemoryStream.Close();
                DecryptStream.Close();
                return decryptedData;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Hash of the UTF-16 bytes of the same looked-up string that names the licence file, so
        /// the token changes whenever that string changes.
        /// </summary>
        public static byte[] GetMasterKeyToken()
        {
            return StringTable.HashBytes(GetUnicodeBytes());
        }

        internal static byte[] GetUnicodeBytes()
        {
            return System.Text.Encoding.Unicode.GetBytes(StringTable.GetString(756));
        }
    }

    internal class LicenseServer
    {
        public LicenseServer()
        {
            ProtectionBootstrap.Initialize();
        }

        /// <summary>
        /// Thin wrapper: the URL and payload go unchanged to the provider's web client, and its
        /// exceptions are not caught here.
        /// </summary>
        public static byte[] SendDataToWebService(string sURL, byte[] wpData)
        {
            AssemblyLicenseProvider.LicenseWebClient myRequest = new AssemblyLicenseProvider.LicenseWebClient(sURL);
            return myRequest.SendData(wpData);
        }
    }
}
