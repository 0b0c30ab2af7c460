using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;

namespace LicenseCache
{
	/// <summary>
	/// 激活类
	/// </summary>
	internal partial class LicenseManager2 : LicenseProvider
	{
		private uint rulesGetter = 1u;

		public LicenseManager2()
		{
		}

		/// <summary>
		/// 激活码网卡信息方法
		/// </summary>
		/// <returns></returns>
		static string GetMacAddress()
		{
			// The result is computed once per process. The flag is set even after a failure, so a
			// fallback value is never retried.
			if (_ImporterGetter == false)
			{
				try
				{
					//获取所有虚拟网卡mac地址
					List<string> liststr = new List<string>();
					var drive = new WmiQuery(Helpers.AssemblyHelpers.GetString(2336), Helpers.AssemblyHelpers.GetString(2380), Helpers.AssemblyHelpers.GetString(2428));
					foreach (var item in drive.GetResults())
					{
						if (item[Helpers.AssemblyHelpers.GetString(2544)] != null && item[Helpers.AssemblyHelpers.GetString(2544)].ToString().Contains(Helpers.AssemblyHelpers.GetString(2570)) && item[Helpers.AssemblyHelpers.GetString(2582)] != null)
						{
							// Each matching WMI value is stored with the separator removed, so it
							// can later be compared with the unseparated string from
							// PhysicalAddress.ToString().
							string macAddress = item[Helpers.AssemblyHelpers.GetString(2582)].ToString().Replace(Helpers.AssemblyHelpers.GetString(2034), "");
							liststr.Add(macAddress);
						}
					}

					string macThis = "";
					int metricVb = int.MaxValue;
					string macTemp = "";
					foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
					{
						if (n.NetworkInterfaceType == NetworkInterfaceType.Ethernet || n.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx || n.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
						{
							if (n.Supports(NetworkInterfaceComponent.IPv4))
							{
								string macAddress = n.GetPhysicalAddress().ToString();

								try
								{
									if (macAddress != null && macAddress.Length > 0)
									{
										macTemp = "";
										if (macAddress.Length > 0)
										{
											// Rebuilds the address as byte pairs with a separator
											// between them, e.g. "001A2B3C4D5E" becomes six
											// two-character groups. An odd trailing character is
											// dropped.
											for (int i = 0; i < macAddress.Length / 2; i++)
											{
												if (i > 0)
												{
													macTemp = macTemp + Helpers.AssemblyHelpers.GetString(104);
												}
												macTemp = macTemp + macAddress.Substring(i * 2, 2);
											}
											byte[] macByte = Helpers.AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(macTemp));
											string mbyte = macByte[3].ToString(Helpers.AssemblyHelpers.GetString(1786));
											mbyte += macByte[11].ToString(Helpers.AssemblyHelpers.GetString(1786));

											// Every Ethernet adapter with IPv4 contributes a key:
											// hash bytes 3 and 11 as formatted text. A repeated
											// key makes Add throw, and the empty catch below
											// swallows it, so duplicates are skipped.
											consumerGetter.Add(mbyte, mbyte);
										}
									}
								}
								catch
								{
								}

								// Only adapters also reported by the WMI query are candidates.
								// Among them, the one with the lowest IPv4 interface Index wins,
								// and the first one found wins a tie.
								if (liststr.Contains(macAddress))
								{
									IPv4InterfaceProperties p = n.GetIPProperties().GetIPv4Properties();
									if (p != null && p.Index < metricVb)
									{
										metricVb = p.Index;
										macThis = macAddress;
									}
								}
							}
							
						}
					}

					//返回结果
					macTemp = "";
					// An empty macThis means no adapter passed both filters, so the fallback
					// address is used instead.
					if (macThis.Length > 0)
					{
						for (int i = 0; i < macThis.Length / 2; i++)
						{
							if (i > 0)
							{
								macTemp = macTemp + Helpers.AssemblyHelpers.GetString(104);
							}
							macTemp = macTemp + macThis.Substring(i * 2, 2);
						}

						_DatabaseGetter = macTemp;
					}
					else
					{
						_DatabaseGetter = GetFallbackAddress();
					}
				}
				catch
				{
					_DatabaseGetter = GetFallbackAddress();
				}
				// The flag is set after the value is assigned, so a later call never sees the flag
				// set with no value stored.
				_ImporterGetter = true;
				if (_DatabaseGetter == string.Empty)
				{
					_DatabaseGetter = "";
				}
			}
			return _DatabaseGetter;
		}

