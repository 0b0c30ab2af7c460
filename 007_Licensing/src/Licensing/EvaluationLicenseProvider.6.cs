/*
 * Sets up a group of network listeners, one per local address, and gathers host details for the
 * evaluation license provider. ListenerGroup lists the unicast addresses of interfaces that are up
 * and ranks them. It builds a CandidateCollection for each address through AddListener, and it
 * raises its data, started and stopped callbacks through delegates held in fields. StopListening
 * undoes the start methods: it signals each collection, waits until none is active, and then
 * empties the group. MacPlatform reads a platform identifier through IOKit and CoreFoundation,
 * falls back to a process's output, and caches the result. CFRange is the struct those calls take,
 * and RegistryKeyHandle wraps Windows registry handles through advapi32.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Licensing
{
	internal partial class EvaluationLicenseProvider : LicenseProvider
	{
		internal partial class ListenerGroup
		{
			/// <summary>
			/// Collects the unicast addresses of interfaces whose status is Up and drops repeats,
			/// because one address can appear on more than one interface and IPAddress compares by
			/// value. The result is sorted by GetAddressScore, highest first. OrderBy is stable, so
			/// addresses with equal scores keep the order in which they were found. ToList runs the
			/// sort once, so callers enumerate a fixed list.
			/// </summary>
			public IEnumerable<IPAddress> GetLocalAddresses()
			{
				List<IPAddress> list = new List<IPAddress>();
				foreach (NetworkInterface networkInterface in from ni in NetworkInterface.GetAllNetworkInterfaces()
															  where ni.OperationalStatus == OperationalStatus.Up
															  select ni)
				{
					foreach (UnicastIPAddressInformation item in networkInterface.GetIPProperties().UnicastAddresses)
					{
						if (!list.Contains(item.Address))
						{
							list.Add(item.Address);
						}
					}
				}
				return (from ip in list
						orderby this.GetAddressScore(ip) descending
						select ip).ToList<IPAddress>();
			}

			/// <summary>
			/// Tries to add a listener on every ranked local address, and remembers whether any
			/// attempt threw SocketException instead of stopping at the first failure. It throws if
			/// nothing ends up active. When ignoreBindErrors is false, one failed bind is enough to
			/// stop the listeners that did start, without closing channels, and then throw. It
			/// returns the group so calls can be chained.
			/// </summary>
			public EvaluationLicenseProvider.ListenerGroup StartListening(int port, bool ignoreBindErrors = true)
			{
				IEnumerable<IPAddress> enumerable = this.GetLocalAddresses();
				bool flag = false;
				foreach (IPAddress addr in enumerable)
				{
					try
					{
						// Other exception types are not caught here, so they leave the loop, and
						// any listeners added before that stay in the group.
						this.AddListener(addr, port);
					}
					catch (SocketException)
					{
						flag = true;
					}
				}
				if (!this.IsAnyListening())
				{
					throw new InvalidOperationException(ResourceStrings.StringLookup.KqT1ttjTA(3816));
				}
				if (flag && !ignoreBindErrors)
				{
					this.StopListening(false);
					throw new InvalidOperationException(ResourceStrings.StringLookup.KqT1ttjTA(3816));
				}
				return this;
			}

			/// <summary>
			/// The CandidateCollection is built with this group, so it can later call back into
			/// OnDataReceived, OnListenerStarted and OnListenerStopped. If its constructor throws,
			/// nothing is added to objectWriter.
			/// </summary>
			public EvaluationLicenseProvider.ListenerGroup AddListener(IPAddress address, int port)
			{
				CandidateCollection entry = new CandidateCollection(this, address, port);
				this.objectWriter.Add(entry);
				return this;
			}

			/// <summary>
			/// Adds a listener only on addresses of the given family, for example InterNetworkV6
			/// alone. Unlike StartListening, this method catches every exception and never throws.
			/// It also does not check whether anything ended up listening.
			/// </summary>
			public EvaluationLicenseProvider.ListenerGroup StartListeningByFamily(int port, AddressFamily family)
			{
				using (IEnumerator<IPAddress> enumerator = (from ip in this.GetLocalAddresses()
															where ip.AddressFamily == family
															select ip).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						IPAddress addr = enumerator.Current;
						try
						{
							this.AddListener(addr, port);
						}
						catch (Exception ex)
						{
							// Each failure overwrites the stored text, so only the last error's
							// details remain after the loop.
							this._ItemWriter = ex.ToString();
						}
					}
				}
				return this;
			}

			public bool IsAnyListening()
			{
				// On an empty group Any returns false, so StartListening throws when there were no
				// addresses at all.
				return this.objectWriter.Any((CandidateCollection z) => z.lF1V8F017F().IsActive());
			}

			/// <summary>
			/// When closeChannels is true, every channel of every collection gets tX0VzB3Ecn first.
			/// Each collection then gets bWRVum0Rsl(true). The method blocks, polling every 100 ms,
			/// until no collection reports an active listener, and only then clears the group. A
			/// listener that never goes inactive keeps this call waiting.
			/// </summary>
			public void StopListening(bool closeChannels)
			{
				if (closeChannels)
				{
					foreach (CandidateCollection candidates in this.objectWriter)
					{
						// ToArray takes a copy, so the loop walks a fixed list even if tX0VzB3Ecn
						// changes the collection's items.
						foreach (Channel channel in candidates.Items().ToArray<Channel>())
						{
							channel.tX0VzB3Ecn();
						}
					}
				}
				// All stops at the first false, but the delegate always returns true, so every
				// collection is visited.
				this.objectWriter.All(delegate(CandidateCollection z)
				{
					bool flag2;
					z.bWRVum0Rsl(flag2 = true);
					return flag2;
				});
				while (this.objectWriter.Any((CandidateCollection z) => z.lF1V8F017F().IsActive()))
				{
					Thread.Sleep(100);
				}
				this.objectWriter.Clear();
			}

			/// <summary>
			/// Adds up Count() over all collections. An empty group gives 0.
			/// </summary>
			public int GetTotalConnections()
			{
				return this.objectWriter.Sum((CandidateCollection f) => f.Count());
			}

			/// <summary>
			/// Each of these raisers does nothing when no handler is assigned. They pass the group
			/// itself as the sender.
			/// </summary>
			internal void OnDataReceived(DataEventArgs args)
			{
				if (this._ProccesorWriter != null)
				{
					this._ProccesorWriter(this, args);
				}
			}

			internal void OnListenerStarted(CandidateCollection candidates, Channel channel)
			{
				if (this.setterWriter != null)
				{
					this.setterWriter(this, channel);
				}
			}

			internal void OnListenerStopped(CandidateCollection candidates, Channel channel)
			{
				if (this.m_PublisherWriter != null)
				{
					this.m_PublisherWriter(this, channel);
				}
			}

			/// <summary>
			/// The ranking that GetLocalAddresses sorts by comes entirely from DbS6EwGwsJ.
			/// </summary>
			private int GetAddressScore(IPAddress address)
			{
				return this.DbS6EwGwsJ(address);
			}
		}

		/// <summary>
		/// TcpListener keeps its Active property protected. This subclass exposes it, and Active is
		/// true between Start and Stop.
		/// </summary>
		internal class ActiveTcpListener : TcpListener
		{
			public ActiveTcpListener(IPEndPoint ipep) : base(ipep)
			{
			}

			public ActiveTcpListener(IPAddress local, int port) : base(local, port)
			{
			}

			public bool IsActive()
			{
				return this.Active;
			}
		}

		/// <summary>
		/// Sequential layout with two pointer-sized fields matches CoreFoundation's CFRange, which
		/// holds two CFIndex values. It is passed by value to CFStringGetCharacters.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct CFRange
		{
			/// <summary>
			/// IntPtr.ToInt32 throws OverflowException on a 64-bit process if the stored value is
			/// outside the int range.
			/// </summary>
			public int Location
			{
				get
				{
					return this.readerWriter.ToInt32();
				}
			}

			public int GetLength()
			{
				return this.m_InterceptorWriter.ToInt32();
			}

			public CFRange(long location, long length)
			{
				this.readerWriter = new IntPtr(location);
				this.m_InterceptorWriter = new IntPtr(length);
			}

			private readonly IntPtr readerWriter;

			private readonly IntPtr m_InterceptorWriter;
		}

		/// <summary>
		/// The DllImport paths point at the framework binaries themselves, so these entry points
		/// load only where those frameworks exist.
		/// </summary>
		internal class MacPlatform
		{
			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
			private static extern uint IOServiceGetMatchingService(uint masterPort, IntPtr matching);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
			private static extern IntPtr IOServiceMatching(string name);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
			private static extern IntPtr IORegistryEntryCreateCFProperty(uint entry, IntPtr key, IntPtr allocator, uint options);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
			private static extern int IOObjectRelease(uint what);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode, EntryPoint = "CFStringCreateWithCharacters")]
			private static extern IntPtr CFStringCreateWithCharacters(IntPtr alloc, string chars, int numChars);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode, EntryPoint = "CFStringGetCharacters")]
			private static extern IntPtr CFStringGetCharacters(IntPtr theString, CFRange range, IntPtr buffer);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode, EntryPoint = "CFStringGetCharactersPtr")]
			private static extern IntPtr CFStringGetCharactersPtr(IntPtr handle);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
			public static extern uint CFGetTypeID(IntPtr cf);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
			public static extern uint CFStringGetTypeID();

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode, EntryPoint = "CFStringGetLength")]
			private static extern int CFStringGetLength(IntPtr handle);

			/// <summary>
			/// A zero allocator selects CoreFoundation's default allocator, and the count is in
			/// UTF-16 units, so "abc" passes 3. Under CoreFoundation's create rule the caller owns
			/// the returned reference. A null value throws at value.Length before any native call.
			/// </summary>
			public static IntPtr CreateCFString(string value)
			{
				return MacPlatform.CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);
			}

			/// <summary>
			/// Returns null for a null handle. It reads the characters directly when
			/// CFStringGetCharactersPtr offers a pointer. Otherwise it copies them into a temporary
			/// buffer of two bytes per character, for example 10 bytes for a 5-character string.
			/// The buffer is freed only if it was allocated here, because the direct pointer
			/// belongs to the CFString.
			/// </summary>
			private unsafe static string ReadCFString(IntPtr theString)
			{
				string @string;
				if (theString != IntPtr.Zero)
				{
					int num = MacPlatform.CFStringGetLength(theString);
					IntPtr intPtr = MacPlatform.CFStringGetCharactersPtr(theString);
					IntPtr zero = IntPtr.Zero;
					if (intPtr == IntPtr.Zero)
					{
						EvaluationLicenseProvider.CFRange range = new EvaluationLicenseProvider.CFRange(0L, (long)num);
						zero = Marshal.AllocCoTaskMem(num * 2);
						MacPlatform.CFStringGetCharacters(theString, range, zero);
						intPtr = zero;
					}
					@string = new string((char*)intPtr, 0, num);
					if (zero != IntPtr.Zero)
					{
						Marshal.FreeCoTaskMem(zero);
					}
				}
				else
				{
					@string = null;
				}
				return @string;
			}

			/// <summary>
			/// The result is computed at most once per process under a lock. definitionWriter is
			/// set before the lookup is tried, so later calls return the cached value whether the
			/// lookup succeeded or fell back. The IOKit lookup comes first. An empty result there
			/// is turned into an exception on purpose, so that control moves to the process
			/// fallback. If that also yields nothing, a fixed looked-up string is cached and
			/// returned.
			/// </summary>
			public static string GetPlatformUuid()
			{
				object obj = MacPlatform.m_RepositoryWriter;
				string result;
				lock (obj)
				{
					if (MacPlatform.definitionWriter)
					{
						result = MacPlatform._OrderWriter;
					}
					else
					{
						MacPlatform.definitionWriter = true;
						try
						{
							string text = string.Empty;
							// IOServiceGetMatchingService returns 0 when no service matches. In
							// that case text stays empty, and the check below sends control to the
							// fallback.
							uint num = MacPlatform.IOServiceGetMatchingService(0U, MacPlatform.IOServiceMatching(ResourceStrings.StringLookup.KqT1ttjTA(3870)));
							if (num != 0U)
							{
								IntPtr intPtr = MacPlatform.IORegistryEntryCreateCFProperty(num, MacPlatform.CreateCFString(ResourceStrings.StringLookup.KqT1ttjTA(3918)), IntPtr.Zero, 0U);
								if (intPtr != IntPtr.Zero)
								{
									text = MacPlatform.ReadCFString(intPtr);
								}
								// The service object is released whether or not the property was
								// found.
								MacPlatform.IOObjectRelease(num);
							}
							MacPlatform._OrderWriter = text;
							if (MacPlatform._OrderWriter == null || MacPlatform._OrderWriter.Length == 0)
							{
								throw new Exception();
							}
							result = text;
						}
						catch
						{
							try
							{
								// The program and its arguments come from the same lookup table.
								// Both output streams are redirected, and standard error is read
								// to the end after standard output.
								Process process = Process.Start(new ProcessStartInfo(ResourceStrings.StringLookup.KqT1ttjTA(3966))
								{
									Arguments = ResourceStrings.StringLookup.KqT1ttjTA(3974),
									CreateNoWindow = true,
									RedirectStandardOutput = true,
									RedirectStandardError = true,
									RedirectStandardInput = true,
									UserName = Environment.UserName,
									UseShellExecute = false
								});
								string text2 = process.StandardOutput.ReadToEnd();
								process.StandardError.ReadToEnd();
								if (text2 == null)
								{
									text2 = "";
								}
								// The same looked-up string that served as the IOKit property key
								// is searched for in the output. If it is present, the last
								// space-separated token, with quotes and line breaks trimmed,
								// becomes the cached value. For example, an output ending in
								// "abc"\n yields abc.
								if (text2.IndexOf(ResourceStrings.StringLookup.KqT1ttjTA(3918)) >= 0)
								{
									string[] array = text2.Split(new char[]
									{
											' '
									}, StringSplitOptions.RemoveEmptyEntries);
									MacPlatform._OrderWriter = array[array.Length - 1].Trim(new char[]
									{
											'"',
											'\r',
											'\n'
									});
									// Returning from inside the lock still releases it.
									return MacPlatform._OrderWriter;
								}
							}
							catch
							{
							}
							// Reached when the process fails to start, when it throws, or when its
							// output lacks the search string.
							MacPlatform._OrderWriter = ResourceStrings.StringLookup.KqT1ttjTA(4120);
							result = MacPlatform._OrderWriter;
						}
					}
				}
				return result;
			}

			private const string m_ParamWriter = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

			private const string _RegWriter = "/System/Library/Frameworks/IOKit.framework/IOKit";

			private static bool definitionWriter = false;

			private static string _OrderWriter = "";

			private static object m_RepositoryWriter = new object();
		}

		/// <summary>
		/// Each field is filled once, when the class is first initialized, through the same
		/// StringLookup.KqT1ttjTA call used elsewhere in this file, so none of the values appear as
		/// literals.
		/// </summary>
		internal class LicenseWriters
		{
			internal static string m_IssuerWriter = ResourceStrings.StringLookup.KqT1ttjTA(4128);

			internal static string exceptionWriter = ResourceStrings.StringLookup.KqT1ttjTA(4174);

			internal static string _ProductWriter = ResourceStrings.StringLookup.KqT1ttjTA(4190);

			internal static string systemWriter = ResourceStrings.StringLookup.KqT1ttjTA(4240);

			internal static string m_ExporterWriter = ResourceStrings.StringLookup.KqT1ttjTA(4280);

			internal static string serviceWriter = ResourceStrings.StringLookup.KqT1ttjTA(4318);

			internal static string _CodeWriter = ResourceStrings.StringLookup.KqT1ttjTA(4350);

			internal static string consumerWriter = ResourceStrings.StringLookup.KqT1ttjTA(4388);

			internal static string structWriter = ResourceStrings.StringLookup.KqT1ttjTA(4434);

			internal static string m_ManagerWriter = ResourceStrings.StringLookup.KqT1ttjTA(4476);

			internal static string _ObserverWriter = ResourceStrings.StringLookup.KqT1ttjTA(4518);

			internal static string m_SerializerWriter = ResourceStrings.StringLookup.KqT1ttjTA(4556);

			internal static string m_BridgeWriter = ResourceStrings.StringLookup.KqT1ttjTA(4594);

			internal static string merchantWriter = ResourceStrings.StringLookup.KqT1ttjTA(4640);

			internal static string m_EventWriter = ResourceStrings.StringLookup.KqT1ttjTA(4674);

			internal static string m_BaseWriter = ResourceStrings.StringLookup.KqT1ttjTA(4736);

			internal static string prototypeWriter = ResourceStrings.StringLookup.KqT1ttjTA(4768);

			internal static string _MappingWriter = ResourceStrings.StringLookup.KqT1ttjTA(4794);

			internal static string helperWriter = ResourceStrings.StringLookup.KqT1ttjTA(4824);

			internal static string _StrategyWriter = ResourceStrings.StringLookup.KqT1ttjTA(4848);

			internal static string _QueueWriter = ResourceStrings.StringLookup.KqT1ttjTA(4886);

			internal static string _ProxyWriter = ResourceStrings.StringLookup.KqT1ttjTA(4918);

			internal static string _PredicateWriter = ResourceStrings.StringLookup.KqT1ttjTA(4960);

			internal static string ruleWriter = ResourceStrings.StringLookup.KqT1ttjTA(4996);

			internal static string advisorWriter = ResourceStrings.StringLookup.KqT1ttjTA(5034);

			internal static string _ParamsWriter = ResourceStrings.StringLookup.KqT1ttjTA(5068);

			internal static string _ProducerWriter = ResourceStrings.StringLookup.KqT1ttjTA(5104);

			internal static string rulesWriter = ResourceStrings.StringLookup.KqT1ttjTA(5132);

			internal static string m_PrinterWriter = ResourceStrings.StringLookup.KqT1ttjTA(5138);

			internal static string m_DescriptorWriter = ResourceStrings.StringLookup.KqT1ttjTA(5144);

			internal static string m_ProcessWriter = ResourceStrings.StringLookup.KqT1ttjTA(5150);

			internal static string connectionWriter = ResourceStrings.StringLookup.KqT1ttjTA(2242);

			internal static string composerWriter = ResourceStrings.StringLookup.KqT1ttjTA(2248);

			internal static string globalWriter = ResourceStrings.StringLookup.KqT1ttjTA(5156);

			internal static string _FacadeWriter = ResourceStrings.StringLookup.KqT1ttjTA(5162);

			internal static string _ConfigWriter = ResourceStrings.StringLookup.KqT1ttjTA(5168);

			internal static string _AttributeWriter = ResourceStrings.StringLookup.KqT1ttjTA(5174);

			internal static string m_MethodWriter = ResourceStrings.StringLookup.KqT1ttjTA(5180);

			internal static string _AuthenticationWriter = ResourceStrings.StringLookup.KqT1ttjTA(5186);

			internal static string m_FieldWriter = ResourceStrings.StringLookup.KqT1ttjTA(5192);

			internal static string m_IteratorWriter = ResourceStrings.StringLookup.KqT1ttjTA(5200);
		}

		internal sealed partial class RegistryKeyHandle : IDisposable
		{
			[DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegOpenKeyEx")]
			private static extern uint RegOpenKeyEx(nuint hKey, string lpSubKey, uint ulOptions, int samDesired, out nuint phkResult);

			[DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegCreateKeyEx")]
			private static extern int RegCreateKeyEx(nuint hKey, string lpSubKey, uint Reserved, string lpClass, uint dwOptions, int samDesired, nint lpSecurityAttributes, out nuint phkResult, out uint lpdwDisposition);

			[DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegQueryValueEx")]
			private static extern int RegQueryValueEx(nuint hKey, string lpValueName, nint lpReserved, out uint lpType, nint lpData, ref uint lpcbData);

			[DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegSetValueEx")]
			private static extern int RegSetValueEx(nuint hKey, string lpValueName, uint Reserved, uint dwType, nint lpData, uint cbData);

			[DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
			private static extern int RegCloseKey(nuint hKey);

			/// <summary>
			/// The constructor is private, so instances come only from factory methods such as
			/// Wrap.
			/// </summary>
			private RegistryKeyHandle(nuint keyHandle, int options, bool ownsHandle)
			{
				this.modelWriter = keyHandle;
				this.m_TaskWriter = options;
				this.filterWriter = ownsHandle;
			}

			/// <summary>
			/// The hive is cast through int before widening, so on a 64-bit process a value with
			/// its top bit set is sign-extended. For example, 0x80000001 becomes
			/// 0xFFFFFFFF80000001, while on 32-bit it stays 0x80000001. The wrapped handle is
			/// recorded as not owned.
			/// </summary>
			internal static EvaluationLicenseProvider.RegistryKeyHandle Wrap(uint hive, int options)
			{
				return new EvaluationLicenseProvider.RegistryKeyHandle((UIntPtr.Size == 8) ? new UIntPtr((ulong)(int)hive) : new UIntPtr(hive), options, false);
			}

			/// <summary>
			/// The native key handle that the advapi32 calls above take as hKey.
			/// </summary>
			private nuint modelWriter;

			/// <summary>
			/// The options value given to Wrap, stored unchanged.
			/// </summary>
			private readonly int m_TaskWriter;

			/// <summary>
			/// Whether this wrapper owns the handle; Wrap passes false.
			/// </summary>
			private readonly bool filterWriter;
		}
	}
}
