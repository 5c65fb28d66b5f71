namespace Obnevio.UI.FindReplace
{
    partial class FindOptionsControl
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindOptionsControl));
            this.uxGroupBox = new RtlGroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxMatchCase = new System.Windows.Forms.CheckBox();
            this.uxExtensionFilter = new System.Windows.Forms.ComboBox();
            this.uxSearchUp = new System.Windows.Forms.CheckBox();
            this.uxMatchWholeWord = new System.Windows.Forms.CheckBox();
            this.uxSearchHidden = new System.Windows.Forms.CheckBox();
            this.uxUseFlowPanel = new FlowPanelWithLabels();
            this.uxUseValue = new System.Windows.Forms.ComboBox();
            this.uxUseRegexOrWildcard = new System.Windows.Forms.CheckBox();
            this.uxGroupBox.SuspendLayout();
            this.uxUseFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxGroupBox
            // 
            resources.ApplyResources(this.uxGroupBox, "uxGroupBox");
            this.uxGroupBox.Controls.Add(this.uxUseFlowPanel);
            this.uxGroupBox.Controls.Add(this.label1);
            this.uxGroupBox.Controls.Add(this.uxMatchCase);
            this.uxGroupBox.Controls.Add(this.uxExtensionFilter);
            this.uxGroupBox.Controls.Add(this.uxSearchUp);
            this.uxGroupBox.Controls.Add(this.uxMatchWholeWord);
            this.uxGroupBox.Controls.Add(this.uxSearchHidden);
            this.uxGroupBox.Name = "uxGroupBox";
            this.uxGroupBox.RightToLeftLayout = false;
            this.uxGroupBox.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxMatchCase
            // 
            this.uxMatchCase.AutoEllipsis = true;
            resources.ApplyResources(this.uxMatchCase, "uxMatchCase");
            this.uxMatchCase.Name = "uxMatchCase";
            this.uxMatchCase.UseVisualStyleBackColor = true;
            this.uxMatchCase.CheckedChanged += new System.EventHandler(this.uxMatchCase_CheckedChanged);
            // 
            // uxExtensionFilter
            // 
            resources.ApplyResources(this.uxExtensionFilter, "uxExtensionFilter");
            this.uxExtensionFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxExtensionFilter.FormattingEnabled = true;
            this.uxExtensionFilter.Name = "uxExtensionFilter";
            this.uxExtensionFilter.SelectedIndexChanged += new System.EventHandler(this.uxExtensionFilter_SelectedIndexChanged);
            // 
            // uxSearchUp
            // 
            this.uxSearchUp.AutoEllipsis = true;
            resources.ApplyResources(this.uxSearchUp, "uxSearchUp");
            this.uxSearchUp.Name = "uxSearchUp";
            this.uxSearchUp.UseVisualStyleBackColor = true;
            this.uxSearchUp.CheckedChanged += new System.EventHandler(this.uxSearchUp_CheckedChanged);
            // 
            // uxMatchWholeWord
            // 
            this.uxMatchWholeWord.AutoEllipsis = true;
            resources.ApplyResources(this.uxMatchWholeWord, "uxMatchWholeWord");
            this.uxMatchWholeWord.Name = "uxMatchWholeWord";
            this.uxMatchWholeWord.UseVisualStyleBackColor = true;
            this.uxMatchWholeWord.CheckedChanged += new System.EventHandler(this.uxMatchWholeWord_CheckedChanged);
            // 
            // uxSearchHidden
            // 
            this.uxSearchHidden.AutoEllipsis = true;
            resources.ApplyResources(this.uxSearchHidden, "uxSearchHidden");
            this.uxSearchHidden.Name = "uxSearchHidden";
            this.uxSearchHidden.UseVisualStyleBackColor = true;
            this.uxSearchHidden.CheckedChanged += new System.EventHandler(this.uxSearchHidden_CheckedChanged);
            // 
            // uxUseFlowPanel
            // 
            resources.ApplyResources(this.uxUseFlowPanel, "uxUseFlowPanel");
            this.uxUseFlowPanel.AutoSizeHeight = true;
            this.uxUseFlowPanel.Control1 = this.uxUseValue;
            this.uxUseFlowPanel.Controls.Add(this.uxUseValue);
            this.uxUseFlowPanel.Controls.Add(this.uxUseRegexOrWildcard);
            this.uxUseFlowPanel.Label1 = this.uxUseRegexOrWildcard;
            this.uxUseFlowPanel.Name = "uxUseFlowPanel";
            // 
            // uxUseValue
            // 
            resources.ApplyResources(this.uxUseValue, "uxUseValue");
            this.uxUseValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxUseValue.FormattingEnabled = true;
            this.uxUseValue.Items.AddRange(new object[] {
                resources.GetString("uxUseValue.Items"),
                resources.GetString("uxUseValue.Items1")});
            this.uxUseValue.Name = "uxUseValue";
            this.uxUseValue.SelectedIndexChanged += new System.EventHandler(this.uxUseValue_SelectedIndexChanged);
            // 
            // uxUseRegexOrWildcard
            // 
            resources.ApplyResources(this.uxUseRegexOrWildcard, "uxUseRegexOrWildcard");
            this.uxUseRegexOrWildcard.Name = "uxUseRegexOrWildcard";
            this.uxUseRegexOrWildcard.UseVisualStyleBackColor = true;
            this.uxUseRegexOrWildcard.CheckedChanged += new System.EventHandler(this.uxUseRegexOrWildcard_CheckedChanged);
            // 
            // FindOptionsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxGroupBox);
            this.Name = "FindOptionsControl";
            this.uxGroupBox.ResumeLayout(false);
            this.uxGroupBox.PerformLayout();
            this.uxUseFlowPanel.ResumeLayout(false);
            this.uxUseFlowPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.CheckBox uxMatchCase;
        private System.Windows.Forms.CheckBox uxMatchWholeWord;
        private System.Windows.Forms.CheckBox uxUseRegexOrWildcard;
        private System.Windows.Forms.ComboBox uxUseValue;
        private System.Windows.Forms.CheckBox uxSearchUp;
        private System.Windows.Forms.CheckBox uxSearchHidden;
        private System.Windows.Forms.ComboBox uxExtensionFilter;
        private RtlGroupBox uxGroupBox;
        private System.Windows.Forms.Label label1;
        private FlowPanelWithLabels uxUseFlowPanel;
    }
}
