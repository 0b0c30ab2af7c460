using System.Reflection;

namespace IntelliLock.Licensing;

/// <summary>
/// Values follow declaration order: Inbuilt = 0, ExternalAssembly = 1, HDD = 2. Inserting a member
/// shifts every value after it.
/// </summary>
internal enum LicenseLocation
{
	[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
	Inbuilt,
	[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
	ExternalAssembly,
	[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
	HDD
}
