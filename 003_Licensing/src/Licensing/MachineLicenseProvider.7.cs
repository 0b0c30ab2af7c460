/*
 * Loads a serialized settings block into the parser's fields. The block is a 32-bit length, a
 * header of that many bytes, and a UTF-16 body of alternating keys and values separated by '|'.
 * LoadSettings walks the key/value pairs and compares each key against strings from
 * LicenseHelpers.StringResources. It converts each matched value with ParseFlag, ParseInt,
 * DecodeBase64Text or ParseTimestamp and stores it in a field. After the loop it applies two
 * override rules between related fields. Any exception, or a body with no key that sets the found
 * marker, makes the load report false.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;

namespace Licensing
{
    partial class MachineLicenseProvider : LicenseProvider
    {
        internal partial class DateStampParser
        {
            /// <summary>
            /// Returns true only when the data was read without an exception and at least one key
            /// that sets the found marker was present. Fields named by keys in the data are
            /// overwritten. Fields whose keys are absent keep whatever they held before the call,
            /// except _ValueCollection and eventModel, which are always emptied. A failure partway
            /// through leaves the fields assigned so far changed, so callers should not assume the
            /// old state survives a false result.
            /// </summary>
            internal bool LoadSettings(byte[] data)
            {
                // Every failure below ends in the catch block rather than escaping to the caller.
                // This covers a null array, data shorter than four bytes (ReadInt32 hits end of
                // stream), a negative length prefix, non-numeric integers, and invalid Base64.
                try
                {
                    MemoryStream stream = new MemoryStream(data);
                    BinaryReader reader = new BinaryReader(stream);
                    stream.Position = 0;
                    // The leading Int32 gives the header length. ReadBytes returns fewer bytes if
                    // the stream ends first, so header.Length is the count actually read, not the
                    // prefix value.
                    byte[] header = reader.ReadBytes(reader.ReadInt32());
                    // The body is everything after the 4-byte prefix and the header. For example,
                    // a 28-byte array with prefix 4 has a 4-byte header and a 20-byte body, which
                    // is 10 UTF-16 characters. If the header consumed the rest of the stream, the
                    // count is 0 and the body is empty.
                    byte[] body = reader.ReadBytes((int)(stream.Length - 4 - header.Length));
                    // Closing the reader also closes the MemoryStream. All needed bytes are
                    // already copied into header and body.
                    reader.Close();
                    // Encoding.Unicode is UTF-16 little-endian, two bytes per character, so the
                    // body must have been written with the same encoding for keys to match.
                    string text = Encoding.Unicode.GetString(body, 0, body.Length);
                    // Both collections are cleared before parsing, so their contents come only
                    // from this call, even when the load later fails or returns false.
                    _ValueCollection.Clear();
                    eventModel.Clear();
                    // Split keeps empty entries, so "a||b" yields three parts, and an empty value
                    // is passed to the converter as "".
                    string[] parts = text.Split('|');
                    bool found = false;
                    // Parts are consumed as pairs, and integer division drops an unpaired trailing
                    // element. For example, "k1|v1|k2" has 3 parts, so the loop runs once and "k2"
                    // is ignored.
                    for (int i = 0; i < parts.Length / 2; i++)
                    {
                        // Used only by the nested-list branch for the inner key/value split.
                        string[] pairs;
                        // Keys sit at even indexes and their values at the following odd index.
                        string key = parts[i * 2];
                        // The else-if chain stops at the first resource string equal to the key,
                        // so each pair updates at most one field. A key that matches nothing is
                        // skipped silently. A key repeated in the body is processed each time, and
                        // the last occurrence wins.
                        if (key == LicenseHelpers.StringResources.KqT1ttjTA(7898))
                        {
                            // Flag values are true only when they equal one specific resource
                            // string. Any other text, including an empty value, stores false
                            // rather than failing.
                            _DefinitionCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8250))
                        {
                            m_CodeCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8420))
                        {
                            mockCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8500))
                        {
                            // Text-valued settings are stored Base64-encoded so they cannot
                            // contain the '|' separator. This value may be replaced after the loop
                            // when m_VisitorCollection is true.
                            _RepositoryCollection = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8584))
                        {
                            m_ContainerCollection = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8668))
                        {
                            m_VisitorCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8708))
                        {
                            _InterceptorCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8730))
                        {
                            structCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8796))
                        {
                            m_InfoCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8612))
                        {
                            m_AccountCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8978))
                        {
                            m_CustomerCollection = ParseFlag(parts[i * 2 + 1]);
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8988))
                        {
                            m_RequestCollection = ParseFlag(parts[i * 2 + 1]);
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9008))
                        {
                            proxyCollection = ParseFlag(parts[i * 2 + 1]);
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9020))
                        {
                            m_AdvisorCollection = ParseFlag(parts[i * 2 + 1]);
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9028))
                        {
                            _RegistryCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8822))
                        {
                            schemaCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8848))
                        {
                            m_WorkerCollection = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8998))
                        {
                            testCollection = ParseFlag(parts[i * 2 + 1]);
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8752))
                        {
                            m_MappingCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8640))
                        {
                            creatorCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8688))
                        {
                            _PrinterCollection = ParseFlag(parts[i * 2 + 1]);
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9148))
                        {
                            _MapCollection = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8284))
                        {
                            _DescriptorCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8318))
                        {
                            // ParseInt throws on non-numeric or out-of-range text, which aborts
                            // the whole load with false, unlike ParseFlag, which just yields
                            // false.
                            poolCollection = ParseInt(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9052))
                        {
                            m_ExporterCollection = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(7942))
                        {
                            m_ProcessCollection = ParseInt(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9298))
                        {
                            m_ObjectCollection = ParseInt(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9426))
                        {
                            m_SingletonCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9330))
                        {
                            _ProccesorCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(7986))
                        {
                            reponseCollection = ParseInt(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9362))
                        {
                            m_BaseCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8030))
                        {
                            // The only key converted with ParseTimestamp. Any exception it throws
                            // is handled like the other conversion failures.
                            m_RoleCollection = ParseTimestamp(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9076))
                        {
                            policyCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9578))
                        {
                            _ObserverCollection = ParseInt(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9722))
                        {
                            m_WatcherCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9178))
                        {
                            _MessageCollection = ParseInt(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9100))
                        {
                            stateCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9614))
                        {
                            _TestsCollection = ParseInt(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8774))
                        {
                            m_ServiceCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8352))
                        {
                            _IssuerCollection = ParseInt(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9740))
                        {
                            // An explicit true read here can still be cleared by the rule applied
                            // after the loop.
                            _ManagerCollection = ParseFlag(parts[i * 2 + 1]);
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9756))
                        {
                            m_FieldCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9900))
                        {
                            databaseCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8874))
                        {
                            comparatorCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8386))
                        {
                            stubCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9804))
                        {
                            m_MapperCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8900))
                        {
                            _ContextCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8926))
                        {
                            orderCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9464))
                        {
                            _RecordCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9954))
                        {
                            m_ParamsCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9650))
                        {
                            _SetterCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9208))
                        {
                            m_ClientCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9124))
                        {
                            listCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(10000))
                        {
                            m_PublisherCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(10040))
                        {
                            bridgeCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8074))
                        {
                            _ConsumerCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9394))
                        {
                            m_PageCollection = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9502))
                        {
                            m_ProcCollection = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9540))
                        {
                            m_TokenModel = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(10080))
                        {
                            m_IdentifierModel = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(10130))
                        {
                            _CollectionModel = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9852))
                        {
                            _ModelModel = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8542))
                        {
                            m_AdapterModel = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9686))
                        {
                            configurationModel = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(10188))
                        {
                            _GetterModel = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(10292))
                        {
                            m_BroadcasterModel = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(10240))
                        {
                            _PropertyModel = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8118))
                        {
                            decoratorModel = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9238))
                        {
                            candidateModel = ParseFlag(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8162))
                        {
                            exceptionModel = ParseInt(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8206))
                        {
                            _ExpressionModel = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(8952))
                        {
                            _HelperModel = DecodeBase64Text(parts[i * 2 + 1]);
                            found = true;
                        }
                        else if (key == LicenseHelpers.StringResources.KqT1ttjTA(9268))
                        {
                            // found is set before decoding, but a decoding exception still ends
                            // the method with false through the catch block.
                            found = true;
                            // The decoded value holds a second '|'-separated list of alternating
                            // keys and values, parsed the same way as the outer body.
                            pairs = DecodeBase64Text(parts[i * 2 + 1]).Split('|');
                            // As in the outer loop, an unpaired trailing element is dropped. In
                            // each inner key and value, occurrences of one resource string are
                            // replaced by another before storing. Any exception thrown by
                            // eventModel.Add makes the whole load return false.
                            for (int j = 0; j < pairs.Length / 2; j++)
                                eventModel.Add(pairs[j * 2].Replace(LicenseHelpers.StringResources.KqT1ttjTA(10348), LicenseHelpers.StringResources.KqT1ttjTA(5280)), pairs[j * 2 + 1].Replace(LicenseHelpers.StringResources.KqT1ttjTA(10348), LicenseHelpers.StringResources.KqT1ttjTA(5280)));
                        }
                    }
                    // Reached only when no exception occurred. The override rules below are
                    // skipped when nothing recognized was found.
                    if (!found)
                        return false;
                    // This runs after the loop, so the order of keys in the body does not matter.
                    // If any of these six flags is true, _ManagerCollection ends up false, even if
                    // the data set it to true.
                    if (_ProccesorCollection || m_BaseCollection || policyCollection || m_WatcherCollection || stateCollection || m_ServiceCollection)
                        _ManagerCollection = false;
                    // Also applied after the loop: when this flag is set, the value read for
                    // m_ContainerCollection replaces the one read for _RepositoryCollection. If
                    // that key was absent, the value m_ContainerCollection held before the call is
                    // copied instead.
                    if (m_VisitorCollection)
                        _RepositoryCollection = m_ContainerCollection;
                }
                catch
                {
                    // Any exception yields false, and the exception itself is discarded, so
                    // callers cannot tell a malformed block from one with no recognized keys.
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Compares the value against a single resource string with ordinal string equality.
            /// Case or surrounding whitespace differences give false.
            /// </summary>
            internal bool ParseFlag(string value)
            {
                if (value == LicenseHelpers.StringResources.KqT1ttjTA(744))
                    return true;
                return false;
            }

            /// <summary>
            /// Convert.ToInt32(string) throws FormatException for non-numeric text, including an
            /// empty value, and OverflowException beyond the Int32 range. LoadSettings relies on
            /// its catch block to turn these into false.
            /// </summary>
            internal int ParseInt(string value)
            {
                return Convert.ToInt32(value);
            }

            /// <summary>
            /// Returns the decoded UTF-16 text with leading and trailing whitespace removed.
            /// </summary>
            internal string DecodeBase64Text(string value)
            {
                // An empty value is treated as an empty setting rather than passed to the decoder.
                if (value.Length != 0)
                {
                    // Throws FormatException for text that is not valid Base64, which makes
                    // LoadSettings return false.
                    byte[] bytes = Convert.FromBase64String(value);
                    // The bytes are read as UTF-16 little-endian, matching the body encoding. Trim
                    // removes any whitespace the stored text carried at either end.
                    return Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
                }
                else
                {
                    // An empty input gives an empty string, so an empty value clears a text
                    // setting instead of failing.
                    return "";
                }
            }
        }
    }
}
