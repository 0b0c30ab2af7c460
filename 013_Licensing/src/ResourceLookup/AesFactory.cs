namespace ResourceLookup
{
    /// <summary>
    /// Stand-in for the string table of this part's hidden strings, which no folder holds. It holds
    /// no texts and decodes nothing: an entry reads as its offset, e.g. "#64".
    /// </summary>
    internal static class AesFactory
    {
        internal static string GetString2(int offset) => "#" + offset;
    }
}
