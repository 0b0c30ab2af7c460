/*
 * Builds a key of six slots joined by a separator by hashing machine-specific text and keeping two
 * formatted hash bytes per slot. On non-Windows platforms, ComposeMachineKey hashes one identifier
 * text with a series of suffixes. It stores the key and several derived strings in static fields.
 * On Windows, ComposeMachineKey and ComposeSecondaryKey hash, slot by slot, the value each enabled
 * Load method returns, under a lock on helperIdentifier. ComposeKeyFromSource rebuilds the same
 * layout by slicing a stored string instead of hashing. Both compose methods hand off to it when
 * their cache field holds at least 29 characters.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.ComponentModel;

namespace Licensing
{
    partial class MachineLicenseProvider : LicenseProvider
    {
//============================
        internal static String ComposeMachineKey(bool useSerial, bool useUuid, bool useProcessor, bool useAdapter, bool useBoard, bool useBios, bool useCache)
        {
            // When classIdentifier is set, the key stored by the non-Windows branch comes back at
            // once, whatever flags are passed. On Windows this method never sets that flag.
            if (classIdentifier) { return m_SerializerIdentifier; }
            // Despite its name, filePath ends up holding identifier text, either the macOS
            // platform serial or a file's contents, never a path. It stays empty on Windows.
            string filePath = "";
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                filePath = MacIdentifierSource.GetPlatformSerial();
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // On Linux the first resource names a file whose text is the identifier; if that
                // yields nothing, a second file is tried. File.Exists only guards the read, so a
                // read that fails after the check throws out of this method.
                string MachineId = LicenseHelpers.StringResources.GetString(2154);
                if (File.Exists(MachineId))
                    filePath = File.ReadAllText(MachineId);
                // Length 0 covers both a missing first file and one that exists but is empty.
                if (filePath.Length == 0)
                {
                    MachineId = LicenseHelpers.StringResources.GetString(2206);
                    if (File.Exists(MachineId))
                        filePath = File.ReadAllText(MachineId);
                }
                // Last Linux fallback: a fixed resource string replaces the machine text, so every
                // machine reaching this line gets the same key.
                if (filePath.Length == 0)
                    filePath = LicenseHelpers.StringResources.GetString(2240);
            }
            else if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Platforms that are neither macOS, Linux nor Windows try a single file and fall
                // back to the same fixed string as Linux.
                string MachineIdPath = LicenseHelpers.StringResources.GetString(2262);
                if (File.Exists(MachineIdPath))
                    filePath = File.ReadAllText(MachineIdPath);
                if (filePath.Length == 0)
                    filePath = LicenseHelpers.StringResources.GetString(2240);
            }
            // This branch ignores every flag, including useCache: all six slots derive from the
            // one identifier text. Slot 1 hashes the text itself and keeps bytes 3 and 11. Slots 2
            // to 6 each hash the text plus a different resource suffix and keep bytes 6 and 8.
            // ComputeHash must therefore return at least 12 bytes here, and the Windows branch
            // reads index 15, so at least 16 bytes there.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) == false)
            {
                // Each slot formats its two bytes with the shared format resource 2132 and appends
                // separator resource 136.
                string segment1 = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(filePath))[3].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(filePath))[11].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136);
                string segment2 = segment1 + LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(filePath + LicenseHelpers.StringResources.GetString(2288)))[6].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(filePath + LicenseHelpers.StringResources.GetString(2288)))[8].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136);
                string segment3 = segment2 + LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(filePath + LicenseHelpers.StringResources.GetString(2294)))[6].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(filePath + LicenseHelpers.StringResources.GetString(2294)))[8].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136);
                string segment4 = segment3 + LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(filePath + LicenseHelpers.StringResources.GetString(2300)))[6].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(filePath + LicenseHelpers.StringResources.GetString(2300)))[8].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136);
                string segment5 = segment4 + LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(filePath + LicenseHelpers.StringResources.GetString(2306)))[6].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(filePath + LicenseHelpers.StringResources.GetString(2306)))[8].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136);
                // The final slot adds no trailing separator, matching the Windows layout, where
                // the bios slot ends the key.
                string machineKey = segment5 + LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(filePath + LicenseHelpers.StringResources.GetString(2312)))[6].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(filePath + LicenseHelpers.StringResources.GetString(2312)))[8].ToString(LicenseHelpers.StringResources.GetString(2132));
                // Results are published to static fields without the lock, each string field
                // paired with a boolean set to true. classIdentifier is assigned last, after all
                // the other fields.
                m_SerializerIdentifier = machineKey;
                m_StructIdentifier = true;
                m_ValueIdentifier = filePath + LicenseHelpers.StringResources.GetString(2288);
                m_AccountIdentifier = true;
                _ContainerIdentifier = filePath + LicenseHelpers.StringResources.GetString(2312);
                statusIdentifier = true;
                parserIdentifier = filePath + LicenseHelpers.StringResources.GetString(2294);
                _PrinterIdentifier = true;
                // creatorIdentifier, parserIdentifier, _ProxyIdentifier and m_SchemaIdentifier all
                // receive the text plus the same suffix used for slot 3.
                creatorIdentifier = filePath + LicenseHelpers.StringResources.GetString(2294);
                _AdvisorIdentifier = true;
                _ProxyIdentifier = filePath + LicenseHelpers.StringResources.GetString(2294);
                _MappingIdentifier = true;
                m_SchemaIdentifier = filePath + LicenseHelpers.StringResources.GetString(2294);
                _DefinitionIdentifier = true;
                infoIdentifier = filePath + LicenseHelpers.StringResources.GetString(2300);
                mockIdentifier = true;
                // _CodeIdentifier shares the string held by infoIdentifier, which is the text plus
                // slot 4's suffix.
                _CodeIdentifier = infoIdentifier;
                testIdentifier = true;
                m_CustomerIdentifier = filePath + LicenseHelpers.StringResources.GetString(2306);
                classIdentifier = true;
                return m_SerializerIdentifier;
            }
            // On Windows, the lock on helperIdentifier serializes this build and the read of
            // m_ListenerIdentifier. ComposeSecondaryKey takes the same lock, so the two Windows
            // paths do not run at once.
            lock (helperIdentifier)
            {
                // A stored source of at least 29 characters is sliced instead of querying the
                // machine again. 29 is where the last 4-character slice, read at offset 25, ends.
                if (useCache && m_ListenerIdentifier != null && m_ListenerIdentifier.Length >= 29) { return ComposeKeyFromSource(m_ListenerIdentifier, useSerial, useUuid, useProcessor, useAdapter, useBoard, useBios); }
                string LicenseKey = "";
                // Each slot either hashes the value a Load method returns and keeps bytes 3 and
                // 11, or, with its flag off, hashes the key built so far and keeps a slot-specific
                // byte pair. With board off, resource 2140 stands in for the first segment and its
                // separator.
                if (useBoard) { byte[] boardHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LoadBoardInfo())); LicenseKey = boardHash[3].ToString(LicenseHelpers.StringResources.GetString(2132)) + boardHash[11].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); } else { LicenseKey = LicenseHelpers.StringResources.GetString(2140); }
                // Filler for a disabled slot depends only on the earlier slots, so turning a flag
                // off yields a stable segment that no longer follows that machine value. For
                // example, with only useSerial off, slot 2 is bytes 6 and 7 of the hash of the
                // board segment, separator included.
                if (useSerial) { byte[] serialHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LoadSerialNumber())); LicenseKey = LicenseKey + serialHash[3].ToString(LicenseHelpers.StringResources.GetString(2132)) + serialHash[11].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[6].ToString(LicenseHelpers.StringResources.GetString(2132)) + keyHash[7].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                if (useUuid) { byte[] uuidHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LoadUuid())); LicenseKey = LicenseKey + uuidHash[3].ToString(LicenseHelpers.StringResources.GetString(2132)) + uuidHash[11].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[15].ToString(LicenseHelpers.StringResources.GetString(2132)) + keyHash[7].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                if (useProcessor) { byte[] processorHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LoadProcessorId())); LicenseKey = LicenseKey + processorHash[3].ToString(LicenseHelpers.StringResources.GetString(2132)) + processorHash[11].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[2].ToString(LicenseHelpers.StringResources.GetString(2132)) + keyHash[14].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                if (useAdapter) { byte[] adapterHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(GetAdapterName())); LicenseKey = LicenseKey + adapterHash[3].ToString(LicenseHelpers.StringResources.GetString(2132)) + adapterHash[11].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[1].ToString(LicenseHelpers.StringResources.GetString(2132)) + keyHash[9].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                // The bios slot closes the key, so no separator follows it. When disabled, it
                // takes bytes 6 and 8 of the hash of everything before it.
                if (useBios) { byte[] biosHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LoadBiosInfo())); LicenseKey = LicenseKey + biosHash[3].ToString(LicenseHelpers.StringResources.GetString(2132)); LicenseKey = LicenseKey + biosHash[11].ToString(LicenseHelpers.StringResources.GetString(2132)); }
                else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[6].ToString(LicenseHelpers.StringResources.GetString(2132)); LicenseKey = LicenseKey + keyHash[8].ToString(LicenseHelpers.StringResources.GetString(2132)); }
                // m_ListenerIdentifier is only read here, never written, so this path recomputes
                // on each call unless that field is filled.
                return LicenseKey;
            }
        }

//============================
        internal static String GetProviderName()
        {
            // Returns a fixed resource string; no machine data is involved.
            return LicenseHelpers.StringResources.GetString(608);
        }

//============================
        internal static String GetPlatformTag()
        {
            // The tag is a fixed resource, so ResolveLicenseKey takes the same branch on every
            // call.
            return LicenseHelpers.StringResources.GetString(2318);
        }

//============================
        internal static string ResolveLicenseKey(bool useSerial, bool useUuid, bool useProcessor, bool useAdapter, bool useBoard, bool useBios)
        {
            // When the tag equals resource 2326, the OS-serial variant is built with the cache
            // allowed. Otherwise the same flags go to BuildLicenseKey, also with the cache
            // allowed.
            if (GetPlatformTag() == LicenseHelpers.StringResources.GetString(2326)) { return ComposeSecondaryKey(useSerial, useUuid, useProcessor, useAdapter, useBoard, useBios, true); }
            return BuildLicenseKey(useSerial, useUuid, useProcessor, useAdapter, useBoard, useBios, true);
        }

//============================
        internal static string ComposeSecondaryKey(bool useSerial, bool useUuid, bool useProcessor, bool useOsSerial, bool useBoard, bool useBios, bool useCache)
        {
            // On macOS the primary builder handles the request. useOsSerial lands in its adapter
            // parameter, which the macOS path ignores along with every other flag.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) { return ComposeMachineKey(useSerial, useUuid, useProcessor, useOsSerial, useBoard, useBios, true); }
            lock (helperIdentifier)
            {
                // Same cache rule as ComposeMachineKey, but it reads importerIdentifier, under the
                // same helperIdentifier lock.
                if (useCache && importerIdentifier != null && importerIdentifier.Length >= 29) { return ComposeKeyFromSource(importerIdentifier, useSerial, useUuid, useProcessor, useOsSerial, useBoard, useBios); }
                string LicenseKey = "";
                if (useBoard) { byte[] boardHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LoadBoardInfo())); LicenseKey = boardHash[3].ToString(LicenseHelpers.StringResources.GetString(2132)) + boardHash[11].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); } else { LicenseKey = LicenseHelpers.StringResources.GetString(2140); }
                if (useSerial) { byte[] serialHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LoadSerialNumber())); LicenseKey = LicenseKey + serialHash[3].ToString(LicenseHelpers.StringResources.GetString(2132)) + serialHash[11].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[6].ToString(LicenseHelpers.StringResources.GetString(2132)) + keyHash[7].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                if (useUuid) { byte[] uuidHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LoadUuid())); LicenseKey = LicenseKey + uuidHash[3].ToString(LicenseHelpers.StringResources.GetString(2132)) + uuidHash[11].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[15].ToString(LicenseHelpers.StringResources.GetString(2132)) + keyHash[7].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                if (useProcessor) { byte[] processorHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LoadProcessorId())); LicenseKey = LicenseKey + processorHash[3].ToString(LicenseHelpers.StringResources.GetString(2132)) + processorHash[11].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[2].ToString(LicenseHelpers.StringResources.GetString(2132)) + keyHash[14].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                // In the slot sequence, this is the one difference from ComposeMachineKey's
                // Windows branch. Slot 5 hashes LoadOsSerial() instead of GetAdapterName(), and
                // the disabled filler, bytes 1 and 9, is unchanged.
                if (useOsSerial) { byte[] osSerialHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LoadOsSerial())); LicenseKey = LicenseKey + osSerialHash[3].ToString(LicenseHelpers.StringResources.GetString(2132)) + osSerialHash[11].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[1].ToString(LicenseHelpers.StringResources.GetString(2132)) + keyHash[9].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
                if (useBios) { byte[] biosHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LoadBiosInfo())); LicenseKey = LicenseKey + biosHash[3].ToString(LicenseHelpers.StringResources.GetString(2132)); LicenseKey = LicenseKey + biosHash[11].ToString(LicenseHelpers.StringResources.GetString(2132)); }
                else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[6].ToString(LicenseHelpers.StringResources.GetString(2132)); LicenseKey = LicenseKey + keyHash[8].ToString(LicenseHelpers.StringResources.GetString(2132)); }
                return LicenseKey;
            }
        }

//============================
        internal static String ComposeKeyFromSource(String source, bool useSerial, bool useUuid, bool useProcessor, bool useAdapter, bool useBoard, bool useBios)
        {
            // On macOS, source is ignored and the key is recomputed from the identifier text. That
            // returns the stored key at once when classIdentifier is set.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) { return ComposeMachineKey(useSerial, useUuid, useProcessor, useAdapter, useBoard, useBios, true); }
            string LicenseKey = "";
            // source must follow the six-slot layout: 4 characters per slot at offsets 0, 5, 10,
            // 15, 20 and 25. The characters at 4, 9, 14, 19 and 24 are skipped, and separator
            // resource 136 is appended fresh. For example, board takes characters 0 to 3 and
            // serial 5 to 8. A string shorter than needed makes Substring throw; the callers above
            // check for 29 characters first.
            if (useBoard) { LicenseKey = source.Substring(0, 4) + LicenseHelpers.StringResources.GetString(136); } else { LicenseKey = LicenseHelpers.StringResources.GetString(2140); }
            // Disabled slots are refilled from the hash of the key rebuilt so far, with the same
            // byte pairs as the compose methods. So if source's slices equal the freshly hashed
            // segments, both paths produce the same key.
            if (useSerial) { LicenseKey = LicenseKey + source.Substring(5, 4) + LicenseHelpers.StringResources.GetString(136); }
            else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[6].ToString(LicenseHelpers.StringResources.GetString(2132)) + keyHash[7].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
            if (useUuid) { LicenseKey = LicenseKey + source.Substring(10, 4) + LicenseHelpers.StringResources.GetString(136); }
            else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[15].ToString(LicenseHelpers.StringResources.GetString(2132)) + keyHash[7].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
            if (useProcessor) { LicenseKey = LicenseKey + source.Substring(15, 4) + LicenseHelpers.StringResources.GetString(136); }
            else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[2].ToString(LicenseHelpers.StringResources.GetString(2132)) + keyHash[14].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
            if (useAdapter) { LicenseKey = LicenseKey + source.Substring(20, 4) + LicenseHelpers.StringResources.GetString(136); }  else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey = LicenseKey + keyHash[1].ToString(LicenseHelpers.StringResources.GetString(2132)) + keyHash[9].ToString(LicenseHelpers.StringResources.GetString(2132)) + LicenseHelpers.StringResources.GetString(136); }
            // The last slice covers offsets 25 to 28, and no separator follows it, so an
            // all-enabled key is the source's first 29 characters with separators re-inserted.
            if (useBios) { LicenseKey += source.Substring(25, 4); } else { byte[] keyHash = LicenseHelpers.StringResources.ComputeHash(Encoding.Unicode.GetBytes(LicenseKey)); LicenseKey += keyHash[6].ToString(LicenseHelpers.StringResources.GetString(2132)); LicenseKey += keyHash[8].ToString(LicenseHelpers.StringResources.GetString(2132)); }
            return LicenseKey;
        }
    }
}
