namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// Week of the month enumeration
    /// </summary>
    public enum WhichWeek : short
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// First week of the month
        /// </summary>
        FirstWeek = 1,
        /// <summary>
        /// Second week of the month
        /// </summary>
        SecondWeek = 2,
        /// <summary>
        /// Third week of the month
        /// </summary>
        ThirdWeek = 3,
        /// <summary>
        /// Fourth week of the month
        /// </summary>
        FourthWeek = 4,
        /// <summary>
        /// Last week of the month
        /// </summary>
        LastWeek = 5
    }
}
