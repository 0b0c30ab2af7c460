/*
 * Builds a machine-specific key string from six segments in a fixed order: CPU, serial, a third
 * reading, baseboard, a fifth reading, memory. Each segment is two bytes of a hash.
 * BuildRepositoryKey and BuildModelKey share this layout and differ only in the third and fifth
 * readings, and either may instead rebuild the key from a cached string through BuildKeyFromCache.
 * A reading that is left out is replaced by bytes of a hash of the text built so far, so each
 * filler segment depends on every segment before it. BuildKeyFromCache repeats those filler rules
 * with the same byte indices, which is what lets a cached key and a freshly built key agree.
 */
using Licensing;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.ComponentModel;
namespace Licensing
{
    internal partial class HardwareLicenseProvider: LicenseProvider
    {
        /// <summary>
        /// The flags choose which hardware readings feed the key; segment order is fixed by the
        /// code below, not by parameter order, so CPU lands first even though includeCpu is the
        /// fifth argument.
        /// </summary>
        internal static string BuildRepositoryKey(
            bool includeSerial,
            bool includeUuid,
            bool includeBaseboard,
            bool includeFallbackSerial,
            bool includeCpu,
            bool includeMemory,
            bool useCache)
        {
            // On macOS the whole job goes to BuildMacKey with the cache flag forced to true, and
            // neither the lock nor m_RepositoryRepository is touched.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return BuildMacKey(includeSerial, includeUuid, includeBaseboard, includeFallbackSerial, includeCpu, includeMemory, true);
            }

