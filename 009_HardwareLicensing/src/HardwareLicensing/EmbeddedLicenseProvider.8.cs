/*
 * Turns a length-prefixed binary blob into the settings fields of the nested reader.
 * TryLoadSettings sets aside a prefixed block and decodes the rest as UTF-16 text of '|'-separated
 * key/value pairs. It matches each key against entries from LookupStrings.StringTable, converts
 * the value with ParseBool, ParseInt, DecodeBase64 or ParseDate, and stores it in a field shared
 * with the rest of the partial class. One key carries a nested Base64 list of pairs that fills
 * databaseCallback, and after all pairs are read two rules adjust the stored values. Fields are
 * assigned as pairs are read, so a false result can still leave some of them changed.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace HardwareLicensing
{
    internal partial class EmbeddedLicenseProvider : System.ComponentModel.LicenseProvider
    {
        internal partial class ConfigBlobReader
        {
            /// <summary>
            /// Returns true only when the blob parses without an exception and at least one key
            /// that counts toward success was found. Fields not named in the blob keep their
            /// earlier values. Layout: a 4-byte Int32 count N, then N bytes that are read and set
            /// aside, then the remaining bytes as UTF-16 text. For a 30-byte blob with N = 6, the
            /// text is the last 30 - 4 - 6 = 20 bytes, which is 10 characters.
            /// </summary>
            internal bool TryLoadSettings(byte[] l)
            {
                try
                {
                    // The stream wraps the caller's array; a null array makes the MemoryStream
                    // constructor throw, and the catch turns that into false.
                    MemoryStream u = new MemoryStream(l);
                    BinaryReader fl = new BinaryReader(u);
                    // Reading starts at the first byte, where the Int32 count sits.
                    u.Position = 0;
                    // BinaryReader reads the count little-endian. Fewer than four bytes gives an
                    // EndOfStreamException, and a negative count makes ReadBytes throw; both end
                    // in false. A count larger than what remains just returns the shorter tail.
                    byte[] ac = fl.ReadBytes(fl.ReadInt32());
                    // The text length is derived from the stream size rather than stored. When the
                    // count exceeded the tail, ac already holds every remaining byte and this
                    // reads zero bytes, so the text is empty, no pairs are found and the call
                    // returns false.
                    byte[] @as = fl.ReadBytes((int)(u.Length - 4 - ac.Length));
                    // Closing the reader also closes the MemoryStream; both byte arrays were
                    // already copied out by ReadBytes.
                    fl.Close();
                    // Encoding.Unicode is UTF-16 little-endian, two bytes per character.
                    string vb = Encoding.Unicode.GetString(@as, 0, @as.Length);
                    // Both collections are emptied before any pair is examined, so entries from an
                    // earlier load never mix with the new ones, even if this call later returns
                    // false. A failure before this point leaves them as they were.
                    _ConfigRegistry.Clear();
                    databaseCallback.Clear();
                    // Keys and values share the '|' separator, so a raw value cannot contain '|'.
                    // Base64 text never contains '|', so the decoded fields are not split by it.
                    string[] fm = vb.Split('|');
                    // Set only by keys that count toward success; some keys store their value
                    // without setting it and so cannot make the call succeed on their own.
                    bool @do = false;
                    // Integer division drops a trailing unpaired element: "a|b|c" gives 3 parts
                    // and one pair, and "c" is ignored. An empty text gives one empty part and no
                    // pairs.
                    for (int fd = 0; fd < fm.Length / 2; fd++)
                    {
                        // Pair fd uses parts 2*fd as the key and 2*fd+1 as its value.
                        string fg = fm[fd * 2];

                        // Keys are compared with string ==, which is ordinal and case-sensitive.
                        // Each branch stores into one field, and a key that matches nothing is
                        // skipped silently. A key repeated in the blob is processed each time, so
                        // the last value wins.
                        if (fg == LookupStrings.StringTable.LookupString(10044))
                        {
                            // ParseBool yields false for any value other than its one accepted
                            // string, so an unexpected value clears the flag instead of failing
                            // the load.
                            m_TagRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10396))
                        {
                            customerRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10566))
                        {
                            _VisitorRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10646))
                        {
                            // An empty value stores "" rather than throwing, and malformed Base64
                            // throws FormatException so the load returns false. After the loop
                            // this field may be overwritten from m_AccountRegistry.
                            messageRegistry = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10730))
                        {
                            m_AccountRegistry = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10814))
                        {
                            _ClassRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10854))
                        {
                            m_MockRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10876))
                        {
                            m_InstanceRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10942))
                        {
                            m_IteratorRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10758))
                        {
                            _FactoryRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11124))
                        {
                            // This branch stores the value without marking the load as successful.
                            // The same holds for _ListenerRegistry, processRegistry,
                            // _PrinterRegistry, _PolicyRegistry, facadeRegistry and
                            // m_BaseCallback.
                            queueRegistry = ParseBool(fm[fd * 2 + 1]);
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11134))
                        {
                            _ListenerRegistry = ParseBool(fm[fd * 2 + 1]);
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11154))
                        {
                            processRegistry = ParseBool(fm[fd * 2 + 1]);
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11166))
                        {
                            _PrinterRegistry = ParseBool(fm[fd * 2 + 1]);
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11174))
                        {
                            reponseRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10968))
                        {
                            m_CreatorRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10994))
                        {
                            exporterRegistry = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11144))
                        {
                            _PolicyRegistry = ParseBool(fm[fd * 2+ 1]);
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10898))
                        {
                            errorRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10786))
                        {
                            systemRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10834))
                        {
                            facadeRegistry = ParseBool(fm[fd * 2 + 1]);
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11294))
                        {
                            prototypeRegistry = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10430))
                        {
                            _WatcherRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10464))
                        {
                            // Non-numeric or out-of-range text makes ParseInt throw, which aborts
                            // the whole load; fields set by earlier pairs keep their new values.
                            m_ThreadRegistry = ParseInt(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11198))
                        {
                            m_CollectionRegistry = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10088))
                        {
                            m_StubRegistry = ParseInt(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11444))
                        {
                            _ReaderRegistry = ParseInt(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11572))
                        {
                            m_ExpressionRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11476))
                        {
                            _ProcRegistry = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10132))
                        {
                            initializerCallback = ParseInt(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11508))
                        {
                            _TokenizerCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10176))
                        {
                            // Any exception ParseDate raises is caught below and ends the load
                            // with false.
                            _RegistryCallback = ParseDate(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11222))
                        {
                            m_CallbackCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11724))
                        {
                            _EventCallback = ParseInt(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11868))
                        {
                            _AttrCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11324))
                        {
                            _GlobalCallback = ParseInt(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11246))
                        {
                            recordCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11760))
                        {
                            m_ManagerCallback = ParseInt(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10920))
                        {
                            methodCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10498))
                        {
                            _PredicateCallback = ParseInt(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11886))
                        {
                            // The value stored here can be overridden after the loop: if any of
                            // six other flags ends up true, m_BaseCallback is forced to false
                            // whatever the blob said.
                            m_BaseCallback = ParseBool(fm[fd * 2 + 1]);
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11902))
                        {
                            setterCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(12046))
                        {
                            _AuthenticationCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11020))
                        {
                            orderCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10532))
                        {
                            m_StatusCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11950))
                        {
                            m_WriterCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11046))
                        {
                            _RefCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11072))
                        {
                            m_AlgoCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11610))
                        {
                            _ServiceCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(12100))
                        {
                            m_ProccesorCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11796))
                        {
                            _RegCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11354))
                        {
                            _ServerCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11270))
                        {
                            _ParamCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(12146))
                        {
                            pageCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(12186))
                        {
                            m_DefinitionCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10220))
                        {
                            m_ProductCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11540))
                        {
                            proxyCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11648))
                        {
                            _TokenCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11686))
                        {
                            m_InterpreterCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(12226))
                        {
                            m_BridgeCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(12276))
                        {
                            m_ObserverCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11998))
                        {
                            _ObjectCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10688))
                        {
                            comparatorCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11832))
                        {
                            advisorCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(12334))
                        {
                            m_IndexerCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(12438))
                        {
                            stateCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(12386))
                        {
                            m_AdapterCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10264))
                        {
                            m_InfoCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11384))
                        {
                            testsCallback = ParseBool(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10308))
                        {
                            _UtilsCallback = ParseInt(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(10352))
                        {
                            m_StrategyCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11098))
                        {
                            mapCallback = DecodeBase64(fm[fd * 2 + 1]);
                            @do = true;
                        }
                        else if (fg == LookupStrings.StringTable.LookupString(11414))
                        {
                            // Success is marked before decoding, but an exception while decoding
                            // or adding still leads to false through the catch.
                            @do = true;
                            // The value is itself Base64 UTF-16 text of '|'-separated pairs, split
                            // the same way as the outer text, so an odd trailing element is
                            // dropped here too.
                            string[] ff = DecodeBase64(fm[fd * 2 + 1]).Split('|');
                            for (int fj = 0; fj < ff.Length / 2; fj++)
                            {
                                // In both the name and the value, every occurrence of table string
                                // 12494 is replaced by table string 7426 before the pair is added.
                                // If Add throws for an entry, the catch ends the load with false
                                // and the entries added so far remain.
                                databaseCallback.Add(ff[fj * 2].Replace(LookupStrings.StringTable.LookupString(12494), LookupStrings.StringTable.LookupString(7426)), ff[fj * 2 + 1].Replace(LookupStrings.StringTable.LookupString(12494), LookupStrings.StringTable.LookupString(7426)));
                            }
                        }
                    }

                    // Returning false here undoes nothing: fields set by keys that do not count
                    // toward success, and the two collections cleared earlier, stay as the loop
                    // left them.
                    if (!@do)
                        return false;

                    // These adjustments run after the loop, so they hold regardless of the order
                    // of keys in the blob. Any of the six flags may also keep a value from an
                    // earlier load if this blob omitted it. If one is true, m_BaseCallback is
                    // cleared, even if it was set true in this same blob.
                    if (_ProcRegistry ||
                        _TokenizerCallback ||
                        m_CallbackCallback ||
                        _AttrCallback ||
                        recordCallback ||
                        methodCallback)
                    {
                        m_BaseCallback = false;
                    }

                    // Because the copy runs after the loop, messageRegistry takes
                    // m_AccountRegistry's value even if the blob supplied its own. When
                    // _ClassRegistry is false, messageRegistry keeps whatever was stored.
                    if (_ClassRegistry)
                        messageRegistry = m_AccountRegistry;
                }
                catch
                {
                    // Every exception type is caught, so the caller only sees false and cannot
                    // tell a bad header from a bad value.
                    return false;
                }
                // Reached only when at least one key counting toward success was matched and no
                // exception occurred.
                return true;
            }

            /// <summary>
            /// Returns true only for an exact, case-sensitive match with table string 2908. Empty,
            /// null or differently cased text gives false, and nothing is thrown.
            /// </summary>
            internal bool ParseBool(string l)
            {
                if (l == LookupStrings.StringTable.LookupString(2908))
                    return true;
                return false;
            }

            /// <summary>
            /// Convert.ToInt32 parses with the current culture. "42" gives 42, while "abc" throws
            /// FormatException and "3000000000" throws OverflowException; TryLoadSettings turns
            /// both into false. A null argument would give 0, but Split never produces null.
            /// </summary>
            internal int ParseInt(string l)
            {
                return Convert.ToInt32(l);
            }

            /// <summary>
            /// Empty input returns "" without decoding. Otherwise the Base64 is decoded to bytes,
            /// read as UTF-16 little-endian and trimmed. For example "QQA=" decodes to bytes 0x41
            /// 0x00, which reads as "A". A null argument throws at the Length check.
            /// </summary>
            internal string DecodeBase64(string l)
            {
                if (l.Length > 0)
                {
                    byte[] u = Convert.FromBase64String(l);

                    // Trim removes whitespace at both ends, so leading or trailing spaces and line
                    // breaks in the decoded text never reach the stored field.
                    return Encoding.Unicode.GetString(u, 0, u.Length).Trim();
                }

                return "";
            }
        }
    }
}
