/*
 * Gathers the unicast addresses of every network interface that is up, opens one
 * fgLUy01NmaTeUUS3oB per address through AddListener, and keeps them in listenerProxy, which
 * IsListening, Stop and GetConnectionCount then read. The On... methods forward events to delegate
 * fields only when one is set. ActiveTcpListener exposes the protected Active flag of TcpListener,
 * and CFRange is the two-field value passed to CoreFoundation. MacHardwareId reads one IOKit
 * registry property as text, falls back to parsing a started process's output, and caches the
 * outcome under a lock so the lookup runs only once. LicenseStrings fills its static fields once
 * from the KqT1ttjTA table, and y9vuPUhw12YVMofZ0e wraps a native registry key handle together
 * with a view and a close-on-dispose flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using Tellevio.Base.XML;
using System.Diagnostics;
using OblaNia;

namespace wJB9PfBiQuymWOYqIs;

internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
{
	internal partial class BMi6FV47gJ0X8Ixdpi
	{
		/// <summary>
		/// Returns addresses from interfaces whose status is Up only, with duplicates removed,
		/// ordered so that addresses with a higher GetAddressPriority come first.
		/// </summary>
		public IEnumerable<System.Net.IPAddress> GetLocalAddresses()
		{
			List<System.Net.IPAddress> addresses = new List<System.Net.IPAddress>();
			foreach (NetworkInterface networkInterface in from ni in NetworkInterface.GetAllNetworkInterfaces()
				where ni.OperationalStatus == OperationalStatus.Up
				select ni)
			{
				foreach (UnicastIPAddressInformation unicast in networkInterface.GetIPProperties().UnicastAddresses)
				{
					// IPAddress compares by value, so an address reported by two interfaces is
					// kept once, at the position where it was first seen.
					if (!addresses.Contains(unicast.Address))
					{
						addresses.Add(unicast.Address);
					}
				}
			}
			// OrderByDescending is a stable sort, so addresses with equal priority keep discovery
			// order. ToList materialises the result, so enumerating it twice does not query the
			// interfaces again.
			return addresses.OrderByDescending(GetAddressPriority).ToList();
		}

		/// <summary>
		/// Only SocketException is caught, so any other exception from AddListener ends the loop
		/// and propagates. For example, with three addresses where one fails to bind,
		/// tolerateFailures true returns with the two remaining listeners, while false stops them
		/// and throws.
		/// </summary>
		public BMi6FV47gJ0X8Ixdpi StartOnAllAddresses(int port, bool tolerateFailures = true)
		{
			IEnumerable<System.Net.IPAddress> addresses = GetLocalAddresses();
			bool failed = false;
			foreach (System.Net.IPAddress address in addresses)
			{
				try
				{
					AddListener(address, port);
				}
				catch (SocketException)
				{
					failed = true;
				}
			}
			// This check runs before the tolerance flag is looked at, so ending with no active
			// listener throws even when failures are tolerated.
			if (!IsListening())
			{
				throw new InvalidOperationException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3772));
			}
			if (failed && !tolerateFailures)
			{
				// Passing false deactivates the listeners added so far without closing their
				// connections. Stop blocks until none is active, then empties listenerProxy before
				// the throw.
				Stop(false);
				throw new InvalidOperationException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3772));
			}
			return this;
		}

		/// <summary>
		/// Add runs only after the fgLUy01NmaTeUUS3oB constructor returns, so a constructor that
		/// throws leaves listenerProxy unchanged. Returning this allows calls to be chained.
		/// </summary>
		public BMi6FV47gJ0X8Ixdpi AddListener(System.Net.IPAddress address, int port)
		{
			fgLUy01NmaTeUUS3oB listener = new fgLUy01NmaTeUUS3oB(this, address, port);
			listenerProxy.Add(listener);
			return this;
		}

		/// <summary>
		/// Unlike StartOnAllAddresses, this catches every exception, never throws and never checks
		/// IsListening, so it can return with no listener at all.
		/// </summary>
		public BMi6FV47gJ0X8Ixdpi StartOnAddressFamily(int port, AddressFamily family)
		{
			foreach (System.Net.IPAddress address in from ip in GetLocalAddresses()
				where ip.AddressFamily == family
				select ip)
			{
				try
				{
					AddListener(address, port);
				}
				catch (Exception ex)
				{
					// Each failure overwrites the previous one, so only the text of the last
					// exception stays in _InvocationProxy.
					_InvocationProxy = ex.ToString();
				}
			}
			return this;
		}

		/// <summary>
		/// Returns true when at least one listener reports active, and false when listenerProxy is
		/// empty.
		/// </summary>
		public bool IsListening()
		{
			return listenerProxy.Any((fgLUy01NmaTeUUS3oB l) => l.lF1V8F017F().IsActive());
		}

		/// <summary>
		/// Runs in a set order: optionally close connections, tell every listener to stop, wait
		/// until none is active, then clear the list.
		/// </summary>
		public void Stop(bool closeConnections)
		{
			if (closeConnections)
			{
				foreach (fgLUy01NmaTeUUS3oB listener in listenerProxy)
				{
					// ToArray iterates a copy, so changes to the connection collection while
					// tX0VzB3Ecn runs do not break the enumeration.
					foreach (kY8O2GgUwYRokbXwhE connection in listener.b03VcxaC2q().ToArray())
					{
						connection.tX0VzB3Ecn();
					}
				}
			}
			// All is used here only for its side effect. The delegate returns true, so All never
			// stops early and every listener gets bWRVum0Rsl(true).
			listenerProxy.All(delegate(fgLUy01NmaTeUUS3oB l)
			{
				l.bWRVum0Rsl(true);
				return true;
			});
			// Polls every 100 ms with no upper bound, so the calling thread stays blocked until
			// each listener reports inactive.
			while (listenerProxy.Any((fgLUy01NmaTeUUS3oB l) => l.lF1V8F017F().IsActive()))
			{
				Thread.Sleep(100);
			}
			// Clearing only after the wait means a later IsListening returns false and a new start
			// begins from an empty list.
			listenerProxy.Clear();
		}

		public int GetConnectionCount()
		{
			// Adds up RevVYQoILq across all listeners. The result is 0 when there are no
			// listeners.
			return listenerProxy.Sum((fgLUy01NmaTeUUS3oB l) => l.RevVYQoILq());
		}

		internal void OnServerEvent(UGGj9TyLMy5iCwZGiE args)
		{
			// With no handler assigned, the event is dropped without error.
			if (_ConfigProxy != null)
			{
				_ConfigProxy(this, args);
			}
		}

		internal void OnConnectionOpened(fgLUy01NmaTeUUS3oB listener, kY8O2GgUwYRokbXwhE connection)
		{
			// Only the connection and this server reach _AlgoProxy. The listener argument is not
			// forwarded.
			if (_AlgoProxy != null)
			{
				_AlgoProxy(this, connection);
			}
		}

		internal void OnConnectionClosed(fgLUy01NmaTeUUS3oB listener, kY8O2GgUwYRokbXwhE connection)
		{
			// Forwards the closed connection to _WrapperProxy with this server as the sender, and
			// does nothing when no handler is set.
			if (_WrapperProxy != null)
			{
				_WrapperProxy(this, connection);
			}
		}

		/// <summary>
		/// Used as the sort key in GetLocalAddresses, where larger values from DbS6EwGwsJ place an
		/// address earlier.
		/// </summary>
		private int GetAddressPriority(System.Net.IPAddress address)
		{
			return DbS6EwGwsJ(address);
		}
	}
	/// <summary>
	/// TcpListener.Active is protected. This subclass makes it readable from outside; it is true
	/// after Start and false after Stop.
	/// </summary>
	internal class ActiveTcpListener : TcpListener
	{
		public ActiveTcpListener(System.Net.IPEndPoint endPoint)
			: base(endPoint)
		{
		}

		public ActiveTcpListener(System.Net.IPAddress address, int port)
			: base(address, port)
		{
		}

		public bool IsActive()
		{
			return base.Active;
		}
	}
	/// <summary>
	/// The two nint fields give the struct the pointer-sized layout of CoreFoundation's CFRange, so
	/// it can be passed by value to CFStringGetCharacters on both 32-bit and 64-bit processes.
	/// </summary>
	internal struct CFRange
	{
		private readonly nint location;
		private readonly nint length;
		public int Location
		{
			get
			{
				// On a 64-bit process, IntPtr.ToInt32 throws OverflowException when the value does
				// not fit in an int.
				return location.ToInt32();
			}
		}

		public int Length()
		{
			return length.ToInt32();
		}

		/// <summary>
		/// On a 32-bit process, new nint(long) throws OverflowException for values outside the int
		/// range.
		/// </summary>
		public CFRange(long location, long length)
		{
			this.location = new nint(location);
			this.length = new nint(length);
		}
	}

	internal class MacHardwareId
	{
		private const string CoreFoundationLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
		private const string IOKitLibrary = "/System/Library/Frameworks/IOKit.framework/IOKit";
		private static bool s_resolved;
		private static string s_hardwareId;
		/// <summary>
		/// Guards s_resolved and s_hardwareId so that concurrent callers of GetPlatformUuid see one
		/// lookup and one result.
		/// </summary>
		private static object s_lock;
		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
		private static extern uint IOServiceGetMatchingService(uint masterPort, nint matching);

		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
		private static extern nint IOServiceMatching(string name);

		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
		private static extern nint IORegistryEntryCreateCFProperty(uint entry, nint key, nint allocator, uint options);

		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
		private static extern int IOObjectRelease(uint obj);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
		private static extern nint CFStringCreateWithCharacters(nint allocator, string chars, int numChars);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
		private static extern nint CFStringGetCharacters(nint theString, CFRange range, nint buffer);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
		private static extern nint CFStringGetCharactersPtr(nint theString);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
		public static extern uint CFGetTypeID(nint cf);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
		public static extern uint CFStringGetTypeID();

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
		private static extern int CFStringGetLength(nint theString);

		public static nint CreateCFString(string value)
		{
			// The character count is the UTF-16 length of the string, so surrogate pairs count as
			// two. A null value throws at value.Length before any native call is made.
			return CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);
		}

		/// <summary>
		/// Returns null for a zero handle. Otherwise it reads the characters directly when
		/// CoreFoundation exposes them, or copies them into a temporary unmanaged buffer.
		/// </summary>
		private unsafe static string CFStringToString(nint cfString)
		{
			if (cfString == IntPtr.Zero)
			{
				return null;
			}
			int length = CFStringGetLength(cfString);
			// CFStringGetCharactersPtr may return zero when the string's storage cannot be handed
			// out as UTF-16, which is what triggers the copy path below.
			nint chars = CFStringGetCharactersPtr(cfString);
			IntPtr buffer = IntPtr.Zero;
			if (chars == IntPtr.Zero)
			{
				CFRange range = new CFRange(0L, length);
				// Each UTF-16 unit is 2 bytes, so a 36-character string needs a 72-byte buffer.
				buffer = Marshal.AllocCoTaskMem(length * 2);
				CFStringGetCharacters(cfString, range, buffer);
				chars = buffer;
			}
			// The managed string copies the characters, which is why the temporary buffer can be
			// freed right after. A pointer from CFStringGetCharactersPtr belongs to the CF string
			// and is not freed here.
			string text = new string((char*)(void*)chars, 0, length);
			if (buffer != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(buffer);
			}
			return text;
		}

		/// <summary>
		/// Tries IOKit first, then a started process, then a fixed table value. Whichever path ends
		/// the first call is what every later call returns.
		/// </summary>
		public static string GetPlatformUuid()
		{
			lock (s_lock)
			{
				if (s_resolved)
				{
					return s_hardwareId;
				}
				// Set before the lookup starts, so a failed or partial lookup is never retried.
				// Later calls return whatever the catch block stored.
				s_resolved = true;
				try
				{
					string text = string.Empty;
					uint service = IOServiceGetMatchingService(0u, IOServiceMatching(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3826)));
					if (service != 0)
					{
						nint property = IORegistryEntryCreateCFProperty(service, CreateCFString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3874)), IntPtr.Zero, 0u);
						if (property != IntPtr.Zero)
						{
							text = CFStringToString(property);
						}
						// Runs only when a service was found, after its property has been read.
						IOObjectRelease(service);
					}
					s_hardwareId = text;
					if (s_hardwareId == null || s_hardwareId.Length == 0)
					{
						// An empty or null result is turned into an exception so that control
						// moves into the process-based fallback.
						throw new Exception();
					}
					return text;
				}
				catch
				{
					try
					{
						Process process = Process.Start(new ProcessStartInfo(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3922))
						{
							Arguments = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3930),
							CreateNoWindow = true,
							RedirectStandardOutput = true,
							RedirectStandardError = true,
							RedirectStandardInput = true,
							UserName = Environment.UserName,
							UseShellExecute = false
						});
						string output = process.StandardOutput.ReadToEnd();
						// Standard error is read to the end and discarded. Only standard output is
						// inspected.
						process.StandardError.ReadToEnd();
						if (output == null)
						{
							output = "";
						}
						// Output is used only when it contains the same property name (table entry
						// 3874) that the IOKit query asked for.
						if (output.IndexOf(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3874)) >= 0)
						{
							string[] parts = output.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
							// Takes the last space-separated token of the whole output and strips
							// quotes and line breaks, so a final token of "X" followed by a line
							// break becomes X.
							s_hardwareId = parts[parts.Length - 1].Trim('"', '\r', '\n');
							return s_hardwareId;
						}
					}
					catch
					{
					}
					// Reached when the process fails to start, throws, or its output lacks the
					// property name; this value is cached like any other.
					s_hardwareId = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4076);
					return s_hardwareId;
				}
			}
		}

		/// <summary>
		/// The runtime runs this before the first access to any static member, so s_lock exists
		/// before GetPlatformUuid locks on it.
		/// </summary>
		static MacHardwareId()
		{
			s_resolved = false;
			s_hardwareId = "";
			s_lock = new object();
		}
	}
	/// <summary>
	/// Each field is loaded once from KqT1ttjTA by the static constructor, on first use of the
	/// class, and is read by other code through these shared static fields.
	/// </summary>
	internal class LicenseStrings
	{
		internal static string m_ReponseProxy;
		internal static string parserProxy;
		internal static string statusProxy;
		internal static string expressionProxy;
		internal static string m_ReaderProxy;
		internal static string m_TagProxy;
		internal static string stubProxy;
		internal static string collectionProxy;
		internal static string m_WriterProxy;
		internal static string _ObjectProxy;
		internal static string refProxy;
		internal static string m_ProductProxy;
		internal static string dispatcherProxy;
		internal static string recordProxy;
		internal static string m_MerchantProxy;
		internal static string m_DatabaseProxy;
		internal static string advisorProxy;
		internal static string _SystemProxy;
		internal static string parameterProxy;
		internal static string baseProxy;
		internal static string pageProxy;
		internal static string m_CreatorProxy;
		internal static string testsProxy;
		internal static string processProxy;
		internal static string annotationProxy;
		internal static string m_ContextProxy;
		internal static string m_RepositoryProxy;
		internal static string _ParamsProxy;
		internal static string m_ParamProxy;
		internal static string m_CallbackProxy;
		internal static string m_AdapterProxy;
		internal static string m_ConsumerProxy;
		internal static string initializerProxy;
		internal static string _AccountProxy;
		internal static string _FieldProxy;
		internal static string _RulesProxy;
		internal static string mapperProxy;
		internal static string serviceProxy;
		internal static string valProxy;
		internal static string m_OrderProxy;
		internal static string m_IndexerProxy;
		static LicenseStrings()
		{
			m_ReponseProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4084);
			parserProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4130);
			statusProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4146);
			expressionProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4196);
			m_ReaderProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4236);
			m_TagProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4274);
			stubProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4306);
			collectionProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4344);
			m_WriterProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4390);
			_ObjectProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4432);
			refProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4474);
			m_ProductProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4512);
			dispatcherProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4550);
			recordProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4596);
			m_MerchantProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4630);
			m_DatabaseProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4692);
			advisorProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4724);
			_SystemProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4750);
			parameterProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4780);
			baseProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4804);
			pageProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4842);
			m_CreatorProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4874);
			testsProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4916);
			processProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4952);
			annotationProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(4990);
			m_ContextProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5024);
			m_RepositoryProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5060);
			_ParamsProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5088);
			m_ParamProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5094);
			m_CallbackProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5100);
			m_AdapterProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5106);
			m_ConsumerProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2198);
			initializerProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2204);
			_AccountProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5112);
			_FieldProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5118);
			_RulesProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5124);
			mapperProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5130);
			serviceProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5136);
			valProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5142);
			m_OrderProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5148);
			m_IndexerProxy = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5156);
		}
	}

	internal sealed partial class y9vuPUhw12YVMofZ0e : IDisposable
	{
		/// <summary>
		/// Native registry key handle held as a pointer-sized unsigned value, matching the nuint
		/// hKey parameters of the imported registry functions.
		/// </summary>
		private nuint keyHandle;
		private readonly int registryView;
		/// <summary>
		/// Instances from FromHive set this to false, so their handle is not meant to be closed
		/// when disposed.
		/// </summary>
		private readonly bool closeKeyOnDispose;
		[DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
		private static extern uint RegOpenKeyEx(nuint hKey, string subKey, uint options, int samDesired, out nuint result);

		[DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
		private static extern int RegCreateKeyEx(nuint hKey, string subKey, uint reserved, string className, uint options, int samDesired, IntPtr securityAttributes, out nuint result, out uint disposition);

		[DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
		private static extern int RegQueryValueEx(nuint hKey, string valueName, nint reserved, out uint type, nint data, ref uint dataSize);

		[DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
		private static extern int RegSetValueEx(nuint hKey, string valueName, uint reserved, uint type, IntPtr data, uint dataSize);

		[DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
		private static extern int RegCloseKey(nuint hKey);

		/// <summary>
		/// Private, so instances are created only through the static factory methods of this class.
		/// </summary>
		private y9vuPUhw12YVMofZ0e(nuint handle, int view, bool closeOnDispose)
		{
			keyHandle = handle;
			registryView = view;
			closeKeyOnDispose = closeOnDispose;
		}

		internal static y9vuPUhw12YVMofZ0e FromHive(uint hive, int view)
		{
			// On a 64-bit process the hive is first cast to int, which sign-extends it: 2147483649
			// becomes -2147483647 as an int and then 0xFFFFFFFF80000001 as a ulong. On a 32-bit
			// process it stays 0x80000001.
			return new y9vuPUhw12YVMofZ0e((UIntPtr.Size == 8) ? new UIntPtr((ulong)(int)hive) : new UIntPtr(hive), view, closeOnDispose: false);
		}

		internal static y9vuPUhw12YVMofZ0e GetCurrentUser()
		{
			// Passes a fixed hive value and view 0 through FromHive, so the resulting handle gets
			// the sign extension traced there.
			return FromHive(2147483649u, 0);
		}
	}
}
