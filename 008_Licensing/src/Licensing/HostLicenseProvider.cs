/*
 * Builds a machine-bound license key string from hashed hardware and system identifiers, and
 * provides helpers for reading assembly metadata, finding the running application's path and
 * showing a message to the user. BuildKeyForMode compares a resource string to choose between
 * BuildKeyFallback and BuildKeyDefault, always asking for cached values. On platforms other than
 * Windows, BuildLicenseKey derives its key from one platform identifier and caches the result in
 * static fields behind the m_SystemHelper flag. On Windows, and in BuildKeyFallback on Linux, the
 * key is assembled segment by segment under a lock on m_ErrorHelper. GetApplicationPath caches its
 * result in m_ProducerHelper.
 */
namespace Licensing;

partial class HostLicenseProvider : System.ComponentModel.LicenseProvider {
    /// <summary>
    /// Matches the requested attribute type against a fixed set and returns the matching string
    /// property of the first such attribute on the assembly. A missing attribute makes the [0]
    /// index throw, and the catch turns that into an empty string. A type that matches none of the
    /// branches also yields an empty string. AssemblyName is not an attribute but is accepted as a
    /// key that selects the assembly's simple name.
    /// </summary>
    private string GetAssemblyAttribute(System.Reflection.Assembly assembly, System.Type attributeType)
    {
        try {
            if (attributeType == typeof(System.Reflection.AssemblyCompanyAttribute)) {
                return ((System.Reflection.AssemblyCompanyAttribute)assembly.GetCustomAttributes(attributeType, false)[0])
                        .Company
                        .ToString();
            }
            if (attributeType == typeof(System.Reflection.AssemblyCopyrightAttribute)) {
                return ((System.Reflection.AssemblyCopyrightAttribute)assembly.GetCustomAttributes(attributeType, false)[0])
                        .Copyright
                        .ToString();
            }
            if (attributeType == typeof(System.Reflection.AssemblyDescriptionAttribute)) {
                return ((System.Reflection.AssemblyDescriptionAttribute)assembly.GetCustomAttributes(attributeType, false)[0])
                        .Description
                        .ToString();
            }
            if (attributeType == typeof(System.Reflection.AssemblyProductAttribute)) {
                return ((System.Reflection.AssemblyProductAttribute)assembly.GetCustomAttributes(attributeType, false)[0])
                        .Product
                        .ToString();
            }
            if (attributeType == typeof(System.Reflection.AssemblyTitleAttribute)) {
                return ((System.Reflection.AssemblyTitleAttribute)assembly.GetCustomAttributes(attributeType, false)[0])
                        .Title
                        .ToString();
            }
            if (attributeType == typeof(System.Reflection.AssemblyTrademarkAttribute)) {
                return ((System.Reflection.AssemblyTrademarkAttribute)assembly.GetCustomAttributes(attributeType, false)[0])
                        .Trademark
                        .ToString();
            }
            if (attributeType == typeof(System.Reflection.AssemblyVersionAttribute)) {
                // The version comes from the assembly name rather than from an
                // AssemblyVersionAttribute instance, with two resource substrings stripped out. A
                // null Version throws inside the try and ends up as an empty string.
                return assembly.GetName().Version.ToString().Replace(ResourceStrings.CryptoUtilities.GetString(2970), "").Replace(ResourceStrings.CryptoUtilities.GetString(2978), "");
            }
            if (attributeType == typeof(System.Reflection.AssemblyName)) {
                return assembly.GetName().Name;
            }
        } catch {
            return "";
        }

        return "";
    }

