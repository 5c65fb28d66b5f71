namespace Obnevio.Project.Data.Runtime.Odbc
{
    using System;
    using System.Data.Odbc;
    using Obnevio.Project.Data.Design;
    using System.Windows.Forms;

    /// <summary>
    /// The Informix class provides the data layer to connect with an Informix Database.
    /// </summary>
    [DataSourceInstallCheckByType("IBM INFORMIX ODBC DRIVER", "ODBCDriverNotInstalled")]
    [DriverErrorCode(104)]
    [System.ComponentModel.Designer(typeof(DataSourceOdbcInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class Informix : OdbcBase
    {
        /// <summary>
        /// Returns true to indicate that this instance supports stored procedures.
        /// </summary>
        protected override bool ContainsStoredProcedures
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the query to retrieve stored procedure information (such as identity columns) for
        /// the given client for all databases.
        /// </summary>
        protected override string StoredProceduresQueryString
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            builder["Driver"] = "{IBM INFORMIX ODBC DRIVER}";
            // Server and database are separate keys here, unlike the OleDb Informix form.
            builder["Server"] = this.Host;
            builder["Database"] = this.DatabaseName;
            // Credentials are sent only when a user name is given.
            if (!String.IsNullOrEmpty(User))
            {
                builder["Uid"] = this.User;
                builder["Pwd"] = this.Password;
            }

            this.ConnectionString = builder.ConnectionString;
        }

        /// <summary>
        /// Formats a table name to be included in query statements.  This implementation does not format the table name.
        /// </summary>
        /// <param name="tableName">
        /// The table name to format.
        /// </param>
        /// <returns>
        /// Returns the given table name with no changes.
        /// </returns>
        protected override string FormatTableName(string tableName)
        {
            // Names are used as they are, so a name that needs quoting will not be escaped.
            return tableName;
        }

        /// <summary>
        /// Formats a column name to be included in query statements.  This implementation does not format the column name.
        /// </summary>
        /// <param name="columnName">
        /// The column name to format.
        /// </param>
        /// <returns>
        /// Returns the given column name with no changes.
        /// </returns>
        protected override string FormatColumnName(string columnName)
        {
            return columnName;
        }
    }
}
