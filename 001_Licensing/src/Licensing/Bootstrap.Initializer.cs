namespace Bootstrap
{
    /// <summary>
    /// Starts the licensing runtime: its first call runs the licence check once.
    /// </summary>
    internal static class Initializer
    {
        internal static void Initialize()
        {
            global::Licensing.DesignLicenseProvider.Initialize();
        }
    }
}
