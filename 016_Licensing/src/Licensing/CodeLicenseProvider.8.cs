/*
 * Wraps raw COM interface pointers so that a query can be run and the properties of its results
 * read, calling each method through its vtable slot rather than through interop interfaces.
 * WmiQuery.ExecuteQuery builds the query text and sends it through a per-thread cached ComObject,
 * whose slot-20 method returns an enumerator wrapped in EnumerationSource. NextObject on that
 * enumerator yields PropertySource objects, and GetProperty reads each value as a ComVariant and
 * converts it to a managed object. ComObject, EnumerationSource and PropertySource each release
 * their COM reference on Dispose. The shared m_UseProxyBlanket flag, set once in WmiQuery's static
 * constructor, decides whether a proxy blanket is applied to each pointer.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Bootstrapper;
using StringResources;

namespace Licensing;

internal partial class CodeLicenseProvider : LicenseProvider
{
	internal partial class Broadcaster
	{
		/// <summary>
		/// Expects at least eight leading digits: characters 0–3 are the year, 4–5 the month and
		/// 6–7 the day. If the string is longer than eight characters, characters 8–9 are the hour
		/// and 10–11 the minute, so lengths 9 to 11 throw ArgumentOutOfRangeException. Seconds are
		/// always 0. Non-digit text throws FormatException, and out-of-range fields make the
		/// DateTime constructor throw.
		/// </summary>
		internal DateTime ParseTimestamp(string value)
		{
			string text = value.Substring(0, 4);
			string text2 = value.Substring(4, 2);
			string text3 = value.Substring(6, 2);
			// Default hour and minute text, used only when the string holds just the date part.
			string text4 = StringLookup.GetString(5820);
			string text5 = StringLookup.GetString(1300);
			if (value.Length > 8)
			{
				text4 = value.Substring(8, 2);
				text5 = value.Substring(10, 2);
			}
			// With the lookup suffix, the fields are read as UTC and converted to local time.
			// Otherwise the DateTime is built with Unspecified kind.
			if (value.EndsWith(StringLookup.GetString(5826)))
			{
				return new DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), 0, DateTimeKind.Utc).ToLocalTime();
			}
			return new DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), 0);
		}
	}

	private class NativeMethods
	{
		internal const uint AuthnWinNt = 10u;

		internal const uint AuthzNone = 0u;

		internal const uint AuthnLevelNone = 1u;

		internal const uint AuthnLevelCall = 3u;

		internal const uint ImpLevelImpersonate = 3u;

		internal const uint CapabilitiesNone = 0u;

		/// <summary>
		/// Same bit pattern as the signed value -2147417831 that the static constructor of WmiQuery
		/// compares against.
		/// </summary>
		internal const uint RpcTooLate = 2147549465u;

		internal const int ImpersonateLevel = 3;

		/// <summary>
		/// Vtable slot indexes are counted in pointer-sized entries, so slot 20 sits at byte offset
		/// 160 on a 64-bit process. Slots 0–2 belong to IUnknown, which is why Reset and Next start
		/// at 3.
		/// </summary>
		internal const int ExecQuerySlot = 20;

		internal const int NextSlot = 4;

		internal const int GetSlot = 4;

		internal const int ResetSlot = 3;

		[DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
		internal static extern int CoInitializeSecurity2(nint p0, int p1, nint p2, nint p3, int p4, int p5, nint p6, int p7, nint p8);

		[DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
		internal static extern int CoCreateInstance(in Guid rclsid, nint p1, ImpersonationLevel p2, in Guid riid, out nint p4);

		[DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
		internal static extern nint SysAllocString(string p0);

		[DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
		internal static extern void SysFreeString(nint p0);

		[DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
		internal static extern int CoSetProxyBlanket(nint p0, uint p1, uint p2, nint p3, uint p4, uint p5, nint p6, uint p7);

		public NativeMethods()
		{
			Bootstrap.Initialize();
		}

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		internal delegate int NextDelegate(nint pThis, int timeout, uint count, out nint ppObj, out uint returned);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		internal delegate int ResetDelegate(nint pThis);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		internal delegate int ComInvokeDelegate(nint pThis, nint networkResource, nint user, nint password, nint locale, int securityFlags, nint strAuthority, nint pCtx, out nint ppNamespace);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		internal delegate int ExecQueryDelegate(nint pThis, nint queryLanguage, nint query, int lFlags, nint pCtx, out nint ppEnum);

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		internal delegate int GetPropertyDelegate(nint pThis, nint wszName, int lFlags, out ComVariant pVal, out int pType, out int pFlavor);
	}

	internal class ComObject : IDisposable
	{
		/// <summary>
		/// Holds one COM reference, released exactly once by ReleaseResources.
		/// </summary>
		private nint m_Pointer;

		private NativeMethods.ExecQueryDelegate m_ExecQuery;

		private bool m_Disposed;

		public ComObject(nint pointer)
		{
			Bootstrap.Initialize();
			m_Pointer = IntPtr.Zero;
			m_Pointer = pointer;
			ApplySecurityBlanket(m_Pointer);
		}

		/// <summary>
		/// Uses WinNT authentication, no authorization, call-level authentication and
		/// impersonation. Exceptions are swallowed, and the HRESULT is ignored.
		/// </summary>
		private void ApplySecurityBlanket(nint pointer)
		{
			if (!WmiQuery.m_UseProxyBlanket)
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
		/// The delegate is resolved from vtable slot 20 on first use and cached for later calls.
		/// Both strings are passed as BSTRs with flags 0 and no context. A negative HRESULT throws
		/// before the BSTRs are freed. On success, the enumerator pointer passes to the returned
		/// EnumerationSource, which then owns it.
		/// </summary>
		public unsafe EnumerationSource ExecuteQuery(string language, string query)
		{
			if (m_ExecQuery == null)
			{
				nint* vtable = (nint*)m_Pointer.ToPointer();
				nint pfnMethodToWrap = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 20);
				m_ExecQuery = Marshal.GetDelegateForFunctionPointer<NativeMethods.ExecQueryDelegate>(pfnMethodToWrap);
			}
			nint p = NativeMethods.SysAllocString(language);
			nint p2 = NativeMethods.SysAllocString(query);
			nint p3 = IntPtr.Zero;
			int num = m_ExecQuery(m_Pointer, p, p2, 0, IntPtr.Zero, out p3);
			if (num < 0)
			{
				throw new COMException(StringLookup.GetString(10920), num);
			}
			NativeMethods.SysFreeString(p);
			NativeMethods.SysFreeString(p2);
			return new EnumerationSource(p3);
		}

		~ComObject()
		{
			ReleaseResources(fromDispose: false);
		}

		public void Dispose()
		{
			ReleaseResources(fromDispose: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// m_Disposed makes a second call from Dispose or the finalizer a no-op, so the reference
		/// is not released twice. Zeroing m_Pointer keeps it from being reused.
		/// </summary>
		private void ReleaseResources(bool fromDispose)
		{
			if (m_Disposed)
			{
				return;
			}
			if (m_Pointer != IntPtr.Zero)
			{
				Marshal.Release(m_Pointer);
				m_Pointer = IntPtr.Zero;
			}
			m_Disposed = true;
		}
	}

	internal class EnumerationSource : IDisposable
	{
		private nint m_Pointer;

		private NativeMethods.ResetDelegate m_Reset;

		private NativeMethods.NextDelegate m_Next;

		public EnumerationSource(nint pointer)
		{
			Bootstrap.Initialize();
			m_Pointer = IntPtr.Zero;
			m_Pointer = pointer;
			ApplySecurityBlanket(m_Pointer);
		}

		private void ApplySecurityBlanket(nint pointer)
		{
			if (!WmiQuery.m_UseProxyBlanket)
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
		/// Reset is read from vtable slot 3 and cached, and a negative HRESULT becomes a
		/// COMException.
		/// </summary>
		public unsafe void ResetEnumeration()
		{
			if (m_Pointer == IntPtr.Zero)
			{
				throw new ArgumentNullException(StringLookup.GetString(10956));
			}
			if (m_Reset == null)
			{
				nint* vtable = (nint*)m_Pointer.ToPointer();
				nint pfnMethodToWrap = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 3);
				m_Reset = Marshal.GetDelegateForFunctionPointer<NativeMethods.ResetDelegate>(pfnMethodToWrap);
			}
			int num = m_Reset(m_Pointer);
			if (num < 0)
			{
				throw new COMException(StringLookup.GetString(10978), num);
			}
		}

		/// <summary>
		/// The out values are cleared before any check, so callers see null and 0 even when an
		/// exception is thrown. A wrapper is created only when the enumerator reports at least one
		/// returned object. The timeout and count go straight to the native Next in slot 4.
		/// </summary>
		public unsafe void NextObject(int timeout, uint count, out PropertySource result, out uint returned)
		{
			result = null;
			returned = 0u;
			if (m_Pointer == IntPtr.Zero)
			{
				throw new ArgumentNullException(StringLookup.GetString(10956));
			}
			if (m_Next == null)
			{
				nint* vtable = (nint*)m_Pointer.ToPointer();
				nint pfnMethodToWrap = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
				m_Next = Marshal.GetDelegateForFunctionPointer<NativeMethods.NextDelegate>(pfnMethodToWrap);
			}
			int num = m_Next(m_Pointer, timeout, count, out var ppObj, out returned);
			if (num < 0)
			{
				throw new COMException(StringLookup.GetString(11062), num);
			}
			if (returned > 0)
			{
				result = new PropertySource(ppObj);
			}
		}

		/// <summary>
		/// Releases without clearing m_Pointer, so each instance should be disposed once.
		/// </summary>
		public void Dispose()
		{
			if (m_Pointer != IntPtr.Zero)
			{
				Marshal.Release(m_Pointer);
			}
		}
	}

	internal class PropertySource : IDisposable
	{
		private nint m_Pointer;

		private NativeMethods.GetPropertyDelegate m_GetProperty;

		public PropertySource(nint pointer)
		{
			Bootstrap.Initialize();
			m_Pointer = IntPtr.Zero;
			m_Pointer = pointer;
			ApplySecurityBlanket(m_Pointer);
		}

		private void ApplySecurityBlanket(nint pointer)
		{
			if (!WmiQuery.m_UseProxyBlanket)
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
		/// The native method comes from vtable slot 4 and is called with flags 0; the type and
		/// flavor outputs are discarded. Every failure, including the COMException thrown here, is
		/// caught and yields null, so callers cannot tell a missing property from a null value. The
		/// BSTR is freed in finally on every path.
		/// </summary>
		public unsafe object GetProperty(string name)
		{
			if (m_GetProperty == null)
			{
				if (m_Pointer == IntPtr.Zero)
				{
					throw new ArgumentNullException(StringLookup.GetString(11144));
				}
				nint* vtable = (nint*)m_Pointer.ToPointer();
				nint pfnMethodToWrap = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
				m_GetProperty = Marshal.GetDelegateForFunctionPointer<NativeMethods.GetPropertyDelegate>(pfnMethodToWrap);
			}
			nint p = NativeMethods.SysAllocString(name);
			try
			{
				int num = m_GetProperty(m_Pointer, p, 0, out var pVal, out var _, out var _);
				if (num < 0)
				{
					throw new COMException(StringLookup.GetString(11164) + name + StringLookup.GetString(11212), num);
				}
				return pVal.ToObject();
			}
			catch
			{
				return null;
			}
			finally
			{
				NativeMethods.SysFreeString(p);
			}
		}

		public void Dispose()
		{
			if (m_Pointer != IntPtr.Zero)
			{
				Marshal.Release(m_Pointer);
			}
		}
	}

	internal class WmiQuery2
	{
		private WmiQuery m_Query;

		public WmiQuery2(string query)
		{
			Bootstrap.Initialize();
			m_Query = new WmiQuery(query);
		}

		internal WmiResultSet Execute()
		{
			return m_Query.ExecuteQuery();
		}
	}

	/// <summary>
	/// Field order matches the COM VARIANT header: a type tag, three reserved words, then the value
	/// union in Data.
	/// </summary>
	internal struct ComVariant
	{
		/// <summary>
		/// All value fields overlap at offset 0, and the tag in VarType decides which one is
		/// meaningful.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct VariantData
		{
			[FieldOffset(0)]
			public sbyte SByteValue;

			[FieldOffset(0)]
			public short Int16Value;

			[FieldOffset(0)]
			public int Int32Value;

			[FieldOffset(0)]
			public long Int64Value;

			[FieldOffset(0)]
			public byte ByteValue;

			[FieldOffset(0)]
			public ushort UInt16Value;

			[FieldOffset(0)]
			public uint UInt32Value;

			[FieldOffset(0)]
			public ulong UInt64Value;

			[FieldOffset(0)]
			public short BoolValue;

			[FieldOffset(0)]
			public int ErrorValue;

			[FieldOffset(0)]
			public float SingleValue;

			[FieldOffset(0)]
			public double DoubleValue;

			[FieldOffset(0)]
			public long CurrencyValue;

			[FieldOffset(0)]
			public double DateValue;

			[FieldOffset(0)]
			public nint StringPointer;

			[FieldOffset(0)]
			public nint DispatchPointer;

			[FieldOffset(0)]
			public nint UnknownPointer;

			[FieldOffset(0)]
			public nint ArrayPointer;

			[FieldOffset(0)]
			public nint ByRefPointer;

			/// <summary>
			/// The record-info pointer lies after the first eight bytes of the union, next to the
			/// record data pointer.
			/// </summary>
			[FieldOffset(8)]
			public nint RecordInfoPointer;
		}

		internal VariantType VarType;

		public ushort Reserved1;

		public ushort Reserved2;

		public ushort Reserved3;

		public VariantData Data;

		/// <summary>
		/// ByRef, Array and Vector flags are checked before masking, and any of them yields null.
		/// Only the low type bits pick the branch. Conversion exceptions also yield null.
		/// </summary>
		public object ToObject()
		{
			try
			{
				if ((VarType & VariantType.ByRef) == VariantType.ByRef)
				{
					return null;
				}
				if ((VarType & VariantType.Array) == VariantType.Array)
				{
					return null;
				}
				if ((VarType & VariantType.Vector) == VariantType.Vector)
				{
					return null;
				}
				switch (VarType & VariantType.TypeMask)
				{
				case VariantType.Empty:
					return null;
				case VariantType.Null:
					return null;
				case VariantType.I1:
					return Data.SByteValue;
				case VariantType.I2:
					return Data.Int16Value;
				case VariantType.I4:
					return Data.Int32Value;
				case VariantType.I8:
					return Data.Int64Value;
				case VariantType.UI1:
					return Data.ByteValue;
				case VariantType.UI2:
					return Data.UInt16Value;
				case VariantType.UI4:
					return Data.UInt32Value;
				case VariantType.UI8:
					return Data.UInt64Value;
				case VariantType.Int:
					return Data.Int32Value;
				case VariantType.UInt:
					return Data.UInt32Value;
				case VariantType.R4:
					return Data.SingleValue;
				case VariantType.R8:
					return Data.DoubleValue;
				// A VARIANT_BOOL is true for any nonzero value, such as -1.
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
				// Currency is a 64-bit integer scaled by 10000, so a stored 12345 becomes 1.2345m.
				case VariantType.Currency:
					return decimal.FromOACurrency(Data.CurrencyValue);
				case VariantType.Error:
					return Data.ErrorValue;
				// A non-null pointer is wrapped in a runtime callable wrapper, and a null pointer
				// gives null.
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
				case VariantType.ClipboardFormat:
				case VariantType.Clsid:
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

	internal class PropertyValue
	{
		private object m_Value;

		public PropertyValue(object value)
		{
			Bootstrap.Initialize();
			m_Value = value;
		}

		[SpecialName]
		public object Value()
		{
			// A null value reads as an empty string rather than null.
			return m_Value ?? ((object)string.Empty);
		}

		/// <summary>
		/// A null wrapper or a null value gives false. Otherwise Convert.ToBoolean decides: the
		/// string "True" gives true and the integer 0 gives false, while text it cannot parse
		/// throws FormatException.
		/// </summary>
		public static explicit operator bool(PropertyValue value)
		{
			return (value != null && value.m_Value != null) ? Convert.ToBoolean(value.Value()) : false;
		}

		public override string ToString()
		{
			return (m_Value != null) ? m_Value.ToString() : string.Empty;
		}
	}

	internal static class ComIdentifiers
	{
		internal static Guid LocatorClassId;

		internal static Guid LocatorInterfaceId;

		internal static Guid ServicesInterfaceId;

		/// <summary>
		/// The three identifiers are parsed once on first access. A malformed lookup string
		/// surfaces as a TypeInitializationException.
		/// </summary>
		static ComIdentifiers()
		{
			Bootstrap.Initialize();
			LocatorClassId = new Guid(StringLookup.GetString(11232));
			LocatorInterfaceId = new Guid(StringLookup.GetString(11308));
			ServicesInterfaceId = new Guid(StringLookup.GetString(11384));
		}
	}

	internal partial class WmiQuery
	{
		/// <summary>
		/// Thread-static, so each thread creates and caches its own services object on its first
		/// GetServices call.
		/// </summary>
		[ThreadStatic]
		private static ComObject m_Services;

		internal static bool m_UseProxyBlanket;

		private string m_Query;

		private string m_Parameter;

		private string m_Condition;

		static WmiQuery()
		{
			Bootstrap.Initialize();
			try
			{
				// Security is initialized with default authentication services and impersonation
				// level 3. The result is compared with RpcTooLate as a signed HRESULT. If the call
				// throws, the flag keeps its default of false.
				if (NativeMethods.CoInitializeSecurity2(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero) == -2147417831)
				{
					m_UseProxyBlanket = true;
				}
				else
				{
					m_UseProxyBlanket = true;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// A nonzero HRESULT or a null pointer returns null without caching, so the next call tries
		/// again. The blanket is applied to the raw pointer before it is wrapped and stored.
		/// </summary>
		private static ComObject GetServices()
		{
			if (m_Services != null)
			{
				return m_Services;
			}
			if (NativeMethods.CoCreateInstance(in ComIdentifiers.LocatorClassId, IntPtr.Zero, ImpersonationLevel.InprocOrLocalServer, in ComIdentifiers.LocatorInterfaceId, out var p) != 0 || p == IntPtr.Zero)
			{
				return null;
			}
			if (m_UseProxyBlanket)
			{
				try
				{
					NativeMethods.CoSetProxyBlanket(p, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
				}
				catch
				{
				}
			}
			ComObject result = (m_Services = CreateFromComPointer(p));
			return result;
		}

		/// <summary>
		/// Without a services object, the call returns a LazyPropertyEnumerable with no Source
		/// rather than throwing.
		/// </summary>
		public WmiResultSet ExecuteQuery()
		{
			ComObject services = GetServices();
			if (services == null)
			{
				return new LazyPropertyEnumerable();
			}
			string text = m_Query;
			if (!string.IsNullOrEmpty(m_Parameter))
			{
				// A nonempty m_Parameter replaces every occurrence of the lookup placeholder, and
				// a nonempty m_Condition is appended after a lookup separator. Either one is
				// skipped when null or empty.
				text = text.Replace(StringLookup.GetString(1332), m_Parameter);
			}
			if (!string.IsNullOrEmpty(m_Condition))
			{
				text = text + StringLookup.GetString(11460) + m_Condition;
			}
			// The query language string also comes from the lookup. The resulting enumerator is
			// handed to the enumerable as its Source.
			EnumerationSource source = services.ExecuteQuery(StringLookup.GetString(11466), text);
			return new LazyPropertyEnumerable
			{
				Source = source
			};
		}
	}
}
