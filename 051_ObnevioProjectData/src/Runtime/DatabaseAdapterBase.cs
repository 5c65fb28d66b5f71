using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using Obnevio.Collections;
using Obnevio.Project.Data.Design;

namespace Obnevio.Project.Data.Runtime
{
    /// <summary>
    /// Column positions in a row of the provider's "Tables" schema collection.
    /// </summary>
    public enum SqlMetaDataColumn
    {
        Catalog = 0,
        Schema = 1,
        TableName = 2,
        TableType = 3
    }

    /// <summary>
    /// Base of every data-source adapter: holds the connection details taken from a
    /// <see cref="SourceInformation"/>, discovers tables, columns and stored procedures, builds the
    /// select, update, insert and custom commands from <see cref="Criteria"/> (every value is a
    /// parameter) and runs them. Subclasses supply the connection string, the connection, the
    /// provider factory and the driver's quoting.
    /// </summary>
    [Serializable]
    public abstract class DatabaseAdapterBase : IAdapter
    {
        private string connectionString = string.Empty;
        private string user = string.Empty;
        private string password = string.Empty;
        private bool useSSPI;
        private string host = string.Empty;
        private string databaseName = string.Empty;
        private string dsnValue = string.Empty;
        private bool userSource;
        private string tableName = string.Empty;
        private string storedProcedureName = string.Empty;
        private string queryString = string.Empty;
        private TableCollection tableNames = new TableCollection();
        private ColumnCollection columns = new ColumnCollection();
        private StoredProcedureCollection storedProcedures = new StoredProcedureCollection();
        private StoredProcedureParameterCollection storedProcedureParameters = new StoredProcedureParameterCollection();
        [NonSerialized]
        private IDbConnection connection;
        [NonSerialized]
        private IDbCommand command;
        [NonSerialized]
        private DbProviderFactory providerFactory;

        #region Connection details

        public string QueryString
        {
            get { return queryString; }
            protected set { queryString = value; }
        }

        public string User
        {
            get { return user; }
        }

        public string Password
        {
            get { return password; }
        }

        public bool UseSSPI
        {
            get { return useSSPI; }
        }

        public string DatabaseName
        {
            get { return databaseName; }
        }

        public string Host
        {
            get { return host; }
        }

        public string ConnectionString
        {
            get { return connectionString; }
            protected set { connectionString = value; }
        }

        /// <summary>
        /// The data source name, for adapters that connect through a DSN.
        /// </summary>
        protected string DSNValue
        {
            get { return dsnValue; }
        }

        /// <summary>
        /// True when the DSN is a user DSN, false for a system DSN.
        /// </summary>
        protected bool UserSource
        {
            get { return userSource; }
        }

