using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace App.Network
{
    internal partial class MessagingLicense : LicenseProvider
    {
        internal partial class SerializedPrototype
        {
            private sealed partial class BigNumberMath
            {
                /// <summary>
                /// Adds left × right into result, with the product starting at resultOffset; the
                /// window length is resultLength. Each left word moves the starting result word up
                /// by one, as in long multiplication. Words that would fall past resultEnd are
                /// dropped, so the caller's resultLength caps the product. Offsets and lengths are
                /// cast to uint, so a negative value wraps around instead of failing fast.
                /// </summary>
                public static void MultiplyAccumulate(uint[] left, int leftOffset, int leftLength, uint[] right, int rightOffset, int rightLength, uint[] result, int resultOffset, int resultLength)
                {
                    var leftIndex = (uint)leftOffset;
                    var leftEnd = leftIndex + (uint)leftLength;
                    var rightStart = (uint)rightOffset;
                    var rightEnd = rightStart + (uint)rightLength;
                    var resultStart = (uint)resultOffset;
                    var resultEnd = resultStart + (uint)resultLength;
                    while (leftIndex < leftEnd)
                    {
                        // A zero left word adds nothing. It is skipped, but resultStart still
                        // advances at the bottom of the loop.
                        if (left[leftIndex] != 0u)
                        {
                            ulong carry = 0UL;
                            var resultIndex = resultStart;
                            for (var rightIndex = rightStart; rightIndex < rightEnd && resultIndex < resultEnd; rightIndex++, resultIndex++)
                            {
                                // This cannot overflow. (2^32−1)·(2^32−1) plus two more values of
                                // at most 2^32−1 is exactly 2^64−1.
                                carry += (ulong)left[leftIndex] * right[rightIndex] + result[resultIndex];
                                result[resultIndex] = (uint)carry;
                                carry >>= 32;
                            }
                            // The last carry goes into the word just past this row, but only when
                            // that word is still inside the result window.
                            if (carry != 0 && resultIndex < resultEnd)
                                result[resultIndex] = (uint)carry;
                        }

                        leftIndex++;
                        resultStart++;
                    }
                }

                /// <summary>
                /// Uses multi-word Euclid while current's _AdapterAdapter exceeds 1, then finishes
                /// with a 32-bit binary gcd on _TemplateAdapter[0]. If left is already zero, the
                /// loop is skipped and right is returned.
                /// </summary>
                public static SerializedPrototype Gcd(SerializedPrototype left, SerializedPrototype right)
                {
                    var current = left;
                    var other = right;
                    var last = other;
                    while (current._AdapterAdapter > 1u)
                    {
                        last = current;
                        current = other % current;
                        other = last;
                    }
                    // Reaching zero means the previous remainder, now held in last, divided evenly
                    // and is the gcd.
                    if (current == 0u)
                        return last;

                    var small = current._TemplateAdapter[0];
                    var rest = other % small;
                    var shift = 0;
                    // Strips the powers of two shared by both values; they are added back by the
                    // final shift. For example, rest 12 and small 18 become 6 and 9, with shift 1.
                    while (((rest | small) & 1u) == 0)
                    {
                        rest >>= 1;
                        small >>= 1;
                        shift++;
                    }

                    while (rest != 0)
                    {
                        while ((rest & 1u) == 0)
                            rest >>= 1;
                        while ((small & 1u) == 0)
                            small >>= 1;
                        // Both values are odd here, so their difference is even and the shift only
                        // drops a zero bit. Continuing the example: 6→3, small becomes (9−3)>>1 =
                        // 3, then rest becomes 0, so the result is 3<<1 = 6.
                        if (rest >= small)
                            rest = (rest - small) >> 1;
                        else
                            small = (small - rest) >> 1;
                    }
                    return (SerializedPrototype)(small << shift);
                }

                /// <summary>
                /// Extended Euclid over uint. Only coefficient magnitudes are kept, and their signs
                /// alternate between the two slots. This is why a hit on first returns modulus −
                /// firstCoefficient, while a hit on second returns secondCoefficient directly. It
                /// returns 0 when no inverse exists, including when value % modulus is 0. Example:
                /// value 3, modulus 7 gives first 7→1 with firstCoefficient 2, so it returns 7−2 =
                /// 5, and 3·5 = 15 ≡ 1.
                /// </summary>
                public static uint ModularInverseSmall(SerializedPrototype value, uint modulus)
                {
                    var first = modulus;
                    var second = value % modulus;
                    uint firstCoefficient = 0;
                    uint secondCoefficient = 1;
                    while (second != 0)
                    {
                        if (second == 1u)
                            return secondCoefficient;
                        firstCoefficient += (first / second * secondCoefficient);
                        first = first % second;
                        // first became 0 without passing through 1, so the gcd is above 1 and
                        // there is no inverse.
                        if (first == 0)
                            break;
                        if (first == 1u)
                            return modulus - firstCoefficient;
                        secondCoefficient += (second / first * firstCoefficient);
                        second = second % first;
                    }
                    return 0;
                }

                /// <summary>
                /// Extended Euclid keeping only the last two quotients, coefficients and
                /// remainders. A single-word modulus goes to the uint path instead.
                /// </summary>
                public static SerializedPrototype ModularInverse(SerializedPrototype value, SerializedPrototype modulus)
                {
                    if (modulus._AdapterAdapter == 1u)
                        return (SerializedPrototype)ModularInverseSmall(value, modulus._TemplateAdapter[0]);

                    var coefficients = new[] { (SerializedPrototype)0, (SerializedPrototype)1 };
                    var quotients = new SerializedPrototype[2];
                    var remainders = new[] { (SerializedPrototype)0, (SerializedPrototype)0 };
                    var step = 0;
                    var dividend = modulus;
                    var divisor = value;
                    var reducer = new ModularReducer(modulus);
                    while (divisor != 0u)
                    {
                        // The coefficient update uses quotients[0], the quotient from two
                        // divisions back. This is why updates start only at step 2 and why one
                        // final update follows the loop.
                        if (step > 1)
                        {
                            // Coefficients are combined through the reducer built on modulus, not
                            // with plain subtraction.
                            var next = reducer.Subtract(coefficients[0], coefficients[1] * quotients[0]);
                            coefficients[0] = coefficients[1];
                            coefficients[1] = next;
                        }
                        var division = DivRem(dividend, divisor);
                        quotients[0] = quotients[1];
                        quotients[1] = division[0];
                        remainders[0] = remainders[1];
                        remainders[1] = division[1];
                        dividend = divisor;
                        divisor = division[1];
                        step++;
                    }
                    // When divisor reaches 0, remainders[1] is 0 and remainders[0] holds the last
                    // nonzero remainder, which is the gcd. Anything other than 1 means value has
                    // no inverse. A value ≡ 0 never enters the loop and also ends here.
                    if (remainders[0] != 1u)
                        throw new ArithmeticException(StringResources.StringTable.GetString(10488));
                    // Worked case, value 3, modulus 7. The divisions are 7 = 2·3 + 1 and 3 = 3·1 +
                    // 0. So quotients[0] is 2, coefficients are {0, 1}, and 0 − 1·2 = −2 ≡ 5 (mod
                    // 7).
                    return reducer.Subtract(coefficients[0], coefficients[1] * quotients[0]);
                }
            }
        }

        /// <summary>
        /// Passed to native code. Fields are marshalled in declaration order, so reordering them
        /// changes the native layout.
        /// </summary>
        internal struct ValueBlock
        {
            public IntPtr _RolePrototype;
            public FixedNameBuffer advisorPrototype;
            public FixedNameBuffer m_RegPrototype;
            public int m_CandidatePrototype;
        }

        [ComImport, Guid("cb8555cc-9128-11d1-ad9b-00c04fd8fdff")]
        internal class ServerLocator : ComLocatorBase
        {
            /// <summary>
            /// PreserveSig makes the HRESULT come back as the return value instead of an exception.
            /// Callers must check it before using wbemServices.
            /// </summary>
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            public virtual extern int ConnectServer(
                string networkResource,
                string userName,
                string userPassword,
                string locale,
                int wbemConnectOption,
                string authority,
                IPropertyEnumerator ctx,
                out IServiceHandle wbemServices);
        }

        /// <summary>
        /// ByValTStr with SizeConst 16 is an inline buffer of 16 characters including the
        /// terminator. Longer strings are cut to 15 characters when marshalled.
        /// </summary>
        internal struct FixedNameBuffer
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string _GetterPrototype;
        }

        internal interface IPropertyBag
        {
            PropertyValue this[string name]
            {
                get;
            }

            IPropertyBag Properties
            {
                get;
            }
        }

        /// <summary>
        /// COM calls these methods by vtable slot in declaration order. Adding, removing or
        /// reordering members breaks every call after the change, whatever the names are.
        /// </summary>
        [Guid("7c857801-7381-11cf-884d-00aa004b2e24")]
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IChunkWriter
        {
            /// <summary>
            /// Every method here returns its HRESULT instead of throwing, so failures are silent
            /// unless the result is checked.
            /// </summary>
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetObjects([In] int objectCount, [In] IManagedObject[] objects);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int PutObject(
                [In] int flags,
                [In] int result,
                [In] [MarshalAs(UnmanagedType.BStr)] string parameter,
                [In] IManagedObject statusObject);
        }

        /// <summary>
        /// Vtable order matters here as well. The member names do not have to match the native
        /// ones, but the position and parameter shapes do.
        /// </summary>
        [Guid("44aca674-e8fc-11d0-a07c-00c04fb68820")]
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IPropertyEnumerator
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Clone([Out] out IPropertyEnumerator copy);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Next(
                [In] uint flags,
                [Out][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out IntPtr names);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Skip([In] uint flags);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetNameValue(
                [In] uint flags,
                [Out][MarshalAs(UnmanagedType.BStr)] out string name,
                [Out][MarshalAs(UnmanagedType.Struct)] out object value);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Reset2();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Put(
                [In][MarshalAs(UnmanagedType.LPWStr)] string name,
                [In] uint flags,
                [In] object value);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Get(
                [In][MarshalAs(UnmanagedType.LPWStr)] string name,
                [In] uint flags,
                [Out][MarshalAs(UnmanagedType.Struct)] out object value);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Delete(
                [In][MarshalAs(UnmanagedType.LPWStr)] string name,
                [In] uint flags);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Refresh();
        }

        [Guid("44aca675-e8fc-11d0-a07c-00c04fb68820")]
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IIndexedQualifiers
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetObjectAt(
                [In] int timeout,
                [Out] out IManagedObject result);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetNameAt(
                [In] int timeout,
                [Out][MarshalAs(UnmanagedType.BStr)] out string result);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetServiceAt(
                [In] int timeout,
                [Out] out IServiceHandle services);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetTypeAt([In] int timeout, [Out] out int status);
        }

        /// <summary>
        /// Members map to native slots by position. The same-named Skip and GetObjectAt on other
        /// interfaces are unrelated slots.
        /// </summary>
        [Guid("dc12a681-737f-11cf-884d-00aa004b2e24")]
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IManagedObject
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetQualifierSet([Out] out IObjectLookup qualifiers);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetProperty(
                [In][MarshalAs(UnmanagedType.LPWStr)] string name,
                [In] int flags,
                [Out][MarshalAs(UnmanagedType.Struct)] out object value,
                [Out] out int type,
                [Out] out int flavor);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int PutProperty(
                [In][MarshalAs(UnmanagedType.LPWStr)] string name,
                [In] int flags,
                [In][MarshalAs(UnmanagedType.Struct)] object value,
                [In] int type);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int DeleteProperty([In][MarshalAs(UnmanagedType.LPWStr)] string name);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetNames(
                [In][MarshalAs(UnmanagedType.LPWStr)] string qualifierName,
                [In] int flags,
                [In][MarshalAs(UnmanagedType.Struct)] ref object qualifierValue,
                [Out][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out string[] names);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Skip([In] int flags);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int NextProperty(
                [In] int flags,
                [Out][MarshalAs(UnmanagedType.BStr)] string name,
                [Out][MarshalAs(UnmanagedType.Struct)] out object value,
                [Out] out int type,
                [Out] out int flavor);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Reset3();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int OpenNamespace(
                [In][MarshalAs(UnmanagedType.LPWStr)] string name,
                [Out] out IObjectLookup qualifiers);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Clone([Out] out IManagedObject copy);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetNameByIndex(
                [In] int flags,
                [Out][MarshalAs(UnmanagedType.BStr)] out string text);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetObjectAt(
                [In] int flags,
                [Out] out IManagedObject derived);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int SpawnInstance(
                [In] int flags,
                [Out] out IManagedObject instance);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int PutObjectAt(
                [In] int flags,
                [In] IManagedObject other);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetKeyName(
                [In][MarshalAs(UnmanagedType.LPWStr)] string name,
                [MarshalAs(UnmanagedType.BStr), Out] out string className);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int InheritsFrom([In][MarshalAs(UnmanagedType.LPWStr)] string ancestor);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int CreateInstance(
                [In][MarshalAs(UnmanagedType.LPWStr)] string name,
                [In] int flags,
                [Out] out IManagedObject inSignature,
                [Out] out IManagedObject outSignature);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int PutInstance(
                [In][MarshalAs(UnmanagedType.LPWStr)] string name,
                [In] int flags,
                [In] IManagedObject inSignature,
                [In] IManagedObject outSignature);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int DeleteClass([In][MarshalAs(UnmanagedType.LPWStr)] string name);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Cancel([In] int flags);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetQualifiers(
                [In] int flags,
                [Out][MarshalAs(UnmanagedType.BStr)] string name,
                [Out] out IManagedObject inSignature,
                [Out] out IManagedObject outSignature);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Commit();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int OpenClass(
                [In][MarshalAs(UnmanagedType.LPWStr)] string name,
                [Out] out IObjectLookup qualifiers);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetPathName(
                [In][MarshalAs(UnmanagedType.LPWStr)] string methodName,
                [MarshalAs(UnmanagedType.BStr), Out] out string className);
        }

        /// <summary>
        /// FRestricted only hides the interface from type-library browsers and has no effect on the
        /// calls.
        /// </summary>
        [Guid("027947e1-d731-11ce-a357-000000000001")]
        [TypeLibType(TypeLibTypeFlags.FRestricted)]
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IObjectEnumerator
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Reset();

            /// <summary>
            /// Only a single object can be received through the out parameter. returned reports how
            /// many were actually delivered before the timeout.
            /// </summary>
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int NextObjects(
                [In] int timeout,
                [In] uint count,
                [Out] out IManagedObject objects,
                [Out] out uint returned);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int SetSink(
                [In] uint count,
                [In] IChunkWriter sink);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Clone([Out] out IObjectEnumerator copy);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Skip(
                [In] int timeout,
                [In] uint count);
        }

        internal interface IObjectLookup
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Skip([In] int flags);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int DeleteClass([In][MarshalAs(UnmanagedType.LPWStr)] string name);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Reset5();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetProperty(
                [In][MarshalAs(UnmanagedType.LPWStr)] string name,
                [In] int flags,
                [Out][MarshalAs(UnmanagedType.Struct)] out object value,
                [Out] out int flavor);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int Next(
                [In] int flags,
                [Out][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out IntPtr names);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int GetNameValue(
                [In] int flags,
                [Out][MarshalAs(UnmanagedType.BStr)] out string name,
                [Out][MarshalAs(UnmanagedType.Struct)] out object value,
                [Out] out int flavor);
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [PreserveSig]
            int PutProperty(
                [In][MarshalAs(UnmanagedType.LPWStr)] string name,
                [In][MarshalAs(UnmanagedType.Struct)] object value,
                [In] int flavor);
        }
    }
}
