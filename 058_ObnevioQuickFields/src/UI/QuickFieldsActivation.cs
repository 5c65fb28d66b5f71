/*
 * Activation dialog that accepts either a license file path or a key typed into five boxes, and
 * leaves the real work to whoever handles the LicenseNeeded and ValidateLicense events. Each event
 * is raised on its own BackgroundWorker while the UI thread polls and pumps messages, so the click
 * handler stays sequential yet the window keeps responding and Escape or Cancel can end the wait.
 * A QuickFieldsActivationArgs object carries data both ways: handlers fill in LicenseFile or
 * ActivationError, and the dialog rethrows any error. A key is first turned into a license file
 * through LicenseNeeded, then the file is validated; on success LicenseFile holds the path and
 * DialogResult becomes OK.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System;
using System.Globalization;
using Obnevio.Project;
using Obnevio.BatchProcessor.Runtime;
using System.IO;
using System.Security.Permissions;
using Obnevio.UI;

namespace Obnevio.QuickFields.UI;

public partial class QuickFieldsActivation : Form
{
    /// <summary>
    /// Key given to SetActivationKey; compared with the typed key to offer deactivating it, and
    /// used as the deactivation key on reactivation. Stays empty if never set.
    /// </summary>
    private string oldKey = string.Empty;

    private string licenseFileToUse;

    private BackgroundWorker licenseNeededWorker;

    private BackgroundWorker validateLicenseWorker;

    /// <summary>
    /// Set by HandleCancelPressed while a worker is busy; it ends the polling loops and makes them
    /// record an OperationCanceledException.
    /// </summary>
    private bool isCancelled;

    /// <summary>
    /// 0 when idle and 1 while HandleActivateClicked runs, switched with Interlocked so a click
    /// pumped through Application.DoEvents during a wait returns at once instead of starting a
    /// second activation.
    /// </summary>
    private int activationInProgress;

    /// <summary>
    /// When true, the stored key and license file are carried into the request and a success
    /// message is shown after validation.
    /// </summary>
    private bool reactivation;

    /// <summary>
    /// Captured on the UI thread in the constructor and copied onto each worker thread, so resource
    /// lookups inside the event handlers use the same UI language as the dialog.
    /// </summary>
    private CultureInfo currentCulture;

    public string LicenseFile
    {
        get
        {
            return licenseFileToUse;
        }
        set
        {
            licenseFileToUse = value;
        }
    }

    public bool Reactivation
    {
        get
        {
            return reactivation;
        }
        set
        {
            reactivation = value;
        }
    }

    public event EventHandler<QuickFieldsActivationArgs> ValidateLicense;

    public event EventHandler<QuickFieldsActivationArgs> LicenseNeeded;

    public QuickFieldsActivation()
    {
        InitializeComponent();
        currentCulture = BPApplication.Instance.UICulture;
        // Both workers allow cancellation so HandleCancelPressed can call CancelAsync; neither
        // reports progress or completion, because the dialog polls IsBusy instead.
        licenseNeededWorker = new BackgroundWorker();
        licenseNeededWorker.DoWork += new DoWorkEventHandler(HandleLicenseNeededWorkerExecuted);
        licenseNeededWorker.WorkerSupportsCancellation = true;
        validateLicenseWorker = new BackgroundWorker();
        validateLicenseWorker.DoWork += new DoWorkEventHandler(HandleValidateLicenseWorkerExecuted);
        validateLicenseWorker.WorkerSupportsCancellation = true;
    }

    public void SetActivationKey(string activationKey)
    {
        oldKey = activationKey;
        if (string.IsNullOrEmpty(activationKey))
        {
            return;
        }
        string[] array = activationKey.Split(new char[1] { '-' });
        // A key that does not split into exactly five dash-separated parts is still remembered in
        // oldKey but leaves the boxes and the radio choice unchanged; for example "AB-CD" gives
        // two parts and fills nothing.
        if (array.Length == 5)
        {
            uxLicenseFileChoice.Checked = false;
            uxKeyChoice.Checked = true;
            uxKey1.Text = array[0].Trim();
            uxKey2.Text = array[1].Trim();
            uxKey3.Text = array[2].Trim();
            uxKey4.Text = array[3].Trim();
            uxKey5.Text = array[4].Trim();
        }
    }

    public void SetLicenseFilePath(string licenseFile)
    {
        // An empty path leaves the current choice alone, so the license file option is only
        // checked when there is a path to show.
        if (!string.IsNullOrEmpty(licenseFile))
        {
            uxLicenseFile.Text = licenseFile;
            uxLicenseFileChoice.Checked = true;
        }
    }

    /// <summary>
    /// Escape goes to the cancel logic and is then still passed to the base handling. Ctrl+V with
    /// clipboard text of five dash-separated parts, such as a whole key copied at once, is spread
    /// over the five boxes and consumed; any other text, or a clipboard error caught here, falls
    /// through to the normal paste.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
        if (keyData == Keys.Escape)
        {
            HandleCancelPressed();
        }
        else if (keyData == (Keys.V | Keys.Control))
        {
            try
            {
                string text = Clipboard.GetText();
                if (!string.IsNullOrEmpty(text))
                {
                    string[] array = text.Split(new char[1] { '-' });
                    if (array.Length == 5)
                    {
                        uxKey1.Text = array[0].Trim();
                        uxKey2.Text = array[1].Trim();
                        uxKey3.Text = array[2].Trim();
                        uxKey4.Text = array[3].Trim();
                        uxKey5.Text = array[4].Trim();
                        // Returning true stops the default paste, which would otherwise put the
                        // whole key into the focused box.
                        return true;
                    }
                }
            }
            catch
            {
            }
        }
        return base.ProcessDialogKey(keyData);
    }

    private void HandleCancelPressed()
    {
        // With no worker running, cancelling closes the dialog by setting DialogResult. Otherwise
        // the dialog stays open: the flag ends the wait loop at once, and CancelAsync only sets
        // the worker's CancellationPending flag, which the DoWork handlers here do not check.
        if (!validateLicenseWorker.IsBusy && !licenseNeededWorker.IsBusy)
        {
            base.DialogResult = DialogResult.Cancel;
            return;
        }
        isCancelled = true;
        if (validateLicenseWorker.IsBusy)
        {
            validateLicenseWorker.CancelAsync();
        }
        if (licenseNeededWorker.IsBusy)
        {
            licenseNeededWorker.CancelAsync();
        }
    }

    private void HandleActivateClicked(object sender, EventArgs e)
    {
        // The compare-exchange turns the flag from 0 to 1 and proceeds only if it was 0 before.
        if (Interlocked.CompareExchange(ref activationInProgress, 1, 0) != 0)
        {
            return;
        }
        try
        {
            uxActivate.Enabled = false;
            uxActivationProgress.Value = uxActivationProgress.Minimum;
            uxActivationProgress.Visible = true;
            QuickFieldsActivationArgs quickFieldsActivationArgs = new QuickFieldsActivationArgs();
            // A license file path skips LicenseNeeded and goes straight to the existence check and
            // validation below.
            if (uxLicenseFileChoice.Checked)
            {
                quickFieldsActivationArgs.LicenseFile = uxLicenseFile.Text;
                quickFieldsActivationArgs.ActivatedByLicenseFile = true;
            }
            else
            {
                // The boxes are joined with dashes, e.g. ABCDE, FGHIJ, KLMNO, PQRST and UVWXY give
                // "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY".
                string text = string.Format("{0}-{1}-{2}-{3}-{4}", uxKey1.Text, uxKey2.Text, uxKey3.Text, uxKey4.Text, uxKey5.Text);
                quickFieldsActivationArgs.ActivationKey = text;
                // Asked only when a different key was set before, ignoring case. Cancel aborts
                // with the UI restored, Yes passes the old key for deactivation, and No leaves
                // DeactivationKey empty so only the new key is activated.
                if (!string.IsNullOrEmpty(oldKey) && !string.Equals(oldKey, text, StringComparison.OrdinalIgnoreCase))
                {
                    DialogResult dialogResult = Obnevio.UI.RtlMessageBox.Show(this, string.Format(Resources.ActivatingNewKey, oldKey), Resources.DeactivatePrompt, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    switch (dialogResult)
                    {
                        case DialogResult.Cancel:
                            uxActivate.Enabled = true;
                            uxActivationProgress.Visible = false;
                            return;
                        case DialogResult.Yes:
                            quickFieldsActivationArgs.DeactivationKey = oldKey;
                            break;
                    }
                }
                // Reactivation fills in the old key and the stored license file unless already
                // set; LicenseFile is still unset in this branch, so the stored path is always
                // used.
                if (Reactivation)
                {
                    if (string.IsNullOrEmpty(quickFieldsActivationArgs.DeactivationKey))
                    {
                        quickFieldsActivationArgs.DeactivationKey = oldKey;
                    }
                    if (string.IsNullOrEmpty(quickFieldsActivationArgs.LicenseFile))
                    {
                        quickFieldsActivationArgs.LicenseFile = LicenseFile;
                    }
                }
                // Blocks until the handler finishes or the user cancels; the code below then reads
                // ActivationError and LicenseFile from the same object.
                FireLicenseNeeded(quickFieldsActivationArgs);
                // An error whose Data holds a "license" entry carries license file text. The user
                // picks where to save it, and a successful save clears the error and points
                // LicenseFile at the saved file so validation can continue; closing the save
                // dialog without OK leaves the error to be thrown.
                if (quickFieldsActivationArgs.ActivationError != null && quickFieldsActivationArgs.ActivationError.Data.Contains("license"))
                {
                    string activationFileText = quickFieldsActivationArgs.ActivationError.Data["license"] as string;
                    try
                    {
                        using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                        {
                            saveFileDialog.Title = quickFieldsActivationArgs.ActivationError.Message;
                            saveFileDialog.FileName = "LF.licx";
                            saveFileDialog.Filter = SR.LicenseFileFilter;
                            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                            {
                                File.WriteAllText(saveFileDialog.FileName, activationFileText);
                                quickFieldsActivationArgs.ActivationError = null;
                                quickFieldsActivationArgs.LicenseFile = saveFileDialog.FileName;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // If saving fails, the text is shown in a read-only window and copied to
                        // the clipboard so it is not lost; the error stays set and is thrown
                        // below.
                        using (Form form = new Form())
                        {
                            form.Text = ex.Message;
                            TextBox textBox = new TextBox();
                            textBox.ReadOnly = true;
                            textBox.Multiline = true;
                            textBox.Dock = DockStyle.Fill;
                            textBox.Text = activationFileText;
                            form.StartPosition = FormStartPosition.CenterParent;
                            form.Controls.Add(textBox);
                            Clipboard.SetText(activationFileText);
                            form.ShowDialog();
                        }
                    }
                }
                // Throws any remaining error, including a cancellation, into the catch below.
                quickFieldsActivationArgs.ThrowOnError();
            }
            // Validation runs only if the path exists; otherwise no message appears and the dialog
            // stays open with DialogResult unchanged.
            if (File.Exists(quickFieldsActivationArgs.LicenseFile))
            {
                FireValidateLicense(quickFieldsActivationArgs);
                quickFieldsActivationArgs.ThrowOnError();
                // Set only after validation raised no error, so LicenseFile names a validated file
                // whenever DialogResult is OK.
                licenseFileToUse = quickFieldsActivationArgs.LicenseFile;
                base.DialogResult = DialogResult.OK;
                if (reactivation)
                {
                    Obnevio.UI.RtlMessageBox.Show(this, Resources.ActivationSuccessful, base.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }
        catch (Exception ex2)
        {
            // Errors are reported twice: a short message box, then the project's error display
            // with technical details.
            Obnevio.UI.RtlMessageBox.ShowError(this, ex2.Message, BaseProject.Name);
            BaseProject.ShowErrorMessage(ex2, showTechnicalDetails: true);
        }
        finally
        {
            // Runs on every exit, including the Cancel return above, so the flag is cleared and
            // the button and progress bar are always restored.
            Interlocked.Exchange(ref activationInProgress, 0);
            uxActivationProgress.Visible = false;
            uxActivate.Enabled = true;
        }
    }

    private void FireLicenseNeeded(QuickFieldsActivationArgs activationData)
    {
        // Polls every 50 ms while pumping messages, so the dialog repaints and Cancel or Escape
        // still work while the handler runs. isCancelled is reset after starting so an earlier
        // cancel does not end this wait, and a cancel becomes an OperationCanceledException only
        // if the handler set no error of its own.
        licenseNeededWorker.RunWorkerAsync(activationData);
        isCancelled = false;
        while (licenseNeededWorker.IsBusy && !licenseNeededWorker.CancellationPending && !isCancelled)
        {
            Thread.Sleep(50);
            Application.DoEvents();
        }
        if (isCancelled && activationData.ActivationError == null)
        {
            activationData.ActivationError = new OperationCanceledException();
        }
    }

    private void FireValidateLicense(QuickFieldsActivationArgs activationData)
    {
        // Same wait pattern as FireLicenseNeeded, using the validation worker.
        validateLicenseWorker.RunWorkerAsync(activationData);
        isCancelled = false;
        while (validateLicenseWorker.IsBusy && !validateLicenseWorker.CancellationPending && !isCancelled)
        {
            Thread.Sleep(50);
            Application.DoEvents();
        }
        if (isCancelled && activationData.ActivationError == null)
        {
            activationData.ActivationError = new OperationCanceledException();
        }
    }

    /// <summary>
    /// Handles the event of the browse for license button being clicked
    /// </summary>
    private void HandleBrowseForLicenseClicked(object sender, EventArgs e)
    {
        try
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.AddExtension = true;
                openFileDialog.CheckFileExists = true;
                openFileDialog.AutoUpgradeEnabled = true;
                openFileDialog.DefaultExt = ".licx";
                openFileDialog.Filter = SR.LicenseFileFilter;
                if (!string.IsNullOrEmpty(uxLicenseFile.Text))
                {
                    // Starts in the folder of the current path when one is typed; a malformed path
                    // makes GetDirectoryName throw, which the catch below reports.
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(uxLicenseFile.Text);
                }
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    uxLicenseFile.Text = openFileDialog.FileName;
                }
            }
            UpdateUI();
        }
        catch (Exception ex)
        {
            Obnevio.UI.RtlMessageBox.ShowError(this, ex.Message, BaseProject.Name);
            BaseProject.ShowErrorMessage(ex, showTechnicalDetails: true);
        }
    }

    private void HandleValidateLicenseWorkerExecuted(object sender, DoWorkEventArgs e)
    {
        // Runs on a worker thread, so ValidateLicense handlers run off the UI thread; with no
        // subscribers the args come back unchanged.
        Thread.CurrentThread.CurrentUICulture = currentCulture;
        QuickFieldsActivationArgs activationData = e.Argument as QuickFieldsActivationArgs;
        this.ValidateLicense?.Invoke(this, activationData);
    }

    private void HandleLicenseNeededWorkerExecuted(object sender, DoWorkEventArgs e)
    {
        // Same as the validation worker, but raises LicenseNeeded.
        Thread.CurrentThread.CurrentUICulture = currentCulture;
        QuickFieldsActivationArgs activationData = e.Argument as QuickFieldsActivationArgs;
        this.LicenseNeeded?.Invoke(this, activationData);
    }

    /// <summary>
    /// Updates the ui.
    /// </summary>
    private void UpdateUI()
    {
        uxLicenseFile.Enabled = uxLicenseFileChoice.Checked;
        uxLicenseBrowse.Enabled = uxLicenseFileChoice.Checked;
        uxKey1.Enabled = uxKeyChoice.Checked;
        uxKey2.Enabled = uxKeyChoice.Checked;
        uxKey3.Enabled = uxKeyChoice.Checked;
        uxKey4.Enabled = uxKeyChoice.Checked;
        uxKey5.Enabled = uxKeyChoice.Checked;
        // Activate is enabled for a file only if the path exists on disk, and for a key only when
        // every box holds exactly five characters once surrounding spaces are trimmed; "ABCD" in
        // any one box keeps it disabled.
        bool flag = false;
        if (uxLicenseFileChoice.Checked)
        {
            flag = File.Exists(uxLicenseFile.Text);
        }
        else
        {
            flag = true;
            flag &= uxKey1.Text.Trim().Length == 5;
            flag &= uxKey2.Text.Trim().Length == 5;
            flag &= uxKey3.Text.Trim().Length == 5;
            flag &= uxKey4.Text.Trim().Length == 5;
            flag &= uxKey5.Text.Trim().Length == 5;
        }
        uxActivate.Enabled = flag;
    }

    /// <summary>
    /// Handles the event of the license file text changing
    /// </summary>
    private void HandleLicenseFileTextChanged(object sender, EventArgs e)
    {
        UpdateUI();
    }

    /// <summary>
    /// Handles the event of the key choice check state changing
    /// </summary>
    private void HandleKeyChoiceCheckChanged(object sender, EventArgs e)
    {
        UpdateUI();
    }

    /// <summary>
    /// Handles the event of the license file check state changing
    /// </summary>
    private void HandleLicenseFileCheckChanged(object sender, EventArgs e)
    {
        UpdateUI();
    }

    /// <summary>
    /// Handles the event of a key field text changing.
    /// </summary>
    private void HandleKeyTextChanged(object sender, EventArgs e)
    {
        UpdateUI();
        if (sender is TextBox textBox)
        {
            // Replacing the text with its upper-case form would move the caret, so the selection
            // is saved first and restored afterwards.
            int selectionStart = textBox.SelectionStart;
            int selectionLength = textBox.SelectionLength;
            textBox.Text = textBox.Text.ToUpperInvariant();
            textBox.SelectionStart = selectionStart;
            textBox.SelectionLength = selectionLength;
            // When the caret reaches the box's MaxLength, focus moves to the next tab stop, so a
            // full key can be typed without pressing Tab.
            if (selectionStart == textBox.MaxLength)
            {
                SelectNextControl(textBox, forward: true, tabStopOnly: true, nested: false, wrap: false);
            }
        }
    }

    private void uxCancel_Click(object sender, EventArgs e)
    {
        // Uses the same path as Escape: the dialog closes only when no worker is running.
        HandleCancelPressed();
    }
}
