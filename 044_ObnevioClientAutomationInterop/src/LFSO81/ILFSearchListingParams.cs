/*
 * Declares a COM interface for configuring a search listing by adding standard columns, chosen by
 * their Column_Type value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO81
{
	[ComImport]
	[Guid("514AD497-2CCF-4072-9337-5C45AE7491BD")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeIdentifier]
	public interface ILFSearchListingParams
	{
		/// <summary>
		/// Because the interface is dispatch-only, this call is made through IDispatch using
		/// dispatch ID 800.
		/// </summary>
		[DispId(800)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AddStandardColumn([In] Column_Type Type);
	}
}
