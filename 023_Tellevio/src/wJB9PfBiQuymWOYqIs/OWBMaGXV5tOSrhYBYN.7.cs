/*
 * Reads a binary license blob into the flag, number and text fields of the nested class, which are
 * declared outside this file. ParseLicenseData splits the blob into a length-prefixed signature
 * block and a UTF-16 payload. The payload is treated as alternating key and value strings
 * separated by '|'. Each recognised key is routed to ParseFlag, ParseNumber, DecodeText or
 * aNGiyoQo00, and the result is stored in its matching field. After the loop, two fixed rules
 * adjust fields that depend on each other, and the method reports success as a bool rather than
 * throwing.
 */
namespace wJB9PfBiQuymWOYqIs
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Text;
    using VahtKfGsUfT5ndRneX;

    internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
    {
        internal partial class UL74ma5H5OqpklK08X
        {
            /// <summary>
            /// Returns true only when the whole parse runs without an exception and at least one
            /// key that sets found was seen; any other outcome returns false. Fields are
            /// overwritten in place, not reset first. A key missing from the blob leaves its field
            /// at whatever an earlier call or initialiser set. A failure partway through leaves the
            /// fields written so far in their new state.
            /// </summary>
            internal bool ParseLicenseData(byte[] data)
            {
                try
                {
                    // Expected layout is a 4-byte little-endian Int32 length N, then N signature
                    // bytes, then the payload up to the end of the stream.
                    MemoryStream stream = new MemoryStream(data);
                    BinaryReader reader = new BinaryReader(stream);
                    stream.Position = 0;
                    // A negative prefix makes ReadBytes throw, which the catch turns into false. A
                    // prefix larger than the data yields a shorter array, because ReadBytes stops
                    // at end of stream.
                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                    // Payload length is the total minus the 4-byte prefix and the signature: for
                    // 100 bytes of data with N = 20 it reads 76 bytes. If the signature came back
                    // short, this count goes negative and throws.
                    byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
                    // Closing the reader also closes the underlying MemoryStream; both arrays are
                    // already read into memory.
                    reader.Close();
                    // Encoding.Unicode is UTF-16 little-endian, so each character takes two
                    // payload bytes.
                    string text = Encoding.Unicode.GetString(payload, 0, payload.Length);
                    // Only these two collections are emptied before parsing; every scalar field
                    // keeps its previous value unless its key appears below.
                    _ProcProxy.Clear();
                    _ParserMessage.Clear();
                    // Entries alternate key, value, key, value; the separator means neither a key
                    // nor a value in this layer can contain '|'.
                    string[] entries = text.Split('|');
                    // Set only by recognised keys that count as real license content, so a blob
                    // holding just unknown or non-counting keys is rejected at the check after the
                    // loop.
                    bool found = false;
                    // Integer division drops an unpaired trailing entry: "a|b|c" has three
                    // entries, giving one pair ("a", "b"), and "c" is ignored.
                    for (int i = 0; i < entries.Length / 2; i++)
                    {
                        string key = entries[i * 2];
                        string value = entries[i * 2 + 1];
                        if (key == null)
                        {
                            continue;
                        }
                        // Keys are matched with ordinal string equality against strings returned
                        // by KqT1ttjTA. An unrecognised key falls through every branch and is
                        // skipped. A key that occurs twice is processed twice, so the later value
                        // wins.
                        if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7796))
                        {
                            // ParseFlag yields true only for one exact value; any other text,
                            // including an empty value, stores false.
                            templateMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8148))
                        {
                            _PoolMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8318))
                        {
                            _ImporterMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8398))
                        {
                            // DecodeText turns an empty value into an empty string and throws on
                            // text that is not valid Base64, which fails the whole parse.
                            m_CodeMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8482))
                        {
                            _GlobalMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8566))
                        {
                            m_ResolverMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8606))
                        {
                            helperMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8628))
                        {
                            _ProxyMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8694))
                        {
                            messageMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8510))
                        {
                            m_PropertyMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8876))
                        {
                            // This branch and the ones for errorMessage, authenticationMessage,
                            // strategyMessage, m_ClassMessage, listMessage and _ComparatorMessage
                            // store their value but leave found unchanged.
                            modelMessage = ParseFlag(value);
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8886))
                        {
                            errorMessage = ParseFlag(value);
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8906))
                        {
                            authenticationMessage = ParseFlag(value);
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8918))
                        {
                            strategyMessage = ParseFlag(value);
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8926))
                        {
                            managerMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8720))
                        {
                            m_InstanceMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8746))
                        {
                            _SetterMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8896))
                        {
                            m_ClassMessage = ParseFlag(value);
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8650))
                        {
                            _UtilsMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8538))
                        {
                            requestMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8586))
                        {
                            listMessage = ParseFlag(value);
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9046))
                        {
                            _DescriptorMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8182))
                        {
                            m_ProccesorMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8216))
                        {
                            // ParseNumber throws on non-numeric text or on values outside the
                            // Int32 range, and the catch turns that into a false result.
                            _PublisherMessage = ParseNumber(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8950))
                        {
                            m_ContainerMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7840))
                        {
                            _BroadcasterMessage = ParseNumber(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9196))
                        {
                            workerMessage = ParseNumber(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9324))
                        {
                            identifierMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9228))
                        {
                            m_TokenMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7884))
                        {
                            clientMessage = ParseNumber(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9260))
                        {
                            _TaskMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7928))
                        {
                            // The result of aNGiyoQo00 goes into observerMessage; any exception it
                            // throws is caught by the surrounding catch.
                            observerMessage = aNGiyoQo00(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8974))
                        {
                            m_PolicyMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9476))
                        {
                            mockMessage = ParseNumber(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9620))
                        {
                            _TestMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9076))
                        {
                            m_FilterMessage = ParseNumber(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8998))
                        {
                            m_RoleMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9512))
                        {
                            _ServerMessage = ParseNumber(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8672))
                        {
                            m_ItemMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8250))
                        {
                            _InterpreterMessage = ParseNumber(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9638))
                        {
                            // This value can be overridden after the loop: if any of the six flags
                            // tested there is true, it is forced to false whatever the data says.
                            _ComparatorMessage = ParseFlag(value);
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9654))
                        {
                            m_IssuerMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9798))
                        {
                            customerMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8772))
                        {
                            serializerMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8284))
                        {
                            m_FactoryMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9702))
                        {
                            _ThreadMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8798))
                        {
                            _ValueMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8824))
                        {
                            printerMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9362))
                        {
                            _AttrMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9852))
                        {
                            m_IteratorMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9548))
                        {
                            m_ProducerMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9106))
                        {
                            singletonMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9022))
                        {
                            m_ConfigurationMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9898))
                        {
                            m_InterceptorMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9938))
                        {
                            _DicMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7972))
                        {
                            _StateMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9292))
                        {
                            m_AttributeMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9400))
                        {
                            ruleMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9438))
                        {
                            _VisitorMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9978))
                        {
                            invocationMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10028))
                        {
                            m_ListenerMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9750))
                        {
                            _AlgoMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8440))
                        {
                            wrapperMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9584))
                        {
                            tokenizerMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10086))
                        {
                            _RegMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10190))
                        {
                            _MappingMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10138))
                        {
                            registryMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8016))
                        {
                            configMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9136))
                        {
                            _StructMessage = ParseFlag(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8060))
                        {
                            _EventMessage = ParseNumber(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8104))
                        {
                            mapMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8850))
                        {
                            m_ReponseMessage = DecodeText(value);
                            found = true;
                        }
                        else if (key == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9166))
                        {
                            // found is set before decoding, but a decode error still throws out of
                            // the method, so the true return is never reached.
                            found = true;
                            // The value is a second, Base64-encoded layer that holds its own
                            // '|'-separated key/value list.
                            string[] pairs = DecodeText(value).Split('|');
                            // As in the outer loop, an odd trailing element is dropped: a decoded
                            // "k1|v1|k2" adds only the pair k1 and v1.
                            for (int j = 0; j < pairs.Length / 2; j++)
                            {
                                // The same substitution is applied to both key and value, so the
                                // encoded text can stand in for a character the '|' format cannot
                                // carry. If Add rejects a duplicate key, the exception ends the
                                // parse with false.
                                _ParserMessage.Add(pairs[j * 2].Replace(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10246), Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5178)), pairs[j * 2 + 1].Replace(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10246), Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5178)));
                            }
                        }
                    }
                    // Reached only after every pair has been processed, so the rule is that at
                    // least one counting key appears somewhere in the blob.
                    if (!found)
                    {
                        return false;
                    }
                    // Runs after the loop so that the override holds no matter where these keys
                    // sit in the payload relative to the _ComparatorMessage key.
                    if (m_TokenMessage || _TaskMessage || m_PolicyMessage || _TestMessage || m_RoleMessage || m_ItemMessage)
                    {
                        _ComparatorMessage = false;
                    }
                    // Copying after the loop makes _GlobalMessage win over the decoded
                    // m_CodeMessage value whichever key came first. If the data has no
                    // _GlobalMessage key, the copy uses that field's previous value.
                    if (m_ResolverMessage)
                    {
                        m_CodeMessage = _GlobalMessage;
                    }
                }
                catch
                {
                    // Every exception in reading, decoding or converting ends here as false.
                    // Fields assigned before the failure are not rolled back, and the two
                    // collections stay cleared or partly refilled.
                    return false;
                }
                // Reached only when the loop completed and found was set.
                return true;
            }

            /// <summary>
            /// Compares against a single fixed string with ordinal equality, so a difference in
            /// case or extra whitespace gives false, and a null value gives false rather than
            /// throwing.
            /// </summary>
            internal bool ParseFlag(string value)
            {
                if (value == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(668))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Convert.ToInt32 returns 0 for null, and throws FormatException for text that is not
            /// an integer and OverflowException for values outside the Int32 range.
            /// </summary>
            internal int ParseNumber(string value)
            {
                return Convert.ToInt32(value);
            }

            /// <summary>
            /// Turns a Base64 value into a UTF-16 string with surrounding whitespace removed. An
            /// empty value returns an empty string without decoding, and a null value throws when
            /// its Length is read.
            /// </summary>
            internal string DecodeText(string value)
            {
                // Skipping the decode keeps an empty field from reaching the decoder, so an empty
                // value stores "" instead of going through Base64 decoding.
                if (value.Length != 0)
                {
                    // Throws FormatException for text that is not valid Base64, for example a
                    // length that is not a multiple of four after whitespace is ignored.
                    byte[] bytes = Convert.FromBase64String(value);
                    // Decodes as UTF-16, so eight decoded bytes give four characters. Trim removes
                    // leading and trailing whitespace and leaves inner spacing untouched.
                    return Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
                }
                // The empty case returns the literal "" so callers never receive null from this
                // method.
                return "";
            }
        }
    }
}
