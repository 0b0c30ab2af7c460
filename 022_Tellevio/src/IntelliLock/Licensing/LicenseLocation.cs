/*
 * Defines three license location values: Inbuilt, ExternalAssembly and HDD. Each member carries
 * the same attribute settings.
 */
using System.Reflection;

namespace IntelliLock.Licensing;

internal enum LicenseLocation
{
	[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
	Inbuilt,
	[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
	ExternalAssembly,
	[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
	HDD
}
