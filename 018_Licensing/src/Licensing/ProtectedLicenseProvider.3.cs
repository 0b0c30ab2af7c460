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
using Integrity;

namespace Licensing;

internal partial class ProtectedLicenseProvider : LicenseProvider
{
	internal partial class EndpointBinder
	{
		public IEnumerable<IPAddress> GetLocalAddresses()
		{
			List<IPAddress> addresses = new List<IPAddress>();
			// Only interfaces that are Up contribute addresses.
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().Where((NetworkInterface ni) => ni.OperationalStatus == OperationalStatus.Up))
			{
				foreach (UnicastIPAddressInformation info in nic.GetIPProperties().UnicastAddresses)
				{
					if (!addresses.Contains(info.Address))
					{
						addresses.Add(info.Address);
					}
				}
			}
			// Addresses are returned in descending score order. The Contains check drops an
			// address that appears on more than one interface.
			return addresses.OrderByDescending(ScoreAddress).ToList();
		}

		public EndpointBinder BindAll(int port, bool allowPartial = true)
		{
			IEnumerable<IPAddress> addresses = GetLocalAddresses();
			bool failed = false;
			foreach (IPAddress address in addresses)
			{
				try
				{
					// Only a SocketException is counted as a failed bind. Any other exception
					// propagates out of BindAll.
					AddCandidate(address, port);
				}
				catch (SocketException)
				{
					failed = true;
				}
			}
			// This throws when nothing is listening, even if allowPartial is true.
			if (!HasCandidates())
			{
				throw new InvalidOperationException(IntegrityGuard.DecryptString(29524));
			}
			if (failed && !allowPartial)
			{
				// When partial binding is rejected, listeners are stopped without closing their
				// handles before the throw.
				Release(closeHandles: false);
				throw new InvalidOperationException(IntegrityGuard.DecryptString(29524));
			}
			return this;
		}

		public EndpointBinder AddCandidate(IPAddress address, int port)
		{
			BindingCandidate candidate = new BindingCandidate(this, address, port);
			m_CandidateRule.Add(candidate);
			return this;
		}

		public EndpointBinder BindFamily(int port, AddressFamily family)
		{
			FamilyFilter filter = new FamilyFilter();
			filter.addressFamilyFilter = family;
			foreach (IPAddress address in GetLocalAddresses().Where(filter.MatchesFamily))
			{
				try
				{
					AddCandidate(address, port);
				}
				catch (Exception ex)
				{
					// Bind errors are swallowed here and only the last one's text is kept, so
					// BindFamily never reports failure.
					m_ThreadRule = ex.ToString();
				}
			}
			return this;
		}

		public bool HasCandidates()
		{
			return m_CandidateRule.Any((BindingCandidate c) => c.lF1V8F017F().IsListening());
		}

		public void Release(bool closeHandles)
		{
			if (closeHandles)
			{
				foreach (BindingCandidate candidate in m_CandidateRule)
				{
					// The sinks are copied first, so closing a handle cannot change the collection
					// being iterated.
					BindingHandle[] handles = candidate.Sinks().ToArray();
					foreach (BindingHandle handle in handles)
					{
						handle.tX0VzB3Ecn();
					}
				}
			}
			// All is used with an always-true lambda so that every candidate is visited.
			m_CandidateRule.All((BindingCandidate c) =>
			{
				c.bWRVum0Rsl(true);
				return true;
			});
			// This polls every 100 ms and blocks until no candidate is listening. It has no
			// timeout.
			while (m_CandidateRule.Any((BindingCandidate c) => c.lF1V8F017F().IsListening()))
			{
				Thread.Sleep(100);
			}
			// The list is cleared only after every listener has stopped.
			m_CandidateRule.Clear();
		}

		public int CandidateCount()
		{
			// This is the sum of per-candidate counts, not the number of candidates.
			return m_CandidateRule.Sum((BindingCandidate c) => c.Count());
		}

		internal void RaisePayloadReceived(PayloadMessage message)
		{
			if (m_RoleRule != null)
			{
				m_RoleRule(this, message);
			}
		}

		internal void RaiseBindingCreated(BindingCandidate candidate, BindingHandle handle)
		{
			if (m_RuleRule != null)
			{
				m_RuleRule(this, handle);
			}
		}

