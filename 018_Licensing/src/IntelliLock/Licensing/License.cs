/*
 * Holds the state of one license as fields behind paired getter and setter methods and properties,
 * and gives static access to the current license. A License is either built with defaults or
 * filled from raw license bytes; the byte constructor passes them to the provider and copies the
 * decoded result field by field. The license key is not stored on the object. Reading and writing
 * it goes through the provider's shared static lookup under a lock, and writing it also pushes the
 * new key into three watcher objects. CurrentLicense asks EvaluationMonitor for the active License
 * and reads its status.
 */
namespace IntelliLock.Licensing
{
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using Provider = global::Licensing.ProtectedLicenseProvider;
    /// <summary>
    /// Mostly a data holder. Accessor names often differ from the fields they touch, so check the
    /// method body before assuming which field a getter or setter reads or writes.
    /// </summary>
    internal class License
    {
        private DateTime _expirationDate;
        private bool _isMachine;
        private bool _isConcurrent;
        private int _activeDays;
        private int _regCount;
        private int _type;
        private int _version;
        private int _keySystem;
        private bool _isAuth;
        private bool _isBackupServer;
        private int _cloudLimit;
        private bool _isMasterSite;
        private int _days;
        private int _loginDialogType;
        private int _maxLimit;
        private bool _selfhostedCloudFlag;
        private bool _failOpenFlag;
        private bool _comCompliantLicense;
        private string _hardwareID;
        /// <summary>
        /// A sorted list of string keys and values. QPX_LockLicenseServer returns this live
        /// instance, so callers and the byte constructor change it in place. QPX_SetLicenseServer
        /// replaces it completely.
        /// </summary>
        private SortedList _hardwareIDs;
        private LicenseStatus _licenseStatus;
        private LicenseStatus _secondStatus;
        private LicenseStatus _extendedStatus;
        private LicenseLocation _licenseLocation;
        private bool _isKeySystemLicense;
        private string _licenseServer;
        private bool _isFloatingLicense;
        private string _activationServer;
        private bool _preventSpecifyTimeSetback;
        private bool _preventCountTimeSetback;
        private bool _verifyNodeLocked;
        private bool _eventAdded;
        private bool _preventPublisherTimeSetback;
        private bool _illegalTimeSetback;
        private bool _crack;
        /// <summary>
        /// Kept internal so other code in the assembly can set them. When _auth is true,
        /// FKA_GetExceptionType may return _oldStatus in place of _licenseStatus.
        /// </summary>
        internal bool _auth;
        internal LicenseStatus _oldStatus;

        /// <summary>
        /// Default state: expiration is the current local time, the hardware ID comes from a
        /// provider token, the sorted list is empty, and both server strings start with the same
        /// decrypted value.
        /// </summary>
        internal License()
        {
            // Runs before any field uses provider or integrity helpers, in both constructors.
            RuntimeBootstrap.Bootstrapper.Initialize();
            _expirationDate = DateTime.Now;
            _hardwareID = Provider.MessageTokens.facadeRule;
            _hardwareIDs = new SortedList();
            _licenseServer = Integrity.IntegrityGuard.DecryptString(37344);
            _activationServer = Integrity.IntegrityGuard.DecryptString(37344);
        }

