/*
 * Builds a machine code string of six segments, or hands the whole job to gpTQD1Jhmi on macOS. For
 * each enabled flag, GetMachineCode and GetMachineCodeUncached take a source string, encode it as
 * UTF-16, pass it through xUvBH0yf5 and append two bytes of the result, each formatted with
 * KqT1ttjTA(2030). For a disabled flag, the pair comes from hashing the code built so far.
 * FormatMachineCode rebuilds the same layout from an existing code string by copying its
 * four-character fields. Both builders run under a lock on _Reponse, and GetMachineCode can reuse
 * m_Params instead of reading any sources.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using static VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p;

namespace wJB9PfBiQuymWOYqIs
{
    partial class OWBMaGXV5tOSrhYBYN : System.ComponentModel.LicenseProvider
    {
        /// <summary>
        /// The fifth flag (safetyk) controls the first segment. The first four flags control
        /// segments two to five, and the sixth (safetyl) controls the last. When safetym is set, a
        /// stored code in m_Params can be reused.
        /// </summary>
        internal static string GetMachineCode(bool safetyg, bool safetyh, bool safetyi, bool safetyj, bool safetyk, bool safetyl, bool safetym)
        {
            // 如果是 macOS，改用单独的算法
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
            {
                // The first six flags are forwarded as given, but the last argument is always
                // true, whatever safetym was.
                return gpTQD1Jhmi(safetyg, safetyh, safetyi, safetyj, safetyk, safetyl, true);
            }

            // Holding the lock keeps m_Params from being read while another thread builds a code
            // through either builder.
            lock (_Reponse)
            {
                // Requiring 29 characters matches the highest slice FormatMachineCode takes,
                // Substring(25, 4), which ends at index 28.
                if (safetym && m_Params != null && m_Params.Length >= 29)
                {
                    return FormatMachineCode(m_Params, safetyg, safetyh, safetyi, safetyj, safetyk, safetyl);
                }


                string ad = "";
                if (safetyk)
                {
                    // Every branch indexes up to element 15 of the xUvBH0yf5 result, so that
                    // result must have at least 16 bytes or an IndexOutOfRangeException is thrown.
                    byte[] lk = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(RJ3GtfFU19()));
                    ad = lk[3].ToString(KqT1ttjTA(2030));
                    ad = ad + lk[11].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                else
                {
                    // With the first segment disabled, the code starts from the fixed
                    // KqT1ttjTA(2038) value, and every later fallback segment is derived from that
                    // value.
                    ad = KqT1ttjTA(2038);
                }
                if (safetyg)
                {
                    byte[] pf = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(MgLGlhgHN2()));
                    ad += pf[3].ToString(KqT1ttjTA(2030));
                    ad = ad + pf[11].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                else
                {
                    // The fallback hashes the partial code, not a source, so its pair depends on
                    // every segment before it. Reordering or changing an earlier segment changes
                    // every later fallback value.
                    byte[] eg = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(ad));
                    ad += eg[6].ToString(KqT1ttjTA(2030));
                    ad = ad + eg[7].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                if (safetyh)
                {
                    byte[] fh = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(qyDGh3adni()));
                    ad += fh[3].ToString(KqT1ttjTA(2030));
                    ad = ad + fh[11].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                else
                {
                    byte[] gh = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(ad));
                    // Each fallback picks a different index pair (6/7, 15/7, 2/14, 1/9, 6/8).
                    // Because of this, two disabled segments in a row do not repeat the same
                    // bytes.
                    ad += gh[15].ToString(KqT1ttjTA(2030));
                    ad = ad + gh[7].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                if (safetyi)
                {
                    byte[] hi = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(z3MGkgdwyT()));
                    ad += hi[3].ToString(KqT1ttjTA(2030));
                    ad = ad + hi[11].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                else
                {
                    byte[] ih = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(ad));
                    ad += ih[2].ToString(KqT1ttjTA(2030));
                    ad = ad + ih[14].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                if (safetyj)
                {
                    byte[] ji = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(M5sGp1Oc4A()));
                    ad += ji[3].ToString(KqT1ttjTA(2030));
                    ad = ad + ji[11].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                else
                {
                    byte[] ij = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(ad));
                    ad += ij[1].ToString(KqT1ttjTA(2030));
                    ad = ad + ij[9].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                // The last segment appends no KqT1ttjTA(60) afterwards, so the separator appears
                // only between segments.
                if (safetyl)
                {
                    byte[] jk = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(MSBGKJFcph()));
                    ad += jk[3].ToString(KqT1ttjTA(2030));
                    ad += jk[11].ToString(KqT1ttjTA(2030));
                }
                else
                {
                    byte[] kl = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(ad));
                    ad += kl[6].ToString(KqT1ttjTA(2030));
                    ad += kl[8].ToString(KqT1ttjTA(2030));
                }
                return ad;
                

            }

        }
        /// <summary>
        /// Takes an existing code string (safetyn) and keeps the four-character field at offsets 0,
        /// 5, 10, 15, 20 and 25 for each enabled flag. The characters at 4, 9, 14, 19 and 24 are
        /// skipped and replaced with KqT1ttjTA(60). The flags follow the same segment order as
        /// GetMachineCode, with safetys first and safetyt last.
        /// </summary>
        internal static string FormatMachineCode(string safetyn, bool safetyo, bool safetyp, bool safetyq, bool safetyr, bool safetys, bool safetyt)
        {
            // macOS 拦截
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
            {
                // As in GetMachineCode, the macOS path ignores safetyn entirely.
                return gpTQD1Jhmi(safetyo, safetyp, safetyq, safetyr, safetys, safetyt, true);
            }


            string lj = "";
            if (safetys)
            {
                // FormatMachineCode itself does no length check. A safetyn shorter than the
                // highest enabled offset plus 4 makes Substring throw, and a null safetyn throws
                // as soon as any flag is set.
                lj = safetyn.Substring(0, 4) + KqT1ttjTA(60);
            }
            else
            {
                lj = KqT1ttjTA(2038);
            }
            if (safetyo)
            {
                lj = lj + safetyn.Substring(5, 4) + KqT1ttjTA(60);
            }
            else
            {
                // The fallback branches use the same byte indices as GetMachineCode. A given
                // prefix therefore yields the same fallback pair in both methods.
                byte[] kl = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(lj));
                lj += kl[6].ToString(KqT1ttjTA(2030));
                lj = lj + kl[7].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
            }
            if (safetyp)
            {
                lj = lj + safetyn.Substring(10, 4) + KqT1ttjTA(60);
            }
            else
            {
                byte[] lm = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(lj));
                lj += lm[15].ToString(KqT1ttjTA(2030));
                lj = lj + lm[7].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
            }
            if (safetyq)
            {
                lj = lj + safetyn.Substring(15, 4) + KqT1ttjTA(60);
            }
            else
            {
                byte[] mn = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(lj));
                lj += mn[2].ToString(KqT1ttjTA(2030));
                lj = lj + mn[14].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
            }
            if (safetyr)
            {
                lj = lj + safetyn.Substring(20, 4) + KqT1ttjTA(60);
            }
            else
            {
                byte[] no = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(lj));
                lj += no[1].ToString(KqT1ttjTA(2030));
                lj = lj + no[9].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
            }
            if (safetyt)
            {
                // The last field is copied without a trailing separator, which keeps the result in
                // the same layout as the builders produce.
                lj += safetyn.Substring(25, 4);
            }
            else
            {
                byte[] op = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(lj));
                lj += op[6].ToString(KqT1ttjTA(2030));
                lj += op[8].ToString(KqT1ttjTA(2030));
            }

            return lj;

        }

        /// <summary>
        /// Follows the same segment layout as GetMachineCode, but reads _Param instead of m_Params.
        /// It also reads UfMGxhyRN2 for the third segment and OQwGu0e3yj for the fifth, where
        /// GetMachineCode reads qyDGh3adni and M5sGp1Oc4A.
        /// </summary>
        internal static string GetMachineCodeUncached(bool safetyu, bool safetyv, bool safetyw, bool safetyx, bool safetyy, bool safetyz, bool safetyaa)
        {
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
            {
                return gpTQD1Jhmi(safetyu, safetyv, safetyw, safetyx, safetyy, safetyz, true);
            }


            lock (_Reponse)
            {
                if (safetyaa && _Param != null && _Param.Length >= 29)
                {
                    // The value returned here is not used, so building always continues below from
                    // the sources.
                    FormatMachineCode(_Param, safetyu, safetyv, safetyw, safetyx, safetyy, safetyz);
                }
                string nu = "";
                // From here on, the steps match GetMachineCode: a fixed KqT1ttjTA(2038) start when
                // disabled, and bytes 3 and 11 of the xUvBH0yf5 result when enabled.
                if (safetyy)
                {
                    byte[] bj = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(RJ3GtfFU19()));
                    nu = bj[3].ToString(KqT1ttjTA(2030));
                    nu = nu + bj[11].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                else
                {
                    nu = KqT1ttjTA(2038);
                }
                if (safetyu)
                {
                    byte[] cl = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(MgLGlhgHN2()));
                    nu += cl[3].ToString(KqT1ttjTA(2030));
                    nu = nu + cl[11].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                else
                {
                    // As in GetMachineCode, this fallback hashes the partial code nu, so it
                    // depends on every earlier segment.
                    byte[] dm = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(nu));
                    nu += dm[6].ToString(KqT1ttjTA(2030));
                    nu = nu + dm[7].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                if (safetyv)
                {
                    byte[] eo = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(UfMGxhyRN2()));
                    nu += eo[3].ToString(KqT1ttjTA(2030));
                    nu = nu + eo[11].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                else
                {
                    byte[] fp = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(nu));
                    nu += fp[15].ToString(KqT1ttjTA(2030));
                    nu = nu + fp[7].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                if (safetyw)
                {
                    byte[] gq = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(z3MGkgdwyT()));
                    nu += gq[3].ToString(KqT1ttjTA(2030));
                    nu = nu + gq[11].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                else
                {
                    byte[] hr = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(nu));
                    nu += hr[2].ToString(KqT1ttjTA(2030));
                    nu = nu + hr[14].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                if (safetyx)
                {
                    // is_ is named with a trailing underscore because is is a C# keyword.
                    byte[] is_ = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OQwGu0e3yj()));
                    nu += is_[3].ToString(KqT1ttjTA(2030));
                    nu = nu + is_[11].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                else
                {
                    byte[] js = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(nu));
                    nu += js[1].ToString(KqT1ttjTA(2030));
                    nu = nu + js[9].ToString(KqT1ttjTA(2030)) + KqT1ttjTA(60);
                }
                // The closing segment adds no separator, so the result has the same number of
                // segments as the other two methods produce.
                if (safetyz)
                {
                    byte[] kt = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(MSBGKJFcph()));
                    nu += kt[3].ToString(KqT1ttjTA(2030));
                    nu += kt[11].ToString(KqT1ttjTA(2030));
                }
                else
                {
                    byte[] lu = xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(nu));
                    nu += lu[6].ToString(KqT1ttjTA(2030));
                    nu += lu[8].ToString(KqT1ttjTA(2030));
                }
                return nu;


            }

        }
    }
}
