using System;
using System.Collections.Generic;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using System.Threading;
using Obnevio.Configuration;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// Represents objects that dictate a sequence of event times from a starting date in chronological order.
    /// </summary>
    public interface ITimer
    {
        /// <summary>
        /// Populates the contents of a collection with desired event times. This method will append
        /// correct event times to the collection. <paramref name="endTime"/> should be populated with 
        /// the last eligible event time given the timer's rules. Incorrect timers could potentially introduce an infinite loop.
        /// <para>Event times in the date ranges may be missing from the collection if, for example, the event occurs on holidays
        /// only and the <paramref name="startTime"/> parameter falls on a non-holiday. Additionally, a code example is available
        /// in the documentation that details the correct timer for Business-type event times.</para>
        /// </summary>
        /// <param name="startTime">The first event time to start enumerating.</param>
        /// <param name="endTime">The last event to be enumerated.</param>
        /// <param name="eventTimes">The collection that holds the resulting event times.</param>
        void GetEventTimesInInterval(DateTime startTime, DateTime endTime, 
            List<DateTime> eventTimes);

        /// <summary>
        /// For a given date, this method determines when the next occurrence of the event will be.
        /// If the date given is a valid event occurrence, then the event will only be returned if the 
        /// <paramref name="inclusive"/> parameter is true.
        /// </summary>
        /// <remarks>If the method cannot find a next date due to a Date-type schedule only occurring
        /// in the past, null will be returned.</remarks>
        /// <param name="startTime">The earliest event time to return.</param>
        /// <param name="inclusive">Returns whether the start time should be validated.</param>
        /// <returns>An event time following the start time that satisfies the timer's
        /// description. If inclusive, returns the start time if the start time is valid.</returns>
        DateTime? GetNextEventTime(DateTime startTime, bool inclusive);
    }

    /// <summary>
    /// An object that exposes the execute logic for timer events.
    /// </summary>
    public interface ITimerCommand
    {
        /// <summary>
        /// Executes a timer action given a particular context.
        /// </summary>
        /// <param name="context">Provides information to the command regarding its environment and settings.</param>
        /// <param name="eventTime">The time the event was scheduled to run.</param>
        void Execute(TimerActionContext context, DateTime eventTime);
        /// <summary>
        /// Notifies the command of exceptions that occurred during the scheduled execute.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="error"></param>
        void HandleException(TimerActionContext context, Exception error);
    }

    /// <summary>
    /// Declares an interface for services that persist the results of timer actions.
    /// </summary>
    public interface ITimerPersistenceService
    {
        /// <summary>
        /// Records the results of a timer task.
        /// </summary>
        /// <param name="startTimeUTC">The event time of the command action.</param>
        /// <param name="results">An object that mirrors the structure of <see cref="LastResult"/> for agnostic serialization implementations.</param>
        /// <param name="userState">arbitrary user state data.</param>
        void RecordResults(DateTime startTimeUTC, TimerResultData results, Object userState);
        /// <summary>
        /// Returns the last timer results recorded to persistence.
        /// </summary>
        /// <param name="userState">arbitrary user state data.</param>
        /// <returns>A populated timer result data container for the last execution of the timer task.</returns>
        TimerResultData GetLastResults(Object userState);
    }
}
