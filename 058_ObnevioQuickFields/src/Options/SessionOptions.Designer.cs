namespace Obnevio.QuickFields.Options
{
    partial class SessionOptions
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionOptions));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.uxOutputPathContainer = new Obnevio.UI.ControlWithTokens();
            this.uxOutputPath = new Obnevio.UI.TokenTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.uxAutosaveBrowse = new System.Windows.Forms.Button();
            this.uxVB = new System.Windows.Forms.RadioButton();
            this.uxCSharp = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.uxPromptToDisableScripting = new System.Windows.Forms.CheckBox();
            this.uxEnableScripting = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.uxOutputPathContainer.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.uxOutputPathContainer);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.uxAutosaveBrowse);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // uxOutputPathContainer
            // 
            resources.ApplyResources(this.uxOutputPathContainer, "uxOutputPathContainer");
            this.uxOutputPathContainer.ArrangeByTabOrder = true;
            this.uxOutputPathContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxOutputPathContainer.Controls.Add(this.uxOutputPath);
            this.uxOutputPathContainer.InputControl = this.uxOutputPath;
            this.uxOutputPathContainer.IsValidationWarning = false;
            this.uxOutputPathContainer.Name = "uxOutputPathContainer";
            this.uxOutputPathContainer.ResizeControlsToFitHorizontally = ((Obnevio.UI.FlowPanel.AutoResize)(17));
            this.uxOutputPathContainer.ShowTokenDialogItem = true;
            this.uxOutputPathContainer.ValidationError = Resources.KeepIndependentFields;
            this.uxOutputPathContainer.ValidationErrors = null;
            // 
            // uxOutputPath
            // 
            this.uxOutputPath.AllowDrop = true;
            resources.ApplyResources(this.uxOutputPath, "uxOutputPath");
            this.uxOutputPath.CaptionText = null;
            this.uxOutputPath.Name = "uxOutputPath";
            this.uxOutputPath.SupportsGoToDefinition = false;
            this.uxOutputPath.SupportsTokenEditor = true;
            this.uxOutputPath.UseInternalContextMenu = true;
            this.uxOutputPath.WarningTokenColor = System.Drawing.Color.FromArgb(255, 100, 0);
            this.uxOutputPath.TextChanged += new System.EventHandler(this.OutputPath_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxAutosaveBrowse
            // 
            resources.ApplyResources(this.uxAutosaveBrowse, "uxAutosaveBrowse");
            this.uxAutosaveBrowse.Name = "uxAutosaveBrowse";
            this.uxAutosaveBrowse.UseVisualStyleBackColor = true;
            this.uxAutosaveBrowse.Click += new System.EventHandler(this.AutosaveBrowse_Click);
            // 
            // uxVB
            // 
            resources.ApplyResources(this.uxVB, "uxVB");
            this.uxVB.Name = "uxVB";
            this.uxVB.TabStop = true;
            this.uxVB.UseVisualStyleBackColor = true;
            this.uxVB.CheckedChanged += new System.EventHandler(this.VB_CheckedChanged);
            // 
            // uxCSharp
            // 
            resources.ApplyResources(this.uxCSharp, "uxCSharp");
            this.uxCSharp.Name = "uxCSharp";
            this.uxCSharp.TabStop = true;
            this.uxCSharp.UseVisualStyleBackColor = true;
            this.uxCSharp.CheckedChanged += new System.EventHandler(this.CSharp_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.uxPromptToDisableScripting);
            this.groupBox2.Controls.Add(this.uxEnableScripting);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.uxCSharp);
            this.groupBox2.Controls.Add(this.uxVB);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // uxPromptToDisableScripting
            // 
            resources.ApplyResources(this.uxPromptToDisableScripting, "uxPromptToDisableScripting");
            this.uxPromptToDisableScripting.Checked = true;
            this.uxPromptToDisableScripting.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxPromptToDisableScripting.Name = "uxPromptToDisableScripting";
            this.uxPromptToDisableScripting.UseVisualStyleBackColor = true;
            this.uxPromptToDisableScripting.CheckedChanged += new System.EventHandler(this.uxPromptToDisableScripting_CheckedChanged);
            // 
            // uxEnableScripting
            // 
            resources.ApplyResources(this.uxEnableScripting, "uxEnableScripting");
            this.uxEnableScripting.Checked = true;
            this.uxEnableScripting.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxEnableScripting.Name = "uxEnableScripting";
            this.uxEnableScripting.UseVisualStyleBackColor = true;
            this.uxEnableScripting.CheckedChanged += new System.EventHandler(this.uxEnableScripting_CheckedChanged);
            // 
            // SessionOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "SessionOptions";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.uxOutputPathContainer.ResumeLayout(false);
            this.uxOutputPathContainer.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton uxCSharp;
        private System.Windows.Forms.RadioButton uxVB;
        private System.Windows.Forms.Button uxAutosaveBrowse;
        private System.Windows.Forms.Label label2;
        private Obnevio.UI.ControlWithTokens uxOutputPathContainer;
        private Obnevio.UI.TokenTextBox uxOutputPath;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox uxEnableScripting;
        private System.Windows.Forms.CheckBox uxPromptToDisableScripting;
    }
}
