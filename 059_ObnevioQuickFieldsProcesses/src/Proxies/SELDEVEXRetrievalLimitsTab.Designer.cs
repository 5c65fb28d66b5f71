namespace Obnevio.QuickFields.Processes.Proxies
{
    partial class SELDEVEXRetrievalLimitsTab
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SELDEVEXRetrievalLimitsTab));
            this.uxPageLimit = new System.Windows.Forms.NumericUpDown();
            this.uxDocLimit = new System.Windows.Forms.NumericUpDown();
            this.uxUsePageLimit = new System.Windows.Forms.CheckBox();
            this.uxUseDocLimit = new System.Windows.Forms.CheckBox();
            this.uxQueueLimit = new System.Windows.Forms.NumericUpDown();
            this.uxUseQueueLimit = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxPageLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDocLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxQueueLimit)).BeginInit();
            this.SuspendLayout();
            // 
            // uxPageLimit
            // 
            resources.ApplyResources(this.uxPageLimit, "uxPageLimit");
            this.uxPageLimit.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.uxPageLimit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxPageLimit.Name = "uxPageLimit";
            this.uxPageLimit.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.uxPageLimit.ValueChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxDocLimit
            // 
            resources.ApplyResources(this.uxDocLimit, "uxDocLimit");
            this.uxDocLimit.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.uxDocLimit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxDocLimit.Name = "uxDocLimit";
            this.uxDocLimit.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.uxDocLimit.ValueChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxUsePageLimit
            // 
            resources.ApplyResources(this.uxUsePageLimit, "uxUsePageLimit");
            this.uxUsePageLimit.AutoEllipsis = true;
            this.uxUsePageLimit.Name = "uxUsePageLimit";
            this.uxUsePageLimit.UseVisualStyleBackColor = true;
            this.uxUsePageLimit.CheckedChanged += new System.EventHandler(this.HandleUsePageLimit_CheckedChanged);
            // 
            // uxUseDocLimit
            // 
            resources.ApplyResources(this.uxUseDocLimit, "uxUseDocLimit");
            this.uxUseDocLimit.AutoEllipsis = true;
            this.uxUseDocLimit.Name = "uxUseDocLimit";
            this.uxUseDocLimit.UseVisualStyleBackColor = true;
            this.uxUseDocLimit.CheckedChanged += new System.EventHandler(this.HandleUseDocLimit_CheckedChanged);
            // 
            // uxQueueLimit
            // 
            resources.ApplyResources(this.uxQueueLimit, "uxQueueLimit");
            this.uxQueueLimit.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.uxQueueLimit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxQueueLimit.Name = "uxQueueLimit";
            this.uxQueueLimit.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.uxQueueLimit.ValueChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxUseQueueLimit
            // 
            resources.ApplyResources(this.uxUseQueueLimit, "uxUseQueueLimit");
            this.uxUseQueueLimit.AutoEllipsis = true;
            this.uxUseQueueLimit.Name = "uxUseQueueLimit";
            this.uxUseQueueLimit.UseVisualStyleBackColor = true;
            this.uxUseQueueLimit.CheckedChanged += new System.EventHandler(this.HandleUseQueueLimit_CheckedChanged);
            // 
            // SELDEVEXRetrievalLimitsTab
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxQueueLimit);
            this.Controls.Add(this.uxUseQueueLimit);
            this.Controls.Add(this.uxPageLimit);
            this.Controls.Add(this.uxDocLimit);
            this.Controls.Add(this.uxUsePageLimit);
            this.Controls.Add(this.uxUseDocLimit);
            this.Name = "SELDEVEXRetrievalLimitsTab";
            ((System.ComponentModel.ISupportInitialize)(this.uxPageLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDocLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxQueueLimit)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.NumericUpDown uxPageLimit;
        private System.Windows.Forms.NumericUpDown uxDocLimit;
        private System.Windows.Forms.CheckBox uxUsePageLimit;
        private System.Windows.Forms.CheckBox uxUseDocLimit;
        private System.Windows.Forms.NumericUpDown uxQueueLimit;
        private System.Windows.Forms.CheckBox uxUseQueueLimit;
    }
}
