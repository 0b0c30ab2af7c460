/*
 * Derives a machine-bound product key by hashing several machine facts, each chosen by a flag, and
 * joining two formatted hash bytes per fact into six segments. On macOS the work is handed to
 * ComputeMachineKey. Elsewhere the key is built under a lock on issuerPage, optionally after
 * passing the stored _PrinterPage to ExtractKeySegments. A disabled fact is replaced by a hash of
 * the key built so far, so each later segment depends on the earlier ones and the segment order is
 * part of the key format.
 */
using System.Runtime.InteropServices;

namespace Licensing
{
   internal partial class EvaluationLicenseProvider : System.ComponentModel.LicenseProvider
   {
      /// <summary>
      /// Returns six segments with string 104 appended after each of the first five; callers
      /// comparing keys must pass the same flag set, because each flag switches its segment between
      /// machine data and a fallback.
      /// </summary>
      internal static string BuildProductKey(bool useBios, bool useMac, bool useMotherboard, bool useHardware, bool useSystemInfo, bool useDisk, bool useStoredKey)
      {
         // macOS skips the lock and the stored-key step, and passes true as the last argument in
         // place of useStoredKey.
         if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
         {
            return ComputeMachineKey(useBios, useMac, useMotherboard, useHardware, useSystemInfo, useDisk, true);
         }

         // Holding issuerPage keeps the read of _PrinterPage and the whole key build from
         // interleaving with other code that locks the same object.
         lock (issuerPage)
         {
            // The stored page is used only when it is non-null and holds at least 29 elements; a
            // null or shorter value is skipped without error.
            if (useStoredKey && (_PrinterPage != null && _PrinterPage.Length >= 29))
               ExtractKeySegments(_PrinterPage, useBios, useMac, useMotherboard, useHardware, useSystemInfo, useDisk);

            // Without system info the key starts from string 2082 rather than from a hash, and
            // that seed feeds every later fallback hash.
            string key = "";
            if (useSystemInfo)
            {
               // Each hash needs at least 16 bytes, since the branches read indices up to 15;
               // enabled sources always take bytes 3 and 11.
               byte[] hash = ResourceStrings.StringLookup.ComputeHash(System.Text.Encoding.Unicode.GetBytes(LoadSystemInfo()));
               key = hash[3].ToString(ResourceStrings.StringLookup.GetString(2074));
               key += hash[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }
            else
               key = ResourceStrings.StringLookup.GetString(2082);

            if (useBios)
            {
               byte[] hash = ResourceStrings.StringLookup.ComputeHash(System.Text.Encoding.Unicode.GetBytes(LoadBiosSerial()));
               key += hash[3].ToString(ResourceStrings.StringLookup.GetString(2074));
               key += hash[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }
            else
            {
               // Fallback: hash the key built so far and take bytes 6 and 7. The segment is still
               // filled, but its value comes only from earlier segments; each fallback uses its
               // own byte pair.
               byte[] hash = ResourceStrings.StringLookup.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
               key += hash[6].ToString(ResourceStrings.StringLookup.GetString(2074));
               key += hash[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }

            if (useMac)
            {
               byte[] hash = ResourceStrings.StringLookup.ComputeHash(System.Text.Encoding.Unicode.GetBytes(LoadLocalMac()));
               key += hash[3].ToString(ResourceStrings.StringLookup.GetString(2074));
               key += hash[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }
            else
            {
               byte[] hash = ResourceStrings.StringLookup.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
               key += hash[15].ToString(ResourceStrings.StringLookup.GetString(2074));
               key += hash[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }

            if (useMotherboard)
            {
               byte[] hash = ResourceStrings.StringLookup.ComputeHash(System.Text.Encoding.Unicode.GetBytes(LoadMotherboardIds()));
               key += hash[3].ToString(ResourceStrings.StringLookup.GetString(2074));
               key += hash[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }
            else
            {
               byte[] hash = ResourceStrings.StringLookup.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
               key += hash[2].ToString(ResourceStrings.StringLookup.GetString(2074));
               key += hash[14].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }

            if (useHardware)
            {
               byte[] hash = ResourceStrings.StringLookup.ComputeHash(System.Text.Encoding.Unicode.GetBytes(BuildHardwareKey()));
               key += hash[3].ToString(ResourceStrings.StringLookup.GetString(2074));
               key += hash[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }
            else
            {
               byte[] hash = ResourceStrings.StringLookup.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
               key += hash[1].ToString(ResourceStrings.StringLookup.GetString(2074));
               key += hash[9].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
            }

            // The last segment gets no trailing separator, so the key ends on a formatted byte.
            if (useDisk)
            {
               byte[] hash = ResourceStrings.StringLookup.ComputeHash(System.Text.Encoding.Unicode.GetBytes(LoadDiskSerial()));
               key += hash[3].ToString(ResourceStrings.StringLookup.GetString(2074));
               key += hash[11].ToString(ResourceStrings.StringLookup.GetString(2074));
            }
            else
            {
               byte[] hash = ResourceStrings.StringLookup.ComputeHash(System.Text.Encoding.Unicode.GetBytes(key));
               key += hash[6].ToString(ResourceStrings.StringLookup.GetString(2074));
               key += hash[8].ToString(ResourceStrings.StringLookup.GetString(2074));
            }

            return key;
         }
      }
   }
}
