/*
 * Derives machine-bound license and hardware identifiers and offers small helpers for assembly
 * metadata, the executable's location and native messages. On Windows, ComputeHardwareId and
 * ComputeLicenseKey build a six-segment string under a lock on _PageSerializer. Each selected
 * hardware source is hashed and two of its bytes are formatted into a segment, while each
 * unselected source is replaced by bytes hashed from the text built so far. On other platforms,
 * ComputeLicenseKey hashes one platform serial with five suffixes and caches the result and the
 * salted inputs in static fields, guarded by m_DecoratorSerializer. GetHardwareKey picks between
 * BuildLicenseKey and BuildLicenseKeyUnchecked by comparing the runtime mode string.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ComponentModel;
namespace App.Licensing
{
internal partial class LicenseKeyProvider : LicenseProvider
{
/// <summary>
/// Returns the text of the first non-inherited attribute of the requested type, or "" for an
/// unlisted type. A missing attribute makes the [0] index throw, and the catch turns that into "".
/// AssemblyName is not an attribute but is accepted here as a key for the assembly's simple name.
/// </summary>
private string GetAssemblyAttribute(Assembly assembly, Type attributeType)
{
try {
if (attributeType == typeof(System.Reflection.AssemblyCompanyAttribute)) {
return ((System.Reflection.AssemblyCompanyAttribute)(assembly.GetCustomAttributes(attributeType, false)[0])).Company.ToString();
}
if (attributeType == typeof(System.Reflection.AssemblyCopyrightAttribute)) {
return ((System.Reflection.AssemblyCopyrightAttribute)(assembly.GetCustomAttributes(attributeType, false)[0])).Copyright.ToString();
}
if (attributeType == typeof(System.Reflection.AssemblyDescriptionAttribute)) {
return ((System.Reflection.AssemblyDescriptionAttribute)(assembly.GetCustomAttributes(attributeType, false)[0])).Description.ToString();
}
if (attributeType == typeof(System.Reflection.AssemblyProductAttribute)) {
return ((System.Reflection.AssemblyProductAttribute)(assembly.GetCustomAttributes(attributeType, false)[0])).Product.ToString();
}
if (attributeType == typeof(System.Reflection.AssemblyTitleAttribute)) {
return ((System.Reflection.AssemblyTitleAttribute)(assembly.GetCustomAttributes(attributeType, false)[0])).Title.ToString();
}
if (attributeType == typeof(System.Reflection.AssemblyTrademarkAttribute)) {
return ((System.Reflection.AssemblyTrademarkAttribute)(assembly.GetCustomAttributes(attributeType, false)[0])).Trademark.ToString();
}
if (attributeType == typeof(System.Reflection.AssemblyFileVersionAttribute)) {
Object attributeObject = assembly.GetCustomAttributes(attributeType, false)[0];
AssemblyFileVersionAttribute fileVersionAttribute;
System.String result;
fileVersionAttribute = attributeObject as AssemblyFileVersionAttribute;
if (fileVersionAttribute == null)
{
result = this.GetAssemblyAttribute(assembly, typeof(System.Reflection.AssemblyFileVersionAttribute));
return result;
}
else
{
// The two table strings are removed from the version text, so the file version and the
// AssemblyVersionAttribute branch below come back in the same trimmed form.
result = fileVersionAttribute.Version.ToString().Replace(CryptoHelpers.AlgorithmFactory.GetString(2038), "").Replace(CryptoHelpers.AlgorithmFactory.GetString(2046), "");
return result;
}
}
if (attributeType == typeof(System.Reflection.AssemblyVersionAttribute)) {
// This reads the version from the assembly name rather than from an attribute, so it works even
// when no AssemblyVersionAttribute instance is returned.
return assembly.GetName().Version.ToString().Replace(CryptoHelpers.AlgorithmFactory.GetString(2038), "").Replace(CryptoHelpers.AlgorithmFactory.GetString(2046), "");
}
if (attributeType == typeof(System.Reflection.AssemblyName)) {
return assembly.GetName().Name;
}
}catch {
return "";
}
return "";
}
/// <summary>
/// Only Windows gets visible output: a MessageBox with a zero owner handle, an empty caption and
/// type 0. The Linux, macOS and description-matched branches all return without output, as does any
/// other platform.
/// </summary>
internal static void ShowNativeMessage(string message)
{
if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
LicenseKeyProvider.MessageBox(IntPtr.Zero, message, "", 0);
return;
}
if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) {
return;
} else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) {
return;
}else if (RuntimeInformation.OSDescription.ToLower().Contains(CryptoHelpers.AlgorithmFactory.GetString(2052))) {
return;
}
return;
}
internal static void ShowMessage(string message)
{
}
/// <summary>
/// Computes the executable's path once and caches it in m_TestsSerializer, so later calls return
/// the stored value. Any exception returns "" without setting the cache, so the next call tries
/// again.
/// </summary>
private static string GetAssemblyLocation()
{
try {
if (LicenseKeyProvider.m_TestsSerializer == null) {
Assembly entryAssembly = Assembly.GetEntryAssembly();
// With no managed entry assembly, the Win32 GetModuleFileName call with a zero module handle fills
// the buffer with the current process's executable path. 260 is the classic MAX_PATH capacity.
if (entryAssembly == null) {
try {
System.Text.StringBuilder buffer = new System.Text.StringBuilder(260);
LicenseKeyProvider.GetModuleFileName(IntPtr.Zero, buffer, buffer.Capacity);
LicenseKeyProvider.m_TestsSerializer = Path.GetFullPath(buffer.ToString());
}catch {
string fallbackCodeBase = entryAssembly.EscapedCodeBase;
System.Uri fallbackUri = new System.Uri(fallbackCodeBase);
if (fallbackUri.Scheme == CryptoHelpers.AlgorithmFactory.GetString(2062)) {
LicenseKeyProvider.m_TestsSerializer = LicenseKeyProvider.ConvertUriToPath(fallbackCodeBase);
} else {
LicenseKeyProvider.m_TestsSerializer = fallbackUri.ToString();
}
}
return LicenseKeyProvider.m_TestsSerializer;
}
string codeBase = entryAssembly.EscapedCodeBase;
System.Uri codeBaseUri = new System.Uri(codeBase);
// A code base whose scheme matches the table string is converted to a local path. Any other scheme
// is cached as the URI text itself.
if (codeBaseUri.Scheme == CryptoHelpers.AlgorithmFactory.GetString(2062)) {
LicenseKeyProvider.m_TestsSerializer = LicenseKeyProvider.ConvertUriToPath(codeBase);
} else {
LicenseKeyProvider.m_TestsSerializer = codeBaseUri.ToString();
}
}
return LicenseKeyProvider.m_TestsSerializer;
}catch {
return "";
}
}
internal static string ConvertUriToPath(string uriText)
{
System.Uri uri = new System.Uri(uriText);
return uri.LocalPath + uri.Fragment;
}
internal static string ComputeHardwareId(bool useSerial, bool useNetwork, bool useProcessor, bool useMachine, bool useDisk, bool useBios, bool useCache)
{
// Non-Windows platforms use BuildLicenseKeyUnchecked with the same flags, so the hashing below is
// Windows-only.
if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
return LicenseKeyProvider.BuildLicenseKeyUnchecked(useSerial, useNetwork, useProcessor, useMachine, useDisk, useBios, useCache);
}
// The lock on _PageSerializer serializes this with the Windows branch of ComputeLicenseKey, which
// takes the same lock.
lock (LicenseKeyProvider._PageSerializer) {
string id = "";
// The segment order is disk, serial, network, processor, machine and bios. Each segment holds two
// formatted hash bytes, and the first five end with the GetString(104) separator, giving six
// segments and five separators. When disk is off, the id starts from the fixed GetString(2082)
// text instead of a hash.
if (useDisk) {
var diskHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(LicenseKeyProvider.GetDiskSerial()));
id = diskHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
id += diskHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
} else {
id = CryptoHelpers.AlgorithmFactory.GetString(2082);
}
if (useSerial) {
var serialHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(LicenseKeyProvider.GetPrimarySerialNumber()));
id += serialHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
id += serialHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
} else {
// An unselected source is filled from a hash of the id built so far, so each fill depends on every
// earlier segment. If all flags are false, the result depends only on GetString(2082) and the hash
// routine, not on the machine. Each fill position uses a different byte pair: (6,7), (15,7),
// (2,14), (1,9) and (6,8). Because byte index 15 is read, ComputeHash must return at least 16
// bytes.
var serialFillHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(id));
id += serialFillHash[6].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
id += serialFillHash[7].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
}
if (useNetwork) {
// Selected sources are hashed as UTF-16 (Encoding.Unicode) bytes, and bytes 3 and 11 are taken,
// formatted with the GetString(2074) format string.
var networkHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(LicenseKeyProvider.LoadNetworkId()));
id += networkHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
id += networkHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
} else {
var networkFillHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(id));
id += networkFillHash[15].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
id += networkFillHash[7].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
}
if (useProcessor) {
var processorHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(LicenseKeyProvider.GetProcessorId()));
id += processorHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
id += processorHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
} else {
var processorFillHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(id));
id += processorFillHash[2].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
id += processorFillHash[14].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
}
if (useMachine) {
var macHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(LicenseKeyProvider.GetMacAddress()));
id += macHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
id += macHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
} else {
var macFillHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(id));
id += macFillHash[1].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
id += macFillHash[9].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
}
if (useBios) {
var biosHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(LicenseKeyProvider.GetBiosSerial()));
id += biosHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
// The bios segment is last, so it gets no trailing separator.
id += biosHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
} else {
var biosFillHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(id));
id += biosFillHash[6].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
id += biosFillHash[8].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
}
return id;
}
}
/// <summary>
/// Once m_DecoratorSerializer is set by the non-Windows path, every later call returns the cached
/// m_PublisherSerializer immediately, whatever flags are passed.
/// </summary>
internal static string ComputeLicenseKey(bool useSerial, bool useNetwork, bool useProcessor, bool useMachine, bool useDisk, bool useBios, bool useCache)
{
if (LicenseKeyProvider.m_DecoratorSerializer) {
return LicenseKeyProvider.m_PublisherSerializer;
}
string source = "";
if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) {
source = LicenseKeyProvider.MacOsLicenseReader.GetSerialNumber();
} else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) {
string path = CryptoHelpers.AlgorithmFactory.GetString(2096);
if (File.Exists(path)) {
source = File.ReadAllText(path);
}
if (source.Length == 0) {
path = CryptoHelpers.AlgorithmFactory.GetString(2148);
if (File.Exists(path)) {
source = File.ReadAllText(path);
}
}
if (source.Length == 0) {
source = CryptoHelpers.AlgorithmFactory.GetString(2182);
}
}else if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
string path = CryptoHelpers.AlgorithmFactory.GetString(2204);
if (File.Exists(path)) {
source = File.ReadAllText(path);
}
if (source.Length == 0) {
source = CryptoHelpers.AlgorithmFactory.GetString(2182);
}
}
if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
// The first segment hashes the bare source and takes bytes 3 and 11. Each of the next five hashes
// source plus a different suffix (2230, 2236, 2242, 2248, 2254) and takes bytes 6 and 8. That
// gives six segments, with a separator after all but the last.
var sourceHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(source));
string key1 = sourceHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + sourceHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
var hash1 = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(source + CryptoHelpers.AlgorithmFactory.GetString(2230)));
string key2 = key1 + hash1[6].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + hash1[8].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
var hash2 = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(source + CryptoHelpers.AlgorithmFactory.GetString(2236)));
string key3 = key2 + hash2[6].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + hash2[8].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
var hash3 = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(source + CryptoHelpers.AlgorithmFactory.GetString(2242)));
string key4 = key3 + hash3[6].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + hash3[8].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
var hash4 = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(source + CryptoHelpers.AlgorithmFactory.GetString(2248)));
string key5 = key4 + hash4[6].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + hash4[8].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
var hash5 = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(source + CryptoHelpers.AlgorithmFactory.GetString(2254)));
LicenseKeyProvider.m_PublisherSerializer = key5 + hash5[6].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + hash5[8].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
// Each salted input is stored in one or more static fields, with a flag set alongside it. Several
// fields share m_ParamsSerializer or m_RecordSerializer instead of recomputing the concatenation.
LicenseKeyProvider.m_AdvisorSerializer = true;
LicenseKeyProvider._ParamSerializer = source + CryptoHelpers.AlgorithmFactory.GetString(2230);
LicenseKeyProvider.schemaSerializer = true;
LicenseKeyProvider.m_PolicySerializer = source + CryptoHelpers.AlgorithmFactory.GetString(2254);
LicenseKeyProvider.m_MockSerializer = true;
LicenseKeyProvider.m_ParamsSerializer = source + CryptoHelpers.AlgorithmFactory.GetString(2236);
LicenseKeyProvider.m_ResolverSerializer = true;
LicenseKeyProvider.structSerializer = LicenseKeyProvider.m_ParamsSerializer;
LicenseKeyProvider._RepositorySerializer = true;
LicenseKeyProvider.proxySerializer = LicenseKeyProvider.m_ParamsSerializer;
LicenseKeyProvider.ruleSerializer = true;
LicenseKeyProvider._QueueSerializer = LicenseKeyProvider.m_ParamsSerializer;
LicenseKeyProvider.registrySerializer = true;
LicenseKeyProvider.m_RecordSerializer = source + CryptoHelpers.AlgorithmFactory.GetString(2242);
LicenseKeyProvider.taskSerializer = true;
LicenseKeyProvider.m_InfoSerializer = LicenseKeyProvider.m_RecordSerializer;
LicenseKeyProvider.managerSerializer = true;
LicenseKeyProvider.m_ParameterSerializer = source + CryptoHelpers.AlgorithmFactory.GetString(2248);
// m_DecoratorSerializer is assigned last, so within this thread the cached return above is only
// taken after every field in this block has been written.
LicenseKeyProvider.m_DecoratorSerializer = true;
return LicenseKeyProvider.m_PublisherSerializer;
}
// Unlike the non-Windows path, this result is not cached in m_PublisherSerializer, so each Windows
// call recomputes it unless the useCache shortcut applies.
lock (LicenseKeyProvider._PageSerializer) {
// With useCache set and at least 29 characters already held in m_ListSerializer, the key is
// derived from that stored text by DeriveKeyFromSource instead of querying hardware.
if (useCache && LicenseKeyProvider.m_ListSerializer != null && LicenseKeyProvider.m_ListSerializer.Length >= 29) {
return LicenseKeyProvider.DeriveKeyFromSource(LicenseKeyProvider.m_ListSerializer, useSerial, useNetwork, useProcessor, useMachine, useDisk, useBios);
}
string key = "";
// Same layout and fill rules as ComputeHardwareId, but the values are read through the Load*
// methods. The machine segment hashes ResolveHostName instead of a MAC address, and the network
// segment hashes LoadAdapterMac, so the two methods can give different keys for the same flags.
if (useDisk) {
var diskHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(LicenseKeyProvider.LoadDiskSerial()));
key = diskHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
key += diskHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
} else {
key = CryptoHelpers.AlgorithmFactory.GetString(2082);
}
if (useSerial) {
var serialHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(LicenseKeyProvider.LoadPrimarySerialNumber()));
key += serialHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
key += serialHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
} else {
var serialFillHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(key));
key += serialFillHash[6].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
key += serialFillHash[7].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
}
if (useNetwork) {
var networkHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(LicenseKeyProvider.LoadAdapterMac()));
key += networkHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
key += networkHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
} else {
var networkFillHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(key));
key += networkFillHash[15].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
key += networkFillHash[7].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
}
if (useProcessor) {
var processorHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(LicenseKeyProvider.LoadProcessorIds()));
key += processorHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
key += processorHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
} else {
var processorFillHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(key));
key += processorFillHash[2].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
key += processorFillHash[14].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
}
if (useMachine) {
var hostHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(LicenseKeyProvider.ResolveHostName()));
key += hostHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
key += hostHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
} else {
var hostFillHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(key));
key += hostFillHash[1].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
key += hostFillHash[9].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074)) + CryptoHelpers.AlgorithmFactory.GetString(104);
}
if (useBios) {
var biosHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(LicenseKeyProvider.LoadBiosSerial()));
key += biosHash[3].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
key += biosHash[11].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
} else {
var biosFillHash = CryptoHelpers.AlgorithmFactory.ComputeHash(Encoding.Unicode.GetBytes(key));
key += biosFillHash[6].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
key += biosFillHash[8].ToString(CryptoHelpers.AlgorithmFactory.GetString(2074));
}
return key;
}
}
/// <summary>
/// Returns one fixed table string and takes no input.
/// </summary>
internal static string GetConstantValue()
{
return CryptoHelpers.AlgorithmFactory.GetString(576);
}
/// <summary>
/// GetHardwareKey compares this value against another table string.
/// </summary>
internal static string GetRuntimeMode()
{
return CryptoHelpers.AlgorithmFactory.GetString(2260);
}
/// <summary>
/// Both branches pass true for the final argument. Because the mode comparison involves only fixed
/// table strings, every call takes the same branch, either BuildLicenseKey or
/// BuildLicenseKeyUnchecked.
/// </summary>
internal static string GetHardwareKey(bool useSerial, bool useNetwork, bool useProcessor, bool useMachine, bool useDisk, bool useBios)
{
if (LicenseKeyProvider.GetRuntimeMode() == CryptoHelpers.AlgorithmFactory.GetString(2268)) {
return LicenseKeyProvider.BuildLicenseKey(useSerial, useNetwork, useProcessor, useMachine, useDisk, useBios, true);
}
return LicenseKeyProvider.BuildLicenseKeyUnchecked(useSerial, useNetwork, useProcessor, useMachine, useDisk, useBios, true);
}
}
}
