/*
 * Describes one task type by its executor, producer and accumulator types, rejecting any type that
 * lacks the matching interface.
 */
namespace Obnevio.DistributedProcessing.Common.Modules
{
    using System;
    using System.Linq;

    public class TaskManifest : ITaskManifest
    {
        public TaskManifest(TaskType taskType, Type taskExecutorType, Type taskProducerType, Type accumulatorType)
        {
            // All three checks run before any property is set, so a failing type throws
            // ArgumentException and no manifest is created.
            AssertThatTypeImplementsInterface<ITaskExecutor>(taskExecutorType);
            AssertThatTypeImplementsInterface<ITaskProducer>(taskProducerType);
            AssertThatTypeImplementsInterface<IAccumulator>(accumulatorType);

            this.TaskType = taskType;
            TaskExecutor = taskExecutorType;
            TaskProducer = taskProducerType;
            Accumulator = accumulatorType;
        }

        public TaskType TaskType { get; private set; }

        public Type TaskExecutor { get; private set; }
        public Type TaskProducer { get; private set; }
        public Type Accumulator { get; private set; }

        private void AssertThatTypeImplementsInterface<T>(Type type) where T : class
        {
            // GetInterfaces also lists interfaces inherited from base types, so implementing them
            // through a base class passes.
            var doesNotImplementTInterface = !type.GetInterfaces().Contains(typeof(T));
            if (doesNotImplementTInterface)
            {
                throw new ArgumentException(string.Format("Given type, {0}, does not implement {1}.", type, typeof(T)));
            }
        }
    }
}
