using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Xml;
using MileVia.Security.Principal;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Admin;
using Obnevio.SecurityTokenService;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A repository server: its settings and licence figures, its repositories and its
    /// administration.
    /// </summary>
    /// <remarks>
    /// Protocol: "GET /lf/+LF/server" answers a "server" element whose children are the server's
    /// properties, one element each, named as the property in lower case (name, version,
    /// versionnumber, port, secureport, feature ...); "PROPPATCH /lf/+LF/server" with a "server"
    /// element of the changed ones saves them. Repositories are under "/+LF/server/repository",
    /// administrators under "/+LF/server/admin", sessions under "/+LF/sess".
    /// </remarks>
    public sealed class Server : IServer
    {
        /// <summary>
        /// Keys ignore case, so "Port" and "port" are one property. The server sends names in lower
        /// case.
        /// </summary>
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds only the values the setters wrote since the last Refresh or Save; Save sends just
        /// these.
        /// </summary>
        private readonly Dictionary<string, string> changed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// "feature" elements repeat, so they are kept in a list; in the dictionary each would
        /// overwrite the last.
        /// </summary>
        private readonly List<string> features = new List<string>();
        private readonly string name;
        /// <summary>
        /// Kept as fields because a connection needs them before any property has been read.
        /// </summary>
        private int port;
        private int securePort;

        public Server(string serverName)
            : this(serverName, ProtocolUtil.DEFAULT_PORT, ProtocolUtil.DEFAULT_SECURE_PORT)
        {
        }

        public Server(string serverName, int port)
            : this(serverName, port, ProtocolUtil.DEFAULT_SECURE_PORT)
        {
        }

        /// <summary>A server reached on one port: the secure port when useSsl, else the plain one.</summary>
        public Server(string serverName, int port, bool useSsl)
            : this(serverName, useSsl ? ProtocolUtil.DEFAULT_PORT : port, useSsl ? port : ProtocolUtil.DEFAULT_SECURE_PORT)
        {
            // The other constructors leave this false, so they connect on the plain port. For
            // example, Server("h", 8443, true) keeps the default plain port and connects securely
            // on 8443.
            IsConnectionSecure = useSsl;
        }

        public Server(string serverName, int port, int securePort)
        {
            // Null and empty are both rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(serverName))
                throw new ArgumentNullException("serverName");
            name = serverName;
            this.port = port;
            this.securePort = securePort;
            // GetServerSess falls back to the process name again if this is later set to null or
            // empty.
            ApplicationName = Session.GetProcessName();
        }

        /// <summary>Host name of the server.</summary>
        public string Name
        {
            get { return name; }
        }

        public int Port
        {
            get { return port; }
            // The field is used by the next connection right away, so a later Save already
            // connects on the new port.
            set { port = value; SetProperty("port", value); }
        }

        public int SecurePort
        {
            get { return securePort; }
            set { securePort = value; SetProperty("secureport", value); }
        }

        public string ApplicationName { get; set; }

        public bool IsConnectionSecure { get; set; }

        public bool PersistConnection { get; set; }

        public bool FallBackToWmi { get; set; }

        public ITicket Ticket { get; set; }

        /// <summary>Whether the properties have been read from the server.</summary>
        public bool IsComplete { get; private set; }

        public ReadOnlyCollection<string> Features
        {
            // AsReadOnly wraps the list without copying. Refresh refills the same list, so a
            // wrapper taken earlier shows the new features.
            get { return features.AsReadOnly(); }
        }

        public string AccessLogPath
        {
            get { return GetString("accesslogpath"); }
            set { SetProperty("accesslogpath", value); }
        }

        public string AccessLogFormat
        {
            get { return GetString("accesslogformat"); }
            set { SetProperty("accesslogformat", value); }
        }

        public string Company
        {
            // Read-only: the server reports it, and Save never sends it.
            get { return GetString("company"); }
        }

        public string DefaultRepository
        {
            get { return GetString("defaultrepository"); }
            set { SetProperty("defaultrepository", value); }
        }

        public int LfapiPort
        {
            get { return GetInt("lfapiport"); }
            set { SetProperty("lfapiport", value); }
        }

        public bool FlexibleLicensing
        {
            get { return GetBool("flexiblelicensing"); }
            set { SetProperty("flexiblelicensing", value); }
        }

        public int FullFeaturedLicensesInUse
        {
            get { return GetInt("fullfeaturedlicensesinuse"); }
        }

        public int FullFeaturedSessionCount
        {
            get { return GetInt("fullfeaturedsessioncount"); }
        }

        public bool GatherUsageData
        {
            get { return GetBool("gatherusagedata"); }
            set { SetProperty("gatherusagedata", value); }
        }

        public int NotificationsPort
        {
            get { return GetInt("notificationsport"); }
            set { SetProperty("notificationsport", value); }
        }

        public string LfdsAddress
        {
            get { return GetString("lfdsaddress"); }
        }

        public string LfdsRealm
        {
            get { return GetString("lfdsrealm"); }
        }

        public DateTime LicenseExpirationDate
        {
            // A missing or empty value gives DateTime.MinValue.
            get { return GetDate("licenseexpirationdate"); }
        }

        public LicenseRegime LicenseRegime
        {
            // A missing value gives 0 cast to LicenseRegime.
            get { return (LicenseRegime)GetInt("licenseregime"); }
        }

        public int MaximumRepositoriesAllowed
        {
            get { return GetInt("maximumrepositoriesallowed"); }
        }

        public int NamedUserLicensesAssigned
        {
            get { return GetInt("nameduserlicensesassigned"); }
        }

        public int ProductId
        {
            get { return GetInt("productid"); }
        }

        public int ReadOnlyPublicPortalLicensesInUse
        {
            get { return GetInt("readonlypublicportallicensesinuse"); }
        }

        public int RestrictedLfNamedUserLicensesAssigned
        {
            get { return GetInt("restrictedlfnameduserlicensesassigned"); }
        }

        public int RestrictedNamedUserLicensesAssigned
        {
            get { return GetInt("restrictednameduserlicensesassigned"); }
        }

        public int RestrictedPublicPortalLicensesInUse
        {
            get { return GetInt("restrictedpublicportallicensesinuse"); }
        }

        public int RetrievalLicensesInUse
        {
            get { return GetInt("retrievallicensesinuse"); }
        }

        public int RetrievalSessionCount
        {
            get { return GetInt("retrievalsessioncount"); }
        }

        public string Serial
        {
            get { return GetString("serial"); }
        }

        public string Support
        {
            get { return GetString("support"); }
        }

        public int TotalFullFeaturedLicenses
        {
            get { return GetInt("totalfullfeaturedlicenses"); }
        }

        public int TotalLfNamedUserLicenses
        {
            get { return GetInt("totallfnameduserlicenses"); }
        }

        public int TotalNamedUserLicenses
        {
            get { return GetInt("totalnameduserlicenses"); }
        }

        public int TotalPublicPortalProcessors
        {
            get { return GetInt("totalpublicportalprocessors"); }
        }

        public int TotalReadOnlyPublicPortalLicenses
        {
            get { return GetInt("totalreadonlypublicportallicenses"); }
        }

        public int TotalRestrictedLfNamedUserLicenses
        {
            get { return GetInt("totalrestrictedlfnameduserlicenses"); }
        }

        public int TotalRestrictedNamedUserLicenses
        {
            get { return GetInt("totalrestrictednameduserlicenses"); }
        }

        public int TotalRetrievalLfNamedUserLicenses
        {
            get { return GetInt("totalretrievallfnameduserlicenses"); }
        }

        public int TotalRetrievalLicenses
        {
            get { return GetInt("totalretrievallicenses"); }
        }

        public int TotalRetrievalNamedUserLicenses
        {
            get { return GetInt("totalretrievalnameduserlicenses"); }
        }

        public string TSAPath
        {
            get { return GetString("tsapath"); }
            set { SetProperty("tsapath", value); }
        }

        public string User
        {
            get { return GetString("user"); }
        }

        public string Version
        {
            get { return GetString("version"); }
        }

        public int VersionNumber
        {
            get { return GetInt("versionnumber"); }
        }

        #region property bag

        /// <summary>
        /// The first read of a key not yet held fetches every property in one Refresh. Once
        /// IsComplete is set, an absent key returns null without another request. A key a setter
        /// wrote before any Refresh returns the local value and fetches nothing.
        /// </summary>
        private string GetString(string key)
        {
            string value;
            if (!IsComplete && !properties.ContainsKey(key))
                Refresh();
            return properties.TryGetValue(key, out value) ? value : null;
        }

        private int GetInt(string key)
        {
            string value = GetString(key);
            // Missing or empty gives 0; text that is not a number throws FormatException.
            return string.IsNullOrEmpty(value) ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }

        private bool GetBool(string key)
        {
            return XmlUtil.ToBoolean(GetString(key));
        }

        private DateTime GetDate(string key)
        {
            string value = GetString(key);
            return string.IsNullOrEmpty(value) ? DateTime.MinValue : XmlUtil.ToDateTime(value);
        }

        private void SetProperty(string key, object value)
        {
            // Bools go as "1" or "0". Everything else uses the invariant culture, so the text
            // never depends on the machine's culture: 8080 always becomes "8080".
            string text = value is bool ? ((bool)value ? "1" : "0") : Convert.ToString(value, CultureInfo.InvariantCulture);
            // Written to properties too, so a getter returns the new value before Save.
            properties[key] = text;
            changed[key] = text;
        }

        #endregion

        /// <summary>A session with the server for administration requests; dispose it when done.</summary>
        internal ServerSession GetServerSess()
        {
            // The port follows IsConnectionSecure: securePort when true, port when false.
            ServerSession session = new ServerSession(name, IsConnectionSecure ? securePort : port, Ticket);
            session.IsSecure = IsConnectionSecure;
            session.ApplicationName = string.IsNullOrEmpty(ApplicationName) ? Session.GetProcessName() : ApplicationName;
            // If Connect throws, the caller never gets the session, so it is disposed here. throw;
            // rethrows with the stack unchanged.
            try
            {
                session.Connect();
            }
            catch
            {
                session.Dispose();
                throw;
            }
            return session;
        }

        /// <summary>Reads the properties from the server.</summary>
        public void Refresh()
        {
            RefreshViaHttp();
        }

        internal void RefreshViaHttp()
        {
            // Every request opens and closes its own session; nothing is kept between calls.
            using (ServerSession session = GetServerSess())
            using (HttpRequest request = session.CreateRequest(new HttpUrl("/+LF/server")))
            {
                request.Method = "GET";
                using (HttpResponse response = session.SendRequest(request))
                {
                    if (response.StatusCode != 200)
                        throw ProtocolUtil.DecodeError(response);
                    // The answer is parsed into local collections first. If the parse throws, the
                    // current properties and features stay as they were.
                    Dictionary<string, string> read = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    List<string> readFeatures = new List<string>();
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        if (!reader.ReadToFollowing("server", ProtocolUtil.NAMESPACE_CR))
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                        // The depth of the server element; the loop stops at the first node no
                        // deeper than this, its end tag.
                        int depth = reader.Depth;
                        // Steps past the start tag. For an empty server element this lands on a
                        // node that is not deeper, so the loop does not run.
                        reader.Read();
                        while (!reader.EOF && reader.Depth > depth)
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string key = reader.LocalName;
                                // Throws XmlException if the property element has child elements.
                                // It leaves the reader after the end tag, so this branch must not
                                // call Read, or the next sibling would be skipped.
                                string value = reader.ReadElementContentAsString();
                                // Features keep their order. For any other key repeated in the
                                // answer, the last value wins.
                                if (key == "feature")
                                    readFeatures.Add(value);
                                else
                                    read[key] = value;
                            }
                            else
                            {
                                reader.Read();
                            }
                        }
                    }
                    // Also drops values set through setters and not yet saved, since changed is
                    // cleared below.
                    properties.Clear();
                    foreach (KeyValuePair<string, string> p in read)
                        properties[p.Key] = p.Value;
                    features.Clear();
                    features.AddRange(readFeatures);
                    changed.Clear();
                    string value2;
                    // The connection fields follow the server's values whenever it sends them.
                    if (properties.TryGetValue("port", out value2))
                        port = int.Parse(value2, CultureInfo.InvariantCulture);
                    if (properties.TryGetValue("secureport", out value2))
                        securePort = int.Parse(value2, CultureInfo.InvariantCulture);
                    // From here on, GetString no longer refreshes for a missing key.
                    IsComplete = true;
                }
            }
        }

        /// <summary>Writes the changed properties to the server.</summary>
        public void Save()
        {
            // With nothing changed, no connection is opened.
            if (changed.Count == 0)
                return;
            // The body is written from this copy, so it does not depend on later changes to the
            // change list.
            Dictionary<string, string> toSave = new Dictionary<string, string>(changed);
            SendXml("PROPPATCH", new HttpUrl("/+LF/server"), (writer, args) =>
            {
                writer.WriteStartElement(XmlUtil.LF_PREFIX, "server", ProtocolUtil.NAMESPACE_CR);
                foreach (KeyValuePair<string, string> p in toSave)
                    writer.WriteElementString(p.Key, ProtocolUtil.NAMESPACE_CR, p.Value);
                writer.WriteEndElement();
            });
            // Reached only when the server accepted the request. A failed Save keeps the changes,
            // and the next Save sends them again.
            changed.Clear();
        }

        /// <summary>Sends a request with an optional XML body; any status but 2xx is thrown as the server's error.</summary>
        private void SendXml(string method, HttpUrl url, ServerSession.WriteXmlContent content)
        {
            using (ServerSession session = GetServerSess())
            using (HttpRequest request = session.CreateRequest(url))
            {
                request.Method = method;
                using (HttpResponse response = session.SendRequest(request, content, null))
                {
                    if (!response.StatusCode.IsSuccess)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        /// <summary>Sends a GET and hands the answer's XML to <paramref name="read"/>.</summary>
        private void GetXml(HttpUrl url, Action<XmlReader> read)
        {
            using (ServerSession session = GetServerSess())
            using (HttpRequest request = session.CreateRequest(url))
            {
                request.Method = "GET";
                using (HttpResponse response = session.SendRequest(request))
                {
                    // Unlike SendXml, only 200 counts here.
                    if (response.StatusCode != 200)
                        throw ProtocolUtil.DecodeError(response);
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                        read(reader);
                }
            }
        }

        private static HttpUrl RepositoryUrl(string repositoryName)
        {
            // Null and empty names are rejected before any request is sent.
            if (string.IsNullOrEmpty(repositoryName))
                throw new ArgumentNullException("repositoryName");
            HttpUrl url = new HttpUrl("/+LF/server/repository");
            url.AddPathComponent(repositoryName);
            return url;
        }

        #region administrators

        public void AddAdministrator(LFIdentityReference account)
        {
            if (account == null)
                throw new ArgumentNullException("account");
            HttpUrl url = new HttpUrl("/+LF/server/admin");
            // The administrator is addressed by the account's SID text, as one path component.
            url.AddPathComponent(account.LFToSecurityIdentifier().Value);
            // PUT with no body.
            SendXml("PUT", url, null);
        }

        public void RemoveAdministrator(LFIdentityReference account)
        {
            if (account == null)
                throw new ArgumentNullException("account");
            HttpUrl url = new HttpUrl("/+LF/server/admin");
            url.AddPathComponent(account.LFToSecurityIdentifier().Value);
            SendXml("DELETE", url, null);
        }

        /// <summary>Fills <paramref name="adminDB"/> with the server's administrators ("admin" elements with a sid attribute).</summary>
        public void GetAdministrators(ServerAdminDatabase adminDB)
        {
            if (adminDB == null)
                throw new ArgumentNullException("adminDB");
            GetXml(new HttpUrl("/+LF/server/admin"), reader =>
            {
                // ReadToFollowing searches the rest of the document, so "admin" elements at any
                // depth are added.
                while (reader.ReadToFollowing("admin", ProtocolUtil.NAMESPACE_CR))
                    adminDB.Add(new LFSecurityIdentifier(reader.GetAttribute("sid")));
            });
        }

        /// <summary>Whether the caller may administer the server ("GET /+LF/server/admin/check" answers 200 or 403).</summary>
        public bool CheckHasAdministratorAccess()
        {
            // Here 403 is an answer, not an error; any status other than 200 or 403 is thrown.
            using (ServerSession session = GetServerSess())
            using (HttpRequest request = session.CreateRequest(new HttpUrl("/+LF/server/admin/check")))
            {
                request.Method = "GET";
                using (HttpResponse response = session.SendRequest(request))
                {
                    if (response.StatusCode == 200)
                        return true;
                    if (response.StatusCode == 403)
                        return false;
                    throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        /// <summary>Accounts of a type in a repository: "account" elements with name and sid attributes.</summary>
        public List<Tuple<string, LFSecurityIdentifier>> AdminEnumRepositoryAccounts(string repoName, TrusteeType type)
        {
            List<Tuple<string, LFSecurityIdentifier>> accounts = new List<Tuple<string, LFSecurityIdentifier>>();
            HttpUrl url = RepositoryUrl(repoName);
            url.AddPathComponent("accounts");
            // The trustee type is sent as its integer value.
            url.InsertQuery("type", (int)type);
            GetXml(url, reader =>
            {
                while (reader.ReadToFollowing("account", ProtocolUtil.NAMESPACE_CR))
                    accounts.Add(Tuple.Create(reader.GetAttribute("name"), new LFSecurityIdentifier(reader.GetAttribute("sid"))));
            });
            return accounts;
        }

        #endregion

        #region repositories

        /// <summary>
        /// Elements are always written in this order. Optional strings are written as empty
        /// elements, so each element is always present.
        /// </summary>
        private static void WriteRepositoryProperties(XmlWriter writer, RepositoryProperties data, string volumeName, string volumePath, bool? createDatabase)
        {
            writer.WriteStartElement(XmlUtil.LF_PREFIX, "repository", ProtocolUtil.NAMESPACE_CR);
            writer.WriteElementString("name", ProtocolUtil.NAMESPACE_CR, data.Name);
            writer.WriteElementString("dbms", ProtocolUtil.NAMESPACE_CR, ((int)data.Dbms).ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("dbserver", ProtocolUtil.NAMESPACE_CR, data.DatabaseServer ?? string.Empty);
            writer.WriteElementString("dbname", ProtocolUtil.NAMESPACE_CR, data.DatabaseName ?? string.Empty);
            writer.WriteElementString("dbuser", ProtocolUtil.NAMESPACE_CR, data.SqlUserId ?? string.Empty);
            writer.WriteElementString("dbpassword", ProtocolUtil.NAMESPACE_CR, data.SqlPassword ?? string.Empty);
            writer.WriteElementString("dbdriver", ProtocolUtil.NAMESPACE_CR, data.DatabaseDriverName ?? string.Empty);
            writer.WriteElementString("path", ProtocolUtil.NAMESPACE_CR, data.RepositoryDirectory ?? string.Empty);
            writer.WriteElementString("searchurl", ProtocolUtil.NAMESPACE_CR, data.SearchUrl ?? string.Empty);
            writer.WriteElementString("searchport", ProtocolUtil.NAMESPACE_CR, data.SearchPort.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("searchdir", ProtocolUtil.NAMESPACE_CR, data.SearchDirectory ?? string.Empty);
            // An explicit volumeName overrides data.VolumeName. The volume elements are written
            // only when one of them is non-empty, and the path falls back to data.VolumePath, then
            // to empty. SendRepository passes null for both, so data's values are used.
            if (!string.IsNullOrEmpty(volumeName ?? data.VolumeName))
            {
                writer.WriteElementString("volumename", ProtocolUtil.NAMESPACE_CR, volumeName ?? data.VolumeName);
                writer.WriteElementString("volumepath", ProtocolUtil.NAMESPACE_CR, volumePath ?? data.VolumePath ?? string.Empty);
            }
            // Written only when given: attach passes null, so no "createdatabase" element is sent;
            // create passes data.IsCreateDatabase.
            if (createDatabase.HasValue)
                writer.WriteElementString("createdatabase", ProtocolUtil.NAMESPACE_CR, createDatabase.Value ? "1" : "0");
            writer.WriteEndElement();
        }

        private static RepositoryProperties MakeProperties(string repositoryName, SqlDbmsType dbmsType, string dataSource, string sqlDatabaseName, string sqlUserId, string sqlPassword, string repositoryPath, string oracleDriver, string searchUrl, int searchPort, string searchDir)
        {
            return new RepositoryProperties
            {
                Name = repositoryName,
                Dbms = dbmsType,
                DatabaseServer = dataSource,
                DatabaseName = sqlDatabaseName,
                SqlUserId = sqlUserId,
                SqlPassword = sqlPassword,
                RepositoryDirectory = repositoryPath,
                DatabaseDriverName = oracleDriver,
                SearchUrl = searchUrl,
                SearchPort = searchPort,
                SearchDirectory = searchDir,
            };
        }

        /// <summary>
        /// Url: "/+LF/server/repository/{name}", then "/{verbPath}" when given, then "?tenant=N"
        /// when a tenant is given.
        /// </summary>
        private void SendRepository(string method, string verbPath, int? tenantID, RepositoryProperties data, bool? createDatabase)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            HttpUrl url = new HttpUrl("/+LF/server/repository");
            url.AddPathComponent(data.Name);
            if (verbPath != null)
                url.AddPathComponent(verbPath);
            if (tenantID.HasValue)
                url.InsertQuery("tenant", tenantID.Value);
            SendXml(method, url, (writer, args) => WriteRepositoryProperties(writer, data, null, null, createDatabase));
        }

        public void AttachRepository(RepositoryProperties data)
        {
            SendRepository("POST", "attach", null, data, null);
        }

        public void AttachRepository(string repositoryName, SqlDbmsType dbmsType, string dataSource, string sqlDatabaseName, string sqlUserId, string sqlPassword, string repositoryPath, string oracleDriver, string searchUrl, int searchPort, string searchDir)
        {
            AttachRepository(MakeProperties(repositoryName, dbmsType, dataSource, sqlDatabaseName, sqlUserId, sqlPassword, repositoryPath, oracleDriver, searchUrl, searchPort, searchDir));
        }

        public void AttachRepositoryToTenant(int tenantID, RepositoryProperties data)
        {
            SendRepository("POST", "attach", tenantID, data, null);
        }

        public void AttachRepositoryToTenant(int tenantID, string repositoryName, SqlDbmsType dbmsType, string dataSource, string sqlDatabaseName, string sqlUserId, string sqlPassword, string repositoryPath, string oracleDriver, string searchUrl, int searchPort, string searchDir)
        {
            AttachRepositoryToTenant(tenantID, MakeProperties(repositoryName, dbmsType, dataSource, sqlDatabaseName, sqlUserId, sqlPassword, repositoryPath, oracleDriver, searchUrl, searchPort, searchDir));
        }

        public void CreateRepository(RepositoryProperties data)
        {
            SendRepository("PUT", null, null, data, data.IsCreateDatabase);
        }

        public void CreateRepository(string repositoryName, SqlDbmsType dbmsType, string dataSource, string sqlDatabaseName, string sqlUserId, string sqlPassword, string repositoryPath, string oracleDriver, string searchUrl, int searchPort, string searchDir, string volumeName, string volumePath, bool createDatabase)
        {
            RepositoryProperties data = MakeProperties(repositoryName, dbmsType, dataSource, sqlDatabaseName, sqlUserId, sqlPassword, repositoryPath, oracleDriver, searchUrl, searchPort, searchDir);
            // SendRepository passes no volume arguments, so the volume and create flag must be set
            // on data.
            data.VolumeName = volumeName;
            data.VolumePath = volumePath;
            data.IsCreateDatabase = createDatabase;
            CreateRepository(data);
        }

        public void CreateRepositoryForTenant(int tenantID, RepositoryProperties data)
        {
            SendRepository("PUT", null, tenantID, data, data.IsCreateDatabase);
        }

        public void CreateRepositoryForTenant(int tenantID, string repositoryName, SqlDbmsType dbmsType, string dataSource, string sqlDatabaseName, string sqlUserId, string sqlPassword, string repositoryPath, string oracleDriver, string searchUrl, int searchPort, string searchDir, string volumeName, string volumePath, bool createDatabase)
        {
            RepositoryProperties data = MakeProperties(repositoryName, dbmsType, dataSource, sqlDatabaseName, sqlUserId, sqlPassword, repositoryPath, oracleDriver, searchUrl, searchPort, searchDir);
            data.VolumeName = volumeName;
            data.VolumePath = volumePath;
            data.IsCreateDatabase = createDatabase;
            CreateRepositoryForTenant(tenantID, data);
        }

        public void DeleteRepository(string repositoryName, DeleteRepositoryOptions options)
        {
            HttpUrl url = RepositoryUrl(repositoryName);
            // The options enum is sent as its integer value in the query.
            url.InsertQuery("options", (int)options);
            SendXml("DELETE", url, null);
        }

        public void DetachRepository(string repositoryName, DetachRepositoryOptions options)
        {
            HttpUrl url = RepositoryUrl(repositoryName);
            url.AddPathComponent("detach");
            url.InsertQuery("options", (int)options);
            SendXml("POST", url, null);
        }

        public void MountRepository(string repositoryName)
        {
            HttpUrl url = RepositoryUrl(repositoryName);
            url.AddPathComponent("mount");
            SendXml("POST", url, null);
        }

        public void UnmountRepository(string repositoryName, UnmountRepositoryOptions options)
        {
            HttpUrl url = RepositoryUrl(repositoryName);
            url.AddPathComponent("unmount");
            url.InsertQuery("options", (int)options);
            SendXml("POST", url, null);
        }

        /// <summary>
        /// With Optional, C# callers may leave out the last two arguments; they then arrive as null
        /// and false.
        /// </summary>
        public void ReassignRepository(string repositoryName, string targetName, [System.Runtime.InteropServices.Optional] string sourceName, [System.Runtime.InteropServices.Optional] bool cordonNewNode)
        {
            HttpUrl url = RepositoryUrl(repositoryName);
            url.AddPathComponent("reassign");
            url.InsertQuery("target", targetName);
            // An empty source adds no query part, just as null does.
            if (!string.IsNullOrEmpty(sourceName))
                url.InsertQuery("source", sourceName);
            // The cordon part is added only when true; false sends nothing.
            if (cordonNewNode)
                url.InsertQuery("cordon", "1");
            SendXml("POST", url, null);
        }

        public void ChangeDatabase(string repositoryName, string connString, ChangeDatabaseOption options)
        {
            HttpUrl url = RepositoryUrl(repositoryName);
            url.AddPathComponent("database");
            SendXml("PUT", url, (writer, args) =>
            {
                writer.WriteStartElement(XmlUtil.LF_PREFIX, "database", ProtocolUtil.NAMESPACE_CR);
                writer.WriteElementString("connectionstring", ProtocolUtil.NAMESPACE_CR, connString ?? string.Empty);
                writer.WriteElementString("options", ProtocolUtil.NAMESPACE_CR, ((int)options).ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            });
        }

        public DatabaseInfo GetDatabaseInfo(string repositoryName)
        {
            HttpUrl url = RepositoryUrl(repositoryName);
            url.AddPathComponent("database");
            DatabaseInfo info = null;
            GetXml(url, reader => info = new DatabaseInfo(reader));
            return info;
        }

        /// <summary>The repositories of the server ("repository" elements with a name attribute).</summary>
        public RepositoryRegistrationCollection GetRepositories()
        {
            List<RepositoryRegistration> repositories = new List<RepositoryRegistration>();
            GetXml(new HttpUrl("/+LF/server/repository"), reader =>
            {
                while (reader.ReadToFollowing("repository", ProtocolUtil.NAMESPACE_CR))
                    repositories.Add(new RepositoryRegistration(this, reader.GetAttribute("name")));
            });
            return new RepositoryRegistrationCollection(repositories);
        }

        #endregion

        #region cluster nodes

        public void CordonNode()
        {
            SendXml("POST", new HttpUrl("/+LF/server/cordon"), null);
        }

        public void UncordonNode()
        {
            SendXml("POST", new HttpUrl("/+LF/server/uncordon"), null);
        }

        #endregion

        #region sessions

        public ServerSessionInfoReader EnumSessions()
        {
            return EnumSessions(SessionInfoFields.None);
        }

        public ServerSessionInfoReader EnumSessions(SessionInfoFields fields)
        {
            return new ServerSessionInfoReader(this, null, fields);
        }

        public ServerSessionInfoReader EnumSessions(int tenantID)
        {
            return EnumSessions(tenantID, SessionInfoFields.None);
        }

        public ServerSessionInfoReader EnumSessions(int tenantID, SessionInfoFields fields)
        {
            return new ServerSessionInfoReader(this, tenantID, fields);
        }

        /// <summary>
        /// Enumerates every session with task details and returns the first whose id matches, or
        /// null when none does. The using block closes the reader even on the early return.
        /// </summary>
        public SessionInfo GetSessionInfo(int sessionId)
        {
            using (ServerSessionInfoReader reader = new ServerSessionInfoReader(this, null, SessionInfoFields.Tasks))
            {
                foreach (SessionInfo info in reader)
                {
                    if (info.SessionId == sessionId)
                        return info;
                }
            }
            return null;
        }

        public void TerminateSession(int sessionId)
        {
            HttpUrl url = new HttpUrl("/+LF/sess");
            // Url: "/+LF/sess/{sessionId}".
            url.AddPathComponent(sessionId);
            SendXml("DELETE", url, null);
        }

        #endregion

        #region time stamp authorities

        /// <summary>The time stamp authorities of the server ("tsaprofile" elements).</summary>
        public ServerTimeStampAuthorityCollection GetAllTimeStampAuthorities()
        {
            ServerTimeStampAuthorityCollection collection = new ServerTimeStampAuthorityCollection();
            GetXml(new HttpUrl("/+LF/timestampauthority"), reader =>
            {
                // Every "tsaprofile" in the answer becomes one authority, in document order.
                while (reader.ReadToFollowing("tsaprofile", Xlf.CrNamespace))
                {
                    ServerTimeStampAuthority tsa = new ServerTimeStampAuthority(this);
                    tsa.FromXml(reader);
                    collection.Add(tsa);
                }
            });
            return collection;
        }

        public ServerTimeStampAuthority GetTimeStampAuthority(string name)
        {
            ServerTimeStampAuthority tsa = null;
            GetXml(ServerTimeStampAuthority.GetUri(name), reader =>
            {
                // A missing element returns null rather than throwing.
                if (reader.ReadToFollowing("tsaprofile", Xlf.CrNamespace))
                {
                    tsa = new ServerTimeStampAuthority(this);
                    tsa.FromXml(reader);
                }
            });
            return tsa;
        }

        public void DeleteTimeStampAuthority(string name)
        {
            SendXml("DELETE", ServerTimeStampAuthority.GetUri(name), null);
        }

        #endregion

        /// <summary>
        /// Nothing to release: every request opens its own session and disposes it before
        /// returning.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
