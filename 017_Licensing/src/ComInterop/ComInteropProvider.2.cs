/*
 * Supplies word-level big-integer helpers for ModularArithmetic values and declares the COM types
 * and marshaling structs used to reach WMI. The two multiply-accumulate routines add the
 * schoolbook product of two little-endian runs of 32-bit words into a result array, one row per
 * nonzero left word; the bounded form drops words past a given result length. BinaryGcd and the
 * two modular-inverse routines build on ModularArithmetic's % operator, and ModInverseLarge hands
 * a one-word modulus to ModInverseSmall. The interop methods use PreserveSig, so they return
 * HRESULTs as int and callers must check each status themselves.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ComInterop {

	internal partial class ComInteropProvider: LicenseProvider {
		internal partial class ModularArithmetic {
			private sealed partial class MathKernel {
				/// <summary>
				/// Adds left × right into result, with word i of left and word j of right landing
				/// at result[resultStart + i + j], so carries move toward higher indices. When a
				/// row ends with a carry, result needs room up to resultStart + leftLength +
				/// rightLength. Example: left {2} and right {0xFFFFFFFF, 1} into zeros: column 0
				/// gets 0x1FFFFFFFE, stores 0xFFFFFFFE and carries 1; column 1 gets 2·1 + 1 = 3,
				/// giving {0xFFFFFFFE, 3}.
				/// </summary>
				public static void MultiplyAccumulateWide(uint[] left, uint leftStart, uint leftLength, uint[] right, uint rightStart, uint rightLength, uint[] result, uint resultStart) {
					uint leftIndex = leftStart;
					uint leftEnd = leftIndex + leftLength;
					uint rightBegin = rightStart;
					uint rightEnd = rightBegin + rightLength;
					uint resultBegin = resultStart;
					while (leftIndex < leftEnd) {
						// A zero word is skipped because its row adds nothing, but resultBegin
						// still advances below so later rows stay in their columns.
						if (left[leftIndex] != 0) {
							ulong carry = 0uL;
							uint resultIndex = resultBegin;
							uint rightIndex = rightBegin;
							while (rightIndex < rightEnd) {
								// The sum fits in 64 bits: (2^32−1)^2 plus two values below 2^32
								// is at most 2^64−1. The long product can pass long.MaxValue, but
								// in the default unchecked context the wrapped bits cast to ulong
								// equal the exact product.
								carry += (ulong)((long)left[leftIndex] * (long)right[rightIndex]) + (ulong)result[resultIndex];
								result[resultIndex] = (uint)carry;
								// The low 32 bits are stored; the high half becomes the carry into
								// the next column.
								carry >>= 32;
								rightIndex++;
								resultIndex++;
							}
							// The carry is assigned, not added, to the word just past this row,
							// replacing what it held; earlier rows of this call never write that
							// column.
							if (carry != 0) {
								result[resultIndex] = (uint)carry;
							}
						}
						leftIndex++;
						resultBegin++;
					}
				}

				/// <summary>
				/// Same row-by-row accumulation, but only resultLength words from resultStart are
				/// written: a column at or past resultEnd is skipped and a carry there is dropped.
				/// Example: with resultLength 1, left {2} and right {0xFFFFFFFF, 1} store only
				/// 0xFFFFFFFE. Later rows may start past resultEnd and then write nothing.
				/// </summary>
				public static void MultiplyAccumulateBounded(uint[] left, int leftStart, int leftLength, uint[] right, int rightStart, int rightLength, uint[] result, int resultStart, int resultLength) {
					uint leftIndex = (uint)leftStart;
					uint leftEnd = leftIndex + (uint)leftLength;
					uint rightBegin = (uint)rightStart;
					uint rightEnd = rightBegin + (uint)rightLength;
					uint resultBegin = (uint)resultStart;
					uint resultEnd = resultBegin + (uint)resultLength;
					while (leftIndex < leftEnd) {
						if (left[leftIndex] != 0) {
							ulong carry = 0uL;
							uint resultIndex = resultBegin;
							for (uint rightIndex = rightBegin; rightIndex < rightEnd && resultIndex < resultEnd; rightIndex++, resultIndex++) {
								carry += (ulong)((long)left[leftIndex] * (long)right[rightIndex]) + (ulong)result[resultIndex];
								result[resultIndex] = (uint)carry;
								carry >>= 32;
							}
							if (carry != 0 && resultIndex < resultEnd) {
								result[resultIndex] = (uint)carry;
							}
						}
						leftIndex++;
						resultBegin++;
					}
				}

				/// <summary>
				/// Returns gcd(first, second). Euclidean steps with ModularArithmetic's % run while
				/// a has m_ProcPublisher above 1; then either a is zero and the last divisor is the
				/// answer, or a binary GCD finishes on a's low word and b reduced by it.
				/// </summary>
				public static ModularArithmetic BinaryGcd(ModularArithmetic first, ModularArithmetic second) {
					ModularArithmetic result;
					ModularArithmetic a = first;
					ModularArithmetic b = second;
					// If the loop never runs and a equals zero, previous still holds second, which
					// is returned.
					ModularArithmetic previous = b;
					while (a.m_ProcPublisher > 1u) {
						previous = a;
						// Each pass replaces the pair (a, b) with (b mod a, a), which keeps their
						// gcd while shrinking a.
						a = b % a;
						b = previous;
					}
					if (a == 0u) {
						result = previous;
					} else {
						uint x = a.authenticationInterpreter[0];
						// Since a now equals x, gcd(a, b) = gcd(x, b mod x), and both operands fit
						// in a uint.
						uint y = b % x;
						int shift = 0;
						// Shared factors of two are stripped and counted in shift, to be restored
						// at the end.
						while (((y | x) & 1) == 0) {
							y >>= 1;
							x >>= 1;
							shift++;
						}
						// Each pass makes both values odd, subtracts the smaller from the larger
						// (an even difference) and halves it; when y reaches zero, x holds the odd
						// part of the gcd. Example x = 12, y = 18: shift 1 gives 6 and 9; x
						// becomes 3; y = (9−3)/2 = 3; y = (3−3)/2 = 0; the result is 3 << 1 = 6.
						while (y != 0) {
							while ((y & 1) == 0) {
								y >>= 1;
							}
							for (; (x & 1) == 0; x >>= 1) {
							}
							if (y < x) {
								x -= y;
								x >>= 1;
							} else {
								y -= x;
								y >>= 1;
							}
						}
						// The shifted value is the gcd, never above the original x, so it fits in
						// a uint.
						result = (ModularArithmetic)(x << shift);
					}
					return result;
				}

				/// <summary>
				/// Extended Euclid in uint: returns value's inverse modulo modulus, or 0 when there
				/// is none, including when value mod modulus is 0. Coefficients are kept as
				/// magnitudes with alternating signs, so one exit returns coefficientB directly and
				/// the other modulus − coefficientA. Example value 3, modulus 7: 7 / 3 adds 2 to
				/// coefficientA and leaves remainderA 1, so it returns 7 − 2 = 5, and 3·5 = 15 ≡ 1.
				/// </summary>
				public static uint ModInverseSmall(ModularArithmetic value, uint modulus) {
					uint remainderA = modulus;
					uint remainderB = value % modulus;
					uint coefficientA = 0;
					uint coefficientB = 1;
					while (remainderB != 0) {
						if (remainderB == 1) {
							return coefficientB;
						}
						coefficientA += remainderA / remainderB * coefficientB;
						remainderA %= remainderB;
						if (remainderA == 0) {
							break;
						}
						if (remainderA == 1) {
							return modulus - coefficientA;
						}
						coefficientB += remainderB / remainderA * coefficientA;
						remainderB %= remainderA;
					}
					return 0u;
				}

				/// <summary>
				/// Extended Euclid for a multiword modulus. Element 0 of each zXRNk4yLNa result is
				/// kept in quotients; element 1 becomes the next divisor and the newest remainder.
				/// Coefficients are combined through reducer.yxqNaLU2Hs one step behind the
				/// divisions, with one last combination after the loop.
				/// </summary>
				public static ModularArithmetic ModInverseLarge(ModularArithmetic value, ModularArithmetic modulus) {
					if (modulus.m_ProcPublisher == 1) {
						return (ModularArithmetic)ModInverseSmall(value, modulus.authenticationInterpreter[0]);
					}
					ModularArithmetic[] coefficients = new ModularArithmetic[2]
					{
						(ModularArithmetic)0,
						(ModularArithmetic)1
					};
					ModularArithmetic[] quotients = new ModularArithmetic[2];
					ModularArithmetic[] remainders = new ModularArithmetic[2]
					{
						(ModularArithmetic)0,
						(ModularArithmetic)0
					};
					int step = 0;
					ModularArithmetic dividend = modulus;
					ModularArithmetic divisor = value;
					VNj5W3b6tCYFCO1HjGF reducer = new VNj5W3b6tCYFCO1HjGF(modulus);
					while (divisor != 0u) {
						// At the start of pass n (n ≥ 2), quotients[0] holds the quotient from
						// pass n − 2; before that it is still the array's default entry.
						if (step > 1) {
							ModularArithmetic next = reducer.yxqNaLU2Hs(coefficients[0], coefficients[1] * quotients[0]);
							coefficients[0] = coefficients[1];
							coefficients[1] = next;
						}
						ModularArithmetic[] division = zXRNk4yLNa(dividend, divisor);
						quotients[0] = quotients[1];
						quotients[1] = division[0];
						remainders[0] = remainders[1];
						remainders[1] = division[1];
						dividend = divisor;
						divisor = division[1];
						step++;
					}
					// After the loop remainders[1] is the zero that ended it and remainders[0] the
					// last nonzero remainder. If it is not 1, including when fewer than two passes
					// ran and it still holds its initial 0, an ArithmeticException is thrown.
					if (remainders[0] != 1u) {
						throw new ArithmeticException(StringLookup.iBev22u43(10488));
					}
					// Applies the coefficient update the loop exit skipped.
					return reducer.yxqNaLU2Hs(coefficients[0], coefficients[1] * quotients[0]);
				}

				/// <summary>
				/// Every member above is static; the constructor only runs the bootstrap call.
				/// </summary>
				public MathKernel() {
					Bootstrapper.InitHelper.SLV0fFIsptsZtjvFft17();
				}
			}
		}

		/// <summary>
		/// As a C# struct this has sequential layout by default, so field order fixes the native
		/// layout when marshaled: a pointer-sized value, two inline 16-character string buffers,
		/// then an int.
		/// </summary>
		internal struct CallbackDelegate {
			public IntPtr m_ConsumerPublisher;

			public FixedString16 _BridgePublisher;

			public FixedString16 m_EventPublisher;

			public int structPublisher;
		}

		/// <summary>
		/// ComImport class carrying the WMI locator's class ID, so creating it creates the COM
		/// object. ConnectServer is InternalCall and the runtime forwards it to that object; with
		/// PreserveSig the HRESULT comes back as int and wbemServices should be used only after a
		/// success code.
		/// </summary>
		[ComImport]
		[Guid("cb8555cc-9128-11d1-ad9b-00c04fd8fdff")]
		internal class WbemLocator: IServerLocator {
			[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
			public virtual extern int ConnectServer([In][MarshalAs(UnmanagedType.BStr)] string networkResource, [MarshalAs(UnmanagedType.BStr)] string userName, [MarshalAs(UnmanagedType.BStr)] string userPassword, [MarshalAs(UnmanagedType.BStr)] string locale, [In] int wbemConnectOption, [MarshalAs(UnmanagedType.BStr)] string authority, IEnumComObject ctx, out IRemoteServices wbemServices);
		}

		/// <summary>
		/// ByValTStr with SizeConst 16 stores the string inline in a fixed 16-character buffer; one
		/// slot holds the terminating null, so longer strings are cut short.
		/// </summary>
		internal struct FixedString16 {
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string containerPublisher;
		}

		/// <summary>
		/// A managed interface with no COM attributes; it isn't reached through a native vtable.
		/// </summary>
		internal interface IPropertyCollection {
			MYftLaVW4TshSVokQD this[string name] { get; }

			IPropertyCollection Properties { get; }
		}

		/// <summary>
		/// For IUnknown-based interfaces COM calls methods by slot position, so declaration order,
		/// not method names, must match the native interface; this holds for each ComImport
		/// interface below.
		/// </summary>
		[ComImport]
		[Guid("7c857801-7381-11cf-884d-00aa004b2e24")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface IComSinkCallback {
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Indicate([In] int objectCount, [In] IWbemServicesCore[] objects);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int SetStatus([In] int flags, [In] int result, [In] [MarshalAs(UnmanagedType.BStr)] string parameter, [In] [MarshalAs(UnmanagedType.Interface)] IWbemServicesCore statusObject);
		}

		[ComImport]
		[Guid("44aca674-e8fc-11d0-a07c-00c04fb68820")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface IEnumComObject {
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Clone([MarshalAs(UnmanagedType.Interface)] out IEnumComObject copy);

			/// <summary>
			/// The SAFEARRAY is left as a raw pointer, so the caller reads it without marshaling
			/// help.
			/// </summary>
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Next([In] uint flags, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out IntPtr names);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Skip([In] uint flags);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetItem([In] uint flags, [MarshalAs(UnmanagedType.BStr)] out string name, out object value);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Reset2();

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int SetProperty([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [In] uint flags, [In] object value);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetProperty([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [In] uint flags, out object value);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int RemoveProperty([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [In] uint flags);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Commit();
		}

		/// <summary>
		/// Each method takes an int index and reports one value through an out parameter, valid
		/// after a success return.
		/// </summary>
		[ComImport]
		[Guid("44aca675-e8fc-11d0-a07c-00c04fb68820")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface IComPropertyQuery {
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetClassObject([In] int index, [MarshalAs(UnmanagedType.Interface)] out IWbemServicesCore classObject);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetPropertyName([In] int index, [MarshalAs(UnmanagedType.BStr)] out string name);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetServices([In] int index, [MarshalAs(UnmanagedType.Interface)] out IRemoteServices services);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetFlags([In] int index, out int flags);
		}

		[ComImport]
		[Guid("dc12a681-737f-11cf-884d-00aa004b2e24")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface IWbemServicesCore {
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetQualifierSet([MarshalAs(UnmanagedType.Interface)] out IWbemClassObjectCore qualifiers);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int ExecQuery([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, out object value, out int type, out int flavor);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int ExecMethod([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, [In] object value, [In] int type);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int DeleteClass([In] [MarshalAs(UnmanagedType.LPWStr)] string name);

			/// <summary>
			/// The names come back as a SAFEARRAY of BSTR, marshaled into a managed string array.
			/// </summary>
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int EnumerateKeys([In] [MarshalAs(UnmanagedType.LPWStr)] string qualifierName, [In] int flags, [In] ref object qualifierValue, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out string[] names);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Cancel([In] int flags);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetNext([In] int flags, [Out] [MarshalAs(UnmanagedType.BStr)] string name, out object value, out int type, out int flavor);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Reset3();

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int OpenSubscope([In] [MarshalAs(UnmanagedType.LPWStr)] string property, [MarshalAs(UnmanagedType.Interface)] out IWbemClassObjectCore qualifiers);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Clone([MarshalAs(UnmanagedType.Interface)] out IWbemServicesCore copy);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetNamespaceName([In] int flags, [MarshalAs(UnmanagedType.BStr)] out string text);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetChild([In] int flags, [MarshalAs(UnmanagedType.Interface)] out IWbemServicesCore child);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int SpawnInstance([In] int flags, [MarshalAs(UnmanagedType.Interface)] out IWbemServicesCore instance);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int SetValue([In] int flags, [In] [MarshalAs(UnmanagedType.Interface)] IWbemServicesCore other);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetValueText([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.BStr)] out string className);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int InheritsFrom([In] [MarshalAs(UnmanagedType.LPWStr)] string ancestor);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int CreateNode([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, [MarshalAs(UnmanagedType.Interface)] out IWbemServicesCore inSignature, [MarshalAs(UnmanagedType.Interface)] out IWbemServicesCore outSignature);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int UpdateNode([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, [In] [MarshalAs(UnmanagedType.Interface)] IWbemServicesCore inSignature, [In] [MarshalAs(UnmanagedType.Interface)] IWbemServicesCore outSignature);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int RemoveNode([In] [MarshalAs(UnmanagedType.LPWStr)] string name);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Lock([In] int flags);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetLockedItem([In] int flags, [Out] [MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.Interface)] out IWbemServicesCore inSignature, [MarshalAs(UnmanagedType.Interface)] out IWbemServicesCore outSignature);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Unlock();

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int OpenItem([In] [MarshalAs(UnmanagedType.LPWStr)] string method, [MarshalAs(UnmanagedType.Interface)] out IWbemClassObjectCore qualifiers);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int ReadText([In] [MarshalAs(UnmanagedType.LPWStr)] string methodName, [MarshalAs(UnmanagedType.BStr)] out string className);
		}

		[ComImport]
		[Guid("027947e1-d731-11ce-a357-000000000001")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[TypeLibType(TypeLibTypeFlags.FRestricted)]
		internal interface IComEnumerator {
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Reset();

			/// <summary>
			/// returned reports how many items were actually delivered, which can be fewer than
			/// count when timeout expires.
			/// </summary>
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetAt([In] [MarshalAs(UnmanagedType.I4)] int timeout, [In] [MarshalAs(UnmanagedType.U4)] uint count, [MarshalAs(UnmanagedType.Interface)] out IWbemServicesCore item, [Out] [MarshalAs(UnmanagedType.U4)] out uint returned);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Subscribe([MarshalAs(UnmanagedType.U4)] [In] uint count, [In] [MarshalAs(UnmanagedType.Interface)] IComSinkCallback sink);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Clone([MarshalAs(UnmanagedType.Interface)] out IComEnumerator copy);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Skip([In] [MarshalAs(UnmanagedType.I4)] int timeout, [In] [MarshalAs(UnmanagedType.U4)] uint count);
		}

		internal interface IWbemClassObjectCore {
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Cancel([In] int flags);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int DeleteClass([In] [MarshalAs(UnmanagedType.LPWStr)] string name);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Reset4();

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int ExecQuery([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, out object value, out int flavor);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Next([In] int flags, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out IntPtr names);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetNext([In] int flags, [MarshalAs(UnmanagedType.BStr)] out string name, out object value, out int flavor);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int ExecMethod([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [In] object value, [In] int flavor);
		}
	}
}
