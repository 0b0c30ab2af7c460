using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using Helpers;

namespace LicenseKeys
{
    internal partial class LicenseManager2 : LicenseProvider
    {
        internal partial class LicenseSettings
        {
            /// <summary>
            /// Parses a settings blob into this object's fields and tables. Returns false on any
            /// exception, including a bad length prefix, bad base64 or a bad number.
            /// </summary>
            internal Boolean LoadSettings(byte[] data)
            {
                // Fields and table entries assigned before a failure keep their new values, so a
                // false result can leave this object partly updated.
                try
                {
                    MemoryStream stream = new MemoryStream(data);
                    BinaryReader reader = new BinaryReader(stream);
                    stream.Position = 0;
                    // The first four bytes are a little-endian Int32 giving the header length. The
                    // header bytes are read only so the reader moves past them to the payload.
                    byte[] header = reader.ReadBytes(reader.ReadInt32());
                    // The payload is everything after the prefix and header. For example, a
                    // 100-byte blob with a prefix of 10 leaves 100 - 4 - 10 = 86 payload bytes. A
                    // prefix larger than the data makes this count negative, and ReadBytes then
                    // throws, so the load returns false.
                    byte[] payload = reader.ReadBytes((Int32)(stream.Length - 4 - header.Length));
                    // Closing the reader also closes the stream. Both byte arrays have already
                    // been read, so nothing further needs the stream.
                    reader.Close();
                    // Encoding.Unicode decodes the payload as UTF-16 little-endian, two bytes per
                    // character.
                    String text = Encoding.Unicode.GetString(payload, 0, payload.Length);
                    // Both tables are emptied before parsing so entries from a previous successful
                    // load do not carry over. The fields are not reset, so keys missing from this
                    // blob keep their earlier values.
                    _InterpreterProccesor.Clear();
                    _SingletonRecord.Clear();
                    // Text values arrive base64-encoded because the base64 alphabet has no '|', so
                    // only the separators split the text. Keys and flag or number values must not
                    // contain '|' themselves.
                    String[] parts = text.Split('|');
                    // Entries are read as key/value pairs. An odd trailing element has no value
                    // and is ignored; for example, "a|1|b" yields one pair. Unknown keys are
                    // skipped. A repeated key overwrites the earlier value.
                    for (Int32 i = 0; i < parts.Length / 2; i++)
                    {
                        String key = parts[i * 2];
                        String entry = parts[i * 2 + 1];
                        // Keys are matched with ordinal, case-sensitive string equality.
                        if (key == AssemblyHelpers.iBev22u43(7168))
                        {
                            _ErrorProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7212))
                        {
                            prototypeProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7246))
                        {
                            _SystemProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7288))
                        {
                            m_TemplateProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7316))
                        {
                            m_HelperProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7336))
                        {
                            m_AttrProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7358))
                        {
                            itemProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7380))
                        {
                            _ResolverProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7406))
                        {
                            _AdvisorProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7434))
                        {
                            m_OrderProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7444))
                        {
                            _ExpressionProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7454))
                        {
                            databaseProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7466))
                        {
                            importerProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7474))
                        {
                            _ConsumerProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7498))
                        {
                            m_AuthenticationProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7524))
                        {
                            merchantProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7550))
                        {
                            _WriterProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7560))
                        {
                            broadcasterProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7582))
                        {
                            _RegProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7610))
                        {
                            m_ContextProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7630))
                        {
                            _MappingProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7660))
                        {
                            workerProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7694))
                        {
                            m_AttributeProccesor = ParseInt(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7728))
                        {
                            m_StatusProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7752))
                        {
                            m_TestProccesor = ParseInt(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7796))
                        {
                            _ParserProccesor = ParseInt(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7828))
                        {
                            _RequestProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7866))
                        {
                            _EventProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7898))
                        {
                            _CodeProccesor = ParseInt(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7942))
                        {
                            _TagProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(7974))
                        {
                            serviceProccesor = dS66jgq96m(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8018))
                        {
                            _CandidateProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8042))
                        {
                            m_ConfigProccesor = ParseInt(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8078))
                        {
                            _InfoProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8096))
                        {
                            m_UtilsProccesor = ParseInt(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8126))
                        {
                            _BaseProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8150))
                        {
                            m_IssuerProccesor = ParseInt(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8186))
                        {
                            dicProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8208))
                        {
                            _StubProccesor = ParseInt(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8242))
                        {
                            _IndexerProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8258))
                        {
                            m_MapperProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8306))
                        {
                            m_RuleProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8360))
                        {
                            m_PropertyProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8386))
                        {
                            _ConnectionProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8420))
                        {
                            m_ManagerProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8468))
                        {
                            collectionProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8494))
                        {
                            queueProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8520))
                        {
                            listProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8558))
                        {
                            _StateProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8604))
                        {
                            _RepositoryProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8640))
                        {
                            _ReponseProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8670))
                        {
                            classProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8694))
                        {
                            _VisitorProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8734))
                        {
                            _DispatcherProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8774))
                        {
                            m_ValueProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8818))
                        {
                            m_TokenizerProccesor = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8850))
                        {
                            listenerProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8888))
                        {
                            _GlobalProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8926))
                        {
                            paramsProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(8976))
                        {
                            _ProducerProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(9034))
                        {
                            definitionProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(9082))
                        {
                            threadProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(9124))
                        {
                            m_MethodProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(9160))
                        {
                            _ProcProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(9212))
                        {
                            m_ContainerRecord = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(9268))
                        {
                            getterRecord = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(9320))
                        {
                            schemaProccesor = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(9364))
                        {
                            _ProccesorRecord = ParseBool(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(9394))
                        {
                            _RecordRecord = ParseInt(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(9438))
                        {
                            _RoleRecord = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(9482))
                        {
                            m_ObjectRecord = DecodeBase64Text(entry);
                        }
                        else if (key == AssemblyHelpers.iBev22u43(9508))
                        {
                            // This value is itself a base64-encoded, '|'-separated list of pairs
                            // for the attribute table, with the same odd-element rule as the outer
                            // list.
                            String[] pairs = DecodeBase64Text(entry).Split('|');
                            for (Int32 j = 0; j < pairs.Length / 2; j++)
                            {
                                // The same substitution is applied to both key and value before
                                // they are stored. Any exception thrown by Add fails the whole
                                // load.
                                _SingletonRecord.Add((System.Object)pairs[j * 2].Replace(AssemblyHelpers.iBev22u43(9538), AssemblyHelpers.iBev22u43(4550)), (System.Object)pairs[j * 2 + 1].Replace(AssemblyHelpers.iBev22u43(9538), AssemblyHelpers.iBev22u43(4550)));
                            }
                        }
                    }
                    // This runs after the loop, so the override wins wherever these keys appear in
                    // the blob. If any of these flags is set, _IndexerProccesor ends up false even
                    // when the blob set it true.
                    if (_EventProccesor || _TagProccesor || _CandidateProccesor || _InfoProccesor || _BaseProccesor || dicProccesor)
                    {
                        _IndexerProccesor = false;
                    }
                    // This also runs after the loop, so it does not depend on key order. If the
                    // blob lacks the m_TemplateProccesor key, the copied value is whatever that
                    // field already held, for example from an earlier load.
                    if (m_HelperProccesor)
                    {
                        _SystemProccesor = m_TemplateProccesor;
                    }
                }
                catch
                {
                    return false;
                }
                return true;
            }
            /// <summary>
            /// A flag is true only for an exact, case-sensitive match of one fixed string. Any
            /// other text, including an empty string, yields false and never throws.
            /// </summary>
            internal Boolean ParseBool(String value)
            {
                if (value == AssemblyHelpers.iBev22u43(4528))
                {
                    return true;
                }
                return false;
            }
            /// <summary>
            /// Convert.ToInt32 uses the current culture. It throws FormatException for empty or
            /// non-numeric text and OverflowException outside the Int32 range; LoadSettings turns
            /// either into a false result.
            /// </summary>
            internal Int32 ParseInt(String value)
            {
                return Convert.ToInt32(value);
            }
            /// <summary>
            /// An empty value returns an empty string without decoding. Otherwise the text must be
            /// valid base64 or FormatException is thrown.
            /// </summary>
            internal String DecodeBase64Text(String value)
            {
                if (value.Length != 0)
                {
                    Byte[] bytes = System.Convert.FromBase64String(value);
                    // The decoded bytes are read as UTF-16 little-endian, and leading and trailing
                    // whitespace is removed from the result.
                    return Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
                }
                return "";
            }
        }
    }
}
