/*
 * Derives a machine-bound key of six groups, each made by hashing either a hardware value or the
 * key built so far and formatting two bytes of the hash. CreateLicenseKey compares GetModeTag with
 * a stored string to choose between BuildAltLicenseKey and BuildLicenseKey. The Windows-style
 * builders hold a lock on m_MapperService and, when allowed, rebuild from a cached key through
 * ComposeKeyFromCache instead of querying hardware again. BuildAltLicenseKey and
 * ComposeKeyFromCache hand macOS to BuildLicenseKey2, which off Windows derives every group from
 * one platform identifier and caches the result in static fields. ComposeKeyFromCache must use the
 * same byte positions as the builders so that a key rebuilt from cache equals one built from
 * hardware.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime;
using System.Runtime.Versioning;
using System.Text;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

using System.Runtime.Loader;

using Licensing;


namespace Licensing2
{
	partial class LicenseKeyProvider : LicenseProvider
	{
		/// <summary>
		/// Off Windows the seven flags are ignored: the key comes from one platform identifier, and
		/// after the first build it is returned from m_CustomerService because _AttributeService
		/// stays set. On Windows it builds the key group by group from the hardware values chosen
		/// by the flags, in the same layout as BuildAltLicenseKey but using LoadDeviceName for the
		/// fifth group and m_AlgoService as its cache.
		/// </summary>
		internal static string BuildLicenseKey2(bool l, bool p, bool u, bool @as, bool by, bool @do, bool dw)
		{
			if (_AttributeService) return m_CustomerService;
			string dx = "";
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				dx = MacAddressProvider.GetMacAddress();
			}
			else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
			{
				// Linux tries two files in turn and falls back to a fixed string when both are
				// missing or empty, so dx is not left empty for the hashing below.
				string dy = LicenseGuard.DecryptPolicyString(5212);
				if (File.Exists(dy))
				{
					dx = File.ReadAllText(dy);
				}
				if (dx.Length == 0)
				{
					dy = LicenseGuard.DecryptPolicyString(5264);
					if (File.Exists(dy))
					{
						dx = File.ReadAllText(dy);
					}
				}
				if (dx.Length == 0)
				{
					dx = LicenseGuard.DecryptPolicyString(5298);
				}
			}
			else if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				// Any other non-Windows platform reads a single file, with the same fixed fallback
				// as Linux.
				string dz = LicenseGuard.DecryptPolicyString(5320);
				if (File.Exists(dz))
				{
					dx = File.ReadAllText(dz);
				}
				if (dx.Length == 0)
				{
					dx = LicenseGuard.DecryptPolicyString(5298);
				}
			}
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				// The first group takes bytes 3 and 11 of the hash of the identifier alone. Each
				// later group hashes the identifier plus a different suffix and takes bytes 6 and
				// 8, so all six groups follow the identifier yet differ from each other.
				byte[] ea = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dx));
				string ew = ea[3].ToString(LicenseGuard.DecryptPolicyString(5190)) + ea[11].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				byte[] eb = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dx + LicenseGuard.DecryptPolicyString(5346)));
				string ex = ew + eb[6].ToString(LicenseGuard.DecryptPolicyString(5190)) + eb[8].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				byte[] ec = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dx + LicenseGuard.DecryptPolicyString(5352)));
				string ey = ex + ec[6].ToString(LicenseGuard.DecryptPolicyString(5190)) + ec[8].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				byte[] ed = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dx + LicenseGuard.DecryptPolicyString(5358)));
				string ez = ey + ed[6].ToString(LicenseGuard.DecryptPolicyString(5190)) + ed[8].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				byte[] ee = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dx + LicenseGuard.DecryptPolicyString(5364)));
				string fa = ez + ee[6].ToString(LicenseGuard.DecryptPolicyString(5190)) + ee[8].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				byte[] ef = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dx + LicenseGuard.DecryptPolicyString(5370)));
				m_CustomerService = fa + ef[6].ToString(LicenseGuard.DecryptPolicyString(5190)) + ef[8].ToString(LicenseGuard.DecryptPolicyString(5190));
				// Each suffixed hash input is also kept in a static field with a flag set beside
				// it. _AttributeService is set last, just before the return, and is the flag the
				// early return at the top checks.
				predicateService = true;
				callbackService = dx + LicenseGuard.DecryptPolicyString(5346);
				m_RulesService = true;
				bridgeService = dx + LicenseGuard.DecryptPolicyString(5370);
				m_DecoratorService = true;
				tokenizerService = dx + LicenseGuard.DecryptPolicyString(5352);
				m_MockService = true;
				stubService = tokenizerService;
				_RefService = true;
				_IndexerService = tokenizerService;
				_ProducerService = true;
				threadService = tokenizerService;
				_ConfigurationService = true;
				m_TagService = dx + LicenseGuard.DecryptPolicyString(5358);
				m_ModelService = true;
				m_MappingService = m_TagService;
				connectionService = true;
				_CodeService = dx + LicenseGuard.DecryptPolicyString(5364);
				_AttributeService = true;
				return m_CustomerService;
			}
			// The lock serializes key building and the cache check on the Windows path.
			lock (m_MapperService)
			{
				// With dw set, a cached key of at least 29 characters is reused, since
				// ComposeKeyFromCache reads six 4-character groups at offsets 0, 5, 10, 15, 20 and
				// 25, the last ending at index 28. That method checks its parameters in a shifted
				// order, so by still governs the first group, l the second, and so on.
				if (dw && m_AlgoService != null && m_AlgoService.Length >= 29) return ComposeKeyFromCache(m_AlgoService, l, p, u, @as, by, @do);
				string ei = "";
				// With by clear, the first group is a fixed string rather than a hash, so a key
				// built with every flag clear depends on no hardware value and is the same on
				// every machine.
				if (by)
				{
					byte[] ek = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(GetBiosSerial()));
					ei = ek[3].ToString(LicenseGuard.DecryptPolicyString(5190));
					ei = ei + ek[11].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				else
				{
					ei = LicenseGuard.DecryptPolicyString(5198);
				}
				if (l)
				{
					byte[] em = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(GetBoardSerial()));
					ei += em[3].ToString(LicenseGuard.DecryptPolicyString(5190));
					ei = ei + em[11].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				else
				{
					// An excluded source is replaced by a hash of the key built so far, with
					// different byte positions per group. Because these fallbacks hash the earlier
					// groups, changing any group, or any byte index, changes every fallback group
					// after it and breaks agreement with ComposeKeyFromCache.
					byte[] en = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(ei));
					ei += en[6].ToString(LicenseGuard.DecryptPolicyString(5190));
					ei = ei + en[7].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				if (p)
				{
					byte[] eo = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(GetDiskSerial()));
					ei += eo[3].ToString(LicenseGuard.DecryptPolicyString(5190));
					ei = ei + eo[11].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				else
				{
					byte[] ep = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(ei));
					ei += ep[15].ToString(LicenseGuard.DecryptPolicyString(5190));
					ei = ei + ep[7].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				if (u)
				{
					byte[] eq = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(GetProcessorId()));
					ei += eq[3].ToString(LicenseGuard.DecryptPolicyString(5190));
					ei = ei + eq[11].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				else
				{
					byte[] er = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(ei));
					ei += er[2].ToString(LicenseGuard.DecryptPolicyString(5190));
					ei = ei + er[14].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				if (@as)
				{
					byte[] es = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(LoadDeviceName()));
					ei += es[3].ToString(LicenseGuard.DecryptPolicyString(5190));
					ei = ei + es[11].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				else
				{
					byte[] et = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(ei));
					ei += et[1].ToString(LicenseGuard.DecryptPolicyString(5190));
					ei = ei + et[9].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				// The sixth group has no trailing separator, which keeps the total length at the
				// 29 characters the cache check expects.
				if (@do)
				{
					byte[] eu = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(GetSystemUuid()));
					ei += eu[3].ToString(LicenseGuard.DecryptPolicyString(5190));
					ei += eu[11].ToString(LicenseGuard.DecryptPolicyString(5190));
				}
				else
				{
					byte[] ev = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(ei));
					ei += ev[6].ToString(LicenseGuard.DecryptPolicyString(5190));
					ei += ev[8].ToString(LicenseGuard.DecryptPolicyString(5190));
				}
				return ei;
			}
		}
		internal static string GetSeedA()
		{
			return LicenseGuard.DecryptPolicyString(3666);
		}
		internal static string GetModeTag()
		{
			return LicenseGuard.DecryptPolicyString(5376);
		}
		/// <summary>
		/// Both builders get dw set to true, so they may answer from their cache instead of reading
		/// hardware.
		/// </summary>
		internal static string CreateLicenseKey(bool l, bool p, bool u, bool @as, bool by, bool @do)
		{
			if (GetModeTag() == LicenseGuard.DecryptPolicyString(5384)) return BuildAltLicenseKey(l, p, u, @as, by, @do, true);
			return BuildLicenseKey(l, p, u, @as, by, @do, true);
		}
		/// <summary>
		/// Uses the same group order and fallback byte positions as the Windows branch of
		/// BuildLicenseKey2, but the fifth group hashes GetFallbackSerial and the cache is
		/// _RuleService. macOS is handed to BuildLicenseKey2, which ignores the flags there.
		/// </summary>
		internal static string BuildAltLicenseKey(bool l, bool p, bool u, bool @as, bool by, bool @do, bool dw)
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return BuildLicenseKey2(l, p, u, @as, by, @do, true);
			lock (m_MapperService)
			{
				// The reuse rule matches BuildLicenseKey2: dw set and a cached key long enough for
				// all six groups that ComposeKeyFromCache reads.
				if (dw && _RuleService != null && _RuleService.Length >= 29) return ComposeKeyFromCache(_RuleService, l, p, u, @as, by, @do);
				string dz = "";
				if (by)
				{
					byte[] eb = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(GetBiosSerial()));
					dz = eb[3].ToString(LicenseGuard.DecryptPolicyString(5190));
					dz = dz + eb[11].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				else
				{
					dz = LicenseGuard.DecryptPolicyString(5198);
				}
				if (l)
				{
					byte[] ec = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(GetBoardSerial()));
					dz += ec[3].ToString(LicenseGuard.DecryptPolicyString(5190));
					dz = dz + ec[11].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				else
				{
					byte[] ed = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dz));
					dz += ed[6].ToString(LicenseGuard.DecryptPolicyString(5190));
					dz = dz + ed[7].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				if (p)
				{
					byte[] ee = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(GetDiskSerial()));
					dz += ee[3].ToString(LicenseGuard.DecryptPolicyString(5190));
					dz = dz + ee[11].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				else
				{
					byte[] ef = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dz));
					dz += ef[15].ToString(LicenseGuard.DecryptPolicyString(5190));
					dz = dz + ef[7].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				if (u)
				{
					byte[] eg = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(GetProcessorId()));
					dz += eg[3].ToString(LicenseGuard.DecryptPolicyString(5190));
					dz = dz + eg[11].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				else
				{
					byte[] eh = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dz));
					dz += eh[2].ToString(LicenseGuard.DecryptPolicyString(5190));
					dz = dz + eh[14].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				if (@as)
				{
					// This fifth group is the only place where this builder differs from the
					// Windows branch of BuildLicenseKey2.
					byte[] ei = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(GetFallbackSerial()));
					dz += ei[3].ToString(LicenseGuard.DecryptPolicyString(5190));
					dz = dz + ei[11].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				else
				{
					byte[] ej = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dz));
					dz += ej[1].ToString(LicenseGuard.DecryptPolicyString(5190));
					dz = dz + ej[9].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
				}
				if (@do)
				{
					byte[] ek = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(GetSystemUuid()));
					dz += ek[3].ToString(LicenseGuard.DecryptPolicyString(5190));
					dz += ek[11].ToString(LicenseGuard.DecryptPolicyString(5190));
				}
				else
				{
					byte[] el = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dz));
					dz += el[6].ToString(LicenseGuard.DecryptPolicyString(5190));
					dz += el[8].ToString(LicenseGuard.DecryptPolicyString(5190));
				}
				return dz;
			}
		}
		/// <summary>
		/// Rebuilds a key from the cached string l. Each set flag copies the matching 4-character
		/// group from l, and each clear flag recomputes its group from a hash of the partial
		/// result, using the same byte positions as the builders. For example, with only p set,
		/// group 1 is the fixed string, group 2 is l from index 5 to 8, and groups 3 to 6 are
		/// hashed from what precedes them. l needs at least 29 characters when dw is set.
		/// </summary>
		internal static string ComposeKeyFromCache(string l, bool p, bool u, bool @as, bool by, bool @do, bool dw)
		{
			// On macOS l is ignored and the flags are passed back in the builders' order.
			// BuildLicenseKey2 does not use them on that platform.
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return BuildLicenseKey2(p, u, @as, by, @do, dw, true);
			string dx = "";
			if (@do)
			{
				// The offsets step by 5, leaving one character between the 4-character groups for
				// the separator that the builders insert.
				dx = l.Substring(0, 4) + LicenseGuard.DecryptPolicyString(3194);
			}
			else
			{
				dx = LicenseGuard.DecryptPolicyString(5198);
			}
			if (p)
			{
				dx = dx + l.Substring(5, 4) + LicenseGuard.DecryptPolicyString(3194);
			}
			else
			{
				byte[] dy = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dx));
				dx += dy[6].ToString(LicenseGuard.DecryptPolicyString(5190));
				dx = dx + dy[7].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
			}
			if (u)
			{
				dx = dx + l.Substring(10, 4) + LicenseGuard.DecryptPolicyString(3194);
			}
			else
			{
				byte[] dz = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dx));
				dx += dz[15].ToString(LicenseGuard.DecryptPolicyString(5190));
				dx = dx + dz[7].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
			}
			if (@as)
			{
				dx = dx + l.Substring(15, 4) + LicenseGuard.DecryptPolicyString(3194);
			}
			else
			{
				byte[] ea = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dx));
				dx += ea[2].ToString(LicenseGuard.DecryptPolicyString(5190));
				dx = dx + ea[14].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
			}
			if (by)
			{
				dx = dx + l.Substring(20, 4) + LicenseGuard.DecryptPolicyString(3194);
			}
			else
			{
				byte[] eb = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dx));
				dx += eb[1].ToString(LicenseGuard.DecryptPolicyString(5190));
				dx = dx + eb[9].ToString(LicenseGuard.DecryptPolicyString(5190)) + LicenseGuard.DecryptPolicyString(3194);
			}
			// The last group is appended without a separator, matching the builders' layout.
			if (dw)
			{
				dx += l.Substring(25, 4);
			}
			else
			{
				byte[] ec = LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(dx));
				dx += ec[6].ToString(LicenseGuard.DecryptPolicyString(5190));
				dx += ec[8].ToString(LicenseGuard.DecryptPolicyString(5190));
			}
			return dx;
		}
	}
}
