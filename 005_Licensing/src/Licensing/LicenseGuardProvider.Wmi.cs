/*
 * Runs queries against a COM query service by calling interface methods through raw vtable
 * pointers instead of interop interfaces. A static constructor sets process-wide COM security, and
 * GetServices then obtains a ComPointer that is cached per thread. WmiQuery.Execute builds the
 * query text and runs it through ComPointer.ExecQuery, which returns an IRecordSource enumerator.
 * That enumerator yields IValueSource objects, and their GetPropertyValue decodes a WmiVariant
 * into a boxed managed value that ConfigValue can present as a string or bool. Each wrapper reads
 * its method from a fixed vtable slot, caches the delegate, and applies the same proxy blanket
 * when _HelperBridge is set.
 */
namespace Licensing
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    internal partial class LicenseGuardProvider : LicenseProvider
    {
        internal partial class ActivationOptions
        {
            /// <summary>
            /// Parses a fixed-width digit string: characters 0-3 are the year, 4-5 the month, 6-7
            /// the day and, optionally, 8-9 the hour and 10-11 the minute; seconds are always 0.
            /// Non-digit text makes Convert.ToInt32 throw FormatException.
            /// </summary>
            internal DateTime ToDateTime(string value)
            {
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                // Default hour and minute text, used when only the date part is present;
                // Convert.ToInt32 below must be able to parse it.
                string hour = StringSupport.StringLookup.KqT1ttjTA(5206);
                string minute = StringSupport.StringLookup.KqT1ttjTA(712);
                // Any length above 8 switches to reading hour and minute, so the value must then
                // have at least 12 characters; a value of 9 to 11 characters, or one shorter than
                // 8, makes Substring throw ArgumentOutOfRangeException.
                if (value.Length > 8)
                {
                    hour = value.Substring(8, 2);
                    minute = value.Substring(10, 2);
                }
                // A value ending in this suffix is taken as UTC and converted to local time;
                // otherwise the result has DateTimeKind.Unspecified and is returned as read.
                if (value.EndsWith(StringSupport.StringLookup.KqT1ttjTA(5212)))
                {
                    // Kind is set to Utc before ToLocalTime so the conversion shifts by the local
                    // offset; for example 10:30 UTC on a machine at UTC+2 comes back as 12:30
                    // local.
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
            }
        }

        /// <summary>
        /// P/Invoke signatures for COM setup and BSTR handling, plus delegate types matching the
        /// interface methods that the wrappers below call by vtable index.
        /// </summary>
        private class NativeMethods
        {
            /// <summary>
            /// Values passed to CoSetProxyBlanket by every wrapper: Windows NT authentication (10),
            /// no authorization service (0), call-level authentication (3) and impersonation (3).
            /// </summary>
            internal const uint AuthnWinNt = 10u;

            internal const uint AuthzNone = 0u;

            internal const uint AuthnLevelNone = 1u;

            internal const uint AuthnLevelCall = 3u;

            internal const uint ImpLevelImpersonate = 3u;

            internal const uint CapabilitiesNone = 0u;

            /// <summary>
            /// The HRESULT that CoInitializeSecurity returns when security was already set in the
            /// process; as an int it is 2147549465 - 4294967296 = -2147417831, the literal that
            /// WmiQuery's static constructor compares against.
            /// </summary>
            internal const uint RpcErrorTooLate = 2147549465u;

            internal const int DefaultImpersonationLevel = 3;

            /// <summary>
            /// Zero-based vtable indexes. The wrappers below read slot 20 for the query, 4 for
            /// Next, 3 for Reset and 4 for the property getter, each as a literal multiplied by
            /// IntPtr.Size.
            /// </summary>
            internal const int ExecQuerySlot = 20;

            internal const int NextSlot = 4;

            internal const int GetSlot = 4;

            internal const int ResetSlot = 3;

            /// <summary>
            /// Sets process-wide COM security; COM accepts this once per process, and later calls
            /// return the RpcErrorTooLate code.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity(nint pSecDesc, int cAuthSvc, nint asAuthSvc, nint pReserved1, int dwAuthnLevel, int dwImpLevel, nint pAuthList, int dwCapabilities, nint pReserved3);

            /// <summary>
            /// Creates a COM object of class rclsid and returns its riid interface in ppv; the
            /// caller owns one reference to that pointer.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
            internal static extern int CoCreateInstance(in Guid rclsid, nint pUnkOuter, LicenseGuardProvider.ClassContext dwClsContext, in Guid riid, out nint ppv);

            /// <summary>
            /// Allocates a BSTR copy of a managed string; each one must be released with
            /// SysFreeString.
            /// </summary>
            [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
            internal static extern nint SysAllocString(string value);

            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(nint bstr);

            /// <summary>
            /// Sets the authentication used for calls made through a proxy; it is applied to each
            /// interface pointer these wrappers receive when _HelperBridge is true.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(nint pProxy, uint dwAuthnSvc, uint dwAuthzSvc, nint pServerPrincName, uint dwAuthnLevel, uint dwImpLevel, nint pAuthInfo, uint dwCapabilities);

            /// <summary>
            /// Signatures for native interface methods called through function pointers read from a
            /// vtable; the first argument is the interface pointer itself, and the int result is an
            /// HRESULT where negative means failure.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int EnumNextDelegate(nint pThis, int timeout, uint count, out nint ppObj, out uint returned);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ResetDelegate(nint pThis);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ComInvokeDelegate(nint pThis, nint networkResource, nint user, nint password, nint locale, int securityFlags, nint strAuthority, nint pCtx, out nint ppNamespace);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(nint pThis, nint queryLanguage, nint query, int lFlags, nint pCtx, out nint ppEnum);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetPropertyDelegate(nint pThis, nint wszName, int lFlags, out LicenseGuardProvider.WmiVariant pVal, out int pType, out int pFlavor);
        }

        /// <summary>
        /// Owns one reference to the services interface pointer and runs queries on it; the
        /// reference is released by Dispose or, if Dispose is never called, by the finalizer.
        /// </summary>
        internal class ComPointer : IDisposable
        {
            private nint _pointer;

            /// <summary>
            /// Cached on the first ExecQuery so the vtable is read only once per wrapper.
            /// </summary>
            private LicenseGuardProvider.NativeMethods.ExecQueryDelegate _execQuery;

            private bool _disposed;

            public ComPointer(nint pointer)
            {
                _pointer = IntPtr.Zero;
                _pointer = pointer;
                // Proxy security is applied as soon as the pointer is wrapped, before any method
                // is called through it.
                ConfigureProxySecurity(_pointer);
            }

            /// <summary>
            /// Applies the blanket only when the static setup set _HelperBridge. A zero pointer is
            /// skipped, the HRESULT is ignored and any exception is swallowed, so construction
            /// never fails because of this step.
            /// </summary>
            private void ConfigureProxySecurity(nint proxy)
            {
                if (!LicenseGuardProvider.WmiQuery._HelperBridge)
                {
                    return;
                }
                if (proxy != IntPtr.Zero)
                {
                    try
                    {
                        LicenseGuardProvider.NativeMethods.CoSetProxyBlanket(proxy, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Runs a query and wraps the returned enumerator. The function pointer is found by
            /// dereferencing the object to reach its vtable and reading entry 20; in a 64-bit
            /// process that is byte offset 8 * 20 = 160. Both strings are passed as BSTRs, and a
            /// negative HRESULT becomes a COMException that carries the code.
            /// </summary>
            public unsafe LicenseGuardProvider.IRecordSource ExecQuery(string queryLanguage, string query)
            {
                if (_execQuery == null)
                {
                    nint* vtable = (nint*)_pointer.ToPointer();
                    nint function = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 20);
                    _execQuery = Marshal.GetDelegateForFunctionPointer<LicenseGuardProvider.NativeMethods.ExecQueryDelegate>(function);
                }
                nint languageString = LicenseGuardProvider.NativeMethods.SysAllocString(queryLanguage);
                nint queryString = LicenseGuardProvider.NativeMethods.SysAllocString(query);
                // Flags are 0 and the context is null; the enumerator pointer is used only when
                // the result is not negative.
                int result = _execQuery(_pointer, languageString, queryString, 0, IntPtr.Zero, out nint enumerator);
                if (result < 0)
                {
                    throw new COMException(StringSupport.StringLookup.KqT1ttjTA(10306), result);
                }
                LicenseGuardProvider.NativeMethods.SysFreeString(languageString);
                LicenseGuardProvider.NativeMethods.SysFreeString(queryString);
                // The new IRecordSource takes over the enumerator reference returned by the call.
                return new LicenseGuardProvider.IRecordSource(enumerator);
            }

            /// <summary>
            /// Releases the reference when the object is collected without Dispose having been
            /// called.
            /// </summary>
            ~ComPointer()
            {
                ReleasePointer(disposing: false);
            }

            public void Dispose()
            {
                ReleasePointer(disposing: true);
                // The reference is already released, so the finalizer has nothing left to do.
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Shared by Dispose and the finalizer. The _disposed flag turns a second call into a
            /// no-op, so the reference is released at most once, and the pointer is zeroed after
            /// release.
            /// </summary>
            private void ReleasePointer(bool disposing)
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
        /// Wraps an enumerator pointer. Reset2 rewinds it, and Next pulls objects from it and wraps
        /// each one as an IValueSource.
        /// </summary>
        internal class IRecordSource : IDisposable
        {
            private nint _pointer;

            private LicenseGuardProvider.NativeMethods.ResetDelegate _reset;

            private LicenseGuardProvider.NativeMethods.EnumNextDelegate _next;

            public IRecordSource(nint pointer)
            {
                _pointer = IntPtr.Zero;
                _pointer = pointer;
                ConfigureProxySecurity(_pointer);
            }

            private void ConfigureProxySecurity(nint proxy)
            {
                if (!LicenseGuardProvider.WmiQuery._HelperBridge)
                {
                    return;
                }
                if (proxy != IntPtr.Zero)
                {
                    try
                    {
                        LicenseGuardProvider.NativeMethods.CoSetProxyBlanket(proxy, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Calls the method at vtable slot 3 to rewind the enumerator; it throws
            /// ArgumentNullException when there is no pointer and COMException on a negative
            /// HRESULT.
            /// </summary>
            public unsafe void Reset2()
            {
                if (_pointer == IntPtr.Zero)
                {
                    throw new ArgumentNullException(StringSupport.StringLookup.KqT1ttjTA(10342));
                }
                if (_reset == null)
                {
                    nint* vtable = (nint*)_pointer.ToPointer();
                    nint function = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 3);
                    _reset = Marshal.GetDelegateForFunctionPointer<LicenseGuardProvider.NativeMethods.ResetDelegate>(function);
                }
                int result = _reset(_pointer);
                if (result < 0)
                {
                    throw new COMException(StringSupport.StringLookup.KqT1ttjTA(10364), result);
                }
            }

            /// <summary>
            /// Fetches through vtable slot 4, passing the given timeout and count. Both outputs
            /// start as null and 0, and item is created only when returned is above zero, so a
            /// caller can loop until item comes back null.
            /// </summary>
            public unsafe void Next(int timeout, uint count, out LicenseGuardProvider.IValueSource item, out uint returned)
            {
                item = null;
                returned = 0u;
                if (_pointer == IntPtr.Zero)
                {
                    throw new ArgumentNullException(StringSupport.StringLookup.KqT1ttjTA(10342));
                }
                if (_next == null)
                {
                    nint* vtable = (nint*)_pointer.ToPointer();
                    nint function = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
                    _next = Marshal.GetDelegateForFunctionPointer<LicenseGuardProvider.NativeMethods.EnumNextDelegate>(function);
                }
                // A result that is not negative but returns 0 objects raises no exception; item
                // then stays null.
                int result = _next(_pointer, timeout, count, out nint objectPointer, out returned);
                if (result < 0)
                {
                    throw new COMException(StringSupport.StringLookup.KqT1ttjTA(10448), result);
                }
                if (returned > 0)
                {
                    item = new LicenseGuardProvider.IValueSource(objectPointer);
                }
            }

            /// <summary>
            /// Releases the enumerator reference held by this wrapper.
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
        /// Wraps one object returned by the enumerator and reads named properties from it.
        /// </summary>
        internal class IValueSource : IDisposable
        {
            private nint _pointer;

            private LicenseGuardProvider.NativeMethods.GetPropertyDelegate _getProperty;

            public IValueSource(nint pointer)
            {
                _pointer = IntPtr.Zero;
                _pointer = pointer;
                ConfigureProxySecurity(_pointer);
            }

            private void ConfigureProxySecurity(nint proxy)
            {
                if (!LicenseGuardProvider.WmiQuery._HelperBridge)
                {
                    return;
                }
                if (proxy != IntPtr.Zero)
                {
                    try
                    {
                        LicenseGuardProvider.NativeMethods.CoSetProxyBlanket(proxy, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Reads a named property through vtable slot 4 and converts it with
            /// WmiVariant.ToObject. The zero-pointer check runs only when the delegate is first
            /// built, and it sits outside the try, so that ArgumentNullException reaches the
            /// caller. Failures inside the try, including the COMException raised for a negative
            /// HRESULT, are caught and return null.
            /// </summary>
            public unsafe object GetPropertyValue(string name)
            {
                if (_getProperty == null)
                {
                    if (_pointer == IntPtr.Zero)
                    {
                        throw new ArgumentNullException(StringSupport.StringLookup.KqT1ttjTA(10530));
                    }
                    nint* vtable = (nint*)_pointer.ToPointer();
                    nint function = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
                    _getProperty = Marshal.GetDelegateForFunctionPointer<LicenseGuardProvider.NativeMethods.GetPropertyDelegate>(function);
                }
                // The BSTR is allocated before the try so that finally always frees it, on both
                // the success and the failure path.
                nint nameString = LicenseGuardProvider.NativeMethods.SysAllocString(name);
                try
                {
                    LicenseGuardProvider.WmiVariant value;
                    int flavor;
                    int type;
                    // Type and flavor are received, but the value is decoded only from the
                    // variant's own VarType.
                    int result = _getProperty(_pointer, nameString, 0, out value, out type, out flavor);
                    if (result < 0)
                    {
                        throw new COMException(StringSupport.StringLookup.KqT1ttjTA(10550) + name + StringSupport.StringLookup.KqT1ttjTA(10598), result);
                    }
                    return value.ToObject();
                }
                catch
                {
                    return null;
                }
                finally
                {
                    LicenseGuardProvider.NativeMethods.SysFreeString(nameString);
                }
            }

            /// <summary>
            /// Releases the object reference held by this wrapper.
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
        /// Creates a WmiQuery from a query string and forwards Execute to it.
        /// </summary>
        internal class WmiQueryRunner
        {
            private LicenseGuardProvider.WmiQuery _query;

            public WmiQueryRunner(string query)
            {
                _query = new LicenseGuardProvider.WmiQuery(query);
            }

            internal LicenseGuardProvider.IItemCollection Execute()
            {
                return _query.Execute();
            }
        }

        /// <summary>
        /// Managed mirror of a native VARIANT: a type tag, three reserved 16-bit fields, then the
        /// payload union whose meaning depends on VarType.
        /// </summary>
        internal struct WmiVariant
        {
            internal LicenseGuardProvider.VariantType VarType;

            public ushort Reserved1;

            public ushort Reserved2;

            public ushort Reserved3;

            public VariantData Data;

            /// <summary>
            /// Converts the payload to a boxed managed value chosen by VarType. By-reference, array
            /// and vector variants are not followed and give null, as do empty, null and the types
            /// grouped at the end of the switch; any exception during conversion also gives null.
            /// </summary>
            public object ToObject()
            {
                try
                {
                    if ((VarType & LicenseGuardProvider.VariantType.ByRef) == LicenseGuardProvider.VariantType.ByRef)
                    {
                        return null;
                    }
                    if ((VarType & LicenseGuardProvider.VariantType.Array) == LicenseGuardProvider.VariantType.Array)
                    {
                        return null;
                    }
                    if ((VarType & LicenseGuardProvider.VariantType.Vector) == LicenseGuardProvider.VariantType.Vector)
                    {
                        return null;
                    }
                    // The modifier bits are masked off, so only the base type selects the case.
                    switch (VarType & ~(LicenseGuardProvider.VariantType.ByRef | LicenseGuardProvider.VariantType.Array | LicenseGuardProvider.VariantType.Vector))
                    {
                        case LicenseGuardProvider.VariantType.Empty:
                            return null;
                        case LicenseGuardProvider.VariantType.Null:
                            return null;
                        case LicenseGuardProvider.VariantType.SByte:
                            return Data.SByteValue;
                        case LicenseGuardProvider.VariantType.Int16:
                            return Data.Int16Value;
                        case LicenseGuardProvider.VariantType.Int32:
                            return Data.Int32Value;
                        case LicenseGuardProvider.VariantType.Int64:
                            return Data.Int64Value;
                        case LicenseGuardProvider.VariantType.Byte:
                            return Data.ByteValue;
                        case LicenseGuardProvider.VariantType.UInt16:
                            return Data.UInt16Value;
                        case LicenseGuardProvider.VariantType.UInt32:
                            return Data.UInt32Value;
                        case LicenseGuardProvider.VariantType.UInt64:
                            return Data.UInt64Value;
                        // Int and UInt read the same 4 bytes as Int32 and UInt32.
                        case LicenseGuardProvider.VariantType.Int:
                            return Data.Int32Value;
                        case LicenseGuardProvider.VariantType.UInt:
                            return Data.UInt32Value;
                        case LicenseGuardProvider.VariantType.Single:
                            return Data.SingleValue;
                        case LicenseGuardProvider.VariantType.Double:
                            return Data.DoubleValue;
                        // Any nonzero 16-bit value counts as true, so both 1 and -1 convert to
                        // true.
                        case LicenseGuardProvider.VariantType.Bool:
                            return Data.BoolValue != 0;
                        case LicenseGuardProvider.VariantType.BStr:
                            // String payloads hold a pointer that is read as BSTR, ANSI or UTF-16
                            // text, depending on the type.
                            return Marshal.PtrToStringBSTR(Data.StringPointer);
                        case LicenseGuardProvider.VariantType.LpStr:
                            return Marshal.PtrToStringAnsi(Data.StringPointer);
                        case LicenseGuardProvider.VariantType.LpWStr:
                            return Marshal.PtrToStringUni(Data.StringPointer);
                        case LicenseGuardProvider.VariantType.Date:
                            // Dates are OLE Automation doubles: the whole part counts days from
                            // the OLE base date and the fraction is the time of day, so x.5 is
                            // noon of day x.
                            return DateTime.FromOADate(Data.DateValue);
                        case LicenseGuardProvider.VariantType.Currency:
                            // Currency is a 64-bit integer scaled by 10,000, so a CurrencyValue of
                            // 15000 becomes 1.5m.
                            return decimal.FromOACurrency(Data.CurrencyValue);
                        case LicenseGuardProvider.VariantType.Error:
                            return Data.ErrorValue;
                        case LicenseGuardProvider.VariantType.Unknown:
                            // Interface pointers become runtime callable wrappers; a zero pointer
                            // gives null.
                            if (Data.UnknownPointer != IntPtr.Zero)
                            {
                                return Marshal.GetObjectForIUnknown(Data.UnknownPointer);
                            }
                            return null;
                        case LicenseGuardProvider.VariantType.Dispatch:
                            if (Data.DispatchPointer != IntPtr.Zero)
                            {
                                return Marshal.GetObjectForIUnknown(Data.DispatchPointer);
                            }
                            return null;
                        // HResult reads the same 4-byte field as Error.
                        case LicenseGuardProvider.VariantType.HResult:
                            return Data.ErrorValue;
                        case LicenseGuardProvider.VariantType.Decimal:
                        case LicenseGuardProvider.VariantType.Pointer:
                        case LicenseGuardProvider.VariantType.SafeArray:
                        case LicenseGuardProvider.VariantType.CArray:
                        case LicenseGuardProvider.VariantType.UserDefined:
                        case LicenseGuardProvider.VariantType.Record:
                        case LicenseGuardProvider.VariantType.FileTime:
                        case LicenseGuardProvider.VariantType.Blob:
                        case LicenseGuardProvider.VariantType.Stream:
                        case LicenseGuardProvider.VariantType.Storage:
                        case LicenseGuardProvider.VariantType.StreamedObject:
                        case LicenseGuardProvider.VariantType.StoredObject:
                        case LicenseGuardProvider.VariantType.BlobObject:
                        case LicenseGuardProvider.VariantType.ClipFormat:
                        case LicenseGuardProvider.VariantType.ClassId:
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
            /// Explicit layout places every payload view at offset 0, so one set of bytes can be
            /// read as whichever type VarType names; only RecordInfoPointer lies after them, at
            /// offset 8, next to RecordPointer.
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
                public nint RecordPointer;

                [FieldOffset(8)]
                public nint RecordInfoPointer;
            }
        }

        /// <summary>
        /// Holds one property value and presents null as an empty string or as false.
        /// </summary>
        internal class ConfigValue
        {
            private object _value;

            public ConfigValue(object value)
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
            /// A null wrapper or a null value gives false; anything else goes through
            /// Convert.ToBoolean. For example, 0 gives false, 1 gives true, the strings True and
            /// False parse without regard to case, and any other string throws FormatException.
            /// </summary>
            public static explicit operator bool(LicenseGuardProvider.ConfigValue value)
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
        /// GUIDs parsed once from looked-up strings; GetServices uses containerBridge as the class
        /// ID and _OrderBridge as the interface ID. A malformed string makes new Guid throw, which
        /// surfaces as a TypeInitializationException the first time this class is used.
        /// </summary>
        internal static class WbemGuids
        {
            internal static Guid containerBridge;

            internal static Guid _OrderBridge;

            internal static Guid m_PolicyBridge;

            static WbemGuids()
            {
                containerBridge = new Guid(StringSupport.StringLookup.KqT1ttjTA(10618));
                _OrderBridge = new Guid(StringSupport.StringLookup.KqT1ttjTA(10694));
                m_PolicyBridge = new Guid(StringSupport.StringLookup.KqT1ttjTA(10770));
            }
        }

        internal partial class WmiQuery
        {
            /// <summary>
            /// Thread-static, so each thread builds and caches its own services wrapper through
            /// GetServices.
            /// </summary>
            [ThreadStatic]
            private static LicenseGuardProvider.ComPointer m_EventBridge;

            /// <summary>
            /// Set by the static constructor; each wrapper reads it to decide whether to call
            /// CoSetProxyBlanket on its pointer.
            /// </summary>
            internal static bool _HelperBridge;

            /// <summary>
            /// Base query text; Execute may replace a placeholder in it with _WatcherBridge and
            /// append m_StatusBridge.
            /// </summary>
            private string filterBridge;

            private string _WatcherBridge;

            private string m_StatusBridge;

            /// <summary>
            /// Calls CoInitializeSecurity with COM choosing the authentication services (-1),
            /// authentication level 0 and impersonation level 3. _HelperBridge ends true whenever
            /// the call returns, including the already-initialized case; it stays false only if the
            /// P/Invoke itself throws, which the empty catch absorbs.
            /// </summary>
            static WmiQuery()
            {
                try
                {
                    int result = LicenseGuardProvider.NativeMethods.CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero);
                    if (result == -2147417831)
                    {
                        _HelperBridge = true;
                    }
                    _HelperBridge = true;
                }
                catch
                {
                }
            }

            /// <summary>
            /// Returns this thread's cached wrapper, or creates the object with CoCreateInstance as
            /// an in-process or local server. A nonzero HRESULT or a zero pointer returns null
            /// without caching, so the next call tries again. The new pointer gets the proxy
            /// blanket before WrapComPointer turns it into the cached ComPointer.
            /// </summary>
            private static LicenseGuardProvider.ComPointer GetServices()
            {
                LicenseGuardProvider.ComPointer result = m_EventBridge;
                if (result != null)
                {
                    return result;
                }
                if (LicenseGuardProvider.NativeMethods.CoCreateInstance(in LicenseGuardProvider.WbemGuids.containerBridge, IntPtr.Zero, LicenseGuardProvider.ClassContext.InprocServer | LicenseGuardProvider.ClassContext.LocalServer, in LicenseGuardProvider.WbemGuids._OrderBridge, out nint locator) != 0 || locator == IntPtr.Zero)
                {
                    return null;
                }
                if (_HelperBridge)
                {
                    try
                    {
                        LicenseGuardProvider.NativeMethods.CoSetProxyBlanket(locator, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
                result = WrapComPointer(locator);
                m_EventBridge = result;
                return result;
            }

            /// <summary>
            /// Builds the final query and runs it. With no services object it returns a new
            /// ItemSequence without a record source instead of throwing. A non-empty _WatcherBridge
            /// replaces each occurrence of a looked-up placeholder in filterBridge, and a non-empty
            /// m_StatusBridge is appended after a looked-up separator. The query then runs under a
            /// looked-up language name, and the enumerator is stored in mockBridge.
            /// </summary>
            public LicenseGuardProvider.IItemCollection Execute()
            {
                LicenseGuardProvider.ComPointer services = GetServices();
                if (services == null)
                {
                    return new LicenseGuardProvider.ItemSequence();
                }
                string query = filterBridge;
                if (!string.IsNullOrEmpty(_WatcherBridge))
                {
                    query = query.Replace(StringSupport.StringLookup.KqT1ttjTA(744), _WatcherBridge);
                }
                if (!string.IsNullOrEmpty(m_StatusBridge))
                {
                    query = query + StringSupport.StringLookup.KqT1ttjTA(10846) + m_StatusBridge;
                }
                LicenseGuardProvider.IRecordSource records = services.ExecQuery(StringSupport.StringLookup.KqT1ttjTA(10852), query);
                return new LicenseGuardProvider.ItemSequence
                {
                    mockBridge = records
                };
            }
        }
    }
}
