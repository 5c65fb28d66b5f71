/*
 * Opens .xls workbooks through the ODBC Excel driver, with the path in DatabaseName as the Dbq
 * value, and keeps every table the schema lists.
 */
namespace Obnevio.Project.Data.Runtime.Odbc
{
    using System.Data;
    using System.Data.Odbc;
    using Obnevio.Project.Data.Design;
    using System.Windows.Forms;
    
    /// <summary>
    /// The Excel class provides the data layer to connect with Microsoft Excel spreadsheets.
    /// </summary>
    [SRDialogBrowse(BrowseType.Database, Filter = "ExcelDatabaseFilter", Caption = "ExcelCaption")]
    [DataSourceDesigner(false, LocationType.Filepath)]
    [DataSourceInstallCheckByType("Microsoft Excel Driver (*.xls)", "ODBCDriverNotInstalled")]
    [DriverErrorCode(102)]
    [System.ComponentModel.Designer(typeof(DataSourceOdbcInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class Excel : OdbcBase
    {
        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            // Only the driver and file path are set; no user name or password is passed.
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            builder["Driver"] = "{Microsoft Excel Driver (*.xls)}";
            builder["Dbq"] = this.DatabaseName;
            this.ConnectionString = builder.ConnectionString;
        }

        /// <summary>
        /// Returns true for every row, so no listed table is filtered out by the base class's
        /// rules.
        /// </summary>
        protected override bool IncludeDataTable(IDbConnection connection, DataRow row, string tableName, string tableType)
        {
            return true;
        }
    }
}
