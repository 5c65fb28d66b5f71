using Obnevio.HttpClient;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Obnevio.RepositoryAccess.Records
{
	/// <summary>
	/// Contains the record folder properties
	/// </summary>
	/// <remarks>
	/// While the object is <see cref="ObnevioObject.IsNew"/>, use <see cref="Folder.SetRecordFolderProperties"/> to set 
	/// the object's properties.
	/// To commit changes to the server call <see cref="ObnevioObject.Save"/> before calling
	/// <see cref="V8.Folder.SetRecordFolderProperties"/> or any of the xxdisp functions
	/// </remarks>
	[Serializable]
	public sealed class RecordFolderProperties : ObnevioObject, IRecordFolderProperties
	{
		/// <summary>
		/// Each bit marks one group of unsaved changes. Save tests these bits to decide which
		/// server requests to send, and IsModified is true while any bit is set.
		/// </summary>
		[Flags]
		private enum RfpProperties
		{
			ReviewCycleId = 0x1,
			CoffId = 0x2,
			DispSchedId = 0x4,
			Authority = 0x8,
			FilingDate = 0x10,
			IsClosed = 0x20,
			IsPermanent = 0x40,
			/// <summary>
			/// BasicProperties are the values written by the PROPPATCH in SavePropertiesToServer.
			/// The trigger date and event dates are not part of it and go out in their own
			/// requests.
			/// </summary>
			BasicProperties = ReviewCycleId | CoffId | DispSchedId | Authority
				| FilingDate | IsClosed | IsPermanent,
			Trigger = 0x80,
			Events = 0x100,
			ReviewIntervalUnit = 0x200,
			ReviewInterval = 0x400,
			/// <summary>
			/// Reviews includes ReviewCycleId, so changing the review interval or its unit also
			/// marks the review cycle id as modified.
			/// </summary>
			Reviews = ReviewCycleId | ReviewIntervalUnit | ReviewInterval
		}

		private IRecordFolderProperties Interface
		{
			get { return this; }
		}

		/// <summary>
		/// Gets the record folder information as a folder info object
		/// </summary>
		public FolderInfo RecordFolder
		{
			get
			{
				return (FolderInfo)Interface.RecordFolder;
			}
		}

		IFolderInfo IRecordFolderProperties.RecordFolder
		{
			get
			{
				return Folder.GetFolderInfo(EntryId, this.Session);
			}
		}

		/// <summary>
		/// Gets or sets the review cycle id
		/// </summary>
		public int ReviewCycleId
		{
			get
			{
				return reviewCycleId;
			}
			set
			{
				if (value != reviewCycleId)
				{
					if (value < 0)
						throw new ArgumentOutOfRangeException(nameof(value));
					reviewCycleId = value;
					NoteModification(RfpProperties.ReviewCycleId);
					// A review cycle and a review interval are kept mutually exclusive. Choosing a
					// positive cycle id clears the interval and its unit, while setting the id to
					// 0 leaves them alone.
					if (reviewCycleId > 0)
					{
						ReviewIntervalUnit = ReviewIntervalUnit.NotApplicable;
						ReviewInterval = 0;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the cutoff criterion id
		/// </summary>
		public int CutoffCriterionId
		{
			get
			{
				return coffId;
			}
			set
			{
				if (value != coffId)
				{
					if (value < 0)
						throw new ArgumentOutOfRangeException(nameof(value));
					coffId = value;
					NoteModification(RfpProperties.CoffId);
				}
			}
		}

		/// <summary>
		/// Gets or sets the disposition schedule id
		/// </summary>
		public int DispositionScheduleId
		{
			get
			{
				return dispSchedId;
			}
			set
			{
				if (value != dispSchedId)
				{
					if (value < 0)
						throw new ArgumentOutOfRangeException(nameof(value));
					dispSchedId = value;
					NoteModification(RfpProperties.DispSchedId);
				}
			}
		}

		/// <summary>
		/// Returns the active disposition schedule id (read-only)
		/// </summary>
		public int ActiveDispositionScheduleId { get; private set; }

		/// <summary>
		/// Gets or sets the disposition authority
		/// </summary>
		public string DispositionAuthority
		{
			get
			{
				return authority;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				if (value != authority)
				{
					authority = value;
					NoteModification(RfpProperties.Authority);
				}
			}
		}

		/// <summary>
		/// Gets or sets the filing date
		/// </summary>
		public DateTime FilingDate
		{
			get
			{
				return filingDate;
			}
			set
			{
				if (value != filingDate)
				{
					filingDate = value;
					NoteModification(RfpProperties.FilingDate);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the folder is closed
		/// </summary>
		public bool IsClosed
		{
			get
			{
				return isClosed;
			}
			set
			{
				if (value != isClosed)
				{
					isClosed = value;
					NoteModification(RfpProperties.IsClosed);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the folder is permanent
		/// </summary>
		/// <remarks>
		/// When a record is declared and the folder does not have a review cycle or
		/// has an invalid review cycle, setting IsPermanent to true will change the
		/// disposition state to Cutoff and IsEligibleForCutoff to True. Refresh should
		/// be called to get the correct values from the server.
		/// </remarks>
		public bool IsPermanent
		{
			get
			{
				return isPermanent;
			}
			set
			{
				if (value != isPermanent)
				{
					isPermanent = value;
					NoteModification(RfpProperties.IsPermanent);
				}
			}
		}

		/// <summary>
		/// Gets or sets the trigger date
		/// </summary>
		public DateTime TriggerDate
		{
			get
			{
				return triggerDate;
			}
			set
			{
				if (value != triggerDate)
				{
					triggerDate = value;
					NoteModification(RfpProperties.Trigger);
				}
			}
		}

		/// <summary>
		/// Gets or sets the review interval
		/// </summary>
		public int ReviewInterval
		{
			get
			{
				return reviewInterval;
			}
			set
			{
				if (value != reviewInterval)
				{
					reviewInterval = value;
					NoteModification(RfpProperties.Reviews);
					// A positive interval replaces any review cycle. Zero or a negative value
					// turns the interval off: setting -5 stores 0 and resets the unit to
					// NotApplicable.
					if (reviewInterval > 0)
					{
						// This does not loop back into this setter, because ReviewCycleId only
						// resets the interval when the new id is positive.
						ReviewCycleId = 0;
					}
					else
					{
						reviewInterval = 0;
						ReviewIntervalUnit = ReviewIntervalUnit.NotApplicable;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the unit of the review interval
		/// </summary>
		public ReviewIntervalUnit ReviewIntervalUnit
		{
			get
			{
				return reviewIntervalUnit;
			}
			set
			{
				if (value != reviewIntervalUnit)
				{
					reviewIntervalUnit = value;
					NoteModification(RfpProperties.Reviews);
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the object was created from scratch
		/// </summary>
		public override bool IsNew
		{
			get
			{
				// An EntryId of 0 marks an object not yet bound to a server entry. GetUri needs a
				// positive id, so every server call fails until one is set.
				return EntryId == 0;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the object has been modified since it was
		/// last saved
		/// </summary>
		public override bool IsModified
		{
			get
			{
				return setProps != (RfpProperties)0;
			}
		}

		/// <summary>
		/// Gets the id of the folder containing the record folder
		/// </summary>
		public int EntryId { get; private set; }

		/// <summary>
		/// Gets the id of the record location
		/// </summary>
		public int LocationId { get; private set; }

		/// <summary>
		/// Gets a transfer record containing event dates.
		/// </summary>
		public TransferDate[] TransferDates
		{
			get
			{
				// A copy is returned, so changes made by callers do not reach the stored transfer
				// list.
				return transferredDate.ToArray();
			}
		}

		int reviewCycleId;
		int coffId;
		int dispSchedId;
		DateTime filingDate;
		DateTime triggerDate;
		bool isClosed;
		bool isPermanent;
		ReviewIntervalUnit reviewIntervalUnit;
		int reviewInterval;
		string lockToken;
		/// <summary>
		/// Pending-change flags are not serialized, so a deserialized instance reports IsModified
		/// as false even if it had unsaved edits.
		/// </summary>
		[NonSerialized]
		RfpProperties setProps;

		string authority = "";
		Dictionary<int, DateTime> eventDates = new Dictionary<int, DateTime>(8);
		Dictionary<int, DateTime> addDates = new Dictionary<int, DateTime>(8);
		List<TransferDate> transferredDate = new List<TransferDate>();
		List<int> removeDates = new List<int>(8);

		/// <summary>
		/// Initializes a new instance of the <see cref="RecordFolderProperties"/> class.
		/// </summary>
		/// <param name="entryId">The ID of the folder containing the record folder</param>
		/// <param name="session">Session for Obnevio Repository</param>
		internal RecordFolderProperties(int entryId, ISession session)
			: base(session)
		{
			EntryId = entryId;
		}

		/// <summary>
		/// Gets the event date by the event's ID.
		/// </summary>
		/// <param name="eventId">The event ID for which to retrieve the date.</param>
		/// <param name="date">Contains the date of the event specified when the method returns.</param>
		/// <returns>true if the event is in the list; otherwise, false.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The event ID is less than 1.</exception>
		public bool GetEventDate(int eventId, out DateTime date)
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			if (eventId < 1)
				throw new ArgumentOutOfRangeException(nameof(eventId));
			return eventDates.TryGetValue(eventId, out date);
		}

		/// <summary>
		/// Sets the date of the specified event
		/// </summary>
		/// <param name="eventId">The ID of the event</param>
		/// <param name="date">The date of the event</param>
		/// <exception cref="ArgumentOutOfRangeException">The specified event ID is less than 1</exception>
		public void SetEventDate(int eventId, DateTime date)
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			if (eventId < 1)
				throw new ArgumentOutOfRangeException(nameof(eventId));
			// An event that already has a date keeps it, and the call is ignored. RemoveEvent must
			// be called first to give it a different date.
			if (eventDates.ContainsKey(eventId))
				return;
			eventDates[eventId] = date;
			// addDates holds only the dates still to be sent by SaveEventsToServer, while
			// eventDates is the full current view.
			addDates[eventId] = date;
			// Re-adding an event removed earlier in the same edit session cancels its pending
			// removal, so it is sent only as set.
			removeDates.Remove(eventId);
			NoteModification(RfpProperties.Events);
		}

		/// <summary>
		/// Indicates whether given event ID is set
		/// </summary>
		/// <param name="eventId">Event ID</param>
		/// <returns>True if given event ID is set; otherwise, false.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The specified event ID is less than 1</exception>
		public bool IsEventSet(int eventId)
		{
			if (eventId < 1)
				throw new ArgumentOutOfRangeException(nameof(eventId));
			return eventDates.ContainsKey(eventId);
		}

		/// <summary>
		/// Removes an event date from <see cref="RecordFolderProperties"/>
		/// </summary>
		/// <param name="eventId">ID of the event to be removed</param>
		/// <returns>true if the event is removed; otherwise, false.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The event ID is less than 1</exception>
		public bool RemoveEvent(int eventId)
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			if (eventId < 1)
				throw new ArgumentOutOfRangeException(nameof(eventId));
			if (eventDates.Remove(eventId))
			{
				// The removal is queued for the server and any unsent add for the same id is
				// dropped, so the two never both reach SaveEventsToServer.
				removeDates.Add(eventId);
				addDates.Remove(eventId);
				NoteModification(RfpProperties.Events);
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Unsets the trigger date of the record
		/// </summary>
		public void UnsetTriggerDate()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			// DateTime.MinValue is the "not set" marker. SaveTriggerDateToServer sends isset="F"
			// for it instead of a date.
			TriggerDate = DateTime.MinValue;
		}

		/// <summary>
		/// Returns the review cycle information for the specified review cycle
		/// </summary>
		public CalendarCycleInfo GetReviewCycle()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			// An id of 0 means no review cycle is assigned, and null is returned without
			// contacting the server.
			if (reviewCycleId == 0)
				return null;
			return CalendarCycle.GetInfo(reviewCycleId, this.Session);
		}

		/// <summary>
		/// Returns the cutoff criterion information for the cutoff criterion associated 
		/// with the cutoff id
		/// </summary>
		public CutoffCriterionInfo GetCutoffCriterion()
		{
			return (CutoffCriterionInfo)Interface.GetCutoffCriterion();
		}

		ICutoffCriterionInfo IRecordFolderProperties.GetCutoffCriterion()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			// An id of 0 means no cutoff criterion, and null is returned without a server call.
			if (coffId == 0)
				return null;
			return CutoffCriterion.GetInfo(coffId, this.Session);
		}

		/// <summary>
		/// Returns the current disposition schedule
		/// </summary>
		public DispositionScheduleInfo GetActiveDispositionSchedule()
		{
			return (DispositionScheduleInfo)Interface.GetActiveDispositionSchedule();
		}

		IDispositionScheduleInfo IRecordFolderProperties.GetActiveDispositionSchedule()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			// An id of 0 means no active schedule, and null is returned without a server call.
			if (ActiveDispositionScheduleId == 0)
				return null;
			return DispositionSchedule.GetInfo(ActiveDispositionScheduleId, this.Session);
		}

		/// <summary>
		/// Returns the disposition state of the record folder.
		/// </summary>
		public DispositionState DispositionState { get; private set; }

		/// <summary>
		/// Returns the critical event date
		/// </summary>
		public DateTime CriticalEventDate { get; private set; }

		/// <summary>
		/// Returns whether folder is eligible for cutoff
		/// </summary>
		public bool IsEligibleForCutoff { get; private set; }

		/// <summary>
		/// Returns the eligibility date
		/// </summary>
		public DateTime CutoffEligibility { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the folder has been cutoff
		/// </summary>
		public bool IsCutoff { get; private set; }

		/// <summary>
		/// Returns the cutoff date
		/// </summary>
		public DateTime CutoffDate { get; private set; }

		/// <summary>
		/// Determines whether a record folder's component records are eligible for disposition
		/// </summary>
		/// <returns>true if the component records of the record folder are eligible for disposition</returns>
		/// <exception cref="System.InvalidOperationException">Object must be saved, but not refreshed.</exception>
		/// <exception cref="NoConnectionException">This method attempted to synchronously obtain information from server, but no connection was opened.</exception>
		public bool AreRecordsEligibleForDisposition()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			if (IsNew)
				throw new InvalidOperationException(RepositoryAccess.Properties.Resources.EIC_NOT_IDENTIFIED);
			if (!IsConnected)
				throw new NoConnectionException();
			return GetRecordsEligible("XLFARERECELIGFORDISP", "iseligdisp");
		}

		/// <summary>
		/// Gets the records in this record folder that are eligible to be given final disposition
		/// </summary>
		/// <returns>A list of record ids for records that are eligible for disposition</returns>
		/// <exception cref="System.InvalidOperationException">Object must be saved, but not refreshed.</exception>
		/// <exception cref="NoConnectionException">This method attempted to synchronously obtain information from server, but no connection was opened.</exception>
		public int[] GetRecordsEligibleForDisposition()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			if (IsNew)
				throw new InvalidOperationException(RepositoryAccess.Properties.Resources.EIC_NOT_IDENTIFIED);
			if (!IsConnected)
				throw new NoConnectionException();
			return GetRecordsCollection("XLFGETRECELIGFORDISP");
		}

		/// <summary>
		/// Returns whether the final disposition date for a folder's records has passed
		/// </summary>
		public bool IsEligibleForFinalDisposition { get; private set; }

		/// <summary>
		/// Returns the finaldate eligibility
		/// </summary>
		public DateTime FinalDispositionEligibility { get; private set; }

		/// <summary>
		/// Returns the disposition date
		/// </summary>
		public DateTime DispositionConfirmationDate { get; private set; }

		/// <summary>
		/// Returns whether the last file disposition step has been executed
		/// </summary>
		public bool IsLastFinalDispositionActionProcessed { get; private set; }

		/// <summary>
		/// Determines whether the folder's component records are eligible to be transferred
		/// </summary>
		/// <returns>true if records are eligible for transfer; otherwise, false</returns>
		/// <exception cref="System.InvalidOperationException">Object must be saved, but not refreshed.</exception>
		/// <exception cref="NoConnectionException">This method attempted to synchronously obtain information from server, but no connection was opened.</exception>
		public bool AreRecordsEligibleForTransfer()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			if (IsNew)
				throw new InvalidOperationException(RepositoryAccess.Properties.Resources.EIC_NOT_IDENTIFIED);
			if (!IsConnected)
				throw new NoConnectionException();
			return GetRecordsEligible("XLFARERECELIGFORXFER", "iseligxfer");
		}

		/// <summary>
		/// Gets the records that are eligible for transfer
		/// </summary>
		/// <returns>An array of (IDs for) the records in the record folder that are eligible for transfer</returns>
		/// <exception cref="System.InvalidOperationException">Object must be saved, but not refreshed.</exception>
		/// <exception cref="NoConnectionException">This method attempted to synchronously obtain information from server, but no connection was opened.</exception>
		public int[] GetRecordsEligibleForTransfer()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			if (IsNew)
				throw new InvalidOperationException(RepositoryAccess.Properties.Resources.EIC_NOT_IDENTIFIED);
			if (!IsConnected)
				throw new NoConnectionException();
			return GetRecordsCollection("XLFGETRECELIGFORXFER");
		}

		/// <summary>
		/// Retrieves the records that have delayed alt triggers and cannot be disposed
		/// after the regular period of retention determined by the
		/// disposition schedule. These components must remain in place until this
		/// delay expires.
		/// </summary>
		/// <returns>An array of record IDs for the independent records.</returns>
		/// <exception cref="System.InvalidOperationException">Object must be saved, but not refreshed.</exception>
		/// <exception cref="NoConnectionException">This method attempted to synchronously obtain information from server, but no connection was opened.</exception>
		public int[] GetIndependentRecords()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			if (IsNew)
				throw new InvalidOperationException(RepositoryAccess.Properties.Resources.EIC_NOT_IDENTIFIED);
			if (!IsConnected)
				throw new NoConnectionException();
			return GetRecordsCollection("XLFGETINDEPENDENTREC");
		}

		/// <summary>
		/// Returns a object of alt retention events
		/// </summary>
		public AltRetentionEvent[] GetAltRetentionTriggerEvents()
		{
			IAltRetentionEvent[] events = Interface.GetAltRetentionTriggerEvents();
			// Every element built by the interface implementation is an AltRetentionEvent, so this
			// cast holds for the results it returns.
			return events.Select<IAltRetentionEvent, AltRetentionEvent>(evt => (AltRetentionEvent)evt).ToArray();
		}

		IAltRetentionEvent[] IRecordFolderProperties.GetAltRetentionTriggerEvents()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			using (HttpRequest req = SessionHelper.CreateRequest(this.Session, GetUri()))
			{
				req.Method = "XLFGETALTTRIGGERS";
				if (!string.IsNullOrEmpty(LockToken))
					req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
				using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
				{
					if (resp.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(resp);

					List<AltRetentionEvent> rges = new List<AltRetentionEvent>();
					XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream());
					// The settrigger root must be present or the response is treated as malformed.
					// A root with no trigger elements yields an empty array.
					if (!reader.ReadToFollowing("settrigger", "http://obnevio.com/namespaces/cr/"))
						throw new MalformedDataException();
					while (reader.ReadToFollowing("trigger", "http://obnevio.com/namespaces/cr/"))
					{
						// A trigger element without attributes adds no entry.
						if (reader.MoveToFirstAttribute())
						{
							AltRetentionEvent rge = new AltRetentionEvent();
							do
							{
								// An empty triggerdate leaves the event's date at its default
								// value instead of failing to parse.
								if (reader.LocalName == "triggerdate" && !string.IsNullOrEmpty(reader.Value))
									rge.TriggerDate = DateTime.Parse(reader.Value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
								else if (reader.LocalName == "event")
									rge.EventId = XmlConvert.ToInt32(reader.Value);
								else if (reader.LocalName == "tocid")
									rge.EntryId = XmlConvert.ToInt32(reader.Value);
							} while (reader.MoveToNextAttribute());
							rges.Add(rge);
						}
					}
					return rges.ToArray();
				}
			}
		}

		/// <summary>
		/// Saves the current states of changed properties to the server
		/// </summary>
		/// <remarks>
		/// When refreshed, an object will reflect changed values
		/// </remarks>
		/// <exception cref="NoConnectionException">This method attempted to synchronously obtain information from server, but no connection was opened.</exception>
		public override void Save()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			if (!IsConnected)
				throw new NoConnectionException();

			// The three parts are saved in a fixed order: basic properties, then the trigger, then
			// events. Each is a separate request. If one throws, the flags are not cleared, so the
			// next Save sends every flagged part again, including those already accepted.
			if (IsPropertyModified(RfpProperties.BasicProperties))
				SavePropertiesToServer();
			if (IsPropertyModified(RfpProperties.Trigger))
				SaveTriggerDateToServer();
			if (IsPropertyModified(RfpProperties.Events))
				SaveEventsToServer();

			// Flags and queued removals are cleared only after every request has succeeded.
			setProps = (RfpProperties)0;
			removeDates.Clear();
			ClearPending();
		}

		/// <summary>
		/// Replaces the properties of this object with the corresponding properties by same ID in the Obnevio Server repository.
		/// </summary>
		/// <param name="keepChanges">Indicates whether to save changes</param>
		/// <exception cref="NoConnectionException">This method attempted to synchronously obtain information from server, but no connection was opened.</exception>
		/// <exception cref="MalformedDataException">This object data returned from server is malformed.</exception>
		public override void Refresh(bool keepChanges)
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			if (!IsConnected)
				throw new NoConnectionException();

			// Server values are loaded into a separate instance first, so each field can then be
			// taken or kept depending on whether it has a local change.
			var newProps = new RecordFolderProperties(EntryId, this.Session);
			newProps.GetFromServer();
			// Without keepChanges, all local edits are dropped by clearing the flags, so every
			// field below is taken from the server.
			if (!keepChanges && IsModified)
				setProps = (RfpProperties)0;
			// The lock token is looked up again on next use, since the lock may have changed.
			lockToken = null;

			// Handle most properties right away.
			if (!IsPropertyModified(RfpProperties.FilingDate))
				filingDate = newProps.filingDate;
			if (!IsPropertyModified(RfpProperties.IsPermanent))
				isPermanent = newProps.IsPermanent;
			if (!IsPropertyModified(RfpProperties.ReviewCycleId))
				reviewCycleId = newProps.reviewCycleId;
			if (!IsPropertyModified(RfpProperties.CoffId))
				coffId = newProps.coffId;
			if (!IsPropertyModified(RfpProperties.DispSchedId))
				dispSchedId = newProps.dispSchedId;
			if (!IsPropertyModified(RfpProperties.Authority))
				authority = newProps.authority;
			// When events are taken from the server, the fetched dictionary replaces the local one
			// rather than being merged into it.
			if (!IsPropertyModified(RfpProperties.Events))
				eventDates = newProps.eventDates;
			if (!IsPropertyModified(RfpProperties.Trigger))
				triggerDate = newProps.triggerDate;
			if (!IsPropertyModified(RfpProperties.IsClosed))
				isClosed = newProps.isClosed;
			if (!IsPropertyModified(RfpProperties.ReviewInterval))
				reviewInterval = newProps.reviewInterval;
			if (!IsPropertyModified(RfpProperties.ReviewIntervalUnit))
				reviewIntervalUnit = newProps.reviewIntervalUnit;

			// Hereafter, copy all properties from new object.
			LocationId = newProps.LocationId;
			DispositionState = newProps.DispositionState;
			IsEligibleForCutoff = newProps.IsEligibleForCutoff;
			IsCutoff = newProps.IsCutoff;
			IsEligibleForFinalDisposition = newProps.IsEligibleForFinalDisposition;
			ActiveDispositionScheduleId = newProps.ActiveDispositionScheduleId;
			CutoffEligibility = newProps.CutoffEligibility;
			CutoffDate = newProps.CutoffDate;
			FinalDispositionEligibility = newProps.FinalDispositionEligibility;
			DispositionConfirmationDate = newProps.DispositionConfirmationDate;
			CriticalEventDate = newProps.CriticalEventDate;
			transferredDate = newProps.transferredDate;
			IsLastFinalDispositionActionProcessed = newProps.IsLastFinalDispositionActionProcessed;

			// Queued event additions and removals are dropped only when the event view now comes
			// from the server. Kept local event edits keep their queue so that Save sends them.
			if (!IsPropertyModified(RfpProperties.Events))
			{
				addDates.Clear();
				removeDates.Clear();
			}
		}

		/// <summary>
		/// Write data from object as xml.
		/// </summary>
		/// <param name="writer">Where to write the XML to</param>
		/// <param name="version">Server version</param>
		private void WriteRequestColumns(XmlWriter writer, LFVersion version)
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			writer.WriteElementString("reviewcycleid", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("iscutoff", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("locationid", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("isclosed", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("rmstate", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("iseligcutoff", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("iseligdisp", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("dispschedid", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("activeschedid", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("coffcritid", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("filingdate", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("cutoffelig", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("cutoffdate", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("finalelig", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("finaldate", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("authority", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("triggerdate", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("eventdate", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("isdispositioned", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("eventtypes", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("transfers", "http://obnevio.com/namespaces/cr/", null);
			writer.WriteElementString("permanent", "http://obnevio.com/namespaces/cr/", null);
			// The review interval columns are requested only from servers at v830 or later. With
			// older servers the fields keep their current values.
			if (version >= LFVersion.v830)
			{
				writer.WriteElementString("reviewinterval", "http://obnevio.com/namespaces/cr/", null);
				writer.WriteElementString("reviewintervalunit", "http://obnevio.com/namespaces/cr/", null);
			}
		}

		/// <summary>
		/// Writes XML data from object.
		/// </summary>
		/// <param name="writer">Location for written data</param>
		private void ToXml(XmlWriter writer)
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			// The LF prefix is declared on the root so that the custom-namespace property elements
			// below can use it.
			writer.WriteStartElement("D", "propertyupdate", "DAV:");
			writer.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");

			writer.WriteStartElement("set", "DAV:");
			writer.WriteStartElement("prop", "DAV:");
			if (IsPropertyModified(RfpProperties.Authority))
				writer.WriteElementString("authority", "http://obnevio.com/namespaces/cr/", authority);
			if (IsPropertyModified(RfpProperties.DispSchedId))
				writer.WriteElementString("dispschedid", "http://obnevio.com/namespaces/cr/", XmlConvert.ToString(dispSchedId));
			if (IsPropertyModified(RfpProperties.Authority))
				writer.WriteElementString("authority", "http://obnevio.com/namespaces/cr/", authority);
			if (IsPropertyModified(RfpProperties.ReviewCycleId))
				writer.WriteElementString("reviewcycleid", "http://obnevio.com/namespaces/cr/", XmlConvert.ToString(reviewCycleId));
			if (IsPropertyModified(RfpProperties.ReviewInterval))
				writer.WriteElementString("reviewinterval", "http://obnevio.com/namespaces/cr/", XmlConvert.ToString(reviewInterval));
			if (IsPropertyModified(RfpProperties.ReviewIntervalUnit))
				writer.WriteElementString("reviewintervalunit", "http://obnevio.com/namespaces/cr/", CalendarCycle.ToString(reviewIntervalUnit));
			if (IsPropertyModified(RfpProperties.CoffId))
				writer.WriteElementString("coffcritid", "http://obnevio.com/namespaces/cr/",
					((int)coffId).ToString(CultureInfo.InvariantCulture));
			if (IsPropertyModified(RfpProperties.IsPermanent))
				writer.WriteElementString("permanent", "http://obnevio.com/namespaces/cr/", isPermanent ? "T" : "F");
			if (IsPropertyModified(RfpProperties.IsClosed))
				writer.WriteElementString("isclosed", "http://obnevio.com/namespaces/cr/", isClosed ? "T" : "F");
			if (IsPropertyModified(RfpProperties.FilingDate))
				writer.WriteElementString("filingdate", "http://obnevio.com/namespaces/cr/", filingDate.ToString("r", CultureInfo.InvariantCulture));
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads XML data from a XmlReader.
		/// </summary>
		/// <param name="reader">XML data source</param>
		private void FromXml(XmlReader reader)
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			// The namespace string is added to the reader's NameTable so element namespaces can be
			// matched against this single stored instance.
			object nsPropNode = reader.NameTable.Add("http://obnevio.com/namespaces/cr/");
			reader.NameTable.Add("DAV:");
			if (!reader.ReadToFollowing("propstat", "DAV:"))
				throw new MalformedDataException(RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
			// Retrieve properties one at a time
			if (!reader.ReadToFollowing("prop", "DAV:"))
				throw new MalformedDataException(RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
			while (reader.Read())
			{
				// Only elements in the custom namespace are read, and DAV: wrapper elements are
				// passed over.
				if (reader.NodeType == XmlNodeType.Element && Equals(reader.NamespaceURI, nsPropNode))
				{
					if (reader.LocalName == "eventtypes")
					{
						// An empty eventtypes element has no children, and reading into it would
						// consume the siblings that follow.
						if (reader.IsEmptyElement)
							continue;
						while (reader.Read())
						{
							if (reader.NodeType == XmlNodeType.Element
								&& Equals(reader.NamespaceURI, nsPropNode) && reader.LocalName == "setevent")
							{
								int eventId = XmlConvert.ToInt32(reader.GetAttribute("id"));
								DateTime date = DateTime.Parse(reader.GetAttribute("eventdate"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
								// Add throws if the response lists the same event id twice.
								eventDates.Add(eventId, date);
							}
							else if (reader.NodeType == XmlNodeType.EndElement
								&& Equals(reader.NamespaceURI, nsPropNode) && reader.LocalName == "eventtypes")
								break;
						}
						continue;
					}

					if (reader.LocalName == "transfers")
					{
						// An empty transfers element is skipped for the same reason as eventtypes.
						if (reader.IsEmptyElement)
							continue;
						while (reader.Read())
						{
							if (reader.NodeType == XmlNodeType.Element
								&& Equals(reader.NamespaceURI, nsPropNode) && reader.LocalName == "transfer")
							{
								TransferDate rge = new TransferDate();
								if (reader.MoveToFirstAttribute())
								{
									do
									{
										if (reader.LocalName == "id")
											rge.TransferId = XmlConvert.ToInt32(reader.Value);
										else if (reader.LocalName == "transferdate")
										{
											DateTime date;
											// Unlike the other dates, transfer dates use TryParse.
											// A value that cannot be parsed becomes
											// DateTime.MinValue instead of throwing.
											DateTime.TryParse(reader.Value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date);
											rge.Date = date;
										}
										else if (reader.LocalName == "transferelig")
										{
											DateTime date;
											DateTime.TryParse(reader.Value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date);
											rge.EligibleDate = date;
										}
										else if (reader.LocalName == "transfered")
											rge.Transferred = (reader.Value == "T" || reader.Value == "1");
									} while (reader.MoveToNextAttribute());
								}
								transferredDate.Add(rge);
							}
							else if (reader.NodeType == XmlNodeType.EndElement
								&& Equals(reader.NamespaceURI, nsPropNode) && reader.LocalName == "transfers")
								break;
						}
						continue;
					}

					// An empty or missing value leaves the field at its current value.
					string propertyValue = reader.ReadString();
					if (string.IsNullOrEmpty(propertyValue))
						continue;
					if (reader.LocalName == "reviewcycleid")
					{
						reviewCycleId = XmlConvert.ToInt32(propertyValue);
					}
					else if (reader.LocalName == "reviewinterval")
					{
						reviewInterval = XmlConvert.ToInt32(propertyValue);
					}
					else if (reader.LocalName == "reviewintervalunit")
					{
						reviewIntervalUnit = CalendarCycle.ToReviewIntervalUnit(propertyValue);
					}
					else if (reader.LocalName == "iscutoff")
					{
						// Any value other than "0" or "F" counts as true here. For isclosed, only
						// "1" or "T" counts as true, so an unexpected value is read differently by
						// the two fields.
						IsCutoff = (propertyValue != "0" && propertyValue != "F");
					}
					else if (reader.LocalName == "locationid")
					{
						LocationId = XmlConvert.ToInt32(propertyValue);
					}
					else if (reader.LocalName == "isclosed")
					{
						isClosed = (propertyValue == "1" || propertyValue == "T");
					}
					else if (reader.LocalName == "rmstate")
					{
						DispositionState = ProtocolUtil.ConvertToDispositionState(propertyValue);
					}
					else if (reader.LocalName == "iseligcutoff")
					{
						IsEligibleForCutoff = (propertyValue != "0" && propertyValue != "F");
					}
					else if (reader.LocalName == "iseligdisp")
					{
						IsEligibleForFinalDisposition = (propertyValue != "0" && propertyValue != "F");
					}
					else if (reader.LocalName == "dispschedid")
					{
						dispSchedId = XmlConvert.ToInt32(propertyValue);
					}
					else if (reader.LocalName == "activeschedid")
					{
						ActiveDispositionScheduleId = XmlConvert.ToInt32(propertyValue);
					}
					else if (reader.LocalName == "coffcritid")
					{
						coffId = XmlConvert.ToInt32(propertyValue);
					}
					else if (reader.LocalName == "filingdate")
					{
						filingDate = DateTime.Parse(propertyValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
					}
					else if (reader.LocalName == "cutoffelig")
					{
						CutoffEligibility = DateTime.Parse(propertyValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
					}
					else if (reader.LocalName == "cutoffdate")
					{
						CutoffDate = DateTime.Parse(propertyValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
					}
					else if (reader.LocalName == "finalelig")
					{
						FinalDispositionEligibility = DateTime.Parse
							(propertyValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
					}
					else if (reader.LocalName == "finaldate")
					{
						DispositionConfirmationDate = DateTime.Parse(propertyValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
					}
					else if (reader.LocalName == "authority")
					{
						authority = propertyValue;
					}
					else if (reader.LocalName == "triggerdate")
					{
						triggerDate = DateTime.Parse(propertyValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
					}
					else if (reader.LocalName == "eventdate")
					{
						CriticalEventDate = DateTime.Parse(propertyValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
					}
					else if (reader.LocalName == "isdispositioned")
					{
						IsLastFinalDispositionActionProcessed = (propertyValue != "0" && propertyValue != "F");
					}
					else if (reader.LocalName == "permanent")
					{
						isPermanent = (propertyValue != "F" && propertyValue != "0");
					}
				}
				// Stop at the next "prop" element.
				if (reader.LocalName == "prop" && reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "DAV:")
					break;
			}
		}

		/// <summary>
		/// Saves the trigger date of the record folder to the server
		/// </summary>
		private void SaveTriggerDateToServer()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			using (HttpRequest req = SessionHelper.CreateRequest(this.Session, GetUri()))
			{
				req.Method = "XLFSETTRIGGER";
				req.ContentType = "application/xml; charset=\"utf-8\"";
				if (!string.IsNullOrEmpty(LockToken))
					req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
				// Write the request body using an XmlWriter.
				XmlWriter writer = XmlWriter.Create(req.GetRequestStream());
				writer.WriteStartElement("LF", "settrigger", "http://obnevio.com/namespaces/cr/");
				if (IsPropertyModified(RfpProperties.Trigger))
				{
					// MinValue means unset and is sent as isset="F" without a date.
					if (triggerDate != DateTime.MinValue)
					{
						writer.WriteAttributeString("isset", "T");
						writer.WriteAttributeString("triggerdate", triggerDate.ToString("r", CultureInfo.InvariantCulture));
					}
					else
					{
						writer.WriteAttributeString("isset", "F");
					}
				}
				// Closing the writer flushes the body into the request stream before the request
				// is sent.
				writer.Close();
				using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
				{
					// The server answers a successful set with 204 No Content, and any other
					// status is treated as an error.
					if (resp.StatusCode != System.Net.HttpStatusCode.NoContent)
						throw ProtocolUtil.DecodeError(resp);
				}
			}
		}

		/// <summary>
		/// Saves the events (that have changes from event date) of the record folder to the server
		/// </summary>
		private void SaveEventsToServer()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			using (HttpRequest req = SessionHelper.CreateRequest(this.Session, GetUri()))
			{
				req.Method = "XLFSETEVENT";
				req.ContentType = "application/xml; charset=\"utf-8\"";
				if (!string.IsNullOrEmpty(LockToken))
					req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
				// Write the request body using an XmlWriter.
				XmlWriter writer = XmlWriter.Create(req.GetRequestStream());
				writer.WriteStartElement("LF", "setevents", "http://obnevio.com/namespaces/cr/");
				// Removals are written before additions within the single setevents body.
				foreach (int eventId in removeDates)
				{
					writer.WriteStartElement("LF", "setevent", "http://obnevio.com/namespaces/cr/");
					writer.WriteAttributeString("id", eventId.ToString(CultureInfo.InvariantCulture));
					writer.WriteAttributeString("isset", "F");
					writer.WriteEndElement();
				}
				foreach (KeyValuePair<int, DateTime> pair in addDates)
				{
					writer.WriteStartElement("LF", "setevent", "http://obnevio.com/namespaces/cr/");
					writer.WriteAttributeString("id", pair.Key.ToString(CultureInfo.InvariantCulture));
					writer.WriteAttributeString("isset", "T");
					writer.WriteAttributeString("eventdate", pair.Value.ToString("r", CultureInfo.InvariantCulture));
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.Close();
				using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
				{
					if (resp.StatusCode != System.Net.HttpStatusCode.NoContent)
						throw ProtocolUtil.DecodeError(resp);
				}
			}
		}

		/// <summary>
		/// Saves properties of the <see cref="RecordFolderProperties"/> to the server
		/// </summary>
		private void SavePropertiesToServer()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			// A positive interval needs a unit. This check runs before any request, and since Save
			// calls this first, nothing is sent when it fails.
			if (reviewInterval > 0
				&& reviewIntervalUnit == ReviewIntervalUnit.NotApplicable)
				throw new InvalidOperationException(RepositoryAccess.Properties.Resources.EIC_INVALID_DATA_RANGE);
			using (HttpRequest req = SessionHelper.CreateRequest(this.Session, GetUri()))
			{
				req.Method = "PROPPATCH";
				req.ContentType = "application/xml; charset=\"utf-8\"";
				if (!string.IsNullOrEmpty(LockToken))
					req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
				// Write the request body using an XmlWriter.
				XmlWriter writer = XmlWriter.Create(req.GetRequestStream());
				ToXml(writer);
				writer.Close();
				using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
				{
					// A PROPPATCH succeeds with 207 Multi-Status. The per-property results inside
					// it are checked as well.
					if (resp.StatusCode != (System.Net.HttpStatusCode)207)
						throw ProtocolUtil.DecodeError(resp);
					ProtocolUtil.CheckMultiStatusError(resp);
				}
			}
		}

		/// <summary>
		/// Retrieves value of the <see cref="RecordFolderProperties"/> from the server
		/// </summary>
		private void GetFromServer()
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			using (HttpRequest req = SessionHelper.CreateRequest(this.Session, GetUri()))
			{
				req.Method = "PROPFIND";
				// Depth 0 limits the PROPFIND to this entry alone.
				req.Headers.Add("Depth", "0");
				req.ContentType = "application/xml; charset=\"utf-8\"";
				// Write the request body using an XmlWriter.
				XmlWriter writer = XmlWriter.Create(req.GetRequestStream());
				writer.WriteStartElement("D", "propfind", "DAV:");
				writer.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");

				writer.WriteStartElement("D", "prop", "DAV:");
				WriteRequestColumns(writer, SessionHelper.GetLFVersion(this.Session));
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.Close();

				using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
				{
					if (resp.StatusCode != (System.Net.HttpStatusCode)207)
						throw ProtocolUtil.DecodeError(resp);

					XmlReader xmlreader = XmlUtil.GetStdReader(resp.GetResponseStream());
					FromXml(xmlreader);
					xmlreader.Close();
				}
			}
		}

		/// <summary>
		/// Retrieves ARE flags from the server
		/// </summary>
		/// <param name="method">Method to use to retrieve server's response</param>
		/// <param name="rootLocalname">Flag to retrieve from server's response</param>
		/// <returns>True if flag is set; otherwise, false.</returns>
		private bool GetRecordsEligible(string method, string rootLocalname)
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			using (HttpRequest req = SessionHelper.CreateRequest(this.Session, GetUri()))
			{
				req.Method = method;
				if (!string.IsNullOrEmpty(LockToken))
					req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
				using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
				{
					if (resp.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(resp);
					XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream());
					if (!reader.ReadToFollowing(rootLocalname, "http://obnevio.com/namespaces/cr/"))
						throw new MalformedDataException();
					// Only the exact text "T" is true, and anything else, including an empty
					// element, is false.
					return (reader.ReadString() == "T");
				}
			}
		}

		/// <summary>
		/// Gets records that meet requirements for the given method
		/// </summary>
		/// <param name="method">Method to use to retrieve server's response</param>
		/// <returns>An array of (IDs for) the records in the record folder that meet requirements</returns>
		private int[] GetRecordsCollection(string method)
		{
			MethodTracer tracer = MethodTracer.GetMethodTracer();
			tracer.TraceMethod();
			using (HttpRequest req = SessionHelper.CreateRequest(this.Session, GetUri()))
			{
				req.Method = method;
				req.ContentType = "application/xml; charset=\"utf-8\"";
				if (!string.IsNullOrEmpty(LockToken))
					req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
				using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
				{
					if (resp.StatusCode != System.Net.HttpStatusCode.OK)
						throw ProtocolUtil.DecodeError(resp);
					List<int> recIds = new List<int>();
					XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream());
					if (!reader.ReadToFollowing("entrylisting", "http://obnevio.com/namespaces/cr/"))
						throw new MalformedDataException();
					// Each id element adds one record id, and a listing with no ids returns an
					// empty array.
					while (reader.ReadToFollowing("id", "http://obnevio.com/namespaces/cr/"))
					{
						recIds.Add(XmlConvert.ToInt32(reader.ReadString()));
					}
					return recIds.ToArray();
				}
			}
		}

		private HttpUrl GetUri()
		{
			if (EntryId > 0)
				return Entry.GetUri(EntryId);
			throw new InvalidOperationException(RepositoryAccess.Properties.Resources.EIC_NOT_IDENTIFIED);
		}

		void NoteModification(RfpProperties prop)
		{
			// Flags accumulate until Save or Refresh clears them, and SetPending lets the base
			// class know there are unsaved changes.
			setProps |= prop;
			SetPending();
		}

		private bool IsPropertyModified(RfpProperties prop)
		{
			return (setProps & prop) != 0;
		}

		private void ResetAllProperties()
		{
			IsCutoff = false;
			LocationId = 0;
			isClosed = false;
			DispositionState = DispositionState.Open;
			IsEligibleForCutoff = false;
			IsEligibleForFinalDisposition = false;
			ActiveDispositionScheduleId = 0;
			CutoffCriterionId = 0;
			filingDate = DateTime.MinValue;
			CutoffDate = DateTime.MaxValue;
			FinalDispositionEligibility = DateTime.MaxValue;
			authority = "";
			triggerDate = DateTime.MinValue;
			eventDates = new Dictionary<int, DateTime>(8);
			addDates = new Dictionary<int, DateTime>(8);
			removeDates = new List<int>(8);
			CriticalEventDate = DateTime.MaxValue;
			IsLastFinalDispositionActionProcessed = false;
			isPermanent = false;
			CutoffEligibility = DateTime.MaxValue;
		}

		private string LockToken
		{
			get
			{
				// The lookup runs once. An empty string records that no lock was found, so later
				// calls do not query again until Refresh resets it to null.
				if (lockToken == null)
				{
					// A lock held on the entry takes precedence, and the second lookup through
					// GetPLockTokenForId is used only when none exists.
					EntryLock elk = SessionHelper.GetLockForId(this.Session, EntryId);
					if (elk != null)
						lockToken = elk.LockToken;
					else
						lockToken = SessionHelper.GetPLockTokenForId(this.Session, EntryId);
					if (lockToken == null)
						lockToken = "";
				}
				return lockToken;
			}
		}
	}
}
