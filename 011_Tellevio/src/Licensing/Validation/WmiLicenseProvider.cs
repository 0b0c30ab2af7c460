/*
 * Supplies modular arithmetic on BigNumber values (a greatest common divisor and modular
 * inverses), together with COM interop declarations for WMI: a locator class, interfaces for
 * sinks, contexts, call results, class objects and enumerators, and fixed-layout structs for
 * marshaling. The arithmetic methods are static and share no state. ModInverse hands off to
 * ModInverseSmall when the modulus's _AuthenticationContainer is 1, and otherwise runs its own
 * extended Euclid loop with VNj5W3b6tCYFCO1HjGF. The interop members use PreserveSig, so callers
 * get raw HRESULT codes as ints and must check them themselves.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Licensing.Validation;

internal partial class WmiLicenseProvider : LicenseProvider
{
    internal partial class BigNumber
    {
        private sealed partial class ModularMath
        {
            /// <summary>
            /// Euclid's algorithm in two phases. Full BigNumber remainder steps run first, then a
            /// binary GCD runs on single uint words once the divisor is small enough. The first
            /// remainder computed is s % l, so the argument order only decides which value starts
            /// as the divisor.
            /// </summary>
            public static BigNumber Gcd(BigNumber l, BigNumber s)
            {
                BigNumber divisor = l;
                BigNumber dividend = s;
                BigNumber previous = dividend;
                // Keeps dividing while the divisor's _AuthenticationContainer exceeds 1. After the
                // loop, only classContainer[0] of the divisor is read.
                while (divisor._AuthenticationContainer > 1u)
                {
                    previous = divisor;
                    divisor = dividend % divisor;
                    dividend = previous;
                }
                // A zero divisor means the previous divisor divided evenly, so that value is the
                // GCD. For example, when l is 0, previous is still s and s is returned.
                if (divisor == 0u)
                {
                    return previous;
                }
                uint divisorWord = divisor.classContainer[0];
                // Reduces the BigNumber dividend modulo the single word, so the rest of the
                // algorithm works only on two uints.
                uint remainderWord = dividend % divisorWord;
                int shift = 0;
                // Strips the factors of two that both words share and counts them in shift, so
                // they can be restored at the end. Example: 6 and 12 become 3 and 6 with shift 1.
                while (((remainderWord | divisorWord) & 1) == 0)
                {
                    remainderWord >>= 1;
                    divisorWord >>= 1;
                    shift++;
                }
                // Binary GCD steps. Both words are made odd, the smaller is subtracted from the
                // larger, and the difference (always even) is halved. Continuing the example:
                // divisor 6 becomes 3, and 3 − 3 gives 0, which ends the loop with divisorWord 3.
                while (remainderWord != 0)
                {
                    while ((remainderWord & 1) == 0)
                    {
                        remainderWord >>= 1;
                    }
                    while ((divisorWord & 1) == 0)
                    {
                        divisorWord >>= 1;
                    }
                    if (remainderWord >= divisorWord)
                    {
                        remainderWord = (remainderWord - divisorWord) >> 1;
                    }
                    else
                    {
                        divisorWord = (divisorWord - remainderWord) >> 1;
                    }
                }
                // Puts the shared factors of two back. In the example, 3 << 1 gives 6, which is
                // gcd(12, 18).
                return (BigNumber)(divisorWord << shift);
            }

            /// <summary>
            /// Extended Euclid on uints. Two coefficients alternate roles so that no value ever
            /// goes negative. It returns 0 when no inverse exists or when l is a multiple of s; 0
            /// can never be a real inverse for s &gt; 1. Example with l = 5, s = 7: prev becomes 1,
            /// modulus 2, coef 3, remainder 1, so it returns 3, and 5·3 = 15 ≡ 1 (mod 7).
            /// </summary>
            public static uint ModInverseSmall(BigNumber l, uint s)
            {
                uint modulus = s;
                uint remainder = l % s;
                uint previousCoefficient = 0u;
                uint coefficient = 1u;
                while (remainder != 0)
                {
                    if (remainder == 1)
                    {
                        return coefficient;
                    }
                    // At this point the coefficient for modulus is held with the opposite sign,
                    // which is why the branch below returns s − previousCoefficient. Example with
                    // l = 3, s = 7: prev = 2 and modulus = 1, so it returns 5, and 3·5 = 15 ≡ 1
                    // (mod 7).
                    previousCoefficient += (modulus / remainder * coefficient);
                    modulus %= remainder;
                    if (modulus == 0)
                    {
                        break;
                    }
                    if (modulus == 1)
                    {
                        return s - previousCoefficient;
                    }
                    coefficient += (remainder / modulus * previousCoefficient);
                    remainder %= modulus;
                }
                // Reached when a remainder hits zero before reaching 1, meaning gcd(l, s) > 1.
                return 0u;
            }

            /// <summary>
            /// Extended Euclid over BigNumbers. Each two-element array is a sliding window with the
            /// older value at index 0 and the newer at index 1. Throws ArithmeticException when l
            /// has no inverse modulo s, including when l is 0.
            /// </summary>
            public static BigNumber ModInverse(BigNumber l, BigNumber s)
            {
                // A one-word modulus goes to the uint routine, which avoids the BigNumber
                // divisions below.
                if (s._AuthenticationContainer == 1)
                {
                    return (BigNumber)ModInverseSmall(l, s.classContainer[0]);
                }
                BigNumber[] coefficients = new BigNumber[2]
                {
                    (BigNumber)0,
                    (BigNumber)1
                };
                BigNumber[] quotients = new BigNumber[2];
                BigNumber[] remainders = new BigNumber[2]
                {
                    (BigNumber)0,
                    (BigNumber)0
                };
                int step = 0;
                BigNumber dividend = s;
                BigNumber divisor = l;
                // The same reducer, built from the modulus s, combines every coefficient,
                // including the final one returned below.
                VNj5W3b6tCYFCO1HjGF reducer = new VNj5W3b6tCYFCO1HjGF(s);
                while (divisor != 0)
                {
                    // Coefficient updates lag the divisions by two steps. quotients[0] holds the
                    // quotient from two iterations earlier, so no update is possible until two
                    // quotients exist.
                    if (step > 1)
                    {
                        BigNumber next = reducer.yxqNaLU2Hs(coefficients[0], coefficients[1] * quotients[0]);
                        coefficients[0] = coefficients[1];
                        coefficients[1] = next;
                    }
                    // Element 0 of the result is treated as the quotient. Element 1 becomes the
                    // next divisor, so the loop stops once it is zero.
                    BigNumber[] division = zXRNk4yLNa(dividend, divisor);
                    quotients[0] = quotients[1];
                    quotients[1] = division[0];
                    remainders[0] = remainders[1];
                    remainders[1] = division[1];
                    dividend = divisor;
                    divisor = division[1];
                    step++;
                }
                // After the loop, remainders[0] is the last nonzero remainder, that is, the GCD.
                // Any value other than 1 means no inverse exists.
                if (remainders[0] != 1)
                {
                    throw new ArithmeticException(dZqgZrnffkI98JUb4G.ExceptionMessages.iBev22u43(10488));
                }
                // One more coefficient step, the same update used inside the loop, produces the
                // inverse from the final window.
                return reducer.yxqNaLU2Hs(coefficients[0], coefficients[1] * quotients[0]);
            }
        }
    }

    /// <summary>
    /// Structs get sequential layout by default, so the order of these fields sets the marshaled
    /// memory layout and must not be changed.
    /// </summary>
    internal struct NativeValue
    {
        public IntPtr m_IdentifierContainer;

        public FixedString16 _SingletonContainer;

        public FixedString16 instanceContainer;

        public int m_ConnectionContainer;
    }

    /// <summary>
    /// A ComImport class with a Guid: creating it with new asks COM to create the object registered
    /// under that class ID. Its extern method is dispatched to that COM object.
    /// </summary>
    [ComImport]
    [Guid("cb8555cc-9128-11d1-ad9b-00c04fd8fdff")]
    internal class WbemLocator2 : IWbemLocator
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int ConnectServer(string networkResource, string userName, string userPassword, string locale, int wbemConnectOption, string authority, IWbemContext ctx, out IWbemServices wbemServices);
    }

    /// <summary>
    /// ByValTStr marshals the string as a 16-character buffer stored inline in the enclosing
    /// struct, so the struct's size does not depend on the string's length.
    /// </summary>
    internal struct FixedString16
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string _ConsumerContainer;
    }

    internal interface INamedProperties
    {
        PropertyValue this[string name]
        {
            get;
        }

        INamedProperties Properties
        {
            get;
        }
    }

    /// <summary>
    /// For these IUnknown-based ComImport interfaces, the order of the declared members decides
    /// which vtable slot each call uses. Reordering, inserting or removing a member makes calls
    /// land on a different native method.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("7c857801-7381-11cf-884d-00aa004b2e24")]
    internal interface IWbemObjectSink
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Indicate([In] int objectCount, [In] IWbemClassObject[] objects);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetStatus([In] int flags, [In] int result, [In][MarshalAs(UnmanagedType.BStr)] string parameter, [In] IWbemClassObject statusObject);
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("44aca674-e8fc-11d0-a07c-00c04fb68820")]
    internal interface IWbemContext
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Clone(out IWbemContext copy);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetNames([In] uint flags, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out IntPtr names);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Skip([In] uint flags);

        /// <summary>
        /// PreserveSig returns the HRESULT as an int instead of throwing, so the end of enumeration
        /// must be detected from that return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Next([In] uint flags, [MarshalAs(UnmanagedType.BStr)] out string name, out object value);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reset2();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetValue([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] uint flags, [In] object value);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetValue([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] uint flags, out object value);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int DeleteValue([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] uint flags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int DeleteAll();
    }

    [ComImport]
    [Guid("44aca675-e8fc-11d0-a07c-00c04fb68820")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IWbemCallResult
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetObjectAt([In] int timeout, out IWbemClassObject resultObject);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetNameAt([In] int timeout, [MarshalAs(UnmanagedType.BStr)] out string resultString);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetQualifierSetAt([In] int timeout, out IWbemServices services);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetTypeAt([In] int timeout, out int status);
    }

    /// <summary>
    /// Every call returns its status as an int, and the out values are meaningful only when that
    /// status reports success.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("dc12a681-737f-11cf-884d-00aa004b2e24")]
    internal interface IWbemClassObject
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetQualifierSet(out IClassObject qualifierSet);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Get([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, out object value, out int type, out int flavor);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Put([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, [In] object value, [In] int type);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Delete([In][MarshalAs(UnmanagedType.LPWStr)] string name);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ExecuteMethod([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, [In] ref object value, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out string[] names);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Skip([In] int flags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Next([In] int flags, [Out][MarshalAs(UnmanagedType.BStr)] string name, out object value, out int type, out int flavor);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reset3();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int OpenChild([In][MarshalAs(UnmanagedType.LPWStr)] string name, out IClassObject qualifierSet);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Clone(out IWbemClassObject copy);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetNameAt([In] int flags, [MarshalAs(UnmanagedType.BStr)] out string objectText);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetObjectAt([In] int flags, out IWbemClassObject instance);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetClassAt([In] int flags, out IWbemClassObject derivedClass);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetPropertyAt([In] int flags, [In] IWbemClassObject other);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetPropertyValue([In][MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.BStr)] out string origin);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ResetProperty([In][MarshalAs(UnmanagedType.LPWStr)] string name);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetMethod([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, out IWbemClassObject inSignature, out IWbemClassObject outSignature);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int PutMethod([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, [In] IWbemClassObject inSignature, [In] IWbemClassObject outSignature);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int DeleteMethod([In][MarshalAs(UnmanagedType.LPWStr)] string name);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Seek([In] int flags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetPropertyOrigin([In] int flags, [Out][MarshalAs(UnmanagedType.BStr)] string name, out IWbemClassObject inSignature, out IWbemClassObject outSignature);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetCount();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetMethodSignature([In][MarshalAs(UnmanagedType.LPWStr)] string name, out IClassObject qualifierSet);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDescription([In][MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.BStr)] out string origin);
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("027947e1-d731-11ce-a357-000000000001")]
    [TypeLibType(TypeLibTypeFlags.FRestricted)]
    internal interface IEnumWbemClassObject
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reset();

        /// <summary>
        /// count sets how many objects the native side may return. With a single out slot, returned
        /// tells whether item was filled.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Next([In] int timeout, [In] uint count, out IWbemClassObject item, out uint returned);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetSink([In] uint count, [In] IWbemObjectSink sink);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Clone(out IEnumWbemClassObject copy);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Skip([In] int timeout, [In] uint count);
    }

    internal interface IClassObject
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Skip([In] int flags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Delete([In][MarshalAs(UnmanagedType.LPWStr)] string name);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Reset4();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Get([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] int flags, out object value, out int flavor);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetNames([In] int flags, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)] out IntPtr names);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Next([In] int flags, [MarshalAs(UnmanagedType.BStr)] out string name, out object value, out int flavor);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Put([In][MarshalAs(UnmanagedType.LPWStr)] string name, [In] object value, [In] int flavor);
    }
}
