/*
 * Holds a large set of flags, counters and strings that the constructor fills with fixed defaults,
 * many of them read from ResourceStrings.StringTable by numeric id. It also checks a signed byte
 * blob. VerifySignature splits its input into a length-prefixed signature and the trailing
 * content. It then passes both, along with key information from
 * EvaluationLicenseProvider.LoadLicenseInfo, to EvaluationLicenseProvider.VerifySignature.
 * ReadChunk reads one-byte-length-prefixed pieces from a buffer through an offset the caller
 * passes by reference.
 */
namespace Licensing
{
    internal partial class EvaluationLicenseProvider
    {
        #region instances

        internal partial class ClientInfo
        {
            internal string _HelperVisitor;

            /// <summary>
            /// Created empty by the constructor, so it is non-null on a fresh instance.
            /// </summary>
            internal System.Collections.ArrayList _ThreadVisitor;

            internal bool _CandidateVisitor;

            internal bool m_CollectionVisitor;

            internal bool m_InterpreterVisitor;

            internal bool invocationVisitor;

            internal bool regVisitor;

            internal bool m_WorkerVisitor;

            internal string _ParameterVisitor;

            internal string _AuthenticationVisitor;

            internal bool _ValueVisitor;

            internal bool _TemplateVisitor;

            internal bool _RecordVisitor;

            internal bool m_ErrorVisitor;

            internal bool m_ManagerVisitor;

            internal bool definitionVisitor;

            internal bool m_AttributeVisitor;

            internal bool _RepositoryVisitor;

            internal bool utilsVisitor;

            internal string specificationVisitor;

            internal bool getterVisitor;

            internal bool roleVisitor;

            internal bool m_ConfigurationVisitor;

            internal string m_ProccesorVisitor;

            internal bool _DicVisitor;

            internal int _DecoratorVisitor;

            internal string paramVisitor;

            internal int m_ClassVisitor;

            internal int schemaVisitor;

            internal bool _SerializerVisitor;

            internal bool _DispatcherVisitor;

            internal int m_PrinterVisitor;

            internal bool m_MockVisitor;

            /// <summary>
            /// Set by the constructor to the local time one day after the instance is built, so its
            /// value depends on when construction happened.
            /// </summary>
            internal System.DateTime m_SetterVisitor;

            internal bool serverVisitor;

            internal int _ObjectVisitor;

            internal bool _AccountVisitor;

            internal int mappingVisitor;

            internal bool m_ItemVisitor;

            internal int mapVisitor;

            internal bool stubVisitor;

            internal int valVisitor;

            internal bool m_WatcherVisitor;

            internal bool _TagVisitor;

            internal bool m_SingletonVisitor;

            internal bool paramsVisitor;

            internal bool _ContextVisitor;

            internal bool m_ProcessVisitor;

            internal bool _RuleVisitor;

            internal bool m_ContainerVisitor;

            internal bool _ModelVisitor;

            internal bool m_BaseVisitor;

            internal bool m_ConnectionVisitor;

            internal bool m_PrototypeVisitor;

            internal bool iteratorVisitor;

            internal bool _ServiceVisitor;

            internal bool _RulesVisitor;

            internal bool m_PublisherVisitor;

            internal bool m_ConfigVisitor;

            internal string m_FacadeVisitor;

            internal string m_ProcVisitor;

            internal string methodStruct;

            internal string wrapperStruct;

            internal string _VisitorStruct;

            internal string _StructStruct;

            internal string m_RequestStruct;

            internal string m_AnnotationStruct;

            internal string _ComparatorStruct;

            internal string creatorStruct;

            internal string m_OrderStruct;

            internal bool exceptionStruct;

            internal int m_TokenizerStruct;

            internal string m_CodeStruct;

            internal string m_ProxyStruct;

            /// <summary>
            /// Like _ThreadVisitor, created empty by the constructor, so it can be filled without a
            /// null check on a fresh instance.
            /// </summary>
            internal System.Collections.Hashtable m_ReaderStruct;

            /// <summary>
            /// Static, so one value is shared by every ClientInfo; the constructor never sets it,
            /// so it stays null until something assigns it.
            /// </summary>
            internal static EvaluationLicenseProvider.LicenseInfo policyStruct;

