/*
 * Builds machine-bound key strings and gathers hardware identifiers through WMI queries made with
 * ServerEndpoint for license checks. BuildKey and BuildKeyCore take an identifier, prefix the
 * caller's string, pass the text through EncryptToBase64, and hex-encode the first 16 bytes of its
 * UTF-16 form inside fixed text with colons. Each Load* method queries once, caches its result in
 * static fields behind a flag, and its Get* partner prefers the value read by GetPropertyValueAlt.
 * LoadMacAddress also fills _ConfigUtils with short MAC hashes that HasMacKey looks up. The
 * remaining helpers read and write files and load XML into LicenseData.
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
	internal partial class AdapterInfoProvider : LicenseProvider
	{
		/// <summary>
		/// Works like BuildKeyCore but salts with a fixed string instead of a hardware identifier
		/// and never scrambles. The result is always 57 characters: the 9-character prefix, 32 hex
		/// digits, the 12-character suffix and four colons, for example "wscszgapi:XXXX:XXXX:XXXX:"
		/// followed by the remaining 20 hex digits and the suffix. A null s throws at s.Length.
		/// </summary>
		internal static void BuildPlainKey(string s, out string code)
		{
			string s2 = "kIIEc6kSgkkSRS75bO";
			if (s.Length > 0) { s2 = s + s2; }
			s2 = EncryptToBase64(s2);
			byte[] bytes = Encoding.Unicode.GetBytes(s2);
			s2 = "";
			// Needs at least 16 bytes, meaning eight UTF-16 characters from EncryptToBase64, or
			// bytes[i] throws IndexOutOfRangeException. For ASCII text, Encoding.Unicode is
			// little-endian, so every second byte is zero.
			for (int i = 0; i < 16; i++)
			{
				s2 += bytes[i].ToString("X2");
			}
			s2 = "wscszgapi" + s2 + "kwDULG1a7Ime";
			// Each insert counts the colons already added, so 14, 19 and 24 all land four hex
			// digits after the previous colon.
			s2 = s2.Insert(9, ":");
			s2 = s2.Insert(14, ":");
			s2 = s2.Insert(19, ":");
			s2 = s2.Insert(24, ":");
			code = s2;
		}
		/// <summary>
		/// Public entry that always scrambles the encoded bytes before hex-encoding.
		/// </summary>
		internal static void BuildKey(string s, out string code)
		{
			BuildKeyCore(s, true, out code);
		}
		private static void BuildKeyCore(string s, bool isCrypt, out string code)
		{
			string s3 = "";
			// A stored override of 29 or more characters replaces every hardware lookup.
			if (m_ParameterUtils != null && m_ParameterUtils.Length >= 29)
			{
				s3 = m_ParameterUtils;
			}
			else
			{
				// Only an exception moves on to the next source. An empty string returned by
				// LoadCpuId is used as it is.
				try
				{
					s3 = LoadCpuId();
				}
				catch
				{
					try
					{
						s3 = LoadDriveSerial();
					}
					catch
					{
						try
						{
							s3 = LoadSerialNumber();
						}
						catch
						{
							s3 = "";
						}
					}
				}
			}
			// The suffix goes after the identifier and the caller's prefix goes before it, so "" +
			// id + suffix is what gets encoded when s is empty.
			s3 += "HwYNwE2Mfi7x";
			if (s.Length > 0) { s3 = s + s3; }
			s3 = EncryptToBase64(s3);
			byte[] bytes = Encoding.Unicode.GetBytes(s3);
			// ScrambleBytes returns an array of the same length, so the 16-byte read below stays
			// in range.
			if (isCrypt) { bytes = ScrambleBytes(bytes); }
			s3 = "";
			for (int i = 0; i < 16; i++)
			{
				s3 += bytes[i].ToString("X2");
			}
			s3 = "wscszgapi" + s3 + "kwDULG1a7Ime";
			s3 = s3.Insert(9, ":");
			s3 = s3.Insert(14, ":");
			s3 = s3.Insert(19, ":");
			s3 = s3.Insert(24, ":");
			code = s3;
		}
		/// <summary>
		/// Derives a per-byte mask from the whole input. FNV-1a over every byte gives a 64-bit
		/// seed, and each index then advances it with an xorshift step and a multiply. The low byte
		/// of that product is XORed with the input byte and with the low byte of i*131, for example
		/// i=2 gives 262, whose low byte is 6. The output is deterministic and as long as the
		/// input. Changing any input byte changes every mask byte, and empty input returns an empty
		/// array.
		/// </summary>
		private static byte[] ScrambleBytes(byte[] bytes)
		{
			// FNV-1a 64位參數（標準參數）
			ulong hash = 14695981039346656037UL; // FNV offset basis
			// 將 bytes 逐一異或、乘法，產生複雜 hash
			for (int i = 0; i < bytes.Length; i++)
			{
				hash ^= bytes[i];
				// In the default unchecked context, ulong multiplication wraps modulo 2^64.
				hash *= 1099511628211UL; // FNV prime
			}
			// 使用 XorShift 擴散種子
			// ========== 產生不規則 mask，依次作用於每byte =============
			byte[] mask = new byte[bytes.Length];
			for (int i = 0; i < bytes.Length; i++)
			{
				// XorShift混淆技巧
				hash ^= (hash >> 12);
				hash ^= (hash << 25);
				hash ^= (hash >> 27);
				ulong final = hash * 2685821657736338717UL;
				mask[i] = (byte)(bytes[i] ^ (byte)final ^ (byte)(i * 131));
			}
			return mask;
		}

		/// <summary>
		/// The content argument comes last here but first in WriteTextFile. Any exception returns
		/// 0, the same value as a failed write.
		/// </summary>
		internal static uint TryWriteTextFile(string filePath, string path, string bytes)
		{
			try
			{
				return WriteTextFile(bytes, filePath, path);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Any failure, including a missing file, becomes an empty string, so callers cannot tell
		/// it apart from an empty file.
		/// </summary>
		internal static string TryReadTextFile(string filePath, string path)
		{
			try
			{
				return ReadTextFile(filePath, path);
			}
			catch
			{
				return "";
			}
		}


		/// <summary>
		/// Constructs LicenseData with the given length and loads its key from the XML string.
		/// </summary>
		internal static AdapterInfoProvider.LicenseData CreateRsaKey(string keySwitchPublic, int keySwitchLength)
		{
			AdapterInfoProvider.LicenseData RSA = new AdapterInfoProvider.LicenseData(keySwitchLength);
			RSA.FromXmlString(keySwitchPublic);
			return RSA;
		}

		/// <summary>
		/// Passes the result of gWmNdfFgAA on unchanged.
		/// </summary>
		internal static bool VerifySignature(AdapterInfoProvider.LicenseData key, byte[] data, byte[] signature)
		{
			return key.gWmNdfFgAA(data, signature);
		}

		/// <summary>
		/// Read may return fewer bytes than asked for, so the loop keeps reading until the whole
		/// file length has been filled.
		/// </summary>
		internal static byte[] ReadFileBytes(string path)
		{
			byte[] buff;
			using (FileStream fs = new FileStream(path,
							   FileMode.Open,
							   FileAccess.Read,
							   FileShare.Read))
			{
				int offset = 0;
				int bytesLeft = (int)fs.Length;

				buff = new byte[bytesLeft];
				while (bytesLeft > 0)
				{
					int read = fs.Read(buff, offset, bytesLeft);
					offset += read;
					bytesLeft -= read;
				}
			}
			return buff;
		}

		/// <summary>
		/// FileMode.Create replaces any existing file. FileShare.Read lets other readers open it
		/// while it is being written.
		/// </summary>
		public static void WriteFileBytes(string devicesFilePath, byte[] devices)
		{
			using (FileStream fs = new FileStream(devicesFilePath,
											   FileMode.Create,
											   FileAccess.Write,
											   FileShare.Read))
			{
				fs.Write(devices, 0, devices.Length);
			}
		}
		/// <summary>
		/// The full path is filePath, a looked-up string and path joined in that order. The file's
		/// bytes are decoded as ASCII, so bytes above 0x7F become '?'. Failing to open throws with
		/// filePath as the message, and TryReadTextFile turns that into "".
		/// </summary>
		private static string ReadTextFile(string filePath, string path)
		{
			uint hConfig = CreateFile(filePath + ResourceLookup.AesFactory.GetString2(4674) + path, 0x80000000, 1, IntPtr.Zero, 3, 0, IntPtr.Zero);
			// 0x40000000：寫入
			// 0x80000000：讀取
			// 1：其他行程可共用讀取
			// 2：其他行程可共用寫入
			// 3：開啟已存在的檔案

			if (hConfig != uint.MaxValue) //成功
			{
				uint szConfig = GetFileSize(hConfig, IntPtr.Zero);
				byte[] aBufferConfig = new byte[szConfig];
				uint dwBytesReadConfig = 0;
				// The return value of ReadFile is not checked. A short read leaves trailing zero
				// bytes in the buffer, and these are decoded as well.
				ReadFile(hConfig, aBufferConfig, szConfig, ref dwBytesReadConfig, IntPtr.Zero);
				CloseHandle(hConfig);
				return Encoding.ASCII.GetString(aBufferConfig, 0, aBufferConfig.Length);
			}
			throw new Exception(filePath);
		}
		/// <summary>
		/// Opens with creation disposition 2 (CREATE_ALWAYS in Win32), which truncates any existing
		/// file. The result is the number of bytes written, or 0 if WriteFile reports failure.
		/// </summary>
		private static uint WriteTextFile(string data, string filePath, string path)
		{
			uint dwBytesWritten = 0;
			byte[] bytes = Encoding.ASCII.GetBytes(data);
			uint hConfig = CreateFile(filePath + ResourceLookup.AesFactory.GetString2(4674) + path, 0x40000000, 2, IntPtr.Zero, 2, 0, IntPtr.Zero);
			// 0x40000000：寫入
			// 0x80000000：讀取
			// 1：其他行程可共用讀取
			// 2：其他行程可共用寫入
			// 3：開啟已存在的檔案
			bool bSuccess = WriteFile(hConfig, bytes, (uint)bytes.Length, ref dwBytesWritten, IntPtr.Zero);
			CloseHandle(hConfig);
			if (!bSuccess) { return 0; }
			return dwBytesWritten;
		}
		/// <summary>
		/// Queries Win32_ComputerSystemProduct once. poolUtils gets the first non-empty value of a
		/// looked-up property and helperUtils gets the first non-empty IdentifyingNumber. Entries
		/// whose read throws are skipped.
		/// </summary>
		private static string LoadSerialNumber()
		{
			if (!_SpecificationUtils)
			{
				try
				{
					string UUID = string.Empty;
					AdapterInfoProvider.IProviderCollection products = new AdapterInfoProvider.ServerEndpoint("Win32_ComputerSystemProduct", ResourceLookup.AesFactory.GetString2(4714)).ExecuteQuery();
					foreach (AdapterInfoProvider.ILicenseCatalog ht in products)
					{
						if (UUID == string.Empty)
						{
							try
							{
								if (ht[ResourceLookup.AesFactory.GetString2(4714)] != null)
								{
									UUID = ht[ResourceLookup.AesFactory.GetString2(4714)].ToString();
									if (UUID.Length == 0) { UUID = string.Empty; }
									else { break; }
								}
							}
							catch { }
						}
					}

					poolUtils = UUID;
					foreach (AdapterInfoProvider.ILicenseCatalog ht in products)
					{
						if (helperUtils == string.Empty)
						{
							try
							{
								if (ht["IdentifyingNumber"] != null)
								{
									helperUtils = ht["IdentifyingNumber"].ToString();
									if (helperUtils.Length == 0) { helperUtils = string.Empty; }
									else { break; }
								}
							}
							catch { }
						}
					}

				}
				catch
				{
				}
				// The flag is set even after a failed query, so later calls return the cached,
				// possibly empty, values without querying again.
				_SpecificationUtils = true;
			}
			if (poolUtils == string.Empty) { poolUtils = ""; }
			return poolUtils;
		}
		/// <summary>
		/// Prefers IdentifyingNumber and falls back to the first value when that is empty.
		/// </summary>
		private static string GetSerialNumber()
		{
			LoadSerialNumber();
			if (string.IsNullOrEmpty(helperUtils))
			{
				return poolUtils;
			}
			return helperUtils;
		}
		/// <summary>
		/// Sets the flag before querying, so a failing query is never retried. The three values
		/// from the first processor entries are joined without separators, once through each lookup
		/// helper.
		/// </summary>
		private static string LoadCpuId()
		{
			if (!_ProccesorUtils)
			{
				_ProccesorUtils = true;
				try
				{
					AdapterInfoProvider.IProviderCollection results = RunWmiQuery("SELECT * FROM Win32_Processor");
					bridgeUtils = GetPropertyValue(results, "Name"
					) + GetPropertyValue(results, "Manufacturer"
					) + GetPropertyValue(results, ResourceLookup.AesFactory.GetString2(4856));
					m_ConfigurationUtils = GetPropertyValueAlt(results, "Name"
					) + GetPropertyValueAlt(results, "Manufacturer"
					) + GetPropertyValueAlt(results, ResourceLookup.AesFactory.GetString2(4856));
				}
				catch
				{
				}
				if (bridgeUtils == string.Empty) { bridgeUtils = ""; }
			}
			return bridgeUtils;
		}
		/// <summary>
		/// Returns the alternate-lookup value when it is non-empty, otherwise the plain one.
		/// </summary>
		private static string GetCpuId()
		{
			LoadCpuId();
			if (string.IsNullOrEmpty(m_ConfigurationUtils))
			{
				return bridgeUtils;
			}
			return m_ConfigurationUtils;
		}
		/// <summary>
		/// Uses the MAC result first. When that is empty, it takes the PNPDeviceID of the first USB
		/// disk drive that has one, uppercased and with a looked-up string removed.
		/// </summary>
		private static string LoadBoardId()
		{
			if (!m_PropertyUtils)
			{
				try
				{
					string e = GetMacAddress();
					if (e.Length == 0)
					{
						e = string.Empty;
						AdapterInfoProvider.ServerEndpoint drives = new AdapterInfoProvider.ServerEndpoint("Select * From Win32_DiskDrive");
						foreach (AdapterInfoProvider.ILicenseCatalog ht in drives.ExecuteQuery())
						{
							if (e != string.Empty) { break; }
							try
							{
								if (ht["InterfaceType"] != null && ht["InterfaceType"].ToString().ToLower() == "usb" && ht["PNPDeviceID"] != null && ht["PNPDeviceID"].ToString().Length > 0)
								{
									e = ht["PNPDeviceID"].ToString().ToUpper();
									e = e.Replace(ResourceLookup.AesFactory.GetString2(4674), "");
								}
							}
							catch { }
						}
					}
					_CodeUtils = e;
				}
				catch { }
				m_PropertyUtils = true;
			}
			if (_CodeUtils == string.Empty) { _CodeUtils = ""; }
			return _CodeUtils;
		}
		/// <summary>
		/// _ConfigUtils is filled only by LoadMacAddress, so this returns false until that method
		/// has run.
		/// </summary>
		internal static bool HasMacKey(string code)
		{
			if (_ConfigUtils.Contains(code))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// WMI supplies the MACs of IP-enabled adapters. Each Ethernet-type interface with IPv4
		/// then contributes a hash key, and among those whose raw address also appears in the WMI
		/// list, the lowest IPv4 interface index wins. The result is cached after the first call,
		/// including on failure.
		/// </summary>
		private static string LoadMacAddress()
		{
			if (!strategyUtils)
			{
				try
				{
					List<string> comps = new List<string>();
					AdapterInfoProvider.ServerEndpoint adapters = new AdapterInfoProvider.ServerEndpoint(ResourceLookup.AesFactory.GetString2(5012), ResourceLookup.AesFactory.GetString2(5056), ResourceLookup.AesFactory.GetString2(5104));
					foreach (AdapterInfoProvider.ILicenseCatalog ht in adapters.ExecuteQuery())
					{
						if (ht["IPEnabled"] != null && ht["IPEnabled"].ToString().Contains("True"))
						{
							if (ht["MacAddress"] != null)
							{
								string n = ht["MacAddress"].ToString().Replace(ResourceLookup.AesFactory.GetString2(4674), "");
								comps.Add(n);
							}
						}
					}

					int index = int.MaxValue;
					string standard = "";
					foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
					{
						if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
							nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx ||
							nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
						{
							if (nic.Supports(NetworkInterfaceComponent.IPv4))
							{
								string mac = nic.GetPhysicalAddress().ToString();
								try
								{
									if (mac != null && mac.Length > 0)
									{
										string hexStr = "";
										if (mac.Length > 0)
										{
											// Pairs the hex digits with colons, for example
											// "001A2B3C4D5E" becomes "00:1A:2B:3C:4D:5E".
											for (int i = 0; i < mac.Length / 2; i++)
											{
												if (i > 0) { hexStr += ":"; }
												hexStr += mac.Substring(i * 2, 2);
											}
											byte[] hash = ResourceLookup.AesFactory.ComputeHash(Encoding.Unicode.GetBytes(hexStr));
											// Only bytes 3 and 11 of the hash are kept, giving a
											// 4-hex-digit key.
											string macKey = hash[3].ToString("X2");
											macKey += hash[11].ToString("X2");
											// If Add throws, for example on a key already present,
											// the catch below skips it and the index comparison
											// still runs.
											_ConfigUtils.Add(macKey, macKey);
										}
									}
								}
								catch
								{
								}
								// Matches only when the WMI string, after the looked-up text is
								// removed, exactly equals the PhysicalAddress string.
								if (comps.Contains(mac))
								{
									IPv4InterfaceProperties ipProperties = nic.GetIPProperties().GetIPv4Properties();
									// The index starts at int.MaxValue, so the first match always
									// wins, and a later one replaces it only with a smaller index.
									if (ipProperties != null && ipProperties.Index < index)
									{
										index = ipProperties.Index;
										standard = mac;
									}
								}
							}
						} 
					}
					string TMC = "";
					if (standard.Length > 0)
					{
						for (int i = 0; i < standard.Length / 2; i++)
						{
							if (i > 0) { TMC += ":"; }
							TMC += standard.Substring(i * 2, 2);
						}
						_FacadeUtils = TMC;
					}
					else
					{
						// Without a matching interface, the USB-drive identifier from LoadBoardId
						// is used instead.
						_FacadeUtils = LoadBoardId();
					}
				}
				catch
				{
					_FacadeUtils = LoadBoardId();
				}
				strategyUtils = true;
				if (_FacadeUtils == string.Empty) { _FacadeUtils = ""; }
			}
			return _FacadeUtils;
		}
		/// <summary>
		/// 針對 ManagementObject 做通用取值
		/// </summary>
		internal static string GetPropertyValue(AdapterInfoProvider.IProviderCollection results, string key)
		{
			string value = "";
			try
			{
				foreach (AdapterInfoProvider.ILicenseCatalog entry in results)
				{
					if (value == "")
					{
						try
						{
							value = entry[key].ToString();
							break;
						}
						catch
						{
							value = "";
						}
					}
				}
			}
			catch
			{
				value = "";
			}
			return value;
		}
		/// <summary>
		/// 針對 ManagementObject 做通用取值
		/// </summary>
		internal static string GetPropertyValueAlt(AdapterInfoProvider.IProviderCollection results, string key)
		{
			string value = "";
			string cacheKey = key + "_" + "CacheType903";
			try
			{
				foreach (AdapterInfoProvider.ILicenseCatalog entry in results)
				{
					if (value == "")
					{
						try
						{
							if (entry[cacheKey] != null)
							{
								value = entry[cacheKey].ToString();
								break;
							}
						}
						catch
						{
							value = "";
						}
					}
				}
			}
			catch
			{
				value = "";
			}
			if (!string.IsNullOrEmpty(value)) { return value; }
			try
			{
				foreach (AdapterInfoProvider.ILicenseCatalog entry in results)
				{
					if (value == "")
					{
						try
						{
							value = entry[key].ToString();
							break;
						}
						catch
						{
							value = "";
						}
					}
				}
			}
			catch
			{
				value = "";
			}
			return value;
		}
		/// <summary>
		/// Builds a ServerEndpoint from the query text and returns the executed results.
		/// </summary>
		internal static AdapterInfoProvider.IProviderCollection RunWmiQuery(string name)
		{
			AdapterInfoProvider.ServerEndpoint endpoint = new AdapterInfoProvider.ServerEndpoint(name);
			return endpoint.ExecuteQuery();
		}
		/// <summary>
		/// Four properties from the first matching entries are joined into m_InvocationUtils, and
		/// their alternate lookups into pageUtils. The flag is set first, so an exception is cached
		/// as "".
		/// </summary>
		private static string LoadBiosId()
		{
			if (!m_ConnectionUtils)
			{
				try
				{
					m_ConnectionUtils = true;
					AdapterInfoProvider.IProviderCollection results = RunWmiQuery(ResourceLookup.AesFactory.GetString2(5296));
					m_InvocationUtils = GetPropertyValue(results, "Manufacturer"
					) + GetPropertyValue(results, ResourceLookup.AesFactory.GetString2(5320)
					) + GetPropertyValue(results, ResourceLookup.AesFactory.GetString2(5358)
					) + GetPropertyValue(results, ResourceLookup.AesFactory.GetString2(5384));
					pageUtils = GetPropertyValueAlt(results, "Manufacturer"
					) + GetPropertyValueAlt(results, ResourceLookup.AesFactory.GetString2(5320)
					) + GetPropertyValueAlt(results, ResourceLookup.AesFactory.GetString2(5358)
					) + GetPropertyValueAlt(results, ResourceLookup.AesFactory.GetString2(5384));
				}
				catch { m_InvocationUtils = ""; }
			}
			return m_InvocationUtils;
		}
		/// <summary>
		/// Prefers pageUtils when it is non-empty.
		/// </summary>
		private static string GetBiosId()
		{
			LoadBiosId();
			if (string.IsNullOrEmpty(pageUtils))
			{
				return m_InvocationUtils;
			}
			return pageUtils;
		}
		/// <summary>
		/// Reads one property through both lookups. The flag is set before querying, so a failure
		/// is not retried.
		/// </summary>
		private static string LoadOsSerial()
		{
			if (!m_AttrUtils)
			{
				try
				{
					m_AttrUtils = true;
					AdapterInfoProvider.IProviderCollection results = RunWmiQuery(ResourceLookup.AesFactory.GetString2(5402));
					rulesUtils = GetPropertyValue(results, ResourceLookup.AesFactory.GetString2(4856));
					tagUtils = GetPropertyValueAlt(results, ResourceLookup.AesFactory.GetString2(4856));
				}
				catch
				{
					rulesUtils = "";
				}
			}
			return rulesUtils;
		}
		/// <summary>
		/// Prefers the alternate-lookup value when it is non-empty.
		/// </summary>
		private static string GetOsSerial()
		{
			LoadOsSerial();
			if (string.IsNullOrEmpty(tagUtils))
			{
				return rulesUtils;
			}
			return tagUtils;
		}
		/// <summary>
		/// Collects one looked-up property from each network adapter whose name-like property is
		/// not one of the two loopback labels. It then scans a second query's results and returns
		/// the trimmed value of the first entry whose key matches. The first call caches the result
		/// and later calls return the cached value.
		/// </summary>
		private static string LoadDriveSerial()
		{
			if (m_AdvisorUtils)
			{
				return listUtils;
			}
			m_AdvisorUtils = true;
			listUtils = "";
			try
			{
				ArrayList adapterKeys = new ArrayList();
				AdapterInfoProvider.ServerEndpoint adapters = new AdapterInfoProvider.ServerEndpoint("SELECT * FROM Win32_NetworkAdapter");
				foreach (AdapterInfoProvider.ILicenseCatalog ht in adapters.ExecuteQuery())
				{
					if (ht[ResourceLookup.AesFactory.GetString2(5510)] != null && ht[ResourceLookup.AesFactory.GetString2(5530)] != null && ht[ResourceLookup.AesFactory.GetString2(5530)].ToString() != "MS TCP Loopback interface" && ht[ResourceLookup.AesFactory.GetString2(5530)].ToString() != "LoopBack Adapter")
					{
						adapterKeys.Add(ht[ResourceLookup.AesFactory.GetString2(5510)].ToString());
					}
				}
				AdapterInfoProvider.ServerEndpoint configurations = new AdapterInfoProvider.ServerEndpoint(ResourceLookup.AesFactory.GetString2(5582));
				AdapterInfoProvider.IProviderCollection c = configurations.ExecuteQuery();
				foreach (string adapterKey in adapterKeys)
				{
					foreach (AdapterInfoProvider.ILicenseCatalog entry in c)
					{
						if (entry[ResourceLookup.AesFactory.GetString2(5652)] != null && entry[ResourceLookup.AesFactory.GetString2(5652)].ToString() == adapterKey && entry[ResourceLookup.AesFactory.GetString2(4856)] != null)
						{
							object value = entry[ResourceLookup.AesFactory.GetString2(4856)];
							// An empty value or one starting with character code 31 ends the scan
							// for this adapter key only, and the next key is then tried.
							if (value == null || value.ToString() == string.Empty || value.ToString()[0] == Convert.ToChar(31))
							{
								break;
							}
							listUtils = value.ToString().Trim();
							return listUtils;
						}
					}
				}
			}
			catch
			{
				listUtils = "";
			}
			return "";
		}

		/// <summary>
		/// A plain membership test on collectionUtils.
		/// </summary>
		internal static bool HasLicensedKey(string code)
		{
			if (collectionUtils.Contains(code))
			{
				return true;
			}
			return false;
		}
	}
}
