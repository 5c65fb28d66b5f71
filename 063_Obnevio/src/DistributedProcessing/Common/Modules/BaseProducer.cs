/*
 * Base for task producers. ProduceTasks returns null unless overridden, CreateNewTaskProducer
 * builds a fresh instance of the concrete subclass through its parameterless constructor, and
 * SetSystemCallbacks copies only the license from the callbacks.
 */
using System;
using Obnevio.DistributedComputingCluster.Common.Modules;

namespace Obnevio.DistributedProcessing.Common.Modules
{
    public abstract class BaseProducer : ModuleTaskOperation, ITaskProducer
    {
        public virtual TaskGroup ProduceTasks(RunningTask task, IJobModuleData jobModuleData)
        {
            return null;
        }

        public ITaskProducer CreateNewTaskProducer()
        {
            return (ITaskProducer)Activator.CreateInstance(this.GetType());
        }

        public void SetSystemCallbacks(ProducerSystemCallbacks callbacks)
        {
            this.ModuleLicense = callbacks.ModuleLicense;
        }
    }
}
