/*
 * Rebuilds the option fields of LicenseOptions from a serialized byte array. LoadSettings skips a
 * length-prefixed leading block and decodes the rest as UTF-16 text. It splits that text on '|'
 * into key/value pairs and, for each key it recognises, converts the value with ParseBool,
 * ParseInt or DecodeBase64Text and stores it in the matching field. After all pairs are read it
 * applies two rules that make some fields depend on others. Any exception is swallowed and
 * reported as a false return, so callers learn only success or failure.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;

namespace LicenseStorage
{
    partial class AssemblyLicenseProvider : LicenseProvider
    {
        internal partial class LicenseOptions
        {
            /// <summary>
            /// Returns true when the whole buffer parsed without an exception, false otherwise.
            /// Expected layout: a 4-byte little-endian Int32 count n, then n bytes of a leading
            /// block, then settings text filling the rest of the array. Only the two collections
            /// are cleared up front, so an option whose key is absent from the text keeps whatever
            /// value it had before the call.
            /// </summary>
            internal bool LoadSettings(byte[] l)
            {
                // The bare catch covers every step, so each of these becomes a false return rather
                // than an exception for the caller: a null array, an array shorter than 4 bytes, a
                // negative length prefix, bad Base64, or a non-numeric integer.
                try
                {
                    MemoryStream s = new MemoryStream(l);
                    BinaryReader er = new BinaryReader(s);
                    s.Position = 0;
                    // ReadBytes returns fewer bytes than asked if the stream ends first and throws
                    // for a negative count; the next line subtracts u.Length, the count actually
                    // read, not the declared count.
                    Byte[] u = er.ReadBytes(er.ReadInt32());
                    // Takes every byte after the prefix and the leading block. Example: a 100-byte
                    // array whose prefix says 20 gives u of 20 bytes and ac of 100 - 4 - 20 = 76
                    // bytes.
                    Byte[] ac = er.ReadBytes((int)(s.Length - 4 - u.Length));
                    // Closing the reader also closes the MemoryStream; everything needed
                    // afterwards is already held in u and ac.
                    er.Close();
                    // Encoding.Unicode is UTF-16 little-endian, two bytes per ordinary character,
                    // so the 76 bytes in the example above become 38 characters.
                    string es = Encoding.Unicode.GetString(ac, 0, ac.Length);
                    // Both collections are emptied before parsing so entries from an earlier load
                    // cannot survive; m_DatabaseRegistry is not refilled anywhere in this method.
                    m_DatabaseRegistry.Clear();
                    _InterceptorWriter.Clear();
                    // The text alternates key and value: element 2k is a key and element 2k+1 is
                    // its value. Values that may themselves hold '|' are carried as Base64, whose
                    // alphabet has no '|', so they never split the outer list.
                    string[] @as = es.Split(new char[] { '|' });
                    // Integer division drops a trailing unpaired element. Example: "a|1|b|2|c"
                    // gives five parts, so two pairs are read and "c" is ignored.
                    for (int by = 0; by < @as.Length / 2; by++)
                    {
                        // @do is used only by the nested-list case at the end of the switch.
                        string[] @do;
                        // en holds the key of the current pair. Its value is always read as @as[by
                        // * 2 + 1], which exists because the loop bound counts only complete
                        // pairs.
                        string en = @as[by * 2];
                        // Keys are matched by hash first and then confirmed by exact string
                        // comparison. A key whose hash collides with a case but whose text differs
                        // is skipped, as is any unknown key. A repeated key is simply assigned
                        // again, so its last occurrence wins.
                        switch (StringHasher.ComputeStringHash(en))
                        {
                            case 2487790524u:
                                if (en == StringTable.iBev22u43(7168))
                                {
                                    // Boolean options accept only the one literal ParseBool tests
                                    // for; any other value stores false rather than failing the
                                    // load.
                                    _SchemaRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 1114012266u:
                                if (en == StringTable.iBev22u43(7212))
                                {
                                    _PublisherRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 4089252948u:
                                if (en == StringTable.iBev22u43(7246))
                                {
                                    // Base64 text options: an empty value stores "", while
                                    // malformed Base64 throws and ends the load with false.
                                    m_IndexerRegistry = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 3413177948u:
                                if (en == StringTable.iBev22u43(7288))
                                {
                                    m_CustomerRegistry = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 20019890u:
                                if (en == StringTable.iBev22u43(7316))
                                {
                                    _CollectionRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 1803919441u:
                                if (en == StringTable.iBev22u43(7336))
                                {
                                    _TagRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2157216079u:
                                if (en == StringTable.iBev22u43(7358))
                                {
                                    _PredicateRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 445053752u:
                                if (en == StringTable.iBev22u43(7380))
                                {
                                    m_PrinterRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 3766705174u:
                                if (en == StringTable.iBev22u43(7406))
                                {
                                    m_ServerRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 865131767u:
                                if (en == StringTable.iBev22u43(7434))
                                {
                                    templateRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 1009062057u:
                                if (en == StringTable.iBev22u43(7444))
                                {
                                    m_QueueRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2391400326u:
                                if (en == StringTable.iBev22u43(7454))
                                {
                                    m_ListenerRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2112138135u:
                                if (en == StringTable.iBev22u43(7466))
                                {
                                    _ClassRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 1307306598u:
                                if (en == StringTable.iBev22u43(7474))
                                {
                                    expressionRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2243127280u:
                                if (en == StringTable.iBev22u43(7498))
                                {
                                    attributeRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 3663833488u:
                                if (en == StringTable.iBev22u43(7524))
                                {
                                    m_WatcherRegistry = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 827962248u:
                                if (en == StringTable.iBev22u43(7550))
                                {
                                    composerRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 135470184u:
                                if (en == StringTable.iBev22u43(7560))
                                {
                                    m_PageRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2646978952u:
                                if (en == StringTable.iBev22u43(7582))
                                {
                                    _CandidateRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2805904416u:
                                if (en == StringTable.iBev22u43(7610))
                                {
                                    m_DefinitionRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 3145261351u:
                                if (en == StringTable.iBev22u43(7630))
                                {
                                    connectionRegistry = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 2918501538u:
                                if (en == StringTable.iBev22u43(7660))
                                {
                                    m_FacadeRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2834613443u:
                                if (en == StringTable.iBev22u43(7694))
                                {
                                    // Integer option: a value Convert.ToInt32 cannot parse throws,
                                    // and LoadSettings returns false with fields set by earlier
                                    // pairs left as they were set.
                                    authenticationRegistry = ParseInt(@as[by * 2 + 1]);
                                }
                                break;
                            case 3296817500u:
                                if (en == StringTable.iBev22u43(7728))
                                {
                                    getterRegistry = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 921792883u:
                                if (en == StringTable.iBev22u43(7752))
                                {
                                    _SystemRegistry = ParseInt(@as[by * 2 + 1]);
                                }
                                break;
                            case 1110672094u:
                                if (en == StringTable.iBev22u43(7796))
                                {
                                    _CallbackRegistry = ParseInt(@as[by * 2 + 1]);
                                }
                                break;
                            case 3180026064u:
                                if (en == StringTable.iBev22u43(7828))
                                {
                                    m_StubRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2936070579u:
                                if (en == StringTable.iBev22u43(7866))
                                {
                                    _ObjectRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 585204861u:
                                if (en == StringTable.iBev22u43(7898))
                                {
                                    _ProductRegistry = ParseInt(@as[by * 2 + 1]);
                                }
                                break;
                            case 3238803196u:
                                if (en == StringTable.iBev22u43(7942))
                                {
                                    _StateRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 3578349894u:
                                if (en == StringTable.iBev22u43(7974))
                                {
                                    // m_EventRegistry is the only field here whose value goes
                                    // through dS66jgq96m instead of ParseBool, ParseInt or
                                    // DecodeBase64Text.
                                    m_EventRegistry = dS66jgq96m(@as[by * 2 + 1]);
                                }
                                break;
                            case 104837874u:
                                if (en == StringTable.iBev22u43(8018))
                                {
                                    m_ClientRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2723053036u:
                                if (en == StringTable.iBev22u43(8042))
                                {
                                    _DispatcherRegistry = ParseInt(@as[by * 2 + 1]);
                                }
                                break;
                            case 1969924043u:
                                if (en == StringTable.iBev22u43(8078))
                                {
                                    codeRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 1580883797u:
                                if (en == StringTable.iBev22u43(8096))
                                {
                                    m_FieldRegistry = ParseInt(@as[by * 2 + 1]);
                                }
                                break;
                            case 4135312871u:
                                if (en == StringTable.iBev22u43(8126))
                                {
                                    m_WorkerRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 545329017u:
                                if (en == StringTable.iBev22u43(8150))
                                {
                                    mappingRegistry = ParseInt(@as[by * 2 + 1]);
                                }
                                break;
                            case 718688979u:
                                if (en == StringTable.iBev22u43(8186))
                                {
                                    _InstanceRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2437347485u:
                                if (en == StringTable.iBev22u43(8208))
                                {
                                    _ReponseRegistry = ParseInt(@as[by * 2 + 1]);
                                }
                                break;
                            case 2502277006u:
                                if (en == StringTable.iBev22u43(8242))
                                {
                                    poolRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2196199382u:
                                if (en == StringTable.iBev22u43(8258))
                                {
                                    mapperRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2261944677u:
                                if (en == StringTable.iBev22u43(8306))
                                {
                                    m_DicRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 900209308u:
                                if (en == StringTable.iBev22u43(8360))
                                {
                                    _RulesRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 606797184u:
                                if (en == StringTable.iBev22u43(8386))
                                {
                                    m_MessageRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 4131286423u:
                                if (en == StringTable.iBev22u43(8420))
                                {
                                    _ProccesorRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 1577659113u:
                                if (en == StringTable.iBev22u43(8468))
                                {
                                    valueRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 1948885302u:
                                if (en == StringTable.iBev22u43(8494))
                                {
                                    helperRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 4168188921u:
                                if (en == StringTable.iBev22u43(8520))
                                {
                                    _InfoRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2918989628u:
                                if (en == StringTable.iBev22u43(8558))
                                {
                                    _GlobalRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 1566088346u:
                                if (en == StringTable.iBev22u43(8604))
                                {
                                    m_StrategyRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2761840141u:
                                if (en == StringTable.iBev22u43(8640))
                                {
                                    m_AdvisorRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 1266428472u:
                                if (en == StringTable.iBev22u43(8670))
                                {
                                    methodRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 581359287u:
                                if (en == StringTable.iBev22u43(8694))
                                {
                                    utilsRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 2448699864u:
                                if (en == StringTable.iBev22u43(8734))
                                {
                                    m_ProducerRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 568217146u:
                                if (en == StringTable.iBev22u43(8774))
                                {
                                    m_DescriptorRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 3787190570u:
                                if (en == StringTable.iBev22u43(8818))
                                {
                                    m_StructRegistry = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 1887403243u:
                                if (en == StringTable.iBev22u43(8850))
                                {
                                    _ProcRegistry = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 1711424104u:
                                if (en == StringTable.iBev22u43(8888))
                                {
                                    m_TestsWriter = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 1530768475u:
                                if (en == StringTable.iBev22u43(8926))
                                {
                                    m_AccountWriter = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 2181350278u:
                                if (en == StringTable.iBev22u43(8976))
                                {
                                    parameterWriter = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 3058570484u:
                                if (en == StringTable.iBev22u43(9034))
                                {
                                    _IteratorWriter = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 2310312375u:
                                if (en == StringTable.iBev22u43(9082))
                                {
                                    _RequestWriter = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 1788880138u:
                                if (en == StringTable.iBev22u43(9124))
                                {
                                    m_RefWriter = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 767945385u:
                                if (en == StringTable.iBev22u43(9160))
                                {
                                    m_AdapterWriter = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 2820199188u:
                                if (en == StringTable.iBev22u43(9212))
                                {
                                    m_VisitorWriter = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 478474282u:
                                if (en == StringTable.iBev22u43(9268))
                                {
                                    policyWriter = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 2438049444u:
                                if (en == StringTable.iBev22u43(9320))
                                {
                                    _OrderWriter = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 592646857u:
                                if (en == StringTable.iBev22u43(9364))
                                {
                                    // roleWriter is the one Writer field read as a boolean, and
                                    // _TokenizerWriter below is the one read as an integer; the
                                    // other Writer fields take Base64 text.
                                    roleWriter = ParseBool(@as[by * 2 + 1]);
                                }
                                break;
                            case 1529973190u:
                                if (en == StringTable.iBev22u43(9394))
                                {
                                    _TokenizerWriter = ParseInt(@as[by * 2 + 1]);
                                }
                                break;
                            case 3725039731u:
                                if (en == StringTable.iBev22u43(9438))
                                {
                                    _ManagerWriter = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 1418215167u:
                                if (en == StringTable.iBev22u43(9482))
                                {
                                    taskWriter = DecodeBase64Text(@as[by * 2 + 1]);
                                }
                                break;
                            case 4160077375u:
                                if (en == StringTable.iBev22u43(9508))
                                {
                                    // This value is a nested list. It is Base64-decoded, trimmed
                                    // by DecodeBase64Text, and then split on '|' into key/value
                                    // pairs just like the outer text, again dropping an unpaired
                                    // last element.
                                    @do = DecodeBase64Text(@as[by * 2 + 1]).Split(new char[] { '|' });
                                    for (int ep = 0; ep < @do.Length / 2; ep++)
                                    {
                                        // The same substitution is applied to both key and value
                                        // before adding. A lookup by key must therefore use the
                                        // substituted form, not the text as it appears in the
                                        // encoded list. Pairs go into the collection cleared at
                                        // the start, so only this load's entries remain.
                                        _InterceptorWriter.Add(@do[ep * 2].Replace(StringTable.iBev22u43(9538), StringTable.iBev22u43(4550)), @do[ep * 2 + 1].Replace(StringTable.iBev22u43(9538), StringTable.iBev22u43(4550)));
                                    }
                                }
                                break;
                        }
                    }
                    // Runs after the loop, so the result does not depend on key order. If any of
                    // these six flags ends up true, poolRegistry is forced to false even when the
                    // text set it true.
                    if (_ObjectRegistry || _StateRegistry || m_ClientRegistry || codeRegistry || m_WorkerRegistry || _InstanceRegistry)
                    {
                        poolRegistry = false;
                    }
                    // Also applied after the loop: when _CollectionRegistry is true,
                    // m_IndexerRegistry takes m_CustomerRegistry's value and overrides any value
                    // read for its own key. Example: indexer "x", customer "y", collection true
                    // gives m_IndexerRegistry "y". If the customer key was absent, its earlier
                    // value is copied.
                    if (_CollectionRegistry)
                    {
                        m_IndexerRegistry = m_CustomerRegistry;
                    }
                }
                catch
                {
                    // Any failure lands here. Earlier assignments and the cleared collections are
                    // not rolled back, so a false result can leave a mix of new and old values.
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Returns true only for an exact, case-sensitive ordinal match with table string 4528.
            /// Null, empty or any other text gives false, so this never throws.
            /// </summary>
            internal bool ParseBool(string l)
            {
                if (l == StringTable.iBev22u43(4528))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Convert.ToInt32 accepts an optional sign and surrounding white space, so " -5 "
            /// gives -5, and it returns 0 for null. It throws FormatException for empty or
            /// non-numeric text and OverflowException outside the Int32 range; LoadSettings turns
            /// both into a false return.
            /// </summary>
            internal int ParseInt(string l)
            {
                return Convert.ToInt32(l);
            }

            /// <summary>
            /// Decodes Base64 to bytes, reads them as UTF-16 little-endian text, then trims leading
            /// and trailing white space. Example: "QQA=" decodes to bytes 0x41 0x00, which is "A".
            /// </summary>
            internal string DecodeBase64Text(string l)
            {
                // An empty input returns "" without decoding. A null input fails at this Length
                // check, and malformed Base64 throws FormatException in the next line.
                if (l.Length > 0)
                {
                    byte[] s = Convert.FromBase64String(l);
                    return Encoding.Unicode.GetString(s, 0, s.Length).Trim();
                }
                return "";
            }
        }
    }
}
