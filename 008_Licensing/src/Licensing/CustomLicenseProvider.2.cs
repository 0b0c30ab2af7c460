/*
 * Sets the starting values of the static fields of CustomLicenseProvider, a LicenseProvider
 * subclass, before any of its static members is used or an instance is created. The fields get
 * empty strings, false, fresh objects, empty collections, fixed-size byte arrays, -1 and null, so
 * none of the strings or collections is null at the start.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace Licensing
{
    internal partial class CustomLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// These flags stop the JIT from inlining or optimizing this constructor, so its
        /// assignments run as written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        static CustomLicenseProvider()
        {
            // Each new object gives its field its own non-null reference.
            _ObjectSerializer = new object();
            _RegSerializer = new object();
            // Each SortedList starts empty and keeps its entries ordered by key.
            _AuthenticationSerializer = new SortedList();
            m_DatabaseSerializer = new SortedList();
            annotationSerializer = false;
            systemSerializer = false;
            // A zero-length array rather than null, so the field can be read with Length 0.
            _MapperSerializer = new byte[0];

            // Allocated with a fixed length of 32 bytes.
            _EventSerializer = new byte[32];

            readerSerializer = new byte[16];

            methodSerializer = string.Empty;
            exporterSerializer = string.Empty;
            _AdvisorSerializer = new byte[0];
            m_FilterSerializer = false;
            _ModelSerializer = string.Empty;
            testSerializer = string.Empty;
            callbackSerializer = string.Empty;
            _PredicateSerializer = string.Empty;
            m_ParamsSerializer = string.Empty;
            m_SingletonSerializer = false;
            m_AttributeSerializer = false;
            _PrinterSerializer = new object();
            repositorySerializer = false;
            _ProxySerializer = false;
            // Starts as an empty list of drives.
            containerSerializer = new List<DriveInfo>();
            m_ParameterSerializer = new object();
            m_StatusSerializer = false;
            m_MessageSerializer = new object();
            workerSerializer = false;
            // Starts at -1 instead of the default 0.
            _IndexerSerializer = -1;
            // These two fields are set to null explicitly.
            specificationSerializer = null;
            m_ObserverSerializer = null;
            mapSerializer = false;
            m_ImporterSerializer = string.Empty;
            m_RegistrySerializer = string.Empty;
            _WriterSerializer = string.Empty;
            m_AttrSerializer = false;
            m_StructSerializer = string.Empty;
            m_InterceptorSerializer = string.Empty;
            m_ComposerSerializer = false;
            _FieldSerializer = string.Empty;
            _ServiceSerializer = false;
            m_ListSerializer = string.Empty;
            instanceSerializer = false;
            // Unlike the SortedList fields, a Hashtable keeps its entries in no key order.
            contextSerializer = new Hashtable();
            m_ProcSerializer = string.Empty;
            _ConfigurationItem = string.Empty;
            serializerItem = false;
            m_ItemItem = string.Empty;
            m_ComparatorItem = string.Empty;
            m_StubItem = false;
            _ReponseItem = string.Empty;
            m_AlgoItem = false;
            infoItem = new Hashtable();
            m_ErrorItem = string.Empty;
            requestItem = string.Empty;
            m_ProductItem = false;
            broadcasterItem = string.Empty;
            _MockItem = false;
        }
    }
}
