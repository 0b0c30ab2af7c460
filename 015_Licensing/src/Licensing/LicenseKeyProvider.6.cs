/*
 * Builds a labelled text record from a fixed set of license fields, encrypts it with a symmetric
 * cipher and returns it as Base64; it also checks RSA-signed payloads and holds the defaults a
 * state loader starts from. EncryptContext drives AppendText and AppendValue, which all write into
 * the shared contextReg string. The record is rebuilt from scratch on every call, so it must not
 * be built concurrently on one instance. AdapterStateLoader's fields carry their starting values,
 * several taken from the string lookup table. VerifySignature unpacks a length-prefixed message
 * before handing it to the provider's signature check.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using System.ComponentModel;

namespace Licensing
{
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        internal partial class LicenseData
        {
            #region helpers method
            /// <summary>
            /// Resets contextReg, then appends twelve label/value pairs in a fixed order, each
            /// label from LicenseStorePaths followed by one of this object's fields. The text is
            /// encoded, encrypted in CBC mode with a as the key and b as the IV, and the Base64
            /// ciphertext is both stored back into contextReg and returned. Changing the order or
            /// the set of pairs changes the ciphertext, so any reader of this record must use the
            /// same layout.
            /// </summary>
            internal string EncryptContext(byte[] a, byte[] b)
            {
                contextReg = "";
                AppendText(LicenseKeyProvider.LicenseStorePaths._ResolverReg);
                AppendValue(m_PrinterReg);
                AppendText(LicenseKeyProvider.LicenseStorePaths.m_CandidateReg);
                AppendValue(policyReg);
                AppendText(LicenseKeyProvider.LicenseStorePaths._EventReg);
                AppendValue(m_IssuerReg);
                AppendText(LicenseKeyProvider.LicenseStorePaths.structReg);
                AppendValue(_SystemReg);
                AppendText(LicenseKeyProvider.LicenseStorePaths._ConsumerReg);
                AppendValue(_ProductReg);
                AppendText(LicenseKeyProvider.LicenseStorePaths.m_ObjectReg);
                AppendValue(_StatusReg);
                AppendText(LicenseKeyProvider.LicenseStorePaths.globalReg);
                AppendValue(m_ListenerReg);
                AppendText(LicenseKeyProvider.LicenseStorePaths._RefReg);
                AppendValue(wrapperReg);
                AppendText(LicenseKeyProvider.LicenseStorePaths.m_StrategyReg);
                AppendValue(m_RepositoryReg);
                AppendText(LicenseKeyProvider.LicenseStorePaths._ThreadReg);
                AppendValue(m_ExceptionReg);
                AppendText(LicenseKeyProvider.LicenseStorePaths.m_ReaderReg);
                AppendValue(_PropertyReg);
                AppendText(LicenseKeyProvider.LicenseStorePaths.dispatcherReg);
                AppendValue(_DecoratorReg);
                // Encoding.Unicode, reached here through ASCIIEncoding, is UTF-16 with two bytes
                // per character, so the plaintext is twice the string's length before padding.
                byte[] b1 = ASCIIEncoding.Unicode.GetBytes(contextReg);
                SymmetricAlgorithm des = Resources.StringLookup.CreateCipher();
                des.Mode = CipherMode.CBC;
                ICryptoTransform desEncrypt = des.CreateEncryptor(a, b);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, desEncrypt, CryptoStreamMode.Write);
                cs.Write(b1, 0, b1.Length);
                // FlushFinalBlock writes the padded last block; without it ToArray would miss the
                // tail of the ciphertext.
                cs.FlushFinalBlock();
                byte[] tret1 = ms.ToArray();
                ms.Close();
                cs.Close();
                // After this line contextReg holds the encrypted form, not the readable record
                // built above.
                contextReg = Convert.ToBase64String(tret1);
                return contextReg;
            }
            /// <summary>
            /// Adds the separator from lookup entry 6374 before the label only when contextReg
            /// already holds text, so the record never starts with a separator. Together with
            /// AppendValue this yields label, separator, value, separator, next label.
            /// </summary>
            internal void AppendText(string a)
            {
                if (contextReg.Length > 0)
                {
                    contextReg += Resources.StringLookup.GetString(6374);
                }
                contextReg += a;
            }
            /// <summary>
            /// Always adds the separator first, then writes the value according to its runtime
            /// type. Only int, DateTime, UInt64, string and bool are accepted; null or any other
            /// type reaches the exception at the end. The type tests match the boxed type exactly,
            /// so a long or uint also throws.
            /// </summary>
            internal void AppendValue(object a)
            {
                contextReg += Resources.StringLookup.GetString(6374);
                if (a is int)
                {
                    contextReg += ((int)a).ToString();
                    return;
                }
                if (a is DateTime)
                {
                    // Year, month, day, hour and minute are each formatted with a lookup-table
                    // format string and joined with no separator between them. Seconds and smaller
                    // parts are dropped, so two times within the same minute give the same text.
                    contextReg += ((DateTime)a).Year.ToString(
                        Resources.StringLookup.GetString(6380)) +
                        ((DateTime)a).Month.ToString(
                        Resources.StringLookup.GetString(6388)) +
                        ((DateTime)a).Day.ToString(
                            Resources.StringLookup.GetString(6388)) +
                            ((DateTime)a).Hour.ToString(
                                Resources.StringLookup.GetString(6388)) + ((DateTime)a).Minute.ToString(Resources.StringLookup.GetString(6388));
                    return;
                }
                if (a is UInt64)
                {
                    contextReg += ((UInt64)a).ToString();
                    return;
                }
                if (a is string)
                {
                    contextReg += a.ToString();
                    return;
                }
                if (a is bool)
                {
                    // A boolean becomes one of two lookup strings rather than the framework's
                    // True/False text.
                    if ((bool)a)
                    {
                        contextReg += Resources.StringLookup.GetString(1838);
                        return;
                    }
                    contextReg += Resources.StringLookup.GetString(6358);
                    return;
                }
                throw new Exception(Resources.StringLookup.GetString(6396));
            }
            #endregion
        }
        internal partial class AdapterStateLoader
        {
            internal string getterReg = "";
            internal ArrayList expressionReg = new ArrayList();
            internal bool clientReg = true;
            internal bool fieldReg = true;
            internal bool orderReg;
            internal bool connectionReg;
            internal bool _TestReg;
            internal bool m_HelperReg;
            internal string m_PublisherReg = "";
            internal string m_AttributeReg = "";
            internal bool databaseReg;
            internal bool _ContainerReg;
            internal bool _FacadeReg = true;
            internal bool _PageReg;
            internal bool valueReg;
            internal bool _InfoReg = true;
            internal bool m_FilterReg;
            internal bool configurationReg;
            internal bool _MerchantReg;
            internal string _SerializerReg = "";
            internal bool m_PoolReg = true;
            internal bool _CodeReg;
            internal bool m_ParameterReg;
            internal string authenticationReg = Resources.StringLookup.GetString(6432);
            internal bool m_StubReg;
            internal int m_ConfigReg = 28;
            internal string _ErrorReg = LicenseKeyProvider.LicenseStorePaths.m_AlgoReg;
            internal int _MockReg = 5;
            internal int _MappingReg;
            internal bool m_CollectionReg;
            internal bool _ExporterReg;
            internal int m_ServerReg = 31;
            internal bool serviceReg;
            /// <summary>
            /// Evaluated when the instance is created, so the default lies one day after
            /// construction, in local time.
            /// </summary>
            internal DateTime _AnnotationReg = DateTime.Now.AddDays(1d);
            internal bool m_MapReg;
            internal int _TestsReg = 20;
            internal bool customerReg;
            internal int templateReg = 10;
            internal bool m_IndexerReg;
            internal int m_CallbackReg = 60;
            internal bool _RulesReg;
            internal int _FactoryReg = 1;
            internal bool _ImporterReg;
            internal bool _InvocationReg = true;
            internal bool m_SingletonReg = true;
            internal bool m_BridgeReg = true;
            internal bool definitionReg = true;
            internal bool writerReg = true;
            internal bool advisorReg = true;
            internal bool methodReg = true;
            internal bool _ItemReg = true;
            internal bool _UtilsReg = true;
            internal bool _SetterReg = true;
            internal bool _IdentifierReg = true;
            internal bool registryReg = true;
            internal bool _ProcReg;
            internal bool predicateState = true;
            internal bool _SchemaState = true;
            internal bool m_RegState = true;
            internal string _StateState = Resources.StringLookup.GetString(6450);
            internal string m_TaskState = Resources.StringLookup.GetString(6762);
            internal string m_TokenizerState = Resources.StringLookup.GetString(6984);
            internal string modelState = Resources.StringLookup.GetString(7412);
            internal string interpreterState = Resources.StringLookup.GetString(7682);
            internal string _ProccesorState = Resources.StringLookup.GetString(7856);
            internal string attrState = Resources.StringLookup.GetString(8190);
            internal string initializerState = Resources.StringLookup.GetString(8244);
            internal string m_InterceptorState = Resources.StringLookup.GetString(8406);
            internal string m_AccountState = Resources.StringLookup.GetString(8598);
            internal string m_ComparatorState = Resources.StringLookup.GetString(8784);
            internal bool producerState = true;
            internal int _CreatorState = 90;
            internal string m_PrototypeState = "";
            internal string _RequestState = Resources.StringLookup.GetString(8894);
            internal Hashtable tagState = new Hashtable();
            /// <summary>
            /// Static, so one value is shared by every AdapterStateLoader instance rather than held
            /// per object.
            /// </summary>
            internal static LicenseKeyProvider.AdapterState m_AdapterState;
            public AdapterStateLoader()
            {
            }
            #region helpers method
            /// <summary>
            /// Expects a 4-byte little-endian Int32 length N, then N bytes of signed content, then
            /// the signature filling the rest. For a 300-byte buffer with N = 40, the signature is
            /// 300 - 4 - 40 = 256 bytes. Content and signature go to
            /// LicenseKeyProvider.VerifySignature with a key built from lookup entry 2224. Any
            /// exception, such as one from a negative length, turns into false instead of
            /// propagating.
            /// </summary>
            internal bool VerifySignature(byte[] a)
            {
                try
                {
                    MemoryStream fs = new MemoryStream(a);
                    BinaryReader r = new BinaryReader(fs);
                    fs.Position = 0;
                    byte[] ver = r.ReadBytes(r.ReadInt32());
                    // If N exceeds the bytes present, ReadBytes returns only what is left and the
                    // computed signature length becomes zero, leaving the outcome to the
                    // verification call.
                    byte[] sig = r.ReadBytes((int)(fs.Length - 4 - ver.Length));
                    r.Close();
                    if (LicenseKeyProvider.VerifySignature(LicenseKeyProvider.CreateRsaFromXml(
                        Resources.StringLookup.GetString(2224), 2048),
                        sig, ver))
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
            /// Reads a one-byte length at index a, so pieces hold 0 to 255 bytes, then copies that
            /// many following bytes and moves a past them. With a = 0 and b starting {2, 7, 9}, it
            /// returns {7, 9} and leaves a at 3. A length that runs past the end of b makes
            /// Array.Copy throw.
            /// </summary>
            private static byte[] ReadPrefixedBytes(ref int a, byte[] b)
            {
                byte[] ret = new byte[(int)b[a]];
                Array.Copy(b, a + 1, ret, 0, ret.Length);
                a = a + 1 + ret.Length;
                return ret;
            }
            #endregion
        }
    }
}
