/*
 * Declares the COM database interface for this namespace, whose single member reads the database
 * name as a BSTR converted to a string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO83
{
	[TypeIdentifier]
	[ComImport]
	[Guid("603773E3-20F6-429E-983F-BE944112C8F2")]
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
