using Obnevio.RepositoryAccess.Common;
using System;

namespace Obnevio.RepositoryAccess
{
  /// <summary>
  /// One row of data in an entry listing
  /// </summary>
  [Serializable]
  public sealed class EntryListingRow : IEntryListingRow
  {
    /// <summary>
    /// Contains the datum of each column in the result set.
    /// </summary>
    internal ColumnValue[] data;

    /// <summary>
    /// Gets the entry listing that this entry listing row belongs to.
    /// </summary>
    public EntryListingBase EntryListing
    {
      get { return listing_; }

      private set { listing_ = value; }
    }

    /// <summary>
    /// The listing is not serialized; after deserializing, listing_ is null and the name and column
    /// lookups fail.
    /// </summary>
    [NonSerialized]
    private EntryListingBase listing_;

    IEntryListingBase IEntryListingRow.IEntryListing
    {
      get { return listing_; }
    }

    /// <summary>
    /// Length returns the number of columns there are in the row
    /// </summary>
    public int Length
    {
      get { return data.Length; }
    }

    /// <summary>
    /// Accessor to the value of the insert column.
    /// </summary>
    /// <param name="index">Index of the column (0 based).</param>
    public object this[int index]
    {
      // index is 0-based, unlike GetDatumAsString and GetColValueCount.
      get { return data[index].value; }
    }

    /// <summary>
    /// Accessor to the value of the insert column.
    /// </summary>
    /// <param name="fieldName">The name of the field whose value to retrieve.</param>
    public object this[string fieldName]
    {
      // GetColumnNumber gives a 1-based number, and subtracting 1 makes it the array index.
      get { return data[listing_.GetColumnNumber(fieldName) - 1].value; }
    }

    /// <summary>
    /// Get the number of values of a column, so you know when to call GetDatumAsString().
    /// </summary>
    /// <param name="column">Column number</param>
    /// <returns>Number of values to retrieve.</returns>
    public int GetColValueCount(int column)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      if (column < 1 || column > data.Length)
      {
        throw new ArgumentOutOfRangeException(nameof(column));
      }
      // 0 for a null cell, 1 for a single value, or the count sent for a multi-valued column.
      return data[column - 1].valueCount;
    }
    /// <summary>
    /// Get a specific field value in the row.
    /// </summary>
    /// <remarks>Only returns standard system fields along with custom fields. Does not
    /// return calculated values.  Returns instances of bool, int, double, decimal,
    /// string, DateTime, or Guid.</remarks>
    /// <param name="columnType">SystemColumn indicating the field to get the value for.</param>
    /// <returns>The value as a type specific to the datum or null.</returns>
    public object this[SystemColumn columnType]
    {
      get
      {
        return data[(int)listing_.GetColumnNumber(columnType) - 1].value;
      }
    }

    /// <summary>
    /// Returns the index-th (1-based) datum as an appropriately-formatted
    /// string.
    /// </summary>
    /// <param name="column">Column number</param>
    /// <returns>Datum of a specific column formatted as a string.</returns>
    public string GetDatumAsString(int column)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (column < 1 || column > data.Length)
      {
        throw new ArgumentOutOfRangeException(nameof(column));
      }
      // The listing formats the value, so output follows its column definitions.
      return listing_.GetDatumByColumnAsString(this, column - 1);
    }

    /// <summary>
    /// Returns the fieldName datum as an appropriately-formatted
    /// string.
    /// </summary>
    /// <param name="fieldName">Name of the field to get formatted as a string.</param>
    /// <returns>Datum of specified field formatted as a string.</returns>
    public string GetDatumAsString(string fieldName)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (string.IsNullOrEmpty(fieldName))
        throw new ArgumentException("Field name cannot be null or empty.", nameof(fieldName));
      return listing_.GetFieldDatumAsString(this, fieldName);
    }

    /// <summary>
    /// Returns the standard column datum as an appropriately-formatted
    /// string.
    /// </summary>
    /// <param name="columnType">ColumnType of the column to get formatted as a string.</param>
    /// <returns>Datum of specified; column formatted as a string.</returns>
    public string GetDatumAsString(SystemColumn columnType)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      return listing_.GetStandardDatumAsString(this, columnType);
    }

    /// <summary>
    /// Constructor which is aware of an entry listing and a set of columns
    /// </summary>
    /// <param name="listing">The entry list associated with this entry listing row</param>
    /// <param name="data">Fields returned from the server for this row</param>
    internal EntryListingRow(
        EntryListingBase listing,
        ColumnValue[] data)
    {
      this.EntryListing = listing;
      this.data = data;
    }

  }
}
