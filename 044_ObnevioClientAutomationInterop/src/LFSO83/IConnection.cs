/*
 * Declares a COM connection interface with the same shape as the other connection interfaces but
 * its own GUID. It reads the database and user name, sets the user name, and clones from a
 * serialized connection.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO83
{
	[ComImport]
	[TypeIdentifier]
	[Guid("D7CB722E-30EA-4BE7-A4BB-88A90A4E5360")]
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

		/// <summary>
		/// pVal crosses as an IUnknown pointer, so any object compiles here and no type check runs
		/// on the managed side before the call.
		/// </summary>
		[DispId(32)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CloneFromSerializedConnection([In][MarshalAs(UnmanagedType.IUnknown)] object pVal);
	}
}
