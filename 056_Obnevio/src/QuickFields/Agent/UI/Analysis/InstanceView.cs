/*
 * Shows one run of a schedule in an analysis tab. Two delay-loaded combo boxes pick a schedule and
 * then one of its instances, and the chosen instance fills five areas: a results list, an event
 * grid and three text logs. An instance can also be passed to the constructor, in which case
 * OnLoad loads it. LoadLog runs on a thread-pool worker, fetches each part from the
 * SessionAnalysis according to the instance's flags, and hands data back to the UI thread through
 * BeginInvoke or through the Invoke-marshalling error and progress methods. TurnOnLoadingPanels
 * runs before every load so that each loader can later remove its overlay or reuse it for a
 * nothing-found or error display. When loading ends, StartTimer arms a timer whose tick hides the
 * progress display and re-enables the selectors.
 */
using Obnevio.QuickFields.Agent.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Agent.UI.Analysis
{
  /// <summary>
  /// A tab page that can display an both a schedule and an instance run.
  /// </summary>
  public class InstanceView : AnalysisTabPage
  {
    /// <summary>
    /// Listens to the timer ticked events.
    /// </summary>
    /// <param name="sender">The timer tick raised this event.</param>
    /// <param name="e">The arguments of the event.</param>
    private void HandleTimerTicked(object sender, EventArgs e)
    {
      // Disabling the timer on its first tick means each StartTimer call gives exactly one tick,
      // 500 ms after loading ends, so the final status message stays visible for that long.
      timer.Enabled = false;
      uxLoading.Visible = false;
      uxLoadProgress.Visible = false;
      // TurnOnLoadingPanels disabled both selectors; they come back only when the analysis has a
      // Reference, the same test the constructor and HandleScheduleChanged use.
      uxInstance.Enabled = analysis.Reference != null;
      uxSchedule.Enabled = analysis.Reference != null;
    }

    /// <summary>
    /// Updates the UI to refresh the list of instances for the selected schedule.
    /// </summary>
    private void RefreshInstances()
    {
      // Only clears the IsDataLoaded flag of the instance combo box; no items are removed and
      // nothing is fetched in this method.
      uxInstance.IsDataLoaded = false;
    }

    /// <summary>
    /// Turns on all the loading panels in the UI.
    /// </summary>
    private void TurnOnLoadingPanels()
    {
      // The selectors stay disabled while a load runs, so a second LoadLog cannot be started
      // against the same panels; HandleTimerTicked enables them again.
      uxInstance.Enabled = false;
      uxSchedule.Enabled = false;

      // Each of the five areas follows the same pattern: attach its LoadingPanel, clear any error
      // left from an earlier load, dock it to fill, bring it in front of the real content, then
      // show the loading image. LoadResultItems, LoadText or LoadItems removes the panel again
      // once data arrives.
      uxResultsPanel.Controls.Add(resultsLoadingPanel);
      resultsLoadingPanel.SetError(null);
      resultsLoadingPanel.Dock = DockStyle.Fill;
      resultsLoadingPanel.Visible = true;
      resultsLoadingPanel.BringToFront();
      // Only the results overlay uses the small picture and the loadingResults image; the other
      // four use SetLargePictureVisible with loadingLogs.
      resultsLoadingPanel.SetSmallPicture(loadingResults, Resources.Loading);

      uxOutputLogTab.Controls.Add(logLoadingPanel);
      logLoadingPanel.SetError(null);
      logLoadingPanel.Dock = DockStyle.Fill;
      logLoadingPanel.Visible = true;
      logLoadingPanel.BringToFront();
      logLoadingPanel.SetLargePictureVisible(loadingLogs, Resources.Loading);

      uxSummaryPage.Controls.Add(summaryLoadingPanel);
      summaryLoadingPanel.SetError(null);
      summaryLoadingPanel.Dock = DockStyle.Fill;
      summaryLoadingPanel.Visible = true;
      summaryLoadingPanel.BringToFront();
      summaryLoadingPanel.SetLargePictureVisible(loadingLogs, Resources.Loading);

      uxMonitorLog.Controls.Add(eventsLoadingPanel);
      eventsLoadingPanel.SetError(null);
      // The filter toolbar is hidden during loading and is shown again only by LoadItems when
      // there are rows to filter.
      uxEventsToolStrip.Visible = false;
      eventsLoadingPanel.Dock = DockStyle.Fill;
      eventsLoadingPanel.Visible = true;
      eventsLoadingPanel.BringToFront();
      eventsLoadingPanel.SetLargePictureVisible(loadingLogs, Resources.Loading);

      uxErrorsTab.Controls.Add(errorLoadingPanel);
      errorLoadingPanel.SetError(null);
      errorLoadingPanel.Dock = DockStyle.Fill;
      errorLoadingPanel.Visible = true;
      errorLoadingPanel.BringToFront();
      errorLoadingPanel.SetLargePictureVisible(loadingLogs, Resources.Loading);
    }

    /// <summary>
    /// Releases the resources used by this control.
    /// </summary>
    /// <param name="disposing">True to release both managed and unmanaged resources; 
    /// false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
      // Only the designer container depends on disposing; the icons and bitmaps below are released
      // on either path.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      // Each image is disposed and its field set to null, so a second Dispose call skips it. The
      // toolbar button images are separate bitmaps made from these icons in the constructor, so
      // they are disposed on their own.
      if (errorIcon != null)
      {
        errorIcon.Dispose();
        errorIcon = null;
      }
      if (infoIcon != null)
      {
        infoIcon.Dispose();
        infoIcon = null;
      }
      if (diagIcon != null)
      {
        diagIcon.Dispose();
        diagIcon = null;
      }
      if (uxViewErrors != null && uxViewErrors.Image != null)
      {
        uxViewErrors.Image.Dispose();
        uxViewErrors.Image = null;
      }
      if (uxViewInformation.Image != null)
      {
        uxViewInformation.Image.Dispose();
        uxViewInformation.Image = null;
      }
      if (uxViewDiagnostic.Image != null)
      {
        uxViewDiagnostic.Image.Dispose();
        uxViewDiagnostic.Image = null;
      }
      if (nothingToLoad != null)
      {
        nothingToLoad.Dispose();
        nothingToLoad = null;
      }
      base.Dispose(disposing);
    }

    #region Initialization code

    /// <summary>
    /// Creates a new default instance of InstanceView
    /// </summary>
    /// <param name="analysis">The session analysis parent of this window.</param>
    internal InstanceView(SessionAnalysis analysis) : this(analysis, false) { }

    /// <summary>
    /// Creates a new default instance of InstanceView
    /// </summary>
    /// <param name="analysis">The session analysis parent of this window.</param>
    /// <param name="allowRemove">True if this view can have its tab closed by the user; 
    /// false otherwise.</param>
    internal InstanceView(SessionAnalysis analysis, bool allowRemove) : this(analysis, allowRemove, null, null) { }

    /// <summary>
    /// Initializes a new default instance of InstanceView. This constructor is intended
    /// to be accessed by derived classes.
    /// </summary>
    /// <param name="analysis">The session analysis parent of this window.</param>
    /// <param name="allowRemove">True if this view can have its tab closed by the user; 
    /// false otherwise.</param>
    /// <param name="schedule">Specifies the schedule that defines the instance given, when
    /// it is null the user can choose from a list of schedules. This will not redirect the
    /// instance to a new schedule.</param>
    /// <param name="details">The instance to load into this window. If the instance is null,
    /// the user can select an instance from a list.</param>
    internal InstanceView(SessionAnalysis analysis, bool allowRemove, Schedule schedule, InstanceDetails details)
    {
      this.InitializeComponent();

      // Swaps in the nested renderer so the events toolbar is drawn without rounded edges.
      uxEventsToolStrip.Renderer = new ToolStripRenderer();
      this.analysis = analysis;
      // Button1 gets the remove image and HandleRemoveClicked, with allowRemove passed for both
      // boolean settings; the PrintButtonEnabled property later works on this same Button1.
      SetButtonProperties(AnalysisTabPageButton.Button1, allowRemove, allowRemove, Resources.Analysis_Remove, HandleRemoveClicked);

      // The 16x16 icons are kept as fields because LoadLog places them in the type column of each
      // event row; bitmap copies of them serve as the toolbar filter images.
      this.errorIcon = new Icon(Resources.ErrorTabIcon, 16, 16);
      this.infoIcon = new Icon(Resources.InformationTabIcon, 16, 16);
      this.diagIcon = new Icon(Resources.DiagnosticTabIcon, 16, 16);
      this.uxViewErrors.Image = this.errorIcon.ToBitmap();
      this.uxViewInformation.Image = this.infoIcon.ToBitmap();
      this.uxViewDiagnostic.Image = this.diagIcon.ToBitmap();

      // The timer is not started here; StartTimer enables it at the end of each LoadLog run.
      timer.Tick += HandleTimerTicked;
      timer.Interval = 500;

      // A given schedule becomes the only entry in the list and is preselected, so it shows before
      // any delay load runs.
      if (schedule != null)
      {
        Display<Schedule> scheduleDisplay = new Display<Schedule>(schedule, schedule.name);
        this.uxSchedule.Items.Add(scheduleDisplay);
        this.uxSchedule.SelectedIndex = 0;
      }
      // An instance without an id is ignored and left for the user to pick. Otherwise it is
      // labelled with its local start time and becomes currentInstance, which makes OnLoad start
      // loading it.
      if (details != null && !string.IsNullOrEmpty(details.instanceId))
      {
        Display<InstanceDetails> instanceDate = new Display<InstanceDetails>(details,
            details.startTime.ToLocalTime().ToString(CultureInfo.CurrentCulture));
        this.uxInstance.Items.Add(instanceDate);
        this.uxInstance.SelectedIndex = 0;
        currentInstance = details;
      }

      // ToBitmap produces an independent bitmap, so the temporary 48x48 icon can be disposed at
      // once while the bitmap lives until Dispose.
      using (Icon nothingIcon = new Icon(Resources.NothingToLoadIcon, 48, 48))
      {
        this.nothingToLoad = nothingIcon.ToBitmap();
      }
      this.loadingResults = Resources.ResultsLoadingPanelIcon;
      this.loadingLogs = Resources.LogsLoadingPanelIcon;
      // Without a Reference the schedule selector starts disabled.
      this.uxSchedule.Enabled = this.analysis.Reference != null;
    }

    /// <summary>
    /// Creates a new default instance of InstanceView.
    /// Needed to preserve design-time compatibility.
    /// </summary>
    private InstanceView()
    {
      // Leaves analysis null and creates no icons, so only the designer uses this path.
      this.InitializeComponent();
    }

    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstanceView));
      this.uxGeneralContent = new global::Obnevio.UI.RtlPanel();
      this.uxResultsLabel = new System.Windows.Forms.Label();
      this.uxResultsPanel = new System.Windows.Forms.Panel();
      this.uxResultsView = new System.Windows.Forms.ListView();
      this.uxNameColumn = new System.Windows.Forms.ColumnHeader();
      this.uxValueColumn = new System.Windows.Forms.ColumnHeader();
      this.uxInstancePanel = new global::Obnevio.UI.RtlPanel();
      this.uxInstanceTab = new System.Windows.Forms.TabControl();
      this.uxMonitorLog = new global::Obnevio.UI.RtlTabPage();
      this.uxEventsToolStrip = new System.Windows.Forms.ToolStrip();
      this.uxViewErrors = new System.Windows.Forms.ToolStripButton();
      this.uxSeparator = new System.Windows.Forms.ToolStripSeparator();
      this.uxViewInformation = new System.Windows.Forms.ToolStripButton();
      this.uxSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.uxViewDiagnostic = new System.Windows.Forms.ToolStripButton();
      this.uxMonitorItems = new System.Windows.Forms.DataGridView();
      this.uxMessageNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.uxMessageType = new System.Windows.Forms.DataGridViewImageColumn();
      this.uxMessageTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.uxMessageText = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.uxSummaryPage = new global::Obnevio.UI.RtlTabPage();
      this.uxSummariesLog = new System.Windows.Forms.TextBox();
      this.uxOutputLogTab = new global::Obnevio.UI.RtlTabPage();
      this.uxOutputLog = new System.Windows.Forms.TextBox();
      this.uxErrorsTab = new global::Obnevio.UI.RtlTabPage();
      this.uxErrorsLog = new System.Windows.Forms.TextBox();
      this.uxInstanceLabel = new System.Windows.Forms.Label();
      this.uxInstance = new ComboBoxEx();
      this.uxScheduleLabel = new System.Windows.Forms.Label();
      this.uxSchedule = new ComboBoxEx();
      this.uxLoading = new System.Windows.Forms.Label();
      this.uxLoadProgress = new System.Windows.Forms.ProgressBar();
      this.uxGeneralContent.SuspendLayout();
      this.uxResultsPanel.SuspendLayout();
      this.uxInstancePanel.SuspendLayout();
      this.uxInstanceTab.SuspendLayout();
      this.uxMonitorLog.SuspendLayout();
      this.uxEventsToolStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.uxMonitorItems)).BeginInit();
      this.uxSummaryPage.SuspendLayout();
      this.uxOutputLogTab.SuspendLayout();
      this.uxErrorsTab.SuspendLayout();
      this.SuspendLayout();
      // 
      // uxGeneralContent
      // 
      resources.ApplyResources(this.uxGeneralContent, "uxGeneralContent");
      this.uxGeneralContent.Controls.Add(this.uxResultsLabel);
      this.uxGeneralContent.Controls.Add(this.uxResultsPanel);
      this.uxGeneralContent.Controls.Add(this.uxInstancePanel);
      this.uxGeneralContent.Controls.Add(this.uxInstanceLabel);
      this.uxGeneralContent.Controls.Add(this.uxInstance);
      this.uxGeneralContent.Controls.Add(this.uxScheduleLabel);
      this.uxGeneralContent.Controls.Add(this.uxSchedule);
      this.uxGeneralContent.Name = "uxGeneralContent";
      this.uxGeneralContent.RightToLeftLayout = false;
      // 
      // uxResultsLabel
      // 
      resources.ApplyResources(this.uxResultsLabel, "uxResultsLabel");
      this.uxResultsLabel.Name = "uxResultsLabel";
      // 
      // uxResultsPanel
      // 
      resources.ApplyResources(this.uxResultsPanel, "uxResultsPanel");
      this.uxResultsPanel.Controls.Add(this.uxResultsView);
      this.uxResultsPanel.Name = "uxResultsPanel";
      // 
      // uxResultsView
      // 
      resources.ApplyResources(this.uxResultsView, "uxResultsView");
      this.uxResultsView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.uxNameColumn,
            this.uxValueColumn});
      this.uxResultsView.FullRowSelect = true;
      this.uxResultsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.uxResultsView.Name = "uxResultsView";
      this.uxResultsView.UseCompatibleStateImageBehavior = false;
      this.uxResultsView.View = System.Windows.Forms.View.Details;
      // 
      // uxNameColumn
      // 
      resources.ApplyResources(this.uxNameColumn, "uxNameColumn");
      // 
      // uxValueColumn
      // 
      resources.ApplyResources(this.uxValueColumn, "uxValueColumn");
      // 
      // uxInstancePanel
      // 
      resources.ApplyResources(this.uxInstancePanel, "uxInstancePanel");
      this.uxInstancePanel.Controls.Add(this.uxInstanceTab);
      this.uxInstancePanel.Name = "uxInstancePanel";
      this.uxInstancePanel.RightToLeftLayout = false;
      // 
      // uxInstanceTab
      // 
      resources.ApplyResources(this.uxInstanceTab, "uxInstanceTab");
      this.uxInstanceTab.Controls.Add(this.uxMonitorLog);
      this.uxInstanceTab.Controls.Add(this.uxSummaryPage);
      this.uxInstanceTab.Controls.Add(this.uxOutputLogTab);
      this.uxInstanceTab.Controls.Add(this.uxErrorsTab);
      this.uxInstanceTab.Name = "uxInstanceTab";
      this.uxInstanceTab.SelectedIndex = 0;
      // 
      // uxMonitorLog
      // 
      this.uxMonitorLog.Controls.Add(this.uxEventsToolStrip);
      this.uxMonitorLog.Controls.Add(this.uxMonitorItems);
      resources.ApplyResources(this.uxMonitorLog, "uxMonitorLog");
      this.uxMonitorLog.Name = "uxMonitorLog";
      this.uxMonitorLog.RightToLeftLayout = false;
      this.uxMonitorLog.UseVisualStyleBackColor = true;
      // 
      // uxEventsToolStrip
      // 
      this.uxEventsToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.uxEventsToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxViewErrors,
            this.uxSeparator,
            this.uxViewInformation,
            this.uxSeparator2,
            this.uxViewDiagnostic});
      resources.ApplyResources(this.uxEventsToolStrip, "uxEventsToolStrip");
      this.uxEventsToolStrip.Name = "uxEventsToolStrip";
      // 
      // uxViewErrors
      // 
      this.uxViewErrors.Checked = true;
      this.uxViewErrors.CheckOnClick = true;
      this.uxViewErrors.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.uxViewErrors, "uxViewErrors");
      this.uxViewErrors.Name = "uxViewErrors";
      this.uxViewErrors.CheckedChanged += new System.EventHandler(this.HandleViewFilterCheckChanged);
      // 
      // uxSeparator
      // 
      this.uxSeparator.Name = "uxSeparator";
      resources.ApplyResources(this.uxSeparator, "uxSeparator");
      // 
      // uxViewInformation
      // 
      this.uxViewInformation.Checked = true;
      this.uxViewInformation.CheckOnClick = true;
      this.uxViewInformation.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.uxViewInformation, "uxViewInformation");
      this.uxViewInformation.Name = "uxViewInformation";
      this.uxViewInformation.CheckedChanged += new System.EventHandler(this.HandleViewFilterCheckChanged);
      // 
      // uxSeparator2
      // 
      this.uxSeparator2.Name = "uxSeparator2";
      resources.ApplyResources(this.uxSeparator2, "uxSeparator2");
      // 
      // uxViewDiagnostic
      // 
      this.uxViewDiagnostic.CheckOnClick = true;
      resources.ApplyResources(this.uxViewDiagnostic, "uxViewDiagnostic");
      this.uxViewDiagnostic.Name = "uxViewDiagnostic";
      this.uxViewDiagnostic.CheckedChanged += new System.EventHandler(this.HandleViewFilterCheckChanged);
      // 
      // uxMonitorItems
      // 
      this.uxMonitorItems.AllowUserToAddRows = false;
      this.uxMonitorItems.AllowUserToDeleteRows = false;
      this.uxMonitorItems.AllowUserToResizeRows = false;
      resources.ApplyResources(this.uxMonitorItems, "uxMonitorItems");
      this.uxMonitorItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.uxMonitorItems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxMessageNumber,
            this.uxMessageType,
            this.uxMessageTime,
            this.uxMessageText});
      this.uxMonitorItems.MultiSelect = false;
      this.uxMonitorItems.Name = "uxMonitorItems";
      this.uxMonitorItems.ReadOnly = true;
      this.uxMonitorItems.RowHeadersVisible = false;
      this.uxMonitorItems.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      // 
      // uxMessageNumber
      // 
      this.uxMessageNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
      resources.ApplyResources(this.uxMessageNumber, "uxMessageNumber");
      this.uxMessageNumber.Name = "uxMessageNumber";
      this.uxMessageNumber.ReadOnly = true;
      // 
      // uxMessageType
      // 
      this.uxMessageType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
      resources.ApplyResources(this.uxMessageType, "uxMessageType");
      this.uxMessageType.Name = "uxMessageType";
      this.uxMessageType.ReadOnly = true;
      // 
      // uxMessageTime
      // 
      this.uxMessageTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
      resources.ApplyResources(this.uxMessageTime, "uxMessageTime");
      this.uxMessageTime.Name = "uxMessageTime";
      this.uxMessageTime.ReadOnly = true;
      // 
      // uxMessageText
      // 
      this.uxMessageText.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.uxMessageText, "uxMessageText");
      this.uxMessageText.Name = "uxMessageText";
      this.uxMessageText.ReadOnly = true;
      // 
      // uxSummaryPage
      // 
      this.uxSummaryPage.Controls.Add(this.uxSummariesLog);
      resources.ApplyResources(this.uxSummaryPage, "uxSummaryPage");
      this.uxSummaryPage.Name = "uxSummaryPage";
      this.uxSummaryPage.RightToLeftLayout = false;
      this.uxSummaryPage.UseVisualStyleBackColor = true;
      // 
      // uxSummariesLog
      // 
      resources.ApplyResources(this.uxSummariesLog, "uxSummariesLog");
      this.uxSummariesLog.Name = "uxSummariesLog";
      this.uxSummariesLog.ReadOnly = true;
      // 
      // uxOutputLogTab
      // 
      this.uxOutputLogTab.Controls.Add(this.uxOutputLog);
      resources.ApplyResources(this.uxOutputLogTab, "uxOutputLogTab");
      this.uxOutputLogTab.Name = "uxOutputLogTab";
      this.uxOutputLogTab.RightToLeftLayout = false;
      this.uxOutputLogTab.UseVisualStyleBackColor = true;
      // 
      // uxOutputLog
      // 
      resources.ApplyResources(this.uxOutputLog, "uxOutputLog");
      this.uxOutputLog.Name = "uxOutputLog";
      this.uxOutputLog.ReadOnly = true;
      // 
      // uxErrorsTab
      // 
      this.uxErrorsTab.Controls.Add(this.uxErrorsLog);
      resources.ApplyResources(this.uxErrorsTab, "uxErrorsTab");
      this.uxErrorsTab.Name = "uxErrorsTab";
      this.uxErrorsTab.RightToLeftLayout = false;
      this.uxErrorsTab.UseVisualStyleBackColor = true;
      // 
      // uxErrorsLog
      // 
      resources.ApplyResources(this.uxErrorsLog, "uxErrorsLog");
      this.uxErrorsLog.Name = "uxErrorsLog";
      this.uxErrorsLog.ReadOnly = true;
      // 
      // uxInstanceLabel
      // 
      resources.ApplyResources(this.uxInstanceLabel, "uxInstanceLabel");
      this.uxInstanceLabel.Name = "uxInstanceLabel";
      // 
      // uxInstance
      // 
      this.uxInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this.uxInstance, "uxInstance");
      this.uxInstance.FormattingEnabled = true;
      this.uxInstance.IsDataLoaded = false;
      this.uxInstance.Name = "uxInstance";
      this.uxInstance.ShouldDelayLoad = true;
      this.uxInstance.ShowMessageBoxOnDelayLoadError = true;
      this.uxInstance.UserDelayLoadData = null;
      this.uxInstance.SelectedIndexChanged += new System.EventHandler(this.HandleInstanceSelected);
      this.uxInstance.DelayLoadData += new System.EventHandler<ComboBoxEx.DelayLoadEventArgs>(this.HandleInstancesRequested);
      // 
      // uxScheduleLabel
      // 
      resources.ApplyResources(this.uxScheduleLabel, "uxScheduleLabel");
      this.uxScheduleLabel.Name = "uxScheduleLabel";
      // 
      // uxSchedule
      // 
      this.uxSchedule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.uxSchedule.FormattingEnabled = true;
      resources.ApplyResources(this.uxSchedule, "uxSchedule");
      this.uxSchedule.IsDataLoaded = false;
      this.uxSchedule.Name = "uxSchedule";
      this.uxSchedule.ShouldDelayLoad = true;
      this.uxSchedule.ShowMessageBoxOnDelayLoadError = true;
      this.uxSchedule.UserDelayLoadData = null;
      this.uxSchedule.SelectedIndexChanged += new System.EventHandler(this.HandleScheduleChanged);
      this.uxSchedule.DelayLoadData += new System.EventHandler<ComboBoxEx.DelayLoadEventArgs>(this.HandleSchedulesRequested);
      // 
      // uxLoading
      // 
      resources.ApplyResources(this.uxLoading, "uxLoading");
      this.uxLoading.Name = "uxLoading";
      // 
      // uxLoadProgress
      // 
      resources.ApplyResources(this.uxLoadProgress, "uxLoadProgress");
      this.uxLoadProgress.Name = "uxLoadProgress";
      // 
      // InstanceView
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.uxLoadProgress);
      this.Controls.Add(this.uxLoading);
      this.Controls.Add(this.uxGeneralContent);
      this.Name = "InstanceView";
      this.Controls.SetChildIndex(this.uxGeneralContent, 0);
      this.Controls.SetChildIndex(this.uxLoading, 0);
      this.Controls.SetChildIndex(this.uxLoadProgress, 0);
      this.uxGeneralContent.ResumeLayout(false);
      this.uxGeneralContent.PerformLayout();
      this.uxResultsPanel.ResumeLayout(false);
      this.uxInstancePanel.ResumeLayout(false);
      this.uxInstanceTab.ResumeLayout(false);
      this.uxMonitorLog.ResumeLayout(false);
      this.uxMonitorLog.PerformLayout();
      this.uxEventsToolStrip.ResumeLayout(false);
      this.uxEventsToolStrip.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.uxMonitorItems)).EndInit();
      this.uxSummaryPage.ResumeLayout(false);
      this.uxSummaryPage.PerformLayout();
      this.uxOutputLogTab.ResumeLayout(false);
      this.uxOutputLogTab.PerformLayout();
      this.uxErrorsTab.ResumeLayout(false);
      this.uxErrorsTab.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    #region Main Code

    /// <summary>
    /// Refreshes the list of instances when F5 is pressed.
    /// </summary>
    /// <param name="keyData">The key that was pressed.</param>
    /// <returns>True if the key was processed; false otherwise.</returns>
    protected override bool ProcessDialogKey(Keys keyData)
    {
      // F5 is consumed here and never reaches the base dialog-key handling; every other key falls
      // through.
      if (keyData == Keys.F5)
      {
        RefreshInstances();
        return true;
      }
      return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Starts loading the current instance, if one was given, when the control is loaded.
    /// </summary>
    /// <param name="e">The event arguments.</param>
    protected override void OnLoad(EventArgs e)
    {
      // Loading of a constructor-supplied instance waits until OnLoad because LoadLog returns at
      // once while IsHandleCreated is false, and it relies on BeginInvoke and Invoke.
      if (currentInstance != null)
      {
        TurnOnLoadingPanels();
        ThreadPool.QueueUserWorkItem(LoadLog, currentInstance);
      }
      base.OnLoad(e);
    }

    /// <summary>
    /// Helper renderer.
    /// Sets the roundedEdges property to false;
    /// </summary>
    private class ToolStripRenderer : ToolStripProfessionalRenderer
    {
      public ToolStripRenderer()
      {
        // Turns off the rounded toolbar corners that ToolStripProfessionalRenderer draws by
        // default.
        RoundedEdges = false;
      }
    }

    #region Selection and ComboBox Events

    /// <summary>
    /// Listens to the delay load events when the list of schedules is needed.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void HandleSchedulesRequested(object sender, ComboBoxEx.DelayLoadEventArgs e)
    {
      // Copies whatever GetSchedules returns into a list, then wraps each schedule with its name
      // as the display text for the delay-loaded combo box.
      List<Schedule> scheduleArray = new List<Schedule>(analysis.GetSchedules());
      foreach (Schedule schedule in scheduleArray)
      {
        Display<Schedule> scheduleDisplay = new Display<Schedule>(schedule, schedule.name);
        e.Add(scheduleDisplay);
      }
    }

    /// <summary>
    /// Listens to the delay load events when the list of instances is needed.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void HandleInstancesRequested(object sender,
        ComboBoxEx.DelayLoadEventArgs e)
    {
      // Instances are fetched for the schedule currently selected in the combo box, not for
      // currentSchedule; the two match once HandleScheduleChanged has run.
      List<InstanceDetails> instances = new List<InstanceDetails>(analysis.GetInstanceDetails(this.SelectedSchedule));

      foreach (InstanceDetails instance in instances)
      {
        // Null entries are skipped but still count toward instances.Count, so a list holding only
        // nulls shows neither items nor the instruction text.
        if (instance != null)
        {
          // The label is the start time converted to local time and formatted in the current
          // culture, the same format the constructor uses.
          string name = instance.startTime.ToLocalTime().ToString(CultureInfo.CurrentCulture);
          Display<InstanceDetails> instanceDisplay = new Display<InstanceDetails>(instance, name);
          e.Add(instanceDisplay);
        }
      }

      // An empty result sets the instruction text to the no-instances message instead of adding
      // items.
      if (instances.Count == 0)
      {
        e.InstructionText = Resources.NoInstancesFound;
      }
    }

    /// <summary>
    /// Listens to the selected-schedule changes.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void HandleScheduleChanged(object sender, EventArgs e)
    {
      Schedule schedule = this.SelectedSchedule;
      // Acts only on a real change to a non-null schedule; reselecting the same object leaves the
      // list and the loaded data alone.
      if (!object.ReferenceEquals(currentSchedule, schedule) && schedule != null)
      {
        currentSchedule = schedule;
        uxInstance.Enabled = analysis.Reference != null;
        // Marks the instance list as not loaded and empties it, so the next load asks
        // HandleInstancesRequested for the new schedule's instances.
        uxInstance.IsDataLoaded = false;
        uxInstance.Items.Clear();
        // If an instance is already shown, the list is loaded right away and the entry with the
        // same instanceId is reselected. Matching uses the id, not the object reference.
        if (currentInstance != null)
        {
          uxInstance.UpdateList();
          foreach (Display<InstanceDetails> d in uxInstance.Items)
          {
            if (d.Value.instanceId == currentInstance.instanceId)
            {
              uxInstance.SelectedItem = d;
              break;
            }
          }
        }
        // Clears the results list and the three text logs; the event grid is not touched here.
        uxResultsView.Items.Clear();
        uxOutputLog.Text = string.Empty;
        uxSummariesLog.Text = string.Empty;
        uxErrorsLog.Text = string.Empty;
      }
    }

    /// <summary>
    /// Listens to the selected-instance changes.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void HandleInstanceSelected(object sender, EventArgs e)
    {
      InstanceDetails instance = this.SelectedInstance;

      if (instance != null)
      {
        // Picking the same object again does not reload. A different object reloads even when its
        // instanceId matches the current one.
        if (currentInstance == null || !object.ReferenceEquals(instance, currentInstance)
            || instance.instanceId != currentInstance.instanceId)
        {
          currentInstance = instance;
          LoadInstance(instance);
          // Enables Button1 through PrintButtonEnabled, then retitles the tab as the schedule
          // name, a colon, and the local start time.
          PrintButtonEnabled = true;
          analysis.ChangeTabText(this.Parent, string.Format("{0}: {1}", instance.scheduleName,
              instance.startTime.ToLocalTime().ToString()));
        }
      }
    }

    #endregion

    /// <summary>
    /// Loads the items for the given instance info asynchronously into this AnalysisTabPage.
    /// </summary>
    /// <param name="instance">The instance to load into this tab page.</param>
    private void LoadInstance(InstanceDetails instance)
    {
      // The overlays must be in place before the worker starts, because each loader removes or
      // reuses its panel when its data arrives.
      TurnOnLoadingPanels();
      ThreadPool.QueueUserWorkItem(LoadLog, instance);
    }

    /// <summary>
    /// Loads the given results into the result view.
    /// </summary>
    /// <param name="results">The results to load.</param>
    private void LoadResultItems(Results results)
    {
      // Runs on the UI thread, queued by LoadLog through BeginInvoke.
      uxResultsView.Items.Clear();
      uxResultsView.Enabled = true;

      // Results might be null if no result blob is stored for that instance.
      if (results != null)
      {
        // resultIds and resultValues are parallel arrays read at the same index i.
        for (int i = 0; i < results.resultIds.Length; i++)
        {
          // Get the result information.
          string resultId = results.resultIds[i];
          // The id "Name" is never listed, and ids for which GetResultDisplayNameFromId returns
          // null or empty are dropped.
          if (resultId != "Name")
          {
            string displayName = StringConvert.GetResultDisplayNameFromId(resultId);
            if (!string.IsNullOrEmpty(displayName))
            {
              string displayValue = StringConvert.ConvertResultValueForDisplay(results, resultId, results.resultValues[i]);
              // Convert the result information into a display (and filter any disallowed result ids)
              ListViewItem item = new ListViewItem(displayName);
              item.SubItems.Add(displayValue);
              // Add the display item.
              uxResultsView.Items.Add(item);
            }
          }
        }
      }

      // If results was null or every entry was filtered out, the overlay stays and shows the
      // no-results picture; otherwise it is removed so the list shows.
      if (uxResultsView.Items.Count == 0)
      {
        resultsLoadingPanel.SetSmallPicture(nothingToLoad, Resources.Analysis_NoResults);
      }
      else
      {
        uxResultsPanel.Controls.Remove(resultsLoadingPanel);
      }
    }

    /// <summary>
    /// Turns on the error panel in the results tab.
    /// </summary>
    /// <param name="error">The error to load.</param>
    private void LoadResultsError(Exception error)
    {
      // The five error loaders are called from LoadLog's catch blocks on the worker thread, so
      // each one re-enters itself on the UI thread with a blocking Invoke before touching
      // controls.
      if (this.InvokeRequired)
      {
        this.Invoke(new LoadErrorDelegate(LoadResultsError), new object[] { error });
        return;
      }

      // Clears the list and hands the exception to the overlay that TurnOnLoadingPanels left over
      // the results.
      uxResultsView.Items.Clear();
      resultsLoadingPanel.SetError(error);
    }

    /// <summary>
    /// Turns on the error panel in the output log tab.
    /// </summary>
    /// <param name="error">The error to load.</param>
    private void LoadLogError(Exception error)
    {
      if (this.InvokeRequired)
      {
        this.Invoke(new LoadErrorDelegate(LoadLogError), new object[] { error });
        return;
      }

      // LoadText checks DisplayingError on this overlay and will not replace the error with the
      // no-log picture.
      this.uxOutputLog.Text = string.Empty;
      this.logLoadingPanel.SetError(error);
    }

    /// <summary>
    /// Turns on the error panel in the summaries tab.
    /// </summary>
    /// <param name="error">The error to load.</param>
    private void LoadSummaryError(Exception error)
    {
      if (this.InvokeRequired)
      {
        this.Invoke(new LoadErrorDelegate(LoadSummaryError), new object[] { error });
        return;
      }

      // Clears the summary text before the exception goes to the summary overlay.
      uxSummariesLog.Text = string.Empty;
      summaryLoadingPanel.SetError(error);
    }

    /// <summary>
    /// Turns on the error panel in the monitor log tab.
    /// </summary>
    /// <param name="error">The error to load.</param>
    private void LoadEventsError(Exception error)
    {
      if (this.InvokeRequired)
      {
        this.Invoke(new LoadErrorDelegate(LoadEventsError), new object[] { error });
        return;
      }

      // Clears the grid rows before the exception goes to the events overlay; the filter toolbar
      // stays hidden.
      uxMonitorItems.Rows.Clear();
      eventsLoadingPanel.SetError(error);
    }

    /// <summary>
    /// Turns on the error panel in the errors tab.
    /// </summary>
    /// <param name="error">The error to load.</param>
    private void LoadErrorsError(Exception error)
    {
      if (this.InvokeRequired)
      {
        this.Invoke(new LoadErrorDelegate(LoadErrorsError), new object[] { error });
        return;
      }

      // Clears the errors text before the exception goes to the errors overlay.
      this.uxErrorsLog.Text = string.Empty;
      this.errorLoadingPanel.SetError(error);
    }

    /// <summary>
    /// Loads the given text in the given text box.
    /// </summary>
    /// <param name="textbox">The text box to load with the text.</param>
    /// <param name="text">The text to load into the textbox.</param>
    private void LoadText(TextBox textbox, string text)
    {
      // Queued from LoadLog through BeginInvoke; the identity of the text box decides which
      // overlay to update. A null text means the part's flag was clear, so the overlay switches to
      // the nothing-to-load picture; any non-null text, even empty, removes the overlay.
      textbox.Text = text;
      if (textbox == uxOutputLog)
      {
        // Only the output log checks DisplayingError; the summary and errors branches act whatever
        // their overlay shows.
        if (!logLoadingPanel.DisplayingError)
        {
          if (text == null)
          {
            logLoadingPanel.SetSmallPicture(nothingToLoad, Resources.Analysis_NoLogToLoad);
          }
          else
          {
            uxOutputLogTab.Controls.Remove(logLoadingPanel);
          }
        }
      }
      else if (textbox == uxSummariesLog)
      {
        if (text == null)
        {
          summaryLoadingPanel.SetSmallPicture(nothingToLoad, Resources.Analysis_NoSummaryFound);
        }
        else
        {
          uxSummaryPage.Controls.Remove(summaryLoadingPanel);
        }
      }
      else if (textbox == uxErrorsLog)
      {
        if (text == null)
        {
          errorLoadingPanel.SetSmallPicture(nothingToLoad, Resources.Analysis_NoErrorsFound);
        }
        else
        {
          uxErrorsTab.Controls.Remove(errorLoadingPanel);
        }
      }
    }

    /// <summary>
    /// Loads the given list of items into the event monitor.
    /// </summary>
    /// <param name="dataGrid">The data grid to load.</param>
    /// <param name="items">The items to load into the data grid.</param>
    /// <param name="rows">The rows corresponding to each item, with all filtered events being filtered out.</param>
    private void LoadItems(DataGridView dataGrid, List<MonitorLogItem> items, List<DataGridViewRow> rows)
    {
      // Layout is suspended while the rows are swapped. eventRows keeps the full row list, hidden
      // rows included, for HandleViewFilterCheckChanged, and is null when this call got no rows.
      dataGrid.SuspendLayout();
      this.eventRows = rows;
      dataGrid.Rows.Clear();
      Cursor.Current = Cursors.WaitCursor;
      // With no rows the columns return to fixed widths with the text column filling the rest, and
      // the overlay shows the no-events picture; the toolbar stays hidden.
      if (this.eventRows == null || this.eventRows.Count == 0)
      {
        // Keeps the DataGridViewColumns from expanding to fill the datarows.
        uxMessageNumber.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
        uxMessageNumber.Width = 21;
        uxMessageType.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
        uxMessageType.Width = 21;
        uxMessageTime.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
        uxMessageTime.Width = 124;
        uxMessageText.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

        dataGrid.ResumeLayout();
        this.eventsLoadingPanel.SetSmallPicture(nothingToLoad, Resources.Analysis_NoEvents);
      }
      else
      {
        // Rows already carry the Visible state set from the filter buttons in LoadLog, so hidden
        // rows are added too.
        dataGrid.Rows.AddRange(this.eventRows.ToArray());

        // Every column, including text, is first sized to its contents, so long messages can make
        // the columns wider than the grid.
        uxMessageNumber.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        uxMessageType.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        uxMessageTime.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        uxMessageText.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

        dataGrid.ResumeLayout();

        this.uxMonitorLog.Controls.Remove(this.eventsLoadingPanel);
        this.uxEventsToolStrip.Visible = true;

        // Ensure the Text Column is enlarged to fill out the table.
        int datagridWidth = this.uxMonitorItems.Width;
        int inUseWidth = 0;
        // Sums the content-sized column widths. If they fit inside the grid, the text column
        // switches to Fill to take the spare space; for example, columns totalling 500 in a
        // 700-wide grid leave 200 for the text. Otherwise the text keeps its content width.
        for (int i = 0; i < this.uxMonitorItems.Columns.Count; i++)
        {
          inUseWidth += this.uxMonitorItems.Columns[i].Width;
        }
        if (inUseWidth < datagridWidth)
        {
          this.uxMessageText.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }
      }
      Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Enables the timer. Can be called cross-thread.
    /// </summary>
    /// <param name="state">The state object.</param>
    private void StartTimer(object state)
    {
      // LoadLog calls this from the worker thread; the Invoke re-runs it on the UI thread, the
      // thread whose message loop raises the Windows Forms timer's ticks.
      if (InvokeRequired)
      {
        Invoke(new WaitCallback(StartTimer), new object[] { state });
        return;
      }

      timer.Enabled = true;
    }

    /// <summary>
    /// Updates the status progress bar with the given progress. Can be called cross-thread.
    /// </summary>
    /// <param name="message">The message to include on the progress bar.</param>
    /// <param name="progress">The progress to display.</param>
    /// <param name="totalProgress">The value needed to reach 100%.</param>
    private void UpdateProgressCallback(string message, int progress, int totalProgress)
    {
      // Because Invoke blocks, the worker waits until each progress update has been applied before
      // it fetches the next part.
      if (this.InvokeRequired)
      {
        this.Invoke(new UpdateProgressDelegate(UpdateProgressCallback), new object[] { message, progress, totalProgress });
        return;
      }

      uxLoading.Visible = true;
      uxLoadProgress.Visible = true;
      uxLoading.Text = message;
      // Setting Minimum, then Maximum, then Value keeps Value within the ProgressBar's range,
      // which it enforces by throwing; every call in LoadLog passes progress no greater than
      // totalProgress.
      uxLoadProgress.Minimum = 0;
      uxLoadProgress.Maximum = totalProgress;
      uxLoadProgress.Value = progress;
    }

    /// <summary>
    /// Loads the log asynchonously.
    /// </summary>
    /// <param name="state">The state, which is an InstanceDetails containing all the
    /// information necessary to load the instance.</param>
    private void LoadLog(object state)
    {
      // Runs on a thread-pool thread. A null instance, or a control whose handle is not yet
      // created, ends the run before any progress shows, because Invoke and BeginInvoke need the
      // handle.
      InstanceDetails instance = (InstanceDetails)state;
      // Set by any failing part. It only chooses the final status message, since each part is
      // fetched and reported on its own.
      bool error = false;
      if (instance == null || !this.IsHandleCreated)
      {
        return;
      }

      // Keeps the error log text for MonitorLogItem.ParseItems below; it stays empty when the
      // HasError flag is clear or fetching errors failed.
      string errors = string.Empty;

      // Progress steps through 0, 15, 35, 55 and 75 as each of the five parts starts, and reaches
      // 100 after the last.
      UpdateProgressCallback(Resources.Loading, 0, 100);
      // Each part follows one pattern. If its flag bit is set, the part is fetched and its UI
      // update queued with BeginInvoke; a throwing fetch is reported through that part's error
      // loader; a clear flag queues the loader with null so the overlay shows its nothing-found
      // picture.
      if ((instance.flags & InstanceDetailsFlags.HasResults) == InstanceDetailsFlags.HasResults)
      {
        try
        {
          Results results = analysis.GetResults(instance);
          BeginInvoke(new LoadResultsCallback(LoadResultItems), new object[] { results });
        }
        catch (Exception ex)
        {
          error = true;
          LoadResultsError(ex);
        }
      }
      else
      {
        BeginInvoke(new LoadResultsCallback(LoadResultItems), new object[] { null });
      }

      UpdateProgressCallback(Resources.Loading, 15, 100);
      if ((instance.flags & InstanceDetailsFlags.HasLog) == InstanceDetailsFlags.HasLog)
      {
        try
        {
          string output = analysis.GetOutputLog(instance, OutputLogPart.Log);
          BeginInvoke(new LoadTextCallback(LoadText), new object[] { uxOutputLog, output });
        }
        catch (Exception ex)
        {
          error = true;
          LoadLogError(ex);
        }
      }
      else
      {
        BeginInvoke(new LoadTextCallback(LoadText), new object[] { uxOutputLog, null });
      }

      UpdateProgressCallback(Resources.Loading, 35, 100);
      if ((instance.flags & InstanceDetailsFlags.HasError) == InstanceDetailsFlags.HasError)
      {
        try
        {
          string output = analysis.GetOutputLog(instance, OutputLogPart.Errors);
          // Saved for the monitor parse, so the monitor step must stay after this one.
          errors = output;
          BeginInvoke(new LoadTextCallback(LoadText), new object[] { uxErrorsLog, output });
        }
        catch (Exception ex)
        {
          error = true;
          LoadErrorsError(ex);
        }
      }
      else
      {
        BeginInvoke(new LoadTextCallback(LoadText), new object[] { uxErrorsLog, null });
      }

      UpdateProgressCallback(Resources.Loading, 55, 100);
      if ((instance.flags & InstanceDetailsFlags.HasSummary) == InstanceDetailsFlags.HasSummary)
      {
        try
        {
          string output = analysis.GetOutputLog(instance, OutputLogPart.Summary);
          BeginInvoke(new LoadTextCallback(LoadText), new object[] { uxSummariesLog, output });
        }
        catch (Exception ex)
        {
          error = true;
          LoadSummaryError(ex);
        }
      }
      else
      {
        BeginInvoke(new LoadTextCallback(LoadText), new object[] { uxSummariesLog, null });
      }

      UpdateProgressCallback(Resources.Loading, 75, 100);
      if ((instance.flags & InstanceDetailsFlags.HasMonitor) == InstanceDetailsFlags.HasMonitor)
      {
        try
        {
          string montiorlog = analysis.GetOutputLog(instance, OutputLogPart.Monitor);
          // Each parsed item becomes a grid row built here on the worker thread; the row's initial
          // Visible comes from the current check state of the matching filter button.
          List<MonitorLogItem> items = MonitorLogItem.ParseItems(montiorlog, errors);
          List<DataGridViewRow> rows = new List<DataGridViewRow>();
          foreach (MonitorLogItem item in items)
          {
            Icon icon = null;
            Boolean visible = true;
            // Diagnostic items and any other type share the diagnostic icon and the diagnostic
            // filter.
            switch (item.Type)
            {
              case MonitorLogItemType.Information:
                icon = infoIcon;
                visible = this.uxViewInformation.Checked;
                break;
              case MonitorLogItemType.Error:
                icon = errorIcon;
                visible = this.uxViewErrors.Checked;
                break;
              case MonitorLogItemType.Diagnostic:
              default:
                icon = diagIcon;
                visible = this.uxViewDiagnostic.Checked;
                break;
            }
            DataGridViewRow row = new DataGridViewRow();
            // Strips every carriage return and line feed so each message fits on one grid row; for
            // example, "a\r\nb" becomes "ab".
            string newLinesRemoved = Regex.Replace(item.Message, @"\r|\n|\r\n", string.Empty);
            // Cell values follow the column order: number, type icon, time formatted with the
            // current culture, message.
            row.CreateCells(this.uxMonitorItems, new object[] {
              item.Number,
              icon,
              item.Time.ToString(CultureInfo.CurrentCulture.DateTimeFormat),
              newLinesRemoved
            });
            // The item is stored in Tag because HandleViewFilterCheckChanged reads its Type to
            // recompute visibility.
            row.Tag = item;
            row.Visible = visible;
            rows.Add(row);
          }
          BeginInvoke(new LoadMontiorItemsCallback(LoadItems), new object[] { uxMonitorItems, items, rows });
        }
        catch (Exception ex)
        {
          error = true;
          LoadEventsError(ex);
        }
      }
      else
      {
        BeginInvoke(new LoadMontiorItemsCallback(LoadItems), new object[] { uxMonitorItems, null, null });
      }

      // The final message says whether any part failed; StartTimer then arms the one-tick timer
      // that hides the progress display and re-enables selection.
      string loadSuccessMessage = error ? Resources.LoadedWithError : Resources.LoadedSuccess;
      UpdateProgressCallback(loadSuccessMessage, 100, 100);
      StartTimer(null);
    }

    #region Change Events

    /// <summary>
    /// Listens to the Remove buttons clicked events.
    /// </summary>
    /// <param name="sender">The Remove button raised the event.</param>
    /// <param name="empty">The empty arguments of the event.</param>
    private void HandleRemoveClicked(object sender, EventArgs empty)
    {
      // Hands this page to the owning SessionAnalysis for removal.
      analysis.Remove(this);
    }

    /// <summary>
    /// Listens to the Check Changed event for view filters.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void HandleViewFilterCheckChanged(object sender, EventArgs e)
    {
      Cursor.Current = Cursors.WaitCursor;
      // There is nothing to filter until LoadItems has stored rows.
      if (this.eventRows != null)
      {
        this.uxMonitorItems.SuspendLayout();
        // All rows are removed and added back in full after their Visible flags are reset.
        this.uxMonitorItems.Rows.Clear();
        foreach (DataGridViewRow row in this.eventRows)
        {
          MonitorLogItem item = (MonitorLogItem)row.Tag;
          Boolean visible = true;
          // Unlike in LoadLog, there is no default case here, so an item of any other type stays
          // visible.
          switch (item.Type)
          {
            case MonitorLogItemType.Information:
              visible = this.uxViewInformation.Checked;
              break;
            case MonitorLogItemType.Error:
              visible = this.uxViewErrors.Checked;
              break;
            case MonitorLogItemType.Diagnostic:
              visible = this.uxViewDiagnostic.Checked;
              break;
          }
          row.Visible = visible;
        }
        this.uxMonitorItems.Rows.AddRange(this.eventRows.ToArray());
        this.uxMonitorItems.ResumeLayout();
      }
      Cursor.Current = Cursors.Default;
      uxMonitorItems.ResumeLayout();
    }

    #endregion

    #endregion

    #region InstanceView Properties

    /// <summary>
    /// Gets the schedule that is currently being looked at in UI. May return
    /// null if it is not valid (or not yet loaded).
    /// </summary>
    protected Schedule SelectedSchedule
    {
      get
      {
        // Returns null when nothing is selected or when the selected item is not a
        // Display<Schedule>.
        Display<Schedule> display = uxSchedule.SelectedItem as Display<Schedule>;
        if (display != null)
        {
          return display.Value;
        }
        return null;
      }
    }

    /// <summary>
    /// Gets the selected instance. This may be null.
    /// </summary>
    protected InstanceDetails SelectedInstance
    {
      get
      {
        // Returns null when nothing is selected or when the selected item is not a
        // Display<InstanceDetails>.
        Display<InstanceDetails> display = uxInstance.SelectedItem as Display<InstanceDetails>;
        if (display != null)
        {
          return display.Value;
        }
        return null;
      }
    }

    /// <summary>
    /// Gets the help topic for this tab.
    /// </summary>
    public override string HelpTopic
    {
      get
      {
        // The help page depends on whether the analysis sits under a ResultsNode; without a parent
        // node the base topic is used.
        if (analysis != null && analysis.ParentNode != null)
        {
          if (analysis.ParentNode is Nodes.ResultsNode)
          {
            return "History-Session Analysis.htm";
          }
          return "Schedules-Session Analysis.htm";
        }
        return base.HelpTopic;
      }
    }

    /// <summary>
    /// A Boolean value indicating if the print button should be enabled
    /// </summary>
    protected Boolean PrintButtonEnabled
    {
      // Reads and writes the enabled state of Button1, the button the constructor set up for
      // removal; the setter passes null for the other settings.
      get { return GetButton(AnalysisTabPageButton.Button1).Enabled; }
      set { SetButtonProperties(AnalysisTabPageButton.Button1, null, value, null, null); }
    }

    #endregion

    #region Private Variables

    /// <summary>
    /// Supplies schedules, instances and every log part, and removes or retitles this page's tab.
    /// </summary>
    private SessionAnalysis analysis;
    /// <summary>
    /// Last schedule accepted by HandleScheduleChanged, compared by reference to detect a real
    /// change.
    /// </summary>
    private Schedule currentSchedule;
    /// <summary>
    /// Instance shown or being loaded; set by the constructor or by HandleInstanceSelected.
    /// </summary>
    private InstanceDetails currentInstance;
    /// <summary>
    /// Icons shared by every event row of that type and disposed in Dispose.
    /// </summary>
    private Icon errorIcon;
    private Icon infoIcon;
    private Icon diagIcon;
    /// <summary>
    /// Nothing-found picture reused by all five overlays.
    /// </summary>
    private Image nothingToLoad;
    private Image loadingResults;
    private Image loadingLogs;

    /// <summary>
    /// Rows from the last LoadItems call, hidden ones included; null before any load or when the
    /// last load had no monitor part.
    /// </summary>
    private List<DataGridViewRow> eventRows;

    // These are designer variables, don't rename them without using the designer.
    private System.ComponentModel.IContainer components;
    private global::Obnevio.UI.RtlPanel uxGeneralContent;
    private global::System.Windows.Forms.TabControl uxInstanceTab;
    private global::Obnevio.UI.RtlTabPage uxOutputLogTab;
    private global::System.Windows.Forms.TextBox uxOutputLog;
    private global::Obnevio.UI.RtlTabPage uxErrorsTab;
    private global::System.Windows.Forms.Label uxInstanceLabel;
    private ComboBoxEx uxInstance;
    private global::System.Windows.Forms.Label uxScheduleLabel;
    private ComboBoxEx uxSchedule;
    private global::Obnevio.UI.RtlTabPage uxSummaryPage;
    private global::System.Windows.Forms.TextBox uxErrorsLog;
    private global::System.Windows.Forms.TextBox uxSummariesLog;
    private global::System.Windows.Forms.ListView uxResultsView;
    private global::System.Windows.Forms.ColumnHeader uxNameColumn;
    private global::System.Windows.Forms.ColumnHeader uxValueColumn;
    private global::Obnevio.UI.RtlTabPage uxMonitorLog;
    private global::System.Windows.Forms.DataGridView uxMonitorItems;
    private global::System.Windows.Forms.ToolStripButton uxViewErrors;
    private global::System.Windows.Forms.ToolStripSeparator uxSeparator;
    private global::System.Windows.Forms.ToolStripButton uxViewInformation;
    private global::System.Windows.Forms.ToolStripSeparator uxSeparator2;
    private global::System.Windows.Forms.ToolStripButton uxViewDiagnostic;

    private global::System.Windows.Forms.Label uxLoading;
    private global::System.Windows.Forms.ProgressBar uxLoadProgress;

    private global::Obnevio.UI.RtlPanel uxInstancePanel;
    private global::System.Windows.Forms.Panel uxResultsPanel;
    private global::System.Windows.Forms.ToolStrip uxEventsToolStrip;
    private global::System.Windows.Forms.Label uxResultsLabel;

    /// <summary>
    /// Delegates used to queue LoadLog's data onto the UI thread.
    /// </summary>
    private delegate void LoadTextCallback(TextBox textBox, string text);
    private delegate void LoadResultsCallback(Results results);
    private delegate void LoadMontiorItemsCallback(DataGridView dataView, List<MonitorLogItem> items, List<DataGridViewRow> rows);

    /// <summary>
    /// One overlay per display area, created with the control and attached again by each
    /// TurnOnLoadingPanels call.
    /// </summary>
    private LoadingPanel resultsLoadingPanel = new LoadingPanel();
    private LoadingPanel logLoadingPanel = new LoadingPanel();
    private LoadingPanel summaryLoadingPanel = new LoadingPanel();
    private LoadingPanel eventsLoadingPanel = new LoadingPanel();
    private LoadingPanel errorLoadingPanel = new LoadingPanel();

    private delegate void LoadErrorDelegate(Exception error);

    private delegate void UpdateProgressDelegate(string message, int progress, int maxProgress);

    /// <summary>
    /// A Windows Forms timer, so Tick runs on the UI thread; the constructor sets its interval to
    /// 500 ms.
    /// </summary>
    private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

    private global::System.Windows.Forms.DataGridViewTextBoxColumn uxMessageNumber;
    private global::System.Windows.Forms.DataGridViewImageColumn uxMessageType;
    private global::System.Windows.Forms.DataGridViewTextBoxColumn uxMessageTime;
    private global::System.Windows.Forms.DataGridViewTextBoxColumn uxMessageText;
    #endregion
  }
}
