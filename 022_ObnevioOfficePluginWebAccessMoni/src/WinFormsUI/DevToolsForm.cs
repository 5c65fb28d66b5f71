/*
 * Debug window that mirrors the application's log and lets a developer trigger features by hand.
 * The constructor subscribes to the shared logger's OnLog event, so every message logged anywhere,
 * including the results these handlers log, is appended to the output box; Dispose removes that
 * subscription. The buttons open toasts, message boxes and check-in/out dialogs, call the first
 * cached SOAP client, send a download command over the named pipe, and write the preview flag and
 * refresh requests back to the main app through IApp.
 */
using Obnevio.OfficePlugin.WebAccess.Monitor.Properties;
using Newtonsoft.Json;
using System;
using System.Linq;


namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
  /// <summary>
  /// Represents a dev tools form for debugging and testing purpose.
  /// </summary>
  public partial class DevToolsForm : FormBase
  {
    private ILogger _logger;

    private IApp _mainForm;

    public DevToolsForm(IApp mainForm)
    {
      _mainForm = mainForm;
      // A null Logger is rejected here, before any control is created.
      _logger = mainForm.Logger ?? throw new ArgumentNullException(nameof(mainForm.Logger));
      _logger.OnLog += Logger_OnLog;

      InitializeComponent();

      Text = AccessibleName = Resources.DevTools + " - " + NoTranslateResources.Obnevio_Office_Integration;

      textBoxOutput.Text = $"Click on About box version text 7 times to reopen this window.{Environment.NewLine}";

      // Setting Checked to true raises CheckedChanged, which writes the same value back to the
      // main app.
      checkBoxPreviewFeatures.Checked = mainForm.IsPreviewFeaturesEnabled;
    }

    private void Logger_OnLog(object? sender, OnLogEventArgs e)
    {
      // Caps the log: past 500 lines (0x1F4) the oldest 250 (0xFA) are dropped, so 501 lines
      // become 251 before the new entry is appended.
      if (textBoxOutput.Lines.Length > 0x1F4)
      {
        textBoxOutput.Lines = textBoxOutput.Lines.Skip(0xFA).ToArray();
      }

      // "hh" is a 12-hour clock with no AM/PM marker, so morning and evening times look the same.
      string logEvent = $"{DateTime.Now:hh:mm:ss} - {e.Level}: {e.Message}{Environment.NewLine}";
      textBoxOutput.AppendText(logEvent);
    }

    private void buttonClearLog_Click(object sender, EventArgs e)
    {
      textBoxOutput.Text = null;
    }

    private void buttonExit_Click(object sender, EventArgs e)
    {
      System.Windows.Forms.Application.Exit();
    }

    private void buttonNotifyInfo_Click(object sender, EventArgs e)
    {
      // Multi-line Info toast with no cancel callback, no progress bar and a five-second TimeSpan.
      ToastForm.Show(
        "This is a test for INFO notification message that is a very very very very long first line.\r\n" +
        "This is Line 2\r\n" +
        "Line 3",
           InformationLevel.Info,
           null,
           false,
           TimeSpan.FromSeconds(5));
      _logger.LogInfo("Testing Toast Notification buttonNotifyInfo_Click.");
    }

    private void buttonNotifyWarn_Click(object sender, EventArgs e)
    {
      // Warn toast whose cancel callback logs a message; it shows a progress bar that is set to
      // 50%.
      ToastForm.Show(
        "This is a test WARNING notification message.",
           InformationLevel.Warn,
           () =>
           {
             _logger.LogInfo("Testing Toast Notification: Cancel button clicked.");
           },
           showProgress: true).SetProgressBarPercent(50);
      _logger.LogInfo("Testing Toast Notification buttonNotifyWarn_Click.");
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Detaches from the shared logger so later log events no longer reach this form's text
        // box.
        _logger.OnLog -= Logger_OnLog;
        components?.Dispose();
      }
      base.Dispose(disposing);
    }

    private void button_CheckOutForm_Click(object sender, EventArgs e)
    {
      // The first argument is true here and false in the check-in handler; the dialog result and
      // entered comment are logged once the dialog closes.
      using (CheckInOutCommentForm form = new(true, "Document name "))
      {
        var res = form.ShowDialog(this);
        _logger.LogInfo($"{nameof(CheckInOutCommentForm)} DialogResult: {res}: {form.CheckInOutComment}");
      }
    }

    private void button_CheckInForm_Click(object sender, EventArgs e)
    {
      using (CheckInOutCommentForm form = new(false, "Document name that is very very very long with an added extension.xlsx"))
      {
        var res = form.ShowDialog(this);
        _logger.LogInfo($"{nameof(CheckInOutCommentForm)} DialogResult: {res}: {form.CheckInOutComment}");
      }
    }

    private async void buttonWcAuthenticate_Click(object? sender, EventArgs e)
    {
      try
      {
        // First throws when ClientsCache is empty; that and any call failure end in the empty
        // catch, so nothing is logged.
        var res = await OfficeIntegrationServiceClient.ClientsCache.First().Value.AuthenticateAsync();
        _logger.LogInfo("Result: " + JsonConvert.SerializeObject(res, Formatting.Indented));
      }
      catch (Exception) { }
    }

    private async void buttonGetEntry1_Click(object sender, EventArgs e)
    {
      try
      {
        var res = await OfficeIntegrationServiceClient.ClientsCache.First().Value.GetEntryByIdAsync(1);
        _logger.LogInfo("Result: " + JsonConvert.SerializeObject(res, Formatting.Indented));
      }
      catch (Exception) { }
    }

    private void buttonOpenLocalDocumentsForm_Click(object sender, EventArgs e)
    {
      _mainForm.ShowDocumentStatusWindow();
    }

    private void buttonMsgBoxFormYesNo_Click(object sender, EventArgs e)
    {
      var res = MsgBoxForm.ShowYesNoModal("This is a caption containing" + Environment.NewLine + "multiple lines of text.",
        Resources.Button_DeleteLocalFile,
        Resources.Button_KeepLocalFile);
      _logger.LogInfo($"{nameof(buttonMsgBoxFormYesNo_Click)} returned: {res}");
    }

    private void buttonMsgBoxFormOk_Click(object sender, EventArgs e)
    {
      var res = MsgBoxForm.ShowOkModal(
        $"{Resources.LocalCopyOfObnevioDocumentNotFoundOrCorrupted}{Environment.NewLine}" +
        $"Second lines of text.{Environment.NewLine}" +
        $"Third line of multiple lines of text.",
        Resources.Button_KeepLocalFile);
      _logger.LogInfo($"{nameof(buttonMsgBoxFormOk_Click)} returned: {res}");
    }

    private void buttonDisposeSoapClient_Click(object sender, EventArgs e)
    {
      try
      {
        OfficeIntegrationServiceClient.ClientsCache.First().Value.Dispose();
      }
      catch (Exception) { }
    }

    private void buttonAbout_Click(object? sender, EventArgs e)
    {
      _mainForm.ShowAboutWindow();
    }

    /// <summary>
    /// Same digit-only filter as the EntryID text box, applied to key presses while the button has
    /// focus.
    /// </summary>
    private void buttonDownloadAndCheckOut_KeyPress(object? sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar))
      {
        e.Handled = true;
      }
    }

    private async void buttonDownloadAndCheckOut_Click(object sender, EventArgs e)
    {
      // Only positive whole numbers go on: empty text, "0", non-digits or values too large for int
      // fail here and the click does nothing.
      if (int.TryParse(textBoxEntryID.Text, out int entryId) && entryId > 0)
      {
        try
        {
          // The request goes through the monitor's named pipe, built from the first cached
          // client's service URL; any failure, including an empty cache, is logged as a warning.
          await NamedPipeService.SendCommandToWebAccessMonitorNamedPipe(
            NamedPipeCommand.CreateCommand_DownloadAndCheckOut(OfficeIntegrationServiceClient.ClientsCache.First().Value.OfficeIntegrationServiceUrl,
            entryId,
            version: 0,
            false));
        }
        catch (Exception ex)
        {
          _logger.LogWarning("Error in buttonDownloadAndCheckOut_Click: " + ex.Message);
        }
      }
    }

    private void textBoxEntryID_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      // Control keys such as Backspace pass and other non-digits are blocked; pasted text is not
      // filtered here, so the click handler parses again.
      if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar))
      {
        e.Handled = true;
      }
    }

    private void checkBoxPreviewFeatures_CheckedChanged(object? sender, EventArgs e)
    {
      // Each toggle writes the new state straight to the main app.
      _mainForm.IsPreviewFeaturesEnabled = checkBoxPreviewFeatures.Checked;
    }

    private void buttonRefreshDocState_Click(object sender, EventArgs e)
    {
      _mainForm.LocalObnevioDocumentStateMonitor.Start_UpdatingLocalObnevioDocumentsState(false);
    }
  }
}
