/*
 * Runs WMI queries through raw COM calls instead of managed wrappers, and turns the returned
 * properties into managed values. WmiQuery.Get connects once per thread through a locator and
 * caches the resulting WbemServices. It then asks that services object for a WbemEnumerator, whose
 * Next hands out WbemObject instances that read properties through GetProperty. Each wrapper calls
 * a method by reading a fixed slot from the object's vtable and caches the delegate. When
 * WmiQuery's static constructor has set ProxyBlanketEnabled, every wrapper also sets the proxy's
 * security blanket as it is built.
 */
using System;
using System.Runtime.InteropServices;
using CryptoNative;

namespace Licensing
{
    internal partial class CustomLicenseProvider : System.ComponentModel.LicenseProvider
    {
        /// <summary>
        /// Holds the COM imports, the vtable slot numbers and the delegate shapes used to call WMI
        /// interface methods by raw pointer; each delegate takes the interface pointer itself as
        /// its first argument.
        /// </summary>
        private class NativeMethods
        {
            /// <summary>
            /// Values passed to CoSetProxyBlanket; the calls below pass the same numbers as
            /// literals (10, 0, 3, 3, 0), so a change here does not reach them.
            /// </summary>
            internal const uint AuthnWinNt = 10u;
            internal const uint AuthzNone = 0u;
            internal const uint AuthnLevelNone = 1u;
            internal const uint AuthnLevelCall = 3u;
            internal const uint ImpLevelImpersonate = 3u;
            internal const uint EoacNone = 0u;
            /// <summary>
            /// Read as a signed int this is -2147417831 (4294967296 - 2147549465 = 2147417831), the
            /// literal compared against in WmiQuery's static constructor.
            /// </summary>
            internal const uint RpcETooLate = 2147549465u;
            /// <summary>
            /// Zero-based vtable indices; slots 0 to 2 of any COM interface belong to IUnknown, so
            /// 3 is the first interface-specific method.
            /// </summary>
            internal const int ConnectServerSlot = 3;
            internal const int ExecQuerySlot = 20;
            internal const int NextSlot = 4;
            internal const int GetSlot = 4;
            internal const int ResetSlot = 3;

            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity(nint securityDescriptor, int authSvcCount, nint authSvc, nint reserved1, int authnLevel, int impLevel, nint authList, int capabilities, nint reserved3);

            /// <summary>
            /// Returns an HRESULT and the requested interface pointer, which the caller then owns
            /// and must Release.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
            internal static extern int CoCreateInstance(in Guid rclsid, nint outer, ClassContext context, in Guid riid, out nint instance);

            /// <summary>
            /// BSTRs made here must be passed back to SysFreeString once the call that uses them
            /// returns.
            /// </summary>
            [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
            internal static extern nint SysAllocString(string value);

            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(nint value);

            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(nint proxy, uint authnSvc, uint authzSvc, nint serverPrincipalName, uint authnLevel, uint impLevel, nint authInfo, uint capabilities);

            /// <summary>
            /// Each delegate matches the native stdcall method at its slot; the Variant out
            /// parameter must keep the native VARIANT layout for GetProperty to fill it.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int EnumNextDelegate(nint pThis, int timeout, uint count, out nint ppObj, out uint returned);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int EnumResetDelegate(nint pThis);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(nint pThis, nint networkResource, nint user, nint password, nint locale, int securityFlags, nint strAuthority, nint pCtx, out nint ppNamespace);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(nint pThis, nint queryLanguage, nint query, int lFlags, nint pCtx, out nint ppEnum);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetPropertyDelegate(nint pThis, nint wszName, int lFlags, out Variant pVal, out int pType, out int pFlavor);
        }

        /// <summary>
        /// Owns one reference to a services interface pointer and releases it exactly once, through
        /// Dispose or the finalizer.
        /// </summary>
        internal class WbemServices : IDisposable
        {
            private nint servicesPointer = IntPtr.Zero;
            /// <summary>
            /// Filled on the first ExecQuery and reused afterward, so the vtable is read only once
            /// per instance.
            /// </summary>
            private NativeMethods.ExecQueryDelegate execQuery;
            private bool disposed;

