namespace ResourceStrings
{
    /// <summary>
    /// Stand-in for the string table that hides the resource name and keys of Tellevio.PDF.Language,
    /// which no folder holds. It holds no texts and decodes nothing: an entry reads as its offset,
    /// e.g. "#0". The resource set embedded under that name holds no texts, so each lookup returns
    /// null, as for a missing entry.
    /// </summary>
    internal static class CipherProvider
    {
        internal static string Decrypt(int offset) => "#" + offset;
    }
}
