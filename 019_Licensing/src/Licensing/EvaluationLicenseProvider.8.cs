/*
 * Holds the decoded contents of a license: three dates, several counters, a 64-bit value, a flag
 * and three strings. TryParseLicense fills them from Base64 text that it decrypts in CBC mode and
 * splits into name/value pairs keyed by LicensePaths names. SerializeEncrypted is the reverse
 * path. It clears the private _EventVisitor buffer, builds a name/value string through AppendField
 * and AppendValue, and encrypts and Base64-encodes it with the caller's key and IV. The same key,
 * IV and algorithm from ResourceStrings.StringTable.CreateAlgorithm are needed on both sides for a
 * round trip. EffectiveLimit picks between two counters.
 */
namespace Licensing
{
    internal partial class EvaluationLicenseProvider
    {
        #region instances

        internal class LicenseData
        {
            internal System.DateTime m_ClientVisitor;

            internal System.DateTime m_DatabaseVisitor;

            internal System.DateTime m_InstanceVisitor;

            internal int _WriterVisitor;

            internal int m_ListenerVisitor;

            internal int _AdapterVisitor;

            /// <summary>
            /// The only unsigned 64-bit field; text with a minus sign or over the ulong range makes
            /// ParseULong throw and TryParseLicense return false.
            /// </summary>
            internal ulong messageVisitor;

            internal int _ExporterVisitor;

            internal string merchantVisitor;

            internal bool _InitializerVisitor;

            internal string issuerVisitor;

            internal string m_BridgeVisitor;

            /// <summary>
            /// Neither read by TryParseLicense nor written by SerializeEncrypted; it only matters
            /// through EffectiveLimit when it is set elsewhere.
            /// </summary>
            internal int predicateVisitor;

            /// <summary>
            /// Scratch buffer for SerializeEncrypted: AppendField and AppendValue grow it, and
            /// after encryption it holds the Base64 result.
            /// </summary>
            private string _EventVisitor;

            /// <summary>
            /// predicateVisitor wins whenever it is non-zero, otherwise _ExporterVisitor, otherwise
            /// 0; with predicateVisitor 0 and _ExporterVisitor 5 the result is 5, and a negative
            /// value counts as non-zero.
            /// </summary>
            public int EffectiveLimit()
            {
                if (predicateVisitor != 0)
                {
                    return predicateVisitor;
                }

                if (_ExporterVisitor != 0)
                {
                    return _ExporterVisitor;
                }

                return 0;
            }

            public LicenseData()
            {
                m_ClientVisitor = System.DateTime.Now;
                m_DatabaseVisitor = System.DateTime.Now;
                // Starts at a fixed far-past date (year 1700) until license text supplies one,
                // while the other two dates start at the local construction time.
                m_InstanceVisitor = new System.DateTime(1700, 1, 1);
                // Defaults to 1, not 0, so a license without this field still yields 1.
                _AdapterVisitor = 1;
                merchantVisitor = "";
                _InitializerVisitor = true;
                issuerVisitor = "";
                m_BridgeVisitor = "";
                _EventVisitor = "";
            }

