using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Xml;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;

using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Collections;
using Obnevio.UI;

namespace Obnevio.BatchProcessor 
{
    /// <summary>
    /// The central manager for the batch processor
    /// </summary>
    public class BPManager : IBackend, IServiceContainer, IServiceProvider
    {
        /// <summary>
        /// Viewer panels registered through the viewer setters below; each setter removes the old
        /// viewer and adds the new one, so a viewer is listed at most once.
        /// </summary>
        readonly private NoisyList<IBackendItem> uiItems;

        private IPropertyViewer propertyViewer;
        private IOutputMessageView outputMessageViewer;
        private IOutputView outputViewer;
        private IRevisionNavigator navigator;
        private BPCommands commands;
        private BPServices serviceContainer;

        private BPStatusBar statusBar;
        public BPStatusBar StatusBar
        {
            get { return statusBar; }
        }

        private List<Page> selectedPages;
        private CultureInfo currentCulture;
        private Dictionary<string, LfToolbar> toolbars;
        /// <summary>
        /// Last known location of each toolstrip, keyed by strip name. It is not updated while the
        /// form is minimized, so MainForm_Resize can put the strips back after a restore.
        /// </summary>
        private Dictionary<string, Point> toolStripLocations = new Dictionary<string, Point>();
        private SampleImages temporarySamples;
        private Page currentPage;
        private ISession currentSession;
        private ISessionProcessor sessionProcessor;
        private SessionFactory sessionFactory;
        private ISessionTree sessionTreeViewer;
        private ISessionTreeViewer sessionTree;
        private ISessionItem currentItem;
        private BPItemDesigner currentItemDesigner;
        private BPItemDesigner currentPageDesigner;
        private IItemProcessor itemProcessor;
        private BPClipboard clipboard;
        private IBPOptions options;
        /// <summary>
        /// Created on first access to Instance and reused afterwards.
        /// </summary>
        private static BPManager instance;
        private bool minimized;
        private IThumbnailViewer thumbnailViewer;
        private ErrorLogView errorLogView;
        private IImageViewer imageViewer;
        private ITextViewer textViewer;
        private IItemFinder itemFinder;

        /// <summary>
        /// Private so that the only way to get a manager is through Instance.
        /// </summary>
        private BPManager()
        {
            uiItems = new NoisyList<IBackendItem>();
            sessionProcessor = null;
            sessionFactory = null;
        }

        public static BPManager Instance
        {
            [DebuggerStepThrough]
            get
            {
                // There is no lock around this check, so two threads reaching it at once could
                // each create a manager.
                if (instance == null)
                    instance = new BPManager();
                return instance;
            }
        }

        public static bool IsApplicationCreated
        {
            get { return BPApplication.IsInstanceCreated; }
        }

        /// <summary>Gets or sets whether a modal window of the engine (scanner settings, scanning) is showing.</summary>
        public static bool ModalWindowDisplaying
        {
            get { return BaseProject.ModalWindowDisplaying; }
            set { BaseProject.ModalWindowDisplaying = value; }
        }


        /// <summary>Gets whether the manager has been created (without creating it).</summary>
        public static bool HasInstance
        {
            get { return instance != null; }
        }

        private LayoutManager layoutManager;

        /// <summary>
        /// The named layouts (window positions, dialog settings) of the application.
        /// </summary>
        public LayoutManager LayoutManager
        {
            get
            {
                if (layoutManager == null)
                {
                    layoutManager = new LayoutManager();
                }
                return layoutManager;
            }
        }

