/*
 * Folds each task returned from an executor into the job's module data; CreateNewAccumulator makes
 * a fresh instance under a given license.
 */
namespace Obnevio.DistributedProcessing.Common.Modules
{
    public interface IAccumulator
    {
        TaskType TaskType { get; }
        bool ShouldBeSkipped { get; }
        void Accumulate(RunningTask taskFromExecutor, IJobModuleData jobModuleData);
        IAccumulator CreateNewAccumulator(ModuleLicense moduleLicense);
    }
}
