// Stand-in for Pervasive.Data.SqlClient (the Pervasive PSQL .NET provider, a vendor install that no registry
// serves): the connection, command and factory the Pervasive adapter names, handed on to unixODBC. The
// PSQL connection string (ServerName, DBQ, UID, PWD) is sent to the PostgreSQL ODBC driver.
using System.Data;
using System.Data.Common;
using System.Data.Odbc;

namespace Pervasive.Data.SqlClient
{
    public sealed class PsqlConnection : DbConnection
    {
        private const string OdbcDriver = "PostgreSQL Unicode";
        // Pervasive connection-string keys and the ODBC keys they become
        private static readonly string[,] Keys = { { "ServerName", "Servername" }, { "DBQ", "Database" }, { "UID", "UID" }, { "PWD", "PWD" } };
        private readonly OdbcConnection connection = new OdbcConnection();
        private string connectionString = string.Empty;

        public PsqlConnection()
        {
        }

        public PsqlConnection(string connectionString)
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
                // Only these four keys are passed on; other Pervasive connection-string keys are
                // dropped.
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
            return connection.GetSchema(collectionName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return connection.BeginTransaction(isolationLevel);
        }

        /// <summary>
        /// This and PsqlFactory.CreateCommand give an OdbcCommand, whereas the Pervasive provider
        /// gives a PsqlCommand, so a cast to PsqlCommand fails here.
        /// </summary>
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

    /// <summary>
    /// Named by the adapter's PsqlCommand property only; the connection's commands are ODBC commands.
    /// </summary>
    public abstract class PsqlCommand : DbCommand
    {
    }

    public sealed class PsqlFactory : DbProviderFactory
    {
        public static readonly PsqlFactory Instance = new PsqlFactory();

        public override DbConnection CreateConnection()
        {
            return new PsqlConnection();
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
