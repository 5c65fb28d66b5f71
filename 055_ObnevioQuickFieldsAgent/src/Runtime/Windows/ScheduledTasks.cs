// Stand-in for the Windows Task Scheduler (Task Scheduler 1.0 work items and triggers), which the agent's
// schedules are kept in on Windows. Here each task is a file Tasks\[name].job (data-contract XML) under
// AppInfo.BaseDirectory, its next run time is worked out from its triggers, and the agent's timer runs the
// tasks that are due (ScheduledTasks.RunDueTasks), as the Task Scheduler service does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Obnevio.QuickFields.Agent.ComponentModel;

namespace Obnevio.QuickFields.Agent.Runtime.Windows
{
    /// <summary>
    /// The scheduled tasks of this machine.
    /// </summary>
    public class ScheduledTasks : IDisposable
    {
        static readonly object fileLock = new object();

        /// <summary>
        /// Runs a task whose program is not on this machine; the agent hands it the task (see AgentApplication).
        /// </summary>
        public static Action<Task> MissingProgramHandler { get; set; }

        internal static string TasksDirectory
        {
            get { return Path.Combine(AppInfo.BaseDirectory, "Tasks"); }
        }

        internal static string TaskFile(string name)
        {
            if (name.EndsWith(".job", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(0, name.Length - 4);
            }
            return Path.Combine(TasksDirectory, name + ".job");
        }

        /// <summary>
        /// The file names of the tasks ("[name].job").
        /// </summary>
        public string[] GetTaskNames()
        {
            if (!Directory.Exists(TasksDirectory))
            {
                return new string[0];
            }
            List<string> names = new List<string>();
            foreach (string file in Directory.GetFiles(TasksDirectory, "*.job"))
            {
                names.Add(Path.GetFileName(file));
            }
            names.Sort(StringComparer.OrdinalIgnoreCase);
            return names.ToArray();
        }

        public Task OpenTask(string name)
        {
            return this.OpenTask(name, true);
        }

        /// <summary>
        /// The task of that name (with or without ".job"); null when there is none.
        /// </summary>
        public Task OpenTask(string name, bool readWrite)
        {
            string file = TaskFile(name);
            lock (fileLock)
            {
                if (!File.Exists(file))
                {
                    return null;
                }
                using (XmlReader reader = XmlReader.Create(file))
                {
                    return ItemXml.Read<Task>(reader, null);
                }
            }
        }

        /// <summary>
        /// A new task of that name; it is stored by Task.Save.
        /// </summary>
        public Task CreateTask(string name)
        {
            Task task = new Task();
            task.Name = Path.GetFileNameWithoutExtension(TaskFile(name));
            return task;
        }

        public bool DeleteTask(string name)
        {
            string file = TaskFile(name);
            lock (fileLock)
            {
                if (!File.Exists(file))
                {
                    return false;
                }
                File.Delete(file);
                return true;
            }
        }

        /// <summary>
        /// Runs every enabled task whose next run time has come (the Task Scheduler service's job).
        /// </summary>
        public int RunDueTasks(DateTime now)
        {
            int started = 0;
            foreach (string name in this.GetTaskNames())
            {
                Task task = this.OpenTask(name);
                if (task != null && !task.Disabled && task.NextRunTime != null && task.NextRunTime.Value <= now)
                {
                    task.Run();
                    started++;
                }
            }
            return started;
        }

        internal static void Store(Task task)
        {
            lock (fileLock)
            {
                ItemXml.Save(TaskFile(task.Name), task);
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A scheduled task: the program it starts, with its arguments, and the triggers that start it.
    /// </summary>
    [DataContract(Namespace = "urn:obnevio:tasks")]
    [KnownType(typeof(RunOnceWindowsTrigger)), KnownType(typeof(DailyWindowsTrigger)), KnownType(typeof(WeeklyWindowsTrigger))]
    [KnownType(typeof(MonthlyWindowsTrigger)), KnownType(typeof(MonthlyWindowsDOWTrigger))]
    public class Task : IDisposable
    {
        [DataMember] List<WindowsTrigger> triggers = new List<WindowsTrigger>();

        [DataMember] public string Name { get; set; }
        [DataMember] public string ApplicationName { get; set; }
        [DataMember] public string Parameters { get; set; }
        [DataMember] public string WorkingDirectory { get; set; }
        [DataMember] public string AccountName { get; set; }
        [DataMember] public bool Hidden { get; set; }
        [DataMember] public bool Disabled { get; set; }
        [DataMember] public DateTime? MostRecentRunTime { get; set; }
        [DataMember] DateTime created = DateTime.Now;

        public List<WindowsTrigger> Triggers
        {
            get { return this.triggers ?? (this.triggers = new List<WindowsTrigger>()); }
        }

        /// <summary>
        /// The next time one of the enabled triggers fires after the later of the last run and the task's creation;
        /// null when the task is disabled or no trigger fires again.
        /// </summary>
        public DateTime? NextRunTime
        {
            get
            {
                if (this.Disabled)
                {
                    return null;
                }
                DateTime after = this.MostRecentRunTime ?? this.created.AddSeconds(-1);
                DateTime? next = null;
                foreach (WindowsTrigger trigger in this.Triggers)
                {
                    DateTime? time = trigger.Disabled ? null : trigger.NextRunAfter(after);
                    if (time != null && (next == null || time < next))
                    {
                        next = time;
                    }
                }
                return next;
            }
        }

        public void SetAccountInformation(string accountName, string password)
        {
            this.AccountName = accountName;
        }

        public void Save()
        {
            ScheduledTasks.Store(this);
        }

        /// <summary>
        /// Starts the task's program now with its parameters.
        /// </summary>
        public void Run()
        {
            this.MostRecentRunTime = DateTime.Now;
            this.Save();
            if (!string.IsNullOrEmpty(this.ApplicationName) && File.Exists(this.ApplicationName))
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(this.ApplicationName, this.Parameters ?? string.Empty);
                startInfo.UseShellExecute = false;
                startInfo.WorkingDirectory = this.WorkingDirectory ?? string.Empty;
                Process.Start(startInfo);
            }
            else if (ScheduledTasks.MissingProgramHandler != null)
            {
                ScheduledTasks.MissingProgramHandler(this);
            }
        }

        public void Dispose()
        {
        }
    }
}
