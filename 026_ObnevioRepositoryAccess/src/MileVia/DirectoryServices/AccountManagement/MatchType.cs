namespace MileVia.DirectoryServices.AccountManagement
{
#if !NET35
    /// <summary>
    /// A type of match.
    /// </summary>
    public enum MatchType
    {
        ///<summary>
        /// Equals
        /// </summary>
        Equals = 0,

        ///<summary>
        /// Not equals
        /// </summary>
        NotEquals = 1,

        ///<summary>
        /// Greater than
        /// </summary>
        GreaterThan = 2,

        ///<summary>
        /// Greater than or equals
        /// </summary>
        GreaterThanOrEquals = 3,

        ///<summary>
        /// Less than
        /// </summary>
        LessThan = 4,

        ///<summary>
        /// Less than or equals
        /// </summary>
        LessThanOrEquals = 5
    }
#endif
}
