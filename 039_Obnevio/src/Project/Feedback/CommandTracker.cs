using System;
using System.Collections.Generic;

namespace Obnevio.Project.Feedback
{
    /// <summary>
    /// One recorded use of a command: which command, from where (menu, toolbar, key ...),
    /// any extra data, and when.
    /// </summary>
    [Serializable]
    public class CommandTrackerItem
    {
        public CommandTrackerItem(string command, string source, string data)
        {
            Command = command;
            Source = source;
            Data = data;
            TimeStamp = DateTime.UtcNow;
        }

        public string Command { get; private set; }

        public string Source { get; private set; }

        public string Data { get; private set; }

        public DateTime TimeStamp { get; private set; }
    }

    /// <summary>
    /// Records the commands the user runs, for the customer experience feedback. Nothing is
    /// recorded until a program installs a tracker as CurrentTracker and enables it.
    /// </summary>
    public class CommandTracker
    {
        /// <summary>
        /// Number of recorded items at which a submit is due before the poll time.
        /// </summary>
        public const int SubmitThreshold = 500;

        private static CommandTracker currentTracker;
        private readonly List<CommandTrackerItem> items = new List<CommandTrackerItem>();
        private readonly object sync = new object();

        public static CommandTracker CurrentTracker
        {
            get { return currentTracker; }
            set { currentTracker = value; }
        }

        public bool Enabled { get; set; }

        /// <summary>
        /// Set for the feedback style of the 9.0 products, which submit the recorded commands.
        /// </summary>
        public bool Is90Style { get; set; }

        /// <summary>
        /// Records a command with the current tracker, when one is enabled.
        /// </summary>
        public static void RecordCommand(string command, string source, string data)
        {
            CommandTracker tracker = currentTracker;
            if (tracker != null && tracker.Enabled)
            {
                lock (tracker.sync)
                {
                    tracker.items.Add(new CommandTrackerItem(command, source, data));
                }
            }
        }

        /// <summary>
        /// Whether the current tracker holds enough items to submit them now.
        /// </summary>
        public static bool IsReadyForSubmit()
        {
            CommandTracker tracker = currentTracker;
            if (tracker == null)
            {
                return false;
            }
            lock (tracker.sync)
            {
                return tracker.items.Count >= SubmitThreshold;
            }
        }

        /// <summary>
        /// Returns the recorded items and empties the tracker.
        /// </summary>
        public List<CommandTrackerItem> ClearTracker()
        {
            lock (sync)
            {
                List<CommandTrackerItem> recorded = new List<CommandTrackerItem>(items);
                items.Clear();
                return recorded;
            }
        }
    }
}
