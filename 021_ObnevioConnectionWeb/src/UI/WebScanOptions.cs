/*
 * Options page for the web connection: it fills its controls with timeout, tracing, trusted-domain
 * and internet-optimization values on load and writes them back when changes are applied. Timeout
 * and trace values go through WebAccessServiceBase getters and setters. The URL check, the domain
 * list and the optimization flag live in the user-scoped Settings, which OnApplyChanges saves.
 * Each control's change handler calls SetDirty, and checkbox handlers also enable the controls
 * they gate, so filling the controls in OnLoad sets their enabled state before IsDirty is cleared.
 */
using System;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Project;
using Obnevio.Connection.Web.Properties;

namespace Obnevio.Connection.Web.UI
{
  /// <summary>
  /// WebScanOptions
  /// </summary>
  public class WebScanOptions : OptionsPageBase
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.NumericUpDown uxTimeoutValue;
    private System.Windows.Forms.CheckBox uxTimeout;
    private System.Windows.Forms.CheckBox uxURLValidation;
    private System.Windows.Forms.TextBox uxURLHistory;
    private System.Windows.Forms.CheckBox uxTrace;
    private System.Windows.Forms.CheckBox uxTimers;
    private System.Windows.Forms.CheckBox uxScrub;
    private System.Windows.Forms.LinkLabel uxViewProperties;
    private System.Windows.Forms.Label label2;
    private CheckBox uxOptimizeForInternetConnections;

