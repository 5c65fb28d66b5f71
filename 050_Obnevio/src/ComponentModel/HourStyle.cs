namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Time formats available.
    /// </summary>
    public enum HourStyle
    {
        /// <summary>
        /// Time format hh:nn:ss AM
        /// </summary>
        AM = 0,

        /// <summary>
        /// Time format hh:nn:ss PM
        /// </summary>
        PM = 1,

        /// <summary>
        /// Time fomrat hh:nn
        /// </summary>
        Military = 2,

        /// <summary>
        /// Uses the windows international settings.
        /// </summary>
        Custom = 3
    }
}
