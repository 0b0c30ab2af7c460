/*
 * Sets the starting values of the evaluation license provider's static fields, which the runtime
 * does once before the type's static members are first used or an instance is created. Flags start
 * false and strings start empty. Byte buffers start either empty or at fixed sizes. Fresh objects
 * and empty SortedList, Hashtable and DriveInfo collections fill the remaining fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Licensing
{
    internal partial class EvaluationLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// This attribute stops the JIT from inlining or optimizing the static constructor, so it
        /// runs as written.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        static EvaluationLicenseProvider()
        {
            codeWrapper = new object();
            _ProxyWrapper = new object();
            // SortedList is the non-generic collection that keeps entries ordered by key; it
            // starts empty.
            readerWrapper = new SortedList();
            m_PolicyWrapper = new SortedList();
            observerWrapper = false;
            _AttrWrapper = false;
            // This is a zero-length array rather than null, so its Length can be read before
            // anything assigns it.
            _GlobalWrapper = new byte[0];

            // 32-byte key placeholder
            _CallbackWrapper = new byte[32];

            // 16-byte initialisation vector placeholder
            _BroadcasterWrapper = new byte[16];

            // The literal "" and string.Empty used below are the same value, so both styles give
            // equal empty strings.
            customerWrapper = "";
            m_ProductWrapper = "";
            _AlgoWrapper = new byte[0];
            stateWrapper = false;
            m_InfoWrapper = string.Empty;
            _AdvisorWrapper = string.Empty;
            m_RegistryWrapper = string.Empty;
            m_ProducerWrapper = string.Empty;
            m_IndexerWrapper = string.Empty;
            m_QueueWrapper = false;
            _ResolverWrapper = false;
            factoryWrapper = new object();
            _ExpressionWrapper = false;
            consumerWrapper = false;
            // The list of System.IO DriveInfo drive descriptions starts empty.
            m_FieldWrapper = new List<DriveInfo>();
            m_ListWrapper = new object();
            _SystemWrapper = false;
            m_DescriptorWrapper = new object();
            _TaskWrapper = false;
            // This is the one numeric field here, and it starts at -1 rather than the default 0.
            filterWrapper = -1;
            // An explicit null is the same as the default for an unassigned reference field.
            _ClientWrapper = null;
            databaseWrapper = null;
            instanceWrapper = false;
            m_WriterWrapper = "";
            predicateWrapper = "";
            _EventWrapper = "";
            helperWrapper = false;
            m_ThreadWrapper = "";
            m_CandidateWrapper = "";
            collectionWrapper = false;
            m_InterpreterWrapper = "";
            invocationWrapper = false;
            _RegWrapper = "";
            workerWrapper = false;
            parameterWrapper = new Hashtable();
            authenticationWrapper = "";
            valueWrapper = "";
            _TemplateWrapper = false;
            _RecordWrapper = "";
            errorWrapper = "";
            managerWrapper = false;
            m_DefinitionWrapper = "";
            _AttributeWrapper = false;
            repositoryWrapper = new Hashtable();
            m_UtilsWrapper = "";
            specificationWrapper = "";
            getterWrapper = false;
            _RoleWrapper = "";
            m_ConfigurationWrapper = false;
        }
    }
}
