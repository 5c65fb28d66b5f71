/*
 * Wraps a COM search so callers can read how many objects it found and then request a result
 * listing shaped by a listing-parameters object. Both of those types are passed as COM interface
 * pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO81
{
	[ComImport]
	[Guid("027C1542-3702-4050-9EB5-B16639B126E3")]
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
