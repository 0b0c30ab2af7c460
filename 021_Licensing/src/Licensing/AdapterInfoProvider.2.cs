/*
 * Derives a six-segment machine key from hashes of local identity data: product, user, board or
 * MAC, serial, model or selected MAC, and BIOS. BuildLicenseKey and BuildLicenseKeyForWriter run
 * the same chained recipe and differ only in two data sources and in which cached key they reuse.
 * AssembleKeySegments rebuilds a key from a cached one by copying fixed four-character slices for
 * included segments and recomputing excluded ones. Both builders take the shared
 * m_ConnectionInterceptor lock, so cache reads and fresh builds never overlap. On macOS every
 * entry point hands off to BuildPlatformKey instead.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Text;

namespace Licensing
{
	internal partial class AdapterInfoProvider : LicenseProvider
	{
		/// <summary>
		/// Each segment is two hash bytes formatted with the format string from index 2470,
		/// followed by the separator from index 480. BIOS is the only segment with no separator
		/// after it. Hash indices go up to 15, so ComputeHash must return at least 16 bytes or
		/// indexing throws.
		/// </summary>
		internal static string BuildLicenseKey(bool includeUser, bool includeBoard, bool includeSerial, bool includeModel, bool includeProduct, bool includeBios, bool useCached)
		{
			// On macOS, useCached is ignored and true is always passed on, so neither the lock nor
			// the cache below is used on that platform.
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				return BuildPlatformKey(includeUser, includeBoard, includeSerial, includeModel, includeProduct, includeBios, true);
			}
			// The lock guards m_BroadcasterInterceptor and the chained text building. The writer
			// variant takes the same lock object, so the two builders also exclude each other.
			lock (m_ConnectionInterceptor)
			{
				// The cache is used only when it is long enough for every slice that
				// AssembleKeySegments takes. The last slice starts at 25 and is four characters
				// long, hence 29.
				if (useCached && m_BroadcasterInterceptor != null && m_BroadcasterInterceptor.Length >= 29)
				{
					return AssembleKeySegments(m_BroadcasterInterceptor, includeUser, includeBoard, includeSerial, includeModel, includeProduct, includeBios);
				}
				string text = StringResources.StringLookup.GetString(2478);
				// When product is included, text is replaced, not appended, so the key starts with
				// the product segment. When product is off, text is reset and gets no product
				// segment and no separator.
				if (includeProduct)
				{
					byte[] bytes = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadProductInfo()));
					text = bytes[3].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes[11].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				else
				{
					text = StringResources.StringLookup.GetString(2478);
				}
				if (includeUser)
				{
					byte[] bytes2 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadUserInfo()));
					text += bytes2[3].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes2[11].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				else
				{
					// An excluded segment is filled from a hash of the text built so far, using
					// bytes 6 and 7 here. Its value therefore depends on every earlier segment,
					// and reordering these blocks would change all later excluded segments.
					byte[] bytes3 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes3[6].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes3[7].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				if (includeBoard)
				{
					byte[] bytes4 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadBoardCode()));
					text += bytes4[3].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes4[11].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				else
				{
					// Each excluded slot uses its own byte pair: 15/7 for board, 2/14 for serial,
					// 1/9 for model, and 6/8 for BIOS. AssembleKeySegments repeats these same
					// pairs, so both paths fill a slot identically when given the same prefix.
					byte[] bytes5 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes5[15].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes5[7].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				if (includeSerial)
				{
					byte[] bytes6 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadSerialInfo()));
					text += bytes6[3].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes6[11].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				else
				{
					byte[] bytes7 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes7[2].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes7[14].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				if (includeModel)
				{
					byte[] bytes8 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadModelName()));
					text += bytes8[3].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes8[11].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				else
				{
					byte[] bytes9 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes9[1].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes9[9].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				if (includeBios)
				{
					byte[] bytes10 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadBiosInfo()));
					text += bytes10[3].ToString(StringResources.StringLookup.GetString(2470));
					// No separator is appended after the final segment, so a full key ends
					// directly after the BIOS bytes.
					text += bytes10[11].ToString(StringResources.StringLookup.GetString(2470));
				}
				else
				{
					byte[] bytes11 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes11[6].ToString(StringResources.StringLookup.GetString(2470));
					text += bytes11[8].ToString(StringResources.StringLookup.GetString(2470));
				}
				// The key is returned from inside the lock, and the cached field is only read, not
				// written, by this method.
				return text;
			}
		}

		/// <summary>
		/// The slice offsets step by five: 0, 5, 10, 15, 20 and 25. This assumes each segment is
		/// four characters followed by one separator character. For a 29-character cached key, the
		/// slices are characters 0–3, 5–8, 10–13, 15–18, 20–23 and 25–28. Nothing here checks the
		/// length, so a shorter cachedKey makes Substring throw.
		/// </summary>
		internal static string AssembleKeySegments(string cachedKey, bool includeUser, bool includeBoard, bool includeSerial, bool includeModel, bool includeProduct, bool includeBios)
		{
			// The macOS hand-off ignores cachedKey entirely and rebuilds through BuildPlatformKey.
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				return BuildPlatformKey(includeUser, includeBoard, includeSerial, includeModel, includeProduct, includeBios, true);
			}
			string text = StringResources.StringLookup.GetString(2478);
			if (includeProduct)
			{
				// The first four characters of the cache become the product segment. Adding the
				// separator keeps the output layout the same as a freshly built key.
				text = cachedKey.Substring(0, 4) + StringResources.StringLookup.GetString(480);
			}
			else
			{
				text = StringResources.StringLookup.GetString(2478);
			}
			if (includeUser)
			{
				// Included segments are copied straight from the cache instead of being
				// recomputed. Only the chosen flags decide which slices survive.
				text = text + cachedKey.Substring(5, 4) + StringResources.StringLookup.GetString(480);
			}
			else
			{
				// Excluded segments are recomputed from the text assembled so far, so they follow
				// the current flags rather than the contents of the cache.
				byte[] bytes = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
				text += bytes[6].ToString(StringResources.StringLookup.GetString(2470));
				text = text + bytes[7].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
			}
			if (includeBoard)
			{
				text = text + cachedKey.Substring(10, 4) + StringResources.StringLookup.GetString(480);
			}
			else
			{
				byte[] bytes2 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
				text += bytes2[15].ToString(StringResources.StringLookup.GetString(2470));
				text = text + bytes2[7].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
			}
			if (includeSerial)
			{
				text = text + cachedKey.Substring(15, 4) + StringResources.StringLookup.GetString(480);
			}
			else
			{
				byte[] bytes3 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
				text += bytes3[2].ToString(StringResources.StringLookup.GetString(2470));
				text = text + bytes3[14].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
			}
			if (includeModel)
			{
				text = text + cachedKey.Substring(20, 4) + StringResources.StringLookup.GetString(480);
			}
			else
			{
				byte[] bytes4 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
				text += bytes4[1].ToString(StringResources.StringLookup.GetString(2470));
				text = text + bytes4[9].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
			}
			if (includeBios)
			{
				// The BIOS slice is appended without a separator, matching the tail of a freshly
				// built key.
				text += cachedKey.Substring(25, 4);
			}
			else
			{
				byte[] bytes5 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
				text += bytes5[6].ToString(StringResources.StringLookup.GetString(2470));
				text += bytes5[8].ToString(StringResources.StringLookup.GetString(2470));
			}
			return text;
		}

		/// <summary>
		/// This follows the same chained recipe as BuildLicenseKey, but the MAC address replaces
		/// board data and ResolveSelectedMac replaces the model name. It reads and reuses
		/// m_WriterInterceptor instead of m_BroadcasterInterceptor.
		/// </summary>
		internal static string BuildLicenseKeyForWriter(bool includeUser, bool includeMac, bool includeSerial, bool includeSelectedMac, bool includeProduct, bool includeBios, bool useCached)
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				return BuildPlatformKey(includeUser, includeMac, includeSerial, includeSelectedMac, includeProduct, includeBios, true);
			}
			lock (m_ConnectionInterceptor)
			{
				// includeMac is passed into AssembleKeySegments' board position and
				// includeSelectedMac into its model position. The third and fifth cached slices
				// therefore hold MAC-derived segments in this variant.
				if (useCached && m_WriterInterceptor != null && m_WriterInterceptor.Length >= 29)
				{
					return AssembleKeySegments(m_WriterInterceptor, includeUser, includeMac, includeSerial, includeSelectedMac, includeProduct, includeBios);
				}
				string text = StringResources.StringLookup.GetString(2478);
				if (includeProduct)
				{
					byte[] bytes = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadProductInfo()));
					text = bytes[3].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes[11].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				else
				{
					text = StringResources.StringLookup.GetString(2478);
				}
				if (includeUser)
				{
					byte[] bytes2 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadUserInfo()));
					text += bytes2[3].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes2[11].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				else
				{
					byte[] bytes3 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes3[6].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes3[7].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				// The MAC segment uses bytes 3 and 11 of its hash, like every other included
				// source. The position in the key, not the byte choice, tells the sources apart.
				if (includeMac)
				{
					byte[] bytes4 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadMacAddress()));
					text += bytes4[3].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes4[11].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				else
				{
					byte[] bytes5 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes5[15].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes5[7].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				if (includeSerial)
				{
					byte[] bytes6 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadSerialInfo()));
					text += bytes6[3].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes6[11].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				else
				{
					byte[] bytes7 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes7[2].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes7[14].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				// The selected-MAC segment takes the model slot. When it is off, bytes 1 and 9 of
				// the running-text hash fill it, the same pair the board-based builder uses.
				if (includeSelectedMac)
				{
					byte[] bytes8 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(ResolveSelectedMac()));
					text += bytes8[3].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes8[11].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				else
				{
					byte[] bytes9 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes9[1].ToString(StringResources.StringLookup.GetString(2470));
					text = text + bytes9[9].ToString(StringResources.StringLookup.GetString(2470)) + StringResources.StringLookup.GetString(480);
				}
				if (includeBios)
				{
					byte[] bytes10 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadBiosInfo()));
					text += bytes10[3].ToString(StringResources.StringLookup.GetString(2470));
					text += bytes10[11].ToString(StringResources.StringLookup.GetString(2470));
				}
				else
				{
					// As in the board-based builder, the excluded BIOS segment uses bytes 6 and 8
					// and adds no trailing separator.
					byte[] bytes11 = StringResources.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes11[6].ToString(StringResources.StringLookup.GetString(2470));
					text += bytes11[8].ToString(StringResources.StringLookup.GetString(2470));
				}
				return text;
			}
		}
	}
}
