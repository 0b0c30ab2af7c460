/*
 * Builds six-field machine key strings for the license provider. BuildKey and BuildExpressionKey
 * hash selected hardware query results, two hash entries per field. Where a flag is off, they hash
 * the key built so far instead, so the output stays deterministic. Either builder can short-cut to
 * BuildKeyFromCode, which copies the enabled fields from a cached code and recomputes the rest the
 * same way. Both builders lock _ExporterCode, so they never run at the same time. On macOS, all
 * three methods hand off to BuildMacKey.
 */
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using StringLookup = StringResources.StringLookup;

namespace Licensing {
  internal partial class CodeLicenseProvider : LicenseProvider {
    /// <summary>
    /// Each flag picks one field: y the first, then i, l, s, u and z in order. aa allows reuse of
    /// the cached _ClientCode. Fields are joined with the string from StringLookup.Get(698).
    /// </summary>
    internal static string BuildKey(bool i, bool l, bool s, bool u, bool y, bool z, bool aa) {
      // macOS returns before the lock or cache is touched, so aa has no effect there.
      if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return BuildMacKey(i, l, s, u, y, z, true);
      // BuildExpressionKey takes the same lock object, so the cache reads and hardware queries of
      // the two builders are serialized.
      lock (_ExporterCode) {
        // 29 is the shortest length that fits BuildKeyFromCode's last Substring(25, 4). The
        // arguments shift by one position there, so y here becomes its z and still selects the
        // first field.
        if (aa && _ClientCode != null && _ClientCode.Length >= 29) return BuildKeyFromCode(_ClientCode, i, l, s, u, y, z);
        string clientCode = ""; 
        if (y) {
          // Encoding.GetBytes throws on a null string, so each query helper used here must return
          // non-null. Hash is indexed up to 15 in this file, so its result needs at least 16
          // entries.
          var q_0 = StringLookup.Hash(Encoding.Unicode.GetBytes(QueryWmiTertiary()));
          clientCode = q_0[3].ToString(StringLookup.Get(2688));
          clientCode += q_0[11].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        } else clientCode = StringLookup.Get(2696);
        if (i) {
          var q_1 = StringLookup.Hash(Encoding.Unicode.GetBytes(QueryWmiSecondary()));
          clientCode += q_1[3].ToString(StringLookup.Get(2688));
          clientCode += q_1[11].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        } else {
          // With the component off, this field is hashed from the text built so far, so it depends
          // only on earlier fields. For example, with y and i both off, it comes from hashing the
          // 2696 string alone.
          var q_1 = StringLookup.Hash(Encoding.Unicode.GetBytes(clientCode));
          clientCode += q_1[6].ToString(StringLookup.Get(2688));
          clientCode += q_1[7].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        }
        if (l) {
          var q_2 = StringLookup.Hash(Encoding.Unicode.GetBytes(GetWmiAdapterMac()));
          clientCode += q_2[3].ToString(StringLookup.Get(2688));
          clientCode += q_2[11].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        } else {
          // Each fallback position uses its own index pair: 6,7, then 15,7, 2,14, 1,9 and 6,8.
          var q_2 = StringLookup.Hash(Encoding.Unicode.GetBytes(clientCode));
          clientCode += q_2[15].ToString(StringLookup.Get(2688));
          clientCode += q_2[7].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        }
        if (s) {
          var q_3 = StringLookup.Hash(Encoding.Unicode.GetBytes(QueryWmiPrimary()));
          clientCode += q_3[3].ToString(StringLookup.Get(2688));
          clientCode += q_3[11].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        } else {
          var q_3 = StringLookup.Hash(Encoding.Unicode.GetBytes(clientCode));
          clientCode += q_3[2].ToString(StringLookup.Get(2688));
          clientCode += q_3[14].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        }
        if (u) {
          var q_4 = StringLookup.Hash(Encoding.Unicode.GetBytes(QueryWmiSerialNumber()));
          clientCode += q_4[3].ToString(StringLookup.Get(2688));
          clientCode += q_4[11].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        } else {
          var q_4 = StringLookup.Hash(Encoding.Unicode.GetBytes(clientCode));
          clientCode += q_4[1].ToString(StringLookup.Get(2688));
          clientCode += q_4[9].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        }
        if (z) {
          var q_5 = StringLookup.Hash(Encoding.Unicode.GetBytes(QueryWmiBaseboard()));
          clientCode += q_5[3].ToString(StringLookup.Get(2688));
          // The last field gets no trailing 698 string, unlike the five before it.
          clientCode += q_5[11].ToString(StringLookup.Get(2688));
        } else {
          var q_5 = StringLookup.Hash(Encoding.Unicode.GetBytes(clientCode));
          clientCode += q_5[6].ToString(StringLookup.Get(2688));
          clientCode += q_5[8].ToString(StringLookup.Get(2688));
        }
        // The result is returned but not stored in _ClientCode by this method.
        return clientCode;
      }
    }
    /// <summary>
    /// i is read as six 4-character fields at offsets 0, 5, 10, 15, 20 and 25, selected in that
    /// order by z, l, s, u, y and aa. An enabled field is copied as is. A disabled one is
    /// recomputed from the text built so far with the builders' index pairs. There is no lock and
    /// no length check here, so an i shorter than the highest offset read makes Substring throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    internal static string BuildKeyFromCode(string i, bool l, bool s, bool u, bool y, bool z, bool aa) {
      if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return BuildMacKey(l, s, u, y, z, aa, true);
      string expresssionCode = "";
      if (z) {
        // The first field covers characters 0 to 3, and character 4 is skipped as the gap before
        // the next field.
        expresssionCode = i.Substring(0, 0 + 4) + StringLookup.Get(698);
      } else expresssionCode = StringLookup.Get(2696);
      if (l) {
        expresssionCode += i.Substring(5, 4) + StringLookup.Get(698);
      } else {
        // A disabled field is hashed from the prefix rebuilt so far, not from i, so it matches
        // what the builders compute for the same prefix.
        var q_1 = StringLookup.Hash(Encoding.Unicode.GetBytes(expresssionCode));
        expresssionCode += q_1[6].ToString(StringLookup.Get(2688));
        expresssionCode += q_1[7].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
      }
      if (s) {
        expresssionCode += i.Substring(10, 4) + StringLookup.Get(698);
      } else {
        var q_1 = StringLookup.Hash(Encoding.Unicode.GetBytes(expresssionCode));
        expresssionCode += q_1[15].ToString(StringLookup.Get(2688));
        expresssionCode += q_1[7].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
      }
      if (u) {
        expresssionCode += i.Substring(15, 4) + StringLookup.Get(698);
      } else {
        var q_1 = StringLookup.Hash(Encoding.Unicode.GetBytes(expresssionCode));
        expresssionCode += q_1[2].ToString(StringLookup.Get(2688));
        expresssionCode += q_1[14].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
      }
      if (y) {
        expresssionCode += i.Substring(20, 4) + StringLookup.Get(698);
      } else {
        var q_1 = StringLookup.Hash(Encoding.Unicode.GetBytes(expresssionCode));
        expresssionCode += q_1[1].ToString(StringLookup.Get(2688));
        expresssionCode += q_1[9].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
      }
      if (aa) {
        // The sixth field ends at character 28, which is why the callers require a length of at
        // least 29.
        expresssionCode += i.Substring(25, 4);
      } else {
        var q_0 = StringLookup.Hash(Encoding.Unicode.GetBytes(expresssionCode));
        expresssionCode += q_0[6].ToString(StringLookup.Get(2688));
        expresssionCode += q_0[8].ToString(StringLookup.Get(2688));
      }
      return expresssionCode;
    }
    /// <summary>
    /// Same layout and flag order as BuildKey, with three differences: the l field hashes
    /// GetMachineId, the u field hashes ResolvePrimaryAdapterId, and the cache is _ExpressionCode.
    /// Keys from the two builders can therefore differ only through those two fields or the
    /// fallback hashes that follow them.
    /// </summary>
    internal static string BuildExpressionKey(bool i, bool l, bool s, bool u, bool y, bool z, bool aa) {
      if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return BuildMacKey(i, l, s, u, y, z, true);
      lock (_ExporterCode) {
        // A null or short _ExpressionCode falls through to fresh hardware queries instead of being
        // parsed.
        if (aa && _ExpressionCode != null && _ExpressionCode.Length >= 29) return BuildKeyFromCode(_ExpressionCode, i, l, s, u, y, z);
        string expressionCode = "";
        if (y) {
          var q_0 = StringLookup.Hash(Encoding.Unicode.GetBytes(QueryWmiTertiary()));
          expressionCode = q_0[3].ToString(StringLookup.Get(2688));
          expressionCode += q_0[11].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        } else expressionCode = StringLookup.Get(2696);
        if (i) {
          var q_1 = StringLookup.Hash(Encoding.Unicode.GetBytes(QueryWmiSecondary()));
          expressionCode += q_1[3].ToString(StringLookup.Get(2688));
          expressionCode += q_1[11].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        } else {
          var q_1 = StringLookup.Hash(Encoding.Unicode.GetBytes(expressionCode));
          expressionCode += q_1[6].ToString(StringLookup.Get(2688));
          expressionCode += q_1[7].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        }
        if (l) {
          var q_2 = StringLookup.Hash(Encoding.Unicode.GetBytes(GetMachineId()));
          expressionCode += q_2[3].ToString(StringLookup.Get(2688));
          expressionCode += q_2[11].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        } else {
          var q_2 = StringLookup.Hash(Encoding.Unicode.GetBytes(expressionCode));
          expressionCode += q_2[15].ToString(StringLookup.Get(2688));
          expressionCode += q_2[7].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        }
        if (s) {
          var q_3 = StringLookup.Hash(Encoding.Unicode.GetBytes(QueryWmiPrimary()));
          expressionCode += q_3[3].ToString(StringLookup.Get(2688));
          expressionCode += q_3[11].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        } else {
          var q_3 = StringLookup.Hash(Encoding.Unicode.GetBytes(expressionCode));
          expressionCode += q_3[2].ToString(StringLookup.Get(2688));
          expressionCode += q_3[14].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        }
        if (u) {
          // Fresh queries run on every call without a cache hit, since nothing in this method
          // keeps the result.
          var q_4 = StringLookup.Hash(Encoding.Unicode.GetBytes(ResolvePrimaryAdapterId()));
          expressionCode += q_4[3].ToString(StringLookup.Get(2688));
          expressionCode += q_4[11].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        } else {
          var q_4 = StringLookup.Hash(Encoding.Unicode.GetBytes(expressionCode));
          expressionCode += q_4[1].ToString(StringLookup.Get(2688));
          expressionCode += q_4[9].ToString(StringLookup.Get(2688)) + StringLookup.Get(698);
        }
        if (z) {
          var q_5 = StringLookup.Hash(Encoding.Unicode.GetBytes(QueryWmiBaseboard()));
          expressionCode += q_5[3].ToString(StringLookup.Get(2688));
          expressionCode += q_5[11].ToString(StringLookup.Get(2688));
        } else {
          // With z off, the last field uses index pair 6,8 over the whole text built so far, the
          // same as the final fallback in BuildKey.
          var q_5 = StringLookup.Hash(Encoding.Unicode.GetBytes(expressionCode));
          expressionCode += q_5[6].ToString(StringLookup.Get(2688));
          expressionCode += q_5[8].ToString(StringLookup.Get(2688));
        }
        // The result is returned but not stored in _ExpressionCode by this method.
        return expressionCode;
      }
    }
  }
}
