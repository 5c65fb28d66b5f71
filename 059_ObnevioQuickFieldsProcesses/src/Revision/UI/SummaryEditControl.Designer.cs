namespace Obnevio.QuickFields.Processes.Revision.UI
{
    partial class SummaryEditControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SummaryEditControl));
            this.uxEditSource = new System.Windows.Forms.LinkLabel();
            this.uxEditCriteria = new System.Windows.Forms.LinkLabel();
            this.uxEditAction = new System.Windows.Forms.LinkLabel();
            this.uxEditTrigger = new System.Windows.Forms.LinkLabel();
            this.uxEditOptions = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // uxEditSource
            // 
            resources.ApplyResources(this.uxEditSource, "uxEditSource");
            this.uxEditSource.AutoEllipsis = true;
            this.uxEditSource.Name = "uxEditSource";
            this.uxEditSource.TabStop = true;
            this.uxEditSource.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
            // 
            // uxEditCriteria
            // 
            resources.ApplyResources(this.uxEditCriteria, "uxEditCriteria");
            this.uxEditCriteria.AutoEllipsis = true;
            this.uxEditCriteria.Name = "uxEditCriteria";
            this.uxEditCriteria.TabStop = true;
            this.uxEditCriteria.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
            // 
            // uxEditAction
            // 
            resources.ApplyResources(this.uxEditAction, "uxEditAction");
            this.uxEditAction.AutoEllipsis = true;
            this.uxEditAction.Name = "uxEditAction";
            this.uxEditAction.TabStop = true;
            this.uxEditAction.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
            // 
            // uxEditTrigger
            // 
            resources.ApplyResources(this.uxEditTrigger, "uxEditTrigger");
            this.uxEditTrigger.AutoEllipsis = true;
            this.uxEditTrigger.Name = "uxEditTrigger";
            this.uxEditTrigger.TabStop = true;
            this.uxEditTrigger.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
            // 
            // uxEditOptions
            // 
            resources.ApplyResources(this.uxEditOptions, "uxEditOptions");
            this.uxEditOptions.AutoEllipsis = true;
            this.uxEditOptions.Name = "uxEditOptions";
            this.uxEditOptions.TabStop = true;
            this.uxEditOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
            // 
            // SummaryEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxEditOptions);
            this.Controls.Add(this.uxEditAction);
            this.Controls.Add(this.uxEditTrigger);
            this.Controls.Add(this.uxEditCriteria);
            this.Controls.Add(this.uxEditSource);
            this.Name = "SummaryEditControl";
            this.Controls.SetChildIndex(this.uxEditSource, 0);
            this.Controls.SetChildIndex(this.uxEditCriteria, 0);
            this.Controls.SetChildIndex(this.uxEditTrigger, 0);
            this.Controls.SetChildIndex(this.uxEditAction, 0);
            this.Controls.SetChildIndex(this.uxEditOptions, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.LinkLabel uxEditSource;
        private System.Windows.Forms.LinkLabel uxEditCriteria;
        private System.Windows.Forms.LinkLabel uxEditAction;
        private System.Windows.Forms.LinkLabel uxEditTrigger;
        private System.Windows.Forms.LinkLabel uxEditOptions;
    }
}
