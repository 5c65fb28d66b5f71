namespace Obnevio.UI
{
    /// <summary>
    /// Indicates a valid units type for use in Date/Time logic.
    /// </summary>
    public enum DateTimeUnit
    {
        /// <summary>
        /// Milliseconds
        /// </summary>
        [SRDisplayName("DateTime_Milliseconds")]
        Milliseconds = 0,
        /// <summary>
        /// The unit of a value given without one (milliseconds); not offered in the lists.
        /// </summary>
        Default = Milliseconds,
        /// <summary>
        /// Seconds
        /// </summary>
        [SRDisplayName("DateTime_Seconds")]
        Seconds = 1,
        /// <summary>
        /// Minutes
        /// </summary>
        [SRDisplayName("DateTime_Minutes")]
        Minutes = 2,
        /// <summary>
        /// Hours
        /// </summary>
        [SRDisplayName("DateTime_Hours")]
        Hours = 3,
        /// <summary>
        /// Days
        /// </summary>
        [SRDisplayName("DateTime_Days")]
        Days = 4,
        /// <summary>
        /// Weeks
        /// </summary>
        [SRDisplayName("DateTime_Weeks")]
        Weeks = 5,
        /// <summary>
        /// Months
        /// </summary>
        [SRDisplayName("DateTime_Months")]
        Months = 6,
        /// <summary>
        /// Years
        /// </summary>
        [SRDisplayName("DateTime_Years")]
        Years = 7
    }
}
