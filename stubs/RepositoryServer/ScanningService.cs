// Stand-in for the repository server: the Web Access ScanningService (ASMX, SOAP 1.1, document/literal
// bodies as XmlSerializer writes them) at any path ending in "/ScanningService.asmx", which the web
// scanning connection (Obnevio.Connection.Web) stores captured documents through. The operation is the body's first
// element; its answer is "<op>Response/<op>Result". A session is kept in the "ScanSession" cookie:
// Negotiate reports whether the repository exists and whether a login is needed (none when the sharing
// key is the token of a live session, as the web client that starts the scanning hands on), Login
// takes a user name and password. The operations work on the same store as the other services: a document is
// created in a folder (found by id, else by path; renamed when the name is taken), becomes the
// session's scan document, takes its template, field values and tags, and its pages, each sent as
// image, text and word-location parts in chunks gathered under a token per part. Folder listings,
// templates (one with its fields), volumes and tags are read from the store. A failure is answered
// as a result with Success false and the error's code and message, as the service does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace RepositoryServer
{
    public static class ScanningService
    {
        private static readonly XNamespace Ns = "http://www.obnevio.com/webservices/webaccess8/";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string CookieName = "ScanSession";

        /// <summary>The document each session is scanning into, by session token.</summary>
        private static readonly Dictionary<string, int> ScanDocuments = new Dictionary<string, int>();
        /// <summary>Page parts being sent in chunks, by their token.</summary>
        private static readonly Dictionary<string, MemoryStream> Parts = new Dictionary<string, MemoryStream>();

        private static Store Store
        {
            get { return Program.Store; }
        }

        /// <summary>Answers the request when it is for this service; false when it is not.</summary>
        public static bool Handle(Context c)
        {
            if (!c.RawPath.EndsWith("/ScanningService.asmx", StringComparison.OrdinalIgnoreCase))
                return false;
            if (c.Method != "POST")
                throw new ServerError(405, ServerError.InvalidArgument, "The service takes SOAP requests (POST).");
            XElement call = c.Xml().Root.Element(Soap + "Body").Elements().First();
            string operation = call.Name.LocalName;
            XElement result;
            try
            {
                c.Session = FindSession(c);
                if (operation != "Negotiate" && operation != "Login" && operation != "KeepAlive" && c.Session == null)
                    result = Failure((int)ServerError.NotLoggedIn, "Not logged in.", "LoginRequired");
                else
                    result = Run(c, operation, call);
            }
            catch (ServerError error)
            {
                result = Failure((int)error.Code, error.Message);
            }
            XElement response = new XElement(Ns + (operation + "Response"));
            if (result != null)
                response.Add(new XElement(Ns + (operation + "Result"), result.Nodes()));
            c.SendXml(200, new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName), new XElement(Soap + "Body", response)));
            return true;
        }

        private static XElement Run(Context c, string operation, XElement call)
        {
            if (call.Element(Ns + "repository") != null)
                CheckRepository(Arg(call, "repository"));
            switch (operation)
            {
                case "Negotiate":
                    return Negotiate(c, Arg(call, "properties", "SharingKey"));
                case "Login":
                    return Login(c, Arg(call, "userName"), Arg(call, "password"));
                case "Logout":
                    ScanDocuments.Remove(c.Session.Token);
                    Program.EndSession(c.Session);
                    return Success();
                case "KeepAlive":
                    return null;
                case "GetDateTimeInfo":
                    return Success(new XElement(Ns + "Result", DateTimeInfo(c.Session)));
                case "RetrieveAllTemplates":
                    return Success(new XElement(Ns + "Result", Store.Data.Templates.Select(t => new XElement(Ns + "ScanningTemplate", TemplateXml(t)))));
                case "RetrieveFullTemplate":
                    return FullTemplate(Arg(call, "templateName"));
                case "RetrieveWriteableVolumes":
                    return Success(new XElement(Ns + "Result", VolumeList().Select(v => new XElement(Ns + "ScanningVolume", new XElement(Ns + "Id", v.Id), new XElement(Ns + "Name", v.Name)))));
                case "RetrieveAllTags":
                    return Success(new XElement(Ns + "Result", Store.Data.Tags.Select(t => new XElement(Ns + "ScanningTag",
                        new XElement(Ns + "Id", t.Id), new XElement(Ns + "Name", t.Name), new XElement(Ns + "DisplayName", t.Name),
                        new XElement(Ns + "Description", t.Description), new XElement(Ns + "IsSecure", XmlBool(t.IsSecure))))));
                case "RetrieveEntryListing":
                    return Listing(Folder(IntArg(call, "entryId"), null));
                case "UpdateEntryById":
                    return Success(new XElement(Ns + "Result", EntryXml(Existing(IntArg(call, "entryId")))));
                case "CreateDocument":
                    return CreateDocument(c, call.Element(Ns + "entry"));
                case "UpdateDocumentMetadata":
                    return UpdateMetadata(c, call.Element(Ns + "entry"), Arg(call, "options") ?? "");
                case "ImportPage":
                    return ImportPage(c, IntArg(call, "pageNumber"), call.Element(Ns + "imageData"), call.Element(Ns + "textData"), call.Element(Ns + "locationData"));
                case "SetScanDocument":
                    ScanDocuments[c.Session.Token] = Existing(IntArg(call, "entryId")).Id;
                    return Success();
                case "ClearScanDocument":
                    ScanDocuments.Remove(c.Session.Token);
                    return Success();
                case "ClearScanDocument2":
                    int scanned;
                    if (ScanDocuments.TryGetValue(c.Session.Token, out scanned) && scanned == IntArg(call, "entryId"))
                        ScanDocuments.Remove(c.Session.Token);
                    return null;
            }
            throw new ServerError(404, ServerError.NotFound, "The stand-in does not offer the operation " + operation + ".");
        }

        #region sessions

        private static Session FindSession(Context c)
        {
            foreach (string cookie in (c.Header("Cookie") ?? "").Split(';'))
            {
                string[] pair = cookie.Trim().Split(new[] { '=' }, 2);
                Session session;
                if (pair.Length == 2 && pair[0] == CookieName && Program.Sessions.TryGetValue(pair[1], out session))
                {
                    session.LastActivityUtc = DateTime.UtcNow;
                    return session;
                }
            }
            return null;
        }

        private static void CheckRepository(string repository)
        {
            if (!string.Equals(repository, Program.RepositoryName, StringComparison.OrdinalIgnoreCase))
                throw new ServerError(404, ServerError.NotFound, "No such repository: " + repository);
        }

        /// <summary>
        /// The repository is found; a login is needed unless the session cookie names a live
        /// session, or the sharing key is the token of one (the web client's session that started
        /// the scanning), whose account then gets a session of its own here.
        /// </summary>
        private static XElement Negotiate(Context c, string sharingKey)
        {
            Session shared;
            if (c.Session == null && !string.IsNullOrEmpty(sharingKey) && Program.Sessions.TryGetValue(sharingKey, out shared))
            {
                c.Session = Program.NewSession(shared.Account);
                c.Session.Shared = true;
                c.Session.HostName = "127.0.0.1";
                c.Session.ApplicationId = "ScanningService";
                c.ResponseHeaders["Set-Cookie"] = CookieName + "=" + c.Session.Token + "; path=/";
            }
            List<string> results = new List<string> { "RepositoryFound" };
            if (c.Session == null)
                results.Add("LoginRequired");
            return Success(
                new XElement(Ns + "Results", string.Join(" ", results)),
                new XElement(Ns + "AuthenticatedUser", c.Session == null ? "" : c.Session.Account.Name),
                new XElement(Ns + "ServerLocale", DateTimeInfo(c.Session)),
                new XElement(Ns + "Timestamp", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)),
                new XElement(Ns + "WebAccessVersion", SessionService.ServerVersion));
        }

        private static XElement Login(Context c, string user, string password)
        {
            Account account = Store.FindAccount(user ?? "");
            if (account == null || account.PasswordHash != Store.Hash(password))
                return Failure((int)ServerError.AccessDenied, "Bad user name or password.");
            Session session = Program.NewSession(account);
            session.HostName = "127.0.0.1";
            session.ApplicationId = "ScanningService";
            c.ResponseHeaders["Set-Cookie"] = CookieName + "=" + session.Token + "; path=/";
            return Success(new XElement(Ns + "Result", account.Name));
        }

        private static IEnumerable<XElement> DateTimeInfo(Session session)
        {
            return new[]
            {
                new XElement(Ns + "Calendar", "gregorian"),
                new XElement(Ns + "Locale", session == null ? "en-US" : session.Locale),
                new XElement(Ns + "TimeZoneId", "UTC"),
            };
        }

        #endregion

        #region entries

        private static Entry Existing(int id)
        {
            Entry entry = Store.Get(id);
            if (entry == null)
                throw new ServerError(404, ServerError.NotFound, "No such entry: " + id.ToString(CultureInfo.InvariantCulture));
            return entry;
        }

        /// <summary>A folder by id (above 0), else by its path ("\A\B"; empty is the root folder).</summary>
        private static Entry Folder(int id, string path)
        {
            Entry folder = id > 0 ? Store.Get(id) : Store.Resolve((path ?? "").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries));
            if (folder == null || folder.Type != 1)
                throw new ServerError(404, ServerError.NotFound, "No such folder: " + (id > 0 ? id.ToString(CultureInfo.InvariantCulture) : path));
            return folder;
        }

        private static IEnumerable<XElement> EntryXml(Entry entry)
        {
            Entry parent = entry.Id == 1 ? null : Store.Get(entry.ParentId);
            List<XElement> xml = new List<XElement>
            {
                new XElement(Ns + "Id", entry.Id),
                new XElement(Ns + "Name", entry.Name),
                // The path of the folder the entry is in, as the client joins it with the name.
                new XElement(Ns + "Path", parent == null ? "\\" : Store.UserPath(parent)),
                new XElement(Ns + "EntryType", entry.Type == 1 ? "Folder" : entry.Type == 2 ? "Document" : "Other"),
            };
            if (parent != null)
                xml.Add(new XElement(Ns + "Parent", EntryXml(parent)));
            return xml;
        }

        private static XElement Listing(Entry folder)
        {
            return Success(new XElement(Ns + "Results", Store.Children(folder.Id).Select(e => new XElement(Ns + "ScanningEntryListing",
                new XElement(Ns + "EntryId", e.Id),
                new XElement(Ns + "Name", e.Name),
                new XElement(Ns + "Flags", e.Type == 1 ? (Store.Children(e.Id).Any(child => child.Type == 1) ? "Folder HasChildren" : "Folder") : "None")))));
        }

        private static IEnumerable<XElement> TemplateXml(TemplateDef template)
        {
            return new[] { new XElement(Ns + "Id", template.Id), new XElement(Ns + "Name", template.Name), new XElement(Ns + "DisplayName", template.Name) };
        }

        /// <summary>
        /// The template with its fields (type, size, default, constraint, required, group, list
        /// values); every field may be read, created and edited. Id -1 when there is no such template.
        /// </summary>
        private static XElement FullTemplate(string name)
        {
            TemplateDef template = Store.FindTemplate(name ?? "");
            if (template == null)
                return Success(new XElement(Ns + "Result", new XElement(Ns + "Id", -1)));
            List<XElement> fields = new List<XElement>();
            foreach (TemplateField member in template.Fields)
            {
                FieldDef field = Store.FindField(member.Name);
                TemplateGroup group = template.Groups.FirstOrDefault(g => g.Id == member.GroupId);
                fields.Add(new XElement(Ns + "ScanningField",
                    new XElement(Ns + "Id", field.Id),
                    new XElement(Ns + "Name", field.Name),
                    new XElement(Ns + "DisplayName", field.Name),
                    new XElement(Ns + "FieldType", FieldTypeName(field.Type)),
                    new XElement(Ns + "Size", field.MaxLength),
                    new XElement(Ns + "DefaultValue", field.Default),
                    new XElement(Ns + "Regex", field.Constraint),
                    new XElement(Ns + "RegexError", field.ConstraintError),
                    new XElement(Ns + "IsMultivalued", XmlBool(field.IsMultiValue)),
                    new XElement(Ns + "IsRequired", XmlBool(((field.Flags | member.LocalFlags) & 0x2) != 0)),
                    new XElement(Ns + "IsFormField", "false"),
                    new XElement(Ns + "IsParentFormField", "false"),
                    new XElement(Ns + "IsRestricted", "false"),
                    new XElement(Ns + "GroupId", member.GroupId),
                    new XElement(Ns + "GroupName", group == null ? "" : group.Name),
                    new XElement(Ns + "Security", "Read Create Edit"),
                    new XElement(Ns + "Values", field.ListItems.Select(v => new XElement(Ns + "string", v)))));
            }
            return Success(new XElement(Ns + "Result", TemplateXml(template), new XElement(Ns + "Fields", fields)));
        }

        internal static string FieldTypeName(string type)
        {
            switch (type)
            {
                case "L": return "List";
                case "B": return "Binary";
                case "D": return "Date";
                case "A": return "DateTime";
                case "T": return "Time";
                case "N": return "Numeric";
                case "H": return "Short";
                case "I": return "Long";
                default: return "String";
            }
        }

        internal static List<VolumeDef> VolumeList()
        {
            if (Store.Data.Volumes.Count == 0)
                return new List<VolumeDef> { new VolumeDef { Id = 1, Name = "DEFAULT" } };
            return Store.Data.Volumes;
        }

        /// <summary>
        /// Creates the document in its parent folder, in the volume it names (else the default one),
        /// under a free name when AutoRename is asked; it becomes the session's scan document.
        /// </summary>
        private static XElement CreateDocument(Context c, XElement entry)
        {
            XElement parent = entry.Element(Ns + "Parent");
            int parentId = parent == null ? 1 : IntArg(parent, "Id");
            string parentPath = parent == null ? "" : Arg(parent, "Path");
            if (parent != null && parentId <= 0 && !string.IsNullOrEmpty(Arg(parent, "Name")))
                parentPath = Arg(parent, "Name");
            Entry folder = Folder(parentId, parentPath);
            string name = Arg(entry, "Name");
            if (string.IsNullOrEmpty(name))
                throw new ServerError(400, ServerError.InvalidArgument, "The document has no name.");
            if (Store.Child(folder.Id, name) != null)
            {
                if (!(Arg(c.Xml().Root.Element(Soap + "Body").Elements().First(), "options") ?? "").Contains("AutoRename"))
                    throw new ServerError(409, ServerError.Duplicate, "An entry of that name is already in the folder.");
                name = Store.FreeName(folder.Id, name);
            }
            Entry document = Store.Add(folder.Id, name, 2, c.Session.Account.Name);
            document.OwnerSid = c.Session.Account.Sid;
            string volume = Arg(entry, "Volume", "Name");
            document.Volume = VolumeList().Any(v => string.Equals(v.Name, volume, StringComparison.OrdinalIgnoreCase)) ? volume : VolumeList()[0].Name;
            ScanDocuments[c.Session.Token] = document.Id;
            Store.Save();
            return Success(new XElement(Ns + "ResultEntry", EntryXml(document)));
        }

        /// <summary>The scan document (or, with ExistingDocument, the entry named) takes the template, fields and tags the options name.</summary>
        private static XElement UpdateMetadata(Context c, XElement entry, string options)
        {
            Entry document = options.Contains("ExistingDocument") ? Existing(IntArg(entry, "Id")) : ScanDocument(c);
            if (options.Contains("Template"))
            {
                string template = Arg(entry, "Template", "Name");
                if (!string.IsNullOrEmpty(template) && Store.FindTemplate(template) == null)
                    throw new ServerError(404, ServerError.NotFound, "No such template: " + template);
                document.Template = IntArg(entry.Element(Ns + "Template"), "Id") == -1 ? "" : template ?? "";
            }
            if (options.Contains("Fields"))
            {
                foreach (XElement value in Children(entry, "Fields", "ScanningFieldValue"))
                {
                    string name = Arg(value, "FieldName");
                    FieldDef def = Store.FindField(name);
                    if (def == null)
                        throw new ServerError(404, ServerError.NotFound, "No such field: " + name);
                    document.Fields.RemoveAll(f => string.Equals(f.Name, def.Name, StringComparison.OrdinalIgnoreCase));
                    FieldValue field = new FieldValue { Name = def.Name };
                    field.Values.AddRange(Children(value, "FieldValue", "anyType").Select(v => v.Value));
                    foreach (string text in field.Values)
                    {
                        if (!Values.IsValid(def.Type, text))
                            throw new ServerError(400, ServerError.BadFieldValue, "Bad value for field " + def.Name + ": " + text);
                    }
                    document.Fields.Add(field);
                }
            }
            if (options.Contains("Tags"))
            {
                document.Tags.Clear();
                foreach (XElement value in Children(entry, "Tags", "ScanningTagValue"))
                {
                    Tag tag = Store.Data.Tags.FirstOrDefault(t => string.Equals(t.Name, Arg(value, "Name"), StringComparison.OrdinalIgnoreCase));
                    if (tag == null)
                        throw new ServerError(404, ServerError.NotFound, "No such tag: " + Arg(value, "Name"));
                    document.Tags.Add(new TagApplication { TagId = tag.Id, Comment = Arg(value, "Comment") ?? "" });
                }
            }
            document.ModifiedUtc = DateTime.UtcNow;
            document.ETag++;
            Store.Save();
            return Success();
        }

        private static Entry ScanDocument(Context c)
        {
            int id;
            Entry document = ScanDocuments.TryGetValue(c.Session.Token, out id) ? Store.Get(id) : null;
            if (document == null)
                throw new ServerError(400, ServerError.InvalidArgument, "No document is being scanned in this session.");
            return document;
        }

        /// <summary>
        /// One chunk of each part of a page of the scan document. The first chunk of a part opens a
        /// token for it; when no part has more to come the parts become page pageNumber (1-based),
        /// in place of the page that is there or after the last one.
        /// </summary>
        private static XElement ImportPage(Context c, int pageNumber, XElement image, XElement text, XElement locations)
        {
            Entry document = ScanDocument(c);
            if (pageNumber < 1)
                throw new ServerError(400, ServerError.InvalidArgument, "Page numbers start at 1.");
            string imageToken = Gather(image), textToken = Gather(text), locationToken = Gather(locations);
            bool more = new[] { image, text, locations }.Any(part => part != null && Values.ParseBool(Arg(part, "MoreData")));
            if (!more)
            {
                Page page = new Page { Id = Store.Data.NextPageId++ };
                page.Image = Take(imageToken);
                page.Text = Take(textToken);
                page.Locations = Take(locationToken);
                if (page.Image != null)
                    page.ImageType = ImageType(Store.ReadBlob(page.Image));
                if (pageNumber <= document.Pages.Count)
                    document.Pages[pageNumber - 1] = page;
                else
                    document.Pages.Add(page);
                document.ModifiedUtc = DateTime.UtcNow;
                document.ETag++;
                Store.Save();
            }
            return Success(new XElement(Ns + "ImageToken", imageToken ?? ""), new XElement(Ns + "TextToken", textToken ?? ""), new XElement(Ns + "LocationToken", locationToken ?? ""));
        }

        /// <summary>Adds the first Length bytes of the part's Data under its token (a new one when it has none); null when the part is not sent.</summary>
        private static string Gather(XElement part)
        {
            if (part == null)
                return null;
            string token = Arg(part, "Token");
            MemoryStream gathered;
            if (string.IsNullOrEmpty(token) || !Parts.TryGetValue(token, out gathered))
            {
                token = Guid.NewGuid().ToString("N");
                Parts[token] = gathered = new MemoryStream();
            }
            byte[] data = Convert.FromBase64String(Arg(part, "Data") ?? "");
            int length = int.Parse(Arg(part, "Length") ?? "0", CultureInfo.InvariantCulture);
            gathered.Write(data, 0, Math.Max(0, Math.Min(length, data.Length)));
            return token;
        }

        /// <summary>The gathered part as a blob of the store; null when it is empty or was not sent.</summary>
        private static string Take(string token)
        {
            MemoryStream gathered;
            if (token == null || !Parts.TryGetValue(token, out gathered))
                return null;
            Parts.Remove(token);
            return gathered.Length == 0 ? null : Store.WriteBlob(gathered.ToArray());
        }

        internal static string ImageType(byte[] data)
        {
            if (data.Length > 3 && data[0] == 0x89 && data[1] == (byte)'P') return "image/png";
            if (data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8) return "image/jpeg";
            if (data.Length > 3 && (data[0] == (byte)'I' || data[0] == (byte)'M') && data[1] == data[0]) return "image/tiff";
            if (data.Length > 1 && data[0] == (byte)'B' && data[1] == (byte)'M') return "image/bmp";
            return "application/octet-stream";
        }

        #endregion

        private static string Arg(XElement element, params string[] path)
        {
            foreach (string name in path)
                element = element == null ? null : element.Element(Ns + name);
            return element == null ? null : element.Value;
        }

        private static int IntArg(XElement element, string name)
        {
            string value = Arg(element, name);
            return string.IsNullOrEmpty(value) ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }

        private static IEnumerable<XElement> Children(XElement element, string list, string item)
        {
            XElement holder = element == null ? null : element.Element(Ns + list);
            return holder == null ? Enumerable.Empty<XElement>() : holder.Elements(Ns + item);
        }

        private static string XmlBool(bool value)
        {
            return value ? "true" : "false";
        }

        private static XElement Success(params object[] content)
        {
            return new XElement("result", new XElement(Ns + "Success", "true"), content);
        }

        private static XElement Failure(int code, string message, string flags = null)
        {
            return new XElement("result", new XElement(Ns + "Success", "false"),
                new XElement(Ns + "Errors", new XElement(Ns + "ScanningError", new XElement(Ns + "ErrorCode", code), new XElement(Ns + "Message", message))),
                flags == null ? null : new XElement(Ns + "Flags", flags));
        }
    }
}
