/*
 * Parses a binary license-settings blob into the fields of LicenseSettings2. The blob holds a
 * 4-byte length prefix, a block of that many bytes, and then UTF-16 text made of pipe-separated
 * key/value pairs. Each recognized key is matched against a string returned by
 * CryptoHelpers.AlgorithmFactory.KqT1ttjTA for a fixed number, and its value is converted by
 * ParseFlag, ParseInt, DecodeText or ParseLicenseDate into one field. One key instead fills
 * _ModelHelper with nested pairs. After the loop, the parse is rejected if no counted key was
 * seen, and then two rules adjust fields that depend on other fields.
 */
using System;
using System.IO;
using System.Text;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Runtime.Loader;


namespace App.Licensing
{
	internal partial class LicenseKeyProvider : LicenseProvider
	{
		internal partial class LicenseSettings2
		{
			/// <summary>
			/// Returns true only when the loop matched at least one key that sets z and nothing
			/// threw. A false result does not undo earlier assignments, because fields are written
			/// as each pair is read.
			/// </summary>
			internal bool ParseSettings(byte[] l)
			{
				try
				{
					MemoryStream u = new MemoryStream(l);
					BinaryReader ah = new BinaryReader(u);
					// Sets the start point so the length prefix is read from the first byte of the
					// blob.
					u.Position = 0;

					// BinaryReader reads the prefix as a little-endian Int32. A negative prefix
					// makes ReadBytes throw, which lands in the catch and returns false. A prefix
					// larger than the data yields a shorter array rather than an error.
					byte[] w = ah.ReadBytes(ah.ReadInt32());
					// The remainder is the total length minus the 4-byte prefix minus the bytes
					// actually read into w. For example, a 100-byte blob with prefix 20 gives w 20
					// bytes and x 100 - 4 - 20 = 76 bytes.
					byte[] x = ah.ReadBytes((int)(u.Length - 4 - w.Length));
					// Closing the reader also closes the MemoryStream, so u must not be touched
					// after this point.
					ah.Close();

					// Decodes the remainder as UTF-16 little-endian. With an odd byte count, the
					// trailing byte becomes a replacement character.
					string ai = Encoding.Unicode.GetString(x, 0, x.Length);
					// Only these two collections are reset. Scalar fields whose key is absent from
					// this blob keep the values they had before the call.
					paramModel.Clear();
					_ModelHelper.Clear();

					// A value cannot contain a raw '|'. Text values are base64 and pass through
					// DecodeText, and the base64 alphabet has no '|', so decoded text may contain
					// one.
					string[] y = ai.Split('|');
					bool z = false;
					// Pairs are taken two parts at a time. An odd trailing part is dropped:
					// "a|1|b|0|c" splits into 5 parts and gives 2 pairs, so "c" is ignored. A
					// repeated key overwrites its field, so the last occurrence wins. A key that
					// matches no branch is skipped without touching z.
					for (int aa = 0; aa < y.Length / 2; aa++)
					{
						string key = y[aa * 2];

						// Each branch ends in continue, so the first matching comparison wins, and
						// the order of these checks decides which field is set if two lookups
						// return the same text.
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(7840))
						{
							_RegistryModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(7884))
						{
							// ParseInt throws on a non-numeric value. The whole parse then returns
							// false, but the fields assigned before this pair keep their new
							// values.
							m_TestModel = ParseInt(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(7928))
						{
							m_AccountModel = ParseInt(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(7972))
						{
							comparatorModel = ParseLicenseDate(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8016))
						{
							_ProcModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8060))
						{
							_ParameterRules = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8104))
						{
							m_MethodHelper = ParseInt(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8148))
						{
							_WrapperHelper = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8192))
						{
							m_InfoModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8226))
						{
							m_SingletonModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8260))
						{
							_AlgoModel = ParseInt(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8294))
						{
							parserModel = ParseInt(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8328))
						{
							m_BroadcasterModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8362))
						{
							taskModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8442))
						{
							m_PredicateModel = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8484))
						{
							schemaRules = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8526))
						{
							m_PolicyModel = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8554))
						{
							schemaModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8582))
						{
							structModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8610))
						{
							adapterModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8630))
						{
							// This branch does not set z, and neither do the keys for 8920, 8930,
							// 8940, 8950, 8962 and 9682. A blob containing only these keys assigns
							// its fields but is still rejected below.
							m_ResolverModel = ParseFlag(y[aa * 2 + 1]);
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8650))
						{
							readerModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8672))
						{
							advisorModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8694))
						{
							_RuleModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8716))
						{
							m_PrinterModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8738))
						{
							recordModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8764))
						{
							_QueueModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8790))
						{
							valueModel = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8816))
						{
							m_TokenizerModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8842))
						{
							m_ClassModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8868))
						{
							importerModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8894))
						{
							serializerHelper = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8920))
						{
							m_ParameterModel = ParseFlag(y[aa * 2 + 1]);
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8930))
						{
							_StatusModel = ParseFlag(y[aa * 2 + 1]);
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8940))
						{
							m_ManagerModel = ParseFlag(y[aa * 2 + 1]);
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8950))
						{
							proxyModel = ParseFlag(y[aa * 2 + 1]);
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8962))
						{
							_RepositoryModel = ParseFlag(y[aa * 2 + 1]);
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8970))
						{
							m_CollectionModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(8994))
						{
							_FieldModel = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9018))
						{
							_ContextModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9042))
						{
							m_WorkerModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9066))
						{
							invocationModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9090))
						{
							m_InterceptorModel = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9120))
						{
							m_UtilsModel = ParseInt(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9150))
						{
							dispatcherModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9180))
						{
							m_ProcRules = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9210))
						{
							// z is set before decoding. If DecodeText throws on bad base64, the
							// catch still returns false.
							z = true;
							// The decoded value is itself a pipe-separated list of key/value
							// pairs, read with the same halving rule, so an odd trailing part is
							// dropped.
							string[] ab = DecodeText(y[aa * 2 + 1]).Split('|');
							for (int af = 0; af < ab.Length / 2; af++)
							{
								// Both the key and the value of each nested pair have every
								// occurrence of KqT1ttjTA(10290) replaced with KqT1ttjTA(5222)
								// before they are added.
								_ModelHelper.Add(
									ab[af * 2].Replace(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(10290), CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5222)),
									ab[af * 2 + 1].Replace(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(10290), CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5222)));
							}
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9240))
						{
							m_StubModel = ParseInt(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9272))
						{
							watcherModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9304))
						{
							codeModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9336))
						{
							_IdentifierModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9368))
						{
							m_ItemModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9406))
						{
							m_MapModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9444))
						{
							_AttributeRules = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9482))
						{
							definitionRules = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9520))
						{
							factoryModel = ParseInt(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9556))
						{
							objectModel = ParseInt(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9592))
						{
							_IndexerModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9628))
						{
							_ResolverRules = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9664))
						{
							regModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9682))
						{
							specificationModel = ParseFlag(y[aa * 2 + 1]);
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9698))
						{
							productModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9746))
						{
							writerModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9794))
						{
							m_ReaderRules = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9842))
						{
							configModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9896))
						{
							m_ThreadModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9942))
						{
							m_ProducerModel = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(9982))
						{
							_InitializerRules = ParseFlag(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(10022))
						{
							publisherRules = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(10072))
						{
							issuerRules = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(10130))
						{
							codeRules = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(10182))
						{
							m_ContextRules = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
						if (key == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(10234))
						{
							comparatorRules = DecodeText(y[aa * 2 + 1]);
							z = true;
							continue;
						}
					}

					// Returns false before the post-loop rules run. Fields assigned by keys that
					// do not set z stay assigned.
					if (!z)
					{
						return false;
					}

					// Runs after the loop, so key order in the blob does not matter. If any of
					// these six flags is true, specificationModel ends up false whatever its own
					// key said.
					if (watcherModel || codeModel || _ContextModel || regModel || m_WorkerModel || m_PrinterModel)
					{
						specificationModel = false;
					}

					// When adapterModel is true, m_PredicateModel takes m_PolicyModel's value and
					// replaces whatever the 8442 key supplied.
					if (adapterModel)
					{
						m_PredicateModel = m_PolicyModel;
					}
				}
				catch
				{
					// Catches every failure: a bad length prefix, invalid base64, a non-numeric
					// integer, or any exception from ParseLicenseDate. Collections cleared earlier
					// stay cleared.
					return false;
				}
				return true;
			}

			/// <summary>
			/// Returns true only on an exact, case-sensitive match with KqT1ttjTA(712). Any other
			/// text, including an empty string, gives false, and a null argument compares unequal
			/// and also gives false.
			/// </summary>
			internal bool ParseFlag(string l)
			{
				if (l == CryptoHelpers.AlgorithmFactory.KqT1ttjTA(712))
				{
					return true;
				}

				return false;
			}

			/// <summary>
			/// Convert.ToInt32 turns "42" into 42 and a null argument into 0. It throws
			/// FormatException for an empty or non-numeric string and OverflowException outside the
			/// Int32 range, and ParseSettings turns either exception into false.
			/// </summary>
			internal int ParseInt(string l)
			{
				return Convert.ToInt32(l);
			}

			/// <summary>
			/// An empty value maps to an empty string without decoding. Otherwise the value is
			/// base64-decoded, read as UTF-16 little-endian, and trimmed of leading and trailing
			/// whitespace. Invalid base64 throws FormatException. A null argument would throw at
			/// the Length check, but values from Split are never null.
			/// </summary>
			internal string DecodeText(string l)
			{
				if (l.Length != 0)
				{
					byte[] u = Convert.FromBase64String(l);
					return Encoding.Unicode.GetString(u, 0, u.Length).Trim();
				}

				return "";
			}
		}
	}
}
