using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Principal;
using System.Xml;
using MileVia;
using MileVia.Repository.RepositoryAccess.LowLevel;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides properties that can be used to retrieve information about a session.
    /// </summary>
    [Serializable]
    public sealed class SessionInfo
    {
        // Fields
        private string repositoryName;
        private string appName;

        private bool serverSession;
        private bool readOnly;
        private bool shareable;
        private bool passwordExpired;

        private int sessionId;
        private int passwordExpireDays;

        private string userName;
        [NonSerialized]
        private LFIdentityReference userIdent;
        private string clientHost;

        internal DateTime lastActivity;
        internal DateTime logOnTime;
        internal DateTime lastLogon;
        internal DateTime lastLogout;

        private List<LongOperation> operations = new List<LongOperation>();

        internal SessionInfo()
        {
        }

        /// <summary>
        /// The reader is expected to be positioned inside a sess element in the CR namespace;
        /// parsing consumes it up to that element's end tag.
        /// </summary>
        internal SessionInfo(XmlReader reader, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            FromXml(reader, session);
        }

        // Properties

        /// <summary>
        /// Gets the name of the repository to which your Obnevio client application is connected.
        /// </summary>
        public string RepositoryName
        {
            get { return repositoryName; }
            internal set { repositoryName = value; }
        }

        /// <summary>
        /// Gets the application name associated with your Obnevio client application's
        /// Obnevio Server session.
        /// </summary>
        public string ApplicationName
        {
            get { return appName; }
            internal set { appName = value; }
        }

        /// <summary>
        /// Gets the name of the client host running your Obnevio client application.
        /// </summary>
        public string ClientHostName
        {
            get { return clientHost; }
            internal set { clientHost = value; }
        }

        /// <summary>
        /// Gets the raw host name of the client running your Obnevio client application.
        /// </summary>
        public string RawHostName { get; private set; }

        /// <summary>
        /// Gets the value indicating whether the session is a server session.
        /// </summary>
        public bool IsServerSession
        {
            get { return serverSession; }
        }

        /// <summary>
        /// Gets whether the session is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return readOnly; }
            internal set { readOnly = value; }
        }

        /// <summary>
        /// Gets whether the client application is connecting to an authenticating Obnevio Server instance.
        /// </summary>
        public bool IsSecure { get; private set; }

        /// <summary>
        /// Gets whether the session allows other clients to share the connection.
        /// </summary>
        public bool CanShareLicense
        {
            get { return shareable; }
            internal set { shareable = value; }
        }

        /// <summary>
        /// Gets the unique key identifying the Obnevio Server session.
        /// </summary>
        public int SessionId
        {
            get { return sessionId; }
            internal set { sessionId = value; }
        }

        /// <summary>
        /// Gets the Obnevio user name associated with your Obnevio client application's
        /// Obnevio Server session.
        /// </summary>
        public string UserName
        {
            get
            {
                // Falls back to the Windows account name when the server sent no repository user
                // name, so a session without a user name still shows who owns it.
                if (string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(OSUserName))
                {
                    return OSUserName;
                }

                return userName;
            }
            internal set { userName = value; }
        }

        /// <summary>
        /// Gets the IdentityReference associated with your Obnevio client applications
        /// Obnevio Server session.
        /// </summary>
        public LFIdentityReference LFUserIdentity
        {
            get { return userIdent; }
            internal set { userIdent = value; }
        }

        /// <summary>
        /// Gets IdentityReference associated with your Obnevio client applications
        /// Obnevio Server session.
        /// </summary>
        public IdentityReference UserIdentity
        {
            // Returns null when no sid element was read or the object was deserialized, because
            // userIdent is then null.
            get { return userIdent != null ? userIdent.ConvertToIdentityReference() : null; }
            internal set { userIdent = LFIdentityReference.ConvertToLFIdentityReference(value); }
        }

        /// <summary>
        /// Gets the value indicating the last time the session was active.
        /// </summary>
        public DateTime LastActivity
        {
            get
            {
                // DateTime.MinValue marks a time the server did not send or that could not be
                // parsed. It is returned unchanged, so it is never shifted by the local offset
                // into a different value.
                if (lastActivity == DateTime.MinValue)
                {
                    return lastActivity;
                }

                return lastActivity.ToLocalTime();
            }
        }

        /// <summary>
        /// Gets the value indicating the last time the session was active.
        /// </summary>
        public DateTime LastActivityUtc
        {
            get { return lastActivity; }
        }

        /// <summary>
        /// Gets the date and time that the session was started.
        /// </summary>
        public DateTime LogInTime
        {
            get
            {
                // MinValue means unknown and is returned as is rather than converted to local
                // time.
                if (logOnTime == DateTime.MinValue)
                {
                    return logOnTime;
                }

                return logOnTime.ToLocalTime();
            }
        }

        /// <summary>
        /// Gets the date and time that the session was started.
        /// </summary>
        public DateTime LogInTimeUtc
        {
            get { return logOnTime; }
        }

        /// <summary>
        /// Gets when the user last logged into the Obnevio repository.
        /// </summary>
        public DateTime LastLogon
        {
            get
            {
                // MinValue means unknown and is returned as is rather than converted to local
                // time.
                if (lastLogon == DateTime.MinValue)
                {
                    return lastLogon;
                }

                return lastLogon.ToLocalTime();
            }
        }

        /// <summary>
        /// Gets when the user last logged into the Obnevio repository.
        /// </summary>
        public DateTime LastLogonUtc
        {
            get { return lastLogon; }
        }

        /// <summary>
        /// Gets when the user last logged out of the Obnevio repository.
        /// </summary>
        public DateTime LastLogOff
        {
            get
            {
                // MinValue means unknown and is returned as is rather than converted to local
                // time.
                if (lastLogout == DateTime.MinValue)
                {
                    return lastLogout;
                }

                return lastLogout.ToLocalTime();
            }
        }

        /// <summary>
        /// Gets when the user last logged out of the Obnevio repository.
        /// </summary>
        public DateTime LastLogOffUtc
        {
            get { return lastLogout; }
        }

        /// <summary>
        /// Gets the value indicating whether the user's password has expired.
        /// </summary>
        public bool PasswordHasExpired
        {
            get { return passwordExpired; }
        }

        /// <summary>
        /// Gets the number of days before the user's password is expired, after which
        /// the user is notified that her password will expire.
        /// </summary>
        public int PasswordExpirationWarningDays
        {
            get { return passwordExpireDays; }
        }

        /// <summary>
        /// Gets information about long-running operations generated by a session.
        /// </summary>
        public IEnumerable<LongOperation> Tasks
        {
            get
            {
                // Hands back the live list, so a caller that casts it can change the session's
                // operations.
                return operations;
            }
        }

        /// <summary>
        /// Gets the Windows user account name associated with your Obnevio client
        /// application's Obnevio Server session.
        /// </summary>
        public string OSUserName { get; internal set; }

        /// <summary>
        /// Gets whether the session is associated with a NT Account.
        /// </summary>
        public bool IntegratedSecurity
        {
            // True whenever the server reported a non-empty Windows account name for the session.
            get { return !String.IsNullOrEmpty(OSUserName); }
        }

        private void FromXml(XmlReader reader, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Adding the namespace to the reader's name table returns the atomized instance, so
            // the checks below can compare NamespaceURI by reference instead of by string value;
            // the cast to object forces that reference comparison.
            object CRNamespace = reader.NameTable.Add("http://obnevio.com/namespaces/cr/");

            while (!reader.EOF)
            {
                // The closing sess element ends this session's data; the reader is left on that
                // end tag for the caller. Elements from other namespaces are skipped without being
                // read.
                if (reader.NodeType == XmlNodeType.EndElement &&
                    (object)reader.NamespaceURI == CRNamespace &&
                    reader.LocalName == "sess")
                    break;

                if (reader.NodeType == XmlNodeType.Element &&
                    (object)reader.NamespaceURI == CRNamespace)
                {
                    if (reader.LocalName == "sessid")
                        this.sessionId = XmlConvert.ToInt32(reader.ReadString());

                    else if (reader.LocalName == "username")
                        this.userName = reader.ReadString() ?? String.Empty;

                    else if (reader.LocalName == "repositoryname")
                        this.repositoryName = reader.ReadString() ?? String.Empty;

                    else if (reader.LocalName == "useragent")
                        this.appName = reader.ReadString() ?? String.Empty;

                    else if (reader.LocalName == "osusername")
                        this.OSUserName = reader.ReadString() ?? string.Empty;

                    else if (reader.LocalName == "hostname")
                        this.clientHost = reader.ReadString();

                    else if (reader.LocalName == "rawhostname")
                        this.RawHostName = reader.ReadString();

                    else if (reader.LocalName == "secure")
                        this.IsSecure = (reader.ReadString() == "T") ? true : false;

                    else if (reader.LocalName == "readonly")
                        this.readOnly = (reader.ReadString() == "T") ? true : false;

                    else if (reader.LocalName == "server-session")
                        this.serverSession = (reader.ReadString() == "T") ? true : false;

                    else if (reader.LocalName == "shared")
                        this.shareable = (reader.ReadString() == "T") ? true : false;

                    else if (reader.LocalName == "sid")
                        this.userIdent = new LFSecurityIdentifier(reader.ReadString());

                    else if (reader.LocalName == "logintime" &&
                        !reader.IsEmptyElement)
                    {
                        // The "r" format is RFC 1123 (for example "Sun, 15 Jun 2008 21:15:07
                        // GMT"), and AdjustToUniversal keeps the result in UTC. Text that does not
                        // parse becomes DateTime.MinValue, which the local-time getters treat as
                        // "not set". An empty element is skipped, so the field keeps its default.
                        if (!DateTime.TryParseExact(reader.ReadString(), "r", CultureInfo.InvariantCulture,
                            DateTimeStyles.AdjustToUniversal, out this.logOnTime))
                        {
                            this.logOnTime = DateTime.MinValue;
                        }
                    }

                    else if (reader.LocalName == "lastact" &&
                        !reader.IsEmptyElement)
                    {
                        if (!DateTime.TryParseExact(reader.ReadString(), "r", CultureInfo.InvariantCulture,
                            DateTimeStyles.AdjustToUniversal, out this.lastActivity))
                        {
                            this.lastActivity = DateTime.MinValue;
                        }
                    }

                    else if (reader.LocalName == "lastlogon" &&
                        !reader.IsEmptyElement)
                    {
                        if (!DateTime.TryParseExact(reader.ReadString(), "r", CultureInfo.InvariantCulture,
                            DateTimeStyles.AdjustToUniversal, out this.lastLogon))
                        {
                            this.lastLogon = DateTime.MinValue;
                        }
                    }

                    else if (reader.LocalName == "lastlogout" &&
                        !reader.IsEmptyElement)
                    {
                        if (!DateTime.TryParseExact(reader.ReadString(), "r", CultureInfo.InvariantCulture,
                            DateTimeStyles.AdjustToUniversal, out this.lastLogout))
                        {
                            this.lastLogout = DateTime.MinValue;
                        }
                    }

                    else if (reader.LocalName == "passwdexp")
                    {
                        string val = reader.ReadString();
                        // The server may report expiry as "1" or "T"; any other value, including
                        // an empty element, means the password has not expired.
                        this.passwordExpired = (val == "1" || val == "T") ? true : false;
                    }
                    else if (reader.LocalName == "passwdexpwarn" &&
                        !reader.IsEmptyElement)
                        this.passwordExpireDays = XmlConvert.ToInt32(reader.ReadString());

                    else if (reader.LocalName == "col" &&
                        !reader.IsEmptyElement)
                    {
                        // Walks the children of the col element until its closing tag. Unlike the
                        // outer loop, namespaces are compared by string value here, not by
                        // reference.
                        while (!reader.EOF)
                        {
                            // End of the collection element
                            if (reader.LocalName == "col" &&
                                reader.NodeType == XmlNodeType.EndElement &&
                                reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                                break;

                            // Deserialize contained session objects.
                            if (reader.LocalName == "opstatus" &&
                                reader.NamespaceURI == "http://obnevio.com/namespaces/cr/" &&
                                reader.NodeType == XmlNodeType.Element)
                            {
                                // Each long operation is bound to the session passed in, so the
                                // session given to the constructor has to outlive the operations
                                // read here.
                                LongOperation op = new LongOperation(session);
                                op.FromXml(reader);
                                operations.Add(op);
                            }

                            // Advances after every node, including right after an opstatus element
                            // has been read, so the node LongOperation.FromXml leaves the reader
                            // on is skipped before the next check.
                            reader.Read();
                        }
                    }
                }

                // Each branch that reads text leaves the reader past the element's content, so
                // this Read always advances; reading past the end sets EOF and stops the loop.
                reader.Read();
            }
        }
    }
}
