using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using SelsaTo;
using Obnevio;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using ServiceProvider = Obnevio.ComponentModel.ServiceProvider;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Contains functionallity for creating documents within the Process Sessions.
    /// </summary>
    public abstract class SessionFactory
    {
        #region Instance members

        /// <summary>
        /// Creates a new process session. 
        /// </summary>
        /// <returns>A new session object.</returns>
        public abstract ISession CreateSession();

        /// <summary>
        /// Creates a new engine manager.
        /// </summary>
        /// <returns>A new engine manager.</returns>
        public abstract EngineManager CreateEngineManager();
        
        /// <summary>
        /// Creates a new Session and reads it's data from an xml string.
        /// </summary>
        /// <param name="reader">An xml reader for input. Cannot be null.</param>
        /// <returns>A Process Session.</returns>
        internal ISession CreateSession(XmlReader reader)
        {
            // The session is registered as a service only for the duration of ReadXml, so that
            // nested readers can resolve it.
            ISession session = CreateSession();

            ServiceProvider services = new ServiceProvider();
            services.RegisterService(typeof(ISession), session);
            // This needs BPManager.Application and its AppInfo to be set already, or it throws.
            session.ReadXml(reader, BPManager.Application.AppInfo.Version, services);
            services.UnregisterService(typeof(ISession));

            return session;
        }

        /// <summary>
        /// Allows subtypes of factory to initalize specific properties of a new session.
        /// </summary>
        /// <param name="session">Must be updatable.</param>
        protected internal virtual void InitializeNewSession(ISession session)
        {
            // Only sessions that implement INamedItem receive the default name; any other session
            // is left unnamed.
            INamedItem data = session as INamedItem;
            if (data != null)
                data.Name = Resources.DefaultSessionName;
        }

        /// <summary>
        /// Allows subtypes of the factory to initalize specific properties of a new document class.
        /// </summary>
        /// <param name="docClass">Must be updatable.</param>
        public virtual void InitializeNewDocumentClass(DocumentClass docClass)
        {
          // for now, do nothing.
        }

        /// <summary>
        /// Allows subtypes of factory to manipulate the session after it has been shelved.
        /// </summary>
        /// <param name="session">Must be updatable.</param>
        protected internal virtual void InitializeOpenedSession(ISession session)
        {
        }

        /// <summary>
        /// Configures the Session just before it is persisted.
        /// </summary>
        /// <param name="session"></param>
        protected internal virtual void OnBeforeSaveSession(ISession session)
        {
        }

        protected internal virtual void OnAfterSaveSession(ISession session)
        {
        }

        protected internal virtual void InitializeOpenedSession(ISession session, string filepath)
        {
            InitializeOpenedSession(session);
        }

        protected internal virtual void OnBeforeSaveSession(ISession session, SaveSessionOptions options)
        {
            OnBeforeSaveSession(session);
        }

        protected internal virtual void OnAfterSaveSession(ISession session, SaveSessionOptions options)
        {
            OnAfterSaveSession(session);
        }

        /// <summary>
        /// Creates the undo systems a session keeps.
        /// </summary>
        public virtual IBPUndo CreateUndoManager()
        {
            return new BPUndo();
        }

        /// <summary>
        /// Gets a list of the types of Document classes that can be created
        /// using this factory. 
        /// </summary>
        public virtual IEnumerable<Type> DocumentClassTypes
        {
            // A new empty list is returned on every call, so by default the factory offers no
            // document class types.
            get { return new List<Type>(); }
        }

        /// <summary>
        /// Gets the default document class type.
        /// </summary>
        public virtual Type DefaultDocumentClassType
        {
            get { return typeof(DocumentClass); }
        }

        /// <summary>
        /// Creates a new document class. The type of document class to create
        /// is specified through the factory's DocumentClassTypes property.
        /// </summary>
        /// <param name="docClassType">The type of document class to create.</param>
        /// <returns>A new document class.</returns>
        public virtual DocumentClass CreateDocumentClass(Type docClassType)
        {
          // The type must derive from DocumentClass and have a public parameterless constructor,
          // otherwise the cast or the activation throws.
          DocumentClass documentClass = (DocumentClass)Activator.CreateInstance(docClassType);
          this.OnNewDocumentClass(documentClass);
          return documentClass;
        }

        /// <summary>
        /// Occures immediatly after a new DocumentClass is created by the CreateDocumentClass method.
        /// The method parameter is the new DocumentClass. Allows subtypes of factories to perform 
        /// initialization tasks.
        /// </summary>
        /// <param name="newDocClass">The new document class.</param>
        protected virtual void OnNewDocumentClass(DocumentClass newDocClass)
        {
          // Do nothing yet.
        }

        /// <summary>
        /// Creates the processindg services for the Session.
        /// </summary>
        /// <returns>A list of Services that has been fully initalized.</returns>
        public virtual BPServices CreateServices()
        {
            // The services are initialized before they are returned, so callers receive
            // ready-to-use instances.
            BPServices services = new BPServices();
            services.InitializeServices();
            return services;
        }

        /// <summary>
        /// Creates a new document revision.
        /// </summary>
        /// <returns>A new default document revision.</returns>
        public virtual DocumentRevision CreateDocumentRevision()
        {
            DocumentRevision revision = new DocumentRevision();
            OnCreateDocumentRevision(revision);
            return revision;
        }

        /// <summary>
        /// Allows subtypes of the Factory to initalize a new document revision.
        /// </summary>
        /// <param name="revision"></param>
        protected virtual void OnCreateDocumentRevision(DocumentRevision revision)
        {
            revision.Name = Resources.DocumentRevision_Name;
        }

        /// <summary>
        /// Creates a new class manager.
        /// </summary>
        /// <returns>A new class manager.</returns>
        public virtual ClassManager CreateClassManager()
        {
          ClassManager classManager = new ClassManager();
          this.OnCreateClassManager(classManager);
            return classManager;
        }

        /// <summary>
        /// Allows subclasses to perform initialization tasks on a new class manager.
        /// </summary>
        /// <param name="manager"></param>
        protected virtual void OnCreateClassManager(ClassManager manager)
        {
        }

        /// <summary>
        /// Creates a new Preprocessing step for the document factory.
        /// </summary>
        /// <returns>A new PreProcessing step.</returns>
        public virtual PreProcessing CreatePreProcessing()
        {
            PreProcessing preProcessing = new PreProcessing();
            OnCreatePreProcessing(preProcessing);
            return preProcessing;
        }

        /// <summary>
        /// Allows subtypes of factory to perform initialization tasks on a new PreProcessing step. 
        /// </summary>
        /// <param name="preProcessing"></param>
        protected virtual void OnCreatePreProcessing(PreProcessing preProcessing)
        {
        }

        /// <summary>
        /// Creates a list of processing results for a processing step.
        /// </summary>
        /// <returns>List of processing results</returns>
        protected internal virtual ProcessingResults CreateProcessingResults()
        {
            return new ProcessingResults();
        }
        #endregion
    }
}
