using System;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// Shares offset 0 with the other trigger kinds in TriggerTypeData, so field order and the
    /// UInt16 sizes must stay as they are.
    /// </summary>
    public struct MonthlyDOW
    {
        /// <summary>
        /// Defines in which week of the month the task runs.  WhichWeek20 is only valid after API level 20100701.  
        /// Using this value with an earlier version will cause an error in \art_txes.log.
        /// </summary>
        public UInt16 WhichWeek;
        /// <summary>
        /// See <see cref="DaysOfTheWeek">DaysOfTheWeek</see>.
        /// </summary>
        public UInt16 DaysOfTheWeek;
        /// <summary>
        /// See <see cref="DaysOfTheWeek">DaysOfTheWeek</see>.
        /// </summary>
        public UInt16 Months;
    }
}
