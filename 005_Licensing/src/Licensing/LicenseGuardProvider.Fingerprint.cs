/*
 * Builds a machine fingerprint string by hashing hardware identifiers. On macOS it delegates to
 * ComputeMachineKey. Elsewhere it works under a lock and visits six sources in a fixed order:
 * processor, BIOS, baseboard, disk, identifier, network. An included source has its id hashed, and
 * bytes 3 and 11 of that hash are formatted and appended. An excluded source instead hashes the
 * text built so far and appends two other bytes, so it still adds a segment.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using StringSupport;

namespace Licensing;

internal partial class LicenseGuardProvider : LicenseProvider
{
	internal static string BuildFingerprint(bool includeBios, bool includeBaseBoard, bool includeDisk, bool includeIdentifier, bool includeProcessor, bool includeNetwork, bool useCachedKey)
	{
		if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
		{
			// The macOS path always passes true as the last argument, whatever useCachedKey holds.
			return ComputeMachineKey(includeBios, includeBaseBoard, includeDisk, includeIdentifier, includeProcessor, includeNetwork, true);
		}
		// The lock serializes fingerprint builds, which share m_UtilsCallback.
		lock (exceptionCallback)
		{
			// The cache step runs only when it is requested and m_UtilsCallback is non-null with a
			// length of at least 29.
			if (useCachedKey && m_UtilsCallback != null && m_UtilsCallback.Length >= 29)
			{
				DeriveKeyFromCache(m_UtilsCallback, includeBios, includeBaseBoard, includeDisk, includeIdentifier, includeProcessor, includeNetwork);
			}
			string text = "";
			if (includeProcessor)
			{
				byte[] array = StringLookup.Hash(Encoding.Unicode.GetBytes(GetProcessorId()));
				text = array[3].ToString(StringLookup.Get(2074));
				text = text + array[11].ToString(StringLookup.Get(2074)) + StringLookup.Get(104);
			}
			else
			{
				// An excluded processor starts the text from a fixed lookup string rather than a
				// hash, so the later chained segments begin from a constant.
				text = StringLookup.Get(2082);
			}
			if (includeBios)
			{
				byte[] array2 = StringLookup.Hash(Encoding.Unicode.GetBytes(GetBiosId()));
				text += array2[3].ToString(StringLookup.Get(2074));
				text = text + array2[11].ToString(StringLookup.Get(2074)) + StringLookup.Get(104);
			}
			else
			{
				// Hashing the accumulated text ties this segment to earlier choices. For example,
				// with only BIOS excluded, its two bytes come from the processor segment plus its
				// separator.
				byte[] array3 = StringLookup.Hash(Encoding.Unicode.GetBytes(text));
				text += array3[6].ToString(StringLookup.Get(2074));
				text = text + array3[7].ToString(StringLookup.Get(2074)) + StringLookup.Get(104);
			}
			if (includeBaseBoard)
			{
				byte[] array4 = StringLookup.Hash(Encoding.Unicode.GetBytes(GetBaseBoardId()));
				text += array4[3].ToString(StringLookup.Get(2074));
				text = text + array4[11].ToString(StringLookup.Get(2074)) + StringLookup.Get(104);
			}
			else
			{
				byte[] array5 = StringLookup.Hash(Encoding.Unicode.GetBytes(text));
				text += array5[15].ToString(StringLookup.Get(2074));
				text = text + array5[7].ToString(StringLookup.Get(2074)) + StringLookup.Get(104);
			}
			if (includeDisk)
			{
				byte[] array6 = StringLookup.Hash(Encoding.Unicode.GetBytes(GetDiskId()));
				text += array6[3].ToString(StringLookup.Get(2074));
				text = text + array6[11].ToString(StringLookup.Get(2074)) + StringLookup.Get(104);
			}
			else
			{
				byte[] array7 = StringLookup.Hash(Encoding.Unicode.GetBytes(text));
				text += array7[2].ToString(StringLookup.Get(2074));
				text = text + array7[14].ToString(StringLookup.Get(2074)) + StringLookup.Get(104);
			}
			if (includeIdentifier)
			{
				byte[] array8 = StringLookup.Hash(Encoding.Unicode.GetBytes(ResolveIdentifier()));
				text += array8[3].ToString(StringLookup.Get(2074));
				text = text + array8[11].ToString(StringLookup.Get(2074)) + StringLookup.Get(104);
			}
			else
			{
				byte[] array9 = StringLookup.Hash(Encoding.Unicode.GetBytes(text));
				text += array9[1].ToString(StringLookup.Get(2074));
				text = text + array9[9].ToString(StringLookup.Get(2074)) + StringLookup.Get(104);
			}
			// The network segment gets no trailing separator, so the fingerprint ends in formatted
			// hash bytes.
			if (includeNetwork)
			{
				byte[] array10 = StringLookup.Hash(Encoding.Unicode.GetBytes(GetNetworkId()));
				text += array10[3].ToString(StringLookup.Get(2074));
				text += array10[11].ToString(StringLookup.Get(2074));
			}
			else
			{
				byte[] array11 = StringLookup.Hash(Encoding.Unicode.GetBytes(text));
				text += array11[6].ToString(StringLookup.Get(2074));
				text += array11[8].ToString(StringLookup.Get(2074));
			}
			return text;
		}
	}
}
