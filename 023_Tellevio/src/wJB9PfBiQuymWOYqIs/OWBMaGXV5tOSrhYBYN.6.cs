/*
 * Checks a licence byte array against cached template data. On the first call, it reads an
 * embedded resource, decrypts it in CBC mode, and parses it into a cached object of two or eight
 * templates. It then splits the licence into a length-prefixed team section and a trailing
 * payload, and returns what mR0GiY5I1k reports for them. Any exception gives false.
 */
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;

using System.Runtime.CompilerServices;

namespace wJB9PfBiQuymWOYqIs
{

	internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
	{
		internal partial class UL74ma5H5OqpklK08X
		{
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			internal static bool ITIiiptKSb(byte[] Licence)
			{
				try
				{
					// Resource or decryption errors are swallowed here, so verification still runs
					// even if _StatusMessage is null or only partly filled.
					try
					{
						if (_StatusMessage == null)
						{
							BinaryReader resourceReader = new BinaryReader(typeof(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p).Assembly.GetManifestResourceStream(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7720)));
							resourceReader.BaseStream.Position = 0;
							byte[] encrypted = resourceReader.ReadBytes(((int)(resourceReader.BaseStream.Length)));
							byte[] key = new byte[32];
							byte[] iv = new byte[16];
							SymmetricAlgorithm algorithm = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.TyTXRgSF4();
							algorithm.Mode = CipherMode.CBC;
							ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
							MemoryStream decrypted = new MemoryStream();
							CryptoStream cryptoStream = new CryptoStream(decrypted, decryptor, CryptoStreamMode.Write);
							cryptoStream.Write(encrypted, 0, encrypted.Length);
							// FlushFinalBlock processes the last block and strips padding before
							// ToArray reads the plaintext.
							cryptoStream.FlushFinalBlock();
							byte[] data = decrypted.ToArray();
							decrypted.Close();
							cryptoStream.Close();
							resourceReader.Close();

							// This is assigned before parsing, so if a later read throws, the
							// partial object stays cached and is never rebuilt.
							_StatusMessage = new XGV4pgQQ4BBgIihVxiJ(1024);
							int position = 0;
							// muxiBdk0N5 advances position through ref, so these reads must keep
							// this order.
							_StatusMessage._ServiceTemplate = new CNR0Y5QGI1kSaCCmCNC(muxiBdk0N5(ref position, data));
							_StatusMessage.m_ValTemplate = new CNR0Y5QGI1kSaCCmCNC(muxiBdk0N5(ref position, data));
							// The six optional templates are read only while at least two bytes
							// remain; for a 100-byte plaintext, position 98 reads them and 99
							// skips them.
							if (position < data.Length - 1)
							{
								_StatusMessage.m_OrderTemplate = new CNR0Y5QGI1kSaCCmCNC(muxiBdk0N5(ref position, data));
								_StatusMessage._IndexerTemplate = new CNR0Y5QGI1kSaCCmCNC(muxiBdk0N5(ref position, data));
								_StatusMessage._SpecificationTemplate = new CNR0Y5QGI1kSaCCmCNC(muxiBdk0N5(ref position, data));
								_StatusMessage.bridgeTemplate = new CNR0Y5QGI1kSaCCmCNC(muxiBdk0N5(ref position, data));
								_StatusMessage.predicateTemplate = new CNR0Y5QGI1kSaCCmCNC(muxiBdk0N5(ref position, data));
								_StatusMessage.m_ExceptionTemplate = new CNR0Y5QGI1kSaCCmCNC(muxiBdk0N5(ref position, data));
							}
						}
					}
					catch
					{
					}
					if (Licence == null)
					{
						return false;
					}
					byte[] payload = null;
					byte[] Team = null;
					using (MemoryStream ms = new MemoryStream(Licence))
					{
						BinaryReader br = new BinaryReader(ms);
						ms.Position = 0;
						// The layout is an Int32 length, that many team bytes, then the rest as
						// payload: for 50 bytes with prefix 10, the payload is 36 bytes. A
						// negative prefix throws and yields false.
						Team = br.ReadBytes(br.ReadInt32());
						payload = br.ReadBytes((int)(ms.Length - 4 - Team.Length));
						br.Close();
					}
					if (OWBMaGXV5tOSrhYBYN.mR0GiY5I1k(_StatusMessage, payload, Team))
					{
						return true;
					}
					return false;
				}
				catch
				{
				}
				// This is reached only after an exception.
				return false;
			}
		}
	}
}
