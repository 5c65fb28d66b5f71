/*
 * Adapts the adapter base to Oracle's managed data access client. The connection string takes
 * DatabaseName as its data source, together with user and password. Parameters get a colon prefix,
 * and table discovery reads TABLE_NAME and TYPE from schema rows but records only the name in
 * TableNames.
 */
using System;
using System.Data;
using System.Data.Common;
using Oracle.DataAccess.Client;
using Obnevio.Project.Data.Design;

namespace Obnevio.Project.Data.Runtime
{
  [Serializable]
  [SRDataSourceDesignerAttribute(true, LocationType.Local, ServerLocationVisible = false, LocationInstructionText = "OracleInstructions")]
  public class OracleODP : DatabaseAdapterBase
	{
		protected OracleCommand OracleCommand
		{
			get
			{
				// A plain cast: a Command of another provider type throws InvalidCastException,
				// and a null Command yields null.
				return (OracleCommand) this.Command;
			}
		}

		protected OracleConnection OracleConnection
		{
			get
			{
				return (OracleConnection) this.Connection;
			}
		}

    protected override string SchemaTablesCollectionName
    {
      get
      {
        return base.SchemaTablesCollectionName;
      }
    }

    protected override void InitializeConnectionString()
    {
      DbConnectionStringBuilder connectionStringBuilder = new DbConnectionStringBuilder();
      // Host and UseSSPI play no part here; DatabaseName alone names the data source.
      connectionStringBuilder[ "Data Source" ] = this.DatabaseName;
      connectionStringBuilder[ "User ID" ] = this.User;
      connectionStringBuilder[ "Password" ] = this.Password;
      this.ConnectionString = connectionStringBuilder.ConnectionString;
    }

    protected override string FormatColumnName(  string columnName  )
		{
			return columnName;
		}

		protected override string FormatTableName(  string tableName  )
		{
      return tableName;
		}

		protected override string FormatParameterName(  string parameterName  )
		{
      // Named bind variables: "id" becomes ":id".
      return ":" + parameterName;
		}

		protected override string AddTableToTables(System.Data.DataRow tableRow, string tableName, string tableType)
		{
			// The row and type are ignored; only the name is recorded, and it is returned
			// unchanged.
			TableNames.Add(tableName);
			return tableName;
		}

		protected override string GetTableName(  DataRow dataRow  )
		{
			// The DataRow indexer throws ArgumentException if the schema table lacks this column,
			// and a DBNull value gives an empty string.
			return dataRow["TABLE_NAME"].ToString();
		}

		protected override string GetTableType(  DataRow dataRow  )
		{
			return dataRow["TYPE"].ToString();
		}

		protected override bool IncludeDataTable(  IDbConnection connection, DataRow row, string tableName, string tableType  )
		{
      return base.IncludeDataTable( connection, row, tableName, tableType );
		}

		protected override IDbConnection CreateConnection()
		{
			return new OracleConnection(this.ConnectionString);
		}

    protected override DbProviderFactory CreateProviderFactory()
    {
      return OracleClientFactory.Instance;
    }
  }

}