        public string AdapterType
        {
            get { return GetType().AssemblyQualifiedName; }
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public string StoredProcedureName
        {
            get { return storedProcedureName; }
            set { storedProcedureName = value; }
        }

        public ColumnCollection Columns
        {
            get { return columns; }
        }

        public TableCollection TableNames
        {
            get { return tableNames; }
        }

        public StoredProcedureCollection StoredProcedures
        {
            get { return storedProcedures; }
        }

        public StoredProcedureParameterCollection StoredProcedureParameters
        {
            get { return storedProcedureParameters; }
        }

        public DbProviderFactory ProviderFactory
        {
            get
            {
                if (providerFactory == null)
                {
                    providerFactory = CreateProviderFactory();
                }
                return providerFactory;
            }
        }

        /// <summary>
        /// The connection of the command built last; discovery methods may set their own.
        /// </summary>
        protected IDbConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        /// <summary>
        /// The command built by the last Initialize...Command call.
        /// </summary>
        protected IDbCommand Command
        {
            get { return command; }
            set { command = value; }
        }

        /// <summary>
        /// Name of the schema collection that lists the tables.
        /// </summary>
        protected virtual string SchemaTablesCollectionName
        {
            get { return "Tables"; }
        }

        protected virtual bool ContainsStoredProcedures
        {
            get { return false; }
        }

        /// <summary>
        /// Query whose first column lists the stored procedures; empty when the driver has none.
        /// </summary>
        protected virtual string StoredProceduresQueryString
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Whether an insert may be followed by a select of the new identity value.
        /// </summary>
        protected virtual bool IsSupportSelectIdentity
        {
            get { return false; }
        }

        public virtual void SetSourceInformation(SourceInformation source)
        {
            user = source.UserName;
            password = source.DecryptedPassword;
            useSSPI = source.UseSSPI;
            host = source.HostName;
            if (!string.IsNullOrEmpty(source.ServerInstanceName))
            {
                host = string.Format("{0}\\{1}", source.HostName, source.ServerInstanceName);
            }
            databaseName = source.DatabaseName;
            dsnValue = source.HostName;
            userSource = source.DsnType == DSNType.User;
            if (source.HasManualConnectionString)
            {
                connectionString = source.DecryptedConnectionString;
            }
            InitializeConnectionString();
        }

        protected abstract void InitializeConnectionString();

        protected abstract IDbConnection CreateConnection();

        protected abstract DbProviderFactory CreateProviderFactory();

        #endregion

        #region Names

        protected virtual string FormatParameterName(string parameterName)
        {
            return "@" + parameterName;
        }

        /// <summary>
        /// Encloses the name in brackets, e.g. "Order Lines" becomes "[Order Lines]".
        /// </summary>
        protected virtual string FormatTableName(string tableName)
        {
            if (tableName == null)
            {
                return null;
            }
            return string.Format("[{0}]", tableName);
        }

        protected virtual string FormatColumnName(string columnName)
        {
            if (columnName == null)
            {
                return null;
            }
            return string.Format("[{0}]", columnName);
        }

        #endregion

        #region Discovery

        /// <summary>
        /// Fills <see cref="TableNames"/> from the provider's tables schema collection; where the provider
        /// has none, from the standard INFORMATION_SCHEMA.TABLES view.
        /// </summary>
        public virtual void DiscoverDatabaseTables()
        {
            using (IDbConnection schemaConnection = CreateConnection())
            {
                try
                {
                    schemaConnection.Open();
                    DbConnection dbConnection = (DbConnection)schemaConnection;
                    DataTable tableSchema;
                    try
                    {
                        tableSchema = dbConnection.GetSchema(SchemaTablesCollectionName);
                    }
                    catch (DbException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                        // the provider has no schema collections (ODBC under Mono); the connection's own
                        // database is its catalog (PostgreSQL) or its schema (MySQL/MariaDB)
                        tableSchema = new DataTable();
                        using (IDbCommand schemaCommand = CreateCommand("SELECT TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES "
                            + "WHERE TABLE_SCHEMA NOT IN ('information_schema', 'INFORMATION_SCHEMA', 'pg_catalog', 'mysql', 'performance_schema', 'sys') "
                            + "AND (TABLE_CATALOG = " + FormatParameterName("catalog") + " OR TABLE_SCHEMA = " + FormatParameterName("schema") + ") "
                            + "ORDER BY TABLE_NAME", schemaConnection))
                        {
                            foreach (string parameterName in new[] { "catalog", "schema" })
                            {
                                IDbDataParameter parameter = schemaCommand.CreateParameter();
                                parameter.ParameterName = FormatParameterName(parameterName);
                                parameter.Value = schemaConnection.Database;
                                schemaCommand.Parameters.Add(parameter);
                            }
                            using (IDataReader reader = schemaCommand.ExecuteReader())
                            {
                                tableSchema.Load(reader);
                            }
                        }
                    }

                    SetTableCollection(new TableCollection());
                    foreach (DataRow row in tableSchema.Rows)
                    {
                        string name = GetTableName(row);
                        string type = GetTableType(row);
                        if (IncludeDataTable(schemaConnection, row, name, type))
                        {
                            AddTableToTables(row, name, type);
                        }
                    }
                    AddAdditionalTables(dbConnection, TableNames);
                }
                catch (Exception exception)
                {
                    Rethrow("DiscoverDatabaseTables", schemaConnection, exception);
                }
            }
        }

        /// <summary>
        /// Fills the table's columns (and <see cref="Columns"/>) with the names and types of its result set.
        /// </summary>
        public virtual void DiscoverTableColumns(Table table)
        {
            using (IDbConnection schemaConnection = CreateConnection())
            {
                try
                {
                    ColumnCollection found = new ColumnCollection();
                    using (IDbCommand schemaCommand = CreateCommand(string.Format("SELECT * FROM {0} WHERE 1 = 0", FormatTableName(table.Name)), schemaConnection))
                    {
                        schemaConnection.Open();
                        using (IDataReader reader = schemaCommand.ExecuteReader(CommandBehavior.SchemaOnly))
                        {
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                found.Add(new Column(reader.GetName(i), reader.GetFieldType(i)));
                            }
                        }
                    }
                    found.GeneratedTime = DateTime.Now;
                    table.Columns = found;
                    columns = found;
                    tableName = table.Name;
                }
                catch (Exception exception)
                {
                    Rethrow("DiscoverTableColumns", schemaConnection, exception);
                }
            }
        }

