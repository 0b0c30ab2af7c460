/*
 * Builds six-segment keys from hashes of component identifiers, in a client variant and a server
 * variant, and can rebuild such a key from a cached string. Each segment is either two bytes from
 * the hash of one identifier, or, when that segment is excluded, two bytes from the hash of the
 * key text built so far. An excluded segment therefore depends on every segment before it.
 * BuildClientKey and BuildServerKey hold a lock on factoryAlgo, and when asked to use the cache
 * and their cached string is long enough, they hand off to BuildKeyFromMap. On macOS all three
 * methods delegate to BuildPlatformKey instead.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;


namespace Licensing
{
    internal partial class CipherLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Parameters list segment 2 to 5 first, then 1, then 6, but segments are always appended
        /// in order 1 to 6, so callers must match flags by name, not by position. Each included
        /// segment hashes a different component identifier and keeps bytes 3 and 11. Each excluded
        /// segment hashes the accumulated text and keeps a fixed byte pair that differs per
        /// segment.
        /// </summary>
        internal static string BuildClientKey(bool includeSegment2, bool includeSegment3, bool includeSegment4, bool includeSegment5, bool includeSegment1, bool includeSegment6, bool useCache)
        {
            // On macOS the useCache argument is ignored and true is passed on, so neither the
            // cache nor the lock below is used.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return BuildPlatformKey(includeSegment2, includeSegment3, includeSegment4, includeSegment5, includeSegment1, includeSegment6, true);
            }

            // The lock serialises reading m_MapAlgo and building a key, so concurrent callers see
            // one consistent cached string.
            lock (factoryAlgo)
            {
                // Twenty-nine is six 4-character fields plus five one-character gaps (6×4 + 5),
                // which is exactly the layout BuildKeyFromMap reads with Substring. A shorter or
                // null cache falls through to full recomputation.
                if (useCache && m_MapAlgo != null && m_MapAlgo.Length >= 29)
                {
                    return BuildKeyFromMap(m_MapAlgo, includeSegment2, includeSegment3, includeSegment4, includeSegment5, includeSegment1, includeSegment6);
                }

                var result = "";

                // When segment 1 is excluded, no hash is taken here; result starts from a fixed
                // decrypted string, and later excluded segments hash that string.
                if (includeSegment1)
                {
                    // Identifiers are hashed as UTF-16 little-endian bytes (Encoding.Unicode), so
                    // changing the encoding changes every key. Index 11 is read, so the hash must
                    // be at least 12 bytes long.
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(GetFirstComponentId()));

                    // Each kept byte is formatted with the same decrypted format string, and a
                    // decrypted separator follows each of segments 1 to 5.
                    result = salt[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }
                else
                {
                    // Assignment, not append, so the key always begins with this fixed text when
                    // segment 1 is excluded.
                    result = Encryption.ProtectionHelper.DecryptResourceString(2082);
                }

                if (includeSegment2)
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(GetSecondComponentId()));

                    result += salt[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }
                else
                {
                    // The hash input is the whole key built so far, so a change in segment 1, or
                    // in whether it was included, changes this fallback segment as well.
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));

                    result += salt[6].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[7].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }

                // Segment 3 in the client key uses GetThirdComponentId; BuildServerKey uses a
                // different identifier here.
                if (includeSegment3)
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(GetThirdComponentId()));

                    result += salt[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }
                else
                {
                    // Byte index 15 is read here, so the hash must be at least 16 bytes long,
                    // otherwise indexing throws IndexOutOfRangeException.
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));

                    result += salt[15].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[7].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }

                if (includeSegment4)
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(GetFourthComponentId()));
                    result += salt[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);

                }
                else
                {
                    // The fallback for segment 4 keeps bytes 2 and 14 of the hash of the text so
                    // far.
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));
                    result += salt[2].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[14].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }

                // In the client key, segment 5 comes from GetFifthComponentId; the server key uses
                // ComputeMachineId instead.
                if (includeSegment5)
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(GetFifthComponentId()));
                    result += salt[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }
                else
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));
                    result += salt[1].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[9].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }

                // Segment 6 is the last one, so no separator is appended after it, unlike segments
                // 1 to 5.
                if (includeSegment6)
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(GetSixthComponentId()));
                    result += salt[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                }
                else
                {
                    // The fallback for segment 6 keeps bytes 6 and 8 of the hash of everything
                    // built so far, including the fifth separator.
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));
                    result += salt[6].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[8].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                }


                // The result is returned while the lock is still held; it is not written back to
                // m_MapAlgo here.
                return result;
            }
        }
        /// <summary>
        /// Rebuilds a key from a cached string laid out as 4-character fields at offsets 0, 5, 10,
        /// 15, 20 and 25. Included segments are copied from the cache, and excluded ones are
        /// recomputed from the text so far with the same byte pairs as the builders use. It takes
        /// no lock, and map must be non-null and long enough for every included offset. For
        /// example, including segment 6 needs Substring(25, 4) and therefore at least 29
        /// characters, or Substring throws ArgumentOutOfRangeException.
        /// </summary>
        internal static string BuildKeyFromMap(string map, bool includeSegment2, bool includeSegment3, bool includeSegment4, bool includeSegment5, bool includeSegment1, bool includeSegment6)
        {
            // This check also makes macOS callers that reach this method directly bypass the map.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return BuildPlatformKey(includeSegment2, includeSegment3, includeSegment4, includeSegment5, includeSegment1, includeSegment6, true);
            }

            var result = "";

            if (includeSegment1)
            {
                // The cached field replaces the two formatted hash bytes, so it must hold exactly
                // the text those bytes would format to; otherwise later fallback hashes differ
                // from a freshly built key.
                result = map.Substring(0, 4) + Encryption.ProtectionHelper.DecryptResourceString(104);
            }
            else
            {

                // This is the same fixed prefix the builders use, which keeps fallback hashes
                // consistent between cached and fresh keys.
                result = Encryption.ProtectionHelper.DecryptResourceString(2082);
            }

            if (includeSegment2)
            {
                result += map.Substring(5, 4) + Encryption.ProtectionHelper.DecryptResourceString(104);
            }
            else
            {
                // The fallback hashes the partially rebuilt key; it matches a fresh build only if
                // the copied fields above equal what the builder would have produced.
                byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));

                result += salt[6].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                result += salt[7].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
            }

            if (includeSegment3)
            {
                // The offset steps by 5 per field: 4 characters plus the one-character gap skipped
                // in the cached string.
                result += map.Substring(10, 4) + Encryption.ProtectionHelper.DecryptResourceString(104);
            }
            else
            {
                byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));

                result += salt[15].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                result += salt[7].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
            }

            if (includeSegment4)
            {
                result += map.Substring(15, 4) + Encryption.ProtectionHelper.DecryptResourceString(104);
            }
            else
            {
                byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));

                result += salt[2].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                result += salt[14].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
            }

            if (includeSegment5)
            {
                result += map.Substring(20, 4) + Encryption.ProtectionHelper.DecryptResourceString(104);
            }
            else
            {
                byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));

                result += salt[1].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                result += salt[9].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
            }

            if (includeSegment6)
            {
                // The last field is taken from offset 25 with no separator, ending the key as the
                // builders do.
                result += map.Substring(25, 4);
            }
            else
            {
                // The byte pair (6, 8) matches the builders' segment 6 fallback, so a key rebuilt
                // from the map keeps the same tail.
                byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));
                result += salt[6].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                result += salt[8].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
            }


            // The map argument is only read, never modified or stored.
            return result;
        }
        /// <summary>
        /// Same structure and byte choices as BuildClientKey, with its own cache m_ServerAlgo under
        /// the same lock. Segment 3 hashes GetServerThirdComponentId and segment 5 hashes
        /// ComputeMachineId, so client and server keys differ only where those segments are
        /// included.
        /// </summary>
        internal static string BuildServerKey(bool includeSegment2, bool includeSegment3, bool includeSegment4, bool includeSegment5, bool includeSegment1, bool includeSegment6, bool useCache)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return BuildPlatformKey(includeSegment2, includeSegment3, includeSegment4, includeSegment5, includeSegment1, includeSegment6, true);
            }

            lock (factoryAlgo)
            {
                // The server cache is checked with the same 29-character rule as the client cache,
                // but a client cache entry is never used here.
                if (useCache && m_ServerAlgo != null && m_ServerAlgo.Length >= 29)
                {
                    return BuildKeyFromMap(m_ServerAlgo, includeSegment2, includeSegment3, includeSegment4, includeSegment5, includeSegment1, includeSegment6);
                }

                var result = "";

                if (includeSegment1)
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(GetFirstComponentId()));

                    result = salt[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }
                else
                {
                    result = Encryption.ProtectionHelper.DecryptResourceString(2082);
                }

                if (includeSegment2)
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(GetSecondComponentId()));

                    result += salt[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }
                else
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));

                    result += salt[6].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[7].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }

                if (includeSegment3)
                {
                    // This is the first point where the server key departs from the client key: a
                    // server-specific identifier feeds segment 3.
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(GetServerThirdComponentId()));

                    result += salt[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }
                else
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));

                    result += salt[15].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[7].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }

                if (includeSegment4)
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(GetFourthComponentId()));
                    result += salt[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);

                }
                else
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));
                    result += salt[2].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[14].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }

                if (includeSegment5)
                {
                    // Segment 5 here hashes the machine identifier rather than the fifth component
                    // identifier used by the client key.
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(ComputeMachineId()));
                    result += salt[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }
                else
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));
                    result += salt[1].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[9].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074)) + Encryption.ProtectionHelper.DecryptResourceString(104);
                }

                // From here the server key matches the client key again: same identifier, same
                // bytes and no trailing separator.
                if (includeSegment6)
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(GetSixthComponentId()));
                    result += salt[3].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[11].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                }
                else
                {
                    byte[] salt = Encryption.ProtectionHelper.ComputeHashSafe(System.Text.Encoding.Unicode.GetBytes(result));
                    result += salt[6].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                    result += salt[8].ToString(Encryption.ProtectionHelper.DecryptResourceString(2074));
                }


                // As in BuildClientKey, the freshly built key is returned without updating
                // m_ServerAlgo.
                return result;
            }
        }
    }
}
