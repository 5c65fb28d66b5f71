/*
 * Opens Excel workbooks through the ODBC driver that accepts .xls, .xlsx, .xlsm and .xlsb files,
 * passing the DatabaseName path as Dbq and keeping every table the schema lists.
 */
namespace Obnevio.Project.Data.Runtime.Odbc
{
    using System.Data;
    using System.Data.Odbc;
    using Obnevio.Project.Data.Design;
    using System.Windows.Forms;

    /// <summary>
    /// The Excel2007 class provides the data layer to connect with Microsoft Excel spreadsheets.
    /// </summary>
    [SRDialogBrowse(BrowseType.Database, Filter = "ExcelDatabaseFilter", Caption = "ExcelCaption")]
    [DataSourceDesigner(false, LocationType.Filepath)]
    [DataSourceInstallCheckByType("Microsoft Excel Driver (*.xls, *.xlsx, *.xlsm, *.xlsb)", "ODBCDriverNotInstalled")]
    [DriverErrorCode(102)]
    [System.ComponentModel.Designer(typeof(DataSourceOdbcInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class Excel2007 : OdbcBase
    {
        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            // The braced driver name is the same text the install-check attribute looks for; no
            // credentials are set.
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            builder["Driver"] = "{Microsoft Excel Driver (*.xls, *.xlsx, *.xlsm, *.xlsb)}";
            builder["Dbq"] = this.DatabaseName;
            this.ConnectionString = builder.ConnectionString;
        }

        /// <summary>
        /// Every table row is included, so the base class's filtering never applies here.
        /// </summary>
        protected override bool IncludeDataTable(IDbConnection connection, DataRow row, string tableName, string tableType)
        {
            return true;
        }
    }
}
