namespace ResourceStrings
{
    /// <summary>
    /// Stand-in for the string table that hides the resource name and keys of Tellevio.PDF.Language,
    /// which no folder holds. It holds no texts and decodes nothing: an entry reads as its offset,
    /// e.g. "#0", so no resource of that name is found and each lookup throws
    /// MissingManifestResourceException, as with a missing resource.
    /// </summary>
    internal static class CipherProvider
    {
        internal static string Decrypt(int offset) => "#" + offset;
    }
}
