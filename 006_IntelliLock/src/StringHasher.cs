internal sealed class StringHasher
{
    /// <summary>
    /// FNV-1a 32-bit over UTF-16 code units. A null string gives 0, and an empty string gives the
    /// offset basis 2166136261.
    /// </summary>
    internal static uint ComputeStringHash(string s)
    {
        uint num = 0;
        if (s != null)
        {

            num = 2166136261u;
            for (int i = 0; i < s.Length; i++)
            {
                num = ((uint)s[i] ^ num) * 16777619u;
            }
        }
        return num;
    }
}
