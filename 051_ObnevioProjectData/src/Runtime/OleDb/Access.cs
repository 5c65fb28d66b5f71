namespace Obnevio.Project.Data.Runtime.OleDb
{
    using System.Data.OleDb;
    using Obnevio.Project.Data.Design;
    using System.Windows.Forms;

    /// <summary>
    /// The Access class provides the data layer to connect with Microsoft Access .mdb files.
    /// </summary>
    [SRDialogBrowse(BrowseType.Database, Filter = "AccessDatabaseFilter", Caption = "DatabaseBrowse")]
    [DataSourceDesigner(true, LocationType.Filepath)]
    [DataSourceInstallCheckByType("Microsoft.Jet.OLEDB.4.0", "OLEDriverNotInstalled")]
    [System.ComponentModel.Designer(typeof(DataSourceOleInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class Access : OleDbBase
    {
        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            // Jet reads the .mdb path given by DatabaseName; the adapter passes no user or
            // password.
            builder["Provider"] = "Microsoft.Jet.OLEDB.4.0";
            builder["Data Source"] = this.DatabaseName;
            this.ConnectionString = builder.ConnectionString;
        }
    }
}
