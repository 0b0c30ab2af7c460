/*
 * Builds hardware-bound key strings and reads assembly metadata for the licensing code.
 * BuildLicenseKey and the Windows branch of BuildMachineKey build a key in six stages. Each stage
 * hashes either a hardware value or the key built so far, then appends two formatted hash bytes
 * and a separator; the last stage adds no separator. Both run under a lock on the shared
 * m_PublisherVisitor object. Off Windows, BuildMachineKey hashes one platform serial with five
 * suffixes, caches the result and fills static fields, while GetEntryLocation caches the entry
 * executable's path on first use.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using CodeHelpers = StringTable.CodeHelpers;

#nullable disable
namespace Licensing
{
  internal partial class AdapterInspector
  {
    /// <summary>
    /// Returns the text of the requested attribute, or an empty string for an unlisted type. Any
    /// exception yields an empty string too, such as when the assembly lacks the attribute and the
    /// [0] index throws. Only attributes declared on the assembly itself are read, because inherit
    /// is false.
    /// </summary>
    private string GetAssemblyAttribute(Assembly c, Type f)
    {
      try
      {
        if (f == typeof (AssemblyCompanyAttribute))
          return ((AssemblyCompanyAttribute) c.GetCustomAttributes(f, false)[0]).Company.ToString();
        if (f == typeof (AssemblyCopyrightAttribute))
          return ((AssemblyCopyrightAttribute) c.GetCustomAttributes(f, false)[0]).Copyright.ToString();
        if (f == typeof (AssemblyDescriptionAttribute))
          return ((AssemblyDescriptionAttribute) c.GetCustomAttributes(f, false)[0]).Description.ToString();
        if (f == typeof (AssemblyProductAttribute))
          return ((AssemblyProductAttribute) c.GetCustomAttributes(f, false)[0]).Product.ToString();
        if (f == typeof (AssemblyTitleAttribute))
          return ((AssemblyTitleAttribute) c.GetCustomAttributes(f, false)[0]).Title.ToString();
        if (f == typeof (AssemblyTrademarkAttribute))
          return ((AssemblyTrademarkAttribute) c.GetCustomAttributes(f, false)[0]).Trademark.ToString();
        if (f == typeof (AssemblyFileVersionAttribute))
        {
          if (!(c.GetCustomAttributes(f, false)[0] is AssemblyFileVersionAttribute customAttribute))
            return this.GetAssemblyAttribute(c, typeof (AssemblyFileVersionAttribute));
          // Two table substrings are removed from the file version text before it is returned.
          return customAttribute.Version.ToString().Replace(CodeHelpers.Lookup(2038), "").Replace(CodeHelpers.Lookup(2046), "");
        }
        // The version is taken from the assembly's name, not from an attribute, and the same two
        // substrings as the file version are stripped.
        if (f == typeof (AssemblyVersionAttribute))
          return c.GetName().Version.ToString().Replace(CodeHelpers.Lookup(2038), "").Replace(CodeHelpers.Lookup(2046), "");
        // AssemblyName is accepted as a selector even though it is not an attribute type, and it
        // yields the assembly's simple name.
        if (f == typeof (AssemblyName))
          return c.GetName().Name;
      }
      catch
      {
        return "";
      }
      return "";
    }

    /// <summary>
    /// On platforms other than Windows the message is dropped without any output.
    /// </summary>
    internal static void ShowNativeMessage(string message)
    {
      if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        AdapterInspector.MessageBox(IntPtr.Zero, message, "", 0);
    }

    internal static void ShowMessage(string message)
    {
      AdapterInspector.ShowNativeMessage(message);
    }

    /// <summary>
    /// Computes the path once and stores it in producerVisitor, which later calls return directly.
    /// An exception returns an empty string and leaves the cache null, so the next call tries
    /// again.
    /// </summary>
    private static string GetEntryLocation()
    {
      try
      {
        if (AdapterInspector.producerVisitor == null)
        {
          Assembly entryAssembly = Assembly.GetEntryAssembly();
          // With no managed entry assembly, the path comes from GetModuleFileName, where a zero
          // module handle names the current process's executable. The 260-character buffer matches
          // the classic Windows path limit.
          if (entryAssembly == null)
          {
            try
            {
              StringBuilder stringBuilder = new StringBuilder(260);
              AdapterInspector.GetModuleFileName(IntPtr.Zero, stringBuilder, stringBuilder.Capacity);
              AdapterInspector.producerVisitor = Path.GetFullPath(stringBuilder.ToString());
            }
            catch
            {
              string escapedCodeBase = entryAssembly.EscapedCodeBase;
              Uri uri = new Uri(escapedCodeBase);
              AdapterInspector.producerVisitor = !(uri.Scheme == CodeHelpers.Lookup(2062)) ? uri.ToString() : AdapterInspector.UriToLocalPath(escapedCodeBase);
            }
          }
          else
          {
            // When the URI scheme equals the table string, the code base is turned into a local
            // path; any other scheme is kept as URI text.
            string escapedCodeBase = entryAssembly.EscapedCodeBase;
            Uri uri = new Uri(escapedCodeBase);
            AdapterInspector.producerVisitor = !(uri.Scheme == CodeHelpers.Lookup(2062)) ? uri.ToString() : AdapterInspector.UriToLocalPath(escapedCodeBase);
          }
        }
        return AdapterInspector.producerVisitor;
      }
      catch
      {
        return "";
      }
    }

    internal static string UriToLocalPath(string localPath)
    {
      Uri uri = new Uri(localPath);
      return uri.LocalPath + uri.Fragment;
    }

    /// <summary>
    /// On Windows the key is built here; elsewhere all flags go to ComputeLicenseKey, which is the
    /// only use of requestMac. Each flag chooses between hashing one hardware value and hashing the
    /// key so far. Either way every stage adds two formatted bytes, so the layout is the same for
    /// any mix of flags.
    /// </summary>
    internal static string BuildLicenseKey(
      bool composer,
      bool provider,
      bool auth,
      bool mac,
      bool dummyMac,
      bool ip,
      bool requestMac)
    {
      if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        return AdapterInspector.ComputeLicenseKey(composer, provider, auth, mac, dummyMac, ip, requestMac);
      // The lock on the shared m_PublisherVisitor object serializes key building with the other
      // lock holders in this class.
      lock (AdapterInspector.m_PublisherVisitor)
      {
        string str1;
        // The first segment comes from the board serial's hash bytes 3 and 11. When dummyMac is
        // false, a fixed table string seeds the key instead.
        if (dummyMac)
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(AdapterInspector.GetBoardSerial()));
          str1 = numArray[3].ToString(CodeHelpers.Lookup(2074));
          str1 = str1 + numArray[11].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        else
          str1 = CodeHelpers.Lookup(2082);
        // Hardware stages always use hash bytes 3 and 11. Fallback stages hash the key built so
        // far and use a different byte pair at each stage: 6/7, 15/7, 2/14, 1/9 and 6/8. A
        // fallback segment therefore depends only on earlier segments, so the result is
        // repeatable. Index 15 is read, so the hash must be at least 16 bytes long.
        if (composer)
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(AdapterInspector.GetWmiValue()));
          string str3 = str1 + numArray[3].ToString(CodeHelpers.Lookup(2074));
          str1 = str3 + numArray[11].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        else
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(str1));
          string str2 = str1 + numArray[6].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[7].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        if (provider)
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(AdapterInspector.ComputeNetworkId()));
          string str3 = str1 + numArray[3].ToString(CodeHelpers.Lookup(2074));
          str1 = str3 + numArray[11].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        else
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(str1));
          string str2 = str1 + numArray[15].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[7].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        if (auth)
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(AdapterInspector.GetProcessorId()));
          string str3 = str1 + numArray[3].ToString(CodeHelpers.Lookup(2074));
          str1 = str3 + numArray[11].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        else
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(str1));
          string str2 = str1 + numArray[2].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[14].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        if (mac)
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(AdapterInspector.GetKey()));
          string str3 = str1 + numArray[3].ToString(CodeHelpers.Lookup(2074));
          str1 = str3 + numArray[11].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        else
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(str1));
          string str2 = str1 + numArray[1].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[9].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        // The disk serial stage is last and adds no separator, so a full key has six segments
        // joined by five separators.
        if (ip)
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(AdapterInspector.GetDiskSerial()));
          string str2 = str1 + numArray[3].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[11].ToString(CodeHelpers.Lookup(2074));
        }
        else
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(str1));
          string str2 = str1 + numArray[6].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[8].ToString(CodeHelpers.Lookup(2074));
        }
        return str1;
      }
    }

    /// <summary>
    /// Once composerVisitor is set, the cached m_EventVisitor is returned at once, whatever the
    /// flags or platform.
    /// </summary>
    internal static string BuildMachineKey(
      bool composer,
      bool provider,
      bool auth,
      bool mac,
      bool dummyMac,
      bool ip,
      bool requestMac)
    {
      if (AdapterInspector.composerVisitor)
        return AdapterInspector.m_EventVisitor;
      string mac1 = "";
      // On macOS the serial comes from MacOsProbe. On Linux two files are tried in order before a
      // table default is used. Other non-Windows systems try one file, then the same default.
      // File.ReadAllText keeps any trailing newline, so it becomes part of the hashed text.
      if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        mac1 = AdapterInspector.MacOsProbe.GetSerialNumber();
      else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
      {
        string path = CodeHelpers.Lookup(2096);
        if (File.Exists(path))
          mac1 = File.ReadAllText(path);
        if (mac1.Length == 0)
        {
          path = CodeHelpers.Lookup(2148);
          if (File.Exists(path))
            mac1 = File.ReadAllText(path);
        }
        if (mac1.Length == 0)
          mac1 = CodeHelpers.Lookup(2182);
      }
      else if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
      {
        string path = CodeHelpers.Lookup(2204);
        if (File.Exists(path))
          mac1 = File.ReadAllText(path);
        if (mac1.Length == 0)
          mac1 = CodeHelpers.Lookup(2182);
      }
      // The first segment hashes the serial alone and takes bytes 3 and 11. Five more segments
      // hash the serial plus a different table suffix each and take bytes 6 and 8. The flags are
      // not used on this path.
      if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
      {
        byte[] numArray1 = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(mac1));
        string str1 = numArray1[3].ToString(CodeHelpers.Lookup(2074)) + numArray1[11].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        byte[] numArray2 = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(mac1 + CodeHelpers.Lookup(2230)));
        string str2 = str1 + numArray2[6].ToString(CodeHelpers.Lookup(2074)) + numArray2[8].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        byte[] numArray3 = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(mac1 + CodeHelpers.Lookup(2236)));
        string str3 = str2 + numArray3[6].ToString(CodeHelpers.Lookup(2074)) + numArray3[8].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        byte[] numArray4 = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(mac1 + CodeHelpers.Lookup(2242)));
        string str4 = str3 + numArray4[6].ToString(CodeHelpers.Lookup(2074)) + numArray4[8].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        byte[] numArray5 = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(mac1 + CodeHelpers.Lookup(2248)));
        string str5 = str4 + numArray5[6].ToString(CodeHelpers.Lookup(2074)) + numArray5[8].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        byte[] numArray6 = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(mac1 + CodeHelpers.Lookup(2254)));
        // The finished key is cached before the static fields below are filled with
        // serial-plus-suffix strings and their paired true flags.
        AdapterInspector.m_EventVisitor = str5 + numArray6[6].ToString(CodeHelpers.Lookup(2074)) + numArray6[8].ToString(CodeHelpers.Lookup(2074));
        AdapterInspector._StatusVisitor = true;
        AdapterInspector._InvocationVisitor = mac1 + CodeHelpers.Lookup(2230);
        AdapterInspector.indexerVisitor = true;
        AdapterInspector._ContainerVisitor = mac1 + CodeHelpers.Lookup(2254);
        AdapterInspector.tokenizerVisitor = true;
        AdapterInspector.m_ConsumerVisitor = mac1 + CodeHelpers.Lookup(2236);
        AdapterInspector.m_ManagerVisitor = true;
        AdapterInspector.m_ResolverVisitor = AdapterInspector.m_ConsumerVisitor;
        AdapterInspector.predicateVisitor = true;
        AdapterInspector._AdvisorVisitor = AdapterInspector.m_ConsumerVisitor;
        AdapterInspector._TagVisitor = true;
        AdapterInspector._ErrorVisitor = AdapterInspector.m_ConsumerVisitor;
        AdapterInspector.m_ModelVisitor = true;
        AdapterInspector.m_MappingVisitor = mac1 + CodeHelpers.Lookup(2242);
        AdapterInspector._CandidateVisitor = true;
        AdapterInspector._AnnotationVisitor = AdapterInspector.m_MappingVisitor;
        AdapterInspector._MapperVisitor = true;
        AdapterInspector.m_InstanceVisitor = mac1 + CodeHelpers.Lookup(2248);
        // composerVisitor is set only after m_EventVisitor holds the built key, so the early
        // return at the top finds a complete value.
        AdapterInspector.composerVisitor = true;
        return AdapterInspector.m_EventVisitor;
      }
      lock (AdapterInspector.m_PublisherVisitor)
      {
        // A stored _ProccesorVisitor of at least 29 characters is passed to FormatKey instead of
        // being recomputed, but only when requestMac is true.
        if (requestMac && AdapterInspector._ProccesorVisitor != null && AdapterInspector._ProccesorVisitor.Length >= 29)
          return AdapterInspector.FormatKey(AdapterInspector._ProccesorVisitor, composer, provider, auth, mac, dummyMac, ip);
        string str1;
        if (dummyMac)
        {
          // The stage layout and fallback byte pairs match BuildLicenseKey; only the hardware
          // readers differ, using the Query variants and GetAdapterName.
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(AdapterInspector.QueryBoardSerial()));
          str1 = numArray[3].ToString(CodeHelpers.Lookup(2074));
          str1 = str1 + numArray[11].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        else
          str1 = CodeHelpers.Lookup(2082);
        if (composer)
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(AdapterInspector.QueryPrimaryWmiValue()));
          string str2 = str1 + numArray[3].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[11].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        else
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(str1));
          string str2 = str1 + numArray[6].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[7].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        if (provider)
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(AdapterInspector.QueryMacAddress()));
          string str2 = str1 + numArray[3].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[11].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        else
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(str1));
          string str2 = str1 + numArray[15].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[7].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        if (auth)
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(AdapterInspector.QueryProcessorIds()));
          string str2 = str1 + numArray[3].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[11].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        else
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(str1));
          string str2 = str1 + numArray[2].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[14].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        if (mac)
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(AdapterInspector.GetAdapterName()));
          string str2 = str1 + numArray[3].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[11].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        else
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(str1));
          string str2 = str1 + numArray[1].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[9].ToString(CodeHelpers.Lookup(2074)) + CodeHelpers.Lookup(104);
        }
        // As in BuildLicenseKey, the final stage has no trailing separator.
        if (ip)
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(AdapterInspector.QueryDiskSerial()));
          string str2 = str1 + numArray[3].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[11].ToString(CodeHelpers.Lookup(2074));
        }
        else
        {
          byte[] numArray = CodeHelpers.ComputeHash(Encoding.Unicode.GetBytes(str1));
          string str2 = str1 + numArray[6].ToString(CodeHelpers.Lookup(2074));
          str1 = str2 + numArray[8].ToString(CodeHelpers.Lookup(2074));
        }
        return str1;
      }
    }

    internal static string GetVersionTag() => CodeHelpers.Lookup(576);

    internal static string GetPlatformTag()
    {
      return CodeHelpers.Lookup(2260);
    }

    /// <summary>
    /// requestMac is always passed as true. GetPlatformTag returns a fixed table string, so the
    /// choice between GetLicenseKey and ComputeLicenseKey depends only on whether two table strings
    /// are equal.
    /// </summary>
    internal static string BuildLicenseCode(
      bool composer,
      bool provider,
      bool auth,
      bool mac,
      bool dummyMac,
      bool ip)
    {
      return AdapterInspector.GetPlatformTag() == CodeHelpers.Lookup(2268) ? AdapterInspector.GetLicenseKey(composer, provider, auth, mac, dummyMac, ip, true) : AdapterInspector.ComputeLicenseKey(composer, provider, auth, mac, dummyMac, ip, true);
    }
  }
}
