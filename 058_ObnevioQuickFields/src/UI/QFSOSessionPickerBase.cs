/*
 * Shows the sessions returned by the QuickFields connection in a sortable list and lets the user
 * pick one. RefreshSessions, called from the constructor and by F5, shows the loading label,
 * clears the list and fetches sessions on a BackgroundWorker. SessionsLoaded then fills the list,
 * hides the label and sizes the columns. The loading label doubles as the busy flag read by
 * IsLoading. Clicking OK or double-clicking a row checks the user's effective rights on the
 * selected session before the dialog closes with OK; a "Deny Access" result keeps it open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.UI;
using Obnevio.QuickFields.Connection.Models.Rest;
using Obnevio.QuickFields.Connection.Exceptions;

namespace Obnevio.QuickFields.UI
{
    public class QFSOSessionPickerBase : Form
    {
        /// <summary> 
        /// List of sessions on the server
        /// </summary>
        protected IEnumerable<Session> sessions;

        /// <summary> 
        /// Required designer variable
        /// </summary>
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Button uxCancel;
        /// <summary>
        /// uxOK carries DialogResult OK, so a click closes the dialog unless uxOK_Click resets the
        /// result to None.
        /// </summary>
        protected System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.ColumnHeader uxSessionName;
        private System.Windows.Forms.ColumnHeader uxSessionModifiedDate;

        protected BatchProcessor.UI.ExtendedListView uxSessions;

        /// <summary>
        /// Displays load message while sessions are loaded
        /// </summary>
        protected Label uxLoadLabel;
        private ColumnHeader uxSessionModifier;

        /// <summary>
        /// Index of the column last sorted by; -1 means none yet, so the first click on any column
        /// sorts ascending.
        /// </summary>
        private int sortColumn = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        public QFSOSessionPickerBase()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            RefreshSessions();
        }

        /// <summary>
        /// Can run again while the form is open; F5 only calls it when IsLoading is false, so two
        /// loads do not overlap from that key.
        /// </summary>
        public void RefreshSessions()
        {
            uxLoadLabel.Visible = true;
            uxSessions.Items.Clear();
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(LoadSessions);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SessionsLoaded);
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Checks the IsVisible property for the uxLoadLabel to determine if the the form is loading
        /// </summary>
        internal bool IsLoading
        {
            get
            {
                // Visible from RefreshSessions until SessionsLoaded finishes, so this reads true
                // while a load is in flight, and stays true if the dialog was cancelled before the
                // load ended, since SessionsLoaded then returns early.
                return this.uxLoadLabel.Visible;
            }
        }

        /// <summary>
        /// Fills the sessions list on background thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadSessions(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on the worker thread; a failure here is turned into an empty list plus an
                // error box, so the completed handler receives a list rather than an error.
                e.Result = QFManager.Instance.Connection.GetSessions();
            }
            catch (Exception ex)
            {
                e.Result = new List<Session>();
                string exceptionMsg = String.Format(Resources.GetSessionsError, ex.Message);
                // The error box is skipped when the form is hosted in the designer.
                if (!DesignMode)
                {
                    BPManager.ShowErrorBox(exceptionMsg);
                }
            }
        }

        /// <summary>
        /// Sets up the ListView containing sessions
        /// </summary>
        private void SessionsLoaded(object sender, RunWorkerCompletedEventArgs e)
        {
            // load the sessions into the list
            if ((this.DialogResult == DialogResult.Cancel))
            {
                // If the user cancelled while loading, the list is left unfilled and the loading
                // label stays visible.
                return;
            }

            // Exceptions inside LoadSessions are caught there, so this branch sees failures that
            // escape its try block.
            if (e.Error != null)
            {
                // There was an error loading sessions.
                this.sessions = new List<Session>();
                string exceptionMsg = String.Format(Resources.GetSessionsError, e.Error.Message);
                if (!DesignMode)
                {
                    BPManager.ShowErrorBox(exceptionMsg);
                }
            }
            else if (e.Cancelled == true)
            {
                this.sessions = new List<Session>();
            }
            else
            {
                this.sessions = e.Result as IEnumerable<Session>;   // get the sessions if we loaded them
            }

            // A null or non-session result from the worker lands here and is reported with an
            // empty message.
            if (this.sessions == null)
            {
                this.sessions = new List<Session>();

                string exceptionMsg = String.Format(Resources.GetSessionsError, string.Empty);
                if (!DesignMode)
                {
                    BPManager.ShowErrorBox(exceptionMsg);
                }
            }

            foreach (Session session in sessions)
            {
                // Columns are name, modifier and modification date shown in local time; the
                // Session sits in the Tag for uxOK_Click and the description becomes the tooltip.
                String[] rgstr = { session.Name, session.Modifier, session.ModificationDate.ToLocalTime().ToString() };
                System.Windows.Forms.ListViewItem item = new ListViewItem(rgstr);
                item.Tag = session;
                item.ToolTipText = session.Description;

                uxSessions.Items.Add(item);
            }
            uxLoadLabel.Visible = false;

            // Columns are sized after the items are in, since auto-sizing measures content.
            ResizeColumns();
        }
        private void QFSOSessionPickerBase_ResizeEnd(object sender, EventArgs e)
        {
            ResizeColumns();
        }

        private void ResizeColumns()
        {
            // Modifier and date columns fit their content when rows exist, else get 150 pixels
            // each; the name column takes the rest, e.g. client width 500 with 120 and 140 leaves
            // 240.
            if (uxSessions.Items.Count > 0)
            {
                uxSessions.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.ColumnContent);
                uxSessions.AutoResizeColumn(2, ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            else
            {
                uxSessions.Columns[1].Width = 150;
                uxSessions.Columns[2].Width = 150;
            }
            uxSessions.Columns[0].Width = uxSessions.ClientSize.Width - uxSessions.Columns[1].Width - uxSessions.Columns[2].Width;
        }

        /// <summary>
        /// Handles double click on the sessions list
        /// </summary>
        private void uxSessions_DoubleClick(object sender, System.EventArgs e)
        {
            // see if we have a selection
            if (uxSessions.SelectedItems.Count > 0)
            {
                // treat this just like the user clicked the OK button
                uxOK.PerformClick();
            }
        }

        /// <summary>
        /// Enables or disables the ok button
        /// </summary>
        private void uxSessions_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // disable the ok button if we don't have a selection
            uxOK.Enabled = (uxSessions.SelectedItems.Count > 0);
        }

        private void QFSOSessionPickerBase_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so F5 reaches the form even when the list has focus.
            if (e.KeyData == System.Windows.Forms.Keys.F5 && !this.IsLoading)
            {
                RefreshSessions();
                e.SuppressKeyPress = true;
            }
        }

        private void uxSessions_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A new column starts ascending; clicking the same column again flips the order, e.g.
            // column 1 twice gives ascending then descending, and switching to column 0 resets to
            // ascending.
            if (e.Column != sortColumn)
            {
                sortColumn = e.Column;
                uxSessions.Sorting = SortOrder.Ascending;
            }
            else if (uxSessions.Sorting == SortOrder.Ascending)
            {
                uxSessions.Sorting = SortOrder.Descending;
            }
            else
            {
                uxSessions.Sorting = SortOrder.Ascending;
            }
            Obnevio.UI.LV.SetSortIcon(uxSessions, e.Column, uxSessions.Sorting);
            // A new sorter is built for every click from the chosen column and order, then the
            // list is sorted with it.
            uxSessions.ListViewItemSorter = new SessionListSorter(e.Column, uxSessions.Sorting);
            uxSessions.Sort();
        }

        private void uxOK_Click(object sender, EventArgs e)
        {
            if (uxSessions.SelectedItems.Count > 0)
            {
                bool exceptionOccurred = false;
                try
                {
                    // The selected item's Tag is the Session set in SessionsLoaded; rights come
                    // back as text and are compared exactly against "Viewer" and "Deny Access".
                    var rights = QFManager.Instance.Connection.GetEffectiveRights(uxSessions.SelectedItems[0].Tag as Session);
                    if (rights.Rights.Equals("Viewer"))
                    {
                        // Viewers are told the session is view-only, but the dialog still closes
                        // with OK.
                        BPManager.ShowMessageBox(Resources.ViewOnlySession, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else if (rights.Rights.Equals("Deny Access"))
                    {
                        // Only this "Deny Access" answer sets the flag; thrown exceptions are
                        // reported below without setting it.
                        exceptionOccurred = true;
                    }
                }
                catch (Exception ex)
                {
                    if (ex is AggregateException)
                    {
                        var aggregateException = ex as AggregateException;
                        // Only the first inner exception is examined; an exact
                        // ConnectionFailedException type is reported as a missing session,
                        // anything else by its message.
                        if (aggregateException.InnerExceptions[0].GetType() == typeof(ConnectionFailedException))
                        {
                            BPManager.ShowErrorBox(Resources.SessionNotFound);
                        }
                        else
                        {
                            BPManager.ShowErrorBox(aggregateException.InnerExceptions[0].Message);
                        }
                    }
                    else
                    {
                        BPManager.ShowErrorBox(ex.Message);
                    }
                }
                // Without access the message is shown and the dialog stays open.
                if (exceptionOccurred)
                {
                    BPManager.ShowErrorBox(Resources.PublishDialog_PublishFail_NoAccessRight);
                    // Resetting DialogResult to None cancels the close that the OK button's own
                    // DialogResult would cause.
                    this.DialogResult = DialogResult.None;
                }
            }
        }

        /// <summary>
        /// Sorter for the sessions that come from the Server
        /// </summary>
        private class SessionListSorter : System.Collections.IComparer
        {
            private int col;
            private SortOrder order;

            /// <summary>
            /// Default sorter: first column, ascending.
            /// </summary>
            public SessionListSorter()
            {
                col = 0;
                order = SortOrder.Ascending;
            }
            public SessionListSorter(int column, SortOrder order)
            {
                col = column;
                this.order = order;
            }

            public int Compare(object x, object y) // IComparer Member
            {
                int returnVal = -1;
                // Column 2 holds dates, compared as DateTime so they order by time rather than by
                // text; the other columns use String.Compare on their text.
                if (col != 2)
                {
                    returnVal = String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
                }
                else
                {
                    try
                    {
                        // The text was written with ToString in the current culture, and
                        // DateTime.Parse reads it back in that culture.
                        DateTime date1 = DateTime.Parse(((ListViewItem)x).SubItems[col].Text);
                        DateTime date2 = DateTime.Parse(((ListViewItem)y).SubItems[col].Text);
                        returnVal = DateTime.Compare(date1, date2);
                    }
                    catch
                    {
                        // An unparsable date counts as equal to the other, and is returned before
                        // the descending flip.
                        return 0;
                    }
                }
                // Descending order is the ascending result with its sign flipped.
                if (order == SortOrder.Descending)
                    returnVal *= -1;
                return returnVal;
            }
        }
        #region Windows Form Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QFSOSessionPickerBase));
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxLoadLabel = new System.Windows.Forms.Label();
            this.uxSessions = new Obnevio.BatchProcessor.UI.ExtendedListView();
            this.uxSessionName = new System.Windows.Forms.ColumnHeader();
            this.uxSessionModifier = new System.Windows.Forms.ColumnHeader();
            this.uxSessionModifiedDate = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
            // 
            // uxLoadLabel
            // 
            resources.ApplyResources(this.uxLoadLabel, "uxLoadLabel");
            this.uxLoadLabel.BackColor = System.Drawing.SystemColors.Window;
            this.uxLoadLabel.Name = "uxLoadLabel";
            // 
            // uxSessions
            // 
            resources.ApplyResources(this.uxSessions, "uxSessions");
            this.uxSessions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.uxSessionName,
            this.uxSessionModifier,
            this.uxSessionModifiedDate});
            this.uxSessions.FullRowSelect = true;
            this.uxSessions.Name = "uxSessions";
            this.uxSessions.ShowItemToolTips = true;
            this.uxSessions.UseCompatibleStateImageBehavior = false;
            this.uxSessions.View = System.Windows.Forms.View.Details;
            this.uxSessions.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.uxSessions_ColumnClick);
            this.uxSessions.SelectedIndexChanged += new System.EventHandler(this.uxSessions_SelectedIndexChanged);
            this.uxSessions.DoubleClick += new System.EventHandler(this.uxSessions_DoubleClick);
            // 
            // uxSessionName
            // 
            resources.ApplyResources(this.uxSessionName, "uxSessionName");
            // 
            // uxSessionModifier
            // 
            resources.ApplyResources(this.uxSessionModifier, "uxSessionModifier");
            // 
            // uxSessionModifiedDate
            // 
            resources.ApplyResources(this.uxSessionModifiedDate, "uxSessionModifiedDate");
            // 
            // QFSOSessionPickerBase
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxLoadLabel);
            this.Controls.Add(this.uxSessions);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QFSOSessionPickerBase";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResizeEnd += new System.EventHandler(this.QFSOSessionPickerBase_ResizeEnd);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.QFSOSessionPickerBase_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
