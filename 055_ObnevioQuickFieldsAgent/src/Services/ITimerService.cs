using Obnevio.Project.TaskScheduler;
using System;

namespace Obnevio.QuickFields.Agent.Services
{
    /// <summary>
    /// A delegate that can be called by the timer service whenever a timer expires.
    /// </summary>
    /// <param name="timerId">The timer id that just expired.</param>
    /// <param name="signalTime">The time when the timer expired.</param>
    public delegate void TimerServiceDelegate(Guid timerId, DateTime signalTime);

    /// <summary>
    /// Raises TimerExpired with the id returned by CreateTimer; timers can be removed by id or by
    /// application name.
    /// </summary>
    internal interface ITimerService
    {
        event TimerServiceDelegate TimerExpired;

        bool IsRunning { get; }
        bool HasTimers { get; }

        Guid CreateTimer(string applicationName, SegmentsTimer timerInterval);
        void RemoveTimer(Guid timerId);
        void RemoveTimer(string applicationName);
        void ClearTimers();

        void Start();
        void Stop();
        void Restart();
    }
}
