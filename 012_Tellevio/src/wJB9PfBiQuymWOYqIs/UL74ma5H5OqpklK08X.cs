/*
 * Holds a set of option and limit values with their starting defaults, and checks a
 * length-prefixed byte block against a signature. The constructor fills most fields and leaves the
 * rest at their type defaults. IsSignatureValid splits its input into a key part and a payload
 * part, then hands both to a check whose result decides the answer. ReadLengthPrefixed reads
 * fields that carry a one-byte length and moves a caller-held offset forward past each field it
 * reads.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using VahtKfGsUfT5ndRneX;
using XrqtK1aQWex0cK0yTR;

namespace wJB9PfBiQuymWOYqIs
{
	internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
	{
		internal partial class UL74ma5H5OqpklK08X
		{
			/// <summary>
			/// Every string, bool and int field not assigned in the constructor keeps its type
			/// default (null, false or 0).
			/// </summary>
			internal string candidateSetter;

			internal ArrayList m_RefSetter;

			internal bool mapperSetter;

			internal bool m_FilterSetter;

			internal bool baseSetter;

			internal bool interceptorSetter;

			internal bool consumerSetter;

			internal bool methodSetter;

			internal string _StateSetter;

			internal string processSetter;

			internal bool databaseSetter;

			internal bool _ReaderSetter;

			internal bool clientSetter;

			internal bool m_PageSetter;

			internal bool m_StubSetter;

			internal bool watcherSetter;

			internal bool m_MessageSetter;

			internal bool _ParserSetter;

			internal bool _DispatcherSetter;

			internal string printerSetter;

			internal bool m_CodeSetter;

			internal bool attrSetter;

			internal bool _InvocationSetter;

			internal string _PoolSetter;

			internal bool exceptionSetter;

			internal int m_PublisherSetter;

			internal string m_ConnectionSetter;

			internal int m_CollectionSetter;

			internal int m_AccountSetter;

			internal bool proxySetter;

			internal bool callbackSetter;

			internal int m_PredicateSetter;

			internal bool advisorSetter;

			internal DateTime errorSetter;

			internal bool m_SerializerSetter;

			internal int _ProducerSetter;

			internal bool _PolicySetter;

			internal int iteratorSetter;

			internal bool comparatorSetter;

			internal int _RecordSetter;

			internal bool _AnnotationSetter;

			internal int _MappingSetter;

			internal bool m_RepositorySetter;

			internal bool _AttributeSetter;

			internal bool serviceSetter;

			internal bool listSetter;

			internal bool m_FactorySetter;

			internal bool roleSetter;

			internal bool m_InfoSetter;

			internal bool instanceSetter;

			internal bool _ValSetter;

			internal bool _ObjectSetter;

			internal bool globalSetter;

			internal bool m_IndexerSetter;

			internal bool _PropertySetter;

			internal bool _ServerSetter;

			internal bool m_DescriptorSetter;

			internal bool paramSetter;

			internal bool m_ObserverSetter;

			internal string _ResolverSetter;

			internal string expressionSetter;

			internal string _ParamsSetter;

			internal string _SingletonSetter;

			internal string regSetter;

			internal string m_StatusSetter;

			internal string _CustomerSetter;

			internal string classSetter;

			internal string _ItemSetter;

			internal string m_MapSetter;

			internal string m_TemplateSetter;

			internal bool m_ContextSetter;

			internal int reponseSetter;

			internal string _TestSetter;

			internal string m_ThreadSetter;

			/// <summary>
			/// Each instance gets its own empty table in the constructor.
			/// </summary>
			internal Hashtable writerSetter;

			/// <summary>
			/// Static, so one value is shared by all instances, and the constructor never assigns
			/// it.
			/// </summary>
			internal static OWBMaGXV5tOSrhYBYN.XGV4pgQQ4BBgIihVxiJ procSetter;

			public UL74ma5H5OqpklK08X()
			{
				// This runs before any field default is set.
				DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
				this.candidateSetter = "";
				this.m_RefSetter = new ArrayList();
				this.mapperSetter = true;
				this.m_FilterSetter = true;
				this._StateSetter = "";
				this.processSetter = "";
				this.clientSetter = true;
				this.watcherSetter = true;
				this.printerSetter = "";
				this.m_CodeSetter = true;
				// The text comes from a numbered lookup rather than a literal, and each field
				// below uses a different number.
				this._PoolSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5280);
				this.m_PublisherSetter = 28;
				this.m_ConnectionSetter = X386QimMirGb9lnI8o._IdentifierSetter;
				this.m_CollectionSetter = 5;
				this.m_PredicateSetter = 31;
				// The expiry-style date is taken from the local clock when the object is built, so
				// two objects made at different times differ; for example, one built at 10:00 gets
				// 10:00 on the next day.
				this.errorSetter = DateTime.Now.AddDays(1.0);
				this._ProducerSetter = 20;
				this.iteratorSetter = 10;
				this._RecordSetter = 60;
				this._MappingSetter = 1;
				this._AttributeSetter = true;
				this.serviceSetter = true;
				this.listSetter = true;
				this.m_FactorySetter = true;
				this.roleSetter = true;
				this.m_InfoSetter = true;
				this.instanceSetter = true;
				this._ValSetter = true;
				this._ObjectSetter = true;
				this.globalSetter = true;
				this.m_IndexerSetter = true;
				this._PropertySetter = true;
				this.m_DescriptorSetter = true;
				this.paramSetter = true;
				this.m_ObserverSetter = true;
				this._ResolverSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5298);
				this.expressionSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5610);
				this._ParamsSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5832);
				this._SingletonSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6260);
				this.regSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6530);
				this.m_StatusSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6704);
				this._CustomerSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7038);
				this.classSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7092);
				this._ItemSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7254);
				this.m_MapSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7446);
				this.m_TemplateSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7632);
				this.m_ContextSetter = true;
				this.reponseSetter = 90;
				this._TestSetter = "";
				this.m_ThreadSetter = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(7742);
				this.writerSetter = new Hashtable();
			}

			/// <summary>
			/// Any exception raised while parsing or checking is caught, and the method then
			/// returns false instead of throwing.
			/// </summary>
			internal bool IsSignatureValid(byte[] data)
			{
				try
				{
					MemoryStream memoryStream = new MemoryStream(data);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					// The first four bytes give the key length, read as a little-endian Int32, and
					// that many bytes follow as the key.
					byte[] key = binaryReader.ReadBytes(binaryReader.ReadInt32());
					// The payload is everything left after the prefix and the key. For example,
					// 100 bytes of input with a prefix of 20 leave a 20-byte key and 100 - 4 - 20
					// = 76 payload bytes; a prefix larger than the data gives a negative count,
					// which throws and leads to false.
					byte[] array = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - (long)key.Length));
					binaryReader.Close();
					// The payload and the key are passed, in that order, together with a value
					// built from a looked-up string and 2048; only this call's result decides
					// validity.
					if (mR0GiY5I1k(zihGBVxiJK(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(1204), 2048), array, key))
					{
						return true;
					}
					return false;
				}
				catch
				{
					return false;
				}
			}

			/// <summary>
			/// The byte at offset gives the field length, from 0 to 255. For example, if buffer[10]
			/// is 3, bytes 11 to 13 are copied and offset becomes 14. A length that runs past the
			/// buffer end makes Array.Copy throw.
			/// </summary>
			private static byte[] ReadLengthPrefixed(ref int offset, byte[] buffer)
			{
				byte[] array = new byte[buffer[offset]];
				Array.Copy(buffer, offset + 1, array, 0, array.Length);
				// The offset moves past both the length byte and the data, so repeated calls read
				// consecutive fields.
				offset = offset + 1 + array.Length;
				return array;
			}
		}
	}
}
