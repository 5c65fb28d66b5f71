using System;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// Task that will run monthly on a certain date of the month.
    /// </summary>
    public struct MonthlyDate
    {
        /// <summary>
        /// Defines on which day of the month to run the task
        /// </summary>
        public UInt32 Days;
        /// <summary>
        /// Defines in which months the task is run.
        /// </summary>
        public UInt16 Months;
    }
}
