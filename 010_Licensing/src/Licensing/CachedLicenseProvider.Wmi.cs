/*
 * Runs a query string against a COM locator and namespace object by calling their methods straight
 * through vtable slots, and reads the returned objects' properties as .NET values.
 * WmiLocator.Connect gets a per-thread namespace handle (GetCachedNamespace creates the locator,
 * then CreateNamespace calls ConnectServer and releases it), builds the query text and passes it
 * to ComNamespaceHandle.ExecQuery. The resulting ComEnumerator yields ComPropertyReader objects
 * through Next, and GetProperty converts each ComVariant with ToObject. Each wrapper applies a
 * proxy blanket to its pointer when the static ProxySecurityEnabled flag, set once by WmiLocator's
 * static constructor, is true. DateStringParser separately turns fixed-width digit strings into
 * DateTime values.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Licensing;

internal partial class CachedLicenseProvider : LicenseProvider
{
	internal partial class DateStringParser
	{
		/// <summary>
		/// Reads fixed offsets: characters 0–3 year, 4–5 month, 6–7 day and, when the string is
		/// longer than 8, 8–9 hour and 10–11 minute; otherwise hour and minute come from looked-up
		/// defaults. Inputs shorter than 8, or of 9 to 11 characters, make Substring throw, and
		/// non-digit fields make Convert.ToInt32 throw FormatException. A value ending in the
		/// looked-up suffix is built as UTC and converted to local time; any other gives a DateTime
		/// of unspecified kind.
		/// </summary>
		internal DateTime ParseDateTime(string value)
		{
			string year = value.Substring(0, 4);
			string month = value.Substring(4, 2);
			string day = value.Substring(6, 2);
			string hour = ResourceStrings.StringLookup.GetString(5206);
			string minute = ResourceStrings.StringLookup.GetString(712);
			if (value.Length > 8)
			{
				hour = value.Substring(8, 2);
				minute = value.Substring(10, 2);
			}
			if (value.EndsWith(ResourceStrings.StringLookup.GetString(5212)))
			{
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
			}
			return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
		}
	}

	/// <summary>
	/// The vtable reads below use literal indices with the same values as the slot constants here
	/// (ConnectServer 3, ExecQuery 20, Next and Get 4, Reset 3), and the CoSetProxyBlanket calls
	/// pass literals equal to AuthnWinNt, AuthzNone, AuthnLevelCall and ImpLevelImpersonate.
	/// </summary>
	private class NativeMethods
	{
		internal const uint AuthnWinNt = 10u;

		internal const uint AuthzNone = 0u;

		internal const uint AuthnLevelNone = 1u;

		internal const uint AuthnLevelCall = 3u;

		internal const uint ImpLevelImpersonate = 3u;

		internal const uint EoacNone = 0u;

		internal const uint RpcETooLate = 2147549465u;

		internal const int ConnectServerSlot = 3;

		internal const int ExecQuerySlot = 20;

		internal const int NextSlot = 4;

		internal const int GetSlot = 4;

		internal const int ResetSlot = 3;

		[DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
		internal static extern int CoInitializeSecurity2(IntPtr securityDescriptor, int authServiceCount, IntPtr authServices, IntPtr reserved1, int authnLevel, int impLevel, IntPtr authList, int capabilities, IntPtr reserved3);

		[DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
		internal static extern int CoCreateInstance(in Guid rclsid, IntPtr outer, ClassContext context, in Guid riid, out IntPtr instance);

		[DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
		internal static extern IntPtr SysAllocString(string value);

		[DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
		internal static extern void SysFreeString(IntPtr bstr);

		[DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
		internal static extern int CoSetProxyBlanket(IntPtr proxy, uint authnService, uint authzService, IntPtr serverPrincipalName, uint authnLevel, uint impLevel, IntPtr authInfo, uint capabilities);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		internal delegate int NextObjectsDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj, out uint returned);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		internal delegate int ResetDelegate(IntPtr pThis);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		internal delegate int ConnectServerDelegate(IntPtr pThis, IntPtr networkResource, IntPtr user, IntPtr password, IntPtr locale, int securityFlags, IntPtr strAuthority, IntPtr pCtx, out IntPtr ppNamespace);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags, IntPtr pCtx, out IntPtr ppEnum);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		internal delegate int GetPropertyDelegate(IntPtr pThis, IntPtr wszName, int lFlags, out ComVariant pVal, out int pType, out int pFlavor);
	}

	/// <summary>
	/// Owns one COM reference to a namespace object and releases it exactly once, from Dispose or
	/// the finalizer, guarded by the disposed flag.
	/// </summary>
	internal class ComNamespaceHandle : IDisposable
	{
		private IntPtr m_Namespace;

		private NativeMethods.ExecQueryDelegate m_ExecQuery;

		private bool disposed;

		public ComNamespaceHandle(IntPtr pointer)
		{
			m_Namespace = IntPtr.Zero;
			m_Namespace = pointer;
			SetProxySecurity(m_Namespace);
		}

		/// <summary>
		/// Failures of CoSetProxyBlanket are not checked; its HRESULT is ignored and any exception
		/// is swallowed, so construction never fails here.
		/// </summary>
		private void SetProxySecurity(IntPtr pointer)
		{
			if (!WmiLocator.ProxySecurityEnabled)
			{
				return;
			}
			if (pointer != IntPtr.Zero)
			{
				try
				{
					NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Binds ExecQuery on first use by reading the object's vtable pointer and taking entry 20;
		/// on a 64-bit process that is byte offset 20 × 8 = 160. The delegate is then reused for
		/// later queries on this handle. A negative HRESULT becomes a COMException carrying that
		/// code, and the caller owns and must dispose the returned ComEnumerator.
		/// </summary>
		public unsafe ComEnumerator ExecQuery(string queryLanguage, string query)
		{
			IntPtr language;
			IntPtr queryText;
			if (m_ExecQuery == null)
			{
				void* pointer = m_Namespace.ToPointer();
				IntPtr method = Marshal.ReadIntPtr(*(IntPtr*)pointer, IntPtr.Size * 20);
				m_ExecQuery = Marshal.GetDelegateForFunctionPointer<NativeMethods.ExecQueryDelegate>(method);
			}
			language = NativeMethods.SysAllocString(queryLanguage);
			queryText = NativeMethods.SysAllocString(query);
			int result = m_ExecQuery(m_Namespace, language, queryText, 0, IntPtr.Zero, out IntPtr enumerator);
			if (result < 0)
			{
				throw new COMException(ResourceStrings.StringLookup.GetString(10306), result);
			}
			NativeMethods.SysFreeString(language);
			NativeMethods.SysFreeString(queryText);
			return new ComEnumerator(enumerator);
		}

		~ComNamespaceHandle()
		{
			Release(false);
		}

		public void Dispose()
		{
			Release(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The finalizer path also calls Marshal.Release, so an undisposed handle still drops its
		/// COM reference when collected; m_Namespace is zeroed so a second call does nothing.
		/// </summary>
		private void Release(bool disposing)
		{
			if (disposed)
			{
				return;
			}
			if (m_Namespace != IntPtr.Zero)
			{
				Marshal.Release(m_Namespace);
				m_Namespace = IntPtr.Zero;
			}
			disposed = true;
		}
	}

	/// <summary>
	/// Has no finalizer, so its COM reference is released only when Dispose is called.
	/// </summary>
	internal class ComEnumerator : IDisposable
	{
		private IntPtr m_Enumerator;

		private NativeMethods.ResetDelegate m_Reset;

		private NativeMethods.NextObjectsDelegate m_Next;

		public ComEnumerator(IntPtr pointer)
		{
			m_Enumerator = IntPtr.Zero;
			m_Enumerator = pointer;
			SetProxySecurity(m_Enumerator);
		}

		private void SetProxySecurity(IntPtr pointer)
		{
			if (!WmiLocator.ProxySecurityEnabled)
			{
				return;
			}
			if (pointer != IntPtr.Zero)
			{
				try
				{
					NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Vtable entry 3 is bound once and cached; a zeroed pointer, as after Dispose, throws
		/// ArgumentNullException before any native call.
		/// </summary>
		public unsafe void Reset()
		{
			if (m_Enumerator == IntPtr.Zero)
			{
				throw new ArgumentNullException(ResourceStrings.StringLookup.GetString(10342));
			}
			if (m_Reset == null)
			{
				void* pointer = m_Enumerator.ToPointer();
				IntPtr method = Marshal.ReadIntPtr(*(IntPtr*)pointer, IntPtr.Size * 3);
				m_Reset = Marshal.GetDelegateForFunctionPointer<NativeMethods.ResetDelegate>(method);
			}
			int result = m_Reset(m_Enumerator);
			if (result < 0)
			{
				throw new COMException(ResourceStrings.StringLookup.GetString(10364), result);
			}
		}

		/// <summary>
		/// Outputs are reset first, so when the call returns zero objects, item stays null and
		/// returned stays 0, which callers can use to stop iterating. Entry 4 of the vtable is
		/// bound on first use; negative HRESULTs throw COMException, while other codes with
		/// returned greater than 0 wrap ppObj in a ComPropertyReader that the caller must dispose.
		/// </summary>
		public unsafe void Next(int timeout, uint count, out ComPropertyReader item, out uint returned)
		{
			item = null;
			returned = 0u;
			if (m_Enumerator == IntPtr.Zero)
			{
				throw new ArgumentNullException(ResourceStrings.StringLookup.GetString(10342));
			}
			if (m_Next == null)
			{
				void* pointer = m_Enumerator.ToPointer();
				IntPtr method = Marshal.ReadIntPtr(*(IntPtr*)pointer, IntPtr.Size * 4);
				m_Next = Marshal.GetDelegateForFunctionPointer<NativeMethods.NextObjectsDelegate>(method);
			}
			int result = m_Next(m_Enumerator, timeout, count, out IntPtr ppObj, out returned);
			if (result < 0)
			{
				throw new COMException(ResourceStrings.StringLookup.GetString(10448), result);
			}
			if (returned > 0)
			{
				item = new ComPropertyReader(ppObj);
			}
		}

		public void Dispose()
		{
			if (m_Enumerator != IntPtr.Zero)
			{
				Marshal.Release(m_Enumerator);
				m_Enumerator = IntPtr.Zero;
			}
		}
	}

	internal class ComPropertyReader : IDisposable
	{
		private IntPtr m_Object;

		private NativeMethods.GetPropertyDelegate m_GetProperty;

		public ComPropertyReader(IntPtr pointer)
		{
			m_Object = IntPtr.Zero;
			m_Object = pointer;
			SetProxySecurity(m_Object);
		}

		private void SetProxySecurity(IntPtr pointer)
		{
			if (!WmiLocator.ProxySecurityEnabled)
			{
				return;
			}
			if (pointer != IntPtr.Zero)
			{
				try
				{
					NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// The COMException raised for a negative HRESULT is caught by the surrounding catch, so a
		/// missing property, a failed call and an unconvertible value all come back as null; the
		/// BSTR holding the name is freed in finally on every path. The zero-pointer check runs
		/// only while the delegate is still unbound.
		/// </summary>
		public unsafe object GetProperty(string name)
		{
			if (m_GetProperty == null)
			{
				if (m_Object == IntPtr.Zero)
				{
					throw new ArgumentNullException(ResourceStrings.StringLookup.GetString(10530));
				}
				void* pointer = m_Object.ToPointer();
				IntPtr method = Marshal.ReadIntPtr(*(IntPtr*)pointer, IntPtr.Size * 4);
				m_GetProperty = Marshal.GetDelegateForFunctionPointer<NativeMethods.GetPropertyDelegate>(method);
			}
			IntPtr propertyName = NativeMethods.SysAllocString(name);
			try
			{
				int result = m_GetProperty(m_Object, propertyName, 0, out ComVariant value, out var _, out var _);
				if (result < 0)
				{
					throw new COMException(ResourceStrings.StringLookup.GetString(10550) + name + ResourceStrings.StringLookup.GetString(10598), result);
				}
				return value.ToObject();
			}
			catch
			{
				return null;
			}
			finally
			{
				NativeMethods.SysFreeString(propertyName);
			}
		}

		public void Dispose()
		{
			if (m_Object != IntPtr.Zero)
			{
				Marshal.Release(m_Object);
				m_Object = IntPtr.Zero;
			}
		}
	}

	/// <summary>
	/// Each GetConnection call runs the query again through a new Connect rather than reusing an
	/// earlier result set.
	/// </summary>
	internal class ServerConnector
	{
		private WmiLocator m_Locator;

		public ServerConnector(string query)
		{
			m_Locator = new WmiLocator(query);
		}

		internal WmiResultSet GetConnection()
		{
			return m_Locator.Connect();
		}
	}

	/// <summary>
	/// Sequential layout mirrors a native VARIANT: a type tag, three reserved 16-bit words, then
	/// the data union.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ComVariant
	{
		/// <summary>
		/// Every member overlays offset 0, so reading a field only makes sense for the matching
		/// type tag; RecordInfoPointer sits at offset 8 as the second pointer of a record value.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct VariantData
		{
			[FieldOffset(0)]
			public sbyte SByteValue;

			[FieldOffset(0)]
			public short ShortValue;

			[FieldOffset(0)]
			public int IntValue;

			[FieldOffset(0)]
			public long LongValue;

			[FieldOffset(0)]
			public byte ByteValue;

			[FieldOffset(0)]
			public ushort UShortValue;

			[FieldOffset(0)]
			public uint UIntValue;

			[FieldOffset(0)]
			public ulong ULongValue;

			[FieldOffset(0)]
			public short BoolValue;

			[FieldOffset(0)]
			public int ErrorValue;

			[FieldOffset(0)]
			public float FloatValue;

			[FieldOffset(0)]
			public double DoubleValue;

			[FieldOffset(0)]
			public long CurrencyValue;

			[FieldOffset(0)]
			public double DateValue;

			[FieldOffset(0)]
			public IntPtr StringPointer;

			[FieldOffset(0)]
			public IntPtr DispatchPointer;

			[FieldOffset(0)]
			public IntPtr UnknownPointer;

			[FieldOffset(0)]
			public IntPtr ByRefPointer;

			[FieldOffset(0)]
			public IntPtr RecordPointer;

			[FieldOffset(8)]
			public IntPtr RecordInfoPointer;
		}

		internal VariantType Type;

		public ushort Reserved1;

		public ushort Reserved2;

		public ushort Reserved3;

		public VariantData Data;

		/// <summary>
		/// ByRef, Array and Vector flags are checked first and give null; the remaining tag is
		/// masked to its base type before the switch. Bool is true for any nonzero value, Date uses
		/// OLE automation date conversion, and Currency is a fixed-point value scaled by 10,000, so
		/// a raw 12345 becomes 1.2345m. Unknown and Dispatch pointers become runtime-callable
		/// wrappers, and unhandled types or any conversion exception yield null.
		/// </summary>
		public object ToObject()
		{
			try
			{
				if ((Type & VariantType.ByRef) == VariantType.ByRef)
				{
					return null;
				}
				if ((Type & VariantType.Array) == VariantType.Array)
				{
					return null;
				}
				if ((Type & VariantType.Vector) == VariantType.Vector)
				{
					return null;
				}
				switch (Type & (VariantType.Reserved | VariantType.TypeMask))
				{
				case VariantType.Empty:
					return null;
				case VariantType.Null:
					return null;
				case VariantType.I1:
					return Data.SByteValue;
				case VariantType.I2:
					return Data.ShortValue;
				case VariantType.I4:
					return Data.IntValue;
				case VariantType.I8:
					return Data.LongValue;
				case VariantType.UI1:
					return Data.ByteValue;
				case VariantType.UI2:
					return Data.UShortValue;
				case VariantType.UI4:
					return Data.UIntValue;
				case VariantType.UI8:
					return Data.ULongValue;
				case VariantType.Int:
					return Data.IntValue;
				case VariantType.UInt:
					return Data.UIntValue;
				case VariantType.R4:
					return Data.FloatValue;
				case VariantType.R8:
					return Data.DoubleValue;
				case VariantType.Bool:
					return Data.BoolValue != 0;
				case VariantType.BStr:
					return Marshal.PtrToStringBSTR(Data.StringPointer);
				case VariantType.LPStr:
					return Marshal.PtrToStringAnsi(Data.StringPointer);
				case VariantType.LPWStr:
					return Marshal.PtrToStringUni(Data.StringPointer);
				case VariantType.Date:
					return DateTime.FromOADate(Data.DateValue);
				case VariantType.Currency:
					return decimal.FromOACurrency(Data.CurrencyValue);
				case VariantType.Error:
					return Data.ErrorValue;
				case VariantType.Unknown:
					if (Data.UnknownPointer != IntPtr.Zero)
					{
						return Marshal.GetObjectForIUnknown(Data.UnknownPointer);
					}
					return null;
				case VariantType.Dispatch:
					if (Data.DispatchPointer != IntPtr.Zero)
					{
						return Marshal.GetObjectForIUnknown(Data.DispatchPointer);
					}
					return null;
				case VariantType.HResult:
					return Data.ErrorValue;
				case VariantType.Decimal:
				case VariantType.Ptr:
				case VariantType.SafeArray:
				case VariantType.CArray:
				case VariantType.UserDefined:
				case VariantType.Record:
				case VariantType.FileTime:
				case VariantType.Blob:
				case VariantType.Stream:
				case VariantType.Storage:
				case VariantType.StreamedObject:
				case VariantType.StoredObject:
				case VariantType.BlobObject:
				case VariantType.CF:
				case VariantType.ClsId:
					return null;
				default:
					return null;
				}
			}
			catch
			{
				return null;
			}
		}
	}

	internal class ComValueWrapper
	{
		private object m_Value;

		public ComValueWrapper(object value)
		{
			m_Value = value;
		}

		/// <summary>
		/// A null value is reported as an empty string, so callers never receive null from here.
		/// </summary>
		[SpecialName]
		public object Value()
		{
			if (m_Value == null)
			{
				return string.Empty;
			}
			return m_Value;
		}

		/// <summary>
		/// A null wrapper or a wrapped null converts to false.
		/// </summary>
		public static explicit operator bool(ComValueWrapper wrapper)
		{
			if (wrapper == null || wrapper.m_Value == null)
			{
				return false;
			}
			// Convert.ToBoolean works on the stored value: a numeric 0 gives false and 5 gives
			// true, while a string must be "True" or "False" in any case or a FormatException is
			// thrown.
			return Convert.ToBoolean(wrapper.Value());
		}

		/// <summary>
		/// Returns an empty string rather than null for a missing value.
		/// </summary>
		public override string ToString()
		{
			if (m_Value == null)
			{
				return string.Empty;
			}
			return m_Value.ToString();
		}
	}

	internal static class ComGuids
	{
		internal static Guid LocatorClsid;

		internal static Guid LocatorIid;

		internal static Guid AdditionalIid;

		/// <summary>
		/// Each GUID is parsed from a looked-up string; a malformed one makes the Guid constructor
		/// throw, which surfaces as a TypeInitializationException on first use of ComGuids.
		/// </summary>
		static ComGuids()
		{
			LocatorClsid = new Guid(ResourceStrings.StringLookup.GetString(10618));
			LocatorIid = new Guid(ResourceStrings.StringLookup.GetString(10694));
			AdditionalIid = new Guid(ResourceStrings.StringLookup.GetString(10770));
		}
	}

	internal partial class WmiLocator
	{
		/// <summary>
		/// ThreadStatic gives each thread its own cached namespace handle; a thread that has not
		/// connected yet starts with null and builds its own.
		/// </summary>
		[ThreadStatic]
		private static ComNamespaceHandle s_Namespace;

		internal static bool ProxySecurityEnabled;

		private string m_Query;

		private string m_QueryArgument;

		private string m_Condition;

		static WmiLocator()
		{
			try
			{
				// ProxySecurityEnabled ends up true whenever this P/Invoke returns, whatever
				// HRESULT it gives; it stays false only if the call itself throws, for example
				// when ole32 cannot be loaded.
				int result = NativeMethods.CoInitializeSecurity2(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero);
				if (result == -2147417831)
				{
					ProxySecurityEnabled = true;
				}
				ProxySecurityEnabled = true;
			}
			catch
			{
			}
		}

		/// <summary>
		/// A failed CoCreateInstance or CreateNamespace leaves null in the cache, so the next call
		/// on the same thread tries again. Ownership of the locator reference passes to
		/// CreateNamespace, which releases it.
		/// </summary>
		private static ComNamespaceHandle GetCachedNamespace()
		{
			ComNamespaceHandle handle = s_Namespace;
			if (handle != null)
			{
				return handle;
			}
			IntPtr locator = default(IntPtr);
			if (NativeMethods.CoCreateInstance(in ComGuids.LocatorClsid, IntPtr.Zero, ClassContext.InprocServer | ClassContext.LocalServer, in ComGuids.LocatorIid, out locator) != 0 || locator == IntPtr.Zero)
			{
				return null;
			}
			if (ProxySecurityEnabled)
			{
				try
				{
					NativeMethods.CoSetProxyBlanket(locator, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
				}
				catch
				{
				}
			}
			handle = CreateNamespace(locator);
			s_Namespace = handle;
			return handle;
		}

		/// <summary>
		/// When no namespace can be obtained, an empty WmiQueryResultSet with no Enumerator is
		/// returned instead of throwing. Otherwise the looked-up placeholder in the query is
		/// replaced by m_QueryArgument and m_Condition is appended after a looked-up separator;
		/// errors from ExecQuery propagate as COMException.
		/// </summary>
		public WmiResultSet Connect()
		{
			ComNamespaceHandle handle = GetCachedNamespace();
			if (handle == null)
			{
				return new WmiQueryResultSet();
			}
			string text = m_Query;
			if (!string.IsNullOrEmpty(m_QueryArgument))
			{
				text = text.Replace(ResourceStrings.StringLookup.GetString(744), m_QueryArgument);
			}
			if (!string.IsNullOrEmpty(m_Condition))
			{
				text = text + ResourceStrings.StringLookup.GetString(10846) + m_Condition;
			}
			ComEnumerator enumerator = handle.ExecQuery(ResourceStrings.StringLookup.GetString(10852), text);
			return new WmiQueryResultSet
			{
				Enumerator = enumerator
			};
		}

		/// <summary>
		/// ConnectServer is vtable entry 3 of the locator, called with only a network resource
		/// string and null user, password, locale, authority and context. A negative HRESULT, a
		/// null namespace or any exception yields null. The finally block releases the locator on
		/// every path, so callers must not release it again.
		/// </summary>
		internal static unsafe ComNamespaceHandle CreateNamespace(IntPtr locator)
		{
			try
			{
				void* pointer = locator.ToPointer();
				NativeMethods.ConnectServerDelegate connectServer = Marshal.GetDelegateForFunctionPointer<NativeMethods.ConnectServerDelegate>(Marshal.ReadIntPtr(*(IntPtr*)pointer, sizeof(IntPtr) * 3));
				IntPtr networkResource = NativeMethods.SysAllocString(ResourceStrings.StringLookup.GetString(10862));
				IntPtr user = IntPtr.Zero;
				IntPtr password = IntPtr.Zero;
				IntPtr locale = IntPtr.Zero;
				IntPtr strAuthority = IntPtr.Zero;
				IntPtr pCtx = IntPtr.Zero;
				IntPtr ppNamespace;
				int result = connectServer(locator, networkResource, user, password, locale, 0, strAuthority, pCtx, out ppNamespace);
				NativeMethods.SysFreeString(networkResource);
				if (result < 0 || ppNamespace == IntPtr.Zero)
				{
					return null;
				}
				return new ComNamespaceHandle(ppNamespace);
			}
			catch
			{
				return null;
			}
			finally
			{
				if (locator != IntPtr.Zero)
				{
					Marshal.Release(locator);
				}
			}
		}
	}
}
