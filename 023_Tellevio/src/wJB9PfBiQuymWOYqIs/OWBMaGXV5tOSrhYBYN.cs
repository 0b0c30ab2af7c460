/*
 * Builds short identifier strings from values that other helpers supply or that are read from
 * files, and does some assembly and process lookups for a LicenseProvider subclass. Each
 * identifier is made of six groups, one per flag. A group takes two bytes from the array that
 * xUvBH0yf5 returns for UTF-16 text and formats them with a shared format string, and the groups
 * are joined by a shared separator. On Windows the two builders lock on _Reponse and compute a
 * fresh value on every call. On other platforms gpTQD1Jhmi caches its result in m_Prototype and
 * uses queue to mark the cache as filled. The executable path is cached the same way in
 * _Connection after its first successful lookup.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;

namespace wJB9PfBiQuymWOYqIs
{
    internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
    {
        /// <summary>
        /// Returns the text of one metadata attribute on assembly e, chosen by the type passed in
        /// f. Only the first attribute instance found is used. For the two version kinds, two
        /// substrings are removed from the version text. For AssemblyName, the simple name of the
        /// assembly is returned.
        /// </summary>
        private string kW3QdmAs7s(System.Reflection.Assembly e, Type f)
        {
            // Any exception makes the method return "". This includes the IndexOutOfRangeException
            // thrown when the assembly has no attribute of the requested type, because [0] is then
            // applied to an empty array.
            try
            {
                if (f == typeof(System.Reflection.AssemblyCompanyAttribute))
                {
                    return ((System.Reflection.AssemblyCompanyAttribute)e.GetCustomAttributes(f, false)[0]).Company.ToString();
                }
                else if (f == typeof(System.Reflection.AssemblyCopyrightAttribute))
                {
                    return ((System.Reflection.AssemblyCopyrightAttribute)e.GetCustomAttributes(f, false)[0]).Copyright.ToString();
                }
                else if (f == typeof(System.Reflection.AssemblyDescriptionAttribute))
                {
                    return ((System.Reflection.AssemblyDescriptionAttribute)e.GetCustomAttributes(f, false)[0]).Description.ToString();
                }
                else if (f == typeof(System.Reflection.AssemblyProductAttribute))
                {
                    return ((System.Reflection.AssemblyProductAttribute)e.GetCustomAttributes(f, false)[0]).Product.ToString();
                }
                else if (f == typeof(System.Reflection.AssemblyTitleAttribute))
                {
                    return ((System.Reflection.AssemblyTitleAttribute)e.GetCustomAttributes(f, false)[0]).Title.ToString();
                }
                else if (f == typeof(System.Reflection.AssemblyTrademarkAttribute))
                {
                    return ((System.Reflection.AssemblyTrademarkAttribute)e.GetCustomAttributes(f, false)[0]).Trademark.ToString();
                }
                else if (f == typeof(System.Reflection.AssemblyFileVersionAttribute))
                {
                    // An `as` cast is used here instead of the direct casts above, so a
                    // non-matching element gives null rather than throwing.
                    System.Reflection.AssemblyFileVersionAttribute ss = e.GetCustomAttributes(f, false)[0] as System.Reflection.AssemblyFileVersionAttribute;

                    if (ss == null)
                    {
                        return kW3QdmAs7s(e, typeof(System.Reflection.AssemblyFileVersionAttribute));
                    }
                    else
                    {
                        // Removes every occurrence of two table strings from the version text. The
                        // order of the two Replace calls matters only if one string could appear
                        // inside the other.
                        return (ss.Version.ToString().Replace(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(1994), "").Replace(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2002), ""));
                    }
                }
                else if (f == typeof(System.Reflection.AssemblyVersionAttribute))
                {
                    // This branch reads the Version from the assembly's name rather than from an
                    // AssemblyVersionAttribute instance. It then removes the same two substrings
                    // as the file-version branch.
                    return e.GetName().Version.ToString().Replace(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(1994), "").Replace(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2002), "");
                }
                else if (f == typeof(System.Reflection.AssemblyName))
                {
                    return e.GetName().Name;
                }
            }
            catch
            {
                return "";
            }
            // Reached only when f is none of the types listed above, so unknown attribute types
            // give "" rather than an exception.
            return "";
        }

        /// <summary>
        /// Passes the text in e to FdYQ88VBmH, together with a zero handle, a table string and a
        /// zero flag. This happens only when the process runs on Windows; on every other platform
        /// the call does nothing.
        /// </summary>
        internal static void PQUQW6A5Z1(string e)
        {
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows) == true)
            {
                OWBMaGXV5tOSrhYBYN.FdYQ88VBmH(IntPtr.Zero, e, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(846), 0);
            }
        }

        internal static void ShowMessage(string message)
        {
        }

        /// <summary>
        /// Resolves a path or URI for the running executable and caches it in _Connection. Later
        /// calls return the cached text without repeating the lookup.
        /// </summary>
        private static string cuoQCpXj4x()
        {

            try
            {
                // A non-null _Connection short-circuits everything below, so the first successful
                // result is kept for the rest of the process.
                if (_Connection == null)
                {
                    System.Reflection.Assembly a = System.Reflection.Assembly.GetEntryAssembly();

                    if (a == null)
                    {
                        try
                        {
                            // 260 characters of capacity are reserved, and that capacity is passed
                            // to d8RQOgqjbS as the buffer size so it can fill sb.
                            StringBuilder sb = new StringBuilder(260);
                            OWBMaGXV5tOSrhYBYN.d8RQOgqjbS(IntPtr.Zero, sb, sb.Capacity);

                            // GetFullPath turns whatever d8RQOgqjbS wrote into an absolute,
                            // normalised path before it is cached.
                            _Connection = Path.GetFullPath(sb.ToString());
                        }
                        catch
                        {
                            string ve = a.EscapedCodeBase;

                            Uri ss = new Uri(ve);

                            if (ss.Scheme == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2018))
                            {
                                _Connection = OWBMaGXV5tOSrhYBYN.HW5Qf3iGMt(ve);
                            }
                            else
                            {
                                _Connection = ss.ToString();
                            }
                        }

                        // This return is reached only on the path where GetEntryAssembly gave
                        // null; it returns whatever that branch stored.
                        return _Connection;
                    }



                    // EscapedCodeBase gives the assembly location as an escaped URI string, which
                    // is parsed so its scheme can be checked.
                    string ssa = a.EscapedCodeBase;

                    Uri sss = new Uri(ssa);

                    // When the scheme equals the table string, the URI is turned into a local path
                    // by HW5Qf3iGMt. Any other scheme keeps the full URI text.
                    if (sss.Scheme == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2018))
                    {
                        _Connection = OWBMaGXV5tOSrhYBYN.HW5Qf3iGMt(ssa);
                    }
                    else
                    {
                        _Connection = sss.ToString();
                    }
                }

                return _Connection;
            }
            catch
            {
                // If an exception happens before _Connection is assigned, it stays null and "" is
                // returned, so the next call repeats the whole lookup.
                return "";
            }
        }

        internal static string HW5Qf3iGMt(string e)
        {
            Uri f = new Uri(e);

            return f.LocalPath + f.Fragment;
        }

        /// <summary>
        /// Builds the six-group identifier from one value per flag, processing the flags in the
        /// order s, e, f, l, o, u. The v flag is used only when forwarding to JRFGGUPKBU on
        /// non-Windows platforms.
        /// </summary>
        internal static string dBvQsgU3yU(bool e, bool f, bool l, bool o, bool s, bool u, bool v)
        {
            // Outside Windows, the work is handed to JRFGGUPKBU with all seven flags unchanged,
            // and no lock is taken.
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows) == false)
            {
                return (JRFGGUPKBU(e, f, l, o, s, u, v));
            }

            // The lock on _Reponse serialises this builder with the Windows branch of gpTQD1Jhmi.
            // Both use the same lock object, which must not be null.
            lock (_Reponse)
            {
                string a = "";

                // When s is true, the first group is bytes 3 and 11 of the array computed for the
                // text d0wGYqr4vC returns, followed by the separator.
                if (s == true)
                {
                    byte[] sss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OWBMaGXV5tOSrhYBYN.d0wGYqr4vC()));

                    a = sss[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                    a += sss[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                }
                else
                {
                    // When s is false, the first group is a fixed table string instead of hashed
                    // bytes. This seeds the text that later false branches feed back into
                    // xUvBH0yf5.
                    a = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2038);
                }

                // Each true flag contributes bytes 3 and 11 computed from its own helper's value,
                // here cV2GA0ffrw.
                if (e == true)
                {

                    byte[] ss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OWBMaGXV5tOSrhYBYN.cV2GA0ffrw()));

                    a += ss[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                    a += ss[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                }
                else
                {
                    // A false flag computes bytes from the text built so far. This makes every
                    // later group depend on all earlier ones, so reordering the steps changes the
                    // output.
                    byte[] sss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(a));

                    a += sss[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                    a += sss[7].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                }

                if (f == true)
                {

                    byte[] ss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OWBMaGXV5tOSrhYBYN.UfMGxhyRN2()));

                    a += ss[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                    a += ss[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                }
                else
                {
                    // This branch reads index 15, so the array from xUvBH0yf5 must be at least 16
                    // bytes long or an IndexOutOfRangeException is thrown.
                    byte[] sss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(a));

                    a += sss[15].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                    a += sss[7].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                }

                // For l, a true value uses eISGmmWrpW's text, while a false value takes bytes 2
                // and 14 from the running string.
                if (l == true)
                {

                    byte[] ss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OWBMaGXV5tOSrhYBYN.eISGmmWrpW()));

                    a += ss[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                    a += ss[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                }
                else
                {
                    byte[] sss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(a));

                    a += sss[2].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                    a += sss[14].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                }

                // For o, a true value uses HbeGPPrqjt's text, while a false value takes bytes 1
                // and 9 from the running string.
                if (o == true)
                {
                    byte[] ss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OWBMaGXV5tOSrhYBYN.HbeGPPrqjt()));

                    a += ss[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                    a += ss[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                }
                else
                {
                    byte[] sss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(a));

                    a += sss[1].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                    a += sss[9].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                }

                // The u group comes last and has no trailing separator, so the result has exactly
                // five separators between its six groups.
                if (u == true)
                {
                    byte[] ss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OWBMaGXV5tOSrhYBYN.rmXGcE37gN()));

                    a += ss[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                    a += ss[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));
                }
                else
                {
                    byte[] sss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(a));

                    a += sss[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                    a += sss[8].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));
                }

                return (a);
            }
        }

        /// <summary>
        /// Builds the same six-group layout as dBvQsgU3yU. Outside Windows it ignores all flags and
        /// derives every group from one text read from the system. That result is cached, and the
        /// exact inputs are stored in a set of fields.
        /// </summary>
        internal static string gpTQD1Jhmi(bool e, bool f, bool l, bool o, bool s, bool u, bool v)
        {
            // Once queue is set by a completed non-Windows build, the cached m_Prototype is
            // returned unchanged, whatever flags are passed.
            if (queue == true)
            {
                return (m_Prototype);
            }

            string osType = "";

            // On macOS the base text comes from OBHXFETD52 on the nested cI0h2UkyYGiDw30wlW type.
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX) == true)
            {
                osType = OWBMaGXV5tOSrhYBYN.cI0h2UkyYGiDw30wlW.OBHXFETD52();
            }
            else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux) == true)
            {
                // On Linux, a first file path is tried. If it is missing or empty, a second path
                // is tried, and then a fixed fallback string is used.
                string path = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2052);

                if (File.Exists(path) == true)
                {
                    osType = System.IO.File.ReadAllText(path);
                }

                // Length 0 covers both a missing file and a file that exists but is empty, so
                // either case moves on to the next source.
                if (osType.Length == 0)
                {
                    path = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2104);

                    if (File.Exists(path) == true)
                    {
                        osType = System.IO.File.ReadAllText(path);
                    }
                }

                if (osType.Length == 0)
                {
                    osType = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2138);
                }
            }
            else if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows) == true)
            {
                // Any other non-Windows platform reads one file and falls back to the same fixed
                // string used on Linux.
                string path = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2160);

                if (File.Exists(path) == true)
                {
                    osType = System.IO.File.ReadAllText(path);
                }

                if (osType.Length == 0)
                {
                    osType = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2138);
                }
            }

            // Windows skips this block and goes on to the locked, flag-driven build below.
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows) == false)
            {
                byte[] ss2;

                // The first group is bytes 3 and 11 of the array computed from the base text
                // alone.
                ss2 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(osType));

                string a = "";

                a = ss2[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                a += ss2[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);

                // Each of the next groups appends a different table suffix to the base text and
                // takes bytes 6 and 8. With five suffixes, this gives six groups in total.
                ss2 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(osType + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2186)));

                a += ss2[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                a += ss2[8].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);

                ss2 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(osType + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2192)));

                a += ss2[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                a += ss2[8].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);

                ss2 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(osType + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2198)));

                a += ss2[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                a += ss2[8].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);

                ss2 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(osType + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2204)));

                a += ss2[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                a += ss2[8].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);

                ss2 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(osType + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2210)));

                // The final group is written directly into m_Prototype without a trailing
                // separator, matching the layout produced on Windows.
                m_Prototype = a + ss2[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                m_Prototype += ss2[8].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                // Each field below holds one exact input that was passed to xUvBH0yf5, paired with
                // a boolean set to true. Several of the fields share the same decorator or
                // messageProxy text.
                m_ProxyProxy = true;

                proc = osType + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2186);

                _PropertyProxy = true;

                m_GlobalProxy = osType + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2210);

                m_Candidate = true;

                decorator = osType + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2192);

                _ListProxy = true;

                requestProxy = decorator;

                _StrategyProxy = true;

                authenticationProxy = decorator;

                _UtilsProxy = true;

                instanceProxy = decorator;

                m_TemplateProxy = true;

                messageProxy = osType + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2198);

                _ImporterProxy = true;

                _PoolProxy = messageProxy;

                _ClassProxy = true;

                modelProxy = osType + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2204);

                // queue is set only after m_Prototype and every related field have been assigned,
                // so the cache check at the top returns a completed value.
                queue = true;

                return m_Prototype;
            }
            // On Windows, the build runs under the same _Reponse lock as dBvQsgU3yU, and its
            // result is not cached.
            lock (_Reponse)
            {
                // When v is true and repository holds at least 29 characters, the identifier comes
                // from UYcGQyMCrc working on repository. Otherwise the flag-driven build below is
                // used.
                if (v == true && repository != null && repository.Length >= 29)
                {
                    return (OWBMaGXV5tOSrhYBYN.UYcGQyMCrc(repository, e, f, l, o, s, u));
                }
                else
                {
                    // This is the same group sequence and byte indices as dBvQsgU3yU. Only the
                    // helpers that supply text for true flags differ, for example RJ3GtfFU19 for s
                    // and MgLGlhgHN2 for e.
                    string a = "";

                    if (s == true)
                    {
                        byte[] sss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OWBMaGXV5tOSrhYBYN.RJ3GtfFU19()));

                        a = sss[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                        a += sss[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                    }
                    else
                    {
                        a = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2038);
                    }

                    if (e == true)
                    {
                        byte[] ss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OWBMaGXV5tOSrhYBYN.MgLGlhgHN2()));

                        a += ss[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                        a += ss[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                    }
                    else
                    {
                        byte[] sss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(a));

                        a += sss[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                        a += sss[7].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                    }

                    if (f == true)
                    {

                        byte[] ss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OWBMaGXV5tOSrhYBYN.qyDGh3adni()));

                        a += ss[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                        a += ss[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                    }
                    else
                    {
                        byte[] sss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(a));

                        a += sss[15].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                        a += sss[7].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                    }

                    if (l == true)
                    {

                        byte[] ss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OWBMaGXV5tOSrhYBYN.z3MGkgdwyT()));

                        a += ss[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                        a += ss[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                    }
                    else
                    {
                        byte[] sss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(a));

                        a += sss[2].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                        a += sss[14].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                    }

                    if (o == true)
                    {
                        byte[] ss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OWBMaGXV5tOSrhYBYN.YVGGFfpGUa()));

                        a += ss[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                        a += ss[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                    }
                    else
                    {
                        byte[] sss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(a));

                        a += sss[1].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                        a += sss[9].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                    }

                    // For u, a true value uses MSBGKJFcph's text, while a false value takes bytes
                    // 6 and 8 from the running string, with no separator afterwards.
                    if (u == true)
                    {
                        byte[] ss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OWBMaGXV5tOSrhYBYN.MSBGKJFcph()));

                        a += ss[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                        a += ss[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));
                    }
                    else
                    {
                        byte[] sss = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(a));

                        a += sss[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                        a += sss[8].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));
                    }

                    return (a);
                }
            }
        }

        /// <summary>
        /// Returns one fixed table string and touches no state.
        /// </summary>
        internal static string BqFQj7erFt()
        {
            return (VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(532));
        }

        /// <summary>
        /// Returns one fixed table string, which bK1Qz2ybX3 compares against another table entry.
        /// </summary>
        internal static string j92Qoyk8ne()
        {
            return (VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2216));
        }

        /// <summary>
        /// Picks one of two builders based on a comparison of two fixed table strings. Either way,
        /// it passes the six flags through with the seventh set to true.
        /// </summary>
        internal static string bK1Qz2ybX3(bool e, bool f, bool l, bool o, bool s, bool u)
        {
            // Both sides of this comparison are constant table entries, so the same branch is
            // taken on every call.
            if (OWBMaGXV5tOSrhYBYN.j92Qoyk8ne() == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2224))
            {
                return (OWBMaGXV5tOSrhYBYN.fjUGUJWdOm(e, f, l, o, s, u, true));
            }
            else
            {
                return (JRFGGUPKBU(e, f, l, o, s, u, true));
            }
        }
    }
}
