namespace Obnevio.Project.Data.Runtime.OleDb
{
    using System.Data.OleDb;
    using Obnevio.Project.Data.Design;
    using System.Windows.Forms;

    /// <summary>
    /// The FoxPro class provides the data layer to connect with FoxPro .dbf files.
    /// </summary>
    [SRDialogBrowse(BrowseType.Database, Filter = "FoxproFilter", Caption = "DatabaseBrowse")]
    [DataSourceDesigner(false, LocationType.Filepath, ServerLocationVisible = false)]
    [DataSourceInstallCheckByType("vfpoledb.1", "OLEDriverNotInstalled")]
    [System.ComponentModel.Designer(typeof(DataSourceOleInstallDesigner), typeof(DataSourceInstallDesigner))]
    public class FoxPro : OleDbBase
    {
        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder["Provider"] = "vfpoledb.1";
            // DatabaseName holds the .dbf or database file path given to the provider. No
            // credentials are set.
            builder["Data Source"] = this.DatabaseName;
            this.ConnectionString = builder.ConnectionString;
        }

        /// <summary>
        /// Formats the name of the parameter so that it can be used in a query against Foxpro.
        /// </summary>
        /// <param name="parameterName">
        /// The name of the parameter to format.
        /// </param>
        /// <returns>
        /// Returns just a ? because Foxpro ole drivers expect just a question mark for each
        /// param in the query string.
        /// </returns>
        protected override string FormatParameterName(string parameterName)
        {
            // Every parameter becomes a positional "?", so values must be added in the same order
            // as the placeholders in the query text; names are ignored.
            return "?";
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
            // Column names are passed through as they are, without quoting, so a name with a space
            // or a reserved word is not escaped.
            return columnName;
        }
    }
}
