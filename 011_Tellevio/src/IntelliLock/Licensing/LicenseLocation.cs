/*
 * Lists three license locations, Inbuilt, ExternalAssembly and HDD, as enum values numbered 0, 1
 * and 2.
 */
using System.Reflection;

namespace IntelliLock.Licensing
{
    internal enum LicenseLocation
    {
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Inbuilt,
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        ExternalAssembly,
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        HDD
    }
}
