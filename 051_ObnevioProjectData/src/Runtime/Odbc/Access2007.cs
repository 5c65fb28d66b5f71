namespace Obnevio.Project.Data.Runtime.Odbc
{
    using System.Data.Odbc;
    using Obnevio.Project.Data.Design;
    using System.Windows.Forms;

    /// <summary>
    /// The Access2007 class provides the data layer to connect with Microsoft Access 2007 .mdb and .accdb files.
    /// </summary>
    [SRDialogBrowse(BrowseType.Database, Filter = "AccessDatabaseFilter", Caption = "DatabaseBrowse")]
    [DataSourceDesigner(true, LocationType.Filepath)]
    [DataSourceInstallCheckByType("Microsoft Access Driver (*.mdb, *.accdb)", "ODBCDriverNotInstalled")]
    [DriverErrorCode(100)]
    [System.ComponentModel.Designer(typeof(DataSourceOdbcInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class Access2007 : OdbcBase
    {
        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            // This driver name must match the installed name checked by the attribute; it also
            // opens .accdb files.
            builder["Driver"] = "{Microsoft Access Driver (*.mdb, *.accdb)}";
            builder["Dbq"] = this.DatabaseName;
            builder["Uid"] = this.User;
            builder["Pwd"] = this.Password;
            this.ConnectionString = builder.ConnectionString;
        }
    }
}
