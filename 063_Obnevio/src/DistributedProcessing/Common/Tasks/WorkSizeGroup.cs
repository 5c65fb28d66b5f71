using System;
using System.Runtime.Serialization;
using Obnevio.RepositoryAccess;

namespace Obnevio.DistributedProcessing.Common.Tasks
{
    /// <summary>
    /// All WorkSizes get placed into one WorkSizeGroup or another.  Like the WorkSize,
    /// this class is designed to provide value semantics.  All comparisons are done by
    /// value and map well to collections, LINQ, and hashsets.  The class also provides
    /// easily overloaded operators for manipulating objects of this class.  Most importantly,
    /// this class provides a direct mechanism for placing a work size into the WorkSizeGroup
    /// that it fits into.
    /// </summary>
    [DataContract]
    public struct WorkSizeGroup : IComparable<WorkSizeGroup>
    {
        /// <summary>
        /// Groups are powers of this base in ticks: group n starts at 2^n ticks.
        /// </summary>
        public static readonly int Base = 2;

        /// <summary>
        /// Contiguous, continuous, indication the current work size group.
        /// Getting the next work size group is as simple as incrementing by 1.
        /// </summary>
        [DataMember]
        public long SizeGroup { get; set; }
        public WorkSizeGroup(WorkSize workSize) : this()
        {
            // if the workSize really is min, it falls into a special excpetional case.
            if (workSize.IsMin())
            {
                // Zero ticks has no finite logarithm, so Min goes to group 0, the same group as a
                // 1-tick runtime.
                this.SizeGroup = 0;
                return;
            }

            // The logarithm is truncated, so 1000 ticks gives log2 of about 9.97, which becomes
            // group 9. Runtimes of 512 to 1023 ticks share that group.
            this.SizeGroup = (long)Math.Log(workSize.ProjectedRuntime.Ticks, Base);
        }

        // Because the data is well ordered, we can use the default comparer quite effectively.
        public int CompareTo(WorkSizeGroup other)
        {
            return this.SizeGroup.CompareTo(other.SizeGroup);
        }

        public WorkSize GetMinWorkSizeInGroup()
        {
            // Inverse of the constructor: group 9 gives 2^9 = 512 ticks, the smallest runtime that
            // falls into group 9.
            return new TimeSpan((long)Math.Pow(Base, this.SizeGroup));
        }
        public long GetProjectedRuntime()
        {
            // Same value as GetMinWorkSizeInGroup, returned as a raw tick count.
            return (long)Math.Pow(Base, this.SizeGroup);
        }
        public override string ToString()
        {
            return SizeGroup.ToString();
        }
    }
}
