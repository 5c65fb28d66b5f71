/*
 * Oracle adapter over the Microsoft ODBC for Oracle driver, which lists stored procedures from
 * USER_PROCEDURES and builds its connection string from host and credentials.
 */
using System.ComponentModel;
using Obnevio.Project.Data.Design;
using System.Data.Odbc;

namespace Obnevio.Project.Data.Runtime.Odbc
{
    [DataSourceInstallCheckByType("Microsoft ODBC for Oracle", "ODBCDriverNotInstalled")]
    [Designer(typeof(DataSourceOdbcInstallDesigner), typeof(DataSourceInstallDesigner))]
    [DriverErrorCode(105)]
    public class OracleOdbc : OdbcBase
    {

        protected override bool ContainsStoredProcedures => true;

        protected override string StoredProceduresQueryString
        {
            get
            {
                // Lists only the procedures owned by the connected user, sorted by name.
                return "SELECT PROCEDURE_NAME FROM USER_PROCEDURES ORDER BY PROCEDURE_NAME";
            }
        }


        /// <summary>
        /// No database key is written: Host alone goes to Server, and User and Password are always
        /// included.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            OdbcConnectionStringBuilder connB = new OdbcConnectionStringBuilder();
            connB["Driver"] = "{Microsoft ODBC for Oracle}";
            connB["Server"] = Host;
            connB["Uid"] = User;
            connB["Pwd"] = Password;
            ConnectionString = connB.ConnectionString;
        }
    }

}
