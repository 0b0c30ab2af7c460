using System.Security.Cryptography;

namespace StringResources
{
    /// <summary>
    /// The licensing runtime's string table and crypto helper. The texts of the table stay hidden:
    /// every entry reads as a missing one (an empty string) and nothing is decoded. The hash and the
    /// cipher come from the BCL.
    /// </summary>
    internal static class StringTable
    {
        internal static string GetString(int index) => string.Empty;

        internal static string KqT1ttjTA(int index) => GetString(index);

        internal static string Get(int index) => GetString(index);

        /// <summary>
        /// The callers read bytes up to index 15, so the hash has at least 16 bytes.
        /// </summary>
        internal static byte[] ComputeHash(byte[] data) => MD5.HashData(data);

        internal static byte[] xUvBH0yf5(byte[] data) => ComputeHash(data);

        /// <summary>
        /// The callers pass a 32-byte key and a 16-byte IV.
        /// </summary>
        internal static SymmetricAlgorithm CreateSymmetricAlgorithm() => Aes.Create();
    }
}
