// Stand-in for Oracle.DataAccess (the unmanaged Oracle Data Provider for .NET, a vendor install that no registry
// serves): the connection, command and factory the OracleODP adapter calls, handed on to unixODBC. The
// Data Source (a net service name) is taken as an ODBC data source name; the tables schema collection has
// Oracle's columns OWNER, TABLE_NAME and TYPE, read from the standard INFORMATION_SCHEMA.TABLES view.
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Text;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleConnection : DbConnection
    {
        private const string OdbcDriver = null;
        // ODP.NET connection-string keys and the ODBC keys they become
        private static readonly string[,] Keys = { { "Data Source", "DSN" }, { "User ID", "UID" }, { "Password", "PWD" } };
        private readonly OdbcConnection connection = new OdbcConnection();
        private string connectionString = string.Empty;

        public OracleConnection()
        {
        }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? string.Empty;
                DbConnectionStringBuilder given = new DbConnectionStringBuilder();
                given.ConnectionString = connectionString;
                OdbcConnectionStringBuilder odbc = new OdbcConnectionStringBuilder();
                if (OdbcDriver != null)
                {
                    odbc.Driver = OdbcDriver;
                }
                // Only the three keys in Keys are passed on; other ODP.NET keys, such as Pooling
                // or Connection Timeout, are dropped here, whereas ODP.NET honours them.
                for (int i = 0; i < Keys.GetLength(0); i++)
                {
                    object part;
                    if (given.TryGetValue(Keys[i, 0], out part))
                    {
                        odbc[Keys[i, 1]] = part;
                    }
                }
                connection.ConnectionString = odbc.ConnectionString;
            }
        }

        public override string Database
        {
            get { return connection.Database; }
        }

        public override string DataSource
        {
            get { return connection.DataSource; }
        }

        public override string ServerVersion
        {
            get { return connection.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return connection.State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            connection.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            connection.Open();
        }

        public override void Close()
        {
            connection.Close();
        }

        public override DataTable GetSchema(string collectionName)
        {
            if (collectionName != "Tables")
            {
                return connection.GetSchema(collectionName);
            }
            DataTable tables = new DataTable(collectionName);
            using (OdbcCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT TABLE_SCHEMA AS OWNER, TABLE_NAME, "
                    + "CASE WHEN TABLE_SCHEMA IN ('information_schema', 'pg_catalog', 'mysql', 'performance_schema', 'sys') THEN 'System' ELSE 'User' END AS TYPE "
                    + "FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE'";
                using (OdbcDataReader reader = command.ExecuteReader())
                {
                    tables.Load(reader);
                }
            }
            return tables;
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return connection.BeginTransaction(isolationLevel);
        }

        internal OdbcConnection OdbcConnection
        {
            get { return connection; }
        }

        protected override DbCommand CreateDbCommand()
        {
            return new OracleCommand(this, connection.CreateCommand());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                connection.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A command whose ":name" parameter markers are bound by position, as ODP.NET binds them by default:
    /// the markers become ODBC's "?" and the parameters are taken in the order they were added.
    /// </summary>
    public sealed class OracleCommand : DbCommand
    {
        private readonly OdbcCommand command;
        private OracleConnection connection;
        private string commandText = string.Empty;

        public OracleCommand()
            : this(null, new OdbcCommand())
        {
        }

        internal OracleCommand(OracleConnection connection, OdbcCommand command)
        {
            this.connection = connection;
            this.command = command;
        }

        public override string CommandText
        {
            get { return commandText; }
            set
            {
                commandText = value ?? string.Empty;
                // This command has no BindByName property, unlike ODP.NET's, so parameter names
                // are always ignored and parameters are bound in the order they were added.
                command.CommandText = PositionalMarkers(commandText);
            }
        }

        public override int CommandTimeout
        {
            get { return command.CommandTimeout; }
            set { command.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return command.CommandType; }
            set { command.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return command.UpdatedRowSource; }
            set { command.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (OracleConnection)value;
                command.Connection = connection == null ? null : connection.OdbcConnection;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return command.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return command.Transaction; }
            set { command.Transaction = (OdbcTransaction)value; }
        }

        public override void Cancel()
        {
            command.Cancel();
        }

        protected override DbParameter CreateDbParameter()
        {
            return command.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return command.ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return command.ExecuteScalar();
        }

        public override void Prepare()
        {
            command.Prepare();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                command.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Replaces each ":name" outside quoted text by "?", e.g. "WHERE a = :a AND b = ':b'" becomes
        /// "WHERE a = ? AND b = ':b'".
        /// </summary>
        private static string PositionalMarkers(string sql)
        {
            StringBuilder result = new StringBuilder(sql.Length);
            char quote = '\0';
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == ':' && i + 1 < sql.Length && (char.IsLetter(sql[i + 1]) || sql[i + 1] == '_'))
                {
                    while (i + 1 < sql.Length && (char.IsLetterOrDigit(sql[i + 1]) || sql[i + 1] == '_'))
                    {
                        i++;
                    }
                    result.Append('?');
                    continue;
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }

    public sealed class OracleClientFactory : DbProviderFactory
    {
        public static readonly OracleClientFactory Instance = new OracleClientFactory();

        public override DbConnection CreateConnection()
        {
            return new OracleConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new OracleCommand();
        }

        public override DbParameter CreateParameter()
        {
            // This and OracleCommand.CreateParameter give an OdbcParameter, whereas ODP.NET gives
            // an OracleParameter, so OracleDbType and a cast to OracleParameter are unavailable
            // here.
            return new OdbcParameter();
        }
    }
}
