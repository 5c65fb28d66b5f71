namespace Obnevio.Project.Data.Runtime.OleDb
{
    using System.Data.OleDb;
    using System.Windows.Forms;
    using Obnevio.Project.Data.Design;

    /// <summary>
    /// The Csv class provides the data layer to connect with Csv files.
    /// </summary>
    [SRDialogBrowse(BrowseType.Database, Caption = "DatabaseBrowse", DialogType = typeof(FolderBrowserDialog))]
    [DataSourceDesigner(false, LocationType.FolderPath)]
    [DataSourceInstallCheckByType("Microsoft.Jet.OLEDB.4.0", "OLEDriverNotInstalled")]
    [System.ComponentModel.Designer(typeof(DataSourceOleInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class CSV : OleDbBase
    {
        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder["Provider"] = "Microsoft.Jet.OLEDB.4.0";
            builder["Data Source"] = this.DatabaseName;
            // For the Text engine, Data Source is the folder and each file in it is a table.
            // IMEX=1 reads mixed-type columns as text.
            builder["Extended Properties"] = "Text; IMEX=1";
            this.ConnectionString = builder.ConnectionString;
        }
    }
}
