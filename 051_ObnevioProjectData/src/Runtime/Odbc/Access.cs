namespace Obnevio.Project.Data.Runtime.Odbc
{
    using System.Data.Odbc;
    using Obnevio.Project.Data.Design;
    using System.Windows.Forms;

    /// <summary>
    /// The Access class provides the data layer to connect with Microsoft Access .mdb files.
    /// </summary>
    [SRDialogBrowse(BrowseType.Database, Filter = "AccessDatabaseFilter", Caption = "DatabaseBrowse")]
    [DataSourceDesigner(true, LocationType.Filepath)]
    [DataSourceInstallCheckByType("Microsoft Access Driver (*.mdb)", "ODBCDriverNotInstalled")]
    [DriverErrorCode(100)]
    [System.ComponentModel.Designer(typeof(DataSourceOdbcInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class Access : OdbcBase
    {
        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            // The braces are required around the driver name because it contains parentheses and a
            // comma-free special characters list.
            builder["Driver"] = "{Microsoft Access Driver (*.mdb)}";
            builder["Dbq"] = this.DatabaseName;
            // Uid and Pwd are always written, even when empty.
            builder["Uid"] = this.User;
            builder["Pwd"] = this.Password;
            this.ConnectionString = builder.ConnectionString;
        }
    }
}
