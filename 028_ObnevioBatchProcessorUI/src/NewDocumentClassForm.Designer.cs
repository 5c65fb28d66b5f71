namespace Obnevio.BatchProcessor.UI
{
    partial class NewDocumentClassForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewDocumentClassForm));
            this.label1 = new System.Windows.Forms.Label();
            this.uxBrowseAddlDocumentClassTypes = new System.Windows.Forms.Button();
            this.uxDocumentClassCombo = new System.Windows.Forms.ComboBox();
            this.uxDlgPicture = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.uxOk = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelpLink = new System.Windows.Forms.LinkLabel();
            this.label4 = new System.Windows.Forms.Label();
            this.uxDocumentClassName = new Obnevio.UI.SelneDorBox();
            this.errorValidationStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uxErrorLabel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uxSuggestName = new System.Windows.Forms.ToolStripMenuItem();
            this.flashtimer = new System.Windows.Forms.Timer(this.components);
            this.uxNameError = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxDlgPicture)).BeginInit();
            this.errorValidationStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxBrowseAddlDocumentClassTypes
            // 
            resources.ApplyResources(this.uxBrowseAddlDocumentClassTypes, "uxBrowseAddlDocumentClassTypes");
            this.uxBrowseAddlDocumentClassTypes.Name = "uxBrowseAddlDocumentClassTypes";
            this.uxBrowseAddlDocumentClassTypes.UseVisualStyleBackColor = true;
            // 
            // uxDocumentClassCombo
            // 
            resources.ApplyResources(this.uxDocumentClassCombo, "uxDocumentClassCombo");
            this.uxDocumentClassCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxDocumentClassCombo.FormattingEnabled = true;
            this.uxDocumentClassCombo.Name = "uxDocumentClassCombo";
            // 
            // uxDlgPicture
            // 
            resources.ApplyResources(this.uxDlgPicture, "uxDlgPicture");
            this.uxDlgPicture.Name = "uxDlgPicture";
            this.uxDlgPicture.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxOk
            // 
            resources.ApplyResources(this.uxOk, "uxOk");
            this.uxOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOk.Name = "uxOk";
            this.uxOk.UseVisualStyleBackColor = true;
            this.uxOk.Click += new System.EventHandler(this.uxOk_Click);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelpLink
            // 
            resources.ApplyResources(this.uxHelpLink, "uxHelpLink");
            this.uxHelpLink.Name = "uxHelpLink";
            this.uxHelpLink.TabStop = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxDocumentClassName
            // 
            resources.ApplyResources(this.uxDocumentClassName, "uxDocumentClassName");
            this.uxDocumentClassName.Name = "uxDocumentClassName";
            this.uxDocumentClassName.Leave += new System.EventHandler(this.uxDocumentClassName_Leave);
            this.uxDocumentClassName.TextChanged += new System.EventHandler(this.uxDocumentClassName_Leave);
            // 
            // errorValidationStrip
            // 
            this.errorValidationStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxErrorLabel,
            this.toolStripSeparator1,
            this.uxSuggestName});
            this.errorValidationStrip.Name = "errorValidationStrip";
            resources.ApplyResources(this.errorValidationStrip, "errorValidationStrip");
            // 
            // uxErrorLabel
            // 
            resources.ApplyResources(this.uxErrorLabel, "uxErrorLabel");
            this.uxErrorLabel.Name = "uxErrorLabel";
            this.uxErrorLabel.Click += new System.EventHandler(this.uxErrorLabel_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // uxSuggestName
            // 
            this.uxSuggestName.Name = "uxSuggestName";
            resources.ApplyResources(this.uxSuggestName, "uxSuggestName");
            this.uxSuggestName.Click += new System.EventHandler(this.uxSuggestName_Click);
            // 
            // flashtimer
            // 
            this.flashtimer.Interval = 250;
            this.flashtimer.Tick += new System.EventHandler(this.FlashTimerTick);
            // 
            // uxNameError
            // 
            this.uxNameError.ContextMenuStrip = this.errorValidationStrip;
            this.uxNameError.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.uxNameError, "uxNameError");
            this.uxNameError.Name = "uxNameError";
            this.uxNameError.UseVisualStyleBackColor = true;
            this.uxNameError.Click += new System.EventHandler(this.HandleValidationErrorClicked);
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // NewDocumentClassForm
            // 
            this.AcceptButton = this.uxOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.uxHelpLink);
            this.Controls.Add(this.uxNameError);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxDocumentClassName);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.uxOk);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxDlgPicture);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxDocumentClassCombo);
            this.Controls.Add(this.uxBrowseAddlDocumentClassTypes);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewDocumentClassForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.NewDocumentClassForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uxDlgPicture)).EndInit();
            this.errorValidationStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button uxBrowseAddlDocumentClassTypes;
        private System.Windows.Forms.ComboBox uxDocumentClassCombo;
        private System.Windows.Forms.PictureBox uxDlgPicture;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button uxOk;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.LinkLabel uxHelpLink;
        private System.Windows.Forms.Label label4;
        private Obnevio.UI.SelneDorBox uxDocumentClassName;
        private System.Windows.Forms.ContextMenuStrip errorValidationStrip;
        private System.Windows.Forms.ToolStripMenuItem uxErrorLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem uxSuggestName;
        private System.Windows.Forms.Timer flashtimer;
        private System.Windows.Forms.Button uxNameError;
        private System.Windows.Forms.CheckBox checkBox1;
    }
}
