using System;
namespace Obnevio.FieldsViewer
{
    /// <summary>
    /// Enum that indicates the type of the field.
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Field denoting integer value.
        /// </summary>
        Int = 0,

        /// <summary>
        /// Field denoting long value.
        /// </summary>
        Long = 1,

        /// <summary>
        /// Field denoting string value.
        /// </summary>
        String = 2,

        /// <summary>
        /// Field denoting date value.
        /// </summary>
        Date = 3,

        /// <summary>
        /// Field denoting date-time value.
        /// </summary>
        DateTime = 4,

        /// <summary>
        /// Field denoting time value.
        /// </summary>
        Time = 5,

        /// <summary>
        /// Field denoting floating point number value.
        /// </summary>
        Number = 6,

        /// <summary>
        /// Field denoting binary data value.
        /// </summary>
        Data = 7,

        // Names other versions of the callers give the same types.
        Integer = Int,
        INTEGER = Int,
        LongInteger = Long,
        LONGINTEGER = Long,
        DocId = Long,
        Alpha = String,
        ALPHA = String,
        DATE = Date,
        DATETIME = DateTime,
        TIME = Time,
        Float = Number,
        NUMERIC = Number,
        CURRENCY = Number,
    }


    /// <summary>
    /// A field model.
    /// </summary>
    public interface IFieldModel : ICloneable
    {
        /// <summary>
        /// Gets or set the field type for this field
        /// </summary>
        FieldType FieldType { get; set; }

        /// <summary>
        /// Gets or set the description of this field.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or set a value representing whether this field is a List.
        /// </summary>
        bool IsList { get; set; }


        /// <summary>
        /// Gets or set a value representing whether this field is a list and allow non list item
        /// </summary>
        bool AllowNonListItems { get; set; }

        /// <summary>
        /// Gets or set a value indicating whether this field is multi valued.
        /// </summary>
        bool IsMultiValued { get; set; }

        /// <summary>
        /// Gets or set the field's name.
        /// </summary>
        string FieldName { get; set; }

        /// <summary>
        /// Gets or set the field value.
        /// </summary>
        object[] FieldValues { get; set; }

        /// <summary>
        /// Gets or set the max char count for text fields and thrunk size for binary data fields.
        /// </summary>
        int Size { get; set; }

        /// <summary>
        /// Gets or set the regular expression that constrain the field values.
        /// </summary>
        string RegEx { get; set; }

        /// <summary>
        /// Gets or set unique ID of this field's group.
        /// </summary>
        int GroupId { get; set; }

        /// <summary>
        /// Gets or set the name of this field's group.
        /// </summary>
        string GroupName { get; set; }

        /// <summary>
        /// Gets or set a value indicating whether this field is required.
        /// </summary>
        bool IsRequired { get; set; }

        /// <summary>
        /// Gets or set the collection of labels associated with this field.
        /// </summary>
        string[] Labels { get; set; }

        /// <summary>
        /// Gets or set a value indicating whether this field is hidden.
        /// </summary>
        bool IsHidden { get; set; }

        /// <summary>
        /// Gets or set a value indicating whether this field is read-only.
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the max number of items allowed when the entry type is "List"
        /// </summary>
        int MaxListItems { get; set; }
    }
}
