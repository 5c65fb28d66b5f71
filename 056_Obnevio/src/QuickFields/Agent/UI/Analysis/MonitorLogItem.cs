/*
 * Turns a run's monitor log and its error text into numbered list items. ParseItems passes both
 * texts through Add, the monitor lines first as Information and then the error lines as Error,
 * into one list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Obnevio.QuickFields.Agent.UI.Analysis
{
    /// <summary>
    /// One event of a run's monitor part, shown in the instance view: each line of the monitor part, then each
    /// line of the run's errors.
    /// </summary>
    public class MonitorLogItem
    {
        public int Number { get; set; }
        public MonitorLogItemType Type { get; set; }
        public DateTime Time { get; set; }
        public string Message { get; set; }

        public static List<MonitorLogItem> ParseItems(string monitorLog, string errors)
        {
            List<MonitorLogItem> items = new List<MonitorLogItem>();
            Add(items, monitorLog, MonitorLogItemType.Information);
            Add(items, errors, MonitorLogItemType.Error);
            return items;
        }

        static void Add(List<MonitorLogItem> items, string text, MonitorLogItemType type)
        {
            // Null or empty text adds no items.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            using (StringReader reader = new StringReader(text))
            {
                for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    // Blank or whitespace-only lines are skipped and use up no number.
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    // A line may start with its time ("2024-05-01 10:00:00|message").
                    DateTime time = DateTime.MinValue;
                    string message = line;
                    int bar = line.IndexOf('|');
                    // With no bar, a leading bar, or text before the bar that does not parse as a
                    // time, the whole line stays the message and Time stays DateTime.MinValue.
                    if (bar > 0 && DateTime.TryParse(line.Substring(0, bar), out time))
                    {
                        message = line.Substring(bar + 1);
                    }
                    // Numbers run on across both texts: after two monitor lines, the first error
                    // line gets 3.
                    items.Add(new MonitorLogItem { Number = items.Count + 1, Type = type, Time = time, Message = message });
                }
            }
        }
    }
}