            /// <summary>
            /// Every string field gets a non-null value here, either empty or a resource string;
            /// flags not listed, such as m_InterpreterVisitor, stay false and schemaVisitor stays
            /// 0.
            /// </summary>
            public ClientInfo()
            {
                _HelperVisitor = "";
                _ThreadVisitor = new System.Collections.ArrayList();
                _CandidateVisitor = true;
                m_CollectionVisitor = true;
                _ParameterVisitor = "";
                _AuthenticationVisitor = "";
                _RecordVisitor = true;
                definitionVisitor = true;
                specificationVisitor = "";
                getterVisitor = true;
                // Resource strings are looked up by id each time an instance is constructed, not
                // once per class.
                m_ProccesorVisitor = ResourceStrings.StringTable.GetString(63900);
                _DecoratorVisitor = 28;
                // Takes whatever LicensePaths.m_MapperVisitor holds at construction time;
                // reassigning that static later does not change this field.
                paramVisitor = EvaluationLicenseProvider.LicensePaths.m_MapperVisitor;
                m_ClassVisitor = 5;
                m_PrinterVisitor = 31;
                m_SetterVisitor = System.DateTime.Now.AddDays(1d);
                _ObjectVisitor = 20;
                mappingVisitor = 10;
                mapVisitor = 60;
                valVisitor = 1;
                _TagVisitor = true;
                m_SingletonVisitor = true;
                paramsVisitor = true;
                _ContextVisitor = true;
                m_ProcessVisitor = true;
                _RuleVisitor = true;
                m_ContainerVisitor = true;
                _ModelVisitor = true;
                m_BaseVisitor = true;
                m_ConnectionVisitor = true;
                m_PrototypeVisitor = true;
                iteratorVisitor = true;
                _RulesVisitor = true;
                m_PublisherVisitor = true;
                m_ConfigVisitor = true;
                m_FacadeVisitor = ResourceStrings.StringTable.GetString(63918);
                m_ProcVisitor = ResourceStrings.StringTable.GetString(64230);
                methodStruct = ResourceStrings.StringTable.GetString(64452);
                wrapperStruct = ResourceStrings.StringTable.GetString(64880);
                _VisitorStruct = ResourceStrings.StringTable.GetString(65150);
                _StructStruct = ResourceStrings.StringTable.GetString(65324);
                m_RequestStruct = ResourceStrings.StringTable.GetString(65658);
                m_AnnotationStruct = ResourceStrings.StringTable.GetString(65712);
                _ComparatorStruct = ResourceStrings.StringTable.GetString(65874);
                creatorStruct = ResourceStrings.StringTable.GetString(66066);
                m_OrderStruct = ResourceStrings.StringTable.GetString(66252);
                exceptionStruct = true;
                m_TokenizerStruct = 90;
                m_CodeStruct = "";
                m_ProxyStruct = ResourceStrings.StringTable.GetString(66362);
                m_ReaderStruct = new System.Collections.Hashtable();
            }

            /// <summary>
            /// Expects a 4-byte Int32 length, then that many signature bytes, then the content to
            /// the end; it returns true only when the external check passes, and false on any
            /// exception.
            /// </summary>
            internal bool VerifySignature(byte[] data)
            {
                try
                {
                    System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data);
                    System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream);
                    memoryStream.Position = 0L;
                    // BinaryReader reads the prefix little-endian; a prefix larger than what
                    // remains makes ReadBytes return only the remaining bytes, while a negative
                    // one throws and ends in the catch.
                    byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    // Content is whatever follows the prefix and signature: 300 bytes with a
                    // prefix of 256 leave 300 - 4 - 256 = 40 content bytes, and a prefix of 1000
                    // reads 296 signature bytes and leaves 0.
                    byte[] content = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - signature.Length));
                    binaryReader.Close();
                    // The key information is reloaded from a resource string with argument 2048 on
                    // every call; failures while loading it are also caught and give false.
                    if (EvaluationLicenseProvider.VerifySignature(EvaluationLicenseProvider.LoadLicenseInfo(ResourceStrings.StringTable.GetString(59414), 2048), content, signature))
                    {
                        return true;
                    }

                    return false;
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// Reads one length byte at offset, so a chunk is at most 255 bytes, then copies that
            /// many bytes. With buffer[offset] = 3 it copies offset+1 to offset+3 and moves offset
            /// forward by 4. A length past the buffer end makes Array.Copy throw.
            /// </summary>
            private static byte[] ReadChunk(ref int offset, byte[] buffer)
            {
                byte[] array = new byte[(int)buffer[offset]];
                System.Array.Copy(buffer, offset + 1, array, 0, array.Length);
                offset = offset + 1 + array.Length;
                return array;
            }
        }

        #endregion
    }
}
