// Stand-in for the repository server. A small HttpListener server on 127.0.0.1 that answers the
// protocol Obnevio.RepositoryAccess speaks: "/lf/+LF/..." service paths and "/lf/<entry
// path>" WebDAV entry paths (a "/lf/<repository>" prefix and the bare "/+LF/wopi/..." paths of the
// WOPI calls are taken too), WebDAV and X* verbs, XML bodies, binary listings and reports. It
// works on the store kept on disk (see Store). Start:
//   mono RepositoryServer.exe [-port N] [-repository NAME] [-data DIR] [-users "name:pw;..."] [-lrnpport N]
// The defaults come from RepositoryServer.exe.config (appSettings Port, Repository, DataDirectory, Users,
// NotificationsPort for the LRNP change notifications, see Notifications).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace RepositoryServer
{
    /// <summary>An error answer: HTTP status and the repository's error code (X-LF-ErrorCode).</summary>
    public class ServerError : Exception
    {
        public const uint NotFound = 9001, Duplicate = 9002, NotLoggedIn = 9008, AccessDenied = 9013, Locked = 9014,
            InvalidArgument = 9020, PageNotFound = 9021, BadFieldValue = 9050, LockNotFound = 9240;

        public ServerError(int status, uint code, string message = null) : base(message ?? "error " + code)
        {
            Status = status;
            Code = code;
        }

        public int Status { get; private set; }

        public uint Code { get; private set; }
    }

    /// <summary>A logged-in session.</summary>
    public class Session
    {
        public string Token;
        public int Id;
        public Account Account;
        public DateTime LogInUtc;
        public DateTime LastActivityUtc;
        public string UserAgent = "";
        public string ApplicationId = "";
        public string OSUserName = "";
        public string HostName = "";
        public bool ReadOnly;
        public bool Shared;
        public string Locale = "en-US";
    }

    /// <summary>A temporary lock, held by a session.</summary>
    public class TempLock
    {
        public Guid Token;
        public int EntryId;
        public string SessionToken;
        public string Sid;
        public string OwnerName;
        public bool Exclusive;
        public int Extent;
        public DateTime ExpiresUtc;
        public string Comment = "";
        /// <summary>The lock id a WOPI host gave, for a lock taken through the WOPI endpoints.</summary>
        public string WopiLock;
    }

    /// <summary>One request: its verb, path, query, headers and body, and the answer being built.</summary>
    public class Context
    {
        private readonly HttpListenerContext http;

        public Context(HttpListenerContext http)
        {
            this.http = http;
            Method = http.Request.HttpMethod.ToUpperInvariant();
            string raw = http.Request.RawUrl;
            int q = raw.IndexOf('?');
            RawPath = q < 0 ? raw : raw.Substring(0, q);
            Query = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            if (q >= 0)
            {
                foreach (string part in raw.Substring(q + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = part.IndexOf('=');
                    string key = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
                    Query[key] = eq < 0 ? "" : Uri.UnescapeDataString(part.Substring(eq + 1).Replace('+', ' '));
                }
            }
            using (MemoryStream body = new MemoryStream())
            {
                http.Request.InputStream.CopyTo(body);
                Body = body.ToArray();
            }
            ResponseHeaders = new Dictionary<string, string>();
        }

        public string Method { get; private set; }

        public string RawPath { get; private set; }

        public NameValueCollection Query { get; private set; }

        public byte[] Body { get; private set; }

        public Session Session { get; set; }

        /// <summary>The port the request came in on.</summary>
        public int LocalPort { get { return http.Request.LocalEndPoint.Port; } }

        public Dictionary<string, string> ResponseHeaders { get; private set; }

        public bool Answered { get; private set; }

        public string Header(string name)
        {
            return http.Request.Headers[name];
        }

        public bool HeaderIs(string name, string value)
        {
            return string.Equals(Header(name), value, StringComparison.OrdinalIgnoreCase);
        }

        public XDocument Xml()
        {
            if (Body.Length == 0)
                return null;
            using (MemoryStream stream = new MemoryStream(Body))
                return XDocument.Load(stream);
        }

        /// <summary>Lock tokens named in the If header ("(&lt;urn:uuid:...&gt;)").</summary>
        public List<Guid> IfTokens()
        {
            List<Guid> tokens = new List<Guid>();
            string header = Header("If") ?? "";
            int at = 0;
            // Every urn:uuid token anywhere in the If header counts as held by the client, even
            // one inside a Not condition. WebDAV treats a token in a Not condition as one that
            // must not match, and this stub never checks entity tags or resource tags in the
            // header.
            while ((at = header.IndexOf("urn:uuid:", at, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                at += 9;
                int end = header.IndexOf('>', at);
                Guid token;
                if (end > at && Guid.TryParse(header.Substring(at, end - at), out token))
                    tokens.Add(token);
            }
            return tokens;
        }

        public void Send(int status, byte[] body = null, string contentType = null)
        {
            AuditLog.Record(this, status);
            Answered = true;
            HttpListenerResponse response = http.Response;
            response.StatusCode = status;
            foreach (KeyValuePair<string, string> header in ResponseHeaders)
                response.AddHeader(header.Key, header.Value);
            if (contentType != null)
                response.ContentType = contentType;
            body = body ?? new byte[0];
            response.ContentLength64 = body.Length;
            if (body.Length > 0)
                response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }

        public void SendXml(int status, XElement root)
        {
            Send(status, Encoding.UTF8.GetBytes(new XDocument(new XDeclaration("1.0", "utf-8", null), root).Declaration + root.ToString(SaveOptions.DisableFormatting)), "text/xml; charset=\"utf-8\"");
        }

        public void SendError(ServerError error)
        {
            ResponseHeaders.Clear();
            ResponseHeaders["X-LF-ErrorCode"] = error.Code.ToString(CultureInfo.InvariantCulture);
            Send(error.Status, Encoding.UTF8.GetBytes(error.Message), "text/plain; charset=utf-8");
        }
    }

    public static class Program
    {
        public static string RepositoryName;
        public static int DefaultLockSeconds = 300;
        public static Store Store;
        public static readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
        public static readonly List<TempLock> Locks = new List<TempLock>();
        private static int nextSessionId = 1;

        public static int Main(string[] args)
        {
            int port = int.Parse(Setting(args, "port", "Port", "8081"), CultureInfo.InvariantCulture);
            RepositoryName = Setting(args, "repository", "Repository", "REPO");
            DefaultLockSeconds = int.Parse(Setting(args, "locktime", "DefaultLockSeconds", "300"), CultureInfo.InvariantCulture);
            Store = new Store(Setting(args, "data", "DataDirectory", "repository-data"));
            Store.EnsureAccounts(Setting(args, "users", "Users", "admin:admin"));
            Store.Save();

            HttpListener listener = new HttpListener();
            // Both names of this machine's loopback address, so a client may name either as the host.
            listener.Prefixes.Add("http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/");
            listener.Prefixes.Add("http://localhost:" + port.ToString(CultureInfo.InvariantCulture) + "/");
            listener.Start();
            VirtualHost.AcceptAnyHost(listener, port);
            Console.WriteLine("Repository server stand-in: repository \"{0}\" at http://127.0.0.1:{1}/lf, store {2}", RepositoryName, port, Store.DirectoryPath);
            Notifications.ListenLrnp(int.Parse(Setting(args, "lrnpport", "NotificationsPort", "5051"), CultureInfo.InvariantCulture));
            while (true)
            {
                HttpListenerContext http = listener.GetContext();
                System.Threading.ThreadPool.QueueUserWorkItem(_ => Handle(http));
            }
        }

        /// <summary>A value from "-name value" on the command line, else the appSetting, else the default.</summary>
        private static string Setting(string[] args, string argName, string key, string fallback)
        {
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (string.Equals(args[i].TrimStart('-', '/'), argName, StringComparison.OrdinalIgnoreCase))
                    return args[i + 1];
            }
            return ConfigurationManager.AppSettings[key] ?? fallback;
        }

        private static void Handle(HttpListenerContext http)
        {
            Context context = null;
            try
            {
                context = new Context(http);
                lock (Store.Sync)
                {
                    Dispatch(context);
                }
            }
            catch (ServerError error)
            {
                context.SendError(error);
            }
            catch (Exception error)
            {
                Console.Error.WriteLine(error);
                try
                {
                    context.SendError(new ServerError(500, 9036, error.Message));
                }
                catch (Exception)
                {
                }
            }
            if (context != null)
                Console.WriteLine("{0} {1} {2} -> {3}", DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture), context.Method, http.Request.RawUrl, http.Response.StatusCode);
        }

        /// <summary>Splits a raw URL path into its unescaped segments.</summary>
        public static List<string> Segments(string rawPath)
        {
            return rawPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToList();
        }

        /// <summary>
        /// Names of an entry path from URL segments: the protocol writes a "/" inside a name as "\".
        /// </summary>
        public static List<string> EntryNames(IEnumerable<string> segments)
        {
            return segments.Select(s => s.Replace('\\', '/')).ToList();
        }

        private static void Dispatch(Context c)
        {
            if (OfficeIntegrationService.Handle(c))
                return;
            if (ScanningService.Handle(c))
                return;
            List<string> segments = Segments(c.RawPath);
            if (segments.Count > 0 && segments[0] == "lf")
                segments.RemoveAt(0);
            // "/lf/<repository>/+LF/..." is taken as well as "/lf/+LF/...".
            if (segments.Count > 1 && segments[1] == "+LF" && string.Equals(segments[0], RepositoryName, StringComparison.OrdinalIgnoreCase))
                segments.RemoveAt(0);
            ExpireLocks();

            if (segments.Count > 0 && segments[0] == "+LF")
            {
                List<string> rest = segments.Skip(1).ToList();
                string service = rest.Count > 0 ? rest[0] : "";
                if (service == "wopi" && !(rest.Count > 1 && rest[1] == "getaccesstoken"))
                {
                    Wopi.Handle(c, rest.Skip(1).ToList());
                    return;
                }
                if (ServerService.Handle(c, service, rest))
                    return;
                if (service == "sess" && c.Method == "POST" && rest.Count == 1)
                {
                    SessionService.LogIn(c);
                    return;
                }
                Authenticate(c);
                switch (service)
                {
                    case "sess":
                        SessionService.Handle(c, rest);
                        return;
                    case "entry":
                        if (rest.Count == 1)
                        {
                            Entries.HandleCollection(c);
                            return;
                        }
                        Entries.Handle(c, ResolveEntryRef(rest[1]), 0);
                        return;
                    case "version":
                        if (rest.Count < 3)
                            throw new ServerError(400, ServerError.InvalidArgument);
                        Entries.Handle(c, ResolveEntryRef(rest[1]), int.Parse(rest[2], CultureInfo.InvariantCulture));
                        return;
                    case "pset":
                        Metadata.HandleTemplates(c, rest.Skip(1).ToList());
                        return;
                    case "prop":
                        Metadata.HandleFields(c, rest.Skip(1).ToList());
                        return;
                    case "linktype":
                        Metadata.HandleLinkTypes(c);
                        return;
                    case "tag":
                        Metadata.HandleTags(c, rest.Skip(1).ToList());
                        return;
                    case "continuation":
                        // Listings are answered whole per window; nothing is held between requests.
                        c.Send(200);
                        return;
                    case "wopi":
                        Wopi.GetAccessToken(c);
                        return;
                    case "plock":
                        Entries.HandlePersistentLocks(c, rest.Skip(1).ToList());
                        return;
                    case "history":
                        if (rest.Count > 1)
                        {
                            Entries.Handle(c, ResolveEntryRef(rest[1]), 0);
                            return;
                        }
                        break;
                    case "thumbnails":
                        if (rest.Count > 1)
                        {
                            Pages.Thumbnails(c, ResolveEntryRef(rest[1]));
                            return;
                        }
                        break;
                    case "vergroup":
                        // a version-controlled document's version group: the document itself (see Entries' "?vgroupid=0")
                        int groupId;
                        Entry grouped = int.TryParse(c.Query["id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out groupId) ? Store.Get(groupId) : null;
                        if (c.Method != "GET" || grouped == null || !grouped.VersionControlled)
                            throw new ServerError(404, ServerError.NotFound, "No such version group.");
                        c.SendXml(200, new XElement(Ns.Cr + "vergroup", Ns.Declarations(),
                            new XElement(Ns.Cr + "vergroupentries", new XElement(Ns.Cr + "entry", new XAttribute("tocid", grouped.Id))),
                            new XElement(Ns.Cr + "maxver", grouped.Versions.Count == 0 ? 0 : grouped.Versions.Max(v => v.Number))));
                        return;
                    case "formlogicrule":
                        // a template's form logic rules (op=rulecollection): the store keeps none
                        int psetId;
                        if (c.Query["op"] != "rulecollection" || !int.TryParse(c.Query["psetid"], NumberStyles.Integer, CultureInfo.InvariantCulture, out psetId))
                            break;
                        if (!Store.Data.Templates.Any(t => t.Id == psetId))
                            throw new ServerError(404, ServerError.NotFound, "No such template.");
                        c.SendXml(200, new XElement(Ns.Cr + "col", Ns.Declarations()));
                        return;
                    case "auditreason":
                        c.SendXml(200, new XElement(Ns.Cr + "auditreasons", Ns.Declarations()));
                        return;
                }
                if (Services.Handle(c, service, rest))
                    return;
                throw new ServerError(404, ServerError.NotFound, "No such service: " + string.Join("/", rest));
            }

            // A WebDAV entry path.
            Authenticate(c);
            List<string> names = EntryNames(segments);
            Entry entry = Store.Resolve(names);
            if (entry == null)
            {
                Entries.HandleMissingPath(c, names);
                return;
            }
            Entries.Handle(c, entry, 0);
        }

        /// <summary>"/+LF/entry/{id}" or "/+LF/entry/{uuid}".</summary>
        public static Entry ResolveEntryRef(string reference)
        {
            int id;
            Guid uuid;
            Entry entry = null;
            if (int.TryParse(reference, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                entry = Store.Get(id);
            else if (Guid.TryParse(reference, out uuid))
                entry = Store.GetByUuid(uuid);
            if (entry == null)
                throw new ServerError(404, ServerError.NotFound, "No such entry: " + reference);
            return entry;
        }

        /// <summary>Finds the session of the request's token (X-LF-Session, or a bearer token).</summary>
        private static void Authenticate(Context c)
        {
            string token = c.Header("X-LF-Session");
            string authorization = c.Header("Authorization");
            if (string.IsNullOrEmpty(token) && authorization != null && authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                token = authorization.Substring(7).Trim();
            Session session;
            if (string.IsNullOrEmpty(token) || !Sessions.TryGetValue(token, out session))
                throw new ServerError(401, ServerError.NotLoggedIn, "Not logged in.");
            session.LastActivityUtc = DateTime.UtcNow;
            c.Session = session;
        }

        public static Session NewSession(Account account)
        {
            Session session = new Session
            {
                Token = Guid.NewGuid().ToString("N"),
                Id = nextSessionId++,
                Account = account,
                LogInUtc = DateTime.UtcNow,
                LastActivityUtc = DateTime.UtcNow,
            };
            Sessions[session.Token] = session;
            return session;
        }

        public static void EndSession(Session session)
        {
            Sessions.Remove(session.Token);
            Locks.RemoveAll(l => l.SessionToken == session.Token);
        }

        private static void ExpireLocks()
        {
            Locks.RemoveAll(l => l.ExpiresUtc < DateTime.UtcNow);
        }
    }
}
