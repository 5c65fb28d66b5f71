using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Management;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using Obnevio.RepositoryAccess.Common;
using Microsoft.Win32;

namespace Obnevio.RepositoryAccess.Admin
{
    /// <summary>
    /// <para>This class stores properties that represent the data in an instance of the Obnevio Server. And methods to
    /// manage the server.</para>
    /// </summary>
    /// 
    [SecurityCritical]
    public sealed class ServerManagement
    {
        #region Members

        [NonSerialized]
        private ManagementScope scope;
        private int port;
        private int notificationsPort;
        private int lfapiPort;
        private string defaultRepository;
        private bool flexibleLicensing;
        private Server server = null;
        private int securePort = 443;
        private string accessLogPath = "";
        private string accessLogFormat = "";

        #endregion

        #region Constructor

        /// <summary>
        /// Construct the object using the specified server.
        /// </summary>
        [SecurityCritical]
        public ServerManagement(Server server)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!server.IsComplete)
            {
                server.Refresh();
            }

            // All settings are copied once at construction, after Refresh fills in an incomplete
            // server. Later edits stay local until Save.
            this.Name = server.Name;
            this.port = server.Port;
            this.securePort = server.SecurePort;
            this.notificationsPort = server.NotificationsPort;
            this.lfapiPort = server.LfapiPort;
            this.defaultRepository = server.DefaultRepository;
            this.accessLogFormat = server.AccessLogFormat;
            this.accessLogPath = server.AccessLogPath;
            this.flexibleLicensing = server.FlexibleLicensing;
            this.server = server;
        }

        /// <summary>
        /// Construct the object using the specified server.
        /// </summary>
        /// <param name="serverName">The name of the server to connect to.</param>
        [SecurityCritical]
        public ServerManagement(string serverName)
            : this(new Server(serverName))
        {
        }

        #endregion

        #region Properties


        /// <summary>
        /// Gets the server name.
        /// </summary>
        public string Name { get; private set; }        // IGNORE_DOTNET_SPELL_CHECK IGNORE_GENDARME

        /// <summary>
        /// Gets or sets the port number that the server is listening on.
        /// </summary>
        public int Port
        {
            get { return port; }
            set
            {
                // Zero is allowed; the range 0 to 65535 is the full unsigned 16-bit port space.
                if (value < 0 || value > 65535)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                port = value;
            }
        }

        /// <summary>
        /// Gets or sets the port number to use for connecting to Obnevio over a secure (HTTPS) connection.
        /// </summary>
        public int SecurePort
        {
            get { return securePort; }
            set
            {
                if (value < 0 || value > 65535)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                securePort = value;
            }
        }

        /// <summary>
        /// Gets or sets the port number used for real-time notification subscriptions.
        /// </summary>
        public int NotificationsPort
        {
            get { return notificationsPort; }
            set
            {
                if (value < 0 || value > 65535)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                notificationsPort = value;
            }
        }

        /// <summary>
        /// The version number of this instance of server.
        /// </summary>
        public int VersionNumber { get { return server.VersionNumber; } }

        /// <summary>
        /// Gets or sets the name of the repository to which unqualified session will connect.
        /// </summary>
        public string DefaultRepository
        {
            get { return defaultRepository; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                defaultRepository = value;
            }
        }

        /// <summary>
        /// Gets or sets the port number on which Obnevio Server should listen for LFAPI requests.
        /// </summary>
        public int LfapiPort
        {
            get { return lfapiPort; }
            set
            {
                if (value < 0 || value > 65535)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                lfapiPort = value;
            }
        }

        /// <summary>
        /// Gets or sets the path where Obnevio Server will store access log files.
        /// </summary>
        public string AccessLogPath
        {
            get { return accessLogPath; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                accessLogPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the format for the access log.
        /// </summary>
        public string AccessLogFormat
        {
            get { return accessLogFormat; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                accessLogFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating whether flexible licensing is enabled.
        /// </summary>
        public bool FlexibleLicensing
        {
            get { return flexibleLicensing; }
            set { flexibleLicensing = value; }
        }

        #endregion
        #region Administrator Access

        /// <summary>
        /// Determines whether account the user is logged in as has Administrator access.
        /// </summary>
        /// <returns><c>true</c> if Administrator access granted; <c>false</c> otherwise.</returns>
        [SecurityCritical]
        public bool CheckHasAdministratorAccess()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            try
            {
                ConnectScope();
                // The query only probes whether the caller may read Lfcr_Session at all. Its
                // result set is thrown away, and success of Get() alone counts as access granted.
                WqlObjectQuery sess = new WqlObjectQuery("SELECT SID FROM Lfcr_Session WHERE SessionID = 0");
                using (System.Management.ManagementObjectSearcher sessQry = new ManagementObjectSearcher(scope, sess))
                {
                    sessQry.Options = new EnumerationOptions()
                    {
                        ReturnImmediately = true,
                        DirectRead = true,
                        EnumerateDeep = true
                    };
                    // With ReturnImmediately the collection comes back without waiting on
                    // enumeration. Disposing it at once keeps the probe from holding server-side
                    // resources.
                    sessQry.Get().Dispose();
                    return true;
                }
            }
            catch (ManagementException)
            {
                // A ManagementException from the query, such as access denied on the namespace or
                // class, is treated as lacking access rather than rethrown.
                return false;
            }
            catch (ObnevioRepositoryException e)
            {
                // Error code 9013 is the same code ConnectToWmiScope throws when the connection is
                // refused with UnauthorizedAccessException, so a denied connection reads as "no
                // administrator access" and not as a failure. Any other repository error still
                // propagates to the caller.
                if (e.ErrorCode == 9013)
                {
                    return false;
                }
                throw;
            }
        }

        #endregion

        #region Server Actions       

        /// <summary>
        /// Creates a new repository.
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="dbmsType">The type of database management system.</param>
        /// <param name="dataSource">The name of the SQL database server.</param>
        /// <param name="sqlDatabaseName">The name of the SQL database.</param>
        /// <param name="sqlUserId">The SQL user identifier.</param>
        /// <param name="sqlPassword">The SQL password.</param>
        /// <param name="repositoryPath">The directory where the repository's files will be stored.</param>
        /// <param name="oracleDriver">The name of the database driver.</param>
        /// <param name="searchUrl">The URL for the Obnevio Catalog server.</param>
        /// <param name="searchPort">The port number on which the Obnevio Catalog server is listening.</param>
        /// <param name="searchDir">The index directory to use for repository searches.</param>
        /// <param name="volumeName">The name of the primary volume.</param>
        /// <param name="volumePath">The path where Obnevio Server will store files associated with
        /// electronic documents stored in the repository.</param>
        /// <param name="createDatabase">a value indicating whether a database should be created on the specified SQL server.</param>
        [SecurityCritical]
        public void CreateRepository(string repositoryName, SqlDbmsType dbmsType, string dataSource, string sqlDatabaseName, string sqlUserId, string sqlPassword, string repositoryPath, string oracleDriver, string searchUrl, int searchPort, string searchDir, string volumeName, string volumePath, bool createDatabase)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            this.CreateRepository(new RepositoryProperties()
            {
                DatabaseName = sqlDatabaseName,
                DatabaseServer = dataSource,
                Dbms = dbmsType,
                IsCreateDatabase = createDatabase,
                Name = repositoryName,
                DatabaseDriverName = oracleDriver,
                RepositoryDirectory = repositoryPath,
                SearchDirectory = searchDir,
                SearchPort = searchPort,
                SearchUrl = searchUrl,
                SqlPassword = sqlPassword,
                SqlUserId = sqlUserId,
                SearchLanguage = "",
                VolumeName = volumeName,
                VolumePath = volumePath
            });
        }

        /// <summary>
        /// Creates a new repository using the specified properties.
        /// </summary>
        /// <param name="data">The properties of the repository to create.</param>
        [SecurityCritical]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public void CreateRepository(RepositoryProperties data)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (String.IsNullOrEmpty(data.Name))
            {
                throw new ArgumentException("Repository name cannot be null or empty.");
            }
            // The search port must be at least 1. No upper bound is checked here, unlike the
            // server port properties.
            if (data.SearchPort < 1)
            {
                throw new ArgumentOutOfRangeException("searchPort");
            }

            ConnectScope();
            // define the path of the static class "Lfcr_Repository"
            ManagementPath repPath = new ManagementPath("Lfcr_Repository");
            using (ManagementClass rep = new ManagementClass(scope, repPath, null))
            {
                try
                {
                    string createMethod;
                    // Servers whose version number is below 830 expose only "Create", and later
                    // ones "CreateWithCatalogLang". The choice decides which parameter set is
                    // filled in below, so the searchLang and searchUseTls cases only take effect
                    // when the chosen method declares them.
                    if (server.VersionNumber < 830)
                    {
                        createMethod = "Create";
                    }
                    else
                    {
                        createMethod = "CreateWithCatalogLang";
                    }
                    using (ManagementBaseObject newMethodParms = rep.GetMethodParameters(createMethod))
                    {
                        // Only the parameters that the server's method actually declares are set,
                        // so one switch serves both method signatures. Unknown names fall through
                        // to default and are ignored.
                        foreach (PropertyData prop in newMethodParms.Properties)
                        {
                            switch (prop.Name)
                            {
                                case "repName":
                                    prop.Value = data.Name;
                                    break;
                                case "dbName":
                                    // Null strings become empty strings so that every declared
                                    // string parameter is sent with a value instead of being left
                                    // unset.
                                    prop.Value = data.DatabaseName ?? "";
                                    break;
                                case "dbms":
                                    prop.Value = LFUtil.DBMSToString(data.Dbms);
                                    break;
                                case "dsName":
                                    prop.Value = data.DatabaseServer ?? "";
                                    break;
                                case "repPath":
                                    prop.Value = data.RepositoryDirectory ?? "";
                                    break;
                                case "volPath":
                                    prop.Value = data.VolumePath ?? "";
                                    break;
                                case "volName":
                                    prop.Value = data.VolumeName ?? "";
                                    break;
                                case "oraDriver":
                                    prop.Value = data.DatabaseDriverName ?? "";
                                    break;
                                case "oraName":
                                    prop.Value = data.SqlUserId ?? "";
                                    break;
                                case "oraPass":
                                    prop.Value = data.SqlPassword ?? "";
                                    break;
                                case "searchURL":
                                    prop.Value = data.SearchUrl ?? "";
                                    break;
                                case "searchPort":
                                    prop.Value = data.SearchPort;
                                    break;
                                case "searchDir":
                                    prop.Value = data.SearchDirectory ?? "";
                                    break;
                                case "createDb":
                                    prop.Value = data.IsCreateDatabase;
                                    break;
                                case "searchLang":
                                    prop.Value = data.SearchLanguage ?? "";
                                    break;
                                case "searchUseTls":
                                    prop.Value = data.IsCatalogUseSSL.GetValueOrDefault();
                                    break;
                                default:
                                    break;
                            }
                        }
                        // The call invokes the same method whose parameters were filled in above.
                        using (ManagementBaseObject outParams = rep.InvokeMethod(createMethod, newMethodParms, null))
                        {
                        }
                    }
                }
                // Convert COMException to corresponding ObnevioRepositoryException
                catch (COMException ce)
                {
                    // The low 16 bits of the HRESULT are kept as the repository error code. For
                    // example, 0x80042335 becomes 0x2335, which is 9013.
                    throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
                }
            }
        }


        /// <summary>
        /// Attaches an existing repository to server.
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="dbmsType">The type of database management system.</param>
        /// <param name="dataSource">The name of the SQL database server.</param>
        /// <param name="sqlDatabaseName">The name of the SQL database.</param>
        /// <param name="sqlUserId">The SQL user identifier.</param>
        /// <param name="sqlPassword">The SQL password.</param>
        /// <param name="repositoryPath">The directory where the repository's files are stored.</param>
        /// <param name="oracleDriver">The name of the database driver.</param>
        /// <param name="searchUrl">The URL for the Obnevio Catalog server.</param>
        /// <param name="searchPort">The port number on which the Obnevio Catalog server is listening.</param>
        /// <param name="searchDir">The index directory to use for repository searches.</param>
        [SecurityCritical]
        public void AttachRepository(string repositoryName, SqlDbmsType dbmsType, string dataSource, string sqlDatabaseName, string sqlUserId, string sqlPassword, string repositoryPath, string oracleDriver, string searchUrl, int searchPort, string searchDir)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            this.AttachRepository(new RepositoryProperties()
            {
                DatabaseName = sqlDatabaseName,
                DatabaseServer = dataSource,
                Dbms = dbmsType,
                Name = repositoryName,
                DatabaseDriverName = oracleDriver,
                RepositoryDirectory = repositoryPath,
                SearchDirectory = searchDir,
                SearchPort = searchPort,
                SearchUrl = searchUrl,
                SqlPassword = sqlPassword,
                SqlUserId = sqlUserId,
                SearchLanguage = "",
            });
        }

        /// <summary>
        /// Attaches an existing repository to server using the specified properties.
        /// </summary>
        /// <param name="data">The properties of the repository to attach.</param>
        [SecurityCritical]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public void AttachRepository(RepositoryProperties data)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (String.IsNullOrEmpty(data.Name))
            {
                throw new ArgumentException("Repository name cannot be null or empty.");
            }
            if (data.SearchPort < 1)
            {
                throw new ArgumentOutOfRangeException("searchPort");
            }

            ConnectScope();
            // define the path of the static class "Lfcr_Repository"
            ManagementPath repPath = new ManagementPath("Lfcr_Repository");
            using (ManagementClass repClass = new ManagementClass(scope, repPath, null))
            {
                bool hasAttachExMethod = false;
                // Whether AttachEx exists is found by scanning the class's methods, so newer
                // servers get the packed-string form and older ones fall back to the per-field
                // "Attach" method.
                foreach (MethodData method in repClass.Methods)
                {
                    if (method.Name == "AttachEx")
                    {
                        hasAttachExMethod = true;
                    }
                }
                try
                {
                    string repOptions, driverOptions, searchOptions;
                    if (hasAttachExMethod)
                    {
                        using (ManagementBaseObject attachMethodParms = repClass.GetMethodParameters("AttachEx"))
                        {
                            // Repository options not including the encryption options
                            repOptions = LFUtil.DBMSToString(data.Dbms);
                            repOptions += ";";
                            repOptions += data.DatabaseName ?? string.Empty;
                            repOptions += ";";
                            repOptions += data.Name ?? string.Empty;
                            repOptions += ";";
                            repOptions += data.DatabaseServer ?? string.Empty;
                            repOptions += ";";
                            // RepositoryDirectory is appended without a null fallback.
                            // Concatenating null yields an empty field, which matches the other
                            // fields.
                            repOptions += data.RepositoryDirectory;

                            // Driver options not including the encryption options
                            driverOptions = data.DatabaseDriverName ?? string.Empty;
                            driverOptions += ";";
                            driverOptions += data.SqlUserId ?? string.Empty;
                            driverOptions += ";";
                            driverOptions += data.SqlPassword ?? string.Empty;

                            // Search options not including the encryption options
                            searchOptions = data.SearchUrl ?? string.Empty;
                            searchOptions += ";";
                            // XmlConvert formats the port culture-invariantly, so no locale
                            // separators appear in the number.
                            searchOptions += XmlConvert.ToString(data.SearchPort);
                            searchOptions += ";";
                            searchOptions += data.SearchDirectory ?? string.Empty;
                            searchOptions += ";";
                            if (data.IsUpgradeCatalog.HasValue)
                            {
                                searchOptions += data.IsUpgradeCatalog.Value ? "1" : "0";
                            }
                            else
                            {
                                searchOptions += "0";
                            }
                            searchOptions += ";";
                            if (data.IsCatalogUseSSL.HasValue)
                            {
                                searchOptions += data.IsCatalogUseSSL.Value ? "1" : "0";
                            }
                            else
                            {
                                searchOptions += "0";
                            }

                            foreach (PropertyData prop in attachMethodParms.Properties)
                            {
                                switch (prop.Name)
                                {
                                    case "repOptions":
                                        prop.Value = repOptions;
                                        break;
                                    case "driverOptions":
                                        prop.Value = driverOptions;
                                        break;
                                    case "searchOptions":
                                        prop.Value = searchOptions;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            using (ManagementBaseObject outParams = repClass.InvokeMethod("AttachEx", attachMethodParms, null))
                            {
                            }
                        }
                    }
                    else
                    {
                        using (ManagementBaseObject attachMethodParms = repClass.GetMethodParameters("Attach"))
                        {
                            foreach (PropertyData prop in attachMethodParms.Properties)
                            {
                                switch (prop.Name)
                                {
                                    case "repName":
                                        prop.Value = data.Name;
                                        break;
                                    case "dbName":
                                        prop.Value = data.DatabaseName ?? "";
                                        break;
                                    case "dbms":
                                        prop.Value = LFUtil.DBMSToString(data.Dbms);
                                        break;
                                    case "dsName":
                                        prop.Value = data.DatabaseServer ?? "";
                                        break;
                                    case "repPath":
                                        prop.Value = data.RepositoryDirectory ?? "";
                                        break;
                                    case "oraDriver":
                                        prop.Value = data.DatabaseDriverName ?? "";
                                        break;
                                    case "oraName":
                                        prop.Value = data.SqlUserId ?? "";
                                        break;
                                    case "oraPass":
                                        prop.Value = data.SqlPassword ?? "";
                                        break;
                                    case "searchURL":
                                        prop.Value = data.SearchUrl ?? "";
                                        break;
                                    case "searchPort":
                                        prop.Value = data.SearchPort;
                                        break;
                                    case "searchDir":
                                        prop.Value = data.SearchDirectory ?? "";
                                        break;
                                    case "searchLang":
                                        prop.Value = data.SearchLanguage ?? "";
                                        break;
                                    case "searchUseTls":
                                        prop.Value = data.IsCatalogUseSSL.GetValueOrDefault();
                                        break;
                                    default:
                                        break;
                                }
                            }
                            using (ManagementBaseObject outParams = repClass.InvokeMethod("Attach", attachMethodParms, null))
                            {
                            }
                        }
                    }
                }
                // Convert COMException to corresponding ObnevioRepositoryException
                catch (COMException ce)
                {
                    throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
                }
            }
        }

        /// <summary>
        /// Detaches a repository from server.
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="options">The options to use when detaching the repository.</param>
        [SecurityCritical]
        public void DetachRepository(string repositoryName, DetachRepositoryOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(repositoryName))
            {
                throw new System.ArgumentException("Repository name cannot be null or empty.", "repositoryName");
            }

            ConnectScope();
            // define the path of the class
            ManagementPath classPath = new ManagementPath("Lfcr_Repository");
            using (ManagementClass repClass = new ManagementClass(scope, classPath, null))
            {
                try
                {
                    // Only the ForceUnmount bit of the flags enum is passed on. Any other option
                    // bits are not sent to the server.
                    bool forceUnmount = (options & DetachRepositoryOptions.ForceUnmount) != 0;
                    using (ManagementBaseObject detachMethodParms = repClass.GetMethodParameters("Detach"))
                    {
                        detachMethodParms["repName"] = repositoryName;
                        detachMethodParms["forceUnmount"] = forceUnmount;
                        using (ManagementBaseObject outParams = repClass.InvokeMethod("Detach", detachMethodParms, null))
                        {
                        }
                    }
                }
                // Convert COMException to corresponding ObnevioRepositoryException
                catch (COMException ce)
                {
                    throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
                }
            }
        }

        /// <summary>
        /// Delete the repository from the server.
        /// </summary>
        /// <param name="repositoryName">The name of the repository to delete.</param>
        /// <param name="options">The options to use when deleting the repository.</param>
        [SecurityCritical]
        public void DeleteRepository(string repositoryName, DeleteRepositoryOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(repositoryName))
            {
                throw new System.ArgumentException("Repository name cannot be null or empty.", "repositoryName");
            }
            ConnectScope();
            ManagementPath classPath = new ManagementPath("Lfcr_Repository");
            using (ManagementClass repClass = new ManagementClass(scope, classPath, null))
            {
                try
                {
                    // Only ForceUnmount is read from the options, the same as in DetachRepository.
                    bool forceUnmount = (options & DeleteRepositoryOptions.ForceUnmount) != 0; // IGNORE_DOTNET_SPELL_CHECK
                    using (ManagementBaseObject deleteMethodParms = repClass.GetMethodParameters("Delete"))
                    {
                        deleteMethodParms["repName"] = repositoryName;
                        deleteMethodParms["forceUnmount"] = forceUnmount;
                        using (ManagementBaseObject outParams = repClass.InvokeMethod("Delete", deleteMethodParms, null))
                        {
                        }
                    }
                }
                catch (COMException ce)
                {
                    throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
                }
            }
        }

        /// <summary>
        /// Mounts the repository.
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        [SecurityCritical]
        public void MountRepository(string repositoryName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(repositoryName))
            {
                throw new System.ArgumentException("Repository name cannot be null or empty.", "repositoryName");
            }

            ConnectScope();
            // define the path of the class
            ManagementPath classPath = new ManagementPath("Lfcr_Repository");
            using (ManagementClass repClass = new ManagementClass(scope, classPath, null))
            {
                try
                {
                    using (ManagementBaseObject mountMethodParms = repClass.GetMethodParameters("Mount"))
                    {
                        mountMethodParms["repName"] = repositoryName;
                        using (ManagementBaseObject outParams = repClass.InvokeMethod("Mount", mountMethodParms, null))
                        {
                        }
                    }
                }
                // Convert COMException to corresponding ObnevioRepositoryException
                catch (COMException ce)
                {
                    throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
                }
            }
        }

        /// <summary>
        /// Unmounts the repository.
        /// </summary>
        /// <param name="repositoryName">The name of the repository.</param>
        /// <param name="options">The options to use when unmounting the repository.</param>
        [SecurityCritical]
        public void UnmountRepository(string repositoryName, UnmountRepositoryOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(repositoryName))
            {
                throw new System.ArgumentException("Repository name cannot be null or empty.", "repositoryName");
            }

            ConnectScope();
            // define the path of the class
            ManagementPath classPath = new ManagementPath("Lfcr_Repository");
            using (ManagementClass repClass = new ManagementClass(scope, classPath, null))
            {
                try
                {
                    // Only ForceUnmount is read from the options, the same as in DetachRepository.
                    bool forceUnmount = (options & UnmountRepositoryOptions.ForceUnmount) != 0;
                    using (ManagementBaseObject unmountMethodParms = repClass.GetMethodParameters("Unmount"))
                    {
                        unmountMethodParms["repName"] = repositoryName;
                        unmountMethodParms["forceUnmount"] = forceUnmount;
                        using (ManagementBaseObject outParams = repClass.InvokeMethod("Unmount", unmountMethodParms, null))
                        {
                        }
                    }
                }
                // Convert COMException to corresponding ObnevioRepositoryException
                catch (COMException ce)
                {
                    throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
                }
            }
        }


        /// <summary>
        /// Gets the session information for the specified session ID.
        /// </summary>
        /// <param name="sessionId">The ID of the session for which to retrieve information.</param>
        /// <returns>A <seealso cref="SessionInfo"/> instance representing the information for the session.</returns>
        [SecurityCritical]
        public SessionInfo GetSessionInfo(int sessionId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Session IDs below 1 are rejected. ID 0 is used only in the access probe in
            // CheckHasAdministratorAccess.
            if (sessionId <= 0)
            {
                throw new ArgumentOutOfRangeException("sessionId");
            }

            ConnectScope();
            try
            {
                // The key is formatted with the invariant culture so the object path is built the
                // same way on every locale.
                ManagementPath sessionPath = new ManagementPath("Lfcr_Session.SessionID=" + sessionId.ToString(CultureInfo.InvariantCulture));
                using (ManagementObject session = new ManagementObject(scope, sessionPath, null))
                {
                    SessionInfo sessionInfo = new SessionInfo();
                    sessionInfo.SessionId = (int)session["SessionID"];
                    sessionInfo.UserIdentity = new SecurityIdentifier((string)session["SID"]);
                    sessionInfo.RepositoryName = (string)session["RepositoryName"]; // IGNORE_GENDARME
                    sessionInfo.ApplicationName = (string)session["UserAgent"];
                    sessionInfo.ClientHostName = (string)session["ClientHost"];
                    sessionInfo.UserName = (string)session["UserName"];
                    // Times arrive as text in the exact "yyyy-MM-dd HH:mm:ss" format. Any other
                    // layout makes XmlConvert throw FormatException, which is not converted.
                    sessionInfo.logOnTime = XmlConvert.ToDateTime((string)session["LoginTime"], "yyyy-MM-dd HH:mm:ss");
                    sessionInfo.lastActivity = XmlConvert.ToDateTime((string)session["LastActivityTime"], "yyyy-MM-dd HH:mm:ss");

                    int sessionFlags = (int)session["SessionFlags"];
                    // Both flags are inverted: a set 0x10 bit means the license cannot be shared,
                    // and a set 0x04 bit means the session is not read-only. For example, flags
                    // 0x14 give CanShareLicense false and IsReadOnly false.
                    sessionInfo.CanShareLicense = (sessionFlags & 0x00000010) == 0; // IGNORE_DOTNET_SPELL_CHECK
                    sessionInfo.IsReadOnly = (sessionFlags & 0x00000004) == 0;

                    return sessionInfo;
                }
            }
            // Convert COMException to corresponding ObnevioRepositoryException
            catch (COMException ce)
            {
                throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
            }
        }

        /// <summary>
        /// Gets a data reader with the a list of the currently active sessions.
        /// </summary>
        /// <returns>A <seealso cref="ServerSessionInfoReader"/> instance containing information about active sessions.</returns>
        [SecurityCritical]
        public ServerSessionInfoReader EnumSessions()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            ConnectScope();
            try
            {
                ManagementPath sessionClassPath = new ManagementPath("Lfcr_Session");
                // The ManagementClass is handed to the reader undisposed, so the reader owns it
                // from here. Failures while enumerating happen later, outside this try.
                return new ServerSessionInfoReader(new ManagementClass(scope, sessionClassPath, null));
            }
            // Convert COMException to corresponding ObnevioRepositoryException
            catch (COMException ce)
            {
                throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
            }
        }

        /// <summary>
        /// Terminates the specified session.
        /// </summary>
        /// <param name="sessionId">The ID of the session to terminate.</param>
        [SecurityCritical]
        public void TerminateSession(int sessionId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (sessionId < 1)
            {
                throw new ArgumentOutOfRangeException("sessionId");
            }

            ConnectScope();
            try
            {
                ManagementPath sessionPath = new ManagementPath("Lfcr_Session.SessionID=" + sessionId.ToString(CultureInfo.InvariantCulture));
                using (ManagementObject session = new ManagementObject(scope, sessionPath, null))
                {
                    // The Terminate method takes no input arguments, so an empty array is passed.
                    session.InvokeMethod("Terminate", new object[] {});
                }
            }
            // Convert COMException to corresponding ObnevioRepositoryException
            catch (COMException ce)
            {
                throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
            }
        }

        /// <summary>
        /// Save the changes made to the ServerManagement object back to the Obnevio Server.
        /// </summary>
        [SecurityCritical]
        public void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            SaveValuesToServer();
        }

        /// <summary>
        /// Returns a list of drive letters for which we have read/write permission.
        /// </summary>
        /// <returns>A <see cref="Array"/> of drive letters.</returns>
        [SecurityCritical]
        public ReadOnlyCollection<KeyValuePair<string, DriveType>> GetDriveLetters()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // This opens a new, separate connection to root\cimv2 on every call rather than
            // reusing the cached scope.
            ManagementScope serverScope = ConnectToWmiScope(Name);
            List<KeyValuePair<string, DriveType>> drives = new List<KeyValuePair<string, DriveType>>();
            try
            {
                WqlObjectQuery diskSearcherQuery = new WqlObjectQuery("Select Name, DriveType from Win32_LogicalDisk");
                using (System.Management.ManagementObjectSearcher diskSearcher = new ManagementObjectSearcher(serverScope, diskSearcherQuery))
                {
                    foreach (ManagementObject mo in diskSearcher.Get())
                    {
                        DriveType d = DriveType.Unknown;
                        string driveName = (string)mo["Name"]; // IGNORE_GENDARME
                        uint driveType = (uint)mo["DriveType"]; // IGNORE_GENDARME
                        // DriveType values 0 and 1 stay Unknown, and values of 2 and up map to bit
                        // flags. For example, 2 maps to 1<<0 and 3 maps to 1<<1, so the DriveType
                        // enum is assumed to be a flag sequence in that order.
                        if (driveType > 1)
                        {
                            d = (DriveType)(1 << ((int)driveType - 2));
                        }

                        // Drives without a name are skipped instead of being returned with an
                        // empty key.
                        if (!string.IsNullOrEmpty(driveName))
                            drives.Add(new KeyValuePair<string, DriveType>(driveName, d));
                    }
                }
            }
            // Convert COMException to corresponding ObnevioRepositoryException
            catch (COMException ce)
            {
                throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
            }
            return drives.AsReadOnly();
        }

        /// <summary>
        /// Returns a list of direcotories under the parentPath
        /// </summary>
        /// <param name="parentPath">The full path of parent directory, eg. "c:\\temp"</param>
        /// <returns>A <see cref="Array"/> of directory name.</returns>
        [SecurityCritical]
        public ReadOnlyCollection<string> GetDirectoryNames(string parentPath)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // At least three characters are required so that the drive letter, the colon and the
            // backslash checks below can index safely.
            if (String.IsNullOrEmpty(parentPath) || parentPath.Length < 3)
            {
                throw new ArgumentException("parentPath must be specified.", "parentPath");
            }

            //Query the Directory exists
            string drive = parentPath.Substring(0, 2);
            // The first character must be an ASCII letter, the second ':' and the third '\\'. For
            // example, "c:\temp" passes while "\\srv\share" and "c:temp" are rejected.
            if ((drive[0] < 'a' || drive[0] > 'z')
                && (drive[0] < 'A' || drive[0] > 'Z')
                || drive[1] != ':'
                || (parentPath[2] != '\\'))
            {
                throw new ArgumentException("An absolute path beginning with a drive letter is required.", "parentPath"); // IGNORE_GENDARME
            }
            // The drive part is removed, backslashes are doubled and single quotes are doubled to
            // fit the WQL string literal. For example, "c:\o'x\" becomes the Path value
            // "\\o''x\\". Win32_Directory.Path values end with a backslash, so one is added when
            // the given path lacks it.
            string path = parentPath.Substring(2).TrimEnd('\\').Replace("\\", "\\\\").Replace("'", "''") + "\\\\";

            ManagementScope serverScope = ConnectToWmiScope(Name);
            List<string> names = new List<string>();
            try
            {
                // Only directories whose Path equals the given one exactly are listed, so the
                // query returns direct children only.
                WqlObjectQuery directorySearcherQuery = new WqlObjectQuery("SELECT FileName FROM Win32_Directory WHERE Drive='" + drive + "' And Path='" + path + "'");
                using (System.Management.ManagementObjectSearcher directorySearcher = new ManagementObjectSearcher(serverScope, directorySearcherQuery))
                {
                    foreach (ManagementObject mo in directorySearcher.Get())
                    {
                        string name = (string)mo["FileName"]; // IGNORE_GENDARME
                        if (!string.IsNullOrEmpty(name))
                            names.Add(name);
                    }
                }
            }
            // Convert COMException to corresponding ObnevioRepositoryException
            catch (COMException ce)
            {
                throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
            }
            return names.AsReadOnly();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Save changes back to the Obnevio Server.
        /// </summary>
        [SecurityCritical]
        private void SaveValuesToServer()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            ConnectScope();
            try
            {
                // Set the Port, SecurePort, NotificationsPort, LfapiPort, DefaultRepository
                ManagementPath serverPath = new ManagementPath("Lfcr_Instance.ServiceName=\"LFS\"");
                using (ManagementObject server = new ManagementObject(scope, serverPath, null))
                {
                    // All eight settings are written together, including the ones left unchanged,
                    // so values changed on the server since construction are overwritten.
                    server.SetPropertyValue("ListeningPort", port);
                    server.SetPropertyValue("SSLPort", securePort);
                    server.SetPropertyValue("NotificationsPort", notificationsPort);
                    server.SetPropertyValue("LFAPIPort", lfapiPort);
                    server.SetPropertyValue("DefaultRepository", defaultRepository);
                    server.SetPropertyValue("AccessLogPath", accessLogPath);
                    server.SetPropertyValue("AccessLogFormat", accessLogFormat);
                    server.SetPropertyValue("FlexibleLicensing", flexibleLicensing);
                    server.Put();
                }
            }
            // Convert COMException to corresponding ObnevioRepositoryException
            catch (COMException ce)
            {
                throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
            }
        }

        /// <summary>
        /// Connect the ManagementScope.
        /// </summary>
        [SecurityCritical]
        private void ConnectScope()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The cached scope is reused only while it is still connected, and otherwise it is
            // rebuilt.
            if (scope != null && scope.IsConnected)
                return;

            // Repository operations connect through ProtocolUtil, while the drive and directory
            // queries use the local ConnectToWmiScope and its cimv2 namespace.
            scope = ProtocolUtil.ConnectToWmiScope(Name);
        }

        /// <summary>
        /// Return a ManagementScope.
        /// </summary>
        [SecurityCritical]
        internal ManagementScope GetWmiScope()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            ConnectScope();
            return scope;
        }

        /// <summary>
        /// Return a ManagementScope.
        /// </summary>
        [SecurityCritical]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private static ManagementScope ConnectToWmiScope(string serverName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            try
            {
                // Create a management scope for this machine namespace.
                ConnectionOptions options = new ConnectionOptions();
                // The connection attempt gives up after 15 seconds.
                options.Timeout = new TimeSpan(0, 0, 15);
                ManagementScope scope = new ManagementScope(@"\\" + serverName + @"\root\cimv2", options);
                scope.Connect();       // Connect the scope and test that the user has access.
                return scope;
            }
            // Convert ManagementException to corresponding ObnevioRepositoryException
            catch (ManagementException me)
            {
                // The error code is masked to its low 16 bits, the same as for COM errors.
                throw new ObnevioRepositoryException((int)me.ErrorCode & 0xffff, me);
            }
            catch (System.UnauthorizedAccessException)
            {
                // An access-denied connection maps to 9013, which CheckHasAdministratorAccess
                // reads as no access.
                throw new ObnevioRepositoryException(9013);
            }
        }

        #endregion Helper Methods

        #region Server Administrators retrieval methods
        /// <summary>
        /// Get current Administrators from the server and store the accounts in a ServerAdminDatabase object.
        /// </summary>
        /// <param name="adminDB">Store the admin account found, unchanged.</param>
        [SecurityCritical]
        public void GetAdministrators(ServerAdminDatabase adminDB)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Parameter checking
            if (adminDB == null)
            {
                throw new ArgumentNullException("adminDB");
            }

            // Get Administrators accounts
            ConnectScope();
            try
            {
                ObjectQuery query = new WqlObjectQuery("SELECT Administrators FROM Lfcr_Instance");
                using (ManagementObjectSearcher server = new ManagementObjectSearcher(scope, query))
                {
                    foreach (ManagementBaseObject srvObj in server.Get())
                    {
                        // Administrators is an array of embedded objects, each holding Domain and
                        // Name.
                        ManagementBaseObject[] procOwners = (ManagementBaseObject[])(((ManagementObject)srvObj))["Administrators"];
                        foreach (ManagementBaseObject owner in procOwners)
                        {
                            string domain = (string)owner["Domain"]; // IGNORE_GENDARME
                            string name = (string)owner["Name"]; // IGNORE_GENDARME
                            NTAccount admin = new NTAccount(domain, name); // IGNORE_GENDARME
                            // Accounts already present in adminDB are not added again, so repeated
                            // calls do not create duplicates.
                            if (adminDB.FindAdmin(admin) == -1)
                            {
                                adminDB.Add(admin);
                            }
                        }

                        // Only the first instance in the collection is read.
                        break;
                    }
                }
            }
            // Convert COMException to corresponding ObnevioRepositoryException
            catch (COMException ce)
            {
                throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
            }
        }

        /// <summary>
        /// Add an account to the server administrators access list.
        /// </summary>
        /// <param name="account">Represents the account to be added as administrator.</param>
        [SecurityCritical]
        public void AddAdministrator(IdentityReference account)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Parameter checking
            if (account == null)
            {
                throw new ArgumentNullException("account");
            }
            // The account is sent as its string value, so an NTAccount gives "DOMAIN\name" and a
            // SecurityIdentifier gives the SID string.
            string nTAccount = account.Value;

            ConnectScope();
            try
            {
                // define the path of the static class,
                // and get the static method for performing the Add Administrator operation
                ManagementPath path = new ManagementPath("Lfcr_Instance");
                using (ManagementClass instanceClass = new ManagementClass(scope, path, null))
                {
                    using (ManagementBaseObject inParams = instanceClass.GetMethodParameters("AddAdministrator"))
                    {
                        inParams["trustee"] = nTAccount; // IGNORE_GENDARME
                        // This is a static method on the class, so it is called without an
                        // instance.
                        instanceClass.InvokeMethod("AddAdministrator", inParams, null);
                    }
                }
            }
            // Convert COMException to corresponding ObnevioRepositoryException
            catch (COMException ce)
            {
                throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
            }
        }

        /// <summary>
        /// Remove an account from the server administrators access list.
        /// </summary>
        /// <param name="account">Represents the account to be removed.</param>
        [SecurityCritical]
        public void RemoveAdministrator(IdentityReference account)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Parameter checking
            if (account == null)
            {
                throw new ArgumentNullException("account");
            }
            string nTAccount = account.Value;

            ConnectScope();
            try
            {
                // define the path of the static class,
                // and get the static method for performing the Remove Administrator operation
                ManagementPath path = new ManagementPath("Lfcr_Instance");
                using (ManagementClass instanceClass = new ManagementClass(scope, path, null))
                {
                    using (ManagementBaseObject inParams = instanceClass.GetMethodParameters("RemoveAdministrator"))
                    {
                        inParams["trustee"] = nTAccount; // IGNORE_GENDARME
                        // This is a static method on the class, called without an instance, the
                        // same as for adding an administrator.
                        instanceClass.InvokeMethod("RemoveAdministrator", inParams, null);
                    }
                }
            }
            // Convert COMException to corresponding ObnevioRepositoryException
            catch (COMException ce)
            {
                throw new ObnevioRepositoryException(ce.ErrorCode & 0xffff, ce);
            }
        }
        #endregion

    }
}
