/*
 * Reads system data through WMI by calling its COM interfaces directly through vtable entries.
 * WmiQuery.Query gets a per-thread services object from GetServices, builds the query text and
 * calls NativeObject.ExecQuery. ExecQuery wraps the returned enumerator in a HandleStore, whose
 * Next yields FeatureProvider objects; FeatureProvider.GetProperty turns the native Variant into a
 * managed value through Variant.ToObject. Each wrapper owns one COM reference, releases it in
 * Dispose, and sets the proxy blanket on it when the static WmiQuery.initializerStruct flag is on.
 * ClientInfo.Parse turns a compact digit-based date-time text into a DateTime.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Licensing
{
	internal partial class EvaluationLicenseProvider : LicenseProvider
	{
		internal partial class ClientInfo
		{
			/// <summary>
			/// Reads digits at fixed positions: chars 0-3 are the year, 4-5 the month and 6-7 the
			/// day. When the text is longer than 8, chars 8-9 give the hour and 10-11 the minute;
			/// seconds are always 0. An 8-character text keeps the hour and minute defaults from
			/// the string table. Lengths under 8, or from 9 to 11, make Substring throw
			/// ArgumentOutOfRangeException, and non-digit parts make Convert.ToInt32 throw
			/// FormatException.
			/// </summary>
			internal DateTime Parse(string text)
			{
				string year = text.Substring(0, 4);
				string month = text.Substring(4, 2);
				string day = text.Substring(6, 2);
				string hour = ResourceStrings.StringTable.KqT1ttjTA(63826);
				string minute = ResourceStrings.StringTable.KqT1ttjTA(59306);
				if (text.Length > 8)
				{
					hour = text.Substring(8, 2);
					minute = text.Substring(10, 2);
				}
				// When the text ends with a suffix from the string table, the fields are read as
				// UTC and converted to local time. Otherwise the DateTime is built with Kind
				// Unspecified.
				if (text.EndsWith(ResourceStrings.StringTable.KqT1ttjTA(63832)))
				{
					return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
				}
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
			}
		}

		/// <summary>
		/// P/Invoke declarations for COM runtime calls, plus delegate types for native interface
		/// methods. Each delegate takes the interface pointer as its first argument because it is
		/// invoked through a raw vtable entry, not through a COM wrapper.
		/// </summary>
		private class NativeMethods
		{
			internal const uint observerStruct = 10u;

			internal const uint _RefStruct = 0u;

			internal const uint m_AttrStruct = 1u;

			internal const uint _GlobalStruct = 3u;

			internal const uint m_InterceptorStruct = 3u;

			internal const uint _PageStruct = 0u;

			internal const uint composerStruct = 2147549465u;

			internal const int strategyStruct = 3;

			internal const int identifierStruct = 20;

			internal const int m_TestsStruct = 4;

			internal const int m_ParserStruct = 4;

			internal const int m_MapperStruct = 3;

			/// <summary>
			/// Imported under a different managed name; the static WmiQuery constructor calls it to
			/// set COM security for the process.
			/// </summary>
			[DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
			internal static extern int CoInitializeSecurity2(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);

			/// <summary>
			/// Creates a COM object from a class id and an interface id. WmiQuery.GetServices
			/// treats any nonzero return, or a zero pointer, as failure.
			/// </summary>
			[DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
			internal static extern int CoCreateInstance(in Guid rclsid, IntPtr p1, ClassContext p2, in Guid riid, out IntPtr p4);

			/// <summary>
			/// Every BSTR allocated in this file with SysAllocString is freed with SysFreeString in
			/// a finally block after the native call.
			/// </summary>
			[DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
			internal static extern IntPtr SysAllocString(string p0);

			[DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
			internal static extern void SysFreeString(IntPtr p0);

			[DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
			internal static extern int CoSetProxyBlanket(IntPtr p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6, uint p7);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int NextDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj, out uint returned);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int ResetDelegate(IntPtr pThis);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int ConnectServerDelegate(IntPtr pThis, IntPtr networkResource, IntPtr user, IntPtr password, IntPtr locale, int securityFlags, IntPtr strAuthority, IntPtr pCtx, out IntPtr ppNamespace);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags, IntPtr pCtx, out IntPtr ppEnum);

			[UnmanagedFunctionPointer(CallingConvention.StdCall)]
			internal delegate int GetPropertyDelegate(IntPtr pThis, IntPtr wszName, int lFlags, out Variant pVal, out int pType, out int pFlavor);
		}

		internal class NativeObject : IDisposable
		{
			private IntPtr _services;

			private NativeMethods.ExecQueryDelegate _execQuery;

			private bool _disposed;

			/// <summary>
			/// Takes ownership of one reference on the services pointer; ReleaseResources drops it,
			/// so callers must not release it themselves.
			/// </summary>
			public NativeObject(IntPtr services)
			{
				_services = IntPtr.Zero;
				_services = services;
				SetProxyBlanketForServices(_services);
			}

			private void SetProxyBlanketForServices(IntPtr services)
			{
				// The blanket is set only when the WmiQuery static constructor turned the flag on.
				// A returned HRESULT is ignored, and exceptions from the call are swallowed, so
				// construction goes on either way.
				if (!WmiQuery.initializerStruct)
				{
					return;
				}
				if (services != IntPtr.Zero)
				{
					try
					{
						NativeMethods.CoSetProxyBlanket(services, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
					}
					catch
					{
					}
				}
			}

			public unsafe HandleStore ExecQuery(string language, string query)
			{
				IntPtr languageText;
				IntPtr queryText;
				// The object's first word points at its vtable. The entry at index 20 (byte offset
				// 160 with 8-byte pointers, 80 with 4-byte) is wrapped as a delegate and cached
				// for later calls.
				if (_execQuery == null)
				{
					IntPtr* ptr = (IntPtr*)(void*)_services;
					IntPtr intPtr = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 20);
					_execQuery = Marshal.GetDelegateForFunctionPointer<NativeMethods.ExecQueryDelegate>(intPtr);
				}
				languageText = NativeMethods.SysAllocString(language);
				queryText = NativeMethods.SysAllocString(query);
				try
				{
					// A negative HRESULT becomes a COMException. On success, the returned
					// enumerator is handed to a new HandleStore that owns its reference.
					int num = _execQuery(_services, languageText, queryText, 0, IntPtr.Zero, out var ppEnum);
					if (num < 0)
					{
						throw new COMException(ResourceStrings.StringTable.KqT1ttjTA(68926), num);
					}
					return new HandleStore(ppEnum);
				}
				finally
				{
					NativeMethods.SysFreeString(languageText);
					NativeMethods.SysFreeString(queryText);
				}
			}

			~NativeObject()
			{
				ReleaseResources(disposing: false);
			}

			public void Dispose()
			{
				ReleaseResources(disposing: true);
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Shared by Dispose and the finalizer. The _disposed flag makes a second call a no-op.
			/// The disposing argument does not change what is released, because the only resource
			/// is the native reference.
			/// </summary>
			private void ReleaseResources(bool disposing)
			{
				if (_disposed)
				{
					return;
				}
				if (_services != IntPtr.Zero)
				{
					Marshal.Release(_services);
					_services = IntPtr.Zero;
				}
				_disposed = true;
			}
		}

		internal class HandleStore : IDisposable
		{
			private IntPtr _enumerator;

			private NativeMethods.ResetDelegate _reset;

			private NativeMethods.NextDelegate _next;

			/// <summary>
			/// Owns the enumerator reference from ExecQuery. It has no finalizer, so the reference
			/// is released only by Dispose.
			/// </summary>
			public HandleStore(IntPtr enumerator)
			{
				_enumerator = IntPtr.Zero;
				_enumerator = enumerator;
				SetProxyBlanketForEnumerator(_enumerator);
			}

			private void SetProxyBlanketForEnumerator(IntPtr enumerator)
			{
				if (!WmiQuery.initializerStruct)
				{
					return;
				}
				if (enumerator != IntPtr.Zero)
				{
					try
					{
						NativeMethods.CoSetProxyBlanket(enumerator, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
					}
					catch
					{
					}
				}
			}

			/// <summary>
			/// Reset uses vtable index 3 and Next uses index 4; each is resolved on first use and
			/// cached. Both throw ArgumentNullException when the enumerator pointer is zero, as it
			/// is after Dispose.
			/// </summary>
			public unsafe void Reset2()
			{
				if (_enumerator == IntPtr.Zero)
				{
					throw new ArgumentNullException(ResourceStrings.StringTable.KqT1ttjTA(68962));
				}
				if (_reset == null)
				{
					IntPtr* ptr = (IntPtr*)(void*)_enumerator;
					IntPtr intPtr = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 3);
					_reset = Marshal.GetDelegateForFunctionPointer<NativeMethods.ResetDelegate>(intPtr);
				}
				int num = _reset(_enumerator);
				if (num < 0)
				{
					throw new COMException(ResourceStrings.StringTable.KqT1ttjTA(68984), num);
				}
			}

			public unsafe void Next(int timeout, uint count, out FeatureProvider item, out uint returned)
			{
				// The out values are set before any check, so they hold null and 0 if an exception
				// is thrown.
				item = null;
				returned = 0u;
				if (_enumerator == IntPtr.Zero)
				{
					throw new ArgumentNullException(ResourceStrings.StringTable.KqT1ttjTA(68962));
				}
				if (_next == null)
				{
					IntPtr* ptr = (IntPtr*)(void*)_enumerator;
					IntPtr intPtr = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 4);
					_next = Marshal.GetDelegateForFunctionPointer<NativeMethods.NextDelegate>(intPtr);
				}
				int num = _next(_enumerator, timeout, count, out var ppObj, out returned);
				if (num < 0)
				{
					throw new COMException(ResourceStrings.StringTable.KqT1ttjTA(69068), num);
				}
				// When returned is 0 and the HRESULT is non-negative, item stays null. A non-null
				// item owns its reference and must be disposed by the caller.
				if (returned > 0)
				{
					item = new FeatureProvider(ppObj);
				}
			}

			public void Dispose()
			{
				if (_enumerator != IntPtr.Zero)
				{
					Marshal.Release(_enumerator);
					_enumerator = IntPtr.Zero;
				}
			}
		}

		internal class FeatureProvider : IDisposable
		{
			private IntPtr _object;

			private NativeMethods.GetPropertyDelegate _get;

			/// <summary>
			/// Owns one reference on a class object received from HandleStore.Next.
			/// </summary>
			public FeatureProvider(IntPtr classObject)
			{
				_object = IntPtr.Zero;
				_object = classObject;
				SetProxyBlanketForObject(_object);
			}

			private void SetProxyBlanketForObject(IntPtr classObject)
			{
				if (!WmiQuery.initializerStruct)
				{
					return;
				}
				if (classObject != IntPtr.Zero)
				{
					try
					{
						NativeMethods.CoSetProxyBlanket(classObject, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
					}
					catch
					{
					}
				}
			}

			public unsafe object GetProperty(string name)
			{
				if (_get == null)
				{
					// This zero-pointer check guards only the first resolution of vtable index 4.
					// It sits outside the try, so this ArgumentNullException reaches the caller.
					if (_object == IntPtr.Zero)
					{
						throw new ArgumentNullException(ResourceStrings.StringTable.KqT1ttjTA(69150));
					}
					IntPtr* ptr = (IntPtr*)(void*)_object;
					IntPtr intPtr = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 4);
					_get = Marshal.GetDelegateForFunctionPointer<NativeMethods.GetPropertyDelegate>(intPtr);
				}
				IntPtr wszName = NativeMethods.SysAllocString(name);
				// Any exception inside the try is caught and turned into null, including the
				// COMException built for a negative HRESULT. Callers therefore see a failed read
				// and an unconvertible value the same way.
				try
				{
					int num = _get(_object, wszName, 0, out var pVal, out var _, out var _);
					if (num < 0)
					{
						throw new COMException(ResourceStrings.StringTable.KqT1ttjTA(69170) + name + ResourceStrings.StringTable.KqT1ttjTA(69218), num);
					}
					return pVal.ToObject();
				}
				catch
				{
					return null;
				}
				finally
				{
					NativeMethods.SysFreeString(wszName);
				}
			}

			public void Dispose()
			{
				if (_object != IntPtr.Zero)
				{
					Marshal.Release(_object);
					_object = IntPtr.Zero;
				}
			}
		}

		internal class WmiQueryRunner
		{
			/// <summary>
			/// Each Execute call runs the WmiQuery again and returns a new sequence.
			/// </summary>
			private WmiQuery _query;

			public WmiQueryRunner(string query)
			{
				_query = new WmiQuery(query);
			}

			internal IFeatureSequence Execute()
			{
				return _query.Query();
			}
		}

		/// <summary>
		/// Laid out sequentially as the type tag, three ushort words and an 8-byte value union, so
		/// that GetProperty's native call can fill it as its out value.
		/// </summary>
		internal struct Variant
		{
			internal VariantType _AlgoStruct;

			public ushort _StateStruct;

			public ushort m_InfoStruct;

			public ushort m_AdvisorStruct;

			public VariantValue registryStruct;

			/// <summary>
			/// ByRef, Array and Vector flags make the result null at once, so only plain scalar,
			/// string and interface values are converted. Each remaining tag reads the union field
			/// of matching width. Int and UInt share the 32-bit fields of I4 and UI4, and Error and
			/// HResult both return the int field.
			/// </summary>
			public object ToObject()
			{
				try
				{
					if ((_AlgoStruct & VariantType.ByRef) == VariantType.ByRef)
					{
						return null;
					}
					if ((_AlgoStruct & VariantType.Array) == VariantType.Array)
					{
						return null;
					}
					if ((_AlgoStruct & VariantType.Vector) == VariantType.Vector)
					{
						return null;
					}
					switch (_AlgoStruct & ~(VariantType.ByRef | VariantType.Array | VariantType.Vector))
					{
					case VariantType.Empty:
						return null;
					case VariantType.Null:
						return null;
					case VariantType.I1:
						return registryStruct.m_ProducerStruct;
					case VariantType.I2:
						return registryStruct._IndexerStruct;
					case VariantType.I4:
						return registryStruct._QueueStruct;
					case VariantType.I8:
						return registryStruct._ResolverStruct;
					case VariantType.UI1:
						return registryStruct._FactoryStruct;
					case VariantType.UI2:
						return registryStruct.m_ExpressionStruct;
					case VariantType.UI4:
						return registryStruct.m_ConsumerStruct;
					case VariantType.UI8:
						return registryStruct._FieldStruct;
					case VariantType.Int:
						return registryStruct._QueueStruct;
					case VariantType.UInt:
						return registryStruct.m_ConsumerStruct;
					case VariantType.R4:
						return registryStruct.m_PoolStruct;
					case VariantType.R8:
						return registryStruct.m_SystemStruct;
					// Any nonzero 16-bit value counts as true, so both 1 and -1 give true.
					case VariantType.Bool:
						return registryStruct.listStruct != 0;
					case VariantType.BStr:
						return Marshal.PtrToStringBSTR(registryStruct.m_FilterStruct);
					case VariantType.LPStr:
						return Marshal.PtrToStringAnsi(registryStruct.m_FilterStruct);
					case VariantType.LPWStr:
						return Marshal.PtrToStringUni(registryStruct.m_FilterStruct);
					// The double counts days in OLE Automation form; 1.5, for example, is noon of
					// the day after day 0.
					case VariantType.Date:
						return DateTime.FromOADate(registryStruct.taskStruct);
					// The 64-bit integer is scaled by 10,000, so 12345 becomes 1.2345m.
					case VariantType.Cy:
						return decimal.FromOACurrency(registryStruct._DescriptorStruct);
					case VariantType.Error:
						return registryStruct.m_TestStruct;
					// Interface pointers are wrapped by Marshal.GetObjectForIUnknown; a zero
					// pointer gives null.
					case VariantType.Unknown:
						if (registryStruct._DatabaseStruct != IntPtr.Zero)
						{
							return Marshal.GetObjectForIUnknown(registryStruct._DatabaseStruct);
						}
						return null;
					case VariantType.Dispatch:
						if (registryStruct.clientStruct != IntPtr.Zero)
						{
							return Marshal.GetObjectForIUnknown(registryStruct.clientStruct);
						}
						return null;
					case VariantType.HResult:
						return registryStruct.m_TestStruct;
					// These tags, like any tag not listed, are not converted and give null.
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
					case VariantType.Clsid:
						return null;
					default:
						return null;
					}
				}
				catch
				{
					// A conversion failure, such as a double out of range for FromOADate, also
					// yields null.
					return null;
				}
			}

			/// <summary>
			/// Every field sits at offset 0, so the fields overlap, and only the one matching the
			/// Variant's tag holds meaningful data. The struct is 8 bytes, the width of its largest
			/// members.
			/// </summary>
			[StructLayout(LayoutKind.Explicit)]
			public struct VariantValue
			{
				[FieldOffset(0)]
				public sbyte m_ProducerStruct;

				[FieldOffset(0)]
				public short _IndexerStruct;

				[FieldOffset(0)]
				public int _QueueStruct;

				[FieldOffset(0)]
				public long _ResolverStruct;

				[FieldOffset(0)]
				public byte _FactoryStruct;

				[FieldOffset(0)]
				public ushort m_ExpressionStruct;

				[FieldOffset(0)]
				public uint m_ConsumerStruct;

				[FieldOffset(0)]
				public ulong _FieldStruct;

				[FieldOffset(0)]
				public short listStruct;

				[FieldOffset(0)]
				public int m_TestStruct;

				[FieldOffset(0)]
				public float m_PoolStruct;

				[FieldOffset(0)]
				public double m_SystemStruct;

				[FieldOffset(0)]
				public long _DescriptorStruct;

				[FieldOffset(0)]
				public double taskStruct;

				[FieldOffset(0)]
				public IntPtr m_FilterStruct;

				[FieldOffset(0)]
				public IntPtr clientStruct;

				[FieldOffset(0)]
				public IntPtr _DatabaseStruct;

				[FieldOffset(0)]
				public IntPtr _InstanceStruct;

				[FieldOffset(0)]
				public IntPtr writerStruct;
			}
		}

		/// <summary>
		/// Wraps one value read from WMI. GetValue and ToString both map a null value to an empty
		/// string.
		/// </summary>
		internal class Feature
		{
			private object _value;

			public Feature(object value)
			{
				_value = value;
			}

			[SpecialName]
			public object GetValue()
			{
				if (_value == null)
				{
					return string.Empty;
				}
				return _value;
			}

			/// <summary>
			/// A null feature or null value gives false; otherwise Convert.ToBoolean decides. A
			/// string other than "True" or "False" (in any case), or a value that is not
			/// IConvertible, makes it throw.
			/// </summary>
			public static explicit operator bool(Feature feature)
			{
				if (feature == null || feature._value == null)
				{
					return false;
				}
				return Convert.ToBoolean(feature.GetValue());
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
		/// Three Guids parsed from the string table on first use. An entry that is not a valid Guid
		/// makes the static constructor fail, and every access after that throws
		/// TypeInitializationException. adapterStruct and _MessageStruct serve as the class id and
		/// interface id in GetServices.
		/// </summary>
		internal static class WmiGuids
		{
			internal static Guid adapterStruct;

			internal static Guid _MessageStruct;

			internal static Guid exporterStruct;

			static WmiGuids()
			{
				adapterStruct = new Guid(ResourceStrings.StringTable.KqT1ttjTA(69238));
				_MessageStruct = new Guid(ResourceStrings.StringTable.KqT1ttjTA(69314));
				exporterStruct = new Guid(ResourceStrings.StringTable.KqT1ttjTA(69390));
			}
		}

		internal partial class WmiQuery
		{
			/// <summary>
			/// Thread-static, so each thread creates and keeps its own services object.
			/// </summary>
			[ThreadStatic]
			private static NativeObject _MerchantStruct;

			/// <summary>
			/// Gates every CoSetProxyBlanket call in this file.
			/// </summary>
			internal static bool initializerStruct;

			private string _IssuerStruct;

			private string bridgeStruct;

			private string m_PredicateStruct;

			static WmiQuery()
			{
				try
				{
					// The flag ends true whenever this call returns, whatever its result. It stays
					// false only if the call itself throws, and that exception is swallowed.
					if (NativeMethods.CoInitializeSecurity2(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero) == -2147417831)
					{
						initializerStruct = true;
					}
					initializerStruct = true;
				}
				catch
				{
				}
			}

			/// <summary>
			/// Returns the object cached for this thread; otherwise it creates the instance, sets
			/// its proxy blanket and wraps it through TryCreateFromPointer. A failed
			/// CoCreateInstance returns null without caching, and a null wrapper is cached as null,
			/// so the next call tries again in both cases.
			/// </summary>
			private static NativeObject GetServices()
			{
				NativeObject services = _MerchantStruct;
				if (services != null)
				{
					return services;
				}
				if (NativeMethods.CoCreateInstance(in WmiGuids.adapterStruct, IntPtr.Zero, ClassContext.InprocServer | ClassContext.LocalServer, in WmiGuids._MessageStruct, out var ppObj) != 0 || ppObj == IntPtr.Zero)
				{
					return null;
				}
				if (initializerStruct)
				{
					try
					{
						NativeMethods.CoSetProxyBlanket(ppObj, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
					}
					catch
					{
					}
				}
				services = TryCreateFromPointer(ppObj);
				_MerchantStruct = services;
				return services;
			}

			public IFeatureSequence Query()
			{
				// With no services, the result is an empty result without an enumerator.
				NativeObject services = GetServices();
				if (services == null)
				{
					return new EmptyWmiQueryResult();
				}
				// The text starts from the stored query. When the second field is set, it replaces
				// a placeholder from the string table. When the third field is set, it is appended
				// after a separator.
				string text = _IssuerStruct;
				if (!string.IsNullOrEmpty(bridgeStruct))
				{
					text = text.Replace(ResourceStrings.StringTable.KqT1ttjTA(59338), bridgeStruct);
				}
				if (!string.IsNullOrEmpty(m_PredicateStruct))
				{
					text = text + ResourceStrings.StringTable.KqT1ttjTA(69466) + m_PredicateStruct;
				}
				HandleStore enumerator = services.ExecQuery(ResourceStrings.StringTable.KqT1ttjTA(69472), text);
				return new EmptyWmiQueryResult
				{
					_InterpreterStruct = enumerator
				};
			}
		}
	}
}
