/*
 * Service contract for driving a module host: pausing and resuming task execution, scheduling and
 * removing tasks, fetching completed tasks and statuses, limiting concurrency and shutting down.
 * Every operation is request-reply, so callers block until the host answers or faults with a
 * DpsFault.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    [ServiceContract]
    public interface IModuleHost
    {
        [OperationContract(Name = "IModuleHost.DisableTaskExecution")]
        [FaultContract(typeof(DpsFault))]
        void DisableTaskExecution();

        /// <summary>
        /// Returns the waiting tasks' ids in the same List&lt;TaskId&gt; shape that
        /// RemoveAllWaitingTasksAndEnableTaskExecution accepts.
        /// </summary>
        [OperationContract(Name = "IModuleHost.DisableTaskExecutionAndGetAllWaitingTasks")]
        [FaultContract(typeof(DpsFault))]
        List<TaskId> DisableTaskExecutionAndGetAllWaitingTasks();

        [OperationContract(Name = "IModuleHost.EnableTaskExecution")]
        [FaultContract(typeof(DpsFault))]
        void EnableTaskExecution();

        [OperationContract(Name = "IModuleHost.GetCompletedTask")]
        [FaultContract(typeof(DpsFault))]
        SerializableTask GetCompletedTask(TaskId taskId);

        [OperationContract(Name = "IModuleHost.GetSupportedExecutorTaskTypes")]
        [FaultContract(typeof(DpsFault))]
        List<TaskType> GetSupportedExecutorTaskTypes();

        [OperationContract(Name = "IModuleHost.GetTaskStatuses")]
        [FaultContract(typeof(DpsFault))]
        ModuleHostTaskStatusCollection GetTaskStatuses();

        [OperationContract(Name = "IModuleHost.Ping")]
        [FaultContract(typeof(DpsFault))]
        void Ping();

        [OperationContract(Name = "IModuleHost.RemoveAllTasks")]
        [FaultContract(typeof(DpsFault))]
        void RemoveAllTasks();

        [OperationContract(Name = "IModuleHost.RemoveAllWaitingTasksAndEnableTaskExecution")]
        [FaultContract(typeof(DpsFault))]
        void RemoveAllWaitingTasksAndEnableTaskExecution(List<TaskId> taskIds);

        [OperationContract(Name = "IModuleHost.RemoveTasks")]
        [FaultContract(typeof(DpsFault))]
        void RemoveTasks(List<TaskId> taskIds);

        /// <summary>
        /// Takes job ids rather than task ids, unlike RemoveTasks.
        /// </summary>
        [OperationContract(Name = "IModuleHost.RemoveTasksOfJobs")]
        [FaultContract(typeof(DpsFault))]
        void RemoveTasksOfJobs(List<JobId> jobIds);

        /// <summary>
        /// The wire operation name is DoTask, not the method name. Renaming the C# method leaves
        /// the wire contract unchanged, while changing Name breaks existing clients.
        /// </summary>
        [OperationContract(Name = "IModuleHost.DoTask")]
        [FaultContract(typeof(DpsFault))]
        void ScheduleForTaskExecution(SerializableTask task);

        [OperationContract(Name = "IModuleHost.SetMaxConcurrentTaskCount")]
        [FaultContract(typeof(DpsFault))]
        void SetMaxConcurrentTaskCount(int maxNumberOfTasks);

        [OperationContract(Name = "IModuleHost.Shutdown")]
        [FaultContract(typeof(DpsFault))]
        void Shutdown();
    }
}
