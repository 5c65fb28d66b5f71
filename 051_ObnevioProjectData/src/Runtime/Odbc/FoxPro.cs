namespace Obnevio.Project.Data.Runtime.Odbc
{
    using System;
    using System.IO;
    using System.Data.Odbc;
    using Obnevio.Project.Data.Design;
    using System.Windows.Forms;

    /// <summary>
    /// The FoxPro class provides the data layer to connect with FoxPro .dbf files.
    /// </summary>
    [SRDialogBrowse(BrowseType.Database, Filter = "FoxproFilter", Caption = "DatabaseBrowse")]
    [DataSourceDesigner(false, LocationType.Filepath)]
    [DataSourceInstallCheckByType("Microsoft Visual FoxPro Driver", "ODBCDriverNotInstalled")]
    [DriverErrorCode(103)]
    [System.ComponentModel.Designer(typeof(DataSourceOdbcInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class FoxPro : OdbcBase
    {
        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            // SourceType comes from the file extension, so "data.dbc" gives "DBC"; a path with no
            // extension falls back to "DBF".
            string extension = Path.GetExtension(this.DatabaseName).ToUpperInvariant();
            extension = extension.Replace(".", string.Empty);
            if (string.IsNullOrEmpty(extension))
            {
                extension = "DBF";
            }

            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            builder["Driver"] = "{Microsoft Visual FoxPro Driver}";
            builder["SourceType"] = extension;
            builder["SourceDB"] = this.DatabaseName;
            // Tables open shared, deleted rows are hidden, and nulls are not allowed.
            builder["Exclusive"] = "No";
            builder["NULL"] = "NO";
            builder["Collate"] = "Machine";
            builder["BACKGROUNDFETCH"] = "NO";
            builder["DELETED"] = "YES";
            this.ConnectionString = builder.ConnectionString;
        }

        /// <summary>
        /// Formats the name of the column so that it can be used in 
        /// a query against FoxPro when writting to a database.
        /// </summary>
        /// <param name="columnName">
        /// The name of the column to format.
        /// </param>
        /// <returns>
        /// The string will remain unchanged for this connection type.
        /// </returns>
        protected override string FormatColumnName(string columnName)
        {
            // Column names are passed through as they are, without quoting.
            return columnName;
        }
    }
}
