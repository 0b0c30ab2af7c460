/*
 * Builds formatted machine keys from hardware and system identifiers, reads and writes small key
 * files, and wraps RSA signature checks for the license provider. BuildKey uses _DicAdvisor when
 * it is long enough. Otherwise it takes the first of LoadCpuId, LoadDriveSerial and
 * LoadPrimarySerial that does not throw, adds a fixed suffix and an optional prefix, encrypts the
 * result to Base64, optionally scrambles its UTF-16 bytes, and formats 16 of them as grouped hex.
 * Each Load* method runs its queries once, keeps the result in static fields guarded by a boolean
 * flag, and returns the cached value on later calls. GetCpuId, GetUuid and GetDiskSerial prefer
 * the value read through the "_SPLIT" fallback. LoadMacAddress also fills _MappingAdvisor with the
 * short ids that IsKnownMacKey checks.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Net.NetworkInformation;

using Tellevio.PDF.Models;

namespace Advisors
{
	partial class AdvisorLicenseProvider : LicenseProvider
	{
		///////////////////////////////////////////////////////////////////////////
		//// INTERNAL METHODS
		///////////////////////////////////////////////////////////////////////////
		internal static void BuildHardwareKey(string l, out string s)
		{
			// The base text comes from Resources2.StringLookup.KqT1ttjTA with index 2276, so this
			// key depends only on that text and the caller's prefix.
			String k = Resources2.StringLookup.KqT1ttjTA(2276);
			
			// An empty prefix leaves the looked-up text unchanged.
			if(l.Length>0)
			{
				k = l + k;
			}

			k = EncryptToBase64(k);
			
			Encoding encoding = Encoding.Unicode;

			// Encoding.Unicode gives two bytes per character, so the 16 bytes read below come from
			// the first 8 characters of the encrypted text; a result shorter than 8 characters
			// would throw IndexOutOfRangeException.
			byte[]  data = encoding.GetBytes(k);
			k = "";
			for (int i = 0; i < 16; ++i)
			{
				k += data[i].ToString("X2");
			}
			// After wrapping, the string is "STS-" plus 32 hex digits plus "-STS", 40 characters
			// in all.
			k = "STS-" + k + "-STS";
			// Each insert counts the dashes already added, so the hex splits into groups of 5, 4,
			// 4, 4 and 15 digits, giving a 44-character key.
			k = k.Insert(9,"-");
			k = k.Insert(14,"-");
			k = k.Insert(19,"-");
			k = k.Insert(24,"-");
			s = k;
		}
		
		internal static void BuildSaltedKey(string l, out string s)
		{
			// The salted form is BuildKey with scrambling switched on.
			BuildKey(l, true, out s);
		}

		private static void BuildKey(string l, bool s, out string u)
		{
			String k = "";
			// A cached identifier of at least 29 characters replaces the hardware lookups
			// entirely.
			if(_DicAdvisor!=null && _DicAdvisor.Length>=29)
			{
				k = _DicAdvisor;
			}
			else
			{
				// The next source is tried only when the previous one throws, not when it returns
				// an empty string; an empty identifier still yields a key built from the suffix
				// alone.
				try
				{
					k = LoadCpuId();
				}
				catch
				{
					try
					{
						k = LoadDriveSerial();
					}
					catch
					{
						try
						{	
							k = LoadPrimarySerial();
						}
						catch
						{
							k = "";
						}
					}
				}
			}
			k += "*-*y!Y201902TS}J1*/*magic*/*";
			// The prefix goes in front of the identifier and suffix, so different prefixes give
			// different keys for the same machine.
			if(l.Length>0)
			{
				k = l + k;
			}

			 k = EncryptToBase64(k);
			 Encoding encoding = Encoding.Unicode;

			 byte[]  data = encoding.GetBytes(k);
			 
			 // Scrambling keeps the array length, so the 16-byte formatting below works the same
			 // either way.
			 if(s==true)
			 {
				 data = ScrambleBytes(data);
			 }
			
			k = "";
			for (int i = 0; i < 16; ++i)
			{
				k += data[i].ToString("X2");
			}
			// Same layout as BuildHardwareKey: "STS-", then 5-4-4-4-15 hex groups, then "-STS".
			k = "STS-" + k + "-STS";
			k = k.Insert(9,"-");
			k = k.Insert(14,"-");
			k = k.Insert(19,"-");
			k = k.Insert(24,"-");
			u = k;
		}
		
		private static byte[] ScrambleBytes(byte[] s)
		{
			// 64-bit FNV-1a then xorshift mixing
			const ulong FNV_OFFSET = 14695981039346656037UL;
			const ulong FNV_PRIME  = 1099511628211UL;

			// The first loop folds every input byte into h, so changing any byte changes the state
			// used for every output byte.
			ulong h = FNV_OFFSET;
			for (int i = 0; i < s.Length; i++)
			{
				h ^= s[i];
				h *= FNV_PRIME;
			}

			// The output has the same length as the input; an empty input gives an empty array.
			byte[] @out = new byte[s.Length];

			for (int i = 0; i < s.Length; i++)
			{
				// Each output byte advances h by one xorshift step before it is used, so the same
				// state is never applied to two positions.
				h ^= (h >> 12);
				h ^= (h << 25);
				h ^= (h >> 27);
				
				// produce a byte from the current hash state
				ulong mixed = h * 2685821657736338717UL; // 64-bit mix constant
				
				// Only the low byte of the multiplied state is used, together with a position
				// term; for example at i = 2 the term is (byte)262 = 6. For the same input the
				// output is always the same.
				@out[i] = (byte)(s[i] ^ (byte)mixed ^ (byte)(i * 131));
			}

			return @out;
		}
		
		internal static uint TryWriteBytesToPath(String file, String name, String data)
		{
			uint rval = 0;
			try
			{
				// The arguments are passed in a different order from this method's own, with data
				// first.
				rval = WriteBytesToPath(data, file, name);
			}
			catch
			{
				// Any exception is reported the same way as a failed write: zero bytes written.
				rval = 0;
			}
			return rval;
		}

		internal static String TryReadFileText(String file, String name)
		{
			String rval = null;
			try
			{
				rval = ReadFileText(file, name);
			}
			catch
			{
				// A missing or unreadable file yields an empty string, so callers cannot tell it
				// apart from an empty file.
				rval = "";
			}
			return rval;
		}

		internal static CustomRsa CreateRsa(String ver, int keylen)
		{
			CustomRsa rval = new CustomRsa(keylen);
			// The key parameters are loaded from the XML string after construction, so the key
			// length passed in is only the initial size.
			rval.FromXmlString(ver);
			return rval;
		}
		
		internal static bool VerifyRsaSignature(CustomRsa m_RSA, byte[] file, byte[] req)
		{
			return m_RSA.VerifyData(file, req);
		}


		internal static byte[] ReadFileBytes(string file)
		{
			byte[] rval;
			
			using (FileStream reader = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				int offset = 0;
				int length = (int)reader.Length;
				rval = new byte[length];
				// Read may return fewer bytes than asked for, so the loop keeps reading until the
				// whole length given by the stream has been filled.
				while (length > 0)
				{
					int read = reader.Read(rval, offset, length);
					offset += read;
					length -= read;
				}
			}
			return rval;
		}
		public static void WriteFileBytes(string file, byte[] data)
		{
			// FileMode.Create replaces any existing file, so earlier contents are discarded.
			using (FileStream writer = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				writer.Write(data, 0, data.Length);
			}
		}		
		
		
		///////////////////////////////////////////////////////////////////////////
		//// PRIVATE METHODS
		///////////////////////////////////////////////////////////////////////////
		
		private static string ReadFileText(String file, String name)
		{
			// The path is joined with a forward slash.
			uint lFile = CreateFile(file + "/" + name,m_TaskAdvisor,1,IntPtr.Zero,3,0,IntPtr.Zero);
			// A handle equal to uint.MaxValue marks failure; the thrown exception carries only the
			// directory, and TryReadFileText turns it into an empty string.
			if(lFile!=uint.MaxValue)
			{
				uint fsize = GetFileSize(lFile,IntPtr.Zero);
				byte [] b = new byte[fsize];
				uint iBytes = 0;
				ReadFile(lFile, b, fsize, ref iBytes, IntPtr.Zero);
				CloseHandle(lFile);
				// Bytes are decoded as ASCII after the handle is closed.
				return Encoding.ASCII.GetString(b,0,b.Length);
			}
			else
			{
				throw new Exception(file);
			}
		}
		
		private static uint WriteBytesToPath(String data, String file, String name)
		{
			uint cbToWrite = 0;
			// Encoding.ASCII replaces characters outside ASCII with '?', so only ASCII data
			// round-trips through ReadFileText.
			byte [] b = Encoding.ASCII.GetBytes(data);
			uint lFile = CreateFile(file + "/" + name,initializerAdvisor,2,IntPtr.Zero,2,0,IntPtr.Zero);
			bool bb = WriteFile(lFile,b,(uint)b.Length,ref cbToWrite,IntPtr.Zero);
			// The handle is closed whether or not the write succeeded.
			CloseHandle(lFile);
			if(!bb)
			{
				return 0;
			}
			else
			{
				return cbToWrite;
			}
		}


		// WMI METHODS AND HELPERS
		private static string LoadPrimarySerial()
		{
			// The flag is set after the attempt even if the query throws, so a failed lookup is
			// not retried and the cached fields keep whatever they held.
			if(!_IdentifierAdvisor)
			{
				ErrorInfo mgmt;
				try
				{
					String val = string.Empty;
					mgmt = new ErrorInfo("Win32_Processor","UniqueId");
					IPolicySequence results = mgmt.QueryLicense();
					// The first row with a non-empty UniqueId wins; rows that throw while being
					// read are skipped.
					foreach(IPolicyCollection q in results)
					{
						if(val == string.Empty)
						{
							try
							{
								if(q["UniqueId"]!=null)
								{
									val = q["UniqueId"].ToString();
									if(val.Length==0) val = string.Empty;
									else break;
								}
							}
							catch
							{
							}
						}
					}
					exceptionAdvisor = val;
					
					// The same results are scanned again for ProcessorId, which is only assigned
					// while m_ExporterAdvisor equals string.Empty.
					foreach(IPolicyCollection q in results)
					{
						if(m_ExporterAdvisor == string.Empty)
						{
							try
							{
								if(q["ProcessorId"]!=null)
								{
									m_ExporterAdvisor = q["ProcessorId"].ToString();
									if(m_ExporterAdvisor.Length==0) m_ExporterAdvisor = string.Empty;
									else break;
								}
							}
							catch
							{
							}
						}
					}
					
				}
				catch
				{
				}
				
				_IdentifierAdvisor = true;
			}

			if(exceptionAdvisor==string.Empty)
			{
				exceptionAdvisor = "";
			}
			// Only the UniqueId value is returned here; GetSerialNumber is the way to reach the
			// ProcessorId value.
			return exceptionAdvisor;
		}
		
		private static string GetSerialNumber()
		{
			LoadPrimarySerial();
			// ProcessorId is preferred, and UniqueId is used only when ProcessorId is null or
			// empty.
			if(string.IsNullOrEmpty(m_ExporterAdvisor)) 
				return exceptionAdvisor;
			else return m_ExporterAdvisor;
		}
		
		private static string LoadCpuId()
		{
			if(!connectionAdvisor)
			{
				// The flag is set before querying, so an exception leaves the fields as they were
				// and is not retried.
				connectionAdvisor = true;
				try
				{
					IPolicySequence mgmt = QueryWmi("Win32_BaseBoard");
					// Model, Manufacturer and Name of the first Win32_BaseBoard row are joined
					// without separators; for example "X1" + "Acme" + "Board" gives "X1AcmeBoard".
					m_MessageAdvisor = GetWmiValue(mgmt,"Model") + GetWmiValue(mgmt,"Manufacturer") + GetWmiValue(mgmt,"Name");
					poolAdvisor = GetWmiValueWithFallback(mgmt,"Model") + GetWmiValueWithFallback(mgmt,"Manufacturer") + GetWmiValueWithFallback(mgmt,"Name");
				}
				catch
				{					
				}
				if(m_MessageAdvisor==string.Empty)
				{
					m_MessageAdvisor = "";
				}
			}
			return m_MessageAdvisor;
		}
		
		private static string GetCpuId()
		{
			LoadCpuId();
			// The "_SPLIT"-based value wins whenever it is non-empty.
			if(string.IsNullOrEmpty(poolAdvisor)) 
				return m_MessageAdvisor;
			else return poolAdvisor;
		}
		
		private static string LoadBoardId()
		{
			if(!m_ValAdvisor)
			{
				try
				{
					string sn = GetMacAddress();
					// The disk scan runs only when GetMacAddress returns an empty string.
					if(sn.Length==0)
					{
						sn = string.Empty;
						
						ErrorInfo searchVendor = new ErrorInfo("SELECT * FROM Win32_DiskDrive");
						foreach (IPolicyCollection wmi_HD in searchVendor.QueryLicense()) 
						{
							if(sn != string.Empty) break;
							try
							{
								// Only a drive whose caption matches "vbox hard disk" in any
								// letter case is used. For example, serial "vb1a-2b3c" becomes
								// "VB1A2B3C".
								if(wmi_HD["Caption"] != null && wmi_HD["Caption"].ToString().ToLower()=="vbox hard disk")
								{
									if (wmi_HD["SerialNumber"] != null && wmi_HD["SerialNumber"].ToString().Length>0)
									{
										sn = wmi_HD["SerialNumber"].ToString ().ToUpper ();
										sn = sn.Replace("-","");
									}
								}
							}
							catch
							{
							}
						}
					}
					tokenAdvisor = sn;
				}
				catch
				{
				}
				m_ValAdvisor = true;
			}
			if(tokenAdvisor == string.Empty)
			{
				tokenAdvisor = "";
			}			
			return tokenAdvisor;
		}


		
		// NETWORK CARD COUNTERPART METHODS AND HELPERS /////
		
		internal static bool IsKnownMacKey(String adp)
		{
			// Ids are added by LoadMacAddress, so this returns false until that method has run.
			if(_MappingAdvisor.Contains(adp))
			{
				return true;
			}
			return false;
		}

		private static string LoadMacAddress()
		{		
			if(!m_WrapperAdvisor)
			{
				try
				{
					List<String> adapterServices = new List<string>();
					ErrorInfo adapters = new ErrorInfo(@"SELECT * FROM Win32_NetworkAdapter", "ServiceName", "PNPDeviceID");

					foreach (IPolicyCollection result in adapters.QueryLicense())
					{
						// Only adapters whose PNPDeviceID contains "PCI" are collected, with
						// hyphens removed from their service name.
						if(result["PNPDeviceID"]!=null && result["PNPDeviceID"].ToString().Contains("PCI") &&  result["ServiceName"]!=null)
						{
							string tmp = result["ServiceName"].ToString().Replace("-","");
							adapterServices.Add(tmp);
						}
					}

					String macAddress = "";
					int lowestIndex = int.MaxValue;
					String macRetv = "";
					foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
					{
						if( nic.NetworkInterfaceType==NetworkInterfaceType.Ethernet ||
						    nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx ||
						    nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
						{
							if (nic.Supports(NetworkInterfaceComponent.IPv4))
							{
								string macFormatted = nic.GetPhysicalAddress().ToString();
								
								try
								{
									if(macFormatted!=null && macFormatted.Length>0)
									{
										macRetv = "";
										if(macFormatted.Length > 0)
										{
											// The raw address is split into two-character pairs
											// joined by dashes; for example "001A2B3C4D5E" becomes
											// "00-1A-2B-3C-4D-5E".
											for(int ind = 0; ind < macFormatted.Length/2; ind++)
											{
												if(ind>0)
													macRetv += "-";
												macRetv += macFormatted.Substring(ind*2,2);
											}
											
											// The dashed text is hashed as UTF-16 bytes, and bytes
											// 3 and 11 form a four-hex-digit id, so the hash must
											// be at least 12 bytes long.
											byte[] hashed = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(macRetv));
											
											string runningID = hashed[3].ToString("X2");
											runningID += hashed[11].ToString("X2");
											
											_MappingAdvisor.Add(runningID,runningID);
											
										}
									}
								}
								catch
								{
								}


								// An interface is a candidate only when its raw address string is
								// in the collected service-name list; among candidates, the lowest
								// IPv4 interface index wins.
								if(adapterServices.Contains(macFormatted))
								{
									IPv4InterfaceProperties ipAddr = nic.GetIPProperties().GetIPv4Properties();
				
									if (ipAddr != null && ipAddr.Index < lowestIndex)
									{
										lowestIndex = ipAddr.Index;
										macAddress = macFormatted;
									}
								}
							}
						}
					}
	
					macRetv = "";
					if(macAddress.Length > 0)
					{
						for(int i = 0; i < macAddress.Length/2; i++)
						{
							if(i>0)
								macRetv += "-";
							
							macRetv += macAddress.Substring(i*2,2);
						}
					
						m_ContextAdvisor = macRetv;
					}
					else
					{
						// With no candidate, or on any exception, the result comes from
						// LoadBoardId instead.
						m_ContextAdvisor = LoadBoardId();
					}
					
				}
				catch
				{
					m_ContextAdvisor = LoadBoardId();
				}
				
				
				m_WrapperAdvisor = true;
				if(m_ContextAdvisor == string.Empty)
				{
					m_ContextAdvisor = "";
				}
			}
			return m_ContextAdvisor;
		}

		internal static string GetWmiValue(IPolicySequence direct, string fieldName)
		{
			String fieldValue = "";
			try
			{
				foreach (IPolicyCollection result in direct)
				{
					if(fieldValue=="")
					{
						try
						{
							// The first row whose field reads without throwing wins, even if its
							// value is empty; a row with a null value throws here and the next row
							// is tried.
							fieldValue = result[fieldName].ToString();
							break;
						}
						catch
						{
							fieldValue = "";
						}
					}
				}
			}
			catch
			{
				fieldValue = "";
			}
			return fieldValue;
		}


		internal static string GetWmiValueWithFallback(IPolicySequence direct, string fieldName)
		{
			String fieldValue = "";
			// For example, a fieldName of "Model" first looks for "Model_SPLIT".
			String f2 = fieldName + "_SPLIT";
			try
			{
				foreach (IPolicyCollection result in direct)
				{
					if(fieldValue=="")
					{
						try
						{
							if(result[f2]!=null)
							{
								fieldValue = result[f2].ToString();
								break;
							}
						}
						catch
						{
							fieldValue = "";
						}
					}
				}
			}
			catch
			{
				fieldValue = "";
			}
			// An empty or missing "_SPLIT" value falls through to a plain read of fieldName, with
			// the same first-row rule as GetWmiValue.
			if(!string.IsNullOrEmpty(fieldValue)) return fieldValue;
			
			try
			{
				foreach (IPolicyCollection result in direct)
				{
					if(fieldValue=="")
					{
						try
						{
							fieldValue = result[fieldName].ToString();
							break;
						}
						catch
						{
							fieldValue = "";
						}
					}
				}
			}
			catch
			{
				fieldValue = "";
			}
			return fieldValue;
		}
		

		internal static IPolicySequence QueryWmi(string Table)
		{
			ErrorInfo mgmt = new ErrorInfo(Table);
			return mgmt.QueryLicense();
		}

		private static string LoadUuid()
		{
			if(!m_AttributeAdvisor)
			{
				try
				{
					// The flag is set first, so a query that throws is not repeated. Only
					// _RegAdvisor is reset on failure.
					m_AttributeAdvisor = true;
					IPolicySequence mgmt = QueryWmi("Win32_BIOS");
					// Version, Manufacturer, Name and SerialNumber are joined without separators,
					// in that order.
					_RegAdvisor = GetWmiValue(mgmt,"Version") + GetWmiValue(mgmt,"Manufacturer") + GetWmiValue(mgmt,"Name") + GetWmiValue(mgmt,"SerialNumber");
					_ListenerAdvisor = GetWmiValueWithFallback(mgmt,"Version") + GetWmiValueWithFallback(mgmt,"Manufacturer") + GetWmiValueWithFallback(mgmt,"Name") + GetWmiValueWithFallback(mgmt,"SerialNumber");
				}
				catch
				{
					_RegAdvisor = "";
				}
			}
			return _RegAdvisor;
		}
		
		private static string GetUuid()
		{
			LoadUuid();
			if(string.IsNullOrEmpty(_ListenerAdvisor)) 
				return _RegAdvisor;
			else return _ListenerAdvisor;
		}
		
		private static string LoadDiskSerial()
		{
			if(!m_ParamAdvisor)
			{
				try
				{
					// As in LoadUuid, the flag is set before the query, so a failure is cached.
					m_ParamAdvisor = true;
					IPolicySequence mgmt = QueryWmi("Win32_ComputerSystemProduct");
					m_SingletonAdvisor = GetWmiValue(mgmt,"UUID");
					_SystemAdvisor = GetWmiValueWithFallback(mgmt,"UUID");
				}
				catch
				{
					m_SingletonAdvisor = "";
				}
			}
			return m_SingletonAdvisor;
		}

		private static string GetDiskSerial()
		{
			LoadDiskSerial();
			if(string.IsNullOrEmpty(_SystemAdvisor)) 
				return m_SingletonAdvisor;
			else return _SystemAdvisor;
		}

		private static string LoadDriveSerial()
		{
			// Later calls return the cached value, which stays empty when the first call found
			// nothing.
			if(m_ProcessAdvisor) return _DatabaseAdvisor;
			m_ProcessAdvisor=true;
			_DatabaseAdvisor = "";
			try
			{
				ArrayList serviceNames = new ArrayList();
				ErrorInfo services = new ErrorInfo("Win32_Service");
				foreach (IPolicyCollection service in services.QueryLicense())
				{
					// Services whose PathName is empty or is just two quote characters are
					// skipped.
					if(service["Name"]!=null && service["PathName"]!=null && service["PathName"].ToString() != "" && service["PathName"].ToString() != "\"\"")
					{
						serviceNames.Add(service["Name"].ToString());
					}
				}
				ErrorInfo	hd = new ErrorInfo("Win32_SoftwareFeature");
				IPolicySequence      qso = hd.QueryLicense();
				// Service names are tried in the order they were listed, and the first usable
				// matching caption is returned and cached.
				foreach (string serviceName in serviceNames)
				{
					foreach (IPolicyCollection feature in qso)
					{
						if(feature["ProductName"]!=null && feature["ProductName"].ToString() == serviceName && feature["Caption"]!=null)
						{
							object caption = feature["Caption"];
							// A caption starting with the control character with code 31 is
							// treated like an empty one. The break then moves on to the next
							// service name.
							if(caption==null || caption.ToString()==string.Empty || caption.ToString()[0]==Convert.ToChar(31))
							{
							}
							else
							{
						
								_DatabaseAdvisor = caption.ToString().Trim();
								return _DatabaseAdvisor;
							}
							break;
						}
					}
				}
			
				
			}
			catch
			{
				_DatabaseAdvisor = "";
			}
			return "";
		}
		
		internal static bool IsBlockedKey(String adp)
		{
			// m_RecordAdvisor is only read here, so its contents come from elsewhere in the class.
			if(m_RecordAdvisor.Contains(adp))
			{
				return true;
			}
			return false;
		}
	}
}
