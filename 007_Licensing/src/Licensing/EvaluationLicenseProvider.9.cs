/*
 * Reads a license blob made of a length-prefixed header followed by a UTF-16 text payload, and
 * loads the payload's key/value pairs into the parser's fields. Keys are matched against strings
 * fetched from ResourceStrings.StringLookup, and each value goes through one of the helpers below:
 * ParseBooleanFlag, ParseIntValue, DecodeBase64String, or ParseTimestamp. After the loop, a few
 * fields are adjusted based on others. Any failure makes TryParseLicenseBlob return false. Fields
 * assigned before the failure keep their new values.
 */
using System;
using System.ComponentModel;

namespace Licensing {
	internal partial class EvaluationLicenseProvider : LicenseProvider {
		internal partial class DateStampParser {
			/// <summary>
			/// Returns true only if no exception occurred and at least one key that sets found was
			/// matched. A null array, a negative or oversized length, bad Base64, or a bad integer
			/// all end up in the catch.
			/// </summary>
			internal bool TryParseLicenseBlob(byte[] data) {
				try {
					System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
					System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
					stream.Position = 0;
					// The first Int32 (little-endian, as BinaryReader reads it) gives the header
					// length. The header bytes are read but not used afterwards.
					byte[] header = reader.ReadBytes(reader.ReadInt32());
					// The payload is everything after the 4-byte prefix and the header. For
					// example, a 100-byte blob with a 20-byte header leaves 76 bytes, which is 38
					// UTF-16 characters. A negative count here makes ReadBytes throw, which
					// returns false.
					byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - header.Length));
					reader.Close();
					// Encoding.Unicode is UTF-16 little-endian, so the payload must have been
					// written with the same encoding.
					string text = System.Text.Encoding.Unicode.GetString(payload, 0, payload.Length);
					// Both collections are emptied on every call, so entries from an earlier blob
					// do not carry over. Scalar fields are not reset: a key missing from this blob
					// leaves that field's previous value in place.
					m_AttrWriter.Clear();
					exceptionAnnotation.Clear();
					// The text alternates key, value, key, value, separated by '|'. Values that
					// could themselves contain '|' are stored Base64-encoded.
					string[] parts = text.Split(new char[] {'|'});
					bool found = false;
					// Only whole pairs are read. With "a|b|c" there are 3 parts, so 1 pair is read
					// and "c" is ignored. If a key repeats, the later value overwrites the earlier
					// one. Unrecognised keys are skipped silently.
					for (int i = 0; i < parts.Length / 2; i++) {
						string key = parts[i * 2];
						// Comparison is ordinal and case-sensitive against the looked-up string.
						if (key == ResourceStrings.StringLookup.GetString(7840)) {
							_PageAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8192)) {
							m_WriterAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8362)) {
							_AnnotationAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8442)) {
							databaseAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8526)) {
							m_PolicyAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8610)) {
							registryAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8650)) {
							_AlgoWriter = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8672)) {
							procWriter = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8738)) {
							_ExpressionAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8554)) {
							testsAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8920)) {
							// This branch and a few others, such as those for 8930, 8950, 8962,
							// 8940, 8630 and 9682, set their field but leave found unchanged. A
							// blob containing only these keys is therefore rejected at the found
							// check.
							m_StatusAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
						} else if (key == ResourceStrings.StringLookup.GetString(8930)) {
							m_ResolverAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
						} else if (key == ResourceStrings.StringLookup.GetString(8950)) {
							_IdentifierAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
						} else if (key == ResourceStrings.StringLookup.GetString(8962)) {
							m_ListenerAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
						} else if (key == ResourceStrings.StringLookup.GetString(8970)) {
							_ParameterAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8764)) {
							configurationAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8790)) {
							m_StubAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8940)) {
							m_UtilsAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
						} else if (key == ResourceStrings.StringLookup.GetString(8694)) {
							_MockAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8582)) {
							adapterAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8630)) {
							_WorkerAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
						} else if (key == ResourceStrings.StringLookup.GetString(9090)) {
							visitorAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8226)) {
							_ComparatorAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8260)) {
							// ParseIntValue throws on non-numeric or out-of-range text, which
							// aborts the whole parse with false.
							m_InstanceAnnotation = ParseIntValue(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8994)) {
							_ErrorAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(7884)) {
							_DecoratorAnnotation = ParseIntValue(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9240)) {
							_DispatcherAnnotation = ParseIntValue(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9368)) {
							_RefAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9272)) {
							requestAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(7928)) {
							_ServerAnnotation = ParseIntValue(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9304)) {
							_CustomerAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(7972)) {
							// ParseTimestamp is defined outside this method. Any exception it
							// raises is caught below like the others.
							m_TemplateAnnotation = ParseTimestamp(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9018)) {
							_BroadcasterAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9520)) {
							candidateAnnotation = ParseIntValue(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9664)) {
							indexerAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9120)) {
							_RecordAnnotation = ParseIntValue(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9042)) {
							contextAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9556)) {
							roleAnnotation = ParseIntValue(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8716)) {
							initializerAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8294)) {
							stateAnnotation = ParseIntValue(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9682)) {
							m_MapperAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
						} else if (key == ResourceStrings.StringLookup.GetString(9698)) {
							m_InvocationAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9842)) {
							m_CallbackAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8816)) {
							clientAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8328)) {
							wrapperAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9746)) {
							_ImporterAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8842)) {
							m_TokenAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8868)) {
							mapAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9406)) {
							_InfoAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9896)) {
							interpreterAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9592)) {
							m_CreatorAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9150)) {
							m_DicAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9066)) {
							parserAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9942)) {
							_PoolAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9982)) {
							m_MessageAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8016)) {
							_SchemaAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9336)) {
							valAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9444)) {
							m_WatcherAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9482)) {
							tagAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(10022)) {
							m_ItemAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(10072)) {
							objectAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9794)) {
							m_SetterAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8484)) {
							publisherAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9628)) {
							m_ReaderAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(10130)) {
							interceptorAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(10234)) {
							paramAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(10182)) {
							regAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8060)) {
							_ProccesorAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9180)) {
							definitionAnnotation = ParseBooleanFlag(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8104)) {
							_OrderAnnotation = ParseIntValue(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8148)) {
							_RepositoryAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(8894)) {
							_IssuerAnnotation = DecodeBase64String(parts[i * 2 + 1]);
							found = true;
						} else if (key == ResourceStrings.StringLookup.GetString(9210)) {
							found = true;
							// This value is a Base64-encoded nested list with the same '|'
							// key/value layout. It is decoded first and then split, so its
							// separators do not clash with the outer split.
							string[] entries = DecodeBase64String(parts[i * 2 + 1]).Split(new char[] {'|'});
							for (int j = 0 ; j < entries.Length / 2 ; j++) {
								// Each inner key and value has one looked-up string replaced by
								// another before it is added to exceptionAnnotation. As in the
								// outer loop, an unpaired trailing inner element is ignored.
								exceptionAnnotation.Add(entries[j * 2].Replace(ResourceStrings.StringLookup.GetString(10290), ResourceStrings.StringLookup.GetString(5222)), entries[j * 2 + 1].Replace(ResourceStrings.StringLookup.GetString(10290), ResourceStrings.StringLookup.GetString(5222)));
							}
						}
					}
					// Returning here skips the adjustments below. Fields already assigned by the
					// loop keep their values.
					if (!found) {
						return false;
					}
					// The non-short-circuit | evaluates all six flags. If any of them is true,
					// m_MapperAnnotation is forced to false. Because this runs after the loop, it
					// overrides a value read from the blob, whatever order the keys appeared in.
					if (requestAnnotation | _CustomerAnnotation | _BroadcasterAnnotation | indexerAnnotation | contextAnnotation | initializerAnnotation) {
						m_MapperAnnotation = false;
					}
					// When registryAnnotation is set, databaseAnnotation takes the value of
					// m_PolicyAnnotation. Because this runs after the loop, it overrides whatever
					// the blob gave databaseAnnotation.
					if (registryAnnotation) {
						databaseAnnotation = m_PolicyAnnotation;
					}
				} catch {
					// Every exception is swallowed, so callers see only true or false and never
					// the cause.
					return false;
				}
				return true;
			}
			/// <summary>
			/// Only an exact, case-sensitive match with one looked-up string gives true. Any other
			/// text, including an empty string, gives false, so this helper never throws on
			/// non-null input.
			/// </summary>
			internal bool ParseBooleanFlag(string value) {
				if (value == ResourceStrings.StringLookup.GetString(712)) {
					return true;
				}
				return false;
			}
			/// <summary>
			/// Convert.ToInt32 returns 0 for null, 42 for "42", and throws FormatException or
			/// OverflowException for text such as "x" or "99999999999".
			/// </summary>
			internal int ParseIntValue(string value) {
				return Convert.ToInt32(value);
			}
			/// <summary>
			/// The value holds Base64-encoded UTF-16 bytes. Invalid Base64 throws FormatException.
			/// </summary>
			internal string DecodeBase64String(string value) {
				// An empty value returns an empty string directly, without decoding.
				if (value.Length != 0) {
					byte[] bytes = Convert.FromBase64String(value);
					// The decoded text is trimmed of surrounding whitespace. For example,
					// "QQBCAA==" gives the bytes 41 00 42 00, which decode to "AB".
					return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
				}
				return "";
			}
		}
	}
}
