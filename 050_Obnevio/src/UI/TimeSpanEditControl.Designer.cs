namespace Obnevio.UI
{
    partial class TimeSpanEditControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeSpanEditControl));
            this.daysCounter = new LfNumericUpDown();
            this.daysLabel = new System.Windows.Forms.Label();
            this.hoursLabel = new System.Windows.Forms.Label();
            this.minutesLabel = new System.Windows.Forms.Label();
            this.secondsLabel = new System.Windows.Forms.Label();
            this.millisecondsLabel = new System.Windows.Forms.Label();
            this.hoursCounter = new LfNumericUpDown();
            this.minutesCounter = new LfNumericUpDown();
            this.secondsCounter = new LfNumericUpDown();
            this.millisecondsCounter = new LfNumericUpDown();
            this.negativeCheckBox = new System.Windows.Forms.CheckBox();
            this.negativeLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.daysCounter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hoursCounter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.minutesCounter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondsCounter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.millisecondsCounter)).BeginInit();
            this.SuspendLayout();
            // 
            // daysCounter
            // 
            resources.ApplyResources(this.daysCounter, "daysCounter");
            this.daysCounter.Maximum = new decimal(new int[] {
            10675199,
            0,
            0,
            0});
            this.daysCounter.Name = "daysCounter";
            // 
            // daysLabel
            // 
            resources.ApplyResources(this.daysLabel, "daysLabel");
            this.daysLabel.Name = "daysLabel";
            // 
            // hoursLabel
            // 
            resources.ApplyResources(this.hoursLabel, "hoursLabel");
            this.hoursLabel.Name = "hoursLabel";
            // 
            // minutesLabel
            // 
            resources.ApplyResources(this.minutesLabel, "minutesLabel");
            this.minutesLabel.Name = "minutesLabel";
            // 
            // secondsLabel
            // 
            resources.ApplyResources(this.secondsLabel, "secondsLabel");
            this.secondsLabel.Name = "secondsLabel";
            // 
            // millisecondsLabel
            // 
            resources.ApplyResources(this.millisecondsLabel, "millisecondsLabel");
            this.millisecondsLabel.Name = "millisecondsLabel";
            // 
            // hoursCounter
            // 
            resources.ApplyResources(this.hoursCounter, "hoursCounter");
            this.hoursCounter.Maximum = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.hoursCounter.Name = "hoursCounter";
            // 
            // minutesCounter
            // 
            resources.ApplyResources(this.minutesCounter, "minutesCounter");
            this.minutesCounter.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.minutesCounter.Name = "minutesCounter";
            // 
            // secondsCounter
            // 
            resources.ApplyResources(this.secondsCounter, "secondsCounter");
            this.secondsCounter.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.secondsCounter.Name = "secondsCounter";
            // 
            // millisecondsCounter
            // 
            resources.ApplyResources(this.millisecondsCounter, "millisecondsCounter");
            this.millisecondsCounter.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.millisecondsCounter.Name = "millisecondsCounter";
            // 
            // negativeCheckBox
            // 
            resources.ApplyResources(this.negativeCheckBox, "negativeCheckBox");
            this.negativeCheckBox.Name = "negativeCheckBox";
            this.negativeCheckBox.UseVisualStyleBackColor = true;
            this.negativeCheckBox.CheckedChanged += new System.EventHandler(this.negativeCheckBox_CheckedChanged);
            // 
            // negativeLabel
            // 
            resources.ApplyResources(this.negativeLabel, "negativeLabel");
            this.negativeLabel.Name = "negativeLabel";
            // 
            // TimeSpanEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.negativeLabel);
            this.Controls.Add(this.negativeCheckBox);
            this.Controls.Add(this.millisecondsCounter);
            this.Controls.Add(this.secondsCounter);
            this.Controls.Add(this.minutesCounter);
            this.Controls.Add(this.hoursCounter);
            this.Controls.Add(this.millisecondsLabel);
            this.Controls.Add(this.secondsLabel);
            this.Controls.Add(this.minutesLabel);
            this.Controls.Add(this.hoursLabel);
            this.Controls.Add(this.daysLabel);
            this.Controls.Add(this.daysCounter);
            this.MinimumSize = new System.Drawing.Size(125, 98);
            this.Name = "TimeSpanEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.daysCounter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hoursCounter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.minutesCounter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondsCounter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.millisecondsCounter)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private LfNumericUpDown daysCounter;
        private System.Windows.Forms.Label daysLabel;
        private System.Windows.Forms.Label hoursLabel;
        private System.Windows.Forms.Label minutesLabel;
        private System.Windows.Forms.Label secondsLabel;
        private System.Windows.Forms.Label millisecondsLabel;
        private LfNumericUpDown hoursCounter;
        private LfNumericUpDown minutesCounter;
        private LfNumericUpDown secondsCounter;
        private LfNumericUpDown millisecondsCounter;
        private System.Windows.Forms.CheckBox negativeCheckBox;
        private System.Windows.Forms.Label negativeLabel;
    }
}
