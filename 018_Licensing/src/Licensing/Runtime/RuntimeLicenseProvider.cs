/*
 * Holds parts of the runtime license provider: static callback slots, fixed-layout structs for
 * native interop, and arbitrary-precision arithmetic on BigNumber values. A BigNumber is handled
 * through its word array, lowest word first, and its word count. Word-level helpers multiply by
 * one word, shift, and accumulate row products. Gcd and ModInverse rely on BigNumber division and
 * remainder, and ModInverse hands single-word moduli to ModInverseWord. An interface describes
 * lookup of items by string key.
 */
namespace Licensing.Runtime
{
    internal partial class RuntimeLicenseProvider : global::System.ComponentModel.LicenseProvider
    {
        /// <summary>
        /// Static slots shared by every caller in the process: a handler for a finished license
        /// check, and a filter that takes an object and answers true or false.
        /// </summary>
        private static class MonitorCallbacks
        {
            public static global::IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinished;

            public static global::System.Func<object, bool> ValidationFilter;
        }

        /// <summary>
        /// ByValTStr with SizeConst 16 marshals the string inline as a fixed 16-character buffer,
        /// so the struct has a fixed native size.
        /// </summary>
        internal struct FixedNameBuffer
        {
            [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 16)]
            public string m_InterceptorAuthentication;
        }

        /// <summary>
        /// C# structs default to sequential layout, so the field order here is the native layout;
        /// reordering fields would change the offsets.
        /// </summary>
        internal struct NativeContext
        {
            public global::System.IntPtr _ProxyAuthentication;

            public global::Licensing.Runtime.RuntimeLicenseProvider.FixedNameBuffer codeAuthentication;

            public global::Licensing.Runtime.RuntimeLicenseProvider.FixedNameBuffer m_DescriptorAuthentication;

            public int _DatabaseAuthentication;
        }

        /// <summary>
        /// Inline buffers of 260 and 132 characters and an 8-byte array keep this struct's
        /// marshalled size constant, and the sequential field order fixes where each nested context
        /// sits.
        /// </summary>
        internal struct FileSystemEntry
        {
            public global::System.IntPtr _ItemAuthentication;

            public int _ValAuthentication;

            [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 260)]
            public string _InvocationAuthentication;

