/*
 * Builds a machine code string from six segments, each controlled by a boolean flag, for use by
 * this LicenseProvider subclass. An included segment comes from the byte array that xUvBH0yf5
 * returns for the Unicode bytes of a helper's string; an excluded segment comes from that array
 * for the code built so far. GetMachineCode and GetAlternateMachineCode can instead copy groups
 * from a stored key (m_Indexer or reponse) through BuildCodeFromKey. The two live paths take their
 * lock on the shared field exception. On macOS all three methods hand the work to gpTQD1Jhmi
 * instead.
 */
using System.ComponentModel;
using System.Resources;

namespace wJB9PfBiQuymWOYqIs;

internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
{
	/// <summary>
	/// Returns the code as up to six groups, each of two formatted bytes. The KqT1ttjTA(6738)
	/// string follows every group except the last. includeFirst is the fifth parameter, and the
	/// flags are passed positionally in this same order to gpTQD1Jhmi and BuildCodeFromKey, so
	/// reordering parameters silently swaps segments.
	/// </summary>
	internal static string GetMachineCode(bool includeSecond, bool includeThird, bool includeFourth, bool includeFifth, bool includeFirst, bool includeSixth, bool useStoredKey)
	{
		// On macOS the method returns before the lock and ignores useStoredKey. It always passes
		// true as gpTQD1Jhmi's last argument.
		if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
		{
			return gpTQD1Jhmi(includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth, true);
		}
		// Holds the shared exception lock while reading m_Indexer and computing segments, the same
		// lock GetAlternateMachineCode takes.
		lock (exception)
		{
			// A stored key is used only when it reaches 29 characters, which is six 4-character
			// groups at offsets 0, 5, 10, 15, 20 and 25 (25 + 4 = 29). Shorter or null keys fall
			// through to the live computation.
			if (useStoredKey && m_Indexer != null && m_Indexer.Length >= 29)
			{
				return BuildCodeFromKey(m_Indexer, includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth);
			}
			string text = "";
			if (includeFirst)
			{
				// Only bytes 3 and 11 of the returned array are used. The array must hold at least
				// 12 bytes here, and at least 16 in the excluded branches, or indexing throws
				// IndexOutOfRangeException.
				byte[] array = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(RJ3GtfFU19()));
				text = array[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			else
			{
				// With the first segment excluded, text starts from the fixed KqT1ttjTA(8730)
				// string rather than empty, so later excluded segments still have input to work
				// from.
				text = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8730);
			}
			if (includeSecond)
			{
				byte[] array2 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(MgLGlhgHN2()));
				text += array2[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array2[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			else
			{
				// An excluded segment takes bytes 6 and 7 from the array produced for the text so
				// far. Its value therefore depends on every earlier segment, and changing an
				// earlier flag changes this group too.
				byte[] array3 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
				text += array3[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array3[7].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			if (includeThird)
			{
				byte[] array4 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(qyDGh3adni()));
				text += array4[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array4[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			else
			{
				// Each excluded position reads its own index pair: (6,7), (15,7), (2,14), (1,9)
				// and (6,8) for segments two to six. BuildCodeFromKey uses the same pairs, so both
				// paths fill gaps alike when their prefixes match.
				byte[] array5 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
				text += array5[15].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array5[7].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			if (includeFourth)
			{
				byte[] array6 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(z3MGkgdwyT()));
				text += array6[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array6[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			else
			{
				byte[] array7 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
				text += array7[2].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array7[14].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			if (includeFifth)
			{
				byte[] array8 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(M5sGp1Oc4A()));
				text += array8[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array8[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			else
			{
				byte[] array9 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
				text += array9[1].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array9[9].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			// The last group gets no KqT1ttjTA(6738) suffix, so the result carries no trailing
			// separator string.
			if (includeSixth)
			{
				byte[] array10 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(MSBGKJFcph()));
				text += array10[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text += array10[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
			}
			else
			{
				byte[] array11 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
				text += array11[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text += array11[8].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
			}
			return text;
		}
	}

	/// <summary>
	/// Rebuilds the code from a stored key instead of live values. Each included segment copies
	/// four characters at offsets 0, 5, 10, 15, 20 or 25, skipping the character between groups.
	/// Excluded segments are filled exactly as in the live methods. This method takes no lock of
	/// its own; both callers hold exception around it. A null key throws for any included group. A
	/// key shorter than the end of an included group throws ArgumentOutOfRangeException.
	/// </summary>
	internal static string BuildCodeFromKey(string key, bool includeSecond, bool includeThird, bool includeFourth, bool includeFifth, bool includeFirst, bool includeSixth)
	{
		// This method also short-circuits on macOS, so the key argument is never read there.
		if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
		{
			return gpTQD1Jhmi(includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth, true);
		}
		string text = "";
		if (includeFirst)
		{
			// The key's characters are copied as-is and are not re-formatted with the
			// KqT1ttjTA(8722) format used on the live path.
			text = key.Substring(0, 4) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
		}
		else
		{
			text = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8730);
		}
		if (includeSecond)
		{
			text = text + key.Substring(5, 4) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
		}
		else
		{
			// The gap value depends on text built from key characters. It matches the live path
			// only if the stored groups equal the live ones.
			byte[] array = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
			text += array[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
			text = text + array[7].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
		}
		if (includeThird)
		{
			text = text + key.Substring(10, 4) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
		}
		else
		{
			byte[] array2 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
			text += array2[15].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
			text = text + array2[7].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
		}
		if (includeFourth)
		{
			text = text + key.Substring(15, 4) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
		}
		else
		{
			byte[] array3 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
			text += array3[2].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
			text = text + array3[14].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
		}
		if (includeFifth)
		{
			text = text + key.Substring(20, 4) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
		}
		else
		{
			byte[] array4 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
			text += array4[1].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
			text = text + array4[9].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
		}
		if (includeSixth)
		{
			// Matches the live path by adding no suffix after the sixth group.
			text += key.Substring(25, 4);
		}
		else
		{
			byte[] array5 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
			text += array5[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
			text += array5[8].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
		}
		return text;
	}

	/// <summary>
	/// Follows the same steps as GetMachineCode, with three differences. It reads the stored key
	/// from reponse instead of m_Indexer. It takes the third segment from UfMGxhyRN2 instead of
	/// qyDGh3adni, and the fifth from OQwGu0e3yj instead of M5sGp1Oc4A. Segments one, two, four and
	/// six, and every excluded-segment rule, are shared, so the two codes can differ only where
	/// segments three or five are included.
	/// </summary>
	internal static string GetAlternateMachineCode(bool includeSecond, bool includeThird, bool includeFourth, bool includeFifth, bool includeFirst, bool includeSixth, bool useStoredKey)
	{
		if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
		{
			return gpTQD1Jhmi(includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth, true);
		}
		lock (exception)
		{
			// Same 29-character requirement as m_Indexer, checked under the same lock.
			if (useStoredKey && reponse != null && reponse.Length >= 29)
			{
				return BuildCodeFromKey(reponse, includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth);
			}
			string text = "";
			if (includeFirst)
			{
				byte[] array = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(RJ3GtfFU19()));
				text = array[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			else
			{
				text = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8730);
			}
			if (includeSecond)
			{
				byte[] array2 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(MgLGlhgHN2()));
				text += array2[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array2[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			else
			{
				byte[] array3 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
				text += array3[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array3[7].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			if (includeThird)
			{
				// This source is the first point where the alternate code departs from
				// GetMachineCode.
				byte[] array4 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(UfMGxhyRN2()));
				text += array4[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array4[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			else
			{
				byte[] array5 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
				text += array5[15].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array5[7].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			if (includeFourth)
			{
				byte[] array6 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(z3MGkgdwyT()));
				text += array6[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array6[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			else
			{
				byte[] array7 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
				text += array7[2].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array7[14].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			if (includeFifth)
			{
				// Second point of difference from GetMachineCode.
				byte[] array8 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(OQwGu0e3yj()));
				text += array8[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array8[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			else
			{
				byte[] array9 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
				text += array9[1].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text = text + array9[9].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722)) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6738);
			}
			if (includeSixth)
			{
				byte[] array10 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(MSBGKJFcph()));
				text += array10[3].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text += array10[11].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
			}
			else
			{
				// An excluded sixth segment reads bytes 6 and 8 of the array for the full text so
				// far. This makes it the one group that depends on all five earlier groups.
				byte[] array11 = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(System.Text.Encoding.Unicode.GetBytes(text));
				text += array11[6].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
				text += array11[8].ToString(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
			}
			return text;
		}
	}
}
