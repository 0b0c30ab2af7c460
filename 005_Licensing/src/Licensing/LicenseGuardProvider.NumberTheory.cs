/*
 * Supplies modular arithmetic for the nested BigNumber type, plus delegate slots, native-layout
 * structs and a keyed configuration interface. GreatestCommonDivisor runs Euclid's algorithm on
 * BigNumber values, then finishes with binary GCD on uint. ModularInverse sends one-word moduli to
 * SmallModularInverse and otherwise runs extended Euclid, reducing coefficients through a
 * ModularReducer.
 */
#pragma warning disable CA1416

using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Licensing
{
  internal partial class LicenseGuardProvider : LicenseProvider
  { internal partial class BigNumber
    { private sealed partial class NumberTheory
      { public static BigNumber GreatestCommonDivisor(BigNumber a, BigNumber b)
        { BigNumber first = a;
          BigNumber second = b;
          BigNumber previous = second;
          // Runs full-width Euclidean steps until first fits in one word; previous holds the last
          // nonzero value, so a zero remainder returns it.
          while (first.DataLength > 1)
          { previous = first;
            first = second % first;
            second = previous; }
          if (first == 0)
          { return previous;
          }
          // Reducing the other operand modulo the one-word value lets the rest run on 32-bit
          // integers.
          uint x = first.Data[0]; uint y = second % x; int shift = 0;
          // Shared factors of two are counted in shift and restored by the final left shift.
          while (((y | x) & 1) == 0)
          { y >>= 1;
            x >>= 1;
            shift += 1; }
          while (y != 0)
          { while ((y & 1) == 0)
            { y >>= 1;
            }
            while ((x & 1) == 0)
            { x >>= 1;
            }
            // Both values are odd here, so the difference is even and the shift is exact; y = 15,
            // x = 9 gives y = 3, then x = 3, then y = 0.
            if (y >= x)
            { y = y - x >> 1;
            } else
            { x = x - y >> 1;
            } }
          return x << shift;
        }

        /// <summary>
        /// Extended Euclid on one-word values; returns 0 when a zero divisor or remainder ends the
        /// search. For 3 mod 7, previousCoefficient becomes 2 and divisor 1, giving 7 - 2 = 5, and
        /// 3 * 5 = 15 ≡ 1.
        /// </summary>
        public static uint SmallModularInverse(BigNumber value, uint modulus)
        { uint divisor = modulus;
          uint remainder = value % modulus;
          uint previousCoefficient = 0;
          uint coefficient = 1;
          while (remainder != 0)
          { if (remainder == 1)
            { return coefficient;
            }
            previousCoefficient += divisor / remainder * coefficient;
            divisor %= remainder;
            if (divisor == 0)
            { break;
            }
            if (divisor == 1)
            { return modulus - previousCoefficient;
            }
            coefficient += remainder / divisor * previousCoefficient;
            remainder %= divisor; }
          return 0;
        }

        public static BigNumber ModularInverse(BigNumber value, BigNumber modulus)
        { if (modulus.DataLength == 1)
          { return SmallModularInverse(value, modulus.Data[0]);
          }
          // Coefficient updates use the quotient from two divisions back, so they start at step 2
          // and run once more after the loop.
          BigNumber[] coefficients = new BigNumber[] { 0, 1 };
          BigNumber[] quotients = new BigNumber[2];
          BigNumber[] remainders = new BigNumber[]{0, 0};
          int step = 0;
          BigNumber dividend = modulus;
          BigNumber divisor = value;
          BigNumber.ModularReducer reducer = new BigNumber.ModularReducer(modulus);
          while (divisor != 0)
          { if (step > 1)
            { BigNumber next = reducer.Subtract(coefficients[0], coefficients[1] * quotients[0]);
              coefficients[0] = coefficients[1];
              coefficients[1] = next; }
            // Index 0 is the quotient and index 1 the remainder.
            BigNumber[] division = DivideWithRemainder(dividend, divisor);
            quotients[0] = quotients[1];
            quotients[1] = division[0];
            remainders[0] = remainders[1];
            remainders[1] = division[1];
            dividend = divisor;
            divisor = division[1];
            step += 1; }
          // remainders[1] is zero on exit, so remainders[0] is the GCD; any value but 1 means no
          // inverse.
          if (remainders[0] != 1)
          { throw new System.ArithmeticException(StringSupport.StringLookup.GetString(11610));
          }
          return reducer.Subtract(coefficients[0], coefficients[1] * quotients[0]);
        } } }

    private static class DelegateCache
    { public static IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinished;
      public static Func<object, bool> ObjectFilter; }

    [StructLayout(LayoutKind.Sequential, Pack = 0)]internal struct NativeHandleInfo
    {
      public nint Next;
      public FixedNameBuffer IpAddress;
      public FixedNameBuffer IpMask;
      public int Context; }

    [StructLayout(LayoutKind.Sequential, Pack = 0)]internal struct FixedNameBuffer
    {
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
      public string Value;
    }

    /// <summary>
    /// Fields are marshalled inline in declaration order, so reordering or resizing them changes
    /// the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 0)]internal struct AdapterInfo
    { public nint Next;
      public int ComboIndex;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
      public string AdapterName;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
      public string Description;
      public uint AddressLength;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
      public byte[]Address;
      public int Index;
      public uint Type;
      public uint DhcpEnabled;
      public nint CurrentIpAddress;
      public NativeHandleInfo IpAddressList;
      public NativeHandleInfo GatewayList;
      public NativeHandleInfo DhcpServer;
      public bool HaveWins;
      public NativeHandleInfo PrimaryWinsServer;
      public NativeHandleInfo SecondaryWinsServer;
      public int LeaseObtained;
      public int LeaseExpires; }

    /// <summary>
    /// Properties returns a nested section with the same keyed lookup.
    /// </summary>
    internal interface IConfigSection
    { ConfigValue this[string key] { get; }
      IConfigSection Properties { get; } } }
}
