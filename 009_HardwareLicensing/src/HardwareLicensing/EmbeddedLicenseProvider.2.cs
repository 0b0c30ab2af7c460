/*
 * Builds machine-bound token strings from hardware readings for the license provider. Each token
 * is six segments, taken in a fixed order: the fe, fa, fb, fc, fd and ff slots. A slot whose flag
 * is set gets two bytes picked from ProtectBytes output over a hardware reading. A slot whose flag
 * is clear gets two bytes from ProtectBytes over the token built so far, so it depends on every
 * earlier slot. BuildPrimaryToken and BuildItemToken share the m_MapTokenizer lock, and either can
 * hand a long enough cached source string to BuildTokenFromSource, which copies segments out of
 * that string.
 */
using System.Text;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.IO.Compression;
using System.Net.NetworkInformation;

namespace HardwareLicensing
{
    internal partial class EmbeddedLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Returns the primary token, built from CPU info, BIOS serial, volume id, board info,
        /// product name and processor id, each used only when its flag is set. When fg is true and
        /// m_DispatcherTokenizer holds a long enough string, the result comes from that string
        /// instead of fresh readings.
        /// </summary>
        internal static string BuildPrimaryToken(bool fa, bool fb, bool fc, bool fd, bool fe, bool ff, bool fg)
        {
            // On macOS the whole build is delegated to BuildMacOsToken, which is passed true in
            // place of fg, and none of the code below runs.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return BuildMacOsToken(fa, fb, fc, fd, fe, ff, true);
            }

            // The lock is taken on m_MapTokenizer, the same object BuildItemToken locks, so the
            // two builders never read the cached source fields at the same time.
            lock (m_MapTokenizer)
            {
                // The length of 29 matches the last slice BuildTokenFromSource reads,
                // Substring(25, 4), which covers indexes 25 to 28. A shorter cached string falls
                // through to a fresh hardware build rather than throwing.
                if (fg && m_DispatcherTokenizer != null && m_DispatcherTokenizer.Length >= 29)
                {
                    return BuildTokenFromSource(m_DispatcherTokenizer, fa, fb, fc, fd, fe, ff);
                }

                string s = "";
                // The fe slot opens the token. When fe is clear, s starts as the plain table
                // string 4304 with no hashed bytes and no separator appended by this code.
                if (fe)
                {
                    // Encoding.Unicode gives UTF-16 little-endian bytes, so the same reading
                    // always yields the same input to ProtectBytes.
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(GetCpuInfoFromWmi());

                    // The indexes used on ProtectBytes output throughout this file go up to 15, so
                    // its result must be at least 16 bytes long.
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    // Each picked byte is formatted with table string 4296 and the pair is
                    // followed by separator string 2300. Hardware slots always pick bytes 3 and
                    // 11.
                    s = hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[11].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }
                else
                {
                    s = LookupStrings.StringTable.LookupString(4304);
                }

                if (fa)
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(GetBiosSerialFromWmi());

                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[11].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }
                else
                {
                    // With fa clear, the hash covers the token as built so far, so this segment
                    // changes whenever the fe slot changes. Moving or reordering these blocks
                    // would change every later fallback segment and break matching with stored
                    // tokens.
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[6].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[7].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }

