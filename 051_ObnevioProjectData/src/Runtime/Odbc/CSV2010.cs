namespace Obnevio.Project.Data.Runtime.Odbc
{
    using System.Data.Odbc;
    using System.Windows.Forms;
    using Obnevio.Project.Data.Design;
    
    /// <summary>
    /// The Csv class provides the data layer to connect with Csv files.
    /// </summary>
    [SRDialogBrowse(BrowseType.Database, Caption = "DatabaseBrowse", DialogType = typeof(FolderBrowserDialog))]
    [DataSourceDesigner(false, LocationType.FolderPath)]
    [DataSourceInstallCheckByType("Microsoft Access Text Driver (*.txt, *.csv)", "ODBCDriverNotInstalled")]
    [DriverErrorCode(101)]
    [System.ComponentModel.Designer(typeof(DataSourceOdbcInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class CSV2010 : OdbcBase
    {
        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            builder["Driver"] = "{Microsoft Access Text Driver (*.txt, *.csv)}";
            // For the Text driver, Dbq is the folder; each file with one of the listed extensions
            // becomes a table.
            builder["Dbq"] = this.DatabaseName;
            builder["Extensions"] = "asc,csv,tab,txt";
            this.ConnectionString = builder.ConnectionString;
        }
    }
}
