/*
 * Reads values from WMI through raw COM calls, without a managed WMI library. A WmiConnection
 * creates a locator object, connects it to a namespace and caches the resulting WmiServices per
 * thread. WmiServices.ExecQuery returns a WmiEnumerator, whose Next hands out WmiObject instances,
 * and WmiObject.GetProperty turns the returned ComVariant into a managed value. Each wrapper finds
 * its COM methods by reading function pointers out of the object's vtable at fixed slot indexes
 * and caches the delegate on first use. The static WmiConnection.m_RepositoryState flag decides
 * whether every wrapper sets a proxy blanket on the pointer it receives.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Tellevio.Base.XML;
using Tellevio.CorelDraw.Language;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Linq;
using System.Runtime.Loader;
using log4net;

namespace Licensing
{
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        /// <summary>
        /// Runs the WmiConnection it builds from the query string; it adds no state or logic of its
        /// own.
        /// </summary>
        internal class WmiScopeProvider
        {
            /// <summary>
            /// Keeps the query text, placeholder and suffix, so every GetScope call runs the same
            /// query again.
            /// </summary>
            private WmiConnection connection;

            public WmiScopeProvider(string query)
            {
                connection = new WmiConnection(query);
            }

            /// <summary>
            /// Each call runs the query anew through WmiConnection.Query, so results are never
            /// reused between calls.
            /// </summary>
            internal WmiResultSet GetScope()
            {
                return connection.Query();
            }
        }

        /// <summary>
        /// Wraps a raw enumerator pointer from WmiServices.ExecQuery and owns one COM reference to
        /// it, which Dispose releases. It has no finalizer, so the reference is released only if
        /// the caller disposes.
        /// </summary>
        internal class WmiEnumerator : IDisposable
        {
            /// <summary>
            /// Filled lazily on the first Reset or Next call, so the vtable is read only once for
            /// each instance.
            /// </summary>
            private NativeMethods.ResetDelegate resetMethod;
            private NativeMethods.NextDelegate nextMethod;
            private IntPtr enumeratorPointer;

            /// <summary>
            /// Takes over the caller's reference without calling AddRef; the pointer must not be
            /// released elsewhere.
            /// </summary>
            public WmiEnumerator(IntPtr enumerator)
            {
                enumeratorPointer = IntPtr.Zero;
                enumeratorPointer = enumerator;
                SetProxyBlanket(enumeratorPointer);
            }

            /// <summary>
            /// Does nothing until the static WmiConnection constructor has set m_RepositoryState.
            /// Any exception from the native call is swallowed, so a failed blanket never stops the
            /// wrapper from being built.
            /// </summary>
            private void SetProxyBlanket(IntPtr pointer)
            {
                if (!WmiConnection.m_RepositoryState)
                {
                    return;
                }
                if (pointer != IntPtr.Zero)
                {
                    try
                    {
                        // The same argument values are used at every CoSetProxyBlanket call site
                        // in this class.
                        NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Throws if the wrapper was already disposed, because Dispose zeroes the pointer.
            /// </summary>
            public unsafe void Reset()
            {
                if (enumeratorPointer == IntPtr.Zero)
                {
                    throw new ArgumentNullException(Resources.StringLookup.KqT1ttjTA(11494));
                }
                if (resetMethod == null)
                {
                    // A COM pointer points at a vtable pointer; the first three slots hold the
                    // IUnknown methods, so index 3 is the first method after them.
                    IntPtr* ptr = (IntPtr*)enumeratorPointer.ToPointer();
                    IntPtr intPtr = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 3);
                    resetMethod = Marshal.GetDelegateForFunctionPointer<NativeMethods.ResetDelegate>(intPtr);
                }
                // A negative HRESULT means failure and becomes a COMException that carries the
                // code; zero or positive codes count as success.
                int num = resetMethod(enumeratorPointer);
                if (num < 0)
                {
                    throw new COMException(Resources.StringLookup.KqT1ttjTA(11516), num);
                }
            }

            /// <summary>
            /// Both out values are cleared first, so the caller sees null and 0 whenever the call
            /// throws.
            /// </summary>
            public unsafe void Next(int timeout, uint count, out WmiObject item, out uint returned)
            {
                item = null;
                returned = 0u;
                if (enumeratorPointer == IntPtr.Zero)
                {
                    throw new ArgumentNullException(Resources.StringLookup.KqT1ttjTA(11494));
                }
                if (nextMethod == null)
                {
                    IntPtr* ptr = (IntPtr*)enumeratorPointer.ToPointer();
                    // Slot 4 is read here, one past the slot Reset uses.
                    IntPtr intPtr = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 4);
                    nextMethod = Marshal.GetDelegateForFunctionPointer<NativeMethods.NextDelegate>(intPtr);
                }
                // The timeout and count are passed through unchanged; only the first returned
                // pointer is wrapped, so a count above 1 is not handled here.
                int num = nextMethod(enumeratorPointer, timeout, count, out var ppObj, out returned);
                if (num < 0)
                {
                    throw new COMException(Resources.StringLookup.KqT1ttjTA(11600), num);
                }
                // At the end of the sequence returned is 0 and item stays null, which is how a
                // caller can detect the end. The new WmiObject takes over the returned reference.
                if (returned > 0)
                {
                    item = new WmiObject(ppObj);
                }
            }

            /// <summary>
            /// Zeroing the pointer makes a second Dispose do nothing and makes later Reset or Next
            /// calls throw.
            /// </summary>
            public void Dispose()
            {
                if (enumeratorPointer != IntPtr.Zero)
                {
                    Marshal.Release(enumeratorPointer);
                    enumeratorPointer = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Wraps one result object pointer and owns a single COM reference to it, which Dispose
        /// releases.
        /// </summary>
        internal class WmiObject : IDisposable
        {
            private NativeMethods.GetPropertyDelegate getMethod;
            private IntPtr objectPointer;

            public WmiObject(IntPtr instance)
            {
                objectPointer = IntPtr.Zero;
                objectPointer = instance;
                SetProxyBlanket(objectPointer);
            }

            private void SetProxyBlanket(IntPtr pointer)
            {
                if (!WmiConnection.m_RepositoryState)
                {
                    return;
                }
                if (pointer != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// The pointer check happens only while the delegate is still unset. After that, a
            /// disposed object reaches the native call with a zero pointer, and the catch below
            /// turns any failure into null.
            /// </summary>
            public unsafe object GetProperty(string name)
            {
                if (getMethod == null)
                {
                    if (objectPointer == IntPtr.Zero)
                    {
                        throw new ArgumentNullException(Resources.StringLookup.KqT1ttjTA(11682));
                    }
                    IntPtr* ptr = (IntPtr*)objectPointer.ToPointer();
                    IntPtr intPtr = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 4);
                    getMethod = Marshal.GetDelegateForFunctionPointer<NativeMethods.GetPropertyDelegate>(intPtr);
                }
                // The property name is passed as a BSTR, which must be freed by hand; the finally
                // block frees it on every path.
                IntPtr intPtr2 = NativeMethods.SysAllocString(name);
                try
                {
                    // The flags are 0, and the type and flavor outputs are discarded. The value
                    // comes back as a ComVariant struct laid out to match the native variant.
                    int num = getMethod(objectPointer, intPtr2, 0, out var pVal, out var _, out var _);
                    if (num < 0)
                    {
                        // This exception is caught a few lines below, so a failing property read
                        // ends in null rather than an exception.
                        throw new COMException(Resources.StringLookup.KqT1ttjTA(11702) + name + Resources.StringLookup.KqT1ttjTA(11750), num);
                    }
                    // Conversion depends only on the variant's type tag; see ComVariant.ToObject
                    // for which types give null.
                    return pVal.ToObject();
                }
                catch
                {
                    // Every failure, including the COMException thrown above, comes back as null,
                    // so callers cannot tell a missing property apart from a null value.
                    return null;
                }
                finally
                {
                    NativeMethods.SysFreeString(intPtr2);
                }
            }

            public void Dispose()
            {
                if (objectPointer != IntPtr.Zero)
                {
                    Marshal.Release(objectPointer);
                    objectPointer = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Owns the namespace pointer returned by ConnectServices. Unlike the other wrappers it has
        /// a finalizer, so the reference is released even when Dispose is never called.
        /// </summary>
        internal class WmiServices : IDisposable
        {
            private NativeMethods.ExecQueryDelegate execQueryMethod;
            private IntPtr servicesPointer;
            /// <summary>
            /// Guards ReleaseResources so that the finalizer and Dispose together release the
            /// pointer at most once.
            /// </summary>
            private bool disposed;

            public WmiServices(IntPtr services)
            {
                servicesPointer = IntPtr.Zero;
                servicesPointer = services;
                SetProxyBlanket(servicesPointer);
            }

            private void SetProxyBlanket(IntPtr pointer)
            {
                if (!WmiConnection.m_RepositoryState)
                {
                    return;
                }
                if (pointer != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.CoSetProxyBlanket(pointer, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Builds the query and language BSTRs, calls the native query method with flags 0 and
            /// no context, and wraps the enumerator it gets back.
            /// </summary>
            public unsafe WmiEnumerator ExecQuery(string language, string query)
            {
                if (execQueryMethod == null)
                {
                    IntPtr* ptr = (IntPtr*)servicesPointer.ToPointer();
                    // Index 20 is the vtable slot read for the query method; the delegate is
                    // cached after the first call.
                    IntPtr intPtr = Marshal.ReadIntPtr(*ptr, IntPtr.Size * 20);
                    execQueryMethod = Marshal.GetDelegateForFunctionPointer<NativeMethods.ExecQueryDelegate>(intPtr);
                }
                IntPtr intPtr2 = NativeMethods.SysAllocString(language);
                IntPtr intPtr3 = NativeMethods.SysAllocString(query);
                // When this returns a negative HRESULT, the exception is thrown before the two
                // SysFreeString calls below run.
                int num = execQueryMethod(servicesPointer, intPtr2, intPtr3, 0, IntPtr.Zero, out var ppEnum);
                if (num < 0)
                {
                    throw new COMException(Resources.StringLookup.KqT1ttjTA(11458), num);
                }
                NativeMethods.SysFreeString(intPtr2);
                NativeMethods.SysFreeString(intPtr3);
                // The caller owns the returned enumerator and should dispose it.
                return new WmiEnumerator(ppEnum);
            }

            /// <summary>
            /// The finalizer passes disposing false; ReleaseResources treats both paths alike and
            /// touches only the unmanaged pointer.
            /// </summary>
            ~WmiServices()
            {
                ReleaseResources(disposing: false);
            }

            public void Dispose()
            {
                ReleaseResources(disposing: true);
                // After an explicit dispose the finalizer is skipped, since nothing is left to
                // release.
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Releases the COM reference once and sets the flag, so later calls do nothing.
            /// </summary>
            private void ReleaseResources(bool disposing)
            {
                if (!disposed)
                {
                    if (servicesPointer != IntPtr.Zero)
                    {
                        Marshal.Release(servicesPointer);
                        servicesPointer = IntPtr.Zero;
                    }
                    disposed = true;
                }
            }
        }

        /// <summary>
        /// Mirrors the native variant: a type tag, three reserved 16-bit words, then the value
        /// union. Field order matters here because the native method writes into this struct by
        /// layout.
        /// </summary>
        internal struct ComVariant
        {
            /// <summary>
            /// Every field sits at offset 0, so each field reads the same bytes as a different
            /// type; ToObject picks the field that matches the type tag.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct VariantValue
            {
                [FieldOffset(0)]
                public IntPtr m_PrinterState;

                [FieldOffset(0)]
                public IntPtr wrapperState;

                [FieldOffset(0)]
                public IntPtr m_ListenerState;

                [FieldOffset(0)]
                public IntPtr _StatusState;

                [FieldOffset(0)]
                public IntPtr _ObserverState;

                [FieldOffset(0)]
                public double m_WorkerState;

                [FieldOffset(0)]
                public long m_SpecificationState;

                [FieldOffset(0)]
                public double tokenState;

                [FieldOffset(0)]
                public float m_QueueState;

                [FieldOffset(0)]
                public int _DispatcherState;

                [FieldOffset(0)]
                public short readerState;

                [FieldOffset(0)]
                public ulong _StrategyState;

                [FieldOffset(0)]
                public uint _RefState;

                [FieldOffset(0)]
                public ushort _ThreadState;

                [FieldOffset(0)]
                public byte _GlobalState;

                [FieldOffset(0)]
                public long m_ObjectState;

                [FieldOffset(0)]
                public int m_ConsumerState;

                [FieldOffset(0)]
                public short m_StructState;

                [FieldOffset(0)]
                public sbyte eventState;
            }

            /// <summary>
            /// Holds the type tag, whose flag bits and base type decide how ToObject reads the
            /// union.
            /// </summary>
            internal jpYFG5pSMg7SEwaCob descriptorState;
            /// <summary>
            /// These three 16-bit fields only fill out the layout and are never read.
            /// </summary>
            public ushort composerState;
            public ushort m_ProcessState;
            public ushort m_ResolverState;
            public VariantValue m_CandidateState;
            /// <summary>
            /// Turns the variant into a boxed managed value. Pointer, array and vector variants,
            /// unsupported types and any exception all give null.
            /// </summary>
            public object ToObject()
            {
                try
                {
                    // By-reference, array and vector variants are rejected before the switch,
                    // because the union would hold a pointer rather than a value.
                    if ((descriptorState & jpYFG5pSMg7SEwaCob.VT_BYREF) == jpYFG5pSMg7SEwaCob.VT_BYREF)
                    {
                        return null;
                    }
                    if ((descriptorState & jpYFG5pSMg7SEwaCob.VT_ARRAY) == jpYFG5pSMg7SEwaCob.VT_ARRAY)
                    {
                        return null;
                    }
                    if ((descriptorState & jpYFG5pSMg7SEwaCob.VT_VECTOR) == jpYFG5pSMg7SEwaCob.VT_VECTOR)
                    {
                        return null;
                    }
                    // After masking with VT_RESERVED and VT_TYPEMASK only the base type is left,
                    // so each case reads a single union field.
                    switch (descriptorState & (jpYFG5pSMg7SEwaCob.VT_RESERVED | jpYFG5pSMg7SEwaCob.VT_TYPEMASK))
                    {
                        case jpYFG5pSMg7SEwaCob.VT_EMPTY:
                            return null;
                        case jpYFG5pSMg7SEwaCob.VT_NULL:
                            return null;
                        case jpYFG5pSMg7SEwaCob.VT_I1:
                            return m_CandidateState.eventState;
                        case jpYFG5pSMg7SEwaCob.VT_I2:
                            return m_CandidateState.m_StructState;
                        case jpYFG5pSMg7SEwaCob.VT_I4:
                            return m_CandidateState.m_ConsumerState;
                        case jpYFG5pSMg7SEwaCob.VT_I8:
                            return m_CandidateState.m_ObjectState;
                        case jpYFG5pSMg7SEwaCob.VT_UI1:
                            return m_CandidateState._GlobalState;
                        case jpYFG5pSMg7SEwaCob.VT_UI2:
                            return m_CandidateState._ThreadState;
                        case jpYFG5pSMg7SEwaCob.VT_UI4:
                            return m_CandidateState._RefState;
                        case jpYFG5pSMg7SEwaCob.VT_UI8:
                            return m_CandidateState._StrategyState;
                        // VT_INT and VT_UINT are read through the same 32-bit fields as VT_I4 and
                        // VT_UI4.
                        case jpYFG5pSMg7SEwaCob.VT_INT:
                            return m_CandidateState.m_ConsumerState;
                        case jpYFG5pSMg7SEwaCob.VT_UINT:
                            return m_CandidateState._RefState;
                        case jpYFG5pSMg7SEwaCob.VT_R4:
                            return m_CandidateState.m_QueueState;
                        case jpYFG5pSMg7SEwaCob.VT_R8:
                            return m_CandidateState.tokenState;
                        // A variant boolean is a 16-bit value, and any nonzero value counts as
                        // true: -1 gives true and 0 gives false.
                        case jpYFG5pSMg7SEwaCob.VT_BOOL:
                            return m_CandidateState.readerState != 0;
                        // The three string types read the same pointer field but decode it as
                        // BSTR, ANSI or UTF-16 text.
                        case jpYFG5pSMg7SEwaCob.VT_BSTR:
                            return Marshal.PtrToStringBSTR(m_CandidateState._ObserverState);
                        case jpYFG5pSMg7SEwaCob.VT_LPSTR:
                            return Marshal.PtrToStringAnsi(m_CandidateState._ObserverState);
                        case jpYFG5pSMg7SEwaCob.VT_LPWSTR:
                            return Marshal.PtrToStringUni(m_CandidateState._ObserverState);
                        case jpYFG5pSMg7SEwaCob.VT_DATE:
                            return DateTime.FromOADate(m_CandidateState.m_WorkerState);
                        // Currency is a 64-bit integer scaled by 10000, so a stored 12345 becomes
                        // 1.2345m.
                        case jpYFG5pSMg7SEwaCob.VT_CY:
                            return decimal.FromOACurrency(m_CandidateState.m_SpecificationState);
                        case jpYFG5pSMg7SEwaCob.VT_ERROR:
                            return m_CandidateState._DispatcherState;
                        // Interface pointers are wrapped as runtime callable wrappers; a null
                        // pointer gives null instead of throwing.
                        case jpYFG5pSMg7SEwaCob.VT_UNKNOWN:
                            if (m_CandidateState.m_ListenerState != IntPtr.Zero)
                            {
                                return Marshal.GetObjectForIUnknown(m_CandidateState.m_ListenerState);
                            }
                            return null;
                        case jpYFG5pSMg7SEwaCob.VT_DISPATCH:
                            if (m_CandidateState._StatusState != IntPtr.Zero)
                            {
                                return Marshal.GetObjectForIUnknown(m_CandidateState._StatusState);
                            }
                            return null;
                        // VT_ERROR and VT_HRESULT both come back as the raw 32-bit code.
                        case jpYFG5pSMg7SEwaCob.VT_HRESULT:
                            return m_CandidateState._DispatcherState;
                        // These types are recognised but not converted, so they give null just
                        // like the default case.
                        case jpYFG5pSMg7SEwaCob.VT_DECIMAL:
                        case jpYFG5pSMg7SEwaCob.VT_PTR:
                        case jpYFG5pSMg7SEwaCob.VT_SAFEARRAY:
                        case jpYFG5pSMg7SEwaCob.VT_CARRAY:
                        case jpYFG5pSMg7SEwaCob.VT_USERDEFINED:
                        case jpYFG5pSMg7SEwaCob.VT_RECORD:
                        case jpYFG5pSMg7SEwaCob.VT_FILETIME:
                        case jpYFG5pSMg7SEwaCob.VT_BLOB:
                        case jpYFG5pSMg7SEwaCob.VT_STREAM:
                        case jpYFG5pSMg7SEwaCob.VT_STORAGE:
                        case jpYFG5pSMg7SEwaCob.VT_STREAMED_OBJECT:
                        case jpYFG5pSMg7SEwaCob.VT_STORED_OBJECT:
                        case jpYFG5pSMg7SEwaCob.VT_BLOB_OBJECT:
                        case jpYFG5pSMg7SEwaCob.VT_CF:
                        case jpYFG5pSMg7SEwaCob.VT_CLSID:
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
        }

        internal partial class WmiContext : WmiRecord
        {
            internal Dictionary<string, string> _ContextState;
        }

        /// <summary>
        /// Wraps a possibly null value so that string output never yields null.
        /// </summary>
        internal class WmiValue
        {
            private object value;

            public WmiValue(object value)
            {
                this.value = value;
            }

            /// <summary>
            /// A null value comes back as the empty string, not null.
            /// </summary>
            [SpecialName]
            public object GetValue()
            {
                if (value == null)
                {
                    return string.Empty;
                }
                return value;
            }

            /// <summary>
            /// A null wrapper gives false; otherwise the result is Convert.ToBoolean of the value,
            /// so a wrapped true or the string "True" gives true.
            /// </summary>
            public static explicit operator bool(WmiValue a)
            {
                return a != null && a.GetValue() != null && Convert.ToBoolean(a.GetValue());
            }

            /// <summary>
            /// A null value gives the empty string; otherwise the value's own ToString is used.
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
        /// Holds GUIDs parsed once from looked-up strings; GetServices uses issuerState as the
        /// class id and _ProductState as the interface id.
        /// </summary>
        internal static class ComGuids
        {
            internal static Guid issuerState;

            internal static Guid _ProductState;

            internal static Guid systemState;

            /// <summary>
            /// Runs before first use; a string that does not parse as a GUID makes the type
            /// initializer throw, which makes every later use of the type fail too.
            /// </summary>
            static ComGuids()
            {
                issuerState = new Guid(Resources.StringLookup.KqT1ttjTA(11770));
                _ProductState = new Guid(Resources.StringLookup.KqT1ttjTA(11846));
                systemState = new Guid(Resources.StringLookup.KqT1ttjTA(11922));
            }
        }

        /// <summary>
        /// Builds the final query text and runs it over a services object that is created lazily
        /// and cached per thread.
        /// </summary>
        internal class WmiConnection
        {
            /// <summary>
            /// ThreadStatic gives each thread its own services object, so threads never share a
            /// namespace pointer, and each thread pays for its own connection once. A failed
            /// connection is not cached, so it is tried again on the next call.
            /// </summary>
            [ThreadStatic]
            private static WmiServices cachedServices;

            /// <summary>
            /// Read by every SetProxyBlanket in this file. Reading it runs the static constructor
            /// first, which calls CoInitializeSecurity2 before any blanket is set.
            /// </summary>
            internal static bool m_RepositoryState;

            private string query;

            /// <summary>
            /// When not empty, replaces each occurrence of a looked-up marker in the query at run
            /// time.
            /// </summary>
            private string placeholderValue;

            /// <summary>
            /// When not empty, is appended after a looked-up separator; the same string is the
            /// marker the constructor looks for.
            /// </summary>
            private string suffix;

            /// <summary>
            /// The flag ends up true whenever CoInitializeSecurity2 returns without throwing,
            /// whatever it returns; if the call throws, the flag stays false.
            /// </summary>
            static WmiConnection()
            {
                try
                {
                    if (NativeMethods.CoInitializeSecurity2(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero) == -2147417831)
                    {
                        m_RepositoryState = true;
                    }
                    m_RepositoryState = true;
                }
                catch
                {
                }
            }

            /// <summary>
            /// Returns this thread's cached services or builds them. A failed CoCreateInstance or a
            /// null pointer gives null, which Query turns into an empty result.
            /// </summary>
            private static WmiServices GetServices()
            {
                WmiServices services = cachedServices;
                if (services != null)
                {
                    return services;
                }
                // Asks for an in-process or local server; a nonzero HRESULT counts as failure
                // here, not just a negative one.
                if (NativeMethods.CoCreateInstance(in ComGuids.issuerState, IntPtr.Zero, S2qFTWPG4LYtNkxuo2.CLSCTX_INPROC_SERVER | S2qFTWPG4LYtNkxuo2.CLSCTX_LOCAL_SERVER, in ComGuids._ProductState, out var ppObj) != 0 || ppObj == IntPtr.Zero)
                {
                    return null;
                }
                if (m_RepositoryState)
                {
                    try
                    {
                        // The locator gets the same blanket as the wrappers, before
                        // ConnectServices uses it.
                        NativeMethods.CoSetProxyBlanket(ppObj, 10u, 0u, IntPtr.Zero, 3u, 3u, IntPtr.Zero, 0u);
                    }
                    catch
                    {
                    }
                }
                // ConnectServices releases the locator in every case, so ppObj must not be used
                // after this line.
                services = ConnectServices(ppObj);
                cachedServices = services;
                return services;
            }

            /// <summary>
            /// Text is put together at call time: the placeholder is substituted first, then the
            /// suffix is appended. Only the lookup of services can give an empty result; a failure
            /// inside ExecQuery throws to the caller.
            /// </summary>
            public WmiResultSet Query()
            {
                WmiServices services = GetServices();
                if (services == null)
                {
                    // Returns a result with no enumerator set when no connection could be made.
                    return new R09YQoe4rOFuQV8JSc();
                }
                string text = query;
                if (!string.IsNullOrEmpty(placeholderValue))
                {
                    // Replace changes every occurrence, not only the first.
                    text = text.Replace(Resources.StringLookup.KqT1ttjTA(1870), placeholderValue);
                }
                if (!string.IsNullOrEmpty(suffix))
                {
                    text = text + Resources.StringLookup.KqT1ttjTA(11998) + suffix;
                }
                // The returned enumerator is stored in the result, which takes over responsibility
                // for disposing it.
                WmiEnumerator enumerator = services.ExecQuery(Resources.StringLookup.KqT1ttjTA(12004), text);
                return new R09YQoe4rOFuQV8JSc
                {
                    _OrderState = enumerator
                };
            }

            /// <summary>
            /// Connects a locator to the namespace named by a looked-up string and always releases
            /// the locator in finally, so the caller hands over its reference. Any failure or
            /// exception gives null.
            /// </summary>
            internal static unsafe WmiServices ConnectServices(IntPtr locator)
            {
                try
                {
                    IntPtr* ptr = (IntPtr*)locator.ToPointer();
                    // Slot 3 of the locator vtable, the first slot after the IUnknown methods,
                    // gives the connect method.
                    NativeMethods.ConnectServerDelegate connectServer = Marshal.GetDelegateForFunctionPointer<NativeMethods.ConnectServerDelegate>(Marshal.ReadIntPtr(*ptr, sizeof(IntPtr) * 3));
                    IntPtr intPtr = NativeMethods.SysAllocString(Resources.StringLookup.KqT1ttjTA(12014));
                    IntPtr networkResource = IntPtr.Zero;
                    IntPtr user = IntPtr.Zero;
                    IntPtr password = IntPtr.Zero;
                    IntPtr strAuthority = IntPtr.Zero;
                    IntPtr ctx = IntPtr.Zero;
                    // All other pointer arguments are zero and the flags are 0; the namespace BSTR
                    // is the only allocated argument and is freed just after.
                    int result = connectServer(locator, intPtr, networkResource, user, password, 0, strAuthority, ctx, out var ppNamespace);
                    NativeMethods.SysFreeString(intPtr);
                    // Both a negative HRESULT and a zero output pointer count as failure.
                    if (result < 0 || ppNamespace == IntPtr.Zero)
                    {
                        return null;
                    }
                    return new WmiServices(ppNamespace);
                }
                catch
                {
                    return null;
                }
                finally
                {
                    if (locator != IntPtr.Zero)
                    {
                        // The locator is released once, on both the success and the failure path.
                        Marshal.Release(locator);
                    }
                }
            }

            /// <summary>
            /// The fields get empty strings first so the other two constructors' chained
            /// assignments start from known values. A query that lacks the looked-up separator gets
            /// a looked-up prefix added; a null query throws on Contains.
            /// </summary>
            public WmiConnection(string query)
            {
                this.query = "";
                placeholderValue = "";
                suffix = "";
                this.query = query;
                if (!this.query.Contains(Resources.StringLookup.KqT1ttjTA(11998)))
                {
                    this.query = Resources.StringLookup.KqT1ttjTA(12038) + this.query;
                }
            }

            /// <summary>
            /// Chains to the one-argument constructor, so the prefix rule runs before the
            /// placeholder is stored.
            /// </summary>
            public WmiConnection(string query, string placeholderValue)
                : this(query)
            {
                this.placeholderValue = placeholderValue;
            }

            /// <summary>
            /// Chains both earlier constructors; the suffix is only appended in Query, not here.
            /// </summary>
            public WmiConnection(string query, string placeholderValue, string suffix)
                : this(query, placeholderValue)
            {
                this.suffix = suffix;
            }
        }

        /// <summary>
        /// Holds the Win32 imports and the vtable delegate signatures. Every delegate uses StdCall
        /// and takes the COM pointer as its first argument.
        /// </summary>
        private class NativeMethods
        {
            /// <summary>
            /// These five values equal the literal arguments passed at each CoSetProxyBlanket call
            /// site.
            /// </summary>
            internal const uint m_BaseState = 10u;

            internal const uint m_DicState = 0u;

            internal const uint _ClassState = 1u;

            internal const uint visitorState = 3u;

            internal const uint m_RuleState = 3u;

            internal const uint recordState = 0u;

            /// <summary>
            /// Read as an int, this is the -2147417831 that the static WmiConnection constructor
            /// compares against: 4294967296 − 2147417831 = 2147549465.
            /// </summary>
            internal const uint _ProxyState = 2147549465u;

            /// <summary>
            /// These five values equal the vtable indexes read in this file: 3, 20, 4, 4 and 3.
            /// </summary>
            internal const int _MapperState = 3;

            internal const int messageState = 20;

            internal const int _ManagerState = 4;

            internal const int iteratorState = 4;

            internal const int _AlgoState = 3;

            /// <summary>
            /// The entry point is renamed, so the managed name differs from the exported one.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoInitializeSecurity")]
            internal static extern int CoInitializeSecurity2(IntPtr p0, int p1, IntPtr p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8);

            /// <summary>
            /// The GUIDs are passed by reference through in, so the native side receives pointers
            /// to them.
            /// </summary>
            [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", CharSet = CharSet.Unicode, ExactSpelling = true)]
            internal static extern int CoCreateInstance(in Guid rclsid, IntPtr p1, S2qFTWPG4LYtNkxuo2 p2, in Guid riid, out IntPtr p4);

            /// <summary>
            /// The caller owns the returned BSTR and must free it with SysFreeString.
            /// </summary>
            [DllImport("oleaut32.dll", EntryPoint = "SysAllocString", CharSet = CharSet.Unicode)]
            internal static extern IntPtr SysAllocString(string p0);

            [DllImport("oleaut32.dll", EntryPoint = "SysFreeString")]
            internal static extern void SysFreeString(IntPtr p0);

            [DllImport("ole32.dll", EntryPoint = "CoSetProxyBlanket")]
            internal static extern int CoSetProxyBlanket(IntPtr p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6, uint p7);

            /// <summary>
            /// The parameter order must match the native vtable entry exactly, since calls go
            /// through raw function pointers.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int NextDelegate(IntPtr pThis, int timeout, uint count, out IntPtr ppObj, out uint returned);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ResetDelegate(IntPtr pThis);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ConnectServerDelegate(IntPtr pThis, IntPtr networkResource, IntPtr user, IntPtr password, IntPtr locale, int securityFlags, IntPtr strAuthority, IntPtr pCtx, out IntPtr ppNamespace);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int ExecQueryDelegate(IntPtr pThis, IntPtr queryLanguage, IntPtr query, int lFlags, IntPtr pCtx, out IntPtr ppEnum);

            /// <summary>
            /// pVal is filled by layout into ComVariant, so that struct's field order must stay the
            /// same.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            internal delegate int GetPropertyDelegate(IntPtr pThis, IntPtr wszName, int lFlags, out ComVariant pVal, out int pType, out int pFlavor);
        }
    }
}
