/*
 * Builds short formatted license keys from an input string combined with machine identifiers, and
 * provides the hardware lookups and file helpers those keys depend on. Each Load method queries
 * WMI or the network adapters once, sets its own static flag, and caches the result in static
 * fields, so later calls reuse the value. Each Get method calls its Load method first and then
 * prefers the alternate value cached alongside the primary one. BuildKey reads these caches
 * through a chain of fallbacks, encrypts, optionally scrambles, and formats the first 16 bytes as
 * grouped text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
namespace Licensing
{
	internal partial class CustomLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Derives a key from c plus a fixed suffix. The loop reads bytes 0 to 15 of the UTF-16
		/// encoding, so the encrypted text must have at least 8 characters or indexing throws. Each
		/// Insert position counts the separators already inserted, so the later offsets depend on
		/// the earlier insertions.
		/// </summary>
		internal static void GenerateKey(string c, out string e)
		{
			string text = CryptoNative.CryptoUtilities.KqT1ttjTA(7914);
			// An empty c leaves only the fixed suffix, so every empty input gives the same key.
			if (c.Length > 0)
			{
				text = c + text;
			}
			text = EncryptToBase64(text);
			byte[] bytes = Encoding.Unicode.GetBytes(text);
			text = "";
			for (int i = 0; i < 16; i++)
			{
				text += bytes[i].ToString(CryptoNative.CryptoUtilities.KqT1ttjTA(7712));
			}
			text = CryptoNative.CryptoUtilities.KqT1ttjTA(7998) + text + CryptoNative.CryptoUtilities.KqT1ttjTA(8004);
			text = text.Insert(9, CryptoNative.CryptoUtilities.KqT1ttjTA(3954));
			text = text.Insert(14, CryptoNative.CryptoUtilities.KqT1ttjTA(3954));
			text = text.Insert(19, CryptoNative.CryptoUtilities.KqT1ttjTA(3954));
			text = text.Insert(24, CryptoNative.CryptoUtilities.KqT1ttjTA(3954));
			e = text;
		}

		/// <summary>
		/// Same layout as BuildKey's unscrambled form, except that ScrambleBytes runs on the
		/// encoded bytes before they are formatted.
		/// </summary>
		internal static void GenerateSecureKey(string c, out string e)
		{
			BuildKey(c, true, out e);
		}

		private static void BuildKey(string c, bool e, out string f)
		{
			string text = "";
			// A cached identifier of 29 or more characters takes priority over any hardware
			// lookup. Shorter or null values fall through to the lookup chain.
			if (CustomLicenseProvider.m_ParamsSerializer != null && CustomLicenseProvider.m_ParamsSerializer.Length >= 29)
			{
				text = CustomLicenseProvider.m_ParamsSerializer;
			}
			else
			{
				// Each next source is tried only when the previous call throws. An empty string
				// returned without an exception is kept as the result.
				try
				{
					text = LoadCompositeSerial();
				}
				catch
				{
					try
					{
						text = LoadProductName();
					}
					catch
					{
						try
						{
							text = LoadPrimarySerial();
						}
						catch
						{
							text = "";
						}
					}
				}
			}
			text += CryptoNative.CryptoUtilities.KqT1ttjTA(8010);
			if (c.Length > 0)
			{
				text = c + text;
			}
			text = EncryptToBase64(text);
			byte[] bytes = Encoding.Unicode.GetBytes(text);
			// Scrambling happens before the 16-byte cut, so the whole encoding seeds the keystream
			// even though only its head is printed.
			if (e)
			{
				bytes = ScrambleBytes(bytes);
			}
			text = "";
			for (int i = 0; i < 16; i++)
			{
				text += bytes[i].ToString(CryptoNative.CryptoUtilities.KqT1ttjTA(7712));
			}
			text = CryptoNative.CryptoUtilities.KqT1ttjTA(7998) + text + CryptoNative.CryptoUtilities.KqT1ttjTA(8004);
			text = text.Insert(9, CryptoNative.CryptoUtilities.KqT1ttjTA(3954));
			text = text.Insert(14, CryptoNative.CryptoUtilities.KqT1ttjTA(3954));
			text = text.Insert(19, CryptoNative.CryptoUtilities.KqT1ttjTA(3954));
			text = text.Insert(24, CryptoNative.CryptoUtilities.KqT1ttjTA(3954));
			f = text;
		}

		/// <summary>
		/// Seeds a 64-bit state with the FNV-1a hash of all input bytes, then steps it as
		/// xorshift64* to produce one keystream byte per position. Each output byte is the input
		/// byte XOR the low byte of the multiplied state XOR the low byte of i*131. For example, at
		/// i = 2, 262 truncates to 6. Changing any input byte changes the seed and so every output
		/// byte.
		/// </summary>
		private static byte[] ScrambleBytes(byte[] c)
		{
			ulong num = 14695981039346656037uL;
			for (int i = 0; i < c.Length; i++)
			{
				num ^= c[i];
				num *= 1099511628211uL;
			}
			byte[] array = new byte[c.Length];
			for (int i = 0; i < c.Length; i++)
			{
				num ^= num >> 12;
				num ^= num << 25;
				num ^= num >> 27;
				ulong num2 = num * 2685821657736338717uL;
				array[i] = (byte)(c[i] ^ (byte)num2 ^ (byte)(i * 131));
			}
			return array;
		}

		/// <summary>
		/// The arguments are reordered for WriteBytesToFile: c and e form the path and f is the
		/// content. Returns the number of bytes written, or 0 if the write reports failure or
		/// anything throws.
		/// </summary>
		internal static uint TryWriteBytesToFile(string c, string e, string f)
		{
			try
			{
				return WriteBytesToFile(f, c, e);
			}
			catch
			{
				return 0u;
			}
		}

		/// <summary>
		/// Any failure, including a missing file, is turned into an empty string.
		/// </summary>
		internal static string TryReadTextFile(string c, string e)
		{
			try
			{
				return ReadTextFile(c, e);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Builds a ComparerBuffer sized by e and loads its state from the XML in c.
		/// </summary>
		internal static ComparerBuffer CreateFromXml(string c, int e)
		{
			ComparerBuffer comparerBuffer = new ComparerBuffer(e);
			comparerBuffer.FromXmlString(c);
			return comparerBuffer;
		}

		internal static bool VerifySignature(ComparerBuffer c, byte[] e, byte[] f)
		{
			return c.gWmNdfFgAA(e, f);
		}

		/// <summary>
		/// Read may return fewer bytes than requested, so the loop advances the offset and reduces
		/// the remaining count until the whole length has been read.
		/// </summary>
		internal static byte[] ReadFileBytes(string c)
		{
			using (FileStream fileStream = new FileStream(c, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				int num = 0;
				int num2 = (int)fileStream.Length;
				byte[] array = new byte[num2];
				while (num2 > 0)
				{
					int num3 = fileStream.Read(array, num, num2);
					num += num3;
					num2 -= num3;
				}
				return array;
			}
		}

		/// <summary>
		/// FileMode.Create replaces any existing file at c. Other processes may read it while it is
		/// open.
		/// </summary>
		public static void WriteFileBytes(string c, byte[] e)
		{
			using FileStream fileStream = new FileStream(c, FileMode.Create, FileAccess.Write, FileShare.Read);
			fileStream.Write(e, 0, e.Length);
		}

		private static string ReadTextFile(string c, string e)
		{
			// The path is c, a fixed joiner, then e. A handle equal to uint.MaxValue means the
			// open failed, and an exception carrying c is thrown instead.
			uint num = CreateFile(c + CryptoNative.CryptoUtilities.KqT1ttjTA(8094) + e, m_UtilsSerializer, 1u, 0, 3u, 0u, 0);
			if (num != uint.MaxValue)
			{
				uint num2 = GetFileSize(num, 0);
				// The buffer is sized from GetFileSize and decoded as ASCII, so non-ASCII bytes do
				// not come back unchanged.
				byte[] array = new byte[num2];
				uint num3 = 0u;
				ReadFile(num, array, num2, ref num3, 0);
				CloseHandle(num);
				return Encoding.ASCII.GetString(array, 0, array.Length);
			}
			throw new Exception(c);
		}

		private static uint WriteBytesToFile(string c, string e, string f)
		{
			uint num = 0u;
			// The text is encoded as ASCII before writing, so characters outside that range are
			// not stored as given.
			byte[] bytes = Encoding.ASCII.GetBytes(c);
			uint num2 = CreateFile(e + CryptoNative.CryptoUtilities.KqT1ttjTA(8094) + f, _GetterSerializer, 2u, 0, 2u, 0u, 0);
			// The handle is closed before the result is checked, so it is released on both paths.
			bool flag = WriteFile(num2, bytes, (uint)bytes.Length, ref num, 0);
			CloseHandle(num2);
			if (!flag)
			{
				return 0u;
			}
			return num;
		}

		private static string LoadPrimarySerial()
		{
			// The flag is set after the try, so a failed query is not retried on later calls.
			if (!m_AttrSerializer)
			{
				try
				{
					string text = string.Empty;
					QueryResults queryResults = new WmiQuery(CryptoNative.CryptoUtilities.KqT1ttjTA(8100), CryptoNative.CryptoUtilities.KqT1ttjTA(8134)).TZw21JEm8n();
					// Takes the first record with a non-empty value. A null value leaves text
					// empty and moves on, an empty value continues explicitly, and per-record
					// exceptions are ignored.
					foreach (QueryRecord item in queryResults)
					{
						if (!(text == string.Empty))
						{
							break;
						}
						try
						{
							if (item[CryptoNative.CryptoUtilities.KqT1ttjTA(8134)] != null)
							{
								text = item[CryptoNative.CryptoUtilities.KqT1ttjTA(8134)].ToString();
								if (text.Length == 0)
								{
									text = string.Empty;
									continue;
								}
								break;
							}
						}
						catch
						{
						}
					}
					CustomLicenseProvider.m_RegistrySerializer = text;
					// Fills the second cached value from another property in the same results. The
					// loop exits at once if that field already holds a non-empty value.
					foreach (QueryRecord item2 in queryResults)
					{
						if (!(CustomLicenseProvider._WriterSerializer == string.Empty))
						{
							break;
						}
						try
						{
							if (item2[CryptoNative.CryptoUtilities.KqT1ttjTA(8160)] != null)
							{
								CustomLicenseProvider._WriterSerializer = item2[CryptoNative.CryptoUtilities.KqT1ttjTA(8160)].ToString();
								if (CustomLicenseProvider._WriterSerializer.Length == 0)
								{
									CustomLicenseProvider._WriterSerializer = string.Empty;
									continue;
								}
								break;
							}
						}
						catch
						{
						}
					}
				}
				catch
				{
				}
				CustomLicenseProvider.m_AttrSerializer = true;
			}
			if (CustomLicenseProvider.m_RegistrySerializer == string.Empty)
			{
				CustomLicenseProvider.m_RegistrySerializer = "";
			}
			return CustomLicenseProvider.m_RegistrySerializer;
		}

		/// <summary>
		/// LoadPrimarySerial is called only to populate the cache. The second property wins when it
		/// is non-empty.
		/// </summary>
		private static string GetSerialNumber()
		{
			LoadPrimarySerial();
			if (string.IsNullOrEmpty(CustomLicenseProvider._WriterSerializer))
			{
				return CustomLicenseProvider.m_RegistrySerializer;
			}
			return CustomLicenseProvider._WriterSerializer;
		}

		private static string LoadCompositeSerial()
		{
			if (!m_ComposerSerializer)
			{
				// The flag is set before the query, so an exception still marks the lookup as done
				// and leaves the previous values in place.
				CustomLicenseProvider.m_ComposerSerializer = true;
				try
				{
					QueryResults c = QueryWmi(CryptoNative.CryptoUtilities.KqT1ttjTA(8196));
					// The primary value concatenates the first value of three properties. The
					// alternate value runs the same three properties through GetValueWithFallback.
					CustomLicenseProvider.m_StructSerializer = GetFirstValue(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8230)) + GetFirstValue(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8248)) + GetFirstValue(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8276));
					CustomLicenseProvider.m_InterceptorSerializer = GetValueWithFallback(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8230)) + GetValueWithFallback(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8248)) + GetValueWithFallback(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8276));
				}
				catch
				{
				}
				if (CustomLicenseProvider.m_StructSerializer == string.Empty)
				{
					CustomLicenseProvider.m_StructSerializer = "";
				}
			}
			return CustomLicenseProvider.m_StructSerializer;
		}

		private static string GetCompositeSerial()
		{
			LoadCompositeSerial();
			if (string.IsNullOrEmpty(CustomLicenseProvider.m_InterceptorSerializer))
			{
				return CustomLicenseProvider.m_StructSerializer;
			}
			return CustomLicenseProvider.m_InterceptorSerializer;
		}

		private static string LoadUuid()
		{
			if (!CustomLicenseProvider._ServiceSerializer)
			{
				try
				{
					// The adapter address is used when it is non-empty. Otherwise the first WMI
					// record whose two properties match the checks supplies an uppercased value
					// with the joiner string removed.
					string text = GetAdapterAddress();
					if (text.Length == 0)
					{
						text = string.Empty;
						WmiQuery wmiQuery = new WmiQuery(CryptoNative.CryptoUtilities.KqT1ttjTA(8304));
						foreach (QueryRecord item in wmiQuery.TZw21JEm8n())
						{
							if (!(text == string.Empty))
							{
								break;
							}
							try
							{
								if (item[CryptoNative.CryptoUtilities.KqT1ttjTA(8374)] != null && item[CryptoNative.CryptoUtilities.KqT1ttjTA(8374)].ToString().ToLower() == CryptoNative.CryptoUtilities.KqT1ttjTA(8396) && item[CryptoNative.CryptoUtilities.KqT1ttjTA(8408)] != null && item[CryptoNative.CryptoUtilities.KqT1ttjTA(8408)].ToString()
									.Length > 0)
								{
									text = item[CryptoNative.CryptoUtilities.KqT1ttjTA(8408)].ToString().ToUpper();
									text = text.Replace(CryptoNative.CryptoUtilities.KqT1ttjTA(8094), "");
								}
							}
							catch
							{
							}
						}
					}
					CustomLicenseProvider._FieldSerializer = text;
				}
				catch
				{
				}
				CustomLicenseProvider._ServiceSerializer = true;
			}
			if (CustomLicenseProvider._FieldSerializer == string.Empty)
			{
				CustomLicenseProvider._FieldSerializer = "";
			}
			return CustomLicenseProvider._FieldSerializer;
		}

		/// <summary>
		/// Lookup only; the collection is filled by LoadMacAddress, so nothing is found before that
		/// method has run.
		/// </summary>
		internal static bool IsMacHashKnown(string c)
		{
			if (CustomLicenseProvider.contextSerializer.Contains(c))
			{
				return true;
			}
			return false;
		}

		private static string LoadMacAddress()
		{
			if (!CustomLicenseProvider.instanceSerializer)
			{
				try
				{
					List<string> list = new List<string>();
					// Collects adapter addresses reported by WMI, with the joiner removed, for
					// records whose descriptive property contains the required text. The adapter
					// loop below accepts only addresses found in this list.
					WmiQuery wmiQuery = new WmiQuery(CryptoNative.CryptoUtilities.KqT1ttjTA(8432), CryptoNative.CryptoUtilities.KqT1ttjTA(8476), CryptoNative.CryptoUtilities.KqT1ttjTA(8524));
					foreach (QueryRecord item in wmiQuery.TZw21JEm8n())
					{
						if (item[CryptoNative.CryptoUtilities.KqT1ttjTA(8640)] != null && item[CryptoNative.CryptoUtilities.KqT1ttjTA(8640)].ToString().Contains(CryptoNative.CryptoUtilities.KqT1ttjTA(8666)) && item[CryptoNative.CryptoUtilities.KqT1ttjTA(8678)] != null)
						{
							string item2 = item[CryptoNative.CryptoUtilities.KqT1ttjTA(8678)].ToString().Replace(CryptoNative.CryptoUtilities.KqT1ttjTA(8094), "");
							list.Add(item2);
						}
					}
					string macAddress = "";
					int num = int.MaxValue;
					string text = "";
					NetworkInterface[] allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
					foreach (NetworkInterface networkInterface in allNetworkInterfaces)
					{
						// Only Ethernet, FastEthernetFx and FastEthernetT adapters that support
						// IPv4 are considered.
						if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Ethernet && networkInterface.NetworkInterfaceType != NetworkInterfaceType.FastEthernetFx && networkInterface.NetworkInterfaceType != NetworkInterfaceType.FastEthernetT) continue;
						if (!networkInterface.Supports(NetworkInterfaceComponent.IPv4)) continue;
						string physicalAddress = networkInterface.GetPhysicalAddress().ToString();

						try
						{
							if (physicalAddress != null && physicalAddress.Length > 0)
							{
								text = "";
								if (physicalAddress.Length > 0)
								{
									// Splits the address into two-character pairs joined by a
									// separator. For example, "001A2B3C4D5E" has 12 characters and
									// yields 6 pairs. An odd final character is dropped by the
									// integer division.
									for (int j = 0; j < physicalAddress.Length / 2; j++)
									{
										if (j > 0)
										{
											text += CryptoNative.CryptoUtilities.KqT1ttjTA(3954);
										}
										text += physicalAddress.Substring(j * 2, 2);
									}
									// Records bytes 3 and 11 of the hash as a short fragment for
									// IsMacHashKnown, so the hash must be at least 12 bytes long.
									// Exceptions here are swallowed per adapter so the scan
									// continues.
									byte[] array = CryptoNative.CryptoUtilities.HashKeyMaterial(Encoding.Unicode.GetBytes(text));
									string text2 = array[3].ToString(CryptoNative.CryptoUtilities.KqT1ttjTA(7712));
									text2 += array[11].ToString(CryptoNative.CryptoUtilities.KqT1ttjTA(7712));
									CustomLicenseProvider.contextSerializer.Add(text2, text2);
								}
							}
						}
						catch
						{
						}
						// The match is an exact string comparison, so the WMI value must have the
						// same form as PhysicalAddress.ToString.
						if (!list.Contains(physicalAddress))
						{
							continue;
						}
						IPv4InterfaceProperties iPv4Properties = networkInterface.GetIPProperties().GetIPv4Properties();
						// Among matching adapters, the lowest IPv4 interface index wins. With
						// indices 7 and 3, index 3 is chosen.
						if (iPv4Properties != null && iPv4Properties.Index < num)
						{
							num = iPv4Properties.Index;
							macAddress = physicalAddress;
						}
					}
					text = "";
					if (macAddress.Length > 0)
					{
						for (int i = 0; i < macAddress.Length / 2; i++)
						{
							if (i > 0)
							{
								text += CryptoNative.CryptoUtilities.KqT1ttjTA(3954);
							}
							text += macAddress.Substring(i * 2, 2);
						}
						CustomLicenseProvider.m_ListSerializer = text;
					}
					else
					{
						// With no matching adapter, or if anything above throws, the cached value
						// comes from LoadUuid instead.
						CustomLicenseProvider.m_ListSerializer = LoadUuid();
					}
				}
				catch
				{
					CustomLicenseProvider.m_ListSerializer = LoadUuid();
				}
				CustomLicenseProvider.instanceSerializer = true;
				if (CustomLicenseProvider.m_ListSerializer == string.Empty)
				{
					CustomLicenseProvider.m_ListSerializer = "";
				}
			}
			return CustomLicenseProvider.m_ListSerializer;
		}

		/// <summary>
		/// Returns the value from the first record whose property is non-null, even if that value
		/// is empty. A null property throws inside ToString, is caught, and moves on to the next
		/// record. Any enumeration failure yields "".
		/// </summary>
		internal static string GetFirstValue(QueryResults c, string e)
		{
			string result = "";
			try
			{
				foreach (QueryRecord item in c)
				{
					if (!(result == ""))
					{
						break;
					}
					try
					{
						result = item[e].ToString();
						break;
					}
					catch
					{
						result = "";
					}
				}
				return result;
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// First looks for property e plus a fixed suffix and returns it when non-empty. If that
		/// value is missing or empty, it repeats the GetFirstValue search on e itself.
		/// </summary>
		internal static string GetValueWithFallback(QueryResults c, string e)
		{
			string text = "";
			string key = e + CryptoNative.CryptoUtilities.KqT1ttjTA(8702);
			try
			{
				foreach (QueryRecord item in c)
				{
					if (!(text == ""))
					{
						break;
					}
					try
					{
						if (item[key] != null)
						{
							text = item[key].ToString();
							break;
						}
					}
					catch
					{
						text = "";
					}
				}
			}
			catch
			{
				text = "";
			}
			if (!string.IsNullOrEmpty(text))
			{
				return text;
			}
			try
			{
				foreach (QueryRecord item2 in c)
				{
					if (!(text == ""))
					{
						break;
					}
					try
					{
						text = item2[e].ToString();
						break;
					}
					catch
					{
						text = "";
					}
				}
				return text;
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Returns the results of TZw21JEm8n on a new WmiQuery built from c.
		/// </summary>
		internal static QueryResults QueryWmi(string c)
		{
			WmiQuery wmiQuery = new WmiQuery(c);
			return wmiQuery.TZw21JEm8n();
		}

		private static string LoadProcessorId()
		{
			if (!CustomLicenseProvider.serializerItem)
			{
				try
				{
					// The flag is set before the query, so a failure is cached as an empty primary
					// value and not retried.
					CustomLicenseProvider.serializerItem = true;
					QueryResults c = QueryWmi(CryptoNative.CryptoUtilities.KqT1ttjTA(8716));
					// The primary value joins the first values of four properties. The alternate
					// value uses GetValueWithFallback for the same four properties in the same
					// order.
					CustomLicenseProvider.m_ProcSerializer = GetFirstValue(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8248)) + GetFirstValue(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8740)) + GetFirstValue(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8778)) + GetFirstValue(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8804));
					CustomLicenseProvider._ConfigurationItem = GetValueWithFallback(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8248)) + GetValueWithFallback(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8740)) + GetValueWithFallback(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8778)) + GetValueWithFallback(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8804));
				}
				catch
				{
					CustomLicenseProvider.m_ProcSerializer = "";
				}
			}
			return CustomLicenseProvider.m_ProcSerializer;
		}

		private static string GetProcessorId()
		{
			LoadProcessorId();
			if (string.IsNullOrEmpty(CustomLicenseProvider._ConfigurationItem))
			{
				return CustomLicenseProvider.m_ProcSerializer;
			}
			return CustomLicenseProvider._ConfigurationItem;
		}

		private static string LoadBoardId()
		{
			if (!CustomLicenseProvider.m_StubItem)
			{
				try
				{
					// Same once-only pattern as LoadProcessorId, but with a single property.
					CustomLicenseProvider.m_StubItem = true;
					QueryResults c = QueryWmi(CryptoNative.CryptoUtilities.KqT1ttjTA(8822));
					CustomLicenseProvider.m_ItemItem = GetFirstValue(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8276));
					CustomLicenseProvider.m_ComparatorItem = GetValueWithFallback(c, CryptoNative.CryptoUtilities.KqT1ttjTA(8276));
				}
				catch
				{
					CustomLicenseProvider.m_ItemItem = "";
				}
			}
			return CustomLicenseProvider.m_ItemItem;
		}

		private static string GetBoardId()
		{
			LoadBoardId();
			if (string.IsNullOrEmpty(CustomLicenseProvider.m_ComparatorItem))
			{
				return CustomLicenseProvider.m_ItemItem;
			}
			return CustomLicenseProvider.m_ComparatorItem;
		}

		private static string LoadProductName()
		{
			if (CustomLicenseProvider.m_AlgoItem)
			{
				return CustomLicenseProvider._ReponseItem;
			}
			// Marks the lookup as done and clears the cache before querying, so exceptions leave
			// "" and no retry happens.
			CustomLicenseProvider.m_AlgoItem = true;
			CustomLicenseProvider._ReponseItem = "";
			try
			{
				ArrayList arrayList = new ArrayList();
				WmiQuery wmiQuery = new WmiQuery(CryptoNative.CryptoUtilities.KqT1ttjTA(8868));
				foreach (QueryRecord item in wmiQuery.TZw21JEm8n())
				{
					// Keeps the identifying property of records whose second property is present
					// and not equal to either excluded value.
					if (item[CryptoNative.CryptoUtilities.KqT1ttjTA(8930)] != null && item[CryptoNative.CryptoUtilities.KqT1ttjTA(8950)] != null && item[CryptoNative.CryptoUtilities.KqT1ttjTA(8950)].ToString() != CryptoNative.CryptoUtilities.KqT1ttjTA(8980) && item[CryptoNative.CryptoUtilities.KqT1ttjTA(8950)].ToString() != CryptoNative.CryptoUtilities.KqT1ttjTA(8990))
					{
						arrayList.Add(item[CryptoNative.CryptoUtilities.KqT1ttjTA(8930)].ToString());
					}
				}
				WmiQuery wmiQuery2 = new WmiQuery(CryptoNative.CryptoUtilities.KqT1ttjTA(9002));
				QueryResults queryResults = wmiQuery2.TZw21JEm8n();
				foreach (string item2 in arrayList)
				{
					foreach (QueryRecord item3 in queryResults)
					{
						// For each kept identifier in order, finds the first matching record in
						// the second query. A value that is empty or starts with ASCII control
						// character 31 ends the search for that identifier, and the loop moves on
						// to the next one.
						if (item3[CryptoNative.CryptoUtilities.KqT1ttjTA(9072)] != null && item3[CryptoNative.CryptoUtilities.KqT1ttjTA(9072)].ToString() == item2 && item3[CryptoNative.CryptoUtilities.KqT1ttjTA(8276)] != null)
						{
							object obj = item3[CryptoNative.CryptoUtilities.KqT1ttjTA(8276)];
							if (obj == null || obj.ToString() == string.Empty || obj.ToString()[0] == Convert.ToChar(31))
							{
								break;
							}
							CustomLicenseProvider._ReponseItem = obj.ToString().Trim();
							return CustomLicenseProvider._ReponseItem;
						}
					}
				}
			}
			catch
			{
				CustomLicenseProvider._ReponseItem = "";
			}
			// Reached when no identifier produced a usable value. The cache stays "", so later
			// calls also return "".
			return "";
		}

		/// <summary>
		/// Plain membership test against infoItem.
		/// </summary>
		internal static bool IsKnownKey(string c)
		{
			if (CustomLicenseProvider.infoItem.Contains(c))
			{
				return true;
			}
			return false;
		}
	}
}
