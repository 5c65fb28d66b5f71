/*
 * Wraps a one-shot System.Timers.Timer that fires at times taken from a SegmentsTimer schedule.
 * Start records a start time and queues the first interval. Each tick stops the timer, raises
 * TimeElapsed, and then, while the instance is still enabled, computes the interval to the next
 * segment event and re-arms the timer. When the schedule yields no next event, the timer is
 * disabled and NextTime is cleared.
 */
using System;
using System.Timers;
using Obnevio.Project.TaskScheduler;

namespace Obnevio.QuickFields.Agent.Services
{
    internal class TimerInstance : IDisposable
    {
        #region Members

        Timer theTimer;
        DateTime startTime;
        SegmentsTimer segments;
        #endregion

        #region Constructors

        public TimerInstance(string applicationName, SegmentsTimer timerSegments)
        {
            this.ApplicationName = applicationName;
            this.segments = timerSegments;
            this.theTimer = new Timer();
            // AutoReset is false, so the timer fires once per arming. HandleTimerTicked re-arms it
            // with a freshly computed interval, because the gap between events can vary.
            this.theTimer.AutoReset = false;
            this.theTimer.Elapsed += new ElapsedEventHandler(HandleTimerTicked);
            // A new Guid for each instance, which TimerService uses to identify and remove it.
            this.InstanceId = Guid.NewGuid();
        }
        #endregion

        #region Properties

        public bool IsEnabled { get; protected set; }

        public DateTime? NextTime { get; protected set; }

        public Guid InstanceId { get; protected set; }

        public string ApplicationName { get; protected set; }
        #endregion

        #region Methods

        public void Start()
        {
            this.startTime = DateTime.Now;
            this.IsEnabled = true;
            QueueNextTime(startTime);
        }

        public void Stop()
        {
            // Clears IsEnabled so a tick in progress does not re-arm, then stops the timer.
            // Calling it again only stops the timer again.
            if (this.IsEnabled || this.theTimer != null)
            {
                this.IsEnabled = false;
                if (this.theTimer != null)
                {
                    this.theTimer.Stop();
                }
            }
        }

        /// <summary>
        /// After Dispose, theTimer is null. Stop and HandleTimerTicked both check for null before
        /// using it.
        /// </summary>
        public void Dispose()
        {
            if (this.theTimer != null)
            {
                this.theTimer.Dispose();
                this.theTimer = null;
            }
        }


        /// <summary>
        /// If the last run time is in the future or more than 30 days old, the next interval is
        /// computed from now instead. A null argument leaves nextInterval null, which stops the
        /// timer.
        /// </summary>
        private void QueueNextTime(DateTime? lastRunTimeUTC)
        {
            TimeSpan? nextInterval = null;
            try
            {
                if (lastRunTimeUTC.HasValue)
                {
                    TimeSpan difference = DateTime.UtcNow - lastRunTimeUTC.Value;

                    if (difference < TimeSpan.Zero || difference.TotalDays > 30)
                    {
                        // today's time is less than the last OnElapsed time or more than 30 days has elapsed
                        // Validation case: A user decides to enable this later than, or the time zones somehow
                        // changed
                        nextInterval = this.CalculateNextInterval(null);
                    }
                    else
                    {
                        nextInterval = this.CalculateNextInterval(lastRunTimeUTC);
                    }
                }
            }
            catch (InvalidOperationException)
            {
                nextInterval = this.CalculateNextInterval(null);
            }

            // stop the timer
            if (nextInterval == null)
            {
                // No next event: the timer is disabled, NextTime is cleared, and Stop also sets
                // IsEnabled to false.
                this.theTimer.Enabled = false;
                this.NextTime = null;
                this.Stop();
            }
            else
            {
                this.SetTimer(nextInterval);
            }
        }

        private void SetTimer(TimeSpan? nextInterval)
        {
            if (nextInterval != null)
            {
                // Interval is in milliseconds. NextTime records the expected firing time in local
                // time.
                this.theTimer.Interval = nextInterval.Value.TotalMilliseconds;
                this.theTimer.Enabled = true;
                this.theTimer.Start();
                this.NextTime = DateTime.Now.Add(nextInterval.Value);
            }
        }


        /// <summary>
        /// Converts the last run time to local time, or uses now when none is given, and asks the
        /// schedule for the next event after it. The result is that event's distance from now. For
        /// example, at 10:00 with a next event at 10:15 the interval is 15 minutes.
        /// </summary>
        private TimeSpan? CalculateNextInterval(DateTime? lastRunTimeUTC)
        {
            DateTime now = DateTime.Now;

            // if we don't have a last run time there isn't such a thing as a last run time in UTC.

            DateTime lastRunTime = lastRunTimeUTC.HasValue ? lastRunTimeUTC.Value.ToLocalTime() : now;

            // find the next time
            DateTime? nextTime = this.GetNextRunTime(lastRunTime);

            // no valid run time
            if (nextTime.HasValue)
            {
                TimeSpan interval = nextTime.Value - now;

                // if we have an invalid interval, run it now

                if (interval <= TimeSpan.Zero)
                {
                    // A next event at or before now gives 1 ms, so the timer fires almost at once;
                    // System.Timers.Timer also rejects an interval that is not positive.
                    return TimeSpan.FromMilliseconds(1);
                }

                return interval;
            }

            return null;
        }

        private DateTime? GetNextRunTime(DateTime time)
        {
            return this.segments.GetNextEventTime(time, /* upward search */ true);
        }

        /// <summary>
        /// Exceptions from TimeElapsed subscribers are swallowed, so re-arming still happens. If
        /// re-arming itself fails, the instance is disabled and NextTime is cleared.
        /// </summary>
        private void HandleTimerTicked(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (this.theTimer != null)
                {
                    // stop the timer
                    this.theTimer.Stop();
                }

                // notify that the time has expired
                if (this.TimeElapsed != null)
                {
                    this.TimeElapsed.Invoke(this, e);
                }
            }
            catch
            {
            }

            try
            {
                // start the timer again for the next interval
                if (this.IsEnabled && this.theTimer != null)
                {
                    // NextTime, the time that just fired, is passed as the last run time, so the
                    // search for the next event starts from it.
                    this.SetTimer(this.CalculateNextInterval(this.NextTime));
                }
            }
            catch
            {
                this.IsEnabled = false;
                this.NextTime = null;
            }
        }
        #endregion

        public event ElapsedEventHandler TimeElapsed;
    }
}