                if (fb)
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(GetVolumeIdFromWmi());

                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);
                    s += hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[11].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }
                else
                {
                    // Each fallback slot uses its own byte pair, here 15 and 7. The pairs for fa,
                    // fc, fd and ff are 6 and 7, 2 and 14, 1 and 9, and 6 and 8.
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[15].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[7].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }

                if (fc)
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(GetBoardInfoFromWmi());

                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);
                    s += hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[11].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }
                else
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[2].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[14].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }

                if (fd)
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(GetProductNameFromWmi());

                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);
                    s += hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[11].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }
                else
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[1].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[9].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }

                // ff is the final slot, so neither branch appends separator 2300. The token ends
                // right after the two formatted bytes.
                if (ff)
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(GetProcessorIdFromWmi());
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[11].ToString(LookupStrings.StringTable.LookupString(4296));
                }
                else
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);
                    s += hash[6].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[8].ToString(LookupStrings.StringTable.LookupString(4296));
                }

                // Returning inside the lock means the hardware reads and the hashing all run while
                // m_MapTokenizer is held.
                return s;
            }
        }

        /// <summary>
        /// Rebuilds a token from a previously produced source string fp rather than from hardware.
        /// For each set flag it copies a 4-character slice of fp starting at 0, 5, 10, 15, 20 or
        /// 25, skipping the character after each slice. For each clear flag it hashes the partial
        /// token exactly as the hardware builders do. A set flag needs fp to reach the end of its
        /// slice; for example, ff set with fp of length 28 makes Substring(25, 4) throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static string BuildTokenFromSource(string fp, bool fa, bool fb, bool fc, bool fd, bool fe, bool ff)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return BuildMacOsToken(fa, fb, fc, fd, fe, ff, true);
            }

            // This method takes no lock of its own. The two builders call it while already holding
            // m_MapTokenizer.
            string s = "";

            if (fe)
            {
                // The slice is copied as text, not re-hashed. It only lines up with a
                // hardware-built segment if fp was laid out with the same formatting and
                // separators.
                s = fp.Substring(0, 4) + LookupStrings.StringTable.LookupString(2300);
            }
            else
            {
                s = LookupStrings.StringTable.LookupString(4304);
            }

            if (fa)
            {
                s += fp.Substring(5, 4) + LookupStrings.StringTable.LookupString(2300);
            }
            else
            {
                // The fallback uses the same byte indexes and order as the builders, so for a
                // clear flag the segment here matches the builder's segment only when the
                // preceding text is identical.
                byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                s += hash[6].ToString(LookupStrings.StringTable.LookupString(4296));
                s += hash[7].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
            }

            if (fb)
            {
                s += fp.Substring(10, 4) + LookupStrings.StringTable.LookupString(2300);
            }
            else
            {
                byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                s += hash[15].ToString(LookupStrings.StringTable.LookupString(4296));
                s += hash[7].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
            }

            if (fc)
            {
                s += fp.Substring(15, 4) + LookupStrings.StringTable.LookupString(2300);
            }
            else
            {
                byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                byte[] hash = LookupStrings.StringTable.ProtectBytes(data);
                s += hash[2].ToString(LookupStrings.StringTable.LookupString(4296));
                s += hash[14].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
            }

            if (fd)
            {
                s += fp.Substring(20, 4) + LookupStrings.StringTable.LookupString(2300);
            }
            else
            {
                byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                byte[] hash = LookupStrings.StringTable.ProtectBytes(data);
                s += hash[1].ToString(LookupStrings.StringTable.LookupString(4296));
                s += hash[9].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
            }

            // As in the builders, the ff slot has no trailing separator, so a full token has five
            // separators between six segments.
            if (ff)
            {
                s += fp.Substring(25, 4);
            }
            else
            {
                byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                s += hash[6].ToString(LookupStrings.StringTable.LookupString(4296));
                s += hash[8].ToString(LookupStrings.StringTable.LookupString(4296));
            }

            return s;
        }
        /// <summary>
        /// Builds the item token with the same six-slot layout as BuildPrimaryToken. It differs in
        /// two slots: the fb slot reads GetMacAddress2 instead of the volume id, and the fd slot
        /// reads ComputeMachineId instead of the product name. The other slots, byte indexes and
        /// fallback pairs are unchanged.
        /// </summary>
        internal static string BuildItemToken(bool fa, bool fb, bool fc, bool fd, bool fe, bool ff, bool fg)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return BuildMacOsToken(fa, fb, fc, fd, fe, ff, true);
            }

            // It uses the same lock object as BuildPrimaryToken, so item and primary builds are
            // serialized against each other.
            lock (m_MapTokenizer)
            {
                // The length check mirrors the primary builder and uses the cached m_ItemTokenizer
                // string.
                if (fg && m_ItemTokenizer != null && m_ItemTokenizer.Length >= 29)
                {
                    BuildTokenFromSource(m_ItemTokenizer, fa, fb, fc, fd, fe, ff);
                }

                // From here the token is always built from fresh readings, and the fe-clear start
                // is again table string 4304.
                string s = "";
                if (fe)
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(GetCpuInfoFromWmi());
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s = hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[11].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }
                else
                {
                    s = LookupStrings.StringTable.LookupString(4304);
                }

                if (fa)
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(GetBiosSerialFromWmi());
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[11].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }
                else
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[6].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[7].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }

                if (fb)
                {
                    // The MAC-derived bytes fill the third segment, so a token built here differs
                    // from the primary token whenever fb is set.
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(GetMacAddress2());
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[11].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }
                else
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[15].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[7].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }

                if (fc)
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(GetBoardInfoFromWmi());
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[11].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }
                else
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[2].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[14].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }

                if (fd)
                {
                    // ComputeMachineId feeds the fifth segment, the one the primary builder fills
                    // from the product name.
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(ComputeMachineId());
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[11].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }
                else
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[1].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[9].ToString(LookupStrings.StringTable.LookupString(4296)) + LookupStrings.StringTable.LookupString(2300);
                }

                // As in the primary builder, the closing ff slot appends its two bytes with no
                // separator.
                if (ff)
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(GetProcessorIdFromWmi());
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[3].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[11].ToString(LookupStrings.StringTable.LookupString(4296));
                }
                else
                {
                    byte[] data = System.Text.Encoding.Unicode.GetBytes(s);
                    byte[] hash = LookupStrings.StringTable.ProtectBytes(data);

                    s += hash[6].ToString(LookupStrings.StringTable.LookupString(4296));
                    s += hash[8].ToString(LookupStrings.StringTable.LookupString(4296));
                }

                // The returned string has the same segment count and separator placement as
                // BuildPrimaryToken's output, which lets BuildTokenFromSource slice either kind of
                // token at the same offsets.
                return s;
            }
        }
    }
}
