using System;
using System.Security;
using System.Globalization;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
    /// <summary>This type represents a Obnevio repository registration and is used when 
    /// creating a new Session object.</summary>
    /// <example>
    /// The following JScript sample creates repository registrations for 
    /// repositories stored on the same server machine. The second repository is hosted on a non-default port.
    /// <code>
    /// var registration = new ActiveXObject("LFRepositoryAccess.RepositoryRegistration");
    /// registration.ServerName = 'localhost';
    ///
    /// registration.Name = 'repository';
    /// var session = new ActiveXObject("LFRepositoryAccess.Session");
    /// try {
    ///     session.SetConnectionInfo2(registration, 'username', 'password');
    /// }
    /// catch (e) { 
    ///    // Failed to connect because Obnevio Server was not running.
    /// }
    ///
    /// registration.name = 'secondRepository';
    /// registration.Port = 8080;
    /// var session2 = new ActiveXObject("LFRepositoryAccess.Session");
    /// try {
    ///     session2.SetConnectionInfo2(registration, 'username', 'password');
    /// }
    /// catch (e) { 
    ///    // Failed to connect because Obnevio Server was not running.
    /// }
    /// </code>
    /// Visual Basic sample code can be found at
    /// <see cref="T:Obnevio.RepositoryAccess.SessionFactory"/>.
    /// </example>
    [SerializableAttribute()]
    public class RepositoryRegistration : ISerializable, IRepositoryRegistration
    {
        /// <summary>The default unsecured listening port used by Obnevio Server to accept incoming connections from this library. 
        /// The default value for this constant is 80.</summary>
        public const int DEFAULT_PORT = 80;
        /// <summary>The default secure listening port used by Obnevio Server to accept incoming TLS connections from this library. 
        /// The default value for this constant is 443.</summary>
        public const int DEFAULT_SECURE_PORT = 443;

        //
        // Private data.
        //
        private String lfsName;
        private String repoName;
        private String idnRepoName;
        private Int32 listeningPort;
        private Int32 notifyPort;
        private Int32 sslPort;
        private Server lfs;
        private bool tls;

        private IRepositoryRegistration Interface
        {
            get
            {
                return (IRepositoryRegistration)this;
            }
        }

        /// <summary>The name of the repository.</summary>
        /// <value>The default value is <c>"default"</c>.</value>
        /// <exception cref="T:System.ArgumentException">
        /// The value was <c>null</c> or an empty string.
        /// </exception>
        public String Name
        {
            get
            {
                return repoName;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("Repository name cannot be null or empty.", "value");
                }
                repoName = value;
                idnRepoName = null;
            }
        }

        /// <summary>The name of the server machine on which Obnevio Server is running.</summary>
        /// <value> The default value is <c>"localhost"</c>.</value>
        /// <exception cref="T:System.ArgumentException">
        /// The value was <c>null</c> or an empty string.
        /// </exception>
        public String ServerName
        {
            get
            {
                return lfsName;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("Server name cannot be null or empty.", "value");
                }
                if (lfsName != value)
                {
                    lfsName = value;
                    // Clearing the cached server makes the next GetServer call rebuild it from the
                    // new name.
                    lfs = null;
                }
            }
        }

        /// <summary>The unsecured listening port Obnevio Server uses to accept incoming connections.</summary>
        /// <value>The default value is <c>DEFAULT_PORT</c> (80).</value>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// The value is less than zero or greater than 65535.
        /// </exception>
        public Int32 Port
        {
            get
            {
                return listeningPort;
            }
            set
            {
                if (value < 0 || value > 65535)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (value != listeningPort)
                {
                    listeningPort = value;
                    // A different port drops the cached server so GetServer connects with the new
                    // value; setting the same port keeps it.
                    lfs = null;
                }
            }
         }

        /// <summary>The secure listening port Obnevio Server uses to accept incoming TLS connections.</summary>
        /// <value>The default value is <c>DEFAULT_SECURE_PORT</c> (443).</value>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// The value is less than zero or greater than 65535.
        /// </exception>
        public Int32 SecurePort
        {
            get
            {
                return sslPort;
            }
            set
            {
                if (value < 0 || value > 65535)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (value != sslPort)
                {
                    sslPort = value;
                    // Any change to the secure port also drops the cached server, even while
                    // UseTls is false.
                    lfs = null;
                }
            }
        }

        /// <summary>The port used to listen for notifications sent from Obnevio Server.</summary>
        /// <value>The default value is <c>5051</c>.</value>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// The value is less than zero or greater than 65535.
        /// </exception>
        public Int32 NotificationsPort
        {
            get
            {
                return notifyPort;
            }
            set
            {
                if (value < 0 || value > 65535)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                // This port is not part of the cached server, so changing it leaves lfs alone.
                notifyPort = value;
            }
        }

        /// <summary>Whether to use Transport Layer Security to communicate with the server.</summary>
        /// <value>If this property is <c>true</c>, Transport Layer Security (TLS) is used.</value>
        /// <remarks>When this property is changed to <c>false</c>, the value of property <c>Port</c> is used 
        /// when creating a connection to the server. When this property is <c>true</c>, <c>SecurePort</c> 
        /// is used instead.</remarks>
        public Boolean UseTls
        {
            get
            {
                return tls;
            }
            set
            {
                if (value != tls)
                {
                    tls = value;
                    // Switching between Port and SecurePort changes how the server is reached, so
                    // the cached server is dropped.
                    lfs = null;
                }
            }
        }

        /// <overloads>
        /// <summary>Creates an instance of a <c>RepositoryRegistration</c> object.</summary>
        /// </overloads>
        /// <summary>Creates an instance of the <c>RepositoryRegistration</c> class 
        ///           with default client side connection properties.</summary>
        public RepositoryRegistration()
            : this("localhost", "default", DEFAULT_PORT, DEFAULT_SECURE_PORT)
        {
        }

        /// <summary>Creates an instance of the <c>RepositoryRegistration</c> class 
        ///          with the Obnevio Server name and repository name set.</summary>
        /// <param name="serverName">The name of the server machine.</param>
        /// <param name="name">The name of the repository.</param>
        public RepositoryRegistration(String serverName, String name)
        {
            if (String.IsNullOrEmpty(serverName))
            {
                throw new ArgumentException("Server name cannot be null or empty.", "serverName");
            }
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Repository name cannot be null or empty.", "name");
            }
            // ParseHostName also returns a port found in serverName through listeningPort, with -1
            // meaning none was given.
            lfsName = ProtocolUtil.ParseHostName(serverName, out listeningPort);
            if (lfsName == null)
            {
                throw new ArgumentException("Invalid server host name.", "serverName");
            }
            // With no port in serverName the plain port falls back to DEFAULT_PORT; a port given
            // in the name wins.
            if (listeningPort == -1)
            {
                listeningPort = DEFAULT_PORT;
            }
            sslPort = DEFAULT_SECURE_PORT;
            notifyPort = 5051;
            repoName = name;
        }

        /// <summary>Creates an instance of a <c>RepositoryRegistration</c> object
        ///          with all data members set.</summary>
        /// <param name="serverName">The name of the server machine.</param>
        /// <param name="name">The name of the repository.</param>
        /// <param name="port">The unsecured port number.</param>
        /// <param name="securePort">The secure port number.</param>
        public RepositoryRegistration(String serverName, String name, Int32 port, Int32 securePort)
        {
            if (String.IsNullOrEmpty(serverName))
            {
                throw new ArgumentException("Server name cannot be null or empty.", "serverName");
            }
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Repository name cannot be null or empty.", "name");
            }
            if (port < 0 || port > 65535)
            {
                throw new ArgumentOutOfRangeException("port");
            }
            if (securePort < 0 || securePort > 65535)
            {
                throw new ArgumentOutOfRangeException("securePort");
            }
            listeningPort = port;
            sslPort = securePort;
            notifyPort = 5051;
            // This overload stores serverName as given and does not parse a port out of it, unlike
            // the two-argument constructor.
            lfsName = serverName;
            repoName = name;
        }

        /// <summary>Creates an instance of a <c>RepositoryRegistration</c> class
        ///          to hold registration information for the repository that the 
        ///          <c>Server</c> object's <c>CurrentRepository</c> represents.</summary>
        /// <param name="server">The <c>Server</c> object whose <c>CurrentRepository</c> 
        ///                      will be set to the repository to be registered.</param>
        /// <param name="name">The name of the repository.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// The <paramref name="server"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="T:System.ArgumentException">
        /// The <paramref name="name"/> is <c>null</c> or an empty string.
        /// </exception>
        /// <exception cref="T:Obnevio.RepositoryAccess.ObnevioRepositoryException">
        /// The connection to the server is closed or the server's
        /// <c>ProductVersion</c> property is not set.
        /// </exception>
        /// <exception cref="T:Obnevio.RepositoryAccess.WebServiceConnectionExpired">
        /// The session ID has expired or is invalid.
        /// </exception>
        [System.Security.SecurityCritical]
        public RepositoryRegistration(Server server, String name)
        {
            if (server == null) throw new ArgumentNullException("server");
            if (String.IsNullOrEmpty(name)) throw new ArgumentException("Repository name cannot be null or empty.", "name");
            // The server's ports and TLS flag are copied below, so an incomplete server is
            // refreshed first.
            if (!server.IsComplete)
            {
                server.Refresh();
            }

            // lfs is set before UseTls; UseTls clears lfs only when the value differs from tls,
            // which is still false here, so a secure server clears it and GetServer later builds a
            // new one.
            lfs = server;
            lfsName = server.Name;
            repoName = name;
            UseTls = server.IsConnectionSecure; 
            listeningPort = server.Port;
            sslPort = server.SecurePort;
            notifyPort = server.NotificationsPort;
        }

        /// <summary>Returns an unmodifiable <c>Server</c> object representing a Obnevio Server.</summary>
        /// <returns>Returns an unmodifiable <c>Server</c> object representing a 
        ///          Obnevio Server specified in the <c>RepositoryRegistration</c> object hosting the repository.
        /// </returns>
        public Server GetServer()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The server is built and refreshed once and reused until a connection property
            // changes.
            if (lfs == null)
            {
                lfs = new Server(ServerName, Port, SecurePort);
                // TLS is set before RefreshViaHttp so the refresh uses the chosen port and
                // protocol.
                lfs.IsConnectionSecure = UseTls;
                lfs.RefreshViaHttp();
            }
            return lfs;
        }

        /// <exclude />
        protected RepositoryRegistration(SerializationInfo info, StreamingContext context)
        {
            // lfs is not serialized; after deserialization GetServer builds a new server on first
            // use.
            lfsName = (String)info.GetValue("ServerName", typeof(String));
            repoName = (String)info.GetValue("RepositoryName", typeof(String));
            // The key names here must match those written in GetObjectData.
            UseTls = (Boolean)info.GetValue("UseTLS", typeof(Boolean));
            listeningPort = (Int32)info.GetValue("ListeningPort", typeof(Int32));
            sslPort = (Int32)info.GetValue("SSLPort", typeof(Int32));
            notifyPort = (Int32)info.GetValue("NotifyPort", typeof(Int32));
        }

        /// <exclude />
        [System.Security.SecurityCritical]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ServerName", lfsName);
            info.AddValue("RepositoryName", repoName);
            info.AddValue("UseTLS", UseTls);
            info.AddValue("ListeningPort", listeningPort);
            info.AddValue("SSLPort", sslPort);
            info.AddValue("NotifyPort", notifyPort);
        }

        /// <summary>
        /// The ASCII form is cached on first use; the Name setter clears idnRepoName, so a
        /// later rename maps the new name.
        /// </summary>
        internal string GetIdnName()
        {
            if (idnRepoName == null)
            {
                IdnMapping idnMapping = new IdnMapping();
                // IdnMapping.GetAscii throws ArgumentException for names it cannot map.
                idnRepoName = idnMapping.GetAscii(this.repoName);
            }
            return idnRepoName;
        }

        string IRepositoryRegistration.GetIdnName()
        {
            return GetIdnName();
        }
    }
}
