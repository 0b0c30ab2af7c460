namespace IntelliLock.Licensing
{
	/// <summary>
	/// These values are excluded from renaming, so the member names stay as written and can be
	/// matched by name at runtime.
	/// </summary>
	internal enum LicenseLocation : int
	{
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		Inbuilt = 0,
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		ExternalAssembly = 1,
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		HDD = 2,
	}
}
