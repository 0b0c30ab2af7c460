/*
 * Builds an encrypted license payload string and checks an RSA signature over a length-prefixed
 * byte buffer. Encrypt clears the shared instance buffer _DefinitionCandidate, fills it by
 * alternating AppendText labels with AppendValue field values, then encrypts its UTF-16 bytes in
 * CBC mode and stores the Base64 result back in that same buffer. DateStringParser holds a large
 * set of settings whose defaults come from its constructor. It splits a signed blob into signature
 * and message for the outer class's RSA check, and has a helper that reads chunks prefixed by a
 * one-byte length.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace Licensing
{
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

    /// <summary>
    /// Representation a license provider
    /// </summary>
    internal partial class CachedLicenseProvider : LicenseProvider
    {
        /// <summary> 
        /// Representation a license
        /// </summary> 
        internal partial class LicensePayload
        {
            /// <summary>
            /// Returns the Base64 ciphertext of the label/value sequence built below, using f as
            /// the key and g as the IV. Each call rebuilds the buffer from scratch, so repeated
            /// calls with the same fields, key and IV give the same output.
            /// </summary>
            internal string Encrypt(byte[] f, byte[] g)
            {
                // Must start empty so the first AppendText adds no leading separator, and so
                // output from an earlier call is not encrypted again.
                _DefinitionCandidate = "";
                AppendText(LicenseKeys.methodCandidate);

                // Each field must be an int, DateTime, ulong, string or bool, or AppendValue
                // throws and no ciphertext is produced.
                AppendValue(adapterCandidate);
                AppendText(LicenseKeys.m_ParserCandidate);

                AppendValue(tokenizerCandidate);
                AppendText(LicenseKeys.statusCandidate);


                AppendValue(_TaskCandidate);
                AppendText(LicenseKeys.m_DatabaseCandidate);

                AppendValue(m_ProxyCandidate);
                AppendText(LicenseKeys.m_IteratorCandidate);

                AppendValue(_StubCandidate);
                AppendText(LicenseKeys.annotationCandidate);

                AppendValue(_FilterCandidate);
                AppendText(LicenseKeys.m_ExporterCandidate);

                AppendValue(_AccountCandidate);
                AppendText(LicenseKeys.m_AdvisorCandidate);

                AppendValue(_MappingCandidate);
                AppendText(LicenseKeys.m_TokenCandidate);

                AppendValue(_SetterCandidate);
                AppendText(LicenseKeys.m_ImporterCandidate);

                AppendValue(m_RuleCandidate);
                AppendText(LicenseKeys.m_InterpreterCandidate);

                AppendValue(m_CollectionCandidate);
                AppendText(LicenseKeys.m_GlobalCandidate);

                AppendValue(m_BaseCandidate);

                // Encoding.Unicode is UTF-16 little-endian, so each character becomes two bytes
                // before encryption.
                byte[] array = Encoding.Unicode.GetBytes(_DefinitionCandidate);
                SymmetricAlgorithm symmetricAlgorithm = ResourceStrings.StringLookup.TyTXRgSF4();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                // CreateEncryptor throws if f or g has a length the algorithm does not accept.
                ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(f, g);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(array, 0, array.Length);
                // Pads and writes the last block; without this, the trailing partial block would
                // be missing from the memory stream.
                cryptoStream.FlushFinalBlock();
                // Taken before the streams are closed, so the full ciphertext is captured.
                byte[] inArray = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The plain label/value text is replaced by its encrypted Base64 form, so the
                // field no longer holds readable text after this method returns.
                _DefinitionCandidate = Convert.ToBase64String(inArray);
                return _DefinitionCandidate;
            }

            /// <summary>
            /// Adds a label to the buffer and puts the looked-up separator in front of it unless
            /// the buffer is empty. Only the first label of a sequence therefore lacks a separator.
            /// For example, an empty buffer plus label A gives "A", and a second label B gives A,
            /// separator, B.
            /// </summary>
            internal void AppendText(string f)
            {
                if (_DefinitionCandidate.Length > 0)
                {
                    _DefinitionCandidate += ResourceStrings.StringLookup.KqT1ttjTA(5222);
                }
                _DefinitionCandidate += f;
            }

            /// <summary>
            /// Always prefixes the separator, because a label is always written before it. Matching
            /// uses the exact boxed type, so a boxed long or short, or null, fails every check and
            /// reaches the throw.
            /// </summary>
            internal void AppendValue(object f)
            {
                _DefinitionCandidate += ResourceStrings.StringLookup.KqT1ttjTA(5222);
                if (f is int)
                {
                    _DefinitionCandidate += ((int)f).ToString();
                    return;
                }
                if (f is DateTime)
                {
                    // Joins year, month, day, hour and minute, each formatted with a looked-up
                    // format string and no delimiter between them. Seconds and smaller units are
                    // dropped, so two times within the same minute give the same text.
                    _DefinitionCandidate = _DefinitionCandidate + ((DateTime)f).Year.ToString(ResourceStrings.StringLookup.KqT1ttjTA(5228)) + ((DateTime)f).Month.ToString(ResourceStrings.StringLookup.KqT1ttjTA(5236)) + ((DateTime)f).Day.ToString(ResourceStrings.StringLookup.KqT1ttjTA(5236)) + ((DateTime)f).Hour.ToString(ResourceStrings.StringLookup.KqT1ttjTA(5236)) + ((DateTime)f).Minute.ToString(ResourceStrings.StringLookup.KqT1ttjTA(5236));
                    return;
                }
                if (f is ulong)
                {
                    _DefinitionCandidate += ((ulong)f).ToString();
                    return;
                }
                if (f is string)
                {
                    _DefinitionCandidate += f.ToString();
                    return;
                }
                // True and false map to two different looked-up strings, so the two values stay
                // distinct in the encrypted text.
                if (f is bool)
                {
                    if ((bool)f)
                    {
                        _DefinitionCandidate += ResourceStrings.StringLookup.KqT1ttjTA(712);
                        return;
                    }
                    _DefinitionCandidate += ResourceStrings.StringLookup.KqT1ttjTA(5206);
                    return;
                }
                // Reached only when the value matches none of the five handled types. The
                // exception leaves the buffer partly built.
                throw new Exception(ResourceStrings.StringLookup.KqT1ttjTA(5244));
            }
        }

        internal partial class DateStringParser
        {
            internal string _UtilsCandidate;

            internal ArrayList _InstanceCandidate;

            internal bool m_PrototypeCandidate;

            internal bool m_ItemCandidate;

            internal bool serverCandidate;

            internal bool _ModelCandidate;

            internal bool _MessageCandidate;

            internal bool _AttrCandidate;

            internal string m_VisitorCandidate;

            internal string m_ErrorCandidate;

            internal bool invocationCandidate;

            internal bool _ManagerCandidate;

            internal bool exceptionCandidate;

            internal bool _ParameterCandidate;

            internal bool _PublisherCandidate;

            internal bool _ReaderCandidate;

            internal bool valCandidate;

            internal bool m_TestCandidate;

            internal bool m_ValueCandidate;

            internal string _ProducerCandidate;

            internal bool _SerializerCandidate;

            internal bool m_RulesCandidate;

            internal bool m_WatcherCandidate;

            internal string m_WriterCandidate;

            internal bool _MapperCandidate;

            internal int _PageCandidate;

            internal string consumerCandidate;

            internal int _ConfigCandidate;

            internal int procCandidate;

            internal bool m_ProccesorService;

            internal bool m_ComparatorService;

            internal int _CandidateService;

            internal bool _ServiceService;

            internal DateTime listenerService;

            internal bool _ConfigurationService;

            internal int m_MockService;

            internal bool roleService;

            internal int m_ThreadService;

            internal bool templateService;

            internal int schemaService;

            internal bool dicService;

            internal int m_BridgeService;

            internal bool algoService;

            internal bool m_StrategyService;

            internal bool predicateService;

            internal bool _CallbackService;

            internal bool m_InfoService;

            internal bool _ListService;

            internal bool m_RequestService;

            internal bool m_ClassService;

            internal bool m_ContainerService;

            internal bool m_StateService;

            internal bool _ExpressionService;

            internal bool authenticationService;

            internal bool poolService;

            internal bool m_PropertyService;

            internal bool _DescriptorService;

            internal bool _GetterService;

            internal bool m_PolicyService;

            internal string orderService;

            internal string dispatcherService;

            internal string m_ObjectService;

            internal string m_FieldService;

            internal string m_RefService;

            internal string _ObserverService;

            internal string _ConnectionService;

            internal string _TestsService;

            internal string codeService;

            internal string _HelperService;

            internal string m_ReponseService;

            internal bool paramsService;

            internal int attributeService;

            internal string _ResolverService;

            internal string m_FactoryService;

            internal Hashtable _IdentifierService;

            /// <summary>
            /// Static, so one value is shared by every instance. The constructor does not assign
            /// it.
            /// </summary>
            internal static RsaVerifier m_TagService;

            /// <summary>
            /// Sets defaults for most settings. Fields it skips keep the language defaults: false,
            /// 0 or null.
            /// </summary>
            public DateStringParser()
            {
                _UtilsCandidate = "";
                _InstanceCandidate = new ArrayList();
                m_PrototypeCandidate = true;
                m_ItemCandidate = true;
                m_VisitorCandidate = "";
                m_ErrorCandidate = "";
                exceptionCandidate = true;
                _ReaderCandidate = true;
                _ProducerCandidate = "";
                _SerializerCandidate = true;
                m_WriterCandidate = ResourceStrings.StringLookup.KqT1ttjTA(5280);
                _PageCandidate = 28;
                consumerCandidate = LicenseKeys.m_DecoratorCandidate;
                _ConfigCandidate = 5;
                _CandidateService = 31;
                // Uses local time at construction, so each new instance gets a default one day
                // after the moment it was created.
                listenerService = DateTime.Now.AddDays(1.0);
                m_MockService = 20;
                m_ThreadService = 10;
                schemaService = 60;
                m_BridgeService = 1;
                m_StrategyService = true;
                predicateService = true;
                _CallbackService = true;
                m_InfoService = true;
                _ListService = true;
                m_RequestService = true;
                m_ClassService = true;
                m_ContainerService = true;
                m_StateService = true;
                _ExpressionService = true;
                authenticationService = true;
                poolService = true;
                _DescriptorService = true;
                _GetterService = true;
                m_PolicyService = true;
                orderService = ResourceStrings.StringLookup.KqT1ttjTA(5298);
                dispatcherService = ResourceStrings.StringLookup.KqT1ttjTA(5610);
                m_ObjectService = ResourceStrings.StringLookup.KqT1ttjTA(5832);
                m_FieldService = ResourceStrings.StringLookup.KqT1ttjTA(6260);
                m_RefService = ResourceStrings.StringLookup.KqT1ttjTA(6530);
                _ObserverService = ResourceStrings.StringLookup.KqT1ttjTA(6704);
                _ConnectionService = ResourceStrings.StringLookup.KqT1ttjTA(7038);
                _TestsService = ResourceStrings.StringLookup.KqT1ttjTA(7092);
                codeService = ResourceStrings.StringLookup.KqT1ttjTA(7254);
                _HelperService = ResourceStrings.StringLookup.KqT1ttjTA(7446);
                m_ReponseService = ResourceStrings.StringLookup.KqT1ttjTA(7632);
                paramsService = true;
                attributeService = 90;
                _ResolverService = "";
                m_FactoryService = ResourceStrings.StringLookup.KqT1ttjTA(7742);
                // Starts with no entries, so lookups before anything is added return null.
                _IdentifierService = new Hashtable();
            }

            /// <summary>
            /// Expects a four-byte little-endian length, then that many signature bytes, then the
            /// message filling the rest of the buffer. For example, a 10-byte buffer whose length
            /// field is 2 yields signature bytes 4–5 and a 4-byte message. That message and
            /// signature are checked by the outer VerifySignature against an RSA key built from
            /// looked-up XML.
            /// </summary>
            internal bool VerifySignature(byte[] f)
            {
                try
                {
                    MemoryStream input = new MemoryStream(f);
                    BinaryReader binaryReader = new BinaryReader(input);
                    input.Position = 0L;
                    int count = binaryReader.ReadInt32();
                    byte[] key = binaryReader.ReadBytes(count);
                    // Uses the length actually read, not count, so a count beyond the buffer
                    // leaves an empty message rather than a negative length.
                    byte[] m = binaryReader.ReadBytes((int)(input.Length - 4L - (long)key.Length));
                    binaryReader.Close();
                    if (CachedLicenseProvider.VerifySignature(CachedLicenseProvider.CreateRsaFromXml(ResourceStrings.StringLookup.KqT1ttjTA(896), 2048), m, key))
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
            /// Reads one chunk from g at cursor f: a length byte, then that many data bytes. A
            /// length byte can hold at most 255, so no chunk is longer than that. The cursor moves
            /// past both parts. For example, with g = {3, a, b, c, 2, …} and f = 0, the method
            /// returns {a, b, c} and f becomes 4.
            /// </summary>
            private static byte[] ReadChunk(ref int f, byte[] g)
            {
                byte[] array = new byte[(int)g[f]];
                // Throws if fewer bytes remain than the length byte claims. Reading g[f] throws
                // first if f is already past the end.
                Array.Copy(g, f + 1, array, 0, array.Length);
                f = f + 1 + array.Length;
                return array;
            }
        }
    }
}
