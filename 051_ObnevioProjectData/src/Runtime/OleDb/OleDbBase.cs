namespace Obnevio.Project.Data.Runtime.OleDb
{
    using System;
    using System.Data.OleDb;
    using System.Data.Common;
    using System.Data; 

    /// <summary>
    /// The OleDbBase class provides the data layer to connect with OLE DB data sources.
    /// </summary>
    [Serializable]
    public abstract class OleDbBase : DatabaseAdapterBase
    {
        /// <summary>
        /// Gets the OleDbCommand for this oledb data source adapter.
        /// </summary>
        protected OleDbCommand OleCommand
        {
            // This cast holds only while Command was created by this adapter's OleDb factory.
            get { return (OleDbCommand)this.Command; }
        }

        /// <summary>
        /// Gets the OleDB connection used in this adapter.
        /// </summary>
        protected OleDbConnection OleConnection
        {
            get { return (OleDbConnection)this.Connection; }
        }

        /// <summary>
        /// Initializes a new connection to the database.
        /// </summary>
        /// <returns>OleDb implementation of IDbConnection</returns>
        protected override System.Data.IDbConnection CreateConnection()
        {
            // The connection is returned closed; callers open it.
            return new OleDbConnection(ConnectionString);
        }

        /// <summary>
        /// Creates the DbProviderFactory using the correct Instance static.
        /// </summary>
        /// <returns></returns>
        protected override DbProviderFactory CreateProviderFactory()
        {
            return OleDbFactory.Instance;
        }

        /// <summary>
        /// Gets the list of parameters for the given stored procedure in the adapters database.
        /// </summary>
        /// <param name="storedProcedure">
        /// The stored procedure to get parameters for.
        /// </param>                      
        protected override void GetStoreProcedureParameters(StoredProcedure storedProcedure)
        {
            // The new connection is also stored in Connection, because OleConnection reads that
            // property; it is disposed when the block ends.
            using (IDbConnection conn = Connection = CreateConnection())
            {
                using (OleDbCommand cmd = this.OleConnection.CreateCommand())
                {
                    cmd.CommandText = storedProcedure.Name;
                    cmd.CommandType = CommandType.StoredProcedure;

                    // OleDbCommandBuilder.DeriveParameters needs an open connection, and whether
                    // it works depends on the provider.
                    OleConnection.Open();

                    OleDbCommandBuilder.DeriveParameters(cmd);

                    if (cmd.Parameters != null && cmd.Parameters.Count > 0)
                    {
                        for (int i = 0; i < cmd.Parameters.Count; i++)
                        {
                            StoredProcedureParameter paramenter = new StoredProcedureParameter();
                            paramenter.Name = cmd.Parameters[i].ParameterName;
                            // OleDb exposes DbType rather than SqlDbType, so the general type
                            // mapping is used.
                            paramenter.DataType = DatabaseAdapterBase.GetTypeFromDbType(cmd.Parameters[i].DbType);
                            paramenter.ParaType = DatabaseAdapterBase.GetParameterType(cmd.Parameters[i].Direction);

                            storedProcedure.Paramenters.Add(paramenter);
                        }
                    }
                }
            }
        }
    }
}
