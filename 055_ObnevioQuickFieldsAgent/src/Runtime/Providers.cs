using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Obnevio.QuickFields.Agent.ComponentModel;

namespace Obnevio.QuickFields.Agent.Runtime
{
    /// <summary>
    /// A provider whose items are files.
    /// </summary>
    public interface IFileReaderProvider
    {
        IEnumerable<FileInfo> Files { get; }
    }

    /// <summary>
    /// The items of one folder under AppInfo.BaseDirectory (one file each), enumerable and handed out in pages
    /// by a generic transfer.
    /// </summary>
    public abstract class AgentDirectoryReaderBase<T> : IItemReaderProvider, IFileReaderProvider, IEnumerable<T> where T : class
    {
        readonly string directory;
        readonly string pattern;
        readonly SearchOption searchOption;

        protected AgentDirectoryReaderBase(string directory, string pattern, SearchOption searchOption)
        {
            this.directory = directory;
            this.pattern = pattern;
            this.searchOption = searchOption;
        }

        public IEnumerable<FileInfo> Files
        {
            get
            {
                DirectoryInfo info = new DirectoryInfo(this.directory);
                // A missing folder means no items, not a fault.
                if (!info.Exists)
                {
                    return new FileInfo[0];
                }
                // GetFiles gives no set order. Sorting by full path, ignoring case, makes each
                // enumeration return the items in the same order.
                List<FileInfo> files = new List<FileInfo>(info.GetFiles(this.pattern, this.searchOption));
                files.Sort((x, y) => string.Compare(x.FullName, y.FullName, StringComparison.OrdinalIgnoreCase));
                return files;
            }
        }

        protected abstract T Load(FileInfo file);

        protected virtual bool Include(T item)
        {
            return true;
        }

