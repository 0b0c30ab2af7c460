/*
 * Reads, writes and checks license data. LicenseData turns a Base64 string, encrypted with a
 * symmetric cipher in CBC mode, into typed members: TryLoad decrypts it, splits the UTF-16 text
 * into name and value pairs and converts each value with the Parse helpers. SerializeAndEncrypt
 * builds the same kind of text with AppendField and AppendValue, which share the m_StructMerchant
 * buffer, then encrypts it. LicenseConfiguration holds configuration defaults and checks an RSA
 * signature on a length-prefixed blob. RegistryKeyHandle wraps a native Windows registry key for
 * opening, creating, reading and writing string values, and closes the key on Dispose or in the
 * finalizer.
 */
using System.IO;
using System.Collections;
using System.ComponentModel;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Licensing
{
	internal partial class HardwareLicenseProvider : System.ComponentModel.LicenseProvider
	{
		internal class LicenseData
		{
			/// <summary>
			/// Field initializers run before this body, so a new instance holds the values set here
			/// and not the declared ones. For example, mapMerchant is declared as 0 but starts at
			/// 1, and _DefinitionMerchant starts true.
			/// </summary>
			public LicenseData()
			{
				ComponentHost.ComponentBootstrapper.SLV0fFIsptsZtjvFft17();
				m_ObserverMerchant = DateTime.Now;
				m_ComparatorMerchant = DateTime.Now;
				// A fixed date far in the past, so any real date read from a license compares
				// later than this default.
				annotationMerchant = new DateTime(1700, 1, 1);
				mapMerchant = 1;
				_SetterMerchant = "";
				_DefinitionMerchant = true;
				templateMerchant = "";
				exceptionMerchant = "";
				m_StructMerchant = "";
			}

			internal DateTime m_ObserverMerchant = new DateTime();
			internal DateTime m_ComparatorMerchant = new DateTime();
			internal DateTime annotationMerchant = new DateTime();
			internal int m_AuthenticationMerchant = 0;
			internal int mappingMerchant = 0;
			internal int mapMerchant = 0;
			internal UInt64 _TagMerchant = 0;
			internal int _InterceptorMerchant = 0;
			internal string _SetterMerchant = "";
			internal bool _DefinitionMerchant = false;
			internal string templateMerchant = "";
			internal string exceptionMerchant = "";
			internal int _PredicateMerchant = 0;
			/// <summary>
			/// The first non-zero value wins: _PredicateMerchant, then _InterceptorMerchant, then
			/// 0. With _PredicateMerchant = 0 and _InterceptorMerchant = 25, the result is 25.
			/// </summary>
			public int ResolveLimit()
			{

				if (_PredicateMerchant != 0)
				{
					return _PredicateMerchant;
				}

				if (_InterceptorMerchant != 0)
				{
					return _InterceptorMerchant;
				}

				return 0;
			}

			/// <summary>
			/// Errors from Base64 decoding and decryption are not caught here and reach the caller.
			/// Only errors while parsing fields are turned into false. Fields whose names don't
			/// appear in the text keep their constructor values.
			/// </summary>
			internal bool TryLoad(string ratingMerchant, byte[] passwordMerchant, byte[] seedMerchant)
			{
				byte[] buffer = Convert.FromBase64String(ratingMerchant);
				SymmetricAlgorithm memberMerchant = TextLookup.TextTable.TyTXRgSF4();
				// CBC mode must match SerializeAndEncrypt, and the key and IV must be the same
				// ones used to encrypt, or FlushFinalBlock fails on padding or the text comes out
				// garbled.
				memberMerchant.Mode = CipherMode.CBC;
				ICryptoTransform transformMerchant = memberMerchant.CreateDecryptor(passwordMerchant, seedMerchant);
				MemoryStream schemeMerchant = new MemoryStream();
				CryptoStream streamMerchant = new CryptoStream(schemeMerchant, transformMerchant, CryptoStreamMode.Write);
				streamMerchant.Write(buffer, 0, buffer.Length);
				// FlushFinalBlock processes the last padded block. Without it, the end of the
				// plaintext would be missing from the MemoryStream.
				streamMerchant.FlushFinalBlock();

				// Get decrypted array
				byte[] decryptMerchant = schemeMerchant.ToArray();
				schemeMerchant.Close();
				streamMerchant.Close();
				// Encoding.Unicode is UTF-16LE, the same encoding SerializeAndEncrypt uses to
				// produce the bytes.
				ratingMerchant = System.Text.Encoding.Unicode.GetString(decryptMerchant, 0, decryptMerchant.Length);

				try
				{
					string[] fieldsMerchant = ratingMerchant.Split(new char[] { '|' });

					// Fields are read as name, value pairs, so the loop runs Length / 2 times.
					// With 5 fields it runs twice and the unpaired last name is ignored. Unknown
					// names are skipped, and if a name repeats, the last value wins.
					for (int section2Merchant = 0; section2Merchant < fieldsMerchant.Length / 2; section2Merchant++)
					{
						if (fieldsMerchant[section2Merchant * 2] == EncodedStrings._RepositoryMerchant)
						{
							// ParseInt throws on text that is not a number. The catch below turns
							// that into false, but fields assigned before the error keep their new
							// values.
							m_AuthenticationMerchant = ParseInt(fieldsMerchant[section2Merchant * 2 + 1]);
						}

						if (fieldsMerchant[section2Merchant * 2] == EncodedStrings.m_ModelMerchant)
						{
							mappingMerchant = ParseInt(fieldsMerchant[section2Merchant * 2 + 1]);
						}

						if (fieldsMerchant[section2Merchant * 2] == EncodedStrings._MerchantMerchant)
						{
							mapMerchant = ParseInt(fieldsMerchant[section2Merchant * 2 + 1]);
						}

						if (fieldsMerchant[section2Merchant * 2] == EncodedStrings._ComposerMerchant)
						{
							_InterceptorMerchant = ParseInt(fieldsMerchant[section2Merchant * 2 + 1]);
						}

						if (fieldsMerchant[section2Merchant * 2] == EncodedStrings.dicMerchant)
						{
							_TagMerchant = ParseULong(fieldsMerchant[section2Merchant * 2 + 1]);
						}

						if (fieldsMerchant[section2Merchant * 2] == EncodedStrings.globalMerchant)
						{
							m_ObserverMerchant = ParseDate(fieldsMerchant[section2Merchant * 2 + 1]);
						}

						if (fieldsMerchant[section2Merchant * 2] == EncodedStrings.clientMerchant)
						{
							m_ComparatorMerchant = ParseDate(fieldsMerchant[section2Merchant * 2 + 1]);
						}

						if (fieldsMerchant[section2Merchant * 2] == EncodedStrings.m_ProxyMerchant)
						{
							annotationMerchant = ParseDate(fieldsMerchant[section2Merchant * 2 + 1]);
						}

						if (fieldsMerchant[section2Merchant * 2] == EncodedStrings.m_IdentifierMerchant)
						{
							_DefinitionMerchant = ParseBool(fieldsMerchant[section2Merchant * 2 + 1]);
						}

						if (fieldsMerchant[section2Merchant * 2] == EncodedStrings.m_RequestMerchant)
						{
							// String values are stored as they are, so a value containing '|'
							// would shift every later pair when split above.
							_SetterMerchant = fieldsMerchant[section2Merchant * 2 + 1];
						}

						if (fieldsMerchant[section2Merchant * 2] == EncodedStrings.m_FieldMerchant)
						{
							templateMerchant = fieldsMerchant[section2Merchant * 2 + 1];
						}

						if (fieldsMerchant[section2Merchant * 2] == EncodedStrings._ProducerMerchant)
						{
							exceptionMerchant = fieldsMerchant[section2Merchant * 2 + 1];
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
			/// Only an exact, case-sensitive match with the table entry that AppendValue writes for
			/// true gives true. Any other text, including null, gives false.
			/// </summary>
			internal bool ParseBool(string _MessageMerchant)
			{
				if (_MessageMerchant == TextLookup.TextTable.KqT1ttjTA(868))
				{
					return true;
				}

				return false;
			}

			internal int ParseInt(string _ConfigurationMerchant)
			{
				// Convert.ToInt32 returns 0 for null and throws FormatException or
				// OverflowException for text that is not a number or is out of range.
				return System.Convert.ToInt32(_ConfigurationMerchant);
			}

			internal UInt64 ParseULong(string queueMerchant)
			{
				return System.Convert.ToUInt64(queueMerchant);
			}

			/// <summary>
			/// Reads fixed positions: year at 0–3, month at 4–5, day at 6–7, and if the text is
			/// longer than 8 characters, hour at 8–9 and minute at 10–11. Text of 9 to 11
			/// characters throws when the minute is read. Seconds are always 0.
			/// </summary>
			internal DateTime ParseDate(string dayMerchant)
			{
				//YEAR MONTH DAY HOUR MINUTE
				//NOW OR UTC
				string yearMerchant = dayMerchant.Substring(0, 4);
				string monthMerchant = dayMerchant.Substring(4, 2);
				string dayMerchant2 = dayMerchant.Substring(6, 2);
				// Default hour and minute for text that has only the year, month and day. They
				// come from the same table entries that AppendValue writes for false and true.
				string hourMerchant = TextLookup.TextTable.KqT1ttjTA(5388);
				string minuteMerchant = TextLookup.TextTable.KqT1ttjTA(868);

				if (dayMerchant.Length > 8)
				{
					hourMerchant = dayMerchant.Substring(8, 2);
					minuteMerchant = dayMerchant.Substring(10, 2);
				}

				// Text ending with this marker is built as a UTC time and then changed to local
				// time. Other text is taken as local time with Kind Unspecified.
				if (dayMerchant.EndsWith(TextLookup.TextTable.KqT1ttjTA(5394)))
				{
					return (new DateTime(Convert.ToInt32(yearMerchant), Convert.ToInt32(monthMerchant), Convert.ToInt32(dayMerchant2), Convert.ToInt32(hourMerchant), Convert.ToInt32(minuteMerchant), 0, DateTimeKind.Utc)).ToLocalTime();
				}
				else
				{
					return new DateTime(Convert.ToInt32(yearMerchant), Convert.ToInt32(monthMerchant), Convert.ToInt32(dayMerchant2), Convert.ToInt32(hourMerchant), Convert.ToInt32(minuteMerchant), 0);
				}
			}

			/// <summary>
			/// Shared work buffer. SerializeAndEncrypt clears it, AppendField and AppendValue
			/// extend it, and when SerializeAndEncrypt finishes it holds the Base64 result it
			/// returned.
			/// </summary>
			private string m_StructMerchant = "";
			/// <summary>
			/// Writes every field in the same name, value order that TryLoad reads, then encrypts
			/// with the same cipher and CBC mode. For TryLoad to read the text back, the separator
			/// added by the Append helpers has to be the '|' it splits on. DateTime fields lose
			/// their seconds on the way.
			/// </summary>
			internal string SerializeAndEncrypt(byte[] passwordMerchant, byte[] seedMerchant)
			{
				// Clearing first matters because AppendField adds a separator only when the buffer
				// is non-empty, so the text starts with a name and not a separator.
				m_StructMerchant = "";
				AppendField(EncodedStrings._RepositoryMerchant);
				AppendValue(m_AuthenticationMerchant);
				AppendField(EncodedStrings.m_ModelMerchant);
				AppendValue(mappingMerchant);
				AppendField(EncodedStrings._MerchantMerchant);
				AppendValue(mapMerchant);
				AppendField(EncodedStrings._ComposerMerchant);
				AppendValue(_InterceptorMerchant);
				AppendField(EncodedStrings.dicMerchant);
				AppendValue(_TagMerchant);
				AppendField(EncodedStrings.globalMerchant);
				AppendValue(m_ObserverMerchant);
				AppendField(EncodedStrings.clientMerchant);
				AppendValue(m_ComparatorMerchant);
				AppendField(EncodedStrings.m_ProxyMerchant);
				AppendValue(annotationMerchant);
				AppendField(EncodedStrings.m_IdentifierMerchant);
				AppendValue(_DefinitionMerchant);
				AppendField(EncodedStrings.m_RequestMerchant);
				AppendValue(_SetterMerchant);
				AppendField(EncodedStrings.m_FieldMerchant);
				AppendValue(templateMerchant);
				AppendField(EncodedStrings._ProducerMerchant);
				AppendValue(exceptionMerchant);
				byte[] encryptedBytesMerchant = System.Text.Encoding.Unicode.GetBytes(m_StructMerchant);
				SymmetricAlgorithm memberMerchant = TextLookup.TextTable.TyTXRgSF4();
				memberMerchant.Mode = CipherMode.CBC;
				ICryptoTransform transformMerchant = memberMerchant.CreateEncryptor(passwordMerchant, seedMerchant);
				MemoryStream schemeMerchant = new MemoryStream();
				CryptoStream streamMerchant = new CryptoStream(schemeMerchant, transformMerchant, CryptoStreamMode.Write);
				streamMerchant.Write(encryptedBytesMerchant, 0, encryptedBytesMerchant.Length);
				streamMerchant.FlushFinalBlock();

				// Get encrypted array
				byte[] encryptMerchant = schemeMerchant.ToArray();
				schemeMerchant.Close();
				streamMerchant.Close();
				m_StructMerchant = System.Convert.ToBase64String(encryptMerchant);
				return m_StructMerchant;
			}

			/// <summary>
			/// Adds a separator only between entries, never before the first name.
			/// </summary>
			internal void AppendField(string m_RulesMerchant)
			{
				if (m_StructMerchant.Length > 0)
				{
					m_StructMerchant = m_StructMerchant + TextLookup.TextTable.KqT1ttjTA(5404);
				}

				m_StructMerchant = m_StructMerchant + m_RulesMerchant;
			}

			/// <summary>
			/// Always adds a separator before the value, so the text alternates as name, separator,
			/// value, separator, name. Only int, DateTime, UInt64, string and bool are supported.
			/// Null or any other type throws.
			/// </summary>
			internal void AppendValue(object serializerMerchant)
			{
				m_StructMerchant = m_StructMerchant + TextLookup.TextTable.KqT1ttjTA(5404);

				if (serializerMerchant is int)
				{
					m_StructMerchant = m_StructMerchant + ((int)serializerMerchant).ToString();
				}
				else if (serializerMerchant is DateTime)
				{
					// Writes year, month, day, hour and minute in that order, which is the order
					// ParseDate reads at fixed positions. Seconds and Kind are not written.
					m_StructMerchant = m_StructMerchant + ((DateTime)serializerMerchant).Year.ToString(TextLookup.TextTable.KqT1ttjTA(5410)) + ((DateTime)serializerMerchant).Month.ToString(TextLookup.TextTable.KqT1ttjTA(5418)) + ((DateTime)serializerMerchant).Day.ToString(TextLookup.TextTable.KqT1ttjTA(5418)) + ((DateTime)serializerMerchant).Hour.ToString(TextLookup.TextTable.KqT1ttjTA(5418)) + ((DateTime)serializerMerchant).Minute.ToString(TextLookup.TextTable.KqT1ttjTA(5418));
				}
				else if (serializerMerchant is UInt64)
				{
					m_StructMerchant = m_StructMerchant + ((UInt64)serializerMerchant).ToString();
				}
				else if (serializerMerchant is string)
				{
					m_StructMerchant = m_StructMerchant + serializerMerchant.ToString();
				}
				else if (serializerMerchant is bool)
				{
					if ((bool)serializerMerchant == true)
					{
						m_StructMerchant = m_StructMerchant + TextLookup.TextTable.KqT1ttjTA(868);
					}
					else
					{
						m_StructMerchant = m_StructMerchant + TextLookup.TextTable.KqT1ttjTA(5388);
					}
				}
				else
				{
					throw new Exception(TextLookup.TextTable.KqT1ttjTA(5426));
				}
			}
		}

		internal partial class LicenseConfiguration
		{
			/// <summary>
			/// Fills in defaults for a new configuration. registryMerchant starts one day after the
			/// moment of construction, and m_ItemMerchant starts as an empty Hashtable instead of
			/// its declared null.
			/// </summary>
			public LicenseConfiguration()
			{
				ComponentHost.ComponentBootstrapper.SLV0fFIsptsZtjvFft17();
				m_CodeMerchant = "";
				_RefMerchant = new ArrayList();
				systemMerchant = true;
				m_ParamsMerchant = true;
				m_RulesMerchant = "";
				serializerMerchant = "";
				m_CandidateMerchant = true;
				m_ConnectionMerchant = true;
				m_UtilsMerchant = "";
				m_DescriptorMerchant = true;
				listenerMerchant = TextLookup.TextTable.KqT1ttjTA(5462);
				threadMerchant = 28;
				filterMerchant = EncodedStrings._ParamRepository;
				_ParameterMerchant = 5;
				queueMerchant = 31;
				registryMerchant = DateTime.Now.AddDays(1);
				processMerchant = 20;
				_SingletonMerchant = 10;
				classMerchant = 60;
				_ProductMerchant = 1;
				visitorMerchant = true;
				invocationMerchant = true;
				watcherMerchant = true;
				m_ImporterMerchant = true;
				stubMerchant = true;
				listMerchant = true;
				m_FacadeMerchant = true;
				m_ParserMerchant = true;
				m_PolicyMerchant = true;
				iteratorMerchant = true;
				m_EventMerchant = true;
				interpreterMerchant = true;
				_AccountMerchant = true;
				m_TestMerchant = true;
				errorMerchant = true;
				m_MethodMerchant = TextLookup.TextTable.KqT1ttjTA(5480);
				containerMerchant = TextLookup.TextTable.KqT1ttjTA(5792);
				m_ConsumerMerchant = TextLookup.TextTable.KqT1ttjTA(6014);
				m_DispatcherMerchant = TextLookup.TextTable.KqT1ttjTA(6442);
				m_StateMerchant = TextLookup.TextTable.KqT1ttjTA(6712);
				propertyMerchant = TextLookup.TextTable.KqT1ttjTA(6886);
				baseMerchant = TextLookup.TextTable.KqT1ttjTA(7220);
				issuerMerchant = TextLookup.TextTable.KqT1ttjTA(7274);
				m_TaskMerchant = TextLookup.TextTable.KqT1ttjTA(7436);
				m_HelperMerchant = TextLookup.TextTable.KqT1ttjTA(7628);
				m_StatusMerchant = TextLookup.TextTable.KqT1ttjTA(7814);
				m_DecoratorMerchant = true;
				m_BridgeMerchant = 90;
				pageMerchant = "";
				m_ObjectMerchant = TextLookup.TextTable.KqT1ttjTA(7924);
				m_ItemMerchant = new Hashtable();
			}

			internal string m_CodeMerchant = "";
			internal ArrayList _RefMerchant = new ArrayList();
			internal bool systemMerchant = false;
			internal bool m_ParamsMerchant = false;
			internal bool _ServiceMerchant = false;
			internal bool attributeMerchant = false;
			internal bool m_CollectionMerchant = false;
			internal bool _AdapterMerchant = false;
			internal string m_RulesMerchant = "";
			internal string serializerMerchant = "";
			internal bool databaseMerchant = false;
			internal bool _ResolverMerchant = false;
			internal bool m_CandidateMerchant = false;
			internal bool m_ExpressionMerchant = false;
			internal bool m_ConfigMerchant = false;
			internal bool m_ConnectionMerchant = false;
			internal bool infoMerchant = false;
			internal bool _ServerMerchant = false;
			internal bool m_WriterMerchant = false;
			internal string m_UtilsMerchant = "";
			internal bool m_DescriptorMerchant = false;
			internal bool m_TokenMerchant = false;
			internal bool recordMerchant = false;
			internal string listenerMerchant = "";
			internal bool m_ValueMerchant = false;
			internal int threadMerchant = 0;
			internal string filterMerchant = "";
			internal int _ParameterMerchant = 0;
			internal int m_StrategyMerchant = 0;
			internal bool _MessageMerchant = false;
			internal bool _ConfigurationMerchant = false;
			internal int queueMerchant = 0;
			internal bool regMerchant = false;
			internal DateTime registryMerchant = new DateTime();
			internal bool creatorMerchant = false;
			internal int processMerchant = 0;
			internal bool _SpecificationMerchant = false;
			internal int _SingletonMerchant = 0;
			internal bool algoMerchant = false;
			internal int classMerchant = 0;
			internal bool m_PublisherMerchant = false;
			internal int _ProductMerchant = 0;
			internal bool _OrderMerchant = false;
			internal bool visitorMerchant = false;
			internal bool invocationMerchant = false;
			internal bool watcherMerchant = false;
			internal bool m_ImporterMerchant = false;
			internal bool stubMerchant = false;
			internal bool listMerchant = false;
			internal bool m_FacadeMerchant = false;
			internal bool m_ParserMerchant = false;
			internal bool m_PolicyMerchant = false;
			internal bool iteratorMerchant = false;
			internal bool m_EventMerchant = false;
			internal bool interpreterMerchant = false;
			internal bool m_MockMerchant = false;
			internal bool _AccountMerchant = false;
			internal bool m_TestMerchant = false;
			internal bool errorMerchant = false;
			internal string m_MethodMerchant = "";
			internal string containerMerchant = "";
			internal string m_ConsumerMerchant = "";
			internal string m_DispatcherMerchant = "";
			internal string m_StateMerchant = "";
			internal string propertyMerchant = "";
			internal string baseMerchant = "";
			internal string issuerMerchant = "";
			internal string m_TaskMerchant = "";
			internal string m_HelperMerchant = "";
			internal string m_StatusMerchant = "";
			internal bool m_DecoratorMerchant = false;
			internal int m_BridgeMerchant = 0;
			internal string pageMerchant = "";
			internal string m_ObjectMerchant = "";
			internal static ClientBundle _IndexerMerchant = null;
			internal Hashtable m_ItemMerchant = null;
			/// <summary>
			/// Expects the blob as a little-endian Int32 signature length, then that many signature
			/// bytes, then the signed payload as the rest. Any exception, such as a negative length
			/// or a blob shorter than 4 bytes, gives false and is not thrown.
			/// </summary>
			internal bool VerifySignature(byte[] stockMerchant)
			{
				try
				{
					MemoryStream streamMerchant = new MemoryStream(stockMerchant);
					BinaryReader readerMerchant = new BinaryReader(streamMerchant);
					streamMerchant.Position = 0;
					Int32 length1Merchant = readerMerchant.ReadInt32();
					byte[] signatureMerchant = readerMerchant.ReadBytes(length1Merchant);
					// The payload length comes from the number of signature bytes actually read.
					// If the declared length runs past the end of the blob, ReadBytes returns
					// fewer bytes and the payload comes out empty.
					byte[] encryptedBytesMerchant = readerMerchant.ReadBytes((int)(streamMerchant.Length - 4 - signatureMerchant.Length));
					readerMerchant.Close();
					// The key comes from a table entry and the 2048 is passed to the verifier
					// together with it.
					ClientBundle verifierMerchant = HardwareLicenseProvider.CreateRsaVerifier(TextLookup.TextTable.KqT1ttjTA(1360), 2048);

					if (HardwareLicenseProvider.VerifySignature(verifierMerchant, encryptedBytesMerchant, signatureMerchant) == true)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				catch
				{
					return false;
				}
			}

			/// <summary>
			/// Reads a chunk that has a one-byte length prefix, so a chunk is at most 255 bytes,
			/// and moves the index past it. For example, with index 0 and cmd[0] = 3, bytes 1 to 3
			/// are returned and the index becomes 4. A chunk that runs past the end of the array
			/// throws from Array.Copy.
			/// </summary>
			private static byte[] ReadChunk(ref int c1Merchant, byte[] cmdMerchant)
			{
				byte[] contentMerchant = new byte[(int)cmdMerchant[c1Merchant]];
				Array.Copy(cmdMerchant, c1Merchant + 1, contentMerchant, 0, contentMerchant.Length);
				c1Merchant = c1Merchant + 1 + contentMerchant.Length;
				return contentMerchant;
			}
		}

		internal sealed partial class RegistryKeyHandle : IDisposable
		{
			/// <summary>
			/// 0x80000001, 0x80000002 and 0x80000003 are the predefined Win32 handles for
			/// HKEY_CURRENT_USER, HKEY_LOCAL_MACHINE and HKEY_USERS.
			/// </summary>
			internal static RegistryKeyHandle OpenCurrentUser()
			{
				return FromHandle(0x80000001, 0);
			}

			internal static RegistryKeyHandle OpenRootKey()
			{
				return FromHandle(_MapRepository, 0);
			}

			internal static RegistryKeyHandle OpenUsers()
			{
				return FromHandle(0x80000003, 0);
			}

			internal static RegistryKeyHandle OpenLocalMachine()
			{
				return FromHandle(0x80000002, 0);
			}

			/// <summary>
			/// Returns null off Windows, when this handle is closed, or for any non-zero status
			/// from RegOpenKeyEx, such as a missing key. Passing true adds write access.
			/// m_InstanceMerchant is added to the access mask and passed on, so the child key keeps
			/// the same flags.
			/// </summary>
			internal RegistryKeyHandle OpenSubKey(string mailMerchant, bool midMerchant = false)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || printerMerchant == UIntPtr.Zero)
					return null;
				UIntPtr versionMerchant;
				var orderMerchant = 0x20019 /* KEY_READ */ | m_InstanceMerchant;
				if (midMerchant) orderMerchant |= 0x20006 /* KEY_WRITE */;
				return RegOpenKeyEx(printerMerchant, mailMerchant, 0, orderMerchant, out versionMerchant) == 0
					? new RegistryKeyHandle(versionMerchant, m_InstanceMerchant, true)
					: null;
			}

			/// <summary>
			/// RegCreateKeyEx opens the key if it already exists and creates it if not. The out
			/// value that says which happened is ignored. Read and write access are requested
			/// together.
			/// </summary>
			internal RegistryKeyHandle CreateSubKey(string mailMerchant)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || printerMerchant == UIntPtr.Zero)
					return null;
				UIntPtr versionMerchant;
				uint userMerchant;
				return RegCreateKeyEx(printerMerchant, mailMerchant, 0, null, 0, 0x2001F /* KEY_READ | KEY_WRITE */
				| m_InstanceMerchant, IntPtr.Zero, out versionMerchant, out userMerchant) == 0
					? new RegistryKeyHandle(versionMerchant, m_InstanceMerchant, true)
					: null;
			}

			/// <summary>
			/// Returns null for a missing value, for any type other than REG_SZ, off Windows, or on
			/// a closed handle. The first query passes no buffer, so it returns only the size in
			/// bytes and the type.
			/// </summary>
			internal string GetStringValue(string mailMerchant)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || printerMerchant == UIntPtr.Zero)
					return null;
				var msMerchant = IntPtr.Zero;
				try
				{
					// Query size and type first; only REG_SZ values are accepted.
					var cookieMerchant = 0u;
					uint companyMerchant; // gets actual type  
					if (RegQueryValueEx(printerMerchant, mailMerchant,
							IntPtr.Zero, out companyMerchant, IntPtr.Zero, ref cookieMerchant) != 0
						|| companyMerchant != 1u /* REG_SZ */)
						return null;

					// re-alloc & retry while ERROR_MORE_DATA  
					while (true)
					{
						// Keeps the size this buffer was allocated with, because the query below
						// overwrites cookieMerchant with the size actually needed or actually
						// written.
						var contextMerchant = cookieMerchant;
						// An empty value reports 0 bytes, so at least 2 bytes are allocated and a
						// UTF-16 terminator fits. A size larger than int.MaxValue throws
						// OverflowException.
						msMerchant = Marshal.AllocHGlobal(checked((int)Math.Max(contextMerchant, 2))); // ≥2 for the UTF-16 '\0'.  
						var statusMerchant =
							RegQueryValueEx(printerMerchant, mailMerchant,
								IntPtr.Zero, out companyMerchant, msMerchant, ref cookieMerchant);
						// ERROR_MORE_DATA means the value grew after the size query.
						// cookieMerchant now holds the new size, so the buffer is freed and the
						// loop allocates again.
						if (statusMerchant == 234 /*ERROR_MORE_DATA*/
							&& companyMerchant == 1u)
						{
							Marshal.FreeHGlobal(msMerchant);
							msMerchant = IntPtr.Zero;
							continue;
						}

						// A reported size larger than the buffer would read past the allocation,
						// so that case returns null.
						if (statusMerchant != 0
							|| companyMerchant != 1u
							|| cookieMerchant > contextMerchant)
							return null;

						// cookieMerchant is in bytes; the UTF-16 terminator is trimmed.    
						return Marshal.PtrToStringUni(msMerchant, (int)(cookieMerchant / 2))
							.TrimEnd('\0');
					}
				}
				finally
				{
					// Frees the last buffer on every exit, including returns from inside the loop.
					if (msMerchant != IntPtr.Zero) Marshal.FreeHGlobal(msMerchant);
				}
			}

			/// <summary>
			/// Does nothing off Windows or on a closed handle. A null value throws when its length
			/// is read, before the registry is touched. A non-zero status throws Win32Exception.
			/// </summary>
			internal void SetStringValue(string mailMerchant, string optionMerchant)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || printerMerchant == UIntPtr.Zero)
					return;
				var valuePtrMerchant = Marshal.StringToHGlobalUni(optionMerchant);
				try
				{
					var resultMerchant = RegSetValueEx(printerMerchant, mailMerchant,
						0, 1u /* REG_SZ */, valuePtrMerchant,
						checked((uint)((optionMerchant.Length + 1) * 2)));
					if (resultMerchant != 0)
						throw new Win32Exception(resultMerchant);
				}
				finally
				{
					Marshal.FreeHGlobal(valuePtrMerchant);
				}
			}

			/// <summary>
			/// RegCloseKey is called only when ruleMerchant is set. The handle is zeroed either
			/// way, so later calls from Dispose or the finalizer do nothing.
			/// </summary>
			public void ReleaseHandle()
			{
				if (printerMerchant != UIntPtr.Zero)
				{
					if (ruleMerchant && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					{
						RegCloseKey(printerMerchant);
					}

					printerMerchant = UIntPtr.Zero;
				}
			}

			public void Dispose()
			{
				ReleaseHandle();
				// Once the handle is released, running the finalizer is not needed.
				GC.SuppressFinalize(this);
			}
			/// <summary>
			/// Releases the handle if Dispose was never called.
			/// </summary>
			~RegistryKeyHandle()
			{
				ReleaseHandle();
			}
		}
	}
}
