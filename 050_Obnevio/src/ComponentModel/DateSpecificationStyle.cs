namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Enumeration that specifies the SpecificationStyle of a LfDateSpecification or LfTimeSpanSpecification object.
    /// </summary>
    public enum DateSpecificationStyle
    {
        /// <summary>Default. The DateSpecificationStyle is not specified.</summary>
        NotSpecified = 0,

        /// <summary>The date or time span is specified using a token.</summary>
        Token = 1,

        /// <summary>The date or time span refers to an explicit date or time span.</summary>
        Components = 2,

        /// <summary>The date corresponds to the "next" day of the week. Only used in LfDateSpecification.</summary>
        NextDayOfWeek = 3,

        /// <summary>The date corresponds to the "next" month, for the specified day in the month. Only used in LfDateSpecification.</summary>
        NextMonth = 4,

        /// <summary>Do not set a value for this date specification.</summary>
        None = 5
    }
}
