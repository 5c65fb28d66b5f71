namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    partial class RunWorkflowOptionControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RunWorkflowOptionControl));
            this.uxEnableRunWorkflow = new System.Windows.Forms.CheckBox();
            this.uxWorkflowServerLabel = new Obnevio.UI.LfLabel();
            this.uxWorkflowServer = new Obnevio.UI.SelneDorBox();
            this.uxWorkflowLabel = new Obnevio.UI.LfLabel();
            this.uxWorkflow = new Obnevio.UI.ComboBoxEx();
            this.uxInputContainer = new System.Windows.Forms.Panel();
            this.uxNoParameters = new System.Windows.Forms.Label();
            this.uxSynchronize = new Obnevio.UI.EvsaTroLabel();
            this.uxContainer = new Obnevio.UI.FlowPanelWithLabels();
            this.uxWorkflowServerContainer = new Obnevio.UI.FlowPanel();
            this.uxWorkflowServerValidation = new Obnevio.UI.ValidationButton();
            this.uxWorkflowContainer = new Obnevio.UI.FlowPanel();
            this.uxWorkflowValidation = new Obnevio.UI.ValidationButton();
            this.uxInputContainer.SuspendLayout();
            this.uxContainer.SuspendLayout();
            this.uxWorkflowServerContainer.SuspendLayout();
            this.uxWorkflowContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxEnableRunWorkflow
            // 
            resources.ApplyResources(this.uxEnableRunWorkflow, "uxEnableRunWorkflow");
            this.uxEnableRunWorkflow.AutoEllipsis = true;
            this.uxEnableRunWorkflow.Name = "uxEnableRunWorkflow";
            this.uxEnableRunWorkflow.UseVisualStyleBackColor = true;
            this.uxEnableRunWorkflow.CheckedChanged += new System.EventHandler(this.HandleEnableRunWorkflow_CheckedChanged);
            // 
            // uxWorkflowServerLabel
            // 
            resources.ApplyResources(this.uxWorkflowServerLabel, "uxWorkflowServerLabel");
            this.uxWorkflowServerLabel.Name = "uxWorkflowServerLabel";
            this.uxWorkflowServerLabel.UseCustomPainting = true;
            // 
            // uxWorkflowServer
            // 
            resources.ApplyResources(this.uxWorkflowServer, "uxWorkflowServer");
            this.uxWorkflowServer.Name = "uxWorkflowServer";
            this.uxWorkflowServer.UseInternalContextMenu = true;
            this.uxWorkflowServer.TextChanged += new System.EventHandler(this.HandleWorkflowServer_TextChanged);
            // 
            // uxWorkflowLabel
            // 
            resources.ApplyResources(this.uxWorkflowLabel, "uxWorkflowLabel");
            this.uxWorkflowLabel.Name = "uxWorkflowLabel";
            this.uxWorkflowLabel.UseCustomPainting = true;
            // 
            // uxWorkflow
            // 
            resources.ApplyResources(this.uxWorkflow, "uxWorkflow");
            this.uxWorkflow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxWorkflow.DropDownWidth = 280;
            this.uxWorkflow.FormattingEnabled = true;
            this.uxWorkflow.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxWorkflow.IsDataLoaded = false;
            this.uxWorkflow.Name = "uxWorkflow";
            this.uxWorkflow.ShouldDelayLoad = true;
            this.uxWorkflow.ShowMessageBoxOnDelayLoadError = true;
            this.uxWorkflow.UserDelayLoadData = null;
            this.uxWorkflow.SelectedIndexChanged += new System.EventHandler(this.HandleChooseWorkflow_SelectedIndexChanged);
            // 
            // uxInputContainer
            // 
            resources.ApplyResources(this.uxInputContainer, "uxInputContainer");
            this.uxInputContainer.Controls.Add(this.uxNoParameters);
            this.uxInputContainer.Name = "uxInputContainer";
            // 
            // uxNoParameters
            // 
            resources.ApplyResources(this.uxNoParameters, "uxNoParameters");
            this.uxNoParameters.AutoEllipsis = true;
            this.uxNoParameters.BackColor = System.Drawing.SystemColors.Window;
            this.uxNoParameters.Name = "uxNoParameters";
            // 
            // uxSynchronize
            // 
            resources.ApplyResources(this.uxSynchronize, "uxSynchronize");
            this.uxSynchronize.AutoEllipsis = true;
            this.uxSynchronize.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxSynchronize.LookStupidLikeStandardLinkLabel = true;
            this.uxSynchronize.Name = "uxSynchronize";
            this.uxSynchronize.SpaceClicksLink = true;
            this.uxSynchronize.TabStop = true;
            this.uxSynchronize.UseSystemPainting = true;
            this.uxSynchronize.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleSynchronize_LinkClicked);
            // 
            // uxContainer
            // 
            resources.ApplyResources(this.uxContainer, "uxContainer");
            this.uxContainer.Control1 = this.uxWorkflowServerContainer;
            this.uxContainer.Control2 = this.uxWorkflowContainer;
            this.uxContainer.Control3 = this.uxInputContainer;
            this.uxContainer.Control4 = this.uxSynchronize;
            this.uxContainer.Controls.Add(this.uxInputContainer);
            this.uxContainer.Controls.Add(this.uxSynchronize);
            this.uxContainer.Controls.Add(this.uxWorkflowServerContainer);
            this.uxContainer.Controls.Add(this.uxWorkflowServerLabel);
            this.uxContainer.Controls.Add(this.uxWorkflowLabel);
            this.uxContainer.Controls.Add(this.uxWorkflowContainer);
            this.uxContainer.Label1 = this.uxWorkflowServerLabel;
            this.uxContainer.Label2 = this.uxWorkflowLabel;
            this.uxContainer.MinimumControlWidth = 0;
            this.uxContainer.Name = "uxContainer";
            // 
            // uxWorkflowServerContainer
            // 
            resources.ApplyResources(this.uxWorkflowServerContainer, "uxWorkflowServerContainer");
            this.uxWorkflowServerContainer.ArrangeByTabOrder = true;
            this.uxWorkflowServerContainer.Controls.Add(this.uxWorkflowServerValidation);
            this.uxWorkflowServerContainer.Controls.Add(this.uxWorkflowServer);
            this.uxWorkflowServerContainer.Name = "uxWorkflowServerContainer";
            this.uxWorkflowServerContainer.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.Grow | Obnevio.UI.FlowPanel.AutoResize.FirstControl;
            // 
            // uxWorkflowServerValidation
            // 
            this.uxWorkflowServerValidation.DisabledAlpha = ((byte)(200));
            resources.ApplyResources(this.uxWorkflowServerValidation, "uxWorkflowServerValidation");
            this.uxWorkflowServerValidation.Name = "uxWorkflowServerValidation";
            this.uxWorkflowServerValidation.RightToLeftLayout = false;
            // 
            // uxWorkflowContainer
            // 
            resources.ApplyResources(this.uxWorkflowContainer, "uxWorkflowContainer");
            this.uxWorkflowContainer.ArrangeByTabOrder = true;
            this.uxWorkflowContainer.Controls.Add(this.uxWorkflow);
            this.uxWorkflowContainer.Controls.Add(this.uxWorkflowValidation);
            this.uxWorkflowContainer.Name = "uxWorkflowContainer";
            this.uxWorkflowContainer.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.Grow | Obnevio.UI.FlowPanel.AutoResize.FirstControl;
            // 
            // uxWorkflowValidation
            // 
            this.uxWorkflowValidation.DisabledAlpha = ((byte)(200));
            resources.ApplyResources(this.uxWorkflowValidation, "uxWorkflowValidation");
            this.uxWorkflowValidation.Name = "uxWorkflowValidation";
            this.uxWorkflowValidation.RightToLeftLayout = false;
            // 
            // RunWorkflowOptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxEnableRunWorkflow);
            this.Controls.Add(this.uxContainer);
            this.Name = "RunWorkflowOptionControl";
            this.uxInputContainer.ResumeLayout(false);
            this.uxContainer.ResumeLayout(false);
            this.uxContainer.PerformLayout();
            this.uxWorkflowServerContainer.ResumeLayout(false);
            this.uxWorkflowServerContainer.PerformLayout();
            this.uxWorkflowContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox uxEnableRunWorkflow;
        private Obnevio.UI.LfLabel uxWorkflowServerLabel;
        private Obnevio.UI.SelneDorBox uxWorkflowServer;
        private Obnevio.UI.LfLabel uxWorkflowLabel;
        private Obnevio.UI.ComboBoxEx uxWorkflow;
        private System.Windows.Forms.Panel uxInputContainer;
        private System.Windows.Forms.Label uxNoParameters;
        private Obnevio.UI.EvsaTroLabel uxSynchronize;
        private Obnevio.UI.FlowPanelWithLabels uxContainer;
        private Obnevio.UI.FlowPanel uxWorkflowServerContainer;
        private Obnevio.UI.ValidationButton uxWorkflowServerValidation;
        private Obnevio.UI.FlowPanel uxWorkflowContainer;
        private Obnevio.UI.ValidationButton uxWorkflowValidation;
    }
}
