namespace Obnevio.UI
{
    /// <summary>
    /// Selects a logic type for a DateTimeToken.
    /// </summary>
    public enum DateTimeStyle
    {
        /// <summary>
        /// Not defined.
        /// </summary>
        None = 0,
        /// <summary>
        /// No style chosen (the name the drop-down uses for None).
        /// </summary>
        Default = None,
        /// <summary>
        /// Since today began.
        /// </summary>
        [SRDisplayName("DateTime_Today")]
        Today = 1,
        /// <summary>
        /// Since yesterday began.
        /// </summary>
        [SRDisplayName("DateTime_SinceYesterday")]
        SinceYesterday = 2,
        /// <summary>
        /// Since this week began.
        /// </summary>
        [SRDisplayName("DateTime_ThisWeek")]
        ThisWeek = 3,
        /// <summary>
        /// Since the last two weeks began.
        /// </summary>
        [SRDisplayName("DateTime_LastTwoWeeks")]
        LastTwoWeeks = 4,
        /// <summary>
        /// Since the last month began.
        /// </summary>
        [SRDisplayName("DateTime_ThisMonth")]
        ThisMonth = 5,
        /// <summary>
        /// Since the last two months began.
        /// </summary>
        [SRDisplayName("DateTime_LastTwoMonths")]
        LastTwoMonths = 6,
        /// <summary>
        /// Within the last specified amount of time.
        /// </summary>
        [SRDisplayName("DateTime_WithinLast")]
        WithinLast = 7,
        /// <summary>
        /// Exactly the given time.
        /// </summary>
        [SRDisplayName("DateTime_Exactly")]
        Exactly = 8,
        /// <summary>
        /// Before the given date and time.
        /// </summary>
        [SRDisplayName("DateTime_Before")]
        Before = 9,
        /// <summary>
        /// After the given date and time.
        /// </summary>
        [SRDisplayName("DateTime_After")]
        After = 10,
        /// <summary>
        /// Between the two given times.
        /// </summary>
        [SRDisplayName("DateTime_Between")]
        Between = 11,
    }
}
