/*
 * Reads values through COM by fetching each method's function pointer from the object's vtable and
 * calling it through a delegate. WmiQuery's static constructor calls CoInitializeSecurity.
 * GetServices caches one services object per thread. ExecuteQuery builds a query string and passes
 * it to NativeObject.ExecQuery, which returns a SourceList enumerator; SourceList.Next yields
 * ConfigurationSource objects whose GetProperty converts values through ComVariant.ToObject. Each
 * wrapper applies the same proxy blanket when SecurityInitialized is set and owns one COM
 * reference that its Dispose releases, while ParseDate, ConfigValue and WmiGuids handle date
 * strings, loose values and the class and interface ids.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;
using System;

namespace Licensing2
{

    internal partial class LicenseKeyProvider : LicenseProvider
    {

        internal partial class LicenseSettings
        {

            /// <summary>
            /// Reads a fixed-width date: characters 0–3 are the year, 4–5 the month and 6–7 the
            /// day, with hour at 8–9 and minute at 10–11 when the string is longer than eight
            /// characters; seconds are always zero. For example "202403071530" gives 7 March 2024
            /// 15:30. A string shorter than eight characters, or longer than eight but shorter than
            /// twelve, makes Substring throw ArgumentOutOfRangeException. Non-numeric fields make
            /// Convert.ToInt32 throw, and out-of-range fields such as month 13 make the DateTime
            /// constructor throw.
            /// </summary>
            internal DateTime ParseDate(string l)
            {
                string p = l.Substring(0, 4);
                string u = l.Substring(4, 2);
                string @as = l.Substring(6, 2);
                // Default hour and minute come from encoded policy strings and apply only to an
                // eight-character input; they are parsed by Convert.ToInt32 like the other fields.
                string by = Licensing.LicenseGuard.DecryptPolicyString(8322);
                string @do = Licensing.LicenseGuard.DecryptPolicyString(3802);
                if (l.Length > 8) {
                    by = l.Substring(8, 2);
                    @do = l.Substring(10, 2);
                }
                // A string ending in a particular encoded marker is taken as UTC and converted to
                // the machine's local time; any other string yields a DateTime of unspecified kind
                // with the same field values.
                if (l.EndsWith(Licensing.LicenseGuard.DecryptPolicyString(8328))) {
                    return new DateTime(Convert.ToInt32(p), Convert.ToInt32(u), Convert.ToInt32(@as), Convert.ToInt32(by), Convert.ToInt32(@do), 0, DateTimeKind.Utc).ToLocalTime();
                }
                return new DateTime(Convert.ToInt32(p), Convert.ToInt32(u), Convert.ToInt32(@as), Convert.ToInt32(by), Convert.ToInt32(@do), 0);
            }
        }

        /// <summary>
        /// Native entry points and constants used by the wrappers below. A Slot constant is a
        /// zero-based vtable index: a method's pointer sits at byte offset slot * IntPtr.Size in
        /// the vtable, so ExecQuerySlot 20 is offset 160 in a 64-bit process and 80 in a 32-bit
        /// one.
        /// </summary>
        private class ComNativeMethods
        {
            /// <summary>
            /// Passed in the order of CoSetProxyBlanket's service, authorization,
            /// authentication-level, impersonation-level and capability parameters by every
            /// ApplySecurity and by GetServices.
            /// </summary>
            internal const uint AuthnServiceWinNT = 0xa;
            internal const uint AuthzServiceNone = 0;
            internal const uint AuthnLevelNone = 1;
            internal const uint ImpLevelImpersonate = 3;
            internal const uint AuthnLevelCall = 3;
            internal const uint CapabilitiesNone = 0;
            /// <summary>
            /// Compared with CoInitializeSecurity's result in the WmiQuery static constructor; the
            /// unchecked int cast there lets this unsigned value match the negative HRESULT.
            /// </summary>
            internal const uint TooLateError = 2147549465u;
            /// <summary>
            /// NextSlot and GetSlot share index 4 because they index the vtables of different
            /// objects: the enumerator held by SourceList and the object held by
            /// ConfigurationSource.
            /// </summary>
            internal const int ResetSlot = 3;
            internal const int ExecQuerySlot = 20;
            internal const int NextSlot = 4;
            internal const int GetSlot = 4;
            internal const int ImpersonateLevel = 3;

            /// <summary>
            /// Each delegate takes the interface pointer as an explicit first argument pThis, as
            /// stdcall COM methods expect, and returns an HRESULT where a negative value means
            /// failure.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int EnumNextDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj, out uint returned);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ResetDelegate(IntPtr pThis);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(IntPtr pThis, IntPtr networkResource, IntPtr user, IntPtr password, IntPtr locale, int securityFlags, IntPtr strAuthority, IntPtr pCtx, out IntPtr ppNamespace);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags, IntPtr pCtx, out IntPtr ppEnum);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetPropertyDelegate(IntPtr pThis, IntPtr wszName, int lFlags, out LicenseKeyProvider.ComVariant pVal, out int pType, out int pFlavor);

            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity2(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);
            /// <summary>
            /// Returns 0 on success with the new interface pointer in p4; GetServices treats any
            /// other result, or a zero pointer, as failure.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
            internal static extern int CoCreateInstance(in Guid rclsid, IntPtr p1, LicenseKeyProvider.ClassContext p2, in Guid riid, out IntPtr p4);
            /// <summary>
            /// The BSTR returned here must be freed with SysFreeString; ExecQuery and GetProperty
            /// pair the two calls.
            /// </summary>
            [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
            internal static extern IntPtr SysAllocString(string p0);
            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(IntPtr p0);
            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(IntPtr p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6, uint p7);
        }
        /// <summary>
        /// Owns one COM interface pointer and calls its query method through the vtable. The
        /// constructor takes over the reference it is given, and Dispose or the finalizer releases
        /// it once, guarded by _disposed.
        /// </summary>
        internal class NativeObject : IDisposable
        {
            private IntPtr _pointer;
            /// <summary>
            /// Cached after the first ExecQuery so the vtable is read only once per instance.
            /// </summary>
            private LicenseKeyProvider.ComNativeMethods.ExecQueryDelegate _execQuery;
            private bool _disposed;

            public NativeObject(IntPtr l)
            {
                _pointer = IntPtr.Zero;
                _pointer = l;
                ApplySecurity(_pointer);
            }

            /// <summary>
            /// Applies the proxy blanket only when SecurityInitialized is set and the pointer is
            /// non-zero; exceptions from the call are swallowed and its HRESULT is not checked, so
            /// a failure here never reaches the caller.
            /// </summary>
            private void ApplySecurity(IntPtr l)
            {
                if (!LicenseKeyProvider.WmiQuery.SecurityInitialized) {
                    return;
                }
                if (l != IntPtr.Zero) {
                    try {
                        LicenseKeyProvider.ComNativeMethods.CoSetProxyBlanket(l, LicenseKeyProvider.ComNativeMethods.AuthnServiceWinNT, LicenseKeyProvider.ComNativeMethods.AuthzServiceNone, IntPtr.Zero, LicenseKeyProvider.ComNativeMethods.AuthnLevelCall, LicenseKeyProvider.ComNativeMethods.ImpLevelImpersonate, IntPtr.Zero, LicenseKeyProvider.ComNativeMethods.CapabilitiesNone);
                    }
                    catch {
                    }
                }
            }
            /// <summary>
            /// Runs a query: l is the query language and p the query text, both turned into BSTRs,
            /// with flags 0 and no context. A negative HRESULT raises COMException carrying that
            /// code. On success both BSTRs are freed and the returned enumerator pointer goes to a
            /// new SourceList, which takes over its reference.
            /// </summary>
            public unsafe LicenseKeyProvider.SourceList ExecQuery(string l, string p)
            {
                IntPtr u;
                IntPtr @as;
                int by;
                IntPtr @do;
                if (_execQuery == null) {
                    // The first pointer-sized field of a COM object holds its vtable address;
                    // dereferencing gives the vtable, and reading at the slot offset gives the
                    // method's address.
                    IntPtr* dw = (IntPtr*)(_pointer.ToPointer());
                    IntPtr dx = Marshal.ReadIntPtr(*dw, IntPtr.Size * LicenseKeyProvider.ComNativeMethods.ExecQuerySlot);
                    _execQuery = Marshal.GetDelegateForFunctionPointer<LicenseKeyProvider.ComNativeMethods.ExecQueryDelegate>(dx);
                }
                u = LicenseKeyProvider.ComNativeMethods.SysAllocString(l);
                @as = LicenseKeyProvider.ComNativeMethods.SysAllocString(p);
                by = _execQuery(_pointer, u, @as, 0, IntPtr.Zero, out @do);
                if (by < 0) {
                    throw new COMException(Licensing.LicenseGuard.DecryptPolicyString(13422), by);
                }
                LicenseKeyProvider.ComNativeMethods.SysFreeString(u);
                LicenseKeyProvider.ComNativeMethods.SysFreeString(@as);
                return new LicenseKeyProvider.SourceList(@do);
            }

            /// <summary>
            /// Releases the COM reference when Dispose was never called.
            /// </summary>
            ~NativeObject()
            {
                Dispose2(false);
            }
            public void Dispose()
            {
                Dispose2(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Releases the reference and marks the object disposed; later calls return at once, so
            /// Dispose followed by the finalizer, or repeated Dispose calls, release only once.
            /// </summary>
            private void Dispose2(bool l)
            {
                if (_disposed) {
                    return;
                }
                if (_pointer != IntPtr.Zero) {
                    Marshal.Release(_pointer);
                    _pointer = IntPtr.Zero;
                }
                _disposed = true;
            }
        }
        /// <summary>
        /// Wraps the enumerator pointer returned by ExecQuery and calls its Reset and Next methods
        /// through delegates resolved from the vtable on first use.
        /// </summary>
        internal class SourceList : IDisposable
        {
            private IntPtr _pointer;
            private LicenseKeyProvider.ComNativeMethods.ResetDelegate _reset;
            private LicenseKeyProvider.ComNativeMethods.EnumNextDelegate _next;

            public SourceList(IntPtr l)
            {
                _pointer = IntPtr.Zero;
                _pointer = l;
                ApplySecurity(_pointer);
            }
            private void ApplySecurity(IntPtr l)
            {
                if (!LicenseKeyProvider.WmiQuery.SecurityInitialized) {
                    return;
                }
                if (l != IntPtr.Zero) {
                    try {
                        LicenseKeyProvider.ComNativeMethods.CoSetProxyBlanket(l, LicenseKeyProvider.ComNativeMethods.AuthnServiceWinNT, LicenseKeyProvider.ComNativeMethods.AuthzServiceNone, IntPtr.Zero, LicenseKeyProvider.ComNativeMethods.AuthnLevelCall, LicenseKeyProvider.ComNativeMethods.ImpLevelImpersonate, IntPtr.Zero, LicenseKeyProvider.ComNativeMethods.CapabilitiesNone);
                    }
                    catch {
                    }
                }
            }
            /// <summary>
            /// Rewinds the enumerator; throws ArgumentNullException when no pointer is held and
            /// COMException on a negative HRESULT.
            /// </summary>
            public unsafe void Reset3()
            {
                if (_pointer == IntPtr.Zero) {
                    throw new ArgumentNullException(Licensing.LicenseGuard.DecryptPolicyString(13458));
                }
                int l;
                if (_reset == null) {
                    IntPtr* p = (IntPtr*)(_pointer.ToPointer());
                    IntPtr u = Marshal.ReadIntPtr(*p, IntPtr.Size * LicenseKeyProvider.ComNativeMethods.ResetSlot);
                    _reset = Marshal.GetDelegateForFunctionPointer<LicenseKeyProvider.ComNativeMethods.ResetDelegate>(u);
                }
                l = _reset(_pointer);
                if (l < 0) {
                    throw new COMException(Licensing.LicenseGuard.DecryptPolicyString(13480), l);
                }
            }
            public unsafe void Next(int l, uint p, out LicenseKeyProvider.ConfigurationSource u, out uint @as)
            {
                u = null;
                @as = 0;
                if (_pointer == IntPtr.Zero) {
                    throw new ArgumentNullException(Licensing.LicenseGuard.DecryptPolicyString(13458));
                }
                int by;
                IntPtr @do;
                if (_next == null) {
                    IntPtr* dw = (IntPtr*)(_pointer.ToPointer());
                    IntPtr dx = Marshal.ReadIntPtr(*dw, IntPtr.Size * LicenseKeyProvider.ComNativeMethods.NextSlot);
                    _next = Marshal.GetDelegateForFunctionPointer<LicenseKeyProvider.ComNativeMethods.EnumNextDelegate>(dx);
                }
                by = _next(_pointer, l, p, out @do, out @as);
                if (by < 0) {
                    throw new COMException(Licensing.LicenseGuard.DecryptPolicyString(13564), by);
                }
                // Only a returned object is wrapped; the new ConfigurationSource takes over that
                // reference.
                if (@as > 0) {
                    u = new LicenseKeyProvider.ConfigurationSource(@do);
                }
            }
            /// <summary>
            /// Releases the enumerator reference on each call; _pointer is not cleared, so Dispose
            /// must run at most once.
            /// </summary>
            public void Dispose()
            {
                if (_pointer != IntPtr.Zero) {
                    Marshal.Release(_pointer);
                }
            }
        }
        /// <summary>
        /// Wraps one object from SourceList.Next and reads named properties from it through the
        /// vtable method at GetSlot. Dispose releases the reference on each call without clearing
        /// _pointer, so it must run at most once.
        /// </summary>
        internal class ConfigurationSource : IDisposable
        {
            private IntPtr _pointer;
            private LicenseKeyProvider.ComNativeMethods.GetPropertyDelegate _getProperty;

            public ConfigurationSource(IntPtr l)
            {
                _pointer = IntPtr.Zero;
                _pointer = l;
                ApplySecurity(_pointer);
            }
            private void ApplySecurity(IntPtr l)
            {
                if (!LicenseKeyProvider.WmiQuery.SecurityInitialized) {
                    return;
                }
                if (l != IntPtr.Zero) {
                    try {
                        LicenseKeyProvider.ComNativeMethods.CoSetProxyBlanket(l, LicenseKeyProvider.ComNativeMethods.AuthnServiceWinNT, LicenseKeyProvider.ComNativeMethods.AuthzServiceNone, IntPtr.Zero, LicenseKeyProvider.ComNativeMethods.AuthnLevelCall, LicenseKeyProvider.ComNativeMethods.ImpLevelImpersonate, IntPtr.Zero, LicenseKeyProvider.ComNativeMethods.CapabilitiesNone);
                    }
                    catch {
                    }
                }
            }
            /// <summary>
            /// Returns the named property converted by ComVariant.ToObject, or null. The name is
            /// passed as a BSTR that the finally block frees on every path. A negative HRESULT
            /// throws inside the try, but the catch turns that and any other exception into null,
            /// so callers get null instead of an exception; the type and flavor outputs are
            /// discarded.
            /// </summary>
            public unsafe object GetProperty(string l)
            {
                IntPtr p;
                if (_getProperty == null) {
                    // Checked only while the delegate is unresolved, because resolving it is the
                    // step that dereferences _pointer.
                    if (_pointer == IntPtr.Zero) {
                        throw new ArgumentNullException(Licensing.LicenseGuard.DecryptPolicyString(13646));
                    }
                    IntPtr* u = (IntPtr*)(_pointer.ToPointer());
                    IntPtr @as = Marshal.ReadIntPtr(*u, IntPtr.Size * LicenseKeyProvider.ComNativeMethods.GetSlot);
                    _getProperty = Marshal.GetDelegateForFunctionPointer<LicenseKeyProvider.ComNativeMethods.GetPropertyDelegate>(@as);
                }
                p = LicenseKeyProvider.ComNativeMethods.SysAllocString(l);
                try {
                    int by;
                    LicenseKeyProvider.ComVariant @do;
                    int dw;
                    int dx;
                    by = _getProperty(_pointer, p, 0, out @do, out dw, out dx);
                    if (by < 0) {
                        throw new COMException(Licensing.LicenseGuard.DecryptPolicyString(13666) + l + Licensing.LicenseGuard.DecryptPolicyString(13714), by);
                    }
                    return @do.ToObject();
                }
                catch {
                    return null;
                }
                finally {
                    LicenseKeyProvider.ComNativeMethods.SysFreeString(p);
                }
            }

            public void Dispose()
            {
                if (_pointer != IntPtr.Zero) {
                    Marshal.Release(_pointer);
                }
            }
        }
        /// <summary>
        /// Holds one WmiQuery built from the given string; each Execute call runs ExecuteQuery
        /// again and returns a new result.
        /// </summary>
        internal class WmiQueryWrapper
        {
            private LicenseKeyProvider.WmiQuery _query;

            public WmiQueryWrapper(string l)
            {
                _query = new LicenseKeyProvider.WmiQuery(l);
            }
            internal LicenseKeyProvider.ConfigurationBase Execute()
            {
                return _query.ExecuteQuery();
            }
        }

        /// <summary>
        /// Mirrors the native VARIANT layout: the type tag and three ushort reserved words come
        /// first, then the value union, and GetPropertyDelegate fills the struct directly as an out
        /// parameter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct ComVariant
        {
            internal VariantType vt;
            public ushort reserved1;
            public ushort reserved2;
            public ushort reserved3;
            public VariantValue data;
            /// <summary>
            /// Converts the tagged value to a managed object. By-reference, array and vector values
            /// return null before the switch, which uses only the TypeMask bits to pick the union
            /// member to read. Bool is true for any nonzero value, so -1 gives true. Date converts
            /// an OLE date, so 1.5 is 31 December 1899 at noon. Currency is scaled by 10,000, so
            /// 15000 becomes 1.5m. Any exception thrown during conversion yields null.
            /// </summary>
            public object ToObject()
            {
                try {
                    if ((vt & VariantType.ByRef) == VariantType.ByRef) {
                        return null;
                    }
                    if ((vt & VariantType.Array) == VariantType.Array) {
                        return null;
                    }
                    if ((vt & VariantType.Vector) == VariantType.Vector) {
                        return null;
                    }
                    switch (vt & VariantType.TypeMask) {
                        case VariantType.Empty:
                            return null;
                        case VariantType.Null:
                            return null;
                        case VariantType.I1:
                            return data.SByteValue;
                        case VariantType.I2:
                            return data.Int16Value;
                        case VariantType.I4:
                            return data.Int32Value;
                        case VariantType.I8:
                            return data.Int64Value;
                        case VariantType.UI1:
                            return data.ByteValue;
                        case VariantType.UI2:
                            return data.UInt16Value;
                        case VariantType.UI4:
                            return data.UInt32Value;
                        case VariantType.UI8:
                            return data.UInt64Value;
                        case VariantType.Int:
                            return data.Int32Value;
                        case VariantType.UInt:
                            return data.UInt32Value;
                        case VariantType.R4:
                            return data.SingleValue;
                        case VariantType.R8:
                            return data.DoubleValue;
                        case VariantType.Bool:
                            return data.BoolValue != 0;
                        // The tag decides whether the pointer is read as a BSTR, an ANSI string or
                        // a UTF-16 string.
                        case VariantType.BStr:
                            return Marshal.PtrToStringBSTR(data.StringPointer);
                        case VariantType.LPStr:
                            return Marshal.PtrToStringAnsi(data.StringPointer);
                        case VariantType.LPWStr:
                            return Marshal.PtrToStringUni(data.StringPointer);
                        case VariantType.Date:
                            return DateTime.FromOADate(data.DateValue);
                        case VariantType.Currency:
                            return Decimal.FromOACurrency(data.CurrencyValue);
                        case VariantType.Error:
                            return data.ErrorValue;
                        // Unknown and Dispatch pointers become runtime callable wrappers through
                        // GetObjectForIUnknown; a zero pointer gives null.
                        case VariantType.Unknown:
                            if (data.UnknownPointer != IntPtr.Zero) {
                                return Marshal.GetObjectForIUnknown(data.UnknownPointer);
                            }
                            return null;
                        case VariantType.Dispatch:
                            if (data.DispatchPointer != IntPtr.Zero) {
                                return Marshal.GetObjectForIUnknown(data.DispatchPointer);
                            }
                            return null;
                        case VariantType.HResult:
                            return data.ErrorValue;
                        // These tags, and any tag not listed, have no conversion here and give
                        // null.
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
                catch {
                    return null;
                }
            }

            /// <summary>
            /// Every member at offset 0 reinterprets the same bytes, so only the member matching
            /// the tag is meaningful; RecordInfoPointer sits at offset 8, after the eight bytes the
            /// other members can use.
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
                [FieldOffset(0)]
                public IntPtr ArrayPointer;
                [FieldOffset(8)]
                public IntPtr RecordInfoPointer;
            }
        }

        /// <summary>
        /// Wraps a loosely typed value and gives null a fallback: GetValue and ToString return an
        /// empty string, and the bool conversion returns false.
        /// </summary>
        internal class ConfigValue
        {
            private object _value;

            public ConfigValue(object l)
            {
                _value = l;
            }
            public object GetValue()
            {
                if (_value == null) {
                    return String.Empty;
                }
                return _value;
            }
            /// <summary>
            /// A null wrapper or null value is false; otherwise Convert.ToBoolean decides, so 0
            /// gives false, 1 or "True" gives true, and a string such as "yes" throws
            /// FormatException.
            /// </summary>
            public static explicit operator bool(LicenseKeyProvider.ConfigValue l)
            {
                if (l == null || l._value == null) {
                    return false;
                }
                return Convert.ToBoolean(l.GetValue());
            }

            public override string ToString()
            {
                if (_value == null) {
                    return String.Empty;
                }
                return _value.ToString();
            }
        }

        /// <summary>
        /// Holds the class and interface ids; GetServices uses LocatorClassId and
        /// LocatorInterfaceId. The static constructor parses all three from encoded policy strings
        /// on first use of the class. A malformed string fails the type's initialization, after
        /// which every access throws TypeInitializationException.
        /// </summary>
        internal static class WmiGuids
        {
            internal static Guid LocatorClassId;
            internal static Guid LocatorInterfaceId;
            internal static Guid ServicesInterfaceId;

            static WmiGuids()
            {
                LocatorClassId = new Guid(Licensing.LicenseGuard.DecryptPolicyString(13734));
                LocatorInterfaceId = new Guid(Licensing.LicenseGuard.DecryptPolicyString(13810));
                ServicesInterfaceId = new Guid(Licensing.LicenseGuard.DecryptPolicyString(13886));
            }
        }

        internal partial class WmiQuery
        {
            /// <summary>
            /// ThreadStatic gives each thread its own cached services object, so this cache never
            /// shares a COM pointer across threads; each thread starts with null and fills it in
            /// GetServices.
            /// </summary>
            [ThreadStatic]
            private static LicenseKeyProvider.NativeObject _services;
            /// <summary>
            /// Read by every ApplySecurity and by GetServices before calling CoSetProxyBlanket.
            /// </summary>
            internal static bool SecurityInitialized;
            /// <summary>
            /// _query is the base query text. When non-empty, _properties replaces an encoded
            /// placeholder token in it, and _condition is appended after an encoded separator.
            /// </summary>
            private string _query;
            private string _properties;
            private string _condition;
            /// <summary>
            /// Calls CoInitializeSecurity once per application domain, on the type's first use,
            /// with -1 to let COM choose the authentication services. SecurityInitialized becomes
            /// true whenever the call returns, whether it succeeded, returned TooLateError or
            /// failed otherwise. Only an exception from the call leaves it false, and that
            /// exception is swallowed.
            /// </summary>
            static WmiQuery()
            {
                try {
                    if (LicenseKeyProvider.ComNativeMethods.CoInitializeSecurity2(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, LicenseKeyProvider.ComNativeMethods.ImpersonateLevel, IntPtr.Zero, 0, IntPtr.Zero) == unchecked((int)LicenseKeyProvider.ComNativeMethods.TooLateError)) {
                        SecurityInitialized = true;
                    }
                    SecurityInitialized = true;
                }
                catch {
                }
            }

            /// <summary>
            /// Returns this thread's cached object or creates one. CoCreateInstance asks for the
            /// locator in-process or as a local server, and a nonzero HRESULT or zero pointer gives
            /// null. The proxy blanket is applied when SecurityInitialized is set, and
            /// CreateComObject's result is cached before returning. A null result is not cached, so
            /// the next call tries again.
            /// </summary>
            private static LicenseKeyProvider.NativeObject GetServices()
            {
                LicenseKeyProvider.NativeObject l = _services;
                if (l != null) {
                    return l;
                }
                IntPtr p;
                if (LicenseKeyProvider.ComNativeMethods.CoCreateInstance(in LicenseKeyProvider.WmiGuids.LocatorClassId, IntPtr.Zero, LicenseKeyProvider.ClassContext.InprocServer | LicenseKeyProvider.ClassContext.LocalServer, in LicenseKeyProvider.WmiGuids.LocatorInterfaceId, out p) != 0 || p == IntPtr.Zero) {
                    return null;
                }
                if (SecurityInitialized) {
                    try {
                        LicenseKeyProvider.ComNativeMethods.CoSetProxyBlanket(p, LicenseKeyProvider.ComNativeMethods.AuthnServiceWinNT, LicenseKeyProvider.ComNativeMethods.AuthzServiceNone, IntPtr.Zero, LicenseKeyProvider.ComNativeMethods.AuthnLevelCall, LicenseKeyProvider.ComNativeMethods.ImpLevelImpersonate, IntPtr.Zero, LicenseKeyProvider.ComNativeMethods.CapabilitiesNone);
                    }
                    catch {
                    }
                }
                l = CreateComObject(p);
                _services = l;
                return l;
            }
            /// <summary>
            /// Returns a TagEnumerable that is empty when no services object could be obtained, or
            /// whose Source holds the SourceList from the query. For example, with _properties
            /// "A,B", the placeholder token in _query becomes "A,B", then _condition, if set, is
            /// appended after the separator. The first ExecQuery argument is another encoded string
            /// giving the query language; a COMException from ExecQuery is not caught here.
            /// </summary>
            public LicenseKeyProvider.ConfigurationBase ExecuteQuery()
            {
                LicenseKeyProvider.NativeObject l = GetServices();
                if (l == null) {
                    return new LicenseKeyProvider.TagEnumerable();
                }
                string p = _query;
                if (!string.IsNullOrEmpty(_properties)) {
                    p = p.Replace(Licensing.LicenseGuard.DecryptPolicyString(3834), _properties);
                }
                if (!string.IsNullOrEmpty(_condition)) {
                    p = p + Licensing.LicenseGuard.DecryptPolicyString(2156) + _condition;
                }
                LicenseKeyProvider.SourceList u = l.ExecQuery(Licensing.LicenseGuard.DecryptPolicyString(13962), p);
                return new LicenseKeyProvider.TagEnumerable() { Source = u };
            }
        }
    }

}
