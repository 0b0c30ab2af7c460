using System.Security.Cryptography;


using System.Net.Sockets;
using System.Resources;




internal sealed class StringHasher
{
	/// <summary>
	/// This is 32-bit FNV-1a: XOR each char into the hash, then multiply by 16777619, which wraps
	/// mod 2^32. Null gives 0, and an empty string gives the offset basis 2166136261.
	/// </summary>
	internal static uint ComputeStringHash(string s) { uint h = default(uint); if (s != null) { h = (uint)2166136261; for (int i = 0; i < s.Length; i++) h = (uint)(s[i] ^ h) * 16777619; } return h; }
}
