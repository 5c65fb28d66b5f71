namespace Obnevio.Project.Data.UI.Pages
{
    partial class ConnectionStringPage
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

        private void InitializeComponent()
        {
            System.Windows.Forms.Label label1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionStringPage));
            this.uxHeader = new Obnevio.UI.Wizard.Header();
            this.uxRefreshLink = new Obnevio.UI.EvsaTroLabel();
            this.uxConnectionString = new Obnevio.UI.SelneDorBox();
            this.uxBrowseProviders = new System.Windows.Forms.Button();
            this.uxTemplates = new System.Windows.Forms.Button();
            this.uxTest = new System.Windows.Forms.Button();
            this.uxFlowPanelWithLabels = new Obnevio.UI.FlowPanelWithLabels();
            this.uxDataSourceProvider = new Obnevio.UI.SelneDorBox();
            this.label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            this.uxHeader.SuspendLayout();
            this.uxFlowPanelWithLabels.SuspendLayout();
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
            this.uxHeader.Controls.Add(this.uxRefreshLink);
            resources.ApplyResources(this.uxHeader, "uxHeader");
            this.uxHeader.Image = ((System.Drawing.Image)(resources.GetObject("uxHeader.Image")));
            this.uxHeader.Name = "uxHeader";
            this.uxHeader.RightToLeftLayout = false;
            this.uxHeader.TabStop = false;
            // 
            // uxRefreshLink
            // 
            resources.ApplyResources(this.uxRefreshLink, "uxRefreshLink");
            this.uxRefreshLink.BackColor = System.Drawing.SystemColors.Window;
            this.uxRefreshLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxRefreshLink.LookStupidLikeStandardLinkLabel = true;
            this.uxRefreshLink.Name = "uxRefreshLink";
            this.uxRefreshLink.UseSystemPainting = true;
            // 
            // uxConnectionString
            // 
            this.uxConnectionString.AcceptsReturn = true;
            resources.ApplyResources(this.uxConnectionString, "uxConnectionString");
            this.uxConnectionString.Name = "uxConnectionString";
            this.uxConnectionString.UseInternalContextMenu = true;
            this.uxConnectionString.TextChanged += new System.EventHandler(this.HandleConnectionStringTextChanged);
            // 
            // uxBrowseProviders
            // 
            this.uxBrowseProviders.AutoEllipsis = true;
            resources.ApplyResources(this.uxBrowseProviders, "uxBrowseProviders");
            this.uxBrowseProviders.Name = "uxBrowseProviders";
            this.uxBrowseProviders.UseVisualStyleBackColor = true;
            this.uxBrowseProviders.Click += new System.EventHandler(this.HandleBrowseProvidersClicked);
            // 
            // uxTemplates
            // 
            this.uxTemplates.AutoEllipsis = true;
            resources.ApplyResources(this.uxTemplates, "uxTemplates");
            this.uxTemplates.Name = "uxTemplates";
            this.uxTemplates.UseVisualStyleBackColor = true;
            this.uxTemplates.Click += new System.EventHandler(this.HandleTemplatesClicked);
            // 
            // uxTest
            // 
            this.uxTest.AutoEllipsis = true;
            resources.ApplyResources(this.uxTest, "uxTest");
            this.uxTest.Name = "uxTest";
            this.uxTest.UseVisualStyleBackColor = true;
            this.uxTest.Click += new System.EventHandler(this.HandleTestClicked);
            // 
            // uxFlowPanelWithLabels
            // 
            this.uxFlowPanelWithLabels.Control1 = this.uxDataSourceProvider;
            this.uxFlowPanelWithLabels.Controls.Add(this.uxDataSourceProvider);
            this.uxFlowPanelWithLabels.Controls.Add(this.label2);
            this.uxFlowPanelWithLabels.Label1 = this.label2;
            resources.ApplyResources(this.uxFlowPanelWithLabels, "uxFlowPanelWithLabels");
            this.uxFlowPanelWithLabels.MinimumControlWidth = 0;
            this.uxFlowPanelWithLabels.Name = "uxFlowPanelWithLabels";
            // 
            // uxDataSourceProvider
            // 
            resources.ApplyResources(this.uxDataSourceProvider, "uxDataSourceProvider");
            this.uxDataSourceProvider.Name = "uxDataSourceProvider";
            this.uxDataSourceProvider.ReadOnly = true;
            this.uxDataSourceProvider.UseInternalContextMenu = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // ConnectionStringPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxTest);
            this.Controls.Add(this.uxTemplates);
            this.Controls.Add(this.uxBrowseProviders);
            this.Controls.Add(this.uxConnectionString);
            this.Controls.Add(label1);
            this.Controls.Add(this.uxHeader);
            this.Controls.Add(this.uxFlowPanelWithLabels);
            this.Name = "ConnectionStringPage";
            this.uxHeader.ResumeLayout(false);
            this.uxHeader.PerformLayout();
            this.uxFlowPanelWithLabels.ResumeLayout(false);
            this.uxFlowPanelWithLabels.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Obnevio.UI.Wizard.Header uxHeader;
        private Obnevio.UI.EvsaTroLabel uxRefreshLink;
        private Obnevio.UI.SelneDorBox uxConnectionString;
        private System.Windows.Forms.Button uxBrowseProviders;
        private System.Windows.Forms.Button uxTemplates;
        private System.Windows.Forms.Button uxTest;
        private Obnevio.UI.FlowPanelWithLabels uxFlowPanelWithLabels;
        private System.Windows.Forms.Label label2;
        private Obnevio.UI.SelneDorBox uxDataSourceProvider;
    }
}
