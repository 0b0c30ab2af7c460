/*
 * Sets the starting values of every static field that RuntimeLicenseProvider, a LicenseProvider
 * subclass, assigns here: flags start false, strings empty, collections empty, and byte arrays at
 * fixed sizes.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;


namespace Tellevio.Photoshop.Base.Protection {
    internal partial class RuntimeLicenseProvider : LicenseProvider {
        /// <summary>
        /// The runtime calls this static constructor once, before the first instance is created or
        /// any static member is used; the attribute stops the JIT from optimizing or inlining it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        static RuntimeLicenseProvider() {
            _TestWrapper = new object();
            _ThreadWrapper = new object();
            // A non-generic SortedList keeps its keys in sorted order, so every key later added
            // must be comparable with the others.
            _WriterWrapper = new SortedList();
            _ProcWrapper = new SortedList();
            _MerchantDic = false;
            _VisitorDic = false;
            // New byte arrays are zero-filled: dicDic and helperDic have no elements, m_FieldDic
            // has 32 and issuerDic has 16.
            dicDic = new byte[0];
            m_FieldDic = new byte[32];
            issuerDic = new byte[16];
            broadcasterDic = "";
            parameterDic = "";
            helperDic = new byte[0];
            taskDic = false;
            rulesDic = string.Empty;
            _ConfigurationDic = string.Empty;
            m_TagDic = string.Empty;
            _UtilsDic = string.Empty;
            _PrototypeDic = string.Empty;
            _TokenDic = false;
            structDic = false;
            schemaDic = new object();
            configDic = false;
            _ManagerDic = false;
            // This starts as an empty, growable list of DriveInfo entries.
            m_GetterDic = new List<DriveInfo>();
            m_DecoratorDic = new object();
            _DefinitionDic = false;
            _StrategyDic = new object();
            m_InitializerDic = false;
            // _SystemDic is the only integer here, and it starts at -1 rather than the default 0.
            _SystemDic = -1;
            // Setting these to null gives the same value the runtime already assigns by default.
            m_ComposerDic = null;
            m_RegistryDic = null;
            _QueueDic = false;
            _InterpreterDic = "";
            m_ModelDic = "";
            _ProductDic = "";
            _CandidateDic = false;
            refDic = "";
            m_MapperDic = "";
            _FilterDic = false;
            m_BaseDic = "";
            m_InterceptorDic = false;
            consumerDic = "";
            _MethodDic = false;
            m_StateDic = new Hashtable();
            _ProcessDic = "";
            m_DatabaseDic = "";
            readerDic = false;
            _ClientDic = "";
            _PageDic = "";
            stubDic = false;
            _WatcherDic = "";
            m_MessageDic = false;
            _ParserDic = new Hashtable();
            m_DispatcherDic = "";
            printerDic = "";
            _CodeDic = false;
            attrDic = "";
            invocationDic = false;
        }
    }
}