        public virtual void DiscoverDatabaseStoredProcedures()
        {
            storedProcedures = new StoredProcedureCollection();
            if (!ContainsStoredProcedures || string.IsNullOrEmpty(StoredProceduresQueryString))
            {
                return;
            }
            using (IDbConnection schemaConnection = CreateConnection())
            {
                try
                {
                    using (IDbCommand schemaCommand = CreateCommand(StoredProceduresQueryString, schemaConnection))
                    {
                        schemaConnection.Open();
                        using (IDataReader reader = schemaCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                storedProcedures.Add(new StoredProcedure(Convert.ToString(reader[0]).Trim()));
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    Rethrow("DiscoverDatabaseStoredProcedures", schemaConnection, exception);
                }
            }
        }

        public virtual void DiscoverStoredProcedureParameters(StoredProcedure storedProcedure)
        {
            storedProcedure.Paramenters = new StoredProcedureParameterCollection();
            try
            {
                GetStoreProcedureParameters(storedProcedure);
            }
            catch (Exception exception)
            {
                Rethrow("DiscoverStoredProcedureParameters", Connection, exception);
            }
            storedProcedureName = storedProcedure.Name;
            storedProcedureParameters = storedProcedure.Paramenters;
        }

        /// <summary>
        /// Adds the stored procedure's parameters to its Paramenters collection.
        /// </summary>
        protected virtual void GetStoreProcedureParameters(StoredProcedure storedProcedure)
        {
        }

        protected void SetTableCollection(TableCollection tableCollection)
        {
            tableNames = tableCollection;
        }

        protected virtual string GetTableName(DataRow dataRow)
        {
            return Convert.ToString(dataRow.Table.Columns.Contains("TABLE_NAME") ? dataRow["TABLE_NAME"] : dataRow[(int)SqlMetaDataColumn.TableName]);
        }

        protected virtual string GetTableType(DataRow dataRow)
        {
            if (dataRow.Table.Columns.Contains("TABLE_TYPE"))
            {
                return Convert.ToString(dataRow["TABLE_TYPE"]);
            }
            return dataRow.Table.Columns.Count > (int)SqlMetaDataColumn.TableType ? Convert.ToString(dataRow[(int)SqlMetaDataColumn.TableType]) : string.Empty;
        }

        /// <summary>
        /// Leaves out the system tables, e.g. a table of type "SYSTEM TABLE".
        /// </summary>
        protected virtual bool IncludeDataTable(IDbConnection connection, DataRow row, string tableName, string tableType)
        {
            return string.IsNullOrEmpty(tableType) || tableType.IndexOf("SYSTEM", StringComparison.OrdinalIgnoreCase) < 0;
        }

        /// <summary>
        /// Adds the table once; a name already listed is not added again.
        /// </summary>
        protected virtual string AddTableToTables(DataRow tableRow, string tableName, string tableType)
        {
            foreach (Table table in TableNames)
            {
                if (string.Equals(table.Name, tableName))
                {
                    return tableName;
                }
            }
            TableNames.Add(tableName);
            return tableName;
        }

        /// <summary>
        /// Adds tables that the tables schema collection does not list, such as views.
        /// </summary>
        protected virtual void AddAdditionalTables(DbConnection connection, TableCollection tableCollection)
        {
        }

        #endregion

        #region Commands

        protected IDbCommand CreateCommand(string sql, IDbConnection connection)
        {
            IDbCommand newCommand = connection.CreateCommand();
            newCommand.CommandText = sql;
            return newCommand;
        }

        public void InitializeCommand(Criteria criteria, List<string> columns)
        {
            InitializeCommandEx(criteria, columns);
        }

        /// <summary>
        /// SELECT of the given columns (all when none) from the criteria's table, with one condition per
        /// criterion: column = value, or column IS NULL for a null value. A custom query is used as it is.
        /// </summary>
        public virtual void InitializeCommandEx(Criteria criteria, List<string> columns)
        {
            if (criteria.HasCustomQuery)
            {
                InitializeCustomCommandEx(criteria);
                return;
            }
            PrepareCommand(criteria);
            StringBuilder sql = new StringBuilder("SELECT ");
            if (columns == null || columns.Count == 0)
            {
                sql.Append("*");
            }
            else
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    sql.Append(i == 0 ? string.Empty : ", ").Append(FormatColumnName(columns[i]));
                }
            }
            sql.Append(" FROM ").Append(FormatTableName(TableName));
            AppendWhere(sql, criteria);
            SetCommandText(sql.ToString());
        }

