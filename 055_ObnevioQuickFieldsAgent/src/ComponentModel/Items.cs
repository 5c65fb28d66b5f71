using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml;

namespace Obnevio.QuickFields.Agent.ComponentModel
{
    /// <summary>
    /// A session file the agent may run, under a reference name. Kept as SessionReferences\[Name].xml.
    /// </summary>
    [DataContract]
    public class SessionReference : IExtensibleDataObject
    {
        [DataMember] string name;
        [DataMember] string sessionFilePath;
        [DataMember] string sessionName;
        [DataMember] string sessionDescription;
        [DataMember] string sessionId;
        [DataMember] bool importedSession;
        [DataMember] string sessionPasswordCipher;
        /// <summary>
        /// Holds members the data contract serializer doesn't recognise, so a read followed by a
        /// rewrite keeps them instead of dropping them.
        /// </summary>
        [NonSerialized] ExtensionDataObject theData;

        public string Name { get { return this.name; } set { this.name = value; } }
        public string SessionFilePath { get { return this.sessionFilePath; } set { this.sessionFilePath = value; } }
        public string SessionName { get { return this.sessionName; } set { this.sessionName = value; } }
        public string SessionDescription { get { return this.sessionDescription; } set { this.sessionDescription = value; } }
        public string SessionId { get { return this.sessionId; } set { this.sessionId = value; } }

        /// <summary>
        /// True when the session file was uploaded into the agent's own folder (and is deleted with the reference).
        /// </summary>
        public bool ImportedSession { get { return this.importedSession; } set { this.importedSession = value; } }

        /// <summary>
        /// The session password, kept only as its cipher.
        /// </summary>
        public SecureString SessionPassword
        {
            // An empty or missing cipher reads back as null rather than as an empty password.
            get { return string.IsNullOrEmpty(this.sessionPasswordCipher) ? null : new SecureString(this.sessionPasswordCipher, true); }
            // Only the value's Cipher is stored; assigning null clears it.
            set { this.sessionPasswordCipher = value == null ? null : value.Cipher; }
        }

        public ExtensionDataObject ExtensionData { get { return this.theData; } set { this.theData = value; } }

        public void WriteXml(XmlWriter writer, string elementName = null)
        {
            ItemXml.Write(writer, this, elementName);
        }
    }

    /// <summary>
    /// The results of one run: the pairs of names ("Processing Errors", "Stored Documents"...) and values that
    /// Quick Fields wrote to SessionResults\[schedule]\[instance].xml.
    /// </summary>
    [DataContract]
    public class Results : IExtensibleDataObject
    {
        [DataMember] string scheduleId;
        [DataMember] string instanceId;
        [DataMember] string[] resultIds;
        [DataMember] string[] resultValues;
        [NonSerialized] ExtensionDataObject theData;

        public string ScheduleId { get { return this.scheduleId; } set { this.scheduleId = value; } }
        public string InstanceId { get { return this.instanceId; } set { this.instanceId = value; } }
        public string[] ResultIds { get { return this.resultIds; } set { this.resultIds = value; } }
        public string[] ResultValues { get { return this.resultValues; } set { this.resultValues = value; } }
        public ExtensionDataObject ExtensionData { get { return this.theData; } set { this.theData = value; } }
    }

    /// <summary>
    /// Reads the counts of a run's results by their names.
    /// </summary>
    public class ResultsWrapper
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ResultsWrapper(Results results)
        {
            // A null results object, or a null array, leaves the wrapper empty, so every count is
            // 0.
            if (results != null && results.ResultIds != null && results.ResultValues != null)
            {
                // Reads only up to the shorter array, so ids without a value, or values without an
                // id, are ignored.
                for (int i = 0; i < results.ResultIds.Length && i < results.ResultValues.Length; i++)
                {
                    // Names match case-insensitively, and a repeated name keeps its last value.
                    // "Stored Documents" followed by "stored documents" leaves only the second.
                    this.values[results.ResultIds[i]] = results.ResultValues[i];
                }
            }
        }

