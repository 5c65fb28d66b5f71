// Stand-in for the repository server: records freezes ("/+LF/freeze" and XLFFREEZE/XLFUNFREEZE on
// an entry). A freeze has a reason and the entries it holds; a frozen entry, and what a frozen
// folder holds, may be read but not changed, moved or deleted until it is unfrozen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    public class FrozenEntryDef
    {
        public int EntryId;
        public DateTime FrozenUtc;
    }

    public class FreezeDef
    {
        public int Id;
        public string Reason;
        public List<FrozenEntryDef> Entries = new List<FrozenEntryDef>();
    }

    public partial class StoreData
    {
        public List<FreezeDef> Freezes = new List<FreezeDef>();
    }

    public static class Freezes
    {
        private static readonly string[] ChangingVerbs = { "PUT", "POST", "DELETE", "PROPPATCH", "MOVE", "LOCK", "ACL" };

        private static Store Store
        {
            get { return Program.Store; }
        }

        /// <summary>Whether the entry or a folder it is in is frozen.</summary>
        public static bool IsFrozen(Entry entry)
        {
            for (Entry e = entry; e != null; e = e.Id == 1 ? null : Store.Get(e.ParentId))
                if (Store.Data.Freezes.Any(f => f.Entries.Any(x => x.EntryId == e.Id)))
                    return true;
            return false;
        }

        /// <summary>Freezes and unfreezes an entry, and refuses a change to a frozen one; true when answered.</summary>
        public static bool Handle(Context c, Entry entry)
        {
            if (c.Method == "XLFFREEZE")
            {
                Security.Demand(c.Session, entry, "freeze-entry");
                string reason = c.Xml().Root.Elements().Where(x => x.Name.LocalName == "reason").Select(x => x.Value).FirstOrDefault() ?? "";
                FreezeDef freeze = Store.Data.Freezes.FirstOrDefault(f => f.Reason == reason);
                if (freeze == null)
                {
                    freeze = new FreezeDef { Id = Store.Data.Freezes.Select(f => f.Id).DefaultIfEmpty(0).Max() + 1, Reason = reason };
                    Store.Data.Freezes.Add(freeze);
                }
                if (!freeze.Entries.Any(x => x.EntryId == entry.Id))
                    freeze.Entries.Add(new FrozenEntryDef { EntryId = entry.Id, FrozenUtc = DateTime.UtcNow });
                Store.Save();
                c.Send(204);
                return true;
            }
            if (c.Method == "XLFUNFREEZE")
            {
                Security.Demand(c.Session, entry, "freeze-entry");
                if (Store.Data.Freezes.Sum(f => f.Entries.RemoveAll(x => x.EntryId == entry.Id)) == 0)
                    throw new ServerError(404, ServerError.NotFound, "The entry is not frozen.");
                Store.Save();
                c.Send(204);
                return true;
            }
            if (ChangingVerbs.Contains(c.Method) && IsFrozen(entry))
                throw new ServerError(403, ServerError.AccessDenied, "The entry is frozen.");
            return false;
        }

        /// <summary>"/+LF/freeze/{reason}" or "?id=N": GET reads a freeze with its entries, DELETE removes it.</summary>
        public static void HandleService(Context c, List<string> rest)
        {
            int id;
            FreezeDef freeze = rest.Count > 1 ? Store.Data.Freezes.FirstOrDefault(f => f.Reason == rest[1])
                : int.TryParse(c.Query["id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? Store.Data.Freezes.FirstOrDefault(f => f.Id == id) : null;
            if (freeze == null)
                throw new ServerError(404, ServerError.NotFound, "No such freeze.");
            switch (c.Method)
            {
                case "GET":
                    c.SendXml(200, new XElement(Ns.Cr + "freeze", Ns.Declarations(), new XAttribute("id", freeze.Id), new XAttribute("reason", freeze.Reason),
                        new XElement(Ns.Cr + "entries", freeze.Entries.Select(x => new XElement(Ns.Cr + "entry", new XAttribute("id", x.EntryId),
                            new XAttribute("frozendate", x.FrozenUtc.ToString("r", CultureInfo.InvariantCulture)))))));
                    return;
                case "DELETE":
                    Store.Data.Freezes.Remove(freeze);
                    Store.Save();
                    c.Send(200);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }
    }
}
