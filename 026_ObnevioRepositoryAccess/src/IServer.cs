using Obnevio.RepositoryAccess.Admin;
using MileVia.Security.Principal;
using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Represents a connection to a Obnevio server.
/// </summary>
public interface IServer : IDisposable
{
    /// <summary>
    /// Gets or sets the path of the aggregated audit log file.
    /// </summary>
    /// <seealso cref="GatherUsageData"/>
    string AccessLogPath { get; set; }

    /// <summary>
    /// Gets or sets the format of the aggregated audit log.
    /// </summary>
    /// <seealso cref="GatherUsageData"/>
    string AccessLogFormat { get; set; }

    /// <summary>
    /// Gets or sets the name of the Windows account used to authenticate with this server.
    /// </summary>
    string ApplicationName { get; set; }

    /// <summary>
    /// Gets the name of the entity to whom this server's license is registered.
    /// </summary>
    string Company { get; }

    /// <summary>
    /// Gets or sets the name of the default repository on the server.
    /// </summary>
    string DefaultRepository { get; set; }

    /// <summary>
    /// Gets or sets a value that determines how Obnevio should determine the current Windows user native security information.
    /// </summary>
    /// <remarks>
    /// <para>Setting this fact to <see langword="true"/> means that Obnevio will not attempt to determine the account by calling the native Windows APIs.
    /// The underlying Windows API is known to perform poorly on systems that are not joined to a domain.
    /// Therefore we recommend setting this value to <see langword="false"/> when your system is not going to be on a managed domain (including Azure Active Directory).</para>
    /// <para>When setting this value to <see langword="true"/>, this <see cref="IServer"/>'s <see cref="SecurePort"/> property also needs to be set when deploying to WebFarm systems
    /// Also, a message will be placed in the Obnevio Trace UI whenever encountering a known WMI error.
    /// This can be disabled by setting the LF_CUSTOM_TRACE environment variable to include the WMIQuery0Detected=No option.
    /// For example, LF_CUSTOM_TRACE=WMIQuery0Detected=No,SecureLevelAutoSet=No</para>
    /// </remarks>
    bool FallBackToWmi { get; set; }

    /// <summary>
    /// Gets a value that determines whether all network data is safety protected.
    /// </summary>
    /// <remarks>This value must be set to <see langword="true"/> to invoke any repository methods.</remarks>
    bool IsConnectionSecure { get; set; }

    /// <summary>
    /// Gets or sets the port number that the client library will attempt to use for communication.
    /// </summary>
    /// <remarks>This value is required to be specified in order to invoke repository server methods.</remarks>
    int Port { get; set; }

    /// <summary>
    /// Port used for the LFAPI channel, kept apart from Port, SecurePort and NotificationsPort.
    /// </summary>
    int LfapiPort { get; set; }

    /// <summary>
    /// Gets or sets whether or not the Server should create and maintain a persistent connection to the Security Database
    /// process.  Setting this to false may degrade performance of security and SmartPhone requests.
    /// </summary>
    /// <remarks>This value defaults to <see langword="true"/>.</remarks>
    bool PersistConnection { get; set; }

    /// <summary>
    /// Gets the array of strings representing the available capabilities of the Server to which the client is connected.
    /// </summary>
    System.Collections.ObjectModel.ReadOnlyCollection<string> Features { get; }

    /// <summary>
    /// Gets a value that indicates if the Server is licensed for Flexible licensing.
    /// </summary>
    bool FlexibleLicensing { get; set; }

    /// <summary>
    /// Gets the quantity of FullFeatured licenses in use.
    /// </summary>
    /// <remarks>Retrieval usage is also counted in this number if it is enabled.</remarks>
    int FullFeaturedLicensesInUse { get; }

    /// <summary>
    /// Gets the total number of identifiers that have a valid, concurrent Full-featured Session.
    /// </summary>
    /// <remarks>Does not include Retrieval Session counts.</remarks>
    int FullFeaturedSessionCount { get; }

    /// <summary>
    /// Gets or sets a value indicating whether Usage Data is collected.
    /// </summary>
    /// <remarks>
    /// Setting this property to false will disable aggregated audit logging when this Server is established and the
    /// repository server is running under Windows Services.
    /// </remarks>
    /// <seealso cref="AccessLogFormat"/>
    /// <seealso cref="AccessLogPath"/>
    bool GatherUsageData { get; set; }

    /// <summary>
    /// Gets a value that indicates weither the properties in this object has been populated.
    /// </summary>
    bool IsComplete { get; }

    /// <summary>
    /// Gets or sets the HTTP port number for Notifications.
    /// </summary>
    int NotificationsPort { get; set; }


