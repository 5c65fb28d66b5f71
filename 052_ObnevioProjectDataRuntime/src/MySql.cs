/*
 * Adapts the shared adapter base to the MySQL client library. It composes a connection string from
 * host and database, adding user and password unless integrated sign-on is chosen, and returns
 * MySqlConnection objects and the client factory. Column and table names pass through unquoted.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using MySql.Data.MySqlClient;
using Obnevio.Project.Data.Design;

namespace Obnevio.Project.Data.Runtime
{
  [Serializable]
  [DataSourceInstallCheckByType( "MySql.Data.MySqlClient.MySqlConnection, MySql.Data, Version=5.2.5.0, Culture=neutral, PublicKeyToken=c5687fc88969c44d", "MySqlNotInstalled" )]
  [Designer( typeof( DataSourceTypeInstallDesigner ), typeof( DataSourceInstallDesigner ))]
  [DriverErrorCode(302)]
	public class MySql : DatabaseAdapterBase
	{
		protected override void InitializeConnectionString()
		{
      // With UseSSPI set, only Server and Database are written; otherwise Uid and Pwd follow, and
      // the builder quotes any value holding a separator.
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
        connectionStringBuilder[ "Uid" ] = this.User;
        connectionStringBuilder[ "Pwd" ] = this.Password;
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

		protected override IDbConnection CreateConnection()
		{
			return new MySqlConnection( this.ConnectionString );
		}

    protected override DbProviderFactory CreateProviderFactory()
    {
      // The global:: prefix is needed because inside class MySql the bare name MySql resolves to
      // this class, not to the client library namespace.
      return global::MySql.Data.MySqlClient.MySqlClientFactory.Instance;
    }
  }
}
