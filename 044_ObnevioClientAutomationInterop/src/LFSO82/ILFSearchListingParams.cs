/*
 * Adds standard columns to a COM search listing configuration. Each column is identified by a
 * Column_Type value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO82
{
	[ComImport]
	[TypeIdentifier]
	[Guid("11CF33D0-C3E3-4FE2-AE90-9176E8335E19")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ILFSearchListingParams
	{
		/// <summary>
		/// With an IDispatch-only interface, this call is bound by dispatch ID 800 at run time.
		/// </summary>
		[DispId(800)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AddStandardColumn([In] Column_Type Type);
	}
}
