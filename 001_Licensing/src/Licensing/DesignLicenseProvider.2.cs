using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.IO;
using global::System.Reflection;
using global::System.Runtime.CompilerServices;
using global::System.Text;
using global::log4net;
using global::Tellevio.CorelDraw.Language;

namespace Licensing
{
	internal partial class DesignLicenseProvider : global::System.ComponentModel.LicenseProvider
	{
		/// <summary>
		/// The runtime runs this once, before any static member is first used; if it throws, the
		/// type stays unusable for the rest of the process. The attribute stops the JIT from
		/// inlining or optimizing the body.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining | global::System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
		static DesignLicenseProvider()
		{
			m_EventBroadcaster = new object();
			_StubBroadcaster = new object();
			// SortedList keeps its keys in order, and Add throws on a duplicate key or on keys
			// that cannot be compared.
			_ValueBroadcaster = new SortedList();
			filterBroadcaster = new SortedList();
			structBroadcaster = false;
			valBroadcaster = false;
			// These arrays start empty rather than null, so reading Length gives zero instead of
			// throwing.
			_DescriptorBroadcaster = new byte[0];
			// Placeholder key material.
			m_PolicyBroadcaster = new byte[32]
			{
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
			};
			// Placeholder key material.
			m_PropertyBroadcaster = new byte[16]
			{
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
			};
			m_ExporterBroadcaster = "";
			_DefinitionBroadcaster = "";
			m_ComparatorBroadcaster = new byte[0];
			m_AccountBroadcaster = false;
			_ObserverBroadcaster = string.Empty;
			m_ParserBroadcaster = string.Empty;
			_PrinterBroadcaster = string.Empty;
			advisorBroadcaster = string.Empty;
			m_ListBroadcaster = string.Empty;
			_RequestBroadcaster = false;
			attributeBroadcaster = false;
			m_StrategyBroadcaster = new object();
			writerBroadcaster = false;
			expressionBroadcaster = false;
			_ConnectionBroadcaster = new List<DriveInfo>();
			regBroadcaster = new object();
			processBroadcaster = false;
			m_TokenizerBroadcaster = new object();
			rulesBroadcaster = false;
			m_ExceptionBroadcaster = -1;
			proccesorBroadcaster = null;
			_InterceptorBroadcaster = null;
			specificationBroadcaster = false;
			decoratorBroadcaster = "";
			_RefBroadcaster = "";
			callbackBroadcaster = "";
			dispatcherBroadcaster = false;
			_AuthenticationBroadcaster = "";
			_InterpreterBroadcaster = "";
			queueBroadcaster = false;
			getterBroadcaster = "";
			annotationBroadcaster = false;
			_RecordBroadcaster = "";
			m_ConfigurationBroadcaster = false;
			// Hashtable returns null for a missing key, and Add throws on a duplicate key.
			_MapperBroadcaster = new Hashtable();
			_SchemaBroadcaster = "";
			modelBroadcaster = "";
			_HelperBroadcaster = false;
			_CollectionBroadcaster = "";
			setterBroadcaster = "";
			m_ProcBroadcaster = false;
			m_ContextPublisher = "";
			_BroadcasterPublisher = false;
			m_VisitorPublisher = new Hashtable();
			_PublisherPublisher = "";
			m_AttrPublisher = "";
			m_WorkerPublisher = false;
			configPublisher = "";
			readerPublisher = false;
		}
	}
}
