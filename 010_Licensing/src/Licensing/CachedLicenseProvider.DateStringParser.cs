/*
 * Restores a set of cached license settings from a byte blob into fields of the enclosing object.
 * TryLoad splits the blob into a length-prefixed leading block and a UTF-16 payload, then splits
 * the payload on '|' into key/value pairs. Each recognized key sends its value through ParseBool,
 * ParseInt, DecodeString or ParseDateTime into one field. Two collections are cleared first and
 * every matched field is overwritten, so a load replaces earlier state rather than merging with
 * it. After the pairs are read, two rules adjust fields that depend on other keys, and any
 * exception anywhere makes the whole call return false.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace Licensing;

using static ResourceStrings.StringLookup;

internal partial class CachedLicenseProvider : LicenseProvider
{
    internal partial class DateStringParser
    {
        /// <summary>
        /// Returns true only when parsing finishes without an exception and at least one key that
        /// sets found was present. On false, fields assigned before the failure keep their new
        /// values and the two collections stay cleared, so a failed load can leave the object
        /// partly updated. Example: a 6-byte blob whose prefix says 100 yields a 2-byte leading
        /// block and a payload count of 6 - 4 - 2 = 0. The text is then empty, no pair is read, and
        /// the result is false.
        /// </summary>
        internal bool TryLoad(byte[] data)
        {
            // Every failure below is caught by the single handler at the end. This covers a null
            // data array, a blob shorter than four bytes, a negative length prefix, bad Base64 and
            // a non-numeric integer.
            try
            {
                MemoryStream stream = new MemoryStream(data);
                BinaryReader reader = new BinaryReader(stream);
                stream.Position = 0;
                // The blob starts with a 32-bit little-endian count, followed by that many bytes,
                // and then the payload. If the stream ends early, ReadBytes returns fewer bytes
                // than requested instead of throwing.
                byte[] signature = reader.ReadBytes(reader.ReadInt32());
                // The payload is everything after the 4-byte prefix and the leading block. The
                // count uses signature.Length, the number of bytes actually read, rather than the
                // prefix, so it cannot go negative when the prefix overstates the block. Example:
                // a 50-byte blob with prefix 10 leaves 50 - 4 - 10 = 36 payload bytes.
                byte[] payload = reader.ReadBytes((int)stream.Length - 4 - signature.Length);
                // Closing the reader also closes the MemoryStream. The payload is already its own
                // array, so it stays usable.
                reader.Close();
                
                // The payload bytes are decoded as UTF-16 little-endian, so whatever writes the
                // blob must use the same encoding. For example, 36 bytes give 18 characters.
                string text = System.Text.Encoding.Unicode.GetString(payload, 0, payload.Length);
                // Both collections are emptied before any key is read, so entries from an earlier
                // load never survive, even when this load fails. _InstanceCandidate is not
                // refilled anywhere in this method.
                _InstanceCandidate.Clear();
                _IdentifierService.Clear();
                // The text alternates key, value, key, value, with no escaping at this level. The
                // Base64 text that DecodeString values carry never contains '|', so it passes
                // through the split intact.
                string[] parts = text.Split('|');
                // Records whether at least one recognized key was seen. It decides the final
                // result, and the number of matches does not matter.
                bool found = false;
                // Integer division drops an unpaired trailing element. Five parts give two pairs,
                // and the fifth part is ignored.
                for (int i = 0; i < parts.Length / 2; i++)
                {
                    // Keys are compared with string ==, which is ordinal and case-sensitive. Each
                    // case reads the value at the index right after its key. An unknown key
                    // matches no case and is skipped silently. If a key appears twice, the later
                    // pair overwrites the earlier value.
                    switch (parts[i * 2])
                    {
                        case var key when key == KqT1ttjTA(7840):
                            _ModelCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(7884):
                            _ConfigCandidate = ParseInt(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(7928):
                            _CandidateService = ParseInt(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(7972):
                            // listenerService is the only field filled through ParseDateTime, so
                            // its accepted formats and failures follow that method.
                            listenerService = ParseDateTime(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8016):
                            _GetterService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8060):
                            _ConnectionService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8104):
                            attributeService = ParseInt(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8148):
                            _ResolverService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8192):
                            _MessageCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8226):
                            _MapperCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8260):
                            _PageCandidate = ParseInt(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8294):
                            m_BridgeService = ParseInt(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8328):
                            m_InfoService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8362):
                            _AttrCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8442):
                            m_VisitorCandidate = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8484):
                            _ObserverService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8526):
                            m_ErrorCandidate = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8554):
                            _ManagerCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8582):
                            m_RulesCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8610):
                            invocationCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        // This case and the others that end with continue assign their field but
                        // leave found unchanged. A payload holding only such keys therefore still
                        // makes TryLoad return false.
                        case var key when key == KqT1ttjTA(8630):
                            m_WatcherCandidate = ParseBool(parts[i * 2 + 1]);
                            continue;
                        case var key when key == KqT1ttjTA(8650):
                            m_PrototypeCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8672):
                            m_ItemCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8694):
                            _SerializerCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8716):
                            dicService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8738):
                            serverCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8764):
                            m_ValueCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8790):
                            _ProducerCandidate = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8816):
                            _CallbackService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8842):
                            m_RequestService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8868):
                            m_ClassService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8894):
                            m_FactoryService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8920):
                            exceptionCandidate = ParseBool(parts[i * 2 + 1]);
                            continue;
                        case var key when key == KqT1ttjTA(8930):
                            _ParameterCandidate = ParseBool(parts[i * 2 + 1]);
                            continue;
                        case var key when key == KqT1ttjTA(8940):
                            _PublisherCandidate = ParseBool(parts[i * 2 + 1]);
                            continue;
                        case var key when key == KqT1ttjTA(8950):
                            _ReaderCandidate = ParseBool(parts[i * 2 + 1]);
                            continue;
                        case var key when key == KqT1ttjTA(8962):
                            valCandidate = ParseBool(parts[i * 2 + 1]);
                            continue;
                        case var key when key == KqT1ttjTA(8970):
                            m_TestCandidate = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(8994):
                            consumerCandidate = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9018):
                            _ConfigurationService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9042):
                            templateService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9066):
                            m_PropertyService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9090):
                            m_WriterCandidate = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9120):
                            m_ThreadService = ParseInt(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9150):
                            poolService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9180):
                            paramsService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        // This value is a Base64 string whose decoded text is a second
                        // '|'-separated list of key/value pairs. The pairs go into
                        // _IdentifierService, which was cleared before the loop.
                        case var key when key == KqT1ttjTA(9210):
                            found = true;
                            string[] entries = DecodeString(parts[i * 2 + 1]).Split('|');
                            // As in the outer loop, an unpaired trailing entry is dropped. In both
                            // halves of each pair, one looked-up substring is replaced by another
                            // before Add. Any exception from Add ends the load with false, like
                            // any other error in the try block.
                            for (int j = 0; j < entries.Length / 2; j++) 
                                _IdentifierService.Add(entries[j * 2].Replace(KqT1ttjTA(10290), KqT1ttjTA(5222)), entries[j * 2 + 1].Replace(KqT1ttjTA(10290), KqT1ttjTA(5222)));
                            break;
                        case var key when key == KqT1ttjTA(9240):
                            procCandidate = ParseInt(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9272):
                            m_ComparatorService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9304):
                            _ServiceService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9336):
                            m_StateService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9368):
                            m_ProccesorService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9406):
                            m_ContainerService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9444):
                            orderService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9482):
                            dispatcherService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9520):
                            m_MockService = ParseInt(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9556):
                            schemaService = ParseInt(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9592):
                            authenticationService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9628):
                            _TestsService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9664):
                            roleService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9682):
                            algoService = ParseBool(parts[i * 2 + 1]);
                            continue;
                        case var key when key == KqT1ttjTA(9698):
                            m_StrategyService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9746):
                            _ListService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9794):
                            m_RefService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9842):
                            predicateService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9896):
                            _ExpressionService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9942):
                            _DescriptorService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(9982):
                            m_PolicyService = ParseBool(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(10022):
                            m_ObjectService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(10072):
                            m_FieldService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(10130):
                            codeService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(10182):
                            m_ReponseService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                        case var key when key == KqT1ttjTA(10234):
                            _HelperService = DecodeString(parts[i * 2 + 1]);
                            found = true;
                            break;
                    }
                }
                // Reached only after all pairs are read. A payload without a found-setting key
                // fails here, even though the collections were already cleared and any
                // continue-case fields were already changed.
                if (found == false)
                {
                    return false;
                }
                // Because this runs after the loop, it overrides algoService wherever that key sat
                // in the payload. If any of the six flags is true, algoService ends false even
                // when the data set it true.
                if (m_ComparatorService || _ServiceService || _ConfigurationService || roleService || templateService || dicService)
                {
                    algoService = false;
                }
                // This copy also runs after the loop, so it uses the final m_ErrorCandidate
                // whatever the key order. It replaces the value that m_VisitorCandidate's own key
                // supplied.
                if (invocationCandidate)
                {
                    m_VisitorCandidate = m_ErrorCandidate;
                }
            }
            catch
            {
                // The exception is discarded. Callers see only false and cannot tell a truncated
                // blob from a malformed value.
                return false;
            }
            // True means at least one found-setting key was recognized and no step threw.
            return true;
        }

        /// <summary>
        /// Only an exact, case-sensitive match with one looked-up string gives true. Any other
        /// text, the empty string or null gives false, and this method never throws.
        /// </summary>
        internal bool ParseBool(string value)
        {
            if (value == KqT1ttjTA(712))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Convert.ToInt32(string) returns 0 for null. It throws FormatException for non-numeric
        /// text and OverflowException outside the Int32 range, and TryLoad turns either into false.
        /// Parsing follows the current culture.
        /// </summary>
        internal int ParseInt(string value)
        {
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Values are Base64 over UTF-16 little-endian text. Example: "YQBiAA==" decodes to the
        /// bytes 61 00 62 00, which gives "ab".
        /// </summary>
        internal string DecodeString(string value)
        {
            // An empty value returns an empty string without reaching the decoder. A null value
            // throws on the Length check, and TryLoad catches that.
            if (value.Length != 0)
            {
                // Invalid Base64 throws FormatException, which fails the whole load.
                byte[] bytes = Convert.FromBase64String(value);
                string decoded = System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
                // Leading and trailing whitespace is removed from the decoded text, so padded and
                // unpadded encodings of the same text give the same result.
                return decoded.Trim();
            }
            return "";
        }
    }
}
