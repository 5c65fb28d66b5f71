/*
 * Exposes a COM database's name, returned as a BSTR and converted to a managed string, under this
 * namespace's own GUID.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO82
{
	[ComImport]
	[TypeIdentifier]
	[Guid("3DDB17B6-8732-4F38-BEC5-8F357A7B6CB9")]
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
