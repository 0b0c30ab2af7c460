/*
 * These nested classes hold data for a LicenseProvider subclass. UL74ma5H5OqpklK08X carries a
 * large set of default settings and checks a length-prefixed blob of signature and data.
 * y9vuPUhw12YVMofZ0e wraps a native key handle: it opens or creates child keys and reads or writes
 * string values, and on platforms other than Windows or on a zero handle it returns null or does
 * nothing. RegistrationRecord holds registration fields and converts them to and from a Base64
 * string; the plaintext is UTF-16 key/value text encrypted in CBC mode, with the key and IV
 * supplied by the caller.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace wJB9PfBiQuymWOYqIs
{
    internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
    {
        internal partial class UL74ma5H5OqpklK08X
        {
            internal string listComposer;
            internal System.Collections.ArrayList errorComposer;
            internal bool m_ClassComposer;
            internal bool _VisitorComposer;
            internal bool interceptorComposer;
            internal bool m_AdvisorComposer;
            internal bool _ProcComposer;
            internal bool m_ValParameter;
            internal string m_ComposerParameter;
            internal string parameterParameter;
            internal bool m_DatabaseParameter;
            internal bool _SingletonParameter;
            internal bool predicateParameter;
            internal bool _MapperParameter;
            internal bool publisherParameter;
            internal bool _PageParameter;
            internal bool m_PropertyParameter;
            internal bool m_InstanceParameter;
            internal bool attributeParameter;
            internal string m_CodeParameter;
            internal bool helperParameter;
            internal bool containerParameter;
            internal bool m_ExporterParameter;
            internal string configurationParameter;
            internal bool _IdentifierParameter;
            internal int m_ItemParameter;
            internal string m_ParamParameter;
            internal int m_RecordParameter;
            internal int _AccountParameter;
            internal bool collectionParameter;
            internal bool m_CallbackParameter;
            internal int m_DefinitionParameter;
            internal bool m_FactoryParameter;
            internal DateTime m_WorkerParameter;
            internal bool m_WriterParameter;
            internal int m_RuleParameter;
            internal bool m_MapParameter;
            internal int modelParameter;
            internal bool m_DispatcherParameter;
            internal int prototypeParameter;
            internal bool utilsParameter;
            internal int _StatusParameter;
            internal bool _InfoParameter;
            internal bool m_AnnotationParameter;
            internal bool configParameter;
            internal bool m_StrategyParameter;
            internal bool _GlobalParameter;
            internal bool m_AdapterParameter;
            internal bool taskParameter;
            internal bool _MappingParameter;
            internal bool _TokenizerParameter;
            internal bool m_SchemaParameter;
            internal bool _IssuerParameter;
            internal bool _ExpressionParameter;
            internal bool m_TagParameter;
            internal bool authenticationParameter;
            internal bool m_ResolverParameter;
            internal bool _ComparatorParameter;
            internal bool _ProccesorParameter;
            internal string _ProductParameter;
            internal string clientParameter;
            internal string roleParameter;
            internal string _TemplateParameter;
            internal string _AlgoParameter;
            internal string m_FieldParameter;
            internal string m_ContextParameter;
            internal string m_CustomerParameter;
            internal string systemParameter;
            internal string _ObserverParameter;
            internal string queueParameter;
            internal bool proxyParameter;
            internal int _MerchantParameter;
            /// <summary>
            /// A static field; nothing in this class assigns it.
            /// </summary>
            internal static XGV4pgQQ4BBgIihVxiJ readerParameter;
            internal string _GetterParameter;
            internal string exceptionParameter;
            internal Hashtable _InvocationParameter;

            /// <summary>
            /// Sets defaults only. Fields left unassigned keep their language defaults: false, 0 or
            /// null.
            /// </summary>
            public UL74ma5H5OqpklK08X()
            {
                // Runs before any field is assigned, so every default below is set after this
                // call.
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                listComposer = "";
                errorComposer = new System.Collections.ArrayList();
                m_ClassComposer = true;
                _VisitorComposer = true;
                m_ComposerParameter = "";
                parameterParameter = "";
                predicateParameter = true;
                _PageParameter = true;
                m_CodeParameter = "";
                helperParameter = true;
                configurationParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11025);
                m_ItemParameter = 28;
                m_ParamParameter = OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._SerializerComposer;
                m_RecordParameter = 5;
                m_DefinitionParameter = 31;
                // One day after the moment of construction, in local time.
                m_WorkerParameter = DateTime.Now.AddDays(1);
                m_RuleParameter = 20;
                modelParameter = 10;
                prototypeParameter = 60;
                _StatusParameter = 1;
                m_AnnotationParameter = true;
                configParameter = true;
                m_StrategyParameter = true;
                _GlobalParameter = true;
                m_AdapterParameter = true;
                taskParameter = true;
                _MappingParameter = true;
                _TokenizerParameter = true;
                m_SchemaParameter = true;
                _IssuerParameter = true;
                _ExpressionParameter = true;
                m_TagParameter = true;
                m_ResolverParameter = true;
                _ComparatorParameter = true;
                _ProccesorParameter = true;
                _ProductParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11043);
                clientParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11355);
                roleParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11577);
                _TemplateParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(12005);
                _AlgoParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(12275);
                m_FieldParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(12449);
                m_ContextParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(12783);
                m_CustomerParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(12837);
                systemParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(12999);
                _ObserverParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(13191);
                queueParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(13377);
                proxyParameter = true;
                _MerchantParameter = 90;
                _GetterParameter = "";
                exceptionParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(13487);
                // Starts empty rather than null, so callers can add entries without a null check.
                _InvocationParameter = new Hashtable();
            }

            /// <summary>
            /// Expects the blob as a little-endian Int32 signature length, then the signature
            /// bytes, then the data, which is every remaining byte. For example, a 300-byte blob
            /// that starts with 256 gives 256 signature bytes and 300 - 4 - 256 = 40 data bytes.
            /// The data, the signature and a value built by zihGBVxiJK from a fixed string and 2048
            /// go to mR0GiY5I1k, whose result is returned.
            /// </summary>
            internal bool VerifySignedData(byte[] index)
            {
                try
                {
                    MemoryStream memoryStream = new MemoryStream(index);
                    BinaryReader binaryReader = new BinaryReader(memoryStream);
                    memoryStream.Position = 0;
                    var signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    // The data length comes from the stream length minus the 4-byte prefix and the
                    // bytes actually read as signature, so the data runs to the end of the blob.
                    var data = binaryReader.ReadBytes((int)(memoryStream.Length - 4 - signature.Length));
                    binaryReader.Close();
                    if (OWBMaGXV5tOSrhYBYN.mR0GiY5I1k(OWBMaGXV5tOSrhYBYN.zihGBVxiJK(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7750), 2048), data, signature))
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
            /// Reads a one-byte length at current_pos, copies that many following bytes and
            /// advances the cursor past both. For example, with source {3, a, b, c, ...} and
            /// current_pos 0 it returns {a, b, c} and leaves current_pos at 4. The length byte caps
            /// a field at 255 bytes, and a length that runs past the array makes Array.Copy throw.
            /// </summary>
            static byte[] ReadLengthPrefixed(ref int current_pos, byte[] source)
            {
                byte[] return_value = new byte[(int)source[current_pos]];
                Array.Copy(source, current_pos + 1, return_value, 0, return_value.Length);
                current_pos += 1 + return_value.Length;
                return return_value;
            }
        }

        internal sealed partial class y9vuPUhw12YVMofZ0e : IDisposable
        {
            /// <summary>
            /// Each of these three factories passes one root value and 0 to YFyBItmGQi and differs
            /// only in that value; this one uses the static rules field.
            /// </summary>
            internal static y9vuPUhw12YVMofZ0e CurrentUser()
            {
                return YFyBItmGQi(rules, 0);
            }
            internal static y9vuPUhw12YVMofZ0e Users()
            {
                return YFyBItmGQi(2147483651u, 0);
            }
            internal static y9vuPUhw12YVMofZ0e LocalMachine()
            {
                return YFyBItmGQi(2147483650u, 0);
            }
            /// <summary>
            /// Asks for access bits 131097 combined with decoratorComposer, and adds 131078 when f
            /// is true. A native result of 0 yields a new wrapper around the returned handle. Any
            /// other result, a platform other than Windows or a zero handle gives null.
            /// </summary>
            internal y9vuPUhw12YVMofZ0e OpenSubKey(string e, bool f = false)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _ValueComposer == UIntPtr.Zero)
                {
                    return null;
                }
                // decoratorComposer is also passed to every child wrapper, so the same extra bits
                // carry down to keys opened from it.
                int options = 131097 | decoratorComposer;
                if (f)
                {
                    options |= 131078;
                }
                if (Gh6BmL2IHb(_ValueComposer, e, 0u, options, out var result) == 0u)
                {
                    return new y9vuPUhw12YVMofZ0e(result, decoratorComposer, true);
                }
                return null;
            }
            internal y9vuPUhw12YVMofZ0e CreateSubKey(string e)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _ValueComposer == UIntPtr.Zero)
                {
                    return null;
                }
                // Opens the child key or creates it, asking for access bits 131103 plus
                // decoratorComposer; the out value after result is discarded.
                if (JanBhdsy2M(_ValueComposer, e, 0u, null, 0u, 131103 | decoratorComposer, IntPtr.Zero, out var result, out var _) == 0)
                {
                    return new y9vuPUhw12YVMofZ0e(result, decoratorComposer, true);
                }
                return null;
            }
            /// <summary>
            /// Uses two native calls. The first, with no buffer, returns the stored type and byte
            /// size, and the method gives up unless that call returns 0 and the type is 1. It then
            /// allocates that many bytes, at least 2, and calls again. A return of 234 with type 1
            /// frees the buffer and retries with the size just reported; any other outcome must be
            /// 0 with type 1 and a size that fits the buffer.
            /// </summary>
            internal string GetStringValue(string e)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _ValueComposer == UIntPtr.Zero)
                {
                    return null;
                }
                IntPtr num = IntPtr.Zero;
                try
                {
                    uint rfParameter = 0u;
                    if (PdQBrf58K1(_ValueComposer, e, IntPtr.Zero, out var lfParameter, IntPtr.Zero, ref rfParameter) != 0 || lfParameter != 1u)
                    {
                        return null;
                    }
                    while (true)
                    {
                        uint num2 = rfParameter;
                        // The checked cast throws OverflowException for a reported size above
                        // int.MaxValue, instead of allocating a wrong size.
                        num = Marshal.AllocHGlobal(checked((int)Math.Max(num2, 2u)));
                        int num3 = PdQBrf58K1(_ValueComposer, e, IntPtr.Zero, out lfParameter, num, ref rfParameter);
                        if (num3 != 234 || lfParameter != 1u)
                        {
                            if (num3 != 0 || lfParameter != 1u || rfParameter > num2)
                            {
                                return null;
                            }
                            // The byte count is halved to get UTF-16 characters, and trailing
                            // nulls are trimmed. For example, 6 bytes give 3 characters, "ab\0",
                            // which becomes "ab".
                            return Marshal.PtrToStringUni(num, (int)(rfParameter / 2u)).TrimEnd('\0');
                        }
                        // The buffer is zeroed after freeing so the finally block does not free it
                        // a second time.
                        Marshal.FreeHGlobal(num);
                        num = IntPtr.Zero;
                    }
                }
                finally
                {
                    if (num != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(num);
                    }
                }
            }
            /// <summary>
            /// Writes f with type code 1, and a non-zero native result is thrown as Win32Exception
            /// with that code.
            /// </summary>
            internal void SetStringValue(string e, string f)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _ValueComposer == UIntPtr.Zero)
                {
                    return;
                }
                nint num = Marshal.StringToHGlobalUni(f);
                try
                {
                    // The byte count includes the terminating null character. For example, "abc"
                    // gives (3 + 1) * 2 = 8 bytes.
                    int num2 = mM2Bx0ESib(_ValueComposer, e, 0u, 1u, num, checked((uint)((f.Length + 1) * 2)));
                    if (num2 != 0)
                    {
                        throw new Win32Exception(num2);
                    }
                }
                finally
                {
                    // The unmanaged copy of f is freed on success and on failure.
                    Marshal.FreeHGlobal(num);
                }
            }
            /// <summary>
            /// Safe to call more than once, because the handle is zeroed after the first call. The
            /// native close runs only when m_TestComposer is true and the platform is Windows;
            /// otherwise the handle is only forgotten.
            /// </summary>
            public void Close()
            {
                if (_ValueComposer != UIntPtr.Zero)
                {
                    if (m_TestComposer && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        FGXB5lIZfU(_ValueComposer);
                    }
                    _ValueComposer = UIntPtr.Zero;
                }
            }
            public void Dispose()
            {
                Close();
                // Once Close has run, the finalizer has nothing left to do, so it is skipped.
                GC.SuppressFinalize(this);
            }
            ~y9vuPUhw12YVMofZ0e()
            {
                Close();
            }
        }

        /*
         * Создаем объект для хранения данных о регистрации.
         */
        internal class RegistrationRecord
        {
            /// <summary>
            /// Prefers structComposer, then connectionComposer. For example, 0 and 7 gives 7, 5 and
            /// 7 gives 5, and 0 and 0 gives 0. structComposer is never written or read by the
            /// encrypted form, so after a load only connectionComposer can supply the value.
            /// </summary>
            public int GetEffectiveNumber()
            {
                if (structComposer != 0)
                {
                    return structComposer;
                }
                if (connectionComposer != 0)
                {
                    return connectionComposer;
                }
                return 0;
            }

            /// <summary>
            /// The string fields start as empty strings rather than null because AppendValue throws
            /// on null, so a new record can be saved at once.
            /// </summary>
            public RegistrationRecord()
            {
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                m_TestsComposer = DateTime.Now;
                threadComposer = DateTime.Now;
                // A fixed placeholder date that AppendValue can still format and ParseDate can
                // still read.
                _PrinterComposer = new DateTime(1700, 1, 1);
                m_RulesComposer = 1;
                m_MockComposer = "";
                _SetterComposer = true;
                m_RegistryComposer = "";
                _ConsumerComposer = "";
                m_ProducerComposer = "";
            }

            /// <summary>
            /// Decodes Base64, then decrypts in CBC mode using the algorithm object from TyTXRgSF4,
            /// with rndParameter as key and decoratorParameter as IV. It decodes the bytes as
            /// UTF-16 and splits the text into key/value pairs. Errors in Base64, key size or
            /// padding happen outside the try and reach the caller. Only parsing errors return
            /// false.
            /// </summary>
            internal bool LoadFromEncrypted(string bkParameter, byte[] rndParameter, byte[] decoratorParameter)
            {
                byte[] array = Convert.FromBase64String(bkParameter);
                SymmetricAlgorithm aesCryptoServiceProvider = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.TyTXRgSF4();
                aesCryptoServiceProvider.Mode = CipherMode.CBC;
                // The decryptor uses rndParameter as the key and decoratorParameter as the IV.
                ICryptoTransform transform = aesCryptoServiceProvider.CreateDecryptor(rndParameter, decoratorParameter);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(array, 0, array.Length);
                cryptoStream.FlushFinalBlock();
                byte[] bytes = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                bkParameter = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
                try
                {
                    // The text is split on '|', so the separator SaveToEncrypted writes must also
                    // be '|' for a saved record to load again.
                    string[] array2 = bkParameter.Split(new char[1]
                    {
                        '|'
                    });
                    // Reads items in pairs and ignores a trailing odd item. For example,
                    // "A|1|B|x|C" has 5 items, so only two pairs are read. Unknown keys are
                    // skipped, and a repeated key keeps its last value.
                    for (int i = 0; i < array2.Length / 2; i++)
                    {
                        if (array2[i * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_IndexerComposer)
                        {
                            // Fields are assigned as they are parsed, so a failure partway through
                            // returns false but keeps the fields already changed.
                            m_ManagerComposer = ParseInt(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.reponseComposer)
                        {
                            _OrderComposer = ParseInt(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_CandidateComposer)
                        {
                            m_RulesComposer = ParseInt(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.serviceComposer)
                        {
                            connectionComposer = ParseInt(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.repositoryComposer)
                        {
                            m_InitializerComposer = ParseUInt64(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.eventComposer)
                        {
                            m_TestsComposer = ParseDate(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.stubComposer)
                        {
                            threadComposer = ParseDate(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._MethodComposer)
                        {
                            _PrinterComposer = ParseDate(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.facadeComposer)
                        {
                            _SetterComposer = ParseFlag(array2[i * 2 + 1]);
                        }
                        else if (array2[i * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_TokenComposer)
                        {
                            m_MockComposer = array2[i * 2 + 1];
                        }
                        else if (array2[i * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_WrapperComposer)
                        {
                            m_RegistryComposer = array2[i * 2 + 1];
                        }
                        else if (array2[i * 2] == OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_BaseComposer)
                        {
                            _ConsumerComposer = array2[i * 2 + 1];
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
            /// True only for an exact, case-sensitive match with the same string that AppendValue
            /// writes for true; every other value, including null, gives false.
            /// </summary>
            internal bool ParseFlag(string _Facadeparameter)
            {
                if (_Facadeparameter == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6050))
                {
                    return true;
                }
                return false;
            }
            internal int ParseInt(string xParameter)
            {
                // Non-numeric text throws FormatException, which LoadFromEncrypted turns into
                // false; null gives 0.
                return Convert.ToInt32(xParameter);
            }
            /// <summary>
            /// Reads fixed positions: a 4-digit year, then 2-digit month and day, then optional
            /// 2-digit hour and minute. Seconds are always 0. Input shorter than 8 characters, or 9
            /// to 11 characters, makes Substring throw.
            /// </summary>
            internal System.DateTime ParseDate(string tsParameter)
            {
                string text = tsParameter.Substring(0, 4);
                string text2 = tsParameter.Substring(4, 2);
                string text3 = tsParameter.Substring(6, 2);
                string text4 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11836);
                string text5 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6050);
                // When the text has only the 8-character date, the hour and minute come from the
                // two fixed strings above.
                if (tsParameter.Length > 8)
                {
                    text4 = tsParameter.Substring(8, 2);
                    text5 = tsParameter.Substring(10, 2);
                }
                // With that suffix, the time is read as UTC and converted to local time; without
                // it, the DateTime has Unspecified kind.
                if (tsParameter.EndsWith(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11842)))
                {
                    return new System.DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), 0, System.DateTimeKind.Utc).ToLocalTime();
                }
                return new System.DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), 0);
            }
            /// <summary>
            /// Rebuilds the text from scratch and writes the same 12 keys LoadFromEncrypted
            /// recognises, in its branch order. It encrypts the UTF-16 bytes in CBC mode with
            /// lParameter as key and s58Parameter as IV, then returns the Base64 text. That text is
            /// also kept in m_ProducerComposer.
            /// </summary>
            internal string SaveToEncrypted(byte[] lParameter, byte[] s58Parameter)
            {
                // Clearing the buffer first lets AppendKey know the first key gets no leading
                // separator.
                m_ProducerComposer = "";
                AppendKey(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_IndexerComposer);
                AppendValue(m_ManagerComposer);
                AppendKey(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.reponseComposer);
                AppendValue(_OrderComposer);
                AppendKey(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_CandidateComposer);
                AppendValue(m_RulesComposer);
                AppendKey(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.serviceComposer);
                AppendValue(connectionComposer);
                AppendKey(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.repositoryComposer);
                AppendValue(m_InitializerComposer);
                AppendKey(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.eventComposer);
                AppendValue(m_TestsComposer);
                AppendKey(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.stubComposer);
                AppendValue(threadComposer);
                AppendKey(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o._MethodComposer);
                AppendValue(_PrinterComposer);
                AppendKey(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.facadeComposer);
                AppendValue(_SetterComposer);
                AppendKey(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_TokenComposer);
                AppendValue(m_MockComposer);
                AppendKey(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_WrapperComposer);
                AppendValue(m_RegistryComposer);
                AppendKey(OWBMaGXV5tOSrhYBYN.X386QimMirGb9lnI8o.m_BaseComposer);
                AppendValue(_ConsumerComposer);
                byte[] bytes = Encoding.Unicode.GetBytes(m_ProducerComposer);
                // Any key or IV the algorithm rejects throws here, after the buffer already holds
                // the plaintext.
                SymmetricAlgorithm symmetricAlgorithm = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.TyTXRgSF4();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(lParameter, s58Parameter);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(bytes, 0, bytes.Length);
                cryptoStream.FlushFinalBlock();
                byte[] array = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                m_ProducerComposer = Convert.ToBase64String(array);
                return m_ProducerComposer;
            }
            /// <summary>
            /// Adds the separator only when the buffer is non-empty, so the text starts with a key.
            /// With AppendValue the result runs key, separator, value, separator, key and so on.
            /// </summary>
            internal void AppendKey(string pbdParameter)
            {
                if (m_ProducerComposer.Length > 0)
                {
                    m_ProducerComposer += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11852);
                }
                m_ProducerComposer += pbdParameter;
            }
            /// <summary>
            /// Every value is preceded by the separator. Supported types are int, DateTime, ulong,
            /// string and bool; anything else, including null, throws.
            /// </summary>
            internal void AppendValue(object dataParameter)
            {
                m_ProducerComposer += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11852);
                if (dataParameter is int)
                {
                    m_ProducerComposer += ((int)dataParameter).ToString();
                }
                else if (dataParameter is DateTime)
                {
                    // Writes year, month, day, hour and minute with no separators, and drops
                    // seconds and DateTimeKind. ParseDate reads fixed widths, so these formats
                    // must give a 4-digit year and 2-digit fields for the date to read back.
                    this.m_ProducerComposer = this.m_ProducerComposer + ((DateTime)dataParameter).Year.ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11858)) + ((DateTime)dataParameter).Month.ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11866)) + ((DateTime)dataParameter).Day.ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11866)) + ((DateTime)dataParameter).Hour.ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11866)) + ((DateTime)dataParameter).Minute.ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11866));
                }
                else if (dataParameter is ulong)
                {
                    m_ProducerComposer += ((ulong)dataParameter).ToString();
                }
                else if (dataParameter is string)
                {
                    m_ProducerComposer += dataParameter.ToString();
                }
                else if (dataParameter is bool)
                {
                    if ((bool)dataParameter)
                    {
                        // True and false are written as the same strings that ParseFlag and
                        // ParseDate use, so ParseFlag reads back only the true value as true.
                        m_ProducerComposer += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6050);
                    }
                    else
                    {
                        m_ProducerComposer += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11836);
                    }
                }
                else
                {
                    throw new System.Exception(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11874));
                }
            }
            internal ulong ParseUInt64(string textParameter)
            {
                // Negative or non-numeric text throws, which LoadFromEncrypted turns into false.
                return Convert.ToUInt64(textParameter);
            }
            /// <summary>
            /// The three dates round-trip only to the minute, because AppendValue drops seconds.
            /// </summary>
            internal System.DateTime m_TestsComposer;
            internal System.DateTime threadComposer;
            internal System.DateTime _PrinterComposer;
            internal int m_ManagerComposer;
            internal int _OrderComposer;
            internal int m_RulesComposer;
            internal ulong m_InitializerComposer;
            internal int connectionComposer;
            internal string m_MockComposer;
            internal bool _SetterComposer;
            internal string m_RegistryComposer;
            internal string _ConsumerComposer;
            /// <summary>
            /// Not part of the encrypted text; it takes priority only in GetEffectiveNumber.
            /// </summary>
            internal int structComposer;
            /// <summary>
            /// The build buffer for SaveToEncrypted, which also holds its last Base64 result;
            /// nothing outside this class can reach it.
            /// </summary>
            private string m_ProducerComposer;
        }
    }
}
