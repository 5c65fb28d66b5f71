/*
 * Copies a list of document classes on a background worker while a modal progress dialog is shown,
 * and hands the copies back through CopiedDocumentClasses. The constructor starts the worker at
 * once. worker_DoWork copies each class, gives it the supplied profile and the original's parent,
 * and reports how many are done, which worker_ProgressChanged puts on the bar.
 * worker_RunWorkerCompleted turns the outcome into the dialog result: Cancel if the user asked to
 * stop, otherwise OK.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Runtime;
using Obnevio.Serialization;

namespace Obnevio.QuickFields.UI
{
    internal class LoadMigrationMessageBox : Form
    {
        /// <summary>
        /// Filled on the worker thread and read by callers through CopiedDocumentClasses; after a
        /// cancel it holds only the classes copied before the stop.
        /// </summary>
        private List<QFDocumentClass> copiedDocumentClasses = new List<QFDocumentClass>();
        private List<QFDocumentClass> docClassesToBeModified;
        private SessionConnectionProfile copiedProfile;
        private BackgroundWorker worker;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar uxProgressBar;
        private System.Windows.Forms.Button uxCancel;
        public LoadMigrationMessageBox(List<QFDocumentClass> docClassesToBeModified, SessionConnectionProfile copiedProfile)
        {
            InitializeComponent();
            this.docClassesToBeModified = docClassesToBeModified;
            this.copiedProfile = copiedProfile;
            // The bar's maximum is the item count, so progress is reported as a count, not a
            // percentage; with an empty list it is 0 and the worker ends at once with OK.
            uxProgressBar.Maximum = docClassesToBeModified.Count;
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += worker_DoWork;
            worker.ProgressChanged += worker_ProgressChanged;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// The copied document classes.
        /// </summary>
        public List<QFDocumentClass> CopiedDocumentClasses
        {
            get { return copiedDocumentClasses; }
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                // Setting DialogResult closes the dialog when it is shown modally.
                DialogResult = DialogResult.Cancel;
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage carries the number of copied classes: with 4 classes, after the
            // second copy the bar shows 2 of 4.
            uxProgressBar.Value = e.ProgressPercentage;
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            foreach (QFDocumentClass docClassToBeModified in docClassesToBeModified)
            {
                // Cancellation is checked before each class, so a class already being copied
                // finishes first.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                QFDocumentClass copied = CreateCopyOfDocumentClass(docClassToBeModified);
                // The copy takes the profile given to the constructor and keeps the original's
                // parent.
                copied.Profile.Assign(copiedProfile);
                copied.Parent = docClassToBeModified.Parent;
                copiedDocumentClasses.Add(copied);
                worker.ReportProgress(copiedDocumentClasses.Count);
            }
        }

        private void uxCancel_Click(object sender, System.EventArgs e)
        {
            worker.CancelAsync();
            uxCancel.Enabled = false;
        }

        /// <summary>
        /// Returns a copy of the autofill info stored in memory.
        /// </summary>
        /// <returns>A copy of the autofill info stored in memory.</returns>
        public virtual QFDocumentClass CreateCopyOfDocumentClass(QFDocumentClass docClassToBeModified)
        {
            QFDocumentClass retVal = ObjectSerializer.Instance.CreateCopy<QFDocumentClass>(docClassToBeModified);
            // RemoteId is set from the original explicitly after the serializer copy, for QF8
            // classes only.
            if (retVal is QF8DocumentClass && docClassToBeModified is QF8DocumentClass)
            {
                ((QF8DocumentClass)retVal).RemoteId = ((QF8DocumentClass)docClassToBeModified).RemoteId;
            }
            return retVal;
        }

        #region components
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.uxProgressBar = new System.Windows.Forms.ProgressBar();
            this.uxCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uxProgressBar
            // 
            this.uxProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxProgressBar.Location = new System.Drawing.Point(12, 12);
            this.uxProgressBar.Name = "uxProgressBar";
            this.uxProgressBar.Size = new System.Drawing.Size(228, 23);
            this.uxProgressBar.TabIndex = 1;
            // 
            // uxCancel
            // 
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Location = new System.Drawing.Point(89, 41);
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.Size = new System.Drawing.Size(75, 23);
            this.uxCancel.TabIndex = 2;
            this.uxCancel.Text = "Cancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            this.uxCancel.Click += new System.EventHandler(this.uxCancel_Click);
            // 
            // LoadMigrationMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.ClientSize = new System.Drawing.Size(252, 76);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadMigrationMessageBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Loading Document Classes...";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
