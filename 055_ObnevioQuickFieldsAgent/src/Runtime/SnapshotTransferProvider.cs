/*
 * Each call to CreateReader builds a fresh snapshot list from the current schedules and scheduled
 * tasks and returns it wrapped in a reader.
 */
using System.Collections.Generic;
using Obnevio.QuickFields.Agent.Services;
using Obnevio.QuickFields.Agent.ComponentModel;

namespace Obnevio.QuickFields.Agent.Runtime
{
    public class SnapshotTransferProvider : IItemReaderProvider
    {
        public IItemReader CreateReader()
        {
            List<CurrentScheduleSnapshot> snapshots = new List<CurrentScheduleSnapshot>();

            SnapshotSyncEasyBakeOven.SyncList(snapshots);

            return new SnapshotTransferReader(snapshots);
        }
    }
}
