namespace Obnevio.Project.Data.Runtime.OleDb
{
    using System.Data.OleDb;
    using Obnevio.Project.Data.Design;
    using System.Windows.Forms;

    /// <summary>
    /// The Excel class provides the data layer to connect with Microsoft Excel spreadsheets.
    /// </summary>
    [SRDialogBrowse(BrowseType.Database, Filter = "ExcelDatabaseFilter", Caption = "ExcelCaption")]
    [DataSourceDesigner(false, LocationType.Filepath, ServerLocationVisible = false)]
    [DataSourceInstallCheckByType("Microsoft.Jet.OLEDB.4.0", "OLEDriverNotInstalled")]
    [System.ComponentModel.Designer(typeof(DataSourceOleInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class Excel : OleDbBase
    {
        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder["Provider"] = "Microsoft.Jet.OLEDB.4.0";
            builder["Data Source"] = this.DatabaseName;
            // HDR=Yes takes the first row as column names; IMEX=1 reads mixed-type columns as text
            // instead of guessing a type.
            builder["Extended Properties"] = "Excel 8.0;HDR=Yes;IMEX=1";
            this.ConnectionString = builder.ConnectionString;
        }
    }
}
