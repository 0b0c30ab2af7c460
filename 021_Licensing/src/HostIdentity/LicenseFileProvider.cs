/*
 * Keeps license data in memory and turns one part of it into an encrypted text form and back.
 * LicenseStrings reads a set of key names from the string table once. LicenseState uses those
 * names as keys in a key/value list. Its Encrypt method flattens the list, encrypts it in CBC mode
 * with a key and IV from the caller, and returns Base64 text; LoadProtected reverses those steps
 * and parses each known value back into its typed field. LicenseRecord holds many defaulted
 * settings and can check a length-prefixed, signed binary payload. A round trip only works when
 * both directions get the same key and IV.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections;
using System.Text;
using StringTable;
using System.Security.Cryptography;

namespace HostIdentity
{
    partial class LicenseFileProvider : LicenseProvider
    {
        internal partial class LicenseStrings
        {
            /// <summary>
            /// Runs once, before the first access to any static member of LicenseStrings. Every key
            /// name that LicenseState reads or writes is therefore already loaded from the string
            /// table when LoadProtected or Encrypt first touches these fields.
            /// </summary>
            static LicenseStrings()
            {
                _CreatorComposer = Lookup.GetString(3496);
                _IdentifierComposer = Lookup.GetString(3542);
                databaseComposer = Lookup.GetString(3558);
                objectComposer = Lookup.GetString(3608);
                recordComposer = Lookup.GetString(3648);
                _RequestComposer = Lookup.GetString(3686);
                prototypeComposer = Lookup.GetString(3718);
                _ClassComposer = Lookup.GetString(3756);
                _QueueComposer = Lookup.GetString(3798);
                comparatorComposer = Lookup.GetString(3840);
                m_MessageComposer = Lookup.GetString(3878);
                predicateComposer = Lookup.GetString(3916);
                m_DicComposer = Lookup.GetString(3962);
                _DecoratorComposer = Lookup.GetString(3996);
                _PageComposer = Lookup.GetString(4058);
                tokenComposer = Lookup.GetString(4090);
                _ValComposer = Lookup.GetString(4116);
                broadcasterComposer = Lookup.GetString(4146);
                wrapperComposer = Lookup.GetString(4170);
                _SerializerComposer = Lookup.GetString(4208);
                m_AttributeComposer = Lookup.GetString(4240);
                issuerComposer = Lookup.GetString(4282);
                m_IteratorComposer = Lookup.GetString(4318);
                m_ListenerComposer = Lookup.GetString(4356);
                refComposer = Lookup.GetString(4390);
                advisorComposer = Lookup.GetString(4426);
                _StatusComposer = Lookup.GetString(4454);
                customerComposer = Lookup.GetString(4460);
                authenticationComposer = Lookup.GetString(4466);
                _MappingComposer = Lookup.GetString(4472);
                productComposer = Lookup.GetString(1806);
                readerComposer = Lookup.GetString(1812);
                baseComposer = Lookup.GetString(4478);
                _ContextComposer = Lookup.GetString(4484);
                exceptionComposer = Lookup.GetString(4490);
                m_CandidateComposer = Lookup.GetString(4496);
                factoryComposer = Lookup.GetString(4502);
                ruleComposer = Lookup.GetString(4508);
                publisherComposer = Lookup.GetString(4514);
                containerComposer = Lookup.GetString(4522);
            }
        }
        /// <summary>
        /// Holds the typed values that are stored in the encrypted license text. The constructor
        /// sets every field to a default. LoadProtected overwrites only the fields whose keys
        /// appear in the decrypted text, so any missing key leaves its constructor default in
        /// place.
        /// </summary>
        internal class LicenseState
        {
            internal DateTime roleComposer;
            internal DateTime _ThreadComposer;
            internal DateTime m_VisitorComposer;
            internal int _ParserComposer;
            internal int serviceComposer;
            internal int _TemplateComposer;
            internal ulong setterComposer;
            internal int m_RepositoryComposer;
            internal string m_SchemaComposer;
            internal bool _WatcherComposer;
            internal string m_ServerComposer;
            internal string registryComposer;

            /// <summary>
            /// Text buffer shared by Encrypt, AppendSegment and AppendValue. Encrypt empties it
            /// first and leaves the Base64 result in it when it finishes.
            /// </summary>
            string m_PrinterComposer;

            public LicenseState()
            {
                // The three DateTime fields start at fixed values so they are never
                // default(DateTime) before a load. The first two take the current local time and
                // the third takes 1 January 1700.
                roleComposer = DateTime.Now;
                _ThreadComposer = DateTime.Now;
                m_VisitorComposer = new DateTime(1700, 1, 1);
                _TemplateComposer = 1;
                m_SchemaComposer = "";
                _WatcherComposer = true;
                m_ServerComposer = "";
                registryComposer = "";
                m_PrinterComposer = "";
            }

            /// <summary>
            /// Base64-decodes the data, decrypts it with the given key and IV, and reads the result
            /// as UTF-16 text. It then walks through key/value pairs. Returns false only when a
            /// value fails to parse inside the try block. Bad Base64, a wrong key or bad padding
            /// fail before the try block, so those exceptions reach the caller instead.
            /// </summary>
            internal bool LoadProtected(string data, byte[] key, byte[] iv)
            {
                byte[] encrypted = Convert.FromBase64String(data);
                // The algorithm comes from Lookup, so the block size and the valid key and IV
                // lengths depend on it. Encrypt builds its algorithm the same way and sets the
                // same CBC mode, which is why the two methods stay symmetric.
                SymmetricAlgorithm algorithm = Lookup.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
                cryptoStream.Write(encrypted, 0, encrypted.Length);
                // Processes the final block and removes the padding. Without this call the last
                // block of plaintext would be missing from the output.
                cryptoStream.FlushFinalBlock();
                byte[] plain = output.ToArray();
                output.Close();
                cryptoStream.Close();
                // Encoding.Unicode matches the encoding Encrypt uses. Decoding these bytes as
                // UTF-8 or ASCII would garble the keys, and no branch below would match them.
                data = Encoding.Unicode.GetString(plain, 0, plain.Length);
                try
                {
                    // Even elements are keys and odd elements are values. For example, "k1|5|k2|x"
                    // gives two pairs, (k1,5) and (k2,x).
                    string[] parts = data.Split(new char[] { '|' });
                    // Integer division skips a trailing key that has no value. For example, 5
                    // parts give 2 pairs, and the fifth element is never read. A key that appears
                    // more than once is applied each time, so its last value wins.
                    for (int index = 0; index < parts.Length / 2; index++)
                    {
                        // Unrecognised keys match no branch and are ignored. Fields are assigned
                        // in the order their pairs appear, so if a parse throws halfway through,
                        // the fields assigned before it keep their new values.
                        if (parts[index * 2] == LicenseStrings._StatusComposer)
                        {
                            _ParserComposer = ParseInt(parts[index * 2 + 1]);
                        }
                        else if (parts[index * 2] == LicenseStrings.customerComposer)
                        {
                            serviceComposer = ParseInt(parts[index * 2 + 1]);
                        }
                        else if (parts[index * 2] == LicenseStrings.authenticationComposer)
                        {
                            _TemplateComposer = ParseInt(parts[index * 2 + 1]);
                        }
                        else if (parts[index * 2] == LicenseStrings._MappingComposer)
                        {
                            m_RepositoryComposer = ParseInt(parts[index * 2 + 1]);
                        }
                        else if (parts[index * 2] == LicenseStrings.productComposer)
                        {
                            setterComposer = ParseULong(parts[index * 2 + 1]);
                        }
                        else if (parts[index * 2] == LicenseStrings.readerComposer)
                        {
                            roleComposer = ParseDate(parts[index * 2 + 1]);
                        }
                        else if (parts[index * 2] == LicenseStrings.baseComposer)
                        {
                            _ThreadComposer = ParseDate(parts[index * 2 + 1]);
                        }
                        else if (parts[index * 2] == LicenseStrings.exceptionComposer)
                        {
                            m_VisitorComposer = ParseDate(parts[index * 2 + 1]);
                        }
                        else if (parts[index * 2] == LicenseStrings.m_CandidateComposer)
                        {
                            _WatcherComposer = ParseBool(parts[index * 2 + 1]);
                        }
                        else if (parts[index * 2] == LicenseStrings._ContextComposer)
                        {
                            m_SchemaComposer = parts[index * 2 + 1];
                        }
                        else if (parts[index * 2] == LicenseStrings.factoryComposer)
                        {
                            m_ServerComposer = parts[index * 2 + 1];
                        }
                        else if (parts[index * 2] == LicenseStrings.ruleComposer)
                        {
                            registryComposer = parts[index * 2 + 1];
                        }
                    }
                }
                catch
                {
                    // Catches FormatException or OverflowException from the numeric parsers, and
                    // ArgumentOutOfRangeException from ParseDate on a short date string.
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Returns true only when the value exactly equals the table string 4528. Any other
            /// text, including an empty string, gives false, so a malformed flag never throws.
            /// </summary>
            internal bool ParseBool(string value)
            {
                if (value == Lookup.GetString(4528))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Convert.ToInt32 throws on text that is not a number or is outside the Int32 range.
            /// LoadProtected catches that and returns false.
            /// </summary>
            internal int ParseInt(string value)
            {
                return Convert.ToInt32(value);
            }

            internal ulong ParseULong(string value)
            {
                return Convert.ToUInt64(value);
            }

            /// <summary>
            /// Reads fixed-position digits: yyyyMMdd, optionally followed by HHmm. For example,
            /// "202403150930" gives 2024-03-15 09:30 with seconds set to 0. A string shorter than 8
            /// characters makes Substring throw.
            /// </summary>
            internal DateTime ParseDate(string value)
            {
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                // If the string has only the date part, hour and minute come from these table
                // strings. Convert.ToInt32 must be able to parse both.
                string hour = Lookup.GetString(4534);
                string minute = Lookup.GetString(4528);
                // Any length above 8 needs at least 12 characters. A 10-character value makes the
                // minute Substring throw.
                if (value.Length > 8)
                {
                    hour = value.Substring(8, 2);
                    minute = value.Substring(10, 2);
                }
                // A value ending in table string 4540 is read as UTC and converted to local time.
                // Any other value is built with an unspecified kind and used as given.
                if (value.EndsWith(Lookup.GetString(4540)))
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                else
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
                }
            }

            /// <summary>
            /// Writes all twelve fields as key/value pairs in a fixed order. The keys are the same
            /// twelve that LoadProtected recognises. The text is then encrypted with the given key
            /// and IV and returned as Base64.
            /// </summary>
            internal string Encrypt(byte[] key, byte[] iv)
            {
                // Clears the buffer so a second call on the same instance does not append to the
                // previous output.
                m_PrinterComposer = "";

                // Each field goes in as a key followed by its value. AppendValue picks the text
                // format from the boxed runtime type, so each field's declared type decides how it
                // is written.
                AppendSegment(LicenseStrings._StatusComposer);
                AppendValue(_ParserComposer);

                AppendSegment(LicenseStrings.customerComposer);
                AppendValue(serviceComposer);

                AppendSegment(LicenseStrings.authenticationComposer);
                AppendValue(_TemplateComposer);

                AppendSegment(LicenseStrings._MappingComposer);
                AppendValue(m_RepositoryComposer);

                AppendSegment(LicenseStrings.productComposer);
                AppendValue(setterComposer);

                AppendSegment(LicenseStrings.readerComposer);
                AppendValue(roleComposer);

                AppendSegment(LicenseStrings.baseComposer);
                AppendValue(_ThreadComposer);

                AppendSegment(LicenseStrings.exceptionComposer);
                AppendValue(m_VisitorComposer);

                AppendSegment(LicenseStrings.m_CandidateComposer);
                AppendValue(_WatcherComposer);

                AppendSegment(LicenseStrings._ContextComposer);
                AppendValue(m_SchemaComposer);

                AppendSegment(LicenseStrings.factoryComposer);
                AppendValue(m_ServerComposer);

                AppendSegment(LicenseStrings.ruleComposer);
                AppendValue(registryComposer);

                // Writes the text as UTF-16 bytes so LoadProtected can decode it with
                // Encoding.Unicode.
                byte[] plain = Encoding.Unicode.GetBytes(m_PrinterComposer);
                SymmetricAlgorithm algorithm = Lookup.CreateAlgorithm();
                // Uses the same algorithm source and the same CBC mode as LoadProtected, so the
                // output can be decrypted with the same key and IV.
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(plain, 0, plain.Length);
                cryptoStream.FlushFinalBlock();
                byte[] encrypted = output.ToArray();
                output.Close();
                cryptoStream.Close();
                // The buffer's final value is the Base64 string, which is also the return value.
                m_PrinterComposer = Convert.ToBase64String(encrypted);
                return m_PrinterComposer;
            }

            /// <summary>
            /// Adds a separator only when the buffer already has text. The first key therefore has
            /// no leading separator, while every later key is separated from the value before it.
            /// </summary>
            internal void AppendSegment(string segment)
            {
                if (m_PrinterComposer.Length > 0)
                {
                    m_PrinterComposer += Lookup.GetString(4550);
                }
                m_PrinterComposer += segment;
            }

            /// <summary>
            /// Always adds a separator first, which puts exactly one separator between a key and
            /// its value. Only int, DateTime, ulong, string and bool are accepted; any other type
            /// throws.
            /// </summary>
            internal void AppendValue(object value)
            {
                m_PrinterComposer += Lookup.GetString(4550);
                if (value is int number)
                {
                    m_PrinterComposer += number.ToString();
                }
                else if (value is DateTime date)
                {
                    // Writes year, month, day, hour and minute with no separators between them.
                    // ParseDate reads that layout back by fixed character positions, and seconds
                    // are dropped.
                    m_PrinterComposer += date.Year.ToString(Lookup.GetString(4556)) + date.Month.ToString(Lookup.GetString(4564)) + date.Day.ToString(Lookup.GetString(4564)) + date.Hour.ToString(Lookup.GetString(4564)) + date.Minute.ToString(Lookup.GetString(4564));
                }
                else if (value is ulong bigNumber)
                {
                    m_PrinterComposer += bigNumber.ToString();
                }
                else if (value is string)
                {
                    m_PrinterComposer += value.ToString();
                }
                else if (value is bool flag)
                {
                    if (flag)
                    {
                        m_PrinterComposer += Lookup.GetString(4528);
                    }
                    else
                    {
                        m_PrinterComposer += Lookup.GetString(4534);
                    }
                }
                else
                {
                    // An unsupported boxed type stops Encrypt here, before anything is encrypted.
                    throw new Exception(Lookup.GetString(4572));
                }
            }
        }
        internal partial class LicenseRecord
        {
            /// <summary>
            /// Settings for a loaded license. The constructor gives most of them defaults, and the
            /// rest start at their language defaults: false, 0 or null.
            /// </summary>
            internal string m_ConsumerComposer;
            internal ArrayList m_CodeComposer;
            internal bool _MapperComposer;
            internal bool _InfoComposer;

            internal bool m_TokenizerComposer;
            internal bool _GetterComposer;
            internal bool m_FilterComposer;
            internal string _HelperComposer;
            internal string _GlobalComposer;
            internal bool proxyComposer;
            internal bool m_MockComposer;
            internal bool m_ErrorComposer;
            internal bool interpreterComposer;
            internal bool taskComposer;
            internal bool m_InvocationComposer;
            internal bool m_ExporterComposer;
            internal bool m_ImporterComposer;
            internal bool m_ParamComposer;
            internal string facadeComposer;
            internal bool m_ClientComposer;
            internal bool _AccountComposer;
            internal bool m_EventComposer;
            internal string indexerComposer;
            internal bool m_MapComposer;
            internal int _RegComposer;
            internal string m_ConnectionComposer;
            internal int _ValueComposer;
            internal int processComposer;
            internal bool _InitializerComposer;
            internal bool _ListComposer;
            internal int _ModelComposer;
            internal bool _OrderComposer;
            internal DateTime annotationComposer;
            internal bool m_InterceptorComposer;
            internal int m_WorkerComposer;
            internal bool _TestComposer;
            internal int _BridgeComposer;
            internal bool m_PropertyComposer;
            internal int _StubComposer;
            internal bool m_SpecificationComposer;
            internal int managerComposer;
            internal bool _ObserverComposer;
            internal bool producerComposer;
            internal bool m_StrategyComposer;
            internal bool _SystemComposer;
            internal bool _MerchantComposer;
            internal bool m_AdapterComposer;
            internal bool configurationComposer;
            internal bool m_ProccesorComposer;
            internal bool resolverComposer;
            internal bool m_InstanceComposer;
            internal bool _FieldComposer;
            internal bool rulesComposer;
            internal bool _DispatcherComposer;
            internal bool reponseComposer;
            internal bool m_CollectionComposer;
            internal bool definitionComposer;
            internal bool m_WriterComposer;
            internal string m_TagComposer;
            internal string _StructComposer;
            internal string _AlgoComposer;
            internal string m_MethodComposer;
            internal string _CallbackComposer;
            internal string m_UtilsComposer;
            internal string m_ParameterComposer;
            internal string poolComposer;
            internal string policyComposer;
            internal string _ProcComposer;
            internal string paramsDescriptor;
            internal bool _ConfigDescriptor;
            internal int itemDescriptor;
            internal string composerDescriptor;
            internal string m_SingletonDescriptor;
            internal Hashtable descriptorDescriptor;
            internal static ExpressionOptions m_ExpressionDescriptor;

            /// <summary>
            /// Creates the collections so m_CodeComposer and descriptorDescriptor are never null
            /// after construction. Sets many flags to true, and fills string settings from the
            /// string table or LicenseStrings.
            /// </summary>
            public LicenseRecord()
            {
                m_ConsumerComposer = "";
                m_CodeComposer = new ArrayList();
                _MapperComposer = true;
                _InfoComposer = true;
                _HelperComposer = "";
                _GlobalComposer = "";
                m_ErrorComposer = true;
                m_InvocationComposer = true;
                facadeComposer = "";
                m_ClientComposer = true;
                indexerComposer = Lookup.GetString(4608);
                _RegComposer = 28;
                m_ConnectionComposer = LicenseStrings._DecoratorComposer;
                _ValueComposer = 5;
                _ModelComposer = 31;
                // Set from the local clock at construction time, one day ahead. Two instances
                // created at different moments get different values.
                annotationComposer = DateTime.Now.AddDays(1);
                m_WorkerComposer = 20;
                _BridgeComposer = 10;
                _StubComposer = 60;
                managerComposer = 1;
                producerComposer = true;
                m_StrategyComposer = true;
                _SystemComposer = true;
                _MerchantComposer = true;
                m_AdapterComposer = true;
                configurationComposer = true;
                m_ProccesorComposer = true;
                resolverComposer = true;
                m_InstanceComposer = true;
                _FieldComposer = true;
                rulesComposer = true;
                _DispatcherComposer = true;
                m_CollectionComposer = true;
                definitionComposer = true;
                m_WriterComposer = true;
                m_TagComposer = Lookup.GetString(4626);
                _StructComposer = Lookup.GetString(4938);
                _AlgoComposer = Lookup.GetString(5160);
                m_MethodComposer = Lookup.GetString(5588);
                _CallbackComposer = Lookup.GetString(5858);
                m_UtilsComposer = Lookup.GetString(6032);
                m_ParameterComposer = Lookup.GetString(6366);
                poolComposer = Lookup.GetString(6420);
                policyComposer = Lookup.GetString(6582);
                _ProcComposer = Lookup.GetString(6774);
                paramsDescriptor = Lookup.GetString(6960);
                _ConfigDescriptor = true;
                itemDescriptor = 90;
                composerDescriptor = "";
                m_SingletonDescriptor = Lookup.GetString(7070);
                descriptorDescriptor = new Hashtable();
            }

            /// <summary>
            /// Expects this layout: a 4-byte little-endian length, then that many signature bytes,
            /// then the signed content up to the end. Returns true only when VerifySignature
            /// accepts the pair. Any exception counts as a failed check.
            /// </summary>
            internal bool VerifyPayload(byte[] payload)
            {
                try
                {
                    MemoryStream stream = new MemoryStream(payload);
                    BinaryReader reader = new BinaryReader(stream);
                    stream.Position = 0;
                    // The length prefix is read first and sets how many bytes form the signature.
                    // If the prefix is larger than the remaining data, ReadBytes returns fewer
                    // bytes than requested.
                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                    // The content is whatever follows the prefix and the signature. For example, a
                    // 300-byte payload with prefix 256 has a 256-byte signature and 40 bytes of
                    // content. A prefix too large for the payload makes this count negative,
                    // ReadBytes throws, and the method returns false.
                    byte[] content = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
                    reader.Close();
                    // The key comes from CreateKey, using table string 756 and the value 2048, so
                    // the check does not depend on any data passed in by the caller.
                    if (LicenseFileProvider.VerifySignature(LicenseFileProvider.CreateKey(Lookup.GetString(756), 2048), content, signature) == true)
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    // Covers a payload shorter than 4 bytes, a negative length prefix, and any
                    // exception from key creation or verification.
                    return false;
                }
            }

            /// <summary>
            /// Reads a segment whose length is the single byte at offset, so a segment can be 0 to
            /// 255 bytes long. Then moves offset past it. For example, offset 0 with buffer[0]=3
            /// copies bytes 1 to 3 and leaves offset at 4.
            /// </summary>
            static byte[] ReadSegment(ref int offset, byte[] buffer)
            {
                // The cast reads the length as unsigned. A length that runs past the end of the
                // buffer makes Array.Copy throw before offset changes.
                byte[] segment = new byte[(int)buffer[offset]];
                Array.Copy(buffer, offset + 1, segment, 0, segment.Length);
                offset = offset + 1 + segment.Length;
                return segment;
            }
        }
    }
}
