/*
 * Builds a machine license string from six segments, in the order system, hardware, network
 * address, storage, product name and board, with the string from GetString(1484) between them.
 * BuildLicenseKey(string, ...) copies each chosen segment as a four-character slice of a given
 * key. ComputeHardwareKey builds each chosen segment from two bytes of the hash of a Resolve*
 * value. In both methods an excluded segment is filled from the hash of the text built so far.
 * Both methods use the same filler byte positions, so the same preceding text gives the same
 * filler.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using static ResourceStrings.CryptoUtilities;

namespace Licensing
{
	internal partial class HostLicenseProvider : LicenseProvider
	{
		internal static string BuildLicenseKey(string key, bool includeHardwareId, bool includeNetworkAddress, bool includeStorageId, bool includeProductName, bool includeSystemId, bool includeBoardId)
		{
			// On macOS the key argument is ignored, and the result comes from the seven-flag
			// BuildLicenseKey overload.
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				return BuildLicenseKey(includeHardwareId, includeNetworkAddress, includeStorageId, includeProductName, includeSystemId, includeBoardId, true);
			}
			string text = "";
			// An excluded system segment is the fixed string from GetString(3204), not a hash, so
			// every later filler starts from a known prefix.
			text = ((!includeSystemId) ? (text + GetString(3204)) : (text + key.Substring(0, 4) + GetString(1484)));
			if (includeHardwareId)
			{
				// Slices start at 0, 5, 10, 15, 20 and 25, so the character after each slice is
				// skipped. A key shorter than 29 characters makes Substring throw when that
				// segment is included.
				text = text + key.Substring(5, 4) + GetString(1484);
			}
			else
			{
				// The filler hashes the whole prefix, so it changes whenever any earlier segment
				// changes.
				byte[] array = ComputeHash(Encoding.Unicode.GetBytes(text));
				text = text + array[6].ToString(GetString(3166));
				text = text + array[7].ToString(GetString(3166)) + GetString(1484);
			}
			if (includeNetworkAddress)
			{
				text = text + key.Substring(10, 4) + GetString(1484);
			}
			else
			{
				byte[] array2 = ComputeHash(Encoding.Unicode.GetBytes(text));
				text = text + array2[15].ToString(GetString(3166));
				text = text + array2[7].ToString(GetString(3166)) + GetString(1484);
			}
			if (includeStorageId)
			{
				text = text + key.Substring(15, 4) + GetString(1484);
			}
			else
			{
				byte[] array3 = ComputeHash(Encoding.Unicode.GetBytes(text));
				text = text + array3[2].ToString(GetString(3166));
				text = text + array3[14].ToString(GetString(3166)) + GetString(1484);
			}
			if (includeProductName)
			{
				text = text + key.Substring(20, 4) + GetString(1484);
			}
			else
			{
				byte[] array4 = ComputeHash(Encoding.Unicode.GetBytes(text));
				text = text + array4[1].ToString(GetString(3166));
				text = text + array4[9].ToString(GetString(3166)) + GetString(1484);
			}
			// The last segment gets no separator, so the result has five separators in all.
			if (includeBoardId)
			{
				text += key.Substring(25, 4);
			}
			else
			{
				byte[] array5 = ComputeHash(Encoding.Unicode.GetBytes(text));
				text += array5[6].ToString(GetString(3166));
				text += array5[8].ToString(GetString(3166));
			}
			return text;
		}

		internal static string ComputeHardwareKey(bool includeHardwareId, bool includeNetworkAddress, bool includeStorageId, bool includeProductName, bool includeSystemId, bool includeBoardId, bool useStoredKey)
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				return BuildLicenseKey(includeHardwareId, includeNetworkAddress, includeStorageId, includeProductName, includeSystemId, includeBoardId, true);
			}
			// The lock on m_ErrorHelper makes callers take turns reading m_ObserverHelper and
			// computing the key.
			lock (m_ErrorHelper)
			{
				// 29 is the shortest key for which the slice at offset 25 in
				// BuildLicenseKey(string, ...) stays in range.
				if (useStoredKey && m_ObserverHelper != null && m_ObserverHelper.Length >= 29)
				{
					BuildLicenseKey(m_ObserverHelper, includeHardwareId, includeNetworkAddress, includeStorageId, includeProductName, includeSystemId, includeBoardId);
				}
				string text = "";
				if (includeSystemId)
				{
					// An included segment takes bytes 3 and 11 of the hash of the machine value.
					// It does not depend on the text before it, unlike the filler.
					byte[] array = ComputeHash(Encoding.Unicode.GetBytes(ResolveSystemId()));
					text = array[3].ToString(GetString(3166));
					text = text + array[11].ToString(GetString(3166)) + GetString(1484);
				}
				else
				{
					text = GetString(3204);
				}
				if (includeHardwareId)
				{
					byte[] array2 = ComputeHash(Encoding.Unicode.GetBytes(ResolveHardwareId()));
					text += array2[3].ToString(GetString(3166));
					text = text + array2[11].ToString(GetString(3166)) + GetString(1484);
				}
				else
				{
					// These byte positions (6 and 7) are the same as in BuildLicenseKey(string,
					// ...). Changing them in only one method makes the two disagree on excluded
					// segments.
					byte[] array3 = ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array3[6].ToString(GetString(3166));
					text = text + array3[7].ToString(GetString(3166)) + GetString(1484);
				}
				if (includeNetworkAddress)
				{
					byte[] array4 = ComputeHash(Encoding.Unicode.GetBytes(ResolveNetworkAddress()));
					text += array4[3].ToString(GetString(3166));
					text = text + array4[11].ToString(GetString(3166)) + GetString(1484);
				}
				else
				{
					// Index 15 needs the hash to be at least 16 bytes long.
					byte[] array5 = ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array5[15].ToString(GetString(3166));
					text = text + array5[7].ToString(GetString(3166)) + GetString(1484);
				}
				if (includeStorageId)
				{
					byte[] array6 = ComputeHash(Encoding.Unicode.GetBytes(ResolveStorageId()));
					text += array6[3].ToString(GetString(3166));
					text = text + array6[11].ToString(GetString(3166)) + GetString(1484);
				}
				else
				{
					byte[] array7 = ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array7[2].ToString(GetString(3166));
					text = text + array7[14].ToString(GetString(3166)) + GetString(1484);
				}
				if (includeProductName)
				{
					byte[] array8 = ComputeHash(Encoding.Unicode.GetBytes(ResolveProductName()));
					text += array8[3].ToString(GetString(3166));
					text = text + array8[11].ToString(GetString(3166)) + GetString(1484);
				}
				else
				{
					byte[] array9 = ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array9[1].ToString(GetString(3166));
					text = text + array9[9].ToString(GetString(3166)) + GetString(1484);
				}
				if (includeBoardId)
				{
					byte[] array10 = ComputeHash(Encoding.Unicode.GetBytes(ResolveBoardId()));
					text += array10[3].ToString(GetString(3166));
					text += array10[11].ToString(GetString(3166));
				}
				else
				{
					// Bytes 6 and 8 fill an excluded board segment, with no separator after them,
					// as in the other method.
					byte[] array11 = ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array11[6].ToString(GetString(3166));
					text += array11[8].ToString(GetString(3166));
				}
				return text;
			}
		}
	}
}
