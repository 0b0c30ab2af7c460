/*
 * Builds license keys bound to this machine and gathers the hardware identifiers they use, along
 * with small file, signature and lookup helpers. ComposeLicenseKey takes a stored identifier or,
 * failing that, a processor, volume or BIOS identifier. It appends a fixed string, prepends the
 * caller's text and encodes the result, may scramble the bytes, and formats sixteen of them with a
 * prefix, a suffix and separators. Each hardware getter runs its management query at most once,
 * guarded by a static flag, and caches results in static fields that the paired Identity-style
 * getters read. IsKnownMacKey consults the table that GetMacAddress2 fills while it enumerates
 * adapters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;

namespace Licensing
{
   internal partial class DesignLicenseProvider : LicenseProvider
   {
      /// <summary>
      /// Derives a key from the caller's text and a fixed table string only, with no hardware
      /// identifier and no scrambling; an empty l skips the prefix step, so every such call yields
      /// the same key.
      /// </summary>
      internal static void BuildLicenseKey(string l, out string u)
      {
         string text = StringResources.StringTable.GetString(3610);
         if (l.Length > 0)
         {
            text = l + text;
         }
         text = EncryptToBase64(text);
         // Encoding.Unicode is UTF-16LE, so if the encoded text is ASCII every second byte is zero
         // and the 16 bytes taken below cover only its first 8 characters, e.g. "QUJD" gives 51 00
         // 55 00 4A 00 44 00; fewer than 8 characters makes the indexing throw.
         byte[] bytes = Encoding.Unicode.GetBytes(text);
         text = "";
         for (int i = 0; i < 16; i++)
         {
            text += bytes[i].ToString(StringResources.StringTable.GetString(3408));
         }
         text = StringResources.StringTable.GetString(3694) + text + StringResources.StringTable.GetString(3700);
         // The inserts run left to right, so each index is measured on text that already holds the
         // earlier separators, and reordering them moves every later one; String.Insert throws if
         // an index exceeds the current length.
         text = text.Insert(9, StringResources.StringTable.GetString(1412));
         text = text.Insert(14, StringResources.StringTable.GetString(1412));
         text = text.Insert(19, StringResources.StringTable.GetString(1412));
         text = text.Insert(24, StringResources.StringTable.GetString(1412));
         u = text;
      }

      /// <summary>
      /// Same layout as BuildLicenseKey, but the machine identifier is included and the bytes are
      /// scrambled, so the key body differs from the unscrambled form for the same input.
      /// </summary>
      internal static void BuildSecureLicenseKey(string l, out string u)
      {
         ComposeLicenseKey(l, true, out u);
      }

      /// <summary>
      /// u decides whether ScrambleBytes runs; otherwise the steps match BuildLicenseKey, except
      /// that an identifier and a different fixed string follow the caller's text.
      /// </summary>
      private static void ComposeLicenseKey(string l, bool u, out string x)
      {
         string text = "";
         // A stored identifier of at least 29 characters overrides the live hardware queries; null
         // or shorter values are ignored.
         if (m_ListBroadcaster != null && m_ListBroadcaster.Length >= 29)
         {
            text = m_ListBroadcaster;
         }
         else
         {
            // The getters catch their own query errors and return an empty string rather than
            // throwing, so an empty processor identifier does not move on to the volume serial;
            // only an exception escaping a getter advances the cascade, and if all three throw the
            // identifier stays empty.
            try
            {
               text = GetProcessorIdentifier();
            }
            catch
            {
               try
               {
                  text = GetVolumeSerial();
               }
               catch
               {
                  try
                  {
                     text = GetBiosSerial();
                  }
                  catch
                  {
                     text = "";
                  }
               }
            }
         }
         text += StringResources.StringTable.GetString(3706);
         if (l.Length > 0)
         {
            // The text order is caller text, identifier, fixed string: l = "A" and identifier "B"
            // give "AB" followed by the fixed string before encoding.
            text = l + text;
         }
         text = EncryptToBase64(text);
         byte[] array = Encoding.Unicode.GetBytes(text);
         if (u)
         {
            // Scrambling replaces the whole array before the 16 bytes are taken, so the zero bytes
            // from UTF-16 no longer sit in fixed places.
            array = ScrambleBytes(array);
         }
         text = "";
         for (int i = 0; i < 16; i++)
         {
            text += array[i].ToString(StringResources.StringTable.GetString(3408));
         }
         text = StringResources.StringTable.GetString(3694) + text + StringResources.StringTable.GetString(3700);
         text = text.Insert(9, StringResources.StringTable.GetString(1412));
         text = text.Insert(14, StringResources.StringTable.GetString(1412));
         text = text.Insert(19, StringResources.StringTable.GetString(1412));
         text = text.Insert(24, StringResources.StringTable.GetString(1412));
         x = text;
      }

      /// <summary>
      /// Deterministic: the same input always gives the same output of equal length. The seed is a
      /// hash over every input byte, so changing any byte changes the mask used at all positions.
      /// </summary>
      private static byte[] ScrambleBytes(byte[] l)
      {
         // FNV-1a 64-bit: start from the offset basis, XOR in each byte, then multiply by the FNV
         // prime.
         ulong num = 14695981039346656037uL;
         for (int i = 0; i < l.Length; i++)
         {
            num ^= l[i];
            num *= 1099511628211uL;
         }
         byte[] array = new byte[l.Length];
         for (int j = 0; j < l.Length; j++)
         {
            // xorshift64* step (shifts 12, 25, 27, then the fixed multiplier); num carries state
            // from byte to byte, while num2 is only that byte's output.
            num ^= num >> 12;
            num ^= num << 25;
            num ^= num >> 27;
            ulong num2 = num * 2685821657736338717uL;
            // Output is input XOR the low byte of num2 XOR a position term, e.g. j = 2 gives 262,
            // whose low byte is 6, so equal input bytes at different positions get different
            // masks.
            array[j] = (byte)((uint)l[j] ^ (uint)(byte)num2 ^ (uint)((byte)(j * 131)));
         }
         return array;
      }

      /// <summary>
      /// The arguments are rotated: x is the content, while l and u form the path. Any exception
      /// returns 0, the same value as a failed write.
      /// </summary>
      internal static uint TryWriteTextToFile(string l, string u, string x)
      {
         try
         {
            return WriteTextToFile(x, l, u);
         }
         catch
         {
         }
         return 0u;
      }

      /// <summary>
      /// Any failure, including a missing file, yields an empty string, which cannot be told apart
      /// from an empty file.
      /// </summary>
      internal static string TryReadTextFromFile(string l, string u)
      {
         try
         {
            return ReadTextFromFile(l, u);
         }
         catch
         {
         }
         return "";
      }

      /// <summary>
      /// u goes to the RsaKey constructor and l is loaded as XML key text; nothing is caught here,
      /// so errors reach the caller.
      /// </summary>
      internal static RsaKey CreateRsaVerifier(string l, int u)
      {
         RsaKey rsaKey = new RsaKey(u);
         rsaKey.FromXmlString(l);
         return rsaKey;
      }

      internal static bool VerifySignature(RsaKey l, byte[] u, byte[] x)
      {
         return l.VerifyData(u, x);
      }

      internal static byte[] ReadFileBytes(string l)
      {
         byte[] array;
         // FileShare.Read lets other readers open the file meanwhile but refuses writers, so the
         // length taken next stays valid while reading.
         using (FileStream fileStream = new FileStream(l, FileMode.Open, FileAccess.Read, FileShare.Read))
         {
            int num = 0;
            int num2 = (int)fileStream.Length;
            array = new byte[num2];
            // Stream.Read may return fewer bytes than asked, so the offset advances and the
            // remainder shrinks until the buffer is full; a zero-length file skips the loop and
            // returns an empty array.
            while (num2 > 0)
            {
               int num3 = fileStream.Read(array, num, num2);
               num += num3;
               num2 -= num3;
            }
         }
         return array;
      }

      public static void WriteFileBytes(string l, byte[] u)
      {
         // FileMode.Create truncates an existing file, so afterwards it holds exactly u.
         using (FileStream fileStream = new FileStream(l, FileMode.Create, FileAccess.Write, FileShare.Read))
         {
            fileStream.Write(u, 0, u.Length);
         }
      }

      /// <summary>
      /// The path is l, a separator string, then u. A handle equal to uint.MaxValue counts as
      /// failure and is thrown with l as the message; otherwise the whole size is read in one call
      /// and decoded as ASCII, so bytes above 127 become '?'.
      /// </summary>
      private static string ReadTextFromFile(string l, string u)
      {
         uint num = CreateFile(l + StringResources.StringTable.GetString(3790) + u, 2147483648u, 1u, IntPtr.Zero, 3u, 0u, IntPtr.Zero);
         if (num != uint.MaxValue)
         {
            uint num2 = GetFileSize(num, IntPtr.Zero);
            byte[] array = new byte[num2];
            uint p = 0u;
            ReadFile(num, array, num2, ref p, IntPtr.Zero);
            CloseHandle(num);
            return Encoding.ASCII.GetString(array, 0, array.Length);
         }
         throw new Exception(l);
      }

      private static uint WriteTextToFile(string l, string u, string x)
      {
         // num receives the count of bytes written; the handle is closed before the write result
         // is checked, and a failed write returns 0 instead of the count.
         uint num = 0u;
         // ASCII encoding turns characters outside 0–127 into '?', so such content is not written
         // as given.
         byte[] bytes = Encoding.ASCII.GetBytes(l);
         uint num2 = CreateFile(u + StringResources.StringTable.GetString(3790) + x, 1073741824u, 2u, IntPtr.Zero, 2u, 0u, IntPtr.Zero);
         bool flag = WriteFile(num2, bytes, (uint)bytes.Length, ref num, IntPtr.Zero);
         CloseHandle(num2);
         if (!flag)
         {
            return 0u;
         }
         return num;
      }

      /// <summary>
      /// The flag is set after the attempt whether or not it succeeded, so the query runs once per
      /// process and a failure is not retried.
      /// </summary>
      private static string GetBiosSerial()
      {
         if (!dispatcherBroadcaster)
         {
            try
            {
               string text = string.Empty;
               IQueryResult results = new ManagementQuery(StringResources.StringTable.GetString(3796), StringResources.StringTable.GetString(3830)).Execute();
               // Takes the first item whose property is non-null and non-empty; null or empty
               // values move on to the next item, and an exception on one item is skipped.
               foreach (IPropertyContainer item in results)
               {
                  if (!(text == string.Empty))
                  {
                     continue;
                  }
                  try
                  {
                     if (item[StringResources.StringTable.GetString(3830)] != null)
                     {
                        text = item[StringResources.StringTable.GetString(3830)].ToString();
                        if (text.Length == 0)
                        {
                           text = string.Empty;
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
               _RefBroadcaster = text;
               // A second pass over the same results fills callbackBroadcaster from another
               // property in the same way, writing only while that field still equals
               // string.Empty.
               foreach (IPropertyContainer item2 in results)
               {
                  if (!(callbackBroadcaster == string.Empty))
                  {
                     continue;
                  }
                  try
                  {
                     if (item2[StringResources.StringTable.GetString(3856)] != null)
                     {
                        callbackBroadcaster = item2[StringResources.StringTable.GetString(3856)].ToString();
                        if (callbackBroadcaster.Length == 0)
                        {
                           callbackBroadcaster = string.Empty;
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
            catch
            {
            }
            dispatcherBroadcaster = true;
         }
         if (_RefBroadcaster == string.Empty)
         {
            _RefBroadcaster = "";
         }
         return _RefBroadcaster;
      }

      /// <summary>
      /// Prefers the second BIOS property and falls back to the first when it is null or empty;
      /// calling GetBiosSerial first makes sure the query has run.
      /// </summary>
      private static string GetBiosIdentifier()
      {
         GetBiosSerial();
         if (string.IsNullOrEmpty(callbackBroadcaster))
         {
            return _RefBroadcaster;
         }
         return callbackBroadcaster;
      }

      private static string GetProcessorIdentifier()
      {
         if (!queueBroadcaster)
         {
            // The flag is set before querying, so a query that throws is not retried and the
            // cached fields keep whatever they held.
            queueBroadcaster = true;
            try
            {
               IQueryResult l = QueryWmi(StringResources.StringTable.GetString(3892));
               // Three properties are concatenated, each taken from the first item that yields it;
               // the same three read through ReadWmiPropertyFallback go to
               // _InterpreterBroadcaster.
               _AuthenticationBroadcaster = ReadWmiProperty(l, StringResources.StringTable.GetString(3926)) + ReadWmiProperty(l, StringResources.StringTable.GetString(3944)) + ReadWmiProperty(l, StringResources.StringTable.GetString(3972));
               _InterpreterBroadcaster = ReadWmiPropertyFallback(l, StringResources.StringTable.GetString(3926)) + ReadWmiPropertyFallback(l, StringResources.StringTable.GetString(3944)) + ReadWmiPropertyFallback(l, StringResources.StringTable.GetString(3972));
            }
            catch
            {
            }
            if (_AuthenticationBroadcaster == string.Empty)
            {
               _AuthenticationBroadcaster = "";
            }
         }
         return _AuthenticationBroadcaster;
      }

      /// <summary>
      /// Returns the fallback-based concatenation when it is non-empty, else the plain one.
      /// </summary>
      private static string GetProcessorIdentity()
      {
         GetProcessorIdentifier();
         if (string.IsNullOrEmpty(_InterpreterBroadcaster))
         {
            return _AuthenticationBroadcaster;
         }
         return _InterpreterBroadcaster;
      }

      private static string GetDiskSerial()
      {
         // Starts from GetMacAddress and queries only when that is empty; the flag is set after
         // the attempt, so the work is done once.
         if (!annotationBroadcaster)
         {
            try
            {
               string text = GetMacAddress();
               if (text.Length == 0)
               {
                  text = string.Empty;
                  ManagementQuery query = new ManagementQuery(StringResources.StringTable.GetString(4000));
                  foreach (IPropertyContainer item in query.Execute())
                  {
                     if (!(text == string.Empty))
                     {
                        break;
                     }
                     try
                     {
                        // The first property is lowercased before comparing, so the match ignores
                        // its case; the chosen value is uppercased and separator strings are
                        // removed, and the first match ends the loop.
                        if (item[StringResources.StringTable.GetString(4070)] != null && item[StringResources.StringTable.GetString(4070)].ToString().ToLower() == StringResources.StringTable.GetString(4092) && item[StringResources.StringTable.GetString(4104)] != null && item[StringResources.StringTable.GetString(4104)].ToString().Length > 0)
                        {
                           text = item[StringResources.StringTable.GetString(4104)].ToString().ToUpper();
                           text = text.Replace(StringResources.StringTable.GetString(3790), "");
                        }
                     }
                     catch
                     {
                     }
                  }
               }
               getterBroadcaster = text;
            }
            catch
            {
            }
            annotationBroadcaster = true;
         }
         if (getterBroadcaster == string.Empty)
         {
            getterBroadcaster = "";
         }
         return getterBroadcaster;
      }

      /// <summary>
      /// Membership test against the short hash keys GetMacAddress2 records for each adapter
      /// address.
      /// </summary>
      internal static bool IsKnownMacKey(string l)
      {
         if (_MapperBroadcaster.Contains(l))
         {
            return true;
         }
         return false;
      }

      private static string GetMacAddress2()
      {
         if (!m_ConfigurationBroadcaster)
         {
            try
            {
               // Addresses from the management query for adapters whose property contains a fixed
               // marker, with separator strings removed so they compare with PhysicalAddress text.
               List<string> list = [];
               ManagementQuery query = new ManagementQuery(StringResources.StringTable.GetString(4128), StringResources.StringTable.GetString(4172), StringResources.StringTable.GetString(4220));
               foreach (IPropertyContainer item in query.Execute())
               {
                  if (item[StringResources.StringTable.GetString(4336)] != null && item[StringResources.StringTable.GetString(4336)].ToString().Contains(StringResources.StringTable.GetString(4362)) && item[StringResources.StringTable.GetString(4374)] != null)
                  {
                     string item2 = item[StringResources.StringTable.GetString(4374)].ToString().Replace(StringResources.StringTable.GetString(3790), "");
                     list.Add(item2);
                  }
               }
               string text = "";
               int num = int.MaxValue;
               string text2 = "";
               NetworkInterface[] allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
               foreach (NetworkInterface networkInterface in allNetworkInterfaces)
               {
                  if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Ethernet && networkInterface.NetworkInterfaceType != NetworkInterfaceType.FastEthernetFx && networkInterface.NetworkInterfaceType != NetworkInterfaceType.FastEthernetT)
                  {
                     continue;
                  }
                  if (!networkInterface.Supports(NetworkInterfaceComponent.IPv4))
                  {
                     continue;
                  }
                  // PhysicalAddress.ToString gives hex digits with no separators, e.g.
                  // "001A2B3C4D5E".
                  string text3 = networkInterface.GetPhysicalAddress().ToString();
                  try
                  {
                     if (text3 != null && text3.Length > 0)
                     {
                        text2 = "";
                        if (text3.Length > 0)
                        {
                           // Regroups the digits into pairs joined by the separator string:
                           // "001A2B" becomes "00", separator, "1A", separator, "2B"; an odd
                           // trailing digit is dropped by the integer division.
                           for (int j = 0; j < text3.Length / 2; j++)
                           {
                              if (j > 0)
                              {
                                 text2 += StringResources.StringTable.GetString(1412);
                              }
                              text2 += text3.Substring(j * 2, 2);
                           }
                           // Only bytes 3 and 11 of the hash are kept, so it must be at least 12
                           // bytes long; any exception from Add is swallowed by the catch below.
                           byte[] array = StringResources.StringTable.ComputeHash(Encoding.Unicode.GetBytes(text2));
                           string text4 = array[3].ToString(StringResources.StringTable.GetString(3408));
                           text4 += array[11].ToString(StringResources.StringTable.GetString(3408));
                           _MapperBroadcaster.Add(text4, text4);
                        }
                     }
                  }
                  catch
                  {
                  }
                  // Only adapters also reported by the query are candidates; the lowest IPv4
                  // interface index wins, and on a tie the first one seen stays.
                  if (!list.Contains(text3))
                  {
                     continue;
                  }
                  IPv4InterfaceProperties iPv4Properties = networkInterface.GetIPProperties().GetIPv4Properties();
                  if (iPv4Properties != null && iPv4Properties.Index < num)
                  {
                     num = iPv4Properties.Index;
                     text = text3;
                  }
               }

               text2 = "";
               // The winner gets the same pair grouping as the hashed keys; with no candidate, or
               // if anything above throws, GetDiskSerial supplies the value.
               if (text.Length > 0)
               {
                  for (int k = 0; k < text.Length / 2; k++)
                  {
                     if (k > 0)
                     {
                        text2 += StringResources.StringTable.GetString(1412);
                     }
                     text2 += text.Substring(k * 2, 2);
                  }
                  _RecordBroadcaster = text2;
               }
               else
               {
                  _RecordBroadcaster = GetDiskSerial();
               }
            }
            catch
            {
               _RecordBroadcaster = GetDiskSerial();
            }
            m_ConfigurationBroadcaster = true;
            if (_RecordBroadcaster == string.Empty)
            {
               _RecordBroadcaster = "";
            }
         }
         return _RecordBroadcaster;
      }

      /// <summary>
      /// Returns the value from the first item whose property converts to text; a null value throws
      /// in ToString and moves on, but an empty string still stops the search. Enumeration errors
      /// give "".
      /// </summary>
      internal static string ReadWmiProperty(IQueryResult l, string u)
      {
         string text = "";
         try
         {
            foreach (IPropertyContainer item in l)
            {
               if (text == "")
               {
                  try
                  {
                     text = item[u].ToString();
                     break;
                  }
                  catch
                  {
                     text = "";
                  }
               }
            }
         }
         catch
         {
            text = "";
         }
         return text;
      }

      /// <summary>
      /// First tries the property name with a fixed suffix appended, taking the first non-null
      /// value; if that yields nothing, it repeats the plain search on the same results.
      /// </summary>
      internal static string ReadWmiPropertyFallback(IQueryResult l, string u)
      {
         string text = "";
         string text2 = u + StringResources.StringTable.GetString(4398);
         try
         {
            foreach (IPropertyContainer item in l)
            {
               if (text == "")
               {
                  try
                  {
                     if (item[text2] != null)
                     {
                        text = item[text2].ToString();
                        break;
                     }
                  }
                  catch
                  {
                     text = "";
                  }
               }
            }
         }
         catch
         {
            text = "";
         }
         if (!string.IsNullOrEmpty(text))
         {
            return text;
         }
         try
         {
            foreach (IPropertyContainer item2 in l)
            {
               if (text == "")
               {
                  try
                  {
                     text = item2[u].ToString();
                     break;
                  }
                  catch
                  {
                     text = "";
                  }
               }
            }
         }
         catch
         {
            text = "";
         }
         return text;
      }

      /// <summary>
      /// Runs the query text as given; nothing is caught here, so each getter wraps the call in its
      /// own try.
      /// </summary>
      internal static IQueryResult QueryWmi(string l)
      {
         ManagementQuery query = new ManagementQuery(l);
         return query.Execute();
      }

      private static string GetSystemInfo()
      {
         if (!_HelperBroadcaster)
         {
            try
            {
               // The flag is set before the query; the catch clears only _SchemaBroadcaster,
               // leaving modelBroadcaster unchanged.
               _HelperBroadcaster = true;
               IQueryResult l = QueryWmi(StringResources.StringTable.GetString(4412));
               _SchemaBroadcaster = ReadWmiProperty(l, StringResources.StringTable.GetString(3944)) + ReadWmiProperty(l, StringResources.StringTable.GetString(4436)) + ReadWmiProperty(l, StringResources.StringTable.GetString(4474)) + ReadWmiProperty(l, StringResources.StringTable.GetString(4500));
               modelBroadcaster = ReadWmiPropertyFallback(l, StringResources.StringTable.GetString(3944)) + ReadWmiPropertyFallback(l, StringResources.StringTable.GetString(4436)) + ReadWmiPropertyFallback(l, StringResources.StringTable.GetString(4474)) + ReadWmiPropertyFallback(l, StringResources.StringTable.GetString(4500));
            }
            catch
            {
               _SchemaBroadcaster = "";
            }
         }
         return _SchemaBroadcaster;
      }

      /// <summary>
      /// Same preference as GetProcessorIdentity, applied to the four system properties.
      /// </summary>
      private static string GetSystemInfoIdentity()
      {
         GetSystemInfo();
         if (string.IsNullOrEmpty(modelBroadcaster))
         {
            return _SchemaBroadcaster;
         }
         return modelBroadcaster;
      }

      private static string GetUuid()
      {
         if (!m_ProcBroadcaster)
         {
            try
            {
               // Same once-only pattern as GetSystemInfo, reading a single property.
               m_ProcBroadcaster = true;
               IQueryResult l = QueryWmi(StringResources.StringTable.GetString(4518));
               _CollectionBroadcaster = ReadWmiProperty(l, StringResources.StringTable.GetString(3972));
               setterBroadcaster = ReadWmiPropertyFallback(l, StringResources.StringTable.GetString(3972));
            }
            catch
            {
               _CollectionBroadcaster = "";
            }
         }
         return _CollectionBroadcaster;
      }

      /// <summary>
      /// Prefers the fallback-based UUID value when it is non-empty.
      /// </summary>
      private static string GetUuidIdentity()
      {
         GetUuid();
         if (string.IsNullOrEmpty(setterBroadcaster))
         {
            return _CollectionBroadcaster;
         }
         return setterBroadcaster;
      }

      private static string GetVolumeSerial()
      {
         if (_BroadcasterPublisher)
         {
            return m_ContextPublisher;
         }
         // The flag is set and the cache cleared before querying, so a run that throws or finds
         // nothing caches an empty string.
         _BroadcasterPublisher = true;
         m_ContextPublisher = "";
         try
         {
            ManagementQuery query = new ManagementQuery(StringResources.StringTable.GetString(4564));
            ArrayList arrayList = [];
            foreach (IPropertyContainer item in query.Execute())
            {
               // Collects keys from items whose two properties are non-null and whose second is
               // neither of two excluded values.
               if (item[StringResources.StringTable.GetString(4626)] != null && item[StringResources.StringTable.GetString(4646)] != null && item[StringResources.StringTable.GetString(4646)].ToString() != StringResources.StringTable.GetString(4676) && item[StringResources.StringTable.GetString(4646)].ToString() != StringResources.StringTable.GetString(4686))
               {
                  arrayList.Add(item[StringResources.StringTable.GetString(4626)].ToString());
               }
            }
            ManagementQuery query2 = new ManagementQuery(StringResources.StringTable.GetString(4698));
            IQueryResult results = query2.Execute();
            // Tries the collected keys in order against the second query's items; the first match
            // whose value is non-empty and does not start with U+001F is trimmed, cached and
            // returned, while a rejected value breaks only the inner loop.
            foreach (string item2 in arrayList)
            {
               foreach (IPropertyContainer item3 in results)
               {
                  if (item3[StringResources.StringTable.GetString(4768)] != null && item3[StringResources.StringTable.GetString(4768)].ToString() == item2 && item3[StringResources.StringTable.GetString(3972)] != null)
                  {
                     object obj = item3[StringResources.StringTable.GetString(3972)];
                     if (obj == null || obj.ToString() == string.Empty || obj.ToString()[0] == Convert.ToChar(31))
                     {
                        break;
                     }
                     m_ContextPublisher = obj.ToString().Trim();
                     return m_ContextPublisher;
                  }
               }
            }
         }
         catch
         {
            m_ContextPublisher = "";
         }
         // Reached when nothing matched or a query threw; later calls return the cached empty
         // string.
         return "";
      }

      /// <summary>
      /// Membership test against m_VisitorPublisher using l exactly as passed.
      /// </summary>
      internal static bool IsKnownHash(string l)
      {
         if (m_VisitorPublisher.Contains(l))
         {
            return true;
         }
         return false;
      }
   }
}
