/*
 * Reads values from a COM query service through raw vtable calls, and parses licence expiry
 * strings. EndpointAddress.Connect gets a per-thread locator ComHandle, builds the query text and
 * runs it through ComHandle.ConnectServer, which returns a HandleTable enumerator.
 * HandleTable.NextObject yields ProviderHost objects, and ProviderHost.GetPropertyValue converts
 * each property's ComVariant to a managed value. The static constructor of EndpointAddress runs
 * CoInitializeSecurity once and sets the shared proxyBlanketEnabled flag. Each wrapper reads that
 * flag when it is built and may set the proxy blanket on its pointer.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal partial class HardwareLicenseProvider : LicenseProvider
    {
        internal partial class LicenseConfiguration
        {
            /// <summary>
            /// Reads a fixed-position string: characters 0–3 are the year, 4–5 the month and 6–7
            /// the day. Hour and minute come from characters 8–9 and 10–11 when the string is
            /// longer than 8, and otherwise default to table values. A string shorter than 8, or 9
            /// to 11 characters long, makes Substring throw. Non-digit fields make Convert.ToInt32
            /// throw a FormatException, and out-of-range values make the DateTime constructor
            /// throw.
            /// </summary>
            internal DateTime ParseExpiry(string value)
            {
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                string hour = TextLookup.TextTable.Get(5388);
                string minute = TextLookup.TextTable.Get(868);
                if (value.Length > 8)
                {
                    hour = value.Substring(8, 2);
                    minute = value.Substring(10, 2);
                }
                // When the string ends with the table suffix, the fields are taken as UTC and
                // converted to local time. Otherwise the DateTime has Unspecified kind and is not
                // shifted.
                if (value.EndsWith(TextLookup.TextTable.Get(5394)))
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
            }
        }

        private class NativeMethods
        {
            internal const uint AuthnWinNt = 10u;

            internal const uint AuthzNone = 0u;

            internal const uint AuthnLevelNone = 1u;

            internal const uint AuthnLevelCall = 3u;

            internal const uint ImpLevelImpersonate = 3u;

            internal const uint EoacNone = 0u;

            /// <summary>
            /// As an int this is the same bit pattern as -2147417831, the value EndpointAddress's
            /// static constructor compares against.
            /// </summary>
            internal const uint RpcETooLate = 2147549465u;

            internal const int InitImpLevelImpersonate = 3;

            /// <summary>
            /// Vtable slot indexes. The methods below multiply each index by IntPtr.Size, so slot
            /// 20 sits at byte offset 160 on a 64-bit process and 80 on a 32-bit one.
            /// </summary>
            internal const int ExecQuerySlot = 20;

            internal const int EnumNextSlot = 4;

            internal const int GetPropertySlot = 4;

            internal const int EnumResetSlot = 3;

            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity2(IntPtr securityDescriptor, int authServiceCount, IntPtr authServices, IntPtr reserved1, int authnLevel, int impLevel, IntPtr authList, int capabilities, IntPtr reserved3);

            [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
            internal static extern int CoCreateInstance(in Guid rclsid, IntPtr outer, ClassContext context, in Guid riid, out IntPtr instance);

            [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
            internal static extern IntPtr SysAllocString(string text);

            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(IntPtr bstr);

            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(IntPtr proxy, uint authnService, uint authzService, IntPtr serverPrincipalName, uint authnLevel, uint impLevel, IntPtr authInfo, uint capabilities);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int EnumNextDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj, out uint returned);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int EnumResetDelegate(IntPtr pThis);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(IntPtr pThis, IntPtr networkResource, IntPtr user, IntPtr password, IntPtr locale, int securityFlags, IntPtr strAuthority, IntPtr pCtx, out IntPtr ppNamespace);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags, IntPtr pCtx, out IntPtr ppEnum);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetPropertyDelegate(IntPtr pThis, IntPtr wszName, int lFlags, out ComVariant pVal, out int pType, out int pFlavor);
        }

        /// <summary>
        /// Owns one reference to the locator/services interface pointer and runs queries on it
        /// through a delegate built from vtable slot 20.
        /// </summary>
        internal class ComHandle : IDisposable
        {
            private IntPtr servicesPointer;

            private NativeMethods.ExecQueryDelegate execQuery;

            private bool disposed;

            public ComHandle(IntPtr pointer)
            {
                servicesPointer = IntPtr.Zero;
                servicesPointer = pointer;
                // Applied once at construction, so it uses whatever proxyBlanketEnabled held when
                // this handle was created.
                ApplyProxyBlanket(servicesPointer);
            }

            private void ApplyProxyBlanket(IntPtr pointer)
            {
                // The flag is set by EndpointAddress's static constructor; while it is false no
                // blanket is applied to this pointer.
                if (!EndpointAddress.proxyBlanketEnabled)
                {
                    return;
                }
                if (pointer != IntPtr.Zero)
                {
                    try
                    {
                        // Arguments are authn service 10, authz none, no principal name,
                        // call-level authentication and impersonation. The HRESULT is ignored and
                        // any exception is swallowed, so a failure here leaves the default
                        // blanket.
                        NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Runs the query with ExecQuery, not ConnectServer: each string is copied into a BSTR
            /// and the resulting enumerator pointer is handed to a new HandleTable, which then owns
            /// its release.
            /// </summary>
            public unsafe HandleTable ConnectServer(string queryLanguage, string query)
            {
                if (execQuery == null)
                {
                    // The first pointer-sized word of a COM object points to its vtable. The
                    // function pointer is read from slot 20, and the delegate is cached so later
                    // calls skip this lookup.
                    IntPtr* vtable = (IntPtr*)servicesPointer.ToPointer();
                    IntPtr functionPointer = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 20);
                    execQuery = Marshal.GetDelegateForFunctionPointer<NativeMethods.ExecQueryDelegate>(functionPointer);
                }
                IntPtr languageBstr = NativeMethods.SysAllocString(queryLanguage);
                IntPtr queryBstr = NativeMethods.SysAllocString(query);
                IntPtr enumerator;
                int hr = execQuery(servicesPointer, languageBstr, queryBstr, 0, IntPtr.Zero, out enumerator);
                // A negative HRESULT is a failure and is thrown as a COMException carrying that
                // code.
                if (hr < 0)
                {
                    throw new COMException(TextLookup.TextTable.Get(10488), hr);
                }
                NativeMethods.SysFreeString(languageBstr);
                NativeMethods.SysFreeString(queryBstr);
                return new HandleTable(enumerator);
            }

            /// <summary>
            /// The finalizer releases the pointer when Dispose was never called.
            /// </summary>
            ~ComHandle()
            {
                ReleaseLocator(false);
            }

            public void Dispose()
            {
                ReleaseLocator(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Releases the reference at most once: the disposed flag and the zeroed pointer stop a
            /// second Release from Dispose or the finalizer. The disposing argument is not used.
            /// </summary>
            private void ReleaseLocator(bool disposing)
            {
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
        /// Wraps an enumerator pointer returned by a query, with Reset (slot 3) and Next (slot 4)
        /// called through delegates resolved on first use.
        /// </summary>
        internal class HandleTable : IDisposable
        {
            private IntPtr enumeratorPointer;

            private NativeMethods.EnumResetDelegate reset;

            private NativeMethods.EnumNextDelegate next;

            public HandleTable(IntPtr pointer)
            {
                enumeratorPointer = IntPtr.Zero;
                enumeratorPointer = pointer;
                ApplyProxySecurity(enumeratorPointer);
            }

            private void ApplyProxySecurity(IntPtr pointer)
            {
                if (!EndpointAddress.proxyBlanketEnabled)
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
            /// Rewinds the enumerator. A zero pointer throws before any vtable read, and a negative
            /// HRESULT from Reset becomes a COMException.
            /// </summary>
            public unsafe void ResetEnumerator()
            {
                if (enumeratorPointer == IntPtr.Zero)
                {
                    throw new ArgumentNullException(TextLookup.TextTable.Get(10524));
                }
                if (reset == null)
                {
                    IntPtr* vtable = (IntPtr*)enumeratorPointer.ToPointer();
                    IntPtr functionPointer = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 3);
                    reset = Marshal.GetDelegateForFunctionPointer<NativeMethods.EnumResetDelegate>(functionPointer);
                }
                int hr = reset(enumeratorPointer);
                if (hr < 0)
                {
                    throw new COMException(TextLookup.TextTable.Get(10546), hr);
                }
            }

            /// <summary>
            /// Calls Next with the given timeout and count. Only one object pointer is received,
            /// and it is wrapped in a ProviderHost only when returned is above zero. When nothing
            /// is returned, item stays null with no exception, so callers must check returned or
            /// item to detect the end.
            /// </summary>
            public unsafe void NextObject(int timeout, uint count, out ProviderHost item, out uint returned)
            {
                item = null;
                returned = 0u;
                if (enumeratorPointer == IntPtr.Zero)
                {
                    throw new ArgumentNullException(TextLookup.TextTable.Get(10524));
                }
                if (next == null)
                {
                    IntPtr* vtable = (IntPtr*)enumeratorPointer.ToPointer();
                    IntPtr functionPointer = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
                    next = Marshal.GetDelegateForFunctionPointer<NativeMethods.EnumNextDelegate>(functionPointer);
                }
                IntPtr objectPointer;
                int hr = next(enumeratorPointer, timeout, count, out objectPointer, out returned);
                if (hr < 0)
                {
                    throw new COMException(TextLookup.TextTable.Get(10630), hr);
                }
                if (returned > 0u)
                {
                    item = new ProviderHost(objectPointer);
                }
            }

            /// <summary>
            /// Releases the enumerator reference. The pointer is not zeroed, so each extra Dispose
            /// call issues another Release.
            /// </summary>
            public void Dispose()
            {
                if (enumeratorPointer != IntPtr.Zero)
                {
                    Marshal.Release(enumeratorPointer);
                }
            }
        }

        /// <summary>
        /// Wraps one object returned by the enumerator and reads named properties through the Get
        /// method in vtable slot 4.
        /// </summary>
        internal class ProviderHost : IDisposable
        {
            private IntPtr objectPointer;

            private NativeMethods.GetPropertyDelegate getProperty;

            public ProviderHost(IntPtr pointer)
            {
                objectPointer = IntPtr.Zero;
                objectPointer = pointer;
                ApplyProxyBlanketSecurity(objectPointer);
            }

            private void ApplyProxyBlanketSecurity(IntPtr pointer)
            {
                if (!EndpointAddress.proxyBlanketEnabled)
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
            /// Looks up the delegate on first call only, and throws ArgumentNullException then if
            /// the pointer is zero. The catch below also takes the COMException thrown for a
            /// negative HRESULT and any conversion error, so every failure inside the try yields
            /// null instead of an exception.
            /// </summary>
            public unsafe object GetPropertyValue(string name)
            {
                if (getProperty == null)
                {
                    if (objectPointer == IntPtr.Zero)
                    {
                        throw new ArgumentNullException(TextLookup.TextTable.Get(10712));
                    }
                    IntPtr* vtable = (IntPtr*)objectPointer.ToPointer();
                    IntPtr functionPointer = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
                    getProperty = Marshal.GetDelegateForFunctionPointer<NativeMethods.GetPropertyDelegate>(functionPointer);
                }
                IntPtr nameBstr = NativeMethods.SysAllocString(name);
                object result;
                try
                {
                    ComVariant value;
                    int type;
                    int flavor;
                    int hr = getProperty(objectPointer, nameBstr, 0, out value, out type, out flavor);
                    if (hr < 0)
                    {
                        throw new COMException(TextLookup.TextTable.Get(10732) + name + TextLookup.TextTable.Get(10780), hr);
                    }
                    result = value.ToObject();
                }
                catch
                {
                    result = null;
                }
                finally
                {
                    // The name BSTR is freed in finally, so it is released on success and on
                    // failure alike.
                    NativeMethods.SysFreeString(nameBstr);
                }
                return result;
            }

            /// <summary>
            /// Releases this object's reference without zeroing the pointer, so callers should
            /// dispose each ProviderHost once.
            /// </summary>
            public void Dispose()
            {
                if (objectPointer != IntPtr.Zero)
                {
                    Marshal.Release(objectPointer);
                }
            }
        }

        /// <summary>
        /// Builds an EndpointAddress from the query string at construction, and each
        /// CreateConnection call runs Connect on that same endpoint.
        /// </summary>
        internal class WmiConnectionProvider
        {
            private EndpointAddress endpoint;

            public WmiConnectionProvider(string query)
            {
                endpoint = new EndpointAddress(query);
            }

            internal IConnectionResult CreateConnection()
            {
                return endpoint.Connect();
            }
        }

        /// <summary>
        /// Managed view of a VARIANT: the type tag, three reserved words and the overlapping value
        /// union. Its field order must match the native layout for the out parameter of
        /// GetPropertyDelegate.
        /// </summary>
        internal struct ComVariant
        {
            internal VariantType Type;

            public ushort Reserved1;

            public ushort Reserved2;

            public ushort Reserved3;

            public VariantValue Data;

            /// <summary>
            /// Converts by type tag. ByRef, Array and Vector values, and any type not listed, give
            /// null, and any exception during conversion also gives null.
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
                    // The flag bits are masked off here, but the checks above have already
                    // returned for any value carrying them.
                    switch (Type & ~(VariantType.Vector | VariantType.Array | VariantType.ByRef))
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
                        case VariantType.Bool:
                            // VARIANT_BOOL is a 16-bit value with -1 for true and 0 for false, so
                            // any non-zero value maps to true.
                            return Data.BoolValue != 0;
                        case VariantType.BStr:
                            // Copies the string out of the BSTR. The VARIANT's own BSTR is not
                            // freed here.
                            return Marshal.PtrToStringBSTR(Data.StringPointer);
                        case VariantType.LPStr:
                            return Marshal.PtrToStringAnsi(Data.StringPointer);
                        case VariantType.LPWStr:
                            return Marshal.PtrToStringUni(Data.StringPointer);
                        case VariantType.Date:
                            return DateTime.FromOADate(Data.DateValue);
                        case VariantType.Currency:
                            // OLE currency is a 64-bit integer scaled by 10000. For example, a
                            // stored 12345 becomes 1.2345m.
                            return decimal.FromOACurrency(Data.CurrencyValue);
                        case VariantType.Error:
                            return Data.ErrorValue;
                        case VariantType.Unknown:
                            if (Data.UnknownPointer != IntPtr.Zero)
                            {
                                // Returns a runtime-callable wrapper for the interface pointer
                                // held in the VARIANT.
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

            /// <summary>
            /// All fields share offset 0 and are read according to ComVariant.Type. The record-info
            /// pointer follows at offset 8, after the record pointer.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct VariantValue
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

                [FieldOffset(8)]
                public IntPtr RecordInfoPointer;
            }
        }

        /// <summary>
        /// Wraps a possibly-null property value so callers get an empty string instead of null.
        /// </summary>
        internal class ConfigValue
        {
            private object value;

            public ConfigValue(object value)
            {
                this.value = value;
            }

            public object Value()
            {
                if (value == null)
                {
                    return string.Empty;
                }
                return value;
            }

            /// <summary>
            /// A null wrapper or null value gives false. Otherwise Convert.ToBoolean is used, so
            /// "True" or a non-zero number gives true, while a string such as "yes" throws
            /// FormatException.
            /// </summary>
            public static explicit operator bool(ConfigValue l)
            {
                if (l == null || l.value == null)
                {
                    return false;
                }
                return Convert.ToBoolean(l.Value());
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
        /// Class and interface IDs are read from the text table once, on first use of the class,
        /// and used by GetLocator's CoCreateInstance call.
        /// </summary>
        internal static class ComGuids
        {
            internal static Guid LocatorClassId;

            internal static Guid LocatorInterfaceId;

            internal static Guid AuxiliaryInterfaceId;

            static ComGuids()
            {
                LocatorClassId = new Guid(TextLookup.TextTable.Get(10800));
                LocatorInterfaceId = new Guid(TextLookup.TextTable.Get(10876));
                AuxiliaryInterfaceId = new Guid(TextLookup.TextTable.Get(10952));
            }
        }

        internal partial class EndpointAddress
        {
            /// <summary>
            /// Per-thread cache: each thread creates and keeps its own locator, and no other thread
            /// uses it.
            /// </summary>
            [ThreadStatic]
            private static ComHandle cachedLocator;

            internal static bool proxyBlanketEnabled;

            private string queryTemplate;

            private string replacement;

            private string condition;

            /// <summary>
            /// Process-wide COM security setup, attempted once when the class is first used.
            /// Arguments are default authentication services (-1), authn level 0 and impersonation
            /// level 3. The comparison value equals NativeMethods.RpcETooLate. Once the call
            /// returns, proxyBlanketEnabled ends up true whatever it returned; it stays false only
            /// if the P/Invoke itself throws.
            /// </summary>
            static EndpointAddress()
            {
                try
                {
                    if (NativeMethods.CoInitializeSecurity2(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero) == -2147417831)
                    {
                        proxyBlanketEnabled = true;
                    }
                    proxyBlanketEnabled = true;
                }
                catch
                {
                }
            }

            /// <summary>
            /// Returns this thread's cached locator or creates one. A non-zero HRESULT or a null
            /// pointer from CoCreateInstance gives null and caches nothing, so the next call tries
            /// again.
            /// </summary>
            private static ComHandle GetLocator()
            {
                ComHandle handle = cachedLocator;
                if (handle != null)
                {
                    return handle;
                }
                IntPtr locator;
                if (NativeMethods.CoCreateInstance(in ComGuids.LocatorClassId, IntPtr.Zero, ClassContext.InprocServer | ClassContext.LocalServer, in ComGuids.LocatorInterfaceId, out locator) != 0 || locator == IntPtr.Zero)
                {
                    return null;
                }
                if (proxyBlanketEnabled)
                {
                    try
                    {
                        // The blanket is applied to the raw pointer before it is wrapped, with the
                        // same arguments the wrappers use.
                        NativeMethods.CoSetProxyBlanket(locator, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
                // The handle is stored in the thread-static field, so later calls on this thread
                // reuse it and never release it.
                handle = ResolveComHandle(locator);
                cachedLocator = handle;
                return handle;
            }

            /// <summary>
            /// Builds the query text and runs it on this thread's locator. When no locator can be
            /// created, it returns an empty ConnectionResult with no enumerator instead of
            /// throwing.
            /// </summary>
            public IConnectionResult Connect()
            {
                ComHandle handle = EndpointAddress.GetLocator();
                if (handle == null)
                {
                    return new ConnectionResult();
                }
                string text = queryTemplate;
                // When replacement is non-empty, every occurrence of the placeholder text in the
                // template is replaced with it. When condition is non-empty, it is appended after
                // a separator, so the replacement step always runs first.
                if (!string.IsNullOrEmpty(replacement))
                {
                    text = text.Replace(TextLookup.TextTable.Get(900), replacement);
                }
                if (!string.IsNullOrEmpty(condition))
                {
                    text = text + TextLookup.TextTable.Get(11028) + condition;
                }
                // A failed query throws a COMException out of ConnectServer. On success the
                // returned enumerator is stored in the result, which holds its reference from then
                // on.
                HandleTable enumerator = handle.ConnectServer(TextLookup.TextTable.Get(11034), text);
                return new ConnectionResult
                {
                    serviceGlobal = enumerator
                };
            }
        }
    }
}
