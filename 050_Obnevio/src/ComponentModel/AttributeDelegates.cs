namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>FieldSecurity enumeration.</summary>
    [Flags]
    public enum FieldSecurity
    {
        /// <summary>The field is locked.</summary>
        None = 0,

        /// <summary>
        /// The field is readable.
        /// When the field is readable, it is is available for use in tokens and is populated by the RefreshData command.
        /// </summary>
        Read = 1,

        /// <summary>The field is editable for Entry documents, but no new values can be added to the list.</summary>
        Create = 2,

        /// <summary>The field is editable for documents and for new values to be added to list fields.</summary>
        Edit = 4,

        // The names other callers give these rights: Write to fill the field of a new document,
        // ReadWrite and Administrator to change it in an existing one.
        /// <summary>The field can be filled in for new documents.</summary>
        Write = Create,

        /// <summary>The field can be read and changed in existing documents.</summary>
        ReadWrite = Read | Edit,

        /// <summary>Every right on the field.</summary>
        Administrator = Read | Create | Edit
    }

    /// <summary>FieldType enumeration.</summary>
    /// <remarks>
    /// The Number field has been deprecated in WF 4.0 and converted to a Short field
    /// </remarks>
    public enum FieldType
    {
        /// <summary>SRDesc(EM_FIELD_STRING_DESC).</summary>
        [SRDisplayName("FieldType_String")] String = 0,

        /// <summary>SRDesc(EM_FIELD_DATE_DESC).</summary>
        [SRDisplayName("FieldType_Date")] Date = 1,

        /// <summary>SRDesc(EM_FIELD_TIME_DESC).</summary>
        [SRDisplayName("FieldType_Time")] Time = 2,

        /// <summary>SRDesc(EM_FIELD_DATETIME_DESC).</summary>
        [SRDisplayName("FieldType_DateTime")] DateTime = 3,

        /// <summary>SRDesc(EM_FIELD_LIST_DESC).</summary>
        [SRDisplayName("FieldType_List")] List = 4,

        /// <summary>SRDesc(EM_FIELD_NUMERIC_DESC).</summary>
        [SRDisplayName("FieldType_Numeric")] Numeric = 5,

        /// <summary>A field of this type stores binary data (mainly used for JSON for entry documents)</summary>
        [SRDisplayName("FieldType_Binary")] Binary = 6,

        /// <summary>
        /// Field type to represent a signed 16-bit integer value (same as System.Int16)
        /// </summary>
        [SRDisplayName("FieldType_Short")] Short = 7,

        /// <summary>
        /// Field type to represent a signed 32-bit integer value (same as System.Int32)
        /// </summary>
        [SRDisplayName("FieldType_Long")] Long = 8,

        /// <summary>A text field that offers the values already entered and accepts new ones.</summary>
        AcceptString = 9,

        /// <summary>A signed 64-bit integer field (same as System.Int64).</summary>
        LargeInteger = 10,

        /// <summary>A currency amount.</summary>
        Currency = 11,

        /// <summary>A pointer to another document (its entry id).</summary>
        DocPointer = 12,

        /// <summary>A text field whose mask is generated from its format.</summary>
        GeneratedMask = 13,

        /// <summary>A phone number.</summary>
        PhoneNumber = 14,

        // Names other versions of the callers give the same types.
        Alpha = String,
        SingleLine = String,
        MultiLine = String,
        AutocompleteString = AcceptString,
        TypedList = List,
        ListValue = List,
        Choice = List,
        StringList = List,
        WordList = List,

        Number = Numeric,
        Double = Numeric,
        Integer = Short,
        ShortInt = Short,
        LongInteger = Long,
        LongInt = Long,
        LongLong = LargeInteger,
        Blob = Binary,
        Data = Binary,
        /// <summary>A date shown in the short date format.</summary>
        DateTimeField = Date,
        DateTimeNonLocalized = DateTime,
        TimeNonLocalized = Time,
        /// <summary>A date field whose value is taken, and shown, as a date.</summary>
        CurrentDate = Date,
        /// <summary>A date and time field whose value is taken, and shown, as a date and time.</summary>
        CurrentDateTime = DateTime,

        /// <summary>A table of rows of values (a group of fields), which holds no value of its own.</summary>
        Table = 15,

        /// <summary>A long text field (memo), beyond the length of a String field.</summary>
        Memo = 16,

        /// <summary>A text field that holds a link (URL).</summary>
        HyperLink = 17,

        /// <summary>Not a field's own type: a condition or filter that applies to all fields.</summary>
        AllFields = 18,

        // Names other versions of the callers give the same types.
        StringType = String,
        LargeString = Memo,
        NumericType = Numeric,
        IntegerType = Integer,
        LongIntegerType = LongInteger,
        DateType = Date,
        TimeType = Time,
    }
}
