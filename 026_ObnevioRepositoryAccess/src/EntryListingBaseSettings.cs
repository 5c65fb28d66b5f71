using Obnevio.RepositoryAccess.Common;
using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
  /// <summary>
  /// Base settings information to pass to EntryListing functions
  /// </summary>
  [Serializable]
  public class EntryListingBaseSettings
  {
    /// <summary>
    /// Columns to include in the entry listing.
    /// </summary>
    internal List<ColumnSpecifier> columns;

    /// <summary>
    /// Columns and sort directions to use for sorting the entry listing.
    /// </summary>
    internal List<KeyValuePair<ColumnSpecifier, SortDirection>> columnSorts;

    /// <summary>
    /// Direction of the first sort column; Ascending if there are no sorting columns.
    /// </summary>
    public SortDirection SortDirection
    {
      get
      {
        // With no sort rules the getter reports Ascending without adding a rule, so reading this
        // property never changes the sort list.
        if (columnSorts.Count == 0)
        {
          return SortDirection.Ascending;
        }
        return columnSorts[0].Value;
      }

      set
      {
        // Setting a direction on an empty list creates a DisplayName rule, so the listing gains a
        // sort column as a side effect.
        if (columnSorts.Count == 0)
        {
          columnSorts.Add(new KeyValuePair<ColumnSpecifier, SortDirection>(new ColumnSpecifier(SystemColumn.DisplayName), value));
        }
        else
        {
          // KeyValuePair is immutable, so the first rule is replaced by a new pair that keeps its
          // column and takes the new direction.
          columnSorts[0] = new KeyValuePair<ColumnSpecifier, SortDirection>(columnSorts[0].Key, value);
        }
      }
    }

    /// <summary>
    /// DisplayName is default if no sorting columns.
    /// </summary>
    public ColumnSpecifier SortColumn
    {
      get
      {
        if (columnSorts.Count == 0)
        {
          // Returns a new DisplayName specifier each time; it is not stored, so SortColumnCount
          // stays zero.
          return new ColumnSpecifier(SystemColumn.DisplayName);
        }
        return columnSorts[0].Key;
      }

      set
      {
        // Assigning null clears every sort rule, not only the first one.
        if (value == null)
        {
          columnSorts.Clear();
        }
        else if (columnSorts.Count == 0)
        {
          // A new first rule always starts Ascending; set SortDirection afterwards to change it.
          columnSorts.Add(new KeyValuePair<ColumnSpecifier, SortDirection>(value, SortDirection.Ascending));
        }
        else
        {
          // Replaces only the column of the first rule and keeps its direction; later rules stay
          // as they are.
          columnSorts[0] = new KeyValuePair<ColumnSpecifier, SortDirection>(value, columnSorts[0].Value);
        }
      }
    }

    /// <summary>
    /// Get a SortColumn/SortDirection pair by index.
    /// </summary>
    /// <param name="index">Index of the sort column-direction pair.</param>
    /// <returns>Sort Column-direction pair object.</returns>
    public KeyValuePair<ColumnSpecifier, SortDirection> this[int index]
    {
      get
      {
        // Index is 0-based, unlike the 1-based column numbers used elsewhere; out of range throws
        // ArgumentOutOfRangeException from List.
        return columnSorts[index];
      }
      set
      {
        // Writes the pair as given, with no duplicate check, so the same column can end up in two
        // rules.
        columnSorts[index] = value;
      }
    }

    /// <summary>
    /// Number of sort columns.
    /// </summary>
    public int SortColumnCount { get { return columnSorts.Count; } }

    /// <summary>
    /// Type of cursor to use for this listing.
    /// </summary>
    private ListingCursorType listingType;

    /// <summary>
    /// Type of cursor to use for this listing.
    /// </summary>
    public ListingCursorType CursorType
    {
      get
      {
        return listingType;
      }
      set
      {
        listingType = value;
      }
    }

    /// <summary>
    /// Rule to follow if the sort column has repeated values.
    /// </summary>
    private ForwardCursorAdvancementRule advancementRule = ForwardCursorAdvancementRule.StrictlyIncremental;

    /// <summary>
    /// Rule to follow if the sort column has repeated values.
    /// </summary>
    public ForwardCursorAdvancementRule AdvancementRule
    {
      get
      {
        return advancementRule;
      }
      set
      {
        advancementRule = value;
      }
    }

    /// <summary>
    /// This is a command which can be used to indicate if the entry listing
    /// build should follow shortcuts or return the accurate information
    /// about the shortcut.
    /// </summary>
    public bool FollowShortcuts { get; set; }

    /// <summary>
    /// This is a command which can be used to indicate if the retrieve should
    /// omit the old version of the entries.
    /// </summary>
    public bool OmitOldVersions { get; set; }

    /// <summary>
    /// This is a command which can be used to indicate if the entry listing
    /// should include shortcuts.
    /// </summary>
    public bool IncludeShortcuts { get; set; }

    /// <summary>
    /// This is command to indicate if the entry listing should be
    /// grouped by entry type (where all the folders appear first
    /// followed by documents in the listing). The default value is
    /// false which does not group the results by entry type.
    /// </summary>
    public bool GroupByEntryType { get; set; }

    /// <summary>
    /// This filter will return only the entry types that are included
    /// in the filter.
    /// </summary>
    public EntryTypeFilter EntryFilter { get; set; }

    /// <summary>
    /// Is the entry listing object exempt from the connection's auto-close functionality
    /// </summary>
    public bool ExemptAutoClose { get; set; }

    /// <summary>
    /// This controls if the entry listing will return the count of entries 
    /// under all folders in the entry listing. By default the property is 
    /// false (no entry count).
    /// </summary>
    public bool ReturnEntryCounts { get; set; }

    /// <summary>
    /// The columns of information retrieved for the entries.
    /// </summary>
    public System.Collections.Generic.IList<ColumnSpecifier> Columns
    {
      get
      {
        // The wrapper is read-only but live: later AddColumn and RemoveColumn calls show through
        // it.
        return columns.AsReadOnly();
      }
    }

    /// <summary>
    /// Number of fields to retrieve in the entry listing.
    /// </summary>
    public int ColumnCount { get { return columns.Count; } }

    /// <summary>
    /// Initialize a new EntryListingBaseSettings with standard columns.
    /// </summary>
    protected EntryListingBaseSettings()
    {
      // Starts empty; the capacity of 8 only presizes the list, and callers add columns
      // themselves.
      columns = new List<ColumnSpecifier>(8);
      columnSorts = new List<KeyValuePair<ColumnSpecifier, SortDirection>>();
      // Every entry type is returned until a caller narrows the filter.
      EntryFilter = EntryTypeFilter.AllTypes;
      OmitOldVersions = false;
      ExemptAutoClose = false;
    }

    /// <summary>
    /// Add a standard column to the retrieved columns if not
    /// already there.
    /// </summary>
    /// <param name="columnType">Standard column to add.</param>
    /// <returns>True if added (not a duplicate)</returns>
    public bool AddColumn(SystemColumn columnType)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (columnType == SystemColumn.Invalid)
      {
        // Invalid is rejected here, before any ColumnSpecifier is built from it.
        throw new ArgumentException("System column is invalid.", nameof(columnType));
      }
      return AddColumn(new ColumnSpecifier(columnType));
    }

    /// <summary>
    /// Add a field column to the retrieved columns if not
    /// already there.
    /// </summary>
    /// <param name="fieldName">Split-piece of field name</param>
    /// <returns>True if added (not a duplicate)</returns>
    public bool AddColumn(string fieldName)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (string.IsNullOrEmpty(fieldName))
        throw new ArgumentException("Field name cannot be null or empty.", nameof(fieldName));
      return AddColumn(new ColumnSpecifier(fieldName));
    }

    /// <summary>
    /// Add a field column to the retrieved columns if not
    /// already there.
    /// </summary>
    /// <param name="fieldInfo">Field information for the field to add</param>
    /// <returns>True if added (not a duplicate)</returns>
    public bool AddColumn(FieldInfo fieldInfo)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (fieldInfo == null)
      {
        throw new ArgumentNullException(nameof(fieldInfo));
      }
      // A field not yet saved on the server has no server name the listing could ask for.
      if (fieldInfo.IsNew)
        throw new ArgumentException("The field must first exist in the server.", nameof(fieldInfo));
      return AddColumn(fieldInfo.Name);
    }

    /// \cond INTERNAL
    /// <summary>
    /// Add a column to the retrieved columns if not
    /// already there (internal version).
    /// </summary>
    /// <param name="column">Column information to add</param>
    /// <returns>True if added (not a duplicate)</returns>
    public bool AddColumn(ColumnSpecifier column)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (column == null)
      {
        throw new ArgumentNullException(nameof(column));
      }

      // Duplicates are found through ColumnSpecifier equality, so a column is held at most once
      // and a second add returns false.
      if (columns.Contains(column))
        return false;
      columns.Add(column);
      return true;
    }
    /// \endcond

    /// <summary>
    /// Add a collection of standard columns to the retrieved columns if not
    /// already there.
    /// </summary>
    /// <param name="columnTypes">Collection of columns to add</param>
    /// <returns>Number of columns added</returns>
    public int AddColumns(IEnumerable<SystemColumn> columnTypes)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      int retVal = 0;
      if (columnTypes == null)
      {
        throw new ArgumentNullException(nameof(columnTypes));

      }
      // The count covers only new columns; on an Invalid value the exception stops the loop, and
      // columns added earlier stay.
      foreach (SystemColumn col in columnTypes)
      {
        if (AddColumn(col))
          ++retVal;
      }
      return retVal;
    }

    /// <summary>
    /// Add a collection of field columns to the retrieved columns if not
    /// already there.
    /// </summary>
    /// <param name="fieldNames">Collection of Split-pieces of field names to add</param>
    /// <returns>Number of columns added</returns>
    public int AddColumns(IEnumerable<string> fieldNames)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      int retVal = 0;
      if (fieldNames == null)
      {
        throw new ArgumentNullException(nameof(fieldNames));

      }
      // A null or empty name throws partway through, and names added before it stay.
      foreach (var col in fieldNames)
      {
        if (AddColumn(col))
          ++retVal;
      }
      return retVal;
    }

    /// <summary>
    /// Remove a specific column from the retrieved columns if present.
    /// </summary>
    /// <param name="columnType">Column type to remove</param>
    /// <returns>True for successful removal</returns>
    public bool RemoveColumn(SystemColumn columnType)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (columnType == SystemColumn.Invalid)
      {
        // This throws ArgumentOutOfRangeException, while AddColumn throws ArgumentException for
        // the same Invalid value.
        throw new ArgumentOutOfRangeException(nameof(columnType), "System column is invalid.");
      }
      return RemoveColumn(new ColumnSpecifier(columnType));
    }

    /// <summary>
    /// Remove a specific column from the retrieved columns if present.
    /// </summary>
    /// <param name="fieldName">Split-piece of field name to remove</param>
    /// <returns>True for successful removal</returns>
    public bool RemoveColumn(string fieldName)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (string.IsNullOrEmpty(fieldName))
        throw new ArgumentException("Field Name cannot be null or empty.", nameof(fieldName));

      return RemoveColumn(new ColumnSpecifier(fieldName));
    }

    /// <summary>
    /// Remove a specific column from the retrieved columns if present.
    /// </summary>
    /// <param name="fieldInfo">Information on the field to remove</param>
    /// <returns>True for successful removal</returns>
    public bool RemoveColumn(FieldInfo fieldInfo)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (fieldInfo == null)
      {
        throw new ArgumentNullException(nameof(fieldInfo));
      }

      if (fieldInfo.IsNew)
        throw new ArgumentException("The field must first exist in the server.", nameof(fieldInfo));

      return RemoveColumn(fieldInfo.Name);
    }

    /// \cond INTERNAL
    /// <summary>
    /// Remove a specific column from the retrieved columns if present.
    /// </summary>
    /// <param name="column">Identification of column to remove</param>
    /// <returns>True for successful removal</returns>
    public bool RemoveColumn(ColumnSpecifier column)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (column == null)
      {
        throw new ArgumentNullException(nameof(column));
      }

      // Returns false when the column is absent; only the first match is removed.
      return columns.Remove(column);
    }
    /// \endcond

    /// <summary>
    /// Remove a specific column from the retrieved columns by column number.
    /// </summary>
    /// <param name="columnNumber">Column number to remove</param>
    public void RemoveColumn(int columnNumber)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // columnNumber is 1-based: 1 is the first column and Count is the last.
      if (columnNumber < 1 || columnNumber > columns.Count)
      {
        throw new ArgumentOutOfRangeException(nameof(columnNumber));
      }
      // Removing a column does not remove sort rules that name it.
      columns.RemoveAt(columnNumber - 1);
    }

    /// <summary>
    /// Specify a current column as the sort column in ascending order.
    /// </summary>
    /// <param name="columnType">Standard column to sort</param>
    public void SetSortColumn(SystemColumn columnType)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      SetSortColumn(columnType, SortDirection.Ascending);
    }

    /// <summary>
    /// Specify a current column as the sort column.
    /// </summary>
    /// <param name="columnType">Standard column to sort</param>
    /// <param name="sortDir">Direction to sort</param>
    public void SetSortColumn(SystemColumn columnType, SortDirection sortDir)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (columnType == SystemColumn.Invalid)
      {
        throw new ArgumentOutOfRangeException(nameof(columnType), "System Column is invalid.");
      }

      SetSortColumn(new ColumnSpecifier(columnType), sortDir);
    }

    /// <summary>
    /// Specify a current column as the sort column in ascending order.
    /// </summary>
    /// <param name="fieldName">Split-piece of field name used to sort</param>
    public void SetSortColumn(string fieldName)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      SetSortColumn(fieldName, SortDirection.Ascending);
    }

    /// <summary>
    /// Specify a current column as the sort column
    /// </summary>
    /// <param name="fieldName">Split-piece of field name used to sort</param>
    /// <param name="sortDir">Direction to sort</param>
    public void SetSortColumn(string fieldName, SortDirection sortDir)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (string.IsNullOrEmpty(fieldName))
        throw new ArgumentException("Field name cannot be null or empty.", nameof(fieldName));
      SetSortColumn(new ColumnSpecifier(fieldName), sortDir);
    }

    /// <summary>
    /// Specify a current column as the sort column in ascending order.
    /// </summary>
    /// <param name="columnNumber">Index of column to use as the sort column (1-based)</param>
    public void SetSortColumn(int columnNumber)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      SetSortColumn(columnNumber, SortDirection.Ascending);
    }

    /// <summary>
    /// Specify a current column as the sort column in ascending order.
    /// </summary>
    /// <param name="columnNumber">Index of column to use as the sort column (1-based)</param>
    /// <param name="sortDir">Direction to sort</param>
    public void SetSortColumn(int columnNumber, SortDirection sortDir)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (columnNumber < 1 || columnNumber > columns.Count)
      {
        throw new ArgumentOutOfRangeException(nameof(columnNumber));
      }
      // Converts the 1-based number to the 0-based list index; with 3 columns, 3 maps to
      // columns[2].
      SetSortColumn(columns[columnNumber - 1], sortDir);
    }

    /// \cond INTERNAL
    /// <summary>
    /// Specify a current column as the sort column in ascending order.
    /// </summary>
    /// <param name="column">Column to use as sort column</param>
    public void SetSortColumn(ColumnSpecifier column)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      SetSortColumn(column, SortDirection.Ascending);
    }
    /// \endcond

    /// \cond INTERNAL
    /// <summary>
    /// Specify a current column as the sort column.
    /// </summary>
    /// <param name="column">Column to use as sort column</param>
    /// <param name="sortDir">Direction to sort</param>
    public void SetSortColumn(ColumnSpecifier column, SortDirection sortDir)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // A column already in the sort list keeps its place and only changes direction; a new column
      // goes last, so it becomes the primary sort only if the list was empty.
      int columnIdx = columnSorts.FindIndex(rule => rule.Key == column);
      if (columnIdx != -1)
      {
        columnSorts[columnIdx] = new KeyValuePair<ColumnSpecifier, SortDirection>(column, sortDir);
      }
      else
      {
        columnSorts.Add(new KeyValuePair<ColumnSpecifier, SortDirection>(column, sortDir));
      }
    }
    /// \endcond

    /// <summary>
    /// Removes a sort rule by index.
    /// </summary>
    /// <param name="index">Index of sort rule to remove.</param>
    public void RemoveSortColumn(int index)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // 0-based index into the sort rules; out of range throws from List.
      columnSorts.RemoveAt(index);
    }

    /// <summary>
    /// Clears all sort columns and directions.
    /// </summary>
    public void ClearSortColumns()
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Once cleared, SortColumn and SortDirection report the DisplayName and Ascending defaults
      // again.
      columnSorts.Clear();
    }
  }
}
