/*
 * Reads machine data through WMI by calling raw COM interfaces, without the managed
 * System.Management layer, and also parses compact timestamp strings. ManagementQuery sets up COM
 * security once per process and caches a services wrapper per thread. Execute expands the query
 * text and runs it through WmiServices.ExecuteQuery. That returns a WmiEnumerator whose Next
 * yields WmiObject rows, and GetProperty turns each VARIANT into a managed value through
 * ComVariant.ToObject. Each wrapper finds its native method by indexing the object's vtable and
 * caches the delegate after the first call. Each wrapper releases its interface pointer on
 * Dispose.
 */
using System.Resources;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System;

using System.Xml.XPath;


namespace Licensing {
    internal partial class ProtectedLicenseProvider : LicenseProvider {
        internal partial class DispatcherState {
            /// <summary>
            /// Reads fixed positions of a yyyyMMdd string, with optional HHmm after it: characters
            /// 0–3 give the year, 4–5 the month, 6–7 the day and, when present, 8–9 the hour and
            /// 10–11 the minute. Seconds are always zero. A value longer than 8 but shorter than 12
            /// characters makes Substring throw ArgumentOutOfRangeException, and non-numeric parts
            /// make Convert.ToInt32 throw FormatException.
            /// </summary>
            internal DateTime ParseTimestamp(string value) {
                // The hour and minute start from decrypted default strings, so an 8-character
                // date-only value still produces a full DateTime.
                string year = value.Substring(0, 4),
                    month = value.Substring(4, 2),
                    day = value.Substring(6, 2),
                    hour = Integrity.IntegrityGuard.DecryptString(30914),
                    minute = Integrity.IntegrityGuard.DecryptString(26394);
                // Only values longer than the 8-character date carry a time part; shorter ones
                // keep the defaults above.
                if (value.Length > 8) {
                    hour = value.Substring(8, 2);
                    minute = value.Substring(10, 2);
                }
                // A value ending with the decrypted suffix is read as UTC and converted to the
                // machine's local time. Any other value becomes a DateTime with Kind Unspecified
                // and no conversion.
                if (value.EndsWith(Integrity.IntegrityGuard.DecryptString(30920)))
                    return new DateTime(Convert.ToInt32(year),
                        Convert.ToInt32(month),
                        Convert.ToInt32(day),
                        Convert.ToInt32(hour),
                        Convert.ToInt32(minute),
                        0,
                        DateTimeKind.Utc).ToLocalTime();
                return new DateTime(Convert.ToInt32(year),
                    Convert.ToInt32(month),
                    Convert.ToInt32(day),
                    Convert.ToInt32(hour),
                    Convert.ToInt32(minute),
                    0);
            }
        }
        /// <summary>
        /// Holds the P/Invoke signatures and vtable layout constants used to drive WMI's COM
        /// interfaces by hand.
        /// </summary>
        private class NativeMethods {
            /// <summary>
            /// These constants are passed to CoSetProxyBlanket, so each proxy authenticates with
            /// NTLM at call level and allows impersonation.
            /// </summary>
            internal const uint AuthnWinNT = 10;
            internal const uint AuthzNone = 0;
            internal const uint AuthzName = 1;
            internal const uint AuthnLevelCall = 3;
            internal const uint ImpLevelImpersonate = 3;
            internal const uint EoacNone = 0;
            /// <summary>
            /// The HRESULT that CoInitializeSecurity returns when security was already set for the
            /// process. It is stored unsigned and cast with unchecked where it is compared with the
            /// signed int result.
            /// </summary>
            internal const uint RpcETooLate = 2147549465;
            /// <summary>
            /// Vtable slot numbers on each interface, counting the three IUnknown slots at 0–2. For
            /// example, ExecQuery at slot 20 is read at byte offset 20 × 8 = 160 on a 64-bit
            /// process, or 80 on a 32-bit one.
            /// </summary>
            internal const int ResetMethodIndex = 3,
                ExecQueryMethodIndex = 20,
                NextMethodIndex = 4,
                GetMethodIndex = 4,
                SecurityImpersonationLevel = 3;
            /// <summary>
            /// Imported under another managed name. Its static-constructor caller passes -1 for the
            /// authentication service count and null for all the lists.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity2(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);
            [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
            internal static extern int CoCreateInstance(in Guid rclsid, IntPtr p1, ClassContext p2, in Guid riid, out IntPtr p4);
            /// <summary>
            /// Each BSTR allocated here is paired with SysFreeString in a finally block of the
            /// calling method, so it is freed even when the COM call fails.
            /// </summary>
            [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
            internal static extern IntPtr SysAllocString(string p0);
            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(IntPtr p0);
            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(IntPtr p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6, uint p7);
            /// <summary>
            /// The vtable delegates use StdCall, the COM calling convention. Each one takes the
            /// interface pointer as an explicit first argument, because a raw vtable call has no
            /// implicit this.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int NextDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj, out uint returned);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ResetDelegate(IntPtr pThis);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(IntPtr pThis, IntPtr networkResource, IntPtr user, IntPtr password,
                IntPtr locale, int securityFlags, IntPtr strAuthority, IntPtr pCtx,
                out IntPtr ppNamespace);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags, IntPtr pCtx, out IntPtr ppEnum);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetDelegate(IntPtr pThis, IntPtr wszName, int lFlags, out ComVariant pVal,
                out int pType, out int pFlavor);
        }
        /// <summary>
        /// Owns one reference to a WMI services interface and runs queries against it. The
        /// reference is released once, either by Dispose or by the finalizer.
        /// </summary>
        internal class WmiServices : IDisposable {
            private IntPtr servicesPointer;
            private NativeMethods.ExecQueryDelegate execQuery;
            private bool disposed;
            /// <summary>
            /// The proxy blanket is applied right away, so the first query already runs with the
            /// configured authentication and impersonation.
            /// </summary>
            public WmiServices(IntPtr pointer) {
                servicesPointer = IntPtr.Zero;
                servicesPointer = pointer;
                SetProxyBlanket(servicesPointer);
            }
            /// <summary>
            /// Does nothing until ManagementQuery's static constructor has marked COM security as
            /// set up. Any exception from CoSetProxyBlanket is swallowed, and its HRESULT is
            /// ignored.
            /// </summary>
            private void SetProxyBlanket(IntPtr pointer) {
                if (!ManagementQuery.securityInitialized)
                    return;
                if (pointer != IntPtr.Zero) {
                    try {
                        NativeMethods.CoSetProxyBlanket(pointer,
                            NativeMethods.AuthnWinNT,
                            NativeMethods.AuthzNone,
                            IntPtr.Zero,
                            NativeMethods.AuthnLevelCall,
                            NativeMethods.ImpLevelImpersonate,
                            IntPtr.Zero,
                            NativeMethods.EoacNone);
                    } catch {
                    }
                }
            }
            /// <summary>
            /// Returns a new enumerator that owns the native enumerator reference. The call passes
            /// flags 0 and no context object.
            /// </summary>
            public unsafe WmiEnumerator ExecuteQuery(string queryLanguage, string query) {
                IntPtr queryLanguagePointer,
                    queryPointer,
                    enumeratorPointer;
                int result;
                // Resolves ExecQuery only once per instance: it dereferences the object to get its
                // vtable, then reads the function pointer at the slot offset.
                if (execQuery == null) {
                    IntPtr* table = (IntPtr*)servicesPointer.ToPointer();
                    IntPtr method = Marshal.ReadIntPtr(*table, IntPtr.Size * NativeMethods.ExecQueryMethodIndex);
                    execQuery = Marshal.GetDelegateForFunctionPointer<NativeMethods.ExecQueryDelegate>(method);
                }
                queryLanguagePointer = NativeMethods.SysAllocString(queryLanguage);
                queryPointer = NativeMethods.SysAllocString(query);
                try {
                    result = execQuery(servicesPointer, queryLanguagePointer, queryPointer, 0, IntPtr.Zero, out enumeratorPointer);
                    // A negative HRESULT means failure. The COMException carries that code, and no
                    // enumerator is created.
                    if (result < 0)
                        throw new COMException(Integrity.IntegrityGuard.DecryptString(36014), result);
                } finally {
                    NativeMethods.SysFreeString(queryLanguagePointer);
                    NativeMethods.SysFreeString(queryPointer);
                }
                return new WmiEnumerator(enumeratorPointer);
            }
            /// <summary>
            /// The finalizer releases the native reference if Dispose was never called.
            /// </summary>
            ~WmiServices() {
                DisposeCore(false);
            }
            public void Dispose() {
                DisposeCore(true);
                GC.SuppressFinalize(this);
            }
            /// <summary>
            /// The disposed flag makes repeated calls harmless, and zeroing the pointer keeps later
            /// code from using a released interface.
            /// </summary>
            private void DisposeCore(bool disposing) {
                if (disposed)
                    return;
                if (servicesPointer != IntPtr.Zero) {
                    Marshal.Release(servicesPointer);
                    servicesPointer = IntPtr.Zero;
                }
                disposed = true;
            }
        }
        /// <summary>
        /// Wraps a WMI result enumerator. Reset and Next reach native code through vtable slots 3
        /// and 4, resolved lazily.
        /// </summary>
        internal class WmiEnumerator : IDisposable {
            private IntPtr enumeratorPointer;
            private NativeMethods.ResetDelegate reset;
            private NativeMethods.NextDelegate next;
            public WmiEnumerator(IntPtr pointer) {
                enumeratorPointer = IntPtr.Zero;
                enumeratorPointer = pointer;
                SetProxyBlanket(enumeratorPointer);
            }
            private void SetProxyBlanket(IntPtr pointer) {
                if (!ManagementQuery.securityInitialized)
                    return;
                if (pointer != IntPtr.Zero) {
                    try {
                        NativeMethods.CoSetProxyBlanket(pointer,
                            NativeMethods.AuthnWinNT,
                            NativeMethods.AuthzNone,
                            IntPtr.Zero,
                            NativeMethods.AuthnLevelCall,
                            NativeMethods.ImpLevelImpersonate,
                            IntPtr.Zero,
                            NativeMethods.EoacNone);
                    } catch {
                    }
                }
            }
            /// <summary>
            /// Rewinds the enumerator to its first row. It throws ArgumentNullException when no
            /// enumerator pointer is held and COMException when the native call fails.
            /// </summary>
            public unsafe void Reset6() {
                if (enumeratorPointer == IntPtr.Zero)
                    throw new ArgumentNullException(Integrity.IntegrityGuard.DecryptString(36050));
                if (reset == null) {
                    IntPtr* table = (IntPtr*)enumeratorPointer.ToPointer();
                    IntPtr method = Marshal.ReadIntPtr(*table, IntPtr.Size * NativeMethods.ResetMethodIndex);
                    reset = Marshal.GetDelegateForFunctionPointer<NativeMethods.ResetDelegate>(method);
                }
                int result = reset(enumeratorPointer);
                if (result < 0)
                    throw new COMException(Integrity.IntegrityGuard.DecryptString(36072), result);
            }
            /// <summary>
            /// Fetches up to count rows, waiting up to timeout as passed to the native Next. Only a
            /// single object pointer is received, and it is wrapped only when returned is above
            /// zero.
            /// </summary>
            public unsafe void Next(int timeout, uint count, out WmiObject item, out uint returned) {
                // The out values are cleared first, so a caller that catches an exception sees
                // null and zero rather than stale data.
                item = null;
                returned = 0;
                if (enumeratorPointer == IntPtr.Zero)
                    throw new ArgumentNullException(Integrity.IntegrityGuard.DecryptString(36050));
                if (next == null) {
                    IntPtr* table = (IntPtr*)enumeratorPointer.ToPointer();
                    IntPtr method = Marshal.ReadIntPtr(*table, IntPtr.Size * NativeMethods.NextMethodIndex);
                    next = Marshal.GetDelegateForFunctionPointer<NativeMethods.NextDelegate>(method);
                }
                IntPtr objectPointer;
                int result = next(enumeratorPointer, timeout, count, out objectPointer, out returned);
                if (result < 0)
                    throw new COMException(Integrity.IntegrityGuard.DecryptString(36156), result);
                // When the enumerator is exhausted, returned stays 0 and item stays null, which
                // tells the caller to stop looping.
                if (returned > 0)
                    item = new WmiObject(objectPointer);
            }
            public void Dispose() {
                if (enumeratorPointer != IntPtr.Zero)
                    Marshal.Release(enumeratorPointer);
            }
        }
        /// <summary>
        /// Wraps one WMI result object and reads its named properties through the Get method at
        /// vtable slot 4.
        /// </summary>
        internal class WmiObject : IDisposable {
            private IntPtr objectPointer;
            private NativeMethods.GetDelegate get;
            public WmiObject(IntPtr pointer) {
                objectPointer = IntPtr.Zero;
                objectPointer = pointer;
                SetProxyBlanket(objectPointer);
            }
            private void SetProxyBlanket(IntPtr pointer) {
                if (!ManagementQuery.securityInitialized)
                    return;
                if (pointer != IntPtr.Zero) {
                    try {
                        NativeMethods.CoSetProxyBlanket(pointer,
                            NativeMethods.AuthnWinNT,
                            NativeMethods.AuthzNone,
                            IntPtr.Zero,
                            NativeMethods.AuthnLevelCall,
                            NativeMethods.ImpLevelImpersonate,
                            IntPtr.Zero,
                            NativeMethods.EoacNone);
                    } catch {
                    }
                }
            }
            /// <summary>
            /// Returns the property's value as a managed object, or null. Any exception inside the
            /// try, including the COMException thrown for a failed Get, is caught and turned into
            /// null. A missing property and a failed call therefore look the same to callers.
            /// </summary>
            public unsafe object GetProperty(string name) {
                // The null-pointer check runs only while the delegate is still unresolved, on the
                // first call for this instance.
                if (get == null) {
                    if (objectPointer == IntPtr.Zero)
                        throw new ArgumentNullException(Integrity.IntegrityGuard.DecryptString(36238));
                    IntPtr* table = (IntPtr*)objectPointer.ToPointer();
                    IntPtr method = System.Runtime.InteropServices.Marshal.ReadIntPtr(*table, System.IntPtr.Size * NativeMethods.GetMethodIndex);
                    get = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<NativeMethods.GetDelegate>(method);
                }
                IntPtr namePointer = NativeMethods.SysAllocString(name);
                try {
                    // Flags 0 request the property value. The returned CIM type and flavor are not
                    // used; only the VARIANT is converted.
                    int result = get(objectPointer, namePointer, 0, out ComVariant value, out int type, out int flavor);
                    if (result < 0)
                        throw new COMException(Integrity.IntegrityGuard.DecryptString(36258) + name + Integrity.IntegrityGuard.DecryptString(36306), result);
                    return value.ToObject();
                } catch {
                    return null;
                } finally {
                    NativeMethods.SysFreeString(namePointer);
                }
            }
            public void Dispose() {
                if (objectPointer != IntPtr.Zero) {
                    System.Runtime.InteropServices.Marshal.Release(objectPointer);
                }
            }
        }
        /// <summary>
        /// A thin wrapper that builds a ManagementQuery from the given text and runs it on demand.
        /// </summary>
        internal class WmiQuery {
            private ManagementQuery query;
            public WmiQuery(string text) {
                query = new ManagementQuery(text);
            }
            internal IQueryResult Run() {
                return query.Execute();
            }
        }
        /// <summary>
        /// Mirrors the native VARIANT layout: a type tag, three reserved 16-bit words, then an
        /// 8-byte data union. That layout lets Get write straight into it as an out parameter.
        /// </summary>
        internal struct ComVariant {
            internal VariantType Type;
            public ushort Reserved1,
                Reserved2,
                Reserved3;
            public VariantData Data;
            /// <summary>
            /// Converts only scalar VARIANTs. By-reference, array and vector values, the listed
            /// unsupported types, unknown tags and any exception thrown during conversion all yield
            /// null.
            /// </summary>
            public object ToObject() {
                try {
                    if ((Type & VariantType.ByRef) ==
                        VariantType.ByRef)
                        return null;
                    if ((Type & VariantType.Array) ==
                        VariantType.Array)
                        return null;
                    if ((Type & VariantType.Vector) ==
                        VariantType.Vector)
                        return null;
                    switch (Type & ~(VariantType.ByRef |
                                     VariantType.Array |
                                     VariantType.Vector)
                    )
                    {
                        case VariantType.Empty:
                            return null;
                        case VariantType.Null:
                            return null;
                        case VariantType.I1:
                            return Data.SByteValue;
                        case VariantType.I2:
                            return Data.ShortValue;
                        case VariantType.I4:
                            return Data.IntValue;
                        case VariantType.I8:
                            return Data.LongValue;
                        case VariantType.UI1:
                            return Data.ByteValue;
                        case VariantType.UI2:
                            return Data.UShortValue;
                        case VariantType.UI4:
                            return Data.UIntValue;
                        case VariantType.UI8:
                            return Data.ULongValue;
                        case VariantType.Int:
                            return Data.IntValue;
                        case VariantType.UInt:
                            return Data.UIntValue;
                        case VariantType.R4:
                            return Data.FloatValue;
                        case VariantType.R8:
                            return Data.DoubleValue;
                        // A VARIANT_BOOL is 0 for false and nonzero (normally -1) for true, so any
                        // nonzero value maps to true.
                        case VariantType.Bool:
                            return Data.BoolValue != 0;
                        // BSTR, ANSI and wide strings are copied into managed strings. The native
                        // buffer is left untouched here.
                        case VariantType.Bstr:
                            return Marshal.PtrToStringBSTR(Data.StringPointer);
                        case VariantType.LPStr:
                            return Marshal.PtrToStringAnsi(Data.StringPointer);
                        case VariantType.LPWStr:
                            return Marshal.PtrToStringUni(Data.StringPointer);
                        case VariantType.Date:
                            return DateTime.FromOADate(Data.DateValue);
                        // OLE currency is a 64-bit integer scaled by 10,000, so a stored 123456
                        // converts to 12.3456m.
                        case VariantType.Currency:
                            return decimal.FromOACurrency(Data.CurrencyValue);
                        case VariantType.Error:
                            return Data.ErrorValue;
                        // A non-null interface pointer becomes a runtime callable wrapper. A null
                        // pointer gives null rather than an exception.
                        case VariantType.Unknown:
                            if (Data.UnknownPointer != IntPtr.Zero)
                                return Marshal.GetObjectForIUnknown(Data.UnknownPointer);
                            return null;
                        case VariantType.Dispatch:
                            if (Data.DispatchPointer != IntPtr.Zero)
                                return Marshal.GetObjectForIUnknown(Data.DispatchPointer);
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
                        case VariantType.ClipboardFormat:
                        case VariantType.ClsId:
                            return null;
                        default:
                            return null;
                    }
                } catch {
                    return null;
                }
            }
            /// <summary>
            /// Every member overlaps at offset 0, so the VARIANT's type tag alone decides which
            /// field is meaningful. RecordInfoPointer sits at offset 8 to reach the second field of
            /// a record value.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct VariantData {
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
                public IntPtr ByRefPointer;
                [FieldOffset(0)]
                public IntPtr ArrayPointer;
                [FieldOffset(8)]
                public IntPtr RecordInfoPointer;
            }
        }
        /// <summary>
        /// Holds one setting of any type. It returns an empty string in place of null, both for
        /// reading and for text.
        /// </summary>
        internal class SettingValue {
            private object value;
            public SettingValue(object value) {
                this.value = value;
            }
            public object GetValue() {
                if (value == null)
                    return string.Empty;
                return value;
            }
            /// <summary>
            /// A null setting, or one holding null, converts to false.
            /// </summary>
            public static explicit operator bool(SettingValue setting) {
                if (setting == null || setting.value == null)
                    return false;
                return Convert.ToBoolean(setting.GetValue());
            }
            public override string ToString() {
                if (value == null)
                    return string.Empty;
                return value.ToString();
            }
        }
        /// <summary>
        /// Class and interface GUIDs used to create the WMI locator. The static constructor fills
        /// them from decrypted strings on first use.
        /// </summary>
        internal static class ComIdentifiers {
            internal static Guid LocatorClassId,
                LocatorInterfaceId,
                ServicesInterfaceId;
            static ComIdentifiers() {
                LocatorClassId = new Guid(Integrity.IntegrityGuard.DecryptString(36326));
                LocatorInterfaceId = new Guid(Integrity.IntegrityGuard.DecryptString(36402));
                ServicesInterfaceId = new Guid(Integrity.IntegrityGuard.DecryptString(36478));
            }
        }
        internal partial class ManagementQuery {
            /// <summary>
            /// Each thread keeps its own services wrapper, so the COM object is created once per
            /// thread and reused by later queries on that thread.
            /// </summary>
            [ThreadStatic]
            private static WmiServices cachedServices;
            /// <summary>
            /// Read by every SetProxyBlanket method and by GetServices; proxy blankets are applied
            /// only while this is true.
            /// </summary>
            internal static bool securityInitialized;
            private string queryText,
                substitution,
                condition;
            /// <summary>
            /// Runs CoInitializeSecurity once for the process. The flag is set after the call
            /// returns, whatever its result, so only an exception from the call leaves it false.
            /// </summary>
            static ManagementQuery() {
                try {
                    if (NativeMethods.CoInitializeSecurity2(IntPtr.Zero,
                        -1,
                        IntPtr.Zero,
                        IntPtr.Zero,
                        0,
                        NativeMethods.SecurityImpersonationLevel,
                        IntPtr.Zero,
                        0,
                        IntPtr.Zero) == unchecked((int)NativeMethods.RpcETooLate))
                        securityInitialized = true;
                    securityInitialized = true;
                } catch {
                }
            }
            /// <summary>
            /// Returns the cached wrapper for this thread, or creates the locator with
            /// CoCreateInstance. A failed HRESULT or a null pointer returns null and caches
            /// nothing, so the next call tries again.
            /// </summary>
            private static WmiServices GetServices() {
                WmiServices services = cachedServices;
                if (services != null)
                    return services;
                if (NativeMethods.CoCreateInstance(ComIdentifiers.LocatorClassId,
                    IntPtr.Zero,
                    ClassContext.InprocServer | ClassContext.LocalServer,
                    ComIdentifiers.LocatorInterfaceId,
                    out IntPtr pointer) != 0 || pointer == IntPtr.Zero)
                    return null;
                // The blanket is applied to the raw locator pointer before it is wrapped, so calls
                // made through it use the same security settings.
                if (securityInitialized) {
                    try {
                        NativeMethods.CoSetProxyBlanket(pointer,
                            NativeMethods.AuthnWinNT,
                            NativeMethods.AuthzNone,
                            IntPtr.Zero,
                            NativeMethods.AuthnLevelCall,
                            NativeMethods.ImpLevelImpersonate,
                            IntPtr.Zero,
                            NativeMethods.EoacNone);
                    } catch {
                    }
                }
                services = FromComPointer(pointer);
                cachedServices = services;
                return services;
            }
            /// <summary>
            /// Returns an empty LicenseEnumerable when no services are available, so callers
            /// enumerate zero rows instead of handling null.
            /// </summary>
            public IQueryResult Execute() {
                WmiServices services = GetServices();
                if (services == null)
                    return new LicenseEnumerable();
                string text = queryText;
                // When a substitution is set, every occurrence of a decrypted placeholder in the
                // query text is replaced with it.
                if (!string.IsNullOrEmpty(substitution))
                    text = text.Replace(Integrity.IntegrityGuard.DecryptString(26426),
                        substitution);
                // A non-empty condition is appended after a decrypted separator, so the base query
                // is left unchanged when no filter is given.
                if (!string.IsNullOrEmpty(condition))
                    text = text + Integrity.IntegrityGuard.DecryptString(36554) + condition;
                // A failed query throws COMException from ExecuteQuery and is not caught here. On
                // success, the enumerator is handed to the returned LicenseEnumerable.
                WmiEnumerator enumerator = services.ExecuteQuery(Integrity.IntegrityGuard.DecryptString(36560), text);
                return new LicenseEnumerable {Enumerator = enumerator};
            }
        }
    }
}