        /// <summary>
        /// Builds the license by decoding l through the provider. If the provider yields no usable
        /// result, the constructor throws instead of returning a half-filled object.
        /// </summary>
        internal License(byte[] l)
        {
            RuntimeBootstrap.Bootstrapper.Initialize();
            // The same defaults as the parameterless constructor. Fields the decoded data does not
            // overwrite keep these values.
            _expirationDate = DateTime.Now;
            _hardwareID = Provider.MessageTokens.facadeRule;
            _hardwareIDs = new SortedList();
            _licenseServer = Integrity.IntegrityGuard.DecryptString(37344);
            _activationServer = Integrity.IntegrityGuard.DecryptString(37344);
            // Stays null unless both casts below succeed. Its null check is the single point that
            // decides between copying the fields and throwing.
            Provider.DispatcherState p = null;
            // LicenseManager.CurrentContext supplies the component-model context,
            // typeof(License_DeActivator) names the type being licensed, and l carries the raw
            // bytes. The other arguments are fixed flags and empty strings. An `as` cast turns any
            // other return type into null rather than an exception.
            Provider.ProviderLicense c = (new Provider()).GetLicense(LicenseManager.CurrentContext, typeof(License_DeActivator), null,
                true, true, false, false, "", "", l, true, false, false) as Provider.ProviderLicense;
            if (c != null)
                p = c.testsAuthentication as Provider.DispatcherState;

            if (p != null)
            {
                CKP_SetHardwareComponent(p.m_BridgeRule);
                QPX_SetType(p.prototypeRule);
                Executions = p.clientRule;
                // The public type, consume lookup and mapping type are set to 0 rather than
                // copied, so these three always reset for a license built from bytes.
                QPX_SetPublicType(0);
                QPX_SetClassType(p.m_MockRule);
                ExpirationDate = p._PredicateRule;
                QPX_SetMachineType(p._ConnectionRule);
                ExpirationDays = p._StubRule;
                QPX_SetConsumeLookup(0);
                QPX_SetMemoryType(p._ParserRule);
                GlobalTime = p.m_MapRule;
                QPX_SetMappingType(0);
                CKP_SetEnforceVirtualFlag(p._TokenizerRule);
                Instances = p.m_CollectionRule;
                QPX_SetValue(p._TaskRule);
                Runtime = p.m_ExpressionRule;
                // Clears the list before refilling it, so entries from before the load do not mix
                // with the decoded ones.
                QPX_LockLicenseServer().Clear();
                System.Collections.IDictionaryEnumerator va = p.visitorSingleton.GetEnumerator();
                while (va.MoveNext())
                {
                    // Keys and values are stored as their ToString forms. SortedList.Add throws
                    // ArgumentException if two source keys produce the same string, and that
                    // exception would leave the constructor.
                    QPX_LockLicenseServer().Add(va.Key.ToString(), va.Value.ToString());
                }
                FKA_SetParserStrategyType(p.m_PublisherRule);
                this.LicenseServer = p.importerRule;
                FloatingLicense = p._BaseRule;
                FKA_SetConcurrentActivationFreqAllowed(p.exporterRule);
                this.HardwareID = p.configRule;
                CKP_SetLocalFile(p.callbackRule);
                FKA_SetNodeLockNotRequired(p.m_ClassRule);
                FKA_SetOutOfProc(p._IteratorRule);
                FKA_SetPreferredIPV4(p._QueueRule);
                FKA_SetRefresh(p.globalRule);
                FKA_SetRelease(p._PrinterRule);
                FKA_SetRevisionMask(p.m_AttrRule);
                FKA_SetVersion(p.m_ExceptionRule);
                CKP_SetRoam(p.m_FilterRule);
                // Success path. Falling through to the throw below means the provider result was
                // missing or had the wrong type.
                return;
            }
            // Both the message and the parameter name are decrypted at run time.
            throw new System.ArgumentException(Integrity.IntegrityGuard.DecryptString(37362), Integrity.IntegrityGuard.DecryptString(37396));
        }
        [SpecialName]
        public bool FKA_GetCachingRequired()
        {
            return FloatingLicense;
        }
        [SpecialName]
        public void FKA_SetCachingRequired(bool l)
        {
            FloatingLicense = l;
        }
        [SpecialName]
        public string FKA_GetConcurrentActivationFreqAllowed()
        {
            return _activationServer;
        }
        [SpecialName]
        public void FKA_SetConcurrentActivationFreqAllowed(string l)
        {
            _activationServer = l;
        }
        [SpecialName]
        public LicenseStatus FKA_GetExceptionType()
        {
            if (_auth)
               if (_oldStatus == LicenseStatus.ProductExpiredNoNetwork || _oldStatus == LicenseStatus.MaxInstancesActivatedNoNetwork ||
                  _oldStatus == LicenseStatus.MaxTotalInstancesActivatedNoNetwork || _oldStatus == LicenseStatus.MaxConcurrentInstancesActivatedNoNetwork) return _oldStatus;
            return _licenseStatus;
        }

