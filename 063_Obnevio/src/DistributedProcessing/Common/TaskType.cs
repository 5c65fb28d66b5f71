using System;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common
{
    /// <summary>
    /// Kind of task a module produces, executes and accumulates. Two task types are the same when
    /// their ids are; the description is for people.
    /// </summary>
    [DataContract]
    public struct TaskType : IEquatable<TaskType>, IInvalidState
    {
        public TaskType(Guid id, string desc)
            : this()
        {
            this.Id = id;
            this.Desc = desc;
        }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Desc { get; set; }

        [IgnoreDataMember]
        public bool IsInvalid
        {
            // Only the id decides validity; the description may be null or empty.
            get { return this.Id == Guid.Empty; }
        }

        public bool Equals(TaskType other)
        {
            // The description is ignored, so two types with the same id and different descriptions
            // are equal and hash alike.
            return this.Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            return obj is TaskType && this.Equals((TaskType)obj);
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        public static bool operator ==(TaskType left, TaskType right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(TaskType left, TaskType right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            // A null description leaves " (<id>)".
            return string.Format("{0} ({1})", this.Desc, this.Id);
        }
    }

    /// <summary>
    /// Identifies a module (a set of task types shipped together).
    /// </summary>
    [DataContract]
    public struct ModuleType : IEquatable<ModuleType>
    {
        public ModuleType(Guid id, string name)
            : this()
        {
            this.Id = id;
            this.Name = name;
        }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        public bool Equals(ModuleType other)
        {
            // Equality and hash use the id only; the name is ignored.
            return this.Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            return obj is ModuleType && this.Equals((ModuleType)obj);
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", this.Name, this.Id);
        }
    }
}
