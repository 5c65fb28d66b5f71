/*
 * Exposes a repository session as an ADO.NET DbConnection, set up either from a connection string
 * parsed by LfConnectionStringBuilder or from an existing ISession. Setting a connection string
 * drops the stored session reference, and assigning a session clears the connection string and
 * builder, so Open takes one of two paths. With a builder, Open creates and logs in a new Session
 * and marks it owned; with only a session, it just checks that the session is authenticated.
 * Property getters prefer values from an authenticated session and fall back to the builder. Close
 * and Dispose raise StateChange and log out the session when it is owned or came from a connection
 * string, and GetSchema lists a fixed set of table names.
 */
using System;
using System.Data;
using System.Globalization;
using System.Data.Common;

namespace Obnevio.RepositoryAccess.Data
{
    /// <summary>
    /// Represents a connection to a repository
    /// </summary>
    public sealed class LfConnection : System.Data.Common.DbConnection, ICloneable, ILfConnection
    {
        /// <summary>
        /// table-description pairs supported.
        /// </summary>
        private static readonly string[][] tables = 
            {
                new string[]{"LF.entry", ""},
                new string[]{"LF.page", ""},
                new string[]{"LF.recycle_bin", ""},
                new string[]{"LF.volume", ""},

                new string[]{"LF.pset", ""},
                new string[]{"LF.prop_def", ""},
                new string[]{"LF.prop_value", ""},
                
                new string[]{"LF.link_def", ""},
                new string[]{"LF.entry_link", ""},
                
                new string[]{"LF.tag_def", ""},
                new string[]{"LF.entry_tag", ""},
                
                new string[]{"LF.annotation", ""},
                
                new string[]{"LF.trustee", ""},
                new string[]{"LF.trustee_attr", ""},
                new string[]{"LF.trustee_grp_list", ""},
                new string[]{"LF.win_trustee_grp_list", ""},

                new string[]{"LF.elect_type", ""},
                new string[]{"LF.Ldap_Allow", ""},
                new string[]{"LF.Ldap_Deny", ""},
                new string[]{"LF.Ldap_Server_Profiles", ""},

                new string[]{"LF.Cutoff", ""},
                new string[]{"LF.Cutoff_Events", ""},
                new string[]{"LF.Disp_Sched", ""},
                new string[]{"LF.Entry_Transfers", ""},
                new string[]{"LF.Event_Def", ""},
                new string[]{"LF.Freeze", ""},
                new string[]{"LF.Frozen", ""},
                new string[]{"LF.Location", ""},
                new string[]{"LF.Period", ""},
                new string[]{"LF.Period_Code", ""},
                new string[]{"LF.Record_Folder", ""},
                new string[]{"LF.Record_Folder_Events", ""},
                new string[]{"LF.Series", ""},
                new string[]{"LF.Transfer", ""}
			};

        /// <summary>
        /// Session object associated with the connection.
        /// </summary>
        private ISession session;

        /// <summary>
        /// Whether the session is owned by this connection instance.
        /// </summary>
        private bool isSessionOwner;

        /// <summary>
        /// Connection string associated with the connection.
        /// </summary>
        private string conString;

        /// <summary>
        /// State of this connection instance.
        /// </summary>
        private ConnectionState state = ConnectionState.Closed;

        /// <summary>
        /// ConnectionStringBuilder object associated with this connection.
        /// </summary>
        private LfConnectionStringBuilder csb;

        /// <summary>
        /// Provide explicitly typed object for interface calls.
        /// </summary>
        private ILfConnection Interface
        {
            // Returns this typed as ILfConnection so the public Session property reaches the
            // explicit ILfConnection.Session implementation and shares its state and ownership
            // checks.
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets the application name.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                // Same lookup order as the other getters: an authenticated session wins, then the
                // builder, then an empty string when there is no builder (a connection built from
                // a session).
                if (this.session != null && this.session.IsAuthenticated)
                {
                    return this.session.ApplicationName;
                }
                return this.csb == null ? "" : this.csb.ApplicationName;
            }
        }

        public override string ConnectionString
        {
            set
            {
                // The string can only change while Closed; otherwise the open session would no
                // longer match the stored string.
                if (state != ConnectionState.Closed)
                {
                    throw new InvalidOperationException();
                }
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                // The builder is parsed before any field is assigned, so a string the builder
                // rejects leaves conString and csb unchanged.
                csb = new LfConnectionStringBuilder(value);
                conString = value;
                // Dropping the session reference here does not log it out; the next Open creates a
                // fresh session from csb.
                session = null;
            }
            get
            {
                return conString;
            }
        }

