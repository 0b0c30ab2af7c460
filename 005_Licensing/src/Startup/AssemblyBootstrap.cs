/*
 * Provides EnsureInitialized, which AssemblyResolver calls from both constructors; its body is
 * empty.
 */
namespace Startup
{
    internal class AssemblyBootstrap
    {
        private static bool _initialized;

        internal static void EnsureInitialized()
        {
        }
    }
}
