using System;
using System.Collections.Generic;
using Obnevio.Project.TaskScheduler;

namespace Obnevio.QuickFields.Agent.Services
{
    /// <summary>
    /// A timer made of segments (Obnevio.Project.TaskScheduler.TimerSegment): on each segment's days,
    /// from its StartAt to its EndAt, an event every Interval.
    /// </summary>
    [Serializable]
    public class SegmentsTimer
    {
        List<TimerSegment> segments = new List<TimerSegment>();

        public List<TimerSegment> Segments
        {
            get { return this.segments; }
        }

        /// <summary>
        /// The first event time after <paramref name="time"/> (upward) or at/before it (downward) within the
        /// next or previous seven days; null when no segment gives one.
        /// </summary>
        public DateTime? GetNextEventTime(DateTime time, bool upward)
        {
            DateTime? best = null;
            for (int day = -7; day <= 7; day++)
            {
                DateTime date = time.Date.AddDays(day);
                TimerDays dayFlag = (TimerDays)(1 << (int)date.DayOfWeek);
                foreach (TimerSegment segment in this.segments)
                {
                    if ((segment.DaysOfTheWeek & dayFlag) == 0)
                    {
                        continue;
                    }
                    TimeSpan step = segment.Interval > TimeSpan.Zero ? segment.Interval : TimeSpan.FromDays(1);
                    for (TimeSpan at = segment.StartAt; at <= segment.EndAt; at += step)
                    {
                        DateTime candidate = date + at;
                        if (upward ? (candidate > time && (best == null || candidate < best))
                                   : (candidate <= time && (best == null || candidate > best)))
                        {
                            best = candidate;
                        }
                    }
                }
            }
            return best;
        }
    }
}
