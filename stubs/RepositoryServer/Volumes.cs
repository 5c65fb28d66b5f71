// Stand-in for the repository server: volumes ("/+LF/vol", "/+LF/vol/{name}", "/+LF/vol?id=N").
// A volume is a name, flags and paths in the store; documents name the volume they are kept in.
// PUT creates or updates one, GET reads one or lists them all, DELETE removes an empty one.
// XVOLEXPORT writes the volume's documents to a directory on this machine (volume.xml with their
// names, templates and field values, and the electronic files and page parts beside it); XVOLATTACH
// reads such a directory back as a new volume, its documents in the import folder. Both answer
// with a finished long operation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    public class VolumeDef
    {
        public int Id;
        public string Name;
        public int Flags;
        public string FixedPath = "";
        public string RemovablePath = "";
        public long MaxSize;
        public bool Logical;
    }

    public partial class StoreData
    {
        public List<VolumeDef> Volumes = new List<VolumeDef>();
    }

    public static class Volumes
    {
        private const int LogicalFlag = 0x10;

        private static Store Store
        {
            get { return Program.Store; }
        }

        private static VolumeDef Find(Context c, List<string> rest)
        {
            if (Store.Data.Volumes.Count == 0)
                Store.Data.Volumes.Add(new VolumeDef { Id = 1, Name = "DEFAULT", Flags = LogicalFlag, Logical = true });
            int id;
            if (rest.Count > 1)
                return Store.Data.Volumes.FirstOrDefault(v => string.Equals(v.Name, rest[1], StringComparison.OrdinalIgnoreCase));
            if (int.TryParse(c.Query["id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                return Store.Data.Volumes.FirstOrDefault(v => v.Id == id);
            if (c.Query["id"] == "default")
                return Store.Data.Volumes[0];
            return null;
        }

        public static void Handle(Context c, List<string> rest)
        {
            VolumeDef volume = Find(c, rest);
            bool named = rest.Count > 1 || c.Query["id"] != null;
            if (!named && c.Method == "GET")
            {
                c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations(), Store.Data.Volumes.Select(Xml)));
                return;
            }
            if (c.Method == "PUT")
            {
                Save(c, volume, rest);
                return;
            }
            if (c.Method == "XVOLATTACH")
            {
                Attach(c, rest.Count > 1 ? rest[1] : "");
                return;
            }
            if (volume == null)
                throw new ServerError(404, ServerError.NotFound, "No such volume.");
            switch (c.Method)
            {
                case "XCALCACCESS":
                case "PROPFIND":
                    // Volumes keep no access lists here: every account has every volume right.
                    Metadata.AnswerRights(c, new[] { "read", "write-content", "append", "create-document", "delete", "read-acl", "write-acl", "write-owner" });
                    return;
                case "GET":
                    c.SendXml(200, Xml(volume));
                    return;
                case "DELETE":
                    if (Store.Data.Entries.Any(e => string.Equals(e.Volume, volume.Name, StringComparison.OrdinalIgnoreCase)))
                        throw new ServerError(409, ServerError.InvalidArgument, "The volume holds documents.");
                    Store.Data.Volumes.Remove(volume);
                    Store.Save();
                    c.Send(204);
                    return;
                case "XVOLEXPORT":
                    Export(c, volume);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        private static XElement Xml(VolumeDef volume)
        {
            XNamespace v = Ns.Cr;
            return new XElement(Ns.Cr + "volume", new XAttribute("name", volume.Name),
                new XElement(v + "id", volume.Id), new XElement(v + "volflags", volume.Flags | (volume.Logical ? LogicalFlag : 0)),
                new XElement(v + "ismounted", "T"), new XElement(v + "fpath", volume.FixedPath), new XElement(v + "rpath", volume.RemovablePath),
                new XElement(v + "maxsize", volume.MaxSize));
        }

        private static void Save(Context c, VolumeDef volume, List<string> rest)
        {
            XElement body = c.Xml().Root;
            Func<string, string> value = name => body.Elements().Where(x => x.Name.LocalName == name).Select(x => x.Value).FirstOrDefault();
            bool create = c.Header("Overwrite") == "F";
            if (create)
            {
                string name = (string)body.Attribute("name") ?? (rest.Count > 1 ? rest[1] : null);
                if (string.IsNullOrEmpty(name))
                    throw new ServerError(400, ServerError.InvalidArgument, "A volume needs a name.");
                if (Store.Data.Volumes.Any(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
                    throw new ServerError(409, ServerError.Duplicate, "A volume of that name exists.");
                volume = new VolumeDef { Id = Store.Data.Volumes.Max(x => x.Id) + 1, Name = name, Logical = value("voltype") == "logical" };
                Store.Data.Volumes.Add(volume);
            }
            else if (volume == null)
                throw new ServerError(404, ServerError.NotFound, "No such volume.");
            if (value("volflags") != null)
                volume.Flags = int.Parse(value("volflags"), CultureInfo.InvariantCulture) & ~LogicalFlag;
            volume.FixedPath = value("fpath") ?? volume.FixedPath;
            volume.RemovablePath = value("rpath") ?? volume.RemovablePath;
            if (value("maxsize") != null)
                volume.MaxSize = long.Parse(value("maxsize"), CultureInfo.InvariantCulture);
            Store.Save();
            c.ResponseHeaders["X-LF-ID"] = volume.Id.ToString(CultureInfo.InvariantCulture);
            c.Send(create ? 201 : 204);
        }

        private static void Export(Context c, VolumeDef volume)
        {
            XElement body = c.Xml().Root;
            string path = body.Elements().Where(x => x.Name.LocalName == "exportpath").Select(x => x.Value).FirstOrDefault();
            if (string.IsNullOrEmpty(path))
                throw new ServerError(400, ServerError.InvalidArgument, "No export path.");
            Directory.CreateDirectory(path);
            XElement list = new XElement("volume", new XAttribute("name", volume.Name));
            foreach (Entry e in Store.Data.Entries.Where(x => x.Type == 2 && string.Equals(x.Volume, volume.Name, StringComparison.OrdinalIgnoreCase)))
            {
                Security.Demand(c.Session, e, Security.Read);
                XElement document = new XElement("document", new XAttribute("name", e.Name), new XAttribute("template", e.Template ?? ""),
                    new XAttribute("mime", e.EdocMime ?? ""), new XAttribute("extension", e.Extension ?? ""),
                    e.Fields.Select(f => new XElement("field", new XAttribute("name", f.Name), f.Values.Select(v => new XElement("value", v)))));
                if (e.Edoc != null)
                    document.Add(new XAttribute("edoc", Copy(e.Edoc, path)));
                foreach (Page page in e.Pages)
                    document.Add(new XElement("page", new XAttribute("image", Copy(page.Image, path) ?? ""), new XAttribute("text", Copy(page.Text, path) ?? "")));
                list.Add(document);
            }
            list.Save(Path.Combine(path, "volume.xml"));
            Finished(c);
        }

        private static string Copy(string blob, string path)
        {
            byte[] data = blob == null ? null : Store.ReadBlob(blob);
            if (data == null)
                return null;
            File.WriteAllBytes(Path.Combine(path, blob), data);
            return blob;
        }

        private static void Attach(Context c, string name)
        {
            XElement body = c.Xml().Root;
            Func<string, string> value = n => body.Elements().Where(x => x.Name.LocalName == n).Select(x => x.Value).FirstOrDefault();
            string path = value("attachpath") ?? "";
            string file = Path.Combine(path, "volume.xml");
            if (!File.Exists(file))
                throw new ServerError(404, ServerError.NotFound, "No exported volume at " + path + ".");
            if (Store.Data.Volumes.Any(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new ServerError(409, ServerError.Duplicate, "A volume of that name exists.");
            Entry folder = Store.Resolve((value("importpath") ?? "").Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries).ToList());
            if (folder == null || folder.Type != 1)
                throw new ServerError(404, ServerError.NotFound, "No such import folder.");
            Security.Demand(c.Session, folder, "create-document");
            Store.Data.Volumes.Add(new VolumeDef { Id = Store.Data.Volumes.Max(x => x.Id) + 1, Name = name });
            foreach (XElement document in XElement.Load(file).Elements("document"))
            {
                Entry e = Store.Add(folder.Id, Store.FreeName(folder.Id, (string)document.Attribute("name")), 2, c.Session.Account.Name);
                e.Volume = name;
                e.Template = (string)document.Attribute("template");
                e.EdocMime = (string)document.Attribute("mime");
                e.Extension = (string)document.Attribute("extension");
                e.Fields = document.Elements("field").Select(f => new FieldValue { Name = (string)f.Attribute("name"), Values = f.Elements("value").Select(v => v.Value).ToList() }).ToList();
                string edoc = (string)document.Attribute("edoc");
                if (edoc != null)
                {
                    byte[] data = File.ReadAllBytes(Path.Combine(path, edoc));
                    e.Edoc = Store.WriteBlob(data);
                    e.EdocSize = data.Length;
                    e.EdocModifiedUtc = DateTime.UtcNow;
                }
                foreach (XElement page in document.Elements("page"))
                    e.Pages.Add(new Page { Id = Store.Data.NextPageId++, Image = Read((string)page.Attribute("image"), path), Text = Read((string)page.Attribute("text"), path) });
            }
            Store.Save();
            Finished(c);
        }

        private static string Read(string blob, string path)
        {
            return string.IsNullOrEmpty(blob) ? null : Store.WriteBlob(File.ReadAllBytes(Path.Combine(path, blob)));
        }

        /// <summary>Answers 202 with a long operation that has already finished.</summary>
        private static void Finished(Context c)
        {
            Operation op = new Operation { Number = 0, Name = c.Method.ToLowerInvariant(), SessionToken = c.Session.Token };
            Searching.Operations[op.Uuid] = op;
            c.SendXml(202, new XElement(Ns.Cr + "response", Ns.Declarations(), new XAttribute("status", 202), new XElement(Ns.Cr + "operation", op.Uuid.ToString("N"))));
        }
    }
}
