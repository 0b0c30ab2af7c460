/*
 * Reads property values from COM objects reached only through their vtable slots, and turns them
 * into .NET values. ServerEndpoint creates a locator object from the WbemGuids identifiers and
 * calls its slot-3 connect method. The services object this returns is wrapped in WmiServices and
 * cached per thread. A built query string then runs through slot 20, which yields a LicenseStore
 * enumerator. LicenseStore.Next wraps each returned object pointer in a LicenseSource, whose
 * GetProperty reads a named value into a ComVariant and converts it to a boxed .NET value. Once
 * ServerEndpoint's static constructor has set SecurityInitialized, each wrapper applies the same
 * proxy security, and each owns one COM reference that it releases on Dispose.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal partial class AdapterInfoProvider : LicenseProvider
    {
        /// <summary>
        /// Owns one reference to the services object returned by the connect call and runs queries
        /// through its vtable. ServerEndpoint caches instances per thread, so one instance may
        /// serve many ExecQuery calls.
        /// </summary>
        internal class WmiServices : IDisposable
        {
            /// <summary>
            /// Raw interface pointer whose first field points at the vtable read in ExecQuery; it
            /// is zero after release.
            /// </summary>
            private IntPtr _servicesPointer;

            /// <summary>
            /// Bound on the first ExecQuery from vtable entry 20, then reused.
            /// </summary>
            private NativeMethods.ExecQueryDelegate _execQuery;

            /// <summary>
            /// Ensures ReleaseResources acts once, whether reached from Dispose or from the
            /// finalizer.
            /// </summary>
            private bool _disposed;

            public WmiServices(IntPtr pointer)
            {
                _servicesPointer = IntPtr.Zero;
                // Takes over the caller's reference without adding one, so the caller must not
                // release it as well.
                _servicesPointer = pointer;
                ApplyProxyBlanket(_servicesPointer);
            }

            /// <summary>
            /// Sets WinNT authentication, call-level authentication and impersonation level 3 on
            /// the proxy, matching the constants in NativeMethods. Nothing happens until
            /// ServerEndpoint has set SecurityInitialized. The returned HRESULT is ignored and any
            /// exception is swallowed, so setup goes on with default security.
            /// </summary>
            private void ApplyProxyBlanket(IntPtr pointer)
            {
                if (!ServerEndpoint.SecurityInitialized)
                {
                    return;
                }
                if (pointer != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(pointer, 10, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            public unsafe LicenseStore ExecQuery(string language, string query)
            {
                if (_execQuery == null)
                {
                    // The object's first field points at its vtable; entry 20 lies 20 pointer
                    // sizes in, for example 160 bytes on 64-bit or 80 bytes on 32-bit.
                    IntPtr* vtable = (IntPtr*)_servicesPointer.ToPointer();
                    IntPtr function = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 20);
                    _execQuery = Marshal.GetDelegateForFunctionPointer<NativeMethods.ExecQueryDelegate>(function);
                }
                // The query language and text cross as BSTRs, which are allocated here and freed
                // after a successful call.
                IntPtr languageString = NativeMethods.SysAllocString(language);
                IntPtr queryString = NativeMethods.SysAllocString(query);
                IntPtr ppEnum;
                // Passes flags 0 and no context; ppEnum receives a new enumerator reference, which
                // the LicenseStore takes over.
                int result = _execQuery(_servicesPointer, languageString, queryString, 0, IntPtr.Zero, out ppEnum);
                // Any negative HRESULT is surfaced with its code; zero and positive success codes
                // carry on.
                if (result < 0)
                {
                    throw new COMException(ResourceLookup.AesFactory.GetString2(12524), result);
                }
                NativeMethods.SysFreeString(languageString);
                NativeMethods.SysFreeString(queryString);
                return new LicenseStore(ppEnum);
            }

            /// <summary>
            /// Releases the reference if Dispose was never called.
            /// </summary>
            ~WmiServices()
            {
                ReleaseResources(disposing: false);
            }

            public void Dispose()
            {
                ReleaseResources(disposing: true);
                // Keeps the finalizer from running after an explicit Dispose.
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Releases the single held reference and zeroes the pointer, so a second call finds
            /// nothing to do.
            /// </summary>
            private void ReleaseResources(bool disposing)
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
        /// Wraps the enumerator pointer returned by ExecQuery, reads result objects through vtable
        /// entries 3 and 4, and hands each one out as a LicenseSource.
        /// </summary>
        internal class LicenseStore : IDisposable
        {
            private IntPtr _enumPointer;

            private NativeMethods.ResetDelegate _reset;

            private NativeMethods.NextDelegate _next;

            public LicenseStore(IntPtr pointer)
            {
                _enumPointer = IntPtr.Zero;
                // Takes over the enumerator reference that ExecQuery received.
                _enumPointer = pointer;
                ApplyProxyBlanket(_enumPointer);
            }

            private void ApplyProxyBlanket(IntPtr pointer)
            {
                if (!ServerEndpoint.SecurityInitialized)
                {
                    return;
                }
                if (pointer != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(pointer, 10, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Rewinds the enumerator through entry 3; a zero pointer throws before any native
            /// call, and a negative HRESULT throws a COMException.
            /// </summary>
            public unsafe void Reset2()
            {
                if (_enumPointer == IntPtr.Zero)
                {
                    throw new ArgumentNullException(ResourceLookup.AesFactory.GetString2(12560));
                }
                if (_reset == null)
                {
                    // Entry 3 lies three pointer sizes into the vtable, for example 24 bytes on
                    // 64-bit.
                    IntPtr* vtable = (IntPtr*)_enumPointer.ToPointer();
                    IntPtr function = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 3);
                    _reset = Marshal.GetDelegateForFunctionPointer<NativeMethods.ResetDelegate>(function);
                }
                int result = _reset(_enumPointer);
                if (result < 0)
                {
                    throw new COMException(ResourceLookup.AesFactory.GetString2(12582), result);
                }
            }

            /// <summary>
            /// Fetches through entry 4. Timeout and count go straight to the native method, but
            /// only one object pointer is received back.
            /// </summary>
            public unsafe void Next(int timeout, uint count, out LicenseSource item, out uint returned)
            {
                // Outputs are cleared first, so a fetch that returns nothing leaves item null and
                // returned zero.
                item = null;
                returned = 0u;
                if (_enumPointer == IntPtr.Zero)
                {
                    throw new ArgumentNullException(ResourceLookup.AesFactory.GetString2(12560));
                }
                if (_next == null)
                {
                    IntPtr* vtable = (IntPtr*)_enumPointer.ToPointer();
                    // Entry 4 lies four pointer sizes in, for example 32 bytes on 64-bit.
                    IntPtr function = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
                    _next = Marshal.GetDelegateForFunctionPointer<NativeMethods.NextDelegate>(function);
                }
                IntPtr ppObj;
                int result = _next(_enumPointer, timeout, count, out ppObj, out returned);
                // Only negative results throw. A non-negative code with returned zero means no
                // object came back, and item stays null.
                if (result < 0)
                {
                    throw new COMException(ResourceLookup.AesFactory.GetString2(12666), result);
                }
                // An object is wrapped only when returned is positive, so an empty ppObj is never
                // wrapped; the new LicenseSource takes over the object's reference.
                if (returned > 0)
                {
                    item = new LicenseSource(ppObj);
                }
            }

            /// <summary>
            /// LicenseStore has no finalizer, so callers must call this to release the enumerator
            /// reference.
            /// </summary>
            public void Dispose()
            {
                if (_enumPointer != IntPtr.Zero)
                {
                    Marshal.Release(_enumPointer);
                }
            }
        }

        /// <summary>
        /// Wraps one result object from the enumerator and reads named properties through its
        /// vtable entry 4.
        /// </summary>
        internal class LicenseSource : IDisposable
        {
            private IntPtr _objectPointer;

            private NativeMethods.GetDelegate _get;

            public LicenseSource(IntPtr pointer)
            {
                _objectPointer = IntPtr.Zero;
                _objectPointer = pointer;
                ApplyProxyBlanket(_objectPointer);
            }

            private void ApplyProxyBlanket(IntPtr pointer)
            {
                if (!ServerEndpoint.SecurityInitialized)
                {
                    return;
                }
                if (pointer != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(pointer, 10, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Returns null when the lookup fails, when any exception occurs, or when ToObject does
            /// not convert the value's type.
            /// </summary>
            public unsafe object GetProperty(string name)
            {
                if (_get == null)
                {
                    // The zero-pointer check runs only while the delegate is still unbound.
                    if (_objectPointer == IntPtr.Zero)
                    {
                        throw new ArgumentNullException(ResourceLookup.AesFactory.GetString2(12748));
                    }
                    IntPtr* vtable = (IntPtr*)_objectPointer.ToPointer();
                    IntPtr function = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
                    _get = Marshal.GetDelegateForFunctionPointer<NativeMethods.GetDelegate>(function);
                }
                // The name crosses as a BSTR, which the finally block frees on every path.
                IntPtr nameString = NativeMethods.SysAllocString(name);
                try
                {
                    ComVariant pVal;
                    int pType;
                    int pFlavor;
                    // Flags 0; pVal receives the value in VARIANT layout, which ComVariant then
                    // decodes.
                    int result = _get(_objectPointer, nameString, 0, out pVal, out pType, out pFlavor);
                    if (result < 0)
                    {
                        // This COMException is caught by the catch below, so a failed lookup
                        // reaches the caller as null, like any other error.
                        throw new COMException(ResourceLookup.AesFactory.GetString2(12768) + name + ResourceLookup.AesFactory.GetString2(12816), result);
                    }
                    return pVal.ToObject();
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

            /// <summary>
            /// There is no finalizer, so each LicenseSource must be disposed to release its object
            /// reference.
            /// </summary>
            public void Dispose()
            {
                if (_objectPointer != IntPtr.Zero)
                {
                    Marshal.Release(_objectPointer);
                }
            }
        }

        /// <summary>
        /// Builds a ServerEndpoint from the query string. Every Connect call runs the query again
        /// on the calling thread's services object.
        /// </summary>
        internal class WmiConnector
        {
            private ServerEndpoint _endpoint;

            public WmiConnector(string query)
            {
                _endpoint = new ServerEndpoint(query);
            }

            internal IProviderCollection Connect()
            {
                return _endpoint.ExecuteQuery();
            }
        }

        /// <summary>
        /// Mirrors the VARIANT layout: a 16-bit type tag, three reserved 16-bit words, then the
        /// data area. This lets the Get delegate fill it directly as an out parameter.
        /// </summary>
        internal struct ComVariant
        {
            /// <summary>
            /// Every member overlays offset 0, so the VarType tag alone decides which member is
            /// valid; only RecordInfoPointer sits after the first eight bytes.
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
                /// 0 is false and any non-zero value is true.
                /// </summary>
                [FieldOffset(0)]
                public short BoolValue;

                [FieldOffset(0)]
                public int ErrorValue;

                [FieldOffset(0)]
                public float SingleValue;

                [FieldOffset(0)]
                public double DoubleValue;

                /// <summary>
                /// A 64-bit integer scaled by 10,000.
                /// </summary>
                [FieldOffset(0)]
                public long CurrencyValue;

                /// <summary>
                /// An OLE Automation date held as a double, decoded with DateTime.FromOADate.
                /// </summary>
                [FieldOffset(0)]
                public double DateValue;

                [FieldOffset(0)]
                public IntPtr StringPointer;

                [FieldOffset(0)]
                public IntPtr DispatchPointer;

                [FieldOffset(0)]
                public IntPtr UnknownPointer;

                [FieldOffset(0)]
                public IntPtr ArrayPointer;

                [FieldOffset(0)]
                public IntPtr ByRefPointer;

                [FieldOffset(8)]
                public IntPtr RecordInfoPointer;
            }

            internal VarTypeFlags VarType;

            public ushort Reserved1;

            public ushort Reserved2;

            public ushort Reserved3;

            public VariantData Data;

            /// <summary>
            /// Converts the tagged value to a boxed .NET value. By-reference, array and vector
            /// values, the listed unsupported types, unknown tags and any exception during
            /// conversion all give null.
            /// </summary>
            public object ToObject()
            {
                try
                {
                    if ((VarType & VarTypeFlags.ByRef) == VarTypeFlags.ByRef)
                    {
                        return null;
                    }
                    if ((VarType & VarTypeFlags.Array) == VarTypeFlags.Array)
                    {
                        return null;
                    }
                    if ((VarType & VarTypeFlags.Vector) == VarTypeFlags.Vector)
                    {
                        return null;
                    }
                    // Masking off the three modifier bits leaves the base type; any of them being
                    // set already returned null above, so here the mask leaves the tag unchanged.
                    switch (VarType & ~(VarTypeFlags.Vector | VarTypeFlags.Array | VarTypeFlags.ByRef))
                    {
                    case VarTypeFlags.Empty:
                        return null;
                    case VarTypeFlags.Null:
                        return null;
                    case VarTypeFlags.I1:
                        return Data.SByteValue;
                    case VarTypeFlags.I2:
                        return Data.Int16Value;
                    case VarTypeFlags.I4:
                        return Data.Int32Value;
                    case VarTypeFlags.I8:
                        return Data.Int64Value;
                    case VarTypeFlags.UI1:
                        return Data.ByteValue;
                    case VarTypeFlags.UI2:
                        return Data.UInt16Value;
                    case VarTypeFlags.UI4:
                        return Data.UInt32Value;
                    case VarTypeFlags.UI8:
                        return Data.UInt64Value;
                    // Int and UInt are read from the same four bytes as I4 and UI4.
                    case VarTypeFlags.Int:
                        return Data.Int32Value;
                    case VarTypeFlags.UInt:
                        return Data.UInt32Value;
                    case VarTypeFlags.R4:
                        return Data.SingleValue;
                    case VarTypeFlags.R8:
                        return Data.DoubleValue;
                    // Example: a BoolValue of -1 gives true, and 0 gives false.
                    case VarTypeFlags.Bool:
                        return Data.BoolValue != 0;
                    case VarTypeFlags.BStr:
                        return Marshal.PtrToStringBSTR(Data.StringPointer);
                    case VarTypeFlags.LpStr:
                        return Marshal.PtrToStringAnsi(Data.StringPointer);
                    case VarTypeFlags.LpWStr:
                        return Marshal.PtrToStringUni(Data.StringPointer);
                    case VarTypeFlags.Date:
                        return DateTime.FromOADate(Data.DateValue);
                    // Example: a CurrencyValue of 12345 gives 1.2345m, the integer divided by
                    // 10,000.
                    case VarTypeFlags.Currency:
                        return decimal.FromOACurrency(Data.CurrencyValue);
                    case VarTypeFlags.Error:
                        return Data.ErrorValue;
                    // Interface pointers become runtime callable wrappers; a zero pointer gives
                    // null rather than an exception.
                    case VarTypeFlags.Unknown:
                        if (Data.UnknownPointer != IntPtr.Zero)
                        {
                            return Marshal.GetObjectForIUnknown(Data.UnknownPointer);
                        }
                        return null;
                    case VarTypeFlags.Dispatch:
                        if (Data.DispatchPointer != IntPtr.Zero)
                        {
                            return Marshal.GetObjectForIUnknown(Data.DispatchPointer);
                        }
                        return null;
                    case VarTypeFlags.HResult:
                        return Data.ErrorValue;
                    // These types are recognised but not converted, and they yield null just as an
                    // unknown tag does.
                    case VarTypeFlags.Decimal:
                    case VarTypeFlags.Ptr:
                    case VarTypeFlags.SafeArray:
                    case VarTypeFlags.CArray:
                    case VarTypeFlags.UserDefined:
                    case VarTypeFlags.Record:
                    case VarTypeFlags.FileTime:
                    case VarTypeFlags.Blob:
                    case VarTypeFlags.Stream:
                    case VarTypeFlags.Storage:
                    case VarTypeFlags.StreamedObject:
                    case VarTypeFlags.StoredObject:
                    case VarTypeFlags.BlobObject:
                    case VarTypeFlags.ClipboardFormat:
                    case VarTypeFlags.ClsId:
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
        /// Holds one property value and presents null to callers as an empty string or as false.
        /// </summary>
        internal class LicenseEntry
        {
            private object _value;

            public LicenseEntry(object value)
            {
                _value = value;
            }

            /// <summary>
            /// Null is reported as string.Empty, so callers reading through GetValue never see
            /// null.
            /// </summary>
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
            /// A null entry or value gives false; otherwise Convert.ToBoolean decides. For example,
            /// 0 gives false, 1 gives true and "True" gives true, while a string it cannot parse
            /// throws FormatException.
            /// </summary>
            public static explicit operator bool(LicenseEntry entry)
            {
                if (entry == null || entry._value == null)
                {
                    return false;
                }
                return Convert.ToBoolean(entry.GetValue());
            }

            /// <summary>
            /// Null becomes an empty string; any other value uses its own ToString.
            /// </summary>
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
        /// Holds the class and interface identifiers passed to CoCreateInstance, parsed from
        /// resource strings in the static constructor.
        /// </summary>
        internal static class WbemGuids
        {
            internal static Guid ClassId;

            internal static Guid InterfaceId;

            internal static Guid SecondaryInterfaceId;

            /// <summary>
            /// A string that is not a valid GUID makes the Guid constructor throw, which surfaces
            /// as a TypeInitializationException on first use of the type.
            /// </summary>
            static WbemGuids()
            {
                ClassId = new Guid(ResourceLookup.AesFactory.GetString2(12836));
                InterfaceId = new Guid(ResourceLookup.AesFactory.GetString2(12912));
                SecondaryInterfaceId = new Guid(ResourceLookup.AesFactory.GetString2(12988));
            }
        }

        /// <summary>
        /// Collects the P/Invoke declarations, the proxy security constants and the vtable slot
        /// indexes used above; the delegates give the methods read from those slots a StdCall
        /// signature.
        /// </summary>
        private class NativeMethods
        {
            internal const uint AuthnWinNt = 10u;

            internal const uint AuthzNone = 0u;

            internal const uint AuthnLevelNone = 1u;

            internal const uint AuthnLevelCall = 3u;

            internal const uint ImpersonationLevel = 3u;

            internal const uint CapabilitiesNone = 0u;

            /// <summary>
            /// 2147549465 minus 2^32 is -2147417831, the signed value that ServerEndpoint's static
            /// constructor compares against.
            /// </summary>
            internal const uint TooLateError = 2147549465u;

            /// <summary>
            /// Slot numbers count pointers from the start of the vtable and match the literals used
            /// in CreateServices, ExecQuery, Next, Reset2 and GetProperty.
            /// </summary>
            internal const int ConnectServerSlot = 3;

            internal const int ExecQuerySlot = 20;

            internal const int NextSlot = 4;

            internal const int GetSlot = 4;

            internal const int ResetSlot = 3;

            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity2(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);

            [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
            internal static extern int CoCreateInstance(in Guid rclsid, IntPtr p1, ClassContext p2, in Guid riid, out IntPtr p4);

            [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
            internal static extern IntPtr SysAllocString(string p0);

            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(IntPtr p0);

            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(IntPtr p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6, uint p7);

            /// <summary>
            /// Each delegate takes the interface pointer itself as its first argument, as COM
            /// methods expect.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int NextDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj, out uint returned);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ResetDelegate(IntPtr pThis);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(IntPtr pThis, IntPtr networkResource, IntPtr user, IntPtr password, IntPtr locale, int securityFlags, IntPtr strAuthority, IntPtr pCtx, out IntPtr ppNamespace);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags, IntPtr pCtx, out IntPtr ppEnum);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetDelegate(IntPtr pThis, IntPtr wszName, int lFlags, out ComVariant pVal, out int pType, out int pFlavor);
        }

        internal partial class ServerEndpoint
        {
            /// <summary>
            /// ThreadStatic gives each thread its own services object, so a thread connects once
            /// and its later queries reuse that connection.
            /// </summary>
            [ThreadStatic]
            private static WmiServices _services;

            /// <summary>
            /// ApplyProxyBlanket and ConnectServices read this flag; proxy security is set only
            /// while it is true.
            /// </summary>
            internal static bool SecurityInitialized;

            private string _queryTemplate;

            private string _replacement;

            private string _filter;

            /// <summary>
            /// Runs process-wide COM security setup before any ServerEndpoint use, with default
            /// authentication services (-1), default authentication level and impersonation level
            /// 3.
            /// </summary>
            static ServerEndpoint()
            {
                try
                {
                    int result = NativeMethods.CoInitializeSecurity2(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero);
                    // The flag ends up true whenever the call returns, whatever its result,
                    // including the already-initialized code tested here; it stays false only if
                    // the call throws.
                    if (result == -2147417831)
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
            /// Returns the thread's cached services object or creates one. A failure returns null
            /// and is not cached, so the next call on that thread tries again.
            /// </summary>
            private static WmiServices ConnectServices()
            {
                WmiServices services = _services;
                if (services != null)
                {
                    return services;
                }
                IntPtr locator;
                // Activates an in-process or local server; a non-zero result or a zero pointer
                // ends the attempt with null.
                int result = NativeMethods.CoCreateInstance(in WbemGuids.ClassId, IntPtr.Zero, ClassContext.InprocServer | ClassContext.LocalServer, in WbemGuids.InterfaceId, out locator);
                if (result != 0 || locator == IntPtr.Zero)
                {
                    return null;
                }
                if (SecurityInitialized)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(locator, 10, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
                // CreateServices consumes the locator reference on every path, so it is not
                // released here.
                services = CreateServices(locator);
                _services = services;
                return services;
            }

            /// <summary>
            /// Builds the query text and runs it on the thread's services object, returning an
            /// empty LicenseEnumerable when no connection can be made.
            /// </summary>
            public IProviderCollection ExecuteQuery()
            {
                WmiServices services = ConnectServices();
                if (services == null)
                {
                    return new LicenseEnumerable();
                }
                // The placeholder is replaced only when a replacement is set, and the filter is
                // appended after a separator only when one is present; with both empty, the
                // template runs unchanged.
                string text = _queryTemplate;
                if (!string.IsNullOrEmpty(_replacement))
                {
                    text = text.Replace(ResourceLookup.AesFactory.GetString2(2936), _replacement);
                }
                if (!string.IsNullOrEmpty(_filter))
                {
                    text = text + ResourceLookup.AesFactory.GetString2(2046) + _filter;
                }
                // The store is handed to the returned enumerable as its Enumerator.
                LicenseStore store = services.ExecQuery(ResourceLookup.AesFactory.GetString2(13064), text);
                return new LicenseEnumerable
                {
                    Enumerator = store
                };
            }

            /// <summary>
            /// Calls the locator's connect method from vtable entry 3 with a resource string and no
            /// credentials, locale, authority or context, then wraps the returned pointer in a
            /// WmiServices.
            /// </summary>
            internal unsafe static WmiServices CreateServices(IntPtr locator)
            {
                try
                {
                    IntPtr* vtable = (IntPtr*)locator.ToPointer();
                    NativeMethods.ConnectServerDelegate connectServer = Marshal.GetDelegateForFunctionPointer<NativeMethods.ConnectServerDelegate>(Marshal.ReadIntPtr(*vtable, sizeof(IntPtr) * 3));
                    IntPtr resource = NativeMethods.SysAllocString(ResourceLookup.AesFactory.GetString2(13074));
                    IntPtr user = IntPtr.Zero;
                    IntPtr password = IntPtr.Zero;
                    IntPtr locale = IntPtr.Zero;
                    IntPtr authority = IntPtr.Zero;
                    // Security flags 0; ppNamespace receives a new reference, which the
                    // WmiServices takes over.
                    int result = connectServer(locator, resource, user, password, locale, 0, authority, IntPtr.Zero, out var ppNamespace);
                    NativeMethods.SysFreeString(resource);
                    // A negative result or a zero pointer gives null, as does any exception in the
                    // try block.
                    if (result < 0 || ppNamespace == IntPtr.Zero)
                    {
                        return null;
                    }
                    return new WmiServices(ppNamespace);
                }
                catch
                {
                    return null;
                }
                finally
                {
                    // The locator is released on every path, success included, because only the
                    // connected services pointer is kept.
                    if (locator != IntPtr.Zero)
                    {
                        Marshal.Release(locator);
                    }
                }
            }
        }
    }
}
