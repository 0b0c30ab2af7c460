/*
 * Defines how license records are turned into an encrypted text blob and back, and how a signed
 * binary payload is checked. The ConfigKeys static constructor fills every key name from the
 * CryptoUtilities string table by index. LicenseInfo uses twelve of those keys in two directions.
 * BuildEncryptedPayload writes its fields as key/value pairs, encrypts them in CBC mode and
 * Base64-encodes the result. TryDecryptAndParse reverses those steps and fills matching fields.
 * LicenseBlobReader holds a large set of defaults and verifies a length-prefixed signature using
 * HostLicenseProvider's public-key helpers. Both directions must use the same key, IV and key
 * strings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
    partial class HostLicenseProvider : LicenseProvider
    {
        internal partial class ConfigKeys
        {
            /// <summary>
            /// Runs once, before any ConfigKeys member is first read, so the key strings used by
            /// LicenseInfo are always filled by the time parsing or building starts.
            /// </summary>
            static ConfigKeys()
            {
                // Each key is looked up by its numeric index in the string table, so changing an
                // index changes the exact text a payload key must equal in TryDecryptAndParse.
                interceptorParameter = ResourceStrings.CryptoUtilities.GetString(4876);
                _ModelParameter = ResourceStrings.CryptoUtilities.GetString(4922);
                _BridgeParameter = ResourceStrings.CryptoUtilities.GetString(4938);
                _ContextParameter = ResourceStrings.CryptoUtilities.GetString(4988);
                m_DecoratorParameter = ResourceStrings.CryptoUtilities.GetString(5028);
                m_MapperParameter = ResourceStrings.CryptoUtilities.GetString(5066);
                fieldParameter = ResourceStrings.CryptoUtilities.GetString(5098);
                workerParameter = ResourceStrings.CryptoUtilities.GetString(5136);
                paramParameter = ResourceStrings.CryptoUtilities.GetString(5178);
                _ErrorParameter = ResourceStrings.CryptoUtilities.GetString(5220);
                _RecordParameter = ResourceStrings.CryptoUtilities.GetString(5258);
                m_QueueParameter = ResourceStrings.CryptoUtilities.GetString(5296);
                statusParameter = ResourceStrings.CryptoUtilities.GetString(5342);
                _ObjectParameter = ResourceStrings.CryptoUtilities.GetString(5376);
                configurationParameter = ResourceStrings.CryptoUtilities.GetString(5438);
                _InstanceParameter = ResourceStrings.CryptoUtilities.GetString(5470);
                _ClientParameter = ResourceStrings.CryptoUtilities.GetString(5496);
                _WatcherParameter = ResourceStrings.CryptoUtilities.GetString(5526);
                adapterParameter = ResourceStrings.CryptoUtilities.GetString(5550);
                m_ImporterParameter = ResourceStrings.CryptoUtilities.GetString(5588);
                m_TemplateParameter = ResourceStrings.CryptoUtilities.GetString(5620);
                _AdvisorParameter = ResourceStrings.CryptoUtilities.GetString(5662);
                m_ConfigParameter = ResourceStrings.CryptoUtilities.GetString(5698);
                _IssuerParameter = ResourceStrings.CryptoUtilities.GetString(5736);
                _IndexerParameter = ResourceStrings.CryptoUtilities.GetString(5770);
                m_ListParameter = ResourceStrings.CryptoUtilities.GetString(5806);
                // _FilterParameter through _ObserverParameter, together with ruleParameter and
                // roleParameter, are the record keys that LicenseInfo both writes and matches.
                // Existing payloads only parse while these strings stay the same.
                _FilterParameter = ResourceStrings.CryptoUtilities.GetString(5834);
                _ExpressionParameter = ResourceStrings.CryptoUtilities.GetString(5840);
                _CandidateParameter = ResourceStrings.CryptoUtilities.GetString(5846);
                _ExporterParameter = ResourceStrings.CryptoUtilities.GetString(5852);
                ruleParameter = ResourceStrings.CryptoUtilities.GetString(3186);
                roleParameter = ResourceStrings.CryptoUtilities.GetString(3192);
                m_RepositoryParameter = ResourceStrings.CryptoUtilities.GetString(5858);
                definitionParameter = ResourceStrings.CryptoUtilities.GetString(5864);
                _AlgoParameter = ResourceStrings.CryptoUtilities.GetString(5870);
                infoParameter = ResourceStrings.CryptoUtilities.GetString(5876);
                _SetterParameter = ResourceStrings.CryptoUtilities.GetString(5882);
                _ObserverParameter = ResourceStrings.CryptoUtilities.GetString(5888);
                factoryParameter = ResourceStrings.CryptoUtilities.GetString(5894);
                singletonParameter = ResourceStrings.CryptoUtilities.GetString(5902);
            }
        }

        /// <summary>
        /// Holds one license record. Parsing only overwrites fields whose key appears in the
        /// payload, so any missing key leaves the constructor default in place.
        /// </summary>
        internal class LicenseInfo
        {
            /// <summary>
            /// These three dates are filled from roleParameter, m_RepositoryParameter and
            /// _AlgoParameter respectively, through ParseDate.
            /// </summary>
            internal DateTime _InitializerParameter;
            internal DateTime _ValParameter;
            internal DateTime m_ProccesorParameter;
            internal int m_ListenerParameter;
            internal int _TestParameter;
            internal int _SpecificationParameter;
            /// <summary>
            /// Unsigned 64-bit value keyed by ruleParameter. It is parsed with Convert.ToUInt64, so
            /// negative or oversized text fails the parse.
            /// </summary>
            internal ulong parserParameter;
            internal int m_ConnectionParameter;
            internal string m_ProducerParameter;
            internal bool _SystemParameter;
            internal string serviceParameter;
            internal string poolParameter;
            /// <summary>
            /// Scratch buffer that AppendField and AppendValue build the plaintext in.
            /// BuildEncryptedPayload then replaces it with the Base64 ciphertext.
            /// </summary>
            private string utilsParameter;
            public LicenseInfo()
            {
                _InitializerParameter = DateTime.Now;
                _ValParameter = DateTime.Now;
                // A fixed early date rather than the current time, so until a payload sets it,
                // this field compares earlier than any realistic clock value.
                m_ProccesorParameter = new DateTime(1700, 1, 1);
                // Unlike the other int fields, which start at 0, this one starts at 1.
                _SpecificationParameter = 1;
                m_ProducerParameter = "";
                _SystemParameter = true;
                serviceParameter = "";
                poolParameter = "";
                utilsParameter = "";
            }
            /// <summary>
            /// Base64-decodes, decrypts and decodes UTF-16 text, then reads key/value pairs into
            /// fields. These first steps run outside the try block, so malformed Base64, a wrong
            /// key or bad padding throw instead of returning false. Only failures while parsing
            /// values yield false.
            /// </summary>
            internal bool TryDecryptAndParse(string data, byte[] key, byte[] iv)
            {
                byte[] encrypted = Convert.FromBase64String(data);
                SymmetricAlgorithm algorithm = ResourceStrings.CryptoUtilities.CreateAlgorithm();
                // Only the mode is set here, and it must match BuildEncryptedPayload. Padding and
                // block size keep whatever CreateAlgorithm gives.
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                MemoryStream buffer = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream((Stream)buffer, decryptor, CryptoStreamMode.Write);
                cryptoStream.Write(encrypted, 0, encrypted.Length);
                // Processes the last block and strips padding. Without this call the tail of the
                // plaintext would never reach the buffer. A wrong key or IV usually surfaces here
                // as a CryptographicException.
                cryptoStream.FlushFinalBlock();
                byte[] decrypted = buffer.ToArray();
                buffer.Close();
                cryptoStream.Close();
                // UTF-16 decoding mirrors the Encoding.Unicode.GetBytes call in
                // BuildEncryptedPayload. Any other encoding would produce garbage keys that match
                // nothing.
                data = Encoding.Unicode.GetString(decrypted, 0, decrypted.Length);
                try
                {
                    // Even indexes are keys and odd indexes are values. For "A|1|B|2" there are
                    // four parts, so the loop runs 4/2 = 2 times. With five parts it still runs
                    // twice, and the unpaired last part is ignored.
                    string[] parts = data.Split(new char[] { '|' });
                    for (int i = 0; i < parts.Length / 2; i++)
                    {
                        // Keys are compared with ordinal string equality. Unknown keys are skipped
                        // silently, and a repeated key overwrites the earlier value, so the last
                        // occurrence wins.
                        if (parts[i * 2] == ConfigKeys._FilterParameter)
                        {
                            // Convert.ToInt32 throws on non-numeric or out-of-range text. The
                            // catch then returns false, but fields assigned by earlier pairs keep
                            // their new values.
                            m_ListenerParameter = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigKeys._ExpressionParameter)
                        {
                            _TestParameter = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigKeys._CandidateParameter)
                        {
                            _SpecificationParameter = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigKeys._ExporterParameter)
                        {
                            m_ConnectionParameter = ParseInt(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigKeys.ruleParameter)
                        {
                            // Stored through ParseUnsignedLong, so a value above ulong.MaxValue or
                            // with a minus sign throws and makes the method return false.
                            parserParameter = ParseUnsignedLong(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigKeys.roleParameter)
                        {
                            // Date values use the fixed-width layout that ParseDate expects. A
                            // value too short for its substrings throws and ends the parse with
                            // false.
                            _InitializerParameter = ParseDate(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigKeys.m_RepositoryParameter)
                        {
                            _ValParameter = ParseDate(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigKeys._AlgoParameter)
                        {
                            m_ProccesorParameter = ParseDate(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigKeys.infoParameter)
                        {
                            // ParseFlag never throws, so any text other than the one true marker
                            // simply sets this flag to false.
                            _SystemParameter = ParseFlag(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ConfigKeys.definitionParameter)
                        {
                            // String values are stored exactly as they appear between separators,
                            // with no trimming or unescaping.
                            m_ProducerParameter = parts[i * 2 + 1];
                        }
                        else if (parts[i * 2] == ConfigKeys._SetterParameter)
                        {
                            serviceParameter = parts[i * 2 + 1];
                        }
                        else if (parts[i * 2] == ConfigKeys._ObserverParameter)
                        {
                            poolParameter = parts[i * 2 + 1];
                        }
                    }
                }
                catch
                {
                    return false;
                }
                return true;
            }
            /// <summary>
            /// Compares exactly against table string 5908. AppendValue writes that same string for
            /// true, so a flag written by BuildEncryptedPayload reads back unchanged.
            /// </summary>
            internal bool ParseFlag(string value)
            {
                if (value == ResourceStrings.CryptoUtilities.GetString(5908))
                {
                    return true;
                }
                return false;
            }
            internal int ParseInt(string value)
            {
                return Convert.ToInt32(value);
            }
            internal ulong ParseUnsignedLong(string value)
            {
                return Convert.ToUInt64(value);
            }
            /// <summary>
            /// Reads fixed positions: characters 0–3 are the year, 4–5 the month and 6–7 the day.
            /// When the value is longer than 8 characters, 8–9 are the hour and 10–11 the minute.
            /// An 8-character value takes hour and minute from table strings 5914 and 5908. A
            /// length from 9 to 11 makes Substring throw.
            /// </summary>
            internal DateTime ParseDate(string value)
            {
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                string hour = ResourceStrings.CryptoUtilities.GetString(5914);
                string minute = ResourceStrings.CryptoUtilities.GetString(5908);
                if (value.Length > 8)
                {
                    hour = value.Substring(8, 2);
                    minute = value.Substring(10, 2);
                }
                // A value ending in table string 5920 is built as UTC and converted to local time.
                // Any other value returns an unspecified-kind DateTime. Seconds are always zero.
                if (value.EndsWith(ResourceStrings.CryptoUtilities.GetString(5920)))
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
            }
            /// <summary>
            /// Writes all twelve fields in a fixed order under the same keys TryDecryptAndParse
            /// matches, then encrypts with the same algorithm, mode and UTF-16 encoding. The Base64
            /// result is both returned and kept in utilsParameter.
            /// </summary>
            internal string BuildEncryptedPayload(byte[] key, byte[] iv)
            {
                // The buffer still holds the previous Base64 output after an earlier call. Without
                // this reset, AppendField would add a separator and the new record would follow
                // the old ciphertext.
                utilsParameter = "";
                AppendField(ConfigKeys._FilterParameter);
                AppendValue(m_ListenerParameter);
                AppendField(ConfigKeys._ExpressionParameter);
                AppendValue(_TestParameter);
                AppendField(ConfigKeys._CandidateParameter);
                AppendValue(_SpecificationParameter);
                AppendField(ConfigKeys._ExporterParameter);
                AppendValue(m_ConnectionParameter);
                AppendField(ConfigKeys.ruleParameter);
                AppendValue(parserParameter);
                AppendField(ConfigKeys.roleParameter);
                AppendValue(_InitializerParameter);
                AppendField(ConfigKeys.m_RepositoryParameter);
                AppendValue(_ValParameter);
                AppendField(ConfigKeys._AlgoParameter);
                AppendValue(m_ProccesorParameter);
                AppendField(ConfigKeys.infoParameter);
                AppendValue(_SystemParameter);
                AppendField(ConfigKeys.definitionParameter);
                AppendValue(m_ProducerParameter);
                AppendField(ConfigKeys._SetterParameter);
                AppendValue(serviceParameter);
                AppendField(ConfigKeys._ObserverParameter);
                AppendValue(poolParameter);
                // Same UTF-16 encoding that TryDecryptAndParse uses to decode the plaintext.
                byte[] plain = Encoding.Unicode.GetBytes(utilsParameter);
                SymmetricAlgorithm algorithm = ResourceStrings.CryptoUtilities.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);
                MemoryStream buffer = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream((Stream)buffer, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(plain, 0, plain.Length);
                // Flushes the final padded block. Skipping it would leave the ciphertext one block
                // short, and decryption would fail.
                cryptoStream.FlushFinalBlock();
                byte[] encrypted = buffer.ToArray();
                buffer.Close();
                cryptoStream.Close();
                // Overwrites the plaintext in the buffer, so after this method returns the field
                // holds only ciphertext.
                utilsParameter = Convert.ToBase64String(encrypted);
                return utilsParameter;
            }
            /// <summary>
            /// Adds the separator only when the buffer is not empty, so the text never starts with
            /// a separator. The result alternates key, separator, value, separator, key, and so on.
            /// </summary>
            internal void AppendField(string name)
            {
                if (utilsParameter.Length > 0)
                {
                    utilsParameter += ResourceStrings.CryptoUtilities.GetString(5930);
                }
                utilsParameter += name;
            }
            /// <summary>
            /// Always writes a separator before the value, because every value follows a key. A
            /// string value containing '|' would add extra parts and shift every later pair when
            /// TryDecryptAndParse splits the text.
            /// </summary>
            internal void AppendValue(object value)
            {
                utilsParameter += ResourceStrings.CryptoUtilities.GetString(5930);
                // Type tests run in the order int, DateTime, ulong, string, bool. A null value or
                // any other type fails every test and reaches the throw at the end. String fields
                // start as "", so by default they never arrive as null.
                if (value is int)
                {
                    utilsParameter += ((int)value).ToString();
                    return;
                }
                if (value is DateTime)
                {
                    // Writes year, month, day, hour and minute, each formatted with a table format
                    // string. Seconds, milliseconds and DateTimeKind are dropped, so a round trip
                    // through ParseDate keeps only minute precision.
                    utilsParameter = utilsParameter + ((DateTime)value).Year.ToString(ResourceStrings.CryptoUtilities.GetString(5936)) + ((DateTime)value).Month.ToString(ResourceStrings.CryptoUtilities.GetString(5944)) + ((DateTime)value).Day.ToString(ResourceStrings.CryptoUtilities.GetString(5944)) + ((DateTime)value).Hour.ToString(ResourceStrings.CryptoUtilities.GetString(5944)) + ((DateTime)value).Minute.ToString(ResourceStrings.CryptoUtilities.GetString(5944));
                    return;
                }
                if (value is ulong)
                {
                    utilsParameter += ((ulong)value).ToString();
                    return;
                }
                if (value is string)
                {
                    utilsParameter += value.ToString();
                    return;
                }
                if (value is bool)
                {
                    // True writes string 5908, the value ParseFlag accepts. False writes string
                    // 5914.
                    if ((bool)value)
                    {
                        utilsParameter += ResourceStrings.CryptoUtilities.GetString(5908);
                        return;
                    }
                    utilsParameter += ResourceStrings.CryptoUtilities.GetString(5914);
                    return;
                }
                // Reached only for unsupported or null values. BuildEncryptedPayload then aborts
                // before any encryption.
                throw new Exception(ResourceStrings.CryptoUtilities.GetString(5952));
            }
        }

        internal partial class LicenseBlobReader
        {
            internal static HostLicenseProvider.DispatchTable m_PolicyDispatcher;
            internal string m_ProductParameter;
            /// <summary>
            /// Starts as an empty ArrayList, so code reading it never sees null unless it is
            /// reassigned.
            /// </summary>
            internal ArrayList m_ExceptionParameter;
            internal bool m_TokenParameter;
            internal bool _FacadeParameter;
            internal bool _DatabaseParameter;
            internal bool _InvocationParameter;
            internal bool resolverParameter;
            internal string threadParameter;
            internal string _BroadcasterParameter;
            internal bool publisherParameter;
            internal bool m_MerchantParameter;
            internal bool _DicParameter;
            internal bool m_ReponseParameter;
            internal bool codeParameter;
            internal bool m_ServerParameter;
            internal bool tagParameter;
            internal bool _AttributeParameter;
            internal bool _EventParameter;
            internal string structParameter;
            internal bool m_PredicateParameter;
            internal bool pageParameter;
            internal bool _AnnotationParameter;
            internal string printerParameter;
            internal bool classParameter;
            internal int _ItemParameter;
            internal string customerParameter;
            internal int consumerParameter;
            internal int m_ProxyParameter;
            internal bool m_CreatorParameter;
            internal bool _AttrParameter;
            internal int stubParameter;
            internal bool refParameter;
            internal DateTime m_TaskParameter;
            internal bool _DescriptorParameter;
            internal int _MappingParameter;
            internal bool m_ParamsParameter;
            internal int m_CallbackParameter;
            internal bool m_ComposerParameter;
            internal int _RegistryParameter;
            internal bool collectionParameter;
            internal int _TokenizerParameter;
            internal bool managerParameter;
            internal bool _ComparatorParameter;
            internal bool rulesParameter;
            internal bool m_OrderParameter;
            internal bool _ValueParameter;
            internal bool interpreterParameter;
            internal bool prototypeParameter;
            internal bool m_WriterParameter;
            internal bool regParameter;
            internal bool m_GetterParameter;
            internal bool _GlobalParameter;
            internal bool m_AccountParameter;
            internal bool _ProcessParameter;
            internal bool strategyParameter;
            internal bool m_StateParameter;
            internal bool _MapParameter;
            internal bool _WrapperParameter;
            internal string procParameter;
            internal string _PropertyDispatcher;
            internal string m_HelperDispatcher;
            internal string parameterDispatcher;
            internal string m_DispatcherDispatcher;
            internal string serializerDispatcher;
            internal string m_MethodDispatcher;
            internal string containerDispatcher;
            internal string baseDispatcher;
            internal string _MessageDispatcher;
            internal string _ReaderDispatcher;
            internal bool _VisitorDispatcher;
            internal int _IdentifierDispatcher;
            internal string testsDispatcher;
            internal string _AuthenticationDispatcher;
            internal Hashtable _RequestDispatcher;
            /// <summary>
            /// Sets the reader's defaults. Fields not assigned here keep the type defaults of
            /// false, 0 or null.
            /// </summary>
            public LicenseBlobReader()
            {
                m_ProductParameter = "";
                m_ExceptionParameter = new ArrayList();
                m_TokenParameter = true;
                _FacadeParameter = true;
                threadParameter = "";
                _BroadcasterParameter = "";
                _DicParameter = true;
                m_ServerParameter = true;
                structParameter = "";
                m_PredicateParameter = true;
                printerParameter = ResourceStrings.CryptoUtilities.GetString(5988);
                _ItemParameter = 28;
                customerParameter = ConfigKeys._ObjectParameter;
                consumerParameter = 5;
                stubParameter = 31;
                // Set one day after the moment of construction, so its value depends on when the
                // reader is created.
                m_TaskParameter = DateTime.Now.AddDays(1d);
                _MappingParameter = 20;
                m_CallbackParameter = 10;
                _RegistryParameter = 60;
                _TokenizerParameter = 1;
                _ComparatorParameter = true;
                rulesParameter = true;
                m_OrderParameter = true;
                _ValueParameter = true;
                interpreterParameter = true;
                prototypeParameter = true;
                m_WriterParameter = true;
                regParameter = true;
                m_GetterParameter = true;
                _GlobalParameter = true;
                m_AccountParameter = true;
                _ProcessParameter = true;
                m_StateParameter = true;
                _MapParameter = true;
                _WrapperParameter = true;
                procParameter = ResourceStrings.CryptoUtilities.GetString(6006);
                _PropertyDispatcher = ResourceStrings.CryptoUtilities.GetString(6318);
                m_HelperDispatcher = ResourceStrings.CryptoUtilities.GetString(6540);
                parameterDispatcher = ResourceStrings.CryptoUtilities.GetString(6968);
                m_DispatcherDispatcher = ResourceStrings.CryptoUtilities.GetString(7238);
                serializerDispatcher = ResourceStrings.CryptoUtilities.GetString(7412);
                m_MethodDispatcher = ResourceStrings.CryptoUtilities.GetString(7746);
                containerDispatcher = ResourceStrings.CryptoUtilities.GetString(7800);
                baseDispatcher = ResourceStrings.CryptoUtilities.GetString(7962);
                _MessageDispatcher = ResourceStrings.CryptoUtilities.GetString(8154);
                _ReaderDispatcher = ResourceStrings.CryptoUtilities.GetString(8340);
                _VisitorDispatcher = true;
                _IdentifierDispatcher = 90;
                testsDispatcher = "";
                _AuthenticationDispatcher = ResourceStrings.CryptoUtilities.GetString(8450);
                // Starts as an empty Hashtable rather than null.
                _RequestDispatcher = new Hashtable();
            }
            /// <summary>
            /// Expects a 4-byte little-endian length N, then N signature bytes, then the signed
            /// data. For example, a 300-byte payload with N = 256 gives 300 − 4 − 256 = 40 data
            /// bytes. Any exception, such as a null payload, a negative length or a truncated
            /// stream, returns false.
            /// </summary>
            internal bool VerifyPayload(byte[] payload)
            {
                try
                {
                    MemoryStream stream = new MemoryStream(payload);
                    BinaryReader reader = new BinaryReader((Stream)stream);
                    stream.Position = 0L;
                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                    // The data length is computed from the bytes actually read for the signature,
                    // so whatever follows the signature is taken as the signed data.
                    byte[] data = reader.ReadBytes((int)(stream.Length - 4L - signature.Length));
                    reader.Close();
                    // The public key is loaded from table string 1816 with a size of 2048 on every
                    // call. Only a successful check against that key returns true.
                    if (HostLicenseProvider.VerifySignature(HostLicenseProvider.LoadPublicKey(ResourceStrings.CryptoUtilities.GetString(1816), 2048), data, signature))
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Reads one length byte (0–255) followed by that many bytes, then moves offset past
            /// both. From offset 0 with data[0] = 3, it copies bytes 1–3 and leaves offset at 4,
            /// ready for the next chunk. A length that runs past the array makes Array.Copy throw,
            /// and an offset past the end throws IndexOutOfRangeException.
            /// </summary>
            private static byte[] ReadChunk(ref int offset, byte[] data)
            {
                byte[] chunk = new byte[(int)data[offset]];
                System.Array.Copy((Array)data, offset + 1, (Array)chunk, 0, chunk.Length);
                offset = offset + 1 + chunk.Length;
                return chunk;
            }
        }
    }
}
