namespace Obnevio.QuickFields.Options
{
    partial class ProcessResultsOptions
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessResultsOptions));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.uxAutoClearExistingResults = new System.Windows.Forms.CheckBox();
            this.uxShowPaneOnMessage = new System.Windows.Forms.CheckBox();
            this.uxShowPaneOnWarning = new System.Windows.Forms.CheckBox();
            this.uxShowPaneOnError = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.uxLogErrors = new System.Windows.Forms.CheckBox();
            this.uxLogWarnings = new System.Windows.Forms.CheckBox();
            this.uxLogMessages = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.uxLogMessages);
            this.groupBox1.Controls.Add(this.uxLogWarnings);
            this.groupBox1.Controls.Add(this.uxLogErrors);
            this.groupBox1.Controls.Add(this.uxAutoClearExistingResults);
            this.groupBox1.Controls.Add(this.uxShowPaneOnMessage);
            this.groupBox1.Controls.Add(this.uxShowPaneOnWarning);
            this.groupBox1.Controls.Add(this.uxShowPaneOnError);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // uxAutoClearExistingResults
            // 
            resources.ApplyResources(this.uxAutoClearExistingResults, "uxAutoClearExistingResults");
            this.uxAutoClearExistingResults.Name = "uxAutoClearExistingResults";
            this.uxAutoClearExistingResults.UseVisualStyleBackColor = true;
            this.uxAutoClearExistingResults.CheckedChanged += new System.EventHandler(this.HandleCheckedChanged);
            // 
            // uxShowPaneOnMessage
            // 
            resources.ApplyResources(this.uxShowPaneOnMessage, "uxShowPaneOnMessage");
            this.uxShowPaneOnMessage.Checked = true;
            this.uxShowPaneOnMessage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowPaneOnMessage.Name = "uxShowPaneOnMessage";
            this.uxShowPaneOnMessage.UseVisualStyleBackColor = true;
            this.uxShowPaneOnMessage.CheckedChanged += new System.EventHandler(this.HandleCheckedChanged);
            // 
            // uxShowPaneOnWarning
            // 
            resources.ApplyResources(this.uxShowPaneOnWarning, "uxShowPaneOnWarning");
            this.uxShowPaneOnWarning.Checked = true;
            this.uxShowPaneOnWarning.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowPaneOnWarning.Name = "uxShowPaneOnWarning";
            this.uxShowPaneOnWarning.UseVisualStyleBackColor = true;
            this.uxShowPaneOnWarning.CheckedChanged += new System.EventHandler(this.HandleCheckedChanged);
            // 
            // uxShowPaneOnError
            // 
            resources.ApplyResources(this.uxShowPaneOnError, "uxShowPaneOnError");
            this.uxShowPaneOnError.Checked = true;
            this.uxShowPaneOnError.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowPaneOnError.Name = "uxShowPaneOnError";
            this.uxShowPaneOnError.UseVisualStyleBackColor = true;
            this.uxShowPaneOnError.CheckedChanged += new System.EventHandler(this.HandleCheckedChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxLogErrors
            // 
            resources.ApplyResources(this.uxLogErrors, "uxLogErrors");
            this.uxLogErrors.Checked = true;
            this.uxLogErrors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxLogErrors.Name = "uxLogErrors";
            this.uxLogErrors.UseVisualStyleBackColor = true;
            this.uxLogErrors.CheckedChanged += new System.EventHandler(this.HandleLogErrorsCheckedChanged);
            // 
            // uxLogWarnings
            // 
            resources.ApplyResources(this.uxLogWarnings, "uxLogWarnings");
            this.uxLogWarnings.Checked = true;
            this.uxLogWarnings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxLogWarnings.Name = "uxLogWarnings";
            this.uxLogWarnings.UseVisualStyleBackColor = true;
            this.uxLogWarnings.CheckedChanged += new System.EventHandler(this.HandleLogWarningsCheckedChanged);
            // 
            // uxLogMessages
            // 
            resources.ApplyResources(this.uxLogMessages, "uxLogMessages");
            this.uxLogMessages.Checked = true;
            this.uxLogMessages.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxLogMessages.Name = "uxLogMessages";
            this.uxLogMessages.UseVisualStyleBackColor = true;
            this.uxLogMessages.CheckedChanged += new System.EventHandler(this.HandleLogMessagesCheckedChanged);
            // 
            // ProcessResultsOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "ProcessResultsOptions";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox uxShowPaneOnMessage;
        private System.Windows.Forms.CheckBox uxShowPaneOnWarning;
        private System.Windows.Forms.CheckBox uxShowPaneOnError;
        private System.Windows.Forms.CheckBox uxAutoClearExistingResults;
        private System.Windows.Forms.CheckBox uxLogMessages;
        private System.Windows.Forms.CheckBox uxLogWarnings;
        private System.Windows.Forms.CheckBox uxLogErrors;
    }
}
