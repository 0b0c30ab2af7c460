/*
 * Computes a modular inverse of one LicenseException value with respect to another by the extended
 * Euclidean algorithm, keeping only the last two quotients, remainders and coefficients. Also
 * declares shared static delegate slots, interop structs whose field order and fixed buffer sizes
 * define their marshaled layout, and a string-indexed catalog interface.
 */
using IntelliLock.Licensing;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Licensing
{
	internal partial class AdapterInfoProvider : LicenseProvider
	{
		internal partial class LicenseException
		{
			private sealed partial class InverseComputer
			{
				public static LicenseException ComputeInverse(LicenseException a, LicenseException b)
				{
					// When m_AuthenticationException is 1, the first element of m_MessageException
					// goes to ModInverse instead of the general loop.
					if (b.m_AuthenticationException == 1u)
					{
						return (LicenseException)ModInverse(a, b.m_MessageException[0]);
					}
					LicenseException[] coefficients = new LicenseException[2]
					{
						(LicenseException)0,
						(LicenseException)1
					};
					LicenseException[] quotients = new LicenseException[2];
					LicenseException[] remainders = new LicenseException[2]
					{
						(LicenseException)0,
						(LicenseException)0
					};
					int step = 0;
					LicenseException dividend = b;
					LicenseException divisor = a;
					ReductionContext reducer = new ReductionContext(b);
					while (divisor != 0u)
					{
						// Each coefficient update needs the quotient from two divisions earlier,
						// so the first two passes only load quotients.
						if (step > 1)
						{
							LicenseException next = reducer.Difference(coefficients[0], coefficients[1] * quotients[0]);
							coefficients[0] = coefficients[1];
							coefficients[1] = next;
						}
						// Element 0 is the quotient and element 1 the remainder; the loop stops at
						// a zero remainder, leaving the last nonzero remainder, the gcd, in
						// remainders[0].
						LicenseException[] division = DivideWithRemainder(dividend, divisor);
						quotients[0] = quotients[1];
						quotients[1] = division[0];
						remainders[0] = remainders[1];
						remainders[1] = division[1];
						dividend = divisor;
						divisor = division[1];
						step++;
					}
					// A gcd other than 1 means no inverse exists.
					if (remainders[0] != 1u)
					{
						throw new ArithmeticException(ResourceLookup.AesFactory.GetString2(13822));
					}
					// For a=3, b=7 the divisions 7/3 and 3/1 give quotients 2 and 3 and remainders
					// 1 and 0, no update runs, and the result is Difference(0, 1*2).
					return reducer.Difference(coefficients[0], coefficients[1] * quotients[0]);
				}
			}
		}

		private static class MonitorHandlers
		{
			/// <summary>
			/// Shared across all callers and null until assigned.
			/// </summary>
			public static EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckHandler;

			public static Func<object, bool> ValidityFilter;
		}

		internal struct StartupInfo
		{
			public IntPtr _IdentifierException;

			public NameBuffer contextException;

			public NameBuffer _ParameterException;

			public int m_RuleException;
		}

		internal struct NameBuffer
		{
			/// <summary>
			/// ByValTStr stores 16 characters inline including the terminator, so longer strings
			/// are truncated.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string m_DefinitionException;
		}

		/// <summary>
		/// Field order and fixed sizes form the native layout; reordering fields or changing a
		/// SizeConst breaks marshaling.
		/// </summary>
		internal struct AdapterInfoBuffer
		{
			public IntPtr candidateException;

			public int m_QueueException;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string customerException;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string _ExpressionException;

			public uint _VisitorException;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] _ProxyException;

			public int _DescriptorException;

			public uint wrapperException;

			public uint m_ErrorException;

			public IntPtr _MappingException;

			public StartupInfo _ProductException;

			public StartupInfo m_RegistryException;

			public StartupInfo m_SystemException;

			public bool attributeException;

			public StartupInfo m_StateException;

			public StartupInfo _ServiceException;

			public int _DecoratorException;

			public int m_ClientException;
		}

		internal interface ILicenseCatalog
		{
			LicenseEntry this[string index]
			{
				get;
			}

			ILicenseCatalog Properties
			{
				get;
			}
		}
	}
}
