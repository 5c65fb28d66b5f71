using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Collections.Generic;
using Obnevio;
using Obnevio.Base;
using Obnevio.Collections;
using Obnevio.UI;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI;
using Obnevio.Project;
using Obnevio.QuickFields.Configuration;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Scripting;
using Obnevio.QuickFields.UI;
using Obnevio.QuickFields.Connection;


namespace Obnevio.QuickFields
{
	/// <summary>
	/// Provides access to global objects and methods in Obnevio Quick Fields 8.1
	/// </summary>
	public class QFManager : Obnevio.UI.IBackend, IServiceContainer
	{
		#region Instance

		/// <summary>
		/// Created lazily by Instance; the constructor is private, so Instance is the only way to
		/// obtain a QFManager.
		/// </summary>
		private static QFManager instance;

		private QFManager()
		{
		}

		/// <summary>
		/// Gets the singleton instance of this manager class.
		/// </summary>
		public static QFManager Instance
		{
			[DebuggerStepThrough()]
			get
			{
				if (instance == null)
					instance = new QFManager();
                // Touching BPManager.Instance makes sure the batch processor framework exists
                // whenever this manager is handed out, since most members here forward to it.
                _ = BPManager.Instance;

                return instance;
			}
		}

        public static CommandLineArgs CommandLine
		{
			get
            {
                // Assumes the running application derives from QFApplicationBase; any other
                // application type makes this cast throw InvalidCastException.
                return ((QFApplicationBase)BPManager.Application).CommandLine;
            }
		}
            
        /// <summary>
		/// Gets the batch processor framework manager.
		/// </summary>
		public static BPManager BPManager
        {
            [DebuggerStepThrough()]
            get
            {
                return BPManager.Instance;
            }
        }

		/// <summary>
		/// Gets whether Quick Fields is running in silent mode.
		/// </summary>
		public static bool IsSilent
		{
			get
			{
                return BPManager.Application.IsSilent;
			}
		}

		/// <summary>
		/// Indicates the logged in user right is a member of one of the specified rights.
		/// </summary>
		/// <param name="operatorRightsSetting"></param>
        /// <returns>Returns true of the logged in user's session settings are admin or if the logged in user has appropriate rights.</returns>
		public static bool HasOperatorRight(QFSettings.OperatorRightsSetting operatorRightsSetting)
		{
			// Administrator display mode grants every right regardless of the security settings;
			// with no current session every right is denied.
			if (CurrentSession != null && (CurrentSession.DisplayMode == SessionDisplayMode.Administrator || CurrentSession.SecuritySettings.HasOperatorRight(operatorRightsSetting)))
				return true;
			else
				return false;
		}

		private bool cancelSessionDialog = false;
		/// <summary>
		/// Set by CancelSessionDialog and only cleared when a new non-null dialog is assigned, so a
		/// cancel stays visible after the dialog closes.
		/// </summary>
		public bool SessionDialogCancelled
		{
			get { return cancelSessionDialog; }
		}

		private Form currentSessionDialog = null;
		public Form CurrentSessionDialog
		{
			get { return currentSessionDialog; }
			set 
			{ 
				// Assigning null leaves an earlier cancel flag in place; only registering a new
				// dialog resets it.
				if (value != null)
					cancelSessionDialog = false;
				currentSessionDialog = value; 
			}
		}

		public void CancelSessionDialog()
		{
			cancelSessionDialog = true;
			if (currentSessionDialog != null)
			{
				// Abort is set before Close so the code that showed the dialog can tell a cancel
				// from a normal close.
				currentSessionDialog.DialogResult = DialogResult.Abort;
				currentSessionDialog.Close();
			}
		}

		#region IBackend

		NoisyList<IBackendItem> IBackend.Items
		{
			get { return BPManager.Instance.WindowBackend.Items; }
		}

		bool IBackend.ItemCanClose(IBackendItem item)
		{
			return BPManager.Instance.WindowBackend.ItemCanClose(item);
		}

		#endregion

		#region IServiceContainer
		/// <summary>
		/// Every IServiceContainer member below forwards here, so a subclass can override this to
		/// redirect all service lookups at once.
		/// </summary>
		protected virtual IServiceContainer ServiceContainer
		{
			[DebuggerStepThrough()]
			get { return BPManager.Instance; }
		}

