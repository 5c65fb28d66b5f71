/*
 * Maps one task type to the executor, producer and accumulator types that handle it.
 */
using System;

namespace Obnevio.DistributedProcessing.Common.Modules
{
    public interface ITaskManifest
    {
        TaskType TaskType { get; }
        Type TaskExecutor { get; }
        Type TaskProducer { get; }
        Type Accumulator { get; }
    }
}
