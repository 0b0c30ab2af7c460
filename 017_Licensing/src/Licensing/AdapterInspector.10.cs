/*
 * Reads properties from a COM query service by calling interface methods directly through their
 * vtable slots, and turns the raw values into .NET objects. WmiQuery opens a connection per thread
 * through CoCreateInstance and caches it. Query builds the query text and hands it to
 * WmiServices.ExecQuery, which returns a WmiEnumerator; its Next yields WmiObjectGetter items
 * whose GetProperty reads Variant values converted by ToObject. Each wrapper owns one COM
 * reference, releases it on Dispose, and applies proxy security only when WmiQuery's static
 * constructor has set SecurityInitialized. LicenseEntry and ParseTimestamp turn the results into
 * strings, booleans and DateTime values.
 */
namespace Licensing
{
    internal partial class AdapterInspector : global::System.ComponentModel.LicenseProvider
    {
        internal partial class LicenseState
        {
            /// <summary>
            /// Parses a compact timestamp by fixed character positions: 0–3 year, 4–5 month, 6–7
            /// day, and, when the text is longer than eight characters, 8–9 hour and 10–11 minute;
            /// seconds are always 0. Text shorter than eight characters, or nine to eleven long,
            /// makes Substring throw ArgumentOutOfRangeException. Non-digit fields make
            /// Convert.ToInt32 throw FormatException, and out-of-range parts make the DateTime
            /// constructor throw.
            /// </summary>
            internal global::System.DateTime ParseTimestamp(string text)
            {
                string year = text.Substring(0, 4);
                string month = text.Substring(4, 2);
                string day = text.Substring(6, 2);
                // Hour and minute start from string-table defaults, which are kept only when the
                // text carries just the date part.
                string hour = global::StringTable.CodeHelpers.Lookup(5206);
                string minute = global::StringTable.CodeHelpers.Lookup(712);
                if (text.Length > 8)
                {
                    hour = text.Substring(8, 2);
                    minute = text.Substring(10, 2);
                }
                // With the string-table suffix, the parts are read as UTC and converted to the
                // machine's local time; without it, the result has DateTimeKind.Unspecified.
                if (text.EndsWith(global::StringTable.CodeHelpers.Lookup(5212)))
                {
                    return new global::System.DateTime(global::System.Convert.ToInt32(year), global::System.Convert.ToInt32(month), global::System.Convert.ToInt32(day), global::System.Convert.ToInt32(hour), global::System.Convert.ToInt32(minute), 0, global::System.DateTimeKind.Utc).ToLocalTime();
                }
                return new global::System.DateTime(global::System.Convert.ToInt32(year), global::System.Convert.ToInt32(month), global::System.Convert.ToInt32(day), global::System.Convert.ToInt32(hour), global::System.Convert.ToInt32(minute), 0);
            }

        }
        /// <summary>
        /// Holds the COM entry points, security constants and stdcall delegate shapes used to call
        /// interface methods through raw pointers. Each delegate takes the interface pointer itself
        /// as its first argument, as a method reached through a vtable needs.
        /// </summary>
        private class NativeMethods
        {
            internal const uint RpcAuthnWinNt = 10u;

            internal const uint RpcAuthzNone = 0u;

            internal const uint RpcAuthnLevelNone = 1u;

            internal const uint RpcAuthnLevelCall = 3u;

            internal const uint RpcImpLevelImpersonate = 3u;

            internal const uint EoacNone = 0u;

            /// <summary>
            /// Read as unsigned, this is the same bit pattern as the signed HRESULT -2147417831
            /// that WmiQuery's static constructor compares against.
            /// </summary>
            internal const uint RpcETooLate = 2147549465u;

            internal const int DefaultImpersonationLevel = 3;

            /// <summary>
            /// Slot indexes count from the start of the vtable, where slots 0–2 are IUnknown's
            /// QueryInterface, AddRef and Release. The vtable reads below use literals equal to
            /// these constants (20, 4, 4, 3).
            /// </summary>
            internal const int ExecQuerySlot = 20;

            internal const int NextSlot = 4;

            internal const int GetSlot = 4;