		/// <summary>
		/// 激活码硬件信息方法
		/// </summary>
		/// <param name="readI"></param>
		/// <param name="writeI"></param>
		/// <returns></returns>
		internal static string QueryFirstValue(string readI, string writeI)
		{
			string formatter = "";

			try
			{
				// Any failure of the query itself yields "" rather than an exception.
				var drive = new WmiQuery(readI);
				foreach (var item in drive.GetResults())
				{
					// Keeps the first row whose property is non-null. A null property makes
					// ToString throw, the catch resets the value, and the loop moves on to the
					// next row.
					if (formatter == "")
					{
						try
						{
							formatter = item[writeI].ToString();
							break;
						}
						catch
						{
							formatter = "";
						}
					}
				}
			}
			catch
			{
				formatter = "";
			}

			return formatter;
		}

		/// <summary>
		/// 激活码硬件信息方法
		/// </summary>
		/// <param name="tempb"></param>
		/// <param name="writeI"></param>
		/// <returns></returns>
		internal static string GetFirstValue(WmiResultCollection tempb, string writeI)
		{
			string formatter = "";

			try
			{
				// Same rule as QueryFirstValue, but over results already fetched, so one query can
				// serve several properties.
				foreach (WmiResult item in tempb)
				{
					if (formatter == "")
					{
						try
						{
							formatter = item[writeI].ToString();
							break;
						}
						catch
						{
							formatter = "";
						}
					}
				}
			}
			catch
			{
				formatter = "";
			}

			return formatter;
		}

		internal static WmiResultCollection Query(string readI)
		{
			var drive = new WmiQuery(readI);
			return drive.GetResults();
		}

		static string GetOperatingSystemInfo()
		{
			if (m_MerchantGetter == false)
			{
				try
				{
					// The flag is set before querying, so a failed query is cached as "" and never
					// repeated.
					m_MerchantGetter = true;
					WmiResultCollection tempb = Query(Helpers.AssemblyHelpers.GetString(2606));
					// The four values are concatenated without separators. An empty property
					// simply contributes nothing.
					_AuthenticationGetter = GetFirstValue(tempb, Helpers.AssemblyHelpers.GetString(2152)) +
						GetFirstValue(tempb, Helpers.AssemblyHelpers.GetString(2630)) +
						GetFirstValue(tempb, Helpers.AssemblyHelpers.GetString(2668)) +
						GetFirstValue(tempb, Helpers.AssemblyHelpers.GetString(2694));
				}
				catch
				{
					_AuthenticationGetter = "";
				}
			}
			return _AuthenticationGetter;
		}

		static string GetDomainInfo()
		{
			if (regGetter == false)
			{
				try
				{
					// Caches on first call. A failure leaves "" for the rest of the process.
					regGetter = true;
					_BroadcasterGetter = QueryFirstValue(Helpers.AssemblyHelpers.GetString(2712), Helpers.AssemblyHelpers.GetString(2180));
				}
				catch
				{
					_BroadcasterGetter = "";
				}
			}
			return _BroadcasterGetter;
		}

