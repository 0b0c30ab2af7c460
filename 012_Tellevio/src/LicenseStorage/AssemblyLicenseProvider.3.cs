/*
 * COM interop declarations used by the license provider: a services interface, a locator
 * interface, a COM class implementing the locator, and a structure laid out for native
 * marshalling. Creating a WmiLocator activates the COM object by its GUID. Its ConnectServer then
 * hands back an IWmiServices, whose methods return objects and enumerators through out parameters.
 * Nothing here runs by itself; the declarations only define how managed calls map onto native
 * interface slots and memory layouts.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace LicenseStorage
{
	internal partial class AssemblyLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// InterfaceIsIUnknown makes the runtime map methods to vtable slots in declaration order
		/// after the three IUnknown slots. Methods here must not be reordered, removed or inserted,
		/// even when unused. PreserveSig returns the raw HRESULT as int instead of throwing, so
		/// callers must check it; a negative value means failure.
		/// </summary>
		[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid( "9556dc99-828c-11cf-a37e-00aa003240c7" )]
		internal interface IWmiServices
		{
			/// <summary>
			/// Each BStr parameter is converted from the managed string to a COM BSTR for the
			/// duration of the call.
			/// </summary>
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int OpenNamespace( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, out AssemblyLicenseProvider.IWmiServices p3, out AssemblyLicenseProvider.IWmiEnumerator p4 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int CancelAsyncCall( [In] AssemblyLicenseProvider.IWmiCallResult p0 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int GetStatusCode( [In] int p0, out AssemblyLicenseProvider.IWmiCallResult p1 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int ExecQuery( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, out AssemblyLicenseProvider.IWmiObject p3, out AssemblyLicenseProvider.IWmiEnumerator p4 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int ExecMethodAsync( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, [In] AssemblyLicenseProvider.IWmiCallResult p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int CreateInstanceEnum( [In] AssemblyLicenseProvider.IWmiObject p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, out AssemblyLicenseProvider.IWmiEnumerator p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int PutInstanceAsync( [In] AssemblyLicenseProvider.IWmiObject p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, [In] AssemblyLicenseProvider.IWmiCallResult p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int ExecNotificationQuery( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, out AssemblyLicenseProvider.IWmiEnumerator p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int GetObjectAsync( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, [In] AssemblyLicenseProvider.IWmiCallResult p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int GetObjectsAsync( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, out AssemblyLicenseProvider.IWmiEventSink p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int DeleteClassAsync( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, [In] AssemblyLicenseProvider.IWmiCallResult p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int GetClassEnum( [In] AssemblyLicenseProvider.IWmiObject p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, out AssemblyLicenseProvider.IWmiEnumerator p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int PutClassAsync( [In] AssemblyLicenseProvider.IWmiObject p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, [In] AssemblyLicenseProvider.IWmiCallResult p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int CreateClassEnum( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, out AssemblyLicenseProvider.IWmiEnumerator p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int DeleteInstanceAsync( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, [In] AssemblyLicenseProvider.IWmiCallResult p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int ExecQueryAsync( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, out AssemblyLicenseProvider.IWmiEventSink p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int QueryObjectAsync( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In] int p1, [In] AssemblyLicenseProvider.IWmiContext p2, [In] AssemblyLicenseProvider.IWmiCallResult p3 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int ExecMethodWithSink( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In, MarshalAs( UnmanagedType.BStr )] string p1, [In] int p2, [In] AssemblyLicenseProvider.IWmiContext p3, out AssemblyLicenseProvider.IWmiEventSink p4 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int ExecMethodAsyncCall( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In, MarshalAs( UnmanagedType.BStr )] string p1, [In] int p2, [In] AssemblyLicenseProvider.IWmiContext p3, [In] AssemblyLicenseProvider.IWmiCallResult p4 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int OpenNamespaceAsync( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In, MarshalAs( UnmanagedType.BStr )] string p1, [In] int p2, [In] AssemblyLicenseProvider.IWmiContext p3, out AssemblyLicenseProvider.IWmiEventSink p4 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int CancelCall( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In, MarshalAs( UnmanagedType.BStr )] string p1, [In] int p2, [In] AssemblyLicenseProvider.IWmiContext p3, [In] AssemblyLicenseProvider.IWmiCallResult p4 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int GetObjectWithResult( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In, MarshalAs( UnmanagedType.BStr )] string p1, [In] int p2, [In] AssemblyLicenseProvider.IWmiContext p3, [In] AssemblyLicenseProvider.IWmiObject p4, out AssemblyLicenseProvider.IWmiObject p5, out AssemblyLicenseProvider.IWmiEnumerator p6 );
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int SetSecurity( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In, MarshalAs( UnmanagedType.BStr )] string p1, [In] int p2, [In] AssemblyLicenseProvider.IWmiContext p3, [In] AssemblyLicenseProvider.IWmiObject p4, [In] AssemblyLicenseProvider.IWmiCallResult p5 );
		}

		/// <summary>
		/// Locator interface whose single method yields the services interface through its last out
		/// parameter.
		/// </summary>
		[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid( "dc12a687-737f-11cf-884d-00aa004b2e24" )]
		internal interface IWmiLocator
		{
			/// <summary>
			/// MarshalAs Interface passes the context as a plain interface pointer, and a null
			/// context becomes a null pointer.
			/// </summary>
			[MethodImpl( MethodImplOptions.PreserveSig )]
			int ConnectServer( [In, MarshalAs( UnmanagedType.BStr )] string p0, [In, MarshalAs( UnmanagedType.BStr )] string p1, [In, MarshalAs( UnmanagedType.BStr )] string p2, [In, MarshalAs( UnmanagedType.BStr )] string p3, [In] int p4, [In, MarshalAs( UnmanagedType.BStr )] string p5, [In, MarshalAs( UnmanagedType.Interface )] AssemblyLicenseProvider.IWmiContext p6, [MarshalAs( UnmanagedType.Interface )] out AssemblyLicenseProvider.IWmiServices p7 );
		}

		/// <summary>
		/// ComImport class with no body of its own: new WmiLocator() makes the runtime create the
		/// COM object registered under this GUID and return a wrapper that can be cast to
		/// IWmiLocator. Activation throws a COMException when no class is registered.
		/// </summary>
		[ComImport, Guid( "4590f811-1d3a-11d0-891f-00aa004b2e24" )]
		internal class WmiLocator : AssemblyLicenseProvider.IWmiLocator
		{
			/// <summary>
			/// InternalCall with extern leaves the body to the runtime, which forwards the call to
			/// the COM object. Parameter order and types must match the interface slot exactly.
			/// </summary>
			[MethodImpl( MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall )]
			public virtual extern int ConnectServer( [In, MarshalAs( UnmanagedType.BStr )] string networkResource, [In, MarshalAs( UnmanagedType.BStr )] string userName, [In, MarshalAs( UnmanagedType.BStr )] string userPassword, [In, MarshalAs( UnmanagedType.BStr )] string locale, [In] int wbemConnectOption, [In, MarshalAs( UnmanagedType.BStr )] string authority, [In] AssemblyLicenseProvider.IWmiContext ctx, out AssemblyLicenseProvider.IWmiServices wbemServices );
		}

		/// <summary>
		/// Struct with default sequential layout, so fields are marshalled in declaration order
		/// with native alignment. Reordering, adding or resizing any field shifts every later
		/// offset.
		/// </summary>
		internal struct ConnectionOptions
		{
			/// <summary>
			/// IntPtr fields are pointer-sized, so the struct's native size differs between 32-bit
			/// and 64-bit processes.
			/// </summary>
			public IntPtr m_ProxyAnnotation;
			public int m_ParserAnnotation;
			/// <summary>
			/// ByValTStr embeds a fixed 260-character buffer inline. Under the struct's default
			/// Ansi character set each character takes one byte. Longer strings are truncated and
			/// the last slot holds the terminator, so at most 259 characters survive.
			/// </summary>
			[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 260 )]
			public string databaseAnnotation;
			/// <summary>
			/// Same rule at 132 characters, so up to 131 characters fit.
			/// </summary>
			[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 132 )]
			public string m_TagAnnotation;
			public uint predicateAnnotation;
			/// <summary>
			/// ByValArray stores the bytes inline as a fixed 8-byte block rather than as a pointer
			/// to a managed array.
			/// </summary>
			[MarshalAs( UnmanagedType.ByValArray, SizeConst = 8 )]
			public byte[] printerAnnotation;
			public int schemaAnnotation;
			public uint _PublisherAnnotation;
			public uint m_IndexerAnnotation;
			public IntPtr customerAnnotation;
			/// <summary>
			/// WmiVariant fields are embedded by value, so that type's own layout decides where
			/// every later field lands.
			/// </summary>
			public AssemblyLicenseProvider.WmiVariant collectionAnnotation;
			public AssemblyLicenseProvider.WmiVariant m_ServerAnnotation;
			public AssemblyLicenseProvider.WmiVariant templateAnnotation;
			/// <summary>
			/// A bool without MarshalAs marshals as a 4-byte Win32 BOOL, not one byte, and the
			/// offsets of the fields after it depend on that width.
			/// </summary>
			public bool _QueueAnnotation;
			public AssemblyLicenseProvider.WmiVariant _ComposerAnnotation;
			public AssemblyLicenseProvider.WmiVariant listenerAnnotation;
			public int classAnnotation;
			public int _ExpressionAnnotation;
		}
	}
}
