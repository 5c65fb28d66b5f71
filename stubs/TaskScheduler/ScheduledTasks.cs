// Plain stand-in for the Windows Task Scheduler 1.0 (mstask) and the task list it keeps: each task is a file
// [name].job (XML) in ScheduledTasks.TasksDirectory, holding the program, its parameters, the account and the
// triggers (the core library's trigger classes). Written from the callers' use; the service is part of Windows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// The scheduled tasks of this machine.
    /// </summary>
    public class ScheduledTasks
    {
        private static string tasksDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Path.Combine("Obnevio", "Tasks"));

        /// <summary>
        /// The folder the task files are kept in.
        /// </summary>
        public static string TasksDirectory
        {
            get { return tasksDirectory; }
            set { tasksDirectory = value; }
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

        /// <summary>
        /// A new task of that name (without ".job"); it is stored by <see cref="Task.Save"/>.
        /// </summary>
        public Task CreateTask(string name)
        {
            return new Task(Path.GetFileNameWithoutExtension(TaskFile(name)));
        }

        /// <summary>
        /// The task of that name (with or without ".job"); null when there is none.
        /// </summary>
        public Task OpenTask(string name)
        {
            string file = TaskFile(name);
            if (!File.Exists(file))
            {
                return null;
            }
            Task task = new Task(Path.GetFileNameWithoutExtension(file));
            using (XmlReader reader = XmlReader.Create(file))
            {
                task.ReadXml(reader);
            }
            return task;
        }

        /// <summary>
        /// Deletes the task of that name; false when there is none.
        /// </summary>
        public bool DeleteTask(string name)
        {
            string file = TaskFile(name);
            if (!File.Exists(file))
            {
                return false;
            }
            File.Delete(file);
            return true;
        }
    }

    /// <summary>
    /// A scheduled task: the program it starts, with its parameters and account, and the triggers that start it.
    /// </summary>
    public class Task
    {
        private readonly List<WindowsTrigger> triggers = new List<WindowsTrigger>();

        internal Task(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string ApplicationName { get; set; }

        public string Parameters { get; set; }

        public string AccountName { get; private set; }

        public List<WindowsTrigger> Triggers
        {
            get { return triggers; }
        }

        /// <summary>
        /// The account the task runs under; the password is the service's to keep and is not stored here.
        /// </summary>
        public void SetAccountInformation(string accountName, string password)
        {
            AccountName = accountName;
        }

        /// <summary>
        /// Stores the task; until then the task list does not hold the changes.
        /// </summary>
        public void Save()
        {
            Directory.CreateDirectory(ScheduledTasks.TasksDirectory);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(ScheduledTasks.TaskFile(Name), settings))
            {
                writer.WriteStartElement("Task");
                writer.WriteAttributeString("ApplicationName", ApplicationName ?? string.Empty);
                writer.WriteAttributeString("Parameters", Parameters ?? string.Empty);
                writer.WriteAttributeString("AccountName", AccountName ?? string.Empty);
                foreach (WindowsTrigger trigger in triggers)
                {
                    WriteTrigger(writer, trigger);
                }
                writer.WriteEndElement();
            }
        }

        internal void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            ApplicationName = reader.GetAttribute("ApplicationName");
            Parameters = reader.GetAttribute("Parameters");
            AccountName = reader.GetAttribute("AccountName");
            if (reader.IsEmptyElement)
            {
                return;
            }
            reader.ReadStartElement("Task");
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                WindowsTrigger trigger = ReadTrigger(reader);
                if (trigger != null)
                {
                    triggers.Add(trigger);
                }
                reader.Skip();
            }
        }

        private static void WriteTrigger(XmlWriter writer, WindowsTrigger trigger)
        {
            writer.WriteStartElement("Trigger");
            writer.WriteAttributeString("Type", trigger.GetType().Name);
            StartableWindowsTrigger startable = trigger as StartableWindowsTrigger;
            if (startable != null)
            {
                writer.WriteAttributeString("StartHour", XmlConvert.ToString(startable.StartHour));
                writer.WriteAttributeString("StartMinute", XmlConvert.ToString(startable.StartMinute));
            }
            if (trigger is DailyWindowsTrigger)
            {
                writer.WriteAttributeString("DaysInterval", XmlConvert.ToString(((DailyWindowsTrigger)trigger).DaysInterval));
            }
            else if (trigger is WeeklyWindowsTrigger)
            {
                WeeklyWindowsTrigger weekly = (WeeklyWindowsTrigger)trigger;
                writer.WriteAttributeString("WeekDays", XmlConvert.ToString((short)weekly.WeekDays));
                writer.WriteAttributeString("WeeksInterval", XmlConvert.ToString(weekly.WeeksInterval));
            }
            else if (trigger is MonthlyWindowsDOWTrigger)
            {
                MonthlyWindowsDOWTrigger monthly = (MonthlyWindowsDOWTrigger)trigger;
                writer.WriteAttributeString("WeekDays", XmlConvert.ToString((short)monthly.WeekDays));
                writer.WriteAttributeString("WhichWeeks", XmlConvert.ToString(monthly.WhichWeeks));
                writer.WriteAttributeString("Months", XmlConvert.ToString((short)monthly.Months));
            }
            writer.WriteEndElement();
        }

        private static WindowsTrigger ReadTrigger(XmlReader reader)
        {
            StartableWindowsTrigger trigger;
            switch (reader.GetAttribute("Type"))
            {
                case "DailyWindowsTrigger":
                    DailyWindowsTrigger daily = new DailyWindowsTrigger();
                    daily.DaysInterval = Int16Attribute(reader, "DaysInterval");
                    trigger = daily;
                    break;
                case "WeeklyWindowsTrigger":
                    trigger = new WeeklyWindowsTrigger((DaysOfTheWeek)Int16Attribute(reader, "WeekDays"), Int16Attribute(reader, "WeeksInterval"));
                    break;
                case "MonthlyWindowsDOWTrigger":
                    trigger = new MonthlyWindowsDOWTrigger((DaysOfTheWeek)Int16Attribute(reader, "WeekDays"), (WhichWeek)Int16Attribute(reader, "WhichWeeks"), (MonthsOfTheYear)Int16Attribute(reader, "Months"));
                    break;
                case "RunOnceWindowsTrigger":
                    trigger = new RunOnceWindowsTrigger();
                    break;
                default:
                    return null;
            }
            trigger.StartHour = Int16Attribute(reader, "StartHour");
            trigger.StartMinute = Int16Attribute(reader, "StartMinute");
            return trigger;
        }

        private static short Int16Attribute(XmlReader reader, string name)
        {
            string value = reader.GetAttribute(name);
            return string.IsNullOrEmpty(value) ? (short)0 : XmlConvert.ToInt16(value);
        }
    }
}
