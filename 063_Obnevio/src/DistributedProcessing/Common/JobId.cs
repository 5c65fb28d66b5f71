using System;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common
{
    /// <summary>
    /// Identifies the scheduler session a job was created in by the session's creation time.
    /// </summary>
    [DataContract]
    public struct SessionId : IEquatable<SessionId>, IComparable<SessionId>
    {
        public SessionId(long creationTimeTicks)
            : this()
        {
            this.CreationTimeTicks = creationTimeTicks;
        }

        [DataMember]
        public long CreationTimeTicks { get; set; }

        /// <summary>
        /// Ticks of the UTC clock, which is never 0, so a new session always passes the JobId
        /// validity check. Two sessions made within one tick get equal ids.
        /// </summary>
        public static SessionId CreateNew()
        {
            return new SessionId(DateTime.UtcNow.Ticks);
        }

        public bool Equals(SessionId other)
        {
            return this.CreationTimeTicks == other.CreationTimeTicks;
        }

        public override bool Equals(object obj)
        {
            return obj is SessionId && this.Equals((SessionId)obj);
        }

        public override int GetHashCode()
        {
            return this.CreationTimeTicks.GetHashCode();
        }

        public int CompareTo(SessionId other)
        {
            // Comparing creation times sorts earlier sessions before later ones.
            return this.CreationTimeTicks.CompareTo(other.CreationTimeTicks);
        }

        public override string ToString()
        {
            return this.CreationTimeTicks.ToString();
        }
    }

    /// <summary>
    /// Group of jobs a job belongs to.
    /// </summary>
    [DataContract]
    public struct JobGroupId : IEquatable<JobGroupId>, IComparable<JobGroupId>
    {
        public JobGroupId(int groupNum)
            : this()
        {
            this.GroupNum = groupNum;
        }

        [DataMember]
        public int GroupNum { get; set; }

        public bool Equals(JobGroupId other)
        {
            return this.GroupNum == other.GroupNum;
        }

        public override bool Equals(object obj)
        {
            return obj is JobGroupId && this.Equals((JobGroupId)obj);
        }

        public override int GetHashCode()
        {
            return this.GroupNum;
        }

        public int CompareTo(JobGroupId other)
        {
            return this.GroupNum.CompareTo(other.GroupNum);
        }

        public override string ToString()
        {
            return this.GroupNum.ToString();
        }
    }

    /// <summary>
    /// Identifies a job: its number within the scheduler session that created it, and its group.
    /// The default value (job number 0 of no session) is invalid.
    /// </summary>
    [DataContract]
    public struct JobId : IEquatable<JobId>, IComparable<JobId>, IInvalidState
    {
        public JobId(int jobNo, SessionId sessionId, JobGroupId jobGroupId)
            : this()
        {
            this.JobNo = jobNo;
            this.SessionId = sessionId;
            this.JobGroupId = jobGroupId;
        }

        [DataMember]
        public int JobNo { get; set; }

        [DataMember]
        public SessionId SessionId { get; set; }

        [DataMember]
        public JobGroupId JobGroupId { get; set; }

        /// <summary>
        /// Same as default(JobId): job number 0 and session ticks 0, so IsInvalid is true.
        /// </summary>
        public static JobId Invalid
        {
            get { return new JobId(); }
        }

        [IgnoreDataMember]
        public bool IsInvalid
        {
            // Job numbers start at 1 and the session must be set. The group is not checked, so
            // group 0 is allowed.
            get { return this.JobNo <= 0 || this.SessionId.CreationTimeTicks == 0; }
        }

        public static bool operator ==(JobId left, JobId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(JobId left, JobId right)
        {
            return !left.Equals(right);
        }

        public bool Equals(JobId other)
        {
            return this.JobNo == other.JobNo && this.SessionId.Equals(other.SessionId) && this.JobGroupId.Equals(other.JobGroupId);
        }

        public override bool Equals(object obj)
        {
            return obj is JobId && this.Equals((JobId)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the products wrap instead of throwing in a checked build. For
                // JobNo 1, session hash s and group g the result is (14326 + s) * 29 + g.
                int result = 17;
                result = result * 29 + this.JobNo;
                result = result * 29 + this.SessionId.GetHashCode();
                result = result * 29 + this.JobGroupId.GetHashCode();
                return result;
            }
        }

        /// <summary>
        /// Orders by session, then group, then job number, so jobs sort in the order they were made.
        /// </summary>
        public int CompareTo(JobId other)
        {
            // The session decides first, so every job of an earlier session sorts before any job
            // of a later one. Within a session, all jobs of group 1 sort before those of group 2,
            // whatever their numbers.
            int result = this.SessionId.CompareTo(other.SessionId);
            if (result != 0)
            {
                return result;
            }
            result = this.JobGroupId.CompareTo(other.JobGroupId);
            if (result != 0)
            {
                return result;
            }
            return this.JobNo.CompareTo(other.JobNo);
        }

        public override string ToString()
        {
            // Session ticks 100, group 2, job 5 give "100.2.5".
            return string.Format("{0}.{1}.{2}", this.SessionId, this.JobGroupId, this.JobNo);
        }
    }

    /// <summary>
    /// Identifies a task: its number within its job.
    /// </summary>
    [DataContract]
    public struct TaskId : IEquatable<TaskId>, IInvalidState
    {
        public TaskId(JobId jobId, int taskNumber)
            : this()
        {
            this.JobId = jobId;
            this.TaskNumber = taskNumber;
        }

        [DataMember]
        public JobId JobId { get; set; }

        [DataMember]
        public int TaskNumber { get; set; }

        [IgnoreDataMember]
        public bool IsInvalid
        {
            // Only the job decides validity. TaskNumber is not checked, so task 0 or a negative
            // number counts as valid.
            get { return this.JobId.IsInvalid; }
        }

        public static bool operator ==(TaskId left, TaskId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(TaskId left, TaskId right)
        {
            return !left.Equals(right);
        }

        public bool Equals(TaskId other)
        {
            return this.JobId.Equals(other.JobId) && this.TaskNumber == other.TaskNumber;
        }

        public override bool Equals(object obj)
        {
            return obj is TaskId && this.Equals((TaskId)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Wraps on overflow. The task hash is the job hash * 29 + the task number.
                return this.JobId.GetHashCode() * 29 + this.TaskNumber;
            }
        }

        public override string ToString()
        {
            // Task 3 of job "100.2.5" gives "100.2.5:3".
            return string.Format("{0}:{1}", this.JobId, this.TaskNumber);
        }
    }
}
