/*
 * Turns a byte buffer into a set of class-level settings and reports success as a bool. The buffer
 * starts with a little-endian Int32 length, then a block of that many bytes that is skipped, then
 * UTF-16 text. LoadLicense splits that text on '|' into key/value pairs and matches each key
 * against strings from the lookup helper. ParseBool, ParseInt, DecodeString and ParseDate convert
 * each value according to its key, and a few rules between values are applied once every pair has
 * been read. Any exception thrown by these helpers makes LoadLicense return false.
 */
using System;
using System.ComponentModel;
using System.IO;
#pragma warning disable


namespace wJB9PfBiQuymWOYqIs
{
    internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
    {
        internal partial class UL74ma5H5OqpklK08X
        {
            /// <summary>
            /// Returns true only if the buffer is read, the text parses without an exception, and
            /// at least one key from the flagging set appears. Values assigned before a failure are
            /// not rolled back, so a false result can leave some class-level values changed and the
            /// invocation collection partly filled. Values for keys that are absent from the text
            /// keep whatever they held before this call.
            /// </summary>
            internal bool LoadLicense(byte[] p_LicenseVisitor)
            {
                // The outer try covers reading the binary layout, and the inner try covers parsing
                // the text. Both return false, so a caller cannot tell which stage failed.
                try
                {
                    // A null buffer makes the MemoryStream constructor throw, and the outer catch
                    // turns that into false.
                    MemoryStream _CacheVisitor = new MemoryStream(p_LicenseVisitor);
                    BinaryReader reader = new BinaryReader(_CacheVisitor);
                    _CacheVisitor.Position = 0;
                    // BinaryReader reads the Int32 prefix as little-endian. A buffer shorter than
                    // four bytes throws EndOfStreamException here, and a negative prefix makes
                    // ReadBytes throw. A prefix larger than the remaining bytes reads whatever is
                    // left, without throwing.
                    byte[] _VisitorProcessor = reader.ReadBytes(reader.ReadInt32());
                    // The text length is whatever follows the prefix and the skipped block. For
                    // example, a 110-byte buffer with prefix 6 gives 110 - 4 - 6 = 100 bytes,
                    // which is 50 UTF-16 characters. If the prefix overran the buffer, the block
                    // took every remaining byte, so this count is 0 and the text comes out empty.
                    byte[] byLicense = reader.ReadBytes((int)(_CacheVisitor.Length - 4 - _VisitorProcessor.Length));
                    // Closing the reader also closes the MemoryStream, so every read must happen
                    // before this line.
                    reader.Close();
                    // Encoding.Unicode is UTF-16 little-endian, so the text must have been written
                    // with the same encoding for the keys to match.
                    string license = System.Text.Encoding.Unicode.GetString(byLicense, 0, byLicense.Length);
                    try
                    {
                        // Only these two collections are reset on each load. All the scalar values
                        // are simply overwritten when their key appears.
                        errorComposer.Clear();
                        _InvocationParameter.Clear();
                        // Keys sit at even indexes and values at the odd index right after them. A
                        // value therefore cannot hold a raw '|'; string values travel as Base64,
                        // whose alphabet has no '|'.
                        string[] parts = license.Split('|');
                        // Set by most recognised keys. The keys at 15550, 15560, 15580, 15592,
                        // 15570, 15260 and 16312 assign their values without setting it, so text
                        // holding only those keys is rejected.
                        bool iterationParameter = false;
                        // Integer division drops an unpaired trailing element. For example,
                        // "a|b|c" has 3 parts, which gives 1 pair, and "c" is ignored. Empty text
                        // gives a single empty part and no pairs.
                        for (int i = 0; i < parts.Length / 2; i++)
                        {
                            // Keys that match no branch are ignored without error. When a key
                            // appears twice, the later value wins because each branch assigns
                            // directly.
                            string key = parts[i * 2];
                            // Keys are compared with string ==, which is ordinal and
                            // case-sensitive, against the string the lookup helper returns for
                            // each fixed argument. The first matching branch in this chain wins.
                            if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14470))
                            {
                                m_AdvisorComposer = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14822))
                            {
                                _ProcComposer = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14992))
                            {
                                m_ValParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15072))
                            {
                                m_ComposerParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15156))
                            {
                                parameterParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15240))
                            {
                                m_DatabaseParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15280))
                            {
                                m_ClassComposer = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15302))
                            {
                                _VisitorComposer = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15368))
                            {
                                interceptorComposer = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15184))
                            {
                                _SingletonParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15550))
                            {
                                // This key, like the others here that leave iterationParameter
                                // unchanged, can be set but cannot by itself make the load
                                // succeed.
                                predicateParameter = ParseBool(parts[i * 2 + 1]);
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15560))
                            {
                                _MapperParameter = ParseBool(parts[i * 2 + 1]);
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15580))
                            {
                                _PageParameter = ParseBool(parts[i * 2 + 1]);
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15592))
                            {
                                m_PropertyParameter = ParseBool(parts[i * 2 + 1]);
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15600))
                            {
                                m_InstanceParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15394))
                            {
                                attributeParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15420))
                            {
                                m_CodeParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15570))
                            {
                                publisherParameter = ParseBool(parts[i * 2 + 1]);
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15324))
                            {
                                helperParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15212))
                            {
                                containerParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15260))
                            {
                                m_ExporterParameter = ParseBool(parts[i * 2 + 1]);
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15720))
                            {
                                configurationParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14856))
                            {
                                _IdentifierParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14890))
                            {
                                // ParseInt throws FormatException on empty or non-numeric text,
                                // and the inner catch turns that into a false result.
                                m_ItemParameter = ParseInt(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15624))
                            {
                                m_ParamParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14514))
                            {
                                m_RecordParameter = ParseInt(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15870))
                            {
                                _AccountParameter = ParseInt(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15998))
                            {
                                collectionParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15902))
                            {
                                m_CallbackParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14558))
                            {
                                m_DefinitionParameter = ParseInt(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15934))
                            {
                                m_FactoryParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14602))
                            {
                                // The only date value. ParseDate throws on a value shorter than 8
                                // characters, or on one with 9 to 11 characters, which fails the
                                // whole load.
                                m_WorkerParameter = ParseDate(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15648))
                            {
                                m_WriterParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16150))
                            {
                                m_RuleParameter = ParseInt(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16294))
                            {
                                m_MapParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15750))
                            {
                                modelParameter = ParseInt(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15672))
                            {
                                m_DispatcherParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16186))
                            {
                                prototypeParameter = ParseInt(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15346))
                            {
                                utilsParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14924))
                            {
                                _StatusParameter = ParseInt(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16312))
                            {
                                _InfoParameter = ParseBool(parts[i * 2 + 1]);
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16328))
                            {
                                m_AnnotationParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16472))
                            {
                                configParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15446))
                            {
                                m_StrategyParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14958))
                            {
                                _GlobalParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16376))
                            {
                                m_AdapterParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15472))
                            {
                                taskParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15498))
                            {
                                _MappingParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16036))
                            {
                                _TokenizerParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16526))
                            {
                                _IssuerParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16222))
                            {
                                _ExpressionParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15780))
                            {
                                m_TagParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15696))
                            {
                                authenticationParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16572))
                            {
                                m_ResolverParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16612))
                            {
                                _ProccesorParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14646))
                            {
                                _ComparatorParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15966))
                            {
                                m_SchemaParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16074))
                            {
                                _ProductParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16112))
                            {
                                clientParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16652))
                            {
                                roleParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16702))
                            {
                                _TemplateParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16424))
                            {
                                _AlgoParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15114))
                            {
                                m_FieldParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16258))
                            {
                                m_CustomerParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16760))
                            {
                                systemParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16864))
                            {
                                _ObserverParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16812))
                            {
                                queueParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14690))
                            {
                                m_ContextParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15810))
                            {
                                proxyParameter = ParseBool(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14734))
                            {
                                _MerchantParameter = ParseInt(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(14778))
                            {
                                _GetterParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15524))
                            {
                                exceptionParameter = DecodeString(parts[i * 2 + 1]);
                                iterationParameter = true;
                            }
                            else if (key == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(15840))
                            {
                                // The flag is set before decoding, but a Base64 error on the next
                                // line still makes the load return false through the catch.
                                iterationParameter = true;
                                // The Base64 value decodes to UTF-16 text that has its own
                                // '|'-separated pairs, so this nested list can sit inside a single
                                // outer value.
                                string[] invocationParameter = DecodeString(parts[i * 2 + 1]).Split('|');
                                // An unpaired trailing element in the nested list is dropped, just
                                // as in the outer loop.
                                for (int j = 0; j < invocationParameter.Length / 2; j++)
                                {
                                    // In both the key and the value, each occurrence of one lookup
                                    // string is replaced with another before the pair is stored.
                                    // Whether a repeated key throws depends on the Add of the
                                    // collection's type, and any exception ends the load as false.
                                    _InvocationParameter.Add(invocationParameter[j * 2].Replace(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16920), VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11852)), invocationParameter[j * 2 + 1].Replace(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16920), VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11852)));
                                }
                            }
                        }
                        // Checked only after every pair has been read, so the position of a
                        // flagging key in the text does not matter.
                        if (!iterationParameter)
                        {
                            return false;
                        }
                        // These rules run after the loop so that they hold no matter what order
                        // the keys arrive in. If any one of the six flags is true, _InfoParameter
                        // ends up false even when the text set it true.
                        if (m_CallbackParameter || m_FactoryParameter || m_WriterParameter || m_MapParameter || m_DispatcherParameter || utilsParameter)
                        {
                            _InfoParameter = false;
                        }
                        // When this flag is on, m_ComposerParameter takes the decoded value from
                        // the key at 15156. If that key was absent, it gets the value left over
                        // from before.
                        if (m_DatabaseParameter)
                        {
                            m_ComposerParameter = parameterParameter;
                        }
                    }
                    catch
                    {
                        // Catches conversion errors from the helpers, such as bad Base64,
                        // non-numeric integers or malformed dates. Values assigned before the
                        // error keep their new contents.
                        return false;
                    }
                }
                catch
                {
                    // Catches failures while reading the binary layout, such as a null buffer, a
                    // buffer too short for the prefix, or a negative length.
                    return false;
                }
                // Reached only when both stages finish and at least one flagging key was present.
                return true;
            }
            /// <summary>
            /// Returns true only for an exact, case-sensitive match with the lookup string. Any
            /// other text, including empty text, gives false and never throws. A null argument also
            /// gives false, because == handles null.
            /// </summary>
            internal bool ParseBool(string p)
            {
                if (p == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6050))
                {
                    return true;
                }
                return false;
            }
            /// <summary>
            /// Convert.ToInt32(string) returns 0 for null and throws on empty, non-numeric or
            /// out-of-range text, so that last group fails the load.
            /// </summary>
            internal int ParseInt(string p)
            {
                return Convert.ToInt32(p);
            }
            /// <summary>
            /// An empty value gives an empty string without decoding, so an empty field is allowed
            /// where Base64 is expected. A null argument throws on the Length check.
            /// </summary>
            internal string DecodeString(string p)
            {
                if (p.Length != 0)
                {
                    // Invalid Base64 throws FormatException, which propagates to LoadLicense.
                    byte[] buffer = Convert.FromBase64String(p);
                    // Decodes UTF-16 to match the encoding of the outer text, then trims
                    // surrounding whitespace, so padded values compare equal to unpadded ones.
                    return System.Text.Encoding.Unicode.GetString(buffer, 0, buffer.Length).Trim();
                }
                return "";
            }
            /// <summary>
            /// Reads a fixed-position date: characters 0-3 are the year, 4-5 the month and 6-7 the
            /// day. Characters 8-9 (hour) and 10-11 (minute) are read only when the string is
            /// longer than 8. Seconds are always 0.
            /// </summary>
            internal DateTime ParseDate(string p)
            {
                // Substring throws ArgumentOutOfRangeException if the string is shorter than 8
                // characters.
                string y = p.Substring(0, 4);
                string M = p.Substring(4, 2);
                string d = p.Substring(6, 2);
                // These defaults from the lookup helper are used only for an 8-character,
                // date-only value. They must convert to a valid hour and minute, or the DateTime
                // constructor throws.
                string h = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11836);
                string m = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6050);
                // Any length over 8 is treated as carrying a time, so a 9- to 11-character value
                // throws in the next two Substring calls.
                if (p.Length > 8)
                {
                    h = p.Substring(8, 2);
                    m = p.Substring(10, 2);
                }
                // The suffix check is separate from the position-based parsing above. A suffix
                // that comes after the 12 digits of date and time does not change which digits are
                // read.
                if (p.EndsWith(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11842)))
                {
                    // With the suffix, the parts are taken as UTC and converted to the machine's
                    // local time. The result therefore depends on the local time zone, including
                    // daylight saving.
                    return new DateTime(Convert.ToInt32(y), Convert.ToInt32(M), Convert.ToInt32(d), Convert.ToInt32(h), Convert.ToInt32(m), 0, DateTimeKind.Utc).ToLocalTime();
                }
                // Without the suffix, the DateTime has DateTimeKind.Unspecified and the parts are
                // kept as written, with no time zone conversion. Out-of-range parts, such as month
                // 13, throw.
                return new DateTime(Convert.ToInt32(y), Convert.ToInt32(M), Convert.ToInt32(d), Convert.ToInt32(h), Convert.ToInt32(m), 0);
            }
        }
    }
}
