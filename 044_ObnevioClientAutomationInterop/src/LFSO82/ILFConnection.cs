/*
 * Declares the same connection members as the LFSO81 namespace under a different GUID, so the two
 * interfaces are not type-equivalent and objects cannot be cast between them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO82
{
	[ComImport]
	[TypeIdentifier]
	[Guid("4E13DC72-3A65-4658-8BDD-DD33EE64385F")]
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
			// The setter marshals the managed string to a BSTR on the way in, and the getter
			// converts the returned BSTR back to a string.
			[DispId(3)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// The argument is marshaled as a raw IUnknown pointer, so the managed signature accepts
		/// any object without a compile-time type check.
		/// </summary>
		[DispId(32)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CloneFromSerializedConnection([In][MarshalAs(UnmanagedType.IUnknown)] object pVal);
	}
}
