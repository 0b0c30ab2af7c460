/*
 * Reads a binary license-settings blob into the fields of LicenseSettings2. LoadSettings skips a
 * length-prefixed header and decodes the rest as UTF-16 text made of '|'-separated key/value
 * pairs. It compares each key with strings from ResourceStrings.LicenseUtil.iBev22u43 to choose
 * the target field and whether ParseBool, ParseInt or DecodeString converts the value. One key
 * holds a nested Base64 list that fills _BroadcasterResolver. After all pairs are read, two rules
 * adjust _CollectionSetter and _TokenSetter, and any exception along the way makes LoadSettings
 * return false.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace Licensing
{
    internal partial class LicenseFileProvider : LicenseProvider
    {

        internal partial class LicenseSettings2
        {
            /// <summary>
            /// Returns true when the whole blob parses and false on any exception. Fields whose
            /// keys are absent from the blob keep the values they had before the call. A failure
            /// partway through leaves in place the assignments already made during this call.
            /// </summary>
            internal bool LoadSettings(byte[] data)
            {
                // The single catch covers bad length prefixes, malformed Base64, non-numeric
                // integers and anything the helpers throw, and turns all of them into a false
                // result.
                try
                {
                    // A null data array makes the MemoryStream constructor throw, so LoadSettings
                    // returns false instead of reading anything.
                    MemoryStream stream = new MemoryStream(data);
                    BinaryReader reader = new BinaryReader(stream);
                    // Sets the position to the start so that the Int32 length prefix is the first
                    // value read.
                    stream.Position = 0;
                    // The blob layout is a little-endian Int32 count N, then N header bytes, then
                    // the payload. A negative N makes ReadBytes throw, so the load fails. An N
                    // larger than what remains gives a shorter header rather than an error.
                    byte[] header = reader.ReadBytes(reader.ReadInt32());
                    // The payload is everything after the 4-byte prefix and the header bytes
                    // actually read. Example: a 100-byte blob whose prefix is 20 gives a 20-byte
                    // header and 100 - 4 - 20 = 76 payload bytes.
                    byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - header.Length));
                    // Closing the reader also closes the underlying MemoryStream; the header and
                    // payload are already copied into arrays.
                    reader.Close();
                    // The payload is read as UTF-16 little-endian, two bytes per character, so the
                    // 76 bytes from the example above become 38 characters.
                    string text = System.Text.Encoding.Unicode.GetString(payload, 0, payload.Length);
                    // Empties both collections before the loop so that a reload replaces earlier
                    // entries rather than adding to them. Scalar fields are not reset here.
                    m_WorkerSetter.Clear();
                    _BroadcasterResolver.Clear();
                    // Even-indexed parts are keys and each following odd-indexed part is that
                    // key's value. Example: "k1|v1|k2|v2" gives four parts and two pairs.
                    string[] parts = text.Split(new char[] { '|' });
                    // Integer division drops a trailing key that has no value: five parts give two
                    // pairs, and the fifth part is ignored. Keys that match no branch are skipped,
                    // and a repeated key leaves the field holding the value of its last
                    // occurrence.
                    for (int i = 0; i < parts.Length / 2; i++)
                    {
                        string key = parts[i * 2];
                        // Each key is compared by exact ordinal equality with the string iBev22u43
                        // returns for the given number. The else-if chain stops at the first
                        // match, so each pair sets at most one field.
                        if (key == ResourceStrings.LicenseUtil.iBev22u43(7168))
                        {
                            // Boolean-valued keys go through ParseBool, so any value other than
                            // its one accepted string yields false rather than an error.
                            _IndexerSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7212))
                        {
                            _ExpressionSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7246))
                        {
                            // String-valued keys carry Base64-encoded UTF-16 text. DecodeString
                            // turns them back into trimmed text, and an empty value becomes an
                            // empty string.
                            _TokenSetter = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7288))
                        {
                            _OrderSetter = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7316))
                        {
                            m_ImporterSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7336))
                        {
                            descriptorSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7358))
                        {
                            _GetterSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7380))
                        {
                            writerSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7406))
                        {
                            propertySetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7434))
                        {
                            codeSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7444))
                        {
                            m_ProxySetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7454))
                        {
                            mapSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7466))
                        {
                            _ItemSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7474))
                        {
                            _FilterSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7498))
                        {
                            containerSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7524))
                        {
                            singletonSetter = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7550))
                        {
                            fieldSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7560))
                        {
                            _BridgeSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7582))
                        {
                            _CandidateSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7610))
                        {
                            m_ProccesorSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7630))
                        {
                            serverSetter = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7660))
                        {
                            m_DecoratorSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7694))
                        {
                            // Integer-valued keys go through ParseInt, which throws on non-numeric
                            // text, so a single bad number fails the whole load.
                            _DatabaseSetter = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7728))
                        {
                            _ClientSetter = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7752))
                        {
                            m_ValSetter = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7796))
                        {
                            attrSetter = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7828))
                        {
                            _ListenerSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7866))
                        {
                            _ParamsSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7898))
                        {
                            _CustomerSetter = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7942))
                        {
                            interpreterSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(7974))
                        {
                            // This key is the only one whose value is converted by dS66jgq96m
                            // rather than by the three helpers below.
                            m_SpecificationSetter = dS66jgq96m(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8018))
                        {
                            _RegSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8042))
                        {
                            structSetter = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8078))
                        {
                            exceptionSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8096))
                        {
                            _CallbackSetter = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8126))
                        {
                            m_BaseSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8150))
                        {
                            m_IteratorSetter = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8186))
                        {
                            _ErrorSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8208))
                        {
                            m_ParserSetter = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8242))
                        {
                            _CollectionSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8258))
                        {
                            m_QueueSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8306))
                        {
                            m_SchemaSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8360))
                        {
                            m_TokenizerSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8386))
                        {
                            _ConfigSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8420))
                        {
                            m_InitializerSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8468))
                        {
                            m_ParameterSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8494))
                        {
                            printerSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8520))
                        {
                            m_ModelSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8558))
                        {
                            dicSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8604))
                        {
                            _TestsSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8640))
                        {
                            _ProcessSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8670))
                        {
                            _RecordSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8694))
                        {
                            m_InterceptorSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8734))
                        {
                            m_ConsumerSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8774))
                        {
                            identifierSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8818))
                        {
                            m_TemplateSetter = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8850))
                        {
                            m_ReponseSetter = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8888))
                        {
                            m_WrapperSetter = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8926))
                        {
                            _ProcSetter = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(8976))
                        {
                            accountResolver = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(9034))
                        {
                            _ManagerResolver = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(9082))
                        {
                            m_SetterResolver = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(9124))
                        {
                            m_StubResolver = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(9160))
                        {
                            _ListResolver = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(9212))
                        {
                            _ConfigurationResolver = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(9268))
                        {
                            m_AnnotationResolver = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(9320))
                        {
                            _ResolverResolver = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(9364))
                        {
                            m_FactoryResolver = ParseBool(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(9394))
                        {
                            _SerializerResolver = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(9438))
                        {
                            m_ClassResolver = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(9482))
                        {
                            mapperResolver = DecodeString(parts[i * 2 + 1]);
                        }
                        else if (key == ResourceStrings.LicenseUtil.iBev22u43(9508))
                        {
                            // The value is first decoded from Base64 and then split on '|' again
                            // into alternating keys and values, the same layout as the outer text.
                            string[] pairs = DecodeString(parts[i * 2 + 1]).Split(new char[] { '|' });
                            // As in the outer loop, an odd element count drops the last element.
                            for (int j = 0; j < pairs.Length / 2; j++)
                            {
                                // Before each key and value is added, every occurrence of
                                // iBev22u43(9538) in it is replaced with iBev22u43(4550).
                                _BroadcasterResolver.Add(
                                    pairs[j * 2].Replace(ResourceStrings.LicenseUtil.iBev22u43(9538), ResourceStrings.LicenseUtil.iBev22u43(4550)),
                                    pairs[j * 2 + 1].Replace(ResourceStrings.LicenseUtil.iBev22u43(9538), ResourceStrings.LicenseUtil.iBev22u43(4550)));
                            }
                        }
                    }
                    // This runs after the loop, so the result does not depend on the order of keys
                    // in the blob. If any of these six flags is true, _CollectionSetter ends up
                    // false even when the blob set it true. Because scalars are not reset, this
                    // includes flags left over from an earlier load.
                    if (_ParamsSetter || interpreterSetter || _RegSetter || exceptionSetter || m_BaseSetter || _ErrorSetter)
                    {
                        _CollectionSetter = false;
                    }
                    // When m_ImporterSetter is true, _TokenSetter takes the value of _OrderSetter,
                    // replacing whatever the token key supplied. It also runs after the loop, so
                    // key order does not matter.
                    if (m_ImporterSetter)
                    {
                        _TokenSetter = _OrderSetter;
                    }
                }
                catch
                {
                    // Returns false without rolling back, so fields assigned before the failing
                    // pair keep their new values.
                    return false;
                }
                // Reached only when every read, conversion and insertion above completed without
                // throwing.
                return true;
            }
            /// <summary>
            /// Returns true only for an exact, case-sensitive match with iBev22u43(4528). Null,
            /// empty or differently cased text returns false, and the method never throws.
            /// </summary>
            internal bool ParseBool(string value)
            {
                if (value == ResourceStrings.LicenseUtil.iBev22u43(4528)) { return true; }
                return false;
            }
            /// <summary>
            /// Convert.ToInt32 returns 0 for null, throws FormatException for non-numeric text and
            /// throws OverflowException outside the Int32 range. It parses with the current
            /// culture. Example: "42" gives 42.
            /// </summary>
            internal int ParseInt(string value) => Convert.ToInt32(value);
            /// <summary>
            /// Empty input returns "" without attempting Base64 decoding. Null input makes the
            /// Length check throw.
            /// </summary>
            internal string DecodeString(string value)
            {
                if (value.Length > 0)
                {
                    // Invalid Base64 throws FormatException here. When DecodeString is called from
                    // LoadSettings, the catch there turns that into a false result.
                    byte[] bytes = Convert.FromBase64String(value);
                    // The bytes are read as UTF-16 little-endian and leading and trailing
                    // whitespace is trimmed. Example: "QQBCAA==" decodes to bytes 41 00 42 00 and
                    // yields "AB".
                    return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
                }
                else
                {
                    return "";
                }
            }
        }
    }
}
