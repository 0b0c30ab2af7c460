/*
 * Checks a signed status buffer against keys embedded in the assembly. On first use it reads a
 * manifest resource, decrypts it in CBC mode and splits the plaintext into key components for a
 * CustomRsaAlgorithm cached in m_StatusInterpreter. It then splits the buffer into a
 * length-prefixed signature and content and returns VerifyData's verdict, with any exception
 * yielding false.
 */
using Encryption;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace Licensing
{
	internal partial class CipherLicenseProvider : LicenseProvider
	{
		internal partial class EncryptedStatusLoader
		{
			[MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
			internal static bool TryLoadStatus(byte[] buffer)
			{
				bool result = false;
				try
				{
					// Failures while building the interpreter are caught here, so a null buffer
					// still returns false and verification then runs with whatever
					// m_StatusInterpreter holds.
					try
					{
						// The interpreter is built once; later calls reuse the cached instance.
						if (m_StatusInterpreter == null)
						{
							BinaryReader binaryReader = new BinaryReader(typeof(ProtectionHelper).Assembly.GetManifestResourceStream(ProtectionHelper.DecryptResourceString(7764)));
							binaryReader.BaseStream.Position = 0L;
							byte[] encryptedBytes = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
							byte[] key = new byte[32]
							{
								0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
								0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
								0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
								0x00, 0x00
							};
							byte[] iv = new byte[16]
							{
								0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
								0x00, 0x00, 0x00, 0x00, 0x00, 0x00
							};
							SymmetricAlgorithm symmetricAlgorithm = ProtectionHelper.CreateSymmetricAlgorithm();
							symmetricAlgorithm.Mode = CipherMode.CBC;
							ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
							MemoryStream decryptedStream = new MemoryStream();
							CryptoStream cryptoStream = new CryptoStream(decryptedStream, transform, CryptoStreamMode.Write);
							cryptoStream.Write(encryptedBytes, 0, encryptedBytes.Length);
							// FlushFinalBlock decrypts the last block and removes padding; without
							// it ToArray would miss the final plaintext bytes.
							cryptoStream.FlushFinalBlock();
							byte[] statusData = decryptedStream.ToArray();
							decryptedStream.Close();
							cryptoStream.Close();
							binaryReader.Close();

							m_StatusInterpreter = new CustomRsaAlgorithm(1024);
							int offset = 0;
							// ReadChunk advances offset past each chunk, so the components must be
							// read in exactly this order.
							m_StatusInterpreter.m_ThreadMapper = new KeyComponent(ReadChunk(ref offset, statusData));
							m_StatusInterpreter.m_CodeMapper = new KeyComponent(ReadChunk(ref offset, statusData));
							// The remaining six components are read only when at least two bytes
							// remain after the first two chunks.
							if (offset < statusData.Length - 1)
							{
								m_StatusInterpreter.repositoryMapper = new KeyComponent(ReadChunk(ref offset, statusData));
								m_StatusInterpreter.paramMapper = new KeyComponent(ReadChunk(ref offset, statusData));
								m_StatusInterpreter.stateMapper = new KeyComponent(ReadChunk(ref offset, statusData));
								m_StatusInterpreter._ContextMapper = new KeyComponent(ReadChunk(ref offset, statusData));
								m_StatusInterpreter.getterMapper = new KeyComponent(ReadChunk(ref offset, statusData));
								m_StatusInterpreter.valueMapper = new KeyComponent(ReadChunk(ref offset, statusData));
							}
						}
					}
					catch
					{
					}
					if (buffer == null)
					{
						return false;
					}
					MemoryStream input = new MemoryStream(buffer);
					BinaryReader inputReader = new BinaryReader(input);
					input.Position = 0L;
					// Layout is a 4-byte Int32 length, that many signature bytes, then content to
					// the end; a 200-byte buffer with length 128 gives 200-4-128=68 content bytes.
					byte[] signature = inputReader.ReadBytes(inputReader.ReadInt32());
					byte[] content = inputReader.ReadBytes((int)(input.Length - 4 - signature.Length));
					inputReader.Close();
					result = VerifyData(m_StatusInterpreter, content, signature);
				}
				catch
				{
					// A malformed buffer, such as a negative or oversized length, ends here as
					// false.
					result = false;
				}
				return result;
			}
		}
	}
}
