using System;
using System.DirectoryServices;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Principal;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.Internal.RepositoryAccess;
using Obnevio.SecurityTokenService;
using MileVia.IO;
using MileVia.Security.Principal;
using System.Collections.ObjectModel;
using Obnevio.RepositoryAccess.Properties;
using System.Globalization;
using System.Management;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    #region Class Repository
    /// <summary>
    /// Represents a Obnevio repository.
    /// </summary>
    public sealed class Repository : IRepository
    {
        #region Fields (24) 

        /// <summary>
        /// This field holds connection state only and is not serialized.
        /// </summary>
        [NonSerialized]
        private ManagementScope scope;
        [NonSerialized]
        private ModifiedProperties setProps;
        [NonSerialized]
        private bool isComplete_;

        /// <summary>
        /// These defaults remain until a refresh returns the matching catalog attributes. The WMI
        /// path never sets them.
        /// </summary>
        private string catalogPath = Resources.IDS_NA;
        private string catalogName = Resources.IDS_NA;
        private int catalogPort = -1;
        private string catalogServer = Resources.IDS_NA;
        private string catalogLang = Resources.IDS_NA;

        private RepositoryRegistration repositoryReg;
        private bool isFromCD;
        private bool autoMount;
        private bool isTlsPreferred;
        private string repositoryPath;
        private string accessLogPath;
        private string accessLogFormat;
        private Guid uuid;
        private string auditLogDir;
        private string auditLogArchiveDir;
        private SqlDbmsType dbmsType;
        private string defaultOrganization;

        private ISession session;
        private ITicket savedTicket;
        private bool useTicket;

        private Dictionary<string, string> extraSettings;

        #endregion Fields 

        // Constructor

        #region Constructors (4) 

        /// <summary>
        /// Creates a connection to a repository using an authenticated <see cref="ISession" />.
        /// </summary>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        [SecurityCritical]
        public Repository(ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (!session.IsAuthenticated)
                throw new ArgumentException("Session is not logged in.", "session");
            // The cast yields null when the session's repository is not a RepositoryRegistration.
            // The refresh below then goes through the session, not the registration.
            this.repositoryReg = session.Repository as RepositoryRegistration;
            this.repositoryPath = "";
            this.isFromCD = false;
            this.isTlsPreferred = session.IsSecure;

            this.session = session;

            // The constructor refreshes at once, so a connection failure surfaces as an exception
            // from the constructor.
            Refresh();
        }
        /// <summary>
        /// Creates a repository object from a RepositoryRegistration.
        /// </summary>
        /// <param name="repositoryRegistration">
        /// The <see cref="MileVia.IO.RepositoryRegistration" /> which points to the
        /// repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>repositoryRegistration</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        [SecurityCritical]
        public Repository(RepositoryRegistration repositoryRegistration) : this(repositoryRegistration, "", false,
            repositoryRegistration.UseTls)
        {
        }
        /// <summary>
        /// Creates a repository object from a RepositoryRegistration.
        /// </summary>
        /// <param name="repositoryRegistration">
        /// The <see cref="MileVia.IO.RepositoryRegistration" /> which points to the
        /// repository.
        /// </param>
        /// <param name="repositoryPath">The absolute path of the repository on the CD.</param>
        /// <param name="isFromCD">true if the repository is from the CD. false otherwise.</param>
        /// <param name="isTlsPreferred">
        /// true if the connection to the repository should use TLS. False otherwise.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>repositoryRegistration</i> is <b>null</b>.</para>
        /// <para><i>repositoryPath</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        [SecurityCritical]
        public Repository(RepositoryRegistration repositoryRegistration, String repositoryPath, bool isFromCD,
            bool isTlsPreferred)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();


            if (repositoryRegistration == null)
                throw new ArgumentNullException("repositoryRegistration");
            if (repositoryPath == null)
                throw new ArgumentNullException("repositoryPath");
            this.repositoryReg = repositoryRegistration;
            this.repositoryPath = repositoryPath;
            this.isFromCD = isFromCD;
            this.isTlsPreferred = isTlsPreferred;

            Refresh();
        }
        /// <summary>
        /// Creates a repository object from a RepositoryRegistration.
        /// </summary>
        /// <param name="repositoryRegistration">
        /// The <see cref="MileVia.IO.RepositoryRegistration" /> which points to the
        /// repository.
        /// </param>
        /// <param name="ticket">
        /// The <see cref="ITicket" /> which will allow headless access to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>repositoryRegistration</i> is <b>null</b>.</para>
        /// <para><i>ticket</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        [SecurityCritical]
        public Repository(RepositoryRegistration repositoryRegistration,
            ITicket ticket) : this(repositoryRegistration, "", false, repositoryRegistration.UseTls, ticket)
        {
        }
        /// <summary>
        /// Creates a repository object from a RepositoryRegistration.
        /// </summary>
        /// <param name="repositoryRegistration">
        /// The <see cref="MileVia.IO.RepositoryRegistration" /> which points to the
        /// repository.
        /// </param>
        /// <param name="repositoryPath">The absolute path of the repository on the CD.</param>
        /// <param name="isFromCD">true if the repository is from the CD; false if the repository is from the server.</param>
        /// <param name="isTlsPreferred">
        /// true if the connection to the repository should use TLS. False otherwise.
        /// </param>
        /// <param name="ticket">
        /// The <see cref="ITicket" /> which will allow headless access to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>repositoryRegistration</i> is <b>null</b>.</para>
        /// <para><i>repositoryPath</i> is <b>null</b>.</para>
        /// <para><i>ticket</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        [SecurityCritical]
        public Repository(RepositoryRegistration repositoryRegistration, String repositoryPath, bool isFromCD,
            bool isTlsPreferred, ITicket ticket)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();


            if (repositoryRegistration == null)
                throw new ArgumentNullException("repositoryRegistration");
            if (repositoryPath == null)
                throw new ArgumentNullException("repositoryPath");
            if (ticket == null)
                throw new ArgumentNullException("ticket");
            this.repositoryReg = repositoryRegistration;
            this.repositoryPath = repositoryPath;
            this.isFromCD = isFromCD;
            this.isTlsPreferred = isTlsPreferred;
            this.savedTicket = ticket;
            // From here on, refreshes and saves open their own connections using the ticket.
            this.useTicket = true;

            Refresh();
        }

        #endregion Constructors 

        #region Properties (17) 

        /// <summary>
        /// The absolute path of the repository Audit Log Directory.
        /// </summary>
        public String AuditLogDirectory
        {
            get { return this.auditLogDir == null ? "" : this.auditLogDir; }
        }

        /// <summary>
        /// The absolute path of the repository Audit Log Archive Directory.
        /// </summary>
        public String AuditLogArchiveDirectory
        {
            get { return this.auditLogArchiveDir == null ? "" : this.auditLogArchiveDir; }
        }

        /// <summary>
        /// The absolute path of the repository access log file.
        /// </summary>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while setting the value. Consult the status code on the exception.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// <para>The value being set is null.</para>
        /// </exception>
        public String AccessLogPath
        {
            get { return this.accessLogPath == null ? "" : this.accessLogPath; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                // Assigning the current value leaves the modified flag unset, so Save sends
                // nothing for it.
                if (value == this.accessLogPath)
                    return;

                this.accessLogPath = value;
                this.setProps |= ModifiedProperties.AccessLogPath;
            }
        }

        /// <summary>
        /// Gets the absolute path of the repository's enterprise catalog. Returns "N/A" when the repository is not using an enterprise catalog. Returns an empty string when the server is lower than 9.2.
        /// </summary>
        public string CatalogPath
        {
            get
            {
                return this.catalogPath;
            }
        }

        /// <summary>
        /// Gets the name of the repository's enterprise catalog. Returns "N/A" when the repository is not using an enterprise catalog. Returns an empty string when the server is lower than 9.2.
        /// </summary>
        public string CatalogName
        {
            get
            {
                return this.catalogName;
            }
        }

        /// <summary>
        /// Gets the TCP port number of the enterprise catalog.
        /// </summary>
        public int CatalogPort
        {
            get
            {
                return this.catalogPort;
            }
        }

        /// <summary>
        /// Gets the name or IP address of the server hosting the repository's enterprise catalog. Returns "N/A" when the repository is not using an enterprise catalog. Returns an empty string when the server is lower than 9.2.
        /// </summary>
        public string CatalogServer
        {
            get
            {
                return this.catalogServer;
            }
        }

        /// <summary>
        /// Gets the code of the default language of the repository's enterprise catalog. Returns "N/A" when the repository is not using an enterprise catalog. Returns an empty string when the server is lower than 9.2.
        /// </summary>
        public string CatalogDefaultLanguage
        {
            get
            {
                return this.catalogLang;
            }
        }

        /// <summary>
        /// Gets the current status of the repository's enterprise catalog.
        /// </summary>
        public CatalogStatus CatalogStatus {get; private set;}

        /// <summary>
        /// Gets the name of the repository's default LFDS organization.
        /// </summary>
        public string DefaultLfdsOrganization
        {
            get
            {
                return this.defaultOrganization;
            }
        }

        /// <summary>
        /// The absolute path of the repository access log format file.
        /// </summary>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while setting the value. Consult the status code on the exception.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// <para>The value being set is null.</para>
        /// </exception>
        public String AccessLogFormat
        {
            get { return this.accessLogFormat == null ? "" : this.accessLogFormat; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                // Assigning the current value leaves the modified flag unset.
                if (this.accessLogFormat == value)
                    return;

                this.accessLogFormat = value;
                this.setProps |= ModifiedProperties.AccessLogFormat;
            }
        }

        /// <summary>
        /// Indicates whether the repository is automatically mounted when using a designated CD. This property has no effect
        /// when using a normal CD layout.
        /// </summary>
        public bool IsAutoMount
        {
            get { return this.autoMount; }
        }

        /// <summary>
        /// Indicates whether the repository is using TLS.
        /// </summary>
        public bool IsTlsPreferred
        {
            get { return this.isTlsPreferred; }
        }

        /// <summary>
        /// Indicates whether this repository has been fully initialized with values from the server.
        /// </summary>
        /// <seealso cref="Refresh">Refresh</seealso>
        public bool IsComplete
        {
            get { return this.isComplete_; }
        }

        /// <summary>
        /// The absolute path of the repository.
        /// </summary>
        public String RepositoryPath
        {
            get { return this.repositoryPath == null ? "" : this.repositoryPath; }
        }

        /// <summary>
        /// The type of SQL DBMS used by the repository.
        /// </summary>
        public SqlDbmsType SqlDbmsType
        {
            get { return dbmsType; }
        }

        /// <summary>
        /// The <see cref="System.Guid" /> that identifies this repository.
        /// </summary>
        /// <remarks>This property is read-only.</remarks>
        public Guid Uuid
        {
            get { return this.uuid; }
        }

        #endregion Properties 

        // Methods

        #region Methods (69) 

        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while querying the repository. Consult the status code on the exception.
        /// </exception>
        public string GetExtraSetting(string name)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Before the first successful HTTP refresh, the dictionary is null, and every name
            // returns null.
            if (this.extraSettings != null)
            {
                string val = null;
                if (this.extraSettings.TryGetValue(name, out val))
                    return val;
            }
            return null;
        }

        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while querying the repository. Consult the status code on the exception.
        /// </exception>
        public void SetExtraSetting(string name, string value)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The setting is posted but not stored locally. GetExtraSetting returns the new value
            // only after the next Refresh.
            HttpUrl url = new HttpUrl("/+LF/repository/" + this.repositoryReg.Name);

            using (ServerSession session = (this.useTicket
                ? new ServerSession(this.repositoryReg.ServerName,
                    this.IsTlsPreferred ? this.repositoryReg.SecurePort : this.repositoryReg.Port, this.savedTicket)
                : new ServerSession(this.repositoryReg.ServerName,
                    this.IsTlsPreferred ? this.repositoryReg.SecurePort : this.repositoryReg.Port)))
            {
                session.IsSecure = IsTlsPreferred;
                session.ApplicationName = Session.GetProcessName();
                session.Connect();
                using (HttpRequest request = session.CreateRequest(url))
                {
                    request.Method = HttpStrings.Post;
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                    writer.WriteStartElement("LF", XmlUtil.REPO_ELEM, XmlUtil.CR_NAMESPACE);
                    {
                        writer.WriteStartElement("extra-setting", XmlUtil.CR_NAMESPACE);
                        writer.WriteAttributeString("name", name);
                        writer.WriteAttributeString("v", value);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.Close();

                    using (var response = request.SendRequest())
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                            throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        [SecurityCritical]
        public void Save()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();
            // If nothing has been modified, Save makes no server round trip.
            if (this.setProps == 0)
                return;
            SaveValuesToServer();
            // The modified flags are cleared only after the save returns without throwing. After a
            // failure, a later Save resends the same values.
            this.setProps = 0;
        }

        /// <summary>
        /// Retrieves the latest repository information from the server.
        /// </summary>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        [SecurityCritical]
        public void Refresh()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();
            // HTTP is tried first. Any exception from it, not only WebException, triggers the WMI
            // attempt.
            try
            {
                //Server >= 7.1
                RefreshViaHttp();
            }
            catch (Exception)
            {
                //Catching a general exceptionm instead of WebException
                //because sometimes the WebException hides an SecurityNegotiationException.

                //Server < 7.1
                bool throwEx = false;
                try
                {
                    RefreshViaWmi();
                }
                catch
                {
                    throwEx = true;
                }

                // If WMI also fails, the exception from the HTTP attempt is rethrown, not the WMI
                // one. The caller therefore sees why the primary path failed.
                if (throwEx)
                {
                    throw;
                }
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="ITicket"/> used in this class. By default, the <see cref="ITicket"/> is set from the constructors. 
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// The<i>ticket</i>being set is <b>null</b>.
        /// </exception>
        public ITicket Ticket
        {
            get
            {
                return this.savedTicket;
            }
            set
            {
                // Setting a ticket switches every later server connection to ticket-based access.
                // There is no way back to a ticketless connection.
                if (value == null)
                {
                    throw new System.ArgumentNullException("Ticket");
                }
                this.savedTicket = value;
                this.useTicket = true;
            }
        }

        /// <summary>
        /// Gets stopword configuration for the specified repository. 
        /// </summary>
        /// <remarks>
        /// Method can be used to get stopword configuration only for current server default language. 
        /// </remarks>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static StopwordConfiguration GetStopwordConfiguration(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
                throw new ArgumentNullException("session");
            return new StopwordConfiguration(session);
        }

        /// <summary>
        /// Gets stopword configuration for the specified repository. 
        /// </summary>
        /// <remarks>
        /// Method can be used to get stopword configuration for the specified language.  
        /// </remarks>
        /// <param name="language">
        /// The language for which stopword configuration is obtained. See APIServerStartup.exe arguments for more details about available languages.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static StopwordConfiguration GetStopwordConfiguration(string language, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
                throw new ArgumentNullException("session");
            return new StopwordConfiguration(language, session);
        }

        /// <summary>
        /// Gets the enterprise catalog for the server. 
        /// </summary>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static Catalog GetCatalog(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
                throw new ArgumentNullException("session");
            return new Catalog(session);
        }

        /// <summary>
        /// Gets user-level text search index service configuration for the server. 
        /// </summary>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static IndexConfiguration GetIndexConfiguration(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
                throw new ArgumentNullException("session");
            return new IndexConfiguration(session);
        }

        /// <summary>
        /// Gets repository options for repository
        /// </summary>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static RepositoryOptions GetOptions(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
                throw new ArgumentNullException("session");
            return new RepositoryOptions(session);
        }

        /// <summary>
        /// Requests a repository session to end.
        /// </summary>
        /// <param name="sessionId">
        /// The session identifier of the session to terminate, as reported by RepositoryAccess.
        /// </param>
        /// <param name="session">
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArlumentOutOfRangeException">
        /// <para><i>sessionId</i> is less than 1.</para
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static bool TerminateSession(int sessionId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sessionId < 1)
                throw new ArgumentOutOfRangeException("sessionId");
            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl url = new HttpUrl("/+LF/terminate");
            url.AddPathComponent(sessionId);

            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = HttpStrings.Post;
                using (var response = SessionHelper.SendRequest(session, request))
                {
                    // 200 means the session was terminated. 410 Gone means it no longer existed
                    // and returns false. Any other status is decoded into an exception.
                    if (response.StatusCode == HttpStatusCode.OK)
                        return true;
                    else if (response.StatusCode == HttpStatusCode.Gone)
                        return false;
                    else
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        /// <summary>
        /// Creates a reader for enumerating long-running operations.
        /// </summary>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static LongOperationReader EnumLongOperations(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl url = new HttpUrl("/+LF/op");
            return new LongOperationReader(url, session);
        }

        /// <summary>
        /// Creates a reader for enumerating long-running operations owned by the specified session.
        /// </summary>
        /// <param name="sessionID">
        /// The sesion identifier.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArlumentOutOfRangeException">
        /// <para><i>sessionId</i> is less than 1.</para
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static LongOperationReader EnumLongOperations(int sessionID, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
                throw new ArgumentNullException("session");

            if (sessionID < 1)
                throw new ArgumentOutOfRangeException("sessionID");

            // The ID is formatted with the invariant culture, so the query never contains
            // culture-specific digits or separators.
            HttpUrl url = new HttpUrl("/+LF/op?sessid=" + sessionID.ToString(CultureInfo.InvariantCulture));
            return new LongOperationReader(url, session);
        }

        /// <summary>
        /// Creates a reader for enumerating repository sessions.
        /// </summary>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static SessionInfoReader EnumSessions(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return EnumSessions(SessionInfoFields.None, session);
        }

        /// <summary>
        /// Creates a reader for enumerating repository sessions.
        /// </summary>
        /// <param name="fields">Which fields should be returned in each <see cref="SessionInfo"/> object.</param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static SessionInfoReader EnumSessions(SessionInfoFields fields, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            if (session == null)
                throw new ArgumentNullException("session");

            HttpUrl url = new HttpUrl("/+LF/sess");
            // Only the Tasks flag changes the request. It asks the server to include each
            // session's operations.
            if ((fields & SessionInfoFields.Tasks) == SessionInfoFields.Tasks)
            {
                url.InsertQuery("fields", "ops");
            }

            return new SessionInfoReader(url, session);
        }

        /// <summary>
        /// Grants Logon access to a specified account. If Make this User's Primary Account is unchecked for this account
        /// in the Account Access Control dialog, make sure to use the
        /// <see cref="Repository.GrantLogOnAccess(MileVia.Security.Principal.LFIdentityReference,ISession)">overload that takes LFIdentityReference</see>.
        /// </summary>
        /// <param name="acctRef">
        /// An <see cref="AccountReference" /> for the account to be granted Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRef</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void GrantLogOnAccess(AccountReference acctRef, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (acctRef == null)
                throw new ArgumentNullException("acctRef");
            if (session == null)
                throw new ArgumentNullException("session");

            GrantLogOnAccess(new AccountReference[] { acctRef }, session);
        }

        /// <summary>
        /// Grants Logon access to a specified account. If Make this User's Primary Account is unchecked for this account
        /// in the Account Access Control dialog, make sure to use the
        /// <see cref="Repository.GrantLogOnAccess(MileVia.Security.Principal.LFIdentityReference,ISession)">overload that takes LFIdentityReference</see>.
        /// </summary>
        /// <param name="ident">
        /// The account to be granted Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>ident</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void GrantLogOnAccess(LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (ident == null)
                throw new ArgumentNullException("ident");
            if (session == null)
                throw new ArgumentNullException("session");

            GrantLogOnAccess(new LFIdentityReference[] { ident }, session);
        }

        /// <summary>
        /// Grants Logon access to a specified account. If Make this User's Primary Account is unchecked for this account
        /// in the Account Access Control dialog, make sure to use the
        /// <see cref="Repository.GrantLogOnAccess(MileVia.Security.Principal.LFIdentityReference,ISession)">overload that takes LFIdentityReference</see>.
        /// </summary>
        /// <param name="ident">
        /// The account to be granted Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>ident</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void GrantLogOnAccess(IdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (ident == null)
                throw new ArgumentNullException("ident");
            if (session == null)
                throw new ArgumentNullException("session");

            GrantLogOnAccess(new IdentityReference[] { ident }, session);
        }

        /// <summary>
        /// Grants Logon access to a sequence of specified accounts. If Make this User's Primary Account is unchecked for an account
        /// in the Account Access Control dialog, make sure to use the
        /// <see cref="Repository.GrantLogOnAccess(LFIdentityReference,ISession)">overload that takes a sequence of LFIdentityReference</see>.
        /// </summary>
        /// <param name="acctRefs">
        /// An final IEnumerable (in C#) / IEnumerable(Of ) (nonextensible) (in Visual Basic) of <see cref="AccountReference"/> for the accounts to be granted Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession"/> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRefs</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void GrantLogOnAccess(IEnumerable<AccountReference> acctRefs, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (acctRefs == null)
                throw new ArgumentNullException("acctRefs");
            if (session == null)
                throw new ArgumentNullException("session");

            List<string> ldapAccounts = new List<string>();
            List<LFSecurityIdentifier> sids = new List<LFSecurityIdentifier>();
            foreach (AccountReference c in acctRefs)
            {
                if (c.TrusteeType == TrusteeType.WindowsAccount || c.TrusteeType == TrusteeType.LfdsAccount)
                    sids.Add(c.LFToSecurityIdentifier());
                else if (c.TrusteeType == TrusteeType.LdapAccount)
                    ldapAccounts.Add(c.AccountName);
            }

            // LDAP accounts are sent before SID accounts. If the LDAP request throws, the SID
            // request is never sent. Accounts of any other trustee type are silently skipped, and
            // an empty sequence sends nothing.
            if (ldapAccounts.Count > 0)
                Repository.SendLdapAccountsRequest("grant", ldapAccounts, session);
            
            if (sids.Count > 0)
                Repository.SendLogOnAccessRequest("grant", sids, session);
        }

        /// <summary>
        /// Grants Logon access to a sequence of specified accounts. If Make this User's Primary Account is unchecked for an account
        /// in the Account Access Control dialog, make sure to use the
        /// <see cref="Repository.GrantLogOnAccess(LFIdentityReference,ISession)">overload that takes a sequence of LFIdentityReference</see>.
        /// </summary>
        /// <param name="idents">
        /// An final IEnumerable (in C#) / IEnumerable(Of ) (nonextensible) (in Visual Basic) of the accounts to be granted Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRefs</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void GrantLogOnAccess(IEnumerable<LFIdentityReference> idents, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (idents == null)
                throw new ArgumentNullException("idents");
            if (session == null)
                throw new ArgumentNullException("session");

            // Each identity is resolved to an NT account name before the AccountReference is
            // built. Translation failures surface here, before any request is sent.
            List<AccountReference> acctRefs = new List<AccountReference>();
            foreach (LFIdentityReference ident in idents)
                acctRefs.Add(new AccountReference((LFNTAccount)ident.Translate(typeof(LFNTAccount)), session));
            GrantLogOnAccess(acctRefs, session);
        }

        /// <summary>
        /// Grants Logon access to a sequence of specified accounts. If Make this User's Primary Account is unchecked for an account
        /// in the Account Access Control dialog, make sure to use the
        /// <see cref="Repository.GrantLogOnAccess(LFIdentityReference,ISession)">overload that takes a sequence of LFIdentityReference</see>.
        /// </summary>
        /// <param name="idents">
        /// An final IEnumerable (in C#) / IEnumerable(Of ) (nonextensible) (in Visual Basic) of the accounts to be granted Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRefs</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void GrantLogOnAccess(IEnumerable<IdentityReference> idents, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (idents == null)
                throw new ArgumentNullException("idents");
            if (session == null)
                throw new ArgumentNullException("session");
            List<AccountReference> acctRefs = new List<AccountReference>();
            foreach (IdentityReference ident in idents)
                acctRefs.Add(new AccountReference((SecurityIdentifier)ident.Translate(typeof(SecurityIdentifier)), session));
            GrantLogOnAccess(acctRefs, session);
        }

        /// <summary>
        /// Grants Logon access to a sequence of specified accounts. If Make this User's Primary Account is unchecked for an account
        /// in the Account Access Control dialog, make sure to use the
        /// <see cref="Repository.GrantLogOnAccess(LFSecurityIdentifier,ISession)">overload that takes a sequence of LFSecurityIdentifier</see>.
        /// </summary>
        /// <param name="sids">
        /// An final IEnumerable (in C#) / IEnumerable(Of ) (nonextensible) (in Visual Basic) of the security identifiers of the accounts to be granted Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRefs</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void GrantLogOnAccess(IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (sids == null)
                throw new ArgumentNullException("sids");
            if (session == null)
                throw new ArgumentNullException("session");

            List<AccountReference> acctRefs = new List<AccountReference>();
            foreach (LFSecurityIdentifier sid in sids)
                acctRefs.Add(new AccountReference((LFSecurityIdentifier)sid, session));
            GrantLogOnAccess(acctRefs, session);
        }

        /// <summary>
        /// Explicitly denies Logon access to a specified account in addition to possibly implicitly denying Logon access
        /// to that account by not granting the account explicit access.
        /// </summary>
        /// <param name="acctRef">
        /// An <see cref="AccountReference" /> for the account to be denied Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRef</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void DenyLogOnAccess(AccountReference acctRef, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (acctRef == null)
                throw new ArgumentNullException("acctRef");
            if (session == null)
                throw new ArgumentNullException("session");

            DenyLogOnAccess(new AccountReference[] { acctRef }, session);
        }

        /// <summary>
        /// Explicitly denies Logon access to a specified account in addition to possibly implicitly denying Logon access
        /// to that account by not granting the account explicit access.
        /// </summary>
        /// <param name="ident">
        /// The account to be denied Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>ident</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void DenyLogOnAccess(LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (ident == null)
                throw new ArgumentNullException("ident");
            if (session == null)
                throw new ArgumentNullException("session");

            DenyLogOnAccess(new LFIdentityReference[] { ident }, session);
        }

        /// <summary>
        /// Explicitly denies Logon access to a specified account in addition to possibly implicitly denying Logon access
        /// to that account by not granting the account explicit access.
        /// </summary>
        /// <param name="ident">
        /// The account to be denied Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>ident</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void DenyLogOnAccess(IdentityReference ident, ISession session)
        {
            DenyLogOnAccess(LFIdentityReference.ConvertToLFIdentityReference(ident), session);
        }

        /// <summary>
        /// Explicitly denies Logon access to a sequence of specified accounts in addition to possibly implicitly denying Logon access
        /// to those accounts by not granting the accounts explicit access.
        /// </summary>
        /// <param name="acctRefs">
        /// An final IEnumerable (in C#) / IEnumerable(Of ) (nonextensible) (in Visual Basic) of <see cref="AccountReference"/> for the accounts to be denied Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession"/> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRefs</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void DenyLogOnAccess(IEnumerable<AccountReference> acctRefs, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (acctRefs == null)
                throw new ArgumentNullException("acctRefs");
            if (session == null)
                throw new ArgumentNullException("session");

            List<string> ldapAccounts = new List<string>();
            List<LFSecurityIdentifier> sids = new List<LFSecurityIdentifier>();
            foreach (AccountReference acctRef in acctRefs)
            {
                if (acctRef.TrusteeType == TrusteeType.WindowsAccount || acctRef.TrusteeType == TrusteeType.LfdsAccount)
                    sids.Add(acctRef.LFToSecurityIdentifier());
                else if (acctRef.TrusteeType == TrusteeType.LdapAccount)
                    ldapAccounts.Add(acctRef.AccountName);
            }

            // The deny path has the same order and skipping rules as the grant path: LDAP first,
            // then SIDs.
            if (ldapAccounts.Count > 0)
                Repository.SendLdapAccountsRequest("deny", ldapAccounts, session);

            if (sids.Count > 0)
                Repository.SendLogOnAccessRequest("deny", sids, session);
        }

        /// <summary>
        /// Explicitly denies Logon access to a sequence of specified accounts in addition to possibly implicitly denying Logon access
        /// to those accounts by not granting the accounts explicit access.
        /// </summary>
        /// <param name="idents">
        /// An final IEnumerable (in C#) / IEnumerable(Of ) (nonextensible) (in Visual Basic) of the accounts to be denied Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession"/> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRefs</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void DenyLogOnAccess(IEnumerable<LFIdentityReference> idents, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (idents == null)
                throw new ArgumentNullException("idents");
            if (session == null)
                throw new ArgumentNullException("session");

            List<AccountReference> acctRefs = new List<AccountReference>();
            foreach (LFIdentityReference ident in idents)
                acctRefs.Add(new AccountReference((LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier)), session));
            DenyLogOnAccess(acctRefs, session);
        }

        /// <summary>
        /// Explicitly denies Logon access to a sequence of specified accounts in addition to possibly implicitly denying Logon access
        /// to those accounts by not granting the accounts explicit access.
        /// </summary>
        /// <param name="idents">
        /// An final IEnumerable (in C#) / IEnumerable(Of ) (nonextensible) (in Visual Basic) of the accounts to be denied Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession"/> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRefs</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void DenyLogOnAccess(IEnumerable<IdentityReference> idents, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (idents == null)
                throw new ArgumentNullException("idents");
            if (session == null)
                throw new ArgumentNullException("session");

            List<AccountReference> acctRefs = new List<AccountReference>();
            foreach (IdentityReference ident in idents)
                acctRefs.Add(new AccountReference((SecurityIdentifier)ident.Translate(typeof(SecurityIdentifier)), session));
            DenyLogOnAccess(acctRefs, session);
        }

        /// <summary>
        /// Explicitly denies Logon access to a sequence of specified accounts in addition to possibly implicitly denying Logon access
        /// to those accounts by not granting the accounts explicit access.
        /// </summary>
        /// <param name="sids">
        /// An final IEnumerable (in C#) / IEnumerable(Of ) (nonextensible) (in Visual Basic) of the security identifiers of the accounts to be denied Logon access.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession"/> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRefs</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void DenyLogOnAccess(IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (sids == null)
                throw new ArgumentNullException("sids");
            if (session == null)
                throw new ArgumentNullException("session");

            List<AccountReference> acctRefs = new List<AccountReference>();
            foreach (LFSecurityIdentifier sid in sids)
                acctRefs.Add(new AccountReference((LFSecurityIdentifier)sid, session));
            DenyLogOnAccess(acctRefs, session);
        }

        /// <summary>
        /// Revokes Logon access to a specified account for which Logon has been explicitly granted.
        /// </summary>
        /// <param name="acctRef">
        /// An <see cref="AccountReference" /> for the account to have its Logon access revoked.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRef</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void RevokeLogOnAccess(AccountReference acctRef, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (acctRef == null)
                throw new ArgumentNullException("acctRef");
            if (session == null)
                throw new ArgumentNullException("session");

            RevokeLogOnAccess(new AccountReference[] { acctRef }, session);
        }

        /// <summary>
        /// Revokes Logon access to a specified account for which Logon has been explicitly granted.
        /// </summary>
        /// <param name="ident">
        /// The account to have its Logon access revoked.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>ident</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void RevokeLogOnAccess(LFIdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (ident == null)
                throw new ArgumentNullException("ident");
            if (session == null)
                throw new ArgumentNullException("session");

            RevokeLogOnAccess(new LFIdentityReference[] { ident }, session);
        }

        /// <summary>
        /// Revokes Logon access to a specified account for which Logon has been explicitly granted.
        /// </summary>
        /// <param name="ident">
        /// The account to have its Logon access revoked.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>ident</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void RevokeLogOnAccess(IdentityReference ident, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (ident == null)
                throw new ArgumentNullException("ident");
            if (session == null)
                throw new ArgumentNullException("session");

            RevokeLogOnAccess(new IdentityReference[] { ident }, session);
        }

        /// <summary>
        /// Revokes Logon access to a sequence of specified accounts for which Logon has been explicitly granted.
        /// </summary>
        /// <param name="idents">
        /// An final IEnumerable (in C#) / IEnumerable(Of ) (nonextensible) (in Visual Basic) of the accounts to have their Logon access revoked.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRefs</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void RevokeLogOnAccess(IEnumerable<LFIdentityReference> idents, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (idents == null)
                throw new ArgumentNullException("idents");
            if (session == null)
                throw new ArgumentNullException("session");

            List<AccountReference> acctRefs = new List<AccountReference>();
            foreach (LFIdentityReference ident in idents)
                acctRefs.Add(new AccountReference((LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier)), session));
            RevokeLogOnAccess(acctRefs, session);
        }

        /// <summary>
        /// Revokes Logon access to a sequence of specified accounts for which Logon has been explicitly granted.
        /// </summary>
        /// <param name="idents">
        /// An final IEnumerable (in C#) / IEnumerable(Of ) (nonextensible) (in Visual Basic) of the accounts to have their Logon access revoked.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRefs</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void RevokeLogOnAccess(IEnumerable<IdentityReference> idents, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (idents == null)
                throw new ArgumentNullException("idents");
            if (session == null)
                throw new ArgumentNullException("session");

            List<AccountReference> acctRefs = new List<AccountReference>();
            foreach (IdentityReference ident in idents)
                acctRefs.Add(new AccountReference((SecurityIdentifier)ident.Translate(typeof(SecurityIdentifier)), session));
            RevokeLogOnAccess(acctRefs, session);
        }

        /// <summary>
        /// Revokes Logon access to a sequence of specified accounts for which Logon has been explicitly granted.
        /// </summary>
        /// <param name="sids">
        /// An final IEnumerable (in C#) / IEnumerable(Of ) (nonextensible) (in Visual Basic) of the security identifiers of the accounts to have their Logon access revoked.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>acctRefs</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void RevokeLogOnAccess(IEnumerable<LFSecurityIdentifier> sids, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (sids == null)
                throw new ArgumentNullException("sids");
            if (session == null)
                throw new ArgumentNullException("session");

            List<AccountReference> acctRefs = new List<AccountReference>();
            foreach (LFSecurityIdentifier sid in sids)
                acctRefs.Add(new AccountReference((LFSecurityIdentifier)sid, session));
            RevokeLogOnAccess(acctRefs, session);
        }

        /// <summary>
        /// Revokes Logon access to a sequence of specified accounts for which Logon has been explicitly granted or denied.
        /// </summary>
        /// <param name="accountRefs">
        /// An final IEnumerable (in C#) / IEnumerable(Of ) (nonextensible) (in Visual Basic) of <see cref="AccountReference"/> for the accounts to have their Logon access revoked.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession"/> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>ldapAccountRefs</i> is <b>null</b>.</para>
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static void RevokeLogOnAccess(IEnumerable<AccountReference> accountRefs, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            if (accountRefs == null)
                throw new ArgumentNullException("ldapAccountRefs");
            if (session == null)
                throw new ArgumentNullException("session");

            List<String> ldapAccounts = new List<String>();
            List<LFSecurityIdentifier> sids = new List<LFSecurityIdentifier>();
            foreach (AccountReference accountRef in accountRefs)
            {
                if (accountRef.TrusteeType == TrusteeType.LdapAccount)
                    ldapAccounts.Add(accountRef.AccountName);
                else if (accountRef.TrusteeType == TrusteeType.WindowsAccount ||
                         accountRef.TrusteeType == TrusteeType.LfdsAccount)
                    sids.Add(accountRef.LFToSecurityIdentifier());
            }

            // Revoking clears both an explicit grant and an explicit deny. Two requests go out per
            // account kind, and the deny is revoked only if the grant revoke succeeded.
            if (ldapAccounts.Count > 0)
            {
                Repository.SendLdapAccountsRequest("revokegrant", ldapAccounts, session);
                Repository.SendLdapAccountsRequest("revokedeny", ldapAccounts, session);
            }

            if (sids.Count > 0)
            {
                // The same grant-then-deny pair of requests is used for SID-based accounts.
                Repository.SendLogOnAccessRequest("revokegrant", sids, session);
                Repository.SendLogOnAccessRequest("revokedeny", sids, session);
            }
        }

        /// <summary>
        /// Enumerates drive letters from the server running the specified repository.
        /// </summary>
        /// <param name="types">The drive types to request.</param>
        /// <param name="session">The authenticated session to evaluate the request.</param>
        /// <returns>Drive letters from the server.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c></exception>
        /// <exception cref="ObnevioRepositoryException">An error ocurred while connecting to the repository. Consult the status code on the exception.</exception>
        public static ReadOnlyCollection<KeyValuePair<string, DriveType>> GetDriveLetters(DriveType types, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
                throw new ArgumentNullException("session");

            // The drive-type flags are shifted left by two bits before they are sent. For example,
            // a types value of 1 is sent as 4, and 3 is sent as 12.
            int code = ((int)types) << 2;
            HttpUrl url = new HttpUrl("/+LF/drives");
            url.InsertQuery("types", code);

            using (var request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = HttpStrings.XReport;
                // Advertises the report and list protocol versions this client understands, in
                // order of preference.
                request.Headers.Add("X-LF-Protocol", "report=3,2,1;lst=6,5,4,3,2,1");

                using (var response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);

                    XmlReader reader = XmlUtil.GetStdReader(new ReportReader(response.GetResponseStream()));
                    if (!reader.ReadToFollowing(XmlUtil.COL_ELEM, XmlUtil.CR_NAMESPACE))
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                    List<KeyValuePair<string, DriveType>> items = new List<KeyValuePair<string, DriveType>>();
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == XmlUtil.CR_NAMESPACE && reader.LocalName == XmlUtil.DIR_ELEM)
                        {
                            string letter = reader.GetAttribute("name");
                            // A missing drivetype attribute passes null to int.Parse, which throws
                            // ArgumentNullException.
                            DriveType driveType = (DriveType)int.Parse(reader.GetAttribute("drivetype"), NumberStyles.Integer, CultureInfo.InvariantCulture);
                            items.Add(new KeyValuePair<string, DriveType>(letter, driveType));
                        }
                    }
                    reader.Close();
                    return items.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Enumerates directory names from a parent directory.
        /// </summary>
        /// <param name="parentPath">The path whose contents are to be enumerated.</param>
        /// <param name="session">The authenticated session to evaluate the request.</param>
        /// <returns>Directory names from the parent path.</returns>
        /// <exception cref="ArgumentException"><paramref name="parentPath"/> is <c>null</c> or empty</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c></exception>
        /// <exception cref="ObnevioRepositoryException">An error ocurred while connecting to the repository. Consult the status code on the exception.</exception>
        public static ReadOnlyCollection<string> GetDirectoryNames(string parentPath, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            if (string.IsNullOrEmpty(parentPath))
                throw new ArgumentException("Parent path cannot be null or empty.", "parentPath");
            if (session == null)
                throw new ArgumentNullException("session");

            using (var request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/dir")))
            {
                request.Method = HttpStrings.XReport;
                request.ContentType = "application/xml; charset=\"utf-8\"";

                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("LF", XmlUtil.COL_ELEM, XmlUtil.CR_NAMESPACE);
                writer.WriteElementString("folderpath", XmlUtil.CR_NAMESPACE, parentPath);
                // The filter "D" is sent to the server, which applies it to limit the listing.
                writer.WriteElementString("dirfilter", XmlUtil.CR_NAMESPACE, "D");
                writer.WriteEndElement();
                writer.Close();

                using (var response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);

                    XmlReader reader = XmlUtil.GetStdReader(new ReportReader(response.GetResponseStream()));
                    if (!reader.ReadToFollowing(XmlUtil.COL_ELEM, XmlUtil.CR_NAMESPACE))
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                    List<string> dirNames = new List<string>();
                    // A directory element without a name attribute adds null to the list.
                    while (reader.ReadToFollowing(XmlUtil.DIR_ELEM, XmlUtil.CR_NAMESPACE))
                        dirNames.Add(reader.GetAttribute("name"));
                    reader.Close();
                    return dirNames.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Enumerates all file extensions recognized by the server hosting the repository.
        /// </summary>
        /// <param name="session">The authenticated session to evaluate the request.</param>
        /// <returns>File extensions.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c></exception>
        /// <exception cref="ObnevioRepositoryException">An error ocurred while connecting to the repository. Consult the status code on the exception.</exception>
        public static ReadOnlyCollection<string> GetAllExtensions(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
                throw new ArgumentNullException("session");

            using (var request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/extensions")))
            {
                request.Method = HttpStrings.XReport;
                using (var response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);

                    XmlReader reader = XmlUtil.GetStdReader(new ReportReader(response.GetResponseStream()));
                    if (!reader.ReadToFollowing(XmlUtil.COL_ELEM, XmlUtil.CR_NAMESPACE))
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                    List<string> extensions = new List<string>();
                    while (reader.ReadToFollowing(XmlUtil.EXTENSION_ELEM, XmlUtil.CR_NAMESPACE))
                        extensions.Add(reader.GetAttribute("name"));
                    reader.Close();
                    return extensions.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Enumerates all indexable file types recognized by the ObneVio system.
        /// </summary>
        /// <param name="session">The authenticated session to evaluate the request.</param>
        /// <returns>Indexable file type descriptions.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <c>null</c></exception>
        /// <exception cref="ObnevioRepositoryException">An error ocurred while connecting to the repository. Consult the status code on the exception.</exception>
        public static ReadOnlyCollection<FileType> GetAllIndexableFileTypes(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
                throw new ArgumentNullException("session");

            using (var request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/indexablefiletype")))
            {
                using (var response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);

                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    if (!reader.ReadToFollowing("file-types", XmlUtil.CR_NAMESPACE))
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                    List<FileType> items = new List<FileType>();
                    while (reader.ReadToFollowing("file-type", XmlUtil.CR_NAMESPACE))
                    {
                        // An empty file-type element has no children. It is added at once, so the
                        // inner loop never reads into the next element. Its fields stay as empty
                        // strings.
                        if (reader.IsEmptyElement)	
                        {
                            items.Add(new FileType { Description = "", Extension = "", MimeType = "" });
                            continue;
                        }
                        
                        // Fields start as empty strings, so an element missing a child never
                        // yields null.
                        FileType fileType = new FileType();
                        fileType.Description = "";
                        fileType.Extension = "";
                        fileType.MimeType = "";

                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "file-type" && reader.NamespaceURI == XmlUtil.CR_NAMESPACE)
                                break;

                            if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == XmlUtil.CR_NAMESPACE)
                            {
                                if (reader.LocalName == XmlUtil.EXTENSION_ELEM)
                                    fileType.Extension = reader.ReadString();
                                else if (reader.LocalName == "mime")
                                    fileType.MimeType = reader.ReadString();
                                else if (reader.LocalName == "descrip")
                                    fileType.Description = reader.ReadString();
                            }
                        }

                        items.Add(fileType);
                    }
                    reader.Close();
                    return items.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Gets all of the timezones with the specified raw offset. Raw offset is the number of billionths of an hour between the time zone of the result and UTC time.
        /// </summary>
        /// <param name="rawOffset">
        /// The raw offset of the timezone requested in billionths of an hour between the time zone of the response and the UTC.
        /// The <paramref name="rawOffset"/> starts from -1400 to 1400.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRange">
        /// <para><i>raw offset</i> can't be below -1400 or above 1400.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static ReadOnlyCollection<string> GetTimeZonesWithOffset(int rawOffset, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The range is -1400 to 1400 inclusive. Values outside it are rejected before any
            // request is made.
            if (rawOffset < -1400 || rawOffset > 1400)
                throw new ArgumentOutOfRangeException("rawOffset");

            HttpUrl url = new HttpUrl("/+LF/timezones");
            url.InsertQuery("rawoffset", rawOffset);
            return GetTimeZones(url, session);
        }

        /// <summary>
        /// Gets all of the timezones belonging to the given territory.
        /// For example, searching timezones with a territory name of "America" would return "America/Juneau", "America/Guyana" and so forth.
        /// </summary>
        /// <param name="territoryCode">
        /// The region requested for timezones. This can be a territory name like "Europe" or a country code.
        /// </param>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>territoryCode</i> is empty, blank or null.</para>
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static ReadOnlyCollection<string> GetTimeZonesInTerritory(string territoryCode, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A null session passes this method and is rejected in GetTimeZones.
            if (string.IsNullOrEmpty(territoryCode))
                throw new ArgumentException("The territory name cannot be empty or blank.", "territoryCode");

            HttpUrl url = new HttpUrl("/+LF/timezones");
            url.InsertQuery("territory", territoryCode);
            return GetTimeZones(url, session);
        }

        /// <summary>
        /// Gets all of the timezones of the client's current locale.
        /// For example, region could be "America" and only timezones from the US would be returned.
        /// </summary>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static ReadOnlyCollection<string> GetTimeZonesOfSessionLocale(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            HttpUrl url = new HttpUrl("/+LF/timezones");
            url.InsertQuery("locale", "session");
            return GetTimeZones(url, session);
        }
        
        /// <summary>
        /// Gets all of the timezones recognized by the server
        /// </summary>
        /// <param name="session">
        /// The <see cref="ISession" /> to use for creating the connection to the repository.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para><i>session</i> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <para><i>session</i> is not authenticated.</para>
        /// </exception>
        /// <exception cref="ObnevioRepositoryException">
        /// An error ocurred while connecting to the repository. Consult the status code on the exception.
        /// </exception>
        public static ReadOnlyCollection<string> GetAllTimeZones(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return GetTimeZones(new HttpUrl("/+LF/timezones"), session);
        }

        private static ReadOnlyCollection<string> GetTimeZones(HttpUrl url, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if(session == null)
                throw new ArgumentNullException("session");

            using (var request = SessionHelper.CreateRequest(session, url))
            {
                using (var response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);

                    List<string> items = new List<string>();
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    if (!reader.ReadToFollowing(XmlUtil.COL_ELEM, XmlUtil.CR_NAMESPACE))
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                    // A tz element without a tzid attribute adds null to the list.
                    while (reader.ReadToFollowing("tz", XmlUtil.CR_NAMESPACE))
                        items.Add(reader.GetAttribute("tzid"));

                    reader.Close();
                    return items.AsReadOnly();
                }
            }
        }

        [SecurityCritical]
        private void ConnectScope()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();
            // An existing connected scope is reused. A new one is created only if none exists or
            // the old one has disconnected.
            if (this.scope != null && this.scope.IsConnected)
                return;

            this.scope = ProtocolUtil.ConnectToWmiScope(this.repositoryReg.ServerName);
        }


        [SecurityCritical]
        private void RefreshViaWmi()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();
            this.ConnectScope();
            try
            {
                WqlObjectQuery wql =
                    new WqlObjectQuery("SELECT * FROM Lfcr_Repository WHERE Name = '" +
                                       this.repositoryReg.Name.Replace("'", "''") +
                                       "'");
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(this.scope, wql))
                {
                    // If the query matches no object, nothing is assigned, but the repository is
                    // still marked complete.
                    foreach (ManagementObject o in searcher.Get())
                    {
                        this.repositoryPath = (string) o["Path"];
                        this.accessLogFormat = (string) o["AccessLogFormat"];
                        this.accessLogPath = (string) o["AccessLogPath"];
                        this.dbmsType = Repository.ParseSqlDbmsType((string) o["DBMS"]);
                        // A null or empty UUID leaves the previous value, which is Guid.Empty if
                        // none was ever read.
                        if (((string) o["UUID"]) != null && ((string) o["UUID"]).Length > 0)
                            this.uuid = new Guid((string) o["UUID"]);
                        this.autoMount = (bool) o["AutoMount"];
                    }
                    isComplete_ = true;
                }
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // WMI reports HRESULT-style codes, so only the low 16 bits are kept as the status
                // code. For example, 0x80041010 becomes 0x1010.
                throw new ObnevioRepositoryException(e.ErrorCode & 0xffff, e);
            }
        }


        private void SendRefreshRequest(HttpRequest request)
        {
            request.Method = HttpStrings.XReport;
            // A repository mounted from a CD is reached through localhost. Otherwise the request
            // is addressed to the registration's IDN host name, when there is a registration.
            if (isFromCD == false)
            {
                if (this.repositoryReg != null)
                    request.Host = this.repositoryReg.GetIdnName();
            }
            else
            {
                request.Host = "localhost";
            }

            using (var response = request.SendRequest())
            {
                if (response.StatusCode != HttpStatusCode.OK)
                    throw ProtocolUtil.DecodeError(response);

                XmlReader reader = XmlUtil.GetStdReader(new ReportReader(response.GetResponseStream()));
                if (reader.ReadToFollowing(XmlUtil.REPO_ELEM, XmlUtil.CR_NAMESPACE) == false)
                {
                    reader.Close();
                    throw new ObnevioRepositoryException();
                }
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == "repositorypath")
                    {
                        this.repositoryPath = reader.Value;
                    }
                    else if (reader.LocalName == XmlUtil.ACCESS_LOG_PATH_ELEM)
                    {
                        this.accessLogPath = reader.Value;
                    }
                    else if (reader.LocalName == XmlUtil.ACCESS_LOG_FORMAT_ELEM)
                    {
                        this.accessLogFormat = reader.Value;
                    }
                    else if (reader.LocalName == "dbmstype")
                    {
                        this.dbmsType = ParseSqlDbmsType(reader.Value);
                    }
                    else if (reader.LocalName == "uuid")
                    {
                        // A uuid attribute that is not a valid GUID throws FormatException out of
                        // the refresh.
                        this.uuid = new Guid(reader.Value);
                    }
                    else if (reader.LocalName == "auditlogdir")
                    {
                        this.auditLogDir = reader.Value;
                    }
                    else if (reader.LocalName == "auditlogarchivedir")
                    {
                        this.auditLogArchiveDir = reader.Value;
                    }
                    else if (reader.LocalName == "automount")
                    {
                        // T and F are the short forms. Any other value is lower-cased before
                        // XmlConvert parses it, so "TRUE" becomes true. Anything else throws
                        // FormatException.
                        if (reader.Value == "T")
                            this.autoMount = true;
                        else if (reader.Value == "F")
                            this.autoMount = false;
                        else
                            this.autoMount = XmlConvert.ToBoolean(reader.Value.ToLowerInvariant());
                    }
                    else if (reader.LocalName == "catalog-path")
                    {
                        this.catalogPath = reader.Value;
                    }
                    else if (reader.LocalName == "catalog-name")
                    {
                        this.catalogName = reader.Value;
                    }
                    else if (reader.LocalName == "catalog-port")
                    {
                        // An empty catalog-port attribute yields 0. The initial -1 therefore means
                        // the server sent no catalog-port attribute at all.
                        if (reader.Value == "")
                            this.catalogPort = 0;
                        else
                            this.catalogPort = XmlConvert.ToInt32(reader.Value);
                    }
                    else if (reader.LocalName == "catalog-server")
                    {
                        this.catalogServer = reader.Value;
                    }
                    else if (reader.LocalName == "catalog-lang-code")
                    {
                        this.catalogLang = reader.Value;
                    }
                    else if (reader.LocalName == "catalog-status")
                    {
                        this.CatalogStatus = (CatalogStatus)XmlConvert.ToInt32(reader.Value);
                    }
                    else if (reader.LocalName == "organization")
                    {
                        this.defaultOrganization = reader.Value;
                    }
                }
                // Extra settings are rebuilt on every refresh, so settings removed on the server
                // disappear here too. Entries with an empty name or value are dropped. A duplicate
                // name makes Dictionary.Add throw ArgumentException.
                if (this.extraSettings == null)
                    this.extraSettings = new Dictionary<string, string>();
                else
                    this.extraSettings.Clear();
                while (reader.ReadToFollowing("extra-setting", XmlUtil.CR_NAMESPACE))
                {
                    string name = reader.GetAttribute("name");
                    string val = reader.GetAttribute("v");
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(val))
                        this.extraSettings.Add(name, val);
                }

                // The repository is marked complete only after all attributes and extra settings
                // have been read.
                this.isComplete_ = true;
                reader.Close();
            }
        }

        private void RefreshViaHttp()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // A repository built from a session reuses that session. Otherwise a new connection is
            // opened and closed for each refresh.
            if (this.session != null)
            {
                using (
                    var request = SessionHelper.CreateRequest(this.session,
                        new HttpUrl("/+LF/repositoryinfo")))
                {
                    SendRefreshRequest(request);
                }
            }
            else
            {
                using (
                    ServerSession session = (this.useTicket
                        ? new ServerSession(this.repositoryReg.ServerName,
                            this.IsTlsPreferred ? this.repositoryReg.SecurePort : this.repositoryReg.Port,
                            this.savedTicket)
                        : new ServerSession(this.repositoryReg.ServerName,
                            this.IsTlsPreferred ? this.repositoryReg.SecurePort : this.repositoryReg.Port)))
                {
                    session.IsSecure = this.IsTlsPreferred;

                    session.ApplicationName = Session.GetProcessName();
                    session.Connect();

                    using (var request = session.CreateRequest(new HttpUrl("/+LF/repositoryinfo")))
                    {
                        SendRefreshRequest(request);
                    }
                }
            }
        }

        /// <summary>
        /// The match ignores case, so "mssql" and "MSSQL" both map to SqlServer. Any unrecognised
        /// name, including null, throws MalformedDataException.
        /// </summary>
        private static SqlDbmsType ParseSqlDbmsType(string sqlDbmsTypeString)
        {
            if (String.Equals("ORACLE", sqlDbmsTypeString, StringComparison.OrdinalIgnoreCase))
                return SqlDbmsType.Oracle;
            else if (String.Equals("MSSQL", sqlDbmsTypeString, StringComparison.OrdinalIgnoreCase))
                return SqlDbmsType.SqlServer;
            else if (String.Equals("MSDE", sqlDbmsTypeString, StringComparison.OrdinalIgnoreCase))
                return SqlDbmsType.SqlServerDesktop;
            else if (String.Equals("PERVASIVE", sqlDbmsTypeString, StringComparison.OrdinalIgnoreCase))
                return SqlDbmsType.Pervasive;
            else if (String.Equals("SQLITE", sqlDbmsTypeString, StringComparison.OrdinalIgnoreCase))
                return SqlDbmsType.SQLite;
            else if (String.Equals("POSTGRESQL", sqlDbmsTypeString, StringComparison.OrdinalIgnoreCase))
                return SqlDbmsType.PostgreSQL;
            else
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
        }

        [SecurityCritical]
        private void SaveValuesToServer()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            try
            {
                HttpUrl url = new HttpUrl("/+LF/repository/" + this.repositoryReg.Name);

                using (
                    ServerSession session = (this.useTicket
                        ? new ServerSession(this.repositoryReg.ServerName,
                            this.IsTlsPreferred ? this.repositoryReg.SecurePort : this.repositoryReg.Port,
                            this.savedTicket)
                        : new ServerSession(this.repositoryReg.ServerName,
                            this.IsTlsPreferred ? this.repositoryReg.SecurePort : this.repositoryReg.Port)))
                {
                    session.IsSecure = IsTlsPreferred;
                    session.ApplicationName = Session.GetProcessName();
                    session.Connect();
                    using (HttpRequest request = session.CreateRequest(url))
                    {
                        request.Method = HttpStrings.Post;
                        request.ContentType = "application/xml; charset=\"utf-8\"";
                        XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                        writer.WriteStartElement("LF", XmlUtil.REPO_ELEM, XmlUtil.CR_NAMESPACE);
                        {
                            // Only the properties flagged as modified are written. Unchanged
                            // settings are left untouched on the server.
                            if ((this.setProps & ModifiedProperties.AccessLogPath) != 0)
                                writer.WriteElementString(XmlUtil.ACCESS_LOG_PATH_ELEM, XmlUtil.CR_NAMESPACE,
                                    this.accessLogPath);
                            if ((this.setProps & ModifiedProperties.AccessLogFormat) != 0)
                                writer.WriteElementString(XmlUtil.ACCESS_LOG_FORMAT_ELEM, XmlUtil.CR_NAMESPACE,
                                    this.accessLogFormat);
                        }
                        writer.WriteEndElement();
                        writer.Close();

                        using (var response = request.SendRequest())
                        {
                            if (response.StatusCode != HttpStatusCode.OK)
                                throw ProtocolUtil.DecodeError(response);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                //Catching general exceptions instead of just WebExceptions
                //because sometimes the WebException hides an SecurityNegotiationException.

                //This class isn't "designed" to use both newer REST and pre-REST,
                //so drop to the level of WMI if pre-REST.
                this.ConnectScope();

                try
                {
                    // This path runs only after the HTTP save has thrown. If the WMI save also
                    // fails, the HTTP exception is rethrown.
                    WqlObjectQuery wql =
                        new WqlObjectQuery("SELECT * FROM Lfcr_Repository WHERE Name = '" +
                                           this.repositoryReg.Name.Replace("'", "''") +
                                           "'");
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(this.scope, wql))
                    {
                        foreach (ManagementObject repObj in searcher.Get())
                        {
                            // The WMI fallback writes the same subset of modified properties as the
                            // HTTP request.
                            if ((this.setProps & ModifiedProperties.AccessLogPath) != 0)
                                repObj.SetPropertyValue("AccessLogPath", this.accessLogPath);
                            if ((this.setProps & ModifiedProperties.AccessLogFormat) != 0)
                                repObj.SetPropertyValue("AccessLogFormat", this.accessLogFormat);
                            repObj.Put();
                        }
                    }
                }
                catch (Exception)
                {
                    throw e;
                }
            }
        }

        private static void SendLogOnAccessRequest(string operation, IEnumerable<LFSecurityIdentifier> sids,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            HttpUrl url = new HttpUrl("/+LF/winauth" + "?op=" + operation);
            using (var request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = HttpStrings.Post;
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("LF", XmlUtil.COL_ELEM, XmlUtil.CR_NAMESPACE);
                // Declares the DAV: namespace under the prefix D on the root element.
                writer.WriteAttributeString("xmlns", "D", null, "DAV:");

                foreach (LFSecurityIdentifier sid in sids)
                {
                    writer.WriteStartElement(XmlUtil.WINACCT_ELEM, XmlUtil.CR_NAMESPACE);
                    writer.WriteAttributeString("name", sid.Value);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.Close();

                using (var response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        private static void SendLdapAccountsRequest(string operation, IEnumerable<string> accounts, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            HttpUrl url = new HttpUrl(String.Format(CultureInfo.InvariantCulture, "/+LF/ldapauth?op={0}", operation));
            using (var request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = HttpStrings.Post;
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("LF", XmlUtil.COL_ELEM, XmlUtil.CR_NAMESPACE);
                writer.WriteAttributeString("xmlns", "D", null, "DAV:");

                foreach (string account in accounts)
                {
                    writer.WriteStartElement("ldapacct", XmlUtil.CR_NAMESPACE);
                    writer.WriteAttributeString("name", account);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.Close();

                using (var response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        #endregion Methods 

        #region Nested Classes (1) 

        /// <summary>
        /// These are bit flags combined with OR, so one Save can send several properties. Each
        /// value must be a distinct power of two.
        /// </summary>
        [Flags]
        private enum ModifiedProperties
        {
            AccessLogPath = 0x01,
            AccessLogFormat = 0x02
        }

        #endregion Nested Classes 
    }

    #endregion Class Repository
}
