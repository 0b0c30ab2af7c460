/*
 * Builds a machine-fingerprint key string from six slots, each switched on by its own flag: BIOS,
 * board, network, processor, address and UUID, in that order. For an enabled slot the identifier
 * is UTF-16 encoded, hashed with ComputeHashCompat, and two bytes of the hash are formatted into
 * the key. For a disabled slot the key built so far is hashed instead, so the filler bytes depend
 * on every earlier slot. On macOS the work is handed to BuildLicenseKey2 with the cache flag
 * forced to true.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace Licensing2 {
internal partial class LicenseKeyProvider : LicenseProvider 
{
internal static string BuildLicenseKey(bool useBoard, bool useNetwork ,bool useProcessor ,bool useAddress ,bool useBios ,bool useUuid ,bool useCache)
{
if(RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
{
return BuildLicenseKey2( useBoard , useNetwork , useProcessor , useAddress , useBios , useUuid , true);
}
// Holding the lock on m_MapperService keeps threads that share that object from building keys at
// the same time.
lock(m_MapperService)
{
// The cache path runs only when _UtilsService is non-null and has a Length of at least 29; the
// full build below runs afterwards in both cases.
if((useCache && _UtilsService != null && _UtilsService.Length >= 29))
{
ComposeKeyFromCache( _UtilsService , useBoard , useNetwork , useProcessor , useAddress , useBios , useUuid);
}
string key = "";
// The BIOS slot starts the key, so it assigns rather than appends; when disabled, a fixed string
// seeds the key so the later filler hashes have input.
if(useBios)
{
// Enabled hardware slots take hash bytes 3 and 11, each formatted with the same format string,
// then append the separator.
byte[] biosHash = Licensing.LicenseGuard.ComputeHashCompat( System.Text.Encoding.Unicode.GetBytes(GetBiosSerial()));
key = biosHash[3].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190));
key += biosHash[11].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190)) + Licensing.LicenseGuard.DecryptPolicyString(3194);
}
else
{
key  = Licensing.LicenseGuard.DecryptPolicyString(5198);
}
if(useBoard)
{
byte[] boardHash = Licensing.LicenseGuard.ComputeHashCompat( System.Text.Encoding.Unicode.GetBytes(GetBoardSerial()));
key += boardHash[3].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190));
key += boardHash[11].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190)) + Licensing.LicenseGuard.DecryptPolicyString(3194);
}
else
{
// Filler for the board slot hashes the key as it stands, taking bytes 6 and 7; with useBios false
// that input is just the fixed seed string.
byte[] boardFiller = Licensing.LicenseGuard.ComputeHashCompat( System.Text.Encoding.Unicode.GetBytes(key));
key += boardFiller[6].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190));
key += boardFiller[7].ToString (Licensing.LicenseGuard.DecryptPolicyString(5190)) + Licensing.LicenseGuard.DecryptPolicyString(3194);
}
if(useNetwork)
{
byte[] networkHash = Licensing.LicenseGuard.ComputeHashCompat( System.Text.Encoding.Unicode.GetBytes(GetNetworkAddress()));
key += networkHash[3].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190));
key += networkHash[11].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190)) + Licensing.LicenseGuard.DecryptPolicyString(3194);
}
else
{
byte[] networkFiller = Licensing.LicenseGuard.ComputeHashCompat( System.Text.Encoding.Unicode.GetBytes(key));
// Filler slots use different byte positions (here 15 and 7), so the hash must be at least 16 bytes
// long.
key += networkFiller[15].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190));
key += networkFiller[7].ToString (Licensing.LicenseGuard.DecryptPolicyString(5190)) + Licensing.LicenseGuard.DecryptPolicyString(3194);
}
if(useProcessor)
{
byte[] processorHash = Licensing.LicenseGuard.ComputeHashCompat( System.Text.Encoding.Unicode.GetBytes(GetProcessorId()));
key += processorHash[3].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190));
key += processorHash[11].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190)) + Licensing.LicenseGuard.DecryptPolicyString(3194);
}
else
{
byte[] processorFiller = Licensing.LicenseGuard.ComputeHashCompat( System.Text.Encoding.Unicode.GetBytes(key));
key += processorFiller[2].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190));
key += processorFiller[14].ToString (Licensing.LicenseGuard.DecryptPolicyString(5190)) + Licensing.LicenseGuard.DecryptPolicyString(3194);
}
if(useAddress)
{
byte[] addressHash = Licensing.LicenseGuard.ComputeHashCompat( System.Text.Encoding.Unicode.GetBytes(LoadPrimaryAddress()));
key += addressHash[3].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190));
key += addressHash[11].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190)) + Licensing.LicenseGuard.DecryptPolicyString(3194);
}
else
{
byte[] addressFiller = Licensing.LicenseGuard.ComputeHashCompat( System.Text.Encoding.Unicode.GetBytes(key));
key += addressFiller[1].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190));
key += addressFiller[9].ToString (Licensing.LicenseGuard.DecryptPolicyString(5190)) + Licensing.LicenseGuard.DecryptPolicyString(3194);
}
if(useUuid)
{
// The UUID slot appends no separator, so the key ends with the digits of its two bytes.
byte[] uuidHash = Licensing.LicenseGuard.ComputeHashCompat( System.Text.Encoding.Unicode.GetBytes(GetSystemUuid()));
key += uuidHash[3].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190));
key += uuidHash[11].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190));
}
else
{
byte[] uuidFiller = Licensing.LicenseGuard.ComputeHashCompat( System.Text.Encoding.Unicode.GetBytes(key));
key += uuidFiller[6].ToString( Licensing.LicenseGuard.DecryptPolicyString(5190));
key += uuidFiller[8].ToString (Licensing.LicenseGuard.DecryptPolicyString(5190));
}
// The key holds six segments of two formatted bytes, with separators between segments.
return key;
}
}
}
}
