/*
 * Runs WMI queries through direct COM vtable calls and turns property VARIANTs into managed
 * values; it also parses compact date stamps. The QuerySearcher static constructor sets
 * process-wide COM security and records this in SecurityInitialized, which every wrapper checks
 * before applying a proxy blanket to the pointer it receives. AcquireConnection creates a locator
 * with CoCreateInstance, connects it, and caches the resulting WbemServices per thread. BuildQuery
 * assembles the query text and calls ExecQuery; the returned WbemEnumerator yields WbemClassObject
 * instances through Next, and GetValue converts each property through ComVariant.ToObject. Each
 * wrapper binds its COM method on first use by reading a fixed vtable slot and caching the
 * delegate.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using System.IO;

namespace Licensing
{
    internal partial class EvaluationLicenseProvider : LicenseProvider
    {
        #region DateTime

        internal partial class DateStampParser
        {
            /// <summary>
            /// Reads year from characters 0–3, month from 4–5 and day from 6–7. For a 12-character
            /// value, hour comes from 8–9 and minute from 10–11; seconds are always 0. Shorter than
            /// 8 characters makes Substring throw, and so does any length from 9 to 11, because the
            /// hour and minute reads then run past the end.
            /// </summary>
            internal DateTime ParseTimestamp(string v)
            {
                string serial = v.Substring(0, 4);
                string serial2 = v.Substring(4, 2);
                string serial3 = v.Substring(6, 2);
                // Hour and minute defaults used when only the eight date digits are given; they
                // are parsed with Convert.ToInt32 like the sliced parts.
                string serial4 = ResourceStrings.StringLookup.GetString(5206);
                string serial5 = ResourceStrings.StringLookup.GetString(712);

                if (v.Length > 8)
                {
                    serial4 = v.Substring(8, 2);
                    serial5 = v.Substring(10, 2);
                }

                // A value with this suffix is built as a UTC time and converted to local time;
                // otherwise the result keeps the default Unspecified kind. Out-of-range parts,
                // such as month 13, make the DateTime constructor throw.
                if (v.EndsWith(ResourceStrings.StringLookup.GetString(5212)))
                    return new DateTime(Convert.ToInt32(serial), Convert.ToInt32(serial2), Convert.ToInt32(serial3), Convert.ToInt32(serial4), Convert.ToInt32(serial5), 0, DateTimeKind.Utc).ToLocalTime();

                return new DateTime(Convert.ToInt32(serial), Convert.ToInt32(serial2), Convert.ToInt32(serial3), Convert.ToInt32(serial4), Convert.ToInt32(serial5), 0);
            }
        }

        #endregion

        #region COM

        /// <summary>
        /// P/Invoke signatures, vtable slot indexes and security constants for calling WMI through
        /// raw interface pointers.
        /// </summary>
        private class ComNativeMethods
        {
            /// <summary>
            /// Bound under a different managed name but calls the ole32 CoInitializeSecurity
            /// export.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity2(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6,
                int p7, IntPtr p8);

            /// <summary>
            /// Authentication-service and authorization-service values passed as the second and
            /// third arguments of CoSetProxyBlanket.
            /// </summary>
            internal const uint AuthnWinNT = 10u;
            internal const uint AuthzNone = 0u;

            [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
            internal static extern int CoCreateInstance(in Guid rclsid, IntPtr p1, EvaluationLicenseProvider.ClassContext p2,
                in Guid riid, out IntPtr p4);

            [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
            internal static extern IntPtr SysAllocString(string p0);

            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(IntPtr p0);

            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(IntPtr p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6,
                uint p7);

            internal const uint AuthnLevelNone = 1u;
            internal const uint AuthnLevelCall = 3u;
            internal const uint ImpLevelImpersonate = 3u;
            internal const uint EoacNone = 0u;
            /// <summary>
            /// Same bit pattern as the int -2147417831 compared in the QuerySearcher static
            /// constructor: 0x80010119 is 2147549465, and subtracting 2^32 gives -2147417831.
            /// </summary>
            internal const uint RpcETooLate = 0x80010119u;

            /// <summary>
            /// Delegates declared StdCall to match the COM calling convention; each takes the
            /// interface pointer itself as its first argument.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags,
                IntPtr pCtx, out IntPtr ppEnum);

            internal const int ImpersonationLevel = 3;

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(IntPtr pThis, IntPtr networkResource, IntPtr user, IntPtr password,
                IntPtr locale, int securityFlags, IntPtr strAuthority, IntPtr pCtx, out IntPtr ppNamespace);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ResetDelegate(IntPtr pThis);

            /// <summary>
            /// Zero-based index of ExecQuery in the IWbemServices vtable; the code reads it at byte
            /// offset IntPtr.Size * 20, which is 160 on a 64-bit process.
            /// </summary>
            internal const int ExecQuerySlot = 20;

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int NextDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj,
                out uint returned);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetPropertyDelegate(IntPtr pThis, IntPtr wszName, int lFlags,
                out Licensing.EvaluationLicenseProvider.ComVariant pVal, out int pType, out int pFlavor);

            /// <summary>
            /// Next is slot 4 of IEnumWbemClassObject and Get is slot 4 of IWbemClassObject; their
            /// indexes match although the interfaces differ.
            /// </summary>
            internal const int NextSlot = 4;

            internal const int GetSlot = 4;

            internal const int ResetSlot = 3;
        }

        #endregion

        /// <summary>
        /// Owns one IWbemServices interface pointer and exposes only ExecQuery.
        /// </summary>
        internal class WbemServices : IDisposable
        {
            private IntPtr _servicesPointer;

            /// <summary>
            /// Filled on the first ExecQuery call and reused after that, so the vtable is read once
            /// per instance.
            /// </summary>
            private ComNativeMethods.ExecQueryDelegate _execQuery;

            private bool _disposed;

            public WbemServices(IntPtr l)
            {
                _servicesPointer = IntPtr.Zero;
                _servicesPointer = l;
                ApplyProxyBlanket(_servicesPointer);
            }

            /// <summary>
            /// Does nothing unless the static security setup succeeded. Exceptions are swallowed
            /// and the returned HRESULT is ignored, so a failure here never stops construction.
            /// </summary>
            private void ApplyProxyBlanket(IntPtr l)
            {
                if (!QuerySearcher.SecurityInitialized)
                    return;

                if (l != IntPtr.Zero)
                    try
                    {
                        // Arguments match the declared constants: NT authentication, no
                        // authorization, call-level authentication, impersonation, and no
                        // capability flags.
                        ComNativeMethods.CoSetProxyBlanket(l, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
            }

            public unsafe WbemEnumerator ExecQuery(string l, string u)
            {
                if (_execQuery == null)
                {
                    // Dereferencing the interface pointer yields the vtable address, and the slot
                    // is read as an offset into that table.
                    IntPtr* ptr = (IntPtr*)_servicesPointer.ToPointer();
                    IntPtr intPtr = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 20);
                    _execQuery =
                        Marshal.GetDelegateForFunctionPointer<ComNativeMethods.ExecQueryDelegate>(intPtr);
                }

                // COM expects BSTR arguments, so both strings are copied into BSTRs that this
                // method must free.
                IntPtr p = ComNativeMethods.SysAllocString(l);
                IntPtr p2 = ComNativeMethods.SysAllocString(u);
                int num = _execQuery.Invoke(_servicesPointer, p, p2, 0, IntPtr.Zero, out var ppEnum);

                // Freed before the result is checked, so a failing call does not leave them
                // allocated.
                ComNativeMethods.SysFreeString(p);
                ComNativeMethods.SysFreeString(p2);

                // Only negative HRESULTs are treated as errors; the failure code is carried on the
                // COMException.
                if (num < 0)
                    throw new COMException(ResourceStrings.StringLookup.GetString(10306), num);

                return new WbemEnumerator(ppEnum);
            }

            ~WbemServices()
            {
                ReleaseUnmanaged(false);
            }

            public void Dispose()
            {
                ReleaseUnmanaged(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The _disposed flag makes repeated calls, whether from Dispose or the finalizer,
            /// release the pointer only once.
            /// </summary>
            private void ReleaseUnmanaged(bool l)
            {
                if (_disposed)
                    return;

                if (_servicesPointer != IntPtr.Zero)
                {
                    Marshal.Release(_servicesPointer);
                    _servicesPointer = IntPtr.Zero;
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Owns an IEnumWbemClassObject pointer returned by ExecQuery and walks the result set.
        /// </summary>
        internal class WbemEnumerator : IDisposable
        {
            private IntPtr _enumeratorPointer;
            private ComNativeMethods.ResetDelegate _reset;
            private ComNativeMethods.NextDelegate _next;

            public WbemEnumerator(IntPtr l)
            {
                _enumeratorPointer = IntPtr.Zero;
                _enumeratorPointer = l;
                ApplyProxyBlanket(_enumeratorPointer);
            }

            private void ApplyProxyBlanket(IntPtr l)
            {
                if (!QuerySearcher.SecurityInitialized)
                    return;

                if (l != IntPtr.Zero)
                    try
                    {
                        ComNativeMethods.CoSetProxyBlanket(l, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
            }

            /// <summary>
            /// Rewinds the enumeration through vtable slot 3, binding that slot on first use like
            /// the other methods.
            /// </summary>
            public unsafe void Reset()
            {
                if (_enumeratorPointer == IntPtr.Zero)
                    throw new ArgumentNullException(ResourceStrings.StringLookup.GetString(10342));

                if (_reset == null)
                {
                    IntPtr* ptr = (IntPtr*)_enumeratorPointer.ToPointer();
                    IntPtr intPtr = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 3);
                    _reset =
                        Marshal.GetDelegateForFunctionPointer<ComNativeMethods.ResetDelegate>(intPtr);
                }

                int num = _reset.Invoke(_enumeratorPointer);
                if (num < 0)
                    throw new COMException(ResourceStrings.StringLookup.GetString(10364), num);
            }

            /// <summary>
            /// l is the timeout and u the requested count passed to the native Next; z receives how
            /// many objects came back.
            /// </summary>
            public unsafe void Next(int l, uint u, out WbemClassObject y, out uint z)
            {
                // Outputs are set first so they hold null and 0 even if the method throws.
                y = null;
                z = 0u;

                if (_enumeratorPointer == IntPtr.Zero)
                    throw new ArgumentNullException(ResourceStrings.StringLookup.GetString(10342));

                if (_next == null)
                {
                    IntPtr* ptr = (IntPtr*)_enumeratorPointer.ToPointer();
                    IntPtr intPtr = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 4);
                    _next = Marshal.GetDelegateForFunctionPointer
                        <ComNativeMethods.NextDelegate>(intPtr);
                }

                // Success codes that signal the end of the results or a timeout are non-negative,
                // so they pass the check below with z possibly 0.
                int num = _next.Invoke(_enumeratorPointer, l, u, out IntPtr ppObj, out z);
                if (num < 0)
                    throw new COMException(ResourceStrings.StringLookup.GetString(10448), num);

                // A wrapper is made only when at least one object was returned; otherwise y stays
                // null.
                if (z > 0)
                    y = new WbemClassObject(ppObj);
            }

            /// <summary>
            /// Releases the enumerator's reference when the pointer is set.
            /// </summary>
            public void Dispose()
            {
                if (_enumeratorPointer != IntPtr.Zero)
                    Marshal.Release(_enumeratorPointer);
            }
        }

        /// <summary>
        /// Owns one IWbemClassObject pointer from the enumerator and reads named properties from
        /// it.
        /// </summary>
        internal class WbemClassObject : IDisposable
        {
            private IntPtr _objectPointer;
            private ComNativeMethods.GetPropertyDelegate _getProperty;

            public WbemClassObject(IntPtr l)
            {
                _objectPointer = IntPtr.Zero;
                _objectPointer = l;
                ApplyProxyBlanket(_objectPointer);
            }

            private void ApplyProxyBlanket(IntPtr l)
            {
                if (!QuerySearcher.SecurityInitialized)
                    return;

                if (l != IntPtr.Zero)
                    try
                    {
                        ComNativeMethods.CoSetProxyBlanket(l, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
            }

            /// <summary>
            /// Returns the property named l as a managed object. Every failure, including a
            /// negative HRESULT from the native call, is caught and reported as null.
            /// </summary>
            public unsafe object GetValue(string l)
            {
                if (_getProperty == null)
                {
                    // The null-pointer check runs only while the delegate is unbound, that is, on
                    // the first call.
                    if (_objectPointer == IntPtr.Zero)
                        throw new ArgumentNullException(ResourceStrings.StringLookup.GetString(10530));

                    IntPtr* ptr = (IntPtr*)_objectPointer.ToPointer();
                    IntPtr intPtr = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 4);
                    _getProperty =
                        Marshal
                            .GetDelegateForFunctionPointer<ComNativeMethods.GetPropertyDelegate>(intPtr);
                }

                IntPtr zero = ComNativeMethods.SysAllocString(l);

                try
                {
                    // Flags are 0; the CIM type and flavor outputs are not used.
                    int num = _getProperty.Invoke(_objectPointer, zero, 0, out ComVariant pVal,
                        out int pType, out int pFlavor);

                    if (num < 0)
                        throw new COMException(ResourceStrings.StringLookup.GetString(10550) + l + ResourceStrings.StringLookup.GetString(10598), num);

                    // Conversion happens inside the try, so the BSTR for the name is freed only
                    // after the value has been read.
                    return pVal.ToObject();
                }
                catch
                {
                    return null;
                }
                finally
                {
                    ComNativeMethods.SysFreeString(zero);
                }
            }

            public void Dispose()
            {
                if (_objectPointer != IntPtr.Zero)
                    Marshal.Release(_objectPointer);
            }
        }

        /// <summary>
        /// Builds a QuerySearcher from its argument at construction and hands back its BuildQuery
        /// result.
        /// </summary>
        internal class WmiQueryRunner
        {
            private EvaluationLicenseProvider.QuerySearcher _searcher;

            public WmiQueryRunner(string l)
            {
                _searcher = new QuerySearcher(l);
            }

            internal QueryResults Query()
            {
                return _searcher.BuildQuery();
            }
        }

        /// <summary>
        /// Managed mirror of the VARIANT header: the type tag and three reserved 16-bit words come
        /// first, then the value union, in declared order.
        /// </summary>
        internal struct ComVariant
        {
            internal VariantType VarType;

            public ushort Reserved1;

            public ushort Reserved2;

            public ushort Reserved3;

            public VariantUnion Data;

            /// <summary>
            /// Converts the union to a managed value according to VarType. By-reference, array and
            /// vector variants, and every type not matched below, give null.
            /// </summary>
            public object ToObject()
            {
                try
                {
                    if ((VarType & VariantType.ByRef) == VariantType.ByRef)
                        return null;

                    if ((VarType & VariantType.Array) ==
                        VariantType.Array)
                        return null;

                    if ((VarType & VariantType.Vector) ==
                        VariantType.Vector)
                        return null;

                    // Flag bits are masked off so only the base type selects the case.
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
                        // Any non-zero VARIANT_BOOL counts as true; COM uses -1 for true and 0 for
                        // false.
                        case VariantType.Bool:
                            return Data.BoolValue != 0;
                        case VariantType.BStr:
                            return Marshal.PtrToStringBSTR(Data.StringPointer);
                        case VariantType.LPStr:
                            return Marshal.PtrToStringAnsi(Data.StringPointer);
                        case VariantType.LPWStr:
                            return Marshal.PtrToStringUni(Data.StringPointer);
                        // Dates are OLE automation doubles and currency is a 64-bit integer scaled
                        // by 10,000; the framework converters handle both formats.
                        case VariantType.Date:
                            return DateTime.FromOADate(Data.DateValue);
                        case VariantType.Currency:
                            return decimal.FromOACurrency(Data.CurrencyValue);
                        case VariantType.Error:
                            return Data.ErrorValue;
                        case VariantType.Unknown:
                            // Interface pointers become runtime-callable wrappers through
                            // GetObjectForIUnknown; a zero pointer gives null.
                            return Data.UnknownPointer == IntPtr.Zero
                                ? null
                                : (object)Marshal.GetObjectForIUnknown(Data.UnknownPointer);
                        case VariantType.Dispatch:
                            return Data.DispatchPointer == IntPtr.Zero
                                ? null
                                : (object)Marshal.GetObjectForIUnknown(Data.DispatchPointer);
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
                        case VariantType.ClassId:
                            return null;
                        default:
                            return null;
                    }
                }
                catch
                {
                    // A conversion that throws, for example a bad OLE date, yields null.
                    return null;
                }
            }

            /// <summary>
            /// All value fields overlap at offset 0, so a field is meaningful only for the VarType
            /// that selects it.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct VariantUnion
            {
                [FieldOffset(0)] public sbyte SByteValue;

                [FieldOffset(0)] public short Int16Value;

                [FieldOffset(0)] public int Int32Value;

                [FieldOffset(0)] public long Int64Value;

                [FieldOffset(0)] public byte ByteValue;

                [FieldOffset(0)] public ushort UInt16Value;

                [FieldOffset(0)] public uint UInt32Value;

                [FieldOffset(0)] public ulong UInt64Value;

                [FieldOffset(0)] public short BoolValue;

                [FieldOffset(0)] public int ErrorValue;

                [FieldOffset(0)] public float SingleValue;

                [FieldOffset(0)] public double DoubleValue;

                [FieldOffset(0)] public long CurrencyValue;

                [FieldOffset(0)] public double DateValue;

                [FieldOffset(0)] public IntPtr StringPointer;

                [FieldOffset(0)] public IntPtr DispatchPointer;

                [FieldOffset(0)] public IntPtr UnknownPointer;

                [FieldOffset(0)] public IntPtr RecordPointer;

                [FieldOffset(0)] public IntPtr ArrayPointer;

                /// <summary>
                /// Second pointer of a record variant, placed right after the record pointer at
                /// offset 8.
                /// </summary>
                [FieldOffset(8)] public IntPtr RecordInfoPointer;
            }
        }

        /// <summary>
        /// Holds a possibly null value and gives it string and boolean views.
        /// </summary>
        internal class ObjectWrapper
        {
            private object _value;

            public ObjectWrapper(object l)
            {
                _value = l;
            }

            [SpecialName]
            public object Value()
            {
                // A null value reads as an empty string.
                return _value ?? string.Empty;
            }

            /// <summary>
            /// A null wrapper or null value gives false. Other values go through Convert.ToBoolean,
            /// which throws for strings other than "True" or "False" in any casing.
            /// </summary>
            public static explicit operator bool(ObjectWrapper l)
            {
                return l != null && l._value != null && Convert.ToBoolean(l.Value());
            }

            public override string ToString()
            {
                return _value == null ? string.Empty : _value.ToString();
            }
        }

        /// <summary>
        /// Interface and class identifiers parsed once from looked-up strings; a malformed one
        /// makes the Guid constructor throw, which surfaces as a TypeInitializationException.
        /// </summary>
        internal static class ComGuids
        {
            static ComGuids()
            {
                WbemLocatorClassId = new Guid(ResourceStrings.StringLookup.GetString(10618));
                WbemLocatorInterfaceId = new Guid(ResourceStrings.StringLookup.GetString(10694));
                AuxiliaryInterfaceId = new Guid(ResourceStrings.StringLookup.GetString(10770));
            }

            internal static Guid WbemLocatorClassId;

            internal static Guid WbemLocatorInterfaceId;

            internal static Guid AuxiliaryInterfaceId;
        }

        internal partial class QuerySearcher
        {
            /// <summary>
            /// Thread-static, so each thread builds and keeps its own connection on first use.
            /// </summary>
            [ThreadStatic] 
            private static WbemServices _cachedServices;

            /// <summary>
            /// Read by every wrapper's ApplyProxyBlanket and by AcquireConnection to decide whether
            /// to set a proxy blanket.
            /// </summary>
            internal static bool SecurityInitialized;

            /// <summary>
            /// Runs once per process before any QuerySearcher member is used. Arguments request
            /// default authentication level and impersonation, letting COM choose the
            /// authentication services.
            /// </summary>
            static QuerySearcher()
            {
                try
                {
                    if (ComNativeMethods.CoInitializeSecurity2(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0,
                            IntPtr.Zero) ==
                        -2147417831)
                        //RPC_E_TOO_LATE
                        SecurityInitialized = true;
                    // Reached whatever the call returns, so the flag is true whenever the call
                    // does not throw; it stays false only when an exception is caught.
                    SecurityInitialized = true;
                }
                catch
                {
                }
            }

            private string _query;
            private string _className;
            private string _condition;

            /// <summary>
            /// Returns the thread's cached connection if there is one; otherwise creates a locator
            /// and connects it, caching the result.
            /// </summary>
            private static WbemServices AcquireConnection()
            {
                WbemServices l = _cachedServices;
                if (l != null)
                    return l;

                // A non-zero HRESULT or a zero pointer means no locator could be made; the method
                // returns null and nothing is cached, so the next call tries again.
                if (ComNativeMethods.CoCreateInstance(in ComGuids.WbemLocatorClassId, IntPtr.Zero,
                        ClassContext.InprocServer | ClassContext.LocalServer,
                        in ComGuids.WbemLocatorInterfaceId, out IntPtr u) != 0 ||
                    u == IntPtr.Zero)
                    return null;

                // The locator gets the same blanket as the other interface pointers before it is
                // used to connect.
                if (SecurityInitialized)
                    try
                    {
                        ComNativeMethods.CoSetProxyBlanket(u, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }

                // Whatever ConnectServer returns, null included, is stored as this thread's cached
                // connection.
                l = ConnectServer(u);
                _cachedServices = l;
                return l;
            }

            /// <summary>
            /// Runs the stored query and puts the enumerator into the result.
            /// </summary>
            public QueryResults BuildQuery()
            {
                WbemServices l = AcquireConnection();
                // Without a connection an empty QueryResult is returned instead of throwing.
                if (l == null)
                    return new QueryResult();

                string u = _query;
                // When a class name is set, every occurrence of the looked-up placeholder in the
                // query text is replaced with it.
                if (!string.IsNullOrEmpty(_className))
                    u = u.Replace(ResourceStrings.StringLookup.GetString(744), _className);

                // A condition is appended after a looked-up separator; an empty or null condition
                // leaves the query unchanged.
                if (!string.IsNullOrEmpty(_condition))
                    u = u + ResourceStrings.StringLookup.GetString(10846) + _condition;

                // The first argument is the query language string; a failing query throws
                // COMException from ExecQuery.
                WbemEnumerator y = l.ExecQuery(ResourceStrings.StringLookup.GetString(10852), u);
                return new QueryResult
                {
                    _ExpressionDatabase = y
                };
            }
        }
    }
}
