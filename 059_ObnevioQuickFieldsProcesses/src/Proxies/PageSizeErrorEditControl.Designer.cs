namespace Obnevio.QuickFields.Processes.Proxies
{
    partial class PageSizeErrorEditControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSizeErrorEditControl));
            this.uxFixed = new System.Windows.Forms.RadioButton();
            this.uxRatio = new System.Windows.Forms.RadioButton();
            this.uxFixedNumber = new Obnevio.UI.LfNumericUpDown();
            this.uxRatioNumber = new Obnevio.UI.LfNumericUpDown();
            this.uxUnit = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxFixedNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxRatioNumber)).BeginInit();
            this.SuspendLayout();
            // 
            // uxFixed
            // 
            resources.ApplyResources(this.uxFixed, "uxFixed");
            this.uxFixed.Checked = true;
            this.uxFixed.Name = "uxFixed";
            this.uxFixed.TabStop = true;
            this.uxFixed.UseVisualStyleBackColor = true;
            this.uxFixed.CheckedChanged += new System.EventHandler(this.Fixed_CheckedChanged);
            // 
            // uxRatio
            // 
            resources.ApplyResources(this.uxRatio, "uxRatio");
            this.uxRatio.Name = "uxRatio";
            this.uxRatio.UseVisualStyleBackColor = true;
            this.uxRatio.CheckedChanged += new System.EventHandler(this.Ratio_CheckedChanged);
            // 
            // uxFixedNumber
            // 
            this.uxFixedNumber.DecimalPlaces = 2;
            this.uxFixedNumber.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            resources.ApplyResources(this.uxFixedNumber, "uxFixedNumber");
            this.uxFixedNumber.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            this.uxFixedNumber.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            this.uxFixedNumber.Name = "uxFixedNumber";
            this.uxFixedNumber.Value = new decimal(new int[] { 5, 0, 0, 65536 });
            // 
            // uxRatioNumber
            // 
            this.uxRatioNumber.DecimalPlaces = 1;
            resources.ApplyResources(this.uxRatioNumber, "uxRatioNumber");
            this.uxRatioNumber.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.uxRatioNumber.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.uxRatioNumber.Name = "uxRatioNumber";
            this.uxRatioNumber.Value = new decimal(new int[] { 5, 0, 0, 0 });
            // 
            // uxUnit
            // 
            this.uxUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxUnit.FormattingEnabled = true;
            this.uxUnit.Items.AddRange(new object[] {
            resources.GetString("uxUnit.Items"),
            resources.GetString("uxUnit.Items1")});
            resources.ApplyResources(this.uxUnit, "uxUnit");
            this.uxUnit.Name = "uxUnit";
            this.uxUnit.SelectedIndexChanged += new System.EventHandler(this.uxUnit_SelectedIndexChanged);
            // 
            // PageSizeErrorEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxUnit);
            this.Controls.Add(this.uxRatioNumber);
            this.Controls.Add(this.uxFixedNumber);
            this.Controls.Add(this.uxRatio);
            this.Controls.Add(this.uxFixed);
            this.Name = "PageSizeErrorEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxFixedNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxRatioNumber)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton uxFixed;
        private System.Windows.Forms.RadioButton uxRatio;
        private Obnevio.UI.LfNumericUpDown uxFixedNumber;
        private Obnevio.UI.LfNumericUpDown uxRatioNumber;
        private System.Windows.Forms.ComboBox uxUnit;
    }
}
