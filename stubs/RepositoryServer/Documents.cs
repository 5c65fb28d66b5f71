// Stand-in for the repository server: documents. The electronic file (GET with Range, PUT,
// PUT with X-LF-DeleteElec), page parts (GET/PUT with ?pg=&ppart=img|txt|loc|lft, POST
// ?op=insertpg, XDELPAGE ?pg=, a page report by XREPORT), tags of an entry (?tagid=), and
// versions: VERSION-CONTROL, CHECKOUT, CHECKIN, UNCHECKOUT, UPDATE (revert) and
// "/lf/+LF/version/{id}/{n}" for a version's contents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace RepositoryServer
{
    public static partial class Entries
    {
        private static readonly Dictionary<string, string> PartTypes = new Dictionary<string, string>
        {
            { "img", "application/octet-stream" }, { "txt", "text/plain; charset=\"utf-16le\"" },
            { "loc", "application/vnd.obnevio.loc" }, { "lft", "application/vnd.obnevio.lft" },
        };

        private static void Get(Context c, Entry entry, int version)
        {
            if (c.Query["tagid"] != null)
            {
                // GetAssignTagByEntry looks for "tags" in the other namespace of the protocol,
                // EntryTag then for each "tagapp" in the main one.
                c.SendXml(200, new XElement(Ns.RepositoryCr + "tags", Ns.Declarations(), new XAttribute(XNamespace.Xmlns + "R", Ns.RepositoryCr.NamespaceName),
                    entry.Tags.Select(a => new { Application = a, Tag = Store.Data.Tags.FirstOrDefault(t => t.Id == a.TagId) }).Where(x => x.Tag != null)
                        .Select(x => new XElement(Ns.Cr + "tagapp",
                            new XElement(Ns.Cr + "tag", new XAttribute("id", x.Tag.Id), new XAttribute("secure", x.Tag.IsSecure ? "1" : "0")),
                            new XElement(Ns.Cr + "entryId", entry.Id),
                            string.IsNullOrEmpty(x.Tag.Description) ? null : new XElement(Ns.Cr + "descrip", x.Tag.Description),
                            string.IsNullOrEmpty(x.Application.Comment) ? null : new XElement(Ns.Cr + "comment", x.Application.Comment)))));
                return;
            }
            if (c.Query["links"] != null)
            {
                Metadata.EntryLinks(c, entry);
                return;
            }
            VersionRecord record = version > 0 ? FindVersion(entry, version) : null;
            List<Page> pages = record == null ? entry.Pages : record.Pages;
            if (c.Query["ppart"] != null)
            {
                Page page = FindPage(c, pages);
                string part = c.Query["ppart"];
                string blob = PartBlob(page, part);
                if (blob == null)
                    throw new ServerError(404, ServerError.PageNotFound, "The page has no such part.");
                SendRange(c, Store.ReadBlob(blob), part == "img" && page.ImageType != null ? page.ImageType : PartTypes[part]);
                return;
            }
            string edoc = record == null ? entry.Edoc : record.Edoc;
            if (entry.Type != 2 || edoc == null)
                throw new ServerError(404, ServerError.NotFound, "The document has no electronic file.");
            string mime = record == null ? entry.EdocMime : record.EdocMime;
            c.ResponseHeaders["X-LF-Extension"] = record == null ? entry.Extension : record.Extension;
            SendRange(c, Store.ReadBlob(edoc), string.IsNullOrEmpty(mime) ? "application/octet-stream" : mime);
        }

        /// <summary>Sends data, or the part a "Range: bytes=a-b" header asks for (206).</summary>
        private static void SendRange(Context c, byte[] data, string contentType)
        {
            string range = c.Header("Range");
            if (string.IsNullOrEmpty(range) || !range.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase))
            {
                c.Send(200, data, contentType);
                return;
            }
            string[] bounds = range.Substring(6).Split('-');
            long start, end;
            if (bounds[0].Length == 0)
            {
                start = Math.Max(0, data.Length - long.Parse(bounds[1], CultureInfo.InvariantCulture));
                end = data.Length - 1;
            }
            else
            {
                start = long.Parse(bounds[0], CultureInfo.InvariantCulture);
                end = bounds.Length < 2 || bounds[1].Length == 0 ? data.Length - 1 : Math.Min(data.Length - 1, long.Parse(bounds[1], CultureInfo.InvariantCulture));
            }
            if (start >= data.Length || end < start)
                throw new ServerError(416, ServerError.InvalidArgument, "Range not satisfiable.");
            byte[] part = new byte[end - start + 1];
            Array.Copy(data, start, part, 0, part.Length);
            c.ResponseHeaders["Content-Range"] = string.Format(CultureInfo.InvariantCulture, "bytes {0}-{1}/{2}", start, end, data.Length);
            c.Send(206, part, contentType);
        }

        private static void Put(Context c, Entry entry)
        {
            if (c.Header("X-LF-CreateEntry") != null)
            {
                if (Values.ParseBool(c.Header("X-LF-Autorename")))
                {
                    List<string> names = Program.EntryNames(Program.Segments(c.RawPath).SkipWhile(s => s == "lf"));
                    names[names.Count - 1] = Store.FreeName(entry.ParentId, entry.Name);
                    HandleMissingPath(c, names);
                    return;
                }
                throw new ServerError(405, ServerError.Duplicate, "An entry of that name already exists.");
            }
            CheckWrite(c, entry);
            if (c.Query["tagid"] != null || c.Query["tag"] != null)
            {
                AssignTag(c, entry);
                return;
            }
            if (entry.Type != 2)
                throw new ServerError(400, ServerError.InvalidArgument, "Not a document.");
            if (c.Query["ppart"] != null)
            {
                string part = c.Query["ppart"];
                if (!PartTypes.ContainsKey(part))
                    throw new ServerError(400, ServerError.InvalidArgument, "Unknown page part.");
                int number = int.Parse(c.Query["pg"] ?? "0", CultureInfo.InvariantCulture);
                bool added = c.Query["pgid"] == null && c.Query["pageid"] == null && number == entry.Pages.Count + 1;
                if (added)
                    entry.Pages.Add(new Page { Id = Store.Data.NextPageId++ });
                Page page = FindPage(c, entry.Pages);
                string old = PartBlob(page, part);
                string blob = c.Body.Length == 0 ? null : Store.WriteBlob(c.Body);
                SetPartBlob(page, part, blob);
                if (part == "img")
                    page.ImageType = c.Header("Content-Type");
                Store.DeleteBlob(old);
                Touch(entry);
                Store.Save();
                c.ResponseHeaders["X-LF-PageID"] = page.Id.ToString(CultureInfo.InvariantCulture);
                c.Send(added || old == null ? 201 : 200);
                return;
            }
            if (Values.ParseBool(c.Header("X-LF-DeleteElec")))
            {
                if (entry.Edoc == null)
                    throw new ServerError(404, ServerError.NotFound, "The document has no electronic file.");
                Store.DeleteBlob(entry.Edoc);
                entry.Edoc = null;
                entry.EdocSize = 0;
                entry.EdocMime = "";
                entry.Extension = "";
                Touch(entry);
                Store.Save();
                c.Send(200);
                return;
            }
            bool created = entry.Edoc == null;
            WriteEdoc(c, entry);
            Store.Save();
            c.Send(created ? 201 : 200);
        }

        private static void WriteEdoc(Context c, Entry entry)
        {
            string old = entry.Edoc;
            entry.Edoc = Store.WriteBlob(c.Body);
            entry.EdocSize = c.Body.Length;
            entry.EdocMime = c.Header("Content-Type") ?? "application/octet-stream";
            entry.EdocModifiedUtc = DateTime.UtcNow;
            if (string.IsNullOrEmpty(entry.Extension))
            {
                int dot = entry.Name.LastIndexOf('.');
                entry.Extension = dot > 0 ? entry.Name.Substring(dot + 1) : "";
            }
            Store.DeleteBlob(old);
            Touch(entry);
        }

        private static void AssignTag(Context c, Entry entry)
        {
            string reference = c.Query["tagid"] ?? c.Query["tag"];
            int tagId;
            Tag tag = int.TryParse(reference, NumberStyles.Integer, CultureInfo.InvariantCulture, out tagId)
                ? Store.Data.Tags.FirstOrDefault(t => t.Id == tagId)
                : Store.Data.Tags.FirstOrDefault(t => string.Equals(t.Name, reference, StringComparison.OrdinalIgnoreCase));
            if (tag == null)
                throw new ServerError(404, ServerError.NotFound, "No such tag.");
            XDocument body = c.Xml();
            XElement comment = body == null ? null : body.Descendants().FirstOrDefault(e => e.Name.LocalName == "comment");
            TagApplication application = entry.Tags.FirstOrDefault(a => a.TagId == tag.Id);
            if (application == null)
                entry.Tags.Add(application = new TagApplication { TagId = tag.Id });
            application.Comment = comment == null ? "" : comment.Value;
            Touch(entry);
            Store.Save();
            c.Send(200);
        }

        private static void Post(Context c, Entry entry)
        {
            if (c.Query["op"] == "insertpg")
            {
                CheckWrite(c, entry);
                if (entry.Type != 2)
                    throw new ServerError(400, ServerError.InvalidArgument, "Not a document.");
                int number = int.Parse(c.Query["pg"] ?? "0", CultureInfo.InvariantCulture);
                if (number < 1 || number > entry.Pages.Count + 1)
                    throw new ServerError(400, ServerError.PageNotFound, "Bad page number.");
                Page page = new Page { Id = Store.Data.NextPageId++ };
                entry.Pages.Insert(number - 1, page);
                Touch(entry);
                Store.Save();
                c.ResponseHeaders["X-LF-PageID"] = page.Id.ToString(CultureInfo.InvariantCulture);
                c.Send(201);
                return;
            }
            // Requests to index an entry: nothing to index here.
            c.Send(200);
        }

        private static void DeletePages(Context c, Entry entry)
        {
            CheckWrite(c, entry);
            HashSet<int> numbers = PageNumbers(c.Query["pg"], entry.Pages.Count);
            if (numbers.Any(n => n < 1 || n > entry.Pages.Count))
                throw new ServerError(400, ServerError.PageNotFound, "No such page.");
            List<Page> removed = numbers.Select(n => entry.Pages[n - 1]).ToList();
            foreach (Page page in removed)
            {
                entry.Pages.Remove(page);
                if (!entry.VersionControlled)
                {
                    foreach (string blob in new[] { page.Image, page.Text, page.Locations, page.Thumbnail })
                        Store.DeleteBlob(blob);
                }
            }
            Touch(entry);
            Store.Save();
            c.Send(204);
        }

        /// <summary>Page numbers of a page set text such as "1-3,5" (or "*"/empty for all).</summary>
        public static HashSet<int> PageNumbers(string set, int pageCount)
        {
            HashSet<int> numbers = new HashSet<int>();
            if (string.IsNullOrEmpty(set) || set == "*" || set == "all")
            {
                for (int i = 1; i <= pageCount; i++)
                    numbers.Add(i);
                return numbers;
            }
            foreach (string part in set.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int dash = part.IndexOf('-', 1);
                int start = int.Parse(dash < 0 ? part : part.Substring(0, dash), CultureInfo.InvariantCulture);
                int end = dash < 0 ? start : (part.Substring(dash + 1).Length == 0 ? pageCount : int.Parse(part.Substring(dash + 1), CultureInfo.InvariantCulture));
                for (int i = start; i <= end; i++)
                    numbers.Add(i);
            }
            return numbers;
        }

        private static Page FindPage(Context c, List<Page> pages)
        {
            Page page = null;
            long pageId;
            int number;
            string idText = c.Query["pgid"] ?? c.Query["pageid"];
            if (idText != null && long.TryParse(idText, NumberStyles.Integer, CultureInfo.InvariantCulture, out pageId))
                page = pages.FirstOrDefault(p => p.Id == pageId);
            else if (int.TryParse(c.Query["pg"], NumberStyles.Integer, CultureInfo.InvariantCulture, out number) && number >= 1 && number <= pages.Count)
                page = pages[number - 1];
            if (page == null)
                throw new ServerError(404, ServerError.PageNotFound, "No such page.");
            return page;
        }

        private static string PartBlob(Page page, string part)
        {
            switch (part)
            {
                case "img": return page.Image;
                case "txt": return page.Text;
                case "loc": return page.Locations;
                case "lft": return page.Thumbnail;
                default: throw new ServerError(400, ServerError.InvalidArgument, "Unknown page part.");
            }
        }

        private static void SetPartBlob(Page page, string part, string blob)
        {
            switch (part)
            {
                case "img": page.Image = blob; break;
                case "txt": page.Text = blob; break;
                case "loc": page.Locations = blob; break;
                case "lft": page.Thumbnail = blob; break;
            }
        }

        #region versions

        public static VersionRecord FindVersion(Entry entry, int number)
        {
            VersionRecord record = entry.Versions.FirstOrDefault(v => v.Number == number);
            if (record == null)
                throw new ServerError(404, ServerError.NotFound, "No such version.");
            return record;
        }

        private static VersionRecord Snapshot(Context c, Entry entry, string comment)
        {
            VersionRecord record = new VersionRecord
            {
                Number = entry.Versions.Count == 0 ? 1 : entry.Versions.Max(v => v.Number) + 1,
                CreatedUtc = DateTime.UtcNow,
                CreatorName = c.Session.Account.Name,
                CreatorSid = c.Session.Account.Sid,
                Comment = comment ?? "",
                Template = entry.Template,
                Fields = entry.Fields.Select(f => new FieldValue { Name = f.Name, Values = new List<string>(f.Values) }).ToList(),
                Edoc = Store.CopyBlob(entry.Edoc),
                EdocMime = entry.EdocMime,
                Extension = entry.Extension,
                EdocSize = entry.EdocSize,
                EdocModifiedUtc = entry.EdocModifiedUtc,
                Pages = entry.Pages.Select(Store.CopyPage).ToList(),
            };
            entry.Versions.Add(record);
            return record;
        }

        /// <summary>Makes the entry's current contents those of a version (copies of its files).</summary>
        private static void Restore(Entry entry, VersionRecord record)
        {
            Store.DeleteBlob(entry.Edoc);
            foreach (Page page in entry.Pages)
            {
                foreach (string blob in new[] { page.Image, page.Text, page.Locations, page.Thumbnail })
                    Store.DeleteBlob(blob);
            }
            entry.Template = record.Template;
            entry.Fields = record.Fields.Select(f => new FieldValue { Name = f.Name, Values = new List<string>(f.Values) }).ToList();
            entry.Edoc = Store.CopyBlob(record.Edoc);
            entry.EdocMime = record.EdocMime;
            entry.Extension = record.Extension;
            entry.EdocSize = record.EdocSize;
            entry.EdocModifiedUtc = record.EdocModifiedUtc;
            entry.Pages = record.Pages.Select(Store.CopyPage).ToList();
        }

        private static void VersionControl(Context c, Entry entry, int version)
        {
            CheckWrite(c, entry);
            if (entry.Type != 2)
                throw new ServerError(400, ServerError.InvalidArgument, "Not a document.");
            string sid = c.Session.Account.Sid;
            VersionRecord created = null;
            switch (c.Method)
            {
                case "VERSION-CONTROL":
                    if (!entry.VersionControlled)
                    {
                        entry.VersionControlled = true;
                        created = Snapshot(c, entry, "");
                    }
                    break;
                case "CHECKOUT":
                    if (!entry.VersionControlled)
                        throw new ServerError(409, ServerError.InvalidArgument, "The document is not under version control.");
                    if (entry.CheckedOut)
                        throw new ServerError(423, ServerError.Locked, "The document is already checked out.");
                    entry.CheckedOut = true;
                    entry.CheckedOutBySid = sid;
                    break;
                case "CHECKIN":
                    if (!entry.CheckedOut || entry.CheckedOutBySid != sid)
                        throw new ServerError(409, ServerError.InvalidArgument, "The document is not checked out to this user.");
                    XDocument body = c.Xml();
                    bool keep = body != null && body.Descendants().Any(e => e.Name.LocalName == "keep-checked-out" && Values.ParseBool(e.Value));
                    XElement comment = body == null ? null : body.Descendants().FirstOrDefault(e => e.Name.LocalName == "comment");
                    // without a comment in the request, the version takes the comment saved on the document before
                    created = Snapshot(c, entry, comment == null ? entry.Comment : comment.Value);
                    if (!keep)
                    {
                        entry.CheckedOut = false;
                        entry.CheckedOutBySid = null;
                    }
                    break;
                case "UNCHECKOUT":
                    if (!entry.CheckedOut || entry.CheckedOutBySid != sid)
                        throw new ServerError(409, ServerError.InvalidArgument, "The document is not checked out to this user.");
                    if (entry.Versions.Count > 0)
                        Restore(entry, entry.Versions.OrderBy(v => v.Number).Last());
                    entry.CheckedOut = false;
                    entry.CheckedOutBySid = null;
                    break;
                case "UPDATE":
                    if (version < 1)
                        throw new ServerError(400, ServerError.InvalidArgument, "No version given.");
                    if (entry.CheckedOut && entry.CheckedOutBySid != sid)
                        throw new ServerError(423, ServerError.Locked, "The document is checked out to another user.");
                    Restore(entry, FindVersion(entry, version));
                    entry.CheckedOut = true;
                    entry.CheckedOutBySid = sid;
                    break;
            }
            Touch(entry);
            Store.Save();
            if (created != null)
                c.ResponseHeaders["Location"] = "/lf/+LF/version/" + entry.Id.ToString(CultureInfo.InvariantCulture) + "/" + created.Number.ToString(CultureInfo.InvariantCulture);
            c.Send(200);
        }

        private static XElement VersionXml(Entry entry, VersionRecord v)
        {
            return new XElement(Ns.Cr + "docversion",
                new XAttribute("docversionnumber", v.Number),
                new XAttribute("created", v.CreatedUtc.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("creatorname", v.CreatorName ?? ""),
                new XAttribute("sid", v.CreatorSid ?? ""),
                new XAttribute("comment", v.Comment ?? ""),
                new XAttribute("edoc-size", v.EdocSize),
                new XAttribute("edocmime", v.EdocMime ?? ""),
                new XAttribute("extension", v.Extension ?? ""),
                new XAttribute("edoclastmod", Values.Rfc1123(v.EdocModifiedUtc == DateTime.MinValue ? v.CreatedUtc : v.EdocModifiedUtc)),
                new XAttribute("img-count", v.Pages.Count(p => p.Image != null)),
                new XAttribute("txt-count", v.Pages.Count(p => p.Text != null)),
                new XAttribute("loc-count", v.Pages.Count(p => p.Locations != null)),
                new XAttribute("lft-count", v.Pages.Count(p => p.Thumbnail != null)),
                // Written with an end tag: the history reader steps past an empty element twice.
                "");
        }

        #endregion
    }

    /// <summary>Page information of a document, as a report stream.</summary>
    public static class Pages
    {
        /// <summary>XREPORT on a document without a "browse" body: its pages (?pg= limits them).</summary>
        public static void PageReport(Context c, Entry entry)
        {
            Store store = Program.Store;
            HashSet<int> numbers = Entries.PageNumbers(c.Query["pg"], entry.Pages.Count);
            XElement pages = new XElement(Ns.Cr + "pages", new XAttribute("entryid", entry.Id),
                entry.Pages.Select((p, i) => new { Page = p, Number = i + 1 }).Where(x => numbers.Contains(x.Number)).Select(x => PageXml(store, x.Page, x.Number)));
            c.ResponseHeaders["X-LF-RowCount"] = numbers.Count.ToString(CultureInfo.InvariantCulture);
            c.Send(200, ReportWriter.Write(pages), "application/vnd.obnevio.report");
        }

        /// <summary>
        /// "/lf/+LF/thumbnails/{id}" with the page numbers in "pagenum" elements: for each page
        /// with a thumbnail, lines of document id, width, page number and length, then the
        /// thumbnail's data and CRLF.
        /// </summary>
        public static void Thumbnails(Context c, Entry entry)
        {
            Store store = Program.Store;
            XDocument body = c.Xml();
            IEnumerable<int> numbers = body == null
                ? Enumerable.Range(1, entry.Pages.Count)
                : body.Descendants().Where(e => e.Name.LocalName == "pagenum").Select(e => int.Parse(e.Value, CultureInfo.InvariantCulture));
            System.IO.MemoryStream data = new System.IO.MemoryStream();
            foreach (int number in numbers.Where(n => n >= 1 && n <= entry.Pages.Count))
            {
                byte[] thumbnail = store.ReadBlob(entry.Pages[number - 1].Thumbnail);
                if (thumbnail == null || thumbnail.Length == 0)
                    continue;
                byte[] head = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "{0}\r\n0\r\n{1}\r\n{2}\r\n", entry.Id, number, thumbnail.Length));
                data.Write(head, 0, head.Length);
                data.Write(thumbnail, 0, thumbnail.Length);
                data.Write(new byte[] { 13, 10 }, 0, 2);
            }
            c.Send(200, data.ToArray(), "application/octet-stream");
        }

        /// <summary>A "page" element as PageInfo reads it; the size of a PNG image is read from its header.</summary>
        private static XElement PageXml(Store store, Page page, int number)
        {
            Func<string, int> size = blob => blob == null ? 0 : store.ReadBlob(blob).Length;
            XElement element = new XElement(Ns.Cr + "page",
                new XAttribute("id", page.Id),
                new XAttribute("number", number),
                new XAttribute("imagesize", size(page.Image)),
                new XAttribute("textsize", size(page.Text)),
                new XAttribute("locsize", size(page.Locations)),
                new XAttribute("thumbsize", size(page.Thumbnail)),
                new XAttribute("annotations", 0));
            byte[] image = store.ReadBlob(page.Image);
            if (image != null && image.Length >= 24 && image[0] == 0x89 && image[1] == (byte)'P' && image[2] == (byte)'N' && image[3] == (byte)'G')
            {
                element.Add(new XAttribute("width", (image[16] << 24) | (image[17] << 16) | (image[18] << 8) | image[19]));
                element.Add(new XAttribute("height", (image[20] << 24) | (image[21] << 16) | (image[22] << 8) | image[23]));
            }
            return element;
        }
    }
}