            [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 132)]
            public string m_RegAuthentication;

            public uint _SchemaAuthentication;

            [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] m_BroadcasterAuthentication;

            public int errorAuthentication;

            public uint orderAuthentication;

            public uint m_ComparatorAuthentication;

            public global::System.IntPtr _IdentifierAuthentication;

            public global::Licensing.Runtime.RuntimeLicenseProvider.NativeContext poolAuthentication;

            public global::Licensing.Runtime.RuntimeLicenseProvider.NativeContext creatorAuthentication;

            public global::Licensing.Runtime.RuntimeLicenseProvider.NativeContext _HelperAuthentication;

            public bool tokenAuthentication;

            public global::Licensing.Runtime.RuntimeLicenseProvider.NativeContext m_DispatcherAuthentication;

            public global::Licensing.Runtime.RuntimeLicenseProvider.NativeContext mappingAuthentication;

            public int m_RulesAuthentication;

            public int _GetterAuthentication;
        }

        internal partial class BigNumber
        {
            private sealed partial class BigNumberMath
            {
                /// <summary>
                /// Shifts right: it moves words toward index 0 and bits downward, giving value
                /// divided by 2^shift with the low bits dropped. Example: shift 37 gives wordShift
                /// 1 and bitShift 5, and words [a, b, c] become [(b&gt;&gt;5)|(c&lt;&lt;27),
                /// c&gt;&gt;5, 0], so a is discarded.
                /// </summary>
                public static global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber ShiftLeft(global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber value, int shift)
                {
                    // A zero shift returns a new BigNumber built from value rather than value
                    // itself.
                    if (shift == 0)
                    {
                        return new global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber(value);
                    }
                    int wordShift = shift >> 5;
                    int bitShift = shift & 31;
                    // The result has one word more than needed and the loop starts one below the
                    // top, so the highest result word stays 0 before yQJyVmkJEu runs on the
                    // result.
                    global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber result = new global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber(global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber.BigNumberFlag.Positive, value.definitionAuthentication - (uint)wordShift + 1u);
                    uint index = (uint)(result.m_ExporterAuthentication.Length - 1);
                    if (bitShift != 0)
                    {
                        uint carry = 0u;
                        // Walks from the top word down, so the high bits of each word, saved in
                        // carry, fill the top of the word below it.
                        while (index-- > 0u)
                        {
                            uint word = value.m_ExporterAuthentication[index + (uint)wordShift];
                            // C# masks a uint shift count to its low 5 bits, so word >> shift acts
                            // as word >> bitShift and 32 - shift acts as 32 - bitShift; the
                            // bitShift != 0 guard keeps the left shift from being by 32, which
                            // would act as 0.
                            result.m_ExporterAuthentication[index] = (word >> shift) | carry;
                            carry = (word << 32 - shift);
                        }
                    }
                    else
                    {
                        while (index-- > 0u)
                        {
                            result.m_ExporterAuthentication[index] = value.m_ExporterAuthentication[index + (uint)wordShift];
                        }
                    }
                    result.yQJyVmkJEu();
                    return result;
                }

                /// <summary>
                /// Schoolbook multiply by one 32-bit factor into a result one word longer than
                /// value. Example: words [0xFFFFFFFF] times 2 give carry 0x1FFFFFFFE, so the result
                /// is [0xFFFFFFFE, 1].
                /// </summary>
                public static global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber MultiplyByWord(global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber value, uint factor)
                {
                    global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber result = new global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber(global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber.BigNumberFlag.Positive, value.definitionAuthentication + 1u);
                    uint index = 0u;
                    ulong carry = 0ul;
                    // The do-while runs at least once, so word 0 is read even when the word count
                    // is 0.
                    do
                    {
                        // The sum is at most (2^32-1)^2 + (2^32-1), below 2^64, so the ulong carry
                        // cannot overflow.
                        carry += (ulong)value.m_ExporterAuthentication[index] * (ulong)factor;
                        result.m_ExporterAuthentication[index] = (uint)carry;
                        carry >>= 32;
                    }
                    while (++index < value.definitionAuthentication);
                    result.m_ExporterAuthentication[index] = (uint)carry;
                    result.yQJyVmkJEu();
                    return result;
                }

                /// <summary>
                /// Adds the product of the left and right word runs into destination. Each nonzero
                /// left word multiplies the whole right run, and that row is added starting at
                /// destinationStart, which moves up one word per left word. The final carry is
                /// stored, not added, so destination must be zero beyond what earlier rows wrote;
                /// each later row then reads that carry word inside its own span.
                /// </summary>
                public static void MultiplyAddRows(uint[] left, uint leftOffset, uint leftLength, uint[] right, uint rightOffset, uint rightLength, uint[] destination, uint destinationOffset)
                {
                    uint leftIndex = leftOffset;
                    uint leftEnd = leftIndex + leftLength;
                    uint rightStart = rightOffset;
                    uint rightEnd = rightStart + rightLength;
                    uint destinationStart = destinationOffset;
                    while (leftIndex < leftEnd)
                    {
                        // A zero left word adds nothing, so its row is skipped, but
                        // destinationStart still advances.
                        if (left[leftIndex] != 0u)
                        {
                            ulong carry = 0ul;
                            uint destinationIndex = destinationStart;
                            uint rightIndex = rightStart;
                            while (rightIndex < rightEnd)
                            {
                                // In the worst case (2^32-1)^2 + 2(2^32-1) = 2^64 - 1, so the
                                // product, the existing word and the carry all fit in the ulong.
                                carry += (ulong)left[leftIndex] * (ulong)right[rightIndex] + (ulong)destination[destinationIndex];
                                destination[destinationIndex] = (uint)carry;
                                carry >>= 32;
                                rightIndex++;
                                destinationIndex++;
                            }
                            if (carry != 0ul)
                            {
                                destination[destinationIndex] = (uint)carry;
                            }
                        }
                        leftIndex++;
                        destinationStart++;
                    }
                }

                /// <summary>
                /// Uses the same row-by-row accumulation, but never writes at or past
                /// destinationOffset + destinationLength; words and carries that would land beyond
                /// that end are dropped.
                /// </summary>
                public static void MultiplyAddRowsBounded(uint[] left, int leftOffset, int leftLength, uint[] right, int rightOffset, int rightLength, uint[] destination, int destinationOffset, int destinationLength)
                {
                    uint leftIndex = (uint)leftOffset;
                    uint leftEnd = leftIndex + (uint)leftLength;
                    uint rightStart = (uint)rightOffset;
                    uint rightEnd = rightStart + (uint)rightLength;
                    uint destinationStart = (uint)destinationOffset;
                    uint destinationEnd = destinationStart + (uint)destinationLength;
                    while (leftIndex < leftEnd)
                    {
                        if (left[leftIndex] != 0u)
                        {
                            ulong carry = 0ul;
                            uint destinationIndex = destinationStart;
                            uint rightIndex = rightStart;
                            while (rightIndex < rightEnd && destinationIndex < destinationEnd)
                            {
                                carry += (ulong)left[leftIndex] * (ulong)right[rightIndex] + (ulong)destination[destinationIndex];
                                destination[destinationIndex] = (uint)carry;
                                carry >>= 32;
                                rightIndex++;
                                destinationIndex++;
                            }
                            if (carry != 0ul && destinationIndex < destinationEnd)
                            {
                                destination[destinationIndex] = (uint)carry;
                            }
                        }
                        leftIndex++;
                        destinationStart++;
                    }
                }

                /// <summary>
                /// Runs Euclid's algorithm on whole BigNumbers while current has more than one
                /// word, then finishes with a binary GCD on 32-bit words. The swap keeps previous
                /// and other equal to the last divisor, so a zero remainder returns previous
                /// directly.
                /// </summary>
                public static global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber Gcd(global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber first, global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber second)
                {
                    global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber current = first;
                    global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber other = second;
                    global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber previous = other;
                    while (current.definitionAuthentication > 1u)
                    {
                        previous = current;
                        current = other % current;
                        other = previous;
                    }
                    // If first is already a single-word zero, the loop never runs and second is
                    // returned.
                    if (current == 0u)
                    {
                        return previous;
                    }
                    uint lowWord = current.m_ExporterAuthentication[0];
                    // The GCD of other and lowWord equals that of remainder and lowWord, so
                    // reducing by the single word lets the rest stay in uint arithmetic.
                    uint remainder = other % lowWord;
                    int commonShift = 0;
                    // Strips factors of 2 common to both values and counts them in commonShift so
                    // they can be restored at the end. Example: other 30 and lowWord 12 give
                    // remainder 6; this becomes 3 and 6 with commonShift 1, then 3 and 3, then 0,
                    // and the method returns 3 << 1 = 6.
                    while (((remainder | lowWord) & 1u) == 0u)
                    {
                        remainder >>= 1;
                        lowWord >>= 1;
                        commonShift++;
                    }
                    while (remainder != 0u)
                    {
                        while ((remainder & 1u) == 0u)
                        {
                            remainder >>= 1;
                        }
                        while ((lowWord & 1u) == 0u)
                        {
                            lowWord >>= 1;
                        }
                        if (remainder >= lowWord)
                        {
                            // Subtraction binds tighter than >>, so this is (remainder - lowWord)
                            // >> 1; the difference of two odd values is even, so halving loses
                            // nothing.
                            remainder = (remainder - lowWord >> 1);
                        }
                        else
                        {
                            lowWord = (lowWord - remainder >> 1);
                        }
                    }
                    // If remainder was already 0, lowWord keeps its value, its factors of 2 are
                    // restored by commonShift, and that is the result.
                    return (global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber)(lowWord << commonShift);
                }

                /// <summary>
                /// Extended Euclid on one word that keeps both coefficients unsigned by updating
                /// them on alternating steps, and returns 0 when no inverse exists. Example: value
                /// 3 and modulus 7 make lowCoefficient 2 and divisor 1, so it returns 7 - 2 = 5,
                /// and 3 × 5 = 15 ≡ 1 mod 7.
                /// </summary>
                public static uint ModInverseWord(global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber value, uint modulus)
                {
                    uint divisor = modulus;
                    uint remainder = value % modulus;
                    uint lowCoefficient = 0u;
                    uint highCoefficient = 1u;
                    while (remainder != 0u)
                    {
                        // A remainder of 1 here means highCoefficient times value is 1 mod
                        // modulus; for value 5 and modulus 7 this returns 3.
                        if (remainder == 1u)
                        {
                            return highCoefficient;
                        }
                        lowCoefficient += divisor / remainder * highCoefficient;
                        divisor %= remainder;
                        if (divisor == 0u)
                        {
                            // A zero divisor means the GCD is above 1, so the loop exits and 0 is
                            // returned.
                            break;
                        }
                        if (divisor == 1u)
                        {
                            return modulus - lowCoefficient;
                        }
                        highCoefficient += remainder / divisor * lowCoefficient;
                        remainder %= divisor;
                    }
                    return 0u;
                }

                /// <summary>
                /// Extended Euclid over BigNumbers, with the coefficients combined through a
                /// ModularReducer built on modulus; single-word moduli go to ModInverseWord. Throws
                /// ArithmeticException when the last nonzero remainder is not 1.
                /// </summary>
                public static global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber ModInverse(global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber value, global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber modulus)
                {
                    if (modulus.definitionAuthentication == 1u)
                    {
                        return (global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber)ModInverseWord(value, modulus.m_ExporterAuthentication[0u]);
                    }
                    // Each array is a two-entry window: index 0 holds the older value and index 1
                    // the newer.
                    global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber[] coefficients = new global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber[]
                    {
                        (global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber)0,
                        (global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber)1
                    };
                    global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber[] quotients = new global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber[2];
                    global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber[] remainders = new global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber[]
                    {
                        (global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber)0,
                        (global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber)0
                    };
                    int step = 0;
                    global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber dividend = modulus;
                    global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber divisor = value;
                    global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber.ModularReducer reducer = new global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber.ModularReducer(modulus);
                    while (divisor != 0u)
                    {
                        // Coefficient updates lag the divisions. From step 2 on, quotients[0]
                        // holds the quotient from two divisions back, so it is never read while it
                        // is still null.
                        if (step > 1)
                        {
                            global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber next = reducer.ecDyJuoVQZ(coefficients[0], coefficients[1] * quotients[0]);
                            coefficients[0] = coefficients[1];
                            coefficients[1] = next;
                        }
                        // umiyzkfAVL returns a pair: the first entry is kept as the quotient and
                        // the second becomes the next divisor.
                        global::Licensing.Runtime.RuntimeLicenseProvider.BigNumber[] division = umiyzkfAVL(dividend, divisor);
                        quotients[0] = quotients[1];
                        quotients[1] = division[0];
                        remainders[0] = remainders[1];
                        remainders[1] = division[1];
                        dividend = divisor;
                        divisor = division[1];
                        step++;
                    }
                    // After the loop, remainders[0] is the last nonzero remainder, that is, the
                    // GCD. Following the recurrence with 3 and 7, the divisions give quotients 2
                    // then 3 and remainders 1 then 0, so the loop ends after two steps with
                    // remainders[0] = 1.
                    if (remainders[0] != 1u)
                    {
                        throw new global::System.ArithmeticException(global::VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(37318));
                    }
                    // The loop stops before its next coefficient update, so the final coefficient
                    // is formed here with the same reducer call.
                    return reducer.ecDyJuoVQZ(coefficients[0], coefficients[1] * quotients[0]);
                }
            }
        }

        /// <summary>
        /// Looks up items by string key, and has a Properties member that returns another bag of
        /// the same kind.
        /// </summary>
        internal interface IPropertyBag
        {
            global::Licensing.Runtime.RuntimeLicenseProvider.PropertyItem this[string p0] { get; }
            global::Licensing.Runtime.RuntimeLicenseProvider.IPropertyBag Properties { get; }
        }
    }
}
