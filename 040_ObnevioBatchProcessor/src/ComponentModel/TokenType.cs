using System;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// A description of the type of a given token. Bitwise enumeration used to enable simple comparison of singular and plural return types.
    /// </summary>
    [Flags]
    public enum TokenType
    {
        /// <summary>
        /// Nothing is known about the type of a variant token.
        /// </summary>
        Variant = 0,

        /// <summary>
        /// The type of a variant token is known to be a <see cref="System.DateTime"/>.
        /// </summary>
        [SRDisplayName("TokenType_Date")]
        [SRDescription("TokenType_Date_Desc")]
        Date = 1,

        /// <summary>
        /// The type of a variant token is known to be a <see cref="System.DateTime"/> that is relevent for representing
        /// the time of day.
        /// </summary>
        [SRDisplayName("TokenType_Time")]
        [SRDescription("TokenType_Time_Desc")]
        Time = 2,

        /// <summary>
        /// The type of a variant token is known to be a <see cref="System.DateTime"/> that relates to both a date 
        /// and time of day.
        /// </summary>
        [SRDisplayName("TokenType_DateTime")]
        [SRDescription("TokenType_DateTime_Desc")]
        DateTime = 4,

        /// <summary>
        /// The type of a variant token is known to be an informal aggregation of integral and real number likes.
        /// (E.g. <see cref="System.Int16"/> through <see cref="System.Int32"/>, <see cref="System.UInt16"/> through 
        /// <see cref="System.UInt32"/>, <see cref="System.Single"/>, and <see cref="System.Double"/>).
        /// Note that string and boolean representations of numeric values are not included in this type.
        /// </summary>
        [SRDisplayName("TokenType_Numeric")]
        [SRDescription("TokenType_Numeric_Desc")]
        Numeric = 8,

        /// <summary>
        /// The type of a variant token is known to be a <see cref="System.String"/>.
        /// </summary>
        [SRDisplayName("TokenType_String")]
        [SRDescription("TokenType_String_Desc")]
        String = 16,

        /// <summary>
        /// The type of a variant token is known to be a <see cref="System.Boolean"/>.
        /// </summary>
        [SRDisplayName("TokenType_Boolean")]
        [SRDescription("TokenType_Boolean_Desc")]
        Boolean = 32,

        /// <summary>
        /// The type of a variant token is known to be an informal aggregation of long integral and real number 
        /// likes (E.g. <see cref="System.Int64"/>, <see cref="System.UInt64"/>).
        /// Note that string and boolean representations of numeric values are not included in this type.
        /// </summary>
        [SRDisplayName("TokenType_LongNumeric")]
        [SRDescription("TokenType_LongNumeric_Desc")]
        LongNumeric = 64,

        /// <summary>
        /// The type is known to be a number, date, string, or boolean and is also known to a collection of said types.
        /// </summary>
        MultiValued = 65536,

        /// <summary>
        /// When combined with <see cref="MultiValued"/> this states that collections of the specified type should be added together
        /// instead of replacing or ignoring collections that are already set in a given <see cref="System.IServiceProvider"/>.
        /// </summary>
        AppendValues = 131072,

        /// <summary>
        /// When combined with <see cref="MultiValued"/> this states that the values of the collection are kept unique
        /// by default.
        /// </summary>
        MultiValuedDefaultUnique = 262144,

        // Names other versions of the callers give the same flags.
        None = Variant,
        Unknown = Variant,
        Literal = Variant,
        Number = Numeric,
        Double = Numeric,
        Decimal = Numeric,
        NumericLong = LongNumeric,
        Long = LongNumeric,
        LongMath = LongNumeric,
        Multivalued = MultiValued,
        IsMultivalued = MultiValued,
        MultivalueDate = Date | MultiValued,
        MV_Date = Date | MultiValued,
        MultivalueNumber = Numeric | MultiValued,
        MV_String = String | MultiValued,
        Integer = Numeric,
        // The tokens the QuickFields callers name by what they give: a user name, an id, a count,
        // the parent's name, a page number, a page count, a file name, and a field value (any type).
        Username = String,
        ID = String,
        Count = Numeric,
        Parent = String,
        Page = Numeric,
        PageCount = Numeric,
        FileName = String,
        DynamicToken = Variant,
        // Names the QuickFields process callers give: the multi-value flag (also where a token
        // menu asks whether a token takes several values), appended values, and what a process's
        // token holds (a text value, a form or page-size name, a condition or OMR result).
        MultiValue = MultiValued,
        MultipleValues = MultiValued,
        BuiltIn = MultiValued,
        DefaultToken = MultiValued,
        OutputActionStep = MultiValued,
        AppendToExistingValues = AppendValues,
        Value = String,
        AdministrativeResult = String,
        IDName = String,
        LFA = String,
        QFVariable = String,
        CustomNamevalue = String,
        ConditionPassed = Boolean,
        Global = Boolean,
        OMRAnnotationResult = Boolean,
        PDFValidation = Boolean,

        /// <summary>
        /// Every value type at once: a token that takes any field.
        /// </summary>
        Any = Date | Time | DateTime | Numeric | String | Boolean | LongNumeric
    }

}