		internal void RaiseBindingReleased(BindingCandidate candidate, BindingHandle handle)
		{
			if (m_SingletonRule != null)
			{
				m_SingletonRule(this, handle);
			}
		}

		private int ScoreAddress(IPAddress address)
		{
			return DbS6EwGwsJ(address);
		}

		private sealed class FamilyFilter
		{
			public AddressFamily addressFamilyFilter;

			internal bool MatchesFamily(IPAddress ip)
			{
				return ip.AddressFamily == addressFamilyFilter;
			}
		}
	}

	/// <summary>
	/// This exposes TcpListener's protected Active flag so listening state can be checked from
	/// outside.
	/// </summary>
	internal class PacketTemplate : TcpListener
	{
		public PacketTemplate(IPEndPoint endPoint)
			: base(endPoint)
		{
		}

		public PacketTemplate(IPAddress address, int port)
			: base(address, port)
		{
		}

		public bool IsListening()
		{
			return base.Active;
		}
	}

	/// <summary>
	/// Both fields are pointer-sized so the struct is laid out like a CFRange of two CFIndex values
	/// when passed by value to CFStringGetCharacters.
	/// </summary>
	internal struct CharacterRange
	{
		private readonly IntPtr methodRule;

		private readonly IntPtr propertyRule;

		/// <summary>
		/// ToInt32 throws OverflowException on 64-bit if the stored value does not fit in an int.
		/// </summary>
		public int Location => methodRule.ToInt32();

		public int Length()
		{
			return propertyRule.ToInt32();
		}

		public CharacterRange(long location, long length)
		{
			methodRule = new IntPtr(location);
			propertyRule = new IntPtr(length);
		}
	}

	internal class HardwareSerialReader
	{
		private const string m_AdapterRule = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

		private const string authenticationRule = "/System/Library/Frameworks/IOKit.framework/IOKit";

		private static bool serverRule;

		private static string resolverRule;

		private static object m_WrapperRule;

		static HardwareSerialReader()
		{
			serverRule = false;
			resolverRule = "";
			m_WrapperRule = new object();
		}

		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceGetMatchingService")]
		private static extern uint IOServiceGetMatchingService(uint masterPort, IntPtr matching);

		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOServiceMatching")]
		private static extern IntPtr IOServiceMatching(string name);

		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IORegistryEntryCreateCFProperty")]
		private static extern IntPtr IORegistryEntryCreateCFProperty(uint entry, IntPtr key, IntPtr allocator, uint options);

		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOObjectRelease")]
		private static extern int IOObjectRelease(uint service);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringCreateWithCharacters", CharSet = CharSet.Unicode)]
		private static extern IntPtr CFStringCreateWithCharacters(IntPtr allocator, string chars, int length);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharacters", CharSet = CharSet.Unicode)]
		private static extern IntPtr CFStringGetCharacters(IntPtr str, CharacterRange range, IntPtr buffer);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetCharactersPtr", CharSet = CharSet.Unicode)]
		private static extern IntPtr CFStringGetCharactersPtr(IntPtr str);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFGetTypeID")]
		public static extern uint CFGetTypeID(IntPtr cf);

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetTypeID")]
		public static extern uint CFStringGetTypeID();

		[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFStringGetLength", CharSet = CharSet.Unicode)]
		private static extern int CFStringGetLength(IntPtr str);

		public static IntPtr CreateCFString(string value)
		{
			// The length is the count of UTF-16 units, which is what CFStringCreateWithCharacters
			// expects. The caller owns the returned CF reference.
			return CFStringCreateWithCharacters(IntPtr.Zero, value, value.Length);
		}

		private unsafe static string ReadCFString(IntPtr str)
		{
			if (str == IntPtr.Zero)
			{
				return null;
			}
			int num = CFStringGetLength(str);
			// This returns zero when CoreFoundation has no direct UTF-16 pointer, so the
			// characters are then copied into a temporary buffer.
			IntPtr intPtr = CFStringGetCharactersPtr(str);
			IntPtr intPtr2 = IntPtr.Zero;
			if (intPtr == IntPtr.Zero)
			{
				CharacterRange range = new CharacterRange(0L, num);
				// The buffer is sized in bytes for UTF-16 units, two per char: a 12-char string
				// needs 24 bytes.
				intPtr2 = Marshal.AllocCoTaskMem(num * 2);
				CFStringGetCharacters(str, range, intPtr2);
				intPtr = intPtr2;
			}
			string result = new string((char*)(void*)intPtr, 0, num);
			// The temporary buffer is freed only after the managed string has copied the
			// characters out of it.
			if (intPtr2 != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(intPtr2);
			}
			return result;
		}

		public static string GetSerialNumber()
		{
			lock (m_WrapperRule)
			{
				// Once the flag is set, every later call returns the cached value, even if it is
				// empty or the fallback. The lookup never runs twice.
				if (serverRule)
				{
					return resolverRule;
				}
				// The flag is set before the lookup, so an exception on any path still leaves the
				// result cached.
				serverRule = true;
				try
				{
					string text = string.Empty;
					uint num = IOServiceGetMatchingService(0u, IOServiceMatching(IntegrityGuard.DecryptString(29578)));
					if (num != 0)
					{
						IntPtr intPtr = IORegistryEntryCreateCFProperty(num, CreateCFString(IntegrityGuard.DecryptString(29626)), IntPtr.Zero, 0u);
						if (intPtr != IntPtr.Zero)
						{
							text = ReadCFString(intPtr);
						}
						// The service object is released whether or not the property was found.
						IOObjectRelease(num);
					}
					resolverRule = text;
					// A null or empty property result is thrown here so that control reaches the
					// command-line fallback.
					if (resolverRule == null || resolverRule.Length == 0)
					{
						throw new Exception();
					}
					return text;
				}
				catch
				{
					try
					{
						ProcessStartInfo start = new ProcessStartInfo(IntegrityGuard.DecryptString(29674))
						{
							Arguments = IntegrityGuard.DecryptString(29682),
							CreateNoWindow = true,
							RedirectStandardOutput = true,
							RedirectStandardError = true,
							RedirectStandardInput = true,
							UserName = Environment.UserName,
							UseShellExecute = false
						};
						Process process = Process.Start(start);
						string text2 = process.StandardOutput.ReadToEnd();
						// Standard error is read to the end and then discarded.
						_ = process.StandardError.ReadToEnd();
						if (text2 == null)
						{
							text2 = "";
						}
						if (text2.IndexOf(IntegrityGuard.DecryptString(29626)) >= 0)
						{
							// This takes the last space-separated token of the whole output, not
							// of the matching line, and strips quotes and line breaks, so a final
							// line key = "AB12" yields AB12.
							resolverRule = text2.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Last().Trim('"', '\r', '\n');
							return resolverRule;
						}
					}
					catch
					{
					}
					// The constant is used whenever the fallback throws or its output lacks the
					// key.
					resolverRule = IntegrityGuard.DecryptString(29828);
					return resolverRule;
				}
			}
		}
	}

	internal class MessageTokens
	{
		internal static string _InterpreterRule;

		internal static string reponseRule;

		internal static string _MerchantRule;

		internal static string m_ContainerRule;

		internal static string messageRule;

		internal static string m_RegistryRule;

		internal static string _VisitorRule;

		internal static string _TagRule;

		internal static string m_ProducerRule;

		internal static string listenerRule;

		internal static string m_DicRule;

		internal static string decoratorRule;

		internal static string m_IssuerRule;

		internal static string _ParameterRule;

		internal static string facadeRule;

		internal static string advisorRule;

		internal static string algoRule;

		internal static string m_SystemRule;

		internal static string m_ObjectRule;

		internal static string _ConfigurationRule;

		internal static string m_FactoryRule;

		internal static string _ProductRule;

		internal static string consumerRule;

		internal static string _ManagerRule;

		internal static string indexerRule;

		internal static string m_SetterRule;

		internal static string m_AnnotationRule;

		internal static string m_RequestRule;

		internal static string testRule;

		internal static string testsRule;

		internal static string m_ItemRule;

		internal static string m_ValRule;

		internal static string invocationRule;

		internal static string m_RegRule;

		internal static string m_SchemaRule;

		internal static string m_BroadcasterRule;

		internal static string errorRule;

		internal static string _OrderRule;

		internal static string m_ComparatorRule;

		internal static string identifierRule;

		internal static string m_PoolRule;

		/// <summary>
		/// Every token is decrypted once, on first use of the class.
		/// </summary>
		static MessageTokens()
		{
			_InterpreterRule = IntegrityGuard.DecryptString(29836);
			reponseRule = IntegrityGuard.DecryptString(29882);
			_MerchantRule = IntegrityGuard.DecryptString(29898);
			m_ContainerRule = IntegrityGuard.DecryptString(29948);
			messageRule = IntegrityGuard.DecryptString(29988);
			m_RegistryRule = IntegrityGuard.DecryptString(30026);
			_VisitorRule = IntegrityGuard.DecryptString(30058);
			_TagRule = IntegrityGuard.DecryptString(30096);
			m_ProducerRule = IntegrityGuard.DecryptString(30142);
			listenerRule = IntegrityGuard.DecryptString(30184);
			m_DicRule = IntegrityGuard.DecryptString(30226);
			decoratorRule = IntegrityGuard.DecryptString(30264);
			m_IssuerRule = IntegrityGuard.DecryptString(30302);
			_ParameterRule = IntegrityGuard.DecryptString(30348);
			facadeRule = IntegrityGuard.DecryptString(30382);
			advisorRule = IntegrityGuard.DecryptString(30444);
			algoRule = IntegrityGuard.DecryptString(30476);
			m_SystemRule = IntegrityGuard.DecryptString(30502);
			m_ObjectRule = IntegrityGuard.DecryptString(30532);
			_ConfigurationRule = IntegrityGuard.DecryptString(30556);
			m_FactoryRule = IntegrityGuard.DecryptString(30594);
			_ProductRule = IntegrityGuard.DecryptString(30626);
			consumerRule = IntegrityGuard.DecryptString(30668);
			_ManagerRule = IntegrityGuard.DecryptString(30704);
			indexerRule = IntegrityGuard.DecryptString(30742);
			m_SetterRule = IntegrityGuard.DecryptString(30776);
			m_AnnotationRule = IntegrityGuard.DecryptString(30812);
			m_RequestRule = IntegrityGuard.DecryptString(30840);
			testRule = IntegrityGuard.DecryptString(30846);
			testsRule = IntegrityGuard.DecryptString(30852);
			m_ItemRule = IntegrityGuard.DecryptString(30858);
			m_ValRule = IntegrityGuard.DecryptString(27950);
			invocationRule = IntegrityGuard.DecryptString(27956);
			m_RegRule = IntegrityGuard.DecryptString(30864);
			m_SchemaRule = IntegrityGuard.DecryptString(30870);
			m_BroadcasterRule = IntegrityGuard.DecryptString(30876);
			errorRule = IntegrityGuard.DecryptString(30882);
			_OrderRule = IntegrityGuard.DecryptString(30888);
			m_ComparatorRule = IntegrityGuard.DecryptString(30894);
			identifierRule = IntegrityGuard.DecryptString(30900);
			m_PoolRule = IntegrityGuard.DecryptString(30908);
		}
	}

	internal sealed partial class RegistryKeyHandle : IDisposable
	{
		private nuint m_CreatorRule;

		private readonly int _HelperRule;

		private readonly bool tokenRule;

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

		private RegistryKeyHandle(nuint handle, int view, bool owned)
		{
			m_CreatorRule = handle;
			_HelperRule = view;
			// FromHive passes owned: false, marking a handle the wrapper did not open.
			tokenRule = owned;
		}

		internal static RegistryKeyHandle FromHive(uint hive, int view)
		{
			// On 64-bit the hive value goes through int so it sign-extends, as predefined hive
			// handles do: 2147483649 (0x80000001) becomes 0xFFFFFFFF80000001, while on 32-bit it
			// stays 0x80000001.
			return new RegistryKeyHandle((UIntPtr.Size == 8) ? new UIntPtr((ulong)(int)hive) : new UIntPtr(hive), view, owned: false);
		}

		internal static RegistryKeyHandle CurrentUser()
		{
			return FromHive(2147483649u, 0);
		}

		internal static RegistryKeyHandle CurrentRoot()
		{
			return FromHive(codeCandidate, 0);
		}
	}
}
