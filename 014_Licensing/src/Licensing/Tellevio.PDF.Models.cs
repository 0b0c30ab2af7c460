/*
 * Sets the starting values of the static fields of CipherLicenseProvider, a partial
 * LicenseProvider subclass. The static constructor runs once per application domain, before any
 * static member is used or any instance is created, so every field starts from the values set
 * here. It fills two byte arrays, several empty collections, fresh object instances, empty
 * strings, false flags and one integer set to -1.
 */
using System.Collections;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace Licensing
{
    internal partial class CipherLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Tells the JIT not to inline or optimize the constructor, so its assignments are compiled
        /// as written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        static CipherLicenseProvider()
        {
            // The two locals are filled first and then stored in initializerAlgo and
            // m_WrapperAlgo, so each field holds the same array object as its local rather than a
            // copy.
            byte[] byteA;
            byte[] byteB;

            // Replace with the real key and initialisation vector bytes.
            byteA = new byte[32];
            byteB = new byte[16];

            // Each new Object() creates a distinct instance, so testsAlgo, threadAlgo,
            // _CustomerAlgo, stateAlgo and factoryAlgo start out unequal to one another by
            // reference.
            CipherLicenseProvider.testsAlgo = new Object();
            CipherLicenseProvider.baseAlgo = new Hashtable();
            CipherLicenseProvider.initializerAlgo = byteA;
            CipherLicenseProvider.m_WrapperAlgo = byteB;
            CipherLicenseProvider.iteratorAlgo = new byte[0];
            CipherLicenseProvider.threadAlgo = new Object();
            // getterAlgo starts at -1 rather than the integer default of zero.
            CipherLicenseProvider.getterAlgo = -1;
            CipherLicenseProvider._CreatorAlgo = "";
            CipherLicenseProvider._TokenizerAlgo = "";
            CipherLicenseProvider._AuthenticationAlgo = "";
            CipherLicenseProvider._MappingAlgo = "";
            CipherLicenseProvider.setterAlgo = false;
            CipherLicenseProvider._ValAlgo = new byte[0];
            CipherLicenseProvider._ImporterAlgo = "";
            CipherLicenseProvider._ManagerAlgo = string.Empty;
            CipherLicenseProvider._RegistryAlgo = false;
            CipherLicenseProvider._InstanceAlgo = "";
            CipherLicenseProvider._AdapterAlgo = false;
            CipherLicenseProvider._ParamsAlgo = "";
            CipherLicenseProvider._OrderAlgo = "";
            CipherLicenseProvider._CandidateAlgo = "";
            CipherLicenseProvider._ParamAlgo = false;
            CipherLicenseProvider._ListAlgo = "";
            CipherLicenseProvider._MerchantAlgo = false;
            CipherLicenseProvider._CustomerAlgo = new Object();
            CipherLicenseProvider._SpecificationAlgo = false;
            // _FacadeAlgo starts as an empty generic list of DriveInfo, while _ProxyAlgo and
            // m_StatusAlgo each get their own empty SortedList.
            CipherLicenseProvider._FacadeAlgo = new System.Collections.Generic.List<DriveInfo>();
            CipherLicenseProvider._PublisherAlgo = "";
            CipherLicenseProvider._ModelAlgo = false;
            CipherLicenseProvider.m_StubAlgo = "";
            CipherLicenseProvider.m_MapAlgo = string.Empty;
            CipherLicenseProvider.m_PredicateAlgo = string.Empty;
            CipherLicenseProvider._PoolAlgo = false;
            CipherLicenseProvider.composerAlgo = false;
            CipherLicenseProvider.annotationAlgo = "";
            CipherLicenseProvider.m_HelperAlgo = false;
            CipherLicenseProvider.m_PageAlgo = "";
            CipherLicenseProvider.testAlgo = new Hashtable();
            // _IndexerAlgo and m_ValueAlgo are set to null explicitly, so code that reads them
            // must handle the null case.
            CipherLicenseProvider._IndexerAlgo = null;
            CipherLicenseProvider.m_TaskAlgo = false;
            CipherLicenseProvider.m_InfoAlgo = "";
            CipherLicenseProvider._ServiceAlgo = false;
            CipherLicenseProvider._WriterAlgo = false;
            CipherLicenseProvider._ProxyAlgo = new System.Collections.SortedList();
            CipherLicenseProvider.m_ValueAlgo = null;
            CipherLicenseProvider.m_ReponseAlgo = "";
            CipherLicenseProvider.m_ResolverAlgo = "";
            CipherLicenseProvider.m_InterceptorAlgo = false;
            CipherLicenseProvider.m_StatusAlgo = new System.Collections.SortedList();
            CipherLicenseProvider.m_ServerAlgo = string.Empty;
            CipherLicenseProvider.m_ProccesorAlgo = false;
            CipherLicenseProvider.m_DefinitionAlgo = false;

            CipherLicenseProvider.contextAlgo = false;
            CipherLicenseProvider.schemaAlgo = false;
            CipherLicenseProvider.mockAlgo = false;
            CipherLicenseProvider.queueAlgo = String.Empty;
            CipherLicenseProvider.stateAlgo = new Object();
            CipherLicenseProvider.factoryAlgo = new Object();

            // Nothing follows the assignments, and the explicit return does not change behavior.
            return;
        }
    }
}
