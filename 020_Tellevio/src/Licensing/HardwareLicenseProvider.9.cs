/*
 * Provides word-array arithmetic for the nested BigInteger, plus marshaling layouts, two
 * attributes and the public hardware-ID entry points. The arithmetic stores a number as 32-bit
 * words, least significant first, in _AnnotationClient, and the loops use m_ComparatorClient as
 * the word count. The shift and single-word multiply build new values, and the multiply-add
 * routines accumulate a product into an array the caller passes in. GCD and ModInverse run Euclid
 * on whole values and switch to uint routines once a value fits in one word. HardwareID forwards
 * to static members of HardwareLicenseProvider and takes the shared objectPool lock when building
 * an ID.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Licensing
{
	internal partial class HardwareLicenseProvider : LicenseProvider
	{
		internal partial class BigInteger
		{
			private sealed partial class BigIntegerMath
			{
				/// <summary>
				/// Shifts value right by shift bits and drops the low bits. For example, shift 37
				/// gives wordShift 1 and bitShift 5, so result word i is value word i+1 shifted
				/// right 5, with the low 5 bits of word i+2 moved into its top.
				/// </summary>
				public static BigInteger ShiftRight(BigInteger value, int shift)
				{
					if (shift == 0)
					{
						return new BigInteger(value);
					}
					int wordShift = shift >> 5;
					int bitShift = shift & 0x1F;
					// The loops below write result indices from length-2 down to 0, reading value
					// words up to the last one.
					BigInteger result = new BigInteger(Sign.Positive, value.m_ComparatorClient - (uint)wordShift + 1u);
					int index = result._AnnotationClient.Length - 1;
					// The loop is split because C# masks a uint shift count to five bits. With
					// bitShift 0, word << 32 would equal word rather than 0 and would corrupt
					// every lower word.
					if (bitShift != 0)
					{
						uint carry = 0u;
						// Walking from the top word down lets carry hold the bits that fall off
						// the word above, which are ORed into the top of the current word.
						while (index-- > 0)
						{
							uint word = value._AnnotationClient[index + wordShift];
							result._AnnotationClient[index] = (word >> bitShift) | carry;
							carry = word << (32 - bitShift);
						}
					}
					else
					{
						while (index-- > 0)
						{
							result._AnnotationClient[index] = value._AnnotationClient[index + wordShift];
						}
					}
					// Both builders here call yQJyVmkJEu on the finished result before returning
					// it.
					result.yQJyVmkJEu();
					return result;
				}

				/// <summary>
				/// Multiplies value by one 32-bit word. The largest step, (2^32-1)^2 + (2^32-1),
				/// still fits in a ulong. For example, word 0xFFFFFFFF times 2 is 0x1FFFFFFFE, so
				/// 0xFFFFFFFE is stored and 1 carries.
				/// </summary>
				public static BigInteger MultiplyByUInt(BigInteger value, uint factor)
				{
					BigInteger result = new BigInteger(Sign.Positive, value.m_ComparatorClient + 1u);
					uint index = 0u;
					ulong carry = 0uL;
					// The do-while reads word 0 before testing the count, so value needs at least
					// one word.
					do
					{
						carry += (ulong)value._AnnotationClient[index] * factor;
						result._AnnotationClient[index] = (uint)carry;
						carry >>= 32;
						index++;
					}
					while (index < value.m_ComparatorClient);
					// Here index equals m_ComparatorClient, which is the extra top word reserved
					// for the last carry.
					result._AnnotationClient[index] = (uint)carry;
					result.yQJyVmkJEu();
					return result;
				}

				/// <summary>
				/// Adds the product of a[aFrom..aFrom+aCount) and b[bFrom..bFrom+bCount) into c
				/// from cFrom, one row per word of a, with row i placed at cFrom+i. The sum a*b + c
				/// + carry peaks at 2^64-1, so the ulong never overflows, and c needs aCount+bCount
				/// words from cFrom.
				/// </summary>
				public static void MultiplyAddLimbs(uint[] a, uint aFrom, uint aCount, uint[] b, uint bFrom, uint bCount, uint[] c, uint cFrom)
				{
					uint aIndex = aFrom;
					uint aEnd = aIndex + aCount;
					uint bStart = bFrom;
					uint bEnd = bStart + bCount;
					uint cStart = cFrom;
					for (; aIndex < aEnd; aIndex++, cStart++)
					{
						// A zero word of a adds nothing, so its row is skipped, while the for
						// header still advances cStart.
						if (a[aIndex] == 0)
						{
							continue;
						}
						ulong carry = 0uL;
						uint cIndex = cStart;
						for (uint bIndex = bStart; bIndex < bEnd; bIndex++)
						{
							carry += (ulong)a[aIndex] * b[bIndex] + c[cIndex];
							c[cIndex] = (uint)carry;
							carry >>= 32;
							cIndex++;
						}
						// The carry is assigned, not added, because this word is one past anything
						// earlier rows wrote; the sum is right only when c starts zeroed there.
						if (carry != 0)
						{
							c[cIndex] = (uint)carry;
						}
					}
				}

				/// <summary>
				/// Runs the same row-by-row multiply-add, but no write reaches cFrom+cCount or
				/// beyond. Carries only move upward, so the cCount words that are kept equal the
				/// low words of the full sum.
				/// </summary>
				public static void MultiplyAddLimbsBounded(uint[] a, int aFrom, int aCount, uint[] b, int bFrom, int bCount, uint[] c, int cFrom, int cCount)
				{
					uint aIndex = (uint)aFrom;
					uint aEnd = aIndex + (uint)aCount;
					uint bStart = (uint)bFrom;
					uint bEnd = bStart + (uint)bCount;
					uint cStart = (uint)cFrom;
					uint cEnd = cStart + (uint)cCount;
					for (; aIndex < aEnd; aIndex++, cStart++)
					{
						if (a[aIndex] == 0)
						{
							continue;
						}
						ulong carry = 0uL;
						uint cIndex = cStart;
						// Both bounds are tested on each step, so a row stops early once it
						// reaches cEnd.
						for (uint bIndex = bStart; bIndex < bEnd && cIndex < cEnd; bIndex++, cIndex++)
						{
							carry += (ulong)a[aIndex] * b[bIndex] + c[cIndex];
							c[cIndex] = (uint)carry;
							carry >>= 32;
						}
						if (carry != 0 && cIndex < cEnd)
						{
							c[cIndex] = (uint)carry;
						}
					}
				}

				/// <summary>
				/// Runs Euclid on whole BigIntegers until x fits in one word, then finishes with a
				/// binary GCD on two uints. If x reached zero, the last divisor, held in previous,
				/// is the answer.
				/// </summary>
				public static BigInteger GCD(BigInteger a, BigInteger b)
				{
					BigInteger x = a;
					BigInteger y = b;
					BigInteger previous = y;
					// Each pass replaces (x, y) with (y mod x, x).
					while (x.m_ComparatorClient > 1)
					{
						previous = x;
						x = y % x;
						y = previous;
					}
					if (x == 0u)
					{
						return previous;
					}
					// u is the single remaining word of x, and reducing y modulo u brings y down
					// to a uint as well.
					uint u = x._AnnotationClient[0];
					uint v = y % u;
					int shift = 0;
					// Strips the factors of two that both share, counting them in shift so they
					// can be restored at the end.
					while (((v | u) & 1) == 0)
					{
						v >>= 1;
						u >>= 1;
						shift++;
					}
					// With both values odd, their difference is even and is halved at once. For
					// example, u 12 and v 18 give shift 1, leaving 6 and 9; u becomes 3, v becomes
					// (9-3)>>1 = 3, then v becomes 0, and the result is 3 << 1 = 6.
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
							v = (v - u) >> 1;
						}
						else
						{
							u = (u - v) >> 1;
						}
					}
					return (BigInteger)(u << shift);
				}

				/// <summary>
				/// Extended Euclid on (n, p mod n) that keeps only the coefficients x and y, both
				/// non-negative. It returns y when b reaches 1, n - x when a reaches 1, and 0 when
				/// a remainder hits 0 first. For example, p 3 and n 7 give x = 2 and a = 1, so it
				/// returns 7 - 2 = 5, and 3*5 = 15 ≡ 1 mod 7.
				/// </summary>
				public static uint ModInverseUInt(BigInteger p, uint n)
				{
					uint a = n;
					uint b = p % n;
					uint x = 0u;
					uint y = 1u;
					while (b != 0)
					{
						if (b == 1)
						{
							return y;
						}
						x += a / b * y;
						a %= b;
						if (a == 0)
						{
							break;
						}
						if (a == 1)
						{
							return n - x;
						}
						y += b / a * x;
						b %= a;
					}
					return 0u;
				}

				public static BigInteger ModInverse(BigInteger a, BigInteger n)
				{
					if (n.m_ComparatorClient == 1)
					{
						// A one-word n uses the uint routine, so a missing inverse comes back as 0
						// here rather than as an exception.
						return (BigInteger)ModInverseUInt(a, n._AnnotationClient[0]);
					}
					BigInteger[] p = new BigInteger[2]
					{
						(BigInteger)0,
						(BigInteger)1
					};
					BigInteger[] q = new BigInteger[2];
					BigInteger[] r = new BigInteger[2]
					{
						(BigInteger)0,
						(BigInteger)0
					};
					// Euclid on (n, a) through umiyzkfAVL, whose result is read as [quotient,
					// remainder]. The coefficients in p combine p[0] with p[1]*q[0] through
					// ecDyJuoVQZ of a ModularContext built from n.
					int step = 0;
					BigInteger dividend = n;
					BigInteger divisor = a;
					ModularContext context = new ModularContext(n);
					while (divisor != 0u)
					{
						// The update uses q[0], the quotient from two divisions earlier, so it
						// starts only on the third pass.
						if (step > 1)
						{
							BigInteger next = context.ecDyJuoVQZ(p[0], p[1] * q[0]);
							p[0] = p[1];
							p[1] = next;
						}
						BigInteger[] quotientAndRemainder = umiyzkfAVL(dividend, divisor);
						// q and r each keep a window of the last two quotients and remainders.
						q[0] = q[1];
						q[1] = quotientAndRemainder[0];
						r[0] = r[1];
						r[1] = quotientAndRemainder[1];
						dividend = divisor;
						divisor = quotientAndRemainder[1];
						step++;
					}
					// After two or more passes, r[0] is the last non-zero remainder, the GCD, and
					// any value but 1 raises an ArithmeticException with text from TextLookup. An
					// a of zero never enters the loop and throws here too.
					if (r[0] != 1u)
					{
						throw new ArithmeticException(TextLookup.TextTable.KqT1ttjTA(11792));
					}
					// One more lagged coefficient step runs after the loop ends.
					return context.ecDyJuoVQZ(p[0], p[1] * q[0]);
				}
			}
		}

		/// <summary>
		/// Process-wide static slots holding a LicenseCheckFinishedEventHandler and a predicate
		/// over object; both stay null until some code assigns them.
		/// </summary>
		private static class LicenseCallbacks
		{
			public static IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseFinishedHandler;

			public static Func<object, bool> LicenseValidityFilter;
		}

		/// <summary>
		/// C# structs use sequential layout by default, so the marshaler copies fields in this
		/// order; reordering or retyping one shifts every later field.
		/// </summary>
		internal struct HandleInfo
		{
			public IntPtr _ModelClient;

			public FixedString16 m_MerchantClient;

			public FixedString16 _ComposerClient;

			public int _DicClient;
		}

		/// <summary>
		/// ByValTStr with SizeConst 16 marshals an in-line buffer of 16 characters that includes
		/// the terminating null, so at most 15 characters survive.
		/// </summary>
		internal struct FixedString16
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string m_GlobalClient;
		}

		/// <summary>
		/// The in-line buffers of 260 and 132 characters, the 8-byte array and five nested
		/// HandleInfo records all take space inside this struct, so changing any size moves the
		/// offsets of the fields after it.
		/// </summary>
		internal struct AdapterInfoBuffer
		{
			public IntPtr initializerGlobal;

			public int _GetterGlobal;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string _BroadcasterGlobal;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string _ReaderGlobal;

			public uint paramGlobal;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] _ExporterGlobal;

			public int m_ProccesorGlobal;

			public uint _SchemaGlobal;

			public uint customerGlobal;

			public IntPtr factoryGlobal;

			public HandleInfo m_WrapperGlobal;

			public HandleInfo _ContextGlobal;

			public HandleInfo _ManagerGlobal;

			/// <summary>
			/// A bool field marshals by default as a 4-byte Win32 BOOL, not as one byte.
			/// </summary>
			public bool _AttrGlobal;

			public HandleInfo procGlobal;

			public HandleInfo workerClient;

			public int poolClient;

			public int m_RepositoryClient;
		}

		/// <summary>
		/// A view indexed by name that returns ConfigValue entries, whose Properties returns
		/// another view of the same kind, so views can nest.
		/// </summary>
		internal interface IConfigView
		{
			ConfigValue this[string name]
			{
				get;
			}

			IConfigView Properties
			{
				get;
			}
		}
	}
}

namespace FlagAttributes
{
	/// <summary>
	/// May be applied several times to almost any target and is not inherited by derived types.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, Inherited = false, AllowMultiple = true)]
	[ComVisible(true)]
	internal sealed class FlagAttribute : Attribute
	{
		/// <summary>
		/// The four fields are reached only through the SpecialName pairs below:
		/// CreateWorker/SortWorker for mapClient, SearchWorker/ManageWorker for m_TagClient,
		/// VerifyWorker/ExcludeWorker for setterClient, and MoveWorker/ForgotWorker for
		/// m_InterceptorClient.
		/// </summary>
		private bool mapClient;

		private bool m_TagClient;

		private bool m_InterceptorClient;

		private string setterClient;

		[SpecialName]
		public bool CreateWorker()
		{
			return mapClient;
		}

		[SpecialName]
		public void SortWorker(bool value)
		{
			mapClient = value;
		}

		[SpecialName]
		public bool SearchWorker()
		{
			return m_TagClient;
		}

		[SpecialName]
		public void ManageWorker(bool value)
		{
			m_TagClient = value;
		}

		[SpecialName]
		public string VerifyWorker()
		{
			return setterClient;
		}

		[SpecialName]
		public void ExcludeWorker(string value)
		{
			setterClient = value;
		}

		[SpecialName]
		public bool MoveWorker()
		{
			return m_InterceptorClient;
		}

		[SpecialName]
		public void ForgotWorker(bool value)
		{
			m_InterceptorClient = value;
		}

		/// <summary>
		/// A new instance starts with all three flags true and the string set to empty rather than
		/// null.
		/// </summary>
		public FlagAttribute()
		{
			mapClient = true;
			m_TagClient = true;
			m_InterceptorClient = true;
			setterClient = "";
		}
	}
}

namespace IntelliLock
{
	/// <summary>
	/// Dieses Attribut ist nur aus Kompatibilitätsgründen vorhanden und hat keine Funktion.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
	internal sealed class DialogBoxAttribute : Attribute
	{
		public DialogBoxAttribute()
		{
		}
	}
}

namespace IntelliLock.Licensing
{
	/// <summary>
	/// Contains a method that gets the current hardware identification string for the running machine.
	/// </summary>
	internal class HardwareID
	{
		/// <summary>
		/// Gets the hardware identification code under which the current machine can be identified.
		/// </summary>
		/// <param name="useProcessorSerial">Specifies whether the processorserial should be used</param>
		/// <param name="useMotherboardSerial">Specifies whether the motherboard serial should be used</param>
		/// <param name="useHarddiskSerial">Specifies whether the harddisk serial should be used</param>
		/// <param name="useEthernetAdapter">Specifies whether the main ethernet adapter should be used</param>
		/// <param name="useNetworkID">Specifies whether the network wide unique ID of the ethernet adapter should be used</param>
		/// <param name="useWindowsProductKey">Specifies whether the windows product key should be used</param>
		/// <returns>A hardware identification string</returns>
		public static string GetHardwareID(bool useProcessorSerial, bool useMotherboardSerial, bool useHarddiskSerial, bool useEthernetAdapter, bool useNetworkID, bool useWindowsProductKey)
		{
			// Locking objectPool makes the two calls one step, so another thread locking the same
			// object cannot run between gMvQlaXvHe(false) and bK1Qz2ybX3.
			lock (global::Licensing.HardwareLicenseProvider.objectPool)
			{
				global::Licensing.HardwareLicenseProvider.gMvQlaXvHe(false);
				// bK1Qz2ybX3 takes the flags in a different order from this method, with harddisk
				// second and motherboard fourth, so the mapping must be kept if either signature
				// changes.
				return global::Licensing.HardwareLicenseProvider.bK1Qz2ybX3(useProcessorSerial, useHarddiskSerial, useEthernetAdapter, useMotherboardSerial, useNetworkID, useWindowsProductKey);
			}
		}

		/// <summary>
		/// Validates the hardware ID array against the current machine.
		/// </summary>
		/// <param name="hardwareID">The hardware ID array to validate against this machine</param>
		/// <param name="validProcessorSerial">Specifies whether the processor serial matched hardware ID.</param>
		/// <param name="validMotherboardSerial">Specifies whether the motherboard serial matched hardware ID.</param>
		/// <param name="validHarddiskSerial">Specifies whether the harddisk serial matched hardware ID.</param>
		/// <param name="validEthernetAdapter">Specifies whether the main ethernet adapter matched hardware ID.</param>
		/// <param name="validNetworkId">Specifies whether the network wide unique id of the main ethernet adapter matched hardware ID.</param>
		/// <param name="validWindowsProductKey">Specifies whether the windows product key matched hardware ID.</param>
		public static void ValidateHardwareID(string hardwareID, out bool validProcessorSerial, out bool validMotherboardSerial, out bool validHarddiskSerial, out bool validEthernetAdapter, out bool validNetworkId, out bool validWindowsProductKey)
		{
			// All six flags are set true and filterMerchant carries the ID to check; DWAQkVFtE6
			// then reports a match for each component through its ref arguments.
			global::Licensing.HardwareLicenseProvider.LicenseConfiguration configuration = new global::Licensing.HardwareLicenseProvider.LicenseConfiguration();
			configuration.m_ConnectionMerchant = true;
			configuration.m_ExpressionMerchant = true;
			configuration.m_ConfigMerchant = true;
			configuration.m_DescriptorMerchant = true;
			configuration.m_CandidateMerchant = true;
			configuration.infoMerchant = true;
			configuration.filterMerchant = hardwareID;
			// Locals are needed because out parameters are unassigned on entry and a ref argument
			// must be definitely assigned. Starting them at false means any component the callee
			// does not set reads as not matched.
			bool processorSerial = false;
			bool harddiskSerial = false;
			bool ethernetAdapter = false;
			bool motherboardSerial = false;
			bool networkId = false;
			bool windowsProductKey = false;
			global::Licensing.HardwareLicenseProvider.DWAQkVFtE6(0, configuration, ref processorSerial, ref harddiskSerial, ref ethernetAdapter, ref motherboardSerial, ref networkId, ref windowsProductKey);
			validProcessorSerial = processorSerial;
			validMotherboardSerial = motherboardSerial;
			validHarddiskSerial = harddiskSerial;
			validEthernetAdapter = ethernetAdapter;
			validNetworkId = networkId;
			validWindowsProductKey = windowsProductKey;
		}
	}
}
