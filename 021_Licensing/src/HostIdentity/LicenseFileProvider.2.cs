/*
 * Provides word-array big-integer helpers for BigNumber and declares COM interop types for a
 * management object model. BigNumber stores its value in m_ParameterDescriptor as 32-bit words
 * with index 0 least significant, since carries move from index i to i+1, and m_UtilsDescriptor is
 * the number of words in use. The helpers chain on each other: GreatestCommonDivisor and
 * ModularInverse run Euclid's algorithm through the % operator and DivideWithRemainder, and
 * ModularInverse drops to ModularInverseSmall when the modulus fits in one word. The interop part
 * declares a locator class, IUnknown-based interfaces and fixed-layout structs, and none of them
 * share state with the arithmetic.
 */
using StringTable;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace HostIdentity
{
    internal partial class LicenseFileProvider : LicenseProvider
    {
        internal partial class BigNumber
        {
            private sealed partial class BigNumberOperations
            {
                /// <summary>
                /// Multiplies every word of u by l, passing the high 32 bits of each 64-bit partial
                /// product on as the carry into the next word. For example, u = [0xFFFFFFFF] and l
                /// = 2 give 0x1FFFFFFFE, which stores word 0 = 0xFFFFFFFE and word 1 = 1.
                /// </summary>
                public static BigNumber MultiplyByScalar(BigNumber u, uint l)
                {
                    // The result gets one word more than u because multiplying by a 32-bit scalar
                    // can carry into exactly one extra word.
                    var num5 = new BigNumber(NumberSign.Positive, u.m_UtilsDescriptor + 1U);
                    var num = 0U;
                    ulong num2 = 0L;
                    // The do-while runs its body once before checking, so u must hold at least one
                    // word.
                    do
                    {
                        // This cannot overflow: the carry is below 2^32 and the product is at most
                        // (2^32−1)², so the sum stays under 2^64.
                        num2 += (ulong)u.m_ParameterDescriptor[(int)num] * (ulong)l;
                        num5.m_ParameterDescriptor[(int)num] = (uint)num2;
                        num2 >>= 32;
                        num += 1U;
                    }
                    while (num < u.m_UtilsDescriptor);
                    num5.m_ParameterDescriptor[(int)num] = (uint)num2;
                    // The top word is always written and may be zero, so Normalize is called
                    // before the result is returned.
                    num5.Normalize();
                    return num5;
                }
                /// <summary>
                /// Schoolbook multiply-accumulate. Each multiplicand word at index i in
                /// [multiplicandOffset, multiplicandOffset+distance) times the coefficient words of
                /// area starting at areaOffset is added into result at buffer + (i −
                /// multiplicandOffset). result needs room for distance + coefficient words from
                /// buffer.
                /// </summary>
                public static void MultiplyAddInto(uint[] alMultiplicand, uint multiplicandOffset, uint distance, uint[] area, uint areaOffset, uint coefficient, uint[] result, uint buffer)
                {
                    var num = multiplicandOffset;
                    var num2 = num + distance;
                    var num3 = areaOffset;
                    var num4 = num3 + coefficient;
                    var num5 = buffer;
                    while (num < num2)
                    {
                        // A zero multiplicand word adds nothing, so its row is skipped, but num5
                        // still advances below to keep later rows in the right column.
                        if (alMultiplicand[(int)num] != 0U)
                        {
                            ulong num6 = 0UL;
                            var num7 = num5;
                            for (var num8 = num3; num8 < num4; num8 += 1U)
                            {
                                // The worst case is (2^32−1)² + (2^32−1) + (2^32−1) = 2^64−1, so
                                // the ulong accumulator holds the product, the existing word and
                                // the carry without overflow.
                                num6 += (ulong)alMultiplicand[(int)num] * (ulong)area[(int)num8] + result[(int)num7];
                                result[(int)num7] = (uint)num6;
                                num6 = (num6 >> 32);
                                num7 += 1U;
                            }
                            // The final carry is assigned, not added, into a slot that earlier
                            // rows never reach. result must therefore start zeroed over the
                            // product range, and a zero carry leaves that slot as it was.
                            if (num6 != 0UL)
                            {
                                result[(int)num7] = (uint)num6;
                            }
                        }
                        num += 1U;
                        // Each following multiplicand word is one word more significant, so its
                        // row starts one column higher.
                        num5 += 1U;
                    }
                }
                /// <summary>
                /// Same row-by-row accumulation as MultiplyAddInto, except no word at or beyond
                /// buffer + amount is written. This yields only the low amount words of the
                /// product, and rows that start past the limit do nothing.
                /// </summary>
                public static void MultiplyAddIntoLimited(uint[] alMultiplicand, int multiplicandOffset, int distance, uint[] area, int areaOffset, int coefficient, uint[] result, int buffer, int amount)
                {
                    var num = (uint)multiplicandOffset;
                    var num2 = num + (uint)distance;
                    var num3 = (uint)areaOffset;
                    var num4 = num3 + (uint)coefficient;
                    var num5 = (uint)buffer;
                    var num6 = num5 + (uint)amount;
                    while (num < num2)
                    {
                        if (alMultiplicand[(int)num] != 0U)
                        {
                            ulong num7 = 0UL;
                            var num8 = num5;
                            uint num9 = num3;
                            // The inner loop stops at whichever comes first, the end of the
                            // coefficient words or the output limit.
                            while (num9 < num4 && num8 < num6)
                            {
                                num7 += (ulong)alMultiplicand[(int)num] * (ulong)area[(int)num9] + result[(int)num8];
                                result[(int)num8] = (uint)num7;
                                num7 = (num7 >> 32);
                                num9 += 1U;
                                num8 += 1U;
                            }
                            // A carry that would land at or past the limit is dropped, which is
                            // what keeps the product truncated to amount words.
                            if (num7 != 0UL && num8 < num6)
                            {
                                result[(int)num8] = (uint)num7;
                            }
                        }
                        num += 1U;
                        num5 += 1U;
                    }
                }
                /// <summary>
                /// Runs big-number Euclid steps until the smaller operand fits in one word, then
                /// finishes with binary GCD on 32-bit values.
                /// </summary>
                public static BigNumber GreatestCommonDivisor(BigNumber u, BigNumber l)
                {
                    var num = u;
                    var num2 = l;
                    var num3 = num2;
                    // Each pass replaces the pair (num2, num) with (num, num2 mod num), and num3
                    // keeps the previous divisor.
                    while (num.m_UtilsDescriptor > 1U)
                    {
                        num3 = num;
                        num = num2 % num;
                        num2 = num3;
                    }
                    // A zero remainder means the previous divisor already divides evenly, so it is
                    // the GCD.
                    if (num == 0U)
                    {
                        return num3;
                    }
                    var num4 = num.m_ParameterDescriptor[0];
                    // num2 reduced modulo a single word yields a value that fits the 32-bit binary
                    // GCD below.
                    var num5 = num2 % num4;
                    var num6 = 0;
                    // Strips the powers of two shared by both values and counts them in num6, so
                    // they can be restored at the end.
                    while (((num5 | num4) & 1U) == 0U)
                    {
                        num5 >>= 1;
                        num4 >>= 1;
                        num6++;
                    }
                    // Both values are made odd, and the smaller is taken from the larger. The
                    // difference of two odd numbers is even, so it is halved at once. For gcd(12,
                    // 18): num4 = 12 and num5 = 6, one shared factor of two leaves 3 and 6, those
                    // reduce to 3 and 3, then to 0, and the result is 3 << 1 = 6.
                    while (num5 != 0U)
                    {
                        while ((num5 & 1U) == 0U)
                        {
                            num5 >>= 1;
                        }
                        while ((num4 & 1U) == 0U)
                        {
                            num4 >>= 1;
                        }
                        if (num5 >= num4)
                        {
                            num5 = num5 - num4 >> 1;
                        }
                        else
                        {
                            num4 = num4 - num5 >> 1;
                        }
                    }
                    // The factors of two removed at the start are shifted back in before the value
                    // is converted to BigNumber.
                    return (BigNumber)(num4 << num6);
                }
                /// <summary>
                /// Extended Euclid for the inverse of u modulo a one-word l. It alternates
                /// remainders between num and num2 and keeps the coefficients as non-negative
                /// values in num3 and num4. It returns 0 when no inverse exists.
                /// </summary>
                public static uint ModularInverseSmall(BigNumber u, uint l)
                {
                    var num = l;
                    var num2 = u % l;
                    var num3 = 0U;
                    var num4 = 1U;
                    while (num2 != 0U)
                    {
                        // When num2 reaches 1, num4 is the coefficient with u·num4 ≡ 1 (mod l).
                        if (num2 == 1U)
                        {
                            return num4;
                        }
                        // For u = 3 and l = 7, num3 becomes 0 + (7/3)·1 = 2, then num = 7 mod 3 =
                        // 1, so the next check returns 7 − 2 = 5, and 3·5 = 15 ≡ 1 (mod 7).
                        num3 += num / num2 * num4;
                        num %= num2;
                        if (num == 0U)
                        {
                            break;
                        }
                        if (num == 1U)
                        {
                            // A remainder of 1 on this side pairs with a coefficient of the
                            // opposite sign, so it is subtracted from l.
                            return l - num3;
                        }
                        num4 += num2 / num * num3;
                        num2 %= num;
                    }
                    // This is reached when a remainder hits zero without passing through 1,
                    // meaning gcd(u, l) > 1 and there is no inverse.
                    return 0U;
                }
                /// <summary>
                /// Extended Euclid for the inverse of u modulo a multi-word l. The remainder pairs
                /// come from DivideWithRemainder, which gives a quotient in element 0 and a
                /// remainder in element 1. The coefficients follow p = p₋₂ − p₋₁·q, taken through a
                /// ModularReducer built on l, using the quotient from two steps earlier.
                /// </summary>
                public static BigNumber ModularInverse(BigNumber u, BigNumber l)
                {
                    if (l.m_UtilsDescriptor == 1U)
                    {
                        return (BigNumber)ModularInverseSmall(u, l.m_ParameterDescriptor[0]);
                    }
                    // Rolling pair of coefficients, seeded with 0 and 1.
                    var array = new BigNumber[]
                    {
                        (BigNumber)0,
                        (BigNumber)1
                    };
                    // The last two quotients. Element 0 is only read once two iterations have
                    // filled it.
                    var array2 = new BigNumber[2];
                    // The last two remainders. After the loop, element 0 holds the last non-zero
                    // remainder, which is the GCD.
                    var array3 = new BigNumber[]
                    {
                        (BigNumber)0,
                        (BigNumber)0
                    };
                    var num = 0;
                    var num5 = l;
                    var num6 = u;
                    var num7 = new ModularReducer(l);
                    while (num6 != 0U)
                    {
                        // The coefficient update lags two iterations behind the quotients, so it
                        // starts only from the third pass.
                        if (num > 1)
                        {
                            var u2 = num7.Difference(array[0], array[1] * array2[0]);
                            array[0] = array[1];
                            array[1] = u2;
                        }
                        var array4 = DivideWithRemainder(num5, num6);
                        array2[0] = array2[1];
                        array2[1] = array4[0];
                        array3[0] = array3[1];
                        array3[1] = array4[1];
                        num5 = num6;
                        num6 = array4[1];
                        num++;
                    }
                    // A GCD other than 1 means no inverse exists. The check also fails when the
                    // loop ran fewer than two times, since element 0 still holds its seed 0, so
                    // the final step always has a quotient set. For 3 mod 7, used only to
                    // illustrate, the remainders are 1 then 0 and the last step combines 0 and
                    // 1·2, and −2 ≡ 5 with 3·5 ≡ 1 (mod 7).
                    if (array3[0] != 1U)
                    {
                        throw new ArithmeticException(Lookup.GetString(10488));
                    }
                    return num7.Difference(array[0], array[1] * array2[0]);
                }
            }
        }
        /// <summary>
        /// A value-type record for marshaling. Its two name fields are fixed inline buffers, so the
        /// layout size does not depend on string length.
        /// </summary>
        internal struct ConnectionInfo
        {
            public IntPtr _AdapterDescriptor;
            public FixedNameBuffer m_ConfigurationDescriptor;
            public FixedNameBuffer m_ProccesorDescriptor;
            public int m_ResolverDescriptor;
        }
        /// <summary>
        /// A COM-imported class. Instances are created through the class GUID, not a managed
        /// constructor.
        /// </summary>
        [Guid("cb8555cc-9128-11d1-ad9b-00c04fd8fdff")]
        [ComImport]
        internal class WbemLocator : LocatorBase
        {
            /// <summary>
            /// With PreserveSig the int result is the raw HRESULT, so failures come back as return
            /// codes that the caller must check instead of as exceptions.
            /// </summary>
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            public virtual extern int ConnectServer(string networkResource, string userName, string userPassword, string locale, int wbemConnectOption, string authority, IObjectEnumerator ctx, out IManagementServices wbemServices);
        }
        /// <summary>
        /// A plain managed interface with no COM attributes, exposing an indexer keyed by property
        /// name and a nested container of the same type.
        /// </summary>
        internal interface IPropertyContainer
        {
            IManagementProperty this[string p0] { get; }
            IPropertyContainer Properties { get; }
        }

        /// <summary>
        /// For IUnknown-based COM interfaces the method order here is the vtable order. Reordering,
        /// inserting or removing members would make calls land on the wrong native method.
        /// </summary>
        [Guid("7c857801-7381-11cf-884d-00aa004b2e24")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [ComImport]
        internal interface IEventSink
        {
            [PreserveSig]
            int IndicateObjects([In] int p0, [In] IManagementObject[] p1);

            [PreserveSig]
            int SetStatus([In] int p0, [In] int p1, [In][MarshalAs(UnmanagedType.BStr)] string p2, [In] IManagementObject p3);
        }

        /// <summary>
        /// Like the other COM interfaces, every method keeps its HRESULT through PreserveSig, and
        /// the declaration order must match the native vtable.
        /// </summary>
        [Guid("44aca674-e8fc-11d0-a07c-00c04fb68820")]
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IObjectEnumerator
        {
            [PreserveSig]
            int CloneEnumerator(out IObjectEnumerator p0);

            [PreserveSig]
            int GetSafeArray([In] uint p0, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out IntPtr p1);

            [PreserveSig]
            int Skip([In] uint p0);

            [PreserveSig]
            int GetName([In] uint p0, [MarshalAs(UnmanagedType.BStr)] out string p1, out object p2);

            [PreserveSig]
            int Reset2();

            [PreserveSig]
            int Put([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] uint p1, [In] object p2);

            [PreserveSig]
            int Get([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] uint p1, out object p2);

            [PreserveSig]
            int Delete([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] uint p1);

            [PreserveSig]
            int Flush();
        }

        [Guid("44aca675-e8fc-11d0-a07c-00c04fb68820")]
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IPropertyAccessor
        {
            [PreserveSig]
            int GetPropertyObject([In] int p0, out IManagementObject p1);

            [PreserveSig]
            int GetPropertyName([In] int p0, [Out][MarshalAs(UnmanagedType.BStr)] out string p1);

            [PreserveSig]
            int GetPropertyServices([In] int p0, out IManagementServices p1);

            [PreserveSig]
            int GetPropertyType([In] int p0, out int p1);
        }

        /// <summary>
        /// The largest imported interface. Its slots are bound purely by position, so any edit must
        /// keep the exact sequence and signatures.
        /// </summary>
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("dc12a681-737f-11cf-884d-00aa004b2e24")]
        [ComImport]
        internal interface IManagementObject
        {
            [PreserveSig]
            int GetQualifierQuery(out IObjectQuery p0);

            [PreserveSig]
            int GetNamedValue([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] int p1, out object p2, out int p3, out int p4);

            [PreserveSig]
            int SetNamedValue([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] int p1, [In] object p2, [In] int p3);

            [PreserveSig]
            int DeleteNamedValue([In][MarshalAs(UnmanagedType.LPWStr)] string p0);

            [PreserveSig]
            int GetQualifiers([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] int p1, [In] ref object p2, [Out][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out string[] p3);

            [PreserveSig]
            int BeginEnumeration([In] int p0);

            [PreserveSig]
            int NextProperty([In] int p0, [Out][MarshalAs(UnmanagedType.BStr)] string p1, out object p2, out int p3, out int p4);

            [PreserveSig]
            int EndEnumeration();

            [PreserveSig]
            int GetPropertyQuery([In][MarshalAs(UnmanagedType.LPWStr)] string p0, out IObjectQuery p1);

            [PreserveSig]
            int CloneObject(out IManagementObject p0);

            [PreserveSig]
            int GetPropertyNameAt([In] int p0, [Out][MarshalAs(UnmanagedType.BStr)] out string p1);

            [PreserveSig]
            int GetObjectAt([In] int p0, out IManagementObject p1);

            [PreserveSig]
            int GetInstanceAt([In] int p0, out IManagementObject p1);

            [PreserveSig]
            int SetObjectAt([In] int p0, [In] IManagementObject p1);

            [PreserveSig]
            int GetObjectText([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [Out][MarshalAs(UnmanagedType.BStr)] out string p1);

            [PreserveSig]
            int InheritsFrom([In][MarshalAs(UnmanagedType.LPWStr)] string p0);

            [PreserveSig]
            int GetObjectPair([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] int p1, out IManagementObject p2, out IManagementObject p3);

            [PreserveSig]
            int PutObjectPair([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] int p1, [In] IManagementObject p2, [In] IManagementObject p3);

            [PreserveSig]
            int RemoveNamedObject([In][MarshalAs(UnmanagedType.LPWStr)] string p0);

            [PreserveSig]
            int SetFlags([In] int p0);

            [PreserveSig]
            int GetObjectDetails([In] int p0, [Out][MarshalAs(UnmanagedType.BStr)] string p1, out IManagementObject p2, out IManagementObject p3);

            [PreserveSig]
            int GetLastError();

            [PreserveSig]
            int GetMethodQuery([In][MarshalAs(UnmanagedType.LPWStr)] string p0, out IObjectQuery p1);

            [PreserveSig]
            int GetMethodText([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [Out][MarshalAs(UnmanagedType.BStr)] out string p1);
        }

        /// <summary>
        /// Wraps a string that marshals as an inline character array instead of a pointer, so the
        /// struct holding it has a fixed size.
        /// </summary>
        internal struct FixedNameBuffer
        {
            /// <summary>
            /// ByValTStr with SizeConst 16 reserves 16 characters inline, and the terminating null
            /// takes one of them when marshaled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string _InstanceDescriptor;
        }

        /// <summary>
        /// Another IUnknown-based enumerator interface, where calls bind by vtable position. The
        /// restricted type-library flag marks it as hidden from type-library browsers.
        /// </summary>
        [Guid("027947e1-d731-11ce-a357-000000000001")]
        [ComImport]
        [TypeLibType(TypeLibTypeFlags.FRestricted)]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IEnumCursor
        {
            [PreserveSig]
            int Reset();

            [PreserveSig]
            int NextObjects([In] int p0, [In] uint p1, out IManagementObject p2, out uint p3);

            [PreserveSig]
            int SetSink([In] uint p0, [In] IEventSink p1);

            [PreserveSig]
            int CloneCursor(out IEnumCursor p0);

            [PreserveSig]
            int SkipObjects([In] int p0, [In] uint p1);
        }

        /// <summary>
        /// Unlike the interfaces above, this one has no ComImport, Guid or InterfaceType attribute,
        /// so its PreserveSig markings have effect only if it is used through COM interop.
        /// </summary>
        internal interface IObjectQuery
        {
            [PreserveSig]
            int SkipItems([In] int p0);

            [PreserveSig]
            int RemoveItem([In][MarshalAs(UnmanagedType.LPWStr)] string p0);

            [PreserveSig]
            int Restart();

            [PreserveSig]
            int GetItemValue([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] int p1, [Out] out object p2, [Out] out int p3);

            [PreserveSig]
            int GetItemArray([In] int p0, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out IntPtr p1);

            [PreserveSig]
            int NextItem([In] int p0, [Out][MarshalAs(UnmanagedType.BStr)] out string p1, out object p2, out int p3);

            [PreserveSig]
            int SetItemValue([In][MarshalAs(UnmanagedType.LPWStr)] string p0, [In] object p1, [In] int p2);
        }
    }
}
