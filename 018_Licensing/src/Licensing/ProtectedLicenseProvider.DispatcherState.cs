/*
 * Checks a license blob's signature against a set of authentication keys. The keys are loaded once
 * from an embedded resource, decrypted, and cached in the shared m_TagSingleton field. The blob is
 * split into a length-prefixed signature and the remaining data, and both go to
 * ProtectedLicenseProvider.VerifySignature.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Integrity;

namespace Licensing
{
	internal partial class ProtectedLicenseProvider : LicenseProvider
	{
		internal partial class DispatcherState
		{
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			internal static bool ValidateLicense(byte[] l)
			{
				try
				{
					try
					{
						// Keys load only while m_TagSingleton is null. The inner catch swallows
						// any failure, so validation still goes on with whatever key set exists.
						if (m_TagSingleton == null)
						{
							BinaryReader binaryReader = new BinaryReader(typeof(IntegrityGuard).Assembly.GetManifestResourceStream(IntegrityGuard.DecryptString(33472)));
							binaryReader.BaseStream.Position = 0L;
							byte[] encryptedKeys = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
							byte[] rgbKey = new byte[32]
							{
								0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
								0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
								0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
								0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
							};
							byte[] rgbIV = new byte[16]
							{
								0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
								0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
							};
							SymmetricAlgorithm symmetricAlgorithm = IntegrityGuard.CreateSymmetricAlgorithm();
							symmetricAlgorithm.Mode = CipherMode.CBC;
							ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(rgbKey, rgbIV);
							MemoryStream memoryStream = new MemoryStream();
							CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
							cryptoStream.Write(encryptedKeys, 0, encryptedKeys.Length);
							// FlushFinalBlock decrypts the last block and strips its padding, so
							// it must run before ToArray reads the plaintext.
							cryptoStream.FlushFinalBlock();
							byte[] keyData = memoryStream.ToArray();
							memoryStream.Close();
							cryptoStream.Close();
							binaryReader.Close();
							m_TagSingleton = new AuthenticationSet(1024);
							int offset = 0;
							// ReadPrefixedBytes advances offset past each key, so the keys must be
							// read in exactly this order.
							m_TagSingleton._EventAuthentication = new AuthenticationKey(ReadPrefixedBytes(ref offset, keyData));
							m_TagSingleton.paramsAuthentication = new AuthenticationKey(ReadPrefixedBytes(ref offset, keyData));
							// The six further keys are read only when at least two bytes remain
							// after the first two keys.
							if (offset < keyData.Length - 1)
							{
								m_TagSingleton._UtilsAuthentication = new AuthenticationKey(ReadPrefixedBytes(ref offset, keyData));
								m_TagSingleton.m_ServiceAuthentication = new AuthenticationKey(ReadPrefixedBytes(ref offset, keyData));
								m_TagSingleton.policyAuthentication = new AuthenticationKey(ReadPrefixedBytes(ref offset, keyData));
								m_TagSingleton.recordAuthentication = new AuthenticationKey(ReadPrefixedBytes(ref offset, keyData));
								m_TagSingleton.m_PublisherAuthentication = new AuthenticationKey(ReadPrefixedBytes(ref offset, keyData));
								m_TagSingleton._BaseAuthentication = new AuthenticationKey(ReadPrefixedBytes(ref offset, keyData));
							}
						}
					}
					catch
					{
					}
					// A null license is rejected only after key loading has been attempted.
					if (l == null)
					{
						return false;
					}
					MemoryStream licenseStream = new MemoryStream(l);
					BinaryReader licenseReader = new BinaryReader(licenseStream);
					licenseStream.Position = 0L;
					// The layout is a 4-byte Int32 length, then the signature, then the data. For
					// example, a 100-byte blob with prefix 64 gives 64 signature bytes and
					// 100-4-64=32 data bytes.
					byte[] signature = licenseReader.ReadBytes(licenseReader.ReadInt32());
					byte[] data = licenseReader.ReadBytes((int)(licenseStream.Length - 4L - signature.Length));
					licenseReader.Close();
					if (!ProtectedLicenseProvider.VerifySignature(m_TagSingleton, data, signature))
					{
						return false;
					}
					return true;
				}
				catch
				{
					// A truncated blob or a negative length prefix throws, and it lands here as a
					// rejection.
					return false;
				}
			}
		}
	}
}
