/*
 * Declares what every data-source adapter exposes: its connection details, the schema it
 * discovers, and commands built from Criteria and then executed. The Discover methods fill the
 * collection properties; for example, DiscoverDatabaseTables fills TableNames, and derived
 * adapters read TableNames straight after calling it. One of the Initialize methods prepares the
 * command, and an Execute method then runs it and returns the result as pairs, rows, a reader or
 * an affected-row count. Adapters are disposable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Obnevio.Collections;

namespace Obnevio.Project.Data
{
    public interface IAdapter : IDisposable
    {
        string QueryString { get; }
        string User { get; }
        string Password { get; }
        bool UseSSPI { get; }
        ColumnCollection Columns { get; }
        TableCollection TableNames { get; }
        StoredProcedureCollection StoredProcedures { get; }
        StoredProcedureParameterCollection StoredProcedureParameters { get; }
        string DatabaseName { get; }
        string AdapterType { get; }
        string TableName { get; set; }
        string StoredProcedureName { get; set; }
        string ConnectionString { get; }
        string Host { get; }
        DbProviderFactory ProviderFactory { get; }
        void SetSourceInformation(Data.SourceInformation source);
        void DiscoverTableColumns(Table table);
        void DiscoverDatabaseTables();
        void DiscoverDatabaseStoredProcedures();
        void DiscoverStoredProcedureParameters(StoredProcedure storedProcedure);
        void InitializeCommand(Criteria criteria, List<string> columns);
        void InitializeCommandEx(Criteria criteria, List<string> columns);
        void InitializeUpdateCommand(Criteria criteria, Criteria updateColumns);
        void InitializeInsertCommand(Criteria insertData);
        void InitializeCustomCommandEx(Criteria criteria);
        void InitializeUpdateCommandEx(Criteria criteria, Criteria updateColumns);
        void InitializeInsertCommandEx(Criteria insertData);
        /// <summary>
        /// Returns a success flag, and hands back any failure through the ref argument for the
        /// caller to inspect.
        /// </summary>
        bool TryConnect(ref Exception exception);
        List<Pair<string, string>> ExecuteFirstResult();
        List<Row> ExecuteAllResults();
        IDataReader ExecuteResults();
        int ExecuteNonQuery();
    }
}
