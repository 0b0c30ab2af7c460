/*
 * Wraps native registry handles and holds two license-related data classes nested in
 * LicenseKeyProvider. RegistryKeyHandle opens, creates, reads and writes string values under a
 * registry key through Win32 calls, giving null or doing nothing on non-Windows platforms or a
 * released handle, and frees its handle through Release, Dispose or its finalizer. LicenseData
 * turns a Base64, symmetrically encrypted 'name|value|name|value' text into typed fields with
 * DecryptAndParse, and ComputeSignature rebuilds that same text from the fields in a fixed order
 * and encrypts it, so both need the same key and IV to round-trip. LicenseSettings2 holds
 * configuration defaults and checks a length-prefixed signature blob against an RSA verifier built
 * from an embedded string.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;

using log4net;

namespace App.Licensing
{
	internal partial class LicenseKeyProvider : LicenseProvider
	{
		internal sealed partial class RegistryKeyHandle : IDisposable
		{
			/// <summary>
			/// Returns a wrapper for a fixed predefined root-key value via FromHandle, passing 0 as
			/// the second argument; LocalMachineHive below does the same with another root value.
			/// </summary>
			[SpecialName]
			internal static RegistryKeyHandle UsersHive()
			{
				return FromHandle(2147483651u, 0);
			}

			[SpecialName]
			internal static RegistryKeyHandle LocalMachineHive()
			{
				return FromHandle(2147483650u, 0);
			}

			/// <summary>
			/// Opens an existing subkey relative to this handle and returns a new wrapper. It
			/// returns null when not on Windows, when this handle has been released, or when
			/// RegOpenKeyEx reports any nonzero result. The caller owns the returned wrapper and
			/// should dispose it.
			/// </summary>
			internal RegistryKeyHandle OpenSubKey(string subKey, bool writable = false)
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && _ClientModel != UIntPtr.Zero)
				{
					// m_FilterModel's bits are ORed into every access mask and passed on to the
					// new wrapper, so a child key carries the same extra flags as its parent.
					int num = 131097 | m_FilterModel;
					if (writable)
					{
						// Adds the write-access bits on top of the read mask. Without them,
						// RegSetValueEx on the returned key fails, and WriteStringValue turns that
						// failure into a Win32Exception.
						num |= 0x20006;
					}
					if (RegOpenKeyEx(_ClientModel, subKey, 0u, num, out var key) == 0)
					{
						return new RegistryKeyHandle(key, m_FilterModel, true);
					}
				}
				return null;
			}

			/// <summary>
			/// Opens the subkey, creating it if missing, with a read-and-write mask. Returns null
			/// on non-Windows, on a released handle, or on any nonzero result. The disposition
			/// output is discarded.
			/// </summary>
			internal RegistryKeyHandle CreateSubKey(string subKey)
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && _ClientModel != UIntPtr.Zero && RegCreateKeyEx(_ClientModel, subKey, 0u, null, 0u, 131103 | m_FilterModel, IntPtr.Zero, out var phkResult, out var _) == 0)
				{
					return new RegistryKeyHandle(phkResult, m_FilterModel, true);
				}
				return null;
			}

			/// <summary>
			/// Returns a REG_SZ (type 1) value as a string. It gives null if the platform, the
			/// handle, the value type or any query fails, and it never converts other value types.
			/// </summary>
			internal string ReadStringValue(string valueName)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _ClientModel == UIntPtr.Zero)
				{
					return null;
				}
				IntPtr intPtr = IntPtr.Zero;
				try
				{
					// The first query passes no buffer, so the API only reports the value's type
					// and its byte size in lpcbData.
					uint lpcbData = 0u;
					if (RegQueryValueEx(_ClientModel, valueName, IntPtr.Zero, out var lpType, IntPtr.Zero, ref lpcbData) != 0 || lpType != 1)
					{
						return null;
					}
					uint cb;
					int num;
					while (true)
					{
						cb = lpcbData;
						// Allocates at least 2 bytes so an empty value still gets a valid buffer.
						// checked turns a size above int.MaxValue into an OverflowException
						// instead of a negative allocation.
						intPtr = Marshal.AllocHGlobal(checked((int)Math.Max(cb, 2u)));
						num = RegQueryValueEx(_ClientModel, valueName, IntPtr.Zero, out lpType, intPtr, ref lpcbData);
						// 234 is the Win32 more-data code: the value grew between the two calls
						// and lpcbData now holds the new size, so the buffer is freed and the loop
						// retries with that size.
						if (num != 234 || lpType != 1)
						{
							break;
						}
						Marshal.FreeHGlobal(intPtr);
						// Cleared so the finally block never frees this buffer a second time.
						intPtr = IntPtr.Zero;
					}
					// lpcbData > cb rejects a reported size larger than the buffer that was
					// actually allocated.
					if (num != 0 || lpType != 1 || lpcbData > cb)
					{
						return null;
					}
					// The byte count is halved to get UTF-16 characters, then trailing terminators
					// are trimmed. For example, 8 bytes give four chars, 'abc' plus a NUL, and
					// 'abc' is returned.
					return Marshal.PtrToStringUni(intPtr, (int)(lpcbData / 2)).TrimEnd('\0');
				}
				finally
				{
					// Frees the buffer on every path out of the try: early returns, the successful
					// return and exceptions.
					if (intPtr != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(intPtr);
					}
				}
			}

			/// <summary>
			/// Stores value as REG_SZ (type 1). It silently does nothing on non-Windows or a
			/// released handle, but throws Win32Exception on any nonzero API result.
			/// </summary>
			internal void WriteStringValue(string valueName, string value)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _ClientModel == UIntPtr.Zero)
				{
					return;
				}
				IntPtr intPtr = Marshal.StringToHGlobalUni(value);
				try
				{
					// The size includes the terminating NUL that StringToHGlobalUni appends, so
					// 'abc' is (3 + 1) * 2 = 8 bytes.
					int num = RegSetValueEx(_ClientModel, valueName, 0u, 1u, intPtr, checked((uint)((value.Length + 1) * 2)));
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

			/// <summary>
			/// Can be called repeatedly, because the handle is zeroed after the first call and
			/// later calls from Dispose or the finalizer then do nothing. RegCloseKey runs only
			/// when _ProcessModel is set; otherwise the wrapper just drops its handle value.
			/// </summary>
			public void Release()
			{
				if (_ClientModel != UIntPtr.Zero)
				{
					if (_ProcessModel && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					{
						RegCloseKey(_ClientModel);
					}
					_ClientModel = UIntPtr.Zero;
				}
			}

			public void Dispose()
			{
				Release();
				// The handle is already released, so running the finalizer would add nothing.
				GC.SuppressFinalize(this);
			}

			~RegistryKeyHandle()
			{
				// Runs only when Dispose was never called, releasing the native handle during
				// garbage collection.
				Release();
			}
		}

		/// <summary>
		/// Decrypted license record. For any name missing from the decrypted text, the value set by
		/// the constructor remains.
		/// </summary>
		internal class LicenseData
		{
			internal DateTime m_ObserverModel;

			internal DateTime testsModel;

			internal DateTime decoratorModel;

			internal int m_PublisherModel;

			internal int m_ValModel;

			internal int _PrototypeModel;

			internal ulong _ContainerModel;

			internal int _CallbackModel;

			internal string m_OrderModel;

			internal bool m_RefModel;

			internal string _ExporterModel;

			internal string _BridgeModel;

			/// <summary>
			/// Neither DecryptAndParse nor ComputeSignature reads or writes this field; it only has
			/// an effect through Quantity.
			/// </summary>
			internal int m_ParamsModel;

			/// <summary>
			/// Scratch text that ComputeSignature builds the plain 'name|value' string in and then
			/// replaces with the Base64 result.
			/// </summary>
			private string issuerModel;

			/// <summary>
			/// Picks the first nonzero of m_ParamsModel and _CallbackModel. With 0 and 5 it returns
			/// 5, with 3 and 5 it returns 3, and with both 0 it returns 0.
			/// </summary>
			[SpecialName]
			public int Quantity()
			{
				if (m_ParamsModel != 0)
				{
					return m_ParamsModel;
				}
				if (_CallbackModel != 0)
				{
					return _CallbackModel;
				}
				return 0;
			}

			public LicenseData()
			{
				m_ObserverModel = DateTime.Now;
				testsModel = DateTime.Now;
				// Fixed early date kept whenever the decrypted text lacks the expressionModel
				// name.
				decoratorModel = new DateTime(1700, 1, 1);
				_PrototypeModel = 1;
				m_OrderModel = "";
				m_RefModel = true;
				_ExporterModel = "";
				_BridgeModel = "";
				issuerModel = "";
			}

			/// <summary>
			/// Decodes Base64, decrypts with the factory's symmetric algorithm in CBC mode using
			/// key and iv, and assigns fields by matching each even-indexed piece against the
			/// LicenseKeys names. Base64 and decryption errors happen before the try and propagate
			/// to the caller. Only parse errors inside the loop return false, and fields assigned
			/// before such a failure keep their new values.
			/// </summary>
			internal bool DecryptAndParse(string data, byte[] key, byte[] iv)
			{
				byte[] array = Convert.FromBase64String(data);

				SymmetricAlgorithm symmetricAlgorithm = CryptoHelpers.AlgorithmFactory.TyTXRgSF4();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(array, 0, array.Length);
				// FlushFinalBlock processes the last block and its padding; without it the final
				// plaintext bytes would be missing from memoryStream, and bad padding or a wrong
				// key throws here.
				cryptoStream.FlushFinalBlock();
				byte[] array2 = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				// Plaintext is read as UTF-16, matching the Encoding.Unicode bytes that
				// ComputeSignature encrypts.
				data = Encoding.Unicode.GetString(array2, 0, array2.Length);
				try
				{
					// Pieces pair up as name then value, so 'a|1|b|2' gives two pairs. A trailing
					// unpaired piece is ignored, unknown names are skipped, and a repeated name
					// keeps its last value. A '|' inside a value would shift every later pair.
					string[] array3 = data.Split('|');
					for (int i = 0; i < array3.Length / 2; i++)
					{
						if (array3[i * 2] == LicenseKeyProvider.LicenseKeys.customerModel)
						{
							m_PublisherModel = ParseInt(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == LicenseKeyProvider.LicenseKeys.merchantModel)
						{
							m_ValModel = ParseInt(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == LicenseKeyProvider.LicenseKeys.setterModel)
						{
							_PrototypeModel = ParseInt(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == LicenseKeyProvider.LicenseKeys.m_IteratorModel)
						{
							_CallbackModel = ParseInt(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == LicenseKeyProvider.LicenseKeys._AttributeModel)
						{
							_ContainerModel = ParseULong(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == LicenseKeyProvider.LicenseKeys._DefinitionModel)
						{
							m_ObserverModel = ParseDate(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == LicenseKeyProvider.LicenseKeys.templateModel)
						{
							testsModel = ParseDate(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == LicenseKeyProvider.LicenseKeys.expressionModel)
						{
							decoratorModel = ParseDate(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == LicenseKeyProvider.LicenseKeys.m_RoleModel)
						{
							m_RefModel = ParseBool(array3[i * 2 + 1]);
						}
						else if (array3[i * 2] == LicenseKeyProvider.LicenseKeys._ListenerModel)
						{
							m_OrderModel = array3[i * 2 + 1];
						}
						else if (array3[i * 2] == LicenseKeyProvider.LicenseKeys.connectionModel)
						{
							_ExporterModel = array3[i * 2 + 1];
						}
						else if (array3[i * 2] == LicenseKeyProvider.LicenseKeys.consumerModel)
						{
							_BridgeModel = array3[i * 2 + 1];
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
			/// Only the exact text '1' is true; '0', 'true' and empty all give false, matching the
			/// 1/0 that AppendValue writes.
			/// </summary>
			internal bool ParseBool(string value)
			{
				if (value == "1")
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// Convert.ToInt32 throws on non-numeric or out-of-range text, which makes
			/// DecryptAndParse return false.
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
			/// Reads yyyyMMdd from fixed positions and, when the text is longer than 8 chars, HHmm
			/// from positions 8 to 11. With only 8 digits the time becomes 00:01, since the minute
			/// defaults to '1'. A trailing 'Z' marks the digits as UTC and the result is converted
			/// to local time; otherwise the kind is unspecified. Seconds are always 0, and text
			/// shorter than 8 chars throws from Substring.
			/// </summary>
			internal DateTime ParseDate(string value)
			{
				string s = value.Substring(0, 4);
				string s2 = value.Substring(4, 2);
				string s3 = value.Substring(6, 2);
				string s4 = "0";
				string s5 = "1";
				if (value.Length > 8)
				{
					s4 = value.Substring(8, 2);
					s5 = value.Substring(10, 2);
				}
				if (value.EndsWith("Z"))
				{
					return new DateTime(Convert.ToInt32(s), Convert.ToInt32(s2), Convert.ToInt32(s3), Convert.ToInt32(s4), Convert.ToInt32(s5), 0, DateTimeKind.Utc).ToLocalTime();
				}
				return new DateTime(Convert.ToInt32(s), Convert.ToInt32(s2), Convert.ToInt32(s3), Convert.ToInt32(s4), Convert.ToInt32(s5), 0);
			}

			/// <summary>
			/// Rebuilds the same 'name|value' text that DecryptAndParse accepts, in a fixed order
			/// over twelve fields. It then encrypts that text with the same algorithm, CBC mode,
			/// key and iv and returns it as Base64, which is also left in issuerModel.
			/// m_ParamsModel is not included.
			/// </summary>
			internal string ComputeSignature(byte[] key, byte[] iv)
			{
				// Reset so that AppendField's empty check leaves out the leading separator;
				// otherwise a result left from a previous call would prefix the new text.
				issuerModel = "";
				AppendField(LicenseKeyProvider.LicenseKeys.customerModel);
				AppendValue(m_PublisherModel);
				AppendField(LicenseKeyProvider.LicenseKeys.merchantModel);
				AppendValue(m_ValModel);
				AppendField(LicenseKeyProvider.LicenseKeys.setterModel);
				AppendValue(_PrototypeModel);
				AppendField(LicenseKeyProvider.LicenseKeys.m_IteratorModel);
				AppendValue(_CallbackModel);
				AppendField(LicenseKeyProvider.LicenseKeys._AttributeModel);
				AppendValue(_ContainerModel);
				AppendField(LicenseKeyProvider.LicenseKeys._DefinitionModel);
				AppendValue(m_ObserverModel);
				AppendField(LicenseKeyProvider.LicenseKeys.templateModel);
				AppendValue(testsModel);
				AppendField(LicenseKeyProvider.LicenseKeys.expressionModel);
				AppendValue(decoratorModel);
				AppendField(LicenseKeyProvider.LicenseKeys.m_RoleModel);
				AppendValue(m_RefModel);
				AppendField(LicenseKeyProvider.LicenseKeys._ListenerModel);
				AppendValue(m_OrderModel);
				AppendField(LicenseKeyProvider.LicenseKeys.connectionModel);
				AppendValue(_ExporterModel);
				AppendField(LicenseKeyProvider.LicenseKeys.consumerModel);
				AppendValue(_BridgeModel);
				byte[] bytes = Encoding.Unicode.GetBytes(issuerModel);

				SymmetricAlgorithm symmetricAlgorithm = CryptoHelpers.AlgorithmFactory.TyTXRgSF4();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(key, iv);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(bytes, 0, bytes.Length);
				cryptoStream.FlushFinalBlock();
				byte[] array = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				issuerModel = Convert.ToBase64String(array);
				return issuerModel;
			}

			/// <summary>
			/// Adds a separator only once the text is non-empty, so the text starts with a name
			/// rather than '|'.
			/// </summary>
			internal void AppendField(string name)
			{
				if (issuerModel.Length > 0)
				{
					issuerModel += "|";
				}
				issuerModel += name;
			}

			/// <summary>
			/// Always adds '|' before the value, which gives 'name|value' pairs. int, ulong,
			/// string, bool and DateTime each have their own format, and any other type throws.
			/// </summary>
			internal void AppendValue(object value)
			{
				issuerModel += "|";
				if (value is int)
				{
					issuerModel += ((int)value).ToString();
				}
				else if (value is DateTime)
				{
					// Formats as yyyyMMddHHmm, the 12-digit form that ParseDate reads back.
					// Seconds and DateTimeKind are dropped and no 'Z' is added, so a re-parsed
					// value has minute precision and unspecified kind.
					issuerModel = issuerModel + ((DateTime)value).Year.ToString("0000") + ((DateTime)value).Month.ToString("00") + ((DateTime)value).Day.ToString("00") + ((DateTime)value).Hour.ToString("00") + ((DateTime)value).Minute.ToString("00");
				}
				else if (value is ulong)
				{
					issuerModel += ((ulong)value).ToString();
				}
				else if (value is string)
				{
					issuerModel += value.ToString();
				}
				else if (value is bool)
				{
					if ((bool)value)
					{
						issuerModel += "1";
					}
					else
					{
						issuerModel += "0";
					}
				}
				else
				{
					throw new Exception("Unmatched type");
				}
			}
		}

		internal partial class LicenseSettings2
		{
			/// <summary>
			/// This class's fields get their starting values in the constructor; any field not set
			/// there keeps the CLR default of false, 0 or null.
			/// </summary>
			internal string _MockModel;

			internal ArrayList paramModel;

			internal bool readerModel;

			internal bool advisorModel;

			internal bool recordModel;

			internal bool _RegistryModel;

			internal bool m_InfoModel;

			internal bool taskModel;

			internal string m_PredicateModel;

			internal string m_PolicyModel;

			internal bool adapterModel;

			internal bool schemaModel;

			internal bool m_ParameterModel;

			internal bool _StatusModel;

			internal bool m_ManagerModel;

			internal bool proxyModel;

			internal bool _RepositoryModel;

			internal bool m_CollectionModel;

			internal bool _QueueModel;

			internal string valueModel;

			internal bool _RuleModel;

			internal bool structModel;

			internal bool m_ResolverModel;

			internal string m_InterceptorModel;

			internal bool m_SingletonModel;

			internal int _AlgoModel;

			internal string _FieldModel;

			internal int m_TestModel;

			internal int m_StubModel;

			internal bool m_ItemModel;

			internal bool watcherModel;

			internal int m_AccountModel;

			internal bool codeModel;

			internal DateTime comparatorModel;

			internal bool _ContextModel;

			internal int factoryModel;

			internal bool regModel;

			internal int m_UtilsModel;

			internal bool m_WorkerModel;

			internal int objectModel;

			internal bool m_PrinterModel;

			internal int parserModel;

			internal bool specificationModel;

			internal bool productModel;

			internal bool configModel;

			internal bool m_TokenizerModel;

			internal bool m_BroadcasterModel;

			internal bool writerModel;

			internal bool m_ClassModel;

			internal bool importerModel;

			internal bool m_MapModel;

			internal bool _IdentifierModel;

			internal bool m_ThreadModel;

			internal bool _IndexerModel;

			internal bool dispatcherModel;

			internal bool invocationModel;

			internal bool m_ProducerModel;

			internal bool _ProcModel;

			internal bool _InitializerRules;

			internal string _AttributeRules;

			internal string definitionRules;

			internal string publisherRules;

			internal string issuerRules;

			internal string m_ReaderRules;

			internal string schemaRules;

			internal string _ParameterRules;

			internal string _ResolverRules;

			internal string codeRules;

			internal string comparatorRules;

			internal string m_ContextRules;

			internal bool m_ProcRules;

			internal int m_MethodHelper;

			internal string _WrapperHelper;

			internal string serializerHelper;

			internal Hashtable _ModelHelper;

			/// <summary>
			/// Static, so a single instance is shared by all LicenseSettings2 objects; nothing in
			/// this class assigns it.
			/// </summary>
			internal static RsaSignatureVerifier _RulesHelper;

			public LicenseSettings2()
			{
				_MockModel = "";
				paramModel = new ArrayList();
				readerModel = true;
				advisorModel = true;
				m_PredicateModel = "";
				m_PolicyModel = "";
				m_ParameterModel = true;
				proxyModel = true;
				valueModel = "";
				_RuleModel = true;
				m_InterceptorModel = "";
				_AlgoModel = 28;
				_FieldModel = LicenseKeyProvider.LicenseKeys._ProccesorModel;
				m_TestModel = 5;
				m_AccountModel = 31;
				// Computed from local time at construction, so instances created at different
				// moments hold different values.
				comparatorModel = DateTime.Now.AddDays(1.0);
				factoryModel = 20;
				m_UtilsModel = 10;
				objectModel = 60;
				parserModel = 1;
				productModel = true;
				configModel = true;
				m_TokenizerModel = true;
				m_BroadcasterModel = true;
				writerModel = true;
				m_ClassModel = true;
				importerModel = true;
				m_MapModel = true;
				_IdentifierModel = true;
				m_ThreadModel = true;
				_IndexerModel = true;
				dispatcherModel = true;
				m_ProducerModel = true;
				_ProcModel = true;
				_InitializerRules = true;
				// This and the following rule strings are pipe-separated lists of dotted numeric
				// identifiers, and entries repeat within a list.
				_AttributeRules = "2.5.4.43|2.5.4.44|1.2.840.113549.1.9.14|1.2.840.113549.1.9.15|1.2.840.113549.1.9.7|1.2.840.113549.1.9.14|1.3.6.1.4.1.311.20.2|2.5.29.37|1.3.6.1.5.5.7.1.1|1.3.6.1.4.1.311.2.1.10|2.5.29.17|2.5.29.15|2.5.29.37|1.3.6.1.4.1.311.20.2.2|1.3.6.1.5.5.7.3|1.3.6.1.4.1.311.10.3.12|1.3.6.1.4.1.311.10.3.4|1.3.6.1.5.5.7.3.4|1.2.840.113549.1.9.7|1.2.840.113549.1.9.14";
				definitionRules = "2.5.4.43|2.5.4.44|1.2.840.113549.1.9.14|1.2.840.113549.1.9.15|1.2.840.113549.1.9.7|1.2.840.113549.1.9.14|1.3.6.1.4.1.311.20.2|2.5.29.37|1.3.6.1.5.5.7.1.1|1.3.6.1.4.1.311.2.1.10|2.5.29.17|2.5.29.15|2.5.29.37|1.3.6.1.4.1.311.20.2.2|1.3.6.1.5.5.7.3|1.3.6.1.4.1.311.10.3.12|1.3.6.1.4.1.311.10.3.4|1.3.6.1.5.5.7.3.4|1.2.840.113549.1.9.7|1.2.840.113549.1.9.14|2.5.29.15|1.3.6.1.4.1.311.60.2.1.1|1.3.6.1.4.1.311.60.2.1.2|1.3.6.1.4.1.311.60.2.1.3|1.2.840.113549.1.9.1|1.2.840.113549.1.9.7|1.2.840.113549.1.9.14|1.3.6.1.4.1.311.10.11|1.2.840.113549.1.9.15|1.3.6.1.4.1.311.10.10.1|1.3.6.1.5.5.7.3.3|1.2.840.113549.1.9.9|1.2.840.113549.1.9.20|2.5.29.17|1.3.6.1.4.1.311.10.9.1|1.3.6.1.4.1.311.20.2.2|1.2.840.113549.1.9.7|2.5.29.37|1.3.6.1.5.5.7.1.1|1.3.6.1.4.1.311.20.2.3|1.2.840.113556.1.4.221|1.3.6.1.4.1.311.2.1.21|1.3.6.1.5.5.7.1.14|1.3.6.1.5.5.7.3.1|1.3.6.1.5.5.7.3.2|1.2.840.113549.1.9.16.2.47|1.3.6.1.5.5.7.1.1|1.3.6.1.5.5.7.48.1.1|1.3.6.1.5.5.7.48.1.1|1.3.6.1.4.1.311.3.3.1|1.3.6.1.4.1.311.60.2.1.2|2.5.29.15";
				publisherRules = "2.5.29.37|1.2.840.113549.1.9.15|1.2.840.113549.1.9.14|1.2.840.113549.1.9.14|1.3.6.1.4.1.311.10.11|2.5.4.44|1.2.840.113549.1.9.14|1.2.840.113549.1.9.15|1.3.6.1.4.1.311.10.10.1|2.5.29.37|1.3.6.1.5.5.7.3.3|1.2.840.113549.1.9.9|1.2.840.113549.1.9.20|2.5.29.17|2.5.29.15|1.3.6.1.4.1.311.10.9.1|2.5.29.15|1.3.6.1.4.1.311.20.2.2|1.2.840.113549.1.9.7|1.3.6.1.4.1.311.20.2.3|2.5.29.37|1.3.6.1.4.1.311.20.2.2|1.3.6.1.5.5.7.1.1|1.2.840.113556.1.4.221|1.3.6.1.4.1.311.2.1.21|1.2.840.113549.1.9.15|1.2.840.113549.1.9.14|1.3.6.1.5.5.7.1.14|1.3.6.1.5.5.7.3.1|1.3.6.1.5.5.7.3.2|1.2.840.113549.1.9.16.2.47|1.3.6.1.5.5.7.1.1|1.3.6.1.5.5.7.48.1.1|1.3.6.1.5.5.7.48.1.1|1.3.6.1.4.1.311.3.3.1|1.3.6.1.4.1.311.60.2.1.2|2.5.29.15";
				issuerRules = "2.5.29.37|1.3.6.1.5.5.7|1.3.6.1.5.5.7|1.3.6.1.5.5.7.2.1|1.3.6.1.4.1.311.2|1.3.6.1.5.5.7.48.1.2|1.2.840.113549.1.9.15|1.2.840.113549.1.9.14|1.3.6.1.5.5.7.3|1.3.6.1.5.5.7.48.1.5|1.3.6.1.5.5.7.48.1|1.3.6.1.5.5.7.48.2|1.2.840.113549.1.9.8|1.3.6.1.4.1.311.20.2|1.3.6.1.4.1.311.10.11|1.3.6.1.4.1.311.20.2.2|1.3.6.1.5.5.7.3|2.5.29.17|2.5.29.19|2.5.29.14|2.5.29.15|2.5.29.37|2.5.29.36|2.5.29.32|2.5.29.35|2.5.29.31|2.5.29.30|1.3.6.1.5.5.7.2.2|1.3.6.1.4.1.311.10.10.1|1.3.6.1.4.1.311.10.9.1|1.3.6.1.4.1.311.20.2.3|1.2.840.113556.1.4.221|1.3.6.1.4.1.311.21.8|1.3.6.1.4.1.311.21|1.3.6.1.4.1.311.21.2|1.3.6.1.4.1.311.21.10|1.2.840.113549.1.9.14|1.3.6.1.4.1.311.10.3.4|1.3.6.1.4.1.311.10.11|1.3.6.1.4.1.311.10.3.1|1.3.6.1.4.1.311.10.5|1.2.840.113549.1.9.16.1.4|1.3.6.1.4.1.311.10.3.3|1.3.6.1.4.1.311.10.3.4.1|1.3.6.1.4.1.311.10.3.10|1.3.6.1.4.1.311.10.3.11|1.3.6.1.4.1.311.10.3.12|1.3.6.1.5.2.3.4|2.16.840.12.3.1.7.1|2.16.840.1.101.2.1.2.1.11|2.16.840.1.101.2.1.2.77|2.16.840.1.101.2.1.2.79|2.16.840.1.101.2.1.2.75|1.2.840.113549.1.9.4|2.16.840.1.101.3.4.2.2|1.3.36.3.3.1.2|1.2.840.113549.3.14|2.5.29.15";
				m_ReaderRules = "2.5.29.37|2.5.29.37|1.3.6.1.4.1.311.20.1|1.3.6.1.4.1.311.20.2.1|1.3.6.1.4.1.311.20.2.2|1.3.6.1.4.1.311.20.2.3|1.3.6.1.4.1.311.21.7|1.3.6.1.4.1.311.21.10|1.2.840.113549.1.9.16.1.9|1.2.840.113549.1.9.16.1.30|1.3.6.1.4.1.311.61.1.1|1.3.6.1.4.1.311.2.1.21|1.3.6.1.4.1.311.2.1.22|2.5.29.15";
				schemaRules = "1.3.6.1.5.5.7.48.1.5|1.3.6.1.5.5.7.48.1|1.2.840.113549.1.9.15|1.3.6.1.4.1.311.10.10.1|1.3.6.1.4.1.311.10.9.1|2.5.29.15|1.3.6.1.4.1.311.10.3.12|1.3.6.1.4.1.311.10.3.4|2.5.29.37|1.3.6.1.5.5.7.48.1.2|1.2.840.113549.1.9.14|1.3.6.1.5.5.7.3.3|1.3.6.1.5.5.7.1.1|1.3.6.1.5.5.7.1.14|1.3.6.1.4.1.311.20.2.2|1.3.6.1.5.5.7.3|1.2.840.113549.1.9.16.2.47|1.3.6.1.5.5.7.1.1|1.3.6.1.5.5.7.48.1.1|1.3.6.1.5.5.7.48.1.1|1.2.840.113549.1.9.14";
				_ParameterRules = "1.2.840.113549.1.9.15|1.3.6.1.4.1.311.10.10.1|1.3.6.1.4.1.311.10.9.1|2.5.29.37|2.5.29.17|1.3.6.1.4.1.311.60.2.1.1|1.3.6.1.4.1.311.60.2.1.2|1.3.6.1.4.1.311.60.2.1.3|1.3.6.1.4.1.311.10.11|1.3.6.1.4.1.311.20.2.2|1.3.6.1.5.5.7.3.3|1.2.840.113549.1.9.14|2.5.29.37|1.2.840.113549.1.9.16.2.47|1.3.6.1.5.5.7.48.1.1";
				_ResolverRules = "1.2.840.113549.1.9.15|1.2.840.113549.1.9.14|1.3.6.1.4.1.311.10.10.1|1.3.6.1.4.1.311.10.9.1|1.3.6.1.4.1.311.60.2.1.1|1.3.6.1.4.1.311.60.2.1.2|1.3.6.1.4.1.311.60.2.1.3|2.5.29.17|2.5.29.15|1.3.6.1.4.1.311.20.2.2|2.5.29.15|1.3.6.1.4.1.311.20.2.3|2.5.29.37|1.3.6.1.4.1.311.20.2.2|1.3.6.1.4.1.311.21.7|1.3.6.1.4.1.311.2.1.21|1.3.6.1.5.5.7.3.3|1.3.6.1.4.1.311.10.3.1|1.3.6.1.4.1.311.10.5|1.3.6.1.4.1.311.20.2.2|1.3.6.1.4.1.311.10.3.4|1.3.6.1.4.1.311.21.10|1.3.6.1.4.1.311.10.11|1.3.6.1.5.5.7.48.2|1.3.6.1.4.1.311.54.1.2|1.3.6.1.5.5.7.48.2|1.3.6.1.4.1.311.21.10|1.2.840.113549.1.9.16.2.47|1.3.6.1.5.5.7.1.1|1.3.6.1.5.5.7.48.1.1|2.5.29.37|1.3.6.1.5.5.7.48.1.2|2.5.29.37|1.3.6.1.5.5.7.48.1|1.3.6.1.5.5.7.48.1.2";
				codeRules = "1.3.6.1.4.1.311.20.2.2|1.2.840.113549.1.9.16.1.4|1.2.840.113549.1.9.15|1.2.840.113549.1.9.14|1.3.6.1.5.5.7.3|1.3.36.3.3.1.2|1.2.840.113549.1.9.15|1.3.6.1.4.1.311.20.2.2|1.3.6.1.4.1.311.20.2.3|1.3.6.1.5.5.7.3|1.3.6.1.4.1.311.10.3.1|1.3.6.1.4.1.311.10.10.1|1.3.6.1.5.2.3.4|1.3.6.1.5.5.7.3.3|1.3.6.1.4.1.311.10.3.12|1.3.6.1.4.1.311.10.3.4|1.3.6.1.4.1.311.10.3.10|2.5.29.19|2.5.29.37|1.3.6.1.4.1.311.10.9.1|1.3.6.1.4.1.311.60.2.1.1|1.3.6.1.4.1.311.60.2.1.2|2.16.840.12.3.1.7.1|1.3.6.1.4.1.311.10.3.3";
				comparatorRules = "1.2.840.113549.1.9.16.2.47|1.3.6.1.4.1.311.10.9.1|2.5.29.37|2.5.29.37|1.3.6.1.4.1.311.10.10.1|1.3.6.1.5.5.7.48.1.1|2.5.29.37|1.2.840.113549.1.9.16.2.47|1.2.840.113549.1.9.15|1.3.6.1.4.1.311.10.9.1|1.3.6.1.4.1.311.2.1.21|1.3.6.1.4.1.311.10.10.1|2.5.29.37|2.5.29.17|2.5.29.37|1.3.6.1.4.1.311.10.3.12|1.3.6.1.4.1.311.20.2.2|1.3.6.1.5.5.7.1.14|1.3.6.1.5.5.7.3|1.3.6.1.4.1.311.10.3.1|1.3.6.1.4.1.311.10.10.1|1.3.6.1.4.1.311.10.3.1|1.3.6.1.4.1.311.10.3.4|2.5.29.15|1.2.840.113549.1.9.1|1.3.6.1.4.1.311.10.10.1|1.3.6.1.4.1.311.10.3.1|1.3.6.1.5.5.7.3.2|1.2.840.113549.1.9.7|2.5.29.17|2.5.29.15|1.3.6.1.4.1.311.20.2.3|1.2.840.113549.1.9.7|1.3.6.1.5.5.7.1.14|2.5.29.37|1.3.6.1.4.1.311.10.3.1|1.3.6.1.4.1.311.10.3.4|2.5.29.37";
				m_ContextRules = "1.3.6.1.4.1.311.60.2.1.1|2.5.29.37|2.5.29.37|2.5.29.37|2.5.29.37|2.5.29.14|2.5.29.37|2.5.29.37|2.5.29.15|2.5.29.37|1.2.840.113549.1.9.15|2.5.4.12|1.3.6.1.4.1.311.3.3.1|2.5.29.37|1.3.6.1.4.1.311.20.2.2|1.3.6.1.4.1.311.21.7|1.3.6.1.4.1.311.20.2.2|2.5.29.18|1.3.6.1.5.5.7.3.2|2.5.29.35|1.3.6.1.5.5.7.1.1|1.3.6.1.5.5.7.3.9|1.3.6.1.5.5.7.3.9|1.3.6.1.4.1.311.2.1.21|1.3.6.1.4.1.311.2.1.22|1.3.6.1.5.5.7.3.9|2.5.29.17|2.5.29.15";
				m_ProcRules = true;
				m_MethodHelper = 90;
				_WrapperHelper = "";
				serializerHelper = "1.2.840.113549.1.9.3";
				_ModelHelper = new Hashtable();
			}

			/// <summary>
			/// Expects a little-endian Int32 n, then n signature bytes, then the signed payload
			/// filling the rest. With 300 bytes and n = 256, the payload is 300 - 4 - 256 = 40
			/// bytes. The pair is checked against an RSA verifier built from the embedded string
			/// with size 2048. Any exception, for example from a negative n or input under 4 bytes,
			/// returns false.
			/// </summary>
			internal bool VerifySignature(byte[] data)
			{
				try
				{
					MemoryStream memoryStream = new MemoryStream(data);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					byte[] array = binaryReader.ReadBytes(binaryReader.ReadInt32());
					byte[] target = binaryReader.ReadBytes((int)(memoryStream.Length - 4 - array.Length));
					binaryReader.Close();
					if (LicenseKeyProvider.VerifySignature(LicenseKeyProvider.CreateRsaVerifier("542UM203U40762Q805F11P53H8616165BSD45D18I23944370", 2048), target, array))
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
			/// Reads a block prefixed by a single length byte, so a block holds 0 to 255 bytes, and
			/// moves offset past the prefix and the data. With offset 0 and a first byte of 3, it
			/// returns bytes 1 to 3 and leaves offset at 4. A prefix pointing past the end of the
			/// buffer makes Array.Copy throw.
			/// </summary>
			private static byte[] ReadBlock(ref int offset, byte[] buffer)
			{
				byte[] array = new byte[(int)buffer[offset]];
				Array.Copy(buffer, offset + 1, array, 0, array.Length);
				offset = offset + 1 + array.Length;
				return array;
			}
		}
	}
}