		static string GetServiceValue()
		{
			if (m_MappingGetter == true)
			{
				return _ContextGetter;
			}
			// Cached from the first call onward, including when nothing is found.
			m_MappingGetter = true;
			_ContextGetter = "";

			try
			{
				ArrayList tempb = new ArrayList();
				var search = new WmiQuery(Helpers.AssemblyHelpers.GetString(2758));
				foreach (var item in search.GetResults())
				{
					if (item[Helpers.AssemblyHelpers.GetString(2820)] != null && item[Helpers.AssemblyHelpers.GetString(2840)] != null)
					{
						if (item[Helpers.AssemblyHelpers.GetString(2840)].ToString() != Helpers.AssemblyHelpers.GetString(2870) && item[Helpers.AssemblyHelpers.GetString(2840)].ToString() != Helpers.AssemblyHelpers.GetString(2880))
						{
							tempb.Add(item[Helpers.AssemblyHelpers.GetString(2820)].ToString());
						}
					}
				}

				var system = new WmiQuery(Helpers.AssemblyHelpers.GetString(2892));
				WmiResultCollection collection = system.GetResults();
				foreach (string s in tempb)
				{
					foreach (WmiResult item in collection)
					{
						if (item[Helpers.AssemblyHelpers.GetString(2962)] != null && item[Helpers.AssemblyHelpers.GetString(2962)].ToString() == s)
						{
							if (item[Helpers.AssemblyHelpers.GetString(2180)] != null)
							{
								object str = item[Helpers.AssemblyHelpers.GetString(2180)];
								// An empty value, or one starting with character 31, stops the
								// search for this entry only. The outer loop then continues with
								// the next collected name.
								if (str == null || str.ToString() == string.Empty || str.ToString()[0] == Convert.ToChar(31))
								{
									break;
								}
								// The first usable value is returned at once, and the stored value
								// is updated too.
								_ContextGetter = str.ToString().Trim();
								return _ContextGetter;
							}
						}
					}
				}
			}
			catch
			{
				_ContextGetter = "";
			}

			return "";
		}

		/// <summary>
		/// Only meaningful after GetServiceProcessId has run, since that method is what fills
		/// _WorkerGetter.
		/// </summary>
		internal static bool IsRegisteredHash(string macValue)
		{
			if (_WorkerGetter.Contains(macValue) == true)
			{
				return true;
			}
			return false;
		}

