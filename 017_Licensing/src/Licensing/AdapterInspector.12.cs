/*
 * Provides arbitrary-precision arithmetic on BigNumber values, whose words sit in m_ComposerClient
 * with the least significant word at index 0 and the used word count in producerClient, along with
 * native-layout structs and shared callback slots. Multi-word Euclid reduces a GCD to one word
 * before finishing with binary shifts, and ModInverse falls back to ModInverseWord whenever the
 * modulus has a single word. The two multiply-accumulate routines add a row of products into a
 * caller-supplied buffer with 32-bit carries.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Licensing
{
	internal partial class AdapterInspector : LicenseProvider
	{
		internal partial class BigNumber
		{
			private sealed partial class BigNumberMath
			{
				/// <summary>
				/// Multiplies each word by f, adding the carry from the previous word, into a
				/// result one word longer than c so the last carry always fits. The do-while runs
				/// at least once, reading word 0 even when the count is 0. For example,
				/// [0xFFFFFFFF] times 2 gives 0x1FFFFFFFE, which stores 0xFFFFFFFE and carries 1
				/// into word 1.
				/// </summary>
				public static AdapterInspector.BigNumber MultiplyByWord(AdapterInspector.BigNumber c, uint f)
				{
					AdapterInspector.BigNumber g = new AdapterInspector.BigNumber(AdapterInspector.BigNumber.Sign.Positive, (uint)(c.producerClient + 1));
					uint l = 0u;
					ulong p = 0UL;
					uint r;
					do
					{
						p += (ulong)c.m_ComposerClient[(int)l] * (ulong)f;
						g.m_ComposerClient[(int)l] = (uint)p;
						p >>= 32;
						r = l + 1u;
						l = r;
					}
					while (r < c.producerClient);
					g.m_ComposerClient[(int)l] = (uint)p;
					g.Normalize();
					return g;
				}

				public static void MultiplyAddWords(uint[] c, uint f, uint g, uint[] l, uint p, uint r, uint[] u, uint @as)
				{
					uint by = f;
					uint dl = by + g;
					uint dm = p;
					uint dn = dm + r;
					uint @do = @as;
					while (by < dl)
					{
						if (c[(int)by] != 0u)
						{
							ulong dp = 0UL;
							uint dq = @do;
							uint dr = dm;
							while (dr < dn)
							{
								dp += (ulong)c[(int)by] * (ulong)l[(int)dr] + (ulong)u[(int)dq];
								u[(int)dq] = (uint)dp;
								dp >>= 32;
								dr += 1u;
								dq += 1u;
							}
							// The final carry is assigned rather than added to the word just past
							// this row, which no earlier row reached, so u must hold zero there
							// for the sum to be exact.
							if (dp != 0UL)
							{
								u[(int)dq] = (uint)dp;
							}
						}
						by += 1u;
						@do += 1u;
					}
				}

				public static void MultiplyAddWordsRange(uint[] c, int f, int g, uint[] l, int p, int r, uint[] u, int @as, int by)
				{
					uint dl = (uint)f;
					uint dm = dl + (uint)g;
					uint dn = (uint)p;
					uint @do = dn + (uint)r;
					uint dp = (uint)@as;
					uint dq = dp + (uint)by;
					while (dl < dm)
					{
						if (c[(int)dl] != 0u)
						{
							ulong dr = 0UL;
							uint ds = dp;
							uint dt = dn;
							while (dt < @do && ds < dq)
							{
								dr += (ulong)c[(int)dl] * (ulong)l[(int)dt] + (ulong)u[(int)ds];
								u[(int)ds] = (uint)dr;
								dr >>= 32;
								dt += 1u;
								ds += 1u;
							}
							if (dr != 0UL && ds < dq)
							{
								u[(int)ds] = (uint)dr;
							}
						}
						dl += 1u;
						dp += 1u;
					}
				}

				/// <summary>
				/// Runs Euclid with BigNumber remainders until the divisor fits one word, then
				/// finishes on plain uints. If the remainder hits zero first, the previous divisor
				/// is the answer, so gcd(0, f) returns f.
				/// </summary>
				public static AdapterInspector.BigNumber GreatestCommonDivisor(AdapterInspector.BigNumber c, AdapterInspector.BigNumber f)
				{
					AdapterInspector.BigNumber g = c;
					AdapterInspector.BigNumber l = f;
					AdapterInspector.BigNumber p = l;
					while (g.producerClient > 1u)
					{
						p = g;
						g = l % g;
						l = p;
					}
					if (g == 0u)
					{
						return p;
					}
					uint r = g.m_ComposerClient[0];
					uint u = l % r;
					int @as = 0;
					// Common factors of two are counted in @as and restored at the end. For 12 and
					// 18: u = 6 and r = 12 shift once to 3 and 6, r reduces to 3, u becomes 0, and
					// 3 << 1 gives 6.
					while (((u | r) & 1u) == 0u)
					{
						u >>= 1;
						r >>= 1;
						@as++;
					}
					while (u != 0u)
					{
						while ((u & 1u) == 0u)
						{
							u >>= 1;
						}
						while ((r & 1u) == 0u)
						{
							r >>= 1;
						}
						if (u >= r)
						{
							u = u - r >> 1;
						}
						else
						{
							r = r - u >> 1;
						}
					}
					return (AdapterInspector.BigNumber)(r << @as);
				}

				/// <summary>
				/// Extended Euclid for a word-sized modulus. It returns 0 when c shares a factor
				/// with f or c mod f is 0. For c = 3, f = 7: p becomes 2, g becomes 1, and 7 − 2 =
				/// 5, since 3·5 = 15 ≡ 1 mod 7.
				/// </summary>
				public static uint ModInverseWord(AdapterInspector.BigNumber c, uint f)
				{
					uint g = f;
					uint l = c % f;
					uint p = 0u;
					uint r = 1u;
					while (l != 0u)
					{
						if (l == 1u)
						{
							return r;
						}
						p += g / l * r;
						g %= l;
						if (g == 0u)
						{
							return 0u;
						}
						if (g == 1u)
						{
							return f - p;
						}
						r += l / g * p;
						l %= g;
					}
					return 0u;
				}

				/// <summary>
				/// Extended Euclid that keeps the last two quotients, remainders and coefficients.
				/// Coefficients are updated two steps behind the division, so the update only
				/// starts once r &gt; 1.
				/// </summary>
				public static AdapterInspector.BigNumber ModInverse(AdapterInspector.BigNumber c, AdapterInspector.BigNumber f)
				{
					if (f.producerClient == 1u)
					{
						return (AdapterInspector.BigNumber)ModInverseWord(c, f.m_ComposerClient[0]);
					}
					AdapterInspector.BigNumber[] g = new AdapterInspector.BigNumber[]
					{
						(AdapterInspector.BigNumber)0,
						(AdapterInspector.BigNumber)1
					};
					AdapterInspector.BigNumber[] l = new AdapterInspector.BigNumber[2];
					AdapterInspector.BigNumber[] p = new AdapterInspector.BigNumber[]
					{
						(AdapterInspector.BigNumber)0,
						(AdapterInspector.BigNumber)0
					};
					int r = 0;
					AdapterInspector.BigNumber u = f;
					AdapterInspector.BigNumber @as = c;
					AdapterInspector.BigNumber.ModulusContext by = new AdapterInspector.BigNumber.ModulusContext(f);
					while (@as != 0u)
					{
						if (r > 1)
						{
							AdapterInspector.BigNumber dm = by.Difference(g[0], g[1] * l[0]);
							g[0] = g[1];
							g[1] = dm;
						}
						AdapterInspector.BigNumber[] dl = DivRem(u, @as);
						l[0] = l[1];
						l[1] = dl[0];
						p[0] = p[1];
						p[1] = dl[1];
						u = @as;
						@as = dl[1];
						r++;
					}
					// p[0] holds the last nonzero remainder, the GCD, and a loop of fewer than two
					// steps leaves it at 0, so reaching the return guarantees l[0] was set.
					if (p[0] != 1u)
					{
						throw new ArithmeticException(StringTable.CodeHelpers.Lookup(11610));
					}
					return by.Difference(g[0], g[1] * l[0]);
				}
			}
		}

		/// <summary>
		/// Process-wide static slots for a license-check-finished handler and an object predicate,
		/// shared by every caller of this class.
		/// </summary>
		private static class CallbackHolder
		{
			public static IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinished;

			public static Func<object, bool> ObjectFilter;
		}

		/// <summary>
		/// Sequential layout with ANSI strings fixes field order and sizes so the struct matches
		/// native memory when marshalled.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		internal struct NativeLicenseContext
		{
			public IntPtr m_RuleClient;
			public AdapterInspector.TemplateBuffer threadClient;
			public AdapterInspector.TemplateBuffer issuerClient;
			public int facadeClient;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		internal struct TemplateBuffer
		{
			/// <summary>
			/// Inline fixed 16-character buffer, and longer strings are truncated on marshalling.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string templateClient;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		internal struct AdapterInfoBuffer
		{
			public IntPtr m_CreatorClient;
			public int m_ProductClient;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string m_RefClient;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string m_ParserClient;
			public uint m_ExpressionClient;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] _TokenClient;
			public int m_AttrClient;
			public uint interceptorClient;
			public uint _RecordClient;
			public IntPtr taskClient;
			public AdapterInspector.NativeLicenseContext m_DatabaseClient;
			public AdapterInspector.NativeLicenseContext registryClient;
			public AdapterInspector.NativeLicenseContext m_FactoryClient;
			/// <summary>
			/// A bool struct field marshals by default as a 4-byte Win32 BOOL.
			/// </summary>
			public bool _HelperClient;
			public AdapterInspector.NativeLicenseContext itemClient;
			public AdapterInspector.NativeLicenseContext callbackClient;
			public int proccesorClient;
			public int roleClient;
		}

		/// <summary>
		/// Keyed lookup of LicenseEntry values, whose Properties exposes a nested store of the same
		/// shape.
		/// </summary>
		internal interface ILicenseStore
		{
			LicenseEntry this[string key]
			{
				get;
			}

			ILicenseStore Properties
			{
				get;
			}
		}
	}
}
