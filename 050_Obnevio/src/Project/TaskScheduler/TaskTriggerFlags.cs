using System;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// The flags for the task trigger structure.  See <see cref="TaskTrigger">TaskTrigger</see>
    /// </summary>
    [Flags]
    internal enum TaskTriggerFlags : int
    {
        /// <summary>
        /// The task has a specific ending date.
        /// </summary>
        HasEndDate = 0x00000001,
        /// <summary>
        /// The trigger will end when the maximum run time has elapsed.
        /// </summary>
        KillAtDurationEnd = 0x00000002,
        /// <summary>
        /// The trigger is disabled.
        /// </summary>
        Disabled = 0x00000004
    }
}
