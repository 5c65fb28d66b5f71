using Obnevio.RepositoryAccess.Audit;
using Obnevio.SecurityTokenService;
using MileVia.Security.Principal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Represents an authenticated connection to a Obnevio repository server.
/// </summary>
/// <remarks>
/// The client library begins a session with a repository server by calling the Session.LogIn method. Authentication may
/// occur by using the user's Operating System user name and password via impersonation or by a Obnevio user name and
/// password combination. Calls from an instance of RepositoryAccess.ISession are issued against the specified Server and
/// RepositoryRegistration objects specified by the RepositoryAccess.IServer.Connection property. Session state is preserved
/// via cookies stored on the client machine. When session terminates, it calls the Session.LogOut method to end its
/// session.
/// <para>The maximum number of concurrent sessions for an instance of RepositoryAccess.IServerConnection is dependant on
/// the Obnevio user's license. Prior to version 8.0, there limit is four for Named User and ten for Concurrent
/// Sessions licenses.</para>
/// </remarks>
public interface ISession : IDisposable
{
    /// <summary>
    /// Causes an active session process to switch between a Surrogate (Writer) and a Retrieval (Reader) operation mode.
    /// </summary>
    bool IsReadOnly { get; set; }

    /// <summary>
    /// Gets the GUID of the connected session.
    /// </summary>
    /// <remarks>The Session ID is the global identifier for an active client connection. This value can be used to track
    /// the operation of a client across server-side processes.</remarks>
    Guid Guid { get; }

    /// <summary>
    /// Gets the identifier of the connected session.
    /// </summary>
    int Id { get; }

    /// <summary>
    /// Gets or sets a value indicating whether an instance of RepositoryAccess.IServerConnection should be automatically
    /// reestablished when the client receives a disconnect or kick event from the server.
    /// </summary>
    bool AutoReconnect { get; set; }

    /// <summary>
    /// Gets or sets the GUID of the application calling EstablisheSession().
    /// </summary>
    string ApplicationId { get; set; }

