/*
 * Provides helper routines for a license provider: reading descriptive attributes of an assembly,
 * showing a message to the user, resolving and caching the running application's path, and
 * building a machine-bound key string. GetAssemblyAttribute and GetApplicationPath catch failures
 * and return an empty string instead of throwing. ShowMessage first looks for a type in this
 * assembly that carries a dialog attribute and hands the message to it, and falls back to a native
 * message box. ComputeLicenseKey picks one of two key builders. ComputeDefaultKey and the Windows
 * branch of ComputeMachineKey build their keys from pairs of hex digits taken from
 * LicenseUtil.LbbGQi8sc output, and they do this under a lock on policyManager.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;
using ResourceStrings;

namespace Licensing
{
    internal partial class LicenseFileProvider : LicenseProvider
    {
        #region public LicenseProvider

        /// <summary>
        /// Returns the text of one of the listed assembly attribute types, or the simple assembly
        /// name when AssemblyName is passed as the selector. Each branch reads element [0] of
        /// GetCustomAttributes. A missing attribute therefore throws IndexOutOfRangeException, and
        /// the catch turns that into an empty string. A type that matches no branch also yields an
        /// empty string.
        /// </summary>
        private string GetAssemblyAttribute(Assembly assembly, Type attributeType)
        {
            try
            {
                if (attributeType == typeof(AssemblyCompanyAttribute))
                {
                    return ((AssemblyCompanyAttribute)assembly.GetCustomAttributes(attributeType, false)[0]).Company.ToString();
                }
                else if (attributeType == typeof(AssemblyCopyrightAttribute))
                {
                    return ((AssemblyCopyrightAttribute)assembly.GetCustomAttributes(attributeType, false)[0]).Copyright.ToString();
                }
                else if (attributeType == typeof(AssemblyDescriptionAttribute))
                {
                    return ((AssemblyDescriptionAttribute)assembly.GetCustomAttributes(attributeType, false)[0]).Description.ToString();
                }
                else if (attributeType == typeof(AssemblyProductAttribute))
                {
                    return ((AssemblyProductAttribute)assembly.GetCustomAttributes(attributeType, false)[0]).Product.ToString();
                }
                else if (attributeType == typeof(AssemblyTitleAttribute))
                {
                    return ((AssemblyTitleAttribute)assembly.GetCustomAttributes(attributeType, false)[0]).Title.ToString();
                }
                else if (attributeType == typeof(AssemblyTrademarkAttribute))
                {
                    return ((AssemblyTrademarkAttribute)assembly.GetCustomAttributes(attributeType, false)[0]).Trademark.ToString();
                }
                else if (attributeType == typeof(AssemblyVersionAttribute))
                {
                    return assembly.GetName().Version.ToString().Replace(".0.0",String.Empty).Replace(".0",String.Empty);
                }
                else if (attributeType == typeof(AssemblyName))
                {
                    // AssemblyName is not an attribute type. It is accepted here only as a marker
                    // that asks for GetName().Name.
                    return assembly.GetName().Name;
                }
            }
            catch
            {
                return "";
            }
            return "";

        }

        /// <summary>
        /// Calls the class's MessageBox member with no owner window, an empty caption and style 0.
        /// On any platform other than Windows the call is skipped and nothing is shown.
        /// </summary>
        internal static void ShowNativeMessage(String message)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                LicenseFileProvider.MessageBox(IntPtr.Zero, message, "", 0);
            }
        }

        /// <summary>
        /// Scans every type in this assembly for an attribute whose full type name equals the
        /// compared string. The first match gets its static ShowMessage invoked with the message,
        /// and the method then returns.
        /// </summary>
        internal static void ShowMessage(string message)
        {
            try
            {
                
                Type[] types = typeof(LicenseFileProvider).Assembly.GetTypes();
                for (int x = 0; x < types.Length; x++)
                {
                    foreach (Object attribute in types[x].GetCustomAttributes(false))
                    {
                        if (attribute.GetType().FullName == "IntelliLock.DialogBoxAttribute")
                        {
                            // A null target with InvokeMethod calls a static member. If the type
                            // has no such method, or GetTypes fails, the exception lands in the
                            // empty catch and the native box is used instead.
                            types[x].InvokeMember("ShowMessage", System.Reflection.BindingFlags.InvokeMethod, null, null, new object[] { message });
                            return;
                        }
                    }
                }
                
            }
            catch (Exception)
            {

            }

            // This is reached when no type carried the attribute or the reflective call failed.
            // Errors from the native call are swallowed too, so showing a message does not throw
            // to the caller.
            try
            {
                ShowNativeMessage(message);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Resolves the application path once and caches it in _PredicateManager, so later calls
        /// return the stored value. An exception returns an empty string and leaves the cache
        /// unset, which lets a later call try again.
        /// </summary>
        private static String GetApplicationPath()
        {
            try
            {
                if (_PredicateManager == null)
                {
                    Assembly entryAssembly = Assembly.GetEntryAssembly();
                    if (entryAssembly == null)
                    {
                        try
                        {
                            // With no managed entry assembly, the path of the process executable
                            // is read from GetModuleFileName into a 260-character buffer and made
                            // absolute with Path.GetFullPath.
                            StringBuilder sb = new StringBuilder(260);
                            GetModuleFileName(IntPtr.Zero, sb, sb.Capacity);
                            _PredicateManager = Path.GetFullPath(sb.ToString());
                        }
                        catch
                        {
                            String path1 = entryAssembly.EscapedCodeBase;
                            Uri local = new Uri(path1);
                            if (local.Scheme == "file")
                            {
                                _PredicateManager = UriToLocalPath(path1);
                            }
                            else
                            {
                                _PredicateManager = local.ToString();
                            }
                        }
                    }
                    else
                    {
                        // EscapedCodeBase is URI text. A file URI is converted to a local path,
                        // and any other scheme is kept as the URI string.
                        String path1 = entryAssembly.EscapedCodeBase;
                        Uri local = new Uri(path1);
                        if (local.Scheme == "file")
                        {
                            _PredicateManager = UriToLocalPath(path1);
                        }
                        else
                        {
                            _PredicateManager = local.ToString();
                        }
                    }
                }
                return _PredicateManager;
            }
            catch
            {
                return "";
            }
        }

        internal static string UriToLocalPath(String path)
        {
            Uri local = new Uri(path);
            String str = local.LocalPath + local.Fragment;
            return str;
        }


        /// <summary>
        /// Builds a key from six groups of four hex digits, with LicenseUtil.iBev22u43(104) between
        /// the groups. On Windows each group depends on the include flags and the cache. On other
        /// platforms the groups come only from an OS machine identifier.
        /// </summary>
        internal static String ComputeMachineKey(Boolean includeFirst, Boolean includeSecond, Boolean includeThird, Boolean includeFourth, Boolean includeFifth, Boolean includeSixth, Boolean useCached)
        {
            // Once the non-Windows key has been built, every later call returns it as is and
            // ignores the include flags and useCached.
            if (m_IssuerManager == true)
            {
                return visitorManager;
            }
            else
            {
                // The identifier comes from MacKeySource on macOS, from the Linux machine-id
                // files, or from /etc/hostid on other non-Windows platforms. It falls back to a
                // fixed text when nothing is found. On Windows it stays empty and is not used.
                String machineId = "";
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    machineId = MacKeySource.ncwM5hr3gd();
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    String idPath = "/etc/machine-id";
                    if (File.Exists(idPath))
                        machineId = File.ReadAllText(idPath);

                    // An empty /etc/machine-id counts as missing, so the dbus copy is tried next.
                    // ReadAllText keeps any trailing newline as part of the identifier.
                    if (machineId.Length == 0)
                    {
                        idPath = "/var/lib/dbus/machine-id";
                        if (File.Exists(idPath))
                            machineId = File.ReadAllText(idPath);
                    }

                    if (machineId.Length == 0)
                        machineId = "LinuxNotFound";
                }
                else if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    String hostIdPath = "/etc/hostid";
                    if (File.Exists(hostIdPath))
                        machineId = File.ReadAllText(hostIdPath);

                    if (machineId.Length == 0)
                        machineId = "LinuxNotFound";
                }

                // The first group takes bytes 3 and 11 of LbbGQi8sc over the UTF-16 bytes of
                // machineId. Each later group takes bytes 6 and 8 over machineId plus a different
                // suffix. For example, if bytes 3 and 11 are 0x0A and 0xF3, the key begins "0AF3".
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    Byte[] idBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(machineId));
                    String key1 = idBytes[3].ToString("X2") + idBytes[11].ToString("X2") + LicenseUtil.iBev22u43(104);

                    Byte[] bytes2 = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(machineId + LicenseUtil.iBev22u43(1794)));
                    String key2 = key1 + bytes2[6].ToString("X2") + bytes2[8].ToString("X2") + LicenseUtil.iBev22u43(104);

                    Byte[] bytes3 = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(machineId + LicenseUtil.iBev22u43(1800)));
                    String key3 = key2 + bytes3[6].ToString("X2") + bytes3[8].ToString("X2")
                         + LicenseUtil.iBev22u43(104);

                    Byte[] bytes4 = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(machineId + LicenseUtil.iBev22u43(1806)));
                    String key4 = key3 + bytes4[6].ToString("X2") + bytes4[8].ToString("X2")
                         + LicenseUtil.iBev22u43(104);

                    Byte[] bytes5 = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(machineId + LicenseUtil.iBev22u43(1812)));
                    String key5 = key4 + bytes5[6].ToString("X2") + bytes5[8].ToString("X2")
                         + LicenseUtil.iBev22u43(104);

                    Byte[] bytes6 = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(machineId + "HRp07nKvnNTwpBGlKRpa"));
                    // The last group gets no separator after it.
                    visitorManager = key5 + bytes6[6].ToString("X2") + bytes6[8].ToString("X2");

                    // The suffixed inputs are kept in class fields, each with its flag.
                    // m_IssuerManager is set only after visitorManager holds the finished key, so
                    // the early return at the top never hands out an unset key.
                    m_CodeManager = true;
                    m_PropertyManager = machineId + LicenseUtil.iBev22u43(1794);
                    _SingletonManager = true;
                    m_ContainerManager = machineId + "HRp07nKvnNTwpBGlKRpa";
                    _ImporterManager = true;
                    orderManager = machineId + LicenseUtil.iBev22u43(1800);
                    attrManager = true;
                    _ValManager = orderManager;
                    _ServerManager = true;
                    _ProccesorManager = orderManager;
                    m_ClientManager = true;
                    m_DatabaseManager = orderManager;
                    fieldManager = true;
                    _ProxyManager = machineId + LicenseUtil.iBev22u43(1806);
                    _ItemManager = true;
                    mapManager = _ProxyManager;
                    _CandidateManager = true;
                    _BridgeManager = machineId + LicenseUtil.iBev22u43(1812);
                    m_IssuerManager = true;

                    return visitorManager;

                }

                // The Windows branch runs under a lock on policyManager, so concurrent callers
                // read or rebuild the key one at a time.
                lock (policyManager)
                {
                    // When useCached is set and a stored key of at least 29 characters exists,
                    // that stored key goes to h6nbot7Eo7 together with the flags instead of being
                    // rebuilt.
                    if (useCached == true && _AttributeManager != null && _AttributeManager.Length >= 29)
                    {
                        return h6nbot7Eo7(_AttributeManager, includeFirst, includeSecond, includeThird, includeFourth, includeFifth, includeSixth);
                    }

                    String key = "";
                    // Groups are added in the order fifth, first, second, third, fourth, sixth.
                    // When a flag is clear, the fifth group becomes the literal "*****-".
                    if (includeFifth == true)
                    {
                        Byte[] prefixBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(V9UnpMcGgd()));
                        key = prefixBytes[3].ToString("X2");
                        key += prefixBytes[11].ToString("X2") + LicenseUtil.iBev22u43(104);
                    }
                    else
                        key = "*****-";

                    if (includeFirst == true)
                    {
                        Byte[] firstBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(lc0n65VlZy()));
                        key += firstBytes[3].ToString("X2");
                        key += firstBytes[11].ToString("X2") + LicenseUtil.iBev22u43(104);
                    }	
                    else
                    {
                        // A cleared group takes its bytes from LbbGQi8sc over the key built so
                        // far, so it still depends on every earlier group. Here that means only
                        // the fifth group.
                        Byte[] keyBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(key));
                        key += keyBytes[6].ToString("X2");
                        key += keyBytes[7].ToString("X2") + LicenseUtil.iBev22u43(104);
                    }

                    if (includeSecond == true)
                    {
                        Byte[] secondBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(WUynt3oqcG()));
                        key += secondBytes[3].ToString("X2");
                        key += secondBytes[11].ToString("X2") + LicenseUtil.iBev22u43(104);
                    }
                    else
                    {
                        Byte[] keyBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(key));
                        // Index 15 requires LbbGQi8sc to return at least 16 bytes. Nothing here
                        // catches an IndexOutOfRangeException, so it would reach the caller with
                        // the lock released.
                        key += keyBytes[15].ToString("X2");
                        key += keyBytes[7].ToString("X2") + LicenseUtil.iBev22u43(104);
                    }

                    if (includeThird == true)
                    {
                        Byte[] thirdBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(SoLnXNYlX7()));
                        key += thirdBytes[3].ToString("X2");
                        key += thirdBytes[11].ToString("X2") + LicenseUtil.iBev22u43(104);
                    }
                    else
                    {
                        Byte[] keyBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(key));
                        key += keyBytes[2].ToString("X2");
                        key += keyBytes[14].ToString("X2") + LicenseUtil.iBev22u43(104);
                    }

                    if (includeFourth == true)
                    {
                        Byte[] fourthBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(s9pnxr48Qv()));
                        key += fourthBytes[3].ToString("X2");
                        key += fourthBytes[11].ToString("X2") + LicenseUtil.iBev22u43(104);
                    }
                    else
                    {
                        Byte[] keyBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(key));
                        key += keyBytes[1].ToString("X2");
                        key += keyBytes[9].ToString("X2") + LicenseUtil.iBev22u43(104);
                    }
                    // The sixth group ends the key, so no separator is appended after it.
                    if(includeSixth == true)
                    {
                        Byte[] sixthBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(YsgnZg1txC()));
                        key += sixthBytes[3].ToString("X2");
                        key += sixthBytes[11].ToString("X2");
                    }
                    else
                    {
                        Byte[] keyBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(key));
                        key += keyBytes[6].ToString("X2");
                        key += keyBytes[8].ToString("X2");
                    }
                    // The built key is returned without being stored, so useCached only helps when
                    // _AttributeManager has been set elsewhere.
                    return key;
                }
            }
        }

        internal static string GetKeyMarker()
        {
            // Returns a fixed marker string.
            return "sa0bbXBzFb5JZ12uQP";
        }

        internal static string GetPlatformTag()
        {
            // Returns the fixed tag that ComputeLicenseKey compares against.
            return "5Cbb6hlA5aOpMqfqWS";
        }

        internal static String ComputeLicenseKey(Boolean includeFirst, Boolean includeSecond, Boolean includeThird, Boolean includeFourth, Boolean includeFifth, Boolean includeSixth)
        {
            // When the tag matches, ComputeDefaultKey is used, and otherwise BZBbDD2rtZ. In both
            // cases useCached is passed as true, so a stored key is reused when one is present.
            if (GetPlatformTag() == "chYjapPi7RlTyQNBda")
            {
                return ComputeDefaultKey(includeFirst, includeSecond, includeThird, includeFourth, includeFifth, includeSixth, true);
            }

            return BZBbDD2rtZ(includeFirst, includeSecond, includeThird, includeFourth, includeFifth, includeSixth, true);
        }

        /// <summary>
        /// Uses the same group layout as the Windows branch of ComputeMachineKey, with two
        /// differences: the fourth group draws on BV9n7xc8sY instead of s9pnxr48Qv, and the cache
        /// is m_RepositoryManager. On macOS it hands off to ComputeMachineKey and always asks for
        /// the cached key.
        /// </summary>
        internal static String ComputeDefaultKey(Boolean includeFirst, Boolean includeSecond, Boolean includeThird, Boolean includeFourth, Boolean includeFifth, Boolean includeSixth, Boolean useCached)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return ComputeMachineKey(includeFirst, includeSecond, includeThird, includeFourth, includeFifth, includeSixth, true);
            }

            lock (policyManager)
            {
                // A stored key shorter than 29 characters is treated as absent, and the key is
                // rebuilt from scratch.
                if (useCached == true && m_RepositoryManager != null && m_RepositoryManager.Length >= 29)
                {
                    return h6nbot7Eo7(m_RepositoryManager, includeFirst, includeSecond, includeThird, includeFourth, includeFifth, includeSixth);
                }

                String key = "";
                // The fifth group comes first. When its flag is clear it is the literal "*****-",
                // and the cleared groups after it derive from that text.
                if (includeFifth == true)
                {
                    Byte[] bytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(V9UnpMcGgd()));

                    key = bytes[3].ToString("X2");
                    key += bytes[11].ToString("X2") + LicenseUtil.iBev22u43(104);
                }
                else
                    key = "*****-";
                // When set, this group takes bytes 3 and 11 over lc0n65VlZy. When clear, it takes
                // bytes 6 and 7 over the partial key, as in ComputeMachineKey.
                if (includeFirst == true)
                {
                    Byte[] bytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(lc0n65VlZy()));
                    key += bytes[3].ToString("X2");
                    key += bytes[11].ToString("X2") + LicenseUtil.iBev22u43(104);
                }
                else
                {
                    Byte[] keyBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(key));
                    key += keyBytes[6].ToString("X2");
                    key += keyBytes[7].ToString("X2") + LicenseUtil.iBev22u43(104);
                }
                if (includeSecond == true)
                {
                    Byte[] bytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(WUynt3oqcG()));
                    key += bytes[3].ToString("X2");
                    key += bytes[11].ToString("X2") + LicenseUtil.iBev22u43(104);
                }
                else
                {
                    // Index 15 needs at least 16 bytes from LbbGQi8sc. An exception here leaves
                    // the method, and the lock is released.
                    Byte[] keyBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(key));
                    key += keyBytes[15].ToString("X2");
                    key += keyBytes[7].ToString("X2") + LicenseUtil.iBev22u43(104);
                }
                if (includeThird == true)
                {
                    Byte[] bytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(SoLnXNYlX7()));
                    key += bytes[3].ToString("X2");
                    key += bytes[11].ToString("X2") + LicenseUtil.iBev22u43(104);
                }
                else
                {
                    Byte[] keyBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(key));
                    key += keyBytes[2].ToString("X2");
                    key += keyBytes[14].ToString("X2") + LicenseUtil.iBev22u43(104);
                }
                // This group is the only one whose source differs from ComputeMachineKey: it uses
                // BV9n7xc8sY when the flag is set.
                if (includeFourth == true)
                {
                    Byte[] bytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(BV9n7xc8sY()));
                    key += bytes[3].ToString("X2");
                    key += bytes[11].ToString("X2") + LicenseUtil.iBev22u43(104);
                }
                else
                {
                    Byte[] keyBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(key));
                    key += keyBytes[1].ToString("X2");
                    key += keyBytes[9].ToString("X2") + LicenseUtil.iBev22u43(104);
                }
                // The final group carries no separator.
                if (includeSixth == true)
                {
                    Byte[] bytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(YsgnZg1txC()));
                    key += bytes[3].ToString("X2");
                    key += bytes[11].ToString("X2");
                }
                else
                {
                    Byte[] keyBytes = LicenseUtil.LbbGQi8sc(Encoding.Unicode.GetBytes(key));
                    key += keyBytes[6].ToString("X2");
                    key += keyBytes[8].ToString("X2");
                }
                // The key is returned without being written to m_RepositoryManager.
                return key;
            }
        }

        #endregion
    }
}
