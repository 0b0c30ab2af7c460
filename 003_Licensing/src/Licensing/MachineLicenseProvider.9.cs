/*
 * Declares sequential-layout structs that mirror a native adapter-information record and its
 * embedded address blocks, each linked to the next through a `Next` pointer. It also declares a
 * holder for two process-wide callbacks and an indexed license-node interface. The rest is
 * big-number modular arithmetic: a greatest-common-divisor routine, and a modular inverse that
 * handles a one-word modulus directly. For a larger modulus it runs an extended Euclidean loop
 * over `DivideWithRemainder` and a `ModularReducer` built on that modulus.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using IntelliLock.Licensing;


namespace Licensing
{
    partial class MachineLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Field order and the fixed marshalled sizes must match the native record exactly, or
        /// every later field would be read at the wrong offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct AdapterInfoHeader
        {
            public IntPtr Next;            
            public int ComboIndex;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string AdapterName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string Description;
            public UInt32 AddressLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Address;
            public int Index;
            public UInt32 Type;
            public UInt32 DhcpEnabled;
            public IntPtr CurrentIpAddress;
            public NativeLicenseBlock IpAddressList;
            public NativeLicenseBlock GatewayList;
            public NativeLicenseBlock DhcpServer;
            public bool HaveWins;
            public NativeLicenseBlock PrimaryWinsServer;
            public NativeLicenseBlock SecondaryWinsServer;
            public int LeaseObtained;
            public int LeaseExpires;
        }

        /// <summary>
        /// C# structs default to sequential layout, so this inline 16-character buffer occupies a
        /// fixed slot inside `NativeLicenseBlock`.
        /// </summary>
        internal struct FixedTagBuffer
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Value;
        }
      
        /// <summary>
        /// Five of these blocks are embedded inline in `AdapterInfoHeader`, and `Next` can point at
        /// further blocks in unmanaged memory.
        /// </summary>
        [StructLayout (LayoutKind.Sequential)]
        internal struct NativeLicenseBlock
        {
            public IntPtr Next;
            public FixedTagBuffer IpAddress;
            public FixedTagBuffer IpMask;
            public int Context;
        }

        /// <summary>
        /// These static fields are shared across the whole process and stay null until something
        /// assigns them.
        /// </summary>
        private static class LicenseCallbacks
        {
            public static EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinishedHandler;
            public static Func<object, bool> ObjectPredicate;
        }


        internal interface ILicenseNode
        {
            LicenseEntry this[string p0] { get; }
            ILicenseNode Properties { get; }
        }
        

        internal partial class BigNumber
        {
            private sealed partial class ModularArithmetic
            {
                /// <summary>
                /// Runs Euclid's remainder steps on big numbers until `w` fits in one word, then
                /// finishes with binary GCD on 32-bit words. For example, 12 and 18 give z=12 and
                /// aa=6, both halve once (ab=1), and the odd part 3 shifted back gives 6. If `l` is
                /// zero it returns `u`, because y starts as u.
                /// </summary>
                public static MachineLicenseProvider.BigNumber GreatestCommonDivisor(MachineLicenseProvider.BigNumber l, MachineLicenseProvider.BigNumber u)
                {
                    MachineLicenseProvider.BigNumber w = l;
                    MachineLicenseProvider.BigNumber x = u;
                    MachineLicenseProvider.BigNumber y = x;
                    while (w.length > 1u)
                    {
                        y = w;
                        w = x % w;
                        x = y;
                    }
                    // A zero remainder means the previous divisor, kept in y, is already the GCD.
                    if (w == 0u)
                    {
                        return y;
                    }
                    // Reduces the big `x` modulo the one-word `w` so the rest works purely on
                    // uints.
                    uint z = w.data[0];
                    uint aa = x % z;
                    int ab = 0;
                    // Counts the factors of two shared by both values in `ab`; the result is
                    // shifted left by `ab` on return to restore them.
                    while (((aa | z) & 1u) == 0u)
                    {
                        aa >>= 1;
                        z >>= 1;
                        ab++;
                    }
                    while (aa != 0u)
                    {
                        while ((aa & 1u) == 0u)
                        {
                            aa >>= 1;
                        }
                        while ((z & 1u) == 0u)
                        {
                            z >>= 1;
                        }
                        // Both values are odd here, so their difference is even and can be halved
                        // at once without losing any odd factor.
                        if (aa >= z)
                        {
                            aa -= z;
                            aa >>= 1;
                        }
                        else
                        {
                            z -= aa;
                            z >>= 1;
                        }
                    }
                    return (MachineLicenseProvider.BigNumber)(z << ab);
                }

                /// <summary>
                /// Extended Euclid on words with unsigned coefficients, returning `z`, or `u - y`
                /// when the other remainder reaches 1. For l=3, u=7, y becomes 2 and w becomes 1,
                /// so it returns 5, since 3·5=15≡1 mod 7. It returns 0 when no inverse exists,
                /// including when l%u is 0.
                /// </summary>
                public static uint ModularInverseWord(MachineLicenseProvider.BigNumber l, uint u)
                {
                    uint w = u;
                    uint x = l % u;
                    uint y = 0u;
                    uint z = 1u;
                    while (x != 0u)
                    {
                        if (x == 1u)
                        {
                            return z;
                        }
                        y += w / x * z;
                        w %= x;
                        if (w == 0u)
                        {
                            break;
                        }
                        if (w == 1u)
                        {
                            return u - y;
                        }
                        z += x / w * y;
                        x %= w;
                    }
                    return 0u;
                }

                /// <summary>
                /// For a multi-word modulus, each coefficient update uses the quotient from two
                /// steps earlier (`x[0]`). The first two rounds therefore only collect quotients,
                /// and one update is still pending after the loop.
                /// </summary>
                public static MachineLicenseProvider.BigNumber ModularInverseBig(MachineLicenseProvider.BigNumber l, MachineLicenseProvider.BigNumber u)
                {
                    if (u.length == 1u)
                    {
                        return (MachineLicenseProvider.BigNumber)MachineLicenseProvider.BigNumber.ModularArithmetic.ModularInverseWord(l, u.data[0]);
                    }
                    MachineLicenseProvider.BigNumber[] w = new MachineLicenseProvider.BigNumber[]
                    {
                    0,
                    1
                    };
                    MachineLicenseProvider.BigNumber[] x = new MachineLicenseProvider.BigNumber[2];
                    MachineLicenseProvider.BigNumber[] y = new MachineLicenseProvider.BigNumber[]
                    {
                    0,
                    0
                    };
                    int z = 0;
                    MachineLicenseProvider.BigNumber aa = u;
                    MachineLicenseProvider.BigNumber ab = l;
                    MachineLicenseProvider.BigNumber.ModularReducer ac = new MachineLicenseProvider.BigNumber.ModularReducer(u);
                    while (ab != 0u)
                    {
                        if (z > 1)
                        {
                            MachineLicenseProvider.BigNumber ae = ac.SubtractModulo(w[0], w[1] * x[0]);
                            w[0] = w[1];
                            w[1] = ae;
                        }
                        MachineLicenseProvider.BigNumber[] ad = MachineLicenseProvider.BigNumber.DivideWithRemainder(aa, ab);
                        x[0] = x[1];
                        x[1] = ad[0];
                        y[0] = y[1];
                        y[1] = ad[1];
                        aa = ab;
                        ab = ad[1];
                        z++;
                    }
                    // `y[0]` holds the last nonzero remainder, which is the GCD. Any value other
                    // than 1 means `l` has no inverse modulo `u`.
                    if (y[0] != 1u)
                    {
                        throw new ArithmeticException(LicenseHelpers.StringResources.GetString(11668));
                    }
                    // Applies the coefficient update that the loop left pending.
                    return ac.SubtractModulo(w[0], w[1] * x[0]);
                }
            }
        }
    }
}