        public void InitializeUpdateCommand(Criteria criteria, Criteria updateColumns)
        {
            InitializeUpdateCommandEx(criteria, updateColumns);
        }

        /// <summary>
        /// UPDATE of the criteria's table: each updated column set to its value, the rows chosen as in a select.
        /// </summary>
        public virtual void InitializeUpdateCommandEx(Criteria criteria, Criteria updateColumns)
        {
            PrepareCommand(criteria);
            StringBuilder sql = new StringBuilder("UPDATE ").Append(FormatTableName(TableName)).Append(" SET ");
            for (int i = 0; i < updateColumns.Count; i++)
            {
                sql.Append(i == 0 ? string.Empty : ", ").Append(FormatColumnName(updateColumns[i].Column.Name))
                    .Append(" = ").Append(AddParameter("set" + i, updateColumns[i].Value, updateColumns[i].DataType));
            }
            AppendWhere(sql, criteria);
            SetCommandText(sql.ToString());
        }

        public virtual void InitializeInsertCommand(Criteria insertData)
        {
            InitializeInsertCommandEx(insertData);
        }

        /// <summary>
        /// INSERT of one row into the criteria's table, each criterion giving a column and its value.
        /// </summary>
        public virtual void InitializeInsertCommandEx(Criteria insertData)
        {
            PrepareCommand(insertData);
            StringBuilder names = new StringBuilder();
            StringBuilder values = new StringBuilder();
            for (int i = 0; i < insertData.Count; i++)
            {
                names.Append(i == 0 ? string.Empty : ", ").Append(FormatColumnName(insertData[i].Column.Name));
                values.Append(i == 0 ? string.Empty : ", ").Append(AddParameter("value" + i, insertData[i].Value, insertData[i].DataType));
            }
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", FormatTableName(TableName), names, values);
            if (IsSupportSelectIdentity && insertData.IsCreateIdentityTokenEnabled)
            {
                sql += "; ";
            }
            SetCommandText(sql);
        }

