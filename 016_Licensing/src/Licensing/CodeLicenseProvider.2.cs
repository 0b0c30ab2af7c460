/*
 * Gives starting values to the static fields set here before the class is first used: flags to
 * false, strings to empty, collections and plain objects to new instances, and byte arrays to
 * fixed-length buffers. Each field gets its own instance, so no two fields share a collection or
 * array.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace Licensing
{
 internal partial class CodeLicenseProvider:LicenseProvider
 {
    /// <summary>
    /// The runtime keeps the JIT from optimizing or inlining this static constructor, which runs
    /// once, before the type is first used.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoOptimization|MethodImplOptions.NoInlining)]
    static CodeLicenseProvider()
    {
 parserCode=new object();
 _ExporterCode=new object();
 collectionCode=new SortedList();
 bridgeCode=new SortedList();
 productCode=false;
 descriptorCode=false;
 _TokenizerCode=new byte[0];

 // New arrays are zero-filled, so these two fields start as 32 and 16 zero bytes.
 byte[] block=new byte[32];
 m_InitializerCode=block;

 byte[] vector=new byte[16];
 m_ContainerCode=vector;

 factoryCode="";
 _TagCode="";
 statusCode=new byte[0];
 printerCode=false;
 m_WatcherCode=string.Empty;
 _ClientCode=string.Empty;
 _ExpressionCode=string.Empty;
 m_OrderCode=string.Empty;
 prototypeCode=string.Empty;
 _IteratorCode=false;
 infoCode=false;
 _ComparatorCode=new object();
 m_MapCode=false;
 m_ImporterCode=false;
 dicCode=new List<DriveInfo>();
 configurationCode=new object();
 _InvocationCode=false;
 stateCode=new object();
 visitorCode=false;
 // Unlike the other numeric or flag defaults, this one starts at -1 rather than zero.
 m_TaskCode=-1;
 broadcasterCode=null;
 _MerchantCode=null;
 issuerCode=false;
 getterCode="";
 helperCode="";
 m_AttributeCode="";
 m_SetterCode=false;
 _ComposerCode="";
 m_ClassCode="";
 processCode=false;
 m_FieldCode="";
 m_ObserverCode=false;
 templateCode="";
 exceptionCode=false;
 _MappingCode=new Hashtable();
 m_WorkerCode="";
 m_AttrCode="";
 serverCode=false;
 _FacadeCode="";
 _InstanceCode="";
 paramCode=false;
 m_TokenCode="";
 _ParamsCode=false;
 dispatcherCode=new Hashtable();
 _ManagerCode="";
 _ThreadCode="";
 _ItemCode=false;
 stubCode="";
 _CandidateCode=false;
    }
}
}
