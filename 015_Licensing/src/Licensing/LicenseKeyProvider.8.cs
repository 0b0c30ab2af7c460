using System;using System.ComponentModel;using System.IO;using System.Text;
using Resources;
namespace Licensing
{
internal partial class LicenseKeyProvider:LicenseProvider{internal partial class AdapterStateLoader
{
internal bool ValidateLicense(byte[] a)
{
try{
MemoryStream stream=new MemoryStream(a);
BinaryReader reader=new BinaryReader(stream);stream.Position=0;
Byte[] signature=reader.ReadBytes(reader.ReadInt32());
Byte[] body=reader.ReadBytes((int)(stream.Length-4-signature.Length));
reader.Close();string text=Encoding.Unicode.GetString(body,0,body.Length);
expressionReg.Clear();tagState.Clear();
string[] fields=text.Split('|');bool found=false;
for(int index=0;index<fields.Length/2;index++)
{string key=fields[index*2];
if(key==StringLookup.KqT1ttjTA(8992)){connectionReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9344)){_TestReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9514)){m_HelperReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9594)){m_PublisherReg=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9678)){m_AttributeReg=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9762)){databaseReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9802)){clientReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9824)){fieldReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9890)){orderReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9706)){_ContainerReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10072)){_FacadeReg=ParseBool(fields[index*2+1]);}
else if(key==StringLookup.KqT1ttjTA(10082)){_PageReg=ParseBool(fields[index*2+1]);}
else if(key==StringLookup.KqT1ttjTA(10102)){_InfoReg=ParseBool(fields[index*2+1]);}
else if(key==StringLookup.KqT1ttjTA(10114)){m_FilterReg=ParseBool(fields[index*2+1]);}
else if(key==StringLookup.KqT1ttjTA(10122)){configurationReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9916)){_MerchantReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9942)){_SerializerReg=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10092)){valueReg=ParseBool(fields[index*2+1]);}
else if(key==StringLookup.KqT1ttjTA(9846)){m_PoolReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9734)){_CodeReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9782)){m_ParameterReg=ParseBool(fields[index*2+1]);}
else if(key==StringLookup.KqT1ttjTA(10242)){authenticationReg=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9378)){m_StubReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9412)){m_ConfigReg=ParseInt(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10146)){_ErrorReg=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9036)){_MockReg=ParseInt(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10392)){_MappingReg=ParseInt(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10520)){m_CollectionReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10424)){_ExporterReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9080)){m_ServerReg=ParseInt(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10456)){serviceReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9124)){_AnnotationReg=ParseDate(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10170)){m_MapReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10672)){_TestsReg=ParseInt(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10816)){customerReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10272)){templateReg=ParseInt(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10194)){m_IndexerReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10708)){m_CallbackReg=ParseInt(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9868)){_RulesReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9446)){_FactoryReg=ParseInt(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10834)){_ImporterReg=ParseBool(fields[index*2+1]);}
else if(key==StringLookup.KqT1ttjTA(10850)){_InvocationReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10994)){m_SingletonReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9968)){m_BridgeReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9480)){definitionReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10898)){writerReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9994)){advisorReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10020)){methodReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10558)){_ItemReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(11048)){_SetterReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10744)){_IdentifierReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10302)){registryReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10218)){_ProcReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(11094)){predicateState=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(11134)){m_RegState=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9168)){_SchemaState=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10488)){_UtilsReg=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10596)){_StateState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10634)){m_TaskState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(11174)){m_TokenizerState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(11224)){modelState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10946)){interpreterState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9636)){_ProccesorState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10780)){initializerState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(11282)){m_InterceptorState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(11386)){m_AccountState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(11334)){m_ComparatorState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9212)){attrState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10332)){producerState=ParseBool(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9256)){_CreatorState=ParseInt(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(9300)){m_PrototypeState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10046)){_RequestState=DecodeString(fields[index*2+1]);found=true;}
else if(key==StringLookup.KqT1ttjTA(10362)){found=true;
string[] tags=DecodeString(fields[index*2+1]).Split('|');
for(int tagIndex=0;tagIndex<tags.Length/2;tagIndex++)
{tagState.Add(tags[tagIndex*2].Replace(StringLookup.KqT1ttjTA(11442),StringLookup.KqT1ttjTA(6374))
,tags[tagIndex*2+1].Replace(StringLookup.KqT1ttjTA(11442),StringLookup.KqT1ttjTA(6374)));}
}}
if(!found)return false;
if(_ExporterReg|serviceReg|m_MapReg|customerReg|m_IndexerReg|_RulesReg)_ImporterReg=false;
if(databaseReg)m_PublisherReg=m_AttributeReg;}
catch{return false;}
return true;}
internal bool ParseBool(string a)
{if(a==StringLookup.KqT1ttjTA(1838))return true;return false;}
internal int ParseInt(string a)
{return Convert.ToInt32(a);}
internal string DecodeString(string a)
{if(a.Length!=0){byte[] bytes=Convert.FromBase64String(a);
return Encoding.Unicode.GetString(bytes,0,bytes.Length).Trim();}
return "";}
internal DateTime ParseDate(string a)
{string year=a.Substring(0,4);string month=a.Substring(4,2);
string day=a.Substring(6,2);string hour=StringLookup.KqT1ttjTA(6358);string minute=StringLookup.KqT1ttjTA(1838);
if(a.Length>8){hour=a.Substring(8,2);minute=a.Substring(10,2);}
if(a.EndsWith(StringLookup.KqT1ttjTA(6364)))
return new DateTime(Convert.ToInt32(year),Convert.ToInt32(month),Convert.ToInt32(day),Convert.ToInt32(hour),Convert.ToInt32(minute),0,DateTimeKind.Utc).ToLocalTime();
return new DateTime(Convert.ToInt32(year),Convert.ToInt32(month),Convert.ToInt32(day),Convert.ToInt32(hour),Convert.ToInt32(minute),0);}
}}}
