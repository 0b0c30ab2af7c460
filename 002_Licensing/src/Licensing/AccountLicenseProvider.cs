/*
 * Assembles a key string of six segments, each either taken from bytes derived from a value
 * returned by one of the Load methods or, when its flag is off, derived from the key text built so
 * far. BuildKey and BuildFallbackKey share one layout and one lock on decoratorAccount. They
 * differ in which stored string they can reuse (threadAccount or m_StateAccount) and in two of the
 * values they read. When the last flag is set and that stored string has at least 29 characters,
 * both pass it to BuildKeyFromSource, which copies four-character slices of it instead of reading
 * values. On macOS every method returns gpTQD1Jhmi's result and skips the rest.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing;

internal partial class AccountLicenseProvider : LicenseProvider
{
    /// <summary>
    /// aa governs the first segment, then l, u, y, z and ab govern segments two to six in that
    /// order, while ac only permits reuse of threadAccount. Each segment is two bytes of
    /// xUvBH0yf5's output, each formatted with KqT1ttjTA(2494). Every segment but the last is
    /// followed by the KqT1ttjTA(498) separator.
    /// </summary>
    internal static string BuildKey(bool l, bool u, bool y, bool z, bool aa, bool ab, bool ac)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            // ac is not passed on, and the final argument is always true here.
            return gpTQD1Jhmi(l, u, y, z, aa, ab, true);
        }

        // The lock covers the stored-string check and the whole build, so this body and
        // BuildFallbackKey's never run at the same time.
        lock (decoratorAccount)
        {
            // 29 is the smallest length for which Substring(25, 4) in BuildKeyFromSource stays in
            // range, so null or shorter strings fall through to a fresh build. The flags shift one
            // position: this method's aa arrives there as ab, which governs the first slice.
            if (ac && threadAccount != null && threadAccount.Length >= 29)
            {
                return BuildKeyFromSource(threadAccount, l, u, y, z, aa, ab);
            }

            string text = "";
            if (aa)
            {
                // An enabled segment takes bytes 3 and 11 of xUvBH0yf5's output over the UTF-16
                // bytes of the loaded value. The disabled branches below read index 15, so
                // xUvBH0yf5 must return at least 16 bytes or indexing throws.
                byte[] array = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadOperatingSystemId()));
                text = array[3].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array[11].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }
            else
            {
                // With the first flag off, the key starts from this fixed string, and later
                // disabled segments are computed from it.
                text = Helpers.AesAlgorithmFactory.KqT1ttjTA(2502);
            }

            if (l)
            {
                byte[] array2 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadBiosSerial()));
                text += array2[3].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array2[11].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }
            else
            {
                // A disabled component feeds the key text so far back through xUvBH0yf5 and takes
                // bytes 6 and 7 instead. The segment still appears, but it depends only on earlier
                // segments. For example, with every flag false no Load method is called, and each
                // segment follows from the text before it.
                byte[] array3 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                text += array3[6].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array3[7].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }

            if (u)
            {
                byte[] array4 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadSystemUuid()));
                text += array4[3].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array4[11].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }
            else
            {
                // Each disabled branch uses its own byte pair (15 and 7 here, then 2 and 14, 1 and
                // 9, 6 and 8). Changing one pair therefore changes every later segment that is
                // computed from the text.
                byte[] array5 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                text += array5[15].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array5[7].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }

            if (y)
            {
                byte[] array6 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadBoardSerial()));
                text += array6[3].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array6[11].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }
            else
            {
                byte[] array7 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                text += array7[2].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array7[14].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }

            if (z)
            {
                byte[] array8 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadDiskSerial()));
                text += array8[3].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array8[11].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }
            else
            {
                byte[] array9 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                text += array9[1].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array9[9].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }

            // The sixth segment closes the key, with no separator after it.
            if (ab)
            {
                byte[] array10 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadSystemModel()));
                text += array10[3].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text += array10[11].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
            }
            else
            {
                byte[] array11 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                text += array11[6].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text += array11[8].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
            }

            return text;
        }
    }

    /// <summary>
    /// Rebuilds a key from a stored key string l instead of reading values. Each enabled segment
    /// copies the four characters at offsets 0, 5, 10, 15, 20 or 25, skipping the one character
    /// between slices, and appends its own KqT1ttjTA(498) separator. Disabled segments use the same
    /// byte pairs as BuildKey. The method takes no lock itself, and both callers hold
    /// decoratorAccount while calling it. l must be long enough for every enabled slice: 29
    /// characters when ac is true.
    /// </summary>
    internal static string BuildKeyFromSource(string l, bool u, bool y, bool z, bool aa, bool ab, bool ac)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            // Here the source string l is ignored, and the six flags pass straight through with
            // true appended.
            return gpTQD1Jhmi(u, y, z, aa, ab, ac, true);
        }

        string text = "";
        // ab, not u, controls the first slice, because callers put their first-segment flag in
        // this position.
        text = ((!ab) ? Helpers.AesAlgorithmFactory.KqT1ttjTA(2502) : (l.Substring(0, 4) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498)));
        if (u)
        {
            // This slice stands where BuildKey's l-controlled segment stands, so a stored key
            // built with the same flags lines up slice for slice.
            text = text + l.Substring(5, 4) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
        }
        else
        {
            byte[] array = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
            text += array[6].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
            text = text + array[7].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
        }

        if (y)
        {
            text = text + l.Substring(10, 4) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
        }
        else
        {
            byte[] array2 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
            text += array2[15].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
            text = text + array2[7].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
        }

        if (z)
        {
            text = text + l.Substring(15, 4) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
        }
        else
        {
            byte[] array3 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
            text += array3[2].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
            text = text + array3[14].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
        }

        if (aa)
        {
            text = text + l.Substring(20, 4) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
        }
        else
        {
            byte[] array4 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
            text += array4[1].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
            text = text + array4[9].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
        }

        if (ac)
        {
            // Worked example: with every flag true, the result is l[0..4], separator, l[5..9],
            // separator, and so on up to l[25..29]. If l's characters at 4, 9, 14, 19 and 24 equal
            // KqT1ttjTA(498), the result equals the first 29 characters of l.
            text += l.Substring(25, 4);
        }
        else
        {
            // As in BuildKey, the last computed segment adds no separator, so both methods give
            // keys of the same shape for the same flags.
            byte[] array5 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
            text += array5[6].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
            text += array5[8].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
        }

        return text;
    }

    /// <summary>
    /// Same layout, flag order and byte pairs as BuildKey, but this method reuses m_StateAccount
    /// instead of threadAccount. Its third and fifth segments read LoadMacAddress and
    /// LoadPrimaryKey where BuildKey reads LoadSystemUuid and LoadDiskSerial. Fresh keys from the
    /// two methods can therefore differ from the third segment on.
    /// </summary>
    internal static string BuildFallbackKey(bool l, bool u, bool y, bool z, bool aa, bool ab, bool ac)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            return gpTQD1Jhmi(l, u, y, z, aa, ab, true);
        }

        // Shares decoratorAccount with BuildKey, so builds from the two methods are serialized
        // against each other.
        lock (decoratorAccount)
        {
            // The same 29-character rule as BuildKey applies here, to m_StateAccount.
            if (ac && m_StateAccount != null && m_StateAccount.Length >= 29)
            {
                return BuildKeyFromSource(m_StateAccount, l, u, y, z, aa, ab);
            }

            string text = "";
            if (aa)
            {
                byte[] array = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadOperatingSystemId()));
                text = array[3].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array[11].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }
            else
            {
                text = Helpers.AesAlgorithmFactory.KqT1ttjTA(2502);
            }

            if (l)
            {
                byte[] array2 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadBiosSerial()));
                text += array2[3].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array2[11].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }
            else
            {
                byte[] array3 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                text += array3[6].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array3[7].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }

            if (u)
            {
                // LoadMacAddress replaces BuildKey's LoadSystemUuid, with the same byte indexes 3
                // and 11.
                byte[] array4 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadMacAddress()));
                text += array4[3].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array4[11].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }
            else
            {
                byte[] array5 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                text += array5[15].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array5[7].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }

            if (y)
            {
                byte[] array6 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadBoardSerial()));
                text += array6[3].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array6[11].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }
            else
            {
                byte[] array7 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                text += array7[2].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array7[14].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }

            if (z)
            {
                // LoadPrimaryKey replaces BuildKey's LoadDiskSerial in this fifth segment.
                byte[] array8 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadPrimaryKey()));
                text += array8[3].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array8[11].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }
            else
            {
                byte[] array9 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                text += array9[1].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text = text + array9[9].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494)) + Helpers.AesAlgorithmFactory.KqT1ttjTA(498);
            }

            // The closing segment matches BuildKey's exactly, so it differs between the two
            // methods only through the text it is computed from when disabled.
            if (ab)
            {
                byte[] array10 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadSystemModel()));
                text += array10[3].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text += array10[11].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
            }
            else
            {
                byte[] array11 = Helpers.AesAlgorithmFactory.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                text += array11[6].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
                text += array11[8].ToString(Helpers.AesAlgorithmFactory.KqT1ttjTA(2494));
            }

            return text;
        }
    }
}
