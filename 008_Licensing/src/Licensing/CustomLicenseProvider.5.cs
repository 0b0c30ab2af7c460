/*
 * Collects native helpers for the license provider: Win32 registry handles, a machine serial
 * number read through IOKit and CoreFoundation with a process fallback, a table of strings, and a
 * multi-address TCP server wrapper. RegistryKeyHandle wraps a native key handle and opens subkeys
 * relative to it. MachineSerialReader computes the serial once under a lock and caches it.
 * EventSource creates one ConnectionServer per local address, keeps them in stateItem, and
 * forwards frame and connection events to its handlers. Its PredicateCache keeps delegates in
 * static fields so that each LINQ predicate is created only once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace Licensing
{
	internal partial class CustomLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Two pointer-sized fields passed by value to CFStringGetCharacters as the range to copy.
		/// Location and Length narrow with IntPtr.ToInt32, which throws OverflowException on 64-bit
		/// processes when a value exceeds the int range.
		/// </summary>
		internal struct TextRange
		{
			private readonly IntPtr m_ValItem;

			private readonly IntPtr _ConfigItem;

			public int Location => m_ValItem.ToInt32();

			public int Length => _ConfigItem.ToInt32();

			public TextRange(long rangLocation, long rangLength)
			{
				m_ValItem = new IntPtr(rangLocation);
				_ConfigItem = new IntPtr(rangLength);
			}
		}

		internal sealed partial class RegistryKeyHandle : IDisposable
		{
			/// <summary>
			/// Native key handle. Zero makes OpenSubKey return null without calling the API.
			/// </summary>
			private nuint messageItem;

			/// <summary>
			/// Extra access flags ORed into every open request and passed on to each child handle.
			/// </summary>
			private readonly int m_WorkerItem;

			private readonly bool indexerItem;

			[DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
			private static extern uint RegOpenKeyEx(nuint hKey, string subKey, uint options, int sam, out UIntPtr resultKey);

			[DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
			private static extern int RegCreateKeyEx(nuint hKey, string subKey, uint reserved, string @class, uint options, int sam, IntPtr securityAttributes, out UIntPtr resultKey, out uint disposition);

			[DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
			private static extern int RegQueryValueEx(nuint hKey, string valueName, IntPtr reserved, out uint type, IntPtr data, ref uint dataSize);

			[DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
			private static extern int RegSetValueEx(nuint hKey, string valueName, uint reserved, uint type, IntPtr data, uint dataSize);

			[DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
			private static extern int RegCloseKey(nuint hKey);

			private RegistryKeyHandle(UIntPtr hKey, int sam, bool cloned)
			{
				messageItem = hKey;
				m_WorkerItem = sam;
				indexerItem = cloned;
			}

			/// <summary>
			/// On 64-bit processes the uint is cast to int before widening, so it is sign-extended.
			/// For example, 2147483649u becomes -2147483647 and then 0xFFFFFFFF80000001, the 64-bit
			/// form of the predefined root handle. On 32-bit processes the value is used unchanged.
			/// </summary>
			internal static RegistryKeyHandle CreateFromHandle(uint hKey, int regfulags)
			{
				return new RegistryKeyHandle((UIntPtr.Size == 8) ? 
					new UIntPtr((ulong)(int)hKey) : new UIntPtr(hKey), regfulags, cloned: false);
			}

			internal static RegistryKeyHandle CurrentUser()
			{
				return CreateFromHandle(2147483649u, 0);
			}

			internal static RegistryKeyHandle ConfiguredRoot()
			{
				return CreateFromHandle(m_UtilsSerializer, 0);
			}

			internal static RegistryKeyHandle Users()
			{
				return CreateFromHandle(2147483651u, 0);
			}

			internal static RegistryKeyHandle LocalMachine()
			{
				return CreateFromHandle(2147483650u, 0);
			}

			internal RegistryKeyHandle OpenSubKey(string subkey, bool writable = false)
			{
				if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || messageItem == UIntPtr.Zero)
				{
					return null;
				}
				// The base read access mask is combined with the stored flags. The writable flag
				// then adds further rights, so a writable handle can also read.
				int num = 131097 | m_WorkerItem;
				if (writable)
				{
					num |= 131078;
				}
				UIntPtr resultKey;
				// A return code of zero means success. Any other code, such as a missing key or
				// denied access, gives null rather than an exception. Child handles are created
				// with cloned set to true, which marks them as separate from the predefined root
				// handles.
				uint num2 = RegOpenKeyEx(messageItem, subkey, 0u, num, out resultKey);
				if (num2 == 0)
				{
					return new RegistryKeyHandle(resultKey, m_WorkerItem, cloned: true);
				}
				return null;
			}
		}

		internal class MachineSerialReader
		{
			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
			private static extern uint IOServiceGetMatchingService(uint masterPort, IntPtr matching);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
			private static extern IntPtr IOServiceMatching(string name);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
			private static extern IntPtr IORegistryEntryCreateCFProperty(uint entry, IntPtr key, IntPtr allocator, uint options);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
			private static extern int IOObjectRelease(uint o);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode, EntryPoint = "CFStringCreateWithCharacters")]
			private static extern IntPtr CFStringCreateWithCharacters(IntPtr alloc, string value, int count);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode, EntryPoint = "CFStringGetCharacters")]
			private static extern IntPtr CFStringGetCharacters(IntPtr theString, TextRange range, IntPtr buffer);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode, EntryPoint = "CFStringGetCharactersPtr")]
			private static extern IntPtr CFStringGetCharactersPtr(IntPtr theString);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
			public static extern uint CFGetTypeID(IntPtr ptr);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
			public static extern uint CFStringGetTypeID();

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", CharSet = CharSet.Unicode, EntryPoint = "CFStringGetLength")]
			private static extern int CFStringGetLength(IntPtr theString);

			private const string collectionItem = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

			private const string valueItem = "/System/Library/Frameworks/IOKit.framework/IOKit";

			/// <summary>
			/// Set at the start of the first GetMachineSerial call. From then on every call returns
			/// _TagItem unchanged, including a fallback value.
			/// </summary>
			private static bool m_ServerItem;

			private static string _TagItem = "";
			private static object m_ObjectItem = new object();

			public static IntPtr CreateCFString(string s)
			{
				return CFStringCreateWithCharacters(IntPtr.Zero, s, s.Length);
			}

			/// <summary>
			/// Returns null for a zero pointer. It uses the string's internal UTF-16 buffer when
			/// CFStringGetCharactersPtr exposes one. Otherwise it copies the characters into
			/// unmanaged memory of num * 2 bytes, builds the managed string from it, and frees that
			/// memory.
			/// </summary>
			private unsafe static string ReadCFString(IntPtr str)
			{
				if (str == IntPtr.Zero)
				{
					return null;
				}
				int num = CFStringGetLength(str);
				IntPtr intPtr = CFStringGetCharactersPtr(str);
				IntPtr intPtr2 = IntPtr.Zero;
				if (intPtr == IntPtr.Zero)
				{
					TextRange range = new TextRange(0L, num);
					intPtr2 = Marshal.AllocCoTaskMem(num * 2);
					CFStringGetCharacters(str, range, intPtr2);
					intPtr = intPtr2;
				}
				string result = new string((char*)(void*)intPtr, 0, num);
				if (intPtr2 != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(intPtr2);
				}
				return result;
			}

			/// <summary>
			/// Holding the lock makes concurrent first calls wait, so the lookup runs once. Later
			/// calls see the flag and return the cached value.
			/// </summary>
			public static string GetMachineSerial()
			{
				lock (m_ObjectItem)
				{
					if (m_ServerItem)
					{
						return _TagItem;
					}
					m_ServerItem = true;
					try
					{
						string text = string.Empty;
						// Looks up the first IOKit service that matches a name, using master port
						// 0. A zero result skips the property read and leaves text empty.
						uint num = IOServiceGetMatchingService(0u, IOServiceMatching(CryptoNative.CryptoUtilities.KqT1ttjTA(9508)));
						if (num != 0)
						{
							// The property key is passed as a newly created CFString. The value
							// read back is converted with ReadCFString, and the service object is
							// released afterwards.
							IntPtr intPtr = IORegistryEntryCreateCFProperty(num, CreateCFString(CryptoNative.CryptoUtilities.KqT1ttjTA(9556)), IntPtr.Zero, 0u);
							if (intPtr != IntPtr.Zero)
							{
								text = ReadCFString(intPtr);
							}
							IOObjectRelease(num);
						}
						_TagItem = text;
						// An empty or null serial is turned into an exception so that the catch
						// block runs the fallback. Native load failures on other platforms also
						// end up there.
						if (_TagItem == null || _TagItem.Length == 0)
						{
							throw new Exception();
						}
						return text;
					}
					catch
					{
						try
						{
							// The fallback runs an external command under the current user with
							// all three streams redirected and no shell.
							Process process = Process.Start(new ProcessStartInfo(CryptoNative.CryptoUtilities.KqT1ttjTA(9604))
							{
								Arguments = CryptoNative.CryptoUtilities.KqT1ttjTA(9612),
								CreateNoWindow = true,
								RedirectStandardOutput = true,
								RedirectStandardError = true,
								RedirectStandardInput = true,
								UserName = Environment.UserName,
								UseShellExecute = false
							});
							string text2 = process.StandardOutput.ReadToEnd();
							// Standard error is read to its end, and its content is ignored.
							process.StandardError.ReadToEnd();
							if (text2 == null)
							{
								text2 = "";
							}
							// Output is accepted only if it contains the same key string used for
							// the IOKit property. The last space-separated token is taken, with
							// quotes and line-break characters trimmed. For example, output ending
							// in `= "ABC123"\n` gives ABC123.
							if (text2.IndexOf(CryptoNative.CryptoUtilities.KqT1ttjTA(9556)) >= 0)
							{
								string[] array = text2.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
								_TagItem = array.Last().Trim('"', '\r', '\n');
								return _TagItem;
							}
						}
						catch
						{
						}
						// Reached when both lookups fail or the output lacks the key. The fixed
						// string returned here is cached like a real serial.
						_TagItem = CryptoNative.CryptoUtilities.KqT1ttjTA(9758);
						return _TagItem;
					}
				}
			}
		}

		/// <summary>
		/// Each string is resolved once, during static initialization of the type, by calling
		/// CryptoNative.CryptoUtilities.KqT1ttjTA with an integer argument.
		/// </summary>
		internal class KeyNameRegistry
		{
			internal static string _RegItem = CryptoNative.CryptoUtilities.KqT1ttjTA(9766);

			internal static string _AuthenticationItem = CryptoNative.CryptoUtilities.KqT1ttjTA(9812);

			internal static string _DatabaseItem = CryptoNative.CryptoUtilities.KqT1ttjTA(9828);

			internal static string _AnnotationItem = CryptoNative.CryptoUtilities.KqT1ttjTA(9878);

			internal static string _PrototypeItem = CryptoNative.CryptoUtilities.KqT1ttjTA(9918);

			internal static string m_SystemItem = CryptoNative.CryptoUtilities.KqT1ttjTA(9956);

			internal static string mapperItem = CryptoNative.CryptoUtilities.KqT1ttjTA(9988);

			internal static string helperItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10026);

			internal static string setterItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10072);

			internal static string _ResolverItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10114);

			internal static string dicItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10156);

			internal static string dispatcherItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10194);

			internal static string m_IssuerItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10232);

			internal static string _MerchantItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10278);

			internal static string visitorItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10312);

			internal static string invocationItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10374);

			internal static string _TemplateItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10406);

			internal static string _QueueItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10432);

			internal static string eventItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10462);

			internal static string readerItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10486);

			internal static string m_MethodItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10524);

			internal static string _ExporterItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10556);

			internal static string accountItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10598);

			internal static string _MappingItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10634);

			internal static string _AdvisorItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10672);

			internal static string m_FilterItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10706);

			internal static string _ModelItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10742);

			internal static string testItem = CryptoNative.CryptoUtilities.KqT1ttjTA(5432);

			internal static string m_CallbackItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10770);

			internal static string _PredicateItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10776);

			internal static string _ParamsItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10782);

			internal static string singletonItem = CryptoNative.CryptoUtilities.KqT1ttjTA(7880);

			internal static string m_AttributeItem = CryptoNative.CryptoUtilities.KqT1ttjTA(7886);

			internal static string m_PrinterItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10788);

			internal static string _RepositoryItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10794);

			internal static string proxyItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10800);

			internal static string m_ContainerItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10806);

			internal static string _ParameterItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10812);

			internal static string m_WrapperItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10818);

			internal static string _ProcessItem = CryptoNative.CryptoUtilities.KqT1ttjTA(10824);

			internal static string m_StatusItem = CryptoNative.CryptoUtilities.KqT1ttjTA(5438);
		}

		/// <summary>
		/// Makes the protected TcpListener.Active flag public so that EventSource can ask whether a
		/// binding's listener is running.
		/// </summary>
		internal class ActiveTcpListener : TcpListener
		{
			public ActiveTcpListener(IPEndPoint endPoint) : base(endPoint)
			{
			}

			public ActiveTcpListener(IPAddress localaddr, int port) : base(localaddr, port)
			{
			}

			public bool IsActive()
			{
				return base.Active;
			}
		}

		internal partial class EventSource
		{
			/// <summary>
			/// Binds every address returned by z7h6O4Q85f on the same port. A SocketException on
			/// one address is noted and the loop continues. The call throws if no binding ends up
			/// listening. With allowPartialBind set to false, any single failure stops all bindings
			/// and throws the same message.
			/// </summary>
			public EventSource BindAllAddresses(int port, bool allowPartialBind = true)
			{
				IEnumerable<IPAddress> enumerable = z7h6O4Q85f();
				bool flag = false;
				foreach (IPAddress item in enumerable)
				{
					try
					{
						AddBinding(item, port);
					}
					catch (SocketException)
					{
						flag = true;
					}
				}
				if (!AnyListening())
				{
					throw new InvalidOperationException(CryptoNative.CryptoUtilities.KqT1ttjTA(9454));
				}
				if (flag && !allowPartialBind)
				{
					Stop(false);
					throw new InvalidOperationException(CryptoNative.CryptoUtilities.KqT1ttjTA(9454));
				}
				return this;
			}

			/// <summary>
			/// The ConnectionServer is constructed before Add, so a constructor that throws leaves
			/// stateItem unchanged. Returns this, so calls can be chained.
			/// </summary>
			public EventSource AddBinding(IPAddress address, int port)
			{
				ConnectionServer item = new ConnectionServer(this, address, port);
				stateItem.Add(item);
				return this;
			}

			/// <summary>
			/// Binds only addresses of the given family. Any exception is swallowed and its text is
			/// written to threadItem, so only the last failure's text remains there. This method
			/// never throws on a failed bind.
			/// </summary>
			public EventSource BindFamily(int port, AddressFamily addressFamily)
			{
				FamilyFilter familyFilter = new FamilyFilter();
				familyFilter.addressFamilyFilter = addressFamily;
				foreach (IPAddress item in z7h6O4Q85f().Where<IPAddress>(familyFilter.MatchesFamily))
				{
					try
					{
						AddBinding(item, port);
					}
					catch (Exception ex)
					{
						threadItem = ex.ToString();
					}
				}
				return this;
			}

			/// <summary>
			/// The delegate is created on first use and stored in PredicateCache. Later calls reuse
			/// it.
			/// </summary>
			public bool AnyListening()
			{
				return stateItem.Any(PredicateCache.AnyActiveFilter ?? (PredicateCache.AnyActiveFilter = new Func<ConnectionServer, bool>(PredicateCache.Instance.IsBindingActive)));
			}

			/// <summary>
			/// With disposing set, every open connection is closed first. The connection list is
			/// copied to an array so that the collection can change while the loop runs.
			/// </summary>
			public void Stop(bool disposing)
			{
				if (disposing)
				{
					foreach (ConnectionServer state in stateItem)
					{
						foreach (Connection socket in state.GetConnections().ToArray<Connection>())
						{
							socket.tX0VzB3Ecn();
						}
					}
				}
				// All is used only to visit every binding. ReleaseBinding always returns true, so
				// All never stops early.
				stateItem.All(PredicateCache.AllReleasedFilter ?? (PredicateCache.AllReleasedFilter = new Func<ConnectionServer, bool>(PredicateCache.Instance.ReleaseBinding)));
				// Polls every 100 ms until no listener reports active. There is no time limit, so
				// this blocks as long as any listener stays active. The list is cleared
				// afterwards.
				while (stateItem.Any(PredicateCache.PendingFilter ?? (PredicateCache.PendingFilter = new Func<ConnectionServer, bool>(PredicateCache.Instance.IsBindingListening))))
				{
					Thread.Sleep(100);
				}
				stateItem.Clear();
			}

			/// <summary>
			/// Total open connections over all bindings, or zero when none are bound.
			/// </summary>
			public int ConnectionCount()
			{
				return stateItem.Sum(PredicateCache.ConnectionCounter ?? (PredicateCache.ConnectionCounter = new Func<ConnectionServer, int>(PredicateCache.Instance.GetConnectionCount)));
			}

			/// <summary>
			/// The handler is raised with this EventSource as sender. Nothing happens when no
			/// handler is attached.
			/// </summary>
			internal void OnFrameReceived(Frame frame)
			{
				if (m_DecoratorItem != null)
				{
					m_DecoratorItem(this, frame);
				}
			}

			internal void OnConnectionEstablished(ConnectionServer server, Connection connection)
			{
				if (m_CustomerItem != null)
				{
					m_CustomerItem(this, connection);
				}
			}

			internal void OnConnectionClosed(ConnectionServer server, Connection connection)
			{
				if (refItem != null)
				{
					refItem(this, connection);
				}
			}

			private int ResolveAddressIndex(IPAddress IpAddress)
			{
				return DbS6EwGwsJ(IpAddress);
			}

			/// <summary>
			/// A single shared instance whose methods back the static delegate fields. Each field
			/// is assigned on first use through the ?? pattern in EventSource.
			/// </summary>
			[Serializable]
			private sealed class PredicateCache
			{
				public static readonly PredicateCache Instance;

				public static Func<NetworkInterface, bool> IsUpInterfaceFilter;

				public static Func<NetworkInterface, bool> IsUpNicFilter;

				public static Func<ConnectionServer, bool> AnyActiveFilter;

				public static Func<ConnectionServer, bool> AllReleasedFilter;

				public static Func<ConnectionServer, bool> PendingFilter;

				public static Func<ConnectionServer, int> ConnectionCounter;

				static PredicateCache()
				{
					Instance = new PredicateCache();
				}

				/// <summary>
				/// True only when the interface status is Up. Statuses such as Down, Dormant,
				/// Testing or Unknown all return false.
				/// </summary>
				internal bool IsInterfaceUp(NetworkInterface ni)
				{
					return ni.OperationalStatus == OperationalStatus.Up;
				}

				internal bool IsNicUp(NetworkInterface nic)
				{
					return nic.OperationalStatus == OperationalStatus.Up;
				}

				internal bool IsBindingActive(ConnectionServer l)
				{
					return l.lF1V8F017F().IsActive();
				}

				/// <summary>
				/// Passes true to bWRVum0Rsl and always returns true, so that the All call in Stop
				/// visits every binding.
				/// </summary>
				internal bool ReleaseBinding(ConnectionServer l)
				{
					bool num;
					l.bWRVum0Rsl(num = true);
					return num;
				}

				/// <summary>
				/// Same check as IsBindingActive. Stop uses it as a separate cached delegate in its
				/// wait loop.
				/// </summary>
				internal bool IsBindingListening(ConnectionServer l)
				{
					return l.lF1V8F017F().IsActive();
				}

				internal int GetConnectionCount(ConnectionServer l)
				{
					return l.GetConnectionCount();
				}
			}

			/// <summary>
			/// Holds one address so that its MatchesAddress method can be used as a predicate over
			/// unicast address entries. The comparison uses IPAddress.Equals.
			/// </summary>
			private sealed class AddressMatcher
			{
				public IPAddress addr;

				public Func<UnicastIPAddressInformation, bool> MatchFilter;

				internal bool MatchesAddress(UnicastIPAddressInformation u)
				{
					return u.Address.Equals(addr);
				}
			}

			/// <summary>
			/// Holds the family that BindFamily asks for, so MatchesFamily can be passed to Where
			/// as a method group.
			/// </summary>
			private sealed class FamilyFilter
			{
				public AddressFamily addressFamilyFilter;

				internal bool MatchesFamily(IPAddress ip)
				{
					return ip.AddressFamily == addressFamilyFilter;
				}
			}
		}
	}
}