        [SpecialName]
        public void FKA_SetExceptionType(LicenseStatus l)
        {
            _licenseStatus = l;
        }
        [SpecialName]
        public LicenseStatus FKA_GetAttrType()
        {
            return _secondStatus;
        }
        [SpecialName]
        public void FKA_SetAttrType(LicenseStatus l)
        {
            _secondStatus = l;
        }
        [SpecialName]
        public LicenseStatus FKA_GetExtendedStatus()
        {
            return _extendedStatus;
        }
        [SpecialName]
        public void FKA_SetExtendedStatus(LicenseStatus l)
        {
            _extendedStatus = l;
        }
        [SpecialName]
        public LicenseLocation FKA_GetAttributeType()
        {
            return _licenseLocation;
        }
        [SpecialName]
        public void FKA_SetAttributeType(LicenseLocation l)
        {
            _licenseLocation = l;
        }
        [SpecialName]
        public bool FKA_GetParserStrategyType()
        {
            return _isKeySystemLicense;
        }
        [SpecialName]
        public void FKA_SetParserStrategyType(bool l)
        {
            _isKeySystemLicense = l;
        }

        /// <summary>
        /// Backs the caching getter and setter above as well as its own callers.
        /// </summary>
        public bool FloatingLicense
        {
            get
            {
                return _isFloatingLicense;
            }

            set
             {
                _isFloatingLicense = value;
            }
        }

        /// <summary>
        /// Starts as the decrypted default. The byte constructor replaces it with the provider's
        /// value.
        /// </summary>
        public string LicenseServer
        {
            get
            {
                return _licenseServer;
            }

            set
            {
                _licenseServer = value;
            }
        }

        /// <summary>
        /// The constructors default it to DateTime.Now, local time, until decoded data replaces it.
        /// </summary>
        public DateTime ExpirationDate
        {
            get
            {
                return _expirationDate;
            }

            set
            {
                _expirationDate = value;
            }
        }
        [SpecialName]
        public bool QPX_GetClassType()
        {
            return _isMachine;
        }
        [SpecialName]
        public void QPX_SetClassType(bool l)
        {
            _isMachine = l;
        }
        [SpecialName]
        public bool QPX_GetMachineType()
        {
            return _isConcurrent;
        }
        [SpecialName]
        public void QPX_SetMachineType(bool l)
        {
            _isConcurrent = l;
        }

        /// <summary>
        /// Stored in _activeDays despite the property name.
        /// </summary>
        public int ExpirationDays
        {
            get
            {
                return _activeDays;
            }
            set
            {
                _activeDays = value;
            }
        }
        [SpecialName]
        public int QPX_GetConsumeLookup()
        {
            return _regCount;
        }
        [SpecialName]
        public void QPX_SetConsumeLookup(int l)
        {
            _regCount = l;
        }

        /// <summary>
        /// Stored in _type despite the property name.
        /// </summary>
        public int Executions
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        [SpecialName]
        public int QPX_GetPublicType()
        {
            return _keySystem;
        }
        [SpecialName]
        public void QPX_SetPublicType(int l)
        {
            _keySystem = l;
        }
        [SpecialName]
        public bool QPX_GetType()
        {
            return _isAuth;
        }
        [SpecialName]
        public void QPX_SetType(bool l)
        {
            _isAuth = l;
        }
        [SpecialName]
        public bool QPX_GetValue()
        {
            return _isBackupServer;
        }
        [SpecialName]
        public void QPX_SetValue(bool l)
        {
            _isBackupServer = l;
        }

        /// <summary>
        /// Stored in _cloudLimit. The byte constructor copies it from the provider result.
        /// </summary>
        public int Runtime
        {
            get
            {
                return _cloudLimit;
            }
            set
            {
                _cloudLimit = value;
            }
        }
        [SpecialName]
        public bool QPX_GetMemoryType()
        {
            return _isMasterSite;
        }
        [SpecialName]
        public void QPX_SetMemoryType(bool l)
        {
            _isMasterSite = l;
        }

        /// <summary>
        /// Stored in _days despite the property name.
        /// </summary>
        public int GlobalTime
        {
            get
            {
                return _days;
            }
            set
            {
                _days = value;
            }
        }
        [SpecialName]
        public int QPX_GetMappingType()
        {
            return _loginDialogType;
        }
        [SpecialName]
        public void QPX_SetMappingType(int l)
        {
            _loginDialogType = l;
        }