    /// <summary>
    /// Gets the hostname of the Directory Server associated with the client library's established connection.
    /// </summary>
    string LfdsAddress { get; }

    /// <summary>
    /// Gets the realm name of the Directory Server associated with the client library's established connection.
    /// </summary>
    string LfdsRealm { get; }

    /// <summary>
    /// Gets the date Server's license expires.
    /// </summary>
    DateTime LicenseExpirationDate { get; }

    /// <summary>
    /// Gets a value indicating whether the license on this Server is Flexible or Licensed by Users.
    /// </summary>
    LicenseRegime LicenseRegime { get; }

    /// <summary>
    /// Gets the quantity of repositories which this Server is licensed.
    /// </summary>
    int MaximumRepositoriesAllowed { get; }

    /// <summary>
    /// Gets the name of the release to which this Server is licensed.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the number of Named User licenses currently granted to users.
    /// </summary>
    int NamedUserLicensesAssigned { get; }

    /// <summary>
    /// Gets the product ID number of the Server to which the client library is connected.
    /// </summary>
    int ProductId { get; }

    /// <summary>
    /// Gets the quantity of Read-Only Public Portal licenses in use.
    /// </summary>
    int ReadOnlyPublicPortalLicensesInUse { get; }

    /// <summary>
    /// Gets the quantity of Restricted Obnevio Named User licenses currently granted to users.
    /// </summary>
    /// <remarks>Restricted Obnevio Named User licenses are no longer available to be purchased.</remarks>
    int RestrictedLfNamedUserLicensesAssigned { get; }

    /// <summary>
    /// Gets the quantity of Restricted Named User licenses currently granted to users.
    /// </summary>
    int RestrictedNamedUserLicensesAssigned { get; }

    /// <summary>
    /// Gets the quantity of Restricted Public Portal licenses in use.
    /// </summary>
    int RestrictedPublicPortalLicensesInUse { get; }

    /// <summary>
    /// Gets the quantity of Retrieval Only licenses in use.
    /// </summary>
    int RetrievalLicensesInUse { get; }

    /// <summary>
    /// Gets the quantity of Retrieval Users who have active Sessions.
    /// </summary>
    int RetrievalSessionCount { get; }

    /// <summary>
    /// Gets the serial number of the Server to which the client library is connected.
    /// </summary>
    string Serial { get; }

    /// <summary>
    /// Gets the customer support entity of the Server to which the client library is connected.
    /// </summary>
    string Support { get; }

    /// <summary>
    /// Gets or sets the ticket used to authenticate to the Directory Server via the Security Token Service.
    /// </summary>
    Obnevio.SecurityTokenService.ITicket Ticket { get; set; }

    /// <summary>
    /// Gets the total number of Full-Featured licenses.
    /// </summary>
    /// <remarks>Contains Retrieval licenses if Retrieval Usage is enabled.</remarks>
    int TotalFullFeaturedLicenses { get; }

    /// <summary>
    /// Gets the total number of Obnevio Named User licenses.
    /// </summary>
    int TotalLfNamedUserLicenses { get; }

    /// <summary>
    /// Gets the total number of Named User licenses.
    /// </summary>
    int TotalNamedUserLicenses { get; }

    /// <summary>
    /// Gets the total number of purchased Public Portal processors.
    /// </summary>
    int TotalPublicPortalProcessors { get; }

    /// <summary>
    /// Gets the number of Read-Only Public Portal licenses.
    /// </summary>
    int TotalReadOnlyPublicPortalLicenses { get; }

    /// <summary>
    /// Gets the total number of Restricted Obnevio Named User licenses.
    /// </summary>
    /// <remarks>Restricted Obnevio Named User licenses are no longer available to be purchased.</remarks>
    int TotalRestrictedLfNamedUserLicenses { get; }

    /// <summary>
    /// Gets the total number of Restricted Named User licenses.
    /// </summary>
    int TotalRestrictedNamedUserLicenses { get; }

    /// <summary>
    /// Gets the total number of Retrieval Obnevio Named User licenses.
    /// </summary>
    /// <remarks>Retrieval Obnevio Named User licenses are no longer available to be purchased.</remarks>
    int TotalRetrievalLfNamedUserLicenses { get; }

    /// <summary>
    /// Gets the total number of Retrieval Only licenses.
    /// </summary>
    int TotalRetrievalLicenses { get; }

    /// <summary>
    /// Gets the total number of Retrieval Named User licenses.
    /// </summary>
    int TotalRetrievalNamedUserLicenses { get; }