        /// <summary>
        /// Gets the connect timeout value.
        /// </summary>
        public override int ConnectionTimeout
        {
            get
            {
                if (this.session != null && this.session.IsAuthenticated)
                {
                    // Casts to the concrete Session to reach its Connection; converting
                    // TotalSeconds to int truncates, so a 30.9 second timeout reports 30.
                    return (int)((Session)this.session).Connection.Timeout.TotalSeconds;
                }
                // Without a builder there is no configured timeout, so -1 is returned.
                return this.csb == null ? -1 : this.csb.ConnectTimeout;
            }
        }

        /// <summary>
        /// Gets the database name of the opened repository.
        /// </summary>
        public override string Database
        {
            get
            {
                if (this.session != null && this.session.IsAuthenticated)
                {
                    return this.session.Repository.Name;
                }
                return this.csb == null ? "" : this.csb.Database;
            }
        }

        /// <summary>
        /// Gets the fully qualified domain name of the opened repository.
        /// </summary>
        public override string DataSource
        {
            get
            {
                if (this.session != null && this.session.IsAuthenticated)
                {
                    return this.session.Repository.ServerName;
                }
                return this.csb == null ? "" : this.csb.DataSource;
            }
        }

        /// <summary>
        /// Gets the value of IntegratedSecurity.
        /// </summary>
        public bool IntegratedSecurity
        {
            get
            {
                if (this.session != null && this.session.IsAuthenticated)
                {
                    return this.session.IntegratedSecurity;
                }
                return this.csb == null ? false : this.csb.IntegratedSecurity;
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Data.ConnectionState">state</see> associated with this connection instance.
        /// </summary>
        public override ConnectionState State
        {
            get
            {
                return state;
            }
        }

        /// <summary>
        /// Gets the version of Obnevio Server.
        /// </summary>
        public override string ServerVersion
        {
            [System.Security.SecuritySafeCritical]
            get
            {
                // Returns an empty string instead of throwing while there is no authenticated
                // session.
                if (session == null || !session.IsAuthenticated)
                {
                    return "";
                }
                return session.ServerVersion;
            }
        }

        /// <summary>
        /// Gets or sets the Session object associated with this connection instance.
        /// </summary>
        public Session Session
        {
            set
            {
                Interface.Session = value;
            }
            get
            {
                // The cast throws InvalidCastException if the ISession assigned through the
                // interface is a different implementation.
                return (Session)(Interface.Session);
            }
        }

        ISession ILfConnection.Session
        {
            set
            {
                // A session can only be swapped while Closed.
                if (state != ConnectionState.Closed)
                {
                    throw new InvalidOperationException();
                }
                // Assigning the same session again changes nothing, so ownership and the
                // connection string survive; a different session causes the old one to be logged
                // out only if this connection owned it.
                if (value != session)
                {
                    if (IsSessionOwner && session != null)
                    {
                        session.LogOut();
                    }
                    session = value;
                    // The new session is treated as owned by the caller; clearing conString and
                    // csb makes Open take the session branch instead of logging in again.
                    isSessionOwner = false;
                    conString = null;
                    csb = null;
                }
            }
            get
            {
                return session;
            }
        }

        /// <summary>
        /// Gets and sets whether this connection owns the associated session.
        /// </summary>
        public bool IsSessionOwner
        {
            set
            {
                isSessionOwner = value;
            }
            get
            {
                return isSessionOwner;
            }
        }

        /// <summary>
        /// Initializes a new instance of the LfConnection class.
        /// </summary>
        public LfConnection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the LfConnection class.
        /// </summary>
        public LfConnection(ISession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            // isSessionOwner stays false and csb stays null, so Dispose will not log this session
            // out.
            this.session = session;
        }

        /// <summary>
        /// Initializes a new instance of the LfConnection class using the given connection string.
        /// </summary>
        /// <param name="connectionString">connection string to use</param>
        public LfConnection(string connectionString)
        {
            if (connectionString == null)
            {
                throw new ArgumentNullException(nameof(connectionString));
            }
            // Building csb first means a connection string the builder rejects throws before
            // anything is stored.
            csb = new LfConnectionStringBuilder(connectionString);
            conString = connectionString;
        }

        /// <summary>
        /// Transactions are not supported.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Opening other database context is not supported.
        /// </summary>
        /// <param name="databaseName"></param>
        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Close the connection.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">state is neither Broken nor Open.</exception>
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Close on a connection that is already Closed throws instead of doing nothing; the
            // actual teardown happens in Dispose(true).
            if (state != ConnectionState.Broken && state != ConnectionState.Open)
            {
                throw new InvalidOperationException();
            }
            Dispose(true);
        }

        /// <summary>
        /// Creates and returns a LfCommand object associated with the connection. 
        /// </summary>
        /// <returns>A LfCommand object.</returns>
        public LfCommand CreateCommand()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The command starts with empty text and is bound to this connection; CreateDbCommand
            // delegates here so both entry points return the same type.
            return new LfCommand("", this);
        }

