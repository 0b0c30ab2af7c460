/*
 * Runs a text query against a COM object and reads typed values from the results, calling each
 * interface method through its raw vtable slot instead of through declared interop interfaces; it
 * also parses compact digit-only timestamps. WmiQueryRunner hands off to WmiQuery.ExecuteQuery,
 * which gets a per-thread NativeHandle from GetServices, calls its ExecQuery, and gets back a
 * ValueSourceCollection whose Next yields IValueSource objects; GetProperty fills a Variant and
 * converts it with ToObject. The static flag WmiQuery.m_MethodModel is set once by WmiQuery's
 * static constructor and decides whether every wrapper calls CoSetProxyBlanket on the pointer it
 * receives. Each wrapper holds one COM reference and releases it in Dispose.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal partial class MachineLicenseProvider : LicenseProvider
    {
        internal partial class DateStampParser
        {
            /// <summary>
            /// Reads fixed positions: characters 0–3 are the year, 4–5 the month, 6–7 the day and,
            /// when present, 8–9 the hour and 10–11 the minute. A 12-digit stamp therefore splits
            /// as 4+2+2+2+2. Seconds are always 0. A stamp shorter than 8 characters, or longer
            /// than 8 but shorter than 12, makes Substring throw ArgumentOutOfRangeException.
            /// Non-digit fields make Convert.ToInt32 throw FormatException, and an out-of-range
            /// month or day makes the DateTime constructor throw.
            /// </summary>
            internal DateTime ParseTimestamp(string stamp)
            {
                string year = stamp.Substring(0, 4);
                string month = stamp.Substring(4, 2);
                string day = stamp.Substring(6, 2);
                // The default hour and minute come from resource strings and are used for
                // date-only stamps of exactly 8 characters. They must parse as integers in
                // Convert.ToInt32 below.
                string hour = LicenseHelpers.StringResources.GetString(5264);
                string minute = LicenseHelpers.StringResources.GetString(744);
                if (stamp.Length > 8)
                {
                    hour = stamp.Substring(8, 2);
                    minute = stamp.Substring(10, 2);
                }
                // A stamp ending in the resource suffix is read as UTC and converted to the
                // machine's local time. The suffix sits after the digit fields, so the minute
                // digits must still occupy positions 10–11.
                if (stamp.EndsWith(LicenseHelpers.StringResources.GetString(5270)))
                {
                    return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                // Without the suffix, the result has DateTimeKind.Unspecified and no time-zone
                // shift is applied.
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
            }
        }

        /// <summary>
        /// Holds the P/Invoke entry points and the unmanaged delegate shapes. The wrapper classes
        /// bind these delegates to vtable addresses at run time.
        /// </summary>
        private class NativeMethods
        {
            internal const uint m_TokenizerModel = 10u;
            internal const uint m_IndexerModel = 0u;
            internal const uint m_ComposerModel = 1u;
            internal const uint _ResolverModel = 3u;
            internal const uint m_ConfigModel = 3u;
            internal const uint _DicModel = 0u;
            internal const uint m_InitializerModel = 2147549465u;
            internal const int m_ErrorModel = 3;
            internal const int facadeModel = 20;
            internal const int _ReaderModel = 4;
            internal const int merchantModel = 4;
            internal const int _ServerModel = 3;
            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);
            /// <summary>
            /// The class GUID and the interface GUID are passed by reference (`in`) to match the
            /// native pointer parameters. On success, the out pointer holds one reference that the
            /// caller owns.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
            internal static extern int CoCreateInstance(in Guid rclsid, IntPtr p1, ClassContext p2, in Guid riid, out IntPtr p4);
            [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
            internal static extern IntPtr SysAllocString(string p0);
            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(IntPtr p0);
            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(IntPtr p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6, uint p7);

            /// <summary>
            /// These delegate shapes are StdCall, and each takes the interface pointer itself as
            /// its first argument. Native COM methods receive their this-pointer that way, so the
            /// delegates can be invoked directly on a vtable entry.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int WbemEnumNextDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj, out uint returned);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int WbemEnumResetDelegate(IntPtr pThis);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(IntPtr pThis, IntPtr networkResource, IntPtr user, IntPtr password, IntPtr locale, int securityFlags, IntPtr strAuthority, IntPtr pCtx, out IntPtr ppNamespace);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags, IntPtr pCtx, out IntPtr ppEnum);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetPropertyDelegate(IntPtr pThis, IntPtr wszName, int lFlags, out Variant pVal, out int pType, out int pFlavor);
        }

        /// <summary>
        /// Owns one reference to the service object returned by CoCreateInstance. It releases that
        /// reference in Dispose or, failing that, in the finalizer.
        /// </summary>
        internal class NativeHandle : IDisposable
        {
            /// <summary>
            /// Raw interface pointer. It is IntPtr.Zero once released.
            /// </summary>
            private IntPtr _ConnectionModel;
            /// <summary>
            /// Lazily bound delegate for vtable slot 20, cached so the slot is read only once per
            /// instance.
            /// </summary>
            private NativeMethods.ExecQueryDelegate authenticationModel;
            /// <summary>
            /// Set after the first release, which makes DisposeInternal run its body once.
            /// </summary>
            private bool _RuleModel;

            public NativeHandle(IntPtr pointer)
            {
                _ConnectionModel = IntPtr.Zero;
                _ConnectionModel = pointer;
                ConfigureProxyBlanket(_ConnectionModel);
            }

            /// <summary>
            /// Does nothing unless the static flag is set. Exceptions from the native call are
            /// swallowed, so a failed security setup never prevents the object from being wrapped.
            /// </summary>
            private void ConfigureProxyBlanket(IntPtr proxy)
            {
                if (!WmiQuery.m_MethodModel)
                {
                    return;
                }
                if (proxy != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(proxy, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Converts both strings to BSTRs, calls vtable slot 20 with flags 0 and no context,
            /// and wraps the returned enumerator pointer. Ownership of that pointer passes to the
            /// ValueSourceCollection.
            /// </summary>
            public unsafe ValueSourceCollection ExecQuery(string queryLanguage, string query)
            {
                IntPtr languageBstr;
                IntPtr queryBstr;
                int result;
                IntPtr enumerator;
                if (authenticationModel == null)
                {
                    // A COM pointer points at the object, whose first word is the vtable pointer.
                    // Dereferencing once gives the table, and the slot index is multiplied by the
                    // pointer size. Slot 20 is at byte offset 160 on 64-bit and 80 on 32-bit.
                    IntPtr* vtable = (IntPtr*)_ConnectionModel.ToPointer();
                    IntPtr method = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 20);
                    authenticationModel = Marshal.GetDelegateForFunctionPointer<NativeMethods.ExecQueryDelegate>(method);
                }
                languageBstr = NativeMethods.SysAllocString(queryLanguage);
                queryBstr = NativeMethods.SysAllocString(query);
                result = authenticationModel(_ConnectionModel, languageBstr, queryBstr, 0, IntPtr.Zero, out enumerator);
                // Negative HRESULTs are failures. The HRESULT is kept as the exception's
                // ErrorCode. Non-negative values, including success codes other than zero, are
                // accepted.
                if (result < 0)
                {
                    throw new COMException(LicenseHelpers.StringResources.GetString(10364), result);
                }
                NativeMethods.SysFreeString(languageBstr);
                NativeMethods.SysFreeString(queryBstr);
                return new ValueSourceCollection(enumerator);
            }

            /// <summary>
            /// The finalizer releases the reference if Dispose was never called.
            /// </summary>
            ~NativeHandle()
            {
                DisposeInternal(false);
            }

            public void Dispose()
            {
                DisposeInternal(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The disposing flag does not change the behaviour: both paths release the single COM
            /// reference once and mark the object as disposed.
            /// </summary>
            private void DisposeInternal(bool disposing)
            {
                if (_RuleModel)
                {
                    return;
                }
                if (_ConnectionModel != IntPtr.Zero)
                {
                    Marshal.Release(_ConnectionModel);
                    _ConnectionModel = IntPtr.Zero;
                }
                _RuleModel = true;
            }
        }

        /// <summary>
        /// Wraps an enumerator pointer, binds its reset (slot 3) and next (slot 4) methods lazily,
        /// and releases the pointer on Dispose. It has no finalizer, so the reference is dropped
        /// only when Dispose is called.
        /// </summary>
        internal class ValueSourceCollection : IDisposable
        {
            private IntPtr m_SystemModel;
            /// <summary>
            /// Cached delegate for slot 3, bound on the first Reset2 call.
            /// </summary>
            private NativeMethods.WbemEnumResetDelegate callbackModel;
            /// <summary>
            /// Cached delegate for slot 4, bound on the first Next call.
            /// </summary>
            private NativeMethods.WbemEnumNextDelegate m_ProductModel;

            public ValueSourceCollection(IntPtr pointer)
            {
                m_SystemModel = IntPtr.Zero;
                m_SystemModel = pointer;
                ConfigureProxyBlanket(m_SystemModel);
            }

            /// <summary>
            /// Same guarded, exception-swallowing blanket setup as in NativeHandle, applied to the
            /// enumerator pointer.
            /// </summary>
            private void ConfigureProxyBlanket(IntPtr proxy)
            {
                if (!WmiQuery.m_MethodModel)
                {
                    return;
                }
                if (proxy != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(proxy, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Checks the pointer before any vtable read, because dereferencing IntPtr.Zero would
            /// crash rather than throw. A negative HRESULT becomes a COMException.
            /// </summary>
            public unsafe void Reset2()
            {
                if (m_SystemModel == IntPtr.Zero)
                {
                    throw new ArgumentNullException(LicenseHelpers.StringResources.GetString(10400));
                }
                int result;
                if (callbackModel == null)
                {
                    IntPtr* vtable = (IntPtr*)m_SystemModel.ToPointer();
                    IntPtr method = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 3);
                    callbackModel = Marshal.GetDelegateForFunctionPointer<NativeMethods.WbemEnumResetDelegate>(method);
                }
                result = callbackModel(m_SystemModel);
                if (result < 0)
                {
                    throw new COMException(LicenseHelpers.StringResources.GetString(10422), result);
                }
            }

            /// <summary>
            /// Passes the timeout and count straight to slot 4. item receives one interface
            /// pointer, so at most one IValueSource is produced per call.
            /// </summary>
            public unsafe void Next(int timeout, uint count, out IValueSource source, out uint returned)
            {
                // The outs are preset so a caller sees null and 0 if the pointer check throws.
                source = null;
                returned = 0u;
                if (m_SystemModel == IntPtr.Zero)
                {
                    throw new ArgumentNullException(LicenseHelpers.StringResources.GetString(10400));
                }
                int result;
                IntPtr item;
                if (m_ProductModel == null)
                {
                    IntPtr* vtable = (IntPtr*)m_SystemModel.ToPointer();
                    IntPtr method = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
                    m_ProductModel = Marshal.GetDelegateForFunctionPointer<NativeMethods.WbemEnumNextDelegate>(method);
                }
                result = m_ProductModel(m_SystemModel, timeout, count, out item, out returned);
                if (result < 0)
                {
                    throw new COMException(LicenseHelpers.StringResources.GetString(10506), result);
                }
                // When returned is 0 (the end of the results, or the timeout elapsed with
                // nothing), source stays null. The loop condition for callers is therefore
                // returned > 0 or source != null.
                if (returned > 0u)
                {
                    source = new IValueSource(item);
                }
            }

            public void Dispose()
            {
                if (m_SystemModel != IntPtr.Zero)
                {
                    Marshal.Release(m_SystemModel);
                }
            }
        }

        /// <summary>
        /// Wraps one result object and reads named properties from it through vtable slot 4.
        /// Dispose releases the one reference it holds, and it has no finalizer.
        /// </summary>
        internal class IValueSource : IDisposable
        {
            private IntPtr refModel;
            private NativeMethods.GetPropertyDelegate m_IteratorModel;

            public IValueSource(IntPtr pointer)
            {
                refModel = IntPtr.Zero;
                refModel = pointer;
                ConfigureProxyBlanket(refModel);
            }

            private void ConfigureProxyBlanket(IntPtr proxy)
            {
                if (!WmiQuery.m_MethodModel)
                {
                    return;
                }
                if (proxy != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(proxy, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Allocates a BSTR for the name and calls slot 4 with flags 0. It returns the Variant
            /// converted by ToObject. The type and flavor outputs are discarded.
            /// </summary>
            public unsafe object GetProperty(string name)
            {
                IntPtr nameBstr;
                if (m_IteratorModel == null)
                {
                    // The null check runs only while the delegate is still unbound. After a
                    // successful first call, the pointer is not rechecked.
                    if (refModel == IntPtr.Zero)
                    {
                        throw new ArgumentNullException(LicenseHelpers.StringResources.GetString(10588));
                    }
                    IntPtr* vtable = (IntPtr*)refModel.ToPointer();
                    IntPtr method = Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
                    m_IteratorModel = Marshal.GetDelegateForFunctionPointer<NativeMethods.GetPropertyDelegate>(method);
                }
                nameBstr = NativeMethods.SysAllocString(name);
                try
                {
                    int result;
                    Variant value;
                    int type;
                    int flavor;
                    result = m_IteratorModel(refModel, nameBstr, 0, out value, out type, out flavor);
                    if (result < 0)
                    {
                        // The failure message is built from two resource strings with the property
                        // name between them. The catch below turns this exception into null.
                        throw new COMException(LicenseHelpers.StringResources.GetString(10608) + name + LicenseHelpers.StringResources.GetString(10656), result);
                    }
                    return value.ToObject();
                }
                catch
                {
                    // Every failure, including a missing property or a negative HRESULT, yields
                    // null instead of an exception. Callers cannot tell a failed read from a
                    // property whose value is null.
                    return null;
                }
                finally
                {
                    // Runs on the success, failure and catch paths, so the name BSTR is freed
                    // exactly once per call.
                    NativeMethods.SysFreeString(nameBstr);
                }
            }

            public void Dispose()
            {
                if (refModel != IntPtr.Zero)
                {
                    Marshal.Release(refModel);
                }
            }
        }

        /// <summary>
        /// Each Execute call runs the query again against the per-thread service object. Results
        /// are not cached.
        /// </summary>
        internal class WmiQueryRunner
        {
            private WmiQuery _InterpreterModel;

            public WmiQueryRunner(string query)
            {
                _InterpreterModel = new WmiQuery(query);
            }

            internal PropertyCollectionBase Execute()
            {
                return _InterpreterModel.ExecuteQuery();
            }
        }

        /// <summary>
        /// Managed mirror of a native VARIANT. The type tag is followed by three ushort fields that
        /// fill the space before the value union, so the union lines up with where native code
        /// writes the value.
        /// </summary>
        internal struct Variant
        {
            internal VarType invocationModel;
            public ushort _ItemModel;
            public ushort m_ListenerModel;
            public ushort importerModel;
            public VariantValue _ParamModel;

            /// <summary>
            /// Returns a boxed managed value for scalar, string, date, currency, error and
            /// interface types. It returns null for by-reference, array and vector variants, for
            /// every type not handled, and whenever conversion throws.
            /// </summary>
            public object ToObject()
            {
                try
                {
                    if ((invocationModel & VarType.ByRef) == VarType.ByRef)
                    {
                        return null;
                    }
                    if ((invocationModel & VarType.Array) == VarType.Array)
                    {
                        return null;
                    }
                    if ((invocationModel & VarType.Vector) == VarType.Vector)
                    {
                        return null;
                    }
                    // The modifier bits are already excluded above, so masking here leaves the
                    // base type tag. Each case reads the union field whose width matches that tag.
                    switch (invocationModel & ~(VarType.Vector | VarType.Array | VarType.ByRef))
                    {
                        case VarType.Empty:
                            return null;
                        case VarType.Null:
                            return null;
                        case VarType.I1:
                            return _ParamModel.wrapperModel;
                        case VarType.I2:
                            return _ParamModel.m_AttrModel;
                        case VarType.I4:
                            return _ParamModel.m_AnnotationModel;
                        case VarType.I8:
                            return _ParamModel.m_TagModel;
                        case VarType.UI1:
                            return _ParamModel.attributeModel;
                        case VarType.UI2:
                            return _ParamModel._InstanceModel;
                        case VarType.UI4:
                            return _ParamModel._WriterModel;
                        case VarType.UI8:
                            return _ParamModel.valModel;
                        // Int and UInt share the 32-bit fields used by I4 and UI4.
                        case VarType.Int:
                            return _ParamModel.m_AnnotationModel;
                        case VarType.UInt:
                            return _ParamModel._WriterModel;
                        case VarType.R4:
                            return _ParamModel.m_FactoryModel;
                        case VarType.R8:
                            return _ParamModel.strategyModel;
                        // Any non-zero 16-bit value counts as true, so both -1 and 1 map to true
                        // and only 0 maps to false.
                        case VarType.Bool:
                            return _ParamModel._TaskModel != 0;
                        case VarType.BStr:
                            // The string is copied into a managed string. The native buffer stays
                            // owned by the variant.
                            return Marshal.PtrToStringBSTR(_ParamModel.m_PredicateModel);
                        case VarType.LPStr:
                            return Marshal.PtrToStringAnsi(_ParamModel.m_PredicateModel);
                        case VarType.LPWStr:
                            return Marshal.PtrToStringUni(_ParamModel.m_PredicateModel);
                        case VarType.Date:
                            // The double is an OLE Automation date, counting days from the OA
                            // epoch with the fraction as the time of day.
                            return DateTime.FromOADate(_ParamModel.algoModel);
                        case VarType.Cy:
                            // OA currency is a 64-bit integer scaled by 10,000, so a stored 12345
                            // becomes 1.2345m.
                            return decimal.FromOACurrency(_ParamModel._UtilsModel);
                        case VarType.Error:
                            return _ParamModel.m_RulesModel;
                        // A non-zero pointer is turned into a runtime-callable wrapper. A zero
                        // pointer gives null instead of throwing.
                        case VarType.Unknown:
                            if (_ParamModel.threadModel != IntPtr.Zero)
                            {
                                return Marshal.GetObjectForIUnknown(_ParamModel.threadModel);
                            }
                            return null;
                        case VarType.Dispatch:
                            if (_ParamModel._PrototypeModel != IntPtr.Zero)
                            {
                                return Marshal.GetObjectForIUnknown(_ParamModel._PrototypeModel);
                            }
                            return null;
                        case VarType.HResult:
                            return _ParamModel.m_RulesModel;
                        case VarType.Decimal:
                        case VarType.Ptr:
                        case VarType.SafeArray:
                        case VarType.CArray:
                        case VarType.UserDefined:
                        case VarType.Record:
                        case VarType.FileTime:
                        case VarType.Blob:
                        case VarType.Stream:
                        case VarType.Storage:
                        case VarType.StreamedObject:
                        case VarType.StoredObject:
                        case VarType.BlobObject:
                        case VarType.ClipboardFormat:
                        case VarType.Clsid:
                            // These types, including Decimal, are recognised but not converted, so
                            // they come back as null just like the default branch.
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
            /// Every field starts at offset 0, so they overlap like a native union. The struct is 8
            /// bytes (the width of the largest member), and ToObject picks which field to read from
            /// the variant's type tag.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct VariantValue
            {
                [FieldOffset(0)]
                public sbyte wrapperModel;
                [FieldOffset(0)]
                public short m_AttrModel;
                [FieldOffset(0)]
                public int m_AnnotationModel;
                [FieldOffset(0)]
                public long m_TagModel;
                [FieldOffset(0)]
                public byte attributeModel;
                [FieldOffset(0)]
                public ushort _InstanceModel;
                [FieldOffset(0)]
                public uint _WriterModel;
                [FieldOffset(0)]
                public ulong valModel;
                [FieldOffset(0)]
                public short _TaskModel;
                [FieldOffset(0)]
                public int m_RulesModel;
                [FieldOffset(0)]
                public float m_FactoryModel;
                [FieldOffset(0)]
                public double strategyModel;
                [FieldOffset(0)]
                public long _UtilsModel;
                [FieldOffset(0)]
                public double algoModel;
                [FieldOffset(0)]
                public IntPtr m_PredicateModel;
                [FieldOffset(0)]
                public IntPtr _PrototypeModel;
                [FieldOffset(0)]
                public IntPtr threadModel;
                [FieldOffset(0)]
                public IntPtr m_ClassModel;
                [FieldOffset(0)]
                public IntPtr serializerModel;
            }
        }

        /// <summary>
        /// Wraps a possibly null value so callers get an empty string instead of null when reading
        /// or printing it.
        /// </summary>
        internal class LicenseEntry
        {
            private object m_GlobalModel;

            public LicenseEntry(object value)
            {
                m_GlobalModel = value;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public object GetValue()
            {
                if (m_GlobalModel == null)
                {
                    return string.Empty;
                }
                return m_GlobalModel;
            }

            /// <summary>
            /// A null entry or a null value gives false. Otherwise, Convert.ToBoolean decides: 0
            /// gives false, 1 gives true, "True" gives true, and a string such as "yes" throws
            /// FormatException.
            /// </summary>
            public static explicit operator bool(LicenseEntry entry)
            {
                if (entry == null || entry.m_GlobalModel == null)
                {
                    return false;
                }
                return Convert.ToBoolean(entry.GetValue());
            }

            public override string ToString()
            {
                if (m_GlobalModel == null)
                {
                    return string.Empty;
                }
                return m_GlobalModel.ToString();
            }
        }

        /// <summary>
        /// Holds the GUIDs used by GetServices. templateModel is the class ID and
        /// _SpecificationModel is the interface ID passed to CoCreateInstance.
        /// </summary>
        internal static class WbemGuids
        {
            internal static Guid templateModel;
            internal static Guid _SpecificationModel;
            internal static Guid _FilterModel;

            /// <summary>
            /// Each GUID is parsed from a resource string. A malformed string throws
            /// FormatException here, so every later access to this class fails with
            /// TypeInitializationException.
            /// </summary>
            static WbemGuids()
            {
                templateModel = new Guid(LicenseHelpers.StringResources.GetString(10676));
                _SpecificationModel = new Guid(LicenseHelpers.StringResources.GetString(10752));
                _FilterModel = new Guid(LicenseHelpers.StringResources.GetString(10828));
            }
        }

        internal partial class WmiQuery
        {
            /// <summary>
            /// ThreadStatic gives each thread its own cached service wrapper. A COM pointer created
            /// on one thread is therefore reused only by that same thread.
            /// </summary>
            [ThreadStatic]
            private static NativeHandle parameterModel;
            /// <summary>
            /// Read by every wrapper's ConfigureProxyBlanket and by GetServices to decide whether
            /// to set the proxy blanket. It is set only in the static constructor.
            /// </summary>
            internal static bool m_MethodModel;
            private string _QueueModel;
            private string m_RegModel;
            private string _ParserModel;

            /// <summary>
            /// Runs once per process, on first use of WmiQuery. The flag ends up true whenever
            /// CoInitializeSecurity returns, whatever HRESULT it returns. It stays false only if
            /// the P/Invoke call itself throws, for example when the entry point cannot be loaded.
            /// </summary>
            static WmiQuery()
            {
                try
                {
                    if (NativeMethods.CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero) == -2147417831)
                    {
                        m_MethodModel = true;
                    }
                    m_MethodModel = true;
                }
                catch
                {
                }
            }

            /// <summary>
            /// Returns this thread's cached wrapper when one exists. Otherwise, it creates the
            /// object either in-process or in a local server, applies the blanket, wraps it and
            /// caches it. On failure it returns null and caches nothing, so the next call tries
            /// again.
            /// </summary>
            private static NativeHandle GetServices()
            {
                NativeHandle services = parameterModel;
                if (services != null)
                {
                    return services;
                }
                IntPtr pointer;
                // Any non-zero HRESULT is treated as failure, including positive success codes. A
                // zero return with a null pointer is also rejected.
                if (NativeMethods.CoCreateInstance(in WbemGuids.templateModel, IntPtr.Zero, ClassContext.InprocServer | ClassContext.LocalServer, in WbemGuids._SpecificationModel, out pointer) != 0 || pointer == IntPtr.Zero)
                {
                    return null;
                }
                if (m_MethodModel)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
                // The blanket is set on the raw pointer before it is wrapped. The wrapper's own
                // constructor may set it a second time.
                services = FromComPointer(pointer);
                parameterModel = services;
                return services;
            }

            /// <summary>
            /// A missing service object yields an empty result rather than an exception. Otherwise,
            /// the stored query text is assembled and executed, and the enumerator is handed to the
            /// result through _InfoModel.
            /// </summary>
            public PropertyCollectionBase ExecuteQuery()
            {
                NativeHandle services = GetServices();
                if (services == null)
                {
                    return new EmptyQueryResult();
                }
                string query = _QueueModel;
                if (!string.IsNullOrEmpty(m_RegModel))
                {
                    // When m_RegModel is non-empty, every occurrence of a resource-defined
                    // placeholder token is replaced with it. A query without the token is left
                    // unchanged.
                    query = query.Replace(LicenseHelpers.StringResources.GetString(776), m_RegModel);
                }
                if (!string.IsNullOrEmpty(_ParserModel))
                {
                    // When _ParserModel is non-empty, it is appended after a resource-defined
                    // separator. This happens after the substitution, so the appended text is
                    // never itself rewritten.
                    query = query + LicenseHelpers.StringResources.GetString(10904) + _ParserModel;
                }
                // The query-language name is a resource string. ExecQuery throws COMException on a
                // negative HRESULT, and that exception is not caught here.
                ValueSourceCollection results = services.ExecQuery(LicenseHelpers.StringResources.GetString(10910), query);
                return new EmptyQueryResult { _InfoModel = results };
            }
        }
    }
}
