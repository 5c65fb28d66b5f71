/*
 * Lets callers read a COM search's found-object count and obtain a result listing from a
 * listing-parameters object. The row-preload count is passed through as an int.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO82
{
	[ComImport]
	[Guid("FBC9A4ED-9B81-45DC-B998-CB6E72034012")]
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

		/// <summary>
		/// Both interface-typed parameters and the return value cross as COM interface pointers,
		/// not managed copies.
		/// </summary>
		[DispId(8)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		LFSearchResultListing GetSearchResultListing([In][MarshalAs(UnmanagedType.Interface)] LFSearchListingParams SearchListingParams, [In] int RowsToPreload);
	}
}
