/*
 * Builds machine-bound key strings by hashing host identifiers and keeping two hex-encoded hash
 * bytes per segment, plus helpers that read assembly metadata, find the running executable and
 * show a native message box. On Windows, both key builders lock factoryComparator and assemble six
 * dash-separated segments; each flag decides whether a segment hashes a machine identifier or
 * rehashes the key text built so far. On other platforms ComputeFingerprint derives every segment
 * from one OS-level machine identifier. It caches the result in _AdapterComparator and sets
 * _MappingComparator, so later calls return the cached key without recomputing. GetEntryLocation
 * caches its resolved path in _AccountComparator in the same way. ResolveProductKey chooses
 * between BuildLicenseKey and BuildAlternateKey by comparing a fixed platform tag with a looked-up
 * resource string.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
    #pragma warning disable IDE0051

    internal partial class CachedLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Returns the text of one assembly-level attribute of f, chosen by the exact type in g. A
        /// missing attribute makes the [0] index throw, which is caught, so the caller gets an
        /// empty string. A type not listed below also yields an empty string.
        /// </summary>
        private string GetAssemblyAttribute(System.Reflection.Assembly f, System.Type g)
        {
            try
            {
                // The checks use type equality, so a subclass of one of these attribute types
                // matches no branch.
                if (g == typeof(System.Reflection.AssemblyCompanyAttribute))
                {
                    // With inherit set to false, only attributes declared on this assembly are
                    // read, and the first one found is used.
                    return ((System.Reflection.AssemblyCompanyAttribute)f.GetCustomAttributes(g, false)[0]).Company.ToString();
                }
                else if (g == typeof(System.Reflection.AssemblyCopyrightAttribute))
                {
                    return ((System.Reflection.AssemblyCopyrightAttribute)f.GetCustomAttributes(g, false)[0]).Copyright.ToString();
                }
                else if (g == typeof(System.Reflection.AssemblyDescriptionAttribute))
                {
                    return ((System.Reflection.AssemblyDescriptionAttribute)f.GetCustomAttributes(g, false)[0]).Description.ToString();
                }
                else if (g == typeof(System.Reflection.AssemblyProductAttribute))
                {
                    return ((System.Reflection.AssemblyProductAttribute)f.GetCustomAttributes(g, false)[0]).Product.ToString();
                }
                else if (g == typeof(System.Reflection.AssemblyTitleAttribute))
                {
                    return ((System.Reflection.AssemblyTitleAttribute)f.GetCustomAttributes(g, false)[0]).Title.ToString();
                }
                else if (g == typeof(System.Reflection.AssemblyTrademarkAttribute))
                {
                    return ((System.Reflection.AssemblyTrademarkAttribute)f.GetCustomAttributes(g, false)[0]).Trademark.ToString();
                }
                else if (g == typeof(System.Reflection.AssemblyFileVersionAttribute))
                {
                    // The as-cast yields null instead of throwing when the first attribute is of
                    // another type.
                    System.Reflection.AssemblyFileVersionAttribute w = f.GetCustomAttributes(g, false)[0] as System.Reflection.AssemblyFileVersionAttribute;

                    if (w == null)
                    {
                        return GetAssemblyAttribute(f, typeof(System.Reflection.AssemblyFileVersionAttribute));
                    }

                    return w.Version.ToString().Replace("\\.0", "").Replace("00", "");
                }
                else if (g == typeof(System.Reflection.AssemblyVersionAttribute))
                {
                    // This branch reads the version from the assembly's name, not from an
                    // attribute instance, then edits the text the same way as the file-version
                    // branch.
                    return f.GetName().Version.ToString().Replace("\\.0", "").Replace("00", "");
                }
                else if (g == typeof(System.Reflection.AssemblyName))
                {
                    // AssemblyName is not an attribute type; it serves here only as a selector for
                    // the assembly's simple name.
                    return f.GetName().Name;
                }
            }
            catch
            {
                return "";
            }
            return "";
        }

        /// <summary>
        /// Shows the text only on Windows, with a zero owner handle, an empty caption and flags 0.
        /// On any other platform the call returns without showing anything.
        /// </summary>
        internal static void ShowNativeMessage(string text)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                MessageBox((IntPtr)0, text, "", 0);
                return;
            }
        }

        internal static void ShowMessage(string message)
        {
            
        }

        /// <summary>
        /// Resolves the running program's path on the first successful call and keeps it in
        /// _AccountComparator for later calls. If anything throws before the field is assigned, the
        /// method returns an empty string and the next call tries again.
        /// </summary>
        private static string GetEntryLocation()
        {
            try
            {
                if (_AccountComparator == null)
                {
                    System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();

                    // GetEntryAssembly can return null when no managed entry point started the
                    // process. The fallback then asks the native module-name call for the current
                    // process image.
                    if (assembly == null)
                    {
                        try
                        {
                            // The buffer holds 260 characters, the classic Windows path limit, and
                            // the same size is passed to the native call so it knows how far it
                            // may write.
                            StringBuilder fileName = new StringBuilder(260);
                            GetModuleFileName(IntPtr.Zero, fileName, 260);

                            _AccountComparator = System.IO.Path.GetFullPath(fileName.ToString());
                        }
                        catch
                        {
                            // If the native lookup fails, the code falls back to the code base of
                            // the assembly that contains this class.
                            assembly = System.Reflection.Assembly.GetExecutingAssembly();
                            string path = assembly.EscapedCodeBase;
                            Uri path_uri = new Uri(path);

                            // A file: URI is turned into a plain local path; any other scheme is
                            // kept as URI text.
                            if (path_uri.Scheme == "file")
                            {
                                _AccountComparator = ToLocalPath(path);
                            }
                            else
                            {
                                _AccountComparator = path_uri.ToString();
                            }
                        }
                    }
                    else
                    {
                        string path = assembly.EscapedCodeBase;
                        Uri path_uri = new Uri(path);

                        if (path_uri.Scheme == "file")
                        {
                            _AccountComparator = ToLocalPath(path);
                        }
                        else
                        {
                            _AccountComparator = path_uri.ToString();
                        }
                    }
                }
                return _AccountComparator;
            }
            catch
            {
                return "";
            }
        }

        internal static string ToLocalPath(string path)
        {
            Uri uriPath = new Uri(path);

            return uriPath.LocalPath + uriPath.Fragment;
        }

        /// <summary>
        /// On Windows the result is six segments of four uppercase hex digits joined by five
        /// dashes, 29 characters in all. Indexes reach 15, so the hash from
        /// StringLookup.ComputeHash must be at least 16 bytes long.
        /// </summary>
        internal static string BuildProductKey(bool vendorUuids, bool endpointUuids, bool macId, bool vendorAddresses, bool hash, bool sessionUuid, bool legacy)
        {
         
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return BuildAlternateKey(vendorUuids, endpointUuids, macId, vendorAddresses, hash, sessionUuid, legacy);
            }

            // The lock is shared with ComputeFingerprint, so key building on one thread cannot
            // interleave with key building on another.
            lock (factoryComparator)
            {
                string licensingText = "";

                // With hash off, the first segment is the fixed text FFFF, so the result keeps its
                // 29-character shape whatever the flags are.
                if (hash)
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetHashSource()));

                    // Bytes 3 and 11 are each written as two uppercase hex digits. For example,
                    // 0x0A and 0xF3 give "0AF3-".
                    licensingText = storedHash[3].ToString("X2");
                    licensingText += storedHash[11].ToString("X2") + "-";
                }
                else
                {
                    licensingText = "FFFF-";
                }

                // When an identifier flag is on, the segment comes from that machine identifier's
                // UTF-16 hash. When it is off, the key text so far is hashed instead, so the
                // segment depends on every earlier segment.
                if (vendorUuids)
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetIdentifier()));

                    licensingText += storedHash[3].ToString("X2");
                    licensingText += storedHash[11].ToString("X2") + "-";
                }
                else
                {
                    // With both hash and vendorUuids off, this step hashes the text "FFFF-" and
                    // appends bytes 6 and 7.
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(licensingText));

                    licensingText += storedHash[6].ToString("X2");
                    licensingText += storedHash[7].ToString("X2") + "-";
                }

                  if (endpointUuids)
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetEndpointIdentifier()));

                    licensingText += storedHash[3].ToString("X2");
                    licensingText += storedHash[11].ToString("X2") + "-";
                }
                else
                {
                    // Each fallback uses its own pair of byte positions (here 15 and 7), so
                    // disabled segments differ from one another even though they hash text that
                    // grows step by step.
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(licensingText));

                    licensingText += storedHash[15].ToString("X2");
                    licensingText += storedHash[7].ToString("X2") + "-";
                }

                if (macId)
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetAlternateIdentifier()));

                    licensingText += storedHash[3].ToString("X2");
                    licensingText += storedHash[11].ToString("X2") + "-";
                }
                else
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(licensingText));

                    licensingText += storedHash[2].ToString("X2");
                    licensingText += storedHash[14].ToString("X2") + "-";
                }

                if (vendorAddresses)
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetAddressIdentifier()));

                    licensingText += storedHash[3].ToString("X2");
                    licensingText += storedHash[11].ToString("X2") + "-";
                }
                else
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(licensingText));

                    licensingText += storedHash[1].ToString("X2");
                    licensingText += storedHash[9].ToString("X2") + "-";
                }

                // The sixth segment gets no trailing dash, which keeps the total length at 29
                // characters.
                if (sessionUuid)
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetSessionIdentifier()));

                    licensingText += storedHash[3].ToString("X2");
                    licensingText += storedHash[11].ToString("X2");
                }
                else
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(licensingText));

                    licensingText += storedHash[6].ToString("X2");
                    licensingText += storedHash[8].ToString("X2");
                }

                return licensingText;
            }
        }

        /// <summary>
        /// Once the non-Windows branch has set _MappingComparator, every later call returns the
        /// cached _AdapterComparator and ignores its arguments.
        /// </summary>
        internal static string ComputeFingerprint(bool vendorUuids, bool endpointUuids, bool macId, bool vendorAddresses, bool hash, bool sessionUuid, bool legacy)
        {
            if (_MappingComparator)
            {
                return _AdapterComparator;
            }

            string osVersion = "";

            // Only non-Windows hosts set osVersion here; on Windows it stays empty and the locked
            // branch below builds the key instead.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                osVersion = CachedLicenseProvider.MacHardwareIdentifier.GetPlatformUuid();
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // The file contents are hashed exactly as read, with no trimming, so a trailing
                // newline becomes part of the hash input.
                string path = "/var/lib/dbus/machine-id";

                if (File.Exists(path))
                {
                    osVersion = File.ReadAllText(path);
                }

                if (osVersion.Length == 0)
                {
                    path = "/etc/machine-id";

                    if (File.Exists(path))
                    {
                        osVersion = File.ReadAllText(path);
                    }
                }

                // If neither machine-id file gives any text, a fixed string is used, so every
                // machine in that state gets the same key.
                if (osVersion.Length == 0)
                {
                    osVersion = "10_15_6";
                }
            }
            else if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // On hosts that are neither macOS, Linux nor Windows, the kernel OS-type text is
                // read instead, with the same fixed fallback.
                string path = "/proc/sys/kernel/ostype";

                if (File.Exists(path))
                {
                    osVersion = File.ReadAllText(path);
                }

                if (osVersion.Length == 0)
                {
                    osVersion = "10_15_6";
                }
            }

            // The first segment hashes osVersion alone and keeps bytes 3 and 11. The next five
            // each hash osVersion joined to a different resource string and keep bytes 6 and 8.
            // The result has the same 29-character shape as the Windows key.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(osVersion));
                string computerName = storedHash[3].ToString("X2") + storedHash[11].ToString("X2") + "-";

                storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(osVersion + ResourceStrings.StringLookup.GetString(2230)));
                string serialNumber = computerName + storedHash[6].ToString("X2") + storedHash[8].ToString("X2") + "-";

                storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(osVersion + ResourceStrings.StringLookup.GetString(2236)));
                string confidential = serialNumber + storedHash[6].ToString("X2") + storedHash[8].ToString("X2") + "-";

                storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(osVersion + ResourceStrings.StringLookup.GetString(2242)));
                string systemId = confidential + storedHash[6].ToString("X2") + storedHash[8].ToString("X2") + "-";

                storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(osVersion + ResourceStrings.StringLookup.GetString(2248)));
                string clientId = systemId + storedHash[6].ToString("X2") + storedHash[8].ToString("X2") + "-";

                storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(osVersion + ResourceStrings.StringLookup.GetString(2254)));
                _AdapterComparator = clientId + storedHash[6].ToString("X2") + storedHash[8].ToString("X2");


                // The hashed input strings are stored in shared fields, each paired with a flag.
                // Several fields receive the same text; for instance, m_RulesComparator,
                // m_ReaderComparator and _ValueComparator all hold m_RepositoryComparator's value.
                _ItemComparator = true;
                _InstanceComparator = osVersion + ResourceStrings.StringLookup.GetString(2230);
                m_ManagerComparator = true;
                errorComparator = osVersion + ResourceStrings.StringLookup.GetString(2254);
                m_UtilsComparator = true;
                m_RepositoryComparator = osVersion + ResourceStrings.StringLookup.GetString(2236);
                _WatcherComparator = true;
                m_RulesComparator = m_RepositoryComparator;
                m_ValComparator = true;
                m_ReaderComparator = m_RepositoryComparator;
                _SerializerComparator = true;
                _ValueComparator = m_RepositoryComparator;
                _ModelComparator = true;
                serverComparator = osVersion + ResourceStrings.StringLookup.GetString(2242);
                m_AttrComparator = true;
                m_MessageComparator = serverComparator;
                _PublisherComparator = true;
                exceptionComparator = osVersion + ResourceStrings.StringLookup.GetString(2248);
                // This flag is set only after every other field has been filled, so the early
                // return at the top of the method never sees half-built state.
                _MappingComparator = true;
                return _AdapterComparator;
            }

            lock (factoryComparator)
            {
                // With legacy on, a cached key of at least 29 characters, the full key length, is
                // reformatted through FormatCachedKey instead of being rebuilt from machine
                // identifiers.
                if (legacy && _SingletonComparator != null && _SingletonComparator.Length >= 29)
                {
                    return FormatCachedKey(_SingletonComparator, vendorUuids, endpointUuids, macId, vendorAddresses, hash, sessionUuid);
                }

                string licensingText = "";

                if (hash)
                {
                    // This path reads identifiers through the Load methods, while BuildProductKey
                    // uses the Get methods. The byte positions are identical, so the same
                    // identifier text yields the same segment in both.
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadHashSource()));

                    licensingText = storedHash[3].ToString("X2");
                    licensingText += storedHash[11].ToString("X2") + "-";
                }
                else
                {
                    licensingText = "FFFF-";
                }

                if (vendorUuids)
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadPrimaryIdentifier()));

                    licensingText += storedHash[3].ToString("X2");
                    licensingText += storedHash[11].ToString("X2") + "-";
                }
                else
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(licensingText));

                    licensingText += storedHash[6].ToString("X2");
                    licensingText += storedHash[7].ToString("X2") + "-";
                }

                if (endpointUuids)
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadEndpointIdentifier()));

                    licensingText += storedHash[3].ToString("X2");
                    licensingText += storedHash[11].ToString("X2") + "-";
                }
                else
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(licensingText));

                    licensingText += storedHash[15].ToString("X2");
                    licensingText += storedHash[7].ToString("X2") + "-";
                }

                if (macId)
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadCompositeIdentifier()));

                    licensingText += storedHash[3].ToString("X2");
                    licensingText += storedHash[11].ToString("X2") + "-";
                }
                else
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(licensingText));

                    licensingText += storedHash[2].ToString("X2");
                    licensingText += storedHash[14].ToString("X2") + "-";
                }

                if (vendorAddresses)
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadAddressIdentifier()));

                    licensingText += storedHash[3].ToString("X2");
                    licensingText += storedHash[11].ToString("X2") + "-";
                }
                else
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(licensingText));

                    licensingText += storedHash[1].ToString("X2");
                    licensingText += storedHash[9].ToString("X2") + "-";
                }

                if (sessionUuid)
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadSessionIdentifier()));

                    licensingText += storedHash[3].ToString("X2");
                    licensingText += storedHash[11].ToString("X2");
                }
                else
                {
                    byte[] storedHash = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(licensingText));

                    licensingText += storedHash[6].ToString("X2");
                    licensingText += storedHash[8].ToString("X2");
                }

                return licensingText;
            }
        }


        /// <summary>
        /// A composite format string with four placeholders, meant for string.Format with four
        /// arguments.
        /// </summary>
        internal static string GetConstantLabel()
        {
            return "{0} {1}.{2} {3}";
        }

        /// <summary>
        /// The tag is fixed and does not depend on the platform the code is actually running on.
        /// </summary>
        internal static string GetPlatformTag()
        {
            return "Windows";
        }

        /// <summary>
        /// When the tag equals resource string 2268, BuildLicenseKey is used; otherwise
        /// BuildAlternateKey is used. Both calls pass true as the final argument.
        /// </summary>
        internal static string ResolveProductKey(bool vendorUuids, bool endpointUuids, bool macId, bool vendorAddresses, bool hash, bool sessionUuid)
        {
            if (GetPlatformTag() == ResourceStrings.StringLookup.GetString(2268))
            {
                return BuildLicenseKey(vendorUuids, endpointUuids, macId, vendorAddresses, hash, sessionUuid, true);
            }

            return BuildAlternateKey(vendorUuids, endpointUuids, macId, vendorAddresses, hash, sessionUuid, true);
        }

        #pragma warning restore IDE0051

    }
}
