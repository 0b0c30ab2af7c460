/*
 * Builds machine-bound license key strings from six slots in a fixed order: UUID, BIOS, processor
 * or MAC, board, serial or primary key, and disk. Each slot that is switched on hashes a hardware
 * value and appends two of its bytes. Each slot that is switched off hashes the key text built so
 * far and appends two other bytes, so a disabled slot still depends on every slot before it. On
 * macOS all three builders hand off to BuildMacOsLicenseKey. On other platforms the two hardware
 * builders lock on _ProxyWrapper and may rebuild the key from a cached string through
 * BuildKeyFromSource instead of reading hardware again.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing;

internal partial class EvaluationLicenseProvider : LicenseProvider
{
    /// <summary>
    /// Returns the key for the UUID, BIOS, processor, board, fallback-serial and disk slots. When
    /// useCached is set and _AdvisorWrapper holds at least 29 characters, segments are copied from
    /// that cache instead of being computed.
    /// </summary>
    internal static string BuildLicenseKey(bool includeBios, bool includeProcessor, bool includeBoard, bool includeSerial, bool includeUuid, bool includeDisk, bool useCached)
    {
        // The macOS branch runs before the lock and always passes true as the last argument,
        // whatever useCached is.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            return BuildMacOsLicenseKey(includeBios, includeProcessor, includeBoard, includeSerial, includeUuid, includeDisk, true);
        }
        // The lock on _ProxyWrapper serialises the cache check and the hardware reads, so
        // concurrent callers cannot interleave while one of them is building a key.
        lock (_ProxyWrapper)
        {
            // The 29-character minimum matches the largest read in BuildKeyFromSource,
            // Substring(25, 4). A cached string of 28 characters fails this check and falls
            // through to a full hardware build.
            if (useCached && _AdvisorWrapper != null && _AdvisorWrapper.Length >= 29)
            {
                return BuildKeyFromSource(_AdvisorWrapper, includeBios, includeProcessor, includeBoard, includeSerial, includeUuid, includeDisk);
            }
            // The six slots below must stay in this order and keep their byte indexes. Each
            // disabled slot hashes the current text, so reordering or changing an index changes
            // every later segment and the whole key.
            string text = "";
            if (includeUuid)
            {
                // An enabled slot takes bytes 3 and 11 of the hardware hash. Each byte is
                // formatted with table entry 60694 and followed by the separator from entry 58698.
                byte[] array = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(LoadSystemUuid()));
                text = array[3].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array[11].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            else
            {
                // With the UUID slot off, the text starts from the fixed table entry 60702. The
                // hash-derived fillers that follow are then set only by which later slots are on
                // or off.
                text = ResourceStrings.StringTable.GetString(60702);
            }
            if (includeBios)
            {
                byte[] array2 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(LoadBiosInfo()));
                text += array2[3].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array2[11].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            else
            {
                // Filler for a disabled BIOS slot uses bytes 6 and 7 of the hash of the text so
                // far. Each disabled slot reads its own byte pair: 6/7, 15/7, 2/14, 1/9 and 6/8.
                byte[] array3 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += array3[6].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array3[7].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            if (includeProcessor)
            {
                byte[] array4 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(LoadProcessorId()));
                text += array4[3].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array4[11].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            else
            {
                // The largest index read is 15, so the value from ComputeHash must hold at least
                // 16 bytes.
                byte[] array5 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += array5[15].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array5[7].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            if (includeBoard)
            {
                byte[] array6 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(LoadBoardInfo()));
                text += array6[3].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array6[11].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            else
            {
                byte[] array7 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += array7[2].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array7[14].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            // The fifth slot takes its value from LoadFallbackSerial. BuildRegistryLicenseKey uses
            // LoadPrimaryKey in this position instead.
            if (includeSerial)
            {
                byte[] array8 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(LoadFallbackSerial()));
                text += array8[3].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array8[11].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            else
            {
                byte[] array9 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += array9[1].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array9[9].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            if (includeDisk)
            {
                byte[] array10 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(LoadDiskSerial()));
                text += array10[3].ToString(ResourceStrings.StringTable.GetString(60694));
                // The disk slot is last and adds no separator, so a key has six two-byte segments
                // joined by five separators.
                text += array10[11].ToString(ResourceStrings.StringTable.GetString(60694));
            }
            else
            {
                // For a disabled disk slot, the filler hashes the full text of all five earlier
                // segments and their separators.
                byte[] array11 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += array11[6].ToString(ResourceStrings.StringTable.GetString(60694));
                text += array11[8].ToString(ResourceStrings.StringTable.GetString(60694));
            }
            // The result is not written back to _AdvisorWrapper here, so the cache is filled only
            // by whatever sets that field.
            return text;
        }
    }

    /// <summary>
    /// Rebuilds a key from a cached string. It reads four characters at offsets 0, 5, 10, 15, 20
    /// and 25, one group per enabled slot, and skips the single character between groups. The
    /// caller must pass a string of at least 29 characters, because a shorter one makes Substring
    /// throw. This method takes no lock of its own; the two builders in this class call it while
    /// holding the lock on _ProxyWrapper.
    /// </summary>
    internal static string BuildKeyFromSource(string source, bool includeBios, bool includeProcessor, bool includeBoard, bool includeSerial, bool includeUuid, bool includeDisk)
    {
        // The macOS check runs here as well, so a direct call also hands off to
        // BuildMacOsLicenseKey and ignores source.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            return BuildMacOsLicenseKey(includeBios, includeProcessor, includeBoard, includeSerial, includeUuid, includeDisk, true);
        }
        // A disabled slot is filled exactly as in the hardware builders. If each copied group
        // equals the two formatted bytes the fresh path would produce, the finished key matches a
        // fresh build.
        string text = "";
        if (includeUuid)
        {
            // The copied group gets a fresh separator from entry 58698, and the character at
            // offset 4 of the source is skipped.
            text = source.Substring(0, 4) + ResourceStrings.StringTable.GetString(58698);
        }
        else
        {
            // A disabled UUID slot starts from the same fixed entry 60702 as the hardware path.
            text = ResourceStrings.StringTable.GetString(60702);
        }
        if (includeBios)
        {
            // Characters 5 to 8 fill the BIOS slot.
            text = text + source.Substring(5, 4) + ResourceStrings.StringTable.GetString(58698);
        }
        else
        {
            // The filler hashes the text as rebuilt so far, including any copied groups. A wrong
            // cached group therefore also changes every later filler.
            byte[] array = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
            text += array[6].ToString(ResourceStrings.StringTable.GetString(60694));
            text = text + array[7].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
        }
        if (includeProcessor)
        {
            text = text + source.Substring(10, 4) + ResourceStrings.StringTable.GetString(58698);
        }
        else
        {
            byte[] array2 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
            text += array2[15].ToString(ResourceStrings.StringTable.GetString(60694));
            text = text + array2[7].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
        }
        if (includeBoard)
        {
            text = text + source.Substring(15, 4) + ResourceStrings.StringTable.GetString(58698);
        }
        else
        {
            byte[] array3 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
            text += array3[2].ToString(ResourceStrings.StringTable.GetString(60694));
            text = text + array3[14].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
        }
        if (includeSerial)
        {
            text = text + source.Substring(20, 4) + ResourceStrings.StringTable.GetString(58698);
        }
        else
        {
            byte[] array4 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
            text += array4[1].ToString(ResourceStrings.StringTable.GetString(60694));
            text = text + array4[9].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
        }
        if (includeDisk)
        {
            // Characters 25 to 28 are the last group read. This read is why both callers require a
            // length of at least 29.
            text += source.Substring(25, 4);
        }
        else
        {
            // Uses bytes 6 and 8 with no trailing separator, the same as the disk filler in the
            // hardware builders.
            byte[] array5 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
            text += array5[6].ToString(ResourceStrings.StringTable.GetString(60694));
            text += array5[8].ToString(ResourceStrings.StringTable.GetString(60694));
        }
        return text;
    }

    /// <summary>
    /// Has the same slot layout and byte indexes as BuildLicenseKey. The second slot hashes
    /// LoadMacAddress, the fifth hashes LoadPrimaryKey, and the cache is read from
    /// m_RegistryWrapper.
    /// </summary>
    internal static string BuildRegistryLicenseKey(bool includeBios, bool includeMac, bool includeBoard, bool includePrimary, bool includeUuid, bool includeDisk, bool useCached)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            // The MAC and primary-key flags are passed in the processor and serial positions of
            // BuildMacOsLicenseKey.
            return BuildMacOsLicenseKey(includeBios, includeMac, includeBoard, includePrimary, includeUuid, includeDisk, true);
        }
        // This builder locks on the same _ProxyWrapper object as BuildLicenseKey, so the two key
        // builders never run at the same time.
        lock (_ProxyWrapper)
        {
            // A cached m_RegistryWrapper goes through the same BuildKeyFromSource as the other
            // cache. The groups at offsets 10 and 20 then stand for the MAC and primary-key slots.
            if (useCached && m_RegistryWrapper != null && m_RegistryWrapper.Length >= 29)
            {
                return BuildKeyFromSource(m_RegistryWrapper, includeBios, includeMac, includeBoard, includePrimary, includeUuid, includeDisk);
            }
            string text = "";
            if (includeUuid)
            {
                byte[] array = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(LoadSystemUuid()));
                text = array[3].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array[11].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            else
            {
                text = ResourceStrings.StringTable.GetString(60702);
            }
            if (includeBios)
            {
                byte[] array2 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(LoadBiosInfo()));
                text += array2[3].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array2[11].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            else
            {
                byte[] array3 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += array3[6].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array3[7].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            // The MAC slot sits where the processor slot sits in BuildLicenseKey. Its disabled
            // filler uses the same bytes, 15 and 7.
            if (includeMac)
            {
                // As with the other enabled slots, only bytes 3 and 11 of the hash of
                // LoadMacAddress reach the key.
                byte[] array4 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(LoadMacAddress()));
                text += array4[3].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array4[11].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            else
            {
                byte[] array5 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += array5[15].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array5[7].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            if (includeBoard)
            {
                byte[] array6 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(LoadBoardInfo()));
                text += array6[3].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array6[11].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            else
            {
                byte[] array7 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += array7[2].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array7[14].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            // The primary-key slot replaces the fallback serial. When disabled, it falls back to
            // bytes 1 and 9 of the hash of the current text.
            if (includePrimary)
            {
                byte[] array8 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(LoadPrimaryKey()));
                text += array8[3].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array8[11].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            else
            {
                byte[] array9 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += array9[1].ToString(ResourceStrings.StringTable.GetString(60694));
                text = text + array9[9].ToString(ResourceStrings.StringTable.GetString(60694)) + ResourceStrings.StringTable.GetString(58698);
            }
            // The disk slot is identical to the one in BuildLicenseKey and likewise adds no
            // separator after its two bytes.
            if (includeDisk)
            {
                byte[] array10 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(LoadDiskSerial()));
                text += array10[3].ToString(ResourceStrings.StringTable.GetString(60694));
                text += array10[11].ToString(ResourceStrings.StringTable.GetString(60694));
            }
            else
            {
                byte[] array11 = ResourceStrings.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += array11[6].ToString(ResourceStrings.StringTable.GetString(60694));
                text += array11[8].ToString(ResourceStrings.StringTable.GetString(60694));
            }
            // As in BuildLicenseKey, the result is not stored back into m_RegistryWrapper.
            return text;
        }
    }
}
