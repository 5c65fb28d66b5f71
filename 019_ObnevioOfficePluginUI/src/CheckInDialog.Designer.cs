namespace Obnevio.OfficePlugin.UI
{
    partial class CheckInDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckInDialog));
            this.uxLocTitle = new System.Windows.Forms.Label();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxLocValue = new System.Windows.Forms.TextBox();
            this.uxBrowse = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new Obnevio.Metadata.UI.RtlPanel();
            this.panel2 = new Obnevio.Metadata.UI.RtlPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxLocTitle
            // 
            resources.ApplyResources(this.uxLocTitle, "uxLocTitle");
            this.uxLocTitle.Name = "uxLocTitle";
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.Click += new System.EventHandler(this.okButton_Click);
            // 
            // uxLocValue
            // 
            resources.ApplyResources(this.uxLocValue, "uxLocValue");
            this.uxLocValue.Name = "uxLocValue";
            this.uxLocValue.TextChanged += new System.EventHandler(this.pathTextBox_TextChanged);
            // 
            // uxBrowse
            // 
            resources.ApplyResources(this.uxBrowse, "uxBrowse");
            this.uxBrowse.Name = "uxBrowse";
            this.uxBrowse.UseVisualStyleBackColor = true;
            this.uxBrowse.Click += new System.EventHandler(this.selectButton_Click);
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
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.uxBrowse);
            this.panel1.Controls.Add(this.uxLocTitle);
            this.panel1.Controls.Add(this.uxLocValue);
            this.panel1.Name = "panel1";
            this.panel1.RightToLeftLayout = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.uxHelp);
            this.panel2.Controls.Add(this.uxCancel);
            this.panel2.Controls.Add(this.uxOK);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            this.panel2.RightToLeftLayout = false;
            // 
            // CheckInDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckInDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.CheckInDialog_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label uxLocTitle;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.TextBox uxLocValue;
        private System.Windows.Forms.Button uxBrowse;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Obnevio.Metadata.UI.RtlPanel panel1;
        private Obnevio.Metadata.UI.RtlPanel panel2;
    }
}
