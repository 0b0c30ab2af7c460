/*
 * Decodes a binary license blob into the many flag, number and text fields of the nested
 * LicenseState, using three small value converters. TryParseLicense skips a length-prefixed
 * leading block, reads the rest as UTF-16 text, splits it into key/value pairs and matches each
 * key against strings fetched from StringTable.CodeHelpers.Lookup. Each matched key sends its
 * value through ParseBoolFlag, ParseInt32Value or DecodeBase64Text, depending on the field's type.
 * After the loop, a few fields are adjusted from others. Any exception thrown along the way ends
 * the call with false.
 */
using System;
using System.IO;
using System.Text;

namespace Licensing
{
	internal partial class AdapterInspector
	{
		internal partial class LicenseState
		{
			/// <summary>
			/// Returns true only when the blob parses without throwing and at least one counted key
			/// is found. Fields are written as each pair is read, so a failed call can leave some
			/// fields updated. Fields whose keys are absent keep the values from earlier calls,
			/// because only two members are cleared.
			/// </summary>
			internal bool TryParseLicense(byte[] c)
			{
				try
				{
					// No using blocks wrap these. A throw before Close jumps straight to the
					// catch, and the reader is not closed on that path.
					MemoryStream memoryStream = new MemoryStream(c);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					// The layout is a 4-byte little-endian Int32 count, then that many bytes, then
					// text. A negative count makes ReadBytes throw, which returns false. A count
					// larger than the data makes ReadBytes return only what is left.
					byte[] bytes = binaryReader.ReadBytes(binaryReader.ReadInt32());
					// The text length is the total length minus the 4-byte prefix minus the bytes
					// actually read. For a 100-byte blob with a prefix of 20, this gives 100 - 4 -
					// 20 = 76 bytes, which the UTF-16 decode below turns into 38 characters.
					byte[] bytes2 = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - (long)bytes.Length));
					binaryReader.Close();
					// Encoding.Unicode is UTF-16 little-endian, two bytes per character. The
					// payload must therefore use that encoding, not UTF-8.
					string @string = Encoding.Unicode.GetString(bytes2, 0, bytes2.Length);
					// These two members are reset before any pair is read, so a failed parse still
					// leaves them empty. Every other field is overwritten only by the keys
					// present.
					this._InvocationWatcher.Clear();
					this.m_MerchantSingleton.Clear();
					// The flat text alternates key|value|key|value. A value cannot contain '|'
					// unless it is inside one of the Base64-encoded values.
					string[] array = @string.Split(new char[]
					{
						'|'
					});
					// Set by most matched keys. A blob with none of them is rejected below, even
					// if it decoded cleanly.
					bool retVal = false;
					// The loop runs Length / 2 times. A trailing key with no value is dropped, so
					// "a|1|b" gives one pair. When a key repeats, the later value overwrites the
					// earlier one.
					for (int i = 0; i < array.Length / 2; i++)
					{
						string text = array[i * 2];
						if (text == null)
						{
							continue;
						}
						string value = array[i * 2 + 1];
						// The comparisons use C# string ==, which is ordinal and case-sensitive.
						// The first matching branch wins, and unknown keys are skipped silently.
						if (text == StringTable.CodeHelpers.Lookup(7840))
						{
							this.m_ModelWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(7884))
						{
							this._RulesWatcher = this.ParseInt32Value(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(7928))
						{
							this.m_ParamWatcher = this.ParseInt32Value(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(7972))
						{
							this.m_MockWatcher = this.ParseTimestamp(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8016))
						{
							this.identifierSingleton = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8060))
						{
							this.m_AlgoSingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8104))
						{
							this.m_AdapterSingleton = this.ParseInt32Value(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8148))
						{
							this._AttributeSingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8192))
						{
							this._AnnotationWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8226))
						{
							this._ContextWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8260))
						{
							this._ObserverWatcher = this.ParseInt32Value(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8294))
						{
							this.m_DefinitionWatcher = this.ParseInt32Value(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8328))
						{
							this.infoWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8362))
						{
							this.candidateWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8442))
						{
							this._ConfigWatcher = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8484))
						{
							this.m_AuthenticationSingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8526))
						{
							this.m_ContainerWatcher = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8554))
						{
							this.indexerWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8582))
						{
							this.m_ResolverWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8610))
						{
							this.m_RegWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8630))
						{
							// This branch, and those for the keys at 8920, 8930, 8940, 8950, 8962
							// and 9682, assigns its field without setting retVal. A blob holding
							// only these keys returns false, although those fields have already
							// been written.
							this.m_ManagerWatcher = this.ParseBoolFlag(value);
						}
						else if (text == StringTable.CodeHelpers.Lookup(8650))
						{
							this.parameterWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8672))
						{
							this.m_StatusWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8694))
						{
							this._TagWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8716))
						{
							this._WriterWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8738))
						{
							this._MappingWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8764))
						{
							this._ErrorWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8790))
						{
							this._PrototypeWatcher = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8816))
						{
							this.m_ObjectWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8842))
						{
							this._RepositoryWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8868))
						{
							this._MessageWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8894))
						{
							this._PublisherSingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8920))
						{
							// One of the branches that does not count toward retVal.
							this.m_InstanceWatcher = this.ParseBoolFlag(value);
						}
						else if (text == StringTable.CodeHelpers.Lookup(8930))
						{
							this.m_MethodWatcher = this.ParseBoolFlag(value);
						}
						else if (text == StringTable.CodeHelpers.Lookup(8940))
						{
							this.m_MapperWatcher = this.ParseBoolFlag(value);
						}
						else if (text == StringTable.CodeHelpers.Lookup(8950))
						{
							this.advisorWatcher = this.ParseBoolFlag(value);
						}
						else if (text == StringTable.CodeHelpers.Lookup(8962))
						{
							this._PredicateWatcher = this.ParseBoolFlag(value);
						}
						else if (text == StringTable.CodeHelpers.Lookup(8970))
						{
							this._TestWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(8994))
						{
							this.dicWatcher = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9018))
						{
							this.m_SpecificationWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9042))
						{
							this.utilsWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9066))
						{
							this.m_SingletonSingleton = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9090))
						{
							this.m_RequestWatcher = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9120))
						{
							this.reponseWatcher = this.ParseInt32Value(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9150))
						{
							this.m_WatcherSingleton = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9180))
						{
							this.m_PoolSingleton = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9210))
						{
							// The value is Base64 text that decodes to a second '|'-separated list
							// of key/value pairs. Each pair becomes an entry in
							// m_MerchantSingleton. An odd trailing item is dropped, as in the
							// outer loop.
							retVal = true;
							string[] array2 = this.DecodeBase64Text(value).Split(new char[]
							{
								'|'
							});
							for (int j = 0; j < array2.Length / 2; j++)
							{
								// In both the key and the value, every occurrence of one table
								// string is replaced with another before the entry is added. An
								// exception from Add, such as a rejected duplicate key, reaches
								// the outer catch and the method returns false.
								this.m_MerchantSingleton.Add(array2[j * 2].Replace(StringTable.CodeHelpers.Lookup(10290), StringTable.CodeHelpers.Lookup(5222)), array2[j * 2 + 1].Replace(StringTable.CodeHelpers.Lookup(10290), StringTable.CodeHelpers.Lookup(5222)));
							}
						}
						else if (text == StringTable.CodeHelpers.Lookup(9240))
						{
							this.m_PrinterWatcher = this.ParseInt32Value(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9272))
						{
							this._ConfigurationWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9304))
						{
							this.m_QueueWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9336))
						{
							this.valSingleton = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9368))
						{
							this._ServerWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9406))
						{
							this.m_ProcWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9444))
						{
							this.comparatorSingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9482))
						{
							this.serviceSingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9520))
						{
							this.collectionWatcher = this.ParseInt32Value(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9556))
						{
							this.iteratorWatcher = this.ParseInt32Value(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9592))
						{
							this.visitorSingleton = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9628))
						{
							this.m_SerializerSingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9664))
						{
							this._WrapperWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9682))
						{
							this.m_StructWatcher = this.ParseBoolFlag(value);
						}
						else if (text == StringTable.CodeHelpers.Lookup(9698))
						{
							this.listWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9746))
						{
							this.m_FilterWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9794))
						{
							this._ExporterSingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9842))
						{
							this._StrategyWatcher = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9896))
						{
							this._BridgeSingleton = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9942))
						{
							this.clientSingleton = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(9982))
						{
							this.m_ExceptionSingleton = this.ParseBoolFlag(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(10022))
						{
							this._ValueSingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(10072))
						{
							this.schemaSingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(10130))
						{
							this.m_PageSingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(10182))
						{
							this._GlobalSingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
						else if (text == StringTable.CodeHelpers.Lookup(10234))
						{
							this._PolicySingleton = this.DecodeBase64Text(value);
							retVal = true;
						}
					}
					// No counted key was found, so the method returns false. Fields written by the
					// uncounted branches keep their new values.
					if (!retVal)
					{
						return false;
					}
					// This runs after the loop so the result does not depend on the order of the
					// pairs. If any of these six flags is set, m_StructWatcher is forced to false,
					// even if the blob set it to true.
					if (this._ConfigurationWatcher || this.m_QueueWatcher || this.m_SpecificationWatcher || this._WrapperWatcher || this.utilsWatcher || this._WriterWatcher)
					{
						this.m_StructWatcher = false;
					}
					// When m_RegWatcher is set, _ConfigWatcher is replaced by m_ContainerWatcher's
					// value, whichever of the two keys came later in the text.
					if (this.m_RegWatcher)
					{
						this._ConfigWatcher = this.m_ContainerWatcher;
					}
				}
				catch
				{
					// Every failure returns false with no detail. Causes include a short buffer, a
					// bad length prefix, invalid Base64, a non-numeric integer and a failing Add.
					return false;
				}
				return true;
			}

			/// <summary>
			/// Returns true only for an exact, case-sensitive match with the table string at 712.
			/// Any other text, including a different casing, an empty string or null, returns
			/// false, so this converter never throws.
			/// </summary>
			internal bool ParseBoolFlag(string c)
			{
				bool result;
				if (c == StringTable.CodeHelpers.Lookup(712))
				{
					result = true;
				}
				else
				{
					result = false;
				}
				return result;
			}

			internal int ParseInt32Value(string c)
			{
				// Convert.ToInt32 returns 0 for null. It throws FormatException for non-numeric
				// text and OverflowException outside the Int32 range. The parse uses the current
				// culture's number format, and TryParseLicense turns those exceptions into a false
				// result.
				return Convert.ToInt32(c);
			}

			/// <summary>
			/// Decodes Base64 into UTF-16 text. For example, "QQA=" gives the bytes 0x41 0x00,
			/// which decode to "A".
			/// </summary>
			internal string DecodeBase64Text(string c)
			{
				string result;
				// An empty value gives an empty string without calling the decoder. A null value
				// throws here because Length is read.
				if (c.Length != 0)
				{
					byte[] bytes = Convert.FromBase64String(c);
					// Invalid Base64 throws FormatException. Trim removes leading and trailing
					// whitespace from the decoded text, so padding added around a value is not
					// stored.
					result = Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
				}
				else
				{
					result = "";
				}
				return result;
			}
		}
	}
}
