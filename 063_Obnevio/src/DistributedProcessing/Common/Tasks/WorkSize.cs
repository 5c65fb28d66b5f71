using System;
using System.Runtime.Serialization;
namespace Obnevio.DistributedProcessing.Common.Tasks
{
    /// <summary>
    /// Ordering and all arithmetic go through the TimeSpan tick count of ProjectedRuntime.
    /// </summary>
    [DataContract]
    public struct WorkSize : IComparable<WorkSize>
    {
        #region Public Members

        [DataMember]
        public TimeSpan ProjectedRuntime
        {
            get;
            set;
        }
        public WorkSize(TimeSpan projectedRuntime)
            : this()
        {
            this.ProjectedRuntime = projectedRuntime;
        }

        #endregion
        // all the specific operators are defined as such because the data being operated on is not 
        // necessarly defined by a single numeric unit.  Historically, certain older WorkSize calculators
        // returned a workSize estimate, which was actually less than zero, indicating that the work size
        // was negative infinity.  It may also be a useful convention to consider zero work to be more than
        // negative infinity, meaning that all tasks are incrementally better than having no tasks.  This
        // convention also makes arithmetic higher up in the class chain, easier to reason about, and
        // probably not to likely to create surprising results in splitting code.
        #region Operators

        public int CompareTo(WorkSize other)
        {
            // always use ticks.  This way, no calculators have to worry about the value they are sending back.
            // if they made the value uniformly larger or smaller, everything would still work the same.
            return this.ProjectedRuntime.CompareTo(other.ProjectedRuntime);
        }

        public static bool operator <(WorkSize a, WorkSize b)
        {
            return (a.CompareTo(b) < 0);
        }

        public static bool operator <=(WorkSize a, WorkSize b)
        {
            // True when a sorts before b or equals it in CompareTo.
            return (((a.CompareTo(b) < 0) || (a.CompareTo(b)) == 0));
        }

        public static bool operator >(WorkSize a, WorkSize b)
        {
            // > and >= swap the operands of < and <=, so all four operators stay consistent with
            // CompareTo.
            return (b < a);
        }

        public static bool operator >=(WorkSize a, WorkSize b)
        {
            return ((b <= a));
        }

        /// <summary>
        /// The Min value must be treated uniquely, the concept of adding two work sizes together should is not well defined when 
        /// both objects become less than the scale of the WorkSizeCalculator.  For this reason, the users enumerator should be 
        /// imposed by the fact that any fixed point closed within Min should be short circuited out.
        /// </summary>
        public static WorkSize operator +(WorkSize a, WorkSize b)
        {
            // TimeSpan addition throws OverflowException if the sum leaves the TimeSpan range;
            // subtraction below does the same.
            return new WorkSize() { ProjectedRuntime = a.ProjectedRuntime + b.ProjectedRuntime };
        }

        /// <summary>
        /// The Min value must be treated uniquely, the concept of subtracting two work sizes becomes less than the scale of 
        /// the WorkSizeCalculator is not well defined.  For this reason, the users enumerator should be 
        /// imposed by the fact that any fixed point closed within Min should be short circuited out.
        /// </summary>
        public static WorkSize operator -(WorkSize a, WorkSize b)
        {
            return new WorkSize() { ProjectedRuntime = a.ProjectedRuntime - b.ProjectedRuntime };
        }

        /// <summary>
        /// The Min value must be treated uniquely because the notion of dividing WorkSize by a scalar is not defined if
        /// the result becomes less than the scale of the WorkSizeCalculator.
        /// </summary>
        public static WorkSize operator /(WorkSize a, Int32 b)
        {
            WorkSize toReturn = new WorkSize();
            long projectedRuntimeInTicks = a.ProjectedRuntime.Ticks;
            // Integer division truncates toward zero, so 7 ticks / 2 gives 3 ticks. A divisor of 0
            // throws DivideByZeroException.
            toReturn.ProjectedRuntime = new TimeSpan(projectedRuntimeInTicks / b);
            return toReturn;
        }

        /// <summary>
        /// What the heck does it mean to modulus of two objects that may just be CLOSE to each other? What if they are less than within the scope of measurement
        /// for the measuring class?  For this reason, the Min value must be implicitly "short circuited" when used in 
        /// this operator.  Not doing so produces strange results because making a negative number modded with any other number
        /// is always going to return 0, and it shouldn't.
        /// </summary>
        public static WorkSize operator %(WorkSize a, Int32 b)
        {
            WorkSize toReturn = new WorkSize();
            long projectedRuntimeInTicks = a.ProjectedRuntime.Ticks;
            // C# remainder keeps the sign of the dividend: 7 % 3 gives 1 tick and -7 % 3 gives -1
            // tick. A divisor of 0 throws DivideByZeroException.
            toReturn.ProjectedRuntime = new TimeSpan(projectedRuntimeInTicks % b);
            return toReturn;
        }

        /// <summary>
        /// If the size of this WorkSize is designed as Min, this method is generally going to produce unwanted results.
        /// This method assumes all WorkSize are at the scale of the WorkSizeCalculator, below which the WorkSize is no longer
        /// a defined concept.
        /// </summary>
        public static WorkSize operator *(WorkSize a, Int32 b)
        {
            WorkSize toReturn = new WorkSize();
            long projectedRuntimeInTicks = a.ProjectedRuntime.Ticks;
            // Long multiplication is unchecked unless the project enables checked arithmetic, so a
            // product past long range wraps around instead of throwing.
            toReturn.ProjectedRuntime = new TimeSpan(projectedRuntimeInTicks * b);
            return toReturn;
        }

        /// <summary>
        /// Lets a TimeSpan be used wherever a WorkSize is expected, as in
        /// WorkSizeGroup.GetMinWorkSizeInGroup.
        /// </summary>
        public static implicit operator WorkSize(TimeSpan projectedRuntime)
        {
            return new WorkSize() { ProjectedRuntime = projectedRuntime };
        }
        #endregion

        #region Static Members

        /// <summary>
        /// Starts as default(WorkSize), a runtime of zero ticks. The field is not readonly.
        /// </summary>
        public static WorkSize Min;

        #endregion
        #region Public Methods

        public bool IsMin()
        {
            // ValueType.Equals compares the fields, so this is true for any WorkSize whose runtime
            // equals Min's runtime.
            return (this.Equals(Min));
        }
        public override string ToString()
        {
            return ProjectedRuntime.ToString();
        }

        #endregion

    }
}
