namespace Obnevio.QuickFields.Wizards.Pages {
    partial class DocumentClassPage {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label label1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentClassPage));
            this.uxHeader = new Obnevio.UI.Wizard.Header();
            this.uxDocumentClassName = new Obnevio.UI.SelneDorBox();
            this.uxLengthPanel = new Obnevio.UI.FlowPanel();
            this.uxDocumentLengthContainer = new Obnevio.UI.FlowPanel();
            this.uxDocumentLengthUnit = new System.Windows.Forms.Label();
            this.uxUseDocumentLength = new System.Windows.Forms.CheckBox();
            this.uxDocumentLength = new System.Windows.Forms.NumericUpDown();
            this.uxUseLastPageIdentification = new Obnevio.UI.AutoSizingRadioButton();
            this.uxUseFirstPageIdentification = new Obnevio.UI.AutoSizingRadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.uxDocLengthHelpLink = new Obnevio.UI.HelpLink();
            this.uxClassNameHelpLink = new Obnevio.UI.HelpLink();
            this.autoCenteringPanel1 = new Obnevio.UI.AutoCenteringPanel();
            this.uxErrorIcon = new Obnevio.UI.HelpLink();
            label1 = new System.Windows.Forms.Label();
            this.uxLengthPanel.SuspendLayout();
            this.uxDocumentLengthContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxDocumentLength)).BeginInit();
            this.panel1.SuspendLayout();
            this.autoCenteringPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // uxHeader
            // 
            this.uxHeader.BackColor = System.Drawing.SystemColors.Control;
            this.uxHeader.CausesValidation = false;
            resources.ApplyResources(this.uxHeader, "uxHeader");
            this.uxHeader.Image = ((System.Drawing.Image)(resources.GetObject("uxHeader.Image")));
            this.uxHeader.Name = "uxHeader";
            this.uxHeader.RightToLeftLayout = false;
            this.uxHeader.TabStop = false;
            // 
            // uxDocumentClassName
            // 
            resources.ApplyResources(this.uxDocumentClassName, "uxDocumentClassName");
            this.uxDocumentClassName.Name = "uxDocumentClassName";
            this.uxDocumentClassName.UseInternalContextMenu = true;
            this.uxDocumentClassName.TextChanged += new System.EventHandler(this.uxDocumentClassName_TextChanged);
            // 
            // uxLengthPanel
            // 
            resources.ApplyResources(this.uxLengthPanel, "uxLengthPanel");
            this.uxLengthPanel.ArrangeByTabOrder = true;
            this.uxLengthPanel.AutoSizeHeight = true;
            this.uxLengthPanel.Controls.Add(this.uxDocumentLengthContainer);
            this.uxLengthPanel.Controls.Add(this.uxUseLastPageIdentification);
            this.uxLengthPanel.Controls.Add(this.uxUseFirstPageIdentification);
            this.uxLengthPanel.Controls.Add(this.panel1);
            this.uxLengthPanel.Name = "uxLengthPanel";
            this.uxLengthPanel.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.uxLengthPanel.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.Grow;
            // 
            // uxDocumentLengthContainer
            // 
            resources.ApplyResources(this.uxDocumentLengthContainer, "uxDocumentLengthContainer");
            this.uxDocumentLengthContainer.ArrangeByTabOrder = true;
            this.uxDocumentLengthContainer.Controls.Add(this.uxDocumentLengthUnit);
            this.uxDocumentLengthContainer.Controls.Add(this.uxUseDocumentLength);
            this.uxDocumentLengthContainer.Controls.Add(this.uxDocumentLength);
            this.uxDocumentLengthContainer.Name = "uxDocumentLengthContainer";
            // 
            // uxDocumentLengthUnit
            // 
            resources.ApplyResources(this.uxDocumentLengthUnit, "uxDocumentLengthUnit");
            this.uxDocumentLengthUnit.Name = "uxDocumentLengthUnit";
            // 
            // uxUseDocumentLength
            // 
            resources.ApplyResources(this.uxUseDocumentLength, "uxUseDocumentLength");
            this.uxUseDocumentLength.Name = "uxUseDocumentLength";
            this.uxUseDocumentLength.UseVisualStyleBackColor = true;
            this.uxUseDocumentLength.CheckedChanged += new System.EventHandler(this.uxUseDocumentLength_CheckedChanged);
            // 
            // uxDocumentLength
            // 
            resources.ApplyResources(this.uxDocumentLength, "uxDocumentLength");
            this.uxDocumentLength.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.uxDocumentLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxDocumentLength.Name = "uxDocumentLength";
            this.uxDocumentLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // uxUseLastPageIdentification
            // 
            resources.ApplyResources(this.uxUseLastPageIdentification, "uxUseLastPageIdentification");
            this.uxUseLastPageIdentification.Name = "uxUseLastPageIdentification";
            this.uxUseLastPageIdentification.TabStop = true;
            this.uxUseLastPageIdentification.UseVisualStyleBackColor = true;
            // 
            // uxUseFirstPageIdentification
            // 
            resources.ApplyResources(this.uxUseFirstPageIdentification, "uxUseFirstPageIdentification");
            this.uxUseFirstPageIdentification.Name = "uxUseFirstPageIdentification";
            this.uxUseFirstPageIdentification.TabStop = true;
            this.uxUseFirstPageIdentification.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.uxDocLengthHelpLink);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxDocLengthHelpLink
            // 
            resources.ApplyResources(this.uxDocLengthHelpLink, "uxDocLengthHelpLink");
            this.uxDocLengthHelpLink.HelpLinkStyle = Obnevio.ComponentModel.HelpLinkStyle.Default;
            this.uxDocLengthHelpLink.Name = "uxDocLengthHelpLink";
            this.uxDocLengthHelpLink.SpaceBarClicksLink = false;
            this.uxDocLengthHelpLink.TabStop = false;
            this.uxDocLengthHelpLink.ToolTipMaxWidth = 450;
            this.uxDocLengthHelpLink.VideoUrl = null;
            this.uxDocLengthHelpLink.WebsiteUrl = null;
            // 
            // uxClassNameHelpLink
            // 
            resources.ApplyResources(this.uxClassNameHelpLink, "uxClassNameHelpLink");
            this.uxClassNameHelpLink.HelpLinkStyle = Obnevio.ComponentModel.HelpLinkStyle.Default;
            this.uxClassNameHelpLink.Name = "uxClassNameHelpLink";
            this.uxClassNameHelpLink.SpaceBarClicksLink = false;
            this.uxClassNameHelpLink.TabStop = false;
            this.uxClassNameHelpLink.ToolTipMaxWidth = 450;
            this.uxClassNameHelpLink.VideoUrl = null;
            this.uxClassNameHelpLink.WebsiteUrl = null;
            // 
            // autoCenteringPanel1
            // 
            resources.ApplyResources(this.autoCenteringPanel1, "autoCenteringPanel1");
            this.autoCenteringPanel1.Controls.Add(this.uxErrorIcon);
            this.autoCenteringPanel1.Controls.Add(label1);
            this.autoCenteringPanel1.Controls.Add(this.uxLengthPanel);
            this.autoCenteringPanel1.Controls.Add(this.uxDocumentClassName);
            this.autoCenteringPanel1.Controls.Add(this.uxClassNameHelpLink);
            this.autoCenteringPanel1.IgnoreDockedSiblingControls = false;
            this.autoCenteringPanel1.Name = "autoCenteringPanel1";
            this.autoCenteringPanel1.RightToLeftLayout = false;
            // 
            // uxErrorIcon
            // 
            resources.ApplyResources(this.uxErrorIcon, "uxErrorIcon");
            this.uxErrorIcon.HelpLinkStyle = Obnevio.ComponentModel.HelpLinkStyle.Information;
            this.uxErrorIcon.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.uxErrorIcon.Name = "uxErrorIcon";
            this.uxErrorIcon.SpaceBarClicksLink = false;
            this.uxErrorIcon.TabStop = false;
            this.uxErrorIcon.VideoUrl = null;
            this.uxErrorIcon.WebsiteUrl = null;
            // 
            // DocumentClassPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.autoCenteringPanel1);
            this.Controls.Add(this.uxHeader);
            this.Name = "DocumentClassPage";
            this.CloseFromBack += new Obnevio.UI.Wizard.PageEventHandler(this.DocumentClassPage_Close);
            this.CloseFromNext += new Obnevio.UI.Wizard.PageEventHandler(this.DocumentClassPage_Close);
            this.uxLengthPanel.ResumeLayout(false);
            this.uxDocumentLengthContainer.ResumeLayout(false);
            this.uxDocumentLengthContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxDocumentLength)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.autoCenteringPanel1.ResumeLayout(false);
            this.autoCenteringPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Obnevio.UI.Wizard.Header uxHeader;
        private Obnevio.UI.SelneDorBox uxDocumentClassName;
        private Obnevio.UI.FlowPanel uxLengthPanel;
        private Obnevio.UI.HelpLink uxClassNameHelpLink;
        private Obnevio.UI.HelpLink uxDocLengthHelpLink;
        private Obnevio.UI.AutoCenteringPanel autoCenteringPanel1;
        private Obnevio.UI.HelpLink uxErrorIcon;
        private Obnevio.UI.FlowPanel uxDocumentLengthContainer;
        private System.Windows.Forms.Label uxDocumentLengthUnit;
        private System.Windows.Forms.CheckBox uxUseDocumentLength;
        private System.Windows.Forms.NumericUpDown uxDocumentLength;
        private Obnevio.UI.AutoSizingRadioButton uxUseLastPageIdentification;
        private Obnevio.UI.AutoSizingRadioButton uxUseFirstPageIdentification;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel1;
    }
}
