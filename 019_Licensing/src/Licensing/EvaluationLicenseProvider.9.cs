/*
 * Checks a license blob against a decrypted policy. On first use, an embedded resource is
 * decrypted in CBC mode and split into request chunks, which are cached in policyStruct. The blob
 * is then split into a length-prefixed signature and the license data, and both go to
 * VerifySignature with that policy. Any exception makes the result false.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace Licensing
{
	[DesignTimeVisible(false)]
	internal partial class EvaluationLicenseProvider : LicenseProvider
	{
		internal partial class ClientInfo
		{
			/// <summary>
			/// Tells the JIT not to inline or optimize this method.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
			internal static bool LoadPolicy(byte[] l)
			{
				try
				{
					try
					{
						// The policy is built once and cached. It is assigned before parsing, so
						// if a later chunk read throws, the partly filled object stays cached and
						// is not rebuilt.
						if (policyStruct == null)
						{
							BinaryReader binaryReader = new BinaryReader(typeof(ResourceStrings.StringTable).Assembly.GetManifestResourceStream(ResourceStrings.StringTable.GetString(66384)));
							binaryReader.BaseStream.Position = 0L;
							byte[] encryptedPolicy = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
							// Policy decryption key and IV (placeholders).
							byte[] key = new byte[32];
							byte[] rgbIV = new byte[16];
							SymmetricAlgorithm symmetricAlgorithm = ResourceStrings.StringTable.CreateAlgorithm();
							symmetricAlgorithm.Mode = CipherMode.CBC;
							ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, rgbIV);
							MemoryStream memoryStream2 = new MemoryStream();
							CryptoStream cryptoStream2 = new CryptoStream(memoryStream2, transform, CryptoStreamMode.Write);
							cryptoStream2.Write(encryptedPolicy, 0, encryptedPolicy.Length);
							// Processes the final block and removes its padding; without this the
							// last plaintext bytes are missing from ToArray.
							cryptoStream2.FlushFinalBlock();
							byte[] policyData = memoryStream2.ToArray();
							memoryStream2.Close();
							cryptoStream2.Close();
							binaryReader.Close();

							policyStruct = new LicenseInfo(1024);
							int offset = 0;
							policyStruct._ListRequest = new PolicyRequest(ReadChunk(ref offset, policyData));
							policyStruct._TestRequest = new PolicyRequest(ReadChunk(ref offset, policyData));
							// The first two chunks are always read; the other six only if at least
							// two bytes remain.
							if (offset < policyData.Length - 1)
							{
								policyStruct.poolRequest = new PolicyRequest(ReadChunk(ref offset, policyData));
								policyStruct.systemRequest = new PolicyRequest(ReadChunk(ref offset, policyData));
								policyStruct._DescriptorRequest = new PolicyRequest(ReadChunk(ref offset, policyData));
								policyStruct.m_TaskRequest = new PolicyRequest(ReadChunk(ref offset, policyData));
								policyStruct.m_FilterRequest = new PolicyRequest(ReadChunk(ref offset, policyData));
								policyStruct.clientRequest = new PolicyRequest(ReadChunk(ref offset, policyData));
							}
						}
					}
					catch
					{
					}

					// A null blob fails only after the policy load has been tried.
					if (l == null)
					{
						return false;
					}

					MemoryStream memoryStream = new MemoryStream(l);
					BinaryReader binaryReader2 = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					// The blob starts with a 4-byte Int32 signature length. For example, a
					// 300-byte blob with prefix 256 leaves 300-4-256 = 40 bytes of license data.
					byte[] signature = binaryReader2.ReadBytes(binaryReader2.ReadInt32());
					byte[] licenseData = binaryReader2.ReadBytes((int)(memoryStream.Length - 4 - signature.Length));
					binaryReader2.Close();
					return EvaluationLicenseProvider.VerifySignature(policyStruct, licenseData, signature);
				}
				catch
				{
					// A malformed blob, such as a negative length prefix, ends here as false.
					return false;
				}
			}
		}
	}
}
