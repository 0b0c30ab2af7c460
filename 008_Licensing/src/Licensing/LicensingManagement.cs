namespace Licensing
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    internal partial class CustomLicenseProvider : LicenseProvider
    {
        internal partial class BigNumber
        {
            private sealed partial class BigNumberMath
            {
                public static BigNumber Gcd(BigNumber left, BigNumber right)
                {
                    BigNumber first = left;
                    BigNumber second = right;
                    BigNumber temp = second;
                    // Reduce with big-number Euclid until one operand fits in a single word, then
                    // finish with binary GCD on 32-bit words.
                    while (first.DataLength > 1u)
                    {
                        temp = first;
                        first = second % first;
                        second = temp;
                    }
                    // Euclid ended on an exact division, so the previous divisor is the GCD. This
                    // also makes a zero left operand return right.
                    if (first == 0u)
                        return temp;
                    uint divisor = first.Data[0];
                    uint remainder = second % divisor;
                    int shift = 0;
                    // Strip the common factors of two and restore them at the end. Example for 12
                    // and 18: the remainder is 6, one shift gives 6 and 3, the odd loop ends at 3,
                    // and 3 << 1 = 6.
                    while (((remainder | divisor) & 1u) == 0u)
                    {
                        remainder >>= 1;
                        divisor >>= 1;
                        shift++;
                    }
                    while (remainder != 0u)
                    {
                        while ((remainder & 1u) == 0u)
                            remainder >>= 1;
                        while ((divisor & 1u) == 0u)
                            divisor >>= 1;
                        // Both values are odd here, so the difference is even and the shift loses
                        // no bits.
                        if (remainder >= divisor)
                            remainder = (remainder - divisor) >> 1;
                        else
                            divisor = (divisor - remainder) >> 1;
                    }
                    return (BigNumber)(divisor << shift);
                }

                public static uint ModularInverseWord(BigNumber value, uint modulus)
                {
                    uint previous = modulus;
                    uint current = value % modulus;
                    uint lowerCoefficient = 0u;
                    uint upperCoefficient = 1u;
                    while (current != 0u)
                    {
                        // Only magnitudes are kept, while the true coefficients alternate in sign.
                        // That is why the other exit returns modulus minus the coefficient.
                        // Example for 3 mod 7: the lower coefficient becomes 2 and the remainder
                        // reaches 1, giving 7 - 2 = 5, and 3 * 5 = 15 ≡ 1 (mod 7).
                        if (current == 1u)
                            return upperCoefficient;
                        lowerCoefficient += (previous / current) * upperCoefficient;
                        previous %= current;
                        if (previous == 0u)
                            break;
                        if (previous == 1u)
                            return modulus - lowerCoefficient;
                        upperCoefficient += (current / previous) * lowerCoefficient;
                        current %= previous;
                    }
                    // This is reached when no inverse exists, including a value that is a multiple
                    // of the modulus.
                    return 0u;
                }

                public static BigNumber ModularInverse(BigNumber value, BigNumber modulus)
                {
                    if (modulus.DataLength == 1u)
                    {
                        return (BigNumber)ModularInverseWord(value, modulus.Data[0]);
                    }
                    else
                    {
                        BigNumber[] coefficients = new BigNumber[] { (BigNumber)0, (BigNumber)1 };
                        BigNumber[] quotients = new BigNumber[2];
                        BigNumber[] remainders = new BigNumber[] { (BigNumber)0, (BigNumber)0 };
                        int step = 0;
                        BigNumber dividend = modulus;
                        BigNumber divisor = value;
                        var reducer = new ModularReducer(modulus);
                        while (divisor != 0u)
                        {
                            // Each coefficient update uses the quotient from two steps back, so
                            // updates only begin on the third pass.
                            if (step > 1)
                            {
                                BigNumber next = reducer.Difference(coefficients[0], coefficients[1] * quotients[0]);
                                coefficients[0] = coefficients[1];
                                coefficients[1] = next;
                            }
                            BigNumber[] division = DivideWithRemainder(dividend, divisor);
                            quotients[0] = quotients[1];
                            quotients[1] = division[0];
                            remainders[0] = remainders[1];
                            remainders[1] = division[1];
                            dividend = divisor;
                            divisor = division[1];
                            step++;
                        }
                        // The last non-zero remainder is the GCD. An inverse exists only when it
                        // is 1. The single-word path returns 0 in that case instead of throwing.
                        if (remainders[0] != 1u)
                            throw new ArithmeticException(CryptoNative.CryptoUtilities.DecryptString(17230));
                        return reducer.Difference(coefficients[0], coefficients[1] * quotients[0]);
                    }
                }
            }

        }

        private static class LicenseCallbacks
        {
            public static IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinished;
            public static Func<object, bool> ObjectFilter;
        }

        #region Declared structures

        /// <summary>
        /// Field order and inline sizes define the native memory layout. Changing either shifts
        /// every later field.
        /// </summary>
        internal struct AdapterInfoNative
        {
            public IntPtr Next;
            public int ComboIndex;

            [MarshalAs(
                UnmanagedType.ByValTStr,
                SizeConst = 260)]
            public string AdapterName;

            [MarshalAs(
                UnmanagedType.ByValTStr,
                SizeConst = 132)]
            public string Description;

            public uint AddressLength;

            [MarshalAs(
                UnmanagedType.ByValArray,
                SizeConst = 8)]
            public byte[] Address;

            public int Index;
            public uint Type;
            public uint DhcpEnabled;
            public IntPtr CurrentIpAddress;
            public CustomLicenseProvider.NativeCallbackInfo IpAddressList;
            public CustomLicenseProvider.NativeCallbackInfo GatewayList;
            public CustomLicenseProvider.NativeCallbackInfo DhcpServer;
            /// <summary>
            /// A bool field is marshalled as a 4-byte value by default.
            /// </summary>
            public bool HaveWins;
            public CustomLicenseProvider.NativeCallbackInfo PrimaryWinsServer;
            public CustomLicenseProvider.NativeCallbackInfo SecondaryWinsServer;
            public int LeaseObtained;
            public int LeaseExpires;
        }

        internal struct NativeCallbackInfo
        {
            public IntPtr Next;
            /// <summary>
            /// Both strings are inline 16-character buffers. Longer text is truncated when
            /// marshalled.
            /// </summary>
            public CustomLicenseProvider.FixedString16 IpAddress;
            public CustomLicenseProvider.FixedString16 IpMask;
            public int Context;
        }

        internal struct FixedString16
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Value;
        }
        #endregion

        internal interface QueryRecord
        {
            CustomLicenseProvider.LicenseItem this[string name] { get; }

            CustomLicenseProvider.QueryRecord Properties { get; }
        }
    }
}
namespace App.Attributes
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Several instances may be applied to one target, and none is inherited by derived types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property
                    | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
    [ComVisibleAttribute(true)]
    internal sealed class BuildOptionsAttribute : Attribute
    {
        public BuildOptionsAttribute()
        {
            this.obfuscation = true;
            this.method = true;
            this.variable = true;
            this.rename = "";
        }

        public bool Obfuscation
        {
            get
            {
                return this.obfuscation;
            }
            set
            {
                this.obfuscation = value;
            }
        }

        public bool Method
        {
            get
            {
                return this.method;
            }
            set
            {
                this.method = value;
            }
        }

        public bool Variable
        {
            get
            {
                return this.variable;
            }
            set
            {
                this.variable = value;
            }
        }

        public string Rename
        {
            get
            {
                return this.rename;
            }
            set
            {
                this.rename = value;
            }
        }

        private bool obfuscation;
        private bool method;
        private bool variable;
        private string rename;
    }
}
namespace IntelliLock
{
    using System;

