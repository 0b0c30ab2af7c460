/*
 * Builds machine identifier strings for licensing from network adapters, processor and system
 * records, and display and monitor records, read through WmiSearcher queries, the NetworkInterface
 * API and a native adapter call. Each Get method runs its lookup once, guarded by a static flag,
 * and keeps the result in a static field, so later calls return that cached value. Exceptions are
 * caught, so failed lookups end as empty strings or leave a field unset. The Preferred methods run
 * the base lookup and then pick between its two cached results. GetMacAddress and GetMonitorId
 * also fill key sets from hashed identifiers, which ContainsAdapterKey and ContainsMonitorKey
 * test.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using StringDecoder = StringProtection.StringDecoder;

namespace Licensing
{
	internal partial class MachineLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Used when GetMacAddress finds no matching adapter. It tries GetAdapterAddress first and,
		/// if that returns an empty string, takes the first searcher result whose first property
		/// lowercases to the decoded value and whose second property is non-empty. That value is
		/// uppercased and the decoded substring is removed. The result is cached in m_BaseDic under
		/// the m_InterceptorDic flag.
		/// </summary>
		private static string GetFallbackMacAddress()
		{
			if (!m_InterceptorDic)
			{
				try
				{
					string text = MachineLicenseProvider.GetAdapterAddress();
					if (text.Length == 0)
					{
						text = string.Empty;
						MachineLicenseProvider.WmiSearcher searcher = new MachineLicenseProvider.WmiSearcher(StringDecoder.Decode(2666));
						foreach (MachineLicenseProvider.WmiObject item in searcher.Get())
						{
							// Once a value has been found, the rest of the results are skipped.
							if (text != string.Empty)
							{
								break;
							}
							try
							{
								if (item[StringDecoder.Decode(2736)] != null && item[StringDecoder.Decode(2736)].ToString().ToLower() == StringDecoder.Decode(2758) && item[StringDecoder.Decode(2770)] != null && item[StringDecoder.Decode(2770)].ToString().Length > 0)
								{
									text = item[StringDecoder.Decode(2770)].ToString().ToUpper();
									text = text.Replace(StringDecoder.Decode(2456), "");
								}
							}
							catch
							{
							}
						}
					}
					// If an exception reaches the outer catch, m_BaseDic is not assigned here, but
					// the flag below is still set, so the lookup is not tried again.
					m_BaseDic = text;
				}
				catch
				{
				}
				m_InterceptorDic = true;
			}
			if (m_BaseDic == string.Empty)
			{
				m_BaseDic = "";
			}
			return m_BaseDic;
		}

		/// <summary>
		/// Checks against keys that GetMacAddress adds to m_StateDic, so this returns false for
		/// every key until GetMacAddress has run.
		/// </summary>
		internal static bool ContainsAdapterKey(string key)
		{
			if (m_StateDic.Contains(key))
			{
				return true;
			}
			return false;
		}

		private uint m_ListenerDic = 1u;

		public MachineLicenseProvider()
		{
		}

		/// <summary>
		/// Picks one wired adapter address and caches it in consumerDic. First it collects
		/// addresses from searcher results that pass a property filter. Then, among Ethernet-type
		/// interfaces that support IPv4, it keeps the address found in that list with the lowest
		/// IPv4 interface index. The chosen address is split into two-character pairs joined by a
		/// decoded separator. If nothing matches or an exception occurs, GetFallbackMacAddress
		/// supplies the value.
		/// </summary>
		private static string GetMacAddress()
		{
			if (!_MethodDic)
			{
				try
				{
					List<string> list = new List<string>();
					MachineLicenseProvider.WmiSearcher searcher = new MachineLicenseProvider.WmiSearcher(StringDecoder.Decode(2794), StringDecoder.Decode(2838), StringDecoder.Decode(2886));
					string text;
					int num;
					string text2;
					foreach (MachineLicenseProvider.WmiObject item in searcher.Get())
					{
						if (item[StringDecoder.Decode(3002)] != null && item[StringDecoder.Decode(3002)].ToString().Contains(StringDecoder.Decode(3028)) && item[StringDecoder.Decode(3040)] != null)
						{
							// The decoded substring is removed so these entries can match the
							// plain hex form that PhysicalAddress.ToString returns in the
							// list.Contains check below.
							string text3 = item[StringDecoder.Decode(3040)].ToString().Replace(StringDecoder.Decode(2456), "");
							list.Add(text3);
						}
					}
					text = "";
					num = int.MaxValue;
					text2 = "";
					foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
					{
						if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet || networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx || networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
						{
							if (networkInterface.Supports(NetworkInterfaceComponent.IPv4))
							{
								string address = networkInterface.GetPhysicalAddress().ToString();
								try
								{
									if (address != null && address.Length > 0)
									{
										// For every qualifying interface, not just the chosen one,
										// the address is reformatted. For example, "001A2B3C4D5E"
										// (length 12) gives six pairs, "00" through "5E", joined
										// by the separator. The hash of that string then adds one
										// key to m_StateDic.
										text2 = "";
										if (address.Length > 0)
										{
											for (int i = 0; i < address.Length / 2; i++)
											{
												if (i > 0)
												{
													text2 += StringDecoder.Decode(104);
												}
												text2 += address.Substring(i * 2, 2);
											}
											byte[] array = StringDecoder.ComputeHash(Encoding.Unicode.GetBytes(text2));
											// The key is bytes 3 and 11 of the hash, each
											// formatted with the decoded format string and
											// concatenated. The catch below also absorbs any
											// exception from the Add.
											string key = array[3].ToString(StringDecoder.Decode(2074));
											key += array[11].ToString(StringDecoder.Decode(2074));
											m_StateDic.Add(key, key);
										}
									}
								}
								catch
								{
								}
								if (list.Contains(address))
								{
									IPv4InterfaceProperties iPv4Properties = networkInterface.GetIPProperties().GetIPv4Properties();
									// A strictly smaller index is needed to replace the current
									// choice, so when two interfaces share an index, the first one
									// enumerated stays.
									if (iPv4Properties != null && iPv4Properties.Index < num)
									{
										num = iPv4Properties.Index;
										text = address;
									}
								}
							}
						}
					}
					// text2 is reused here, so the chosen address is reformatted into pairs in the
					// same way as the hashed addresses above.
					text2 = "";
					if (text.Length > 0)
					{
						for (int j = 0; j < text.Length / 2; j++)
						{
							if (j > 0)
							{
								text2 += StringDecoder.Decode(104);
							}
							text2 += text.Substring(j * 2, 2);
						}
						consumerDic = text2;
					}
					else
					{
						consumerDic = GetFallbackMacAddress();
					}
				}
				catch
				{
					consumerDic = GetFallbackMacAddress();
				}
				_MethodDic = true;
				if (consumerDic == string.Empty)
				{
					consumerDic = "";
				}
			}
			return consumerDic;
		}

		/// <summary>
		/// Returns the property value from the first item whose lookup and ToString succeed, even
		/// if that value is empty. A null property makes ToString throw, and the inner catch then
		/// moves on to the next item. An empty collection or a failing enumeration gives "".
		/// </summary>
		internal static string GetFirstValue(MachineLicenseProvider.WmiObjectCollection objects, string propertyName)
		{
			string result = "";
			try
			{
				foreach (MachineLicenseProvider.WmiObject item in objects)
				{
					if (result == "")
					{
						try
						{
							result = item[propertyName].ToString();
							break;
						}
						catch
						{
							result = "";
						}
					}
				}
			}
			catch
			{
				result = "";
			}
			return result;
		}

		/// <summary>
		/// Looks for the property name with a decoded suffix appended and takes the first item
		/// where that suffixed value is non-null. If this gives null or "", it scans again for the
		/// plain property name, with the same first-success rule as GetFirstValue.
		/// </summary>
		internal static string GetIndexedValue(MachineLicenseProvider.WmiObjectCollection objects, string propertyName)
		{
			string result = "";
			string strIndexName = propertyName + StringDecoder.Decode(3064);
			try
			{
				foreach (MachineLicenseProvider.WmiObject item in objects)
				{
					if (result == "")
					{
						try
						{
							if (item[strIndexName] != null)
							{
								result = item[strIndexName].ToString();
								break;
							}
						}
						catch
						{
							result = "";
						}
					}
				}
			}
			catch
			{
				result = "";
			}
			// An indexed value that converts to "" also falls through to the plain-name scan.
			if (!string.IsNullOrEmpty(result))
			{
				return result;
			}
			try
			{
				foreach (MachineLicenseProvider.WmiObject item2 in objects)
				{
					if (result == "")
					{
						try
						{
							result = item2[propertyName].ToString();
							break;
						}
						catch
						{
							result = "";
						}
					}
				}
			}
			catch
			{
				result = "";
			}
			return result;
		}

		internal static MachineLicenseProvider.WmiObjectCollection Query(string query)
		{
			MachineLicenseProvider.WmiSearcher searcher = new MachineLicenseProvider.WmiSearcher(query);
			return searcher.Get();
		}

		/// <summary>
		/// Runs one query and concatenates four properties two ways: first values into _ProcessDic
		/// and indexed values into m_DatabaseDic. The flag is set before the query, so a failing
		/// query is not retried and the catch clears only _ProcessDic.
		/// </summary>
		private static string GetProcessorId()
		{
			if (!readerDic)
			{
				try
				{
					readerDic = true;
					MachineLicenseProvider.WmiObjectCollection objects = MachineLicenseProvider.Query(StringDecoder.Decode(3078));
					_ProcessDic = MachineLicenseProvider.GetFirstValue(objects, StringDecoder.Decode(2610)) + MachineLicenseProvider.GetFirstValue(objects, StringDecoder.Decode(3102)) + MachineLicenseProvider.GetFirstValue(objects, StringDecoder.Decode(3140)) + MachineLicenseProvider.GetFirstValue(objects, StringDecoder.Decode(3166));
					m_DatabaseDic = MachineLicenseProvider.GetIndexedValue(objects, StringDecoder.Decode(2610)) + MachineLicenseProvider.GetIndexedValue(objects, StringDecoder.Decode(3102)) + MachineLicenseProvider.GetIndexedValue(objects, StringDecoder.Decode(3140)) + MachineLicenseProvider.GetIndexedValue(objects, StringDecoder.Decode(3166));
				}
				catch
				{
					_ProcessDic = "";
				}
			}
			return _ProcessDic;
		}

		/// <summary>
		/// Calls GetProcessorId only to make sure both fields are filled. It then prefers the
		/// indexed string and falls back to the first-value string when the indexed one is empty.
		/// </summary>
		private static string GetPreferredProcessorId()
		{
			MachineLicenseProvider.GetProcessorId();
			if (string.IsNullOrEmpty(m_DatabaseDic))
			{
				return _ProcessDic;
			}
			return m_DatabaseDic;
		}

		/// <summary>
		/// Same pattern as GetProcessorId with a single property: the first value goes to
		/// _ClientDic and the indexed value to _PageDic. The flag is set before the query runs.
		/// </summary>
		private static string GetSystemSerial()
		{
			if (!stubDic)
			{
				try
				{
					stubDic = true;
					MachineLicenseProvider.WmiObjectCollection objects = MachineLicenseProvider.Query(StringDecoder.Decode(3184));
					_ClientDic = MachineLicenseProvider.GetFirstValue(objects, StringDecoder.Decode(2638));
					_PageDic = MachineLicenseProvider.GetIndexedValue(objects, StringDecoder.Decode(2638));
				}
				catch
				{
					_ClientDic = "";
				}
			}
			return _ClientDic;
		}

		/// <summary>
		/// Prefers _PageDic and returns _ClientDic when _PageDic is null or empty.
		/// </summary>
		private static string GetPreferredSystemSerial()
		{
			MachineLicenseProvider.GetSystemSerial();
			if (string.IsNullOrEmpty(_PageDic))
			{
				return _ClientDic;
			}
			return _PageDic;
		}

		/// <summary>
		/// Collects display ids that pass the property filter, then for each id searches the
		/// monitor results for a record with a matching id and a serial property. The first usable
		/// serial is trimmed, cached and returned.
		/// </summary>
		private static string GetMonitorSerial()
		{
			if (m_MessageDic)
			{
				return _WatcherDic;
			}
			m_MessageDic = true;
			_WatcherDic = "";
			try
			{
				ArrayList arrayList = new ArrayList();
				MachineLicenseProvider.WmiSearcher searcher = new MachineLicenseProvider.WmiSearcher(StringDecoder.Decode(3230));
				foreach (MachineLicenseProvider.WmiObject item in searcher.Get())
				{
					if (item[StringDecoder.Decode(3292)] != null && item[StringDecoder.Decode(3312)] != null && item[StringDecoder.Decode(3312)].ToString() != StringDecoder.Decode(3342) && item[StringDecoder.Decode(3312)].ToString() != StringDecoder.Decode(3352))
					{
						arrayList.Add(item[StringDecoder.Decode(3292)].ToString());
					}
				}
				MachineLicenseProvider.WmiSearcher searcher2 = new MachineLicenseProvider.WmiSearcher(StringDecoder.Decode(3364));
				MachineLicenseProvider.WmiObjectCollection monitors = searcher2.Get();
				foreach (string item2 in arrayList)
				{
					foreach (MachineLicenseProvider.WmiObject item3 in monitors)
					{
						if (item3[StringDecoder.Decode(3434)] != null && item3[StringDecoder.Decode(3434)].ToString() == item2 && item3[StringDecoder.Decode(2638)] != null)
						{
							object obj = item3[StringDecoder.Decode(2638)];
							// An empty value, or one starting with character code 31, ends the
							// search for this id only, and the outer loop moves on to the next id.
							if (obj == null || obj.ToString() == string.Empty || obj.ToString()[0] == Convert.ToChar(31))
							{
								break;
							}
							_WatcherDic = obj.ToString().Trim();
							return _WatcherDic;
						}
					}
				}
			}
			catch
			{
				_WatcherDic = "";
			}
			// Reached when no serial was found. The cached _WatcherDic stays "", so a later call
			// also gets "".
			return "";
		}

		/// <summary>
		/// Tests keys that GetMonitorId adds to _ParserDic, so this returns false until
		/// GetMonitorId has run.
		/// </summary>
		internal static bool ContainsMonitorKey(string key)
		{
			if (_ParserDic.Contains(key))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Makes two passes over the same display and monitor results, each reading a different set
		/// of properties. Each pass maps a display id to its trimmed serial and marks a display as
		/// non-preferred when its type property equals the decoded value or contains either decoded
		/// marker. Every matched serial adds a hash key to _ParserDic. The first matched preferred
		/// serial becomes m_DispatcherDic in pass one and printerDic in pass two.
		/// </summary>
		private static string GetMonitorId()
		{
			if (_CodeDic)
			{
				return m_DispatcherDic;
			}
			_CodeDic = true;
			m_DispatcherDic = "";
			bool flag = false;
			bool flag2 = false;
			try
			{
				MachineLicenseProvider.WmiSearcher searcher = new MachineLicenseProvider.WmiSearcher(StringDecoder.Decode(3230));
				MachineLicenseProvider.WmiObjectCollection displays = searcher.Get();
				MachineLicenseProvider.WmiSearcher searcher2 = new MachineLicenseProvider.WmiSearcher(StringDecoder.Decode(3364));
				MachineLicenseProvider.WmiObjectCollection monitors = searcher2.Get();
				ArrayList arrayList = new ArrayList();
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				Hashtable hashtable = new Hashtable();
				foreach (MachineLicenseProvider.WmiObject item in displays)
				{
					if (item[StringDecoder.Decode(3292)] != null && item[StringDecoder.Decode(3312)] != null && item[StringDecoder.Decode(3312)].ToString() != StringDecoder.Decode(3342) && item[StringDecoder.Decode(3312)].ToString() != StringDecoder.Decode(3352))
					{
						// Starts as preferred and is cleared by the checks below.
						bool flag3 = true;
						if (item[StringDecoder.Decode(3444)] != null && item[StringDecoder.Decode(3444)].ToString() == StringDecoder.Decode(3466))
						{
							flag3 = false;
						}
						if (flag3 && item[StringDecoder.Decode(3444)] != null)
						{
							string text = item[StringDecoder.Decode(3444)].ToString().ToUpper();
							if (text.IndexOf(StringDecoder.Decode(3500)) >= 0 || text.IndexOf(StringDecoder.Decode(3524)) >= 0)
							{
								flag3 = false;
							}
						}
						arrayList.Add(item[StringDecoder.Decode(3292)].ToString());
						if (item[StringDecoder.Decode(2638)] != null && item[StringDecoder.Decode(2638)].ToString().Trim().Length > 0)
						{
							dictionary[item[StringDecoder.Decode(3292)].ToString()] = item[StringDecoder.Decode(2638)].ToString().Trim();
							if (!flag3)
							{
								// Hashtable.Add throws on an id that is already present. The outer
								// catch then ends both passes with whatever has been found so far.
								hashtable.Add(item[StringDecoder.Decode(3292)].ToString(), item[StringDecoder.Decode(3292)].ToString());
							}
						}
					}
				}
				foreach (string item2 in arrayList)
				{
					foreach (MachineLicenseProvider.WmiObject item3 in monitors)
					{
						if (item3[StringDecoder.Decode(3434)] == null)
						{
							continue;
						}
						string text2 = item3[StringDecoder.Decode(3434)].ToString();
						if (!(text2 == item2) || !dictionary.ContainsKey(text2))
						{
							continue;
						}
						// Builds the key the same way as GetMacAddress: bytes 3 and 11 of the
						// hash, each formatted with the decoded format string. The ContainsKey
						// check below adds each distinct key only once.
						byte[] array = StringDecoder.ComputeHash(Encoding.Unicode.GetBytes(dictionary[text2]));
						string key = array[3].ToString(StringDecoder.Decode(2074));
						key += array[11].ToString(StringDecoder.Decode(2074));
						if (!_ParserDic.ContainsKey(key))
						{
							_ParserDic.Add(key, key);
						}
						// Non-preferred displays are skipped here, so m_DispatcherDic stays ""
						// when every matched display is non-preferred.
						if (!flag && !hashtable.ContainsKey(text2))
						{
							flag = true;
							m_DispatcherDic = dictionary[text2];
						}
					}
				}
				ArrayList arrayList2 = new ArrayList();
				Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
				Hashtable hashtable2 = new Hashtable();
				foreach (MachineLicenseProvider.WmiObject item4 in displays)
				{
					if (item4[StringDecoder.Decode(3546)] == null || item4[StringDecoder.Decode(3576)] == null || !(item4[StringDecoder.Decode(3576)].ToString() != StringDecoder.Decode(3342)) || !(item4[StringDecoder.Decode(3576)].ToString() != StringDecoder.Decode(3352)))
					{
						continue;
					}
					bool flag4 = true;
					if (item4[StringDecoder.Decode(3616)] != null && item4[StringDecoder.Decode(3616)].ToString() == StringDecoder.Decode(3466))
					{
						flag4 = false;
					}
					if (flag4 && item4[StringDecoder.Decode(3616)] != null)
					{
						string text3 = item4[StringDecoder.Decode(3616)].ToString().ToUpper();
						if (text3.IndexOf(StringDecoder.Decode(3500)) >= 0 || text3.IndexOf(StringDecoder.Decode(3524)) >= 0)
						{
							flag4 = false;
						}
					}
					arrayList2.Add(item4[StringDecoder.Decode(3546)].ToString());
					if (item4[StringDecoder.Decode(3648)] != null && item4[StringDecoder.Decode(3648)].ToString().Trim().Length > 0)
					{
						dictionary2[item4[StringDecoder.Decode(3546)].ToString()] = item4[StringDecoder.Decode(3648)].ToString().Trim();
						if (!flag4)
						{
							hashtable2.Add(item4[StringDecoder.Decode(3546)].ToString(), item4[StringDecoder.Decode(3546)].ToString());
						}
					}
				}
				foreach (string item5 in arrayList2)
				{
					foreach (MachineLicenseProvider.WmiObject item6 in monitors)
					{
						if (item6[StringDecoder.Decode(3686)] == null)
						{
							continue;
						}
						string text4 = item6[StringDecoder.Decode(3686)].ToString();
						if (!(text4 == item5) || !dictionary2.ContainsKey(text4))
						{
							continue;
						}
						byte[] array2 = StringDecoder.ComputeHash(Encoding.Unicode.GetBytes(dictionary2[text4]));
						string key2 = array2[3].ToString(StringDecoder.Decode(2074));
						key2 += array2[11].ToString(StringDecoder.Decode(2074));
						if (!_ParserDic.ContainsKey(key2))
						{
							_ParserDic.Add(key2, key2);
						}
						if (!flag2 && !hashtable2.ContainsKey(text4))
						{
							flag2 = true;
							printerDic = dictionary2[text4];
						}
					}
				}
			}
			catch
			{
			}
			// Only the first-pass result decides the return value; printerDic is read through
			// GetPreferredMonitorId.
			if (flag)
			{
				return m_DispatcherDic;
			}
			return "";
		}

		/// <summary>
		/// Prefers the second-pass printerDic and falls back to m_DispatcherDic when it is empty.
		/// </summary>
		private static string GetPreferredMonitorId()
		{
			MachineLicenseProvider.GetMonitorId();
			if (string.IsNullOrEmpty(printerDic))
			{
				return m_DispatcherDic;
			}
			return printerDic;
		}

		/// <summary>
		/// Takes the first display record whose property value does not contain the decoded marker
		/// and whose status property is neither excluded value. The result is cached in attrDic.
		/// </summary>
		private static string GetDisplayDeviceName()
		{
			if (!invocationDic)
			{
				invocationDic = true;
				try
				{
					string text = string.Empty;
					MachineLicenseProvider.WmiSearcher searcher = new MachineLicenseProvider.WmiSearcher(StringDecoder.Decode(3230));
					foreach (MachineLicenseProvider.WmiObject item in searcher.Get())
					{
						try
						{
							if (!(text == string.Empty) || item.Properties[StringDecoder.Decode(3706)] == null || item.Properties[StringDecoder.Decode(3706)].GetValue() == null)
							{
								continue;
							}
							text = item.Properties[StringDecoder.Decode(3706)].GetValue().ToString();
							if (text.Length > 0 && text.IndexOf(StringDecoder.Decode(3732)) >= 0)
							{
								text = "";
							}
							if (item.Properties[StringDecoder.Decode(3312)] != null && item.Properties[StringDecoder.Decode(3312)].GetValue() != null)
							{
								if (item.Properties[StringDecoder.Decode(3312)].GetValue().ToString() == StringDecoder.Decode(3342))
								{
									text = "";
								}
								if (item.Properties[StringDecoder.Decode(3312)].GetValue().ToString() == StringDecoder.Decode(3352))
								{
									text = "";
								}
							}
							// A rejected value is reset here so the next record is tried; a kept
							// value ends the loop.
							if (text.Length == 0)
							{
								text = string.Empty;
							}
							else
							{
								break;
							}
						}
						catch
						{
						}
					}
					if (text == string.Empty)
					{
						text = "";
					}
					attrDic = text;
					if (attrDic.Length > 0)
					{
						// Only the last backslash-separated segment is kept. For example, "A\B\C"
						// gives "C", and a value with no backslash is kept whole.
						string[] array = attrDic.Split('\\');
						attrDic = array[array.Length - 1];
					}
				}
				catch
				{
					attrDic = "";
				}
			}
			return attrDic;
		}

		/// <summary>
		/// Allocates a buffer the size of AdapterInfo and calls the native method with it. When
		/// that call returns 111, the buffer is resized to the size written back into pointer and
		/// the call is repeated. A return of 0 reads the first AdapterInfo and formats its first
		/// _IdentifierFacade bytes of _TestsFacade as concatenated hex-style pairs.
		/// </summary>
		internal static string GetAdapterAddress()
		{
			string text = string.Empty;
			try
			{
				long pointer = Marshal.SizeOf(typeof(MachineLicenseProvider.AdapterInfo));
				IntPtr intPtr = Marshal.AllocHGlobal(new IntPtr(pointer));
				int adaptersInfo = MachineLicenseProvider.Gr0GRAQlg0(intPtr, ref pointer);
				// The native call may update pointer, so the retry uses that value rather than the
				// original struct size.
				if (adaptersInfo == 111)
				{
					intPtr = Marshal.ReAllocHGlobal(intPtr, new IntPtr(pointer));
					adaptersInfo = MachineLicenseProvider.Gr0GRAQlg0(intPtr, ref pointer);
				}
				if (adaptersInfo == 0)
				{
					MachineLicenseProvider.AdapterInfo adapterInfo = (MachineLicenseProvider.AdapterInfo)Marshal.PtrToStructure(intPtr, typeof(MachineLicenseProvider.AdapterInfo));
					for (int i = 0; i < adapterInfo._IdentifierFacade; i++)
					{
						text += adapterInfo._TestsFacade[i].ToString(StringDecoder.Decode(2074));
					}
					// The buffer is freed on both the success and the non-zero paths, but an
					// exception thrown before these lines skips the free.
					Marshal.FreeHGlobal(intPtr);
				}
				else
				{
					Marshal.FreeHGlobal(intPtr);
				}
			}
			catch
			{
			}
			if (text == string.Empty)
			{
				text = "";
			}
			return text;
		}

		internal partial class LicenseSession : IDisposable
		{
			private string m_PoolDic;

			private int m_ExceptionDic;

			private MachineLicenseProvider.LicenseOwner m_PublisherDic;

			private EventHandler<MachineLicenseProvider.LicenseEventArgs> _ConnectionDic;

			private bool m_CollectionDic = false;
		}
	}
}
