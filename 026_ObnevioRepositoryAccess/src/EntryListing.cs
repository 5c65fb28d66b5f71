/*
 * Declares the contract for a listing of repository entries that is read row by row, and for the
 * row view it hands out. A listing exposes its columns and a cursor that MoveNext advances and
 * EndOfListing reports on. It also has a row cache, handled through CacheLimit, IsRowLoaded,
 * ClearCache and RemoveFromCache, and a set of marked rows. A cell value can be addressed by
 * column number, field name or SystemColumn, and IEntryListingRow offers the same three ways
 * within one row, with IEntryListing leading back to its listing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

#pragma warning disable 1591

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Inherits both the generic and the non-generic IEnumerable plus IDisposable, so an
    /// implementer must supply two enumerators and a Dispose method in addition to Close.
    /// </summary>
    public interface IEntryListingBase : IEnumerable, IDisposable, IEnumerable<EntryListingRow>
    {
        int CacheLimit { get; set; }

        int ColumnCount { get; }

        IList<ColumnSpecifier> Columns { get; }

        int CurrentRowNumber { get; }

        bool EndOfListing { get; }

        EntryCounts EntryCounts { get; }

        /// <summary>
        ///     Get the type of entry listing that this entry listing object is.
        /// </summary>
        EntryListingType EntryListingType { get; }

        IList<int> MarkedEntryIds { get; }

        int MarkedRowCount { get; }

        IList<int> MarkedRows { get; }

        int MaxRowsRequested { get; set; }

        int MinRowsRequested { get; set; }

        int RowCount { get; }

        int RowsCount { get; }

        ISession Session { get; }

        EntryListingBaseSettings Settings { get; }

        void ClearCache();

        void Close();

        ColumnSpecifier GetColumn(int columnNumber);

        /// <summary>
        /// Both GetColumnNumber overloads return an int of the same kind that GetColumn, GetDatum
        /// and GetDatumAsString take as columnNumber.
        /// </summary>
        int GetColumnNumber(string fieldName);

        int GetColumnNumber(SystemColumn columnType);

        object GetDatum(int rowNumber, int columnNumber);

        object GetDatum(int rowNumber, string fieldName);

        object GetDatum(int rowNumber, SystemColumn columnType);

        string GetDatumAsString(int rowNumber, int columnNumber);

        string GetDatumAsString(int rowNumber, string fieldName);

        string GetDatumAsString(int rowNumber, SystemColumn columnType);

        IEntryInfo GetEntryInfo(int rowNumber);

        ColumnDefinition GetFieldColumnDefinition(string fieldName);

        /// <summary>
        /// Has the signature of ISerializable.GetObjectData, but ISerializable is not among this
        /// interface's bases, so here it is an ordinary member of this contract.
        /// </summary>
        void GetObjectData(SerializationInfo info, StreamingContext context);

        IEntryListingRow GetRowData(int rowNumber);

        int GetRowNumberForName(string prefix, int startRow);

        IEntryListingRow[] GetRowsData(int rowNumber, int maxRows);

        int GetValueCount(int rowNumber, string fieldName);

        bool IsColumnPresent(SystemColumn columnType);

        /// <summary>
        /// Marks can be checked by entry id or by row number, and MarkedEntryIds and MarkedRows
        /// list them in those two forms.
        /// </summary>
        bool IsEntryMarked(int entryId);

        bool IsRowLoaded(int rowNumber);

        bool IsRowMarked(int rowNumber);

        void MarkAllRows();

        void MarkRow(int rowNumber);

        bool MoveNext();

        void RemoveFromCache(int rowNumber, int count);

        void UnmarkAllRows();

        bool UnmarkRow(int rowNumber);
    }

    public interface IEntryListingRow
    {
        /// <summary>
        /// The three indexers match the three ways of naming a column in the listing's GetDatum
        /// overloads, but take only the column.
        /// </summary>
        object this[int index] { get; }

        object this[string fieldName] { get; }

        object this[SystemColumn columnType] { get; }

        IEntryListingBase IEntryListing { get; }

        int Length { get; }

        /// <summary>
        /// returns the count of field values for the given column.
        /// </summary>
        /// <param name="column">the column number to examine</param>
        /// <returns>returns the count of field values for the given column.</returns>
        int GetColValueCount(int column);

        string GetDatumAsString(int column);

        string GetDatumAsString(string fieldName);

        string GetDatumAsString(SystemColumn columnType);
    }
}

#pragma warning restore 1591
