/*
 * Reads values from a COM query service by calling its interface methods through raw vtable
 * pointers instead of interop interfaces, and parses compact date stamps. WmiQuery.Execute gets a
 * per-thread namespace object created with CoCreateInstance, builds the query text and calls
 * ComNamespace.ExecQuery, which returns a ComEnumerator. Its Next yields ComPropertyReader items,
 * whose GetProperty decodes a ComVariant into a managed object. Each wrapper owns one COM
 * reference, releases it on Dispose, and applies the same proxy blanket when WmiQuery's static
 * constructor has set securityInitialized. Delegates for vtable entries are bound on first use and
 * cached per instance.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal partial class AccountLicenseProvider : LicenseProvider
    {
        internal partial class DateStampParser
        {
            /// <summary>
            /// Reads the stamp by fixed position: characters 0-3 are the year, 4-5 the month and
            /// 6-7 the day. When the stamp is longer than eight characters, 8-9 are the hour and
            /// 10-11 the minute, and seconds are always zero. For example, "202403151230" without
            /// the trailing marker gives 2024-03-15 12:30. A stamp shorter than eight characters,
            /// or one with nine to eleven, makes Substring throw ArgumentOutOfRangeException, and
            /// non-digit parts make Convert.ToInt32 throw FormatException.
            /// </summary>
            internal DateTime Parse(string stamp)
            {
                string year = stamp.Substring(0, 4);
                string month = stamp.Substring(4, 2);
                string day = stamp.Substring(6, 2);
                // Date-only stamps take hour and minute from these stored strings, which must also
                // parse as in-range integers because they feed the same DateTime constructor.
                string hour = Helpers.AesAlgorithmFactory.GetString(5626);
                string minute = Helpers.AesAlgorithmFactory.GetString(1106);
                if (stamp.Length > 8)
                {
                    hour = stamp.Substring(8, 2);
                    minute = stamp.Substring(10, 2);
                }
                // A stamp ending in this marker is read as UTC and converted to the machine's
                // local time, so the result has DateTimeKind.Local.
                if (stamp.EndsWith(Helpers.AesAlgorithmFactory.GetString(5632)))
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                // Otherwise the parts are used as they stand and the DateTime has Unspecified
                // kind; an out-of-range part such as month 13 throws ArgumentOutOfRangeException.
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
            }
        }

        /// <summary>
        /// Holds P/Invoke entry points into ole32 and oleaut32, the security values passed to them,
        /// and stdcall delegate shapes for vtable entries called by index. Each delegate takes the
        /// interface pointer as its first argument, as every COM method does.
        /// </summary>
        private class NativeMethods
        {
            /// <summary>
            /// These are the authentication service, authorization service, authentication levels,
            /// impersonation level and capability flags; the literals passed to CoSetProxyBlanket
            /// in this file use the same values.
            /// </summary>
            internal const uint RpcAuthnWinNt = 10u;

            internal const uint RpcAuthzNone = 0u;

            internal const uint RpcAuthnLevelNone = 1u;

            internal const uint RpcAuthnLevelCall = 3u;

            internal const uint RpcImpLevelImpersonate = 3u;

            internal const uint EoacNone = 0u;

            /// <summary>
            /// Has the same bits as the int -2147417831 that WmiQuery's static constructor compares
            /// with the CoInitializeSecurity result, since 4294967296 - 2147549465 = 2147417831.
            /// </summary>
            internal const uint RpcETooLate = 2147549465u;

            /// <summary>
            /// Vtable slot indexes are counted in pointers from the start of the table, so entry i
            /// is read at byte offset i * nint.Size. Slot 20 therefore sits at 160 bytes in a
            /// 64-bit process and 80 in a 32-bit one. ExecQuery, Reset, Next and GetProperty repeat
            /// these numbers as literals.
            /// </summary>
            internal const int ConnectServerSlot = 3;

            internal const int ExecQuerySlot = 20;

            internal const int NextSlot = 4;

            internal const int GetSlot = 4;

            internal const int ResetSlot = 3;

            /// <summary>
            /// Returns an HRESULT instead of throwing, so callers compare it themselves; a missing
            /// library surfaces as an exception, which WmiQuery's static constructor catches.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity(nint securityDescriptor, int authServiceCount, nint authServices, nint reserved1, int authnLevel, int impLevel, nint authList, int capabilities, nint reserved3);

            /// <summary>
            /// The GUIDs are passed by reference to match the native pointers; on success, instance
            /// holds a reference that the receiver must release.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
            internal static extern int CoCreateInstance([In] in Guid rclsid, nint outer, AccountLicenseProvider.ClassContext context, [In] in Guid riid, out nint instance);

            /// <summary>
            /// Allocates a BSTR copy of the string, which must later be released with
            /// SysFreeString.
            /// </summary>
            [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
            internal static extern nint SysAllocString(string text);

            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(nint bstr);

            /// <summary>
            /// Sets the authentication and impersonation used for calls made through the given
            /// proxy; each wrapper calls it once on the pointer it receives.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(nint proxy, uint authnService, uint authzService, nint serverPrincipalName, uint authnLevel, uint impLevel, nint authInfo, uint capabilities);

            /// <summary>
            /// Asks for up to count items, waiting at most timeout, and reports in returned how
            /// many were produced.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int NextDelegate(nint pThis, int timeout, uint count, out nint ppObj, out uint returned);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ResetDelegate(nint pThis);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(nint pThis, nint networkResource, nint user, nint password, nint locale, int securityFlags, nint strAuthority, nint pCtx, out nint ppNamespace);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(nint pThis, nint queryLanguage, nint query, int lFlags, nint pCtx, out nint ppEnum);

            /// <summary>
            /// Reads a named property into a VARIANT-shaped ComVariant; GetProperty ignores the
            /// type and flavor outputs.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetPropertyDelegate(nint pThis, nint wszName, int lFlags, out AccountLicenseProvider.ComVariant pVal, out int pType, out int pFlavor);
        }

        /// <summary>
        /// Owns one reference to the object returned by GetNamespace and issues queries through
        /// vtable slot 20. The reference is released once, either by Dispose or, if that never
        /// runs, by the finalizer; the disposed flag keeps both from releasing it.
        /// </summary>
        internal class ComNamespace : IDisposable
        {
            private nint pointer;

            /// <summary>
            /// Bound on the first ExecQuery call and reused for later calls on this instance.
            /// </summary>
            private AccountLicenseProvider.NativeMethods.ExecQueryDelegate execQuery;

            private bool disposed;

            public ComNamespace(nint pointer)
            {
                this.pointer = nint.Zero;
                this.pointer = pointer;
                SetProxyBlanket(this.pointer);
            }

            /// <summary>
            /// Skipped entirely when WmiQuery.securityInitialized is false, and failures are
            /// swallowed so construction does not throw here. The arguments match RpcAuthnWinNt,
            /// RpcAuthzNone, RpcAuthnLevelCall, RpcImpLevelImpersonate and EoacNone.
            /// </summary>
            private void SetProxyBlanket(nint proxy)
            {
                if (!AccountLicenseProvider.WmiQuery.securityInitialized)
                {
                    return;
                }
                if (proxy != nint.Zero)
                {
                    try
                    {
                        AccountLicenseProvider.NativeMethods.CoSetProxyBlanket(proxy, 10u, 0u, nint.Zero, 3u, 3u, nint.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Passes the language and query as BSTRs, with flags 0 and no context. A negative
            /// HRESULT becomes a COMException carrying that code, and non-negative codes count as
            /// success. The returned pointer goes to a new ComEnumerator, which then owns it, so
            /// the caller must dispose that enumerator.
            /// </summary>
            public unsafe AccountLicenseProvider.ComEnumerator ExecQuery(string language, string query)
            {
                nint languageBstr, queryBstr;
                int result;
                nint enumerator;
                if (execQuery == null)
                {
                    // The first pointer-sized value at the object's address is the vtable address,
                    // and the entry is read at offset 20 * nint.Size from it.
                    nint* vtable = (nint*)pointer.ToPointer();
                    nint function = Marshal.ReadIntPtr(*vtable, nint.Size * 20);
                    execQuery = Marshal.GetDelegateForFunctionPointer<AccountLicenseProvider.NativeMethods.ExecQueryDelegate>(function);
                }
                languageBstr = AccountLicenseProvider.NativeMethods.SysAllocString(language);
                queryBstr = AccountLicenseProvider.NativeMethods.SysAllocString(query);
                result = execQuery(pointer, languageBstr, queryBstr, 0, nint.Zero, out enumerator);
                if (result < 0)
                {
                    throw new COMException(Helpers.AesAlgorithmFactory.GetString(10726), result);
                }
                AccountLicenseProvider.NativeMethods.SysFreeString(languageBstr);
                AccountLicenseProvider.NativeMethods.SysFreeString(queryBstr);
                return new AccountLicenseProvider.ComEnumerator(enumerator);
            }

            /// <summary>
            /// On the finalizer path, the COM reference is released if Dispose was never called.
            /// </summary>
            ~ComNamespace()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Repeated calls do nothing: after Release the pointer is zeroed and the flag is set,
            /// so later calls return at once.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (disposed)
                {
                    return;
                }
                if (pointer != nint.Zero)
                {
                    Marshal.Release(pointer);
                    pointer = nint.Zero;
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Owns one enumerator reference produced by ComNamespace.ExecQuery and walks it with Reset
        /// and Next, which are bound lazily from vtable slots 3 and 4.
        /// </summary>
        internal class ComEnumerator : IDisposable
        {
            private nint pointer;

            private AccountLicenseProvider.NativeMethods.ResetDelegate reset;

            private AccountLicenseProvider.NativeMethods.NextDelegate next;

            public ComEnumerator(nint pointer)
            {
                this.pointer = nint.Zero;
                this.pointer = pointer;
                SetProxyBlanket(this.pointer);
            }

            private void SetProxyBlanket(nint proxy)
            {
                if (!AccountLicenseProvider.WmiQuery.securityInitialized)
                {
                    return;
                }
                if (proxy != nint.Zero)
                {
                    try
                    {
                        AccountLicenseProvider.NativeMethods.CoSetProxyBlanket(proxy, 10u, 0u, nint.Zero, 3u, 3u, nint.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Throws ArgumentNullException when the wrapper holds no pointer; otherwise it calls
            /// slot 3 and turns a negative HRESULT into a COMException.
            /// </summary>
            public unsafe void Reset()
            {
                if (pointer == nint.Zero)
                {
                    throw new ArgumentNullException(Helpers.AesAlgorithmFactory.GetString(10762));
                }
                int result;
                if (reset == null)
                {
                    nint* vtable = (nint*)pointer.ToPointer();
                    nint function = Marshal.ReadIntPtr(*vtable, nint.Size * 3);
                    reset = Marshal.GetDelegateForFunctionPointer<AccountLicenseProvider.NativeMethods.ResetDelegate>(function);
                }
                result = reset(pointer);
                if (result < 0)
                {
                    throw new COMException(Helpers.AesAlgorithmFactory.GetString(10784), result);
                }
            }

            /// <summary>
            /// Only a negative HRESULT throws. A non-negative code with returned of 0 leaves item
            /// null, which is how a caller sees that no item came back. When returned is above
            /// zero, the single pointer written to objectPointer is wrapped in a ComPropertyReader
            /// that owns it.
            /// </summary>
            public unsafe void Next(int timeout, uint count, out AccountLicenseProvider.ComPropertyReader item, out uint returned)
            {
                item = null;
                returned = 0u;
                if (pointer == nint.Zero)
                {
                    throw new ArgumentNullException(Helpers.AesAlgorithmFactory.GetString(10762));
                }
                int result;
                nint objectPointer;
                if (next == null)
                {
                    nint* vtable = (nint*)pointer.ToPointer();
                    nint function = Marshal.ReadIntPtr(*vtable, nint.Size * 4);
                    next = Marshal.GetDelegateForFunctionPointer<AccountLicenseProvider.NativeMethods.NextDelegate>(function);
                }
                result = next(pointer, timeout, count, out objectPointer, out returned);
                if (result < 0)
                {
                    throw new COMException(Helpers.AesAlgorithmFactory.GetString(10868), result);
                }
                if (returned > 0u)
                {
                    item = new AccountLicenseProvider.ComPropertyReader(objectPointer);
                }
            }

            /// <summary>
            /// Releases the enumerator reference held since construction.
            /// </summary>
            public void Dispose()
            {
                if (pointer != nint.Zero)
                {
                    Marshal.Release(pointer);
                }
            }
        }

        /// <summary>
        /// Owns one item reference produced by ComEnumerator.Next and reads named properties
        /// through vtable slot 4.
        /// </summary>
        internal class ComPropertyReader : IDisposable
        {
            private nint pointer;

            private AccountLicenseProvider.NativeMethods.GetPropertyDelegate getProperty;

            public ComPropertyReader(nint pointer)
            {
                this.pointer = nint.Zero;
                this.pointer = pointer;
                SetProxyBlanket(this.pointer);
            }

            private void SetProxyBlanket(nint proxy)
            {
                if (!AccountLicenseProvider.WmiQuery.securityInitialized)
                {
                    return;
                }
                if (proxy != nint.Zero)
                {
                    try
                    {
                        AccountLicenseProvider.NativeMethods.CoSetProxyBlanket(proxy, 10u, 0u, nint.Zero, 3u, 3u, nint.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// The pointer check runs only while the delegate is being bound on the first call.
            /// Every failure, including a negative HRESULT or an error while converting the value,
            /// is caught and returns null, so callers cannot tell a missing property from a failed
            /// read. The finally block frees the name BSTR on every path.
            /// </summary>
            public unsafe object GetProperty(string name)
            {
                nint nameBstr;
                if (getProperty == null)
                {
                    if (pointer == nint.Zero)
                    {
                        throw new ArgumentNullException(Helpers.AesAlgorithmFactory.GetString(10950));
                    }
                    nint* vtable = (nint*)pointer.ToPointer();
                    nint function = Marshal.ReadIntPtr(*vtable, nint.Size * 4);
                    getProperty = Marshal.GetDelegateForFunctionPointer<AccountLicenseProvider.NativeMethods.GetPropertyDelegate>(function);
                }
                nameBstr = AccountLicenseProvider.NativeMethods.SysAllocString(name);
                try
                {
                    int result;
                    AccountLicenseProvider.ComVariant value;
                    int type, flavor;
                    result = getProperty(pointer, nameBstr, 0, out value, out type, out flavor);
                    if (result < 0)
                    {
                        throw new COMException(Helpers.AesAlgorithmFactory.GetString(10970) + name + Helpers.AesAlgorithmFactory.GetString(11018), result);
                    }
                    // Converts the VARIANT contents according to its type tag through
                    // ComVariant.ToObject.
                    return value.ToObject();
                }
                catch
                {
                    return null;
                }
                finally
                {
                    AccountLicenseProvider.NativeMethods.SysFreeString(nameBstr);
                }
            }

            public void Dispose()
            {
                if (pointer != nint.Zero)
                {
                    Marshal.Release(pointer);
                }
            }
        }

        /// <summary>
        /// Holds a WmiQuery built from the given text; each Get runs the query again and returns a
        /// new result set.
        /// </summary>
        internal class ComLocator
        {
            private AccountLicenseProvider.WmiQuery query;

            public ComLocator(string queryText)
            {
                query = new AccountLicenseProvider.WmiQuery(queryText);
            }

            internal AccountLicenseProvider.WmiResultSet Get()
            {
                return query.Execute();
            }
        }

        /// <summary>
        /// Mirrors a COM VARIANT: a type tag, three reserved 16-bit words, then a union of value
        /// forms. Sequential layout lets GetPropertyDelegate write the struct directly.
        /// </summary>
        internal struct ComVariant
        {
            /// <summary>
            /// Every field but one starts at offset 0 and overlays the same bytes, so reading a
            /// field reinterprets whatever form the type tag says was written. RecordInfoPointer
            /// alone sits at offset 8, after the record pointer.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct ComVariantValue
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
                public nint ByRefPointer;

                [FieldOffset(0)]
                public nint RecordPointer;

                [FieldOffset(8)]
                public nint RecordInfoPointer;
            }

            internal AccountLicenseProvider.VariantType Type;

            public ushort Reserved1;

            public ushort Reserved2;

            public ushort Reserved3;

            public AccountLicenseProvider.ComVariant.ComVariantValue Value;

            /// <summary>
            /// The ByRef, Array and Vector flags return null before the base type is examined. The
            /// remaining tag is masked with Reserved and TypeMask and mapped to one union field.
            /// Unsupported types, and any exception, give null.
            /// </summary>
            public object ToObject()
            {
                try
                {
                    if ((Type & AccountLicenseProvider.VariantType.ByRef) == AccountLicenseProvider.VariantType.ByRef)
                    {
                        return null;
                    }
                    if ((Type & AccountLicenseProvider.VariantType.Array) == AccountLicenseProvider.VariantType.Array)
                    {
                        return null;
                    }
                    if ((Type & AccountLicenseProvider.VariantType.Vector) == AccountLicenseProvider.VariantType.Vector)
                    {
                        return null;
                    }

                    switch (Type & (AccountLicenseProvider.VariantType.Reserved | AccountLicenseProvider.VariantType.TypeMask))
                    {
                        case AccountLicenseProvider.VariantType.Empty: return null;
                        case AccountLicenseProvider.VariantType.Null: return null;
                        case AccountLicenseProvider.VariantType.I1: return Value.SByteValue;
                        case AccountLicenseProvider.VariantType.I2: return Value.Int16Value;
                        case AccountLicenseProvider.VariantType.I4: return Value.Int32Value;
                        case AccountLicenseProvider.VariantType.I8: return Value.Int64Value;
                        case AccountLicenseProvider.VariantType.UI1: return Value.ByteValue;
                        case AccountLicenseProvider.VariantType.UI2: return Value.UInt16Value;
                        case AccountLicenseProvider.VariantType.UI4: return Value.UInt32Value;
                        case AccountLicenseProvider.VariantType.UI8: return Value.UInt64Value;
                        case AccountLicenseProvider.VariantType.Int: return Value.Int32Value;
                        case AccountLicenseProvider.VariantType.UInt: return Value.UInt32Value;
                        case AccountLicenseProvider.VariantType.R4: return Value.SingleValue;
                        case AccountLicenseProvider.VariantType.R8: return Value.DoubleValue;
                        // Any non-zero value counts as true, so both 1 and -1 give true.
                        case AccountLicenseProvider.VariantType.Bool: return Value.BoolValue != 0;
                        case AccountLicenseProvider.VariantType.BStr: return Marshal.PtrToStringBSTR(Value.StringPointer);
                        case AccountLicenseProvider.VariantType.LPStr: return Marshal.PtrToStringAnsi(Value.StringPointer);
                        case AccountLicenseProvider.VariantType.LPWStr: return Marshal.PtrToStringUni(Value.StringPointer);
                        // The double counts days from 1899-12-30, so 0.5 gives 1899-12-30 12:00.
                        case AccountLicenseProvider.VariantType.Date: return DateTime.FromOADate(Value.DateValue);
                        // The 64-bit integer is scaled by 10000, so 12345 gives 1.2345m.
                        case AccountLicenseProvider.VariantType.Cy: return decimal.FromOACurrency(Value.CurrencyValue);
                        case AccountLicenseProvider.VariantType.Error: return Value.ErrorValue;
                        // A non-null interface pointer becomes a runtime-callable wrapper, and a
                        // null pointer gives null.
                        case AccountLicenseProvider.VariantType.Unknown:
                            if (Value.UnknownPointer != nint.Zero)
                            {
                                return Marshal.GetObjectForIUnknown(Value.UnknownPointer);
                            }
                            return null;
                        case AccountLicenseProvider.VariantType.Dispatch:
                            if (Value.DispatchPointer != nint.Zero)
                            {
                                return Marshal.GetObjectForIUnknown(Value.DispatchPointer);
                            }

                            return null;
                        case AccountLicenseProvider.VariantType.HResult: return Value.ErrorValue;
                        // These types have no conversion here and return null, as do unlisted
                        // values through the default branch.
                        case AccountLicenseProvider.VariantType.Decimal:
                        case AccountLicenseProvider.VariantType.Ptr:
                        case AccountLicenseProvider.VariantType.SafeArray:
                        case AccountLicenseProvider.VariantType.CArray:
                        case AccountLicenseProvider.VariantType.UserDefined:
                        case AccountLicenseProvider.VariantType.Record:
                        case AccountLicenseProvider.VariantType.FileTime:
                        case AccountLicenseProvider.VariantType.Blob:
                        case AccountLicenseProvider.VariantType.Stream:
                        case AccountLicenseProvider.VariantType.Storage:
                        case AccountLicenseProvider.VariantType.StreamedObject:
                        case AccountLicenseProvider.VariantType.StoredObject:
                        case AccountLicenseProvider.VariantType.BlobObject:
                        case AccountLicenseProvider.VariantType.CF:
                        case AccountLicenseProvider.VariantType.ClsId:
                            return null;
                        default: return null;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Wraps a value that may be null so it can be read as an object, a string or a bool
        /// without null checks.
        /// </summary>
        internal class ComValueWrapper
        {
            private object value;

            public ComValueWrapper(object value)
            {
                this.value = value;
            }

            /// <summary>
            /// Null reads as an empty string, so callers always get a non-null object.
            /// </summary>
            public object Value
            {
                get
                {
                    if (value == null)
                    {
                        return string.Empty;
                    }
                    return value;
                }
            }

            /// <summary>
            /// A null wrapper or a null value gives false; otherwise Convert.ToBoolean decides. So
            /// 0 gives false, 5 gives true, the string "True" gives true, and a string such as
            /// "yes" throws FormatException.
            /// </summary>
            public static explicit operator bool(AccountLicenseProvider.ComValueWrapper wrapper)
            {
                if (wrapper == null || wrapper.value == null)
                {
                    return false;
                }
                return Convert.ToBoolean(wrapper.Value);
            }

            /// <summary>
            /// Null gives an empty string instead of throwing.
            /// </summary>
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
        /// Holds the class and interface identifiers used to create the COM instance in
        /// GetNamespace. They are parsed once in the static constructor. A stored string that is
        /// not a valid GUID makes that constructor throw, and every later use of the type then
        /// throws TypeInitializationException.
        /// </summary>
        internal static class ComGuids
        {
            internal static readonly Guid LocatorClsid;

            internal static readonly Guid LocatorIid;

            internal static readonly Guid SecondaryIid;

            static ComGuids()
            {
                LocatorClsid = new Guid(Helpers.AesAlgorithmFactory.GetString(11038));
                LocatorIid = new Guid(Helpers.AesAlgorithmFactory.GetString(11114));
                SecondaryIid = new Guid(Helpers.AesAlgorithmFactory.GetString(11190));
            }
        }

        internal partial class WmiQuery
        {
            /// <summary>
            /// ThreadStatic gives each thread its own cached namespace. The first Execute on a
            /// thread creates one, and later calls on that thread reuse it.
            /// </summary>
            [ThreadStatic]
            private static AccountLicenseProvider.ComNamespace cachedNamespace;

            /// <summary>
            /// Set by the static constructor once CoInitializeSecurity returns, and read by every
            /// SetProxyBlanket and by GetNamespace to decide whether to call CoSetProxyBlanket.
            /// </summary>
            internal static bool securityInitialized;

            /// <summary>
            /// This is the base query text: replacement substitutes a fixed placeholder in it and
            /// condition is appended, each only when non-empty.
            /// </summary>
            private string queryText;

            private string replacement;

            private string condition;

            /// <summary>
            /// Runs once, before WmiQuery is first used. It requests process-wide COM security with
            /// default authentication services (count -1), authentication level 0 and impersonation
            /// level 3. The flag is set whenever the call returns, whatever its result, including
            /// the RpcETooLate code. If the call throws, the catch leaves the flag false and every
            /// proxy blanket step is skipped.
            /// </summary>
            static WmiQuery()
            {
                try
                {
                    if (AccountLicenseProvider.NativeMethods.CoInitializeSecurity(nint.Zero, -1, nint.Zero, nint.Zero, 0, 3, nint.Zero, 0, nint.Zero) == -2147417831)
                    {
                        securityInitialized = true;
                    }
                    securityInitialized = true;
                }
                catch
                {
                }
            }

            /// <summary>
            /// Returns this thread's cached namespace or creates one, asking for an in-process or
            /// local server. Any non-zero HRESULT or a null instance returns null without caching,
            /// so the next call tries again. On success, the proxy blanket is set when allowed, the
            /// pointer goes to WrapUnmanagedPointer, and the result is cached for this thread.
            /// </summary>
            private static AccountLicenseProvider.ComNamespace GetNamespace()
            {
                AccountLicenseProvider.ComNamespace ns = cachedNamespace;
                if (ns != null)
                {
                    return ns;
                }
                nint instance;
                if (AccountLicenseProvider.NativeMethods.CoCreateInstance(in AccountLicenseProvider.ComGuids.LocatorClsid, nint.Zero, AccountLicenseProvider.ClassContext.InprocServer | AccountLicenseProvider.ClassContext.LocalServer, in AccountLicenseProvider.ComGuids.LocatorIid, out instance) != 0 || instance == nint.Zero)
                {
                    return null;
                }
                if (securityInitialized)
                {
                    try
                    {
                        AccountLicenseProvider.NativeMethods.CoSetProxyBlanket(instance, 10u, 0u, nint.Zero, 3u, 3u, nint.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
                ns = WrapUnmanagedPointer(instance);
                cachedNamespace = ns;
                return ns;
            }

            /// <summary>
            /// A null namespace yields a FeatureEnumerable with no Enumerator instead of throwing.
            /// Otherwise the text is built by replacing the stored placeholder with replacement and
            /// then appending the stored separator followed by condition. ExecQuery errors
            /// propagate as COMException, and the new FeatureEnumerable takes ownership of the
            /// enumerator.
            /// </summary>
            public AccountLicenseProvider.WmiResultSet Execute()
            {
                AccountLicenseProvider.ComNamespace ns = GetNamespace();
                if (ns == null)
                {
                    return new AccountLicenseProvider.FeatureEnumerable();
                }
                string text = queryText;
                if (!string.IsNullOrEmpty(replacement))
                {
                    text = text.Replace(Helpers.AesAlgorithmFactory.GetString(1138), replacement);
                }
                if (!string.IsNullOrEmpty(condition))
                {
                    text = text + Helpers.AesAlgorithmFactory.GetString(11266) + condition;
                }
                AccountLicenseProvider.ComEnumerator enumerator = ns.ExecQuery(Helpers.AesAlgorithmFactory.GetString(11272), text);
                return new AccountLicenseProvider.FeatureEnumerable
                {
                    Enumerator = enumerator
                };
            }
        }
    }
}
