using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common
{
    /// <summary>
    /// Module-specific data carried by a task or a job. Modules derive their own data contracts
    /// from it and name them in their manifest's ModuleDataTransferTypes.
    /// </summary>
    [DataContract]
    public class ModuleData
    {
    }

    /// <summary>
    /// What a task reports besides its data: its errors and the files it hosted as job output.
    /// </summary>
    [DataContract]
    public class TaskConfig
    {
        private List<TaskError> terminatingTaskErrors = new List<TaskError>();
        private List<TaskError> nonTerminatingTaskErrors = new List<TaskError>();
        private List<HostedFileId> jobOutputFiles = new List<HostedFileId>();

        [DataMember]
        public List<TaskError> TerminatingTaskErrors
        {
            get { return terminatingTaskErrors; }
            set { terminatingTaskErrors = value; }
        }

        [DataMember]
        public List<TaskError> NonTerminatingTaskErrors
        {
            get { return nonTerminatingTaskErrors; }
            set { nonTerminatingTaskErrors = value; }
        }

        [DataMember]
        public List<HostedFileId> JobOutputFiles
        {
            get { return jobOutputFiles; }
            set { jobOutputFiles = value; }
        }
    }

    /// <summary>
    /// An error a module met while working on a task; the exception travels as text.
    /// </summary>
    [DataContract]
    public class TaskError
    {
        public TaskError()
        {
        }

        public TaskError(string message, TaskId taskId, TaskType taskType, Exception exception)
        {
            this.Message = message;
            this.TaskId = taskId;
            this.TaskType = taskType;
            this.ExceptionDetails = exception == null ? null : exception.ToString();
        }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public TaskId TaskId { get; set; }

        [DataMember]
        public TaskType TaskType { get; set; }

        [DataMember]
        public string ExceptionDetails { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1}, {2})", this.Message, this.TaskId, this.TaskType.Desc);
        }
    }

    public interface ITaskGroup
    {
        List<SerializableTask> Tasks { get; }
    }

    /// <summary>
    /// The tasks a producer makes from one task.
    /// </summary>
    [DataContract]
    public class TaskGroup : ITaskGroup
    {
        private List<SerializableTask> tasks = new List<SerializableTask>();

        [DataMember]
        public List<SerializableTask> Tasks
        {
            get { return tasks; }
            set { tasks = value; }
        }
    }
}
