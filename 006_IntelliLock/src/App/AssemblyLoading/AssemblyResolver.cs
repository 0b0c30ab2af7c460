using System;
using System.Text;
using System.IO;
using System.Resources;
using System.Reflection;
using App.Startup;

namespace App.AssemblyLoading
{
    /// <summary>
    /// Handles AssemblyResolve by loading libraries embedded as resources, caching each result
    /// under the requested full name.
    /// </summary>
    internal class AssemblyResolver
    {
        #region private variables

        private static System.Collections.Hashtable m_RulesValue;
        private static bool resolverValue;

        #endregion

        #region Constructors

        static AssemblyResolver()
        {
            ProxyBootstrap.Initialize();
            m_RulesValue = new System.Collections.Hashtable();
            resolverValue = false;
        }

        public AssemblyResolver()
        {
            ProxyBootstrap.Initialize();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The flag keeps the handler from being attached twice, which would make it run twice for
        /// each failed lookup.
        /// </summary>
        internal static void RegisterResolver()
        {
            if (resolverValue == true)
            {
                return;
            }
            resolverValue = true;
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(
                OnAssemblyResolve);
        }

        private static System.Reflection.Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Resolution can start on several threads, so the cache check and the cache insert
            // happen under one lock.
            lock (m_RulesValue)
            {
                // Only an exact match on the trimmed full name is a cache hit, so a request with a
                // different version or culture runs the lookup again.
                string fullName = args.Name.Trim();
                object cachedAssembly =
                    m_RulesValue[fullName];
                if (cachedAssembly != null)
                {
                    return (System.Reflection.Assembly)cachedAssembly;
                }
                try
                {
                    System.Security.Cryptography.RSACryptoServiceProvider.UseMachineKeyStore = true;
                    string shortName =
                        GetShortName(fullName);
                    byte[] nameBytes =
                        System.Text.Encoding.Unicode.GetBytes(shortName);
                    // The resource name depends only on the short name, so every version of a
                    // library maps to the same embedded resource.
                    string resourceName = "5" + Convert.ToBase64String(StringLookup.StringLookup
                        .JWOqDI1ZM(
                            nameBytes));
                    Stream resourceStream =
                        typeof(AssemblyResolver).Assembly.
                        GetManifestResourceStream(resourceName);
                    // With no embedded resource, null is returned and the runtime reports the
                    // library as missing.
                    if (resourceStream != null)
                    {
                        try
                        {
                            BinaryReader reader =
                                new BinaryReader(resourceStream);
                            reader.BaseStream.Position = 0L;
                            byte[] assemblyBytes = new byte[resourceStream.Length];
                            reader.Read(assemblyBytes, 0,
                                assemblyBytes.Length);
                            reader.Close();

                            // The bytes are written to disk only when loading them from memory is
                            // rejected.
                            bool loadFromFile = false;

                            System.Reflection.Assembly assembly = null;
                            try
                            {
                                assembly =
                                                        System.Reflection.Assembly.Load(assemblyBytes);
                            }
                            catch (System.IO.FileLoadException)
                            {
                                loadFromFile = true;
                            }
                            catch (BadImageFormatException)
                            {
                                loadFromFile = true;
                            }

                            if (loadFromFile == true)
                            {
                                // Each library gets its own temp folder named after its resource,
                                // so two libraries cannot overwrite each other's file.
                                string tempDirectory = Path.Combine(
                                                    System.IO.Path.GetTempPath(),
                                                    resourceName);
                                string tempFile =
                                    Path.Combine(tempDirectory, shortName + ".tmp");
                                // An existing file is reused only when it holds the embedded bytes.
                                if (!System.IO.File.Exists(
                                    tempFile) || !System.Linq.Enumerable.SequenceEqual(
                                    System.IO.File.ReadAllBytes(tempFile), assemblyBytes))
                                {
                                    System.IO.Directory.CreateDirectory(
                                        System.IO.Path.GetDirectoryName(
                                            tempFile));
                                    System.IO.FileStream fileStream =
                                        new System.IO.FileStream(
                                            tempFile,
                                            System.IO.FileMode.Create,
                                            System.IO.FileAccess.Write);
                                    fileStream.Write(
                                        assemblyBytes,
                                        0,
                                        assemblyBytes.Length);
                                    fileStream.Close();
                                }

                                assembly =
                                    System.Reflection.Assembly.LoadFile(
                                    tempFile);
                                // Add is reached only after a cache miss inside the lock, so the
                                // key cannot already be present.
                                m_RulesValue.Add(fullName,
                                    assembly);
                            }
                            else
                            {
                                m_RulesValue.Add(fullName,
                                    assembly);
                            }

                            return assembly;
                        }
                        catch { }
                    }
                }
                catch { }
                // Any exception while reading, writing or loading also ends here, and nothing is
                // cached, so a later request tries again.
                return null;
            }
        }

        static string GetShortName(string name)
        {
            string shortName = name.Trim();
            int commaIndex = shortName.IndexOf(',');
            if (commaIndex >= 0)
            {
                shortName = shortName.Substring(0, commaIndex);
            }
            return shortName;
        }

        #endregion
    }
}
