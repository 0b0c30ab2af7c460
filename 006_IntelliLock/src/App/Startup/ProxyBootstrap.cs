using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace App.Startup
{
    /// <summary>
    /// Initialize has an empty body, so calling it from AssemblyResolver has no effect.
    /// </summary>
    internal class ProxyBootstrap
    {
        #region private variables

        private static bool _ProxyValue;

        #endregion

        #region Methods

        internal static void Initialize()
        {
        }

        #endregion

    }
}
