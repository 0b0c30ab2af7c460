/*
 * Finds, validates and activates licenses for this provider. VerifyOfflineLicense and
 * TryActivateOnline each send the server a request holding a random 8-byte nonce and a machine
 * fingerprint. They decode the reply, require it to echo the nonce, and then start a timer-driven
 * checker or session whose interval comes from the reply. EnsureInitialized runs once under a
 * lock: it gathers a stored license record from registry views, files and a store, keeping the one
 * with the highest orderPrototype, and recomputes and saves machine keys when the stored ones
 * cannot be used. MatchesMachineSignature compares a 29-character key against local fingerprints
 * segment by segment, allowing a set number of mismatches.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Net;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using IntelliLock.Licensing;
using System.Threading.Tasks;
namespace Licensing
{
    partial class LicenseGuardProvider : LicenseProvider
    {
/// <summary>
/// Decrypts the reply with key a and IV b; e is appended to the request, l supplies the endpoints
/// and request protection, and u verifies the payload and receives reports. x receives the status,
/// and y set to true suppresses every Report call. Returns true only when a decrypted reply echoes
/// this call's nonce.
/// </summary>
internal static bool VerifyOfflineLicense(byte[] a, byte[] b, byte[] e, LicenseGuardProvider.ActivationOptions l, 
LicenseGuardProvider.ActivationOptions u, ref LicenseStatus x, bool y)
{
bool ad = false;
try
{
// The nonce is sent in the request and must come back in the reply; the same 8 bytes, read as a
// ulong, are handed to the new LicenseChecker.
byte[] ae = new byte[8];
RandomNumberGenerator.Fill(ae);
ulong af = BitConverter.ToUInt64(ae, 0);
byte[] ag = Encoding.Unicode.GetBytes(BuildFingerprint(true, true, true, true, true, 
true, true));
// A non-empty template replaces the computed fingerprint unless it equals lookup string 576.
string ah = GetKeyTemplate();
if (ah != null && ah.Length > 0 && ah != 
StringSupport.StringLookup.GetString(576))
{
ag = Encoding.Unicode.GetBytes(ah);
}
byte[] bb = BitConverter.GetBytes(e.Length);
byte[] ai = new byte[14 + ag.Length + e.Length];
ai[0] = 0x00;
Array.Copy(ae, 0, ai
, 1, 8);
ai[9] = Convert.ToByte(ag.Length);
Array.Copy(bb, 0, ai, 10, 4);
Array.Copy(ag, 0, ai, 14, 
ag.Length);
Array.Copy(e, 0, ai, 14 + ag.Length, e.Length);
ai = ProtectRequest(ai, l);
byte[] aj = null;
string ak = l._ComparatorPrototype;
// When the endpoint string contains lookup string 630 past position 0, it is split on ';' and each
// endpoint is tried in order. Any successful send sets ad, but the loop stops only at the first
// non-empty reply, and ak remembers that endpoint for the checker.
if (l._ComparatorPrototype.IndexOf(StringSupport.StringLookup.GetString(630
)) > 0)
{
foreach (string bi in l._ComparatorPrototype.Split(';'))
{
string ao = bi.Trim();
ReportUploader bj = new ReportUploader(ao);
byte[] ap;
if (bj.TrySend(ai, out ap))
{
ad = true;
aj = ap;
if (aj != null && aj.Length > 0)
{
ak = ao;
break;
}
}
}
}
else
{
ReportUploader bk = new ReportUploader(l._ComparatorPrototype);
ad = bk.TrySend(ai, out aj);
}
if (!ad)
{
x = LicenseStatus.Unknown_Error;
if (!y)
{
ReportConnectionFailure(u);
}
return false;
}
// A one-byte reply is a status code: 1 means deactivated and 2 means invalid.
if (aj != null && aj.Length == 1 && aj[0] == 1)
{
x = LicenseStatus.License_Deactivated;
if (!y)
{
ReportDeactivated(u);
}
return false;
}
if (aj != null && aj.Length == 1 && aj[0] == 2)
{
x = LicenseStatus.Invalid_License;
if (!y)
{
ReportInvalidLicense(u);
}
return false;
}
if (aj == null || aj.Length == 0)
{
x = LicenseStatus.Invalid_License;
if (!y)
{
ReportInvalidLicense(u);
}
return false;
}
// The reply is decrypted in CBC mode with a and b; a padding or key error throws and is handled by
// the catch as an invalid license, because ad is already true.
byte[] al = new byte[0];
SymmetricAlgorithm bc = 
StringSupport.StringLookup.CreateAlgorithm();
bc.Mode = CipherMode.CBC;
using (ICryptoTransform ar = bc.CreateDecryptor(a, b))
{
using (MemoryStream @as = new MemoryStream())
{
CryptoStream bd = new CryptoStream(@as, ar, CryptoStreamMode.Write);
bd.Write(aj, 0, aj.Length);
bd.FlushFinalBlock();
al = @as.ToArray();
@as.Close();
bd.Close();
// The plaintext is an Int32 length N, then N bytes, then a body that takes the rest: total length
// minus 4 minus N.
if (u.VerifyPayload(al))
{
MemoryStream at = new MemoryStream(al);
BinaryReader be = new BinaryReader(at);
at.Position = 0;
byte[] au = be.ReadBytes(be.ReadInt32());
byte[] av = be.ReadBytes((int)(at.Length - 4 - au.Length));
be.Close();
// Body layout: byte 0 is 0, bytes 1-8 echo the nonce, bytes 9-24 hold a Guid, and two Int32 values
// sit at 25 and 29. The second Int32 is the check interval in seconds. A non-zero first byte is
// treated as deactivation.
if (av.Length > 0 && av[0] == 0x00)
{
if (BytesEqual(ae, av, 0, 1, 8))
{
byte[] aw = new byte[16];
Array.Copy(av, 9, aw, 0, 16);
Guid ax = new Guid(aw);
int ay = BitConverter.ToInt32(av, 25);
int az = BitConverter.ToInt32(av, 29);
// The old checker is stopped before it is replaced so that its timer does not keep firing beside
// the new one.
if (LicenseChecker._ItemBridge != null)
{
LicenseChecker._ItemBridge.StopChecks();
}
LicenseChecker._ItemBridge = new LicenseChecker(af, ag, ax, ay, ak, az, u);
// The interval is used in milliseconds for both the first due time and the period, so 300 becomes
// 300000.
LicenseChecker._ItemBridge.m_AccountBridge = new Timer(LicenseChecker._ItemBridge.OnCheckTick, null, az * 1000, az * 1000);
return true;
}
x = LicenseStatus.Invalid_License;
if (!y)
{
ReportInvalidLicense(u);
}
return false;
}
else
{
x = LicenseStatus.License_Deactivated;
if (!y)
{
ReportDeactivated(u);
}
return false;
}
}
else
{
x = LicenseStatus.Invalid_License;
if (!y)
{
ReportInvalidLicense(u);
}
return false;
}
}
}
}
catch (Exception)
{
// An exception after a successful send counts as an invalid license; one before it counts as a
// connection failure.
x = (ad == true ? LicenseStatus.Invalid_License : LicenseStatus.Unknown_Error);
if (!y)
{
if (ad)
{
ReportInvalidLicense(u);
}
else
{
ReportConnectionFailure(u);
}
}
return false;
}
}

/// <summary>
/// Runs at process exit; exceptions are swallowed so that shutting down sessions cannot disturb the
/// exit.
/// </summary>
private static void OnProcessExit(object a, EventArgs b)
{
try
{
LicenseSession.ShutDownAll(true);
}
catch
{
}
}

/// <summary>
/// Activates through a ChannelClient whose host and port are parsed from e.modelPrototype; on
/// success ad receives the new session's id. x suppresses the Report calls, and y stops all
/// existing sessions before registering the new one.
/// </summary>
internal static bool TryActivateOnline(byte[] a, byte[] b, LicenseGuardProvider.ActivationOptions e, 
LicenseGuardProvider.ActivationOptions l, ref LicenseStatus u, bool x, bool y, out string ad, 
System.Net.NetworkCredential ae)
{
ad = "";
try
{
// The repositoryCallback flag makes sure the exit handler is attached only once per process.
if (!repositoryCallback)
{
repositoryCallback = true;
AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
}
byte[] af = new byte[8];
RandomNumberGenerator.Fill(af);
ulong ag = BitConverter.ToUInt64(af, 0);
byte[] ah = Encoding.Unicode.GetBytes(BuildFingerprint(true, true, true, true, 
true, true, true));
string ai = GetKeyTemplate();
if (ai != null && ai.Length > 0 && ai != 
StringSupport.StringLookup.GetString(576))
{
ah = Encoding.Unicode.GetBytes(ai);
}
byte[] aj = Encoding.Unicode.GetBytes(Environment.MachineName);
// Request layout: byte 0 is 0, bytes 1-8 are the nonce, byte 9 is the fingerprint length, then the
// fingerprint, a machine-name length byte and the UTF-16 machine name. A 58-byte fingerprint and
// the name "PC1" (6 bytes) give 11+58+6 = 75 bytes.
byte[] ak = new byte[11 + ah.Length + aj.Length];
ak[0] = 0x00;
Array.Copy(af, 0, ak, 1, 
8);
ak[9] = Convert.ToByte(ah.Length);
Array.Copy(ah, 0, ak, 10, ah.Length);
ak[10 + ah.Length] = Convert.ToByte(aj.Length);
Array.Copy(aj, 0, ak, 11 + ah.Length, 
aj.Length);
ChannelClient al = new ChannelClient(EndpointConnection.ParseHostName(e.modelPrototype), EndpointConnection.ParsePort(e.modelPrototype));
al.Connect();
// The request goes out with code 13; a reply whose first byte is 0x01 means the license is
// deactivated.
byte[] am = al.SendRequest(ak, 13);
if (am != null && am.Length != 0 && am[0] == 0x01)
{
u = LicenseStatus.License_Deactivated;
if (!x)
{
ReportDeactivated(l);
}
return false;
}
if (am == null || am.Length == 0)
{
u = LicenseStatus.Unknown_Error;
if (!x)
{
ReportConnectionFailure(l);
}
return false;
}
byte[] an = am;
// A reply accepted by TryDecodeLicense has the same length-prefixed layout and body offsets as the
// offline reply.
if (ActivationOptions.TryDecodeLicense(an))
{
MemoryStream ap = new MemoryStream(an);
BinaryReader ay = new BinaryReader(ap);
ap.Position = 0;
byte[] aq = ay.ReadBytes(ay.ReadInt32());
byte[] ar = ay.ReadBytes((int)(ap.Length - 4 - aq.Length));
ay.Close();
if (ar.Length > 0 && ar[0] == 0x00)
{
// Here a nonce mismatch is reported as a connection failure, whereas the offline path reports it
// as an invalid license.
if (BytesEqual(af, ar, 0, 1, 8))
{
byte[] @as = new byte[16];
Array.Copy(ar, 9, @as, 0, 16);
Guid at = new Guid(@as);
int au = BitConverter.ToInt32(ar, 25);
int av = BitConverter.ToInt32(ar, 29);
if (y)
{
LicenseSession.StopAll();
}
// The session keeps the connected ChannelClient and is registered under its id before its timer
// starts; the timer's interval is av seconds.
LicenseSession aw = new LicenseSession(ag, ah, at, au, e.modelPrototype, av, 
l, al);
aw._RulesBridge = e.modelPrototype;
aw.m_StrategyBridge = ae;
LicenseSession.Register(aw.m_PredicateBridge, aw);
aw._BaseBridge = new Timer(aw.Notify, null, av * 1000, av * 1000);
ad = aw.m_PredicateBridge;
return true;
}
else
{
u = LicenseStatus.Unknown_Error;
if (!x)
{
ReportConnectionFailure(l);
}
return false;
}
}
else
{
u = LicenseStatus.License_Deactivated;
if (!x)
{
ReportDeactivated(l);
}
return false;
}
}
else
{
u = LicenseStatus.Unknown_Error;
if (!x)
{
ReportConnectionFailure(l);
}
return false;
}
}
catch (Exception)
{
u = LicenseStatus.Unknown_Error;
if (!x)
{
ReportConnectionFailure(l);
}
return false;
}
}

/// <summary>
/// Background-worker entry that forces initialization.
/// </summary>
private static void OnBackgroundWork(object a, DoWorkEventArgs b)
{
EnsureInitialized(true);
}

/// <summary>
/// Double-checked initialization guarded by m_RegistryCallback, so the body runs only on the first
/// call. Passing a as true skips reusing stored keys and skips starting the monitor timer.
/// </summary>
internal static void EnsureInitialized(bool a)
{
if (!m_RegistryCallback || a)
{
lock (m_SingletonCallback)
{
if (m_RegistryCallback)
{
return;
}
m_RegistryCallback = true;
string l = StringSupport.StringLookup.GetString(636);
string u = "";
bool x = false;
LicenseRecord y = null;
try
{
// Sources are read in order: registry, then the files and drives, then the store. Each one
// replaces y only when its order is higher. An empty product id returns before any keys are
// computed.
GetProductIdentifier(l, out u);
ScanRegistryViews(ref y, null, u);
LoadRecordFromLocations(ref y, typeof(LicenseGuardProvider), u);
LoadRecordFromStore(ref y, null, u);
if (!a && y != null && y._FilterPrototype != null && y._FilterPrototype.Length > 0)
{
// Stored keys are split into three or four parts. Fewer than three parts throws inside the try,
// leaving x false so the keys are recomputed.
string[] ad = y._FilterPrototype.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
_ExporterCallback = ad[0].Trim();
iteratorCallback = ad[1].Trim();
m_UtilsCallback = ad[2].Trim();
if (ad.Length > 3)
{
m_ProducerCallback = ad[3].Trim();
}
tagCallback = Encoding.Unicode.GetString(Convert.FromBase64String(y.m_WatcherPrototype));
x = true;
}
}
catch { }
if (string.IsNullOrEmpty(u))
{
return;
}
// When the environment marker equals adapterCallback, the stored keys are discarded and
// recomputed.
if (GetEnvironmentMarker() == adapterCallback)
{
x = false;
}
if (!x)
{
_ExporterCallback = ComputeMachineKey(true, true, true, true, true, true, false);
iteratorCallback = BuildDerivedKey(true, true, true, true, true, true, false);
m_UtilsCallback = BuildFingerprint(true, true, true, true, true, true, false);
m_ProducerCallback = BuildLegacyFingerprint(true, true, true, true, true, true, false);
// The tag takes the first non-empty value among the three candidates; if all are empty, it keeps
// its current value.
if (m_ValCallback != null && m_ValCallback.Length > 0)
{
tagCallback = m_ValCallback;
}
else if (refCallback != null && refCallback.Length > 0)
{
tagCallback = refCallback;
}
else if (statusCallback != null && statusCallback.Length > 0)
{
tagCallback = statusCallback;
}
if (y == null)
{
y = new LicenseRecord();
}
// The recomputed keys and tag are written back to the record and saved, so later runs can reuse
// them.
y._FilterPrototype = _ExporterCallback + StringSupport.StringLookup.GetString(706) + iteratorCallback + StringSupport.StringLookup.GetString(706) + m_UtilsCallback + StringSupport.StringLookup.GetString(706) + m_ProducerCallback;
y.m_WatcherPrototype = Convert.ToBase64String(Encoding.Unicode.GetBytes(tagCallback));
SaveRecordToLocations(ref y, typeof(LicenseGuardProvider), u);
}
// The 500 ms monitor timer and the event handler are installed at most once, and only when stored
// keys were reused on an unforced call.
lock (m_ReponseCallback)
{
if (!a && x && !_ObserverCallback)
{
_ObserverCallback = true;
LicenseCheckMonitor.m_StubBridge = new Timer(LicenseCheckMonitor.OnTimerTick, null, 500, 500);
EvaluationMonitor.LicenseCheckFinishedHID += OnLicenseCheckFinished;
}
return;
}
}
}
}

/// <summary>
/// Unsubscribes itself on the first finished check; m_ThreadCallback blocks repeat attempts.
/// </summary>
private static void OnLicenseCheckFinished()
{
if (!m_ThreadCallback)
{
m_ThreadCallback = true;
try
{
EvaluationMonitor.LicenseCheckFinishedHID -= OnLicenseCheckFinished;
}
catch
{
}
}
}
/// <summary>
/// a is the number of mismatched segments allowed, and b gives the expected key (_TestPrototype)
/// and which segments count. Each ref flag is set when its segment matches: y for offset 0, e for
/// 5, l for 10, u for 15, x for 20 and ad for 25.
/// </summary>
internal static bool MatchesMachineSignature(int a, LicenseGuardProvider.ActivationOptions b, ref bool e, ref bool l, ref bool u
, ref bool x, ref bool y, ref bool ad)
{
e = false;
l = false;
u = false;
x = false;
y = false;
ad = false;
string ae = BuildFingerprint(b.itemPrototype, b._AccountPrototype, b.m_InvocationPrototype, b._GetterPrototype, b.m_RefPrototype, b.mapPrototype, 
true);
string af = BuildLegacyFingerprint(b.itemPrototype, b._AccountPrototype, b.m_InvocationPrototype, b._GetterPrototype, b.m_RefPrototype, b.mapPrototype, 
true);
// Outside Windows only an exact match of the whole fingerprint passes, and then all six flags are
// set.
if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
{
if (b._TestPrototype == ae)
{
e = true;
l = true;
u = true;
x = true;
y = true;
ad = true;
return true;
}
return false;
}
// A 29-character key is six 4-character segments at offsets 0, 5, 10, 15, 20 and 25, with one
// separator character between them.
if (ae.Length == 29)
{
int ag = 0;
// A segment counts as a mismatch only when it is enabled and differs from both the current and the
// legacy fingerprint; the match flags are set whether or not the segment is enabled.
if (b.m_RefPrototype && b._TestPrototype.Substring(0, 4) != ae.Substring(0, 4) && 
b._TestPrototype.Substring(0, 4) != af.Substring(0, 4))
{
ag = ag + 1;
}
if (b._TestPrototype.Substring(0, 4) == ae.Substring(0, 4) || b._TestPrototype.Substring(0, 4) == 
af.Substring(0, 4))
{
y = true;
}
if (b.itemPrototype && b._TestPrototype.Substring(5, 4) != ae.Substring(5, 4) && 
b._TestPrototype.Substring(5, 4) != af.Substring(5, 4))
{
ag = ag + 1;
}
if (b._TestPrototype.Substring(5, 4) == ae.Substring(5, 4) || b._TestPrototype.Substring(5, 
4) == af.Substring(5, 4))
{
e = true;
}
// A segment value accepted by IsToleratedSecondSegment neither adds a mismatch nor leaves l false.
if (b._AccountPrototype && b._TestPrototype.Substring(10, 4) != ae.Substring(10, 4) 
&& b._TestPrototype.Substring(10, 4) != af.Substring(10, 4) && !IsToleratedSecondSegment(b._TestPrototype.Substring(10, 4
)))
{
ag = ag + 1;
}
if (b._TestPrototype.Substring(10, 4) == ae.Substring(10, 4) || b._TestPrototype.Substring(10, 
4) == af.Substring(10, 4))
{
l = true;
}
else if (IsToleratedSecondSegment(b._TestPrototype.Substring(10, 4)))
{
l = true;
}
if (b.m_InvocationPrototype && b._TestPrototype.Substring(15, 4) != ae.Substring(15, 
4) && b._TestPrototype.Substring(15, 4) != af.Substring(15, 4))
{
ag = ag + 1;
}
if (b._TestPrototype.Substring(15, 4) == ae.Substring(15, 4) || b._TestPrototype.Substring(
15, 4) == af.Substring(15, 4))
{
u = true;
}
if (b._GetterPrototype && b._TestPrototype.Substring(20, 4) != ae.Substring(20, 4) 
&& b._TestPrototype.Substring(20, 4) != af.Substring(20, 4) && !IsToleratedFifthSegment(b._TestPrototype.Substring(20, 
4)))
{
ag = ag + 1;
}
if (b._TestPrototype.Substring(20, 4) == ae.Substring(20, 4) || b._TestPrototype.Substring(
20, 4) == af.Substring(20, 4))
{
x = true;
}
else if (IsToleratedFifthSegment(b._TestPrototype.Substring(20, 4)))
{
x = true;
}
if (b.mapPrototype && b._TestPrototype.Substring(25, 4) != ae.Substring(25, 4) && 
b._TestPrototype.Substring(25, 4) != af.Substring(25, 4))
{
ag = ag + 1;
}
if (b._TestPrototype.Substring(25, 4) == ae.Substring(25, 4) || b._TestPrototype.Substring(
25, 4) == af.Substring(25, 4))
{
ad = true;
}
// When the mismatches exceed _MethodPrototype, they are recounted against the derived key, then
// the machine key, and finally an exact template match resets them to zero. These retries do not
// change the flags.
if (b._MethodPrototype - ag < 0)
{
ae = BuildDerivedKey(b.itemPrototype, b._AccountPrototype, b.m_InvocationPrototype, 
b._GetterPrototype, b.m_RefPrototype, b.mapPrototype, true);
if (ae.Length == 29)
{
ag = 0;
if (b.m_RefPrototype && b._TestPrototype.Substring(0, 4) != ae.Substring(0, 
4))
{
ag = ag + 1;
}
if (b.itemPrototype && b._TestPrototype.Substring(5, 4) != ae.Substring(5, 4))
{
ag = ag + 1;
}
if (b._AccountPrototype && b._TestPrototype.Substring(10, 4) != ae.Substring(10, 
4))
{
ag = ag + 1;
}
if (b.m_InvocationPrototype && b._TestPrototype.Substring(15, 4) != ae.Substring(
15, 4))
{
ag = ag + 1;
}
if (b._GetterPrototype && b._TestPrototype.Substring(20, 4) != ae.Substring(20, 
4))
{
ag = ag + 1;
}
if (b.mapPrototype && b._TestPrototype.Substring(25, 4) != ae.Substring(25, 4))
{
ag = ag + 1;
}
}
if (b._MethodPrototype - ag < 0)
{
ae = ComputeMachineKey(b.itemPrototype, b._AccountPrototype, b.m_InvocationPrototype, 
b._GetterPrototype, b.m_RefPrototype, b.mapPrototype, true);
if (ae.Length == 29)
{
ag = 0;
if (b.m_RefPrototype && b._TestPrototype.Substring(0, 4) != ae.Substring(0, 
4))
{
ag = ag + 1;
}
if (b.itemPrototype && b._TestPrototype.Substring(5, 4) != ae.Substring(5, 4))
{
ag = ag + 1;
}
if (b._AccountPrototype && b._TestPrototype.Substring(10, 4) != ae.Substring(10, 
4))
{
ag = ag + 1;
}
if (b.m_InvocationPrototype && b._TestPrototype.Substring(15, 4) != ae.Substring(
15, 4))
{
ag = ag + 1;
}
if (b._GetterPrototype && b._TestPrototype.Substring(20, 4) != ae.Substring(20, 
4))
{
ag = ag + 1;
}
if (b.mapPrototype && b._TestPrototype.Substring(25, 4) != ae.Substring(25, 4))
{
ag = ag + 1;
}
}
if (b._MethodPrototype - ag < 0)
{
ae = GetKeyTemplate();
if (b._TestPrototype == ae && ae != 
StringSupport.StringLookup.GetString(576))
{
ag = 0;
}
}
}
}
// The final test uses a, not _MethodPrototype: with a = 1 and two mismatches, 1 - 2 < 0, so the
// result is false.
if (a - ag < 0)
{
return false;
}
}
else
{
// On Windows, a fingerprint that is not 29 characters never matches.
return false;
}
return true;
}

/// <summary>
/// Scans l before e; because a later record replaces an earlier one only when its order is strictly
/// higher, the earlier one wins a tie.
/// </summary>
internal static void LoadRecordFromRegistry(ref LicenseRecord a, string b, string e, string l)
{
if (l != null)
{
ScanRegistryViews(ref a, b, l);
}
ScanRegistryViews(ref a, b, e);
}

internal static void ScanRegistryViews(ref LicenseRecord a, string b, string e)
{
if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
{
return;
}

// Scans both registry views on a 64-bit OS and one otherwise, each across four roots; any failure
// just moves on to the next root.
int l = Environment.Is64BitOperatingSystem ? 2 : 1;
for (int u = 0; u < l; u++)
{
for (int x = 0; x < 4; x++)
{
try
{
string y = e + StringSupport.StringLookup.GetString(706);
using (RegistryKeyHandle ad = OpenRegistryRoot(x, GetRegistryView(u)))
{
// When b is null, the default root path is tried first and then the second root path.
string ae = (b ?? RegistryRoots._ExceptionPrototype) + y;
RegistryKeyHandle af;
if (b == null)
{
af = ad.OpenSubKey(ae, false);
if (af == null)
{
ae = RegistryRoots._ContextPrototype + y;
af = ad.OpenSubKey(ae, false);
}
}
else
{
af = ad.OpenSubKey(ae, false);
}
using (af)
{
if (af != null)
{
LicenseRecord ah = new LicenseRecord();
ah.LoadFrom(af.GetStringValue(StringSupport.StringLookup.GetString(712)), advisorCallback, _SetterCallback);
if (a == null || ah.orderPrototype > a.orderPrototype)
{
a = ah;
}
}
}
}
}
catch { }
}
}
}

/// <summary>
/// Checks the folder of b's assembly first, then the My Documents folder and each candidate drive.
/// </summary>
internal static void LoadRecordFromLocations(ref LicenseRecord a, Type b, string e)
{
string l = e;
try
{
if (StringSupport.StringLookup.GetLocation(b.Assembly).ToString().Length
 > 0 && File.Exists(StringSupport.StringLookup.GetLocation(b.Assembly).ToString
()))
{
LicenseRecord u = new LicenseRecord();
string x = ReadRecordFile(Path.GetDirectoryName(
StringSupport.StringLookup.GetLocation(b.Assembly).ToString()), l);
if (x != null && x.Length > 0)
{
u.LoadFrom(x, advisorCallback, _SetterCallback);
// The first record found is kept; later ones replace it only when their order is strictly higher.
if (a == null)
{
a = u;
}
if (u.orderPrototype > a.orderPrototype)
{
a = u;
}
}
}
}
catch { }
try
{
// The letter to start from comes from the first UTF-8 byte of e. For 'P' (80), 80 is above 26, so
// 80 & 0x0F = 0, and adding 64 gives 64; ScanDriveForRecord then starts at 'A'. An empty e throws
// and skips the drive scan.
int y = Encoding.UTF8.GetBytes(l)[0];
y &= 0xFF;
if (y > 26)
{
y &= 0x0F;
}
y += 64;
ScanDriveForRecord(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), l, y, 
ref a);
foreach (DriveInfo ae in GetCandidateDrives())
{
try
{
ScanDriveForRecord(ae.Name, l, y, ref a);
}
catch { }
}
}
catch { }
}
/// <summary>
/// The drive list is built on the first call and then returned from the cache.
/// </summary>
internal static List<DriveInfo> GetCandidateDrives()
{
if (initializerCallback)
{
return indexerCallback;
}
initializerCallback = true;
foreach (DriveInfo e in DriveInfo.GetDrives())
{
try
{
if (IsDriveResponsive(e))
{
indexerCallback.Add(e);
}
}
catch { }
}
return indexerCallback;
}
internal static bool IsCandidateDrive(object a)
{
DriveInfo b = (DriveInfo)a;
if (b.IsReady && b.DriveFormat == StringSupport.StringLookup.GetString(
718))
{
if (b.DriveType.ToString().ToUpper() == 
StringSupport.StringLookup.GetString(730))
{
return true;
}
}
return false;
}
internal static bool IsDriveResponsive(DriveInfo a)
{
// Waits at most 100 ms; a drive that has not answered by then is left out.
Task<bool> b = Task<bool>.Factory.StartNew(IsCandidateDrive, a);
b.Wait(100);
return b.IsCompleted && b.Result;
}
private static void ScanDriveForRecord(string a, string b, int e, ref LicenseRecord l)
{
try
{
byte u = (byte)e;
// Tries up to 26 letters, wrapping from 'Z' (90) back to 'A' (65). The first letter with a
// matching directory ends the scan, whether or not a record loads from it.
for (int x = 0; x < 26; x++)
{
u += 1;
if (u > 90)
{
u = 65;
}
string[] y = Directory.GetDirectories(a, Encoding.ASCII.GetString(new byte[] { u
}) + StringSupport.StringLookup.GetString(744));
if (y != null && y.Length != 0)
{
try
{
LicenseRecord ad = new LicenseRecord();
string ae = ReadRecordFile(y[0], b);
if (ae != null && ae.Length > 0)
{
ad.LoadFrom(ae, advisorCallback, _SetterCallback);
if (l == null)
{
l = ad;
}
// Here a tie in order replaces the current record, unlike in the registry and assembly-folder
// checks.
if (ad.orderPrototype >= l.orderPrototype)
{
l = ad;
}
}
break;
}
catch { break; }
}
}
}
catch { }
}
/// <summary>
/// Reads the store for e first and then, if given, for l.
/// </summary>
internal static void LoadRecordFromKeys(ref LicenseRecord a, string b, string e, string l)
{
LoadRecordFromStore(ref a, b, e);
if (!string.IsNullOrEmpty(l))
{
LoadRecordFromStore(ref a, b, l);
}
}
    }
}