    /// <summary>
    /// Only Windows shows anything. It calls the MessageBox import with a zero owner handle, an
    /// empty caption and style 0. On Linux, macOS and any other platform the message is dropped
    /// without output.
    /// </summary>
    internal static void ShowNativeMessage(string message)
    {
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) {
            MessageBox(System.IntPtr.Zero, message, "", 0);
            return;
        }
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux)) {
            return;
        }
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX)) {
            return;
        }
    }
         

    /// <summary>
    /// Looks in this assembly for a type carrying an attribute whose full name equals the literal
    /// string. It then calls a method named by a resource string on that type with the message as
    /// the only argument. The target is null, so that method must be static for the call to
    /// succeed. If no such type exists, or reflection fails (for example GetTypes throwing on a
    /// type that cannot load), the inner catch falls through to the native message box. The outer
    /// catch keeps any remaining exception away from the caller.
    /// </summary>
    internal static void ShowMessage(string message)
    {
        try {
            // Open a dialog box in this assembly, if it exists
            try {
                System.Type[] types = typeof(HostLicenseProvider).Assembly.GetTypes();
                for (int index = 0; index < types.Length; index++) {
                    foreach (object attribute in types[index]
                                 .GetCustomAttributes(false)) {
                        if (attribute.GetType().FullName == "IntelliLock.DialogBoxAttribute") {
                            types[index]
                                .InvokeMember(ResourceStrings.CryptoUtilities.GetString(2994),
                                    System.Reflection.BindingFlags.InvokeMethod, null, null, new object[]
                                    {
                                        message,
                                    });
                            // Stops at the first matching type, so only one dialog is shown even
                            // if several types carry the attribute.
                            return;
                        }
                    }
                }
            } catch (System.Exception) {}

            // Reached only when no attributed type was found or the reflection call threw.
            ShowNativeMessage(message);
        } catch (System.Exception) {}
    }

    /// <summary>
    /// Resolves the path once and keeps it in m_ProducerHelper, so later calls return the stored
    /// value without recomputing it. An exception during resolution returns an empty string and
    /// leaves the field null, so the next call tries again.
    /// </summary>
    private static string GetApplicationPath()
    {
        try {
            if (m_ProducerHelper == null) {
                System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
                // With no managed entry assembly, the path comes from native WmdeRU5EOc instead.
                // It is called with a zero handle and a buffer whose capacity is passed as its
                // size, and the text written into the buffer is normalised with GetFullPath.
                if (entryAssembly == null) {
                    try {
                        System.Text.StringBuilder moduleName = new System.Text.StringBuilder(260);
                        WmdeRU5EOc(System.IntPtr.Zero, moduleName, moduleName.Capacity);
                        m_ProducerHelper = System.IO.Path.GetFullPath(moduleName.ToString());
                    } catch {
                        string codeBase = entryAssembly.EscapedCodeBase;
                        System.Uri codeBaseUri;
                        codeBaseUri = new System.Uri(codeBase);
                        if (codeBaseUri.Scheme == ResourceStrings.CryptoUtilities.GetString(3020)) {
                            m_ProducerHelper =
                                UriToLocalPath(codeBase);
                        } else {
                            m_ProducerHelper = codeBaseUri.ToString();
                        }
                    }
                } else {
                    // With an entry assembly, its escaped code base is parsed as a URI. When the
                    // scheme equals the resource string the URI is turned into a local path;
                    // otherwise the URI text itself is stored.
                    string codeBase = entryAssembly.EscapedCodeBase;
                    System.Uri codeBaseUri;
                    codeBaseUri = new System.Uri(codeBase);
                    if (codeBaseUri.Scheme == ResourceStrings.CryptoUtilities.GetString(3020)) {
                        m_ProducerHelper =
                            UriToLocalPath(codeBase);
                    } else {
                        m_ProducerHelper =
                            codeBaseUri.ToString();
                    }
                }
            }

            return m_ProducerHelper;
        } catch {
            return "";
        }
    }
    
    /// <summary>
    /// Returns LocalPath followed by Fragment, so any tail that the URI parser split off as a
    /// fragment stays in the result. An input that is not an absolute URI makes the constructor
    /// throw, and the caller's try block absorbs that.
    /// </summary>
    internal static string UriToLocalPath(string uriString)
    {
        System.Uri uri = new System.Uri(uriString);
        return uri.LocalPath +
               uri.Fragment;
    }
    

    /// <summary>
    /// Returns the stored key at once when m_SystemHelper is set, and that flag is only set by the
    /// non-Windows branch below. For macOS, Linux and other non-Windows systems it first collects a
    /// platform identifier. On Windows, platformId stays empty and control goes straight to the
    /// locked, flag-driven segment builder.
    /// </summary>
    internal static string BuildLicenseKey(bool useBios, bool useAdapter, bool useBoard, bool useExecutable, bool useSystemId, bool useDisk, bool useCache)
    {
        if (m_SystemHelper) {
            return m_ServiceHelper;
        }

        string platformId = "";

        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX)) {
            platformId = NativeMacMethods.GetHardwareUuid();
        } else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux)) {
            string idPath = ResourceStrings.CryptoUtilities.GetString(3032);
            if (System.IO.File.Exists(idPath)) {
                platformId = System.IO.File.ReadAllText(idPath);
            }

            // ReadAllText returns an empty string for an empty file, so an empty first file falls
            // through to the second file and then to a resource default. Content made only of
            // whitespace or newlines counts as present and is hashed exactly as read.
            if (platformId.Length == 0) {
                idPath = ResourceStrings.CryptoUtilities.GetString(3084);
                if (System.IO.File.Exists(idPath)) {
                    platformId = System.IO.File.ReadAllText(idPath);
                }
            }

            if (platformId.Length == 0) {
                platformId = ResourceStrings.CryptoUtilities.GetString(3118);
            }
        } else if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) {
            string idPath = ResourceStrings.CryptoUtilities.GetString(3140);
            if (System.IO.File.Exists(idPath)) {
                platformId = System.IO.File.ReadAllText(idPath);
            }

            if (platformId.Length == 0) {
                platformId = ResourceStrings.CryptoUtilities.GetString(3118);
            }
        }

        // Builds six groups from the UTF-16 bytes of the platform identifier. The first group uses
        // bytes 3 and 11 of the hash of the bare identifier. Each later group uses bytes 6 and 8
        // of the hash of the identifier plus a different resource suffix. A separator follows
        // every group except the last. The seven flag arguments are ignored on this path.
        if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) {

            // Encoding.Unicode makes the hash depend on the UTF-16 form, so the same identifier
            // hashed in another encoding would give a different key.
            byte[] baseHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(platformId));
            string keyPart1 = baseHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) +
                              baseHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) +
                              ResourceStrings.CryptoUtilities.GetString(1484);
            byte[] hash2 = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(platformId + ResourceStrings.CryptoUtilities.GetString(3174)));
            string keyPart2 =
                keyPart1 +
                hash2[6].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) +
                hash2[8].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) +
                ResourceStrings.CryptoUtilities.GetString(1484);
            byte[] hash3 = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(platformId + ResourceStrings.CryptoUtilities.GetString(3180)));
            string keyPart3 =
                keyPart2 +
                hash3[6].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) +
                hash3[8].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) +
                ResourceStrings.CryptoUtilities.GetString(1484);
            byte[] hash4 = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(platformId + ResourceStrings.CryptoUtilities.GetString(3186)));
            string keyPart4 =
                keyPart3 +
                hash4[6].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) +
                hash4[8].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) +
                ResourceStrings.CryptoUtilities.GetString(1484);
            byte[] hash5 = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(platformId + ResourceStrings.CryptoUtilities.GetString(3192)));
            string keyPart5 =
                keyPart4 +
                hash5[6].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) +
                hash5[8].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) +
                ResourceStrings.CryptoUtilities.GetString(1484);
            byte[] hash6 = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(platformId + ResourceStrings.CryptoUtilities.GetString(3198)));
            m_ServiceHelper =
                keyPart5 +
                hash6[6].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) +
                hash6[8].ToString(ResourceStrings.CryptoUtilities.GetString(3166));

            // Stores the salted identifier strings and their flags in shared static fields.
            // m_BroadcasterHelper is copied into three further fields, and reponseHelper into
            // serverHelper. m_SystemHelper is assigned last, so the early return at the top only
            // short-circuits after all of these fields have been set.
            m_DicHelper = true;
            merchantHelper = platformId + ResourceStrings.CryptoUtilities.GetString(3174);
            structHelper = true;
            _EventHelper = platformId + ResourceStrings.CryptoUtilities.GetString(3198);
            _PublisherHelper = true;
            m_BroadcasterHelper = platformId + ResourceStrings.CryptoUtilities.GetString(3180);
            _ProxyHelper = true;
            _ConsumerHelper = m_BroadcasterHelper;
            printerHelper = true;
            _AnnotationHelper = m_BroadcasterHelper;
            customerHelper = true;
            _ItemHelper = m_BroadcasterHelper;
            codeHelper = true;
            reponseHelper = platformId + ResourceStrings.CryptoUtilities.GetString(3186);
            _TagHelper = true;
            serverHelper = reponseHelper;
            _PageHelper = true;
            predicateHelper = platformId + ResourceStrings.CryptoUtilities.GetString(3192);
            m_SystemHelper = true;

            return m_ServiceHelper;
        }

        // Locks on m_ErrorHelper, which BuildKeyFallback also uses, so the two builders never
        // compute or read their caches at the same time. With useCache and a stored _InfoHelper of
        // at least 29 characters, FormatCachedKey reshapes that stored value for the given flags
        // instead of querying hardware. This method never writes _InfoHelper itself.
        lock (m_ErrorHelper) {
            if (useCache && _InfoHelper != null && _InfoHelper.Length >= 29) {
                return FormatCachedKey(_InfoHelper, useBios, useAdapter, useBoard, useExecutable, useSystemId, useDisk);
            }

            string key = "";
            // Each enabled source adds bytes 3 and 11 of the hash of its identifier. A disabled
            // source adds two bytes from the hash of the key built so far, at different indices
            // for each segment, so its segment still depends on the earlier ones. As an example,
            // with useSystemId and useBios both false, the key starts from the constant string and
            // bytes 6 and 7 of that constant's hash follow, so those first two segments are
            // identical on every machine.
            if (useSystemId) {
                byte[] systemHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(
                        ResolveSystemId()));
                key = systemHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                        key = key + systemHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            } else {
                // Only the first segment has a fixed value when disabled, because there is no
                // earlier key text to hash at this point.
                key = ResourceStrings.CryptoUtilities.GetString(3204);
            }

            if (useBios) {
                byte[] biosHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ResolveBiosId()));
                key += biosHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key = key + biosHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            } else {
                byte[] keyHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += keyHash[6].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key = key + keyHash[7].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            }

            if (useAdapter) {
                byte[] adapterHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(
                        ResolveAdapterAddress()));
                key += adapterHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                        key = key + adapterHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            } else {
                byte[] keyHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += keyHash[15].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key = key + keyHash[7].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            }

            if (useBoard) {
                byte[] boardHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(
                        ResolveBoardId()));
                key += boardHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                        key = key + boardHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            } else {
                byte[] keyHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += keyHash[2].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key = key + keyHash[14].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            }

            // The fourth segment is tied to the executable name here, whereas BuildKeyFallback
            // uses the processor name in the same position.
            if (useExecutable) {
                byte[] executableHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(
                        ResolveExecutableName()));
                key += executableHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                        key = key + executableHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            } else {
                byte[] keyHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += keyHash[1].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key = key + keyHash[9].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            }

            // The last segment gets no trailing separator, giving six segments joined by five
            // separators.
            if (useDisk) {
                byte[] diskHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ResolveDiskId()));
                key += diskHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key += diskHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
            } else {
                byte[] keyHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += keyHash[6].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key += keyHash[8].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
            }

            return key;
        }

       
    }

    /// <summary>
    /// Always returns the same resource string and depends on no machine state.
    /// </summary>
    internal static string GetVersionTag()
    {
        return ResourceStrings.CryptoUtilities.GetString(1654);
    }
    
    /// <summary>
    /// Returns a fixed resource string, so the branch taken in BuildKeyForMode is decided by the
    /// resource contents and never changes while the process runs.
    /// </summary>
    internal static string GetRuntimeMode()
    {
        return ResourceStrings.CryptoUtilities.GetString(3218);
    }

    /// <summary>
    /// Passes the six flags through unchanged and always requests cached values. The comparison
    /// result picks BuildKeyFallback; any other mode goes to BuildKeyDefault.
    /// </summary>
    internal static string BuildKeyForMode(bool useBios, bool useAdapter, bool useBoard, bool useProcessor, bool useSystemId, bool useDisk)
    {
        if (GetRuntimeMode() == ResourceStrings.CryptoUtilities.GetString(3226)) {
            return
                BuildKeyFallback(useBios, useAdapter, useBoard, useProcessor, useSystemId, useDisk, true);
        }

        return BuildKeyDefault(useBios, useAdapter, useBoard, useProcessor, useSystemId, useDisk, true);
    }

    /// <summary>
    /// Uses the same segment layout and index choices as the Windows path of BuildLicenseKey,
    /// except that the fourth segment hashes the processor name. It also keeps its cached value in
    /// setterHelper instead of _InfoHelper. On macOS it hands off to BuildLicenseKey, passing
    /// useProcessor in the executable slot; the flags do not matter there because that path uses
    /// only the platform identifier. On Linux this method builds the flag-driven key, unlike
    /// BuildLicenseKey, which uses the platform identifier on Linux.
    /// </summary>
    internal static string BuildKeyFallback(bool useBios, bool useAdapter, bool useBoard, bool useProcessor, bool useSystemId, bool useDisk, bool useCache)
    {
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX)) {
            return
                BuildLicenseKey(useBios, useAdapter, useBoard, useProcessor, useSystemId, useDisk, true);
        }

        lock (m_ErrorHelper) {
            // A separate cache field keeps a value shaped by this layout from being handed back by
            // BuildLicenseKey, and the other way round. The 29-character minimum is the same
            // threshold BuildLicenseKey uses before it trusts its cache.
            if (useCache && setterHelper != null && setterHelper.Length >= 29) {
                return FormatCachedKey(setterHelper, useBios, useAdapter, useBoard, useProcessor, useSystemId, useDisk);
            }

            string key = "";
            if (useSystemId) {
                byte[] systemHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(
                        ResolveSystemId()));
                key = systemHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                        key = key + systemHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            } else {
                key = ResourceStrings.CryptoUtilities.GetString(3204);
            }

            if (useBios) {
                byte[] biosHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ResolveBiosId()));
                key += biosHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key = key + biosHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            } else {
                byte[] keyHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += keyHash[6].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key = key + keyHash[7].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            }

            if (useAdapter) {
                byte[] adapterHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(
                        ResolveAdapterAddress()));
                key += adapterHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                        key = key + adapterHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            } else {
                byte[] keyHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += keyHash[15].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key = key + keyHash[7].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            }

            if (useBoard) {
                byte[] boardHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(
                        ResolveBoardId()));
                key += boardHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                        key = key + boardHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            } else {
                byte[] keyHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += keyHash[2].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key = key + keyHash[14].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            }

            // When useProcessor is false, bytes 1 and 9 of the hash of the key so far stand in for
            // the processor segment, the same indices BuildLicenseKey uses for a disabled
            // executable segment.
            if (useProcessor) {
                byte[] processorHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(
                        ResolveProcessorName()));
                key += processorHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                        key = key + processorHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            } else {
                byte[] keyHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += keyHash[1].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key = key + keyHash[9].ToString(ResourceStrings.CryptoUtilities.GetString(3166)) + ResourceStrings.CryptoUtilities.GetString(1484);
            }

            // Same closing rule as the other builder: the disk group ends the key with no
            // separator after it.
            if (useDisk) {
                byte[] diskHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ResolveDiskId()));
                key += diskHash[3].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key += diskHash[11].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
            } else {
                byte[] keyHash = ResourceStrings.CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += keyHash[6].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
                key += keyHash[8].ToString(ResourceStrings.CryptoUtilities.GetString(3166));
            }

            return key;
        }
    }
    
}
