using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using Obnevio.Project.Data.Runtime;

namespace Obnevio.Project.Data.Runtime.Odbc
{
    /// <summary>
    /// Base for adapters that reach their database through an ODBC driver; subclasses only supply
    /// the connection string and driver-specific SQL and quoting.
    /// </summary>
    [Serializable]
    public abstract class OdbcBase : DatabaseAdapterBase
    {
        /// <summary>
        /// Valid only while the base command was created from an OdbcConnection; any other command
        /// type throws InvalidCastException here.
        /// </summary>
        protected OdbcCommand OdbcCommand => (OdbcCommand)base.Command;

        protected OdbcConnection OdbcConnection => (OdbcConnection)base.Connection;

        #region IAdapter Members

        protected override IDbConnection CreateConnection()
        {
            return new OdbcConnection(base.ConnectionString);
        }

        /// <summary>
        /// ODBC binds parameters by position, so every name maps to the same "?" marker and
        /// parameters must be added in the order they appear in the SQL text.
        /// </summary>
        protected override string FormatParameterName(string parameterName)
        {
            return "?";
        }

        #endregion

        protected override bool HandleException(string method, IDbConnection connection, Exception exception, out Exception newException)
        {
            // Only ODBC errors with this one SQLSTATE are rewrapped; everything else, including other
            // ODBC errors, falls through to the base handling.
            if (exception is OdbcException)
            {
                OdbcException odbcException = (OdbcException)exception;

                // SQLSTATE 22018 - invalid character value for cast (every OdbcException has the
                // same ErrorCode, 0x80131937, so it cannot tell the errors apart)
                if (odbcException.Errors.Count > 0 && odbcException.Errors[0].SQLState == "22018")
                {
                    // Data type mismatch in stored procedure
                    newException = new DataTypeMismatchException(odbcException.Message, odbcException.ErrorCode, odbcException);
                    // Returning true means the caller should raise newException instead of the
                    // original error.
                    return true;
                }
            }

            return base.HandleException(method, connection, exception, out newException);
        }

        protected override DbProviderFactory CreateProviderFactory()
        {
            return OdbcFactory.Instance;
        }

        /// <summary>
        /// Adds views to the table list; any failure is swallowed, so a driver without view
        /// metadata leaves only the tables already found.
        /// </summary>
        protected override void AddAdditionalTables(DbConnection connection, TableCollection tableCollection)
        {
            // a driver might not support GetSchema, or its views
            try
            {
                DataTable tableSchema = connection.GetSchema(OdbcMetaDataCollectionNames.Views);
                if (tableSchema != null)
                {
                    foreach (DataRow row in tableSchema.Rows)
                    {
                        string tableName = GetTableName(row);
                        string tableType = GetTableType(row);
                        if (IncludeDataTable(connection, row, tableName, tableType))
                        {
                            AddTableToTables(row, tableName, tableType);
                        }
                    }
                }
            }
            catch
            {
                //At this time, there is no information about data tables
                //Only manual entry of table name is supported
            }
        }

        protected override void GetStoreProcedureParameters(StoredProcedure storedProcedure)
        {
            // Assigning the base Connection lets OdbcConnection below return this new connection;
            // it is disposed when the block ends.
            using (Connection = (OdbcConnection)CreateConnection())
            {
                using (OdbcCommand cmd = OdbcConnection.CreateCommand())
                {
                    cmd.CommandText = storedProcedure.Name;
                    cmd.CommandType = CommandType.StoredProcedure;
                    OdbcConnection.Open();
                    // DeriveParameters needs an open connection and a stored-procedure command
                    // type, which is why both are set first.
                    OdbcCommandBuilder.DeriveParameters(cmd);
                    // only add parameters if we successfully derived parameters
                    if (cmd.Parameters != null && cmd.Parameters.Count > 0)
                    {
                        // Parameters are copied in derived order, which matters because ODBC binds
                        // them by position.
                        for (int i = 0; i < cmd.Parameters.Count; i++)
                        {
                            StoredProcedureParameter parameter = new StoredProcedureParameter();
                            parameter.Name = cmd.Parameters[i].ParameterName;
                            parameter.DataType = GetTypeFromDbType(cmd.Parameters[i].DbType);
                            parameter.ParaType = GetParameterType(cmd.Parameters[i].Direction);
                            storedProcedure.Paramenters.Add(parameter);
                        }
                    }
                }
            }
        }
    }
}
