/*
 * Runs COM queries by calling native functions straight from interface vtables and turns the
 * results into managed values, and also parses compact date strings. WmiQuery passes work to
 * WmiSearcher.Execute, which gets a per-thread cached services object through CoCreateInstance and
 * ConnectServer, builds the query text and calls WmiServices.ExecQuery. That returns a
 * WmiEnumerator, whose Next yields WmiClassObject items; their GetProperty fills a Variant that
 * ToObject converts, and WmiPropertyValue wraps the result. The static flag
 * WmiSearcher.SecurityInitialized is set by that class's static constructor and read by every
 * SetProxyBlanket. Each wrapper releases the COM reference it holds when disposed.
 */
#pragma warning disable

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal partial class CipherLicenseProvider : LicenseProvider
    {
        internal partial class EncryptedStatusLoader
        {
            /// <summary>
            /// Reads value as four-digit year, two-digit month and two-digit day, with optional
            /// two-digit hour and minute at offsets 8 and 10. For example, "202403151230" gives
            /// 2024-03-15 12:30. An eight-character value such as "20240315" takes its hour and
            /// minute from the two default strings. A value shorter than 8 characters throws from
            /// Substring. A longer one needs at least 12 characters, since Substring(10, 2) reads
            /// up to index 11. Non-numeric parts throw FormatException from Convert.ToInt32, and
            /// out-of-range fields throw from the DateTime constructor.
            /// </summary>
            internal DateTime ParseDate(string value)
            {
                string text = value.Substring(0, 4);
                string text2 = value.Substring(4, 2);
                string text3 = value.Substring(6, 2);
                string text4 = Encryption.ProtectionHelper.DecryptResourceString(5206);
                string text5 = Encryption.ProtectionHelper.DecryptResourceString(712);
                // Hour and minute are read only when the value is longer than the bare date.
                bool flag = value.Length > 8;
                if (flag)
                {
                    text4 = value.Substring(8, 2);
                    text5 = value.Substring(10, 2);
                }
                // A value ending in this suffix is taken as UTC and converted to local time. Any
                // other value becomes a DateTime of Unspecified kind. The suffix check looks at
                // the whole string and is separate from the length test above.
                bool flag2 = value.EndsWith(Encryption.ProtectionHelper.DecryptResourceString(5212));
                DateTime result;
                if (flag2)
                {
                    result = new DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), 0, DateTimeKind.Utc).ToLocalTime();
                }
                else
                {
                    result = new DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), 0);
                }
                return result;
            }
        }

        /// <summary>
        /// Holds the P/Invoke entry points, the delegate signatures used to call vtable slots, and
        /// the numeric constants those calls use.
        /// </summary>
        private class NativeMethods
        {
            public NativeMethods()
            {
            }

            /// <summary>
            /// Sets process-wide COM security. It is called once, from the WmiSearcher static
            /// constructor.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);

            [DllImport("ole32.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "CoCreateInstance")]
            internal static extern int CoCreateInstance(in Guid rclsid, IntPtr p1, CipherLicenseProvider.ClassContext p2, in Guid riid, out IntPtr p4);

            [DllImport("oleaut32.dll", CharSet = CharSet.Unicode, EntryPoint = "SysAllocString")]
            internal static extern IntPtr SysAllocString(string p0);

            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(IntPtr p0);

            /// <summary>
            /// Sets authentication and impersonation on a single interface proxy. A blanket applies
            /// per proxy, so each wrapper sets it again on the pointer it receives.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(IntPtr p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6, uint p7);

            /// <summary>
            /// Matches a vtable function that fills one interface pointer and a count of items
            /// returned.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int EnumNextDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj, out uint returned);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int EnumResetDelegate(IntPtr pThis);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(IntPtr pThis, IntPtr networkResource, IntPtr user, IntPtr password, IntPtr locale, int securityFlags, IntPtr strAuthority, IntPtr pCtx, out IntPtr ppNamespace);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags, IntPtr pCtx, out IntPtr ppEnum);

            /// <summary>
            /// Matches the vtable function that reads a named property into a Variant. The type and
            /// flavor outputs are discarded by GetProperty.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetPropertyDelegate(IntPtr pThis, IntPtr wszName, int lFlags, out CipherLicenseProvider.Variant pVal, out int pType, out int pFlavor);

            internal const uint RpcAuthnWinNt = 10u;

            internal const uint RpcAuthzNone = 0u;

            internal const uint RpcAuthnLevelNone = 1u;

            internal const uint RpcAuthnLevelCall = 3u;

            internal const uint RpcImpLevelImpersonate = 3u;

            internal const uint EoacNone = 0u;

            /// <summary>
            /// Has the same bit pattern as the signed value -2147417831 that the WmiSearcher static
            /// constructor compares against.
            /// </summary>
            internal const uint RpcETooLate = 2147549465u;

            internal const int ImpersonationLevel = 3;

            /// <summary>
            /// Vtable index counted from the start of the table, so it includes the three IUnknown
            /// entries. The code reads the pointer at IntPtr.Size times this index.
            /// </summary>
            internal const int ExecQuerySlot = 20;

            internal const int NextSlot = 4;

            internal const int GetSlot = 4;

            internal const int ResetSlot = 3;
        }

        /// <summary>
        /// Owns one reference to the services interface pointer and releases it on Dispose or
        /// finalization.
        /// </summary>
        internal class WmiServices : IDisposable
        {
            public WmiServices(IntPtr pointer)
            {
                _pointer = IntPtr.Zero;
                _pointer = pointer;
                SetProxyBlanket(_pointer);
            }

            /// <summary>
            /// Applies the blanket only once security setup has run. Reading
            /// WmiSearcher.SecurityInitialized triggers that class's static constructor first. The
            /// arguments 10, 0, 3 and 3 equal RpcAuthnWinNt, RpcAuthzNone, RpcAuthnLevelCall and
            /// RpcImpLevelImpersonate. The returned HRESULT is ignored, and exceptions are
            /// swallowed, so a failed blanket does not stop construction.
            /// </summary>
            private void SetProxyBlanket(IntPtr pointer)
            {
                bool flag = !CipherLicenseProvider.WmiSearcher.SecurityInitialized;
                if (!flag)
                {
                    bool flag2 = pointer != IntPtr.Zero;
                    if (flag2)
                    {
                        try
                        {
                            CipherLicenseProvider.NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            /// <summary>
            /// Caches the ExecQuery function pointer in this instance on first use. The object's
            /// first pointer-sized field is its vtable, and entry 20 is the slot named
            /// ExecQuerySlot. Both strings are passed as BSTRs. A negative HRESULT throws
            /// COMException. On success the caller owns the returned enumerator and must dispose
            /// it.
            /// </summary>
            public unsafe CipherLicenseProvider.WmiEnumerator ExecQuery(string language, string query)
            {
                bool flag = _execQuery == null;
                if (flag)
                {
                    IntPtr* intPtr = (IntPtr*)_pointer.ToPointer();
                    IntPtr @delegate = Marshal.ReadIntPtr(*intPtr, IntPtr.Size * 20);
                    _execQuery = Marshal.GetDelegateForFunctionPointer<CipherLicenseProvider.NativeMethods.ExecQueryDelegate>(@delegate);
                }
                IntPtr hstring = CipherLicenseProvider.NativeMethods.SysAllocString(language);
                IntPtr hstring2 = CipherLicenseProvider.NativeMethods.SysAllocString(query);
                IntPtr ptr;
                int num = _execQuery(_pointer, hstring, hstring2, 0, IntPtr.Zero, out ptr);
                bool flag2 = num < 0;
                if (flag2)
                {
                    throw new COMException(Encryption.ProtectionHelper.DecryptResourceString(10306), num);
                }
                CipherLicenseProvider.NativeMethods.SysFreeString(hstring);
                CipherLicenseProvider.NativeMethods.SysFreeString(hstring2);
                return new CipherLicenseProvider.WmiEnumerator(ptr);
            }

            /// <summary>
            /// Guarded by _disposed and by zeroing _pointer, so repeated calls and the finalizer
            /// release the reference at most once.
            /// </summary>
            private void Dispose(bool disposing)
            {
                bool flag = _disposed;
                if (!flag)
                {
                    bool flag2 = _pointer != IntPtr.Zero;
                    if (flag2)
                    {
                        Marshal.Release(_pointer);
                        _pointer = IntPtr.Zero;
                    }
                    _disposed = true;
                }
            }

            ~WmiServices()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private IntPtr _pointer;

            private NativeMethods.ExecQueryDelegate _execQuery;

            private bool _disposed;
        }

        /// <summary>
        /// Wraps an enumerator interface pointer and lazily binds its Reset and Next vtable slots.
        /// </summary>
        internal class WmiEnumerator : IDisposable
        {
            public WmiEnumerator(IntPtr pointer)
            {
                _pointer = IntPtr.Zero;
                _pointer = pointer;
                SetProxyBlanket(_pointer);
            }

            private void SetProxyBlanket(IntPtr pointer)
            {
                bool flag = !CipherLicenseProvider.WmiSearcher.SecurityInitialized;
                if (!flag)
                {
                    bool flag2 = pointer != IntPtr.Zero;
                    if (flag2)
                    {
                        try
                        {
                            CipherLicenseProvider.NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            /// <summary>
            /// Resets the enumeration through vtable slot 3. A zero pointer throws
            /// ArgumentNullException, and a negative HRESULT throws COMException.
            /// </summary>
            public unsafe void Reset()
            {
                bool flag = _pointer == IntPtr.Zero;
                if (flag)
                {
                    throw new ArgumentNullException(Encryption.ProtectionHelper.DecryptResourceString(10342));
                }
                bool flag2 = _reset == null;
                if (flag2)
                {
                    IntPtr* intPtr = (IntPtr*)_pointer.ToPointer();
                    IntPtr @delegate = Marshal.ReadIntPtr(*intPtr, IntPtr.Size * 3);
                    _reset = Marshal.GetDelegateForFunctionPointer<CipherLicenseProvider.NativeMethods.EnumResetDelegate>(@delegate);
                }
                int num = _reset(_pointer);
                bool flag3 = num < 0;
                if (flag3)
                {
                    throw new COMException(Encryption.ProtectionHelper.DecryptResourceString(10364), num);
                }
            }

            /// <summary>
            /// Both out values are cleared before any check, so on an exception the caller still
            /// sees null and 0. The Next function comes from vtable slot 4. classObject stays null
            /// when returned is 0, for example at the end of the sequence, so callers stop on a
            /// null object or a zero count.
            /// </summary>
            public unsafe void Next(int timeout, uint count, out CipherLicenseProvider.WmiClassObject classObject, out uint returned)
            {
                classObject = null;
                returned = 0u;
                bool flag = _pointer == IntPtr.Zero;
                if (flag)
                {
                    throw new ArgumentNullException(Encryption.ProtectionHelper.DecryptResourceString(10342));
                }
                bool flag2 = _next == null;
                if (flag2)
                {
                    IntPtr* intPtr = (IntPtr*)_pointer.ToPointer();
                    IntPtr @delegate = Marshal.ReadIntPtr(*intPtr, IntPtr.Size * 4);
                    _next = Marshal.GetDelegateForFunctionPointer<CipherLicenseProvider.NativeMethods.EnumNextDelegate>(@delegate);
                }
                IntPtr pointer;
                int num = _next(_pointer, timeout, count, out pointer, out returned);
                bool flag3 = num < 0;
                if (flag3)
                {
                    throw new COMException(Encryption.ProtectionHelper.DecryptResourceString(10448), num);
                }
                bool flag4 = returned > 0U;
                if (flag4)
                {
                    classObject = new CipherLicenseProvider.WmiClassObject(pointer);
                }
            }

            /// <summary>
            /// Releases the enumerator reference. _pointer is not cleared afterwards.
            /// </summary>
            public void Dispose()
            {
                bool flag = _pointer != IntPtr.Zero;
                if (flag)
                {
                    Marshal.Release(_pointer);
                }
            }

            private IntPtr _pointer;

            private NativeMethods.EnumResetDelegate _reset;

            private NativeMethods.EnumNextDelegate _next;
        }

        /// <summary>
        /// Wraps one returned object pointer, which it owns, and binds its property getter from
        /// vtable slot 4 on first use.
        /// </summary>
        internal class WmiClassObject : IDisposable
        {
            public WmiClassObject(IntPtr pointer)
            {
                _pointer = IntPtr.Zero;
                _pointer = pointer;
                SetProxyBlanket(_pointer);
            }

            private void SetProxyBlanket(IntPtr pointer)
            {
                bool flag = !CipherLicenseProvider.WmiSearcher.SecurityInitialized;
                if (!flag)
                {
                    bool flag2 = pointer != IntPtr.Zero;
                    if (flag2)
                    {
                        try
                        {
                            CipherLicenseProvider.NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            /// <summary>
            /// Checks the null pointer only while binding, and that ArgumentNullException is thrown
            /// outside the try, so it reaches the caller. The COMException for a negative HRESULT
            /// is thrown inside the try and caught below. As a result, a failed or missing property
            /// gives null, as does any conversion failure. The BSTR name is freed in finally on
            /// every path.
            /// </summary>
            public unsafe object GetProperty(string name)
            {
                bool flag = _get == null;
                if (flag)
                {
                    bool flag2 = _pointer == IntPtr.Zero;
                    if (flag2)
                    {
                        throw new ArgumentNullException(Encryption.ProtectionHelper.DecryptResourceString(10530));
                    }
                    IntPtr* intPtr = (IntPtr*)_pointer.ToPointer();
                    IntPtr @delegate = Marshal.ReadIntPtr(*intPtr, IntPtr.Size * 4);
                    _get = Marshal.GetDelegateForFunctionPointer<CipherLicenseProvider.NativeMethods.GetPropertyDelegate>(@delegate);
                }
                IntPtr hstring = CipherLicenseProvider.NativeMethods.SysAllocString(name);
                object result;
                try
                {
                    CipherLicenseProvider.Variant value;
                    int num3;
                    int num;
                    int num2 = _get(_pointer, hstring, 0, out value, out num3, out num);
                    bool flag3 = num2 < 0;
                    if (flag3)
                    {
                        throw new COMException(Encryption.ProtectionHelper.DecryptResourceString(10550) + name + Encryption.ProtectionHelper.DecryptResourceString(10598), num2);
                    }
                    result = value.ToObject();
                }
                catch
                {
                    result = null;
                }
                finally
                {
                    CipherLicenseProvider.NativeMethods.SysFreeString(hstring);
                }
                return result;
            }

            /// <summary>
            /// Releases the object reference. _pointer is not cleared afterwards.
            /// </summary>
            public void Dispose()
            {
                bool flag = _pointer != IntPtr.Zero;
                if (flag)
                {
                    Marshal.Release(_pointer);
                }
            }

            private IntPtr _pointer;

            private NativeMethods.GetPropertyDelegate _get;
        }

        /// <summary>
        /// Thin wrapper that builds one WmiSearcher from the query text and forwards Execute to it.
        /// </summary>
        internal class WmiQuery
        {
            public WmiQuery(string query)
            {
                _searcher = new CipherLicenseProvider.WmiSearcher(query);
            }

            internal CipherLicenseProvider.WmiResultSet Execute()
            {
                return _searcher.Execute();
            }

            private WmiSearcher _searcher;
        }

        /// <summary>
        /// Sequential layout: a type tag and three reserved ushort fields form the header, and Data
        /// follows them. The struct must line up with the native variant that GetPropertyDelegate
        /// fills by value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct Variant
        {
            internal CipherLicenseProvider.VariantType VarType;

            public ushort Reserved1;

            public ushort Reserved2;

            public ushort Reserved3;

            public CipherLicenseProvider.Variant.VariantUnion Data;

            /// <summary>
            /// Returns null for by-reference, array or vector variants. For other tags it masks the
            /// tag with TypeMask and reads the matching union member. Any exception, for example
            /// from string or COM object conversion, also gives null.
            /// </summary>
            public object ToObject()
            {
                object result;
                try
                {
                    bool flag = (VarType & CipherLicenseProvider.VariantType.ByRef) == CipherLicenseProvider.VariantType.ByRef;
                    bool flag2 = (VarType & CipherLicenseProvider.VariantType.Array) == CipherLicenseProvider.VariantType.Array;
                    bool flag3 = (VarType & CipherLicenseProvider.VariantType.Vector) == CipherLicenseProvider.VariantType.Vector;
                    if (flag || flag2 || flag3)
                    {
                        result = null;
                    }
                    else
                    {
                        switch (VarType & CipherLicenseProvider.VariantType.TypeMask)
                        {
                            case CipherLicenseProvider.VariantType.I1:
                                result = Data.SByteValue;
                                break;
                            case CipherLicenseProvider.VariantType.I2:
                                result = Data.ShortValue;
                                break;
                            case CipherLicenseProvider.VariantType.I4:
                                result = Data.IntValue;
                                break;
                            case CipherLicenseProvider.VariantType.I8:
                                result = Data.LongValue;
                                break;
                            case CipherLicenseProvider.VariantType.UI1:
                                result = Data.ByteValue;
                                break;
                            case CipherLicenseProvider.VariantType.UI2:
                                result = Data.UShortValue;
                                break;
                            case CipherLicenseProvider.VariantType.UI4:
                                result = Data.UIntValue;
                                break;
                            case CipherLicenseProvider.VariantType.UI8:
                                result = Data.ULongValue;
                                break;
                            case CipherLicenseProvider.VariantType.Int:
                                result = Data.IntValue;
                                break;
                            case CipherLicenseProvider.VariantType.UInt:
                                result = Data.UIntValue;
                                break;
                            case CipherLicenseProvider.VariantType.R4:
                                result = Data.FloatValue;
                                break;
                            case CipherLicenseProvider.VariantType.R8:
                                result = Data.DoubleValue;
                                break;
                            case CipherLicenseProvider.VariantType.Bool:
                                // Any nonzero 16-bit value counts as true, so both -1 and 1 map to
                                // true.
                                result = Data.BoolValue != 0;
                                break;
                            case CipherLicenseProvider.VariantType.BStr:
                                result = Marshal.PtrToStringBSTR(Data.StringPointer);
                                break;
                            case CipherLicenseProvider.VariantType.LPStr:
                                result = Marshal.PtrToStringAnsi(Data.StringPointer);
                                break;
                            case CipherLicenseProvider.VariantType.LPWStr:
                                result = Marshal.PtrToStringUni(Data.StringPointer);
                                break;
                            case CipherLicenseProvider.VariantType.Date:
                                // The double counts days from 1899-12-30. For example, 2.5 gives
                                // 1900-01-01 12:00.
                                result = DateTime.FromOADate(Data.DateValue);
                                break;
                            case CipherLicenseProvider.VariantType.Currency:
                                // The 64-bit integer is scaled by 10000. For example, 12345 gives
                                // 1.2345m.
                                result = decimal.FromOACurrency(Data.CurrencyValue);
                                break;
                            case CipherLicenseProvider.VariantType.Error:
                                result = Data.ErrorValue;
                                break;
                            case CipherLicenseProvider.VariantType.Unknown:
                                // A null pointer gives null. Otherwise the pointer is turned into
                                // a runtime callable wrapper.
                                result = Data.UnknownPointer != IntPtr.Zero ? Marshal.GetObjectForIUnknown(Data.UnknownPointer) : null;
                                break;
                            case CipherLicenseProvider.VariantType.Dispatch:
                                result = Data.DispatchPointer != IntPtr.Zero ? Marshal.GetObjectForIUnknown(Data.DispatchPointer) : null;
                                break;
                            case CipherLicenseProvider.VariantType.HResult:
                                result = Data.ErrorValue;
                                break;
                            default:
                                result = null;
                                break;
                        }
                    }
                }
                catch
                {
                    result = null;
                }
                return result;
            }

            /// <summary>
            /// Every value member overlays offset 0, so only the member matching the tag is
            /// meaningful. RecordInfoPointer sits at offset 8, after RecordPointer, for the
            /// two-pointer record form.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct VariantUnion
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
                public IntPtr StringPointer;

                [FieldOffset(0)]
                public IntPtr DispatchPointer;

                [FieldOffset(0)]
                public IntPtr UnknownPointer;

                [FieldOffset(0)]
                public IntPtr ArrayPointer;

                [FieldOffset(0)]
                public IntPtr RecordPointer;

                [FieldOffset(8)]
                public IntPtr RecordInfoPointer;
            }
        }

        /// <summary>
        /// Holds one converted property value and supplies null-tolerant string and boolean views
        /// of it.
        /// </summary>
        internal class WmiPropertyValue
        {
            public WmiPropertyValue(object value)
            {
                _value = value;
            }

            [SpecialName]
            public object GetValue()
            {
                // A null value is reported as an empty string rather than null.
                bool flag = _value == null;
                object value;
                if (flag)
                {
                    value = string.Empty;
                }
                else
                {
                    value = _value;
                }
                return value;
            }

            /// <summary>
            /// A null wrapper or null value gives false. Any other value goes through
            /// Convert.ToBoolean, which maps nonzero numbers to true, parses "True" or "False"
            /// strings, and throws FormatException on other strings.
            /// </summary>
            public static explicit operator bool(CipherLicenseProvider.WmiPropertyValue propertyValue)
            {
                bool flag = propertyValue == null || propertyValue._value == null;
                bool result;
                if (flag)
                {
                    result = false;
                }
                else
                {
                    result = Convert.ToBoolean(propertyValue.GetValue());
                }
                return result;
            }

            public override string ToString()
            {
                bool flag = _value == null;
                string result;
                if (flag)
                {
                    result = string.Empty;
                }
                else
                {
                    result = _value.ToString();
                }
                return result;
            }

            private object _value;
        }

        /// <summary>
        /// Parses three GUIDs once, on first access. A string that is not a valid GUID throws
        /// FormatException, which surfaces as TypeInitializationException on every later use of
        /// this class.
        /// </summary>
        internal static class ComGuids
        {
            static ComGuids()
            {
                WbemLocatorClsid = new Guid(Encryption.ProtectionHelper.DecryptResourceString(10618));
                WbemLocatorIid = new Guid(Encryption.ProtectionHelper.DecryptResourceString(10694));
                WbemServicesIid = new Guid(Encryption.ProtectionHelper.DecryptResourceString(10770));
            }

            internal static Guid WbemLocatorClsid;

            internal static Guid WbemLocatorIid;

            internal static Guid WbemServicesIid;
        }

        internal partial class WmiSearcher
        {
            /// <summary>
            /// Runs once per application domain, before any read of SecurityInitialized. The call
            /// passes -1 authentication services, a default authentication level of 0, and
            /// impersonation level 3. The comparison value equals RpcETooLate. SecurityInitialized
            /// ends true whenever the call returns, whatever its HRESULT, and stays false only if
            /// the call throws.
            /// </summary>
            static WmiSearcher()
            {
                try
                {
                    int num = CipherLicenseProvider.NativeMethods.CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero);
                    bool flag = num == -2147417831;
                    if (flag)
                    {
                        CipherLicenseProvider.WmiSearcher.SecurityInitialized = true;
                    }
                    CipherLicenseProvider.WmiSearcher.SecurityInitialized = true;
                }
                catch
                {
                }
            }

            /// <summary>
            /// Returns the current thread's cached services object, or creates one. The locator is
            /// created with CoCreateInstance, given a proxy blanket when security is set, and
            /// handed to ConnectServer. A failed HRESULT or a null locator returns null, and
            /// nothing is cached then, so the next call tries again.
            /// </summary>
            private static CipherLicenseProvider.WmiServices GetServices()
            {
                CipherLicenseProvider.WmiServices services = CipherLicenseProvider.WmiSearcher._services;
                bool flag = services != null;
                CipherLicenseProvider.WmiServices result;
                if (flag)
                {
                    result = services;
                }
                else
                {
                    IntPtr intPtr;
                    int num = CipherLicenseProvider.NativeMethods.CoCreateInstance(CipherLicenseProvider.ComGuids.WbemLocatorClsid, IntPtr.Zero, CipherLicenseProvider.ClassContext.InprocOrLocalServer, CipherLicenseProvider.ComGuids.WbemLocatorIid, out intPtr);
                    bool flag2 = num != 0 || intPtr == IntPtr.Zero;
                    if (flag2)
                    {
                        result = null;
                    }
                    else
                    {
                        bool flag3 = CipherLicenseProvider.WmiSearcher.SecurityInitialized;
                        if (flag3)
                        {
                            try
                            {
                                CipherLicenseProvider.NativeMethods.CoSetProxyBlanket(intPtr, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                            }
                            catch
                            {
                            }
                        }
                        services = ConnectServer(intPtr);
                        // _services is ThreadStatic, so each thread connects once and reuses only
                        // its own connection.
                        CipherLicenseProvider.WmiSearcher._services = services;
                        result = services;
                    }
                }
                return result;
            }

            /// <summary>
            /// Without a connection, this returns a WmiEnumeratorResultSet that has no Enumerator
            /// assigned instead of throwing. Otherwise the class name replaces the placeholder text
            /// first, and the separator and condition are appended after it. Because of that order,
            /// placeholder text inside _condition is left unreplaced. A failing query lets the
            /// COMException from ExecQuery propagate.
            /// </summary>
            public CipherLicenseProvider.WmiResultSet Execute()
            {
                CipherLicenseProvider.WmiServices services = CipherLicenseProvider.WmiSearcher.GetServices();
                bool flag = services == null;
                CipherLicenseProvider.WmiResultSet result;
                if (flag)
                {
                    result = new CipherLicenseProvider.WmiEnumeratorResultSet();
                }
                else
                {
                    string text = _query;
                    bool flag2 = !string.IsNullOrEmpty(_className);
                    if (flag2)
                    {
                        text = text.Replace(Encryption.ProtectionHelper.DecryptResourceString(744), _className);
                    }
                    bool flag3 = !string.IsNullOrEmpty(_condition);
                    if (flag3)
                    {
                        text = text + Encryption.ProtectionHelper.DecryptResourceString(10846) + _condition;
                    }
                    CipherLicenseProvider.WmiEnumerator enumerator = services.ExecQuery(Encryption.ProtectionHelper.DecryptResourceString(10852), text);
                    result = new CipherLicenseProvider.WmiEnumeratorResultSet
                    {
                        Enumerator = enumerator
                    };
                }
                return result;
            }

            [ThreadStatic]
            private static CipherLicenseProvider.WmiServices _services;

            internal static bool SecurityInitialized;

            private string _query;

            private string _className;

            private string _condition;
        }
    }
}
