namespace Obnevio.QuickFields.Processes.Proxies
{
    partial class TokenRetrieverTokenEditControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox uxToken;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenRetrieverTokenEditControl));
            this.uxToken = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // uxToken
            // 
            resources.ApplyResources(this.uxToken, "uxToken");
            this.uxToken.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxToken.FormattingEnabled = true;
            this.uxToken.Name = "uxToken";
            this.uxToken.SelectedIndexChanged += new System.EventHandler(this.uxToken_SelectedIndexChanged);
            // 
            // TokenRetrieverTokenEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxToken);
            this.Name = "TokenRetrieverTokenEditControl";
            this.ResumeLayout(false);
        }
    }
}
