using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using IntelliLock.Licensing;

namespace Licensing
{
	internal partial class EvaluationLicenseProvider : LicenseProvider
	{
		private static class DelegateCache
		{
			public static EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinished;

			public static Func<object, bool> ValidationFilter;
		}

		internal interface ISettingsNode
		{
			EvaluationLicenseProvider.ISettingsNode Properties { get; }

			EvaluationLicenseProvider.ObjectWrapper this[string p0] { get; }
		}

		/// <summary>
		/// Field order, types and the SizeConst values fix the marshalled layout, so reordering,
		/// adding or resizing fields shifts every later field when native data is read.
		/// </summary>
		internal struct AdapterInfoBuffer
		{
			public nint m_ObserverDatabase;

			public int m_SerializerDatabase;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string _BridgeDatabase;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string merchantDatabase;

			public uint _EventDatabase;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] m_BaseDatabase;

			public int _PrototypeDatabase;

			public uint _MappingDatabase;

			public uint helperDatabase;

			public nint m_StrategyDatabase;

			public EvaluationLicenseProvider.NativeContext _QueueDatabase;

			public EvaluationLicenseProvider.NativeContext proxyDatabase;

			public EvaluationLicenseProvider.NativeContext m_PredicateDatabase;

			public bool _RuleDatabase;

			public EvaluationLicenseProvider.NativeContext advisorDatabase;

			public EvaluationLicenseProvider.NativeContext paramsDatabase;

			public int m_ProducerDatabase;

			public int _RulesDatabase;
		}

		internal struct NativeContext
		{
			public nint m_PrinterDatabase;

			public EvaluationLicenseProvider.NativeNameBuffer _DescriptorDatabase;

			public EvaluationLicenseProvider.NativeNameBuffer m_ProcessDatabase;

			public int _ConnectionDatabase;
		}