		static string GetServiceProcessId()
		{
			if (statusGetter == true)
			{
				return m_AttributeGetter;
			}

			// Runs once. Later calls return the stored value, which is "" if no candidate was
			// found.
			statusGetter = true;
			m_AttributeGetter = "";

			bool fzm = false;
			try
			{
				ArrayList tempb = new ArrayList();
				Dictionary<string, string> tempdb = new Dictionary<string, string>();
				var search = new WmiQuery(Helpers.AssemblyHelpers.GetString(2758));
				Hashtable hash = new Hashtable();
				foreach (var item in search.GetResults())
				{
					if (item[Helpers.AssemblyHelpers.GetString(2820)] != null && item[Helpers.AssemblyHelpers.GetString(2840)] != null)
					{
						if (item[Helpers.AssemblyHelpers.GetString(2840)].ToString() != Helpers.AssemblyHelpers.GetString(2870) && item[Helpers.AssemblyHelpers.GetString(2840)].ToString() != Helpers.AssemblyHelpers.GetString(2880))
						{
							bool isstev = true;
							if (item[Helpers.AssemblyHelpers.GetString(2972)] != null && item[Helpers.AssemblyHelpers.GetString(2972)].ToString() == Helpers.AssemblyHelpers.GetString(2994))
							{
								isstev = false;
							}
							if (isstev == true && item[Helpers.AssemblyHelpers.GetString(2972)] != null)
							{
								string pathvs = item[Helpers.AssemblyHelpers.GetString(2972)].ToString().ToUpper();
								if (pathvs.IndexOf(Helpers.AssemblyHelpers.GetString(3028)) >= 0 || pathvs.IndexOf(Helpers.AssemblyHelpers.GetString(3052)) >= 0)
								{
									isstev = false;
								}
							}

							tempb.Add(item[Helpers.AssemblyHelpers.GetString(2820)].ToString());
							if (item[Helpers.AssemblyHelpers.GetString(2180)] != null && item[Helpers.AssemblyHelpers.GetString(2180)].ToString().Trim().Length > 0)
							{
								tempdb[item[Helpers.AssemblyHelpers.GetString(2820)].ToString()] = item[Helpers.AssemblyHelpers.GetString(2180)].ToString().Trim();

								if (isstev == false)
								{
									// Hashtable.Add throws on a duplicate key. Because the catch
									// is outside the loop, that would abort the whole scan and
									// leave the result at "".
									hash.Add(item[Helpers.AssemblyHelpers.GetString(2820)].ToString(), item[Helpers.AssemblyHelpers.GetString(2820)].ToString());
								}
							}

						}
					}
				}

				var system = new WmiQuery(Helpers.AssemblyHelpers.GetString(2892));
				WmiResultCollection collection = system.GetResults();
				foreach (string s in tempb)
				{
					foreach (WmiResult item in collection)
					{
						if (item[Helpers.AssemblyHelpers.GetString(2962)] != null)
						{
							string itemm = item[Helpers.AssemblyHelpers.GetString(2962)].ToString();
							if (itemm == s && tempdb.ContainsKey(itemm) == true)
							{
								byte[] macByte = Helpers.AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(tempdb[itemm]));
								string min = macByte[3].ToString(Helpers.AssemblyHelpers.GetString(1786));
								min += macByte[11].ToString(Helpers.AssemblyHelpers.GetString(1786));

								// Registers a two-byte hash key (bytes 3 and 11) for every matched
								// entry. A repeated key throws, which is swallowed by the outer
								// catch and ends the scan.
								_WorkerGetter.Add(min, min);

								// Returns the first matched entry that was not excluded by the
								// path checks above. Excluded entries still register their hash
								// key.
								if (fzm == false && hash.ContainsKey(itemm) == false)
								{
									fzm = true;
									m_AttributeGetter = tempdb[itemm];
								}
							}
						}
					}
				}
			}
			catch
			{
			}

			if (fzm == true)
			{
				return m_AttributeGetter;
			}
			return "";
		}

		static string GetServiceAccountName()
		{
			if (m_ParserGetter == false)
			{
				m_ParserGetter = true;
				try
				{
					string macAddress = string.Empty;
					var searcher = new WmiQuery(Helpers.AssemblyHelpers.GetString(2758));
					foreach (var queryObj in searcher.GetResults())
					{
						try
						{
							// Stops at the first row whose value survives all three exclusion
							// checks.
							if (macAddress == string.Empty)
							{
								if (queryObj.Properties[Helpers.AssemblyHelpers.GetString(3074)] != null && queryObj.Properties[Helpers.AssemblyHelpers.GetString(3074)].GetValue() != null)
								{
									macAddress = queryObj.Properties[Helpers.AssemblyHelpers.GetString(3074)].GetValue().ToString();
									if (macAddress.Length > 0 && macAddress.IndexOf(Helpers.AssemblyHelpers.GetString(3100)) >= 0)
									{
										macAddress = "";
									}
									if (queryObj.Properties[Helpers.AssemblyHelpers.GetString(2840)] != null && queryObj.Properties[Helpers.AssemblyHelpers.GetString(2840)].GetValue() != null)
									{
										if (queryObj.Properties[Helpers.AssemblyHelpers.GetString(2840)].GetValue().ToString() == Helpers.AssemblyHelpers.GetString(2870))
										{
											macAddress = "";
										}
										if (queryObj.Properties[Helpers.AssemblyHelpers.GetString(2840)].GetValue().ToString() == Helpers.AssemblyHelpers.GetString(2880))
										{
											macAddress = "";
										}
									}
									if (macAddress.Length == 0)
									{
										macAddress = string.Empty;
									}
									else
									{
										break;
									}
								}
							}
						}
						catch
						{
						}
					}

					if (macAddress == string.Empty)
					{
						macAddress = "";
					}

					m_TestGetter = macAddress;

					if (m_TestGetter.Length > 0)
					{
						// Keeps only the part after the last backslash, e.g. "A\B" becomes "B". A
						// value without a backslash is kept whole.
						string[] authMac = m_TestGetter.Split('\\');
						m_TestGetter = authMac[authMac.Length - 1];
					}
				}
				catch
				{
					m_TestGetter = "";
				}
			}

			return m_TestGetter;
		}

