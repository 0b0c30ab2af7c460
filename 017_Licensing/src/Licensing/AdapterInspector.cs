using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace Licensing;

internal partial class AdapterInspector : LicenseProvider
{
	/// <summary>
	/// The runtime runs this once, before the type is first used; the attribute keeps the JIT from
	/// inlining or optimizing it, so the assignments run as written.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
	static AdapterInspector()
	{
		_AttributeVisitor = new object();
		m_PublisherVisitor = new object();
		// Keys added to a non-generic SortedList must be comparable with each other, or Add
		// throws.
		merchantVisitor = new SortedList();
		_CustomerVisitor = new SortedList();
		_ConnectionVisitor = false;
		m_ReaderVisitor = false;
		// Empty arrays rather than null, so reading Length gives zero without a null check.
		_StateVisitor = new byte[0];
		// placeholder key bytes
		m_RecordVisitor = new byte[32];
		// placeholder vector bytes
		m_TaskVisitor = new byte[16];
		databaseVisitor = "";
		registryVisitor = "";
		m_ItemVisitor = new byte[0];
		_CallbackVisitor = false;
		_ProccesorVisitor = string.Empty;
		roleVisitor = string.Empty;
		m_RuleVisitor = string.Empty;
		threadVisitor = string.Empty;
		_IssuerVisitor = string.Empty;
		m_FacadeVisitor = false;
		templateVisitor = false;
		_ParamsVisitor = new object();
		m_DispatcherVisitor = false;
		getterVisitor = false;
		// Starts empty; no drives are listed here.
		classVisitor = new List<DriveInfo>();
		setterVisitor = new object();
		m_MapVisitor = false;
		fieldVisitor = new object();
		m_BroadcasterVisitor = false;
		_BaseVisitor = -1;
		m_WorkerVisitor = null;
		producerVisitor = null;
		composerVisitor = false;
		m_EventVisitor = "";
		m_ConsumerVisitor = "";
		m_DecoratorVisitor = "";
		tokenizerVisitor = false;
		_InvocationVisitor = "";
		_ParameterVisitor = "";
		_StatusVisitor = false;
		m_MappingVisitor = "";
		m_ModelVisitor = false;
		_AnnotationVisitor = "";
		_CandidateVisitor = false;
		m_ConfigVisitor = new Hashtable();
		_ContainerVisitor = "";
		regVisitor = "";
		indexerVisitor = false;
		m_InstanceVisitor = "";
		_MethodVisitor = "";
		_MapperVisitor = false;
		_AdvisorVisitor = "";
		predicateVisitor = false;
		m_TestVisitor = new Hashtable();
		_ErrorVisitor = "";
		prototypeVisitor = "";
		_TagVisitor = false;
		m_ResolverVisitor = "";
		m_ManagerVisitor = false;
	}
}
