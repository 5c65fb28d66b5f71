using System;
using System.Diagnostics;
using System.Globalization;
using Obnevio.DistributedProcessing.Common.ModuleHost;

namespace Obnevio.DistributedProcessing.Common.Logging
{
    public enum EventLevel
    {
        Debug,
        Information,
        Warning,
        Error,
        /// <summary>
        /// This alias has the same value as Warning, so comparisons treat the two alike. The enum
        /// does not define which of the two names a formatted value shows.
        /// </summary>
        warning = Warning,
    }

    public enum EventOutcome
    {
        Success,
        Failure,
    }

    /// <summary>
    /// Writes the events of one class to the trace listeners, one line each: time, level, class,
    /// method, outcome and message.
    /// </summary>
    public class ClassLogWriter
    {
        private readonly string className;

        public ClassLogWriter(Type type)
        {
            // A null type gives an empty class name, so lines read ".Method".
            this.className = type == null ? string.Empty : type.FullName;
        }

        public void WriteGeneralException(string methodName, Exception exception, string message = null, int eventId = 0, string details = null)
        {
            this.Write(methodName, EventOutcome.Failure, EventLevel.Error, Join(message, exception == null ? null : exception.ToString(), details), eventId);
        }

        public void WriteGeneralEvent(string methodName, EventOutcome outcome, string message, EventLevel level)
        {
            this.Write(methodName, outcome, level, message, 0);
        }

        protected void Write(string methodName, EventOutcome outcome, EventLevel level, string message, int eventId)
        {
            // Invariant culture keeps the line the same on every machine. The time is local, in
            // round-trip format with its offset. Event id 0 means none and is left out; otherwise
            // " #42" follows the outcome, e.g. "Error My.Class.Run Failure #42: text".
            string line = string.Format(CultureInfo.InvariantCulture, "{0:o} {1} {2}.{3} {4}{5}: {6}",
                DateTime.Now, level, this.className, methodName, outcome, eventId == 0 ? string.Empty : " #" + eventId, message);
            // Errors and warnings go through the typed trace calls so listener filters see their
            // event type. Debug and Information are written without a type.
            if (level == EventLevel.Error)
            {
                Trace.TraceError(line);
            }
            else if (level == EventLevel.Warning)
            {
                Trace.TraceWarning(line);
            }
            else
            {
                Trace.WriteLine(line);
            }
        }

        /// <summary>
        /// Null and empty parts are dropped, so a missing message or exception leaves no empty
        /// separator. Join("a", null, "b") gives "a | b", and all-empty parts give "".
        /// </summary>
        protected static string Join(params string[] parts)
        {
            return string.Join(" | ", Array.FindAll(parts, part => !string.IsNullOrEmpty(part)));
        }
    }

    /// <summary>
    /// The log writer of the cluster's services: also names the task or module host process an
    /// event belongs to.
    /// </summary>
    public class ClassLogWriter2 : ClassLogWriter
    {
        public ClassLogWriter2(Type type)
            : base(type)
        {
        }

        public void WriteModuleHostEvent(string methodName, EventOutcome outcome, string message, EventLevel level, ModuleHostProcessId moduleHostProcessId)
        {
            this.Write(methodName, outcome, level, Join(message, "Module host: " + moduleHostProcessId), 0);
        }

        public void WriteModuleHostException(string methodName, Exception exception, string message, ModuleHostProcessId moduleHostProcessId)
        {
            this.Write(methodName, EventOutcome.Failure, EventLevel.Error, Join(message, "Module host: " + moduleHostProcessId, exception == null ? null : exception.ToString()), 0);
        }

        public void WriteTaskEvent(string methodName, EventOutcome outcome, string message, EventLevel level, TaskId? taskId, TaskType taskType, int eventId = 0, string details = null)
        {
            this.Write(methodName, outcome, level, Join(message, TaskText(taskId, taskType), details), eventId);
        }

        public void WriteTaskException(string methodName, Exception exception, string message, TaskId? taskId, TaskType taskType, int eventId = 0, string details = null, EventLevel level = EventLevel.Error)
        {
            this.Write(methodName, EventOutcome.Failure, level, Join(message, TaskText(taskId, taskType), exception == null ? null : exception.ToString(), details), eventId);
        }

        /// <summary>
        /// A task id with no value prints as "-". A null description prints as empty.
        /// </summary>
        private static string TaskText(TaskId? taskId, TaskType taskType)
        {
            return string.Format("Task: {0}; Task type: {1}", taskId.HasValue ? taskId.Value.ToString() : "-", taskType.Desc);
        }
    }
}
