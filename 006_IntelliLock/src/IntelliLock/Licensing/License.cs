/*
 * Holds the state of one license in plain fields and exposes them through properties and paired
 * getter/setter methods, with a static entry point that returns the current license. The
 * byte-array constructor asks BroadcastLicenseProvider to build a license handle from raw bytes,
 * then copies each field of the resulting LicenseRecord into this object; if no record comes back
 * it throws ArgumentException. CollectValue and CloneValue read and write one persisted string
 * through BroadcastLicenseProvider under a shared lock, loading primary, type-specific and
 * secondary stored values in that order. ExcludeProduct picks the reported status, letting certain
 * environment-related statuses in m_PoolVal take precedence over m_ExporterVal when m_MethodVal is
 * set. CurrentLicense forwards to EvaluationMonitor.CheckValue for the license instance and its
 * resolved status.
 */
using System;
using System.Collections;
using System.ComponentModel;
using LicenseProtection;

#pragma warning disable CS0162, CS0168

namespace IntelliLock.Licensing
{
    #region License
    internal class License
    {
        #region Private variables
        /// <summary>
        /// Backs ExpirationDate; both constructors set it to DateTime.Now, so a license built
        /// without a record reports its construction time as the expiration date.
        /// </summary>
        private System.DateTime stateVal;
        private bool _HelperVal;
        private bool m_UtilsVal;
        private int listenerVal;
        private int statusVal;
        private int _RequestVal;
        private int prototypeVal;
        private int _FieldVal;
        private bool _InvocationVal;
        private bool _EventVal;
        private int importerVal;
        private bool m_ReaderVal;
        private int m_InstanceVal;
        private int _RegistryVal;
        private int _ExpressionVal;
        private bool m_TagVal;
        private bool _PolicyVal;
        private bool candidateVal;
        private string decoratorVal;
        /// <summary>
        /// Backs the sorted list that ValidateValue hands out by reference, so callers that add or
        /// remove entries change this license's own list; IncludeValue replaces the whole instance.
        /// </summary>
        private SortedList _RecordVal;
        private LicenseStatus m_ExporterVal;
        private LicenseStatus tokenizerVal;
        private LicenseStatus pageVal;
        private LicenseLocation m_TestVal;
        private bool m_MerchantVal;
        private string connectionVal;
        private bool iteratorVal;
        private string m_WorkerVal;
        private bool _ServerVal;
        private bool _WriterVal;
        private bool m_ConsumerVal;
        private bool modelVal;
        private bool m_FactoryVal;
        private bool _MockVal;
        private bool m_InterceptorVal;
        /// <summary>
        /// These two fields feed the override check in ExcludeProduct; nothing in this class
        /// assigns them, so they keep their defaults (false and the enum's zero value) unless other
        /// code in the assembly sets them.
        /// </summary>
        internal bool m_MethodVal;
        internal LicenseStatus m_PoolVal;
        #endregion

        #region Constructor
        /// <summary>
        /// Sets only HardwareID, LicenseServer and the string behind DefineProduct; every other
        /// flag, counter and status keeps its default of false, zero or the enum's zero value.
        /// </summary>
        internal License()
        {
            stateVal = System.DateTime.Now;
            decoratorVal = BroadcastLicenseProvider.LicenseConstants.m_AuthenticationBroadcaster;
            _RecordVal = new SortedList();
            connectionVal = StringLookup.StringLookup.GetString(11790);
            m_WorkerVal = StringLookup.StringLookup.GetString(11790);
        }

