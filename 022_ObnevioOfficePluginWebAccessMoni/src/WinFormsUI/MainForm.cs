/*
 * Hidden, minimized main form that owns the tray icon and serves as the application's IApp. A
 * named-pipe server started in OnLoad passes commands to HandleNamedPipeCommandAsync. That method
 * pauses the document-state monitor, switches culture, builds a service client, refreshes stored
 * sharing keys, and dispatches on OperType to one operation method. Its finally block then
 * restores the culture and restarts the monitor. The monitor's callback stores the latest document
 * list and forwards it to the status window if one is open. Power resume forces a refresh, and
 * closing or Quit cancels the shared token that stops the pipe server and in-flight operations.
 */
using Obnevio.OfficePlugin.WebAccess.Monitor.OfficeIntegrationServiceWsdl;
using Obnevio.OfficePlugin.WebAccess.Monitor.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    public class MainForm : FormBase, IApp
    {
        private ContextMenuStrip _trayMenu;
        /// <summary>
        /// Holds the single DevToolsForm instance; a disposed form is replaced by a new one on the
        /// next request.
        /// </summary>
        private DevToolsForm _TestForm;
        /// <summary>
        /// Holds the single status window, reused by ShowDocumentStatusWindow and updated by the
        /// monitor callback while it is not disposed.
        /// </summary>
        private DocumentStatusForm _DocumentStatusForm;
        /// <summary>
        /// Form-wide token, cancelled on Quit and on closing. It is passed to the pipe server and
        /// is the parent of each operation's linked token.
        /// </summary>
        private readonly CancellationTokenSource _CancellationTokenSource = new CancellationTokenSource();

        public MainForm()
        {
            // Created first, because SetMainThreadCulture logs through Logger when a culture name
            // is rejected.
            Logger = new Logger(this);
            Logger.LogInfo($"Starting the first instance of the application with PID {Program.CurrentProcessId} for terminal session {Program.CurrentProcessSessionId}.");
            // Applied before the controls and tray menu are built, so the resource strings they
            // read use the registry culture. A blank value leaves the thread culture unchanged.
            SetMainThreadCulture(RegistryUtils.GetCultureFromRegistry());
            InitializeComponent();
            InitializeTrayIcon();
            this.Text = NoTranslateResources.Obnevio_Office_Integration;
            // The callback keeps LocalObnevioDocumentsState current even while no status window
            // exists. A later-opened window reads that property in its constructor.
            LocalObnevioDocumentStateMonitor = new LocalObnevioDocumentStateMonitor(this, (docsState) =>
            {
                LocalObnevioDocumentsState = docsState;
                if (_DocumentStatusForm != null && !_DocumentStatusForm.IsDisposed)
                {
                    _DocumentStatusForm.HandleLocalDocumentsStateChange(docsState);
                }
                return;
            });
            // A static event; it is unsubscribed in OnFormClosing.
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }

        public ILogger Logger { get; private set; }
        public ILocalObnevioDocumentStateMonitor LocalObnevioDocumentStateMonitor { get; private set; }
        public bool IsPreviewFeaturesEnabled { get; set; }
        public IList<LocalObnevioDocumentState> LocalObnevioDocumentsState { get; private set; }


        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // When raised off the UI thread, the handler re-posts itself through BeginInvoke and
            // returns, so the monitor is only called on the form's thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)(() => SystemEvents_PowerModeChanged(sender, e)));
                return;
            }
            Logger.LogInfo("SystemEvents_PowerModeChanged " + e?.Mode);
            if (e?.Mode == PowerModes.Resume)
            {
                // After resume, forceUpdate asks the monitor for an update that the normal restart
                // in HandleNamedPipeCommandAsync does not request.
                LocalObnevioDocumentStateMonitor.Start_UpdatingLocalObnevioDocumentsState(forceUpdate: true);
            }
        }

        /// <summary>
        /// Sets both formatting and UI culture. A null or whitespace name is a no-op, and an
        /// unknown name makes CultureInfo throw, which is logged while the current culture is kept.
        /// </summary>
        private void SetMainThreadCulture(string culture)
        {
            if (string.IsNullOrWhiteSpace(culture))
            {
                return;
            }
            try
            {
                var cultureInfo = new CultureInfo(culture);
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
            }
            catch (Exception ex)
            {
                this.Logger.LogError("SetMainThreadCulture Failed to set culture '" + culture + "': " + ex.Message);
            }
        }

        private void InitializeTrayIcon()
        {
            _trayMenu = new ContextMenuStrip();
            _trayMenu.Items.Add(Properties.Resources.ViewCheckedOutDocuments, null, (s, e) => { ShowDocumentStatusWindow(); });
            _trayMenu.Items.Add("-");
            _trayMenu.Items.Add(Properties.Resources.About, null, (s, e) => { ShowAboutWindow(); });
            // The quit label is built by formatting the localized Quit_0 pattern with the product
            // name.
            _trayMenu.Items.Add(string.Format(Properties.Resources.Quit_0, NoTranslateResources.Obnevio_Office_Integration), null, TrayMenuOnExit);

            trayIcon.Text = NoTranslateResources.Obnevio_Office_Integration;
            trayIcon.Icon = this.Icon;
            trayIcon.ContextMenuStrip = _trayMenu;
            // Click is raised for any mouse button, so only a left click opens the status window;
            // the right button is left to the context menu.
            trayIcon.Click += (s, e) => { if (e is MouseEventArgs me && me.Button == MouseButtons.Left) ShowDocumentStatusWindow(); };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Started only once the form loads. The token lets Quit or closing stop the server
            // thread.
            NamedPipeService.StartNamedPipeServerThread(HandleNamedPipeCommandAsync, this._CancellationTokenSource.Token);
        }

        /// <summary>
        /// Keeps at most one status window. An existing live window is only brought to the front,
        /// and a closed (disposed) one is replaced.
        /// </summary>
        public void ShowDocumentStatusWindow()
        {
            if (_DocumentStatusForm != null && !_DocumentStatusForm.IsDisposed)
            {
                _DocumentStatusForm.BringToFront();
                return;
            }
            _DocumentStatusForm = new DocumentStatusForm(this);
            _DocumentStatusForm.Show(this);
            _DocumentStatusForm.BringToFront();
        }

        public void ShowDevToolsForm()
        {
            if (_TestForm != null && !_TestForm.IsDisposed)
            {
                _TestForm.BringToFront();
                return;
            }
            _TestForm = new DevToolsForm(this);
            _TestForm.Show(this);
        }

        public void ShowAboutWindow()
        {
            // Modal, and disposed by the using block as soon as ShowDialog returns.
            using (var aboutForm = new AboutForm(this))
            {
                aboutForm.ShowDialog(this);
            }
        }

        private void TrayMenuOnExit(object sender, EventArgs e)
        {
            // Cancels before Application.Exit, so the pipe server and any running operation see
            // the request as the application shuts down.
            _CancellationTokenSource.Cancel();
            Application.Exit();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            (LocalObnevioDocumentStateMonitor as IDisposable)?.Dispose();
            _CancellationTokenSource.Cancel();
            base.OnFormClosing(e);
        }

        private async Task HandleNamedPipeCommandAsync(NamedPipeCommand namedPipeCommand)
        {
            // Commands arriving after shutdown began, or null commands, are dropped before any
            // state is changed.
            if (_CancellationTokenSource.Token.IsCancellationRequested || namedPipeCommand == null)
            {
                return;
            }

            // The cultures are captured before SetMainThreadCulture applies the command's
            // language, so the finally block can put them back.
            var cultureInfoOrig = Thread.CurrentThread.CurrentCulture;
            var cultureInfoUIOrig = Thread.CurrentThread.CurrentUICulture;

            Logger.LogInfo($">>>>> Operation [{namedPipeCommand.OperType}] started.");
            try
            {
                // Monitoring is paused for the whole operation and resumed in finally whether the
                // operation succeeds, fails or is cancelled.
                LocalObnevioDocumentStateMonitor.Stop_UpdatingLocalObnevioDocumentsState();
                SetMainThreadCulture(namedPipeCommand.LanguageCode);
                var officeIntegrationServiceClient = OfficeIntegrationServiceClient.GetClient(Logger, namedPipeCommand.OfficeIntegrationServiceUrl, namedPipeCommand.SharingKey);

                // Runs before dispatch, so every stored document for this service URL carries the
                // command's sharing key when the operation reads it.
                UpdateAllObnevioDocInfosSharingKey(namedPipeCommand.OfficeIntegrationServiceUrl, namedPipeCommand.SharingKey);
                // Linked to the form token, so closing the app cancels the operation. A toast's
                // cancel button cancels only this linked source.
                using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(this._CancellationTokenSource.Token))
                {
                    switch (namedPipeCommand.OperType)
                    {
                        case OperTypes.Diff:
                            // Diff is handled by throwing with a localized message, which the
                            // catch below shows to the user like any other failure.
                            throw new NotImplementedException(Properties.Resources.CompareVersionsIsNotAvailable);
                        case OperTypes.UndoCheckOutAndDeleteLocalCopy:
                            await UndoCheckOutAndDeleteLocalCopyAsync(namedPipeCommand, officeIntegrationServiceClient, linkedCts);
                            break;
                        case OperTypes.CheckInAndDeleteLocalCopy:
                            await CheckInDocumentAsync(namedPipeCommand, officeIntegrationServiceClient, linkedCts);
                            break;
                        case OperTypes.SaveToObnevioAndKeepCheckedOut:
                            await SaveToObnevioAndKeepCheckedOutAsync(namedPipeCommand, officeIntegrationServiceClient, linkedCts);
                            break;
                        case OperTypes.DownloadAndCheckOut:
                        case OperTypes.ManualDownloadAndCheckOut:
                            await DownloadAndCheckOutAsync(namedPipeCommand, officeIntegrationServiceClient, linkedCts);
                            break;
                        default: throw new NotImplementedException("Not implemented.");
                    }
                    Logger.LogInfo($">>>>> Operation [{namedPipeCommand.OperType}] completed successfully.");
                }
            }
            catch (System.Exception ex)
            {
                // The toast is hidden before a modal box can appear. A cancellation, such as from
                // the toast's cancel button, is logged but shows no box.
                ToastForm.Hide();
                Logger.LogWarning($">>>>> Operation [{namedPipeCommand.OperType}] failed with error: {ex.Message}");
                if (!(ex is OperationCanceledException))
                {
                    MsgBoxForm.ShowOkModal(string.Format(Resources.Error_0, ex.Message));
                }
            }
            finally
            {
                // Runs on every path. Hiding the toast again covers success paths that never hid
                // it.
                ToastForm.Hide();
                Thread.CurrentThread.CurrentCulture = cultureInfoOrig;
                Thread.CurrentThread.CurrentUICulture = cultureInfoUIOrig;
                LocalObnevioDocumentStateMonitor.Start_UpdatingLocalObnevioDocumentsState();
            }
        }

        /// <summary>
        /// Each subdirectory of the local documents folder is loaded as one document record. A
        /// record is rewritten only when its service URL matches case-insensitively and its key
        /// differs exactly. For example, URLs differing only in letter case still match, and an
        /// equal key skips the save. Each folder's failure is logged and the loop continues.
        /// </summary>
        private void UpdateAllObnevioDocInfosSharingKey(string officeIntegrationServiceUrl, string sharingKey)
        {
            if (string.IsNullOrWhiteSpace(sharingKey))
            {
                return;
            }

            DirectoryInfo docsDirInfo = new DirectoryInfo(ObnevioDocInfo.GetLocalDocumentsFolderPath());
            if (docsDirInfo.Exists)
            {
                foreach (var subDirInfo in docsDirInfo.GetDirectories())
                {
                    try
                    {
                        var obnevioDocInfo = ObnevioDocInfo.Load(subDirInfo.FullName);
                        if (string.Equals(officeIntegrationServiceUrl, obnevioDocInfo.OfficeIntegrationServiceUrl, StringComparison.OrdinalIgnoreCase) && obnevioDocInfo.SharingKey != sharingKey)
                        {
                            obnevioDocInfo.SharingKey = sharingKey;
                            obnevioDocInfo.Save();
                        }
                    }
                    catch (Exception ex1)
                    {
                        this.Logger.LogError("UpdateAllObnevioDocInfosSharingKey: Failed to update sharing key for ObnevioDocInfo. " + ex1.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Lookup uses the command's ReadOnly flag. A missing record ends the method silently,
        /// unlike check-in and save, which show a message.
        /// </summary>
        private async Task UndoCheckOutAndDeleteLocalCopyAsync(NamedPipeCommand namedPipeCommand, OfficeIntegrationServiceClient officeIntegrationServiceClient, CancellationTokenSource cts)
        {
            if (namedPipeCommand.OperType != OperTypes.UndoCheckOutAndDeleteLocalCopy)
            {
                throw new ArgumentException($"Invalid operation type: {namedPipeCommand.OperType}");
            }

            var localObnevioDocumentState = this.LocalObnevioDocumentStateMonitor.FindLocalObnevioDocumentState(
                namedPipeCommand.EntryId,
                namedPipeCommand.OfficeIntegrationServiceUrl,
                namedPipeCommand.ReadOnly);
            var obnevioDocInfo = localObnevioDocumentState?.ObnevioDocInfo;
            if (obnevioDocInfo == null)
            {
                return;
            }
            // A disconnected document gets no server call; only its local folder is removed.
            if (localObnevioDocumentState.SyncState == SyncState.Disconnected)
            {
                // Not connected to the Obnevio Repository, can not undo check out
                // Delete the local document directory
                localObnevioDocumentState.DeleteLocalDirectory();
                return;
            }
            ToastForm.Show(Properties.Resources.UndoCheckOutAndDeleteLocalCopy, 5);
            try
            {
                await DocumentOperations.UndoCheckOutAsync(Logger, officeIntegrationServiceClient, obnevioDocInfo);
                localObnevioDocumentState.DeleteLocalDirectory();
            }
            catch (System.Exception ex)
            {
                // On a server failure, the user chooses between deleting the local copy anyway and
                // keeping it; keeping it leaves the check-out in place locally.
                ToastForm.Hide();
                if (MsgBoxForm.ShowYesNoModal(string.Format(Properties.Resources.UnableToUndoCheckOutForDocument_0_ContinueDeletingLocalCopy, obnevioDocInfo.Name) + Environment.NewLine + String.Format(Resources.Error_0, ex.Message),
                    Resources.Button_DeleteLocalFile, Resources.Button_KeepLocalFile) == System.Windows.Forms.DialogResult.Yes)
                {
                    localObnevioDocumentState.DeleteLocalDirectory();
                }
            }
        }

        private async Task CheckInDocumentAsync(NamedPipeCommand namedPipeCommand, OfficeIntegrationServiceClient officeIntegrationServiceClient, CancellationTokenSource cts)
        {
            if (namedPipeCommand.OperType != OperTypes.CheckInAndDeleteLocalCopy)
            {
                throw new ArgumentException($"Invalid operation type: {namedPipeCommand.OperType}");
            }

            // Always looks up the editable copy (readOnly false), regardless of the command's
            // ReadOnly flag.
            var localObnevioDocumentState = this.LocalObnevioDocumentStateMonitor.FindLocalObnevioDocumentState(
                entryId: namedPipeCommand.EntryId,
                officeIntegrationServiceUrl: namedPipeCommand.OfficeIntegrationServiceUrl,
                readOnly: false);
            var obnevioDocInfo = localObnevioDocumentState?.ObnevioDocInfo;
            if (obnevioDocInfo == null)
            {
                MsgBoxForm.ShowOkModal(Properties.Resources.LocalCopyOfObnevioDocumentNotFoundOrCorrupted);
                return;
            }
            var entry = await officeIntegrationServiceClient.GetEntryByIdAsync(obnevioDocInfo.EntryId);
            // Only versioned entries ask for a check-in comment. The first argument evaluates to
            // false here because OperType was checked above.
            if (entry.IsVersioned)
            {
                using var form = new CheckInOutCommentForm(namedPipeCommand.OperType == OperTypes.ManualDownloadAndCheckOut, entry.Name);
                form.CheckInOutComment = obnevioDocInfo.Comment;
                var dialogResult = form.ShowDialog();
                // The edited comment is stored on the record before the result is checked, so it
                // is kept even when the user cancels. The status window is then opened.
                obnevioDocInfo.Comment = form.CheckInOutComment;
                if (dialogResult != System.Windows.Forms.DialogResult.OK)
                {
                    Logger.LogInfo($">>>>> Operation {namedPipeCommand.OperType} cancelled by the user.");
                    this.ShowDocumentStatusWindow();
                    return;
                }
            }
            // The toast's cancel action cancels the linked source whose token the check-in
            // receives. Its progress bar is driven by the operation's progress callback.
            var toastForm = ToastForm.Show(Properties.Resources.SavingDocumentToObnevio, 5, cancelAction: () => { cts.Cancel(); });
            await DocumentOperations.CheckInObnevioAndDeleteLocalCopyAsync(Logger, officeIntegrationServiceClient, localObnevioDocumentState, entry,
                handleProgressPercentUpdated: toastForm.SetProgressBarPercent,
                cancel: cts.Token);
        }

        private async Task SaveToObnevioAndKeepCheckedOutAsync(
            NamedPipeCommand namedPipeCommand,
            OfficeIntegrationServiceClient officeIntegrationServiceClient,
            CancellationTokenSource cts)
        {
            if (namedPipeCommand.OperType != OperTypes.SaveToObnevioAndKeepCheckedOut)
            {
                throw new ArgumentException($"Invalid operation type: {namedPipeCommand.OperType}");
            }
            // Like check-in, this method needs the editable local copy. A missing or unreadable
            // record shows a message and returns before any toast appears.
            var localObnevioDocumentState = this.LocalObnevioDocumentStateMonitor.FindLocalObnevioDocumentState(
                entryId: namedPipeCommand.EntryId,
                officeIntegrationServiceUrl: namedPipeCommand.OfficeIntegrationServiceUrl,
                readOnly: false);
            var obnevioDocInfo = localObnevioDocumentState?.ObnevioDocInfo;
            if (obnevioDocInfo == null)
            {
                MsgBoxForm.ShowOkModal(Properties.Resources.LocalCopyOfObnevioDocumentNotFoundOrCorrupted);
                return;
            }
            var toastForm = ToastForm.Show(Properties.Resources.SavingDocumentToObnevio, 5, cancelAction: () => { cts.Cancel(); });
            var entry = await officeIntegrationServiceClient.GetEntryByIdAsync(obnevioDocInfo.EntryId);
            await DocumentOperations.ImportElectDocumentAsync(Logger, officeIntegrationServiceClient, obnevioDocInfo, toastForm.SetProgressBarPercent, cts.Token);
        }

        private async Task DownloadAndCheckOutAsync(NamedPipeCommand namedPipeCommand,
            OfficeIntegrationServiceClient officeIntegrationServiceClient,
            CancellationTokenSource cts)
        {
            if (namedPipeCommand.OperType != OperTypes.ManualDownloadAndCheckOut && namedPipeCommand.OperType != OperTypes.DownloadAndCheckOut)
            {
                throw new ArgumentException($"Invalid operation type: {namedPipeCommand.OperType}");
            }
            // Unlike the other operations, the entry comes from the service by the command's
            // EntryId, not from a local record, since nothing is stored locally yet.
            var entry = await officeIntegrationServiceClient.GetEntryByIdAsync(namedPipeCommand.EntryId);
            string comment;
            var manualCheckout = namedPipeCommand.OperType == OperTypes.ManualDownloadAndCheckOut;
            // Only a manual checkout asks for a comment and passes requiresExplicitUserCheckIn as true.
            // The automatic path sends a null comment and false.
            if (manualCheckout)
            {
                using var form = new CheckInOutCommentForm(isCheckOut: true, entry.Name);
                var dialogResult = form.ShowDialog();
                comment = form.CheckInOutComment;
                if (dialogResult != System.Windows.Forms.DialogResult.OK)
                {
                    Logger.LogInfo($">>>>> Operation {namedPipeCommand.OperType} cancelled by the user.");
                    return;
                }
            }
            else
            {
                comment = null;
            }
            var toastForm = ToastForm.Show(Properties.Resources.DownloadingDocumentFromObnevio, 1, cancelAction: () => { cts.Cancel(); });
            // Version1, ReadOnly and SharingKey come straight from the command.
            // requiresExplicitUserCheckIn follows the manual flag.
            await DocumentOperations.DownloadObnevioDocumentAndOpenWithAppAsync(
                logger: Logger,
                officeIntegrationServiceClient: officeIntegrationServiceClient,
                sharingKey: namedPipeCommand.SharingKey,
                opEntry: entry,
                version: namedPipeCommand.Version1,
                readOnly: namedPipeCommand.ReadOnly,
                userCheckoutComment: comment,
                requiresExplicitUserCheckIn: manualCheckout,
                handleProgressPercentUpdated: toastForm.SetProgressBarPercent,
                cancel: cts.Token);
        }

        /// <summary>
        /// The tray icon is created in the components container, so Dispose releases it along with
        /// that container.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.label1 = new Label();
            this.trayIcon = new NotifyIcon(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(70, 58);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(113, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "This form is invisible";
            // 
            // trayIcon
            // 
            this.trayIcon.Text = "notifyIcon1";
            this.trayIcon.Visible = true;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(408, 213);
            this.Controls.Add(this.label1);
            this.Name = "MainForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Application Main Form";
            this.WindowState = FormWindowState.Minimized;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private Label label1;
        private NotifyIcon trayIcon;
    }
}
