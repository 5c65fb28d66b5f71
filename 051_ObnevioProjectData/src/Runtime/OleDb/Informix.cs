namespace Obnevio.Project.Data.Runtime.OleDb
{
    using System;
    using System.Data.OleDb;
    using Obnevio.Project.Data.Design;

    /// <summary>
    /// The Informix class provides the data layer to connect with an Informix Database.
    /// </summary>
    [DataSourceInstallCheckByType("Ifxoledbc", "OLEDriverNotInstalled")]
    [System.ComponentModel.Designer(typeof(DataSourceOleInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class Informix : OleDbBase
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
                // The empty query means no stored procedure list comes back from a query, even
                // though ContainsStoredProcedures is true.
                return string.Empty;
            }
        }

        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder["Provider"] = "Ifxoledbc";
            // The provider expects database and server in one value, for example
            // "stores@ol_server".
            builder["Data Source"] = this.DatabaseName + "@" + Host;
            // Credentials are added only when a user name is given; otherwise no user or password
            // is sent.
            if (!String.IsNullOrEmpty(User))
            {
                builder["Password"] = this.Password;
                builder["User ID"] = this.User;
            }

            this.ConnectionString = builder.ConnectionString;
        }
    }
}
