using System.Text;
using System;
using System.ComponentModel;

namespace LicenseProtection {
  internal partial class BroadcastLicenseProvider: LicenseProvider {

    internal partial class LicenseRecord {

      /// <summary>
      /// Reads a length-prefixed record: a 4-byte header length, the header bytes, then a UTF-16
      /// body of '|'-separated key/value pairs. Returns true only when at least one key that sets
      /// found matches. On false, fields set before that point keep their new values, because
      /// nothing is rolled back.
      /// </summary>
      internal bool ParseLicenseBlob(byte[] data) {
        try {
          System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
          System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
          stream.Position = 0;
          // The prefix is a little-endian Int32. A negative prefix makes ReadBytes throw, and the
          // catch turns that into false. A prefix larger than the data returns a short array, and
          // the body length below uses header.Length, the count actually read.
          byte[] header = reader.ReadBytes(reader.ReadInt32());
          // The body is everything after the prefix and header. Example: a 100-byte record with
          // prefix 20 gives a 20-byte header and a 100 - 4 - 20 = 76-byte body. The header bytes
          // are read only to skip them.
          byte[] body = reader.ReadBytes((int)(stream.Length - 4 - header.Length));
          reader.Close();
          // Encoding.Unicode is UTF-16 little-endian, two bytes per character, so a 76-byte body
          // gives 38 characters.
          string text = System.Text.Encoding.Unicode.GetString(body, 0, body.Length);
          // Both collections are emptied before anything is checked. A record with no known key,
          // or one that throws later, still leaves them empty.
          requestBroadcaster.Clear();
          m_RulesReponse.Clear();
          string[] parts = text.Split('|');
          bool found = false;
          // Integer division drops an unpaired trailing element. Example: "a|1|b" splits into 3
          // parts, so only the pair a=1 is read.
          for (int i = 0; i < parts.Length / 2; i++) {
            string key = parts[i * 2];
            // The hash only narrows the choice. Each case still compares the full key, so a
            // different string with the same hash falls through and changes nothing. Keys that
            // match no case are skipped silently. If a key repeats, the last value wins for single
            // fields.
            switch (StringHasher.ComputeStringHash(key)) {
              case 2487790524: {
                if (key != ResourceStrings.Lookup.GetString(8450)) break;
                _EventBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1114012266: {
                if (key != ResourceStrings.Lookup.GetString(8494)) break;
                importerBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 4089252948: {
                if (key != ResourceStrings.Lookup.GetString(8528)) break;
                readerBroadcaster = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 3413177948: {
                if (key != ResourceStrings.Lookup.GetString(8570)) break;
                m_InstanceBroadcaster = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 20019890: {
                if (key != ResourceStrings.Lookup.GetString(8598)) break;
                registryBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1803919441: {
                if (key != ResourceStrings.Lookup.GetString(8618)) break;
                m_PrototypeBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2157216079: {
                if (key != ResourceStrings.Lookup.GetString(8640)) break;
                fieldBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 445053752: {
                if (key != ResourceStrings.Lookup.GetString(8662)) break;
                m_InvocationBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 3766705174: {
                if (key != ResourceStrings.Lookup.GetString(8688)) break;
                expressionBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              // This key and the ones at 89, 94, 99, 122, 139 and 258 assign their field but leave
              // found unchanged. A record holding only these keys still sets the fields, then
              // returns false at 461.
              case 865131767: {
                if (key != ResourceStrings.Lookup.GetString(8716)) break;
                m_TagBroadcaster = ParseFlag(parts[i * 2 + 1]);
                break;
              }
              case 1009062057: {
                if (key != ResourceStrings.Lookup.GetString(8726)) break;
                policyBroadcaster = ParseFlag(parts[i * 2 + 1]);
                break;
              }
              case 2391400326: {
                if (key != ResourceStrings.Lookup.GetString(8736)) break;
                decoratorBroadcaster = ParseFlag(parts[i * 2 + 1]);
                break;
              }
              case 2112138135: {
                if (key != ResourceStrings.Lookup.GetString(8748)) break;
                recordBroadcaster = ParseFlag(parts[i * 2 + 1]);
                break;
              }
              case 1307306598: {
                if (key != ResourceStrings.Lookup.GetString(8756)) break;
                exporterBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2243127280: {
                if (key != ResourceStrings.Lookup.GetString(8780)) break;
                _TokenizerBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 3663833488: {
                if (key != ResourceStrings.Lookup.GetString(8806)) break;
                m_PageBroadcaster = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 827962248: {
                if (key != ResourceStrings.Lookup.GetString(8832)) break;
                m_CandidateBroadcaster = ParseFlag(parts[i * 2 + 1]);
                break;
              }
              case 135470184: {
                if (key != ResourceStrings.Lookup.GetString(8842)) break;
                testBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2646978952: {
                if (key != ResourceStrings.Lookup.GetString(8864)) break;
                merchantBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2805904416: {
                if (key != ResourceStrings.Lookup.GetString(8892)) break;
                m_ConnectionBroadcaster = ParseFlag(parts[i * 2 + 1]);
                break;
              }
              case 3145261351: {
                if (key != ResourceStrings.Lookup.GetString(8912)) break;
                iteratorBroadcaster = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2918501538: {
                if (key != ResourceStrings.Lookup.GetString(8942)) break;
                workerBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2834613443: {
                if (key != ResourceStrings.Lookup.GetString(8976)) break;
                _ServerBroadcaster = ParseValue(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 3296817500: {
                if (key != ResourceStrings.Lookup.GetString(9010)) break;
                m_WriterBroadcaster = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 921792883: {
                if (key != ResourceStrings.Lookup.GetString(9034)) break;
                consumerBroadcaster = ParseValue(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1110672094: {
                if (key != ResourceStrings.Lookup.GetString(9078)) break;
                m_ModelBroadcaster = ParseValue(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 3180026064: {
                if (key != ResourceStrings.Lookup.GetString(9110)) break;
                m_FactoryBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2936070579: {
                if (key != ResourceStrings.Lookup.GetString(9148)) break;
                m_MockBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 585204861: {
                if (key != ResourceStrings.Lookup.GetString(9180)) break;
                m_InterceptorBroadcaster = ParseValue(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 3238803196: {
                if (key != ResourceStrings.Lookup.GetString(9224)) break;
                _MethodBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 3578349894: {
                if (key != ResourceStrings.Lookup.GetString(9256)) break;
                poolBroadcaster = ParsePoolValue(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 104837874: {
                if (key != ResourceStrings.Lookup.GetString(9300)) break;
                testsBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2723053036: {
                if (key != ResourceStrings.Lookup.GetString(9324)) break;
                m_TokenBroadcaster = ParseValue(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1969924043: {
                if (key != ResourceStrings.Lookup.GetString(9360)) break;
                _AdapterBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1580883797: {
                if (key != ResourceStrings.Lookup.GetString(9378)) break;
                watcherBroadcaster = ParseValue(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 4135312871: {
                if (key != ResourceStrings.Lookup.GetString(9408)) break;
                m_AnnotationBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 545329017: {
                if (key != ResourceStrings.Lookup.GetString(9432)) break;
                m_DefinitionBroadcaster = ParseValue(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 718688979: {
                if (key != ResourceStrings.Lookup.GetString(9468)) break;
                _SystemBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2437347485: {
                if (key != ResourceStrings.Lookup.GetString(9490)) break;
                m_ListBroadcaster = ParseValue(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2502277006: {
                if (key != ResourceStrings.Lookup.GetString(9524)) break;
                _CollectionBroadcaster = ParseFlag(parts[i * 2 + 1]);
                break;
              }
              case 2196199382: {
                if (key != ResourceStrings.Lookup.GetString(9540)) break;
                m_VisitorBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2261944677: {
                if (key != ResourceStrings.Lookup.GetString(9588)) break;
                m_InitializerBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 900209308: {
                if (key != ResourceStrings.Lookup.GetString(9642)) break;
                objectBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 606797184: {
                if (key != ResourceStrings.Lookup.GetString(9668)) break;
                m_DispatcherBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 4131286423: {
                if (key != ResourceStrings.Lookup.GetString(9702)) break;
                _ContainerBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1577659113: {
                if (key != ResourceStrings.Lookup.GetString(9750)) break;
                _ParserBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1948885302: {
                if (key != ResourceStrings.Lookup.GetString(9776)) break;
                interpreterBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 4168188921: {
                if (key != ResourceStrings.Lookup.GetString(9802)) break;
                _CodeBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2918989628: {
                if (key != ResourceStrings.Lookup.GetString(9840)) break;
                descriptorBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1566088346: {
                if (key != ResourceStrings.Lookup.GetString(9886)) break;
                _MappingBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2761840141: {
                if (key != ResourceStrings.Lookup.GetString(9922)) break;
                _DatabaseBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1266428472: {
                if (key != ResourceStrings.Lookup.GetString(9952)) break;
                issuerBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 581359287: {
                if (key != ResourceStrings.Lookup.GetString(9976)) break;
                _AccountBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2448699864: {
                if (key != ResourceStrings.Lookup.GetString(10016)) break;
                procBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 568217146: {
                if (key != ResourceStrings.Lookup.GetString(10056)) break;
                itemBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 3787190570: {
                if (key != ResourceStrings.Lookup.GetString(10100)) break;
                _ClientBroadcaster = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1887403243: {
                if (key != ResourceStrings.Lookup.GetString(10132)) break;
                m_ProductReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1711424104: {
                if (key != ResourceStrings.Lookup.GetString(10170)) break;
                m_ValueReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1530768475: {
                if (key != ResourceStrings.Lookup.GetString(10208)) break;
                broadcasterReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2181350278: {
                if (key != ResourceStrings.Lookup.GetString(10258)) break;
                m_ValReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 3058570484: {
                if (key != ResourceStrings.Lookup.GetString(10316)) break;
                mapReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2310312375: {
                if (key != ResourceStrings.Lookup.GetString(10364)) break;
                m_ErrorReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1788880138: {
                if (key != ResourceStrings.Lookup.GetString(10406)) break;
                _FilterReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 767945385: {
                if (key != ResourceStrings.Lookup.GetString(10442)) break;
                m_ProducerReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2820199188: {
                if (key != ResourceStrings.Lookup.GetString(10494)) break;
                baseReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 478474282: {
                if (key != ResourceStrings.Lookup.GetString(10550)) break;
                orderReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 2438049444: {
                if (key != ResourceStrings.Lookup.GetString(10602)) break;
                _ClassReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 592646857: {
                if (key != ResourceStrings.Lookup.GetString(10646)) break;
                _PrinterReponse = ParseFlag(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1529973190: {
                if (key != ResourceStrings.Lookup.GetString(10676)) break;
                m_BridgeReponse = ParseValue(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 3725039731: {
                if (key != ResourceStrings.Lookup.GetString(10720)) break;
                _RegReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 1418215167: {
                if (key != ResourceStrings.Lookup.GetString(10764)) break;
                _ProxyReponse = ParseText(parts[i * 2 + 1]);
                found = true;
                break;
              }
              case 4160077375: {
                if (key != ResourceStrings.Lookup.GetString(10790)) break;
                found = true;
                // The raw value cannot contain '|', because the outer split already cut on it. Any
                // '|' this split finds must come from ParseText's output. found is set before
                // parsing, so a rules value that yields zero pairs still counts as a known key.
                string[] rules = ParseText(parts[i * 2 + 1]).Split('|');
                // As in the outer loop, an odd final element is ignored. Example: 5 parts give 2
                // rules.
                for (int j = 0; j < rules.Length / 2; j++) {
                  // The same substitution is applied to both the key and the value of each rule.
                  // Rules from a repeated rules key are added to the ones already collected,
                  // because m_RulesReponse is cleared only once, at 24.
                  m_RulesReponse.Add(rules[j * 2].Replace(ResourceStrings.Lookup.GetString(10820), ResourceStrings.Lookup.GetString(5832)),
                      rules[j * 2 + 1].Replace(ResourceStrings.Lookup.GetString(10820), ResourceStrings.Lookup.GetString(5832)));
                }
                break;
              }
            }
          }
          // The two rules below run only when a counted key was found, so a rejected record never
          // triggers them.
          if ((!found)) return false;
          // This runs after the loop so its result does not depend on key order in the record. If
          // any of these six flags is true, _CollectionBroadcaster becomes false even when the
          // record set it true. Plain | evaluates every operand, but with bools that changes
          // nothing.
          if ((m_MockBroadcaster | _MethodBroadcaster | testsBroadcaster | _AdapterBroadcaster | m_AnnotationBroadcaster |
              _SystemBroadcaster)) _CollectionBroadcaster = false;
          // This copy overrides any value the record gave readerBroadcaster. If the record had no
          // key for m_InstanceBroadcaster, the copied value is whatever the field held before this
          // call, since this method never resets it.
          if ((registryBroadcaster)) readerBroadcaster = m_InstanceBroadcaster;
        } catch {
          return false;
        }
        return true;
      }
    }
  }
}
