/*
 * Loads license settings from a byte blob. TryLoadLicense skips a length-prefixed header and
 * decodes the rest as UTF-16 text. It splits that text on '|' into alternating key/value items and
 * routes each value to a field by key. Values are converted in one of three ways: ParseFlag gives
 * booleans, ParseInt gives integers, and DecodeText unwraps Base64 UTF-16 strings; ParseDate
 * handles one date field. Keys are matched against strings decrypted at runtime. Any exception, or
 * a payload with none of the keys that set the found marker, returns false, but fields already
 * assigned keep their new values.
 */
#pragma warning disable 8601,8603,8604,8618,8625
using System;
using System.Net.Sockets;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using Microsoft.Win32;
using Licensing;

namespace Licensing2
{
	internal partial class LicenseKeyProvider :LicenseProvider
	{
	internal partial class LicenseSettings
	{
	/// <summary>
	/// Returns true only when parsing completes and at least one key that sets found was present.
	/// Keys stored into m_CodeInfo, m_ClientInfo, _IndexerInfo, _RefInfo, _ConnectionInfo,
	/// _MockInfo and _ClassInfo do not set found, so a payload holding only those still returns
	/// false after changing the fields.
	/// </summary>
	internal bool TryLoadLicense(byte[] data)
	{
	// Every failure inside, such as a negative length prefix, bad Base64 or a non-numeric integer,
	// lands in the bare catch and becomes a false result instead of an exception.
	try
	{
		MemoryStream stream = new MemoryStream(data);
		BinaryReader reader = new BinaryReader(stream);
		stream.Position = 0;
		// The layout is a 32-bit little-endian length N, then N header bytes, then the payload;
		// the header is read but not used here. For example, with 34 bytes and a prefix of 10, the
		// header is bytes 4 to 13 and the payload is the remaining 20 bytes, which is 10 UTF-16
		// characters.
		byte[] header = reader.ReadBytes(reader.ReadInt32());
		// The count subtracts the header bytes actually read, so this always asks for exactly what
		// remains in the stream. A prefix larger than the data therefore yields a short header and
		// an empty payload rather than a crash.
		byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - header.Length));
		reader.Close();
		string text = System.Text.Encoding.Unicode.GetString(payload, 0, payload.Length);
		// Both collections are emptied first so entries from an earlier load do not survive.
		// Scalar fields are not reset, so a key absent from this payload leaves its previous value
		// in place.
		m_CallbackInfo.Clear();
		m_ExporterConsumer.Clear();
		// Text values travel Base64-encoded, and the Base64 alphabet has no '|', so encoded values
		// cannot break this split.
		string[] parts = text.Split('|');
		bool found = false;
		// Only whole pairs are read. For example, "a|b|c" gives 3 parts and 1 pair, and "c" is
		// ignored. Empty text gives one empty part and zero pairs, so found stays false.
		for (int i = 0; i < parts.Length / 2; ++i)
		{
			string key = parts[i * 2];
			// Keys are tested in this fixed order, and the first match wins. Unknown keys are
			// skipped silently. If a key appears twice, the later value overwrites the earlier
			// one.
			if (key == Licensing.LicenseGuard.DecryptPolicyString(10956))
			{
				configurationInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11308))
			{
				m_MappingInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11478))
			{
				modelInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11558))
			{
				_StateInfo = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11642))
			{
				_BridgeInfo = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11726))
			{
				itemInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11766))
			{
				_StrategyInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11788))
			{
				m_PredicateInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11854))
			{
				m_TagInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11670))
			{
				m_RulesInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12036))
			{
				m_CodeInfo = ParseFlag(parts[i * 2 + 1]);
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12046))
			{
				m_ClientInfo = ParseFlag(parts[i * 2 + 1]);
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12066))
			{
				_IndexerInfo = ParseFlag(parts[i * 2 + 1]);
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12078))
			{
				_RefInfo = ParseFlag(parts[i * 2 + 1]);
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12086))
			{
				repositoryInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11880))
			{
				m_ThreadInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11906))
			{
				m_BaseInfo = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12056))
			{
				_ConnectionInfo = ParseFlag(parts[i * 2 + 1]);
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11810))
			{
				producerInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11698))
			{
				stubInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11746))
			{
				_MockInfo = ParseFlag(parts[i * 2 + 1]);
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12206))
			{
				m_SetterInfo = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11342))
			{
				_StructInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11376))
			{
				// A non-numeric or out-of-range value throws inside ParseInt, which aborts the
				// whole load with false.
				m_ManagerInfo = ParseInt(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12110))
			{
				_InitializerInfo = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11000))
			{
				_DefinitionInfo = ParseInt(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12356))
			{
				_MessageInfo = ParseInt(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12484))
			{
				_ObserverInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12388))
			{
				listInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11044))
			{
				_AccountInfo = ParseInt(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12420))
			{
				valueInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11088))
			{
				// ParseDate is the only date conversion in this method; its failures are caught
				// the same way as the others.
				m_BroadcasterInfo = ParseDate(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12134))
			{
				descriptorInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12636))
			{
				_ExceptionInfo = ParseInt(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12780))
			{
				m_FacadeInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12236))
			{
				parserInfo = ParseInt(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12158))
			{
				_PrototypeInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12672))
			{
				m_ReaderInfo = ParseInt(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11832))
			{
				m_WorkerInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11410))
			{
				m_ErrorInfo = ParseInt(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12798))
			{
				_ClassInfo = ParseFlag(parts[i * 2 + 1]);
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12814))
			{
				_RegistryInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12958))
			{
				factoryInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11932))
			{
				_ProductInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11444))
			{
				m_SchemaInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12862))
			{
				_DispatcherInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11958))
			{
				_GetterInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11984))
			{
				m_MapInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12522))
			{
				_ProcInfo = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(13012))
			{
				wrapperConsumer = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12708))
			{
				_ServiceConsumer = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12266))
			{
				m_InfoConsumer = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12182))
			{
				consumerConsumer = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(13058))
			{
				_PoolConsumer = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(13098))
			{
				globalConsumer = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11132))
			{
				_PageConsumer = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12452))
			{
				m_RoleConsumer = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12560))
			{
				_CandidateConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12598))
			{
				m_PropertyConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(13138))
			{
				queueConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(13188))
			{
				m_MerchantConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12910))
			{
				_SerializerConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11600))
			{
				containerConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12744))
			{
				filterConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(13246))
			{
				_TemplateConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(13350))
			{
				m_ImporterConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(13298))
			{
				_ProccesorConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11176))
			{
				_PolicyConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12296))
			{
				identifierConsumer = ParseFlag(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11220))
			{
				m_AdapterConsumer = ParseInt(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(11264))
			{
				m_CollectionConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12010))
			{
				m_MapperConsumer = DecodeText(parts[i * 2 + 1]);
				found = true;
			}
			else if (key == Licensing.LicenseGuard.DecryptPolicyString(12326))
			{
				// The value is itself a Base64 '|' list of key/value pairs, decoded and split the
				// same way as the outer text.
				found = true;
				string[] entries = DecodeText(parts[i * 2 + 1]).Split('|');
				// As in the outer loop, a trailing unpaired entry is dropped.
				for (int j = 0; j < entries.Length / 2; ++j)
				{
					// Before insertion, every occurrence of one runtime-decrypted token is
					// replaced by another, in both the key and the value.
					m_ExporterConsumer.Add(entries[j * 2].Replace(Licensing.LicenseGuard.DecryptPolicyString(13406), Licensing.LicenseGuard.DecryptPolicyString(8338)), entries[j * 2 + 1].Replace(Licensing.LicenseGuard.DecryptPolicyString(13406), Licensing.LicenseGuard.DecryptPolicyString(8338)));
				}
			}
		}
		// This check is reached only after the loop, so partial assignments made before it remain
		// even when false is returned.
		if (!found)
		{
			return false;
		}
		// This runs after all keys are read, so any of these six flags forces _ClassInfo off no
		// matter where that key sat in the payload or what value it carried.
		if (listInfo || valueInfo||descriptorInfo||m_FacadeInfo||_PrototypeInfo||m_WorkerInfo)
		{
			_ClassInfo = false;
		}
		// Also applied after the loop: when itemInfo is set, _StateInfo is replaced by the decoded
		// _BridgeInfo text, regardless of key order.
		if (itemInfo)
		{
			_StateInfo = _BridgeInfo;
		}
	}
	catch
	{
		return false;
	}
	return true;
	}

	/// <summary>
	/// Uses an ordinal, case-sensitive string comparison against a runtime-decrypted constant. Any
	/// other text, including an empty string, gives false, and the method does not throw for a
	/// non-null value.
	/// </summary>
	internal bool ParseFlag(string value)
	{
		if (value == Licensing.LicenseGuard.DecryptPolicyString(3802))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Convert.ToInt32(string) uses the current culture and returns 0 for null. Non-numeric text
	/// throws FormatException, and values outside the Int32 range throw OverflowException.
	/// </summary>
	internal int ParseInt(string value)
	{
		return Convert.ToInt32(value);
	}

	/// <summary>
	/// An empty value returns "" without decoding. Otherwise the Base64 is decoded as UTF-16
	/// little-endian and surrounding whitespace is trimmed. For example, "QQBCAA==" becomes bytes
	/// 41 00 42 00, which is "AB". Malformed Base64 throws FormatException.
	/// </summary>
	internal string DecodeText(string value)
	{
		if (value.Length != 0)
		{
			byte[] bytes = Convert.FromBase64String(value);
			return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
		}
		return "";
	}
	}
	}
}
