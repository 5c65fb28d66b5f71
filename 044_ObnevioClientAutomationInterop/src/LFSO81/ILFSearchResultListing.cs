/*
 * Reads a COM search result listing, giving its row count and one cell value for a given row and
 * column type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO81
{
	[ComImport]
	[Guid("9B920AD1-58F2-4ADC-AB77-A297CC0764CC")]
	[TypeIdentifier]
	public interface ILFSearchResultListing
	{
		[DispId(1100)]
		int RowCount
		{
			[DispId(1100)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// IndexerName gives the indexer the CLR name DatumByColType. The VARIANT result arrives as
		/// object, so callers must cast it or check its runtime type.
		/// </summary>
		[IndexerName("DatumByColType")]
		[DispId(1207)]
		object this[[In] int Row, [In] Column_Type ColType]
		{
			[DispId(1207)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}
	}
}
