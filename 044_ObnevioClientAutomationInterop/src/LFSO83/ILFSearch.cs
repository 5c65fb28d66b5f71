/*
 * Reads a COM search's found-object count and requests a result listing configured by a
 * listing-parameters object. This interface's GUID differs from those of the same-shaped search
 * interfaces in the sibling namespaces.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO83
{
	[ComImport]
	[Guid("3C26C3DE-2CED-4077-B216-DF251AE986B7")]
	[TypeIdentifier]
	public interface ILFSearch
	{
		[DispId(3)]
		int NumObjectsFound
		{
			[DispId(3)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(8)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		LFSearchResultListing GetSearchResultListing([In][MarshalAs(UnmanagedType.Interface)] LFSearchListingParams SearchListingParams, [In] int RowsToPreload);
	}
}
