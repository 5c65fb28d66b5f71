// Stand-in for the repository server: the Web Access OfficeIntegrationService, SOAP 1.1 with
// XmlSerializer-style bodies, at any path ending in "/OfficeIntegrationService.svc" (the WebAccess
// Monitor's WCF client) or "/OfficeIntegrationService.asmx" (the ASMX client library). The
// operation is the body's first element; its answer is "<op>Response/<op>Result". A session is
// kept in the "OISession" cookie: Authenticate takes a sharing key, which is the token of a live
// session of the same server (the web client's), and Login a user name and password; the
// session has every feature right and none of the licensed server features. The
// operations work on the same store as the other services: entry info, folder listings (also of
// one entry and of the user's user areas), new folders and documents (a document in a folder that
// versions its children starts under version control, checked out to its maker), free names,
// writable volumes, security levels (none), templates with their fields, tags, localized names
// (none), template and field values, temporary locks, entry comments, version control and history,
// the user's settings (kept as account attributes; the connection settings at their defaults but
// the folder last archived to), text or image pages, electronic-file export
// (whole document or a version, in ranges) and import (in blocks), check out, check in with a
// comment (a new version), undo check out, persistent lock and unlock. Files are imported as new
// documents with an import token instead of a session: a logged-in session asks for one for a
// folder ("POST /lf/+LF/importtoken?tocid=<folder id>", as for a WOPI access token), ImportFile
// takes the file in chunks joined by their file token and makes the document in that folder,
// RefreshImportFileStatus answers for the import named by the "OIImport" cookie that ImportFile
// sets, and CancelImport ends the token. A failure is answered as a
// result with Success false and the error's code and message, as the service does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace RepositoryServer
{
    public static class OfficeIntegrationService
    {
        public static readonly XNamespace Ns = "http://www.obnevio.com/webservices/webaccess8/";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string CookieName = "OISession";
        private const string ImportCookieName = "OIImport";
        /// <summary>The error code the clients take as "sign in again".</summary>
        private const int NotAuthenticated = 9010;
        /// <summary>The e-mail option bits of [Settings]MsgImp_OptionFlags the clients read.</summary>
        private const int AttachmentsLeftInMessage = 1 << 4, AttachmentsSeparated = 1 << 5, EmailFieldsApplied = 1 << 8, FileListUsed = 1 << 9;

        /// <summary>Files being exported in ranges: the contents as they were at the first range.</summary>
        private static readonly Dictionary<string, byte[]> Exports = new Dictionary<string, byte[]>();
        /// <summary>Electronic files being imported in blocks, by their token.</summary>
        private static readonly Dictionary<string, MemoryStream> Imports = new Dictionary<string, MemoryStream>();

        /// <summary>An import token: the session it was issued to and the folder its documents go to.</summary>
        private class ImportGrant
        {
            public Session Session;
            public int FolderId;
        }

        /// <summary>The live import tokens.</summary>
        private static readonly Dictionary<string, ImportGrant> ImportGrants = new Dictionary<string, ImportGrant>();

        private static Store Store
        {
            get { return Program.Store; }
        }

        /// <summary>Answers the request when it is for this service; false when it is not.</summary>
        public static bool Handle(Context c)
        {
            if (!c.RawPath.EndsWith("/OfficeIntegrationService.svc", StringComparison.OrdinalIgnoreCase)
                && !c.RawPath.EndsWith("/OfficeIntegrationService.asmx", StringComparison.OrdinalIgnoreCase))
                return false;
            if (c.Method != "POST")
                throw new ServerError(405, ServerError.InvalidArgument, "The service takes SOAP requests (POST).");
            XElement call = c.Xml().Root.Element(Soap + "Body").Elements().First();
            string operation = call.Name.LocalName;
            XElement result;
            try
            {
                // The import token authorises the import operations, which need no session; the
                // repositories are listed before sign-in.
                bool logIn = operation == "Authenticate" || operation == "Login" || operation == "LoginEx" || operation == "RetrieveRepositories"
                    || operation == "ImportFile" || operation == "RefreshImportFileStatus" || operation == "CancelImport";
                if (!logIn)
                    c.Session = FindSession(c);
                if (!logIn && c.Session == null)
                    result = Failure(NotAuthenticated, "The session has expired or was never opened; authenticate again.");
                else
                    result = Run(c, operation, call);
            }
            catch (ServerError error)
            {
                result = Failure((int)error.Code, error.Message);
            }
            XElement envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                new XElement(Soap + "Body", new XElement(Ns + (operation + "Response"), new XElement(Ns + (operation + "Result"), result.Attributes(), result.Nodes()))));
            c.SendXml(200, envelope);
            return true;
        }

        private static XElement Run(Context c, string operation, XElement call)
        {
            switch (operation)
            {
                case "Authenticate":
                    return Authenticate(c, Arg(call, "repository"), Arg(call, "authOpt", "SharingKey"));
                case "Login":
                case "LoginEx":
                    return Login(c, Arg(call, "repositoryName"), Arg(call, "userName"), Arg(call, "password"));
                case "RetrieveRepositories":
                    // Asked before signing in (the add-in's server check): the store's repository.
                    return Success(new XElement(Ns + "Result", new XElement(Ns + "string", Program.RepositoryName)));
                case "Lock":
                    Entries.TempLockForService(c, Document(call, "entryId", false));
                    return Success();
                case "Unlock":
                    Entries.TempUnlockForService(c, Document(call, "entryId", false));
                    return Success();
                case "SetVersionComment":
                    Entry commented = Document(call, "entryId", false);
                    Entries.CheckWrite(c, commented);
                    commented.Comment = Arg(call, "comment") ?? "";
                    Touch(commented);
                    return Success();
                case "GetSettings":
                    // The folder last archived to and the e-mail options are the user's settings
                    // (SaveSetting keeps them; no e-mail options kept, or 0, leave the attachments
                    // in the message, the other options off); the others have their default
                    // values; versions are tracked unless the repository's options turn it off.
                    CheckRepository(Arg(call, "repositoryName"));
                    NamedValue recent = AccountSetting(c, "[Settings]SendToOutlookFolder");
                    NamedValue email = AccountSetting(c, "[Settings]MsgImp_OptionFlags");
                    int flags;
                    if (email == null || !int.TryParse(email.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out flags) || flags == 0)
                        flags = AttachmentsLeftInMessage;
                    return Success(new XElement(Ns + "EmailLinkTypes"), new XElement(Ns + "EmailFieldMap"), new XElement(Ns + "RecentImportFolder", recent == null ? "" : recent.Value),
                        new XElement(Ns + "AttachmentLeaveInMessage", XmlBool((flags & AttachmentsLeftInMessage) != 0)), new XElement(Ns + "AttachmentSeparated", XmlBool((flags & AttachmentsSeparated) != 0)),
                        new XElement(Ns + "AutoApplyEmailFields", XmlBool((flags & EmailFieldsApplied) != 0)), new XElement(Ns + "FileDistribution", XmlBool((flags & FileListUsed) != 0)),
                        new XElement(Ns + "MsgImpOptionFlags", flags),
                        new XElement(Ns + "VersionTracking", !Program.Store.Data.Options.Any(o => o.Name == "VersionTrackingDisabled" && Values.ParseBool(o.Value))));
                case "GetSetting":
                    // One of the user's settings, kept as an attribute of the account (as the
                    // repository library keeps them); none kept answers no value.
                    CheckRepository(Arg(call, "repositoryName"));
                    NamedValue setting = AccountSetting(c, Arg(call, "key"));
                    return setting == null ? Success() : Success(new XElement(Ns + "Result", setting.Value));
                case "SaveSetting":
                    CheckRepository(Arg(call, "repositoryName"));
                    c.Session.Account.Attributes.RemoveAll(a => string.Equals(a.Name, Arg(call, "key"), StringComparison.OrdinalIgnoreCase));
                    c.Session.Account.Attributes.Add(new NamedValue { Name = Arg(call, "key"), Value = Arg(call, "v") ?? "" });
                    Store.Save();
                    return Success();
                case "IsConnectionAvailable":
                    // Reached only with a live session.
                    CheckRepository(Arg(call, "repositoryName"));
                    return Success();
                case "CreateEntry":
                    return Success(new XElement(Ns + "ResultEntry", EntryXml(Create(c, call))));
                case "RetrieveEntryListing":
                    return Success(new XElement(Ns + "Results", Store.Children(Document(call, "entryId", false).Id)
                        .Where(e => Security.Allows(c.Session, e, Security.Browse)).Select(ListingXml)));
                case "RetrieveSingleEntry":
                    // The entry itself as a listing row.
                    return Success(new XElement(Ns + "Results", ListingXml(Document(call, "entryId", false))));
                case "RetrieveUserAreaListing":
                    // The session's own user area of that name; none yet lists nothing.
                    CheckRepository(Arg(call, "repositoryName"));
                    UserAreaDef area = Store.Data.UserAreas.FirstOrDefault(a => a.OwnerSid == c.Session.Account.Sid && a.Name == Arg(call, "userAreaName"));
                    return Success(new XElement(Ns + "Results", (area == null ? new List<int>() : area.EntryIds).Select(Store.Get)
                        .Where(e => e != null && Security.Allows(c.Session, e, Security.Browse)).Select(ListingXml)));
                case "RetrieveWriteableVolumes":
                    CheckRepository(Arg(call, "repositoryName"));
                    return Success(new XElement(Ns + "Result", ScanningService.VolumeList().Select(v => new XElement(Ns + "OPVolume",
                        new XElement(Ns + "Id", v.Id), new XElement(Ns + "Name", v.Name), new XElement(Ns + "SourceLogicId", 0)))));
                case "RetrieveClassifcationLevels":
                    // The operation's name as the service spells it; this server defines no security levels.
                    CheckRepository(Arg(call, "repositoryName"));
                    return Success(new XElement(Ns + "Result"));
                case "GetSuggestedName":
                    // A free name for a new child of the folder, as the folder's name suggestion gives it.
                    CheckRepository(Arg(call, "repositoryName"));
                    Entry suggesting = Store.Resolve((Arg(call, "folderPath") ?? "").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries));
                    if (suggesting == null || suggesting.Type != 1)
                        throw new ServerError(404, ServerError.NotFound, "No such folder: " + Arg(call, "folderPath"));
                    return Success(new XElement(Ns + "Value", Store.FreeName(suggesting.Id, Arg(call, "name") ?? "")));
                case "RetrieveAllTemplates":
                    CheckRepository(Arg(call, "repositoryName"));
                    return Success(new XElement(Ns + "Result", Store.Data.Templates.Select(t => new XElement(Ns + "OPTemplate", new XElement(Ns + "Id", t.Id), new XElement(Ns + "Name", t.Name)))));
                case "GetAllTemplateLocalizedNames":
                case "GetAllFieldLocalizedNames":
                case "GetAllTagLocalizedNames":
                    // Names in other languages: this server keeps none.
                    CheckRepository(Arg(call, "repositoryName"));
                    return Success(new XElement(Ns + "Result"));
                case "RetrieveAllTags":
                    CheckRepository(Arg(call, "repositoryName"));
                    return Success(new XElement(Ns + "Result", Store.Data.Tags.Select(t => new XElement(Ns + "OPTag", new XElement(Ns + "Id", t.Id), new XElement(Ns + "Name", t.Name),
                        new XElement(Ns + "Description", t.Description), new XElement(Ns + "IsSecure", XmlBool(t.IsSecure)), new XElement(Ns + "WatermarkText", t.WatermarkText)))));
                case "GetFullTemplate":
                    CheckRepository(Arg(call, "repositoryName"));
                    TemplateDef full = Store.Data.Templates.FirstOrDefault(t => t.Id == IntArg(call, "templateId"));
                    if (full == null)
                        throw new ServerError(404, ServerError.NotFound, "No such template: " + Arg(call, "templateId"));
                    return Success(new XElement(Ns + "ResultTemplate", TemplateXml(full, IntArg(call, "maxListCount"))));
                case "GetEntryMetadata":
                    return Success(new XElement(Ns + "ResultMetadata", MetadataXml(Document(call, "entryId", false))));
                case "SetEntryMetadata":
                    Entry described = Document(call, "entryId", false);
                    SetMetadata(c, described, call.Element(Ns + "metadata"));
                    return Success(new XElement(Ns + "ResultMetadata", MetadataXml(described)));
                case "PutUnderVersionControl":
                    Entries.VersionControlForService(c, Document(call, "entryId", true), Arg(call, "options", "Comment"));
                    return Success();
                case "RetrieveVersionHistory":
                    Entry history = Document(call, "entryId", true);
                    return Success(new XElement(Ns + "Result",
                        new XElement(Ns + "Versions", history.Versions.OrderBy(v => v.Number).Select(v => new XElement(Ns + "OPDocumentVersion",
                            new XElement(Ns + "VersionNumber", v.Number), new XElement(Ns + "Creator", v.CreatorName ?? ""),
                            new XElement(Ns + "CreationDateTime", v.CreatedUtc.ToString("o", CultureInfo.InvariantCulture)),
                            new XElement(Ns + "Comment", v.Comment ?? ""), new XElement(Ns + "Extension", v.Extension ?? "")))),
                        new XElement(Ns + "LatestVersionNumber", history.Versions.Count == 0 ? 0 : history.Versions.Max(v => v.Number))));
                case "Logout":
                    Program.EndSession(c.Session);
                    return Success();
                case "DisposeEntry":
                    // The client lets go of an entry it worked on; this server holds nothing for it.
                    Document(call, "entryId", false);
                    return Success();
                case "GetEntryByPath":
                    CheckRepository(Arg(call, "repositoryName"));
                    Entry named = Store.Resolve((Arg(call, "entryPath") ?? "").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries));
                    if (named == null)
                        throw new ServerError(404, ServerError.NotFound, "No such entry: " + Arg(call, "entryPath"));
                    return Success(new XElement(Ns + "ResultEntry", EntryXml(named)));
                case "GetEntryById":
                    return Success(new XElement(Ns + "ResultEntry", EntryXml(Document(call, "entryId", false))));
                case "RetrieveEntrySecurity":
                    return Success(new XElement(Ns + "Security", SecurityXml(c, Document(call, "docId", false))));
                case "ExportDocument":
                    return Export(Document(call, "docId", true), null, call);
                case "ExportDocumentVersion":
                    Entry versioned = Document(call, "docId", true);
                    return Export(versioned, Entries.FindVersion(versioned, IntArg(call, "version")), call);
                case "ImportElectDocument":
                    return Import(c, Document(call, "docId", true), call.Element(Ns + "efile"));
                case "ImportDocument":
                    return ImportPages(c, Document(call, "docId", true), call.Element(Ns + "doc"));
                case "CheckOut":
                    Entries.CheckOutForService(c, Document(call, "entryId", true));
                    return Success();
                case "CheckIn":
                    Entries.CheckInForService(c, Document(call, "entryId", true), Arg(call, "options", "Comment"));
                    return Success();
                case "UndoCheckout":
                    Entries.UndoCheckOutForService(c, Document(call, "entryId", true));
                    return Success();
                case "PersistentLock":
                    Entries.PersistentLockForService(c, Document(call, "entryId", true), Arg(call, "comment"));
                    return Success();
                case "PersistentUnlock":
                    Entries.PersistentUnlockForService(c, Document(call, "entryId", true), Values.ParseBool(Arg(call, "checkin")));
                    return Success();
                case "ImportFile":
                    CheckRepository(Arg(call, "repositoryName"));
                    return ImportFile(c, call.Element(Ns + "importData"));
                case "RefreshImportFileStatus":
                    // The status names no import: it is the one of the client's last ImportFile.
                    CheckRepository(Arg(call, "repositoryName"));
                    Grant(FindCookie(c, ImportCookieName));
                    // Typed, as the clients read the result as OPFileImportStatus.
                    return Success(new XAttribute(XNamespace.Xmlns + "xsi", Xsi.NamespaceName), new XAttribute(XNamespace.Xmlns + "op", Ns.NamespaceName),
                        new XAttribute(Xsi + "type", "op:OPFileImportStatus"));
                case "CancelImport":
                    CheckRepository(Arg(call, "repositoryName"));
                    Grant(Arg(call, "importToken"));
                    ImportGrants.Remove(Arg(call, "importToken"));
                    return Success();
            }
            throw new ServerError(404, ServerError.NotFound, "The stand-in does not offer the operation " + operation + ".");
        }

        #region sessions

        private static Session FindSession(Context c)
        {
            Session session;
            if (!Program.Sessions.TryGetValue(FindCookie(c, CookieName) ?? "", out session))
                return null;
            session.LastActivityUtc = DateTime.UtcNow;
            return session;
        }

        private static string FindCookie(Context c, string name)
        {
            foreach (string cookie in (c.Header("Cookie") ?? "").Split(';'))
            {
                string[] pair = cookie.Trim().Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0] == name)
                    return pair[1];
            }
            return null;
        }

        private static void CheckRepository(string repository)
        {
            if (!string.Equals(repository, Program.RepositoryName, StringComparison.OrdinalIgnoreCase))
                throw new ServerError(404, ServerError.NotFound, "No such repository: " + repository);
        }

        /// <summary>Opens a session for the account whose live session the sharing key names.</summary>
        private static XElement Authenticate(Context c, string repository, string sharingKey)
        {
            CheckRepository(repository);
            Session shared;
            if (string.IsNullOrEmpty(sharingKey) || !Program.Sessions.TryGetValue(sharingKey, out shared))
                return Failure(NotAuthenticated, "The sharing key is not valid or its session has ended.");
            Session session = Program.NewSession(shared.Account);
            session.Shared = true;
            session.ReadOnly = shared.ReadOnly;
            session.Locale = shared.Locale;
            return Opened(c, session);
        }

        private static XElement Login(Context c, string repository, string user, string password)
        {
            CheckRepository(repository);
            Account account = Store.FindAccount(user ?? "");
            if (account == null || account.PasswordHash != Store.Hash(password))
                return Failure((int)ServerError.AccessDenied, "Bad user name or password.");
            return Opened(c, Program.NewSession(account));
        }

        /// <summary>The session's user's setting of that name (an attribute of the account); null when none is kept.</summary>
        private static NamedValue AccountSetting(Context c, string key)
        {
            return c.Session.Account.Attributes.FirstOrDefault(a => string.Equals(a.Name, key, StringComparison.OrdinalIgnoreCase));
        }

        private static XElement Opened(Context c, Session session)
        {
            session.HostName = "127.0.0.1";
            session.ApplicationId = "OfficeIntegrationService";
            c.ResponseHeaders["Set-Cookie"] = CookieName + "=" + session.Token + "; path=/";
            return Success(
                // The port this stand-in serves: the add-in registers the repository with it.
                new XElement(Ns + "Port", c.LocalPort),
                new XElement(Ns + "UserName", session.Account.Name),
                new XElement(Ns + "ServerName", "127.0.0.1"),
                new XElement(Ns + "Shared", XmlBool(session.Shared)),
                new XElement(Ns + "ReadOnly", XmlBool(session.ReadOnly)),
                // Every account has every feature right, as the entry listings' feature rights say.
                new XElement(Ns + "FeatureRight", -1),
                // Neither of the licensed features the clients ask for (advanced audit trail, digital signature).
                new XElement(Ns + "ServerFeatures"),
                new XElement(Ns + "UserSid", session.Account.Sid ?? ""),
                new XElement(Ns + "WAVersion", SessionService.ServerVersion),
                new XElement(Ns + "LocaleName", session.Locale),
                new XElement(Ns + "TimeZoneId", "UTC"),
                new XElement(Ns + "CalendarType", "gregorian"),
                new XElement(Ns + "CloudMode", "false"),
                new XElement(Ns + "RepositoryDisplayName", Program.RepositoryName));
        }

        /// <summary>
        /// "POST /lf/+LF/importtoken?tocid=": a new import token of the request's session for the
        /// folder, answered as text (X-LF-ID the folder's id). The session must be able to create
        /// documents in the folder.
        /// </summary>
        public static void IssueImportToken(Context c)
        {
            if (c.Method != "POST")
                throw new ServerError(405, ServerError.InvalidArgument);
            Entry folder = Program.ResolveEntryRef(c.Query["tocid"] ?? "");
            if (folder.Type != 1)
                throw new ServerError(400, ServerError.InvalidArgument, "Not a folder.");
            Security.Demand(c.Session, folder, "create-document");
            string token = Guid.NewGuid().ToString("N");
            ImportGrants[token] = new ImportGrant { Session = c.Session, FolderId = folder.Id };
            c.ResponseHeaders["X-LF-ID"] = folder.Id.ToString(CultureInfo.InvariantCulture);
            c.Send(200, Encoding.ASCII.GetBytes(token), "text/plain");
        }

        private static ImportGrant Grant(string importToken)
        {
            ImportGrant grant;
            if (string.IsNullOrEmpty(importToken) || !ImportGrants.TryGetValue(importToken, out grant))
                throw new ServerError(403, ServerError.AccessDenied, "The import token is not valid or the import was cancelled.");
            return grant;
        }

        #endregion

        #region entries and files

        private static string Arg(XElement call, params string[] path)
        {
            XElement element = call;
            foreach (string name in path)
                element = element == null ? null : element.Element(Ns + name);
            return element == null ? null : element.Value;
        }

        private static int IntArg(XElement call, string name)
        {
            return int.Parse(Arg(call, name) ?? "0", CultureInfo.InvariantCulture);
        }

        /// <summary>The entry the call names; with documentOnly, refused unless it is a document.</summary>
        private static Entry Document(XElement call, string name, bool documentOnly)
        {
            CheckRepository(Arg(call, "repositoryName"));
            Entry entry = Store.Get(IntArg(call, name));
            if (entry == null)
                throw new ServerError(404, ServerError.NotFound, "No such entry: " + Arg(call, name));
            if (documentOnly && entry.Type != 2)
                throw new ServerError(400, ServerError.InvalidArgument, "Not a document.");
            return entry;
        }

        private static IEnumerable<XElement> EntryXml(Entry entry)
        {
            return new[]
            {
                new XElement(Ns + "Id", entry.Id),
                new XElement(Ns + "Name", entry.Name),
                new XElement(Ns + "Path", Store.UserPath(entry)),
                new XElement(Ns + "EntryType", entry.Type == 1 ? "Folder" : entry.Type == 2 ? "Document" : "Other"),
                new XElement(Ns + "IsVersioned", XmlBool(entry.VersionControlled)),
                new XElement(Ns + "Comment", entry.Comment ?? ""),
                new XElement(Ns + "Extension", entry.Extension ?? ""),
                new XElement(Ns + "MimeType", entry.EdocMime ?? ""),
                // Last, as the WebAccess Monitor's client reads the members above in their order and
                // stops at one it does not know (the library's client takes any order).
                // Every account has all rights (see SecurityXml).
                new XElement(Ns + "EffectiveRight", int.MaxValue),
                // The volume it is kept in (a folder: the one its new documents go to).
                new XElement(Ns + "Volume", new XElement(Ns + "Id", ScanningService.VolumeList().Where(v => string.Equals(v.Name, entry.Volume, StringComparison.OrdinalIgnoreCase)).Select(v => v.Id).FirstOrDefault()),
                    new XElement(Ns + "Name", entry.Volume ?? "")),
            };
        }

        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>A new folder or document (OPEntry: Name, EntryType, Parent.Path or Parent.Id); AutoRename (options) picks a free name.</summary>
        private static Entry Create(Context c, XElement call)
        {
            CheckRepository(Arg(call, "repositoryName"));
            XElement wanted = call.Element(Ns + "entry");
            string parentPath = Arg(wanted, "Parent", "Path");
            int parentId = int.Parse(Arg(wanted, "Parent", "Id") ?? "0", CultureInfo.InvariantCulture);
            Entry parent = parentId > 0 ? Store.Get(parentId)
                : Store.Resolve((parentPath ?? "").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries));
            if (parent == null || parent.Type != 1)
                throw new ServerError(404, ServerError.NotFound, "No such folder: " + parentPath);
            bool folder = Arg(wanted, "EntryType") == "Folder";
            Security.Demand(c.Session, parent, folder ? "create-folder" : "create-document");
            string name = Arg(wanted, "Name") ?? "";
            if (Store.Child(parent.Id, name) != null)
            {
                if (!(Arg(call, "options") ?? "").Contains("AutoRename"))
                    throw new ServerError(405, ServerError.Duplicate, "An entry of that name already exists.");
                name = Store.FreeName(parent.Id, name);
            }
            Entry entry = Store.Add(parent.Id, name, folder ? 1 : 2, c.Session.Account.Name);
            entry.OwnerSid = c.Session.Account.Sid;
            // A document made in a folder that versions its children is under version control from
            // the start (version 1), checked out to its maker, who checks its first contents in (as
            // the store's WebDAV creation makes it).
            if (!folder && parent.AutoVersionChildren)
            {
                Entries.VersionControlForService(c, entry, "");
                entry.CheckedOut = true;
                entry.CheckedOutBySid = entry.OwnerSid;
            }
            Store.Save();
            return entry;
        }

        /// <summary>An entry of a folder listing: kind flags (Valid, and Folder or Document) and its template.</summary>
        private static XElement ListingXml(Entry entry)
        {
            TemplateDef template = string.IsNullOrEmpty(entry.Template) ? null : Store.FindTemplate(entry.Template);
            int flags = 2048 | (entry.Type == 1 ? 8 : entry.Type == 2 ? 16 : entry.Type == 3 ? 256 : 0)
                | (entry.VersionControlled ? 2 : 0) | (entry.CheckedOut ? 1024 : 0) | (entry.Edoc != null ? 512 : 0);
            return new XElement(Ns + "OPEntryListing", new XElement(Ns + "Id", entry.Id), new XElement(Ns + "Path", Store.UserPath(entry)),
                new XElement(Ns + "DisplayName", entry.Name), new XElement(Ns + "VolumeName", entry.Volume ?? ""),
                new XElement(Ns + "ClassificationLevel", entry.ClassificationLevel), new XElement(Ns + "Flags", flags),
                new XElement(Ns + "Columns"), new XElement(Ns + "Extension", entry.Extension ?? ""), new XElement(Ns + "Template", entry.Template ?? ""),
                new XElement(Ns + "TemplateColor", 0), new XElement(Ns + "TemplateId", template == null ? 0 : template.Id));
        }

        /// <summary>The entry's template and field values (each value a string).</summary>
        private static IEnumerable<XElement> MetadataXml(Entry entry)
        {
            TemplateDef template = string.IsNullOrEmpty(entry.Template) ? null : Store.FindTemplate(entry.Template);
            return new[]
            {
                new XElement(Ns + "EmptyTemplate", XmlBool(template == null)),
                new XElement(Ns + "TemplateName", entry.Template ?? ""),
                new XElement(Ns + "TemplateId", template == null ? 0 : template.Id),
                new XElement(Ns + "FromExistEntry", "true"),
                new XElement(Ns + "FieldValues", entry.Fields.Select(f => new XElement(Ns + "OPFieldValue",
                    new XElement(Ns + "FieldName", f.Name), new XElement(Ns + "FieldType", "String"),
                    new XElement(Ns + "FieldValue", f.Values.Select(v => new XElement(Ns + "anyType", new XAttribute(XNamespace.Xmlns + "xsi", Xsi.NamespaceName),
                        new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"), new XAttribute(Xsi + "type", "xsd:string"), v)))))),
                new XElement(Ns + "TagValues"),
                new XElement(Ns + "Options", "Fields Template"),
            };
        }

        /// <summary>The template with its fields (each with at most maxListCount list values when given), groups and required fields.</summary>
        private static IEnumerable<XElement> TemplateXml(TemplateDef template, int maxListCount)
        {
            var members = template.Fields.Select(m => new { Member = m, Field = Store.FindField(m.Name) }).Where(m => m.Field != null).ToList();
            Func<FieldDef, TemplateField, bool> required = (field, member) => ((field.Flags | member.LocalFlags) & 0x2) != 0;
            return new[]
            {
                new XElement(Ns + "Id", template.Id),
                new XElement(Ns + "Name", template.Name),
                new XElement(Ns + "Fields", members.Select(m => new XElement(Ns + "OPField",
                    new XElement(Ns + "Id", m.Field.Id), new XElement(Ns + "Name", m.Field.Name),
                    new XElement(Ns + "Type", ScanningService.FieldTypeName(m.Field.Type)), new XElement(Ns + "OriginalType", ScanningService.FieldTypeName(m.Field.Type)),
                    new XElement(Ns + "Format", "None"), new XElement(Ns + "FormatPattern", m.Field.Pattern), new XElement(Ns + "Securities", "Read Create Edit"),
                    new XElement(Ns + "Size", m.Field.MaxLength), new XElement(Ns + "Regex", m.Field.Constraint), new XElement(Ns + "RegexError", m.Field.ConstraintError),
                    new XElement(Ns + "IsRequired", XmlBool(required(m.Field, m.Member))), new XElement(Ns + "IsMultiValued", XmlBool(m.Field.IsMultiValue)),
                    new XElement(Ns + "IsFormField", "false"), new XElement(Ns + "IsParentFormField", "false"), new XElement(Ns + "IsRestricted", "false"),
                    new XElement(Ns + "DefaultValue", m.Field.Default),
                    new XElement(Ns + "ListValues", (maxListCount > 0 ? m.Field.ListItems.Take(maxListCount) : m.Field.ListItems).Select(v => new XElement(Ns + "string", v))),
                    new XElement(Ns + "MaxListCount", maxListCount)))),
                new XElement(Ns + "Groups", template.Groups.Select(g => new XElement(Ns + "OPFieldGroup", new XElement(Ns + "Name", g.Name), new XElement(Ns + "GroupId", g.Id)))),
                new XElement(Ns + "RequiredFields", members.Where(m => required(m.Field, m.Member)).Select(m => new XElement(Ns + "string", m.Field.Name))),
            };
        }

        /// <summary>Sets the template (Template option) and the field values given (Fields or Field option).</summary>
        private static void SetMetadata(Context c, Entry entry, XElement metadata)
        {
            Entries.CheckWrite(c, entry);
            string[] options = (Arg(metadata, "Options") ?? "").Split(' ');
            if (options.Contains("Template"))
            {
                bool empty = Values.ParseBool(Arg(metadata, "EmptyTemplate"));
                string name = Arg(metadata, "TemplateName") ?? "";
                if (!empty && Store.FindTemplate(name) == null)
                    throw new ServerError(404, ServerError.NotFound, "No such template: " + name);
                entry.Template = empty ? "" : name;
            }
            if (options.Contains("Fields") || options.Contains("Field"))
            {
                XElement values = metadata.Element(Ns + "FieldValues");
                foreach (XElement value in values == null ? Enumerable.Empty<XElement>() : values.Elements(Ns + "OPFieldValue"))
                {
                    string name = Arg(value, "FieldName");
                    if (Store.FindField(name) == null)
                        throw new ServerError(404, ServerError.NotFound, "No such field: " + name);
                    entry.Fields.RemoveAll(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
                    XElement given = value.Element(Ns + "FieldValue");
                    List<string> items = given == null ? new List<string>() : given.Elements().Select(v => v.Value).ToList();
                    if (items.Count > 0)
                        entry.Fields.Add(new FieldValue { Name = name, Values = items });
                }
            }
            Touch(entry);
        }

        private static void Touch(Entry entry)
        {
            entry.ModifiedUtc = DateTime.UtcNow;
            entry.ETag++;
            Store.Save();
        }

        /// <summary>
        /// The flags of the entry's state as the session sees them. The stand-in keeps no access
        /// rights: every account has all of them.
        /// </summary>
        private static IEnumerable<XElement> SecurityXml(Context c, Entry entry)
        {
            string sid = c.Session.Account.Sid;
            TempLock held = Entries.LockOf(entry);
            List<string> flags = new List<string>();
            if (entry.VersionControlled) flags.Add("IsVersioned");
            if (entry.CheckedOut && entry.CheckedOutBySid == sid) flags.Add("IsCheckedOutByMe");
            if (entry.PLockToken != null) flags.Add("IsPlocked");
            if (entry.PLockToken != null && entry.PLockSid == sid) flags.Add("IsPlockedByMe");
            if (entry.OwnerSid == sid) flags.Add("IsCreator");
            if (entry.Type == 2 && entry.Edoc != null) flags.Add("IsElectDocument");
            if (entry.CheckedOut) flags.Add("IsCheckedOut");
            if (held != null) flags.Add("IsTempLocked");
            if (held != null && held.Sid == sid) flags.Add("IsTempLockedByMe");
            return new[]
            {
                new XElement(Ns + "EffectiveRight", int.MaxValue),
                new XElement(Ns + "Flags", flags.Count == 0 ? "None" : string.Join(" ", flags)),
                // Last: clients of the older contract (EffectiveRight, Flags in order) skip it.
                new XElement(Ns + "VolumeRights", int.MaxValue),
            };
        }

        /// <summary>
        /// One range [Start, End) of the electronic file. The first range (no token) takes the
        /// file as it is then; the following ones read that same copy, which is let go after the
        /// last range.
        /// </summary>
        private static XElement Export(Entry entry, VersionRecord version, XElement call)
        {
            string token = Arg(call, "range", "Token");
            byte[] data;
            if (string.IsNullOrEmpty(token) || !Exports.TryGetValue(token, out data))
            {
                string blob = version == null ? entry.Edoc : version.Edoc;
                if (blob == null)
                    throw new ServerError(404, ServerError.NotFound, "The document has no electronic file.");
                data = Store.ReadBlob(blob);
                token = Guid.NewGuid().ToString("N");
                Exports[token] = data;
            }
            long start = Math.Min(long.Parse(Arg(call, "range", "Start") ?? "0", CultureInfo.InvariantCulture), data.LongLength);
            long end = Math.Min(long.Parse(Arg(call, "range", "End") ?? "0", CultureInfo.InvariantCulture), data.LongLength);
            byte[] part = new byte[Math.Max(0, end - start)];
            Array.Copy(data, start, part, 0, part.Length);
            if (end >= data.LongLength)
                Exports.Remove(token);
            return Success(
                new XElement(Ns + "Token", token),
                new XElement(Ns + "Size", data.LongLength),
                new XElement(Ns + "Extension", (version == null ? entry.Extension : version.Extension) ?? ""),
                new XElement(Ns + "RangeData", Convert.ToBase64String(part)));
        }

        /// <summary>
        /// Adds the first length bytes of the base64 data to the blocks gathered under the token (a
        /// new token when it has none or an unknown one); the bytes gathered so far.
        /// </summary>
        private static MemoryStream Gather(ref string token, string data, int length)
        {
            MemoryStream gathered;
            if (string.IsNullOrEmpty(token) || !Imports.TryGetValue(token, out gathered))
            {
                token = Guid.NewGuid().ToString("N");
                Imports[token] = gathered = new MemoryStream();
            }
            byte[] bytes = Convert.FromBase64String(data ?? "");
            gathered.Write(bytes, 0, Math.Min(length, bytes.Length));
            return gathered;
        }

        /// <summary>
        /// One block of a new electronic file: the first ElectDadaLength bytes of Data. The blocks
        /// gather under their token; the last one (HasMoreElect false) makes them the document's file.
        /// </summary>
        private static XElement Import(Context c, Entry entry, XElement efile)
        {
            Entries.CheckWrite(c, entry);
            if (entry.CheckedOut && entry.CheckedOutBySid != c.Session.Account.Sid)
                throw new ServerError(423, ServerError.Locked, "The document is checked out to another user.");
            string token = Arg(efile, "ElectFileToken");
            MemoryStream gathered = Gather(ref token, Arg(efile, "Data"), IntArg(efile, "ElectDadaLength"));
            if (!Values.ParseBool(Arg(efile, "HasMoreElect")))
            {
                Imports.Remove(token);
                Entries.WriteEdocForService(entry, gathered.ToArray(), Arg(efile, "Extension"));
            }
            return Success(new XElement(Ns + "ElectFileToken", token), new XElement(Ns + "TextToken", Arg(efile, "TextToken") ?? ""));
        }

        /// <summary>
        /// One block of a text (FileType 1) or image (FileType 0) file: the first DataLength bytes of
        /// Data, gathered under their token. The last one (HasMoreData false) makes the file the
        /// document's page, in place of the pages it had; a text is kept as UTF-16, as page texts are.
        /// </summary>
        private static XElement ImportPages(Context c, Entry entry, XElement doc)
        {
            Entries.CheckWrite(c, entry);
            string token = Arg(doc, "DocToken");
            MemoryStream gathered = Gather(ref token, Arg(doc, "Data"), IntArg(doc, "DataLength"));
            if (!Values.ParseBool(Arg(doc, "HasMoreData")))
            {
                Imports.Remove(token);
                Page page = new Page { Id = Store.Data.NextPageId++ };
                if (IntArg(doc, "FileType") == 1)
                {
                    gathered.Position = 0;
                    using (StreamReader reader = new StreamReader(gathered, Encoding.UTF8, true))
                        page.Text = Store.WriteBlob(Encoding.Unicode.GetBytes(reader.ReadToEnd()));
                }
                else
                {
                    page.Image = Store.WriteBlob(gathered.ToArray());
                    page.ImageType = ScanningService.ImageType(gathered.ToArray());
                }
                if (!entry.VersionControlled)
                {
                    foreach (Page old in entry.Pages)
                        foreach (string blob in new[] { old.Image, old.Text, old.Locations, old.Thumbnail })
                            Store.DeleteBlob(blob);
                }
                entry.Pages = new List<Page> { page };
                Touch(entry);
            }
            return Success(new XElement(Ns + "DocToken", token));
        }

        /// <summary>
        /// One chunk of a file imported with an import token: the first DataLength bytes of Data.
        /// The chunks gather under their file token; the last one (HasMoreData false) makes them a
        /// new document, named by FileName without its extension, in the token's folder.
        /// </summary>
        private static XElement ImportFile(Context c, XElement data)
        {
            string importToken = Arg(data, "ImportToken");
            ImportGrant grant = Grant(importToken);
            c.ResponseHeaders["Set-Cookie"] = ImportCookieName + "=" + importToken + "; path=/";
            string token = Arg(data, "FileToken");
            MemoryStream gathered = Gather(ref token, Arg(data, "Data"), IntArg(data, "DataLength"));
            if (!Values.ParseBool(Arg(data, "HasMoreData")))
            {
                Imports.Remove(token);
                Entry folder = Store.Get(grant.FolderId);
                if (folder == null)
                    throw new ServerError(404, ServerError.NotFound, "The import's folder no longer exists.");
                Security.Demand(grant.Session, folder, "create-document");
                string fileName = Arg(data, "FileName") ?? "";
                string name = Path.GetFileNameWithoutExtension(fileName);
                if (Store.Child(folder.Id, name) != null)
                    name = Store.FreeName(folder.Id, name);
                Entry document = Store.Add(folder.Id, name, 2, grant.Session.Account.Name);
                document.OwnerSid = grant.Session.Account.Sid;
                document.EdocMime = Arg(data, "MimeType") ?? "";
                Entries.WriteEdocForService(document, gathered.ToArray(), Path.GetExtension(fileName));
            }
            return Success(new XElement(Ns + "FileToken", token));
        }

        #endregion

        /// <summary>A boolean as XML Schema writes it.</summary>
        private static string XmlBool(bool value)
        {
            return value ? "true" : "false";
        }

        private static XElement Success(params object[] content)
        {
            return new XElement("result", new XElement(Ns + "Success", "true"), content);
        }

        private static XElement Failure(int code, string message)
        {
            return new XElement("result", new XElement(Ns + "Success", "false"),
                new XElement(Ns + "Error", new XElement(Ns + "ErrorCode", code), new XElement(Ns + "Message", message)));
        }
    }

    /// <summary>The store work of the OfficeIntegrationService: the same rules as the WebDAV verbs.</summary>
    public static partial class Entries
    {
        public static void CheckOutForService(Context c, Entry entry)
        {
            CheckWrite(c, entry);
            if (!entry.VersionControlled)
                throw new ServerError(409, ServerError.InvalidArgument, "The document is not under version control.");
            if (entry.CheckedOut)
                throw new ServerError(423, ServerError.Locked, "The document is already checked out.");
            entry.CheckedOut = true;
            entry.CheckedOutBySid = c.Session.Account.Sid;
            Touch(entry);
            Store.Save();
        }

        /// <summary>A new version of the document as it is now, with the comment; the check-out ends.</summary>
        public static void CheckInForService(Context c, Entry entry, string comment)
        {
            CheckWrite(c, entry);
            if (!entry.CheckedOut || entry.CheckedOutBySid != c.Session.Account.Sid)
                throw new ServerError(409, ServerError.InvalidArgument, "The document is not checked out to this user.");
            Snapshot(c, entry, comment);
            entry.CheckedOut = false;
            entry.CheckedOutBySid = null;
            Touch(entry);
            Store.Save();
        }

        /// <summary>A temporary lock of the session on the entry (renewed when it holds one); refused when another holds one.</summary>
        public static void TempLockForService(Context c, Entry entry)
        {
            CheckWrite(c, entry);
            TempLock held = LockOf(entry);
            if (held == null)
            {
                held = new TempLock { Token = Guid.NewGuid(), EntryId = entry.Id, SessionToken = c.Session.Token, Sid = c.Session.Account.Sid, OwnerName = c.Session.Account.Name, Exclusive = true, Extent = 0xFF };
                Program.Locks.Add(held);
            }
            held.ExpiresUtc = DateTime.UtcNow.AddSeconds(Program.DefaultLockSeconds);
        }

        /// <summary>Releases the session's temporary lock on the entry.</summary>
        public static void TempUnlockForService(Context c, Entry entry)
        {
            Program.Locks.RemoveAll(l => l.EntryId == entry.Id && l.SessionToken == c.Session.Token);
        }

        /// <summary>Puts the document under version control: its first version, with the comment.</summary>
        public static void VersionControlForService(Context c, Entry entry, string comment)
        {
            CheckWrite(c, entry);
            if (entry.VersionControlled)
                return;
            entry.VersionControlled = true;
            Snapshot(c, entry, comment);
            Touch(entry);
            Store.Save();
        }

        /// <summary>The document goes back to its last version; the check-out ends.</summary>
        public static void UndoCheckOutForService(Context c, Entry entry)
        {
            CheckWrite(c, entry);
            if (!entry.CheckedOut || entry.CheckedOutBySid != c.Session.Account.Sid)
                throw new ServerError(409, ServerError.InvalidArgument, "The document is not checked out to this user.");
            if (entry.Versions.Count > 0)
                Restore(entry, entry.Versions.OrderBy(v => v.Number).Last());
            entry.CheckedOut = false;
            entry.CheckedOutBySid = null;
            Touch(entry);
            Store.Save();
        }

        public static void PersistentLockForService(Context c, Entry entry, string comment)
        {
            if (entry.PLockToken != null && entry.PLockSid != c.Session.Account.Sid)
                throw new ServerError(423, ServerError.Locked, "The entry is persistently locked by " + entry.PLockOwner + ".");
            if (entry.PLockToken == null)
            {
                entry.PLockToken = Guid.NewGuid().ToString("D");
                entry.PLockDateUtc = DateTime.UtcNow;
                entry.PLockExtent = 0xFF;
            }
            entry.PLockSid = c.Session.Account.Sid;
            entry.PLockOwner = c.Session.Account.Name;
            entry.PLockComment = comment ?? "";
            Store.Save();
        }

        /// <summary>
        /// Releases the persistent lock; with checkIn, a check-out this user holds ends too, with
        /// a new version of the document as it is now.
        /// </summary>
        public static void PersistentUnlockForService(Context c, Entry entry, bool checkIn)
        {
            if (entry.PLockToken != null && entry.PLockSid != c.Session.Account.Sid)
                throw new ServerError(423, ServerError.Locked, "The persistent lock is held by " + entry.PLockOwner + ".");
            entry.PLockToken = entry.PLockSid = entry.PLockOwner = entry.PLockComment = null;
            entry.PLockExtent = 0;
            if (checkIn && entry.CheckedOut && entry.CheckedOutBySid == c.Session.Account.Sid)
            {
                CheckInForService(c, entry, "");
                return;
            }
            Store.Save();
        }

        public static void WriteEdocForService(Entry entry, byte[] data, string extension)
        {
            string old = entry.Edoc;
            entry.Edoc = Store.WriteBlob(data);
            entry.EdocSize = data.Length;
            entry.EdocModifiedUtc = DateTime.UtcNow;
            if (!string.IsNullOrEmpty(extension))
                entry.Extension = extension.TrimStart('.');
            Store.DeleteBlob(old);
            Touch(entry);
            Store.Save();
        }
    }
}
