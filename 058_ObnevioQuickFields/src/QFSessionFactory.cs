using System;
using System.Collections.Generic;
using System.IO;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Configuration;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Configuration;
using Obnevio.QuickFields.Runtime;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Factory used to create important objects in the Batch Processor session
    /// </summary>
    internal class QFSessionFactory : SessionFactory
    {
        #region properties

        /// <summary>
        /// Gets the ClassManager's document class types.
        /// </summary>
        public override IEnumerable<Type> DocumentClassTypes
        {
            get { return new List<Type>(base.DocumentClassTypes) { typeof(QF8DocumentClass) }; }
        }

        /// <summary>
        /// Given a document class type, gets the default document class type for the ClassManager.
        /// </summary>
        public override Type DefaultDocumentClassType
        {
            get { return typeof(QF8DocumentClass); }
        }

        /// <summary>
        /// Gets the default engine type.
        /// </summary>
        protected virtual Type DefaultEngineType
        {
            get
            {
                // The first lookup uses the default arguments; if it finds no usable type, the
                // lookup is repeated with both flags false before giving up.
                TypeConfigurationFile config = QFConfigurationFileManager.RetrieveDefaultType("engine");

                if (config == null || config.Type == null)
                {
                    config = QFConfigurationFileManager.RetrieveDefaultType("engine", false, false);
                }

                // A config with no resolvable type counts the same as no config, so both lookups
                // must produce a Type or this throws.
                if (config != null && config.Type != null)
                {
                    return config.Type;
                }
                else
                {
                    throw ER.NewInvalidOperationException((int)QFSessionExceptionCodes.CanNotFindTypeFromConfig);
                }
            }
        }

        #endregion

        #region create methods

        /// <summary>
        /// Creates an empty session.
        /// </summary>
        public override ISession CreateSession()
        {
            return new QFSession();
        }

        /// <summary>
        /// Create a list of all QuickFields services -- this is a new interface like IDesignerHost that
        /// can be called to do common functions (Add to Undo, mark the session dirty, get a ClassManager, etc).
        /// </summary>
        public override BatchProcessor.BPServices CreateServices()
        {
            BPServices services = base.CreateServices();

            services.AddService(typeof(BatchProcessor.ComponentModel.Design.ITokenTextboxService), new QuickFields.ComponentModel.Design.TokenTextBoxService());
            services.AddService(typeof(IPermissionService), new QuickFields.Runtime.PermissionService());
            return services;
        }

        /// <summary>
        /// Creates a new class manager.
        /// </summary>
        public override BatchProcessor.ComponentModel.ClassManager CreateClassManager()
        {
            return new QFClassManager();
        }

        /// <summary>
        /// Creates a new undo manager.
        /// </summary>
        public override IBPUndo CreateUndoManager()
        {
            return new BPUndo();
        }

        /// <summary>
        /// Creates a PreProcessing object.
        /// The PreProcessing is a ProcessList class that keeps track of which tool types are in the session,
        /// along with their count.
        /// </summary>
        public override BatchProcessor.ComponentModel.PreProcessing CreatePreProcessing()
        {
            QFPreProcessing preProcessing = new QFPreProcessing();

            // call QFSessionFactory.OnCreatePreProcessing
            OnCreatePreProcessing(preProcessing);
            return preProcessing;
        }

        /// <summary>
        /// Creates a document class of the given type.
        /// </summary>
        public override DocumentClass CreateDocumentClass(Type docClassType)
        {
            return base.CreateDocumentClass(docClassType);
        }

        /// <summary>
        /// Initialized a document class
        /// </summary>
        public override void InitializeNewDocumentClass(DocumentClass docClass)
        {
            QFDocumentClass qfDocClass = docClass as QFDocumentClass;
            bool createBlank = false;

            if (qfDocClass != null)
            {
                // A missing "CreateBlank" create parameter means false, and a class that is not a
                // QFDocumentClass never skips the wizard.
                createBlank = qfDocClass.GetCreateParam<bool>("CreateBlank", false);
            }

            if (createBlank == true)
            {
                // user used batch processor wizard
                // don't display classwizard
                CreateBlankDocClass(docClass);
            }
            else
            {
                // ask user for document class settings
                TypeConfigurationFile config = QFConfigurationFileManager.RetrieveDefaultType("classWizard");
                if (config == null || config.Type == null)
                {
                    config = QFConfigurationFileManager.RetrieveDefaultType("classWizard", false, false);
                }
                if (config != null && config.Type != null)
                {
                    QuickFields.ComponentModel.Design.IItemCreationWizard wizard = config.CreateInstance<QuickFields.ComponentModel.Design.IItemCreationWizard>();
                    // The wizard data is built from the current session's class manager, so a
                    // session must already be current when a class is created.
                    QuickFields.ComponentModel.Design.ItemCreationWizardData classData = new ComponentModel.Design.ItemCreationWizardData(BPManager.Instance.CurrentSession.ClassManager, BPManager.Instance.MainForm, BPManager.Instance, string.Empty);

                    classData.CreatedItem = docClass;
                    QuickFields.ComponentModel.Design.WizardResult result = wizard.ShowWizard(classData);

                    // None is treated like Cancel; the exception's Data marks it as a wizard
                    // cancel and carries the result so callers can tell it from other cancels.
                    if (result == QuickFields.ComponentModel.Design.WizardResult.Cancel || result == QuickFields.ComponentModel.Design.WizardResult.None)
                    {
                        throw new OperationCanceledException() { Data = { { "Wizard", true }, { "Result", result } } };
                    }
                }
                else
                {
                    // With no configured class wizard, a non-blank class cannot be created at all.
                    throw ER.NewInvalidOperationException((int)QFSessionExceptionCodes.CanNotFindWizardTypeFromConfig);
                }
            }
        }

        /// <summary>
        /// Creates the default engine for the session.
        /// </summary>
        public virtual void CreateDefaultEngine(QuickFields.ComponentModel.QFSession session)
        {
            // This resolves the engine type through the config lookup, so it throws when no engine
            // type is configured.
            session.EngineManager.ChangeEngine(DefaultEngineType);
        }

        /// <summary>
        /// Creates a EngineManager.
        /// </summary>
        public override BatchProcessor.ComponentModel.EngineManager CreateEngineManager()
        {
            return new QuickFields.Runtime.QFEngineManager();
        }

        /// <summary>
        /// Create a DocumentRevision.
        /// </summary>
        public override DocumentRevision CreateDocumentRevision()
        {
            DocumentRevision docRev = new QFDocumentRevision();
            OnCreateDocumentRevision(docRev);
            return docRev;
        }

        #endregion

        #region virtual methods

        /// <summary>
        /// Called after the SaveSessionOptions.FilePath is assigned to the session, but before it is saved to the actual file.
        /// </summary>
        /// <param name="session">Session being saved to file.</param>
        /// <param name="options">filepath used for saving</param>
        protected override void OnBeforeSaveSession(ISession session, SaveSessionOptions options)
        {
            // Save-as handling runs only when both the session and the options are the QuickFields
            // types and the save type is SaveAs; any other save goes straight to the base call.
            QFSession qfSession = session as QFSession;
            QFSaveSessionOptions saveOptions = options as QFSaveSessionOptions;
            bool saveAsType = saveOptions != null && saveOptions.Type == QFSaveSessionOptions.SaveType.SaveAs;
            if (qfSession != null && saveOptions != null && saveAsType == true)
            {
                // Delete any existing autosave files.
                if (!QFManager.IsSilent)
                {
                    QFManager.Instance.AutoSave.DeleteAutoSaveFiles(session);
                }

                // The new session name comes from the chosen file name without its extension, so
                // saving as "Invoices.qfs" names the session "Invoices".
                string sessionName = Path.GetFileNameWithoutExtension(saveOptions.FilePath);
                string modifiedName;
                // ValidateName reports whether the name is usable and gives back a modified form,
                // which is only shown to the user in the error message.
                bool isValidName = SessionDesigner.ValidateName(sessionName, out modifiedName);

                // remove the session id when saved out with save as
                // will allow you to export the saved as session
                qfSession.SetSessionId(Guid.NewGuid());
                if (isValidName == true)
                {
                    qfSession.Name = sessionName;
                    // A renamed session's current engine scans from the session output directory;
                    // this assumes an engine is already set on the session.
                    qfSession.EngineManager.CurrentEngine.ScanDirectory = BPManager.Instance.SessionProcessor.SessionOutputDirectory;

                    // need to update the item in the SessionServer
                    BPManager.Instance.ItemProcessor.UpdateItem(qfSession);
                }
                else
                {
                    // display an error.
                    BPManager.ShowErrorBox(string.Format(Errors.AutonameSessionFailed, sessionName, modifiedName));
                }
            }
            // The base call runs last for every save, so the rename and new id are in place before
            // the file is written.
            base.OnBeforeSaveSession(session, options);
        }

        /// <summary>
        /// Updates all internal PreProcessing methods as well as set the Factory type for the PreProcessing object.
        /// </summary>
        /// <param name="preProcessing">PreProcessing to set the factory and other objects for.</param>
        protected override void OnCreatePreProcessing(BatchProcessor.ComponentModel.PreProcessing preProcessing)
        {
            // The factory must be set before the base hook runs, since the base initialisation of
            // the preprocessing object may use it.
            preProcessing.Factory = new QuickFields.Runtime.QFProcessFactory2("preprocess");

            base.OnCreatePreProcessing(preProcessing);
        }

        /// <summary>
        /// Called after SaveSession has been called on SessionProcessor.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="options"></param>
        protected override void OnAfterSaveSession(ISession session, SaveSessionOptions options)
        {
            // The options are cast without a null check, so anything other than
            // QFSaveSessionOptions fails on the next line.
            QFSaveSessionOptions qfOptions = options as QFSaveSessionOptions;

            // If it was just exported then we don't need to update anything
            // or if its autosaved, the modified flag isn't reset
            if (qfOptions.Type != QFSaveSessionOptions.SaveType.Export)
            {
                // Delete any autosave files once the session is saved
                // Note: need to do this only after the session is actually saved
                //       because the user can cancel in the middle
                if (qfOptions.Type == QFSaveSessionOptions.SaveType.Save && !QFManager.IsSilent)
                {
                    QFManager.Instance.AutoSave.DeleteAutoSaveFiles(session);
                }

                // Server saves skip both clearing the modified flags and refreshing the stored
                // session info.
                if (!qfOptions.IsServerType)
                {
                    // An autosave leaves the modified flags set, so the session still counts as
                    // unsaved, but the stored session info is still refreshed.
                    if (qfOptions.Type != QFSaveSessionOptions.SaveType.AutoSave)
                    {
                        session.IsModified = false;
                        // Only QuickFields document classes have their own modified flag cleared;
                        // other class types in the manager are left as they are.
                        for (int index = 0; index < session.ClassManager.Count; index++)
                        {
                            if (session.ClassManager[index] is QFDocumentClass)
                            {
                                ((QFDocumentClass)session.ClassManager[index]).IsModified = false;
                            }
                        }
                    }

                    // Update the SessionMetaInfo
                    QFSessionManager.Instance.UpdateSessionInfo(session, qfOptions);
                }
            }
        }

        /// <summary>
        /// Creates a blank document class
        /// </summary>
        protected virtual void CreateBlankDocClass(DocumentClass docClass)
        {
            // in base class don't do anything - can be overridden in a derived class
        }

        /// <summary>
        /// Initializes a session created when the "New Session" button in View Files is clicked.
        /// </summary>
        /// <param name="session">New Session to initialize.</param>
        protected override void InitializeNewSession(ISession session)
        {
            base.InitializeNewSession(session);
            // Settings content is cleared before the wizard or blank setup runs, so a new session
            // never inherits earlier settings.
            BPManager.Instance.Settings.Content.ClearSettings(true);

            QFSession qfSession = session as QFSession;
            bool createBlank = false;
            if (qfSession != null)
            {
                qfSession.DisplayMode = SessionDisplayMode.Administrator;
                // The "CreateBlankSession" parameter defaults to false, and a session that is not
                // a QFSession always goes through the wizard.
                createBlank = qfSession.GetCreateParam<bool>("CreateBlankSession", false);
            }

            // If blank creation throws, the error is shown and the code falls through to the
            // session wizard rather than aborting the new session.
            try
            {
                if (createBlank == true)
                {
                    // user used batch processor wizard
                    // don't display sessionwizard
                    CreateBlankSession(qfSession);
                    // A successful blank setup ends here and the wizard is not shown.
                    return;
                }
            }
            catch (Exception ex)
            {
                // re-show the error messages to user from session factory.
                BaseProject.ShowErrorMessage(ex, true);
                BPManager.ShowErrorBox(ex.Message);
            }

            // ask user for session settings
            TypeConfigurationFile config = QFConfigurationFileManager.RetrieveDefaultType("sessionWizard");
            if (config == null || config.Type == null)
            {
                config = QFConfigurationFileManager.RetrieveDefaultType("sessionWizard", false, false);
            }
            if (config != null && config.Type != null)
            {
                QuickFields.ComponentModel.Design.IItemCreationWizard wizard = config.CreateInstance<QuickFields.ComponentModel.Design.IItemCreationWizard>();
                // Unlike the class wizard, the session wizard is given no class manager.
                QuickFields.ComponentModel.Design.ItemCreationWizardData sessionData = new ComponentModel.Design.ItemCreationWizardData(null, BPManager.Instance.MainForm, BPManager.Instance, string.Empty);

                sessionData.CreatedItem = session;
                QuickFields.ComponentModel.Design.WizardResult result = wizard.ShowWizard(sessionData);

                if (result == QuickFields.ComponentModel.Design.WizardResult.Cancel || result == QuickFields.ComponentModel.Design.WizardResult.None)
                {
                    // Cancelling the session wizard, or closing it with no result, throws so that
                    // the new session is not kept.
                    throw new OperationCanceledException() { Data = { { "Wizard", true }, { "Result", result } } };
                }
            }
            else
            {
                throw ER.NewInvalidOperationException((int)QFSessionExceptionCodes.CanNotFindWizardTypeFromConfig);
            }
        }

        /// <summary>
        /// The default blank session has only the default engine; derived factories can override
        /// this to add more.
        /// </summary>
        protected virtual void CreateBlankSession(QuickFields.ComponentModel.QFSession session)
        {
            // create the session with the default engine
            session.EngineManager.ChangeEngine(DefaultEngineType);
        }

        protected override void InitializeOpenedSession(ISession session, string filepath)
        {
            // call base method to initialize scripting context
            base.InitializeOpenedSession(session, filepath);

            // If we are downloading and something failed we need to use the temp directory we are downloading into
            // and since we may have aleady opened a session for exporting we need to use another document manager
            // This fixes import issues
            if (BPApplication.Instance.IsDownloading)
            {
                // While downloading, the opened session shares the current session's document
                // manager so that files are looked up in the download directory; with no current
                // session the opened one keeps its own.
                QFSession current = QFManager.CurrentSession;
                if (current != null)
                {
                    session.DocumentManager = current.DocumentManager;
                }
            }

            // The path is set last, after the base initialisation and any document manager swap.
            session.Path = filepath;
        }

        #endregion
    }
}
