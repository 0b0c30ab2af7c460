/*
 * Declares fixed-layout structs for marshaling native data and a set of arbitrary-precision
 * helpers for BigNumber values stored as arrays of 32-bit words, least significant word first. The
 * structs fix field order and inline buffer sizes so native memory can be read into them. The two
 * multiply-accumulate routines do schoolbook products over raw word arrays. Gcd and the modular
 * inverses run Euclid's algorithm and switch to 32-bit arithmetic once an operand fits in one
 * word. The shift routine moves words toward index zero with bit carries.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Advisors
{
    internal partial class AdvisorLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Sequential layout keeps the fields in declared order; reordering or resizing any of them
        /// changes the native offset of every field after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct NativeHandleBlock
        {
            public IntPtr _ConfigurationGetter;
            /// <summary>
            /// Both name fields are inline fixed-size buffers, so this struct has a constant size
            /// and can be embedded by value in AdapterInfoList.
            /// </summary>
            public FixedNameBuffer m_PageGetter;
            public FixedNameBuffer refGetter;
            public int _CollectionGetter;
        }

        /// <summary>
        /// Exposes policy values by name, and Properties returns a nested collection of the same
        /// shape.
        /// </summary>
        internal interface IPolicyCollection
        {
            PolicyValue this[string name] { get; }
            IPolicyCollection Properties { get; }
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct FixedNameBuffer
        {
            /// <summary>
            /// ByValTStr stores the text inline in a 16-character field, and the terminator takes
            /// one of those slots.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string m_ImporterGetter;
        }

        /// <summary>
        /// Several NativeHandleBlock values are embedded by value, so this struct's size and
        /// offsets also depend on that struct's layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct AdapterInfoList
        {
            public IntPtr m_ProducerPolicy;
            public int procPolicy;

            /// <summary>
            /// The inline text fields of 260 and 132 characters must match the native sizes
            /// exactly, or every later field is read at the wrong offset.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string mapGetter;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string m_IssuerGetter;

            public uint m_VisitorGetter;

            /// <summary>
            /// ByValArray makes this field occupy exactly 8 bytes inline rather than holding a
            /// pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] _ServiceGetter;

            public int _AdvisorGetter;
            public uint methodGetter;
            public uint proxyGetter;
            public IntPtr m_RegistryGetter;
            public NativeHandleBlock m_ErrorGetter;
            public NativeHandleBlock m_PrototypeGetter;
            public NativeHandleBlock m_PolicyGetter;
            /// <summary>
            /// By default a bool field marshals as a 4-byte Win32 BOOL, not one byte, which affects
            /// the offsets of the fields that follow.
            /// </summary>
            public bool m_GetterGetter;
            public NativeHandleBlock m_SetterGetter;
            public NativeHandleBlock authenticationGetter;
            public int m_DescriptorGetter;
            public int decoratorGetter;
        }

        /// <summary>
        /// Static delegate slots shared by every caller of the provider.
        /// </summary>
        private static class DelegateCache
        {
            public static IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinished;
            public static Func<object, bool> LicenseResultFilter;
        }

        internal partial class BigNumber
        {
            private sealed partial class BigNumberOps
            {
                /// <summary>
                /// Drops the low `bits` bits. Result word i takes input word i + wordShift shifted
                /// down, ORed with the low bits of the next higher word. For bits = 37, wordShift
                /// is 1 and bitShift is 5, so result[i] = (input[i+1] &gt;&gt; 5) | (input[i+2]
                /// &lt;&lt; 27).
                /// </summary>
                public static BigNumber ShiftLeft(BigNumber value, int bits)
                {
                    if (bits == 0)
                    {
                        // With no shift, this returns a new BigNumber built from value instead of
                        // value itself.
                        return new BigNumber(value);
                    }

                    int wordShift = bits >> 5;
                    int bitShift = bits & 31;
                    // Sizes the result one word above the count left after dropping wordShift
                    // words. wordShift must not exceed the word count, because the subtraction is
                    // unsigned.
                    BigNumber result = new BigNumber(BigNumber.UP9gHiQKqmM9xDmmBpU.Positive, value.m_QueueGetter - (uint)wordShift + 1u);
                    uint index = (uint)(result._ProccesorGetter.Length - 1);

                    if (bitShift != 0)
                    {
                        uint carry = 0U;
                        // The test runs before the decrement, so the body covers Length-2 down to
                        // 0. Walking from high to low lets each word's low bits become the carry
                        // for the word below.
                        while (index-- > 0U)
                        {
                            uint word = value._ProccesorGetter[index + wordShift];
                            result._ProccesorGetter[index] = (word >> bitShift) | carry;
                            carry = word << (32 - bitShift);
                        }
                    }
                    else
                    {
                        while (index-- > 0U)
                        {
                            result._ProccesorGetter[index] = value._ProccesorGetter[index + wordShift];
                        }
                    }

                    result.yQJyVmkJEu();
                    return result;
                }

                /// <summary>
                /// Multiplies from the low word up, keeping a 64-bit running value. For example,
                /// 0xFFFFFFFF * 2 = 0x1FFFFFFFE stores 0xFFFFFFFE and carries 1 into the next word.
                /// </summary>
                public static BigNumber MultiplyByScalar(BigNumber value, uint factor)
                {
                    BigNumber result = new BigNumber(BigNumber.UP9gHiQKqmM9xDmmBpU.Positive, value.m_QueueGetter + 1u);
                    uint index = 0U;
                    ulong carry = 0UL;
                    // The do-while reads word 0 even when the word count is zero, so value needs
                    // at least one allocated word.
                    do
                    {
                        carry += (ulong)value._ProccesorGetter[index] * factor;
                        result._ProccesorGetter[index] = (uint)carry;
                        carry >>= 32;
                    }
                    while (++index < value.m_QueueGetter);

                    // The final carry goes into the extra word reserved by the +1 size. An n-word
                    // number times one word never needs more than n+1 words.
                    result._ProccesorGetter[index] = (uint)carry;
                    result.yQJyVmkJEu();
                    return result;
                }

                /// <summary>
                /// Adds left times right into target in schoolbook fashion. Each left word's row of
                /// partial products starts one target word further along, matching that word's
                /// weight. Target needs room for leftLength + rightLength words from targetOffset.
                /// </summary>
                public static void MultiplyAddArrays(uint[] left, uint leftOffset, uint leftLength, uint[] right, uint rightOffset, uint rightLength, uint[] target, uint targetOffset)
                {
                    uint leftIndex = leftOffset;
                    uint leftEnd = leftIndex + leftLength;
                    uint rightStart = rightOffset;
                    uint rightEnd = rightStart + rightLength;
                    uint targetStart = targetOffset;
                    while (leftIndex < leftEnd)
                    {
                        // A zero left word adds nothing, so its row is skipped, but targetStart
                        // still advances below to keep later rows aligned.
                        if (left[(int)leftIndex] != 0)
                        {
                            ulong carry = 0UL;
                            uint targetIndex = targetStart;

                            for (uint rightIndex = rightStart; rightIndex < rightEnd; rightIndex++, targetIndex++)
                            {
                                // This cannot overflow 64 bits. (2^32-1)^2 plus two values below
                                // 2^32 is at most 2^64-1.
                                carry += (ulong)left[(int)leftIndex] * (ulong)right[(int)rightIndex] + target[(int)targetIndex];

                                target[(int)targetIndex] = (uint)carry;

                                carry >>= 32;
                            }

                            // The carry is stored, not added, because no earlier row of this call
                            // reached this slot. The slot is therefore expected to start at zero.
                            if (carry != 0)
                            {
                                target[(int)targetIndex] = (uint)carry;
                            }
                        }
                        leftIndex++;
                        targetStart++;
                    }
                }

                /// <summary>
                /// Works like MultiplyAddArrays but never writes at or past targetOffset +
                /// targetLength. Only the low targetLength words of the product are accumulated,
                /// and anything above that window is dropped.
                /// </summary>
                public static void MultiplyAddRange(uint[] left, int leftOffset, int leftLength, uint[] right, int rightOffset, int rightLength, uint[] target, int targetOffset, int targetLength)
                {
                    uint leftIndex = (uint)leftOffset;
                    uint leftEnd = leftIndex + (uint)leftLength;
                    uint rightStart = (uint)rightOffset;
                    uint rightEnd = rightStart + (uint)rightLength;
                    uint targetStart = (uint)targetOffset;
                    uint targetEnd = targetStart + (uint)targetLength;
                    while (leftIndex < leftEnd)
                    {
                        if (left[(int)leftIndex] != 0)
                        {
                            ulong carry = 0UL;
                            uint targetIndex = targetStart;
                            for (uint rightIndex = rightStart; rightIndex < rightEnd && targetIndex < targetEnd; rightIndex++, targetIndex++)
                            {
                                carry += (ulong)left[(int)leftIndex] * (ulong)right[(int)rightIndex] + target[(int)targetIndex];

                                target[(int)targetIndex] = (uint)carry;

                                carry >>= 32;
                            }

                            // A carry that would land past the window is discarded along with the
                            // rest of the higher words.
                            if (carry != 0 && targetIndex < targetEnd)
                            {
                                target[(int)targetIndex] = (uint)carry;
                            }
                        }
                        leftIndex++;
                        targetStart++;
                    }
                }

                /// <summary>
                /// Runs Euclid on full numbers until the remainder fits in one word, then finishes
                /// with binary GCD on 32-bit values.
                /// </summary>
                public static BigNumber Gcd(BigNumber first, BigNumber second)
                {
                    BigNumber remainder = first;
                    BigNumber divisor = second;
                    BigNumber result = divisor;

                    // Each round moves the old remainder into divisor and result. When the loop
                    // stops, result equals divisor, the last remainder before the current one.
                    while (remainder.m_QueueGetter > 1)
                    {
                        result = remainder;
                        remainder = divisor % remainder;
                        divisor = result;
                    }

                    // A zero remainder means result divided the previous value exactly, so it is
                    // the GCD. If first is zero and the loop never ran, second is returned.
                    if (remainder == 0u)
                    {
                        return result;
                    }

                    // Reduces divisor modulo the single remaining word so both operands fit in 32
                    // bits. gcd(a, b) equals gcd(a mod b, b).
                    uint smallB = remainder._ProccesorGetter[0];
                    uint smallA = divisor % smallB;
                    int commonShift;

                    // Strips shared factors of two and counts them so they can be restored at the
                    // end. For example, 6 and 12 become 3 and 6 with commonShift 1.
                    for (commonShift = 0; ((smallA | smallB) & 1) == 0; ++commonShift)
                    {
                        smallA >>= 1;
                        smallB >>= 1;
                    }

                    while (smallA != 0)
                    {
                        while ((smallA & 1) == 0)
                        {
                            smallA >>= 1;
                        }

                        while ((smallB & 1) == 0)
                        {
                            smallB >>= 1;
                        }

                        // Both values are odd here, so their difference is even and halving it
                        // loses no factor of the GCD. Continuing 3 and 6: smallB halves to 3, then
                        // smallA becomes 0, and the result is 3 << 1 = 6.
                        if (smallA >= smallB)
                        {
                            smallA = (smallA - smallB) >> 1;
                        }
                        else
                        {
                            smallB = (smallB - smallA) >> 1;
                        }
                    }

                    return (BigNumber)(smallB << commonShift);
                }

                /// <summary>
                /// Extended Euclid on 32-bit words with unsigned coefficients whose signs
                /// alternate. The answer is either coefficient or modulus minus
                /// previousCoefficient, depending on which side reaches 1. For value 3 and modulus
                /// 7, previousCoefficient becomes 2 and divisor 1, giving 7-2 = 5, and 3*5 = 15 ≡ 1
                /// mod 7.
                /// </summary>
                public static uint SmallModularInverse(BigNumber value, uint modulus)
                {
                    uint divisor = modulus;
                    uint remainder = value % modulus;
                    uint previousCoefficient = 0U;
                    uint coefficient = 1U;
                    while (remainder != 0U)
                    {
                        // For value 5 and modulus 7, one round leaves coefficient 3 and remainder
                        // 1, so 3 is returned, since 5*3 = 15 ≡ 1.
                        if (remainder == 1U)
                        {
                            return coefficient;
                        }
                        previousCoefficient += divisor / remainder * coefficient;
                        divisor %= remainder;
                        if (divisor == 0U)
                        {
                            // Reaching zero before 1 means the gcd exceeds 1. Zero signals that no
                            // inverse exists, since it is never a valid inverse for a modulus
                            // above 1.
                            return 0U;
                        }

                        if (divisor == 1U)
                        {
                            return modulus - previousCoefficient;
                        }

                        coefficient += remainder / divisor * previousCoefficient;
                        remainder %= divisor;
                    }

                    return 0U;
                }

                /// <summary>
                /// Extended Euclid over multi-word values, with coefficients combined through ring,
                /// which is built from modulus. The coefficient update uses the quotient from two
                /// rounds earlier. The last pending update is applied after the loop.
                /// </summary>
                public static BigNumber ModularInverse(BigNumber value, BigNumber modulus)
                {
                    // A single-word modulus takes the 32-bit path. That path reports a missing
                    // inverse as a zero BigNumber instead of throwing.
                    if (modulus.m_QueueGetter == 1)
                    {
                        return (BigNumber)SmallModularInverse(value, modulus._ProccesorGetter[0]);
                    }

                    BigNumber[] coefficients = new BigNumber[2] { (BigNumber)0U, (BigNumber)1U };
                    BigNumber[] quotients = new BigNumber[2];
                    BigNumber[] remainders = new BigNumber[2] { (BigNumber)0U, (BigNumber)0U };
                    int step = 0;

                    BigNumber dividend = modulus;
                    BigNumber.Kj4nL2QcXxYPfKsYSmQ ring = new BigNumber.Kj4nL2QcXxYPfKsYSmQ(modulus);
                    BigNumber divisor = value;
                    while (divisor != 0U)
                    {
                        BigNumber[] quotientAndRemainder;
                        if (step > 1)
                        {
                            BigNumber next = ring.ecDyJuoVQZ(coefficients[0], coefficients[1] * quotients[0]);
                            coefficients[0] = coefficients[1];
                            coefficients[1] = next;
                        }

                        // The first element is used as the quotient and the second as the
                        // remainder, which also becomes the next divisor.
                        quotientAndRemainder = umiyzkfAVL(dividend, divisor);
                        quotients[0] = quotients[1];
                        quotients[1] = quotientAndRemainder[0];
                        remainders[0] = remainders[1];
                        remainders[1] = quotientAndRemainder[1];
                        dividend = divisor;
                        divisor = quotientAndRemainder[1];
                        step++;
                    }

                    // After two or more rounds, remainders[0] is the last nonzero remainder, the
                    // gcd of value and modulus. Any gcd other than 1 throws. A zero value skips
                    // the loop and also throws.
                    if (remainders[0] != 1U)
                    {
                        throw new ArithmeticException(Resources2.StringLookup.KqT1ttjTA(11610));
                    }

                    return ring.ecDyJuoVQZ(coefficients[0], coefficients[1] * quotients[0]);
                }
            }
        }
    }
}