    /// <summary>
    /// Gets or sets the secure port number that the client library will attempt to use for communication.
    /// </summary>
    /// <remarks>This value is required to be specified in order to establish a secure connection to the Repository Server.</remarks>
    int SecurePort { get; set; }

    /// <summary>
    /// Gets or sets the path which the server uses to compile text tokens.
    /// </summary>
    string TSAPath { get; set; }

    /// <summary>
    /// Gets the name of the user authenticated to this server.
    /// </summary>
    string User { get; }

    /// <summary>
    /// Gets the complete version number of the server to which the client library is connected.
    /// </summary>
    string Version { get; }

    /// <summary>
    /// Gets the 2-byte number representing the combined version of the server to which the client library is connected.
    /// </summary>
    /// <remarks>The most significant byte of the value represents the major version of the Repository Server connected to.
    /// The least significant byte represents the minor version.</remarks>
    int VersionNumber { get; }

    /// <summary>
    /// Grants server administrator rights to the given account; the change is written by Save.
    /// </summary>
    void AddAdministrator(LFIdentityReference account);

    /// <summary>
    /// Lists the accounts of the given trustee type in the named repository, each paired with its
    /// security identifier.
    /// </summary>
    List<Tuple<string, LFSecurityIdentifier>> AdminEnumRepositoryAccounts(string repoName, TrusteeType type);

    /// <summary>
    /// Registers an existing repository with this server using the settings held in data.
    /// </summary>
    void AttachRepository(RepositoryProperties data);

    /// <summary>
    /// Registers an existing repository from explicit settings; oracleDriver applies to Oracle
    /// only, and searchUrl, searchPort and searchDir locate the search engine.
    /// </summary>
    void AttachRepository(string repositoryName, SqlDbmsType dbmsType, string dataSource, string sqlDatabaseName, string sqlUserId, string sqlPassword, string repositoryPath, string oracleDriver, string searchUrl, int searchPort, string searchDir);

    /// <summary>
    /// Attaches an existing repository under the given tenant instead of the server as a whole.
    /// </summary>
    void AttachRepositoryToTenant(int tenantID, RepositoryProperties data);

    /// <summary>
    /// Tenant form of the explicit-settings AttachRepository overload.
    /// </summary>
    void AttachRepositoryToTenant(int tenantID, string repositoryName, SqlDbmsType dbmsType, string dataSource, string sqlDatabaseName, string sqlUserId, string sqlPassword, string repositoryPath, string oracleDriver, string searchUrl, int searchPort, string searchDir);

    /// <summary>
    /// Points a repository at another database through connString; options select how the change is
    /// made.
    /// </summary>
    void ChangeDatabase(string repositoryName, string connString, ChangeDatabaseOption options);

    /// <summary>
    /// <para>Respond <see langword="true"/> if the application is running as administrator and the user is logged into that server.
    /// <see langword="False"/> otherwise.</para>
    /// <para>User authentication determines the native UserIdentity is set to a valid user account.
    /// If the identity is set to SYSTEM the result will be false since the identity cannot be established.
    /// Setting identities requires one of these conditions is true:</para>
    /// <para>
    /// 1. Application is running under SYSTEM account and WMI is unable to determine the user.
    /// <para>
    /// 2. Application is running under SYSTEM account and the SecurePort is not set (>0).
    /// Note: this would also map the SYSTEM account to the account granted network access in IIS.
    /// If that account happens to be NETWORK SERVICE, the account would appear as MACHINENAME$.
    /// <para>
    /// Host OS Windows Server 2008 R2 - SQL server claims User Identity of MACHINENAME$ does not exist in the context of the database but reports RepositoryAdminstrator.IsAuthorized() == true.
    /// Addressed in Obnevio 9.0.1.
    /// </para>
    /// </para>
    /// 3. Application running under impersonation token. Set impersonation with the ImpersonationContext class.
    /// </summary>
    bool CheckHasAdministratorAccess();

    /// <summary>
    /// Creates a repository from the settings held in data.
    /// </summary>
    void CreateRepository(RepositoryProperties data);

    /// <summary>
    /// Creates a repository from explicit settings; createDatabase selects whether the database is
    /// created too, and volumeName and volumePath name its first volume.
    /// </summary>
    void CreateRepository(string repositoryName, SqlDbmsType dbmsType, string dataSource, string sqlDatabaseName, string sqlUserId, string sqlPassword, string repositoryPath, string oracleDriver, string searchUrl, int searchPort, string searchDir, string volumeName, string volumePath, bool createDatabase);

