/*
 * Builds the strings a LicenseProvider subclass needs: assembly metadata, the running program's
 * path, user messages and hardware identifiers. A hardware identifier is six dash-separated
 * groups. Each group is two hex-formatted bytes taken from JWOqDI1ZM output, computed either over
 * a machine-derived string or, when that group's flag is off, over the identifier built so far.
 * GetHardwareId goes through ComputeHardwareId, which sends macOS to GetPlatformHardwareId. On
 * non-Windows platforms that method derives every group from one machine identity string and keeps
 * the results in static fields. Both builders share the m_ConsumerClass lock and can answer from a
 * cached identifier through Um7eWpC37g.
 */
namespace DmLbZkqtswZ1c7Jmmd
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Net.NetworkInformation;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// internal class for license validation logic.
    /// </summary>
    internal partial class R1yxkKZpBasGO7r3PE : LicenseProvider
    {
        /// <summary>
        /// Retrieves assembly information.
        /// </summary>
        /// <param name="assembly">Assembly to process</param>
        /// <param name="type">Type of assembly information to retrieve</param>
        /// <returns>Requested assembly information as a string, or an empty string if information was not available</returns>
        private string GetAssemblyInfo(Assembly assembly, Type type)
        {
            // Each attribute branch reads element [0] of GetCustomAttributes; when the assembly
            // lacks that attribute the indexer throws, and the catch turns that into an empty
            // string.
            try
            {
                if (type == typeof(AssemblyCompanyAttribute)) 
                    return ((AssemblyCompanyAttribute)assembly.GetCustomAttributes(type, false)[0]).Company.ToString();
                if (type == typeof(AssemblyCopyrightAttribute))
                    return ((AssemblyCopyrightAttribute)assembly.GetCustomAttributes(type, false)[0]).Copyright.ToString();
                if (type == typeof(AssemblyDescriptionAttribute))
                    return ((AssemblyDescriptionAttribute)assembly.GetCustomAttributes(type, false)[0]).Description.ToString();
                if (type == typeof(AssemblyProductAttribute))
                    return ((AssemblyProductAttribute)assembly.GetCustomAttributes(type, false)[0]).Product.ToString();
                if (type == typeof(AssemblyTitleAttribute))
                    return ((AssemblyTitleAttribute)assembly.GetCustomAttributes(type, false)[0]).Title.ToString();
                if (type == typeof(AssemblyTrademarkAttribute))
                    return ((AssemblyTrademarkAttribute)assembly.GetCustomAttributes(type, false)[0]).Trademark.ToString();
                if (type == typeof(AssemblyVersionAttribute))
                    return assembly.GetName().Version.ToString().Replace("0.0.", "")
                                                        .Replace(".0", "");
                // AssemblyName is not an attribute; passing typeof(AssemblyName) selects the
                // simple name from GetName.
                if (type == typeof(AssemblyName))
                    return assembly.GetName().Name;
            }
            catch 
            { 
                return ""; 
            }
            // A type not matched above also yields an empty string, so callers cannot tell an
            // unsupported type from a missing attribute.
            return "";
        }

        /// <summary>
        /// This method displays a message window.
        /// </summary>
        /// <param name="message">Message to display.</param>
        internal static void DisplayMessage(string message)
        {
            // On non-Windows platforms the call is skipped and nothing is shown; on Windows
            // HlKeC3BA1U receives a zero handle, the message, an empty string and 0.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                HlKeC3BA1U(IntPtr.Zero, message, "", 0);
        }

        /// <summary>
        /// Displays a message.
        /// </summary>
        /// <param name="message">Message.</param>
        internal static void ShowMessage(string message)
        {
            // Every failure is swallowed, so showing a message never throws to the caller.
            try
            {
                try
                {
                    // Searches the types of this class's own assembly for one carrying an
                    // attribute whose full type name equals the string below; the first match wins
                    // and the loops stop.
                    Type[] types = typeof(R1yxkKZpBasGO7r3PE).Assembly.GetTypes();
                    for (int i = 0; i < types.Length; i++)
                    {
                        foreach (object o in types[i].GetCustomAttributes(false))
                        {
                            if (o.GetType().FullName == "IntelliLock.DialogBoxAttribute")
                            {
                                // The member is invoked with a null target, so ShowDialogBox must
                                // be static on the attributed type and accept one string argument;
                                // the return keeps the fallback below from showing the message a
                                // second time.
                                types[i].InvokeMember("ShowDialogBox", BindingFlags.InvokeMethod, null, null, new object[] { message });
                                return;
                            }
                        }
                    }
                }
                catch (Exception) { }

                // Reached when no attributed type exists, or when GetTypes or InvokeMember threw,
                // since the inner catch falls through to this fallback.
                try { DisplayMessage(message); }
                catch (Exception) { }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Retrieves full path that invokes.
        /// </summary>
        /// <returns>Full path that invokes.</returns>
        private static string GetProcessPath()
        {
            try
            {
                // bridgeConfiguration holds the path for the rest of the process; the first
                // successful call fills it and later calls return it unchanged.
                if (bridgeConfiguration == null)
                {
                    Assembly l = Assembly.GetEntryAssembly();
                    // GetEntryAssembly returns null when the process was not started from a
                    // managed entry point, so the path is read through WmdeRU5EOc into a
                    // 260-character buffer and expanded with Path.GetFullPath.
                    if (l == null)
                    {
                        try
                        {
                            StringBuilder buf = new StringBuilder(260);
                            WmdeRU5EOc(IntPtr.Zero, buf, buf.Capacity);
                            bridgeConfiguration = Path.GetFullPath(buf.ToString());
                        }
                        catch
                        {
                            string uri_asm = l.EscapedCodeBase;
                            Uri    asm_path = new Uri(uri_asm);
                            if (asm_path.Scheme == "file")
                            {
                                bridgeConfiguration = ConvertUrlToPath(uri_asm);
                            }
                            else
                                bridgeConfiguration = asm_path.ToString();
                        }
                    }
                    else
                    {
                        // EscapedCodeBase is a URI; a file URI is turned into a local path, and
                        // any other scheme is kept as the URI text.
                        string uri_asm = l.EscapedCodeBase;
                        Uri asm_path = new Uri(uri_asm);
                        if (asm_path.Scheme == "file")
                        {
                            bridgeConfiguration = ConvertUrlToPath(uri_asm);
                        }
                        else
                            bridgeConfiguration = asm_path.ToString();
                    }
                }
                // If a step throws before the assignment, the catch returns an empty string and
                // leaves the cache null, so the next call tries again.
                return bridgeConfiguration;
            }
            catch { return ""; }
        }

        /// <summary>
        /// Converts an URL to an absolute/relative path.
        /// </summary>
        /// <param name="path">URL to process.</param>
        /// <returns>Full or relative path.</returns>
        internal static string ConvertUrlToPath(string path)
        {
            // Uri moves any text after a '#' into Fragment, so appending it keeps a path
            // containing '#' whole. A relative or malformed input makes the Uri constructor throw,
            // and this method does not catch it.
            var uri = new Uri(path);
            return uri.LocalPath + uri.Fragment;
        }

        /// <summary>
        /// Computes the hardware identifier, using the machine identity on platforms other than Windows.
        /// </summary>
        /// <returns>Hardware identifier of the computer.</returns>
        internal static string GetPlatformHardwareId(bool segment2, bool segment3, bool segment4, bool segment5, bool segment1, bool segment6, bool useCache)
        {
            // _ExceptionConfiguration is set only at the end of the non-Windows branch below.
            // After that, the first computed identifier is returned for every flag combination,
            // and useCache makes no difference.
            if (_ExceptionConfiguration) { return _QueueConfiguration; }

            string mac = "";
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                mac = R1yxkKZpBasGO7r3PE.YGRgFQSULCVpNM78aE.KFMmtw39RV();/* For MacOS */
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // File contents are used exactly as read, including any trailing newline, which is
                // therefore hashed too. An empty or missing machine-id falls back to the host name
                // and then to a fixed literal, so mac is never empty on Linux.
                string fn = "/etc/machine-id";
                if (File.Exists(fn)) { mac = File.ReadAllText(fn); }
                if (mac.Length == 0) {
                    fn = "/etc/hostname";
                    if (File.Exists(fn)) { mac = File.ReadAllText(fn); }
                }
                if (mac.Length == 0) { mac = "169604057133"; }
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) == false)
            {
                // Other non-Windows platforms use /etc/hostid, with the same fixed fallback when
                // it is missing or empty.
                string fn = "/etc/hostid";
                if (File.Exists(fn)) { mac = File.ReadAllText(fn); }
                if (mac.Length == 0) { mac = "169604057133"; }
            }

            // Here the six segment flags are not consulted. The first group uses bytes 3 and 11 of
            // JWOqDI1ZM over the identity string, and each later group uses bytes 6 and 8 over the
            // identity string with a fixed suffix appended.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) == false)
            {
                byte[] b = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(mac));
                string p = (b[3]).ToString("X2") + (b[11]).ToString("X2") + "-";
                byte[] a = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(mac + "0mmA5QcR1"));
                p += (a[6]).ToString("X2") + (a[8]).ToString("X2") + "-";
                byte[] c = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(mac + "d9TkzPjkN0"));
                p += (c[6]).ToString("X2") + (c[8]).ToString("X2") + "-";
                byte[] e = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(mac + "PnuynC03n1"));
                p += (e[6]).ToString("X2") + (e[8]).ToString("X2") + "-";
                byte[] f = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(mac + "vaQtwsOnI0"));
                p += (f[6]).ToString("X2") + (f[8]).ToString("X2") + "-";
                byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(mac + "zxzC4IvtU1"));
                // Each group is two bytes at two hex digits each, so the result is 6 × 4 + 5
                // dashes = 29 characters.
                _QueueConfiguration = p + (d[6]).ToString("X2") + (d[8]).ToString("X2");
                // The suffixed identity strings and their paired flags are stored in static fields
                // shared by the class. _ExceptionConfiguration is set last, after the identifier,
                // so the early return above only ever sees a filled value.
                _InfoConfiguration = true;
                _SchemaConfiguration = mac + "0mmA5QcR1";
                policyConfiguration = true;
                productConfiguration = mac + "zxzC4IvtU1";
                _MappingConfiguration = true;
                roleConfiguration = mac + "d9TkzPjkN0";
                _PageConfiguration = true;
                m_VisitorConfiguration = roleConfiguration;
                m_IteratorConfiguration = true;
                m_TagConfiguration = roleConfiguration;
                threadConfiguration = true;
                rulesConfiguration = roleConfiguration;
                _ValConfiguration = true;
                _AnnotationConfiguration = mac + "PnuynC03n1";
                _ListenerConfiguration = true;
                m_MessageConfiguration = _AnnotationConfiguration;
                codeConfiguration = true;
                m_CandidateConfiguration = mac + "vaQtwsOnI0";
                _ExceptionConfiguration = true;  
                return _QueueConfiguration;
            }

            // Windows path: m_ConsumerClass serialises identifier building with ComputeHardwareId,
            // which takes the same lock.
            lock (m_ConsumerClass)
            {
                // A cached value of at least 29 characters, the length of a full six-group
                // identifier, is passed with the flags to Um7eWpC37g instead of being rebuilt;
                // this method reads orderConfiguration but never assigns it.
                if (useCache == true && orderConfiguration != null && orderConfiguration.Length >= 29)//cache value for faster response
                { return Um7eWpC37g(orderConfiguration, segment2, segment3, segment4, segment5, segment1, segment6); }

                string str;
                // Parameters run segment2 to segment5, then segment1, then segment6, while the
                // groups are emitted in order 1 to 6, so callers must pass flags by this signature
                // rather than by group number. With segment1 off, the string starts with whatever
                // V4A8Uws69(1980) returns, and no dash is added here.
                if (segment1)
                {
                    byte[] first = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(KxfyIOGHPj()));
                    str = (first[3]).ToString("X2");
                    str = (str + (first[11]).ToString("X2")) + "-";
                }
                else
                { str = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(1980); }
                // A disabled group is derived from the text built so far, using different byte
                // positions per group (6 and 7, 15 and 7, 2 and 14, 1 and 9, 6 and 8), so it
                // changes whenever an earlier group changes.
                if (segment2)
                {
                    byte[] second = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(guQyqsEr9L()));
                    str += (second[3]).ToString("X2");
                    str = (str + (second[11]).ToString("X2")) + "-";
                }
                else
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(str));
                    str += (d[6]).ToString("X2");
                    str = (str + (d[7]).ToString("X2")) + "-";
                }
                if (segment3)
                {
                    byte[] df = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(QMPyYJc4kS()));
                    str += (df[3]).ToString("X2");
                    str = (str + (df[11]).ToString("X2")) + "-";
                }
                else
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(str));
                    str += (d[15]).ToString("X2");
                    str = (str + (d[7]).ToString("X2")) + "-";
                }
                if (segment4)
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(p7eyQ3l0Rm()));
                    str += (d[3]).ToString("X2");
                    str = (str + (d[11]).ToString("X2")) + "-";
                }
                else
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(str));
                    str += (d[2]).ToString("X2");
                    str = (str + (d[14]).ToString("X2")) + "-";
                }
                // For an enabled fifth group this method reads SdyySPwkVL, whereas
                // ComputeHardwareId reads La0yu2lXjn; the other five sources are the same in both.
                if (segment5)
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(SdyySPwkVL()));
                    str += (d[3]).ToString("X2");
                    str = (str + (d[11]).ToString("X2")) + "-";
                }
                else
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(str));
                    str += (d[1]).ToString("X2");
                    str = (str + (d[9]).ToString("X2")) + "-";
                }
                // The last group gets no trailing dash, giving the 29-character form when every
                // group has four hex digits.
                if (segment6)
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(rCmyn8OARU()));
                    str += (d[3]).ToString("X2");
                    str += (d[11]).ToString("X2");
                }
                else
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(str));
                    str += (d[6]).ToString("X2");
                    str += (d[8]).ToString("X2");
                }
                // The built string is returned without being stored in orderConfiguration.
                return str;
            }
        }

        /// <summary>
        /// Always returns the fixed value "local".
        /// </summary>
        internal static string GetLicenseLocation()
        {
            return "local";
        }

        /// <summary>
        /// Returns a constant, so GetHardwareId always takes the ComputeHardwareId branch.
        /// </summary>
        internal static string GetHardwareIdMode()
        {
            return "real";
        }

        internal static string GetHardwareId(bool segment2, bool segment3, bool segment4, bool segment5, bool segment1, bool segment6)
        {
            // The cache is always allowed on this path, and the flags are passed through in the
            // same order.
            if (GetHardwareIdMode() == "real") { return ComputeHardwareId(segment2, segment3, segment4, segment5, segment1, segment6, true); }
            else { return l0ve1quevZ(segment2, segment3, segment4, segment5, segment1, segment6, true); }
        }

        internal static string ComputeHardwareId(bool segment2, bool segment3, bool segment4, bool segment5, bool segment1, bool segment6, bool useCache)
        {
            // Only macOS is redirected here, with useCache forced to true. Linux and other
            // non-Windows platforms continue into the segment builder below rather than the
            // identity-string scheme.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {   return GetPlatformHardwareId(segment2, segment3, segment4, segment5, segment1, segment6, true);  } /* For MacOS */
            
            lock (m_ConsumerClass)
            {
                // tokenConfiguration is this builder's cache, separate from orderConfiguration in
                // GetPlatformHardwareId; it is read here but never assigned.
                if (useCache == true && tokenConfiguration != null && tokenConfiguration.Length >= 29)//cache value for faster response
                { return Um7eWpC37g(tokenConfiguration, segment2, segment3, segment4, segment5, segment1, segment6); }
                string str;
                // Uses the same six-group layout, flag order and byte positions for disabled
                // groups as the Windows path of GetPlatformHardwareId.
                if (segment1)
                {
                    byte[] first = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(KxfyIOGHPj()));
                    str = (first[3]).ToString("X2");
                    str = (str + (first[11]).ToString("X2")) + "-";
                }
                else
                { str = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(1980); }
                if (segment2)
                {
                    byte[] second = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(guQyqsEr9L()));
                    str += (second[3]).ToString("X2");
                    str = (str + (second[11]).ToString("X2")) + "-";
                }
                else
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(str));
                    str += (d[6]).ToString("X2");
                    str = (str + (d[7]).ToString("X2")) + "-";
                }
                if (segment3)
                {
                    byte[] third = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(QMPyYJc4kS()));
                    str += (third[3]).ToString("X2");
                    str = (str + (third[11]).ToString("X2")) + "-";
                }
                else
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(str));
                    str += (d[15]).ToString("X2");
                    str = (str + (d[7]).ToString("X2")) + "-";
                }
                if (segment4)
                {
                    byte[] fourth = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(p7eyQ3l0Rm()));
                    str += (fourth[3]).ToString("X2");
                    str = (str + (fourth[11]).ToString("X2")) + "-";
                }
                else
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(str));
                    str += (d[2]).ToString("X2");
                    str = (str + (d[14]).ToString("X2")) + "-";
                }
                if (segment5)
                {
                    // The enabled fifth group's source here is La0yu2lXjn.
                    byte[] fifth = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(La0yu2lXjn()));
                    str += (fifth[3]).ToString("X2");
                    str = (str + (fifth[11]).ToString("X2")) + "-";
                }
                else
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(str));
                    str += (d[1]).ToString("X2");
                    str = (str + (d[9]).ToString("X2")) + "-";
                }
                if (segment6)
                {
                    byte[] sixth = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(rCmyn8OARU()));
                    str += (sixth[3]).ToString("X2");
                    str += (sixth[11]).ToString("X2");
                }
                else
                {
                    byte[] d = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.JWOqDI1ZM(Encoding.Unicode.GetBytes(str));
                    str += (d[6]).ToString("X2");
                    str += (d[8]).ToString("X2");
                }
                // Returns the built string without storing it in tokenConfiguration.
                return str;
            }
        }
    }
}
