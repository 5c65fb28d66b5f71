namespace Obnevio.BatchProcessor.UI.Conditions
{
    partial class ConditionExEditor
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionExEditor));
            Obnevio.ComponentModel.ServiceContainer serviceContainer1 = new Obnevio.ComponentModel.ServiceContainer();
            this.uxNoConditionLink = new System.Windows.Forms.LinkLabel();
            this.conditionLinkPanelContainer1 = new Obnevio.BatchProcessor.UI.Conditions.ConditionExLinkPanelContainer();
            this.SuspendLayout();
            // 
            // uxNoConditionLink
            // 
            resources.ApplyResources(this.uxNoConditionLink, "uxNoConditionLink");
            this.uxNoConditionLink.Name = "uxNoConditionLink";
            this.uxNoConditionLink.TabStop = true;
            this.uxNoConditionLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxNoConditionLink_LinkClicked);
            // 
            // conditionLinkPanelContainer1
            // 
            this.conditionLinkPanelContainer1.AllowDrop = true;
            this.conditionLinkPanelContainer1.AllowNullCondition = true;
            resources.ApplyResources(this.conditionLinkPanelContainer1, "conditionLinkPanelContainer1");
            this.conditionLinkPanelContainer1.Condition = null;
            this.conditionLinkPanelContainer1.IgnoreConditionListEvents = false;
            this.conditionLinkPanelContainer1.MaxNestingDepth = -1;
            this.conditionLinkPanelContainer1.Name = "conditionLinkPanelContainer1";
            serviceContainer1.Parent = null;
            this.conditionLinkPanelContainer1.Provider = serviceContainer1;
            this.conditionLinkPanelContainer1.ReadOnly = false;
            this.conditionLinkPanelContainer1.SelectedCondition = null;
            this.conditionLinkPanelContainer1.TabStop = false;
            // 
            // ConditionExEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxNoConditionLink);
            this.Name = "ConditionExEditor";
            this.ScrollToCenterByDefault = false;
            this.UseArrowKeysToScroll = Obnevio.UI.ScrollUsingArrowKeys.ArrowKeyWhenControlFocused;
            this.Controls.SetChildIndex(this.uxNoConditionLink, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ConditionExLinkPanelContainer conditionLinkPanelContainer1;
        private System.Windows.Forms.LinkLabel uxNoConditionLink;
    }
}