            // The lock is held across both the cache check and the full rebuild, so concurrent
            // callers run one at a time against the shared cache field and the Load methods.
            lock (objectPool)
            {
                // Twenty-nine characters is the minimum BuildKeyFromCache can slice: its last
                // four-character piece starts at index 25 and ends at index 28.
                if(useCache && m_RepositoryRepository != null && m_RepositoryRepository.Length >= 29)
                {
                    // Arguments are reordered here so that BuildKeyFromCache's includeSegment1
                    // receives includeCpu, matching the CPU segment at the front of the key.
                    return BuildKeyFromCache(m_RepositoryRepository, includeSerial, includeUuid, includeBaseboard, includeFallbackSerial, includeCpu, includeMemory);
                }
                string text = "";
                if (includeCpu)
                {
                    // Assignment rather than append, because the CPU segment is the first text of
                    // the key.
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(LoadCpuInfo()));
                    text = data[3].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[11].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                else
                {
                    // Without the CPU reading the key starts from a fixed table text, which the
                    // next filler segment then hashes if the serial is also left out.
                    text = TextLookup.TextTable.GetText(2264);
                }
                if (includeSerial)
                {
                    // Every included reading uses bytes 3 and 11 of the hash of its UTF-16 bytes,
                    // so two machines differ in a segment only if those two bytes differ.
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(LoadSerialNumber()));
                    text += data[3].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[11].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                else
                {
                    // Filler example: with serial left out, the text so far (CPU segment and
                    // separator, or the fixed start text) is hashed and bytes 6 and 7 are
                    // appended. Each filler slot has its own byte pair: 6/7, 15/7, 2/14, 1/9, 6/8.
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += data[6].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[7].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                if (includeUuid)
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(LoadSystemUuid()));
                    text += data[3].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[11].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                else
                {
                    // Index 15 is read here, so the hash must yield at least 16 bytes.
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += data[15].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[7].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                if (includeBaseboard)
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(LoadBaseboardInfo()));
                    text += data[3].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[11].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                else
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += data[2].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[14].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                if (includeFallbackSerial)
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(LoadFallbackSerial()));
                    text += data[3].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[11].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                else
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += data[1].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[9].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                // The memory segment closes the key, so neither of its branches appends the
                // separator text.
                if (includeMemory)
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(LoadMemoryInfo()));
                    text += data[3].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[11].ToString(TextLookup.TextTable.GetText(2256));
                }
                else
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += data[6].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[8].ToString(TextLookup.TextTable.GetText(2256));
                }
                // The built key is returned but not written to m_RepositoryRepository here.
                return text;
            }
        }

        /// <summary>
        /// Parameter numbers follow segment positions in the key, not hardware names: segment 1
        /// (CPU) is at index 0, and segments 2 to 6 start at indices 5, 10, 15, 20 and 25. Each
        /// piece is four characters, and this assumes one separator character between pieces.
        /// </summary>
        internal static string BuildKeyFromCache(string cachedKey,
            bool includeSegment2,
            bool includeSegment3,
            bool includeSegment4,
            bool includeSegment5,
            bool includeSegment1,
            bool includeSegment6)
        {
            // On macOS cachedKey is ignored and a Mac key is built instead.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return BuildMacKey(includeSegment2, includeSegment3, includeSegment4, includeSegment5, includeSegment1, includeSegment6, true);
            }

            // Any Substring below throws ArgumentOutOfRangeException if cachedKey is shorter than
            // the piece it reads, and a null cachedKey fails at the first included piece.
            string text = "";
            if (includeSegment1)
            {
                // The cached piece is copied as text, not rehashed; a fresh build gives the same
                // text only if the cached string was formatted the same way.
                text += cachedKey.Substring(0, 4) + TextLookup.TextTable.GetText(260);
            }
            else
            {
                // Same fixed start text as the build methods, so a key with CPU left out begins
                // identically on both paths.
                text = TextLookup.TextTable.GetText(2264);
            }
            if (includeSegment2)
            {
                text += cachedKey.Substring(5, 4) + TextLookup.TextTable.GetText(260);
            }
            else
            {
                // Fillers here must use exactly the same byte indices as BuildRepositoryKey and
                // BuildModelKey. For example, with CPU included and serial left out, both paths
                // hash the same CPU piece plus separator and take bytes 6 and 7, so changing an
                // index in only one place makes cached and fresh keys disagree.
                var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += data[6].ToString(TextLookup.TextTable.GetText(2256));
                text += data[7].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
            }
            if (includeSegment3)
            {
                text += cachedKey.Substring(10, 4) + TextLookup.TextTable.GetText(260);
            }
            else
            {
                var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += data[15].ToString(TextLookup.TextTable.GetText(2256));
                text += data[7].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
            }
            if (includeSegment4)
            {
                text += cachedKey.Substring(15, 4) + TextLookup.TextTable.GetText(260);
            }
            else
            {
                var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += data[2].ToString(TextLookup.TextTable.GetText(2256));
                text += data[14].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
            }
            if (includeSegment5)
            {
                text += cachedKey.Substring(20, 4) + TextLookup.TextTable.GetText(260);
            }
            else
            {
                var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += data[1].ToString(TextLookup.TextTable.GetText(2256));
                text += data[9].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
            }
            if (includeSegment6)
            {
                // The final piece is copied without a trailing separator, mirroring the last
                // memory segment of the build methods.
                text += cachedKey.Substring(25, 4);
            }
            else
            {
                var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += data[6].ToString(TextLookup.TextTable.GetText(2256));
                text += data[8].ToString(TextLookup.TextTable.GetText(2256));
            }
            return text;
        }

        /// <summary>
        /// Same six-slot layout as BuildRepositoryKey, but the third slot hashes GetMacAddress2 and
        /// the fifth hashes LoadAdapterIdentifiers, and m_ModelRepository serves as the cache.
        /// </summary>
        internal static string BuildModelKey(bool includeSerial,
            bool includeMacAddress,
            bool includeBaseboard,
            bool includeAdapterIds,
            bool includeCpu,
            bool includeMemory,
            bool useCache)
        {
            // As with the repository key, macOS bypasses the lock and the cache field and always
            // passes true for the cache flag.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return BuildMacKey(includeSerial, includeMacAddress, includeBaseboard, includeAdapterIds, includeCpu, includeMemory, true);
            }
            lock (objectPool)
            {
                // m_ModelRepository is checked separately from m_RepositoryRepository, so a cached
                // repository key never stands in for a model key.
                if (useCache && m_ModelRepository != null && m_ModelRepository.Length >=29)
                {
                    return BuildKeyFromCache(m_ModelRepository, includeSerial, includeMacAddress, includeBaseboard, includeAdapterIds, includeCpu, includeMemory);
                }
                string text = "";
                if (includeCpu)
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(LoadCpuInfo()));
                    text = data[3].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[11].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                else
                {
                    text = TextLookup.TextTable.GetText(2264);
                }
                if (includeSerial)
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(LoadSerialNumber()));
                    text += data[3].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[11].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                else
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += data[6].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[7].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                if (includeMacAddress)
                {
                    // This slot uses the same bytes 3 and 11 as every other included reading; only
                    // the input string differs from BuildRepositoryKey.
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(GetMacAddress2()));
                    text += data[3].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[11].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                else
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += data[15].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[7].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                if (includeBaseboard)
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(LoadBaseboardInfo()));
                    text += data[3].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[11].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                else
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += data[2].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[14].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                if (includeAdapterIds)
                {
                    // The adapter identifier string, whatever its length, is reduced to two hash
                    // bytes, so any change that leaves those bytes unchanged goes unnoticed in the
                    // key.
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(LoadAdapterIdentifiers()));
                    text += data[3].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[11].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                else
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += data[1].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[9].ToString(TextLookup.TextTable.GetText(2256)) + TextLookup.TextTable.GetText(260);
                }
                if (includeMemory)
                {
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(LoadMemoryInfo()));
                    text += data[3].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[11].ToString(TextLookup.TextTable.GetText(2256));
                }
                else
                {
                    // The memory filler hashes the text of all five earlier segments, so toggling
                    // any earlier flag also changes this last segment.
                    var data = TextLookup.TextTable.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += data[6].ToString(TextLookup.TextTable.GetText(2256));
                    text += data[8].ToString(TextLookup.TextTable.GetText(2256));
                }
                // As in BuildRepositoryKey, the result is not stored back into m_ModelRepository
                // by this method.
                return text;
            }
        }
    }
}
