/*
 * Declares the COM database interface, whose only member reads the database name as a BSTR that is
 * marshaled to a .NET string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO81
{
	[ComImport]
	[TypeIdentifier]
	[Guid("54AF05DD-215F-43A6-9D44-7B19B11ECDC0")]
	public interface ILFDatabase
	{
		[DispId(22)]
		string Name
		{
			[DispId(22)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}
}
