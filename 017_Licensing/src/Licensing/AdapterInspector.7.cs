/*
 * Wraps native registry keys and stores licence fields as encrypted text and signed blobs.
 * RegistryKeyHandle builds root handles from fixed raw values, opens or creates child keys that
 * carry the parent's view flags, and reads or writes string values; every call quietly does
 * nothing off Windows or once the handle is closed. LicenseData turns twelve named fields into
 * name/value text, encrypts it in CBC mode and encodes it as Base64; LoadEncrypted reverses those
 * steps. LicenseState holds defaults and checks a length-prefixed signature over a byte blob.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
	internal partial class AdapterInspector : LicenseProvider
	{
		internal sealed partial class RegistryKeyHandle : IDisposable
		{
			internal static RegistryKeyHandle FromRawHandle(uint rawKey, int viewFlags)
			{
				// On 64-bit processes the raw value is cast to int before widening, so it is
				// sign-extended: 2147483650 becomes -2147483646, giving a 64-bit value whose upper
				// 32 bits are all set. On 32-bit processes it is used unchanged. The root handles
				// pass false as the last argument, while opened and created subkeys pass true.
				return new RegistryKeyHandle(UIntPtr.Size == 8 ? new UIntPtr((ulong)(int)rawKey) : new UIntPtr(rawKey), viewFlags, false);
			}

			internal static RegistryKeyHandle CurrentUser()
			{
				return FromRawHandle(2147483649u, 0);
			}

			internal static RegistryKeyHandle ClassesRoot()
			{
				return FromRawHandle(m_ImporterVisitor, 0);
			}

			internal static RegistryKeyHandle Users()
			{
				return FromRawHandle(2147483651u, 0);
			}

			internal static RegistryKeyHandle LocalMachine()
			{
				return FromRawHandle(2147483650u, 0);
			}

			internal RegistryKeyHandle OpenSubKey(string name, bool writable = false)
			{
				// Returns null when not on Windows, when this handle is already closed, or when
				// the native open returns a nonzero status.
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _FieldWatcher == UIntPtr.Zero)
				{
					return null;
				}
				nuint subKey;
				// The parent's _BroadcasterWatcher bits are ORed into the access mask and also
				// handed to the child, so view flags pass down through every OpenSubKey and
				// CreateSubKey call.
				int access = 131097 | _BroadcasterWatcher;
				if (writable)
				{
					access |= 131078;
				}
				if (RegOpenKeyEx(_FieldWatcher, name, 0u, access, out subKey) == 0u)
				{
					return new RegistryKeyHandle(subKey, _BroadcasterWatcher, true);
				}
				return null;
			}

			internal RegistryKeyHandle CreateSubKey(string name)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _FieldWatcher == UIntPtr.Zero)
				{
					return null;
				}
				nuint subKey;
				uint disposition;
				// Creates the key if it is absent or opens it if it exists. The disposition output
				// is not read, so callers cannot tell which of the two happened.
				if (RegCreateKeyEx(_FieldWatcher, name, 0u, null, 0u, 131103 | _BroadcasterWatcher, IntPtr.Zero, out subKey, out disposition) == 0)
				{
					return new RegistryKeyHandle(subKey, _BroadcasterWatcher, true);
				}
				return null;
			}

			internal string GetValue(string name)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _FieldWatcher == UIntPtr.Zero)
				{
					return null;
				}
				nint buffer = IntPtr.Zero;
				try
				{
					uint valueType;
					uint size = 0u;
					// The first query passes no buffer, only to learn the size. Values whose type
					// is not 1 are rejected before anything is allocated.
					if (RegQueryValueEx(_FieldWatcher, name, IntPtr.Zero, out valueType, IntPtr.Zero, ref size) != 0 || valueType != 1u)
					{
						return null;
					}
					uint allocated;
					int result;
					while (true)
					{
						allocated = size;
						// At least two bytes are allocated, so an empty value still gets a valid
						// buffer. The checked cast throws OverflowException if the reported size
						// does not fit in an int.
						buffer = Marshal.AllocHGlobal(checked((int)Math.Max(allocated, 2u)));
						result = RegQueryValueEx(_FieldWatcher, name, IntPtr.Zero, out valueType, buffer, ref size);
						// On status 234 the buffer is freed and the query runs again with the size
						// the last call wrote back. This repeats for as long as the value keeps
						// growing between calls.
						if (result != 234 || valueType != 1u)
						{
							break;
						}
						Marshal.FreeHGlobal(buffer);
						buffer = IntPtr.Zero;
					}
					// Guards against a reported size larger than the allocated buffer before any
					// memory is read.
					if (result != 0 || valueType != 1u || size > allocated)
					{
						return null;
					}
					// The byte count is halved to get UTF-16 characters, and trailing nulls are
					// trimmed. For example, 12 bytes give 6 characters, and a final '\0' leaves 5.
					return Marshal.PtrToStringUni(buffer, (int)(size / 2u)).TrimEnd('\0');
				}
				finally
				{
					if (buffer != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(buffer);
					}
				}
			}

			internal void SetValue(string name, string value)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || _FieldWatcher == UIntPtr.Zero)
				{
					return;
				}
				nint data = Marshal.StringToHGlobalUni(value);
				try
				{
					// The byte count includes the terminating null, so "abc" is written as (3 + 1)
					// * 2 = 8 bytes. A nonzero status becomes a Win32Exception, and the finally
					// block frees the unmanaged copy in both cases.
					int result = RegSetValueEx(_FieldWatcher, name, 0u, 1u, data, checked((uint)((value.Length + 1) * 2)));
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

			public void Close()
			{
				// Zeroing the field makes Close idempotent: a second call, or the finalizer
				// running after Dispose, finds nothing to release. RegCloseKey is called only when
				// _BaseWatcher is set.
				if (_FieldWatcher != UIntPtr.Zero)
				{
					if (_BaseWatcher && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					{
						RegCloseKey(_FieldWatcher);
					}
					_FieldWatcher = UIntPtr.Zero;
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
			internal DateTime m_WorkerWatcher;

			internal DateTime m_ProducerWatcher;

			internal DateTime composerWatcher;

			internal int eventWatcher;

			internal int proxyWatcher;

			internal int m_ImporterWatcher;

			internal ulong m_TestsWatcher;

			internal int stubWatcher;

			internal string _OrderWatcher;

			internal bool _CodeWatcher;

			internal string _ProcessWatcher;

			internal string m_SystemWatcher;

			internal int m_ConsumerWatcher;

			private string m_DecoratorWatcher;

			public int ResolveSeatCount()
			{
				// A nonzero m_ConsumerWatcher overrides stubWatcher; otherwise the result is
				// stubWatcher, which may itself be 0. m_ConsumerWatcher is neither written nor
				// read by Encrypt or LoadEncrypted.
				if (m_ConsumerWatcher != 0)
				{
					return m_ConsumerWatcher;
				}
				if (stubWatcher != 0)
				{
					return stubWatcher;
				}
				return 0;
			}

			public LicenseData()
			{
				Bootstrap.InitializerHelper.EnsureLoaded();
				m_WorkerWatcher = DateTime.Now;
				m_ProducerWatcher = DateTime.Now;
				// Fields that the encrypted text leaves out keep these defaults: the current time
				// for the first two dates, a fixed past date for composerWatcher, and 1 for
				// m_ImporterWatcher.
				composerWatcher = new DateTime(1700, 1, 1);
				m_ImporterWatcher = 1;
				_OrderWatcher = "";
				_CodeWatcher = true;
				_ProcessWatcher = "";
				m_SystemWatcher = "";
				m_DecoratorWatcher = "";
			}

			internal bool LoadEncrypted(string data, byte[] key, byte[] iv)
			{
				// Base64 decoding and decryption run before the try block. Malformed input or a
				// wrong key therefore raises an exception to the caller instead of returning
				// false.
				byte[] encrypted = Convert.FromBase64String(data);
				SymmetricAlgorithm algorithm = StringTable.CodeHelpers.CreateSymmetricAlgorithm();
				algorithm.Mode = CipherMode.CBC;
				ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
				MemoryStream output = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
				cryptoStream.Write(encrypted, 0, encrypted.Length);
				cryptoStream.FlushFinalBlock();
				byte[] decrypted = output.ToArray();
				output.Close();
				cryptoStream.Close();
				data = Encoding.Unicode.GetString(decrypted, 0, decrypted.Length);
				try
				{
					// The text is read as name/value pairs. An odd trailing element is ignored,
					// unknown names are skipped, and for a repeated name the last value wins. If a
					// parse throws partway through, fields already assigned stay changed and the
					// method returns false.
					string[] parts = data.Split(new char[] { '|' });
					for (int i = 0; i < parts.Length / 2; i++)
					{
						string fieldName = parts[i * 2];
						string fieldValue = parts[i * 2 + 1];
						if (fieldName == PlaceholderTokens.roleWatcher)
						{
							eventWatcher = ParseInt(fieldValue);
						}
						else if (fieldName == PlaceholderTokens.m_RuleWatcher)
						{
							proxyWatcher = ParseInt(fieldValue);
						}
						else if (fieldName == PlaceholderTokens.m_ThreadWatcher)
						{
							m_ImporterWatcher = ParseInt(fieldValue);
						}
						else if (fieldName == PlaceholderTokens._IssuerWatcher)
						{
							stubWatcher = ParseInt(fieldValue);
						}
						else if (fieldName == PlaceholderTokens.facadeWatcher)
						{
							m_TestsWatcher = ParseULong(fieldValue);
						}
						else if (fieldName == PlaceholderTokens.m_TemplateWatcher)
						{
							m_WorkerWatcher = ParseDate(fieldValue);
						}
						else if (fieldName == PlaceholderTokens.m_ParamsWatcher)
						{
							m_ProducerWatcher = ParseDate(fieldValue);
						}
						else if (fieldName == PlaceholderTokens.m_GetterWatcher)
						{
							composerWatcher = ParseDate(fieldValue);
						}
						else if (fieldName == PlaceholderTokens._ClassWatcher)
						{
							_CodeWatcher = ParseBool(fieldValue);
						}
						else if (fieldName == PlaceholderTokens._DispatcherWatcher)
						{
							_OrderWatcher = fieldValue;
						}
						else if (fieldName == PlaceholderTokens.setterWatcher)
						{
							_ProcessWatcher = fieldValue;
						}
						else if (fieldName == PlaceholderTokens._ListenerWatcher)
						{
							m_SystemWatcher = fieldValue;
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
				// Returns true only on an exact match with table entry 712, which is also the text
				// AppendValue writes for true. Anything else, including null, gives false.
				if (value == StringTable.CodeHelpers.Lookup(712))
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
				// Positions 0–3 hold the year, 4–5 the month, 6–7 the day, and optionally 8–9 the
				// hour and 10–11 the minute. Without a time part the hour and minute come from
				// table entries 5206 and 712. Seconds are always 0. Input shorter than 8
				// characters throws from Substring.
				string year = value.Substring(0, 4);
				string month = value.Substring(4, 2);
				string day = value.Substring(6, 2);
				string hour = StringTable.CodeHelpers.Lookup(5206);
				string minute = StringTable.CodeHelpers.Lookup(712);
				if (value.Length > 8)
				{
					hour = value.Substring(8, 2);
					minute = value.Substring(10, 2);
				}
				// A value ending in table entry 5212 is built as UTC and converted to local time.
				// Any other value is built with an unspecified kind.
				if (value.EndsWith(StringTable.CodeHelpers.Lookup(5212)))
				{
					return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
				}
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
			}

			internal string Encrypt(byte[] key, byte[] iv)
			{
				// The buffer is cleared first, so repeated calls never append to an earlier
				// result. The encrypted Base64 text is stored back into the same field and also
				// returned.
				m_DecoratorWatcher = "";
				// Writes the same twelve fields that LoadEncrypted recognises. Each pair adds two
				// separator-joined elements, which is the pairing LoadEncrypted's loop relies on.
				AppendField(PlaceholderTokens.roleWatcher);
				AppendValue(eventWatcher);
				AppendField(PlaceholderTokens.m_RuleWatcher);
				AppendValue(proxyWatcher);
				AppendField(PlaceholderTokens.m_ThreadWatcher);
				AppendValue(m_ImporterWatcher);
				AppendField(PlaceholderTokens._IssuerWatcher);
				AppendValue(stubWatcher);
				AppendField(PlaceholderTokens.facadeWatcher);
				AppendValue(m_TestsWatcher);
				AppendField(PlaceholderTokens.m_TemplateWatcher);
				AppendValue(m_WorkerWatcher);
				AppendField(PlaceholderTokens.m_ParamsWatcher);
				AppendValue(m_ProducerWatcher);
				AppendField(PlaceholderTokens.m_GetterWatcher);
				AppendValue(composerWatcher);
				AppendField(PlaceholderTokens._ClassWatcher);
				AppendValue(_CodeWatcher);
				AppendField(PlaceholderTokens._DispatcherWatcher);
				AppendValue(_OrderWatcher);
				AppendField(PlaceholderTokens.setterWatcher);
				AppendValue(_ProcessWatcher);
				AppendField(PlaceholderTokens._ListenerWatcher);
				AppendValue(m_SystemWatcher);
				byte[] plain = Encoding.Unicode.GetBytes(m_DecoratorWatcher);
				SymmetricAlgorithm algorithm = StringTable.CodeHelpers.CreateSymmetricAlgorithm();
				algorithm.Mode = CipherMode.CBC;
				ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);
				MemoryStream output = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
				cryptoStream.Write(plain, 0, plain.Length);
				cryptoStream.FlushFinalBlock();
				byte[] encrypted = output.ToArray();
				output.Close();
				cryptoStream.Close();
				m_DecoratorWatcher = Convert.ToBase64String(encrypted);
				return m_DecoratorWatcher;
			}

			internal void AppendField(string name)
			{
				// No separator is written before the first name, so the text never starts with a
				// separator. Every later name is preceded by one.
				if (m_DecoratorWatcher.Length > 0)
				{
					m_DecoratorWatcher += StringTable.CodeHelpers.Lookup(5222);
				}
				m_DecoratorWatcher += name;
			}

			internal void AppendValue(object value)
			{
				// A separator always goes before the value. Integers and ulongs use default
				// ToString, strings are appended as is, and dates are written as year, month, day,
				// hour and minute, each with a format from the string table.
				m_DecoratorWatcher += StringTable.CodeHelpers.Lookup(5222);
				if (value is int)
				{
					m_DecoratorWatcher += ((int)value).ToString();
					return;
				}
				if (value is DateTime)
				{
					DateTime date = (DateTime)value;
					m_DecoratorWatcher = m_DecoratorWatcher + date.Year.ToString(StringTable.CodeHelpers.Lookup(5228)) + date.Month.ToString(StringTable.CodeHelpers.Lookup(5236)) + date.Day.ToString(StringTable.CodeHelpers.Lookup(5236)) + date.Hour.ToString(StringTable.CodeHelpers.Lookup(5236)) + date.Minute.ToString(StringTable.CodeHelpers.Lookup(5236));
					return;
				}
				if (value is ulong)
				{
					m_DecoratorWatcher += ((ulong)value).ToString();
					return;
				}
				if (value is string)
				{
					m_DecoratorWatcher += value.ToString();
					return;
				}
				if (value is bool)
				{
					// Booleans are written as table entries 712 and 5206. ParseBool treats only
					// entry 712 as true.
					if ((bool)value)
					{
						m_DecoratorWatcher += StringTable.CodeHelpers.Lookup(712);
						return;
					}
					m_DecoratorWatcher += StringTable.CodeHelpers.Lookup(5206);
					return;
				}
				// Any other type, including null, throws here after the separator has already been
				// appended.
				throw new Exception(StringTable.CodeHelpers.Lookup(5244));
			}
		}

		internal partial class LicenseState
		{
			internal string m_TokenizerWatcher;

			internal ArrayList _InvocationWatcher;

			internal bool parameterWatcher;

			internal bool m_StatusWatcher;

			internal bool _MappingWatcher;

			internal bool m_ModelWatcher;

			internal bool _AnnotationWatcher;

			internal bool candidateWatcher;

			internal string _ConfigWatcher;

			internal string m_ContainerWatcher;

			internal bool m_RegWatcher;

			internal bool indexerWatcher;

			internal bool m_InstanceWatcher;

			internal bool m_MethodWatcher;

			internal bool m_MapperWatcher;

			internal bool advisorWatcher;

			internal bool _PredicateWatcher;

			internal bool _TestWatcher;

			internal bool _ErrorWatcher;

			internal string _PrototypeWatcher;

			internal bool _TagWatcher;

			internal bool m_ResolverWatcher;

			internal bool m_ManagerWatcher;

			internal string m_RequestWatcher;

			internal bool _ContextWatcher;

			internal int _ObserverWatcher;

			internal string dicWatcher;

			internal int _RulesWatcher;

			internal int m_PrinterWatcher;

			internal bool _ServerWatcher;

			internal bool _ConfigurationWatcher;

			internal int m_ParamWatcher;

			internal bool m_QueueWatcher;

			internal DateTime m_MockWatcher;

			internal bool m_SpecificationWatcher;

			internal int collectionWatcher;

			internal bool _WrapperWatcher;

			internal int reponseWatcher;

			internal bool utilsWatcher;

			internal int iteratorWatcher;

			internal bool _WriterWatcher;

			internal int m_DefinitionWatcher;

			internal bool m_StructWatcher;

			internal bool listWatcher;

			internal bool _StrategyWatcher;

			internal bool m_ObjectWatcher;

			internal bool infoWatcher;

			internal bool m_FilterWatcher;

			internal bool _RepositoryWatcher;

			internal bool _MessageWatcher;

			internal bool m_ProcWatcher;

			internal bool valSingleton;

			internal bool _BridgeSingleton;

			internal bool visitorSingleton;

			internal bool m_WatcherSingleton;

			internal bool m_SingletonSingleton;

			internal bool clientSingleton;

			internal bool identifierSingleton;

			internal bool m_ExceptionSingleton;

			internal string comparatorSingleton;

			internal string serviceSingleton;

			internal string _ValueSingleton;

			internal string schemaSingleton;

			internal string _ExporterSingleton;

			internal string m_AuthenticationSingleton;

			internal string m_AlgoSingleton;

			internal string m_SerializerSingleton;

			internal string m_PageSingleton;

			internal string _PolicySingleton;

			internal string _GlobalSingleton;

			internal bool m_PoolSingleton;

			internal int m_AdapterSingleton;

			internal string _AttributeSingleton;

			internal string _PublisherSingleton;

			internal Hashtable m_MerchantSingleton;

			/// <summary>
			/// Static, so one ClientTable is shared by all LicenseState instances.
			/// </summary>
			internal static ClientTable m_CustomerSingleton;

			public LicenseState()
			{
				Bootstrap.InitializerHelper.EnsureLoaded();
				m_TokenizerWatcher = "";
				_InvocationWatcher = new ArrayList();
				parameterWatcher = true;
				m_StatusWatcher = true;
				_ConfigWatcher = "";
				m_ContainerWatcher = "";
				m_InstanceWatcher = true;
				advisorWatcher = true;
				_PrototypeWatcher = "";
				_TagWatcher = true;
				m_RequestWatcher = StringTable.CodeHelpers.Lookup(5280);
				// Numeric defaults that the shown code does not change further; each instance
				// starts with the same values.
				_ObserverWatcher = 28;
				dicWatcher = PlaceholderTokens.expressionWatcher;
				_RulesWatcher = 5;
				m_ParamWatcher = 31;
				// Set to one day after construction time, so two instances created at different
				// times get different values.
				m_MockWatcher = DateTime.Now.AddDays(1d);
				collectionWatcher = 20;
				reponseWatcher = 10;
				iteratorWatcher = 60;
				m_DefinitionWatcher = 1;
				listWatcher = true;
				_StrategyWatcher = true;
				m_ObjectWatcher = true;
				infoWatcher = true;
				m_FilterWatcher = true;
				_RepositoryWatcher = true;
				_MessageWatcher = true;
				m_ProcWatcher = true;
				valSingleton = true;
				_BridgeSingleton = true;
				visitorSingleton = true;
				m_WatcherSingleton = true;
				clientSingleton = true;
				identifierSingleton = true;
				m_ExceptionSingleton = true;
				comparatorSingleton = StringTable.CodeHelpers.Lookup(5298);
				serviceSingleton = StringTable.CodeHelpers.Lookup(5610);
				_ValueSingleton = StringTable.CodeHelpers.Lookup(5832);
				schemaSingleton = StringTable.CodeHelpers.Lookup(6260);
				_ExporterSingleton = StringTable.CodeHelpers.Lookup(6530);
				m_AuthenticationSingleton = StringTable.CodeHelpers.Lookup(6704);
				m_AlgoSingleton = StringTable.CodeHelpers.Lookup(7038);
				m_SerializerSingleton = StringTable.CodeHelpers.Lookup(7092);
				m_PageSingleton = StringTable.CodeHelpers.Lookup(7254);
				_PolicySingleton = StringTable.CodeHelpers.Lookup(7446);
				_GlobalSingleton = StringTable.CodeHelpers.Lookup(7632);
				m_PoolSingleton = true;
				m_AdapterSingleton = 90;
				_AttributeSingleton = "";
				_PublisherSingleton = StringTable.CodeHelpers.Lookup(7742);
				m_MerchantSingleton = new Hashtable();
			}

			internal bool VerifySignature(byte[] blob)
			{
				try
				{
					MemoryStream stream = new MemoryStream(blob);
					BinaryReader reader = new BinaryReader(stream);
					stream.Position = 0L;
					// Blob layout: a 4-byte little-endian length, then that many signature bytes,
					// then the signed data taking up the rest. For example, a 100-byte blob whose
					// prefix is 64 yields a 64-byte signature and 100 - 4 - 64 = 32 data bytes.
					byte[] signature = reader.ReadBytes(reader.ReadInt32());
					byte[] signedData = reader.ReadBytes((int)(stream.Length - 4L - signature.Length));
					reader.Close();
					// The key is loaded from table entry 854 with size 2048 on every call. A short
					// or malformed blob, a bad key or a verification exception all end in the
					// catch block and return false.
					if (AdapterInspector.VerifySignature(AdapterInspector.LoadKey(StringTable.CodeHelpers.Lookup(854), 2048), signedData, signature))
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

			private static byte[] ReadSegment(ref int offset, byte[] data)
			{
				// Reads a segment whose length is a single leading byte, so a segment holds at
				// most 255 bytes. If data[offset] is 3, the next three bytes are copied and offset
				// advances by 4, ready for the next segment.
				byte[] segment = new byte[(int)data[offset]];
				Array.Copy(data, offset + 1, segment, 0, segment.Length);
				offset = offset + 1 + segment.Length;
				return segment;
			}
		}
	}
}
