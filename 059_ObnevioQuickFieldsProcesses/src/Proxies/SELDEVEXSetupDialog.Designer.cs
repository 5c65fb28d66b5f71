namespace Obnevio.QuickFields.Processes.Proxies
{
    partial class SELDEVEXSetupDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SELDEVEXSetupDialog));
            this.uxSidebar = new System.Windows.Forms.ToolStrip();
            this.uxSettingsLabel = new System.Windows.Forms.ToolStripLabel();
            this.uxPickConnection = new System.Windows.Forms.ToolStripButton();
            this.uxSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxPickRetrieveEntries = new System.Windows.Forms.ToolStripButton();
            this.uxPickDocData = new System.Windows.Forms.ToolStripButton();
            this.uxPickPostProcessing = new System.Windows.Forms.ToolStripButton();
            this.uxPickLimits = new System.Windows.Forms.ToolStripButton();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxTabContainer = new System.Windows.Forms.Panel();
            this.uxTabRetrievalLimits = new SELDEVEXRetrievalLimitsTab();
            this.uxTabPostProcessing = new SELDEVEXPostProcessingTab();
            this.uxTabDocData = new SELDEVEXDocDataTab();
            this.uxTabRetrieveEntries = new SELDEVEXFilterTab();
            this.uxTabConnection = new Obnevio.BatchProcessor.UI.SELDEVEXConnectionControl();
            this.uxHeaderSeparator = new System.Windows.Forms.Label();
            this.uxTitle = new System.Windows.Forms.Label();
            this.uxDescription = new System.Windows.Forms.Label();
            this.uxSidebar.SuspendLayout();
            this.uxTabContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxSidebar
            // 
            this.uxSidebar.BackColor = System.Drawing.SystemColors.Control;
            this.uxSidebar.CanOverflow = false;
            resources.ApplyResources(this.uxSidebar, "uxSidebar");
            this.uxSidebar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.uxSidebar.ImageScalingSize = new System.Drawing.Size(10, 10);
            this.uxSidebar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxSettingsLabel,
            this.uxPickConnection,
            this.uxSeparator,
            this.uxPickRetrieveEntries,
            this.uxPickDocData,
            this.uxPickPostProcessing,
            this.uxPickLimits});
            this.uxSidebar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.uxSidebar.Name = "uxSidebar";
            this.uxSidebar.ShowItemToolTips = false;
            this.uxSidebar.Resize += new System.EventHandler(this.HandleSidebar_Resize);
            // 
            // uxSettingsLabel
            // 
            resources.ApplyResources(this.uxSettingsLabel, "uxSettingsLabel");
            this.uxSettingsLabel.Margin = new System.Windows.Forms.Padding(0, 12, 0, 27);
            this.uxSettingsLabel.Name = "uxSettingsLabel";
            // 
            // uxPickConnection
            // 
            this.uxPickConnection.Checked = true;
            this.uxPickConnection.CheckOnClick = true;
            this.uxPickConnection.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.uxPickConnection, "uxPickConnection");
            this.uxPickConnection.Margin = new System.Windows.Forms.Padding(0, 3, 0, 2);
            this.uxPickConnection.Name = "uxPickConnection";
            this.uxPickConnection.Padding = new System.Windows.Forms.Padding(0, 0, 12, 0);
            this.uxPickConnection.Click += new System.EventHandler(this.HandlePickTabClicked);
            // 
            // uxSeparator
            // 
            this.uxSeparator.Name = "uxSeparator";
            resources.ApplyResources(this.uxSeparator, "uxSeparator");
            // 
            // uxPickRetrieveEntries
            // 
            this.uxPickRetrieveEntries.CheckOnClick = true;
            resources.ApplyResources(this.uxPickRetrieveEntries, "uxPickRetrieveEntries");
            this.uxPickRetrieveEntries.Margin = new System.Windows.Forms.Padding(0, 3, 0, 2);
            this.uxPickRetrieveEntries.Name = "uxPickRetrieveEntries";
            this.uxPickRetrieveEntries.Click += new System.EventHandler(this.HandlePickTabClicked);
            // 
            // uxPickDocData
            // 
            this.uxPickDocData.CheckOnClick = true;
            resources.ApplyResources(this.uxPickDocData, "uxPickDocData");
            this.uxPickDocData.Margin = new System.Windows.Forms.Padding(0, 3, 0, 2);
            this.uxPickDocData.Name = "uxPickDocData";
            this.uxPickDocData.Click += new System.EventHandler(this.HandlePickTabClicked);
            // 
            // uxPickPostProcessing
            // 
            this.uxPickPostProcessing.CheckOnClick = true;
            resources.ApplyResources(this.uxPickPostProcessing, "uxPickPostProcessing");
            this.uxPickPostProcessing.Margin = new System.Windows.Forms.Padding(0, 3, 0, 2);
            this.uxPickPostProcessing.Name = "uxPickPostProcessing";
            this.uxPickPostProcessing.Click += new System.EventHandler(this.HandlePickTabClicked);
            // 
            // uxPickLimits
            // 
            this.uxPickLimits.CheckOnClick = true;
            resources.ApplyResources(this.uxPickLimits, "uxPickLimits");
            this.uxPickLimits.Margin = new System.Windows.Forms.Padding(0, 3, 0, 2);
            this.uxPickLimits.Name = "uxPickLimits";
            this.uxPickLimits.Click += new System.EventHandler(this.HandlePickTabClicked);
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelp_Click);
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxTabContainer
            // 
            resources.ApplyResources(this.uxTabContainer, "uxTabContainer");
            this.uxTabContainer.Controls.Add(this.uxTabRetrievalLimits);
            this.uxTabContainer.Controls.Add(this.uxTabPostProcessing);
            this.uxTabContainer.Controls.Add(this.uxTabDocData);
            this.uxTabContainer.Controls.Add(this.uxTabRetrieveEntries);
            this.uxTabContainer.Controls.Add(this.uxTabConnection);
            this.uxTabContainer.Name = "uxTabContainer";
            // 
            // uxTabRetrievalLimits
            // 
            resources.ApplyResources(this.uxTabRetrievalLimits, "uxTabRetrievalLimits");
            this.uxTabRetrievalLimits.Name = "uxTabRetrievalLimits";
            // 
            // uxTabPostProcessing
            // 
            resources.ApplyResources(this.uxTabPostProcessing, "uxTabPostProcessing");
            this.uxTabPostProcessing.ConfirmDeletion = false;
            this.uxTabPostProcessing.Name = "uxTabPostProcessing";
            // 
            // uxTabDocData
            // 
            resources.ApplyResources(this.uxTabDocData, "uxTabDocData");
            this.uxTabDocData.ArrangeByTabOrder = true;
            this.uxTabDocData.AutoSizeHeight = true;
            this.uxTabDocData.Name = "uxTabDocData";
            this.uxTabDocData.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.uxTabDocData.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.TextBoxes | Obnevio.UI.FlowPanel.AutoResize.UserControls;
            // 
            // uxTabRetrieveEntries
            // 
            resources.ApplyResources(this.uxTabRetrieveEntries, "uxTabRetrieveEntries");
            this.uxTabRetrieveEntries.ComparisonCollation = " ";
            this.uxTabRetrieveEntries.Name = "uxTabRetrieveEntries";
            this.uxTabRetrieveEntries.UseSearchFilter = false;
            // 
            // uxTabConnection
            // 
            resources.ApplyResources(this.uxTabConnection, "uxTabConnection");
            this.uxTabConnection.Name = "uxTabConnection";
            this.uxTabConnection.ReadOnly = false;
            // 
            // uxHeaderSeparator
            // 
            resources.ApplyResources(this.uxHeaderSeparator, "uxHeaderSeparator");
            this.uxHeaderSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.uxHeaderSeparator.Name = "uxHeaderSeparator";
            // 
            // uxTitle
            // 
            resources.ApplyResources(this.uxTitle, "uxTitle");
            this.uxTitle.Name = "uxTitle";
            // 
            // uxDescription
            // 
            resources.ApplyResources(this.uxDescription, "uxDescription");
            this.uxDescription.AutoEllipsis = true;
            this.uxDescription.Name = "uxDescription";
            // 
            // SELDEVEXSetupDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxHeaderSeparator);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxTitle);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxDescription);
            this.Controls.Add(this.uxSidebar);
            this.Controls.Add(this.uxTabContainer);
            this.KeyPreview = true;
            this.Name = "SELDEVEXSetupDialog";
            this.uxSidebar.ResumeLayout(false);
            this.uxSidebar.PerformLayout();
            this.uxTabContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip uxSidebar;
        private Obnevio.BatchProcessor.UI.SELDEVEXConnectionControl uxTabConnection;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.ToolStripButton uxPickConnection;
        private System.Windows.Forms.ToolStripButton uxPickRetrieveEntries;
        private System.Windows.Forms.ToolStripButton uxPickDocData;
        private System.Windows.Forms.ToolStripButton uxPickPostProcessing;
        private System.Windows.Forms.ToolStripButton uxPickLimits;
        private SELDEVEXDocDataTab uxTabDocData;
        private SELDEVEXFilterTab uxTabRetrieveEntries;
        private SELDEVEXRetrievalLimitsTab uxTabRetrievalLimits;
        private SELDEVEXPostProcessingTab uxTabPostProcessing;
        private System.Windows.Forms.ToolStripSeparator uxSeparator;
        private System.Windows.Forms.Panel uxTabContainer;
        private System.Windows.Forms.Label uxHeaderSeparator;
        private System.Windows.Forms.Label uxTitle;
        private System.Windows.Forms.Label uxDescription;
        private System.Windows.Forms.ToolStripLabel uxSettingsLabel;
    }
}
