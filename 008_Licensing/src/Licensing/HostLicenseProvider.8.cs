/*
 * Implements multi-word unsigned arithmetic on DispatchCallback values, which hold 32-bit words in
 * _MethodSerializer with a word count in _SerializerSerializer, and declares COM interop types.
 * DivRem does long division one quotient word per step, using the DispatchCallback shift operators
 * to line up the operands. ModInverse runs extended Euclid by calling DivRem at each step, and
 * hands single-word moduli to ModInverseUInt. GreatestCommonDivisor switches from multi-word
 * remainders to a binary method on single words. The interop structs and interfaces fix the field
 * order and vtable slots that the native side expects, and the locator classes return WmiServices
 * through out parameters.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace Licensing
{
	internal partial class HostLicenseProvider : LicenseProvider
	{
		internal partial class DispatchCallback
		{
			private sealed partial class BigNumberMath
			{
				/// <summary>
				/// Returns {quotient, remainder}. Both operands are shifted left by the same bit
				/// count so the quotient is unchanged, and the remainder is shifted back at the
				/// end. Each step estimates one quotient word from the top remainder words,
				/// subtracts that word times the divisor, and adds the divisor back once if the
				/// estimate overshot.
				/// </summary>
				public static DispatchCallback[] DivRem(DispatchCallback dividend, DispatchCallback divisor)
				{
					// When sybYTUF3L2 yields -1, the result is quotient zero with a copy of the
					// dividend as the remainder.
					if (sybYTUF3L2(dividend, divisor) == (SeedKind)(-1))
					{
						return new DispatchCallback[]{ (DispatchCallback)0, new DispatchCallback(dividend) };
					}
					dividend.z2MQKK3mJJ();
					divisor.z2MQKK3mJJ();
					// A one-word divisor goes to pXVY4pCcn6, because the multi-word path below
					// reads the divisor word at count minus 2.
					if (divisor._SerializerSerializer == 1U)
					{
						return pXVY4pCcn6(dividend, divisor._MethodSerializer[0]);
					}
					// One word more than the dividend, leaving room for bits that the normalizing
					// shift pushes past the top word.
					uint remainderLength = dividend._SerializerSerializer + 1U;
					int divisorLength = (int)(divisor._SerializerSerializer + 1U);
					uint mask = m_ExceptionHelper;
					uint topWord = divisor._MethodSerializer[(int)(divisor._SerializerSerializer - 1U)];
					int shift = 0;
					int quotientIndex = (int)(dividend._SerializerSerializer - divisor._SerializerSerializer);
					// Counts how far mask must move right to reach a set bit of topWord; shifting
					// both operands by that count moves the divisor's high bits upward.
					while (mask != 0U && (topWord & mask) == 0U)
					{
						shift++;
						mask >>= 1;
					}
					DispatchCallback quotient = new DispatchCallback((SeedKind)1, dividend._SerializerSerializer - divisor._SerializerSerializer + 1U);
					DispatchCallback remainder = dividend << shift;
					uint[] remainderWords = remainder._MethodSerializer;
					divisor <<= shift;
					// One quotient word per step. For example, with a 4-word dividend and a
					// divisor that keeps 2 words, remainderLength is 5, so 3 steps fill quotient
					// words 2, 1 and 0.
					int steps = (int)(remainderLength - divisor._SerializerSerializer);
					int position = (int)(remainderLength - 1U);
					uint divisorHigh = divisor._MethodSerializer[(int)(divisor._SerializerSerializer - 1U)];
					ulong divisorNext = divisor._MethodSerializer[(int)(divisor._SerializerSerializer - 2U)];
					while (steps > 0)
					{
						// The estimate is the top two remainder words divided by the top divisor
						// word.
						ulong twoWords = ((ulong)remainderWords[position] << 32) + remainderWords[position - 1];
						ulong estimate = twoWords / divisorHigh;
						ulong estimateRemainder = twoWords % divisorHigh;
						// Lowers the estimate while it equals 2^32 (too large for a word) or while
						// the next divisor word shows it is too big against the third remainder
						// word. It stops once estimateRemainder reaches 2^32, because shifting it
						// left by 32 would then overflow 64 bits.
						while (estimate == 4294967296UL || estimate * divisorNext > (estimateRemainder << 32) + remainderWords[position - 2])
						{
							estimate -= 1UL;
							estimateRemainder += divisorHigh;
							if (estimateRemainder >= 4294967296UL)
							{
								break;
							}
						}
						// Subtracts digit times divisor from the remainder window that ends at
						// position. A borrow shows when a word grows after subtraction, and that
						// borrow is folded into carry.
						uint index = 0U;
						int target = position - divisorLength + 1;
						ulong carry = 0UL;
						uint previous;
						uint digit = (uint)estimate;
						do
						{
							carry += divisor._MethodSerializer[(int)index] * (ulong)digit;
							previous = remainderWords[target];
							remainderWords[target] -= (uint)carry;
							carry >>= 32;
							if (remainderWords[target] > previous)
							{
								carry += 1UL;
							}
							index += 1U;
							target++;
						}
						while (index < divisorLength);
						target = position - divisorLength + 1;
						index = 0U;
						// A leftover carry means the digit was one too large. It is decremented
						// and the divisor is added back, and the final carry of that addition is
						// dropped because it cancels the borrow.
						if (carry != 0UL)
						{
							digit -= 1U;
							ulong sum = 0UL;
							do
							{
								sum = (ulong)remainderWords[target] + (ulong)divisor._MethodSerializer[(int)index] + sum;
								remainderWords[target] = (uint)sum;
								sum >>= 32;
								index += 1U;
								target++;
							}
							while (index < divisorLength);
						}
						quotient._MethodSerializer[quotientIndex--] = digit;
						position--;
						steps--;
					}
					quotient.z2MQKK3mJJ();
					remainder.z2MQKK3mJJ();
					DispatchCallback[] result = new DispatchCallback[]{ quotient, remainder };
					// Only the remainder carries the scaling; the quotient is already exact.
					if (shift != 0)
					{
						result[1] >>= shift;
					}
					return result;
				}

				public static DispatchCallback ShiftLeft(DispatchCallback value, int shift)
				{
					if (shift == 0)
					{
						return new DispatchCallback(value, value._SerializerSerializer + 1U);
					}
					// The shift is split into whole words and leftover bits. For example, 37
					// becomes wordShift 1 and shift 5, so word i lands at i+1 and its top 5 bits
					// go to i+2.
					int wordShift = shift >> 5;
					shift &= 31;
					DispatchCallback result = new DispatchCallback((SeedKind)1, value._SerializerSerializer + 1U + (uint)wordShift);
					uint index = 0U;
					uint length = value._SerializerSerializer;
					// A bit count of zero needs the copy branch: C# uses only the low five bits of
					// a uint shift count, so word >> 32 would return word rather than 0.
					if (shift != 0)
					{
						uint carry = 0U;
						while (index < length)
						{
							uint word = value._MethodSerializer[(int)index];
							result._MethodSerializer[index + wordShift] = word << shift | carry;
							carry = word >> 32 - shift;
							index += 1U;
						}
						// The bits pushed out of the top source word fill the extra word allocated
						// above.
						result._MethodSerializer[index + wordShift] = carry;
					}
					else
					{
						while (index < length)
						{
							result._MethodSerializer[index + wordShift] = value._MethodSerializer[(int)index];
							index += 1U;
						}
					}
					result.z2MQKK3mJJ();
					return result;
				}

				public static DispatchCallback ShiftRight(DispatchCallback value, int shift)
				{
					if (shift == 0)
					{
						return new DispatchCallback(value);
					}
					// For example, shift 40 gives wordShift 1 and bitShift 8, so result word i
					// becomes source word i+1 >> 8 combined with source word i+2 << 24.
					int wordShift = shift >> 5;
					int bitShift = shift & 31;
					DispatchCallback result = new DispatchCallback((SeedKind)1, value._SerializerSerializer - (uint)wordShift + 1U);
					// The walk starts one below the top allocated word, which stays zero. Here
					// shift acts as bitShift, because a uint shift count is masked to five bits.
					int index = result._MethodSerializer.Length - 1;
					if (bitShift != 0)
					{
						uint carry = 0U;
						while (index-- > 0)
						{
							uint word = value._MethodSerializer[(long)index + wordShift];
							result._MethodSerializer[index] = (word >> shift | carry);
							carry = word << 32 - shift;
						}
					}
					else
					{
						while (index-- > 0)
						{
							result._MethodSerializer[index] = value._MethodSerializer[(long)index + wordShift];
						}
					}
					result.z2MQKK3mJJ();
					return result;
				}

				/// <summary>
				/// The do-while reads at least word 0. For example, [0xFFFFFFFF] times 2 gives
				/// carry 0x1FFFFFFFE, which stores word 0 as 0xFFFFFFFE and word 1 as 1.
				/// </summary>
				public static DispatchCallback MultiplyByUInt(DispatchCallback value, uint factor)
				{
					DispatchCallback result = new DispatchCallback((SeedKind)1, value._SerializerSerializer + 1U);
					uint index = 0U;
					ulong carry = 0UL;
					do
					{
						carry += value._MethodSerializer[(int)index] * (ulong)factor;
						result._MethodSerializer[(int)index] = (uint)carry;
						carry >>= 32;
						uint next = index + 1U;
						index = next;
					}
					while (index < value._SerializerSerializer);
					result._MethodSerializer[(int)index] = (uint)carry;
					result.z2MQKK3mJJ();
					return result;
				}

				/// <summary>
				/// Adds left times right into result, starting at resultStart, with one row per
				/// left word; the row offset advances by one per left word. result needs leftLength
				/// + rightLength words from resultStart.
				/// </summary>
				public static void MultiplyAddUnsigned(uint[] left, uint leftStart, uint leftLength, uint[] right, uint rightStart, uint rightLength, uint[] result, uint resultStart)
				{
					uint leftIndex = leftStart;
					uint leftEnd = leftIndex + leftLength;
					uint rightBegin = rightStart;
					uint rightEnd = rightBegin + rightLength;
					uint resultRow = resultStart;
					while (leftIndex < leftEnd)
					{
						// Zero words of left add nothing, so their row is skipped.
						if (left[(int)leftIndex] != 0U)
						{
							ulong carry = 0UL;
							uint resultIndex = resultRow;
							uint rightIndex = rightBegin;
							while (rightIndex < rightEnd)
							{
								carry += left[(int)leftIndex] * (ulong)right[(int)rightIndex] + result[(int)resultIndex];
								result[(int)resultIndex] = (uint)carry;
								carry >>= 32;
								rightIndex++;
								resultIndex++;
							}
							// The final carry is assigned, not added, because no earlier row
							// reaches that slot.
							if (carry != 0UL)
							{
								result[(int)resultIndex] = (uint)carry;
							}
						}
						leftIndex++;
						resultRow++;
					}
				}

				/// <summary>
				/// Same row-by-row accumulation as MultiplyAddUnsigned, but it keeps only
				/// resultLength words; products and carries beyond resultEnd are dropped.
				/// </summary>
				public static void MultiplyAddRanges(uint[] left, int leftStart, int leftLength, uint[] right, int rightStart, int rightLength, uint[] result, int resultStart, int resultLength)
				{
					uint leftIndex = (uint)leftStart;
					uint leftEnd = leftIndex + (uint)leftLength;
					uint rightBegin = (uint)rightStart;
					uint rightEnd = rightBegin + (uint)rightLength;
					uint resultRow = (uint)resultStart;
					uint resultEnd = resultRow + (uint)resultLength;
					while (leftIndex < leftEnd)
					{
						if (left[(int)leftIndex] != 0U)
						{
							ulong carry = 0UL;
							uint resultIndex = resultRow;
							uint rightIndex = rightBegin;
							while (rightIndex < rightEnd && resultIndex < resultEnd)
							{
								carry += left[(int)leftIndex] * (ulong)right[(int)rightIndex] + result[(int)resultIndex];
								result[(int)resultIndex] = (uint)carry;
								carry >>= 32;
								rightIndex++;
								resultIndex++;
							}
							if (carry != 0UL && resultIndex < resultEnd)
							{
								result[(int)resultIndex] = (uint)carry;
							}
						}
						leftIndex++;
						resultRow++;
					}
				}

				/// <summary>
				/// Runs Euclid on multi-word values until the smaller fits in one word. If it
				/// reaches zero, previous holds the last nonzero remainder, which is returned.
				/// </summary>
				public static DispatchCallback GreatestCommonDivisor(DispatchCallback first, DispatchCallback second)
				{
					DispatchCallback smaller = first;
					DispatchCallback larger = second;
					DispatchCallback previous = larger;
					while (smaller._SerializerSerializer > 1U)
					{
						previous = smaller;
						smaller = larger % smaller;
						larger = previous;
					}
					if (smaller == 0U)
					{
						return previous;
					}
					// Binary method on words. For example, x=12 and y=18: the common factor 2 is
					// removed (shift 1, x=6, y=9), then x becomes 3, y becomes 3 and then 0, and
					// the result is 3 << 1 = 6.
					uint x = smaller._MethodSerializer[0];
					uint y = larger % x;
					int shift = 0;
					while (((y | x) & 1U) == 0U)
					{
						y >>= 1;
						x >>= 1;
						shift++;
					}
					while (y != 0U)
					{
						while ((y & 1U) == 0U)
						{
							y >>= 1;
						}
						while ((x & 1U) == 0U)
						{
							x >>= 1;
						}
						if (y >= x)
						{
							y = y - x >> 1;
						}
						else
						{
							x = x - y >> 1;
						}
					}
					return (DispatchCallback)(x << shift);
				}

				/// <summary>
				/// Extended Euclid on single words, returning 0 when no inverse exists. For
				/// example, value 3 and modulus 7: coefficientA becomes 2 and a becomes 1, so the
				/// result is 7 - 2 = 5, and 3*5 = 15 ≡ 1 (mod 7).
				/// </summary>
				public static uint ModInverseUInt(DispatchCallback value, uint modulus)
				{
					uint a = modulus;
					uint b = value % modulus;
					uint coefficientA = 0U;
					uint coefficientB = 1U;
					while (b != 0U)
					{
						if (b == 1U)
						{
							return coefficientB;
						}
						coefficientA += a / b * coefficientB;
						a %= b;
						if (a == 0U)
						{
							break;
						}
						if (a == 1U)
						{
							return modulus - coefficientA;
						}
						coefficientB += b / a * coefficientA;
						b %= a;
					}
					return 0U;
				}

				/// <summary>
				/// Extended Euclid in which each new coefficient uses the quotient from two
				/// divisions earlier. This is why updates start only when step &gt; 1 and one more
				/// update follows the loop. Each update goes through reducer.li3YnAqY3U.
				/// </summary>
				public static DispatchCallback ModInverse(DispatchCallback value, DispatchCallback modulus)
				{
					if (modulus._SerializerSerializer == 1U)
					{
						return (DispatchCallback)ModInverseUInt(value, modulus._MethodSerializer[0]);
					}
					DispatchCallback[] coefficients = new DispatchCallback[]{ (DispatchCallback)0, (DispatchCallback)1 };
					DispatchCallback[] quotients = new DispatchCallback[2];
					DispatchCallback[] remainders = new DispatchCallback[]{ (DispatchCallback)0, (DispatchCallback)0 };
					int step = 0;
					DispatchCallback a = modulus;
					DispatchCallback b = value;
					DispatchCallback.ModularReducer reducer = new DispatchCallback.ModularReducer(modulus);
					while (b != 0U)
					{
						if (step > 1)
						{
							DispatchCallback next = reducer.li3YnAqY3U(coefficients[0], coefficients[1] * quotients[0]);
							coefficients[0] = coefficients[1];
							coefficients[1] = next;
						}
						DispatchCallback[] division = DivRem(a, b);
						quotients[0] = quotients[1];
						quotients[1] = division[0];
						remainders[0] = remainders[1];
						remainders[1] = division[1];
						a = b;
						b = division[1];
						step++;
					}
					// remainders[0] is the last nonzero remainder, which is the gcd. Anything but
					// 1 means value has no inverse modulo modulus.
					if (remainders[0] != 1U)
					{
						throw new ArithmeticException(ResourceStrings.CryptoUtilities.V4A8Uws69(11868));
					}
					return reducer.li3YnAqY3U(coefficients[0], coefficients[1] * quotients[0]);
				}
			}
		}

		/// <summary>
		/// Marshals its string as an inline buffer of 16 characters instead of a pointer.
		/// </summary>
		internal struct FixedName16
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string _GetterDispatcher;
		}

		internal struct WmiPropertyEntry
		{
			public IntPtr m_InterpreterDispatcher;

			public FixedName16 prototypeDispatcher;

			public FixedName16 _WriterDispatcher;

			public int _RegDispatcher;
		}

		/// <summary>
		/// A sequential fixed-size layout: field order and the inline sizes 260, 132 and 8 must
		/// match the native buffer, so reordering or resizing fields changes every offset after
		/// them.
		/// </summary>
		internal struct FirmwareBuffer
		{
			public IntPtr _CreatorDispatcher;

			public int attrDispatcher;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string stubDispatcher;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string m_RefDispatcher;

			public uint m_TaskDispatcher;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] descriptorDispatcher;

			public int _MappingDispatcher;

			public uint m_ParamsDispatcher;

			public uint m_CallbackDispatcher;

			public IntPtr _ComposerDispatcher;

			public WmiPropertyEntry registryDispatcher;

			public WmiPropertyEntry collectionDispatcher;

			public WmiPropertyEntry _TokenizerDispatcher;

			public bool m_ManagerDispatcher;

			public WmiPropertyEntry m_ComparatorDispatcher;

			public WmiPropertyEntry m_RulesDispatcher;

			public int m_OrderDispatcher;

			public int valueDispatcher;
		}

		/// <summary>
		/// Method order sets the vtable slots, so members must stay in their declared order.
		/// PreserveSig makes each method return its HRESULT as an int instead of throwing.
		/// </summary>
		[ComImport]
		[Guid("44aca674-e8fc-11d0-a07c-00c04fb68820")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface IWmiSession
		{
			[PreserveSig]
			int Clone(out IWmiSession copy);

			[PreserveSig]
			int GetNames([In] uint flags, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out IntPtr names);

			[PreserveSig]
			int SkipItems([In] uint flags);

			[PreserveSig]
			int GetProperty([In] uint flags, [MarshalAs(UnmanagedType.BStr)] out string name, out object value);

			[PreserveSig]
			int EndEnumeration();

			[PreserveSig]
			int PutProperty([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [In] uint flags, [In] object value);

			[PreserveSig]
			int GetPropertyValue([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [In] uint flags, out object value);

			[PreserveSig]
			int DeleteProperty([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [In] uint flags);

			[PreserveSig]
			int Cancel();
		}

		/// <summary>
		/// Hands out WmiObject and WmiServices references by index, with each status returned as an
		/// int.
		/// </summary>
		[ComImport]
		[Guid("44aca675-e8fc-11d0-a07c-00c04fb68820")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface IWmiQueryResult
		{
			[PreserveSig]
			int OpenObject([In] int index, out WmiObject item);

			[PreserveSig]
			int GetStringValue([In] int index, [MarshalAs(UnmanagedType.BStr)] out string value);

			[PreserveSig]
			int GetServicesAt([In] int index, out WmiServices services);

			[PreserveSig]
			int GetCount([In] int index, out int count);
		}

		/// <summary>
		/// Passes WmiObject items to native code in a managed array.
		/// </summary>
		[ComImport]
		[Guid("7c857801-7381-11cf-884d-00aa004b2e24")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface IWmiQualifierSet
		{
			[PreserveSig]
			int GetQualifiers([In] int flags, [In] WmiObject[] items);

			[PreserveSig]
			int PutQualifier([In] int flags, [In] int count, [In] [MarshalAs(UnmanagedType.BStr)] string name, [In] WmiObject item);
		}

		/// <summary>
		/// Creating an instance activates the COM class with this Guid. ConnectServer dispatches
		/// through COM, returns its status as an int and passes the WmiServices result out.
		/// </summary>
		[ComImport]
		[Guid("cb8555cc-9128-11d1-ad9b-00c04fd8fdff")]
		internal class WmiLocatorSecondary : WmiLocatorBase
		{
			[PreserveSig]
			[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
			public virtual extern int ConnectServer(string networkResource, string userName, string userPassword, string locale, int wbemConnectOption, string authority, IWmiSession ctx, out WmiServices wbemServices);
		}

		/// <summary>
		/// Same ConnectServer shape as WmiLocatorSecondary, bound to a different class Guid.
		/// </summary>
		[ComImport]
		[Guid("4590f811-1d3a-11d0-891f-00aa004b2e24")]
		internal class WmiLocator : WmiLocatorBase
		{
			[PreserveSig]
			[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
			public virtual extern int ConnectServer(string networkResource, string userName, string userPassword, string locale, int wbemConnectOption, string authority, IWmiSession ctx, out WmiServices wbemServices);
		}
	}
}
