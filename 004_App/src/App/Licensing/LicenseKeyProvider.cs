/*
 * Sets up the static state of a LicenseProvider subclass. Its static constructor gives each static
 * field a starting value: new empty objects, empty SortedList, Hashtable and List collections,
 * empty strings, empty and zero-filled byte arrays, false flags, -1 and null. The runtime runs
 * this constructor once, before the type is first used, so every static member sees these values
 * from the start.
 */
using System.ComponentModel;

namespace App.Licensing
{
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        /// <summary>
        /// NoInlining and NoOptimization tell the JIT to compile this constructor as written,
        /// without inlining it or optimizing its body.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        static LicenseKeyProvider()
        {
            getterSerializer = new object();
            _PageSerializer = new object();

            // SortedList keeps its entries ordered by key; both lists start empty.
            _MessageSerializer = new System.Collections.SortedList();
            _DescriptorSerializer = new System.Collections.SortedList();

            _TagSerializer = false;
            _BaseSerializer = false;
            // A zero-length array rather than null, so reading Length gives 0 instead of throwing.
            interpreterSerializer = new byte[0];

            // Fixed-length arrays of 32 and 16 bytes; the runtime sets every element to zero.
            m_AttrSerializer = new byte[32];
            composerSerializer = new byte[16];

            systemSerializer = "";
            _MapperSerializer = "";
            instanceSerializer = new byte[0];
            _ServerSerializer = false;

            m_ListSerializer = string.Empty;
            m_CustomerSerializer = string.Empty;
            _MerchantSerializer = string.Empty;
            m_SetterSerializer = string.Empty;
            _IteratorSerializer = string.Empty;

            attributeSerializer = false;
            _DefinitionSerializer = false;
            m_TemplateSerializer = new object();
            listenerSerializer = false;
            _ExpressionSerializer = false;

            _RoleSerializer = new System.Collections.Generic.List<System.IO.DriveInfo>();
            m_ConnectionSerializer = new object();
            _DatabaseSerializer = false;
            m_ClientSerializer = new object();

            filterSerializer = false;
            // The only integer field here, it starts at -1 rather than 0.
            _ProcessSerializer = -1;

            // These two start as null, so any code that reads them has to check for null before
            // use.
            _ObserverSerializer = null;
            m_TestsSerializer = null;
            m_DecoratorSerializer = false;
            m_PublisherSerializer = "";
            m_ParamsSerializer = "";
            _IssuerSerializer = "";
            m_MockSerializer = false;

            _ParamSerializer = "";
            m_ReaderSerializer = "";
            m_AdvisorSerializer = false;
            m_RecordSerializer = "";
            registrySerializer = false;
            m_InfoSerializer = "";
            taskSerializer = false;
            // This Hashtable, like the one set below, starts empty and holds untyped keys and
            // values.
            m_PredicateSerializer = new System.Collections.Hashtable();

            m_PolicySerializer = "";
            m_AdapterSerializer = "";
            schemaSerializer = false;
            m_ParameterSerializer = "";
            _StatusSerializer = "";
            managerSerializer = false;

            proxySerializer = "";
            _RepositorySerializer = false;
            collectionSerializer = new System.Collections.Hashtable();

            _QueueSerializer = "";
            m_ValueSerializer = "";
            ruleSerializer = false;
            structSerializer = "";
            m_ResolverSerializer = false;
        }
    }
}
