/*
 * Decrypts, parses, rebuilds and re-encrypts a license record held as a base64 string of
 * alternating key and value fields, and checks RSA signatures over byte blobs. LoadEncrypted and
 * EncryptPayload mirror each other. Both use the algorithm from ResourceCrypto.CreateAlgorithm in
 * CBC mode with the caller's key and IV and UTF-16 text, so a string made by one can be read by
 * the other only with the same key and IV. EncryptPayload builds its text in the shared regWorker
 * field through AppendSegment and AppendValue, and the Parse helpers read back the formats
 * AppendValue writes. LicenseSettings holds defaults set by its constructor and verifies
 * length-prefixed signed data.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Threading;
using static MessageCatalog.ResourceCrypto;
namespace Licensing {
    internal partial class DiscoveryLicenseProvider : LicenseProvider {
        internal partial class LicenseRecord {
            /// <summary>
            /// Returns false only when a field fails to parse. Base64 or decryption errors happen
            /// before the try block and reach the caller. Fields are assigned as pairs are read, so
            /// a failure midway leaves the earlier fields already updated.
            /// </summary>
            internal bool LoadEncrypted(string data, byte[] key, byte[] iv) {
                byte[] cipherBytes = Convert.FromBase64String(data);
                SymmetricAlgorithm algorithm = MessageCatalog.ResourceCrypto.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                MemoryStream memory = new MemoryStream();
                CryptoStream crypto = new CryptoStream(memory, decryptor, CryptoStreamMode.Write);
                crypto.Write(cipherBytes, 0, cipherBytes.Length);
                // FlushFinalBlock writes the last block, so memory.ToArray below holds the full
                // plaintext.
                crypto.FlushFinalBlock();
                byte[] plainBytes = memory.ToArray();
                memory.Close();
                crypto.Close();
                // The parameter is reused to hold the decrypted text, decoded as UTF-16 to match
                // Encoding.Unicode in EncryptPayload.
                data = System.Text.Encoding.Unicode.GetString(plainBytes, 0, plainBytes.Length);
                try {
                    string[] parts = data.Split('|');
                    // Parts are read as key/value pairs. Five parts give the pairs (0,1) and
                    // (2,3), and the fifth part is ignored. Unknown keys are skipped, and a
                    // repeated key overwrites the earlier value.
                    for (int i = 0; i < parts.Length / 2; i++) {
                        if (parts[i * 2] == LicenseKeys._TaskWorker) {
                            tokenWorker = ParseInt(parts[i * 2 + 1]);
                        } else if (parts[i * 2] == LicenseKeys.m_AttrWorker) {
                            _IndexerWorker = ParseInt(parts[i * 2 + 1]);
                        } else if (parts[i * 2] == LicenseKeys.poolWorker) {
                            m_FactoryWorker = ParseInt(parts[i * 2 + 1]);
                        } else if (parts[i * 2] == LicenseKeys.objectWorker) {
                            descriptorWorker = ParseInt(parts[i * 2 + 1]);
                        } else if (parts[i * 2] == LicenseKeys.productWorker) {
                            // This field is a ulong, so values above the Int32 range parse here,
                            // unlike the ParseInt fields.
                            m_ProccesorWorker = ParseULong(parts[i * 2 + 1]);
                        } else if (parts[i * 2] == LicenseKeys._ErrorWorker) {
                            // The three date fields use the fixed-position layout that ParseDate
                            // reads.
                            m_ReaderWorker = ParseDate(parts[i * 2 + 1]);
                        } else if (parts[i * 2] == LicenseKeys.m_StructWorker) {
                            m_MockWorker = ParseDate(parts[i * 2 + 1]);
                        } else if (parts[i * 2] == LicenseKeys.printerWorker) {
                            m_ClientWorker = ParseDate(parts[i * 2 + 1]);
                        } else if (parts[i * 2] == LicenseKeys.m_ManagerWorker) {
                            specificationWorker = ParseFlag(parts[i * 2 + 1]);
                        } else if (parts[i * 2] == LicenseKeys.configWorker) {
                            fieldWorker = parts[i * 2 + 1];
                        } else if (parts[i * 2] == LicenseKeys.m_WriterWorker) {
                            m_BridgeWorker = parts[i * 2 + 1];
                        } else if (parts[i * 2] == LicenseKeys.exporterWorker) {
                            _IssuerWorker = parts[i * 2 + 1];
                        }
                    }
                } catch {
                    return false;
                }
                return true;
            }
            /// <summary>
            /// Only the exact text AppendValue writes for true gives true. The false text or any
            /// other input gives false rather than an error.
            /// </summary>
            internal bool ParseFlag(string value) {
                if (value == GetString(5656)) {
                    return true;
                }
                return false;
            }
            /// <summary>
            /// Convert.ToInt32 throws on non-numeric or out-of-range text, and LoadEncrypted turns
            /// that into a false result. A null value gives 0.
            /// </summary>
            internal int ParseInt(string value) {
                return Convert.ToInt32(value);
            }
            internal ulong ParseULong(string value) {
                return Convert.ToUInt64(value);
            }
            /// <summary>
            /// Reads fixed positions: characters 0–3 are the year, 4–5 the month and 6–7 the day.
            /// When the text is longer than eight characters, 8–9 are the hour and 10–11 the
            /// minute. Seconds are always zero. An eight-character value takes its hour and minute
            /// from resource strings, and a value of nine to eleven characters makes Substring
            /// throw.
            /// </summary>
            internal DateTime ParseDate(string value) {
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                string hour = GetString(5662);
                string minute = GetString(5656);
                if (value.Length > 8) {
                    hour = value.Substring(8, 2);
                    minute = value.Substring(10, 2);
                }
                // A value ending in this resource suffix is taken as UTC and converted to local
                // time. Otherwise the result has Unspecified kind.
                if (value.EndsWith(GetString(5668))) {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
            }
            /// <summary>
            /// Resets regWorker, writes all twelve key/value pairs in a fixed order, then replaces
            /// the plain text in regWorker with the base64 ciphertext and returns it. LoadEncrypted
            /// matches fields by key rather than position, so the order here is free. That holds
            /// only while no value contains the '|' character it splits on.
            /// </summary>
            internal string EncryptPayload(byte[] key, byte[] iv) {
                regWorker = "";
                AppendSegment(LicenseKeys._TaskWorker);
                AppendValue((object)tokenWorker);
                AppendSegment(LicenseKeys.m_AttrWorker);
                AppendValue((object)_IndexerWorker);
                AppendSegment(LicenseKeys.poolWorker);
                AppendValue((object)m_FactoryWorker);
                AppendSegment(LicenseKeys.objectWorker);
                AppendValue((object)descriptorWorker);
                AppendSegment(LicenseKeys.productWorker);
                AppendValue((object)m_ProccesorWorker);
                AppendSegment(LicenseKeys._ErrorWorker);
                AppendValue((object)m_ReaderWorker);
                AppendSegment(LicenseKeys.m_StructWorker);
                AppendValue((object)m_MockWorker);
                AppendSegment(LicenseKeys.printerWorker);
                AppendValue((object)m_ClientWorker);
                AppendSegment(LicenseKeys.m_ManagerWorker);
                AppendValue((object)specificationWorker);
                AppendSegment(LicenseKeys.configWorker);
                // String values go in as they are. A null string makes AppendValue throw, because
                // null fails every one of its type tests.
                AppendValue(fieldWorker);
                AppendSegment(LicenseKeys.m_WriterWorker);
                AppendValue(m_BridgeWorker);
                AppendSegment(LicenseKeys.exporterWorker);
                AppendValue(_IssuerWorker);
                byte[] plainBytes = System.Text.Encoding.Unicode.GetBytes(regWorker);
                SymmetricAlgorithm algorithm = MessageCatalog.ResourceCrypto.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);
                MemoryStream memory = new MemoryStream();
                CryptoStream crypto = new CryptoStream(memory, encryptor, CryptoStreamMode.Write);
                crypto.Write(plainBytes, 0, plainBytes.Length);
                // FlushFinalBlock encrypts the final padded block; without it the ciphertext in
                // memory would be incomplete.
                crypto.FlushFinalBlock();
                byte[] cipherBytes = memory.ToArray();
                memory.Close();
                crypto.Close();
                // From here on regWorker holds the ciphertext, not the plain record, until the
                // next call resets it.
                regWorker = Convert.ToBase64String(cipherBytes);
                return regWorker;
            }
            /// <summary>
            /// The separator is added only between items, so the first key has none in front of it.
            /// </summary>
            internal void AppendSegment(string segment) {
                if (regWorker.Length > 0) {
                    regWorker += GetString(5678);
                }
                regWorker += segment;
            }
            /// <summary>
            /// Always prefixes the separator, so each value follows its key as the next part. Types
            /// are tested one by one. Int and ulong use the default ToString. A bool writes one of
            /// two resource strings that ParseFlag tells apart. Any other type, or null, throws.
            /// </summary>
            internal void AppendValue(object value) {
                regWorker += GetString(5678);
                if (value is int) {
                    regWorker += ((int)value).ToString();
                    return;
                }
                if (value is DateTime) {
                    // Writes year, month, day, hour and minute back to back with resource format
                    // strings, in the order ParseDate reads them by position. Seconds are dropped.
                    regWorker += ((DateTime)value).Year.ToString(GetString(5684)) + ((DateTime)value).Month.ToString(GetString(5692)) + ((DateTime)value).Day.ToString(GetString(5692)) + ((DateTime)value).Hour.ToString(GetString(5692)) + ((DateTime)value).Minute.ToString(GetString(5692));
                    return;
                }
                if (value is ulong) {
                    regWorker += ((ulong)value).ToString();
                    return;
                }
                if (value is string) {
                    regWorker += value.ToString();
                    return;
                }
                if (value is bool) {
                    if ((bool)value) {
                        regWorker += GetString(5656);
                        return;
                    }
                    regWorker += GetString(5662);
                    return;
                }
                throw new Exception(GetString(5700));
            }
        }
        internal partial class LicenseSettings {
            internal string _MerchantWorker;
            internal ArrayList m_InvocationWorker;
            internal bool wrapperWorker;
            internal bool consumerWorker;
            internal bool parserWorker;
            internal bool m_ServiceWorker;
            internal bool m_UtilsWorker;
            internal string _AlgoWorker;
            internal string m_ParamWorker;
            internal bool expressionWorker;
            internal bool _AnnotationWorker;
            internal bool iteratorWorker;
            internal bool serializerWorker;
            internal bool m_CallbackWorker;
            internal bool pageWorker;
            internal bool _ThreadWorker;
            internal bool m_PolicyWorker;
            internal bool _PrototypeWorker;
            internal string _IdentifierWorker;
            internal bool _DispatcherWorker;
            internal bool m_TemplateWorker;
            internal bool candidateWorker;
            internal string testWorker;
            internal bool _ItemWorker;
            internal int creatorWorker;
            internal string m_ConfigurationWorker;
            internal int _ConnectionWorker;
            internal int m_ParameterWorker;
            internal bool _ValueWorker;
            internal bool _RepositoryWorker;
            internal int _PropertyWorker;
            internal bool _StubWorker;
            internal DateTime advisorWorker;
            internal bool dicWorker;
            internal int m_VisitorWorker;
            internal bool containerWorker;
            internal int m_RulesWorker;
            internal bool m_ExceptionWorker;
            internal int listWorker;
            internal bool m_ParamsWorker;
            internal int _MessageWorker;
            internal bool ruleWorker;
            internal bool producerWorker;
            internal bool _CollectionWorker;
            internal bool m_QueueWorker;
            internal bool tagWorker;
            internal bool m_ResolverWorker;
            internal bool databaseWorker;
            internal bool reponseWorker;
            internal bool _ComposerWorker;
            internal bool m_ComparatorWorker;
            internal bool _DefinitionWorker;
            internal bool m_MappingWorker;
            internal bool m_StatusWorker;
            internal bool m_ProcessWorker;
            internal bool classWorker;
            internal bool m_ObserverWorker;
            internal bool getterWorker;
            internal string codeWorker;
            internal string m_DecoratorWorker;
            internal string _EventWorker;
            internal string _CustomerWorker;
            internal string _ProcWorker;
            internal string _SetterTokenizer;
            internal string _AccountTokenizer;
            internal string _WorkerTokenizer;
            internal string tokenizerTokenizer;
            internal string m_ProxyTokenizer;
            internal string instanceTokenizer;
            internal bool _SingletonTokenizer;
            internal int _AuthenticationTokenizer;
            internal string serverTokenizer;
            internal string _ContextTokenizer;
            internal Hashtable requestTokenizer;
            /// <summary>
            /// Because this field is static, every LicenseSettings instance shares it, and the
            /// constructor does not set it.
            /// </summary>
            internal static LicenseTokenizer attributeTokenizer;
            /// <summary>
            /// Fields not assigned here keep false, 0 or null. advisorWorker is one day after the
            /// local time at construction, so it differs between instances.
            /// </summary>
            public LicenseSettings() {
                _MerchantWorker = "";
                m_InvocationWorker = new ArrayList();
                wrapperWorker = true;
                consumerWorker = true;
                _AlgoWorker = "";
                m_ParamWorker = "";
                iteratorWorker = true;
                pageWorker = true;
                _IdentifierWorker = "";
                _DispatcherWorker = true;
                testWorker = GetString(5736);
                creatorWorker = 28;
                m_ConfigurationWorker = LicenseKeys._ModelWorker;
                _ConnectionWorker = 5;
                _PropertyWorker = 31;
                advisorWorker = DateTime.Now.AddDays(1);
                m_VisitorWorker = 20;
                m_RulesWorker = 10;
                listWorker = 60;
                _MessageWorker = 1;
                producerWorker = true;
                _CollectionWorker = true;
                m_QueueWorker = true;
                tagWorker = true;
                m_ResolverWorker = true;
                databaseWorker = true;
                reponseWorker = true;
                _ComposerWorker = true;
                m_ComparatorWorker = true;
                _DefinitionWorker = true;
                m_MappingWorker = true;
                m_StatusWorker = true;
                classWorker = true;
                m_ObserverWorker = true;
                getterWorker = true;
                codeWorker = GetString(5754);
                m_DecoratorWorker = GetString(6066);
                _EventWorker = GetString(6288);
                _CustomerWorker = GetString(6716);
                _ProcWorker = GetString(6986);
                _SetterTokenizer = GetString(7160);
                _AccountTokenizer = GetString(7494);
                _WorkerTokenizer = GetString(7548);
                tokenizerTokenizer = GetString(7710);
                m_ProxyTokenizer = GetString(7902);
                instanceTokenizer = GetString(8088);
                _SingletonTokenizer = true;
                _AuthenticationTokenizer = 90;
                serverTokenizer = "";
                _ContextTokenizer = GetString(8198);
                requestTokenizer = new Hashtable();
            }
            /// <summary>
            /// Expects a 4-byte little-endian length, that many signature bytes, then the payload.
            /// For 100 bytes with a length of 32, the signature is 32 bytes and the payload 100 − 4
            /// − 32 = 64. Any exception, such as a negative length, yields false instead of
            /// propagating.
            /// </summary>
            internal bool VerifySignature(byte[] data) {
                try {
                    MemoryStream stream = new MemoryStream(data);
                    BinaryReader reader = new BinaryReader(stream);
                    stream.Position = 0;
                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                    // Uses the signature's actual length, so a length prefix larger than the data
                    // gives a short signature and an empty payload rather than an exception.
                    byte[] payload = reader.ReadBytes((int)stream.Length - 4 - signature.Length);
                    reader.Close();
                    // The key is built by CreateRsa from a resource string with size 2048, and
                    // VerifyData alone decides the result.
                    if (VerifyData(CreateRsa(GetString(1500), 2048), payload, signature)) {
                        return true;
                    }
                    return false;
                } catch {
                    return false;
                }
            }
            /// <summary>
            /// Reads a one-byte length followed by that many bytes and moves offset past both. With
            /// offset 0 and buffer[0] = 3, bytes 1–3 are returned and offset becomes 4. Segments
            /// are capped at 255 bytes, and a length that runs past the buffer makes Array.Copy
            /// throw.
            /// </summary>
            private static byte[] ReadSegment(ref int offset, byte[] buffer) {
                byte[] segment = new byte[buffer[offset]];
                Array.Copy(buffer, offset + 1, segment, 0, segment.Length);
                offset = offset + 1 + segment.Length;
                return segment;
            }
        }
    }
}
