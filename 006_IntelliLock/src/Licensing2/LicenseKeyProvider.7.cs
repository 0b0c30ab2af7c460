using System;
using System.ComponentModel;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;
using Licensing;

namespace Licensing2
{
	internal partial class LicenseKeyProvider : LicenseProvider
	{
		internal sealed partial class EntropySource : IDisposable
		{
			internal EntropySource OpenSubKey(string subKey)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || m_ObjectInfo == UIntPtr.Zero)
				{
					return null;
				}
				UIntPtr handle;
				uint disposition;
				if (RegCreateKeyEx(m_ObjectInfo, subKey, 0u, null, 0u, 131103 | m_ListenerInfo, IntPtr.Zero, out handle, out disposition) == 0)
				{
					return new EntropySource(handle, m_ListenerInfo, true);
				}
				return null;
			}

			internal string ReadValue(string name)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || m_ObjectInfo == UIntPtr.Zero)
				{
					return null;
				}
				IntPtr buffer = IntPtr.Zero;
				try
				{
					uint pcbData = 0u;
					if (RegQueryValueEx(m_ObjectInfo, name, IntPtr.Zero, out var type, IntPtr.Zero, ref pcbData) != 0 || type != 1)
					{
						return null;
					}
					while (true)
					{
						uint bufferSize = pcbData;
						buffer = Marshal.AllocHGlobal(checked((int)Math.Max(bufferSize, 2u)));
						int result = RegQueryValueEx(m_ObjectInfo, name, IntPtr.Zero, out type, buffer, ref pcbData);
						if (result != 234 || type != 1)
						{
							if (result != 0 || type != 1 || pcbData > bufferSize)
							{
								return null;
							}
							return Marshal.PtrToStringUni(buffer, (int)(pcbData / 2)).TrimEnd(new char[1]);
						}
						Marshal.FreeHGlobal(buffer);
						buffer = IntPtr.Zero;
					}
				}
				finally
				{
					if (buffer != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(buffer);
					}
				}
			}

			internal void WriteValue(string name, string value)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || m_ObjectInfo == UIntPtr.Zero)
				{
					return;
				}
				IntPtr intPtr = Marshal.StringToHGlobalUni(value);
				try
				{
					int result = RegSetValueEx(m_ObjectInfo, name, 0u, 1u, intPtr, checked((uint)((value.Length + 1) * 2)));
					if (result != 0)
					{
						throw new Win32Exception(result);
					}
				}
				finally
				{
					Marshal.FreeHGlobal(intPtr);
				}
			}

			public void Close()
			{
				if (m_ObjectInfo != UIntPtr.Zero)
				{
					if (reponseInfo && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					{
						RegCloseKey(m_ObjectInfo);
					}
					m_ObjectInfo = UIntPtr.Zero;
				}
			}

			public void Dispose()
			{
				Close();
				GC.SuppressFinalize(this);
			}

			~EntropySource()
			{
				Close();
			}
		}

		internal class LicenseData
		{
			internal DateTime m_TaskInfo;

			internal DateTime creatorInfo;

			internal DateTime m_AttributeInfo;

			internal int m_CustomerInfo;

			internal int m_MethodInfo;

			internal int m_SingletonInfo;

			internal ulong m_InstanceInfo;

			internal int _EventInfo;

			internal string _AttrInfo;

			internal bool m_FieldInfo;

			internal string _VisitorInfo;

			internal string invocationInfo;

			internal int tokenizerInfo;

			private string dicInfo;

			[SpecialName]
			public int Priority()
			{
				if (tokenizerInfo != 0)
				{
					return tokenizerInfo;
				}
				if (_EventInfo != 0)
				{
					return _EventInfo;
				}
				return 0;
			}

			public LicenseData()
			{
				m_TaskInfo = DateTime.Now;
				creatorInfo = DateTime.Now;
				m_AttributeInfo = new DateTime(1700, 1, 1);
				m_SingletonInfo = 1;
				_AttrInfo = "";
				m_FieldInfo = true;
				_VisitorInfo = "";
				invocationInfo = "";
				dicInfo = "";
			}

			internal bool DecryptAndParse(string data, byte[] key, byte[] iv)
			{
				byte[] array = Convert.FromBase64String(data);
				SymmetricAlgorithm symmetricAlgorithm = LicenseGuard.CreateSymmetricAlgorithm();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, symmetricAlgorithm.CreateDecryptor(key, iv), CryptoStreamMode.Write);
				cryptoStream.Write(array, 0, array.Length);
				cryptoStream.FlushFinalBlock();
				byte[] bytes = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				data = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
				try
				{
					string[] array2 = data.Split('|');
					for (int i = 0; i < array2.Length / 2; i++)
					{
						if (array2[i * 2] == LicenseKeyProvider.LicenseKeys.m_RuleInfo)
						{
							m_CustomerInfo = ParseInt(array2[i * 2 + 1]);
						}
						else if (array2[i * 2] == LicenseKeyProvider.LicenseKeys._UtilsInfo)
						{
							m_MethodInfo = ParseInt(array2[i * 2 + 1]);
						}
						else if (array2[i * 2] == LicenseKeyProvider.LicenseKeys.writerInfo)
						{
							m_SingletonInfo = ParseInt(array2[i * 2 + 1]);
						}
						else if (array2[i * 2] == LicenseKeyProvider.LicenseKeys.watcherInfo)
						{
							_EventInfo = ParseInt(array2[i * 2 + 1]);
						}
						else if (array2[i * 2] == LicenseKeyProvider.LicenseKeys._HelperInfo)
						{
							m_InstanceInfo = ParseULong(array2[i * 2 + 1]);
						}
						else if (array2[i * 2] == LicenseKeyProvider.LicenseKeys.m_ParamsInfo)
						{
							m_TaskInfo = ParseDate(array2[i * 2 + 1]);
						}
						else if (array2[i * 2] == LicenseKeyProvider.LicenseKeys._RecordInfo)
						{
							creatorInfo = ParseDate(array2[i * 2 + 1]);
						}
						else if (array2[i * 2] == LicenseKeyProvider.LicenseKeys._PublisherInfo)
						{
							m_AttributeInfo = ParseDate(array2[i * 2 + 1]);
						}
						else if (array2[i * 2] == LicenseKeyProvider.LicenseKeys.m_TestsInfo)
						{
							m_FieldInfo = ParseBool(array2[i * 2 + 1]);
						}
						else if (array2[i * 2] == LicenseKeyProvider.LicenseKeys.tokenInfo)
						{
							_AttrInfo = array2[i * 2 + 1];
						}
						else if (array2[i * 2] == LicenseKeyProvider.LicenseKeys.contextInfo)
						{
							_VisitorInfo = array2[i * 2 + 1];
						}
						else if (array2[i * 2] == LicenseKeyProvider.LicenseKeys._AnnotationInfo)
						{
							invocationInfo = array2[i * 2 + 1];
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
				if (value == LicenseGuard.DecryptPolicyString(3802))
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
				string text = value.Substring(0, 4);
				string month = value.Substring(4, 2);
				string text2 = value.Substring(6, 2);
				string text3 = LicenseGuard.DecryptPolicyString(8322);
				string minute = LicenseGuard.DecryptPolicyString(3802);
				if (value.Length > 8)
				{
					text3 = value.Substring(8, 2);
					minute = value.Substring(10, 2);
				}
				if (value.EndsWith(LicenseGuard.DecryptPolicyString(8328)))
				{
					return new DateTime(Convert.ToInt32(text), Convert.ToInt32(month), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
				}
				return new DateTime(Convert.ToInt32(text), Convert.ToInt32(month), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(minute), 0);
			}

			internal string SerializeEncrypted(byte[] key, byte[] iv)
			{
				dicInfo = "";
				AppendField(LicenseKeyProvider.LicenseKeys.m_RuleInfo);
				AppendValue(m_CustomerInfo);
				AppendField(LicenseKeyProvider.LicenseKeys._UtilsInfo);
				AppendValue(m_MethodInfo);
				AppendField(LicenseKeyProvider.LicenseKeys.writerInfo);
				AppendValue(m_SingletonInfo);
				AppendField(LicenseKeyProvider.LicenseKeys.watcherInfo);
				AppendValue(_EventInfo);
				AppendField(LicenseKeyProvider.LicenseKeys._HelperInfo);
				AppendValue(m_InstanceInfo);
				AppendField(LicenseKeyProvider.LicenseKeys.m_ParamsInfo);
				AppendValue(m_TaskInfo);
				AppendField(LicenseKeyProvider.LicenseKeys._RecordInfo);
				AppendValue(creatorInfo);
				AppendField(LicenseKeyProvider.LicenseKeys._PublisherInfo);
				AppendValue(m_AttributeInfo);
				AppendField(LicenseKeyProvider.LicenseKeys.m_TestsInfo);
				AppendValue(m_FieldInfo);
				AppendField(LicenseKeyProvider.LicenseKeys.tokenInfo);
				AppendValue(_AttrInfo);
				AppendField(LicenseKeyProvider.LicenseKeys.contextInfo);
				AppendValue(_VisitorInfo);
				AppendField(LicenseKeyProvider.LicenseKeys._AnnotationInfo);
				AppendValue(invocationInfo);
				byte[] bytes = Encoding.Unicode.GetBytes(dicInfo);
				SymmetricAlgorithm symmetricAlgorithm = LicenseGuard.CreateSymmetricAlgorithm();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, symmetricAlgorithm.CreateEncryptor(key, iv), CryptoStreamMode.Write);
				cryptoStream.Write(bytes, 0, bytes.Length);
				cryptoStream.FlushFinalBlock();
				byte[] array = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				dicInfo = Convert.ToBase64String(array);
				return dicInfo;
			}

			internal void AppendField(string name)
			{
				if (dicInfo.Length > 0)
				{
					dicInfo += LicenseGuard.DecryptPolicyString(8338);
				}
				dicInfo += name;
			}

			internal void AppendValue(object value)
			{
				dicInfo += LicenseGuard.DecryptPolicyString(8338);
				if (value is int)
				{
					dicInfo += ((int)value).ToString();
					return;
				}
				if (value is DateTime)
				{
					dicInfo = dicInfo + ((DateTime)value).Year.ToString(LicenseGuard.DecryptPolicyString(8344)) + ((DateTime)value).Month.ToString(LicenseGuard.DecryptPolicyString(8352)) + ((DateTime)value).Day.ToString(LicenseGuard.DecryptPolicyString(8352)) + ((DateTime)value).Hour.ToString(LicenseGuard.DecryptPolicyString(8352)) + ((DateTime)value).Minute.ToString(LicenseGuard.DecryptPolicyString(8352));
					return;
				}
				if (value is ulong)
				{
					dicInfo += ((ulong)value).ToString();
					return;
				}
				if (value is string)
				{
					dicInfo += value.ToString();
					return;
				}
				if (value is bool)
				{
					if ((bool)value)
					{
						dicInfo += LicenseGuard.DecryptPolicyString(3802);
					}
					else
					{
						dicInfo += LicenseGuard.DecryptPolicyString(8322);
					}
					return;
				}
				throw new Exception(LicenseGuard.DecryptPolicyString(8360));
			}
		}

		internal partial class LicenseSettings
		{
			internal string decoratorInfo;

			internal ArrayList m_CallbackInfo;

			internal bool _StrategyInfo;

			internal bool m_PredicateInfo;

			internal bool m_TagInfo;

			internal bool configurationInfo;

			internal bool m_MappingInfo;

			internal bool modelInfo;

			internal string _StateInfo;

			internal string _BridgeInfo;

			internal bool itemInfo;

			internal bool m_RulesInfo;

			internal bool m_CodeInfo;

			internal bool m_ClientInfo;

			internal bool _ConnectionInfo;

			internal bool _IndexerInfo;

			internal bool _RefInfo;

			internal bool repositoryInfo;

			internal bool m_ThreadInfo;

			internal string m_BaseInfo;

			internal bool producerInfo;

			internal bool stubInfo;

			internal bool _MockInfo;

			internal string m_SetterInfo;

			internal bool _StructInfo;

			internal int m_ManagerInfo;

			internal string _InitializerInfo;

			internal int _DefinitionInfo;

			internal int _MessageInfo;

			internal bool _ObserverInfo;

			internal bool listInfo;

			internal int _AccountInfo;

			internal bool valueInfo;

			internal DateTime m_BroadcasterInfo;

			internal bool descriptorInfo;

			internal int _ExceptionInfo;

			internal bool m_FacadeInfo;

			internal int parserInfo;

			internal bool _PrototypeInfo;

			internal int m_ReaderInfo;

			internal bool m_WorkerInfo;

			internal int m_ErrorInfo;

			internal bool _ClassInfo;

			internal bool _RegistryInfo;

			internal bool factoryInfo;

			internal bool _ProductInfo;

			internal bool m_SchemaInfo;

			internal bool _DispatcherInfo;

			internal bool _GetterInfo;

			internal bool m_MapInfo;

			internal bool _ProcInfo;

			internal bool m_RoleConsumer;

			internal bool wrapperConsumer;

			internal bool _ServiceConsumer;

			internal bool m_InfoConsumer;

			internal bool consumerConsumer;

			internal bool _PoolConsumer;

			internal bool _PageConsumer;

			internal bool globalConsumer;

			internal string _CandidateConsumer;

			internal string m_PropertyConsumer;

			internal string queueConsumer;

			internal string m_MerchantConsumer;

			internal string _SerializerConsumer;

			internal string containerConsumer;

			internal string _PolicyConsumer;

			internal string filterConsumer;

			internal string _TemplateConsumer;

			internal string m_ImporterConsumer;

			internal string _ProccesorConsumer;

			internal bool identifierConsumer;

			internal int m_AdapterConsumer;

			internal string m_CollectionConsumer;

			internal string m_MapperConsumer;

			internal Hashtable m_ExporterConsumer;

			internal static LicenseParameters _ParameterConsumer;

			public LicenseSettings()
			{
				decoratorInfo = "";
				m_CallbackInfo = new ArrayList();
				_StrategyInfo = true;
				m_PredicateInfo = true;
				_StateInfo = "";
				_BridgeInfo = "";
				m_CodeInfo = true;
				_IndexerInfo = true;
				m_BaseInfo = "";
				producerInfo = true;
				m_SetterInfo = LicenseGuard.DecryptPolicyString(8396);
				m_ManagerInfo = 28;
				_InitializerInfo = LicenseKeyProvider.LicenseKeys.regInfo;
				_DefinitionInfo = 5;
				_AccountInfo = 31;
				m_BroadcasterInfo = DateTime.Now.AddDays(1.0);
				_ExceptionInfo = 20;
				parserInfo = 10;
				m_ReaderInfo = 60;
				m_ErrorInfo = 1;
				_RegistryInfo = true;
				factoryInfo = true;
				_ProductInfo = true;
				m_SchemaInfo = true;
				_DispatcherInfo = true;
				_GetterInfo = true;
				m_MapInfo = true;
				_ProcInfo = true;
				m_RoleConsumer = true;
				wrapperConsumer = true;
				_ServiceConsumer = true;
				m_InfoConsumer = true;
				_PoolConsumer = true;
				_PageConsumer = true;
				globalConsumer = true;
				_CandidateConsumer = LicenseGuard.DecryptPolicyString(8414);
				m_PropertyConsumer = LicenseGuard.DecryptPolicyString(8726);
				queueConsumer = LicenseGuard.DecryptPolicyString(8948);
				m_MerchantConsumer = LicenseGuard.DecryptPolicyString(9376);
				_SerializerConsumer = LicenseGuard.DecryptPolicyString(9646);
				containerConsumer = LicenseGuard.DecryptPolicyString(9820);
				_PolicyConsumer = LicenseGuard.DecryptPolicyString(10154);
				filterConsumer = LicenseGuard.DecryptPolicyString(10208);
				_TemplateConsumer = LicenseGuard.DecryptPolicyString(10370);
				m_ImporterConsumer = LicenseGuard.DecryptPolicyString(10562);
				_ProccesorConsumer = LicenseGuard.DecryptPolicyString(10748);
				identifierConsumer = true;
				m_AdapterConsumer = 90;
				m_CollectionConsumer = "";
				m_MapperConsumer = LicenseGuard.DecryptPolicyString(10858);
				m_ExporterConsumer = new Hashtable();
			}

			internal bool VerifySignature(byte[] data)
			{
				try
				{
					MemoryStream input = new MemoryStream(data);
					BinaryReader binaryReader = new BinaryReader(input);
					input.Position = 0L;
					int count = binaryReader.ReadInt32();
					byte[] signature = binaryReader.ReadBytes(count);
					byte[] array = binaryReader.ReadBytes((int)(input.Length - 4 - signature.Length));
					binaryReader.Close();
					if (LicenseKeyProvider.VerifySignature(LicenseKeyProvider.CreateKeyParameters(LicenseGuard.DecryptPolicyString(4260), 2048), array, signature))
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

			private static byte[] ReadLengthPrefixed(ref int offset, byte[] buffer)
			{
				byte[] array = new byte[buffer[offset]];
				Array.Copy(buffer, offset + 1, array, 0, array.Length);
				offset = offset + 1 + array.Length;
				return array;
			}
		}
	}
}
