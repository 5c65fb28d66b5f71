using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>
    /// The records-management properties of a document that is a record: filing date, cutoff and
    /// disposition state, review dates, event dates and transfers. They are read with a WebDAV
    /// PROPFIND of the entry and saved with PROPPATCH (properties), XLFSETTRIGGER (trigger date)
    /// and XLFSETEVENT (event dates), as for record folders.
    /// </summary>
    [Serializable]
    public sealed class RecordProperties : ObnevioObject, IRecordProperties
    {
        private const string Ns = "http://obnevio.com/namespaces/cr/";

        /// <summary>
        /// Each flag selects one request in Save (PROPPATCH, XLFSETTRIGGER, XLFSETEVENT). Several
        /// flags can be pending at once.
        /// </summary>
        [Flags]
        private enum Changed
        {
            None = 0,
            Properties = 1,
            Trigger = 2,
            Events = 4,
        }

        /// <summary>
        /// Event dates as last read from the server. Pending edits go to addDates and removeDates
        /// until Save. An id is never in both lists, because SetEventDate and RemoveEvent each take
        /// it out of the other.
        /// </summary>
        private readonly Dictionary<int, DateTime> eventDates = new Dictionary<int, DateTime>();
        private readonly Dictionary<int, DateTime> addDates = new Dictionary<int, DateTime>();
        private readonly List<int> removeDates = new List<int>();
        private readonly List<TransferDate> transfers = new List<TransferDate>();
        private Changed changed;
        private int cutoffCriterionId;
        private int dispositionScheduleId;
        private DateTime filingDate;
        /// <summary>
        /// Both start as inherited. Save writes an inherited criterion or schedule as id 0, and
        /// FromXml reads 0 back as inherited.
        /// </summary>
        private bool cutoffCriterionInherited = true;
        private bool dispositionScheduleInherited = true;
        private DateTime lastReviewDate;
        private bool unsetLastReview;
        private DateTime triggerDate;

        internal RecordProperties(int entryId, ISession session)
            : base(session)
        {
            EntryId = entryId;
        }

        public int EntryId { get; private set; }

        public int ActiveDispositionScheduleId { get; private set; }
        public DateTime CriticalEventDate { get; private set; }
        public DateTime CutoffDate { get; private set; }
        public DateTime CutoffEligibility { get; private set; }
        public DateTime DispositionConfirmationDate { get; private set; }
        public DispositionState DispositionState { get; private set; }
        public DateTime FinalDispositionEligibility { get; private set; }
        public bool IsCutoff { get; private set; }
        public bool IsEligibleForCutoff { get; private set; }
        public bool IsEligibleForFinalDisposition { get; private set; }
        public bool IsIndividuallyCutoff { get; private set; }
        public bool IsLastFinalDispositionActionProcessed { get; private set; }
        public bool IsTransferred { get; private set; }
        public int LocationId { get; private set; }
        public DateTime NextReviewDate { get; private set; }
        public int RecordFolderId { get; private set; }
        public string Reviewer { get; private set; }

        public bool UnderRecordFolder
        {
            get { return RecordFolderId > 0; }
        }

        public TransferDate[] TransferDates
        {
            get { return transfers.ToArray(); }
        }

        public int CutoffCriterionId
        {
            get { return cutoffCriterionId; }
            // Setting an explicit id drops inheritance. Setting 0 still writes "0", which reads
            // back as inherited.
            set { cutoffCriterionId = value; cutoffCriterionInherited = false; Modify(Changed.Properties); }
        }

        public bool IsCutoffCriterionInherited
        {
            get { return cutoffCriterionInherited; }
            set { cutoffCriterionInherited = value; Modify(Changed.Properties); }
        }

        public int DispositionScheduleId
        {
            get { return dispositionScheduleId; }
            set { dispositionScheduleId = value; dispositionScheduleInherited = false; Modify(Changed.Properties); }
        }

        public bool IsDispositionScheduleInherited
        {
            get { return dispositionScheduleInherited; }
            set { dispositionScheduleInherited = value; Modify(Changed.Properties); }
        }

        public DateTime FilingDate
        {
            get { return filingDate; }
            set { filingDate = value; Modify(Changed.Properties); }
        }

        public DateTime LastReviewDate
        {
            get { return lastReviewDate; }
            // A new date cancels a pending UnsetLastReviewDate.
            set { lastReviewDate = value; unsetLastReview = false; Modify(Changed.Properties); }
        }

        public DateTime TriggerDate
        {
            get { return triggerDate; }
            set { triggerDate = value; Modify(Changed.Trigger); }
        }

        public IDocumentInfo Record
        {
            get { return Document.GetDocumentInfo(EntryId, Session); }
        }

        public override bool IsNew
        {
            // Record properties exist only for an existing entry, so there is nothing to create.
            get { return false; }
        }

        public override bool IsModified
        {
            get { return changed != Changed.None; }
        }

        private void Modify(Changed what)
        {
            changed |= what;
            SetPending();
        }

        public IFolderInfo GetRecordFolderInfo()
        {
            return UnderRecordFolder ? Folder.GetFolderInfo(RecordFolderId, Session) : null;
        }

        /// <summary>
        /// Save then sends an empty lastreview element for this entry.
        /// </summary>
        public void UnsetLastReviewDate()
        {
            lastReviewDate = DateTime.MinValue;
            unsetLastReview = true;
            Modify(Changed.Properties);
        }

        /// <summary>
        /// A pending removal wins, then a pending set, then the server's date. An unset event gives
        /// false and DateTime.MinValue.
        /// </summary>
        public bool GetEventDate(int eventId, out DateTime date)
        {
            if (removeDates.Contains(eventId))
            {
                date = DateTime.MinValue;
                return false;
            }
            return addDates.TryGetValue(eventId, out date) || eventDates.TryGetValue(eventId, out date);
        }

        public bool IsEventSet(int eventId)
        {
            DateTime date;
            return GetEventDate(eventId, out date);
        }

        public void SetEventDate(int eventId, DateTime date)
        {
            removeDates.Remove(eventId);
            addDates[eventId] = date;
            Modify(Changed.Events);
        }

        public bool RemoveEvent(int eventId)
        {
            if (!IsEventSet(eventId))
                return false;
            addDates.Remove(eventId);
            // Only ids the server reported are queued for removal. An id that was only pending
            // simply drops out of addDates.
            if (eventDates.ContainsKey(eventId) && !removeDates.Contains(eventId))
                removeDates.Add(eventId);
            Modify(Changed.Events);
            return true;
        }

        private string LockToken
        {
            // Looked up on every access. CreateRequest reads it twice, so the lock is fetched
            // twice per request.
            get { EntryLock entryLock = SessionHelper.GetLockForId(Session, EntryId); return entryLock == null ? null : entryLock.LockToken; }
        }

        private HttpRequest CreateRequest(string method)
        {
            HttpRequest request = SessionHelper.CreateRequest(Session, Entry.GetUri(EntryId));
            request.Method = method;
            request.ContentType = "application/xml; charset=\"utf-8\"";
            // When the session holds a lock on the entry, its token goes in an If header.
            if (!string.IsNullOrEmpty(LockToken))
                request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
            return request;
        }

        /// <summary>
        /// Only the requests whose flag is set are sent, in the order properties, trigger, events.
        /// If any one throws, the flags and pending event edits stay, and a later Save resends
        /// every part, including parts already accepted.
        /// </summary>
        public override void Save()
        {
            if (!IsConnected)
                throw new NoConnectionException();
            if ((changed & Changed.Properties) != 0)
            {
                using (HttpRequest request = CreateRequest("PROPPATCH"))
                {
                    using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream()))
                    {
                        writer.WriteStartElement("D", "propertyupdate", "DAV:");
                        writer.WriteAttributeString("xmlns", "LF", null, Ns);
                        writer.WriteStartElement("set", "DAV:");
                        writer.WriteStartElement("prop", "DAV:");
                        // An inherited value is written as 0, whatever id is stored.
                        writer.WriteElementString("coffcritid", Ns, cutoffCriterionInherited ? "0" : cutoffCriterionId.ToString(CultureInfo.InvariantCulture));
                        writer.WriteElementString("dispschedid", Ns, dispositionScheduleInherited ? "0" : dispositionScheduleId.ToString(CultureInfo.InvariantCulture));
                        // DateTime.MinValue means no filing date, so the element is left out.
                        if (filingDate != DateTime.MinValue)
                            writer.WriteElementString("filingdate", Ns, filingDate.ToString("r", CultureInfo.InvariantCulture));
                        // An empty value is written when the date was unset or was never set.
                        writer.WriteElementString("lastreview", Ns, unsetLastReview || lastReviewDate == DateTime.MinValue ? string.Empty : lastReviewDate.ToString("r", CultureInfo.InvariantCulture));
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                    {
                        // PROPPATCH answers with a 207 multistatus. A failure on a single property
                        // shows up only inside that body.
                        if (response.StatusCode != 207)
                            throw ProtocolUtil.DecodeError(response);
                        ProtocolUtil.CheckMultiStatusError(response);
                    }
                }
            }
            if ((changed & Changed.Trigger) != 0)
            {
                using (HttpRequest request = CreateRequest("XLFSETTRIGGER"))
                {
                    using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream()))
                    {
                        writer.WriteStartElement("LF", "settrigger", Ns);
                        // "F" with no date clears the trigger. DateTime.MinValue stands for no
                        // trigger.
                        writer.WriteAttributeString("isset", triggerDate != DateTime.MinValue ? "T" : "F");
                        if (triggerDate != DateTime.MinValue)
                            writer.WriteAttributeString("triggerdate", triggerDate.ToString("r", CultureInfo.InvariantCulture));
                        writer.WriteEndElement();
                    }
                    SendNoContent(request);
                }
            }
            if ((changed & Changed.Events) != 0)
            {
                using (HttpRequest request = CreateRequest("XLFSETEVENT"))
                {
                    using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream()))
                    {
                        writer.WriteStartElement("LF", "setevents", Ns);
                        // Removals are written before additions. The two id sets are disjoint, so
                        // no id appears twice.
                        foreach (int eventId in removeDates)
                        {
                            writer.WriteStartElement("LF", "setevent", Ns);
                            writer.WriteAttributeString("id", eventId.ToString(CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("isset", "F");
                            writer.WriteEndElement();
                        }
                        foreach (KeyValuePair<int, DateTime> pair in addDates)
                        {
                            writer.WriteStartElement("LF", "setevent", Ns);
                            writer.WriteAttributeString("id", pair.Key.ToString(CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("isset", "T");
                            writer.WriteAttributeString("eventdate", pair.Value.ToString("r", CultureInfo.InvariantCulture));
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    SendNoContent(request);
                }
                // The local event dates are updated only after SendNoContent saw 204. On any other
                // status it throws and the pending edits are kept.
                foreach (int eventId in removeDates)
                    eventDates.Remove(eventId);
                foreach (KeyValuePair<int, DateTime> pair in addDates)
                    eventDates[pair.Key] = pair.Value;
                addDates.Clear();
                removeDates.Clear();
            }
            // The flags are cleared only after every selected request succeeded.
            changed = Changed.None;
            ClearPending();
        }

        private void SendNoContent(HttpRequest request)
        {
            using (HttpResponse response = SessionHelper.SendRequest(Session, request))
            {
                if (response.StatusCode != 204)
                    throw ProtocolUtil.DecodeError(response);
            }
        }

        /// <summary>
        /// With keepChanges false, all pending edits are dropped before reading. With true, edited
        /// property values, a pending trigger and pending event edits survive the reload.
        /// </summary>
        public override void Refresh(bool keepChanges)
        {
            if (!IsConnected)
                throw new NoConnectionException();
            if (!keepChanges)
            {
                changed = Changed.None;
                addDates.Clear();
                removeDates.Clear();
            }
            using (HttpRequest request = CreateRequest("PROPFIND"))
            {
                // Depth 0 asks for the entry itself only, not its children.
                request.Headers.Add("Depth", "0");
                using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream()))
                {
                    writer.WriteStartElement("D", "propfind", "DAV:");
                    writer.WriteAttributeString("xmlns", "LF", null, Ns);
                    writer.WriteStartElement("D", "prop", "DAV:");
                    foreach (string name in new[] { "recordfolderid", "iscutoff", "indivcutoff", "locationid", "rmstate", "iseligcutoff",
                        "iseligdisp", "dispschedid", "activeschedid", "coffcritid", "filingdate", "cutoffelig", "cutoffdate",
                        "finalelig", "finaldate", "triggerdate", "eventdate", "isdispositioned", "lastreview", "nextreview",
                        "reviewer", "transferred", "eventtypes", "transfers" })
                        writer.WriteElementString(name, Ns, null);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != 207)
                        throw ProtocolUtil.DecodeError(response);
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                        FromXml(reader, keepChanges);
                }
            }
        }

        private static DateTime ParseDate(string value)
        {
            DateTime date;
            // A failed parse leaves DateTime.MinValue, so an unreadable or missing date reads as
            // unset. Values without a zone are taken as local time.
            DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date);
            return date;
        }

        private static bool ParseFlag(string value)
        {
            // Anything other than "0" or "F" counts as true, including "T", "1" and any other
            // text.
            return value != "0" && value != "F";
        }

        private void FromXml(XmlReader reader, bool keepChanges)
        {
            if (!reader.ReadToFollowing("prop", "DAV:"))
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            // When any property edit is pending, all four editable fields (schedule, criterion,
            // filing date, last review) keep their local values, even the ones not edited.
            bool keep = keepChanges && (changed & Changed.Properties) != 0;
            // Event dates and transfers are rebuilt from the response. Pending addDates and
            // removeDates are left alone, so they still overlay the fresh data.
            eventDates.Clear();
            transfers.Clear();
            int depth = reader.Depth;
            // Stops at the end of the DAV prop element, which is found by depth.
            while (reader.Read() && reader.Depth > depth)
            {
                if (reader.NodeType != XmlNodeType.Element || reader.NamespaceURI != Ns)
                    continue;
                string name = reader.LocalName;
                if (name == "eventtypes" || name == "transfers")
                {
                    // An empty list element has no end tag. Reading into it would step past it
                    // into the next property.
                    if (reader.IsEmptyElement)
                        continue;
                    int listDepth = reader.Depth;
                    while (reader.Read() && reader.Depth > listDepth)
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                            continue;
                        if (reader.LocalName == "setevent")
                        {
                            // An event without an id throws, whereas a transfer without an id gets
                            // 0.
                            eventDates[XmlConvert.ToInt32(reader.GetAttribute("id"))] = ParseDate(reader.GetAttribute("eventdate"));
                        }
                        else if (reader.LocalName == "transfer")
                        {
                            TransferDate transfer = new TransferDate();
                            transfer.TransferId = XmlConvert.ToInt32(reader.GetAttribute("id") ?? "0");
                            transfer.Date = ParseDate(reader.GetAttribute("transferdate"));
                            transfer.EligibleDate = ParseDate(reader.GetAttribute("transferelig"));
                            // Only "T" or "1" count as transferred here, a narrower test than
                            // ParseFlag.
                            transfer.Transferred = reader.GetAttribute("transfered") == "T" || reader.GetAttribute("transfered") == "1";
                            transfers.Add(transfer);
                        }
                    }
                    continue;
                }
                // An empty value leaves the property at whatever it held before.
                string value = reader.ReadString();
                if (string.IsNullOrEmpty(value))
                    continue;
                switch (name)
                {
                    case "recordfolderid": RecordFolderId = XmlConvert.ToInt32(value); break;
                    case "iscutoff": IsCutoff = ParseFlag(value); break;
                    case "indivcutoff": IsIndividuallyCutoff = ParseFlag(value); break;
                    case "locationid": LocationId = XmlConvert.ToInt32(value); break;
                    case "rmstate": DispositionState = ProtocolUtil.ConvertToDispositionState(value); break;
                    case "iseligcutoff": IsEligibleForCutoff = ParseFlag(value); break;
                    case "iseligdisp": IsEligibleForFinalDisposition = ParseFlag(value); break;
                    case "activeschedid": ActiveDispositionScheduleId = XmlConvert.ToInt32(value); break;
                    case "cutoffelig": CutoffEligibility = ParseDate(value); break;
                    case "cutoffdate": CutoffDate = ParseDate(value); break;
                    case "finalelig": FinalDispositionEligibility = ParseDate(value); break;
                    case "finaldate": DispositionConfirmationDate = ParseDate(value); break;
                    case "eventdate": CriticalEventDate = ParseDate(value); break;
                    case "isdispositioned": IsLastFinalDispositionActionProcessed = ParseFlag(value); break;
                    case "nextreview": NextReviewDate = ParseDate(value); break;
                    case "reviewer": Reviewer = value; break;
                    case "transferred": IsTransferred = ParseFlag(value); break;
                    case "triggerdate":
                        // A pending trigger date is not overwritten. After Refresh(false) the flag
                        // is already cleared, so the server's value is taken.
                        if ((changed & Changed.Trigger) == 0)
                            triggerDate = ParseDate(value);
                        break;
                    case "dispschedid":
                        if (!keep)
                        {
                            dispositionScheduleId = XmlConvert.ToInt32(value);
                            dispositionScheduleInherited = dispositionScheduleId == 0;
                        }
                        break;
                    case "coffcritid":
                        if (!keep)
                        {
                            cutoffCriterionId = XmlConvert.ToInt32(value);
                            cutoffCriterionInherited = cutoffCriterionId == 0;
                        }
                        break;
                    case "filingdate":
                        if (!keep)
                            filingDate = ParseDate(value);
                        break;
                    case "lastreview":
                        if (!keep)
                            lastReviewDate = ParseDate(value);
                        break;
                }
            }
        }
    }
}
