/*
 * Sets up the QuickFields desktop application on top of QFApplicationBase. Initialization loads
 * the stored layout, swaps in QuickFields designers and field validation, hooks help events and
 * creates a DebugAssistance from the command line. It then builds the main form, restores its
 * position and installs the QuickFields commands, session, item and navigation components on the
 * shared BPManager.Instance. After the form loads it shows an empty work area and loads the tool
 * windows. It then tries autosave recovery, a command-line or default session, and finally loops
 * on the session dialog until a session is current or the application exits. Shutdown saves the
 * window layout, and the toolwindowsLoaded flag ties LoadToolWindows to ArrangeLayout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.UI;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.Scripting;
using Obnevio.QuickFields.UI;
using Obnevio.QuickFields.UI.Display;
using Obnevio.UI;
using Obnevio.UI.Viewer;

namespace Obnevio.QuickFields
{
    // inside the namespace, so the name is not taken by the Obnevio.HelpProviderMethod of the same assembly
    using HelpProviderMethod = Obnevio.Project.HelpProviderMethod;

    /// <summary>
    /// Manages the application instance.
    /// </summary>
    public class QFApplication : QFApplicationBase
    {
        /// <summary>
        /// Created and fed the command line in OnInitializeApplication; OnCreateMainForm calls
        /// AddToolsItems on it, so initialization must run before the main form is created or this
        /// is still null there.
        /// </summary>
        private DebugAssistance debugAssistance = null;

        /// <summary>
        /// Gets a value indicating whether the toolbar system starts automatically.
        /// </summary>
        protected override bool AutoStartToolbarSystem
        {
            get
            {
                // Always false for this application; the toolbars are set up explicitly instead,
                // through BPManager.Instance.InitializeToolbar in LoadToolWindows.
                return false;
            }
        }

        /// <summary>
        /// Called when the application has begun to run.
        /// </summary>
        /// <returns><c>True</c> if the application should continue to run, otherwise, <c>False</c>.</returns>
        protected override bool OnInitializeApplication()
        {
            // The layout file is loaded first so that the LayoutManager already holds the
            // "MainForm" and "ToolWindows" sections when OnCreateMainForm and ArrangeLayout ask
            // HasLayout.
            this.InitializeLayout();
            this.InitializeDesignerOverrides();
            this.InitializeHelp();

            // The instance must exist before OnCreateMainForm runs, because that method adds its
            // Tools menu items.
            this.debugAssistance = new DebugAssistance();
            this.debugAssistance.Initialize(this.CommandLine);

            // The subclass steps never stop start-up themselves; whether the application keeps
            // running is left to the base implementation's return value.
            return base.OnInitializeApplication();
        }

        /// <summary>
        /// Initializes the help session object.
        /// </summary>
        protected virtual void InitializeHelp()
        {
            // Subscribes to a static event; the handler asks the user how help should be provided
            // and stores the choice in QFSettings.Current.
            DordaRio.NeedProviderMethod += new EventHandler(this.DordaRio_NeedProviderMethod);

            // A custom help URL on the command line overrides the stored settings, setting both
            // the URL and the method to Custom; with a null or empty value the settings are left
            // unchanged.
            if (!string.IsNullOrEmpty(this.CommandLine.CustomHelpUrl))
            {
                QFSettings.Current.CustomHelpUrl = this.CommandLine.CustomHelpUrl;
                QFSettings.Current.HelpMethod = HelpProviderMethod.Custom;
            }

            // Shows an error box when local help is missing, marshalled to the UI thread by the
            // handler itself.
            DordaRio.LocalHelpNotFound += this.LocalHelpNotFound;
        }

        /// <summary>
        /// Initializes the QFApplication ItemDesigner helper class to add the QF Project support.
        /// </summary>
        protected virtual void InitializeDesignerOverrides()
        {
            // QFolder support
            BPItemDesigner.SetDesignerType(typeof(Obnevio.BatchProcessor.ComponentModel.Folder), typeof(Obnevio.QuickFields.ComponentModel.Design.FolderItemDesigner));
            // QRepository support
            BPItemDesigner.SetDesignerType(typeof(Obnevio.BatchProcessor.ComponentModel.Repository), typeof(Obnevio.QuickFields.ComponentModel.Design.RepositoryItemDesigner));

            // Validation support
            Obnevio.BatchProcessor.ComponentModel.Design.FieldDesignUtility.DefaultFieldDesignType = typeof(QFFieldDesign);

            // Lower-cased with invariant culture, so the registered token does not depend on the
            // current culture's casing rules.
            Obnevio.BatchProcessor.ComponentModel.Design.FieldValidation.SpecialTokenList.Add(Resources.ParentTokenName.ToLowerInvariant());
        }

        /// <summary>
        /// Initializes the application layout by loading the application layout xml file.
        /// </summary>
        protected virtual void InitializeLayout()
        {
            // Any failure while reading the layout file is reported and swallowed, so start-up
            // continues without a stored layout; OnCreateMainForm then falls back to a centered,
            // maximized form.
            try
            {
                // A null or empty path skips layout loading entirely.
                string layoutConfig = this.AppInfo.LayoutFilePath;
                if (!string.IsNullOrEmpty(layoutConfig))
                {
                    // the application configuration xml file references formats xml files
                    // these format xml files are located in the same folder as the application configuration file
                    // therefore, need to specify the base path for resolving the relative path of the format xml file
                    using (XmlTextReader reader = new XmlTextReader(layoutConfig))
                    {
                        // Whitespace nodes are dropped so the loop below stops on the root element
                        // rather than on insignificant whitespace between nodes.
                        reader.WhitespaceHandling = WhitespaceHandling.None;

                        // advances the xml document to the first xml element
                        while (reader.NodeType != XmlNodeType.Element)
                        {
                            // Steps past the XML declaration, comments and similar nodes, so
                            // LoadApplicationLayout receives a reader positioned on the first
                            // element.
                            reader.Read();
                        }

                        // load the layout
                        // note:  when QA loads the layout, it issues warnings if the version check fails.
                        //        when QFA loads the layout, no warning is issued (it is expected to hide static fields).
                        Obnevio.BatchProcessor.BPManager.Instance.LayoutManager.LoadApplicationLayout(reader, new Version());
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is reported and not rethrown, so a broken layout file never aborts
                // initialization.
                BaseProject.ShowErrorMessage(e, true);
            }
        }

        /// <summary>
        /// Called when the main form has been created but not instantiated.
        /// </summary>
        protected override void OnCreateMainForm()
        {
            // create a custom quickfields form
            if (!Directory.Exists(this.AppInfo.SettingsPath))
            {
                // Ensures the settings folder exists before the form is built; CreateDirectory
                // also creates any missing parent folders.
                Directory.CreateDirectory(this.AppInfo.SettingsPath);
            }

            // The virtual factory also fixes the form's right-to-left setting, which every command
            // set created below reads.
            MainForm myForm = this.CreateQuickFieldsForm();

            // load main form position if previously saved
            if (Obnevio.BatchProcessor.BPManager.Instance.LayoutManager.HasLayout("MainForm"))
            {
                try
                {
                    // The LoadTarget delegate makes LayoutManager call back into the form's
                    // LoadFormPosition with the stored "MainForm" section, with culture fallback
                    // allowed.
                    LayoutManager.LoadTarget target = new LayoutManager.LoadTarget(myForm.LoadFormPosition);
                    Obnevio.BatchProcessor.BPManager.Instance.LayoutManager.LoadLayout("MainForm", target, LayoutCultureRequirement.FallbackAllowed);
                }
                catch
                {
                    // if there is an error loading the previous position of the form, just maximize
                    myForm.StartPosition = FormStartPosition.CenterScreen;
                    // A failed restore is not reported; the form just gets the same centered,
                    // maximized default as when no stored position exists.
                    myForm.WindowState = FormWindowState.Maximized;
                }
            }
            else
            {
                // if there no previous position of the form (or it's not visible), just maximize
                myForm.StartPosition = FormStartPosition.CenterScreen;
                // Same default as the failure path above, so both cases give the same starting
                // window.
                myForm.WindowState = FormWindowState.Maximized;
            }

            // Assigned before the commands and managers are created, because later code such as
            // ShowSessionDialog and OnFormLoaded reads this.MainForm.
            this.MainForm = myForm;

            // create the ui-specific commands
            QFCommands commands = new QFCommands(myForm.RightToLeft);
            // Each command set takes the form's RightToLeft value, so they must be created after
            // CreateQuickFieldsForm has decided the direction; this instance is also installed as
            // BPManager.Instance.Commands below.
            commands.Create();

            // create the image plugin-specific commands
            QFImageCommands imagePluginCommands = new QFImageCommands(myForm.RightToLeft);
            // Created after the UI commands with the same direction value.
            imagePluginCommands.Create();

            // create the master form-specific commands and tools
            QFMasterFormCommands masterFormCommands = new QFMasterFormCommands(myForm.RightToLeft);
            // Third command set, created after the first two with the same direction value.
            masterFormCommands.Create();

            // create the view tree session processing and initialize the ui widgets
            Obnevio.BatchProcessor.BPManager.Instance.SessionTreeViewer = (ISessionTreeManager)new QFSessionTreeView(); // UI;
            // The factory must be assigned before the next line, which builds the service
            // container by calling CreateServices on it; swapping the two lines would use the
            // previous factory.
            Obnevio.BatchProcessor.BPManager.Instance.SessionFactory = (SessionFactory)new QFSessionFactory();
            // The service container is derived from the factory just installed rather than created
            // separately.
            Obnevio.BatchProcessor.BPManager.Instance.ServiceContainer = Obnevio.BatchProcessor.BPManager.Instance.SessionFactory.CreateServices();
            // The processor, command set, item processor and navigator are installed before
            // InitializeUI so the menu, toolbar and status bar find the QuickFields
            // implementations in place.
            BPManager.Instance.SessionProcessor = new QFSessionProcessor();
            BPManager.Instance.Commands = (BPCommands)commands;
            Obnevio.BatchProcessor.BPManager.Instance.ItemProcessor = (IItemProcessor)new QFItemProcessor();
            Obnevio.BatchProcessor.BPManager.Instance.Navigator = (IRevisionNavigator)new QFRevisionNavigator();

            // Builds the main UI with the QuickFields menu, exactly one StandardToolbar and the
            // QuickFields status bar, after all QuickFields components are installed.
            Obnevio.BatchProcessor.BPManager.Instance.InitializeUI(new QFMenu(), new BPToolbar[] { new StandardToolbar() }, new QFStatusBar());

            // Runs after the BPManager UI exists, so QFManager can build on top of it.
            QFManager.Instance.InitializeUI();

            // Adds the debug items now that the menus exist; relies on OnInitializeApplication
            // having created debugAssistance.
            this.debugAssistance.AddToolsItems();

            // disable all toolbar buttons
            BaseProject.ToolbarSystem.DisableAll();

            // The base implementation runs last, after the form, commands and managers are all in
            // place.
            base.OnCreateMainForm();
        }

        /// <summary>
        /// Creates the main form.
        /// </summary>
        /// <returns>A new program created instance of <see cref="MainForm"/>.</returns>
        protected virtual MainForm CreateQuickFieldsForm()
        {
            // The form is created with its backend set to BPManager.Instance, so commands on it
            // reach the shared manager.
            MainForm myForm = new MainForm();
            myForm.Icon = this.AppInfo.ApplicationIcon;
            myForm.Text = this.AppInfo.ApplicationName;
            // Starting size before any stored position is applied; the default path in
            // OnCreateMainForm maximizes the form anyway.
            myForm.Size = new System.Drawing.Size(808, 608);
            myForm.Backend = BPManager.Instance;
            myForm.Options.SingleTabVisible = false;
            // Supplies the default key bindings; user changes to them are stored by
            // SaveKeySettings as differences from these defaults.
            myForm.DefaultKeyMap = new QFCommandDefaultKeys();

            // Resolves text direction: an explicit command-line value wins, otherwise the UI
            // culture decides.
            bool showRtl = false;
            if (this.CommandLine.RightToLeft.HasValue)
            {
                // An explicit command-line value wins, e.g. false keeps the layout left-to-right
                // even under a right-to-left UI culture.
                showRtl = this.CommandLine.RightToLeft.Value;
            }
            else
            {
                // Use form-culture info to determine layout directionality (in case of right-to-left UI language)
                showRtl = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;
            }

            // Left-to-right needs no action, since the form's defaults already give that layout.
            if (showRtl)
            {
                myForm.RightToLeft = RightToLeft.Yes;
                myForm.RightToLeftLayout = true;
                // Win32 SetProcessDefaultLayout with 1 (LAYOUT_RTL) makes windows the process
                // creates afterwards mirrored by default, not only this form; the returned bool is
                // not checked.
                SetProcessDefaultLayout(1U);
            }

            // The direction set here is read by OnCreateMainForm when it creates the command sets.
            return myForm;
        }

        /// <summary>
        /// Called after the main form has been loaded.
        /// </summary>
        /// <param name="form">The form that has been loaded.</param>
        protected override void OnFormLoaded(AbstractUIForm form)
        {
            // Records the path of the session chosen by autosave recovery or by the session
            // dialog.
            string newFilepath = string.Empty;
            // Stays false until BPManager.Instance.CurrentSession is non-null; it gates each later
            // attempt in turn: autosave recovery, command line or default session, then the
            // session dialog loop.
            bool sessionOpened = false;
            // Captured by the anonymous handler below, which stays subscribed; once
            // Application.ApplicationExit fires, the session dialog loop stops.
            bool exiting = false;

            // Subscribed before any prompt is shown, so an exit during a prompt is seen by the
            // loop at the end.
            Application.ApplicationExit += delegate
            {
                exiting = true;
            };

            // The lock is held through the automatic open attempts and released when the using
            // block disposes it.
            using (BPManager.OpenSessionLock openSessionLock = BPManager.Instance.RequestOpenSessionLock())
            {
                // Without permission to open, only the UI is prepared, and sessionOpened just
                // reflects whether a session is already current.
                if (!openSessionLock.CanOpenSession)
                {
                    // The form is shown with an empty work area and the content panel hidden;
                    // DoEvents lets it paint before the tool windows load and modal prompts
                    // appear.
                    this.MainForm.Visible = true;
                    BPManager.Instance.MainForm.BackColor = SystemColors.AppWorkspace;
                    BPManager.Instance.MainForm.ToolStripContainer.ContentPanel.Visible = false;
                    Application.DoEvents();

                    // LoadToolWindows returns at once after its first run, so calling it from
                    // either branch builds the windows only once.
                    this.LoadToolWindows();

                    // No session is opened here; a session that is already current still counts as
                    // opened.
                    sessionOpened = BPManager.Instance.CurrentSession != null;
                }
                else
                {
                    // Same preparation as the other branch, so the form is visible and painted
                    // before any prompt.
                    this.MainForm.Visible = true;
                    BPManager.Instance.MainForm.BackColor = SystemColors.AppWorkspace;
                    BPManager.Instance.MainForm.ToolStripContainer.ContentPanel.Visible = false;
                    Application.DoEvents();

                    // The tool windows must exist before autosave recovery or opening a session,
                    // because both work on the shared viewers.
                    this.LoadToolWindows();

                    // Read before the autosave prompt but used only if recovery does not produce a
                    // session.
                    RecentSessionInformation autostartSession = QFSessionManager.Instance.DefaultSession;

                    // Only the first autosave file is offered; the value is a nullable struct, so
                    // its fields are read through Value.
                    Nullable<AutoSaveFile> asFile = QFManager.Instance.AutoSave.FirstAutoSaveFile;
                    // Recovery is offered only when an autosave file exists and no session is open
                    // yet.
                    if (!sessionOpened && asFile != null)
                    {
                        // The prompt shows the file name alone, e.g. "C:\x\auto1.tmp" becomes
                        // "auto1.tmp", unless the session id is known, in which case the session's
                        // name is shown instead.
                        string asFilePath = Path.GetFileName(asFile.Value.FilePath);

                        // The session id lets the prompt show the session's name and lets the
                        // recovery flag be set on it.
                        RecentSessionInformation asSession = QFSessionManager.Instance.FindSession(asFile.Value.SessionId);
                        if (asSession != null)
                        {
                            // Known sessions are shown by their name rather than by the autosave
                            // file name.
                            asFilePath = asSession.Name;
                        }

                        // The prompt is keyed "AutosavePrompt", has Yes/No buttons and
                        // DialogResult.No as its given default, and its display flag is tied to
                        // IsSilent.
                        using (MessageBoxPrompt prompt = new MessageBoxPrompt(
                                                            "AutosavePrompt",
                                                            Resources.AutoSavePrompt_Name,
                                                            DialogResult.No,
                                                            !this.IsSilent,
                                                            MessageBoxButtons.YesNo))
                        {
                            // Button2 (No) is added to the buttons disabled by the
                            // do-not-show-again option.
                            prompt.ButtonsToDisableOnNotShowAgain.Add(MessageBoxDefaultButton.Button2);
                            // The message is the resource text filled with the file or session
                            // name worked out above.
                            PromptResult results = prompt.Show(
                                BPManager.Instance.MainForm,
                                string.Format(Resources.AutoSavePromptMessage, asFilePath),
                                Resources.AutoSavePromptCaption);
                            // Yes attempts recovery; any other answer discards the autosave file.
                            if (results.Result == DialogResult.Yes)
                            {
                                // Recorded so the chosen file's path is known after recovery.
                                newFilepath = asFile.Value.FilePath;

                                if (asSession != null)
                                {
                                    // Marked as recovered before opening, then overwritten with
                                    // the real outcome below, so a failed recovery does not leave
                                    // the session marked as recovered.
                                    asSession.IsRecoveredSession = true;
                                }

                                // Opens the autosaved copy by session id and path; the returned
                                // flag decides everything that follows.
                                sessionOpened = QFManager.Instance.OpenAutoSavedSession(asFile.Value.SessionId, asFile.Value.FilePath);

                                if (asSession != null)
                                {
                                    // Overwrites the early true with the actual result of the
                                    // open.
                                    asSession.IsRecoveredSession = sessionOpened;
                                }

                                if (!sessionOpened)
                                {
                                    // The autosave file is deleted both when recovery fails and
                                    // when the user declines; it is kept only when recovery
                                    // succeeded.
                                    asFile.Value.Delete();
                                }
                            }
                            else
                            {
                                // Declining the prompt deletes the autosave file.
                                asFile.Value.Delete();
                            }
                        }
                    }

                    // Reached when recovery was skipped, declined or failed.
                    if (!sessionOpened)
                    {
                        // A command-line session takes precedence; the default session is used
                        // only when it has a non-empty Path.
                        if (!string.IsNullOrEmpty(this.CommandLine.SessionToOpen) ||
                            (autostartSession != null && !string.IsNullOrEmpty(autostartSession.Path)))
                        {
                            // Starts from the command-line value and falls back to the default
                            // session's path when that value is empty.
                            string pathToOpen = this.CommandLine.SessionToOpen;
                            if (string.IsNullOrEmpty(this.CommandLine.SessionToOpen))
                            {
                                // Used only when no session was given on the command line.
                                pathToOpen = autostartSession.Path;
                            }

                            // A missing file shows the default FileNotFoundException message, and
                            // the session dialog loop below then runs.
                            if (File.Exists(pathToOpen))
                            {
                                // retryOpen is reset on every pass; only a cancellation whose
                                // Data["Result"] is 200 asks for another pass. The counter allows
                                // at most three attempts: cancels one and two give counter values
                                // 1 and 2 and retry, the third gives 3 and stops.
                                bool retryOpen = false;
                                int openActionCanceledCounter = 0;
                                do
                                {
                                    // Case-insensitive, so "Backup.QEX" is imported like ".qex";
                                    // any other extension is opened as a regular session file.
                                    bool extension_qex = String.Equals(Path.GetExtension(pathToOpen), ".qex", StringComparison.OrdinalIgnoreCase);
                                    try
                                    {
                                        // Cleared at the start of each pass so only a new
                                        // qualifying cancellation can repeat the loop.
                                        retryOpen = false;
                                        if (extension_qex)
                                        {
                                            SessionExporter exporter = new SessionExporter();
                                            // A .qex file is imported instead of opened; success
                                            // is then judged by whether a session became current.
                                            if (exporter.ImportSession(pathToOpen, false))
                                            {

                                                sessionOpened = BPManager.Instance.CurrentSession != null;
                                            }
                                        }
                                        else
                                        {
                                            // Every other extension goes through QFManager's
                                            // normal open.
                                            QFManager.Instance.OpenNewSession(pathToOpen, true);
                                        }
                                        // Whatever path was taken, success means a current session
                                        // exists afterwards.
                                        sessionOpened = BPManager.Instance.CurrentSession != null;
                                    }
                                    catch (OperationCanceledException ex)
                                    {
                                        // A cancellation without a "Result" entry ends the loop,
                                        // because retryOpen stays false.
                                        sessionOpened = false;
                                        if (ex.Data.Contains("Result"))
                                        {
                                            openActionCanceledCounter++;
                                            // Another attempt happens only when the result is 200
                                            // and fewer than three cancellations have been
                                            // counted.
                                            retryOpen = (int)ex.Data["Result"] == 200 && openActionCanceledCounter < 3;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        sessionOpened = false;
                                        // Other failures are shown to the user and logged and
                                        // never retried; the session dialog loop below takes over.
                                        BPManager.ShowErrorBox(ex.Message);
                                        BaseProject.ShowErrorMessage(ex, true);
                                    }
                                } while (!sessionOpened && retryOpen);
                            }
                            else
                            {
                                // A missing file counts as not opened, so the session dialog loop
                                // below still runs.
                                sessionOpened = false;
                                BPManager.ShowErrorBox(new FileNotFoundException().Message);
                            }
                        }
                    }
                }
            }

            // False only on the first dialog pass; on later passes the open-session lock is freed
            // before the dialog and the dialog is asked to check session files.
            bool displayedMigrateMessage = false;

            // Repeats the dialog after each failure, so the user can pick another session until
            // one opens or the application exits.
            while (!sessionOpened && !exiting)
            {
                ShowSessionDialogResults sessionResults = null;
                try
                {
                    if (!sessionOpened)
                    {
                        // From the second pass on, the lock is freed so the dialog can open a
                        // session itself.
                        if (displayedMigrateMessage)
                        {
                            BPManager.Instance.FreeOpenSessionLock();
                        }

                        // The flag is passed as the dialog's check-session-files argument.
                        sessionResults = this.ShowSessionDialog(displayedMigrateMessage);

                        // If session dialog returns null, it is because user closed QFA without making any selections
                        if (sessionResults == null)
                        {
                            // A null result, including when there is no main form or the dialog
                            // closed with an unhandled result, is treated as the user quitting.
                            exiting = true;
                            break;
                        }
                        else if (sessionResults.ImportedFile)
                        {
                            // An import leaves whatever session it created current; nothing else
                            // is opened here.
                            sessionOpened = BPManager.Instance.CurrentSession != null;
                        }
                        else if (sessionResults.Aborted)
                        {
                            // An aborted dialog counts as success only if a session is already
                            // current.
                            sessionOpened = BPManager.Instance.CurrentSession != null;
                        }
                        else
                        {
                            if (sessionResults.ShouldBeMigrated)
                            {
                                // Shows the migration error and goes back to the dialog; the
                                // continue skips the flag assignment at the bottom of the loop, so
                                // displayedMigrateMessage keeps its current value.
                                BPManager.ShowErrorBox(ER.FormatErrorMessage(ER.ErrorType.Generic, ER.MigrationFailed, sessionResults.Filepath));
                                sessionOpened = false;
                                continue;
                            }
                            else
                            {
                                // An empty string asks for a new blank session; a null path skips
                                // both branches below.
                                newFilepath = sessionResults.Filepath;
                                if (newFilepath == string.Empty)
                                {
                                    // A new session gets its parameters from the dialog and is
                                    // marked as still using the default name.
                                    BPManager.Instance.OpenNewSession(sessionResults.CreateParams());
                                    ((QFSession)BPManager.Instance.CurrentSession).UsingDefaultName = true;
                                }
                                else if (!string.IsNullOrEmpty(newFilepath))
                                {
                                    // The file is checked again because it may have gone since the
                                    // dialog listed it.
                                    if (File.Exists(newFilepath))
                                    {
                                        // A new lock is requested for this open; when
                                        // CanOpenSession is false nothing is opened and the check
                                        // below decides the outcome.
                                        using (BPManager.OpenSessionLock openSessionLock = BPManager.Instance.RequestOpenSessionLock())
                                        {
                                            if (openSessionLock.CanOpenSession)
                                            {
                                                // Opens the chosen file with the parameters the
                                                // dialog collected.
                                                QFManager.Instance.OpenNewSession(newFilepath, sessionResults.CreateParams(), true);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A missing file shows the standard not-found message and
                                        // the dialog appears again.
                                        sessionOpened = false;
                                        BPManager.ShowErrorBox(new FileNotFoundException().Message);
                                    }
                                }

                                // The final check for this pass: any current session ends the
                                // loop.
                                sessionOpened = BPManager.Instance.CurrentSession != null;
                            }
                        }
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // The user canceled performing an action
                    // If user canceled from wizard, don't show anything
                    if (!ex.Data.Contains("Wizard"))
                    {
                        // A cancellation is logged and shown unless its Data carries a "Wizard"
                        // entry, which suppresses both.
                        BaseProject.ShowErrorMessage(ex, true);
                        BPManager.ShowErrorBox(ex.Message);
                    }
                }
                catch (Exception ex)
                {
                    // FR: 45201 - We need to show the error message in a custom dialog box that can display detailed errors.
                    BaseProject.ShowErrorMessage(ex, true);
                    // The detailed dialog needs both an "ErrorReport" entry and the dialog
                    // results, since its title uses the chosen file path.
                    if (ex.Data.Contains("ErrorReport") && sessionResults != null)
                    {
                        StringBuilder msgBuilder = ex.Data["ErrorReport"] as StringBuilder;
                        using (ErrorDetailsDialog details = new ErrorDetailsDialog(ex.Message, msgBuilder.ToString()))
                        {
                            // The details dialog follows the main form's text direction and opens
                            // with its details collapsed.
                            details.RightToLeftLayout = true;
                            details.RightToLeft = this.MainForm.RightToLeft;
                            details.ShowDetails = false;
                            details.Text = ER.FormatErrorMessage(ER.ErrorType.Generic, ER.CouldNotOpenSession, sessionResults.Filepath);
                            details.StartPosition = FormStartPosition.CenterParent;
                            // Modal over the main form, so the session dialog reappears only after
                            // it is closed.
                            details.ShowDialog(this.MainForm);
                        }
                    }
                    else
                    {
                        // Without a report, only the plain message is shown.
                        BPManager.ShowErrorBox(ex.Message);
                    }
                }

                // If session wasn't opened successfully, we want to show the error message AND the session dialog so the user can try another session to open.
                displayedMigrateMessage = true;
            }
        }

        /// <summary>
        /// Arranges windows and toolbars in the form.
        /// </summary>
        /// <param name="form">A reference to a <see cref="MainForm"/>.</param>
        protected override void ArrangeLayout(AbstractUIForm form)
        {
            // Does nothing until LoadToolWindows has created the windows; LoadToolWindows sets the
            // flag and then calls this method itself.
            if (this.toolwindowsLoaded)
            {
                // A stored "ToolWindows" section takes precedence over the default arrangement.
                if (Obnevio.BatchProcessor.BPManager.Instance.LayoutManager.HasLayout("ToolWindows"))
                {
                    try
                    {
                        // LayoutManager calls back into the form's LoadWindowLayout with the
                        // stored section.
                        LayoutManager.LoadTarget target = new LayoutManager.LoadTarget(form.LoadWindowLayout);
                        Obnevio.BatchProcessor.BPManager.Instance.LayoutManager.LoadLayout("ToolWindows", target, LayoutCultureRequirement.FallbackAllowed);
                    }
                    catch (Exception ex)
                    {
                        // A broken stored layout is reported, and the default arrangement is used
                        // instead.
                        BaseProject.ShowErrorMessage(ER.NewException(ER.WindowLayoutFailedToLoad, ex));
                        this.ArrangeDefaultLayout(form);
                    }
                }
                else
                {
                    // With no stored layout the default arrangement is used; in every case the
                    // item viewer is then kept from auto-hiding.
                    this.ArrangeDefaultLayout(form);
                }

                // Keep the item viewer visible
                Obnevio.BatchProcessor.BPManager.Instance.MainForm.SetToolWindowSetting(Obnevio.BatchProcessor.BPManager.Instance.ItemViewer, ToolWindowSetting.AutoHide, false);
            }
        }

        /// <summary>
        /// This method loads default tool window layout.
        /// </summary>
        /// <param name="form">The main UI form object.</param>
        protected override void ArrangeDefaultLayout(AbstractUIForm form)
        {
            // The base arrangement runs first; the QuickFields docking below is skipped once the
            // form has been disposed.
            base.ArrangeDefaultLayout(form);

            // Created docked tool windows
            if (!form.IsDisposed)
            {
                // The property viewer gets a docked size of 225 by 200 before it is docked.
                form.SetDockedSize(BPManager.Instance.PropertyViewer, new System.Drawing.Size(225, 200));
                // Sides are mirrored for right-to-left: the session tree goes left and the
                // property viewer right in left-to-right, swapped otherwise, and the revision tree
                // sits under the session tree either way.
                if (form.RightToLeft == RightToLeft.No)
                {
                    form.DockTo(BPManager.Instance.SessionTree, null, DockLocation.Left);
                    form.DockTo(BPManager.Instance.RevisionTree, BPManager.Instance.SessionTree, DockLocation.Bottom);
                    form.DockTo(BPManager.Instance.PropertyViewer, null, DockLocation.Right);
                }
                else
                {
                    form.DockTo(BPManager.Instance.SessionTree, null, DockLocation.Right);
                    form.DockTo(BPManager.Instance.RevisionTree, BPManager.Instance.SessionTree, DockLocation.Bottom);
                    form.DockTo(BPManager.Instance.PropertyViewer, null, DockLocation.Left);
                }
                // Process results are docked at the bottom, and the find-documents, error log,
                // output and thumbnail windows are added as tabs in the same group.
                form.DockTo(BPManager.Instance.ProcessResults, null, DockLocation.Bottom);
                form.DockTo(BPManager.Instance.FindDocumentsWindow, BPManager.Instance.ProcessResults, DockLocation.Tab);
                form.DockTo(BPManager.Instance.ErrorLogView, BPManager.Instance.ProcessResults, DockLocation.Tab);

                // The output view is docked only when it implements IOutputView2; otherwise it is
                // skipped here and in the close step below.
                Obnevio.BatchProcessor.ComponentModel.IOutputView2 outputView = BPManager.Instance.OutputViewer as Obnevio.BatchProcessor.ComponentModel.IOutputView2;
                if (outputView != null)
                {
                    form.DockTo(outputView, BPManager.Instance.ProcessResults, DockLocation.Tab);
                }

                // The thumbnails join the same bottom tab group.
                form.DockTo(BPManager.Instance.ThumbnailViewer, BPManager.Instance.ProcessResults, DockLocation.Tab);

                // Don't display the message or error log windows
                BPManager.Instance.MainForm.CloseWindow(BPManager.Instance.ErrorLogView);
                // Closed only when the cast above succeeded, matching the docking step.
                if (outputView != null)
                {
                    BPManager.Instance.MainForm.CloseWindow(outputView);
                }

                // viewer
                if (BPManager.Instance.ImageViewer != null)
                {
                    // The image viewer fills the client area when it exists; the item viewer is
                    // used only when there is no image viewer.
                    form.SetToolWindowState(BPManager.Instance.ImageViewer, ToolWindowState.Docked);
                    form.DockTo(BPManager.Instance.ImageViewer, null, DockLocation.Client);
                }
                else if (BPManager.Instance.ItemViewer != null)
                {
                    // The item viewer is docked to the client area only when no image viewer
                    // exists.
                    form.SetToolWindowState(BPManager.Instance.ItemViewer, ToolWindowState.Docked);
                    form.DockTo(BPManager.Instance.ItemViewer, null, DockLocation.Client);
                }

                // In Operator display mode the session tree and find-documents window are closed
                // after docking.
                if (QFManager.CurrentSession != null && QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Operator)
                {
                    form.CloseWindow(BPManager.Instance.SessionTree);
                    form.CloseWindow(BPManager.Instance.FindDocumentsWindow);
                }
            }
        }

        /// <summary>
        /// Called when the application is shutting down.
        /// </summary>
        protected override void OnShutdownApplication()
        {
            // Only the window layout is written here; option saving goes through the SaveOptions
            // override.
            this.SaveLayout();
        }

        /// <summary>
        /// Saves the application layout to the user layout XML file.
        /// </summary>
        protected virtual void SaveLayout()
        {
            // Creates or overwrites the user layout file as UTF-8, with the path taken from
            // BPApplication.Instance.AppInfo; write errors are not caught here.
            using (XmlTextWriter writer = new XmlTextWriter(BPApplication.Instance.AppInfo.UserLayoutFilePath, Encoding.UTF8))
            {
                // Indented output keeps the layout file readable.
                writer.Formatting = Formatting.Indented;
                Obnevio.BatchProcessor.BPManager.Instance.LayoutManager.SaveApplicationLayout(writer);
            }
        }

        /// <summary>
        /// Save the application options to the xml file.
        /// </summary>
        protected override void SaveOptions()
        {
            // The thumbnail list/grid choice is copied into the settings only when it differs,
            // before the base class writes the options.
            if (BPManager.Instance.ThumbnailViewer != null && BPManager.Instance.ThumbnailViewer.IsList != QFSettings.Current.ShowThumbnailsAsList)
            {
                QFSettings.Current.ShowThumbnailsAsList = BPManager.Instance.ThumbnailViewer.IsList;
            }

            // The base implementation writes the options after the thumbnail mode is synchronized.
            base.SaveOptions();
        }

        #region Help Handling Event

        /// <summary>
        /// Called when the QuickFields help system needs to display the help provider and the primary help provider has not been set, this method is called.
        /// </summary>
        /// <param name="sender">The source <see cref="object"/>.</param>
        /// <param name="e">The <see cref="EventArgs"/> parameters.</param>
        protected virtual void DordaRio_NeedProviderMethod(object sender, EventArgs e)
        {
            // In silent mode no prompt appears and HelpMethod keeps its current value.
            if (!this.IsSilent)
            {
                Form mainForm = BPManager.Instance.MainForm;

                // Raised off the UI thread, the handler re-invokes itself on the form's thread
                // with the same arguments and returns, so the prompt is shown once.
                if (mainForm.InvokeRequired)
                {
                    mainForm.Invoke(new EventHandler(this.DordaRio_NeedProviderMethod), new object[] { sender, e });
                    return;
                }

                using (HelpChoicePrompt prompt = new HelpChoicePrompt())
                {
                    prompt.Text = Resources.QuickFieldsHelp;
                    prompt.RightToLeftLayout = true;
                    prompt.RightToLeft = mainForm.RightToLeft;
                    // Modal over the main form in the form's text direction.
                    DialogResult results = prompt.ShowDialog(mainForm);
                    // Yes selects UseDirectly, No selects CallForHelp, and any other result, such
                    // as closing the dialog, leaves the setting unchanged.
                    if (results == DialogResult.Yes)
                    {
                        QFSettings.Current.HelpMethod = HelpProviderMethod.UseDirectly;
                    }
                    else if (results == DialogResult.No)
                    {
                        QFSettings.Current.HelpMethod = HelpProviderMethod.CallForHelp;
                    }
                }
            }
        }

        /// <summary>
        /// Called when the API help provider has loaded a help URL but no help file was found.
        /// </summary>
        protected virtual void LocalHelpNotFound()
        {
            // A null main form is allowed here; the message is then shown on the calling thread.
            Form mainForm = BPManager.Instance.MainForm;

            // Marshals to the UI thread when needed and returns, so the error box is shown once,
            // from the form's thread.
            if (mainForm != null && mainForm.InvokeRequired)
            {
                mainForm.Invoke(new VoidDelegate(this.LocalHelpNotFound));
                return;
            }

            // The message comes from resources.
            BPManager.ShowErrorBox(Resources.LocalHelpNotFound);
        }
        #endregion
        #region Additional Virtual Methods

        /// <summary>
        /// Shows the Session dialog prompt.
        /// </summary>
        /// <param name="checkSessionFiles">Determines if the Session dialog should check available session files.</param>
        /// <returns>Returns the file path of the session file to open or empty if a new session is to be created,
        /// null if dialog was cancel by the user</returns>
        protected internal ShowSessionDialogResults ShowSessionDialog(bool checkSessionFiles)
        {
            // Without a main form this returns null, which OnFormLoaded treats as the user
            // quitting.
            if (Obnevio.BatchProcessor.BPManager.Instance.MainForm != null)
            {
                // The work area is blanked and floating windows hidden while the dialog is up.
                Obnevio.BatchProcessor.BPManager.Instance.MainForm.BackColor = SystemColors.AppWorkspace;
                Obnevio.BatchProcessor.BPManager.Instance.MainForm.ToolStripContainer.ContentPanel.Visible = false;
                Obnevio.BatchProcessor.BPManager.Instance.MainForm.HideFloatingWindows();

                ShowSessionDialogResults result = null;
                // The dialog is told whether to check session files, and disposed when the block
                // ends.
                using (SessionDialog sessionDialog = new SessionDialog(checkSessionFiles))
                {
                    sessionDialog.Icon = this.AppInfo.ApplicationIcon;
                    sessionDialog.RightToLeft = Obnevio.BatchProcessor.BPManager.Instance.MainForm.RightToLeft;
                    // Registered while shown, so a second start's session file may close it (QFManager.CancelSessionDialog).
                    QFManager.Instance.CurrentSessionDialog = sessionDialog;
                    DialogResult sessionResult;
                    try
                    {
                        // Modal over the main form.
                        sessionResult = sessionDialog.ShowDialog(this.MainForm);
                    }
                    finally
                    {
                        // The registration is cleared even if ShowDialog throws, so a stale dialog
                        // is never left registered.
                        QFManager.Instance.CurrentSessionDialog = null;
                    }
                    // OK builds results from the dialog's path, blank-session flag, display mode
                    // and source.
                    if (DialogResult.OK.Equals(sessionResult))
                    {
                        result = new ShowSessionDialogResults(sessionDialog.SessionFilePath, sessionDialog.CreateBlankSession, sessionDialog.SessionDisplayMode, sessionDialog.Source);
                        return result;
                    }
                    else if (sessionDialog.ImportedSession)
                    {
                        // Import is checked after OK, so it is detected for any other closing
                        // result.
                        return ShowSessionDialogResults.CreateImportedFileResults();
                    }
                    else if (sessionResult == DialogResult.Abort)
                    {
                        // An abort gives results with only Aborted set, so the caller checks the
                        // current session instead.
                        result = new ShowSessionDialogResults();
                        result.Aborted = true;
                        return result;
                    }
                }
                // Any other closing result with no import returns null, meaning the user quit.
                return result;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Backs up user defined key settings.
        /// </summary>
        internal void SaveKeySettings()
        {
            // Go through all commands and check if key has changed
            foreach (string keyMapId in BaseProject.CommandManager.KeyMapIds)
            {
                // Each key map has an id map listing its commands, plus the key assignments looked
                // up here.
                Obnevio.Project.CommandManager.CommandIdMap idMap = BaseProject.CommandManager.GetIdMap(keyMapId);
                Obnevio.Project.CommandManager.CommandKeyMap keyMap = BaseProject.CommandManager.GetKeyMap(keyMapId);
                foreach (string id in idMap.Keys)
                {
                    // The settings key is the command id alone for the unnamed map, otherwise
                    // "map|command", e.g. "Viewer|Zoom".
                    string prefix = string.Empty;
                    if (string.IsNullOrEmpty(keyMapId))
                    {
                        prefix = id;
                    }
                    else
                    {
                        prefix = string.Format("{0}|{1}", keyMapId, id);
                    }

                    // Defaults and current assignments are compared per command.
                    IList<Keys> defaultKey = keyMap.GetDefaultKey(id);
                    IList<Keys> assignedKey = keyMap.GetAssignedKeys(id);

                    // Collects the defaults that are still assigned, removing each from the
                    // assigned list so only new keys remain there.
                    List<Keys> compareKeys = new List<Keys>();
                    // Remove all keys that match default key list
                    foreach (Keys d in defaultKey)
                    {
                        if (assignedKey.Remove(d))
                        {
                            compareKeys.Add(d);
                        }
                    }
                    // A setting is stored only when extra keys remain, listing kept defaults
                    // first: default [Ctrl+S] with assigned [Ctrl+S, F2] stores [Ctrl+S, F2],
                    // while assigned [Ctrl+S] removes the entry.
                    if (assignedKey.Count > 0) // Remaining keys are new assigned keys
                    {
                        compareKeys.AddRange(assignedKey);
                        BPManager.Instance.Settings.CustomHotKeys.SetSetting(prefix, compareKeys.ToArray());
                    }
                    else // All keys match the default
                    {
                        BPManager.Instance.Settings.CustomHotKeys.Remove(prefix);
                    }
                }
            }
        }

        /// <summary>
        /// Guards LoadToolWindows so it runs once, and makes ArrangeLayout do nothing until the
        /// windows exist.
        /// </summary>
        private bool toolwindowsLoaded = false;
        /// <summary>
        /// Creates the QuickFields tool windows once, publishes each on BPManager.Instance,
        /// attaches the viewer toolbars and then arranges the layout.
        /// </summary>
        private void LoadToolWindows()
        {
            if (!this.toolwindowsLoaded)
            {
                var sessiontree = new SessionTreeViewer();
                // "&" mnemonic markers are removed from the menu resource strings for window
                // titles, e.g. "&Sessions" becomes "Sessions".
                sessiontree.Title = Resources.SessionTreeViewName.Replace("&", string.Empty);
                sessiontree.Description = Resources.SessionPaneDescription;
                BPManager.Instance.SessionTree = sessiontree;
                //This needs to be set before loading the toolbar.
                //InitializeToolbar lets the commands set themselves up with availability lamba's with a context that relies on this being set.

                var revisiontree = new RevisionTreeViewer() ;
                // Same "&" stripping for the revision tree title.
                revisiontree.Title = Resources.RevisionTreeViewName.Replace("&", string.Empty);
                revisiontree.Description = Resources.RevisionTreeViewDescription;
                BPManager.Instance.RevisionTree = revisiontree;

                var propertyviewer = new QFPropertyViewer();
                propertyviewer.Title = Resources.PropertyViewer.Replace("&", string.Empty);
                propertyviewer.Description = Resources.TasksPaneDescription;
                BPManager.Instance.PropertyViewer = propertyviewer;

                var errorlogview = new ErrorLogView() ;
                errorlogview.Title = Resources.ErrorLogView.Replace("&", string.Empty);
                errorlogview.Description = Resources.ErrorsPaneDescription;
                // Sets the help keyword for the error pane's email settings.
                errorlogview.EmailSettings.HelpKeyword = "Application Errors Pane";
                BPManager.Instance.ErrorLogView = errorlogview;

                var thumbnaildisplay = new ThumbnailsDisplay() ;
                thumbnaildisplay.Title = Resources.ThumbnailViewer.Replace("&", string.Empty);
                thumbnaildisplay.Description = Resources.ThumbnailsPaneDescription;
                BPManager.Instance.ThumbnailViewer = thumbnaildisplay;

                var outputview = new QFOutputView() ;
                outputview.Title = Resources.OutputView.Replace("&", string.Empty);
                outputview.Description = Resources.OutputPaneDescription;
                BPManager.Instance.OutputViewer = outputview;

                var processresults = new ProcessResults();
                processresults.Title = Resources.ProcessResults.Replace("&", string.Empty);
                processresults.Description = Resources.ProcessResultsPaneDescription;
                BPManager.Instance.ProcessResults = processresults;

                var finddocumentswindow = new FindDocumentsDialog() ;
                // This title is used as it is, without "&" stripping.
                finddocumentswindow.Title = Resources.FindDocumentsPaneTitle;
                finddocumentswindow.Description = Resources.FindDocumentsPaneDescription;
                BPManager.Instance.FindDocumentsWindow = finddocumentswindow;

                // The viewer panel settings are read before the viewer is created and applied to
                // it right after.
                bool invertLayout = QFSettings.Current.InvertedViewerPanelLayout;
                bool horizontalLayout = QFSettings.Current.HorizontalViewerPanelLayout;

                QFViewer itemviewer = new QFViewer() ;
                itemviewer.Title = Resources.DisplayPane;
                itemviewer.Description = Resources.DisplayPaneDescription;
                BPManager.Instance.ItemViewer = itemviewer;

                // Horizontal layout is assigned only when it differs, while InvertPanels is always
                // assigned.
                if (BPManager.Instance.ItemViewer.HorizontalLayout != horizontalLayout)
                {
                    BPManager.Instance.ItemViewer.HorizontalLayout = horizontalLayout;
                }

                BPManager.Instance.ItemViewer.InvertPanels = invertLayout;

                QuickFieldsUpperToolbar uppertoolbar = new QuickFieldsUpperToolbar();
                uppertoolbar.Initialize(BPManager.Instance);
                QFNavigationToolbar lowertoolbar = new QFNavigationToolbar();
                lowertoolbar.Initialize(BPManager.Instance);
                // The toolbars are attached to the viewer before being registered, and the session
                // tree was set earlier because their availability checks depend on it.
                BPManager.Instance.ItemViewer.SetToolbars(uppertoolbar, lowertoolbar);

                BPManager.Instance.InitializeToolbar(uppertoolbar);
                BPManager.Instance.InitializeToolbar(lowertoolbar);

                // Must be set before ArrangeLayout is called on the next line, since that method
                // does nothing while the flag is false.
                this.toolwindowsLoaded = true;

                //Do this after its been loaded
                this.ArrangeLayout(this.Form);
            }
        }


        /// <summary>
        /// Win32 import from user32.dll, used only for right-to-left layouts in
        /// CreateQuickFieldsForm; it ties this path to Windows.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetProcessDefaultLayout")]
        static extern bool SetProcessDefaultLayout(uint defaultLayout);
    }
}
