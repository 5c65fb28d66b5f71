/*
 * Displays import progress that an import worker reports through IUpdateImportProgress, with a
 * report tree of import errors and a cancel button. Each interface method checks InvokeRequired
 * and, when called off the UI thread, re-invokes itself through Invoke so all control updates run
 * on the thread that owns the form. StartImport resets the counters and shows the dialog. For each
 * document, BeforeImportDocument and UpdateStepCount set the title and the per-document bar's
 * range, UpdateStepTitle advances it, and AfterImportDocument advances the overall bar.
 * ReportError adds error nodes at any time. StopImport either closes the dialog or, once errors
 * exist, keeps it open for review. The cancelled, workDone and hasError flags are shared by the
 * cancel button and these methods.
 */
using System;
using System.Windows.Forms;

using Obnevio.Metadata.UI;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.OfficePlugin.UI.Event;
using Obnevio.OfficePlugin.Base;
using System.Drawing;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// Importing progress dialog in Obnevio RM outlook plugin or Obnevio WA outlook plugin.
    /// </summary>
    public partial class OutlookImportProgressDialog : FormWithLocalizer, IUpdateImportProgress
    {
        // Class Style: Disable System Close Button
        private const int NO_CLOSE_BUTTON = 0x200;
        /// <summary>
        /// Size of the file-type icons in the error tree's image list, which ReportError creates on
        /// the first error.
        /// </summary>
        private static readonly System.Drawing.Size SMALL_ICON_SIZE = new System.Drawing.Size(16, 16);

        /// <summary>
        /// Owner passed to Show in StartImport; when null the dialog is shown without an owner.
        /// </summary>
        System.Windows.Forms.IWin32Window parentWnd;

        //update import progress
        private int importDocument;
        /// <summary>
        /// importDocument is the 1-based number of the document in progress and never exceeds
        /// totalDocumentCount; BeforeImportDocument raises it and StartImport resets it to 0.
        /// </summary>
        private int totalDocumentCount;

        //cancel import to import manager
        private bool cancelled;

        //do not close form until error report is reviewed
        private bool workDone;
        /// <summary>
        /// Set by the first non-null ReportError and not reset anywhere in this class; it decides
        /// whether StopImport closes the form and what IsReadyForClose returns.
        /// </summary>
        private bool hasError;

        /// <summary>
        /// Keyed by file extension so that nodes with the same extension share one icon.
        /// </summary>
        private ImageList imageList;

        //error object when clicking error report items
        private Obnevio.OfficePlugin.Base.ImportError selectedError;

        /// <summary>
        /// Built in the constructor rather than the designer; uxReport_NodeMouseClick sets each
        /// item's visibility before every show.
        /// </summary>
        private ContextMenuStrip uxReportContextMenu;
        private ToolStripMenuItem uxOpenItem;
        private ToolStripMenuItem uxDetailsMenuItem;

        /// <summary>
        /// event opening import item in outlook database
        /// </summary>
        public event OpenImportMailHandler OpenImportMail;

        /// <summary>
        /// flag for import manager termination
        /// </summary>
        public bool Cancelled
        {
            get
            {
                // Set by the cancel button or CancelImport and cleared by StartImport, so a worker
                // polling it sees each run start uncancelled.
                return this.cancelled;
            }
        }
        /// <summary>
        /// Get Params to remove close Button.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var parameters = base.CreateParams;
                // OR-ing keeps every class style the base form sets and only adds this bit.
                parameters.ClassStyle = parameters.ClassStyle | NO_CLOSE_BUTTON;

                return parameters;
            }
        }
        /// <summary>
        /// Constructor of OutlookImportProgressDialog
        /// </summary>
        /// <param name="captain">The caption shown at the top of the form.</param>
        public OutlookImportProgressDialog(string captain)
                : this(captain, true)
        {
        }
        /// <summary>
        /// Constructor of OutlookImportProgressDialog
        /// </summary>
        /// <param name="captain">The caption shown at the top of the form.</param>
        /// <param name="supportCancel"></param>
        public OutlookImportProgressDialog(string captain, bool supportCancel)
            : this(captain, supportCancel, null)
        { }

        /// <summary>
        /// When left empty, LoadLocalizedStrings uses the resource caption instead.
        /// </summary>
        string caption = string.Empty;
        TimeSpan updateTime = TimeSpan.FromMilliseconds(200d);
        DateTime lastUpdate = DateTime.Now;

        /// <summary>
        /// Constructor of OutlookImportProgressDialog
        /// </summary>
        /// <param name="captain">The caption shown at the top of the form.</param>
        /// <param name="supportCancel"></param>
        /// <param name="parentWnd"></param>
        public OutlookImportProgressDialog(string captain, bool supportCancel, IWin32Window parentWnd)
        {
            InitializeComponent();

            this.caption = captain;
            // Hiding the whole panel also hides the Close button that StopImport offers after
            // errors.
            this.uxCancelPanel.Visible = supportCancel;
            this.parentWnd = parentWnd;

            this.uxImportProgress.Minimum = 0;
            // With Step 1, each PerformStep advances by one; the Maximum values are set later by
            // StartImport and UpdateStepCount.
            this.uxImportProgress.Step = 1;

            this.uxDocumentProgress.Minimum = 0;
            this.uxDocumentProgress.Step = 1;

            this.uxReportContextMenu = new ContextMenuStrip();
            // The menu items are text-only, so both margins are turned off.
            this.uxReportContextMenu.ShowImageMargin = false;
            this.uxReportContextMenu.ShowCheckMargin = false;

            this.uxOpenItem = new ToolStripMenuItem();
            this.uxOpenItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.uxOpenItem.Click += uxOpenItem_Click;
            this.uxReportContextMenu.Items.Add(this.uxOpenItem);

            this.uxDetailsMenuItem = new ToolStripMenuItem();
            this.uxDetailsMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.uxDetailsMenuItem.Click += uxDetailsMenuItem_Click;
            this.uxReportContextMenu.Items.Add(this.uxDetailsMenuItem);

            // Must run after the context menu exists, because the SetRightToLeftLayout override
            // reads uxReportContextMenu and would fail on null.
            this.SetRightToLeftLayout();
        }

        /// <summary>
        /// While work is running, the button only requests cancellation: it disables itself, shows
        /// the abort text and disables the report, and the worker is expected to read Cancelled and
        /// end with StopImport. Once StopImport has set workDone, the same button reads Close and
        /// closes the form.
        /// </summary>
        private void uxCancel_Click(object sender, EventArgs e)
        {
            cancelled = true;

            if (!workDone)
            {
                uxCancel.Enabled = false;
                uxCancel.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_Abort;
                if (hasError)
                {
                    uxReport.Enabled = false;
                }
            }
            else
            {
                this.Close();
            }
        }

        private void uxOpenItem_Click(object sender, EventArgs e)
        {
            if (sender is System.Windows.Forms.TreeNode)
            {
                selectedError = ((System.Windows.Forms.TreeNode)sender).Tag as Obnevio.OfficePlugin.Base.ImportError;
            }
            // Uses the error remembered from the last right-click and opens it only when it names
            // an item and something handles OpenImportMail.
            if (selectedError is not null && selectedError.ItemId != Guid.Empty && OpenImportMail is not null)
            {
                OpenImportItem();
            }
        }

        private void uxDetailsMenuItem_Click(object sender, EventArgs e)
        {
            // Details need an exception to show, so errors with only an item name do nothing here.
            if (selectedError is not null && selectedError.Exception is not null)
            {
                ShowErrorDetails();
            }
        }

        private void uxReport_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Only a right-click opens the menu, and only when at least one of its two items
            // applies to the clicked node's error.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                this.selectedError = e.Node.Tag as Obnevio.OfficePlugin.Base.ImportError;
                if (this.selectedError is not null)
                {
                    if ((this.selectedError.ItemId != Guid.Empty && this.OpenImportMail is not null) || this.selectedError.Exception is not null)
                    {
                        this.uxOpenItem.Visible = (this.selectedError.ItemId != Guid.Empty) && (this.OpenImportMail is not null);
                        this.uxDetailsMenuItem.Visible = (this.selectedError.Exception is not null);
                        // The node's Y within the tree is shifted by the Top of uxReport and
                        // uxReportPanel to place the menu relative to the form.
                        this.uxReportContextMenu.Show(this, new System.Drawing.Point(e.Location.X, this.uxReportPanel.Top + this.uxReport.Top + e.Location.Y));
                        // Selects the clicked node so that the highlighted row matches the error
                        // that the menu acts on.
                        this.uxReport.SelectedNode = e.Node;
                    }
                }
            }
        }

        private void uxReport_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (this.uxReport.SelectedNode == null)
            {
                return;
            }

            this.selectedError = this.uxReport.SelectedNode.Tag as Obnevio.OfficePlugin.Base.ImportError;
            if (this.selectedError is not null)
            {
                // Opening the item takes precedence over details; for example, an error with both
                // a non-empty ItemId and an exception opens the item and shows no details.
                if ((this.selectedError.ItemId != Guid.Empty && this.OpenImportMail is not null) || this.selectedError.Exception is not null)
                {
                    if (this.selectedError.ItemId != Guid.Empty && this.OpenImportMail is not null)
                    {
                        this.OpenImportItem();
                        return;
                    }

                    this.ShowErrorDetails();
                }
            }
        }

        private void OpenImportItem()
        {
            // Callers check that OpenImportMail has a handler and that ItemId is non-empty before
            // calling, since the event is raised directly.
            this.OpenImportMail(new OpenImportDocumentEventArgs { ItemId = selectedError.ItemId });
        }

        private void ShowErrorDetails()
        {
            Exception ex = this.selectedError.Exception;

            // The using block disposes the details dialog after its modal ShowDialog returns.
            using (ErrorDetailsDialog dialogError = new ErrorDetailsDialog())
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder(128);
                // Text order is the outer message, then each inner exception's message and stack
                // trace in chain order, and finally the outer stack trace. For example, A wrapping
                // B gives A's message, B's message, B's trace, then A's trace, separated by blank
                // lines.
                sb.AppendLine(ex.Message);

                Exception innerException = ex.InnerException;
                while (innerException != null)
                {
                    sb.AppendLine();
                    sb.AppendLine(innerException.Message);

                    string st = innerException.StackTrace;
                    if (!string.IsNullOrEmpty(st))
                    {
                        sb.AppendLine();
                        sb.AppendLine(st);
                    }

                    innerException = innerException.InnerException;
                }

                if (!string.IsNullOrEmpty(ex.StackTrace))
                {
                    sb.AppendLine();
                    sb.AppendLine(ex.StackTrace);
                }

                dialogError.Details = sb.ToString();
                dialogError.ShowDialog(this);
            }
        }

        /// <summary>
        /// Recursively builds a node for an error and all of its sub-errors. It writes itemId into
        /// every error it visits, so opening from any child node targets the same item.
        /// </summary>
        private TreeNode CreateErrorNode(Obnevio.OfficePlugin.Base.ImportError error, Guid itemId)
        {
            error.ItemId = itemId;

            string name = error.ItemName;
            string tooltip = string.Empty;
            bool isMailItem = true;
            // Without an item name, the node shows the exception message, and isMailItem becomes
            // false so that the same text is not repeated as a tooltip.
            if (error.Exception is not null)
            {
                tooltip = error.Exception.Message;
                if (string.IsNullOrEmpty(name))
                {
                    isMailItem = false;
                    name = error.Exception.Message;
                }
            }

            var node = new System.Windows.Forms.TreeNode(name);
            node.Tag = error;

            if (isMailItem)
            {
                node.ToolTipText = tooltip;
            }

            // The icon key is the extension that LongPath.GetExtension returns for the name with
            // illegal path characters removed. Each icon is added to the image list only once per
            // extension.
            if (!string.IsNullOrEmpty(name))
            {
                string extension = LongPath.GetExtension(Obnevio.OfficePlugin.Base.Utility.IOUtil.ReplaceIllegalPathChar(name, ""));
                node.ImageKey = extension;
                node.SelectedImageKey = extension;

                if (!imageList.Images.ContainsKey(extension))
                {
                    System.Drawing.Icon fileIcon = Obnevio.Metadata.UI.Utility.IconsUtil.GetIconByFileExtension(extension, false);
                    imageList.Images.Add(extension, fileIcon);
                }
            }

            // Sub-errors become child nodes carrying the same itemId.
            foreach (Obnevio.OfficePlugin.Base.ImportError subError in error.SubErrors)
            {
                node.Nodes.Add(this.CreateErrorNode(subError, itemId));
            }

            return node;
        }

        /// <summary>
        /// Right-to-left alignment is done by hand: each title's Left is set to the panel width
        /// minus the label width, so the text stays right-aligned after its length changes. The
        /// report title is only moved once errors exist, and in left-to-right mode nothing is
        /// changed.
        /// </summary>
        private void UpdateLayout()
        {
            if (this.RightToLeft == RightToLeft.Yes)
            {
                this.uxImportTitle.Left = this.uxProgressPanel.Width - this.uxImportTitle.Width;
                this.uxDocumentTitle.Left = this.uxProgressPanel.Width - this.uxDocumentTitle.Width;
                if (this.hasError)
                {
                    this.uxReportTitle.Left = this.uxReportPanel.Width - this.uxReportTitle.Width;
                }
            }
        }

        protected override void LoadLocalizedStrings()
        {
            // A caption passed to the constructor overrides the resource caption.
            if (string.IsNullOrEmpty(caption))
            {
                this.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_Caption;
            }
            else
            {
                this.Text = caption;
            }

            // These texts match those that StartImport sets at the start of each run.
            this.uxCancel.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12009;
            this.uxImportTitle.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_ImportTitle;
            this.uxDocumentTitle.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_PrepareTitle;

            this.uxOpenItem.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_ReportOpen;
            this.uxDetailsMenuItem.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_ReportDetails;
            this.uxReportTitle.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_Errors;

            base.LoadLocalizedStrings();
        }

        protected override void SetRightToLeftLayout()
        {
            // The context menu is not in the form's Controls, so it is given the form's
            // RightToLeft here.
            base.SetRightToLeftLayout();
            uxReportContextMenu.RightToLeft = this.RightToLeft;
        }

        #region IUpdateImportProgress Members

        /// <summary>
        /// flag - can import manager form close?
        /// show report panel -> not close
        /// </summary>
        public bool IsReadyForClose
        {
            get
            {
                // False as soon as any error has been reported, because the dialog then stays open
                // for reviewing the report.
                return !hasError;
            }
        }

        /// <summary>
        /// Signatures used to marshal calls that take arguments through Invoke.
        /// </summary>
        delegate void StartImportDelegate(int documentCount);
        /// <summary>
        /// import manager inform UI to display import documents
        /// </summary>
        /// <param name="documentCount">import document count in apporintment and emails</param>
        public void StartImport(int documentCount)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks until the UI thread has run the call, and on that thread
                // InvokeRequired is false, so the re-entered call does the work.
                this.Invoke(new StartImportDelegate(StartImport), new object[] { documentCount });
                return;
            }

            // Resets the state of one run so the dialog can be reused; hasError and existing
            // report nodes are left as they are.
            this.cancelled = false;
            this.workDone = false;
            this.importDocument = 0;
            this.totalDocumentCount = documentCount;

            this.uxDocumentTitle.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_PrepareTitle;
            this.uxCancel.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12009;
            this.uxImportTitle.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_ImportTitle;

            // Each document adds one step to the overall bar; for example, with 4 documents the
            // bar is full after the fourth AfterImportDocument.
            this.uxImportProgress.Maximum = this.totalDocumentCount;
            this.uxImportProgress.Value = 0;
            this.uxDocumentProgress.Value = 0;
            UpdateLayout();

            // Shown modeless, and only if it is not already visible, so a repeated StartImport
            // reuses the open window.
            if (!Visible)
            {
                if (parentWnd is not null)
                {
                    this.Show(parentWnd);
                }
                else
                {
                    this.Show();
                }
            }
        }

        delegate void VoidDelegate();

        /// <summary>
        /// for closing from different private threads
        /// </summary>
        public void InvokeClose()
        {
            // a form already closed (no window, as StopImport leaves it) is closed here: Mono's InvokeRequired is
            // true for it and its Invoke fails, where .NET's is false
            if (this.InvokeRequired && this.IsHandleCreated)
            {
                this.Invoke(new VoidDelegate(InvokeClose));
                return;
            }

            Close();
            // Ends the message loop of the thread running this code, which after marshalling is
            // the thread that owns the form.
            System.Windows.Forms.Application.ExitThread();
        }

        /// <summary>
        /// import manager inform UI that importing has stopped
        /// </summary>
        public void StopImport()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new VoidDelegate(StopImport));
                return;
            }

            // From here on, the cancel button closes the form instead of cancelling.
            workDone = true;

            // With errors, both bars are forced full, the button becomes an enabled Close, and the
            // report is re-enabled, since a cancel may have disabled both. Without errors, the
            // dialog closes at once.
            if (hasError)
            {
                this.uxImportProgress.Value = this.uxImportProgress.Maximum;
                this.uxDocumentProgress.Value = this.uxDocumentProgress.Maximum;

                this.uxImportTitle.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_ImportDone;
                this.uxDocumentTitle.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_ImportDone;
                this.uxCancel.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_Close;

                if (!this.uxCancel.Enabled)
                {
                    this.uxCancel.Enabled = true;
                }
                if (!this.uxReport.Enabled)
                {
                    this.uxReport.Enabled = true;
                }

                UpdateLayout();
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Does the same as the cancel button during work, but once work is done it leaves the form
        /// open.
        /// </summary>
        public void CancelImport()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new VoidDelegate(CancelImport));
                return;
            }

            cancelled = true;

            if (!workDone)
            {
                uxCancel.Enabled = false;
                uxCancel.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_Abort;
                if (hasError)
                {
                    uxReport.Enabled = false;
                }
            }
        }


        /// <summary>
        /// Called only by UI thread to update UI controls.
        /// </summary>
        public void BeforeImportDocument()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new VoidDelegate(BeforeImportDocument));
                return;
            }

            // The guard keeps the count at the total; for example, with a total of 3, a fourth
            // call leaves the title at document 3.
            if (importDocument < totalDocumentCount)
            {
                importDocument++;

                // The prepare format receives the current number and the total as its two
                // arguments.
                this.uxImportTitle.Text = string.Format(Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_PrepareDocumentProgressFormat, importDocument, totalDocumentCount);
                UpdateLayout();
            }
        }

        /// <summary>
        /// complete import progress of one item, called only by UI thread
        /// </summary>
        public void AfterImportDocument()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new VoidDelegate(AfterImportDocument));
                return;
            }

            uxImportProgress.PerformStep();
            // Forces the per-document bar full even if fewer step titles arrived than
            // UpdateStepCount announced.
            uxDocumentProgress.Value = uxDocumentProgress.Maximum;
        }

        delegate void UpdateStepCountDelegate(int stepCount);

        /// <summary>
        /// change title caption and steps of one importation
        /// </summary>
        public void UpdateStepCount(int stepCount)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateStepCountDelegate(UpdateStepCount), new object[] { stepCount });
                return;
            }

            // Switches the title from the prepare format to the import format for the same
            // document, then restarts the per-document bar with the new step count.
            this.uxImportTitle.Text = string.Format(Obnevio.OfficePlugin.Resource.Properties.Resources.OutlookImportProgressDialog_ImportDocumentProgressFormat, importDocument, totalDocumentCount);
            uxDocumentProgress.Value = 0;
            uxDocumentProgress.Maximum = stepCount;
            UpdateLayout();
        }
        delegate void UpdateStepTitleDelegate(string stepString);

        /// <summary>
        /// change text of import progress bar, called only by UI thread
        /// </summary>
        public void UpdateStepTitle(string stepString)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateStepTitleDelegate(UpdateStepTitle), new object[] { stepString });
                return;
            }

            // Each call advances one step before showing its text; for example, with a step count
            // of 3, three calls fill the bar.
            uxDocumentProgress.PerformStep();
            uxDocumentTitle.Text = stepString;

            UpdateLayout();
        }

        delegate void ReportErrorDelegate(Obnevio.OfficePlugin.Base.ImportError error, Guid itemId);

        /// <summary>
        /// show error report UI
        /// </summary>
        public void ReportError(Obnevio.OfficePlugin.Base.ImportError error, Guid id)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ReportErrorDelegate(ReportError), new object[] { error, id });
                return;
            }

            // A null error is ignored; the first real error creates the image list, marks hasError
            // and makes the report panel visible.
            if (error is not null)
            {
                hasError = true;

                if (this.imageList == null)
                {
                    this.imageList = new System.Windows.Forms.ImageList();
                    this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
                    this.imageList.ImageSize = SMALL_ICON_SIZE;
                    this.uxReport.ImageList = this.imageList;
                }

                this.uxReportPanel.Visible = true;
                // BeginUpdate and EndUpdate stop the tree from repainting while the new node and
                // its children are added.
                this.uxReport.BeginUpdate();
                TreeNode node = this.CreateErrorNode(error, id);
                this.uxReport.Nodes.Add(node);
                this.uxReport.EndUpdate();
            }
        }
        #endregion
    }
}
