/*
 * Declares the COM interop surface for reaching WMI: a native record layout, the locator coclass,
 * and the locator and services interfaces. A caller creates a WbemLocator and calls ConnectServer
 * to get an IWbemServices, which it can then query or enumerate through. Every declared call
 * returns its HRESULT as an int instead of throwing. These declarations fix only binary layout and
 * vtable order, so their shape, not their names, decides what native code sees.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Licensing.Validation
{
	internal partial class WmiLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// With no StructLayout given, the struct is laid out sequentially with the default ANSI
		/// character set. Field order and the fixed sizes below therefore set the native size, and
		/// reordering fields or changing a SizeConst shifts every later offset.
		/// </summary>
		internal struct NativeRecord
		{
			/// <summary>
			/// An IntPtr field takes 4 bytes in a 32-bit process and 8 in a 64-bit one, so the
			/// offsets after it depend on process bitness.
			/// </summary>
			public IntPtr m_CandidateContainer;

			public int schemaContainer;

			/// <summary>
			/// Marshaled inline as a fixed 260-character buffer; a longer string is cut to fit,
			/// with room kept for the terminating null.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string reponseContainer;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string configurationContainer;

			public uint creatorContainer;

			/// <summary>
			/// Marshaled inline as exactly 8 bytes rather than as a pointer to an array.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] _MessageContainer;

			public int m_GetterContainer;

			public uint setterContainer;

			public uint m_BridgeContainer;

			public IntPtr _ModelContainer;

			public NativeValue m_ParamContainer;

			public NativeValue issuerContainer;

			public NativeValue definitionContainer;

			/// <summary>
			/// A bool with no MarshalAs attribute becomes a 4-byte Win32 BOOL in native memory, not
			/// a single byte.
			/// </summary>
			public bool m_ResolverContainer;

			public NativeValue refContainer;

			public NativeValue prototypeContainer;

			public int m_ComposerContainer;

			public int _FactoryContainer;
		}

		/// <summary>
		/// As a ComImport class, constructing it with new asks COM to create the object registered
		/// under this CLSID. Calls then go through the IWbemLocator interface it implements.
		/// </summary>
		[ComImport]
		[Guid("4590f811-1d3a-11d0-891f-00aa004b2e24")]
		internal class WbemLocator : IWbemLocator
		{
			/// <summary>
			/// InternalCall means the runtime's COM dispatch supplies the body, and PreserveSig
			/// makes a failed call return its HRESULT instead of throwing.
			/// </summary>
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			public virtual extern int ConnectServer(string networkResource, string userName, string userPassword, string locale, int wbemConnectOption, string authority, IWbemContext ctx, out IWbemServices wbemServices);
		}

		/// <summary>
		/// Methods of an IUnknown-based interface are bound by their position in the vtable, so
		/// members must stay in this order and none may be added or removed.
		/// </summary>
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("dc12a687-737f-11cf-884d-00aa004b2e24")]
		internal interface IWbemLocator
		{
			/// <summary>
			/// Strings go out as BSTRs; a return of zero means success, and the connected services
			/// object comes back through the out parameter.
			/// </summary>
			[PreserveSig]
			int ConnectServer([In][MarshalAs(UnmanagedType.BStr)] string networkResource, [In][MarshalAs(UnmanagedType.BStr)] string userName, [In][MarshalAs(UnmanagedType.BStr)] string userPassword, [In][MarshalAs(UnmanagedType.BStr)] string locale, [In] int wbemConnectOption, [In][MarshalAs(UnmanagedType.BStr)] string authority, [In][MarshalAs(UnmanagedType.Interface)] IWbemContext ctx, [MarshalAs(UnmanagedType.Interface)] out IWbemServices wbemServices);
		}

		/// <summary>
		/// Every method is declared in vtable slot order, so removing or moving one would send each
		/// later call to the wrong native method.
		/// </summary>
		[ComImport]
		[Guid("9556dc99-828c-11cf-a37e-00aa003240c7")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface IWbemServices
		{
			[PreserveSig]
			int OpenNamespace([In][MarshalAs(UnmanagedType.BStr)] string strNamespace, [In] int flags, [In] IWbemContext ctx, out IWbemServices workingNamespace, out IWbemCallResult callResult);

			[PreserveSig]
			int CancelAsyncCall([In] IWbemObjectSink sink);

			[PreserveSig]
			int QueryObjectSink([In] int flags, out IWbemObjectSink responseHandler);

			[PreserveSig]
			int GetObject([In][MarshalAs(UnmanagedType.BStr)] string objectPath, [In] int flags, [In] IWbemContext ctx, out IWbemClassObject obj, out IWbemCallResult callResult);

			[PreserveSig]
			int GetObjectAsync([In][MarshalAs(UnmanagedType.BStr)] string objectPath, [In] int flags, [In] IWbemContext ctx, [In] IWbemObjectSink responseHandler);

			[PreserveSig]
			int PutClass([In] IWbemClassObject obj, [In] int flags, [In] IWbemContext ctx, out IWbemCallResult callResult);

			[PreserveSig]
			int PutClassAsync([In] IWbemClassObject obj, [In] int flags, [In] IWbemContext ctx, [In] IWbemObjectSink responseHandler);

			[PreserveSig]
			int DeleteClass([In][MarshalAs(UnmanagedType.BStr)] string className, [In] int flags, [In] IWbemContext ctx, out IWbemCallResult callResult);

			[PreserveSig]
			int DeleteClassAsync([In][MarshalAs(UnmanagedType.BStr)] string className, [In] int flags, [In] IWbemContext ctx, [In] IWbemObjectSink responseHandler);

			[PreserveSig]
			int CreateClassEnum([In][MarshalAs(UnmanagedType.BStr)] string superclass, [In] int flags, [In] IWbemContext ctx, out IEnumWbemClassObject enumerator);

			[PreserveSig]
			int CreateClassEnumAsync([In][MarshalAs(UnmanagedType.BStr)] string superclass, [In] int flags, [In] IWbemContext ctx, [In] IWbemObjectSink responseHandler);

			[PreserveSig]
			int PutInstance([In] IWbemClassObject obj, [In] int flags, [In] IWbemContext ctx, out IWbemCallResult callResult);

			[PreserveSig]
			int PutInstanceAsync([In] IWbemClassObject obj, [In] int flags, [In] IWbemContext ctx, [In] IWbemObjectSink responseHandler);

			[PreserveSig]
			int DeleteInstance([In][MarshalAs(UnmanagedType.BStr)] string objectPath, [In] int flags, [In] IWbemContext ctx, out IWbemCallResult callResult);

			[PreserveSig]
			int DeleteInstanceAsync([In][MarshalAs(UnmanagedType.BStr)] string objectPath, [In] int flags, [In] IWbemContext ctx, [In] IWbemObjectSink responseHandler);

			[PreserveSig]
			int CreateInstanceEnum([In][MarshalAs(UnmanagedType.BStr)] string className, [In] int flags, [In] IWbemContext ctx, out IEnumWbemClassObject enumerator);

			[PreserveSig]
			int CreateInstanceEnumAsync([In][MarshalAs(UnmanagedType.BStr)] string className, [In] int flags, [In] IWbemContext ctx, [In] IWbemObjectSink responseHandler);

			/// <summary>
			/// Runs a synchronous query: the query language and query text go out as BSTRs, and the
			/// results arrive as an enumerator through the out parameter.
			/// </summary>
			[PreserveSig]
			int ExecQuery([In][MarshalAs(UnmanagedType.BStr)] string queryLanguage, [In][MarshalAs(UnmanagedType.BStr)] string query, [In] int flags, [In] IWbemContext ctx, out IEnumWbemClassObject enumerator);

			[PreserveSig]
			int ExecQueryAsync([In][MarshalAs(UnmanagedType.BStr)] string queryLanguage, [In][MarshalAs(UnmanagedType.BStr)] string query, [In] int flags, [In] IWbemContext ctx, [In] IWbemObjectSink responseHandler);

			[PreserveSig]
			int ExecNotificationQuery([In][MarshalAs(UnmanagedType.BStr)] string queryLanguage, [In][MarshalAs(UnmanagedType.BStr)] string query, [In] int flags, [In] IWbemContext ctx, out IEnumWbemClassObject enumerator);

			[PreserveSig]
			int ExecNotificationQueryAsync([In][MarshalAs(UnmanagedType.BStr)] string queryLanguage, [In][MarshalAs(UnmanagedType.BStr)] string query, [In] int flags, [In] IWbemContext ctx, [In] IWbemObjectSink responseHandler);

			[PreserveSig]
			int ExecMethod([In][MarshalAs(UnmanagedType.BStr)] string objectPath, [In][MarshalAs(UnmanagedType.BStr)] string methodName, [In] int flags, [In] IWbemContext ctx, [In] IWbemClassObject inParams, out IWbemClassObject outParams, out IWbemCallResult callResult);

			[PreserveSig]
			int ExecMethodAsync([In][MarshalAs(UnmanagedType.BStr)] string objectPath, [In][MarshalAs(UnmanagedType.BStr)] string methodName, [In] int flags, [In] IWbemContext ctx, [In] IWbemClassObject inParams, [In] IWbemObjectSink responseHandler);
		}
	}
}
