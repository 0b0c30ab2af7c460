/*
 * Wraps native Windows registry handles so subkeys can be opened or created and string values read
 * or written, returning null or doing nothing off Windows or once the handle is closed.
 * LicenseData holds a flat set of license fields and turns them into an encrypted text record and
 * back: ToEncryptedString writes key/value pairs into a shared buffer, then AES-CBC encrypts and
 * base64-encodes it, and Load reverses those steps before splitting the pairs apart.
 * DateStampParser holds a large set of defaults and checks a length-prefixed signed byte blob
 * against an embedded 2048-bit RSA verifier.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Helpers;
using Bootstrap;

namespace Licensing
{
	internal partial class AccountLicenseProvider : System.ComponentModel.LicenseProvider
	{
		internal sealed partial class RegistryKeyHandle : IDisposable
		{
			[global::System.Runtime.CompilerServices.SpecialName]
			internal static RegistryKeyHandle GetDefaultRoot()
			{
				return CreateFromHandle(m_FacadeAccount, 0);
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal static RegistryKeyHandle GetUsersRoot()
			{
				return CreateFromHandle(2147483651u, 0);
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal static RegistryKeyHandle GetLocalMachineRoot()
			{
				return CreateFromHandle(2147483650u, 0);
			}

			internal RegistryKeyHandle OpenSubKey(string name, bool writable = false)
			{
				// Every member of this handle begins with this guard, so a closed handle (zero)
				// and a non-Windows host both fall through to the null or no-op path rather than
				// reaching the native call.
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || m_CreatorTag == 0)
				{
					return null;
				}
				// The base access mask is combined with the extra flag bits this handle was
				// created with, so a child key is opened with the same flags as its parent; write
				// rights are added only when requested.
				int num = 131097 | _IndexerTag;
				if (writable)
				{
					num |= 131078;
				}
				nuint handle;
				uint num2 = RegOpenKeyEx(m_CreatorTag, name, 0u, num, out handle);
				if (num2 == 0)
				{
					// The opened native handle is passed with true as the third argument, which
					// Close reads (through specificationTag) when deciding whether to release it.
					return new RegistryKeyHandle(handle, _IndexerTag, true);
				}
				return null;
			}

			internal RegistryKeyHandle CreateSubKey(string name)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || m_CreatorTag == 0)
				{
					return null;
				}
				UIntPtr num;
				uint num2;
				// Creates the key or opens it if it already exists; a nonzero status is reported
				// as null rather than as an exception.
				if (RegCreateKeyEx(m_CreatorTag, name, 0u, null, 0u, 131103 | _IndexerTag, IntPtr.Zero, out num, out num2) == 0)
				{
					return new RegistryKeyHandle(num, _IndexerTag, true);
				}
				return null;
			}

			internal string GetStringValue(string name)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || m_CreatorTag == 0)
				{
					return null;
				}
				IntPtr intPtr = IntPtr.Zero;
				try
				{
					uint lpcbData = 0u;
					// The first query passes no buffer and only learns the size in bytes and the
					// value type; anything other than type 1 (REG_SZ) is treated as absent.
					if (RegQueryValueEx(m_CreatorTag, name, IntPtr.Zero, out var lpType, IntPtr.Zero, ref lpcbData) != 0 || lpType != 1)
					{
						return null;
					}
					while (true)
					{
						uint num = lpcbData;
						// At least 2 bytes are allocated so an empty value still gets a usable
						// buffer; the checked cast throws on sizes beyond int range.
						intPtr = Marshal.AllocHGlobal(checked((int)Math.Max(num, 2u)));
						int num2 = RegQueryValueEx(m_CreatorTag, name, IntPtr.Zero, out lpType, intPtr, ref lpcbData);
						// Status 234 is ERROR_MORE_DATA: the value grew between the two queries,
						// so the buffer is freed and the loop retries with the larger size now
						// held in lpcbData.
						if (num2 != 234 || lpType != 1)
						{
							// A reported size above the allocated one would make the read run past
							// the buffer, so it is rejected along with failures and type changes.
							if (num2 != 0 || lpType != 1 || lpcbData > num)
							{
								return null;
							}
							// Byte count is halved to get UTF-16 characters and trailing
							// terminators are trimmed; for example "abc" stored as 8 bytes yields
							// 4 chars, "abc\0", returned as "abc".
							return Marshal.PtrToStringUni(intPtr, (int)(lpcbData / 2)).TrimEnd('\0');
						}
						// Clearing intPtr after freeing keeps the finally block from freeing the
						// same buffer twice.
						Marshal.FreeHGlobal(intPtr);
						intPtr = IntPtr.Zero;
					}
				}
				finally
				{
					if (intPtr != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(intPtr);
					}
				}
			}

			internal void SetStringValue(string name, string value)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || m_CreatorTag == 0)
				{
					return;
				}
				IntPtr intPtr = Marshal.StringToHGlobalUni(value);
				try
				{
					// Size is in bytes and includes the terminating null: "abc" gives (3 + 1) * 2
					// = 8. Unlike the read path, a failure here throws Win32Exception.
					int num = RegSetValueEx(m_CreatorTag, name, 0u, 1u, intPtr, checked((uint)(value.Length + 1) * 2u));
					if (num != 0)
					{
						throw new Win32Exception(num);
					}
				}
				finally
				{
					Marshal.FreeHGlobal(intPtr);
				}
			}

			public void Close()
			{
				// Zeroing the handle after closing makes repeated Close calls and the finalizer
				// harmless; a handle with specificationTag false is only forgotten, never passed
				// to RegCloseKey.
				if (m_CreatorTag != 0)
				{
					if (specificationTag && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					{
						RegCloseKey(m_CreatorTag);
					}
					m_CreatorTag = 0u;
				}
			}

			public void Dispose()
			{
				Close();
				GC.SuppressFinalize(this);
			}

			~RegistryKeyHandle()
			{
				Close();
			}
		}

		internal class LicenseData
		{
			internal DateTime _TestTag;

			internal DateTime _ItemTag;

			internal DateTime m_ReponseTag;

			internal int m_ProcessTag;

			internal int _InvocationTag;

			internal int _FacadeTag;

			internal ulong _StatusTag;

			internal int _UtilsTag;

			internal string configTag;

			internal bool identifierTag;

			internal string consumerTag;

			internal string prototypeTag;

			internal int _AuthenticationTag;

			private string m_PredicateTag;

			[global::System.Runtime.CompilerServices.SpecialName]
			public int GetEffectiveCount()
			{
				// _AuthenticationTag overrides _UtilsTag when nonzero; neither Load nor
				// ToEncryptedString touches _AuthenticationTag, so it is only set by other code.
				if (_AuthenticationTag != 0)
				{
					return _AuthenticationTag;
				}
				if (_UtilsTag != 0)
				{
					return _UtilsTag;
				}
				return 0;
			}

			public LicenseData()
			{
				Initializer.Initialize();
				_TestTag = DateTime.Now;
				_ItemTag = DateTime.Now;
				// A far-past date serves as the default when the record carries no value for this
				// field.
				m_ReponseTag = new DateTime(1700, 1, 1);
				_FacadeTag = 1;
				configTag = "";
				identifierTag = true;
				consumerTag = "";
				prototypeTag = "";
				m_PredicateTag = "";
			}

			internal bool Load(string data, byte[] key, byte[] iv)
			{
				// Base64 decoding and decryption run outside the try block, so bad input, a wrong
				// key or bad padding throw to the caller instead of returning false.
				byte[] array = Convert.FromBase64String(data);
				byte[] array2 = array;
				SymmetricAlgorithm symmetricAlgorithm = AesAlgorithmFactory.Create();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(array2, 0, array2.Length);
				cryptoStream.FlushFinalBlock();
				byte[] array3 = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				data = Encoding.Unicode.GetString(array3, 0, array3.Length);
				try
				{
					// The text is read as alternating key|value items; with an odd count the last
					// item is dropped, unknown keys are skipped, and a value that itself contains
					// '|' shifts every later pair.
					string[] array4 = data.Split('|');
					// A parse error returns false, but fields assigned before it keep their new
					// values, so a failed Load can leave the object partly updated.
					for (int num2 = 0; num2 < array4.Length / 2; num2++)
					{
						if (array4[num2 * 2] == RegistryKeys.m_ThreadTag)
						{
							m_ProcessTag = ParseInt(array4[num2 * 2 + 1]);
						}
						else if (array4[num2 * 2] == RegistryKeys.m_StateTag)
						{
							_InvocationTag = ParseInt(array4[num2 * 2 + 1]);
						}
						else if (array4[num2 * 2] == RegistryKeys.m_StrategyTag)
						{
							_FacadeTag = ParseInt(array4[num2 * 2 + 1]);
						}
						else if (array4[num2 * 2] == RegistryKeys.m_ProducerTag)
						{
							_UtilsTag = ParseInt(array4[num2 * 2 + 1]);
						}
						else if (array4[num2 * 2] == RegistryKeys._ListTag)
						{
							_StatusTag = ParseULong(array4[num2 * 2 + 1]);
						}
						else if (array4[num2 * 2] == RegistryKeys._TemplateTag)
						{
							_TestTag = ParseDate(array4[num2 * 2 + 1]);
						}
						else if (array4[num2 * 2] == RegistryKeys.taskTag)
						{
							_ItemTag = ParseDate(array4[num2 * 2 + 1]);
						}
						else if (array4[num2 * 2] == RegistryKeys.watcherTag)
						{
							m_ReponseTag = ParseDate(array4[num2 * 2 + 1]);
						}
						else if (array4[num2 * 2] == RegistryKeys.listenerTag)
						{
							identifierTag = ParseBool(array4[num2 * 2 + 1]);
						}
						else if (array4[num2 * 2] == RegistryKeys.m_ExporterTag)
						{
							configTag = array4[num2 * 2 + 1];
						}
						else if (array4[num2 * 2] == RegistryKeys.tokenizerTag)
						{
							consumerTag = array4[num2 * 2 + 1];
						}
						else if (array4[num2 * 2] == RegistryKeys.m_WorkerTag)
						{
							prototypeTag = array4[num2 * 2 + 1];
						}
					}
				}
				catch
				{
					return false;
				}
				return true;
			}

			internal bool ParseBool(string value)
			{
				// Only an exact match with the table string counts as true; any other text,
				// including different casing, is false.
				if (value == AesAlgorithmFactory.GetString(1106))
				{
					return true;
				}
				return false;
			}

			internal int ParseInt(string value)
			{
				return Convert.ToInt32(value);
			}

			internal ulong ParseULong(string value)
			{
				return Convert.ToUInt64(value);
			}

			internal DateTime ParseDate(string value)
			{
				// Reads fixed positions: yyyyMMdd, then optional HHmm at 8–11; for example
				// "202403151230" gives 2024-03-15 12:30. Shorter than 8 characters, or 9 to 11,
				// throws ArgumentOutOfRangeException.
				string text = value.Substring(0, 4);
				string text2 = value.Substring(4, 2);
				string text3 = value.Substring(6, 2);
				string text4 = AesAlgorithmFactory.GetString(5626);
				string format = AesAlgorithmFactory.GetString(1106);
				if (8 < value.Length)
				{
					text4 = value.Substring(8, 2);
					format = value.Substring(10, 2);
				}
				// Values ending in this suffix are taken as UTC and converted to local time; all
				// others are built as unspecified-kind local values.
				if (value.EndsWith(AesAlgorithmFactory.GetString(5632)))
				{
					DateTime obj = new DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(format), 0, DateTimeKind.Utc);
					DateTime result = obj.ToLocalTime();
					return result;
				}
				return new DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(format), 0);
			}

			internal string ToEncryptedString(byte[] key, byte[] iv)
			{
				// The buffer is reset first because AppendKey and AppendValue append to it; after
				// the call it holds the returned base64 text, not the plain record.
				m_PredicateTag = "";
				// Keys are written in a fixed order using the same RegistryKeys names Load matches
				// on; the separator from the string table must be '|' for Load to split the record
				// correctly.
				AppendKey(RegistryKeys.m_ThreadTag);
				AppendValue(m_ProcessTag);
				AppendKey(RegistryKeys.m_StateTag);
				AppendValue(_InvocationTag);
				AppendKey(RegistryKeys.m_StrategyTag);
				AppendValue(_FacadeTag);
				AppendKey(RegistryKeys.m_ProducerTag);
				AppendValue(_UtilsTag);
				AppendKey(RegistryKeys._ListTag);
				AppendValue(_StatusTag);
				AppendKey(RegistryKeys._TemplateTag);
				AppendValue(_TestTag);
				AppendKey(RegistryKeys.taskTag);
				AppendValue(_ItemTag);
				AppendKey(RegistryKeys.watcherTag);
				AppendValue(m_ReponseTag);
				AppendKey(RegistryKeys.listenerTag);
				AppendValue(identifierTag);
				AppendKey(RegistryKeys.m_ExporterTag);
				AppendValue(configTag);
				AppendKey(RegistryKeys.tokenizerTag);
				AppendValue(consumerTag);
				AppendKey(RegistryKeys.m_WorkerTag);
				AppendValue(prototypeTag);
				// Encoded as UTF-16 to match the Encoding.Unicode decoding in Load.
				byte[] bytes = Encoding.Unicode.GetBytes(m_PredicateTag);
				byte[] array = bytes;
				SymmetricAlgorithm symmetricAlgorithm = AesAlgorithmFactory.Create();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(key, iv);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(array, 0, array.Length);
				cryptoStream.FlushFinalBlock();
				byte[] array2 = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				m_PredicateTag = Convert.ToBase64String(array2);
				return m_PredicateTag;
			}

			internal void AppendKey(string key)
			{
				// No separator before the first key, so the record has no leading separator, while
				// AppendValue always adds one between a key and its value.
				if (m_PredicateTag.Length > 0)
				{
					m_PredicateTag += AesAlgorithmFactory.GetString(5642);
				}
				m_PredicateTag += key;
			}

			internal void AppendValue(object value)
			{
				m_PredicateTag += AesAlgorithmFactory.GetString(5642);
				if (value is int)
				{
					m_PredicateTag += ((int)value).ToString();
					return;
				}
				if (value is DateTime)
				{
					// Only year through minute are written, so seconds are lost and no UTC suffix
					// is added; ParseDate reads fixed widths, so these formats must produce 4 and
					// 2 characters.
					m_PredicateTag = m_PredicateTag + ((DateTime)value).Year.ToString(AesAlgorithmFactory.GetString(5648)) + ((DateTime)value).Month.ToString(AesAlgorithmFactory.GetString(5656)) + ((DateTime)value).Day.ToString(AesAlgorithmFactory.GetString(5656)) + ((DateTime)value).Hour.ToString(AesAlgorithmFactory.GetString(5656)) + ((DateTime)value).Minute.ToString(AesAlgorithmFactory.GetString(5656));
					return;
				}
				if (value is ulong)
				{
					m_PredicateTag += ((ulong)value).ToString();
					return;
				}
				if (value is string)
				{
					m_PredicateTag += value.ToString();
					return;
				}
				if (value is bool)
				{
					m_PredicateTag += (((bool)value) ? AesAlgorithmFactory.GetString(1106) : AesAlgorithmFactory.GetString(5626));
					return;
				}
				// Types other than int, DateTime, ulong, string and bool throw, so a new field
				// needs a matching branch here and a parser in Load.
				throw new Exception(AesAlgorithmFactory.GetString(5664));
			}
		}

		internal partial class DateStampParser
		{
			internal string m_DefinitionTag;

			internal ArrayList paramTag;

			internal bool m_ComposerTag;

			internal bool mapperTag;

			internal bool contextTag;

			internal bool interceptorTag;

			internal bool _MappingTag;

			internal bool m_TestsTag;

			internal string m_RecordTag;

			internal string advisorTag;

			internal bool m_RequestTag;

			internal bool _ClassTag;

			internal bool _ModelTag;

			internal bool m_ConnectionTag;

			internal bool m_AnnotationTag;

			internal bool m_MerchantTag;

			internal bool propertyTag;

			internal bool _ErrorTag;

			internal bool infoTag;

			internal string parameterTag;

			internal bool dicTag;

			internal bool _MockTag;

			internal bool regTag;

			internal string collectionTag;

			internal bool m_ClientTag;

			internal int configurationTag;

			internal string serializerTag;

			internal int m_AdapterTag;

			internal int m_WrapperTag;

			internal bool _FilterTag;

			internal bool m_ParserTag;

			internal int _SingletonTag;

			internal bool methodTag;

			internal DateTime _ValueTag;

			internal bool _ObserverTag;

			internal int m_InitializerTag;

			internal bool _ServiceTag;

			internal int m_BroadcasterTag;

			internal bool pageTag;

			internal int paramsTag;

			internal bool _OrderTag;

			internal int m_HelperTag;

			internal bool globalTag;

			internal bool visitorTag;

			internal bool databaseTag;

			internal bool _RoleTag;

			internal bool _ServerTag;

			internal bool _IteratorTag;

			internal bool descriptorTag;

			internal bool procTag;

			internal bool _ProcSetter;

			internal bool m_RuleWriter;

			internal bool accountWriter;

			internal bool structWriter;

			internal bool m_TagWriter;

			internal bool setterWriter;

			internal bool _WriterWriter;

			internal bool _ResolverWriter;

			internal bool codeWriter;

			internal string attrWriter;

			internal string _CandidateWriter;

			internal string repositoryWriter;

			internal string m_ComparatorWriter;

			internal string _EventWriter;

			internal string interpreterWriter;

			internal string m_RegistryWriter;

			internal string m_DispatcherWriter;

			internal string m_FieldWriter;

			internal string schemaWriter;

			internal string m_ContainerWriter;

			internal bool _ManagerWriter;

			internal int callbackWriter;

			internal string m_CustomerWriter;

			internal string m_QueueWriter;

			internal Hashtable decoratorWriter;

			internal static LicenseFactory factoryWriter;

			/// <summary>
			/// Sets defaults for the flag, count and text fields; the text defaults come from the
			/// string table and are not built here.
			/// </summary>
			public DateStampParser()
			{
				Initializer.Initialize();
				m_DefinitionTag = "";
				paramTag = new ArrayList();
				m_ComposerTag = true;
				mapperTag = true;
				m_RecordTag = "";
				advisorTag = "";
				contextTag = true;
				_ModelTag = true;
				m_MerchantTag = true;
				parameterTag = "";
				dicTag = true;
				collectionTag = AesAlgorithmFactory.GetString(5700);
				configurationTag = 28;
				serializerTag = RegistryKeys._MapTag;
				m_AdapterTag = 5;
				_SingletonTag = 31;
				_ValueTag = DateTime.Now.AddDays(1.0);
				m_InitializerTag = 20;
				m_BroadcasterTag = 10;
				paramsTag = 60;
				m_HelperTag = 1;
				visitorTag = true;
				databaseTag = true;
				_RoleTag = true;
				_ServerTag = true;
				_IteratorTag = true;
				descriptorTag = true;
				procTag = true;
				_ProcSetter = true;
				m_RuleWriter = true;
				accountWriter = true;
				structWriter = true;
				m_TagWriter = true;
				_WriterWriter = true;
				_ResolverWriter = true;
				codeWriter = true;
				attrWriter = AesAlgorithmFactory.GetString(5718);
				_CandidateWriter = AesAlgorithmFactory.GetString(6030);
				repositoryWriter = AesAlgorithmFactory.GetString(6252);
				m_ComparatorWriter = AesAlgorithmFactory.GetString(6680);
				_EventWriter = AesAlgorithmFactory.GetString(6950);
				interpreterWriter = AesAlgorithmFactory.GetString(7124);
				m_RegistryWriter = AesAlgorithmFactory.GetString(7458);
				m_DispatcherWriter = AesAlgorithmFactory.GetString(7512);
				m_FieldWriter = AesAlgorithmFactory.GetString(7674);
				schemaWriter = AesAlgorithmFactory.GetString(7866);
				m_ContainerWriter = AesAlgorithmFactory.GetString(8052);
				_ManagerWriter = true;
				callbackWriter = 90;
				m_CustomerWriter = "";
				m_QueueWriter = AesAlgorithmFactory.GetString(8162);
				decoratorWriter = new Hashtable();
			}

			internal bool VerifySignedData(byte[] data)
			{
				try
				{
					MemoryStream memoryStream = new MemoryStream(data);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					// Layout is a 4-byte Int32 length N, N bytes, then the rest of the buffer; for
					// 300 bytes with N = 256 the second read takes 300 - 4 - 256 = 40 bytes.
					byte[] input = binaryReader.ReadBytes(binaryReader.ReadInt32());
					byte[] text = binaryReader.ReadBytes((int)(memoryStream.Length - 4 - input.Length));
					binaryReader.Close();
					// The remainder and the length-prefixed block go to VerifySignature in that
					// order, with a 2048-bit verifier loaded from a table string.
					if (!AccountLicenseProvider.VerifySignature(AccountLicenseProvider.LoadRsaVerifier(AesAlgorithmFactory.GetString(1492), 2048), text, input))
					{
						return false;
					}
					return true;
				}
				catch
				{
					// Any exception, such as a negative or too-large length prefix, is reported as
					// a failed check.
					return false;
				}
			}

			private static byte[] ReadLengthPrefixed(ref int offset, byte[] buffer)
			{
				// The length prefix is a single byte, so at most 255 bytes come back; with offset
				// 0 and buffer[0] = 3, bytes 1–3 are copied and offset becomes 4.
				byte[] result = new byte[(int)buffer[offset]];
				System.Array.Copy(buffer, offset + 1, result, 0, result.Length);
				offset = offset + 1 + result.Length;
				return result;
			}
		}
	}
}
