/*
 * Pervasive adapter over the Pervasive ODBC Client Interface driver. It builds a connection string
 * from host and database, and adds credentials only when SSPI is off. It wraps table and column
 * names in double quotes before they go into SQL.
 */
using System.ComponentModel;
using System.Data.OleDb;
using System.Data.Odbc;
using Obnevio.Project.Data.Design;

namespace Obnevio.Project.Data.Runtime.Odbc
{
    [DataSourceInstallCheckByType("Pervasive ODBC Client Interface", "ODBCDriverNotInstalled")]
    [Designer(typeof(DataSourceOdbcInstallDesigner), typeof(DataSourceInstallDesigner))]
    [DriverErrorCode(106)]
    public class Pervasive : OdbcBase
    {
        protected override bool ContainsStoredProcedures => true;

        protected override string StoredProceduresQueryString
        {
            get
            {
                return "";
            }
        }
        protected override void InitializeConnectionString()
        {
            // When UseSSPI is set, the uid and PWD keys are left out entirely, so User and
            // Password have no effect on the connection string.
            if (UseSSPI)
            {
                OdbcConnectionStringBuilder connBS = new OdbcConnectionStringBuilder();
                connBS["Driver"] = "Pervasive ODBC Client Interface";
                connBS["ServerName"] = Host;
                connBS["dbq"] = DatabaseName;
                ConnectionString = connBS.ConnectionString;
            }
            else
            {
                OdbcConnectionStringBuilder connB = new OdbcConnectionStringBuilder();
                connB["Driver"] = "Pervasive ODBC Client Interface";
                connB["ServerName"] = Host;
                connB["dbq"] = DatabaseName;
                connB["uid"] = User;
                connB["PWD"] = Password;
                ConnectionString = connB.ConnectionString;
            }
        }

        /// <summary>
        /// Wraps the name in double quotes, so Order Date becomes "Order Date" and a name with
        /// spaces stays one identifier.
        /// </summary>
        protected override string FormatColumnName(string columnName)
        {
            return string.Format("\"{0}\"", columnName);
        }

        /// <summary>
        /// Table names get the same double-quote wrapping as columns, so Customer List becomes
        /// "Customer List".
        /// </summary>
        protected override string FormatTableName(string tableName)
        {
            return string.Format("\"{0}\"", tableName);
        }
    }
}
