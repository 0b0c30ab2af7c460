/*
 * Collects the machine's active IP addresses and runs TCP listeners on them, and reads host
 * identifiers for the license provider. BMi6FV47gJ0X8Ixdpi keeps its fgLUy01NmaTeUUS3oB listeners
 * in templateComposer. StartListening and AddListeners fill that list from GetLocalAddresses,
 * IsListening and GetConnectionCount query it, Stop drains and empties it, and the Raise methods
 * pass events on to handlers. MacHardwareId reads a platform identifier through IOKit and
 * CoreFoundation once per process, falling back to an external command and then to a fixed string.
 * LicenseStrings loads its strings once in a static constructor, and y9vuPUhw12YVMofZ0e wraps a
 * native registry key handle.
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

namespace wJB9PfBiQuymWOYqIs
{
	internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
	{
		internal partial class BMi6FV47gJ0X8Ixdpi
		{
			public IEnumerable<IPAddress> GetLocalAddresses()
			{
				// A list with a Contains check is used so an address bound to several interfaces
				// appears once, keeping the order in which it was first met.
				List<IPAddress> list = new List<IPAddress>();
				// Only interfaces whose status is Up are scanned, so addresses on disabled or
				// disconnected adapters are never offered for listening.
				foreach (NetworkInterface networkInterface in Enumerable.Where(NetworkInterface.GetAllNetworkInterfaces(), (NetworkInterface nic) => nic.OperationalStatus == OperationalStatus.Up))
				{
					foreach (UnicastIPAddressInformation unicastAddress in networkInterface.GetIPProperties().UnicastAddresses)
					{
						if (!list.Contains(unicastAddress.Address))
						{
							list.Add(unicastAddress.Address);
						}
					}
				}
				// Higher ranks come first. OrderByDescending is a stable sort, so addresses with
				// equal rank keep their discovery order. For example, ranks 1, 3, 1 become 3, 1,
				// 1.
				return Enumerable.ToList(Enumerable.OrderByDescending(list, new Func<IPAddress, int>(GetAddressRank)));
			}

			public BMi6FV47gJ0X8Ixdpi StartListening(int port, bool allowPartial = true)
			{
				// Every address is tried, so one bad address does not stop the others from being
				// bound.
				IEnumerable<IPAddress> addresses = GetLocalAddresses();
				bool failed = false;
				foreach (IPAddress address in addresses)
				{
					try
					{
						AddListener(address, port);
					}
					catch (SocketException)
					{
						// Only socket errors count as a partial failure; any other exception
						// thrown while creating a listener escapes this method unhandled.
						failed = true;
					}
				}
				// This check comes before the partial-failure check, so when nothing is active the
				// same exception is thrown whatever allowPartial says.
				if (!IsListening())
				{
					throw new InvalidOperationException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10446));
				}
				if (failed && !allowPartial)
				{
					// Listeners that did start are shut down before throwing, so a strict start
					// leaves none running. Their open connections are left alone because false is
					// passed.
					Stop(false);
					throw new InvalidOperationException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10446));
				}
				return this;
			}

			public BMi6FV47gJ0X8Ixdpi AddListener(IPAddress address, int port)
			{
				// The listener is added to templateComposer only after its constructor returns, so
				// a listener whose constructor throws is never tracked.
				fgLUy01NmaTeUUS3oB item = new fgLUy01NmaTeUUS3oB(this, address, port);
				templateComposer.Add(item);
				return this;
			}

			public BMi6FV47gJ0X8Ixdpi AddListeners(int port, AddressFamily addressFamily)
			{
				// Only local addresses of the requested family are used, in the same rank order
				// that GetLocalAddresses returns.
				foreach (IPAddress item in Enumerable.Where(GetLocalAddresses(), (IPAddress ip) => ip.AddressFamily == addressFamily))
				{
					try
					{
						AddListener(item, port);
					}
					catch (Exception ex)
					{
						// Any exception is swallowed and only its text is kept. Each failure
						// overwrites the previous one, so only the last error survives.
						m_RoleComposer = ex.ToString();
					}
				}
				// Unlike StartListening, this method does not check whether any listener actually
				// became active.
				return this;
			}

			public bool IsListening()
			{
				// Returns true as soon as one listener reports active; an empty list gives false.
				return Enumerable.Any(templateComposer, (fgLUy01NmaTeUUS3oB l) => l.lF1V8F017F().IsActive());
			}

			public void Stop(bool closeConnections)
			{
				if (closeConnections)
				{
					foreach (fgLUy01NmaTeUUS3oB listener in templateComposer)
					{
						// The connections are copied to an array first, so the loop still works if
						// closing a connection changes the listener's own collection.
						foreach (kY8O2GgUwYRokbXwhE connection in Enumerable.ToArray(listener.b03VcxaC2q()))
						{
							connection.tX0VzB3Ecn();
						}
					}
				}
				// The delegate always returns true, so All visits every listener and calls
				// bWRVum0Rsl(true) on each one.
				Enumerable.All(templateComposer, delegate(fgLUy01NmaTeUUS3oB l)
				{
					l.bWRVum0Rsl(true);
					return true;
				});
				// Polls every 100 ms until no listener reports active. There is no time limit, so
				// Stop returns only once all of them have stopped.
				while (Enumerable.Any(templateComposer, (fgLUy01NmaTeUUS3oB l) => l.lF1V8F017F().IsActive()))
				{
					Thread.Sleep(100);
				}
				// The list is cleared only after every listener is inactive, so a later
				// StartListening begins with an empty set.
				templateComposer.Clear();
			}

			public int GetConnectionCount()
			{
				// Adds up the per-listener counts from RevVYQoILq; it gives 0 when no listeners
				// are registered.
				return Enumerable.Sum(templateComposer, (fgLUy01NmaTeUUS3oB l) => l.RevVYQoILq());
			}

			internal void RaiseContextEvent(UGGj9TyLMy5iCwZGiE args)
			{
				// The handler is checked for null so that raising an event with no subscribers
				// does nothing.
				if (contextComposer != null)
				{
					contextComposer(this, args);
				}
			}

			internal void RaiseConnectionOpened(fgLUy01NmaTeUUS3oB listener, kY8O2GgUwYRokbXwhE connection)
			{
				if (_AlgoComposer != null)
				{
					// Handlers get this object as the sender and the connection as the argument;
					// the listener argument is not passed on.
					_AlgoComposer(this, connection);
				}
			}

			internal void RaiseConnectionClosed(fgLUy01NmaTeUUS3oB listener, kY8O2GgUwYRokbXwhE connection)
			{
				if (m_FieldComposer != null)
				{
					m_FieldComposer(this, connection);
				}
			}

			private int GetAddressRank(IPAddress address)
			{
				// Delegates to DbS6EwGwsJ; GetLocalAddresses uses the result as a sort key, with
				// larger values preferred.
				return DbS6EwGwsJ(address);
			}
		}

		/// <summary>
		/// Subclasses TcpListener to make its protected Active flag readable. The listener code
		/// polls this flag to tell whether a socket is still accepting.
		/// </summary>
		internal class ActiveTcpListener : TcpListener
		{
			public ActiveTcpListener(IPEndPoint localEndPoint)
				: base(localEndPoint)
			{
				XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
			}

			public ActiveTcpListener(IPAddress localAddress, int port)
				: base(localAddress, port)
			{
				XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
			}

			public bool IsActive()
			{
				return base.Active;
			}
		}

		/// <summary>
		/// Mirrors the CoreFoundation range struct, whose two fields are signed and pointer-sized.
		/// IntPtr keeps that layout on both 32- and 64-bit processes when it is passed by value to
		/// CFStringGetCharacters.
		/// </summary>
		internal struct CFRange
		{
			private readonly IntPtr _location;

			private readonly IntPtr _length;

			public int Location
			{
				get
				{
					// On a 64-bit process ToInt32 throws OverflowException if the stored value
					// does not fit in an int.
					return _location.ToInt32();
				}
			}

			public int GetLength()
			{
				return _length.ToInt32();
			}

			public CFRange(long location, long length)
			{
				XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
				_location = new IntPtr(location);
				_length = new IntPtr(length);
			}
		}

		internal class MacHardwareId
		{
			private const string CoreFoundationPath = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

			private const string IOKitPath = "/System/Library/Frameworks/IOKit.framework/IOKit";

			private static bool _resolved;

			private static string _platformUuid;

			private static object _syncRoot;

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
			private static extern uint IOServiceGetMatchingService(uint masterPort, IntPtr matching);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
			private static extern IntPtr IOServiceMatching(string name);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
			private static extern IntPtr IORegistryEntryCreateCFProperty(uint entry, IntPtr key, IntPtr allocator, uint options);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
			private static extern int IOObjectRelease(uint service);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
			private static extern IntPtr CFStringCreateWithCharacters(IntPtr allocator, string chars, int numChars);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
			private static extern IntPtr CFStringGetCharacters(IntPtr theString, CFRange range, IntPtr buffer);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
			private static extern IntPtr CFStringGetCharactersPtr(IntPtr theString);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
			public static extern uint CFGetTypeID(IntPtr cf);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
			public static extern uint CFStringGetTypeID();

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
			private static extern int CFStringGetLength(IntPtr theString);

			public static IntPtr CreateCFString(string value)
			{
				// Passes the default allocator (zero) and the UTF-16 length of value. A null value
				// throws before the native call is made.
				return CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);
			}

			private unsafe static string ReadCFString(IntPtr cfString)
			{
				if (cfString == IntPtr.Zero)
				{
					return null;
				}
				int length = CFStringGetLength(cfString);
				// CoreFoundation may return a direct pointer to its internal UTF-16 storage; when
				// it cannot, zero comes back and the characters must be copied out.
				IntPtr chars = CFStringGetCharactersPtr(cfString);
				IntPtr buffer = IntPtr.Zero;
				if (chars == IntPtr.Zero)
				{
					CFRange range = new CFRange(0L, length);
					// The buffer is sized in bytes at two per UTF-16 unit. For example, a
					// 36-character string needs 72 bytes.
					buffer = Marshal.AllocCoTaskMem(length * 2);
					CFStringGetCharacters(cfString, range, buffer);
					chars = buffer;
				}
				// The string constructor copies the characters, so the temporary buffer can be
				// freed straight after without affecting the result.
				string result = new string((char*)(void*)chars, 0, length);
				if (buffer != IntPtr.Zero)
				{
					// Only the buffer allocated here is freed; a direct pointer belongs to the
					// CFString and must not be released.
					Marshal.FreeCoTaskMem(buffer);
				}
				return result;
			}

			public static string GetPlatformUuid()
			{
				// The lock makes concurrent first callers wait, so the lookup runs at most once
				// and all callers see the same cached value.
				lock (_syncRoot)
				{
					if (_resolved)
					{
						return _platformUuid;
					}
					// The flag is set before the attempt, so even a failed lookup is not retried.
					// Later calls return whatever value this first call stored.
					_resolved = true;
					try
					{
						string text = string.Empty;
						uint service = IOServiceGetMatchingService(0u, IOServiceMatching(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10500)));
						// A zero service means no matching registry entry was found, so text stays
						// empty and the fallback path below runs.
						if (service != 0)
						{
							IntPtr property = IORegistryEntryCreateCFProperty(service, CreateCFString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10548)), IntPtr.Zero, 0u);
							if (property != IntPtr.Zero)
							{
								text = ReadCFString(property);
							}
							// The service object is released once the property has been read,
							// whether or not the property was found.
							IOObjectRelease(service);
						}
						_platformUuid = text;
						if (_platformUuid == null || _platformUuid.Length == 0)
						{
							// An empty or null identifier is treated like a failure, so control
							// moves into the catch block to try the external command.
							throw new Exception();
						}
						return text;
					}
					catch
					{
						try
						{
							Process process = Process.Start(new ProcessStartInfo(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10596))
							{
								Arguments = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10604),
								CreateNoWindow = true,
								RedirectStandardOutput = true,
								RedirectStandardError = true,
								RedirectStandardInput = true,
								UserName = Environment.UserName,
								UseShellExecute = false
							});
							string output = process.StandardOutput.ReadToEnd();
							// Standard error is read to its end and discarded.
							process.StandardError.ReadToEnd();
							if (output == null)
							{
								output = "";
							}
							// The output is parsed only if it contains the same key string that
							// was used as the registry property name.
							if (output.IndexOf(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10548)) >= 0)
							{
								string[] array = output.Split(new char[1]
								{
									' '
								}, StringSplitOptions.RemoveEmptyEntries);
								// The last space-separated token of the whole output is taken, not
								// the token on the matching line. Quotes and line endings are
								// trimmed from it, so a final token of "X"\n becomes X.
								_platformUuid = array[array.Length - 1].Trim(new char[3]
								{
									'"',
									'\r',
									'\n'
								});
								return _platformUuid;
							}
						}
						catch
						{
						}
						// Reached when both the native lookup and the command fail, or when the
						// output lacks the key. A fixed string is cached so callers always get a
						// value.
						_platformUuid = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10750);
						return _platformUuid;
					}
				}
			}

			public MacHardwareId()
			{
				XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
			}

			static MacHardwareId()
			{
				XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
				// These start values make the first GetPlatformUuid call perform the lookup, and
				// _syncRoot must exist before any call takes the lock.
				_resolved = false;
				_platformUuid = "";
				_syncRoot = new object();
			}
		}

		/// <summary>
		/// Holds strings that are looked up once by numeric key. They are all loaded together when
		/// any member of the class is first used.
		/// </summary>
		internal class LicenseStrings
		{
			internal static string exceptionComposer;

			internal static string _InvocationComposer;

			internal static string m_ReaderComposer;

			internal static string m_ProcessComposer;

			internal static string m_RegComposer;

			internal static string messageComposer;

			internal static string parserComposer;

			internal static string refComposer;

			internal static string _ParamsComposer;

			internal static string m_PoolComposer;

			internal static string m_AttrComposer;

			internal static string dicComposer;

			internal static string watcherComposer;

			internal static string importerComposer;

			internal static string _SerializerComposer;

			internal static string _FilterComposer;

			internal static string _RequestComposer;

			internal static string m_PolicyComposer;

			internal static string _ServerComposer;

			internal static string _IteratorComposer;

			internal static string m_BridgeComposer;

			internal static string _BroadcasterComposer;

			internal static string m_ListenerComposer;

			internal static string _StateComposer;

			internal static string m_InterpreterComposer;

			internal static string m_SpecificationComposer;

			internal static string _CreatorComposer;

			internal static string m_IndexerComposer;

			internal static string reponseComposer;

			internal static string m_CandidateComposer;

			internal static string serviceComposer;

			internal static string repositoryComposer;

			internal static string eventComposer;

			internal static string stubComposer;

			internal static string m_TokenComposer;

			internal static string _MethodComposer;

			internal static string facadeComposer;

			internal static string m_WrapperComposer;

			internal static string m_BaseComposer;

			internal static string _ObjectComposer;

			internal static string _DescriptorComposer;

			public LicenseStrings()
			{
				XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
			}

			/// <summary>
			/// Every field is assigned here, so reading any field triggers the whole set of lookups
			/// in this order.
			/// </summary>
			static LicenseStrings()
			{
				XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
				exceptionComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10758);
				_InvocationComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10804);
				m_ReaderComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10820);
				m_ProcessComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10870);
				m_RegComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10910);
				messageComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10948);
				parserComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10980);
				refComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11018);
				_ParamsComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11064);
				m_PoolComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11106);
				m_AttrComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11148);
				dicComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11186);
				watcherComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11224);
				importerComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11270);
				_SerializerComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11304);
				_FilterComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11366);
				_RequestComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11398);
				m_PolicyComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11424);
				_ServerComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11454);
				_IteratorComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11478);
				m_BridgeComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11516);
				_BroadcasterComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11548);
				m_ListenerComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11590);
				_StateComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11626);
				m_InterpreterComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11664);
				m_SpecificationComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11698);
				_CreatorComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11734);
				m_IndexerComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11762);
				reponseComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11768);
				m_CandidateComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11774);
				serviceComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11780);
				repositoryComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8890);
				eventComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8896);
				stubComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11786);
				m_TokenComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11792);
				_MethodComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11798);
				facadeComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11804);
				m_WrapperComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11810);
				m_BaseComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11816);
				_ObjectComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11822);
				_DescriptorComposer = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11830);
			}
		}

		internal sealed partial class y9vuPUhw12YVMofZ0e : IDisposable
		{
			/// <summary>
			/// The native key handle that the registry calls operate on.
			/// </summary>
			private nuint _ValueComposer;

			/// <summary>
			/// The registry view value supplied at creation; FromRootKey callers pass it in
			/// unchanged.
			/// </summary>
			private readonly int decoratorComposer;

			/// <summary>
			/// Records whether this wrapper owns the handle. Root keys are created with false,
			/// which marks them as shared rather than owned by this object.
			/// </summary>
			private readonly bool m_TestComposer;

			[DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
			private static extern uint RegOpenKeyEx(nuint hKey, string subKey, uint options, int samDesired, out nuint result);

			[DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
			private static extern int RegCreateKeyEx(nuint hKey, string subKey, uint reserved, string className, uint options, int samDesired, IntPtr securityAttributes, out nuint result, out uint disposition);

			[DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
			private static extern int RegQueryValueEx(nuint hKey, string valueName, IntPtr reserved, out uint type, IntPtr data, ref uint dataSize);

			[DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
			private static extern int RegSetValueEx(nuint hKey, string valueName, uint reserved, uint type, IntPtr data, uint dataSize);

			[DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
			private static extern int RegCloseKey(nuint hKey);

			private y9vuPUhw12YVMofZ0e(nuint handle, int view, bool ownsHandle)
			{
				XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
				_ValueComposer = handle;
				decoratorComposer = view;
				m_TestComposer = ownsHandle;
			}

			internal static y9vuPUhw12YVMofZ0e FromRootKey(uint rootKey, int view)
			{
				// On 64-bit the uint is cast to int and then widened, which sign-extends it. For
				// example, 2147483649 becomes 0xFFFFFFFF80000001, the pointer form Windows uses
				// for predefined root keys. On 32-bit the value is used as it is.
				return new y9vuPUhw12YVMofZ0e((UIntPtr.Size == 8) ? new UIntPtr((ulong)(int)rootKey) : new UIntPtr(rootKey), view, false);
			}

			internal static y9vuPUhw12YVMofZ0e CurrentUser()
			{
				// Uses view 0 and creates a non-owning wrapper through FromRootKey.
				return FromRootKey(2147483649u, 0);
			}
		}
	}
}