		/// <summary>
		/// 激活码MAC地址方法
		/// </summary>
		/// <returns></returns>
		internal static string GetAdapterInfo()
		{
			string macAddress = string.Empty;

			try
			{
				long structSize = Marshal.SizeOf(typeof(AdapterInfo));
				IntPtr pArray = Marshal.AllocHGlobal(new IntPtr(structSize));

				int ret = JJIn9cENj5(pArray, ref structSize);

				// Buffer too small, re-allocate with correct size
				if (ret == 111)
				{
					pArray = Marshal.ReAllocHGlobal(pArray, new IntPtr(structSize));
					ret = JJIn9cENj5(pArray, ref structSize);
				}

				if (ret == 0)
				{
					AdapterInfo info = (AdapterInfo)Marshal.PtrToStructure(pArray, typeof(AdapterInfo));
					// m_ServiceRecord bytes of m_CandidateRecord are emitted as hex. A count of
					// zero yields "".
					for (ulong i = 0; i < info.m_ServiceRecord; i++)
					{
						macAddress += info.m_CandidateRecord[i].ToString(Helpers.AssemblyHelpers.GetString(1786));
					}
					// The buffer is freed on both paths. An exception thrown before this point
					// would skip the free.
					Marshal.FreeHGlobal(pArray);
				}
				else
				{
					Marshal.FreeHGlobal(pArray);
				}
			}
			catch
			{
			}

			if (macAddress == string.Empty)
			{
				macAddress = "";
			}

			return macAddress;
		}

		/// <summary>
		/// 服务客户端，支持请求和取消请求
		/// </summary>
		internal class ServiceClient : IDisposable
		{
			string _RequestGetter; int eventGetter;
			LicenseManager2.ServiceConnection codeGetter;

			public event EventHandler<LicenseManager2.ServiceResultEventArgs> ResultReceived;

			public ServiceClient(string request, int eventCount)
			{
				_RequestGetter = request;
				eventGetter = eventCount;
				codeGetter = null;
			}

			/// <summary>
			/// 发送请求，自动同步
			/// </summary>
			/// <param name="requestI"></param>
			/// <returns></returns>
			public byte[] Request(byte[] requestI, int writeI)
			{
				// The connection is created lazily. A failed Connect returns null and leaves
				// codeGetter pointing at the unconnected instance.
				if (codeGetter == null)
				{
					codeGetter = new LicenseManager2.ServiceConnection();
					try
					{
						codeGetter.Connect(_RequestGetter, eventGetter);
					}
					catch
					{
						return null;
					}
					codeGetter.ResultReceived += OnResultReceived;
				}

				if (codeGetter != null)
				{
					try
					{
						LicenseManager2.ServiceResultEventArgs resultI = codeGetter.Request(requestI, writeI);
						if (resultI == null)
						{
							return null;
						}
						return resultI.GetData();
					}
					catch
					{
						// After a failed request, the connection is dropped so the block below
						// reconnects and tries exactly once more.
						try
						{
							codeGetter.Close();
						}
						catch
						{
						}
						codeGetter = null;
					}
				}

				if (codeGetter == null)
				{
					codeGetter = new LicenseManager2.ServiceConnection();
					try
					{
						codeGetter.Connect(_RequestGetter, eventGetter);
					}
					catch
					{
						return null;
					}
					codeGetter.ResultReceived += OnResultReceived;

					try
					{
						LicenseManager2.ServiceResultEventArgs resultI = codeGetter.Request(requestI, writeI);
						if (resultI == null)
						{
							return null;
						}
						return resultI.GetData();
					}
					catch
					{

					}

				}

				// Reached only when the retry also failed. The connection is closed so the next
				// call starts fresh.
				if (codeGetter != null)
				{
					try
					{
						codeGetter.Close();
					}
					catch
					{
					}
					codeGetter = null;
				}

				return null;
			}

