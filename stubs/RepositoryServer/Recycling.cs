// Stand-in for the repository server: the recycle bin ("/+LF/recyclebin"). A deleted entry (with
// what a folder holds) leaves the tree for the bin, keeping its contents, where it was and who
// deleted it. XREPORT lists the bin (sorted, windowed by offset and count, optionally one deleter's
// entries), MOVE restores an entry to where it was or to a Destination path, DELETE purges one
// entry or all ("all", optionally one deleter's) for good.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    public class RecycledEntry
    {
        public int OriginalParentId;
        public string OriginalPath;
        public string DeleterSid;
        public string DeleterName;
        public DateTime DeletedUtc;
        public List<Entry> Entries = new List<Entry>();   // the deleted entry first, then what it held
    }

    public partial class StoreData
    {
        public List<RecycledEntry> Recycled = new List<RecycledEntry>();
    }

    public static class Recycling
    {
        private static Store Store
        {
            get { return Program.Store; }
        }

        /// <summary>Moves an entry and what it holds out of the tree into the recycle bin.</summary>
        public static void Recycle(Session session, Entry entry)
        {
            List<Entry> subtree = Store.Data.Entries.Where(e => e == entry || Store.IsAncestor(entry, e)).OrderBy(e => e == entry ? 0 : 1).ToList();
            Store.Data.Recycled.Add(new RecycledEntry
            {
                OriginalParentId = entry.ParentId,
                OriginalPath = Store.ProtocolPath(Store.Get(entry.ParentId)),
                DeleterSid = session.Account.Sid,
                DeleterName = session.Account.Name,
                DeletedUtc = DateTime.UtcNow,
                Entries = subtree,
            });
            foreach (Entry e in subtree)
                Store.Data.Entries.Remove(e);
            Store.Data.Links.RemoveAll(l => subtree.Any(e => e.Id == l.SourceId || e.Id == l.TargetId));
            Store.Reindex();
        }

        public static void Handle(Context c, List<string> rest)
        {
            if (c.Method == "XREPORT" || (c.Method == "GET" && rest.Count == 1))
            {
                List(c);
                return;
            }
            if (rest.Count < 2)
                throw new ServerError(400, ServerError.InvalidArgument);
            if (rest[1] == "all" && c.Method == "DELETE")
            {
                string sid = c.Query["sid"];
                foreach (RecycledEntry recycled in Store.Data.Recycled.Where(r => (sid == null || r.DeleterSid == sid) && Mine(c, r)).ToList())
                    Purge(recycled);
                Store.Save();
                c.Send(200);
                return;
            }
            int id;
            Guid uuid;
            RecycledEntry found = Store.Data.Recycled.FirstOrDefault(r =>
                (int.TryParse(rest[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out id) && r.Entries[0].Id == id)
                || (Guid.TryParse(rest[1], out uuid) && r.Entries[0].Uuid == uuid));
            if (found == null)
                throw new ServerError(404, ServerError.NotFound, "Not in the recycle bin: " + rest[1]);
            if (!Mine(c, found))
                throw new ServerError(403, ServerError.AccessDenied, "Only the deleter or an administrator may handle this entry.");
            if (c.Method == "DELETE")
                Purge(found);
            else if (c.Method == "MOVE")
                Restore(c, found);
            else
                throw new ServerError(405, ServerError.InvalidArgument);
            Store.Save();
            c.Send(200);
        }

        /// <summary>A session may handle what it deleted; the administrator may handle everything.</summary>
        private static bool Mine(Context c, RecycledEntry recycled)
        {
            return recycled.DeleterSid == c.Session.Account.Sid || string.Equals(c.Session.Account.Name, "admin", StringComparison.OrdinalIgnoreCase);
        }

        private static void Purge(RecycledEntry recycled)
        {
            Store.Data.Recycled.Remove(recycled);
            Store.Data.Entries.AddRange(recycled.Entries);
            Store.Reindex();
            Store.Remove(recycled.Entries[0]);
        }

        private static void Restore(Context c, RecycledEntry recycled)
        {
            Entry top = recycled.Entries[0];
            Entry parent = Store.Get(recycled.OriginalParentId);
            string destination = c.Header("Destination");
            if (!string.IsNullOrEmpty(destination))
            {
                List<string> names = Program.EntryNames(Program.Segments(new Uri(new Uri("http://host/"), destination).AbsolutePath));
                if (names.Count > 0 && names[0] == "lf")
                    names.RemoveAt(0);
                if (names.Count == 0)
                    throw new ServerError(400, ServerError.InvalidArgument, "No destination name.");
                top.Name = names[names.Count - 1];
                parent = Store.Resolve(names.Take(names.Count - 1).ToList());
            }
            if (parent == null || parent.Type != 1)
                throw new ServerError(409, ServerError.NotFound, "The folder to restore into is gone.");
            if (Store.Child(parent.Id, top.Name) != null)
                throw new ServerError(409, ServerError.Duplicate, "An entry of that name exists.");
            Security.Demand(c.Session, parent, top.Type == 1 ? "create-folder" : "create-document");
            top.ParentId = parent.Id;
            Store.Data.Recycled.Remove(recycled);
            Store.Data.Entries.AddRange(recycled.Entries);
            Store.Reindex();
        }

        private static void List(Context c)
        {
            string sid = c.Query["sid"];
            IEnumerable<RecycledEntry> all = Store.Data.Recycled.Where(r => sid == null || r.DeleterSid == sid);
            Func<RecycledEntry, object> key;
            switch (c.Query["sort"])
            {
                case "tocid": key = r => r.Entries[0].Id; break;
                case "path": key = r => r.OriginalPath; break;
                case "deleted": key = r => r.DeletedUtc; break;
                case "created": key = r => r.Entries[0].CreatedUtc; break;
                case "deleter": key = r => r.DeleterName; break;
                case "etype": key = r => r.Entries[0].Type; break;
                default: key = r => r.Entries[0].Name; break;
            }
            List<RecycledEntry> sorted = (c.Query["order"] == "desc" ? all.OrderByDescending(key) : all.OrderBy(key)).ToList();
            int offset = int.Parse(c.Query["offset"] ?? "0", CultureInfo.InvariantCulture);
            int count = int.Parse(c.Query["count"] ?? "500", CultureInfo.InvariantCulture);
            c.ResponseHeaders["X-LF-RowCount"] = sorted.Count.ToString(CultureInfo.InvariantCulture);
            XElement list = new XElement("entries", sorted.Skip(offset).Take(count).Select(r =>
            {
                Entry e = r.Entries[0];
                return new XElement("entry", new XAttribute("path", r.OriginalPath), new XAttribute("entryname", e.Name), new XAttribute("tocid", e.Id),
                    new XAttribute("uuid", e.Uuid), new XAttribute("etype", e.Type), new XAttribute("created", Values.Rfc1123(e.CreatedUtc)),
                    new XAttribute("deleted", Values.Rfc1123(r.DeletedUtc)), new XAttribute("sid", r.DeleterSid), new XAttribute("username", r.DeleterName),
                    new XAttribute("edocmime", e.EdocMime ?? ""), new XAttribute("extension", e.Extension ?? ""), new XAttribute("doctype", 7),
                    new XAttribute("page-count", e.Pages.Count), new XAttribute("size", e.EdocSize));
            }));
            // The listing reader takes exactly this content type.
            c.Send(200, System.Text.Encoding.UTF8.GetBytes(list.ToString(SaveOptions.DisableFormatting)), "application/xml");
        }
    }
}
