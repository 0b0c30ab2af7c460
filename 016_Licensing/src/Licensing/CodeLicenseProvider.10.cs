/*
 * Provides multi-word integer arithmetic on LargeNumber values, whose 32-bit words sit in
 * m_RefSpecification with consumerSpecification words in use. The multiply routines form each
 * 32x32 product in a 64-bit accumulator, keep the low word and carry the high word into the next
 * step. GreatestCommonDivisor and the modular inverse routines run Euclid-style loops, switching
 * to single-word arithmetic once values fit in one word. The file also declares fixed-layout
 * structs for unmanaged marshaling, a holder of static delegates and a keyed property container
 * interface.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using IntelliLock.Licensing;

namespace Licensing {
    internal partial class CodeLicenseProvider : LicenseProvider {
        internal partial class LargeNumber {
            private sealed partial class NumberOperations {
                public static LargeNumber MultiplyBySmall(LargeNumber i, uint l) {
                    // The result gets one more word than i to hold the final carry; for example,
                    // one word 0xFFFFFFFF times 2 gives 0x1FFFFFFFE, so 0xFFFFFFFE is stored at
                    // index 0 and carry 1 at index 1.
                    LargeNumber s = new LargeNumber(UP9gHiQKqmM9xDmmBpU.kLm1WEOC9B, i.consumerSpecification + 1u);
                    uint u = 0u;
                    ulong y = 0ul;
                    uint z;
                    // A do-while runs at least once, so i must have at least one word in use.
                    do {
                        y += (ulong)i.m_RefSpecification[(int)u] * (ulong)l;
                        s.m_RefSpecification[(int)u] = (uint)y;
                        y >>= 32;
                        z = u + 1u;
                        u = z;
                    }
                    while (z < i.consumerSpecification);
                    s.m_RefSpecification[(int)u] = (uint)y;
                    s.yQJyVmkJEu();
                    return s;
                }
                /// <summary>
                /// Schoolbook multiply-accumulate: the words i[l..l+s) are multiplied by u[y..y+z)
                /// and the product is added into aa starting at index ab, and each outer word moves
                /// the write offset ag up by one.
                /// </summary>
                public static void MultiplyAddMagnitude(uint[] i, uint l, uint s, uint[] u, uint y, uint z, uint[] aa, uint ab) {
                    uint ac = l;
                    uint ad = ac + s;
                    uint ae = y;
                    uint af = ae + z;
                    uint ag = ab;
                    while (ac < ad) {
                        // A zero word adds nothing to aa, so its whole row is skipped.
                        if (i[(int)ac] != 0u) {
                            ulong ah = 0ul;
                            uint ai = ag;
                            uint aj = ae;
                            while (aj < af) {
                                ah += (ulong)i[(int)ac] * (ulong)u[(int)aj] + aa[(int)ai];
                                aa[(int)ai] = (uint)ah;
                                ah >>= 32;
                                aj++;
                                ai++;
                            }
                            if (ah != 0ul) {
                                // The carry is stored, not added, one word past the row; earlier
                                // rows end one word lower, so that slot still holds whatever aa
                                // held at the start, normally zero.
                                aa[(int)ai] = (uint)ah;
                            }
                        }
                        ac++;
                        ag++;
                    }
                }
                /// <summary>
                /// Same scheme as MultiplyAddMagnitude, but writes are limited to aa[ab..ab+ac), so
                /// any product words and carry beyond that window are dropped and only the low part
                /// is kept.
                /// </summary>
                public static void MultiplyAddBounded(uint[] i, int l, int s, uint[] u, int y, int z, uint[] aa, int ab, int ac) {
                    uint ad = (uint)l;
                    uint ae = ad + (uint)s;
                    uint af = (uint)y;
                    uint ag = af + (uint)z;
                    uint ah = (uint)ab;
                    uint ai = ah + (uint)ac;
                    while (ad < ae) {
                        if (i[(int)ad] != 0u) {
                            ulong aj = 0ul;
                            uint ak = ah;
                            for (uint al = af; al < ag && ak < ai; al++, ak++) {
                                aj += (ulong)i[(int)ad] * (ulong)u[(int)al] + aa[(int)ak];
                                aa[(int)ak] = (uint)aj;
                                aj >>= 32;
                            }
                            if (aj != 0ul && ak < ai) {
                                aa[(int)ak] = (uint)aj;
                            }
                        }
                        ad++;
                        ah++;
                    }
                }
                public static LargeNumber GreatestCommonDivisor(LargeNumber i, LargeNumber l) {
                    LargeNumber s = i;
                    LargeNumber u = l;
                    LargeNumber y = u;
                    // Multi-word Euclid: y keeps the previous divisor, so when the remainder s
                    // reaches zero, y is the last nonzero divisor and hence the GCD.
                    while (s.consumerSpecification > 1u) {
                        y = s;
                        s = u % s;
                        u = y;
                    }
                    if (s == 0u) {
                        return y;
                    }
                    // Both values now fit in one word: u % z reduces u to a word, and a binary GCD
                    // finishes the job.
                    uint z = s.m_RefSpecification[0];
                    uint aa = u % z;
                    int ab = 0;
                    // Shared factors of two are removed and counted in ab, then shifted back into
                    // the result; for example, aa=12 and z=18 become 6 and 9 with ab=1, reduce to
                    // 3, and 3<<1 gives 6.
                    while (((aa | z) & 1u) == 0u) {
                        aa >>= 1;
                        z >>= 1;
                        ab++;
                    }
                    while (aa != 0u) {
                        while ((aa & 1u) == 0u) {
                            aa >>= 1;
                        }
                        while ((z & 1u) == 0u) {
                            z >>= 1;
                        }
                        if (aa >= z) {
                            aa = aa - z >> 1;
                        }
                        else {
                            z = z - aa >> 1;
                        }
                    }
                    return (LargeNumber)(z << ab);
                }
                /// <summary>
                /// Single-word extended Euclid that only tracks the coefficients needed for the
                /// inverse. For i=3 and l=7, u=3, y becomes 2 and s becomes 1, so the result is
                /// 7-2=5 (3*5=15≡1 mod 7). It returns 0 when the remainder hits zero without
                /// reaching 1, meaning i and l share a factor.
                /// </summary>
                public static uint ModInverseSmall(LargeNumber i, uint l) {
                    uint s = l;
                    uint u = i % l;
                    uint y = 0u;
                    uint z = 1u;
                    while (u != 0u) {
                        if (u == 1u) {
                            return z;
                        }
                        y += s / u * z;
                        s %= u;
                        if (s == 0u) {
                            break;
                        }
                        if (s == 1u) {
                            // y is a coefficient that stands for a negative value, so subtracting
                            // it from l brings it back into range.
                            return l - y;
                        }
                        z += u / s * y;
                        u %= s;
                    }
                    return 0u;
                }
                public static LargeNumber ModInverse(LargeNumber i, LargeNumber l) {
                    // A one-word modulus goes to the cheaper single-word routine.
                    if (l.consumerSpecification == 1u) {
                        return (LargeNumber)ModInverseSmall(i, l.m_RefSpecification[0]);
                    }
                    // s holds the last two coefficients, u the last two quotients and y the last
                    // two remainders, all shifting one slot each round.
                    LargeNumber[] s = new LargeNumber[2] { 0u, 1u };
                    LargeNumber[] u = new LargeNumber[2];
                    LargeNumber[] y = new LargeNumber[2] { (LargeNumber)0u, 0u };
                    int z = 0;
                    LargeNumber aa = l;
                    LargeNumber ab = i;
                    ModularReducer ac = new ModularReducer(l);
                    while (ab != (LargeNumber)0u) {
                        // The coefficient update needs the quotient from two rounds back, so it
                        // starts only from the third round.
                        if (z > 1) {
                            LargeNumber ae = ac.ecDyJuoVQZ(s[0], s[1] * u[0]);
                            s[0] = s[1];
                            s[1] = ae;
                        }
                        // The second element of the result becomes the next divisor and the newest
                        // remainder.
                        LargeNumber[] ad = umiyzkfAVL(aa, ab);
                        u[0] = u[1];
                        u[1] = ad[0];
                        y[0] = y[1];
                        y[1] = ad[1];
                        aa = ab;
                        ab = ad[1];
                        z++;
                    }
                    // After the loop y[0] is the last nonzero remainder, the GCD; anything other
                    // than 1 means no inverse exists.
                    if (y[0] != (LargeNumber)1u) {
                        throw new ArithmeticException(StringResources.StringLookup.KqT1ttjTA(12224));
                    }
                    // A final coefficient step gives the inverse in terms of the ModularReducer
                    // built on l.
                    return ac.ecDyJuoVQZ(s[0], s[1] * u[0]);
                }

                public NumberOperations()
                {
                    Bootstrapper.Bootstrap.CDB0WNdD4LmRTkQxc2M5();
                }
            }
        }
        /// <summary>
        /// Static delegate slots shared across the provider; they start as null.
        /// </summary>
        private static class CachedDelegates {
            public static EvaluationMonitor.LicenseCheckFinishedEventHandler OnLicenseCheckFinished;
            public static Func<object, bool> ValidationPredicate;
        }
        internal struct NativeDescriptor
        {
            public nint infoSpecification;
            public NativeLabel _ComparatorSpecification;
            public NativeLabel mapSpecification;
            public int m_ImporterSpecification;
        }

        internal struct NativeLabel
        {
            /// <summary>
            /// ByValTStr with SizeConst fixes the string as an inline 16-character buffer, so the
            /// struct has a fixed size when marshaled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string _DicSpecification;
        }

        internal struct IpAdapterInfo
        {
            public nint listSpecification;

            public int m_PoolSpecification;

            /// <summary>
            /// The fixed-size inline strings and byte array give this struct a constant layout, so
            /// it can be marshaled to and from unmanaged memory; changing any size or field order
            /// changes that layout.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string m_CallbackSpecification;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string m_InterceptorSpecification;

            public uint m_InitializerSpecification;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] containerSpecification;
            public int m_FactorySpecification;
            public uint tagSpecification;

            public uint _AccountSpecification;

            public nint _RulesSpecification;

            public NativeDescriptor _StatusSpecification;

            public NativeDescriptor m_PrinterSpecification;

            public NativeDescriptor m_WatcherSpecification;

            public bool _ClientSpecification;

            public NativeDescriptor expressionSpecification;

            public NativeDescriptor _OrderSpecification;
            public int m_PrototypeSpecification;
            public int m_IteratorSpecification;
        }

        internal interface IPropertyContainer
        {
            /// <summary>
            /// A string-keyed indexer plus a nested container of the same interface lets lookups
            /// chain through levels.
            /// </summary>
            PropertyValue this[string p0]
            {
                get;
            }

            IPropertyContainer Properties
            {
                get;
            }
        }
    }
}
