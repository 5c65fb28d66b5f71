/*
 * Base for accumulators. Accumulate does nothing unless overridden. CreateNewAccumulator builds a
 * fresh instance of the concrete subclass, which therefore needs a public parameterless
 * constructor, and it ignores the license argument.
 */
using System;
using Obnevio.DistributedComputingCluster.Common.Modules;

namespace Obnevio.DistributedProcessing.Common.Modules
{
    public abstract class BaseAccumulator : ModuleTaskOperation, IAccumulator
    {
        public virtual void Accumulate(RunningTask taskFromExecutor, IJobModuleData jobModuleData)
        { }

        public IAccumulator CreateNewAccumulator(ModuleLicense moduleLicense)
        {
            return (IAccumulator)Activator.CreateInstance(this.GetType());
        }

        protected void VerifyTaskTypes(RunningTask task)
        {
            if (!task.TaskType.Equals(this.TaskType))
            {
                throw new ArgumentException(String.Format("Accumulator cannot operate on given task.  Given task is of type, {0}, while accumulator can run tasks of type, {1}.", task.TaskType, this.TaskType));
            }
        }

        /// <summary>
        /// The default is stored only when JobIntermediates is null; the stored object is then
        /// returned cast to T. If a value of another type is already stored, the result is null
        /// rather than an exception.
        /// </summary>
        protected T InitializeJobIntermediaryIfNecessary<T>(ref IJobModuleData jobModuleData, T defaultJobIntermediary) where T : class
        {
            if (jobModuleData.JobIntermediates == null)
            {
                jobModuleData.JobIntermediates = defaultJobIntermediary;
            }
            return jobModuleData.JobIntermediates as T;
        }
    }
}