        /// <summary>
        /// Whether one of the item's ancestors is of the type.
        /// </summary>
        public bool HasAncestorOfType(ISessionItem item, SessionItemType type)
        {
            for (ISessionItem parent = item == null ? null : item.Parent; parent != null; parent = parent.Parent)
            {
                if (parent.ItemType == type)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Whether the item and each of its ancestors is enabled (a disabled process, process
        /// list or document class disables what it holds); no item is not enabled.
        /// </summary>
        public bool IsItemEnabled(ISessionItem item)
        {
            if (item == null)
            {
                return false;
            }
            for (ISessionItem current = item; current != null; current = current.Parent)
            {
                if ((current is ProcessProxy && !((ProcessProxy)current).Enabled)
                    || (current is ProcessList && !((ProcessList)current).Enabled)
                    || (current is DocumentClass && !((DocumentClass)current).Enabled))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The settings of the application (the project's settings manager).
        /// </summary>
        public SettingsManager Settings
        {
            get { return BaseProject.Settings; }
        }

        /// <summary>
        /// The window that holds the backend items (this manager).
        /// </summary>
        public IBackend WindowBackend
        {
            get { return this; }
        }

        private BPTipManager tipManager;

        public BPTipManager TipManager
        {
            get
            {
                if (tipManager == null)
                {
                    tipManager = new BPTipManager();
                }
                return tipManager;
            }
            set { tipManager = value; }
        }

        /// <summary>
        /// Whether the session is being published to a server, so its scripts are written whole.
        /// </summary>
        public bool IsRemotePublishing { get; set; }

        /// <summary>
        /// Lets a toolbar that is not placed on the main form (e.g. a viewer's) set up its commands.
        /// </summary>
        public void InitializeToolbar(BPToolbar toolbar)
        {
            if (toolbar != null)
            {
                toolbar.InitializeToolbar(this);
            }
        }

        /// <summary>
        /// The session tree pane; without a pane of its own, the session tree viewer when it is one.
        /// </summary>
        public ISessionTreeViewer SessionTree
        {
            get { return sessionTree ?? (SessionTreeViewer as ISessionTreeViewer); }
            set { SetUIItem(ref sessionTree, value); }
        }

        private ISessionTreeViewer revisionTree;

        /// <summary>
        /// The revision tree pane.
        /// </summary>
        public ISessionTreeViewer RevisionTree
        {
            get { return revisionTree; }
            set { SetUIItem(ref revisionTree, value); }
        }

        /// <summary>
        /// The process results pane (the output message viewer).
        /// </summary>
        public IProcessResults ProcessResults
        {
            get { return OutputMessageViewer as IProcessResults; }
            set { OutputMessageViewer = value; }
        }

        private IBackendItem findDocumentsWindow;

        /// <summary>
        /// The find documents pane.
        /// </summary>
        public IBackendItem FindDocumentsWindow
        {
            get { return findDocumentsWindow; }
            set { SetUIItem(ref findDocumentsWindow, value); }
        }

        /// <summary>
        /// Replaces the pane in the field and in the backend items.
        /// </summary>
        private void SetUIItem<T>(ref T field, T value) where T : class, IBackendItem
        {
            if (field != value)
            {
                if (field != null && uiItems.Contains(field))
                    uiItems.Remove(field);
                field = value;
                if (field != null && !uiItems.Contains(field))
                    uiItems.Add(field);
            }
        }

        private int openSessionLockReferences;

        /// <summary>
        /// Takes a reference to the open-session lock; only the first holder may open a session.
        /// </summary>
        public OpenSessionLock RequestOpenSessionLock()
        {
            return new OpenSessionLock(this);
        }

        /// <summary>
        /// Gives back one reference to the open-session lock.
        /// </summary>
        public void ReleaseRefToOpenSessionLock()
        {
            if (openSessionLockReferences > 0)
            {
                openSessionLockReferences--;
            }
        }

        /// <summary>
        /// Frees the open-session lock whatever references are held.
        /// </summary>
        public void FreeOpenSessionLock()
        {
            openSessionLockReferences = 0;
        }

        /// <summary>
        /// A reference to the open-session lock, given back when disposed. CanOpenSession is true
        /// for the request that found the lock free, so nested opens are refused.
        /// </summary>
        public sealed class OpenSessionLock : IDisposable
        {
            private BPManager manager;

            internal OpenSessionLock(BPManager manager)
            {
                this.manager = manager;
                manager.openSessionLockReferences++;
                CanOpenSession = manager.openSessionLockReferences == 1;
            }

            public bool CanOpenSession { get; private set; }

            public void Dispose()
            {
                if (manager != null)
                {
                    manager.ReleaseRefToOpenSessionLock();
                    manager = null;
                }
            }
        }

        private BPAnnotationManager annotationManager;
        private Obnevio.UI.Viewer.IViewer itemViewer;

        /// <summary>Gets the manager of the annotations (and zones) shown on the current image; created on first use.</summary>
        public BPAnnotationManager AnnotationManager
        {
            get
            {
                if (annotationManager == null)
                    annotationManager = new BPAnnotationManager();
                return annotationManager;
            }
        }

        /// <summary>Gets or sets the viewer that shows the current item in its panels (image, text, ...); the program's UI sets it.</summary>
        public Obnevio.UI.Viewer.IViewer ItemViewer
        {
            get { return itemViewer; }
            set
            {
                if (itemViewer != value)
                {
                    if (itemViewer != null && uiItems.Contains(itemViewer))
                        uiItems.Remove(itemViewer);
                    itemViewer = value;
                    if (itemViewer != null && !uiItems.Contains(itemViewer))
                        uiItems.Add(itemViewer);
                }
            }
        }
        #region methods help to redirect for compatible

        /// <summary>
        /// These static wrappers forward to the item processor, which ItemProcessor creates on
        /// first use.
        /// </summary>
        public static void SelectItem(ISessionItem item)
        {
            Instance.ItemProcessor.SelectItem(item);
        }

        public static bool DeleteItem(ISessionItem item)
        {
            return Instance.ItemProcessor.DeleteItem(item);
        }

        public static void UpdateItem(ISessionItem item)
        {
            Instance.ItemProcessor.UpdateItem(item);
        }
        
        #endregion 

        /// <summary>
        /// Requires a current session; with none, CurrentSession is null and this line throws.
        /// </summary>
        public static bool IsScanning
        {
            get
            {
                return Instance.CurrentSession.EngineManager.IsEngineRunning;
            }
        }

        /// <summary>
        /// The event fired when value of IsScanning has been changed.
        /// </summary>
        public static event EventHandler IsScanningChanged;

        /// <summary>
        /// Notify the event handler when value of IsScanning has been changed.
        /// </summary>
        internal void NotifyIsScanningChanged()
        {
            // Raised with the manager as sender; does nothing when there are no subscribers.
            if (IsScanningChanged != null)
                IsScanningChanged(this, EventArgs.Empty);
        }

        public static BPApplication Application
        {
            get { return BPApplication.Instance; }
        }

        #region messagebox
        /// <summary>
        /// Message boxes are owned by MainForm and titled with the application name.
        /// </summary>
        public static void ShowMessageBox(string message)
        {
            RtlMessageBox.Show(Instance.MainForm, message, Application.AppInfo.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult ShowMessageBox(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return RtlMessageBox.Show(Instance.MainForm, message, Application.AppInfo.ApplicationName,
                        buttons, icon);
        }

        public static DialogResult ShowMessageBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return RtlMessageBox.Show(Instance.MainForm, message, caption, buttons, icon);
        }

        public static DialogResult ShowMessageBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return RtlMessageBox.Show(Instance.MainForm, message, caption, buttons, icon, defaultButton, (MessageBoxOptions)0);
        }

        /// <summary>
        /// Passes no owner window, so this works without depending on MainForm.
        /// </summary>
        public static DialogResult ShowMessageBoxUnowned(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return RtlMessageBox.Show(null, message, Application.AppInfo.ApplicationName,
                        buttons, icon);
        }

        public static void ShowErrorBox(string message)
        {
            RtlMessageBox.ShowError(Instance.MainForm, message,
                        Application.AppInfo.ApplicationName);
        }

        #endregion
        #region command
        /// <summary>
        /// Delegates to the current window when CommandManager is accessed
        /// </summary>
        public static CommandManager CommandManager
        {
            get { return BaseProject.CommandManager; }
        }

        /// <summary>
        /// Commands implemented for the batch processor
        /// </summary>
        public BPCommands Commands
        {
            get { return commands; }
            set { commands = value; }
        }

        /// <summary>
        /// Services implemented for the batch processor
        /// </summary>
        public BPServices ServiceContainer
        {
            get { return serviceContainer; }
            set { serviceContainer = value; }
        }

        /// <summary>
        /// Delegates to the ApplicationName of the application
        /// </summary>        
        public string ApplicationName
        {
            get { return Application.AppInfo.ApplicationName; }
        }
        #endregion
        /// <summary>
        /// Sets the current culture
        /// </summary>
        public CultureInfo CurrentCulture
        {
            // A null culture falls back to the thread's culture at the time of reading, so
            // assigning null restores that fallback.
            get
            {
                if (currentCulture == null)
                    return CultureInfo.CurrentCulture;
                return currentCulture;
            }
            set
            {
                currentCulture = value;
            }
        }

        /// <summary>
        /// Map IDs to toolbars
        /// </summary>
        public IDictionary<string, LfToolbar> Toolbars
        {
            get
            {
                // Keys are toolbar Ids; Dictionary.Add throws on a duplicate Id, so each Id can be
                // registered only once.
                if (toolbars == null)
                    toolbars = new Dictionary<string, LfToolbar>();
                return toolbars;
            }
        }

        /// <summary>
        /// Initialize the user interface from a Main menu, a collection of toolbars
        /// to serve as form toolbars and a collection of toolbars not connected directly
        /// to the form
        /// </summary>
        /// <param name="menu">The Main menu, of type BPMainMenu</param>
        /// <param name="formToolbars">Toolbars that are connected to main window.  Must be
        /// a frame toolbar.</param>
        /// <param name="addlToolbars">Toolbars to be added to the main window but not
        /// connected directly to the form.  </param>
        /// <param name="uiStatusBar">The status bar.</param>
        /// <remarks>When the main menu loses focus the form toolbars will be displayed.</remarks>
        /// <summary>
        /// Builds the menu, the form toolbars and the status bar, with no additional toolbars.
        /// </summary>
        public void InitializeUI(BPMainMenu menu, BPToolbar[] formToolbars, BPStatusBar uiStatusBar)
        {
            InitializeUI(menu, formToolbars, null, uiStatusBar);
        }

        public void InitializeUI(BPMainMenu menu, BPToolbar[] formToolbars, BPToolbar[] addlToolbars, BPStatusBar uiStatusBar)
        {
            // Does nothing at all when the application has no main form yet.
            if (MainForm != null)
            {
                if (formToolbars != null)
                    for (int i = 0; i < formToolbars.Length; i++)
                    {
                        BPToolbar t = formToolbars[i];
                        // Form toolbars are joined at rank 0, in array order.
                        AddToolbar(t, 0);
                    }
                if (addlToolbars != null)
                {
                    // These toolbars get a View command and are registered, but they are not
                    // joined to the toolstrip panel here.
                    for (int i = 0; i < addlToolbars.Length; i++)
                    {
                        Command _viewToolbar = new Command();
                        // RemoveToolbar rebuilds this same "View.Toolbar." + Id string to find and
                        // remove the command.
                        _viewToolbar.ID = "View.Toolbar." + addlToolbars[i].Id;
                        _viewToolbar.DisplayName = addlToolbars[i].Name;
                        _viewToolbar.Clicked += new CommandClickHandler(Commands.ViewItemClicked);
                        _viewToolbar.Update += (sender, args) => Commands.ViewItemUpdated(sender, args);
                        BaseProject.CommandManager.Add(_viewToolbar);
                        // Throws if a toolbar with this Id was already added, either here or
                        // through AddToolbar.
                        addlToolbars[i].InitializeToolbar(this);
                        Toolbars.Add(addlToolbars[i].Id, addlToolbars[i]);
                    }
                }
                if (menu != null)
                {
                    BaseMenuStrip menustrip = menu.ConstructMenu().CreateMenuStrip();
                    menustrip.Form = MainForm; // Display the menustrip attached to the Mdi parent.
                }
                if (uiStatusBar != null)
                {
                    uiStatusBar.ConstructItems();                            
                    StatusStrip statusStrip = uiStatusBar.GenerateStatusStrip();
                    MainForm.Controls.Add(statusStrip);
                    statusBar = uiStatusBar;
                }
                ((Form)MainForm).Resize += new EventHandler(MainForm_Resize);
                // Activated last, after the toolbars, menu and status bar are attached to the
                // form.
                BaseProject.SetActiveForm(MainForm, false, true);
            }
        }

        /// <summary>
        /// Adds a toolbar to the main form using default rank
        /// </summary>
        /// <param name="toolbar">The toolbar to add</param>
        public void AddToolbar(BPToolbar toolbar)
        {
            // Int32.MaxValue as the rank places the toolbar after the toolbars already in the row.
            AddToolbar(toolbar, Int32.MaxValue);
        }
        

        /// <summary>
        /// Adds a toolbar to the main form using a specified rank
        /// </summary>
        /// <param name="toolbar">The toolbar to add</param>
        /// <param name="rank">The rank of the tool bar.  0 to left-justify.</param>
        public void AddToolbar(BPToolbar toolbar, int rank)
        {
            if (toolbar == null)
                return;
            toolbar.InitializeToolbar(this);
            BaseProject.ToolbarSystem.AddFrameToolbar(toolbar.Id, toolbar);
            ToolStrip strip = LfToolbar.GenerateToolStrip(toolbar, false);
            strip.BackColor = System.Drawing.ColorTranslator.FromHtml("#F3F3F3");
            // Toolbars that implement IInitialize get their generated strip before it is placed on
            // the panel.
            if (toolbar is Obnevio.ComponentModel.IInitialize)
            {
                ((Obnevio.ComponentModel.IInitialize)toolbar).Initialize(this, strip);
            }
            // Tracks later moves; the initial location is recorded on the next line so that a
            // restore has a value even if the strip never moves.
            strip.LocationChanged += new EventHandler(toolstrip_LocationChanged);
            toolStripLocations[strip.Name] = strip.Location;
            MainForm.ToolStripContainer.TopToolStripPanel.BackColor = System.Drawing.ColorTranslator.FromHtml("#F3F3F3");
            MainForm.ToolStripContainer.TopToolStripPanel.Join(strip, rank);
            // In right-to-left layout this requests the largest possible left offset for the
            // strip.
            if (MainForm.RightToLeft == RightToLeft.Yes)
            { strip.Left = Int32.MaxValue; }
            // Same command pattern as in InitializeUI; RemoveToolbar relies on it.
            Command _viewToolbar = new Command();
            _viewToolbar.ID = "View.Toolbar." + toolbar.Id;
            _viewToolbar.DisplayName = toolbar.Name;
            _viewToolbar.Clicked += new CommandClickHandler(Commands.ViewItemClicked);
            _viewToolbar.Update += (sender, args) => Commands.ViewItemUpdated(sender, args);
            BaseProject.CommandManager.Add(_viewToolbar);
            Toolbars.Add(toolbar.Id, toolbar);
        }

        /// <summary>
        /// Skips updates while minimized, so positions reported during minimize do not overwrite
        /// the ones MainForm_Resize restores.
        /// </summary>
        private void toolstrip_LocationChanged(object sender, EventArgs e)
        {
            ToolStrip toolstrip = sender as ToolStrip;
            if (toolstrip != null)
            {
                if (Instance.MainForm.WindowState != FormWindowState.Minimized)
                {
                    toolStripLocations[toolstrip.Name] = toolstrip.Location;
                }
            }
        }

        private void MainForm_Resize(object sender, EventArgs e)
        {
            Form mainForm = sender as Form;

            // Only sets a flag here; the positions are restored on the first resize that is not
            // minimized.
            if (mainForm.WindowState == FormWindowState.Minimized)
            {
                minimized = true;
                return;
            }

            if (minimized)
            {
                minimized = false;
                // Setting Location raises LocationChanged, which writes into toolStripLocations;
                // enumerating a copy avoids changing the dictionary during its own foreach, which
                // would throw.
                Dictionary<string, Point> tempToolStripLocations = new Dictionary<string, Point>(toolStripLocations);
                foreach (var toolStripLocation in tempToolStripLocations)
                {
                    // Strips that are no longer in the container are skipped.
                    ToolStrip toolstrip = MainForm.ToolStripContainer.GetToolStrip(toolStripLocation.Key);

                    if (toolstrip != null)
                    {
                        toolstrip.Location = toolStripLocation.Value;
                    }
                }
            }
        }


        /// <summary>
        /// Removes a toolbar from the active form's toolbars.
        /// </summary>
        /// <param name="toolbar">The toolbar to be disposed</param>
        public void RemoveToolbar(BPToolbar toolbar)
        {
            ToolStrip toolstrip = MainForm.ToolStripContainer.GetToolStrip(toolbar.Name);
            if (toolstrip != null)
            {
                toolstrip.LocationChanged -= toolstrip_LocationChanged;
            }

            BaseProject.ToolbarSystem.RemoveFrameToolbar(toolbar.Id);
            // The toolbar is disposed before its command and dictionary entry are removed; its
            // saved location entry is kept, and MainForm_Resize skips it.
            toolbar.Dispose();
            string strCommand = "View.Toolbar." + toolbar.Id;
            BaseProject.CommandManager.Remove(BaseProject.CommandManager[strCommand]);
            Toolbars.Remove(toolbar.Id);
        }

        /// <summary>
        /// The session an item belongs to: the item itself or its nearest parent that is a
        /// session; null when it is in none.
        /// </summary>
        public ISession FindSession(ISessionItem item)
        {
            while (item != null && !(item is ISession))
            {
                item = item.Parent;
            }
            return item as ISession;
        }

        /// <summary>
        /// Gets and sets the current session
        /// </summary>
        public ISession CurrentSession
        {
            [DebuggerStepThrough]
            get { return currentSession; }
            set
            {
                // Only a real change reacts. Null stops the toolbar system and disables all
                // toolbars; a session starts it only once the main form is created. Failures are
                // shown but not rethrown, and the field keeps the new value.
                if (currentSession != value)
                {
                    currentSession = value;
                    try
                    {
                        if (currentSession == null)
                        {
                            BaseProject.ToolbarSystem.Stop();
                            BaseProject.ToolbarSystem.DisableAll();
                        }
                        else if (MainForm != null && MainForm.Created)
                        {
                            BaseProject.ToolbarSystem.Start();
                        }
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(ex, true);
                    }
                }
            }
        }
        

        #region IsDirty Functions

        /// <summary>
        /// Same as passing an empty parameter set.
        /// </summary>
        public ISession OpenNewSession()
        {
            return OpenNewSession(new Dictionary<string, object>());
        }

        /// <summary>
        /// Creates a new session and makes it current; returns it, or null when the processor
        /// refused the change.
        /// </summary>
        public ISession OpenNewSession(Dictionary<string, object> createParams)
        {
            // Requires SessionFactory to be set; the constructor leaves it null.
            ISession session = sessionFactory.CreateSession();

            // Create params reach only sessions that support them, and they are set before
            // InitializeNewSession runs.
            ISupportCreateParams supportCreateParams = session as ISupportCreateParams;
            if (supportCreateParams != null)
                supportCreateParams.SetCreateParams(createParams);

            // The session is fully initialized before the processor switches to it.
            SessionFactory.InitializeNewSession(session);
            if (!ChangeSession(session))
                return null;
            // when new session is created, the engine is set to null
            if (session.EngineManager.CurrentEngine != null)
            {
                SessionProcessor.ChangeEngine(null);
            }
            return session;
        }
        #endregion

        /// <summary>
        /// Gets and sets the options
        /// </summary>
        public IBPOptions Options
        {
            get
            {
                if (options == null)
                    options = new DefaultBPOptions();
                return options;
            }
            set
            {
                options = value;
            }
        }


        /// <summary>
        /// A missing file, or a file without a Session element, leaves the current session as it is
        /// and reports nothing.
        /// </summary>
        public ISession OpenNewSession(string filepath)
        {
            return OpenNewSession(filepath, null);
        }

        /// <summary>
        /// Opens the session file and makes it current, handing the create parameters to a session
        /// that takes them; returns the session, or null when it was not opened.
        /// </summary>
        public ISession OpenNewSession(string filepath, Dictionary<string, object> createParams)
        {
            ISession session = null;
            if (File.Exists(filepath))
            {
                using (XmlTextReader reader = new XmlTextReader(filepath))
                {
                    // With no resolver, external DTDs and entities are not fetched while reading
                    // the file.
                    reader.XmlResolver = null;
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    // Positions the reader on the first Session element anywhere in the document.
                    if (reader.ReadToFollowing("Session"))
                    {
                        // skip the whitespaces to get to the element
                        while (reader.NodeType != XmlNodeType.Element)
                        {
                            reader.Read();
                        }
                        // The reader is closed when the using block ends, so the factory must read
                        // the whole session here.
                        session = sessionFactory.CreateSession(reader);
                    }
                }
            }

            if (session != null)
            {
                ISupportCreateParams supportCreateParams = session as ISupportCreateParams;
                if (supportCreateParams != null && createParams != null)
                    supportCreateParams.SetCreateParams(createParams);

                // The opened session is initialized before the processor switches to it.
                sessionFactory.InitializeOpenedSession(session, filepath);
                if (!ChangeSession(session))
                    return null;
            }
            return session;
        }

        /// <summary>
        /// Saves a session at the specified path
        /// </summary>
        /// <param name="filePath"></param>
        public void SaveSession(string filePath)
        {
            // With no current session nothing is written and no file is created.
            ISession session = CurrentSession;
            if (session != null)
            {
                // The before-save hook runs before the file is opened.
                SaveSessionOptions saveOptions = new SaveSessionOptions();
                saveOptions.FilePath = filePath;
                sessionFactory.OnBeforeSaveSession(session, saveOptions);
                // Creates the file or overwrites an existing one.
                using (XmlTextWriter writer = new XmlTextWriter(filePath, System.Text.Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    SessionSerializeHelper.WriteObject(session, writer, this);
                }
                // Runs only after the writer is closed; if writing throws, Path keeps its old
                // value and the after-save hook is not called.
                session.Path = filePath;
                sessionFactory.OnAfterSaveSession(session, saveOptions);
            }
        }
        /// <summary>
        /// Saves the session at the path with the options; while remote publishing, the session's
        /// items write what the server needs (see <see cref="IsRemotePublishing"/>).
        /// </summary>
        public void SaveSession(ISession session, string filePath, SaveSessionOptions saveOptions, bool isRemotePublish)
        {
            if (session == null)
                return;
            if (saveOptions == null)
                saveOptions = new SaveSessionOptions();
            saveOptions.FilePath = filePath;
            sessionFactory.OnBeforeSaveSession(session, saveOptions);
            bool wasRemotePublishing = IsRemotePublishing;
            IsRemotePublishing = isRemotePublish;
            try
            {
                using (XmlTextWriter writer = new XmlTextWriter(filePath, System.Text.Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    SessionSerializeHelper.WriteObject(session, writer, this);
                }
            }
            finally
            {
                IsRemotePublishing = wasRemotePublishing;
            }
            // Only a save or save-as moves the session to the file; a copy saved as an export,
            // autosave or for the server leaves the session's path as it is.
            string saveType = saveOptions.GetSaveOption("SaveType") as string;
            if (saveType == null || saveType == "Save" || saveType == "SaveAs")
                session.Path = filePath;
            sessionFactory.OnAfterSaveSession(session, saveOptions);
        }

        #region session
        private bool ChangeSession(ISession newSession)
        {
            return SessionProcessor.ChangeSession(newSession);
        }

        /// <summary>
        /// Gets and sets the factory used to create sessions.
        /// </summary>
        public SessionFactory SessionFactory
        {
            get { return sessionFactory; }
            set { sessionFactory = value; }
        }
        #endregion

        #region item processor functions
        /// <summary>
        /// Gets and sets the session tree viewer
        /// </summary>
        /// <remarks>
        /// Either the session tree pane itself or a tree manager that passes the changes on to
        /// the session and revision tree panes.
        /// </remarks>
        public ISessionTree SessionTreeViewer
        {
            get { return sessionTreeViewer; }
            set
            {
                if (sessionTreeViewer != value)
                {
                    IBackendItem oldItem = sessionTreeViewer as IBackendItem;
                    if (oldItem != null && Items.Contains(oldItem))
                        uiItems.Remove(oldItem);
                    sessionTreeViewer = value;
                    IBackendItem newItem = sessionTreeViewer as IBackendItem;
                    if (newItem != null)
                        uiItems.Add(newItem);
                }
            }
        }

        public DocumentClass FindDocumentClass()
        {
            return FindDocumentClass(BPManager.Instance.CurrentItem);
        }

        /// <summary>
        /// A null item, the class manager or an unknown item gives the session's first document
        /// class, or null when there is no session or no class. Documents are matched by class
        /// name; other items walk up their parents and give null if no DocumentClass is found.
        /// </summary>
        public DocumentClass FindDocumentClass(ISessionItem item)
        {
            if (item == null || item.ItemType == SessionItemType.ClassManager || item.ItemType == SessionItemType.Unknown)
            {
                if (currentSession != null && currentSession.ClassManager.Count > 0)
                    return currentSession.ClassManager[0];
                return null;
            }
            IRevisionItem revisionItem = item as IRevisionItem;
            if (revisionItem != null)
            {
                IDocument doc = revisionItem as IDocument;
                if (doc != null)
                {
                    return CurrentSession.ClassManager[doc.DocumentClassName];
                }
            }
            while (item != null && item.ItemType != SessionItemType.DocumentClass)
            {
                item = item.Parent;
            }
            return item as DocumentClass;
        }
        #endregion

        #region others
        /// <summary>
        /// Gets and sets the session processor
        /// </summary>
        public ISessionProcessor SessionProcessor
        {
            // These lazy defaults replace null on every read, so assigning null makes the next
            // read build a fresh default.
            get
            {
                if (sessionProcessor == null)
                    sessionProcessor = new SessionProcessor();
                return sessionProcessor;
            }
            set { sessionProcessor = value; }
        }

        /// <summary>
        /// Gets and sets the item processor
        /// </summary>
        public IItemProcessor ItemProcessor
        {
            [DebuggerStepThrough]
            get
            {
                if (itemProcessor == null)
                    itemProcessor = new ItemProcessor();
                return itemProcessor;
            }
            set { itemProcessor = value; }
        }

        public NoisyList<IBackendItem> Items
        {
            get { return uiItems; }
        }

        /// <summary>
        /// Always allows a backend item to close.
        /// </summary>
        public bool ItemCanClose(IBackendItem item)
        {
            return true;
        }

        public AbstractUIForm MainForm
        {
            get
            {
                // A form that is not an AbstractUIForm throws InvalidCastException; a null form
                // yields null.
                return (AbstractUIForm)BPApplication.Instance.Form;
            }
        }

        public IntPtr MainFormHandle
        {
            get
            {
                return BPApplication.Instance.MainFormHandle;
            }
        }

        public ISessionItem CurrentItem
        {
            get { return currentItem; }
            set
            {
                // Both designers are disposed on every assignment, even the same item; the getters
                // rebuild them on demand.
                currentItem = value;
                if (currentItemDesigner != null)
                {
                    currentItemDesigner.Dispose();
                    currentItemDesigner = null;
                }
                if (currentPageDesigner != null)
                {
                    currentPageDesigner.Dispose();
                    currentPageDesigner = null;
                }
            }
        }

        public BPItemDesigner CurrentItemDesigner
        {
            get
            {
                if (currentItem == null)
                    return null;

                // Built for the item that was current when first requested; setting CurrentItem
                // discards it.
                if (currentItemDesigner == null)
                {
                    currentItemDesigner = BPItemDesigner.CreateItemDesigner(currentItem);
                }
                return currentItemDesigner;
            }
            set { currentItemDesigner = value; }
        }

        public Page CurrentPage
        {
            get { return currentPage; }
            set
            {
                // Setting a different page, or setting CurrentItem, drops currentPageDesigner.
                if (currentPage != value && currentPageDesigner != null)
                {
                    currentPageDesigner.Dispose();
                    currentPageDesigner = null;
                }
                currentPage = value;
            }
        }

        public BPItemDesigner CurrentPageDesigner
        {
            get
            {
                // A page designer needs both a current item and a current page.
                if (currentItem == null || CurrentPage == null)
                    return null;

                if (currentPageDesigner == null)
                {
                    currentPageDesigner = BPItemDesigner.CreateItemDesigner(CurrentPage);
                }
                return currentPageDesigner;
            }
        }

        public IList<Page> SelectedPages
        {
            get
            {
                // Returns the stored list itself, so changes made by callers alter the selection.
                if (selectedPages == null)
                    selectedPages = new List<Page>();
                return selectedPages;
            }
        }

        internal SampleImages TemporarySamples
        {
            get
            {
                if (temporarySamples == null)
                    temporarySamples = new SampleImages();
                return temporarySamples;
            }
        }

        public void SetSelectedPages(IList<Page> theSelectedPages)
        {
            // Null clears the selection instead of storing null.
            if (theSelectedPages == null)
                selectedPages = new List<Page>();
            else
                // we don't want to keep the reference of theSelectedPages
                // otherwise when theSelectedPages change, selectedPages will change too
                selectedPages = new List<Page>(theSelectedPages);
        }

        /// <summary>
        /// The viewer setters below share one rule: assigning the same instance does nothing;
        /// otherwise the old viewer leaves Items and the new one joins it once.
        /// </summary>
        public IPropertyViewer PropertyViewer
        {
            get { return propertyViewer; }
            set
            {
                if (propertyViewer != value)
                {
                    if (propertyViewer != null && uiItems.Contains(propertyViewer))
                        uiItems.Remove(propertyViewer);
                    propertyViewer = value;
                    if (propertyViewer != null && !uiItems.Contains(propertyViewer))
                        uiItems.Add(propertyViewer);
                }
            }
        }


        public IOutputMessageView OutputMessageViewer
        {
            get { return outputMessageViewer; }
            set
            {
                if (outputMessageViewer != value)
                {
                    if (outputMessageViewer != null && uiItems.Contains(outputMessageViewer))
                        uiItems.Remove(outputMessageViewer);
                    outputMessageViewer = value;
                    if (outputMessageViewer != null && !uiItems.Contains(outputMessageViewer))
                        uiItems.Add(outputMessageViewer);
                }
            }
        }

        public IOutputView OutputViewer
        {
            get { return outputViewer; }
            set
            {
                if (outputViewer != value)
                {
                    if (outputViewer != null && uiItems.Contains(outputViewer))
                        uiItems.Remove(outputViewer);
                    outputViewer = value;
                    if (outputViewer != null && !uiItems.Contains(outputViewer))
                        uiItems.Add(outputViewer);
                }
            }
        }

        public BPClipboard Clipboard
        {
            get
            {
                if (clipboard == null)
                    clipboard = new BPClipboard();
                return clipboard;
            }
            set { clipboard = value; }
        }

        /// <summary>
        /// Gets and sets the  Revision Navigator.
        /// </summary>
        public IRevisionNavigator Navigator
        {
            get
            {
                if (navigator == null)
                    navigator = new RevisionNavigator();
                return navigator;
            }
            set { navigator = value; }
        }

        public IThumbnailViewer ThumbnailViewer
        {
            get { return thumbnailViewer; }
            set
            {
                if (thumbnailViewer != value)
                {
                    if (thumbnailViewer != null && uiItems.Contains(thumbnailViewer))
                        uiItems.Remove(thumbnailViewer);
                    thumbnailViewer = value;
                    if (thumbnailViewer != null && !uiItems.Contains(thumbnailViewer))
                        uiItems.Add(thumbnailViewer);
                }
            }
        }

        public ErrorLogView ErrorLogView
        {
            get { return errorLogView; }
            set
            {
                if (errorLogView != value)
                {
                    if (errorLogView != null && uiItems.Contains(errorLogView))
                        uiItems.Remove(errorLogView);
                    errorLogView = value;
                    if (errorLogView != null && !uiItems.Contains(errorLogView))
                        uiItems.Add(errorLogView);
                }
            }
        }

        public IImageViewer ImageViewer
        {
            get { return imageViewer; }
            set
            {
                if (imageViewer != value)
                {
                    if (imageViewer != null && uiItems.Contains(imageViewer))
                        uiItems.Remove(imageViewer);
                    imageViewer = value;
                    if (imageViewer != null && !uiItems.Contains(imageViewer))
                        uiItems.Add(imageViewer);
                }
            }
        }

        public ITextViewer TextViewer
        {
            get { return textViewer; }
            set
            {
                // Unlike the other viewers, the text viewer is not added to Items.
                textViewer = value;
            }
        }
        #endregion

        #region IServiceProvider Members

        void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            // The container is created on first use through SessionFactory, which must be set by
            // then or this line throws. Removal also creates it.
            if (serviceContainer == null)
                serviceContainer = SessionFactory.CreateServices();
            serviceContainer.AddService(serviceType, callback, promote);
        }

        void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            if (serviceContainer == null)
                serviceContainer = SessionFactory.CreateServices();
            serviceContainer.AddService(serviceType, callback);
        }

        void IServiceContainer.AddService(Type serviceType, object serviceInstance, bool promote)
        {
            if (serviceContainer == null)
                serviceContainer = SessionFactory.CreateServices();
            serviceContainer.AddService(serviceType, serviceInstance, promote);
        }

        void IServiceContainer.AddService(Type serviceType, object serviceInstance)
        {
            if (serviceContainer == null)
                serviceContainer = SessionFactory.CreateServices();
            serviceContainer.AddService(serviceType, serviceInstance);
        }

        void IServiceContainer.RemoveService(Type serviceType, bool promote)
        {
            if (serviceContainer == null)
                serviceContainer = SessionFactory.CreateServices();
            serviceContainer.RemoveService(serviceType, promote);
        }

        void IServiceContainer.RemoveService(Type serviceType)
        {
            if (serviceContainer == null)
                serviceContainer = SessionFactory.CreateServices();
            serviceContainer.RemoveService(serviceType);
        }

        public object GetService(Type serviceType)
        {
            if (serviceContainer == null)
                serviceContainer = SessionFactory.CreateServices();
            return serviceContainer.GetService(serviceType);
        }
        #endregion

        public T GetService<T>()
        {
            // A missing service gives null for reference types, while unboxing null for a value
            // type throws; a service of another type throws InvalidCastException.
            return (T)GetService(typeof(T));
        }

        internal void CleanTemporarySamples()
        {
            // Going through TemporarySamples first makes sure the field is non-null for the lines
            // below.
            for (int i = TemporarySamples.Count - 1; i >= 0; i--)
            {
                // Disposes the samples from the end, then empties the list.
                temporarySamples[i].Dispose();
            }
            temporarySamples.Clear();
        }

        /// <summary>
        /// Gets and sets the current item finder
        /// </summary>
        public IItemFinder ItemFinder
        {
            get
            {
                // Falls back to the tree viewer when it implements IItemFinder; otherwise null.
                // The fallback is not cached.
                if (itemFinder == null)
                {
                    return SessionTreeViewer as IItemFinder;
                }
                return itemFinder;
            }
            set { itemFinder = value; }
        }
    }
}
