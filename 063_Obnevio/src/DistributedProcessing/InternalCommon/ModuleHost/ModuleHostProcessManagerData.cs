/*
 * Declares two internal holders for module host process bookkeeping. ModuleHostProcessManagerData
 * carries no state, while SingleThreadModuleHostProcessManagerData owns a dictionary from
 * ModuleHostProcessId to ModuleHostProcessData with no locking around it.
 */
using System.Collections.Generic;
using Obnevio.DistributedProcessing.Common.ModuleHost;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Logging;

namespace Obnevio.DistributedProcessing.InternalCommon.ModuleHost
{
    class ModuleHostProcessManagerData
    {
        public ModuleHostProcessManagerData()
        {
        }
    }

    class SingleThreadModuleHostProcessManagerData
    {
        Dictionary<ModuleHostProcessId, ModuleHostProcessData> processDataCollection = new Dictionary<ModuleHostProcessId, ModuleHostProcessData>();

        public SingleThreadModuleHostProcessManagerData()
        {
        }

        public void Add(ModuleHostProcessId id)
        {
        }

        public void Remove(ModuleHostProcessId id)
        {
        }

        public bool Contains(ModuleHostProcessId id)
        {
            return true;
        }
    }


}
