/*
 * Builds a dash-style activation code of six segments, either from an existing key or from hashed
 * machine values. Segments are built left to right and appended to one string. A segment that is
 * not kept is replaced by two bytes taken from a hash of the text built so far, so every filler
 * depends on all earlier segments. Both methods pick the same filler bytes at each position, so
 * they produce the same filler for the same prefix. On macOS both methods hand the work to
 * ComputeMacActivationCode instead.
 */
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Helpers;

namespace LicenseKeys
{
    [DesignTimeVisible(false)]
    internal partial class LicenseManager2 : LicenseProvider
    {
        /// <summary>
        /// Returns a code that keeps the chosen segments of key and replaces the rest with
        /// hash-derived fillers. The flag order does not match the segment order: keepSegment1 is
        /// the fifth argument. Kept segments are read at offsets 0, 5, 10, 15, 20 and 25, four
        /// characters each, so the characters at 4, 9, 14, 19 and 24 are never copied. If a kept
        /// segment lies past the end of key, Substring throws; if every flag is false, key is never
        /// read.
        /// </summary>
        static internal string BuildCodeFromKey(string key, bool keepSegment2, bool keepSegment3, bool keepSegment4, bool keepSegment5, bool keepSegment1, bool keepSegment6)
        {
            // On macOS the key is ignored and the six flags are passed on in their parameter
            // order, with true as the last argument.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return ComputeMacActivationCode(keepSegment2, keepSegment3, keepSegment4, keepSegment5, keepSegment1, keepSegment6, true);
            }

            string code = "";

