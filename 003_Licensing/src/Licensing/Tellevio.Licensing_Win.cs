/*
 * Supplies number-theory helpers for the multi-word LicenseToken type, plus the interop
 * declarations that HostProbe uses to reach COM objects and native structures. ModularInverse runs
 * Euclid's division on two tokens until one fits in a single 32-bit word, then finishes with a
 * binary GCD on plain uints. SolveCongruence finds a modular inverse with the extended Euclidean
 * algorithm: it hands single-word moduli to ModularInverseSmall and throws when the last non-zero
 * remainder is not 1. The interfaces, structs and ComImport class below hold only declarations;
 * their member order, attributes and marshaling sizes fix how calls and data cross into native
 * code.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal partial class HostProbe : LicenseProvider
    {
        internal partial class LicenseToken
        {
            private sealed partial class ModularMath
            {
                /// <summary>
                /// Returns the greatest common divisor of first and second. Multi-word remainders
                /// are taken until the smaller value fits in one word, and the rest is done in uint
                /// arithmetic. If the loop never runs, swap still holds second, so a zero first
                /// yields second.
                /// </summary>
                public static LicenseToken ModularInverse(LicenseToken first, LicenseToken second)
                {
                    LicenseToken current = first;
                    LicenseToken previous = second;
                    LicenseToken swap = previous;
                    // Each pass replaces the pair (previous, current) with (current, previous mod
                    // current), as in Euclid's algorithm. The loop stops as soon as current is
                    // down to a single word per its contextSingleton.
                    while (current.contextSingleton > 1u)
                    {
                        swap = current;
                        current = previous % current;
                        previous = swap;
                    }
                    // When current reaches zero, swap and previous both hold the last non-zero
                    // remainder, and that remainder is the GCD.
                    if (current == 0u)
                    {
                        return swap;
                    }
                    // From here current is treated as one 32-bit word. Reducing previous modulo
                    // that word also brings it into uint range, so the binary GCD below never
                    // needs multi-word operations.
                    uint small = current._TemplateSingleton[0];
                    uint rest = previous % small;
                    int shift;
                    // Strips the factors of two common to both values and counts them in shift, so
                    // they can be restored at the end. For 12 and 18 this runs once, giving 6 and
                    // 9 with shift 1.
                    for (shift = 0; ((rest | small) & 1u) == 0u; shift++)
                    {
                        rest >>= 1;
                        small >>= 1;
                    }
                    // Binary GCD: both values are made odd, and then the smaller is subtracted
                    // from the larger. For 6 and 9, rest becomes 3, small becomes (9-3)>>1 = 3,
                    // and then rest becomes 0, so the result is 3<<1 = 6.
                    while (rest != 0)
                    {
                        while ((rest & 1u) == 0u)
                        {
                            rest >>= 1;
                        }
                        while ((small & 1u) == 0)
                        {
                            small >>= 1;
                        }
                        if (rest >= small)
                        {
                            // Subtraction binds tighter than the shift, so this halves the
                            // difference. Both operands are odd at this point, so the difference
                            // is even and the halving loses nothing.
                            rest = rest - small >> 1;
                            continue;
                        }
                        small = small - rest >> 1;
                    }
                    return (LicenseToken)(small << shift);
                }
                /// <summary>
                /// Returns the inverse of value modulo a single-word modulus, or 0 when none
                /// exists. The extended Euclidean algorithm runs on unsigned coefficients that take
                /// turns standing for positive and negative multiples. A value divisible by modulus
                /// gives remainderB = 0 and returns 0 at once.
                /// </summary>
                public static uint ModularInverseSmall(LicenseToken value, uint modulus)
                {
                    uint remainderA = modulus;
                    uint remainderB = value % modulus;
                    uint coefficientA = 0u;
                    uint coefficientB = 1u;
                    while (remainderB != 0)
                    {
                        // A remainder of 1 in the B slot means coefficientB is already the
                        // positive inverse. For 5 mod 7: coefficientA becomes 1 and remainderA 2,
                        // then coefficientB becomes 3 and remainderB 1, so 3 is returned, and 5*3
                        // = 15 ≡ 1.
                        if (remainderB == 1)
                        {
                            return coefficientB;
                        }
                        coefficientA += remainderA / remainderB * coefficientB;
                        remainderA %= remainderB;
                        if (remainderA == 0)
                        {
                            break;
                        }
                        // The A coefficient stands for a negative multiple, so it is turned
                        // positive by subtracting it from modulus. For 3 mod 7: coefficientA = 2
                        // and remainderA = 1, so 7-2 = 5 is returned, and 3*5 = 15 ≡ 1.
                        if (remainderA == 1)
                        {
                            return modulus - coefficientA;
                        }
                        coefficientB += remainderB / remainderA * coefficientA;
                        remainderB %= remainderA;
                    }
                    // Reached only when a remainder hits 0 before reaching 1, meaning value and
                    // modulus share a factor.
                    return 0u;
                }
                /// <summary>
                /// Returns the inverse of value modulo modulus. Intermediate coefficients are
                /// combined through a ModularReducer built from modulus, so they stay in modular
                /// form rather than becoming negative.
                /// </summary>
                public static LicenseToken SolveCongruence(LicenseToken value, LicenseToken modulus)
                {
                    // A single-word modulus takes the uint path. On that path a non-invertible
                    // value yields 0 rather than the exception thrown below.
                    if (modulus.contextSingleton == 1u)
                    {
                        return (LicenseToken)HostProbe.LicenseToken.ModularMath.ModularInverseSmall(value, modulus._TemplateSingleton[0]);
                    }
                    LicenseToken[] coefficients = new LicenseToken[]
                    {
                        (LicenseToken)0,
                        (LicenseToken)1
                    };
                    // quotients and remainders hold only the two most recent division results. The
                    // coefficient recurrence needs the quotient from two steps back.
                    LicenseToken[] quotients = new LicenseToken[2];
                    LicenseToken[] remainders = new LicenseToken[]
                    {
                        (LicenseToken)0,
                        (LicenseToken)0
                    };
                    int step = 0;
                    LicenseToken dividend = modulus;
                    LicenseToken divisor = value;
                    HostProbe.LicenseToken.ModularReducer reducer = new HostProbe.LicenseToken.ModularReducer(modulus);
                    while (divisor != 0u)
                    {
                        // During the first two divisions the starting coefficients 0 and 1 are
                        // already correct, so the update only begins at step 2.
                        bool pastFirstSteps = step > 1;
                        if (pastFirstSteps)
                        {
                            // Recurrence c_new = c_old − c_prev × q, where q is the quotient from
                            // two divisions earlier. The shift of coefficients afterwards keeps
                            // the pair ordered oldest first.
                            LicenseToken next = reducer.Difference(coefficients[0], coefficients[1] * quotients[0]);
                            coefficients[0] = coefficients[1];
                            coefficients[1] = next;
                        }
                        // DivideWithRemainder returns the quotient at index 0 and the remainder at
                        // index 1. The divisor then becomes the next dividend, as in Euclid's
                        // algorithm.
                        LicenseToken[] division = HostProbe.LicenseToken.DivideWithRemainder(dividend, divisor);
                        quotients[0] = quotients[1];
                        quotients[1] = division[0];
                        remainders[0] = remainders[1];
                        remainders[1] = division[1];
                        dividend = divisor;
                        divisor = division[1];
                        step++;
                    }
                    // After the loop, remainders[0] is the last non-zero remainder, which is the
                    // GCD. A zero value skips the loop, leaves it at 0 and so also throws. The
                    // message text is fetched from ResourceCrypto by index.
                    bool notInvertible = remainders[0] != 1u;
                    if (notInvertible)
                    {
                        throw new ArithmeticException(ResourceCrypto.LicenseCipher.GetString(10488));
                    }
                    // Applies the recurrence once more for the final step. For 3 mod 7, the
                    // divisions give quotients 2 then 3, so this is Difference(0, 1*2), which must
                    // yield 5, the inverse of 3.
                    return reducer.Difference(coefficients[0], coefficients[1] * quotients[0]);
                }
            }
        }
        /// <summary>
        /// A struct's fields are laid out sequentially by default, so when this struct is marshaled
        /// its field order fixes the native layout.
        /// </summary>
        internal struct SearchState
        {
            public IntPtr adapterSingleton;
            public HostProbe.NameBuffer m_ComparatorSingleton;
            public HostProbe.NameBuffer m_CandidateSingleton;
            public int _ReponseSingleton;
        }
        /// <summary>
        /// Because the class is ComImport with this Guid, constructing it creates the COM object
        /// with that class identifier, and its extern methods dispatch to that object.
        /// </summary>
        [Guid("cb8555cc-9128-11d1-ad9b-00c04fd8fdff")]
        [ComImport]
        internal class WbemLocator : HostProbe.ILocatorContract
        {
            /// <summary>
            /// PreserveSig makes the call return the native HRESULT as an int instead of throwing,
            /// so callers must check the value themselves.
            /// </summary>
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            public virtual extern int ConnectServer(string networkResource, string userName, string userPassword, string locale, int wbemConnectOption, string authority, HostProbe.IObjectEnumerator ctx, out HostProbe.IServiceContext wbemServices);
        }
        internal struct NameBuffer
        {
            /// <summary>
            /// ByValTStr with SizeConst 16 marshals as an inline 16-character buffer that includes
            /// the terminating null, so at most 15 characters survive the trip.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string _ComposerSingleton;
        }
        /// <summary>
        /// A plain managed interface, not a COM import. Its indexer looks up a SettingEntry by
        /// name, and Properties returns another collection of the same kind.
        /// </summary>
        internal interface ISettingsCollection
        {
            HostProbe.SettingEntry this[string p0]
            {
                get;
            }
            HostProbe.ISettingsCollection Properties
            {
                get;
            }
        }
        /// <summary>
        /// For IUnknown-based ComImport interfaces, the declared method order maps onto vtable
        /// slots. Members here and in the interfaces below may be renamed but not reordered or
        /// removed without breaking calls.
        /// </summary>
        [Guid("7c857801-7381-11cf-884d-00aa004b2e24")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [ComImport]
        internal interface IEventSink
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int FetchObjects([In] int p0, [In] HostProbe.IClassObject[] p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int PutObject([In] int p0, [In] int p1, [In][MarshalAs(UnmanagedType.BStr)] string p2, [In] HostProbe.IClassObject p3);
        }
        /// <summary>
        /// Every method keeps PreserveSig, so failures come back as non-zero int results rather
        /// than exceptions.
        /// </summary>
        [Guid("44aca674-e8fc-11d0-a07c-00c04fb68820")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [ComImport]
        internal interface IObjectEnumerator
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Clone(out HostProbe.IObjectEnumerator p0);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Next([In] uint p0, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out IntPtr p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Skip([In] uint p0);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetName([In] uint p0, [Out][MarshalAs(UnmanagedType.BStr)] out string p1, [Out] out object p2);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Reset2();
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int PutProperty([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] uint p1, [In] object p2);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetProperty([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] uint p1, [Out] out object p2);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int DeleteProperty([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] uint p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Commit();
        }
        [Guid("44aca675-e8fc-11d0-a07c-00c04fb68820")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [ComImport]
        internal interface IObjectLookup
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetObjectAt([In] int p0, out HostProbe.IClassObject p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetNameAt([In] int p0, [MarshalAs(UnmanagedType.BStr)] out string p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetSetAt([In] int p0, out HostProbe.IServiceContext p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetTypeAt([In] int p0, out int p1);
        }
        [Guid("dc12a681-737f-11cf-884d-00aa004b2e24")]
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IClassObject
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetCursor(out HostProbe.IObjectCursor p0);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetNames([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] int p1, out object p2, out int p3, out int p4);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int PutMethod([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] int p1, [In] object p2, [In] int p3);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int DeleteMethod([In][MarshalAs(UnmanagedType.LPWStr)] string p0);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ExecuteMethod([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] int p1, [In] ref object p2, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out string[] p3);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Skip([In] int p0);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetPropertyValue([In] int p0, [Out][MarshalAs(UnmanagedType.BStr)] string p1, out object p2, out int p3, out int p4);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Reset3();
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetMethodSet([In][MarshalAs(UnmanagedType.LPWStr)] string p0, out HostProbe.IObjectCursor p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Clone(out HostProbe.IClassObject p0);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetMethodNameAt([In] int p0, [MarshalAs(UnmanagedType.BStr)] out string p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetObjectAt([In] int p0, out HostProbe.IClassObject p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetRelatedAt([In] int p0, out HostProbe.IClassObject p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int PutObjectAt([In] int p0, [In] HostProbe.IClassObject p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetKeyName([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [Out][MarshalAs(UnmanagedType.BStr)] out string p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int DeleteKey([In][MarshalAs(UnmanagedType.LPWStr)] string p0);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetChildren([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] int p1, out HostProbe.IClassObject p2, out HostProbe.IClassObject p3);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int PutChildren([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] int p1, [In] HostProbe.IClassObject p2, [In] HostProbe.IClassObject p3);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int DeleteChild([In][MarshalAs(UnmanagedType.LPWStr)] string p0);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int SetLevel([In] int p0);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetPathAt([In] int p0, [Out][MarshalAs(UnmanagedType.BStr)] string p1, out HostProbe.IClassObject p2, out HostProbe.IClassObject p3);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Flush();
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetSubset([In][MarshalAs(UnmanagedType.LPWStr)] string p0, out HostProbe.IObjectCursor p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetSubsetName([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [Out][MarshalAs(UnmanagedType.BStr)] out string p1);
        }
        /// <summary>
        /// TypeLibTypeFlags.FRestricted marks the interface as restricted in type-library terms; it
        /// does not change how the methods are called from this code.
        /// </summary>
        [Guid("027947e1-d731-11ce-a357-000000000001")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [ComImport]
        [TypeLibType(TypeLibTypeFlags.FRestricted)]
        internal interface IObjectSet
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Reset();
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetItem([In] int p0, [In] uint p1, out HostProbe.IClassObject p2, out uint p3);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int SetSink([In] uint p0, [In] HostProbe.IEventSink p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Clone(out HostProbe.IObjectSet p0);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Configure([In] int p0, [In] uint p1);
        }
        /// <summary>
        /// Carries no ComImport or Guid attribute, so it is not marked as a COM import the way the
        /// interfaces above are.
        /// </summary>
        internal interface IObjectCursor
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Skip([In] int p0);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int DeleteClass([In][MarshalAs(UnmanagedType.LPWStr)] string p0);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int Reset4();
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetNames([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] int p1, out object p2, out int p3);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int NextBatch([In] int p0, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out IntPtr p1);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetEntry([In] int p0, [Out][MarshalAs(UnmanagedType.BStr)] out string p1, out object p2, out int p3);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int PutEntry([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] object p1, [In] int p2);
        }
    }
}