		public QFSessionProcessor SessionProcessor
		{
			// Direct casts throw InvalidCastException if the framework holds a processor or
			// factory of another type.
			get { return (QFSessionProcessor)BPManager.Instance.SessionProcessor; }
		}

		internal QFSessionFactory SessionFactory
		{
			get { return (QFSessionFactory)BPManager.Instance.SessionFactory; }
		}

		void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
		{
			ServiceContainer.AddService(serviceType, callback, promote);
		}
		void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback)
		{
			ServiceContainer.AddService(serviceType, callback);
		}
		void IServiceContainer.AddService(Type serviceType, object serviceInstance, bool promote)
		{
			ServiceContainer.AddService(serviceType, serviceInstance, promote);
		}
		void IServiceContainer.AddService(Type serviceType, object serviceInstance)
		{
			ServiceContainer.AddService(serviceType, serviceInstance);
		}
		void IServiceContainer.RemoveService(Type serviceType, bool promote)
		{
			ServiceContainer.RemoveService(serviceType, promote);
		}
		void IServiceContainer.RemoveService(Type serviceType)
		{
			ServiceContainer.RemoveService(serviceType);
		}
		object IServiceProvider.GetService(Type serviceType)
		{
			return ServiceContainer.GetService(serviceType);
		}
		#endregion
        
		#endregion
        
		#region Connector, IsClassicMode, IsPublishing

		private HttpConnector conn;
		/// <summary>
		/// Returns global HttpConnector for this instance of Quick Fields.
		/// </summary>
		public HttpConnector Connection
		{
			get 
			{
				// Created once on first use; while the QFSO server address is empty this keeps
				// returning null and retries on each call. A non-empty address that is not a valid
				// absolute URI makes the Uri constructor throw UriFormatException.
				if (conn == null)
				{
					string address = QFSettings.Current.QFSOServer;
					// Connect if we have connection info
					if (!String.IsNullOrEmpty(address))
						conn = new HttpConnector(new Uri(address), true, true,false);
				}
				return conn;
			}
			set { conn = value; }
		}

		private bool isClassicMode = false;
		/// <summary>
		/// Gets or sets whether Quick Fields is running inside Quick Fields Classic.
		/// </summary>
		public bool IsClassicMode
		{
			get { return isClassicMode; }
			set { isClassicMode = value; }
		}

		private bool isPublishing = false;
		public bool IsPublishing
		{
			get { return isPublishing; }
			set { isPublishing = value; }
		}

		#endregion

		#region AddInManager

		// Declare AddInManager
		Runtime.AddInManager addInManager = null;
		object addInManagerLock = new object();

		/// <summary>
		/// Gets or sets the AddInManager for this instance of Quick Fields.
		/// </summary>
		public Runtime.AddInManager AddInManager
		{
			get
			{
				// If instance is null, create a new default one.
				if (addInManager == null)
				{
					// The null test runs before the lock and again inside
					// CreateDefaultAddInManager, so two threads that both see null still create
					// only one instance.
					lock (addInManagerLock)
					{
						CreateDefaultAddInManager();
					}
				}
				return addInManager;
			}
			set
			{
				addInManager = value;
			}
		}
      
		/// <summary>
		/// This should only be called by AddInManager.
		/// </summary>
		private void CreateDefaultAddInManager()
		{
			if (addInManager == null)
			{
				addInManager = new Runtime.AddInManager();
			}
		}

		#endregion

        #region EdocManager
        // Declare EdocManager
		EdocManager edocManager = null;

		/// <summary>
		/// Gets or sets the EdocManager for this instance of Quick Fields.
		/// </summary>
		public EdocManager EdocManager
		{
			get
			{
				// If instance is null, create a new default one.
				if (edocManager == null)
				{
					edocManager = new EdocManager();
				}
				return edocManager;
			}
			set
			{
				edocManager = value;
			}
		}
		#endregion

		#region HasScripts, ScriptManagerExists, ScriptManager

