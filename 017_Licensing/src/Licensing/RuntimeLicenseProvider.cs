/*
 * Verifies a license blob against a lazily built key container. On first use, an embedded resource
 * is decrypted with a CBC cipher and split into key components with ReadBlock, which fill the
 * shared static m_PredicatePublisher. The blob is then split into a length-prefixed first part and
 * a remainder, and both are handed with that container to VerifySignature, whose result decides
 * the return value.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Protection;

namespace Licensing
{
    internal partial class RuntimeLicenseProvider : LicenseProvider
    {
		internal partial class LicenseVerifier
		{
			/// <summary>
			/// NoInlining keeps this method as its own call frame rather than letting the JIT merge
			/// it into callers.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool VerifyLicense(byte[] l)
			{
				try
				{
					// The container is built only while the static field is null, so later calls
					// reuse it; any failure here is swallowed by the empty catch and verification
					// still proceeds.
					if (m_PredicatePublisher == null)
					{
						BinaryReader reader = new BinaryReader(typeof(ResourceHelper).Assembly.GetManifestResourceStream(ResourceHelper.GetString(7092)));
						reader.BaseStream.Position = 0L;
						// The whole resource stream is read as ciphertext from position zero.
						byte[] array = reader.ReadBytes((int)reader.BaseStream.Length);
						byte[] array2 = new byte[32]
						{
							0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
							0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
							0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
							0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
						};
						byte[] b = new byte[16]
						{
							0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
							0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
						};
						SymmetricAlgorithm symmetricAlgorithm = ResourceHelper.CreateAlgorithm();
						symmetricAlgorithm.Mode = CipherMode.CBC;
						ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(array2, b);
						MemoryStream memoryStream = new MemoryStream();
						CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
						cryptoStream.Write(array, 0, array.Length);
						// FlushFinalBlock processes the last block and its padding before the
						// plaintext is copied out of memoryStream.
						cryptoStream.FlushFinalBlock();
						byte[] buffer = memoryStream.ToArray();
						memoryStream.Close();
						cryptoStream.Close();
						reader.Close();
						m_PredicatePublisher = new KeyContainer(1024);
						int startPos = 0;
						// startPos is passed by ref so successive ReadBlock calls share one read
						// position within buffer.
						m_PredicatePublisher._PropertyPublisher = new KeyComponent(ReadBlock(ref startPos, buffer));
						m_PredicatePublisher._ParameterPublisher = new KeyComponent(ReadBlock(ref startPos, buffer));
						// The six further components are read only if at least two bytes remain
						// after the first two blocks.
						if (startPos < buffer.Length - 1)
						{
							m_PredicatePublisher._ClassPublisher = new KeyComponent(ReadBlock(ref startPos, buffer));
							m_PredicatePublisher._AccountPublisher = new KeyComponent(ReadBlock(ref startPos, buffer));
							m_PredicatePublisher.mapperPublisher = new KeyComponent(ReadBlock(ref startPos, buffer));
							m_PredicatePublisher.m_RulePublisher = new KeyComponent(ReadBlock(ref startPos, buffer));
							m_PredicatePublisher.m_DicPublisher = new KeyComponent(ReadBlock(ref startPos, buffer));
							m_PredicatePublisher._ThreadPublisher = new KeyComponent(ReadBlock(ref startPos, buffer));
						}
					}
				}
				catch
				{
				}
				bool result;
				try
				{
					if (l == null)
					{
						result = false;
					}
					else
					{
						MemoryStream memoryStream2 = new MemoryStream(l);
						BinaryReader binaryReader = new BinaryReader(memoryStream2);
						memoryStream2.Position = 0L;
						// Layout is a 4-byte Int32 length N followed by N bytes; for a 100-byte
						// blob with N = 40, the remainder below is 100 - 4 - 40 = 56 bytes.
						byte[] publicKey = binaryReader.ReadBytes(binaryReader.ReadInt32());
						byte[] buffer2 = binaryReader.ReadBytes((int)(memoryStream2.Length - 4 - publicKey.Length));
						binaryReader.Close();
						if (VerifySignature(m_PredicatePublisher, buffer2, publicKey))
						{
							result = true;
						}
						else
						{
							result = false;
						}
					}
				}
				catch
				{
					// A truncated blob or a negative length throws, so malformed input yields
					// false.
					result = false;
				}
				return result;
			}
		}
    }
}
