/*
 * Checks a license blob against key material held in a shared AdapterState. The first call fills
 * that state by reading an embedded resource, decrypting it in CBC mode and splitting the
 * plaintext into length-prefixed segments. The caller's bytes are then split into a signature and
 * content and passed to VerifySignature. The state is cached in m_AdapterState, so later calls
 * skip loading.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Resources;

namespace Licensing
{
	internal partial class LicenseKeyProvider : LicenseProvider
	{
		internal partial class AdapterStateLoader
		{
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			internal static bool TryLoadState(byte[] a)
			{
				try
				{
					// Load failures are swallowed here, so verification still runs with whatever
					// state was built, which may be null or partly filled.
					try
					{
						if (m_AdapterState == null)
						{
							BinaryReader resourceReader = new BinaryReader(typeof(StringLookup).Assembly.GetManifestResourceStream(StringLookup.KqT1ttjTA(8916))) { BaseStream = { Position = 0L } };
							byte[] encrypted = resourceReader.ReadBytes((int)resourceReader.BaseStream.Length);
							byte[] key = new byte[32];
							byte[] iv = new byte[16];
							SymmetricAlgorithm algorithm = StringLookup.TyTXRgSF4();
							algorithm.Mode = CipherMode.CBC;
							ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
							MemoryStream decryptedStream = new MemoryStream();
							CryptoStream cryptoStream = new CryptoStream((Stream)decryptedStream, decryptor, CryptoStreamMode.Write);
							cryptoStream.Write(encrypted, 0, encrypted.Length);
							// FlushFinalBlock processes the last block and strips padding; without
							// it ToArray would miss the tail of the plaintext.
							cryptoStream.FlushFinalBlock();
							byte[] decrypted = decryptedStream.ToArray();
							decryptedStream.Close();
							cryptoStream.Close();
							resourceReader.Close();

							m_AdapterState = new AdapterState(1024);
							int offset = 0;
							// Segments are read in a fixed order through one offset passed by
							// reference, so each read continues where the previous one stopped.
							m_AdapterState.readerTask = new AdapterTask(ReadPrefixedBytes(ref offset, decrypted));
							m_AdapterState.dispatcherTask = new AdapterTask(ReadPrefixedBytes(ref offset, decrypted));
							// The six further segments are read only when at least two bytes
							// remain; otherwise those tasks stay unset.
							if (offset < decrypted.Length - 1)
							{
								m_AdapterState.m_QueueTask = new AdapterTask(ReadPrefixedBytes(ref offset, decrypted));
								m_AdapterState.m_TokenTask = new AdapterTask(ReadPrefixedBytes(ref offset, decrypted));
								m_AdapterState.m_SpecificationTask = new AdapterTask(ReadPrefixedBytes(ref offset, decrypted));
								m_AdapterState.m_WorkerTask = new AdapterTask(ReadPrefixedBytes(ref offset, decrypted));
								m_AdapterState.m_ObserverTask = new AdapterTask(ReadPrefixedBytes(ref offset, decrypted));
								m_AdapterState.statusTask = new AdapterTask(ReadPrefixedBytes(ref offset, decrypted));
							}
						}
					}
					catch
					{
					}

					if (a == null)
					{
						return false;
					}

					MemoryStream licenseStream = new MemoryStream(a);
					BinaryReader licenseReader = new BinaryReader((Stream)licenseStream);
					licenseStream.Position = 0L;
					// The blob holds a 4-byte length, then that many signature bytes, then content
					// for the rest: a 100-byte blob with length 64 gives 32 content bytes.
					byte[] signature = licenseReader.ReadBytes(licenseReader.ReadInt32());
					byte[] content = licenseReader.ReadBytes((int)(licenseStream.Length - 4L - signature.Length));
					licenseReader.Close();

					if (!LicenseKeyProvider.VerifySignature(m_AdapterState, content, signature))
					{
						return false;
					}
					return true;
				}
				catch
				{
					// Malformed input, such as a negative or oversized signature length, lands
					// here as false.
					return false;
				}
			}
		}
	}
}
