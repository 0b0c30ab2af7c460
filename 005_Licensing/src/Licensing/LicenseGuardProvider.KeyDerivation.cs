/*
 * Builds the machine-binding key strings that the licensing provider compares. ComputeMachineKey
 * and BuildDerivedKey assemble a key of six groups, separated by the entry-104 string. Each group
 * is either two bytes taken from a hash of one hardware identifier, or, when that source is
 * switched off, two bytes from a hash of the key built so far. DeriveKeyFromCache rebuilds the
 * same layout by copying slices from a previously computed key. All three methods share static
 * fields as a result cache and lock on exceptionCallback while building.
 */
using System.Collections.Frozen;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal partial class LicenseGuardProvider : LicenseProvider
    {
        #region Source

        /// <summary>
        /// On Windows, each flag chooses whether its hardware identifier feeds its group. On every
        /// other platform the flags are ignored and the key comes from one platform identifier
        /// string. useCache only matters on Windows.
        /// </summary>
        internal static string ComputeMachineKey(bool useBios, bool useBoard, bool useDisk, bool useDevice, bool useProcessor, bool useNetwork, bool useCache)
        {
            // The non-Windows result is computed once per process. After that, this flag
            // short-circuits every call and returns the stored string, even if the platform source
            // would now read differently.
            if (m_CollectionCallback) { return paramCallback; }
            string platformId = "";
            // macOS takes its identifier from PlatformSerialReader. Linux tries two files in turn.
            // Any other non-Windows OS tries one file. Windows leaves platformId empty and falls
            // through to the hardware path below.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                platformId = PlatformSerialReader.GetSerialNumber();
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                string filePath = StringSupport.StringLookup.GetString(2096);
                if (File.Exists(filePath)) platformId = File.ReadAllText(filePath);
                // The second Linux file is consulted only when the first is missing or empty. A
                // file that exists but holds an empty string counts as missing.
                if (platformId.Length == 0)
                {
                    filePath = StringSupport.StringLookup.GetString(2148);
                    if (File.Exists(filePath)) platformId = File.ReadAllText(filePath);
                }
                // When no source yields text, a fixed fallback string is used. All machines
                // without a readable identifier then produce the same key.
                if (platformId.Length == 0) platformId = StringSupport.StringLookup.GetString(2182);
            }
            else if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                string filePath = StringSupport.StringLookup.GetString(2204);
                if (File.Exists(filePath)) platformId = File.ReadAllText(filePath);
                if (platformId.Length == 0) platformId = StringSupport.StringLookup.GetString(2182);
            }
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // The first group uses bytes 3 and 11 of the hash of the bare identifier, the same
                // picks the Windows path uses for an enabled hardware source.
                byte[] baseHash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(platformId));
                string part1 = baseHash[3].ToString(StringSupport.StringLookup.GetString(2074)) + baseHash[11].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                // Groups two to six each hash the identifier with a different suffix appended and
                // take bytes 6 and 8. For example, hash2 comes from platformId plus the entry-2230
                // suffix, so that group changes only if the identifier or that suffix changes.
                byte[] hash2 = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(platformId + StringSupport.StringLookup.GetString(2230)));
                string part2 = part1 + hash2[6].ToString(StringSupport.StringLookup.GetString(2074)) + hash2[8].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                byte[] hash3 = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(platformId + StringSupport.StringLookup.GetString(2236)));
                string part3 = part2 + hash3[6].ToString(StringSupport.StringLookup.GetString(2074)) + hash3[8].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                byte[] hash4 = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(platformId + StringSupport.StringLookup.GetString(2242)));
                string part4 = part3 + hash4[6].ToString(StringSupport.StringLookup.GetString(2074)) + hash4[8].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                byte[] hash5 = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(platformId + StringSupport.StringLookup.GetString(2248)));
                string part5 = part4 + hash5[6].ToString(StringSupport.StringLookup.GetString(2074)) + hash5[8].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                byte[] hash6 = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(platformId + StringSupport.StringLookup.GetString(2254)));
                // The sixth group has no trailing separator, matching the last group of the
                // Windows builders.
                paramCallback = part5 + hash6[6].ToString(StringSupport.StringLookup.GetString(2074)) + hash6[8].ToString(StringSupport.StringLookup.GetString(2074));
                // Each seed string (identifier plus suffix) is recorded in a static field next to
                // a flag set to true. Several fields share the entry-2236 seed stored in
                // statusCallback. None of these fields affect the returned key.
                m_AlgoCallback = true;
                m_ValCallback = platformId + StringSupport.StringLookup.GetString(2230);
                m_ComposerCallback = true;
                m_ModelCallback = platformId + StringSupport.StringLookup.GetString(2254);
                authenticationCallback = true;
                statusCallback = platformId + StringSupport.StringLookup.GetString(2236);
                _CandidateCallback = true;
                _TokenCallback = statusCallback;
                mapCallback = true;
                refCallback = statusCallback;
                m_InvocationCallback = true;
                _TestsCallback = statusCallback;
                _RequestCallback = true;
                _MockCallback = platformId + StringSupport.StringLookup.GetString(2242);
                m_AnnotationCallback = true;
                m_SystemCallback = _MockCallback;
                accountCallback = true;
                m_GetterCallback = platformId + StringSupport.StringLookup.GetString(2248);
                // This flag is set only after paramCallback holds the finished key, so the early
                // return never hands back a partial value.
                m_CollectionCallback = true;
                return paramCallback;
            }
            // Building and cache reads happen under the shared lock that BuildDerivedKey also
            // takes, so concurrent callers do not interleave reads of the cached key.
            lock (exceptionCallback)
            {
                // The cached key must be at least 29 characters long, because DeriveKeyFromCache
                // reads four-character slices starting at offsets 0, 5, 10, 15, 20 and 25. A
                // shorter or null cache falls through to a full rebuild.
                if (useCache && _ExporterCallback != null && _ExporterCallback.Length >= 29) { return DeriveKeyFromCache(_ExporterCallback, useBios, useBoard, useDisk, useDevice, useProcessor, useNetwork); }
                string key = "";
                // An enabled source always contributes bytes 3 and 11 of the hash of its own
                // identifier. The order of the sources is fixed: processor, BIOS, board, disk,
                // device, network.
                if (useProcessor)
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetProcessorIdentifier()));
                    key = hash[3].ToString(StringSupport.StringLookup.GetString(2074));
                    key += hash[11].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                else
                {
                    // With the processor disabled, the key starts from a fixed string. This gives
                    // the later chained hashes a defined seed instead of an empty string.
                    key = StringSupport.StringLookup.GetString(2082);
                }
                if (useBios)
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetBiosIdentifier()));
                    key += hash[3].ToString(StringSupport.StringLookup.GetString(2074));
                    key += hash[11].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                else
                {
                    // A disabled source is replaced by bytes from a hash of the key accumulated so
                    // far. Each source uses its own byte pair: BIOS 6/7, board 15/7, disk 2/14,
                    // device 1/9, network 6/8. A filler therefore depends on every earlier group.
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[6].ToString(StringSupport.StringLookup.GetString(2074));
                    key += hash[7].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                if (useBoard)
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetBoardIdentifier()));
                    key += hash[3].ToString(StringSupport.StringLookup.GetString(2074));
                    key += hash[11].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                else
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[15].ToString(StringSupport.StringLookup.GetString(2074));
                    key += hash[7].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                if (useDisk)
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetDiskIdentifier()));
                    key += hash[3].ToString(StringSupport.StringLookup.GetString(2074));
                    key += hash[11].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                else
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[2].ToString(StringSupport.StringLookup.GetString(2074));
                    key += hash[14].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                if (useDevice)
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(ResolveDeviceId()));
                    key += hash[3].ToString(StringSupport.StringLookup.GetString(2074));
                    key += hash[11].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                else
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[1].ToString(StringSupport.StringLookup.GetString(2074));
                    key += hash[9].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                if (useNetwork)
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetNetworkIdentifier()));
                    key += hash[3].ToString(StringSupport.StringLookup.GetString(2074));
                    // The network group is last, so no separator is appended after it.
                    key += hash[11].ToString(StringSupport.StringLookup.GetString(2074));
                }
                else
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[6].ToString(StringSupport.StringLookup.GetString(2074));
                    key += hash[8].ToString(StringSupport.StringLookup.GetString(2074));
                }
                // The result depends on which flags were set and on the identifiers read now. It
                // is not written back to _ExporterCallback here.
                return key;
            }
        }

        /// <summary>
        /// Returns the fixed string at entry 576 on every call.
        /// </summary>
        internal static string GetKeyTemplate()
        {
            return StringSupport.StringLookup.GetString(576);
        }

        /// <summary>
        /// Returns the fixed string at entry 2260. GetKeyForMode compares this value to choose a
        /// builder.
        /// </summary>
        internal static string GetModeName()
        {
            return StringSupport.StringLookup.GetString(2260);
        }

        internal static string GetKeyForMode(bool useBios, bool useBoard, bool useDisk, bool useDevice, bool useProcessor, bool useNetwork)
        {
            // If the mode name equals entry 2268, the key comes from BuildDerivedKey; otherwise it
            // comes from BuildFingerprint. Both are called with useCache set to true, so a valid
            // cached key is reused when present.
            if (GetModeName() == StringSupport.StringLookup.GetString(2268)) return BuildDerivedKey(useBios, useBoard, useDisk, useDevice, useProcessor, useNetwork, true);
            return BuildFingerprint(useBios, useBoard, useDisk, useDevice, useProcessor, useNetwork, true);
        }

        /// <summary>
        /// Has the same layout and filler byte picks as the Windows path of ComputeMachineKey. It
        /// differs in three ways: it reads iteratorCallback as its cache, it uses
        /// GetVolumeIdentifier for the device group, and on Linux and other non-macOS platforms it
        /// runs this hardware path instead of the platform-file path.
        /// </summary>
        internal static string BuildDerivedKey(bool useBios, bool useBoard, bool useDisk, bool useDevice, bool useProcessor, bool useNetwork, bool useCache)
        {
            // On macOS, the work is handed to ComputeMachineKey, which ignores the flags and
            // returns the key derived from the platform serial.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return ComputeMachineKey(useBios, useBoard, useDisk, useDevice, useProcessor, useNetwork, true);
            }
            lock (exceptionCallback)
            {
                // The length check protects DeriveKeyFromCache from reading past the end of a
                // short cached string.
                if (useCache && iteratorCallback != null && iteratorCallback.Length >= 29) { return DeriveKeyFromCache(iteratorCallback, useBios, useBoard, useDisk, useDevice, useProcessor, useNetwork); }
                string key = "";
                if (useProcessor)
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetProcessorIdentifier()));
                    key = hash[3].ToString(StringSupport.StringLookup.GetString(2074));
                    key = key + hash[11].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                else
                {
                    key = StringSupport.StringLookup.GetString(2082);
                }
                if (useBios)
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetBiosIdentifier()));
                    key += hash[3].ToString(StringSupport.StringLookup.GetString(2074));
                    key = key + hash[11].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                else
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[6].ToString(StringSupport.StringLookup.GetString(2074));
                    key = key + hash[7].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                if (useBoard)
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetBoardIdentifier()));
                    key += hash[3].ToString(StringSupport.StringLookup.GetString(2074));
                    key = key + hash[11].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                else
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[15].ToString(StringSupport.StringLookup.GetString(2074));
                    key = key + hash[7].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                if (useDisk)
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetDiskIdentifier()));
                    key += hash[3].ToString(StringSupport.StringLookup.GetString(2074));
                    key = key + hash[11].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                else
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[2].ToString(StringSupport.StringLookup.GetString(2074));
                    key = key + hash[14].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                if (useDevice)
                {
                    // This group hashes the volume identifier, where ComputeMachineKey hashes
                    // ResolveDeviceId. The two builders therefore disagree in this group whenever
                    // the two identifiers differ.
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetVolumeIdentifier()));
                    key += hash[3].ToString(StringSupport.StringLookup.GetString(2074));
                    key = key + hash[11].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                else
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[1].ToString(StringSupport.StringLookup.GetString(2074));
                    key = key + hash[9].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
                }
                // The network group is last and has no separator after it.
                if (useNetwork)
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetNetworkIdentifier()));
                    key += hash[3].ToString(StringSupport.StringLookup.GetString(2074));
                    key += hash[11].ToString(StringSupport.StringLookup.GetString(2074));
                }
                else
                {
                    byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[6].ToString(StringSupport.StringLookup.GetString(2074));
                    key += hash[8].ToString(StringSupport.StringLookup.GetString(2074));
                }
                return key;
            }
        }

        /// <summary>
        /// Rebuilds a key from an earlier one, and does not take the lock itself. The callers shown
        /// invoke it while holding exceptionCallback. cachedKey must be at least 29 characters long
        /// or Substring throws.
        /// </summary>
        internal static string DeriveKeyFromCache(string cachedKey, bool useBios, bool useBoard, bool useDisk, bool useDevice, bool useProcessor, bool useNetwork)
        {
            // On macOS the cache is ignored and the platform-serial key is returned, the same
            // value ComputeMachineKey would give.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return ComputeMachineKey(useBios, useBoard, useDisk, useDevice, useProcessor, useNetwork, true);
            }
            string key = "";
            // An enabled source copies the four characters at its slot: 0, 5, 10, 15, 20 or 25.
            // The character between slots is not copied; the entry-104 separator is appended in
            // its place.
            if (useProcessor) key = cachedKey.Substring(0, 4) + StringSupport.StringLookup.GetString(104);
            else key = StringSupport.StringLookup.GetString(2082);
            // A disabled source is filled the same way as in the builders, by hashing the key
            // assembled so far in this method and taking the same byte pair. The fillers therefore
            // follow from the copied slices, not from cachedKey.
            if (useBios) key = key + cachedKey.Substring(5, 4) + StringSupport.StringLookup.GetString(104);
            else
            {
                byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                key += hash[6].ToString(StringSupport.StringLookup.GetString(2074));
                key = key + hash[7].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
            }
            if (useBoard) key = key + cachedKey.Substring(10, 4) + StringSupport.StringLookup.GetString(104);
            else
            {
                byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                key += hash[15].ToString(StringSupport.StringLookup.GetString(2074));
                key = key + hash[7].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
            }
            if (useDisk) key = key + cachedKey.Substring(15, 4) + StringSupport.StringLookup.GetString(104);
            else
            {
                byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                key += hash[2].ToString(StringSupport.StringLookup.GetString(2074));
                key = key + hash[14].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
            }
            if (useDevice) key = key + cachedKey.Substring(20, 4) + StringSupport.StringLookup.GetString(104);
            else
            {
                byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                key += hash[1].ToString(StringSupport.StringLookup.GetString(2074));
                key = key + hash[9].ToString(StringSupport.StringLookup.GetString(2074)) + StringSupport.StringLookup.GetString(104);
            }
            // The network slice is last and gets no trailing separator, matching the builders.
            if (useNetwork) key += cachedKey.Substring(25, 4);
            else
            {
                byte[] hash = StringSupport.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(key));
                key += hash[6].ToString(StringSupport.StringLookup.GetString(2074));
                key += hash[8].ToString(StringSupport.StringLookup.GetString(2074));
            }
            // With every flag on, the result is the first 29 characters of cachedKey, except that
            // each separator position holds the entry-104 string.
            return key;
        }
        #endregion
    }

}
