// Stand-in for the repository server: briefcases ("/+LF/briefcase"). A briefcase is a tar archive
// of volume table files and contents, as Obnevio.DocumentServices' volume maker and import engine write them: prop.xml
// (fields and templates), toc.xml (folders and documents with their field values, electronic files
// and pages; shortcuts are left out) and the electronic files and page parts under their store
// paths. XLFBEXPORT answers the briefcase of the entries, volumes and search results asked for; one
// prepared for a client signature starts with an LFSignedBriefcase marker and ends with an empty
// signature trailer, and one with passwords is encrypted behind the key header that Obnevio.RepositoryAccess reads
// (EncryptedBriefcaseHeader, CryptoKeyManager). XLFBIMPORT takes a briefcase whole or in chunks,
// XLFBIMPQUERY lists its fields and templates with the repository's same-named ones as proposed
// matches, and XLFBEXECUTE imports its entries into a folder with the mappings and conflict
// strategies given, as a long operation that has finished when it answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace RepositoryServer
{
    /// <summary>A briefcase being imported: its bytes as they came, then its tables and files.</summary>
    public class BriefcaseImport
    {
        public MemoryStream Data = new MemoryStream();
        public string Password;
        public string Volume;
        public Dictionary<string, byte[]> Files;
        public List<XElement> Fields;
        public List<XElement> Templates;
        public XElement Toc;
    }

    public static class Briefcases
    {
        private const int Magic = 0x42464C5E, CalgSha1 = 0x8004, CalgAes128 = 0x660E, InvalidPassword = 9402;
        private const string KeyName = "Obnevio Encrypted Briefcase";
        private static readonly Dictionary<Guid, BriefcaseImport> Imports = new Dictionary<Guid, BriefcaseImport>();

        private static Store Store
        {
            get { return Program.Store; }
        }

        public static void Handle(Context c)
        {
            switch (c.Method)
            {
                case "XLFBEXPORT":
                    // A follow-up with the operation's id asks for what is left: the whole briefcase went in one answer.
                    if (c.Header("X-LF-OperationID") != null)
                        c.Send(204);
                    else
                        Export(c);
                    return;
                case "XLFBIMPORT":
                    Import(c);
                    return;
                case "XLFBIMPQUERY":
                    Query(c, Find(c));
                    return;
                case "XLFBEXECUTE":
                    Execute(c, Find(c));
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        private static string Value(XElement parent, string name)
        {
            return parent.Elements().Where(x => x.Name.LocalName == name).Select(x => x.Value).FirstOrDefault();
        }

        private static IEnumerable<XElement> Named(XElement parent, string name)
        {
            return parent.Elements().Where(x => x.Name.LocalName == name);
        }

        #region export

        private class ExportState
        {
            public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
            public readonly List<string> FieldNames = new List<string>();
            public readonly List<string> TemplateNames = new List<string>();
            public int NextEdoc = 1, NextPage = 1;
            public bool Images, Text, Edocs, Documents;
        }

        private static void Export(Context c)
        {
            XElement body = c.Xml().Root;
            ExportState export = new ExportState
            {
                Images = Value(body, "includeimages") != "F", Text = Value(body, "includetext") != "F",
                Edocs = Value(body, "includeelecfiles") != "F", Documents = Value(body, "includedocuments") != "F",
            };
            XElement toc = new XElement(Ns.Cr + "toc", Ns.Declarations(), new XAttribute("version", "1.1"));
            foreach (XElement source in body.Descendants())
            {
                string recursion = Value(source, "recursion");
                int depth = recursion == "infinity" ? -1 : recursion == "1" ? 1 : 0;
                if (source.Name.LocalName == "entry")
                {
                    string uri = Value(source, "entryuri") ?? "";
                    toc.Add(TocEntry(c, export, Program.ResolveEntryRef(uri.Substring(uri.LastIndexOf('/') + 1)), depth));
                }
                else if (source.Name.LocalName == "volume")
                {
                    int id = int.Parse(Value(source, "volumeid"), CultureInfo.InvariantCulture);
                    VolumeDef volume = Store.Data.Volumes.FirstOrDefault(v => v.Id == id);
                    if (volume == null)
                        throw new ServerError(404, ServerError.NotFound, "No such volume.");
                    foreach (Entry e in Store.Data.Entries.Where(x => x.Type == 2 && string.Equals(x.Volume, volume.Name, StringComparison.OrdinalIgnoreCase)).ToList())
                        toc.Add(TocEntry(c, export, e, 0));
                }
                else if (source.Name.LocalName == "searchresult")
                {
                    Guid uuid;
                    Operation search;
                    if (!Guid.TryParse(Value(source, "searchopid"), out uuid) || !Searching.Operations.TryGetValue(uuid, out search))
                        throw new ServerError(404, ServerError.NotFound, "No such search.");
                    foreach (Entry e in search.Results.ToList())
                        toc.Add(TocEntry(c, export, e, depth));
                }
            }
            XElement props = new XElement(Ns.Cr + "props", Ns.Declarations(), new XAttribute("version", "1.0"));
            foreach (FieldDef f in export.FieldNames.Select(Store.FindField).Where(f => f != null))
                props.Add(new XElement(Ns.Cr + "prop", new XAttribute("name", f.Name), new XAttribute("type", f.Type), new XAttribute("len", f.MaxLength),
                    new XAttribute("flags", f.Flags), new XAttribute("description", f.Description),
                    f.ListItems.Count == 0 ? null : new XElement(Ns.Cr + "list", f.ListItems.Select(v => new XElement(Ns.Cr + "v", v)))));
            foreach (TemplateDef t in export.TemplateNames.Select(Store.FindTemplate).Where(t => t != null))
                props.Add(new XElement(Ns.Cr + "pset", new XAttribute("name", t.Name), new XAttribute("description", t.Description),
                    t.Fields.Select(f => new XElement(Ns.Cr + "prop", f.Name))));

            bool signed = Value(body, "includesignature") == "T";
            MemoryStream tar = new MemoryStream();
            if (signed)
                TarEntry(tar, "signature.xml", Utf8(new XElement(Ns.Cr + "LFSignedBriefcase", Ns.Declarations())));
            TarEntry(tar, "prop.xml", Utf8(props));
            TarEntry(tar, "toc.xml", Utf8(toc));
            foreach (KeyValuePair<string, byte[]> file in export.Files)
                TarEntry(tar, file.Key, file.Value);
            tar.Write(new byte[1024], 0, 1024);

            List<string> passwords = Named(body, "passwd").Select(x => x.Value).ToList();
            byte[] briefcase = passwords.Count > 0 ? Encrypt(tar.ToArray(), passwords, signed) : tar.ToArray();
            if (signed)
            {
                // The trailer: the length of the signed data's attachments, a flag byte and the signature's length, all none yet.
                Array.Resize(ref briefcase, briefcase.Length + 13);
            }
            Operation op = new Operation { Name = "briefcaseexport", SessionToken = c.Session.Token };
            Searching.Operations[op.Uuid] = op;
            c.ResponseHeaders["X-LF-OperationID"] = op.Uuid.ToString("D");
            c.Send(200, briefcase, "application/octet-stream");
        }

        private static XElement TocEntry(Context c, ExportState export, Entry e, int depth)
        {
            Security.Demand(c.Session, e, Security.Read);
            if (e.Type == 3 || (e.Type == 2 && !export.Documents))
                return null;
            XElement x = new XElement(Ns.Cr + (e.Type == 1 ? "folder" : "doc"), new XAttribute("name", e.Name), new XAttribute("id", e.Uuid.ToString("D")),
                new XAttribute("pset", e.Template ?? ""), new XAttribute("comment", e.Comment ?? ""), new XAttribute("creator", e.CreatorName ?? ""),
                new XAttribute("created", e.CreatedUtc.ToString("s", CultureInfo.InvariantCulture) + "Z"));
            if (!string.IsNullOrEmpty(e.Template) && !export.TemplateNames.Contains(e.Template))
            {
                export.TemplateNames.Add(e.Template);
                TemplateDef template = Store.FindTemplate(e.Template);
                if (template != null)
                    export.FieldNames.AddRange(template.Fields.Select(f => f.Name).Where(n => !export.FieldNames.Contains(n)));
            }
            export.FieldNames.AddRange(e.Fields.Select(f => f.Name).Where(n => !export.FieldNames.Contains(n)));
            x.Add(new XElement(Ns.Cr + "propvals", e.Fields.SelectMany(f => f.Values.Select((v, i) =>
                new XElement(Ns.Cr + "pv", new XAttribute("name", f.Name), new XAttribute("pos", i), v)))));
            if (e.Type == 1)
            {
                if (depth != 0)
                    x.Add(new XElement(Ns.Cr + "childentries", Store.Children(e.Id).ToList().Select(child => TocEntry(c, export, child, depth - 1))));
                return x;
            }
            if (e.Edoc != null && export.Edocs)
            {
                int storeId = export.NextEdoc++;
                export.Files[EdocPath(storeId)] = Store.ReadBlob(e.Edoc);
                x.Add(new XElement(Ns.Cr + "edoc", new XAttribute("contenttype", e.EdocMime ?? ""), new XAttribute("ext", e.Extension ?? ""),
                    new XAttribute("storeid", storeId)));
            }
            XElement pages = new XElement(Ns.Cr + "pages");
            foreach (Page page in e.Pages)
            {
                int storeId = export.NextPage++;
                pages.Add(new XElement(Ns.Cr + "pg", new XAttribute("storeid", storeId), new XAttribute("id", storeId)));
                if (page.Image != null && export.Images)
                    export.Files[PagePath(storeId, ".tif")] = Store.ReadBlob(page.Image);
                if (page.Text != null && export.Text)
                    export.Files[PagePath(storeId, ".txt")] = Store.ReadBlob(page.Text);
                if (page.Locations != null && export.Text)
                    export.Files[PagePath(storeId, ".loc")] = Store.ReadBlob(page.Locations);
            }
            x.Add(pages);
            return x;
        }

        /// <summary>Where a volume keeps an electronic file: "e" and the id's top three bytes as folders, then the id.</summary>
        private static string EdocPath(int storeId)
        {
            return string.Format(CultureInfo.InvariantCulture, "e{0:X2}/{1:X2}/{2:X2}/{3:X8}", (storeId >> 24) & 0xff, (storeId >> 16) & 0xff, (storeId >> 8) & 0xff, storeId);
        }

        /// <summary>Where a volume keeps a page part: the id's top three bytes as folders, the id, and the part's extension.</summary>
        private static string PagePath(int storeId, string extension)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}/{1:X2}/{2:X2}/{3:X8}", (storeId >> 24) & 0xff, (storeId >> 16) & 0xff, (storeId >> 8) & 0xff, storeId) + extension;
        }

        private static byte[] Utf8(XElement root)
        {
            return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + root.ToString(SaveOptions.DisableFormatting));
        }

        #endregion

        #region tar

        private static void TarEntry(Stream tar, string name, byte[] data)
        {
            byte[] header = new byte[512];
            Encoding.UTF8.GetBytes(name, 0, name.Length, header, 0);
            Octal(header, 100, 8, Convert.ToInt64("644", 8));
            Octal(header, 108, 8, 0);
            Octal(header, 116, 8, 0);
            Octal(header, 124, 12, data.Length);
            Octal(header, 136, 12, (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
            header[156] = (byte)'0';
            Encoding.ASCII.GetBytes("ustar\0" + "00", 0, 8, header, 257);
            for (int i = 148; i < 156; i++)
                header[i] = (byte)' ';
            Octal(header, 148, 7, header.Sum(b => (long)b));
            tar.Write(header, 0, header.Length);
            tar.Write(data, 0, data.Length);
            tar.Write(new byte[(512 - data.Length % 512) % 512], 0, (512 - data.Length % 512) % 512);
        }

        private static void Octal(byte[] header, int offset, int length, long value)
        {
            Encoding.ASCII.GetBytes(Convert.ToString(value, 8).PadLeft(length - 1, '0'), 0, length - 1, header, offset);
            header[offset + length - 1] = 0;
        }

        private static Dictionary<string, byte[]> ReadTar(byte[] data)
        {
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            Func<int, int, string> text = (at, length) => Encoding.UTF8.GetString(data, at, length).Split('\0')[0].Trim();
            int offset = 0;
            while (offset + 512 <= data.Length && data[offset] != 0)
            {
                string name = text(offset, 100), prefix = text(offset + 257, 5) == "ustar" ? text(offset + 345, 155) : "";
                int size = (int)Convert.ToInt64(text(offset + 124, 12), 8);
                byte type = data[offset + 156];
                offset += 512;
                if (offset + size > data.Length)
                    throw new ServerError(400, ServerError.InvalidArgument, "The briefcase is cut short.");
                if (type == (byte)'0' || type == 0)
                    files[(prefix.Length > 0 ? prefix + "/" : "") + name.Replace('\\', '/')] = data.Skip(offset).Take(size).ToArray();
                offset += (size + 511) / 512 * 512;
            }
            return files;
        }

        #endregion

        #region encryption

        /// <summary>The header (magic, version, IV, key XML length), the key XML with one key blob a password, then the archive in AES.</summary>
        private static byte[] Encrypt(byte[] data, List<string> passwords, bool signed)
        {
            byte[] fileKey = Random(16), iv = Random(16);
            XElement keys = new XElement("lfkeycollection", new XAttribute("version", 1),
                new XElement("cryptokey", new XAttribute("name", KeyName), new XAttribute("hashalg", CalgSha1), new XAttribute("encryptalg", CalgAes128),
                    passwords.Select(password =>
                    {
                        byte[] salt = Random(16);
                        byte[] check;
                        using (MD5 md5 = MD5.Create())
                            check = md5.ComputeHash(fileKey);
                        return new XElement("blob", new XAttribute("hashalg", CalgSha1), new XAttribute("encryptalg", CalgAes128),
                            new XAttribute("key", Hex(Crypt(DeriveKey(password, salt), new byte[16], check.Concat(fileKey).ToArray(), true))), new XAttribute("salt", Hex(salt)));
                    })),
                signed ? new XElement(Ns.Cr + "LFSignedBriefcase") : null);
            byte[] xml = Encoding.UTF8.GetBytes(keys.ToString(SaveOptions.DisableFormatting));
            MemoryStream output = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(output);
            writer.Write(Magic);
            writer.Write((short)1);
            writer.Write((short)0);
            writer.Write(iv);
            writer.Write(xml.Length);
            writer.Write(xml);
            writer.Write(Crypt(fileKey, iv, data, true));
            return output.ToArray();
        }

        /// <summary>An encrypted briefcase's archive, opened with the key that the password unlocks; any other briefcase as it is.</summary>
        private static byte[] Decrypt(byte[] data, string password)
        {
            if (data.Length < 28 || BitConverter.ToInt32(data, 0) != Magic)
                return data;
            byte[] iv = data.Skip(8).Take(16).ToArray();
            int xmlLength = BitConverter.ToInt32(data, 24);
            XElement keys = XElement.Parse(Encoding.UTF8.GetString(data, 28, xmlLength));
            foreach (XElement blob in keys.Descendants().Where(x => x.Name.LocalName == "blob"))
            {
                try
                {
                    byte[] plain = Crypt(DeriveKey(password ?? "", Unhex((string)blob.Attribute("salt"))), new byte[16], Unhex((string)blob.Attribute("key")), false);
                    using (MD5 md5 = MD5.Create())
                        if (plain.Length > 16 && md5.ComputeHash(plain, 16, plain.Length - 16).SequenceEqual(plain.Take(16)))
                            return Crypt(plain.Skip(16).ToArray(), iv, data.Skip(28 + xmlLength).ToArray(), false);
                }
                catch (CryptographicException)
                {
                }
            }
            throw new ServerError(403, InvalidPassword, "The briefcase password is wrong.");
        }

        /// <summary>The key of a password: the hash of password and salt, padded with 0x36 and hashed again (SHA-1), cut to an AES-128 key.</summary>
        private static byte[] DeriveKey(string password, byte[] salt)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(password).Concat(salt).ToArray());
                byte[] pad = Enumerable.Repeat((byte)0x36, 64).ToArray();
                for (int i = 0; i < hash.Length; i++)
                    pad[i] ^= hash[i];
                return sha1.ComputeHash(pad).Take(16).ToArray();
            }
        }

        private static byte[] Crypt(byte[] key, byte[] iv, byte[] data, bool encrypt)
        {
            using (Aes aes = new AesCryptoServiceProvider { Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
            using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor(key, iv) : aes.CreateDecryptor(key, iv))
                return transform.TransformFinalBlock(data, 0, data.Length);
        }

        private static byte[] Random(int length)
        {
            byte[] bytes = new byte[length];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return bytes;
        }

        private static string Hex(byte[] bytes)
        {
            return "0x" + string.Concat(bytes.Select(b => b.ToString("X2", CultureInfo.InvariantCulture)));
        }

        private static byte[] Unhex(string text)
        {
            text = (text ?? "0x").Substring(2);
            return Enumerable.Range(0, text.Length / 2).Select(i => Convert.ToByte(text.Substring(2 * i, 2), 16)).ToArray();
        }

        #endregion

        #region import

        private static BriefcaseImport Find(Context c)
        {
            Guid uuid;
            Operation op;
            BriefcaseImport import;
            if (!Guid.TryParse(c.Header("X-LF-OperationID") ?? "", out uuid) || !Searching.Operations.TryGetValue(uuid, out op)
                || op.SessionToken != c.Session.Token || !Imports.TryGetValue(uuid, out import))
                throw new ServerError(404, ServerError.NotFound, "No such briefcase operation.");
            return import;
        }

        /// <summary>The first (or only) part of a briefcase starts an operation; later parts name it.</summary>
        private static void Import(Context c)
        {
            if (c.Header("X-LF-OperationID") != null)
            {
                Find(c).Data.Write(c.Body, 0, c.Body.Length);
                c.Send(200);
                return;
            }
            string password = c.Header("X-LF-Password"), volume = c.Header("X-LF-Volume");
            BriefcaseImport import = new BriefcaseImport
            {
                // Servers of this version take the password as Base64 of its UTF-16 bytes.
                Password = password == null ? null : Encoding.Unicode.GetString(Convert.FromBase64String(password)),
                Volume = volume == null ? null : Uri.UnescapeDataString(volume),
            };
            import.Data.Write(c.Body, 0, c.Body.Length);
            if (c.Header("X-LF-LongOperation") != "T")
                Parse(import);
            Operation op = new Operation { Name = "briefcaseimport", SessionToken = c.Session.Token };
            Searching.Operations[op.Uuid] = op;
            Imports[op.Uuid] = import;
            c.ResponseHeaders["X-LF-OperationID"] = op.Uuid.ToString("D");
            c.Send(200);
        }

        private static void Parse(BriefcaseImport import)
        {
            if (import.Files != null)
                return;
            import.Files = ReadTar(Decrypt(import.Data.ToArray(), import.Password));
            byte[] props, toc;
            if (!import.Files.TryGetValue("prop.xml", out props) || !import.Files.TryGetValue("toc.xml", out toc))
                throw new ServerError(400, ServerError.InvalidArgument, "The briefcase has no table of contents.");
            XElement propsRoot = XElement.Load(new MemoryStream(props));
            import.Fields = Named(propsRoot, "prop").ToList();
            import.Templates = Named(propsRoot, "pset").ToList();
            import.Toc = XElement.Load(new MemoryStream(toc));
        }

        /// <summary>The briefcase's fields and templates, numbered from 1, each with the same-named one of the repository as its proposed match.</summary>
        private static void Query(Context c, BriefcaseImport import)
        {
            Parse(import);
            Func<string, string> fieldId = name => (import.Fields.FindIndex(f => string.Equals((string)f.Attribute("name"), name, StringComparison.OrdinalIgnoreCase)) + 1).ToString(CultureInfo.InvariantCulture);
            c.SendXml(200, new XElement(Ns.Cr + "briefcasequery", Ns.Declarations(),
                new XElement(Ns.Cr + "properties", import.Fields.Select((f, i) =>
                {
                    FieldDef match = Store.FindField((string)f.Attribute("name"));
                    return new XElement(Ns.Cr + "prop", new XAttribute("briefcaseid", i + 1), new XAttribute("name", (string)f.Attribute("name")),
                        new XAttribute("proptype", (string)f.Attribute("type") ?? "S"), new XAttribute("maxlength", (string)f.Attribute("len") ?? "0"),
                        new XAttribute("propflags", (string)f.Attribute("flags") ?? "0"),
                        match == null ? null : new XElement(Ns.Cr + "defaultmapping", new XAttribute("action", "match"), new XAttribute("realid", match.Id)));
                })),
                new XElement(Ns.Cr + "psets", import.Templates.Select((t, i) =>
                {
                    TemplateDef match = Store.FindTemplate((string)t.Attribute("name"));
                    return new XElement(Ns.Cr + "pset", new XAttribute("name", (string)t.Attribute("name")), new XAttribute("briefcaseid", i + 1),
                        new XElement(Ns.Cr + "properties", Named(t, "prop").Select(p => new XElement(Ns.Cr + "prop", new XAttribute("briefcaseid", fieldId(p.Value))))),
                        match == null ? null : new XElement(Ns.Cr + "defaultmapping", new XAttribute("action", "match"), new XAttribute("realid", match.Id)));
                }))));
        }

        private class Mapping
        {
            public Dictionary<string, string> Fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, string> Templates = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public HashSet<string> SkippedTemplates = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public char OnFolder, OnDocument;
            public string Volume;
            public string Creator, CreatorSid;
        }

        private static void Execute(Context c, BriefcaseImport import)
        {
            Parse(import);
            XElement body = c.Xml().Root;
            string path = Value(body, "importpath") ?? "";
            Entry folder = Program.ResolveEntryRef(path.Substring(path.LastIndexOf('/') + 1));
            Security.Demand(c.Session, folder, "create-document");
            Mapping mapping = new Mapping
            {
                OnFolder = (Value(body, "onfoldconflict") ?? "M")[0], OnDocument = (Value(body, "ondocconflict") ?? "U")[0],
                Volume = Value(body, "importvolume") ?? import.Volume, Creator = c.Session.Account.Name, CreatorSid = c.Session.Account.Sid,
            };
            Dictionary<int, XElement> fieldMaps = Named(body, "propmap").SelectMany(m => Named(m, "mapping")).ToDictionary(m => (int)m.Attribute("briefcaseid"));
            for (int i = 0; i < import.Fields.Count; i++)
            {
                XElement map;
                fieldMaps.TryGetValue(i + 1, out map);
                mapping.Fields[(string)import.Fields[i].Attribute("name")] = MapField(import.Fields[i], map);
            }
            Dictionary<int, XElement> templateMaps = Named(body, "propsetmap").SelectMany(m => Named(m, "mapping")).ToDictionary(m => (int)m.Attribute("briefcaseid"));
            for (int i = 0; i < import.Templates.Count; i++)
            {
                XElement map;
                templateMaps.TryGetValue(i + 1, out map);
                string name = (string)import.Templates[i].Attribute("name"), action = map == null ? "match" : (string)map.Attribute("action");
                if (action == "ignoredoc")
                    mapping.SkippedTemplates.Add(name);
                else if (action == "ignoreallfielddata")
                    mapping.Templates[name] = null;
                else if (action == "match" && map != null && Store.Data.Templates.Any(t => t.Id == (int)map.Attribute("realid")))
                    mapping.Templates[name] = Store.Data.Templates.First(t => t.Id == (int)map.Attribute("realid")).Name;
                else
                    mapping.Templates[name] = CreateTemplate(import.Templates[i], map == null ? name : (string)map.Attribute("realname") ?? name, mapping);
            }
            foreach (XElement entry in import.Toc.Elements())
                ImportEntry(entry, folder, import, mapping);
            Store.Save();
            Imports.Remove(Guid.Parse(c.Header("X-LF-OperationID")));
            c.Send(200);
        }

        /// <summary>The repository field a briefcase field's values go into, made when asked for; null when they are left out.</summary>
        private static string MapField(XElement field, XElement map)
        {
            string name = (string)field.Attribute("name"), action = map == null ? "followpropset" : (string)map.Attribute("action");
            if (action == "ignoreprop")
                return null;
            if (action == "match")
            {
                FieldDef target = Store.Data.Fields.FirstOrDefault(f => f.Id == (int)map.Attribute("realid"));
                if (target == null)
                    throw new ServerError(404, ServerError.NotFound, "No field " + (string)map.Attribute("realid") + " to match " + name + " with.");
                return target.Name;
            }
            if (action == "createprop")
                name = (string)map.Attribute("realname") ?? name;
            if (Store.FindField(name) == null)
            {
                Store.Data.Fields.Add(new FieldDef
                {
                    Id = Store.Data.NextFieldId++, Name = name, Type = (string)field.Attribute("type") ?? "S", MaxLength = (int?)field.Attribute("len") ?? 100,
                    Flags = (int?)field.Attribute("flags") ?? 0, Description = (string)field.Attribute("description") ?? "",
                    ListItems = Named(field, "list").SelectMany(l => Named(l, "v")).Select(v => v.Value).ToList(),
                });
            }
            return name;
        }

        private static string CreateTemplate(XElement template, string name, Mapping mapping)
        {
            if (Store.FindTemplate(name) != null)
                return name;
            Store.Data.Templates.Add(new TemplateDef
            {
                Id = Store.Data.NextTemplateId++, Name = name, Description = (string)template.Attribute("description") ?? "",
                Fields = Named(template, "prop").Select(p => mapping.Fields.ContainsKey(p.Value) ? mapping.Fields[p.Value] : null).Where(f => f != null)
                    .Select(f => new TemplateField { Name = f }).ToList(),
            });
            return name;
        }

        private static void ImportEntry(XElement x, Entry parent, BriefcaseImport import, Mapping mapping)
        {
            string name = (string)x.Attribute("name"), template = (string)x.Attribute("pset") ?? "";
            Entry existing = Store.Child(parent.Id, name);
            Entry entry;
            if (x.Name.LocalName == "folder")
            {
                if (existing != null && mapping.OnFolder == 'F')
                    throw new ServerError(409, ServerError.Duplicate, "The folder " + name + " exists.");
                entry = existing != null && existing.Type == 1 && mapping.OnFolder == 'M' ? existing : null;
                if (entry == null)
                    entry = Add(parent, name, 1, mapping);
                SetMetadata(entry, x, template, mapping);
                foreach (XElement child in Named(x, "childentries").SelectMany(e => e.Elements()))
                    ImportEntry(child, entry, import, mapping);
                return;
            }
            if (x.Name.LocalName != "doc" || mapping.SkippedTemplates.Contains(template))
                return;
            if (existing != null)
            {
                if (mapping.OnDocument == 'S')
                    return;
                if (mapping.OnDocument == 'F')
                    throw new ServerError(409, ServerError.Duplicate, "The document " + name + " exists.");
                if (mapping.OnDocument == 'O' && existing.Type == 2)
                    Store.Remove(existing);
            }
            entry = Add(parent, name, 2, mapping);
            if (!string.IsNullOrEmpty(mapping.Volume))
                entry.Volume = mapping.Volume;
            SetMetadata(entry, x, template, mapping);
            foreach (XElement edoc in Named(x, "edoc"))
            {
                byte[] data;
                if (!import.Files.TryGetValue(EdocPath((int)edoc.Attribute("storeid")), out data))
                    continue;
                entry.Edoc = Store.WriteBlob(data);
                entry.EdocSize = data.Length;
                entry.EdocMime = (string)edoc.Attribute("contenttype") ?? "";
                entry.Extension = (string)edoc.Attribute("ext") ?? "";
                entry.EdocModifiedUtc = DateTime.UtcNow;
            }
            foreach (XElement pg in Named(x, "pages").SelectMany(p => Named(p, "pg")))
            {
                int storeId = (int)pg.Attribute("storeid");
                Func<string, string> part = extension =>
                {
                    byte[] data;
                    return import.Files.TryGetValue(PagePath(storeId, extension), out data) ? Store.WriteBlob(data) : null;
                };
                Page page = new Page { Id = Store.Data.NextPageId++, Image = part(".tif"), Text = part(".txt"), Locations = part(".loc") };
                if (page.Image != null)
                    page.ImageType = ScanningService.ImageType(Store.ReadBlob(page.Image));
                entry.Pages.Add(page);
            }
        }

        private static Entry Add(Entry parent, string name, int type, Mapping mapping)
        {
            Entry entry = Store.Add(parent.Id, Store.FreeName(parent.Id, name), type, mapping.Creator);
            entry.OwnerSid = mapping.CreatorSid;
            return entry;
        }

        /// <summary>The entry's template and field values, through the mappings; a template whose data is left out takes its values with it.</summary>
        private static void SetMetadata(Entry entry, XElement x, string template, Mapping mapping)
        {
            string target = null;
            if (template.Length > 0 && mapping.Templates.TryGetValue(template, out target) && target == null)
                return;
            if (target != null)
                entry.Template = target;
            foreach (XElement pv in Named(x, "propvals").SelectMany(p => Named(p, "pv")).OrderBy(p => (int?)p.Attribute("pos") ?? 0))
            {
                string field;
                if (!mapping.Fields.TryGetValue((string)pv.Attribute("name"), out field) || field == null)
                    continue;
                FieldValue value = entry.GetField(field);
                if (value == null)
                    entry.Fields.Add(value = new FieldValue { Name = field });
                value.Values.Add(pv.Value);
            }
        }

        #endregion
    }
}
