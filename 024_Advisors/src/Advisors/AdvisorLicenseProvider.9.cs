/*
 * Runs a text query against a COM object through raw vtable calls and wraps the returned pointers
 * in disposable managed objects. ErrorInfo.QueryLicense gets a per-thread LicenseResult from
 * GetLocator and builds the query text. It then calls LicenseResult.ConnectServer, whose returned
 * enumerator becomes a PolicySource. PolicySource.NextObjects yields PolicyAdvisor items, whose
 * GetPropertyValue reads a ComVariant and converts it with ToObject. The static
 * ErrorInfo.SecurityInitialized flag, set once in ErrorInfo's static constructor, decides whether
 * every wrapper applies CoSetProxyBlanket to its pointer. LicenseSettings.ParseDate separately
 * turns compact digit strings into DateTime values.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Advisors
{
	internal partial class AdvisorLicenseProvider : LicenseProvider
	{
		internal partial class LicenseSettings
		{
			/// <summary>
			/// Reads fixed positions: characters 0–3 are the year, 4–5 the month and 6–7 the day.
			/// When the value is longer than 8 characters, 8–9 give the hour and 10–11 the minute.
			/// Seconds are always 0.
			/// </summary>
			internal DateTime ParseDate(string value)
			{
				string year = value.Substring(0, 4);
				string month = value.Substring(4, 2);
				string day = value.Substring(6, 2);
				// Hour and minute default to lookup strings, used only when the value has 8
				// characters or fewer.
				string hour = Resources2.StringLookup.GetString(5206);
				string minute = Resources2.StringLookup.GetString(712);
				// Any length from 9 to 11, like any length under 8, makes Substring throw
				// ArgumentOutOfRangeException.
				if (value.Length > 8)
				{
					hour = value.Substring(8, 2);
					minute = value.Substring(10, 2);
				}
				// A value ending in the lookup suffix is built as UTC and converted to local time.
				// Any other value gets Kind Unspecified. Convert.ToInt32 throws FormatException on
				// non-digit text, and the DateTime constructor throws on out-of-range parts.
				if (value.EndsWith(Resources2.StringLookup.GetString(5212)))
				{
					return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
				}
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
			}
		}

		/// <summary>
		/// Holds P/Invoke declarations and stdcall delegate shapes for calling COM methods by
		/// vtable index. The slot constants equal the indexes that the wrappers pass as literals:
		/// 20 for ExecQuery, 4 for Next and Get, and 3 for ReleaseServices.
		/// </summary>
		private class NativeMethods
		{
			internal const uint RpcAuthnWinNt = 10u;

			internal const uint RpcAuthzNone = 0u;

			internal const uint RpcAuthnLevelNone = 1u;

			internal const uint RpcAuthnLevelCall = 3u;

			internal const uint RpcImpLevelImpersonate = 3u;

			internal const uint EoacNone = 0u;

			/// <summary>
			/// Has the same bit pattern as the signed value -2147417831 that ErrorInfo's static
			/// constructor compares against.
			/// </summary>
			internal const uint RpcETooLate = 2147549465u;

			internal const int ConnectServerSlot = 3;

			internal const int ExecQuerySlot = 20;

			internal const int NextSlot = 4;

			internal const int GetSlot = 4;

			internal const int ResetSlot = 3;

			[DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
			internal static extern int CoInitializeSecurity2(nint securityDescriptor, int authServiceCount, nint authServices, nint reserved1, int authnLevel, int impLevel, nint authList, int capabilities, nint reserved3);

			/// <summary>
			/// `in Guid` passes each GUID by reference, matching the native REFCLSID/REFIID
			/// parameters.
			/// </summary>
			[DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
			internal static extern int CoCreateInstance(in Guid rclsid, nint outer, ClsContext context, in Guid riid, out nint instance);

			/// <summary>
			/// The returned BSTR is unmanaged memory that the caller must free with SysFreeString.
			/// </summary>
			[DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
			internal static extern nint SysAllocString(string value);

			[DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
			internal static extern void SysFreeString(nint bstr);

			/// <summary>
			/// Every call site passes 10, 0, 3, 3, which match RpcAuthnWinNt, RpcAuthzNone,
			/// RpcAuthnLevelCall and RpcImpLevelImpersonate.
			/// </summary>
			[DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
			internal static extern int CoSetProxyBlanket(nint proxy, uint authnService, uint authzService, nint serverPrincipalName, uint authnLevel, uint impLevel, nint authInfo, uint capabilities);

			/// <summary>
			/// Each delegate takes the interface pointer explicitly as pThis, because a vtable
			/// entry is a plain function that expects it as its first argument.
			/// </summary>
			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int NextObjectsDelegate(nint pThis, int timeout, uint count, out nint ppObj, out uint returned);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int ReleaseDelegate(nint pThis);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int ConnectServerDelegate(nint pThis, nint networkResource, nint user, nint password, nint locale, int securityFlags, nint strAuthority, nint pCtx, out nint ppNamespace);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int ExecQueryDelegate(nint pThis, nint queryLanguage, nint query, int lFlags, nint pCtx, out nint ppEnum);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int GetPropertyDelegate(nint pThis, nint wszName, int lFlags, out ComVariant pVal, out int pType, out int pFlavor);
		}

		/// <summary>
		/// Owns one COM reference to the object that executes queries. That reference is released
		/// once, by Dispose or the finalizer.
		/// </summary>
		internal class LicenseResult : IDisposable
		{
			private nint _pointer;

			private NativeMethods.ExecQueryDelegate _execQuery;

			private bool _disposed;

			public LicenseResult(nint pointer)
			{
				_pointer = IntPtr.Zero;
				_pointer = pointer;
				ReleaseProxyBlanket(_pointer);
			}

			/// <summary>
			/// Does nothing when security was not initialized or the pointer is zero. The HRESULT
			/// is ignored and any exception is swallowed.
			/// </summary>
			private void ReleaseProxyBlanket(nint pointer)
			{
				if (!ErrorInfo.SecurityInitialized)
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
			/// Resolves ExecQuery on first use and caches the delegate per instance. Both strings
			/// are passed as BSTRs with flags 0 and no context. A negative HRESULT becomes a
			/// COMException.
			/// </summary>
			public unsafe PolicySource ConnectServer(string language, string query)
			{
				nint languageString;
				nint queryString;
				int result;
				nint enumerator;
				if (_execQuery == null)
				{
					void* instance = _pointer.ToPointer();
					// The object's first word is its vtable pointer. Entry 20 lies IntPtr.Size *
					// 20 bytes into that vtable, which is 160 bytes in a 64-bit process and 80 in
					// a 32-bit one.
					nint function = Marshal.ReadIntPtr(*(nint*)instance, IntPtr.Size * 20);
					_execQuery = Marshal.GetDelegateForFunctionPointer<NativeMethods.ExecQueryDelegate>(function);
				}
				languageString = NativeMethods.SysAllocString(language);
				queryString = NativeMethods.SysAllocString(query);
				result = _execQuery(_pointer, languageString, queryString, 0, IntPtr.Zero, out enumerator);
				if (result < 0)
				{
					throw new COMException(Resources2.StringLookup.GetString(10306), result);
				}
				NativeMethods.SysFreeString(languageString);
				NativeMethods.SysFreeString(queryString);
				// The enumerator reference passes to the new PolicySource, which releases it on
				// Dispose.
				return new PolicySource(enumerator);
			}

			~LicenseResult()
			{
				ReleaseResources(false);
			}

			public void Dispose()
			{
				ReleaseResources(true);
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// The _disposed flag makes repeated calls harmless. The pointer is zeroed after
			/// Release, so it is released only once. The disposing flag does not change the
			/// behaviour.
			/// </summary>
			private void ReleaseResources(bool disposing)
			{
				if (_disposed)
				{
					return;
				}
				if (_pointer != IntPtr.Zero)
				{
					Marshal.Release(_pointer);
					_pointer = IntPtr.Zero;
				}
				_disposed = true;
			}
		}

		/// <summary>
		/// Wraps an enumerator pointer returned by ExecQuery and hands out one PolicyAdvisor per
		/// returned item.
		/// </summary>
		internal class PolicySource : IDisposable
		{
			private nint _pointer;

			private NativeMethods.ReleaseDelegate _releaseServices;

			private NativeMethods.NextObjectsDelegate _nextObjects;

			public PolicySource(nint pointer)
			{
				_pointer = IntPtr.Zero;
				_pointer = pointer;
				SetProxyBlanket(_pointer);
			}

			private void SetProxyBlanket(nint pointer)
			{
				if (!ErrorInfo.SecurityInitialized)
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
			/// Calls vtable entry 3 with only pThis and throws COMException on a negative HRESULT.
			/// A zero pointer throws ArgumentNullException before any call.
			/// </summary>
			public unsafe void ReleaseServices()
			{
				if (_pointer == IntPtr.Zero)
				{
					throw new ArgumentNullException(Resources2.StringLookup.GetString(10342));
				}
				int result;
				if (_releaseServices == null)
				{
					void* instance = _pointer.ToPointer();
					nint function = Marshal.ReadIntPtr(*(nint*)instance, IntPtr.Size * 3);
					_releaseServices = Marshal.GetDelegateForFunctionPointer<NativeMethods.ReleaseDelegate>(function);
				}
				result = _releaseServices(_pointer);
				if (result < 0)
				{
					throw new COMException(Resources2.StringLookup.GetString(10364), result);
				}
			}

			/// <summary>
			/// Both outputs are reset first, so they are null and 0 when an exception is thrown.
			/// Timeout and count go straight to vtable entry 4. An advisor is created only when
			/// returned is above 0, which lets callers loop until it stays null.
			/// </summary>
			public unsafe void NextObjects(int timeout, uint count, out PolicyAdvisor advisor, out uint returned)
			{
				advisor = null;
				returned = 0u;
				if (_pointer == IntPtr.Zero)
				{
					throw new ArgumentNullException(Resources2.StringLookup.GetString(10342));
				}
				int result;
				nint item;
				if (_nextObjects == null)
				{
					void* instance = _pointer.ToPointer();
					nint function = Marshal.ReadIntPtr(*(nint*)instance, IntPtr.Size * 4);
					_nextObjects = Marshal.GetDelegateForFunctionPointer<NativeMethods.NextObjectsDelegate>(function);
				}
				result = _nextObjects(_pointer, timeout, count, out item, out returned);
				if (result < 0)
				{
					throw new COMException(Resources2.StringLookup.GetString(10448), result);
				}
				if (returned > 0)
				{
					advisor = new PolicyAdvisor(item);
				}
			}

			/// <summary>
			/// Releases the enumerator reference this wrapper holds when the pointer is nonzero.
			/// </summary>
			public void Dispose()
			{
				if (_pointer != IntPtr.Zero)
				{
					Marshal.Release(_pointer);
				}
			}
		}

		/// <summary>
		/// Wraps one result object and reads named values from it.
		/// </summary>
		internal class PolicyAdvisor : IDisposable
		{
			private nint _pointer;

			private NativeMethods.GetPropertyDelegate _getProperty;

			public PolicyAdvisor(nint pointer)
			{
				_pointer = IntPtr.Zero;
				_pointer = pointer;
				SetProxyBlanket(_pointer);
			}

			private void SetProxyBlanket(nint pointer)
			{
				if (!ErrorInfo.SecurityInitialized)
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
			/// Resolves vtable entry 4 once; the zero-pointer check runs only while the delegate is
			/// not yet cached. The catch turns every failure, including the COMException thrown
			/// below, into null. The finally frees the name BSTR on every path. The type and flavor
			/// outputs are discarded.
			/// </summary>
			public unsafe object GetPropertyValue(string name)
			{
				nint nameString;
				if (_getProperty == null)
				{
					if (_pointer == IntPtr.Zero)
					{
						throw new ArgumentNullException(Resources2.StringLookup.GetString(10530));
					}
					void* instance = _pointer.ToPointer();
					nint function = Marshal.ReadIntPtr(*(nint*)instance, IntPtr.Size * 4);
					_getProperty = Marshal.GetDelegateForFunctionPointer<NativeMethods.GetPropertyDelegate>(function);
				}
				nameString = NativeMethods.SysAllocString(name);
				try
				{
					int result;
					ComVariant value;
					int type;
					int flavor;
					result = _getProperty(_pointer, nameString, 0, out value, out type, out flavor);
					if (result < 0)
					{
						throw new COMException(Resources2.StringLookup.GetString(10550) + name + Resources2.StringLookup.GetString(10598), result);
					}
					return value.ToObject();
				}
				catch
				{
					return null;
				}
				finally
				{
					NativeMethods.SysFreeString(nameString);
				}
			}

			public void Dispose()
			{
				if (_pointer != IntPtr.Zero)
				{
					Marshal.Release(_pointer);
				}
			}
		}

		/// <summary>
		/// Passes the query string to an ErrorInfo and forwards GetLicense2 to its QueryLicense.
		/// </summary>
		internal class LicenseQuery
		{
			private AdvisorLicenseProvider.ErrorInfo _errorInfo;

			public LicenseQuery(string query)
			{
				_errorInfo = new AdvisorLicenseProvider.ErrorInfo(query);
			}

			internal AdvisorLicenseProvider.IPolicySequence GetLicense2()
			{
				return _errorInfo.QueryLicense();
			}
		}

		/// <summary>
		/// Field order follows the VARIANT header: a type tag, three reserved words, then the value
		/// union that GetPropertyDelegate fills directly.
		/// </summary>
		internal struct ComVariant
		{
			/// <summary>
			/// Every member shares offset 0, so reading a member reinterprets the same bytes.
			/// RecordInfoPointer sits at offset 8, beside RecordPointer.
			/// </summary>
			[StructLayout(LayoutKind.Explicit)]
			public struct VariantValue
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
				public nint StringPointer;

				[FieldOffset(0)]
				public nint DispatchPointer;

				[FieldOffset(0)]
				public nint UnknownPointer;

				[FieldOffset(0)]
				public nint ArrayPointer;

				[FieldOffset(0)]
				public nint RecordPointer;

				[FieldOffset(8)]
				public nint RecordInfoPointer;
			}

			internal AdvisorLicenseProvider.VariantFlags VarType;

			public ushort Reserved1;

			public ushort Reserved2;

			public ushort Reserved3;

			public AdvisorLicenseProvider.ComVariant.VariantValue Value;

			/// <summary>
			/// ByRef, Array and Vector variants yield null. Otherwise the masked base type picks
			/// which union member to read. Unlisted types, and any exception raised during
			/// conversion, also yield null.
			/// </summary>
			public object ToObject()
			{
				try
				{
					if ((VarType & AdvisorLicenseProvider.VariantFlags.ByRef) == AdvisorLicenseProvider.VariantFlags.ByRef)
					{
						return null;
					}
					if ((VarType & AdvisorLicenseProvider.VariantFlags.Array) == AdvisorLicenseProvider.VariantFlags.Array)
					{
						return null;
					}
					if ((VarType & AdvisorLicenseProvider.VariantFlags.Vector) == AdvisorLicenseProvider.VariantFlags.Vector)
					{
						return null;
					}
					switch (VarType & AdvisorLicenseProvider.VariantFlags.TypeMask)
					{
					case AdvisorLicenseProvider.VariantFlags.Empty:
						return null;
					case AdvisorLicenseProvider.VariantFlags.Null:
						return null;
					case AdvisorLicenseProvider.VariantFlags.I1:
						return Value.SByteValue;
					case AdvisorLicenseProvider.VariantFlags.I2:
						return Value.ShortValue;
					case AdvisorLicenseProvider.VariantFlags.I4:
						return Value.IntValue;
					case AdvisorLicenseProvider.VariantFlags.I8:
						return Value.LongValue;
					case AdvisorLicenseProvider.VariantFlags.UI1:
						return Value.ByteValue;
					case AdvisorLicenseProvider.VariantFlags.UI2:
						return Value.UShortValue;
					case AdvisorLicenseProvider.VariantFlags.UI4:
						return Value.UIntValue;
					case AdvisorLicenseProvider.VariantFlags.UI8:
						return Value.ULongValue;
					case AdvisorLicenseProvider.VariantFlags.Int:
						return Value.IntValue;
					case AdvisorLicenseProvider.VariantFlags.UInt:
						return Value.UIntValue;
					case AdvisorLicenseProvider.VariantFlags.R4:
						return Value.FloatValue;
					case AdvisorLicenseProvider.VariantFlags.R8:
						return Value.DoubleValue;
					case AdvisorLicenseProvider.VariantFlags.Bool:
						// Any nonzero VARIANT_BOOL, including the usual -1, becomes true.
						return Value.BoolValue != 0;
					case AdvisorLicenseProvider.VariantFlags.BStr:
						// Each string case copies the characters into a new managed string.
						return Marshal.PtrToStringBSTR(Value.StringPointer);
					case AdvisorLicenseProvider.VariantFlags.LPStr:
						return Marshal.PtrToStringAnsi(Value.StringPointer);
					case AdvisorLicenseProvider.VariantFlags.LPWStr:
						return Marshal.PtrToStringUni(Value.StringPointer);
					case AdvisorLicenseProvider.VariantFlags.Date:
						// The double counts days, with the fraction giving the time of day.
						return DateTime.FromOADate(Value.DateValue);
					case AdvisorLicenseProvider.VariantFlags.Currency:
						// Currency is a 64-bit integer scaled by 10,000, so 12345 becomes 1.2345m.
						return decimal.FromOACurrency(Value.CurrencyValue);
					case AdvisorLicenseProvider.VariantFlags.Error:
						return Value.ErrorValue;
					case AdvisorLicenseProvider.VariantFlags.Unknown:
						if (Value.UnknownPointer != IntPtr.Zero)
						{
							// A nonzero interface pointer becomes a runtime-callable wrapper; a
							// zero pointer gives null.
							return Marshal.GetObjectForIUnknown(Value.UnknownPointer);
						}
						return null;
					case AdvisorLicenseProvider.VariantFlags.Dispatch:
						if (Value.DispatchPointer != IntPtr.Zero)
						{
							return Marshal.GetObjectForIUnknown(Value.DispatchPointer);
						}
						return null;
					case AdvisorLicenseProvider.VariantFlags.HResult:
						return Value.ErrorValue;
					// These types have no conversion here and give null, the same as default.
					case AdvisorLicenseProvider.VariantFlags.Decimal:
					case AdvisorLicenseProvider.VariantFlags.Ptr:
					case AdvisorLicenseProvider.VariantFlags.SafeArray:
					case AdvisorLicenseProvider.VariantFlags.CArray:
					case AdvisorLicenseProvider.VariantFlags.UserDefined:
					case AdvisorLicenseProvider.VariantFlags.Record:
					case AdvisorLicenseProvider.VariantFlags.FileTime:
					case AdvisorLicenseProvider.VariantFlags.Blob:
					case AdvisorLicenseProvider.VariantFlags.Stream:
					case AdvisorLicenseProvider.VariantFlags.Storage:
					case AdvisorLicenseProvider.VariantFlags.StreamedObject:
					case AdvisorLicenseProvider.VariantFlags.StoredObject:
					case AdvisorLicenseProvider.VariantFlags.BlobObject:
					case AdvisorLicenseProvider.VariantFlags.CF:
					case AdvisorLicenseProvider.VariantFlags.ClsId:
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
		/// Wraps a converted property value so that callers never receive null.
		/// </summary>
		internal class PolicyValue
		{
			private object _value;

			public PolicyValue(object value)
			{
				_value = value;
			}

			public object GetValue()
			{
				if (_value == null)
				{
					return string.Empty;
				}
				return _value;
			}

			/// <summary>
			/// Gives false for a null wrapper or a null value. Otherwise Convert.ToBoolean applies:
			/// nonzero numbers give true, and strings must read "True" or "False" or a
			/// FormatException is thrown.
			/// </summary>
			public static explicit operator bool(AdvisorLicenseProvider.PolicyValue value)
			{
				if (value == null || value._value == null)
				{
					return false;
				}
				return Convert.ToBoolean(value.GetValue());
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

		/// <summary>
		/// Parses the three GUIDs once from lookup strings. A malformed string throws
		/// FormatException, which surfaces as TypeInitializationException on first use.
		/// </summary>
		internal static class ClassIds
		{
			internal static Guid LocatorClassId;

			internal static Guid LocatorInterfaceId;

			internal static Guid ServicesInterfaceId;

			static ClassIds()
			{
				LocatorClassId = new Guid(Resources2.StringLookup.GetString(10618));
				LocatorInterfaceId = new Guid(Resources2.StringLookup.GetString(10694));
				ServicesInterfaceId = new Guid(Resources2.StringLookup.GetString(10770));
			}
		}

		internal partial class ErrorInfo
		{
			/// <summary>
			/// Each thread creates and caches its own locator, so an instance never crosses
			/// threads.
			/// </summary>
			[ThreadStatic]
			private static LicenseResult _locator;

			/// <summary>
			/// Read by every wrapper before it calls CoSetProxyBlanket.
			/// </summary>
			internal static bool SecurityInitialized;

			private string _queryTemplate;

			private string _className;

			private string _condition;

			/// <summary>
			/// Sets process-wide COM security: default authentication services (-1), default
			/// authentication level 0 and impersonation level 3. The flag becomes true whatever the
			/// call returns; it stays false only if the P/Invoke itself throws.
			/// </summary>
			static ErrorInfo()
			{
				try
				{
					if (NativeMethods.CoInitializeSecurity2(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero) == -2147417831)
					{
						SecurityInitialized = true;
					}
					SecurityInitialized = true;
				}
				catch
				{
				}
			}

			/// <summary>
			/// Returns the thread's cached locator when one exists. Otherwise it creates one
			/// in-process or as a local server. Any nonzero HRESULT, positive success codes
			/// included, or a zero pointer gives null. A null result from TryCreateFromHandle is
			/// cached as null, so the next call tries again.
			/// </summary>
			private static LicenseResult GetLocator()
			{
				LicenseResult locator = _locator;
				if (locator != null)
				{
					return locator;
				}
				nint instance;
				if (NativeMethods.CoCreateInstance(in AdvisorLicenseProvider.ClassIds.LocatorClassId, IntPtr.Zero, ClsContext.InprocServer | ClsContext.LocalServer, in AdvisorLicenseProvider.ClassIds.LocatorInterfaceId, out instance) != 0 || instance == IntPtr.Zero)
				{
					return null;
				}
				if (SecurityInitialized)
				{
					try
					{
						NativeMethods.CoSetProxyBlanket(instance, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
					}
					catch
					{
					}
				}
				locator = TryCreateFromHandle(instance);
				_locator = locator;
				return locator;
			}

			/// <summary>
			/// A missing locator gives an empty PolicyEnumerable. Otherwise the lookup placeholder
			/// in the template is replaced by _className when that is set. The lookup separator
			/// plus _condition is appended when a condition is set. A COMException from
			/// ConnectServer is not caught here.
			/// </summary>
			public IPolicySequence QueryLicense()
			{
				LicenseResult locator = GetLocator();
				if (locator == null)
				{
					return new PolicyEnumerable();
				}
				string query = _queryTemplate;
				if (!string.IsNullOrEmpty(_className))
				{
					query = query.Replace(Resources2.StringLookup.GetString(744), _className);
				}
				if (!string.IsNullOrEmpty(_condition))
				{
					query = query + Resources2.StringLookup.GetString(10846) + _condition;
				}
				PolicySource source = locator.ConnectServer(Resources2.StringLookup.GetString(10852), query);
				return new PolicyEnumerable
				{
					prototypePolicy = source
				};
			}
		}
	}
}
