/*
 * Builds machine-bound identifiers and license or activation codes, and supplies small helpers for
 * settings, device strings, RSA signature checks and whole-file I/O. BuildHardwareId hashes each
 * selected machine source into two formatted bytes. When a source is left out, it hashes the text
 * built so far instead, so each segment depends on the ones before it. GenerateLicenseKey and
 * ComputeActivationCode share one pipeline: prepend _PublisherInstance, encrypt with
 * EncryptToBase64, keep the first 16 UTF-16 bytes, wrap with fixed strings and insert four
 * separators. A machine-bound GenerateLicenseKey runs ComputeActivationCode first, which
 * overwrites the shared strategyInstance field.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Licensing
{
	internal partial class LicenseKeyProvider : LicenseProvider
	{
		/// <summary>
		/// On macOS this hands off to BuildMacHardwareId and always passes true as its last
		/// argument, whatever useStored is. Elsewhere, the lock on m_MessageInstance serializes the
		/// stored-value step and the string build.
		/// </summary>
		internal static string BuildHardwareId(bool includePrimary, bool includeMachine, bool includeComposite, bool includeStorage, bool includeTemplate, bool includeBoard, bool useStored)
		{
			if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
			{
				return BuildMacHardwareId(includePrimary, includeMachine, includeComposite, includeStorage, includeTemplate, includeBoard, true);
			}
			lock (m_MessageInstance)
			{
				// The stored value is applied only when useStored is set and _MapInstance is
				// non-null with a Length of at least 29. Null or shorter values are ignored.
				if (useStored && _MapInstance != null && _MapInstance.Length >= 29)
				{
					ApplyStoredHardwareId(_MapInstance, includePrimary, includeMachine, includeComposite, includeStorage, includeTemplate, includeBoard);
				}
				string text = "";
				if (includeTemplate)
				{
					// Each included source adds bytes 3 and 11 of its hash, formatted with the
					// same format string, followed by a separator.
					byte[] bytes = StringPool.CryptoHelpers.ComputeHash(Encoding.Unicode.GetBytes(ResolveTemplateName()));
					text = bytes[3].ToString(StringPool.CryptoHelpers.GetString(1786));
					text = text + bytes[11].ToString(StringPool.CryptoHelpers.GetString(1786)) + StringPool.CryptoHelpers.GetString(104);
				}
				else
				{
					text = StringPool.CryptoHelpers.GetString(1824);
				}
				if (includePrimary)
				{
					byte[] bytes2 = StringPool.CryptoHelpers.ComputeHash(Encoding.Unicode.GetBytes(LoadPrimaryIdentifier()));
					text += bytes2[3].ToString(StringPool.CryptoHelpers.GetString(1786));
					text = text + bytes2[11].ToString(StringPool.CryptoHelpers.GetString(1786)) + StringPool.CryptoHelpers.GetString(104);
				}
				else
				{
					// When a source is excluded, its segment comes from a hash of the text
					// accumulated so far. Each excluded branch reads different byte positions
					// (6/7, 15/7, 2/14, 1/9, 6/8), so the set of included sources changes every
					// later segment.
					byte[] bytes3 = StringPool.CryptoHelpers.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes3[6].ToString(StringPool.CryptoHelpers.GetString(1786));
					text = text + bytes3[7].ToString(StringPool.CryptoHelpers.GetString(1786)) + StringPool.CryptoHelpers.GetString(104);
				}
				if (includeMachine)
				{
					byte[] bytes4 = StringPool.CryptoHelpers.ComputeHash(Encoding.Unicode.GetBytes(ResolveMachineId()));
					text += bytes4[3].ToString(StringPool.CryptoHelpers.GetString(1786));
					text = text + bytes4[11].ToString(StringPool.CryptoHelpers.GetString(1786)) + StringPool.CryptoHelpers.GetString(104);
				}
				else
				{
					byte[] bytes5 = StringPool.CryptoHelpers.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes5[15].ToString(StringPool.CryptoHelpers.GetString(1786));
					text = text + bytes5[7].ToString(StringPool.CryptoHelpers.GetString(1786)) + StringPool.CryptoHelpers.GetString(104);
				}
				if (includeComposite)
				{
					byte[] bytes6 = StringPool.CryptoHelpers.ComputeHash(Encoding.Unicode.GetBytes(LoadCompositeKey()));
					text += bytes6[3].ToString(StringPool.CryptoHelpers.GetString(1786));
					text = text + bytes6[11].ToString(StringPool.CryptoHelpers.GetString(1786)) + StringPool.CryptoHelpers.GetString(104);
				}
				else
				{
					byte[] bytes7 = StringPool.CryptoHelpers.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes7[2].ToString(StringPool.CryptoHelpers.GetString(1786));
					text = text + bytes7[14].ToString(StringPool.CryptoHelpers.GetString(1786)) + StringPool.CryptoHelpers.GetString(104);
				}
				if (includeStorage)
				{
					byte[] bytes8 = StringPool.CryptoHelpers.ComputeHash(Encoding.Unicode.GetBytes(ResolveStorageId()));
					text += bytes8[3].ToString(StringPool.CryptoHelpers.GetString(1786));
					text = text + bytes8[11].ToString(StringPool.CryptoHelpers.GetString(1786)) + StringPool.CryptoHelpers.GetString(104);
				}
				else
				{
					byte[] bytes9 = StringPool.CryptoHelpers.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes9[1].ToString(StringPool.CryptoHelpers.GetString(1786));
					text = text + bytes9[9].ToString(StringPool.CryptoHelpers.GetString(1786)) + StringPool.CryptoHelpers.GetString(104);
				}
				if (includeBoard)
				{
					// The last segment gets no trailing separator, so the result has six segments
					// and five separators.
					byte[] bytes10 = StringPool.CryptoHelpers.ComputeHash(Encoding.Unicode.GetBytes(ResolveBoardSerial()));
					text += bytes10[3].ToString(StringPool.CryptoHelpers.GetString(1786));
					text += bytes10[11].ToString(StringPool.CryptoHelpers.GetString(1786));
				}
				else
				{
					byte[] bytes11 = StringPool.CryptoHelpers.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += bytes11[6].ToString(StringPool.CryptoHelpers.GetString(1786));
					text += bytes11[8].ToString(StringPool.CryptoHelpers.GetString(1786));
				}
				return text;
			}
		}

		/// <summary>
		/// NoInlining keeps this method from being inlined by the JIT, so it always runs as its own
		/// call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string EncryptToBase64(string plainText)
		{
			byte[] key = new byte[32];
			byte[] iv = new byte[16];
			SymmetricAlgorithm algorithm = StringPool.CryptoHelpers.CreateCipher();
			algorithm.Mode = CipherMode.CBC;
			ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
			// The plaintext is encoded as UTF-16 before encryption. FlushFinalBlock must run
			// before ToArray, or the padded last block would be missing from the result.
			byte[] bytes = Encoding.Unicode.GetBytes(plainText);
			cryptoStream.Write(bytes, 0, bytes.Length);
			cryptoStream.FlushFinalBlock();
			byte[] result = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
			return Convert.ToBase64String(result);
		}

		/// <summary>
		/// With bindToMachine set, this refreshes the activation code, prefixes the publisher value
		/// and caches the key. Without it, the same fixed string yields the same key on every call.
		/// </summary>
		internal static string GenerateLicenseKey(bool bindToMachine)
		{
			if (bindToMachine)
			{
				ComputeActivationCode();
			}
			string text = StringPool.CryptoHelpers.GetString(1854);
			if (bindToMachine && _PublisherInstance.Length > 0)
			{
				text = _PublisherInstance + text;
			}
			text = EncryptToBase64(text);
			// Base64 characters are ASCII, so in UTF-16 every second byte is zero. The 16 bytes
			// kept therefore cover the first 8 Base64 characters, with the zero bytes formatted
			// alongside them.
			byte[] bytes = Encoding.Unicode.GetBytes(text);
			text = "";
			for (int i = 0; i < 16; i++)
			{
				text += bytes[i].ToString(StringPool.CryptoHelpers.GetString(1786));
			}
			text = StringPool.CryptoHelpers.GetString(1938) + text + StringPool.CryptoHelpers.GetString(1944);
			// Each insert shifts later text right by one. Separators therefore fall after the
			// first 9 characters and then after every further 4 (9, then 9+1+4=14, and so on).
			text = text.Insert(9, StringPool.CryptoHelpers.GetString(104));
			text = text.Insert(14, StringPool.CryptoHelpers.GetString(104));
			text = text.Insert(19, StringPool.CryptoHelpers.GetString(104));
			text = text.Insert(24, StringPool.CryptoHelpers.GetString(104));
			// Only machine-bound keys are cached in m_MerchantInstance.
			if (bindToMachine)
			{
				m_MerchantInstance = text;
			}
			return text;
		}

		/// <summary>
		/// The source is _ErrorInstance when its Length is at least 29. Otherwise it tries
		/// LoadCompositeKey, then ResolveProcessorId, then LoadPrimaryIdentifier, falling back to
		/// an empty string; any exception moves on to the next source.
		/// </summary>
		internal static string ComputeActivationCode()
		{
			strategyInstance = "";
			if (_ErrorInstance != null && _ErrorInstance.Length >= 29)
			{
				strategyInstance = _ErrorInstance;
			}
			else
			{
				try
				{
					strategyInstance = LoadCompositeKey();
				}
				catch
				{
					try
					{
						strategyInstance = ResolveProcessorId();
					}
					catch
					{
						try
						{
							strategyInstance = LoadPrimaryIdentifier();
						}
						catch
						{
							strategyInstance = "";
						}
					}
				}
			}
			// A suffix different from GenerateLicenseKey's constant is appended, then the same
			// prefix, encrypt, truncate and wrap steps follow. The result is kept in
			// strategyInstance as well as returned.
			strategyInstance += StringPool.CryptoHelpers.GetString(1950);
			if (_PublisherInstance.Length > 0)
			{
				strategyInstance = _PublisherInstance + strategyInstance;
			}
			strategyInstance = EncryptToBase64(strategyInstance);
			byte[] bytes = Encoding.Unicode.GetBytes(strategyInstance);
			strategyInstance = "";
			for (int i = 0; i < 16; i++)
			{
				strategyInstance += bytes[i].ToString(StringPool.CryptoHelpers.GetString(1786));
			}
			strategyInstance = StringPool.CryptoHelpers.GetString(1938) + strategyInstance + StringPool.CryptoHelpers.GetString(1944);
			strategyInstance = strategyInstance.Insert(9, StringPool.CryptoHelpers.GetString(104));
			strategyInstance = strategyInstance.Insert(14, StringPool.CryptoHelpers.GetString(104));
			strategyInstance = strategyInstance.Insert(19, StringPool.CryptoHelpers.GetString(104));
			strategyInstance = strategyInstance.Insert(24, StringPool.CryptoHelpers.GetString(104));
			return strategyInstance;
		}

		/// <summary>
		/// Forwards to WriteSetting with the arguments reordered (path, name, section). It returns
		/// 0 on any exception, so a real stored 0 cannot be told apart from a failure.
		/// </summary>
		internal static uint ReadNumberSafely(string name, string section, string path)
		{
			try
			{
				return WriteSetting(path, name, section);
			}
			catch
			{
				return 0u;
			}
		}

		/// <summary>
		/// Returns an empty string if QueryDeviceString throws for any reason.
		/// </summary>
		internal static string ReadStringSafely(string source, string property)
		{
			try
			{
				return QueryDeviceString(source, property);
			}
			catch
			{
				return "";
			}
		}

		internal static RsaSignatureKey CreateRsaFromXml(string xml, int keySize)
		{
			// The key size is set at construction, before the key material is loaded from the XML.
			RsaSignatureKey rsaSignatureKey = new RsaSignatureKey(keySize);
			rsaSignatureKey.FromXmlString(xml);
			return rsaSignatureKey;
		}

		internal static bool VerifySignature(RsaSignatureKey key, byte[] data, byte[] signature)
		{
			return key.VerifyPayload(data, signature);
		}

		internal static byte[] ReadFileBytes(string path)
		{
			byte[] array;
			// The file length is read once and cast to int to size the buffer. The loop repeats
			// because Read may return fewer bytes than requested.
			using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				int num = 0;
				int num2 = (int)fileStream.Length;
				array = new byte[num2];
				while (num2 > 0)
				{
					int num3 = fileStream.Read(array, num, num2);
					num += num3;
					num2 -= num3;
				}
			}
			return array;
		}

		public static void WriteFileBytes(string path, byte[] data)
		{
			using FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
			fileStream.Write(data, 0, data.Length);
		}
	}
}
