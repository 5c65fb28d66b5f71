/*
 * Connects to a data source named by DSNValue, looking up its registered details through
 * OdbcManager as a user or system source according to UserSource. Most overrides branch on whether
 * those details list an EXCEL engine. Such sources leave name formatting to the base class, warn
 * when the workbook seems open in a running Excel process, and get Excel-specific error text.
 * Other sources quote table and column names that contain a space. HandleException wraps each
 * exception it receives in an InvalidOperationException whose message adds the file or directory,
 * the database and the failing method from the same lookup.
 */
namespace Obnevio.Project.Data.Runtime.Odbc
{
    using System;
    using System.Text;
    using System.Data;
    using System.Data.Odbc;
    using Obnevio.Project.Data.Design;
    using System.Diagnostics;
    using Obnevio.UI;
    using System.IO; 
    using System.Windows.Forms;
    
    /// <summary>
    /// The Dsn class. 
    /// </summary>
    public class Dsn : OdbcBase
    {
        /// <summary>
        /// Initializes basic connection string using adapter parameters.
        /// </summary>
        protected override void InitializeConnectionString()
        {
            // With no user name the string names only the DSN, e.g. DSNValue Sales gives
            // Dsn=Sales; otherwise uid and Pwd are added, the password even when it is empty.
            if (String.IsNullOrEmpty(User))
            {
                OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
                builder["Dsn"] = DSNValue;
                ConnectionString = builder.ConnectionString;
            }
            else
            {
                OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
                builder["Dsn"] = DSNValue;
                builder["uid"] = User;
                builder["Pwd"] = Password;
                ConnectionString = builder.ConnectionString;
            }
        }

        protected override string FormatTableName(string tableName)
        {
            // A null lookup result skips the Excel branch and falls through to the space-quoting
            // rule below.
            DsnSourceInfo info = OdbcManager.GetSourceInfo(UserSource ? DSNType.User : DSNType.System, DSNValue);

            if (info != null && info.Engines.Contains("EXCEL"))
            {
                return base.FormatColumnName(tableName);
            }

            // Only names containing a space are wrapped in double quotes, e.g. Order Details
            // becomes "Order Details" while Orders is returned as is; a null name formats to an
            // empty string.
            if (tableName != null && tableName.Contains(" "))
            {
                return String.Format("\"{0}\"", tableName);
            }
            else
            {
                return String.Format("{0}", tableName);
            }
        }

        /// <summary>
        /// Applies the same rules as FormatTableName to column names from the same source.
        /// </summary>
        protected override string FormatColumnName(string columnName)
        {
            DsnSourceInfo info = OdbcManager.GetSourceInfo(UserSource ? DSNType.User : DSNType.System, DSNValue);

            if (info != null && info.Engines.Contains("EXCEL"))
            {
                return base.FormatColumnName(columnName);
            }

            if (columnName != null && columnName.Contains(" "))
            {
                return String.Format("\"{0}\"", columnName);
            }
            else
            {
                return String.Format("{0}", columnName);
            }
        }

        protected override bool IncludeDataTable(IDbConnection connection, DataRow row, string tableName, string tableType)
        {
            OdbcConnection conn = connection as OdbcConnection;
            // This checks the connection's DataSource, case-insensitively, rather than the DSN's
            // engine list; when it equals EXCEL, every listed table is kept.
            if (conn != null && String.Compare(conn.DataSource, "EXCEL", true) == 0)
            {
                return true;
            }
            return base.IncludeDataTable(connection, row, tableName, tableType);
        }

        protected override System.Data.IDbConnection CreateConnection()
        {
            DsnSourceInfo info = OdbcManager.GetSourceInfo(UserSource ? DSNType.User : DSNType.System, DSNValue);
            // For Excel sources a warning is shown if the workbook looks open, but the connection
            // is created either way.
            if (info != null && info.Engines.Contains("EXCEL"))
            {
                Process[] processes = System.Diagnostics.Process.GetProcessesByName("EXCEL");

                bool found = false;
                // Window titles are matched on the file name alone, e.g. a DBQ of C:\data\book.xls
                // is searched as book.xls, so any Excel window whose title contains it counts.
                string temp = Path.GetFileName(info.DBQ);

                foreach (Process p in processes)
                {
                    if (p.MainWindowTitle != null && p.MainWindowTitle.Contains(temp))
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    // The prompt is shown over the active form and disposed once dismissed; it
                    // does not stop the base connection below.
                    using (var prompt = new MessageBoxPrompt("ExcelInUsePrompt", Resources.ExcelInUsePrompt, DialogResult.OK, true, MessageBoxButtons.OK))
                    {
                        ((Prompt)prompt).Show(Form.ActiveForm, String.Format(Resources.ExcelInUse, info.DBQ), BaseProject.Name);
                    }
                }
            }

            return base.CreateConnection();
        }

        /// <summary>
        /// Always returns true with a new exception that keeps the original as its inner exception.
        /// </summary>
        protected override bool HandleException(string method, IDbConnection connection, Exception exception, out Exception newException)
        {
            DsnSourceInfo info = OdbcManager.GetSourceInfo(UserSource ? DSNType.User : DSNType.System, DSNValue);
            bool excel = info != null && info.Engines.Contains("EXCEL");

            //construct our new exception
            StringBuilder builder = new StringBuilder();                 

            OdbcException odbcEx = exception as OdbcException;

            // An exception with an empty message gets a generic text naming the DSN, the Excel
            // variant when the source uses the EXCEL engine; one specific ODBC error code on an
            // Excel source gets the Excel text plus the driver's message; anything else keeps its
            // own message.
            if (exception != null && String.IsNullOrEmpty(exception.Message))
            {
                if (excel == true)
                {
                    builder.Append(ER.FormatErrorMessage(ER.ErrorType.InvalidOperation, ER.ExcelEmptyODBCError, new object[] { DSNValue, }));
                }
                else
                {
                    builder.Append(ER.FormatErrorMessage(ER.ErrorType.InvalidOperation, ER.UnknownODBCErrorFile, new object[] { DSNValue }));
                }
            }
            else if (odbcEx != null && odbcEx.ErrorCode == -2146232009 && excel == true)
            {
                builder.Append(ER.FormatErrorMessage(ER.ErrorType.InvalidOperation, ER.ExcelEmptyODBCError, new object[] { DSNValue, }));
                builder.AppendFormat(Errors.BracketFormat, Errors.Message, odbcEx.Message);
            }
            else
            {
                builder.Append(exception.Message);
            }

            // Location details follow the message: the DBQ file when set, otherwise the default
            // directory, then the database name if any.
            if (info != null && !String.IsNullOrEmpty(info.DBQ))
            {
                builder.AppendFormat(Errors.BracketFormat, Errors.File, info.DBQ);
            }
            else if (info != null && !String.IsNullOrEmpty(info.DefaultDir))
            {
                builder.AppendFormat(Errors.BracketFormat, Errors.Directory, info.DefaultDir);
            }

            if (info != null && !String.IsNullOrEmpty(info.Database))
            {
                builder.AppendFormat(Errors.BracketFormat, Errors.Database, info.Database);
            }
           
            // The failing method name is always appended last.
            builder.AppendFormat(Errors.BracketFormat, Errors.Method, method);

            newException = new InvalidOperationException(builder.ToString(), exception);
            return true;
        }
    }
}
