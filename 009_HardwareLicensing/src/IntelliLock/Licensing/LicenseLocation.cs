/*
 * Lists the three places a license can be kept, numbered 0 to 2.
 */
using System.Reflection;

namespace IntelliLock.Licensing;

internal enum LicenseLocation
{
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Inbuilt = 0,
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    ExternalAssembly = 1,
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    HDD = 2,
}