        /// <summary>
        /// The criteria's custom query as written, with its input parameters bound in order.
        /// </summary>
        public virtual void InitializeCustomCommandEx(Criteria criteria)
        {
            PrepareCommand(criteria);
            if (criteria.HasCustomQueryParameters)
            {
                foreach (InputParameter parameter in criteria.CustomCriteriaParameters)
                {
                    AddParameter(parameter.Name, parameter.Value, parameter.DataType);
                }
            }
            SetCommandText(criteria.CustomCriteriaQuery);
        }

        private void PrepareCommand(Criteria criteria)
        {
            DisposeCommand();
            if (criteria.Table != null && !string.IsNullOrEmpty(criteria.Table.Name))
            {
                tableName = criteria.Table.Name;
            }
            Connection = CreateConnection();
            Command = Connection.CreateCommand();
            if (criteria.Timeout >= 0)
            {
                Command.CommandTimeout = criteria.Timeout;
            }
        }

        private void AppendWhere(StringBuilder sql, Criteria criteria)
        {
            for (int i = 0; i < criteria.Count; i++)
            {
                Criterion criterion = criteria[i];
                sql.Append(i == 0 ? " WHERE " : " AND ").Append(FormatColumnName(criterion.Column.Name));
                if (criterion.Value == null)
                {
                    sql.Append(" IS NULL");
                }
                else
                {
                    sql.Append(" = ").Append(AddParameter("param" + i, criterion.Value, criterion.DataType));
                }
            }
        }

        /// <summary>
        /// Adds a parameter to the command and returns its marker for the SQL text.
        /// </summary>
        private string AddParameter(string name, string value, DbType? dataType)
        {
            string marker = FormatParameterName(name);
            IDbDataParameter parameter = Command.CreateParameter();
            parameter.ParameterName = marker;
            if (dataType.HasValue)
            {
                parameter.DbType = dataType.Value;
            }
            parameter.Value = value == null ? (object)DBNull.Value : value;
            Command.Parameters.Add(parameter);
            return marker;
        }

        private void SetCommandText(string sql)
        {
            Command.CommandText = sql;
            QueryString = sql;
        }

        #endregion

        #region Execution

        public bool TryConnect(ref Exception exception)
        {
            using (IDbConnection testConnection = CreateConnection())
            {
                try
                {
                    testConnection.Open();
                    return true;
                }
                catch (Exception ex)
                {
                    Exception newException;
                    exception = HandleException("TryConnect", testConnection, ex, out newException) && newException != null ? newException : ex;
                    return false;
                }
            }
        }

        /// <summary>
        /// The first row as column name / value pairs; empty when no row matches.
        /// </summary>
        public List<Pair<string, string>> ExecuteFirstResult()
        {
            List<Pair<string, string>> result = new List<Pair<string, string>>();
            Execute("ExecuteFirstResult", delegate(IDataReader reader)
            {
                if (reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        result.Add(new Pair<string, string>(reader.GetName(i), ValueToString(reader.GetValue(i))));
                    }
                }
            });
            return result;
        }