        protected override DbCommand CreateDbCommand()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return CreateCommand();
        }

        /// <summary>
        /// Opens a database connection with the property settings specified by the ConnectionString.
        /// </summary>
        public override void Open()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Open is only allowed from Closed, so opening twice throws.
            if (state != ConnectionState.Closed)
            {
                throw new InvalidOperationException();
            }
            if (csb != null)
            {
                // A new Session is created on every open from a connection string, replacing any
                // previous reference.
                session = new Session();
                // Application Name is optional: TryGetValue returns false when it is absent, and
                // the as-cast skips a value that is not a string.
                if (csb.TryGetValue("Application Name", out object applicationNameValue))
                {
                    string applicationName = applicationNameValue as string;
                    if (applicationName != null)
                    {
                        session.ApplicationName = applicationName;
                    }
                }
                // The Server built from the data source supplies the plain and secure ports for
                // the repository registration.
                Server server = new Server(csb.DataSource);
                RepositoryRegistration repo = new RepositoryRegistration(csb.DataSource, csb.Database, server.Port, server.SecurePort);
                // With integrated security the login passes no credentials from the string;
                // otherwise User ID and Password are sent, and Password reads as an empty string
                // when absent.
                if (csb.IntegratedSecurity)
                {
                    session.LogIn(repo);
                }
                else
                {
                    session.LogIn(csb.UserID, csb.Password, repo);
                }
                // Ownership is set only after login returns; if login throws, state stays Closed
                // because the exception escapes before the state change below.
                isSessionOwner = true;
            }
            else
            {
                // With no builder, a missing session throws InvalidOperationException and an
                // unauthenticated one throws NoConnectionException; this path never logs in.
                if (session == null)
                {
                    throw new InvalidOperationException();
                }
                if (!session.IsAuthenticated)
                {
                    throw new NoConnectionException();
                }
            }
            // The event is raised before the field is updated, so handlers reading State during
            // StateChange still see the previous value.
            StateChangeEventArgs schange = new StateChangeEventArgs(state, System.Data.ConnectionState.Open);
            OnStateChange(schange);
            state = ConnectionState.Open;
        }

        /// <summary>
        /// Returns schema information for the data source of this connection.
        /// </summary>
        /// <returns>A System.Data.DataTable that contains schema information.</returns>
        public override System.Data.DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The collection name and restrictions are ignored; the full table list is always
            // returned.
            return GetSchema();
        }
        public override System.Data.DataTable GetSchema()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            System.Data.DataTable dt = new System.Data.DataTable();
            // The invariant locale keeps sorting and formatting of the table the same under any
            // culture.
            dt.Locale = CultureInfo.InvariantCulture;

            System.Data.DataColumn ordinal
                = new System.Data.DataColumn("Ordinal", typeof(int));
            System.Data.DataColumn schema
                = new System.Data.DataColumn("Schema", typeof(string));
            System.Data.DataColumn name
                = new System.Data.DataColumn("Name", typeof(string));
            System.Data.DataColumn description
                = new System.Data.DataColumn("Description", typeof(string));
            dt.Columns.AddRange(
               new System.Data.DataColumn[] { ordinal, schema, name, description });

            // Ordinals start at 1 and follow the order of the tables array, so LF.entry is 1,
            // LF.page is 2 and LF.Transfer is 34; Schema is always "lf" and Description is the
            // second element of each pair.
            int ord = 1;
            foreach (string[] pair in tables)
            {
                System.Data.DataRow dr = dt.NewRow();
                dr[0] = ord++;
                dr[1] = "lf";
                dr[2] = pair[0];
                dr[3] = pair[1];
                dt.Rows.Add(dr);
            }
            return dt;
        }

        public object Clone()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Without a session the clone gets the same connection string (or none) and starts
            // Closed, whatever this connection's state is.
            if (session == null)
            {
                return conString == null ? new LfConnection() : new LfConnection(conString);
            }
            // A clone of a session-based connection shares the same session but never owns it and
            // has no builder, so disposing the clone does not log the session out.
            return new LfConnection(session) { isSessionOwner = false };
        }

        /// <summary>
        /// Dispose this object.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            // Only a connection that is not Closed is torn down, so calling Dispose again after
            // closing does nothing, and base.Dispose runs only on that first teardown.
            if (state != ConnectionState.Closed)
            {
                StateChangeEventArgs schange = new StateChangeEventArgs(state, System.Data.ConnectionState.Closed);
                OnStateChange(schange);
                state = ConnectionState.Closed;
                if (disposing)
                {
                    // Logs out sessions this connection owns or created from a connection string,
                    // leaving caller-supplied sessions alive; clearing the reference makes the
                    // next Open start fresh.
                    if (isSessionOwner || csb != null)
                    {
                        session.LogOut();
                        session = null;
                    }
                }
                base.Dispose(disposing);
            }
        }
    }
}
