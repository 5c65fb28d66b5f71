/*
 * Gives indexed access to a list of schedule snapshots, either loaded from a transfer file under a
 * "Snapshots" root element or supplied directly. The same root element name is used when the list
 * is saved back to a file.
 */
using System.Collections.Generic;
using Obnevio.QuickFields.Agent.Services;
using Obnevio.QuickFields.Agent.ComponentModel;

namespace Obnevio.QuickFields.Agent.Runtime
{
    public class SnapshotTransferReader : IItemReader
    {
        List<CurrentScheduleSnapshot> snapshots = new List<CurrentScheduleSnapshot>();

        /// <summary>
        /// If the file has no Snapshots element, the reader stays empty.
        /// </summary>
        public SnapshotTransferReader(string transferFile)
        {
            SnapshotSyncEasyBakeOven.LoadFromFile(snapshots, transferFile, "Snapshots");
        }

        /// <summary>
        /// Keeps the caller's list itself, so later changes the caller makes to that list are
        /// visible through Count and GetObjectAtIndex.
        /// </summary>
        public SnapshotTransferReader(List<CurrentScheduleSnapshot> snapshots)
        {
            this.snapshots = snapshots;
        }

        public int Count
        {
            get
            {
                return snapshots.Count;
            }
        }

        public object GetObjectAtIndex(int index)
        {
            return snapshots[index];
        }

        public void SaveItemsToFile(string file)
        {
            SnapshotSyncEasyBakeOven.SaveToFile(snapshots, file, "Snapshots");
        }
    }
}
