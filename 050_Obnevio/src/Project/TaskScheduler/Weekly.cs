using System;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// A weekly trigger.
    /// </summary>
    public struct Weekly
    {
        /// <summary>
        /// Defines how often the task runs.  1 is every weeks, 2 is every other week, etc.
        /// </summary>
        public UInt16 WeeksInterval;
        /// <summary>
        /// Defines on what days of the week the task is run.  Use a combination of TASK_SUNDAY, 
        /// TASK_MONDAY, TASK_TUESDAY, TASK_WEDNESDAY, TASK_THURSDAY, TASK_FRIDAY, TASK_SATURDAY.
        /// </summary>
        public UInt16 DaysOfTheWeek;
    }
}
