using System;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Base;
using Obnevio.UI;
using Obnevio.Project;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Encapsulates BatchProcessor application information.
    /// </summary>
    public abstract class BPApplication : ApplicationBase
    {
        #region Private members

        /// <summary>
        /// Only one instance is kept; each call to CreateInstance replaces it.
        /// </summary>
        private static BPApplication instance;
        private bool silentMode;
        private BPApplicationInformation appInfo;
        #endregion

        #region Events

        public event EventHandler<Obnevio.EventArgs<CloseReason>> BeforeShutdown;
        public event EventHandler<EventArgs> AfterShutdown;
        /// <summary>Raised once the main form has loaded.</summary>
        public event EventHandler MainFormLoaded;

        #endregion

        #region Static members

        /// <summary>
        /// The type must derive from BPApplication and have a constructor Activator can reach.
        /// appInfo is set after construction, so the constructor cannot use it.
        /// </summary>
        public static BPApplication CreateInstance(Type type, BPApplicationInformation information)
        {
            instance = (BPApplication)Activator.CreateInstance(type);
            instance.appInfo = information;
            return instance;
        }
        public static BPApplication Instance
        {
            get { return instance; }
        }
        public static bool IsInstanceCreated
        {
            get { return instance != null; }
        }

        /// <summary>
        /// Whether the application has been created (the name the UI uses for IsInstanceCreated).
        /// </summary>
        public static bool HasInstance
        {
            get { return IsInstanceCreated; }
        }

        #endregion

        #region Instance members
        private IntPtr mainFormHandle = IntPtr.Zero;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected BPApplication()
        {
            // Asks the base class to allow only one running copy of the application.
            IsSingleInstance = true;
            silentMode = false;
        }

        /// <summary>
        /// Gets/Sets whether the application is hosted within another application.
        /// </summary>
        public virtual bool IsSilent
        {
            get { return silentMode; }
            set { silentMode = value; }
        }

        /// <summary>
        /// Whether the application is running its work (set by the application while it runs).
        /// </summary>
        public bool IsRunning { get; protected set; }

        /// <summary>
        /// Whether the application runs in test mode (on a data directory of its own).
        /// </summary>
        public bool IsTest { get; set; }

        /// <summary>
        /// Whether a session is being downloaded from the server.
        /// </summary>
        public bool IsDownloading { get; set; }

        /// <summary>
        /// Places a toolbar added after start-up (such as the engine's) where the saved window
        /// layout has it; without a saved layout it stays where it was added.
        /// </summary>
        public virtual void LoadToolbarLayout(string toolbarId)
        {
            AbstractUIForm form = Form;
            if (form != null && AppInfo != null && BaseProject.ToolbarSystem.GetFrameToolbar(toolbarId) != null && System.IO.File.Exists(AppInfo.LayoutPath))
                form.LoadWindowLayout(AppInfo.LayoutPath);
        }

        /// <summary>
        /// Gets the application's primary form.
        /// </summary>
        public virtual AbstractUIForm Form
        {
            get { return MainForm as AbstractUIForm; }
        }

        /// <summary>
        /// Gets the application's main form handle.
        /// </summary>
        protected internal IntPtr MainFormHandle
        {
            get { return mainFormHandle; }
        }

        /// <summary>
        /// Gets the application information.
        /// </summary>
        public BPApplicationInformation AppInfo
        {
            get
            {
                return appInfo;
            }
        }

        #region Application Members

        protected override void OnCreateMainForm()
        {
            // The handle is read here, which creates the window if it does not exist yet. It stays
            // Zero when the main form is not an AbstractUIForm.
            AbstractUIForm uiMainForm = MainForm as AbstractUIForm;
            if (uiMainForm != null)
                mainFormHandle = uiMainForm.Handle;

            // This runs even when uiMainForm is null.
            BaseProject.SetActiveForm(uiMainForm, false, false);
            if (uiMainForm != null)
                ArrangeLayout(uiMainForm);

            if (MainForm != null)
            {
                MainForm.Load += new EventHandler(form_Load);
                MainForm.Shown += new EventHandler(form_Shown);
                MainForm.FormClosing += new FormClosingEventHandler(form_FormClosing);
                MainForm.FormClosed += new FormClosedEventHandler(form_FormClosed);
            }
            base.OnCreateMainForm();
        }

        protected override bool OnInitialize(System.Collections.ObjectModel.ReadOnlyCollection<string> commandLine)
        {
            BaseProject.Name = appInfo.ApplicationName;
            return base.OnInitialize(commandLine); 
        }

        void form_FormClosed(object sender, FormClosedEventArgs e)
        {
            BaseProject.ToolbarSystem.Stop();
            FormClosed(sender as AbstractUIForm, e.CloseReason);
        }

        void form_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Closing is cancelled when the current designer refuses to shut down.
                e.Cancel = !ShuttingDown(e.CloseReason);
            }
            catch (Exception error)
            {
                BaseProject.ShowErrorMessage(error);
                try
                {
                    // After an error the user chooses: No cancels the close, while Yes and Cancel
                    // both let it continue. A failure while showing this box is ignored, so the
                    // close goes ahead.
                    DialogResult result = BPManager.ShowMessageBoxUnowned(string.Format(Resources.ShuttingDownError, error.ToString()),
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Stop);
                    e.Cancel = result == DialogResult.No;
                }
                catch
                {
                }
            }
            // BeforeShutdown is raised only once the close is certain; an exception from a handler
            // is shown but does not stop the close.
            if (!e.Cancel)
            {
                try
                {
                    OnBeforeShutdown(e.CloseReason);
                }
                catch (Exception error)
                {
                    BaseProject.ShowErrorMessage(error);
                }
            }
        }

        protected virtual void OnBeforeShutdown(CloseReason reason)
        {
            if (BeforeShutdown != null)
            {
                BeforeShutdown(this, new Obnevio.EventArgs<CloseReason>(reason));
            }
        }
        protected virtual void OnAfterShutdown()
        {
            if (AfterShutdown !=null)
            {
                AfterShutdown(this, EventArgs.Empty);
            }
        }

        protected virtual void FormClosed(AbstractUIForm form, CloseReason reason)
        {
            if (form != null)
                form.SaveWindowLayout(AppInfo.LayoutPath);
        }

        protected virtual bool ShuttingDown(CloseReason reason)
        {
            // With no current designer open, shutdown is always allowed.
            return BPManager.Instance.CurrentItemDesigner == null || BPManager.Instance.CurrentItemDesigner.NotifyShutdown(reason);
        }

        protected override void OnShutdown()
        {
            // Engine events are disconnected before the base shutdown runs, and AfterShutdown is
            // raised last.
            BPManager.Instance.CleanTemporarySamples();
            BPSessionAdapter.Instance.DisconnectEvents();
            base.OnShutdown();
            OnAfterShutdown();
        }

        protected virtual void ArrangeDefaultLayout(AbstractUIForm form)
        {
        }

        /// <summary>
        /// Arranges windows and toolbars in the main form; the base uses the default arrangement.
        /// </summary>
        protected virtual void ArrangeLayout(AbstractUIForm form)
        {
            ArrangeDefaultLayout(form);
        }

        void form_Load(object sender, EventArgs e)
        {
            OnFormLoaded(MainForm as AbstractUIForm);
            MainFormLoaded?.Invoke(this, EventArgs.Empty);
            if (AutoStartToolbarSystem)
            {
                BaseProject.ToolbarSystem.Start();
            }
        }

        /// <summary>
        /// Gets/Sets whether to auto start toolbar system.
        /// </summary>
        protected virtual bool AutoStartToolbarSystem
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Allows subtypes to perform initialization tasks for the new form.
        /// </summary>
        /// <param name="form"></param>
        protected virtual void OnFormLoaded(AbstractUIForm form)
        {
            if (MainForm != null)
                MainForm.Activate();
        }

        void form_Shown(object sender, EventArgs e)
        {
            OnFormShown();
        }

        protected virtual void OnFormShown()
        {
            HideSplashScreen();
        }

        /// <summary>
        /// Runs the Application.
        /// </summary>
        public void Run()
        {
            // The settings and document store directories are created before the base Run is given
            // the command line.
            if(appInfo != null)
                appInfo.Install();

            // take process command line
            Run(Environment.GetCommandLineArgs());
        }
       
        #endregion

        #region Event Handling
        protected override bool OnUnhandledException(Exception error)
        {
            // If the error happens while the splash screen shows, a topmost dialog is opened so it
            // is not hidden. The return value is true only in that case.
            BaseProject.ShowErrorMessage(error);
            if (SplashScreenShowing)
            {
                using (ErrorDetailsDialog dlg = new ErrorDetailsDialog(error))
                {
                    dlg.ShowInTaskbar = true;
                    dlg.TopMost = true;
                    dlg.ShowDialog();
                }
            }
            return SplashScreenShowing;
        }
        #endregion

        protected virtual void OnStartupNextInstance(string[] commandLine, bool bringToForeground)
        { }

        internal void RestoreDefaultLayout()
        {
          this.ArrangeDefaultLayout(this.MainForm as AbstractUIForm);
        }
        #endregion
    }
}
