/*
 * Derives a machine-bound key string from hashed platform or hardware identifiers, and rebuilds
 * keys for other flag sets from one computed earlier. On Windows, ComputeMachineKey and
 * ComputeFallbackKey build six segments in a fixed order: system, BIOS, MAC, board, adapter, disk.
 * Each enabled segment takes two bytes of a hash of one identifier, and each disabled one takes
 * two bytes of a hash of the key built so far. ExtractKeySegments keeps that layout but copies
 * enabled segments out of a cached key by offset instead of reading hardware again. On other
 * systems ComputeMachineKey ignores the flags, derives every segment from one platform identifier
 * and stores the result in singletonPage. Both Windows builders hold the lock on issuerPage.
 */
using System.IO;
using System.Text;
using System.Security;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Net.NetworkInformation;

namespace Licensing
{
	internal partial class EvaluationLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Whenever _TestPage is set, singletonPage is returned before any platform check, so on
		/// non-Windows systems the flags and useCached have no effect after the first call. On
		/// Windows the flags choose which segments come from hardware, and useCached lets a stored
		/// producerPage supply them.
		/// </summary>
		internal static string ComputeMachineKey(bool useBios, bool useMac, bool useBoard, bool useAdapter, bool useSystem, bool useDisk, bool useCached)
		{
			if (_TestPage)
			{
				return singletonPage;
			}
			// text collects the raw platform identifier for the non-Windows branch; on Windows it
			// stays empty and is not read.
			string text = "";
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				text = MacPlatform.GetPlatformUuid();
			}
			else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
			{
				// Linux tries two file paths in turn and then a constant from the string table.
				// The length checks, not File.Exists, decide whether to move on, so a file that
				// exists but is empty counts as missing and text is never empty when hashing
				// starts.
				string path = ResourceStrings.StringLookup.GetString(2096);
				if (File.Exists(path))
				{
					text = File.ReadAllText(path);
				}
				if (text.Length == 0)
				{
					path = ResourceStrings.StringLookup.GetString(2148);
					if (File.Exists(path))
					{
						text = File.ReadAllText(path);
					}
				}
				if (text.Length == 0)
				{
					text = ResourceStrings.StringLookup.GetString(2182);
				}
			}
			else if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				// Any system that is not macOS, Linux or Windows gets one file path and the same
				// constant fallback as Linux.
				string path2 = ResourceStrings.StringLookup.GetString(2204);
				if (File.Exists(path2))
				{
					text = File.ReadAllText(path2);
				}
				if (text.Length == 0)
				{
					text = ResourceStrings.StringLookup.GetString(2182);
				}
			}
			// The first segment uses bytes 3 and 11 of the hash of text. Each later one uses bytes
			// 6 and 8 of the hash of text plus a different suffix, so the six segments differ even
			// though they all come from one identifier.
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				byte[] array = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
				string text2 = array[3].ToString(ResourceStrings.StringLookup.GetString(2074)) + array[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				byte[] array2 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text + ResourceStrings.StringLookup.GetString(2230)));
				string text3 = text2 + array2[6].ToString(ResourceStrings.StringLookup.GetString(2074)) + array2[8].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				byte[] array3 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text + ResourceStrings.StringLookup.GetString(2236)));
				string text4 = text3 + array3[6].ToString(ResourceStrings.StringLookup.GetString(2074)) + array3[8].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				byte[] array4 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text + ResourceStrings.StringLookup.GetString(2242)));
				string text5 = text4 + array4[6].ToString(ResourceStrings.StringLookup.GetString(2074)) + array4[8].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				byte[] array5 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text + ResourceStrings.StringLookup.GetString(2248)));
				string text6 = text5 + array5[6].ToString(ResourceStrings.StringLookup.GetString(2074)) + array5[8].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				byte[] array6 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text + ResourceStrings.StringLookup.GetString(2254)));
				singletonPage = text6 + array6[6].ToString(ResourceStrings.StringLookup.GetString(2074)) + array6[8].ToString(ResourceStrings.StringLookup.GetString(2074));
				// The flag-and-string pairs below keep the salted inputs (text plus each suffix)
				// next to the result; several fields reuse propertyPage or expressionWriter
				// instead of building the string again.
				_ProcPage = true;
				attrPage = text + ResourceStrings.StringLookup.GetString(2230);
				m_TestsWriter = true;
				m_PolicyWriter = text + ResourceStrings.StringLookup.GetString(2254);
				tokenizerPage = true;
				propertyPage = text + ResourceStrings.StringLookup.GetString(2236);
				workerWriter = true;
				adapterWriter = propertyPage;
				m_ListenerWriter = true;
				_IdentifierWriter = propertyPage;
				m_MockWriter = true;
				configurationWriter = propertyPage;
				pageWriter = true;
				expressionWriter = text + ResourceStrings.StringLookup.GetString(2242);
				m_AnnotationWriter = true;
				m_WriterWriter = expressionWriter;
				utilsWriter = true;
				m_StatusWriter = text + ResourceStrings.StringLookup.GetString(2248);
				// _TestPage is assigned only after singletonPage and the other fields, so the
				// early return at the top reads a key that this branch has finished building.
				_TestPage = true;
				return singletonPage;
			}
			// issuerPage is the same lock that ComputeFallbackKey takes, so the Windows builds of
			// both methods never run at the same time.
			lock (issuerPage)
			{
				// ExtractKeySegments needs at least 29 characters because its last Substring reads
				// offsets 25 to 28. A shorter or null producerPage falls through to a fresh
				// computation.
				if (useCached && producerPage != null && producerPage.Length >= 29)
				{
					return ExtractKeySegments(producerPage, useBios, useMac, useBoard, useAdapter, useSystem, useDisk);
				}
				// Segments must be appended in this order because ExtractKeySegments reads them
				// back at offsets 0, 5, 10, 15, 20 and 25.
				string text7 = "";
				if (useSystem)
				{
					byte[] array7 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadSystemInfo()));
					text7 = array7[3].ToString(ResourceStrings.StringLookup.GetString(2074));
					text7 = text7 + array7[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				else
				{
					// With useSystem false the first segment is a table constant, so every key
					// built with this segment off starts the same way on every machine.
					text7 = ResourceStrings.StringLookup.GetString(2082);
				}
				if (useBios)
				{
					byte[] array8 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadBiosSerial()));
					text7 += array8[3].ToString(ResourceStrings.StringLookup.GetString(2074));
					text7 = text7 + array8[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				else
				{
					// A disabled segment hashes the key built so far and takes bytes 6 and 7. The
					// same flags on the same hardware always give the same result, but changing
					// any earlier segment also changes this one.
					byte[] array9 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text7));
					text7 += array9[6].ToString(ResourceStrings.StringLookup.GetString(2074));
					text7 = text7 + array9[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				if (useMac)
				{
					byte[] array10 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadAdapterMac()));
					text7 += array10[3].ToString(ResourceStrings.StringLookup.GetString(2074));
					text7 = text7 + array10[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				else
				{
					// Each disabled position has its own byte pair: 6/7, 15/7, 2/14, 1/9 and 6/8.
					// ComputeFallbackKey and ExtractKeySegments use the same pairs, and all three
					// must stay in step or rebuilt keys will not match computed ones.
					byte[] array11 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text7));
					text7 += array11[15].ToString(ResourceStrings.StringLookup.GetString(2074));
					text7 = text7 + array11[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				if (useBoard)
				{
					byte[] array12 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadMotherboardIds()));
					text7 += array12[3].ToString(ResourceStrings.StringLookup.GetString(2074));
					text7 = text7 + array12[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				else
				{
					byte[] array13 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text7));
					text7 += array13[2].ToString(ResourceStrings.StringLookup.GetString(2074));
					text7 = text7 + array13[14].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				if (useAdapter)
				{
					// This position hashes GetAdapterName(), while ComputeFallbackKey hashes
					// LoadNetworkIdentifier() here, so the two builders can produce different
					// adapter segments on one machine.
					byte[] array14 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(GetAdapterName()));
					text7 += array14[3].ToString(ResourceStrings.StringLookup.GetString(2074));
					text7 = text7 + array14[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				else
				{
					byte[] array15 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text7));
					text7 += array15[1].ToString(ResourceStrings.StringLookup.GetString(2074));
					text7 = text7 + array15[9].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				if (useDisk)
				{
					// The disk segment comes last and gets no trailing separator, which is why
					// ExtractKeySegments copies it without skipping a character.
					byte[] array16 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadDiskSerial()));
					text7 += array16[3].ToString(ResourceStrings.StringLookup.GetString(2074));
					text7 += array16[11].ToString(ResourceStrings.StringLookup.GetString(2074));
				}
				else
				{
					byte[] array17 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text7));
					text7 += array17[6].ToString(ResourceStrings.StringLookup.GetString(2074));
					text7 += array17[8].ToString(ResourceStrings.StringLookup.GetString(2074));
				}
				return text7;
			}
		}

		/// <summary>
		/// Returns a fixed string-table entry that does not depend on the machine.
		/// </summary>
		internal static string GetKeyPrefix()
		{
			return ResourceStrings.StringLookup.GetString(576);
		}

		internal static string GetPlatformName()
		{
			return ResourceStrings.StringLookup.GetString(2260);
		}

		/// <summary>
		/// ComputeFallbackKey is chosen only when GetPlatformName() equals the entry at 2268.
		/// GetPlatformName returns a constant table entry, so the branch taken is fixed for a given
		/// string table. Both branches pass true as the last argument, which lets
		/// ComputeFallbackKey reuse _RulesPage.
		/// </summary>
		internal static string BuildKeyForCurrentPlatform(bool useBios, bool useMac, bool useBoard, bool useAdapter, bool useSystem, bool useDisk)
		{
			if (GetPlatformName() == ResourceStrings.StringLookup.GetString(2268))
			{
				return ComputeFallbackKey(useBios, useMac, useBoard, useAdapter, useSystem, useDisk, true);
			}
			return BuildProductKey(useBios, useMac, useBoard, useAdapter, useSystem, useDisk, true);
		}

		/// <summary>
		/// Follows the Windows part of ComputeMachineKey, but caches through _RulesPage and takes
		/// the adapter segment from LoadNetworkIdentifier. On macOS it defers to ComputeMachineKey
		/// with useCached forced to true. On every other system, Linux included, it runs the
		/// segment build below instead of the file-based path.
		/// </summary>
		internal static string ComputeFallbackKey(bool useBios, bool useMac, bool useBoard, bool useAdapter, bool useSystem, bool useDisk, bool useCached)
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				return ComputeMachineKey(useBios, useMac, useBoard, useAdapter, useSystem, useDisk, true);
			}
			lock (issuerPage)
			{
				// The cache check mirrors producerPage in ComputeMachineKey: at least 29
				// characters are required before ExtractKeySegments may slice the value.
				if (useCached && _RulesPage != null && _RulesPage.Length >= 29)
				{
					return ExtractKeySegments(_RulesPage, useBios, useMac, useBoard, useAdapter, useSystem, useDisk);
				}
				string text = "";
				if (useSystem)
				{
					byte[] array = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadSystemInfo()));
					text = array[3].ToString(ResourceStrings.StringLookup.GetString(2074));
					text = text + array[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				else
				{
					text = ResourceStrings.StringLookup.GetString(2082);
				}
				if (useBios)
				{
					byte[] array2 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadBiosSerial()));
					text += array2[3].ToString(ResourceStrings.StringLookup.GetString(2074));
					text = text + array2[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				else
				{
					byte[] array3 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array3[6].ToString(ResourceStrings.StringLookup.GetString(2074));
					text = text + array3[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				if (useMac)
				{
					byte[] array4 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadAdapterMac()));
					text += array4[3].ToString(ResourceStrings.StringLookup.GetString(2074));
					text = text + array4[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				else
				{
					byte[] array5 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array5[15].ToString(ResourceStrings.StringLookup.GetString(2074));
					text = text + array5[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				if (useBoard)
				{
					byte[] array6 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadMotherboardIds()));
					text += array6[3].ToString(ResourceStrings.StringLookup.GetString(2074));
					text = text + array6[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				else
				{
					byte[] array7 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array7[2].ToString(ResourceStrings.StringLookup.GetString(2074));
					text = text + array7[14].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				if (useAdapter)
				{
					// The adapter source here differs from ComputeMachineKey; every other segment
					// uses the same source and byte pair.
					byte[] array8 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadNetworkIdentifier()));
					text += array8[3].ToString(ResourceStrings.StringLookup.GetString(2074));
					text = text + array8[11].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				else
				{
					byte[] array9 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array9[1].ToString(ResourceStrings.StringLookup.GetString(2074));
					text = text + array9[9].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
				}
				if (useDisk)
				{
					// Last segment, appended without a separator, matching the layout
					// ExtractKeySegments expects.
					byte[] array10 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(LoadDiskSerial()));
					text += array10[3].ToString(ResourceStrings.StringLookup.GetString(2074));
					text += array10[11].ToString(ResourceStrings.StringLookup.GetString(2074));
				}
				else
				{
					byte[] array11 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array11[6].ToString(ResourceStrings.StringLookup.GetString(2074));
					text += array11[8].ToString(ResourceStrings.StringLookup.GetString(2074));
				}
				return text;
			}
		}

		/// <summary>
		/// Rebuilds a key for a given flag set from key, which must be at least 29 characters or
		/// the Substring calls throw ArgumentOutOfRangeException. Enabled segments are copied by
		/// offset and disabled ones are recomputed as the builders do. For example, with only
		/// useBios false, the result keeps key characters 0 to 3, puts bytes 6 and 7 of the hash of
		/// that segment plus separator at positions 5 to 8, and copies the rest from offset 10. On
		/// macOS key is ignored.
		/// </summary>
		internal static string ExtractKeySegments(string key, bool useBios, bool useMac, bool useBoard, bool useAdapter, bool useSystem, bool useDisk)
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				return ComputeMachineKey(useBios, useMac, useBoard, useAdapter, useSystem, useDisk, true);
			}
			string text = "";
			if (useSystem)
			{
				// Only the four segment characters are copied and the separator is taken from the
				// table again, so the character at offset 4 of key never reaches the result.
				text = key.Substring(0, 4) + ResourceStrings.StringLookup.GetString(104);
			}
			else
			{
				text = ResourceStrings.StringLookup.GetString(2082);
			}
			if (useBios)
			{
				text = text + key.Substring(5, 4) + ResourceStrings.StringLookup.GetString(104);
			}
			else
			{
				// The hash covers the rebuilt text so far, not key, so a disabled segment equals
				// what the builders produce after the same preceding segments.
				byte[] array = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
				text += array[6].ToString(ResourceStrings.StringLookup.GetString(2074));
				text = text + array[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
			}
			if (useMac)
			{
				text = text + key.Substring(10, 4) + ResourceStrings.StringLookup.GetString(104);
			}
			else
			{
				byte[] array2 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
				text += array2[15].ToString(ResourceStrings.StringLookup.GetString(2074));
				text = text + array2[7].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
			}
			if (useBoard)
			{
				text = text + key.Substring(15, 4) + ResourceStrings.StringLookup.GetString(104);
			}
			else
			{
				byte[] array3 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
				text += array3[2].ToString(ResourceStrings.StringLookup.GetString(2074));
				text = text + array3[14].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
			}
			if (useAdapter)
			{
				text = text + key.Substring(20, 4) + ResourceStrings.StringLookup.GetString(104);
			}
			else
			{
				byte[] array4 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
				text += array4[1].ToString(ResourceStrings.StringLookup.GetString(2074));
				text = text + array4[9].ToString(ResourceStrings.StringLookup.GetString(2074)) + ResourceStrings.StringLookup.GetString(104);
			}
			if (useDisk)
			{
				// Offsets 25 to 28 are the last characters this method reads, which sets the
				// 29-character minimum that callers check.
				text += key.Substring(25, 4);
			}
			else
			{
				byte[] array5 = ResourceStrings.StringLookup.ComputeHash(Encoding.Unicode.GetBytes(text));
				text += array5[6].ToString(ResourceStrings.StringLookup.GetString(2074));
				text += array5[8].ToString(ResourceStrings.StringLookup.GetString(2074));
			}
			return text;
		}
	}
}
