/*
 * Holds a large set of settings as fields on this nested class, gives many of them starting
 * values, and checks a signed byte block. The constructor calls SLV0fFIsptsZtjvFft17 first, then
 * sets strings, flags and numbers, many taken from decoded string-table entries. Fields it does
 * not assign keep their type defaults. VerifySignature separates a length-prefixed signature from
 * the payload that follows and passes both, with a value from mw9bmsKfDc, to TASbev3Zaa. It
 * reports any exception as false.
 */
using System;
using System.IO;
using VelnUUG8eAB38Hn7Dr;
using System.Collections;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
namespace VelnUUG8eAB38Hn7Dr
{
internal partial class wf11VktDkhHaqlwkwW : System.ComponentModel.LicenseProvider
{
  internal partial class dpHlEBBZXSTDS9rfR2
  {
    internal string m_PrototypeState;
    internal ArrayList _InterceptorState;
    internal bool _ErrorState;
    internal bool modelState;
    internal bool methodState;
    internal bool _ComposerState;
    internal bool _StubState;
    internal string _ProductState;
    internal string resolverState;
    internal bool adapterState;
    internal bool databaseState;
    internal bool m_SpecificationState;
    internal bool printerState;
    internal bool m_ServiceState;
    internal bool _WrapperState;
    internal bool instanceState;
    internal bool m_ObserverState;
    internal bool _SystemState;
    internal string m_ItemState;
    internal bool mappingState;
    internal bool m_AdvisorState;
    internal bool m_TaskState;
    internal string infoState;
    internal bool recordState;
    internal int m_ProcessState;
    internal string m_CodeState;
    internal int reponseState;
    internal int exceptionState;
    internal bool _ValState;
    internal bool mapState;
    internal int m_StatusState;
    internal bool _RegState;
    internal DateTime m_CollectionState;
    internal bool _TokenizerState;
    internal int _HelperState;
    internal bool mockState;
    internal int getterState;
    internal bool identifierState;
    internal int _InvocationState;
    internal bool messageState;
    internal int m_ParamsState;
    internal bool expressionState;
    internal bool serializerState;
    internal bool _ListState;
    internal bool _ImporterState;
    internal bool _VisitorState;
    internal bool consumerState;
    internal bool bridgeState;
    internal bool eventState;
    internal bool _StructState;
    internal bool _ContainerState;
    internal bool repositoryState;
    internal bool m_ReaderState;
    internal bool creatorState;
    internal bool _BaseState;
    internal bool propertyState;
    internal bool parameterState;
    internal bool classState;
    internal string accountState;
    internal string m_MapperState;
    internal string m_RuleState;
    internal string m_DicState;
    internal string _ThreadState;
    internal string m_ProcState;
    internal string authenticationPublisher;
    internal string _AttributePublisher;
    internal string m_StatePublisher;
    internal string _PublisherPublisher;
    internal string interpreterPublisher;
    internal bool managerPublisher;
    internal int _MerchantPublisher;
    internal string m_FactoryPublisher;
    internal string m_DescriptorPublisher;
    internal Hashtable m_ConnectionPublisher;
    /// <summary>
    /// Static, so all instances share it; the constructor does not assign it.
    /// </summary>
    internal static wf11VktDkhHaqlwkwW.G3edJfzbnNjWhbGJph m_PredicatePublisher;
    public dpHlEBBZXSTDS9rfR2()
    {
      // Runs before any field is assigned, so whatever it prepares is in place for the assignments
      // that follow.
      sacJPjiHW2462sP2aB.SLVTMOPAj49Hgp3a98.SLV0fFIsptsZtjvFft17();
      this.m_PrototypeState = "";
      this._InterceptorState = new ArrayList();
      this._ErrorState = true;
      this.modelState = true;
      this._ProductState = "";
      this.resolverState = "";
      this.m_SpecificationState = true;
      this._WrapperState = true;
      this.m_ItemState = "";
      this.mappingState = true;
      this.infoState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4608);
      this.m_ProcessState = 28;
      // Copies the static value at construction; a later assignment to that static field does not
      // change this instance.
      this.m_CodeState = wf11VktDkhHaqlwkwW.Vfu83sFTKXfrHLuLeg._CustomerState;
      this.reponseState = 5;
      this.m_StatusState = 31;
      // Set from local time when the instance is built, one day later, so instances built at
      // different times get different values.
      this.m_CollectionState = DateTime.Now.AddDays(1);
      this._HelperState = 20;
      this.getterState = 10;
      this._InvocationState = 60;
      this.m_ParamsState = 1;
      this.serializerState = true;
      this._ListState = true;
      this._ImporterState = true;
      this._VisitorState = true;
      this.consumerState = true;
      this.bridgeState = true;
      this.eventState = true;
      this._StructState = true;
      this._ContainerState = true;
      this.repositoryState = true;
      this.m_ReaderState = true;
      this.creatorState = true;
      this.propertyState = true;
      this.parameterState = true;
      this.classState = true;
      this.accountState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4626);
      this.m_MapperState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(4938);
      this.m_RuleState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(5160);
      this.m_DicState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(5588);
      this._ThreadState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(5858);
      this.m_ProcState = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(6032);
      this.authenticationPublisher = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(6366);
      this._AttributePublisher = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(6420);
      this.m_StatePublisher = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(6582);
      this._PublisherPublisher = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(6774);
      this.interpreterPublisher = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(6960);
      this.managerPublisher = true;
      this._MerchantPublisher = 90;
      this.m_FactoryPublisher = "";
      this.m_DescriptorPublisher = dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(7070);
      this.m_ConnectionPublisher = new Hashtable();
    }
    /// <summary>
    /// Expects a 4-byte little-endian length N, then N signature bytes, then the payload in the
    /// rest of the array. For a 20-byte array starting with 8, bytes 4–11 are the signature and the
    /// payload is 20 − 4 − 8 = 8 bytes.
    /// </summary>
    internal bool VerifySignature(byte[] data)
    {
      try
      {
        MemoryStream stream = new MemoryStream(data);
        BinaryReader reader = new BinaryReader(stream);
        stream.Position = 0;
        byte[] signature = reader.ReadBytes(reader.ReadInt32());
        // Uses the number of signature bytes actually read, so a length prefix larger than the
        // data still gives a non-negative payload count.
        byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
        reader.Close();
        // The value passed first comes from mw9bmsKfDc, given a decoded string and 2048.
        if (wf11VktDkhHaqlwkwW.TASbev3Zaa(wf11VktDkhHaqlwkwW.mw9bmsKfDc(dZqgZrnffkI98JUb4G.qc4fhSbc2sk8VAjClg.iBev22u43(680),2048),payload,signature))
          return true;
        return false;
      }
      catch
      {
        // Malformed input, such as a negative length prefix, gives the same false as a signature
        // that fails the check.
        return false;
      }
    }
    /// <summary>
    /// The byte at offset gives a length from 0 to 255, and that many following bytes are copied.
    /// With offset 0 and data[0] = 3, bytes 1–3 are returned and offset becomes 4.
    /// </summary>
    private static byte[] ReadLengthPrefixed(ref int offset, byte[] data)
    {
      byte[] result = new byte[(int)data[offset]];
      Array.Copy(data, offset + 1, result, 0, result.Length);
      offset = offset + 1 + result.Length;
      return result;
    }
  }
}
}
