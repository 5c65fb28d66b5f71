// Stand-in for the repository server: stamps ("/+LF/stamp"), the images that stamp annotations
// place on pages. A public stamp is everyone's, a personal one its owner's. PUT creates
// ("Overwrite: F") or changes one, GET reads one (by id or kind and name) or lists a kind, DELETE
// removes one. The stamp annotations themselves are kept with the page (see Annotations). A
// document's watermarks are those of the tags assigned to it ("?tag=watermarks").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    public class StampDef
    {
        public int Id;
        public string Name;
        public bool IsPublic;
        public string CustomData = "";
        public string Data = "";
        public string OwnerSid;
    }

    public partial class StoreData
    {
        public List<StampDef> Stamps = new List<StampDef>();
    }

    public static class Stamps
    {
        private static Store Store
        {
            get { return Program.Store; }
        }

        private static XElement Xml(StampDef stamp)
        {
            return new XElement(Ns.Cr + (stamp.IsPublic ? "publicstamp" : "personalstamp"), new XAttribute("name", stamp.Name), new XAttribute("customdata", stamp.CustomData),
                new XElement(Ns.Cr + "id", stamp.Id), new XElement(Ns.Cr + "stampdata", stamp.Data), new XElement(Ns.Cr + "stampownersid", stamp.IsPublic ? "" : stamp.OwnerSid));
        }

        public static void Handle(Context c, List<string> rest)
        {
            string sid = c.Session.Account.Sid;
            string kind = rest.Count > 1 ? rest[1] : null;
            string name = rest.Count > 2 ? rest[2] : null;
            int id;
            Func<StampDef, bool> visible = s => s.IsPublic || s.OwnerSid == sid;
            StampDef stamp = int.TryParse(c.Query["id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out id)
                ? Store.Data.Stamps.FirstOrDefault(s => s.Id == id && visible(s))
                : Store.Data.Stamps.FirstOrDefault(s => s.Name == name && s.IsPublic == (kind == "public") && visible(s));
            if (c.Method == "GET" && name == null && c.Query["id"] == null)
            {
                c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations(), Store.Data.Stamps.Where(s => s.IsPublic == (kind == "public") && visible(s)).Select(Xml)));
                return;
            }
            if (c.Method == "PUT")
            {
                XElement body = c.Xml().Root;
                bool create = c.Header("Overwrite") == "F";
                if (create)
                {
                    stamp = new StampDef { Name = (string)body.Attribute("name") ?? name, IsPublic = body.Name.LocalName == "publicstamp", OwnerSid = sid };
                    if (Store.Data.Stamps.Any(s => s.Name == stamp.Name && s.IsPublic == stamp.IsPublic && visible(s)))
                        throw new ServerError(409, ServerError.Duplicate, "A stamp of that name exists.");
                    stamp.Id = Store.Data.Stamps.Select(s => s.Id).DefaultIfEmpty(0).Max() + 1;
                    Store.Data.Stamps.Add(stamp);
                }
                else if (stamp == null)
                    throw new ServerError(404, ServerError.NotFound, "No such stamp.");
                else if (stamp.IsPublic && !string.Equals(c.Session.Account.Name, "admin", StringComparison.OrdinalIgnoreCase) && stamp.OwnerSid != sid)
                    throw new ServerError(403, ServerError.AccessDenied, "Another user's public stamp.");
                stamp.Name = (string)body.Attribute("name") ?? stamp.Name;
                stamp.CustomData = (string)body.Attribute("customdata") ?? stamp.CustomData;
                stamp.Data = (string)body.Attribute("stampdata") ?? stamp.Data;
                Store.Save();
                if (create)
                    c.SendXml(201, Xml(stamp));
                else
                    c.Send(200);
                return;
            }
            if (stamp == null)
                throw new ServerError(404, ServerError.NotFound, "No such stamp.");
            switch (c.Method)
            {
                case "GET":
                    c.SendXml(200, Xml(stamp));
                    return;
                case "DELETE":
                    Store.Data.Stamps.Remove(stamp);
                    Store.Save();
                    c.Send(200);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        /// <summary>"?tag=watermarks" on a document: the watermarks of the tags assigned to it; false for other requests.</summary>
        public static bool Watermarks(Context c, Entry entry)
        {
            if (c.Method != "GET" || c.Query["tag"] != "watermarks")
                return false;
            c.SendXml(200, new XElement(Ns.Cr + "tags", Ns.Declarations(), entry.Tags
                .Select(a => Tuple.Create(a, Store.Data.Tags.FirstOrDefault(t => t.Id == a.TagId)))
                .Where(t => t.Item2 != null && !string.IsNullOrEmpty(t.Item2.WatermarkText))
                .Select(t => new XElement(Ns.Cr + "tag", new XAttribute("id", t.Item2.Id), new XAttribute("name", t.Item2.Name), new XAttribute("descrip", t.Item2.Description),
                    new XAttribute("comment", t.Item1.Comment), new XAttribute("text", t.Item2.WatermarkText), new XAttribute("secure", t.Item2.IsSecure ? 1 : 0),
                    new XAttribute("x", t.Item2.WatermarkX), new XAttribute("y", t.Item2.WatermarkY), new XAttribute("angle", t.Item2.WatermarkAngle),
                    new XAttribute("size", t.Item2.WatermarkSize), new XAttribute("required", t.Item2.WatermarkRequired ? 1 : 0), new XAttribute("intensity", t.Item2.WatermarkIntensity)))));
            return true;
        }
    }
}
