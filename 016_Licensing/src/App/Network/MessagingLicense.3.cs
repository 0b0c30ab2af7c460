/*
 * Builds dash-free license strings as six groups with a separator between them; each group either
 * comes from a real source or is filled from a hash of the text built so far. ComposeFromKey takes
 * its real groups from fixed four-character slices of an existing key string. ComposeChecksum
 * takes them from hashes of hardware identifiers, and holds a lock on observerDecorator for the
 * whole build. Because every filler hashes the growing prefix, a group's value depends on every
 * group before it, so the group order cannot change without changing every later filler. On macOS,
 * both methods hand the work to ComputeLicenseKey instead.
 */
using System.Runtime.InteropServices;

namespace App.Network
{
    partial class MessagingLicense : System.ComponentModel.LicenseProvider
    {
        internal static string ComposeFromKey(string l, bool s, bool u, bool x, bool y, bool z, bool aa)
        {
            // The macOS path passes the flags shifted by one position, with true as the seventh
            // argument, and returns before l is read.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                return ComputeLicenseKey(s, u, x, y, z, aa, true);
            string key = "";
            // z picks the first group: characters 0–3 of l, or resource string 1824 as a fixed
            // start. The separator is resource string 104.
            if (z) key = l.Substring(0, 4) + LicenseResources.CryptoResources.GetString(104);
            else key = LicenseResources.CryptoResources.GetString(1824);
            // Slices start every five characters (0, 5, 10, 15, 20, 25), so l's characters at
            // indices 4, 9, 14, 19 and 24 are never copied. With aa true, l needs at least 29
            // characters, or Substring throws.
            if (s) key += l.Substring(5, 4) + LicenseResources.CryptoResources.GetString(104);
            else
            {
                // The filler hashes the Unicode bytes of the key so far and appends two hash
                // bytes, each formatted with resource string 1786. Indices go up to 15, so the
                // hash must return at least 16 bytes.
                byte[] data = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += data[6].ToString(LicenseResources.CryptoResources.GetString(1786));
                key += data[7].ToString(LicenseResources.CryptoResources.GetString(1786)) + LicenseResources.CryptoResources.GetString(104);

            }
            // Each later group uses its own byte-index pair: (15,7) here, then (2,14), (1,9) and
            // (6,8). The first filler used (6,7).
            if (u) key += l.Substring(10, 4) + LicenseResources.CryptoResources.GetString(104);
            else
            {
                byte[] data = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += data[15].ToString(LicenseResources.CryptoResources.GetString(1786));
                key += data[7].ToString(LicenseResources.CryptoResources.GetString(1786)) + LicenseResources.CryptoResources.GetString(104);
            }
            if (x) key += l.Substring(15, 4) + LicenseResources.CryptoResources.GetString(104);
            else
            {
                byte[] data = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += data[2].ToString(LicenseResources.CryptoResources.GetString(1786));
                key += data[14].ToString(LicenseResources.CryptoResources.GetString(1786)) + LicenseResources.CryptoResources.GetString(104);

            }

            if (y) key += l.Substring(20, 4) + LicenseResources.CryptoResources.GetString(104);
            else
            {
                byte[] data = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += data[1].ToString(LicenseResources.CryptoResources.GetString(1786));
                key += data[9].ToString(LicenseResources.CryptoResources.GetString(1786)) + LicenseResources.CryptoResources.GetString(104);

            }
            // The last group gets no trailing separator, so the result ends with a slice or a
            // filler and never with resource 104.
            if (aa) key += l.Substring(25, 4);
            else
            {
                byte[] data = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                key += data[6].ToString(LicenseResources.CryptoResources.GetString(1786));
                key += data[8].ToString(LicenseResources.CryptoResources.GetString(1786));
            }

            return key;
        }

        /// <summary>
        /// Builds the same six-group layout from hardware identifiers, in this order: board,
        /// processor, network MAC, BIOS, system UUID, disk. Each true flag replaces a filler with
        /// that identifier's hash bytes.
        /// </summary>
        internal static string ComposeChecksum(bool l, bool s, bool u, bool x, bool y, bool z, bool aa)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                return ComputeLicenseKey(l, s, u, x, y, z, true);
            // The lock serializes the whole build, including the read of descriptorDecorator
            // below.
            lock (observerDecorator)
            {
                if (aa)
                    if (descriptorDecorator != null && descriptorDecorator.Length >= 29) ComposeFromKey(descriptorDecorator, l, s, u, x, y, z);
                string key = "";
                if (y)
                {
                    // Every hardware group takes bytes 3 and 11 of its identifier's hash. If a
                    // getter returns null, Encoding.GetBytes throws before the key is built.
                    byte[] dataWord4 = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(GetBoardSerial()));
                    key = dataWord4[3].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += dataWord4[11].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += LicenseResources.CryptoResources.GetString(104);
                }
                else key = LicenseResources.CryptoResources.GetString(1824);

                if (l)
                {
                    byte[] dataWord1 = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(GetProcessorId()));
                    key += dataWord1[3].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += dataWord1[11].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += LicenseResources.CryptoResources.GetString(104);
                }
                else
                {
                    // The fillers use the same index pairs in the same positions as
                    // ComposeFromKey, namely (6,7), (15,7), (2,14), (1,9) and (6,8), each hashing
                    // the prefix built so far.
                    byte[] data = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                    key += data[6].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += data[7].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += LicenseResources.CryptoResources.GetString(104);
                }

                if (s)
                {
                    byte[] dataword2 = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(GetNetworkMacId()));
                    key += dataword2[3].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += dataword2[11].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += LicenseResources.CryptoResources.GetString(104);
                }
                else
                {
                    byte[] data = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                    key += data[15].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += data[7].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += LicenseResources.CryptoResources.GetString(104);

                }

                if (u)
                {
                    byte[] dataWord3 = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(GetBiosSerial()));
                    key += dataWord3[3].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += dataWord3[11].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += LicenseResources.CryptoResources.GetString(104);
                }
                else
                {
                    byte[] data = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                    key += data[2].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += data[14].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += LicenseResources.CryptoResources.GetString(104);
                }

                if (x)
                {
                    byte[] dataWord0 = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(GetSystemUuid()));
                    key += dataWord0[3].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += dataWord0[11].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += LicenseResources.CryptoResources.GetString(104);
                }
                else
                {
                    byte[] data = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                    key += data[1].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += data[9].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += LicenseResources.CryptoResources.GetString(104);

                }

                // The disk group is last and, like the final group in ComposeFromKey, adds no
                // separator after it.
                if (z)
                {
                    byte[] dataWord5 = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(GetDiskSerial()));
                    key += dataWord5[3].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += dataWord5[11].ToString(LicenseResources.CryptoResources.GetString(1786));
                }
                else
                {
                    byte[] data = LicenseResources.CryptoResources.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
                    key += data[6].ToString(LicenseResources.CryptoResources.GetString(1786));
                    key += data[8].ToString(LicenseResources.CryptoResources.GetString(1786));

                }

                return key;
            }
        }
    }
}
