namespace Obnevio.QuickFields.Processes.Proxies
{
    partial class TokenValueEditControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenValueEditControl));
            this.uxFalseValue = new Obnevio.UI.SelneDorBox();
            this.uxTrueValue = new Obnevio.UI.SelneDorBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // uxFalseValue
            // 
            resources.ApplyResources(this.uxFalseValue, "uxFalseValue");
            this.uxFalseValue.Name = "uxFalseValue";
            this.uxFalseValue.UseInternalContextMenu = true;
            this.uxFalseValue.LostFocus += new System.EventHandler(this.FalseValue_LostFocus);
            // 
            // uxTrueValue
            // 
            resources.ApplyResources(this.uxTrueValue, "uxTrueValue");
            this.uxTrueValue.Name = "uxTrueValue";
            this.uxTrueValue.UseInternalContextMenu = true;
            this.uxTrueValue.LostFocus += new System.EventHandler(this.TrueValue_LostFocus);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // TokenValueEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxTrueValue);
            this.Controls.Add(this.uxFalseValue);
            this.Name = "TokenValueEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Obnevio.UI.SelneDorBox uxFalseValue;
        private Obnevio.UI.SelneDorBox uxTrueValue;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
    }
}
