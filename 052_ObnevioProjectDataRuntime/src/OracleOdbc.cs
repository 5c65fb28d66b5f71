/*
 * Adapts the adapter base to the System.Data.OracleClient provider and is marked obsolete. Like
 * the OracleODP adapter, it uses colon-prefixed parameters and unquoted names, and it stores table
 * names from schema rows only in TableNames. It differs in two ways: it offers an
 * integrated-security connection option, and during additional-table discovery it lists views from
 * the connection's "Views" schema collection before handing over to the base implementation.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using Obnevio.Project.Data.Design;

namespace Obnevio.Project.Data.Runtime
{
  [Obsolete]
  [Serializable]
  [SRDataSourceDesignerAttribute(true, LocationType.Local, ServerLocationVisible = false, LocationInstructionText = "OracleInstructions")]
  public class OracleOdbc : DatabaseAdapterBase
	{
		protected OracleCommand OracleCommand
		{
			get
			{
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
      if ( this.UseSSPI )
      {
        DbConnectionStringBuilder connectionStringBuilder = new DbConnectionStringBuilder();
        connectionStringBuilder[ "Data Source" ] = this.DatabaseName;
        // With UseSSPI set, credentials are replaced by Integrated Security=yes; otherwise User ID
        // and Password are written.
        connectionStringBuilder[ "Integrated Security" ] = "yes";
        this.ConnectionString = connectionStringBuilder.ConnectionString;
      }
      else
      {
        DbConnectionStringBuilder connectionStringBuilder = new DbConnectionStringBuilder();
        connectionStringBuilder[ "Data Source" ] = this.DatabaseName;
        connectionStringBuilder[ "User ID" ] = this.User;
        connectionStringBuilder[ "Password" ] = this.Password;
        this.ConnectionString = connectionStringBuilder.ConnectionString;
      }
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
      // For example, "id" becomes ":id", the provider's named bind-variable form.
      return ":" + parameterName;
		}

		protected override string AddTableToTables(System.Data.DataRow tableRow, string tableName, string tableType)
		{
			// Row and type are discarded, so the views added below land in TableNames by name
			// alone.
			TableNames.Add(tableName);
			return tableName;
		}

		protected override string GetTableName(  DataRow dataRow  )
		{
			return dataRow["TABLE_NAME"].ToString();
		}

		protected override string GetTableType(  DataRow dataRow  )
		{
			// A DBNull value gives an empty string; a missing TYPE column makes the indexer throw
			// ArgumentException.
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

		protected override void AddAdditionalTables( DbConnection connection, TableCollection tableCollection )
		{
			try
			{
				// Each view row supplies VIEW_NAME and VIEW_TYPE, and both pass through
				// AddTableToTables, which here keeps only the name; this loop never touches
				// tableCollection.
				DataTable viewsTable = connection.GetSchema( "Views" );
				foreach ( DataRow row in viewsTable.Rows )
				{
					string tableName = row[ "VIEW_NAME" ].ToString();
					string tableType = row[ "VIEW_TYPE" ].ToString();
					AddTableToTables( row, tableName, tableType );
				}
			}
			catch ( Exception exception )
			{
        Exception newException;
				// The handler's result and any replacement exception are ignored, and this catch
				// throws nothing itself, so a failed view lookup still lets the base step below
				// run.
				HandleException( "AddAdditionalTables", connection, exception, out newException );
			}
			// Runs after the views, whether or not listing them succeeded.
			base.AddAdditionalTables( connection, tableCollection );
		}

    protected override DbProviderFactory CreateProviderFactory()
    {
      return OracleClientFactory.Instance;
    }
  }

}
