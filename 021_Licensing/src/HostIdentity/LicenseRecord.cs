/*
 * Parses a license blob into the fields of the surrounding LicenseRecord. The blob holds a
 * length-prefixed signature block, then a UTF-16 text payload of '|'-separated key/value pairs.
 * ValidateLicense walks those pairs and matches each key against strings from StringTable.Lookup.
 * It converts each value with ParseBool, ParseInt, DecodeBase64String or ParseExpiryDate and
 * stores it in a field declared elsewhere in the partial class. Two rules between fields are
 * applied after the walk. Any exception during parsing makes the whole call return false.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;

namespace HostIdentity
{
	internal partial class LicenseFileProvider : LicenseProvider
	{
		internal partial class LicenseRecord
		{
			/// <summary>
			/// Returns true when every step ran without throwing and false otherwise. Fields
			/// assigned before a failure keep their new values, so a false result can leave the
			/// record partly updated. Scalar fields whose key is absent from the payload keep
			/// whatever value they held before the call.
			/// </summary>
			internal bool ValidateLicense(byte[] data)
			{
				try
				{
					MemoryStream stream = new MemoryStream(data);
					BinaryReader reader = new BinaryReader(stream);
					stream.Position = 0;
					// The first Int32 gives the length of the signature block. A negative length
					// makes ReadBytes throw, which ends in the catch.
					byte[] signature = reader.ReadBytes(reader.ReadInt32());
					// Whatever follows the 4-byte prefix and the signature is the payload. For
					// example, a 100-byte blob with a prefix of 40 gives 40 signature bytes and
					// 100 - 4 - 40 = 56 payload bytes.
					byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
					reader.Close();
					// Encoding.Unicode is UTF-16 little-endian, so the 56 payload bytes in the
					// example become 28 characters.
					string text = Encoding.Unicode.GetString(payload, 0, payload.Length);
					// Both collections are emptied before filling, so a second call does not mix
					// entries from an earlier blob with the new ones.
					m_CodeComposer.Clear();
					descriptorDescriptor.Clear();
					// Entries alternate key, value, key, value. Integer division skips an unpaired
					// trailing item: "k1|v1|k2" splits into 3 parts and the loop runs once.
					string[] parts = text.Split('|');
					for (int i = 0; i < parts.Length / 2; i++)
					{
						string[] pairs;
						string key = parts[i * 2];
						// Keys must match a table string exactly, since string == is an ordinal,
						// case-sensitive compare. Unknown keys are ignored, and for a repeated key
						// the last occurrence wins.
						if (key == StringTable.Lookup.iBev22u43(7168))
						{
							_GetterComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7212))
						{
							m_FilterComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7246))
						{
							_HelperComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7288))
						{
							_GlobalComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7316))
						{
							proxyComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7336))
						{
							_MapperComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7358))
						{
							_InfoComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7380))
						{
							m_TokenizerComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7406))
						{
							m_MockComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7434))
						{
							m_ErrorComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7444))
						{
							interpreterComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7454))
						{
							m_InvocationComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7466))
						{
							m_ExporterComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7474))
						{
							m_ImporterComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7498))
						{
							m_ParamComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7524))
						{
							facadeComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7550))
						{
							taskComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7560))
						{
							m_ClientComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7582))
						{
							_AccountComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7610))
						{
							m_EventComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7630))
						{
							indexerComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7660))
						{
							m_MapComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7694))
						{
							_RegComposer = ParseInt(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7728))
						{
							m_ConnectionComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7752))
						{
							_ValueComposer = ParseInt(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7796))
						{
							processComposer = ParseInt(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7828))
						{
							_InitializerComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7866))
						{
							_ListComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7898))
						{
							_ModelComposer = ParseInt(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7942))
						{
							_OrderComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(7974))
						{
							annotationComposer = ParseExpiryDate(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8018))
						{
							m_InterceptorComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8042))
						{
							m_WorkerComposer = ParseInt(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8078))
						{
							_TestComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8096))
						{
							_BridgeComposer = ParseInt(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8126))
						{
							m_PropertyComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8150))
						{
							_StubComposer = ParseInt(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8186))
						{
							m_SpecificationComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8208))
						{
							managerComposer = ParseInt(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8242))
						{
							_ObserverComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8258))
						{
							producerComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8306))
						{
							m_StrategyComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8360))
						{
							_SystemComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8386))
						{
							_MerchantComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8420))
						{
							m_AdapterComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8468))
						{
							configurationComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8494))
						{
							m_ProccesorComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8520))
						{
							resolverComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8558))
						{
							_FieldComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8604))
						{
							rulesComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8640))
						{
							_DispatcherComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8670))
						{
							reponseComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8694))
						{
							m_CollectionComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8734))
						{
							m_WriterComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8774))
						{
							definitionComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8818))
						{
							m_InstanceComposer = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8850))
						{
							m_TagComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8888))
						{
							_StructComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8926))
						{
							_AlgoComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(8976))
						{
							m_MethodComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(9034))
						{
							_CallbackComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(9082))
						{
							m_UtilsComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(9124))
						{
							poolComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(9160))
						{
							policyComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(9212))
						{
							_ProcComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(9268))
						{
							paramsDescriptor = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(9320))
						{
							m_ParameterComposer = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(9364))
						{
							_ConfigDescriptor = ParseBool(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(9394))
						{
							itemDescriptor = ParseInt(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(9438))
						{
							composerDescriptor = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(9482))
						{
							m_SingletonDescriptor = DecodeBase64String(parts[i * 2 + 1]);
						}
						else if (key == StringTable.Lookup.iBev22u43(9508))
						{
							// This value carries its own '|'-separated list inside Base64, so its
							// separators cannot split the outer payload. After decoding it is
							// paired up the same way, and an unpaired trailing item is dropped.
							pairs = DecodeBase64String(parts[i * 2 + 1]).Split('|');
							for (int j = 0; j < pairs.Length / 2; j++)
							{
								// One table string is replaced by another in both key and value
								// before storing. If Add throws, for instance on a duplicate key,
								// the catch returns false.
								descriptorDescriptor.Add(pairs[j * 2].Replace(StringTable.Lookup.iBev22u43(9538), StringTable.Lookup.iBev22u43(4550)), pairs[j * 2 + 1].Replace(StringTable.Lookup.iBev22u43(9538), StringTable.Lookup.iBev22u43(4550)));
							}
						}
					}
					// The non-short-circuit | evaluates all six flags. If any of them is set,
					// _ObserverComposer is cleared. Because this runs after the loop, it overrides
					// the parsed value wherever its key appeared.
					if ((((((_ListComposer | _OrderComposer) | m_InterceptorComposer) | _TestComposer) | m_PropertyComposer) | m_SpecificationComposer))
					{
						_ObserverComposer = false;
					}
					// Runs after the loop, so _HelperComposer is replaced by _GlobalComposer's
					// decoded value regardless of which key came first in the payload.
					if (proxyComposer)
					{
						_HelperComposer = _GlobalComposer;
					}
				}
				catch
				{
					// Catches every exception type, including a short blob, bad Base64, a
					// non-numeric integer or a malformed date.
					return false;
				}
				return true;
			}
			/// <summary>
			/// Gives true only for an exact match with one table string. Any other text, including
			/// empty or null, gives false without throwing.
			/// </summary>
			internal bool ParseBool(string value)
			{
				if (value == StringTable.Lookup.iBev22u43(4528))
				{
					return true;
				}
				return false;
			}
			/// <summary>
			/// Convert.ToInt32(string) returns 0 for null, throws FormatException for empty or
			/// non-numeric text and throws OverflowException outside the Int32 range.
			/// ValidateLicense turns these exceptions into a false result.
			/// </summary>
			internal int ParseInt(string value)
			{
				return Convert.ToInt32(value);
			}
			/// <summary>
			/// Empty input returns an empty string without decoding. Otherwise the Base64 bytes are
			/// read as UTF-16 and trimmed, so "QQBCAA==" yields bytes 41 00 42 00, which decode to
			/// "AB". A null value throws on .Length.
			/// </summary>
			internal string DecodeBase64String(string value)
			{
				if (value.Length != 0)
				{
					byte[] bytes = Convert.FromBase64String(value);
					return Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
				}
				return "";
			}
			internal DateTime ParseExpiryDate(string value)
			{
				// Fixed positions are used: characters 0-3 are the year, 4-5 the month and 6-7 the
				// day. Input shorter than 8 characters makes Substring throw.
				string year = value.Substring(0, 4);
				string month = value.Substring(4, 2);
				string day = value.Substring(6, 2);
				// These table strings are the hour and minute used when the value carries only a
				// date.
				string hour = StringTable.Lookup.iBev22u43(4534);
				string minute = StringTable.Lookup.iBev22u43(4528);
				// Any longer value must have at least 12 characters, because hour and minute are
				// taken from positions 8-9 and 10-11. A length of 9 to 11 throws.
				if (value.Length > 8)
				{
					hour = value.Substring(8, 2);
					minute = value.Substring(10, 2);
				}
				// With this suffix, the parsed time is treated as UTC and returned converted to
				// the machine's local time. Seconds are always 0.
				if (value.EndsWith(StringTable.Lookup.iBev22u43(4540)))
				{
					return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
				}
				// Without the suffix, the result has DateTimeKind.Unspecified and is used exactly
				// as written. An out-of-range month, day, hour or minute throws
				// ArgumentOutOfRangeException.
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
			}
			/// <summary>
			/// Returns the constant true and reads no state.
			/// </summary>
			internal static bool SetupList()
			{
				return true;
			}
			/// <summary>
			/// Returns the constant false and reads no state.
			/// </summary>
			internal static bool OrderList()
			{
				return false;
			}
		}
	}
}
