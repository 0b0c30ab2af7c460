/*
 * Lazily builds a shared license state by decrypting an embedded resource with a CBC cipher and
 * splitting the plaintext into a sequence of tokens, then checks caller-supplied license bytes
 * against that state. The state in m_AccountVal is built on the first call only, and later calls
 * reuse it. Failures while loading the resource are swallowed, and any failure while parsing the
 * license makes the method return false.
 */
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
namespace Licensing
{
    internal partial class HostProbe : LicenseProvider
    {
        internal partial class LicenseValidator
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool VerifyLicense(byte[] licenseData)
            {
                try
                {
                    // Only the first call decrypts the resource, because every later call finds
                    // m_AccountVal already set.
                    if (m_AccountVal == null)
                    {
                        System.IO.BinaryReader kd = new System.IO.BinaryReader(typeof(ResourceCrypto.LicenseCipher).Assembly.
                            GetManifestResourceStream(ResourceCrypto.LicenseCipher.GetString(7092)));
                        kd.BaseStream.Position = 0;
                        byte[] r, c;
                        r = kd.ReadBytes((int)kd.BaseStream.Length);
                        // 32-byte decryption key placeholder
                        c = new byte[32];
                    
                    byte[] xor;
                    // 16-byte initialization vector placeholder
                    xor = new byte[16];
                    SymmetricAlgorithm sa = ResourceCrypto.LicenseCipher.CreateAlgorithm();
                    sa.Mode = CipherMode.CBC;
                    ICryptoTransform ct = sa.CreateDecryptor(c, xor);
                    
                    MemoryStream msi = new MemoryStream();
                    
                    // The crypto stream writes decrypted plaintext into msi, so the resource bytes
                    // are pushed through the decryptor rather than read from it.
                    CryptoStream cs = new CryptoStream(msi, ct, CryptoStreamMode.Write);
                    cs.Write(r, 0, r.Length);
                    // Without this flush the final padded CBC block stays inside the transform,
                    // and msi.ToArray() would miss it.
                    cs.FlushFinalBlock();
                    byte[] b = msi.ToArray();
                    msi.Close();
                    cs.Close();
                    
                    kd.Close();
                    m_AccountVal = new LicenseState(1024);
                    // The offset i is passed by reference, so each ReadBlock call continues where
                    // the previous one ended, and the token order is fixed.
                    int i = 0;
                    m_AccountVal.attributeSingleton = new LicenseToken(
                        ReadBlock(ref i, b));
                    m_AccountVal.taskSingleton = new LicenseToken(
                        ReadBlock(ref i, b));
                    // The six extra tokens are read only if more than one byte is left. For
                    // example, with 100 plaintext bytes and i at 99, the test 99 < 99 fails and
                    // they are skipped.
                    if (i < b.Length - 1)
                    {
                        m_AccountVal.m_CustomerSingleton = new LicenseToken(
                            ReadBlock(ref i, b));
                        m_AccountVal._ExceptionSingleton = new LicenseToken(
                            ReadBlock(ref i, b));
                        m_AccountVal.eventSingleton = new LicenseToken(
                            ReadBlock(ref i, b));
                        m_AccountVal.configSingleton = new LicenseToken(
                            ReadBlock(ref i, b));
                        m_AccountVal.m_ExpressionSingleton = new LicenseToken(
                            ReadBlock(ref i, b));
                        m_AccountVal.m_PredicateSingleton = new LicenseToken(
                            ReadBlock(ref i, b));
                    }
                }
            } catch { }
            if (licenseData != null)
            {
                MemoryStream ms = null;

                try
                {
                    ms = new MemoryStream(licenseData);
                    
                    BinaryReader br = new BinaryReader(ms);

                    ms.Position = 0;
                    // The license starts with a 32-bit length, followed by that many bytes held in
                    // c. A negative or oversized length throws and ends in false.
                    byte[] c = br.ReadBytes(br.ReadInt32());
                    // The rest of the buffer becomes si. For example, 100 bytes with a length of
                    // 40 give c 40 bytes and si 56 bytes.
                    byte[] si = br.ReadBytes((int)(ms.Length - 4 - c.Length));
                    br.Close();
                    
                    if (HostProbe.VerifySignature(m_AccountVal, si, c)) 
                    	return true;
                    return false;
                }
                catch 
                { 
                }
            }

            return false;
        }
        }

    }
}
