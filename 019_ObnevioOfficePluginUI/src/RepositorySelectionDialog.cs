/*
 * Presents the repository connectors known to App.Instance in a list and returns the user's choice
 * through the Connector property. Showing the form starts a BackgroundWorker that waits until
 * App.Instance reports the repositories loaded; its completion handler wraps each connector in a
 * ConnectorProxy, stores it in the connectors dictionary and adds a RepositoryItem to the list.
 * OK, double-click, single-connector auto-login and Attach each call GetEntry(1) on a connector,
 * assign Connector and close with DialogResult.OK. On closing, connectors other than an accepted
 * one are logged out and disposed. TryPassThroughSelection lets a caller skip showing the dialog
 * when exactly one connector exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.Metadata.UI;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Resource;

namespace Obnevio.OfficePlugin.UI
{
    public class RepositorySelectionDialog : FormWithLocalizer
    {
        /// <summary>
        /// Assigned by TryPassThroughSelection, TryUseSelectedConnector and uxAttach_Click, in each
        /// case after GetEntry(1) returned without throwing; callers should read it after a true
        /// result or DialogResult.OK.
        /// </summary>
        public IOPConnector Connector { get; private set; }

        /// <summary>
        /// List box entry; ToString returns DisplayName so the ListBox shows that text, while Name
        /// is the key used to look up the proxy in the connectors dictionary.
        /// </summary>
        private class RepositoryItem
        {
            public IOPConnector Connector { get; set; }
            public string DisplayName { get; set; }
            public string Name { get; set; }

            override public string ToString()
            {
                return this.DisplayName;
            }
        }

        #region Constructor
        public RepositorySelectionDialog()
        {
            InitializeComponent();
            this.SetRightToLeftLayout();
        }
        #endregion

        /// <summary>
        /// Returns true when App.Instance reports exactly one connector; zero or several give
        /// false. If repositories are not loaded and ScanNetwork is set, it returns false without
        /// loading and leaves loading to the dialog's worker. Exceptions from LoadRepository or
        /// GetEntry are not caught here and reach the caller.
        /// </summary>
        public bool TryPassThroughSelection()
        {
            if (!App.Instance.RepositoryLoaded)
            {
                if (App.Instance.ScanNetwork)
                {
                    return false;
                }
                App.Instance.LoadRepository(false);
            }

            ICollection<IOPConnector> connectors = App.Instance.GetConnectors();
            if (connectors.Count == 1)
            {
                // The raw connector is wrapped in a ConnectorProxy, as the dialog does for every
                // connector it hands out.
                this.Connector = new ConnectorProxy(connectors.ToArray()[0]);

                // GetEntry(1) is called before returning true, so a connector that fails here
                // throws instead of being reported as selected.
                this.Connector.GetEntry(1);
                return true;
            }

            return false;
        }

        #region FormWithLocalizer Methods

        protected override void LoadLocalizedStrings()
        {
            this.uxRepositoriesTitle.Text = Resource.Properties.Resources.RES12071;
            this.uxRefresh.Text = Resource.Properties.Resources.RES12062;
            this.uxOK.Text = Resource.Properties.Resources.RES12008;
            this.uxCancel.Text = Resource.Properties.Resources.RES12009;
            this.uxDetach.Text = Resource.Properties.Resources.Detach_Repository_Title;
            this.uxAttach.Text = Resource.Properties.Resources.Attach_Repository_Title;
            this.uxSaveLogInfo.Text = Resource.Properties.Resources.RES12069;
            
            this.Text = Resource.Properties.Resources.RES12070;

            base.LoadLocalizedStrings();
        }

        /// <summary>
        /// Proxies owned by the dialog, keyed by connector name with case-insensitive comparison,
        /// so "Repo" and "repo" share one entry. DisposeConnectors logs them out and disposes them.
        /// </summary>
        private Dictionary<string, IOPConnector> connectors = new Dictionary<string, IOPConnector>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Set true only after an Attach login succeeds; while true, the worker's completion
        /// handler skips preselection and auto-login.
        /// </summary>
        private bool hasLogin;

        /// <summary>
        /// Uses the selected list entry's proxy. The placeholder string or a missing selection is
        /// not a RepositoryItem and returns without action. GetEntry(1) runs before Connector is
        /// assigned. If it throws, the catch logs and shows the error, Connector keeps its old
        /// value, and the dialog stays open.
        /// </summary>
        private void TryUseSelectedConnector()
        {
            try
            {
                if (this.uxRepositories.Items.Count == 0)
                {
                    // no repo
                    this.uxOK.Enabled = false;
                    return;
                }

                bool succeeded = false;
                RepositoryItem repoItem = this.uxRepositories.SelectedItem as RepositoryItem;
                if(repoItem == null)
                {
                    return;
                }
                if (this.connectors.ContainsKey(repoItem.Name))
                {
                    IOPConnector connector = this.connectors[repoItem.Name];
                    connector.GetEntry(1);
                    succeeded = true;

                    this.Connector = connector;
                }

                if (succeeded)
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                LFMessageBoxUtil.ShowException(ex);
            }
        }

        private void uxOK_Click(object sender, EventArgs e)
        {
            this.TryUseSelectedConnector();
        }

        private void uxCancel_Click(object sender, EventArgs e)
        {
            // uxCancel also has DialogResult.Cancel set in InitializeComponent and is the form's
            // CancelButton, so Escape reaches here too.
            this.DialogResult = DialogResult.Cancel;
        }


        /// <summary>
        /// Opens the attach dialog and logs in. An already authenticated proxy with the same name
        /// is reused. Otherwise a new proxy is built from the dialog's connector or from
        /// App.Instance.CreateConnector and stored under its name, replacing any entry with that
        /// name. hasLogin is reset first and set only after GetEntry and RegisterRepository
        /// succeed. A failure is shown with a caption and leaves the dialog open.
        /// </summary>
        private void uxAttach_Click(object sender, EventArgs e)
        {
            try
            {
                this.hasLogin = false;
                using(RepositoryDialogWrapper dlg = new RepositoryDialogWrapper())
                {
                    if (dlg.ShowDialog())
                    {
                        lock (this.connectors)
                        {
                            IOPConnector op = null;
                            if (connectors.ContainsKey(dlg.Repository.Name) && connectors[dlg.Repository.Name].Authenticated)
                            {
                                op = connectors[dlg.Repository.Name];
                            }
                            else
                            {
                                if(dlg.Connector != null)
                                {
                                    op = new ConnectorProxy(dlg.Connector);
                                }
                                else
                                {
                                    op = new ConnectorProxy(App.Instance.CreateConnector(dlg.Repository));
                                }
                                this.connectors[op.Name] = op;
                            }

                            op.GetEntry(1);
                            App.Instance.RegisterRepository(op.RepositoryAdapter, true);

                            this.hasLogin = true;
                            this.Connector = op;
                        }
                    }
                }

                if(this.hasLogin)
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            catch (Exception ce)
            {
                LFMessageBoxUtil.ShowException(Resource.Properties.Resources.ERROR_CAPTAIN, ce);
            }
            
        }

        /// <summary>
        /// Removes the selected entry from the list and, if a proxy exists for it, unregisters it
        /// from App.Instance, logs it out, disposes it and drops it from the dictionary.
        /// </summary>
        private void uxDetach_Click(object sender, EventArgs e)
        {
            try
            {
                RepositoryItem repoItem = this.uxRepositories.SelectedItem as RepositoryItem;
                if (repoItem == null)
                {
                    return;
                }
                this.uxRepositories.Items.Remove(this.uxRepositories.SelectedItem);
                if (this.connectors.ContainsKey(repoItem.Name))
                {
                    IOPConnector iop = this.connectors[repoItem.Name];
                    App.Instance.UnregisterRepository(iop.RepositoryAdapter);

                    iop.LogOut();
                    iop.Dispose();
                    this.connectors.Remove(iop.Name);
                }

            }
            catch (Exception ex)
            {
                LFMessageBoxUtil.ShowException(ex);
            }
        }
        private void uxRefresh_Click(object sender, EventArgs e)
        {
           UpdateRepositories(true);
        }

        /// <summary>
        /// Disables the buttons and shows the RES13553 text as the only list item. Because it is a
        /// plain string, not a RepositoryItem, the selection handlers ignore it. All current
        /// proxies are disposed and the dictionary is cleared before the worker starts. uxRefresh
        /// stays disabled until the worker completes, so the Refresh button cannot call
        /// RunWorkerAsync while the worker is busy.
        /// </summary>
        private void UpdateRepositories(bool refresh)
        {
            this.uxOK.Enabled = false;
            this.uxDetach.Enabled = false;
            this.uxRefresh.Enabled = false;
            this.uxRepositories.Items.Clear();
            this.uxRepositories.Items.Add(Resource.Properties.Resources.RES13553);

            // here we dispose existing connectors
            this.DisposeConnectors(true);
            this.connectors.Clear();

            this.uxRetrieveReposWorker.RunWorkerAsync(refresh);
        }

        /// <summary>
        /// The CheckedChanged handler is detached while the box is reset to false, so resetting it
        /// does not write false into the newly selected repository's AutoLogin. The checkbox is
        /// enabled only when AutoLogin is already true, so here the user can turn saved login off
        /// but not on.
        /// </summary>
        private void uxRepositories_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.uxSaveLogInfo.CheckedChanged -= new System.EventHandler(this.uxSaveLogInfo_CheckedChanged);
            this.uxSaveLogInfo.Checked = false;
            this.uxSaveLogInfo.CheckedChanged += new System.EventHandler(this.uxSaveLogInfo_CheckedChanged);
            this.uxSaveLogInfo.Enabled = false;
            this.uxOK.Enabled = false;
            this.uxDetach.Enabled = false;
            if (this.uxRepositories.SelectedItem == null || !(this.uxRepositories.SelectedItem is RepositoryItem))
            {
                return;
            }
            RepositoryItem repoItem = this.uxRepositories.SelectedItem as RepositoryItem;
            if (repoItem == null)
            {
                return;
            }
            else
            {
                if (this.connectors.ContainsKey(repoItem.Name))
                {
                    IOPConnector connector = this.connectors[repoItem.Name];
                    this.uxSaveLogInfo.Checked = connector.RepositoryAdapter.AutoLogin;
                    this.uxSaveLogInfo.Enabled = connector.RepositoryAdapter.AutoLogin;
                    this.uxOK.Enabled = true;
                    this.uxDetach.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Acts only when the double-click left a valid index selected.
        /// </summary>
        private void uxRepositories_DoubleClick(object sender, EventArgs e)
        {
            if (this.uxRepositories.SelectedIndex >= 0 && this.uxRepositories.SelectedIndex < this.uxRepositories.Items.Count)
            {
                this.TryUseSelectedConnector();
            }
        }

        /// <summary>
        /// First load uses refresh false, so already loaded repositories are listed without a
        /// reload.
        /// </summary>
        private void RepositorySelectionDialog_Shown(object sender, EventArgs e)
        {
            this.UpdateRepositories(false);
        }

        /// <summary>
        /// Runs on the worker thread. With refresh true, RepositoryLoaded is cleared first so
        /// LoadRepository(true) starts a new load. The loop then polls every 100 ms until the flag
        /// is set, or until FormClosing calls CancelAsync and the result is marked cancelled.
        /// </summary>
        private void uxRetrieveReposWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool refresh = (bool)e.Argument;
            App app = App.Instance;
            if (refresh)
            {
                app.RepositoryLoaded = false;
            }
            app.LoadRepository(true);

            while (!app.RepositoryLoaded)
            {
                if (this.uxRetrieveReposWorker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// A cancelled run returns at once. An error re-enables Refresh, removes the placeholder
        /// and reports the error. Otherwise each connector whose name is not yet in the dictionary
        /// gets a proxy and a list entry, so a second connector with the same case-insensitive name
        /// is skipped. When hasLogin is false and any connector exists, index 0 is selected. With
        /// exactly one connector whose AutoLogin is set, the dialog accepts it at once.
        /// </summary>
        private void uxRetrieveReposWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if(e.Cancelled)
            {
                return;
            }

            if (e.Error != null)
            {
                this.uxRefresh.Enabled = true;
                this.uxRepositories.Items.Clear();
                EventLogger.LogException(e.Error);
                LFMessageBoxUtil.ShowException(e.Error);
                return;
            }

            try
            {
                this.uxRefresh.Enabled = true;
                this.uxRepositories.Items.Clear();
                int initialIndex = -1;
                ICollection<IOPConnector> coll = App.Instance.GetConnectors();
                foreach (IOPConnector conn in coll)
                {
                    lock (connectors)
                    {
                        if (!connectors.ContainsKey(conn.Name))
                        {
                            IOPConnector proxy = new ConnectorProxy(conn);
                            this.connectors.Add(proxy.Name, proxy);
                            this.uxRepositories.Items.Add(new RepositoryItem()
                            {
                                Connector = proxy,
                                DisplayName = proxy.RepositoryAdapter.DisplayName,
                                Name = proxy.RepositoryAdapter.Name
                            });
                        }
                    }
                }

                lock (this.connectors)
                {
                    if (!hasLogin)
                    {
                        if (initialIndex < 0 && coll.Count > 0)
                        {
                            initialIndex = 0;
                        }
                        // Setting SelectedIndex raises uxRepositories_SelectedIndexChanged; the
                        // explicit enables below then set OK and Detach from initialIndex.
                        this.uxRepositories.SelectedIndex = initialIndex;
                        this.uxOK.Enabled = !(initialIndex == -1);
                        this.uxDetach.Enabled = !(initialIndex == -1);

                        if (coll.Count == 1)
                        {
                            RepositoryItem repoItem = this.uxRepositories.SelectedItem as RepositoryItem;
                            if(repoItem == null)
                            {
                                return;
                            }
                            if (this.connectors[repoItem.Name].RepositoryAdapter.AutoLogin)
                            { 
                                this.TryUseSelectedConnector();
                            }
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                LFMessageBoxUtil.ShowException(ex);
            }
        }

        /// <summary>
        /// Writes the checkbox state into the selected proxy's RepositoryAdapter.AutoLogin. With no
        /// valid selection, the box is forced to false. That raises this handler again only if the
        /// value changed, and the second pass takes the same branch with nothing left to change.
        /// </summary>
        private void uxSaveLogInfo_CheckedChanged(object sender, EventArgs e)
        {
            if (this.uxRepositories.SelectedItem == null || !(this.uxRepositories.SelectedItem is RepositoryItem))
            {
                this.uxSaveLogInfo.Checked = false;
                this.uxOK.Enabled = false;
                this.uxDetach.Enabled = false;
                return;
            }

            RepositoryItem repoItem = this.uxRepositories.SelectedItem as RepositoryItem;
            if(repoItem == null)
            {
                return;
            }
            else
            {
                if (this.connectors.ContainsKey(repoItem.Name))
                {
                    this.connectors[repoItem.Name].RepositoryAdapter.AutoLogin = this.uxSaveLogInfo.Checked;
                }
            }
        }

        /// <summary>
        /// Cancelling lets the DoWork polling loop exit. Connectors are then released, keeping only
        /// one that was accepted with OK.
        /// </summary>
        private void RepositorySelectionDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.uxRetrieveReposWorker != null)
            {
                this.uxRetrieveReposWorker.CancelAsync();
            }
            this.DisposeConnectors(false);
        }

        /// <summary>
        /// A connector is kept only when disposeAll is false, DialogResult is OK and it is the
        /// chosen Connector. Example: proxies A, B and C with B accepted; A and C are logged out
        /// and disposed, and B goes to the caller. Entries are not removed from the dictionary;
        /// UpdateRepositories clears it afterwards.
        /// </summary>
        private void DisposeConnectors(bool disposeAll)
        {
            foreach(KeyValuePair<string, IOPConnector> pair in this.connectors)
            {
                if (disposeAll ||
                    this.DialogResult != DialogResult.OK ||
                    this.Connector != pair.Value)
                {
                    pair.Value.LogOut();
                    pair.Value.Dispose();
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and applies their layout from the form's resources. It wires every
        /// event handler used above. uxOK is the AcceptButton, so Enter runs uxOK_Click, and
        /// uxCancel is the CancelButton. The constructor runs this before SetRightToLeftLayout.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositorySelectionDialog));
            this.uxRepositoriesTitle = new System.Windows.Forms.Label();
            this.uxRepositories = new System.Windows.Forms.ListBox();
            this.uxRefresh = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxSaveLogInfo = new System.Windows.Forms.CheckBox();
            this.uxRetrieveReposWorker = new System.ComponentModel.BackgroundWorker();
            this.uxDetach = new System.Windows.Forms.Button();
            this.uxAttach = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new Obnevio.Metadata.UI.RtlPanel();
            this.panel2 = new Obnevio.Metadata.UI.RtlPanel();
            this.panel3 = new Obnevio.Metadata.UI.RtlPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();

            // 
            // uxRepositoriesTitle
            // 
            resources.ApplyResources(this.uxRepositoriesTitle, "uxRepositoriesTitle");
            this.uxRepositoriesTitle.Name = "uxRepositoriesTitle";
            // 
            // uxRepositories
            // 
            this.uxRepositories.FormattingEnabled = true;
            resources.ApplyResources(this.uxRepositories, "uxRepositories");
            this.uxRepositories.Name = "uxRepositories";
            this.uxRepositories.SelectedIndexChanged += new System.EventHandler(this.uxRepositories_SelectedIndexChanged);
            this.uxRepositories.DoubleClick += new System.EventHandler(this.uxRepositories_DoubleClick);
            // 
            // uxRefresh
            // 
            resources.ApplyResources(this.uxRefresh, "uxRefresh");
            this.uxRefresh.Name = "uxRefresh";
            this.uxRefresh.UseVisualStyleBackColor = true;
            this.uxRefresh.Click += new System.EventHandler(this.uxRefresh_Click);
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            this.uxCancel.Click += new System.EventHandler(this.uxCancel_Click);
            // 
            // uxSaveLogInfo
            // 
            resources.ApplyResources(this.uxSaveLogInfo, "uxSaveLogInfo");
            this.uxSaveLogInfo.Name = "uxSaveLogInfo";
            this.uxSaveLogInfo.UseVisualStyleBackColor = true;
            this.uxSaveLogInfo.CheckedChanged += new System.EventHandler(this.uxSaveLogInfo_CheckedChanged);
            // 
            // uxRetrieveReposWorker
            // 
            this.uxRetrieveReposWorker.WorkerSupportsCancellation = true;
            this.uxRetrieveReposWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.uxRetrieveReposWorker_DoWork);
            this.uxRetrieveReposWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.uxRetrieveReposWorker_RunWorkerCompleted);
            // 
            // uxDetach
            // 
            resources.ApplyResources(this.uxDetach, "uxDetach");
            this.uxDetach.Name = "uxDetach";
            this.uxDetach.UseVisualStyleBackColor = true;
            this.uxDetach.Click += new System.EventHandler(this.uxDetach_Click);
            // 
            // uxAttach
            // 
            resources.ApplyResources(this.uxAttach, "uxAttach");
            this.uxAttach.Name = "uxAttach";
            this.uxAttach.UseVisualStyleBackColor = true;
            this.uxAttach.Click += new System.EventHandler(this.uxAttach_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.uxRepositoriesTitle);
            this.panel1.Controls.Add(this.uxSaveLogInfo);
            this.panel1.Controls.Add(this.uxRepositories);
            this.panel1.Name = "panel1";
            this.panel1.RightToLeftLayout = false;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.uxDetach);
            this.panel2.Controls.Add(this.uxRefresh);
            this.panel2.Controls.Add(this.uxAttach);
            this.panel2.Name = "panel2";
            this.panel2.RightToLeftLayout = false;
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.tableLayoutPanel1.SetColumnSpan(this.panel3, 2);
            this.panel3.Controls.Add(this.uxOK);
            this.panel3.Controls.Add(this.uxCancel);
            this.panel3.Name = "panel3";
            this.panel3.RightToLeftLayout = false;
            // 
            // RepositorySelectionDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RepositorySelectionDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RepositorySelectionDialog_FormClosing);
            this.Shown += new System.EventHandler(this.RepositorySelectionDialog_Shown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label uxRepositoriesTitle;
        private System.Windows.Forms.ListBox uxRepositories;
        private System.Windows.Forms.Button uxRefresh;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.CheckBox uxSaveLogInfo;
        /// <summary>
        /// Created with WorkerSupportsCancellation set, which CancelAsync in FormClosing needs;
        /// DoWork checks CancellationPending each poll.
        /// </summary>
        private System.ComponentModel.BackgroundWorker uxRetrieveReposWorker;
        private System.Windows.Forms.Button uxDetach;
        private System.Windows.Forms.Button uxAttach;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Metadata.UI.RtlPanel panel1;
        private Metadata.UI.RtlPanel panel2;
        private Metadata.UI.RtlPanel panel3;
    }
}
