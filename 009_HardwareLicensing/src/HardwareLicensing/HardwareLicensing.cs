/*
 * Arbitrary-precision helpers on BigNumber work over arrays of 32-bit words with the least
 * significant word at index 0, as the carry direction in the multiply routines shows: right shift,
 * multiply by one word, schoolbook multiply-accumulate, GCD and modular inverse. The rest holds
 * static callback slots, interop structs whose field order and inline sizes decide their marshaled
 * layout, a property source interface, two attributes and the HardwareID entry points.
 * GetHardwareID serializes on the shared lock object EmbeddedLicenseProvider.m_MapTokenizer before
 * building an ID. Constructors call InitHelper.BootstrapHelper.EnsureInitialized before anything
 * else runs.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using HardwareLicensing;

namespace HardwareLicensing
{
    internal partial class EmbeddedLicenseProvider : LicenseProvider
    {
        internal partial class BigNumber
        {
            private sealed partial class BigNumberOps
            {
                /// <summary>
                /// Returns value shifted right by bits, built from the top word down so that each
                /// word's low bits are carried into the word below it.
                /// </summary>
                public static BigNumber ShiftRightBits(BigNumber value, int bits)
                {
                    if (bits == 0)
                    {
                        return new BigNumber(value);
                    }
                    // Splits the shift into whole words and leftover bits; for example 40 bits
                    // gives wordShift 1 and bitShift 8.
                    int wordShift = bits >> 5;
                    int bitShift = bits & 31;
                    // The result gets one more word than the words left after dropping wordShift
                    // of them; the loops below never write that top word.
                    BigNumber result = new BigNumber(BigNumber.UP9gHiQKqmM9xDmmBpU.OUD55RjcXq, value._IdentifierEvent - (uint)wordShift + 1U);
                    // Because the loops test index-- > 0, the first index written is one below
                    // this start value, so the extra top word is skipped.
                    uint index = (uint)(result._GetterEvent.Length - 1);
                    if (bitShift != 0)
                    {
                        uint carry = 0U;
                        while (index-- > 0U)
                        {
                            uint word = value._GetterEvent[(long)index + wordShift];
                            // The shifts use bits, not bitShift; C# masks a 32-bit shift count to
                            // its low five bits, so the two give the same result.
                            result._GetterEvent[(int)index] = (word >> bits | carry);
                            // The bits shifted out of this higher word become the top bits of the
                            // next lower result word.
                            carry = word << 32 - bits;
                        }
                    }
                    else
                    {
                        // With no leftover bits, each word is copied down by wordShift positions.
                        while (index-- > 0U)
                        {
                            result._GetterEvent[(int)index] = value._GetterEvent[(long)index + wordShift];
                        }
                    }
                    result.yQJyVmkJEu();
                    return result;
                }

                /// <summary>
                /// Multiplies value by a single 32-bit factor and returns the product, which has
                /// one word more than value to hold the last carry.
                /// </summary>
                public static BigNumber MultiplyByUInt(BigNumber value, uint factor)
                {
                    BigNumber result = new BigNumber(BigNumber.UP9gHiQKqmM9xDmmBpU.OUD55RjcXq, value._IdentifierEvent + 1U);
                    uint index = 0U;
                    ulong carry = 0UL;
                    // A do-while runs at least once, so word 0 is read even when the word count is
                    // zero.
                    do
                    {
                        // Product plus carry stays within 64 bits, since (2^32-1)^2 + (2^32-1) is
                        // below 2^64.
                        carry += (ulong)value._GetterEvent[(int)index] * (ulong)factor;
                        result._GetterEvent[(int)index] = (uint)carry;
                        carry >>= 32;
                        index += 1U;
                    }
                    while (index < value._IdentifierEvent);
                    // The final carry fills the extra top word; for example 0xFFFFFFFF times 2
                    // leaves 0xFFFFFFFE in word 0 and 1 here.
                    result._GetterEvent[(int)index] = (uint)carry;
                    result.yQJyVmkJEu();
                    return result;
                }

                /// <summary>
                /// Schoolbook multiply-accumulate: adds left[i] * right[j] into destination at
                /// destinationOffset + i + j. Destination needs leftLength + rightLength words from
                /// its offset, and the word just above each row must be zero beforehand, because
                /// that row's final carry is stored there, not added.
                /// </summary>
                public static void MultiplyAddArrays(uint[] left, uint leftOffset, uint leftLength, uint[] right, uint rightOffset, uint rightLength, uint[] destination, uint destinationOffset)
                {
                    uint leftIndex = leftOffset;
                    uint leftEnd = leftIndex + leftLength;
                    uint rightStart = rightOffset;
                    uint rightEnd = rightStart + rightLength;
                    uint destinationStart = destinationOffset;
                    while (leftIndex < leftEnd)
                    {
                        // Zero words of left add nothing, so their row is skipped;
                        // destinationStart still advances below to keep the alignment.
                        if (left[(int)leftIndex] != 0U)
                        {
                            ulong carry = 0UL;
                            uint destinationIndex = destinationStart;
                            uint rightIndex = rightStart;
                            while (rightIndex < rightEnd)
                            {
                                // Multiplier product plus existing word plus carry is at most
                                // (2^32-1)^2 + 2(2^32-1), which equals 2^64-1 and so cannot
                                // overflow the ulong.
                                carry += (ulong)left[(int)leftIndex] * (ulong)right[(int)rightIndex] + (ulong)destination[(int)destinationIndex];
                                destination[(int)destinationIndex] = (uint)carry;
                                carry >>= 32;
                                rightIndex += 1U;
                                destinationIndex += 1U;
                            }
                            // Earlier rows reach at most one word below this position, so writing
                            // the carry here does not overwrite a word they produced.
                            if (carry != 0UL)
                            {
                                destination[(int)destinationIndex] = (uint)carry;
                            }
                        }
                        leftIndex += 1U;
                        destinationStart += 1U;
                    }
                }

                /// <summary>
                /// Same multiply-accumulate as MultiplyAddArrays, but it never writes at or past
                /// destinationOffset + destinationLength. Words beyond that limit, and any carry
                /// that would land there, are dropped, so destination keeps only the low
                /// destinationLength words of the sum.
                /// </summary>
                public static void MultiplyAddArraysBounded(uint[] left, int leftOffset, int leftLength, uint[] right, int rightOffset, int rightLength, uint[] destination, int destinationOffset, int destinationLength)
                {
                    uint leftIndex = (uint)leftOffset;
                    uint leftEnd = leftIndex + (uint)leftLength;
                    uint rightStart = (uint)rightOffset;
                    uint rightEnd = rightStart + (uint)rightLength;
                    uint destinationStart = (uint)destinationOffset;
                    uint destinationEnd = destinationStart + (uint)destinationLength;
                    while (leftIndex < leftEnd)
                    {
                        if (left[(int)leftIndex] != 0U)
                        {
                            ulong carry = 0UL;
                            uint destinationIndex = destinationStart;
                            uint rightIndex = rightStart;
                            while (rightIndex < rightEnd)
                            {
                                // Stops this row as soon as it reaches the destination limit, even
                                // when words of right remain.
                                if (destinationIndex >= destinationEnd)
                                {
                                    break;
                                }
                                carry += (ulong)left[(int)leftIndex] * (ulong)right[(int)rightIndex] + (ulong)destination[(int)destinationIndex];
                                destination[(int)destinationIndex] = (uint)carry;
                                carry >>= 32;
                                rightIndex += 1U;
                                destinationIndex += 1U;
                            }
                            // The final carry is written only if its position is still inside the
                            // limit.
                            if (carry != 0UL && destinationIndex < destinationEnd)
                            {
                                destination[(int)destinationIndex] = (uint)carry;
                            }
                        }
                        leftIndex += 1U;
                        destinationStart += 1U;
                    }
                }

                /// <summary>
                /// Computes the GCD of left and right: Euclid's remainder steps while the current
                /// value has more than one word, then binary GCD on single 32-bit words.
                /// </summary>
                public static BigNumber Gcd(BigNumber left, BigNumber right)
                {
                    BigNumber current = left;
                    BigNumber other = right;
                    BigNumber previous = other;
                    // Each step replaces the pair (other, current) with (current, other %
                    // current); previous keeps the last nonzero divisor.
                    while (current._IdentifierEvent > 1U)
                    {
                        previous = current;
                        current = other % current;
                        other = previous;
                    }
                    // A zero remainder means previous divides both numbers and is the GCD; when
                    // left itself is zero, previous is still right.
                    if (current == 0U)
                    {
                        return previous;
                    }
                    uint divisor = current._GetterEvent[0];
                    // Reduces the multi-word other to a single word so the rest of the loop runs
                    // on uint values.
                    uint remainder = other % divisor;
                    int shift = 0;
                    // Strips the factors of two that both values share and counts them in shift;
                    // they are put back when the result is built.
                    while (((remainder | divisor) & 1U) == 0U)
                    {
                        remainder >>= 1;
                        divisor >>= 1;
                        shift++;
                    }
                    // Example with remainder 6 and divisor 12: one common factor of two is
                    // removed, leaving 3 and 6. Then 6 becomes 3, and (3 - 3) >> 1 is 0, so the
                    // result is 3 << 1 = 6.
                    while (remainder != 0U)
                    {
                        while ((remainder & 1U) == 0U)
                        {
                            remainder >>= 1;
                        }
                        while ((divisor & 1U) == 0U)
                        {
                            divisor >>= 1;
                        }
                        // Both values are odd at this point, so their difference is even and the
                        // shift by one loses no information.
                        if (remainder >= divisor)
                        {
                            remainder = remainder - divisor >> 1;
                        }
                        else
                        {
                            divisor = divisor - remainder >> 1;
                        }
                    }
                    return (BigNumber)(divisor << shift);
                }

                /// <summary>
                /// Extended Euclid on 32-bit words that returns the inverse of value modulo
                /// modulus, or 0 when none exists. x and y hold the magnitudes of coefficients
                /// whose signs alternate, which keeps every intermediate value unsigned.
                /// </summary>
                public static uint ModInverseUInt(BigNumber value, uint modulus)
                {
                    uint a = modulus;
                    uint b = value % modulus;
                    uint x = 0U;
                    uint y = 1U;
                    // When value is a multiple of modulus, b starts at zero and the loop is
                    // skipped.
                    while (b != 0U)
                    {
                        if (b == 1U)
                        {
                            return y;
                        }
                        // Example for value 3 and modulus 7: x becomes 7/3*1 = 2 and a becomes 1,
                        // so the method returns 7 - 2 = 5, and 3*5 = 15 is 1 modulo 7.
                        x += a / b * y;
                        a %= b;
                        if (a == 0U)
                        {
                            break;
                        }
                        if (a == 1U)
                        {
                            // Here the coefficient has the negative sign, so it is mapped into
                            // range by subtracting its magnitude from modulus.
                            return modulus - x;
                        }
                        y += b / a * x;
                        b %= a;
                    }
                    // Reached when a remainder hits zero before reaching 1, meaning value and
                    // modulus share a factor.
                    return 0U;
                }

                /// <summary>
                /// Multi-word modular inverse by extended Euclid. It keeps the last two quotients,
                /// remainders and coefficients, and combines coefficients through a
                /// ModularArithmetic built on modulus.
                /// </summary>
                public static BigNumber ModInverse(BigNumber value, BigNumber modulus)
                {
                    // A single-word modulus is handled entirely by ModInverseUInt, which returns 0
                    // rather than throwing when no inverse exists.
                    if (modulus._IdentifierEvent == 1U)
                    {
                        return (BigNumber)ModInverseUInt(value, modulus._GetterEvent[0]);
                    }
                    BigNumber[] coefficients = new BigNumber[]
                    {
                        (BigNumber)0,
                        (BigNumber)1
                    };
                    BigNumber[] quotients = new BigNumber[2];
                    BigNumber[] remainders = new BigNumber[]
                    {
                        (BigNumber)0,
                        (BigNumber)0
                    };
                    int step = 0;
                    BigNumber dividend = modulus;
                    BigNumber divisor = value;
                    BigNumber.ModularArithmetic arithmetic = new BigNumber.ModularArithmetic(modulus);
                    while (divisor != 0U)
                    {
                        // A coefficient update needs two earlier quotients, so it starts only from
                        // the third step; coefficients[1] * quotients[0] uses the quotient two
                        // steps back.
                        if (step > 1)
                        {
                            BigNumber next = arithmetic.ecDyJuoVQZ(coefficients[0], coefficients[1] * quotients[0]);
                            coefficients[0] = coefficients[1];
                            coefficients[1] = next;
                        }
                        // The first element of the result is kept as the quotient and the second
                        // as the remainder, which becomes the next divisor.
                        BigNumber[] division = umiyzkfAVL(dividend, divisor);
                        quotients[0] = quotients[1];
                        quotients[1] = division[0];
                        remainders[0] = remainders[1];
                        remainders[1] = division[1];
                        dividend = divisor;
                        divisor = division[1];
                        step++;
                    }
                    // remainders[0] holds the last nonzero remainder, which is the GCD; if it is
                    // not 1, no inverse exists and an ArithmeticException is thrown.
                    if (remainders[0] != 1U)
                    {
                        throw new ArithmeticException(LookupStrings.StringTable.LookupString(13808));
                    }
                    // Applies the one coefficient update the loop leaves out because it exits as
                    // soon as the divisor reaches zero.
                    return arithmetic.ecDyJuoVQZ(coefficients[0], coefficients[1] * quotients[0]);
                }

                public BigNumberOps()
                {
                    InitHelper.BootstrapHelper.EnsureInitialized();
                }
            }
        }

        /// <summary>
        /// Static slots shared by all code in the process; they stay null until something assigns
        /// them.
        /// </summary>
        private static class LicenseCallbacks
        {
            public static IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinishedHandler;
            public static Func<object, bool> ObjectFilter;
        }

        internal struct NativeContext
        {
            public IntPtr _ItemEvent;
            public EmbeddedLicenseProvider.FixedNameBuffer _TemplateEvent;
            public EmbeddedLicenseProvider.FixedNameBuffer _ParserEvent;
            public int clientEvent;
        }

        /// <summary>
        /// ByValTStr with SizeConst 16 stores the string inline in a fixed 16-character buffer when
        /// marshaled, which includes its terminator.
        /// </summary>
        internal struct FixedNameBuffer
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string _ParamsEvent;
        }

        /// <summary>
        /// Marshaled by field order, so reordering, adding or resizing a field changes the native
        /// layout. The SizeConst values fix the inline buffer lengths at 260 and 132 characters and
        /// 8 bytes.
        /// </summary>
        internal struct AdapterInfo
        {
            public IntPtr valueEvent;
            public int m_BroadcasterEvent;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string filterEvent;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string m_PropertyEvent;
            public uint testEvent;
            /// <summary>
            /// Marshaled as exactly 8 inline bytes, whatever the length of the managed array.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] m_HelperEvent;
            public int workerEvent;
            public uint structEvent;
            public uint _ParameterEvent;
            public IntPtr m_SchemaEvent;
            public EmbeddedLicenseProvider.NativeContext wrapperEvent;
            public EmbeddedLicenseProvider.NativeContext m_ContextEvent;
            public EmbeddedLicenseProvider.NativeContext interceptorEvent;
            public bool m_DicEvent;
            public EmbeddedLicenseProvider.NativeContext m_MerchantEvent;
            public EmbeddedLicenseProvider.NativeContext m_PoolEvent;
            public int m_MapperEvent;
            public int dispatcherEvent;
        }

        /// <summary>
        /// String-keyed lookup of ConfigValue entries, plus a nested source of the same type.
        /// </summary>
        internal interface IPropertySource
        {
            EmbeddedLicenseProvider.ConfigValue this[string p0] { get; }

            EmbeddedLicenseProvider.IPropertySource Properties { get; }
        }
    }
}

namespace FeatureMetadata
{
    /// <summary>
    /// Can be applied many times to almost any target and is not inherited. Its three flags default
    /// to true, and each flag and the string has a getter and setter pair.
    /// </summary>
    [ComVisible(true)]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
    internal sealed class FeatureAttribute : Attribute
    {
        private bool _RoleEvent = true;

        private bool m_SingletonEvent = true;

        private bool descriptorEvent = true;

        private string _AttributeEvent = "";

        public FeatureAttribute()
        {
            InitHelper.BootstrapHelper.EnsureInitialized();
        }

        public bool FillInitializer()
        {
            return _RoleEvent;
        }

        public void SetInitializer(bool value)
        {
            _RoleEvent = value;
        }

        public bool InitInitializer()
        {
            return m_SingletonEvent;
        }

        public void InsertInitializer(bool value)
        {
            m_SingletonEvent = value;
        }

        public string VerifyInitializer()
        {
            return _AttributeEvent;
        }

        public void ManageInitializer(string value)
        {
            _AttributeEvent = value;
        }

        public bool PrepareInitializer()
        {
            return descriptorEvent;
        }

        public void ValidateInitializer(bool value)
        {
            descriptorEvent = value;
        }
    }
}


namespace IntelliLock
{
    /// <summary>
    /// Marker attribute with no data, allowed once per class or struct and not inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed class DialogBoxAttribute : Attribute
    {
        public DialogBoxAttribute()
        {
            InitHelper.BootstrapHelper.EnsureInitialized();
        }
    }
}
namespace IntelliLock.Licensing
{
    internal class HardwareID
    {
        public HardwareID()
        {
            InitHelper.BootstrapHelper.EnsureInitialized();
        }

        /// <summary>
        /// Builds the hardware ID under the shared m_MapTokenizer lock, so concurrent calls run one
        /// at a time and the call to gMvQlaXvHe and the build cannot interleave.
        /// </summary>
        public static string GetHardwareID(bool includePart1, bool includePart2, bool includePart3, bool includePart4, bool includePart5, bool includePart6)
        {
                object syncRoot = EmbeddedLicenseProvider.m_MapTokenizer;
                string result;
                lock (syncRoot)
                {
                    EmbeddedLicenseProvider.gMvQlaXvHe(false);
                    // The flags are passed in the order 1, 3, 4, 2, 5, 6; ValidateHardwareID
                    // undoes this same order when it maps its results back.
                    string text = EmbeddedLicenseProvider.BuildDeactivationOptions(includePart1, includePart3, includePart4, includePart2, includePart5, includePart6);
                    result = text;
                }
            
            return result;
        }

        /// <summary>
        /// Checks a hardware ID string by passing it to DWAQkVFtE6 in a ConfigBlobReader with all
        /// six part flags set. The six results are then returned in the caller's part order.
        /// </summary>
        public static void ValidateHardwareID(string hardwareId, out bool validPart1, out bool validPart2, out bool validPart3, out bool validPart4, out bool validPart5, out bool validPart6)
        {
            EmbeddedLicenseProvider.ConfigBlobReader reader = new EmbeddedLicenseProvider.ConfigBlobReader();
            reader.processRegistry = true;
            reader._ListenerRegistry = true;
            reader._PolicyRegistry = true;
            reader.errorRegistry = true;
            reader.queueRegistry = true;
            reader._PrinterRegistry = true;
            reader.m_CollectionRegistry = hardwareId;
            bool result1 = false;
            bool result2 = false;
            bool result3 = false;
            bool result4 = false;
            bool result5 = false;
            bool result6 = false;
            EmbeddedLicenseProvider.DWAQkVFtE6(0, reader, ref result1, ref result2, ref result3, ref result4, ref result5, ref result6);
            validPart1 = result1;
            // The results arrive in the order 1, 3, 4, 2, 5, 6, matching how GetHardwareID passes
            // its flags, so the fourth result belongs to part 2 and the second and third to parts
            // 3 and 4.
            validPart2 = result4;
            validPart3 = result2;
            validPart4 = result3;
            validPart5 = result5;
            validPart6 = result6;
        }
    }
}
