/*
 * Shows a grid of schedule errors fetched from the server for a time filter, and opens the
 * matching instance when a row is chosen. OnLoad or the filter dialog calls GetEvents, which
 * overlays a loading panel and queues QueryServer on the thread pool. QueryServer starts a
 * server-side analysis, polls it until it ends, copies the XML result into a temp file, and then
 * calls LoadResults. LoadResults parses the file with ReadErrors and hands the rows to
 * LoadVirtualItems, which marshals onto the UI thread to fill the grid. The current filter,
 * transfer id, temp file path and size flag are shared between the UI thread and the worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Obnevio.QuickFields.Agent.Console;
using Obnevio.QuickFields.Agent.Server;
using Obnevio.Serialization;

namespace Obnevio.QuickFields.Agent.UI.Analysis
{
    using Stream = System.IO.Stream; // the core library's Obnevio.Stream namespace would hide System.IO.Stream here
    /// <summary>
    /// Tab page listing error rows; the analysis it is built with supplies the server API, saved
    /// filters and the instance viewer.
    /// </summary>
    public class ErrorAnalysis : AnalysisTabPage
    {
        /// <summary>
        /// Row cap for one query; ReadErrors stops once the list grows past this, and
        /// LoadVirtualItems then shows a count warning.
        /// </summary>
        const int MaxErrorCount = 2000;
        SessionAnalysis analysis;
        /// <summary>
        /// Overlay placed over uxGeneralContent while a query runs; it also shows errors from the
        /// worker.
        /// </summary>
        LoadingPanel panel = new LoadingPanel();
        /// <summary>
        /// Id of the running server operation; it is empty when none is open, and the finally block
        /// in QueryServer resets it.
        /// </summary>
        string transferId = string.Empty;
        /// <summary>
        /// Path of the downloaded XML; DeleteTempFiles clears it after each load or discarded
        /// query.
        /// </summary>
        string tempFile;
        /// <summary>
        /// Current filter; QueryServer compares its own filter to this by reference to tell whether
        /// a newer query replaced it.
        /// </summary>
        HistoryFilter filter;
        /// <summary>
        /// Copy buffer for the download. It is safe to reuse only because queryLock lets one
        /// QueryServer run at a time.
        /// </summary>
        byte[] buffer = new byte[4096];
        readonly object queryLock = new object();
        /// <summary>
        /// Set from ReadErrors on the worker and read by LoadVirtualItems on the UI thread to
        /// choose the warning text.
        /// </summary>
        bool maxSizeReached;

        public ErrorAnalysis(SessionAnalysis analysis, bool canRemove)
        {
            InitializeComponent();
            this.analysis = analysis;
            this.panel.Dock = DockStyle.Fill;
            SetButtonProperties(AnalysisTabPageButton.Button1, true, true, Resources.FilterDialog, HandleFilterClicked);
            SetButtonProperties(AnalysisTabPageButton.Button2, true, false, Resources.ViewDetails, HandleViewDetails);
        }

        private ErrorAnalysis()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One grid row: a message with its count for one instance, or a killed or timed-out note
        /// whose Count is 0.
        /// </summary>
        class ShortError
        {
            public string InstanceId { get; set; }
            public string Schedule { get; set; }
            public string Message { get; set; }
            public int Count { get; set; }
            public DateTime Time { get; set; }
        }

        public override string HelpTopic
        {
            get
            {
                return "Event Viewer.htm";
            }
        }

        /// <summary>
        /// Uses the saved "Events" filter if there is one; otherwise it builds a default covering
        /// the last 24 hours. The default is not saved to Filters until the user confirms the
        /// dialog.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            filter = this.analysis.Filters.GetFilter("Events");
            if (filter == null)
            {
                filter = new HistoryFilter();
                filter.Name = "Events";
                filter.Type = HistoryType.Last;
                filter.LastUnit = HistoryUnit.Hours;
                filter.LastValue = 24;
            }

            GetEvents(filter);
            base.OnLoad(e);
        }

        /// <summary>
        /// Fills the dialog with the current filter and every schedule from the server, and copies
        /// the snap-in's right-to-left setting. On OK it replaces the filter object, saves it under
        /// "Events" and queries again. The new object is what lets an older worker see that it is
        /// stale.
        /// </summary>
        protected virtual void HandleFilterClicked(object sender, EventArgs e)
        {
            using (HistoryFilterDialog dialog = new HistoryFilterDialog())
            {
                List<Schedule> schedules = new List<Schedule>(ServiceHelper.GetAllSchedules(this.analysis.API, null));
                dialog.SetFilter(filter, schedules);

                dialog.RightToLeftLayout = true;
                dialog.RightToLeft = ((AgentSnapIn)this.analysis.ParentNode.SnapIn).RightToLeft;

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    filter = dialog.CreateFilter();
                    filter.Name = "Events";

                    this.analysis.Filters.SetFilter(filter);

                    GetEvents(filter);
                }
            }
        }

        /// <summary>
        /// Clears the old rows and status text and brings the loading panel to the front before the
        /// query starts, so the user cannot act on stale rows. The filter is passed as state so the
        /// worker keeps the exact object it was started with.
        /// </summary>
        void GetEvents(HistoryFilter filter)
        {
            this.uxTooManyErrors.Text = string.Empty;
            this.uxErrorGrid.Rows.Clear();
            this.uxGeneralContent.Controls.Add(this.panel);
            this.panel.BringToFront();

            this.panel.SetLargePictureVisible(Resources.LogsLoadingPanelIcon, Resources.Loading);
            ThreadPool.QueueUserWorkItem(new WaitCallback(QueryServer), filter);
        }

        /// <summary>
        /// Holds queryLock for the whole round trip, so a second query waits for the first to
        /// finish. The server operation runs in three steps: it is started, then polled every 250
        /// ms until Finished or Canceled, and the result is read only when Finished.
        /// </summary>
        void QueryServer(object state)
        {
            HistoryFilter filter = (HistoryFilter)state;
            Monitor.Enter(this.queryLock);
            try
            {
                AsyncOperationResult result = this.analysis.API.StartErrorAnalysis(filter.CreateFilter());
                this.transferId = result.transferId;

                while (result.status != AsyncOperationStatus.Finished && result.status != AsyncOperationStatus.Canceled)
                {
                    Thread.Sleep(250);
                    result = this.analysis.API.CheckAsyncOperationStatus(this.transferId);
                }

                if (result.status == AsyncOperationStatus.Finished)
                {
                    // Removes any file left from an earlier query before a new random name is made
                    // in the temp folder.
                    DeleteTempFiles();
                    this.tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                    // The file is shared with ReadWrite and Delete so LoadResults can open it and
                    // DeleteTempFiles can remove it while handles may still be held.
                    using (FileStream destination = new FileStream(tempFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete))
                    {
                        using (Stream source = this.analysis.API.RetrieveAsyncOperationResult(this.transferId))
                        {
                            int n = source.Read(buffer, 0, buffer.Length);
                            while (n != 0)
                            {
                                destination.Write(buffer, 0, n);
                                n = source.Read(buffer, 0, buffer.Length);
                            }
                        }
                    }
                }

                // A reference check: if the user applied another filter during the download, these
                // results are dropped. The newer query, which waits on the lock, then fills the
                // grid. After a cancel no new file exists, so LoadResults lists no rows.
                if (filter == this.filter)
                {
                    LoadResults();
                }
                else
                {
                    DeleteTempFiles();
                }
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
            finally
            {
                if (!string.IsNullOrEmpty(this.transferId))
                {
                    try
                    {
                        this.analysis.API.FinishAsyncOperation(this.transferId);
                    }
                    catch { }
                    this.transferId = string.Empty;
                }
                Monitor.Exit(this.queryLock);
            }
        }

        /// <summary>
        /// Reads the temp file on the worker thread, then hands the list to the UI thread and
        /// deletes the file. If parsing fails partway, the rows read before the failure are still
        /// passed on.
        /// </summary>
        void LoadResults()
        {
            List<ShortError> errorList = new List<ShortError>(1200);
            try
            {
                if (!string.IsNullOrEmpty(this.tempFile) && File.Exists(this.tempFile))
                {
                    using (FileStream fs = new FileStream(this.tempFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    {
                        // Comments, processing instructions and whitespace are skipped so that
                        // ReadErrors sees only elements and text when it checks Name and NodeType.
                        XmlReaderSettings settings = new XmlReaderSettings();
                        settings.IgnoreComments = true;
                        settings.IgnoreProcessingInstructions = true;
                        settings.IgnoreWhitespace = true;

                        using (XmlReader errorReader = XmlReader.Create(fs, settings))
                        {
                            maxSizeReached = ReadErrors(errorReader, errorList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }

            LoadVirtualItems(errorList);

            DeleteTempFiles();
        }

        /// <summary>
        /// Re-invokes itself on the UI thread when called from the worker, with the list as state.
        /// </summary>
        void LoadVirtualItems(object state)
        {
            if (InvokeRequired)
            {
                Invoke(new WaitCallback(LoadVirtualItems), state);
                return;
            }

            List<ShortError> shortList = (List<ShortError>)state;

            // The message column is first sized to its content. It switches to Fill only if all
            // visible columns together are narrower than the grid, so long messages can still
            // scroll.
            uxMessageColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            for (int i = 0; i < shortList.Count; i++)
            {
                ShortError error = shortList[i];
                // Rows with Count 0 (killed or timed-out notes) show only the message; others add
                // the count, so "Timeout" with Count 3 shows "Timeout (3)". Newlines become spaces
                // to keep each row on one line.
                string message = error.Count == 0 ? error.Message : string.Format("{0} ({1})", error.Message, error.Count);
                uxErrorGrid.Rows.Add(i + 1, error.Schedule, error.Time, message.Replace("\n", " "), error.InstanceId);
            }

            int totalWidth = 0;
            for (int i = 0; i < this.uxErrorGrid.ColumnCount; i++)
            {
                DataGridViewColumn column = this.uxErrorGrid.Columns[i];
                if (column.Visible)
                {
                    totalWidth += column.Width;
                }
            }

            if (totalWidth < this.uxErrorGrid.Width)
            {
                this.uxMessageColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }

            this.uxGeneralContent.Controls.Remove(this.panel);
            // Empty results get the "none found" text. A list over MaxErrorCount, or a server
            // report that its size limit was hit, gets the count text. Otherwise the label stays
            // empty as GetEvents left it.
            if (shortList.Count == 0)
            {
                this.uxTooManyErrors.Text = Resources.EventsFound0;
            }
            else if (shortList.Count > MaxErrorCount || maxSizeReached)
            {
                this.uxTooManyErrors.Text = string.Format(Resources.EventsFound, shortList.Count);
            }
        }

        /// <summary>
        /// Walks the nesting Errors &gt; ScheduleErrors &gt; Instance &gt; Errors &gt; Error, then
        /// reads an optional MaxSizeReached flag, and returns true if the cap or that flag was hit.
        /// Each level checks IsEmptyElement first, because an empty element has no end tag to pass
        /// with ReadEndElement.
        /// </summary>
        static bool ReadErrors(XmlReader errorReader, List<ShortError> errorList)
        {
            bool hitMaxSize = false;
            if (errorReader.ReadToFollowing("Errors"))
            {
                if (errorReader.IsEmptyElement)
                {
                    errorReader.Read();
                }
                else
                {
                    errorReader.Read();
                    // Loops while the reader sits on a sibling of the expected name. NodeType None
                    // stops the loop at end of input, where Name is empty.
                    while (errorReader.Name == "ScheduleErrors" && errorReader.NodeType != XmlNodeType.None)
                    {
                        string scheduleName = errorReader.GetAttribute("Schedule");

                        if (errorReader.IsEmptyElement)
                        {
                            errorReader.Read();
                        }
                        else
                        {
                            errorReader.Read();
                            while (errorReader.Name == "Instance" && errorReader.NodeType != XmlNodeType.None)
                            {
                                string instanceId = errorReader.GetAttribute("Id");
                                DateTime startTime = XmlUtility.GetAttributeAsInvariantDateTime(errorReader, "StartDate");
                                // EndDate falls back to StartDate when absent, and Killed and
                                // Inactive default to false.
                                DateTime endTime = XmlUtility.GetAttributeAsInvariantDateTime(errorReader, "EndDate", startTime);
                                bool killed = XmlUtility.GetAttributeAsBoolean(errorReader, "Killed", false);
                                bool timedOut = XmlUtility.GetAttributeAsBoolean(errorReader, "Inactive", false);

                                // Messages are keyed per instance, so a message repeated within
                                // one instance keeps only the last Count read.
                                Dictionary<string, int> schedErrorList = new Dictionary<string, int>();

                                errorReader.Read();
                                if (errorReader.Name == "Errors")
                                {
                                    if (errorReader.IsEmptyElement)
                                    {
                                        errorReader.Read();
                                    }
                                    else
                                    {
                                        errorReader.Read();
                                        while (errorReader.Name == "Error" && errorReader.NodeType != XmlNodeType.None)
                                        {
                                            int numberOfOccurances = XmlUtility.GetAttributeAsInt32(errorReader, "Count", 0);
                                            // This also moves the reader past the Error element,
                                            // which lets the while loop test the next sibling.
                                            string errorMessage = errorReader.ReadElementContentAsString();

                                            // Entries with Count 0 or no Count attribute are
                                            // dropped.
                                            if (numberOfOccurances != 0)
                                            {
                                                schedErrorList[errorMessage] = numberOfOccurances;
                                            }
                                        }

                                        if (errorReader.NodeType == XmlNodeType.EndElement)
                                        {
                                            errorReader.ReadEndElement();
                                        }
                                    }
                                }
                                errorReader.ReadEndElement();

                                if (schedErrorList.Count > 0)
                                {
                                    foreach (KeyValuePair<string, int> p in schedErrorList)
                                    {
                                        ShortError error = new ShortError();
                                        error.Schedule = scheduleName;
                                        error.InstanceId = instanceId;
                                        error.Time = startTime.ToLocalTime();
                                        error.Count = p.Value;
                                        error.Message = p.Key;
                                        errorList.Add(error);

                                        // The break leaves only this instance's messages; the
                                        // check after the killed note ends the whole read.
                                        // Example: 2001 error rows plus a killed note gives 2002
                                        // rows, and true is returned without reading
                                        // MaxSizeReached.
                                        if (errorList.Count > MaxErrorCount)
                                        {
                                            break;
                                        }
                                    }
                                }

                                // Killed takes precedence over timed out when both are set; the
                                // note is dated at the instance's end time.
                                if (killed || timedOut)
                                {
                                    ShortError reason = new ShortError();
                                    reason.Schedule = scheduleName;
                                    reason.InstanceId = instanceId;
                                    reason.Time = endTime;
                                    reason.Count = 0;
                                    reason.Message = killed ? Resources.StatusDescription_Killed : Resources.StatusDescription_TimeOut;
                                    errorList.Add(reason);
                                }

                                if (errorList.Count > MaxErrorCount)
                                {
                                    return true;
                                }
                            }

                            if (errorReader.NodeType == XmlNodeType.EndElement)
                            {
                                errorReader.ReadEndElement();
                            }
                        }
                    }

                    if (errorReader.Name == "MaxSizeReached")
                    {
                        hitMaxSize = errorReader.ReadElementContentAsBoolean();
                    }

                    if (errorReader.NodeType == XmlNodeType.EndElement)
                    {
                        errorReader.ReadEndElement();
                    }
                }
            }

            return hitMaxSize;
        }

        /// <summary>
        /// Delete failures are ignored. The path is cleared only when the file existed, so a path
        /// whose file is already gone stays set until the next call.
        /// </summary>
        void DeleteTempFiles()
        {
            if (!string.IsNullOrEmpty(this.tempFile) && File.Exists(this.tempFile))
            {
                try
                {
                    File.Delete(this.tempFile);
                }
                catch { }
                this.tempFile = string.Empty;
            }
        }

        /// <summary>
        /// Marshals onto the panel's thread because QueryServer and LoadResults call it from the
        /// worker.
        /// </summary>
        private void ShowError(object state)
        {
            if (this.panel.InvokeRequired)
            {
                this.panel.Invoke(new WaitCallback(ShowError), state);
                return;
            }

            this.panel.SetError(state as Exception);
        }

        void HandleRemoveClicked(object sender, EventArgs empty)
        {
            this.analysis.Remove(this);
        }

        /// <summary>
        /// RowIndex -1 is the header row and is ignored. The schedule and instance cells of the
        /// clicked row identify what to open.
        /// </summary>
        void HandleCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                string instanceId = (string)this.uxErrorGrid[this.uxInstanceColumn.Index, e.RowIndex].Value;
                string scheduleName = (string)this.uxErrorGrid[this.uxScheduleColumn.Index, e.RowIndex].Value;
                this.analysis.OpenInstance(scheduleName, instanceId);
            }
        }

        /// <summary>
        /// Opens every selected row. The grid is single-select, so this is at most one instance.
        /// </summary>
        void HandleViewDetails(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in this.uxErrorGrid.SelectedRows)
            {
                string instanceId = (string)row.Cells[this.uxInstanceColumn.Index].Value;
                string scheduleName = (string)row.Cells[this.uxScheduleColumn.Index].Value;

                this.analysis.OpenInstance(scheduleName, instanceId);
            }
        }

        /// <summary>
        /// Keeps the details button enabled only while a row is selected.
        /// </summary>
        void HandleRowSelectionChanged(object sender, EventArgs e)
        {
            SetButtonProperties(AnalysisTabPageButton.Button2, true, (uxErrorGrid.SelectedRows.Count > 0), Resources.ViewDetails, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid, its five columns and the other controls, with text and layout taken
        /// from the form's resources, and wires double-click and selection change. The two final
        /// SetChildIndex calls leave uxTooManyErrors at index 0 and uxGeneralContent next.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorAnalysis));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.uxViewErrors = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uxViewInformation = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.uxViewDiagnostic = new System.Windows.Forms.ToolStripButton();
            this.uxMonitorItems = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewImageColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxGeneralContent = new System.Windows.Forms.Panel();
            this.uxLabel = new System.Windows.Forms.Label();
            this.uxErrorGrid = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxScheduleColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxMessageColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxInstanceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxTooManyErrors = new System.Windows.Forms.Label();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxMonitorItems)).BeginInit();
            this.uxGeneralContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxErrorGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxViewErrors,
            this.toolStripSeparator1,
            this.uxViewInformation,
            this.toolStripSeparator2,
            this.uxViewDiagnostic});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // uxViewErrors
            // 
            this.uxViewErrors.Checked = true;
            this.uxViewErrors.CheckOnClick = true;
            this.uxViewErrors.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.uxViewErrors, "uxViewErrors");
            this.uxViewErrors.Name = "uxViewErrors";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // uxViewInformation
            // 
            this.uxViewInformation.Checked = true;
            this.uxViewInformation.CheckOnClick = true;
            this.uxViewInformation.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.uxViewInformation, "uxViewInformation");
            this.uxViewInformation.Name = "uxViewInformation";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // uxViewDiagnostic
            // 
            this.uxViewDiagnostic.CheckOnClick = true;
            resources.ApplyResources(this.uxViewDiagnostic, "uxViewDiagnostic");
            this.uxViewDiagnostic.Name = "uxViewDiagnostic";
            // 
            // uxMonitorItems
            // 
            this.uxMonitorItems.AllowUserToAddRows = false;
            this.uxMonitorItems.AllowUserToDeleteRows = false;
            this.uxMonitorItems.AllowUserToResizeRows = false;
            resources.ApplyResources(this.uxMonitorItems, "uxMonitorItems");
            this.uxMonitorItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxMonitorItems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3,
            this.Column4});
            this.uxMonitorItems.MultiSelect = false;
            this.uxMonitorItems.Name = "uxMonitorItems";
            this.uxMonitorItems.ReadOnly = true;
            this.uxMonitorItems.RowHeadersVisible = false;
            this.uxMonitorItems.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column3
            // 
            this.Column3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // Column4
            // 
            this.Column4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.Column4, "Column4");
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            // 
            // uxGeneralContent
            // 
            resources.ApplyResources(this.uxGeneralContent, "uxGeneralContent");
            this.uxGeneralContent.Controls.Add(this.uxLabel);
            this.uxGeneralContent.Controls.Add(this.uxErrorGrid);
            this.uxGeneralContent.Name = "uxGeneralContent";
            // 
            // uxLabel
            // 
            resources.ApplyResources(this.uxLabel, "uxLabel");
            this.uxLabel.Name = "uxLabel";
            // 
            // uxErrorGrid
            // 
            this.uxErrorGrid.AllowUserToAddRows = false;
            this.uxErrorGrid.AllowUserToDeleteRows = false;
            this.uxErrorGrid.AllowUserToResizeRows = false;
            resources.ApplyResources(this.uxErrorGrid, "uxErrorGrid");
            this.uxErrorGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxErrorGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.uxScheduleColumn,
            this.dataGridViewTextBoxColumn2,
            this.uxMessageColumn,
            this.uxInstanceColumn});
            this.uxErrorGrid.MultiSelect = false;
            this.uxErrorGrid.Name = "uxErrorGrid";
            this.uxErrorGrid.ReadOnly = true;
            this.uxErrorGrid.RowHeadersVisible = false;
            this.uxErrorGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxErrorGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.HandleCellDoubleClick);
            this.uxErrorGrid.SelectionChanged += new System.EventHandler(this.HandleRowSelectionChanged);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // uxScheduleColumn
            // 
            this.uxScheduleColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.uxScheduleColumn, "uxScheduleColumn");
            this.uxScheduleColumn.Name = "uxScheduleColumn";
            this.uxScheduleColumn.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // uxMessageColumn
            // 
            this.uxMessageColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.uxMessageColumn, "uxMessageColumn");
            this.uxMessageColumn.Name = "uxMessageColumn";
            this.uxMessageColumn.ReadOnly = true;
            // 
            // uxInstanceColumn
            // 
            resources.ApplyResources(this.uxInstanceColumn, "uxInstanceColumn");
            this.uxInstanceColumn.Name = "uxInstanceColumn";
            this.uxInstanceColumn.ReadOnly = true;
            // 
            // uxTooManyErrors
            // 
            resources.ApplyResources(this.uxTooManyErrors, "uxTooManyErrors");
            this.uxTooManyErrors.Name = "uxTooManyErrors";
            // 
            // ErrorAnalysis
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxTooManyErrors);
            this.Controls.Add(this.uxGeneralContent);
            this.Name = "ErrorAnalysis";
            this.Controls.SetChildIndex(this.uxGeneralContent, 0);
            this.Controls.SetChildIndex(this.uxTooManyErrors, 0);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxMonitorItems)).EndInit();
            this.uxGeneralContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxErrorGrid)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Controls created in InitializeComponent. The components container is disposed in Dispose
        /// only when it has been set.
        /// </summary>
        IContainer components;
        ToolStrip toolStrip1;
        ToolStripButton uxViewErrors;
        ToolStripSeparator toolStripSeparator1;
        ToolStripButton uxViewInformation;
        ToolStripSeparator toolStripSeparator2;
        ToolStripButton uxViewDiagnostic;
        DataGridView uxMonitorItems;
        DataGridViewTextBoxColumn Column1;
        DataGridViewImageColumn Column2;
        DataGridViewTextBoxColumn Column3;
        DataGridViewTextBoxColumn Column4;
        Panel uxGeneralContent;
        DataGridView uxErrorGrid;
        Label uxTooManyErrors;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        DataGridViewTextBoxColumn uxScheduleColumn;
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        DataGridViewTextBoxColumn uxMessageColumn;
        DataGridViewTextBoxColumn uxInstanceColumn;
        Label uxLabel;
    }
}
