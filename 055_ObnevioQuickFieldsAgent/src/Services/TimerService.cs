/*
 * Keeps a list of TimerInstance objects and a started flag, starting and stopping them together.
 * It forwards each timer's TimeElapsed as TimerExpired, with the timer's id and signal time. A
 * timer created while the service runs starts at once; one created while it is stopped starts on
 * the next Start. Removing or clearing stops each timer before dropping it from the list. The list
 * is not locked.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using Obnevio.Collections;
using Obnevio.Serialization;
using Obnevio.Project.TaskScheduler;

namespace Obnevio.QuickFields.Agent.Services
{
    internal class TimerService : ITimerService
    {
        #region Members

        bool isStarted;
        List<TimerInstance> timers = new List<TimerInstance>();

        #endregion

        #region Constructors
        #endregion

        #region ITimerService Members

        // Summary:
        //     Creates a new timer for an application and returns it’s reference.
        //
        // Parameters:
        //   applicationName:
        //     The name of the application that owns the timer.
        //   timer:
        //     The segments that define when the timer fires.
        public Guid CreateTimer(string applicationName, SegmentsTimer timer)
        {
            TimerInstance instance = new TimerInstance(applicationName, timer);
            instance.TimeElapsed += new ElapsedEventHandler(TimerInstance_TimeElapsed);
            if (this.IsRunning)
            {
                instance.Start();
            }
            this.timers.Add(instance);
            return instance.InstanceId;
        }

        /// <summary>
        /// Forwards an event only when there are subscribers and the sender is a TimerInstance.
        /// </summary>
        void TimerInstance_TimeElapsed(object sender, ElapsedEventArgs e)
        {
            if (this.TimerExpired != null)
            {
                // pass on the id of the timer that just expired.
                TimerInstance instance = sender as TimerInstance;
                if ( instance != null )
                {
                    this.TimerExpired(instance.InstanceId, e.SignalTime);
                }
            }
        }

        //
        // Summary:
        //     Removes a timer.
        //
        // Parameters:
        //   timerId:
        //     The timer id returned by CreateTimer.
        public void RemoveTimer(Guid timerId)
        {
            // Stops and removes the first timer with this id, then returns. Ids are new Guids, so
            // at most one matches.
            for (int i = 0; i < this.timers.Count; i++)
            {
                TimerInstance instance = this.timers[i];
                if (instance.InstanceId == timerId)
                {
                    instance.Stop();
                    this.timers.Remove(instance);
                    return;
                }
            }
        }

        public void RemoveTimer(string applicationName)
        {
            // Walks backwards so that removing an entry does not skip the next one. Every timer of
            // the application is removed, using ordinal string equality.
            for (int i = this.timers.Count - 1; i >= 0; i--)
            {
                TimerInstance instance = this.timers[i];
                if (instance.ApplicationName == applicationName)
                {
                    instance.Stop();
                    this.timers.Remove(instance);
                }
            }
        }

        public void ClearTimers()
        {
            // Each timer is stopped before the list is emptied.
            foreach (TimerInstance instance in this.timers)
            {
                instance.Stop();
            }
            this.timers.Clear();
        }


        public void Start()
        {
            this.isStarted = true;
            foreach (TimerInstance instance in this.timers)
            {
                instance.Start();
            }
        }

        public void Stop()
        {
            this.isStarted = false;
            foreach (TimerInstance instance in this.timers)
            {
                instance.Stop();
            }
        }

        /// <summary>
        /// Stop then Start re-queues every timer from the current time, because TimerInstance.Start
        /// measures from now.
        /// </summary>
        public void Restart()
        {
            (this as ITimerService).Stop();
            (this as ITimerService).Start();
        }

        /// <summary>
        /// Reflects the service's own flag, not the state of individual timers.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return this.isStarted;
            }
        }

        public bool HasTimers
        {
            get
            {
                return this.timers.Count > 0;
            }
        }

        public event TimerServiceDelegate TimerExpired;
        #endregion
    }
}
