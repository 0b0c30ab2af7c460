/*
 * Derives identification strings from the running assembly and the host, and shows messages to the
 * user. BuildLicenseKeyDispatch compares GetPlatformTag with a table string and then calls either
 * BuildLicenseKeyWindows or BZBbDD2rtZ. BuildLicenseKeyWindows hands macOS calls to
 * BuildLicenseKey. In the Windows-style builders, each of six parts runs a source string through
 * StringTable.LbbGQi8sc and appends two of the returned bytes, formatted as text. Both of those
 * builders lock m_IteratorItem and can take a shortcut through h6nbot7Eo7 when their buffer field
 * holds at least 29 characters. The non-Windows branch of BuildLicenseKey derives its key once and
 * caches it in shared static fields. ShowMessage first looks for a type in this assembly that can
 * display a message, and falls back to ShowNativeMessage.
 */
using dZqgZrnffkI98JUb4G;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;

namespace LicenseStorage
{
    #region provider
    internal partial class AssemblyLicenseProvider : LicenseProvider
    {
        String
        GetAssemblyAttribute(Assembly l, Type s)
        {
            // Every branch indexes [0] without checking the array length, so this try is what
            // turns a missing attribute into "" instead of an exception reaching the caller.
            try
            {
                if (s == typeof(AssemblyCompanyAttribute))
                {
                    return ((AssemblyCompanyAttribute)l.GetCustomAttributes(s, false)[0]).Company.ToString();
                }
                else
                {
                    if (s == typeof(AssemblyCopyrightAttribute))
                    {
                        return ((AssemblyCopyrightAttribute)l.GetCustomAttributes(s, false)[0]).Copyright.ToString();
                    }
                    else
                    {
                        if (s == typeof(AssemblyDescriptionAttribute))
                        {
                            return ((AssemblyDescriptionAttribute)l.GetCustomAttributes(s, false)[0]).Description.ToString();
                        }
                        else
                        {
                            if (s == typeof(AssemblyProductAttribute))
                            {
                                return ((AssemblyProductAttribute)l.GetCustomAttributes(s, false)[0]).Product.ToString();
                            }
                            else
                            {
                                if (s == typeof(AssemblyTitleAttribute))
                                {
                                    return ((AssemblyTitleAttribute)l.GetCustomAttributes(s, false)[0]).Title.ToString();
                                }
                                else
                                {
                                    if (s == typeof(AssemblyTrademarkAttribute))
                                    {
                                        return ((AssemblyTrademarkAttribute)l.GetCustomAttributes(s, false)[0]).Trademark.ToString();
                                    }
                                    else
                                    {
                                        if (s == typeof(AssemblyVersionAttribute))
                                        {
                                            return l.GetName().Version.ToString().Replace(StringTable.iBev22u43(1590),
                                            "").Replace(StringTable.iBev22u43(1598), "");
                                        }
                                        else
                                        {
                                            // AssemblyName is not an attribute type; here it only
                                            // serves as a selector that asks for the simple
                                            // assembly name.
                                            if (s == typeof(AssemblyName))
                                            {
                                                return l.GetName().Name;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                return "";
            }
            // Reached when s matches none of the supported types.
            return "";
        }

        /// <summary>
        /// On Windows, shows msg through MessageBox with a zero owner handle, an empty caption and
        /// style 0. On Linux, on macOS, and on a host whose lower-cased OS description contains a
        /// table string, every branch is empty and nothing is displayed.
        /// </summary>
        internal static void
        ShowNativeMessage(string msg)
        {
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
            {
                MessageBox(System.IntPtr.Zero, msg, "", 0);
            }
            else
            {
                if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
                {
                }
                else
                {
                    if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
                    {
                    }
                    else
                    {
                        // ToLower uses the current culture, so the lower-cased OS description is
                        // what gets compared against the table string.
                        if (System.Runtime.InteropServices.RuntimeInformation.OSDescription.ToLower().Contains(StringTable.iBev22u43(1604)))
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries each type in this assembly, in the order GetTypes returns them. The first type
        /// that carries an attribute with a given full name receives the message through a static
        /// method named by a table string, and the method returns at once. If no type matches, or
        /// the scan throws, the message goes to ShowNativeMessage. All exceptions are swallowed, so
        /// callers never see a failure.
        /// </summary>
        internal static void
        ShowMessage(string message)
        {
            try
            {
                try
                {
                    // GetTypes can throw, for example a ReflectionTypeLoadException. That abandons
                    // the whole scan and drops to the native fallback below.
                    Type[] components = typeof(AssemblyLicenseProvider).Assembly.GetTypes();
                    for (int i = 0; i < components.Length; i++)
                    {
                        object[] attributes = components[i].GetCustomAttributes(false);
                        foreach (object av in attributes)
                        {
                            // The attribute is matched by its full type name string, so this code
                            // needs no compile-time reference to the attribute type.
                            if (av.GetType().FullName == "IntelliLock.DialogBoxAttribute")
                            {
                                // A null target combined with BindingFlags.InvokeMethod calls a
                                // static member that accepts the message as its one argument.
                                // After a successful call the native box is skipped, so the user
                                // sees only one message.
                                components[i].InvokeMember(StringTable.iBev22u43(1614),
                                BindingFlags.InvokeMethod, null, null, new object[] { message });
                                return;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
                // Runs only when no marked type was found or the reflective call threw.
                try
                {
                    AssemblyLicenseProvider.ShowNativeMessage(message);
                }
                catch (Exception)
                {

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Computes the application path on the first call and caches it in m_FactoryItem, so later
        /// calls return the cached string without touching the entry assembly again.
        /// </summary>
        private static string GetApplicationPath()
        {
            try
            {
                if (m_FactoryItem == null)
                {
                    // GetEntryAssembly is null when no managed entry point started the process. In
                    // that case the path comes from the native module file name instead.
                    Assembly l = Assembly.GetEntryAssembly();
                    if (l == null)
                    {
                        try
                        {
                            // The buffer holds 260 characters, and its capacity is passed as the
                            // size limit. Passing IntPtr.Zero as the module handle asks for the
                            // file name of the process's own executable.
                            StringBuilder sb = new StringBuilder(260);
                            GetModuleFileName(IntPtr.Zero, sb, sb.Capacity);
                            m_FactoryItem = Path.GetFullPath(sb.ToString());
                        }
                        catch
                        {
                            string s = l.EscapedCodeBase;
                            Uri uri = new Uri(s);
                            if (uri.Scheme == StringTable.iBev22u43(1640))
                            {
                                m_FactoryItem = ToLocalFilePath(s);
                            }
                            else
                            {
                                m_FactoryItem = uri.ToString();
                            }
                        }
                    }
                    else
                    {
                        // EscapedCodeBase is a URI string. Only when its scheme equals a table
                        // string is it converted to a local path; any other scheme is kept in URI
                        // form.
                        string s = l.EscapedCodeBase;
                        Uri uri = new Uri(s);
                        if (uri.Scheme == StringTable.iBev22u43(1640))
                        {
                            m_FactoryItem = ToLocalFilePath(s);
                        }
                        else
                        {
                            m_FactoryItem = uri.ToString();
                        }
                    }
                }
                return m_FactoryItem;
            }
            catch
            {
                // If an exception occurs before m_FactoryItem is assigned, the cache stays null
                // and the next call tries again.
                return "";
            }
        }

        internal static string
        ToLocalFilePath(string s)
        {
            Uri uri = new Uri(s);
            return uri.LocalPath + uri.Fragment;
        }

        /// <summary>
        /// Builds a key string from parts chosen by the flags. On non-Windows hosts the flags are
        /// ignored, and a key derived from host text is computed once and cached. On Windows the
        /// key is rebuilt from the assembly and machine parts on every call, unless the buffer
        /// shortcut applies.
        /// </summary>
        internal static string
        BuildLicenseKey(bool whoUseAssemblyName, bool whoUseAssemblyCompany, bool
        whoUseAssemblyCopyright, bool whoUseAssemblyVersion, bool whoUseMachine, bool whoUseOS, bool useBuffer)
        {
            // _FilterItem is set only at the end of the non-Windows branch. Once it is true, every
            // call returns m_MockItem whatever the arguments are.
            if (_FilterItem)
            {
                return m_MockItem;
            }
            else
            {
                String str = "";
                // Chooses the source text str. On macOS it comes from
                // za3lQydfbErhwTI75G.ncwM5hr3gd(). On Linux it comes from the first of two files
                // that exists and is non-empty. On other non-Windows hosts it comes from one file.
                // Linux and other hosts fall back to a fixed table string, and Windows leaves str
                // empty.
                if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
                {
                    str = AssemblyLicenseProvider.za3lQydfbErhwTI75G.ncwM5hr3gd();
                }
                else
                {
                    if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
                    {
                        string file = StringTable.iBev22u43(1652);
                        if (System.IO.File.Exists(file))
                        {
                            str = System.IO.File.ReadAllText(file);
                        }
                        // Str.Length is still zero when the first file is missing or empty. Both
                        // cases move on to the second file.
                        if (str.Length == 0)
                        {
                            file = StringTable.iBev22u43(1704);
                            if (System.IO.File.Exists(file))
                            {
                                str = System.IO.File.ReadAllText(file);
                            }
                        }
                        if (str.Length == 0)
                        {
                            str = StringTable.iBev22u43(1738);
                        }
                    }
                    else
                    {
                        if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                        {
                            string file = StringTable.iBev22u43(1760);
                            if (System.IO.File.Exists(file))
                            {
                                str = System.IO.File.ReadAllText(file);
                            }
                            if (str.Length == 0)
                            {
                                str = StringTable.iBev22u43(1738);
                            }
                        }
                    }
                }
                // Non-Windows key: str and five suffixed variants of it are each run through
                // LbbGQi8sc. The plain str contributes bytes 3 and 11, and each variant
                // contributes bytes 6 and 8. Every byte is formatted with the same table format
                // string. The result is six two-byte groups joined by five separators taken from
                // table entry 104.
                if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                {
                    byte[] combinedBytes = null;
                    // LbbGQi8sc must return at least 12 bytes for index 11 to exist. A shorter
                    // result throws out of this method before anything is cached.
                    combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(str));
                    var key1 = combinedBytes[3].ToString(StringTable.iBev22u43(1786))
                    + combinedBytes[11].ToString(StringTable.iBev22u43(1786)) + StringTable.iBev22u43(104);
                    byte[] combinedBytes1 = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(str +
                    StringTable.iBev22u43(1794)));var key2 = key1 + combinedBytes1[6].ToString(StringTable.iBev22u43(1786))
                    + combinedBytes1[8].ToString(StringTable.iBev22u43(1786)) + StringTable.iBev22u43(104);
                    byte[] combinedBytes2 = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(str +
                    StringTable.iBev22u43(1800)));var key3 = key2 + combinedBytes2[6].ToString(StringTable.iBev22u43(1786))
                    + combinedBytes2[8].ToString(StringTable.iBev22u43(1786)) + StringTable.iBev22u43(104);
                    byte[] combinedBytes3 = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(str +
                    StringTable.iBev22u43(1806)));var key4 = key3 + combinedBytes3[6].ToString(StringTable.iBev22u43(1786))
                    + combinedBytes3[8].ToString(StringTable.iBev22u43(1786)) + StringTable.iBev22u43(104);
                    byte[] combinedBytes4 = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(str +
                    StringTable.iBev22u43(1812)));var key5 = key4 + combinedBytes4[6].ToString(StringTable.iBev22u43(1786))
                    + combinedBytes4[8].ToString(StringTable.iBev22u43(1786)) + StringTable.iBev22u43(104);
                    byte[] combinedBytes5 = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(str +
                    StringTable.iBev22u43(1818)));var key6 = key5 + combinedBytes5[6].ToString(StringTable.iBev22u43(1786))
                    + combinedBytes5[8].ToString(StringTable.iBev22u43(1786));

                    // The finished key and the suffixed source strings are stored in shared
                    // fields, each paired with a true flag. _SystemItem, m_DefinitionItem and
                    // m_AuthenticationItem all hold the same string as m_CustomerItem, and
                    // m_ListenerItem holds the same string as m_QueueItem.
                    m_MockItem = key6;
                    m_TemplateItem = true;
                    serverItem = str + StringTable.iBev22u43(1794);
                    m_WatcherItem = true;
                    _AttributeItem = str + StringTable.iBev22u43(1818);
                    collectionItem = true;
                    m_CustomerItem = str + StringTable.iBev22u43(1800);
                    callbackItem = true;
                    _SystemItem = m_CustomerItem;
                    _ConnectionItem = true;
                    m_DefinitionItem = m_CustomerItem;
                    getterItem = true;
                    m_AuthenticationItem = m_CustomerItem;
                    _ComposerItem = true;
                    m_QueueItem = str + StringTable.iBev22u43(1806);
                    classItem = true;
                    m_ListenerItem = m_QueueItem;
                    _CandidateItem = true;
                    pageItem = str + StringTable.iBev22u43(1812);
                    // The cache flag is set last, so an exception anywhere above leaves it false
                    // and the next call recomputes the key.
                    _FilterItem = true;
                    return m_MockItem;
                }
                else
                {
                    // Same lock as BuildLicenseKeyWindows, so these two builders never run their
                    // buffer checks or key assembly at the same time.
                    lock (m_IteratorItem)
                    {
                        // The buffer shortcut needs useBuffer to be true and m_ContextItem to hold
                        // at least 29 characters. h6nbot7Eo7 then produces the result from that
                        // buffer and the six flags instead of from the sources below.
                        if (useBuffer && m_ContextItem != null && m_ContextItem.Length >= 29)
                        {
                            return h6nbot7Eo7(m_ContextItem, whoUseAssemblyName, whoUseAssemblyCompany, whoUseAssemblyCopyright,
                            whoUseAssemblyVersion, whoUseMachine, whoUseOS);
                        }
                        else
                        {
                            String applicationString = "";
                            if (whoUseMachine)
                            {
                                byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(V9UnpMcGgd()));
                                applicationString = combinedBytes[3].ToString(StringTable.iBev22u43(1786));
                                applicationString += combinedBytes[11].ToString(StringTable.iBev22u43(1786)) +
                                StringTable.iBev22u43(104);
                            }
                            else
                            {
                                // With the machine part off, the key starts from a fixed table
                                // string, and the next disabled parts hash that text.
                                applicationString = StringTable.iBev22u43(1824);
                            }
                            if (whoUseAssemblyName)
                            {
                                byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(lc0n65VlZy()));
                                applicationString += combinedBytes[3].ToString(StringTable.iBev22u43(1786));
                                applicationString += combinedBytes[11].ToString(StringTable.iBev22u43(1786)) +
                                StringTable.iBev22u43(104);
                            }
                            else
                            {
                                // Hashing applicationString itself means every disabled part
                                // depends on all earlier parts. Reordering the steps or changing
                                // an index therefore changes every later group of the key.
                                byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(applicationString));
                                applicationString += combinedBytes[6].ToString(StringTable.iBev22u43(1786));
                                applicationString += combinedBytes[7].ToString(StringTable.iBev22u43(1786)) +
                                StringTable.iBev22u43(104);
                            }
                            if (whoUseAssemblyCompany)
                            {
                                byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(WUynt3oqcG()));
                                applicationString += combinedBytes[3].ToString(StringTable.iBev22u43(1786));
                                applicationString += combinedBytes[11].ToString(StringTable.iBev22u43(1786)) +
                                StringTable.iBev22u43(104);
                            }
                            else
                            {
                                byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(applicationString));
                                // Index 15 requires LbbGQi8sc to return at least 16 bytes. Every
                                // other index used in this method is below 16.
                                applicationString += combinedBytes[15].ToString(StringTable.iBev22u43(1786));
                                applicationString += combinedBytes[7].ToString(StringTable.iBev22u43(1786)) +
                                StringTable.iBev22u43(104);
                            }
                            if (whoUseAssemblyCopyright)
                            {
                                byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(SoLnXNYlX7()));
                                applicationString += combinedBytes[3].ToString(StringTable.iBev22u43(1786));
                                applicationString += combinedBytes[11].ToString(StringTable.iBev22u43(1786)) +
                                StringTable.iBev22u43(104);
                            }
                            else
                            {
                                byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(applicationString));
                                applicationString += combinedBytes[2].ToString(StringTable.iBev22u43(1786));
                                applicationString += combinedBytes[14].ToString(StringTable.iBev22u43(1786)) +
                                StringTable.iBev22u43(104);
                            }
                            if (whoUseAssemblyVersion)
                            {
                                byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(s9pnxr48Qv()));
                                applicationString += combinedBytes[3].ToString(StringTable.iBev22u43(1786));
                                applicationString += combinedBytes[11].ToString(StringTable.iBev22u43(1786)) +
                                StringTable.iBev22u43(104);
                            }
                            else
                            {
                                byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(applicationString));
                                applicationString += combinedBytes[1].ToString(StringTable.iBev22u43(1786));
                                applicationString += combinedBytes[9].ToString(StringTable.iBev22u43(1786)) +
                                StringTable.iBev22u43(104);
                            }
                            // The OS part appends no separator, so the key ends on the last two
                            // formatted bytes. An all-flags key is six groups joined by five
                            // separators.
                            if (whoUseOS)
                            {
                                byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(YsgnZg1txC()));
                                applicationString += combinedBytes[3].ToString(StringTable.iBev22u43(1786));
                                applicationString += combinedBytes[11].ToString(StringTable.iBev22u43(1786));
                            }
                            else
                            {
                                byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(applicationString));
                                applicationString += combinedBytes[6].ToString(StringTable.iBev22u43(1786));
                                applicationString += combinedBytes[8].ToString(StringTable.iBev22u43(1786));
                            }
                            // Nothing is cached on this branch, so each call without the buffer
                            // shortcut re-reads every source.
                            return applicationString;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the fixed table entry 274.
        /// </summary>
        internal static string
        GetDefaultValue()
        {
            return StringTable.iBev22u43(274);
        }
        /// <summary>
        /// Returns table entry 1838. BuildLicenseKeyDispatch compares it against entry 1846 to
        /// choose a builder.
        /// </summary>
        internal static string
        GetPlatformTag()
        {
            return StringTable.iBev22u43(1838);
        }

        /// <summary>
        /// Both branches pass useBuffer as true, so a stored buffer is preferred whenever the
        /// chosen builder has one of at least 29 characters.
        /// </summary>
        internal static string
        BuildLicenseKeyDispatch(bool whoUseAssemblyName, bool whoUseAssemblyCompany, bool whoUseAssemblyCopyright, bool whoUseAssemblyVersion, bool
        whoUseMachine, bool whoUseOS)
        {
            if (AssemblyLicenseProvider.GetPlatformTag() == StringTable.iBev22u43(1846))
            {
                return BuildLicenseKeyWindows(whoUseAssemblyName, whoUseAssemblyCompany, whoUseAssemblyCopyright, whoUseAssemblyVersion, whoUseMachine,
                whoUseOS, true);
            }
            else
            {
                return BZBbDD2rtZ(whoUseAssemblyName, whoUseAssemblyCompany, whoUseAssemblyCopyright, whoUseAssemblyVersion, whoUseMachine,
                whoUseOS, true);
            }
        }

        /// <summary>
        /// Mirrors the Windows branch of BuildLicenseKey, but uses m_ManagerItem as its buffer and
        /// BV9n7xc8sY as the version source. On macOS it forwards to BuildLicenseKey with useBuffer
        /// set to true whatever value it was given.
        /// </summary>
        internal static string
        BuildLicenseKeyWindows(bool whoUseAssemblyName, bool whoUseAssemblyCompany, bool whoUseAssemblyCopyright, bool whoUseAssemblyVersion, bool
        whoUseMachine, bool whoUseOS, bool useBuffer)
        {
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
            {
                return BuildLicenseKey(whoUseAssemblyName, whoUseAssemblyCompany, whoUseAssemblyCopyright, whoUseAssemblyVersion, whoUseMachine,
                whoUseOS, true);
            }
            else
            {
                lock (m_IteratorItem)
                {
                    // Same 29-character minimum as in BuildLicenseKey, but checked against
                    // m_ManagerItem rather than m_ContextItem, so the two builders keep separate
                    // buffers.
                    if (useBuffer && m_ManagerItem != null && m_ManagerItem.Length >= 29)
                    {
                        return h6nbot7Eo7(m_ManagerItem, whoUseAssemblyName, whoUseAssemblyCompany, whoUseAssemblyCopyright,
                        whoUseAssemblyVersion, whoUseMachine, whoUseOS);
                    }
                    else
                    {
                        // Part order, byte indices and separators match BuildLicenseKey exactly.
                        // Only the version source differs, so the two builders agree on every part
                        // except version.
                        String applicationString = "";
                        if (whoUseMachine)
                        {
                            byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(V9UnpMcGgd()));
                            applicationString = combinedBytes[3].ToString(StringTable.iBev22u43(1786));
                            applicationString += combinedBytes[11].ToString(StringTable.iBev22u43(1786)) +
                            StringTable.iBev22u43(104);
                        }
                        else
                        {
                            // With the machine part off, the key starts from the same fixed table
                            // string that BuildLicenseKey uses.
                            applicationString = StringTable.iBev22u43(1824);
                        }
                        if (whoUseAssemblyName)
                        {
                            byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(lc0n65VlZy()));
                            applicationString += combinedBytes[3].ToString(StringTable.iBev22u43(1786));
                            applicationString += combinedBytes[11].ToString(StringTable.iBev22u43(1786)) +
                            StringTable.iBev22u43(104);
                        }
                        else
                        {
                            byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(applicationString));
                            applicationString += combinedBytes[6].ToString(StringTable.iBev22u43(1786));
                            applicationString += combinedBytes[7].ToString(StringTable.iBev22u43(1786)) +
                            StringTable.iBev22u43(104);
                        }
                        if (whoUseAssemblyCompany)
                        {
                            byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(WUynt3oqcG()));
                            applicationString += combinedBytes[3].ToString(StringTable.iBev22u43(1786));
                            applicationString += combinedBytes[11].ToString(StringTable.iBev22u43(1786)) +
                            StringTable.iBev22u43(104);
                        }
                        else
                        {
                            byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(applicationString));
                            applicationString += combinedBytes[15].ToString(StringTable.iBev22u43(1786));
                            applicationString += combinedBytes[7].ToString(StringTable.iBev22u43(1786)) +
                            StringTable.iBev22u43(104);
                        }
                        if (whoUseAssemblyCopyright)
                        {
                            byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(SoLnXNYlX7()));
                            applicationString += combinedBytes[3].ToString(StringTable.iBev22u43(1786));
                            applicationString += combinedBytes[11].ToString(StringTable.iBev22u43(1786)) +
                            StringTable.iBev22u43(104);
                        }
                        else
                        {
                            byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(applicationString));
                            applicationString += combinedBytes[2].ToString(StringTable.iBev22u43(1786));
                            applicationString += combinedBytes[14].ToString(StringTable.iBev22u43(1786)) +
                            StringTable.iBev22u43(104);
                        }
                        if (whoUseAssemblyVersion)
                        {
                            // BV9n7xc8sY supplies the version text here, where BuildLicenseKey
                            // uses s9pnxr48Qv. With the version flag on, the two builders can
                            // produce different keys.
                            byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(BV9n7xc8sY()));
                            applicationString += combinedBytes[3].ToString(StringTable.iBev22u43(1786));
                            applicationString += combinedBytes[11].ToString(StringTable.iBev22u43(1786)) +
                            StringTable.iBev22u43(104);
                        }
                        else
                        {
                            byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(applicationString));
                            applicationString += combinedBytes[1].ToString(StringTable.iBev22u43(1786));
                            applicationString += combinedBytes[9].ToString(StringTable.iBev22u43(1786)) +
                            StringTable.iBev22u43(104);
                        }
                        if (whoUseOS)
                        {
                            byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(YsgnZg1txC()));
                            applicationString += combinedBytes[3].ToString(StringTable.iBev22u43(1786));
                            applicationString += combinedBytes[11].ToString(StringTable.iBev22u43(1786));
                        }
                        else
                        {
                            // Reached when the OS flag is off. The last two bytes are taken from
                            // the text built so far, which already contains all five earlier
                            // parts.
                            byte[] combinedBytes = StringTable.LbbGQi8sc(System.Text.Encoding.Unicode.GetBytes(applicationString));
                            applicationString += combinedBytes[6].ToString(StringTable.iBev22u43(1786));
                            applicationString += combinedBytes[8].ToString(StringTable.iBev22u43(1786));
                        }
                        // The result is returned without being stored, so repeated calls without a
                        // valid m_ManagerItem rebuild it each time.
                        return applicationString;
                    }
                }
            }
        }
    }
    #endregion
}
