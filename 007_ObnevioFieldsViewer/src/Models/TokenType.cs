using System;

namespace Obnevio.FieldsViewer.Models
{
    /// <summary>
    ///  Unlike the TWAIN types, these are bit flags and can be combined on FieldConstraint
    /// </summary>
    [Flags]
    public enum TokenType
    {
        /// <summary>
        /// The value can be any variant type but is not an appended multi-value (if applicable)
        /// </summary>
        Variant = 0,
        /// <summary>
        /// A date value, note this could be the date portion of TWNN_IMAGEINFO.DateTime.
        /// </summary>
        Date = 1,
        /// <summary>
        /// A time value, note this could be the time portion of TWNN_IMAGEINFO.DateTime.
        /// </summary>
        Time = 2,
        /// <summary>
        /// A date and a time value, concatenated with a T - ISO 8601.
        /// </summary>
        DateTime = 4,
        /// <summary>
        /// A floating point number, integer, or long integer value.
        /// </summary>
        Numeric = 8,
        /// <summary>
        /// A string value - TWNN_IMAGEINFO.ImageInfo, TWTY_STR255.
        /// </summary>
        String = 16,
        /// <summary>
        /// Each value is a distinct bit, so types combine with OR; Variant is zero and sets no bit.
        /// </summary>
        Boolean = 32,
        LongNumeric = 64,

        // bit flags above 65535 indicate an operation is applied to the post-token
        MultiValued = 65536,
        /// <summary>
        /// Together with MultiValued these sit above 65535; for example, String | MultiValued is 16
        /// + 65536 = 65552.
        /// </summary>
        AppendValues = 131072,

        // Names other versions of the callers give the same flags.
        Unknown = Variant,
        Double = Numeric,
        Long = LongNumeric,
        LongMath = LongNumeric,
        Multivalued = MultiValued,

        /// <summary>
        /// Every value type at once: a token that takes any field.
        /// </summary>
        Any = Date | Time | DateTime | Numeric | String | Boolean | LongNumeric
    }

}
