/*
 * Wraps one IAdapter chosen from a SourceInformation and forwards schema discovery, command setup
 * and execution calls to it. CreateAdapter picks the wrapped type from the source settings and
 * then pushes those settings into it. Assigning Source disposes the current adapter and makes that
 * choice again. The four discovery methods re-apply the stored source before delegating, while the
 * command and execute methods pass their arguments straight through. After Dispose, or when the
 * source selects no adapter, the wrapped reference is null and IsNull reports it.
 */
using Obnevio.Project.Data.Runtime;
using Obnevio.Project.Data.Runtime.Odbc;
using System;
using System.Data;
using System.Xml.Serialization;

namespace Obnevio.Project.Data
{
	[Serializable]
    public class Adapter : IAdapter, IDisposable
	{
		/// <summary>
		/// Settings that CreateAdapter reads to choose and configure the wrapped adapter; Password
		/// also reads from it directly.
		/// </summary>
		private SourceInformation source;
		/// <summary>
		/// Members other than IsNull, TableNames, StoredProcedures, Source and Password dereference
		/// this without a null check, so they need a created adapter.
		/// </summary>
		private IAdapter adapter;

        public Adapter(SourceInformation source)
        {
            // Stored before CreateAdapter runs because CreateAdapter reads it back through the
            // Source property.
            this.source = source;
            CreateAdapter();
        }

        public string AdapterType
        {
            // Reports the runtime type of the wrapped adapter, not of this wrapper; with a DSN
            // source it is Dsn's name.
            get { return adapter.GetType().AssemblyQualifiedName; }
        }

        public SourceInformation Source
        {
            get { return source;  }
            // Dispose also nulls the field, so if the new source selects no adapter the wrapper is
            // left with none rather than keeping the old one.
            set { source = value; Dispose(); CreateAdapter(); }
        }

        public System.Data.Common.DbProviderFactory ProviderFactory
        {
            get { return adapter.ProviderFactory; }
        }

        public bool IsNull
        {
            // True after Dispose or when CreateAdapter found nothing to build.
            get { return adapter == null; }
        }

        public string QueryString
        {
            get { return adapter.QueryString; }
        }

        public string User
        {
            get { return adapter.User; }
        }

        public bool UseSSPI
        {
            get { return adapter.UseSSPI; }
        }
        
        [XmlIgnore]
        public ColumnCollection Columns
        {
            get { return adapter.Columns; }
        }

        [XmlIgnore]
        public TableCollection TableNames
        {
            // Falls back to the shared read-only empty collection instead of dereferencing a
            // missing adapter; StoredProcedures does the same.
            get { return (adapter == null ? TableCollection.Empty : adapter.TableNames); }
        }

        [XmlIgnore]
        public StoredProcedureCollection StoredProcedures
        {
            get { return (adapter == null ? StoredProcedureCollection.Empty : adapter.StoredProcedures); }
        }

        [XmlIgnore]
        public StoredProcedureParameterCollection StoredProcedureParameters
        {
            get { return adapter.StoredProcedureParameters; }
        }
        
        public string DatabaseName
        {
            get { return adapter.DatabaseName; }
        }
        
        public string TableName
        {
            get { return adapter.TableName; }
            set { adapter.TableName = value; }
        }

        public string StoredProcedureName
        {
            get { return adapter.StoredProcedureName; }
            set { adapter.StoredProcedureName = value; }
        }

        public string ConnectionString
        {
            get { return adapter.ConnectionString; }
        }

        public string Host
        {
            get { return adapter.Host; }
        }

        public string Password
        {
            // Taken from the source settings, not the wrapped adapter, so it can be read even when
            // IsNull is true.
            get { return source.PasswordCipher; }
        }

        protected IAdapter InternalAdapter
        {
            get { return adapter; }
        }

