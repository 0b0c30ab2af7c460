/*
 * Arbitrary-precision helpers for BigNumber values kept as arrays of 32-bit words (systemQueue)
 * with a used-word count (orderQueue); index 0 is the least significant word, since carries move
 * upward from it. The multiplication routines push a 64-bit carry word by word. The greatest
 * common divisor uses the % operator until one word is left, then finishes with a binary method on
 * plain 32-bit integers. The modular inverse runs the extended Euclidean algorithm and hands
 * single-word moduli to ModInverseWord.
 */
using System;
using Licensing;

namespace Licensing2
{
    internal partial class LicenseKeyProvider
    {
        internal partial class BigNumber
        {
            private sealed partial class BigNumberMath
            {
                public static BigNumber MultiplyByWord(BigNumber value, UInt32 factor)
                {
                    // One extra word holds the final carry, because a word times a word can spill
                    // into one more word.
                    BigNumber result = new BigNumber(BigNumber.UP9gHiQKqmM9xDmmBpU.Value, value.orderQueue + 1);

                    UInt32 index = 0;
                    UInt64 carry = 0;
                    // A do-while runs at least once, so word 0 is processed even when orderQueue
                    // is 0. Example: the single word 0xFFFFFFFF times 2 gives carry 0x1FFFFFFFE,
                    // word 0 becomes 0xFFFFFFFE, and 1 carries up.
                    do
                    {
                        carry += (UInt64)value.systemQueue[(Int32)index] * factor;
                        result.systemQueue[index] = (UInt32)carry;
                        carry >>= 32;
                    }
                    while (++index < value.orderQueue);

                    // The leftover carry is stored in the top word, which may be zero; the result
                    // is then passed through yQJyVmkJEu before it is returned.
                    result.systemQueue[index] = (UInt32)carry;

                    result.yQJyVmkJEu();
                    return result;
                }

                /// <summary>
                /// Schoolbook multiplication that adds x times y into target. The row for x[i]
                /// starts at targetOffset plus (i - xOffset), so each row sits one word higher than
                /// the last.
                /// </summary>
                public static void MultiplyAccumulate(UInt32[] x, UInt32 xOffset, UInt32 xLength, UInt32[] y, UInt32 yOffset, UInt32 yLength, UInt32[] target, UInt32 targetOffset)
                {
                    UInt32 xIndex = xOffset;
                    UInt32 xEnd = xIndex + xLength;
                    UInt32 yStart = yOffset;
                    UInt32 yEnd = yStart + yLength;
                    UInt32 rowOffset = targetOffset;
                    while (xIndex < xEnd)
                    {
                        // Zero words add nothing, so their whole row is skipped.
                        if (x[xIndex] != 0)
                        {
                            UInt64 carry = 0;
                            UInt32 targetIndex = rowOffset;
                            for (UInt32 yIndex = yStart; yIndex < yEnd; ++yIndex, ++targetIndex)
                            {
                                carry += x[xIndex] * (UInt64)y[yIndex] + target[targetIndex];
                                target[targetIndex] = (UInt32)carry;
                                carry >>= 32;
                            }

                            // The final carry is stored, not added, so the word just above each
                            // row must already be zero; the earlier, lower row never reaches it.
                            if (carry != 0)
                            {
                                target[targetIndex] = (UInt32)carry;
                            }
                        }

                        ++xIndex;
                        ++rowOffset;
                    }
                }

                /// <summary>
                /// Same as MultiplyAccumulate, but it writes nothing at or beyond targetOffset +
                /// targetLength. Only the low part of the product is kept, and higher words and
                /// carries are dropped.
                /// </summary>
                public static void MultiplyAccumulateRange(UInt32[] x, Int32 xOffset, Int32 xLength, UInt32[] y, Int32 yOffset, Int32 yLength, UInt32[] target, Int32 targetOffset, Int32 targetLength)
                {
                    UInt32 xIndex = (UInt32)xOffset;
                    UInt32 xEnd = xIndex + (UInt32)xLength;
                    UInt32 yStart = (UInt32)yOffset;
                    UInt32 yEnd = yStart + (UInt32)yLength;
                    UInt32 rowOffset = (UInt32)targetOffset;
                    UInt32 targetEnd = rowOffset + (UInt32)targetLength;
                    while (xIndex < xEnd)
                    {
                        if (x[xIndex] != 0)
                        {
                            UInt64 carry = 0;
                            UInt32 targetIndex = rowOffset;
                            // Each row stops at whichever ends first, y or the target window.
                            for (UInt32 yIndex = yStart; yIndex < yEnd && targetIndex < targetEnd; ++yIndex, ++targetIndex)
                            {
                                carry += x[xIndex] * (UInt64)y[yIndex] + target[targetIndex];
                                target[targetIndex] = (UInt32)carry;
                                carry >>= 32;
                            }

                            // A carry that would fall outside the window is discarded.
                            if (carry != 0 && targetIndex < targetEnd)
                            {
                                target[targetIndex] = (UInt32)carry;
                            }
                        }

                        ++xIndex;
                        ++rowOffset;
                    }
                }

