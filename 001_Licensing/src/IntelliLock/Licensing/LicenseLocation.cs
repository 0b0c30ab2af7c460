namespace IntelliLock.Licensing
{
    /// <summary>
    /// Specifies where the license is placed.
    /// </summary>
    enum LicenseLocation
    {
        /// <summary>
        /// Inbuilt.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Inbuilt = 0,
        
        /// <summary>
        /// External Assembly.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        ExternalAssembly = 1,

        /// <summary>
        /// HDD.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        HDD = 2
    }

}
