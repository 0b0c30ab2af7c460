/*
 * Reads a length-prefixed binary license blob, decodes its UTF-16 body into alternating key and
 * value strings, and stores each recognised value in a field of ComparisonOptions. ValidateLicense
 * drives the work and converts each raw value with one of four helpers: ParseFlag for booleans,
 * ParseInt for integers, DecodeText for Base64 text and ParseDate for timestamps. The fields are
 * shared state on the instance. Each call clears two collections but overwrites only the fields
 * whose keys appear, so fields for absent keys keep values from an earlier call. Any exception
 * raised while parsing becomes a false result.
 */
namespace Licensing
{
	using System;
	using System.IO;
	using System.Text;
	using CryptoNative;

	internal partial class CustomLicenseProvider : System.ComponentModel.LicenseProvider
	{
		internal partial class ComparisonOptions
		{
		
			/// <summary>
			/// Returns true when parsing finishes and at least one key that sets found was matched.
			/// Returns false on any thrown exception or when no such key appears. Fields may
			/// already have changed when false is returned, because they are assigned during the
			/// loop.
			/// </summary>
			internal bool ValidateLicense(byte[] data)
			{
				try
				{
					// Expected layout is a 4-byte Int32 length N, then N header bytes, then a body
					// filling the rest. For a 100-byte array with N = 20, the header takes 20
					// bytes and the body takes 100 - 4 - 20 = 76 bytes.
					MemoryStream stream = new MemoryStream(data);
					BinaryReader reader = new BinaryReader(stream);
					stream.Position = 0L;
					// ReadBytes returns fewer bytes than asked when the stream ends early. With a
					// 10-byte array and N = 20, the header gets 6 bytes and the body count becomes
					// 10 - 4 - 6 = 0. A negative N makes ReadBytes throw, and the catch turns that
					// into false.
					byte[] header = reader.ReadBytes(reader.ReadInt32());
					// The count uses the header's actual length rather than N, so the body is
					// exactly the bytes left after the header.
					byte[] body = reader.ReadBytes((int)(stream.Length - 4L - (long)header.Length));
					reader.Close();
					// Decoded as UTF-16 little-endian at two bytes per character, so the 76-byte
					// body above gives 38 characters.
					string text = Encoding.Unicode.GetString(body, 0, body.Length);
					// Both collections are emptied before the loop so entries from an earlier call
					// do not mix with this one. Scalar fields get no such reset.
					structItem.Clear();
					m_AuthenticationComparator.Clear();
					// Entries sit as key|value|key|value. Only parts.Length / 2 pairs are read, so
					// an odd trailing element is ignored: "a|b|c" gives three parts and one pair.
					// A raw value cannot hold '|', but a Base64 value decoded later can, as the
					// nested list below does.
					string[] parts = text.Split(new char[1]
						{
							'|'
						});
					// Most recognised keys set found. The keys feeding itemComparator,
					// m_ComparatorComparator, reponseComparator, _AlgoComparator, _StubComparator,
					// mockComparator and m_SchemaComparator assign their field without setting it,
					// so a body holding only those keys yields false.
					bool found = false;
					// Each key is tested in turn against the chain. An unknown key is skipped, and
					// a key repeated in the body leaves the value from its last occurrence.
					for (int index = 0; index < parts.Length / 2; index++)
					{
						string key = parts[index*2];
						if (key == CryptoUtilities.KqT1ttjTA(13466))
						{
							// Each branch uses the converter that matches its field's type:
							// ParseFlag for bool fields, DecodeText for text, ParseInt for
							// integers and ParseDate for _DescriptorComparator.
							m_ServiceItem = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13818))
						{
							_ListItem = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13988))
						{
							_InstanceItem = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14068))
						{
							contextItem = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14152))
						{
							_ProcItem = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14236))
						{
							m_ConfigurationComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14276))
						{
							interceptorItem = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14298))
						{
							m_ComposerItem = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14364))
						{
							fieldItem = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14180))
						{
							serializerComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14546))
						{
							itemComparator = ParseFlag(parts[index*2 + 1]);
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14556))
						{
							m_ComparatorComparator = ParseFlag(parts[index*2 + 1]);
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14576))
						{
							reponseComparator = ParseFlag(parts[index*2 + 1]);
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14588))
						{
							_AlgoComparator = ParseFlag(parts[index*2 + 1]);
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14596))
						{
							m_InfoComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14390))
						{
							errorComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14416))
						{
							requestComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14566))
						{
							_StubComparator = ParseFlag(parts[index*2 + 1]);
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14320))
						{
							productComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14208))
						{
							_BroadcasterComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14256))
						{
							mockComparator = ParseFlag(parts[index*2 + 1]);
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14716))
						{
							_FacadeComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13852))
						{
							m_ParserComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13886))
						{
							// A non-numeric or out-of-range value throws inside ParseInt, which
							// ends the whole parse with false.
							_TaskComparator = ParseInt(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14620))
						{
							orderComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13510))
						{
							m_ClassComparator = ParseInt(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14866))
						{
							m_IdentifierComparator = ParseInt(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14994))
						{
							propertyComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14898))
						{
							m_StrategyComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13554))
						{
							_DefinitionComparator = ParseInt(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14930))
						{
							_GlobalComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13598))
						{
							// ParseDate throws for values shorter than 8 characters or with 9 to
							// 11 characters, which also ends the parse with false.
							_DescriptorComparator = ParseDate(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14644))
						{
							poolComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15146))
						{
							_ListenerComparator = ParseInt(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15290))
						{
							m_PublisherComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14746))
						{
							candidateComparator = ParseInt(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14668))
						{
							tokenComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15182))
						{
							_InterpreterComparator = ParseInt(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14342))
						{
							_ProccesorComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13920))
						{
							_TokenizerComparator = ParseInt(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15308))
						{
							m_SchemaComparator = ParseFlag(parts[index*2 + 1]);
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15324))
						{
							exceptionComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15468))
						{
							_RuleComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14442))
						{
							m_PageComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13954))
						{
							m_BaseComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15372))
						{
							_FactoryComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14468))
						{
							producerComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14494))
						{
							recordComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15032))
						{
							paramComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15522))
						{
							consumerComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15218))
						{
							m_TestsComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14776))
						{
							policyComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14692))
						{
							m_CreatorComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15568))
						{
							_ConnectionComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15608))
						{
							_InitializerComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13642))
						{
							watcherComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14962))
						{
							iteratorComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15070))
						{
							_ClientComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15108))
						{
							adapterComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15648))
						{
							m_ThreadComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15698))
						{
							m_StateComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15420))
						{
							m_CustomerComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14110))
						{
							refComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15254))
						{
							_ValComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15756))
						{
							_ConfigComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15860))
						{
							collectionComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(15808))
						{
							m_ValueComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13686))
						{
							_DecoratorComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14806))
						{
							_ServerComparator = ParseFlag(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13730))
						{
							_TagComparator = ParseInt(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(13774))
						{
							objectComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14520))
						{
							m_RegComparator = DecodeText(parts[index*2 + 1]);
							found = true;
						}
						else if (key == CryptoUtilities.KqT1ttjTA(14836))
						{
							found = true;
							// This value is Base64 text that decodes to its own key|value list,
							// which is split and paired the same way as the outer body.
							string[] pairs = DecodeText(parts[index*2 + 1]).Split(new char[1]
								{
									'|'
								});
							for (int pairIndex = 0; pairIndex < pairs.Length / 2; pairIndex++)
							{
								// Before each key and value is added, every occurrence of one
								// helper string in it is replaced by another.
								m_AuthenticationComparator.Add(pairs[pairIndex*2].Replace(CryptoUtilities.KqT1ttjTA(15916), CryptoUtilities.KqT1ttjTA(10848)), pairs[pairIndex*2 + 1].Replace(CryptoUtilities.KqT1ttjTA(15916), CryptoUtilities.KqT1ttjTA(10848)));
							}
						}
					}

					// Returning here skips the adjustments below, so the forced m_SchemaComparator
					// and the contextItem copy happen only on success.
					if (!found)
					{
						return false;
					}
					// The non-short-circuit | reads all six bools, and any true one forces
					// m_SchemaComparator off. Because this runs after the loop, it overrides a
					// value set by the body wherever its key appeared.
					if (m_StrategyComparator | _GlobalComparator | poolComparator | m_PublisherComparator | tokenComparator | _ProccesorComparator)
					{
						m_SchemaComparator = false;
					}
					// When m_ConfigurationComparator is set, contextItem is replaced by _ProcItem,
					// discarding any value its own key supplied. If _ProcItem's key was absent,
					// contextItem gets whatever _ProcItem held before.
					if (m_ConfigurationComparator)
					{
						contextItem = _ProcItem;
					}
				}
				catch
				{
					// The bare catch also covers Base64, number, date and stream errors from the
					// helpers, so callers see only true or false.
					return false;
				}
				return true;
			}
		
			/// <summary>
			/// Compares exactly, case-sensitively, against the string from KqT1ttjTA(6324). Any
			/// other text gives false.
			/// </summary>
			internal bool ParseFlag(string value)
			{
				if (value == CryptoUtilities.KqT1ttjTA(6324))
				{
					return true;
				}
				return false;
			}
		
		
			/// <summary>
			/// Convert.ToInt32(string) returns 0 for null, throws FormatException for non-numeric
			/// text and throws OverflowException outside the Int32 range.
			/// </summary>
			internal int ParseInt(string value)
			{
				return Convert.ToInt32(value);
			}
			/// <summary>
			/// An empty value maps to an empty string without decoding, and null throws at the
			/// Length check.
			/// </summary>
			internal string DecodeText(string value)
			{
				if (value.Length != 0)
				{
					// Decodes Base64 and then UTF-16 and trims surrounding whitespace. Malformed
					// Base64 throws FormatException.
					byte[] bytes = Convert.FromBase64String(value);
					return Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
				}
				return "";
			}
		
		
			/// <summary>
			/// Reads fixed positions: characters 0-3 are the year, 4-5 the month and 6-7 the day.
			/// When the value is longer than 8, characters 8-9 are the hour and 10-11 the minute.
			/// Seconds are zero in both results.
			/// </summary>
			internal DateTime ParseDate(string value)
			{
				string year = value.Substring(0, 4);
				string month = value.Substring(4, 2);
				string day = value.Substring(6, 2);
				// Hour and minute defaults are used for an 8-character value. The minute default
				// is the same string ParseFlag accepts as true.
				string hour = CryptoUtilities.KqT1ttjTA(10832);
				string minute = CryptoUtilities.KqT1ttjTA(6324);
				// The length must be at least 12 once this branch runs, otherwise Substring throws
				// ArgumentOutOfRangeException.
				if (value.Length > 8)
				{
					hour = value.Substring(8, 2);
					minute = value.Substring(10, 2);
				}
				// A value ending in the suffix from KqT1ttjTA(10838) is read as UTC and converted
				// to the machine's local time zone.
				if (value.EndsWith(CryptoUtilities.KqT1ttjTA(10838)))
				{
					return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
				}
				// Without the suffix, the DateTime constructor gives DateTimeKind.Unspecified, so
				// no time-zone conversion is applied.
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
			}

		}
	}
}
