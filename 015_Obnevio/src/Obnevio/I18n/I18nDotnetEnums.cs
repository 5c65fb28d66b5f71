/*
 * Declares the value sets used by the I18n wrappers: error codes, calendar and date-format
 * selectors, number padding and rounding options, and the kind of value a Formattable holds. Most
 * members take implicit consecutive values, so a member's number depends on its position. I18nType
 * in particular is produced by a plain numeric cast in Formattable.Type.
 */
using System;

namespace Obnevio.I18n
{
    /// <summary>
    /// Possible errors returned by ICU4C
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// IllegalArgumentError is pinned to 0 and each later member counts up by one, so
        /// NoWritePermission ends at 28; inserting or reordering members shifts every later value.
        /// </summary>
        IllegalArgumentError = 0,  // enums for standard errors/warnings
        MissingResourceError,
        InvalidFormatError,
        FileAccessError,
        InternalProgramError,
        MemoryAllocationError,
        IndexOutOfBoundsError,
        ParseError,
        InvalidCharError,
        TruncatedCharError,
        IllegalCharError,
        InvalidTableFormat,
        InvalidTableFile,
        BufferOverflowError,
        UnsupportedError,
        ResourceTypeMismatch,
        IllegalEscapeSequence,
        UnsupportedEscapeSequence,
        NoSpaceAvailable,
        CENotFoundError,
        PrimaryTooLongError,
        StateTooOldError,
        TooManyAliasesError,
        EnumOutOfSyncError,
        InvariantConversionError,
        InvalidStateError,
        CollatorVersionMismatch,
        UselessCollatorError,
        NoWritePermission,

        /// <summary>
        /// A second block restarts at 0x10100 and counts up from there, so
        /// MultipleDecimalSeparators is 0x10101 and DefaultKeywordMissing is 0x1010E.
        /// </summary>
        UnexpectedToken = 0x10100,
        MultipleDecimalSeparators,
        MalformedExponentialPattern,
        MultiplePercentSymbols,
        MultiplePermillSymbols,
        MultiplePadSpecifiers,
        PatternSyntaxError,
        IllegalPadPosition,
        UnmatchedBraces,
        UnsupportedProperty,
        UnsupportedAttribute,
        ArgumentTypeMismatch,
        DuplicatedKeyword,
        UndefinedKeyword,
        DefaultKeywordMissing
    }
    /// <summary>
    /// The calendar type being defined in icu4c
    /// </summary>
    public enum CalendarType
    {
        Traditional,
        Gregorian
    }
	public enum CalendarWeekdayType
	{
		Weekday,
		Weekend,
		WeekendOnset,
		WeekendCease
	}
    /// <summary>
    /// The field of a date that is being formatted
    /// </summary>
    public enum DateFormatField
    {
        /// <summary>
        /// Values run from 0 for Era to 29 for TimeZoneSpecial in declaration order; the trailing
        /// comma after the last member adds no value.
        /// </summary>
        Era,
        Year,
        Month,
        Date,
        HourOfDay1,
        HourOfDay0,
        Minute,
        Second,
        FractionalSecond,
        DayOfWeek,
        DayOfYear,
        DayOfWeekInMonth,
        WeekOfYear,
        WeekOfMonth,
        AM_PM,
        Hour1,
        Hour0,
        TimeZone,
        YearWoY,
        DoWLocal,
        ExtendedYear,
        JulianDay,
        MillisecondsInDay,
        TimeZoneRfc,
        TimeZoneGeneric,
        StandaloneDay,
        StandaloneMonth,
        Quarter,
        StandaloneQuarter,
        TimeZoneSpecial,
    }
    /// <summary>
    /// The style of DateTime being formatted
    /// </summary>
    public enum DateFormatStyle
    {
        /// <summary>
        /// None sits at -1, below the basic styles Full through Short, which take 0 to 3.
        /// </summary>
        None = -1,
        Full = 0,
        Long,
        Medium,
        Short,
        DateOffset = 4,
        DateTime = 8,
        /// <summary>
        /// Relative and FullRelative share 128 and compare equal; the next members count up from
        /// it, so ShortRelative is 131, which is Short (3) plus Relative (128).
        /// </summary>
        Relative = 128,
        FullRelative = 128,
        LongRelative,
        MediumRelative,
        ShortRelative,
        /// <summary>
        /// Default is an alias with the same value as Medium (2), not a separate style.
        /// </summary>
        Default = Medium
    }
	public enum CalendarAM_PM
	{
		AM,
		PM
	}
    public enum NumberAlignmentField
    {
        Integer,
        Fraction
    }
    public enum PadPosition
    {
        BeforePrefix,
        AfterPrefix,
        BeforeSuffix,
        AfterSuffix
    }
    public enum RoundingMode
    {
        /// <summary>
        /// The modes take 0 (Ceiling) through 6 (HalfUp) in declaration order; the blank lines
        /// between them do not change the values.
        /// </summary>
        Ceiling,

        Floor,
        Down,

        Up,

        HalfEven,

        HalfDown,

        HalfUp

    }
    /// <summary>
    /// The type of the Formattable
    /// </summary>
    public enum I18nType
    {
        /// <summary>
        /// Formattable.Type casts the native type value to this enum by number, so each member's
        /// position decides which native type it stands for; reordering changes what Type reports.
        /// </summary>
        DateTime,
        Double,
        Int32,
        String,
        Array,
        Int64,
        Object
    }
}
