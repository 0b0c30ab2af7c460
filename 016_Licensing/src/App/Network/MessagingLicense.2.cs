/*
 * Gathers assembly metadata, shows messages to the user and derives machine-bound license keys
 * from hashed hardware or platform identifiers. Messages go first to a method on a type marked
 * with a dialog attribute, and otherwise to a native Windows message box. The key builders hash
 * each selected identifier, keep two bytes of each hash formatted through the string table, and
 * join six such groups with a separator; a deselected identifier is replaced by bytes from a hash
 * of the key built so far. Shared static fields cache the entry path, a finished non-Windows key
 * and stored Windows keys, which are read under a lock.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Runtime;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace App.Network
{
    internal partial class MessagingLicense : LicenseProvider
    {
        /// <summary>
        /// Returns one text property of the first attribute of the requested type, or the version
        /// or simple name when asked for those. A type not listed falls through to the empty
        /// string. A missing attribute makes the [0] index throw, and the catch turns that into the
        /// empty string too, so callers never see an exception from here.
        /// </summary>
        private string GetAssemblyAttribute(global::System.Reflection.Assembly assembly, global::System.Type attributeType)
        {
            try
            {
                if (attributeType == typeof(global::System.Reflection.AssemblyCompanyAttribute))
                {
                    return ((global::System.Reflection.AssemblyCompanyAttribute)assembly.GetCustomAttributes(attributeType, inherit: false)[0]).Company.ToString();
                }
                if (attributeType == typeof(global::System.Reflection.AssemblyCopyrightAttribute))
                {
                    return ((global::System.Reflection.AssemblyCopyrightAttribute)assembly.GetCustomAttributes(attributeType, inherit: false)[0]).Copyright.ToString();
                }
                if (attributeType == typeof(global::System.Reflection.AssemblyDescriptionAttribute))
                {
                    return ((global::System.Reflection.AssemblyDescriptionAttribute)assembly.GetCustomAttributes(attributeType, inherit: false)[0]).Description.ToString();
                }
                if (attributeType == typeof(global::System.Reflection.AssemblyProductAttribute))
                {
                    return ((global::System.Reflection.AssemblyProductAttribute)assembly.GetCustomAttributes(attributeType, inherit: false)[0]).Product.ToString();
                }
                if (attributeType == typeof(global::System.Reflection.AssemblyTitleAttribute))
                {
                    return ((global::System.Reflection.AssemblyTitleAttribute)assembly.GetCustomAttributes(attributeType, inherit: false)[0]).Title.ToString();
                }
                if (attributeType == typeof(global::System.Reflection.AssemblyTrademarkAttribute))
                {
                    return ((global::System.Reflection.AssemblyTrademarkAttribute)assembly.GetCustomAttributes(attributeType, inherit: false)[0]).Trademark.ToString();
                }
                if (attributeType == typeof(global::System.Reflection.AssemblyVersionAttribute))
                {
                    // The version is read from the assembly name rather than from an attribute,
                    // and two string-table substrings are removed from its text before it is
                    // returned.
                    return assembly.GetName().Version.ToString().Replace(StringResources.StringTable.GetString(1590), "").Replace(StringResources.StringTable.GetString(1598), "");
                }
                // AssemblyName is not an attribute type, but it is accepted here as a selector for
                // the assembly's simple name.
                if (attributeType == typeof(global::System.Reflection.AssemblyName))
                {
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
        /// Only Windows shows anything. Linux and macOS return without output, so a caller on those
        /// systems gets no visible message from this path.
        /// </summary>
        internal static void ShowPlatformMessage(string message)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Null owner window, empty caption and type 0, which is the plain OK-button box.
                MessageBox(global::System.IntPtr.Zero, message, "", 0);
                return;
            }
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return;
            }
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return;
            }
        }

        /// <summary>
        /// Tries a custom dialog first and the platform box second, and swallows every exception so
        /// that showing a message can never fail the caller.
        /// </summary>
        internal static void ShowMessage(string message)
        {
            try
            {
                try
                {
                    // GetTypes can throw when a type fails to load; the inner catch then skips to
                    // the platform fallback.
                    global::System.Type[] types = typeof(MessagingLicense).Assembly.GetTypes();
                    foreach (global::System.Type obj in types)
                    {
                        object[] customAttributes = obj.GetCustomAttributes(inherit: false);
                        foreach (object obj2 in customAttributes)
                        {
                            // The attribute is matched by its full name as a string, so no
                            // compile-time reference to the attribute's type is needed.
                            if (obj2.GetType().FullName == "IntelliLock.DialogBoxAttribute")
                            {
                                // Calls a static method (the target is null) whose name comes from
                                // the string table, passing the message as its only argument. The
                                // return after it stops the search at the first marked type; if
                                // the call throws, control falls through to the platform message
                                // instead.
                                obj.InvokeMember(StringResources.StringTable.GetString(1614), global::System.Reflection.BindingFlags.InvokeMethod, null, null, new string[1]
                                {
                                    message
                                });
                                return;
                            }
                        }
                    }
                }
                catch (global::System.Exception)
                {
                }
                try
                {
                    ShowPlatformMessage(message);
                }
                catch (global::System.Exception)
                {
                }
            }
            catch (global::System.Exception)
            {
            }
        }

        /// <summary>
        /// Resolves the running program's path once and caches it in recordDecorator. A failure
        /// returns the empty string without caching, so a later call tries again.
        /// </summary>
        private static string GetCodeBasePath()
        {
            try
            {
                if (recordDecorator == null)
                {
                    global::System.Reflection.Assembly assembly = global::System.Reflection.Assembly.GetEntryAssembly();
                    // The entry assembly can be null, for example when managed code is hosted from
                    // an unmanaged process; the module file name is used in that case.
                    if (assembly == null)
                    {
                        try
                        {
                            global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder(260);
                            // A null module handle asks Windows for the path of the current
                            // process's executable; the buffer holds 260 characters.
                            GetModuleFileName(global::System.IntPtr.Zero, stringBuilder, stringBuilder.Capacity);
                            recordDecorator = global::System.IO.Path.GetFullPath(stringBuilder.ToString());
                        }
                        catch
                        {
                            string escapedCodeBase = assembly.EscapedCodeBase;
                            global::System.Uri uri = new global::System.Uri(escapedCodeBase);
                            if (uri.Scheme == StringResources.StringTable.GetString(1640))
                            {
                                recordDecorator = ToLocalPath(escapedCodeBase);
                            }
                            else
                            {
                                recordDecorator = uri.ToString();
                            }
                        }
                    }
                    else
                    {
                        // A code base whose scheme matches the string-table value is turned into a
                        // local path; any other scheme is kept as the full URI text.
                        string escapedCodeBase2 = assembly.EscapedCodeBase;
                        global::System.Uri uri2 = new global::System.Uri(escapedCodeBase2);
                        if (uri2.Scheme == StringResources.StringTable.GetString(1640))
                        {
                            recordDecorator = ToLocalPath(escapedCodeBase2);
                        }
                        else
                        {
                            recordDecorator = uri2.ToString();
                        }
                    }
                }
                return recordDecorator;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Uri.LocalPath leaves out anything after a '#', so appending Fragment keeps that text in
        /// the returned path.
        /// </summary>
        internal static string ToLocalPath(string codeBase)
        {
            global::System.Uri uri = new global::System.Uri(codeBase);
            return uri.LocalPath + uri.Fragment;
        }

        /// <summary>
        /// On non-Windows systems the key depends only on a platform identifier, and the boolean
        /// selectors are ignored. On Windows it is built from the selected hardware identifiers, or
        /// taken from a stored key. After the non-Windows branch has run once, _ParameterDecorator
        /// makes every later call return the same cached key, whatever the arguments.
        /// </summary>
        internal static string ComputeLicenseKey(bool useProcessor, bool useBios, bool useMac, bool useDevice, bool useBoard, bool useDisk, bool useCache)
        {
            if (_ParameterDecorator)
            {
                return m_InstanceDecorator;
            }
            string text = "";
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                // macOS takes its identifier from the native platform serial.
                text = IoKitNative.GetPlatformSerial();
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // Linux tries two string-table file paths in turn and falls back to a fixed
                // string, so text is never empty when hashing starts.
                string path = StringResources.StringTable.GetString(1652);
                if (File.Exists(path))
                {
                    text = File.ReadAllText(path);
                }
                if (text.Length == 0)
                {
                    path = StringResources.StringTable.GetString(1704);
                    if (File.Exists(path))
                    {
                        text = File.ReadAllText(path);
                    }
                }
                if (text.Length == 0)
                {
                    text = StringResources.StringTable.GetString(1738);
                }
            }
            else if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                string path2 = StringResources.StringTable.GetString(1760);
                if (File.Exists(path2))
                {
                    text = File.ReadAllText(path2);
                }
                if (text.Length == 0)
                {
                    text = StringResources.StringTable.GetString(1738);
                }
            }
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // The first group hashes the identifier alone and keeps bytes 3 and 11. Each of
                // the next five groups hashes the identifier plus its own string-table suffix and
                // keeps bytes 6 and 8. The result is six groups with separators between them and
                // none after the last.
                byte[] array = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                string value = array[3].ToString(StringResources.StringTable.GetString(1786)) + array[11].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                byte[] array2 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text + StringResources.StringTable.GetString(1794)));
                string value2 = value + array2[6].ToString(StringResources.StringTable.GetString(1786)) + array2[8].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                byte[] array3 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text + StringResources.StringTable.GetString(1800)));
                string value3 = value2 + array3[6].ToString(StringResources.StringTable.GetString(1786)) + array3[8].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                byte[] array4 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text + StringResources.StringTable.GetString(1806)));
                string value4 = value3 + array4[6].ToString(StringResources.StringTable.GetString(1786)) + array4[8].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                byte[] array5 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text + StringResources.StringTable.GetString(1812)));
                string value5 = value4 + array5[6].ToString(StringResources.StringTable.GetString(1786)) + array5[8].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                byte[] array6 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text + StringResources.StringTable.GetString(1818)));
                m_InstanceDecorator = value5 + array6[6].ToString(StringResources.StringTable.GetString(1786)) + array6[8].ToString(StringResources.StringTable.GetString(1786));
                // Each derived identifier-plus-suffix string is stored in a shared field, and each
                // is paired with a flag set to true. Several fields reuse the same suffixed
                // string. _ParameterDecorator is set last, just before the return, so the early
                // return at the top is taken only after the key and these fields are all assigned.
                m_ListDecorator = true;
                accountDecorator = text + StringResources.StringTable.GetString(1794);
                m_MerchantDecorator = true;
                _DatabaseDecorator = text + StringResources.StringTable.GetString(1818);
                _AlgoDecorator = true;
                tokenDecorator = text + StringResources.StringTable.GetString(1800);
                m_DispatcherDecorator = true;
                m_PrinterDecorator = tokenDecorator;
                _AnnotationDecorator = true;
                productDecorator = tokenDecorator;
                _OrderDecorator = true;
                _RepositoryDecorator = tokenDecorator;
                eventDecorator = true;
                dicDecorator = text + StringResources.StringTable.GetString(1806);
                ruleDecorator = true;
                _SchemaDecorator = dicDecorator;
                _TestsDecorator = true;
                queueDecorator = text + StringResources.StringTable.GetString(1812);
                _ParameterDecorator = true;
                return m_InstanceDecorator;
            }
            // The lock on observerDecorator serialises Windows key building and stops it from
            // running at the same time as BuildLicenseKey, which uses the same lock.
            lock (observerDecorator)
            {
                // A stored key is used only when caching is requested and the stored value is at
                // least 29 characters long; a null or shorter value falls through to a fresh
                // computation.
                if (useCache && m_InitializerDecorator != null && m_InitializerDecorator.Length >= 29)
                {
                    return ApplyCachedKey(m_InitializerDecorator, useProcessor, useBios, useMac, useDevice, useBoard, useDisk);
                }
                string text2 = "";
                // Each enabled component adds bytes 3 and 11 of the hash of its identifier. A
                // disabled board uses a fixed string-table group in place of a hash.
                if (useBoard)
                {
                    byte[] array7 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(GetBoardSerial()));
                    text2 = array7[3].ToString(StringResources.StringTable.GetString(1786));
                    text2 = text2 + array7[11].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                else
                {
                    text2 = StringResources.StringTable.GetString(1824);
                }
                if (useProcessor)
                {
                    byte[] array8 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(GetProcessorId()));
                    text2 += array8[3].ToString(StringResources.StringTable.GetString(1786));
                    text2 = text2 + array8[11].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                else
                {
                    // A disabled component hashes the partial key instead. For example, with the
                    // board enabled and the processor disabled, the board group plus its separator
                    // is hashed and bytes 6 and 7 become the second group. The later groups
                    // therefore depend on every earlier choice.
                    byte[] array9 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text2));
                    text2 += array9[6].ToString(StringResources.StringTable.GetString(1786));
                    text2 = text2 + array9[7].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                if (useBios)
                {
                    byte[] array10 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(GetBiosId()));
                    text2 += array10[3].ToString(StringResources.StringTable.GetString(1786));
                    text2 = text2 + array10[11].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                else
                {
                    byte[] array11 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text2));
                    // Each disabled slot takes a different byte pair: 15 and 7 here, 2 and 14 for
                    // the MAC, 1 and 9 for the device and 6 and 8 for the disk. This stops two
                    // disabled slots from repeating the same bytes.
                    text2 += array11[15].ToString(StringResources.StringTable.GetString(1786));
                    text2 = text2 + array11[7].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                if (useMac)
                {
                    byte[] array12 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(GetMacAddress()));
                    text2 += array12[3].ToString(StringResources.StringTable.GetString(1786));
                    text2 = text2 + array12[11].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                else
                {
                    byte[] array13 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text2));
                    text2 += array13[2].ToString(StringResources.StringTable.GetString(1786));
                    text2 = text2 + array13[14].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                if (useDevice)
                {
                    // In this method the device slot is keyed by the default printer;
                    // BuildLicenseKey uses the UUID in the same slot.
                    byte[] array14 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(GetDefaultPrinter()));
                    text2 += array14[3].ToString(StringResources.StringTable.GetString(1786));
                    text2 = text2 + array14[11].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                else
                {
                    byte[] array15 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text2));
                    text2 += array15[1].ToString(StringResources.StringTable.GetString(1786));
                    text2 = text2 + array15[9].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                if (useDisk)
                {
                    // The disk group is the last one and adds no separator after it.
                    byte[] array16 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(GetDiskSerial()));
                    text2 += array16[3].ToString(StringResources.StringTable.GetString(1786));
                    text2 += array16[11].ToString(StringResources.StringTable.GetString(1786));
                }
                else
                {
                    byte[] array17 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text2));
                    text2 += array17[6].ToString(StringResources.StringTable.GetString(1786));
                    text2 += array17[8].ToString(StringResources.StringTable.GetString(1786));
                }
                return text2;
            }
        }

        /// <summary>
        /// Returns a fixed string-table value.
        /// </summary>
        internal static string GetDefaultValue()
        {
            return StringResources.StringTable.GetString(274);
        }

        /// <summary>
        /// Returns a string-table value that GetLicenseKeyForMode compares against another entry to
        /// choose a key builder.
        /// </summary>
        internal static string GetPlatformMode()
        {
            return StringResources.StringTable.GetString(1838);
        }

        /// <summary>
        /// When the mode matches, the key comes from BuildLicenseKey with the cache enabled;
        /// otherwise ComposeChecksum receives the same selectors, with true as its final argument.
        /// </summary>
        internal static string GetLicenseKeyForMode(bool useProcessor, bool useBios, bool useMac, bool useDevice, bool useBoard, bool useDisk)
        {
            if (GetPlatformMode() == StringResources.StringTable.GetString(1846))
            {
                return BuildLicenseKey(useProcessor, useBios, useMac, useDevice, useBoard, useDisk, useCache: true);
            }
            return ComposeChecksum(useProcessor, useBios, useMac, useDevice, useBoard, useDisk, true);
        }

        /// <summary>
        /// Builds the same six-group layout as the Windows branch of ComputeLicenseKey, with two
        /// differences: the device slot is keyed by the UUID, and the stored key is read from
        /// _AttrDecorator. On macOS it hands off to ComputeLicenseKey, which uses the platform
        /// serial and ignores the selectors.
        /// </summary>
        internal static string BuildLicenseKey(bool useProcessor, bool useBios, bool useMac, bool useDevice, bool useBoard, bool useDisk, bool useCache)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return ComputeLicenseKey(useProcessor, useBios, useMac, useDevice, useBoard, useDisk, useCache: true);
            }
            lock (observerDecorator)
            {
                // As in ComputeLicenseKey, a stored value at least 29 characters long is used only
                // when caching is requested; otherwise the key is rebuilt from scratch.
                if (useCache && _AttrDecorator != null && _AttrDecorator.Length >= 29)
                {
                    return ApplyCachedKey(_AttrDecorator, useProcessor, useBios, useMac, useDevice, useBoard, useDisk);
                }
                string text = "";
                if (useBoard)
                {
                    byte[] array = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(GetBoardSerial()));
                    text = array[3].ToString(StringResources.StringTable.GetString(1786));
                    text = text + array[11].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                else
                {
                    // A disabled board gives a fixed first group, so the hashes taken for later
                    // disabled slots start from a known string.
                    text = StringResources.StringTable.GetString(1824);
                }
                if (useProcessor)
                {
                    byte[] array2 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(GetProcessorId()));
                    text += array2[3].ToString(StringResources.StringTable.GetString(1786));
                    text = text + array2[11].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                else
                {
                    byte[] array3 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += array3[6].ToString(StringResources.StringTable.GetString(1786));
                    text = text + array3[7].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                if (useBios)
                {
                    byte[] array4 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(GetBiosId()));
                    text += array4[3].ToString(StringResources.StringTable.GetString(1786));
                    text = text + array4[11].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                else
                {
                    byte[] array5 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += array5[15].ToString(StringResources.StringTable.GetString(1786));
                    text = text + array5[7].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                if (useMac)
                {
                    byte[] array6 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(GetMacAddress()));
                    text += array6[3].ToString(StringResources.StringTable.GetString(1786));
                    text = text + array6[11].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                else
                {
                    byte[] array7 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += array7[2].ToString(StringResources.StringTable.GetString(1786));
                    text = text + array7[14].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                if (useDevice)
                {
                    // The UUID in the device slot is the only source that differs from the Windows
                    // branch of ComputeLicenseKey, so with the device selector off both methods
                    // produce the same groups from the same inputs.
                    byte[] array8 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(GetUuid()));
                    text += array8[3].ToString(StringResources.StringTable.GetString(1786));
                    text = text + array8[11].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                else
                {
                    byte[] array9 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += array9[1].ToString(StringResources.StringTable.GetString(1786));
                    text = text + array9[9].ToString(StringResources.StringTable.GetString(1786)) + StringResources.StringTable.GetString(104);
                }
                if (useDisk)
                {
                    byte[] array10 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(GetDiskSerial()));
                    text += array10[3].ToString(StringResources.StringTable.GetString(1786));
                    text += array10[11].ToString(StringResources.StringTable.GetString(1786));
                }
                else
                {
                    // With the disk disabled, bytes 6 and 8 of the hash of the whole preceding key
                    // form the final group. No separator follows it, and the key is returned
                    // without being stored.
                    byte[] array11 = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += array11[6].ToString(StringResources.StringTable.GetString(1786));
                    text += array11[8].ToString(StringResources.StringTable.GetString(1786));
                }
                return text;
            }
        }
    }
}
