/*
 * Asks for the checkout location and a checkout comment. The caller sets DefaultPath, the folder
 * shown read-only, and SubPath, the part appended to it. On OK the two are combined; an existing
 * file there needs the user's confirmation, and the parent folder of the combined path is created
 * if missing. The chosen folder comes back through DefaultPath and the comment through Comment.
 * Any failure keeps the dialog open and shows the error.
 */
using System;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Resource.Properties;
using System.IO;

using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
    public class CheckOutDialog : FormWithLocalizer
    {
        #region Controls
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label uxLocationTitle;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Label uxCommentTitle;
        private System.Windows.Forms.TextBox uxCommentValue;
        private System.Windows.Forms.TextBox uxLocationValue;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Obnevio.Metadata.UI.RtlPanel panel1;
        private Obnevio.Metadata.UI.RtlPanel panel2;
        private Obnevio.Metadata.UI.RtlPanel panel3;
        #endregion

        #region Properties
        public string DefaultPath { get; set; }
        public string SubPath { get; set; }
        /// <summary>
        /// Read live from the text box, so it is valid until the form is disposed.
        /// </summary>
        public string Comment { get { return this.uxCommentValue.Text; } }
        #endregion

        #region Fields
        private string folderPath = string.Empty;
        #endregion

        #region Constructors
        public CheckOutDialog()
        {
            InitializeComponent();
            SetRightToLeftLayout();
        }
        #endregion

        #region Override Functions
        protected override void LoadLocalizedStrings()
        {
            this.uxLocationTitle.Text = Resources.RES13531;
            this.uxOK.Text = Resources.RES12008;
            this.uxCancel.Text = Resources.RES12009;
            this.uxCommentTitle.Text = Resources.RES12042;
            this.uxHelp.Text = Resources.RES12074;
            this.Text = Resources.RES12043;
            base.LoadLocalizedStrings();
        }
        #endregion Override Functions

        //If all the values are valid, create the new checkout folder.
        //Otherwise alert user accordingly.
        private void okButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The location box is read-only, so it normally holds the DefaultPath written on
                // load, now trimmed.
                this.DefaultPath = this.uxLocationValue.Text.Trim();
                // For example, DefaultPath "C:\Work" and SubPath "Docs\a.docx" give
                // "C:\Work\Docs\a.docx". If SubPath is rooted, Path.Combine returns SubPath alone,
                // and a null SubPath throws into the catch below.
                string path = Path.Combine(this.DefaultPath, this.SubPath);
                if (LongFile.Exists(path))
                {
                    // Any answer other than Yes keeps the dialog open without creating anything.
                    if (MessageBoxUtil.Show(
                        string.Format(Resources.RES13627, path),
                        Resources.WARNING_CAPTAIN,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Exclamation) != DialogResult.Yes)
                    {
                        // uxOK has DialogResult.OK, which would close the form after the click;
                        // resetting the result to None cancels that close.
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                }

                // For the example above, this is "C:\Work\Docs", which is created only if it does
                // not exist.
                string folder = LongPath.GetDirectoryName(path);
                if (!LongDirectory.Exists(folder))
                {
                    LongDirectory.CreateDirectory(folder);
                }
                // DialogResult is still OK from the button, so the caller sees the dialog as
                // accepted.
                this.Close();
            }
            catch (Exception ex)
            {
                // Any exception from the path checks or folder creation cancels the automatic
                // close, so the user can retry or cancel.
                this.DialogResult = DialogResult.None;
                LFMessageBoxUtil.ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
             HelpUrl.ShowHelp(105);
        }

        private void CheckOutDialog_Load(object sender, EventArgs e)
        {
            // DefaultPath must be set before the form is shown, because this is the only place it
            // reaches the box.
            this.uxLocationValue.Text = DefaultPath;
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
        /// The location and comment rows fill column 0, and the button panel sits in column 1
        /// spanning both rows. CancelButton is set so that Escape cancels, and AcceptButton runs
        /// the OK checks on Enter.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckOutDialog));
            this.uxLocationTitle = new System.Windows.Forms.Label();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCommentTitle = new System.Windows.Forms.Label();
            this.uxCommentValue = new System.Windows.Forms.TextBox();
            this.uxLocationValue = new System.Windows.Forms.TextBox();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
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
            // uxLocationTitle
            // 
            resources.ApplyResources(this.uxLocationTitle, "uxLocationTitle");
            this.uxLocationTitle.Name = "uxLocationTitle";
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.Click += new System.EventHandler(this.okButton_Click);
            // 
            // uxCommentTitle
            // 
            resources.ApplyResources(this.uxCommentTitle, "uxCommentTitle");
            this.uxCommentTitle.Name = "uxCommentTitle";
            // 
            // uxCommentValue
            // 
            resources.ApplyResources(this.uxCommentValue, "uxCommentValue");
            this.uxCommentValue.Name = "uxCommentValue";
            // 
            // uxLocationValue
            // 
            this.uxLocationValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxLocationValue, "uxLocationValue");
            this.uxLocationValue.Name = "uxLocationValue";
            this.uxLocationValue.ReadOnly = true;
            this.uxLocationValue.TabStop = false;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.uxLocationValue);
            this.panel1.Controls.Add(this.uxLocationTitle);
            this.panel1.Name = "panel1";
            this.panel1.RightToLeftLayout = false;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.uxCommentTitle);
            this.panel2.Controls.Add(this.uxCommentValue);
            this.panel2.Name = "panel2";
            this.panel2.RightToLeftLayout = false;
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this.uxHelp);
            this.panel3.Controls.Add(this.uxOK);
            this.panel3.Controls.Add(this.uxCancel);
            this.panel3.Name = "panel3";
            this.panel3.RightToLeftLayout = false;
            this.tableLayoutPanel1.SetRowSpan(this.panel3, 2);
            // 
            // CheckOutDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckOutDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.CheckOutDialog_Load);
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
    }
}