        public List<Row> ExecuteAllResults()
        {
            List<Row> rows = new List<Row>();
            Execute("ExecuteAllResults", delegate(IDataReader reader)
            {
                while (reader.Read())
                {
                    Row row = new Row(reader.FieldCount);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[i] = ValueToString(reader.GetValue(i));
                    }
                    rows.Add(row);
                }
            });
            return rows;
        }

        /// <summary>
        /// Runs the command; the connection closes when the returned reader is closed.
        /// </summary>
        public IDataReader ExecuteResults()
        {
            try
            {
                OpenConnection();
                return Command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception exception)
            {
                Rethrow("ExecuteResults", Connection, exception);
                return null;
            }
        }

        public int ExecuteNonQuery()
        {
            try
            {
                OpenConnection();
                return Command.ExecuteNonQuery();
            }
            catch (Exception exception)
            {
                Rethrow("ExecuteNonQuery", Connection, exception);
                return 0;
            }
            finally
            {
                if (Connection != null)
                {
                    Connection.Close();
                }
            }
        }

        private void Execute(string method, Action<IDataReader> read)
        {
            try
            {
                OpenConnection();
                using (IDataReader reader = Command.ExecuteReader())
                {
                    read(reader);
                }
            }
            catch (Exception exception)
            {
                Rethrow(method, Connection, exception);
            }
            finally
            {
                if (Connection != null)
                {
                    Connection.Close();
                }
            }
        }

        private void OpenConnection()
        {
            if (Command == null)
            {
                throw new InvalidOperationException("No command: call an Initialize...Command method first.");
            }
            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }
        }

        private static string ValueToString(object value)
        {
            return value == null || value is DBNull ? null : Convert.ToString(value);
        }

        /// <summary>
        /// Throws the exception <see cref="HandleException"/> puts in its place, or the original one.
        /// </summary>
        private void Rethrow(string method, IDbConnection failedConnection, Exception exception)
        {
            Exception newException;
            if (HandleException(method, failedConnection, exception, out newException) && newException != null)
            {
                throw newException;
            }
            throw exception;
        }

        /// <summary>
        /// Returns true with the exception to throw instead of the original one; false keeps the original.
        /// </summary>
        protected virtual bool HandleException(string method, IDbConnection connection, Exception exception, out Exception newException)
        {
            newException = null;
            return false;
        }

        #endregion

        #region Types

        public static Type GetTypeFromDbType(DbType dbType)
        {
            switch (dbType)
            {
                case DbType.AnsiString:
                case DbType.AnsiStringFixedLength:
                case DbType.String:
                case DbType.StringFixedLength:
                case DbType.Xml:
                    return typeof(string);
                case DbType.Binary:
                    return typeof(byte[]);
                case DbType.Boolean:
                    return typeof(bool);
                case DbType.Byte:
                    return typeof(byte);
                case DbType.SByte:
                    return typeof(sbyte);
                case DbType.Currency:
                case DbType.Decimal:
                case DbType.VarNumeric:
                    return typeof(decimal);
                case DbType.Date:
                case DbType.DateTime:
                case DbType.DateTime2:
                    return typeof(DateTime);
                case DbType.DateTimeOffset:
                    return typeof(DateTimeOffset);
                case DbType.Time:
                    return typeof(TimeSpan);
                case DbType.Double:
                    return typeof(double);
                case DbType.Single:
                    return typeof(float);
                case DbType.Guid:
                    return typeof(Guid);
                case DbType.Int16:
                    return typeof(short);
                case DbType.Int32:
                    return typeof(int);
                case DbType.Int64:
                    return typeof(long);
                case DbType.UInt16:
                    return typeof(ushort);
                case DbType.UInt32:
                    return typeof(uint);
                case DbType.UInt64:
                    return typeof(ulong);
                default:
                    return typeof(object);
            }
        }

        public static Type GetTypeFromSqlDbType(SqlDbType sqlDbType)
        {
            SqlParameter parameter = new SqlParameter();
            parameter.SqlDbType = sqlDbType;
            return GetTypeFromDbType(parameter.DbType);
        }

        public static StoredProcedureParameter.ParameterType GetParameterType(ParameterDirection direction)
        {
            switch (direction)
            {
                case ParameterDirection.Output:
                    return StoredProcedureParameter.ParameterType.Out;
                case ParameterDirection.InputOutput:
                    return StoredProcedureParameter.ParameterType.InOut;
                case ParameterDirection.ReturnValue:
                    return StoredProcedureParameter.ParameterType.ReturnValue;
                default:
                    return StoredProcedureParameter.ParameterType.In;
            }
        }

        #endregion

        public void Dispose()
        {
            DisposeCommand();
        }

        private void DisposeCommand()
        {
            if (Command != null)
            {
                Command.Dispose();
                Command = null;
            }
            if (Connection != null)
            {
                Connection.Dispose();
                Connection = null;
            }
        }
    }
}
