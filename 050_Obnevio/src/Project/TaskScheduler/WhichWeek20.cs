namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// Which week of the month, for 2010 This is a bit mask.
    /// </summary>
    public enum WhichWeek20 : short
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// First week
        /// </summary>
        FirstWeek = 0x1,
        /// <summary>
        /// Second week
        /// </summary>
        SecondWeek = 0x2,
        /// <summary>
        /// Third week
        /// </summary>
        ThirdWeek = 0x4,
        /// <summary>
        /// Fourth week
        /// </summary>
        FourthWeek = 0x8,
        /// <summary>
        /// Last week
        /// </summary>
        LastWeek = 0x10
    }
}
