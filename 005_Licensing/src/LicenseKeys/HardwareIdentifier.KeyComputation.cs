/*
 * Builds hardware-bound key strings for the licensing provider, along with helpers for assembly
 * metadata, message display and the executable path. On non-Windows systems, ComputeKey hashes an
 * operating-system id and suffixed variants of it into six groups and keeps the result in static
 * fields. On Windows, ComputeKey and ComputeKeyWithCache build six groups under the issuerWrapper
 * lock. Each group is either a hash of a hardware or system source or, when that source is
 * switched off, a hash of the key built so far. ComputeKeyWithCache stores its result, and
 * ComposeCachedKey rebuilds keys from such a stored string by position. GetAssemblyAttribute
 * returns the text of a chosen assembly attribute, or "" when the attribute is absent (indexing an
 * empty array throws and is caught) or the type is not handled.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using LicenseHelpers = StringHelpers.LicenseHelpers;
namespace LicenseKeys{internal partial class HardwareIdentifier:LicenseProvider{private string GetAssemblyAttribute(Assembly a,Type b)
{try
{if(b==typeof(AssemblyCompanyAttribute))
{return((AssemblyCompanyAttribute)a.GetCustomAttributes(b,false)[0]).Company.ToString();
}
else if(b==typeof(AssemblyCopyrightAttribute))
{return((AssemblyCopyrightAttribute)a.GetCustomAttributes(b,false)[0]).Copyright.ToString();
}
else if(b==typeof(AssemblyDescriptionAttribute))
{return((AssemblyDescriptionAttribute)a.GetCustomAttributes(b,false)[0]).Description.ToString();}else if(b==typeof(AssemblyProductAttribute))
{return((AssemblyProductAttribute)a.GetCustomAttributes(b,false)[0]).Product.ToString();
}else if(b==typeof(AssemblyTitleAttribute))
{return((AssemblyTitleAttribute)a.GetCustomAttributes(b,false)[0]).Title.ToString();
}else if(b==typeof(AssemblyTrademarkAttribute))
{return((AssemblyTrademarkAttribute)a.GetCustomAttributes(b,false)[0]).Trademark.ToString();
}else if(b==typeof(AssemblyVersionAttribute))
{return a.GetName().Version.ToString().Replace(LicenseHelpers.DecodeString(1590),"").Replace(LicenseHelpers.DecodeString(1598),"");
}else if(b==typeof(AssemblyName))
{return a.GetName().Name;
}
}
catch
{return"";
}return"";
}
/// <summary>
/// Shows the text in a native Windows message box with no owner window, an empty caption and style
/// 0; on other platforms it does nothing.
/// </summary>
internal static void ShowNativeMessage(string text)
{if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
{MessageBox(IntPtr.Zero,text,"",0);
}
}
/// <summary>
/// First looks for a type in this assembly that carries an attribute with the given full name, and
/// calls a static method on it (named by a decoded constant) with the message. If no such type
/// exists or the reflection fails, it falls back to ShowNativeMessage. Every exception is
/// swallowed, so callers never see a failure from here.
/// </summary>
internal static void ShowMessage(string message)
{try{try{Type[] types=typeof(HardwareIdentifier).Assembly.GetTypes();for(int i=0;i<types.Length;i++)
{foreach(Object att in types[i].GetCustomAttributes(false))
{if(att.GetType().FullName=="IntelliLock.DialogBoxAttribute")
{types[i].InvokeMember(LicenseHelpers.DecodeString(1614),BindingFlags.InvokeMethod,null,null,new object[] {message});
// Stops after the first matching type so the native box is not shown as well; if InvokeMember
// throws instead, the empty catch lets control fall through to the native fallback.
return;
}
}
}
}
catch(Exception)
{}
// Reached when no attributed type was found or the reflection path failed.
try
{ShowNativeMessage(message);
}
catch(Exception)
{}
}
catch(Exception)
{}
}
/// <summary>
/// Resolves the executable path once and keeps it in _ExporterWrapper for later calls. Without a
/// managed entry assembly it calls GetModuleFileName with a null module handle, which names the
/// current process's executable, using a 260-character buffer. Otherwise it takes the entry
/// assembly's code base URI: when the scheme matches a decoded constant it becomes a local path,
/// and any other URI is kept as text. On an exception it returns "" and leaves the field unset, so
/// the next call tries again.
/// </summary>
static string GetExecutablePath()
{try
{if(_ExporterWrapper==null)
{var entryAssembly=Assembly.GetEntryAssembly();if(entryAssembly==null)
{try
{var sb=new StringBuilder(260);GetModuleFileName(IntPtr.Zero,sb,sb.Capacity);_ExporterWrapper=Path.GetFullPath(sb.ToString());
}catch
{var c=entryAssembly.EscapedCodeBase;var uri=new Uri(c);if(uri.Scheme==LicenseHelpers.DecodeString(1640))
{_ExporterWrapper=UriToLocalPath(c);
}else
{_ExporterWrapper=uri.ToString();
}
}}else
{var d=entryAssembly.EscapedCodeBase;var u=new Uri(d);if(u.Scheme==LicenseHelpers.DecodeString(1640))
{_ExporterWrapper=UriToLocalPath(d);
}else
{_ExporterWrapper=u.ToString();
}
}
}return _ExporterWrapper;
}catch
{return"";
}
}
internal static string UriToLocalPath(string uriString)
{var uri=new Uri(uriString);return uri.LocalPath+uri.Fragment;
}
/// <summary>
/// Once the non-Windows branch has run, interceptorWrapper is true, and every later call returns
/// the stored m_IndexerWrapper whatever flags are passed.
/// </summary>
internal static string ComputeKey(bool useRecord,bool useFallback,bool useCombined,bool useLeaf,bool useSystemInfo,bool usePrimary,bool useCache)
{if(interceptorWrapper)
{return m_IndexerWrapper;
}
// Holds the platform id on non-Windows systems; on Windows it stays empty and the hardware sources
// further down are used instead.
string id="";
// macOS reads its id through MacSystemInfo, while Linux and other non-Windows systems read it from
// files.
if(RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
{id=MacSystemInfo.ReadPlatformId();
}
else if(RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
{string loc=LicenseHelpers.DecodeString(1652);
// The file is read only if it exists, and its whole text, including any trailing newline, becomes
// the id that is hashed.
if(File.Exists(loc))
{id=File.ReadAllText(loc);
}
// Tries a second file when the first was missing or empty.
if(id.Length==0)
{loc=LicenseHelpers.DecodeString(1704);
if(File.Exists(loc))
{id=File.ReadAllText(loc);
}
}
// Falls back to a fixed constant so the hash input is never empty.
if(id.Length==0)
{id=LicenseHelpers.DecodeString(1738);}}else if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows)==false)
{string loc=LicenseHelpers.DecodeString(1760);
if(File.Exists(loc))
{id=File.ReadAllText(loc);
}
// Uses the same constant fallback when the file for other non-Windows systems is missing or empty.
if(id.Length==0)
{id=LicenseHelpers.DecodeString(1738);}}if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows)==false)
{byte[] bytes1=Encoding.Unicode.GetBytes(id);byte[] hash1=LicenseHelpers.ComputeHash(bytes1);
// The first group hashes the UTF-16 bytes of the id alone and takes bytes 3 and 11. Each later
// group hashes the id plus a different decoded suffix and takes bytes 6 and 8. Every byte uses the
// same format string, and each group except the sixth ends with the separator.
string key1=hash1[3].ToString(LicenseHelpers.DecodeString(1786))+hash1[11].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);byte[] bytes2=Encoding.Unicode.GetBytes(id+LicenseHelpers.DecodeString(1794));byte[] hash2=LicenseHelpers.ComputeHash(bytes2);
string key2=key1+hash2[6].ToString(LicenseHelpers.DecodeString(1786))+hash2[8].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);byte[] bytes3=Encoding.Unicode.GetBytes(id+LicenseHelpers.DecodeString(1800));byte[] hash3=LicenseHelpers.ComputeHash(bytes3);
string key3=key2+hash3[6].ToString(LicenseHelpers.DecodeString(1786))+hash3[8].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);byte[] bytes4=Encoding.Unicode.GetBytes(id+LicenseHelpers.DecodeString(1806));byte[] hash4=LicenseHelpers.ComputeHash(bytes4);
string key4=key3+hash4[6].ToString(LicenseHelpers.DecodeString(1786))+hash4[8].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);byte[] bytes5=Encoding.Unicode.GetBytes(id+LicenseHelpers.DecodeString(1812));byte[] hash5=LicenseHelpers.ComputeHash(bytes5);
string key5=key4+hash5[6].ToString(LicenseHelpers.DecodeString(1786))+hash5[8].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);byte[] bytes6=Encoding.Unicode.GetBytes(id+LicenseHelpers.DecodeString(1818));byte[] hash6=LicenseHelpers.ComputeHash(bytes6);
m_IndexerWrapper=key5+hash6[6].ToString(LicenseHelpers.DecodeString(1786))+hash6[8].ToString(LicenseHelpers.DecodeString(1786));facadeWrapper=true;
// Stores the suffixed ids in several static fields, each paired with a flag set to true;
// interceptorWrapper is set last, so the early return at the top fires only after all of them are
// filled.
setterWrapper=id+LicenseHelpers.DecodeString(1794);_ErrorWrapper=true;
_AttributeWrapper=id+LicenseHelpers.DecodeString(1818);m_WriterWrapper=true;
_RecordWrapper=id+LicenseHelpers.DecodeString(1800);m_TagWrapper=true;
configurationWrapper=_RecordWrapper;helperWrapper=true;
m_RepositoryWrapper=_RecordWrapper;valueWrapper=true;
_TestWrapper=_RecordWrapper;importerWrapper=true;
resolverWrapper=id+LicenseHelpers.DecodeString(1806);m_FieldWrapper=true;
descriptorWrapper=resolverWrapper;_SchemaWrapper=true;
_AdvisorWrapper=id+LicenseHelpers.DecodeString(1812);interceptorWrapper=true;
// On non-Windows systems the flag parameters play no part; only the id decides the key.
return m_IndexerWrapper;
}
// The same lock guards ComputeKeyWithCache, so the two methods never build keys at the same
// moment. A cached token is accepted at 29 characters or more: six four-character groups at
// offsets 0 to 25 with one-character separators, and 25+4=29. This method reads m_TokenWrapper but
// never assigns it.
lock(issuerWrapper)
{if(useCache&&m_TokenWrapper!=null&&m_TokenWrapper.Length>=29)
{return ComposeCachedKey(m_TokenWrapper,useRecord,useFallback,useCombined,useLeaf,useSystemInfo,usePrimary);
}
// An enabled source contributes bytes 3 and 11 of its own hash. A disabled one contributes a fixed
// byte pair from the hash of the key built so far, so it depends on every earlier group, and
// reordering these steps changes all later groups.
string key="";if(useSystemInfo)
{byte[] systemBytes=Encoding.Unicode.GetBytes(ReadSystemInfoCode());byte[] systemHash=LicenseHelpers.ComputeHash(systemBytes);
// Without system info, the key starts from a fixed constant in place of the first group.
key=systemHash[3].ToString(LicenseHelpers.DecodeString(1786));key=key+systemHash[11].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}else
{key=LicenseHelpers.DecodeString(1824);}if(useRecord)
{byte[] recordBytes=Encoding.Unicode.GetBytes(ReadFirstRecordProperty());byte[] recordHash=LicenseHelpers.ComputeHash(recordBytes);
key=key+recordHash[3].ToString(LicenseHelpers.DecodeString(1786));key=key+recordHash[11].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
// With every flag off the input is only constants, so the whole key comes out the same on every
// call: group two hashes the constant, group three hashes the constant plus group two, and so on.
key=key+keyHash[6].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[7].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}
if(useFallback)
{byte[] fallbackBytes=Encoding.Unicode.GetBytes(ReadFallbackIdentifier());byte[] fallbackHash=LicenseHelpers.ComputeHash(fallbackBytes);
key=key+fallbackHash[3].ToString(LicenseHelpers.DecodeString(1786));key=key+fallbackHash[11].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
// When the fallback source is off, this group takes bytes 15 and 7 of the partial key's hash.
key=key+keyHash[15].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[7].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}
if(useCombined)
{byte[] combinedBytes=Encoding.Unicode.GetBytes(ReadCombinedProperties());byte[] combinedHash=LicenseHelpers.ComputeHash(combinedBytes);
key=key+combinedHash[3].ToString(LicenseHelpers.DecodeString(1786));key=key+combinedHash[11].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
// When the combined source is off, this group takes bytes 2 and 14.
key=key+keyHash[2].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[14].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}
if(useLeaf)
{byte[] leafBytes=Encoding.Unicode.GetBytes(ReadLeafName());byte[] leafHash=LicenseHelpers.ComputeHash(leafBytes);
// useLeaf selects ReadLeafName, and when it is off the group takes bytes 1 and 9.
key=key+leafHash[3].ToString(LicenseHelpers.DecodeString(1786));key=key+leafHash[11].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
key=key+keyHash[1].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[9].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}if(usePrimary)
{byte[] primaryBytes=Encoding.Unicode.GetBytes(ReadPrimaryValue());byte[] primaryHash=LicenseHelpers.ComputeHash(primaryBytes);
key=key+primaryHash[3].ToString(LicenseHelpers.DecodeString(1786));
// The sixth group gets no trailing separator, which keeps the total length at 29.
key=key+primaryHash[11].ToString(LicenseHelpers.DecodeString(1786));}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
key=key+keyHash[6].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[8].ToString(LicenseHelpers.DecodeString(1786));}
// The result is returned without being stored in any cache.
return key;
}
}
/// <summary>
/// Returns a decoded constant and touches no state.
/// </summary>
internal static string GetDefaultSeed()
{return LicenseHelpers.DecodeString(274);
}
/// <summary>
/// GetKeyMode returns a decoded constant. ComputeShortKey compares it with another constant to
/// choose between ComputeKeyWithCache and ComputeAlternateKey, always with caching on and its six
/// flags passed in order.
/// </summary>
internal static string GetKeyMode()
{return LicenseHelpers.DecodeString(1838);}internal static string ComputeShortKey(bool a,bool b,bool c,bool d,bool e,bool f)
{if(GetKeyMode()==LicenseHelpers.DecodeString(1846))
{return ComputeKeyWithCache(a,b,c,d,e,f,true);
}
else
{return ComputeAlternateKey(a,b,c,d,e,f,true);
}
}
/// <summary>
/// Works like the Windows branch of ComputeKey, except that the fifth group hashes
/// FindMatchingSerial instead of ReadLeafName and the result is stored in _BroadcasterWrapper. On
/// macOS it delegates to ComputeKey, where the flags have no effect.
/// </summary>
internal static string ComputeKeyWithCache(bool useRecord,bool useFallback,bool useCombined,bool useSerial,bool useSystemInfo,bool usePrimary,bool useCache)
{if(RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
{return ComputeKey(useRecord,useFallback,useCombined,useSerial,useSystemInfo,usePrimary,true);
}
lock(issuerWrapper)
{if(useCache&&_BroadcasterWrapper!=null&&_BroadcasterWrapper.Length>=29)
{return ComposeCachedKey(_BroadcasterWrapper,useRecord,useFallback,useCombined,useSerial,useSystemInfo,usePrimary);
}
string key="";if(useSystemInfo)
{byte[] systemBytes=Encoding.Unicode.GetBytes(ReadSystemInfoCode());byte[] systemHash=LicenseHelpers.ComputeHash(systemBytes);
key=systemHash[3].ToString(LicenseHelpers.DecodeString(1786));key=key+systemHash[11].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}else
{key=LicenseHelpers.DecodeString(1824);}if(useRecord)
{byte[] recordBytes=Encoding.Unicode.GetBytes(ReadFirstRecordProperty());byte[] recordHash=LicenseHelpers.ComputeHash(recordBytes);
key=key+recordHash[3].ToString(LicenseHelpers.DecodeString(1786));key=key+recordHash[11].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
key=key+keyHash[6].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[7].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}
if(useFallback)
{byte[] fallbackBytes=Encoding.Unicode.GetBytes(ReadFallbackIdentifier());byte[] fallbackHash=LicenseHelpers.ComputeHash(fallbackBytes);
key=key+fallbackHash[3].ToString(LicenseHelpers.DecodeString(1786));key=key+fallbackHash[11].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
key=key+keyHash[15].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[7].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}
if(useCombined)
{byte[] combinedBytes=Encoding.Unicode.GetBytes(ReadCombinedProperties());byte[] combinedHash=LicenseHelpers.ComputeHash(combinedBytes);
key=key+combinedHash[3].ToString(LicenseHelpers.DecodeString(1786));key=key+combinedHash[11].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
key=key+keyHash[2].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[14].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}
// The serial group takes bytes 3 and 11 of the serial's hash; when the serial is off, it takes
// bytes 1 and 9 of the partial key's hash.
if(useSerial)
{byte[] serialBytes=Encoding.Unicode.GetBytes(FindMatchingSerial());byte[] serialHash=LicenseHelpers.ComputeHash(serialBytes);
key=key+serialHash[3].ToString(LicenseHelpers.DecodeString(1786));key=key+serialHash[11].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
key=key+keyHash[1].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[9].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}if(usePrimary)
{byte[] primaryBytes=Encoding.Unicode.GetBytes(ReadPrimaryValue());byte[] primaryHash=LicenseHelpers.ComputeHash(primaryBytes);
key=key+primaryHash[3].ToString(LicenseHelpers.DecodeString(1786));
key=key+primaryHash[11].ToString(LicenseHelpers.DecodeString(1786));}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
key=key+keyHash[6].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[8].ToString(LicenseHelpers.DecodeString(1786));}
// The key is stored even when some sources were off, and later cached calls copy its groups by
// position.
_BroadcasterWrapper=key;
return key;
}
}
/// <summary>
/// Enabled positions copy the four characters at offsets 0, 5, 10, 15, 20 and 25 of the stored
/// string. Disabled positions are recomputed from the partial key with the same byte pairs as the
/// full computation, so the layout matches. The string must be at least 29 characters long, or
/// Substring throws. On macOS the stored string is ignored and ComputeKey runs instead.
/// </summary>
internal static string ComposeCachedKey(string cached,bool useRecord,bool useFallback,bool useCombined,bool useSerial,bool useSystemInfo,bool usePrimary)
{if(RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
{return ComputeKey(useRecord,useFallback,useCombined,useSerial,useSystemInfo,usePrimary,true);
}
// The first group is characters 0 to 3 plus the separator, or the fixed constant when system info
// is off.
string key="";if(useSystemInfo)
{key=cached.Substring(0,4)+LicenseHelpers.DecodeString(104);
}
else
{key=LicenseHelpers.DecodeString(1824);
}
if(useRecord)
{key=key+cached.Substring(5,4)+LicenseHelpers.DecodeString(104);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
key=key+keyHash[6].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[7].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}
if(useFallback)
{key=key+cached.Substring(10,4)+LicenseHelpers.DecodeString(104);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
key=key+keyHash[15].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[7].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}
if(useCombined)
{key=key+cached.Substring(15,4)+LicenseHelpers.DecodeString(104);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
key=key+keyHash[2].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[14].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}
if(useSerial)
{key=key+cached.Substring(20,4)+LicenseHelpers.DecodeString(104);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
key=key+keyHash[1].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[9].ToString(LicenseHelpers.DecodeString(1786))+LicenseHelpers.DecodeString(104);}
if(usePrimary)
{key=key+cached.Substring(25,4);}else
{byte[] keyBytes=Encoding.Unicode.GetBytes(key);byte[] keyHash=LicenseHelpers.ComputeHash(keyBytes);
key=key+keyHash[6].ToString(LicenseHelpers.DecodeString(1786));key=key+keyHash[8].ToString(LicenseHelpers.DecodeString(1786));}
return key;}}}
