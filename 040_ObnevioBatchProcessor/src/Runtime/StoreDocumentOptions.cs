using System;

using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// A set of options to use during a document store operation.
    /// </summary>
    public class StoreDocumentOptions : IServiceProvider
    {
        private ServiceContainer serviceContainer;
        private DocumentFormatType formatType;
        private Dictionary<string, object> properties = new Dictionary<string, object>();
        private Dictionary<EntryType, string> defaultNames = new Dictionary<EntryType, string>();
        /// <summary>
        /// By default errors go both to the process results and the error log.
        /// </summary>
        private StoreErrorReportMethods reportMethods = StoreErrorReportMethods.ProcessResults | StoreErrorReportMethods.ErrorLog;
        private SendingDocumentOptions sendingOption = new SendingDocumentOptions();
        private UpdatePageOptions pageOption = new UpdatePageOptions();
        private MetadataUpdateOptions metaOption = new MetadataUpdateOptions();

        public StoreDocumentOptions()
        {
            // The parameterless form has no parent provider, so unregistered services resolve to
            // null.
            this.serviceContainer = new ServiceContainer();
            this.defaultNames[EntryType.File] = Resources.DefaultDocumentName;
            this.defaultNames[EntryType.Folder] = Resources.DefaultNewFolderName;
        }

        public StoreDocumentOptions(IServiceProvider provider)
        {
            // Services not found here are looked up in the given provider.
            this.serviceContainer = new ServiceContainer(provider);
            this.defaultNames[EntryType.File] = Resources.DefaultDocumentName;
            this.defaultNames[EntryType.Folder] = Resources.DefaultNewFolderName;
        }

        /// <summary>
        /// Gets the ServiceContainer for this options.
        /// </summary>
        public ServiceContainer ServiceContainer
        {
            get { return this.serviceContainer; }
        }

        /// <summary>
        /// Gets or sets the document format for this sesssion.
        /// </summary>
        public DocumentFormatType FormatType
        {
            get { return this.formatType; }
            set { this.formatType = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="StoreErrorReportMethods"/>  that is used
        /// to record errors during a store action.
        /// </summary>
        /// <value>What method of reporting that will be used during store operations.</value>
        public StoreErrorReportMethods ReportMethods
        {
            get { return this.reportMethods; }
            set { this.reportMethods = value; }
        }

        /// <summary>
        /// Gets the application version; setting it has no effect.
        /// </summary>
        public virtual Version Version
        {
            // Always reports the running application's version; assignments are ignored.
            get { return BPManager.Application.AppInfo.Version; }
            set {}
        }

        /// <summary>
        /// Gets or sets the name of a document created by the session without a specifu document name.
        /// </summary>
        public virtual string DefaultDocumentName
        {
            // Both names are seeded in the constructors, so the indexer never misses unless a
            // derived class clears the dictionary.
            get { return this.defaultNames[EntryType.File]; }
            set { this.defaultNames[EntryType.File] = value; }
        }

        /// <summary>
        /// Gets or sets the name of a folder created by the session without a specifu folder name.
        /// </summary>
        public virtual string DefaultFolderName
        {
            get { return this.defaultNames[EntryType.Folder]; }
            set { this.defaultNames[EntryType.Folder] = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="SendingDocumentOptions"/> that will be used when sending the document.
        /// </summary>
        /// <value>The options to use while sending the file.</value>
        public SendingDocumentOptions SendingOption
        {
            get { return this.sendingOption; }
            set { this.sendingOption = value; }
        }

        public UpdatePageOptions PageUpdateOptions
        {
            get { return this.pageOption; }
            set { this.pageOption = value; }
        }

        public MetadataUpdateOptions MetadataUpdateOptions
        {
            get { return this.metaOption; }
            set { this.metaOption = value; }
        }

        /// <summary>
        /// Determines if the <see cref="StoreDocumentOptions"/>  contains the specified method.
        /// </summary>
        /// <param name="method">Method type to check for.</param>
        /// <returns>True if the method exists with the options, otherwise false.</returns>
        public bool HasReportMethod(StoreErrorReportMethods method)
        {
            // True only when every bit of the argument is set, so a combined flag requires all of
            // its parts; an empty flag value always matches.
            return ((reportMethods & method) == method);
        }

        public object GetProperty(string propertyName)
        {
            object value = null;
            properties.TryGetValue(propertyName, out value);
            return value;
        }

        public bool TryGetProperty<T>(string propertyName, out T value)
        {
            object obj;
            if (properties.TryGetValue(propertyName, out obj))
            {
                // Throws InvalidCastException when the stored value is not a T, instead of
                // returning false; a stored null for a value type throws as well.
                value = (T)obj;
                return true;
            }
            value = default(T);
            return false;
        }

        public void SetProperty(string propertyName, object value)
        {
            // Storing null keeps the key, so TryGetProperty then returns true with a null value.
            properties[propertyName] = value;
        }

        public virtual object GetService(Type serviceType)
        {
            return serviceContainer.GetService(serviceType);
        }
    }
}
