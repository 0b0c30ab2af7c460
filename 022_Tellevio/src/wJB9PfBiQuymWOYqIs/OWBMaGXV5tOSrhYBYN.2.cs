/*
 * Derives machine-bound serial strings for a license provider, and supplies the hardware readings
 * and file helpers behind them. gUlGHGFekG takes a cached or freshly read machine value and salts
 * it with ha. It passes the result through H4WG9xLYDJ and optionally lsiGVy36DM, then renders 16
 * bytes as a grouped string; rXCGacPDdw does the same starting from a constant instead of a
 * machine value. The machine readings come from getters that run queries through
 * DWAVFtRE6TYeXcfdJq and read properties with MuhG5DYER9 or PoQGIDaR6u. Each getter stores its
 * result in static fields behind a bool flag, so later calls return the first answer. UfMGxhyRN2
 * also walks Ethernet adapters and records two bytes derived from each address for pxDGrFZVPb to
 * test against, while the file helpers read and write whole files and turn failures into 0 or an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace wJB9PfBiQuymWOYqIs
{
    internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
    {

        #region Methods
        /// <summary>
        /// Builds a serial from ha and a constant alone, without any machine reading. The constant
        /// is salted with ha when ha is non-empty and passed through H4WG9xLYDJ. Its first 16
        /// UTF-16 bytes are rendered with the same format and grouping that gUlGHGFekG uses, so
        /// both methods yield serials of the same shape.
        /// </summary>
        internal static void rXCGacPDdw(string ha, out string sn)
        {
            string valKey = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8924);

            // An empty ha leaves the constant unsalted; a null ha throws here, because Length is
            // read before any check.
            if (ha.Length > 0)
            {
                valKey = ha + valKey;
            }

            valKey = H4WG9xLYDJ(valKey);

            // Encoding.Unicode is UTF-16 little-endian, two bytes per character, so the 16 bytes
            // read below cover only the first eight characters returned by H4WG9xLYDJ; a shorter
            // result makes arrVal[i] throw IndexOutOfRangeException.
            byte[] arrVal = System.Text.Encoding.Unicode.GetBytes(valKey);

            valKey = "";

            // Each byte is formatted with the 8722 format string and appended in order, so this
            // part of the serial depends on the byte sequence alone.
            for (int i = 0; i < 16; i++)
            {
                valKey = valKey + arrVal[i].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
            }

            valKey = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9008) + valKey +
                VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9014);
            // Each Insert position counts characters in the string as it stands after the previous
            // insert, so the four separators land at increasing offsets. Reordering these calls or
            // changing the prefix length moves every group boundary, and a string shorter than an
            // offset makes Insert throw ArgumentOutOfRangeException.
            valKey = valKey.Insert(9, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738));

            valKey = valKey.Insert(14, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738));

            valKey = valKey.Insert(19, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738));

            valKey = valKey.Insert(24, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738));

            sn = valKey;

        }
        /// <summary>
        /// Produces the machine-bound serial with the extra lsiGVy36DM scrambling step switched on.
        /// </summary>
        internal static void YrJGwhsjWc(string ha, out string sn)
        {
            gUlGHGFekG(ha, true, out sn);
        }

        /// <summary>
        /// Chooses the machine value, appends a constant, salts the result with ha when non-empty
        /// and transforms it with H4WG9xLYDJ. It then optionally scrambles the UTF-16 bytes with
        /// lsiGVy36DM and formats the first 16 bytes exactly as rXCGacPDdw does.
        /// </summary>
        private static void gUlGHGFekG(string ha, bool bHash, out string sn)
        {
            string valKey = "";

            // A non-null m_Service of at least 29 characters is used as it is, and no hardware
            // reading is taken.
            if (m_Service != null && m_Service.Length >= 29)
            {
                valKey = m_Service;
            }
            else
            {
                // The fallbacks run only when the earlier getter throws; an empty string returned
                // by z3MGkgdwyT is used as it is and does not lead on to M5sGp1Oc4A.
                try
                {
                    valKey = z3MGkgdwyT();
                }
                catch
                {
                    try
                    {
                        valKey = M5sGp1Oc4A();
                    }
                    catch
                    {
                        try
                        {
                            valKey = MgLGlhgHN2();
                        }
                        catch
                        {
                            valKey = "";
                        }
                    }
                }
            }

            // The constant is appended whatever the reading returned, including the empty string
            // left by the last catch.
            valKey += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9020);

            if (ha.Length > 0)
            {
                valKey = ha + valKey;
            }

            valKey = H4WG9xLYDJ(valKey);

            byte[] arrVal = System.Text.Encoding.Unicode.GetBytes(valKey);

            // lsiGVy36DM returns an array of the same length as its input, so the 16-byte read
            // below has the same length precondition whether or not hashing is on.
            if (bHash == true)
            {
                arrVal = lsiGVy36DM(arrVal);
            }

            valKey = "";

            for (int i = 0; i < 16; i++)
            {
                valKey = valKey + arrVal[i].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
            }

            valKey = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9008) + valKey + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9014);

            valKey = valKey.Insert(9, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738));

            valKey = valKey.Insert(14, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738));

            valKey = valKey.Insert(19, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738));

            valKey = valKey.Insert(24, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738));

            sn = valKey;
        }


        /// <summary>
        /// Scrambles a byte array into one of the same length. A 64-bit FNV-1a pass over all input
        /// bytes seeds a xorshift generator, and each input byte is XORed with the low byte of the
        /// generator's multiplied output and with the low byte of i * 131. Because the seed depends
        /// on every input byte, each output byte depends on the whole input, not only on its own
        /// position. The same input always gives the same output.
        /// </summary>
        private static byte[] lsiGVy36DM(byte[] hash)
        {

            // These are the standard 64-bit FNV offset basis and FNV prime, and XOR before
            // multiply is the FNV-1a order.
            ulong fnvOffset = 14695981039346656037UL;
            ulong fnvPrime = 1099511628211UL;

            for (int i = 0; i < hash.Length; i++)
            {
                fnvOffset ^= hash[i];
                fnvOffset *= fnvPrime;
            }

            // An empty input yields an empty array, which makes the 16-byte loop in gUlGHGFekG
            // throw.
            byte[] arrR = new byte[hash.Length];

            for (int i = 0; i < hash.Length; i++)
            {

                // The shifts 12, 25 and 27 followed by the multiply below match the xorshift64*
                // generator; the state advances once per output byte, so byte i uses the state
                // after i + 1 advances.
                fnvOffset ^= fnvOffset >> 12;
                fnvOffset ^= fnvOffset << 25;
                fnvOffset ^= fnvOffset >> 27;

                ulong mix = fnvOffset * 2685821657736338717UL;
                // The casts keep only low bytes. For example, at i = 2, i * 131 = 262, whose low
                // byte is 6; at i = 1 the term is 131.
                arrR[i] = (byte)(hash[i] ^ (byte)(mix) ^ (byte)(i * 131));
            }

            return arrR;
        }
        #region File
        /// <summary>
        /// Writes _data through AIeG4IAk8H and returns the byte count it reports, or 0 when it
        /// throws. Note that this method takes path, file name, then data, while AIeG4IAk8H takes
        /// data first.
        /// </summary>
        internal static uint lDUG6aUHDG(string path, string fName, string _data)
        {
            try
            {
                return AIeG4IAk8H(_data, path, fName);
            }
            catch
            {
            }
            // Zero means either a thrown error or a write that reported failure; callers cannot
            // tell the two apart.
            return 0u;
        }
        /// <summary>
        /// Reads a file through gXtGLNPXtl and returns an empty string in place of the exception
        /// raised when opening fails.
        /// </summary>
        internal static string g4pGXg4BBg(string path, string file)
        {
            try
            {
                return gXtGLNPXtl(path, file);
            }
            catch
            {
            }
            return "";

        }
        #endregion

        /// <summary>
        /// Builds an XGV4pgQQ4BBgIihVxiJ from ha_StrongName and loads its state from the XML text
        /// str with FromXmlString.
        /// </summary>
        internal static OWBMaGXV5tOSrhYBYN.XGV4pgQQ4BBgIihVxiJ zihGBVxiJK(string str, int ha_StrongName)
        {
            OWBMaGXV5tOSrhYBYN.XGV4pgQQ4BBgIihVxiJ object_0 = new OWBMaGXV5tOSrhYBYN.XGV4pgQQ4BBgIihVxiJ(ha_StrongName);
            object_0.FromXmlString(str);
            return object_0;
        }
        /// <summary>
        /// Passes the hash and signature bytes to gWmNdfFgAA on the given object and returns its
        /// result unchanged.
        /// </summary>
        internal static bool mR0GiY5I1k(OWBMaGXV5tOSrhYBYN.XGV4pgQQ4BBgIihVxiJ hrCheckStro, byte[] valhash, byte[] valsig)
        {
            return hrCheckStro.gWmNdfFgAA(valhash, valsig);
        }

        /// <summary>
        /// Reads a whole file into a byte array sized from the stream length at open time.
        /// FileShare.Read lets other readers keep the file open but refuses writers while it is
        /// being read.
        /// </summary>
        internal static byte[] kaCGSCmCNC(string fileName)
        {

            byte[] bytes;
            using (FileStream fileStream = new FileStream(fileName, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int offset = 0;
                int remained = (int)fileStream.Length;

                bytes = new byte[remained];

                // FileStream.Read may return fewer bytes than requested, so the loop keeps reading
                // from the advanced offset until the remaining count reaches zero.
                while (remained > 0)
                {
                    int read = fileStream.Read(bytes, offset, remained);
                    offset += read;
                    remained -= read;
                }
            }

            return bytes;
        }

        /// <summary>
        /// FileMode.Create makes a new file or truncates an existing one, so the file ends up
        /// holding exactly data; a null data throws when Length is read.
        /// </summary>
        public static void CjyG2mxDph(string fileName, byte[] data)
        {
            using (FileStream fileStream = new FileStream(fileName, System.IO.FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                byte[] bytes = data;

                fileStream.Write(bytes, 0, bytes.Length);
            }
        }
        #endregion


        #region main
        /// <summary>
        /// Opens path joined to file with the 9104 separator and treats a UInt32.MaxValue handle as
        /// failure. It then sizes a buffer with eCkGblfmGk, fills it with XJFGNrKksc, closes the
        /// handle with OIKGT8CtXs and decodes the bytes as ASCII.
        /// </summary>
        private static string gXtGLNPXtl(string path, string file)
        {
            UInt32 fHandle = k2OGyLh7Kw(path + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9104) + file, rules, 1u, IntPtr.Zero, 3u, 0u, IntPtr.Zero);

            if (fHandle != UInt32.MaxValue)
            {
                UInt32 fSize = eCkGblfmGk(fHandle, IntPtr.Zero);
                byte[] buffer = new byte[(int)fSize];
                UInt32 NumberOfBytesRead = 0u;
                XJFGNrKksc(fHandle, buffer, fSize, ref NumberOfBytesRead, IntPtr.Zero);
                OIKGT8CtXs(fHandle);

                // ASCII decoding turns any byte above 127 into a question mark, so only 7-bit text
                // comes back unchanged.
                return Encoding.ASCII.GetString(buffer, 0, buffer.Length);
            }
            // The exception carries only the path, and g4pGXg4BBg converts it into an empty
            // result.
            throw new Exception(path);
        }

        /// <summary>
        /// Encodes value as ASCII and opens the target with m_Order and different mode arguments
        /// than the read path uses. It writes the bytes with U8fGgmaa6b, closes the handle, and
        /// returns the count written, or 0 when the write reports false.
        /// </summary>
        private static UInt32 AIeG4IAk8H(string value, string path, string fName)
        {
            UInt32 NumberOfBytesRead = 0u;
            // Characters outside ASCII are written as question marks, so the file holds exactly
            // one byte per character of value.
            byte[] Data = System.Text.Encoding.ASCII.GetBytes(value);
            UInt32 fHandle = k2OGyLh7Kw(

                path + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9104) + fName, m_Order, 2u, IntPtr.Zero, 2u, 0u, IntPtr.Zero);

            bool b = U8fGgmaa6b(fHandle, Data, (UInt32)Data.Length, ref NumberOfBytesRead, IntPtr.Zero);

            // The handle is closed before the result is checked, so it is released on both
            // outcomes.
            OIKGT8CtXs(fHandle);

            if (b == false)
            {
                return 0u;
            }

            return NumberOfBytesRead;
        }

        #region Get
        /// <summary>
        /// Runs a query through DWAVFtRE6TYeXcfdJq once per process. It stores in _Struct the first
        /// non-empty value of one property and in producer the first non-empty value of another;
        /// later calls return the cached _Struct without querying.
        /// </summary>
        private static string MgLGlhgHN2()
        {
            if (_List == false)
            {
                try
                {
                    string temp = string.Empty;
                    string defValue = string.Empty;
                    DvBbypcVpxiOkLsNA8 data = new DWAVFtRE6TYeXcfdJq(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9110), VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9144)).TZw21JEm8n();
                    foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 item in data)
                    {
                        // Items are taken in enumeration order. A null property is skipped, an
                        // empty one resets temp to defValue so the next item is tried, and the
                        // first non-empty value ends the loop; a throw from one item is swallowed
                        // and the next item is tried.
                        if (temp == string.Empty)
                        {
                            try
                            {
                                if (item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9144)] != null)
                                {
                                    temp = item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9144)].ToString();
                                    if (temp.Length == 0)
                                    {
                                        temp = defValue;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch
                            { }
                        }
                    }

                    _Struct = temp;


                    // The same result set is walked a second time for the other property; this
                    // loop writes producer only while producer equals string.Empty, so a value
                    // already present is kept.
                    foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 item in data)
                    {
                        if (producer == string.Empty)
                        {
                            try
                            {
                                if (item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9170)] != null)
                                {
                                    producer = item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9170)].ToString();
                                    if (producer.Length == 0)
                                    {
                                        producer = defValue;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch
                            { }
                        }
                    }
                }
                catch
                { }

                // The flag is set even when the query threw, so a failed reading is not retried
                // and _Struct keeps whatever value it had.
                _List = true;
            }
            if (_Struct == string.Empty)
            {
                _Struct = "";
            }
            return _Struct;
        }

        /// <summary>
        /// Runs MgLGlhgHN2 first so both caches are filled, then returns producer when one was
        /// found and _Struct otherwise.
        /// </summary>
        private static string cV2GA0ffrw()
        {
            MgLGlhgHN2();
            if (string.IsNullOrEmpty(producer))
            {
                return _Struct;
            }
            return producer;
        }

        private static string z3MGkgdwyT()
        {
            if (_Visitor == false)
            {
                // The flag is set before the query, so even a query that throws is never repeated.
                _Visitor = true;
                try
                {
                    var _manObj = tZqGqxP98E(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9206));

                    // The concatenation order is fixed; swapping the property reads would change
                    // this machine value and any serial gUlGHGFekG builds from it.
                    error = MuhG5DYER9(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9240)) + MuhG5DYER9(_manObj,
                    VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9258)) +
                    MuhG5DYER9(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9286));
                    @class = PoQGIDaR6u(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9240)) +
                    PoQGIDaR6u(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9258)) +
                    PoQGIDaR6u(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9286));
                }
                catch
                { }

                if (error == string.Empty)
                {
                    error = "";
                }
            }
            return error;
        }

        private static string eISGmmWrpW()
        {
            z3MGkgdwyT();
            if (string.IsNullOrEmpty(@class))
            {
                return error;
            }
            return @class;
        }

        /// <summary>
        /// Resolves an identifier once per process. KDnG3fOg0S is tried first; only when it returns
        /// an empty string does a query run, which takes the first item whose 9384 property
        /// lower-cased equals a constant and whose 9418 property is non-empty.
        /// </summary>
        private static string qyDGh3adni()
        {
            if (m_Advisor == false)
            {
                try
                {
                    string value = KDnG3fOg0S();

                    if (value.Length == 0)
                    {
                        value = string.Empty;
                        var data = new DWAVFtRE6TYeXcfdJq(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9314));
                        var manObj = data.TZw21JEm8n();
                        foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 item in manObj)
                        {
                            // The loop stops as soon as value holds a match, so the first
                            // qualifying item in enumeration order wins.
                            if (value != string.Empty)
                            {
                                break;
                            }
                            try
                            {
                                if (item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9384)] != null &&
                                    item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9384)]
                                    .ToString().ToLower() == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9406) &&
                                    item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9418)] !=
                                    null && item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9418)].ToString().Length >
                                    0)
                                {
                                    // The match is upper-cased and the 9104 separator is removed,
                                    // the same separator that UfMGxhyRN2 strips from its list
                                    // entries.
                                    value = item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9418)].ToString()
                                        .ToUpper();
                                    value = value.Replace(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9104), "");
                                }
                            }
                            catch
                            { }
                        }
                    }
                    interceptor = value;
                }
                catch
                { }

                // m_Advisor is set even when KDnG3fOg0S throws; in that case interceptor is left
                // as it was.
                m_Advisor = true;
            }
            if (interceptor == string.Empty)
            {
                interceptor = "";
            }
            return interceptor;
        }

        /// <summary>
        /// Answers from _ComposerComposer, which UfMGxhyRN2 fills, so values only become visible
        /// here after that method has run.
        /// </summary>
        internal static bool pxDGrFZVPb(string val)
        {
            if (_ComposerComposer.Contains(val))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks a network address once per process. It lists addresses from a three-argument query
        /// and records two derived bytes per Ethernet adapter in _ComposerComposer. Among the
        /// adapters on that list, it keeps the one with the lowest IPv4 interface index, formatted
        /// as byte pairs joined by the 6738 separator, and falls back to qyDGh3adni when none
        /// matches.
        /// </summary>
        private static string UfMGxhyRN2()
        {
            if (_ValComposer == false)
            {
                try
                {
                    List<string> lsVal = new List<string>();
                    var manObj = new DWAVFtRE6TYeXcfdJq(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9442), VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9486), VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9534));
                    foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 item in manObj.TZw21JEm8n())
                    {
                        // An item counts only when its 9650 property contains the 9676 constant
                        // and its 9688 property is non-null. The 9104 separator is stripped so
                        // entries compare directly with PhysicalAddress.ToString text, which has
                        // no separators.
                        if (item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9650)] != null &&
                            item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9650)].ToString().Contains(
                            VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9676)) &&
                            item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9688)] != null)
                        {
                            string stt = item[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9688)].ToString()
                                .Replace(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9104), "");
                            lsVal.Add(stt);
                        }
                    }
                    string pr = "";
                    int inter = int.MaxValue;
                    string st = "";
                    foreach (NetworkInterface adapt in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        // Only the three Ethernet interface types are considered, and each must
                        // support IPv4; every other interface type is ignored.
                        if (adapt.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                            || adapt.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx
                            || adapt.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
                        {
                            if (adapt.Supports(NetworkInterfaceComponent.IPv4))
                            {
                                // PhysicalAddress.ToString gives the address as consecutive
                                // uppercase hex digits, for example 001122334455 for a six-byte
                                // address.
                                string pd = adapt.GetPhysicalAddress().ToString();
                                try
                                {
                                    if (pd != null && pd.Length > 0)
                                    {
                                        st = "";
                                        if (pd.Length > 0)
                                        {
                                            // Splits the hex text into pairs: 001122334455 becomes
                                            // 00, 11, 22, 33, 44, 55 joined by the 6738 separator.
                                            // The integer division drops an odd trailing digit.
                                            for (int i = 0; i < pd.Length / 2; i++)
                                            {
                                                if (i > 0)
                                                {
                                                    st += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
                                                }
                                                st += pd.Substring(i * 2, 2);
                                            }
                                            // The bytes at indexes 3 and 11 of the xUvBH0yf5
                                            // output form the recorded value, so that output must
                                            // be at least 12 bytes long or the inner catch skips
                                            // this adapter.
                                            var pdBt = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(st));
                                            string ma =
                                                pdBt[3]
                                                .ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
                                            ma +=
                                                pdBt[11]
                                                .ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
                                            // If Add or the hashing throws, the inner catch
                                            // swallows it and the adapter still reaches the
                                            // listed-address check below.
                                            _ComposerComposer.Add(ma, ma);
                                        }
                                    }
                                }
                                catch { }
                                // The comparison uses the raw separator-free address. Among
                                // matches the strictly smaller Index wins, so on a tie the adapter
                                // enumerated first is kept.
                                if (lsVal.Contains(pd))
                                {
                                    var pr_ma = adapt.GetIPProperties().GetIPv4Properties();
                                    if (pr_ma != null && pr_ma.Index < inter)
                                    {
                                        inter = pr_ma.Index;
                                        pr = pd;
                                    }
                                }
                            }
                        }
                    }
                    st = "";
                    // An empty pr means no listed Ethernet adapter matched, and the result then
                    // comes from qyDGh3adni instead.
                    if (pr.Length > 0)
                    {
                        for (int i = 0; i < pr.Length / 2; i++)
                        {
                            if (i > 0)
                            {
                                st += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
                            }
                            st += pr.Substring(i * 2, 2);
                        }
                        proc = st;
                    }
                    else
                    {
                        proc = qyDGh3adni();
                    }
                }
                catch
                {
                    proc = qyDGh3adni();
                }
                // The flag is set only after proc has been assigned on either path, so later calls
                // return the cached proc.
                _ValComposer = true;
                if (proc == string.Empty)
                {
                    proc = "";
                }
            }
            return proc;
        }

        /// <summary>
        /// Returns the named property of the first item that yields it without throwing. A null
        /// value throws on ToString, which moves the search to the next item, while an empty string
        /// still ends the search; any failure of the enumeration itself gives "".
        /// </summary>
        internal static string MuhG5DYER9(OWBMaGXV5tOSrhYBYN.DvBbypcVpxiOkLsNA8 _manObj, string val)
        {
            string temp = "";
            try
            {
                foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 item in _manObj)
                {
                    if (temp == "")
                    {
                        try
                        {
                            temp = item[val].ToString();
                            break;
                        }
                        catch
                        {
                            temp = "";
                        }
                    }
                }
            }
            catch
            {
                temp = "";
            }

            return temp;
        }

        /// <summary>
        /// Looks first for val with the 9712 suffix and returns that value when it is non-empty;
        /// otherwise it repeats the plain lookup of MuhG5DYER9 for val.
        /// </summary>
        internal static string PoQGIDaR6u(OWBMaGXV5tOSrhYBYN.DvBbypcVpxiOkLsNA8 _manObj, string val)
        {
            string temp = "";
            string val_with_bit = val + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9712);

            try
            {
                foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 item in _manObj)
                {
                    if (temp == "")
                    {
                        try
                        {
                            // The first non-null suffixed value ends the loop even when it is
                            // empty, and in that case the plain property is used instead.
                            if (item[val_with_bit] != null)
                            {
                                temp = item[val_with_bit].ToString();
                                break;
                            }
                        }
                        catch
                        {
                            temp = "";
                        }
                    }
                }
            }
            catch
            {
                temp = "";
            }

            if (!string.IsNullOrEmpty(temp))
            {
                return temp;
            }

            try
            {
                foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 item in _manObj)
                {
                    if (temp == "")
                    {
                        try
                        {
                            temp = item[val].ToString();
                            break;
                        }
                        catch
                        {
                            temp = "";
                        }
                    }
                }
            }
            catch
            {
                temp = "";
            }

            return temp;
        }

        /// <summary>
        /// Constructs DWAVFtRE6TYeXcfdJq with the single name and returns the result of TZw21JEm8n.
        /// </summary>
        internal static OWBMaGXV5tOSrhYBYN.DvBbypcVpxiOkLsNA8 tZqGqxP98E(string name)
        {
            var data = new DWAVFtRE6TYeXcfdJq(name);
            return data.TZw21JEm8n();
        }

        #endregion

        /// <summary>
        /// Reads four properties of one query result once per process. _ParameterComposer
        /// concatenates the plain values from MuhG5DYER9, and databaseComposer concatenates, in the
        /// same order, the values chosen by PoQGIDaR6u; the method returns _ParameterComposer.
        /// </summary>
        private static string RJ3GtfFU19()
        {
            if (singletonComposer == false)
            {
                try
                {
                    // The flag is set first, so a throwing query is not retried; in that case only
                    // _ParameterComposer is reset to empty.
                    singletonComposer = true;
                    var _manObj = tZqGqxP98E(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9726));

                    _ParameterComposer = MuhG5DYER9(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9258)) +
                        MuhG5DYER9(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9750)) +
                        MuhG5DYER9(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9788)) +
                        MuhG5DYER9(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(1632));

                    databaseComposer = PoQGIDaR6u(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9258)) +
                        PoQGIDaR6u(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9750)) +
                        PoQGIDaR6u(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9788)) +
                        PoQGIDaR6u(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(1632));
                }
                catch
                {
                    _ParameterComposer = "";
                }
            }
            return _ParameterComposer;
        }

        /// <summary>
        /// Runs RJ3GtfFU19 first, then prefers databaseComposer and falls back to
        /// _ParameterComposer when it is null or empty.
        /// </summary>
        private static string d0wGYqr4vC()
        {
            RJ3GtfFU19();
            if (string.IsNullOrEmpty(databaseComposer))
            {
                return _ParameterComposer;
            }
            return databaseComposer;
        }

        /// <summary>
        /// Follows the same once-only pattern for a single property: predicateComposer gets the
        /// plain value and m_MapperComposer the choice made by PoQGIDaR6u.
        /// </summary>
        private static string MSBGKJFcph()
        {
            if (publisherComposer == false)
            {
                try
                {
                    publisherComposer = true;
                    var _manObj = tZqGqxP98E(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9814));

                    predicateComposer = MuhG5DYER9(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9286));

                    m_MapperComposer = PoQGIDaR6u(_manObj, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9286));
                }
                catch
                {
                    predicateComposer = "";
                }
            }
            return predicateComposer;
        }

        /// <summary>
        /// Runs MSBGKJFcph first, then prefers m_MapperComposer and falls back to
        /// predicateComposer.
        /// </summary>
        private static string rmXGcE37gN()
        {
            MSBGKJFcph();
            if (string.IsNullOrEmpty(m_MapperComposer))
            {
                return predicateComposer;
            }
            return m_MapperComposer;
        }

        /// <summary>
        /// Finds a value once per process by joining two queries. It collects the 9922 names from
        /// the first, skipping items whose 9942 property equals either of two constants. For each
        /// name in turn it then searches the second result for items whose 10064 property equals
        /// that name, and the first usable 9286 value is trimmed and cached.
        /// </summary>
        private static string M5sGp1Oc4A()
        {
            if (propertyComposer == false)
            {
                propertyComposer = true;
                m_PageComposer = "";
                try
                {
                    System.Collections.ArrayList lName = new System.Collections.ArrayList();
                    var process_Name = new DWAVFtRE6TYeXcfdJq(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9860));

                    DvBbypcVpxiOkLsNA8 data_manObj_pro = process_Name.TZw21JEm8n();

                    foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 item_pro in data_manObj_pro)
                    {
                        if (item_pro[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9922)] != null &&
                            item_pro[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9942)] != null && item_pro[
                            VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9942)]
                            .ToString() != VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9972) &&
                            item_pro[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9942)]
                            .ToString() != VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9982))
                        {
                            lName.Add(item_pro[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9922)].ToString());
                        }
                    }

                    var process = new DWAVFtRE6TYeXcfdJq(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9994));
                    var data_manObj = process.TZw21JEm8n();
                    foreach (string item_pro_name in lName)
                    {
                        foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 item_manObj in data_manObj)
                        {
                            if (item_manObj[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10064)] != null &&
                                item_manObj[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10064)]
                                .ToString() == item_pro_name && item_manObj[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9286)] != null)
                            {
                                var p = item_manObj[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9286)];
                                // A value that is empty or starts with character code 31, a
                                // control character, ends the search for this name and moves on to
                                // the next name rather than the next item.
                                if (p == null || p.ToString() == string.Empty || p.ToString()[0] == Convert.ToChar(31))
                                {
                                    break;
                                }
                                else
                                {
                                    m_PageComposer = p.ToString().Trim();
                                    // Only this path fills m_PageComposer; when no name matched,
                                    // the first call returns "" and later calls return
                                    // m_PageComposer, which is then also "".
                                    return m_PageComposer;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    m_PageComposer = "";
                }
                return "";
            }
            return m_PageComposer;
        }

        /// <summary>
        /// Reports whether val is present in m_InstanceComposer.
        /// </summary>
        internal static bool tnFG7wEvq0(string val)
        {
            if (m_InstanceComposer.Contains(val))
            {
                return true;
            }
            return false;
        }
        #endregion

    }
}
