/*
 * A Windows Forms dialog that shows session analysis in tabs, each tab holding one analysis view.
 * The static factories build it either as an event viewer or for a session reference, with an
 * optional schedule or instance preselected in the first tab. The hosted views call back into the
 * dialog to load schedules, instance details (newest first), results and output logs through the
 * parent node's API, and to rename, close or add tabs. Output logs are copied to a temporary file
 * and then read back as text. Help picks its topic from the view in the selected tab.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Obnevio.QuickFields.Agent.Console;
using Obnevio.QuickFields.Agent.Nodes;
using Obnevio.QuickFields.Agent.Server;
using Obnevio.QuickFields.Agent.UI.Analysis;

namespace Obnevio.QuickFields.Agent.UI
{
    using Stream = System.IO.Stream; // the core library's Obnevio.Stream namespace would hide System.IO.Stream here
    public class SessionAnalysis : Form, IComparer<InstanceDetails>
    {
        /// <summary>
        /// Null for the event viewer; otherwise GetSchedules keeps only schedules whose session
        /// reference name matches this one's name.
        /// </summary>
        private SessionReference reference;
        private ServiceBaseNode parentNode;
        /// <summary>
        /// Chunk size, in bytes, that WriteStream uses when copying a log stream into the temporary
        /// file.
        /// </summary>
        private const int BufferSize = 32768;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Button uxOK;
        private AgentTabControl uxTabs;
        private System.Windows.Forms.TabPage uxGeneralPage;
        private System.Windows.Forms.LinkLabel uxCreateInstance;
        private System.Windows.Forms.ImageList uxImageList;

        private SessionAnalysis(ServiceBaseNode serviceNode)
        {
            InitializeComponent();
            this.parentNode = serviceNode;
            // Registers the icon under the key "Instance" in the tab control's image list, at run
            // time rather than in InitializeComponent.
            this.uxImageList.Images.Add("Instance", Resources.ScheduleAnaylsisIcon);
            this.Icon = Resources.ScheduleAnaylsisIcon;
        }

        /// <summary>
        /// Leaves parentNode null, so members that reach the API, ParentNode or Filters cannot be
        /// used on a dialog built this way.
        /// </summary>
        private SessionAnalysis()
        {
            InitializeComponent();
        }

        internal IAgentClient API
        {
            get
            {
                return this.parentNode.API;
            }
        }

        internal ServiceBaseNode ParentNode
        {
            get
            {
                return this.parentNode;
            }
        }

        internal HistoryFilterCollection Filters
        {
            get
            {
                // Casts the node's snap-in to AgentSnapIn; any other snap-in type makes this cast
                // throw.
                return ((AgentSnapIn)this.parentNode.SnapIn).HistoryFilters;
            }
        }

        internal SessionReference Reference
        {
            get
            {
                return this.reference;
            }
        }

        /// <summary>
        /// Leaves reference null, so GetSchedules in this dialog returns every schedule.
        /// </summary>
        public static SessionAnalysis CreateErrorAnalysisDialog(ServiceBaseNode serviceBaseNode)
        {
            SessionAnalysis dialog = new SessionAnalysis(serviceBaseNode)
            {
                Text = Resources.EventViewer
            };

            dialog.uxGeneralPage.Text = Resources.Events;
            dialog.AddEventControl(dialog.uxGeneralPage);
            // Hides the link that adds new instance tabs.
            dialog.uxCreateInstance.Visible = false;
            return dialog;
        }

        public static SessionAnalysis CreateSessionAnalysisDialog(SessionReference session, ServiceBaseNode serviceBaseNode)
        {
            return CreateInstanceAnalysisDialog(session, serviceBaseNode, null, null);
        }

        /// <summary>
        /// The title reads reference.name, so reference must be non-null here. The first tab's
        /// caption comes from the most specific input: instance details, then schedule, then
        /// reference name; for example, details of schedule "Nightly" give "Nightly: " plus the
        /// start time in local time.
        /// </summary>
        public static SessionAnalysis CreateInstanceAnalysisDialog(SessionReference reference, ServiceBaseNode serverNode, Schedule selectedSchedule, InstanceDetails selectedDetails)
        {
            SessionAnalysis dialog = new SessionAnalysis(serverNode);
            dialog.reference = reference;
            dialog.Text = string.Format(Resources.SessionAnalysis, reference.name);

            if (selectedDetails != null)
            {
                dialog.uxGeneralPage.Text = string.Format("{0}: {1}", selectedDetails.scheduleName, selectedDetails.startTime.ToLocalTime().ToString());
            }
            else if (selectedSchedule != null)
            {
                dialog.uxGeneralPage.Text = selectedSchedule.name;
            }
            else if (reference != null)
            {
                dialog.uxGeneralPage.Text = reference.name;
            }
            else
            {
                dialog.uxGeneralPage.Text = string.Empty;
            }

            dialog.AddInstanceControl(dialog.uxGeneralPage, selectedSchedule, selectedDetails);
            return dialog;
        }

        #region IComparer<InstanceDetails> Members

        // Sort InstanceDetails from newest to oldest
        public int Compare(InstanceDetails x, InstanceDetails y)
        {
            // Null entries sort before all others. For two non-null items the date comparison is
            // negated: if x started at 10:00 and y at 09:00, DateTime.Compare gives 1, which
            // becomes -1, so x comes first.
            if (x == null && y == null)
            {
                return 0;
            }
            else if (x == null)
            {
                return -1;
            }
            else if (y == null)
            {
                return 1;
            }

            return DateTime.Compare(x.startTime, y.startTime) * -1;
        }

        #endregion IComparer<InstanceDetails> Members

        internal IEnumerable<Schedule> GetSchedules()
        {
            List<Schedule> schedules = new List<Schedule>();

            // keep only the schedules of the session reference, if one was given
            foreach (Schedule schedule in ServiceHelper.GetItems<Schedule>(parentNode.API, ItemTransferCategory.Schedule, null))
            {
                // With no reference every schedule passes the filter.
                if (reference == null || schedule.sessionReferenceName == reference.name)
                {
                    schedules.Add(schedule);
                }
            }

            return schedules;
        }

        internal IEnumerable<InstanceDetails> GetInstanceDetails(Schedule schedule)
        {
            List<InstanceDetails> details = new List<InstanceDetails>();
            foreach (InstanceDetails instance in ServiceHelper.GetItems<InstanceDetails>(parentNode.API, ItemTransferCategory.InstanceDetails, schedule.name, null, null))
            {
                details.Add(instance);
            }

            // sort the results by time
            details.Sort(this);
            return details;
        }

        internal Results GetResults(InstanceDetails instance)
        {
            return this.parentNode.API.GetInstanceResults(instance);
        }

        internal string GetOutputLog(InstanceDetails instance, OutputLogPart part)
        {
            // retrieve the output log
            OutputLogReference logRef = new OutputLogReference();
            logRef.instanceId = instance.instanceId;
            logRef.scheduleId = instance.scheduleName;
            // A random file name in the temp folder, so concurrent reads don't collide.
            string tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());

            try
            {
                // The log stream is disposed before the file stream, and both are closed before
                // ReadAllText reopens the file.
                using (System.IO.FileStream outputStream = new System.IO.FileStream(tempPath, FileMode.Create))
                {
                    using (Stream logStream = this.parentNode.API.RetrieveLog(logRef, part))
                    {
                        // When no stream comes back the file stays empty and an empty string is
                        // returned.
                        if (logStream != null)
                        {
                            WriteStream(logStream, outputStream);
                        }
                    }
                }

                // read the file into memory and return it.
                return File.ReadAllText(tempPath);
            }
            finally
            {
                // The finally block deletes the temp file even if retrieval or reading failed; an
                // IOException from the delete is ignored so it cannot replace the returned text or
                // the original exception.
                try
                {
                    File.Delete(tempPath);
                }
                catch (IOException)
                {
                }
            }
        }

        internal void Remove(Control control)
        {
            TabPage page = FindTabPage(control);
            if (page != null)
            {
                int index = this.uxTabs.TabPages.IndexOf(page);
                this.uxTabs.TabPages.Remove(page);
                // Removing the tab at index 2 selects tab 1; removing the first tab leaves the
                // selection to the tab control.
                if (index > 0)
                {
                    this.uxTabs.SelectedIndex = index - 1;
                }
            }
        }

        internal void ChangeTabText(Control control, string newText)
        {
            TabPage page = FindTabPage(control);
            if (page != null)
            {
                page.Text = newText;
            }
        }

        internal void OpenInstance(string scheduleName, string instanceId)
        {
            // Any failure while loading the schedule, reference or details is shown in a
            // ShortErrorDialog instead of propagating.
            try
            {
                Schedule schedule = this.API.GetSchedule(scheduleName);
                SessionReference reference = this.API.GetSessionReference(schedule.sessionReferenceName);
                InstanceDetails details = this.API.GetInstanceDetails(scheduleName, instanceId);
                if (schedule != null && reference != null && details != null)
                {
                    // Short date pattern plus the time format from StringConvert, both applied in
                    // the current culture.
                    string datePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + StringConvert.GetActualShortTimeFormat();
                    string tabText = string.Format("{0}-{1}", scheduleName, details.startTime.ToLocalTime().ToString(datePattern, CultureInfo.CurrentCulture));

                    InstanceView view = new InstanceView(this, true, schedule, details);

                    TabPage page = new TabPage();
                    page.UseVisualStyleBackColor = true;
                    page.Padding = new Padding(3);
                    page.Text = tabText;
                    // The page is added and selected before the view is put in it; the view then
                    // fills the page.
                    this.uxTabs.TabPages.Add(page);
                    this.uxTabs.SelectedTab = page;
                    page.Controls.Add(view);
                    view.Dock = DockStyle.Fill;
                }
            }
            catch (Exception ex)
            {
                using (ShortErrorDialog dialog = new ShortErrorDialog())
                {
                    dialog.Error = ex;
                    dialog.ShowDialog(this);
                }
            }
        }

        // Help needs to show the proper help page based on which tab is currently selected.
        // First check if there is an analysis view. It could have a specific help topic.
        // If not, show the schedules page.
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            ShowHelp();
            hevent.Handled = true;

            // Handled is already true, so the base call still raises HelpRequested to subscribers
            // but does not pass the request on to a parent control.
            base.OnHelpRequested(hevent);
        }

        private void ShowHelp()
        {
            AnalysisTabPage analysisPage = null;

            TabPage tabPage = this.uxTabs.SelectedTab;
            if (tabPage != null)
            {
                // Takes the first AnalysisTabPage among the selected tab's controls, if any.
                foreach (Control control in tabPage.Controls)
                {
                    // is it an AnalysisTabPage?
                    if (control is AnalysisTabPage)
                    {
                        analysisPage = (AnalysisTabPage)control;
                        break;
                    }
                }
            }

            if (analysisPage != null && !string.IsNullOrEmpty(analysisPage.HelpTopic))
            {
                DordaRio.ShowHelp(this, HelpNavigator.Topic, analysisPage.HelpTopic);
            }
            else
            {
                // Falls back to the general session analysis topic when there is no analysis view
                // or it has no topic of its own.
                DordaRio.ShowHelp(this, HelpNavigator.Topic, @"Schedules-Session%20Analysis.htm");
            }
        }

        private TabPage FindTabPage(Control control)
        {
            foreach (TabPage page in this.uxTabs.TabPages)
            {
                // Matches either the page itself or the view hosted as its first child, so callers
                // may pass whichever they hold.
                if ((page.Controls.Count > 0 && page.Controls[0] == control) || page == control)
                {
                    return page;
                }
            }

            return null;
        }

        private void HandleCreateInstanceViewClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            //find a unique name that is the concatenation of "Instance" with the lowest
            //available positive integer if "Instance:1" exist; then "Instance:2" and so forth until
            //the tab name is unique

            string tabTextPrefix = Resources.Instance;
            List<int> existingInstances = new List<int>();

            foreach (TabPage page in this.uxTabs.TabPages)
            {
                // Splits on the last colon, so a prefix that contains colons still parses; the
                // prefix compare ignores case. Tabs such as "Instance:abc" or schedule tabs are
                // skipped.
                int idx = page.Text.LastIndexOf(':');
                if (idx != -1)
                {
                    string header = page.Text.Substring(0, idx);
                    string number = page.Text.Substring(idx + 1);
                    int instanceNumber;
                    if (string.Equals(header, tabTextPrefix, StringComparison.OrdinalIgnoreCase) && int.TryParse(number, NumberStyles.Any, CultureInfo.CurrentCulture, out instanceNumber))
                    {
                        existingInstances.Add(instanceNumber);
                    }
                }
            }

            // With tabs "Instance:1" and "Instance:3" the set is {1, 3}, so the loop stops at 2
            // and the new tab becomes "Instance:2".
            int newInstanceNumber = 1;
            while (existingInstances.Contains(newInstanceNumber))
            {
                ++newInstanceNumber;
            }

            // An instance view with no schedule or instance preselected.
            InstanceView view = new InstanceView(this, true);

            TabPage tabPage = new TabPage();
            tabPage.UseVisualStyleBackColor = true;
            tabPage.Padding = new Padding(3);
            tabPage.Text = string.Format("{0}:{1}", tabTextPrefix, newInstanceNumber);
            this.uxTabs.TabPages.Add(tabPage);
            this.uxTabs.SelectedTab = tabPage;
            tabPage.Controls.Add(view);
            view.Dock = DockStyle.Fill;
        }

        private void AddEventControl(TabPage tabPage)
        {
            ErrorAnalysis view = new ErrorAnalysis(this, false);
            tabPage.Controls.Add(view);
            view.Dock = DockStyle.Fill;
            // Makes the event tab the selected one.
            this.uxTabs.SelectedTab = tabPage;
        }

        private void AddInstanceControl(TabPage tabPage, Schedule selectedSchedule, InstanceDetails selectedDetails)
        {
            InstanceView view = new InstanceView(this, false, selectedSchedule, selectedDetails);
            tabPage.Controls.Add(view);
            view.Dock = DockStyle.Fill;
        }

        private void HandleHelpClicked(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void WriteStream(Stream logStream, Stream outputStream)
        {
            byte[] buffer = new byte[BufferSize];
            int bytesRead = 0;
            // Read returns 0 only at the end of the stream; only the bytes actually read are
            // written each pass.
            while ((bytesRead = logStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                outputStream.Write(buffer, 0, bytesRead);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the image list, so disposing it releases that list.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies their localized resources and wires the help button and
        /// create-instance link. The OK button is both AcceptButton and CancelButton, so Enter and
        /// Escape both close the dialog with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionAnalysis));
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxImageList = new System.Windows.Forms.ImageList(this.components);
            this.uxCreateInstance = new System.Windows.Forms.LinkLabel();
            this.uxTabs = new AgentTabControl();
            this.uxGeneralPage = new System.Windows.Forms.TabPage();
            this.uxTabs.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxImageList
            // 
            this.uxImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.uxImageList, "uxImageList");
            this.uxImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // uxCreateInstance
            // 
            resources.ApplyResources(this.uxCreateInstance, "uxCreateInstance");
            this.uxCreateInstance.Name = "uxCreateInstance";
            this.uxCreateInstance.TabStop = true;
            this.uxCreateInstance.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleCreateInstanceViewClicked);
            // 
            // uxTabs
            // 
            resources.ApplyResources(this.uxTabs, "uxTabs");
            this.uxTabs.Controls.Add(this.uxGeneralPage);
            this.uxTabs.ImageList = this.uxImageList;
            this.uxTabs.Name = "uxTabs";
            this.uxTabs.SelectedIndex = 0;
            // 
            // uxGeneralPage
            // 
            resources.ApplyResources(this.uxGeneralPage, "uxGeneralPage");
            this.uxGeneralPage.Name = "uxGeneralPage";
            this.uxGeneralPage.UseVisualStyleBackColor = true;
            // 
            // SessionAnalysis
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxOK;
            this.Controls.Add(this.uxCreateInstance);
            this.Controls.Add(this.uxTabs);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxHelp);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SessionAnalysis";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.uxTabs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
