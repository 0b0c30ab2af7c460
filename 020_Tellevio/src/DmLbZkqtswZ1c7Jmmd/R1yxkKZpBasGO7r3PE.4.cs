/*
 * Holds license data and a signature check, all inside the license provider class
 * R1yxkKZpBasGO7r3PE. The static constructor of AQwuJMieEQ5EerFE0L fills a set of string fields
 * from V4A8Uws69, and LicenseData uses twelve of them as the keys of its encoded text.
 * LicenseData.Encrypt writes its fields as alternating key and value entries, encodes the text as
 * UTF-16 and encrypts it in CBC mode. It returns the result as Base64, and Decrypt reverses those
 * steps and assigns each value back to its field by matching the key. PPua9KxTNeWnH6mx5n splits a
 * length-prefixed byte blob into a signature and a payload, and also carries default settings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DmLbZkqtswZ1c7Jmmd
{
	internal partial class R1yxkKZpBasGO7r3PE : LicenseProvider
	{
		internal partial class AQwuJMieEQ5EerFE0L
		{
			static AQwuJMieEQ5EerFE0L()
			{
				// Runs before any field below is assigned, so those assignments happen after it
				// returns.
				WLaGaYP7qoifrUGsDN.sBJVda0vKT3Dt9v1MK.SLV0fFIsptsZtjvFft17();
				_DispatcherConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(3652);
				m_SetterConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(3698);
				taskConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(3714);
				printerConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(3764);
				_MapConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(3804);
				_ConfigConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(3842);
				m_ServiceConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(3874);
				valueConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(3912);
				m_ProccesorConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(3954);
				consumerConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(3996);
				tokenizerConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4034);
				adapterConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4072);
				m_MockConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4118);
				_ParserConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4152);
				m_StructConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4214);
				m_BroadcasterConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4246);
				m_BaseConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4272);
				_DescriptorConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4302);
				itemConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4326);
				globalConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4364);
				databaseConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4396);
				instanceConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4438);
				m_InterceptorConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4474);
				m_TemplateConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4512);
				m_IdentifierConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4546);
				m_ProxyConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4582);
				// This string and the Utils strings assigned after it, except m_RulesUtils and
				// threadUtils, are the keys that LicenseData.Encrypt writes and Decrypt matches.
				// Their values must stay the same for text encoded earlier to map back onto the
				// same fields.
				_ProcConfiguration = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4610);
				m_ServerUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4616);
				classUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4622);
				m_SerializerUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4628);
				orderUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(1962);
				m_ContainerUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(1968);
				eventUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4634);
				objectUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4640);
				bridgeUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4646);
				_ResolverUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4652);
				messageUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4658);
				iteratorUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4664);
				m_RulesUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4670);
				threadUtils = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4678);
			}
		}

		/// <summary>
		/// Holds one license record whose fields travel as encrypted key/value text, with a
		/// separate buffer that Encrypt builds through AppendKey and AppendValue.
		/// </summary>
		internal class LicenseData
		{
			public LicenseData()
			{
				WLaGaYP7qoifrUGsDN.sBJVda0vKT3Dt9v1MK.SLV0fFIsptsZtjvFft17();
			}

			/// <summary>
			/// Only errors that happen while parsing the values return false. A bad Base64 string,
			/// a wrong key or IV, or bad padding throws from the steps above the try block instead.
			/// Fields assigned before a failing value keep their new values.
			/// </summary>
			internal bool Decrypt(string data, byte[] key, byte[] iv)
			{
				byte[] cipherBytes = Convert.FromBase64String(data);
				SymmetricAlgorithm algorithm = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.ysDZN1vo6();
				algorithm.Mode = CipherMode.CBC;
				ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
				MemoryStream output = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
				cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
				// Processes the last cipher block and strips the padding, using the algorithm's
				// padding setting; without this call the tail of the plaintext would be missing.
				cryptoStream.FlushFinalBlock();
				byte[] plainBytes = output.ToArray();
				output.Close();
				cryptoStream.Close();
				// Uses Encoding.Unicode (UTF-16 little-endian) to match the bytes that Encrypt
				// produces.
				data = Encoding.Unicode.GetString(plainBytes, 0, plainBytes.Length);
				try
				{
					string[] parts = data.Split(new char[]
					{
						'|'
					});
					// Reads the parts in pairs, so an odd trailing part is ignored: with five
					// parts, pairs 0–1 and 2–3 are read and part 4 is skipped. Unknown keys are
					// skipped, and if a key appears twice, the later value wins.
					for (int i = 0; i < parts.Length / 2; i++)
					{
						if (parts[i * 2] == R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L._ProcConfiguration)
						{
							this.interpreterUtils = this.ParseInt(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.m_ServerUtils)
						{
							this.m_ImporterUtils = this.ParseInt(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.classUtils)
						{
							this._AlgoUtils = this.ParseInt(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.m_SerializerUtils)
						{
							this.advisorUtils = this.ParseInt(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.orderUtils)
						{
							this.wrapperUtils = this.ParseULong(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.m_ContainerUtils)
						{
							this.attributeUtils = this.ParseDate(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.eventUtils)
						{
							this._ComparatorUtils = this.ParseDate(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.bridgeUtils)
						{
							this._ProcessUtils = this.ParseDate(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L._ResolverUtils)
						{
							this._ReaderUtils = this.ParseBool(parts[i * 2 + 1]);
						}
						else if (parts[i * 2] == R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.objectUtils)
						{
							// String values are stored as they are, so a value containing '|'
							// would shift every pair after it.
							this._ParameterUtils = parts[i * 2 + 1];
						}
						else if (parts[i * 2] == R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.messageUtils)
						{
							this._ParamUtils = parts[i * 2 + 1];
						}
						else if (parts[i * 2] == R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.iteratorUtils)
						{
							this._DispatcherUtils = parts[i * 2 + 1];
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
			/// Returns true only for an exact match with the string for index 4684, which
			/// AppendValue also writes for true; any other text, including null, gives false.
			/// </summary>
			internal bool ParseBool(string value)
			{
				if (value == MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4684))
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// Convert.ToInt32 gives 0 for null and throws for text that is not numeric or is out
			/// of range; Decrypt's catch turns that exception into false.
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
			/// Reads a fixed-position layout: characters 0–3 are the year, 4–5 the month and 6–7
			/// the day. When the value is longer than eight characters, 8–9 are the hour and 10–11
			/// the minute. A value shorter than eight characters, or one with nine to eleven
			/// characters, throws ArgumentOutOfRangeException.
			/// </summary>
			internal DateTime ParseDate(string value)
			{
				string year = value.Substring(0, 4);
				string month = value.Substring(4, 2);
				string day = value.Substring(6, 2);
				string hour = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4690);
				string minute = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4684);
				if (value.Length > 8)
				{
					hour = value.Substring(8, 2);
					minute = value.Substring(10, 2);
				}
				// When the suffix is present, the time is taken as UTC and converted to local
				// time. Otherwise the result has DateTimeKind.Unspecified.
				if (value.EndsWith(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4696)))
				{
					return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
				}
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
			}

			/// <summary>
			/// Clears the shared buffer, then appends the twelve key/value pairs in a fixed order.
			/// Decrypt matches by key, so the order only affects the ciphertext. The Base64 result
			/// is also left in _ProcUtils.
			/// </summary>
			internal string Encrypt(byte[] key, byte[] iv)
			{
				this._ProcUtils = "";
				this.AppendKey(R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L._ProcConfiguration);
				this.AppendValue(this.interpreterUtils);
				this.AppendKey(R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.m_ServerUtils);
				this.AppendValue(this.m_ImporterUtils);
				this.AppendKey(R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.classUtils);
				this.AppendValue(this._AlgoUtils);
				this.AppendKey(R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.m_SerializerUtils);
				this.AppendValue(this.advisorUtils);
				this.AppendKey(R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.orderUtils);
				this.AppendValue(this.wrapperUtils);
				this.AppendKey(R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.m_ContainerUtils);
				this.AppendValue(this.attributeUtils);
				this.AppendKey(R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.eventUtils);
				this.AppendValue(this._ComparatorUtils);
				this.AppendKey(R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.bridgeUtils);
				this.AppendValue(this._ProcessUtils);
				this.AppendKey(R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L._ResolverUtils);
				this.AppendValue(this._ReaderUtils);
				this.AppendKey(R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.objectUtils);
				this.AppendValue(this._ParameterUtils);
				this.AppendKey(R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.messageUtils);
				this.AppendValue(this._ParamUtils);
				this.AppendKey(R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L.iteratorUtils);
				this.AppendValue(this._DispatcherUtils);
				byte[] plainBytes = Encoding.Unicode.GetBytes(this._ProcUtils);
				SymmetricAlgorithm algorithm = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.ysDZN1vo6();
				algorithm.Mode = CipherMode.CBC;
				ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);
				MemoryStream output = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write);
				cryptoStream.Write(plainBytes, 0, plainBytes.Length);
				cryptoStream.FlushFinalBlock();
				byte[] cipherBytes = output.ToArray();
				output.Close();
				cryptoStream.Close();
				this._ProcUtils = Convert.ToBase64String(cipherBytes);
				return this._ProcUtils;
			}

			/// <summary>
			/// Adds the separator only when the buffer already holds text, so the output has no
			/// leading separator. Combined with AppendValue this gives key, separator, value,
			/// separator, key, and so on.
			/// </summary>
			internal void AppendKey(string key)
			{
				if (this._ProcUtils.Length > 0)
				{
					this._ProcUtils += MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4706);
				}
				this._ProcUtils += key;
			}

			internal void AppendValue(object value)
			{
				// Always adds a separator before the value, so each AppendKey call must come first
				// for the key/value order that Decrypt expects.
				this._ProcUtils += MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4706);
				if (value is int)
				{
					this._ProcUtils += ((int)value).ToString();
					return;
				}
				if (value is DateTime)
				{
					// Writes only the year, month, day, hour and minute, so seconds are lost in a
					// round trip. No UTC suffix is added, so ParseDate reads the value back with
					// DateTimeKind.Unspecified.
					this._ProcUtils = this._ProcUtils + ((DateTime)value).Year.ToString(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4712)) + ((DateTime)value).Month.ToString(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4720)) + ((DateTime)value).Day.ToString(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4720)) + ((DateTime)value).Hour.ToString(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4720)) + ((DateTime)value).Minute.ToString(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4720));
					return;
				}
				if (value is ulong)
				{
					this._ProcUtils += ((ulong)value).ToString();
					return;
				}
				if (value is string)
				{
					this._ProcUtils += value.ToString();
					return;
				}
				if (value is bool)
				{
					if ((bool)value)
					{
						this._ProcUtils += MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4684);
						return;
					}
					this._ProcUtils += MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4690);
					return;
				}
				// Any type not tested above ends here. A null string field also lands here,
				// because a null reference matches none of the type tests.
				throw new Exception(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4728));
			}

			/// <summary>
			/// attributeUtils and _ComparatorUtils default to the time the instance was created,
			/// until Decrypt replaces them.
			/// </summary>
			internal DateTime attributeUtils = DateTime.Now;

			internal DateTime _ComparatorUtils = DateTime.Now;

			/// <summary>
			/// Defaults to the start of the year 1700, until Decrypt supplies a value.
			/// </summary>
			internal DateTime _ProcessUtils = new DateTime(1700, 1, 1);

			internal int interpreterUtils;

			internal int m_ImporterUtils;

			/// <summary>
			/// Defaults to 1; the other int and ulong fields default to 0.
			/// </summary>
			internal int _AlgoUtils = 1;

			internal ulong wrapperUtils;

			internal int advisorUtils;

			internal string _ParameterUtils = "";

			/// <summary>
			/// Defaults to true; Decrypt can only set it through ParseBool.
			/// </summary>
			internal bool _ReaderUtils = true;

			internal string _ParamUtils = "";

			internal string _DispatcherUtils = "";

			/// <summary>
			/// A single buffer per instance that Encrypt, AppendKey and AppendValue all change, so
			/// concurrent Encrypt calls on the same instance would interleave their text.
			/// </summary>
			private string _ProcUtils = "";
		}

		internal partial class PPua9KxTNeWnH6mx5n
		{
			public PPua9KxTNeWnH6mx5n()
			{
				WLaGaYP7qoifrUGsDN.sBJVda0vKT3Dt9v1MK.SLV0fFIsptsZtjvFft17();
			}

			/// <summary>
			/// Expects a little-endian Int32 length, then that many signature bytes, then the
			/// payload in the remaining bytes. For 300 bytes with length 256, the payload is 300 −
			/// 4 − 256 = 40 bytes. Any exception, such as a negative length, gives false.
			/// </summary>
			internal bool VerifySignature(byte[] data)
			{
				bool result;
				try
				{
					MemoryStream stream = new MemoryStream(data);
					BinaryReader reader = new BinaryReader(stream);
					stream.Position = 0L;
					int length = reader.ReadInt32();
					byte[] signature = reader.ReadBytes(length);
					// Computes the payload size from the signature bytes actually read. If the
					// length prefix is larger than what remains, the signature is shorter and the
					// payload is empty.
					byte[] payload = reader.ReadBytes((int)(stream.Length - 4L - (long)signature.Length));
					reader.Close();
					// Passes the payload and signature to oCsezflxty, along with the result of
					// tcGeKIJWC4 for the string at index 912 and 2048. The result of that call
					// decides the return value.
					if (R1yxkKZpBasGO7r3PE.oCsezflxty(R1yxkKZpBasGO7r3PE.tcGeKIJWC4(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(912), 2048), payload, signature))
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
				catch
				{
					result = false;
				}
				return result;
			}

			/// <summary>
			/// Reads a one-byte length (0–255), copies that many bytes and moves offset past them.
			/// With offset 10 and data[10] = 3, it copies bytes 11–13 and sets offset to 14.
			/// Reading past the end of the array throws.
			/// </summary>
			private static byte[] ReadLengthPrefixedBytes(ref int offset, byte[] data)
			{
				byte[] result = new byte[(int)data[offset]];
				Array.Copy(data, offset + 1, result, 0, result.Length);
				offset = offset + 1 + result.Length;
				return result;
			}

			internal string m_ServerAuthentication = "";

			internal ArrayList m_ClassAuthentication = new ArrayList();

			internal bool m_ConfigurationAuthentication = true;

			internal bool m_UtilsAuthentication = true;

			internal bool m_AuthenticationAuthentication;

			internal bool methodAuthentication;

			internal bool initializerAuthentication;

			internal string serializerAuthentication = "";

			internal string tokenAuthentication = "";

			internal bool repositoryAuthentication;

			internal bool m_ContainerAuthentication;

			internal bool filterAuthentication = true;

			internal bool m_FieldAuthentication;

			internal bool m_EventAuthentication;

			internal bool m_ObjectAuthentication = true;

			internal bool recordAuthentication;

			internal bool _DefinitionAuthentication;

			internal bool _ContextAuthentication;

			internal string specificationAuthentication = "";

			internal bool m_BridgeAuthentication = true;

			internal bool m_ExceptionAuthentication;

			internal bool _QueueAuthentication;

			/// <summary>
			/// String defaults in this class come from V4A8Uws69 by index when the instance is
			/// created.
			/// </summary>
			internal string _ResolverAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4764);

			internal bool m_StatusAuthentication;

			internal int workerAuthentication = 28;

			/// <summary>
			/// Reading this static field makes sure AQwuJMieEQ5EerFE0L's static constructor has run
			/// before the instance takes its value.
			/// </summary>
			internal string _GetterAuthentication = R1yxkKZpBasGO7r3PE.AQwuJMieEQ5EerFE0L._ParserConfiguration;

			internal int m_ManagerAuthentication = 5;

			internal int exporterAuthentication;

			internal bool _StubAuthentication;

			internal bool m_ObserverAuthentication;

			internal int _FacadeAuthentication = 31;

			internal bool _WatcherAuthentication;

			/// <summary>
			/// Defaults to one day after the instance was created.
			/// </summary>
			internal DateTime m_RoleAuthentication = DateTime.Now.AddDays(1.0);

			internal bool mappingAuthentication;

			internal int _SchemaAuthentication = 20;

			internal bool infoAuthentication;

			internal int _AnnotationAuthentication = 10;

			internal bool valAuthentication;

			internal int _MessageAuthentication = 60;

			internal bool m_ListenerAuthentication;

			internal int _CustomerAuthentication = 1;

			internal bool _ProductAuthentication;

			internal bool _PolicyAuthentication = true;

			internal bool _CandidateAuthentication = true;

			internal bool m_CodeAuthentication = true;

			internal bool tagAuthentication = true;

			internal bool m_IteratorAuthentication = true;

			internal bool _PrototypeAuthentication = true;

			internal bool m_RulesAuthentication = true;

			internal bool m_ThreadAuthentication = true;

			internal bool _VisitorAuthentication = true;

			internal bool pageAuthentication = true;

			internal bool _TestsAuthentication = true;

			internal bool m_MerchantAuthentication = true;

			internal bool _AttributeAuthentication;

			internal bool mapperAuthentication = true;

			internal bool comparatorAuthentication = true;

			internal bool _FactoryAuthentication = true;

			internal string m_AccountAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(4782);

			internal string refAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(5094);

			internal string m_ClientAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(5316);

			internal string _PropertyAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(5744);

			internal string registryAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(6014);

			internal string regAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(6188);

			internal string _IssuerAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(6522);

			internal string modelAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(6576);

			internal string composerAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(6738);

			internal string m_PoolAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(6930);

			internal string callbackAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(7116);

			/// <summary>
			/// A static field, so one value is shared by every instance.
			/// </summary>
			internal static R1yxkKZpBasGO7r3PE.r7NHYkzTg33sfdo3ZD invocationAuthentication;

			internal bool singletonAuthentication = true;

			internal int reponseAuthentication = 90;

			internal string m_ProducerAuthentication = "";

			internal string strategyAuthentication = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(7226);

			/// <summary>
			/// Starts empty for each instance.
			/// </summary>
			internal Hashtable processAuthentication = new Hashtable();
		}
	}
}