    public WebScanOptions()
    {
      InitializeComponent();

      // The using block disposes the icon, while the 16 by 16 bitmap made from it stays as the
      // page's image.
      using (System.Drawing.Icon icon = new System.Drawing.Icon(Resources.webaccess, 16, 16))
      {
        this.Image = icon.ToBitmap();
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      // Register controls with Help
      if (WebManager.IsStandardMode)
      {
        DordaRio.RegisterControl((Control)this, "_S_Web");
      }
      else
      {
        DordaRio.RegisterControl((Control)this, "_B_Web");
      }

      bool traceEnabled = false;
      bool traceTimers = false;
      bool scrubTraceData = false;
      // The three flags start false and are filled through ref parameters.
      WebAccessServiceBase.GetTraceProperties(ref traceEnabled, ref traceTimers, ref scrubTraceData);
      uxTrace.Checked = traceEnabled;
      uxTimers.Checked = traceTimers;
      uxScrub.Checked = scrubTraceData;

      int timeoutValue = WebAccessServiceBase.GetTimeout();
      // A timeout of 0 or less means no timeout. Checking uxTimeout here fires
      // HandleTimeoutCheckChanged, which enables the value box.
      uxTimeout.Checked = (timeoutValue > 0);
      if (timeoutValue > 0)
      {
        // The designer range is 1 to 50000, so a stored value such as 60000 first raises Maximum
        // to 60000; otherwise assigning Value would throw.
        if (uxTimeoutValue.Maximum < timeoutValue)
          uxTimeoutValue.Maximum = timeoutValue;

        try
        {
          // If this assignment fails, the error is reported through BaseProject.ShowErrorMessage
          // and loading carries on.
          uxTimeoutValue.Value = timeoutValue;
        }
        catch (Exception ex)
        {
          BaseProject.ShowErrorMessage("Web Service Timeout Value Error", ex, true);
        }
      }

      uxURLValidation.Checked = Obnevio.Connection.Web.Properties.Settings.Default.CheckTrustedDomains;
      // Lines needs a string array, so the StringCollection is copied into one of the same length,
      // and each domain becomes one line of the text box.
      string[] _URLHistory = new string[Obnevio.Connection.Web.Properties.Settings.Default.TrustedDomains.Count];
      Obnevio.Connection.Web.Properties.Settings.Default.TrustedDomains.CopyTo(_URLHistory, 0);
      uxURLHistory.Lines = _URLHistory;

      uxOptimizeForInternetConnections.Checked = Obnevio.Connection.Web.Properties.Settings.Default.OptimizeForInternetConnections;

      // This is cleared only after every control is filled, because those assignments fire the
      // change handlers that call SetDirty.
      base.IsDirty = false;
      base.OnLoad(e);
    }

    protected override void OnApplyChanges()
    {
      // When unchecked, 0 is written, the same value OnLoad reads as no timeout.
      if (uxTimeout.Checked)
      {
        WebAccessServiceBase.SetTimeout((int)uxTimeoutValue.Value);
      }
      else
      {
        WebAccessServiceBase.SetTimeout(0);
      }
      WebAccessServiceBase.SetTraceProperties(uxTrace.Checked, uxTimers.Checked, uxScrub.Checked);
      Obnevio.Connection.Web.Properties.Settings.Default.CheckTrustedDomains = uxURLValidation.Checked;
      // Clear followed by AddRange replaces the whole list with the text box lines, so every line
      // becomes an entry, blank lines included.
      Obnevio.Connection.Web.Properties.Settings.Default.TrustedDomains.Clear();
      Obnevio.Connection.Web.Properties.Settings.Default.TrustedDomains.AddRange(uxURLHistory.Lines);
      Obnevio.Connection.Web.Properties.Settings.Default.OptimizeForInternetConnections = uxOptimizeForInternetConnections.Checked;
      // This persists the user-scoped settings; the WebAccessServiceBase values were already
      // passed to their own setters above.
      Obnevio.Connection.Web.Properties.Settings.Default.Save();
      base.OnApplyChanges();
    }

    #region Delegates

    private void HandleTraceChecked(object sender, EventArgs e)
    {
      SetDirty();

      // The timer, scrub and view-connection controls can only be used while tracing is checked.
      uxViewProperties.Enabled = uxTrace.Checked;
      uxTimers.Enabled = uxTrace.Checked;
      uxScrub.Enabled = uxTrace.Checked;
    }

    private void HandleTraceTimersChecked(object sender, EventArgs e)
    {
      SetDirty();
    }

    private void HandleScrubTraceChecked(object sender, EventArgs e)
    {
      SetDirty();
    }

    private void HandleTimeoutCheckChanged(object sender, EventArgs e)
    {
      uxTimeoutValue.Enabled = uxTimeout.Checked;
      SetDirty();
    }

    private void HandleTimeoutValueChanged(object sender, EventArgs e)
    {
      SetDirty();
    }

    private void HandleURLValidationChecked(object sender, EventArgs e)
    {
      SetDirty();
      // The domain list can only be edited while URL validation is checked.
      uxURLHistory.Enabled = uxURLValidation.Checked;
    }

    private void HandleURLHistoryChanged(object sender, EventArgs e)
    {
      SetDirty();
    }

    private void HandleViewServicePropertiesClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        // The dialog is shown modally, and the using block disposes it after it closes. Any
        // exception appears in a message box titled with this page's Title.
        using (ServiceProperties form = new ServiceProperties())
        {
          form.Properties = new ServicePropertiesObject();
          form.ShowDialog(this);
        }
      }
      catch (Exception ex)
      {
        RtlMessageBox.ShowError(this, ex.Message, Title);
      }
    }

    private void HandleOptimizeForInternetConnectionChanged(object sender, EventArgs e)
    {
      SetDirty();
    }
    #endregion

    #region Overrides

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      DordaRio.ShowHelp(ScanningUserGuide.WebAccessOptions);
      // Marking the event handled stops it from also reaching parent controls.
      hevent.Handled = true;
    }

    #endregion

    #region Designer Methods

    /// <summary>
    /// Used by the Windows Form Designer.  
    /// Do not modify its contents.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Used by the Windows Form Designer.  
    /// Modifying the contents of this method is not recommended.
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.uxTimeoutValue = new System.Windows.Forms.NumericUpDown();
      this.uxTimeout = new System.Windows.Forms.CheckBox();
      this.uxURLValidation = new System.Windows.Forms.CheckBox();
      this.uxURLHistory = new System.Windows.Forms.TextBox();
      this.uxTrace = new System.Windows.Forms.CheckBox();
      this.uxTimers = new System.Windows.Forms.CheckBox();
      this.uxScrub = new System.Windows.Forms.CheckBox();
      this.uxViewProperties = new System.Windows.Forms.LinkLabel();
      this.label2 = new System.Windows.Forms.Label();
      this.uxOptimizeForInternetConnections = new System.Windows.Forms.CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.uxTimeoutValue)).BeginInit();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(90, 28);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(47, 13);
      this.label1.TabIndex = 7;
      this.label1.Text = global::Obnevio.Connection.Web.Resources.TAB_WEB_SECONDS;
      // 
      // uxTimeoutValue
      // 
      this.uxTimeoutValue.Enabled = false;
      this.uxTimeoutValue.Location = new System.Drawing.Point(23, 26);
      this.uxTimeoutValue.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            0});
      this.uxTimeoutValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.uxTimeoutValue.Name = "uxTimeoutValue";
      this.uxTimeoutValue.Size = new System.Drawing.Size(61, 20);
      this.uxTimeoutValue.TabIndex = 6;
      this.uxTimeoutValue.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
      this.uxTimeoutValue.ValueChanged += new System.EventHandler(this.HandleTimeoutValueChanged);
      // 
      // uxTimeout
      // 
      this.uxTimeout.AutoSize = true;
      this.uxTimeout.Location = new System.Drawing.Point(3, 3);
      this.uxTimeout.Name = "uxTimeout";
      this.uxTimeout.Size = new System.Drawing.Size(137, 17);
      this.uxTimeout.TabIndex = 5;
      this.uxTimeout.Text = global::Obnevio.Connection.Web.Resources.TAB_WEB_TIMEOUT_CHECK;
      this.uxTimeout.UseVisualStyleBackColor = true;
      this.uxTimeout.CheckedChanged += new System.EventHandler(this.HandleTimeoutCheckChanged);
      // 
      // uxURLValidation
      // 
      this.uxURLValidation.AutoSize = true;
      this.uxURLValidation.Location = new System.Drawing.Point(3, 52);
      this.uxURLValidation.Name = "uxURLValidation";
      this.uxURLValidation.Size = new System.Drawing.Size(136, 17);
      this.uxURLValidation.TabIndex = 4;
      this.uxURLValidation.Text = global::Obnevio.Connection.Web.Resources.TAB_WEB_URL_VALIDATION;
      this.uxURLValidation.UseVisualStyleBackColor = true;
      this.uxURLValidation.CheckedChanged += new System.EventHandler(this.HandleURLValidationChecked);
      // 
      // uxURLHistory
      // 
      this.uxURLHistory.AcceptsReturn = true;
      this.uxURLHistory.AcceptsTab = true;
      this.uxURLHistory.Enabled = false;
      this.uxURLHistory.Location = new System.Drawing.Point(22, 75);
      this.uxURLHistory.Multiline = true;
      this.uxURLHistory.Name = "uxURLHistory";
      this.uxURLHistory.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.uxURLHistory.Size = new System.Drawing.Size(369, 62);
      this.uxURLHistory.TabIndex = 8;
      this.uxURLHistory.TextChanged += new System.EventHandler(this.HandleURLHistoryChanged);
      // 
      // uxTrace
      // 
      this.uxTrace.AutoSize = true;
      this.uxTrace.Location = new System.Drawing.Point(3, 143);
      this.uxTrace.Name = "uxTrace";
      this.uxTrace.Size = new System.Drawing.Size(102, 17);
      this.uxTrace.TabIndex = 9;
      this.uxTrace.Text = global::Obnevio.Connection.Web.Resources.TAB_WEB_ENABLE_TRACING;
      this.uxTrace.UseVisualStyleBackColor = true;
      this.uxTrace.CheckedChanged += new System.EventHandler(this.HandleTraceChecked);
      // 
      // uxTimers
      // 
      this.uxTimers.AutoSize = true;
      this.uxTimers.Enabled = false;
      this.uxTimers.Location = new System.Drawing.Point(22, 166);
      this.uxTimers.Name = "uxTimers";
      this.uxTimers.Size = new System.Drawing.Size(124, 17);
      this.uxTimers.TabIndex = 10;
      this.uxTimers.Text = global::Obnevio.Connection.Web.Resources.TAB_WEB_PERFORMANCE_TIMERS;
      this.uxTimers.UseVisualStyleBackColor = true;
      this.uxTimers.CheckedChanged += new System.EventHandler(this.HandleTraceTimersChecked);
      // 
      // uxScrub
      // 
      this.uxScrub.AutoSize = true;
      this.uxScrub.Enabled = false;
      this.uxScrub.Location = new System.Drawing.Point(22, 189);
      this.uxScrub.Name = "uxScrub";
      this.uxScrub.Size = new System.Drawing.Size(120, 17);
      this.uxScrub.TabIndex = 11;
      this.uxScrub.Text = global::Obnevio.Connection.Web.Resources.TAB_WEB_HIDE_SENSITIVE_DATA;
      this.uxScrub.UseVisualStyleBackColor = true;
      this.uxScrub.CheckedChanged += new System.EventHandler(this.HandleScrubTraceChecked);
      // 
      // uxViewProperties
      // 
      this.uxViewProperties.AutoSize = true;
      this.uxViewProperties.Enabled = false;
      this.uxViewProperties.Location = new System.Drawing.Point(20, 209);
      this.uxViewProperties.Name = "uxViewProperties";
      this.uxViewProperties.Size = new System.Drawing.Size(142, 13);
      this.uxViewProperties.TabIndex = 12;
      this.uxViewProperties.TabStop = true;
      this.uxViewProperties.Text = global::Obnevio.Connection.Web.Resources.TAB_WEB_VIEW_CONNECTION_INFO;
      this.uxViewProperties.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleViewServicePropertiesClicked);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(3, 254);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(194, 13);
      this.label2.TabIndex = 13;
      this.label2.Text = global::Obnevio.Connection.Web.Resources.TAB_WEB_REQUIRE_RESTARTING;
      // 
      // uxOptimizeForInternetConnections
      // 
      this.uxOptimizeForInternetConnections.AutoSize = true;
      this.uxOptimizeForInternetConnections.Location = new System.Drawing.Point(4, 229);
      this.uxOptimizeForInternetConnections.Name = "uxOptimizeForInternetConnections";
      this.uxOptimizeForInternetConnections.Size = new System.Drawing.Size(180, 17);
      this.uxOptimizeForInternetConnections.TabIndex = 14;
      this.uxOptimizeForInternetConnections.Text = global::Obnevio.Connection.Web.Resources.TAB_WEB_OPTIMIZE_INTERNET;
      this.uxOptimizeForInternetConnections.UseVisualStyleBackColor = true;
      this.uxOptimizeForInternetConnections.CheckedChanged += new System.EventHandler(this.HandleOptimizeForInternetConnectionChanged);
      // 
      // WebScanOptions
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.uxOptimizeForInternetConnections);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.uxViewProperties);
      this.Controls.Add(this.uxScrub);
      this.Controls.Add(this.uxTimers);
      this.Controls.Add(this.uxTrace);
      this.Controls.Add(this.uxURLHistory);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.uxTimeoutValue);
      this.Controls.Add(this.uxTimeout);
      this.Controls.Add(this.uxURLValidation);
      this.Name = "WebScanOptions";
      this.Title = global::Obnevio.Connection.Web.Resources.TAB_WEB;
      ((System.ComponentModel.ISupportInitialize)(this.uxTimeoutValue)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