        /// <summary>
        /// Parses raw license bytes: the field setup is the same as in the parameterless
        /// constructor, and then every value is overwritten from the decoded record.
        /// </summary>
        internal License(byte[] l)
        {
            stateVal = System.DateTime.Now;
            decoratorVal = BroadcastLicenseProvider.LicenseConstants.m_AuthenticationBroadcaster;
            _RecordVal = new SortedList();
            connectionVal = StringLookup.StringLookup.GetString(11790);
            m_WorkerVal = StringLookup.StringLookup.GetString(11790);

            BroadcastLicenseProvider.LicenseRecord x = null;
            // The as cast yields null when the provider returns something other than a
            // LicenseHandle, which leads to the ArgumentException below rather than a cast
            // exception.
            BroadcastLicenseProvider.LicenseHandle lic = new BroadcastLicenseProvider().CreateLicense(System.ComponentModel.LicenseManager.CurrentContext, typeof(License_DeActivator), null, true, true, false, false, "", "", l, true, false, false) as BroadcastLicenseProvider.LicenseHandle;
            if (lic != null)
            {
                // A handle whose proxyVal is null or not a LicenseRecord also leaves x null and
                // ends in the same exception.
                x = lic.proxyVal as BroadcastLicenseProvider.LicenseRecord;
            }
            if (x != null)
            {
                AssetValue(x._CollectionBroadcaster);
                ForgotProduct(x.testsBroadcaster);
                Executions = x.m_TokenBroadcaster;
                // RateProduct, PushProduct and ResetValue are given zero instead of record values,
                // so those three counters always start at zero on a freshly parsed license.
                RateProduct(0);
                RunProduct(x._MethodBroadcaster);
                ExpirationDate = x.poolBroadcaster;
                InstantiateProduct(x.m_MockBroadcaster);
                ExpirationDays = x.m_InterceptorBroadcaster;
                PushProduct(0);
                PrintValue(x.m_AnnotationBroadcaster);
                GlobalTime = x.m_DefinitionBroadcaster;
                ResetValue(0);
                ComputeValue(x._SystemBroadcaster);
                Instances = x.m_ListBroadcaster;
                WriteProduct(x._AdapterBroadcaster);
                Runtime = x.watcherBroadcaster;

                // Clearing first keeps the list holding exactly the record's entries; keys and
                // values are stored as their ToString forms, so a null value in the record raises
                // NullReferenceException here.
                ValidateValue().Clear();
                System.Collections.IDictionaryEnumerator e = x.m_RulesReponse.GetEnumerator();
                while (e.MoveNext())
                {
                    ValidateValue().Add(e.Key.ToString(), e.Value.ToString());
                }

                AddProduct(x._EventBroadcaster);
                LicenseServer = x.iteratorBroadcaster;
                FloatingLicense = x.importerBroadcaster;
                NewProduct(x.readerBroadcaster);
                HardwareID = x.m_WriterBroadcaster;
                VisitValue(x.expressionBroadcaster);
                ResolveValue(x.policyBroadcaster);
                FillValue(x.m_CandidateBroadcaster);
                PostValue(x.m_TagBroadcaster);
                VerifyValue(x.testBroadcaster);
                FindValue(x.recordBroadcaster);
                UpdateValue(x.decoratorBroadcaster);
                RunValue(x.m_ModelBroadcaster);
                DisableValue(x.merchantBroadcaster);
            }
            else
            {
                // Reached when either the handle or its record is missing; the message and
                // parameter name both come from StringLookup entries.
                throw new System.ArgumentException(StringLookup.StringLookup.GetString(11808), StringLookup.StringLookup.GetString(11842));
            }
        }
        #endregion

        #region Properties

        public bool FloatingLicense { get => iteratorVal; set => iteratorVal = value; }

        public string LicenseServer { get => connectionVal; set => connectionVal = value; }

        public System.DateTime ExpirationDate { get => stateVal; set => stateVal = value; }

        public int ExpirationDays { get => listenerVal; set => listenerVal = value; }

        public int Executions { get => _RequestVal; set => _RequestVal = value; }

        public int Runtime { get => importerVal; set => importerVal = value; }

        public int GlobalTime { get => m_InstanceVal; set => m_InstanceVal = value; }

        public int Instances { get => _ExpressionVal; set => _ExpressionVal = value; }

        public string HardwareID { get => decoratorVal; set => decoratorVal = value; }

        #endregion

        #region Functions
        /// <summary>
        /// EnableProduct and ValidateProduct are method forms of the FloatingLicense property and
        /// share iteratorVal with it.
        /// </summary>
        public bool EnableProduct()
        {
            return FloatingLicense;
        }

        public void ValidateProduct(bool l)
        {
            FloatingLicense = l;
        }

        /// <summary>
        /// Returns the string that the constructors set from the same lookup entry as LicenseServer
        /// and that the byte constructor then overwrites with the record's readerBroadcaster.
        /// </summary>
        public string DefineProduct()
        {
            return m_WorkerVal;
        }

        public void NewProduct(string l)
        {
            m_WorkerVal = l;
        }

