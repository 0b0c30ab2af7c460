/*
 * Builds a six-segment license key string, either from a stored key or from machine identifiers,
 * with segments joined by the separator from EncodedStrings.Get(260). Each segment has an on/off
 * flag. A segment that is switched off is derived instead: the code hashes the UTF-16 bytes of
 * everything built so far and formats two of the hash bytes, so each derived segment depends on
 * all segments before it. BuildMachineKey and BuildKeyFromStored use the same hash byte pairs for
 * derived segments. On macOS both methods hand off to BuildMacKey instead.
 */
using Protection;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing
{
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        /// <summary>
        /// Kept segments are copied out of storedKey at offsets 0, 5, 10, 15, 20 and 25, four
        /// characters each, so keeping part 6 needs at least 29 characters. Substring throws
        /// ArgumentOutOfRangeException if a kept segment runs past the end. Callers must pass the
        /// flags in the order part 2 to 5, then part 1, then part 6.
        /// </summary>
        internal static string BuildKeyFromStored(string storedKey, bool keepPart2, bool keepPart3, bool keepPart4, bool keepPart5, bool keepPart1, bool keepPart6)
        {
            // On macOS storedKey is ignored, and BuildMacKey is called with a final argument of
            // true.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return BuildMacKey(keepPart2, keepPart3, keepPart4, keepPart5, keepPart1, keepPart6, true);
            }
            string text = "";
            // A dropped part 1 becomes the fixed string from EncodedStrings.Get(1980), with no
            // separator added here.
            if (keepPart1)
            {
                text = storedKey.Substring(0, 4) + EncodedStrings.Get(260);
            }
            else
            {
                text = EncodedStrings.Get(1980);
            }
            if (keepPart2)
            {
                text = text + storedKey.Substring(5, 4) + EncodedStrings.Get(260);
            }
            else
            {
                // Hash must return at least 16 bytes, since index 15 is read for part 3. Example:
                // with part 1 kept from a key starting "ABCD", part 2 becomes bytes 6 and 7 of the
                // hash of "ABCD" plus the separator, each formatted with EncodedStrings.Get(1942).
                byte[] array = EncodedStrings.Hash(Encoding.Unicode.GetBytes(text));
                text += array[6].ToString(EncodedStrings.Get(1942));
                text = text + array[7].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
            }
            if (keepPart3)
            {
                text = text + storedKey.Substring(10, 4) + EncodedStrings.Get(260);
            }
            else
            {
                byte[] array2 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(text));
                text += array2[15].ToString(EncodedStrings.Get(1942));
                text = text + array2[7].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
            }
            if (keepPart4)
            {
                text = text + storedKey.Substring(15, 4) + EncodedStrings.Get(260);
            }
            else
            {
                byte[] array3 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(text));
                text += array3[2].ToString(EncodedStrings.Get(1942));
                text = text + array3[14].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
            }
            if (keepPart5)
            {
                text = text + storedKey.Substring(20, 4) + EncodedStrings.Get(260);
            }
            else
            {
                byte[] array4 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(text));
                text += array4[1].ToString(EncodedStrings.Get(1942));
                text = text + array4[9].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
            }
            // Part 6 is the last segment, so neither branch appends a separator after it.
            if (keepPart6)
            {
                text += storedKey.Substring(25, 4);
            }
            else
            {
                byte[] array5 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(text));
                text += array5[6].ToString(EncodedStrings.Get(1942));
                text += array5[8].ToString(EncodedStrings.Get(1942));
            }
            // The output is rebuilt from the four-character groups plus the separator, so the
            // characters of storedKey at offsets 4, 9, 14, 19 and 24 are never copied into it.
            return text;
        }

        /// <summary>
        /// Uses the same layout and flag order as BuildKeyFromStored. A kept segment comes from
        /// bytes 3 and 11 of the hash of the matching GetIdentifierPartN string. A dropped segment
        /// is hashed from the text so far, using the same byte pairs as BuildKeyFromStored.
        /// </summary>
        internal static string BuildMachineKey(bool usePart2, bool usePart3, bool usePart4, bool usePart5, bool usePart1, bool usePart6, bool useStoredKey)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return BuildMacKey(usePart2, usePart3, usePart4, usePart5, usePart1, usePart6, true);
            }
            // The lock on m_ConsumerClass covers the read of _RepositoryConfiguration and every
            // identifier call, so concurrent callers run through them one at a time.
            lock (m_ConsumerClass)
            {
                // The minimum length of 29 matches the last group BuildKeyFromStored reads: offset
                // 25 plus four characters.
                if (useStoredKey && _RepositoryConfiguration != null && _RepositoryConfiguration.Length >= 29)
                {
                    BuildKeyFromStored(_RepositoryConfiguration, usePart2, usePart3, usePart4, usePart5, usePart1, usePart6);
                }
                string text = "";
                if (usePart1)
                {
                    // Raw identifier values never enter the key; only two formatted bytes of each
                    // one's hash do.
                    byte[] array = EncodedStrings.Hash(Encoding.Unicode.GetBytes(GetIdentifierPart1()));
                    text = array[3].ToString(EncodedStrings.Get(1942));
                    text = text + array[11].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
                }
                else
                {
                    // Part 1 has no hash fallback, so a dropped part 1 gives the same start on
                    // every machine, and a derived part 2 then hashes only that fixed text.
                    text = EncodedStrings.Get(1980);
                }
                if (usePart2)
                {
                    byte[] array2 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(GetIdentifierPart2()));
                    text += array2[3].ToString(EncodedStrings.Get(1942));
                    text = text + array2[11].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
                }
                else
                {
                    byte[] array3 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(text));
                    text += array3[6].ToString(EncodedStrings.Get(1942));
                    text = text + array3[7].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
                }
                if (usePart3)
                {
                    byte[] array4 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(GetIdentifierPart3()));
                    text += array4[3].ToString(EncodedStrings.Get(1942));
                    text = text + array4[11].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
                }
                else
                {
                    byte[] array5 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(text));
                    text += array5[15].ToString(EncodedStrings.Get(1942));
                    text = text + array5[7].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
                }
                if (usePart4)
                {
                    byte[] array6 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(GetIdentifierPart4()));
                    text += array6[3].ToString(EncodedStrings.Get(1942));
                    text = text + array6[11].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
                }
                else
                {
                    byte[] array7 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(text));
                    text += array7[2].ToString(EncodedStrings.Get(1942));
                    text = text + array7[14].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
                }
                if (usePart5)
                {
                    byte[] array8 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(GetIdentifierPart5()));
                    text += array8[3].ToString(EncodedStrings.Get(1942));
                    text = text + array8[11].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
                }
                else
                {
                    byte[] array9 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(text));
                    text += array9[1].ToString(EncodedStrings.Get(1942));
                    text = text + array9[9].ToString(EncodedStrings.Get(1942)) + EncodedStrings.Get(260);
                }
                // Part 6 appends its two bytes with no trailing separator, which keeps the layout
                // the same as the stored-key build.
                if (usePart6)
                {
                    byte[] array10 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(GetIdentifierPart6()));
                    text += array10[3].ToString(EncodedStrings.Get(1942));
                    text += array10[11].ToString(EncodedStrings.Get(1942));
                }
                else
                {
                    byte[] array11 = EncodedStrings.Hash(Encoding.Unicode.GetBytes(text));
                    text += array11[6].ToString(EncodedStrings.Get(1942));
                    text += array11[8].ToString(EncodedStrings.Get(1942));
                }
                return text;
            }
        }
    }
}
