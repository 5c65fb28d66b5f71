using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;
using System.Text;
using System.Xml;
using MileVia.Security.Principal;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Audit;
using Obnevio.RepositoryAccess.Properties;
using Obnevio.SecurityTokenService;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A connection to a repository.
    /// </summary>
    /// <remarks>
    /// Protocol: <see cref="LogIn(string, string)"/> sends "POST /lf/+LF/sess" with an XML "login"
    /// element (repository, username, password or ticket, application name and ID, read-only and
    /// shared flags). A 201 answer carries the session token in the "X-LF-Session" header and a
    /// "login" element whose "sess" child is the session as <see cref="SessionInfo"/> reads it,
    /// beside guid, privileges, featurerights, successaudit, failureaudit, serverversion,
    /// serverversionnumber, locale and feature elements. Every later request sends the token
    /// (see <see cref="SessionHelper"/>); "DELETE /lf/+LF/sess" logs out.
    /// </remarks>
    [Serializable]
    public partial class Session : ISession
    {
        public delegate void LogInEventHandler(object sender, EventArgs e);

        public delegate void LogOutEventHandler(object sender, EventArgs e);

        [NonSerialized]
        private HttpConnection connection;

        [NonSerialized]
        private Dictionary<int, EntryLock> entryLocks = new Dictionary<int, EntryLock>();

        [NonSerialized]
        private Dictionary<int, string> persistentLockTokens = new Dictionary<int, string>();

        [NonSerialized]
        private List<ObnevioObject> pendingObjects = new List<ObnevioObject>();

        [NonSerialized]
        private LFLocale locale;

        /// <summary>
        /// Variable names are compared ignoring case, so "Foo" and "foo" are one variable.
        /// </summary>
        private readonly Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> quirks = new List<string>();
        private List<string> features = new List<string>();
        private RepositoryRegistration repository;
        [NonSerialized]
        private ITicket ticket;
        private string userName;
        private string password;
        private bool readOnly;
        private bool isSecure;
        private string cultureName;

        [field: NonSerialized]
        public event LogInEventHandler LogInEvent;

        [field: NonSerialized]
        public event LogOutEventHandler LogOutEvent;

        public Session()
        {
            // By default the session reconnects automatically and keeps HTTP connections alive.
            // The application name defaults to the process name.
            AutoReconnect = true;
            KeepAlive = true;
            ApplicationName = GetProcessName();
            ApplicationId = string.Empty;
        }

        /// <summary>Creates a session and logs it in to the repository with a sign-in ticket.</summary>
        public static Session Create(RepositoryRegistration repository, ITicket ticket)
        {
            Session session = new Session();
            session.LogIn(repository, ticket);
            return session;
        }

        /// <summary>Restores a session from <see cref="GetSerializedConnectionString"/>.</summary>
        public static Session CreateFromSerializedLFConnectionString(string serializedConnection)
        {
            // An empty string is rejected like null. Text that is not Base64 makes Convert throw
            // FormatException.
            if (string.IsNullOrEmpty(serializedConnection))
                throw new ArgumentNullException("serializedConnection");
            return CreateFromSerializedConnection(Convert.FromBase64String(serializedConnection));
        }

        /// <summary>Restores a session from <see cref="GetSerializedConnectionAsByteArray"/>.</summary>
        public static Session CreateFromSerializedConnection(byte[] serializedConnection)
        {
            LFSerializedConnectionStruct data;
            using (MemoryStream stream = new MemoryStream(serializedConnection))
                data = (LFSerializedConnectionStruct)new BinaryFormatter().Deserialize(stream);
            Session session = new Session();
            // Only the port in use was saved (see GetSerializedConnectionStruct), so it is passed
            // as both the plain and the secure port. ConfigureConnection then picks it whichever
            // way IsSecure is set.
            session.repository = new RepositoryRegistration(data.Host, data.Repository, data.Port, data.Port);
            session.isSecure = data.Secure;
            session.IsSecure = data.Secure;
            session.userName = data.UserName;
            session.password = data.Password;
            session.readOnly = data.ReadOnly;
            session.CanShareLicense = data.Shared;
            session.ApplicationName = data.ApplicationName;
            session.ApplicationId = data.ApplicationId;
            session.LFUserIdentity = data.Sid;
            // Connect must come before the token and IsAuthenticated are set, because Connect
            // throws once the session is authenticated.
            session.Connect(session.repository);
            session.SessionToken = data.Token;
            // An empty token restores a connected but logged-out session. With a token, Refresh
            // reloads the server-side state (Id, rights, features, times), because none of it was
            // in the serialized data.
            session.IsAuthenticated = !string.IsNullOrEmpty(data.Token);
            if (session.IsAuthenticated)
                session.Refresh();
            return session;
        }

        #region transport state (used by SessionHelper)

        /// <summary>The HTTP connection to the repository's server.</summary>
        internal HttpConnection Connection
        {
            get
            {
                // The connection is created lazily. It is configured only once a repository is
                // known, and Connect configures it later otherwise.
                if (connection == null)
                {
                    connection = new HttpConnection();
                    if (repository != null)
                        ConfigureConnection();
                }
                return connection;
            }
        }

        /// <summary>Token the server gave at login; sent with every request.</summary>
        internal string SessionToken { get; set; }

        /// <summary>When the session last talked to the server.</summary>
        internal DateTime LastActivityUtc { get; set; }

        /// <summary>
        /// These fields are NonSerialized, so a binary-deserialized Session has them null (field
        /// initializers do not run). The getters recreate them on first use.
        /// </summary>
        internal Dictionary<int, EntryLock> EntryLocks
        {
            get { return entryLocks ?? (entryLocks = new Dictionary<int, EntryLock>()); }
        }

        internal Dictionary<int, string> PersistentLockTokens
        {
            get { return persistentLockTokens ?? (persistentLockTokens = new Dictionary<int, string>()); }
        }

        internal List<ObnevioObject> PendingObjects
        {
            get { return pendingObjects ?? (pendingObjects = new List<ObnevioObject>()); }
        }

        internal HttpRequest CreateRequest(HttpUrl url)
        {
            return SessionHelper.CreateRequest(this, url);
        }

        internal HttpResponse SendRequest(HttpRequest request)
        {
            return SessionHelper.SendRequest(this, request);
        }

        internal LFVersion GetLFVersion()
        {
            return SessionHelper.GetLFVersion(this);
        }

        /// <summary>Version of the server the session is logged in to.</summary>
        internal LFVersion LFVersion
        {
            get { return GetLFVersion(); }
        }

        /// <summary>The physical (MAC) addresses of this machine's network interfaces that are up.</summary>
        internal IEnumerable<string> HostIDs
        {
            get
            {
                // ToList takes a snapshot. Interfaces that are down or loopback are left out, as
                // are empty addresses, and duplicate addresses appear once.
                return System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up
                        && n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .Where(a => a.Length > 0)
                    .Distinct()
                    .ToList();
            }
        }

        private void ConfigureConnection()
        {
            connection.Server = repository.ServerName;
            connection.IsSecure = IsSecure;
            connection.Port = IsSecure ? repository.SecurePort : repository.Port;
            connection.KeepAlive = KeepAlive;
            // An empty application name falls back to the library name as user agent.
            connection.UserAgent = string.IsNullOrEmpty(ApplicationName) ? "Obnevio.RepositoryAccess" : ApplicationName;
        }

        #endregion

        public bool IsReadOnly
        {
            get { return readOnly; }
            set
            {
                // The read-only flag is sent only in the login request, so changing it afterwards
                // would not reach the server.
                if (IsAuthenticated)
                    throw new InvalidOperationException("The session is already logged in.");
                readOnly = value;
            }
        }

        public Guid Guid { get; private set; }

        public int Id { get; private set; }

        public bool AutoReconnect { get; set; }

        public string ApplicationId { get; set; }

        public string ApplicationName { get; set; }

        public bool CanShareLicense { get; set; }

        public AuditClasses FailureAuditMask { get; private set; }

        public AuditClasses SuccessAuditMask { get; private set; }

        public FeatureRights FeatureRights { get; private set; }

        public Privileges Privileges { get; private set; }

        public bool HasPendingChanges
        {
            get { return PendingObjects.Count > 0; }
        }

        public string HostName
        {
            get { return repository == null ? null : repository.ServerName; }
        }

        public string RawHostName { get; private set; }

        public bool IntegratedSecurity { get; private set; }

        public bool IsAuthenticated { get; private set; }

        public bool IsCommunicationCompressed { get; set; }

        public bool IsConnected
        {
            get { return repository != null; }
        }

        public bool IsSecure
        {
            get { return isSecure; }
            set
            {
                isSecure = value;
                // An existing connection is reconfigured right away so its port matches the mode.
                // Example: for secure, SecurePort is used instead of Port.
                if (connection != null && repository != null)
                    ConfigureConnection();
            }
        }

        public bool KeepAlive { get; set; }

        public DateTime LastLogInUtc { get; private set; }

        public DateTime LastLogIn
        {
            get { return GetSessionLocale().ToLocalTime(LastLogInUtc); }
        }

        public DateTime LastLogOutUtc { get; private set; }

        public DateTime LastLogOut
        {
            get { return GetSessionLocale().ToLocalTime(LastLogOutUtc); }
        }

        public DateTime LogInTimeUtc { get; private set; }

        public DateTime LogInTime
        {
            get { return GetSessionLocale().ToLocalTime(LogInTimeUtc); }
        }

        public LFSecurityIdentifier LFUserIdentity { get; private set; }

        public SecurityIdentifier UserIdentity
        {
            get { return LFUserIdentity == null ? null : LFUserIdentity.ToSid(); }
        }

        public CultureInfo Locale
        {
            // Before login, or when the server sent no locale, the thread's current culture is
            // used. An unknown name makes GetCultureInfo throw CultureNotFoundException.
            get { return string.IsNullOrEmpty(cultureName) ? CultureInfo.CurrentCulture : CultureInfo.GetCultureInfo(cultureName); }
        }

        public string OSUserName { get; private set; }

        public int PasswordExpirationWarningDays { get; private set; }

        public bool PasswordHasExpired { get; private set; }

        public IRepositoryRegistration Repository
        {
            get { return repository; }
        }

        public CertificateInfo ServerCertificateInfo
        {
            get
            {
                HttpCertificateInfo info = connection == null ? null : connection.ServerCertificate;
                return info == null ? null : new CertificateInfo(info);
            }
        }

        public string ServerVersion { get; private set; }

        public int ServerVersionNumber { get; private set; }

        public ReadOnlyCollection<string> SupportedFeatures
        {
            get { return features.AsReadOnly(); }
        }

        public TimeZoneInfo TimeZone
        {
            get { return GetSessionLocale().TimeZone; }
        }

        public string UserName
        {
            get { return userName; }
        }

        public bool UseStandardVerbs { get; set; }

        /// <summary>Name of the running program, the default application name.</summary>
        internal static string GetProcessName()
        {
            try
            {
                // The process name can be unavailable, and the library name is used instead.
                return Process.GetCurrentProcess().ProcessName;
            }
            catch (InvalidOperationException)
            {
                return "Obnevio.RepositoryAccess";
            }
        }

        public void AddSessionQuirk(string quirkName)
        {
            if (string.IsNullOrEmpty(quirkName))
                throw new ArgumentNullException("quirkName");
            // Duplicates are ignored, with names compared case-sensitively.
            if (!quirks.Contains(quirkName))
                quirks.Add(quirkName);
        }

        /// <summary>Sets the connection's server from the registration. No request is made.</summary>
        public void Connect(RepositoryRegistration repository)
        {
            if (repository == null)
                throw new ArgumentNullException("repository");
            if (IsAuthenticated)
                throw new InvalidOperationException("The session is already logged in.");
            this.repository = repository;
            // UseTls can only turn secure mode on. A false value leaves an IsSecure set earlier
            // unchanged.
            if (repository.UseTls)
                isSecure = true;
            if (connection != null)
                ConfigureConnection();
        }

        /// <summary>Logs in with the connection's current credentials (integrated security).</summary>
        public void LogIn()
        {
            if (repository == null)
                throw new InvalidOperationException(Resources.EIC_NO_CONNECTION_INFO);
            IntegratedSecurity = true;
            Connection.UseDefaultCredentials = true;
            SendLogIn(null, null, null);
        }

        public void LogIn(RepositoryRegistration repository)
        {
            Connect(repository);
            LogIn();
        }

        public void LogIn(RepositoryRegistration repository, ITicket ticket)
        {
            if (ticket == null)
                throw new ArgumentNullException("ticket");
            Connect(repository);
            this.ticket = ticket;
            IntegratedSecurity = false;
            SendLogIn(null, null, ticket);
        }

        public void LogIn(string userName, string password)
        {
            if (repository == null)
                throw new InvalidOperationException(Resources.EIC_NO_CONNECTION_INFO);
            if (string.IsNullOrEmpty(userName))
                throw new ArgumentNullException("userName");
            IntegratedSecurity = false;
            SendLogIn(userName, password ?? string.Empty, null);
        }

        public void LogIn(string userName, string password, RepositoryRegistration repository)
        {
            Connect(repository);
            LogIn(userName, password);
        }

        /// <summary>The ticket as the repository server reads it (its "LFS" serialization).</summary>
        internal static string TicketText(ITicket ticket)
        {
            // The server reads only the "LFS" serialization, so a ticket that cannot produce it is
            // rejected before any request is sent.
            if (!ticket.CanSerializeAsString("LFS"))
                throw new ArgumentException("The ticket cannot be serialized for the repository.", "ticket");
            return ticket.SerializeAsString("LFS");
        }

        private void SendLogIn(string user, string pass, ITicket loginTicket)
        {
            // State changes only after the server has accepted the login and its answer has been
            // read. If the request or the reading throws, IsAuthenticated stays false and a later
            // LogIn may try again.
            if (IsAuthenticated)
                throw new InvalidOperationException("The session is already logged in.");
            using (HttpRequest request = SessionHelper.CreateRequest(this, new HttpUrl("/+LF/sess")))
            {
                request.Method = "POST";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                // UTF8Encoding(false) writes no byte order mark before the XML.
                using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream(), new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    writer.WriteStartElement(XmlUtil.LF_PREFIX, "login", ProtocolUtil.NAMESPACE_CR);
                    writer.WriteElementString("repository", ProtocolUtil.NAMESPACE_CR, repository.Name);
                    if (user != null)
                    {
                        writer.WriteElementString("username", ProtocolUtil.NAMESPACE_CR, user);
                        writer.WriteElementString("password", ProtocolUtil.NAMESPACE_CR, pass);
                    }
                    if (loginTicket != null)
                        writer.WriteElementString("ticket", ProtocolUtil.NAMESPACE_CR, TicketText(loginTicket));
                    writer.WriteElementString("useragent", ProtocolUtil.NAMESPACE_CR, ApplicationName ?? string.Empty);
                    writer.WriteElementString("appid", ProtocolUtil.NAMESPACE_CR, ApplicationId ?? string.Empty);
                    writer.WriteElementString("osusername", ProtocolUtil.NAMESPACE_CR, Environment.UserName);
                    writer.WriteElementString("readonly", ProtocolUtil.NAMESPACE_CR, readOnly ? "T" : "F");
                    writer.WriteElementString("shared", ProtocolUtil.NAMESPACE_CR, CanShareLicense ? "T" : "F");
                    writer.WriteEndElement();
                }
                using (HttpResponse response = SessionHelper.SendRequest(this, request))
                {
                    // Both 201 (new session) and 200 count as success. Any other status is decoded
                    // into an exception.
                    if (response.StatusCode != HttpStatusCode.Created && response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                    SessionToken = response.GetResponseHeader(SessionHelper.SessionHeader);
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                        ReadSessionXml(reader);
                }
            }
            // The server's name from the "sess" element was read just before this. A name given at
            // login replaces it here, while integrated and ticket logins (user is null) keep it.
            // The password is always replaced, so it is null after those two kinds of login.
            userName = user ?? userName;
            password = pass;
            ticket = loginTicket;
            IsAuthenticated = true;
            LogInEventHandler handler = LogInEvent;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>Reads the "login" element of a login or session refresh answer.</summary>
        private void ReadSessionXml(XmlReader reader)
        {
            List<string> newFeatures = new List<string>();
            while (!reader.EOF)
            {
                // Non-elements, elements in other namespaces and the "login" wrapper are stepped
                // over one node at a time. Stepping into "login" this way is what reaches its
                // children.
                if (reader.NodeType != XmlNodeType.Element || reader.NamespaceURI != ProtocolUtil.NAMESPACE_CR
                    || reader.LocalName == "login")
                {
                    reader.Read();
                    continue;
                }
                // Each case reads past its element, so the loop is already on the next node.
                switch (reader.LocalName)
                {
                    case "sess":
                        SessionInfo info = new SessionInfo(reader, this);
                        reader.Read();
                        Id = info.SessionId;
                        userName = info.UserName;
                        OSUserName = info.OSUserName;
                        RawHostName = info.RawHostName;
                        LFUserIdentity = info.LFUserIdentity == null ? null : info.LFUserIdentity.LFToSecurityIdentifier();
                        LogInTimeUtc = info.LogInTimeUtc;
                        LastLogInUtc = info.LastLogonUtc;
                        LastLogOutUtc = info.LastLogOffUtc;
                        PasswordHasExpired = info.PasswordHasExpired;
                        PasswordExpirationWarningDays = info.PasswordExpirationWarningDays;
                        break;
                    case "guid":
                        Guid = new Guid(reader.ReadElementContentAsString());
                        break;
                    case "privileges":
                        Privileges = (Privileges)XmlUtil.ToUInt32(reader.ReadElementContentAsString());
                        break;
                    case "featurerights":
                        FeatureRights = (FeatureRights)XmlUtil.ToUInt32(reader.ReadElementContentAsString());
                        break;
                    case "successaudit":
                        SuccessAuditMask = (AuditClasses)XmlUtil.ToUInt32(reader.ReadElementContentAsString());
                        break;
                    case "failureaudit":
                        FailureAuditMask = (AuditClasses)XmlUtil.ToUInt32(reader.ReadElementContentAsString());
                        break;
                    case "serverversion":
                        ServerVersion = reader.ReadElementContentAsString();
                        break;
                    case "serverversionnumber":
                        // The version number is parsed culture-invariantly, so local digit formats
                        // do not affect it.
                        ServerVersionNumber = int.Parse(reader.ReadElementContentAsString(), CultureInfo.InvariantCulture);
                        break;
                    case "locale":
                        cultureName = reader.ReadElementContentAsString();
                        break;
                    case "feature":
                        newFeatures.Add(reader.ReadElementContentAsString());
                        break;
                    // Skip moves past the whole unknown element with its subtree, so unknown
                    // children are never matched as known names.
                    default:
                        reader.Skip();
                        break;
                }
            }
            // The feature list is replaced as a whole, so a refresh drops features the server no
            // longer lists. Scalar values missing from an answer keep their earlier values.
            features = newFeatures;
        }

        /// <summary>Reads the session's state again from the server ("GET /lf/+LF/sess/current").</summary>
        internal void Refresh()
        {
            using (HttpRequest request = SessionHelper.CreateRequest(this, new HttpUrl("/+LF/sess/current")))
            {
                request.Method = "GET";
                using (HttpResponse response = SessionHelper.SendRequest(this, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                        ReadSessionXml(reader);
                }
            }
        }

        /// <summary>Ends the session on the server and releases what it holds.</summary>
        public void LogOut()
        {
            // Logging out twice is allowed. The second call does nothing and raises no event.
            if (!IsAuthenticated)
                return;
            try
            {
                using (HttpRequest request = SessionHelper.CreateRequest(this, new HttpUrl("/+LF/sess")))
                {
                    request.Method = "DELETE";
                    using (HttpResponse response = SessionHelper.SendRequest(this, request))
                    {
                        int status = (int)response.StatusCode;
                        if (status != 200 && status != 204)
                            throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
            finally
            {
                IsAuthenticated = false;
                SessionToken = null;
                EntryLocks.Clear();
                PersistentLockTokens.Clear();
                PendingObjects.Clear();
                LogOutEventHandler handler = LogOutEvent;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        public void ChangePassword(string oldPassword, string newPassword)
        {
            if (!IsAuthenticated)
                throw new InvalidOperationException(Resources.EIC_NO_CONNECTION_INFO);
            using (HttpRequest request = SessionHelper.CreateRequest(this, new HttpUrl("/+LF/sess/password")))
            {
                request.Method = "POST";
                // The old password travels in a header and the new one as the UTF-8 body.
                request.Headers.Add("X-LF-Password", oldPassword ?? string.Empty);
                request.ContentType = "text/plain; charset=utf-8";
                byte[] body = Encoding.UTF8.GetBytes(newPassword ?? string.Empty);
                request.GetRequestStream().Write(body, 0, body.Length);
                using (HttpResponse response = SessionHelper.SendRequest(this, request))
                {
                    int status = (int)response.StatusCode;
                    if (status != 200 && status != 204)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
            // Only a password kept from a name-and-password login is updated. Integrated and
            // ticket logins keep null, so nothing is stored for them.
            if (password != null)
                password = newPassword;
        }

        /// <summary>Logs out (if logged in) and closes the connection.</summary>
        public void Close()
        {
            // The connection is closed and dropped even if LogOut throws.
            try
            {
                LogOut();
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection = null;
                }
            }
        }

        /// <summary>Closes the connection without ending the session on the server (it can be restored from a serialized connection).</summary>
        public void Discard()
        {
            // Unlike LogOut, no DELETE is sent and SessionToken is kept. The session stays open on
            // the server and can still be serialized with its token.
            IsAuthenticated = false;
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>Saves every object registered with unsaved changes.</summary>
        public void Save()
        {
            List<ObnevioObject> pending;
            // The list is copied under the lock because Save and RemovePendingObject change
            // PendingObjects while the loop runs. If one Save throws, that object and the rest
            // stay pending.
            lock (PendingObjects)
                pending = new List<ObnevioObject>(PendingObjects);
            foreach (ObnevioObject obj in pending)
            {
                obj.Save();
                SessionHelper.RemovePendingObject(this, obj);
            }
        }

        public TagInfoReader EnumAuthorizedTags()
        {
            return Tag.EnumAll(this);
        }

        public StampInfoReader EnumPersonalStamps()
        {
            return Stamp.EnumPersonalStamps(this);
        }

        public WatermarkCollection GetWatermarks()
        {
            return Trustee.GetInfo(UserName, this).GetWatermarks();
        }

        public SecurityIdentifierCollection GetGroupIdentities()
        {
            return LFSecurityIdentifierCollection.ConvertToSecurityIdentifierCollection(LFGetGroupIdentities());
        }

        public LFSecurityIdentifierCollection LFGetGroupIdentities()
        {
            List<LFSecurityIdentifier> sids = new List<LFSecurityIdentifier>();
            foreach (IAccountReference group in Trustee.EnumGroups(LFUserIdentity, this))
                sids.Add(group.LFToSecurityIdentifier());
            return new LFSecurityIdentifierCollection(sids);
        }

        /// <summary>Audit reasons of the repository ("GET /lf/+LF/auditreason": "reason" elements with id and event attributes).</summary>
        public ReadOnlyCollection<Tuple<int, AuditEventType>> GetAuditReasons()
        {
            List<Tuple<int, AuditEventType>> reasons = new List<Tuple<int, AuditEventType>>();
            using (HttpRequest request = SessionHelper.CreateRequest(this, new HttpUrl("/+LF/auditreason")))
            {
                request.Method = "GET";
                using (HttpResponse response = SessionHelper.SendRequest(this, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        // XmlConvert.ToInt32 throws if a "reason" element lacks its id or event
                        // attribute.
                        while (reader.ReadToFollowing("reason", ProtocolUtil.NAMESPACE_CR))
                        {
                            reasons.Add(Tuple.Create(
                                XmlConvert.ToInt32(reader.GetAttribute("id")),
                                (AuditEventType)XmlConvert.ToInt32(reader.GetAttribute("event"))));
                        }
                    }
                }
            }
            return reasons.AsReadOnly();
        }

        /// <summary>Asks the server for a token that lets another party act as this session's user.</summary>
        public DelegatedAccessToken GetDelegatedAccessToken(DateTime expiration, int maxUses, Privileges privMask, bool readOnly)
        {
            return DelegatedAccessToken.Create(this, expiration, maxUses, privMask, readOnly);
        }

        public object GetSerializedConnection(double earliestVersion)
        {
            return GetSerializedConnectionStruct();
        }

        public byte[] GetSerializedConnectionAsByteArray(double earliestVersion)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, GetSerializedConnectionStruct());
                return stream.ToArray();
            }
        }

        public string GetSerializedConnectionString(double earliestVersion)
        {
            return Convert.ToBase64String(GetSerializedConnectionAsByteArray(earliestVersion));
        }

        private LFSerializedConnectionStruct GetSerializedConnectionStruct()
        {
            if (repository == null)
                throw new InvalidOperationException(Resources.EIC_NO_CONNECTION_INFO);
            LFSerializedConnectionStruct data = new LFSerializedConnectionStruct();
            data.Host = repository.ServerName;
            data.Repository = repository.Name;
            data.HRef = ProtocolUtil.GetRepositoryHref(this);
            // Only the port in use is kept: SecurePort when secure, Port otherwise.
            data.Port = IsSecure ? repository.SecurePort : repository.Port;
            data.NotificationPort = repository.NotificationsPort;
            data.UserName = userName;
            data.RepositoryGuid = Guid;
            data.ReadOnly = readOnly;
            data.Shared = CanShareLicense;
            data.Secure = IsSecure;
            data.Sid = LFUserIdentity;
            data.Password = password;
            data.Token = SessionToken;
            data.ApplicationName = ApplicationName;
            data.ApplicationId = ApplicationId;
            return data;
        }

        /// <summary>The locale (formats, time zone) of the session, read from the server once.</summary>
        public LFLocale GetSessionLocale()
        {
            // The locale is cached for the life of this object. It is NonSerialized, so a restored
            // session builds it again.
            if (locale == null)
                locale = new LFLocale(this);
            return locale;
        }

        ISessionLocale ISession.GetSessionLocale()
        {
            return GetSessionLocale();
        }

        /// <summary>
        /// An empty mask counts as held here and as not held by HasAnyFeatureRights. Example: with
        /// rights 0110, mask 0010 gives true, and mask 1010 gives false here but true for Any.
        /// </summary>
        public bool HasAllFeatureRights(FeatureRights fr)
        {
            return (FeatureRights & fr) == fr;
        }

        public bool HasAnyFeatureRights(FeatureRights fr)
        {
            return (FeatureRights & fr) != 0;
        }

        public bool HasAllPrivileges(Privileges pr)
        {
            return (Privileges & pr) == pr;
        }

        public bool HasAnyPrivileges(Privileges pr)
        {
            return (Privileges & pr) != 0;
        }

        #region session variables (kept on the client, sent with the serialized connection)

        public IEnumerable<SessionVariable> GetAllVariables()
        {
            // ToList returns a copy, so callers may change variables while going through the
            // result.
            return variables.Select(v => new SessionVariable(v.Key, v.Value)).ToList();
        }

        public object GetVariable(string name)
        {
            object value;
            // A missing variable and one set to null both give null.
            return variables.TryGetValue(name, out value) ? value : null;
        }

        public void SetVariable(string name, object value)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            variables[name] = value;
        }

        public void UnsetVariable(string name)
        {
            variables.Remove(name);
        }

        public void UnsetAllVariables()
        {
            variables.Clear();
        }

        #endregion
    }

    /// <summary>A named value kept with a session.</summary>
    [Serializable]
    public sealed class SessionVariable
    {
        internal SessionVariable(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}
