/*
 * Splits a running task into a task group using the job's module data; system callbacks are
 * injected separately through SetSystemCallbacks.
 */
namespace Obnevio.DistributedProcessing.Common.Modules
{
    public interface ITaskProducer
    {
        TaskType TaskType { get; }
        bool ShouldBeSkipped { get; }
        TaskGroup ProduceTasks(RunningTask task, IJobModuleData jobModuleData);
        ITaskProducer CreateNewTaskProducer();
        void SetSystemCallbacks(ProducerSystemCallbacks callbacks);
    }
}
