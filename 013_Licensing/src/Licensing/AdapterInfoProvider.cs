/*
 * Gives the static state of a LicenseProvider subclass its starting values in a static
 * constructor, which the runtime runs once, before the first instance is created or any static
 * member is used. Every field starts empty, false or fresh: plain object instances, sorted lists,
 * hashtables, a drive list, zero-length byte arrays and fixed-size byte arrays. The only
 * exceptions are one integer set to -1 and two fields left null.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Licensing
{
    internal partial class AdapterInfoProvider : LicenseProvider
    {
        static AdapterInfoProvider()
        {
            // Each field gets its own new object instance, so no two of these fields refer to the
            // same object.
            m_AccountUtils = new object();
            instanceUtils = new object();
            setterUtils = new SortedList();
            publisherUtils = new SortedList();
            _SingletonUtils = false;
            _PolicyUtils = false;
            // Zero-length arrays rather than null, so reading Length or looping over them works
            // before they are filled.
            requestUtils = new byte[0];
            // Placeholder: supply the real 32-byte key.
            _ErrorUtils = new byte[32];
            // Placeholder: supply the real 16-byte value.
            mappingUtils = new byte[16];
            m_ProductUtils = "";
            _RegistryUtils = "";
            m_StateUtils = new byte[0];
            _ServiceUtils = false;
            decoratorUtils = string.Empty;
            m_ClientUtils = string.Empty;
            m_IdentifierUtils = string.Empty;
            m_ContextUtils = string.Empty;
            m_ParameterUtils = string.Empty;
            _RuleUtils = false;
            m_DefinitionUtils = false;
            modelUtils = new object();
            m_MapperUtils = false;
            databaseUtils = false;
            // Empty, typed list that holds DriveInfo entries.
            m_StubUtils = new List<DriveInfo>();
            listenerUtils = new object();
            comparatorUtils = false;
            _BaseUtils = new object();
            interceptorUtils = false;
            // -1 stands apart from the other defaults, which are all zero-like, false or empty.
            _CreatorUtils = -1;
            // These two fields are set to null, unlike the other reference fields, so code reading
            // them must check for null first.
            _ReaderUtils = null;
            m_AuthenticationUtils = null;
            messageUtils = false;
            _AnnotationUtils = "";
            poolUtils = "";
            helperUtils = "";
            _SpecificationUtils = false;
            bridgeUtils = "";
            m_ConfigurationUtils = "";
            _ProccesorUtils = false;
            _CodeUtils = "";
            m_PropertyUtils = false;
            _FacadeUtils = "";
            strategyUtils = false;
            _ConfigUtils = new Hashtable();
            m_InvocationUtils = "";
            pageUtils = "";
            m_ConnectionUtils = false;
            rulesUtils = "";
            tagUtils = "";
            m_AttrUtils = false;
            listUtils = "";
            m_AdvisorUtils = false;
            collectionUtils = new Hashtable();
            m_ThreadUtils = "";
            m_TestUtils = "";
            m_RecordUtils = false;
            _WatcherUtils = "";
            templateUtils = false;
        }
    }
}