            if (keepSegment1)
            {
                // The first segment gets the GetString(104) text appended after it, as do segments
                // two to five.
                code = key.Substring(0, 4) + AssemblyHelpers.GetString(104);
            }
            else
            {
                // When the first segment is not kept, it is the fixed text GetString(1824) rather
                // than a hash, so later fillers still have a prefix to hash.
                code = AssemblyHelpers.GetString(1824);
            }
            if (keepSegment2)
            {
                code = code + key.Substring(5, 4) + AssemblyHelpers.GetString(104);
            }
            else
            {
                // The hash covers the UTF-16 bytes of the whole code so far. Reordering these
                // blocks or changing an earlier segment therefore changes every later filler.
                byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(code));
                // Each filler is two hash bytes, each formatted with the GetString(1786) format
                // string. Bytes 6 and 7 are used here; later positions use 15/7, 2/14, 1/9 and
                // 6/8.
                code += hash[6].ToString(AssemblyHelpers.GetString(1786));
                code = code + hash[7].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
            }
            if (keepSegment3)
            {
                code = code + key.Substring(10, 4) + AssemblyHelpers.GetString(104);
            }
            else
            {
                byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(code));
                code += hash[15].ToString(AssemblyHelpers.GetString(1786));
                code = code + hash[7].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
            }
            if (keepSegment4)
            {
                code = code + key.Substring(15, 4) + AssemblyHelpers.GetString(104);
            }
            else
            {
                byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(code));
                code += hash[2].ToString(AssemblyHelpers.GetString(1786));
                code = code + hash[14].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
            }
            if (keepSegment5)
            {
                code = code + key.Substring(20, 4) + AssemblyHelpers.GetString(104);
            }
            else
            {
                byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(code));
                code += hash[1].ToString(AssemblyHelpers.GetString(1786));
                code = code + hash[9].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
            }
            if (keepSegment6)
            {
                // The last segment ends at index 28, so key needs at least 29 characters here. No
                // separator follows it.
                code = code + key.Substring(25, 4);
            }
            else
            {
                byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(code));
                code += hash[6].ToString(AssemblyHelpers.GetString(1786));
                code += hash[8].ToString(AssemblyHelpers.GetString(1786));
            }
            return code;
        }

        /// <summary>
        /// Computes the code for this machine. The first segment comes from GetHardwareValue5, and
        /// the following segments come from GetHardwareValue1 to 4 and then 6, each only when its
        /// flag is set. Unset segments get the same chained fillers as BuildCodeFromKey.
        /// </summary>
        static internal string ComputeActivationCode(bool useHardwareValue1, bool useHardwareValue2, bool useHardwareValue3, bool useHardwareValue4, bool useHardwareValue5, bool useHardwareValue6, bool useCachedKey)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return ComputeMacActivationCode(useHardwareValue1, useHardwareValue2, useHardwareValue3, useHardwareValue4, useHardwareValue5, useHardwareValue6, true);
            }

            // Locks on m_ModelGetter, so this body runs for one caller at a time among all code
            // that locks that object.
            lock (m_ModelGetter)
            {
                // 29 is the shortest key length BuildCodeFromKey can slice through all six
                // segments.
                if (useCachedKey && creatorGetter != null && creatorGetter.Length >= 29)
                {
                    BuildCodeFromKey(creatorGetter, useHardwareValue1, useHardwareValue2, useHardwareValue3, useHardwareValue4, useHardwareValue5, useHardwareValue6);
                }
                string code = "";

                if (useHardwareValue5)
                {
                    // Each hardware segment uses bytes 3 and 11 of the hash of that hardware
                    // string, without reference to the prefix. Equal hardware strings therefore
                    // always give the same segment.
                    byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetHardwareValue5()));
                    code = hash[3].ToString(AssemblyHelpers.GetString(1786));
                    code = code + hash[11].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
                }
                else
                {
                    code = AssemblyHelpers.GetString(1824);
                }
                if (useHardwareValue1)
                {
                    byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetHardwareValue1()));
                    code += hash[3].ToString(AssemblyHelpers.GetString(1786));
                    code = code + hash[11].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
                }
                else
                {
                    // This filler uses the same bytes (6 and 7) as the second filler in
                    // BuildCodeFromKey. A key whose kept segments match this machine thus yields
                    // the same text.
                    byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(code));
                    code += hash[6].ToString(AssemblyHelpers.GetString(1786));
                    code = code + hash[7].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
                }
                if (useHardwareValue2)
                {
                    byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetHardwareValue2()));
                    code += hash[3].ToString(AssemblyHelpers.GetString(1786));
                    code = code + hash[11].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
                }
                else
                {
                    byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(code));
                    code += hash[15].ToString(AssemblyHelpers.GetString(1786));
                    code = code + hash[7].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
                }
                if (useHardwareValue3)
                {
                    byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetHardwareValue3()));
                    code += hash[3].ToString(AssemblyHelpers.GetString(1786));
                    code = code + hash[11].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
                }
                else
                {
                    byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(code));
                    code += hash[2].ToString(AssemblyHelpers.GetString(1786));
                    code = code + hash[14].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
                }
                if (useHardwareValue4)
                {
                    byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetHardwareValue4()));
                    code += hash[3].ToString(AssemblyHelpers.GetString(1786));
                    code = code + hash[11].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
                }
                else
                {
                    byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(code));
                    code += hash[1].ToString(AssemblyHelpers.GetString(1786));
                    code = code + hash[9].ToString(AssemblyHelpers.GetString(1786)) + AssemblyHelpers.GetString(104);
                }
                if (useHardwareValue6)
                {
                    // The last segment, like the one in BuildCodeFromKey, gets no trailing
                    // separator.
                    byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetHardwareValue6()));
                    code += hash[3].ToString(AssemblyHelpers.GetString(1786));
                    code += hash[11].ToString(AssemblyHelpers.GetString(1786));
                }
                else
                {
                    byte[] hash = AssemblyHelpers.ComputeHash(Encoding.Unicode.GetBytes(code));
                    code += hash[6].ToString(AssemblyHelpers.GetString(1786));
                    code += hash[8].ToString(AssemblyHelpers.GetString(1786));
                }
                return code;
            }
        }
    }
}
