/*
 * Identifies one use of a file as a pair of job id and node role, usable as a dictionary key or a
 * sort key. Equality, hash code and CompareTo all use both fields, so two ids match only when both
 * job id and role match. Validity depends on the job id alone.
 */
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Node;

namespace Obnevio.DistributedComputingCluster.Common.FileShare
{
    using System;

    internal struct FileUsageId : IEquatable<FileUsageId>, IInvalidState, IComparable<FileUsageId>
    {
        public JobId JobId
        {
            get;
            private set;
        }

        public NodeRole NodeRole
        {
            get;
            private set;
        }

        /// <summary>
        /// Chaining to this() zero-initializes the struct so its auto-properties can be assigned in
        /// the constructor.
        /// </summary>
        public FileUsageId(Obnevio.DistributedProcessing.Common.JobId jobId, Obnevio.DistributedProcessing.Common.Node.NodeRole nodeRole)
            : this()
        {
            this.JobId = jobId;
            this.NodeRole = nodeRole;
        }

        public override string ToString()
        {
            return string.Format("JobId: {0}; NodeRole: {1}", this.JobId, this.NodeRole);
        }

        public bool IsInvalid
        {
            get
            {
                return this.JobId.IsInvalid;
            }
        }

        public static bool operator ==(FileUsageId leftOperand, FileUsageId rightOperand)
        {
            return leftOperand.Equals(rightOperand);
        }

        public static bool operator !=(FileUsageId leftOperand, FileUsageId rightOperand)
        {
            return !leftOperand.Equals(rightOperand);
        }

        public override bool Equals(object obj)
        {
            // Only a boxed FileUsageId can be equal; null or any other type, even one with
            // matching fields, returns false.
            if (object.ReferenceEquals(obj, null) || obj.GetType() != typeof(FileUsageId))
            {
                return false;
            }

            return this.Equals((FileUsageId)obj);
        }

        public override int GetHashCode()
        {
            // Overflow wraps instead of throwing. Example: job hash 1 and role hash 2 give
            // (17*29+1)*29+2 = 494*29+2 = 14328.
            unchecked
            {
                int result = 17;
                result = result * 29 + this.JobId.GetHashCode();
                result = result * 29 + this.NodeRole.GetHashCode();
                return result;
            }
        }

        public bool Equals(FileUsageId other)
        {
            if (!this.JobId.Equals(other.JobId))
            {
                return false;
            }

            if (!this.NodeRole.Equals(other.NodeRole))
            {
                return false;
            }

            return true;
        }

        public int CompareTo(FileUsageId other)
        {
            // Orders by job id first; the role only breaks ties between equal job ids.
            var jobIdComparisonResult = this.JobId.CompareTo(other.JobId);
            if (jobIdComparisonResult != 0)
            {
                return jobIdComparisonResult;
            }

            return this.NodeRole.CompareTo(other.NodeRole);
        }
    }
}
