/*
 * Turns a binary license blob into the fields of the nested LicenseData class. LoadLicenseData
 * skips a length-prefixed header, decodes the remaining bytes as UTF-16 text and splits it on '|'
 * into alternating key/value tokens. Each recognized key sends its value through one of four
 * converters (ParseFlag, ParseNumber, DecodeText, ParseDate) into one field of the partial class.
 * After the loop, a few fields are overridden based on others. Loading reports false when any step
 * throws or when no key that marks the load as complete was seen.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;

namespace Licensing
{
    partial class ProductLicenseProvider : LicenseProvider
    {
        internal partial class LicenseData
        {
            /// <summary>
            /// Expects the layout [Int32 header length N][N header bytes][payload]. For example, a
            /// 100-byte blob whose prefix is 10 yields 100 - 4 - 10 = 86 payload bytes. Returns
            /// true only if parsing finished without an exception and at least one completing key
            /// was found.
            /// </summary>
            internal bool LoadLicenseData(byte[] c)
            {
                // Every converter failure (bad Base64, non-numeric number, malformed date) and
                // every stream error lands in the catch and becomes false. Fields assigned before
                // the failure keep their new values, and the two collections stay cleared.
                try
                {
                    // A null array makes the MemoryStream constructor throw, which also ends in
                    // false.
                    MemoryStream memStream = new MemoryStream(c);
                    BinaryReader reader = new BinaryReader(memStream);
                    memStream.Position = 0;
                    // Reads the Int32 prefix and then that many header bytes, only so that the
                    // reader sits at the start of the payload. A negative prefix makes ReadBytes
                    // throw.
                    byte[] asHeaderLenBytes = reader.ReadBytes(reader.ReadInt32());
                    // The payload length subtracts the bytes actually read for the header, so a
                    // header shorter than its prefix claims still leaves the arithmetic consistent
                    // with the stream position.
                    byte[] asEncodedBytes = reader.ReadBytes((int)(memStream.Length - 4 - asHeaderLenBytes.Length));
                    // Closing the BinaryReader also closes the MemoryStream. Both byte arrays are
                    // already filled, so nothing more is read.
                    reader.Close();

                    // Decode
                    string assembled = System.Text.Encoding.Unicode.GetString(asEncodedBytes, 0, asEncodedBytes.Length);

                    // Both collections are emptied before parsing so that a second load does not
                    // keep entries from an earlier blob. Only writerSetter is refilled in this
                    // method.
                    m_RefSetter.Clear();
                    writerSetter.Clear();

                    // To array
                    string[] arr = assembled.Split('|');

                    // Set to true by most keys. The keys whose branches never set it cannot on
                    // their own make the load succeed.
                    bool setterCompleted = false;
                    // Integer division pairs token 0 with 1, token 2 with 3, and so on. An odd
                    // trailing token is ignored: "a|1|b|2|c" gives two pairs and drops "c".
                    // Unmatched keys are skipped silently, and a repeated key overwrites its field
                    // with the later value. Values are split raw, so a plain value cannot contain
                    // '|'.
                    for (int i = 0; i < arr.Length / 2; i++)
                    {
                        // Keys are compared exactly and case-sensitively. The converter used for
                        // each key is fixed by its branch, so a value in the wrong form either
                        // throws (numbers, Base64, dates) or quietly becomes false (flags).
                        if (arr[i * 2] == "Socket_18_Blst") { interceptorSetter = ParseFlag(arr[i * 2 + 1]);                                 setterCompleted = true;         }
                        else if (arr[i * 2] == "FirstChanceException_25_C") { consumerSetter = ParseFlag(arr[i * 2 + 1]);                                         setterCompleted = true;         }
                        else if (arr[i * 2] == "StringInfo_18_C") { methodSetter = ParseFlag(arr[i * 2 + 1]);                                               setterCompleted = true;         }
                        else if (arr[i * 2] == "EqualityComparer_9_G") { _StateSetter = DecodeText(arr[i * 2 + 1]);                                              setterCompleted = true;         }
                        else if (arr[i * 2] == "BitConverter_13_D") { processSetter = DecodeText(arr[i * 2 + 1]);                                             setterCompleted = true;         }
                        else if (arr[i * 2] == "Permission_10_V") { databaseSetter = ParseFlag(arr[i * 2 + 1]);                         setterCompleted = true;         }
                        else if (arr[i * 2] == "UrlEncoder_10_J") { mapperSetter = ParseFlag(arr[i * 2 + 1]);                                           setterCompleted = true;         }
                        else if (arr[i * 2] == "WaitSubjectAsync_10_W") { watcherSetter = ParseFlag(arr[i * 2 + 1]);                                    }
                        else if (arr[i * 2] == "Message_2_M") { m_MessageSetter = ParseFlag(arr[i * 2 + 1]);                                              }
                        else if (arr[i * 2] == "TimeFormat_10_T&") { m_FilterSetter = ParseFlag(arr[i * 2 + 1]);                                       setterCompleted = true;         }
                        else if (arr[i * 2] == "ExceptionHolder_10_E") { baseSetter = ParseFlag(arr[i * 2 + 1]);                              setterCompleted = true;         }
                        else if (arr[i * 2] == "StreamType_10_Q") { _ReaderSetter = ParseFlag(arr[i * 2 + 1]);                                   setterCompleted = true;         }
                        else if (arr[i * 2] == "MemberInfoName_9_M") { _ParserSetter = ParseFlag(arr[i * 2 + 1]);                               setterCompleted = true;         }
                        else if (arr[i * 2] == "TimeFormat_9_T&") { _DispatcherSetter = ParseFlag(arr[i * 2 + 1]);                           setterCompleted = true;         }
                        else if (arr[i * 2] == "ConnInfoList_12_P") { printerSetter = DecodeText(arr[i * 2 + 1]);                     setterCompleted = true;         }
                        else if (arr[i * 2] == "ISite_8_N") { m_StubSetter = ParseFlag(arr[i * 2 + 1]);                                        }
                        else if (arr[i * 2] == "AuthToken_8_Dep") { m_CodeSetter = ParseFlag(arr[i * 2 + 1]);                                setterCompleted = true;         }
                        else if (arr[i * 2] == "ConnInfoList_12_O") { attrSetter = ParseFlag(arr[i * 2 + 1]);                        setterCompleted = true;         }
                        else if (arr[i * 2] == "Decimal_11_Q") { _InvocationSetter = ParseFlag(arr[i * 2 + 1]);                               }
                        else if (arr[i * 2] == "ConnInfoList_12_Q") { m_PageSetter = ParseFlag(arr[i * 2 + 1]);                         }
                        else if (arr[i * 2] == "Void_6_R[!]") { _PoolSetter = DecodeText(arr[i * 2 + 1]);                                               setterCompleted = true;         }
                        else if (arr[i * 2] == "Thread_6_G&") { exceptionSetter = ParseFlag(arr[i * 2 + 1]);                                 setterCompleted = true;         }
                        else if (arr[i * 2] == "Double_6_Overn") { m_PublisherSetter = ParseNumber(arr[i * 2 + 1]);                               setterCompleted = true;         }
                        else if (arr[i * 2] == "Thread_6_B%") { m_ConnectionSetter = DecodeText(arr[i * 2 + 1]);                                setterCompleted = true;         }
                        else if (arr[i * 2] == "DebuggerError_11_D") { m_CollectionSetter = ParseNumber(arr[i * 2 + 1]);                                setterCompleted = true;         }
                        else if (arr[i * 2] == "Char_4_Auth") { m_AccountSetter = ParseNumber(arr[i * 2 + 1]);                                     setterCompleted = true;         }
                        else if (arr[i * 2] == "Socket_4_Obj") { proxySetter = ParseFlag(arr[i * 2 + 1]);                                            setterCompleted = true;         }
                        else if (arr[i * 2] == "Int16_5_Lpar&") { callbackSetter = ParseFlag(arr[i * 2 + 1]);                                     setterCompleted = true;         }
                        else if (arr[i * 2] == "Int16_5_Inc$") { m_PredicateSetter = ParseNumber(arr[i * 2 + 1]);                                setterCompleted = true;         }
                        else if (arr[i * 2] == "Char_7_Tchar") { advisorSetter = ParseFlag(arr[i * 2 + 1]);                                          setterCompleted = true;         }
                        else if (arr[i * 2] == "Char_7_Lchar&") { errorSetter = ParseDate(arr[i * 2 + 1]);                                     setterCompleted = true;         }
                        else if (arr[i * 2] == "DbType_8_column") { m_SerializerSetter = ParseFlag(arr[i * 2 + 1]);                             setterCompleted = true;         }
                        else if (arr[i * 2] == "MemberTypes_11_mono") { _ProducerSetter = ParseNumber(arr[i * 2 + 1]);                                setterCompleted = true;         }
                        else if (arr[i * 2] == "MemberInfoName_7_S") { _PolicySetter = ParseFlag(arr[i * 2 + 1]);                            setterCompleted = true;         }
                        else if (arr[i * 2] == "ADPServer_7_PKCS") 
                        { 
                            // A non-numeric value here throws inside ParseNumber, which makes the
                            // whole load return false.
                            iteratorSetter = ParseNumber(arr[i * 2 + 1]); 
                            setterCompleted = true;         
                        }
                        else if (arr[i * 2] == "ExceptionHolder_10_Thrown") { comparatorSetter = ParseFlag(arr[i * 2 + 1]);      setterCompleted = true;         }
                        else if (arr[i * 2] == "Expression_8_Avail") { _RecordSetter = ParseNumber(arr[i * 2 + 1]);         setterCompleted = true;         }
                        else if (arr[i * 2] == "Double_6_step_overst") { _AnnotationSetter = ParseFlag(arr[i * 2 + 1]);      setterCompleted = true;         }
                        else if (arr[i * 2] == "Int32_5_Matc") { _MappingSetter = ParseNumber(arr[i * 2 + 1]);                                      setterCompleted = true;         }
                        else if (arr[i * 2] == "Boolean_7_Begin&") { m_RepositorySetter = ParseFlag(arr[i * 2 + 1]);                            }
                        else if (arr[i * 2] == "Boolean_5_Wr") 
                        { 
                            // Like every ParseFlag branch, any value other than the single
                            // accepted token stores false rather than failing.
                            _AttributeSetter = ParseFlag(arr[i * 2 + 1]); 
                            setterCompleted = true;     
                        }
                        else if (arr[i * 2] == "Expression_8_s1,s2Eq") { serviceSetter = ParseFlag(arr[i * 2 + 1]);         setterCompleted = true;         }
                        else if (arr[i * 2] == "AccessException_10_R&req") { listSetter = ParseFlag(arr[i * 2 + 1]);          setterCompleted = true;         }
                        else if (arr[i * 2] == "ExceptionHolder_8_Fault") { m_FactorySetter = ParseFlag(arr[i * 2 + 1]);        setterCompleted = true;         }
                        else if (arr[i * 2] == "AccessException_10_R&res") 
                        { 
                            // The same pattern as the other flag keys: the field is assigned and
                            // the load is marked complete.
                            roleSetter = ParseFlag(arr[i * 2 + 1]); 
                            setterCompleted = true;     
                        }
                        else if (arr[i * 2] == "Boolean_6_Newlin") { m_InfoSetter = ParseFlag(arr[i * 2 + 1]);                setterCompleted = true;         }
                        else if (arr[i * 2] == "Expression_10_NotFz$") { instanceSetter = ParseFlag(arr[i * 2 + 1]);      setterCompleted = true;         }
                        else if (arr[i * 2] == "Boolean_8_Byref&") 
                        { 
                            // Any earlier value for this field is replaced whenever the key occurs
                            // again later in the blob.
                            _ValSetter = ParseFlag(arr[i * 2 + 1]); 
                            setterCompleted = true;     
                        }
                        else if (arr[i * 2] == "Double_6_Byref&") { globalSetter = ParseFlag(arr[i * 2 + 1]);   setterCompleted = true;         }
                        else if (arr[i * 2] == "Double_6_Byref*") { m_IndexerSetter = ParseFlag(arr[i * 2 + 1]);                      setterCompleted = true;         }
                        else if (arr[i * 2] == "Boolean_6_Unctl") { _PropertySetter = ParseFlag(arr[i * 2 + 1]);                         setterCompleted = true;         }
                        else if (arr[i * 2] == "ServicePoint_8_control") { _ServerSetter = ParseFlag(arr[i * 2 + 1]);              setterCompleted = true;         }
                        else if (arr[i * 2] == "Thread_6_Slopov") { m_DescriptorSetter = ParseFlag(arr[i * 2 + 1]);                  setterCompleted = true;         }
                        else if (arr[i * 2] == "Thread_6_Sub$") { m_ObserverSetter = ParseFlag(arr[i * 2 + 1]);                       setterCompleted = true;         }
                        else if (arr[i * 2] == "_client_1") 
                        {
                            // This branch stores its flag without marking the load complete.
                            clientSetter = ParseFlag(arr[i * 2 + 1]); 
                            // Nothing follows the if-chain in the loop body, so continue only
                            // makes explicit that setterCompleted is left untouched.
                            continue;
                        }
                        else if (arr[i * 2] == "TcpConnectionBuffer_20_internalBlockTable") { paramSetter = ParseFlag(arr[i * 2 + 1]);         setterCompleted = true;         }
                        else if (arr[i * 2] == "Interlocked_17_ConvertibleObject") { _ObjectSetter = ParseFlag(arr[i * 2 + 1]);              setterCompleted = true;         } 
                        else if (arr[i * 2] == "Attribute_16_MethodImplAttr") { _ResolverSetter = DecodeText(arr[i * 2 + 1]);                setterCompleted = true;         }
                        else if (arr[i * 2] == "KeyValuePair_9_MetaModel") { expressionSetter = DecodeText(arr[i * 2 + 1]);                  setterCompleted = true;         }
                        else if (arr[i * 2] == "DictionaryEntry_14_PatientReg1,&2*3*") { _ParamsSetter = DecodeText(arr[i * 2 + 1]);  setterCompleted = true;         }
                        else if (arr[i * 2] == "Delegate_8_model") { _SingletonSetter = DecodeText(arr[i * 2 + 1]);                         setterCompleted = true;         }
                        else if (arr[i * 2] == "CytoConfigEntry_11_SemMapping") { regSetter = DecodeText(arr[i * 2 + 1]);                     setterCompleted = true;         }
                        else if (arr[i * 2] == "Guid_11_TransitUris") { m_StatusSetter = DecodeText(arr[i * 2 + 1]);                         setterCompleted = true;         }
                        else if (arr[i * 2] == "TableCollection_9_TupleSort") { classSetter = DecodeText(arr[i * 2 + 1]);                  setterCompleted = true;         }
                        else if (arr[i * 2] == "DictionaryEntry_8_ItemRef") { _ItemSetter = DecodeText(arr[i * 2 + 1]);                        setterCompleted = true;         }
                        else if (arr[i * 2] == "NameValueTable_9_renam$") { m_MapSetter = DecodeText(arr[i * 2 + 1]);                         setterCompleted = true;         }
                        else if (arr[i * 2] == "MemberInfoName_9_Template") { m_TemplateSetter = DecodeText(arr[i * 2 + 1]);                      setterCompleted = true;         }
                        else if (arr[i * 2] == "NullLogger_11_CustomIndex") { _CustomerSetter = DecodeText(arr[i * 2 + 1]);                      setterCompleted = true;         }
                        else if (arr[i * 2] == "ColorFields_10_ChangeRole") { m_ContextSetter = ParseFlag(arr[i * 2 + 1]);                       setterCompleted = true;         }
                        else if (arr[i * 2] == "TcpConnectionBuffer_11_PacketData") { reponseSetter = ParseNumber(arr[i * 2 + 1]);        setterCompleted = true;         }
                        else if (arr[i * 2] == "PointConverter_7_p1p2p3") { _TestSetter = DecodeText(arr[i * 2 + 1]);                            setterCompleted = true;         }
                        else if (arr[i * 2] == "SocketListener_9_SmartPool") { m_ThreadSetter = DecodeText(arr[i * 2 + 1]);                    setterCompleted = true;         }                        
                        else if (arr[i * 2] == "Enumerator_14_Apressedugrid") 
                        { 
                            // The value is Base64-decoded first; Base64 text has no '|', so a
                            // nested '|'-separated list can travel inside one outer value. The
                            // decoded text is split again into alternating key/value tokens, an
                            // odd trailing token is dropped, and "@1" is removed from each part.
                            // For example, decoded "k@1|v|x|y" adds ("k","v") and ("x","y").
                            // Repeats of this key append to the same collection, which is cleared
                            // only at the start of the load.
                            string[] pairs = DecodeText(arr[i * 2 + 1]).Split('|'); 
                            for (int n = 0; n < pairs.Length / 2; n++) { writerSetter.Add(pairs[n * 2].Replace("@1", ""), pairs[n * 2 + 1].Replace("@1", "")); } setterCompleted = true;     
                        }
                    }

                    // Fields parsed so far stay assigned even when this returns false.
                    if (!setterCompleted) { return false; }
                    // Runs after the loop, so where these keys appear in the blob does not matter.
                    // If any of the six flags is true, the value read for m_RepositorySetter is
                    // discarded.
                    if (callbackSetter || advisorSetter || m_SerializerSetter || _PolicySetter || comparatorSetter || _AnnotationSetter) { m_RepositorySetter = false; }
                    // Overwrites whatever the EqualityComparer_9_G key stored with the text
                    // decoded for BitConverter_13_D, which is empty if that key was absent or had
                    // an empty value.
                    if (databaseSetter) { _StateSetter = processSetter; }
                }    
                
                catch { return false; }    
                
                // Reached only when the loop and both post-adjustments ran without throwing and
                // setterCompleted is true.
                return true;
            }

            /// <summary>
            /// Compares against a single fixed token using ordinal string equality. Different case,
            /// surrounding whitespace, an empty string or null all give false, so flags never
            /// throw.
            /// </summary>
            internal bool ParseFlag(string c)
            {
                if (c == "NQTQT1QjVrYK") 
                { 
                    return true; 
                }                                                         
                
                return false;
            }

            /// <summary>
            /// Convert.ToInt32 returns 0 for null, tolerates surrounding whitespace, and throws
            /// FormatException or OverflowException for other bad input. The caller catches these,
            /// and the load fails.
            /// </summary>
            internal int ParseNumber(string c)
            {
                return Convert.ToInt32(c);
            }

            /// <summary>
            /// An empty value gives "" without decoding. Otherwise Base64 is decoded to bytes, read
            /// as UTF-16 little-endian and trimmed; for example, "YQBiAA==" gives bytes 61 00 62
            /// 00, which decode to "ab". Invalid Base64 throws FormatException, and null throws on
            /// the Length check; both end the load with false.
            /// </summary>
            internal string DecodeText(string c)
            {
                if (c.Length != 0)
                {
                    byte[] b = Convert.FromBase64String(c);
                    string s = Encoding.Unicode.GetString(b, 0, b.Length).Trim();
                    return s;
                }
                return "";
            }

            /// <summary>
            /// Reads fixed positions: characters 0-3 give the year, 4-5 the month and 6-7 the day.
            /// When the value is longer than 8 characters, 8-9 give the hour and 10-11 the minute.
            /// Otherwise the time defaults to 01:01, and seconds are always 0. A value shorter than
            /// 8 characters makes Substring throw.
            /// </summary>
            internal DateTime ParseDate(string c)
            {
                string strYear = c.Substring(0, 4);
                string strMonth = c.Substring(4, 2);
                string strDay = c.Substring(6, 2);
                string strHour = "01";
                string strMin = "01";
                // Any value longer than 8 characters must have two digits at positions 8-9 and two
                // more at 10-11. Fewer characters make Substring throw, and non-digits make
                // Convert.ToInt32 throw.
                if (c.Length > 8)
                {
                    strHour = c.Substring(8, 2);
                    strMin = c.Substring(10, 2);
                }

                // The "_X" suffix means the components are UTC: the DateTime is built with Kind
                // Utc and converted to the machine's local time, so the returned clock time
                // depends on the local time zone.
                if (c.EndsWith("_X"))
                {
                    return new DateTime(Convert.ToInt32(strYear), Convert.ToInt32(strMonth), Convert.ToInt32(strDay),
                        Convert.ToInt32(strHour), Convert.ToInt32(strMin), 0, DateTimeKind.Utc).ToLocalTime();
                }

                // Without the suffix the components are taken as-is with Kind Unspecified.
                // Out-of-range components, such as month 13, make the DateTime constructor throw
                // ArgumentOutOfRangeException.
                return new DateTime(Convert.ToInt32(strYear), Convert.ToInt32(strMonth), Convert.ToInt32(strDay),
                    Convert.ToInt32(strHour), Convert.ToInt32(strMin), 0);
            }
        }
    }
}