		private bool sessionHasScripts = false;
		private string sessionHasScriptsSessionId = null;
		public bool HasScripts
		{
			get
			{
				// The result is cached per session key, and it is recomputed only when the session
				// changes or its script XML is flagged as changed.
				if (CurrentSession == null)
				{
					sessionHasScripts = false;
					sessionHasScriptsSessionId = null;
				}
				else if (sessionHasScriptsSessionId != CurrentSession.Key || CurrentSession.ScriptXmlHasChanged)
				{
					sessionHasScripts = QFScriptSerializer.XmlHasScripts(CurrentSession.ScriptXml);
					sessionHasScriptsSessionId = CurrentSession.Key;
					// Reading this property clears the session's change flag, so any other code
					// that checks ScriptXmlHasChanged after this will see false.
					CurrentSession.ScriptXmlHasChanged = false;
				}
				return sessionHasScripts;
			}
		}

		private QFScriptManager scriptManager = null;
		public bool ScriptManagerExists
		{
			get { return scriptManager != null; }
		}

		public QFScriptManager ScriptManager
		{
			get
			{
				if (scriptManager == null)
					scriptManager = new QFScriptManager();
				return scriptManager;
			}
			set { scriptManager = value; }
		}
		#endregion

		#region CurrentSession, IsQFSession

		/// <summary>
		/// An alias to BPManager.CurrentSession cast to type <see cref="QFSession"/>
		/// </summary>
        public static ComponentModel.QFSession CurrentSession
        {
            // A soft cast: returns null both when there is no session and when the current session
            // is not a QFSession.
            get { return (BPManager.Instance.CurrentSession as ComponentModel.QFSession); }
        }

		/// <summary>
		/// Gets whether QFManager.CurrentSession exists.
		/// </summary>
		public static bool IsQFSession
		{
			get
			{
				if (CurrentSession != null)
					return true;
				else
					return false;
			}
		}

		#endregion

		#region ConfigurationManager

		private QFConfigurationFileManager systemConfigurationManager = null;
		/// <summary>
		/// Gets or sets System Configuration Manager for this instance of Quick Fields.
		/// </summary>
		public QFConfigurationFileManager SystemConfigurationManager
		{
			get
			{
				if (systemConfigurationManager == null)
					systemConfigurationManager = new QFConfigurationFileManager(Obnevio.Configuration.TypeConfigurationLocation.System);
				return systemConfigurationManager;
			}
			set 
			{
				systemConfigurationManager = value;
			}
		}

		private QFConfigurationFileManager defaultConfigurationManager = null;
		/// <summary>
		/// Gets or sets Default Configuration Manager for this instance of Quick Fields; i.e. the internal program default settings.
		/// </summary>
		public QFConfigurationFileManager DefaultConfigurationManager
		{
			get
			{
				if (defaultConfigurationManager == null)
				{
					defaultConfigurationManager = new QFConfigurationFileManager(Obnevio.Configuration.TypeConfigurationLocation.Default);
					// The built-in defaults are loaded from resources only once, when this manager
					// is first created. There is no setter, so they cannot be replaced.
					defaultConfigurationManager.AddDefaultConfigFile(Resources.DefaultConfiguration);
				}
				return defaultConfigurationManager;
			}
		}

        public QFPropertyViewer PropertyViewer
        {
            get { return BPManager.Instance.PropertyViewer as QFPropertyViewer; }
        }

		private QFConfigurationFileManager userConfigurationManager = null;
		/// <summary>
		/// Gets or sets User Configuration Manager for this instance of Quick Fields.
		/// </summary>
		public QFConfigurationFileManager UserConfigurationManager
		{
			get
			{
				if (userConfigurationManager == null)
				{
					string s = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
					// For example, this resolves to %APPDATA%\Obnevio\Quick Fields\Configuration
					// for the current Windows user.
					s = System.IO.Path.Combine(s, @"Obnevio/Quick Fields/Configuration");

					userConfigurationManager = new QFConfigurationFileManager(s, Obnevio.Configuration.TypeConfigurationLocation.User);
				}
				return userConfigurationManager;
			}
			set { userConfigurationManager = value; }
		}

		#endregion

		#region AutoSave

		// Declare an AutoSaveManager
		AutoSaveManager autoSaveManager = null;

