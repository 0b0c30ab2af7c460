/*
 * Sets every static field of this license provider to a starting value in its static constructor,
 * which the runtime runs once before the type is first used. The values are fresh objects, empty
 * sorted lists and hashtables, an empty list of drives, false flags, empty strings, zero-length
 * byte arrays, a 32-byte and a 16-byte array, a -1 integer and two nulls.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace Licensing
{
	internal partial class HardwareLicenseProvider : LicenseProvider
	{

		/// <summary>
		/// These flags stop the JIT from inlining or optimizing this constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		static HardwareLicenseProvider()
		{
			// Each new object() gives its field its own distinct, non-null reference.
			m_PagePool = new object();
			objectPool = new object();
			// The non-generic SortedList keeps its entries sorted by key.
			itemPool = new SortedList();
			_IndexerPool = new SortedList();
			_RolePool = false;
			advisorPool = false;
			// A zero-length array rather than null means reading Length gives 0 instead of
			// throwing.
			_MapperPool = new byte[0];

			// Key material placeholder: supply the real 32 key bytes here.
			byte[] x = new byte[]
			{
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
			};
			// The field holds a reference to this same array, so it stays 32 bytes long.
			m_CustomerPool = x;

			// Key material placeholder: supply the real 16 bytes here.
			byte[] l = new byte[]
			{
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
			};
			// This field likewise keeps the 16-byte array by reference.
			factoryPool = l;

			wrapperPool = "";
			_ContextPool = "";
			_ProcPool = new byte[0];
			_WorkerRepository = false;
			// string.Empty and "" are the same value, so these fields start out equal to the ""
			// fields.
			_PoolRepository = string.Empty;
			m_RepositoryRepository = string.Empty;
			m_ModelRepository = string.Empty;
			_MerchantRepository = string.Empty;
			composerRepository = string.Empty;
			m_DicRepository = false;
			_GlobalRepository = false;
			_ClientRepository = new object();
			requestRepository = false;
			proxyRepository = false;
			// The list of drives starts empty.
			m_IdentifierRepository = new List<DriveInfo>();
			fieldRepository = new object();
			_TestsRepository = false;
			m_PrinterRepository = new object();
			_InstanceRepository = false;
			// This integer starts at -1 rather than the default 0.
			m_RuleRepository = -1;
			observerRepository = null;
			m_ComparatorRepository = null;
			annotationRepository = false;
			authenticationRepository = "";
			predicateRepository = "";
			structRepository = "";
			codeRepository = false;
			refRepository = "";
			systemRepository = "";
			m_ParamsRepository = false;
			serviceRepository = "";
			m_AttributeRepository = false;
			_CollectionRepository = "";
			adapterRepository = false;
			m_RulesRepository = new Hashtable();
			_SerializerRepository = "";
			_DatabaseRepository = "";
			resolverRepository = false;
			_CandidateRepository = "";
			_ExpressionRepository = "";
			m_ConfigRepository = false;
			m_ConnectionRepository = "";
			_InfoRepository = false;
			serverRepository = new Hashtable();
			writerRepository = "";
			utilsRepository = "";
			_DescriptorRepository = false;
			tokenRepository = "";
			m_RecordRepository = false;
		}
	}
}
