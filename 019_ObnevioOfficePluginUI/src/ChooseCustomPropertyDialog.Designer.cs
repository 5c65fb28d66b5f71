namespace Obnevio.OfficePlugin.UI
{
    partial class ChooseCustomPropertyDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseCustomPropertyDialog));
            this.lbCustomProperties = new System.Windows.Forms.ListBox();
            this.lbDescription = new System.Windows.Forms.Label();
            this.lbDescValue = new System.Windows.Forms.Label();
            this.bnOK = new System.Windows.Forms.Button();
            this.bnCancel = new System.Windows.Forms.Button();
            this.lbTokens = new System.Windows.Forms.Label();
            this.uxHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbCustomProperties
            // 
            resources.ApplyResources(this.lbCustomProperties, "lbCustomProperties");
            this.lbCustomProperties.FormattingEnabled = true;
            this.lbCustomProperties.Name = "lbCustomProperties";
            this.lbCustomProperties.SelectedIndexChanged += new System.EventHandler(this.lbCustomProperties_SelectedIndexChanged);
            // 
            // lbDescription
            // 
            resources.ApplyResources(this.lbDescription, "lbDescription");
            this.lbDescription.Name = "lbDescription";
            // 
            // lbDescValue
            // 
            resources.ApplyResources(this.lbDescValue, "lbDescValue");
            this.lbDescValue.Name = "lbDescValue";
            // 
            // bnOK
            // 
            resources.ApplyResources(this.bnOK, "bnOK");
            this.bnOK.Name = "bnOK";
            this.bnOK.UseVisualStyleBackColor = true;
            this.bnOK.Click += new System.EventHandler(this.bnOK_Click);
            // 
            // bnCancel
            // 
            resources.ApplyResources(this.bnCancel, "bnCancel");
            this.bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.UseVisualStyleBackColor = true;
            // 
            // lbTokens
            // 
            resources.ApplyResources(this.lbTokens, "lbTokens");
            this.lbTokens.Name = "lbTokens";
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // ChooseCustomPropertyDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bnCancel;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.lbTokens);
            this.Controls.Add(this.bnCancel);
            this.Controls.Add(this.bnOK);
            this.Controls.Add(this.lbDescValue);
            this.Controls.Add(this.lbDescription);
            this.Controls.Add(this.lbCustomProperties);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseCustomPropertyDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ChooseCustomPropertyDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListBox lbCustomProperties;
        private System.Windows.Forms.Label lbDescription;
        private System.Windows.Forms.Label lbDescValue;
        private System.Windows.Forms.Button bnOK;
        private System.Windows.Forms.Button bnCancel;
        private System.Windows.Forms.Label lbTokens;
        private System.Windows.Forms.Button uxHelp;
    }
}
