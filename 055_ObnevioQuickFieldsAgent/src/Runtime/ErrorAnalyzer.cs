/*
 * Builds an XML report of errors from past scheduled runs and writes it to a result file, working
 * as an asynchronous operation executor. Initialize opens the file and the XML writer, and Start
 * must follow it. Start writes an Errors root, runs Filter, and then always writes MaxSizeReached,
 * closes the root and the file, and marks the status Finished. Filter turns the filter items into
 * a date range, a schedule list and kill/inactive options, then lists each schedule's monitor log
 * files newest first. For each file in range, it reads the killed flag from the monitor file and
 * writes an Instance element with message counts from that run's exception log. Progress fields
 * are updated per schedule and per file, and output stops once the file passes 4 MB.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using Obnevio.QuickFields.Agent.ComponentModel;
using System.Collections;
using Obnevio.QuickFields.Agent.Services;
using Obnevio.Collections;
using Obnevio.Serialization;
using System.Globalization;

namespace Obnevio.QuickFields.Agent.Runtime
{
    using Stream = System.IO.Stream; // the core library's Obnevio.Stream namespace would hide System.IO.Stream here
    public class ErrorAnalyzer : IDisposable, IAsyncOperationExecutor
    {
        /// <summary>
        /// Orders files by creation time, oldest first. Filter walks the sorted list backwards.
        /// </summary>
        class FileSorter : IComparer<FileInfo>
        {
            #region IComparer<FileInfo> Members

            public int Compare(FileInfo x, FileInfo y)
            {
                return x.CreationTimeUtc.CompareTo(y.CreationTimeUtc);
            }

            #endregion
        }

        #region Members

        // 4MB
        const int MaximumSize = 4 * 1024 * 1024;

        /// <summary>
        /// The file stream that writer writes into. Filter reads its Length to enforce MaximumSize.
        /// </summary>
        Stream innerStream;
        XmlWriter writer;
        /// <summary>
        /// Start does nothing unless this is still NotStarted, so a report is produced at most
        /// once.
        /// </summary>
        AsyncOperationStatus status;
        /// <summary>
        /// Both progress fields stay at -1 until Filter begins. After that they first hold the
        /// schedule position and count, then the file position and count within the current
        /// schedule.
        /// </summary>
        int progress;
        int totalProgress;
        string transferId;
        Filter filter;
        /// <summary>
        /// Checked by Filter's loop, which stops and returns when it is set.
        /// </summary>
        bool isCancelled;
        #endregion

        #region Constructors
        /// <summary>
        /// The filter may be null, in which case Start returns without writing anything.
        /// </summary>
        public ErrorAnalyzer(Filter filter)
        {
            this.filter = filter;
            this.status = AsyncOperationStatus.NotStarted;
            this.progress = -1;
            this.totalProgress = -1;
        }
        #endregion

        #region IAsyncOperationExecutor Members

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        public AsyncOperationStatus Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public string Code
        {
            get { return ".eax"; }
        }

        /// <summary>
        /// Gets the transfer id.
        /// </summary>
        /// <value>The transfer id.</value>
        public string TransferId
        {
            get { return this.transferId; }
            set { this.transferId = value; }
        }

        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public int Progress
        {
            get { return this.progress; }
            set { this.progress = value; }
        }

        /// <summary>
        /// Gets the total progress.
        /// </summary>
        /// <value>The total progress.</value>
        public int TotalProgress
        {
            get { return this.totalProgress; }
            set { this.totalProgress = value; }
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            // A null writer means the executor was never initialized or is already closed. Both
            // fields are cleared, so repeated Close or Dispose calls do nothing.
            if (this.writer != null)
            {
                this.writer.Close();
                this.innerStream.Close();
            }
            this.writer = null;
            this.innerStream = null;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// Initializes the executor.
        /// </summary>
        /// <param name="transferId">The transfer id.</param>
        /// <param name="resultFile">The result file.</param>
        public void Initialize(string transferId, string resultFile, IServiceProvider provider)
        {
            // FileMode.Create truncates any existing result file. FileShare.Read lets other
            // readers open it while it is being written.
            this.innerStream = new FileStream(resultFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            this.writer = new XmlTextWriter(innerStream, Encoding.UTF8);
            this.transferId = transferId;
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            // Initialize must have run first, because writer is used here without a null check.
            if (this.status != AsyncOperationStatus.NotStarted || this.filter == null)
            {
                return;
            }

            bool maxSizeReached = false;

            this.writer.WriteStartElement("Errors");
            // The finally block ends the document even when Filter throws or stops early: Filter
            // closes its own ScheduleErrors element, then MaxSizeReached and the root end tag are
            // written. MaxSizeReached holds whatever value Filter had assigned when it left.
            try
            {
                this.status = AsyncOperationStatus.Running;
                this.Filter(filter, out maxSizeReached);
            }
            finally
            {
                XmlUtility.WriteElementString(this.writer, "MaxSizeReached", maxSizeReached);
                this.writer.WriteEndElement();
                this.Close();

                // The status becomes Finished even after an exception, and that exception still
                // reaches the caller.
                this.status = AsyncOperationStatus.Finished;
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {

        }
        #endregion

        #region Private

        /// <summary>
        /// Used when the filter names no schedules. It adds the name of every schedule the provider
        /// enumerates.
        /// </summary>
        static void GetAllSchedules(List<string> schedules)
        {
            ScheduleProvider schedProvider = new ScheduleProvider();
            foreach (Schedule schedule in schedProvider)
            {
                schedules.Add(schedule.Name);
            }
        }

        /// <summary>
        /// Processes the filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="includeKilledSessions">if set to <c>true</c> include killed sessions.</param>
        /// <param name="includeInactiveSessions">if set to <c>true</c> if a session is inactive, include it.</param>
        /// <param name="instanceCount">The instance count.</param>
        /// <param name="schedules">The schedules.</param>
        static void ProcessFilter(Filter filter, ref DateTime startDate, ref DateTime endDate, ref bool includeKilledSessions, ref bool includeInactiveSessions, ref int instanceCount, List<string> schedules)
        {
            // Item names are compared case-insensitively, and unknown names are ignored. SCHEDULE
            // can repeat and adds to the list. For the other keys, a later item replaces an
            // earlier one.
            foreach (FilterItem item in filter.Items)
            {
                if (item.Name.Equals("SCHEDULE", StringComparison.OrdinalIgnoreCase))
                {
                    schedules.Add(item.Value);
                }
                else if (item.Name.Equals("INSTANCES", StringComparison.OrdinalIgnoreCase))
                {
                    // When parsing fails, TryParse writes 0 into instanceCount and replaces the
                    // int.MaxValue default.
                    int.TryParse(item.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out instanceCount);
                }
                else if (item.Name.Equals("DATERANGE", StringComparison.OrdinalIgnoreCase))
                {
                    // DATERANGE expects two values separated by '|', read as UTC with the
                    // invariant culture. The range changes only when there are exactly two parts
                    // and both parse.
                    string[] values = item.Value.Split(new char[] { '|' });
                    if (values.Length == 2)
                    {
                        DateTime startTime;
                        DateTime endTime;
                        DateTimeStyles styles = DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal;
                        IFormatProvider provider = CultureInfo.InvariantCulture;

                        if (DateTime.TryParse(values[0], provider, styles, out startTime))
                        {
                            if (DateTime.TryParse(values[1], provider, styles, out endTime))
                            {
                                startDate = startTime;
                                endDate = endTime;
                            }
                        }
                    }
                }
                else if (item.Name.Equals("INCLUDEKILLED", StringComparison.OrdinalIgnoreCase))
                {
                    // bool.TryParse writes false for anything other than true or false in any
                    // casing, so a malformed value turns the option off.
                    bool.TryParse(item.Value, out includeKilledSessions);
                }
                else if (item.Name.Equals("INCLUDEINACTIVE", StringComparison.OrdinalIgnoreCase))
                {
                    bool.TryParse(item.Value, out includeInactiveSessions);
                }
            }
        }

        /// <summary>
        /// Parses the monitor file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="includeKilled">if set to <c>true</c> [include killed].</param>
        /// <param name="includeInactive">if set to <c>true</c> [include inactive].</param>
        /// <param name="wasKilled">if set to <c>true</c> [was killed].</param>
        /// <param name="wasInactive">if set to <c>true</c> [was inactive].</param>
        /// <returns></returns>
        public static bool ParseMonitorFile(FileInfo file, bool includeKilled, bool includeInactive, out bool wasKilled, out bool wasInactive)
        {
            // Returns true when the file exists and its first line starts with "T". The text after
            // the last colon on that line is parsed as the killed flag. For example, a flag of
            // true with includeKilled false gives wasKilled false and wasInactive false. A flag of
            // false with includeInactive true gives wasInactive true. If the tail is not a
            // boolean, both stay false but the method still returns true.
            wasKilled = false;
            wasInactive = false;
            if (file.Exists)
            {
                // Sharing Read, Write and Delete lets this read a monitor file that another
                // process still has open for writing or may delete.
                using (FileStream stream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete | FileShare.Write))
                using (StreamReader reader = new StreamReader(stream))
                {
                    string line = reader.ReadLine();

                    if (line != null && line.StartsWith("T"))
                    {
                        int index = line.LastIndexOf(':');
                        if (index != -1)
                        {
                            // wasInactive is computed from the raw parsed flag before wasKilled is
                            // masked by includeKilled, so this order matters.
                            if (bool.TryParse(line.Substring(index + 1).ToLowerInvariant(), out wasKilled))
                            {
                                wasInactive = !wasKilled && includeInactive;
                                wasKilled = wasKilled && includeKilled;
                            }
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the error messages.
        /// </summary>
        /// <param name="errorFile">The error file.</param>
        /// <returns></returns>
        static IEnumerable GetErrorMessages(FileInfo errorFile)
        {
            if (!errorFile.Exists)
            {
                yield break;
            }

            using (Stream stream = new FileStream(errorFile.FullName, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                settings.IgnoreProcessingInstructions = true;
                settings.IgnoreWhitespace = true;
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    // ReadToFollowing finds the first Error anywhere in the file.
                    // ReadToNextSibling then visits only Error elements at that same depth.
                    if (reader.ReadToFollowing("Error"))
                    {
                        do
                        {
                            string message = reader.GetAttribute("Message");
                            string utcTime = reader.GetAttribute("Time");
                            string type = reader.GetAttribute("Type");

                            DateTime time = DateTime.MinValue;

                            if (DateTime.TryParse(utcTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time))
                            {
                                yield return new Obnevio.Collections.Tuple<string, DateTime, string>(message, time, type);
                            }
                        }
                        while (reader.ReadToNextSibling("Error"));
                    }
                }
            }
        }

        #region Write Xml Methods
        /// <summary>
        /// Writes the XML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="file">The file.</param>
        static void WriteInstanceXml(XmlWriter writer, string schedule, FileInfo file, bool wasKilled, bool wasInactive)
        {
            // The instance id is the monitor file's name without its extension, and it is used to
            // find the same run's exception log.
            string instanceId = Path.GetFileNameWithoutExtension(file.Name);

            FileInfo logFile = OutputLogReferenceProvider.GetOutputLogFile(schedule, instanceId, OutputLogPart.ExceptionLog);

            Dictionary<string, int> errors = new Dictionary<string, int>();

            // An Instance element is written only when the run was killed or inactive, or has an
            // exception log. Otherwise this run adds nothing.
            if (wasKilled || wasInactive || logFile.Exists)
            {
                writer.WriteStartElement("Instance");

                // Start and end come from the monitor file's UTC creation and last-write times,
                // formatted with the invariant culture.
                writer.WriteAttributeString("StartDate", file.CreationTimeUtc.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("EndDate", file.LastWriteTimeUtc.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Id", instanceId);

                XmlUtility.WriteAttributeString(writer, "Killed", wasKilled);
                XmlUtility.WriteAttributeString(writer, "Inactive", wasInactive);

                writer.WriteStartElement("Errors");

                if (logFile.Exists)
                {
                    try
                    {
                        foreach (Obnevio.Collections.Tuple<string, DateTime, string> errorMsg in GetErrorMessages(logFile))
                        {
                            // Counts identical messages, treating a null message as an empty
                            // string. For example, messages A, B, A give A with count 2 and B with
                            // count 1.
                            int count = 0;
                            string msg = errorMsg.First != null ? errorMsg.First : string.Empty;
                            if (!errors.TryGetValue(msg, out count))
                            {
                                count = 1;
                                errors[msg] = count;
                            }
                            else
                            {
                                errors[msg] = ++count;
                            }
                        }
                    }
                    catch (XmlException)
                    {
                    }

                    // Each distinct message becomes one Error element with its count, in
                    // dictionary enumeration order.
                    foreach (KeyValuePair<string, int> error in errors)
                    {
                        writer.WriteStartElement("Error");
                        XmlUtility.WriteAttributeString(writer, "Count", error.Value);
                        writer.WriteString(error.Key);
                        writer.WriteEndElement();
                    }
                }

                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
        #endregion

        /// <summary>
        /// Determines whether the specified date time is within filter time.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <returns>
        /// 	<c>true</c> if the specified date time is within filter time; otherwise, <c>false</c>.
        /// </returns>
        static bool IsWithinFilterTime(DateTime dateTime, DateTime startTime, DateTime endTime)
        {
            // Both ends of the range are inclusive.
            return dateTime >= startTime && dateTime <= endTime;
        }

        /// <summary>
        /// Filters the specified filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="maxSizeReached">Set to <c>true</c> when the result reached its maximum size.</param>
        void Filter(Filter filter, out bool maxSizeReached)
        {
            // With no filter items these defaults apply: all times, every schedule, and both
            // killed and inactive sessions included.
            maxSizeReached = false;

            DateTime startDate = DateTime.MinValue;
            DateTime endDate = DateTime.MaxValue;
            int instanceCount = int.MaxValue;
            bool includeKilledSessions = true;
            bool includeInactiveSessions = true;

            List<string> schedules = new List<string>();

            ProcessFilter(filter, ref startDate, ref endDate, ref includeKilledSessions, ref includeInactiveSessions, ref instanceCount, schedules);

            if (schedules.Count == 0)
            {
                GetAllSchedules(schedules);
            }

            int scheduleProgress = 0;

            this.status = AsyncOperationStatus.RunningProgressAvailable;
            foreach (string scheduleName in schedules)
            {

                scheduleProgress++;

                // Progress first reports the schedule position. It is overwritten below with file
                // progress for that schedule.
                this.progress = scheduleProgress;
                this.totalProgress = schedules.Count;

                this.writer.WriteStartElement("ScheduleErrors");
                this.writer.WriteAttributeString("Schedule", scheduleName);

                try
                {
                    // Each schedule has its own try/finally, so its ScheduleErrors element is
                    // always closed, even on an early return or an exception.
                    List<FileInfo> instanceFiles = new List<FileInfo>(OutputLogReferenceProvider.CreateProvider(scheduleName, OutputLogPart.MonitorLog).Files);

                    this.progress = 0;
                    this.totalProgress = instanceFiles.Count;

                    // After sorting oldest first, the loop runs from the end, so the newest runs
                    // are written first. When the size limit stops the loop, the most recent
                    // instances are the ones kept.
                    instanceFiles.Sort(new FileSorter());

                    //start from last

                    for (int index = instanceFiles.Count - 1; index >= 0 && this.isCancelled == false && maxSizeReached == false; index--)
                    {
                        this.progress++;
                        FileInfo file = instanceFiles[index];
                        if (file.Exists)
                        {
                            // A file is included if either its creation time or its last-write
                            // time falls in the range, so a run overlapping either edge counts.
                            if (IsWithinFilterTime(file.CreationTimeUtc, startDate, endDate) || IsWithinFilterTime(file.LastWriteTimeUtc, startDate, endDate))
                            {
                                bool wasKilled = false;
                                bool wasInactive = false;

                                // When both options are off, the monitor file is not read. Both
                                // flags stay false, so the instance is written only if it has an
                                // exception log.
                                if (includeKilledSessions || includeInactiveSessions)
                                {
                                    ParseMonitorFile(file, includeKilledSessions, includeInactiveSessions, out wasKilled, out wasInactive);
                                }

                                WriteInstanceXml(this.writer, scheduleName, file, wasKilled, wasInactive);

                                // The size check follows each written instance, so the output can
                                // go past MaximumSize by up to one instance.
                                if (this.innerStream.Length > MaximumSize)
                                {
                                    maxSizeReached = true;
                                    break;
                                }
                            }
                        }
                    }

                    // Cancellation or the size limit ends all of Filter, and the remaining
                    // schedules are skipped. The finally block still closes this schedule's
                    // element.
                    if (this.isCancelled || maxSizeReached)
                    {
                        return;
                    }
                }
                finally
                {
                    this.writer.WriteEndElement();
                }
            }
        }
        #endregion
    }
}
