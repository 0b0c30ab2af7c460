using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Tellevio.Helpers
{
    /// <summary>
    /// Finds the class of a COM server by its ProgID. Where Windows answers for the ProgID, its class
    /// is taken; where there is no COM (or no such server), a loaded class whose ProgId attribute
    /// names the ProgID, or the ProgID without its version suffix, answers in its place.
    /// </summary>
    public static class ComServer
    {
        public static Type TypeFromProgID(string progId)
        {
            Type type = Type.GetTypeFromProgID(progId);
            if (type != null)
                return type;

            // A stand-in beside the program is loaded only once one of its types is used: load the
            // assemblies there first, so that its class can be found.
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    Assembly.LoadFrom(file);
                }
                catch (Exception)
                {
                }
            }

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }

                foreach (Type candidate in types)
                {
                    string name = candidate?.GetCustomAttribute<ProgIdAttribute>(false)?.Value;
                    if (name != null && (progId == name || progId.StartsWith(name + ".", StringComparison.Ordinal)))
                        return candidate;
                }
            }

            return null;
        }
    }
}
