using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Records
{
    #region CalendarCycleFactory
    /// <summary>
    /// Holds static methods for retrieving <see cref="RepositoryAccess.Records.CalendarCycle"/> objects.
    /// </summary>
    public class CalendarCycleFactory : ICalendarCycleFactory
    {
        /// <summary>
        /// Creates a repository CalendarCycle.
        /// </summary>
        /// <param name="info">The information specifying the cycle.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The cycle that was created.</returns>
        public ICalendarCycleInfo Create(ICalendarCycleInfo info, ISession session)
        {
            // The interface argument is cast to the concrete info type; any other implementation
            // throws InvalidCastException.
            return RepositoryAccess.Records.CalendarCycle.Create((RepositoryAccess.Records.CalendarCycleInfo)info, session);
        }

        /// <summary>
        /// Gets a repository cycle from the server.
        /// </summary>
        /// <param name="cycleId">The ID of the cycle.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The CalendarCycleInfo object that was retrieved.</returns>
        public ICalendarCycleInfo GetInfo(int cycleId, ISession session)
        {
            return RepositoryAccess.Records.CalendarCycle.GetInfo(cycleId, session);
        }

        /// <summary>
        /// Gets a repository cycle from the server.
        /// </summary>
        /// <param name="code">Code corresponding to a cycle.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The CalendarCycleInfo object that was retrieved.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        public ICalendarCycleInfo GetInfo(string code, ISession session)
        {
            return RepositoryAccess.Records.CalendarCycle.GetInfo(code, session);
        }

        /// <summary>
        /// Gets the Calendar cycles from the repository.
        /// </summary>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>A <see cref="RepositoryAccess.Records.CalendarCycleInfoReader"/> object to enumerate the cycles.</returns>
        public ICalendarCycleInfoReader EnumAll(ISession session)
        {
            return RepositoryAccess.Records.CalendarCycle.EnumAll(session);
        }

        /// <summary>
        /// Updates a repository CalendarCycle.
        /// </summary>
        /// <param name="cycleId">The ID of the cycle to update.</param>
        /// <param name="info">The information for the cycle to update.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Update(int cycleId, CalendarCycleInfo info, ISession session)
        {
            RepositoryAccess.Records.CalendarCycle.Update(cycleId, info, session);
        }

        /// <summary>
        /// Updates a repository CalendarCycle.
        /// </summary>
        /// <param name="code">Code corresponding to a cycle.</param>
        /// <param name="info">The information for the cycle to update.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Update(string code, CalendarCycleInfo info, ISession session)
        {
            RepositoryAccess.Records.CalendarCycle.Update(code, info, session);
        }

        /// <summary>
        /// Deletes a repository cycle.
        /// </summary>
        /// <param name="cycleId">The ID of the cycle.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Delete(int cycleId, ISession session)
        {
            RepositoryAccess.Records.CalendarCycle.Delete(cycleId, session);
        }

        /// <summary>
        /// Deletes a repository cycle.
        /// </summary>
        /// <param name="code">Code corresponding to a cycle.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Delete(string code, ISession session)
        {
            RepositoryAccess.Records.CalendarCycle.Delete(code, session);
        }

        /// <summary>
        /// Gets all of the user-defined properties associated with the calendar cycle.
        /// </summary>
        /// <param name="cycleId">An identifier corresponding to the calendar cycle.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A dictionary containing all user-defined property entries.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Parameter <paramref name="cycleId"/> is less than 0.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public Dictionary<string, string> GetProperties(int cycleId, ISession session)
        {
            return RepositoryAccess.Records.CalendarCycle.GetProperties(cycleId, session);
        }

        /// <summary>
        /// Gets the specified user-defined properties associated with the Calendar cycle.
        /// </summary>
        /// <param name="cycleId">An identifier corresponding to the calendar cycle.</param>
        /// <param name="propertyNames">The names of properties being retrieved.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A dictionary containing property entries for the specified user-defined properties.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Required parameter <paramref name="cycleId"/> is invalid or <paramref name="propertyNames"/> is invalid.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public Dictionary<string, string> GetProperties(int cycleId, IList<string> propertyNames, ISession session)
        {
            return RepositoryAccess.Records.CalendarCycle.GetProperties(cycleId, propertyNames, session);
        }

        /// <summary>
        /// Sets and/or removes user-defined properties to a specified calendar cycle.
        /// </summary>
        /// <param name="cycleId">An identifier corresponding to the calendar cycle.</param>
        /// <param name="toSet">Collection of strings representing the key value pairs that need to be set.</param>
        /// <param name="toRemove">Collection of strings representing the keys that need to be removed.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void SetProperties(int cycleId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
        {
            RepositoryAccess.Records.CalendarCycle.SetProperties(cycleId, toSet, toRemove, session);
        }

        /// <summary>
        /// Gets the proprietary properties associated with the CalendarCycle.
        /// </summary>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A list containing the extended properties of the CalendarCycle.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">Session credentials have expired.</exception>
        public List<PropResponse> GetExtendedProperties(ISession session)
        {
            return RepositoryAccess.Records.CalendarCycle.GetExtendedProperties(session);
        }

        /// <summary>
        /// Gets the requested properties that are proprietary to the CalendarCycle.
        /// </summary>
        /// <param name="propertyNames">The list of properties we are requesting from the server.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A list containing the requested extended properties</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="propertyNames"/> is null or empty.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">Session credentials have expired.</exception>
        public List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            return RepositoryAccess.Records.CalendarCycle.GetExtendedProperties(propertyNames, session);
        }
    }
    #endregion CalendarCycleFactory

    #region CutoffCriterionFactory
    /// <summary>
    /// Holds static methods for retrieving <see cref="RepositoryAccess.Records.CutoffCriterion"/> objects.
    /// </summary>
    public class CutoffCriterionFactory : ICutoffCriterionFactory
    {
        /// <summary>
        /// Creates a repository CutoffCriterion.
        /// </summary>
        /// <param name="info">The information specifying the CutoffCriterion.</param>
        /// <param name="autoRename">Whether to allow renaming of the new CutoffCriterion.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The CutoffCriterion that was created.</returns>
        public ICutoffCriterionInfo Create(ICutoffCriterionInfo info, bool autoRename, ISession session)
        {
            // The interface argument is cast to the concrete info type; any other implementation
            // throws InvalidCastException.
            return RepositoryAccess.Records.CutoffCriterion.Create((CutoffCriterionInfo)info, autoRename, session);
        }

        /// <summary>
        /// Gets a repository CutoffCriterion from the server.
        /// </summary>
        /// <param name="cutoffId">The ID of the CutoffCriterion.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The CutoffCriterionInfo object that was retrieved.</returns>
        public ICutoffCriterionInfo GetInfo(int cutoffId, ISession session)
        {
            return CutoffCriterion.GetInfo(cutoffId, session);
        }

        /// <summary>
        /// Gets a repository CutoffCriterion from the server.
        /// </summary>
        /// <param name="cutoffName">The name of the CutoffCriterion.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The CutoffCriterionInfo object that was retrieved.</returns>
        public ICutoffCriterionInfo GetInfo(string cutoffName, ISession session)
        {
            return RepositoryAccess.Records.CutoffCriterion.GetInfo(cutoffName, session);
        }

        /// <summary>
        /// Gets the CutoffCriteria from the repository.
        /// </summary>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>A <see cref="RepositoryAccess.Records.CutoffCriterionInfoReader"/> object to enumerate the CutoffCriteria.</returns>
        public ICutoffCriterionInfoReader EnumAll(ISession session)
        {
            return RepositoryAccess.Records.CutoffCriterion.EnumAll(session);
        }

        /// <summary>
        /// Updates a repository CutoffCriterion.
        /// </summary>
        /// <param name="cutoffId">The ID of the CutoffCriterion to update.</param>
        /// <param name="info">The information for the CutoffCriterion to update.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Update(int cutoffId, CutoffCriterionInfo info, ISession session)
        {
            RepositoryAccess.Records.CutoffCriterion.Update(cutoffId, info, session);
        }

        /// <summary>
        /// Updates a repository CutoffCriterion.
        /// </summary>
        /// <param name="cutoffName">The name of the CutoffCriterion to update.</param>
        /// <param name="info">The information for the CutoffCriterion to update.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Update(string cutoffName, CutoffCriterionInfo info, ISession session)
        {
            RepositoryAccess.Records.CutoffCriterion.Update(cutoffName, info, session);
        }

        /// <summary>
        /// Deletes a repository CutoffCriterion.
        /// </summary>
        /// <param name="cutoffId">The ID of the CutoffCriterion.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Delete(int cutoffId, ISession session)
        {
            RepositoryAccess.Records.CutoffCriterion.Delete(cutoffId, session);
        }

        /// <summary>
        /// Deletes a repository CutoffCriterion from the server.
        /// </summary>
        /// <param name="cutoffName">The name of the CutoffCriterion.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Delete(string cutoffName, ISession session)
        {
            RepositoryAccess.Records.CutoffCriterion.Delete(cutoffName, session);
        }

        /// <summary>
        /// Gets all of the user-defined properties associated with the cutoff criterion.
        /// </summary>
        /// <param name="cutoffId">An identifier corresponding to the cutoff criterion.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A dictionary containing all user-defined property entries.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Parameter <paramref name="cutoffId"/> is less than 0.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public Dictionary<string, string> GetProperties(int cutoffId, ISession session)
        {
            return RepositoryAccess.Records.CutoffCriterion.GetProperties(cutoffId, session);
        }

        /// <summary>
        /// Gets the specified user-defined properties associated with the cutoff criterion.
        /// </summary>
        /// <param name="cutoffId">An identifier corresponding to the cutoff criterion.</param>
        /// <param name="propertyNames">The names of properties being retrieved.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A dictionary containing property entries for the specified user-defined properties.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Required parameter <paramref name="cutoffId"/> is invalid or <paramref name="propertyNames"/> is invalid.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public Dictionary<string, string> GetProperties(int cutoffId, IList<string> propertyNames, ISession session)
        {
            return RepositoryAccess.Records.CutoffCriterion.GetProperties(cutoffId, propertyNames, session);
        }

        /// <summary>
        /// Sets and/or removes user-defined properties to a specified cutoff criterion.
        /// </summary>
        /// <param name="cutoffId">An identifier corresponding to the cutoff criterion.</param>
        /// <param name="toSet">Collection of strings representing the key value pairs that need to be set.</param>
        /// <param name="toRemove">Collection of strings representing the keys that need to be removed.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void SetProperties(int cutoffId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
        {
            RepositoryAccess.Records.CutoffCriterion.SetProperties(cutoffId, toSet, toRemove, session);
        }

        /// <summary>
        /// Gets the proprietary properties associated with the CutoffCriterion.
        /// </summary>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A list containing the extended properties of the CutoffCriterion.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">Session credentials have expired.</exception>
        public List<PropResponse> GetExtendedProperties(ISession session)
        {
            return RepositoryAccess.Records.CutoffCriterion.GetExtendedProperties(session);
        }

        /// <summary>
        /// Gets the requested properties that are proprietary to the CutoffCriterion.
        /// </summary>
        /// <param name="propertyNames">The list of properties we are requesting from the server.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A list containing the requested extended properties</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="propertyNames"/> is null or empty.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">Session credentials have expired.</exception>
        public List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            return RepositoryAccess.Records.CutoffCriterion.GetExtendedProperties(propertyNames, session);
        }
    }
    #endregion CutoffCriterionFactory

    #region DispositionScheduleFactory
    /// <summary>
    /// Holds static methods for retrieving <see cref="RepositoryAccess.Records.DispositionSchedule"/> objects.
    /// </summary>
    public class DispositionScheduleFactory : IDispositionScheduleFactory
    {
        /// <summary>
        /// Creates a repository DispositionSchedule.
        /// </summary>
        /// <param name="info">The information specifying the DispositionSchedule.</param>
        /// <param name="autoRename">Whether to allow renaming of the new DispositionSchedule.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The DispositionSchedule that was created.</returns>
        public IDispositionScheduleInfo Create(IDispositionScheduleInfo info, bool autoRename, ISession session)
        {
            // The interface argument is cast to the concrete info type; any other implementation
            // throws InvalidCastException.
            return RepositoryAccess.Records.DispositionSchedule.Create((DispositionScheduleInfo)info, autoRename, session);
        }

        /// <summary>
        /// Gets a repository DispositionSchedule from the server.
        /// </summary>
        /// <param name="dispSchedId">The ID of the DispositionSchedule.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The DispositionScheduleInfo object that was retrieved.</returns>
        public IDispositionScheduleInfo GetInfo(int dispSchedId, ISession session)
        {
            return DispositionSchedule.GetInfo(dispSchedId, session);
        }

        /// <summary>
        /// Gets a repository DispositionSchedule from the server.
        /// </summary>
        /// <param name="name">The name of the DispositionSchedule.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The DispositionScheduleInfo object that was retrieved.</returns>
        public IDispositionScheduleInfo GetInfo(string name, ISession session)
        {
            return DispositionSchedule.GetInfo(name, session);
        }

        /// <summary>
        /// Gets the DispositionSchedules from the repository.
        /// </summary>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>A <see cref="RepositoryAccess.Records.DispositionScheduleInfoReader"/> object to enumerate the DispositionSchedules.</returns>
        public IDispositionScheduleInfoReader EnumAll(ISession session)
        {
            return RepositoryAccess.Records.DispositionSchedule.EnumAll(session);
        }

        /// <summary>
        /// Updates a repository DispositionSchedule.
        /// </summary>
        /// <param name="dispSchedId">The ID of the DispositionSchedule to update.</param>
        /// <param name="info">The information for the DispositionSchedule to update.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Update(int dispSchedId, DispositionScheduleInfo info, ISession session)
        {
            RepositoryAccess.Records.DispositionSchedule.Update(dispSchedId, info, session);
        }

        /// <summary>
        /// Updates a repository DispositionSchedule.
        /// </summary>
        /// <param name="name">The name of the DispositionSchedule to update.</param>
        /// <param name="info">The information for the DispositionSchedule to update.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Update(string name, DispositionScheduleInfo info, ISession session)
        {
            RepositoryAccess.Records.DispositionSchedule.Update(name, info, session);
        }

        /// <summary>
        /// Deletes a repository DispositionSchedule.
        /// </summary>
        /// <param name="dispSchedId">The ID of the DispositionSchedule.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Delete(int dispSchedId, ISession session)
        {
            RepositoryAccess.Records.DispositionSchedule.Delete(dispSchedId, session);
        }

        /// <summary>
        /// Deletes a repository DispositionSchedule.
        /// </summary>
        /// <param name="name">The name of the DispositionSchedule.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Delete(string name, ISession session)
        {
            RepositoryAccess.Records.DispositionSchedule.Delete(name, session);
        }

        /// <summary>
        /// Gets all of the user-defined properties associated with the Disposition Schedule.
        /// </summary>
        /// <param name="dispSchedId">An identifier corresponding to the Disposition Schedule.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A dictionary containing all user-defined property entries.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Parameter <paramref name="dispSchedId"/> is less than 0.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public Dictionary<string, string> GetProperties(int dispSchedId, ISession session)
        {
            return RepositoryAccess.Records.DispositionSchedule.GetProperties(dispSchedId, session);
        }

        /// <summary>
        /// Gets the specified user-defined properties associated with the Disposition Schedule.
        /// </summary>
        /// <param name="dispSchedId">An identifier corresponding to the Disposition Schedule.</param>
        /// <param name="propertyNames">The names of properties being retrieved.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A dictionary containing property entries for the specified user-defined properties.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Required parameter <paramref name="dispSchedId"/> is invalid or <paramref name="propertyNames"/> is invalid.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public Dictionary<string, string> GetProperties(int dispSchedId, IList<string> propertyNames, ISession session)
        {
            return RepositoryAccess.Records.DispositionSchedule.GetProperties(dispSchedId, propertyNames, session);
        }

        /// <summary>
        /// Sets and/or removes user-defined properties to a specified Disposition Schedule.
        /// </summary>
        /// <param name="dispSchedId">An identifier corresponding to the Disposition Schedule.</param>
        /// <param name="toSet">Collection of strings representing the key value pairs that need to be set.</param>
        /// <param name="toRemove">Collection of strings representing the keys that need to be removed.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void SetProperties(int dispSchedId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
        {
            RepositoryAccess.Records.DispositionSchedule.SetProperties(dispSchedId, toSet, toRemove, session);
        }

        /// <summary>
        /// Gets the proprietary properties associated with the DispositionSchedule.
        /// </summary>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A list containing the extended properties of the DispositionSchedule.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">Session credentials have expired.</exception>
        public List<PropResponse> GetExtendedProperties(ISession session)
        {
            return RepositoryAccess.Records.DispositionSchedule.GetExtendedProperties(session);
        }

        /// <summary>
        /// Gets the requested properties that are proprietary to the DispositionSchedule.
        /// </summary>
        /// <param name="propertyNames">The list of properties we are requesting from the server.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A list containing the requested extended properties</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="propertyNames"/> is null or empty.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">Session credentials have expired.</exception>
        public List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            return RepositoryAccess.Records.DispositionSchedule.GetExtendedProperties(propertyNames, session);
        }
    }
    #endregion DispositionScheduleFactory

    #region EventFactory
    /// <summary>
    /// Holds static methods for retrieving <see cref="RepositoryAccess.Records.Event"/> objects.
    /// </summary>
    public class EventFactory : IEventFactory
    {
        /// <summary>
        /// Creates a repository Event.
        /// </summary>
        /// <param name="info">The information specifying the Event.</param>
        /// <param name="autoRename">Whether to allow renaming of the new Event.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The Event that was created.</returns>
        public IEventInfo Create(IEventInfo info, bool autoRename, ISession session)
        {
            // The interface argument is cast to the concrete info type; any other implementation
            // throws InvalidCastException.
            return RepositoryAccess.Records.Event.Create((EventInfo)info, autoRename, session);
        }

        /// <summary>
        /// Gets a repository Event from the server.
        /// </summary>
        /// <param name="eventId">The ID of the Event.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The EventInfo object that was retrieved.</returns>
        public IEventInfo GetInfo(int eventId, ISession session)
        {
            return RepositoryAccess.Records.Event.GetInfo(eventId, session);
        }

        /// <summary>
        /// Gets a repository Event from the server.
        /// </summary>
        /// <param name="eventName">The event name of the Event.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The EventInfo object that was retrieved.</returns>
        public IEventInfo GetInfo(string eventName, ISession session)
        {
            return RepositoryAccess.Records.Event.GetInfo(eventName, session);
        }

        /// <summary>
        /// Gets the Events from the repository.
        /// </summary>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>A <see cref="RepositoryAccess.Records.EventInfoReader"/> object to enumerate the Events.</returns>
        public IEventInfoReader EnumAll(ISession session)
        {
            return RepositoryAccess.Records.Event.EnumAll(session);
        }

        /// <summary>
        /// Updates a repository Event.
        /// </summary>
        /// <param name="eventId">The ID of the Event to update.</param>
        /// <param name="info">The information for the Event to update.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Update(int eventId, EventInfo info, ISession session)
        {
            RepositoryAccess.Records.Event.Update(eventId, info, session);
        }

        /// <summary>
        /// Updates a repository Event.
        /// </summary>
        /// <param name="eventName">The Event Name of the Event to update.</param>
        /// <param name="info">The information for the Event to update.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Update(string eventName, EventInfo info, ISession session)
        {
            RepositoryAccess.Records.Event.Update(eventName, info, session);
        }

        /// <summary>
        /// Deletes a repository Event.
        /// </summary>
        /// <param name="eventId">The ID of the Event.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Delete(int eventId, ISession session)
        {
            RepositoryAccess.Records.Event.Delete(eventId, session);
        }

        /// <summary>
        /// Deletes a repository Event.
        /// </summary>
        /// <param name="eventName">The name of the Event.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        public void Delete(string eventName, ISession session)
        {
            RepositoryAccess.Records.Event.Delete(eventName, session);
        }

        /// <summary>
        /// Gets all of the user-defined properties associated with the Event.
        /// </summary>
        /// <param name="eventId">An identifier corresponding to the Event.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A dictionary containing all user-defined property entries.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Parameter <paramref name="eventId"/> is less than 0.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public Dictionary<string, string> GetProperties(int eventId, ISession session)
        {
            return RepositoryAccess.Records.Event.GetProperties(eventId, session);
        }

        /// <summary>
        /// Gets the specified user-defined properties associated with the Event.
        /// </summary>
        /// <param name="eventId">An identifier corresponding to the Event.</param>
        /// <param name="propertyNames">The names of properties being retrieved.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A dictionary containing property entries for the specified user-defined properties.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Required parameter <paramref name="eventId"/> is invalid or <paramref name="propertyNames"/> is invalid.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public Dictionary<string, string> GetProperties(int eventId, IList<string> propertyNames, ISession session)
        {
            return RepositoryAccess.Records.Event.GetProperties(eventId, propertyNames, session);
        }

        /// <summary>
        /// Sets and/or removes user-defined properties to a specified Event.
        /// </summary>
        /// <param name="eventId">An identifier corresponding to the Event.</param>
        /// <param name="toSet">Collection of strings representing the key value pairs that need to be set.</param>
        /// <param name="toRemove">Collection of strings representing the keys that need to be removed.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void SetProperties(int eventId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
        {
            RepositoryAccess.Records.Event.SetProperties(eventId, toSet, toRemove, session);
        }

        /// <summary>
        /// Gets the proprietary properties associated with the Event.
        /// </summary>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A list containing the extended properties of the Event.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">Session credentials have expired.</exception>
        public List<PropResponse> GetExtendedProperties(ISession session)
        {
            return RepositoryAccess.Records.Event.GetExtendedProperties(session);
        }

        /// <summary>
        /// Gets the requested properties that are proprietary to the Event.
        /// </summary>
        /// <param name="propertyNames">The list of properties we are requesting from the server.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A list containing the requested extended properties</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="propertyNames"/> is null or empty.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">Session credentials have expired.</exception>
        public List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            return RepositoryAccess.Records.Event.GetExtendedProperties(propertyNames, session);
        }
    }
    #endregion EventFactory

    #region FreezeFactory
    /// <summary>
    /// Holds static methods for retrieving <see cref="RepositoryAccess.Records.Freeze"/> objects.
    /// </summary>
    public class FreezeFactory : IFreezeFactory
    {
        /// <summary>
        /// Creates a "like" freeze on the server based on an existing freeze assigned to an existing entry.
        /// </summary>
        /// <param name="entryId">The ID of the entry to access.</param>
        /// <param name="reason">Reason for the new freeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A <see cref="RepositoryAccess.Records.FreezeInfo"/> object representing the freeze that was created, or <see langword="null"/> if no freeze exists on the entry.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Parameter <paramref name="entryId"/> is not valid.</exception>
        /// <exception cref="RepositoryAccess.Roles.ApplicabilityException">The freeze can't apply to the entry.</exception>
        /// <exception cref="Roles.SecurityException">The connected user doesn't have the appropriate privileges to freeze the entry.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public IFreezeInfo Create(int entryId, string reason, ISession session)
        {
            return Freeze.Create(entryId, reason, session);
        }

        /// <summary>
        /// Gets an object that enumerates freezes assigned to an existing entry.
        /// </summary>
        /// <param name="entryId">ID of the entry.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A <see cref="RepositoryAccess.Records.FreezeInfoReader"/> object to enumerate the freezes assigned to the entry.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Parameter <paramref name="entryId"/> is invalid.</exception>
        /// <exception cref="RepositoryAccess.Roles.ApplicabilityException">The entry can't be frozen.</exception>
        /// <exception cref="Roles.SecurityException">The connected user doesn't have read privileges to query the freezes on the entry.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public IFreezeCollection GetFreezes(int entryId, ISession session)
        {
            return Freeze.GetFreezes(entryId, session);
        }

        /// <summary>
        /// Gets an object that enumerates direct freezes assigned to an existing entry.
        /// </summary>
        /// <param name="entryId">ID of the entry.</param>
        /// <param name="session">The <see cref="Session"/> object used to query the server.</param>
        /// <returns>A <see cref="RepositoryAccess.Records.FreezeInfoReader"/> object to enumerate the freezes directly assigned to the entry.</returns>
        public IFreezeCollection GetDirectFreezes(int entryId, ISession session)
        {
            return Freeze.GetDirectFreezes(entryId, session);
        }

        /// <summary>
        /// Gets an object that enumerates freezes that apply to a entry.
        /// </summary>
        /// <param name="entryId">ID of the entry.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <param name="coveredEntries">Contains all entries that have been referenced by the returned freezes.</param>
        /// <returns>A <see cref="RepositoryAccess.Records.FreezeInfoReader"/> object to enumerate the freezes assigned to the entry.</returns>
        public IFreezeCollection GetFreezes(int entryId, ISession session, out Dictionary<int, List<FrozenEntry>> coveredEntries)
        {
            return Freeze.GetFreezes(entryId, session, out coveredEntries);
        }

        /// <summary>
        /// Gets an object that enumerates freezes that apply to a entry or children of the entry.
        /// </summary>
        /// <param name="entryPath">Path corresponding to a entry.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <exception cref="ArgumentNullException">Required parameter <paramref name="session"/> is <c>null</c>
        /// or required parameter <paramref name="entryPath"/> is <c>null</c> or empty or whitespace.</exception>
        /// <exception cref="ArgumentException">Required parameter <paramref name="entryPath"/> is invalid.</exception>
        /// <exception cref="Roles.SecurityException">The user does not have necessary privileges.</exception>
        /// <exception cref="ResourceNotFoundException">The specified entry does not exist.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        /// <exception cref="ServerException">A server error has occurred.</exception>
        /// <returns>A <see cref="FreezeInfoReader"/> object to enumerate the freezes assigned to the entry.</returns>
        public IFreezeCollection GetFreezes(string entryPath, ISession session)
        {
            return Freeze.GetFreezes(entryPath, session);
        }

        /// <summary>
        /// Gets an object that enumerates freezes that apply to a entry and children entries underneath the entry.
        /// </summary>
        /// <param name="entryPath">Path corresponding to a entry.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <param name="coveredEntries">Contains all entries that have been referenced by the returned freezes.</param>
        /// <exception cref="ArgumentNullException">Required parameter <paramref name="session"/> is <c>null</c>
        /// or required parameter <paramref name="entryPath"/> is <c>null</c> or empty or whitespace.</exception>
        /// <exception cref="ArgumentException">Required parameter <paramref name="entryPath"/> is invalid.</exception>
        /// <exception cref="Roles.SecurityException">The user does not have necessary privileges.</exception>
        /// <exception cref="ResourceNotFoundException">The specified entry does not exist.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        /// <exception cref="ServerException">A server error has occurred.</exception>
        /// <returns>A <see cref="FreezeInfoReader"/> object to enumerate the freezes assigned to the entry.</returns>
        public IFreezeCollection GetFreezes(string entryPath, ISession session, out Dictionary<int, List<FrozenEntry>> coveredEntries)
        {
            return Freeze.GetFreezes(entryPath, session, out coveredEntries);
        }

        /// <summary>
        /// Gets an freeze from the server.
        /// </summary>
        /// <param name="freezeId">Id of the freeze.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>
        /// The <see cref="FreezeInfo"/> corresponding to the id.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Parameter <paramref name="freezeId"/> is invalid.</exception>
        /// <exception cref="RepositoryAccess.Roles.SecurityException">The connected user does not have permission to retrieve the freeze.</exception>
        /// <exception cref="RepositoryAccess.Roles.ResourceNotFoundException">The requested freeze was not found.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public IFreezeInfo GetInfo(int freezeId, ISession session)
        {
            return RepositoryAccess.Records.Freeze.GetInfo(freezeId, session);
        }

        /// <summary>
        /// Gets a freeze from the server by its reason.
        /// </summary>
        /// <param name="freezeReason">The reason of the freeze.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>The <see cref="FreezeInfo"/> corresponding to the reason.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Parameter <paramref name="freezeReason"/> is invalid.</exception>
        /// <exception cref="RepositoryAccess.Roles.SecurityException">The connected user does not have permission to retrieve the freeze.</exception>
        /// <exception cref="RepositoryAccess.Roles.ResourceNotFoundException">The requested freeze was not found.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public IFreezeInfo GetInfo(string freezeReason, ISession session)
        {
            return Freeze.GetInfo(freezeReason, session);
        }

        /// <summary>
        /// Create a Freeze on the server with given reason.
        /// </summary>
        /// <param name="info">The information for the Freeze.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>A <see cref="RepositoryAccess.Records.FreezeInfo"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException">Parameter <paramref name="info"/> is invalid.</exception>
        /// <exception cref="RepositoryAccess.Roles.SecurityException">The connected user does not have permission to freeze the entry.</exception>
        /// <exception cref="RepositoryAccess.Roles.ResourceNotFoundException">The entry or freeze being referenced was not found.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public IFreezeInfo Create(FreezeInfo info, ISession session)
        {
            return RepositoryAccess.Records.Freeze.Create(info, session);
        }

        /// <summary>
        /// Gets the freezes from the repository.
        /// </summary>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <returns>
        /// A <see cref="RepositoryAccess.Records.FreezeInfoReader"/> object to enumerate the freezes.
        /// </returns>
        public IFreezeInfoReader EnumAll(ISession session)
        {
            return RepositoryAccess.Records.Freeze.EnumAll(session);
        }

        /// <summary>
        /// Unfreeze an entry based on the paths of the entry and freeze.
        /// </summary>
        /// <param name="entryPath">Path corresponding to a entry.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void Unfreeze(string entryPath, ISession session)
        {
            Freeze.Unfreeze(entryPath, session);
        }

        /// <summary>
        /// Unfreeze an entry based on the ids of the freeze and entry.
        /// </summary>
        /// <param name="entryId">Id of the entry.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void Unfreeze(int entryId, ISession session)
        {
            Freeze.Unfreeze(entryId, session);
        }

        /// <summary>
        /// Unfreeze an entry based on the paths of the entry and reason of the freeze.
        /// </summary>
        /// <param name="entryId">Id of the entry.</param>
        /// <param name="reason">The reason to unfreeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void Unfreeze(int entryId, string reason, ISession session)
        {
            Freeze.Unfreeze(entryId, reason, session);
        }

        /// <summary>
        /// Unfreeze an entry based on the paths of the entry and reason of the freeze.
        /// </summary>
        /// <param name="entryId">Id of the entry.</param>
        /// <param name="freezeId">The ID of the Freeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void Unfreeze(int entryId, int freezeId, ISession session)
        {
            Freeze.Unfreeze(entryId, freezeId, session);
        }

        /// <summary>
        /// Unfreeze multiple entries based on the object freeze identifier.
        /// </summary>
        /// <param name="entryInfos">Entry info objects that contain the included entries.</param>
        /// <param name="reason">The reason to unfreeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void UnfreezeMultiEntries(IEntryInfo[] entryInfos, string reason, ISession session)
        {
            Freeze.UnfreezeMultiEntries(entryInfos, reason, session);
        }

        /// <summary>
        /// Unfreeze multiple entries based on the object freeze identifier.
        /// </summary>
        /// <param name="entryInfos">Entry info objects that contain the included entries.</param>
        /// <param name="freezeId">Id of the freeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void UnfreezeMultiEntries(IEntryInfo[] entryInfos, int freezeId, ISession session)
        {
            Freeze.UnfreezeMultiEntries(entryInfos, freezeId, session);
        }

        /// <summary>
        /// Unfreeze multiple entries based on the object freeze identifier.
        /// </summary>
        /// <param name="entryIds">Collection of ids of the entries.</param>
        /// <param name="reason">The reason to unfreeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void UnfreezeMultiEntries(int[] entryIds, string reason, ISession session)
        {
            Freeze.UnfreezeMultiEntries(entryIds, reason, session);
        }

        /// <summary>
        /// Unfreeze multiple entries based on the object freeze identifier.
        /// </summary>
        /// <param name="entryIds">Collection of ids of the entries.</param>
        /// <param name="freezeId">Id of the freeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void UnfreezeMultiEntries(int[] entryIds, int freezeId, ISession session)
        {
            Freeze.UnfreezeMultiEntries(entryIds, freezeId, session);
        }

        /// <summary>
        /// Updates the freeze using the specified freeze information.
        /// </summary>
        /// <param name="freezeId">The id of the freeze.</param>
        /// <param name="info">The information for the freeze to be updated.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void Update(int freezeId, IFreezeInfo info, ISession session)
        {
            // A soft cast is used so a wrong info type gives an ArgumentException naming the
            // parameter instead of an InvalidCastException.
            var freezeInfo = info as FreezeInfo;

            if (freezeInfo == null)
            {
                // A null info also lands here, since the soft cast gives null for both cases.
                throw new ArgumentException("info has to be concrete type FreezeInfo", nameof(info));
            }

            RepositoryAccess.Records.Freeze.Update(freezeId, freezeInfo, session);
        }

        /// <summary>
        /// Updates the freeze using the specified freeze information.
        /// </summary>
        /// <param name="reason">The reason of the freeze, if exists, to be updated.</param>
        /// <param name="info">The information for the freeze to be updated.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void Update(string reason, IFreezeInfo info, ISession session)
        {
            // A soft cast is used so a wrong info type gives an ArgumentException naming the
            // parameter instead of an InvalidCastException.
            var freezeInfo = info as FreezeInfo;

            if (freezeInfo == null)
            {
                // A null info also lands here, since the soft cast gives null for both cases.
                throw new ArgumentException("info has to be concrete type FreezeInfo", nameof(info));
            }

            RepositoryAccess.Records.Freeze.Update(reason, freezeInfo, session);
        }

        /// <summary>
        /// Freeze an entry based on given freeze id.
        /// </summary>
        /// <param name="entryId">Id of the entry.</param>
        /// <param name="freezeid">Id of the freeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void FreezeEntry(int entryId, int freezeid, ISession session)
        {
            Freeze.FreezeEntry(entryId, freezeid, session);
        }

        /// <summary>
        /// Freeze an entry based on the id of the entry and reason of the freeze.
        /// </summary>
        /// <param name="entryId">Id of the entry.</param>
        /// <param name="reason">The reason to freeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void FreezeEntry(int entryId, string reason, ISession session)
        {
            Freeze.FreezeEntry(entryId, reason, session);
        }

        /// <summary>
        /// Freeze multiple entries based on the object id and freeze id.
        /// </summary>
        /// <param name="entryIds">Ids of the entries.</param>
        /// <param name="freezeId">Id of the freeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void FreezeMultiEntries(int[] entryIds, int freezeId, ISession session)
        {
            Freeze.FreezeMultiEntries(entryIds, freezeId, session);
        }

        /// <summary>
        /// Freeze multiple entries based on the object id and freeze id.
        /// </summary>
        /// <param name="entryInfos">Entry info objects that contain the included entries.</param>
        /// <param name="freezeId">Id of the freeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void FreezeMultiEntries(IEntryInfo[] entryInfos, int freezeId, ISession session)
        {
            Freeze.FreezeMultiEntries(entryInfos, freezeId, session);
        }

        /// <summary>
        /// Freeze multiple entries based on the object id and freeze reason.
        /// </summary>
        /// <param name="entryInfos">Entry info objects that contain the included entries.</param>
        /// <param name="reason">The reason to freeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void FreezeMultiEntries(IEntryInfo[] entryInfos, string reason, ISession session)
        {
            Freeze.FreezeMultiEntries(entryInfos, reason, session);
        }

        /// <summary>
        /// Freeze multiple entries based on the object id and freeze reason.
        /// </summary>
        /// <param name="entryIds">Collection of ids of the entries.</param>
        /// <param name="reason">The reason to freeze.</param>
        /// <param name="session">The Session object used to query the server.</param>
        public void FreezeMultiEntries(int[] entryIds, string reason, ISession session)
        {
            Freeze.FreezeMultiEntries(entryIds, reason, session);
        }

        /// <summary>
        /// Deletes a repository freeze.
        /// </summary>
        /// <param name="freezeId">The ID of the freeze.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <exception cref="RepositoryAccess.Roles.ApplicabilityException">The freeze is not applicable.</exception>
        /// <exception cref="RepositoryAccess.Roles.SecurityException">The connected user does not have permission to delete the freeze.</exception>
        /// <exception cref="RepositoryAccess.Roles.ResourceNotFoundException">The requested resource was not found.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public void Delete(int freezeId, ISession session)
        {
            RepositoryAccess.Records.Freeze.Delete(freezeId, session);
        }

        /// <summary>
        /// Deletes a repository freeze.
        /// </summary>
        /// <param name="reason">The reason of the freeze.</param>
        /// <param name="session">The Session object to use to query the server.</param>
        /// <exception cref="RepositoryAccess.Roles.ApplicabilityException">The freeze is not applicable.</exception>
        /// <exception cref="RepositoryAccess.Roles.SecurityException">The connected user does not have permission to delete the freeze.</exception>
        /// <exception cref="RepositoryAccess.Roles.ResourceNotFoundException">The requested resource was not found.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="SessionExpiredException">User session has expired.</exception>
        public void Delete(string reason, ISession session)
        {
            RepositoryAccess.Records.Freeze.Delete(reason, session);
        }
    }
    #endregion FreezeFactory
}