        /// <summary>
        /// Stored in _maxLimit despite the property name.
        /// </summary>
        public int Instances
        {
            get
            {
                return _maxLimit;
            }
            set
            {
                _maxLimit = value;
            }
        }
        [SpecialName]
        public bool CKP_GetEnforceVirtualFlag()
        {
            return _selfhostedCloudFlag;
        }
        [SpecialName]
        public void CKP_SetEnforceVirtualFlag(bool l)
        {
            _selfhostedCloudFlag = l;
        }
        [SpecialName]
        public bool CKP_GetHardwareComponent()
        {
            return _failOpenFlag;
        }
        [SpecialName]
        public void CKP_SetHardwareComponent(bool l)
        {
            _failOpenFlag = l;
        }
        [SpecialName]
        public bool CKP_GetLocalFile()
        {
            return _comCompliantLicense;
        }
        [SpecialName]
        public void CKP_SetLocalFile(bool l)
        {
            _comCompliantLicense = l;
        }
        [SpecialName]
        public bool FKA_GetNodeLockNotRequired()
        {
            return _verifyNodeLocked;
        }
        [SpecialName]
        public void FKA_SetNodeLockNotRequired(bool l)
        {
            _verifyNodeLocked = l;
        }
        [SpecialName]
        public bool FKA_GetOutOfProc()
        {
            return _eventAdded;
        }
        [SpecialName]
        public void FKA_SetOutOfProc(bool l)
        {
            _eventAdded = l;
        }
        [SpecialName]
        public bool FKA_GetPreferredIPV4()
        {
            return _preventCountTimeSetback;
        }
        [SpecialName]
        public void FKA_SetPreferredIPV4(bool l)
        {
            _preventCountTimeSetback = l;
        }
        [SpecialName]
        public bool FKA_GetRefresh()
        {
            return _preventSpecifyTimeSetback;
        }
        [SpecialName]
        public void FKA_SetRefresh(bool l)
        {
            _preventSpecifyTimeSetback = l;
        }
        [SpecialName]
        public bool FKA_GetRelease()
        {
            return _preventPublisherTimeSetback;
        }
        [SpecialName]
        public void FKA_SetRelease(bool l)
        {
            _preventPublisherTimeSetback = l;
        }
        [SpecialName]
        public bool FKA_GetRevisionMask()
        {
            return _illegalTimeSetback;
        }
        [SpecialName]
        public void FKA_SetRevisionMask(bool l)
        {
            _illegalTimeSetback = l;
        }

