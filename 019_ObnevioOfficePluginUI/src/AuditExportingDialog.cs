/*
 * Lets the user pick one audit reason from the caller's Reasons array and attach a free-text
 * comment to it. The caller sets Reasons, and optionally SelectedIndex, before showing the form.
 * On load the combo box is filled and the preset index is selected when it is in range, which
 * raises the selection handler that enables OK. OK writes the comment into the chosen reason
 * object itself, so the caller reads the result through Reasons[SelectedIndex].
 */
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.WebAccess.ClientLib;
using System;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
    public class AuditExportingDialog : FormWithLocalizer
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label uxReasonTitle;
        private System.Windows.Forms.ComboBox uxReasons;
        private System.Windows.Forms.Label uxCommentsTitle;
        private System.Windows.Forms.TextBox uxCommentsValue;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private Obnevio.Metadata.UI.RtlPanel panel1;
        private Obnevio.Metadata.UI.RtlPanel panel2;
        private Obnevio.Metadata.UI.RtlPanel panel3;

        /// <summary>
        /// Defaults to 0 so the first reason is preselected; with an empty Reasons array the load
        /// check skips selection and OK stays disabled.
        /// </summary>
        public int SelectedIndex { get; set; } = 0;
        public CommonAuditReason[] Reasons { get; set; } = new CommonAuditReason[0];

        public AuditExportingDialog()
        {
            InitializeComponent();
            SetRightToLeftLayout();
        }
        #region Override Functions
        protected override void LoadLocalizedStrings()
        {
            this.uxReasonTitle.Text = Resources.RES13564;
            this.uxCommentsTitle.Text = Resources.RES12042;
            this.uxOK.Text = Resources.RES12008;
            this.uxCancel.Text = Resources.RES12009;
            this.uxHelp.Text = Resources.RES12074;
            this.Text = Resources.RES13565;
            base.LoadLocalizedStrings();
        }
        #endregion Override Functions

        private void reasonsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SelectedIndex = this.uxReasons.SelectedIndex;
            // The combo box reports -1 when nothing is selected, which keeps OK disabled.
            this.uxOK.Enabled = this.SelectedIndex >= 0;
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
             HelpUrl.ShowHelp(101);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The comment is stored on the shared CommonAuditReason instance, so the caller sees
            // it through its own array without copying anything back.
            this.Reasons[this.SelectedIndex].Comment = this.uxCommentsValue.Text;
            this.DialogResult = DialogResult.OK;
        }

        private void AuditExportingDialog_Load(object sender, EventArgs e)
        {
            foreach (CommonAuditReason item in this.Reasons)
            {
                this.uxReasons.Items.Add(item);
            }
            // OK starts disabled; selecting an index below raises SelectedIndexChanged, which
            // turns it back on.
            this.uxOK.Enabled = false;
            // Out-of-range indexes are skipped, because setting one on the combo box would throw.
            // For example, with 3 reasons and SelectedIndex 3, nothing is selected and OK stays
            // disabled.
            if (this.SelectedIndex >= 0 && this.SelectedIndex < Reasons.Length)
            {
                this.uxReasons.SelectedIndex = this.SelectedIndex;
            }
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
        /// Lays the form out as three stacked rows: the reason picker, the comment box, and the OK,
        /// Cancel and Help buttons.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuditExportingDialog));
            this.uxReasonTitle = new System.Windows.Forms.Label();
            this.uxReasons = new System.Windows.Forms.ComboBox();
            this.uxCommentsTitle = new System.Windows.Forms.Label();
            this.uxCommentsValue = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new Obnevio.Metadata.UI.RtlPanel();
            this.panel2 = new Obnevio.Metadata.UI.RtlPanel();
            this.panel3 = new Obnevio.Metadata.UI.RtlPanel();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxReasonTitle
            // 
            resources.ApplyResources(this.uxReasonTitle, "uxReasonTitle");
            this.uxReasonTitle.Name = "uxReasonTitle";
            // 
            // uxReasons
            // 
            resources.ApplyResources(this.uxReasons, "uxReasons");
            this.uxReasons.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxReasons.FormattingEnabled = true;
            this.uxReasons.Name = "uxReasons";
            this.uxReasons.SelectedIndexChanged += new System.EventHandler(this.reasonsComboBox_SelectedIndexChanged);
            // 
            // uxCommentsTitle
            // 
            resources.ApplyResources(this.uxCommentsTitle, "uxCommentsTitle");
            this.uxCommentsTitle.Name = "uxCommentsTitle";
            // 
            // uxCommentsValue
            // 
            resources.ApplyResources(this.uxCommentsValue, "uxCommentsValue");
            this.uxCommentsValue.Name = "uxCommentsValue";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.uxReasons);
            this.panel1.Controls.Add(this.uxReasonTitle);
            this.panel1.Name = "panel1";
            this.panel1.RightToLeftLayout = false;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.uxCommentsTitle);
            this.panel2.Controls.Add(this.uxCommentsValue);
            this.panel2.Name = "panel2";
            this.panel2.RightToLeftLayout = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.uxCancel);
            this.panel3.Controls.Add(this.uxOK);
            this.panel3.Controls.Add(this.uxHelp);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            this.panel3.RightToLeftLayout = false;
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
            this.uxOK.Click += new System.EventHandler(this.okButton_Click);
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // AuditExportingDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuditExportingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.AuditExportingDialog_Load);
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
