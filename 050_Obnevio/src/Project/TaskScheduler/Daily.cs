using System;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// A daily task trigger.
    /// </summary>
    /// <status general="publicapi" />
    /// <includesupportissues />
    /// <sprocketsupport />
    public struct Daily
    {
        /// <summary>
        /// Defines how often the task runs.  1 is every day, 2 is every other day, etc.
        /// </summary>
        public UInt16 DaysInterval;
    }
}