        /// <summary>
        /// Resolves the effective status: when m_MethodVal is true and m_PoolVal is one of the four
        /// listed environment or version statuses, that status wins. For example, m_MethodVal true
        /// with m_PoolVal VersionMisMatch returns VersionMisMatch whatever ManageProduct stored;
        /// with m_MethodVal false or any other pool status, m_ExporterVal is returned.
        /// </summary>
        public LicenseStatus ExcludeProduct()
        {
            if (m_MethodVal)
            {
                if (m_PoolVal == LicenseStatus.keyInvalidForThisEnvironment || m_PoolVal == LicenseStatus.VersionMisMatch || m_PoolVal == LicenseStatus.SoftwareInvalidForThisEnvironment || m_PoolVal == LicenseStatus.DLLFileInvalidForThisEnvironment) return m_PoolVal;
            }
            return m_ExporterVal;
        }

        /// <summary>
        /// Sets only the fallback status; it cannot hide an overriding m_PoolVal value in
        /// ExcludeProduct.
        /// </summary>
        public void ManageProduct(LicenseStatus l)
        {
            m_ExporterVal = l;
        }

        public LicenseStatus ViewProduct()
        {
            return tokenizerVal;
        }

        public void RemoveProduct(LicenseStatus l)
        {
            tokenizerVal = l;
        }

        public LicenseStatus CalcProduct()
        {
            return pageVal;
        }

        public void InitProduct(LicenseStatus l)
        {
            pageVal = l;
        }

        public LicenseLocation CalculateProduct()
        {
            return m_TestVal;
        }

        public void ListProduct(LicenseLocation l)
        {
            m_TestVal = l;
        }

        public bool FindProduct()
        {
            return m_MerchantVal;
        }

        public void AddProduct(bool l)
        {
            m_MerchantVal = l;
        }

        /// <summary>
        /// Reads the flag that the byte constructor fills from the record's _MethodBroadcaster
        /// through RunProduct.
        /// </summary>
        public bool CountProduct()
        {
            return _HelperVal;
        }

        public void RunProduct(bool l)
        {
            _HelperVal = l;
        }

        public bool RestartProduct()
        {
            return m_UtilsVal;
        }

        public void InstantiateProduct(bool l)
        {
            m_UtilsVal = l;
        }

        /// <summary>
        /// CheckProduct, DeleteProduct and ReflectValue return counters that the byte constructor
        /// zeroes, so they change only through their setters.
        /// </summary>
        public int CheckProduct()
        {
            return statusVal;
        }

        public void PushProduct(int l)
        {
            statusVal = l;
        }

        public int DeleteProduct()
        {
            return _FieldVal;
        }

        public void RateProduct(int l)
        {
            _FieldVal = l;
        }

        public bool PatchProduct()
        {
            return _InvocationVal;
        }

        public void ForgotProduct(bool l)
        {
            _InvocationVal = l;
        }

        public bool DestroyProduct()
        {
            return _EventVal;
        }

        public void WriteProduct(bool l)
        {
            _EventVal = l;
        }

        public bool SetValue()
        {
            return m_ReaderVal;
        }

        public void PrintValue(bool l)
        {
            m_ReaderVal = l;
        }

        public int ReflectValue()
        {
            return _RegistryVal;
        }

        public void ResetValue(int l)
        {
            _RegistryVal = l;
        }

        public bool ConcatValue()
        {
            return m_TagVal;
        }

        public void ComputeValue(bool l)
        {
            m_TagVal = l;
        }

        public bool AwakeValue()
        {
            return _PolicyVal;
        }

        public void AssetValue(bool l)
        {
            _PolicyVal = l;
        }

