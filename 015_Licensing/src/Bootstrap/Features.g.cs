namespace Bootstrap
{
    using System;

    internal class StartupGuard
    {
        private static bool m_FilterAccount;

        internal static void Initialize()
        {
        }

        public StartupGuard()
        {
        }
    }
}

namespace AssemblyLoading
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;

    internal class AssemblyResolver
    {
        private static Hashtable _loadedAssemblies;

        private static bool _registered;

        internal static void EnsureRegistered()
        {
            if (!_registered)
            {
                _registered = true;
                AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
            }
        }

        private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            lock (_loadedAssemblies)
            {
                string Object = args.Name.Trim();
                object Managementobj = _loadedAssemblies[Object];
                if (Managementobj == null)
                {
                    try
                    {
                        RSACryptoServiceProvider.UseMachineKeyStore = true;
                        string Managementname = GetSimpleName(Object);
                        byte[] Managementdata = Encoding.Unicode.GetBytes(Managementname);
                        string s = MessageCatalog.ResourceCrypto.V4A8Uws69(1128) + Convert.ToBase64String(MessageCatalog.ResourceCrypto.JWOqDI1ZM(Managementdata));
                        Stream Managementstream = typeof(AssemblyResolver).Assembly.GetManifestResourceStream(s);
                        if (Managementstream != null)
                        {
                            try
                            {
                                BinaryReader _BinaryMS = new BinaryReader(Managementstream) { BaseStream = { Position = 0 } };
                                byte[] buffer;
                                buffer = new byte[Managementstream.Length];
                                _BinaryMS.Read(buffer, 0, buffer.Length);
                                _BinaryMS.Close();
                                bool load = false;
                                Assembly asm = null;
                                try
                                {
                                    asm = Assembly.Load(buffer);
                                }
                                catch (FileLoadException)
                                {
                                    load = true;
                                }
                                catch (BadImageFormatException)
                                {
                                    load = true;
                                }
                                if (load)
                                {
                                    string fileOut = Path.Combine(Path.Combine(Path.GetTempPath(), s), Managementname + MessageCatalog.ResourceCrypto.V4A8Uws69(1160));
                                    if (!File.Exists(fileOut))
                                    {
                                        Directory.CreateDirectory(Path.GetDirectoryName(fileOut));
                                        FileStream out1 = new FileStream(fileOut, FileMode.Create, FileAccess.Write);
                                        out1.Write(buffer, 0, buffer.Length);
                                        out1.Close();
                                    }
                                    asm = Assembly.LoadFile(fileOut);
                                    _loadedAssemblies.Add(Object, asm);
                                }
                                else
                                {
                                    _loadedAssemblies.Add(Object, asm);
                                }
                                return asm;
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    return (Assembly)Managementobj;
                }
            }
            return null;
        }

        private static string GetSimpleName(string a)
        {
            string newname = a.Trim();

            int ni = newname.IndexOf(',');
            if (ni >= 0)
            {
                newname = newname.Substring(0, ni);
            }
            return newname;
        }

        public AssemblyResolver()
        {
            Bootstrap.StartupGuard.Initialize();
        }

        static AssemblyResolver()
        {
            Bootstrap.StartupGuard.Initialize();
            _loadedAssemblies = new Hashtable();
            _registered = false;
        }
    }
}