			private void OnResultReceived(object sender, LicenseManager2.ServiceResultEventArgs args)
			{
				if (ResultReceived != null)
				{
					ResultReceived(this, args);
				}
			}

			/// <summary>
			/// 开始监听  必须使用此监听
			/// </summary>
			public void StartListening()
			{
				if (codeGetter == null)
				{
					try
					{
						// Connect's return value becomes the connection here. Errors are ignored,
						// so a failed start leaves no listener attached.
						codeGetter = new LicenseManager2.ServiceConnection().Connect(_RequestGetter, eventGetter);
						codeGetter.ResultReceived += OnResultReceived;
					}
					catch
					{
					}
				}
			}

			/// <summary>
			/// 从服务器获取结果
			/// </summary>
			/// <param name="resultIndex"></param>
			/// <returns></returns>
			LicenseManager2.ServiceResultEventArgs GetResult(int resultIndex)
			{
				if (codeGetter != null)
				{
					try
					{
						return codeGetter.GetResult(resultIndex);
					}
					catch
					{
					}
				}
				return null;
			}

			/// <summary>
			/// 请求服务 由服务端处理请求
			/// </summary>
			/// <param name="requestI"></param>
			/// <returns></returns>
			LicenseManager2.ServiceResultEventArgs RequestResult(byte[] requestI, int wirtPar)
			{
				if (codeGetter != null)
				{
					try
					{
						return codeGetter.Request(requestI, wirtPar);
					}
					catch
					{
					}
				}
				return null;
			}

			/// <summary>
			/// 关闭连接
			/// </summary>
			public void Close()
			{
				if (codeGetter != null)
				{
					try
					{
						codeGetter.Close();
					}
					catch
					{
					}
					codeGetter = null;
				}
			}

			/// <summary>
			/// 发送请求
			/// </summary>
			/// <param name="request"></param>
			/// <returns></returns>
			public bool Send(byte[] request)
			{
				if (codeGetter == null)
				{
					codeGetter = new LicenseManager2.ServiceConnection();
					try
					{
						codeGetter.Connect(_RequestGetter, eventGetter);
					}
					catch
					{
						return false;
					}
					codeGetter.ResultReceived += OnResultReceived;
				}

				// Same retry rule as Request: one reconnect after a failed send, then false.
				if (codeGetter != null)
				{
					try
					{
						codeGetter.Send(request);
						return true;
					}
					catch
					{
						try
						{
							codeGetter.Close();
						}
						catch
						{
						}
						codeGetter = null;
					}
				}

				if (codeGetter == null)
				{
					codeGetter = new LicenseManager2.ServiceConnection();
					try
					{
						codeGetter.Connect(_RequestGetter, eventGetter);
					}
					catch
					{
						return false;
					}
					codeGetter.ResultReceived += OnResultReceived;

					try
					{
						codeGetter.Send(request);
						return true;
					}
					catch
					{

					}

				}

				if (codeGetter != null)
				{
					try
					{
						codeGetter.Close();
					}
					catch
					{
					}
					codeGetter = null;
				}

				return false;
			}

			#region IDisposable 成员

			bool serviceGetter = false;
			protected virtual void Dispose(bool disposing)
			{
				try
				{
					// The flag makes repeated Dispose calls harmless.
					if (!this.serviceGetter)
					{
						if (codeGetter != null)
						{
							try
							{
								codeGetter.Close();
							}
							catch
							{
							}
							codeGetter = null;
						}
						this.serviceGetter = true;
					}
				}
				catch
				{
				}
			}
			public void Dispose()
			{
				this.Dispose(true);
			}

