/*
 * Builds machine-bound license key strings from six segments. Each segment is either two bytes of
 * a hashed hardware identifier or, when that source is switched off, two bytes of a hash of the
 * key text built so far. BuildLicenseKey and BuildTestLicenseKey compute the segments under a lock
 * on _InterpreterCandidate. They can also hand a cached candidate string to BuildKeyFromSegments,
 * which copies four-character slices out of it. On macOS all three methods delegate to
 * BuildMacOsLicenseKey. Segment order matters: every fallback segment hashes the text before it,
 * so reordering or reformatting one step changes all later fallback segments.
 */
using System;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Integrity;

namespace Licensing
{
    partial class ProtectedLicenseProvider:LicenseProvider
    {
        /// <summary>
        /// The flags map to segment slots as follows: aa is the first, l the second, u the third, y
        /// the fourth, z the fifth and ab the sixth. The flag ac chooses the cached
        /// m_RequestCandidate over fresh computation.
        /// </summary>
        internal static string BuildLicenseKey(
                        bool l,
            bool u,
            bool y,
            bool z,
            bool aa,
            bool ab,
            bool ac)
    {
        // On macOS the first six flags go through unchanged with true in the last slot, so ac has
        // no effect there.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            return BuildMacOsLicenseKey(l, u, y, z, aa, ab, true);
        // Reading m_RequestCandidate under this lock keeps it consistent with other code that
        // locks the same object, such as BuildTestLicenseKey.
        lock (_InterpreterCandidate)
        {
            // BuildKeyFromSegments slices up to index 28, so a candidate that is null or shorter
            // than 29 characters falls through to fresh computation. The flags are passed one
            // place earlier, so this method's aa arrives as that method's ab, which guards the
            // first slice.
            if (ac && m_RequestCandidate != null && m_RequestCandidate.Length >= 29)
                return BuildKeyFromSegments(m_RequestCandidate, l, u, y, z, aa, ab);
            string text = "";
            // An enabled first segment hashes the UTF-16 bytes of the identifier and keeps bytes 3
            // and 11. Each byte is formatted with the format string from DecryptString(27782),
            // then the separator from DecryptString(25786) is appended. When disabled, the text
            // starts as DecryptString(27790) and no separator is added at this step.
            if (aa)
            {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(GetFirstHardwareId()));
                text = array[3].ToString(IntegrityGuard.DecryptString(27782));
                text += array[11].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            else
                text = IntegrityGuard.DecryptString(27790);
            if (l)
            {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(GetSecondHardwareId()));
                text += array[3].ToString(IntegrityGuard.DecryptString(27782));
                text += array[11].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            else {
                // The fallback hashes the accumulated text, so its value depends on every earlier
                // segment and separator. Bytes 6 and 7 are taken here, and index 15 is read
                // further down, so HashBytes must return at least 16 bytes.
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
                text += array[6].ToString(IntegrityGuard.DecryptString(27782));
                text += array[7].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            if (u)
            {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(GetThirdHardwareId()));
                text += array[3].ToString(IntegrityGuard.DecryptString(27782));
                text += array[11].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            else {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
                text += array[15].ToString(IntegrityGuard.DecryptString(27782));
                text += array[7].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            if (y)
            {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(GetFourthHardwareId()));
                text += array[3].ToString(IntegrityGuard.DecryptString(27782));
                text += array[11].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            else {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
                text += array[2].ToString(IntegrityGuard.DecryptString(27782));
                text += array[14].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            if (z)
            {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(GetFifthHardwareId()));
                text += array[3].ToString(IntegrityGuard.DecryptString(27782));
                text += array[11].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            else {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
                text += array[1].ToString(IntegrityGuard.DecryptString(27782));
                text += array[9].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            // The sixth segment appends no separator, so a key always has five separators between
            // six segments.
            if (ab)
            {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(GetSixthHardwareId()));
                text += array[3].ToString(IntegrityGuard.DecryptString(27782));
                text += array[11].ToString(IntegrityGuard.DecryptString(27782));
            }
            else {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
                text += array[6].ToString(IntegrityGuard.DecryptString(27782));
                text += array[8].ToString(IntegrityGuard.DecryptString(27782));
            }
            // The same flags and hardware give the same key, because each step is a pure function
            // of the identifiers and the text before it.
            return text;
        }
    }
    /// <summary>
    /// Rebuilds a key by copying enabled segments out of l and recomputing disabled ones with the
    /// same fallback hashes as BuildLicenseKey. This method takes no lock; BuildLicenseKey calls it
    /// while already holding the lock.
    /// </summary>
    internal static string BuildKeyFromSegments(
                    string l,
            bool u,
            bool y,
            bool z,
            bool aa,
            bool ab,
            bool ac)
    {
        // On macOS, l is ignored and the six flags are forwarded with true appended.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            return BuildMacOsLicenseKey(u, y, z, aa, ab, ac, true);
        string text = "";
        // Range(0, 4) yields characters 0 to 3. The character at index 4 is skipped, and the
        // separator is appended in its place.
        if (ab) {
            text = l[new Range(0, 4)];
            text += IntegrityGuard.DecryptString(25786);
        }
        else
            text = IntegrityGuard.DecryptString(27790);
        if (u){
            // The slices step by five. For a 29-character l, segments come from characters 0-3,
            // 5-8, 10-13, 15-18, 20-23 and 25-28. Positions 4, 9, 14, 19 and 24 are never copied.
            text += l[new Range(5, 9)];
            text += IntegrityGuard.DecryptString(25786);
        }
        else {
            // The disabled branches use the same byte indexes as BuildLicenseKey. A slot therefore
            // falls back identically in both methods, as long as the text before it matches.
            byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
            text += array[6].ToString(IntegrityGuard.DecryptString(27782));
            text += array[7].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
        }
        if (y){
            text += l[new Range(10, 14)];
            text += IntegrityGuard.DecryptString(25786);
        }
        else {
            byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
            text += array[15].ToString(IntegrityGuard.DecryptString(27782));
            text += array[7].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
        }
        if (z){
            text += l[(new Range(15,19))];
            text += IntegrityGuard.DecryptString(25786);
        }
        else {
            byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
            text += array[2].ToString(IntegrityGuard.DecryptString(27782));
            text += array[14].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
        }
        if (aa) {
            text += l[(new Range(20,24))];
            text += IntegrityGuard.DecryptString(25786);
        }
        else {
            byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
            text += array[1].ToString(IntegrityGuard.DecryptString(27782));
            text += array[9].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
        }
        // This slice reads up to index 28, so l must be at least 29 characters long. Like the
        // other builders, no separator follows the last segment.
        if (ac)
            text += l[(new Range(25,29))];
        else {
            byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
            text += array[6].ToString(IntegrityGuard.DecryptString(27782));
            text += array[8].ToString(IntegrityGuard.DecryptString(27782));
        }
        return text;
    }
    /// <summary>
    /// Follows the same segment layout and fallback scheme as BuildLicenseKey. The cached candidate
    /// is m_TestCandidate, and the sources for the third and fifth slots are different.
    /// </summary>
    internal static string BuildTestLicenseKey(
                    bool l,
            bool u,
            bool y,
            bool z,
            bool aa,
            bool ab,
            bool ac)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            return BuildMacOsLicenseKey(l, u, y, z, aa, ab, true);
        lock (_InterpreterCandidate)
        {
            if (ac && m_TestCandidate != null && m_TestCandidate.Length >= 29)
                BuildKeyFromSegments(m_TestCandidate, l, u, y, z, aa, ab);
            string text = "";
            if (aa)
            {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(GetFirstHardwareId()));
                text = array[3].ToString(IntegrityGuard.DecryptString(27782));
                text += array[11].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            else
                text = IntegrityGuard.DecryptString(27790);
            if (l)
            {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(GetSecondHardwareId()));
                text += array[3].ToString(IntegrityGuard.DecryptString(27782));
                text += array[11].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            else {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
                text += array[6].ToString(IntegrityGuard.DecryptString(27782));
                text += array[7].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            if (u)
            {
                // The third slot hashes GetAlternateThirdHardwareId rather than
                // GetThirdHardwareId. The same machine can therefore yield a different third
                // segment here than in BuildLicenseKey.
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(GetAlternateThirdHardwareId()));
                text += array[3].ToString(IntegrityGuard.DecryptString(27782));
                text += array[11].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            else {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
                text += array[15].ToString(IntegrityGuard.DecryptString(27782));
                text += array[7].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            if (y)
            {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(GetFourthHardwareId()));
                text += array[3].ToString(IntegrityGuard.DecryptString(27782));
                text += array[11].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            else {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
                text += array[2].ToString(IntegrityGuard.DecryptString(27782));
                text += array[14].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            if (z)
            {
                // The fifth slot hashes the string returned by ComputeMacKey instead of
                // GetFifthHardwareId. Bytes 3 and 11 are still taken, as in every enabled slot.
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(ComputeMacKey()));
                text += array[3].ToString(IntegrityGuard.DecryptString(27782));
                text += array[11].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            else {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
                text += array[1].ToString(IntegrityGuard.DecryptString(27782));
                text += array[9].ToString(IntegrityGuard.DecryptString(27782)) + IntegrityGuard.DecryptString(25786);
            }
            if (ab)
            {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(GetSixthHardwareId()));
                text += array[3].ToString(IntegrityGuard.DecryptString(27782));
                text += array[11].ToString(IntegrityGuard.DecryptString(27782));
            }
            else {
                byte[] array = IntegrityGuard.HashBytes(Encoding.Unicode.GetBytes(text));
                text += array[6].ToString(IntegrityGuard.DecryptString(27782));
                text += array[8].ToString(IntegrityGuard.DecryptString(27782));
            }
            // The returned key has the same six-segment shape as a BuildLicenseKey result, so
            // either can be compared against a stored key of that form.
            return text;
        }
    }
}
}
