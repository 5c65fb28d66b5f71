/*
 * Gives names to the Task Scheduler status codes listed in the trailing comments.
 */
namespace Obnevio.Project.TaskScheduler
{
    public enum TaskStatus
    {
        Ready = 0x00041300,         // SCHED_S_TASK_READY
        Running = 0x00041301,       // SCHED_S_TASK_RUNNING
        NotScheduled = 0x00041305,  // SCHED_S_TASK_NOT_SCHEDULED
        NeverRun = 0x00041303,      // SCHED_S_TASK_HAS_NOT_RUN
        /// <summary>
        /// Members are not in numeric order: Disabled (0x41302) comes after NeverRun (0x41303), so
        /// don't rely on declaration order.
        /// </summary>
        Disabled = 0x00041302,      // SCHED_S_TASK_DISABLED
        NoMoreRuns = 0x00041304,    // SCHED_S_TASK_NO_MORE_RUNS
        Terminated = 0x00041306,    // SCHED_S_TASK_TERMINATED
        NoTriggers = 0x00041307,    // SCHED_S_NO_TRIGGERS
        NoTriggerTime = 0x00041308  // SCHED_S_TASK_NO_VALID_TRIGGERS
    }
}