			#endregion
		}

		internal static bool AwakeList()
		{
			return true;
		}

		internal static bool ComputeList()
		{
			return false;
		}

		internal static bool ConcatList()
		{
			return true;
		}

		internal static bool SearchList()
		{
			return false;
		}

		internal static bool ResolveList()
		{
			return true;
		}

		internal static bool FlushList()
		{
			return false;
		}

		/// <summary>
		/// 服务端请求类
		/// </summary>
		internal partial class ServiceServer : IDisposable
		{
			LicenseManager2.ServiceListener m_CandidateGetter;

			bool m_ConfigGetter = false;
			public Action<LicenseManager2.ServiceResultEventArgs> _InfoGetter;

			bool _UtilsGetter = false;

			/// <summary>
			/// 获取端口方法
			/// </summary>
			/// <param name="hashI"></param>
			/// <returns></returns>
			public static int GetPort(string hashI)
			{
				if (hashI.Length == 0) { return 0; }
				try
				{
					// The port is the text after the last ':' and before the first '/', e.g.
					// "host:8080/x" gives 8080. A missing or non-numeric port gives 0.
					string[] sm = hashI.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
					return Convert.ToInt32(sm[sm.Length - 1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)[0]);
				}
				catch
				{
					return 0;
				}
			}

			/// <summary>
			/// 获取域名方法
			/// </summary>
			/// <param name="requestI"></param>
			/// <returns></returns>
			public static string GetHost(string requestI)
			{
				if (requestI.Length == 0) { return String.Empty; }
				try
				{
					// When the prefix matches, the first 10 characters are dropped. What remains
					// is cut at the first ':', and its last '/' segment is the host, e.g.
					// "a/host:80" gives "host".
					if (requestI.ToLower().StartsWith(Helpers.AssemblyHelpers.GetString(3118)))
					{
						requestI = requestI.Substring(10);
					}
					string[] sm = requestI.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
					return sm[sm.Length - 1];
				}
				catch
				{
					return String.Empty;
				}
			}

			/// <summary>
			/// 等待客户端连接，进入监听状态
			/// </summary>
			/// <param name="portI"></param>
			/// <returns></returns>
			public bool Listen(int portI)
			{
				// Any earlier listener is closed before a new one starts, so only one listener
				// exists at a time.
				if (m_CandidateGetter != null)
				{
					Close();
				}
				try
				{
					m_CandidateGetter = new LicenseManager2.ServiceListener();
					m_CandidateGetter.Start(portI, true);
					m_CandidateGetter.MessageReceived += new EventHandler<LicenseManager2.ServiceResultEventArgs>(OnMessageReceived);
					return true;
				}
				catch (Exception acceptI)
				{
					// The error text is kept only if the listener object was created, and GetError
					// reads it from there. A failure inside the constructor leaves no message to
					// read.
					if (m_CandidateGetter != null)
					{
						m_CandidateGetter.m_ProcGetter = acceptI.ToString();
					}
					return false;
				}
			}
			/// <summary>
			/// 获取错误信息
			/// </summary>
			/// <returns></returns>
			public string GetError()
			{
				if (m_CandidateGetter != null)
				{
					return m_CandidateGetter.m_ProcGetter;
				}
				return string.Empty;
			}

			/// <summary>
			/// 关闭
			/// </summary>
			public void Stop()
			{
				if (m_CandidateGetter != null)
				{
					try
					{
						// Stop errors are recorded for GetError instead of being thrown.
						m_CandidateGetter.Stop(false);
					}
					catch (Exception ex)
					{
						if (m_CandidateGetter != null)
						{
							m_CandidateGetter.m_ProcGetter = ex.ToString();
						}
					}
				}
			}
		}
	}
}
