/*
 * Exposes a COM connection to managed code: reading its database object and user name, setting the
 * user name, and cloning the connection from a serialized connection object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO81
{
	/// <summary>
	/// TypeIdentifier with this GUID makes the type equivalent to other interfaces that declare the
	/// same GUID, so objects can be shared without a common interop assembly.
	/// </summary>
	[ComImport]
	[TypeIdentifier]
	[Guid("DA2A1539-10C9-46A5-B566-C5FF2E026BA8")]
	public interface ILFConnection
	{
		[DispId(1800)]
		LFDatabase Database
		{
			[DispId(1800)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(3)]
		string UserName
		{
			[DispId(3)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[DispId(3)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(32)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CloneFromSerializedConnection([In][MarshalAs(UnmanagedType.IUnknown)] object pVal);
	}
}
