// Stand-in for IBM.Data.Informix (the IBM Informix .NET provider, a vendor install that no registry serves):
// the connection and factory the Informix adapter calls, handed on to unixODBC. The Informix
// connection string (Server, Database, UID, PWD) is sent to the MariaDB ODBC driver, whose server keeps the
// catalog database "sysmaster" with its "systabnames" view (scripts/databases creates it).
using System.Data;
using System.Data.Common;
using System.Data.Odbc;

namespace IBM.Data.Informix
{
    public sealed class IfxConnection : DbConnection
    {
        private const string OdbcDriver = "MariaDB Unicode";
        // Informix connection-string keys and the ODBC keys they become
        private static readonly string[,] Keys = { { "Server", "Server" }, { "Database", "Database" }, { "UID", "UID" }, { "PWD", "PWD" } };
        private readonly OdbcConnection connection = new OdbcConnection();
        private string connectionString = string.Empty;

        public IfxConnection()
        {
        }

        public IfxConnection(string connectionString)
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
            // A USE statement rather than the ODBC current-catalog attribute, which the MariaDB
            // ODBC driver now and then refuses with HY001.
            using (OdbcCommand command = connection.CreateCommand())
            {
                command.CommandText = "USE `" + databaseName.Replace("`", "``") + "`";
                command.ExecuteNonQuery();
            }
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
            return connection.GetSchema(collectionName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return connection.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return connection.CreateCommand();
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

    public sealed class IfxFactory : DbProviderFactory
    {
        public static readonly IfxFactory Instance = new IfxFactory();

        public override DbConnection CreateConnection()
        {
            return new IfxConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new OdbcCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new OdbcParameter();
        }
    }
}
