/*
 * Reads a COM result listing: the row count, and cell values looked up by row and column type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Obnevio.ClientAutomation.Interop.LFSO82
{
	[ComImport]
	[TypeIdentifier]
	[Guid("74325FE9-223C-495A-8CFB-0268D62E150D")]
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
		/// The getter's return is marshaled from a VARIANT, so the managed object's type depends on
		/// the value the native side stores for that column.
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
