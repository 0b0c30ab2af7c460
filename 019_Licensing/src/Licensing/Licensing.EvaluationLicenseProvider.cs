/*
 * Sets up TCP listeners on the local addresses of network interfaces that are up, reads a hardware
 * serial number on macOS through IOKit and CoreFoundation, and declares native registry and
 * text-range helpers. ListenerBuilder gathers unicast addresses and orders them by priority. It
 * creates one BoundListener per address and port in its wrapperVisitor list and forwards open,
 * close and message events to its subscribers. StopListeners tears those listeners down and waits
 * until none is active. HardwareSerialReader caches its result behind a lock, so its lookup runs
 * once per process, and LicensePaths loads its strings from the resource table once, on first use
 * of the type.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace Licensing
{
	internal partial class EvaluationLicenseProvider : LicenseProvider
	{
		internal partial class ListenerBuilder
		{
			/// <summary>
			/// Holds the methods used as LINQ predicates and selectors below. The static delegate
			/// fields are created lazily on first use and then shared by every ListenerBuilder.
			/// </summary>
			private sealed class DelegateCache
			{
				/// <summary>
				/// Single shared target for the cached delegates; the methods keep no state, so one
				/// instance serves every call.
				/// </summary>
				public static readonly EvaluationLicenseProvider.ListenerBuilder.DelegateCache Instance = new EvaluationLicenseProvider.ListenerBuilder.DelegateCache();

				public static Func<NetworkInterface, bool> UpInterfaceFilter;

				public static Func<NetworkInterface, bool> UpInterfaceSelector;

				public static Func<EvaluationLicenseProvider.BoundListener, bool> ActiveListenerFilter;

				public static Func<EvaluationLicenseProvider.BoundListener, bool> StoppedListenerFilter;

				public static Func<EvaluationLicenseProvider.BoundListener, bool> ActiveListenerWaitFilter;

				public static Func<EvaluationLicenseProvider.BoundListener, int> BindingCountSelector;

				internal bool IsNetworkUp(NetworkInterface ni)
				{
					return ni.OperationalStatus == OperationalStatus.Up;
				}

				/// <summary>
				/// True only for OperationalStatus.Up, so GetLocalIPAddresses skips interfaces that
				/// are down, testing, dormant or of unknown status.
				/// </summary>
				internal bool IsInterfaceUp(NetworkInterface nic)
				{
					return nic.OperationalStatus == OperationalStatus.Up;
				}

				/// <summary>
				/// Reads TcpListener's protected Active flag through ActiveTcpListener.IsActive, so
				/// this is true from Start until Stop.
				/// </summary>
				internal bool IsListenerActive(EvaluationLicenseProvider.BoundListener listener)
				{
					return listener.GetListener().IsActive();
				}

				/// <summary>
				/// Passes true to Stop and always returns true, so Enumerable.All in StopListeners
				/// never short-circuits and reaches every listener.
				/// </summary>
				internal bool DeactivateListener(EvaluationLicenseProvider.BoundListener listener)
				{
					bool stopping;
					listener.Stop(stopping = true);
					return stopping;
				}

				internal bool HasActiveListener(EvaluationLicenseProvider.BoundListener listener)
				{
					return listener.GetListener().IsActive();
				}

				/// <summary>
				/// Feeds ListenerCount, which totals these per-listener values.
				/// </summary>
				internal int GetBindingCount(EvaluationLicenseProvider.BoundListener listener)
				{
					return listener.ResponseCount();
				}
			}

			private sealed class AddressMatchClosure
			{
				public IPAddress addr;

				public Func<UnicastIPAddressInformation, bool> AddressFilter;

				/// <summary>
				/// Compares with IPAddress.Equals, so two separate instances holding the same
				/// address match.
				/// </summary>
				internal bool MatchesAddress(UnicastIPAddressInformation info)
				{
					return info.Address.Equals(this.addr);
				}
			}

			private sealed class FamilyFilterClosure
			{
				public AddressFamily addressFamilyFilter;

				/// <summary>
				/// Matches the exact family; an IPv4-mapped IPv6 address reports InterNetworkV6,
				/// not InterNetwork.
				/// </summary>
				internal bool MatchesFamily(IPAddress ip)
				{
					return ip.AddressFamily == this.addressFamilyFilter;
				}
			}

			/// <summary>
			/// Collects unicast addresses from interfaces that are up, drops duplicates, and
			/// returns them highest priority first.
			/// </summary>
			public IEnumerable<IPAddress> GetLocalIPAddresses()
			{
				List<IPAddress> addresses = new List<IPAddress>();
				IEnumerable<NetworkInterface> interfaces = NetworkInterface.GetAllNetworkInterfaces();
				Func<NetworkInterface, bool> filter;
				// Builds the filter delegate once and stores it in the shared cache; two threads
				// racing here would only create two equal delegates.
				if ((filter = EvaluationLicenseProvider.ListenerBuilder.DelegateCache.UpInterfaceSelector) == null)
				{
					filter = (EvaluationLicenseProvider.ListenerBuilder.DelegateCache.UpInterfaceSelector = new Func<NetworkInterface, bool>(EvaluationLicenseProvider.ListenerBuilder.DelegateCache.Instance.IsInterfaceUp));
				}
				IEnumerator<NetworkInterface> enumerator = interfaces.Where(filter).GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						NetworkInterface current = enumerator.Current;
						// The Contains check runs against the growing list, so an address reported
						// by two interfaces is kept once, from the first interface that lists it.
						// The check is linear, so the cost grows with the square of the address
						// count.
						foreach (UnicastIPAddressInformation current2 in from ip in current.GetIPProperties().UnicastAddresses
						where !addresses.Contains(ip.Address)
						select ip)
						{
							addresses.Add(current2.Address);
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						enumerator.Dispose();
					}
				}
				// OrderByDescending is stable, so addresses with equal GetAddressPriority scores
				// keep their discovery order. For example, scores 5, 1, 5 yield both 5s first in
				// their original order, then the 1. ToList returns a fresh list that is not tied
				// to the query.
				return addresses.OrderByDescending(new Func<IPAddress, int>(this.ScoreAddress)).ToList<IPAddress>();
			}

			/// <summary>
			/// Binds the port on every local address in priority order. Only SocketException is
			/// absorbed per address; any other exception from AddBinding leaves the method at once,
			/// and the bindings made so far stay in the list.
			/// </summary>
			public EvaluationLicenseProvider.ListenerBuilder ListenOnPort(int port, bool ignoreErrors = true)
			{
				bool failed = false;
				IEnumerator<IPAddress> enumerator = this.GetLocalIPAddresses().GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						IPAddress current = enumerator.Current;
						try
						{
							this.AddBinding(current, port);
						}
						catch (SocketException)
						{
							failed = true;
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						enumerator.Dispose();
					}
				}
				// Throws when no listener is active, even if ignoreErrors is true, so a caller
				// never gets back a builder that listens nowhere.
				if (!this.HasListeners())
				{
					throw new InvalidOperationException(ResourceStrings.StringTable.GetString(62436));
				}
				// With ignoreErrors false, one failed address is fatal: listeners added so far are
				// stopped without closing their bindings, then the same exception is thrown.
				// Example: three addresses, one already in use; the default returns with two
				// listeners, while false stops both and throws.
				if (failed && !ignoreErrors)
				{
					this.StopListeners(false);
					throw new InvalidOperationException(ResourceStrings.StringTable.GetString(62436));
				}
				return this;
			}

			/// <summary>
			/// Creates one BoundListener for the address and port, passing it this builder, and
			/// appends it to wrapperVisitor. Exceptions from the BoundListener constructor reach
			/// the caller; ListenOnPort and AddBindingsForFamily catch them.
			/// </summary>
			public EvaluationLicenseProvider.ListenerBuilder AddBinding(IPAddress address, int port)
			{
				EvaluationLicenseProvider.BoundListener listener = new EvaluationLicenseProvider.BoundListener(this, address, port);
				this.wrapperVisitor.Add(listener);
				return this;
			}

			/// <summary>
			/// Binds only the local addresses of the given family. Every failure is swallowed and
			/// the text of the latest exception is kept in methodVisitor, so a later failure
			/// replaces an earlier one's text, and full success leaves the field as it was.
			/// </summary>
			public EvaluationLicenseProvider.ListenerBuilder AddBindingsForFamily(int port, AddressFamily family)
			{
				// The closure captures the family for the Where predicate.
				EvaluationLicenseProvider.ListenerBuilder.FamilyFilterClosure closure = new EvaluationLicenseProvider.ListenerBuilder.FamilyFilterClosure();
				closure.addressFamilyFilter = family;
				IEnumerator<IPAddress> enumerator = this.GetLocalIPAddresses().Where(new Func<IPAddress, bool>(closure.MatchesFamily)).GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						IPAddress current = enumerator.Current;
						try
						{
							this.AddBinding(current, port);
						}
						catch (Exception ex)
						{
							this.methodVisitor = ex.ToString();
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						enumerator.Dispose();
					}
				}
				return this;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public bool HasListeners()
			{
				// True when at least one listener reports active; an empty list gives false.
				return this.wrapperVisitor.Any(EvaluationLicenseProvider.ListenerBuilder.DelegateCache.ActiveListenerFilter ?? (EvaluationLicenseProvider.ListenerBuilder.DelegateCache.ActiveListenerFilter = new Func<EvaluationLicenseProvider.BoundListener, bool>(EvaluationLicenseProvider.ListenerBuilder.DelegateCache.Instance.IsListenerActive)));
			}

			/// <summary>
			/// Shuts down all listeners and empties the list; with closeBindings true, each
			/// listener's bindings are closed first.
			/// </summary>
			public void StopListeners(bool closeBindings)
			{
				if (closeBindings)
				{
					foreach (EvaluationLicenseProvider.BoundListener current in this.wrapperVisitor)
					{
						// ToArray takes a snapshot, so Close runs while a copy is enumerated
						// rather than the listener's own binding collection.
						foreach (EvaluationLicenseProvider.BindingEventArgs current2 in from wv in current.GetBindings().ToArray<EvaluationLicenseProvider.BindingEventArgs>()
						select wv)
						{
							current2.Close();
						}
					}
				}
				// All is called for its side effect: DeactivateListener returns true, so every
				// listener is stopped.
				this.wrapperVisitor.All(EvaluationLicenseProvider.ListenerBuilder.DelegateCache.StoppedListenerFilter ?? (EvaluationLicenseProvider.ListenerBuilder.DelegateCache.StoppedListenerFilter = new Func<EvaluationLicenseProvider.BoundListener, bool>(EvaluationLicenseProvider.ListenerBuilder.DelegateCache.Instance.DeactivateListener)));
				// Polls every 100 ms with no timeout and returns only once every listener reports
				// inactive, blocking the calling thread until then.
				while (this.wrapperVisitor.Any(EvaluationLicenseProvider.ListenerBuilder.DelegateCache.ActiveListenerWaitFilter ?? (EvaluationLicenseProvider.ListenerBuilder.DelegateCache.ActiveListenerWaitFilter = new Func<EvaluationLicenseProvider.BoundListener, bool>(EvaluationLicenseProvider.ListenerBuilder.DelegateCache.Instance.HasActiveListener))))
				{
					Thread.Sleep(100);
				}
				// Clearing after the wait makes ListenerCount return 0 and HasListeners false, and
				// a later ListenOnPort starts from an empty list.
				this.wrapperVisitor.Clear();
			}

			[System.Runtime.CompilerServices.SpecialName]
			public int ListenerCount()
			{
				// Sum of ResponseCount over all listeners; 0 when the list is empty.
				return this.wrapperVisitor.Sum(EvaluationLicenseProvider.ListenerBuilder.DelegateCache.BindingCountSelector ?? (EvaluationLicenseProvider.ListenerBuilder.DelegateCache.BindingCountSelector = new Func<EvaluationLicenseProvider.BoundListener, int>(EvaluationLicenseProvider.ListenerBuilder.DelegateCache.Instance.GetBindingCount)));
			}

			/// <summary>
			/// Invokes subscribers synchronously on the caller's thread, with the builder as
			/// sender; with no subscriber the message is dropped.
			/// </summary>
			internal void RaiseMessage(EvaluationLicenseProvider.LicenseMessage message)
			{
				if (this._RequestVisitor != null)
				{
					this._RequestVisitor(this, message);
				}
			}

			/// <summary>
			/// Forwards a closed binding to the m_VisitorVisitor subscribers, with the builder as
			/// sender rather than the listener.
			/// </summary>
			internal void OnClosed(EvaluationLicenseProvider.BoundListener listener, EvaluationLicenseProvider.BindingEventArgs args)
			{
				if (this.m_VisitorVisitor != null)
				{
					this.m_VisitorVisitor(this, args);
				}
			}

			/// <summary>
			/// Forwards an opened binding to the structVisitor subscribers in the same way as
			/// OnClosed.
			/// </summary>
			internal void OnOpened(EvaluationLicenseProvider.BoundListener listener, EvaluationLicenseProvider.BindingEventArgs args)
			{
				if (this.structVisitor != null)
				{
					this.structVisitor(this, args);
				}
			}

			/// <summary>
			/// Instance wrapper so OrderByDescending can take a method group; the scoring itself
			/// lives in GetAddressPriority.
			/// </summary>
			private int ScoreAddress(IPAddress address)
			{
				return EvaluationLicenseProvider.ListenerBuilder.GetAddressPriority(address);
			}
		}

		/// <summary>
		/// Exposes TcpListener's protected Active flag so a listener's running state can be read
		/// from outside the class.
		/// </summary>
		internal class ActiveTcpListener : TcpListener
		{
			public ActiveTcpListener(IPEndPoint localEP) : base(localEP)
			{
			}

			public ActiveTcpListener(IPAddress localaddr, int port) : base(localaddr, port)
			{
			}

			[System.Runtime.CompilerServices.SpecialName]
			public bool IsActive()
			{
				return this.Active;
			}
		}

		/// <summary>
		/// Laid out like CoreFoundation's CFRange: two pointer-sized signed fields in declaration
		/// order, passed by value to CFStringGetCharacters.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct TextRange
		{
			private readonly IntPtr location;

			private readonly IntPtr length;

			public int Location
			{
				get
				{
					// IntPtr.ToInt32 throws OverflowException on a 64-bit process when the value
					// does not fit in an int.
					return this.location.ToInt32();
				}
			}

			[System.Runtime.CompilerServices.SpecialName]
			public int Length()
			{
				return this.length.ToInt32();
			}

			/// <summary>
			/// On a 32-bit process the IntPtr constructor throws OverflowException for values
			/// outside the int range.
			/// </summary>
			public TextRange(long location, long length)
			{
				this.location = new IntPtr(location);
				this.length = new IntPtr(length);
			}
		}

		/// <summary>
		/// Reads a hardware serial number on macOS through native IOKit and CoreFoundation calls,
		/// then falls back to an external command and finally to a fixed resource string.
		/// </summary>
		internal class HardwareSerialReader
		{
			private const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

			private const string IOKitLibrary = "/System/Library/Frameworks/IOKit.framework/IOKit";

			private static bool serialRead;

			private static string serialNumber;

			/// <summary>
			/// Lock object guarding serialRead and serialNumber.
			/// </summary>
			private static object syncRoot;

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
			private static extern uint IOServiceGetMatchingService(uint p0, IntPtr p1);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
			private static extern IntPtr IOServiceMatching(string p0);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
			private static extern IntPtr IORegistryEntryCreateCFProperty(uint p0, IntPtr p1, IntPtr p2, uint p3);

			[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
			private static extern int IOObjectRelease(uint p0);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
			private static extern IntPtr CFStringCreateWithCharacters(IntPtr p0, string p1, int p2);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
			private static extern IntPtr CFStringGetCharacters(IntPtr p0, EvaluationLicenseProvider.TextRange p1, IntPtr p2);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
			private static extern IntPtr CFStringGetCharactersPtr(IntPtr p0);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
			public static extern uint CFGetTypeID(IntPtr p0);

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
			public static extern uint CFStringGetTypeID();

			[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
			private static extern int CFStringGetLength(IntPtr p0);

			public static IntPtr CreateCFString(string value)
			{
				// IntPtr.Zero selects the default allocator, and value.Length counts UTF-16 code
				// units, matching the CharSet.Unicode marshaling. A null value throws
				// NullReferenceException before the native call.
				return EvaluationLicenseProvider.HardwareSerialReader.CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);
			}

			/// <summary>
			/// Copies a CFString into a managed string; a zero handle gives null.
			/// </summary>
			private unsafe static string ReadCFString(IntPtr cfString)
			{
				if (cfString == IntPtr.Zero)
				{
					return null;
				}
				int length = EvaluationLicenseProvider.HardwareSerialReader.CFStringGetLength(cfString);
				// CFStringGetCharactersPtr can return null when the string's storage is not a
				// UTF-16 buffer; only then is a copy made.
				IntPtr intPtr = EvaluationLicenseProvider.HardwareSerialReader.CFStringGetCharactersPtr(cfString);
				IntPtr intPtr2 = IntPtr.Zero;
				if (intPtr == IntPtr.Zero)
				{
					EvaluationLicenseProvider.TextRange range = new EvaluationLicenseProvider.TextRange(0L, (long)length);
					// Two bytes per UTF-16 unit, so a length of 12 allocates 24 bytes.
					intPtr2 = Marshal.AllocCoTaskMem(length * 2);
					EvaluationLicenseProvider.HardwareSerialReader.CFStringGetCharacters(cfString, range, intPtr2);
					intPtr = intPtr2;
				}
				// Reads exactly length characters, from either the direct pointer or the copy.
				string result = new string((char*)((void*)intPtr), 0, length);
				// Only the buffer allocated here is freed; the direct pointer belongs to the
				// CFString.
				if (intPtr2 != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(intPtr2);
				}
				return result;
			}

			/// <summary>
			/// After the first call this returns the cached value. The first call tries the IOKit
			/// registry, then an external process, then a resource string. Holding the lock makes
			/// concurrent first callers wait instead of querying twice.
			/// </summary>
			public static string GetSerialNumber()
			{
				object obj = EvaluationLicenseProvider.HardwareSerialReader.syncRoot;
				string result;
				lock (obj)
				{
					if (EvaluationLicenseProvider.HardwareSerialReader.serialRead)
					{
						result = EvaluationLicenseProvider.HardwareSerialReader.serialNumber;
					}
					else
					{
						// Set before any attempt, so a failed lookup is never retried; later calls
						// return whatever serialNumber holds.
						EvaluationLicenseProvider.HardwareSerialReader.serialRead = true;
						try
						{
							string text = string.Empty;
							// A master port of 0 selects the default port, and a returned service
							// of 0 means no match, which leads straight to the empty-string check
							// and the fallback.
							uint service = EvaluationLicenseProvider.HardwareSerialReader.IOServiceGetMatchingService(0u, EvaluationLicenseProvider.HardwareSerialReader.IOServiceMatching(ResourceStrings.StringTable.GetString(62490)));
							if (service != 0u)
							{
								// The property key comes from the resource table; the same key
								// string is searched for later in the command output.
								IntPtr intPtr = EvaluationLicenseProvider.HardwareSerialReader.IORegistryEntryCreateCFProperty(service, EvaluationLicenseProvider.HardwareSerialReader.CreateCFString(ResourceStrings.StringTable.GetString(62538)), IntPtr.Zero, 0u);
								if (intPtr != IntPtr.Zero)
								{
									text = EvaluationLicenseProvider.HardwareSerialReader.ReadCFString(intPtr);
								}
								// The service is released whether or not the property read
								// succeeded.
								EvaluationLicenseProvider.HardwareSerialReader.IOObjectRelease(service);
							}
							EvaluationLicenseProvider.HardwareSerialReader.serialNumber = text;
							// A null or empty result throws on purpose, so control moves to the
							// fallback in the catch block.
							if (EvaluationLicenseProvider.HardwareSerialReader.serialNumber == null || EvaluationLicenseProvider.HardwareSerialReader.serialNumber.Length == 0)
							{
								throw new Exception();
							}
							result = text;
						}
						catch
						{
							try
							{
								// Starts the process without a window, with all three streams
								// redirected, under the current user name.
								Process process = Process.Start(new ProcessStartInfo(ResourceStrings.StringTable.GetString(62586))
								{
									Arguments = ResourceStrings.StringTable.GetString(62594),
									CreateNoWindow = true,
									RedirectStandardOutput = true,
									RedirectStandardError = true,
									RedirectStandardInput = true,
									UserName = Environment.UserName,
									UseShellExecute = false
								});
								string text2 = process.StandardOutput.ReadToEnd();
								// Reading stderr to the end drains that pipe as well; its content
								// is discarded.
								process.StandardError.ReadToEnd();
								if (text2 == null)
								{
									text2 = "";
								}
								// Used only when the output contains the property key. The output
								// is split on spaces, the last token is taken, and quotes and line
								// breaks are trimmed; for example, output ending in "X1" plus a
								// newline yields X1.
								if (text2.IndexOf(ResourceStrings.StringTable.GetString(62538)) >= 0)
								{
									string[] array = text2.Split(new char[]
									{
										' '
									}, StringSplitOptions.RemoveEmptyEntries);
									EvaluationLicenseProvider.HardwareSerialReader.serialNumber = array[array.Length - 1].Trim(new char[]
									{
										'"',
										'\r',
										'\n'
									});
									result = EvaluationLicenseProvider.HardwareSerialReader.serialNumber;
									// Returning inside the lock still releases it on exit.
									return result;
								}
							}
							catch
							{
							}
							// Reached when the command fails, throws or lacks the key; a fixed
							// resource string becomes the cached result.
							EvaluationLicenseProvider.HardwareSerialReader.serialNumber = ResourceStrings.StringTable.GetString(62740);
							result = EvaluationLicenseProvider.HardwareSerialReader.serialNumber;
						}
					}
				}
				return result;
			}

			/// <summary>
			/// The static constructor runs before any member is used, so syncRoot exists before
			/// GetSerialNumber locks on it.
			/// </summary>
			static HardwareSerialReader()
			{
				EvaluationLicenseProvider.HardwareSerialReader.serialRead = false;
				EvaluationLicenseProvider.HardwareSerialReader.serialNumber = "";
				EvaluationLicenseProvider.HardwareSerialReader.syncRoot = new object();
			}
		}

		/// <summary>
		/// Holds 41 strings read from the resource table. The static constructor loads all of them
		/// when the type is first touched, and they remain assignable internal fields afterwards.
		/// </summary>
		internal class LicensePaths
		{
			internal static string _ProxyVisitor;

			internal static string _ReaderVisitor;

			internal static string m_PolicyVisitor;

			internal static string _ObserverVisitor;

			internal static string m_RefVisitor;

			internal static string m_AttrVisitor;

			internal static string _GlobalVisitor;

			internal static string m_InterceptorVisitor;

			internal static string pageVisitor;

			internal static string m_ComposerVisitor;

			internal static string m_StrategyVisitor;

			internal static string _IdentifierVisitor;

			internal static string m_TestsVisitor;

			internal static string _ParserVisitor;

			internal static string m_MapperVisitor;

			internal static string m_PropertyVisitor;

			internal static string m_TokenVisitor;

			internal static string _ImporterVisitor;

			internal static string m_CallbackVisitor;

			internal static string _BroadcasterVisitor;

			internal static string m_CustomerVisitor;

			internal static string m_ProductVisitor;

			internal static string statusVisitor;

			internal static string _ReponseVisitor;

			internal static string _AlgoVisitor;

			internal static string stateVisitor;

			internal static string _InfoVisitor;

			internal static string advisorVisitor;

			internal static string m_RegistryVisitor;

			internal static string m_ProducerVisitor;

			internal static string m_IndexerVisitor;

			internal static string _QueueVisitor;

			internal static string resolverVisitor;

			internal static string _FactoryVisitor;

			internal static string m_ExpressionVisitor;

			internal static string _ConsumerVisitor;

			internal static string m_FieldVisitor;

			internal static string listVisitor;

			internal static string _TestVisitor;

			internal static string poolVisitor;

			internal static string systemVisitor;

			/// <summary>
			/// An exception from GetString here surfaces as TypeInitializationException and leaves
			/// the type unusable for the rest of the process.
			/// </summary>
			static LicensePaths()
			{
				EvaluationLicenseProvider.LicensePaths._ProxyVisitor = ResourceStrings.StringTable.GetString(62748);
				EvaluationLicenseProvider.LicensePaths._ReaderVisitor = ResourceStrings.StringTable.GetString(62794);
				EvaluationLicenseProvider.LicensePaths.m_PolicyVisitor = ResourceStrings.StringTable.GetString(62810);
				EvaluationLicenseProvider.LicensePaths._ObserverVisitor = ResourceStrings.StringTable.GetString(62860);
				EvaluationLicenseProvider.LicensePaths.m_RefVisitor = ResourceStrings.StringTable.GetString(62900);
				EvaluationLicenseProvider.LicensePaths.m_AttrVisitor = ResourceStrings.StringTable.GetString(62938);
				EvaluationLicenseProvider.LicensePaths._GlobalVisitor = ResourceStrings.StringTable.GetString(62970);
				EvaluationLicenseProvider.LicensePaths.m_InterceptorVisitor = ResourceStrings.StringTable.GetString(63008);
				EvaluationLicenseProvider.LicensePaths.pageVisitor = ResourceStrings.StringTable.GetString(63054);
				EvaluationLicenseProvider.LicensePaths.m_ComposerVisitor = ResourceStrings.StringTable.GetString(63096);
				EvaluationLicenseProvider.LicensePaths.m_StrategyVisitor = ResourceStrings.StringTable.GetString(63138);
				EvaluationLicenseProvider.LicensePaths._IdentifierVisitor = ResourceStrings.StringTable.GetString(63176);
				EvaluationLicenseProvider.LicensePaths.m_TestsVisitor = ResourceStrings.StringTable.GetString(63214);
				EvaluationLicenseProvider.LicensePaths._ParserVisitor = ResourceStrings.StringTable.GetString(63260);
				EvaluationLicenseProvider.LicensePaths.m_MapperVisitor = ResourceStrings.StringTable.GetString(63294);
				EvaluationLicenseProvider.LicensePaths.m_PropertyVisitor = ResourceStrings.StringTable.GetString(63356);
				EvaluationLicenseProvider.LicensePaths.m_TokenVisitor = ResourceStrings.StringTable.GetString(63388);
				EvaluationLicenseProvider.LicensePaths._ImporterVisitor = ResourceStrings.StringTable.GetString(63414);
				EvaluationLicenseProvider.LicensePaths.m_CallbackVisitor = ResourceStrings.StringTable.GetString(63444);
				EvaluationLicenseProvider.LicensePaths._BroadcasterVisitor = ResourceStrings.StringTable.GetString(63468);
				EvaluationLicenseProvider.LicensePaths.m_CustomerVisitor = ResourceStrings.StringTable.GetString(63506);
				EvaluationLicenseProvider.LicensePaths.m_ProductVisitor = ResourceStrings.StringTable.GetString(63538);
				EvaluationLicenseProvider.LicensePaths.statusVisitor = ResourceStrings.StringTable.GetString(63580);
				EvaluationLicenseProvider.LicensePaths._ReponseVisitor = ResourceStrings.StringTable.GetString(63616);
				EvaluationLicenseProvider.LicensePaths._AlgoVisitor = ResourceStrings.StringTable.GetString(63654);
				EvaluationLicenseProvider.LicensePaths.stateVisitor = ResourceStrings.StringTable.GetString(63688);
				EvaluationLicenseProvider.LicensePaths._InfoVisitor = ResourceStrings.StringTable.GetString(63724);
				EvaluationLicenseProvider.LicensePaths.advisorVisitor = ResourceStrings.StringTable.GetString(63752);
				EvaluationLicenseProvider.LicensePaths.m_RegistryVisitor = ResourceStrings.StringTable.GetString(63758);
				EvaluationLicenseProvider.LicensePaths.m_ProducerVisitor = ResourceStrings.StringTable.GetString(63764);
				EvaluationLicenseProvider.LicensePaths.m_IndexerVisitor = ResourceStrings.StringTable.GetString(63770);
				EvaluationLicenseProvider.LicensePaths._QueueVisitor = ResourceStrings.StringTable.GetString(60862);
				EvaluationLicenseProvider.LicensePaths.resolverVisitor = ResourceStrings.StringTable.GetString(60868);
				EvaluationLicenseProvider.LicensePaths._FactoryVisitor = ResourceStrings.StringTable.GetString(63776);
				EvaluationLicenseProvider.LicensePaths.m_ExpressionVisitor = ResourceStrings.StringTable.GetString(63782);
				EvaluationLicenseProvider.LicensePaths._ConsumerVisitor = ResourceStrings.StringTable.GetString(63788);
				EvaluationLicenseProvider.LicensePaths.m_FieldVisitor = ResourceStrings.StringTable.GetString(63794);
				EvaluationLicenseProvider.LicensePaths.listVisitor = ResourceStrings.StringTable.GetString(63800);
				EvaluationLicenseProvider.LicensePaths._TestVisitor = ResourceStrings.StringTable.GetString(63806);
				EvaluationLicenseProvider.LicensePaths.poolVisitor = ResourceStrings.StringTable.GetString(63812);
				EvaluationLicenseProvider.LicensePaths.systemVisitor = ResourceStrings.StringTable.GetString(63820);
			}
		}

		internal sealed partial class RegistryKeyHandle : IDisposable
		{
			/// <summary>
			/// Native key handle passed to the advapi32 functions.
			/// </summary>
			private UIntPtr descriptorVisitor;

			private readonly int taskVisitor;

			private readonly bool _FilterVisitor;

			/// <summary>
			/// These Win32 registry functions return 0 (ERROR_SUCCESS) on success and a Win32 error
			/// code otherwise.
			/// </summary>
			[DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
			private static extern uint RegOpenKeyEx(UIntPtr p0, string p1, uint p2, int p3, out UIntPtr p4);

			[DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
			private static extern int RegCreateKeyEx(UIntPtr p0, string p1, uint p2, string p3, uint p4, int p5, IntPtr p6, out UIntPtr p7, out uint p8);

			[DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
			private static extern int RegQueryValueEx(UIntPtr p0, string p1, IntPtr p2, out uint p3, IntPtr p4, ref uint p5);

			[DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
			private static extern int RegSetValueEx(UIntPtr p0, string p1, uint p2, uint p3, IntPtr p4, uint p5);

			[DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
			private static extern int RegCloseKey(UIntPtr p0);

			/// <summary>
			/// Private, so only code inside this type creates instances; it stores the handle, the
			/// access value and the ownership flag as given.
			/// </summary>
			private RegistryKeyHandle(nuint handle, int access, bool ownsHandle)
			{
				this.descriptorVisitor = handle;
				this.taskVisitor = access;
				this._FilterVisitor = ownsHandle;
			}
		}
	}
}
