/*
 * Builds a machine-bound license key of six groups, each taken from a hardware or system
 * identifier or, when its flag is off, from the key built so far. ComposeLicenseKey and
 * ComposeCallbackLicenseKey hash each enabled identifier as UTF-16 text with HashKeyMaterial and
 * keep two digest bytes per group. On macOS all three methods hand off to ComposeMacOsLicenseKey.
 * When p is set and a stored key string of at least 29 characters exists, FormatLicenseKey reuses
 * its groups instead of reading hardware. Fallback groups hash the partial key, so group order
 * changes every later fallback value.
 */
namespace Licensing
{
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.Text;
	using static CryptoNative.CryptoUtilities;

	internal partial class CustomLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// The flags pick the source of each group, in key order i, c, e, f, g, l; p only decides
		/// whether the stored testSerializer may be reused.
		/// </summary>
		internal static string ComposeLicenseKey(bool c, bool e, bool f, bool g, bool i, bool l, bool p)
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				return ComposeMacOsLicenseKey(c, e, f, g, i, l, true);
			}
			// The lock is held while testSerializer is read and the hardware lookups run, so
			// concurrent callers go through them one at a time.
			lock (_RegSerializer)
			{
				// 29 is the smallest length covering FormatLicenseKey's last Substring(25, 4). The
				// arguments shift by one place: FormatLicenseKey's e..p receive c..l here, and its
				// l flag decides the first group, which matches the i group here.
				if (p && testSerializer != null && testSerializer.Length >= 29)
				{
					return FormatLicenseKey(testSerializer, c, e, f, g, i, l);
				}
				string key = "";
				// An enabled first group hashes the processor id, formats bytes 3 and 11 with
				// GetString(7712) and appends the separator GetString(3954); when disabled, the
				// whole group is GetString(7720).
				if (i)
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(LoadProcessorId()));
					key = hash[3].ToString(GetString(7712));
					key = key + hash[11].ToString(GetString(7712)) + GetString(3954);
				}
				else
				{
					key = GetString(7720);
				}
				if (c)
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(LoadPrimarySerial()));
					key += hash[3].ToString(GetString(7712));
					key = key + hash[11].ToString(GetString(7712)) + GetString(3954);
				}
				else
				{
					// A disabled group hashes the key built so far and takes its own byte pair
					// (6/7, 15/7, 2/14, 1/9, 6/8 across the groups). The same flags and prefix
					// therefore always give the same filler, and FormatLicenseKey uses the same
					// pairs, so both paths produce matching filler.
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
					key += hash[6].ToString(GetString(7712));
					key = key + hash[7].ToString(GetString(7712)) + GetString(3954);
				}
				if (e)
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(LoadUuid()));
					key += hash[3].ToString(GetString(7712));
					key = key + hash[11].ToString(GetString(7712)) + GetString(3954);
				}
				else
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
					key += hash[15].ToString(GetString(7712));
					key = key + hash[7].ToString(GetString(7712)) + GetString(3954);
				}
				if (f)
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(LoadCompositeSerial()));
					key += hash[3].ToString(GetString(7712));
					key = key + hash[11].ToString(GetString(7712)) + GetString(3954);
				}
				else
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
					key += hash[2].ToString(GetString(7712));
					key = key + hash[14].ToString(GetString(7712)) + GetString(3954);
				}
				if (g)
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(LoadProductName()));
					key += hash[3].ToString(GetString(7712));
					key = key + hash[11].ToString(GetString(7712)) + GetString(3954);
				}
				else
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
					key += hash[1].ToString(GetString(7712));
					key = key + hash[9].ToString(GetString(7712)) + GetString(3954);
				}
				// The last group appends no separator, so the key ends with its two formatted
				// bytes.
				if (l)
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(LoadBoardId()));
					key += hash[3].ToString(GetString(7712));
					key += hash[11].ToString(GetString(7712));
				}
				else
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
					key += hash[6].ToString(GetString(7712));
					key += hash[8].ToString(GetString(7712));
				}
				return key;
			}
		}

		/// <summary>
		/// Rebuilds a key from the stored string c. Each enabled group copies 4 characters at
		/// offsets 0, 5, 10, 15, 20 or 25, skipping the character between groups. Each disabled
		/// group uses the same prefix hashing as ComposeLicenseKey. Any enabled group whose range
		/// runs past the end of c makes Substring throw ArgumentOutOfRangeException.
		/// </summary>
		internal static string FormatLicenseKey(string c, bool e, bool f, bool g, bool i, bool l, bool p)
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				return ComposeMacOsLicenseKey(e, f, g, i, l, p, true);
			}
			string key = "";
			if (l)
			{
				// The copied 4 characters stop before offset 4, and the separator is appended here
				// instead of being copied from c.
				key = c.Substring(0, 4) + GetString(3954);
			}
			else
			{
				key = GetString(7720);
			}
			if (e)
			{
				key = key + c.Substring(5, 4) + GetString(3954);
			}
			else
			{
				byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
				key += hash[6].ToString(GetString(7712));
				key = key + hash[7].ToString(GetString(7712)) + GetString(3954);
			}
			if (f)
			{
				key = key + c.Substring(10, 4) + GetString(3954);
			}
			else
			{
				byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
				key += hash[15].ToString(GetString(7712));
				key = key + hash[7].ToString(GetString(7712)) + GetString(3954);
			}
			if (g)
			{
				key = key + c.Substring(15, 4) + GetString(3954);
			}
			else
			{
				byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
				key += hash[2].ToString(GetString(7712));
				key = key + hash[14].ToString(GetString(7712)) + GetString(3954);
			}
			if (i)
			{
				key = key + c.Substring(20, 4) + GetString(3954);
			}
			else
			{
				byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
				key += hash[1].ToString(GetString(7712));
				key = key + hash[9].ToString(GetString(7712)) + GetString(3954);
			}
			if (p)
			{
				// The final copied group gets no trailing separator, as in the composing methods.
				key += c.Substring(25, 4);
			}
			else
			{
				byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
				key += hash[6].ToString(GetString(7712));
				key += hash[8].ToString(GetString(7712));
			}
			return key;
		}

		/// <summary>
		/// Builds the key the same way as ComposeLicenseKey, but reuses callbackSerializer. It
		/// feeds the third group from LoadMacAddress and the fifth from ComputePrimaryMac instead
		/// of LoadUuid and LoadProductName.
		/// </summary>
		internal static string ComposeCallbackLicenseKey(bool c, bool e, bool f, bool g, bool i, bool l, bool p)
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				return ComposeMacOsLicenseKey(c, e, f, g, i, l, true);
			}
			lock (_RegSerializer)
			{
				// The same 29-character minimum and argument shift apply as in ComposeLicenseKey.
				if (p && callbackSerializer != null && callbackSerializer.Length >= 29)
				{
					return FormatLicenseKey(callbackSerializer, c, e, f, g, i, l);
				}
				string key = "";
				if (i)
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(LoadProcessorId()));
					key = hash[3].ToString(GetString(7712));
					key = key + hash[11].ToString(GetString(7712)) + GetString(3954);
				}
				else
				{
					key = GetString(7720);
				}
				if (c)
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(LoadPrimarySerial()));
					key += hash[3].ToString(GetString(7712));
					key = key + hash[11].ToString(GetString(7712)) + GetString(3954);
				}
				else
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
					key += hash[6].ToString(GetString(7712));
					key = key + hash[7].ToString(GetString(7712)) + GetString(3954);
				}
				// Both the third and fifth groups draw on network adapter data here, so a change
				// of adapter can alter two groups at once.
				if (e)
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(LoadMacAddress()));
					key += hash[3].ToString(GetString(7712));
					key = key + hash[11].ToString(GetString(7712)) + GetString(3954);
				}
				else
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
					key += hash[15].ToString(GetString(7712));
					key = key + hash[7].ToString(GetString(7712)) + GetString(3954);
				}
				if (f)
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(LoadCompositeSerial()));
					key += hash[3].ToString(GetString(7712));
					key = key + hash[11].ToString(GetString(7712)) + GetString(3954);
				}
				else
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
					key += hash[2].ToString(GetString(7712));
					key = key + hash[14].ToString(GetString(7712)) + GetString(3954);
				}
				if (g)
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(ComputePrimaryMac()));
					key += hash[3].ToString(GetString(7712));
					key = key + hash[11].ToString(GetString(7712)) + GetString(3954);
				}
				else
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
					key += hash[1].ToString(GetString(7712));
					key = key + hash[9].ToString(GetString(7712)) + GetString(3954);
				}
				// The board id group ends the key with no separator; its fallback uses bytes 6 and
				// 8 of the prefix hash.
				if (l)
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(LoadBoardId()));
					key += hash[3].ToString(GetString(7712));
					key += hash[11].ToString(GetString(7712));
				}
				else
				{
					byte[] hash = HashKeyMaterial(Encoding.Unicode.GetBytes(key));
					key += hash[6].ToString(GetString(7712));
					key += hash[8].ToString(GetString(7712));
				}
				return key;
			}
		}
	}
}