        /// <summary>
        /// Locking m_SetterValue serializes this read with CloneValue's write. The three loads
        /// share one ref, so each can fill or replace what the previous one produced. If none
        /// yields values, a new StoredValues supplies the default string. Any exception, including
        /// a null advisorBroadcaster hitting Replace, is swallowed and an empty string returned.
        /// </summary>
        public string CollectValue()
        {
            try
            {
                lock (BroadcastLicenseProvider.m_SetterValue)
                {
                    BroadcastLicenseProvider.EnsureInitialized(true);
                    BroadcastLicenseProvider.StoredValues stored = null;
                    BroadcastLicenseProvider.LoadPrimary(ref stored, null, true);
                    BroadcastLicenseProvider.LoadForType(ref stored, GetType(), null);
                    BroadcastLicenseProvider.LoadSecondary(ref stored, null, true);
                    if (stored == null)
                    {
                        stored = new BroadcastLicenseProvider.StoredValues();
                    }
                    // Swaps one lookup string for another; CloneValue applies the reverse swap
                    // before saving, so text written there reads back in its original form.
                    return stored.advisorBroadcaster.Replace(StringLookup.StringLookup.GetString(10820), StringLookup.StringLookup.GetString(5832));
                }
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Loads the stored values with the same sequence as CollectValue so the other stored
        /// fields are kept, replaces only advisorBroadcaster and saves under this runtime type. A
        /// null argument or any provider failure is swallowed, and nothing is saved.
        /// </summary>
        public void CloneValue(string l)
        {
            try
            {
                lock (BroadcastLicenseProvider.m_SetterValue)
                {
                    BroadcastLicenseProvider.EnsureInitialized(true);
                    BroadcastLicenseProvider.StoredValues stored = null;
                    BroadcastLicenseProvider.LoadPrimary(ref stored, null, true);
                    BroadcastLicenseProvider.LoadForType(ref stored, GetType(), null);
                    BroadcastLicenseProvider.LoadSecondary(ref stored, null, true);
                    if (stored == null)
                    {
                        stored = new BroadcastLicenseProvider.StoredValues();
                    }
                    stored.advisorBroadcaster = l.Replace(StringLookup.StringLookup.GetString(5832), StringLookup.StringLookup.GetString(10820));
                    // Saves under GetType(), matching the type-specific load above, so a later
                    // CollectValue on the same type reads this value back.
                    BroadcastLicenseProvider.SaveForType(ref stored, GetType(), true, null);
                }
            }
            catch
            {
            }
        }

        public bool GetValue()
        {
            return candidateVal;
        }

        public void VisitValue(bool l)
        {
            candidateVal = l;
        }

        /// <summary>
        /// Returns the live list rather than a copy; the byte constructor fills it from the
        /// record's m_RulesReponse entries.
        /// </summary>
        public SortedList ValidateValue()
        {
            return _RecordVal;
        }

        public void IncludeValue(SortedList l)
        {
            _RecordVal = l;
        }

        public bool NewValue()
        {
            return _ServerVal;
        }

        public void VerifyValue(bool l)
        {
            _ServerVal = l;
        }

        public bool ManageValue()
        {
            return _WriterVal;
        }

        public void PostValue(bool l)
        {
            _WriterVal = l;
        }

        public bool RemoveValue()
        {
            return m_ConsumerVal;
        }

        public void ResolveValue(bool l)
        {
            m_ConsumerVal = l;
        }

        public bool InitValue()
        {
            return modelVal;
        }

        public void FillValue(bool l)
        {
            modelVal = l;
        }

        public bool InterruptValue()
        {
            return m_FactoryVal;
        }

        public void FindValue(bool l)
        {
            m_FactoryVal = l;
        }

        public bool MoveValue()
        {
            return _MockVal;
        }

        public void UpdateValue(bool l)
        {
            _MockVal = l;
        }

        public bool ChangeValue()
        {
            return m_InterceptorVal;
        }

        public void DisableValue(bool l)
        {
            m_InterceptorVal = l;
        }

        /// <summary>
        /// Holds the integer that the byte constructor copies from the record's m_ModelBroadcaster
        /// through RunValue.
        /// </summary>
        public int CountValue()
        {
            return prototypeVal;
        }

        public void RunValue(int l)
        {
            prototypeVal = l;
        }
        #endregion
    }
    #endregion

    #region Functions
    /// <summary>
    /// Static access to the license that EvaluationMonitor.CheckValue returns, either as the object
    /// or as its resolved status.
    /// </summary>
    internal static class CurrentLicense
    {
        public static License RestartValue()
        {
            return EvaluationMonitor.CheckValue();
        }

        public static LicenseStatus StopValue()
        {
            // Calls CheckValue again instead of reusing RestartValue's result, and goes through
            // ExcludeProduct, so the m_PoolVal override rules apply to the returned status.
            return EvaluationMonitor.CheckValue().ExcludeProduct();
        }
    }
    #endregion

}
