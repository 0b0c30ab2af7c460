/*
 * Runs queries against a COM query service by calling its objects' vtable functions directly, and
 * parses fixed-width date strings for license settings. ManagementQuery.Execute takes the current
 * thread's cached WbemServices, built with CoCreateInstance and ConnectServer, fills in the query
 * text and calls ExecQuery. ExecQuery returns a WbemEnumerator, whose Next yields WbemObject
 * instances; GetProperty on those turns the returned ComVariant into a managed value. Each wrapper
 * owns one COM reference and caches the delegate for the function it reads at a fixed vtable slot.
 * Each wrapper also applies a proxy blanket when the ManagementQuery static constructor has set
 * SecurityInitialized.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal partial class DesignLicenseProvider : LicenseProvider
    {
        internal partial class LicenseSettings
        {
            /// <summary>
            /// Reads fixed positions: characters 0–3 are the year, 4–5 the month and 6–7 the day;
            /// characters 8–9 (hour) and 10–11 (minute) are read only when the text is longer than
            /// 8 characters, and seconds are always 0. Text shorter than 8 characters, or 9 to 11
            /// characters long, makes Substring throw ArgumentOutOfRangeException. Non-digit fields
            /// make Convert.ToInt32 throw FormatException, and an out-of-range field such as month
            /// 13 makes the DateTime constructor throw.
            /// </summary>
            internal DateTime ParseDate(string text)
            {
                string year = text.Substring(0, 4);
                string month = text.Substring(4, 2);
                string day = text.Substring(6, 2);
                // These string-table defaults are kept only when the text is exactly 8 characters,
                // since shorter text has already thrown.
                string hour = StringResources.StringTable.Get(6540);
                string minute = StringResources.StringTable.Get(2020);
                if (text.Length > 0x8)
                {
                    hour = text.Substring(0x8, 0x2);
                    minute = text.Substring(0xa, 0x2);
                }
                // With the suffix, the fields are read as UTC and converted to the machine's local
                // time, so the result has DateTimeKind.Local. The suffix follows the digits and is
                // never parsed itself, because only fixed positions are read.
                if (text.EndsWith(StringResources.StringTable.Get(6546)))
                {
                    return new DateTime(
                        Convert.ToInt32(year),
                        Convert.ToInt32(month),
                        Convert.ToInt32(day),
                        Convert.ToInt32(hour),
                        Convert.ToInt32(minute),
                        0,
                        DateTimeKind.Utc).ToLocalTime();
                }
                // Without the suffix the fields are taken as they stand, and the result has
                // DateTimeKind.Unspecified.
                return new DateTime(
                    Convert.ToInt32(year),
                    Convert.ToInt32(month),
                    Convert.ToInt32(day),
                    Convert.ToInt32(hour),
                    Convert.ToInt32(minute),
                    0x0);
            }
        }

        /// <summary>
        /// P/Invoke entry points for COM security and BSTR handling, plus the delegate shapes and
        /// vtable slot indices that the wrappers below use to call interface methods through raw
        /// function pointers.
        /// </summary>
        private class NativeMethods
        {
            /// <summary>
            /// Every CoSetProxyBlanket call in this file passes these values: the WinNT
            /// authentication service, no authorization service, call-level authentication,
            /// impersonation, and no extra capabilities.
            /// </summary>
            internal const uint RpcAuthnWinNt = 10u;
            internal const uint RpcAuthzNone = 0u;
            internal const uint RpcAuthnLevelNone = 1u;
            internal const uint RpcAuthnLevelCall = 3u;
            internal const uint RpcImpLevelImpersonate = 3u;
            internal const uint EoacNone = 0u;
            /// <summary>
            /// Read as Int32, 0x80010119 is -0x7FFEFEE7, the literal that the ManagementQuery
            /// static constructor compares against.
            /// </summary>
            internal const uint RpcETooLate = 0x80010119;
            /// <summary>
            /// Zero-based vtable indices. A wrapper reads the function pointer at byte offset
            /// IntPtr.Size times the slot, so slot 20 is offset 160 in a 64-bit process and 80 in a
            /// 32-bit one. Slots 0–2 of any COM vtable are QueryInterface, AddRef and Release, so
            /// every index here is 3 or more; the two slots numbered 4 are read from different
            /// objects.
            /// </summary>
            internal const int ConnectServerSlot = 3;
            internal const int ExecQuerySlot = 20;
            internal const int EnumNextSlot = 4;
            internal const int GetPropertySlot = 4;
            internal const int EnumResetSlot = 3;
            /// <summary>
            /// Bound to the CoInitializeSecurity export under another managed name; the
            /// ManagementQuery static constructor calls it once.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity2(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);
            /// <summary>
            /// The in parameters pass both GUIDs by reference, matching REFCLSID and REFIID. On
            /// success, p4 receives an interface pointer that the caller now holds a reference to.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
            internal static extern int CoCreateInstance(in Guid rclsid, IntPtr p1, ClassContext p2, in Guid riid, out IntPtr p4);
            /// <summary>
            /// Each BSTR allocated in this file is freed with SysFreeString in a finally block.
            /// </summary>
            [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
            internal static extern IntPtr SysAllocString(string p0);
            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(IntPtr p0);
            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(IntPtr p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6, uint p7);

            /// <summary>
            /// Each delegate takes the interface pointer as its explicit first argument, because
            /// these are instance methods called through a raw stdcall function pointer.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int EnumNextDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj, out uint returned);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ReleaseDelegate(IntPtr pThis);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(IntPtr pThis,
                IntPtr networkResource,
                IntPtr user,
                IntPtr password,
                IntPtr locale,
                int securityFlags,
                IntPtr strAuthority,
                IntPtr pCtx,
                out IntPtr ppNamespace);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags, IntPtr pCtx, out IntPtr ppEnum);
            /// <summary>
            /// The variant comes back by value as a ComVariant; GetProperty receives pType and
            /// pFlavor but never reads them.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetPropertyDelegate(IntPtr pThis, IntPtr wszName, int lFlags, out ComVariant pVal, out int pType, out int pFlavor);
        }

        /// <summary>
        /// Holds one reference to a services interface pointer and releases it in Dispose or, if
        /// Dispose is never called, in the finalizer.
        /// </summary>
        internal class WbemServices : IDisposable
        {
            private IntPtr _pointer;
            /// <summary>
            /// Resolved on the first ExecQuery call and reused after that.
            /// </summary>
            private NativeMethods.ExecQueryDelegate _execQuery;
            /// <summary>
            /// Keeps ReleaseComObject from releasing the reference a second time.
            /// </summary>
            private bool _disposed;

            /// <summary>
            /// Takes over the pointer as given, with no AddRef, so the reference released later is
            /// the one passed in.
            /// </summary>
            public WbemServices(IntPtr pointer)
            {
                _pointer = IntPtr.Zero;
                _pointer = pointer;
                SetProxyBlanket(_pointer);
            }

            /// <summary>
            /// Returns early unless process-wide security was set up. The HRESULT is ignored and
            /// any exception is swallowed, so construction goes on whatever CoSetProxyBlanket does.
            /// </summary>
            private void SetProxyBlanket(IntPtr pointer)
            {
                if (!ManagementQuery.SecurityInitialized)
                {
                    return;
                }
                if (pointer != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(
                            pointer,
                            NativeMethods.RpcAuthnWinNt,
                            NativeMethods.RpcAuthzNone,
                            IntPtr.Zero,
                            NativeMethods.RpcAuthnLevelCall,
                            NativeMethods.RpcImpLevelImpersonate,
                            IntPtr.Zero,
                            NativeMethods.EoacNone);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Resolves the function at slot 20 once per instance and caches the delegate, then
            /// passes both strings as BSTRs with flags 0 and no context. A negative HRESULT throws
            /// a COMException carrying that code. On success, the new WbemEnumerator takes over the
            /// returned pointer.
            /// </summary>
            public unsafe WbemEnumerator ExecQuery(string queryLanguage, string query)
            {
                if (_execQuery == null)
                {
                    // Dereferencing the object pointer yields the vtable address, and ReadIntPtr
                    // then indexes into that table.
                    IntPtr* vtable = (IntPtr*)_pointer.ToPointer();
                    IntPtr function = Marshal.ReadIntPtr(*vtable, IntPtr.Size * NativeMethods.ExecQuerySlot);
                    _execQuery = Marshal.GetDelegateForFunctionPointer<NativeMethods.ExecQueryDelegate>(function);
                }
                IntPtr queryLanguagePtr = NativeMethods.SysAllocString(queryLanguage);
                IntPtr queryPtr = NativeMethods.SysAllocString(query);
                try
                {
                    int result = _execQuery(_pointer, queryLanguagePtr, queryPtr, 0x0, IntPtr.Zero, out IntPtr enumPtr);
                    // An HRESULT is a failure when negative, that is, when its high bit is set;
                    // success codes such as S_FALSE (1) pass through.
                    if (result < 0)
                    {
                        throw new COMException(StringResources.StringTable.Get(11640), result);
                    }
                    return new WbemEnumerator(enumPtr);
                }
                finally
                {
                    // Both BSTRs are freed whether the native call succeeds or the COMException is
                    // thrown.
                    NativeMethods.SysFreeString(queryLanguagePtr);
                    NativeMethods.SysFreeString(queryPtr);
                }
            }

            /// <summary>
            /// Runs only when Dispose was never called, because Dispose suppresses finalization.
            /// </summary>
            ~WbemServices()
            {
                ReleaseComObject(false);
            }

            public void Dispose()
            {
                ReleaseComObject(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Calling this twice is harmless: _disposed makes the second call return at once, and
            /// zeroing _pointer means a released reference is never released again.
            /// </summary>
            private void ReleaseComObject(bool disposing)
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
        /// Wraps an enumerator pointer returned by ExecQuery. It has no finalizer, so the reference
        /// is released only when Dispose is called.
        /// </summary>
        internal class WbemEnumerator : IDisposable
        {
            private IntPtr _pointer;
            /// <summary>
            /// Typed as ReleaseDelegate because Reset has the same shape: only the interface
            /// pointer goes in and an HRESULT comes out.
            /// </summary>
            private NativeMethods.ReleaseDelegate _reset;
            private NativeMethods.EnumNextDelegate _next;

            public WbemEnumerator(IntPtr pointer)
            {
                _pointer = IntPtr.Zero;
                _pointer = pointer;
                SetEnumeratorBlanket(_pointer);
            }

            /// <summary>
            /// Applies the same blanket settings to the enumerator proxy, with the same
            /// skip-when-uninitialized rule and swallowed failures.
            /// </summary>
            private void SetEnumeratorBlanket(IntPtr pointer)
            {
                if (!ManagementQuery.SecurityInitialized)
                {
                    return;
                }
                if (pointer != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(
                            pointer,
                            NativeMethods.RpcAuthnWinNt,
                            NativeMethods.RpcAuthzNone,
                            IntPtr.Zero,
                            NativeMethods.RpcAuthnLevelCall,
                            NativeMethods.RpcImpLevelImpersonate,
                            IntPtr.Zero,
                            NativeMethods.EoacNone);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Throws ArgumentNullException when the pointer is zero, either from the start or
            /// after Dispose. Otherwise it calls slot 3 and turns a negative HRESULT into a
            /// COMException.
            /// </summary>
            public unsafe void Reset()
            {
                if (_pointer == IntPtr.Zero)
                {
                    throw new ArgumentNullException(StringResources.StringTable.Get(11676));
                }
                if (_reset == null)
                {
                    IntPtr* vtable = (IntPtr*)_pointer.ToPointer();
                    IntPtr function = Marshal.ReadIntPtr(*vtable, IntPtr.Size * NativeMethods.EnumResetSlot);
                    _reset = Marshal.GetDelegateForFunctionPointer<NativeMethods.ReleaseDelegate>(function);
                }
                int result = _reset(_pointer);
                if (result < 0)
                {
                    throw new COMException(StringResources.StringTable.Get(11698), result);
                }
            }

            /// <summary>
            /// The out values are cleared first, so when nothing comes back, item stays null and
            /// returned stays 0. Timeout and count go straight to the native method. A negative
            /// HRESULT throws, while a non-negative one with returned 0 signals that no object was
            /// produced.
            /// </summary>
            public unsafe void Next(int timeout, uint count, out WbemObject item, out uint returned)
            {
                item = null;
                returned = 0u;
                if (_pointer == IntPtr.Zero)
                {
                    throw new ArgumentNullException(StringResources.StringTable.Get(11676));
                }
                if (_next == null)
                {
                    IntPtr* vtable = (IntPtr*)_pointer.ToPointer();
                    IntPtr function = Marshal.ReadIntPtr(*vtable, IntPtr.Size * NativeMethods.EnumNextSlot);
                    _next = Marshal.GetDelegateForFunctionPointer<NativeMethods.EnumNextDelegate>(function);
                }
                int result = _next(_pointer, timeout, count, out IntPtr objectPtr, out returned);
                if (result < 0)
                {
                    throw new COMException(StringResources.StringTable.Get(11782), result);
                }
                // An object is wrapped only when at least one came back. The new WbemObject then
                // owns that reference, and the caller must dispose it.
                if (returned > 0u)
                {
                    item = new WbemObject(objectPtr);
                }
            }

            public void Dispose()
            {
                if (_pointer != IntPtr.Zero)
                {
                    Marshal.Release(_pointer);
                    _pointer = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Wraps one result object returned by Next. Like WbemEnumerator it has no finalizer, so
        /// its reference is released only by Dispose.
        /// </summary>
        internal class WbemObject : IDisposable
        {
            private IntPtr _pointer;
            private NativeMethods.GetPropertyDelegate _get;

            public WbemObject(IntPtr pointer)
            {
                _pointer = IntPtr.Zero;
                _pointer = pointer;
                // Applies the same blanket settings and swallowed-failure rule as the other
                // wrappers, here to the result object's proxy.
                SetObjectBlanket(_pointer);
            }

            private void SetObjectBlanket(IntPtr pointer)
            {
                if (!ManagementQuery.SecurityInitialized)
                {
                    return;
                }
                if (pointer != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(
                            pointer,
                            NativeMethods.RpcAuthnWinNt,
                            NativeMethods.RpcAuthzNone,
                            IntPtr.Zero,
                            NativeMethods.RpcAuthnLevelCall,
                            NativeMethods.RpcImpLevelImpersonate,
                            IntPtr.Zero,
                            NativeMethods.EoacNone);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Resolves the function at slot 4 on first use, passes the name as a BSTR with flags
            /// 0, and converts the returned variant with ComVariant.ToObject. The
            /// ArgumentNullException for a zero pointer is raised before the try block, so it
            /// reaches the caller. Failures inside the try block end as a null return.
            /// </summary>
            public unsafe object GetProperty(string name)
            {
                if (_get == null)
                {
                    if (_pointer == IntPtr.Zero)
                    {
                        throw new ArgumentNullException(StringResources.StringTable.Get(11864));
                    }
                    IntPtr* vtable = (IntPtr*)_pointer.ToPointer();
                    IntPtr function = Marshal.ReadIntPtr(*vtable, IntPtr.Size * NativeMethods.GetPropertySlot);
                    _get = Marshal.GetDelegateForFunctionPointer<NativeMethods.GetPropertyDelegate>(function);
                }
                IntPtr namePtr = NativeMethods.SysAllocString(name);
                try
                {
                    int result = _get(_pointer, namePtr, 0x0, out ComVariant value, out int type, out int flavor);
                    if (result < 0)
                    {
                        throw new COMException(StringResources.StringTable.Get(11884) + name + StringResources.StringTable.Get(11932), result);
                    }
                    return value.ToObject();
                }
                catch
                {
                    // This also catches the COMException thrown just above, so a negative HRESULT
                    // reaches the caller as null rather than as an exception.
                    return null;
                }
                finally
                {
                    // The name BSTR is freed on every path, including the null return from the
                    // catch.
                    NativeMethods.SysFreeString(namePtr);
                }
            }

            public void Dispose()
            {
                if (_pointer != IntPtr.Zero)
                {
                    Marshal.Release(_pointer);
                    _pointer = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Builds one ManagementQuery from the query text; each Query call runs it again and
        /// returns a new result with a new enumerator.
        /// </summary>
        internal class WmiQueryFacade
        {
            private ManagementQuery _query;
            public WmiQueryFacade(string query)
            {
                _query = new ManagementQuery(query);
            }
            internal IQueryResult Query()
            {
                return _query.Execute();
            }
        }

        /// <summary>
        /// Managed mirror of a VARIANT: a type tag, three reserved 16-bit words, then the value
        /// union. With a two-byte VariantType the header is 8 bytes, so Value begins at byte 8.
        /// </summary>
        internal struct ComVariant
        {
            internal VariantTypeFlags VariantType;
            public ushort Reserved1;
            public ushort Reserved2;
            public ushort Reserved3;
            public VariantValue Value;
            /// <summary>
            /// Converts scalar, string, date, currency, error and interface variants. By-reference,
            /// array and vector variants, Empty and Null, and every type in the last case group all
            /// yield null. Any exception during conversion also yields null, so a null result does
            /// not tell a real null apart from a failure.
            /// </summary>
            public object ToObject()
            {
                try
                {
                    if ((VariantType & VariantTypeFlags.ByRef) == VariantTypeFlags.ByRef)
                    {
                        return null;
                    }
                    if ((VariantType & VariantTypeFlags.Array) == VariantTypeFlags.Array)
                    {
                        return null;
                    }
                    if ((VariantType & VariantTypeFlags.Vector) == VariantTypeFlags.Vector)
                    {
                        return null;
                    }
                    // TypeMask strips the modifier flags, so the switch sees only the base type.
                    switch (VariantType & VariantTypeFlags.TypeMask)
                    {
                        case VariantTypeFlags.Empty:
                            return null;
                        case VariantTypeFlags.Null:
                            return null;
                        case VariantTypeFlags.I1:
                            return Value.SByteValue;
                        case VariantTypeFlags.I2:
                            return Value.Int16Value;
                        case VariantTypeFlags.I4:
                            return Value.Int32Value;
                        case VariantTypeFlags.I8:
                            return Value.Int64Value;
                        case VariantTypeFlags.UI1:
                            return Value.ByteValue;
                        case VariantTypeFlags.UI2:
                            return Value.UInt16Value;
                        case VariantTypeFlags.UI4:
                            return Value.UInt32Value;
                        case VariantTypeFlags.UI8:
                            return Value.UInt64Value;
                        // Int and UInt are read as 32-bit values.
                        case VariantTypeFlags.Int:
                            return Value.Int32Value;
                        case VariantTypeFlags.UInt:
                            return Value.UInt32Value;
                        case VariantTypeFlags.R4:
                            return Value.SingleValue;
                        case VariantTypeFlags.R8:
                            return Value.DoubleValue;
                        // VARIANT_BOOL holds -1 for true and 0 for false; any nonzero value maps
                        // to true.
                        case VariantTypeFlags.Bool:
                            return Value.BoolValue != 0;
                        // Each string case copies the text into a new managed string. BStr uses
                        // the length prefix, while LPStr and LPWStr read up to the terminating
                        // null.
                        case VariantTypeFlags.BStr:
                            return Marshal.PtrToStringBSTR(Value.StringPointer);
                        case VariantTypeFlags.LPStr:
                            return Marshal.PtrToStringAnsi(Value.StringPointer);
                        case VariantTypeFlags.LPWStr:
                            return Marshal.PtrToStringUni(Value.StringPointer);
                        // The value is an OLE Automation date: the whole part counts days from the
                        // OLE epoch and the fraction is the time of day, so a fraction of .5 is
                        // noon.
                        case VariantTypeFlags.Date:
                            return DateTime.FromOADate(Value.DateValue);
                        // Currency is a 64-bit integer scaled by 10,000, so a stored 12345 becomes
                        // 1.2345m.
                        case VariantTypeFlags.Currency:
                            return decimal.FromOACurrency(Value.CurrencyValue);
                        case VariantTypeFlags.Error:
                            return Value.ErrorValue;
                        // Non-null interface pointers are wrapped in a runtime callable wrapper,
                        // and a null pointer yields null instead of an exception.
                        case VariantTypeFlags.Unknown:
                            if (Value.UnknownPointer != IntPtr.Zero)
                            {
                                return Marshal.GetObjectForIUnknown(Value.UnknownPointer);
                            }
                            return null;
                        case VariantTypeFlags.Dispatch:
                            if (Value.DispatchPointer != IntPtr.Zero)
                            {
                                return Marshal.GetObjectForIUnknown(Value.DispatchPointer);
                            }
                            return null;
                        // HResult reads the same 32-bit ErrorValue slot as Error.
                        case VariantTypeFlags.HResult:
                            return Value.ErrorValue;
                        case VariantTypeFlags.Decimal:
                        case VariantTypeFlags.Ptr:
                        case VariantTypeFlags.SafeArray:
                        case VariantTypeFlags.CArray:
                        case VariantTypeFlags.UserDefined:
                        case VariantTypeFlags.Record:
                        case VariantTypeFlags.FileTime:
                        case VariantTypeFlags.Blob:
                        case VariantTypeFlags.Stream:
                        case VariantTypeFlags.Storage:
                        case VariantTypeFlags.StreamedObject:
                        case VariantTypeFlags.StoredObject:
                        case VariantTypeFlags.BlobObject:
                        case VariantTypeFlags.ClipboardFormat:
                        case VariantTypeFlags.Clsid:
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
            /// Every member but the last overlays offset 0, so reading a field reinterprets the
            /// same bytes, and ToObject picks the field that matches the type tag.
            /// RecordInfoPointer at offset 8 makes the union reach past the 8-byte scalars to hold
            /// a record's second pointer.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct VariantValue
            {
                [FieldOffset(0x0)]
                public sbyte SByteValue;
                [FieldOffset(0x0)]
                public short Int16Value;
                [FieldOffset(0x0)]
                public int Int32Value;
                [FieldOffset(0x0)]
                public long Int64Value;
                [FieldOffset(0x0)]
                public byte ByteValue;
                [FieldOffset(0x0)]
                public ushort UInt16Value;
                [FieldOffset(0x0)]
                public uint UInt32Value;
                [FieldOffset(0x0)]
                public ulong UInt64Value;
                /// <summary>
                /// 16 bits wide, matching VARIANT_BOOL.
                /// </summary>
                [FieldOffset(0x0)]
                public short BoolValue;
                [FieldOffset(0x0)]
                public int ErrorValue;
                [FieldOffset(0x0)]
                public float SingleValue;
                [FieldOffset(0x0)]
                public double DoubleValue;
                /// <summary>
                /// The raw scaled integer; the Currency case divides it by 10,000.
                /// </summary>
                [FieldOffset(0x0)]
                public long CurrencyValue;
                [FieldOffset(0x0)]
                public double DateValue;
                [FieldOffset(0x0)]
                public IntPtr StringPointer;
                [FieldOffset(0x0)]
                public IntPtr DispatchPointer;
                [FieldOffset(0x0)]
                public IntPtr UnknownPointer;
                [FieldOffset(0x0)]
                public IntPtr ArrayPointer;
                [FieldOffset(0x0)]
                public IntPtr RecordPointer;
                [FieldOffset(0x8)]
                public IntPtr RecordInfoPointer;
            }
        }

        /// <summary>
        /// Wraps one value: a null maps to empty text in GetValue and ToString, and to false in the
        /// bool conversion.
        /// </summary>
        internal class PropertyValue
        {
            private object _value;
            public PropertyValue(object value)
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
            /// A null wrapper or a null value gives false. Anything else goes through
            /// Convert.ToBoolean: a string must read True or False in any case, a nonzero number
            /// gives true, and a type that is not convertible throws.
            /// </summary>
            public static explicit operator bool(PropertyValue property)
            {
                if (property == null || property._value == null)
                {
                    return false;
                }
                return Convert.ToBoolean(property.GetValue());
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
        /// Parses three GUIDs from the string table on first access. A malformed string makes the
        /// Guid constructor throw, which surfaces as a TypeInitializationException on every later
        /// use of the class.
        /// </summary>
        internal static class ComGuids
        {
            internal static Guid LocatorClassId;
            internal static Guid LocatorInterfaceId;
            internal static Guid ServicesInterfaceId;
            static ComGuids()
            {
                // The locator class and interface IDs are the arguments to CoCreateInstance in
                // GetServices.
                LocatorClassId = new Guid(StringResources.StringTable.Get(11952));
                LocatorInterfaceId = new Guid(StringResources.StringTable.Get(12028));
                ServicesInterfaceId = new Guid(StringResources.StringTable.Get(12104));
            }
        }

        internal partial class ManagementQuery
        {
            /// <summary>
            /// [ThreadStatic] gives each thread its own slot, so a thread reuses its own
            /// connection, and a thread that has none connects on demand in GetServices.
            /// </summary>
            [ThreadStatic]
            private static WbemServices _services;
            /// <summary>
            /// Set by the static constructor; every blanket routine in this file reads it before
            /// calling CoSetProxyBlanket.
            /// </summary>
            internal static bool SecurityInitialized;
            /// <summary>
            /// Execute combines these three fields; the class name and the condition are skipped
            /// when null or empty.
            /// </summary>
            private string _queryText;
            private string _className;
            private string _condition;
            /// <summary>
            /// Calls CoInitializeSecurity with default authentication services, authentication
            /// level 0, impersonation level 3 and no capabilities. SecurityInitialized becomes true
            /// after the call whatever HRESULT it returns. It stays false only if the call itself
            /// throws, which the empty catch absorbs.
            /// </summary>
            static ManagementQuery()
            {
                try
                {
                    if (NativeMethods.CoInitializeSecurity2(IntPtr.Zero, -0x1, IntPtr.Zero, IntPtr.Zero, 0x0, 0x3, IntPtr.Zero, 0x0, IntPtr.Zero) == -0x7ffefee7)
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
            /// Returns this thread's cached connection when there is one. Otherwise it creates the
            /// locator as an in-process or local server, applies the blanket, connects, and stores
            /// the result for this thread. A nonzero HRESULT or a null locator returns null without
            /// caching anything, so the next call tries again.
            /// </summary>
            private static WbemServices GetServices()
            {
                WbemServices services = _services;
                if (services != null)
                {
                    return services;
                }
                if (NativeMethods.CoCreateInstance(ComGuids.LocatorClassId, IntPtr.Zero, ClassContext.InprocServer | ClassContext.LocalServer, ComGuids.LocatorInterfaceId, out IntPtr locator) != 0 || locator == IntPtr.Zero)
                {
                    return null;
                }
                if (SecurityInitialized)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(
                            locator,
                            NativeMethods.RpcAuthnWinNt,
                            NativeMethods.RpcAuthzNone,
                            IntPtr.Zero,
                            NativeMethods.RpcAuthnLevelCall,
                            NativeMethods.RpcImpLevelImpersonate,
                            IntPtr.Zero,
                            NativeMethods.EoacNone);
                    }
                    catch
                    {
                    }
                }
                // If ConnectServer returns null, storing it changes nothing in effect, because the
                // null check above makes the next call connect again.
                services = ConnectServer(locator);
                _services = services;
                return services;
            }

            /// <summary>
            /// Returns an empty QueryResult instead of throwing when no connection can be made.
            /// Otherwise it replaces every occurrence of a string-table placeholder with
            /// _className, and appends a string-table separator plus _condition when a condition is
            /// set. The finished query runs through ExecQuery; a COMException from a failed query
            /// reaches the caller, and on success the enumerator is stored on the result.
            /// </summary>
            public IQueryResult Execute()
            {
                WbemServices services = GetServices();
                if (services == null)
                {
                    return new QueryResult();
                }
                string query = _queryText;
                if (!string.IsNullOrEmpty(_className))
                {
                    query = query.Replace(StringResources.StringTable.Get(2052), _className);
                }
                if (!string.IsNullOrEmpty(_condition))
                {
                    query = query + StringResources.StringTable.Get(1110) + _condition;
                }
                WbemEnumerator enumerator = services.ExecQuery(StringResources.StringTable.Get(12180), query);
                return new QueryResult() { Enumerator = enumerator };
            }
        }
    }
}
