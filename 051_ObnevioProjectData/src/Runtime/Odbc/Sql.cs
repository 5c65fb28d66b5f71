/*
 * SQL Server adapter over the {SQL Server} ODBC driver. It builds a trusted or credential-based
 * connection string, lists stored procedures from sysobjects, and appends SCOPE_IDENTITY to
 * inserts when an identity token is requested. After table discovery it also marks the tables that
 * have an identity column. GetTableName and FormatTableName work as a pair: the schema.name text
 * produced by one is split again at its first dot by the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using Obnevio.Project.Data.Design;

namespace Obnevio.Project.Data.Runtime.Odbc
{
    [DataSourceDialogBrowse(BrowseType.Host, LocationProviderType = typeof(SqlServerProvider), IsVisible = false)]
    [DataSourceDialogBrowse(BrowseType.Database, LocationProviderType = typeof(SqlServerProvider), IsVisible = false)]
    [DataSourceInstallCheckByType("SQL Server", "ODBCDriverNotInstalled")]
    [Designer(typeof(DataSourceOdbcInstallDesigner), typeof(DataSourceInstallDesigner))]
    [DriverErrorCode(107)]
    public class Sql : OdbcBase
    {
        protected override bool ContainsStoredProcedures => true;

        protected override string StoredProceduresQueryString
        {
            get
            {
                // xtype 'P' restricts the list to stored procedures, and the results are sorted by
                // name.
                return "SELECT name FROM sysobjects WHERE xtype='P' AND category = 0 ORDER BY name";
            }
        }

        protected override string GetTableName(DataRow dataRow)
        {
            string tableName = base.GetTableName(dataRow);

            // Convert.ToString turns a DBNull schema into an empty string, so a missing or dbo
            // schema leaves the bare name: sales with Orders gives sales.Orders, while dbo with
            // Orders gives Orders.
            string tableOwner = Convert.ToString(dataRow[(int)SqlMetaDataColumn.Schema]);

            if (!string.IsNullOrEmpty(tableOwner) && !string.Equals(tableOwner, "dbo", StringComparison.OrdinalIgnoreCase))
            {
                return string.Format("{0}.{1}", tableOwner, tableName);
            }

            return tableName;
        }

        protected override string FormatTableName(string tableName)
        {
            if (tableName != null)
            {
                // Only the first dot splits, so a.b.c gives schema a and table b.c.
                int separator = tableName.IndexOf('.');
                if (separator != -1)
                {
                    string dboName = tableName.Substring(0, separator);
                    string realName = tableName.Substring(separator + 1);

                    // Above we assume that the dbo and table name are valid (in case of nvarchar)
                    // So, we replace ']' with ']]' if necessary
                    if (dboName != null && dboName.Contains("]"))
                    {
                        dboName = dboName.Replace("]", "]]");
                    }
                    if (realName != null && realName.Contains("]"))
                    {
                        realName = realName.Replace("]", "]]");
                    }

                    // Each part goes through the base formatter on its own, so the dot between
                    // them stays outside any quoting.
                    dboName = base.FormatTableName(dboName);
                    realName = base.FormatTableName(realName);

                    return string.Format("{0}.{1}", dboName, realName);
                }
            }

            // Null and names without a dot are passed to the base formatter unchanged.
            return base.FormatTableName(tableName);
        }

        protected override void InitializeConnectionString()
        {
            // Trusted_Connection=yes replaces UID and PWD, so User and Password are ignored in
            // this branch.
            if (UseSSPI)
            {
                OdbcConnectionStringBuilder connBS = new OdbcConnectionStringBuilder();
                connBS["Driver"] = "{SQL Server}";
                connBS["Server"] = Host;
                connBS["Database"] = DatabaseName;
                connBS["Trusted_Connection"] = "yes";
                ConnectionString = connBS.ConnectionString;
            }
            else
            {
                OdbcConnectionStringBuilder connB = new OdbcConnectionStringBuilder();
                connB["Driver"] = "{SQL Server}";
                connB["Server"] = Host;
                connB["Database"] = DatabaseName;
                connB["UID"] = User;
                connB["PWD"] = Password;
                ConnectionString = connB.ConnectionString;
            }
        }

        protected override bool IsSupportSelectIdentity => true;

        public override void InitializeInsertCommand(Criteria insertData)
        {
            base.InitializeInsertCommand(insertData);

            // Append the SQL statement to get the newly added ID
            if (insertData.IsCreateIdentityTokenEnabled)
            {
                // QueryString is rewritten afterwards so it matches the command text that actually
                // runs, including the appended SELECT.
                Command.CommandText += "SELECT SCOPE_IDENTITY() AS [Identity]";
                QueryString = Command.CommandText;
            }
        }
        public override void DiscoverDatabaseTables()
        {
            // Base discovery must come first, because the identity marking below looks tables up
            // in the TableNames it fills. A failure while marking is only reported as diagnostic,
            // and the discovered tables are kept.
            base.DiscoverDatabaseTables();
            try
            {
                foreach (Table table in GetTablesWithIdentityColumn())
                {
                    table.HasIdentityColumn = true;
                }
            }
            catch (Exception ex)
            {
                Obnevio.ExceptionHandler.DiagnosticException(ex);
            }
        }

        private IEnumerable<Table> GetTablesWithIdentityColumn()
        {
            List<String> tables = new List<string>();
            // Opens a separate connection of its own, which is closed before the join below runs.
            using (System.Data.Common.DbConnection conn = (System.Data.Common.DbConnection)CreateConnection())
            {
                conn.Open();
                using (System.Data.Common.DbCommand sqlCommand = conn.CreateCommand())
                {
                    // Returns bare table names without their schema for every table that has at
                    // least one identity column.
                    sqlCommand.CommandText = "SELECT [table] = t.name FROM sys.schemas AS s INNER JOIN sys.tables AS t ON s.[schema_id] = t.[schema_id] WHERE EXISTS(SELECT 1 FROM sys.identity_columns WHERE [object_id] = t.[object_id]);";
                    using (System.Data.Common.DbDataReader reader = sqlCommand.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {

                            while (reader.Read())
                            {
                                tables.Add(reader.GetString(reader.GetOrdinal("table")));
                            }
                        }
                    }
                }
            }

            // Join is evaluated lazily inside the caller's foreach and keeps each TableNames entry
            // whose Name equals a returned name exactly. A schema-qualified entry such as
            // sales.Orders therefore matches only if that same text was returned.
            return TableNames.Join(tables, table => table.Name, name => name, (table, name) => table);
        }
    }
}