        [SpecialName]
        public bool CKP_GetRoam()
        {
            return _crack;
        }
        [SpecialName]
        public void CKP_SetRoam(bool l)
        {
            _crack = l;
        }
        [SpecialName]
        public string FKA_LockLicenseKey()
        {
            try
            {
                // The provider's static lookup state is shared, so this lock serialises reads
                // against FKA_SetLicenseKey and any other code holding the same object.
                lock (Provider.wrapperCandidate)
                {
                    // A non-empty productCandidate takes precedence. Otherwise the factory
                    // candidate is the source for the assembly and namespace names.
                    string m = Provider._FactoryCandidate;
                    if (!string.IsNullOrEmpty(Provider.productCandidate))
                        m = Provider.productCandidate;
                    string targetAssemblyName = string.Empty;
                    Provider.SearchAssemblyName(m, out targetAssemblyName);
                    string targetNamespaceName = string.Empty;
                    Provider.SearchNamespaceName(m, out targetNamespaceName);
                    Provider.LicenseData searchResult = null;
                    // The lookup runs in three steps on the same ref variable: a primary search,
                    // handling of its result against this runtime type, then a fallback search.
                    // Each step can fill or replace searchResult.
                    Provider.DoTypeSearch(ref searchResult, null, targetAssemblyName, targetNamespaceName);
                    Provider.HandleTypeSearchResult(ref searchResult, GetType(), null);
                    Provider.DoFallbackTypeSearch(ref searchResult, null, targetAssemblyName, targetNamespaceName);
                    // If nothing is found, a fresh LicenseData is used, so the method reads the
                    // key from a default object rather than returning early.
                    if (searchResult == null)
                    {
                        searchResult = new Provider.LicenseData();
                    }
                    // Swaps one decrypted substring for another before returning.
                    // FKA_SetLicenseKey applies the reverse swap, so a value set there comes back
                    // unchanged here.
                    return searchResult.interceptorRule.Replace(Integrity.IntegrityGuard.DecryptString(35998), Integrity.IntegrityGuard.DecryptString(30930));
                }
            }
            catch { }
            // Reached only when the try block threw.
            return "";
        }
        [SpecialName]
        public void FKA_SetLicenseKey(string l)
        {
            try
            {
                lock (Provider.wrapperCandidate)
                {
                    string m = Provider._FactoryCandidate;
                    if (!string.IsNullOrEmpty(Provider.productCandidate))
                        m = Provider.productCandidate;
                    string targetAssemblyName = string.Empty;
                    Provider.SearchAssemblyName(m, out targetAssemblyName);
                    string targetNamespaceName = string.Empty;
                    Provider.SearchNamespaceName(m, out targetNamespaceName);
                    Provider.LicenseData searchResult = null;
                    Provider.DoTypeSearch(ref searchResult, null, targetAssemblyName, targetNamespaceName);
                    Provider.HandleTypeSearchResult(ref searchResult, GetType(), null);
                    Provider.DoFallbackTypeSearch(ref searchResult, null, targetAssemblyName, targetNamespaceName);
                    if (searchResult == null)
                    {
                        searchResult = new Provider.LicenseData();
                    }
                    // The reverse of the substitution in FKA_LockLicenseKey, so both methods see
                    // the key in the same form.
                    searchResult.interceptorRule = l.Replace(Integrity.IntegrityGuard.DecryptString(30930), Integrity.IntegrityGuard.DecryptString(35998));
                    // Writes the result back twice, once keyed by the assembly name and once by
                    // the namespace name, so lookups by either name find the new key.
                    Provider.OverrideResult(ref searchResult, GetType(), targetAssemblyName);
                    Provider.OverrideResult(ref searchResult, GetType(), targetNamespaceName);
                    // Each watcher receives the new key only if its static holder and inner object
                    // both exist. A watcher that is absent is skipped without error.
                    if (Provider.RemovalWatcher.algoAuthentication != null &&
                        Provider.RemovalWatcher.algoAuthentication.configurationAuthentication != null)
                    {
                        Provider.RemovalWatcher.algoAuthentication.configurationAuthentication.interceptorRule = searchResult.interceptorRule;
                    }
                    if (Provider.DateExpiryWatcher._PropertyAuthentication != null &&
                        Provider.DateExpiryWatcher._PropertyAuthentication.wrapperAuthentication != null)
                    {
                        Provider.DateExpiryWatcher._PropertyAuthentication.wrapperAuthentication.interceptorRule = searchResult.interceptorRule;
                    }
                    if (Provider.UsageDayWatcher._RegistryAuthentication != null &&
                        Provider.UsageDayWatcher._RegistryAuthentication._ProducerAuthentication != null)
                    {
                        Provider.UsageDayWatcher._RegistryAuthentication._ProducerAuthentication.interceptorRule = searchResult.interceptorRule;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Starts as a provider token. The byte constructor overwrites it with the decoded hardware
        /// ID.
        /// </summary>
        public string HardwareID
        {
            get
            {
                return _hardwareID;
            }
            set
            {
                _hardwareID = value;
            }
        }
        [SpecialName]
        public System.Collections.SortedList QPX_LockLicenseServer()
        {
            return _hardwareIDs;
        }
        [SpecialName]
        public void QPX_SetLicenseServer(System.Collections.SortedList l)
        {
            _hardwareIDs = l;
        }
        [SpecialName]
        public int FKA_GetVersion()
        {
            return _version;
        }

        [SpecialName]
        public void FKA_SetVersion(int l)
        {
            _version = l;
        }
    }

    /// <summary>
    /// Gives static access to the license that EvaluationMonitor reports as current.
    /// </summary>
    internal static class CurrentLicense
    {
        [SpecialName]
        public static License OTF_LicenseControlAPI()
        {
            return EvaluationMonitor.CompareCandidate();
        }
        [SpecialName]
        public static LicenseStatus FKA_GetExceptionType()
        {
            return EvaluationMonitor.CompareCandidate().FKA_GetExceptionType();
        }
    }
}
