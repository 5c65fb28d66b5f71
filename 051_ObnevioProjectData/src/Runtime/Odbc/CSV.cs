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
    [DataSourceInstallCheckByType("Microsoft Text Driver (*.txt; *.csv)", "ODBCDriverNotInstalled")]
    [DriverErrorCode(101)]
    [System.ComponentModel.Designer(typeof(DataSourceOdbcInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class CSV : OdbcBase
    {
        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            // This driver name uses a semicolon, unlike CSV2010; the braces keep the semicolon
            // from ending the value in the connection string.
            builder["Driver"] = "{Microsoft Text Driver (*.txt; *.csv)}";
            builder["Dbq"] = this.DatabaseName;
            builder["Extensions"] = "asc,csv,tab,txt";
            this.ConnectionString = builder.ConnectionString;
        }
    }
}
