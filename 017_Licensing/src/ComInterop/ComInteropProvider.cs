using System.ComponentModel;

namespace ComInterop
{
    internal partial class ComInteropProvider : LicenseProvider
	{
        /// <summary>
        /// Builds the token from fixed slices of a stored key: four characters at offsets 0, 5, 10,
        /// 15, 20 and 25, skipping the characters at 4, 9, 14, 19 and 24. Each used slice needs its
        /// offset plus four to be within the key, or Substring throws.
        /// </summary>
        internal static string ComposeTokenFromKey(string key, bool includeSecond, bool includeThird, bool includeFourth, bool includeFifth, bool includeFirst, bool includeSixth)
        {
            // On macOS the key is ignored, and the fallback path always receives true as its last
            // argument.
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
            {
                return ComposeFallbackToken(includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth, true);
            }
            string token = "";
            if (includeFirst)
            {
                token = key.Substring(0, 4) + StringLookup.GetString(104);
            }
            else
            {
                token = StringLookup.GetString(1824);
            }
            if (includeSecond)
            {
                token = token + key.Substring(5, 4) + StringLookup.GetString(104);
            }
            else
            {
                // A hash-derived group hashes the UTF-16 bytes of the token built so far. Any
                // change to an earlier group or to the encoding changes every later derived group,
                // so the step order is fixed.
                byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(token));
                token = token + hash[6].ToString(StringLookup.GetString(1786));
                token = token + hash[7].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
            }
            if (includeThird)
            {
                token = token + key.Substring(10, 4) + StringLookup.GetString(104);
            }
            else
            {
                byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(token));
                // Byte 15 is read, so the hash must be at least 16 bytes long.
                token = token + hash[15].ToString(StringLookup.GetString(1786));
                token = token + hash[7].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
            }
            if (includeFourth)
            {
                token = token + key.Substring(15, 4) + StringLookup.GetString(104);
            }
            else
            {
                byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(token));
                token = token + hash[2].ToString(StringLookup.GetString(1786));
                token = token + hash[14].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
            }
            if (includeFifth)
            {
                token = token + key.Substring(20, 4) + StringLookup.GetString(104);
            }
            else
            {
                byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(token));
                token = token + hash[1].ToString(StringLookup.GetString(1786));
                token = token + hash[9].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
            }
            if (includeSixth)
            {
                // The last group gets no separator, unlike groups one to five.
                token = token + key.Substring(25, 4);
            }
            else
            {
                byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(token));
                token = token + hash[6].ToString(StringLookup.GetString(1786));
                token = token + hash[8].ToString(StringLookup.GetString(1786));
            }
            return token;
        }
        /// <summary>
        /// Builds the token from hashed hardware identifiers. Omitted groups use the same byte
        /// pairs as the key-based method, so the same prefix gives the same derived group.
        /// </summary>
        internal static string ComposeActivationToken(bool includeSecond, bool includeThird, bool includeFourth, bool includeFifth, bool includeFirst, bool includeSixth, bool useStoredKey)
        {
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
            {
                return ComposeFallbackToken(includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth, true);
            }
            // The stored key is read under this lock, as are all hardware identifier lookups.
            lock (_FieldAttribute)
            {
                // Requiring 29 characters covers the last slice in ComposeTokenFromKey, which ends
                // at index 29.
                if (useStoredKey && globalAttribute != null && globalAttribute.Length >= 29)
                {
                    ComposeTokenFromKey(globalAttribute, includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth);
                }
                string token = "";
                if (includeFirst)
                {
                    // Every hardware group takes bytes 3 and 11 of its identifier's hash.
                    byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(GetHardwareId1()));
                    token = hash[3].ToString(StringLookup.GetString(1786));
                    token = token + hash[11].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
                }
                else
                {
                    // With the first group omitted, the token starts with a fixed string, so the
                    // following derived group depends only on that string.
                    token = StringLookup.GetString(1824);
                }
                if (includeSecond)
                {
                    byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(GetHardwareId2()));
                    token += hash[3].ToString(StringLookup.GetString(1786));
                    token = token + hash[11].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
                }
                else
                {
                    byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(token));
                    token += hash[6].ToString(StringLookup.GetString(1786));
                    token = token + hash[7].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
                }
                if (includeThird)
                {
                    byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(GetHardwareId3()));
                    token += hash[3].ToString(StringLookup.GetString(1786));
                    token = token + hash[11].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
                }
                else
                {
                    byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(token));
                    token += hash[15].ToString(StringLookup.GetString(1786));
                    token = token + hash[7].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
                }
                if (includeFourth)
                {
                    byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(GetHardwareId4()));
                    token += hash[3].ToString(StringLookup.GetString(1786));
                    token = token + hash[11].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
                }
                else
                {
                    byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(token));
                    token += hash[2].ToString(StringLookup.GetString(1786));
                    token = token + hash[14].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
                }
                if (includeFifth)
                {
                    byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(GetHardwareId5()));
                    token += hash[3].ToString(StringLookup.GetString(1786));
                    token = token + hash[11].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
                }
                else
                {
                    byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(token));
                    token += hash[1].ToString(StringLookup.GetString(1786));
                    token = token + hash[9].ToString(StringLookup.GetString(1786)) + StringLookup.GetString(104);
                }
                if (includeSixth)
                {
                    byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(GetHardwareId6()));
                    token += hash[3].ToString(StringLookup.GetString(1786));
                    token += hash[11].ToString(StringLookup.GetString(1786));
                }
                else
                {
                    // This group hashes the full five-group prefix including its trailing
                    // separator.
                    byte[] hash = StringLookup.ComputeHash(System.Text.UnicodeEncoding.Unicode.GetBytes(token));
                    token += hash[6].ToString(StringLookup.GetString(1786));
                    token += hash[8].ToString(StringLookup.GetString(1786));
                }
                return token;
            }
        }
    }
}
