namespace IntelliLock.Licensing
{
	/// <summary>
	/// Where a licence is loaded from. The attributes keep the member names unchanged, so they stay
	/// stable when compared or serialized as text.
	/// </summary>
	internal enum LicenseLocation
	{
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Inbuilt,
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		ExternalAssembly,
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		HDD
	}
}
