/*
 * Turns a length-prefixed binary blob into the settings fields of LicenseSettings. ValidateLicense
 * skips a leading block whose size is given by an Int32 prefix, decodes the remaining bytes as
 * UTF-16 text, and walks that text as alternating key and value items separated by '|', comparing
 * each key with strings from ResourceLookup.AesFactory.GetString2. Each matched value goes through
 * ParseBool, ParseInt, DecodeText or ParseDateStamp before it is stored in a field, and one key
 * carries a nested encoded list of pairs that fills setterIterator. Parsing fails on any
 * exception, or when none of the keys that mark the blob as usable was found.
 */
namespace Licensing {
	internal partial class AdapterInfoProvider:System.ComponentModel.LicenseProvider {
		internal partial class LicenseSettings {
			/// <summary>
			/// Fields are assigned as keys are met, so a false result can still leave some fields
			/// changed from their earlier values, and both collections already cleared.
			/// </summary>
			internal bool ValidateLicense(byte[] a) {
				try {
					System.IO.MemoryStream b=new System.IO.MemoryStream(a);
					System.IO.BinaryReader be=new System.IO.BinaryReader(b);
					b.Position=0;
					// BinaryReader reads the prefix as a little-endian Int32 giving the first
					// block's size; a negative count throws, which the catch turns into false.
					byte[] i=be.ReadBytes(be.ReadInt32());
					// Everything after the 4-byte prefix and the first block becomes the text,
					// e.g. a 100-byte blob with prefix 20 leaves 100 - 4 - 20 = 76 bytes, which is
					// 38 UTF-16 characters.
					byte[] l=be.ReadBytes((int)(b.Length-4-i.Length));
					be.Close();
					string bf=System.Text.Encoding.Unicode.GetString(l,0,l.Length);
					// Cleared before parsing so entries from an earlier call do not survive;
					// setterIterator is refilled only if the nested-list key appears.
					bridgeRole.Clear();
					setterIterator.Clear();
					string[] m=bf.Split(new char[] {'|'});
					bool s=false;
					// Only whole pairs are read: with five items, 5/2 = 2 pairs and the trailing
					// key is ignored. Unmatched keys are skipped, and a repeated key keeps the
					// value of its last occurrence.
					for(int u=0;u<m.Length/2;u++) {
						string[] w;
						string x=m[u*2];
						// String == compares ordinally and case-sensitively, so a key differing
						// only in case matches nothing.
						if(x==ResourceLookup.AesFactory.GetString2(10058)) {
							_PropertyRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10410)) {
							facadeRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10580)) {
							strategyRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10660)) {
							m_ConfigRole=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10744)) {
							m_InvocationRole=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10828)) {
							m_PageRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10868)) {
							configurationRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10890)) {
							proccesorRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10956)) {
							codeRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10772)) {
							_ConnectionRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11138)) {
							// This key and a few others are stored without setting s, so a blob
							// holding only such keys is still rejected.
							_RulesRole=ParseBool(m[u*2+1]);
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11148)) {
							tagRole=ParseBool(m[u*2+1]);
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11168)) {
							listRole=ParseBool(m[u*2+1]);
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11180)) {
							advisorRole=ParseBool(m[u*2+1]);
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11188)) {
							_CollectionRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10982)) {
							m_ThreadRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11008)) {
							testRole=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11158)) {
							m_AttrRole=ParseBool(m[u*2+1]);
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10912)) {
							m_RecordRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10800)) {
							watcherRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10848)) {
							templateRole=ParseBool(m[u*2+1]);
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11308)) {
							m_InitializerRole=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10444)) {
							_ResolverRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10478)) {
							// ParseInt throws on non-numeric or out-of-range text, which aborts
							// the whole parse through the catch.
							m_ComposerRole=ParseInt(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11212)) {
							m_GetterRole=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10102)) {
							_RefRole=ParseInt(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11458)) {
							dicRole=ParseInt(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11586)) {
							_ManagerRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11490)) {
							processRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10146)) {
							adapterRole=ParseInt(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11522)) {
							m_IndexerRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10190)) {
							// A malformed stamp throws here and makes the whole blob fail, not
							// just this field.
							m_GlobalRole=ParseDateStamp(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11236)) {
							regRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11738)) {
							m_ServerRole=ParseInt(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11882)) {
							_ImporterRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11338)) {
							_ConsumerRole=ParseInt(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11260)) {
							_MapRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11774)) {
							m_ClassRole=ParseInt(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10934)) {
							_FilterRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10512)) {
							_ProducerRole=ParseInt(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11900)) {
							_PredicateRole=ParseBool(m[u*2+1]);
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11916)) {
							tokenizerRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(12060)) {
							m_ParamRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11034)) {
							_BroadcasterRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10546)) {
							statusRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11964)) {
							_ValRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11060)) {
							m_ItemRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11086)) {
							writerRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11624)) {
							reponseRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(12114)) {
							serializerRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11810)) {
							algoRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11368)) {
							_ObjectRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11284)) {
							m_ParserRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(12160)) {
							m_MerchantRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(12200)) {
							m_FactoryRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10234)) {
							_ValueRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11554)) {
							tokenRole=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11662)) {
							procRole=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11700)) {
							m_MethodIterator=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(12240)) {
							m_UtilsIterator=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(12290)) {
							roleIterator=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(12012)) {
							iteratorIterator=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10702)) {
							_ExceptionIterator=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11846)) {
							taskIterator=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(12348)) {
							_InfoIterator=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(12452)) {
							workerIterator=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(12400)) {
							_InterpreterIterator=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10278)) {
							_SchemaIterator=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11398)) {
							m_TestsIterator=ParseBool(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10322)) {
							exporterIterator=ParseInt(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(10366)) {
							accountIterator=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11112)) {
							m_InstanceIterator=DecodeText(m[u*2+1]);
							s=true;
						}
						else if(x==ResourceLookup.AesFactory.GetString2(11428)) {
							// Base64 has no '|' in its alphabet, so the nested list survives the
							// outer split intact; after decoding it is split on '|' and paired the
							// same way, with one substitution applied to each key and value before
							// they are added.
							s=true;
							w=DecodeText(m[u*2+1]).Split(new char[] {'|'});
							for(int bc=0;bc<w.Length/2;bc++) {
								setterIterator.Add(w[bc*2].Replace(ResourceLookup.AesFactory.GetString2(12508),ResourceLookup.AesFactory.GetString2(7440)),w[bc*2+1].Replace(ResourceLookup.AesFactory.GetString2(12508),ResourceLookup.AesFactory.GetString2(7440)));
							}
						}
					}
					// Reached with s false when the text is empty or holds only unknown keys or
					// keys that do not set s.
					if(!s) {
						return false;
					}
					// The non-short-circuit | evaluates all six flags; if any is true,
					// _PredicateRole is cleared even when the blob set it to true.
					if(processRole|m_IndexerRole|regRole|_ImporterRole|_MapRole|_FilterRole) {
						_PredicateRole=false;
					}
					// Done after the loop so the copy does not depend on which of the two keys
					// came first in the text.
					if(m_PageRole) {
						m_ConfigRole=m_InvocationRole;
					}
				}
				catch {
					return false;
				}
				return true;
			}
			/// <summary>
			/// Returns true only for an exact, case-sensitive match with one resource string; any
			/// other text gives false.
			/// </summary>
			internal bool ParseBool(string a) {
				if(a==ResourceLookup.AesFactory.GetString2(2904)) {
					return true;
				}
				return false;
			}
			internal int ParseInt(string a) {
				// Uses the current culture; null gives 0, while non-numeric text throws
				// FormatException and values outside the Int32 range throw OverflowException.
				return System.Convert.ToInt32(a);
			}
			/// <summary>
			/// Empty input returns an empty string without decoding; a null argument or invalid
			/// Base64 throws.
			/// </summary>
			internal string DecodeText(string a) {
				if(a.Length!=0) {
					byte[] b=System.Convert.FromBase64String(a);
					// Decoded bytes are read as UTF-16 little-endian and trimmed, so padding
					// whitespace in the stored text is dropped.
					return System.Text.Encoding.Unicode.GetString(b,0,b.Length).Trim();
				}
				return "";
			}
			/// <summary>
			/// Reads a fixed-position stamp: year from characters 0-3, month 4-5, day 6-7, and
			/// optionally hour 8-9 and minute 10-11; seconds are always 0.
			/// </summary>
			internal System.DateTime ParseDateStamp(string a) {
				string b=a.Substring(0,4);
				string i=a.Substring(4,2);
				string l=a.Substring(6,2);
				// Default hour and minute used when the stamp carries only the date part.
				string m=ResourceLookup.AesFactory.GetString2(7424);
				string s=ResourceLookup.AesFactory.GetString2(2904);
				// Any length above 8 is taken to include hour and minute, so a stamp of 9 to 11
				// characters throws from Substring, as does one shorter than 8.
				if(a.Length>8) {
					m=a.Substring(8,2);
					s=a.Substring(10,2);
				}
				// A stamp with this suffix is built as UTC and converted to the machine's local
				// time.
				if(a.EndsWith(ResourceLookup.AesFactory.GetString2(7430))) {
					return new System.DateTime(System.Convert.ToInt32(b),System.Convert.ToInt32(i),System.Convert.ToInt32(l),System.Convert.ToInt32(m),System.Convert.ToInt32(s),0,System.DateTimeKind.Utc).ToLocalTime();
				}
				// Without the suffix the DateTime has Unspecified kind and the values are used as
				// written; out-of-range parts, such as month 13, throw.
				return new System.DateTime(System.Convert.ToInt32(b),System.Convert.ToInt32(i),System.Convert.ToInt32(l),System.Convert.ToInt32(m),System.Convert.ToInt32(s),0);
			}
		}
	}
}
