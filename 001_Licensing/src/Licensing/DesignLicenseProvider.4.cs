/*
 * Builds machine tokens for the license provider, each made of six segments joined by the
 * separator string from KqT1ttjTA(1412). BuildPrimaryToken and BuildSecondaryToken read hardware
 * values, encode each as Unicode, pass the bytes through xUvBH0yf5, and format bytes 3 and 11 with
 * KqT1ttjTA(3408). When a source is switched off, its segment is taken from the transform of the
 * token built so far. Both builders lock on _StubBroadcaster and can reuse a cached key of at
 * least 29 characters through BuildFromCachedKey. On macOS all three methods hand off to
 * gpTQD1Jhmi instead.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal partial class DesignLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Each flag chooses a live source for one segment, in output order: z system info, l BIOS
        /// serial, u disk serial, x processor identifier, y volume serial, aa UUID. The ab flag
        /// only allows the cached key in m_ParserBroadcaster to be used.
        /// </summary>
        internal static string BuildPrimaryToken(bool l, bool u, bool x, bool y, bool z, bool aa, bool ab)
        {
            // On macOS, ab is ignored and true is passed as the last argument.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return gpTQD1Jhmi(l, u, x, y, z, aa, true);
            // BuildSecondaryToken takes the same lock, so calls to the two builders run one at a
            // time against the shared cache fields.
            lock (_StubBroadcaster)
            {
                if (ab && m_ParserBroadcaster != null)
                {
                    // A cache shorter than 29 characters falls through to live computation,
                    // because BuildFromCachedKey reads up to Substring(25, 4), which ends at index
                    // 28.
                    if (m_ParserBroadcaster.Length >= 29)
                    {
                        // The flags move one position to the left here. l becomes
                        // BuildFromCachedKey's u, and z becomes its aa, which controls the first
                        // segment. The cached key therefore supplies the same segment order as the
                        // live path below.
                        return BuildFromCachedKey(m_ParserBroadcaster, l, u, x, y, z, aa);
                    }
                }

                String result = "";
                if (z)
                {
                    // Keeping indexes 3 and 11 assumes xUvBH0yf5 returns at least 12 bytes;
                    // otherwise an IndexOutOfRangeException is thrown.
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(GetSystemInfo()));
                    result = bytes[3].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[11].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                else
                {
                    // This branch appends no separator, unlike the branch above, so the result
                    // starts with only the fixed string from KqT1ttjTA(3416).
                    result = StringResources.StringTable.KqT1ttjTA(3416);
                }

                if (l)
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(GetBiosSerial()));
                    result = result + bytes[3].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[11].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                else
                {
                    // A fallback segment is derived from the token text built so far. Changing or
                    // reordering any earlier segment therefore changes this one and every later
                    // fallback.
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result = result + bytes[6].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[7].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                if (u)
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(GetDiskSerial()));
                    result = result + bytes[3].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[11].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                else
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    // Index 15 assumes the transform yields at least 16 bytes.
                    result = result + bytes[15].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[7].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                if (x)
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(GetProcessorIdentifier()));
                    result = result + bytes[3].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[11].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                else
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result = result + bytes[2].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[14].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                if (y)
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(GetVolumeSerial()));
                    result = result + bytes[3].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[11].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                else
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result = result + bytes[1].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[9].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                // The last segment gets no trailing separator, so a full token has five
                // separators.
                if (aa)
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(GetUuid()));
                    result = result + bytes[3].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[11].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                }
                else
                {
                    // This fallback uses indexes 6 and 8, while the second segment's fallback uses
                    // 6 and 7. The two are computed over different prefixes, so even similar picks
                    // give distinct values.
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result = result + bytes[6].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[8].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                }
                return result;
            }
        }

        /// <summary>
        /// Rebuilds a token from a cached string by reading six 4-character pieces at offsets 0, 5,
        /// 10, 15, 20 and 25. The one character between pieces is skipped. Flag order is aa, u, x,
        /// y, z, ab for segments one to six. The method takes no lock itself; its callers in this
        /// file call it while holding _StubBroadcaster.
        /// </summary>
        internal static string BuildFromCachedKey(string l, bool u, bool x, bool y, bool z, bool aa, bool ab)
        {
            // On macOS the cached string l is not used, and the six flags move right by one into
            // gpTQD1Jhmi.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return gpTQD1Jhmi(u, x, y, z, aa, ab, true);
            String result = "";
            if (aa)
            {
                // A null l throws as soon as any flag reads from it. If every flag is false, l is
                // never touched.
                result = l.Substring(0, 4) + StringResources.StringTable.KqT1ttjTA(1412);
            }
            else
            {
                // As in the live builders, this fixed opening has no separator appended.
                result = StringResources.StringTable.KqT1ttjTA(3416);
            }
            if (u)
            {
                result = result + l.Substring(5, 4) + StringResources.StringTable.KqT1ttjTA(1412);
            }
            else
            {
                // The fallback indexes match the live builders' second segment, so, given the same
                // prefix, this gives the same characters as a live call.
                Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                result = result + bytes[6].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                result = result + bytes[7].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
            }
            if (x)
            {
                result = result + l.Substring(10, 4) + StringResources.StringTable.KqT1ttjTA(1412);
            }
            else
            {
                Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                // Indexes 15 and 7 match the live builders' third-segment fallback.
                result = result + bytes[15].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                result = result + bytes[7].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
            }
            if (y)
            {
                // The piece at offset 15 takes characters 15 to 18, so the key must be at least 19
                // characters long when y is set.
                result = result + l.Substring(15, 4) + StringResources.StringTable.KqT1ttjTA(1412);
            }
            else
            {
                Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                result = result + bytes[2].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                result = result + bytes[14].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
            }
            if (z)
            {
                result = result + l.Substring(20, 4) + StringResources.StringTable.KqT1ttjTA(1412);
            }
            else
            {
                Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                // Indexes 1 and 9 match the live builders' fifth-segment fallback.
                result = result + bytes[1].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                result = result + bytes[9].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
            }
            if (ab)
            {
                // Characters 25 to 28 are read, which is why the callers require a length of at
                // least 29. Called directly with a shorter key and ab set, Substring throws
                // ArgumentOutOfRangeException.
                result = result + l.Substring(25, 4);
            }
            else
            {
                Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                result = result + bytes[6].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                result = result + bytes[8].ToString(StringResources.StringTable.KqT1ttjTA(3408));
            }
            return result;
        }

        /// <summary>
        /// Same layout, flags and fallbacks as BuildPrimaryToken, with a different cache and
        /// sources. The third segment, flag u, comes from GetMacAddress2 instead of the disk
        /// serial. The fifth, flag y, comes from LoadAdapterData instead of the volume serial.
        /// </summary>
        internal static string BuildSecondaryToken(bool l, bool u, bool x, bool y, bool z, bool aa, bool ab)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return gpTQD1Jhmi(l, u, x, y, z, aa, true);
            lock (_StubBroadcaster)
            {
                // This builder uses its own cache field, _PrinterBroadcaster, so its cached key is
                // separate from the primary token's.
                if (ab && _PrinterBroadcaster != null)
                {
                    if (_PrinterBroadcaster.Length >= 29)
                    {
                        // The same one-position flag shift as in BuildPrimaryToken lines the
                        // cached pieces up with the live segment order.
                        return BuildFromCachedKey(_PrinterBroadcaster, l, u, x, y, z, aa);
                    }
                }

                String result = "";
                if (z)
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(GetSystemInfo()));
                    result = bytes[3].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[11].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                else
                {
                    result = StringResources.StringTable.KqT1ttjTA(3416);
                }

                if (l)
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(GetBiosSerial()));
                    result = result + bytes[3].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[11].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                else
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result = result + bytes[6].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[7].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                if (u)
                {
                    // The MAC value takes the place of the disk serial used in BuildPrimaryToken.
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(GetMacAddress2()));
                    result = result + bytes[3].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[11].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                else
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result = result + bytes[15].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[7].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                if (x)
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(GetProcessorIdentifier()));
                    result = result + bytes[3].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[11].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                else
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result = result + bytes[2].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[14].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                if (y)
                {
                    // Adapter data takes the place of the volume serial, so only the first,
                    // second, fourth and sixth live sources are the same as in the primary token.
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadAdapterData()));
                    result = result + bytes[3].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[11].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                else
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result = result + bytes[1].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[9].ToString(StringResources.StringTable.KqT1ttjTA(3408)) + StringResources.StringTable.KqT1ttjTA(1412);
                }
                if (aa)
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(GetUuid()));
                    result = result + bytes[3].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[11].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                }
                else
                {
                    Byte[] bytes = StringResources.StringTable.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result = result + bytes[6].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                    result = result + bytes[8].ToString(StringResources.StringTable.KqT1ttjTA(3408));
                }
                // The result is built and returned while the lock is still held, so no other
                // builder call interleaves with it.
                return result;
            }
        }
    }
}