        /// <summary>
        /// Each enumeration reads the folder and the files afresh. A file that throws, loads as
        /// null or is excluded is dropped, so there may be fewer items than files.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            foreach (FileInfo file in this.Files)
            {
                T item = null;
                try
                {
                    item = this.Load(file);
                }
                catch (Exception ex)
                {
                    // An unreadable file is skipped.
                    AgentLogger.WriteDiagnosticError(ex);
                }
                if (item != null && this.Include(item))
                {
                    yield return item;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IItemReader CreateReader()
        {
            // Loads every file now, so the pages of one transfer come from a fixed list, even if
            // the folder changes while it runs.
            return new ItemListReader<T>(new List<T>(this));
        }
    }

    /// <summary>
    /// A list of items of a transfer; SaveItemsToFile keeps the rest for ContinueTransferringItems.
    /// </summary>
    public class ItemListReader<T> : IItemReader
    {
        readonly List<T> items;

        public ItemListReader(List<T> items)
        {
            this.items = items;
        }

        /// <summary>
        /// Reads back the rest of a transfer that SaveItemsToFile wrote.
        /// </summary>
        public ItemListReader(string transferFile)
        {
            this.items = ItemXml.LoadList<T>(transferFile);
        }

        public int Count { get { return this.items.Count; } }

        public object GetObjectAtIndex(int index)
        {
            return this.items[index];
        }

        public void SaveItemsToFile(string file)
        {
            ItemXml.SaveList(file, this.items);
        }
    }

    public class ScheduleReader : ItemListReader<Schedule>
    {
        public ScheduleReader(string transferFile) : base(transferFile) { }
    }

    public class SessionReferenceReader : ItemListReader<SessionReference>
    {
        public SessionReferenceReader(string transferFile) : base(transferFile) { }
    }

    public class ResultsReader : ItemListReader<Results>
    {
        public ResultsReader(string transferFile) : base(transferFile) { }
    }

    public class OutputLogReferenceReader : ItemListReader<OutputLogReference>
    {
        public OutputLogReferenceReader(string transferFile) : base(transferFile) { }
    }

    public class InstanceDetailsReader : ItemListReader<InstanceDetails>
    {
        public InstanceDetailsReader(string transferFile) : base(transferFile) { }
    }

    /// <summary>
    /// The schedules, Schedules\[name].xml.
    /// </summary>
    public class ScheduleProvider : AgentDirectoryReaderBase<Schedule>
    {
        public ScheduleProvider()
            : base(Path.Combine(AppInfo.BaseDirectory, "Schedules"), "*.xml", SearchOption.TopDirectoryOnly)
        {
        }

        protected override Schedule Load(FileInfo file)
        {
            return Schedule.Create(file);
        }

        /// <summary>
        /// The schedule of that name; null when there is none, or a fault when <paramref name="throwIfMissing"/>.
        /// </summary>
        public static Schedule GetSchedule(string name, bool throwIfMissing)
        {
            FileInfo file = new FileInfo(Path.Combine(Path.Combine(AppInfo.BaseDirectory, "Schedules"), name + ".xml"));
            // Null or empty names return null before Schedule.Create is reached. A fault from
            // Schedule.Create is not caught here, unlike in the enumerator.
            Schedule schedule = string.IsNullOrEmpty(name) || !file.Exists ? null : Schedule.Create(file);
            if (schedule == null && throwIfMissing)
            {
                throw Services.ServiceFault.Generate(Services.ServiceFaultCode.FailedToOpenItem, name, null);
            }
            return schedule;
        }
    }

    /// <summary>
    /// The session references, SessionReferences\[name].xml.
    /// </summary>
    public class SessionReferenceProvider : AgentDirectoryReaderBase<SessionReference>
    {
        public SessionReferenceProvider()
            : base(Path.Combine(AppInfo.BaseDirectory, "SessionReferences"), "*.xml", SearchOption.TopDirectoryOnly)
        {
        }

        protected override SessionReference Load(FileInfo file)
        {
            return ItemXml.Load<SessionReference>(file.FullName);
        }

        public static SessionReference GetReference(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // No existence check here; a missing file is left to ItemXml.Load.
            return ItemXml.Load<SessionReference>(Path.Combine(Path.Combine(AppInfo.BaseDirectory, "SessionReferences"), name + ".xml"));
        }
    }

    /// <summary>
    /// The results of the runs, SessionResults\[schedule]\[instance].xml, optionally filtered by schedule and date.
    /// </summary>
    public class ResultsProvider : AgentDirectoryReaderBase<Results>
    {
        readonly Filter filter;

        public ResultsProvider()
            : this(null)
        {
        }

        public ResultsProvider(Filter filter)
            : base(Path.Combine(AppInfo.BaseDirectory, "SessionResults"), "*.xml", SearchOption.AllDirectories)
        {
            this.filter = filter;
        }

        public static FileInfo GetResultsFile(string scheduleName, string instanceId)
        {
            return new FileInfo(Path.Combine(Path.Combine(Path.Combine(AppInfo.BaseDirectory, "SessionResults"), scheduleName), instanceId + ".xml"));
        }

        protected override Results Load(FileInfo file)
        {
            Results results = ItemXml.Load<Results>(file.FullName);
            if (results != null)
            {
                // The ids come from the path, not the XML, and replace whatever the file held. For
                // example, SessionResults\Nightly\abc.xml gives ScheduleId "Nightly" and
                // InstanceId "abc".
                results.ScheduleId = file.Directory.Name;
                results.InstanceId = Path.GetFileNameWithoutExtension(file.Name);
            }
            return results;
        }

        protected override bool Include(Results item)
        {
            if (this.filter == null)
            {
                return true;
            }
            bool scheduleFiltered = false;
            bool scheduleMatched = false;
            // Only items named SCHEDULE (any case) filter here, and several of them act as OR.
            // With none, every result passes.
            foreach (FilterItem filterItem in this.filter.Items)
            {
                if (string.Equals(filterItem.Name, "SCHEDULE", StringComparison.OrdinalIgnoreCase))
                {
                    scheduleFiltered = true;
                    scheduleMatched |= string.Equals(filterItem.Value, item.ScheduleId, StringComparison.OrdinalIgnoreCase);
                }
            }
            // For example, SCHEDULE=A plus SCHEDULE=B keeps the results of A and of B and drops
            // all others.
            return !scheduleFiltered || scheduleMatched;
        }

        /// <summary>
        /// The results of one run; null when the run left none.
        /// </summary>
        public static Results GetResult(string scheduleName, string instanceId)
        {
            // Returns null when there is no results file. As in Load, the ids are set from the
            // arguments rather than the XML.
            FileInfo file = GetResultsFile(scheduleName, instanceId);
            if (!file.Exists)
            {
                return null;
            }
            Results results = ItemXml.Load<Results>(file.FullName);
            results.ScheduleId = scheduleName;
            results.InstanceId = instanceId;
            return results;
        }
    }

    /// <summary>
    /// The output logs of the runs, SessionLogs\[schedule]\[instance].log (with .summary, .error, .monitor parts).
    /// </summary>
    public class OutputLogReferenceProvider : AgentDirectoryReaderBase<OutputLogReference>
    {
        public OutputLogReferenceProvider()
            : this(Path.Combine(AppInfo.BaseDirectory, "SessionLogs"), "*.log", SearchOption.AllDirectories)
        {
        }

        OutputLogReferenceProvider(string directory, string pattern, SearchOption option)
            : base(directory, pattern, option)
        {
        }

        /// <summary>
        /// Error and ExceptionLog share one file, and so do Monitor and MonitorLog. Complete and
        /// any other part map to the .log file.
        /// </summary>
        static string Extension(OutputLogPart part)
        {
            switch (part)
            {
                case OutputLogPart.Summary: return ".summary";
                case OutputLogPart.Error:
                case OutputLogPart.ExceptionLog: return ".error";
                case OutputLogPart.Monitor:
                case OutputLogPart.MonitorLog: return ".monitor";
                default: return ".log";
            }
        }

        public static FileInfo GetOutputLogFile(string scheduleName, string instanceId, OutputLogPart part)
        {
            return new FileInfo(Path.Combine(Path.Combine(Path.Combine(AppInfo.BaseDirectory, "SessionLogs"), scheduleName), instanceId + Extension(part)));
        }

        /// <summary>
        /// The files of one part of all runs of a schedule.
        /// </summary>
        public static OutputLogReferenceProvider CreateProvider(string scheduleName, OutputLogPart part)
        {
            // Searches one schedule's folder for one part, for example "*.summary". Complete gives
            // "*.log".
            return new OutputLogReferenceProvider(Path.Combine(Path.Combine(AppInfo.BaseDirectory, "SessionLogs"), scheduleName), "*" + Extension(part), SearchOption.TopDirectoryOnly);
        }

        protected override OutputLogReference Load(FileInfo file)
        {
            OutputLogReference reference = new OutputLogReference();
            reference.ScheduleId = file.Directory.Name;
            // Only the last extension is removed, so "abc.log" gives "abc".
            reference.InstanceId = Path.GetFileNameWithoutExtension(file.Name);
            reference.Created = file.CreationTimeUtc;
            return reference;
        }
    }

    /// <summary>
    /// The runs of one schedule (or all), from their output logs.
    /// </summary>
    public class InstanceDetailsProvider : AgentDirectoryReaderBase<InstanceDetails>
    {
        /// <summary>
        /// With no schedule name, every schedule folder is searched. A name limits the search to
        /// the top of that schedule's folder.
        /// </summary>
        public InstanceDetailsProvider(string scheduleName)
            : base(string.IsNullOrEmpty(scheduleName) ? Path.Combine(AppInfo.BaseDirectory, "SessionLogs") : Path.Combine(Path.Combine(AppInfo.BaseDirectory, "SessionLogs"), scheduleName),
                   "*.log", string.IsNullOrEmpty(scheduleName) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
        {
        }

        protected override InstanceDetails Load(FileInfo file)
        {
            // The folder name is the schedule name; each part's file is checked fresh in
            // GetDetails.
            return GetDetails(file.Directory.Name, Path.GetFileNameWithoutExtension(file.Name));
        }

        public static InstanceDetails GetDetails(string scheduleName, string instanceId)
        {
            FileInfo log = OutputLogReferenceProvider.GetOutputLogFile(scheduleName, instanceId, OutputLogPart.Complete);
            InstanceDetails details = new InstanceDetails();
            details.ScheduleName = scheduleName;
            details.InstanceId = instanceId;
            // DateTime.MinValue marks a run with no complete log.
            details.StartTime = log.Exists ? log.CreationTimeUtc : DateTime.MinValue;
            InstanceDetailsFlags flags = InstanceDetailsFlags.None;
            if (log.Exists) flags |= InstanceDetailsFlags.HasLog;
            if (OutputLogReferenceProvider.GetOutputLogFile(scheduleName, instanceId, OutputLogPart.Monitor).Exists) flags |= InstanceDetailsFlags.HasMonitor;
            if (OutputLogReferenceProvider.GetOutputLogFile(scheduleName, instanceId, OutputLogPart.Error).Exists) flags |= InstanceDetailsFlags.HasError;
            if (OutputLogReferenceProvider.GetOutputLogFile(scheduleName, instanceId, OutputLogPart.Summary).Exists) flags |= InstanceDetailsFlags.HasSummary;
            if (ResultsProvider.GetResultsFile(scheduleName, instanceId).Exists) flags |= InstanceDetailsFlags.HasResults;
            details.Flags = flags;
            return details;
        }
    }

    /// <summary>
    /// The agent's settings as one item (Settings.xml); when there is none yet, the callback creates it.
    /// </summary>
    public class SettingsProvider : IItemReaderProvider, IFileReaderProvider
    {
        readonly EventHandler noSettingsCallback;

        public SettingsProvider(EventHandler noSettingsCallback)
        {
            this.noSettingsCallback = noSettingsCallback;
        }

        public static string SettingsFile
        {
            get { return Path.Combine(AppInfo.BaseDirectory, "Settings.xml"); }
        }

        public IEnumerable<FileInfo> Files
        {
            get
            {
                FileInfo file = new FileInfo(SettingsFile);
                // Zero files or one, never more.
                return file.Exists ? new FileInfo[] { file } : new FileInfo[0];
            }
        }

        public static Settings Load()
        {
            return ItemXml.Load<Settings>(SettingsFile);
        }

        public IItemReader CreateReader()
        {
            Settings settings = Load();
            // The callback is expected to create Settings.xml, which is then loaded once more. If
            // there is still none, the reader holds no items.
            if (settings == null && this.noSettingsCallback != null)
            {
                this.noSettingsCallback(this, EventArgs.Empty);
                settings = Load();
            }
            List<Settings> items = new List<Settings>();
            if (settings != null)
            {
                items.Add(settings);
            }
            return new ItemListReader<Settings>(items);
        }
    }

    /// <summary>
    /// The last run of each schedule, Snapshots\[schedule].xml.
    /// </summary>
    public static class LastRunProvider
    {
        static FileInfo LastRunFile(string scheduleName)
        {
            return new FileInfo(Path.Combine(Path.Combine(AppInfo.BaseDirectory, "Snapshots"), scheduleName + ".xml"));
        }

        public static LastRunData RetrieveLastRun(string scheduleName, out FileInfo lastRunFile)
        {
            lastRunFile = LastRunFile(scheduleName);
            // Null when the schedule has no snapshot yet; lastRunFile is set either way.
            return lastRunFile.Exists ? ItemXml.Load<LastRunData>(lastRunFile.FullName) : null;
        }

        public static void SaveLastRun(string scheduleName, LastRunData lastRun)
        {
            FileInfo file = LastRunFile(scheduleName);
            // The previous snapshot is removed first, so each schedule keeps only its last run.
            if (file.Exists)
            {
                file.Delete();
            }
            ItemXml.Save(file.FullName, lastRun);
        }
    }
}
