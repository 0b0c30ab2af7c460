/*
 * Checks whether a byte blob carries a valid signature against key material held in a shared
 * static ClientTable. On the first successful call it reads an embedded resource, decrypts it in
 * CBC mode through a CryptoStream, and splits the result into big-number segments that fill the
 * table. The input is then split into an Int32-length-prefixed leading block and the remaining
 * bytes, and both go to VerifySignature with the table.
 */
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;

namespace Licensing
{
	internal partial class AdapterInspector : LicenseProvider
	{
		internal partial class LicenseState
		{
			/// <summary>
			/// NoOptimization and NoInlining keep this method a separate, unoptimized frame.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization | System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static bool IsLicensed(byte[] c)
			{
				bool result;
				try
				{
					// Load errors are swallowed so input parsing still runs; once the table is
					// assigned, later calls skip reloading.
					try
					{
						if (m_CustomerSingleton == null)
						{
							byte[] keyData;
							using (BinaryReader binaryReader = new BinaryReader(typeof(StringTable.CodeHelpers).Assembly.GetManifestResourceStream(StringTable.CodeHelpers.Lookup(7764))))
							{
								binaryReader.BaseStream.Position = 0L;
								byte[] encrypted = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
								byte[] key = new byte[32];
								byte[] iV = new byte[16];
								SymmetricAlgorithm symmetricAlgorithm = StringTable.CodeHelpers.CreateSymmetricAlgorithm();
								symmetricAlgorithm.Mode = CipherMode.CBC;
								ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateDecryptor(key, iV);
								using (MemoryStream memoryStream = new MemoryStream())
								using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
								{
									cryptoStream.Write(encrypted, 0, encrypted.Length);
									// FlushFinalBlock processes the final padded block before the
									// plaintext is copied out.
									cryptoStream.FlushFinalBlock();
									keyData = memoryStream.ToArray();
								}
							}

							m_CustomerSingleton = new ClientTable(1024);
							int offset = 0;
							m_CustomerSingleton.setterClient = new BigNumber(ReadSegment(ref offset, keyData));
							m_CustomerSingleton.m_ListenerClient = new BigNumber(ReadSegment(ref offset, keyData));
							// The six further segments are read only when more than one byte
							// remains after the first two.
							if (offset < keyData.Length - 1)
							{
								m_CustomerSingleton._PropertyClient = new BigNumber(ReadSegment(ref offset, keyData));
								m_CustomerSingleton.m_MapClient = new BigNumber(ReadSegment(ref offset, keyData));
								m_CustomerSingleton.m_FieldClient = new BigNumber(ReadSegment(ref offset, keyData));
								m_CustomerSingleton._BroadcasterClient = new BigNumber(ReadSegment(ref offset, keyData));
								m_CustomerSingleton.m_BaseClient = new BigNumber(ReadSegment(ref offset, keyData));
								m_CustomerSingleton._WorkerClient = new BigNumber(ReadSegment(ref offset, keyData));
							}
						}
					}
					catch
					{
					}

					if (c == null)
					{
						return false;
					}

					byte[] leadingBlock;
					byte[] trailingBlock;
					using (MemoryStream memoryStream = new MemoryStream(c))
					using (BinaryReader binaryReader = new BinaryReader(memoryStream))
					{
						memoryStream.Position = 0L;
						// If c is 100 bytes with a prefix of 20, the leading block is bytes 4 to
						// 23 and the trailing block is 100-4-20 = 76 bytes.
						leadingBlock = binaryReader.ReadBytes(binaryReader.ReadInt32());
						trailingBlock = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - leadingBlock.Length));
					}

					result = VerifySignature(m_CustomerSingleton, trailingBlock, leadingBlock);
				}
				catch
				{
					// Any failure, such as a negative length prefix, reports the blob as
					// unlicensed.
					result = false;
				}
				return result;
			}
		}
	}
}
