/*
 * Adapts the adapter base to the Pervasive PSQL client library. The connection string names the
 * database with DBQ and the server with ServerName, and adds UID and PWD unless integrated sign-on
 * is chosen. Table and column names are wrapped in double quotes, and parameters become positional
 * markers. Table names and types come from the TABLE_NAME and TABLE_TYPE columns of schema rows,
 * and typed accessors expose the base Command and Connection as their PSQL types.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using Pervasive.Data.SqlClient;
using Obnevio.Project.Data.Design;

namespace Obnevio.Project.Data.Runtime
{
  [Serializable]
  [DataSourceInstallCheckByType( "Pervasive.Data.SqlClient.PsqlConnection, Pervasive.Data.SqlClient, Version=3.0.0.0, Culture=neutral, PublicKeyToken=c84cd5c63851e072", "PervasiveNotInstalled" )]
  [Designer( typeof( DataSourceTypeInstallDesigner ), typeof( DataSourceInstallDesigner ))]
  [DriverErrorCode(303)]
	public class Pervasive : DatabaseAdapterBase
	{
		protected PsqlCommand PsqlCommand
		{
			get
			{
				// A cast that throws InvalidCastException when the base holds a command of another
				// type; a null Command yields null.
				return (PsqlCommand) this.Command;
			}
		}

		protected PsqlConnection PsqlConnection
		{
			get
			{
				return (PsqlConnection) this.Connection;
			}
		}

    protected override void InitializeConnectionString()
    {
      if ( this.UseSSPI )
      {
        DbConnectionStringBuilder connectionStringBuilder = new DbConnectionStringBuilder();
        // Integrated sign-on writes only DBQ and ServerName; the other branch adds PWD and UID.
        connectionStringBuilder[ "DBQ" ] = this.DatabaseName;
        connectionStringBuilder[ "ServerName" ] = this.Host;
        this.ConnectionString = connectionStringBuilder.ConnectionString;
      }
      else
      {
        DbConnectionStringBuilder connectionStringBuilder = new DbConnectionStringBuilder();
        connectionStringBuilder[ "DBQ" ] = this.DatabaseName;
        connectionStringBuilder[ "ServerName" ] = this.Host;
        connectionStringBuilder[ "PWD" ] = this.Password;
        connectionStringBuilder[ "UID" ] = this.User;
        this.ConnectionString = connectionStringBuilder.ConnectionString;
      }
    }

    protected override string GetTableName( DataRow dataRow )
    {
      return dataRow[ "TABLE_NAME" ].ToString();
    }

    protected override string GetTableType( DataRow dataRow )
    {
      return dataRow[ "TABLE_TYPE" ].ToString();
    }

    protected override string FormatColumnName( string columnName )
    {
      // Quoting lets names with spaces reach the SQL intact: Order Date becomes "Order Date".
      return string.Format( "\"{0}\"", columnName );
    }

    protected override string FormatTableName( string tableName )
    {
      // Table names are quoted the same way as columns.
      return string.Format( "\"{0}\"", tableName );
    }

    protected override string FormatParameterName( string parameterName )
		{
			// The parameter name is dropped; values bind by their position in the command.
			return "?";
		}

    protected override IDbConnection CreateConnection()
    {
      return new PsqlConnection( this.ConnectionString );
    }

    protected override DbProviderFactory CreateProviderFactory()
    {
      return PsqlFactory.Instance;
    }
  }
}
