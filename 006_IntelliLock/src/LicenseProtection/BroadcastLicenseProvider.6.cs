using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace LicenseProtection
{
    partial class BroadcastLicenseProvider : LicenseProvider
    {
        internal partial class BigNumber
        {
            private sealed partial class BigNumberMath
            {
                /// <summary>
                /// Schoolbook product of two word arrays, least significant word first, added into
                /// result. Row i starts at resultOffset + (i - leftOffset), and any word that would
                /// land at or past resultEnd is dropped, so a short result truncates the product.
                /// </summary>
                public static void MultiplyAddInto(uint[] left, int leftOffset, int leftLength, uint[] right, int rightOffset, int rightLength, uint[] result, int resultOffset, int resultLength)
                {
                    int leftEnd = leftOffset + leftLength;
                    int rightEnd = rightOffset + rightLength;
                    int resultEnd = resultOffset + resultLength;

                    for (int i = leftOffset, row = resultOffset; i < leftEnd; i++, row++)
                    {
                        uint factor = left[i];
                        // A zero word adds nothing to its row, so the whole inner pass is skipped.
                        if (factor == 0u)
                            continue;

                        ulong carry = 0ul;
                        int k = row;
                        for (int j = rightOffset; j < rightEnd && k < resultEnd; j++, k++)
                        {
                            // The sum cannot overflow 64 bits. (2^32-1)^2 + 2*(2^32-1) = 2^64-1,
                            // so factor*right[j] plus the old word plus the carry always fits.
                            carry += (ulong)factor * right[j] + result[k];
                            result[k] = (uint)carry;
                            carry >>= 32;
                        }

                        // The row's last carry is assigned to the word after the row. No earlier
                        // row has reached that word yet. The carry is discarded if that word lies
                        // past resultEnd.
                        if (carry != 0ul && k < resultEnd)
                            result[k] = (uint)carry;
                    }
                }

                /// <summary>
                /// Runs Euclid's remainder steps on full BigNumber values while x.m_ComposerVal is
                /// above 1. It then finishes on single words with binary GCD, starting from
                /// infoVal[0].
                /// </summary>
                public static BigNumber GreatestCommonDivisor(BigNumber first, BigNumber second)
                {
                    BigNumber x = first;
                    BigNumber y = second;
                    BigNumber g = y;

                    while (x.m_ComposerVal > 1u)
                    {
                        // Each pass turns (y, x) into (x, y mod x). g keeps the old x, so it still
                        // holds the divisor when the remainder becomes 0.
                        g = x;
                        x = y % x;
                        y = g;
                    }

                    if (x == 0u)
                        return g;

                    uint small = x.infoVal[0];
                    // gcd(y, small) equals gcd(small, y mod small), so the wide value y shrinks to
                    // one word here.
                    uint rest = y % small;
                    int shift = 0;

                    // Strips the powers of two common to both values. shift counts them, and they
                    // are restored on return.
                    while (((rest | small) & 1u) == 0u)
                    {
                        rest >>= 1;
                        small >>= 1;
                        shift++;
                    }

                    // Once the common twos are gone, no further factor of two is shared, so each
                    // side drops its own freely. The difference of two odd values is even, hence
                    // the shift right after subtracting. Example: 12 and 8 leave 3 and 2 with
                    // shift 2, end at 1, and return 1 << 2 = 4.
                    while (rest != 0u)
                    {
                        while ((rest & 1u) == 0u)
                            rest >>= 1;
                        while ((small & 1u) == 0u)
                            small >>= 1;

                        if (rest >= small)
                            rest = (rest - small) >> 1;
                        else
                            small = (small - rest) >> 1;
                    }

                    return (BigNumber)(small << shift);
                }

                /// <summary>
                /// Extended Euclid on single words. The cofactors are kept unsigned and alternate
                /// in sign, so the result is either p1 or modulus - p0, depending on which
                /// remainder reaches 1 first. Example: value 3, modulus 7 gives p0 = 2, a = 1,
                /// result 7 - 2 = 5, and 3*5 = 15 ≡ 1 (mod 7). Value 5 gives p0 = 1, a = 2, p1 = 3,
                /// b = 1, result 3, and 5*3 = 15 ≡ 1.
                /// </summary>
                public static uint ModInverseSmall(BigNumber value, uint modulus)
                {
                    uint a = modulus;
                    uint b = value % modulus;
                    uint p0 = 0u;
                    uint p1 = 1u;

                    while (b != 0u)
                    {
                        if (b == 1u)
                            return p1;

                        p0 += a / b * p1;
                        a %= b;

                        if (a == 0u)
                            break;
                        if (a == 1u)
                            return modulus - p0;

                        p1 += b / a * p0;
                        b %= a;
                    }

                    // Zero means no inverse. The remainders reached 0 without passing 1, or value
                    // was already a multiple of modulus.
                    return 0u;
                }

                /// <summary>
                /// When modulus.m_ComposerVal is 1, the single-word routine is used, and it returns
                /// 0 rather than throwing when no inverse exists.
                /// </summary>
                public static BigNumber ModInverse(BigNumber value, BigNumber modulus)
                {
                    if (modulus.m_ComposerVal == 1u)
                        return (BigNumber)ModInverseSmall(value, modulus.infoVal[0]);

                    BigNumber[] p = { (BigNumber)0, (BigNumber)1 };
                    BigNumber[] q = new BigNumber[2];
                    BigNumber[] r = { (BigNumber)0, (BigNumber)0 };
                    int step = 0;

                    BigNumber a = modulus;
                    BigNumber b = value;
                    ModulusRing ring = new ModulusRing(modulus);

                    while (b != 0u)
                    {
                        // Cofactor recurrence p[0] - p[1]*q[0], run two steps behind the
                        // quotients. q[0] is the quotient from two passes back, so the update
                        // starts only at step 2 and needs one more application after the loop.
                        if (step > 1)
                        {
                            BigNumber next = ring.Difference(p[0], p[1] * q[0]);
                            p[0] = p[1];
                            p[1] = next;
                        }

                        BigNumber[] division = MultiByteDivide(a, b);
                        q[0] = q[1];
                        q[1] = division[0];
                        r[0] = r[1];
                        r[1] = division[1];

                        a = b;
                        b = division[1];
                        step++;
                    }

                    // When the loop ends, r[1] is the zero remainder and r[0] the remainder before
                    // it. The exception is raised unless r[0] is 1.
                    if (r[0] != 1u)
                        throw new ArithmeticException(ResourceStrings.Lookup.GetString(11764));

                    return ring.Difference(p[0], p[1] * q[0]);
                }
            }
        }

        /// <summary>
        /// Bound by GUID to a native interface with an IUnknown vtable. Methods are matched by
        /// position, not by name, so their order must not change. PreserveSig hands back the
        /// HRESULT as an int instead of throwing, so callers must check it.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("44aca674-e8fc-11d0-a07c-00c04fb68820")]
        internal interface IContextStore
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int CloneContext([Out] out IContextStore ppNewCopy);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetNames(
                            [In] uint uFlags,
                [Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_EMPTY)]
            out IntPtr pNames);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int BeginEnumeration([In] uint uflags);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int NextValue([In] uint uFlags, [Out, MarshalAs(UnmanagedType.BStr)] out string pstrName, [Out] out object pVal);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int EndEnumeration();

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int SetValue([In, MarshalAs(UnmanagedType.LPWStr)] string wszName, [In] uint uFlags, [In] object pVal);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetValue([In, MarshalAs(UnmanagedType.LPWStr)] string wszName, [In] uint uFlags, [Out] out object pVal);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int DeleteValue([In, MarshalAs(UnmanagedType.LPWStr)] string wszName, [In] uint uFlags);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int DeleteAll();
        }

        /// <summary>
        /// Fixed inline buffer of 16 characters including the terminator, so at most 15 characters
        /// survive marshalling. With the default ANSI character set it takes 16 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct ProcessInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]

            public string m_ProcessVal;
        }

        /// <summary>
        /// Each member's position maps to a native slot. Removing or reordering one sends every
        /// later call to the wrong method.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("9556dc99-828c-11cf-a37e-00aa003240c7")]
        internal interface IManagementServices
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int OpenNamespace([In, MarshalAs(UnmanagedType.BStr)] string strNamespace, [In] int lFlags, [In] IContextStore pCtx, out IManagementServices pWorkingNamespace, out IOperationResult ppResult);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int CancelAsyncCall([In] IBulkObjectSink pSink);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int QueryObjectSink([In] int lFlags, out IBulkObjectSink ppResponseHandler);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetObject([In, MarshalAs(UnmanagedType.BStr)] string strObjectPath, [In] int lFlags, [In] IContextStore pCtx, out IWbemClassObject ppObject, out IOperationResult ppCallResult);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetObjectAsync([In, MarshalAs(UnmanagedType.BStr)] string strObjectPath, [In] int lFlags, [In] IContextStore pCtx, [In] IBulkObjectSink pResponseHandler);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int PutObject([In] IWbemClassObject pObject, [In] int lFlags, [In] IContextStore pCtx, out IOperationResult ppCallResult);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int PutObjectAsync([In] IWbemClassObject pObject, [In] int lFlags, [In] IContextStore pCtx, [In] IBulkObjectSink pResponseHandler);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int DeleteObject([In, MarshalAs(UnmanagedType.BStr)] string strClass, [In] int lFlags, [In] IContextStore pCtx, out IOperationResult ppCallResult);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int DeleteObjectAsync([In, MarshalAs(UnmanagedType.BStr)] string strClass, [In] int lFlags, [In] IContextStore pCtx, [In] IBulkObjectSink pResponseHandler);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ExecQuery([In, MarshalAs(UnmanagedType.BStr)] string strSuperclass, [In] int lFlags, [In] IContextStore pCtx, out IEnumWbemClassObject ppEnum);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ExecQueryAsync([In, MarshalAs(UnmanagedType.BStr)] string strSuperclass, [In] int lFlags, [In] IContextStore pCtx, [In] IBulkObjectSink pResponseHandler);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ExecMethod([In] IWbemClassObject pInst, [In] int lFlags, [In] IContextStore pCtx, out IOperationResult ppCallResult);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ExecMethodAsync([In] IWbemClassObject pInst, [In] int lFlags, [In] IContextStore pCtx, [In] IBulkObjectSink pResponseHandler);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int EnumerateClasses([In, MarshalAs(UnmanagedType.BStr)] string strObjectPath, [In] int lFlags, [In] IContextStore pCtx, out IOperationResult ppCallResult);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int EnumerateClassesAsync([In, MarshalAs(UnmanagedType.BStr)] string strObjectPath, [In] int lFlags, [In] IContextStore pCtx, [In] IBulkObjectSink pResponseHandler);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int EnumerateInstances([In, MarshalAs(UnmanagedType.BStr)] string strFilter, [In] int lFlags, [In] IContextStore pCtx, out IEnumWbemClassObject ppEnum);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int EnumerateInstancesAsync([In, MarshalAs(UnmanagedType.BStr)] string strFilter, [In] int lFlags, [In] IContextStore pCtx, [In] IBulkObjectSink pResponseHandler);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ExecNotificationQuery([In, MarshalAs(UnmanagedType.BStr)] string strQueryLanguage, [In, MarshalAs(UnmanagedType.BStr)] string strQuery, [In] int lFlags, [In] IContextStore pCtx, out IEnumWbemClassObject ppEnum);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ExecNotificationQueryAsync([In, MarshalAs(UnmanagedType.BStr)] string strQueryLanguage, [In, MarshalAs(UnmanagedType.BStr)] string strQuery, [In] int lFlags, [In] IContextStore pCtx, [In] IBulkObjectSink pResponseHandler);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ExecQueryLanguage([In, MarshalAs(UnmanagedType.BStr)] string strQueryLanguage, [In, MarshalAs(UnmanagedType.BStr)] string strQuery, [In] int lFlags, [In] IContextStore pCtx, out IEnumWbemClassObject ppEnum);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ExecQueryLanguageAsync([In, MarshalAs(UnmanagedType.BStr)] string strQueryLanguage, [In, MarshalAs(UnmanagedType.BStr)] string strQuery, [In] int lFlags, [In] IContextStore pCtx, [In] IBulkObjectSink pResponseHandler);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ExecMethodWithOutput([In, MarshalAs(UnmanagedType.BStr)] string strObjectPath, [In, MarshalAs(UnmanagedType.BStr)] string strMethodName, [In] int lFlags, [In] IContextStore pCtx, [In] IWbemClassObject pInParams, out IWbemClassObject ppOutParams, out IOperationResult ppCallResult);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ExecMethodWithOutputAsync([In, MarshalAs(UnmanagedType.BStr)] string strObjectPath, [In, MarshalAs(UnmanagedType.BStr)] string strMethodName, [In] int lFlags, [In] IContextStore pCtx, [In] IWbemClassObject pInParams, [In] IBulkObjectSink pResponseHandler);
        }

        /// <summary>
        /// Same positional vtable rule. Each getter returns an HRESULT and delivers its value
        /// through the out parameter.
        /// </summary>
        [ComImport, Guid("44aca675-e8fc-11d0-a07c-00c04fb68820"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]

        internal interface IOperationResult
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetOperationHandle([In] int lTimeout, out IWbemClassObject ppResultObject);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetOperationMessage([In] int lTimeout, [MarshalAs(UnmanagedType.BStr)] out string pstrResultString);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetOperationResult([In] int lTimeout, out IManagementServices ppServices);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int GetOperationStatus([In] int lTimeout, out int plStatus);

        }

        /// <summary>
        /// ComImport class. Constructing it creates the COM object registered under this CLSID, and
        /// ConnectServer runs through the runtime's COM dispatch rather than a managed body.
        /// </summary>
        [Guid("4590f811-1d3a-11d0-891f-00aa004b2e24"), ComImport]

        internal class WbemLocator : IWbemLocator

        {

            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            extern public virtual int ConnectServer(
                string networkResource,
                string userName,
                string userPassword,
                string locale,
                int wbemConnectOption,
                string authority,
                IContextStore ctx,
                out IManagementServices wbemServices);

        }

        /// <summary>
        /// Same pattern under another CLSID. The signature must keep matching IWbemLocator.
        /// </summary>
        [Guid("cb8555cc-9128-11d1-ad9b-00c04fd8fdff"), ComImport]

        internal class WbemServerLocator : IWbemLocator

        {

            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            extern public virtual int ConnectServer(
                string networkResource,
                string userName,
                string userPassword,
                string locale,
                int wbemConnectOption,
                string authority,
                IContextStore ctx,
                out IManagementServices wbemServices);

        }

        /// <summary>
        /// C# structs are sequential by default even without StructLayout. This one is embedded in
        /// AdapterInfo, so its size and field order feed that layout.
        /// </summary>
        internal struct ClientAuthInfo
        {
            public IntPtr m_StructVal;
            public ProcessInfo m_ContextVal;
            public ProcessInfo _SerializerVal;
            public int m_SpecificationVal;
        }

        /// <summary>
        /// Field order and the fixed sizes (260 and 132 characters, 8 bytes) set every later
        /// offset. A change here misreads all following fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct AdapterInfo
        {
            public IntPtr rulesVal;
            public int resolverVal;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string m_SetterVal;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string _PropertyVal;
            public uint m_CreatorVal;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] _ExceptionVal;
            public int proccesorVal;
            public uint authenticationVal;
            public uint _GlobalVal;
            public IntPtr _RefVal;
            public ClientAuthInfo m_IndexerVal;
            public ClientAuthInfo publisherVal;
            public ClientAuthInfo m_ParamsVal;
            /// <summary>
            /// A bool in a marshalled struct defaults to a 4-byte Win32 BOOL, not one byte.
            /// </summary>
            public bool schemaVal;
            public ClientAuthInfo m_QueueVal;
            public ClientAuthInfo m_ComparatorVal;
            public int m_FacadeVal;
            public int m_MapperVal;
        }

        /// <summary>
        /// Also bound by vtable position under its GUID, so member order is fixed.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("7c857801-7381-11cf-884d-00aa004b2e24")]
        internal interface IBulkObjectSink
        {
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ReadObjects([In] int lObjectCount, [In] IWbemClassObject[] apObjArray);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int ReadObjectsByPath([In] int lFlags, [In] int hResult, [In, MarshalAs(UnmanagedType.BStr)] string strParam, [In] IWbemClassObject pObjParam);
        }
    }
}
