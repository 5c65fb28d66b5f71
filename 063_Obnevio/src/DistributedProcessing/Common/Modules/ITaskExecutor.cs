/*
 * Runs tasks of one type; CreateNewExecutor builds an instance bound to a temp directory, a module
 * host callback and a license. Execute takes the task by ref, so it can replace the caller's
 * value.
 */
using Obnevio.DistributedProcessing.Common.FileShare;
using Obnevio.DistributedProcessing.Common.ModuleHost;

namespace Obnevio.DistributedProcessing.Common.Modules
{
    public interface ITaskExecutor
    {
        TaskType TaskType { get; }
        bool ShouldBeSkipped { get; }
        ITaskExecutor CreateNewExecutor(ITempDirectory tempDirectory, IModuleHostCallback moduleHostClient, ModuleLicense moduleLicense);
        void Execute(ref RunningTask task);
        bool IsCurrentlyMakingProgress { get; }
    }
}
