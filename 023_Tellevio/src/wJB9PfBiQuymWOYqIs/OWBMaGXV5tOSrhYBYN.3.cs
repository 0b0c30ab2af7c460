/*
 * Builds short grouped text codes for this LicenseProvider and supplies the helpers it uses:
 * identifier lookups with cached results, file and stream input/output, and signature checks. For
 * a machine code, an identifier string is chosen first. It is either the _Adapter override or the
 * first lookup in a fallback chain that does not throw. That string is then combined with the
 * caller's text, passed through H4WG9xLYDJ, optionally run through Scramble, and cut to 16
 * formatted bytes with separators inserted. Each Query* method runs its search once per process
 * behind a static flag and caches the result in static fields. The matching Get* method prefers an
 * alternate value from the same search. GetNetworkAddress also fills m_CodeProxy, which
 * IsKnownAddressCode reads, so the codes only match after that method has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace wJB9PfBiQuymWOYqIs
{
    internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
    {
        /// <summary>
        /// Works the same way as ComposeMachineCode, but with a fixed string in place of a
        /// looked-up identifier and with no Scramble. The result therefore depends only on e, and
        /// the same e always gives the same code.
        /// </summary>
        internal static void BuildProductCode(string e, out string f) 
        {
                      string t=VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2232);
                      // An empty e leaves the fixed string as it is. A null e throws at e.Length.
                      if(e.Length>0)
                      {
                            t=e+t;
                      }
                      
                      t=H4WG9xLYDJ(t);

                      // Encoding.Unicode writes two bytes per character, so the 16 bytes read
                      // below come from the first 8 characters. A shorter result from H4WG9xLYDJ
                      // makes c_[i] throw IndexOutOfRangeException.
                      byte[] c_=Encoding.Unicode.GetBytes(t);
                      
                      t="";
                      
                      for(int i=0;i<16;i++)
                      {
                          t+=c_[i].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));
                      }
                      
                      t=VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2316)+t+VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2322);
                      
                      // Each Insert works on the string returned by the one before it, so indices
                      // 14, 19 and 24 are counted with the earlier inserted text already in place.
                      t=t.Insert(9, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60));
                      t=t.Insert(14, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60));
                      t=t.Insert(19, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60));
                      t=t.Insert(24, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60));

                      f=t;

                      return;
        }

        /// <summary>
        /// Always takes the scrambled path, so its codes differ from those that ComposeMachineCode
        /// gives with mode false for the same e.
        /// </summary>
        internal static void BuildMachineCode(string e, out string f) 
        {
                      ComposeMachineCode(e, true, out f);
        }

        private static void ComposeMachineCode(string e, bool mode, out string f) 
        {
                      string t="";
        
                      // A set _Adapter of 29 or more characters replaces every lookup. A null or
                      // shorter value is ignored, and the lookups run instead.
                      if(_Adapter!=null && _Adapter.Length>=29)
                      {
                            t=_Adapter;
                      }
                      else
                      {
                            // The chain moves to the next lookup only when a call throws. An empty
                            // string returned without an exception is kept and ends the chain.
                            // Each lookup also catches its own errors internally, so the later
                            // lookups are reached only through exceptions outside those blocks.
                            try
                            {
                              t=QueryProcessorIdentifier();
                            }
                            catch
                            {
                              try
                              {
                                t=QueryDriveIdentifier();
                              }
                              catch
                              {
                                try
                                {
                                    t=QueryPrimaryIdentifier();
                                }
                                catch
                                {
                                  t="";
                                }
                              }
                            }
                      }
        
                      // The suffix is appended before e is prefixed, so the string becomes e +
                      // identifier + suffix.
                      t+=VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2328);

                      if(e.Length>0)
                      {
                            t=e+t;
                      }
                      
                      t=H4WG9xLYDJ(t);

                      byte[] r_=Encoding.Unicode.GetBytes(t);

                      // When mode is false, the bytes are used unscrambled. The only caller here
                      // passes true.
                      if(mode)
                      {
                          r_=Scramble(r_);  
                      }
                      
                      t="";
                      
                      // As in BuildProductCode, 16 bytes require the transformed string to be at
                      // least 8 characters long.
                      for(int i=0;i<16;i++)
                      {
                          t+=r_[i].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));
                      }
                      
                      t=VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2316)+t+VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2322);
                      
                      t=t.Insert(9, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60));
                      t=t.Insert(14, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60));
                      t=t.Insert(19, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60));
                      t=t.Insert(24, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60));

                      f=t;
        }

        /// <summary>
        /// Returns a byte array of the same length in which each byte is XORed with a keystream
        /// derived from the input itself. The same input therefore always produces the same output.
        /// </summary>
        private static byte[] Scramble(byte[] bytes) 
        {
            byte[] crypt;

            // These are the 64-bit FNV-1a offset basis and prime. All input bytes are folded into
            // x, and the multiplication wraps modulo 2^64 in the default unchecked context.
            ulong x = 14695981039346656037;
            for (int i = 0; i < bytes.Length; i++)
            {
                x ^= bytes[i];
                x *= 1099511628211;            
            }

            crypt = new byte[bytes.Length];

            for (int i = 0; i < bytes.Length; i++)
            {
                // Xorshift steps advance the state once per output byte, and only the low byte of
                // the multiplied value is used.
                x ^= x >> 12;
                x ^= x << 25;
                x ^= x >> 27;
                var t2 = x * 2685821657736338717UL;
                // Casting i * 131 to byte keeps the low 8 bits. For example, i = 2 gives 262,
                // which becomes 6.
                crypt[i] = (byte)(bytes[i] ^ (byte)t2 ^ (byte)(i * 131));              
            }
      
            return crypt;
        }

        /// <summary>
        /// The arguments are reordered for WriteStream: n is the content, s is the file name and t
        /// is the appended name part. Any exception returns 0, the same value WriteStream returns
        /// on a failed write.
        /// </summary>
        internal static uint TryWriteStream(string s, string t, string n) 
        {
                     try
                     {
                        return WriteStream(n, s, t);
                     }
                     catch
                     {
                        return 0;
                     }
        }

        /// <summary>
        /// Returns an empty string on any exception, including the one ReadStream throws when the
        /// handle cannot be obtained.
        /// </summary>
        internal static string TryReadStream(string s, string t) 
        {
                     try
                     {
                        return ReadStream(s, t);
                     }
                     catch
                     {
                        return "";
                     }
        }

        /// <summary>
        /// Constructs the verifier with y, then loads its key from the XML text in x. Nothing
        /// catches errors here, so an exception from FromXmlString reaches the caller.
        /// </summary>
        internal static XGV4pgQQ4BBgIihVxiJ CreateVerifier(string x, int y) 
        {
             XGV4pgQQ4BBgIihVxiJ rsa = new XGV4pgQQ4BBgIihVxiJ(y);
             rsa.FromXmlString(x);
             return rsa;
        }

        /// <summary>
        /// Passes hash and signature straight to the verifier and returns its answer unchanged.
        /// </summary>
        internal static bool VerifySignature(XGV4pgQQ4BBgIihVxiJ rsa, byte[] hash, byte[] sign) 
        {
             return rsa.gWmNdfFgAA(hash, sign);
        }

        /// <summary>
        /// Opens the file read-only while letting other readers share it, and sizes the buffer from
        /// the file length cast to int.
        /// </summary>
        internal static byte[] ReadAllBytes(string s) 
        {
             byte[] bytes;
             using (FileStream fs = new FileStream(s, FileMode.Open, FileAccess.Read, FileShare.Read))
             {
                int pos = 0;
                int count = (int)fs.Length;
                bytes = new byte[count];

                // The loop is needed because Read may return fewer bytes than requested. pos and
                // count advance by whatever each call delivers until count reaches zero.
                while (0 < count)
                {
                    int n = fs.Read(bytes, pos, count);
                    pos += n;
                    count -= n;
                }

                fs.Close();
             }
             return bytes;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file or creates a new one, so the file afterwards
        /// holds exactly the given bytes. FileShare.Read lets others read while it is open.
        /// </summary>
        public static void CjyG2mxDph(string s, byte[] bytes) 
        {
             using (FileStream fs = new FileStream(s, FileMode.Create, FileAccess.Write, FileShare.Read))
             {
                fs.Write(bytes, 0, bytes.Length);
                fs.Close();
             }
        }

        private static string ReadStream(string filename, string winspector) 
        {
            // The path is filename, then the separator from KqT1ttjTA(2412), then winspector. The
            // returned handle is compared with 0xFFFFFFFF, which is treated as failure.
            uint f = k2OGyLh7Kw(filename + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2412) + winspector, m_Exporter, 1, IntPtr.Zero, 3, 0, IntPtr.Zero);
            if (f != 0xFFFFFFFF)
            {
                // The buffer is sized from eCkGblfmGk. The count that XJFGNrKksc writes into n is
                // not used afterwards, so the whole buffer is decoded.
                uint fs = eCkGblfmGk(f, IntPtr.Zero);
                byte[] buffer = new byte[fs];
                uint n = 0;

                XJFGNrKksc(f, buffer, fs, ref n, IntPtr.Zero);
                OIKGT8CtXs(f);

                // ASCII decoding turns any byte above 127 into '?'.
                return Encoding.ASCII.GetString(buffer, 0, buffer.Length);
            }
            else
            {
                // The exception message is the file name. TryReadStream turns this exception into
                // an empty string.
                throw new Exception(filename);
            }
        }

        private static uint WriteStream(string s, string filename, string winspector) 
        {
            uint n = 0;

            // ASCII encoding writes '?' for any character outside 0–127, so such text does not
            // read back unchanged.
            byte[] scode = Encoding.ASCII.GetBytes(s);

            uint f = k2OGyLh7Kw(filename + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2412) + winspector, _Watcher, 2, IntPtr.Zero, 2, 0, IntPtr.Zero);

            // Success is judged only from the return value of U8fGgmaa6b, and n holds the count it
            // reports.
            bool b = U8fGgmaa6b(f, scode, (uint)scode.Length, ref n, IntPtr.Zero);
            // The handle is closed before the result is checked, so it is released on both the
            // success and failure paths.
            OIKGT8CtXs(f);
            if (!b)
                return 0;

            return n;
        }

        private static string QueryPrimaryIdentifier() 
        {
            // The search runs only once. Later calls return the cached decorator without querying
            // again.
            if (m_Candidate == false)
            {
                try
                {
                    string t = string.Empty;

                    OWBMaGXV5tOSrhYBYN.DvBbypcVpxiOkLsNA8 candidates = (new OWBMaGXV5tOSrhYBYN.DWAVFtRE6TYeXcfdJq(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2418), VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2452))).TZw21JEm8n();

                    // The first candidate with a non-null, non-empty value for the KqT1ttjTA(2452)
                    // property wins. A candidate whose lookup throws is skipped.
                    foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 candidate in candidates)
                    {
                        if(t==string.Empty)
                        {
                           try
                           {
                              if(candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2452)]!=null)
                              {
                                 t=candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2452)].ToString();
                                 if(t.Length==0)
                                 {
                                     t=string.Empty;
                                 }
                                 else
                                 {
                                     break;
                                 }
                              }
                           }
                           catch
                           {
                           }
                        }
                    }

                    decorator = t;

                    // The same collection is scanned a second time for the KqT1ttjTA(2478)
                    // property. The value is stored in info, which is only filled while it is
                    // still empty.
                    foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 candidate in candidates)
                    {
                        if (info == string.Empty)
                        {
                            try
                            {
                                if (candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2478)] != null)
                                {
                                    info = candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2478)].ToString();
                                    if (info.Length == 0)
                                    {
                                        info = string.Empty;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
                // The flag is set after the try block, so a failed search is never retried.
                // decorator and info keep whatever they held when the search stopped.
                m_Candidate = true;
            }
            if (decorator == string.Empty)
            {
                decorator = "";
            }

            return decorator;
        }

        /// <summary>
        /// Runs the cached search, then prefers info and falls back to decorator when info is null
        /// or empty.
        /// </summary>
        private static string GetPrimaryIdentifier() 
        {
            QueryPrimaryIdentifier();

            if (string.IsNullOrEmpty(info))
                return decorator;

            return info;
        }

        private static string QueryProcessorIdentifier() 
        {
            if (m_ProxyProxy == false)
            {
                // The flag is set before the query, so a query that throws is also never repeated.
                m_ProxyProxy = true;
                try
                {
                  OWBMaGXV5tOSrhYBYN.DvBbypcVpxiOkLsNA8 candidates = Query(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2514));
                  // proc concatenates three properties read with ReadProperty. A missing property
                  // contributes an empty string rather than stopping the concatenation.
                  proc = ReadProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2548)) + ReadProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2566)) + ReadProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2594));
                  // The same three properties are read with ReadPreferredProperty, which tries the
                  // suffixed property name first, and the result is kept separately in
                  // _HelperProxy.
                  _HelperProxy = ReadPreferredProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2548)) + ReadPreferredProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2566)) + ReadPreferredProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2594));
                }
                catch
                {

                }
                if (proc == string.Empty)
                {
                    proc = "";
                }
            }

            return proc;
        }

        /// <summary>
        /// Prefers the _HelperProxy value and falls back to proc when it is null or empty.
        /// </summary>
        private static string GetProcessorIdentifier() 
        {
            QueryProcessorIdentifier();

            if (string.IsNullOrEmpty(_HelperProxy))
                return proc;

            return _HelperProxy;
        }

        /// <summary>
        /// KDnG3fOg0S is consulted first. The searcher is scanned only when it returns an empty
        /// string, and the outcome is cached in messageProxy behind m_TemplateProxy.
        /// </summary>
        private static string QueryFallbackAddress() 
        {
            if (m_TemplateProxy == false)
            {
                try
                {
                  string os = KDnG3fOg0S();
                  if (os.Length == 0)
                  {
                    os = string.Empty;
                    OWBMaGXV5tOSrhYBYN.DWAVFtRE6TYeXcfdJq candidates = new OWBMaGXV5tOSrhYBYN.DWAVFtRE6TYeXcfdJq(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2622));
                    foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 candidate in candidates.TZw21JEm8n())
                    {
                      if(os!=string.Empty)
                         break;
                      try
                      {
                        // A row qualifies when its KqT1ttjTA(2692) value, lowercased, equals
                        // KqT1ttjTA(2714). Its KqT1ttjTA(2726) value is then uppercased and has
                        // the separator stripped, and the first such row ends the scan.
                        if (candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2692)] != null && candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2692)].ToString().ToLower() == VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2714))
                        {
                            if (candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2726)] != null && candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2726)].ToString().Length > 0)
                            {
                                os = candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2726)].ToString().ToUpper();
                                os = os.Replace(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2412), "");
                            }
                        }
                      }
                      catch
                      {
                      }
                    }
                  }
                  if (os == string.Empty)
                      os = "";
                  messageProxy = os;
                }
                catch
                {
                }
                m_TemplateProxy = true;
            }

            return messageProxy;
        }

        /// <summary>
        /// Looks up e in m_CodeProxy. GetNetworkAddress adds entries to that collection, so a call
        /// made before it has run cannot match those codes.
        /// </summary>
        internal static bool IsKnownAddressCode(string e) 
        {
            if (m_CodeProxy.Contains(e))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks one adapter address, formats it with separators between byte pairs, and caches it
        /// in _PoolProxy behind _ImporterProxy. It also records a short code for every qualifying
        /// interface in m_CodeProxy.
        /// </summary>
        private static string GetNetworkAddress() 
        {
            if (_ImporterProxy == false)
            {
                try
                {
                  // mgs holds addresses from rows whose KqT1ttjTA(2958) value contains
                  // KqT1ttjTA(2984). The separator is stripped so they compare with the
                  // undelimited form of PhysicalAddress.ToString.
                  List<string> mgs = new List<string>();
                  OWBMaGXV5tOSrhYBYN.DWAVFtRE6TYeXcfdJq candidates = new OWBMaGXV5tOSrhYBYN.DWAVFtRE6TYeXcfdJq(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2750), VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2794), VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2842));
                  foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 candidate in candidates.TZw21JEm8n())
                  {
                    if (candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2958)] != null && candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2958)].ToString().Contains(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2984)))
                    {
                      if (candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2996)] != null)
                      {
                        string vm = candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2996)].ToString().Replace(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2412), "");
                        mgs.Add(vm);
                      }
                    }
                  }
                  string vs = "";
                  int vt = int.MaxValue;
                  string vr = "";
                  foreach (System.Net.NetworkInformation.NetworkInterface vk in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                  {
                        // Only Ethernet, FastEthernetFx and FastEthernetT interfaces that support
                        // IPv4 are considered.
                        if (vk.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet || vk.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetFx || vk.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetT)
                        {
                            if(vk.Supports(System.Net.NetworkInformation.NetworkInterfaceComponent.IPv4))
                            {
                              // PhysicalAddress.ToString gives hex digits with no separators, for
                              // example "001A2B3C4D5E".
                              string vj = vk.GetPhysicalAddress().ToString();
                              try
                              {
                                if (vj != null && vj.Length > 0)
                                {
                                    vr = "";
                                    if (vj.Length > 0)
                                    {
                                        // Length / 2 pairs are taken, so "001A2B3C4D5E" becomes
                                        // "00", "1A", "2B", "3C", "4D" and "5E" joined by the
                                        // separator. An odd trailing digit would be dropped.
                                        for (int vi = 0; vi < vj.Length / 2; vi++)
                                        {
                                            if (vi > 0)
                                            {
                                                vr += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                                            }
                                            vr += vj.Substring(vi * 2, 2);
                                        }

                                        // Bytes 3 and 11 of the xUvBH0yf5 result form the code, so
                                        // that result must have at least 12 bytes. Any exception
                                        // here is swallowed and the interface is still considered
                                        // below.
                                        byte[] vt1 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(Encoding.Unicode.GetBytes(vr));
                                        string ovt1 = vt1[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));
                                        ovt1+=vt1[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2030));

                                        // The same string is used as key and value. Every
                                        // qualifying interface adds a code, not only the one
                                        // chosen below.
                                        m_CodeProxy.Add(ovt1, ovt1);
                                    }
                                }
                              }
                              catch
                              {

                              }

                              // Among interfaces whose raw address appears in mgs, the one with
                              // the lowest IPv4 Index is kept. vt starts at int.MaxValue, so the
                              // first match always wins the comparison, and on equal Index the
                              // earlier interface stays.
                              if (mgs.Contains(vj))
                              {
                                  System.Net.NetworkInformation.IPv4InterfaceProperties vq = vk.GetIPProperties().GetIPv4Properties();
                                  if (vq != null && vq.Index < vt)
                                  {
                                      vt = vq.Index;
                                      vs = vj;
                                  }
                              }
                            }
                        }
                  }
                  vr = "";
                  // The chosen address gets the same pair-and-separator formatting. With no match,
                  // the value from QueryFallbackAddress is used instead.
                  if (vs.Length > 0)
                  {
                      for (int vp = 0; vp < vs.Length / 2; vp++)
                      {
                          if (vp > 0)
                          {
                              vr += VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(60);
                          }
                          vr += vs.Substring(vp * 2, 2);
                      }
                      _PoolProxy = vr;
                  }
                  else
                  {
                      _PoolProxy = QueryFallbackAddress();
                  }
                }
                catch
                {
                  // A failure anywhere in the scan also falls back. The flag set afterwards caches
                  // that fallback result as well.
                  _PoolProxy = QueryFallbackAddress();
                }
                _ImporterProxy = true;
                if (_PoolProxy == string.Empty)
                    _PoolProxy = "";
            }

            return _PoolProxy;
        }

        /// <summary>
        /// Returns the value from the first candidate whose lookup and ToString do not throw. A
        /// null property makes ToString throw, so that candidate is skipped, while an empty but
        /// non-null value is returned and stops the scan.
        /// </summary>
        internal static string ReadProperty(OWBMaGXV5tOSrhYBYN.DvBbypcVpxiOkLsNA8 candidates, string v) 
        {
            string value = "";
            try
            {
                foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 candidate in candidates)
                {
                    if(value=="")
                    {
                        try
                        {
                            value=candidate[v].ToString();
                            break;
                        }
                        catch
                        {
                            value = "";
                        }
                    }
                }
            }
            catch
            {
                value = "";
            }

            return value;
        }

        /// <summary>
        /// First looks for property x plus the KqT1ttjTA(3020) suffix, skipping null values and
        /// stopping at the first non-null one. If that value is empty or missing, a second pass
        /// reads plain x exactly as ReadProperty does.
        /// </summary>
        internal static string ReadPreferredProperty(OWBMaGXV5tOSrhYBYN.DvBbypcVpxiOkLsNA8 candidates,string x) 
        {
            string value = "";
            string vv = x + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3020);
            try
            {
                foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 candidate in candidates)
                {
                    if(value=="")
                    {
                        try
                        {
                            if (candidate[vv] != null)
                            {
                                value = candidate[vv].ToString();
                                break;
                            }
                        }
                        catch
                        {
                            value = "";
                        }
                    }
                }
            }
            catch
            {
                value = "";
            }

            // For example, if the suffixed property exists but holds "", the method does not
            // return "" here but moves on to the second pass over x.
            if(!string.IsNullOrEmpty(value))
            {
                return value;
            }

            try
            {
                foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 candidate in candidates)
                {
                    if(value=="")
                    {
                        try
                        {
                            value=candidate[x].ToString();
                            break;
                        }
                        catch
                        {
                            value = "";
                        }
                    }
                }
            }
            catch
            {
                value = "";
            }

            return value;
        }

        /// <summary>
        /// Wraps a single searcher built from x and returns its result collection, without catching
        /// errors.
        /// </summary>
        internal static OWBMaGXV5tOSrhYBYN.DvBbypcVpxiOkLsNA8 Query(string x) 
        {
            OWBMaGXV5tOSrhYBYN.DWAVFtRE6TYeXcfdJq mosSearcher = new OWBMaGXV5tOSrhYBYN.DWAVFtRE6TYeXcfdJq(x);
            return mosSearcher.TZw21JEm8n();
        }

        private static string QuerySystemIdentifier() 
        {
            // The flag is set inside the try block before the query runs, so a failed attempt is
            // not retried. The catch clears only m_GlobalProxy, and m_ResolverProxy keeps whatever
            // it held.
            if (_PropertyProxy == false)
            {
                try
                {
                  _PropertyProxy = true;
                  OWBMaGXV5tOSrhYBYN.DvBbypcVpxiOkLsNA8 candidates = Query(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3034));
                  // Four properties are concatenated in a fixed order. Changing that order changes
                  // the identifier and every code derived from it.
                  m_GlobalProxy = ReadProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2566)) + ReadProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3058)) + ReadProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3096)) + ReadProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3122));
                  m_ResolverProxy = ReadPreferredProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2566)) + ReadPreferredProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3058)) + ReadPreferredProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3096)) + ReadPreferredProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3122));
                }
                catch
                {
                  m_GlobalProxy = "";
                }
            }

            return m_GlobalProxy;
        }

        /// <summary>
        /// Prefers the ReadPreferredProperty result in m_ResolverProxy and falls back to
        /// m_GlobalProxy when it is null or empty.
        /// </summary>
        private static string GetSystemIdentifier() 
        {
            QuerySystemIdentifier();

            if (string.IsNullOrEmpty(m_ResolverProxy))
                return m_GlobalProxy;

            return m_ResolverProxy;
        }

        private static string QueryModelIdentifier() 
        {
            // Works like the other cached queries, but with one property. modelProxy holds the
            // plain value and errorProxy the preferred one.
            if (_ClassProxy == false)
            {
                try
                {
                  _ClassProxy = true;
                  OWBMaGXV5tOSrhYBYN.DvBbypcVpxiOkLsNA8 candidates = Query(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3140));
                  modelProxy = ReadProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2594));
                  errorProxy = ReadPreferredProperty(candidates, VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2594));
                }
                catch
                {
                  modelProxy = "";
                }
            }
            return modelProxy;
        }

        /// <summary>
        /// Returns errorProxy when it is set, otherwise modelProxy.
        /// </summary>
        private static string GetModelIdentifier() 
        {
            QueryModelIdentifier();

            if (string.IsNullOrEmpty(errorProxy))
                return modelProxy;

            return errorProxy;
        }

        /// <summary>
        /// Joins two searches: it collects keys from the first and looks them up in the second by
        /// the KqT1ttjTA(3390) property. The first usable KqT1ttjTA(2594) value found is cached and
        /// returned.
        /// </summary>
        private static string QueryDriveIdentifier() 
        {
            if(_StrategyProxy)
              return authenticationProxy;
            
            _StrategyProxy = true;

            // The value is cleared before searching, so a failed or unmatched search leaves an
            // empty string cached for later calls.
            authenticationProxy="";

            try
            {
              ArrayList oss = new ArrayList();
              OWBMaGXV5tOSrhYBYN.DWAVFtRE6TYeXcfdJq candidates = new OWBMaGXV5tOSrhYBYN.DWAVFtRE6TYeXcfdJq(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3186));
              foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 candidate in candidates.TZw21JEm8n())
              {
                    // A row is kept only when KqT1ttjTA(3248) and KqT1ttjTA(3268) are non-null and
                    // the KqT1ttjTA(3268) value differs from both excluded values.
                    if (candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3248)] != null && candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3268)] != null && candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3268)].ToString() != VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3298) && candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3268)].ToString() != VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3308))
                    {
                      oss.Add(candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3248)].ToString());
                    }
              }
              OWBMaGXV5tOSrhYBYN.DWAVFtRE6TYeXcfdJq candidates2 = new OWBMaGXV5tOSrhYBYN.DWAVFtRE6TYeXcfdJq(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3320));
              OWBMaGXV5tOSrhYBYN.DvBbypcVpxiOkLsNA8 dyAdapters = candidates2.TZw21JEm8n();
               
              // Keys are tried in the order collected, and the second result set is rescanned for
              // each key.
              foreach(string os in oss)
              {
                  foreach (OWBMaGXV5tOSrhYBYN.pUjarH3628ucsRw6N3 candidate in dyAdapters)
                  { 
                      if(candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3390)]!=null && candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3390)].ToString()==os && candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2594)]!=null)
                      {
                          object datax=candidate[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(2594)];
                          // Values that are empty or start with the control character U+001F are
                          // rejected. The break leaves only the inner loop, so the next key is
                          // tried.
                          if (datax == null || datax.ToString() == string.Empty || datax.ToString()[0] == Convert.ToChar(31))
                          {
                              break;
                          }
                          // The value is trimmed, cached and returned as soon as it is found,
                          // skipping the remaining keys.
                          authenticationProxy = datax.ToString().Trim();
                          return authenticationProxy;
                      }
                  }
              }
            }
            catch
            {
              authenticationProxy="";
            }

            // Returns an empty string when no key matched. This agrees with the cleared
            // authenticationProxy that later calls will return.
            return "";
        }

        /// <summary>
        /// Returns true only when m_ManagerProxy reports that it contains e.
        /// </summary>
        internal static bool IsManagedCode(string e) 
        {
            if (m_ManagerProxy.Contains(e))
            {
                return true;
            }
            return false;
        }
    }
}
