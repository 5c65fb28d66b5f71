namespace Obnevio.Project.Data.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data.SqlClient;

    /// <summary>
    /// The Sql class provides the data layer access to a Microsoft SQL Server through ADO.NET.
    /// </summary>
    [Serializable]
    public class Sql : DatabaseAdapterBase
    {
        /// <summary>
        /// The SqlConnection for this class.
        /// </summary>
        protected SqlConnection SqlConnection
        {
            get { return (SqlConnection)Connection; }
        }

        /// <summary>
        /// The SqlCommand for this class.
        /// </summary>
        protected SqlCommand SqlCommand
        {
            get { return (SqlCommand)Command; }
        }

        /// <summary>
        /// Returns true to indicate support for stored procedures.
        /// </summary>
        protected override bool ContainsStoredProcedures
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the query string for stored procedures in the
        /// database for this data source adapter.
        /// </summary>
        protected override string StoredProceduresQueryString
        {
            get { return "SELECT name FROM sysobjects WHERE xtype='P' AND category = 0 ORDER BY name"; }
        }

        /// <summary>
        /// Initializes connection string to the database given the
        /// adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            if (UseSSPI == true)
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                builder.DataSource = Host;
                builder.InitialCatalog = DatabaseName;
                builder.IntegratedSecurity = true;
                ConnectionString = builder.ConnectionString;
            }
            else
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                builder.DataSource = Host;
                builder.InitialCatalog = DatabaseName;
                builder.UserID = User;
                builder.Password = Password;
                ConnectionString = builder.ConnectionString;
            }
        }

        /// <summary>
        /// Initializes and returns a new SQL connection.
        /// </summary>
        /// <returns>A connection to the database.</returns>
        protected override System.Data.IDbConnection CreateConnection()
        {
            return new SqlConnection(ConnectionString);
        }

        /// <summary>
        /// Adds the specified Table Row to the databases table list.
        /// </summary>
        /// <param name="tableRow">A detatched table row.</param>
        /// <param name="tableName">The name of the table to add.</param>
        /// <param name="tableType">The table type.</param>
        /// <returns>Returns the table name as was added to the schema table.</returns>
        protected override string AddTableToTables(System.Data.DataRow tableRow, string tableName, string tableType)
        {
            TableNames.Add(tableName);
            return tableName;
        }

        /// <summary>
        /// Returns the name of the table in the given data row.
        /// </summary>
        /// <param name="dataRow">
        /// The data row for the table from the Schema (see database provider factory 
        /// GetSchema()).
        /// </param>
        /// <returns>
        /// Returns the table name indicated by the schema. It will prepend schema name
        /// if the database table with this instance reference supports schema.
        /// </returns>
        protected override string GetTableName(System.Data.DataRow dataRow)
        {
            // Index 1 of a GetSchema("Tables") row holds the table schema; the base call supplies
            // the bare table name.
            string tableName = base.GetTableName(dataRow);
            string tableSchema = Convert.ToString(dataRow[1]);

            // Tables in dbo keep their bare name, so "dbo.Orders" is listed as "Orders" while
            // "sales.Orders" keeps its prefix. FormatTableName relies on this dot to split the
            // name again.
            if (!String.IsNullOrEmpty(tableSchema) &&
                !String.Equals(tableSchema, "dbo", StringComparison.OrdinalIgnoreCase))
            {
                return String.Format("{0}.{1}", tableSchema, tableName);
            }

            return tableName;
        }

        /// <summary>
        /// Formats the table name.
        /// </summary>
        /// <param name="tableName">
        /// Name of the table.
        /// </param>
        /// <returns>
        /// Returns the table name, inclosing them in brackets () 
        /// and adding schema if necessary.
        /// </returns>
        protected override string FormatTableName(string tableName)
        {
            if (tableName != null)
            {
                // Only the first dot splits schema from table, so "sales.Order.Lines" becomes
                // schema "sales" and table "Order.Lines".
                int schemaSeparatorIndex = tableName.IndexOf('.');
                if (schemaSeparatorIndex != -1)
                {
                    string schema = tableName.Substring(0, schemaSeparatorIndex);
                    string normalTableName = tableName.Substring(schemaSeparatorIndex + 1);

                    // A closing bracket inside a name is doubled before bracketing, so "a]b"
                    // becomes "a]]b" and cannot end the quoted identifier early.
                    if (schema != null && schema.Contains("]"))
                    {
                        schema = schema.Replace("]", "]]");
                    }

                    if (normalTableName != null && normalTableName.Contains("]"))
                    {
                        normalTableName = normalTableName.Replace("]", "]]");
                    }

                    // Schema and table are quoted separately, so the result is two quoted parts
                    // joined by a dot rather than one quoted part with a dot inside.
                    schema = base.FormatTableName(schema);

                    normalTableName = base.FormatTableName(normalTableName);
                    return String.Format("{0}.{1}", schema, normalTableName);
                }
            }

            // Null names and names without a dot go straight to the base formatting, without
            // doubling any bracket.
            return base.FormatTableName(tableName);
        }

        /// <summary>
        /// Returns Always true.
        /// </summary>                    
        /// <param name="connection">
        /// The connection to check supports the given table.
        /// </param>                      
        /// <param name="row">
        /// The row to check.
        /// </param>                      
        /// <param name="tableName">
        /// The table to check requested.
        /// </param>                      
        /// <param name="tableType">
        /// The type of table to check. Ex: system, user, etc.
        /// </param>                      
        /// <returns>
        /// Always true.
        /// </returns>                    
        protected override bool IncludeDataTable(System.Data.IDbConnection connection, System.Data.DataRow row, string tableName, string tableType)
        {
            return true;
        }

        /// <summary>
        /// Gets the list of parameters for the given stored procedure in the adapters database.
        /// </summary>
        /// <param name="storedProcedure">
        /// The stored procedure to get parameters for.
        /// </param>                      
        protected override void GetStoreProcedureParameters(StoredProcedure storedProcedure)
        {
            // The new connection is also stored in Connection, because SqlConnection reads that
            // property; it is disposed when the block ends.
            using (System.Data.IDbConnection conn = Connection = CreateConnection())
            {
                using (SqlCommand cmd = this.SqlConnection.CreateCommand())
                {
                    cmd.CommandText = storedProcedure.Name;
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;

                    // DeriveParameters needs an open connection, so the connection is opened
                    // before it is called.
                    SqlConnection.Open();

                    // This asks the server for the parameter list, which also includes the return
                    // value parameter; its direction is mapped like any other.
                    SqlCommandBuilder.DeriveParameters(cmd);

                    if (cmd.Parameters != null && cmd.Parameters.Count > 0)
                    {
                        for (int i = 0; i < cmd.Parameters.Count; i++)
                        {
                            StoredProcedureParameter paramenter = new StoredProcedureParameter();
                            paramenter.Name = cmd.Parameters[i].ParameterName;
                            paramenter.DataType = DatabaseAdapterBase.GetTypeFromSqlDbType(cmd.Parameters[i].SqlDbType);
                            paramenter.ParaType = DatabaseAdapterBase.GetParameterType(cmd.Parameters[i].Direction);

                            storedProcedure.Paramenters.Add(paramenter);
                        }
                    }
                }
            }
        }
        
        protected override System.Data.Common.DbProviderFactory CreateProviderFactory()
        {
            return System.Data.SqlClient.SqlClientFactory.Instance;
        }

        protected override bool IsSupportSelectIdentity
        {
            get { return true; }
        }

        /// <summary>
        /// Initializes an insert command using the given criteria.
        /// </summary>
        /// <param name="insertData">
        /// Result criteria.
        /// </param>
        public override void InitializeInsertCommand(Criteria insertData)
        {
            base.InitializeInsertCommand(insertData);
            // The identity select is appended straight after the insert text, so both run as one
            // batch and the new key comes back in a column named Identity.
            if (insertData.IsCreateIdentityTokenEnabled)
            {
                //append "select scope_identity()" after insert 
                Command.CommandText = Command.CommandText + "SELECT SCOPE_IDENTITY() AS [Identity]";
                // QueryString is kept equal to the command text so that both carry the appended
                // select.
                QueryString = Command.CommandText;
            }
        }

        /// <summary>
        /// Discovers the database tables included in this adapters object.
        /// </summary>
        public override void DiscoverDatabaseTables()
        {
            // Identity flags are set on the tables found by the base discovery; a failure here is
            // only reported, and the tables stay listed with no identity flag.
            base.DiscoverDatabaseTables();

            try
            {
                foreach (Table table in this.GetTablesWithIdentityColumn())
                {
                    table.HasIdentityColumn = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.DiagnosticException(ex);
            }
        }

        /// <summary>
        /// Gets the list of tables that include an identity column.
        /// </summary>
        /// <remarks>
        /// The logerror option for insert statements will allow for
        /// identity column data to be output when they are set.
        /// </remarks>
        /// <returns></returns>
        private IEnumerable<Table> GetTablesWithIdentityColumn()
        {
            List<string> names = new List<string>();
            using (var connection = this.CreateConnection() as System.Data.Common.DbConnection)
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    // The schema is selected with the table name so that names can be built the
                    // same way GetTableName lists them.
                    command.CommandText = "SELECT [schema] = s.name, [table] = t.name "
                        + "FROM sys.schemas AS s "
                        + "INNER JOIN sys.tables AS t ON s.[schema_id] = t.[schema_id] "
                        + "WHERE EXISTS(SELECT 1 FROM sys.identity_columns WHERE [object_id] = t.[object_id]);";

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                string schemaName = reader.GetString(reader.GetOrdinal("schema"));
                                string tableName = reader.GetString(reader.GetOrdinal("table"));
                                names.Add(String.Equals(schemaName, "dbo", StringComparison.OrdinalIgnoreCase)
                                    ? tableName
                                    : String.Format("{0}.{1}", schemaName, tableName));
                            }
                        }
                    }
                }
            }

            // The join compares table names exactly, so "sales.Orders" matches only the query row
            // built from schema "sales" and table "Orders".
            return ((IEnumerable<Table>)this.TableNames).Join(
                names,
                table => table.Name,
                name => name,
                (table, name) => table);
        }
    }
}
