/// <summary>
/// Creating an instance only calls Protection.Runtime.Initialize; the class holds no state of its
/// own.
/// </summary>
internal class ILLicenseModule
{
	public ILLicenseModule()
	{
		Protection.Runtime.Initialize();
	}
}
