/*
 * Describes a module: its type and name, the manifests of its tasks, and the types it transfers as
 * data.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.DistributedProcessing.Common.Modules
{
    public interface IModuleManifest
    {
        ModuleType ModuleType { get; }
        string ModuleName { get; }
        IEnumerable<ITaskManifest> TaskManifests { get; }
        IEnumerable<Type> ModuleDataTransferTypes { get; }
    }
}
