/*
 * Builds a hardware-bound license key of six segments, one each for disk, primary serial, adapter,
 * processor, MAC and BIOS, with the KqT1ttjTA(104) string between segments. A selected component
 * is read by its loader, encoded as UTF-16, passed through AlgorithmFactory.xUvBH0yf5, and
 * represented by two bytes of the result formatted with the KqT1ttjTA(2074) format. An unselected
 * component after the disk segment is filled with two bytes from running the key built so far
 * through the same function, so each such filler depends on every segment before it.
 * DeriveKeyFromSource rebuilds a key by slicing a stored string at fixed offsets, and
 * BuildLicenseKey uses it when its cached string is long enough. On macOS all three methods hand
 * off to ComputeLicenseKey.
 */
using System.Runtime.InteropServices;
using AlgorithmFactory = CryptoHelpers.AlgorithmFactory;

namespace App.Licensing
{
    internal partial class LicenseKeyProvider : System.ComponentModel.LicenseProvider
    {
        /// <summary>
        /// Returns the key for the chosen components. It uses m_CustomerSerializer when useCached
        /// is set and that string is non-null with at least 29 characters, the end of the last
        /// slice DeriveKeyFromSource reads; otherwise it reads live hardware values.
        /// </summary>
        internal static string BuildLicenseKey(bool useSerial, bool useAdapter, bool useProcessor, bool useMac, bool useDisk, bool useBios, bool useCached)
        {
            // The macOS check runs before the lock is taken and passes true in place of useCached,
            // so useCached has no effect on that platform.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                return ComputeLicenseKey(useSerial, useAdapter, useProcessor, useMac, useDisk, useBios, true);
            // The lock is held through the whole build, including the loader calls, so concurrent
            // callers on other platforms run one at a time.
            lock (_PageSerializer)
            {
                if (useCached)
                {
                    // A null or shorter cached string falls through to the live reads below
                    // instead of making Substring throw.
                    if (m_CustomerSerializer != null && m_CustomerSerializer.Length >= 29)
                        return DeriveKeyFromSource(m_CustomerSerializer, useSerial, useAdapter, useProcessor, useMac, useDisk, useBios);
                }
                string result = "";
                // Disk is the first segment. When it is selected it becomes two formatted bytes
                // plus the separator. When it is not, result starts from the KqT1ttjTA(2082)
                // string, which then seeds the hashes for any later unselected segments.
                if (useDisk)
                {
                    // Bytes 3 and 11 are read here, so the array from xUvBH0yf5 needs at least 12
                    // elements; the filler branches below read up to index 15, which needs 16.
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadDiskSerial()));
                    result = fingerprint[3].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[11].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                else
                    result = AlgorithmFactory.KqT1ttjTA(2082);
                if (useSerial)
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadPrimarySerialNumber()));
                    result += fingerprint[3].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[11].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                else
                {
                    // This filler for an unselected serial hashes the key built so far and takes
                    // bytes 6 and 7. For example, with useDisk false the input is only the
                    // KqT1ttjTA(2082) string, so this segment comes out the same on every machine.
                    // Moving this block, or changing an earlier segment, changes this filler.
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result += fingerprint[6].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[7].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                if (useAdapter)
                {
                    byte[] data = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadAdapterMac()));
                    result += data[3].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += data[11].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                else
                {
                    // Each filler uses its own byte pair: 15 and 7 here, 2 and 14 for processor, 1
                    // and 9 for MAC, and 6 and 8 for BIOS. DeriveKeyFromSource repeats the same
                    // pairs, so both methods produce the same filler from the same prefix.
                    byte[] data = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result += data[15].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += data[7].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                if (useProcessor)
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadProcessorIds()));
                    result += fingerprint[3].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[11].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                else
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result += fingerprint[2].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[14].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                if (useMac)
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadMacAddress()));
                    result += fingerprint[3].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[11].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                else
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result += fingerprint[1].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[9].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                // BIOS is the last segment and adds no separator, so the key ends on formatted
                // bytes rather than on a separator.
                if (useBios)
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadBiosSerial()));
                    result += fingerprint[3].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[11].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                }
                else
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result += fingerprint[6].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[8].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                }
                // The result always holds all six segments, whatever mix of flags was passed.
                return result;
            }
        }

        /// <summary>
        /// Rebuilds a key from the stored string fpString. For each selected component it copies a
        /// 4-character slice at offset 0, 5, 10, 15, 20 or 25. The step of 5 skips one character
        /// between slices, and the last slice ends at index 29, the length the callers check for.
        /// Unselected components get the same fillers as in BuildLicenseKey.
        /// </summary>
        internal static string DeriveKeyFromSource(string fpString, bool useSerial, bool useAdapter, bool useProcessor, bool useMac, bool useDisk, bool useBios)
        {
            // On macOS fpString is ignored and a live key is computed.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                return ComputeLicenseKey(useSerial, useAdapter, useProcessor, useMac, useDisk, useBios, true);
            string fingerprint = "";
            // fpString must be long enough for the furthest selected slice, for example 29
            // characters when useBios is set, or Substring throws. When no component is selected,
            // fpString is never read.
            if (useDisk)
                fingerprint = fpString.Substring(0, 4) + AlgorithmFactory.KqT1ttjTA(104);
            else
                fingerprint = AlgorithmFactory.KqT1ttjTA(2082);
            if (useSerial)
                fingerprint += fpString.Substring(5, 4) + AlgorithmFactory.KqT1ttjTA(104);
            else
            {
                // The filler is hashed from the key built so far, including any copied slices, so
                // it follows the same chaining as a live build.
                byte[] fprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(fingerprint));
                fingerprint += fprint[6].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                fingerprint += fprint[7].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
            }
            if (useAdapter)
                fingerprint += fpString.Substring(10, 4) + AlgorithmFactory.KqT1ttjTA(104);
            else
            {
                byte[] fprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(fingerprint));
                fingerprint += fprint[15].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                fingerprint += fprint[7].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
            }
            if (useProcessor)
                fingerprint += fpString.Substring(15, 4) + AlgorithmFactory.KqT1ttjTA(104);
            else
            {
                byte[] fprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(fingerprint));
                fingerprint += fprint[2].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                fingerprint += fprint[14].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
            }
            if (useMac)
                fingerprint += fpString.Substring(20, 4) + AlgorithmFactory.KqT1ttjTA(104);
            else
            {
                byte[] fprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(fingerprint));
                fingerprint += fprint[1].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                fingerprint += fprint[9].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
            }
            // No separator follows the BIOS slice, which matches the end of a live key.
            if (useBios)
                fingerprint += fpString.Substring(25, 4);
            else
            {
                byte[] fprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(fingerprint));
                fingerprint += fprint[6].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                fingerprint += fprint[8].ToString(AlgorithmFactory.KqT1ttjTA(2074));
            }
            return fingerprint;
        }

        /// <summary>
        /// Uses the segment layout of BuildLicenseKey, but reads the adapter segment from
        /// LoadNetworkId and the MAC segment from ResolveAdapterKey. It checks _MerchantSerializer
        /// instead of m_CustomerSerializer.
        /// </summary>
        internal static string BuildLicenseKeyUnchecked(bool useSerial, bool useAdapter, bool useProcessor, bool useMac, bool useDisk, bool useBios, bool useCached)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                return ComputeLicenseKey(useSerial, useAdapter, useProcessor, useMac, useDisk, useBios, true);
            lock (_PageSerializer)
            {
                if (useCached && _MerchantSerializer != null && _MerchantSerializer.Length >= 29)
                    DeriveKeyFromSource(_MerchantSerializer, useSerial, useAdapter, useProcessor, useMac, useDisk, useBios);
                string result = "";
                // From here on, the steps, byte indexes and fillers match BuildLicenseKey. Only
                // the adapter and MAC loaders differ, so the two methods give the same key
                // whenever those components are left unselected.
                if (useDisk)
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadDiskSerial()));
                    result = fingerprint[3].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[11].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                else
                    result = AlgorithmFactory.KqT1ttjTA(2082);
                if (useSerial)
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadPrimarySerialNumber()));
                    result += fingerprint[3].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[11].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                else
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result += fingerprint[6].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[7].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                if (useAdapter)
                {
                    // LoadNetworkId replaces LoadAdapterMac, so this segment can differ from the
                    // adapter segment BuildLicenseKey gives on the same machine.
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadNetworkId()));
                    result += fingerprint[3].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[11].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                else
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result += fingerprint[15].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[7].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                if (useProcessor)
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadProcessorIds()));
                    result += fingerprint[3].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[11].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                else
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result += fingerprint[2].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[14].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                if (useMac)
                {
                    // ResolveAdapterKey replaces LoadMacAddress. The same bytes 3 and 11 are kept,
                    // so only the source string changes the segment.
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(ResolveAdapterKey()));
                    result += fingerprint[3].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[11].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                else
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result += fingerprint[1].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[9].ToString(AlgorithmFactory.KqT1ttjTA(2074)) + AlgorithmFactory.KqT1ttjTA(104);
                }
                if (useBios)
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(LoadBiosSerial()));
                    result += fingerprint[3].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[11].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                }
                else
                {
                    byte[] fingerprint = AlgorithmFactory.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(result));
                    result += fingerprint[6].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                    result += fingerprint[8].ToString(AlgorithmFactory.KqT1ttjTA(2074));
                }
                // The separators and the final BIOS segment are laid out as in BuildLicenseKey, so
                // the result has the same shape.
                return result;
            }
        }
    }
}
