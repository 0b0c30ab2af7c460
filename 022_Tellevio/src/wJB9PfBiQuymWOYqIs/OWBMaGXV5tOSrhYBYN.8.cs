/*
 * Runs WMI queries through raw COM calls. A static constructor sets process COM security once.
 * Each thread then creates a locator, connects it to a namespace and caches the resulting service
 * wrapper. A query on that service yields an enumerator, whose Next hands out class objects, whose
 * GetPropertyValue reads a property into a ComVariant and converts it to a managed value. Each
 * wrapper owns one interface pointer, binds its method delegates lazily from vtable slots, and
 * applies a proxy blanket only when the shared security flag is set.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace wJB9PfBiQuymWOYqIs
{
    [DesignTimeVisible(false)]
    partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
    {
        /// <summary>
        /// Holds the Win32 imports and the stdcall delegate shapes used to call COM interface
        /// methods by vtable slot instead of through managed interop interfaces.
        /// </summary>
        class NativeMethods
        {
            internal const uint processParameter = 0xa;
            internal const uint regParameter = 0x0;
            internal const uint m_MessageParameter = 0x1;
            internal const uint _ParserParameter = 0x3;
            internal const uint m_RefParameter = 0x3;
            internal const uint m_ParamsParameter = 0x0;
            internal const uint m_PoolParameter = 2147549465;
            internal const int _AttrParameter = 3;
            internal const int dicParameter = 20;
            internal const int _WatcherParameter = 4;
            internal const int importerParameter = 4;
            internal const int _SerializerParameter = 3;
            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);
            /// <summary>
            /// The GUIDs are passed with in, so the native side receives pointers to them; the last
            /// argument receives the created interface pointer, which the caller then owns and must
            /// release.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, CharSet = CharSet.Unicode)]
            internal static extern int CoCreateInstance(in Guid rclsid, IntPtr p1, S2qFTWPG4LYtNkxuo2 p2, in Guid riid, out IntPtr p4);
            /// <summary>
            /// Each BSTR allocated here must be handed back to SysFreeString once the native call
            /// that reads it has returned.
            /// </summary>
            [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
            internal static extern IntPtr SysAllocString(string p0);
            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(IntPtr p0);
            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(IntPtr p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6, uint p7);
            public NativeMethods()
            {
            }
            /// <summary>
            /// Every delegate takes the interface pointer itself as its first argument, because a
            /// vtable method is called with the object as an explicit this parameter.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int EnumNextDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj, out uint returned);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int EnumResetDelegate(IntPtr pThis);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(IntPtr pThis, IntPtr networkResource, IntPtr user, IntPtr password, IntPtr locale, int securityFlags, IntPtr strAuthority, IntPtr pCtx, out IntPtr ppNamespace);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags, IntPtr pCtx, out IntPtr ppEnum);
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetPropertyDelegate(IntPtr pThis, IntPtr wszName, int lFlags, out ComVariant pVal, out int pType, out int pFlavor);
        }
        /// <summary>
        /// Wraps one service interface pointer, which it owns from construction until Dispose or
        /// finalization releases it.
        /// </summary>
        internal class WbemServices : IDisposable
        {
            private IntPtr _FilterParameter;
            /// <summary>
            /// Bound on the first ExecQuery and reused, so the vtable is read only once per
            /// instance.
            /// </summary>
            private NativeMethods.ExecQueryDelegate _RequestParameter;
            /// <summary>
            /// Set after the first release so that a second Dispose, or the finalizer after
            /// Dispose, does nothing.
            /// </summary>
            private bool m_PolicyParameter;
            public WbemServices(IntPtr pointer)
            {
                _FilterParameter = System.IntPtr.Zero;
                _FilterParameter = pointer;
                SetProxyBlanket(_FilterParameter);
            }
            /// <summary>
            /// Skipped unless the process-wide flag was set in the static constructor; any
            /// exception from the call is swallowed, so a failed blanket never stops construction.
            /// </summary>
            private void SetProxyBlanket(IntPtr pointer)
            {
                if (!DWAVFtRE6TYeXcfdJq.m_SetterParameter) return;
                if (pointer != System.IntPtr.Zero)
                {
                    try { NativeMethods.CoSetProxyBlanket(pointer, 10, 0, System.IntPtr.Zero, 3, 3, System.IntPtr.Zero, 0); } catch { }
                }
            }
            /// <summary>
            /// Reads the method address from the object's vtable, passes the two strings as BSTRs
            /// with zero flags and no context, and wraps the returned enumerator pointer, whose
            /// ownership passes to the new wrapper.
            /// </summary>
            public unsafe WbemObjectEnumerator ExecQuery(string queryLanguage, string query)
            {
                int result;
                IntPtr enumerator;
                if (_RequestParameter == null)
                {
                    // The first pointer-sized value at the object address is the vtable pointer.
                    IntPtr* vtable = (IntPtr*)_FilterParameter.ToPointer();
                    // Slot 20 lies at byte offset IntPtr.Size * 20, so 160 in a 64-bit process and
                    // 80 in a 32-bit one.
                    IntPtr function = System.Runtime.InteropServices.Marshal.ReadIntPtr(*vtable, IntPtr.Size * 20);
                    _RequestParameter = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<NativeMethods.ExecQueryDelegate>(function);
                }
                IntPtr languageString = NativeMethods.SysAllocString(queryLanguage);
                IntPtr queryString = NativeMethods.SysAllocString(query);
                result = _RequestParameter.Invoke(_FilterParameter, languageString, queryString, 0, IntPtr.Zero, out enumerator);
                // A failing HRESULT has its high bit set, so as an int it is negative; success
                // codes, including ones above zero, pass this check.
                if (result < 0)
                {
                    throw new System.Runtime.InteropServices.COMException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16936), result);
                }
                NativeMethods.SysFreeString(languageString);
                NativeMethods.SysFreeString(queryString);
                return new WbemObjectEnumerator(enumerator);
            }
            ~WbemServices()
            {
                Dispose(false);
            }
            public void Dispose()
            {
                Dispose(true);
                System.GC.SuppressFinalize(this);
            }
            /// <summary>
            /// The disposing flag is not consulted, so the finalizer path releases the pointer just
            /// as an explicit Dispose does.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (m_PolicyParameter) return;
                if (_FilterParameter != System.IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.Release(_FilterParameter);
                    // Zeroing the field keeps a later call from releasing the same pointer twice.
                    _FilterParameter = System.IntPtr.Zero;
                }
                m_PolicyParameter = true;
            }
        }
        /// <summary>
        /// Wraps one enumerator pointer received from ExecQuery; Reset and Next each bind their own
        /// delegate from slots 3 and 4 on first use.
        /// </summary>
        internal class WbemObjectEnumerator : IDisposable
        {
            private IntPtr serverParameter;
            private NativeMethods.EnumResetDelegate _IteratorParameter;
            private NativeMethods.EnumNextDelegate m_BridgeParameter;
            public WbemObjectEnumerator(IntPtr pointer)
            {
                serverParameter = System.IntPtr.Zero;
                serverParameter = pointer;
                SetProxyBlanket(serverParameter);
            }
            private void SetProxyBlanket(IntPtr pointer)
            {
                if (!DWAVFtRE6TYeXcfdJq.m_SetterParameter) return;
                if (pointer != System.IntPtr.Zero)
                {
                    try { NativeMethods.CoSetProxyBlanket(pointer, 10, 0, System.IntPtr.Zero, 3, 3, System.IntPtr.Zero, 0); } catch { }
                }
            }
            /// <summary>
            /// Throws when the wrapper holds no pointer, before any vtable read could dereference
            /// zero.
            /// </summary>
            public unsafe void Reset()
            {
                if (serverParameter == System.IntPtr.Zero)
                {
                    throw new System.ArgumentNullException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16972));
                }
                int result;
                if (_IteratorParameter == null)
                {
                    IntPtr* vtable = (IntPtr*)serverParameter.ToPointer();
                    IntPtr function = System.Runtime.InteropServices.Marshal.ReadIntPtr(*vtable, IntPtr.Size * 3);
                    _IteratorParameter = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<NativeMethods.EnumResetDelegate>(function);
                }
                result = _IteratorParameter.Invoke(serverParameter);
                if (result < 0)
                {
                    throw new System.Runtime.InteropServices.COMException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16994), result);
                }
            }
            /// <summary>
            /// The out values are reset first, so a caller that catches an exception still sees
            /// null and zero.
            /// </summary>
            public unsafe void Next(int timeout, uint count, out WbemClassObject classObject, out uint returned)
            {
                classObject = null;
                returned = (uint)0;
                if (serverParameter == System.IntPtr.Zero)
                {
                    throw new System.ArgumentNullException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(16972));
                }
                int result;
                IntPtr objectPointer;
                if (m_BridgeParameter == null)
                {
                    IntPtr* vtable = (IntPtr*)serverParameter.ToPointer();
                    IntPtr function = System.Runtime.InteropServices.Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
                    m_BridgeParameter = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<NativeMethods.EnumNextDelegate>(function);
                }
                // The timeout and count go to the native method unchanged; returned reports how
                // many objects it produced.
                result = m_BridgeParameter.Invoke(serverParameter, timeout, count, out objectPointer, out returned);
                if (result < 0)
                {
                    throw new System.Runtime.InteropServices.COMException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17078), result);
                }
                // When returned is zero, for example at the end of the results, classObject stays
                // null and no wrapper is created.
                if (returned > 0)
                {
                    classObject = new WbemClassObject(objectPointer);
                }
            }
            /// <summary>
            /// Releases the pointer but leaves the field set, and there is no finalizer, so the
            /// pointer is released only if a caller disposes the wrapper.
            /// </summary>
            public void Dispose()
            {
                if (serverParameter != System.IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.Release(serverParameter);
                }
            }
        }
        /// <summary>
        /// Wraps one class object pointer from Next and reads single named properties from it
        /// through slot 4 of its vtable.
        /// </summary>
        internal class WbemClassObject : IDisposable
        {
            private IntPtr _BroadcasterParameter;
            private NativeMethods.GetPropertyDelegate m_ListenerParameter;
            public WbemClassObject(IntPtr pointer)
            {
                _BroadcasterParameter = System.IntPtr.Zero;
                _BroadcasterParameter = pointer;
                SetProxyBlanket(_BroadcasterParameter);
            }
            private void SetProxyBlanket(IntPtr pointer)
            {
                if (!DWAVFtRE6TYeXcfdJq.m_SetterParameter) return;
                if (pointer != System.IntPtr.Zero)
                {
                    try { NativeMethods.CoSetProxyBlanket(pointer, 10, 0, System.IntPtr.Zero, 3, 3, System.IntPtr.Zero, 0); } catch { }
                }
            }
            /// <summary>
            /// Returns null rather than throwing when the property read fails: the COMException
            /// raised on a negative HRESULT is caught by the catch below.
            /// </summary>
            public unsafe object GetPropertyValue(string name)
            {
                if (m_ListenerParameter == null)
                {
                    if (_BroadcasterParameter == System.IntPtr.Zero)
                    {
                        // This check runs only while the delegate is still unbound; once bound,
                        // the field is no longer tested here.
                        throw new System.ArgumentNullException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17160));
                    }
                    IntPtr* vtable = (IntPtr*)_BroadcasterParameter.ToPointer();
                    IntPtr function = System.Runtime.InteropServices.Marshal.ReadIntPtr(*vtable, IntPtr.Size * 4);
                    m_ListenerParameter = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<NativeMethods.GetPropertyDelegate>(function);
                }
                // Allocated before the try, so the finally always has a string to free whichever
                // way the call ends.
                IntPtr nameString = NativeMethods.SysAllocString(name);
                try
                {
                    int result;
                    ComVariant value;
                    int type, flavor;
                    // Passes zero flags; the type and flavor outputs are read into locals but not
                    // used in the result.
                    result = m_ListenerParameter.Invoke(_BroadcasterParameter, nameString, 0, out value, out type, out flavor);
                    if (result < 0)
                    {
                        throw new System.Runtime.InteropServices.COMException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17180) + name + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17228), result);
                    }
                    // ToObject picks the union member that matches the variant's type tag, as
                    // described in the ComVariant switch.
                    return value.ToObject();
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
            public void Dispose()
            {
                if (_BroadcasterParameter != System.IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.Release(_BroadcasterParameter);
                }
            }
        }
        internal class WmiSearcher
        {
            private DWAVFtRE6TYeXcfdJq _StateParameter;
            public WmiSearcher(string query)
            {
                _StateParameter = new DWAVFtRE6TYeXcfdJq(query);
            }
            internal DvBbypcVpxiOkLsNA8 Get()
            {
                return _StateParameter.Get();
            }
        }
        /// <summary>
        /// Sequential layout matching the native variant: the type tag, three ushort fields, then
        /// an eight-byte union that holds the value.
        /// </summary>
        internal struct ComVariant
        {
            internal jpYFG5pSMg7SEwaCob interpreterParameter;
            public ushort m_SpecificationParameter;
            public ushort _CreatorParameter;
            public ushort _IndexerParameter;
            public VariantData _ReponseParameter;
            /// <summary>
            /// Converts the variant into a boxed managed value by reading the union member that
            /// matches the type tag; unmapped tags, and any exception while reading, give null.
            /// </summary>
            public object ToObject()
            {
                try
                {
                    // Any of these three bit groups being fully present in the tag returns null
                    // before the switch, so flagged tags are never converted.
                    if ((interpreterParameter & jpYFG5pSMg7SEwaCob.validatorParameter) == jpYFG5pSMg7SEwaCob.validatorParameter) return null;
                    if ((interpreterParameter & jpYFG5pSMg7SEwaCob.m_CollectionParameter) == jpYFG5pSMg7SEwaCob.m_CollectionParameter) return null;
                    if ((interpreterParameter & jpYFG5pSMg7SEwaCob.generatorParameter) == jpYFG5pSMg7SEwaCob.generatorParameter) return null;
                    // The mask keeps only the bits named in it, so every case is matched against
                    // the tag with all other bits cleared.
                    switch (interpreterParameter & (jpYFG5pSMg7SEwaCob.validatorParameter | jpYFG5pSMg7SEwaCob.m_CollectionParameter | jpYFG5pSMg7SEwaCob.generatorParameter | jpYFG5pSMg7SEwaCob.m_TypeMaskParameter))
                    {
                        case jpYFG5pSMg7SEwaCob.m_StorageParameter:
                            return null;
                        case jpYFG5pSMg7SEwaCob.memoizerParameter:
                            return null;
                        case jpYFG5pSMg7SEwaCob._InvokerParameter:
                            return _ReponseParameter._CandidateParameter;
                        // Each case reads the union member whose width and signedness match its
                        // tag, so the same eight bytes are reinterpreted for every type.
                        case jpYFG5pSMg7SEwaCob.left_shift: // 0x00000002
                            return _ReponseParameter.m_ServiceParameter;
                        case jpYFG5pSMg7SEwaCob.constructorParameter: // 0x00000003
                            return _ReponseParameter._RepositoryParameter;
                        case jpYFG5pSMg7SEwaCob.right_shift: // 0x00000014
                            return _ReponseParameter.eventParameter;
                        case jpYFG5pSMg7SEwaCob._MapParameter: // 0x00000011
                            return _ReponseParameter._StubParameter;
                        case jpYFG5pSMg7SEwaCob.delegateParameter: // 0x00000012
                            return _ReponseParameter.m_TokenParameter;
                        case jpYFG5pSMg7SEwaCob.implicitParameter: // 0x00000013
                            return _ReponseParameter._MethodParameter;
                        case jpYFG5pSMg7SEwaCob._WrapperParameter: // 0x00000015
                            return _ReponseParameter._FacadeParameter;
                        // Tags 0x16 and 0x17 reuse the 32-bit signed and unsigned members also
                        // used by tags 0x03 and 0x13.
                        case jpYFG5pSMg7SEwaCob._LexerParameter: // 0x00000016
                            return _ReponseParameter._RepositoryParameter;
                        case jpYFG5pSMg7SEwaCob.addParameter:       // 0x00000017
                            return _ReponseParameter._MethodParameter;
                        case jpYFG5pSMg7SEwaCob.and:  // 0x00000004
                            return _ReponseParameter.objectParameter;
                        case jpYFG5pSMg7SEwaCob.arrayParameter: // 0x00000005
                            return _ReponseParameter.descriptorParameter;
                        // Any nonzero short counts as true, so both -1 and 1 give true and only 0
                        // gives false.
                        case jpYFG5pSMg7SEwaCob.m_HelperParameter: // 0x0000000B
                            return _ReponseParameter.wrapperParameter != 0;
                        // The three string tags read the same pointer member but decode it as a
                        // BSTR, an ANSI string or a UTF-16 string respectively.
                        case jpYFG5pSMg7SEwaCob.m_AgentParameter: // 0x00000008
                            return System.Runtime.InteropServices.Marshal.PtrToStringBSTR(_ReponseParameter.m_TestParameter);
                        case jpYFG5pSMg7SEwaCob.m_BuilderParameter: // 0x0000001E
                            return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(_ReponseParameter.m_TestParameter);
                        case jpYFG5pSMg7SEwaCob.m_ManagerParameter: // 0x0000001F
                            return System.Runtime.InteropServices.Marshal.PtrToStringUni(_ReponseParameter.m_TestParameter);
                        case jpYFG5pSMg7SEwaCob.booleanParameter: // 0x00000007
                            return System.DateTime.FromOADate(_ReponseParameter.decoratorParameter);
                        // The currency value is a 64-bit integer scaled by 10,000, so a stored
                        // 12345 becomes 1.2345m.
                        case jpYFG5pSMg7SEwaCob.decimalParameter: // 0x00000006
                            return decimal.FromOACurrency(_ReponseParameter._ValueParameter);
                        case jpYFG5pSMg7SEwaCob.doubleParameter: // 0x0000000A
                            return _ReponseParameter.baseParameter;
                        // A zero pointer gives null; otherwise the runtime wraps the interface
                        // pointer in a managed object.
                        case jpYFG5pSMg7SEwaCob.m_ProcessorParameter: // 0x0000000D
                            if (_ReponseParameter._ThreadParameter != System.IntPtr.Zero)
                            {
                                return System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(_ReponseParameter._ThreadParameter);
                            }
                            return null;
                        case jpYFG5pSMg7SEwaCob._BodyParameter: // 0x00000009
                            if (_ReponseParameter.testsParameter != System.IntPtr.Zero)
                            {
                                return System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(_ReponseParameter.testsParameter);
                            }
                            return null;
                        case jpYFG5pSMg7SEwaCob.mParameter: // 0x00000019
                            return _ReponseParameter.baseParameter;
                        // These tags fall through to null along with the default case, so their
                        // values are never converted.
                        case jpYFG5pSMg7SEwaCob.lParameter: // 0x0000000E
                        case jpYFG5pSMg7SEwaCob.oParameter: // 0x0000001A
                        case jpYFG5pSMg7SEwaCob.vParameter:  // 0x0000001B
                        case jpYFG5pSMg7SEwaCob.xParameter:  // 0x0000001C
                        case jpYFG5pSMg7SEwaCob.dParameter:  // 0x0000001D
                        case jpYFG5pSMg7SEwaCob.parameterParameter:  // 0x00000024
                        case jpYFG5pSMg7SEwaCob.m_Parameter:  // 0x00000040
                        case jpYFG5pSMg7SEwaCob.wParameter:  // 0x00000041
                        case jpYFG5pSMg7SEwaCob.jParameter:  // 0x00000042
                        case jpYFG5pSMg7SEwaCob.kParameter:  // 0x00000043
                        case jpYFG5pSMg7SEwaCob.tParameter:  // 0x00000044
                        case jpYFG5pSMg7SEwaCob.m_RouterParameter:  // 0x00000045
                        case jpYFG5pSMg7SEwaCob.aParameter:  // 0x00000046
                        case jpYFG5pSMg7SEwaCob.hParameter:  // 0x00000047
                        case jpYFG5pSMg7SEwaCob.qParameter:  // 0x00000048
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
            /// Every member sits at offset 0, so they all overlay the same bytes and the struct is
            /// eight bytes wide, the size of its largest members.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct VariantData
            {
                [FieldOffset(0)]
                public sbyte _CandidateParameter;
                [FieldOffset(0)]
                public short m_ServiceParameter;
                [FieldOffset(0)]
                public int _RepositoryParameter;
                [FieldOffset(0)]
                public long eventParameter;
                [FieldOffset(0)]
                public byte _StubParameter;
                [FieldOffset(0)]
                public ushort m_TokenParameter;
                [FieldOffset(0)]
                public uint _MethodParameter;
                [FieldOffset(0)]
                public ulong _FacadeParameter;
                [FieldOffset(0)]
                public short wrapperParameter;
                [FieldOffset(0)]
                public int baseParameter;
                [FieldOffset(0)]
                public float objectParameter;
                [FieldOffset(0)]
                public double descriptorParameter;
                [FieldOffset(0)]
                public long _ValueParameter;
                [FieldOffset(0)]
                public double decoratorParameter;
                [FieldOffset(0)]
                public IntPtr m_TestParameter;
                [FieldOffset(0)]
                public IntPtr testsParameter;
                [FieldOffset(0)]
                public IntPtr _ThreadParameter;
                [FieldOffset(0)]
                public IntPtr m_PrinterParameter;
                [FieldOffset(0)]
                public IntPtr managerParameter;
            }
        }
        /// <summary>
        /// Holds a converted property value and exposes it with null-tolerant reads.
        /// </summary>
        internal class WmiValue
        {
            private object _OrderParameter;
            public WmiValue(object value)
            {
                _OrderParameter = value;
            }
            [System.Runtime.CompilerServices.SpecialName]
            public object GetValue()
            {
                // A null value reads as an empty string, so callers never receive null from this
                // method.
                if (_OrderParameter == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _OrderParameter;
                }
            }
            /// <summary>
            /// A null wrapper and a null value both give false; any other value goes through
            /// Convert.ToBoolean, so 0 gives false, 5 gives true, and a value it cannot convert
            /// throws.
            /// </summary>
            public static explicit operator bool(WmiValue value)
            {
                if (value == null || value._OrderParameter == null)
                {
                    return false;
                }
                else
                {
                    return System.Convert.ToBoolean(value.GetValue());
                }
            }
            public override string ToString()
            {
                if (_OrderParameter == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _OrderParameter.ToString();
                }
            }
        }
        /// <summary>
        /// Holds GUIDs parsed once from stored strings; the first two are passed to
        /// CoCreateInstance as the class id and the interface id of the locator.
        /// </summary>
        internal static class WmiGuids
        {
            internal static System.Guid _RulesParameter;
            internal static System.Guid m_InitializerParameter;
            internal static System.Guid _ConnectionParameter;
            static WmiGuids()
            {
                _RulesParameter = new System.Guid(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17248));
                m_InitializerParameter = new System.Guid(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17324));
                _ConnectionParameter = new System.Guid(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17400));
            }
        }
        internal partial class DWAVFtRE6TYeXcfdJq
        {
            /// <summary>
            /// One cached service per thread, so each thread makes its own connection and reuses it
            /// on every later Get on that thread.
            /// </summary>
            [System.ThreadStatic]
            static WbemServices mockParameter;
            /// <summary>
            /// Read by every wrapper's SetProxyBlanket and by GetServices to decide whether a proxy
            /// blanket is applied.
            /// </summary>
            internal static bool m_SetterParameter;
            private string _RegistryParameter;
            private string consumerParameter;
            private string m_StructParameter;
            /// <summary>
            /// Runs once per process before the class is first used; the flag becomes true whenever
            /// CoInitializeSecurity returns, whatever its result, and stays false only if the call
            /// throws.
            /// </summary>
            static DWAVFtRE6TYeXcfdJq()
            {
                try
                {
                    int result = NativeMethods.CoInitializeSecurity(System.IntPtr.Zero, -1, System.IntPtr.Zero, System.IntPtr.Zero, 0, 3, System.IntPtr.Zero, 0, System.IntPtr.Zero);
                    if (result == -2147417831)
                    {
                        m_SetterParameter = true;
                    }
                    m_SetterParameter = true;
                }
                catch { }
            }
            /// <summary>
            /// Returns the thread's cached service when there is one; otherwise it creates a
            /// locator, connects through it and caches the result.
            /// </summary>
            private static WbemServices GetServices()
            {
                WbemServices services = mockParameter;
                if (services != null) return services;
                IntPtr locator;
                if (NativeMethods.CoCreateInstance(WmiGuids._RulesParameter, System.IntPtr.Zero, S2qFTWPG4LYtNkxuo2.stateParameter, WmiGuids.m_InitializerParameter, out locator) != 0 || locator == System.IntPtr.Zero)
                {
                    // Nothing is cached on this path, so the next call tries to create the locator
                    // again.
                    return null;
                }
                if (m_SetterParameter)
                {
                    try { NativeMethods.CoSetProxyBlanket(locator, 10, 0, System.IntPtr.Zero, 3, 3, System.IntPtr.Zero, 0); } catch { }
                }
                // ConnectServer takes over the locator and releases it in every case, so it must
                // not be used after this call.
                services = ConnectServer(locator);
                // A null result is stored too, which leaves the cache empty, so a later call
                // retries the connection.
                mockParameter = services;
                return services;
            }
            /// <summary>
            /// Builds the query from the stored base text, optionally replacing a placeholder with
            /// one field and appending another behind a separator, then runs it on this thread's
            /// cached service.
            /// </summary>
            public DvBbypcVpxiOkLsNA8 Get()
            {
                WbemServices services = GetServices();
                if (services == null)
                {
                    // With no service an empty result is returned, one that holds no enumerator,
                    // instead of throwing.
                    return new R09YQoe4rOFuQV8JSc();
                }
                string query = _RegistryParameter;
                if (!string.IsNullOrEmpty(consumerParameter))
                {
                    query = query.Replace(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7366), consumerParameter);
                }
                if (!string.IsNullOrEmpty(m_StructParameter))
                {
                    query = query + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3818) + m_StructParameter;
                }
                // The enumerator is handed to the result object, which holds it from here on.
                WbemObjectEnumerator enumerator = services.ExecQuery(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17476), query);
                return new R09YQoe4rOFuQV8JSc { _InterceptorParameter = enumerator };
            }
            /// <summary>
            /// Always releases the locator pointer in the finally block, whether the connection
            /// succeeds, fails or throws, so the caller gives up ownership by calling this method.
            /// </summary>
            internal static unsafe WbemServices ConnectServer(IntPtr locator)
            {
                try
                {
                    var ptr = (IntPtr*)locator.ToPointer();
                    // Slot 3 is the first method after the three IUnknown slots at indices 0 to 2.
                    var execMethod = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<NativeMethods.ConnectServerDelegate>(System.Runtime.InteropServices.Marshal.ReadIntPtr(*ptr, IntPtr.Size * 3));
                    IntPtr bstrNamespace = NativeMethods.SysAllocString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17486));
                    IntPtr bstrUser = System.IntPtr.Zero;
                    IntPtr bstrPassword = System.IntPtr.Zero;
                    IntPtr bstrLocale = System.IntPtr.Zero;
                    IntPtr bstrAuthority = System.IntPtr.Zero;
                    IntPtr context = System.IntPtr.Zero;
                    IntPtr service;
                    // Only the namespace is given; user, password, locale, authority and context
                    // are all zero and the flags are 0.
                    var error = execMethod(locator, bstrNamespace, bstrUser, bstrPassword, bstrLocale, 0, bstrAuthority, context, out service);
                    // Freed right after the call, since the native method has no further use for
                    // the string once it returns.
                    NativeMethods.SysFreeString(bstrNamespace);
                    // Both a non-failing HRESULT and a non-zero pointer are required; the new
                    // wrapper then owns the service pointer.
                    if (error >= 0 && service != System.IntPtr.Zero)
                    {
                        return new WbemServices(service);
                    }
                    return null;
                }
                catch
                {
                    return null;
                }
                finally
                {
                    if (locator != System.IntPtr.Zero)
                    {
                        System.Runtime.InteropServices.Marshal.Release(locator);
                    }
                }
            }
        }
    }
}
