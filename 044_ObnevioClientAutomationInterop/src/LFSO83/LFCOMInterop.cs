/*
 * Declares COM interfaces for search result listings: one adds standard columns to a listing's
 * parameters, the other gives the row count and each cell by row and column type.
 */
namespace Obnevio.ClientAutomation.Interop.LFSO83
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// The interop type is embedded and matched to the COM interface by its GUID; calls go through
    /// IDispatch by DispId.
    /// </summary>
    [ComImport]
    [Guid("7C05295C-6AF8-4016-9387-5BBE0AD83CD7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface ILFSearchListingParams
    {
        [DispId(800)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddStandardColumn([In] Column_Type Type);

    }

    [ComImport]
    [Guid("AF6847F3-9B2A-481E-88A0-F391FCE4D174")]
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

        [IndexerName("DatumByColType")]
        [DispId(1207)]
        object this[[In] int Row, [In] Column_Type ColType]
        {
            [DispId(1207)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

    }
}
