/*
 * Runs WMI-style queries through raw COM calls made by reading function pointers from each
 * interface's vtable, with no managed interop wrappers. WmiSearcher hands its text to WmiQuery,
 * whose Execute gets a per-thread WbemServices (creating a locator and connecting through it),
 * sends the query text to ExecQuery, and wraps the resulting WbemEnumerator. Callers then pull
 * WbemClassObject rows with Next and read properties with GetPropertyValue, which turns the
 * returned Variant into a managed value through Variant.ToObject. The static UseProxyBlanket flag,
 * set once by WmiQuery's type initializer, decides whether every wrapper calls CoSetProxyBlanket
 * on the pointer it receives.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace wJB9PfBiQuymWOYqIs
{
	internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
	{
		/// <summary>
		/// Mirrors the native VARIANT layout: a 2-byte type tag and three 2-byte reserved words
		/// fill 8 bytes, so Data starts at offset 8 and its fields overlay one another there.
		/// </summary>
		internal struct Variant
		{
			/// <summary>
			/// Every value field sits at offset 0, so only the one matching Type holds meaningful
			/// bits; reading another reinterprets the same bytes.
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
				public IntPtr StringPointer;

				[FieldOffset(0)]
				public IntPtr DispatchPointer;

				[FieldOffset(0)]
				public IntPtr UnknownPointer;

				[FieldOffset(0)]
				public IntPtr RecordPointer;

				/// <summary>
				/// Placed at offset 8 so that it follows RecordPointer, the two forming the pointer
				/// pair used for record values.
				/// </summary>
				[FieldOffset(8)]
				public IntPtr RecordInfoPointer;
			}

			/// <summary>
			/// Read through VarType: the low bits give the base type and the Vector, Array and
			/// ByRef bits mark wrapped forms.
			/// </summary>
			internal VarType Type;

			public ushort Reserved1;

			public ushort Reserved2;

			public ushort Reserved3;

			public VariantData Data;

			/// <summary>
			/// Converts a by-value scalar, string, date, currency or COM object to a boxed managed
			/// value; every other kind, and any exception raised while converting, gives null.
			/// </summary>
			public object ToObject()
			{
				try
				{
					// These checks come before the switch because a flagged tag such as 0x2003
					// (Array with I4) would otherwise mask down to I4 and read the array pointer
					// as an integer.
					if ((Type & VarType.ByRef) == VarType.ByRef)
					{
						return null;
					}
					if ((Type & VarType.Array) == VarType.Array)
					{
						return null;
					}
					if ((Type & VarType.Vector) == VarType.Vector)
					{
						return null;
					}
					// TypeMask is 0x8FFF, which clears the Vector, Array and ByRef bits but keeps
					// the Reserved bit, so a tag with Reserved set matches no case and reaches the
					// default.
					switch (Type & VarType.TypeMask)
					{
					case VarType.Empty:
						return null;
					case VarType.Null:
						return null;
					case VarType.I1:
						return Data.SByteValue;
					case VarType.I2:
						return Data.Int16Value;
					case VarType.I4:
						return Data.Int32Value;
					case VarType.I8:
						return Data.Int64Value;
					case VarType.UI1:
						return Data.ByteValue;
					case VarType.UI2:
						return Data.UInt16Value;
					case VarType.UI4:
						return Data.UInt32Value;
					case VarType.UI8:
						return Data.UInt64Value;
					case VarType.Int:
						return Data.Int32Value;
					case VarType.UInt:
						return Data.UInt32Value;
					case VarType.R4:
						return Data.SingleValue;
					case VarType.R8:
						return Data.DoubleValue;
					case VarType.Bool:
						// Any nonzero short counts as true, so both -1 and 1 give true.
						return Data.BoolValue != 0;
					case VarType.BStr:
						// The native string is copied into a managed string; the pointer itself is
						// left as it is.
						return Marshal.PtrToStringBSTR(Data.StringPointer);
					case VarType.LPStr:
						return Marshal.PtrToStringAnsi(Data.StringPointer);
					case VarType.LPWStr:
						return Marshal.PtrToStringUni(Data.StringPointer);
					case VarType.Date:
						// DateValue is an OLE Automation date, days since 30 December 1899, so 1.5
						// gives noon on 31 December 1899.
						return DateTime.FromOADate(Data.DateValue);
					case VarType.Currency:
						// The currency value is a 64-bit integer scaled by 10,000, so a stored
						// 12345 gives 1.2345m.
						return decimal.FromOACurrency(Data.CurrencyValue);
					case VarType.Error:
						return Data.ErrorValue;
					case VarType.Unknown:
						// A zero pointer gives null here instead of being passed to
						// GetObjectForIUnknown.
						if (Data.UnknownPointer != IntPtr.Zero)
						{
							return Marshal.GetObjectForIUnknown(Data.UnknownPointer);
						}
						return null;
					case VarType.Dispatch:
						if (Data.DispatchPointer != IntPtr.Zero)
						{
							return Marshal.GetObjectForIUnknown(Data.DispatchPointer);
						}
						return null;
					case VarType.HResult:
						return Data.ErrorValue;
					// These kinds are recognised but not converted, so they give null just as
					// unlisted tags do.
					case VarType.Decimal:
					case VarType.Ptr:
					case VarType.SafeArray:
					case VarType.CArray:
					case VarType.UserDefined:
					case VarType.Record:
					case VarType.FileTime:
					case VarType.Blob:
					case VarType.Stream:
					case VarType.Storage:
					case VarType.StreamedObject:
					case VarType.StoredObject:
					case VarType.BlobObject:
					case VarType.ClipboardFormat:
					case VarType.ClassId:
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

		/// <summary>
		/// Wraps one property value so that callers get an empty string or false instead of a null.
		/// </summary>
		internal class WmiValue
		{
			private object _value;

			public WmiValue(object c)
			{
				_value = c;
			}

			/// <summary>
			/// A null is returned as string.Empty, so callers can tell a missing value from an
			/// empty string only by checking the wrapped value directly.
			/// </summary>
			public object GetValue()
			{
				if (_value == null)
				{
					return string.Empty;
				}
				return _value;
			}

			/// <summary>
			/// A null wrapper or null value gives false; otherwise Convert.ToBoolean decides, so 0
			/// gives false, "True" gives true, and a value it can't convert throws.
			/// </summary>
			public static explicit operator bool(WmiValue c)
			{
				if (c == null || c._value == null)
				{
					return false;
				}
				return Convert.ToBoolean(c.GetValue());
			}

			public override string ToString()
			{
				if (_value == null)
				{
					return string.Empty;
				}
				return _value.ToString();
			}
		}

		internal partial class WmiQuery
		{
			/// <summary>
			/// ThreadStatic, so each thread connects once and then reuses its own connection, and
			/// no connection is shared across threads.
			/// </summary>
			[ThreadStatic]
			private static WbemServices s_services;

			/// <summary>
			/// Read by every wrapper's SetProxyBlanket and by GetServices, so it must be set before
			/// any of them run, which the type initializer ensures.
			/// </summary>
			internal static bool UseProxyBlanket;

			private string _queryText;

			private string _parameter;

			private string _processId;

			/// <summary>
			/// Runs once before the first WmiQuery use. It asks COM for process-wide security with
			/// the impersonate level (5th argument 3).
			/// </summary>
			static WmiQuery()
			{
				try
				{
					// -2147417831 is RpcETooLate read as a signed int, the result COM gives when
					// security has already been set for the process.
					if (NativeMethods.CoInitializeSecurity(System.IntPtr.Zero, -1, System.IntPtr.Zero, System.IntPtr.Zero, 0, 3, System.IntPtr.Zero, 0, System.IntPtr.Zero) == -2147417831)
					{
						UseProxyBlanket = true;
					}
					// The flag is set to true whenever CoInitializeSecurity returns, whatever its
					// result; it stays false only if the call throws.
					UseProxyBlanket = true;
				}
				catch
				{
				}
			}

			/// <summary>
			/// Returns the cached connection for this thread, or builds one. When connecting fails,
			/// null is stored, so the next call on that thread tries again.
			/// </summary>
			private static WbemServices GetServices()
			{
				WbemServices services = s_services;
				if (services != null)
				{
					return services;
				}
				// A nonzero HRESULT or a zero pointer ends the attempt before the locator is used.
				if (NativeMethods.CoCreateInstance(in WbemGuids.LocatorClassId, System.IntPtr.Zero, S2qFTWPG4LYtNkxuo2.pwEVnfvTbbD6b56gcA2, in WbemGuids.LocatorInterfaceId, out var locator) != 0 || locator == System.IntPtr.Zero)
				{
					return null;
				}
				if (UseProxyBlanket)
				{
					try
					{
						NativeMethods.CoSetProxyBlanket(locator, 10u, 0u, System.IntPtr.Zero, 3u, 3u, System.IntPtr.Zero, 0u);
					}
					catch
					{
					}
				}
				// ConnectServer takes over the locator reference and releases it in its finally
				// block, so it must not be released here.
				services = ConnectServer(locator);
				s_services = services;
				return services;
			}

			/// <summary>
			/// Calls vtable slot 3 of the locator (the slot after QueryInterface, AddRef and
			/// Release), and always releases the locator passed in, whether the call succeeds or
			/// fails.
			/// </summary>
			internal static unsafe WbemServices ConnectServer(System.IntPtr c)
			{
				try
				{
					System.IntPtr* ptr = (System.IntPtr*)c.ToPointer();
					// The first pointer-sized word of a COM object points to its vtable, and slot
					// 3 sits 3 × pointer size bytes into it.
					NativeMethods.ConnectServerDelegate connectServer = Marshal.GetDelegateForFunctionPointer(Marshal.ReadIntPtr(*ptr, sizeof(System.IntPtr) * 3), typeof(NativeMethods.ConnectServerDelegate)) as NativeMethods.ConnectServerDelegate;
					System.IntPtr intPtr = NativeMethods.SysAllocString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10862));
					System.IntPtr user = System.IntPtr.Zero;
					System.IntPtr password = System.IntPtr.Zero;
					System.IntPtr locale = System.IntPtr.Zero;
					System.IntPtr zero = System.IntPtr.Zero;
					System.IntPtr zero2 = System.IntPtr.Zero;
					System.IntPtr ppNamespace;
					int y = connectServer(c, intPtr, user, password, locale, 0, zero, zero2, out ppNamespace);
					// The BSTR is freed right after the call because the callee does not take it
					// over.
					NativeMethods.SysFreeString(intPtr);
					// A negative HRESULT means failure, so both that and a missing namespace
					// pointer give null, not an exception.
					if (y < 0 || ppNamespace == System.IntPtr.Zero)
					{
						return null;
					}
					return new WbemServices(ppNamespace);
				}
				catch
				{
					return null;
				}
				finally
				{
					if (c != System.IntPtr.Zero)
					{
						Marshal.Release(c);
					}
				}
			}

			/// <summary>
			/// Stores the query text, adding a fixed prefix unless the text already contains the
			/// marker string that Execute also uses as a separator.
			/// </summary>
			public WmiQuery(string c)
			{
				_queryText = "";
				_parameter = "";
				_processId = "";
				_queryText = c;
				if (!_queryText.Contains(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10846)))
				{
					_queryText = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10886) + _queryText;
				}
			}

			/// <summary>
			/// When no connection can be made, the result object is returned without baseExporter
			/// set, so callers get a result with no enumerator instead of an exception.
			/// </summary>
			public DvBbypcVpxiOkLsNA8 Execute()
			{
				WbemServices services = GetServices();
				if (services == null)
				{
					return new R09YQoe4rOFuQV8JSc();
				}
				string queryLanguage = _queryText;
				if (!string.IsNullOrEmpty(_parameter))
				{
					// Every occurrence of the placeholder string is replaced, and only when a
					// parameter is set.
					queryLanguage = queryLanguage.Replace(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(744), _parameter);
				}
				if (!string.IsNullOrEmpty(_processId))
				{
					// Appended after the parameter substitution, so a process ID never takes part
					// in the replacement.
					queryLanguage = queryLanguage + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10846) + _processId;
				}
				// The first argument is the query-language name and the second is the finished
				// query text, matching ExecQueryDelegate's order.
				WbemEnumerator query = services.ExecQuery(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10852), queryLanguage);
				return new R09YQoe4rOFuQV8JSc { baseExporter = query };
			}
		}

		/// <summary>
		/// The three GUIDs are parsed once on first use; a malformed string would make the type
		/// initializer throw and leave the class unusable.
		/// </summary>
		internal static class WbemGuids
		{
			internal static Guid LocatorClassId;

			internal static Guid LocatorInterfaceId;

			internal static Guid SecondaryInterfaceId;

			static WbemGuids()
			{
				LocatorClassId = new Guid(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10618));
				LocatorInterfaceId = new Guid(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10694));
				SecondaryInterfaceId = new Guid(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10770));
			}
		}

		/// <summary>
		/// Adds nothing beyond creating one WmiQuery and forwarding Execute to it.
		/// </summary>
		internal class WmiSearcher
		{
			private WmiQuery _query;

			public WmiSearcher(string c)
			{
				_query = new WmiQuery(c);
			}

			internal DvBbypcVpxiOkLsNA8 Execute()
			{
				return _query.Execute();
			}
		}

		/// <summary>
		/// Owns one reference to the connected namespace and releases it exactly once, from Dispose
		/// or the finalizer.
		/// </summary>
		internal class WbemServices : IDisposable
		{
			private IntPtr _servicesPointer;

			private NativeMethods.ExecQueryDelegate _execQuery;

			private bool _disposed;

			public WbemServices(IntPtr c)
			{
				_servicesPointer = IntPtr.Zero;
				_servicesPointer = c;
				SetProxyBlanket(_servicesPointer);
			}

			/// <summary>
			/// Applies the same authentication and impersonation settings as GetServices, using the
			/// AuthnWinNT, AuthzNone, AuthnLevelCall, ImpLevelImpersonate and EoacNone values.
			/// </summary>
			private void SetProxyBlanket(IntPtr c)
			{
				if (!WmiQuery.UseProxyBlanket)
				{
					return;
				}
				if (c != IntPtr.Zero)
				{
					try
					{
						NativeMethods.CoSetProxyBlanket(c, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
					}
					catch
					{
					}
				}
			}

			/// <summary>
			/// Resolves vtable slot 20 on the first call and caches the delegate for later queries
			/// on the same object.
			/// </summary>
			public unsafe WbemEnumerator ExecQuery(string c, string e)
			{
				if (_execQuery == null)
				{
					IntPtr* ptr = (IntPtr*)_servicesPointer.ToPointer();
					IntPtr p = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 20);
					_execQuery = Marshal.GetDelegateForFunctionPointer(p, typeof(NativeMethods.ExecQueryDelegate)) as NativeMethods.ExecQueryDelegate;
				}
				IntPtr intPtr = NativeMethods.SysAllocString(c);
				IntPtr intPtr2 = NativeMethods.SysAllocString(e);
				// Flag 0 and a null context are passed, and the enumerator comes back through
				// ppEnum.
				int num = _execQuery(_servicesPointer, intPtr, intPtr2, 0, IntPtr.Zero, out var ppEnum);
				if (num < 0)
				{
					// The failing HRESULT is kept as the exception's ErrorCode.
					throw new COMException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10306), num);
				}
				NativeMethods.SysFreeString(intPtr);
				NativeMethods.SysFreeString(intPtr2);
				return new WbemEnumerator(ppEnum);
			}

			~WbemServices()
			{
				Dispose(false);
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// The _disposed flag stops a second Release when both Dispose and the finalizer run.
			/// </summary>
			private void Dispose(bool c)
			{
				if (_disposed)
				{
					return;
				}
				if (_servicesPointer != IntPtr.Zero)
				{
					Marshal.Release(_servicesPointer);
					_servicesPointer = IntPtr.Zero;
				}
				_disposed = true;
			}
		}

		/// <summary>
		/// Wraps the result enumerator: Reset uses vtable slot 3 and Next uses slot 4, each
		/// resolved once and cached.
		/// </summary>
		internal class WbemEnumerator : IDisposable
		{
			private IntPtr _enumeratorPointer;

			private NativeMethods.ResetDelegate _reset;

			private NativeMethods.NextDelegate _next;

			public WbemEnumerator(IntPtr c)
			{
				_enumeratorPointer = IntPtr.Zero;
				_enumeratorPointer = c;
				SetProxyBlanket(_enumeratorPointer);
			}

			private void SetProxyBlanket(IntPtr c)
			{
				if (!WmiQuery.UseProxyBlanket)
				{
					return;
				}
				if (c != IntPtr.Zero)
				{
					try
					{
						NativeMethods.CoSetProxyBlanket(c, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
					}
					catch
					{
					}
				}
			}

			public unsafe void Reset()
			{
				if (_enumeratorPointer == IntPtr.Zero)
				{
					throw new ArgumentNullException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10342));
				}
				if (_reset == null)
				{
					IntPtr* ptr = (IntPtr*)_enumeratorPointer.ToPointer();
					IntPtr p = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 3);
					_reset = Marshal.GetDelegateForFunctionPointer(p, typeof(NativeMethods.ResetDelegate)) as NativeMethods.ResetDelegate;
				}
				int num = _reset(_enumeratorPointer);
				if (num < 0)
				{
					throw new COMException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10364), num);
				}
			}

			/// <summary>
			/// Here c is the timeout passed to the native call and e is the count requested; k
			/// receives how many objects came back.
			/// </summary>
			public unsafe void Next(int c, uint e, out WbemClassObject i, out uint k)
			{
				i = null;
				k = 0u;
				if (_enumeratorPointer == IntPtr.Zero)
				{
					throw new ArgumentNullException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10342));
				}
				if (_next == null)
				{
					IntPtr* ptr = (IntPtr*)_enumeratorPointer.ToPointer();
					IntPtr p = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 4);
					_next = Marshal.GetDelegateForFunctionPointer(p, typeof(NativeMethods.NextDelegate)) as NativeMethods.NextDelegate;
				}
				// A negative HRESULT throws, but a non-negative one with k at 0 is treated as the
				// end of the results.
				int num = _next(_enumeratorPointer, c, e, out var ppObj, out k);
				if (num < 0)
				{
					throw new COMException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10448), num);
				}
				// The object is wrapped only when something was returned, so i stays null at the
				// end of the results.
				if (k > 0)
				{
					i = new WbemClassObject(ppObj);
				}
			}

			/// <summary>
			/// Releases the enumerator reference when the pointer is nonzero.
			/// </summary>
			public void Dispose()
			{
				if (_enumeratorPointer != IntPtr.Zero)
				{
					Marshal.Release(_enumeratorPointer);
				}
			}
		}

		/// <summary>
		/// Wraps one result row and reads named properties through vtable slot 4.
		/// </summary>
		internal class WbemClassObject : IDisposable
		{
			private IntPtr _objectPointer;

			private NativeMethods.GetDelegate _get;

			public WbemClassObject(IntPtr c)
			{
				_objectPointer = IntPtr.Zero;
				_objectPointer = c;
				SetProxyBlanket(_objectPointer);
			}

			private void SetProxyBlanket(IntPtr c)
			{
				if (!WmiQuery.UseProxyBlanket)
				{
					return;
				}
				if (c != IntPtr.Zero)
				{
					try
					{
						NativeMethods.CoSetProxyBlanket(c, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
					}
					catch
					{
					}
				}
			}

			/// <summary>
			/// Any COM failure inside the try comes back as null, but a zero object pointer on the
			/// first call throws before the try.
			/// </summary>
			public unsafe object GetPropertyValue(string c)
			{
				if (_get == null)
				{
					if (_objectPointer == IntPtr.Zero)
					{
						throw new ArgumentNullException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10530));
					}
					IntPtr* ptr = (IntPtr*)_objectPointer.ToPointer();
					IntPtr p = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 4);
					_get = Marshal.GetDelegateForFunctionPointer(p, typeof(NativeMethods.GetDelegate)) as NativeMethods.GetDelegate;
				}
				IntPtr intPtr = NativeMethods.SysAllocString(c);
				try
				{
					// The name's BSTR is passed with flags 0; the type and flavor outputs are
					// discarded because Variant.ToObject uses the tag in pVal.
					int num = _get(_objectPointer, intPtr, 0, out var pVal, out var _, out var _);
					if (num < 0)
					{
						throw new COMException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10550) + c + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10598), num);
					}
					// A failed conversion or an unsupported kind also gives null here, so null
					// does not always mean the property is missing.
					return pVal.ToObject();
				}
				catch
				{
					return null;
				}
				finally
				{
					// Frees the name's BSTR on every path, including the caught failures.
					NativeMethods.SysFreeString(intPtr);
				}
			}

			public void Dispose()
			{
				if (_objectPointer != IntPtr.Zero)
				{
					Marshal.Release(_objectPointer);
				}
			}
		}

		/// <summary>
		/// Low values are base types; Vector (0x1000), Array (0x2000) and ByRef (0x4000) are flag
		/// bits ORed onto a base type.
		/// </summary>
		[Flags]
		internal enum VarType : ushort
		{
			Empty = 0,
			Null = 1,
			I1 = 16,
			I2 = 2,
			I4 = 3,
			I8 = 20,
			UI1 = 17,
			UI2 = 18,
			UI4 = 19,
			UI8 = 21,
			Int = 22,
			UInt = 23,
			R4 = 4,
			R8 = 5,
			Bool = 11,
			BStr = 8,
			LPStr = 30,
			LPWStr = 31,
			Date = 7,
			Currency = 6,
			Error = 10,
			Unknown = 13,
			Dispatch = 9,
			HResult = 25,
			Decimal = 14,
			Ptr = 26,
			SafeArray = 27,
			CArray = 28,
			UserDefined = 29,
			Record = 36,
			FileTime = 64,
			Blob = 65,
			Stream = 66,
			Storage = 67,
			StreamedObject = 68,
			StoredObject = 69,
			BlobObject = 70,
			ClipboardFormat = 71,
			ClassId = 72,
			Vector = 4096,
			Array = 8192,
			ByRef = 16384,
			Reserved = 32768,
			/// <summary>
			/// 36863 is 0x8FFF, which keeps the low 12 bits and the Reserved bit and drops the
			/// three wrapper flags.
			/// </summary>
			TypeMask = 36863
		}

		/// <summary>
		/// The slot constants name the vtable indexes used elsewhere, counted from 0 with
		/// IUnknown's three methods first.
		/// </summary>
		private class NativeMethods
		{
			internal const uint AuthnWinNT = 10u;

			internal const uint AuthzNone = 0u;

			internal const uint AuthnLevelNone = 1u;

			internal const uint AuthnLevelCall = 3u;

			internal const uint ImpLevelImpersonate = 3u;

			internal const uint EoacNone = 0u;

			/// <summary>
			/// Equals -2147417831 when read as a signed int, the value compared in WmiQuery's type
			/// initializer.
			/// </summary>
			internal const uint RpcETooLate = 2147549465u;

			internal const int ConnectServerSlot = 3;

			internal const int ExecQuerySlot = 20;

			internal const int NextSlot = 4;

			internal const int GetSlot = 4;

			internal const int ResetSlot = 3;

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int ConnectServerDelegate(IntPtr pThis, IntPtr networkResource, IntPtr user, IntPtr password, IntPtr locale, int securityFlags, IntPtr strAuthority, IntPtr pCtx, out IntPtr ppNamespace);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int ResetDelegate(IntPtr pThis);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int NextDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj, out uint returned);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int GetDelegate(IntPtr pThis, IntPtr wszName, int lFlags, out Variant pVal, out int pType, out int pFlavor);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags, IntPtr pCtx, out IntPtr ppEnum);

			[DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
			internal static extern int CoInitializeSecurity(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);

			[DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
			internal static extern int CoCreateInstance(in Guid rclsid, IntPtr p1, S2qFTWPG4LYtNkxuo2 p2, in Guid riid, out IntPtr p4);

			[DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
			internal static extern IntPtr SysAllocString(string p0);

			[DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
			internal static extern void SysFreeString(IntPtr p0);

			[DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
			internal static extern int CoSetProxyBlanket(IntPtr p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6, uint p7);

			public NativeMethods()
			{
			}
		}
	}
}
