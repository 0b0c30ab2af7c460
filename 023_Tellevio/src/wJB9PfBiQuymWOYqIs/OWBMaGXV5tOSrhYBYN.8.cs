/*
 * Arbitrary-precision helpers for CNR0Y5QGI1kSaCCmCNC values, which hold their magnitude as uint
 * words in queueTemplate, least significant first, with _ConnectionTemplate as the word count.
 * They cover right shift, multiplication by one word, row-by-row multiply-accumulate into raw
 * arrays, greatest common divisor and modular inverse. The shift and the one-word multiply call
 * yQJyVmkJEu on the new result before returning it. The multi-word modular inverse relies on
 * umiyzkfAVL for division and on a Kj4nL2QcXxYPfKsYSmQ reducer built from the modulus. The file
 * also declares fixed-layout structs for native marshaling and a string-keyed lookup interface.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace wJB9PfBiQuymWOYqIs;

internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
{
    internal partial class CNR0Y5QGI1kSaCCmCNC
    {
        private sealed partial class zuKt0HQpMcavxWh1VT3
        {
            /// <summary>
            /// Shifts value right by shift bits, split into whole words (shift &gt;&gt; 5) and
            /// leftover bits (shift &amp; 31). For shift 37 one word is dropped and the bit shift
            /// is 5, so result word i takes value word i + 1 shifted right 5, with the low 5 bits
            /// of word i + 2 moved into its top.
            /// </summary>
            public static CNR0Y5QGI1kSaCCmCNC GCU1QwCgDj(CNR0Y5QGI1kSaCCmCNC value, int shift)
            {
                if (shift == 0)
                {
                    // A zero count returns a new instance constructed from value, not value
                    // itself.
                    return new CNR0Y5QGI1kSaCCmCNC(value);
                }
                int wordShift = shift >> 5;
                shift &= 31;
                CNR0Y5QGI1kSaCCmCNC result = new CNR0Y5QGI1kSaCCmCNC(OWBMaGXV5tOSrhYBYN.CNR0Y5QGI1kSaCCmCNC.UP9gHiQKqmM9xDmmBpU.FvJN6k1OEz9Qkp3vr6S, value._ConnectionTemplate - (uint)wordShift + 1u);

                // Starting at Length - 1 and post-decrementing, each loop fills indices Length - 2
                // down to 0. It runs from high words to low so that each word's shifted-out low
                // bits carry into the next lower word.
                uint index = (uint)(result.queueTemplate.Length - 1);
                // Whole-word shifts take the copy branch because C# masks a uint shift count to
                // five bits. Without it, word << (32 - 0) would equal word instead of 0.
                if (shift != 0)
                {
                    uint carry = 0u;
                    while (index-- > 0u)
                    {
                        uint word = value.queueTemplate[index + wordShift];
                        result.queueTemplate[(int)index] = (word >> shift | carry);
                        carry = (word << 32 - shift);
                    }
                }
                else
                {
                    while (index-- > 0u)
                    {
                        result.queueTemplate[(int)index] = value.queueTemplate[index + wordShift];
                    }
                }

                result.yQJyVmkJEu();
                return result;
            }


            /// <summary>
            /// Multiplies value by one word with schoolbook carrying in a 64-bit accumulator, and
            /// the result gets one extra word for the final carry. Example: a low word 0xFFFFFFFF
            /// times 2 gives 0x1FFFFFFFE, so 0xFFFFFFFE is stored and 1 carries into the next word.
            /// </summary>
            public static CNR0Y5QGI1kSaCCmCNC f3u1GB9lIK(CNR0Y5QGI1kSaCCmCNC value, uint multiplier)
            {
                CNR0Y5QGI1kSaCCmCNC result = new CNR0Y5QGI1kSaCCmCNC(OWBMaGXV5tOSrhYBYN.CNR0Y5QGI1kSaCCmCNC.UP9gHiQKqmM9xDmmBpU.FvJN6k1OEz9Qkp3vr6S, value._ConnectionTemplate + 1u);
                ulong carry = 0uL;
                uint index = 0u;
                uint next;
                do
                {
                    carry += (ulong)value.queueTemplate[index] * (ulong)multiplier;
                    result.queueTemplate[index] = (uint)carry;
                    carry >>= 32;
                    next = index + 1u;
                    index = next;
                }
                while (next < value._ConnectionTemplate);
                // After the loop index equals the word count, so the leftover carry lands in the
                // extra top word.
                result.queueTemplate[index] = (uint)carry;
                result.yQJyVmkJEu();
                return result;
            }

            /// <summary>
            /// Adds the product of the left and right word ranges into result starting at
            /// resultStart, one row per left word, each row offset one word higher. result needs
            /// leftLength + rightLength words from resultStart. Zero left words are skipped because
            /// their row would add nothing.
            /// </summary>
            public static void qTx19AjbIs(uint[] left, uint leftStart, uint leftLength, uint[] right, uint rightStart, uint rightLength, uint[] result, uint resultStart)
            {
                uint leftIndex = leftStart;
                uint leftEnd = leftIndex + leftLength;
                uint rightBegin = rightStart;
                uint rightEnd = rightBegin + rightLength;
                uint resultBase = resultStart;
                while (leftIndex < leftEnd)
                {
                    if (left[leftIndex] != 0u)
                    {
                        ulong carry = 0uL;
                        uint resultIndex = resultBase;
                        for (uint rightIndex = rightBegin; rightIndex < rightEnd; rightIndex++)
                        {
                            // A word times a word, plus a word addend, plus a carry below 2^32,
                            // totals at most 2^64 - 1, so the ulong accumulator cannot overflow.
                            carry += (ulong)left[leftIndex] * (ulong)right[rightIndex] + result[resultIndex];
                            result[resultIndex] = (uint)carry;
                            carry >>= 32;
                            resultIndex++;
                        }
                        if (carry != 0uL)
                        {
                            // The row's final carry is assigned, not added, at resultBase +
                            // rightLength, one slot above where the previous row wrote its own
                            // final carry.
                            result[resultIndex] = (uint)carry;
                        }
                    }
                    leftIndex++;
                    resultBase++;
                }
            }

            /// <summary>
            /// Same multiply-accumulate as qTx19AjbIs, but bounded to resultLength words: partial
            /// products and carries at or beyond resultEnd are dropped. On a zeroed result it
            /// therefore leaves only the low resultLength words of the product.
            /// </summary>
            public static void dyD1ar42YY(uint[] left, int leftStart, int leftLength, uint[] right, int rightStart, int rightLength, uint[] result, int resultStart, int resultLength)
            {
                uint leftIndex = (uint)leftStart;
                uint leftEnd = leftIndex + (uint)leftLength;
                uint rightBegin = (uint)rightStart;
                uint rightEnd = rightBegin + (uint)rightLength;
                uint resultBase = (uint)resultStart;
                uint resultEnd = resultBase + (uint)resultLength;
                while (leftIndex < leftEnd)
                {
                    if (left[leftIndex] != 0u)
                    {
                        ulong carry = 0uL;
                        uint resultIndex = resultBase;
                        for (uint rightIndex = rightBegin; rightIndex < rightEnd && resultIndex < resultEnd; rightIndex++, resultIndex++)
                        {
                            carry += (ulong)left[leftIndex] * (ulong)right[rightIndex] + result[resultIndex];
                            result[resultIndex] = (uint)carry;
                            carry >>= 32;
                        }
                        if (carry != 0uL && resultIndex < resultEnd)
                        {
                            result[resultIndex] = (uint)carry;
                        }
                    }
                    leftIndex++;
                    resultBase++;
                }
            }

            /// <summary>
            /// Computes the greatest common divisor. The remainder loop runs while smaller has more
            /// than one word, swapping roles at each step. Because the first step computes second %
            /// first, the operands can be passed in either order.
            /// </summary>
            public static CNR0Y5QGI1kSaCCmCNC kTP1wIAtum(CNR0Y5QGI1kSaCCmCNC first, CNR0Y5QGI1kSaCCmCNC second)
            {
                CNR0Y5QGI1kSaCCmCNC smaller = first;
                CNR0Y5QGI1kSaCCmCNC larger = second;
                CNR0Y5QGI1kSaCCmCNC previous = larger;
                while (smaller._ConnectionTemplate > 1u)
                {
                    previous = smaller;
                    smaller = larger % smaller;
                    larger = previous;
                }
                // If smaller reached zero, previous holds the last nonzero divisor, which is the
                // GCD. If the loop never ran, previous is second, matching gcd(0, second) =
                // second.
                if (smaller == 0u)
                {
                    return previous;
                }
                // Stein's algorithm.
                uint u = smaller.queueTemplate[0];
                // Reducing larger modulo the one-word smaller brings both operands down to uint
                // without changing the GCD.
                uint v = larger % u;
                int shift = 0;
                // Strips common factors of two, counted in shift and restored at the end. Example:
                // u 12 and v 18 % 12 = 6 become 6 and 3 with shift 1. The loop then reaches u 3
                // and v 0, and the result is 3 << 1 = 6.
                while (((v | u) & 1u) == 0u)
                {
                    v >>= 1;
                    u >>= 1;
                    shift++;
                }
                while (v != 0u)
                {
                    while ((v & 1u) == 0u)
                    {
                        v >>= 1;
                    }
                    while ((u & 1u) == 0u)
                    {
                        u >>= 1;
                    }
                    if (v >= u)
                    {
                        // The difference of two odd numbers is even, so halving it at once loses
                        // no factor of the GCD.
                        v = v - u >> 1;
                    }
                    else
                    {
                        u = u - v >> 1;
                    }
                }
                return (CNR0Y5QGI1kSaCCmCNC)(u << shift);
            }

            /// <summary>
            /// Inverse of value modulo a one-word modulus by the extended Euclidean algorithm, with
            /// unsigned coefficients and the subtraction from modulus done only when remainderA
            /// reaches 1. Returns 0 when value % modulus is 0 or a remainder hits 0 before 1.
            /// Example: for value 3 and modulus 7, coefficientA becomes 7 / 3 * 1 = 2 and
            /// remainderA becomes 1, so it returns 7 - 2 = 5, and 3 * 5 = 15 ≡ 1 mod 7.
            /// </summary>
            public static uint RZt1Hp5iOx(CNR0Y5QGI1kSaCCmCNC value, uint modulus)
            {
                uint remainderA = modulus;
                uint remainderB = value % modulus;
                uint coefficientA = 0u;
                uint coefficientB = 1u;
                while (remainderB != 0u)
                {
                    if (remainderB == 1u)
                    {
                        return coefficientB;
                    }
                    coefficientA += remainderA / remainderB * coefficientB;
                    remainderA %= remainderB;
                    if (remainderA == 0u)
                    {
                        break;
                    }
                    if (remainderA == 1u)
                    {
                        return modulus - coefficientA;
                    }
                    coefficientB += remainderB / remainderA * coefficientA;
                    remainderB %= remainderA;
                }
                return 0u;
            }

            /// <summary>
            /// A one-word modulus goes to RZt1Hp5iOx, whose 0 for a missing inverse is returned as
            /// a value. Otherwise it runs extended Euclid with dividend and divisor starting as
            /// modulus and value, keeping two-slot histories of quotients and remainders.
            /// </summary>
            public static CNR0Y5QGI1kSaCCmCNC ijb1Vtgn1H(CNR0Y5QGI1kSaCCmCNC value, CNR0Y5QGI1kSaCCmCNC modulus)
            {
                if (modulus._ConnectionTemplate == 1u)
                {
                    return (CNR0Y5QGI1kSaCCmCNC)RZt1Hp5iOx(value, modulus.queueTemplate[0]);
                }
                CNR0Y5QGI1kSaCCmCNC[] coefficients = new CNR0Y5QGI1kSaCCmCNC[]
                {
                (CNR0Y5QGI1kSaCCmCNC)0,
                (CNR0Y5QGI1kSaCCmCNC)1
                };
                CNR0Y5QGI1kSaCCmCNC[] quotients = new CNR0Y5QGI1kSaCCmCNC[2];
                CNR0Y5QGI1kSaCCmCNC[] remainders = new CNR0Y5QGI1kSaCCmCNC[]
                {
                (CNR0Y5QGI1kSaCCmCNC)0,
                (CNR0Y5QGI1kSaCCmCNC)0
                };
                int step = 0;
                CNR0Y5QGI1kSaCCmCNC dividend = modulus;
                CNR0Y5QGI1kSaCCmCNC divisor = value;
                CNR0Y5QGI1kSaCCmCNC.Kj4nL2QcXxYPfKsYSmQ reducer = new CNR0Y5QGI1kSaCCmCNC.Kj4nL2QcXxYPfKsYSmQ(modulus);
                while (divisor != 0u)
                {
                    // Coefficient updates lag the divisions. From the third pass on,
                    // coefficients[0] and coefficients[1] times the quotient from two divisions
                    // back are combined through reducer.ecDyJuoVQZ.
                    if (step > 1)
                    {
                        CNR0Y5QGI1kSaCCmCNC next = reducer.ecDyJuoVQZ(coefficients[0], coefficients[1] * quotients[0]);
                        coefficients[0] = coefficients[1];
                        coefficients[1] = next;
                    }

                    // division[0] is kept as the quotient and division[1] becomes the next
                    // divisor, so the loop ends once a division leaves no remainder.
                    CNR0Y5QGI1kSaCCmCNC[] division = umiyzkfAVL(dividend, divisor);
                    quotients[0] = quotients[1];
                    quotients[1] = division[0];
                    remainders[0] = remainders[1];
                    remainders[1] = division[1];
                    dividend = divisor;
                    divisor = division[1];
                    step++;
                }
                // check there is a inverse
                if (remainders[0] != 1u)
                {
                    throw new ArithmeticException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11566));
                }
                // One last combination applies the quotient from two divisions back, which the
                // loop did not consume.
                return reducer.ecDyJuoVQZ(coefficients[0], coefficients[1] * quotients[0]);
            }

            public zuKt0HQpMcavxWh1VT3()
            {
                XrqtK1aQWex0cK0yTR.OrqUwcAdIg();
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
            }
        }
    }

    /// <summary>
    /// Holds two static delegate fields, typed as a license-check event handler and a predicate
    /// over object.
    /// </summary>
    private static class CjymxDQ9phwCklfmGkj
    {
        public static IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler ga;

        public static Func<object, bool> gb;
    }

    /// <summary>
    /// Field order is the native layout, since structs default to sequential layout: a pointer, two
    /// inline 16-character string blocks, then an int.
    /// </summary>
    internal struct GDdworzJhsjWcVUlGF
    {
        public IntPtr paramTemplate;

        public MkG2siQUy36DM2DUaUH m_CallbackTemplate;

        public MkG2siQUy36DM2DUaUH m_AdapterTemplate;

        public int m_ConsumerTemplate;
    }

    internal struct MkG2siQUy36DM2DUaUH
    {
        /// <summary>
        /// ByValTStr stores the string inline in a 16-character buffer that keeps room for a
        /// terminating null, so at most 15 characters survive marshaling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string initializerTemplate;
    }

    /// <summary>
    /// Native-layout record whose field order and SizeConst values fix every offset, so reordering
    /// or resizing a field shifts all later ones. It embeds five GDdworzJhsjWcVUlGF records inline.
    /// </summary>
    internal struct aPKBUPo4WxLYDJ4XCc
    {
        public IntPtr _RefTemplate;

        public int productTemplate;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string m_DispatcherTemplate;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
        public string recordTemplate;

        public uint _MerchantTemplate;

        /// <summary>
        /// Marshaled inline as exactly 8 bytes, not as a pointer to an array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] m_DatabaseTemplate;

        public int _AdvisorTemplate;

        public uint systemTemplate;

        public uint m_ParameterTemplate;

        public IntPtr baseTemplate;

        public GDdworzJhsjWcVUlGF pageTemplate;

        public GDdworzJhsjWcVUlGF creatorTemplate;

        public GDdworzJhsjWcVUlGF _TestsTemplate;

        /// <summary>
        /// A bool field marshals by default as a 4-byte value, and the offsets of the fields after
        /// it depend on that.
        /// </summary>
        public bool m_ProcessTemplate;

        public GDdworzJhsjWcVUlGF annotationTemplate;

        public GDdworzJhsjWcVUlGF contextTemplate;

        public int repositoryTemplate;

        public int m_ParamsTemplate;
    }

    /// <summary>
    /// String-keyed lookup returning mSx4Vtu6Xu9OT41rGY values; Properties returns the same
    /// interface type, so lookups can nest.
    /// </summary>
    internal interface pUjarH3628ucsRw6N3
    {
        mSx4Vtu6Xu9OT41rGY this[string name] { get; }

        pUjarH3628ucsRw6N3 Properties { get; }
    }
}
