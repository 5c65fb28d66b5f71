using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Obnevio.QuickFields.Agent.ComponentModel
{
    /// <summary>
    /// A schedule: runs the session of a session reference when its trigger fires. Kept as Schedules\[Name].xml
    /// and as the task-scheduler task "QFA8_[Name]" (ScheduleSynch9000).
    /// </summary>
    [DataContract]
    [KnownType(typeof(RunOnceTrigger)), KnownType(typeof(DailyTrigger)), KnownType(typeof(WeeklyTrigger)), KnownType(typeof(MonthlyTrigger))]
    public class Schedule : IExtensibleDataObject
    {
        [DataMember] string name;
        [DataMember] string sessionReferenceName;
        /// <summary>
        /// Holds one of the trigger subclasses named in KnownType on the class. A new trigger type
        /// must be added there, or a schedule that uses it cannot be serialized.
        /// </summary>
        [DataMember] Trigger trigger;
        [DataMember] ScheduleOptionFlags options;
        [DataMember] int schedulePriority;
        [DataMember] bool isTask;
        /// <summary>
        /// Not a data member, so it is never written to Schedules\[Name].xml. A schedule loaded
        /// from file has it null until it is set for the run.
        /// </summary>
        [NonSerialized] string additionalParameters;
        [NonSerialized] ExtensionDataObject theData;

        public string Name { get { return this.name; } set { this.name = value; } }
        public string SessionReferenceName { get { return this.sessionReferenceName; } set { this.sessionReferenceName = value; } }
        public Trigger Trigger { get { return this.trigger; } set { this.trigger = value; } }
        public ScheduleOptionFlags Options { get { return this.options; } set { this.options = value; } }
        public int Priority { get { return this.schedulePriority; } set { this.schedulePriority = value; } }
        public bool IsTask { get { return this.isTask; } set { this.isTask = value; } }

        /// <summary>
        /// Extra arguments appended to the task's command line (a task's instance id " i:[id] ").
        /// </summary>
        public string AdditionalParameters { get { return this.additionalParameters; } set { this.additionalParameters = value; } }

        public ExtensionDataObject ExtensionData { get { return this.theData; } set { this.theData = value; } }

        public void WriteXml(XmlWriter writer)
        {
            ItemXml.Write(writer, this, null);
        }

        public static Schedule Create(FileInfo file)
        {
            return ItemXml.Load<Schedule>(file.FullName);
        }
    }

    /// <summary>
    /// What the console lists for a schedule: its state, last and next run, and the counts of its last results.
    /// </summary>
    [DataContract]
    public class CurrentScheduleSnapshot : IExtensibleDataObject
    {
        [DataMember] string scheduleId;
        [DataMember] string sessionId;
        [DataMember] bool scheduleEnabled;
        [DataMember] Obnevio.Project.TaskScheduler.TriggerType triggerType;
        [DataMember] DateTime startTime;
        [DataMember] DateTime? lastRun;
        [DataMember] DateTime? nextRun;
        [DataMember] ScheduleStatus scheduleStatus;
        [DataMember] int placeInQueue;
        [DataMember] int numberOfErrors;
        [DataMember] int numberOfStorageErrors;
        [DataMember] int numberOfUnidentified;
        [DataMember] int numberOfUnstoredDocs;
        [DataMember] string lastInstance;
        [DataMember] LastRunStatusCode lastRunStatusCode;
        [DataMember] long lastStatusRunData;
        [NonSerialized] ExtensionDataObject theData;

        public string ScheduleId { get { return this.scheduleId; } set { this.scheduleId = value; } }
        public string SessionId { get { return this.sessionId; } set { this.sessionId = value; } }
        public bool ScheduleEnabled { get { return this.scheduleEnabled; } set { this.scheduleEnabled = value; } }
        public Obnevio.Project.TaskScheduler.TriggerType TriggerType { get { return this.triggerType; } set { this.triggerType = value; } }
        public DateTime StartTime { get { return this.startTime; } set { this.startTime = value; } }
        public DateTime? LastRun { get { return this.lastRun; } set { this.lastRun = value; } }
        public DateTime? NextRun { get { return this.nextRun; } set { this.nextRun = value; } }
        public ScheduleStatus ScheduleStatus { get { return this.scheduleStatus; } set { this.scheduleStatus = value; } }
        public int PlaceInQueue { get { return this.placeInQueue; } set { this.placeInQueue = value; } }
        public int NumberOfProcessingErrors { get { return this.numberOfErrors; } set { this.numberOfErrors = value; } }
        public int NumberOfStorageErrors { get { return this.numberOfStorageErrors; } set { this.numberOfStorageErrors = value; } }
        public int NumberOfUnidentifiedDocuments { get { return this.numberOfUnidentified; } set { this.numberOfUnidentified = value; } }
        public int NumberOfUnstoredDocuments { get { return this.numberOfUnstoredDocs; } set { this.numberOfUnstoredDocs = value; } }
        public string LastInstance { get { return this.lastInstance; } set { this.lastInstance = value; } }
        public LastRunStatusCode LastRunStatusCode { get { return this.lastRunStatusCode; } set { this.lastRunStatusCode = value; } }
        public long LastStatusRunData { get { return this.lastStatusRunData; } set { this.lastStatusRunData = value; } }
        public ExtensionDataObject ExtensionData { get { return this.theData; } set { this.theData = value; } }

        /// <summary>
        /// Writes the snapshot as a "ScheduleSnapshot" element, or one named <paramref name="elementName"/>.
        /// </summary>
        public void WriteXml(XmlWriter writer, string elementName)
        {
            // Create reads only "ScheduleSnapshot". A snapshot written under another element name
            // has to be read some other way.
            ItemXml.Write(writer, this, elementName ?? "ScheduleSnapshot");
        }

        /// <summary>
        /// Reads the "ScheduleSnapshot" element at the reader (from a file when the reader is null).
        /// </summary>
        public static CurrentScheduleSnapshot Create(FileInfo file, XmlReader reader)
        {
            // With no reader, the file is opened and closed here. A reader that is passed in is
            // read at its position and left open for the caller, and the file is ignored.
            if (reader == null)
            {
                using (XmlReader fileReader = XmlReader.Create(file.FullName))
                {
                    return ItemXml.Read<CurrentScheduleSnapshot>(fileReader, "ScheduleSnapshot");
                }
            }
            return ItemXml.Read<CurrentScheduleSnapshot>(reader, "ScheduleSnapshot");
        }

        /// <summary>
        /// Orders snapshots by schedule name.
        /// </summary>
        public sealed class DefaultComparer : IComparer<CurrentScheduleSnapshot>
        {
            /// <summary>
            /// The comparer holds no state, so this one instance can be shared.
            /// </summary>
            public static readonly DefaultComparer Instance = new DefaultComparer();

            public int Compare(CurrentScheduleSnapshot x, CurrentScheduleSnapshot y)
            {
                // Null snapshots and null ids sort before any name. Case is ignored by comparing
                // upper-case ordinals, so "alpha" equals "Alpha", and "Zeta" sorts before "_tmp"
                // because 'Z' is lower than '_'.
                return string.Compare(x == null ? null : x.ScheduleId, y == null ? null : y.ScheduleId, StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    /// <summary>
    /// The outcome of a schedule's last run, kept as Snapshots\[schedule].xml.
    /// </summary>
    [DataContract]
    public class LastRunData
    {
        /// <summary>
        /// Not IExtensibleDataObject, so members this class doesn't know are dropped when a read
        /// copy is written back. The element names are the property names.
        /// </summary>
        [DataMember] public string InstanceId { get; set; }
        [DataMember] public LastRunStatusCode StatusCode { get; set; }
        [DataMember] public long ExitCode { get; set; }
    }
}
