using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin.UI
{
    public partial class RenameDialog
    {
        #region Private member

        private const int NO_CLOSE_BUTTON = 0x200;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private bool disableCancel;
        private global::System.Windows.Forms.Label uxMessage;
        private global::System.Windows.Forms.Label uxDocName;
        private global::System.Windows.Forms.Label uxNewNameTitle;
        private global::System.Windows.Forms.TextBox uxNewNameValue;
        private global::System.Windows.Forms.Button uxHelp;
        private global::System.Windows.Forms.Button uxCancel;
        private global::System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private global::Obnevio.Metadata.UI.RtlPanel panel1;
        private global::Obnevio.Metadata.UI.RtlPanel panel2;

        #endregion

        #region Protected methods and properties

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (disableCancel)
                    cp.ClassStyle = cp.ClassStyle | NO_CLOSE_BUTTON;
                return cp;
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
        #endregion

        #region Public methods and properties

        public string NewName
        {
            get
            {
                return this.uxNewNameValue.Text.Trim();
            }
        }
        #endregion

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RenameDialog));
            this.uxMessage = new System.Windows.Forms.Label();
            this.uxDocName = new System.Windows.Forms.Label();
            this.uxNewNameTitle = new System.Windows.Forms.Label();
            this.uxNewNameValue = new System.Windows.Forms.TextBox();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new Obnevio.Metadata.UI.RtlPanel();
            this.panel2 = new Obnevio.Metadata.UI.RtlPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxMessage
            // 
            resources.ApplyResources(this.uxMessage, "uxMessage");
            this.uxMessage.Name = "uxMessage";
            // 
            // uxDocName
            // 
            resources.ApplyResources(this.uxDocName, "uxDocName");
            this.uxDocName.Name = "uxDocName";
            // 
            // uxNewNameTitle
            // 
            resources.ApplyResources(this.uxNewNameTitle, "uxNewNameTitle");
            this.uxNewNameTitle.Name = "uxNewNameTitle";
            // 
            // uxNewNameValue
            // 
            resources.ApplyResources(this.uxNewNameValue, "uxNewNameValue");
            this.uxNewNameValue.Name = "uxNewNameValue";
            this.uxNewNameValue.TextChanged += new System.EventHandler(this.uxNewNameValue_TextChanged);
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.helpButton_Click);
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
            this.panel1.Controls.Add(this.uxMessage);
            this.panel1.Controls.Add(this.uxDocName);
            this.panel1.Controls.Add(this.uxNewNameTitle);
            this.panel1.Controls.Add(this.uxNewNameValue);
            this.panel1.Name = "panel1";
            this.panel1.RightToLeftLayout = false;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.uxOK);
            this.panel2.Controls.Add(this.uxHelp);
            this.panel2.Controls.Add(this.uxCancel);
            this.panel2.Name = "panel2";
            this.panel2.RightToLeftLayout = false;
            // 
            // RenameDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
