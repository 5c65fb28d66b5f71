using System.Windows.Forms;
using System.Drawing.Design;
using Obnevio.RepositoryAccess;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Processes.Proxies;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project.Data;
using Obnevio.Project.Data.UI;
using Obnevio.Project.Data.Design;
using Obnevio.QuickFields.Configuration;
using Obnevio.Configuration;

namespace Obnevio.QuickFields.Processes.Designers
{
	/// <summary>
	/// A designer for data source processes that lets the user configure the source connection.
	/// </summary>
	public class DataSourceProcessDesigner : ProcessDesigner, DataSourceEditControl.IDesigner
	{
		private bool rediscoverTables = true;
		private bool rediscoverColumns = true;
		private DesignAdapter designAdapter;

		/// <summary>
		/// Gets the <see cref="Obnevio.QuickFields.ComponentModel.DataSourceProcessProxy">DataSourceProcessProxy</see> item owned by this designer.
		/// </summary>
		protected virtual DataSourceProcessProxy DataSourceProxy
		{
			// A direct cast, so it throws if the item is not a DataSourceProcessProxy.
			get { return ((DataSourceProcessProxy)Item); }
		}

		/// <summary>
		/// Gets the configuration file category for the item creation wizard
		/// that is used to configure a new source connection.
		/// </summary>
		protected virtual string ConfigureDataWizardCategory
		{
			get { return "dataSourceWizard"; }
		}

		/// <summary>
		/// Gets the data source adapter.
		/// </summary>
		protected virtual DesignAdapter DesignAdapter
		{
			get
			{
				// The adapter is built lazily from the current Source and kept until it is reset
				// or disposed.
				if (designAdapter == null)
					designAdapter = CreateDesignAdapter();
				return designAdapter;
			}
		}

		/// <summary>
		/// Gets the default configuration file that defines the item creation wizard that
		/// is used to configure the source connection.
		/// </summary>
		protected virtual TypeConfigurationFile ConfigureDataWizardFile
		{
			get
			{
				return QFConfigurationFileManager.RetrieveDefaultType(ConfigureDataWizardCategory);
			}
		}

		/// <summary>
		/// Gets or sets whether the next time we query for columns it should be a fresh query
		/// and not use a previously cached result.
		/// </summary>
		protected virtual bool RediscoverColumns
		{
			get { return rediscoverColumns; }
			set { rediscoverColumns = value; }
		}

		/// <summary>
		/// Gets or sets whether the next time we query for tables it should be a fresh query
		/// and not use a previously cached result.
		/// </summary>
		protected virtual bool RediscoverTables
		{
			get { return rediscoverTables; }
			set { rediscoverTables = value; }
		}

		/// <summary>
		/// Gets the data to be passed to a wizard used to create new connection data.
		/// </summary>
		/// <returns>Item creation wizard data.</returns>
		public virtual ItemCreationWizardData CreateConfigureDataWizardData()
		{
			return new ItemCreationWizardData(Item, BPManager.Instance.MainForm, this, string.Empty);

		}

		#region IDataSourceDesigner Members

		bool DataSourceEditControl.IDesigner.DoConfigureSource(Obnevio.Project.Data.SourceInformation source)
		{
			return OnConfigureSource(source);
		}

		#endregion

		/// <summary>
		/// Determines if the specified source information is valid.
		/// </summary>
		/// <param name="sourceInformation">Connection string and type information to validate.</param>
		/// <returns><b>true</b> if the source information is sufficient to form a valid connection; otherwise <b>false</b>.</returns>
		protected virtual bool ValidateSource(SourceInformation sourceInformation)
		{
			// For DB2 a configured host is required, and a manual connection string alone is not
			// accepted.
			if (sourceInformation.DsnSource == DataSourceType.DB2)
				return sourceInformation.HasHostConfigured;
			else
				return sourceInformation.HasHostConfigured || sourceInformation.HasManualConnectionString;
		}

		/// <summary>
		/// Creates a data <see><cref>Obnevio.Project.Data.UI.DesignAdapter</cref></see> to use at design time.
		/// Called when the <see cref="DesignAdapter"/> property is first accessed.
		/// </summary>
		/// <returns>The newly created data <see><cref>Obnevio.Project.Data.UI.DesignAdapter</cref></see>.</returns>
		protected virtual DesignAdapter CreateDesignAdapter()
		{
			return new DesignAdapter(DataSourceProxy.Source);
		}

		/// <summary>
		/// Resets the design adapter so it will be regenerated from the source information when next accessed.
		/// </summary>
		/// <seealso cref="DesignAdapter"/>
		protected virtual void ResetDesignAdapter()
		{
			designAdapter = null;
		}

		/// <summary>
		/// Disposes of any resources used by the item before it is removed from memory.
		/// </summary>
		/// <param name="disposing"><b>True</b> if resources are to be cleaned up. This should always be <b>true</b>
		/// to make sure that any disposable objects owned by the item are also disposed.</param>
		protected override void Dispose(bool disposing)
		{
			// The adapter is disposed before the base regardless of the disposing flag.
			DisposeDesignAdapter();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Releases resources owned by the design adapter.
		/// </summary>
		protected virtual void DisposeDesignAdapter()
		{
			if (designAdapter != null)
			{
				designAdapter.Dispose();
				designAdapter = null;
			}
		}

		/// <summary>
		/// Displays the connection editor to allow the user to change database connection options.
		/// </summary>
		/// <returns>True if successfull otherwise returns false.</returns>
		protected virtual bool OnConfigureSource(SourceInformation source)
		{
			TypeConfigurationFile configureFile = ConfigureDataWizardFile;
			if (configureFile == null)
				return false;

			IItemCreationWizard wizard = configureFile.CreateInstance<IItemCreationWizard>();
			ItemCreationWizardData data = CreateConfigureDataWizardData();
			// Passes the current source into the wizard so it can edit that value, and reads the
			// result back from CreatedItem.
			data.CreatedItem = source;

			// Only report back changes if the user clicked OK in the dialog.
			if (wizard.ShowWizard(data) == WizardResult.Finish)
			{
				SourceInformation changedSource = data.CreatedItem as SourceInformation;

				// This compares references, so a wizard that edits the same instance in place
				// reports success without raising a change or resetting caches.
				if (changedSource != source)
				{
					SourceInformation oldSource = source;

					// Setting the field to null drops the adapter without disposing it, and the
					// cached table and column discovery is invalidated for the new source.
					designAdapter = null;
					rediscoverColumns = true;
					rediscoverTables = true;

					DataSourceProxy.Source = changedSource;

					// Raised after the proxy is updated, so listeners see the new Source already
					// in place.
					OnPropertyChanged("Source", oldSource, changedSource);
				}

				return true;
			}
			else
				return false;
		}
	}
}