		/// <summary>
		/// Gets or sets the AutoSaveManager for this instance of Quick Fields.
		/// </summary>
		public AutoSaveManager AutoSave
		{
			get
			{
				// If instance is null, create a new default one.
				if (autoSaveManager == null)
				{
					autoSaveManager = new AutoSaveManager();
					// In silent mode the manager is created but not initialized, so it does no
					// autosave work.
					if (!QFManager.IsSilent)
						autoSaveManager.Initialize();
				}
				return autoSaveManager;
			}
			set
			{
				// The manager being replaced is disposed here; assigning the same instance again
				// would dispose it and then keep using it.
				if (autoSaveManager != null)
					autoSaveManager.Dispose();
				autoSaveManager = value;
			}
		}

        internal bool OpenAutoSavedSession(Guid sessionId, string filepath)
        {
            try
            {
                QFSession session = BPManager.Instance.OpenNewSession(filepath) as QFSession;
                if (session != null)
                {
                    // Points Path at the autosave location, so a later save writes there rather
                    // than to the file the session was opened from.
                    session.Path = session.AutoSavePath;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Shows the message box and then the project error report; the failure is reported
                // to the user, not rethrown.
                BPManager.ShowErrorBox(ex.Message);
                BaseProject.ShowErrorMessage(ex, true);
            }
            return false;
        }

		#endregion

        #region ElevateRights

        internal static IDisposable ElevateRights(QFSettings.OperatorRightsSetting operatorRightsSetting)
        {
            if (CurrentSession != null)
                return CurrentSession.SecuritySettings.ElevateOperatorRights(operatorRightsSetting);
            else
                return new SessionSecuritySettings.SessionSecurityToken(null, QFSettings.OperatorRightsSetting.None);
        }

        #endregion

        #region UI
        public ISession OpenNewSession(string filepath, bool addToRecent)
        {
            return OpenNewSession(filepath, null, addToRecent);
        }
        public ISession OpenNewSession(string filepath, Dictionary<string, object> createParams, bool addToRecent)
        {
            ISession session = BPManager.Instance.OpenNewSession(filepath, createParams);
            if (addToRecent && session != null)
            {
                // Sessions without a path are not recorded in the recent list.
                if (!String.IsNullOrEmpty(session.Path))
                {
                    QFSaveSessionOptions options = new QFSaveSessionOptions(QFSaveSessionOptions.SaveType.Load);
                    options.FilePath = filepath;
                    QFSessionManager.Instance.UpdateSessionInfo(session, options);
                }
            }
            return session;
        }

        public void InitializeUI()
        {
            BPManager.Instance.MainForm.WindowActivated += new EventHandler<EventArgs<IBackendItem>>(MainForm_WindowActivated);
            BPManager.Instance.MainForm.WindowClosed += new EventHandler<EventArgs<IBackendItem>>(MainForm_WindowClosed);
            BPManager.Instance.MainForm.WindowVisibilityChanged += new EventHandler<EventArgs<IBackendItem>>(MainForm_WindowVisibilityChanged);
        }

        void MainForm_WindowActivated(object sender, EventArgs<IBackendItem> e)
        {
            ISessionItem item = null;
            // Going back to the session tree reselects the item it last had; activating any other
            // window clears the selection.
            if (e.Value == BPManager.Instance.SessionTree)
            {
                item = ((SessionTreeViewer)BPManager.Instance.SessionTree).PreviousSelectedTreeItem;
            }
            BPManager.Instance.ItemProcessor.SelectItem(item);
        }

        void MainForm_WindowVisibilityChanged(object sender, EventArgs<IBackendItem> e)
        {
            
        }

        void MainForm_WindowClosed(object sender, EventArgs<IBackendItem> e)
        {
            if (e.Value == BPManager.Instance.SessionTree)
            {
                ISessionItem item = null;
                // The previous tree item is restored only if the session tree is still active
                // after the close; otherwise the selection is cleared.
                if (BPManager.MainForm.IsActive(BPManager.Instance.SessionTree))
                    item = ((SessionTreeViewer)BPManager.Instance.SessionTree).PreviousSelectedTreeItem;
                BPManager.Instance.ItemProcessor.SelectItem(item);
            }
        }
        #endregion
    }
}
