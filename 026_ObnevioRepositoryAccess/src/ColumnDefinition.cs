using System;

namespace Obnevio.RepositoryAccess
{
  /// <summary>
  /// A description of a column in an entry listing.
  /// </summary>
  [Serializable]
  public class ColumnDefinition
  {
    /// <summary>
    /// Name of column
    /// </summary>
    public string Name { get; internal set; }

    /// <summary>
    /// Set from the column header byte of the listing stream.
    /// </summary>
    internal ColumnID id;
    /// <summary>
    /// Declared type from the header; each row value carries its own type byte, which decides how
    /// it is decoded.
    /// </summary>
    internal ColumnDataType type;

    /// <summary>
    /// Format of the value of the column
    /// </summary>
    public FieldFormat Format { get; internal set; }

    /// <summary>
    /// Original type of the field, before being converted to string.
    /// </summary>
    /// <remarks> The server converts all fields to string when retrieving metadata, so
    /// this field is only useful for creating a custom column and passing that to an entry listing
    /// without retrieving metadata. </remarks>
    public FieldType FieldType { get; internal set; }

    //\cond HIDDEN
    /// <summary>
    /// Format Pattern for date/time/timestamp formatting.
    /// </summary>
    /// <remarks> Currently deprecated. No longer used by the server. </remarks>
    public string FormatPattern { get; internal set; }


    /// <summary>
    /// Currency format for currency formatting.
    /// </summary>
    /// <remarks> Currently deprecated. No longer used by the server. </remarks>
    public string Currency { get; internal set; }
    /// \endcond

    /// <summary>
    /// Does this field allow multiple values per entry?
    /// </summary>
    /// <remarks> Only valid for entry listings returned from Obnevio Repository server 9.0 and
    /// forwards. </remarks>
    public bool IsMultiValued { get; internal set; }
  }
}
