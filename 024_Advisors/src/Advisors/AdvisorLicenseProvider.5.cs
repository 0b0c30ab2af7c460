/*
 * Builds machine-bound license key strings from hardware identifiers for the license provider. On
 * macOS each of the three methods passes its flags to GetMachineKey. Elsewhere the key has six
 * segments. Each segment is two byte values rendered with the format string from KqT1ttjTA(2074),
 * and the first five are followed by the separator from KqT1ttjTA(104). Each flag decides whether
 * its segment comes from a hardware value or is derived from the text built so far, so a segment
 * can depend on those before it. BuildLicenseKey can instead cut up the static collectionAdvisor
 * string through FormatLicenseKey, reading it under the lock on _CallbackIssuer.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Advisors
{
    internal partial class AdvisorLicenseProvider : LicenseProvider
    {
        internal static string BuildLicenseKey(bool l, bool s, bool u, bool x, bool @as, bool aw, bool ax)
        {
            // macOS takes its own path. The first six flags go to GetMachineKey with true as the
            // last argument, and ax is not passed on.
            bool flag = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
            string result;
            if (flag)
            {
                result = GetMachineKey(l, s, u, x, @as, aw, true);
            }
            else
            {
                // The field is copied to a local and locked. The lock covers both the test of
                // collectionAdvisor and the Substring calls that use it, so a writer holding the
                // same lock cannot change it between the length check and the cut.
                object _CallbackIssuer = AdvisorLicenseProvider._CallbackIssuer;
                lock (_CallbackIssuer)
                {
                    // 29 is the shortest string FormatLicenseKey can cut, because its last group
                    // is Substring(25, 4), which reads up to index 28. A null or shorter string
                    // falls through to the hardware path below.
                    bool flag3 = ax && AdvisorLicenseProvider.collectionAdvisor != null && AdvisorLicenseProvider.collectionAdvisor.Length >= 29;
                    if (flag3)
                    {
                        // Arguments shift by one place. FormatLicenseKey's s receives l, its u
                        // receives s, and so on, so its aw (first group) is driven by this
                        // method's @as. That matches the segment order built from hardware below.
                        result = AdvisorLicenseProvider.FormatLicenseKey(AdvisorLicenseProvider.collectionAdvisor, l, s, u, x, @as, aw);
                    }
                    else
                    {
                        string text = "";
                        bool flag7 = @as;
                        if (flag7)
                        {
                            // The UUID is turned into UTF-16 bytes before xUvBH0yf5. Only entries
                            // 3 and 11 of the returned array are kept, each formatted with the
                            // same format string, and the separator is then appended.
                            byte[] bytes = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadUuid()));
                            text = bytes[3].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                            text = string.Concat(new string[]
                            {
                                text,
                                bytes[11].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                                Resources2.StringLookup.KqT1ttjTA(104)
                            });
                        }
                        else
                        {
                            // With @as false the first segment is the fixed string from
                            // KqT1ttjTA(2082). It becomes the seed that every later derived
                            // segment is computed from.
                            text = Resources2.StringLookup.KqT1ttjTA(2082);
                        }
                        bool flag8 = l;
                        if (flag8)
                        {
                            // The primary serial gives segment two from the same entries 3 and 11
                            // used by every hardware segment in this method.
                            byte[] bytes2 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadPrimarySerial()));
                            text += bytes2[3].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                            text = string.Concat(new string[]
                            {
                                text,
                                bytes2[11].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                                Resources2.StringLookup.KqT1ttjTA(104)
                            });
                        }
                        else
                        {
                            // Without the primary serial, the segment is derived from the UTF-16
                            // bytes of the key text so far, using entries 6 and 7. Any change to
                            // an earlier segment therefore changes this one. The fallback branches
                            // read entries as high as 15, so the array from xUvBH0yf5 must hold at
                            // least 16 entries.
                            byte[] bytes3 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                            text += bytes3[6].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                            text = string.Concat(new string[]
                            {
                                text,
                                bytes3[7].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                                Resources2.StringLookup.KqT1ttjTA(104)
                            });
                        }
                        bool flag9 = s;
                        if (flag9)
                        {
                            byte[] bytes4 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadBoardId()));
                            text += bytes4[3].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                            text = string.Concat(new string[]
                            {
                                text,
                                bytes4[11].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                                Resources2.StringLookup.KqT1ttjTA(104)
                            });
                        }
                        else
                        {
                            // The board id fallback uses entries 15 and 7. The later fallbacks use
                            // 2 and 14 for the CPU id, 1 and 9 for the drive serial, and 6 and 8
                            // for the disk serial.
                            byte[] bytes5 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                            text += bytes5[15].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                            text = string.Concat(new string[]
                            {
                                text,
                                bytes5[7].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                                Resources2.StringLookup.KqT1ttjTA(104)
                            });
                        }
                        bool flag10 = u;
                        if (flag10)
                        {
                            // Segment four comes from the CPU id. It is appended to whatever
                            // segments one to three produced, whether read from hardware or
                            // derived.
                            byte[] bytes6 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadCpuId()));
                            text += bytes6[3].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                            text = string.Concat(new string[]
                            {
                                text,
                                bytes6[11].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                                Resources2.StringLookup.KqT1ttjTA(104)
                            });
                        }
                        else
                        {
                            byte[] bytes7 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                            text += bytes7[2].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                            text = string.Concat(new string[]
                            {
                                text,
                                bytes7[14].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                                Resources2.StringLookup.KqT1ttjTA(104)
                            });
                        }
                        bool flag11 = x;
                        if (flag11)
                        {
                            // Segment five comes from the drive serial, or, with x false, from
                            // entries 1 and 9 of the text built so far.
                            byte[] bytes8 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadDriveSerial()));
                            text += bytes8[3].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                            text = string.Concat(new string[]
                            {
                                text,
                                bytes8[11].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                                Resources2.StringLookup.KqT1ttjTA(104)
                            });
                        }
                        else
                        {
                            byte[] bytes9 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                            text += bytes9[1].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                            text = string.Concat(new string[]
                            {
                                text,
                                bytes9[9].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                                Resources2.StringLookup.KqT1ttjTA(104)
                            });
                        }
                        // The disk serial segment is last and gets no separator. With all six
                        // flags true, the key is six pairs of formatted bytes joined by five
                        // separators.
                        bool flag12 = aw;
                        if (flag12)
                        {
                            byte[] bytes10 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadDiskSerial()));
                            text += bytes10[3].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                            text += bytes10[11].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        }
                        else
                        {
                            byte[] bytes11 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                            text += bytes11[6].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                            text += bytes11[8].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        }
                        result = text;
                    }
                }
            }
            return result;
        }

        internal static string FormatLicenseKey(string l, bool s, bool u, bool x, bool @as, bool aw, bool ax)
        {
            bool flag = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
            string result;
            if (flag)
            {
                // On macOS l is not read. The six flags go to GetMachineKey with true, and unlike
                // in the other two methods, ax is forwarded here.
                result = GetMachineKey(s, u, x, @as, aw, ax, true);
            }
            else
            {
                string text = "";
                bool flag3 = aw;
                if (flag3)
                {
                    // A copied group gets the same separator as a hardware segment, so copied and
                    // derived segments can be mixed in one key.
                    text = l.Substring(0, 4) + Resources2.StringLookup.KqT1ttjTA(104);
                }
                else
                {
                    // A clear aw gives the same fixed first segment as BuildLicenseKey with @as
                    // false, so later derived segments start from the same seed.
                    text = Resources2.StringLookup.KqT1ttjTA(2082);
                }
                bool flag4 = s;
                if (flag4)
                {
                    text = text + l.Substring(5, 4) + Resources2.StringLookup.KqT1ttjTA(104);
                }
                else
                {
                    // A group that is not copied is derived from the text so far with the same
                    // index pair as the matching fallback in BuildLicenseKey, here 6 and 7.
                    // Whenever the earlier segments agree, this segment agrees too.
                    byte[] bytes = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                    text += bytes[6].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                    text = string.Concat(new string[]
                    {
                        text,
                        bytes[7].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                        Resources2.StringLookup.KqT1ttjTA(104)
                    });
                }
                bool flag5 = u;
                if (flag5)
                {
                    // The third group, at offsets 10 to 13, fills segment three, which
                    // BuildLicenseKey takes from the CPU id.
                    text = text + l.Substring(10, 4) + Resources2.StringLookup.KqT1ttjTA(104);
                }
                else
                {
                    // This fallback uses entries 15 and 7, like the board id fallback in
                    // BuildLicenseKey.
                    byte[] bytes2 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                    text += bytes2[15].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                    text = string.Concat(new string[]
                    {
                        text,
                        bytes2[7].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                        Resources2.StringLookup.KqT1ttjTA(104)
                    });
                }
                bool flag6 = x;
                if (flag6)
                {
                    // The group at offsets 15 to 18 fills segment four, and its fallback below
                    // uses entries 2 and 14.
                    text = text + l.Substring(15, 4) + Resources2.StringLookup.KqT1ttjTA(104);
                }
                else
                {
                    byte[] bytes3 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                    text += bytes3[2].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                    text = string.Concat(new string[]
                    {
                        text,
                        bytes3[14].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                        Resources2.StringLookup.KqT1ttjTA(104)
                    });
                }
                bool flag7 = @as;
                if (flag7)
                {
                    // The group at offsets 20 to 23 fills segment five, and its fallback below
                    // uses entries 1 and 9.
                    text = text + l.Substring(20, 4) + Resources2.StringLookup.KqT1ttjTA(104);
                }
                else
                {
                    byte[] bytes4 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                    text += bytes4[1].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                    text = string.Concat(new string[]
                    {
                        text,
                        bytes4[9].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                        Resources2.StringLookup.KqT1ttjTA(104)
                    });
                }
                bool flag8 = ax;
                if (flag8)
                {
                    // The last group, offsets 25 to 28, is added without a separator. This is the
                    // step that needs l to have at least 29 characters.
                    text += l.Substring(25, 4);
                }
                else
                {
                    // The fallback for the last segment uses entries 6 and 8 and also ends without
                    // a separator.
                    byte[] bytes5 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                    text += bytes5[6].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                    text += bytes5[8].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                }
                result = text;
            }
            return result;
        }

        /// <summary>
        /// Builds a key in the same segment order, with the same fallbacks, as BuildLicenseKey. The
        /// third segment comes from LoadMacAddress instead of LoadBoardId, and the fifth from
        /// ResolveKeys instead of LoadDriveSerial.
        /// </summary>
        internal static string BuildImportedLicenseKey(bool l, bool s, bool u, bool x, bool @as, bool aw, bool ax)
        {
            bool flag = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
            string result;
            if (flag)
            {
                // On macOS the result is the same GetMachineKey call BuildLicenseKey makes for the
                // same flags.
                result = GetMachineKey(l, s, u, x, @as, aw, true);
            }
            else
            {
                // This is the same _CallbackIssuer object BuildLicenseKey locks, so calls to the
                // two builders are serialized through these steps.
                object _CallbackIssuer = AdvisorLicenseProvider._CallbackIssuer;
                lock (_CallbackIssuer)
                {
                    bool flag3 = ax && AdvisorLicenseProvider.importerAdvisor != null && AdvisorLicenseProvider.importerAdvisor.Length >= 29;
                    if (flag3)
                    {
                        AdvisorLicenseProvider.FormatLicenseKey(AdvisorLicenseProvider.importerAdvisor, l, s, u, x, @as, aw);
                    }
                    string text = "";
                    bool flag7 = @as;
                    if (flag7)
                    {
                        // As in BuildLicenseKey, entries 3 and 11 of the array built from the
                        // UUID's UTF-16 bytes form the first segment.
                        byte[] bytes = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadUuid()));
                        text = bytes[3].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        text = string.Concat(new string[]
                        {
                            text,
                            bytes[11].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                            Resources2.StringLookup.KqT1ttjTA(104)
                        });
                    }
                    else
                    {
                        // A clear @as uses the same fixed seed string as the other builders.
                        text = Resources2.StringLookup.KqT1ttjTA(2082);
                    }
                    bool flag8 = l;
                    if (flag8)
                    {
                        byte[] bytes2 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadPrimarySerial()));
                        text += bytes2[3].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        text = string.Concat(new string[]
                        {
                            text,
                            bytes2[11].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                            Resources2.StringLookup.KqT1ttjTA(104)
                        });
                    }
                    else
                    {
                        byte[] bytes3 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                        text += bytes3[6].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        text = string.Concat(new string[]
                        {
                            text,
                            bytes3[7].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                            Resources2.StringLookup.KqT1ttjTA(104)
                        });
                    }
                    bool flag9 = s;
                    if (flag9)
                    {
                        // The MAC address replaces the board id. The fallback pair 15 and 7 is
                        // unchanged, so with s false both builders give the same third segment for
                        // the same earlier text.
                        byte[] bytes4 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadMacAddress()));
                        text += bytes4[3].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        text = string.Concat(new string[]
                        {
                            text,
                            bytes4[11].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                            Resources2.StringLookup.KqT1ttjTA(104)
                        });
                    }
                    else
                    {
                        byte[] bytes5 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                        text += bytes5[15].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        text = string.Concat(new string[]
                        {
                            text,
                            bytes5[7].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                            Resources2.StringLookup.KqT1ttjTA(104)
                        });
                    }
                    bool flag10 = u;
                    if (flag10)
                    {
                        // Segment four comes from the CPU id, exactly as in BuildLicenseKey.
                        byte[] bytes6 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadCpuId()));
                        text += bytes6[3].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        text = string.Concat(new string[]
                        {
                            text,
                            bytes6[11].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                            Resources2.StringLookup.KqT1ttjTA(104)
                        });
                    }
                    else
                    {
                        byte[] bytes7 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                        text += bytes7[2].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        text = string.Concat(new string[]
                        {
                            text,
                            bytes7[14].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                            Resources2.StringLookup.KqT1ttjTA(104)
                        });
                    }
                    bool flag11 = x;
                    if (flag11)
                    {
                        // ResolveKeys supplies the fifth segment, where BuildLicenseKey reads
                        // LoadDriveSerial. The entries taken are again 3 and 11.
                        byte[] bytes8 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(ResolveKeys()));
                        text += bytes8[3].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        text = string.Concat(new string[]
                        {
                            text,
                            bytes8[11].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                            Resources2.StringLookup.KqT1ttjTA(104)
                        });
                    }
                    else
                    {
                        byte[] bytes9 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                        text += bytes9[1].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        text = string.Concat(new string[]
                        {
                            text,
                            bytes9[9].ToString(Resources2.StringLookup.KqT1ttjTA(2074)),
                            Resources2.StringLookup.KqT1ttjTA(104)
                        });
                    }
                    bool flag12 = aw;
                    if (flag12)
                    {
                        // The disk serial closes the key with two formatted bytes and no
                        // separator, as in BuildLicenseKey.
                        byte[] bytes10 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(LoadDiskSerial()));
                        text += bytes10[3].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        text += bytes10[11].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                    }
                    else
                    {
                        // The last fallback uses entries 6 and 8 of the text built so far, with no
                        // trailing separator.
                        byte[] bytes11 = Resources2.StringLookup.xUvBH0yf5(Encoding.Unicode.GetBytes(text));
                        text += bytes11[6].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                        text += bytes11[8].ToString(Resources2.StringLookup.KqT1ttjTA(2074));
                    }
                    result = text;
                }
            }
            return result;
        }
    }
}