    /// <summary>
    /// Tenant form of CreateRepository taking the settings in data.
    /// </summary>
    void CreateRepositoryForTenant(int tenantID, RepositoryProperties data);

    /// <summary>
    /// Tenant form of the explicit-settings CreateRepository overload.
    /// </summary>
    void CreateRepositoryForTenant(int tenantID, string repositoryName, SqlDbmsType dbmsType, string dataSource, string sqlDatabaseName, string sqlUserId, string sqlPassword, string repositoryPath, string oracleDriver, string searchUrl, int searchPort, string searchDir, string volumeName, string volumePath, bool createDatabase);

    /// <summary>
    /// Deletes a repository; options decide what is removed along with the registration.
    /// </summary>
    void DeleteRepository(string repositoryName, Obnevio.RepositoryAccess.Admin.DeleteRepositoryOptions options);

    /// <summary>
    /// Removes the timestamp authority registered under name.
    /// </summary>
    void DeleteTimeStampAuthority(string name);

    /// <summary>
    /// Detaches a repository from this server without deleting it; options tune the detach.
    /// </summary>
    void DetachRepository(string repositoryName, Obnevio.RepositoryAccess.Admin.DetachRepositoryOptions options);

    /// <summary>
    /// Fills adminDB with the server administrators.
    /// </summary>
    void GetAdministrators(Obnevio.RepositoryAccess.Admin.ServerAdminDatabase adminDB);

    /// <summary>
    /// Returns every timestamp authority registered on the server.
    /// </summary>
    ServerTimeStampAuthorityCollection GetAllTimeStampAuthorities();

    /// <summary>
    /// Returns database details for the named repository.
    /// </summary>
    DatabaseInfo GetDatabaseInfo(string repositoryName);

    /// <summary>
    /// Enumerates all sessions on the server with the default fields.
    /// </summary>
    ServerSessionInfoReader EnumSessions();

    /// <summary>
    /// Return all of the sessions associated to this tenant
    /// </summary>
    /// <param name="tenantID">ID of the tenant that you want to retrieve the sessions for</param>
    /// <returns>Returns the sessions associated to the given tenant</returns>
    ServerSessionInfoReader EnumSessions(int tenantID);

    /// <summary>
    /// Return the requested fields associated with the given tenant
    /// </summary>
    /// <param name="tenantID">ID of the tenant that you want to retrieve the sessions for</param>
    /// <param name="fields">Fields that you want to retrieve for each session</param>
    /// <returns>Returns the requested fields for each session that this tenant owns</returns>
    ServerSessionInfoReader EnumSessions(int tenantID, SessionInfoFields fields);

    /// <summary>
    /// Enumerates all sessions, returning only the requested fields.
    /// </summary>
    ServerSessionInfoReader EnumSessions(SessionInfoFields fields);

    /// <summary>
    /// Returns details of one session, looked up by its integer ID.
    /// </summary>
    SessionInfo GetSessionInfo(int sessionId);

    /// <summary>
    /// Gets the timestamp authority details with the specified name if one exists or null otherwise.
    /// </summary>
    ServerTimeStampAuthority GetTimeStampAuthority(string name);

    /// <summary>
    /// Brings a registered repository online.
    /// </summary>
    void MountRepository(string repositoryName);

    /// <summary>
    /// Moves a repository to targetName; sourceName and cordonNewNode are optional, and
    /// cordonNewNode appears to cordon the new node.
    /// </summary>
    void ReassignRepository(string repositoryName, string targetName, [System.Runtime.InteropServices.Optional] string sourceName, [System.Runtime.InteropServices.Optional] bool cordonNewNode);

    /// <summary>
    /// Reloads the server properties from the server, replacing the values held locally.
    /// </summary>
    void Refresh();

    /// <summary>
    /// Lists the repositories registered on this server.
    /// </summary>
    RepositoryRegistrationCollection GetRepositories();

    /// <summary>
    /// Revokes server administrator rights from the given account.
    /// </summary>
    void RemoveAdministrator(LFIdentityReference account);

    /// <summary>
    /// Writes changed settable properties back to the server.
    /// </summary>
    void Save();

    /// <summary>
    /// Ends the session with the given ID.
    /// </summary>
    void TerminateSession(int sessionId);

    /// <summary>
    /// Takes a repository offline; options control how this is done.
    /// </summary>
    void UnmountRepository(string repositoryName, Obnevio.RepositoryAccess.Admin.UnmountRepositoryOptions options);

    /// <summary>
    /// Reverses CordonNode.
    /// </summary>
    void UncordonNode();

    /// <summary>
    /// Marks this node as cordoned.
    /// </summary>
    void CordonNode();
}