                /// <summary>
                /// Euclid's algorithm on whole numbers runs while x spans more than one word; each
                /// step replaces the pair (x, y) by (y % x, x).
                /// </summary>
                public static BigNumber GreatestCommonDivisor(BigNumber a, BigNumber b)
                {
                    BigNumber x = a;
                    BigNumber y = b;
                    BigNumber previous = y;
                    while (x.orderQueue > 1)
                    {
                        previous = x;
                        x = y % x;
                        y = previous;
                    }

                    // If the reduction reached zero, the last nonzero value is the divisor. When a
                    // is zero from the start, the loop never runs, so b is returned.
                    if (x == 0)
                    {
                        return previous;
                    }

                    // Binary method on single words. Example: with 12 and 18, u=12 and v=6; both
                    // are even, so they become 3 and 6 with shift 1; u becomes 3, v-u=0, and the
                    // result is 3<<1 = 6.
                    UInt32 u = x.systemQueue[0];
                    UInt32 v = y % u;
                    Int32 shift = 0;
                    // Common factors of two are counted in shift and put back at the end.
                    while (((v | u) & 1) == 0)
                    {
                        v >>= 1;
                        u >>= 1;
                        ++shift;
                    }

                    // After both values are made odd, their difference is even, so halving it
                    // right away is exact.
                    while (v != 0)
                    {
                        while ((v & 1) == 0)
                        {
                            v >>= 1;
                        }

                        while ((u & 1) == 0)
                        {
                            u >>= 1;
                        }

                        if (v >= u)
                        {
                            v -= u;
                            v >>= 1;
                        }
                        else
                        {
                            u -= v;
                            u >>= 1;
                        }
                    }

                    // u holds the odd part of the divisor; the shift restores the removed twos,
                    // and the result converts implicitly to BigNumber.
                    return (u << shift);
                }

                /// <summary>
                /// Extended Euclid on 32-bit words, tracking unsigned coefficients p0 and p1 that
                /// stand for alternating signs. It returns 0 when value % modulus is 0 or shares a
                /// factor with the modulus.
                /// </summary>
                public static UInt32 ModInverseWord(BigNumber value, UInt32 modulus)
                {
                    UInt32 a = modulus;
                    UInt32 b = (UInt32)(value % modulus);
                    UInt32 p0 = 0;
                    UInt32 p1 = 1;
                    while (b != 0)
                    {
                        if (b == 1)
                        {
                            return p1;
                        }

                        // Example: value 3, modulus 7. a=7 and b=3, p0 becomes 2 and a becomes 1,
                        // so the result is 7-2 = 5; 3*5 = 15, which is 1 mod 7.
                        p0 += a / b * p1;
                        a %= b;
                        if (a == 0)
                        {
                            break;
                        }

                        if (a == 1)
                        {
                            // When the remainder lands in a, the coefficient carries a negative
                            // sign, so it is taken from modulus to make it positive.
                            return modulus - p0;
                        }

                        p1 += b / a * p0;
                        b %= a;
                    }

                    return 0;
                }

                /// <summary>
                /// Extended Euclidean algorithm. It keeps only the last two coefficients, quotients
                /// and remainders, and shifts each pair down one place per step.
                /// </summary>
                public static BigNumber ModInverse(BigNumber value, BigNumber modulus)
                {
                    if (modulus.orderQueue == 1)
                    {
                        // A one-word modulus goes to the 32-bit routine, and that UInt32 result
                        // converts implicitly.
                        return ModInverseWord(value, modulus.systemQueue[0]);
                    }

                    BigNumber[] coefficients = { 0, 1 };
                    BigNumber[] quotients = new BigNumber[2];
                    BigNumber[] remainders = { 0, 0 };
                    Int32 step = 0;
                    BigNumber a = modulus;
                    BigNumber b = value;
                    BigNumber.ModularContext context = new BigNumber.ModularContext(modulus);
                    while (b != 0)
                    {
                        // The coefficient update lags two steps behind the division, because it
                        // needs the quotient from two steps back; ecDyJuoVQZ on the modular
                        // context combines them.
                        if (step > 1)
                        {
                            BigNumber next = context.ecDyJuoVQZ(coefficients[0], coefficients[1] * quotients[0]);
                            coefficients[0] = coefficients[1];
                            coefficients[1] = next;
                        }

                        // umiyzkfAVL returns a pair; entry 0 is used as the quotient and entry 1
                        // as the remainder.
                        BigNumber[] division = umiyzkfAVL(a, b);
                        quotients[0] = quotients[1];
                        quotients[1] = division[0];
                        remainders[0] = remainders[1];
                        remainders[1] = division[1];
                        a = b;
                        b = division[1];
                        ++step;
                    }

                    // On exit remainders[0] is the last nonzero remainder, the gcd, and without
                    // gcd 1 there is no inverse. A zero value never enters the loop, so it leaves
                    // 0 there and also throws.
                    if (remainders[0] != 1)
                    {
                        throw new ArithmeticException(LicenseGuard.DecryptPolicyString(14720));
                    }

                    // One more coefficient update catches up with the final quotient.
                    return context.ecDyJuoVQZ(coefficients[0], coefficients[1] * quotients[0]);
                }
            }
        }
    }
}