            /// <summary>
            /// Fields named in the text are overwritten, and fields it omits keep their current
            /// values. Only the parsing of pairs is guarded, so it returns false only when a value
            /// fails to convert.
            /// </summary>
            internal bool TryParseLicense(string license, byte[] key, byte[] iv)
            {
                // Base64 decoding and decryption run outside the try, so malformed Base64, a wrong
                // key or IV, or bad padding throws to the caller instead of returning false.
                byte[] array = System.Convert.FromBase64String(license);
                System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithm = ResourceStrings.StringTable.CreateAlgorithm();
                symmetricAlgorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                System.Security.Cryptography.ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, transform, System.Security.Cryptography.CryptoStreamMode.Write);
                cryptoStream.Write(array, 0, array.Length);
                cryptoStream.FlushFinalBlock();
                byte[] array2 = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The plaintext is read as UTF-16 little-endian, matching the Encoding.Unicode
                // bytes SerializeEncrypted encrypts.
                license = System.Text.Encoding.Unicode.GetString(array2, 0, array2.Length);
                try
                {
                    string[] array3 = license.Split('|');
                    // Tokens are taken in pairs at even and odd positions; "A|5|B|x" gives 4
                    // tokens and 2 pairs, and an odd trailing token is ignored.
                    for (int i = 0; i < array3.Length / 2; i++)
                    {
                        // Names are compared with ordinal string equality; unknown names are
                        // skipped, and a repeated name overwrites the earlier value.
                        if (array3[i * 2] == EvaluationLicenseProvider.LicensePaths.advisorVisitor)
                        {
                            _WriterVisitor = ParseInt(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == EvaluationLicenseProvider.LicensePaths.m_RegistryVisitor)
                        {
                            m_ListenerVisitor = ParseInt(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == EvaluationLicenseProvider.LicensePaths.m_ProducerVisitor)
                        {
                            _AdapterVisitor = ParseInt(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == EvaluationLicenseProvider.LicensePaths.m_IndexerVisitor)
                        {
                            _ExporterVisitor = ParseInt(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == EvaluationLicenseProvider.LicensePaths._QueueVisitor)
                        {
                            messageVisitor = ParseULong(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == EvaluationLicenseProvider.LicensePaths.resolverVisitor)
                        {
                            m_ClientVisitor = ParseDate(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == EvaluationLicenseProvider.LicensePaths._FactoryVisitor)
                        {
                            m_DatabaseVisitor = ParseDate(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == EvaluationLicenseProvider.LicensePaths._ConsumerVisitor)
                        {
                            m_InstanceVisitor = ParseDate(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == EvaluationLicenseProvider.LicensePaths.m_FieldVisitor)
                        {
                            _InitializerVisitor = ParseFlag(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == EvaluationLicenseProvider.LicensePaths.m_ExpressionVisitor)
                        {
                            merchantVisitor = array3[i * 2 + 1];
                        }
                        else if (array3[i * 2] == EvaluationLicenseProvider.LicensePaths.listVisitor)
                        {
                            issuerVisitor = array3[i * 2 + 1];
                        }
                        else if (array3[i * 2] == EvaluationLicenseProvider.LicensePaths._TestVisitor)
                        {
                            m_BridgeVisitor = array3[i * 2 + 1];
                        }
                    }
                }
                catch
                {
                    // A bad number or date stops parsing here, but fields set by earlier pairs
                    // keep their new values.
                    return false;
                }

                return true;
            }

            /// <summary>
            /// True only for an exact match with resource string 59306, the same text AppendValue
            /// writes for true; anything else, including null, is false.
            /// </summary>
            internal bool ParseFlag(string value)
            {
                if (value == ResourceStrings.StringTable.GetString(59306))
                {
                    return true;
                }

                return false;
            }

            internal int ParseInt(string value)
            {
                // Convert.ToInt32 returns 0 for null and throws FormatException or
                // OverflowException for text that is not a 32-bit integer.
                return System.Convert.ToInt32(value);
            }

            internal ulong ParseULong(string value)
            {
                // Convert.ToUInt64 returns 0 for null and throws for non-numeric or negative text.
                return System.Convert.ToUInt64(value);
            }

            /// <summary>
            /// Reads fixed positions: characters 0-3 year, 4-5 month, 6-7 day, then 8-9 hour and
            /// 10-11 minute when present, with seconds always 0. So "YYYYMMDDhhmm" maps position by
            /// position. Inputs shorter than 8 characters throw.
            /// </summary>
            internal System.DateTime ParseDate(string value)
            {
                string text = value.Substring(0, 4);
                string text2 = value.Substring(4, 2);
                string text3 = value.Substring(6, 2);
                string text4 = ResourceStrings.StringTable.GetString(63826);
                string text5 = ResourceStrings.StringTable.GetString(59306);
                // Any length above 8 needs at least 12 characters, because Substring(8, 2) or
                // Substring(10, 2) throws for lengths 9 to 11.
                if (value.Length > 8)
                {
                    text4 = value.Substring(8, 2);
                    text5 = value.Substring(10, 2);
                }

                // With the resource suffix, the fields are taken as UTC and converted to local
                // time; the suffix sits after the fixed positions, so it does not affect them.
                if (value.EndsWith(ResourceStrings.StringTable.GetString(63832)))
                {
                    return new System.DateTime(System.Convert.ToInt32(text), System.Convert.ToInt32(text2), System.Convert.ToInt32(text3), System.Convert.ToInt32(text4), System.Convert.ToInt32(text5), 0, System.DateTimeKind.Utc).ToLocalTime();
                }

                // Without the suffix the DateTime has Kind Unspecified and is used as written.
                return new System.DateTime(System.Convert.ToInt32(text), System.Convert.ToInt32(text2), System.Convert.ToInt32(text3), System.Convert.ToInt32(text4), System.Convert.ToInt32(text5), 0);
            }

            /// <summary>
            /// Writes twelve name/value pairs in a fixed order, all names TryParseLicense
            /// recognises, then encrypts the UTF-16 text in CBC mode. predicateVisitor is not
            /// written, so after a round trip into a new instance EffectiveLimit falls back to
            /// _ExporterVisitor.
            /// </summary>
            internal string SerializeEncrypted(byte[] key, byte[] iv)
            {
                // Clearing first makes AppendField skip the separator before the first name and
                // keeps text from an earlier call out of the result.
                _EventVisitor = "";
                AppendField(EvaluationLicenseProvider.LicensePaths.advisorVisitor);
                AppendValue(_WriterVisitor);
                AppendField(EvaluationLicenseProvider.LicensePaths.m_RegistryVisitor);
                AppendValue(m_ListenerVisitor);
                AppendField(EvaluationLicenseProvider.LicensePaths.m_ProducerVisitor);
                AppendValue(_AdapterVisitor);
                AppendField(EvaluationLicenseProvider.LicensePaths.m_IndexerVisitor);
                AppendValue(_ExporterVisitor);
                AppendField(EvaluationLicenseProvider.LicensePaths._QueueVisitor);
                AppendValue(messageVisitor);
                AppendField(EvaluationLicenseProvider.LicensePaths.resolverVisitor);
                AppendValue(m_ClientVisitor);
                AppendField(EvaluationLicenseProvider.LicensePaths._FactoryVisitor);
                AppendValue(m_DatabaseVisitor);
                AppendField(EvaluationLicenseProvider.LicensePaths._ConsumerVisitor);
                AppendValue(m_InstanceVisitor);
                AppendField(EvaluationLicenseProvider.LicensePaths.m_FieldVisitor);
                AppendValue(_InitializerVisitor);
                AppendField(EvaluationLicenseProvider.LicensePaths.m_ExpressionVisitor);
                AppendValue(merchantVisitor);
                AppendField(EvaluationLicenseProvider.LicensePaths.listVisitor);
                AppendValue(issuerVisitor);
                AppendField(EvaluationLicenseProvider.LicensePaths._TestVisitor);
                AppendValue(m_BridgeVisitor);
                // UTF-16 bytes and CBC mode match what TryParseLicense expects when it decrypts.
                byte[] bytes = System.Text.Encoding.Unicode.GetBytes(_EventVisitor);
                System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithm = ResourceStrings.StringTable.CreateAlgorithm();
                symmetricAlgorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                System.Security.Cryptography.ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(key, iv);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, transform, System.Security.Cryptography.CryptoStreamMode.Write);
                cryptoStream.Write(bytes, 0, bytes.Length);
                cryptoStream.FlushFinalBlock();
                byte[] array = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The Base64 text replaces the plain text in _EventVisitor and is also returned.
                _EventVisitor = System.Convert.ToBase64String(array);
                return _EventVisitor;
            }

            /// <summary>
            /// Adds a separator only when the buffer is not empty, so the text starts with a name,
            /// not a separator.
            /// </summary>
            internal void AppendField(string name)
            {
                if (_EventVisitor.Length > 0)
                {
                    _EventVisitor += ResourceStrings.StringTable.GetString(63842);
                }

                _EventVisitor += name;
            }

            /// <summary>
            /// Always writes a separator first, giving name, separator, value, separator, name, and
            /// so on. TryParseLicense splits on '|', so this resource separator must produce that
            /// split for the pairs to read back.
            /// </summary>
            internal void AppendValue(object value)
            {
                _EventVisitor += ResourceStrings.StringTable.GetString(63842);
                if (value is int)
                {
                    _EventVisitor += ((int)value).ToString();
                    return;
                }

                if (value is System.DateTime)
                {
                    // Writes year, month, day, hour and minute with resource format strings and
                    // drops seconds; ParseDate reads fixed positions, so the parts must come out
                    // as 4 and 2 characters to parse back.
                    _EventVisitor = _EventVisitor + ((System.DateTime)value).Year.ToString(ResourceStrings.StringTable.GetString(63848)) + ((System.DateTime)value).Month.ToString(ResourceStrings.StringTable.GetString(63856)) + ((System.DateTime)value).Day.ToString(ResourceStrings.StringTable.GetString(63856)) + ((System.DateTime)value).Hour.ToString(ResourceStrings.StringTable.GetString(63856)) + ((System.DateTime)value).Minute.ToString(ResourceStrings.StringTable.GetString(63856));
                    return;
                }

                if (value is ulong)
                {
                    _EventVisitor += ((ulong)value).ToString();
                    return;
                }

                // A string value containing the separator would split into extra tokens and shift
                // the pairing when parsed.
                if (value is string)
                {
                    _EventVisitor += value.ToString();
                    return;
                }

                // true is written as the resource string ParseFlag accepts, so flags survive a
                // round trip.
                if (value is bool)
                {
                    if ((bool)value)
                    {
                        _EventVisitor += ResourceStrings.StringTable.GetString(59306);
                        return;
                    }

                    _EventVisitor += ResourceStrings.StringTable.GetString(63826);
                    return;
                }

                // Any other type, and null, which matches none of the checks above, throws.
                throw new System.Exception(ResourceStrings.StringTable.GetString(63864));
            }
        }

        #endregion
    }
}
