/*
 * Adapts the shared database adapter base to the Informix client library: it builds a connection
 * string from host, database and credentials, returns IfxConnection objects and the IfxFactory
 * singleton, and leaves column and table names unquoted. Table discovery does not use schema rows.
 * It opens one connection, switches to the sysmaster catalog, reads each table name with its
 * database name from systabnames, keeps those whose database matches DatabaseName, and switches
 * back.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using IBM.Data.Informix;
using Obnevio.Project.Data.Design;

namespace Obnevio.Project.Data.Runtime
{
  [Serializable]
  [DataSourceInstallCheckByType( "IBM.Data.Informix.IfxConnection, IBM.Data.Informix, Version=3.0.0.2, Culture=neutral, PublicKeyToken=7c307b91aa13d208", "InformixNotInstalled" )]
  [Designer( typeof( DataSourceTypeInstallDesigner ), typeof( DataSourceInstallDesigner ))]
  [DataSourceDesignerAttribute(true, LocationType.Local)]
  [DriverErrorCode(301)]
	public class Informix : DatabaseAdapterBase
	{
		protected override string FormatParameterName( string parameterName )
		{
			// Every parameter becomes the same positional marker and its name is dropped, so
			// values bind by their order in the command.
			return "?";
		}

		protected override string FormatColumnName( string columnName )
		{
			return columnName;
		}

		protected override string FormatTableName( string tableName )
		{
      return tableName;
		}

		public override void DiscoverDatabaseTables()
		{
			string sql = "SELECT tabName, dbsName FROM systabnames";

			using ( IDbConnection connection = CreateConnection() )
			{
				try
				{
					IDbCommand command = CreateCommand( sql, connection );
					// Caps the catalog query at five seconds.
					command.CommandTimeout = 5;
					connection.Open();
          // The switch has to follow Open, and the command built above runs against whichever
          // database is current when it executes, which is how systabnames resolves.
          connection.ChangeDatabase( "sysmaster" );
					SetTableCollection( new TableCollection() );

					using ( IDataReader reader = command.ExecuteReader() )
					{
						while ( reader.Read() )
						{
							string tableName = reader[0].ToString().Trim();
							// Both sides are trimmed and case is ignored, so for DatabaseName
							// "stores" a row whose database reads "STORES  " is kept.
							if ( string.Equals( reader[1].ToString().Trim(), this.DatabaseName, StringComparison.InvariantCultureIgnoreCase ) )
								AddTableToTables( null, tableName, null );
						}
					}
					// Reached only on success; after a failure the using block disposes the
					// connection without switching back.
					connection.ChangeDatabase( this.DatabaseName );
				}
				catch ( Exception exception )
				{
					Exception newException;
					// If the handler returns true, its replacement exception is thrown when one is
					// supplied and the error is otherwise swallowed; if it returns false, the
					// original is rethrown with its stack trace intact.
					if ( HandleException( "DiscoverDatabaseTables", connection, exception, out newException ) )
					{
						if ( newException != null )
							throw newException;
					}
					else
						throw;
				}
			}
		}

		protected override string GetTableName( DataRow dataRow )
		{
			return string.Empty;
		}

		protected override string GetTableType( DataRow dataRow )
		{
			return string.Empty;
		}

    protected override void InitializeConnectionString()
    {
      // With UseSSPI set, only Server and Database go into the string; otherwise UID and PWD are
      // added, and the builder quotes any value that contains a separator such as ';'.
      if ( this.UseSSPI )
      {
        DbConnectionStringBuilder connectionStringBuilder = new DbConnectionStringBuilder();
        connectionStringBuilder[ "Server" ] = this.Host;
        connectionStringBuilder[ "Database" ] = this.DatabaseName;
        this.ConnectionString = connectionStringBuilder.ConnectionString;
      }
      else
      {
        DbConnectionStringBuilder connectionStringBuilder = new DbConnectionStringBuilder();
        connectionStringBuilder[ "Server" ] = this.Host;
        connectionStringBuilder[ "Database" ] = this.DatabaseName;
        connectionStringBuilder[ "UID" ] = this.User;
        connectionStringBuilder[ "PWD" ] = this.Password;
        this.ConnectionString = connectionStringBuilder.ConnectionString;
      }
    }

    protected override IDbConnection CreateConnection()
    {
      return new IfxConnection( this.ConnectionString );
    }

    protected override DbProviderFactory CreateProviderFactory()
    {
      return IfxFactory.Instance;
    }
  }
}
