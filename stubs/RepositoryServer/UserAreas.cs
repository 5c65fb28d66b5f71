// Stand-in for the repository server: user areas ("/+LF/uarea"), a user's named lists of entries
// with a comment and free data. POST creates ("Overwrite: F") or changes one (adding and removing
// entries), GET reads one (by name among the session's own, or another's with "sid") or lists the
// session's own (all with "listall", another's with "sid"), DELETE removes one, XREPORT lists its
// entries like a folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    public class UserAreaDef
    {
        public int Id;
        public string Name;
        public string Comment = "";
        public string Data = "";
        public string OwnerSid;
        public List<int> EntryIds = new List<int>();
    }

    public partial class StoreData
    {
        public List<UserAreaDef> UserAreas = new List<UserAreaDef>();
    }

    public static class UserAreas
    {
        private static Store Store
        {
            get { return Program.Store; }
        }

        public static void Handle(Context c, List<string> rest)
        {
            string sid = c.Session.Account.Sid;
            int id;
            UserAreaDef area = rest.Count > 1 ? Store.Data.UserAreas.FirstOrDefault(a => a.OwnerSid == (c.Query["sid"] ?? sid) && a.Name == rest[1])
                : int.TryParse(c.Query["id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? Store.Data.UserAreas.FirstOrDefault(a => a.Id == id) : null;
            bool named = rest.Count > 1 || c.Query["id"] != null;
            if (area != null && area.OwnerSid != sid && !string.Equals(c.Session.Account.Name, "admin", StringComparison.OrdinalIgnoreCase))
                throw new ServerError(403, ServerError.AccessDenied, "Another user's area.");
            if (!named && c.Method == "GET")
            {
                string owner = c.Query["listall"] == "1" ? null : c.Query["sid"] ?? sid;
                c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations(), Store.Data.UserAreas.Where(a => owner == null || a.OwnerSid == owner).Select(a => Xml(a, true))));
                return;
            }
            if (c.Method == "POST")
            {
                Save(c, area, sid);
                return;
            }
            if (area == null)
                throw new ServerError(404, ServerError.NotFound, "No such user area.");
            switch (c.Method)
            {
                case "GET":
                    c.SendXml(200, Xml(area, true));
                    return;
                case "DELETE":
                    Store.Data.UserAreas.Remove(area);
                    Store.Save();
                    c.Send(204);
                    return;
                case "XREPORT":
                    Entries.Report(c, Store.Get(1), area.EntryIds.Select(Store.Get).Where(e => e != null).ToList());
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        private static XElement Xml(UserAreaDef area, bool full)
        {
            XElement element = new XElement(Ns.Cr + "userarea", new XAttribute("id", area.Id));
            if (full)
                element.Add(new XAttribute("name", area.Name), new XAttribute("comment", area.Comment), new XAttribute("userareadata", area.Data), new XAttribute("ownersid", area.OwnerSid));
            return element;
        }

        private static void Save(Context c, UserAreaDef area, string sid)
        {
            XElement body = c.Xml().Root;
            bool create = c.Header("Overwrite") == "F";
            if (create)
            {
                string name = (string)body.Attribute("name");
                if (string.IsNullOrEmpty(name) || Store.Data.UserAreas.Any(a => a.OwnerSid == sid && a.Name == name))
                    throw new ServerError(409, ServerError.Duplicate, "The user has an area of that name.");
                area = new UserAreaDef { Id = Store.Data.UserAreas.Select(a => a.Id).DefaultIfEmpty(0).Max() + 1, Name = name, OwnerSid = sid };
                Store.Data.UserAreas.Add(area);
            }
            else if (area == null)
                throw new ServerError(404, ServerError.NotFound, "No such user area.");
            area.Comment = (string)body.Attribute("comment") ?? area.Comment;
            area.Data = (string)body.Attribute("userareadata") ?? area.Data;
            XElement op = body.Elements().FirstOrDefault(x => x.Name.LocalName == "userareaop");
            if (op != null)
            {
                foreach (int add in Ids(op, "addentry"))
                {
                    if (Store.Get(add) == null)
                        throw new ServerError(404, ServerError.NotFound, "No such entry: " + add);
                    if (!area.EntryIds.Contains(add))
                        area.EntryIds.Add(add);
                }
                area.EntryIds.RemoveAll(Ids(op, "rmentry").Contains);
            }
            Store.Save();
            if (create)
                c.SendXml(201, Xml(area, false));
            else
                c.Send(204);
        }

        private static List<int> Ids(XElement op, string name)
        {
            return op.Elements().Where(x => x.Name.LocalName == name).SelectMany(x => x.Value.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                .Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToList();
        }
    }
}
