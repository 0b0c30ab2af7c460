/*
 * Wraps raw Windows registry handles to read and write UTF-16 string values through the native
 * Reg* calls. It also holds a record of dates, counts, flags and strings that is turned into, and
 * read back from, encrypted Base64 text of name and value pairs. RegistryKeyHandle instances start
 * from a predefined root via FromRawHandle, and OpenSubKey or CreateSubKey return child handles
 * that the caller must dispose. LicenseData.SerializeLicense builds the pair text in one shared
 * buffer through AppendText and AppendValue before encrypting it. TryDecryptLicense reverses the
 * Base64 and cipher steps and routes each value through the Parse helpers. ConfigBlobReader holds
 * configuration defaults and checks an RSA signature over a length-prefixed blob.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace HardwareLicensing
{

	internal partial class EmbeddedLicenseProvider : LicenseProvider
	{


		internal sealed partial class RegistryKeyHandle : IDisposable
		{
			/// <summary>
			/// Root handles built here pass false as the third constructor argument, whereas
			/// OpenSubKey and CreateSubKey pass true for the child handles they open.
			/// </summary>
			internal static RegistryKeyHandle FromRawHandle(uint rawKey, int viewFlags)
			{
				// On a 64-bit process the value is first cast to int, so it is sign-extended:
				// 2147483649 (0x80000001) becomes 0xFFFFFFFF80000001. On 32-bit it is used
				// unchanged.
				return new RegistryKeyHandle((UIntPtr.Size == 8) ? new UIntPtr((ulong)(int)rawKey) : new UIntPtr(rawKey), viewFlags, false);
			}

			internal static RegistryKeyHandle CurrentUserKey()
			{
				return FromRawHandle(2147483649u, 0);
			}

			internal static RegistryKeyHandle SelectedRootKey()
			{
				// _RoleTokenizer supplies the root value, so which root this returns depends on
				// that field at call time.
				return FromRawHandle(_RoleTokenizer, 0);
			}

			internal static RegistryKeyHandle UsersKey()
			{
				return FromRawHandle(2147483651u, 0);
			}

			internal static RegistryKeyHandle LocalMachineKey()
			{
				return FromRawHandle(2147483650u, 0);
			}

			/// <summary>
			/// Opens a child key relative to this handle with read access, adding write access when
			/// asked. It returns null rather than throwing when the key is missing or access is
			/// denied, so callers must null-check and dispose the result.
			/// </summary>
			internal RegistryKeyHandle OpenSubKey(string subKeyName, bool writable = false)
			{
				// A closed handle has publisherRegistry set to zero, so calls after Dispose return
				// null instead of reaching native code.
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || publisherRegistry == UIntPtr.Zero)
				{
					return null;
				}
				nuint subKey;
				// annotationRegistry is ORed into every access mask and also handed to the child
				// handle, so flags given at the root carry down to each key opened from it.
				int access = 131097 | annotationRegistry;
				if (writable)
				{
					access |= 131078;
				}
				// RegOpenKeyEx reports success as zero; any nonzero code becomes a null result.
				if (RegOpenKeyEx(publisherRegistry, subKeyName, 0u, access, out subKey) == 0u)
				{
					return new RegistryKeyHandle(subKey, annotationRegistry, true);
				}
				return null;
			}

			/// <summary>
			/// Opens the child key if it exists or creates it. disposition is never inspected, so
			/// callers cannot tell which of the two happened; failure gives null.
			/// </summary>
			internal RegistryKeyHandle CreateSubKey(string subKeyName)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || publisherRegistry == UIntPtr.Zero)
				{
					return null;
				}
				nuint subKey;
				uint disposition;
				if (RegCreateKeyEx(publisherRegistry, subKeyName, 0u, null, 0u, 131103 | annotationRegistry, IntPtr.Zero, out subKey, out disposition) == 0)
				{
					return new RegistryKeyHandle(subKey, annotationRegistry, true);
				}
				return null;
			}

			/// <summary>
			/// Returns text only for values stored as type 1 (REG_SZ). Missing values, other types
			/// and failed reads all give null.
			/// </summary>
			internal string ReadStringValue(string valueName)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || publisherRegistry == UIntPtr.Zero)
				{
					return null;
				}
				IntPtr buffer = IntPtr.Zero;
				try
				{
					uint size = 0u;
					// The first call passes a null buffer to learn the byte size and type, so
					// values that are not strings are rejected before anything is allocated.
					if (RegQueryValueEx(publisherRegistry, valueName, IntPtr.Zero, out var valueType, IntPtr.Zero, ref size) != 0 || valueType != 1)
					{
						return null;
					}
					uint bufferSize;
					int result;
					// The value can grow between the size probe and the read. Error 234
					// (ERROR_MORE_DATA) means the buffer was too small, so it is freed and the
					// read is retried with the newly reported size.
					while (true)
					{
						bufferSize = size;
						// At least 2 bytes are allocated so an empty value still gets a buffer.
						// The checked cast throws OverflowException instead of wrapping for sizes
						// above int.MaxValue.
						buffer = Marshal.AllocHGlobal(checked((int)Math.Max(bufferSize, 2u)));
						result = RegQueryValueEx(publisherRegistry, valueName, IntPtr.Zero, out valueType, buffer, ref size);
						if (result != 234 || valueType != 1)
						{
							break;
						}
						Marshal.FreeHGlobal(buffer);
						buffer = IntPtr.Zero;
					}
					if (result != 0 || valueType != 1 || size > bufferSize)
					{
						return null;
					}
					// The byte count is halved to get UTF-16 chars, for example 12 bytes give 6
					// chars. Trailing null characters stored with the value are trimmed.
					string value = Marshal.PtrToStringUni(buffer, (int)(size / 2u)).TrimEnd('\0');
					return value;
				}
				finally
				{
					// Frees whichever buffer is current, including one from the last loop pass, on
					// success, on a null return or on an exception.
					if (buffer != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(buffer);
					}
				}
			}

			/// <summary>
			/// Unlike the readers, a failed write throws a Win32Exception carrying the native error
			/// code.
			/// </summary>
			internal void WriteStringValue(string valueName, string value)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || publisherRegistry == UIntPtr.Zero)
				{
					return;
				}
				nint data = Marshal.StringToHGlobalUni(value);
				try
				{
					// The size counts the terminating null: "abc" gives (3 + 1) * 2 = 8 bytes,
					// written as type 1.
					int result = RegSetValueEx(publisherRegistry, valueName, 0u, 1u, data, checked((uint)((value.Length + 1) * 2)));
					if (result != 0)
					{
						throw new Win32Exception(result);
					}
				}
				finally
				{
					Marshal.FreeHGlobal(data);
				}
			}

			/// <summary>
			/// Can be called repeatedly, because the handle is zeroed after the first call, so both
			/// Dispose and the finalizer may run it. RegCloseKey is called only when
			/// _CandidateRegistry is set.
			/// </summary>
			public void CloseHandle()
			{
				if (publisherRegistry != UIntPtr.Zero)
				{
					if (_CandidateRegistry && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					{
						RegCloseKey(publisherRegistry);
					}
					publisherRegistry = UIntPtr.Zero;
				}
			}

			public void Dispose()
			{
				CloseHandle();
				// Suppressing finalization after an explicit close stops the finalizer from
				// repeating the work.
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Covers handles that were never disposed; this runs on the finalizer thread.
			/// </summary>
			~RegistryKeyHandle()
			{
				CloseHandle();
			}
		}


		internal class LicenseData
		{
			internal DateTime specificationRegistry;

			internal DateTime _IdentifierRegistry;

			internal DateTime _GetterRegistry;

			internal int m_FieldRegistry;

			internal int decoratorRegistry;

			internal int m_RoleRegistry;

			internal ulong singletonRegistry;

			internal int descriptorRegistry;

			internal string attributeRegistry;

			internal bool m_ExceptionRegistry;

			internal string requestRegistry;

			internal string _RepositoryRegistry;

			internal int m_RulesRegistry;

			private string _ComposerRegistry;

			/// <summary>
			/// Prefers m_RulesRegistry, then descriptorRegistry, and gives zero when both are zero.
			/// With 0 and 5 it returns 5; with 3 and 5 it returns 3.
			/// </summary>
			public int GetEffectiveSeatCount()
			{
				if (m_RulesRegistry != 0)
				{
					return m_RulesRegistry;
				}
				if (descriptorRegistry != 0)
				{
					return descriptorRegistry;
				}
				return 0;
			}

			/// <summary>
			/// These defaults stand for any field the decrypted text leaves out. Both first dates
			/// are the construction time, _GetterRegistry is 1 January 1700, m_RoleRegistry is 1,
			/// the flag is true and the strings are empty.
			/// </summary>
			public LicenseData()
			{
				specificationRegistry = DateTime.Now;
				_IdentifierRegistry = DateTime.Now;
				_GetterRegistry = new DateTime(1700, 1, 1);
				m_RoleRegistry = 1;
				attributeRegistry = "";
				m_ExceptionRegistry = true;
				requestRegistry = "";
				_RepositoryRegistry = "";
				_ComposerRegistry = "";
			}

			/// <summary>
			/// Base64 decoding and decryption run outside the try block. A malformed string or bad
			/// padding therefore throws to the caller; only failures while parsing fields return
			/// false.
			/// </summary>
			internal bool TryDecryptLicense(string encoded, byte[] key, byte[] iv)
			{
				byte[] cipherBytes = System.Convert.FromBase64String(encoded);
				// Only the mode is forced to CBC here, so key and IV lengths must suit the
				// algorithm the table helper returns and must match those used by
				// SerializeLicense.
				SymmetricAlgorithm algorithm = LookupStrings.StringTable.CreateSymmetricAlgorithm();
				algorithm.Mode = CipherMode.CBC;
				ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
				MemoryStream output = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
				cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
				cryptoStream.FlushFinalBlock();
				byte[] plainBytes = output.ToArray();
				output.Close();
				cryptoStream.Close();
				encoded = Encoding.Unicode.GetString(plainBytes, 0, plainBytes.Length);
				try
				{
					// The text is read as alternating names and values: "A|1|B|2" yields the pairs
					// (A,1) and (B,2). An odd trailing part is ignored, unknown names are skipped,
					// and a repeated name keeps its last value.
					string[] parts = encoded.Split(new char[1] { '|' });
					for (int i = 0; i < parts.Length / 2; i++)
					{
						if (parts[i * 2] == EmbeddedLicenseProvider.LicenseFieldNames.m_DispatcherRegistry)
						{
							m_FieldRegistry = ParseInt(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == EmbeddedLicenseProvider.LicenseFieldNames._ItemRegistry)
						{
							decoratorRegistry = ParseInt(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == EmbeddedLicenseProvider.LicenseFieldNames._TemplateRegistry)
						{
							m_RoleRegistry = ParseInt(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == EmbeddedLicenseProvider.LicenseFieldNames.m_ParserRegistry)
						{
							descriptorRegistry = ParseInt(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == EmbeddedLicenseProvider.LicenseFieldNames.m_ClientRegistry)
						{
							singletonRegistry = ParseULong(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == EmbeddedLicenseProvider.LicenseFieldNames.m_ParamsRegistry)
						{
							specificationRegistry = ParseDate(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == EmbeddedLicenseProvider.LicenseFieldNames._CodeRegistry)
						{
							_IdentifierRegistry = ParseDate(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == EmbeddedLicenseProvider.LicenseFieldNames._InvocationRegistry)
						{
							_GetterRegistry = ParseDate(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == EmbeddedLicenseProvider.LicenseFieldNames._ConnectionRegistry)
						{
							m_ExceptionRegistry = ParseFlag(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == EmbeddedLicenseProvider.LicenseFieldNames.m_RuleRegistry)
						{
							attributeRegistry = parts[i * 2 + 1];
						}
						else if (parts[i * 2] == EmbeddedLicenseProvider.LicenseFieldNames.m_ValRegistry)
						{
							requestRegistry = parts[i * 2 + 1];
						}
						else if (parts[i * 2] == EmbeddedLicenseProvider.LicenseFieldNames.m_TaskRegistry)
						{
							_RepositoryRegistry = parts[i * 2 + 1];
						}
					}
				}
				catch
				{
					// Parse errors such as non-numeric text or a too-short date end here with
					// false. Fields assigned earlier in the loop keep their new values.
					return false;
				}
				return true;
			}

			/// <summary>
			/// Returns true only for an exact, case-sensitive match with string 2908; any other
			/// text, including empty, gives false.
			/// </summary>
			internal bool ParseFlag(string text)
			{
				if (text == LookupStrings.StringTable.LookupString(2908))
				{
					return true;
				}
				return false;
			}

			internal int ParseInt(string text)
			{
				// Throws FormatException or OverflowException on bad text, which TryDecryptLicense
				// turns into false.
				return System.Convert.ToInt32(text);
			}

			internal ulong ParseULong(string text)
			{
				return System.Convert.ToUInt64(text);
			}

			/// <summary>
			/// Expects yyyyMMdd followed by an optional HHmm. "202401150930" gives 15 January 2024
			/// 09:30, while "20240115" takes hour and minute from the table defaults. Text shorter
			/// than 8 characters, or of length 9 to 11, throws in Substring.
			/// </summary>
			internal DateTime ParseDate(string text)
			{
				string year = text.Substring(0, 4);
				string month = text.Substring(4, 2);
				string day = text.Substring(6, 2);
				string hour = LookupStrings.StringTable.LookupString(7410);
				string minute = LookupStrings.StringTable.LookupString(2908);
				if (text.Length > 8)
				{
					hour = text.Substring(8, 2);
					minute = text.Substring(10, 2);
				}
				// A suffix from the string table marks the time as UTC, which is then converted to
				// local time. Without it the result has Kind Unspecified.
				if (text.EndsWith(LookupStrings.StringTable.LookupString(7416)))
				{
					return new DateTime(System.Convert.ToInt32(year), System.Convert.ToInt32(month), System.Convert.ToInt32(day), System.Convert.ToInt32(hour), System.Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
				}
				return new DateTime(System.Convert.ToInt32(year), System.Convert.ToInt32(month), System.Convert.ToInt32(day), System.Convert.ToInt32(hour), System.Convert.ToInt32(minute), 0);
			}

			/// <summary>
			/// Rebuilds the buffer from empty on every call and writes all twelve fields as name
			/// and value pairs in a fixed order. It then encrypts the UTF-16 bytes with the same
			/// algorithm and CBC mode that TryDecryptLicense uses, and returns Base64.
			/// </summary>
			internal string SerializeLicense(byte[] key, byte[] iv)
			{
				_ComposerRegistry = "";
				AppendText(EmbeddedLicenseProvider.LicenseFieldNames.m_DispatcherRegistry);
				AppendValue(m_FieldRegistry);
				AppendText(EmbeddedLicenseProvider.LicenseFieldNames._ItemRegistry);
				AppendValue(decoratorRegistry);
				AppendText(EmbeddedLicenseProvider.LicenseFieldNames._TemplateRegistry);
				AppendValue(m_RoleRegistry);
				AppendText(EmbeddedLicenseProvider.LicenseFieldNames.m_ParserRegistry);
				AppendValue(descriptorRegistry);
				AppendText(EmbeddedLicenseProvider.LicenseFieldNames.m_ClientRegistry);
				AppendValue(singletonRegistry);
				AppendText(EmbeddedLicenseProvider.LicenseFieldNames.m_ParamsRegistry);
				AppendValue(specificationRegistry);
				AppendText(EmbeddedLicenseProvider.LicenseFieldNames._CodeRegistry);
				AppendValue(_IdentifierRegistry);
				AppendText(EmbeddedLicenseProvider.LicenseFieldNames._InvocationRegistry);
				AppendValue(_GetterRegistry);
				AppendText(EmbeddedLicenseProvider.LicenseFieldNames._ConnectionRegistry);
				AppendValue(m_ExceptionRegistry);
				AppendText(EmbeddedLicenseProvider.LicenseFieldNames.m_RuleRegistry);
				AppendValue(attributeRegistry);
				AppendText(EmbeddedLicenseProvider.LicenseFieldNames.m_ValRegistry);
				AppendValue(requestRegistry);
				AppendText(EmbeddedLicenseProvider.LicenseFieldNames.m_TaskRegistry);
				AppendValue(_RepositoryRegistry);
				byte[] plainBytes = System.Text.Encoding.Unicode.GetBytes(_ComposerRegistry);
				SymmetricAlgorithm algorithm = LookupStrings.StringTable.CreateSymmetricAlgorithm();
				algorithm.Mode = CipherMode.CBC;
				ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);
				MemoryStream output = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
				cryptoStream.Write(plainBytes, 0, plainBytes.Length);
				cryptoStream.FlushFinalBlock();
				byte[] cipherBytes = output.ToArray();
				output.Close();
				cryptoStream.Close();
				// The Base64 result replaces the plain text, so after the call _ComposerRegistry
				// holds only the encrypted form.
				_ComposerRegistry = System.Convert.ToBase64String(cipherBytes);
				return _ComposerRegistry;
			}

			/// <summary>
			/// The separator (string 7426) is added only between items, so the first name has none
			/// before it.
			/// </summary>
			internal void AppendText(string text)
			{
				if (_ComposerRegistry.Length > 0)
				{
					_ComposerRegistry += LookupStrings.StringTable.LookupString(7426);
				}
				_ComposerRegistry += text;
			}

			/// <summary>
			/// Always writes the separator first, because a value always follows a name. It accepts
			/// int, DateTime, ulong, string and bool; any other type throws.
			/// </summary>
			internal void AppendValue(object value)
			{
				_ComposerRegistry += LookupStrings.StringTable.LookupString(7426);
				if (value is int)
				{
					_ComposerRegistry += ((int)value).ToString();
				}
				else if (value is DateTime)
				{
					// Writes year, month, day, hour and minute back to back with format strings
					// from the table. Seconds and DateTimeKind are dropped.
					_ComposerRegistry = _ComposerRegistry + ((DateTime)value).Year.ToString(LookupStrings.StringTable.LookupString(7432)) + ((DateTime)value).Month.ToString(LookupStrings.StringTable.LookupString(7440)) + ((DateTime)value).Day.ToString(LookupStrings.StringTable.LookupString(7440)) + ((DateTime)value).Hour.ToString(LookupStrings.StringTable.LookupString(7440)) + ((DateTime)value).Minute.ToString(LookupStrings.StringTable.LookupString(7440));
				}
				else if (value is ulong)
				{
					_ComposerRegistry += ((ulong)value).ToString();
				}
				else if (value is string)
				{
					_ComposerRegistry += ((string)value).ToString();
				}
				else
				{
					if (!(value is bool))
					{
						throw new Exception(LookupStrings.StringTable.LookupString(7448));
					}
					// Booleans are written as string 2908 or 7410, and ParseFlag reads back true
					// only for 2908.
					if ((bool)value)
					{
						_ComposerRegistry += LookupStrings.StringTable.LookupString(2908);
					}
					else
					{
						_ComposerRegistry += LookupStrings.StringTable.LookupString(7410);
					}
				}
			}
		}


		internal partial class ConfigBlobReader
		{
			internal string consumerRegistry;

			internal System.Collections.ArrayList _ConfigRegistry;

			internal bool m_MockRegistry;

			internal bool m_InstanceRegistry;

			internal bool m_IteratorRegistry;

			internal bool m_TagRegistry;

			internal bool customerRegistry;

			internal bool _VisitorRegistry;

			internal string messageRegistry;

			internal string m_AccountRegistry;

			internal bool _ClassRegistry;

			internal bool _FactoryRegistry;

			internal bool queueRegistry;

			internal bool _ListenerRegistry;

			internal bool _PolicyRegistry;

			internal bool processRegistry;

			internal bool _PrinterRegistry;

			internal bool reponseRegistry;

			internal bool m_CreatorRegistry;

			internal string exporterRegistry;

			internal bool errorRegistry;

			internal bool systemRegistry;

			internal bool facadeRegistry;

			internal string prototypeRegistry;

			internal bool _WatcherRegistry;

			internal int m_ThreadRegistry;

			internal string m_CollectionRegistry;

			internal int m_StubRegistry;

			internal int _ReaderRegistry;

			internal bool m_ExpressionRegistry;

			internal bool _ProcRegistry;

			internal int initializerCallback;

			internal bool _TokenizerCallback;

			internal DateTime _RegistryCallback;

			internal bool m_CallbackCallback;

			internal int _EventCallback;

			internal bool _AttrCallback;

			internal int _GlobalCallback;

			internal bool recordCallback;

			internal int m_ManagerCallback;

			internal bool methodCallback;

			internal int _PredicateCallback;

			internal bool m_BaseCallback;

			internal bool setterCallback;

			internal bool _AuthenticationCallback;

			internal bool orderCallback;

			internal bool m_StatusCallback;

			internal bool m_WriterCallback;

			internal bool _RefCallback;

			internal bool m_AlgoCallback;

			internal bool _ServiceCallback;

			internal bool proxyCallback;

			internal bool m_ProccesorCallback;

			internal bool _RegCallback;

			internal bool _ServerCallback;

			internal bool _ParamCallback;

			internal bool pageCallback;

			internal bool m_ProductCallback;

			internal bool m_DefinitionCallback;

			internal string _TokenCallback;

			internal string m_InterpreterCallback;

			internal string m_BridgeCallback;

			internal string m_ObserverCallback;

			internal string _ObjectCallback;

			internal string comparatorCallback;

			internal string m_InfoCallback;

			internal string advisorCallback;

			internal string m_IndexerCallback;

			internal string stateCallback;

			internal string m_AdapterCallback;

			internal bool testsCallback;

			internal int _UtilsCallback;

			internal string m_StrategyCallback;

			internal string mapCallback;

			internal Hashtable databaseCallback;

			/// <summary>
			/// Static, so shared by all instances; the constructor does not set it.
			/// </summary>
			internal static CallbackRegistry resolverCallback;

			/// <summary>
			/// Fields not assigned here keep their default of false, zero or null.
			/// _RegistryCallback is set to one day after construction time.
			/// </summary>
			public ConfigBlobReader()
			{
				consumerRegistry = "";
				_ConfigRegistry = new System.Collections.ArrayList();
				m_MockRegistry = true;
				m_InstanceRegistry = true;
				messageRegistry = "";
				m_AccountRegistry = "";
				queueRegistry = true;
				processRegistry = true;
				exporterRegistry = "";
				errorRegistry = true;
				prototypeRegistry = LookupStrings.StringTable.LookupString(7484);
				m_ThreadRegistry = 28;
				m_CollectionRegistry = EmbeddedLicenseProvider.LicenseFieldNames.m_TestRegistry;
				m_StubRegistry = 5;
				initializerCallback = 31;
				_RegistryCallback = System.DateTime.Now.AddDays(1.0);
				_EventCallback = 20;
				_GlobalCallback = 10;
				m_ManagerCallback = 60;
				_PredicateCallback = 1;
				setterCallback = true;
				_AuthenticationCallback = true;
				orderCallback = true;
				m_StatusCallback = true;
				m_WriterCallback = true;
				_RefCallback = true;
				m_AlgoCallback = true;
				_ServiceCallback = true;
				proxyCallback = true;
				m_ProccesorCallback = true;
				_RegCallback = true;
				_ServerCallback = true;
				pageCallback = true;
				m_ProductCallback = true;
				m_DefinitionCallback = true;
				_TokenCallback = LookupStrings.StringTable.LookupString(7502);
				m_InterpreterCallback = LookupStrings.StringTable.LookupString(7814);
				m_BridgeCallback = LookupStrings.StringTable.LookupString(8036);
				m_ObserverCallback = LookupStrings.StringTable.LookupString(8464);
				_ObjectCallback = LookupStrings.StringTable.LookupString(8734);
				comparatorCallback = LookupStrings.StringTable.LookupString(8908);
				m_InfoCallback = LookupStrings.StringTable.LookupString(9242);
				advisorCallback = LookupStrings.StringTable.LookupString(9296);
				m_IndexerCallback = LookupStrings.StringTable.LookupString(9458);
				stateCallback = LookupStrings.StringTable.LookupString(9650);
				m_AdapterCallback = LookupStrings.StringTable.LookupString(9836);
				testsCallback = true;
				_UtilsCallback = 90;
				m_StrategyCallback = "";
				mapCallback = LookupStrings.StringTable.LookupString(9946);
				databaseCallback = new System.Collections.Hashtable();
			}

			/// <summary>
			/// The blob holds a 4-byte little-endian length L, then L signature bytes, then the
			/// payload as the rest. A 300-byte blob with L of 256 gives a 40-byte payload.
			/// </summary>
			internal bool VerifySignature(byte[] blob)
			{
				try
				{
					System.IO.MemoryStream stream = new System.IO.MemoryStream(blob);
					System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
					stream.Position = 0L;
					byte[] signature = reader.ReadBytes(reader.ReadInt32());
					// If L exceeds the bytes that follow, the signature takes all remaining bytes
					// and the payload comes out empty.
					byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
					reader.Close();
					// Verifies against a 2048-bit RSA provider built from string 3016. Any
					// exception, such as a negative length or an unusable key, becomes false.
					if (EmbeddedLicenseProvider.VerifyRsaSignature(EmbeddedLicenseProvider.CreateRsaProvider(LookupStrings.StringTable.LookupString(3016), 2048), payload, signature))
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
			/// One length byte (0 to 255) comes before the data, and offset moves past both. Offset
			/// 0 with data[0] = 3 copies bytes 1 to 3 and leaves offset at 4. Too few bytes make
			/// Array.Copy throw.
			/// </summary>
			private static byte[] ReadLengthPrefixed(ref int offset, byte[] data)
			{
				byte[] result = new byte[(int)data[offset]];
				System.Array.Copy(data, offset + 1, result, 0, result.Length);
				offset = ((offset + 1) + result.Length);
				return result;
			}
		}
	}
}
