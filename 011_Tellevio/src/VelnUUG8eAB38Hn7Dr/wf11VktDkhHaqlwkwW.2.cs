/*
 * Reads a binary license blob into the fields of a helper class nested in a LicenseProvider
 * subclass. LoadLicenseData skips a length-prefixed header and decodes the rest as UTF-16 text
 * made of '|'-separated key/value pairs. Each recognized key sets one field through ParseFlag
 * (boolean), ParseNumber (integer) or DecodeText (Base64-wrapped UTF-16 text), and one key fills
 * _ListInitializer from a nested pair list. After the loop, two rules override fields that depend
 * on other fields. Any exception makes the load return false, and fields assigned before the
 * failure keep their new values.
 */
namespace VelnUUG8eAB38Hn7Dr
{
    using System;
    using System.IO;
    using System.ComponentModel;
    using System.Text;

    partial class wf11VktDkhHaqlwkwW : LicenseProvider
    {
        internal partial class dpHlEBBZXSTDS9rfR2
        {
            /// <summary>
            /// Returns true only when the whole blob is read and every recognized pair is
            /// converted. Other than the two collections cleared below, fields are not reset first,
            /// so a key missing from the data leaves its field with whatever value it already had.
            /// </summary>
            internal bool LoadLicenseData(byte[] data)
            {
                try
                {
                    // A null array makes the MemoryStream constructor throw, which the catch below
                    // turns into a false result.
                    MemoryStream stream = new MemoryStream(data);
                    BinaryReader reader = new BinaryReader(stream);
                    stream.Position = 0;
                    // The layout starts with a 4-byte little-endian Int32 length N followed by N
                    // header bytes. A negative N makes ReadBytes throw. An N larger than what
                    // remains yields a shorter array. The header bytes are not used further in
                    // this method.
                    byte[] header = reader.ReadBytes(reader.ReadInt32());
                    // The payload is everything after the prefix and the header. For example, a
                    // 100-byte blob with N = 16 gives 100 - 4 - 16 = 80 payload bytes. If the
                    // header was cut short, header.Length is smaller than N and the count comes
                    // out as 0 instead of negative.
                    byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - header.Length));
                    reader.Close();
                    // The payload is read as UTF-16 little-endian text, which is the same encoding
                    // DecodeText uses for its inner values.
                    string text =
                    Encoding.Unicode.GetString(payload, 0, payload.Length);
                    // Both collections are emptied before parsing so that list entries come only
                    // from this blob. m_UtilsInitializer is not refilled anywhere in this method.
                    m_UtilsInitializer.Clear();
                    _ListInitializer.Clear();
                    // Even indices hold keys and the next odd index holds the value, so "a|1|b|2"
                    // gives the pairs (a,1) and (b,2). Integer division drops a trailing unpaired
                    // element: 5 parts give 2 pairs. Plain values cannot contain '|', but Base64
                    // text never does, so DecodeText values can carry the nested list read further
                    // down.
                    string[] parts = text.Split(new Char[] { '|' });
                    for (int i = 0; i < (parts.Length / 2); i++)
                    {
                        // The key is matched by exact, case-sensitive string equality against
                        // values returned by iBev22u43 in the chain below. A key that matches
                        // nothing is skipped without error, and a key that appears twice is
                        // assigned twice, so the later value wins. Each branch applies the
                        // converter suited to its field; a conversion that throws aborts the whole
                        // load.
                        string key = parts[i * 2];
                        if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7168))
                            _RegInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7212))
                            _TokenizerInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7246))
                            m_ProxyInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7288))
                            m_ObjectInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7316))
                            _DatabaseInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7336))
                            printerInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7358))
                            specificationInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7380))
                            strategyInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7406))
                            m_PropertyInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7434))
                            systemInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7444))
                            valueInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7454))
                            m_DescriptorInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7466))
                            m_AdvisorInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7474))
                            m_ComparatorInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7498))
                            _RegistryInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7524))
                            repositoryInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7550))
                            _AttrInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7560))
                            _ListenerInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7582))
                            expressionInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7610))
                            m_CustomerInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7630))
                            infoInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7660))
                            predicateInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7694))
                            m_BroadcasterInitializer = ParseNumber(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7728))
                            _AlgoInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7752))
                            _FieldInitializer = ParseNumber(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7796))
                            interceptorInitializer = ParseNumber(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7828))
                            _CandidateInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7866))
                            m_SchemaInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7898))
                            reponseInitializer = ParseNumber(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7942))
                            m_ConfigurationInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7974))
                            _CreatorInitializer = dS66jgq96m(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8018))
                            m_MessageInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8042))
                            _GetterInitializer = ParseNumber(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8078))
                            m_SetterInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8096))
                            bridgeInitializer = ParseNumber(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8126))
                            m_ModelInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8150))
                            paramInitializer = ParseNumber(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8186))
                            issuerInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8208))
                            m_DefinitionInitializer = ParseNumber(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8242))
                            _ResolverInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8258))
                            _RefInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8306))
                            _PrototypeInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8360))
                            m_ComposerInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8386))
                            m_FactoryInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8420))
                            _IdentifierInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8468))
                            singletonInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8494))
                            m_InstanceInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8520))
                            _ConnectionInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8558))
                            policyInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8604))
                            annotationInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8640))
                            _ExporterInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8670))
                            m_VisitorInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8694))
                            roleInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8734))
                            m_ReaderInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8774))
                            _WatcherInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8818))
                            _ConsumerInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8850))
                            _MerchantInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8888))
                            m_AccountInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8926))
                            eventInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(8976))
                            m_StateInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9034))
                            _PublisherInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9082))
                            authenticationInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9124))
                            observerInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9160))
                            m_MappingInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9212))
                            adapterInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9268))
                            m_ThreadInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9320))
                            _ClassInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9364))
                            m_TestsInitializer = ParseFlag(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9394))
                            _PoolInitializer = ParseNumber(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9438))
                            statusInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9482))
                            _DicInitializer = DecodeText(parts[i * 2 + 1]);
                        else if (key == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9508))
                        {
                            // This key's value is Base64 text that decodes to a second
                            // '|'-separated list of key/value pairs, which is split the same way
                            // as the outer text.
                            string[] entries = DecodeText(parts[i * 2 + 1]).Split(
                                new Char[] { '|' });
                            // As in the outer loop, an odd number of entries leaves the last one
                            // unused.
                            for (int j = 0;
                                j < (entries.Length / 2); j++)
                            {
                                // Before each pair is added, every occurrence of one fixed string
                                // is replaced with another in both the key and the value, using
                                // the same substitution for each.
                                _ListInitializer.Add(entries[j * 2].Replace(
                                    dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9538),
                                    dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4550)), entries[j * 2 + 1].Replace(dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(9538), dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4550)));
                            }
                        }
                    }
                    // The non-short-circuit | evaluates all six flags. If any of them is true,
                    // _ResolverInitializer is forced to false whatever its own key set. Because
                    // this runs after the loop, the order of keys in the blob cannot undo it.
                    if (m_SchemaInitializer 
                    | m_ConfigurationInitializer | m_MessageInitializer | m_SetterInitializer | m_ModelInitializer | issuerInitializer)
                    {
                        // This override is skipped when an exception leaves the loop early, so a
                        // failed load can leave _ResolverInitializer as parsed.
                        _ResolverInitializer = false;
                    }
                    // When _DatabaseInitializer is set, m_ProxyInitializer takes the decoded
                    // m_ObjectInitializer text and any value given for its own key is discarded.
                    // This also runs after the loop, so key order does not matter.
                    if (_DatabaseInitializer)
                    {
                        m_ProxyInitializer = m_ObjectInitializer;
                    }
                }
                catch
                {
                    // Catches every failure: a blob shorter than 4 bytes (ReadInt32 runs out of
                    // data), malformed Base64 in DecodeText, or a non-numeric or out-of-range
                    // value in ParseNumber. Fields already assigned keep their new values, and the
                    // two post-loop rules do not run.
                    return false;
                }
                // Reached only after every pair and both post-loop rules have completed.
                return true;
            }
            /// <summary>
            /// Returns true only when the value equals one fixed string exactly. Any other text,
            /// including an empty value or the same text in a different case, gives false and never
            /// throws, so a malformed flag silently reads as false.
            /// </summary>
            internal bool ParseFlag(string value)
            {
                if (value == dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4528))
                    return true;
				return false;
            }
            /// <summary>
            /// Convert.ToInt32 parses using the current culture and accepts surrounding whitespace:
            /// "42" gives 42. An empty or non-numeric value throws FormatException, and
            /// "3000000000" throws OverflowException. Both propagate to LoadLicenseData, which then
            /// returns false.
            /// </summary>
            internal int ParseNumber(string value)
            {
                return Convert.ToInt32(value);
            }
            /// <summary>
            /// An empty value returns "" without decoding. Anything else must be valid Base64, or
            /// FormatException propagates to the caller. The decoded bytes are read as UTF-16
            /// little-endian, and leading and trailing whitespace is trimmed, so a value that
            /// encodes only spaces also comes back as "".
            /// </summary>
            internal string DecodeText(string value)
            {
                if (value.Length != 0)
                {
                    // Four Base64 characters decode to three bytes. For example, a 16-character
                    // value yields 12 bytes, which is 6 UTF-16 characters before trimming.
                    byte[] bytes = Convert.FromBase64String(value);
                    return Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
                }
                else
                    return "";
            }
        }
    }
}
