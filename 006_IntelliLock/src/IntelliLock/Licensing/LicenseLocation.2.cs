using System.Reflection;


namespace IntelliLock.Licensing
{
    /// <summary>
    /// Names are excluded from renaming, so they stay stable for reflection and persisted values.
    /// </summary>
    internal enum LicenseLocation
    {
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)] Inbuilt,
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)] ExternalAssembly,
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)] HDD
    }
}