            internal const int ResetSlot = 3;

            [global::System.Runtime.InteropServices.DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity2(nint securityDescriptor, int authServiceCount, nint authServices, nint reserved1, int authnLevel, int impLevel, nint authList, int capabilities, nint reserved3);

            /// <summary>
            /// The third parameter, typed as ImpersonationLevel, is passed where CoCreateInstance
            /// takes its class context, so its flags select which server kinds are tried.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = global::System.Runtime.InteropServices.CharSet.Unicode)]
            internal static extern int CoCreateInstance(in global::System.Guid rclsid, nint outer, global::Licensing.AdapterInspector.ImpersonationLevel context, in global::System.Guid riid, out nint instance);

            /// <summary>
            /// SysAllocString returns a BSTR that must be released with SysFreeString; the query
            /// and property-name code pairs the two.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = global::System.Runtime.InteropServices.CharSet.Unicode)]
            internal static extern nint SysAllocString(string value);

            [global::System.Runtime.InteropServices.DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(nint bstr);

            /// <summary>
            /// Every caller passes 10, 0, 3 and 3, which are the values of RpcAuthnWinNt,
            /// RpcAuthzNone, RpcAuthnLevelCall and RpcImpLevelImpersonate, with no principal name,
            /// no auth info and no capabilities.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(nint proxy, uint authnService, uint authzService, nint serverPrincipalName, uint authnLevel, uint impLevel, nint authInfo, uint capabilities);

            [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
            internal delegate int NextDelegate(nint pThis, int timeout, uint count, out nint ppObj, out uint returned);

            [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
            internal delegate int ResetDelegate(nint pThis);

            [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(nint pThis, nint networkResource, nint user, nint password, nint locale, int securityFlags, nint strAuthority, nint pCtx, out nint ppNamespace);

            [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(nint pThis, nint queryLanguage, nint query, int lFlags, nint pCtx, out nint ppEnum);

            /// <summary>
            /// The VARIANT result is marshaled straight into the Variant struct, so that struct's
            /// field order must match the native layout.
            /// </summary>
            [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
            internal delegate int GetDelegate(nint pThis, nint wszName, int lFlags, out global::Licensing.AdapterInspector.Variant pVal, out int pType, out int pFlavor);

        }
        /// <summary>
        /// Wraps a services interface pointer and takes ownership of it. The pointer is released at
        /// most once, by Dispose or by the finalizer, and the ExecQuery delegate is resolved on
        /// first use and then cached.
        /// </summary>
        internal class WmiServices : global::System.IDisposable
        {
            /// <summary>
            /// Owned reference; it is set to zero once released.
            /// </summary>
            private nint _servicesPointer;

            /// <summary>
            /// Cached delegate for vtable slot 20; it stays null until the first ExecQuery call.
            /// </summary>
            private global::Licensing.AdapterInspector.NativeMethods.ExecQueryDelegate _execQuery;

            /// <summary>
            /// Guards ReleaseHandle, so repeated Dispose calls release the pointer only once.
            /// </summary>
            private bool _disposed;

            public WmiServices(nint servicesPointer)
            {
                _servicesPointer = global::System.IntPtr.Zero;
                _servicesPointer = servicesPointer;
                // Security is set on the pointer as soon as the wrapper is created, before any
                // method is called through it.
                SetProxyBlanket(_servicesPointer);
            }

            /// <summary>
            /// Applies the authentication settings only when WmiQuery.SecurityInitialized is true
            /// and the pointer is non-zero. Any exception from the call is swallowed and its
            /// HRESULT is ignored, so on failure the proxy keeps whatever settings it already had.
            /// </summary>
            private unsafe void SetProxyBlanket(nint pointer)
            {
                if (!global::Licensing.AdapterInspector.WmiQuery.SecurityInitialized)
                {
                    return;
                }
                if (pointer != global::System.IntPtr.Zero)
                {
                    try
                    {
                        global::Licensing.AdapterInspector.NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, global::System.IntPtr.Zero, 3u, 3u, global::System.IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Runs a query and returns an enumerator that owns the returned pointer. The function
            /// is found by reading the object's first field as the vtable address and taking entry
            /// 20; in a 64-bit process that is byte offset 8 × 20 = 160. Both strings are passed as
            /// BSTRs, with flags 0 and no context object.
            /// </summary>
            public unsafe global::Licensing.AdapterInspector.WmiEnumerator ExecQuery(string language, string query)
            {
                if (_execQuery == null)
                {
                    nint* vtable = (nint*)_servicesPointer.ToPointer();
                    nint function = global::System.Runtime.InteropServices.Marshal.ReadIntPtr(*vtable, global::System.IntPtr.Size * 20);
                    _execQuery = global::System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<global::Licensing.AdapterInspector.NativeMethods.ExecQueryDelegate>(function);
                }
                nint languageString = global::Licensing.AdapterInspector.NativeMethods.SysAllocString(language);
                nint queryString = global::Licensing.AdapterInspector.NativeMethods.SysAllocString(query);
                int result = _execQuery.Invoke(_servicesPointer, languageString, queryString, 0, global::System.IntPtr.Zero, out nint enumerator);
                // A negative HRESULT means failure, and the thrown COMException carries that code.
                if (result < 0)
                {
                    throw new global::System.Runtime.InteropServices.COMException(global::StringTable.CodeHelpers.Lookup(10306), result);
                }
                // Under COM rules, in-parameters stay owned by the caller, so the strings are
                // freed here once the call has returned.
                global::Licensing.AdapterInspector.NativeMethods.SysFreeString(languageString);
                global::Licensing.AdapterInspector.NativeMethods.SysFreeString(queryString);
                return new global::Licensing.AdapterInspector.WmiEnumerator(enumerator);
            }

            /// <summary>
            /// Finalizer path: it releases the COM reference if Dispose was never called.
            /// </summary>
            ~WmiServices()
            {
                ReleaseHandle(false);
            }

            public void Dispose()
            {
                ReleaseHandle(true);
                // Suppressing finalization after an explicit Dispose keeps the finalizer from
                // running ReleaseHandle again.
                global::System.GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Releases the owned reference at most once. The disposing flag is not read, so the
            /// Dispose and finalizer paths do the same work.
            /// </summary>
            private void ReleaseHandle(bool disposing)
            {
                if (_disposed)
                {
                    return;
                }
                if (_servicesPointer != global::System.IntPtr.Zero)
                {
                    global::System.Runtime.InteropServices.Marshal.Release(_servicesPointer);
                    _servicesPointer = global::System.IntPtr.Zero;
                }
                _disposed = true;
            }

        }
        /// <summary>
        /// Wraps an enumerator pointer returned by ExecQuery and owns its reference. Reset and Next
        /// resolve their vtable entries, slots 3 and 4, on first use and cache the delegates. There
        /// is no finalizer, so only Dispose releases the reference.
        /// </summary>
        internal class WmiEnumerator : global::System.IDisposable
        {
            private nint _enumeratorPointer;

            private global::Licensing.AdapterInspector.NativeMethods.ResetDelegate _reset;

            private global::Licensing.AdapterInspector.NativeMethods.NextDelegate _next;

            public WmiEnumerator(nint enumeratorPointer)
            {
                _enumeratorPointer = global::System.IntPtr.Zero;
                _enumeratorPointer = enumeratorPointer;
                SetSecurity(_enumeratorPointer);
            }

            /// <summary>
            /// Follows the same rule as the services wrapper: it runs only after security setup,
            /// only on a non-zero pointer, and swallows any exception.
            /// </summary>
            private unsafe void SetSecurity(nint pointer)
            {
                if (!global::Licensing.AdapterInspector.WmiQuery.SecurityInitialized)
                {
                    return;
                }
                if (pointer != global::System.IntPtr.Zero)
                {
                    try
                    {
                        global::Licensing.AdapterInspector.NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, global::System.IntPtr.Zero, 3u, 3u, global::System.IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Rewinds the enumerator through vtable slot 3, which is byte offset 24 in a 64-bit
            /// process. A zero pointer throws ArgumentNullException before the vtable is touched,
            /// and a negative HRESULT throws COMException.
            /// </summary>
            public unsafe void Reset()
            {
                if (_enumeratorPointer == global::System.IntPtr.Zero)
                {
                    throw new global::System.ArgumentNullException(global::StringTable.CodeHelpers.Lookup(10342));
                }
                if (_reset == null)
                {
                    nint* vtable = (nint*)_enumeratorPointer.ToPointer();
                    nint function = global::System.Runtime.InteropServices.Marshal.ReadIntPtr(*vtable, global::System.IntPtr.Size * 3);
                    _reset = global::System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<global::Licensing.AdapterInspector.NativeMethods.ResetDelegate>(function);
                }
                int result = _reset.Invoke(_enumeratorPointer);
                if (result < 0)
                {
                    throw new global::System.Runtime.InteropServices.COMException(global::StringTable.CodeHelpers.Lookup(10364), result);
                }
            }

            /// <summary>
            /// Asks for the next result, waiting at most timeout, through vtable slot 4 (offset 32
            /// in a 64-bit process). The outputs are reset first, so if an exception is thrown,
            /// item stays null and returned stays 0.
            /// </summary>
            public unsafe void Next(int timeout, uint count, out global::Licensing.AdapterInspector.WmiObjectGetter item, out uint returned)
            {
                item = null;
                returned = 0u;
                if (_enumeratorPointer == global::System.IntPtr.Zero)
                {
                    throw new global::System.ArgumentNullException(global::StringTable.CodeHelpers.Lookup(10342));
                }
                if (_next == null)
                {
                    nint* vtable = (nint*)_enumeratorPointer.ToPointer();
                    nint function = global::System.Runtime.InteropServices.Marshal.ReadIntPtr(*vtable, global::System.IntPtr.Size * 4);
                    _next = global::System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<global::Licensing.AdapterInspector.NativeMethods.NextDelegate>(function);
                }
                int result = _next.Invoke(_enumeratorPointer, timeout, count, out nint objectPointer, out returned);
                if (result < 0)
                {
                    throw new global::System.Runtime.InteropServices.COMException(global::StringTable.CodeHelpers.Lookup(10448), result);
                }
                // When a call succeeds with returned at 0, item stays null. When an object comes
                // back, the new WmiObjectGetter owns that pointer and the caller must dispose it.
                if (returned > 0u)
                {
                    item = new global::Licensing.AdapterInspector.WmiObjectGetter(objectPointer);
                }
            }

            /// <summary>
            /// Releases the enumerator reference this wrapper owns.
            /// </summary>
            public void Dispose()
            {
                if (_enumeratorPointer != global::System.IntPtr.Zero)
                {
                    global::System.Runtime.InteropServices.Marshal.Release(_enumeratorPointer);
                }
            }

        }
        /// <summary>
        /// Wraps one result object and reads named properties through vtable slot 4, which is
        /// resolved on first use. It owns the object reference and releases it on Dispose.
        /// </summary>
        internal class WmiObjectGetter : global::System.IDisposable
        {
            private nint _objectPointer;

            private global::Licensing.AdapterInspector.NativeMethods.GetDelegate _get;

            public WmiObjectGetter(nint objectPointer)
            {
                _objectPointer = global::System.IntPtr.Zero;
                _objectPointer = objectPointer;
                SetSecurity(_objectPointer);
            }

            private unsafe void SetSecurity(nint pointer)
            {
                if (!global::Licensing.AdapterInspector.WmiQuery.SecurityInitialized)
                {
                    return;
                }
                if (pointer != global::System.IntPtr.Zero)
                {
                    try
                    {
                        global::Licensing.AdapterInspector.NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, global::System.IntPtr.Zero, 3u, 3u, global::System.IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Reads one property and converts it with Variant.ToObject. The zero-pointer check
            /// sits outside the try, so it throws ArgumentNullException to the caller, but only
            /// while the delegate has not yet been created. Every later failure, including a
            /// negative HRESULT, is caught and returned as null, and the name BSTR is freed in
            /// finally on every path.
            /// </summary>
            public unsafe object GetProperty(string name)
            {
                if (_get == null)
                {
                    if (_objectPointer == global::System.IntPtr.Zero)
                    {
                        throw new global::System.ArgumentNullException(global::StringTable.CodeHelpers.Lookup(10530));
                    }
                    nint* vtable = (nint*)_objectPointer.ToPointer();
                    nint function = global::System.Runtime.InteropServices.Marshal.ReadIntPtr(*vtable, global::System.IntPtr.Size * 4);
                    _get = global::System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<global::Licensing.AdapterInspector.NativeMethods.GetDelegate>(function);
                }
                nint nameString = global::Licensing.AdapterInspector.NativeMethods.SysAllocString(name);
                try
                {
                    int result = _get.Invoke(_objectPointer, nameString, 0, out global::Licensing.AdapterInspector.Variant value, out int type, out int flavor);
                    if (result < 0)
                    {
                        // This COMException is caught by the catch below, so callers see null
                        // rather than the exception.
                        throw new global::System.Runtime.InteropServices.COMException(global::StringTable.CodeHelpers.Lookup(10550) + name + global::StringTable.CodeHelpers.Lookup(10598), result);
                    }
                    // The type and flavor outputs are ignored; only the VARIANT value is
                    // converted.
                    return value.ToObject();
                }
                catch
                {
                    return null;
                }
                finally
                {
                    global::Licensing.AdapterInspector.NativeMethods.SysFreeString(nameString);
                }
            }

            public void Dispose()
            {
                if (_objectPointer != global::System.IntPtr.Zero)
                {
                    global::System.Runtime.InteropServices.Marshal.Release(_objectPointer);
                }
            }

        }
        /// <summary>
        /// Thin front for WmiQuery: the constructor builds a query from the given text, and Connect
        /// runs it and returns whatever WmiQuery.Query returns.
        /// </summary>
        internal class WmiConnector
        {
            private global::Licensing.AdapterInspector.WmiQuery _query;

            public WmiConnector(string query)
            {
                _query = new global::Licensing.AdapterInspector.WmiQuery(query);
            }

            internal global::Licensing.AdapterInspector.WmiResultSet Connect()
            {
                return _query.Query();
            }

        }
        /// <summary>
        /// Managed mirror of a COM VARIANT: a type tag, three reserved words, then an overlapping
        /// value union. Because GetDelegate fills it directly, the field order and sizes must match
        /// the native layout.
        /// </summary>
        internal struct Variant
        {
            internal global::Licensing.AdapterInspector.VariantType VarType;

            public ushort Reserved1;

            public ushort Reserved2;

            public ushort Reserved3;

            public global::Licensing.AdapterInspector.Variant.VariantValue Value;

            /// <summary>
            /// Turns the value into a boxed .NET object according to its type tag. A set
            /// by-reference, array or vector flag gives null, as do empty, null and every listed
            /// unsupported kind. Any exception during conversion also yields null.
            /// </summary>
            public object ToObject()
            {
                try
                {
                    if ((VarType & global::Licensing.AdapterInspector.VariantType.ByRef) == global::Licensing.AdapterInspector.VariantType.ByRef)
                    {
                        return null;
                    }
                    if ((VarType & global::Licensing.AdapterInspector.VariantType.Array) == global::Licensing.AdapterInspector.VariantType.Array)
                    {
                        return null;
                    }
                    if ((VarType & global::Licensing.AdapterInspector.VariantType.Vector) == global::Licensing.AdapterInspector.VariantType.Vector)
                    {
                        return null;
                    }
                    // The three flags have already been rejected above, so masking them off leaves
                    // just the base type for the switch.
                    switch (VarType & ~(global::Licensing.AdapterInspector.VariantType.Vector | global::Licensing.AdapterInspector.VariantType.Array | global::Licensing.AdapterInspector.VariantType.ByRef))
                    {
                        case global::Licensing.AdapterInspector.VariantType.Empty:
                            return null;
                        case global::Licensing.AdapterInspector.VariantType.Null:
                            return null;
                        case global::Licensing.AdapterInspector.VariantType.I1:
                            return Value.SByteValue;
                        case global::Licensing.AdapterInspector.VariantType.I2:
                            return Value.ShortValue;
                        case global::Licensing.AdapterInspector.VariantType.I4:
                            return Value.IntValue;
                        case global::Licensing.AdapterInspector.VariantType.I8:
                            return Value.LongValue;
                        case global::Licensing.AdapterInspector.VariantType.UI1:
                            return Value.ByteValue;
                        case global::Licensing.AdapterInspector.VariantType.UI2:
                            return Value.UShortValue;
                        case global::Licensing.AdapterInspector.VariantType.UI4:
                            return Value.UIntValue;
                        case global::Licensing.AdapterInspector.VariantType.UI8:
                            return Value.ULongValue;
                        // Int reads the same 32-bit field as I4, and UInt the same as UI4.
                        case global::Licensing.AdapterInspector.VariantType.Int:
                            return Value.IntValue;
                        case global::Licensing.AdapterInspector.VariantType.UInt:
                            return Value.UIntValue;
                        case global::Licensing.AdapterInspector.VariantType.R4:
                            return Value.FloatValue;
                        case global::Licensing.AdapterInspector.VariantType.R8:
                            return Value.DoubleValue;
                        // A VARIANT boolean stores true as -1 and false as 0, so any non-zero
                        // value maps to true.
                        case global::Licensing.AdapterInspector.VariantType.Bool:
                            return Value.BoolValue != 0;
                        // The three string kinds differ in encoding: BSTR and LPWStr are read as
                        // UTF-16, while LPStr is read as ANSI.
                        case global::Licensing.AdapterInspector.VariantType.BStr:
                            return global::System.Runtime.InteropServices.Marshal.PtrToStringBSTR(Value.StringPointer);
                        case global::Licensing.AdapterInspector.VariantType.LPStr:
                            return global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Value.StringPointer);
                        case global::Licensing.AdapterInspector.VariantType.LPWStr:
                            return global::System.Runtime.InteropServices.Marshal.PtrToStringUni(Value.StringPointer);
                        // An OLE date is a count of days held as a double. FromOADate throws for
                        // values outside its range, and the catch turns that into null.
                        case global::Licensing.AdapterInspector.VariantType.Date:
                            return global::System.DateTime.FromOADate(Value.DateValue);
                        // Currency is a 64-bit integer scaled by 10,000, and FromOACurrency
                        // divides it back, so 12345 becomes 1.2345.
                        case global::Licensing.AdapterInspector.VariantType.Currency:
                            return decimal.FromOACurrency(Value.CurrencyValue);
                        // Error and HResult both return the raw 32-bit code as an int.
                        case global::Licensing.AdapterInspector.VariantType.Error:
                            return Value.ScodeValue;
                        // A non-zero interface pointer is wrapped as a runtime callable wrapper
                        // through GetObjectForIUnknown; a zero pointer gives null.
                        case global::Licensing.AdapterInspector.VariantType.Unknown:
                            if (Value.UnknownPointer != global::System.IntPtr.Zero)
                            {
                                return global::System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(Value.UnknownPointer);
                            }
                            return null;
                        case global::Licensing.AdapterInspector.VariantType.Dispatch:
                            if (Value.DispatchPointer != global::System.IntPtr.Zero)
                            {
                                return global::System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(Value.DispatchPointer);
                            }
                            return null;
                        case global::Licensing.AdapterInspector.VariantType.HResult:
                            return Value.ScodeValue;
                        // These kinds are not converted and come back as null, just like the
                        // default branch.
                        case global::Licensing.AdapterInspector.VariantType.Decimal:
                        case global::Licensing.AdapterInspector.VariantType.Ptr:
                        case global::Licensing.AdapterInspector.VariantType.SafeArray:
                        case global::Licensing.AdapterInspector.VariantType.CArray:
                        case global::Licensing.AdapterInspector.VariantType.UserDefined:
                        case global::Licensing.AdapterInspector.VariantType.Record:
                        case global::Licensing.AdapterInspector.VariantType.FileTime:
                        case global::Licensing.AdapterInspector.VariantType.Blob:
                        case global::Licensing.AdapterInspector.VariantType.Stream:
                        case global::Licensing.AdapterInspector.VariantType.Storage:
                        case global::Licensing.AdapterInspector.VariantType.StreamedObject:
                        case global::Licensing.AdapterInspector.VariantType.StoredObject:
                        case global::Licensing.AdapterInspector.VariantType.BlobObject:
                        case global::Licensing.AdapterInspector.VariantType.ClipboardFormat:
                        case global::Licensing.AdapterInspector.VariantType.ClassId:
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
            /// Every value field overlays offset 0, so only VarType tells which one is meaningful;
            /// the switch above picks the field.
            /// </summary>
            [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit)]
            public struct VariantValue
            {
                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public sbyte SByteValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public short ShortValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public int IntValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public long LongValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public byte ByteValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public ushort UShortValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public uint UIntValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public ulong ULongValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public short BoolValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public int ScodeValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public float FloatValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public double DoubleValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public long CurrencyValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public double DateValue;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public nint StringPointer;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public nint DispatchPointer;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public nint UnknownPointer;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public nint ArrayPointer;

                [global::System.Runtime.InteropServices.FieldOffset(0)]
                public nint RecordPointer;

                /// <summary>
                /// Placed at offset 8, after RecordPointer, to form the pointer pair that a record
                /// VARIANT carries.
                /// </summary>
                [global::System.Runtime.InteropServices.FieldOffset(8)]
                public nint RecordInfoPointer;
            }
        }
        /// <summary>
        /// Holds one raw property value and presents it as an object, a string or a boolean,
        /// treating null as an empty string or as false.
        /// </summary>
        internal class LicenseEntry
        {
            private object _value;

            public LicenseEntry(object value)
            {
                _value = value;
            }

            /// <summary>
            /// Returns the stored value, with String.Empty standing in for null so callers need no
            /// null check.
            /// </summary>
            public object Value()
            {
                if (_value == null)
                {
                    return global::System.String.Empty;
                }
                return _value;
            }

            /// <summary>
            /// A null entry or null value gives false; otherwise Convert.ToBoolean decides. So 1
            /// gives true and 0 gives false, while a string must read "True" or "False" (case
            /// ignored) or a FormatException is thrown.
            /// </summary>
            public static explicit operator bool(global::Licensing.AdapterInspector.LicenseEntry entry)
            {
                if (entry == null || entry._value == null)
                {
                    return false;
                }
                return global::System.Convert.ToBoolean(entry.Value());
            }

            /// <summary>
            /// Null gives String.Empty; otherwise the value's own ToString is used.
            /// </summary>
            public override string ToString()
            {
                if (_value == null)
                {
                    return global::System.String.Empty;
                }
                return _value.ToString();
            }

        }
        /// <summary>
        /// Parses three class and interface identifiers from the string table once, in the static
        /// constructor, before first use. A malformed string makes the Guid constructor throw,
        /// which surfaces as TypeInitializationException on first access.
        /// </summary>
        internal static class ComGuids
        {
            internal static global::System.Guid LocatorClassId;

            internal static global::System.Guid LocatorInterfaceId;

            internal static global::System.Guid ServicesInterfaceId;

            static ComGuids()
            {
                // LocatorClassId and LocatorInterfaceId are passed to CoCreateInstance in
                // GetConnection.
                LocatorClassId = new global::System.Guid(global::StringTable.CodeHelpers.Lookup(10618));
                LocatorInterfaceId = new global::System.Guid(global::StringTable.CodeHelpers.Lookup(10694));
                ServicesInterfaceId = new global::System.Guid(global::StringTable.CodeHelpers.Lookup(10770));
            }

        }
        internal partial class WmiQuery
        {
            /// <summary>
            /// Thread-static, so each thread creates and caches its own connection; a connection
            /// made on one thread is never returned on another.
            /// </summary>
            [global::System.ThreadStatic]
            private static global::Licensing.AdapterInspector.WmiServices _services;

            /// <summary>
            /// Every wrapper reads this before calling CoSetProxyBlanket, and GetConnection checks
            /// it too.
            /// </summary>
            internal static bool SecurityInitialized;

            /// <summary>
            /// Base query text. Query copies it before substituting and appending, so the stored
            /// text stays the same between runs.
            /// </summary>
            private string _queryText;

            /// <summary>
            /// When non-empty, replaces the string-table placeholder in the query text.
            /// </summary>
            private string _replacement;

            /// <summary>
            /// When non-empty, appended after a string-table separator.
            /// </summary>
            private string _condition;

            /// <summary>
            /// Runs once, before the class is first used. CoInitializeSecurity is process-wide, and
            /// it answers with the code held in NativeMethods.RpcETooLate if security was already
            /// set up. Whenever the call returns, whatever its result, the flag ends up true; only
            /// an exception leaves it false. The arguments are -1 to let COM choose authentication
            /// services, authentication level 0 and impersonation level 3.
            /// </summary>
            static WmiQuery()
            {
                try
                {
                    if (global::Licensing.AdapterInspector.NativeMethods.CoInitializeSecurity2(global::System.IntPtr.Zero, -1, global::System.IntPtr.Zero, global::System.IntPtr.Zero, 0, 3, global::System.IntPtr.Zero, 0, global::System.IntPtr.Zero) == -2147417831)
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
            /// Returns this thread's cached connection if there is one. Otherwise it creates the
            /// locator object, sets its proxy security, connects it through ConnectServer and
            /// caches the result. A failing HRESULT or a zero pointer from CoCreateInstance returns
            /// null without caching anything, so the next call tries again.
            /// </summary>
            private static unsafe global::Licensing.AdapterInspector.WmiServices GetConnection()
            {
                global::Licensing.AdapterInspector.WmiServices services = _services;
                if (services != null)
                {
                    return services;
                }
                // The class context asks for either an in-process or a local server.
                if (global::Licensing.AdapterInspector.NativeMethods.CoCreateInstance(in global::Licensing.AdapterInspector.ComGuids.LocatorClassId, global::System.IntPtr.Zero, global::Licensing.AdapterInspector.ImpersonationLevel.InprocServer | global::Licensing.AdapterInspector.ImpersonationLevel.LocalServer, in global::Licensing.AdapterInspector.ComGuids.LocatorInterfaceId, out nint locator) != 0 || locator == global::System.IntPtr.Zero)
                {
                    return null;
                }
                if (SecurityInitialized)
                {
                    try
                    {
                        global::Licensing.AdapterInspector.NativeMethods.CoSetProxyBlanket(locator, 10u, 0u, global::System.IntPtr.Zero, 3u, 3u, global::System.IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
                global::Licensing.AdapterInspector.WmiServices connected = ConnectServer(locator);
                _services = connected;
                return connected;
            }

            /// <summary>
            /// Runs the stored query on this thread's connection. Without a connection it returns
            /// an empty QueryResult instead of throwing. A failing ExecQuery throws COMException to
            /// the caller, and on success the result carries the enumerator.
            /// </summary>
            public unsafe global::Licensing.AdapterInspector.WmiResultSet Query()
            {
                global::Licensing.AdapterInspector.WmiServices services = GetConnection();
                if (services == null)
                {
                    return new global::Licensing.AdapterInspector.QueryResult();
                }
                string text = _queryText;
                if (!string.IsNullOrEmpty(_replacement))
                {
                    // String.Replace swaps every occurrence of the placeholder, not just the
                    // first.
                    text = text.Replace(global::StringTable.CodeHelpers.Lookup(744), _replacement);
                }
                if (!string.IsNullOrEmpty(_condition))
                {
                    text = text + global::StringTable.CodeHelpers.Lookup(10846) + _condition;
                }
                // The query language string also comes from the string table.
                global::Licensing.AdapterInspector.WmiEnumerator enumerator = services.ExecQuery(global::StringTable.CodeHelpers.Lookup(10852), text);
                return new global::Licensing.AdapterInspector.QueryResult
                {
                    Enumerator = enumerator
                };
            }

        }
    }
}
