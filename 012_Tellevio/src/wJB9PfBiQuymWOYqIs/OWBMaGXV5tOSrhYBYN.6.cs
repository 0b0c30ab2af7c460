/*
 * Provides number-theory helpers for the license provider's nested big-integer type: a greatest
 * common divisor and a modular inverse. It also declares sequential structs laid out like the
 * Win32 IP_ADAPTER_INFO and IP_ADDR_STRING records, a pair of static delegate slots, and a
 * string-indexed property interface. The GCD runs multiword Euclid until the divisor fits in one
 * word, then finishes with a binary GCD on uints. The multiword inverse hands off to the
 * single-word inverse when the modulus has one word.
 */
using System;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using IntelliLock.Licensing;
using IntelliLock.Licensing.Extensions;

namespace wJB9PfBiQuymWOYqIs
{
	internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
	{
		internal partial class CNR0Y5QGI1kSaCCmCNC
		{
			private sealed partial class zuKt0HQpMcavxWh1VT3
			{
				/// <summary>
				/// Returns the greatest common divisor. Euclid's remainder loop runs while the
				/// divisor spans more than one word, and a zero divisor means the previous value
				/// already divides evenly. Example for the word stage with left 12 and right 18:
				/// one shared factor of two gives shift 1 and the pair 6, 9; the odd-reduction
				/// steps converge on 3, so 3 &lt;&lt; 1 = 6 is returned.
				/// </summary>
				public static CNR0Y5QGI1kSaCCmCNC kTP1wIAtum(CNR0Y5QGI1kSaCCmCNC c, CNR0Y5QGI1kSaCCmCNC e)
				{
					CNR0Y5QGI1kSaCCmCNC divisor = c;
					CNR0Y5QGI1kSaCCmCNC dividend = e;
					CNR0Y5QGI1kSaCCmCNC previous = dividend;
					while (divisor._RegistryFacade > 1)
					{
						previous = divisor;
						divisor = dividend % divisor;
						dividend = previous;
					}
					if (divisor == 0)
					{
						return previous;
					}
					uint right = divisor.m_QueueFacade[0];
					uint left = dividend % right;
					int shift = 0;
					while (((left | right) & 1) == 0)
					{
						left >>= 1;
						right >>= 1;
						shift++;
					}
					while (left != 0)
					{
						while ((left & 1) == 0)
						{
							left >>= 1;
						}
						while ((right & 1) == 0)
						{
							right >>= 1;
						}
						if (left >= right)
						{
							// The difference of two odd values is even, so halving it at once
							// drops a factor of two that is sure to be there.
							left = (left - right) >> 1;
						}
						else
						{
							right = (right - left) >> 1;
						}
					}
					return right << shift;
				}

				/// <summary>
				/// Returns the inverse of c modulo e, or 0 when none exists, using extended Euclid
				/// with two alternating unsigned coefficients. Example c 3, e 7: the remainder is
				/// 3, low becomes 2 and the modulus becomes 1, so 7 - 2 = 5 is returned, and 3 × 5
				/// = 15 ≡ 1 (mod 7).
				/// </summary>
				public static uint RZt1Hp5iOx(CNR0Y5QGI1kSaCCmCNC c, uint e)
				{
					uint modulus = e;
					uint remainder = c % e;
					uint lowCoefficient = 0u;
					uint highCoefficient = 1u;
					while (remainder != 0)
					{
						if (remainder == 1)
						{
							return highCoefficient;
						}
						lowCoefficient += modulus / remainder * highCoefficient;
						modulus %= remainder;
						if (modulus == 0)
						{
							// A zero modulus means the remainder, which is not 1, divides it, so
							// the gcd exceeds 1 and there is no inverse.
							break;
						}
						if (modulus == 1)
						{
							return e - lowCoefficient;
						}
						highCoefficient += remainder / modulus * lowCoefficient;
						remainder %= modulus;
					}
					return 0u;
				}

				/// <summary>
				/// Multiword inverse of c modulo e that keeps only the last two quotients,
				/// remainders and coefficients. Each new coefficient comes from the two before it
				/// and the quotient from two steps back, combined through the reducer built on e,
				/// so updates begin on the third pass. The last nonzero remainder must be 1,
				/// otherwise an ArithmeticException is thrown.
				/// </summary>
				public static CNR0Y5QGI1kSaCCmCNC ijb1Vtgn1H(CNR0Y5QGI1kSaCCmCNC c, CNR0Y5QGI1kSaCCmCNC e)
				{
					if (e._RegistryFacade == 1)
					{
						return RZt1Hp5iOx(c, e.m_QueueFacade[0]);
					}
					CNR0Y5QGI1kSaCCmCNC[] coefficients = new CNR0Y5QGI1kSaCCmCNC[2]
					{
						0,
						1
					};
					CNR0Y5QGI1kSaCCmCNC[] quotients = new CNR0Y5QGI1kSaCCmCNC[2];
					CNR0Y5QGI1kSaCCmCNC[] remainders = new CNR0Y5QGI1kSaCCmCNC[2]
					{
						0,
						0
					};
					int step = 0;
					CNR0Y5QGI1kSaCCmCNC dividend = e;
					CNR0Y5QGI1kSaCCmCNC divisor = c;
					Kj4nL2QcXxYPfKsYSmQ reducer = new Kj4nL2QcXxYPfKsYSmQ(e);
					while (divisor != 0)
					{
						if (step > 1)
						{
							CNR0Y5QGI1kSaCCmCNC nextCoefficient = reducer.ecDyJuoVQZ(coefficients[0], coefficients[1] * quotients[0]);
							coefficients[0] = coefficients[1];
							coefficients[1] = nextCoefficient;
						}
						// Element 0 is used as the quotient and element 1 as the remainder.
						CNR0Y5QGI1kSaCCmCNC[] division = umiyzkfAVL(dividend, divisor);
						quotients[0] = quotients[1];
						quotients[1] = division[0];
						remainders[0] = remainders[1];
						remainders[1] = division[1];
						dividend = divisor;
						divisor = division[1];
						step++;
					}
					if (remainders[0] != 1)
					{
						throw new ArithmeticException(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(11610));
					}
					return reducer.ecDyJuoVQZ(coefficients[0], coefficients[1] * quotients[0]);
				}

				public zuKt0HQpMcavxWh1VT3()
				{
					XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
				}
			}
		}

		private static class CjymxDQ9phwCklfmGkj
		{
			public static EvaluationMonitor.LicenseCheckFinishedEventHandler iw;

			public static Func<object, bool> ix;
		}

		/// <summary>
		/// Field order and the inline fixed-size strings and byte array follow IP_ADAPTER_INFO, so
		/// the struct can be marshalled directly from native adapter lists.
		/// </summary>
		internal struct aPKBUPo4WxLYDJ4XCc
		{
			public IntPtr m_ImporterFacade;

			public int m_AdapterFacade;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string _WorkerFacade;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string m_EventFacade;

			public uint _IdentifierFacade;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] _TestsFacade;

			public int mockFacade;

			public uint listenerFacade;

			public uint m_FieldFacade;

			public IntPtr _IssuerFacade;

			public GDdworzJhsjWcVUlGF broadcasterFacade;

			public GDdworzJhsjWcVUlGF m_ParameterFacade;

			public GDdworzJhsjWcVUlGF _RequestFacade;

			public bool m_AuthenticationFacade;

			public GDdworzJhsjWcVUlGF _HelperFacade;

			public GDdworzJhsjWcVUlGF _TaskFacade;

			public int _RulesFacade;

			public int _ConfigurationFacade;
		}

		/// <summary>
		/// Matches IP_ADDR_STRING: a next-entry pointer, address and mask as 16-character inline
		/// strings, then a context value.
		/// </summary>
		internal struct GDdworzJhsjWcVUlGF
		{
			public IntPtr _TagFacade;

			public MkG2siQUy36DM2DUaUH m_UtilsFacade;

			public MkG2siQUy36DM2DUaUH prototypeFacade;

			public int m_TokenFacade;
		}

		internal struct MkG2siQUy36DM2DUaUH
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string structFacade;
		}

		/// <summary>
		/// Properties returns the same interface type, so lookups by name can be nested.
		/// </summary>
		internal interface pUjarH3628ucsRw6N3
		{
			mSx4Vtu6Xu9OT41rGY this[string p0] { get; }

			pUjarH3628ucsRw6N3 Properties { get; }
		}
	}
}