    /// <summary>
    /// Gets or sets the application name of the application calling EstablisheSession().
    /// </summary>
    string ApplicationName { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether authorizations have been specified for this session allowing an individual to operate
    /// under a system account.
    /// </summary>
    bool CanShareLicense { get; set; }

    /// <summary>
    /// Gets a bit field indicating which auditable events on the server are being audited.
    /// </summary>
    AuditClasses FailureAuditMask { get; }

    /// <summary>
    /// Gets the FeatureRights of the client for the server to which the session is connected..
    /// </summary>
    FeatureRights FeatureRights { get; }

    /// <summary>
    /// Returns <see langword="true"/> if there are any changes to the fields changed but not saved yet.
    /// </summary>
    bool HasPendingChanges { get; }

    /// <summary>
    /// Gets the path of the workstation on which the connected session is running.
    /// </summary>
    /// <remarks>The return value is a UNC path containing the NetBIOS machine name followed by the name of the shared folder
    /// referencing the client's C drive.</remarks>
    string HostName { get; }

    /// <summary>
    /// Gets a value indicating whether the workstation is a member of a domain that is trusted by the machine running the
    /// server.
    /// </summary>
    bool IntegratedSecurity { get; }

    /// <summary>
    /// Gets a value indicating whether the session with the server is fully authenticated.
    /// </summary>
    bool IsAuthenticated { get; }

    /// <summary>
    /// When true, data exchanged in this session is compressed.
    /// </summary>
    bool IsCommunicationCompressed { get; set; }

    /// <summary>
    /// Gets a value indicating whether the session with the server is active.
    /// </summary>
    bool IsConnected { get; }

    /// <summary>
    /// Gets a value indicating whether the session is safety encrypted.
    /// </summary>
    bool IsSecure { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether a requests passed over an active session should automatically reset the
    /// inactivity timeout value.
    /// </summary>
    /// <remarks>When this property is true, requests will reset the inactivity timer, preventing the session
    /// connection from prematurely timing out.</remarks>
    bool KeepAlive { get; set; }

    /// <summary>
    /// Gets the date and time in local time zone when the last authenticated logon user established the session.
    /// </summary>
    DateTime LastLogIn { get; }

    /// <summary>
    /// Gets the date and time in UTC time zone when the last authenticated logon user established the session.
    /// </summary>
    DateTime LastLogInUtc { get; }

    /// <summary>
    /// Gets the date and time in the local time time zone when the last authenticated logon user terminated the session.
    /// </summary>
    DateTime LastLogOut { get; }

    /// <summary>
    /// Gets the date and time in UTC time zone when the last authenticated logon user terminated the session.
    /// </summary>
    DateTime LastLogOutUtc { get; }

    /// <summary>
    /// Gets a LFSecurityIdentifier object representing the identity, specifically the user account and the name of the account
    /// domain, of the Windows user who established the session.
    /// </summary>
    LFSecurityIdentifier LFUserIdentity { get; }

    /// <summary>
    /// Gets the session locale specifying the cultural preferences, language and sublanguage together with calendar
    /// information and country/region.
    /// </summary>
    CultureInfo Locale { get; }

    /// <summary>
    /// Gets the date and time in local time zone at which the logged on user establishes a authenticated and authorize-level
    /// session with the server instance.
    /// </summary>
    /// <remarks>This value is update on the server.</remarks>
    DateTime LogInTime { get; }

    /// <summary>
    /// Gets the date and time in UTC time zone at which the logged on user establishes a authenticated and authorize-level
    /// session with the server instance.
    /// </summary>
    /// <remarks>This value is update on the server.</remarks>
    DateTime LogInTimeUtc { get; }

    /// <summary>
    /// Gets the OS user name of the client that authenticates with the server.
    /// </summary>
    string OSUserName { get; }

    /// <summary>
    /// Number of days before password expiry at which a warning is due.
    /// </summary>
    int PasswordExpirationWarningDays { get; }

    /// <summary>
    /// True when the password for this login has expired.
    /// </summary>
    bool PasswordHasExpired { get; }

    /// <summary>
    /// Gets a FeatureRights mask indicating which admin operations a client has.
    /// </summary>
    Privileges Privileges { get; }

    /// <summary>
    /// Host name of the workstation as reported, before the UNC formatting used by HostName.
    /// </summary>
    string RawHostName { get; }

    /// <summary>
    /// Gets the repository registration against which calls will be issued.
    /// </summary>
    IRepositoryRegistration Repository { get; }

    /// <summary>
    /// Gets a struct containing property information about the SSL certificate that the repository server is presenting to the
    /// client.
    /// </summary>
    /// <remarks>This property exists to enable presentation of certificate data, for all other purposes use
    /// <see cref="IsSecure"/>.</remarks>
    CertificateInfo ServerCertificateInfo { get; }

    /// <summary>
    /// Gets the version number of the repository server to which the session is connected.
    /// </summary>
    string ServerVersion { get; }

    /// <summary>
    /// Gets the version number of the repository server to which the session is connected down-converted to a single integer.
    /// </summary>
    /// <remarks> The most significant byte, or leftmost two digits, of the value represents the major version. The least
    /// significant byte, or rightmost two digits, represents the minor version. </remarks>
    int ServerVersionNumber { get; }

    /// <summary>
    /// Gets a bit field indicating the active auditable events on the server.
    /// </summary>
    AuditClasses SuccessAuditMask { get; }

    /// <summary>
    /// Gets a list of features supported by the server to which the session has been connected.
    /// </summary>
    ReadOnlyCollection<string> SupportedFeatures { get; }

    /// <summary>
    /// Gets the repository session's time zone offset to UTC time.
    /// </summary>
    TimeZoneInfo TimeZone { get; }

    /// <summary>
    /// Gets a SecurityIdentifier object representing the identity, specifically the user account and the name of the account
    /// domain, of the Windows user who established the session.
    /// </summary>
    /// <remarks> This property temporarily remains unchanged. Use <see cref="LFUserIdentity"/> to be cross
    /// platform. </remarks>
    SecurityIdentifier UserIdentity { get; }

    /// <summary>
    /// Gets the OS user identity associated with an active repository session.
    /// </summary>
    string UserName { get; }

    /// <summary>
    /// Selects whether standard verbs are used for requests in this session.
    /// </summary>
    bool UseStandardVerbs { get; set; }

    /// <summary>
    /// Raised when a log in completes.
    /// </summary>
    event Session.LogInEventHandler LogInEvent;

    /// <summary>
    /// Raised when a log out completes.
    /// </summary>
    event Session.LogOutEventHandler LogOutEvent;

    /// <summary>
    /// Adds the named quirk to this session's behavior.
    /// </summary>
    void AddSessionQuirk(string quirkName);

    /// <summary>
    /// Changes the password of the repository user logged in; oldPassword must match the current
    /// one.
    /// </summary>
    void ChangePassword(string oldPassword, string newPassword);

    /// <summary>
    /// Closes the session and releases its connection.
    /// </summary>
    void Close();

    /// <summary>
    /// Connects to the repository without logging in; a LogIn call is still needed.
    /// </summary>
    void Connect(RepositoryRegistration repository);

    /// <summary>
    /// This method discards any changes that were saved but not saved yet. And it updates the local context with the latest
    /// shared context.
    /// </summary>
    /// <remarks> Once discarded there is no way to get back the old property field values unless done manually. By default
    /// this method is called when save fails.</remarks>
    void Discard();

    /// <summary>
    /// Retrieves a TagInfoReader that allows for secure enumeration of all Tags on the repository for which the logged in
    /// user's group is authorized
    /// </summary>
    TagInfoReader EnumAuthorizedTags();

    /// <summary>
    /// Enumerates the personal stamps of the user logged in.
    /// </summary>
    StampInfoReader EnumPersonalStamps();

    /// <summary>
    /// Retrieves a list a variable's names and type from a session.
    /// </summary>
    /// <returns>a list of <see cref="SessionVariable"/></returns>
    IEnumerable<SessionVariable> GetAllVariables();

    /// <summary>
    /// Gets the list of Reason Prompts Reason IDs for all Reason Prompts that are enabled and in effect for the
    /// requested Audit Event Type that is logged by this session.
    /// </summary>
    /// <returns>
    /// A collection of Reason IDs and corresponding Audit Event Types, encapsulated in
    /// Tuple&lt;ReasonPromptID, Audit Event Type&gt;.
    /// </returns>
    ReadOnlyCollection<Tuple<int, AuditEventType>> GetAuditReasons();

    /// <summary>
    /// Get's access to the repository delegated access token which is a credential enabling the bearer to access the repository.
    /// </summary>
    /// <param name="expiration">The date after which the token will not be accepted by the server.</param>
    /// <param name="maxUses">The number of uses allowed before the token expires. Zero is unlimited.</param>
    /// <param name="privMask">The more elevated privilege to allow when using this token.</param>
    /// <param name="readOnly">A value indicating whether or not the token will be restricted to access the repository in
    /// read-only mode.</param>
    /// <returns>An IDelegatedAccessToken instance representing the results of the operation or <see langword="null"/> if a failure occurred.</returns>
    DelegatedAccessToken GetDelegatedAccessToken(DateTime expiration, int maxUses, Privileges privMask, bool readOnly);

    /// <summary>
    /// Returns the Windows group identities of the session user.
    /// </summary>
    SecurityIdentifierCollection GetGroupIdentities();

    /// <summary>
    /// Serializes the connection so it can be restored; earliestVersion is the oldest version
    /// expected to read it.
    /// </summary>
    object GetSerializedConnection(double earliestVersion);

    /// <summary>
    /// Byte-array form of GetSerializedConnection.
    /// </summary>
    byte[] GetSerializedConnectionAsByteArray(double earliestVersion);

    /// <summary>
    /// String form of GetSerializedConnection.
    /// </summary>
    string GetSerializedConnectionString(double earliestVersion);

    /// <summary>
    /// Returns the locale settings of this session.
    /// </summary>
    ISessionLocale GetSessionLocale();

    /// <summary>
    /// Returns the value of the named session variable.
    /// </summary>
    object GetVariable(string name);

    /// <summary>
    /// Returns the watermarks defined for the repository.
    /// </summary>
    WatermarkCollection GetWatermarks();

    /// <summary>
    /// Checks whether the logged in user has all of the feature rights from the selected ones.
    /// </summary>
    /// <param name="fr">The feature rights.</param>
    /// <returns>True, if the user has all feature rights; otherwise, false.</returns>
    bool HasAllFeatureRights(FeatureRights fr);

    /// <summary>
    /// True only if the user holds every privilege in pr.
    /// </summary>
    bool HasAllPrivileges(Privileges pr);

    /// <summary>
    /// Checks whether the logged in user has the given feature rights.
    /// </summary>
    /// <param name="fr">The feature rights mask.</param>
    /// <returns>True, if the user has the feature rights; otherwise, false.</returns>
    bool HasAnyFeatureRights(FeatureRights fr);

    /// <summary>
    /// True if the user holds at least one privilege in pr.
    /// </summary>
    bool HasAnyPrivileges(Privileges pr);

    /// <summary>
    /// Cross-platform form of GetGroupIdentities.
    /// </summary>
    LFSecurityIdentifierCollection LFGetGroupIdentities();

    /// <summary>
    /// Logs in to the repository already set using the current identity.
    /// </summary>
    void LogIn();

    /// <summary>
    /// Logs in to the given repository using the current identity.
    /// </summary>
    void LogIn(RepositoryRegistration repository);

    /// <summary>
    /// Logs in to the given repository using a Security Token Service ticket.
    /// </summary>
    void LogIn(RepositoryRegistration repository, ITicket ticket);

    /// <summary>
    /// Logs in with a repository user name and password.
    /// </summary>
    void LogIn(string userName, string password);

    /// <summary>
    /// Logs in to the given repository with a repository user name and password.
    /// </summary>
    void LogIn(string userName, string password, RepositoryRegistration repository);

    /// <summary>
    /// Ends the authenticated session; LogOutEvent is raised.
    /// </summary>
    void LogOut();

    /// <summary>
    /// Writes pending property changes to the server; on failure Discard is called by default.
    /// </summary>
    void Save();

    /// <summary>
    /// Sets a session variable, replacing any value held under that name.
    /// </summary>
    void SetVariable(string name, object value);

    /// <summary>
    /// Removes every session variable.
    /// </summary>
    void UnsetAllVariables();

    /// <summary>
    /// Removes one session variable.
    /// </summary>
    void UnsetVariable(string name);
}
