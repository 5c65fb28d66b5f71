namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    partial class GeneralPropertiesOptionControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralPropertiesOptionControl));
            this.uxCountLabel = new System.Windows.Forms.Label();
            this.uxNameLabel = new System.Windows.Forms.Label();
            this.uxConnectionLabel = new System.Windows.Forms.Label();
            this.uxCountContainer = new Obnevio.UI.FlowPanel();
            this.uxCountValidation = new Obnevio.UI.ValidationButton();
            this.uxPagesPageRangeHelp = new Obnevio.UI.HelpLink();
            this.uxCountTokenLabel = new System.Windows.Forms.Label();
            this.uxCountToken = new FormattedCountControl();
            this.uxName = new Obnevio.UI.SelneDorBox();
            this.uxNameValidation = new Obnevio.UI.ValidationButton();
            this.uxNameContainer = new Obnevio.UI.FlowPanel();
            this.uxConnectionProfile = new ConnectionProfileControl();
            this.uxProfileValidation = new Obnevio.UI.ValidationButton();
            this.uxConnectionLabelContainer = new Obnevio.UI.FlowPanel();
            this.uxCountContainer.SuspendLayout();
            this.uxNameContainer.SuspendLayout();
            this.uxConnectionLabelContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxCountLabel
            // 
            resources.ApplyResources(this.uxCountLabel, "uxCountLabel");
            this.uxCountLabel.Name = "uxCountLabel";
            // 
            // uxNameLabel
            // 
            resources.ApplyResources(this.uxNameLabel, "uxNameLabel");
            this.uxNameLabel.Name = "uxNameLabel";
            // 
            // uxConnectionLabel
            // 
            resources.ApplyResources(this.uxConnectionLabel, "uxConnectionLabel");
            this.uxConnectionLabel.Name = "uxConnectionLabel";
            // 
            // uxCountContainer
            // 
            resources.ApplyResources(this.uxCountContainer, "uxCountContainer");
            this.uxCountContainer.ArrangeByTabOrder = true;
            this.uxCountContainer.Controls.Add(this.uxCountValidation);
            this.uxCountContainer.Controls.Add(this.uxPagesPageRangeHelp);
            this.uxCountContainer.Controls.Add(this.uxCountTokenLabel);
            this.uxCountContainer.Controls.Add(this.uxCountToken);
            this.uxCountContainer.Name = "uxCountContainer";
            // 
            // uxCountValidation
            // 
            resources.ApplyResources(this.uxCountValidation, "uxCountValidation");
            this.uxCountValidation.DisabledAlpha = ((byte)(200));
            this.uxCountValidation.Name = "uxCountValidation";
            this.uxCountValidation.RightToLeftLayout = false;
            // 
            // uxPagesPageRangeHelp
            // 
            resources.ApplyResources(this.uxPagesPageRangeHelp, "uxPagesPageRangeHelp");
            this.uxPagesPageRangeHelp.HelpLinkStyle = default(Obnevio.ComponentModel.HelpLinkStyle);
            this.uxPagesPageRangeHelp.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.uxPagesPageRangeHelp.Name = "uxPagesPageRangeHelp";
            this.uxPagesPageRangeHelp.SpaceBarClicksLink = true;
            this.uxPagesPageRangeHelp.TabStop = false;
            this.uxPagesPageRangeHelp.VideoUrl = null;
            this.uxPagesPageRangeHelp.WebsiteUrl = null;
            // 
            // uxCountTokenLabel
            // 
            resources.ApplyResources(this.uxCountTokenLabel, "uxCountTokenLabel");
            this.uxCountTokenLabel.Name = "uxCountTokenLabel";
            // 
            // uxCountToken
            // 
            resources.ApplyResources(this.uxCountToken, "uxCountToken");
            this.uxCountToken.MaxValue = 2000000000;
            this.uxCountToken.Name = "uxCountToken";
            this.uxCountToken.ReadOnly = false;
            this.uxCountToken.RightToLeftLayout = false;
            this.uxCountToken.Value = "1";
            this.uxCountToken.ValueChanged += new System.EventHandler(this.HandleCountToken_ValueChanged);
            // 
            // uxName
            // 
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.Name = "uxName";
            this.uxName.UseInternalContextMenu = true;
            this.uxName.TextChanged += new System.EventHandler(this.HandleName_TextChanged);
            // 
            // uxNameValidation
            // 
            resources.ApplyResources(this.uxNameValidation, "uxNameValidation");
            this.uxNameValidation.DisabledAlpha = ((byte)(200));
            this.uxNameValidation.Name = "uxNameValidation";
            this.uxNameValidation.RightToLeftLayout = false;
            // 
            // uxNameContainer
            // 
            resources.ApplyResources(this.uxNameContainer, "uxNameContainer");
            this.uxNameContainer.ArrangeByTabOrder = true;
            this.uxNameContainer.Controls.Add(this.uxNameValidation);
            this.uxNameContainer.Controls.Add(this.uxName);
            this.uxNameContainer.Name = "uxNameContainer";
            this.uxNameContainer.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.First | Obnevio.UI.FlowPanel.AutoResize.Last;
            // 
            // uxConnectionProfile
            // 
            resources.ApplyResources(this.uxConnectionProfile, "uxConnectionProfile");
            this.uxConnectionProfile.Name = "uxConnectionProfile";
            this.uxConnectionProfile.ReadOnly = false;
            this.uxConnectionProfile.RightToLeftLayout = false;
            // 
            // uxProfileValidation
            // 
            resources.ApplyResources(this.uxProfileValidation, "uxProfileValidation");
            this.uxProfileValidation.DisabledAlpha = ((byte)(200));
            this.uxProfileValidation.Name = "uxProfileValidation";
            this.uxProfileValidation.RightToLeftLayout = false;
            // 
            // uxConnectionLabelContainer
            // 
            resources.ApplyResources(this.uxConnectionLabelContainer, "uxConnectionLabelContainer");
            this.uxConnectionLabelContainer.ArrangeByTabOrder = true;
            this.uxConnectionLabelContainer.Controls.Add(this.uxProfileValidation);
            this.uxConnectionLabelContainer.Controls.Add(this.uxConnectionLabel);
            this.uxConnectionLabelContainer.Name = "uxConnectionLabelContainer";
            // 
            // GeneralPropertiesOptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxNameLabel);
            this.Controls.Add(this.uxConnectionProfile);
            this.Controls.Add(this.uxCountLabel);
            this.Controls.Add(this.uxCountContainer);
            this.Controls.Add(this.uxNameContainer);
            this.Controls.Add(this.uxConnectionLabelContainer);
            this.Name = "GeneralPropertiesOptionControl";
            this.uxCountContainer.ResumeLayout(false);
            this.uxCountContainer.PerformLayout();
            this.uxNameContainer.ResumeLayout(false);
            this.uxNameContainer.PerformLayout();
            this.uxConnectionLabelContainer.ResumeLayout(false);
            this.uxConnectionLabelContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label uxCountLabel;
        private FormattedCountControl uxCountToken;
        private System.Windows.Forms.Label uxCountTokenLabel;
        private Obnevio.UI.FlowPanel uxCountContainer;
        private Obnevio.UI.HelpLink uxPagesPageRangeHelp;
        private System.Windows.Forms.Label uxNameLabel;
        private Obnevio.UI.SelneDorBox uxName;
        private Obnevio.UI.ValidationButton uxNameValidation;
        private Obnevio.UI.FlowPanel uxNameContainer;
        private Obnevio.UI.ValidationButton uxCountValidation;
        private System.Windows.Forms.Label uxConnectionLabel;
        private ConnectionProfileControl uxConnectionProfile;
        private Obnevio.UI.ValidationButton uxProfileValidation;
        private Obnevio.UI.FlowPanel uxConnectionLabelContainer;
    }
}
