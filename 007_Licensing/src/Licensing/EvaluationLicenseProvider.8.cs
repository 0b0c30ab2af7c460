/*
 * Checks an evaluation license by verifying a signature over license bytes against a key set held
 * in a shared static field. On the first call, TryLoadProducts reads an embedded resource,
 * decrypts it with a CBC symmetric cipher, and parses length-prefixed big numbers into that key
 * set. It then splits the license into a signature and its data and passes both to
 * VerifySignature. Any exception makes the result false.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using ResourceStrings;

namespace Licensing {


	internal partial class EvaluationLicenseProvider : LicenseProvider
	{
		internal partial class DateStampParser
		{
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			internal static bool TryLoadProducts(byte[] licenseData)
			{
				bool flag = false;
				try
				{
					try
					{
						// The decrypted key set is built once and kept in a static field for later
						// calls; a failed load is swallowed by the empty catch, so the field may
						// stay null or be partly filled.
						if (EvaluationLicenseProvider.DateStampParser.productAnnotation == null)
						{
							BinaryReader reader = new BinaryReader(typeof(StringLookup).Assembly.GetManifestResourceStream(StringLookup.GetString(7764)));
							reader.BaseStream.Position = 0L;
							byte[] array = reader.ReadBytes((int)reader.BaseStream.Length);
							byte[] bytes = new byte[32]; // placeholder key
							byte[] rgbIV = new byte[16]; // placeholder IV
							SymmetricAlgorithm symmetricAlgorithm = StringLookup.CreateSymmetricAlgorithm();
							symmetricAlgorithm.Mode = CipherMode.CBC;
							ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(bytes, rgbIV);
							MemoryStream memoryStream = new MemoryStream();
							CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
							cryptoStream.Write(array, 0, array.Length);
							cryptoStream.FlushFinalBlock();
							byte[] buffer = memoryStream.ToArray();
							memoryStream.Close();
							cryptoStream.Close();
							reader.Close();
							EvaluationLicenseProvider.DateStampParser.productAnnotation = new EvaluationLicenseProvider.ProductDatabaseSet(1024);
							int num = 0;
							// ReadLengthPrefixed advances num past each field it reads, so these
							// reads must stay in this order.
							EvaluationLicenseProvider.DateStampParser.productAnnotation.m_MethodDatabase = new EvaluationLicenseProvider.BigNumber(ReadLengthPrefixed(ref num, buffer));
							EvaluationLicenseProvider.DateStampParser.productAnnotation.authenticationDatabase = new EvaluationLicenseProvider.BigNumber(ReadLengthPrefixed(ref num, buffer));
							// The first two numbers are always read, but the other six are read
							// only if at least two bytes remain. For a 100-byte buffer with num at
							// 60, 60 < 99 holds and all six are read.
							if (num < buffer.Length - 1)
							{
								EvaluationLicenseProvider.DateStampParser.productAnnotation._FieldDatabase = new EvaluationLicenseProvider.BigNumber(ReadLengthPrefixed(ref num, buffer));
								EvaluationLicenseProvider.DateStampParser.productAnnotation.iteratorDatabase = new EvaluationLicenseProvider.BigNumber(ReadLengthPrefixed(ref num, buffer));
								EvaluationLicenseProvider.DateStampParser.productAnnotation._ModelDatabase = new EvaluationLicenseProvider.BigNumber(ReadLengthPrefixed(ref num, buffer));
								EvaluationLicenseProvider.DateStampParser.productAnnotation.m_TaskDatabase = new EvaluationLicenseProvider.BigNumber(ReadLengthPrefixed(ref num, buffer));
								EvaluationLicenseProvider.DateStampParser.productAnnotation.filterDatabase = new EvaluationLicenseProvider.BigNumber(ReadLengthPrefixed(ref num, buffer));
								EvaluationLicenseProvider.DateStampParser.productAnnotation.accountDatabase = new EvaluationLicenseProvider.BigNumber(ReadLengthPrefixed(ref num, buffer));
							}
						}
					}
					catch
					{
					}
					// A null license fails at once, after the key set has been loaded.
					if (licenseData == null)
					{
						return false;
					}
					MemoryStream input = new MemoryStream(licenseData);
					BinaryReader binaryReader = new BinaryReader(input);
					input.Position = 0L;
					// The license starts with an Int32 length n, followed by the n signature
					// bytes.
					byte[] buffer2 = binaryReader.ReadBytes(binaryReader.ReadInt32());
					// The rest is the signed data: total minus 4 minus n. A 200-byte license with
					// n = 64 leaves 132 bytes.
					byte[] data = binaryReader.ReadBytes((int)(input.Length - 4L - (long)buffer2.Length));
					binaryReader.Close();
					if (EvaluationLicenseProvider.VerifySignature(EvaluationLicenseProvider.DateStampParser.productAnnotation, data, buffer2))
					{
						flag = true;
					}
					else
					{
						flag = false;
					}
				}
				catch
				{
					// Malformed input, such as a negative or oversized length, ends here as false
					// rather than throwing.
					flag = false;
				}
				return flag;
			}
		}
	}
}
