namespace Obnevio.BatchProcessor.UI
{
    partial class ShadedBackgroundsEditControl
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShadedBackgroundsEditControl));
            this.nudSpecified = new Obnevio.UI.LfNumericUpDown();
            this.cbCompensate = new Obnevio.UI.AutoSizingCheckBox();
            this.lblSensitivity = new System.Windows.Forms.Label();
            this.rbLow = new System.Windows.Forms.RadioButton();
            this.rbMedium = new System.Windows.Forms.RadioButton();
            this.rbHigh = new System.Windows.Forms.RadioButton();
            this.rbSpecified = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.nudSpecified)).BeginInit();
            this.SuspendLayout();
            // 
            // nudSpecified
            // 
            resources.ApplyResources(this.nudSpecified, "nudSpecified");
            this.nudSpecified.Maximum = new decimal(new int[] {
            98,
            0,
            0,
            0});
            this.nudSpecified.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudSpecified.Name = "nudSpecified";
            this.nudSpecified.UseCustomContextMenu = true;
            this.nudSpecified.Value = new decimal(new int[] {
            84,
            0,
            0,
            0});
            // 
            // cbCompensate
            // 
            resources.ApplyResources(this.cbCompensate, "cbCompensate");
            this.cbCompensate.Name = "cbCompensate";
            this.cbCompensate.UseVisualStyleBackColor = true;
            this.cbCompensate.CheckedChanged += new System.EventHandler(this.cbCompensate_CheckedChanged);
            // 
            // lblSensitivity
            // 
            resources.ApplyResources(this.lblSensitivity, "lblSensitivity");
            this.lblSensitivity.Name = "lblSensitivity";
            // 
            // rbLow
            // 
            resources.ApplyResources(this.rbLow, "rbLow");
            this.rbLow.Name = "rbLow";
            this.rbLow.UseVisualStyleBackColor = true;
            this.rbLow.CheckedChanged += new System.EventHandler(this.rbLow_CheckedChanged);
            // 
            // rbMedium
            // 
            resources.ApplyResources(this.rbMedium, "rbMedium");
            this.rbMedium.Checked = true;
            this.rbMedium.Name = "rbMedium";
            this.rbMedium.TabStop = true;
            this.rbMedium.UseVisualStyleBackColor = true;
            this.rbMedium.CheckedChanged += new System.EventHandler(this.rbMedium_CheckedChanged);
            // 
            // rbHigh
            // 
            resources.ApplyResources(this.rbHigh, "rbHigh");
            this.rbHigh.Name = "rbHigh";
            this.rbHigh.UseVisualStyleBackColor = true;
            this.rbHigh.CheckedChanged += new System.EventHandler(this.rbHigh_CheckedChanged);
            // 
            // rbSpecified
            // 
            resources.ApplyResources(this.rbSpecified, "rbSpecified");
            this.rbSpecified.Name = "rbSpecified";
            this.rbSpecified.UseVisualStyleBackColor = true;
            this.rbSpecified.LocationChanged += new System.EventHandler(this.rbSpecified_LocationChanged);
            this.rbSpecified.CheckedChanged += new System.EventHandler(this.rbSpecified_CheckedChanged);
            // 
            // ShadedBackgroundsEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbSpecified);
            this.Controls.Add(this.rbHigh);
            this.Controls.Add(this.rbMedium);
            this.Controls.Add(this.rbLow);
            this.Controls.Add(this.lblSensitivity);
            this.Controls.Add(this.cbCompensate);
            this.Controls.Add(this.nudSpecified);
            this.MinimumSize = new System.Drawing.Size(126, 139);
            this.Name = "ShadedBackgroundsEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.nudSpecified)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Obnevio.UI.LfNumericUpDown nudSpecified;
        private Obnevio.UI.AutoSizingCheckBox cbCompensate;
        private System.Windows.Forms.Label lblSensitivity;
        private System.Windows.Forms.RadioButton rbLow;
        private System.Windows.Forms.RadioButton rbMedium;
        private System.Windows.Forms.RadioButton rbHigh;
        private System.Windows.Forms.RadioButton rbSpecified;
    }
}
