/*
 * Wraps native registry key handles for reading and writing string values, keeps license terms as
 * an encrypted base64 text of name/value pairs, and checks a length-prefixed signed byte blob.
 * RegistryKeyHandle starts from fixed root handles, and OpenSubKey or CreateSubKey return new
 * owning handles that the caller must dispose; every registry call returns null or does nothing
 * off Windows or once the handle is released. LicenseData.SerializeEncrypted builds the pair text
 * through AppendField and AppendValue before encrypting it, and LoadEncrypted reverses this by
 * decrypting, splitting on '|' and routing each value through the Parse helpers. DateStampParser
 * holds a large set of defaults and verifies signed data.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using log4net;

using System.Xml.Serialization;

namespace Licensing
{
	internal partial class MachineLicenseProvider : LicenseProvider
	{


		internal sealed partial class RegistryKeyHandle : IDisposable
		{
            /// <summary>
            /// Each root accessor wraps a fixed handle value through FromHandleValue; this one
            /// takes its value from m_TemplateIdentifier, the next two pass literal values.
            /// </summary>
            [SpecialName]
			internal static RegistryKeyHandle RootHandle()
			{
				return FromHandleValue(m_TemplateIdentifier, 0);
			}

            [SpecialName]
			internal static RegistryKeyHandle OpenUsersRoot()
			{
				return FromHandleValue(2147483651u, 0);
			}

            [SpecialName]
			internal static RegistryKeyHandle OpenLocalMachineRoot()
			{
				return FromHandleValue(2147483650u, 0);
			}

			/// <summary>
			/// Returns a new owning handle on success and null on any failure, so callers must
			/// check for null before use and dispose what they get.
			/// </summary>
			internal RegistryKeyHandle OpenSubKey(string name, bool writable = false)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || utilsCollection == (nuint)UIntPtr.Zero)
				{
					return null;
				}
				nuint subKey;
				// The handle's algoCollection bits are OR'd into every access mask and passed on
				// to the child handle, so children inherit the parent's flags.
				int access = 131097 | algoCollection;
				if (writable)
				{
					access |= 131078;
				}

				// RegOpenKeyEx returns 0 on success; any other status becomes null rather than an
				// exception.
				if (RegOpenKeyEx(utilsCollection, name, 0u, access, out subKey) == 0)
				{
					return new RegistryKeyHandle(subKey, algoCollection, true);
				}
				return null;
			}

			internal RegistryKeyHandle CreateSubKey(string name)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || utilsCollection == (nuint)UIntPtr.Zero)
				{
					return null;
				}
				nuint subKey;
				uint disposition;
				// RegCreateKeyEx opens the key if it already exists or creates it otherwise, with
				// a fixed access mask plus the inherited algoCollection bits.
				if (RegCreateKeyEx(utilsCollection, name, 0u, null, 0u, 131103 | algoCollection, IntPtr.Zero, out subKey, out disposition) == 0)
				{
					return new RegistryKeyHandle(subKey, algoCollection, true);
				}
				return null;
			}

			/// <summary>
			/// Returns null when the value is missing, is not of type 1, or cannot be read; the
			/// first query passes no buffer only to learn the data size.
			/// </summary>
			internal string ReadStringValue(string name)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || utilsCollection == (nuint)UIntPtr.Zero)
				{
					return null;
				}
				IntPtr buffer = IntPtr.Zero;
				uint valueType;
				uint dataSize;
				try
				{
					dataSize = 0u;
					if (RegQueryValueEx(utilsCollection, name, IntPtr.Zero, out valueType, IntPtr.Zero, ref dataSize) != 0 || valueType != 1)
					{
						return null;
					}
					uint bufferSize;
					int result;
					while (true)
					{
						bufferSize = dataSize;
						// At least 2 bytes are allocated so an empty value still gets a valid
						// buffer; the checked cast throws rather than wrapping if the size exceeds
						// int range.
						buffer = Marshal.AllocHGlobal(checked((int)Math.Max(bufferSize, 2u)));
						result = RegQueryValueEx(utilsCollection, name, IntPtr.Zero, out valueType, buffer, ref dataSize);
						// Status 234 with the type unchanged means the value grew between calls;
						// the buffer is freed and the loop retries with the larger size written
						// back into dataSize.
						if (result != 234 || valueType != 1)
						{
							break;
						}
						Marshal.FreeHGlobal(buffer);
						buffer = IntPtr.Zero;
					}
					// The final dataSize must fit the buffer actually allocated, otherwise reading
					// it back would run past the allocation.
					if (result != 0 || valueType != 1 || dataSize > bufferSize)
					{
						return null;
					}
					// dataSize counts bytes of UTF-16 text, so it is halved to get characters; a
					// stored "AB" plus terminator gives 6 bytes, 3 characters "AB\0", and TrimEnd
					// yields "AB".
					return Marshal.PtrToStringUni(buffer, (int)(dataSize / 2)).TrimEnd('\0');
				}
				finally
				{
					// The finally block frees whatever buffer is still held, including when the
					// loop exits on a type change or a check fails.
					if (buffer != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(buffer);
					}
				}
			}

			internal void WriteStringValue(string name, string value)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || utilsCollection == (nuint)UIntPtr.Zero)
				{
					return;
				}
				IntPtr buffer = Marshal.StringToHGlobalUni(value);
				try
				{
					// The byte count includes the terminating null that StringToHGlobalUni
					// appends: "abc" gives (3 + 1) * 2 = 8 bytes. Unlike the read path, a failed
					// write throws a Win32Exception.
					int result = RegSetValueEx(utilsCollection, name, 0u, 1u, buffer, checked((uint)((value.Length + 1) * 2)));
					if (result != 0)
					{
						throw new Win32Exception(result);
					}
				}
				finally
				{
					Marshal.FreeHGlobal(buffer);
				}
			}

			/// <summary>
			/// Can be called any number of times: the handle is zeroed after the first call, and
			/// RegCloseKey runs only when m_PredicateCollection marks the handle as owned.
			/// </summary>
			public void ReleaseHandle()
			{
				if (utilsCollection != (nuint)UIntPtr.Zero)
				{
					if (m_PredicateCollection && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					{
						RegCloseKey(utilsCollection);
					}
					utilsCollection = (nuint)UIntPtr.Zero;
				}
			}

			public void Dispose()
			{
				ReleaseHandle();
				// After an explicit Dispose the finalizer has nothing left to release, so it is
				// suppressed.
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Backup release for handles that were never disposed.
			/// </summary>
			~RegistryKeyHandle()
			{
				ReleaseHandle();
			}
		}

		internal class LicenseData
		{
			internal DateTime prototypeCollection;

			internal DateTime m_ThreadCollection;

			internal DateTime m_ClassCollection;

			internal int m_SerializerCollection;

			internal int m_GlobalCollection;

			internal int templateCollection;

            internal ulong _SpecificationCollection;

			internal int filterCollection;

            internal string _ParameterCollection;

			internal bool m_MethodCollection;

            internal string queueCollection;

            internal string regCollection;

			internal int parserCollection;

			/// <summary>
			/// Working buffer for SerializeEncrypted; it holds the plain pair text while it is
			/// built and the base64 result afterwards.
			/// </summary>
			private string dispatcherCollection;

			/// <summary>
			/// Prefers parserCollection, falls back to filterCollection, and returns 0 when both
			/// are 0; only filterCollection is set by LoadEncrypted.
			/// </summary>
			[SpecialName]
			public int SeatCount()
			{
				if (parserCollection != 0)
				{
					return parserCollection;
				}
				if (filterCollection != 0)
				{
					return filterCollection;
				}
				return 0;
			}

			/// <summary>
			/// Defaults stay in place for every field whose name is absent from loaded text: both
			/// first dates are the current time, m_ClassCollection is 1700-01-01,
			/// templateCollection is 1 and m_MethodCollection is true.
			/// </summary>
			public LicenseData()
			{
                ComSupport.RuntimeGuard.SLV0fFIsptsZtjvFft17();
				prototypeCollection = DateTime.Now;
				m_ThreadCollection = DateTime.Now;
				m_ClassCollection = new DateTime(1700, 1, 1);
				templateCollection = 1;
                _ParameterCollection = "";
				m_MethodCollection = true;
                queueCollection = "";
                regCollection = "";
                dispatcherCollection = "";
			}

            /// <summary>
            /// Base64 and decryption errors propagate out of the method; only failures while
            /// parsing pairs return false, and fields set before such a failure keep their new
            /// values.
            /// </summary>
            internal bool LoadEncrypted(string data, byte[] key, byte[] iv)
			{
				byte[] encrypted = Convert.FromBase64String(data);
				SymmetricAlgorithm algorithm = LicenseHelpers.ResourceStrings.TyTXRgSF4();
				algorithm.Mode = CipherMode.CBC;
				ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
				MemoryStream buffer = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(buffer, decryptor, CryptoStreamMode.Write);
				cryptoStream.Write(encrypted, 0, encrypted.Length);
				// FlushFinalBlock processes the last block and removes padding before the plain
				// bytes are taken from the buffer.
				cryptoStream.FlushFinalBlock();
				byte[] plain = buffer.ToArray();
				buffer.Close();
				cryptoStream.Close();
				// The plain bytes are decoded as UTF-16, matching Encoding.Unicode in
				// SerializeEncrypted.
				data = Encoding.Unicode.GetString(plain, 0, plain.Length);
				try
				{
					string[] parts = data.Split(new char[1]
					{
						'|'
					});
					// Parts are read as name/value pairs, so "A|5|B|x" gives two pairs; an odd
					// trailing part is ignored, unknown names are skipped, and a repeated name
					// keeps its last value.
					for (int i = 0; i < parts.Length / 2; i++)
					{
						if (parts[i * 2] == ResourceStrings._ImporterCollection)
						{
							m_SerializerCollection = ParseInt(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == ResourceStrings.m_ParamCollection)
						{
							m_GlobalCollection = ParseInt(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == ResourceStrings.wrapperCollection)
						{
							templateCollection = ParseInt(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == ResourceStrings.m_AttrCollection)
						{
							filterCollection = ParseInt(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == ResourceStrings._AnnotationCollection)
						{
							_SpecificationCollection = ParseULong(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == ResourceStrings.tagCollection)
						{
							prototypeCollection = ParseDate(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == ResourceStrings._AttributeCollection)
						{
							m_ThreadCollection = ParseDate(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == ResourceStrings.m_WriterCollection)
						{
							m_ClassCollection = ParseDate(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == ResourceStrings.m_ValCollection)
						{
							m_MethodCollection = ParseBool(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == ResourceStrings.m_InstanceCollection)
						{
                            _ParameterCollection = parts[i * 2 + 1];
						}
                        else if (parts[i * 2] == ResourceStrings.taskCollection)
                        {
                            queueCollection = parts[i * 2 + 1];
                        }
                        else if (parts[i * 2] == ResourceStrings._RulesCollection)
                        {
                            regCollection = parts[i * 2 + 1];
                        }
                    }
				}
				catch
				{
					// Any parse exception, such as non-numeric text for an int field or a date
					// shorter than 8 characters, ends loading with false.
					return false;
				}
				return true;
			}

			internal bool ParseBool(string text)
			{
				// Only an exact match with the helper string counts as true; every other text,
				// including a differently cased one, gives false.
				if (text == LicenseHelpers.ResourceStrings.KqT1ttjTA(744))
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// Convert.ToInt32 throws on non-numeric or out-of-range text, which LoadEncrypted
			/// turns into a false result.
			/// </summary>
			internal int ParseInt(string text)
			{
				return Convert.ToInt32(text);
			}

			internal ulong ParseULong(string text)
			{
				return Convert.ToUInt64(text);
			}

			/// <summary>
			/// The first 8 characters are split 4+2+2 into year, month and day; characters 8-9 and
			/// 10-11 give hour and minute only when the text is longer than 8. Text of 9 to 11
			/// characters makes Substring throw, and seconds are always 0.
			/// </summary>
			internal DateTime ParseDate(string text)
			{
				string year = text.Substring(0, 4);
				string month = text.Substring(4, 2);
				string day = text.Substring(6, 2);
				string hour = LicenseHelpers.ResourceStrings.KqT1ttjTA(5264);
				string minute = LicenseHelpers.ResourceStrings.KqT1ttjTA(744);
				if (text.Length > 8)
				{
					hour = text.Substring(8, 2);
					minute = text.Substring(10, 2);
				}
				// With the helper suffix at the end, the time is read as UTC and converted to
				// local time; otherwise it is taken as local time directly.
				if (text.EndsWith(LicenseHelpers.ResourceStrings.KqT1ttjTA(5270)))
				{
					return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
				}
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
			}

			/// <summary>
			/// Writes the same names in a fixed order that LoadEncrypted recognises, so a round
			/// trip restores each field; parserCollection is not written.
			/// </summary>
			internal string SerializeEncrypted(byte[] key, byte[] iv)
			{
				// Clearing the buffer first makes AppendField omit the separator before the first
				// name.
				dispatcherCollection = "";
				AppendField(ResourceStrings._ImporterCollection);
				AppendValue(m_SerializerCollection);
				AppendField(ResourceStrings.m_ParamCollection);
				AppendValue(m_GlobalCollection);
				AppendField(ResourceStrings.wrapperCollection);
				AppendValue(templateCollection);
				AppendField(ResourceStrings.m_AttrCollection);
				AppendValue(filterCollection);
				AppendField(ResourceStrings._AnnotationCollection);
				AppendValue(_SpecificationCollection);
				AppendField(ResourceStrings.tagCollection);
				AppendValue(prototypeCollection);
				AppendField(ResourceStrings._AttributeCollection);
				AppendValue(m_ThreadCollection);
				AppendField(ResourceStrings.m_WriterCollection);
				AppendValue(m_ClassCollection);
				AppendField(ResourceStrings.m_ValCollection);
				AppendValue(m_MethodCollection);
				AppendField(ResourceStrings.m_InstanceCollection);
				AppendValue(_ParameterCollection);
                AppendField(ResourceStrings.taskCollection);
                AppendValue(queueCollection);
                AppendField(ResourceStrings._RulesCollection);
                AppendValue(regCollection);
				// UTF-16 encoding here must match the decoding in LoadEncrypted, and the same
				// helper-supplied algorithm, CBC mode, key and IV are needed to decrypt.
				byte[] plain = Encoding.Unicode.GetBytes(dispatcherCollection);
				SymmetricAlgorithm algorithm = LicenseHelpers.ResourceStrings.TyTXRgSF4();
				algorithm.Mode = CipherMode.CBC;
				ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);
				MemoryStream buffer = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(buffer, encryptor, CryptoStreamMode.Write);
				cryptoStream.Write(plain, 0, plain.Length);
				cryptoStream.FlushFinalBlock();
				byte[] encrypted = buffer.ToArray();
				buffer.Close();
				cryptoStream.Close();
				// The base64 result is also stored in dispatcherCollection, replacing the plain
				// text it held.
				dispatcherCollection = Convert.ToBase64String(encrypted);
				return dispatcherCollection;
			}

			/// <summary>
			/// Puts a separator before every name except the first, giving name, separator, value,
			/// separator, name and so on.
			/// </summary>
			internal void AppendField(string name)
			{
				if (dispatcherCollection.Length > 0)
				{
					dispatcherCollection += LicenseHelpers.ResourceStrings.KqT1ttjTA(5280);
				}
				dispatcherCollection += name;
			}

			/// <summary>
			/// Always writes a separator first, then formats the value by its runtime type; a value
			/// of any type other than int, DateTime, ulong, string or bool throws.
			/// </summary>
			internal void AppendValue(object value)
			{
				dispatcherCollection += LicenseHelpers.ResourceStrings.KqT1ttjTA(5280);
				if (value is int)
				{
					dispatcherCollection += ((int)value).ToString();
				}
				else if (value is DateTime)
				{
					// Year, month, day, hour and minute are concatenated with helper-supplied
					// formats and no separators, the layout ParseDate later splits by position.
					dispatcherCollection = dispatcherCollection + ((DateTime)value).Year.ToString(LicenseHelpers.ResourceStrings.KqT1ttjTA(5286)) + ((DateTime)value).Month.ToString(LicenseHelpers.ResourceStrings.KqT1ttjTA(5294)) + ((DateTime)value).Day.ToString(LicenseHelpers.ResourceStrings.KqT1ttjTA(5294)) + ((DateTime)value).Hour.ToString(LicenseHelpers.ResourceStrings.KqT1ttjTA(5294)) + ((DateTime)value).Minute.ToString(LicenseHelpers.ResourceStrings.KqT1ttjTA(5294));
				}
				else if (value is ulong)
				{
					dispatcherCollection += ((ulong)value).ToString();
				}
				else if (value is string)
				{
					dispatcherCollection += value.ToString();
				}
				else if (value is bool)
				{
					if ((bool)value)
					{
                        dispatcherCollection += LicenseHelpers.ResourceStrings.KqT1ttjTA(744);
					}
					else
					{
                        dispatcherCollection += LicenseHelpers.ResourceStrings.KqT1ttjTA(5264);
					}
				}
				else
				{
                    throw new Exception(LicenseHelpers.ResourceStrings.KqT1ttjTA(5302));
				}
			}

		}

		internal partial class DateStampParser
		{
			internal string _StatusCollection;

			internal ArrayList _ValueCollection;

			internal bool _InterceptorCollection;

			internal bool structCollection;

			internal bool m_InfoCollection;

			internal bool _DefinitionCollection;

			internal bool m_CodeCollection;

			internal bool mockCollection;

			internal string _RepositoryCollection;

			internal string m_ContainerCollection;

            internal bool m_VisitorCollection;

            internal bool m_AccountCollection;

            internal bool m_CustomerCollection;

            internal bool m_RequestCollection;

			internal bool testCollection;

			internal bool proxyCollection;

			internal bool m_AdvisorCollection;

			internal bool _RegistryCollection;

			internal bool schemaCollection;

			internal string m_WorkerCollection;

			internal bool m_MappingCollection;

			internal bool creatorCollection;

			internal bool _PrinterCollection;

			internal string _MapCollection;

			internal bool _DescriptorCollection;

			internal int poolCollection;

			internal string m_ExporterCollection;

			internal int m_ProcessCollection;

			internal int m_ObjectCollection;

			internal bool m_SingletonCollection;

			internal bool _ProccesorCollection;

			internal int reponseCollection;

			internal bool m_BaseCollection;

			internal DateTime m_RoleCollection;

			internal bool policyCollection;

			internal int _ObserverCollection;

			internal bool m_WatcherCollection;

			internal int _MessageCollection;

			internal bool stateCollection;

			internal int _TestsCollection;

			internal bool m_ServiceCollection;

			internal int _IssuerCollection;

			internal bool _ManagerCollection;

            internal bool m_FieldCollection;

            internal bool databaseCollection;

            internal bool comparatorCollection;

			internal bool stubCollection;

            internal bool m_MapperCollection;

            internal bool _ContextCollection;

            internal bool orderCollection;

            internal bool _RecordCollection;

            internal bool m_PageCollection;

            internal bool m_ParamsCollection;

            internal bool _SetterCollection;

            internal bool m_ClientCollection;

            internal bool listCollection;

            internal bool m_PublisherCollection;

            internal bool _ConsumerCollection;

            internal bool bridgeCollection;

			internal string m_ProcCollection;

			internal string m_TokenModel;

			internal string m_IdentifierModel;

			internal string _CollectionModel;

			internal string _ModelModel;

			internal string m_AdapterModel;

			internal string decoratorModel;

			internal string configurationModel;

			internal string _GetterModel;

			internal string m_BroadcasterModel;

			internal string _PropertyModel;

			internal bool candidateModel;

			internal int exceptionModel;

			internal string _ExpressionModel;

			internal string _HelperModel;

			internal Hashtable eventModel;

			internal static LicenseModel m_ProducerModel;

			/// <summary>
			/// Sets the defaults for every field in one place; fields not listed keep the language
			/// defaults of false, 0 and null.
			/// </summary>
			public DateStampParser()
			{
                ComSupport.RuntimeGuard.SLV0fFIsptsZtjvFft17();
				_StatusCollection = "";
				_ValueCollection = new ArrayList();
				_InterceptorCollection = true;
				structCollection = true;
				_RepositoryCollection = "";
				m_ContainerCollection = "";
				m_CustomerCollection = true;

				proxyCollection = true;
				m_WorkerCollection = "";
				m_MappingCollection = true;
				_MapCollection = LicenseHelpers.ResourceStrings.KqT1ttjTA(5338);
				poolCollection = 28;
				m_ExporterCollection = ResourceStrings._ServerCollection;

				m_ProcessCollection = 5;
				reponseCollection = 31;
				m_RoleCollection = DateTime.Now.AddDays(1.0);

				_ObserverCollection = 20;
				_MessageCollection = 10;
				_TestsCollection = 60;
				_IssuerCollection = 1;
				m_FieldCollection = true;
				databaseCollection = true;
				comparatorCollection = true;
				stubCollection = true;
				m_MapperCollection = true;
				_ContextCollection = true;
				orderCollection = true;
				_RecordCollection = true;
				m_PageCollection = true;
				m_ParamsCollection = true;
				_SetterCollection = true;
				m_ClientCollection = true;
				m_PublisherCollection = true;
				_ConsumerCollection = true;
				bridgeCollection = true;
				m_ProcCollection = LicenseHelpers.ResourceStrings.KqT1ttjTA(5356);
				m_TokenModel = LicenseHelpers.ResourceStrings.KqT1ttjTA(5668);
				m_IdentifierModel = LicenseHelpers.ResourceStrings.KqT1ttjTA(5890);
				_CollectionModel = LicenseHelpers.ResourceStrings.KqT1ttjTA(6318);
				_ModelModel = LicenseHelpers.ResourceStrings.KqT1ttjTA(6588);
				m_AdapterModel = LicenseHelpers.ResourceStrings.KqT1ttjTA(6762);
				decoratorModel = LicenseHelpers.ResourceStrings.KqT1ttjTA(7096);
				configurationModel = LicenseHelpers.ResourceStrings.KqT1ttjTA(7150);
				_GetterModel = LicenseHelpers.ResourceStrings.KqT1ttjTA(7312);
				m_BroadcasterModel = LicenseHelpers.ResourceStrings.KqT1ttjTA(7504);
				_PropertyModel = LicenseHelpers.ResourceStrings.KqT1ttjTA(7690);
				candidateModel = true;
				exceptionModel = 90;
				_ExpressionModel = "";
				_HelperModel = LicenseHelpers.ResourceStrings.KqT1ttjTA(7800);
				eventModel = new Hashtable();
			}

			/// <summary>
			/// Returns false instead of throwing for any malformed input or failed check.
			/// </summary>
			internal bool VerifySignature(byte[] data)
			{
				try
				{
					MemoryStream stream = new MemoryStream(data);
					BinaryReader reader = new BinaryReader(stream);
					stream.Position = 0L;
					// BinaryReader reads the leading 4 bytes as a little-endian Int32 that gives
					// the signature length, then reads that many signature bytes.
					byte[] signature = reader.ReadBytes(reader.ReadInt32());
					// Everything after the length prefix and the signature is the signed payload:
					// 300 bytes with a prefix of 256 leave 300 - 4 - 256 = 40 payload bytes.
					byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
					reader.Close();
					// The verifier is built from a helper-supplied string and the value 2048, and
					// checks the signature against the payload only, never the length prefix.
					if (MachineLicenseProvider.VerifySignature(MachineLicenseProvider.CreateSignatureVerifier(LicenseHelpers.ResourceStrings.KqT1ttjTA(928), 2048), payload, signature))
					{
						return true;
					}
					return false;
				}
				catch
				{
					// A negative length prefix, a truncated stream or a verifier error all land
					// here.
					return false;
				}
			}

			/// <summary>
			/// Reads a one-byte length at offset, so each field holds at most 255 bytes, and copies
			/// that many following bytes; it throws if the field runs past the end of data.
			/// </summary>
			private static byte[] ReadLengthPrefixed(ref int offset, byte[] data)
			{
				byte[] result = new byte[(int)data[offset]];
				Array.Copy(data, offset + 1, result, 0, result.Length);
				// Moves offset past the length byte and the field: starting at 0 with data[0] = 3
				// copies data[1..3] and leaves offset at 4, ready for the next field.
				offset = offset + 1 + result.Length;
				return result;
			}
		}
    }
}
