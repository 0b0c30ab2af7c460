/*
 * Gives the static fields of the partial LicenseKeyProvider class, a subclass of the framework's
 * LicenseProvider, their starting values in a static constructor. The runtime runs it once per
 * application domain, before any static member is first used or the first instance is created.
 * Collections and byte arrays start empty or at a fixed length, flags start false, text fields
 * start empty, one number starts at -1, and two references start null.
 */
namespace Licensing
{
    internal partial class LicenseKeyProvider : System.ComponentModel.LicenseProvider
    {
        /// <summary>
        /// These flags tell the JIT compiler not to inline or optimize this static constructor, so
        /// it runs as its own unoptimized method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.NoInlining |
        System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        static LicenseKeyProvider()
        {
            // Each object field gets its own new instance, so no two of them are equal by
            // reference.
            prototypeSchema = new object();
            _RequestSchema = new object();
            // A SortedList keeps its entries ordered by key, and both lists start empty.
            _TagSchema = new System.Collections.SortedList();
            _AdapterSchema = new System.Collections.SortedList();
            _BaseSchema = false;
            classSchema = false;
            // A zero-length array rather than null, so Length can be read without a null check.
            m_VisitorSchema = new byte[0];

            // The array length is fixed at 32 bytes.
            m_ParserSchema = new byte[32]
            {
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
            };

            // The array length is fixed at 16 bytes.
            m_BroadcasterSchema = new byte[16]
            {
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
            };

            // The parenthesised literal is the same value as "" and string.Empty.
            instanceSchema = ("");
            m_ValSchema = "";
            m_DescriptorSchema = new byte[0];
            composerSchema = false;
            _ProcessSchema = string.Empty;
            resolverSchema = string.Empty;
            _CandidateSchema = string.Empty;
            _EventSchema = string.Empty;
            _StructSchema = string.Empty;
            _ConsumerSchema = false;
            objectSchema = false;
            _GlobalSchema = new object();
            threadSchema = false;
            m_RefSchema = false;
            // The list starts empty, with no DriveInfo entries.
            m_StrategySchema = new System.Collections.Generic.List<
                        System.IO.DriveInfo>();
            _ReaderSchema = new object();
            m_TokenSchema = false;
            m_SpecificationSchema = new object();
            _WorkerSchema = false;
            // m_ObserverSchema is the only numeric field set here, and it starts at -1.
            m_ObserverSchema = -1;
            // These two are the only reference fields left null rather than given an instance or a
            // string.
            m_StatusSchema = null;
            listenerSchema = null;
            _WrapperSchema = false;
            _PrinterSchema = "";
            watcherSchema = "";
            m_ContextSchema = "";
            getterSchema = false;
            _ExpressionSchema = "";
            clientSchema = "";
            m_FieldSchema = false;
            _OrderSchema = "";
            m_ConnectionSchema = false;
            testSchema = ("");
            m_HelperSchema = false;
            _PublisherSchema = new System.Collections.Hashtable();
            _AttributeSchema = "";
            _DatabaseSchema = ("");
            containerSchema = false;
            _FacadeSchema = "";
            m_PageSchema = "";
            _ValueSchema = false;
            m_InfoSchema = "";
            m_FilterSchema = false;
            _ConfigurationSchema = new System.Collections.Hashtable();
            merchantSchema = "";
            serializerSchema = "";
            poolSchema = false;
            codeSchema = ("");
            _ParameterSchema = false;
        }
    }
}
