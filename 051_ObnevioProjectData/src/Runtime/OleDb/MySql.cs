namespace Obnevio.Project.Data.Runtime.OleDb
{
    using System.Data.OleDb;
    using Obnevio.Project.Data.Design;

    /// <summary>
    /// The MySql class provides the data layer to connect with a MySql database.
    /// </summary>
    [DataSourceInstallCheckByType("MySQLProv", "OLEDriverNotInstalled")]
    [System.ComponentModel.Designer(typeof(DataSourceOleInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class MySql : OleDbBase
    {
        /// <summary>
        /// Returns true to indicate this adapter supports stored procedures.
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
                // The list is read from the mysql.proc system table, so the user needs read access
                // to it.
                return "SELECT name FROM mysql.proc WHERE type='PROCEDURE' ORDER BY name";
            }
        }

        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder["Provider"] = "MySQLProv";
            builder["Data Source"] = this.DatabaseName;
            // Password and user are always set, even when empty.
            builder["Password"] = this.Password;
            builder["User Id"] = this.User;

            this.ConnectionString = builder.ConnectionString;
        }
    }
}