		internal struct NativeNameBuffer
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string _ComposerDatabase;
		}

		internal partial class BigNumber
		{
			private sealed partial class BigNumberMath
			{
				public BigNumberMath()
				{
					RuntimeGuard.Initialize();
				}

				/// <summary>
				/// Despite the name, this moves words toward index zero and drops low bits,
				/// dividing by 2 to the power of shift. With shift 37 each result word takes bits
				/// from source words one place higher, shifted down 5 bits.
				/// </summary>
				public static EvaluationLicenseProvider.BigNumber ShiftLeft(EvaluationLicenseProvider.BigNumber value, int shift)
				{
					if (shift == 0)
					{
						return new EvaluationLicenseProvider.BigNumber(value);
					}
					// wordShift must not exceed the used word count, or the unsigned length below
					// wraps.
					int wordShift = shift >> 5;
					int bitShift = shift & 31;
					// The extra top word stays zero and Normalize trims it.
					EvaluationLicenseProvider.BigNumber result = new EvaluationLicenseProvider.BigNumber(EvaluationLicenseProvider.BigNumber.Sign.Positive, value._ListDatabase - (uint)wordShift + 1U);
					uint index = (uint)(result.m_TestDatabase.Length - 1);
					if (bitShift != 0)
					{
						uint carry = 0U;
						// Walks from the high end down so the bits that fall out of each word can
						// carry into the word below.
						while (index-- > 0U)
						{
							uint word = value.m_TestDatabase[(int)(index + (uint)wordShift)];
							result.m_TestDatabase[(int)index] = (word >> shift | carry);
							// The shift count is masked to 5 bits, so for a whole shift (bitShift
							// 0) this would not clear; that case takes the other branch.
							carry = word << 32 - shift;
						}
					}
					else
					{
						while (index-- > 0U)
						{
							result.m_TestDatabase[(int)index] = value.m_TestDatabase[(int)(index + (uint)wordShift)];
						}
					}
					result.Normalize();
					return result;
				}

				/// <summary>
				/// The result has one extra word for the final carry. The do loop reads word 0 even
				/// when the used length is zero.
				/// </summary>
				public static EvaluationLicenseProvider.BigNumber MultiplyBySmall(EvaluationLicenseProvider.BigNumber value, uint factor)
				{
					EvaluationLicenseProvider.BigNumber result = new EvaluationLicenseProvider.BigNumber(EvaluationLicenseProvider.BigNumber.Sign.Positive, value._ListDatabase + 1U);
					uint index = 0U;
					ulong carry = 0UL;
					do
					{
						// Cannot overflow: (2^32-1)^2 + (2^32-1) is less than 2^64.
						carry += (ulong)value.m_TestDatabase[(int)index] * (ulong)factor;
						result.m_TestDatabase[(int)index] = (uint)carry;
						carry >>= 32;
						index++;
					}
					while (index < value._ListDatabase);
					result.m_TestDatabase[(int)index] = (uint)carry;
					result.Normalize();
					return result;
				}

				/// <summary>
				/// Adds left times right into target, each left word's row starting one word
				/// higher. target needs leftLength + rightLength words from targetOffset. The final
				/// carry of a row is stored, not added, so the word above each row must be zero
				/// beforehand, as in a zeroed target.
				/// </summary>
				public static void MultiplyAccumulate(uint[] left, uint leftOffset, uint leftLength, uint[] right, uint rightOffset, uint rightLength, uint[] target, uint targetOffset)
				{
					uint leftIndex = leftOffset;
					uint leftEnd = leftIndex + leftLength;
					uint rightStart = rightOffset;
					uint rightEnd = rightStart + rightLength;
					uint targetStart = targetOffset;
					while (leftIndex < leftEnd)
					{
						if (left[(int)leftIndex] != 0U)
						{
							ulong carry = 0UL;
							uint targetIndex = targetStart;
							uint rightIndex = rightStart;
							while (rightIndex < rightEnd)
							{
								// Worst case (2^32-1)^2 + 2(2^32-1) equals 2^64-1, so the sum fits
								// in a ulong.
								carry += (ulong)left[(int)leftIndex] * (ulong)right[(int)rightIndex] + (ulong)target[(int)targetIndex];
								target[(int)targetIndex] = (uint)carry;
								carry >>= 32;
								rightIndex += 1U;
								targetIndex += 1U;
							}
							if (carry != 0UL)
							{
								target[(int)targetIndex] = (uint)carry;
							}
						}
						leftIndex += 1U;
						targetStart += 1U;
					}
				}

				/// <summary>
				/// Same as above, but writes stop after targetLength words, so the product is kept
				/// only modulo 2^(32*targetLength) and higher carries are dropped.
				/// </summary>
				public static void MultiplyAccumulateBounded(uint[] left, int leftOffset, int leftLength, uint[] right, int rightOffset, int rightLength, uint[] target, int targetOffset, int targetLength)
				{
					uint leftIndex = (uint)leftOffset;
					uint leftEnd = leftIndex + (uint)leftLength;
					uint rightStart = (uint)rightOffset;
					uint rightEnd = rightStart + (uint)rightLength;
					uint targetStart = (uint)targetOffset;
					uint targetEnd = targetStart + (uint)targetLength;
					while (leftIndex < leftEnd)
					{
						if (left[(int)leftIndex] != 0U)
						{
							ulong carry = 0UL;
							uint targetIndex = targetStart;
							uint rightIndex = rightStart;
							while (rightIndex < rightEnd && targetIndex < targetEnd)
							{
								carry += (ulong)left[(int)leftIndex] * (ulong)right[(int)rightIndex] + (ulong)target[(int)targetIndex];
								target[(int)targetIndex] = (uint)carry;
								carry >>= 32;
								rightIndex += 1U;
								targetIndex += 1U;
							}
							if (carry != 0UL && targetIndex < targetEnd)
							{
								target[(int)targetIndex] = (uint)carry;
							}
						}
						leftIndex += 1U;
						targetStart += 1U;
					}
				}

				/// <summary>
				/// Euclid on full numbers until the divisor fits one word, then binary GCD on
				/// 32-bit values.
				/// </summary>
				public static EvaluationLicenseProvider.BigNumber GreatestCommonDivisor(EvaluationLicenseProvider.BigNumber first, EvaluationLicenseProvider.BigNumber second)
				{
					EvaluationLicenseProvider.BigNumber divisor = first;
					EvaluationLicenseProvider.BigNumber dividend = second;
					EvaluationLicenseProvider.BigNumber previous = dividend;
					while (divisor._ListDatabase > 1U)
					{
						previous = divisor;
						divisor = dividend % divisor;
						dividend = previous;
					}
					// A zero remainder means the previous divisor is the GCD.
					if (divisor == 0U)
					{
						return previous;
					}
					uint smallDivisor = divisor.m_TestDatabase[0];
					uint remainder = dividend % smallDivisor;
					int commonShift = 0;
					// Counts the factors of two both share; they are restored by the final shift.
					while (((remainder | smallDivisor) & 1U) == 0U)
					{
						remainder >>= 1;
						smallDivisor >>= 1;
						commonShift++;
					}
					while (remainder != 0U)
					{
						while ((remainder & 1U) == 0U)
						{
							remainder >>= 1;
						}
						while ((smallDivisor & 1U) == 0U)
						{
							smallDivisor >>= 1;
						}
						if (remainder >= smallDivisor)
						{
							// The difference of two odd values is even, so halving loses nothing.
							remainder = (remainder - smallDivisor >> 1);
						}
						else
						{
							smallDivisor = (smallDivisor - remainder >> 1);
						}
					}
					return smallDivisor << commonShift;
				}

				/// <summary>
				/// Extended Euclid that tracks only coefficient magnitudes with alternating signs.
				/// Returns 0 when no inverse exists. Example: value 3, modulus 7 gives 7 - 2 = 5,
				/// and 3*5 = 15 = 1 mod 7.
				/// </summary>
				public static uint ModularInverseSmall(EvaluationLicenseProvider.BigNumber value, uint modulus)
				{
					uint current = modulus;
					uint remainder = value % modulus;
					uint lowCoefficient = 0U;
					uint highCoefficient = 1U;
					while (remainder != 0U)
					{
						if (remainder == 1U)
						{
							return highCoefficient;
						}
						lowCoefficient += current / remainder * highCoefficient;
						current %= remainder;
						if (current == 0U)
						{
							break;
						}
						if (current == 1U)
						{
							return modulus - lowCoefficient;
						}
						highCoefficient += remainder / current * lowCoefficient;
						remainder %= current;
					}
					return 0U;
				}

				public static EvaluationLicenseProvider.BigNumber ModularInverse(EvaluationLicenseProvider.BigNumber value, EvaluationLicenseProvider.BigNumber modulus)
				{
					if (modulus._ListDatabase == 1U)
					{
						return ModularInverseSmall(value, modulus.m_TestDatabase[0]);
					}
					EvaluationLicenseProvider.BigNumber[] coefficients = new EvaluationLicenseProvider.BigNumber[]
					{
						0,
						1
					};
					EvaluationLicenseProvider.BigNumber[] quotients = new EvaluationLicenseProvider.BigNumber[2];
					EvaluationLicenseProvider.BigNumber[] remainders = new EvaluationLicenseProvider.BigNumber[]
					{
						0,
						0
					};
					int step = 0;
					EvaluationLicenseProvider.BigNumber dividend = modulus;
					EvaluationLicenseProvider.BigNumber divisor = value;
					EvaluationLicenseProvider.BigNumber.ModulusRing ring = new EvaluationLicenseProvider.BigNumber.ModulusRing(modulus);
					while (divisor != 0U)
					{
						// Coefficient updates run two steps behind the divisions, so they need two
						// quotients first.
						if (step > 1)
						{
							EvaluationLicenseProvider.BigNumber next = ring.Difference(coefficients[0], coefficients[1] * quotients[0]);
							coefficients[0] = coefficients[1];
							coefficients[1] = next;
						}
						EvaluationLicenseProvider.BigNumber[] division = DivideWithRemainder(dividend, divisor);
						quotients[0] = quotients[1];
						quotients[1] = division[0];
						remainders[0] = remainders[1];
						remainders[1] = division[1];
						dividend = divisor;
						divisor = division[1];
						step++;
					}
					// remainders[0] holds the last nonzero remainder, the GCD. Anything but 1
					// means no inverse exists.
					if (remainders[0] != 1U)
					{
						throw new ArithmeticException(ResourceStrings.StringLookup.Get(11610));
					}
					return ring.Difference(coefficients[0], coefficients[1] * quotients[0]);
				}
			}
		}
	}
}