            public WbemServices(nint services)
            {
                servicesPointer = services;
                // The pointer passed in is owned from here on; the blanket is set before any query
                // runs.
                SetProxyBlanket(servicesPointer);
            }

            private void SetProxyBlanket(nint proxy)
            {
                // When the static constructor did not set the flag, the proxy keeps its default
                // security settings.
                if (!WmiQuery.ProxyBlanketEnabled)
                {
                    return;
                }
                if (proxy != IntPtr.Zero)
                {
                    try
                    {
                        // Arguments are NTLM-style WinNT authentication, no authorization,
                        // call-level authentication, impersonation and no extra capabilities; any
                        // exception from the call is swallowed.
                        NativeMethods.CoSetProxyBlanket(proxy, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            public unsafe WbemEnumerator ExecQuery(string language, string query)
            {
                nint languagePointer, queryPointer;
                int result;
                nint enumPointer;
                if (execQuery == null)
                {
                    // The first pointer-sized value of a COM object is its vtable address; slot 20
                    // sits at byte offset 160 on a 64-bit process (8 * 20).
                    nint* vtable = (nint*)servicesPointer.ToPointer();
                    nint method = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 20);
                    execQuery = Marshal.GetDelegateForFunctionPointer<NativeMethods.ExecQueryDelegate>(method);
                }
                // Both strings are BSTRs because the native method expects them; they are freed
                // after the call on the success path.
                languagePointer = NativeMethods.SysAllocString(language);
                queryPointer = NativeMethods.SysAllocString(query);
                result = execQuery.Invoke(servicesPointer, languagePointer, queryPointer, 0, IntPtr.Zero, out enumPointer);
                // A negative HRESULT is a failure; zero and positive values are success codes.
                if (result < 0)
                {
                    throw new COMException(CryptoUtilities.GetString(15932), result);
                }
                NativeMethods.SysFreeString(languagePointer);
                NativeMethods.SysFreeString(queryPointer);
                // The returned enumerator takes over the reference that ExecQuery handed back.
                return new WbemEnumerator(enumPointer);
            }

            /// <summary>
            /// Runs only when Dispose was never called, since Dispose suppresses finalization.
            /// </summary>
            ~WbemServices()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                // The disposed flag plus zeroing the pointer keep a second Dispose or the
                // finalizer from releasing the same reference twice.
                if (disposed)
                {
                    return;
                }
                if (servicesPointer != IntPtr.Zero)
                {
                    Marshal.Release(servicesPointer);
                    servicesPointer = IntPtr.Zero;
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Owns one enumerator interface pointer; Reset and Next look up their vtable slots lazily,
        /// and Dispose releases the pointer.
        /// </summary>
        internal class WbemEnumerator : IDisposable
        {
            private nint enumPointer = IntPtr.Zero;
            /// <summary>
            /// Cached delegates for vtable slots 3 (reset) and 4 (next), filled on first use.
            /// </summary>
            private NativeMethods.EnumResetDelegate reset;
            private NativeMethods.EnumNextDelegate next;

            public WbemEnumerator(nint enumerator)
            {
                enumPointer = enumerator;
                SetProxyBlanket(enumPointer);
            }

            private void SetProxyBlanket(nint proxy)
            {
                if (!WmiQuery.ProxyBlanketEnabled)
                {
                    return;
                }
                if (proxy != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(proxy, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            public unsafe void Reset()
            {
                // A zero pointer means there is no native enumerator to call, so this fails before
                // the vtable is read.
                if (enumPointer == IntPtr.Zero)
                {
                    throw new ArgumentNullException(CryptoUtilities.GetString(15968));
                }
                int result;
                if (reset == null)
                {
                    nint* vtable = (nint*)enumPointer.ToPointer();
                    // Slot 3 is the first method after IUnknown; the literal matches
                    // NativeMethods.ResetSlot.
                    nint method = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 3);
                    reset = Marshal.GetDelegateForFunctionPointer<NativeMethods.EnumResetDelegate>(method);
                }
                result = reset.Invoke(enumPointer);
                if (result < 0)
                {
                    throw new COMException(CryptoUtilities.GetString(15990), result);
                }
            }

            /// <summary>
            /// Out values start as null and zero so a caller sees no item when the call throws or
            /// returns nothing.
            /// </summary>
            public unsafe void Next(int timeout, uint count, out WbemObject item, out uint returned)
            {
                item = null;
                returned = 0u;
                if (enumPointer == IntPtr.Zero)
                {
                    throw new ArgumentNullException(CryptoUtilities.GetString(15968));
                }
                int result;
                nint objectPointer;
                if (next == null)
                {
                    nint* vtable = (nint*)enumPointer.ToPointer();
                    nint method = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
                    next = Marshal.GetDelegateForFunctionPointer<NativeMethods.EnumNextDelegate>(method);
                }
                // Timeout and count go straight to the native Next; returned tells how many
                // objects it handed back, and zero means the enumeration is exhausted or timed
                // out.
                result = next.Invoke(enumPointer, timeout, count, out objectPointer, out returned);
                if (result < 0)
                {
                    throw new COMException(CryptoUtilities.GetString(16074), result);
                }
                // Only a nonzero count wraps the pointer, so item stays null at the end; the new
                // WbemObject owns the returned reference.
                if (returned > 0u)
                {
                    item = new WbemObject(objectPointer);
                }
            }

            public void Dispose()
            {
                if (enumPointer != IntPtr.Zero)
                {
                    Marshal.Release(enumPointer);
                }
            }
        }

        /// <summary>
        /// Owns one object interface pointer and reads named properties from it as managed values.
        /// </summary>
        internal class WbemObject : IDisposable
        {
            private nint objectPointer = IntPtr.Zero;
            /// <summary>
            /// Filled from vtable slot 4, the same value as NativeMethods.GetSlot, on the first
            /// GetProperty.
            /// </summary>
            private NativeMethods.GetPropertyDelegate getProperty;

            public WbemObject(nint instance)
            {
                objectPointer = instance;
                SetProxyBlanket(objectPointer);
            }

            private void SetProxyBlanket(nint proxy)
            {
                if (!WmiQuery.ProxyBlanketEnabled)
                {
                    return;
                }
                if (proxy != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(proxy, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            public unsafe object GetProperty(string name)
            {
                nint namePointer;
                if (getProperty == null)
                {
                    // The zero-pointer check only guards the first lookup, because later calls
                    // reuse the cached delegate.
                    if (objectPointer == IntPtr.Zero)
                    {
                        throw new ArgumentNullException(CryptoUtilities.GetString(16156));
                    }
                    nint* vtable = (nint*)objectPointer.ToPointer();
                    nint method = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
                    getProperty = Marshal.GetDelegateForFunctionPointer<NativeMethods.GetPropertyDelegate>(method);
                }
                // The BSTR name is freed in the finally block whether the property read succeeds,
                // fails or throws.
                namePointer = NativeMethods.SysAllocString(name);
                try
                {
                    int result;
                    Variant value;
                    int type, flavor;
                    // Flags are 0; the type and flavor outputs are read but not used, since the
                    // Variant carries its own type tag.
                    result = getProperty.Invoke(objectPointer, namePointer, 0, out value, out type, out flavor);
                    if (result < 0)
                    {
                        throw new COMException(CryptoUtilities.GetString(16176) + name + CryptoUtilities.GetString(16224), result);
                    }
                    // Conversion follows Variant.ToObject, so arrays, by-reference and unsupported
                    // types come back as null.
                    return value.ToObject();
                }
                catch
                {
                    // Any failure, including the COMException thrown just above, reaches the
                    // caller as null rather than an exception.
                    return null;
                }
                finally
                {
                    NativeMethods.SysFreeString(namePointer);
                }
            }

            public void Dispose()
            {
                if (objectPointer != IntPtr.Zero)
                {
                    // Releases the reference taken over in the constructor.
                    Marshal.Release(objectPointer);
                }
            }
        }

        /// <summary>
        /// Builds a WmiQuery from the text once, and each Get runs that same query again.
        /// </summary>
        internal class WmiSearcher
        {
            private WmiQuery query;

            public WmiSearcher(string queryText)
            {
                query = new WmiQuery(queryText);
            }

            internal QueryResults Get()
            {
                return query.Get();
            }
        }

        /// <summary>
        /// Managed mirror of a native VARIANT: a 2-byte type tag, three 2-byte reserved fields,
        /// then the data union starting at byte offset 8.
        /// </summary>
        internal struct Variant
        {
            internal VariantType VarType;
            public ushort Reserved1;
            public ushort Reserved2;
            public ushort Reserved3;
            public VariantData Data;

            /// <summary>
            /// Turns the tagged union into a boxed managed value; anything unhandled, and any
            /// exception, gives null.
            /// </summary>
            public object ToObject()
            {
                try
                {
                    // By-reference, array and vector flags are rejected first, so only plain
                    // scalar values reach the switch.
                    if ((VarType & VariantType.VT_BYREF) == VariantType.VT_BYREF)
                    {
                        return null;
                    }
                    if ((VarType & VariantType.VT_ARRAY) == VariantType.VT_ARRAY)
                    {
                        return null;
                    }
                    if ((VarType & VariantType.VT_VECTOR) == VariantType.VT_VECTOR)
                    {
                        return null;
                    }
                    // Masking keeps the base type bits and drops the modifier flags already ruled
                    // out above.
                    switch (VarType & (VariantType.VT_RESERVED | VariantType.VT_TYPEMASK))
                    {
                        case VariantType.VT_EMPTY:
                            return null;
                        case VariantType.VT_NULL:
                            return null;
                        case VariantType.VT_I1:
                            return Data.SByteValue;
                        case VariantType.VT_I2:
                            return Data.Int16Value;
                        case VariantType.VT_I4:
                            return Data.Int32Value;
                        case VariantType.VT_I8:
                            return Data.Int64Value;
                        case VariantType.VT_UI1:
                            return Data.ByteValue;
                        case VariantType.VT_UI2:
                            return Data.UInt16Value;
                        case VariantType.VT_UI4:
                            return Data.UInt32Value;
                        case VariantType.VT_UI8:
                            return Data.UInt64Value;
                        case VariantType.VT_INT:
                            return Data.Int32Value;
                        case VariantType.VT_UINT:
                            return Data.UInt32Value;
                        case VariantType.VT_R4:
                            return Data.SingleValue;
                        case VariantType.VT_R8:
                            return Data.DoubleValue;
                        // A VARIANT_BOOL is -1 for true and 0 for false, so any nonzero value maps
                        // to true.
                        case VariantType.VT_BOOL:
                            return Data.BoolValue != 0;
                        // The string is copied into a managed string; the native BSTR inside the
                        // Variant is not freed here.
                        case VariantType.VT_BSTR:
                            return Marshal.PtrToStringBSTR(Data.StringPointer);
                        case VariantType.VT_LPSTR:
                            return Marshal.PtrToStringAnsi(Data.StringPointer);
                        case VariantType.VT_LPWSTR:
                            return Marshal.PtrToStringUni(Data.StringPointer);
                        // OLE dates are days since the OLE epoch as a double, for example 1.5 is
                        // noon on the day after it.
                        case VariantType.VT_DATE:
                            return DateTime.FromOADate(Data.DateValue);
                        // Currency is a 64-bit integer scaled by 10000, so a stored 123456 becomes
                        // 12.3456m.
                        case VariantType.VT_CY:
                            return decimal.FromOACurrency(Data.CurrencyValue);
                        case VariantType.VT_ERROR:
                            return Data.ErrorValue;
                        // A non-null interface pointer becomes a runtime-callable wrapper, and a
                        // null one becomes null.
                        case VariantType.VT_UNKNOWN:
                            if (Data.UnknownPointer != IntPtr.Zero)
                            {
                                return Marshal.GetObjectForIUnknown(Data.UnknownPointer);
                            }
                            return null;
                        case VariantType.VT_DISPATCH:
                            if (Data.DispatchPointer != IntPtr.Zero)
                            {
                                return Marshal.GetObjectForIUnknown(Data.DispatchPointer);
                            }
                            return null;
                        case VariantType.VT_HRESULT:
                            return Data.ErrorValue;
                        // These types have no conversion here and yield null, the same as the
                        // default branch.
                        case VariantType.VT_DECIMAL:
                        case VariantType.VT_PTR:
                        case VariantType.VT_SAFEARRAY:
                        case VariantType.VT_CARRAY:
                        case VariantType.VT_USERDEFINED:
                        case VariantType.VT_RECORD:
                        case VariantType.VT_FILETIME:
                        case VariantType.VT_BLOB:
                        case VariantType.VT_STREAM:
                        case VariantType.VT_STORAGE:
                        case VariantType.VT_STREAMED_OBJECT:
                        case VariantType.VT_STORED_OBJECT:
                        case VariantType.VT_BLOB_OBJECT:
                        case VariantType.VT_CF:
                        case VariantType.VT_CLSID:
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

            /// <summary>
            /// Every field overlays offset 0 because only the one named by the type tag is valid;
            /// the record info pointer follows the record pointer at offset 8.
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
                /// <summary>
                /// Two bytes wide to match the native VARIANT_BOOL.
                /// </summary>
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
                public nint RecordPointer;
                [FieldOffset(8)]
                public nint RecordInfoPointer;
            }
        }

        /// <summary>
        /// Wraps one property value so that a null reads as an empty string or false instead of
        /// throwing.
        /// </summary>
        internal class LicenseItem
        {
            private object value;

            public LicenseItem(object value)
            {
                this.value = value;
            }

            public object Value
            {
                get
                {
                    // A null value is exposed as string.Empty, so callers never get null from
                    // Value.
                    if (value == null)
                    {
                        return string.Empty;
                    }
                    return value;
                }
            }

            /// <summary>
            /// A null item or null value gives false; otherwise Convert.ToBoolean decides, so 1
            /// gives true, 0 gives false, and a string such as "yes" throws FormatException.
            /// </summary>
            public static explicit operator bool(LicenseItem item)
            {
                if (item == null || item.value == null)
                {
                    return false;
                }
                return Convert.ToBoolean(item.Value);
            }

            public override string ToString()
            {
                if (value == null)
                {
                    return string.Empty;
                }
                return value.ToString();
            }
        }

        /// <summary>
        /// Class and interface IDs for the locator, built once in the static constructor from
        /// strings the utility class supplies.
        /// </summary>
        internal static class WmiGuids
        {
            internal static Guid WbemLocatorClsid;
            internal static Guid WbemLocatorIid;
            internal static Guid ObjectIid;

            static WmiGuids()
            {
                WbemLocatorClsid = new Guid(CryptoUtilities.GetString(16244));
                WbemLocatorIid = new Guid(CryptoUtilities.GetString(16320));
                ObjectIid = new Guid(CryptoUtilities.GetString(16396));
            }
        }

        internal partial class WmiQuery
        {
            /// <summary>
            /// Each thread keeps its own services object, so a COM pointer made on one thread is
            /// not handed to another.
            /// </summary>
            [ThreadStatic]
            private static WbemServices cachedServices;
            /// <summary>
            /// Read by every wrapper to decide whether to set a proxy blanket.
            /// </summary>
            internal static bool ProxyBlanketEnabled;
            private string queryText = "";
            private string selectList = "";
            private string condition = "";

            /// <summary>
            /// Sets process-wide COM security before any WMI call; if the call throws, the flag
            /// keeps its default of false.
            /// </summary>
            static WmiQuery()
            {
                try
                {
                    // -2147417831 is the signed form of RpcETooLate, returned when security for
                    // the process was already set.
                    if (NativeMethods.CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero) == -2147417831)
                    {
                        ProxyBlanketEnabled = true;
                    }
                    ProxyBlanketEnabled = true;
                }
                catch
                {
                }
            }

            /// <summary>
            /// Returns the thread's cached services, or makes a locator and connects through it;
            /// null means either step failed.
            /// </summary>
            private static WbemServices GetServices()
            {
                WbemServices services = cachedServices;
                // A failed connection caches null, so the next call on this thread tries to
                // connect again.
                if (services != null)
                {
                    return services;
                }
                nint locator;
                // The locator is asked for in-process or local-server form; a failing HRESULT or a
                // zero pointer ends the attempt with null.
                if (NativeMethods.CoCreateInstance(in WmiGuids.WbemLocatorClsid, IntPtr.Zero, ClassContext.CLSCTX_INPROC_SERVER | ClassContext.CLSCTX_LOCAL_SERVER, in WmiGuids.WbemLocatorIid, out locator) != 0 || locator == IntPtr.Zero)
                {
                    return null;
                }
                // The blanket goes on the locator before ConnectServer, using the same settings
                // the wrappers apply.
                if (ProxyBlanketEnabled)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(locator, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
                // ConnectServer releases the locator in every case, so this method keeps no
                // reference to it afterward.
                services = ConnectServer(locator);
                cachedServices = services;
                return services;
            }

            /// <summary>
            /// A failed connection gives an empty result set with no enumerator rather than an
            /// exception.
            /// </summary>
            public QueryResults Get()
            {
                WbemServices services = GetServices();
                if (services == null)
                {
                    return new WmiQueryResults();
                }
                string query = queryText;
                // A nonempty select list replaces a fixed substring of the stored query text.
                if (!string.IsNullOrEmpty(selectList))
                {
                    query = query.Replace(CryptoUtilities.GetString(6356), selectList);
                }
                // A nonempty condition is appended after the same separator string the constructor
                // looks for.
                if (!string.IsNullOrEmpty(condition))
                {
                    query = query + CryptoUtilities.GetString(3676) + condition;
                }
                // The query language string and the built query go to ExecQuery, and the
                // enumerator is handed to the results object.
                WbemEnumerator enumerator = services.ExecQuery(CryptoUtilities.GetString(16472), query);
                return new WmiQueryResults() { Enumerator = enumerator };
            }

            /// <summary>
            /// Takes ownership of the locator reference and turns it into a WbemServices, or null
            /// on any failure.
            /// </summary>
            internal static unsafe WbemServices ConnectServer(nint locator)
            {
                try
                {
                    nint* vtable = (nint*)locator.ToPointer();
                    // Slot 3 of the locator's vtable, the same index as
                    // NativeMethods.ConnectServerSlot.
                    NativeMethods.ConnectServerDelegate connectServer = Marshal.GetDelegateForFunctionPointer<NativeMethods.ConnectServerDelegate>(Marshal.ReadIntPtr(*vtable, sizeof(nint) * 3));
                    // Only the resource is given; the zero user, password, locale, authority and
                    // context ask the native call to use its defaults and the caller's own
                    // identity.
                    nint resource = NativeMethods.SysAllocString(CryptoUtilities.GetString(16482));
                    nint user = IntPtr.Zero;
                    nint password = IntPtr.Zero;
                    nint locale = IntPtr.Zero;
                    nint authority = IntPtr.Zero;
                    nint context = IntPtr.Zero;
                    nint services;
                    // Security flags are 0, and the services pointer comes back with one reference
                    // owned by this code.
                    int result = connectServer.Invoke(locator, resource, user, password, locale, 0, authority, context, out services);
                    NativeMethods.SysFreeString(resource);
                    // A failing HRESULT or a zero pointer returns null without making a wrapper.
                    if (result < 0 || services == IntPtr.Zero)
                    {
                        return null;
                    }
                    return new WbemServices(services);
                }
                catch
                {
                    return null;
                }
                finally
                {
                    // The finally block runs on success, failure and exception alike, so the
                    // locator reference is always given back here.
                    if (locator != IntPtr.Zero)
                    {
                        Marshal.Release(locator);
                    }
                }
            }

            public WmiQuery(string query)
            {
                queryText = query;
                // Text that lacks the separator string is prefixed with a fixed lead-in, so the
                // stored query always contains it for Get to rely on.
                if (!queryText.Contains(CryptoUtilities.GetString(3676)))
                {
                    queryText = string.Concat(CryptoUtilities.GetString(16506), queryText);
                }
            }
        }
    }
}