        public virtual void CreateAdapter()
        {
            // The order sets precedence: UseDSN true with AdapterType also set still yields Dsn,
            // and CustomAdapter is used only when both earlier checks fail.
            if (Source.UseDSN)
            {
                adapter = new Dsn();
            }
            else if(Source.AdapterType != null)
            {
                adapter = Source.AdapterType.CreateInstance<IAdapter>();
            }
            else if(Source.CustomAdapter != null)
            {
                adapter = new CustomAdapter(Source.CustomAdapter);
            }
            else
            {
                // Nothing can be built, so the field keeps its current value and
                // SetSourceInformation is skipped, because it would dereference a null adapter.
                return;
            }

            // Pushes the settings into the adapter just created, whichever branch created it.
            SetSourceInformation(Source);
        }

        public virtual void SetSourceInformation(SourceInformation source)
        {
            adapter.SetSourceInformation(source);
        }

        public void DiscoverDatabaseTables()
        {
            // Re-applies the stored source to the wrapped adapter before each discovery call,
            // through the overridable SetSourceInformation.
            SetSourceInformation(source);
            adapter.DiscoverDatabaseTables();
        }

        public void DiscoverTableColumns(Table table)
        {
            SetSourceInformation(source);
            adapter.DiscoverTableColumns(table);
        }
        
        public void DiscoverDatabaseStoredProcedures()
        {
            SetSourceInformation(source);
            adapter.DiscoverDatabaseStoredProcedures();
        }

        public void DiscoverStoredProcedureParameters(StoredProcedure storedProcedure)
        {
            SetSourceInformation(source);
            adapter.DiscoverStoredProcedureParameters(storedProcedure);
        }
	
		public void InitializeCommand(Criteria criteria)
		{
			// Passes null for the selected columns and leaves its handling to the wrapped adapter.
			InitializeCommand(criteria, null);
		}

		public void InitializeCommand(Criteria criteria, System.Collections.Generic.List<string> selectedColumns)
		{
			adapter.InitializeCommand(criteria, selectedColumns);
		}

        public void InitializeCommandEx(Criteria criteria)
        {
            InitializeCommandEx(criteria, null);
        }

        public void InitializeCommandEx(Criteria criteria, System.Collections.Generic.List<string> selectedColumns)
        {
            adapter.InitializeCommandEx(criteria, selectedColumns);
        }

        public void InitializeUpdateCommand(Criteria criteria, Criteria updateColumns)
        {
            adapter.InitializeUpdateCommand(criteria, updateColumns);
        }

        public void InitializeInsertCommand(Criteria insertData)
        {
            adapter.InitializeInsertCommand(insertData);
        }

        public void InitializeCustomCommandEx(Criteria criteria)
        {
            adapter.InitializeCustomCommandEx(criteria);
        }

        public void InitializeUpdateCommandEx(Criteria criteria, Criteria updateColumns)
        {
            adapter.InitializeUpdateCommandEx(criteria, updateColumns);
        }

        public void InitializeInsertCommandEx(Criteria insertData)
        {
            adapter.InitializeInsertCommandEx(insertData);
        }

        public System.Collections.Generic.List<Obnevio.Collections.Pair<string, string>> ExecuteFirstResult()
        {
            return adapter.ExecuteFirstResult();
        }

        public System.Collections.Generic.List<Row> ExecuteAllResults()
        {
            return adapter.ExecuteAllResults();
        }

        public IDataReader ExecuteResults()
        {
            return adapter.ExecuteResults();
        }

        public int ExecuteNonQuery()
        {
            return adapter.ExecuteNonQuery();
        }

        public bool TryConnect(ref Exception exception)
        {
            return adapter.TryConnect(ref exception);
        }
	
		public void Dispose()
		{
			// The guard makes repeated Dispose calls do nothing, and nulling the field afterwards
			// is what IsNull observes.
			if(adapter != null)
			{
				adapter.Dispose();
				adapter = null;
			}
		}
    }
}
