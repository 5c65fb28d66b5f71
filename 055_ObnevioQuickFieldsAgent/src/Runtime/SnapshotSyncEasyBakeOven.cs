/*
 * Builds CurrentScheduleSnapshot objects that combine a schedule's definition with the matching
 * Windows scheduled task's run times, the last-run record, result counts, output-log presence and
 * queue position. SyncListToFile refills a list with one snapshot for each scheduled task that
 * maps to a known schedule, sorts it, and can also write it to an XML file. SaveToFile and
 * LoadFromFile store such lists as child elements under a root element named by the caller.
 * SnapshotTransferReader uses "Snapshots" as that root name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using XR = System.Xml;
using System.IO;
using Obnevio.QuickFields.Agent.Services;
using Obnevio.QuickFields.Agent.ComponentModel;
using Obnevio.QuickFields.Agent.Runtime.Windows;

namespace Obnevio.QuickFields.Agent.Runtime
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class SnapshotSyncEasyBakeOven
    {
        /// <summary>
        /// If no task exists under the schedule's task name, the snapshot has no task run times. A
        /// null queue list leaves PlaceInQueue at -1.
        /// </summary>
        internal static CurrentScheduleSnapshot TakeCurrentSnapshot(this Schedule schedule)
        {
            using (ScheduledTasks tskSchd = new ScheduledTasks())
            {
                string taskName = ScheduleSynch9000.GetTaskName(schedule);
                Windows.Task task = tskSchd.OpenTask(taskName);

                if (task != null)
                {
                    return CreateSnapshot(schedule, task, null);
                }
            }
            return CreateSnapshot(schedule, null, null);
        }

        internal static void SyncList(this IList<CurrentScheduleSnapshot> snapshots)
        {
            SyncListToFile(snapshots, false, 0, null, null);
        }

        /// <summary>
        /// Returns true only when conversion is requested and the count exceeds convertLimit. With
        /// a limit of 50, 51 snapshots are written and true is returned, while 50 snapshots give
        /// false. A null list is replaced by a local one that the caller never sees, so in that
        /// case only the file output carries the result.
        /// </summary>
        internal static bool SyncListToFile(this IList<CurrentScheduleSnapshot> snapshots, bool convertToXmlFileIfMoreThenCount, int convertLimit, string filePath, string elementName)
        {
            if (snapshots == null)
            {
                snapshots = new List<CurrentScheduleSnapshot>();
            }
            else
            {
                snapshots.Clear();
            }
            var unfoundSchedules = new Dictionary<string, Schedule>();
            var scheduleMap = new Dictionary<string, Schedule>();
            // Queued instances are read once here and shared by every snapshot, so each schedule's
            // queue position comes from the same list.
            List<ScheduleInstance> scheduleInstances = new List<ScheduleInstance>(AgentApplication.Instance.GetScheduleInstances(false));
            foreach (Schedule schedule in new ScheduleProvider())
            {
                unfoundSchedules[schedule.Name] = schedule;
                scheduleMap[ScheduleSynch9000.GetTaskName(schedule)] = schedule;
            }

            using (ScheduledTasks tskSchd = new ScheduledTasks())
            {
                // go through all the scheduled tasks that are associated with a Scheduled Task
                // and create a snapshot
                foreach (string taskName in tskSchd.GetTaskNames())
                {
                    // find the schedule for a task
                    Schedule schedule = null;
                    // The task's extension is removed before lookup, so a task named A.job is
                    // matched against the key A.
                    string taskScheduleName = Path.GetFileNameWithoutExtension(taskName);
                    if (scheduleMap.TryGetValue(taskScheduleName, out schedule))
                    {
                        // remove the schedule from the unfound list
                        unfoundSchedules.Remove(schedule.Name);
                        scheduleMap.Remove(schedule.Name);
                    }

                    // Tasks with no matching schedule are skipped, and schedules with no task
                    // produce no snapshot.
                    if (schedule != null)
                    {
                        Windows.Task task = tskSchd.OpenTask(taskName, false);
                        CurrentScheduleSnapshot snapshot = CreateSnapshot(schedule, task, scheduleInstances);
                        if (snapshot != null)
                        {
                            snapshots.Add(snapshot);
                        }
                    }
                }
            }

            // if we are a list then sort the snapshots
            if (snapshots is List<CurrentScheduleSnapshot>)
            {
                try
                {
                    ((List<CurrentScheduleSnapshot>)snapshots).Sort(CurrentScheduleSnapshot.DefaultComparer.Instance);
                }
                catch (Exception)
                {
                    // we don't need to sort the list if it fails
                }
            }

            if (convertToXmlFileIfMoreThenCount && convertLimit < snapshots.Count)
            {
                SaveToFile(snapshots, filePath, elementName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// StreamWriter overwrites filePath. No XML declaration is written, only the root element
        /// with each snapshot serialized inside it.
        /// </summary>
        internal static void SaveToFile(this IList<CurrentScheduleSnapshot> snapshots, string filePath, string elementName)
        {
            using (StreamWriter streamWriter = new StreamWriter(filePath))
            {
                using (System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(streamWriter))
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    writer.WriteStartElement(elementName);
                    foreach (var snap in snapshots)
                    {
                        snap.WriteXml(writer, null);
                    }
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// If elementName is not found, the list is left unchanged. Otherwise the list is cleared
        /// before reading.
        /// </summary>
        internal static void LoadFromFile(this IList<CurrentScheduleSnapshot> snapshots, string filepath, string elementName)
        {
            using (StreamReader streamReader = new StreamReader(filepath))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                settings.IgnoreProcessingInstructions = true;
                settings.IgnoreWhitespace = true;

                using (XmlReader reader = XmlReader.Create(streamReader, settings))
                {
                    if (reader.ReadToFollowing(elementName))
                    {
                        snapshots.Clear();
                        // An empty root element gives an empty list.
                        if (reader.IsEmptyElement)    //<Snapshots/>
                        {
                            reader.Read(); //<Snapshots/>
                            return;
                        }
                        else
                        {
                            reader.Read();
                            do
                            {
                                // The do-while always creates at least one snapshot, and it
                                // continues while the reader is positioned on a ScheduleSnapshot
                                // element. This relies on Create advancing the reader past each
                                // element it reads.
                                snapshots.Add(CurrentScheduleSnapshot.Create((FileInfo)null, reader));
                            } while (reader.Name == "ScheduleSnapshot");
                            // Consumes the closing tag of the root element.
                            reader.ReadEndElement();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies trigger settings, task run times converted to UTC, last-run status, result counts
        /// and queue position into a new snapshot.
        /// </summary>
        private static CurrentScheduleSnapshot CreateSnapshot(Schedule schedule, Windows.Task task, List<ScheduleInstance> queuedInstances)
        {
            CurrentScheduleSnapshot snapshot = new CurrentScheduleSnapshot();
            snapshot.ScheduleId = schedule.Name;
            snapshot.SessionId = schedule.SessionReferenceName;

            if (schedule.Trigger != null)
            {
                snapshot.ScheduleEnabled = !schedule.Trigger.Disabled;
                snapshot.TriggerType = schedule.Trigger.TriggerType;

                if (schedule.Trigger is StartableTrigger)
                {
                    StartableTrigger trigger = (StartableTrigger)schedule.Trigger;
                    snapshot.StartTime = trigger.StartDateTime;
                }
            }

            if (task != null)
            {
                snapshot.LastRun = task.MostRecentRunTime;
                snapshot.NextRun = task.NextRunTime;
                // datetime coming from the API should always be local time
				if (snapshot.LastRun.HasValue)
                    snapshot.LastRun = snapshot.LastRun.Value.ToUniversalTime();

                if (snapshot.NextRun.HasValue)
                    snapshot.NextRun = snapshot.NextRun.Value.ToUniversalTime();
            }


            FileInfo lastRunFile;
            LastRunData lastRun = LastRunProvider.RetrieveLastRun(schedule.Name, out lastRunFile);
            SessionReference sessionReference = SessionReferenceProvider.GetReference(schedule.SessionReferenceName);

            snapshot.ScheduleStatus = ScheduleSynch9000.GetScheduleStatus(schedule, task, sessionReference, lastRun);

            snapshot.PlaceInQueue = -1;
            if (snapshot.ScheduleStatus == ScheduleStatus.WaitingInQueue
                && queuedInstances != null)
            {
                // The loop does not stop at the first match, so the last matching instance gives
                // the 1-based position. Matches at indices 0 and 3 give a position of 4.
                for (int i = 0; i < queuedInstances.Count; i++)
                {
                    if (queuedInstances[i].ScheduleName == schedule.Name)
                    {
                        snapshot.PlaceInQueue = i + 1;
                    }
                }
            }

            // Error and document counts are filled only when the last run has an instance id and a
            // results record exists for it. Otherwise they keep their defaults.
            if (lastRun != null && !string.IsNullOrEmpty(lastRun.InstanceId))
            {
                Results results = ResultsProvider.GetResult(schedule.Name, lastRun.InstanceId);
                if (results != null)
                {
                    ResultsWrapper wrapper = new ResultsWrapper(results);
                    snapshot.NumberOfProcessingErrors = wrapper.ProcessingErrors;
                    snapshot.NumberOfStorageErrors = wrapper.StorageErrors;
                    snapshot.NumberOfUnidentifiedDocuments = wrapper.UnidentifiedDocuments;
                    snapshot.NumberOfUnstoredDocuments = wrapper.UnstoredDocuments;
                }
            }

            // When a last-run record exists, LastInstance is set only if the complete output log
            // file for that instance exists.
            if (lastRun != null)
            {
                // make sure that output log exists for this instance
                if (OutputLogReferenceProvider.GetOutputLogFile(schedule.Name, lastRun.InstanceId, OutputLogPart.Complete).Exists)
                {
                    // we have to check to see if there is a file with an instance id
                    snapshot.LastInstance = lastRun.InstanceId;
                }

                snapshot.LastRunStatusCode = lastRun.StatusCode;
                snapshot.LastStatusRunData = lastRun.ExitCode;
                // This replaces any LastRun value taken from the scheduled task with the creation
                // time of the last-run file.
                snapshot.LastRun = new DateTime?(lastRunFile.CreationTimeUtc);   // take the date from the disk as it is using toolkit time and not local time

            }
            else
            {
                snapshot.LastInstance = null;
                snapshot.LastRunStatusCode = LastRunStatusCode.NotRun;
                snapshot.LastStatusRunData = 0;
            }

            return snapshot;
        }
    }
}