    /// <summary>
    /// This is a marker with no members, allowed once per type and not inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed class DialogBoxAttribute : Attribute
    {
    }
}
namespace IntelliLock.Licensing
{
    internal class HardwareID
    {
        public static string GetHardwareID(bool useComponent1, bool useComponent2, bool useComponent3, bool useComponent4, bool useComponent5, bool useComponent6)
        {
            // The lock keeps initialization and ID computation from running concurrently with
            // other holders of SyncRoot.
            lock (global::Licensing.CustomLicenseProvider.SyncRoot)
            {
                global::Licensing.CustomLicenseProvider.EnsureInitialized(false);
                // ComputeHardwareId takes the components in a different order, with the second
                // flag in fourth position. Keep this argument order, or the ID is built from the
                // wrong components.
                return global::Licensing.CustomLicenseProvider.ComputeHardwareId(useComponent1, useComponent3, useComponent4, useComponent2, useComponent5, useComponent6);
            }
        }

        public static void ValidateHardwareID(string hardwareId, out bool component1Matches, out bool component2Matches, out bool component3Matches, out bool component4Matches, out bool component5Matches, out bool component6Matches)
        {
            global::Licensing.CustomLicenseProvider.ComparisonOptions options = new global::Licensing.CustomLicenseProvider.ComparisonOptions();
            options.CompareComponent1 = true;
            options.CompareComponent2 = true;
            options.CompareComponent3 = true;
            options.CompareComponent4 = true;
            options.CompareComponent5 = true;
            options.CompareComponent6 = true;
            options.HardwareId = hardwareId;
            // These start false, so a component the comparison leaves untouched reports as not
            // matching.
            var first = false;
            var second = false;
            var third = false;
            var fourth = false;
            var fifth = false;
            var sixth = false;
            global::Licensing.CustomLicenseProvider.CompareHardwareId(0, options, ref first, ref second, ref third, ref fourth, ref fifth, ref sixth);
            // CompareHardwareId reports in the same shifted order, so its second, third and fourth
            // results map to components 3, 4 and 2.
            component1Matches = first;
            component2Matches = fourth;
            component3Matches = second;
            component4Matches = third;
            component5Matches = fifth;
            component6Matches = sixth;
        }
    }
}
