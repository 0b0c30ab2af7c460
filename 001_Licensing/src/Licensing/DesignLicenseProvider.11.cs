/*
 * Supplies the arbitrary-precision arithmetic used by DesignLicenseProvider: word shifts,
 * single-word and schoolbook multiplication, greatest common divisor and modular inverses, plus
 * structures for native interop and a static callback holder. Numbers are arrays of 32-bit words,
 * least significant first, with _InterceptorWorker as the used word count. Each operation builds a
 * fresh BigNumber and trims it with Normalize. Gcd relies on the % operators, and ModInverse on
 * DivideWithRemainder and ModularReducer.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Net.Sockets;
using IntelliLock.Licensing;
using System.Runtime.Loader;

namespace Licensing
{
	internal partial class DesignLicenseProvider : LicenseProvider
	{
		internal partial class BigNumber
		{
			private sealed partial class BigNumberMath
			{
				public static BigNumber ShiftRight(BigNumber l, int u)
				{
					if (u == 0)
						return new BigNumber(l);

					// The shift splits into whole words and leftover bits; for example, u = 37
					// gives x = 1 word and ac = 5 bits.
					int x = u >> 5;
					int ac = u & 0x1f;
					BigNumber y = new BigNumber(Sign.Positive, l._InterceptorWorker - (uint)x + 1u);
					uint z = (uint)(y.m_SpecificationWorker.Length - 1);
					if (ac != 0)
					{
						uint aa;
						uint ab = 0u;
						// Words are walked from high to low, so ab carries the low bits of each
						// higher word into the top of the next lower one.
						while (z-- > 0u)
						{
							aa = l.m_SpecificationWorker[z + x];
							// C# masks uint shift counts to five bits, so shifting by u here
							// behaves the same as shifting by ac.
							y.m_SpecificationWorker[z] = (aa >> u) | ab;
							ab = aa << (32 - u);
						}
					}
					else
						while (z-- > 0u)
							y.m_SpecificationWorker[z] = l.m_SpecificationWorker[z + x];

					y.Normalize();
					return y;
				}

				/// <summary>
				/// Multiplies by one 32-bit word. The result gets one extra word for the final
				/// carry, and the do-while always processes word 0.
				/// </summary>
				public static BigNumber MultiplyBySmall(BigNumber l, uint u)
				{
					BigNumber x = new BigNumber(Sign.Positive, l._InterceptorWorker + 1u);
					uint y = 0u;
					ulong z = 0ul;
					uint aa;
					do
					{
						// The 64-bit accumulator holds product plus carry; for example, 0xFFFFFFFF
						// * 2 stores 0xFFFFFFFE and carries 1 into the next word.
						z += (ulong)l.m_SpecificationWorker[y] * u;
						x.m_SpecificationWorker[y] = (uint)z;
						z >>= 32;
						aa = y + 1u;
						y = aa;
					} while (aa < l._InterceptorWorker);
					x.m_SpecificationWorker[y] = (uint)z;
					x.Normalize();
					return x;
				}

				/// <summary>
				/// Performs schoolbook multiplication, adding the product of l[u..u+x) and
				/// y[z..z+aa) into ab starting at ac. Each outer word's row is shifted one position
				/// further.
				/// </summary>
				public static void MultiplyAccumulate(uint[] l, uint u, uint x, uint[] y, uint z, uint aa, uint[] ab, uint ac)
				{
					uint ad, ae, af, ag, ah, aj, ak;
					ulong al;
					for (ae = (ad = u) + x, ag = (af = z) + aa, ah = ac; ad < ae; ++ad, ++ah)
						if (l[ad] != 0)
						{
							for (al = 0ul, aj = af, ak = ah; aj < ag; ++aj, ++ak)
							{
								al += (ulong)l[ad] * y[aj] + ab[ak];
								ab[ak] = (uint)al;
								al >>= 32;
							}
							// The last carry is stored, not added, into the word just past this
							// row.
							if (al != 0)
								ab[ak] = (uint)al;
						}
				}

				/// <summary>
				/// Works like MultiplyAccumulate but never writes at or past ac+ad. The result
				/// keeps only the low ad words of the product, and carries beyond that limit are
				/// dropped.
				/// </summary>
				public static void MultiplyAccumulateRange(uint[] l, int u, int x, uint[] y, int z, int aa, uint[] ab, int ac, int ad)
				{
					uint ae, af, ag, ah, ai, aj, ak, am;
					ulong al;
					for (af = (ae = (uint)u) + (uint)x, ah = (ag = (uint)z) + (uint)aa, aj = (ai = (uint)ac) + (uint)ad; ae < af; ++ae, ++ai)
						if (l[ae] != 0)
						{
							for (al = 0, am = ag, ak = ai; am < ah && ak < aj; ++am, ++ak)
							{
								al += (ulong)l[ae] * y[am] + ab[ak];
								ab[ak] = (uint)al;
								al >>= 32;
							}
							if (al != 0 && ak < aj)
								ab[ak] = (uint)al;
						}
				}

				/// <summary>
				/// Runs Euclid's algorithm on big values while x spans more than one word, then
				/// finishes with a binary GCD on single words.
				/// </summary>
				public static BigNumber Gcd(BigNumber l, BigNumber u)
				{
					BigNumber x = l;
					BigNumber y = u;
					BigNumber z = y;
					while (x._InterceptorWorker > 1u)
					{
						z = x;
						x = y % x;
						y = z;
					}
					// A zero remainder means the previous divisor, held in z, is the GCD. When u
					// is 0, this returns l.
					if (x == 0u)
						return z;
					uint aa = x.m_SpecificationWorker[0];
					uint ab = y % aa;
					int ac = 0;
					// Common factors of two are counted in ac and restored at the end. For 12 and
					// 18 this gives 6 and 9 with ac = 1, the loop reaches 3, and 3 << 1 = 6 is
					// returned.
					while (((ab | aa) & 1u) == 0)
					{
						ab >>= 1; aa >>= 1; ++ac;
					}
					while (ab != 0)
					{
						if ((ab & 1u) == 0) { ab >>= 1; continue; }
						while ((aa & 1u) == 0) aa >>= 1;
						if (ab >= aa) ab = (ab - aa) >> 1;
						else aa = (aa - ab) >> 1;
					}
					return (BigNumber)(aa << ac);
				}

				/// <summary>
				/// Extended Euclid on single words returns the inverse of l modulo u, or 0 when
				/// none is found. For l = 3 and u = 7 it returns 7 - 2 = 5, since 3 * 5 = 15 ≡ 1.
				/// </summary>
				public static uint ModInverseWord(BigNumber l, uint u)
				{
					uint x = u, y = l % u;
					uint z = 0u, aa = 1u;
					while (y != 0u)
					{
						if (y == 1u) return aa;
						z += (x / y) * aa;
						x %= y;
						if (x == 0u) break;
						if (x == 1u) return u - z;
						aa += (y / x) * z;
						y %= x;
					}
					return 0;
				}

				/// <summary>
				/// A single-word modulus goes to ModInverseWord. Otherwise, quotients are kept in
				/// y, remainders in z, and coefficients in x, combined modulo u through
				/// ModularReducer.
				/// </summary>
				public static BigNumber ModInverse(BigNumber l, BigNumber u)
				{
					if (u._InterceptorWorker == 1)
						return (BigNumber)ModInverseWord(l, u.m_SpecificationWorker[0]);

					BigNumber[] x = new BigNumber[] { (BigNumber)0, (BigNumber)1 };
					BigNumber[] y = new BigNumber[2];
					BigNumber[] z = new BigNumber[] { (BigNumber)0, (BigNumber)0 };
					int aa = 0;
					BigNumber ab = u;
					BigNumber ac = l;
					ModularReducer ad = new ModularReducer(u);
					while (ac != 0u)
					{
						// Each coefficient update uses the quotient from the previous pass, so
						// updates begin on the third pass.
						if (aa > 1)
						{
							BigNumber ae = ad.SubtractMod(x[0], x[1] * y[0]);
							x[0] = x[1];
							x[1] = ae;
						}
						var af = DivideWithRemainder(ab, ac);
						y[0] = y[1];
						y[1] = af[0];
						z[0] = z[1];
						z[1] = af[1];
						ab = ac;
						ac = af[1];
						++aa;
					}
					// A last nonzero remainder other than 1 means l and u share a factor and no
					// inverse exists.
					if (z[0] != 1u)
						throw new ArithmeticException("Math error on modular inverse.");
					return ad.SubtractMod(x[0], x[1] * y[0]);
				}
			}
		}

		/// <summary>
		/// These structs are laid out for marshalling: field order and the SizeConst values fix the
		/// native layout, so reordering or resizing fields changes it.
		/// </summary>
		internal struct NativeHeader
		{
			public nint printerWorker;
			public NativeText _AdvisorWorker;
			public NativeText _ListWorker;
			public int _RequestWorker;
		}

		internal struct NativeText
		{
			/// <summary>
			/// The text is marshalled inline as a fixed 16-character buffer.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string attributeWorker;
		}

		internal struct AdapterInfoBlock
		{
			public nint m_DicWorker;
			public int consumerWorker;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string _ClassWorker;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string _MerchantWorker;
			public uint m_MappingWorker;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] _OrderWorker;
			public int m_PageWorker;
			public uint messageWorker;
			public uint _PolicyWorker;
			public nint m_PropertyWorker;
			public NativeHeader exporterWorker;
			public NativeHeader _DefinitionWorker;
			public NativeHeader m_TemplateWorker;
			public bool _ParamWorker;
			public NativeHeader m_ComparatorWorker;
			public NativeHeader _AccountWorker;
			public int observerWorker;
			public int parserWorker;
		}

		internal interface IPropertyContainer
		{
			PropertyValue this[string name] { get; }
			IPropertyContainer Properties { get; }
		}

		/// <summary>
		/// These static fields are shared by every caller of the provider and hold a finish handler
		/// and an acceptance predicate.
		/// </summary>
		static class LicenseCallbacks
		{
			public static EvaluationMonitor.LicenseCheckFinishedEventHandler OnLicenseCheckFinished;
			public static Func<object, bool> AcceptPredicate;
		}
	}
}
