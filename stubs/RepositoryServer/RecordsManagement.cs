// Stand-in for the repository server: records management. Event types ("/+LF/event"), cutoff
// criteria ("/+LF/coffcrit"), disposition schedules ("/+LF/dispsched", with their transfers) and
// calendar cycles ("/+LF/calcycle", named by their code: the months, or days of the week, that end
// their periods) are kept as the client describes them: POST creates (the answer carries the id),
// PUT changes, GET reads one or lists them ("?l=1"), DELETE removes; the administrator manages
// them. A folder is made a record folder with "POST ?setrecord=setrecfolder"; its retention
// properties (schedule, criterion, filing date, authority, closed, permanent) are read with
// PROPFIND and set with PROPPATCH, event dates with XLFSETEVENT and the trigger date with
// XLFSETTRIGGER. The rest is worked out from those: a record folder is eligible for cutoff when its
// criterion's events are set (type E; any or all of them), when it was filed (T: at the end of its
// cycle's period when it names one; I: plus the interval in months), or both (N, R), else at its
// trigger date (XLFCALCCOFFELIG works it out for event dates given); XLFCUTOFF cuts it off then and
// closes it. After cutoff each transfer of its schedule falls due its retention months later
// (XLFCALCXFERDATES; XLFTRANSFER confirms one and moves the folder to the transfer's location), and
// final disposition its schedule's retention months later (XLFCALCDISPELIG; XLFDISPOSE destroys
// what the folder holds, or accessions it to the schedule's location). A record folder's next
// review falls at the end of its review cycle's period after a given date (XLFCALCREVIEWDATE).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    /// <summary>An event type, cutoff criterion or disposition schedule, as the client sent it.</summary>
    public class RecordDef
    {
        public string Kind;
        public int Id;
        public string Name;
        public string Xml;
    }

    public class EventDate
    {
        public int EventId;
        public DateTime DateUtc;
    }

    /// <summary>A record folder's retention properties and where it stands.</summary>
    public class RecordFolder
    {
        public int EntryId;
        public int DispSchedId, CoffCritId, ReviewCycleId, LocationId;
        public string Authority = "";
        public DateTime FilingUtc;
        public bool Closed, Permanent, Disposed;
        public DateTime? TriggerUtc, CutoffUtc, DisposedUtc;
        public List<EventDate> Events = new List<EventDate>();
        public List<int> Transferred = new List<int>();
    }

    public partial class StoreData
    {
        public List<RecordDef> RecordDefinitions = new List<RecordDef>();
        public List<RecordFolder> RecordFolders = new List<RecordFolder>();
        public int NextTransferId = 1;
    }

    public static class RecordsManagement
    {
        private const uint NotEligible = 9271;

        /// <summary>The element each kind is written in, and the error a taken name gives (the client renames on it).</summary>
        private static readonly Dictionary<string, Tuple<string, uint>> Kinds = new Dictionary<string, Tuple<string, uint>>
        {
            { "event", Tuple.Create("eventtype", 9204u) }, { "coffcrit", Tuple.Create("coffcrit", 9201u) }, { "dispsched", Tuple.Create("dispsched", 9201u) },
            { "calcycle", Tuple.Create("calcycle", 9201u) },
        };

        private static readonly string[] RecordVerbs =
        {
            "XLFSETEVENT", "XLFSETTRIGGER", "XLFCUTOFF", "XLFUNCUTOFF", "XLFTRANSFER", "XLFDISPOSE", "XLFCALCCOFFELIG", "XLFCALCDISPELIG", "XLFCALCXFERDATES",
            "XLFCALCREVIEWDATE",
        };

        private static readonly string[] FolderProperties = { "dispschedid", "coffcritid", "reviewcycleid", "filingdate", "authority", "isclosed", "permanent" };

        private static Store Store
        {
            get { return Program.Store; }
        }

        private static string Date(DateTime? utc)
        {
            return utc == null ? null : utc.Value.ToString("r", CultureInfo.InvariantCulture);
        }

        private static DateTime ParseDate(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        #region definitions

        public static bool IsDefinition(string service)
        {
            return Kinds.ContainsKey(service);
        }

        private static XElement Xml(RecordDef definition)
        {
            XElement element = XElement.Parse(definition.Xml);
            element.SetAttributeValue("id", definition.Id);
            return element;
        }

        private static XElement Definition(string kind, int id)
        {
            RecordDef definition = Store.Data.RecordDefinitions.FirstOrDefault(d => d.Kind == kind && d.Id == id);
            return definition == null ? null : Xml(definition);
        }

        public static void HandleDefinition(Context c, string kind, List<string> rest)
        {
            int id;
            List<RecordDef> all = Store.Data.RecordDefinitions.Where(d => d.Kind == kind).ToList();
            RecordDef definition = rest.Count > 1 ? all.FirstOrDefault(d => string.Equals(d.Name, rest[1], StringComparison.OrdinalIgnoreCase))
                : int.TryParse(c.Query["id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? all.FirstOrDefault(d => d.Id == id) : null;
            bool named = rest.Count > 1 || c.Query["id"] != null;
            if (c.Method != "GET" && !string.Equals(c.Session.Account.Name, "admin", StringComparison.OrdinalIgnoreCase))
                throw new ServerError(403, ServerError.AccessDenied, "Only the administrator manages records definitions.");
            if (c.Method == "GET" && !named)
            {
                c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations(), all.Select(Xml)));
                return;
            }
            if (c.Method == "POST" || c.Method == "PUT")
            {
                XElement body = c.Xml().Root;
                if (body.Name.LocalName != Kinds[kind].Item1)
                    throw new ServerError(400, ServerError.InvalidArgument, "Expected " + Kinds[kind].Item1 + ".");
                string name = (string)body.Attribute("name") ?? (string)body.Attribute("code");
                if (c.Method == "POST")
                {
                    if (string.IsNullOrEmpty(name) || all.Any(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)))
                        throw new ServerError(409, Kinds[kind].Item2, "A " + Kinds[kind].Item1 + " of that name exists.");
                    definition = new RecordDef { Kind = kind, Id = all.Select(d => d.Id).DefaultIfEmpty(0).Max() + 1 };
                    Store.Data.RecordDefinitions.Add(definition);
                }
                else if (definition == null)
                    throw new ServerError(404, ServerError.NotFound, "No such " + Kinds[kind].Item1 + ".");
                // A schedule's new transfers get their ids here.
                foreach (XElement transfer in body.Descendants().Where(x => x.Name.LocalName == "transfer" && ((int?)x.Attribute("id") ?? 0) == 0))
                    transfer.SetAttributeValue("id", Store.Data.NextTransferId++);
                definition.Name = name ?? definition.Name;
                definition.Xml = body.ToString(SaveOptions.DisableFormatting);
                Store.Save();
                c.SendXml(200, Xml(definition));
                return;
            }
            if (definition == null)
                throw new ServerError(404, ServerError.NotFound, "No such " + Kinds[kind].Item1 + ".");
            switch (c.Method)
            {
                case "GET":
                    c.SendXml(200, Xml(definition));
                    return;
                case "DELETE":
                    if (kind != "event" && Store.Data.RecordFolders.Any(r => (kind == "dispsched" ? r.DispSchedId : r.CoffCritId) == definition.Id))
                        throw new ServerError(409, ServerError.InvalidArgument, "A record folder uses it.");
                    Store.Data.RecordDefinitions.Remove(definition);
                    Store.Save();
                    c.Send(200);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        #endregion

        #region what a record folder's dates come to

        private static DateTime? EventDateOf(RecordFolder record, IList<EventDate> events)
        {
            XElement criterion = Definition("coffcrit", record.CoffCritId);
            if (criterion == null)
                return null;
            XElement refs = criterion.Elements().FirstOrDefault(x => x.Name.LocalName == "eventtypes");
            List<int> wanted = refs == null ? new List<int>() : refs.Elements().Select(x => (int)x.Attribute("id")).ToList();
            List<DateTime> set = events.Where(e => wanted.Contains(e.EventId)).Select(e => e.DateUtc).ToList();
            if (wanted.Count == 0 || set.Count == 0)
                return null;
            if (refs != null && (string)refs.Attribute("triggerwithany") == "T")
                return set.Min();
            return set.Count == wanted.Count ? set.Max() : (DateTime?)null;
        }

        /// <summary>When the folder may be cut off, by its criterion's type; null when it can't be yet.</summary>
        private static DateTime? CutoffEligibility(RecordFolder record, IList<EventDate> events)
        {
            XElement criterion = Definition("coffcrit", record.CoffCritId);
            if (criterion == null)
                return null;
            DateTime filed = record.FilingUtc.AddMonths((int?)criterion.Attribute("interval") ?? 0);
            DateTime? happened = EventDateOf(record, events);
            switch ((string)criterion.Attribute("type"))
            {
                case "E":
                    return happened;
                case "T":
                    return EndOfPeriod((int?)criterion.Attribute("cycle") ?? 0, record.FilingUtc) ?? record.FilingUtc;
                case "I":
                    return filed;
                case "N":
                case "R":
                    return happened == null ? null : (DateTime?)new DateTime(Math.Max(happened.Value.Ticks, filed.Ticks), DateTimeKind.Utc);
                default:
                    return record.TriggerUtc;
            }
        }

        /// <summary>The first day after the date that a period of the calendar cycle ends on (a listed month's first day, or a listed weekday).</summary>
        private static DateTime? EndOfPeriod(int cycleId, DateTime after)
        {
            XElement cycle = Definition("calcycle", cycleId);
            if (cycle == null)
                return null;
            List<int> ends = cycle.Descendants().Where(x => x.Name.LocalName == "calperiod").Select(x => (int)x.Attribute("ord")).ToList();
            bool yearly = (string)cycle.Attribute("type") == "Y";
            for (int step = 1; step <= 12; step++)
            {
                DateTime date = yearly ? new DateTime(after.Year, after.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(step) : after.Date.AddDays(step);
                if (ends.Contains(yearly ? date.Month : (int)date.DayOfWeek))
                    return date;
            }
            return null;
        }

        private static XElement Schedule(RecordFolder record)
        {
            return Definition("dispsched", record.DispSchedId);
        }

        private static DateTime? FinalEligibility(RecordFolder record, DateTime? cutoff)
        {
            XElement schedule = Schedule(record);
            return schedule == null || cutoff == null || record.Permanent ? null : (DateTime?)cutoff.Value.AddMonths((int?)schedule.Attribute("retention") ?? 0);
        }

        /// <summary>The schedule's transfers with the date each falls due after the cutoff.</summary>
        private static List<Tuple<XElement, DateTime>> TransferDates(RecordFolder record, DateTime cutoff)
        {
            XElement schedule = Schedule(record);
            return schedule == null ? new List<Tuple<XElement, DateTime>>() : schedule.Descendants().Where(x => x.Name.LocalName == "transfer")
                .Select(t => Tuple.Create(t, cutoff.AddMonths((int?)t.Attribute("retention") ?? 0))).ToList();
        }

        private static bool Due(DateTime? date)
        {
            return date != null && date.Value <= DateTime.UtcNow;
        }

        private static string State(RecordFolder record)
        {
            if (record.Disposed)
                return "finaldisp";
            if (record.CutoffUtc != null && Due(FinalEligibility(record, record.CutoffUtc)))
                return "eligdisp";
            if (record.Transferred.Count > 0)
                return "transferred";
            if (record.CutoffUtc != null)
                return "retention";
            return record.Closed ? "closed" : "open";
        }

        #endregion

        /// <summary>The record folder an entry is in (or is), else null.</summary>
        public static RecordFolder RecordFolderOf(Entry entry)
        {
            for (Entry e = entry; e != null; e = e.Id == 1 ? null : Store.Get(e.ParentId))
            {
                RecordFolder record = Store.Data.RecordFolders.FirstOrDefault(r => r.EntryId == e.Id);
                if (record != null)
                    return record;
            }
            return null;
        }

        /// <summary>Answers a records request on an entry; false when the request is none.</summary>
        public static bool Handle(Context c, Entry entry)
        {
            string setRecord = c.Method == "POST" ? c.Query["setrecord"] : null;
            if (setRecord != null)
            {
                Security.Demand(c.Session, entry, Security.WriteProperties);
                if (entry.Type != 1)
                    throw new ServerError(400, ServerError.InvalidArgument, "Only a folder can be a record folder.");
                Store.Data.RecordFolders.RemoveAll(r => r.EntryId == entry.Id);
                if (setRecord == "setrecfolder")
                    Store.Data.RecordFolders.Add(new RecordFolder { EntryId = entry.Id, FilingUtc = DateTime.UtcNow });
                Store.Save();
                c.Send(204);
                return true;
            }
            RecordFolder record = Store.Data.RecordFolders.FirstOrDefault(r => r.EntryId == entry.Id);
            bool recordVerb = RecordVerbs.Contains(c.Method);
            if (!recordVerb && c.Method != "PROPFIND" && c.Method != "PROPPATCH")
                return false;
            XDocument body = c.Xml();
            HashSet<string> named = new HashSet<string>(body == null ? Enumerable.Empty<string>() : body.Descendants().Select(x => x.Name.LocalName));
            if (!recordVerb && !(c.Method == "PROPFIND" && named.Contains("rmstate")) && !(c.Method == "PROPPATCH" && FolderProperties.Any(named.Contains)))
                return false;
            if (record == null)
                throw new ServerError(400, ServerError.InvalidArgument, "The entry is not a record folder.");
            Security.Demand(c.Session, entry, c.Method == "PROPFIND" || c.Method.StartsWith("XLFCALC", StringComparison.Ordinal) ? Security.Read : Security.WriteProperties);
            switch (c.Method)
            {
                case "PROPFIND":
                    c.SendXml(207, MultiStatus(entry, Properties(record)));
                    return true;
                case "PROPPATCH":
                    foreach (XElement prop in body.Descendants().Where(x => FolderProperties.Contains(x.Name.LocalName)))
                        SetProperty(record, prop.Name.LocalName, prop.Value);
                    break;
                case "XLFSETEVENT":
                    foreach (XElement set in body.Descendants().Where(x => x.Name.LocalName == "setevent"))
                    {
                        record.Events.RemoveAll(e => e.EventId == (int)set.Attribute("id"));
                        if ((string)set.Attribute("isset") == "T")
                            record.Events.Add(new EventDate { EventId = (int)set.Attribute("id"), DateUtc = ParseDate((string)set.Attribute("eventdate")) });
                    }
                    break;
                case "XLFSETTRIGGER":
                    record.TriggerUtc = (string)body.Root.Attribute("isset") == "T" ? ParseDate((string)body.Root.Attribute("triggerdate")) : (DateTime?)null;
                    break;
                case "XLFCUTOFF":
                    if (record.CutoffUtc != null || !Due(CutoffEligibility(record, record.Events)))
                        throw new ServerError(409, NotEligible, "The record folder is not eligible for cutoff.");
                    record.CutoffUtc = DateTime.UtcNow;
                    record.Closed = true;
                    break;
                case "XLFUNCUTOFF":
                    if (record.CutoffUtc == null || record.Disposed || record.Transferred.Count > 0)
                        throw new ServerError(409, NotEligible, "The record folder is not cut off, or is transferred or disposed of.");
                    record.CutoffUtc = null;
                    break;
                case "XLFTRANSFER":
                    int transferId = int.Parse(c.Header("X-LF-TransferID") ?? "0", CultureInfo.InvariantCulture);
                    Tuple<XElement, DateTime> transfer = record.CutoffUtc == null ? null
                        : TransferDates(record, record.CutoffUtc.Value).FirstOrDefault(t => (int)t.Item1.Attribute("id") == transferId);
                    if (transfer == null || !Due(transfer.Item2) || record.Transferred.Contains(transferId) || record.Disposed)
                        throw new ServerError(409, NotEligible, "The record folder is not eligible for that transfer.");
                    record.Transferred.Add(transferId);
                    record.LocationId = (int)transfer.Item1.Attribute("locationid");
                    break;
                case "XLFDISPOSE":
                    Dispose(record, entry);
                    break;
                case "XLFCALCDISPELIG":
                    c.SendXml(200, new XElement(Ns.Cr + "finalelig", Ns.Declarations(), Date(FinalEligibility(record, CutoffFrom(record, body.Root)) ?? DateTime.MaxValue)));
                    return true;
                case "XLFCALCREVIEWDATE":
                    c.SendXml(200, new XElement(Ns.Cr + "reviewdate", Ns.Declarations(), Date(EndOfPeriod(record.ReviewCycleId, ParseDate(body.Root.Value)) ?? DateTime.MaxValue)));
                    return true;
                case "XLFCALCCOFFELIG":
                    c.SendXml(200, new XElement(Ns.Cr + "cutoffelig", Ns.Declarations(), Date(CutoffFrom(record, body.Root) ?? DateTime.MaxValue)));
                    return true;
                case "XLFCALCXFERDATES":
                    DateTime? cutoff = CutoffFrom(record, body.Root);
                    List<Tuple<XElement, DateTime>> dates = cutoff == null ? new List<Tuple<XElement, DateTime>>() : TransferDates(record, cutoff.Value);
                    c.SendXml(200, new XElement(Ns.Cr + "transfers", Ns.Declarations(), new XAttribute("transfer-count", dates.Count),
                        dates.Select((t, i) => new XElement(Ns.Cr + "transfer", new XAttribute("id", (int)t.Item1.Attribute("id")), new XAttribute("transfernum", i + 1),
                            new XAttribute("transferdate", Date(t.Item2))))));
                    return true;
            }
            Store.Save();
            if (c.Method == "PROPPATCH")
                c.SendXml(207, MultiStatus(entry, null));
            else
                c.Send(204);
            return true;
        }

        /// <summary>The cutoff date a calculation starts from: given, or worked out from the event dates given.</summary>
        private static DateTime? CutoffFrom(RecordFolder record, XElement request)
        {
            if (request.Name.LocalName == "cutoffdate")
                return ParseDate(request.Value);
            return CutoffEligibility(record, request.Elements().Select(x => new EventDate { EventId = (int)x.Attribute("eventtypeid"), DateUtc = ParseDate((string)x.Attribute("eventdate")) }).ToList());
        }

        private static void SetProperty(RecordFolder record, string name, string value)
        {
            switch (name)
            {
                case "dispschedid":
                    record.DispSchedId = int.Parse(value, CultureInfo.InvariantCulture);
                    if (record.DispSchedId != 0 && Definition("dispsched", record.DispSchedId) == null)
                        throw new ServerError(404, ServerError.NotFound, "No such disposition schedule.");
                    return;
                case "coffcritid":
                    record.CoffCritId = int.Parse(value, CultureInfo.InvariantCulture);
                    if (record.CoffCritId != 0 && Definition("coffcrit", record.CoffCritId) == null)
                        throw new ServerError(404, ServerError.NotFound, "No such cutoff criterion.");
                    return;
                case "reviewcycleid":
                    record.ReviewCycleId = int.Parse(value, CultureInfo.InvariantCulture);
                    return;
                case "filingdate":
                    record.FilingUtc = ParseDate(value);
                    return;
                case "authority":
                    record.Authority = value;
                    return;
                case "isclosed":
                    record.Closed = value == "T";
                    return;
                case "permanent":
                    record.Permanent = value == "T";
                    return;
            }
        }

        /// <summary>Final disposition: destroying takes what the folder holds; accessioning moves it to the schedule's location.</summary>
        private static void Dispose(RecordFolder record, Entry entry)
        {
            XElement schedule = Schedule(record);
            XElement final = schedule == null ? null : schedule.Elements().FirstOrDefault(x => x.Name.LocalName == "finaldisp");
            string type = final == null ? "N" : (string)final.Attribute("disptype");
            if (record.Disposed || record.CutoffUtc == null || type == "N" || !Due(FinalEligibility(record, record.CutoffUtc)))
                throw new ServerError(409, NotEligible, "The record folder is not eligible for final disposition.");
            if (Freezes.IsFrozen(entry))
                throw new ServerError(403, ServerError.AccessDenied, "The record folder is frozen.");
            if (type == "D")
            {
                foreach (Entry child in Store.Children(entry.Id).ToList())
                    Store.Remove(child);
            }
            else
                record.LocationId = (int?)final.Attribute("locationid") ?? record.LocationId;
            record.Disposed = true;
            record.DisposedUtc = DateTime.UtcNow;
        }

        private static XElement MultiStatus(Entry entry, IEnumerable<XElement> props)
        {
            return new XElement(Ns.Dav + "multistatus", Ns.Declarations(), new XElement(Ns.Dav + "response",
                new XElement(Ns.Dav + "href", "/lf/+LF/entry/" + entry.Id.ToString(CultureInfo.InvariantCulture)),
                new XElement(Ns.Dav + "propstat", new XElement(Ns.Dav + "prop", props), new XElement(Ns.Dav + "status", "HTTP/1.1 200 OK"))));
        }

        private static IEnumerable<XElement> Properties(RecordFolder record)
        {
            DateTime? eligible = CutoffEligibility(record, record.Events), final = FinalEligibility(record, record.CutoffUtc);
            Func<bool, string> flag = value => value ? "T" : "F";
            return new[]
            {
                new XElement(Ns.Cr + "reviewcycleid", record.ReviewCycleId), new XElement(Ns.Cr + "dispschedid", record.DispSchedId),
                new XElement(Ns.Cr + "activeschedid", record.DispSchedId), new XElement(Ns.Cr + "coffcritid", record.CoffCritId),
                new XElement(Ns.Cr + "locationid", record.LocationId), new XElement(Ns.Cr + "authority", record.Authority),
                new XElement(Ns.Cr + "filingdate", Date(record.FilingUtc)), new XElement(Ns.Cr + "isclosed", flag(record.Closed)),
                new XElement(Ns.Cr + "permanent", flag(record.Permanent)), new XElement(Ns.Cr + "rmstate", State(record)),
                new XElement(Ns.Cr + "iseligcutoff", flag(record.CutoffUtc == null && Due(eligible))), new XElement(Ns.Cr + "iscutoff", flag(record.CutoffUtc != null)),
                new XElement(Ns.Cr + "cutoffelig", Date(eligible)), new XElement(Ns.Cr + "cutoffdate", Date(record.CutoffUtc)),
                new XElement(Ns.Cr + "iseligdisp", flag(!record.Disposed && Due(final))), new XElement(Ns.Cr + "finalelig", Date(final)),
                new XElement(Ns.Cr + "finaldate", Date(record.DisposedUtc)), new XElement(Ns.Cr + "isdispositioned", flag(record.Disposed)),
                new XElement(Ns.Cr + "triggerdate", Date(record.TriggerUtc)), new XElement(Ns.Cr + "eventdate", Date(EventDateOf(record, record.Events))),
                new XElement(Ns.Cr + "eventtypes", record.Events.Select(e => new XElement(Ns.Cr + "setevent", new XAttribute("id", e.EventId), new XAttribute("eventdate", Date(e.DateUtc))))),
                new XElement(Ns.Cr + "transfers", record.CutoffUtc == null ? null : TransferDates(record, record.CutoffUtc.Value).Select(t =>
                {
                    int id = (int)t.Item1.Attribute("id");
                    return new XElement(Ns.Cr + "transfer", new XAttribute("id", id), new XAttribute("transferelig", Date(t.Item2)),
                        new XAttribute("transfered", flag(record.Transferred.Contains(id))));
                })),
            };
        }
    }
}
