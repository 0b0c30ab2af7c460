/*
 * Checks a signed license blob against public key material that is decrypted once from an embedded
 * resource and cached in the static factoryWriter. The blob is split into a signature and data,
 * and VerifySignature decides the result.
 */
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using Helpers;

namespace Licensing
{
	internal partial class AccountLicenseProvider : LicenseProvider
	{
		internal partial class DateStampParser
		{
			/// <summary>
			/// Returns true only when VerifySignature accepts the blob; a null blob or any
			/// exception gives false.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
			internal static bool LoadWriter(byte[] l)
			{
				try
				{
					// Key-loading errors are caught here, so the blob is still parsed and checked
					// afterwards.
					try
					{
						// The key is built only on the first call and reused after that.
						if (factoryWriter == null)
						{
							BinaryReader binaryReader = new BinaryReader(typeof(AesAlgorithmFactory).Assembly.GetManifestResourceStream(AesAlgorithmFactory.GetString(8184))) { BaseStream = { Position = 0L } };
							byte[] array = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
							byte[] key = new byte[32];
							byte[] iV = new byte[16];
							SymmetricAlgorithm symmetricAlgorithm = AesAlgorithmFactory.Create();
							symmetricAlgorithm.Mode = CipherMode.CBC;
							ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iV);
							MemoryStream memoryStream = new MemoryStream();
							CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
							cryptoStream.Write(array, 0, array.Length);
							// FlushFinalBlock processes the last cipher block and strips its
							// padding; without it, keyData would be cut short.
							cryptoStream.FlushFinalBlock();
							byte[] keyData = memoryStream.ToArray();
							memoryStream.Close();
							cryptoStream.Close();
							binaryReader.Close();

							factoryWriter = new LicenseFactory(1024);
							int offset = 0;
							// ReadBlock moves offset forward, so the blocks must be read in this
							// order.
							factoryWriter.listenerResolver = new BigNumber(ReadBlock(ref offset, keyData));
							factoryWriter.m_TokenizerResolver = new BigNumber(ReadBlock(ref offset, keyData));
							// The six further blocks are read only when more than one byte of
							// keyData is left.
							if (offset < keyData.Length - 1)
							{
								factoryWriter.workerResolver = new BigNumber(ReadBlock(ref offset, keyData));
								factoryWriter.m_PrinterResolver = new BigNumber(ReadBlock(ref offset, keyData));
								factoryWriter.valResolver = new BigNumber(ReadBlock(ref offset, keyData));
								factoryWriter.m_CreatorResolver = new BigNumber(ReadBlock(ref offset, keyData));
								factoryWriter.indexerResolver = new BigNumber(ReadBlock(ref offset, keyData));
								factoryWriter._SpecificationResolver = new BigNumber(ReadBlock(ref offset, keyData));
							}
						}
					}
					catch
					{
					}

					if (l == null)
					{
						return false;
					}
					MemoryStream dataStream = new MemoryStream(l);
					BinaryReader reader = new BinaryReader(dataStream);
					dataStream.Position = 0L;
					// The blob starts with an Int32 signature length, then the signature, then the
					// data. For example, a 200-byte blob with length 128 leaves 200 - 4 - 128 = 68
					// data bytes.
					byte[] signature = reader.ReadBytes(reader.ReadInt32());
					byte[] data = reader.ReadBytes((int)(dataStream.Length - 4 - signature.Length));
					reader.Close();
					return VerifySignature(factoryWriter, data, signature);
				}
				catch
				{
					return false;
				}
			}
		}
	}
}
