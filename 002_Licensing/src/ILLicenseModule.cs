/*
 * Creating an instance only calls Initializer.Initialize from its constructor.
 */
using Bootstrap;

internal class ILLicenseModule
{
    public ILLicenseModule()
    {
        Initializer.Initialize();
    }
}
