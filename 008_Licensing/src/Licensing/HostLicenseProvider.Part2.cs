/*
 * Supplies a xorshift128 pseudo-random generator, remote license activation, hardware-key matching
 * and one-time startup setup for the license provider. The generator methods share four uint state
 * words (advisorHelper, configHelper, _IssuerHelper, m_IndexerHelper), so every draw shifts the
 * values later calls return. Both activation methods send a request carrying a fresh 8-byte nonce
 * and the machine key. They accept only a verified reply whose payload echoes that nonce, and then
 * start a timed watcher or monitor. Failures set status 10 or 11 and, unless silent, go through
 * the deactivated or expired handler. Initialize caches three machine keys in config and starts a
 * polling timer once.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using IntelliLock.Licensing;
namespace Licensing
{
internal partial class HostLicenseProvider:LicenseProvider
{
/// <summary>
/// Advances the state one step and scales the low 31 bits of the new word by _ClientHelper and
/// maxValue; a negative maxValue throws before the state moves.
/// </summary>
internal int NextIntUpTo(int maxValue)
{
if(maxValue<0)
{
#pragma warning disable CA2201
throw new System.Exception(
#pragma warning restore CA2201
ResourceStrings.CryptoUtilities.GetString(1510)+maxValue.ToString()+ResourceStrings.CryptoUtilities.GetString(1536));
}
uint t=advisorHelper^(advisorHelper<<11);
advisorHelper=configHelper;
configHelper=_IssuerHelper;
_IssuerHelper=m_IndexerHelper;
m_IndexerHelper=(m_IndexerHelper^(m_IndexerHelper>>19))^(t^(t>>8));
return(int)(_ClientHelper*(int.MaxValue&m_IndexerHelper)*maxValue);
}
/// <summary>
/// NextIntCore's result is checked against both bounds and replaced by maxValue if it falls outside
/// them.
/// </summary>
internal int NextIntInRange(int minValue,int maxValue)
{
int value=NextIntCore(minValue,maxValue);
if(value<minValue||value>maxValue)
{
return maxValue;
}
return value;
}
/// <summary>
/// One xorshift step, then an offset from minValue. The width is taken in long so it cannot
/// overflow before the cast back to int.
/// </summary>
private int NextIntCore(int minValue,int maxValue)
{
if(minValue>maxValue)
{
#pragma warning disable CA2201
throw new System.Exception(
#pragma warning restore CA2201
ResourceStrings.CryptoUtilities.GetString(1588));
}
uint t=advisorHelper^(advisorHelper<<11);
advisorHelper=configHelper;
configHelper=_IssuerHelper;
_IssuerHelper=m_IndexerHelper;
m_IndexerHelper=(m_IndexerHelper^(m_IndexerHelper>>19))^(t^(t>>8));
int range=(int)((long)maxValue-(long)minValue);
// A negative cast means the width exceeds int.MaxValue. For example, minValue int.MinValue and
// maxValue int.MaxValue give 4294967295, which casts to -1. That case uses watcherHelper with the
// full 32-bit word and the long width.
if(range<0)
{
return minValue+(int)(watcherHelper*m_IndexerHelper*((long)maxValue-(long)minValue));
}
return minValue+(int)(_ClientHelper*(int.MaxValue&m_IndexerHelper)*range);
}
/// <summary>
/// Same step as the other draws, returning the low 31 bits scaled by _ClientHelper.
/// </summary>
internal double NextDouble()
{
uint t=advisorHelper^(advisorHelper<<11);
advisorHelper=configHelper;
configHelper=_IssuerHelper;
_IssuerHelper=m_IndexerHelper;
m_IndexerHelper=(m_IndexerHelper^(m_IndexerHelper>>19))^(t^(t>>8));
return _ClientHelper*(int.MaxValue&m_IndexerHelper);
}
/// <summary>
/// Works on local copies of the four state words and writes them back at the end. A call therefore
/// advances the shared state once per 4 bytes, rounded up. An empty buffer leaves the state
/// untouched.
/// </summary>
internal void NextBytes(byte[] buffer)
{
uint x=advisorHelper;
uint y=configHelper;
uint z=_IssuerHelper;
uint w=m_IndexerHelper;
int index=0;
uint t;
// Full 4-byte words are written, low byte first, while at least four slots remain. For a 6-byte
// buffer the limit is 3: one word fills slots 0-3, and one more word supplies slots 4 and 5.
int limit=buffer.Length-3;
while(index<limit)
{
t=x^(x<<11);
x=y;
y=z;
z=w;
w=(w^(w>>19))^(t^(t>>8));
buffer[index++]=(byte)w;
buffer[index++]=(byte)(w>>8);
buffer[index++]=(byte)(w>>16);
buffer[index++]=(byte)(w>>24);
}
// The tail of 1 to 3 bytes takes the low bytes of a single further word, and the rest of that word
// is discarded.
if(index<buffer.Length)
{
t=x^(x<<11);
x=y;
y=z;
z=w;
w=(w^(w>>19))^(t^(t>>8));
buffer[index++]=(byte)w;
if(index<buffer.Length)
{
buffer[index++]=(byte)(w>>8);
if(index<buffer.Length)
{
buffer[index++]=(byte)(w>>16);
if(index<buffer.Length)
{
buffer[index]=(byte)(w>>24);
}
}
}
}
advisorHelper=x;
configHelper=y;
_IssuerHelper=z;
m_IndexerHelper=w;
}
/// <summary>
/// Returns the whole new 32-bit state word.
/// </summary>
internal uint NextUInt()
{
uint t=advisorHelper^(advisorHelper<<11);
advisorHelper=configHelper;
configHelper=_IssuerHelper;
_IssuerHelper=m_IndexerHelper;
return m_IndexerHelper=(m_IndexerHelper^(m_IndexerHelper>>19))^(t^(t>>8));
}
/// <summary>
/// Masks off the top bit, so the result lies between 0 and int.MaxValue.
/// </summary>
internal int NextInt()
{
uint t=advisorHelper^(advisorHelper<<11);
advisorHelper=configHelper;
configHelper=_IssuerHelper;
_IssuerHelper=m_IndexerHelper;
return int.MaxValue&(m_IndexerHelper=(m_IndexerHelper^(m_IndexerHelper>>19))^(t^(t>>8)));
}
/// <summary>
/// One state word, cached in listHelper, serves several calls. Each call tests it against a mask in
/// _FilterHelper that shifts right by one. A new word is drawn and the mask reset to
/// m_ExceptionHelper only when the mask has reached 1.
/// </summary>
internal bool NextBoolean()
{
if(_FilterHelper==1)
{
uint t=advisorHelper^(advisorHelper<<11);
advisorHelper=configHelper;
configHelper=_IssuerHelper;
_IssuerHelper=m_IndexerHelper;
listHelper=m_IndexerHelper=(m_IndexerHelper^(m_IndexerHelper>>19))^(t^(t>>8));
_FilterHelper=m_ExceptionHelper;
return(listHelper&_FilterHelper)==0;
}
else
{
return(listHelper&(_FilterHelper>>=1))==0;
}
}
private void ReservedHook()
{
}
/// <summary>
/// Timer elapsed handler. File times count 100-ns ticks, so 10,000,000 ticks is one second. If the
/// current time is within a second of the stored time, the process ends with exit code 1; otherwise
/// the current time is stored for the next tick.
/// </summary>
private static void CheckClockRollback(object sender,System.Timers.ElapsedEventArgs e)
{
if(Math.Abs(DateTime.Now.ToFileTimeUtc()-repositoryHelper.ToFileTimeUtc())<10000000)
{
TerminateProcess(GetCurrentProcess(),1);
}
repositoryHelper=DateTime.Now;
}
/// <summary>
/// Returns false instead of throwing when either range runs past its array. A count of 0 with
/// in-range offsets returns true.
/// </summary>
private static bool BytesMatchAt(byte[] first,byte[] second,int firstOffset,int secondOffset,int count)
{
if(firstOffset+count>first.Length||secondOffset+count>second.Length)
{
return false;
}
for(int index=0;index<count;index++)
{
if(first[firstOffset+index]!=second[secondOffset+index])
{
return false;
}
}
return true;
}
/// <summary>
/// The message shows only when m_StateParameter is set. When _ValueParameter is also set, the
/// reminder timer (first due after _ParserHelper, then every 30 s) and the disabling of the main
/// window both happen before the message appears. Failures in the window call are swallowed.
/// </summary>
private static void HandleExpiredLicense(HostLicenseProvider.LicenseBlobReader license)
{
if(license.m_StateParameter)
{
string message=license.baseDispatcher;
if(license._ValueParameter)
{
if(m_SpecificationHelper)
{
ReminderTimer.m_ServiceDispatcher=new System.Threading.Timer(new ReminderTimer().OnReminderTick,null,_ParserHelper,30000);
}
try
{
if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
{
EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle,false);
}
}
catch
{
}
}
ShowMessage(message);
}
// Raised whether or not a message was shown. With _ValueParameter set, the process is then ended
// with exit code 1.
EvaluationMonitor.LicenseExpiredCall();
if(license._ValueParameter)
{
try
{
TerminateProcess(GetCurrentProcess(),1);
}
catch
{
}
}
}
/// <summary>
/// Mirrors HandleExpiredLicense but is gated by _WrapperParameter and shows _ReaderDispatcher. It
/// still raises LicenseExpiredCall and may end the process.
/// </summary>
private static void HandleDeactivatedLicense(HostLicenseProvider.LicenseBlobReader license)
{
if(license._WrapperParameter)
{
string message=license._ReaderDispatcher;
if(license._ValueParameter)
{
if(m_SpecificationHelper)
{
ReminderTimer.m_ServiceDispatcher=new System.Threading.Timer(new ReminderTimer().OnReminderTick,null,_ParserHelper,30000);
}
try
{
if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
{
EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle,false);
}
}
catch
{
}
}
ShowMessage(message);
}
EvaluationMonitor.LicenseExpiredCall();
if(license._ValueParameter)
{
try
{
TerminateProcess(GetCurrentProcess(),1);
}
catch
{
}
}
}
/// <summary>
/// Outcomes: true means the watcher is running. Status 10 means the server or payload reports
/// deactivation. Status 11 covers an empty reply, a failed check, a nonce mismatch or any
/// exception. Both failure statuses call the matching handler unless silent is set.
/// </summary>
internal static bool TryActivateOffline(byte[] key,byte[] iv,byte[] payload,HostLicenseProvider.LicenseBlobReader settings,HostLicenseProvider.LicenseBlobReader license,ref LicenseStatus status,bool silent)
{
try
{
byte[] nonce=new byte[8];
using(RandomNumberGenerator rng=RandomNumberGenerator.Create())
{
rng.GetBytes(nonce);
}
ulong sessionValue=BitConverter.ToUInt64(nonce,0);
byte[] machineKey=Encoding.Unicode.GetBytes(BuildMachineKey(true,true,true,true,true,true,true));
string versionTag=GetVersionTag();
// A non-empty version tag that differs from resource string 1654 replaces the computed machine key
// in both the request and the watcher.
if(versionTag!=null&&versionTag.Length>0&&versionTag!=ResourceStrings.CryptoUtilities.GetString(1654))
{
machineKey=Encoding.Unicode.GetBytes(versionTag);
}
byte[] lengthBytes=BitConverter.GetBytes(payload.Length);
// Layout: byte 0 is 0, bytes 1-8 hold the nonce, byte 9 the key length, bytes 10-13 the payload
// length, then the key, then the payload. A 58-byte key and a 100-byte payload give 14+58+100 =
// 172 bytes. A key over 255 bytes makes ToByte throw, which ends with status 11.
byte[] request=new byte[14+machineKey.Length+payload.Length];
request[0]=0;
Array.Copy(nonce,0,request,1,8);
request[9]=System.Convert.ToByte(machineKey.Length);
Array.Copy(lengthBytes,0,request,10,4);
Array.Copy(machineKey,0,request,14,machineKey.Length);
Array.Copy(payload,0,request,14+machineKey.Length,payload.Length);
byte[] response=null;
string usedServer=settings.threadParameter;
// IndexOf must be above 0, so a separator at position 0 does not trigger the list. Servers are
// tried in order and the first non-empty reply wins. The last exception is rethrown only when no
// server answered.
if(settings.threadParameter.IndexOf(ResourceStrings.CryptoUtilities.GetString(1708))>0)
{
string[] servers=settings.threadParameter.Split(';');
Exception lastError=null;
foreach(string server in servers)
{
try
{
string trimmed=server.Trim();
LicenseCipher cipher=new LicenseCipher(trimmed);
response=cipher.Exchange(request);
if(response!=null&&response.Length!=0)
{
usedServer=trimmed;
break;
}
}
catch(Exception ex)
{
lastError=ex;
}
}
if((response==null||response.Length==0)&&lastError!=null)
{
throw lastError;
}
}
else
{
LicenseCipher cipher=new LicenseCipher(settings.threadParameter);
response=cipher.Exchange(request);
}
// A first byte of 1 is read as a deactivation notice before any decryption.
if(response!=null&&response.Length!=0&&response[0]==1)
{
status=(LicenseStatus)10;
if(!silent)
{
HandleDeactivatedLicense(license);
}
return false;
}
else if(response==null||response.Length==0)
{
status=(LicenseStatus)11;
if(!silent)
{
HandleExpiredLicense(license);
}
return false;
}
byte[] decrypted=new byte[0];
// The whole reply is decrypted in CBC mode with the caller's key and IV. A wrong key or bad
// padding throws into the catch and yields status 11.
System.Security.Cryptography.SymmetricAlgorithm algorithm=ResourceStrings.CryptoUtilities.CreateCipher();
algorithm.Mode=System.Security.Cryptography.CipherMode.CBC;
System.Security.Cryptography.ICryptoTransform decryptor=algorithm.CreateDecryptor(key,iv);
System.IO.MemoryStream buffer=new System.IO.MemoryStream();
System.Security.Cryptography.CryptoStream cryptoStream=new System.Security.Cryptography.CryptoStream(buffer,decryptor,System.Security.Cryptography.CryptoStreamMode.Write);
cryptoStream.Write(response,0,response.Length);
cryptoStream.FlushFinalBlock();
decrypted=buffer.ToArray();
buffer.Close();
cryptoStream.Close();
if(license.VerifyPayload(decrypted))
{
System.IO.MemoryStream stream=new System.IO.MemoryStream(decrypted);
System.IO.BinaryReader reader=new System.IO.BinaryReader(stream);
stream.Position=0;
// The decrypted blob is a 32-bit signature length, then the signature, then the data part.
byte[] signature=reader.ReadBytes(reader.ReadInt32());
byte[] data=reader.ReadBytes((int)(stream.Length-4-signature.Length));
reader.Close();
// Data layout: byte 0 is 0, bytes 1-8 echo the nonce, bytes 9-24 hold the license GUID, and bytes
// 25-28 and 29-32 hold the counter and the interval in seconds. Data shorter than 33 bytes throws
// into the catch.
if(data.Length!=0&&data[0]==0)
{
if(BytesMatchAt(nonce,data,0,1,8))
{
byte[] guidBytes=new byte[16];
Array.Copy(data,9,guidBytes,0,16);
Guid licenseId=new Guid(guidBytes);
int counter=BitConverter.ToInt32(data,25);
int interval=BitConverter.ToInt32(data,29);
// Only one watcher is kept: any previous one is stopped before being replaced. Its timer first
// fires after one interval and then repeats every interval.
if(LicenseWatcher.m_WatcherDispatcher!=null)
{
LicenseWatcher.m_WatcherDispatcher.Stop();
}
LicenseWatcher.m_WatcherDispatcher=new LicenseWatcher(sessionValue,machineKey,licenseId,counter,usedServer,interval,license);
LicenseWatcher.m_WatcherDispatcher.m_AdapterDispatcher=new System.Threading.Timer(LicenseWatcher.m_WatcherDispatcher.OnTimerTick,null,interval*1000,interval*1000);
return true;
}
status=(LicenseStatus)11;
if(!silent)
{
HandleExpiredLicense(license);
}
return false;
}
status=(LicenseStatus)10;
if(!silent)
{
HandleDeactivatedLicense(license);
}
return false;
}
status=(LicenseStatus)11;
if(!silent)
{
HandleExpiredLicense(license);
}
return false;
}
catch(Exception)
{
status=(LicenseStatus)11;
if(!silent)
{
HandleExpiredLicense(license);
}
return false;
}
}
/// <summary>
/// Runs a final validation of every registered monitor at process exit and ignores any error.
/// </summary>
private static void OnProcessExit(object sender,EventArgs e)
{
try
{
LicenseMonitor.ValidateAll(true);
}
catch
{
}
}
/// <summary>
/// Same outcome rules as TryActivateOffline. sessionId stays empty unless a monitor is registered.
/// </summary>
internal static bool TryActivateOnline(byte[] key,byte[] iv,HostLicenseProvider.LicenseBlobReader settings,HostLicenseProvider.LicenseBlobReader license,ref LicenseStatus status,bool silent,bool replaceSessions,out string sessionId,NetworkCredential credential)
{
sessionId="";
try
{
// The exit handler is attached only on the first call.
if(!algoHelper)
{
algoHelper=true;
System.AppDomain.CurrentDomain.ProcessExit+=new System.EventHandler(OnProcessExit);
}
byte[] nonce=new byte[8];
using(RandomNumberGenerator rng=RandomNumberGenerator.Create())
{
rng.GetBytes(nonce);
}
ulong sessionValue=System.BitConverter.ToUInt64(nonce,0);
byte[] machineKey=Encoding.Unicode.GetBytes(BuildMachineKey(true,true,true,true,true,true,true));
string versionTag=GetVersionTag();
if(versionTag!=null&&versionTag.Length>0&&versionTag!=ResourceStrings.CryptoUtilities.GetString(1654))
{
machineKey=Encoding.Unicode.GetBytes(versionTag);
}
byte[] machineName=Encoding.Unicode.GetBytes(System.Environment.MachineName);
// Layout: byte 0 is 0, bytes 1-8 hold the nonce, byte 9 the key length, then the key, one length
// byte and the UTF-16 machine name. A 58-byte key and the name "HOST1" (10 bytes) give 11+58+10 =
// 79 bytes.
byte[] request=new byte[11+machineKey.Length+machineName.Length];
request[0]=0;
System.Array.Copy(nonce,0,request,1,8);
request[9]=System.Convert.ToByte(machineKey.Length);
System.Array.Copy(machineKey,0,request,10,machineKey.Length);
request[10+machineKey.Length]=System.Convert.ToByte(machineName.Length);
System.Array.Copy(machineName,0,request,11+machineKey.Length,machineName.Length);
CryptoService service=new CryptoService(ServerAddressResolver.GetHost(settings._BroadcasterParameter),ServerAddressResolver.GetPort(settings._BroadcasterParameter));
service.Connect();
byte[] response=service.SendWithRetry(request,13);
if(response!=null&&response.Length!=0&&response[0]==1)
{
status=(LicenseStatus)10;
if(!silent)
{
HandleDeactivatedLicense(license);
}
return false;
}
else if(response==null||response.Length==0)
{
status=(LicenseStatus)11;
if(!silent)
{
HandleExpiredLicense(license);
}
return false;
}
// Unlike the offline path, the reply is not decrypted and is verified as it arrives.
byte[] data=response;
if(HostLicenseProvider.LicenseBlobReader.VerifyLicenseData(data))
{
System.IO.MemoryStream stream=new System.IO.MemoryStream(data);
System.IO.BinaryReader reader=new System.IO.BinaryReader(stream);
stream.Position=0;
byte[] signature=reader.ReadBytes(reader.ReadInt32());
byte[] payload=reader.ReadBytes((int)(stream.Length-4-signature.Length));
reader.Close();
if(payload.Length!=0&&payload[0]==0)
{
if(BytesMatchAt(nonce,payload,0,1,8))
{
byte[] guidBytes=new byte[16];
Array.Copy(payload,9,guidBytes,0,16);
Guid licenseId=new Guid(guidBytes);
int counter=BitConverter.ToInt32(payload,25);
int interval=BitConverter.ToInt32(payload,29);
// With replaceSessions set, all running monitors stop before the new one is registered under its
// own key, and that key becomes sessionId.
if(replaceSessions)
{
LicenseMonitor.StopAll();
}
LicenseMonitor monitor=new LicenseMonitor(sessionValue,machineKey,licenseId,counter,settings._BroadcasterParameter,interval,license,service);
monitor.singletonDispatcher=settings._BroadcasterParameter;
monitor.m_FactoryDispatcher=credential;
LicenseMonitor.RegisterSession(monitor.initializerDispatcher,monitor);
monitor.m_CandidateDispatcher=new System.Threading.Timer(monitor.ValidateLicense,null,interval*1000,interval*1000);
sessionId=monitor.initializerDispatcher;
return true;
}
status=(LicenseStatus)11;
if(!silent)
{
HandleExpiredLicense(license);
}
return false;
}
status=(LicenseStatus)10;
if(!silent)
{
HandleDeactivatedLicense(license);
}
return false;
}
status=(LicenseStatus)11;
if(!silent)
{
HandleExpiredLicense(license);
}
return false;
}
catch(Exception)
{
status=(LicenseStatus)11;
if(!silent)
{
HandleExpiredLicense(license);
}
return false;
}
}
/// <summary>
/// Background worker entry that always forces a full Initialize.
/// </summary>
private static void OnBackgroundWork(object sender,DoWorkEventArgs e)
{
Initialize(true);
}
internal static void Initialize(bool force)
{
// Without force, the body runs only once per process. A forced call always recomputes the keys,
// because the cache branch requires force to be false.
if(!singletonHelper|force)
{
singletonHelper=true;
string location="";
bool loaded=false;
LicenseConfig config=null;
try
{
location=GetConfigLocation(false);
ReadConfigSection(ref config,null,location);
ReadTypeConfig(ref config,typeof(HostLicenseProvider),location);
ReadStoredConfig(ref config,null,location);
if(!force&&config!=null&&config.serviceParameter!=null&&config.serviceParameter.Length>0)
{
// Reading splits on a backslash, so the separator written later must produce one for the cache to
// load again. Fewer than three parts, or bad Base64, throws into the empty catch and leaves loaded
// false, so the keys are rebuilt.
string[] parts=config.serviceParameter.Split(new char[]{'\\'},StringSplitOptions.RemoveEmptyEntries);
_InfoHelper=parts[0].Trim();
setterHelper=parts[1].Trim();
m_ObserverHelper=parts[2].Trim();
factoryHelper=System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(config.poolParameter));
loaded=true;
}
}
catch
{
}
// A matching reset marker discards the cached keys even when they loaded.
if(GetResetMarker()==m_ObjectHelper)
{
loaded=false;
}
if(!loaded)
{
_InfoHelper=BuildLicenseKey(true,true,true,true,true,true,false);
setterHelper=BuildKeyFallback(true,true,true,true,true,true,false);
m_ObserverHelper=BuildMachineKey(true,true,true,true,true,true,false);
// The first non-empty of the three candidates supplies factoryHelper. If none is set, it keeps its
// earlier value.
if(merchantHelper!=null&&merchantHelper.Length>0)
{
factoryHelper=merchantHelper;
}
else if(_AnnotationHelper!=null&&_AnnotationHelper.Length>0)
{
factoryHelper=_AnnotationHelper;
}
else if(m_BroadcasterHelper!=null&&m_BroadcasterHelper.Length>0)
{
factoryHelper=m_BroadcasterHelper;
}
if(config==null)
{
config=new LicenseConfig();
}
config.serviceParameter=
_InfoHelper+
ResourceStrings.CryptoUtilities.GetString(1714)+
setterHelper+
ResourceStrings.CryptoUtilities.GetString(1714)+
m_ObserverHelper;
config.poolParameter=Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(factoryHelper));
WriteConfig(ref config,typeof(HostLicenseProvider),false,location);
}
// The 500 ms poll timer and the check-finished subscription start only once, and only after a
// non-forced call that loaded cached keys.
lock(_ValHelper)
{
if(!force&loaded&&!_InitializerHelper)
{
_InitializerHelper=true;
System.Threading.Timer pollTimer=new System.Threading.Timer(ConfigurationPoller.Poll,null,500,500);
ConfigurationPoller.configurationDispatcher=pollTimer;
EvaluationMonitor.LicenseCheckFinishedHID+=new EvaluationMonitor.LicenseCheckFinishedEventHandler(OnLicenseCheckFinished);
}
}
}
}
/// <summary>
/// Handles only the first event: it sets the flag and unsubscribes itself.
/// </summary>
private static void OnLicenseCheckFinished()
{
if(!m_ProccesorHelper)
{
m_ProccesorHelper=true;
try
{
EvaluationMonitor.LicenseCheckFinishedHID-=new EvaluationMonitor.LicenseCheckFinishedEventHandler(OnLicenseCheckFinished);
}
catch
{
}
}
}
/// <summary>
/// On platforms other than Windows, only an exact match with the computed key passes. On Windows
/// the computed key must be 29 characters, compared as six 4-character segments at offsets 0, 5,
/// 10, 15, 20 and 25. The segment outputs report raw equality with the first computed key only,
/// whether or not that segment is enabled.
/// </summary>
internal static bool MatchHardwareKey(int tolerance,HostLicenseProvider.LicenseBlobReader license,ref bool segment2Match,ref bool segment3Match,ref bool segment4Match,ref bool segment5Match,ref bool segment1Match,ref bool segment6Match)
{
segment2Match=false;
segment3Match=false;
segment4Match=false;
segment5Match=false;
segment1Match=false;
segment6Match=false;
string expected=BuildMachineKey(license.m_ReponseParameter,license.codeParameter,license.m_PredicateParameter,license._DicParameter,license.m_ServerParameter,license.tagParameter,true);
if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
{
if(license.customerParameter==expected)
{
segment2Match=true;
segment3Match=true;
segment4Match=true;
segment5Match=true;
segment1Match=true;
segment6Match=true;
return true;
}
return false;
}
if(expected.Length==29)
{
int mismatches=0;
// A mismatch counts only for segments whose license flag is set. Segments 3 and 5 also pass when
// IsKnownAddress or IsKnownHash accepts the stored segment.
if(license.m_ServerParameter&&license.customerParameter.Substring(0,4)!=expected.Substring(0,4))
{
mismatches++;
}
if(license.customerParameter.Substring(0,4)==expected.Substring(0,4))
{
segment1Match=true;
}
if(license.m_ReponseParameter&&license.customerParameter.Substring(5,4)!=expected.Substring(5,4))
{
mismatches++;
}
if(license.customerParameter.Substring(5,4)==expected.Substring(5,4))
{
segment2Match=true;
}
if(license.codeParameter&&license.customerParameter.Substring(10,4)!=expected.Substring(10,4)&&!IsKnownAddress(license.customerParameter.Substring(10,4)))
{
mismatches++;
}
if(license.customerParameter.Substring(10,4)==expected.Substring(10,4))
{
segment3Match=true;
}
else if(IsKnownAddress(license.customerParameter.Substring(10,4)))
{
segment3Match=true;
}
if(license.m_PredicateParameter&&license.customerParameter.Substring(15,4)!=expected.Substring(15,4))
{
mismatches++;
}
if(license.customerParameter.Substring(15,4)==expected.Substring(15,4))
{
segment4Match=true;
}
if(license._DicParameter&&license.customerParameter.Substring(20,4)!=expected.Substring(20,4)&&!IsKnownHash(license.customerParameter.Substring(20,4)))
{
mismatches++;
}
if(license.customerParameter.Substring(20,4)==expected.Substring(20,4))
{
segment5Match=true;
}
else if(IsKnownHash(license.customerParameter.Substring(20,4)))
{
segment5Match=true;
}
if(license.tagParameter&&license.customerParameter.Substring(25,4)!=expected.Substring(25,4))
{
mismatches++;
}
if(license.customerParameter.Substring(25,4)==expected.Substring(25,4))
{
segment6Match=true;
}
// When m_ProxyParameter is below the count, the fallback key, then the license key and then the
// version tag are tried. Each recount replaces the previous one, without the known-value
// exceptions. A key that is not 29 characters leaves the earlier count in place.
if(license.m_ProxyParameter-mismatches<0)
{
expected=BuildKeyFallback(license.m_ReponseParameter,license.codeParameter,license.m_PredicateParameter,license._DicParameter,license.m_ServerParameter,license.tagParameter,true);
if(expected.Length==29)
{
mismatches=0;
if(license.m_ServerParameter&&license.customerParameter.Substring(0,4)!=expected.Substring(0,4))
{
mismatches++;
}
if(license.m_ReponseParameter&&license.customerParameter.Substring(5,4)!=expected.Substring(5,4))
{
mismatches++;
}
if(license.codeParameter&&license.customerParameter.Substring(10,4)!=expected.Substring(10,4))
{
mismatches++;
}
if(license.m_PredicateParameter&&license.customerParameter.Substring(15,4)!=expected.Substring(15,4))
{
mismatches++;
}
if(license._DicParameter&&license.customerParameter.Substring(20,4)!=expected.Substring(20,4))
{
mismatches++;
}
if(license.tagParameter&&license.customerParameter.Substring(25,4)!=expected.Substring(25,4))
{
mismatches++;
}
}
if(license.m_ProxyParameter-mismatches<0)
{
expected=BuildLicenseKey(license.m_ReponseParameter,license.codeParameter,license.m_PredicateParameter,license._DicParameter,license.m_ServerParameter,license.tagParameter,true);
if(expected.Length==29)
{
mismatches=0;
if(license.m_ServerParameter&&license.customerParameter.Substring(0,4)!=expected.Substring(0,4))
{
mismatches++;
}
if(license.m_ReponseParameter&&license.customerParameter.Substring(5,4)!=expected.Substring(5,4))
{
mismatches++;
}
if(license.codeParameter&&license.customerParameter.Substring(10,4)!=expected.Substring(10,4))
{
mismatches++;
}
if(license.m_PredicateParameter&&license.customerParameter.Substring(15,4)!=expected.Substring(15,4))
{
mismatches++;
}
if(license._DicParameter&&license.customerParameter.Substring(20,4)!=expected.Substring(20,4))
{
mismatches++;
}
if(license.tagParameter&&license.customerParameter.Substring(25,4)!=expected.Substring(25,4))
{
mismatches++;
}
}
if(license.m_ProxyParameter-mismatches<0)
{
expected=GetVersionTag();
if(license.customerParameter==expected&&expected!=ResourceStrings.CryptoUtilities.GetString(1654))
{
mismatches=0;
}
}
}
}
// The final test uses tolerance rather than m_ProxyParameter. With tolerance 1 and two enabled
// segments differing, 1-2 is below 0 and the result is false.
if(tolerance-mismatches<0)
{
return false;
}
}
else
{
return false;
}
return true;
}
/// <summary>
/// Reads the section in m_UtilsHelper first when requested, then the section in m_PoolHelper, into
/// the same config.
/// </summary>
internal static void ReadConfigSections(ref HostLicenseProvider.LicenseConfig config,string location,bool includeUserSection)
{
if(includeUserSection)
{
ReadConfigSection(ref config,location,m_UtilsHelper);
}
ReadConfigSection(ref config,location,m_PoolHelper);
}
internal static void ReadConfigSection(ref HostLicenseProvider.LicenseConfig config,string location,string section)
{
}
}
}
