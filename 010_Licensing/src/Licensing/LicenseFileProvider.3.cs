using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System;

namespace Licensing
{
	internal partial class LicenseFileProvider : LicenseProvider
	{
		#region com interop

		#region IServerLocator interface

		/// <summary>
		/// With InterfaceIsIUnknown, declaration order alone fixes each method's vtable slot, and
		/// the Guid must match the native interface ID. Adding, removing or reordering members
		/// makes calls land in the wrong slot.
		/// </summary>
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[System.Runtime.InteropServices.Guid("dc12a687-737f-11cf-884d-00aa004b2e24")]
		internal interface IServerLocator
		{
			/// <summary>
			/// PreserveSig returns the HRESULT as an int instead of throwing. A negative value
			/// means failure, and p7 must not be used then.
			/// </summary>
			[PreserveSig]
			int ConnectServer(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p1, 
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p2, 
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p3, 
				[In]
				int p4, 
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p5, 
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
				LicenseFileProvider.ConnectionContext p6, 
				[MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
				out LicenseFileProvider.IConnectionService p7);
		}

		#endregion

		#region IConnectionService interface

		/// <summary>
		/// Slots follow declaration order exactly, so every member has to stay in place, used or
		/// not, for later slots to line up.
		/// </summary>
		[System.Runtime.InteropServices.Guid("9556dc99-828c-11cf-a37e-00aa003240c7")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[ComImport]
		internal interface IConnectionService
		{
			/// <summary>
			/// Every member here returns the raw HRESULT as an int. No exception is raised on
			/// failure, so callers must check the value themselves.
			/// </summary>
			[PreserveSig]
			int ExecuteQuery(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				out LicenseFileProvider.IConnectionService p3, 
				out LicenseFileProvider.ServiceProxy p4);

			[PreserveSig]
			int ApplyContext(
				[In]
				LicenseFileProvider.ResultSink p0);

			[PreserveSig]
			int NextItem(
				[In]
				int p0, 
				out LicenseFileProvider.ResultSink p1);

			[PreserveSig]
			int ExecMethod(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				out LicenseFileProvider.ObjectPath p3, 
				out LicenseFileProvider.ServiceProxy p4);

			[PreserveSig]
			int PutObject(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				[In]
				LicenseFileProvider.ResultSink p3);
			
			[PreserveSig]
			int GetObjectByPath(
				[In]
				LicenseFileProvider.ObjectPath p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				out LicenseFileProvider.ServiceProxy p3);

			[PreserveSig]
			int PutObjectAsync(
				[In]
				LicenseFileProvider.ObjectPath p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				[In]
				LicenseFileProvider.ResultSink p3);

			[PreserveSig]
			int GetClass(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				out LicenseFileProvider.ServiceProxy p3);

			[PreserveSig]
			int DeleteObject(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				[In]
				LicenseFileProvider.ResultSink p3);

			[PreserveSig]
			int CreateInstance(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				out LicenseFileProvider.ResultHandle p3);

			[PreserveSig]
			int DeleteClass(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				[In]
				LicenseFileProvider.ResultSink p3);

			[PreserveSig]
			int GetInstances(
				[In]
				LicenseFileProvider.ObjectPath p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				out LicenseFileProvider.ServiceProxy p3);

			[PreserveSig]
			int CreateClass(
				[In]
				LicenseFileProvider.ObjectPath p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				[In]
				LicenseFileProvider.ResultSink p3);

			[PreserveSig]
			int OpenNamespace(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				out LicenseFileProvider.ServiceProxy p3);

			[PreserveSig]
			int CancelAsync(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				[In]
				LicenseFileProvider.ResultSink p3);

			[PreserveSig]
			int GetChildren(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				out LicenseFileProvider.ResultHandle p3);

			[PreserveSig]
			int CreateInstanceEnumAsync(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In]
				int p1, 
				[In]
				LicenseFileProvider.ConnectionContext p2, 
				[In]
				LicenseFileProvider.ResultSink p3);
		
			[PreserveSig]
			int ExecQueryAsync(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p1, 
				[In]
				int p2, 
				[In]
				LicenseFileProvider.ConnectionContext p3, 
				out LicenseFileProvider.ResultHandle p4);

			[PreserveSig]
			int ExecMethodAsync(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p1, 
				[In]
				int p2, 
				[In]
				LicenseFileProvider.ConnectionContext p3, 
				[In]
				LicenseFileProvider.ResultSink p4);

			[PreserveSig]
			int ExecNotificationQuery(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p1, 
				[In]
				int p2, 
				[In]
				LicenseFileProvider.ConnectionContext p3, 
				out LicenseFileProvider.ResultHandle p4);

			[PreserveSig]
			int ExecNotificationQueryAsync(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p1, 
				[In]
				int p2, 
				[In]
				LicenseFileProvider.ConnectionContext p3, 
				[In]
				LicenseFileProvider.ResultSink p4);

			[PreserveSig]
			int ExecMethodWithOutput(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p1, 
				[In]
				int p2, 
				[In]
				LicenseFileProvider.ConnectionContext p3, 
				[In]
				LicenseFileProvider.ObjectPath p4, 
				out LicenseFileProvider.ObjectPath p5, 
				out LicenseFileProvider.ServiceProxy p6);

			[PreserveSig]
			int ExecMethodAsyncWithSink(
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p0, 
				[In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
				string p1, 
				[In]
				int p2, 
				[In]
				LicenseFileProvider.ConnectionContext p3, 
				[In]
				LicenseFileProvider.ObjectPath p4, 
				[In]
				LicenseFileProvider.ResultSink p5);
		}

		#endregion

		#region ServerLocatorClass class
		/// <summary>
		/// ComImport class with a class ID: creating it with new has COM create the native object,
		/// and the extern members are called on it through the interface.
		/// </summary>
		[ComImport]
		[System.Runtime.InteropServices.Guid("4590f811-1d3a-11d0-891f-00aa004b2e24")]
		internal class ServerLocatorClass : LicenseFileProvider.IServerLocator
		{
			/// <summary>
			/// The runtime supplies the body; PreserveSig hands back the HRESULT unchanged.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
			public virtual extern int ConnectServer(string networkResource, string userName, string userPassword, string locale, int wbemConnectOption, string authority, LicenseFileProvider.ConnectionContext ctx, out LicenseFileProvider.IConnectionService wbemServices);
		}

		#endregion

		#endregion // com interop

		#region internal struct
		/// <summary>
		/// Default sequential layout: field order, types and sizes must match the native structure
		/// byte for byte. Adding or moving a field shifts every later offset.
		/// </summary>
		internal struct ConfigBlock
		{
			/// <summary>
			/// Pointer-sized, so the struct's size and all later offsets differ between 32-bit and
			/// 64-bit processes.
			/// </summary>
			public IntPtr listenerResolver;
			public int paramsResolver;
			/// <summary>
			/// Fixed inline buffer of 260 characters, terminator included. Longer strings are cut
			/// off when marshalled.
			/// </summary>
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 260)]
			public string _CustomerResolver;
			/// <summary>
			/// Fixed inline buffer of 132 characters, terminator included. Longer strings are cut
			/// off when marshalled.
			/// </summary>
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 132)]
			public string m_InterpreterResolver;
			public uint specificationResolver;
			/// <summary>
			/// Inline array of exactly 8 bytes, so the managed array must hold 8 elements when
			/// marshalled.
			/// </summary>
			[System.Runtime.InteropServices.MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] regResolver;
			public int m_StructResolver;
			public uint exceptionResolver;
			public uint callbackResolver;
			public IntPtr m_BaseResolver;
			public LicenseFileProvider.HandleRef m_IteratorResolver;
			public LicenseFileProvider.HandleRef m_ErrorResolver;
			public LicenseFileProvider.HandleRef parserResolver;
			/// <summary>
			/// A plain bool in a struct is marshalled as a 4-byte value, which the native layout
			/// must expect.
			/// </summary>
			public bool m_CollectionResolver;
			public LicenseFileProvider.HandleRef queueResolver;
			public LicenseFileProvider.HandleRef _SchemaResolver;
			public int _TokenizerResolver;
			public int _ConfigResolver;
		}
		#endregion

	}
}
