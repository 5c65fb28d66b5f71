using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.Runtime;


namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Provides a basic interface to create a new instance of an output engine in the running session.
    /// </summary>
    public interface IOutputProcess : IDisposable
    {
        /// <summary>
        /// Gets the properties of the output process.
        /// </summary>
        IDictionary<string, object> Properties { get; }
        
        /// <summary>
        /// Gets or sets a scripting property on the appropriate output object.
        /// </summary>
        /// <param name="propertyName">The property name to retrieve.</param>
        object this[string propertyName] { get;set;}

        /// <summary>
        /// Opens the output object.  This creates a new internal undlying service objects
        /// and attempts to connect to them.
        /// </summary>
        void Open(IServiceProvider provider);

        /// <summary>
        /// Stores the document for the output path.
        /// </summary>
        /// <param name="document">The document or file path to store.</param>
        /// <param name="data">The options to control the storage operation.</param>
        /// <returns>The result of the storage operation.</returns>
        StoreDocumentResult Store(object document, StoreDocumentOptions data);

        /// <summary>
        /// Disconnects from the underlying output services.
        /// </summary>
        void Close();
    }

    /// <summary>
    /// Events an output process raises while storing documents and pages.
    /// </summary>
    public interface IOutputProcessEvents
    {
        /// <summary>
        /// Provides additional feedback when the process is starting
		/// to store a document.
        /// </summary>
        event StorageEventHandler DocumentStarted;

        /// <summary>
        /// Provides additional feedback when a document has completed
        /// its storage operation.
        /// </summary>
        event StorageResultHandler DocumentStored;

        /// <summary>
        /// Provides additional feedback when the process is starting
		/// to store a page.
        /// </summary>
        event StorageEventHandler PageStored;

        /// <summary>
        /// Provides error feedback when storage fails.
        /// </summary>
        event StorageMessageHandler Error;

        /// <summary>
        /// Provides feedback on warning events.
        /// </summary>
        event StorageMessageHandler Warning;

        /// <summary>
        /// Provides feedback on info events.
        /// </summary>
        event StorageMessageHandler InfoMessage;

        /// <summary>
        /// Provides feedback on status events.
        /// </summary>
        event StorageMessageHandler StatusMessage;
    }

}