        int Count(string name)
        {
            string value;
            int count;
            // A missing name, text that doesn't parse, or a number outside the int range all give
            // 0. NumberStyles.Any with the invariant culture accepts "1,234" as 1234, while
            // "3000000000" gives 0.
            return this.values.TryGetValue(name, out value) && int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out count) ? count : 0;
        }

        public int ProcessingErrors { get { return Count("Processing Errors"); } }
        public int ProcessingWarnings { get { return Count("Processing Warnings"); } }
        public int StorageErrors { get { return Count("Storage Errors"); } }
        public int StorageWarnings { get { return Count("Storage Warnings"); } }
        public int UnidentifiedDocuments { get { return Count("Unidentified Documents"); } }
        public int UnstoredDocuments { get { return Count("Unstored Documents"); } }
    }

    /// <summary>
    /// One run of a schedule and which of its files exist.
    /// </summary>
    [DataContract]
    public class InstanceDetails : IExtensibleDataObject
    {
        [DataMember] string scheduleName;
        [DataMember] string instanceId;
        [DataMember] DateTime startTime;
        [DataMember] InstanceDetailsFlags flags;
        [NonSerialized] ExtensionDataObject theData;

        public string ScheduleName { get { return this.scheduleName; } set { this.scheduleName = value; } }
        public string InstanceId { get { return this.instanceId; } set { this.instanceId = value; } }
        public DateTime StartTime { get { return this.startTime; } set { this.startTime = value; } }
        public InstanceDetailsFlags Flags { get { return this.flags; } set { this.flags = value; } }
        public ExtensionDataObject ExtensionData { get { return this.theData; } set { this.theData = value; } }
    }

    /// <summary>
    /// The output log of one run (SessionLogs\[schedule]\[instance].log and its .summary/.error/.monitor parts).
    /// </summary>
    [DataContract]
    public class OutputLogReference : IExtensibleDataObject
    {
        [DataMember] string scheduleId;
        [DataMember] string instanceId;
        [DataMember] DateTime created;
        [NonSerialized] ExtensionDataObject theData;

        public string ScheduleId { get { return this.scheduleId; } set { this.scheduleId = value; } }
        public string InstanceId { get { return this.instanceId; } set { this.instanceId = value; } }
        public DateTime Created { get { return this.created; } set { this.created = value; } }
        public ExtensionDataObject ExtensionData { get { return this.theData; } set { this.theData = value; } }
    }

    /// <summary>
    /// A filter of run histories: named items such as SCHEDULE, INSTANCES, DATERANGE ("start|end").
    /// </summary>
    [DataContract]
    public class Filter
    {
        [DataMember] List<FilterItem> filterItems = new List<FilterItem>();

        /// <summary>
        /// Deserialization doesn't run field initialisers, so the list can be null after a read; it
        /// is recreated here on first access.
        /// </summary>
        public List<FilterItem> Items { get { return this.filterItems ?? (this.filterItems = new List<FilterItem>()); } }
    }

    [DataContract]
    public class FilterItem
    {
        public FilterItem()
        {
        }

        public FilterItem(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        [DataMember] string name;
        [DataMember] string value;

        public string Name { get { return this.name; } set { this.name = value; } }
        public string Value { get { return this.value; } set { this.value = value; } }
    }

    /// <summary>
    /// A folder or session file on the agent's machine, for the console's browse dialog.
    /// </summary>
    [DataContract]
    public class AgentItemBrowseInfo : IExtensibleDataObject
    {
        [DataMember] string name;
        [DataMember] string label;
        [DataMember] long size;
        [DataMember] DateTime createDate;
        [DataMember] DateTime modifiedDate;
        [DataMember] AgentItemBrowseType type;
        [DataMember] AgentItemBrowseInfo[] children;
        [NonSerialized] ExtensionDataObject theData;

        /// <summary>
        /// Label, size and dates have no public getters and reach the console only through the
        /// serialized form.
        /// </summary>
        public string Name { get { return this.name; } }
        public AgentItemBrowseType Type { get { return this.type; } }
        public AgentItemBrowseInfo[] Children { get { return this.children; } }
        public ExtensionDataObject ExtensionData { get { return this.theData; } set { this.theData = value; } }

        /// <summary>
        /// The item at <paramref name="path"/> with its folders and session files (*.qfx); an empty path lists the drives.
        /// </summary>
        public static AgentItemBrowseInfo Create(string path)
        {
            AgentItemBrowseInfo info = new AgentItemBrowseInfo();
            List<AgentItemBrowseInfo> children = new List<AgentItemBrowseInfo>();
            // A null or empty path lists the drives. Drive entries carry no size or dates.
            if (string.IsNullOrEmpty(path))
            {
                info.type = AgentItemBrowseType.MyComputer;
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    children.Add(new AgentItemBrowseInfo { name = drive.Name, label = drive.Name, type = AgentItemBrowseType.LogicalDrive });
                }
            }
            else
            {
                // A relative path resolves against the process's current directory. FullName
                // returns the absolute path so the console can browse further from it.
                DirectoryInfo directory = new DirectoryInfo(path);
                info.name = directory.FullName;
                info.label = directory.Name;
                info.type = AgentItemBrowseType.Folder;
                info.createDate = directory.CreationTimeUtc;
                info.modifiedDate = directory.LastWriteTimeUtc;
                // Lists one level only: folders first, then session files. Child entries leave
                // Children null.
                foreach (DirectoryInfo folder in directory.GetDirectories())
                {
                    children.Add(new AgentItemBrowseInfo { name = folder.FullName, label = folder.Name, type = AgentItemBrowseType.Folder, createDate = folder.CreationTimeUtc, modifiedDate = folder.LastWriteTimeUtc });
                }
                // Only *.qfx files are listed; other files in the folder never appear.
                foreach (FileInfo file in directory.GetFiles("*.qfx"))
                {
                    children.Add(new AgentItemBrowseInfo { name = file.FullName, label = file.Name, type = AgentItemBrowseType.Session, size = file.Length, createDate = file.CreationTimeUtc, modifiedDate = file.LastWriteTimeUtc });
                }
            }
            // The returned item's Children is never null; an empty folder gives an empty array.
            info.children = children.ToArray();
            return info;
        }
    }

    /// <summary>
    /// The results part of the agent's service contract.
    /// </summary>
    [ServiceContract]
    public interface IResultsService
    {
    }
}
